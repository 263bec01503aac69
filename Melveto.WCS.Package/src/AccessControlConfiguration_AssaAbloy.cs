/*
 * Loads the lock link's server, login, active flag, default alarm string and lock event rows into
 * a settings window, then writes each edit back as it happens. The text boxes save on Leave, while
 * the active flag and the alarm boxes save on change. The event grid check boxes save each
 * affected row through EditValueChanging. Load stores the starting values in the control Tags and
 * in _startingAssaAbloyAlarms, and the handlers set _somethingChanged. FormClosing compares
 * against both to decide whether to create or switch the gateway record, refresh the cached
 * gateway ID, description and GUID in Globals, run the address update and ask the server to reload
 * settings.
 */
#region Using directives

using System;
using Drawing = System.Drawing;

using System.Windows.Forms;

using BIG.Database.Classes;
using BIG.Gateways.Classes;
using BIG.Static;
using BIG.Database;

using System.Collections.Generic;



using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.Utils.Menu;


using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

using MultiLang;
using System.Threading.Tasks;


using System.ComponentModel;

#endregion

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Settings window for the lock link. The server, login, active flag, default alarms and event
    /// rows are saved as they are edited. Closing creates, switches or reloads the matching
    /// gateway.
    /// </summary>
    public class AccessControlConfiguration_AssaAbloy : RibbonForm
    {
        /// <summary>
        /// Set by the event grid check boxes and by a change to the default alarms. On close it
        /// decides whether addresses are updated and the gateway settings reloaded. Once true it
        /// stays true for the form's life.
        /// </summary>
        private bool _somethingChanged = false;
        /// <summary>
        /// Time of the newest lock event row, passed on to the address update. It stays MinValue
        /// when the table is empty or the value fails to parse.
        /// </summary>
        private DateTime _lastChangedEvents = DateTime.MinValue;
        /// <summary>
        /// The alarm string as read at load. A later string that returns to this value does not
        /// mark a change, but it also does not clear one already marked.
        /// </summary>
        private string _startingAssaAbloyAlarms = "";

        /// <summary>
        /// Set while a handler writes the value into the selected rows, so a change event raised
        /// meanwhile does not apply it again. Both check columns share it.
        /// </summary>
        private bool _updatingCheckBox = false;

        #region AssaAbloy Events Grid

        /// <summary>
        /// Row selection kept by WCSGridManager between MouseDown, ShowingEditor and ShownEditor.
        /// </summary>
        private int[] _selectedRowsAssaAbloyEventsGrid;

        /// <summary>
        /// The seven columns are only created here. LoadSettings_grdAssaAbloyEvents lays them out,
        /// adds them to the view and binds each one by FieldName to a property of the
        /// AssaAbloyEventDB rows.
        /// </summary>
        private GridColumn _colID = new GridColumn();
        private GridColumn _colEventCode = new GridColumn();
        private GridColumn _colEventName = new GridColumn();
        private GridColumn _colActiveByDefault = new GridColumn();
        private GridColumn _colActive = new GridColumn();
        private GridColumn _colCreateAlarm = new GridColumn();
        private GridColumn _colIDDeviceKind = new GridColumn();

        /// <summary>
        /// Rows shown in the grid. The check box handlers find entries here by event ID, change
        /// them and save each one through SaveChanges. LoadListAssaAbloyEvents replaces the
        /// reference through the out parameter of AssaAbloyEventDB.Load.
        /// </summary>
        private List<AssaAbloyEventDB> _listAssaAbloyEvents = new List<AssaAbloyEventDB>();
        /// <summary>
        /// Gets one table named Globals.NameDataSetAssaAbloyEvents, whose untyped columns are named
        /// after the grid FieldNames. The grid is later bound to _listAssaAbloyEvents instead.
        /// </summary>
        private System.Data.DataSet _DataSetAssaAbloyEvents = new System.Data.DataSet();

        #endregion

        #region Init

        /// <summary>
        /// Builds the controls, sets the window icons from the licence globals and subscribes to
        /// language changes. Nothing is read from the database until Load.
        /// </summary>
        public AccessControlConfiguration_AssaAbloy()
        {
            // Runs first, because it creates every control used below and wires Load and
            // FormClosing.
            InitializeComponent();
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type,
                Globals.KeyLicence_Hotel, Globals.IsClient);

            // LanguageChanged is a static event, so the handler is removed on Disposed to keep the
            // closed form from being held and updated.
            MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;
            Disposed += new EventHandler(AccessControlConfiguration_AssaAbloy_Disposed);
        }

        /// <summary>
        /// Fills the controls from stored settings and records their starting values. Order matters
        /// here: the Tags are set before AssaAbloyActiveChanged runs, and the change flag is
        /// cleared after the alarm boxes are set. An exception skips the remaining steps and is
        /// only logged, so the window still opens.
        /// </summary>
        private void AccessControlConfiguration_AssaAbloy_Load(object sender, EventArgs e)
        {
            try
            {
                chkActive.Checked = Globals.AssaAbloy_AccessControlInterfaceActive;
                // Switching the link off here is allowed only while it is inactive or no lock
                // device exists yet.
                chkActive.Enabled = ((Globals.AssaAbloy_AccessControlInterfaceActive == false) || 
                                     (Globals.ExistAssaAbloyDevice == false));

                // General

                txtServer.Text = DB.GetSetting(Globals.BigQuery.ConnectionString, "AssaAbloyServer", "https://", true);
                // An empty stored value is replaced, so the box starts with the scheme prefix.
                if (txtServer.Text == "")
                    txtServer.Text = "https://";
                
                // A missing user or password setting loads as an empty string.
                txtUser.Text = DB.GetSetting(Globals.BigQuery.ConnectionString, "AssaAbloyUsername", "", true);
                txtPassword.Text = DB.GetSetting(Globals.BigQuery.ConnectionString, "AssaAbloyPassword", "", true);

                // The Tags keep the loaded values, and FormClosing compares the text and check
                // state against them to spot edits.
                txtServer.Tag = txtServer.Text;
                txtUser.Tag = txtUser.Text;
                txtPassword.Tag = txtPassword.Text;
                chkActive.Tag = chkActive.Checked;

                // Runs even when the Checked assignment above raised no change event. It sets the
                // panel state and writes the active flag back.
                AssaAbloyActiveChanged(chkActive.Checked);

                // The stored value is six True/False parts joined by '|', in this order: door
                // open, by guest, by staff, too long, low battery, lost communication.
                // chkAlarmSetting_CheckedChanged must write the same order. For example,
                // "True|False|False|True|False|False" checks only door open and door open too
                // long. Fewer than six parts or a non-boolean part throws, and the rest of the
                // load is skipped and logged.
                _startingAssaAbloyAlarms = DB.GetSetting(Globals.BigQuery.ConnectionString, "AssaAbloyDefaultAlarms", "False|False|False|False|False|False", true);
                string[] AssaAbloyDefaultAlarms = _startingAssaAbloyAlarms.Split('|');
                chkAlarmDoorOpen.Checked = Boolean.Parse(AssaAbloyDefaultAlarms[0]);
                chkAlarmDoorOpenGuest.Checked = Boolean.Parse(AssaAbloyDefaultAlarms[1]);
                chkAlarmDoorOpenStaff.Checked = Boolean.Parse(AssaAbloyDefaultAlarms[2]);
                chkAlarmDoorOpenTooLong.Checked = Boolean.Parse(AssaAbloyDefaultAlarms[3]);
                chkAlarmLowBattery.Checked = Boolean.Parse(AssaAbloyDefaultAlarms[4]);
                chkAlarmLostCommunication.Checked = Boolean.Parse(AssaAbloyDefaultAlarms[5]);
                // Setting the alarm check boxes above raises chkAlarmSetting_CheckedChanged. The
                // half-built strings differ from the starting one and set the flag, so it is
                // cleared here to count only the user's own edits.
                _somethingChanged = false;

                // The newest timestamp comes back as a string. DateTime.TryParse without a culture
                // argument reads it with the current culture.
                string Timestamp = Globals.BigQuery.GetScalarRequestValue(
                    "SELECT TOP 1 [TIMESTAMP] FROM [ASSA_ABLOY_EVENT] ORDER BY [TIMESTAMP] DESC");
                // On failure TryParse sets the value to MinValue, the same as when no row exists.
                if (Timestamp != "")
                    DateTime.TryParse(Timestamp, out _lastChangedEvents);


                // AssaAbloy Events Grid 

                LoadSettings_grdAssaAbloyEvents();
                // Runs after the column setup because it rebinds the grid's DataSource, this time
                // to the list.
                LoadListAssaAbloyEvents();
            }
            catch (Exception ex)
            {
                // Logged with the class and method name. Any controls filled before the failure
                // keep their values.
                Globals.BigLogger.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }


        /// <summary>
        /// There are three cases. If the active flag was toggled, it updates the gateway record,
        /// the cached values and the server flag. If the flag stayed on, it runs the address update
        /// and may request a settings reload. If it stayed off, it clears the cached values.
        /// Closing is never cancelled, and errors are logged.
        /// </summary>
        private void AccessControlConfiguration_AssaAbloy_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Moving focus off the text boxes raises their Leave handlers, so the last typed
                // server, user or password is saved before the comparisons below.
                clientPanel.Focus();

                // Sent on every close, before any branch, with the active flag as it stands now.
                // The null-conditional skips it when BIGSrv3 is null.
                Globals.BIGSrv3?.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ASSAABLOY_REFRESH",
                                     Globals.AssaAbloy_AccessControlInterfaceActive, 0, "STRING", out long res);

                // This branch runs only when the active flag differs from its value at load.
                if (chkActive.Checked != Convert.ToBoolean(chkActive.Tag))
                {
                    // Stays null when GetGatewaysByKind returns false, which leads to the creation
                    // path below when switching on.
                    BIGGatewayDB assaAbloyGateway = null;
                    List<BIGGatewayDB> assaAbloyGateways = null;

                    // Only the first gateway of this kind is used; any others are left unchanged.
                    if (Globals.BigQuery.GetGatewaysByKind(BIG.Static.Enum.GatewayKind.AssaAbloy, out assaAbloyGateways))
                    {
                        assaAbloyGateway = assaAbloyGateways[0];
                        // The record is saved only when its stored flag differs, so a gateway
                        // already in the wanted state is not written.
                        if (assaAbloyGateway.Active != chkActive.Checked)
                        {
                            assaAbloyGateway.Active = chkActive.Checked;
                            assaAbloyGateway.SaveChanges("AssaAbloyConfiguration");
                        }
                    }
                    // Switched on: make sure a gateway record exists, cache it, copy
                    // LogAllTelegrams, then run the address update.
                    if (chkActive.Checked)
                    {
                        // A gateway is created only when none is cached in Globals and none exists
                        // in the database.
                        if (Globals.CurrentAssaAbloyVingCardGatewayID < 1 && assaAbloyGateway == null)
                        {
                            Globals.BigLogger.LogAlways("Start creation of first 'Melveto WCP AssaAbloy VingCard " +
                                                        "Gateway'...");
                            string message;
                            // Creates the record with the fixed description below. The out message
                            // carries the error text, which is only logged, and the close goes on
                            // either way.
                            if (BIGGatewayServer.CreateNewFinalGateway(
                                true,
                                Globals.BigQuery.ConnectionString,
                                "",
                                7001,
                                "Melveto WCP AssaAbloy VingCard Gateway",
                                BIG.Static.Enum.GatewayKind.AssaAbloy,
                                out message))
                            {
                                Globals.BigLogger.LogAlways("Creation new 'Melveto WCP AssaAbloy VingCard Gateway' OK!");
                            }
                            else
                            {
                                Globals.BigLogger.LogError("CreateNewFinalGateway, exception: " + message, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                            }

                            // Reads the list again to get the record the creation made. If
                            // creation failed, the gateway stays null and the cached values are
                            // left untouched.
                            if (Globals.BigQuery.GetGatewaysByKind(BIG.Static.Enum.GatewayKind.AssaAbloy, out assaAbloyGateways))
                            {
                                assaAbloyGateway = assaAbloyGateways[0];
                            }
                        }
                        if (assaAbloyGateway != null)
                        {
                            // The cached ID is used again at the end of this method to write
                            // LogAllTelegrams. Later closes use the GUID to request a settings
                            // reload.
                            Globals.CurrentAssaAbloyVingCardGatewayID = assaAbloyGateway.ID;
                            Globals.CurrentAssaAbloyVingCardGatewayDescription = assaAbloyGateway.Description;
                            Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid = assaAbloyGateway.InstanceGUID;

                            // The new gateway takes its LogAllTelegrams value from the gateway
                            // whose ID is in CurrentFalconGatewayID.
                            bool falconGatewayLogAllTelegrams = DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString,
                                                                       "GATEWAYS_SETTINGS", new[] { "ID_GATEWAY" },
                                                                       new[] { Globals.CurrentFalconGatewayID.ToString() },
                                                                       "NAME", "LogAllTelegrams", "VALUE", true);

                            // bool.ToString writes "True" or "False" into GATEWAYS_SETTINGS under
                            // this gateway's ID.
                            DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "GATEWAYS_SETTINGS",
                                                    new[] { "ID_GATEWAY" }, new[] { Globals.CurrentAssaAbloyVingCardGatewayID.ToString() },
                                                    "NAME", "LogAllTelegrams", "VALUE", falconGatewayLogAllTelegrams.ToString());
                        }

                        // Runs even when creation failed. In this branch Checked differs from its
                        // Tag, so the update's own guard does not return early.
                        ExecTask_UpdateAssaAbloyAddresses();
                    }
                    else
                    {
                        // Switched off: later code sees ID 0 and empty strings until the link is
                        // switched on again.
                        Globals.CurrentAssaAbloyVingCardGatewayID = 0;
                        Globals.CurrentAssaAbloyVingCardGatewayDescription = string.Empty;
                        Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid = string.Empty;
                    }

                    // Sent after the cached gateway values are updated, so the server gets the
                    // final state.
                    Globals.BIGSrv3.Write("00000000-0000-0000-0000-000000000000", "ASSAABLOY_VINGCARD_ACTIVE",
                                          chkActive.Checked, 0, out long success, "", "", "",
                                          true, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                }
                else if (chkActive.Checked)
                {
                    // The flag is unchanged and on, so Checked equals its Tag. The update
                    // therefore runs only when _somethingChanged is set; for example, after an
                    // untouched session it returns at once.
                    ExecTask_UpdateAssaAbloyAddresses();

                    // The gateway reloads only when the server, user or password differ from their
                    // values at load, or when events or alarms changed.
                    if (txtServer.Text != txtServer.Tag.ToString() ||
                        txtUser.Text != txtUser.Tag.ToString() ||
                        txtPassword.Text != txtPassword.Tag.ToString() ||
                        _somethingChanged)
                    {
                        // When nothing is cached, the first gateway of this kind is read from the
                        // database.
                        if (Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid == "")
                        {
                            List<BIGGatewayDB> lstGateways = null;
                            if (Globals.BigQuery.GetGatewaysByKind(BIG.Static.Enum.GatewayKind.AssaAbloy, out lstGateways))
                            {
                                Globals.CurrentAssaAbloyVingCardGatewayID = lstGateways[0].ID;
                                Globals.CurrentAssaAbloyVingCardGatewayDescription = lstGateways[0].Description;
                                Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid = lstGateways[0].InstanceGUID;
                            }
                            lstGateways.Clear();
                            lstGateways = null;
                        }
                        // Checked again because the lookup above can find no gateway and leave the
                        // GUID empty.
                        if (Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid == "")
                        {
                            Globals.BigLogger?.LogWarning("Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid IS EMPTY!!!!",
                                                          "AccessControlConfiguration_AssaAbloy", "AccessControlConfiguration_AssaAbloy_FormClosing");
                        }

                        // The reload is still requested when the GUID is empty; only a warning
                        // marks that case.
                        Globals.BIGSrv3.WriteSetupGateway_ReloadSettings(Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid, out long ok);
                    }
                }
                else if (!chkActive.Checked)
                {
                    // Clears the cached values the same way the switch-off path above does.
                    Globals.CurrentAssaAbloyVingCardGatewayID = 0;
                    Globals.CurrentAssaAbloyVingCardGatewayDescription = string.Empty;
                    Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid = string.Empty;
                }

                // Runs on every close while active, so LogAllTelegrams follows the other gateway
                // even when nothing else changed.
                if (chkActive.Checked)
                {
                    // On a close that just switched the link on, this runs after the copy in that
                    // branch and writes the same setting a second time, here through the gateway
                    // setting helpers.
                    bool falconGatewayLogAllTelegrams = DB.GetGatewaySettingAsBool(Globals.BigQuery.ConnectionString,
                                                                Globals.CurrentFalconGatewayID, "LogAllTelegrams", true, true);
                    DB.SetGatewaySetting(Globals.BigQuery.ConnectionString, Globals.CurrentAssaAbloyVingCardGatewayID,
                                         "LogAllTelegrams", falconGatewayLogAllTelegrams.ToString());
                }
            }
            catch (Exception ex)
            {
                // The null-conditional keeps a missing logger from turning the close into an
                // unhandled exception.
                Globals.BigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }


        /// <summary>
        /// Blocks the form until the address update ends. The work runs on a pool thread while this
        /// thread pumps messages every 10 ms, so the waiting window keeps painting. Input is
        /// refused while Enabled is false. It does nothing unless something changed or the interface
        /// has just been switched on or off.
        /// </summary>
        private void ExecTask_UpdateAssaAbloyAddresses()
        {
            // Example: the link was on at load, is still on, and no grid or alarm edit was made.
            // _somethingChanged is false and Checked equals the Tag, so it returns without showing
            // the wait window.
            if (!_somethingChanged && chkActive.Checked == Convert.ToBoolean(chkActive.Tag)) return;

            Enabled = false;
            Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration,
                                                          ConstantsTranslatable.MessagePleaseWait);

            // StartNew queues the work on the default scheduler. _lastChangedEvents is assigned
            // only in Load, so its value is settled before the pool thread reads it.
            Task tskUpdateAssaAbloyAddresses = Task.Factory.StartNew(delegate { WCSDeviceManager.UpdateAssaAbloyAddresses(null, _lastChangedEvents); });
            // IsCompleted turns true when the task ends normally, faults or is cancelled, so the
            // loop ends in each of those cases.
            while (!tskUpdateAssaAbloyAddresses.IsCompleted)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            // Enabled is left false. Both callers of this method run inside FormClosing.
            MainForm.WCSMainForm.CloseFormWaiting();
        }

        private void AccessControlConfiguration_AssaAbloy_Disposed(object sender, EventArgs e)
        {
            MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
        }

        #endregion

        #region General Settings

        /// <summary>
        /// The button is also the form's CancelButton, so Esc closes the form the same way and runs
        /// FormClosing.
        /// </summary>
        private void BtnExit_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Saves the flag and the global right away on each toggle, not on close. FormClosing sends
        /// the global to the server.
        /// </summary>
        private void AssaAbloyActiveChanged(bool NewValue)
        {
            // Disabling the panel also disables the server, login and alarm boxes it contains. The
            // events tab follows the same flag.
            pnGeneral.Enabled = NewValue;
            tabAssaAbloyEvents.PageEnabled = NewValue;
            Globals.AssaAbloy_AccessControlInterfaceActive = NewValue;
            // Stored as "True" or "False". Both callers pass chkActive.Checked, so it matches
            // NewValue.
            DB.SetSetting(Globals.BigQuery.ConnectionString, "AssaAbloyActive",
                          chkActive.Checked.ToString());
        }

        /// <summary>
        /// Raised by the user and also when Load assigns a different value to Checked. Load calls
        /// AssaAbloyActiveChanged itself as well, so the work can run twice at load.
        /// </summary>
        private void chkActive_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                AssaAbloyActiveChanged(chkActive.Checked);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Saved on leave; the focus change at close relies on this to store the last edit.
        /// </summary>
        private void txtServer_Leave(object sender, EventArgs e)
        {
            try
            {
                DB.SetSetting(Globals.BigQuery.ConnectionString, "AssaAbloyServer", txtServer.Text);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Same pattern as the server box: saved on leave and compared with its Tag on close.
        /// </summary>
        private void txtUser_Leave(object sender, EventArgs e)
        {
            try
            {
                DB.SetSetting(Globals.BigQuery.ConnectionString, "AssaAbloyUsername", txtUser.Text);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Stored as typed under AssaAbloyPassword. The box shows only the password character.
        /// </summary>
        private void txtPassword_Leave(object sender, EventArgs e)
        {
            try
            {
                DB.SetSetting(Globals.BigQuery.ConnectionString, "AssaAbloyPassword", txtPassword.Text);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        #endregion

        #region AssaAbloy Events Grid

        /// <summary>
        /// Columns are laid out in positions 0 to 6. ID, ActiveByDefault and IDDeviceKind are
        /// hidden but must stay bound: the handlers read the ID and CellIsDisabled reads
        /// ActiveByDefault.
        /// </summary>
        private void LoadSettings_grdAssaAbloyEvents()
        {
            try
            {
                // Applies the shared view settings before any column is added.
                WCSGridManager.LoadBaseGridViewSettings(grdAssaAbloyEventsView);

                // Captions come from ml.ml_string with a literal fallback. The two hidden helper
                // columns use fixed captions that are never translated.
                WCSGridManager.LoadBaseColumnSettings(_colID, "ID", "ID", 0, 0, false);
                WCSGridManager.LoadBaseColumnSettings(_colEventCode, ml.ml_string(10608, "Codice evento"), "EventCode", 1, 10, false);
                WCSGridManager.LoadBaseColumnSettings(_colEventName, ml.ml_string(10609, "Nome evento"), "EventName", 2, 70, false);
                WCSGridManager.LoadBaseColumnSettings(_colActiveByDefault, "Sempre attivo", "ActiveByDefault", 3, 0, false);
                WCSGridManager.LoadBaseColumnSettings(_colActive, ml.ml_string(10610, "Attivo"), "Active", 4, 10, true);
                WCSGridManager.LoadBaseColumnSettings(_colCreateAlarm, ml.ml_string(10611, "Crea allarme"), "CreateAlarm", 5, 10, true);
                WCSGridManager.LoadBaseColumnSettings(_colIDDeviceKind, "ID Device Kind", "IDDeviceKind", 6, 0, false);

                // The add order fixes each column's index in Columns, and CellIsDisabled reads the
                // FieldName through that index.
                grdAssaAbloyEventsView.Columns.Add(_colID);
                grdAssaAbloyEventsView.Columns.Add(_colEventCode);
                grdAssaAbloyEventsView.Columns.Add(_colEventName);
                grdAssaAbloyEventsView.Columns.Add(_colActiveByDefault);
                grdAssaAbloyEventsView.Columns.Add(_colActive);
                grdAssaAbloyEventsView.Columns.Add(_colCreateAlarm);
                grdAssaAbloyEventsView.Columns.Add(_colIDDeviceKind);

                _colID.Visible = false;
                _colActiveByDefault.Visible = false;
                _colIDDeviceKind.Visible = false;

                _colEventCode.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;


                // Changes are caught in EditValueChanging, before the grid commits the cell, so
                // they can be copied to all selected rows.
                DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit checkActive = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                // WCSGridManager applies the shared check box settings through the ref parameter
                // before the handler is attached.
                WCSGridManager.LoadBaseCheckBoxSettings(ref checkActive);
                checkActive.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(AssaAbloyEvents_chkActiveEditValueChanging);
                _colActive.ColumnEdit = checkActive;

                // A separate repository item, so the CreateAlarm column gets its own changing
                // handler.
                DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit checkCreateAlarms = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                WCSGridManager.LoadBaseCheckBoxSettings(ref checkCreateAlarms);
                checkCreateAlarms.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(AssaAbloyEvents_chkCreateAlarmEditValueChanging);
                _colCreateAlarm.ColumnEdit = checkCreateAlarms;

                // The table is built once per form instance. Its columns follow the view's column
                // order.
                if (!_DataSetAssaAbloyEvents.Tables.Contains(Globals.NameDataSetAssaAbloyEvents))
                {
                    _DataSetAssaAbloyEvents.Tables.Add(Globals.NameDataSetAssaAbloyEvents);
                    foreach (GridColumn gc in grdAssaAbloyEventsView.Columns)
                        _DataSetAssaAbloyEvents.Tables[Globals.NameDataSetAssaAbloyEvents].Columns.Add(gc.FieldName);
                }
                // Replaced by the list binding in LoadListAssaAbloyEvents, which Load calls right
                // after this method.
                grdAssaAbloyEventsControl.DataSource = _DataSetAssaAbloyEvents.Tables[Globals.NameDataSetPreConditioning];
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Clears the list before loading so a repeat call does not duplicate rows, then binds the
        /// grid to the list.
        /// </summary>
        private void LoadListAssaAbloyEvents()
        {
            try
            {
                _listAssaAbloyEvents.Clear();
                AssaAbloyEventDB.Load(Globals.BigLogger, Globals.BigQuery, out _listAssaAbloyEvents, null);
                // The grid reads its rows from this list. The check box handlers search it by
                // event ID.
                grdAssaAbloyEventsControl.DataSource = _listAssaAbloyEvents;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        #region Active Check

        /// <summary>
        /// Applies the clicked value to every selected row, not only the clicked one. Rows that are
        /// active by default are skipped. Each changed row is saved at once, so closing the form
        /// does not undo grid edits.
        /// </summary>
        private void AssaAbloyEvents_chkActiveEditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            try
            {
                // Set before the guard, so a nested change raised while rows are written still
                // counts as an edit.
                _somethingChanged = true;
                if (!_updatingCheckBox)
                {
                    _updatingCheckBox = true;
                    // The returned values are used as row handles for the cell reads and writes
                    // below.
                    int[] indexes = WCSGridManager.GetSelectedRows(grdAssaAbloyEventsView);

                    bool newValue = (bool)e.NewValue;
                    // Example: rows A (active by default) and B are selected, and the click
                    // unchecks. A is skipped. B gets Active false, its CreateAlarm cell is
                    // rewritten from the list, and B is saved.
                    foreach (int index in indexes)
                    {
                        // The hidden ID cell links the grid row to its list entry. The cast
                        // expects the cell to hold an int.
                        int idEvent = (int)grdAssaAbloyEventsView.GetRowCellValue(index, _colID);
                        // Finds the list entry by event ID; -1 means the row has no match and is
                        // skipped.
                        int i = _listAssaAbloyEvents.FindIndex(assaAbloyEvent => assaAbloyEvent.ID == idEvent);
                        if (i > -1)
                        {
                            if (!_listAssaAbloyEvents[i].ActiveByDefault)
                            {
                                _listAssaAbloyEvents[i].Active = newValue;
                                grdAssaAbloyEventsView.SetRowCellValue(index, _colActive, newValue);
                                // Turning an event off writes the row's stored CreateAlarm value
                                // back into the grid cell, so the cell matches the saved state.
                                if (!newValue)
                                    grdAssaAbloyEventsView.SetRowCellValue(index, _colCreateAlarm, _listAssaAbloyEvents[i].CreateAlarm);
                                // Each row is saved on its own. An exception part way through
                                // leaves earlier rows saved and skips the rest.
                                _listAssaAbloyEvents[i].SaveChanges("AssaAbloyEventsGrid");
                            }
                        }
                    }
                    // Reset only after every selected row is written, so the next user click is
                    // handled again.
                    _updatingCheckBox = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        #endregion

        #region CreateAlarm Check

        /// <summary>
        /// Same multi-row pattern as the Active column, with no exclusion for rows that are active
        /// by default.
        /// </summary>
        private void AssaAbloyEvents_chkCreateAlarmEditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            try
            {
                _somethingChanged = true;
                if (!_updatingCheckBox)
                {
                    _updatingCheckBox = true;
                    int[] indexes = WCSGridManager.GetSelectedRows(grdAssaAbloyEventsView);

                    bool newValue = (bool)e.NewValue;
                    foreach (int index in indexes)
                    {
                        int idEvent = (int)grdAssaAbloyEventsView.GetRowCellValue(index, _colID);
                        // A row whose ID has no list entry gives -1 and is skipped.
                        int i = _listAssaAbloyEvents.FindIndex(assaAbloyEvent => assaAbloyEvent.ID == idEvent);
                        if (i > -1)
                        {
                            // There is no Active or ActiveByDefault check here, so each selected
                            // row with a matching ID takes the new value.
                            _listAssaAbloyEvents[i].CreateAlarm = newValue;
                            grdAssaAbloyEventsView.SetRowCellValue(index, _colCreateAlarm, newValue);
                            _listAssaAbloyEvents[i].SaveChanges("AssaAbloyEventsGrid");
                        }
                    }
                    _updatingCheckBox = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        #endregion

        #region Grid handlers

        /// <summary>
        /// The selection is passed by ref so WCSGridManager can keep it in the field for the editor
        /// events that follow.
        /// </summary>
        private void grdAssaAbloyEventsView_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                WCSGridManager.MouseDownHandler(grdAssaAbloyEventsView, ref e, ref _selectedRowsAssaAbloyEventsGrid);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// CellIsDisabled and the saved selection are handed to the shared handler, together with
        /// the event args that can cancel the editor.
        /// </summary>
        private void grdAssaAbloyEventsView_ShowingEditor(object sender, CancelEventArgs e)
        {
            try
            {
                WCSGridManager.ShowingEditorHandler(grdAssaAbloyEventsView, ref e, ref _selectedRowsAssaAbloyEventsGrid, CellIsDisabled);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        private void grdAssaAbloyEventsView_ShownEditor(object sender, EventArgs e)
        {
            try
            {
                // Completes the selection handling started in MouseDown and ShowingEditor, using
                // the same field.
                WCSGridManager.ShownEditorHandler(grdAssaAbloyEventsView, ref _selectedRowsAssaAbloyEventsGrid);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Styling uses the same CellIsDisabled rule as editing, with CellIsEmpty supplying the
        /// empty-cell test.
        /// </summary>
        private void grdAssaAbloyEventsView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            try
            {
                WCSGridManager.SetCellStyle(ref e, grdAssaAbloyEventsView, CellIsDisabled, CellIsEmpty);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Returns true when the cell must not be edited: Active on rows that are active by
        /// default, and CreateAlarm on rows whose Active is false. Every other column stays
        /// editable, and any exception makes it return false.
        /// </summary>
        private bool CellIsDisabled(GridView CurrentView, int RowHandle, int ColIndex)
        {
            // Example: a row has ActiveByDefault true and Active true. Its Active cell returns
            // true (blocked), and its CreateAlarm cell returns false, because Active is not false.
            bool enabled = false;
            try
            {
                string colName = CurrentView.Columns[ColIndex].FieldName;

                if (colName == "Active")
                {
                    // Convert.ToBoolean turns a null cell into false. A null ActiveByDefault
                    // therefore leaves Active editable, while a null Active blocks CreateAlarm.
                    if (Convert.ToBoolean(CurrentView.GetRowCellValue(RowHandle, "ActiveByDefault")))
                        enabled = true;
                }
                else if (colName == "CreateAlarm")
                {
                    if (Convert.ToBoolean(CurrentView.GetRowCellValue(RowHandle, "Active")) == false)
                        enabled = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }

            return enabled;
        }
        /// <summary>
        /// No cell is ever styled as empty.
        /// </summary>
        private bool CellIsEmpty(GridView CurrentView, int RowHandle, int ColIndex)
        {
            return false;
        }
        #endregion

        #endregion

        #region ml
        /// <summary>
        /// Reapplies captions in the current language; the literal texts are used when no
        /// translation exists.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            // Only the captions set here follow a language change. The grid column captions are
            // set once in LoadSettings_grdAssaAbloyEvents, and the server, user and password
            // labels keep their resource text.
            btnExit.Text = MultiLang.ml.ml_string(37, "Esci");

            // General tab
            tabGeneral.Text = MultiLang.ml.ml_string(1, "Generale");

            // AssaAbloy Events tab
            tabAssaAbloyEvents.Text = MultiLang.ml.ml_string(10607, "Eventi");
            chkAlarmDoorOpen.Properties.Caption = MultiLang.ml.ml_string(10612, "Porta aperta");
            chkAlarmDoorOpenGuest.Properties.Caption = MultiLang.ml.ml_string(10613, "Porta aperta da cliente");
            chkAlarmDoorOpenStaff.Properties.Caption = MultiLang.ml.ml_string(10614, "Porta aperta da personale");
            chkAlarmDoorOpenTooLong.Properties.Caption = MultiLang.ml.ml_string(10615, "Porta aperta troppo a lungo");
            chkAlarmLowBattery.Properties.Caption = MultiLang.ml.ml_string(10616, "Batteria bassa");
            chkAlarmLostCommunication.Properties.Caption = MultiLang.ml.ml_string(10617, "Persa comunicazione con serratura");
            lblCreateAlarmTitle.Text = MultiLang.ml.ml_string(10618, "Crea automaticamente allarmi");

        }
        #endregion

        /// <summary>
        /// Rebuilds the six-part string in load order and saves it on every toggle of any alarm
        /// check box.
        /// </summary>
        private void chkAlarmSetting_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Booleans interpolate as "True" or "False", which Boolean.Parse in Load reads
                // back. For example, with only Low battery checked the string is
                // "False|False|False|False|True|False".
                string NewAssaAbloyDefaultAlarms = $"{chkAlarmDoorOpen.Checked}|" +
                                                   $"{chkAlarmDoorOpenGuest.Checked}|" +
                                                   $"{chkAlarmDoorOpenStaff.Checked}|" +
                                                   $"{chkAlarmDoorOpenTooLong.Checked}|" +
                                                   $"{chkAlarmLowBattery.Checked}|" +
                                                   $"{chkAlarmLostCommunication.Checked}";

                // Written before the comparison, so a change back to the starting value is still
                // stored.
                DB.SetSetting(Globals.BigQuery.ConnectionString, "AssaAbloyDefaultAlarms", NewAssaAbloyDefaultAlarms);
                if (_startingAssaAbloyAlarms != NewAssaAbloyDefaultAlarms)
                    _somethingChanged = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        #region Designer

        /// <summary>
        /// InitializeComponent never assigns this container, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private RibbonControl ribbon;
        private RibbonStatusBar ribbonStatusBar;
        private PanelControl clientPanel;
        private DevExpress.XtraTab.XtraTabControl grptabsConfiguration;
        private FolderBrowserDialog PathnameLogSelection;
        private DevExpress.XtraTab.XtraTabPage tabGeneral;
        private OpenFileDialog BackGroundDialog;
        private FolderBrowserDialog BackupPathnameDialog;
        private PanelControl panelControl1;
        private LabelControl lblGeneralTitle;
        private SimpleButton btnExit;
        /// <summary>
        /// chkActive sits on tabGeneral outside pnGeneral, so it stays usable when
        /// AssaAbloyActiveChanged disables the panel.
        /// </summary>
        private CheckEdit chkActive;
        private PanelControl pnGeneral;
        private TextEdit txtPassword;
        private LabelControl lblPassword;
        private TextEdit txtServer;
        private LabelControl lblServer;
        private TextEdit txtUser;
        private LabelControl lblUser;
        private DevExpress.XtraTab.XtraTabPage tabAssaAbloyEvents;
        private DevExpress.XtraGrid.GridControl grdAssaAbloyEventsControl;
        private GridView grdAssaAbloyEventsView;
        private LabelControl lblCreateAlarmTitle;
        /// <summary>
        /// These six boxes share chkAlarmSetting_CheckedChanged, and Load sets them in the string's
        /// order.
        /// </summary>
        private CheckEdit chkAlarmLostCommunication;
        private CheckEdit chkAlarmLowBattery;
        private CheckEdit chkAlarmDoorOpenTooLong;
        private CheckEdit chkAlarmDoorOpenStaff;
        private CheckEdit chkAlarmDoorOpenGuest;
        private CheckEdit chkAlarmDoorOpen;

        /// <summary>
        /// Disposes the container only when it is non-null, then lets the base form dispose its
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, suspends their init and layout, applies the resource values, then
        /// resumes in a matching block. The control events, Load and FormClosing are wired here;
        /// the grid check box events and Disposed are wired elsewhere. The local helpers give each
        /// appearance a resource font and a fixed fore colour, so new check boxes, text boxes and
        /// labels should go through them to match.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccessControlConfiguration_AssaAbloy));
            Drawing.Color foreColor = Drawing.Color.FromArgb(0, 18, 96);

            void SetAppearance(DevExpress.Utils.AppearanceObject appearance, string fontKey)
            {
                appearance.Font = (Drawing.Font)resources.GetObject(fontKey);
                appearance.ForeColor = foreColor;
                appearance.Options.UseFont = true;
                appearance.Options.UseForeColor = true;
            }

            void SetupCheckEdit(CheckEdit check, string name)
            {
                resources.ApplyResources(check, name);
                check.MenuManager = ribbon;
                check.Name = name;
                SetAppearance(check.Properties.Appearance, name + ".Properties.Appearance.Font");
                SetAppearance(check.Properties.AppearanceDisabled, name + ".Properties.AppearanceDisabled.Font");
                SetAppearance(check.Properties.AppearanceFocused, name + ".Properties.AppearanceFocused.Font");
                SetAppearance(check.Properties.AppearanceReadOnly, name + ".Properties.AppearanceReadOnly.Font");
                check.Properties.Caption = resources.GetString(name + ".Properties.Caption");
            }

            void SetupTextEdit(TextEdit text, string name)
            {
                resources.ApplyResources(text, name);
                text.MenuManager = ribbon;
                text.Name = name;
                SetAppearance(text.Properties.Appearance, name + ".Properties.Appearance.Font");
            }

            void SetupLabel(LabelControl label, string name)
            {
                SetAppearance(label.Appearance, name + ".Appearance.Font");
                resources.ApplyResources(label, name);
                label.Name = name;
            }

            ribbon = new RibbonControl();
            ribbonStatusBar = new RibbonStatusBar();
            clientPanel = new PanelControl();
            grptabsConfiguration = new DevExpress.XtraTab.XtraTabControl();
            tabGeneral = new DevExpress.XtraTab.XtraTabPage();
            chkActive = new CheckEdit();
            pnGeneral = new PanelControl();
            chkAlarmLostCommunication = new CheckEdit();
            chkAlarmLowBattery = new CheckEdit();
            chkAlarmDoorOpenTooLong = new CheckEdit();
            chkAlarmDoorOpenStaff = new CheckEdit();
            chkAlarmDoorOpenGuest = new CheckEdit();
            chkAlarmDoorOpen = new CheckEdit();
            lblCreateAlarmTitle = new LabelControl();
            txtPassword = new TextEdit();
            lblPassword = new LabelControl();
            txtServer = new TextEdit();
            lblServer = new LabelControl();
            txtUser = new TextEdit();
            lblUser = new LabelControl();
            lblGeneralTitle = new LabelControl();
            tabAssaAbloyEvents = new DevExpress.XtraTab.XtraTabPage();
            grdAssaAbloyEventsControl = new DevExpress.XtraGrid.GridControl();
            grdAssaAbloyEventsView = new GridView();
            panelControl1 = new PanelControl();
            btnExit = new SimpleButton();
            PathnameLogSelection = new FolderBrowserDialog();
            BackGroundDialog = new OpenFileDialog();
            BackupPathnameDialog = new FolderBrowserDialog();

            ((ISupportInitialize)ribbon).BeginInit();
            ((ISupportInitialize)clientPanel).BeginInit();
            clientPanel.SuspendLayout();
            ((ISupportInitialize)grptabsConfiguration).BeginInit();
            grptabsConfiguration.SuspendLayout();
            tabGeneral.SuspendLayout();
            ((ISupportInitialize)chkActive.Properties).BeginInit();
            ((ISupportInitialize)pnGeneral).BeginInit();
            pnGeneral.SuspendLayout();
            ((ISupportInitialize)chkAlarmLostCommunication.Properties).BeginInit();
            ((ISupportInitialize)chkAlarmLowBattery.Properties).BeginInit();
            ((ISupportInitialize)chkAlarmDoorOpenTooLong.Properties).BeginInit();
            ((ISupportInitialize)chkAlarmDoorOpenStaff.Properties).BeginInit();
            ((ISupportInitialize)chkAlarmDoorOpenGuest.Properties).BeginInit();
            ((ISupportInitialize)chkAlarmDoorOpen.Properties).BeginInit();
            ((ISupportInitialize)txtPassword.Properties).BeginInit();
            ((ISupportInitialize)txtServer.Properties).BeginInit();
            ((ISupportInitialize)txtUser.Properties).BeginInit();
            tabAssaAbloyEvents.SuspendLayout();
            ((ISupportInitialize)grdAssaAbloyEventsControl).BeginInit();
            ((ISupportInitialize)grdAssaAbloyEventsView).BeginInit();
            ((ISupportInitialize)panelControl1).BeginInit();
            panelControl1.SuspendLayout();
            SuspendLayout();

            // ribbon
            ribbon.ApplicationButtonImageOptions.Image = (Drawing.Image)resources.GetObject("ribbon.ApplicationButtonImageOptions.Image");
            resources.ApplyResources(ribbon, "ribbon");
            ribbon.EmptyAreaImageOptions.ImagePadding = new Padding(35, 37, 35, 37);
            ribbon.ExpandCollapseItem.Id = 0;
            ribbon.Items.AddRange(new BarItem[] { ribbon.ExpandCollapseItem, ribbon.SearchEditItem });
            ribbon.MaxItemId = 1;
            ribbon.Name = "ribbon";
            ribbon.OptionsMenuMinWidth = 385;
            ribbon.OptionsPageCategories.ShowCaptions = false;
            ribbon.RibbonStyle = RibbonControlStyle.Office2007;
            ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
            ribbon.ShowToolbarCustomizeItem = false;
            ribbon.StatusBar = ribbonStatusBar;
            ribbon.Toolbar.ShowCustomizeItem = false;
            ribbon.ToolbarLocation = RibbonQuickAccessToolbarLocation.Hidden;

            // ribbonStatusBar
            resources.ApplyResources(ribbonStatusBar, "ribbonStatusBar");
            ribbonStatusBar.Name = "ribbonStatusBar";
            ribbonStatusBar.Ribbon = ribbon;

            // clientPanel
            clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            clientPanel.Controls.Add(grptabsConfiguration);
            clientPanel.Controls.Add(panelControl1);
            resources.ApplyResources(clientPanel, "clientPanel");
            clientPanel.Name = "clientPanel";

            // grptabsConfiguration
            grptabsConfiguration.Appearance.Font = (Drawing.Font)resources.GetObject("grptabsConfiguration.Appearance.Font");
            grptabsConfiguration.Appearance.Options.UseFont = true;
            grptabsConfiguration.AppearancePage.Header.Font = (Drawing.Font)resources.GetObject("grptabsConfiguration.AppearancePage.Header.Font");
            grptabsConfiguration.AppearancePage.Header.ForeColor = foreColor;
            grptabsConfiguration.AppearancePage.Header.Options.UseFont = true;
            grptabsConfiguration.AppearancePage.Header.Options.UseForeColor = true;
            resources.ApplyResources(grptabsConfiguration, "grptabsConfiguration");
            grptabsConfiguration.Name = "grptabsConfiguration";
            grptabsConfiguration.SelectedTabPage = tabGeneral;
            grptabsConfiguration.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] { tabGeneral, tabAssaAbloyEvents });

            // tabGeneral
            tabGeneral.Appearance.Header.Font = (Drawing.Font)resources.GetObject("tabGeneral.Appearance.Header.Font");
            tabGeneral.Appearance.Header.Options.UseFont = true;
            tabGeneral.Controls.Add(chkActive);
            tabGeneral.Controls.Add(pnGeneral);
            resources.ApplyResources(tabGeneral, "tabGeneral");
            tabGeneral.Name = "tabGeneral";

            // chkActive
            SetupCheckEdit(chkActive, "chkActive");
            chkActive.CheckedChanged += new EventHandler(chkActive_CheckedChanged);

            // pnGeneral
            resources.ApplyResources(pnGeneral, "pnGeneral");
            pnGeneral.Appearance.BackColor = Drawing.Color.Transparent;
            pnGeneral.Appearance.Options.UseBackColor = true;
            pnGeneral.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            pnGeneral.Controls.Add(chkAlarmLostCommunication);
            pnGeneral.Controls.Add(chkAlarmLowBattery);
            pnGeneral.Controls.Add(chkAlarmDoorOpenTooLong);
            pnGeneral.Controls.Add(chkAlarmDoorOpenStaff);
            pnGeneral.Controls.Add(chkAlarmDoorOpenGuest);
            pnGeneral.Controls.Add(chkAlarmDoorOpen);
            pnGeneral.Controls.Add(lblCreateAlarmTitle);
            pnGeneral.Controls.Add(txtPassword);
            pnGeneral.Controls.Add(lblPassword);
            pnGeneral.Controls.Add(txtServer);
            pnGeneral.Controls.Add(lblServer);
            pnGeneral.Controls.Add(txtUser);
            pnGeneral.Controls.Add(lblUser);
            pnGeneral.Controls.Add(lblGeneralTitle);
            pnGeneral.Name = "pnGeneral";

            // alarm check boxes
            SetupCheckEdit(chkAlarmLostCommunication, "chkAlarmLostCommunication");
            chkAlarmLostCommunication.CheckedChanged += new EventHandler(chkAlarmSetting_CheckedChanged);
            SetupCheckEdit(chkAlarmLowBattery, "chkAlarmLowBattery");
            chkAlarmLowBattery.CheckedChanged += new EventHandler(chkAlarmSetting_CheckedChanged);
            SetupCheckEdit(chkAlarmDoorOpenTooLong, "chkAlarmDoorOpenTooLong");
            chkAlarmDoorOpenTooLong.CheckedChanged += new EventHandler(chkAlarmSetting_CheckedChanged);
            SetupCheckEdit(chkAlarmDoorOpenStaff, "chkAlarmDoorOpenStaff");
            chkAlarmDoorOpenStaff.CheckedChanged += new EventHandler(chkAlarmSetting_CheckedChanged);
            SetupCheckEdit(chkAlarmDoorOpenGuest, "chkAlarmDoorOpenGuest");
            chkAlarmDoorOpenGuest.CheckedChanged += new EventHandler(chkAlarmSetting_CheckedChanged);
            SetupCheckEdit(chkAlarmDoorOpen, "chkAlarmDoorOpen");
            chkAlarmDoorOpen.CheckedChanged += new EventHandler(chkAlarmSetting_CheckedChanged);

            // lblCreateAlarmTitle
            SetupLabel(lblCreateAlarmTitle, "lblCreateAlarmTitle");

            // txtPassword
            SetupTextEdit(txtPassword, "txtPassword");
            txtPassword.Properties.PasswordChar = '●';
            txtPassword.Leave += new EventHandler(txtPassword_Leave);

            // lblPassword
            SetupLabel(lblPassword, "lblPassword");

            // txtServer
            SetupTextEdit(txtServer, "txtServer");
            txtServer.Leave += new EventHandler(txtServer_Leave);

            // lblServer
            SetupLabel(lblServer, "lblServer");

            // txtUser
            SetupTextEdit(txtUser, "txtUser");
            txtUser.Leave += new EventHandler(txtUser_Leave);

            // lblUser
            SetupLabel(lblUser, "lblUser");

            // lblGeneralTitle
            SetupLabel(lblGeneralTitle, "lblGeneralTitle");

            // tabAssaAbloyEvents
            tabAssaAbloyEvents.Appearance.Header.Font = (Drawing.Font)resources.GetObject("tabAssaAbloyEvents.Appearance.Header.Font");
            tabAssaAbloyEvents.Appearance.Header.Options.UseFont = true;
            tabAssaAbloyEvents.Controls.Add(grdAssaAbloyEventsControl);
            resources.ApplyResources(tabAssaAbloyEvents, "tabAssaAbloyEvents");
            tabAssaAbloyEvents.Name = "tabAssaAbloyEvents";

            // grdAssaAbloyEventsControl
            resources.ApplyResources(grdAssaAbloyEventsControl, "grdAssaAbloyEventsControl");
            grdAssaAbloyEventsControl.EmbeddedNavigator.Margin = (Padding)resources.GetObject("grdAssaAbloyEventsControl.EmbeddedNavigator.Margin");
            grdAssaAbloyEventsControl.MainView = grdAssaAbloyEventsView;
            grdAssaAbloyEventsControl.MenuManager = ribbon;
            grdAssaAbloyEventsControl.Name = "grdAssaAbloyEventsControl";
            grdAssaAbloyEventsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { grdAssaAbloyEventsView });

            // grdAssaAbloyEventsView
            grdAssaAbloyEventsView.DetailHeight = 431;
            grdAssaAbloyEventsView.GridControl = grdAssaAbloyEventsControl;
            grdAssaAbloyEventsView.Name = "grdAssaAbloyEventsView";
            grdAssaAbloyEventsView.RowCellStyle += new RowCellStyleEventHandler(grdAssaAbloyEventsView_RowCellStyle);
            grdAssaAbloyEventsView.ShowingEditor += new CancelEventHandler(grdAssaAbloyEventsView_ShowingEditor);
            grdAssaAbloyEventsView.ShownEditor += new EventHandler(grdAssaAbloyEventsView_ShownEditor);
            grdAssaAbloyEventsView.MouseDown += new MouseEventHandler(grdAssaAbloyEventsView_MouseDown);

            // panelControl1
            panelControl1.Controls.Add(btnExit);
            resources.ApplyResources(panelControl1, "panelControl1");
            panelControl1.Name = "panelControl1";

            // btnExit
            SetAppearance(btnExit.Appearance, "btnExit.Appearance.Font");
            btnExit.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(btnExit, "btnExit");
            btnExit.ImageOptions.Image = (Drawing.Image)resources.GetObject("btnExit.ImageOptions.Image");
            btnExit.Name = "btnExit";
            btnExit.Click += new EventHandler(BtnExit_Click);

            // form
            AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnExit;
            ControlBox = false;
            Controls.Add(clientPanel);
            Controls.Add(ribbonStatusBar);
            Controls.Add(ribbon);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AccessControlConfiguration_AssaAbloy";
            Ribbon = ribbon;
            StatusBar = ribbonStatusBar;
            FormClosing += new FormClosingEventHandler(AccessControlConfiguration_AssaAbloy_FormClosing);
            Load += new EventHandler(AccessControlConfiguration_AssaAbloy_Load);

            ((ISupportInitialize)ribbon).EndInit();
            ((ISupportInitialize)clientPanel).EndInit();
            clientPanel.ResumeLayout(false);
            ((ISupportInitialize)grptabsConfiguration).EndInit();
            grptabsConfiguration.ResumeLayout(false);
            tabGeneral.ResumeLayout(false);
            ((ISupportInitialize)chkActive.Properties).EndInit();
            ((ISupportInitialize)pnGeneral).EndInit();
            pnGeneral.ResumeLayout(false);
            pnGeneral.PerformLayout();
            ((ISupportInitialize)chkAlarmLostCommunication.Properties).EndInit();
            ((ISupportInitialize)chkAlarmLowBattery.Properties).EndInit();
            ((ISupportInitialize)chkAlarmDoorOpenTooLong.Properties).EndInit();
            ((ISupportInitialize)chkAlarmDoorOpenStaff.Properties).EndInit();
            ((ISupportInitialize)chkAlarmDoorOpenGuest.Properties).EndInit();
            ((ISupportInitialize)chkAlarmDoorOpen.Properties).EndInit();
            ((ISupportInitialize)txtPassword.Properties).EndInit();
            ((ISupportInitialize)txtServer.Properties).EndInit();
            ((ISupportInitialize)txtUser.Properties).EndInit();
            tabAssaAbloyEvents.ResumeLayout(false);
            ((ISupportInitialize)grdAssaAbloyEventsControl).EndInit();
            ((ISupportInitialize)grdAssaAbloyEventsView).EndInit();
            ((ISupportInitialize)panelControl1).EndInit();
            panelControl1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
