/*
 * Event handlers for the configuration form that save plant, backup, cryptography, card-programmer
 * and display settings. Most settings are written at once as NAME/VALUE rows in the SETTINGS table
 * through DB.SetDatabaseParameter. The cryptography, gateway host and port handlers instead change
 * the in-memory plant record PlantsFunctions.Plants[CurrentPlantIndex] and its first card
 * programmer. A few handlers send values to devices (BIGSrv3.Write,
 * CardProgrammerGateway.WriteWaiting), and the connection-string handler can also write the
 * registry and ask for a service restart. The shared AnotherFunctionIsRun flag makes paired
 * handlers skip their work while another handler is changing their controls; most handlers log
 * caught exceptions at level 99 and show them only when Globals.DEBUG is set.
 */
using BIG;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;
using DevExpress.XtraEditors;
using MLRuntime;
using MSDASC;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database;

namespace Melveto.WCS.Package
{
    public partial class GenericConfiguration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
       

        /// <summary>
        /// Opens the address picker modally and saves only when the user confirms. The value saved
        /// joins the chosen address with its instance GUID through AddressJoin, but the text box
        /// shows only the address part. The dialog is closed and disposed whether or not it was
        /// confirmed.
        /// </summary>
        private void btnChangeTimeAddress_Click(object sender, EventArgs e)
        {
            try
            {
                AddressSelection AddSel = new AddressSelection();
                AddSel.ShowDialog();
                if (AddSel.Confirmation)
                {
                    // The setting name starts with the current gateway instance GUID, so each
                    // gateway instance keeps its own time-address row in SETTINGS.
                    DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", Globals.CurrentFalconGatewayInstanceGuid + "_TimeAddress", "VALUE", BIG.Static.BIG.AddressJoin(Globals.SelectedAddress.Address, Globals.SelectedAddress.InstanceGUID));
                    txtTimeAddress.Text = Globals.SelectedAddress.Address;
                }
                AddSel.Close();
                AddSel.Dispose();
                AddSel = null;
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnChangeTimeAddress_Click", exp.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }
        /// <summary>
        /// Same flow as the time address, stored under the gateway GUID plus "_PlantCodeAddress".
        /// The text box it fills is the target that btnUpdatePlantCode_Click writes to.
        /// </summary>
        private void btnChangePlantCodeAddress_Click(object sender, EventArgs e)
        {
            try
            {
                AddressSelection AddSel = new AddressSelection();
                AddSel.ShowDialog();
                if (AddSel.Confirmation)
                {
                    DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", Globals.CurrentFalconGatewayInstanceGuid + "_PlantCodeAddress", "VALUE", BIG.Static.BIG.AddressJoin(Globals.SelectedAddress.Address, Globals.SelectedAddress.InstanceGUID));
                    txtPlantCodeAddress.Text = Globals.SelectedAddress.Address;
                }
                AddSel.Close();
                AddSel.Dispose();
                AddSel = null;
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnChangePlantCodeAddress_Click", exp.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }

        /// <summary>
        /// Sends Globals.PlantCode to the address shown in txtPlantCodeAddress through the current
        /// gateway instance, at low priority and as a plain write. The out value R is not checked,
        /// so only an exception reports a failed write.
        /// </summary>
        private void btnUpdatePlantCode_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtPlantCodeAddress.Text != "")
                {
                    long R;

                    Globals.BIGSrv3.Write(Globals.CurrentFalconGatewayInstanceGuid, txtPlantCodeAddress.Text, Globals.PlantCode, 0, out R, "", "",
                        "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);

                }
                else
                {
                    // An empty address stops the write and shows localized message 709 instead.
                    MessageBox.Show(MultiLang.ml.ml_string(709, "E' necessario definire l'Indirizzo per l'invio del Codice Impianto ai punti di accesso"));
                }
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnUpdatePlantCode_Click", exp.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }
        #region Gestione Parametri

        /// <summary>
        /// Lets the user build or edit the WCS database connection string in the OLE DB Data Link
        /// dialog, then stores it in the current plant record. For the default plant on a
        /// non-client install, it also copies the string into the registry.
        /// </summary>
        private void btnSetWCSDBConnectionString_Click(object sender, EventArgs e)
        {
            try
            {
                string cS = Globals.BigQuery.ConnectionString;
                MSDASC.DataLinks l = new MSDASC.DataLinksClass();

                ADODB.Connection c;
                string NewConnectionString = string.Empty;
                // With no current string, the dialog starts blank and its returned connection
                // supplies the new string.
                if (cS == string.Empty)
                {
                    c = (ADODB.Connection)((IDataSourceLocator)l).PromptNew();
                    NewConnectionString = c.ConnectionString.ToString();
                }
                else
                {
                    // With an existing string, an ADODB connection is prepared with the SQLOLEDB
                    // provider and Persist Security Info set to true before the string is loaded.
                    // ADO then keeps the password in the ConnectionString it returns after
                    // editing.
                    c = new ADODB.ConnectionClass();
                    c.Provider = "SQLOLEDB.1";
                    c.Properties["Persist Security Info"].Value = true;
                    c.ConnectionString = cS;

                    l = new MSDASC.DataLinksClass();
                    object o = c;
                    // PromptEdit returns false when the dialog is cancelled, and the handler then
                    // returns with nothing changed.
                    if (((IDataSourceLocator)l).PromptEdit(ref o))
                    {
                        NewConnectionString = c.ConnectionString.ToString();
                    }
                    else
                    {
                        return;
                    }
                }
                // If the new string names no login, neither Windows authentication nor a Pwd=
                // entry, the password property of the connection is appended as Password= below.
                if (!NewConnectionString.Contains("Integrated Security=SSPI") && !NewConnectionString.Contains("Trusted_Connection=True") && !NewConnectionString.Contains("Pwd="))
                {
                    // Password= is only added when the string does not already contain it, so the
                    // password is never appended twice.
                    if (c.Properties["Password"] != null && !NewConnectionString.Contains("Password="))
                    {
                        NewConnectionString += ";Password=" + c.Properties["Password"].Value.ToString();
                    }
                }
                {
                    // The plant config is saved and dbConnectionString_Changed is set only when
                    // the string really differs from the stored one.
                    if (PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].ConnectionString != NewConnectionString)
                    {
                        PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].ConnectionString = NewConnectionString;
                        PlantsFunctions.SavePlantsConfig();
                        dbConnectionString_Changed = true;
                        if (PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].IsDefault && !Globals.IsClient)
                        {
                            // Because of the short-circuit ||, a failed first registry write skips
                            // the second. Either failure shows error 711 and sends no restart
                            // request.
                            if (!Registry.WriteKeyIntoReg(@"SOFTWARE\Melveto\WCS\WCSService", "DBConnectionString", NewConnectionString, false) ||
                                !Registry.WriteKeyIntoReg(@"SOFTWARE\BIG\WelbeRia2\BIGGateways", "DBConnectionString", NewConnectionString, false))
                            {
                                MessageBox.Show(MultiLang.ml.ml_string(711, "Errore nel settaggio della stringa di connessione!!!"));
                            }
                            else
                            {
                                long q;
                                // After both registry writes succeed, a reserved restart command
                                // naming the service is sent through BIGSrv3.Refresh at low
                                // priority. Its out value q is not checked.
                                Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESTART_SERVICES", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out q, BIGServer3.Priority.prLow, "srvWCSService");
                            }
                        }
                    }
                    // This runs whenever the dialog was not cancelled: when the string is
                    // unchanged, and also after error 711. The label and success message 710
                    // therefore appear in those cases too.
                    lblWCSDBConnectionString.Text = NewConnectionString;
                    MessageBox.Show(MultiLang.ml.ml_string(710, "Stringa di connessione impostata correttamente!!!Affinchè questa impostazione venga acquisita dal sistema è necessario riavviare il software"));
                }
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnSetWCSDBConnectionString_Click", exp.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }
        #endregion

        /// <summary>
        /// Saves the check state as the text "True" or "False". It also enables the scheduling
        /// panel and the hour and minute spinners only while scheduling is checked.
        /// </summary>
        private void ckBackupScheduling_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "BackupManager_BackupScheduling", "VALUE", ckBackupScheduling.Checked.ToString());
                if (ckBackupScheduling.Checked)
                {
                    pnSchedulingBackup.Enabled = true;
                    speHour.Enabled = true;
                    speMinutes.Enabled = true;
                }
                else
                {
                    pnSchedulingBackup.Enabled = false;
                    speHour.Enabled = false;
                    speMinutes.Enabled = false;
                }
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "ckBackupScheduling_CheckedChanged", exp.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }

        /// <summary>
        /// The schedule type is stored 1-based: index 0 saves "1", index 1 saves "2", index 2 saves
        /// "3". With no selection (-1) it saves "0".
        /// </summary>
        private void rdBackupScheduling_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "BackupManager_TypeBackupScheduling", "VALUE", Convert.ToString(rdBackupScheduling.SelectedIndex + 1));
                // Index 0 turns off both day fields, index 1 turns on only the day-of-week combo,
                // and index 2 turns on only the day-of-month spinner. Any other index leaves the
                // enabled states as they were.
                switch (rdBackupScheduling.SelectedIndex)
                {
                    case 0:
                        speDayOfMonth.Enabled = false;
                        cboDayOfWeek.Enabled = false;
                        break;
                    case 1:
                        speDayOfMonth.Enabled = false;
                        cboDayOfWeek.Enabled = true;
                        break;
                    case 2:
                        speDayOfMonth.Enabled = true;
                        cboDayOfWeek.Enabled = false;
                        break;
                }
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "rdBackupScheduling_SelectedIndexChanged", exp.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }

        /// <summary>
        /// Day of week is stored 1-based (the first entry saves "1") under the same name the
        /// day-of-month spinner uses, so the stored value's meaning depends on the schedule type.
        /// There is no try/catch here, so a database error propagates out of the handler.
        /// </summary>
        private void cboDayOfWeek_SelectedIndexChanged(object sender, EventArgs e)
        {
            DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "BackupManager_DayOfBackupScheduling", "VALUE", Convert.ToString(cboDayOfWeek.SelectedIndex + 1));
        }

        /// <summary>
        /// Writes only when the text differs from the spinner's Tag, compared as text. Tag must be
        /// non-null, or ToString throws. Tag is not updated after the write, so each later leave
        /// with the same changed text writes again.
        /// </summary>
        private void speDayOfMonth_Leave(object sender, EventArgs e)
        {
            if (speDayOfMonth.Tag.ToString() != speDayOfMonth.Text)
            {
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "BackupManager_DayOfBackupScheduling", "VALUE", speDayOfMonth.Text);
            }
        }

        /// <summary>
        /// Hour and minutes are saved together as their two texts joined by a colon, with no
        /// padding added here. For example, texts "2" and "5" save "2:5".
        /// </summary>
        private void speHour_Leave(object sender, EventArgs e)
        {
            if (speHour.Tag.ToString() != speHour.Text)
            {
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "BackupManager_TimeOfBackupScheduling", "VALUE", speHour.Text + ":" + speMinutes.Text);
            }
        }

        /// <summary>
        /// Same combined hour:minute value as the hour handler, so leaving either spinner saves
        /// both parts.
        /// </summary>
        private void speMinutes_Leave(object sender, EventArgs e)
        {
            if (speMinutes.Tag.ToString() != speMinutes.Text)
            {
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "BackupManager_TimeOfBackupScheduling", "VALUE", speHour.Text + ":" + speMinutes.Text);
            }
        }

        /// <summary>
        /// The folder dialog opens at the path shown in the label. The path is saved only when the
        /// user presses OK and picks a different folder.
        /// </summary>
        private void btnChangeBackupPathname_Click(object sender, EventArgs e)
        {
            try
            {
                BackupPathnameDialog.Description = MultiLang.ml.ml_string(714, "Selezione Directory in cui Salvare i File di Backup");
                BackupPathnameDialog.SelectedPath = lblBackupPathname.Text;
                if (BackupPathnameDialog.ShowDialog() == DialogResult.OK)
                {
                    if (BackupPathnameDialog.SelectedPath != lblBackupPathname.Text)
                    {
                        DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "BackupManager_BackupPathname", "VALUE", BackupPathnameDialog.SelectedPath);
                        lblBackupPathname.Text = BackupPathnameDialog.SelectedPath;
                    }
                }
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnChangeBackupPathname_Click", exp.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }

        /// <summary>
        /// Runs on each change of the server key text, so the stored key is recomputed on every
        /// edit. It returns at once while AnotherFunctionIsRun is set, so clearing the text from
        /// ckUseCryptography_CheckedChanged does not come back in here.
        /// </summary>
        private void txtCryptoKeyServerWCS_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (AnotherFunctionIsRun)
                {
                    return;
                }
                // A blank or whitespace-only key unchecks cryptography. Unless the flag is set,
                // that runs ckUseCryptography_CheckedChanged, which turns off UseCrypto and clears
                // the stored key.
                if (txtCryptoKeyServerWCS.Text.Trim() == "")
                {
                    ckUseCryptography.Checked = false;
                }
                else
                {
                    PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].UseCrypto = true;
                    // The plant record stores the EncryptMessage output (Sha256 with a fixed key
                    // string) instead of the typed text. Only the in-memory record changes;
                    // nothing is saved here.
                    string CryptoKey = BIG.Static.Cryptography.EncryptMessage(CryptographyAlgorithm.Sha256, txtCryptoKeyServerWCS.Text, "CRYPTO_KEY_HERE!");
                    PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CryptoKey = CryptoKey;
                }
            }
            catch (Exception exp)
            {

                // Errors here are only logged, and no message box is shown even in DEBUG.
                Globals.BigLogger.Log(99, this.GetType().Name, "txtCryptoKeyServerWCS_EditValueChanged", exp.Message);
            }
        }

        /// <summary>
        /// When the key box is left blank, cryptography is unchecked, just as the edit handler does
        /// for a blank key.
        /// </summary>
        private void txtCryptoKey_Leave(object sender, EventArgs e)
        {
            if (txtCryptoKeyServerWCS.Text.Trim() == "")
            {
                ckUseCryptography.Checked = false;
            }
        }

        /// <summary>
        /// Copies the check state into the plant's UseCrypto flag. Checking enables the key box;
        /// unchecking disables and empties it and clears the stored key.
        /// </summary>
        private void ckUseCryptography_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (AnotherFunctionIsRun)
                {
                    return;
                }
                PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].UseCrypto = ckUseCryptography.Checked;
                if (ckUseCryptography.Checked)
                {
                    txtCryptoKeyServerWCS.Enabled = true;
                }
                else
                {
                    // The flag is raised before the text is cleared so the key box's
                    // EditValueChanged handler returns at once. Without it, the clear would run
                    // the blank-key branch again during this handler. The flag is lowered
                    // afterwards.
                    AnotherFunctionIsRun = true;
                    txtCryptoKeyServerWCS.Enabled = false;
                    txtCryptoKeyServerWCS.Text = string.Empty;
                    PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CryptoKey = "";
                    AnotherFunctionIsRun = false;
                }
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "ckUseCryptography_CheckedChanged", exp.Message);
                // The flag is also reset after an exception, so later change events are not
                // ignored for good.
                AnotherFunctionIsRun = false;
            }
        }

        /// <summary>
        /// Same pattern as the server key, applied to CardProgrammers[0] of the current plant. The
        /// plant must have at least one card programmer, or the index throws and the error is
        /// logged.
        /// </summary>
        private void txtCryptoKeyCardProgrammer_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (AnotherFunctionIsRun)
                {
                    return;
                }
                if (txtCryptoKeyCardProgrammer.Text.Trim() == "")
                {
                    ckUseCryptoKeyCardProgrammer.Checked = false;
                }
                else
                {
                    PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].UseCrypto = true;
                    // The card programmer gets the encrypted form made with the same algorithm and
                    // fixed key string as the server key, not the typed text.
                    string CryptoKey = BIG.Static.Cryptography.EncryptMessage(CryptographyAlgorithm.Sha256, txtCryptoKeyCardProgrammer.Text, "CRYPTO_KEY_HERE!");
                    PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].CryptoKey = CryptoKey;
                }
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "txtCryptoKeyCardProgrammer_EditValueChanged", exp.Message);
            }
        }

        /// <summary>
        /// When the programmer key box is left blank, its cryptography check box is unchecked.
        /// </summary>
        private void txtCryptoKeyCardProgrammer_Leave(object sender, EventArgs e)
        {
            if (txtCryptoKeyCardProgrammer.Text.Trim() == "")
            {
                ckUseCryptoKeyCardProgrammer.Checked = false;
            }
        }

        /// <summary>
        /// Mirrors ckUseCryptography_CheckedChanged for the first card programmer and uses the same
        /// shared AnotherFunctionIsRun flag. While it runs, both crypto text handlers are
        /// suppressed.
        /// </summary>
        private void ckUseCryptoKeyCardProgrammer_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (AnotherFunctionIsRun)
                {
                    return;
                }
                PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].UseCrypto = ckUseCryptoKeyCardProgrammer.Checked;
                if (ckUseCryptoKeyCardProgrammer.Checked)
                {
                    txtCryptoKeyCardProgrammer.Enabled = true;
                }
                else
                {
                    // The flag is raised before the text is cleared, so the programmer key box's
                    // EditValueChanged handler does not run its blank-text branch during this
                    // handler.
                    AnotherFunctionIsRun = true;
                    txtCryptoKeyCardProgrammer.Enabled = false;
                    txtCryptoKeyCardProgrammer.Text = string.Empty;
                    PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].CryptoKey = "";
                    AnotherFunctionIsRun = false;
                }
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "ckUseCryptoKeyCardProgrammer_CheckedChanged", exp.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exp.Message);
                }
                // The flag is reset on error so later events are not suppressed.
                AnotherFunctionIsRun = false;
            }
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Saves the bus-monitor check state as "True" or "False".
        /// </summary>
        private void ckBusMonitor_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "ShowBusMonitor", "VALUE", ckBusMonitor.Checked.ToString());
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "ckBusMonitor_CheckedChanged", exp.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }

        /// <summary>
        /// The unit index is stored as is, 0-based: the first entry saves "0", unlike the 1-based
        /// backup values. The write is skipped while AnotherFunctionIsRun is set.
        /// </summary>
        private void cboCelsiusFahrenheit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!AnotherFunctionIsRun)
            {
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "ThermostatUnit", "VALUE", cboCelsiusFahrenheit.SelectedIndex.ToString());
            }
        }

        /// <summary>
        /// Saves the 0-based auto check-out selection, skipped while AnotherFunctionIsRun is set.
        /// </summary>
        private void cboAutoCheckOut_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!AnotherFunctionIsRun)
            {
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AutoCheckOut", "VALUE", cboAutoCheckOut.SelectedIndex.ToString());
            }
        }

        /// <summary>
        /// Saves the 0-based auto check-in selection, skipped while AnotherFunctionIsRun is set.
        /// </summary>
        private void cboAutoCheckIn_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!AnotherFunctionIsRun)
            {
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AutoCheckIn", "VALUE", cboAutoCheckIn.SelectedIndex.ToString());
            }
        }

        /// <summary>
        /// Only shows instructions: restore the file Original.wcs in the application's startup
        /// folder through the Restore function. It restores nothing itself.
        /// </summary>
        private void btnRestoreNativeDatabase_Click(object sender, EventArgs e)
        {
            MessageBox.Show(MultiLang.ml.ml_string(1243, "Il ripristino del backup originale del sistema WCS si ottiene utilizzando la funzione\n") + MultiLang.ml.ml_string(1244, "di Restore e andando a selezionare il file ") + System.IO.Path.Combine(Application.StartupPath, "Original.wcs").ToString());
        }

        /// <summary>
        /// Runs the database update steps in a fixed order. A special function goes to the server,
        /// then the server and query layers update, then the version table and the data update,
        /// which uses the server's DBVersion. Known devices are reloaded and the label shows the
        /// new version. There is no try/catch, so a failure in any step stops the rest and the
        /// success message is not shown.
        /// </summary>
        private void btnUpdateDB_Click(object sender, EventArgs e)
        {
            long R;
            Globals.BIGSrv3.SpecialFunction("ISVIMAR", "True", "", "", "", out R);
            Globals.BIGSrv3.UpdateDB(true);
            Globals.BigQuery.UpdateDB();
            new UpdateDB(Globals.BigLogger, Globals.BigQuery).UpdateVersionTable();
            new UpdateDB(Globals.BigLogger, Globals.BigQuery).UpdateDataBaseData(Globals.BIGSrv3.DBVersion(), true);
            Globals.BigQuery.LoadKnownDevice(true, false);
            lblDBVersion.Text = Globals.BIGSrv3.DBVersion().ToString();
            MessageBox.Show(MultiLang.ml.ml_string(1245, "Database AGGIORNATO!!!"));
        }

        /// <summary>
        /// On leaving the gateway IP box, a value accepted by IsValidIPAddress becomes the host of
        /// the first card programmer. An invalid value shows message 1091, empties the box and puts
        /// focus back in it.
        /// </summary>
        private void txtIPGateway_Leave(object sender, EventArgs e)
        {
            try
            {
                if (BIG.Static.BIG.IsValidIPAddress(txtIPGateway.Text))
                {
                    PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Host = txtIPGateway.Text;
                    if (txtIPGateway.Text.ToUpper() == hostDNS ||
                        txtIPGateway.Text.ToUpper() == Environment.MachineName.ToUpper() ||
                        txtIPGateway.Text == "127.0.0.1" ||
                        txtIPGateway.Text.ToUpper() == "LOCALHOST" ||
                        localIPs.Contains(txtIPGateway.Text))
                    {
                        lblData1.Visible = true;
                        lblData1_1.Visible = true;
                        lblData1_2.Visible = true;
                        lblData1_3.Visible = true;
                        lblData1_4.Visible = true;
                        lblData2.Visible = true;
                        lblData2_1.Visible = true;
                        lblData2_2.Visible = true;
                        lblData2_3.Visible = true;
                        lblData2_4.Visible = true;
                        spinData1_1.Visible = true;
                        spinData1_2.Visible = true;
                        spinData1_3.Visible = true;
                        spinData1_4.Visible = true;
                        spinData2_1.Visible = true;
                        spinData2_2.Visible = true;
                        spinData2_3.Visible = true;
                        spinData2_4.Visible = true;
                    }
                    else
                    {
                        lblData1.Visible = false;
                        lblData1_1.Visible = false;
                        lblData1_2.Visible = false;
                        lblData1_3.Visible = false;
                        lblData1_4.Visible = false;
                        lblData2.Visible = false;
                        lblData2_1.Visible = false;
                        lblData2_2.Visible = false;
                        lblData2_3.Visible = false;
                        lblData2_4.Visible = false;
                        spinData1_1.Visible = false;
                        spinData1_2.Visible = false;
                        spinData1_3.Visible = false;
                        spinData1_4.Visible = false;
                        spinData2_1.Visible = false;
                        spinData2_2.Visible = false;
                        spinData2_3.Visible = false;
                        spinData2_4.Visible = false;
                    }
                }
                else
                {
                    MessageBox.Show(MultiLang.ml.ml_string(1091, "IP del Gateway non corretto!!!"));
                    txtIPGateway.Text = string.Empty;
                    txtIPGateway.Focus();
                }
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "txtIPGateway_Leave", exp.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }

        /// <summary>
        /// Any text that Int32.TryParse accepts becomes the first card programmer's port, including
        /// negative numbers. Text it rejects shows message 1090, empties the box and refocuses it.
        /// </summary>
        private void txtPortGateway_Leave(object sender, EventArgs e)
        {
            try
            {
                if (Int32.TryParse(txtPortGateway.Text, out int Porta))
                {
                    PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Port = Porta;
                }
                else
                {
                    MessageBox.Show(MultiLang.ml.ml_string(1090, "Porta del Gateway non corretta!!!"));
                    txtPortGateway.Text = string.Empty;
                    txtPortGateway.Focus();
                }
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "txtPortGateway_Leave", exp.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }

        /// <summary>
        /// Each key-A part box is checked by CheckKeyTextBoxValue when it loses focus.
        /// </summary>
        private void txtUpperKeyA_Leave(object sender, EventArgs e)
        {
            CheckKeyTextBoxValue(txtUpperKeyA);
        }

        private void txtMidKeyA_Leave(object sender, EventArgs e)
        {
            CheckKeyTextBoxValue(txtMidKeyA);
        }

        private void txtLowerKeyA_Leave(object sender, EventArgs e)
        {
            CheckKeyTextBoxValue(txtLowerKeyA);
        }

        /// <summary>
        /// Saves the three key-A parts from their text boxes. It then reads them back as integers,
        /// 0xaaaa being the default argument for each read. Each part is converted with
        /// IntToHexString at width 4, and the parts are joined upper, mid, lower into the value
        /// written to AC_KEYA through the card-programmer gateway.
        /// </summary>
        private void btnUpdateKeyA_Click(object sender, EventArgs e)
        {
            try
            {
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CardAccessControlUpperKeyA", "VALUE", txtUpperKeyA.Text);
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CardAccessControlMidKeyA", "VALUE", txtMidKeyA.Text);
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CardAccessControlLowerKeyA", "VALUE", txtLowerKeyA.Text);
                long R;
                string DataValue = string.Empty;
                // The value sent is built from the read-back integers, not straight from the text
                // boxes, so it is whatever GetDatabaseParameterAsInt returns for each stored part.
                DataValue = BIG.Static.Conversion.IntToHexString(DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CardAccessControlUpperKeyA", "VALUE", 0xaaaa), 4);
                DataValue += BIG.Static.Conversion.IntToHexString(DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CardAccessControlMidKeyA", "VALUE", 0xaaaa), 4);
                DataValue += BIG.Static.Conversion.IntToHexString(DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CardAccessControlLowerKeyA", "VALUE", 0xaaaa), 4);
                var Msg = Globals.CardProgrammerGateway.WriteWaiting(out R, "", "AC_KEYA", DataValue, BIG.Static.Enum.Priority.PriorityLow, BIG.Static.Enum.WriteCase.Write);
                // A failed gateway write opens the CheckInOut form with the gateway error code and
                // description. A successful one shows message 719.
                if (!Msg.Result)
                {
                    CheckInOut CheckInOutForm = new CheckInOut(CheckInOutDefaultFormType.CardWriteErrorsWithDetails, Msg.GatewayErrorCode.ToString() + " " + Msg.GatewayErrorDescription);
                    CheckInOutForm.ShowDialog();
                    CheckInOutForm.Close();
                    CheckInOutForm.Dispose();
                }
                else
                {
                    MessageBox.Show(MultiLang.ml.ml_string(719, "Dati Aggiornati CORRETTAMENTE!!!"));
                }
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnUpdateKeyA_Click", exp.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }
        /// <summary>
        /// Loads an image file into the top-right picture box and stores it as a BIGImageDB record.
        /// The record's ID goes into MainFormTopRightIcon.
        /// </summary>
        private void btnLoadChangeIconTopRight_Click(object sender, EventArgs e)
        {
            try
            {
                BackGroundDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                BackGroundDialog.Filter = "File di Immagine (*.jpg;*.jpeg;*.bmp;*.png;*.gif)|*.jpg;*.jpeg;*.bmp;*.png;*.gif|All files (*.*)|*.*";
                BackGroundDialog.FilterIndex = 1;
                BackGroundDialog.RestoreDirectory = true;
                if (BackGroundDialog.ShowDialog() == DialogResult.OK)
                {
                    pctIconTopRight.Image = null;
                    pctIconTopRight.Image = System.Drawing.Image.FromFile(BackGroundDialog.FileName);
                    BIGImageDB I = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    I.LoadFromFile(BackGroundDialog.FileName);
                    I.Name = System.IO.Path.GetFileName(BackGroundDialog.FileName);
                    // The format is the extension without its leading dot: "logo.png" gives "png".
                    // A file with no extension makes Remove throw. The picture box has already
                    // changed by then, but no image record is saved.
                    I.Format = System.IO.Path.GetExtension(BackGroundDialog.FileName).Remove(0,1);
                    // SaveChanges runs before the ID is read, and the saved ID is written as the
                    // setting value.
                    I.SaveChanges(Globals.CurrentUserLogged.Username);
                    DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "MainFormTopRightIcon", "VALUE",  I.ID.ToString());
                }
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnLoadChangeIconTopRight_Click", exp.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }

        /// <summary>
        /// Clears the picture box and sets MainFormTopRightIcon to "0". The image record itself is
        /// not deleted here.
        /// </summary>
        private void btnDeleteIconTopRight_Click(object sender, EventArgs e)
        {
            try
            {
                pctIconTopRight.Image = null;
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "MainFormTopRightIcon", "VALUE", "0");
            }
            catch (Exception exp)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnDeleteBackGroundCustomerDetail_Click", exp.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }
    }
}
