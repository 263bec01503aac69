/*
 * Maps country codes to positions in a country combo and handles the date/time broadcast, log
 * folder, background image and form-closing logic of a configuration form. Most handlers write one
 * value straight into the SETTINGS table through DB.SetDatabaseParameter, often under a name
 * prefixed with the current gateway instance GUID, and then ask the service client Globals.BIGSrv3
 * to reload unless the program runs offline. Control Tag properties hold baseline values that the
 * *ParametersChanged helpers and the closing handler compare with current values. That comparison
 * decides which refresh commands, registry writes, database updates and service restarts run when
 * the form closes. Every event handler except the closing one catches exceptions, logs them with
 * code 99 and shows the message only when Globals.DEBUG is set.
 */
using System;
using System.ServiceProcess;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Static;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public partial class GenericConfiguration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Converts a three-letter country code into its position in a fixed 36-entry list, the
        /// same position the country combo uses.
        /// </summary>
        private int CountryCodeToIndex(string CountryCode)
        {
            int result = 0;
            try
            {
                // The array order matches the order in which LoadcboCountry adds names, so the
                // result can be used directly as a combo index, for example "ITA" gives 18.
                // Array.IndexOf returns -1 for a code that is not in the list, so the 0 default
                // only survives if the call throws.
                result = Array.IndexOf(new string[] { "AUS", "AUT", "BEL", "CAN", "CHN", "ROK", "DNK", "ENG", "EST", "FIN", "FRA", "GER", "HKG", "HRV", "HUN", "IRL", "NIR", "ISL", "ITA", "JPN", "LTU", "LUX", "LVA", "NLD", "NOR", "NZL", "POL", "PRT", "RUS", "SRB", "SVK", "SVN", "SWE", "USA", "WAL", "ZAF" }, CountryCode);
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "CountryCodeToIndex", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Reverse of CountryCodeToIndex: turns a combo position back into the three-letter code
        /// stored in the same array order.
        /// </summary>
        private string IndexToCountryCode(int Index)
        {
            // The "ITA" default is what the caller gets when the index is out of range.
            string result = "ITA";
            try
            {
                // An index outside 0..35 throws IndexOutOfRangeException, which is caught and
                // logged, so the method returns "ITA". For example, 18 yields "ITA", while 36 or
                // -1 also fall back to "ITA".
                result = new string[] { "AUS", "AUT", "BEL", "CAN", "CHN", "ROK", "DNK", "ENG", "EST", "FIN", "FRA", "GER", "HKG", "HRV", "HUN", "IRL", "NIR", "ISL", "ITA", "JPN", "LTU", "LUX", "LVA", "NLD", "NOR", "NZL", "POL", "PRT", "RUS", "SRB", "SVK", "SVN", "SWE", "USA", "WAL", "ZAF" }[Index];
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "CountryCodeToIndex", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
            return result;
        }
        
        /// <summary>
        /// Rebuilds the country list and the cboCountry items so that item i is the localized name
        /// for the code at index i of the arrays above.
        /// </summary>
        private void LoadcboCountry()
        {
            try
            {
                // The flag is raised while the combo items are replaced and lowered again once the
                // refill is complete.
                AnotherFunctionIsRun = true;
                // Clearing first keeps repeated calls from appending a second copy of the 36
                // names.
                country.Clear();
                // Each name is fetched through MultiLang by a numeric id from 10087 to 10122, with
                // an Italian default text, in exactly the code order used by the two mapping
                // methods.
                country.Add(MultiLang.ml.ml_string(10087, "Australia"));
                country.Add(MultiLang.ml.ml_string(10088, "Austria"));
                country.Add(MultiLang.ml.ml_string(10089, "Belgio"));
                country.Add(MultiLang.ml.ml_string(10090, "Canada"));
                country.Add(MultiLang.ml.ml_string(10091, "Cina"));
                country.Add(MultiLang.ml.ml_string(10092, "Corea del sud"));
                country.Add(MultiLang.ml.ml_string(10093, "Danimarca"));
                country.Add(MultiLang.ml.ml_string(10094, "Inghilterra"));
                country.Add(MultiLang.ml.ml_string(10095, "Estonia"));
                country.Add(MultiLang.ml.ml_string(10096, "Finlandia"));
                country.Add(MultiLang.ml.ml_string(10097, "Francia"));
                country.Add(MultiLang.ml.ml_string(10098, "Germania"));
                country.Add(MultiLang.ml.ml_string(10099, "Hong Kong"));
                country.Add(MultiLang.ml.ml_string(10100, "Croazia"));
                country.Add(MultiLang.ml.ml_string(10101, "Ungheria"));
                country.Add(MultiLang.ml.ml_string(10102, "Irlanda"));
                country.Add(MultiLang.ml.ml_string(10103, "Irlanda del Nord"));
                country.Add(MultiLang.ml.ml_string(10104, "Islanda"));
                country.Add(MultiLang.ml.ml_string(10105, "Italia"));
                country.Add(MultiLang.ml.ml_string(10106, "Giappone"));
                country.Add(MultiLang.ml.ml_string(10107, "Lituania"));
                country.Add(MultiLang.ml.ml_string(10108, "Lussemburgo"));
                country.Add(MultiLang.ml.ml_string(10109, "Lettonia"));
                country.Add(MultiLang.ml.ml_string(10110, "Olanda"));
                country.Add(MultiLang.ml.ml_string(10111, "Norvegia"));
                country.Add(MultiLang.ml.ml_string(10112, "Nuova Zelanda"));
                country.Add(MultiLang.ml.ml_string(10113, "Polonia"));
                country.Add(MultiLang.ml.ml_string(10114, "Portogallo"));
                country.Add(MultiLang.ml.ml_string(10115, "Russia"));
                country.Add(MultiLang.ml.ml_string(10116, "Serbia"));
                country.Add(MultiLang.ml.ml_string(10117, "Slovacchia"));
                country.Add(MultiLang.ml.ml_string(10118, "Slovenia"));
                country.Add(MultiLang.ml.ml_string(10119, "Svezia"));
                country.Add(MultiLang.ml.ml_string(10120, "USA"));
                country.Add(MultiLang.ml.ml_string(10121, "Galles"));
                country.Add(MultiLang.ml.ml_string(10122, "Sud Africa"));

                // The combo is filled from the freshly built list so that its item indexes line up
                // one to one with the country codes.
                cboCountry.Properties.Items.Clear();
                for (int ind = 0; ind < country.Count; ind++)
                    cboCountry.Properties.Items.Add(country[ind]);
                AnotherFunctionIsRun = false;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "LoadcboDeviceKinds", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Lets the user pick a new log folder, starting from the one shown in lblPathnameLogFiles.
        /// </summary>
        private void btnChangePathnameLogFiles_Click(object sender, EventArgs e)
        {
            try
            {
                PathnameLogSelection.Description = MultiLang.ml.ml_string(702, @"Selezione Directory in cui Salvare i File di Log");
                PathnameLogSelection.SelectedPath = lblPathnameLogFiles.Text;
                if (PathnameLogSelection.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Nothing is written when the dialog returns the folder already shown, so
                    // cancelling or reconfirming leaves the registry untouched.
                    if (PathnameLogSelection.SelectedPath != lblPathnameLogFiles.Text)
                    {
                        // The same LogFullPath value is written under four keys, the plain and
                        // WOW6432Node paths for both the Melveto\WCS and BIG subtrees, so every
                        // one of those readers sees the same folder.
                        Registry.WriteKeyIntoReg("Software\\Melveto\\WCS", "LogFullPath", PathnameLogSelection.SelectedPath, false);
                        Registry.WriteKeyIntoReg(@"SOFTWARE\BIG", "LogFullPath", PathnameLogSelection.SelectedPath, false);
                        Registry.WriteKeyIntoReg(@"Software\WOW6432Node\Melveto\WCS", "LogFullPath", PathnameLogSelection.SelectedPath, false);
                        Registry.WriteKeyIntoReg(@"SOFTWARE\WOW6432Node\BIG", "LogFullPath", PathnameLogSelection.SelectedPath, false);
                        lblPathnameLogFiles.Text = PathnameLogSelection.SelectedPath;
                        // The new folder is only used after a restart, and the message tells the
                        // user so.
                        MessageBox.Show(MultiLang.ml.ml_string(703, "Si ricorda che al fine di rendere effettiva questa modifica sarà necessario riavviare il SW"));
                    }
                }
            }
            catch(Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "btnChangePathnameLogFiles_Click", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Persists the "send date/time" switch and enables or disables the hour and minute boxes
        /// to match it.
        /// </summary>
        private void ckSendDateTime_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The setting name is the current gateway instance GUID followed by
                // "_DateTimeUpdate", and the value is stored as "True" or "False".
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "" + Globals.CurrentFalconGatewayInstanceGuid + "_DateTimeUpdate", "VALUE", ckSendDateTime.Checked.ToString());
                txtTimingUpdateDateTimeHour.Enabled = ckSendDateTime.Checked;
                txtTimingUpdateDateTimeMinute.Enabled = ckSendDateTime.Checked;
                // In offline mode there is no service to notify, so only the database row changes.
                if (Globals.WCSOperationMode != Globals.OperationMode.Offline)
                    Globals.BIGSrv3.RefreshProcedureForDBChanges();
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "ckSendDateTime_CheckedChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Validates the hour and minute boxes when focus leaves them and stores the interval as a
        /// number of seconds.
        /// </summary>
        private void txtTimingUpdateDateTime_Leave(object sender, EventArgs e)
        {
            try
            {
                // Non-numeric text makes Convert.ToInt32 throw, so the exception is logged and
                // nothing is stored.
                int h = System.Convert.ToInt32(txtTimingUpdateDateTimeHour.Text);
                int m = System.Convert.ToInt32(txtTimingUpdateDateTimeMinute.Text);
                // When both values are zero the input is rejected, for example 0 h 0 min.
                if ((h > 0) || (m > 0))
                {
                    // The interval is stored in seconds under "<gateway GUID>_DateTimeUpdateFreq",
                    // for example 1 h 30 min gives (1*60+30)*60 = 5400.
                    DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "" + Globals.CurrentFalconGatewayInstanceGuid + "_DateTimeUpdateFreq", "VALUE", "" + ((h * 60 + m) * 60) + "");
                    // The service reload only happens when the program is online and
                    // NeedToReloadTimeDateParameters is set.
                    if ((Globals.WCSOperationMode != Globals.OperationMode.Offline) && NeedToReloadTimeDateParameters)
                        Globals.BIGSrv3.RefreshProcedureForDBChanges();
                }
                else
                {
                    MessageBox.Show(MultiLang.ml.ml_string(705, "Intervallo per l'aggiornamento di Data e Ora non corretto!!!"));
                    // On rejection both boxes are reset from their Tag values, which hold the last
                    // accepted interval.
                    txtTimingUpdateDateTimeHour.Text = txtTimingUpdateDateTimeHour.Tag.ToString();
                    txtTimingUpdateDateTimeMinute.Text = txtTimingUpdateDateTimeMinute.Tag.ToString();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "txtTimingUpdateDateTime_Leave", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Sends today's date right away to the bus address typed in txtDateAddress through the
        /// current gateway.
        /// </summary>
        private void btnUpdateDate_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtDateAddress.Text != "")
                {
                    // The date text is produced by BIG.Static.BIG.GetDateWelbeRiaFormat from the
                    // current local time.
                    string Data = BIG.Static.BIG.GetDateWelbeRiaFormat(DateTime.Now);
                    long CommandID;

                    // The command id returned by Write is not used afterwards; the call only
                    // queues the write.
                    Globals.BIGSrv3.Write(Globals.CurrentFalconGatewayInstanceGuid, txtDateAddress.Text, Data, 0, out CommandID, "", "", "");
                }
                else
                    MessageBox.Show(MultiLang.ml.ml_string(706, "E' necessario definire l'Indirizzo per l'invio della Data ai punti di accesso!!!"));
            }
            catch (Exception Ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "btnUpdateDate_Click", Ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(Ex.Message);
            }
        }
        /// <summary>
        /// Sends the current day of week and time right away to the address in txtTimeAddress.
        /// </summary>
        private void btnUpdateHour_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtTimeAddress.Text != "")
                {
                    // DayOfWeek.ToString() yields the English enum name regardless of culture, so
                    // the payload looks like "Monday " followed by the formatted time.
                    string Ora = DateTime.Today.DayOfWeek.ToString() + " " + BIG.Static.BIG.GetTimeWelbeRiaFormat(DateTime.Now);
                    long CommandID;

                    Globals.BIGSrv3.Write(Globals.CurrentFalconGatewayInstanceGuid, txtTimeAddress.Text, Ora, 0, out CommandID, "", "", "");
                } 
                else
                    MessageBox.Show(MultiLang.ml.ml_string(707, "E' necessario definire l'Indirizzo per l'invio dell'Ora ai punti di accesso!!!"));
            }
            catch (Exception Ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "btnUpdateHour_Click", Ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(Ex.Message);
            }
        }
        /// <summary>
        /// Lets the user choose an image, shows it in the preview, stores it as an image record and
        /// saves that record's id in the SETTINGS row BackGroundCustomerDetail.
        /// </summary>
        private void btnLoadChangeBackGroundCustomerDetail_Click(object sender, EventArgs e)
        {
            try
            {
                BackGroundDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                BackGroundDialog.Filter = MultiLang.ml.ml_string(587, "File di Immagine (*.jpg;*.jpeg;*.bmp;*.png;*.gif)|*.jpg;*.jpeg;*.bmp;*.png;*.gif|All files (*.*)|*.*");
                // FilterIndex is 1-based, so this selects the image-file filter rather than "All
                // files".
                BackGroundDialog.FilterIndex = 1;
                BackGroundDialog.RestoreDirectory = true;
                if (BackGroundDialog.ShowDialog() == DialogResult.OK)
                {
                    // The old preview image is dropped before the new file is loaded.
                    pctBackGroundCustomerDetail.Image = null;
                    pctBackGroundCustomerDetail.Image = Image.FromFile(BackGroundDialog.FileName);
                    BIGImageDB TempSkin = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    TempSkin.LoadFromFile(BackGroundDialog.FileName);
                    TempSkin.Name = Path.GetFileName(BackGroundDialog.FileName);
                    // Format is the extension without its dot, for example "logo.png" gives Name
                    // "logo.png" and Format "png".
                    TempSkin.Format = Path.GetExtension(BackGroundDialog.FileName).Remove(0, 1);
                    // SaveChanges must run before the next line because the ID written to SETTINGS
                    // is read from the saved record.
                    TempSkin.SaveChanges(Globals.CurrentUserLogged.Username);
                    DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "BackGroundCustomerDetail", "VALUE", TempSkin.ID.ToString());
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "btnLoadChangeBackGroundCustomerDetail_Click", Ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(Ex.Message);
            }
        }
        /// <summary>
        /// Clears the preview and resets the BackGroundCustomerDetail setting to "0"; the stored
        /// image record is not touched here.
        /// </summary>
        private void btnDeleteBackGroundCustomerDetail_Click(object sender, EventArgs e)
        {
            try
            {
                pctBackGroundCustomerDetail.Image = null;
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "BackGroundCustomerDetail", "VALUE", "0");
            }
            catch (Exception Ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "btnDeleteBackGroundCustomerDetail_Click", Ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(Ex.Message);
            }
        }

        /// <summary>
        /// Reports whether any backup scheduling control differs from the baseline value kept in
        /// its Tag.
        /// </summary>
        private bool BackupParametersChanged()
        {
            // Text-based controls are compared as strings, the check box as a boolean, and the
            // radio group and day-of-week combo by index. A Tag left null makes this expression
            // throw.
            return (speHour.Tag.ToString() != speHour.Text || speMinutes.Tag.ToString() != speMinutes.Text ||
                    Convert.ToBoolean(ckBackupScheduling.Tag) != ckBackupScheduling.Checked ||
                    Convert.ToInt32(rdBackupScheduling.Tag) != rdBackupScheduling.SelectedIndex ||
                    Convert.ToInt32(cboDayOfWeek.Tag) != cboDayOfWeek.SelectedIndex || speDayOfMonth.Tag.ToString() != speDayOfMonth.Text ||
                    lblBackupPathname.Tag.ToString() != lblBackupPathname.Text);
        }

        /// <summary>
        /// Reports whether the date/time broadcast interval boxes differ from their Tag baselines.
        /// </summary>
        private bool SendDatetimeOnBusParametersChanged()
        {
            return (txtTimingUpdateDateTimeHour.Tag.ToString() != txtTimingUpdateDateTimeHour.Text || txtTimingUpdateDateTimeMinute.Tag.ToString() != txtTimingUpdateDateTimeMinute.Text);
        }

        /// <summary>
        /// Reports whether any SMTP field, including the SSL flag, differs from its Tag baseline.
        /// </summary>
        private bool SMTPParametersChanged()
        {
            return (txtSMTPServer.Tag.ToString() != txtSMTPServer.Text ||
                txtSMTPPort.Tag.ToString() != txtSMTPPort.Text ||
                txtSMTPUser.Tag.ToString() != txtSMTPUser.Text ||
                txtSMTPPassword.Tag.ToString() != txtSMTPPassword.Text ||
                Convert.ToBoolean(chkSMTPSSL.Tag) != chkSMTPSSL.Checked ||
                txtSMTPName.Tag.ToString() != txtSMTPName.Text ||
                txtSMTPMail.Tag.ToString() != txtSMTPMail.Text);
        }

        /// <summary>
        /// On close, saves plant settings, tells the service about each changed settings group,
        /// applies port and cryptography changes, and requests restarts when needed.
        /// </summary>
        private void GenericConfiguration_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Moving focus away fires Leave on the control being edited, so pending edits such
                // as the date/time interval are committed before anything is compared or saved.
                clientPanel.Focus();
                PlantsFunctions.SavePlantsConfig();
                long CommandID;
                // Each settings group that changed sends its own refresh command.
                // Application.DoEvents runs after each send so that pending UI messages are
                // processed between commands.
                if (BackupParametersChanged())
                { 
                    Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BACKUP_REFRESH", "True", 0, "STRING", out CommandID);
                    Application.DoEvents();
                }
                if (SendDatetimeOnBusParametersChanged())
                {
                    Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_SENDDATETIME_REFRESH", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out CommandID);
                    Application.DoEvents();
                }
                if (SMTPParametersChanged())
                {
                    Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_EMAIL_SETTINGS_REFRESH", "True", 0, "STRING", out CommandID);
                    Application.DoEvents();
                }

                // A change to the "log all telegrams" check box asks the current gateway, and each
                // other access-control gateway whose flag is active, to reload its log settings.
                if (Convert.ToBoolean(chkEnableLogAllTelegrams.Tag) != chkEnableLogAllTelegrams.Checked)
                {
                    Globals.BIGSrv3.WriteSetupGateway_ReadLogSettingsRefresh(Globals.CurrentFalconGatewayInstanceGuid, out CommandID);
                    Application.DoEvents();
                    if (Globals.AssaAbloy_AccessControlInterfaceActive)
                    { 
                        Globals.BIGSrv3.WriteSetupGateway_ReadLogSettingsRefresh(Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid, out CommandID);
                        Application.DoEvents();
                    }
                    if (Globals.Salto_AccessControlInterfaceActive)
                    {
                        Globals.BIGSrv3.WriteSetupGateway_ReadLogSettingsRefresh(Globals.CurrentSaltoGatewayInstanceGuid, out CommandID);
                        Application.DoEvents();
                    }
                }

                // Both flags start out true when the database connection string was changed. Later
                // steps can only set them to true, never reset them.
                bool FoundOnLocalPc = dbConnectionString_Changed;
                bool RestartRequired = dbConnectionString_Changed;
                // The gateway port is only rewritten when the form runs on the machine named in
                // Globals.LocalPcName.
                if ((Globals.LocalPcName == System.Environment.MachineName) && (txtFalconGatewayPort.Text != txtFalconGatewayPort.Tag.ToString()))
                {
                    int NewFalconPort, OldFalconPort;
                    // Database rows change only if both the new and old ports parse. The restart
                    // flags below are set even when parsing fails.
                    if (int.TryParse(txtFalconGatewayPort.Text, out NewFalconPort) && int.TryParse(txtFalconGatewayPort.Tag.ToString(), out OldFalconPort))
                    {
                        // This moves every kind-10 gateway on the old port to the new one and
                        // updates the matching relation rows. For example, old 5000 and new 5001
                        // gives "UPDATE [GATEWAYS] SET [PORT]=5001 WHERE [Kind]=10 AND
                        // [PORT]=5000;".
                        Globals.BigQuery.ExecuteNonQueryRequest("UPDATE [GATEWAYS] SET [PORT]=" + NewFalconPort.ToString() + " WHERE [Kind]=" + 10.ToString() + " AND [PORT]=" + OldFalconPort.ToString() + ";", 30);
                        Globals.BigQuery.ExecuteNonQueryRequest("UPDATE [GATEWAYS_RELATIONS] SET [FG_PORT]=" + NewFalconPort.ToString() + " WHERE [FG_PORT]=" + OldFalconPort.ToString() + ";", 30);
                    }
                    RestartLevel = TRestartLevel.RESTART_AS_APPLICATION;
                    RestartRequired = true;
                    FoundOnLocalPc = true;
                }
                // A master gateway host or port change reconnects the client straight away. A
                // non-numeric port makes Convert.ToInt32 throw, and the exception leaves this
                // handler.
                if ((txtMasterGatewayPort.Text != txtMasterGatewayPort.Tag.ToString()) ||
                    (txtMasterGatewayHost.Text != txtMasterGatewayHost.Tag.ToString()))
                {
                    Globals.BIGSrv3.MasterGatewayHost = txtMasterGatewayHost.Text;
                    Globals.BIGSrv3.MasterGatewayPort = System.Convert.ToInt32(txtMasterGatewayPort.Text);
                    Globals.BIGSrv3.ConnectToMasterGateway();
                    // The registry and the kind-1 gateway port rows are updated only for the
                    // default plant on the local PC, and only then is a service restart requested.
                    if ((PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].IsDefault) && (Globals.LocalPcName == System.Environment.MachineName))
                    { 
                        BIG.Static.Registry.WriteKeyIntoReg(@"SOFTWARE\Melveto\WCS\WCSService", "MasterGatewayHost", txtMasterGatewayHost.Text, true);
                        BIG.Static.Registry.WriteKeyIntoReg(@"SOFTWARE\Melveto\WCS\WCSService", "MasterGatewayPort", txtMasterGatewayPort.Text, true);
                        RestartRequired = true;
                        if (txtMasterGatewayPort.Text != txtMasterGatewayPort.Tag.ToString())
                        { 
                            int NewMasterPort, OldMasterPort;
                            if (int.TryParse(txtMasterGatewayPort.Text, out NewMasterPort) && int.TryParse(txtMasterGatewayPort.Tag.ToString(), out OldMasterPort))
                                Globals.BigQuery.ExecuteNonQueryRequest("UPDATE [GATEWAYS] SET [PORT]=" + NewMasterPort.ToString() + " WHERE [Kind]=" + 1.ToString() + " AND [PORT]=" + OldMasterPort.ToString() + ";", 30);
                            FoundOnLocalPc = true;
                        }
                    }
                    // RestartWCS is set for any master gateway change, whether or not the change
                    // was local.
                    RestartWCS = true;
                }

                // The client's current cryptography settings are compared with the form values.
                // The key is turned into a string with DelphiValueToString before comparing.
                if ((Globals.BIGSrv3.UseCryptography != ckUseCryptography.Checked) || (BIG.Static.Conversion.DelphiValueToString(Globals.BIGSrv3.CryptoKey) != txtCryptoKeyServerWCS.Text)) 
                {
                    if ((PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].IsDefault) && (Globals.LocalPcName == System.Environment.MachineName))
                    { 
                        // With cryptography off, an empty string is written as the key to both the
                        // registry and the database.
                        String crypt = "";
                        if (this.ckUseCryptography.Checked == true)
                            crypt = BIG.Static.Cryptography.EncryptMessage(BIG.Static.Enum.CryptographyAlgorithm.caRijndael, this.txtCryptoKeyServerWCS.Text, "YOUR-16-CHAR-KEY");
                        BIG.Static.Registry.WriteKeyIntoReg(@"SOFTWARE\Melveto\WCS\WCSService", "MasterGatewayUseCrypto", ckUseCryptography.Checked.ToString(), true);
                        BIG.Static.Registry.WriteKeyIntoReg(@"SOFTWARE\Melveto\WCS\WCSService", "MasterGatewayCryptoKey", crypt, true);
                        // These updates have no WHERE clause, so every row in GATEWAYS and
                        // GATEWAYS_RELATIONS gets the same flag and encrypted key.
                        Globals.BigQuery.ExecuteNonQueryRequest("UPDATE [GATEWAYS] SET [USECRYPTOGRAPHY]=" + BIG.Static.Conversion.GetBitFromBoolean(ckUseCryptography.Checked) + ", [CRYPTOKEY]='" + crypt + "';", 30);
                        Globals.BigQuery.ExecuteNonQueryRequest("UPDATE [GATEWAYS_RELATIONS] SET [FG_USECRYPTOGRAPHY]=" + BIG.Static.Conversion.GetBitFromBoolean(ckUseCryptography.Checked) + ", [FG_CRYPTOKEY]='" + crypt + "';", 30);
                        FoundOnLocalPc = true;
                    }
                    RestartWCS = true;
                }
                // Restart commands are only sent for the default plant on the local PC.
                // RestartRequired asks for RESERVED_RESTART_SERVICES; otherwise a local-only
                // change asks for RESERVED_RESTART_SERVICE.
                if (PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].IsDefault && (Globals.LocalPcName == System.Environment.MachineName))
                {
                    if (RestartRequired)
                    {
                        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESTART_SERVICES", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out CommandID);
                    } 
                    else if (FoundOnLocalPc)
                    {
                        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESTART_SERVICE", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out CommandID);
                    }
                }

                // This runs after the restart requests, so those requests still go out with the
                // client's old cryptography settings. The test is repeated because nothing in
                // between has changed the client values.
                if ((Globals.BIGSrv3.UseCryptography != ckUseCryptography.Checked) || (BIG.Static.Conversion.DelphiValueToString(Globals.BIGSrv3.CryptoKey) != txtCryptoKeyServerWCS.Text)) 
                {
                    // The flag is raised before the client switches to the new key.
                    Globals.IgnoreBIGServer3CryptoError = true;
                    Globals.BIGSrv3.UseCryptography = ckUseCryptography.Checked;
                    Globals.BIGSrv3.CryptoKey = txtCryptoKeyServerWCS.Text;
                }

                // The card programmer gateway is reconfigured when its crypto flag, key, host or
                // port differs from the form, or when either data spinner differs from its Tag.
                if ((Globals.CardProgrammerGateway.UseCryptography != ckUseCryptoKeyCardProgrammer.Checked) ||
                    (Globals.CardProgrammerGateway.CryptoKey != txtCryptoKeyCardProgrammer.Text) ||
                    (Globals.CardProgrammerGateway.Host != txtIPGateway.Text) ||
                    (Globals.CardProgrammerGateway.Port != System.Convert.ToInt32(txtPortGateway.Text)) ||
                    ((int)spinData1_1.Value != System.Convert.ToInt32(spinData1_1.Tag)) ||
                    ((int)spinData2_1.Value != System.Convert.ToInt32(spinData2_1.Tag)))
                {
                    // The settings file is only edited when the gateway host names this machine:
                    // its DNS name, machine name, the loopback address, "LOCALHOST" or one of the
                    // addresses in localIPs.
                    if ((txtIPGateway.Text.ToUpper() == hostDNS) || (txtIPGateway.Text.ToUpper() == System.Environment.MachineName.ToUpper()) || (txtIPGateway.Text == "127.0.0.1") || (txtIPGateway.Text.ToUpper() == "LOCALHOST") || (localIPs.Contains(txtIPGateway.Text)))
                    {
                        // The folder comes from the SettingsPath registry value, with
                        // "..\Services" as the default when the value is missing.
                        String PathNameFile = System.IO.Path.Combine(BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2\\BIGGateways", "SettingsPath", "..\\Services"), "SelviRel_settings.xml");
                        XmlDocument document = new System.Xml.XmlDocument();
                        if (File.Exists(PathNameFile)) {
                            document.Load(PathNameFile);
                            XPathNavigator nav = document.CreateNavigator();
                            // This selects every Gateway element below Settings, and each one is
                            // patched in place.
                            string strExp = "Settings//Gateway";
                            XPathNodeIterator nodeIterator = nav.Select(strExp);
                            while (nodeIterator.MoveNext()) {
                                // Each missing child element is created empty before the cursor
                                // moves into it, so MoveToChild always finds a target. After
                                // setting a value, MoveToParent returns the cursor to Parameters.
                                if (nodeIterator.Current.SelectChildren("Parameters", "").Count == 0)
                                {
                                    nodeIterator.Current.AppendChild("<Parameters></Parameters>");
                                }
                                nodeIterator.Current.MoveToChild("Parameters", "");
                                if (nodeIterator.Current.SelectChildren("UseCryptography", "").Count == 0)
                                {
                                    nodeIterator.Current.AppendChild("<UseCryptography></UseCryptography>");
                                }
                                nodeIterator.Current.MoveToChild("UseCryptography", "");
                                nodeIterator.Current.SetValue(ckUseCryptoKeyCardProgrammer.Checked.ToString());
                                nodeIterator.Current.MoveToParent();
                                if (nodeIterator.Current.SelectChildren("CryptoKey", "").Count == 0)
                                {
                                    nodeIterator.Current.AppendChild("<CryptoKey></CryptoKey>");
                                }
                                nodeIterator.Current.MoveToChild("CryptoKey", "");
                                // With cryptography on, the key is stored encrypted; otherwise the
                                // literal "NoKey" is stored.
                                if (ckUseCryptoKeyCardProgrammer.Checked)
                                {
                                    nodeIterator.Current.SetValue(BIG.Static.Cryptography.EncryptMessage(BIG.Static.Enum.CryptographyAlgorithm.caRijndael, this.txtCryptoKeyCardProgrammer.Text, "YOUR-16-CHAR-KEY"));
                                }
                                else
                                {
                                    nodeIterator.Current.SetValue("NoKey");
                                }
                                nodeIterator.Current.MoveToParent();
                                if (nodeIterator.Current.SelectChildren("Data1", "").Count == 0)
                                {
                                    nodeIterator.Current.AppendChild("<Data1></Data1>");
                                }
                                nodeIterator.Current.MoveToChild("Data1", "");
                                // The spinner values are decimals, written with ToString, for
                                // example "3".
                                nodeIterator.Current.SetValue(spinData1_1.Value.ToString());
                                nodeIterator.Current.MoveToParent();
                                if (nodeIterator.Current.SelectChildren("Data2", "").Count == 0)
                                {
                                    nodeIterator.Current.AppendChild("<Data2></Data2>");
                                }
                                nodeIterator.Current.MoveToChild("Data2", "");
                                nodeIterator.Current.SetValue(spinData2_1.Value.ToString());
                            }
                            // If the file does not exist, nothing is created or saved, but the
                            // restart command below is still sent.
                            document.Save(PathNameFile);
                        }
                        Globals.CardProgrammerGateway.Write(out CommandID, "", "RESERVED_RESTART_SERVICE", "", BIG.Static.Enum.Priority.PriorityLow, BIG.Static.Enum.WriteCase.Write, 0);
                    }
                    // The client-refresh flag is set for any card programmer change, local or
                    // remote.
                    RefreshCardProgrammerGatewayClient = true;
                }
                // A changed custom interface clears the supervision view on the main form.
                if (NeedToReloadCustomInterface)
                    MainForm.WCSMainForm.ClearSupervisione();
            }
            catch
            {
                // Exceptions are rethrown unchanged, so a failure here reaches the caller of the
                // closing event instead of being logged like in the other handlers.
                throw;
            }
        }

        /// <summary>
        /// Opens the address picker and, if the user confirms, stores the chosen date address for
        /// the current gateway.
        /// </summary>
        private void btnChangeDataAddress_Click(object sender, EventArgs e)
        {
            try
            {
                AddressSelection AD = new AddressSelection();
                AD.ShowDialog();
                // The chosen address is read from Globals.SelectedAddress once the modal dialog
                // has returned.
                if (AD.Confirmation)
                {
                    // The stored value joins the address with its instance GUID through
                    // AddressJoin, while the text box shows only the address part.
                    DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", Globals.CurrentFalconGatewayInstanceGuid + "_DateAddress", "VALUE", BIG.Static.BIG.AddressJoin(Globals.SelectedAddress.Address, Globals.SelectedAddress.InstanceGUID));
                    txtDateAddress.Text = Globals.SelectedAddress.Address;
                }
                // The dialog is closed and disposed whether or not the user confirmed.
                AD.Close();
                AD.Dispose();
                AD = null;
            }
            catch (Exception Ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "btnChangeDataAddress_Click", Ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(Ex.Message);
            }
        }
    }
}
