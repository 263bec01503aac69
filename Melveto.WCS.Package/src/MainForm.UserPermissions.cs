/*
 * Sets the enabled state and visibility of the main form's ribbon buttons and navigation groups
 * from the logged-in user's allowed functions, and handles two button clicks.
 * UserPermissionSettings asks Globals.CurrentUserLogged.IsFunctionAllowed about one function key
 * at a time, and several buttons share a single key. The PMS configuration click opens a modal
 * dialog. The Actions click opens one modeless window, which is kept in frmActions.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;
using System;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database;
using BIG.Static;
using Melveto.Classes;
namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        /// <summary>
        /// Each control it touches gets a value on every path, so running it again after the user
        /// changes fully replaces the earlier state.
        /// </summary>
        void UserPermissionSettings()
        {

            btnUserManager.Enabled = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.UsersManager);
            btnChangeUserPassword.Enabled = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ChangePassword);

            bool roomSettings = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.RoomSettings);
            btnEnvironment.Enabled = roomSettings;
            btnRoomSettings.Enabled = roomSettings;
            btnCleaningFrigobarConfiguration.Enabled = roomSettings;
            btnPreConditioningConfiguration.Enabled = roomSettings;

            // Restore needs the permission and also that this machine's name equals
            // Globals.LocalPcName after trimming. The == comparison is case-sensitive, so "PC01 "
            // matches "PC01" but "pc01" does not.
            btnRestore.Enabled = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.BackupRestore) && Globals.LocalPcName.Trim() == Environment.MachineName.Trim();
            // Backup and utilities are enabled for every user, whatever their permissions.
            btnBackup.Enabled = true;
            btnUtilities.Enabled = true;

            // The ETSConfiguration permission alone switches all six ETS-related buttons on or off
            // together.
            if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ETSConfiguration))
            {
                btnConfigurazioneETS.Enabled = true;
                btnInstanceGUIDConfiguration.Enabled = true;
                btnActions.Enabled = true;
                btnLogicAlarmConfiguration.Enabled = true;
                btnDeviceKindConfiguration.Enabled = true;
                btnAccessControlInterface.Enabled = true;

            }
            else
            {
                btnConfigurazioneETS.Enabled = false;
                btnInstanceGUIDConfiguration.Enabled = false;
                btnActions.Enabled = false;
                btnLogicAlarmConfiguration.Enabled = false;
                btnDeviceKindConfiguration.Enabled = false;
                btnAccessControlInterface.Enabled = false;
            }

            // This button is always hidden, so the Enabled value set above never shows.
            btnInstanceGUIDConfiguration.Visibility = BarItemVisibility.Never;
            btnScenarioConfiguration.Enabled = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ScenarioConfiguration);
            btnSchedulingConfiguration.Enabled = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.SchedulingConfiguration);
            // The calendar reuses the SchedulingConfiguration key, so it always matches the
            // scheduling button.
            btnCalendarConfiguration.Enabled = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.SchedulingConfiguration);

            // Without ViewCustomization, the four layout buttons are hidden and datapoint
            // configuration follows ViewConfiguration. Reload from ETS depends only on
            // ViewConfiguration in both branches.
            if (!Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ViewCustomization))
            {
                btnMoveStateboxes.Visible = false;
                btnSelectFunctions.Visible = false;
                btnGoToTemplate.Visible = false;
                btnRemoveFromTemplate.Visible = false;
                btnDatapointConfiguration.Visible = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ViewConfiguration);

                btnReloadFromETSConfiguration.Visible = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ViewConfiguration);
            }
            else
            {
                btnMoveStateboxes.Visible = true;
                btnSelectFunctions.Visible = true;
                btnGoToTemplate.Visible = true;
                btnRemoveFromTemplate.Visible = true;
                btnDatapointConfiguration.Visible = true;
                btnReloadFromETSConfiguration.Visible = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ViewConfiguration);

            }

            grpListaEventi.Visible = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.EventsLists);

            nvgAllarmiMessaggi.Visible = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.AlarmLists);
            nvgAmministrazione.Visible = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.AdministrationSection);

            // Either of the two general-settings permissions is enough to enable generic
            // configuration. Even then, PMS configuration is shown only when the licence type is
            // Unknown and this is not a client.
            if (!Globals.CurrentUserLogged.IsFunctionAllowed(Globals.GeneralSettings) && !Globals.CurrentUserLogged.IsFunctionAllowed(Globals.GeneralSettingsCustomization))
            {
                btnGenericConfiguration.Enabled = false;
                btnPMSConfiguration.Visibility = BarItemVisibility.Never;
            }
            else
            {

                // la selezione è visibile solo nella versione in locale
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown && !Globals.IsClient)
                    btnPMSConfiguration.Visibility = BarItemVisibility.Always;
                else
                    btnPMSConfiguration.Visibility = BarItemVisibility.Never;

                btnGenericConfiguration.Enabled = true;
            }
        }
        private void btnPMSConfiguration_ItemClick(object sender, ItemClickEventArgs e)
        {
            // ShowDialog blocks until the user closes the dialog, and then it is closed and
            // disposed here.
            PMSConfigutation PMSSetting = new PMSConfigutation(_hkSerialNumber);
            PMSSetting.ShowDialog();
            PMSSetting.Close();
            PMSSetting.Dispose();
        }

        private void btnActions_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Only one Actions window may exist at a time. A window that was closed and disposed
            // lets a new one be created.
            if (frmActions != null && !frmActions.IsDisposed)
                return;

            // The window is built with the main form's current Size and shown without blocking.
            frmActions = new Actions(Size);
            frmActions.Show();
        }
    }
}
