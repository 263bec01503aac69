/*
 * Gives the general settings form its captions through ml.ml_string, and handles edits to a few
 * settings. Each ml.ml_string call takes a numeric text id and an Italian default string.
 * ml_UpdateControls writes every caption, and the Disposed handler removes it from the static
 * MLRuntime.LanguageChanged event. The Leave handlers check the WCS server host and port and store
 * them only in the in-memory entry PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex]. The
 * click and CheckedChanged handlers write to the SETTINGS table through DB.SetDatabaseParameter
 * first, and only then copy the value into the matching Globals field.
 */
using System;
using System.Windows.Forms;
using BIG.Static;
using DevExpress.XtraBars.Ribbon;
using MultiLang;

namespace Melveto.WCS.Package
{
    public partial class GenericConfiguration : RibbonForm
    {
        /// <summary>
        /// Sets every visible caption, list item and tab title from ml.ml_string. Many ids are
        /// shared across controls: 1302 on the four delete buttons, 8 on each "giorni" label, and
        /// 149/150 on the minute and hour labels. Changing the text behind one id therefore changes
        /// every control that uses it. The method only assigns text, so calling it again after a
        /// language change simply overwrites the captions. It is virtual, so a subclass may replace
        /// or extend it.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            Text = ml.ml_string(27, "Settaggi Generali");
            btnChangeBackupPathname.Text = ml.ml_string(195, "Cambia");
            btnChangePathnameLogFiles.Text = ml.ml_string(10, "Cambia Pathname");
            btnChangePlantCodeAddress.Text = ml.ml_string(138, "...");
            btnChangeTimeAddress.Text = ml.ml_string(138, "...");
            // The same id 1302 labels the delete buttons for accesses, telegrams, commands and
            // events.
            btnDeleteAccesses.Text = ml.ml_string(1302, "Cancella ora");
            btnDeleteAllTelegrams.Text = ml.ml_string(1302, "Cancella ora");
            btnDeleteBackGroundCustomerDetail.Text = ml.ml_string(2, "Cancella Sfondo");
            btnDeleteCommands.Text = ml.ml_string(1302, "Cancella ora");
            btnDeleteEvents.Text = ml.ml_string(1302, "Cancella ora");
            btnDeleteIconTopRight.Text = ml.ml_string(2, "Cancella Sfondo");
            btnExportAllTelegram.Text = ml.ml_string(1286, "Esporta telegrammi KNX");
            btnGenerateNewPlantID.Text = ml.ml_string(1057, "Genera Nuovo Codice impianto");
            btnLoadChangeBackGroundCustomerDetail.Text = ml.ml_string(3, "Carica - Cambia Sfondo");
            btnLoadChangeIconTopRight.Text = ml.ml_string(396, "Carica - Cambia Icona");
            btnRestoreNativeDatabase.Text = ml.ml_string(408, "Ripristina i Database iniziali del Sistema WCS");
            btnSetWCSDBConnectionString.Text = ml.ml_string(411, "Cambia Connessione al Database");
            btnSMTPTest.Text = ml.ml_string(1464, "Prova");
            btnUpdateDate.Text = ml.ml_string(18, "Aggiorna Data");
            btnUpdateDB.Text = ml.ml_string(406, "Aggiorna database alla Versione Corrente");
            btnUpdateHour.Text = ml.ml_string(17, "Aggiorna Ora");
            btnUpdateKeyA.Text = ml.ml_string(425, "Applica modifiche al Programmatore");
            btnUpdatePlantCode.Text = ml.ml_string(402, "Aggiorna Codice Impianto");
            // These combo lines replace the text at fixed positions instead of adding items. The
            // item list must already hold entries at indexes 0 and 1, and the position decides
            // which label each entry gets: 0 is the off state, 1 the on state.
            cboAutoCheckIn.Properties.Items[0] = ml.ml_string(1574, "Disattivo");
            cboAutoCheckIn.Properties.Items[1] = ml.ml_string(724, "Attivo");
            // Auto check-out uses its own ids 10262/10263, while auto check-in and country reuse
            // 1574/724 for the same off/on pair.
            cboAutoCheckOut.Properties.Items[0] = ml.ml_string(10262,
                "Disattivo");
            cboAutoCheckOut.Properties.Items[1] = ml.ml_string(10263, "Attivo");
            // Index 0 is Celsius and index 1 is Fahrenheit, so reading the selected index gives
            // the temperature unit in that order.
            cboCelsiusFahrenheit.Properties.Items[0] = ml.ml_string(432,
                "Celsius [°C]");
            cboCelsiusFahrenheit.Properties.Items[1] = ml.ml_string(433,
                "Fahrenheit [°F]");
            cboCountry.Properties.Items[0] = ml.ml_string(1574, "Disattivo");
            cboCountry.Properties.Items[1] = ml.ml_string(724, "Attivo");
            // Positions run from Monday at index 0 to Sunday at index 6, with ids counting down
            // from 157 to 151. This differs from System.DayOfWeek, where Sunday is 0, so a
            // selected index here is not a DayOfWeek value.
            cboDayOfWeek.Properties.Items[0] = ml.ml_string(157, "Lunedì");
            cboDayOfWeek.Properties.Items[1] = ml.ml_string(156, "Martedì");
            cboDayOfWeek.Properties.Items[2] = ml.ml_string(155, "Mercoledì");
            cboDayOfWeek.Properties.Items[3] = ml.ml_string(154, "Giovedì");
            cboDayOfWeek.Properties.Items[4] = ml.ml_string(153, "Venerdì");
            cboDayOfWeek.Properties.Items[5] = ml.ml_string(152, "Sabato");
            cboDayOfWeek.Properties.Items[6] = ml.ml_string(151, "Domenica");
            // For each check edit, both Properties.Caption and Text are set to the same string, so
            // the caption is the same whichever property the control shows.
            chkAllowRewriteKey.Properties.Caption =
                    ml.ml_string(1300, "Consenti riscrittura tessere");
            chkAllowRewriteKey.Text = ml.ml_string(1300,
                "Consenti riscrittura tessere");
            chkEnableLogAllTelegrams.Properties.Caption =
                    ml.ml_string(1355, "Abilita registrazione traffico bus KNX");
            chkEnableLogAllTelegrams.Text = ml.ml_string(1355,
                "Abilita registrazione traffico bus KNX");
            chkHistoryRefresh.Properties.Caption =
                    ml.ml_string(1285, "Attiva refresh liste eventi e storico ogni");
            chkHistoryRefresh.Text = ml.ml_string(1285,
                "Attiva refresh liste eventi e storico ogni");
            chkSetVerticalScrollOnPlanner.Properties.Caption =
                    ml.ml_string(1572, "Imposta scroll verticale del planner");
            chkSetVerticalScrollOnPlanner.Text =
                    ml.ml_string(1572, "Imposta scroll verticale del planner");
            chkShowConnectionStatus.Properties.Caption =
                    ml.ml_string(1282, "Notifica stato connessioni tramite popup");
            chkShowConnectionStatus.Text =
                    ml.ml_string(1282, "Notifica stato connessioni tramite popup");
            chkShowDescriptionOnPlanner.Properties.Caption =
                    ml.ml_string(1354,
                        "Visualizza descrizione camera/ambienti prenotabili su planner");
            chkShowDescriptionOnPlanner.Text =
                    ml.ml_string(1354,
                        "Visualizza descrizione camera/ambienti prenotabili su planner");
            chkSMTPAnonymous.Properties.Caption =
                    ml.ml_string(1454, "Accesso anonimo");
            chkSMTPAnonymous.Text = ml.ml_string(1454, "Accesso anonimo");
            // The SMTP options (anonymous access, SSL) follow the same caption-and-text pattern as
            // the other check edits.
            chkSMTPSSL.Properties.Caption = ml.ml_string(1455, "Abilita SSL");
            chkSMTPSSL.Text = ml.ml_string(1455, "Abilita SSL");
            chkUseThermostatBoxSemplified.Properties.Caption =
                    ml.ml_string(10375, "Visualizza widget semplificato");
            chkUseThermostatBoxSemplified.Text =
                    ml.ml_string(10375, "Visualizza widget semplificato");
            ckBackupScheduling.Properties.Caption =
                    ml.ml_string(416,
                        "Abilita Schedulazione Backup dei Database");
            ckBackupScheduling.Text =
                    ml.ml_string(416,
                        "Abilita Schedulazione Backup dei Database");
            ckBusMonitor.Properties.Caption =
                    ml.ml_string(399,
                        "Visualizza i Telegrammi BUS sulla Barra di Stato");
            ckBusMonitor.Text =
                    ml.ml_string(399,
                        "Visualizza i Telegrammi BUS sulla Barra di Stato");
            ckSendDateTime.Properties.Caption =
                    ml.ml_string(23,
                        "Invia periodicamente Data, Ora e Codice Impianto ai punti di accesso");
            ckSendDateTime.Text =
                    ml.ml_string(23,
                        "Invia periodicamente Data, Ora e Codice Impianto ai punti di accesso");
            // Both properties of the server cryptography check edit are set here, each from its
            // own ml_string call.
            ckUseCryptography.Properties.Caption =
                    ml.ml_string(1489,
                        "Abilita la Crittografia per la comunicazione verso il Server WCS");
            ckUseCryptography.Text =
                    ml.ml_string(419,
                        "Abilita la Crittografia per la comunicazione verso il Server WCS");
            ckUseCryptoKeyCardProgrammer.Properties.Caption =
                    ml.ml_string(421,
                        "Abilita la Crittografia per la comunicazione verso il Gateway Programmatore");
            ckUseCryptoKeyCardProgrammer.Text =
                    ml.ml_string(421,
                        "Abilita la Crittografia per la comunicazione verso il Gateway Programmatore");
            // The OFF and ON thermostat combos list modes in different orders: index 0 is Standby
            // in the OFF list but Comfort in the ON list. The same index in the two combos
            // therefore names different modes.
            cmbThermostatSemplifiedModeOFF.Properties.Items[0] =
                    ml.ml_string(472, "Standby");
            cmbThermostatSemplifiedModeOFF.Properties.Items[1] =
                    ml.ml_string(473, "Economy");
            cmbThermostatSemplifiedModeOFF.Properties.Items[2] =
                    ml.ml_string(10372, "OFF/Protection");
            cmbThermostatSemplifiedModeON.Properties.Items[0] =
                    ml.ml_string(471, "Comfort");
            cmbThermostatSemplifiedModeON.Properties.Items[1] =
                    ml.ml_string(10380, "Stanby");
            cmbThermostatSemplifiedModeON.Properties.Items[2] =
                    ml.ml_string(473, "Economy");
            // The group caption states that these thermostat settings apply to all thermostats.
            grpThermostat.Text =
                    ml.ml_string(10376, "Impostazioni globali per tutti i termostati");
            // label1 and labelControl1 caption the log-file folder and the log retention count.
            // The unit label beside the count is set further down.
            label1.Text =
                    ml.ml_string(15,
                        "Directory di Salvataggio dei File di Log");
            labelControl1.Text =
                    ml.ml_string(14, "Memorizza i File di Log degli ultimi");
            labelControl10.Text =
                    ml.ml_string(9, "Memorizza lo Storico Accessi e Presenze degli ultimi");
            labelControl11.Text =
                    ml.ml_string(22,
                        "Indirizzo per l'invio della Data ai punti di accesso");
            labelControl12.Text =
                    ml.ml_string(21,
                        "Indirizzo per l'invio dell'Ora ai punti di accesso");
            labelControl13.Text =
                    ml.ml_string(20,
                        "Intervallo di tempo per l'aggiornamento di Data e Ora sui punti di accesso:");
            // The unit labels ("ore", "Minuti", "Ora", "giorni", "secondi", "minuti") sit next to
            // numeric inputs. Their ids are reused wherever the same unit appears.
            labelControl14.Text = ml.ml_string(19, "ore");
            labelControl15.Text = ml.ml_string(1294, "Sfondo Dettaglio Cliente");
            labelControl16.Text =
                    ml.ml_string(403,
                        "Indirizzo per l'invio del Codice Impianto ai punti di accesso");
            labelControl17.Text =
                    ml.ml_string(410,
                        "Stringa di connessione al database WCSDB per questo client:");
            // labelControl18 to labelControl28 caption the hour/minute pairs for backup time and
            // default arrival and departure. Hour and minute ids 150/149 are used for each pair.
            labelControl18.Text = ml.ml_string(150, "Ora");
            labelControl19.Text = ml.ml_string(409, "Porta KNX Falcon Gateway");
            labelControl2.Text =
                    ml.ml_string(13, "Memorizza lo Storico dei Comandi degli ultimi");
            labelControl20.Text = ml.ml_string(149, "Minuti");
            labelControl21.Text = ml.ml_string(415, "Giorno della settimana");
            labelControl22.Text = ml.ml_string(414, "Giorno del Mese");
            labelControl23.Text =
                    ml.ml_string(401, "Ora di Arrivo di Default:");
            labelControl24.Text = ml.ml_string(149, "Minuti");
            labelControl25.Text = ml.ml_string(150, "Ora");
            labelControl26.Text = ml.ml_string(149, "Minuti");
            labelControl27.Text = ml.ml_string(150, "Ora");
            labelControl28.Text =
                    ml.ml_string(400, "Ora di Partenza di Default:");
            labelControl29.Text = ml.ml_string(413, "Cartella di Salvataggio:");
            labelControl3.Text =
                    ml.ml_string(12, "Memorizza lo Storico dei Login degli ultimi");
            labelControl30.Text =
                    ml.ml_string(418, "Chiave di Crittografia");
            labelControl31.Text =
                    ml.ml_string(398,
                        "Unità di misura per le Temperature");
            labelControl32.Text =
                    ml.ml_string(407, "Versione attuale database:");
            labelControl33.Text = ml.ml_string(422, "Porta");
            labelControl34.Text = ml.ml_string(423, "IP");
            labelControl35.Text = ml.ml_string(1493, "Key A inferiore");
            labelControl36.Text = ml.ml_string(1494, "Key A medio");
            labelControl37.Text =
                    ml.ml_string(1495, "Dati1 - ID Impianto e PWD Accesso");
            // This label carries the long explanatory note for the card-information block. Its
            // default text is one long sentence.
            labelControl38.Text =
                    ml.ml_string(430,
                        "N.B.: tali valori dovranno essere riportati come parametri dei Lettori e delle Tasche Transponder nella sezione 'Informazioni tessera' di ETS.");
            labelControl39.Text = ml.ml_string(1496, "Key A superiore");
            labelControl4.Text =
                    ml.ml_string(11, "Memorizza lo Storico degli Allarmi degli ultimi");
            labelControl40.Text =
                    ml.ml_string(397,
                        "Icona Personalizzata Finestra Principale");
            labelControl41.Text =
                    ml.ml_string(418, "Chiave di Crittografia");
            labelControl42.Text =
                    ml.ml_string(1059, "Informazioni Tessera");
            labelControl43.Text =
                    ml.ml_string(1060,
                        "Impostazione di default Check out automatico");
            labelControl44.Text =
                    ml.ml_string(1490, "Porta server WCS");
            labelControl45.Text = ml.ml_string(1058, "Server WCS");
            labelControl46.Text = ml.ml_string(8, "giorni");
            labelControl47.Text =
                    ml.ml_string(1341,
                        "Memorizza i File di Backup degli ultimi");
            labelControl48.Text = ml.ml_string(1204, "secondi");
            labelControl49.Text = ml.ml_string(481, "minuti");
            labelControl5.Text = ml.ml_string(8, "giorni");
            labelControl50.Text = ml.ml_string(10086, "Paese");
            labelControl51.Text =
                    ml.ml_string(10150,
                        "Impostazione di default Check int automatico");
            labelControl6.Text = ml.ml_string(8, "giorni");
            labelControl7.Text = ml.ml_string(8, "giorni");
            labelControl8.Text = ml.ml_string(8, "giorni");
            labelControl9.Text = ml.ml_string(8, "giorni");
            // Data 1 and Data 2 share the block-address ids 1560 to 1563, so their four address
            // labels read the same and differ only by their group heading.
            lblData1.Text = ml.ml_string(1565, "Dati 1");
            lblData1_1.Text = ml.ml_string(1563, "Indirizzo blocco base");
            lblData1_2.Text = ml.ml_string(1562, "Indirizzo blocco AUX1");
            lblData1_3.Text = ml.ml_string(1561, "Indirizzo blocco AUX2");
            lblData1_4.Text =
                    ml.ml_string(1560, "Indirizzo blocco Codici+CCP");
            lblData2.Text = ml.ml_string(1564, "Dati 2 - Borsellino elettronico");
            lblData2_1.Text = ml.ml_string(1563, "Indirizzo blocco base");
            lblData2_2.Text = ml.ml_string(1562, "Indirizzo blocco AUX1");
            lblData2_3.Text = ml.ml_string(1561, "Indirizzo blocco AUX2");
            lblData2_4.Text =
                    ml.ml_string(1560, "Indirizzo blocco Codici+CCP");
            // lblDBVersion gets only a placeholder caption here. labelControl32 supplies the
            // visible prefix for the version.
            lblDBVersion.Text = ml.ml_string(405, "DBVersion");
            lblLogAllTelegrams.Text =
                    ml.ml_string(1356,
                        "Memorizza il traffico del bus KNX degli ultimi");
            lblLogAllTelegramsDays.Text = ml.ml_string(8, "giorni");
            lblSMTPMail.Text = ml.ml_string(1459, "E-Mail mittente");
            lblSMTPName.Text = ml.ml_string(1460, "Nome mittente");
            lblSMTPPassword.Text = ml.ml_string(236, "Password");
            lblSMTPPort.Text = ml.ml_string(422, "Porta");
            lblSMTPServer.Text = ml.ml_string(1457, "Server");
            lblSMTPTestMail.Text = ml.ml_string(1465, "E-Mail per test");
            lblSMTPUser.Text = ml.ml_string(1458, "Nome utente");
            lblThermostatSemplifiedModeOFF.Text =
                    ml.ml_string(10373,
                        "Widget semplificato: modalità termostati per stato OFF:");
            lblThermostatSemplifiedModeON.Text =
                    ml.ml_string(10374,
                        "Widget semplificato: modalità termostati per stato ON:");
            // Radio group descriptions by position: 0 daily, 1 weekly, 2 monthly. The index order
            // is what maps a choice to a schedule type.
            rdBackupScheduling.Properties.Items[0].Description = ml.ml_string(555, "Giornaliero");
            rdBackupScheduling.Properties.Items[1].Description = ml.ml_string(554, "Settimanale");
            rdBackupScheduling.Properties.Items[2].Description = ml.ml_string(556, "Mensile");
            // simpleButton1 is the form's exit button.
            simpleButton1.Text = ml.ml_string(37, "Esci");
            // Tab titles come last. Tab Server WCS reuses id 1058, the same as labelControl45.
            tabBackupScheduling.Text =
                    ml.ml_string(412, "Schedulazione Backup");
            tabCardInfo.Text = ml.ml_string(417, "Crittografia");
            tabCardProgrammerGateway.Text =
                    ml.ml_string(420, "Gateway Programmatore");
            tabDateHour.Text =
                    ml.ml_string(16, "Data - Ora - Codice Impianto");
            tabDBConnectionString.Text = ml.ml_string(404, "Database");
            tabGeneral.Text = ml.ml_string(1, "Generale");
            tabLog.Text = ml.ml_string(6, "Log");
            tabServerWCS.Text = ml.ml_string(1058, "Server WCS");
            tabSMTP.Text = ml.ml_string(1456, "SMTP");
            tabTermostati.Text = ml.ml_string(215, "Termostati");
        }

        /// <summary>
        /// Removes ml_UpdateControls from the static MLRuntime.LanguageChanged event when the form
        /// is disposed. A static event keeps a reference to each subscriber. Without this line, the
        /// disposed form would stay reachable, and a later language change would call
        /// ml_UpdateControls on controls that are already disposed.
        /// </summary>
        public void GenericConfiguration_Disposed(object sender, EventArgs e)
        {
            MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
        }

        /// <summary>
        /// Runs when focus leaves the WCS server host box. A valid address is written to the Host
        /// of the current plant entry. Nothing is saved to the database in this method, so the
        /// value lives only in the in-memory plant list.
        /// </summary>
        private void txtMasterGatewayHost_Leave(object sender, EventArgs e)
        {
            // BIG.IsValidIPAddress decides acceptance. Any text it rejects leaves Host unchanged.
            if (BIG.Static.BIG.IsValidIPAddress(txtMasterGatewayHost.Text))
                PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Host = txtMasterGatewayHost.Text;
            else
            {
                // On rejection, the user is warned, the box is cleared and focus is put back, so
                // the user must re-enter the address before moving on.
                MessageBox.Show(ml.ml_string(1092, "IP del Server WCS non corretto!!!"));
                txtMasterGatewayHost.Text = string.Empty;
                txtMasterGatewayHost.Focus();
            }
        }

        /// <summary>
        /// Runs when focus leaves the WCS server port box. Parsed text becomes the Port of the
        /// current plant entry. For example, "8080" stores 8080, while "", "12a" or text beyond the
        /// Int32 range makes TryParse return false.
        /// </summary>
        private void txtMasterGatewayPort_Leave(object sender, EventArgs e)
        {
            try
            {
                int WCSPort;
                // TryParse reports failure through its return value instead of throwing, so bad
                // input goes to the else branch and not to the catch.
                bool res = Int32.TryParse(txtMasterGatewayPort.Text, out WCSPort);
                if(res)
                    PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Port = WCSPort;
                else
                {
                    // Failed parsing warns the user, clears the box and refocuses it. Port keeps
                    // its previous value.
                    MessageBox.Show(ml.ml_string(1093, "Porta del Server WCS non corretta!!!"));
                    txtMasterGatewayPort.Text = string.Empty;
                    txtMasterGatewayPort.Focus();
                }
            }
            catch (Exception ex)
            {
                // Any exception is only logged, with level 99, the type name and the handler name.
                // No message box is shown here, unlike the other handlers.
                Globals.BigLogger.Log(99, GetType().Name,
                    "txtMasterGatewayPort_Leave", ex.Message);
            }
        }

        /// <summary>
        /// Generates a new four-digit plant code only after the user answers Yes to the warning.
        /// Any other answer leaves everything unchanged. The code is stored in SETTINGS, then
        /// copied to Globals.PlantCode. Devices are not updated here; the closing message directs
        /// the user to the separate update button.
        /// </summary>
        private void btnGenerateNewPlantID_Click(object sender, EventArgs e)
        {
            try
            {
                if (MessageBox.Show(ml.ml_string(1094,
                    "ATTENZIONE!!!: generando un nuovo codice impianto tutte le tessere già Registrate e Attivate dovranno essere aggiornate mediante il bottone Sostituisci Tessera del Dettaglio Cliente!!! Procedere?"), ml.ml_string(1096,
                                              "Generazione Nuovo Codice Impianto"),
                                        MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // new Random() with no seed is seeded from the system clock.
                    Random r = new Random();
                    int RandomInt = 0;
                    int Minimo = 1000;
                    int Massimo = 9999;
                    // Random.Next excludes its upper bound, so RandomInt falls between 1000 and
                    // 9998. For example, it might be 4821.
                    RandomInt = r.Next(Minimo, Massimo);

                    // With values from 1000 upward, "{0:0000}" always gives exactly four digits,
                    // e.g. 4821 becomes "4821".
                    string PlantCode = string.Format("{0:0000}", RandomInt);
                    // The SETTINGS row is found by NAME = current gateway instance GUID +
                    // "_PlantCode". The empty key arrays mean no ID_USER filter, so the code
                    // belongs to the gateway instance rather than to a user.
                    DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString,
                                           "SETTINGS", new string[] { },
                                           new string[] { },
                                           "NAME",
                                           Globals.CurrentFalconGatewayInstanceGuid +
                                               "_PlantCode", "Value",
                                           PlantCode);
                    // Globals.PlantCode is set only after the database write returns. If the write
                    // throws, the in-memory code stays as it was and the success message is
                    // skipped.
                    Globals.PlantCode = RandomInt;
                    // The confirmation is shown only after both the database and Globals hold the
                    // new code.
                    MessageBox.Show(ml.ml_string(1095, "Codice Impianto generato con successo!!!Per aggiornare tutti i dispositivi premere il bottone di aggiornamento codice impianto!!!"));
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name,
                    "btnGenerateNewPlantID_Click", ex.Message);
                // The exception text appears on screen only when Globals.DEBUG is true; otherwise
                // it is only logged.
                if (Globals.DEBUG == true)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Saves the connection-popup option as a per-user setting, then applies it to
        /// Globals.ShowConnectionWarnings.
        /// </summary>
        private void chkShowConnectionStatus_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The row is keyed by ID_USER = the logged-in user's ID and NAME =
                // "ConnectionStatusNotify". VALUE holds bool.ToString(), which is "True" or
                // "False".
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString,
                                                        "SETTINGS",
                                                        new string[]
                                                        {"ID_USER"},
                                                        new string[]
                                                        {Globals.
                                                            CurrentUserLogged
                                                            .ID.ToString()},
                                                        "NAME",
                                                        "ConnectionStatusNotify",
                                                        "VALUE",
                                                        chkShowConnectionStatus.
                                                            Checked.ToString());
                // Runs only after the write succeeds. If the write throws, the global keeps its
                // old value even though the check edit shows the new state.
                Globals.ShowConnectionWarnings = chkShowConnectionStatus.Checked;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name,
                    "chkShowConnectionStatus_CheckedChanged", ex.Message);
                if (Globals.DEBUG == true)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Saves the history-refresh option per user under NAME "RefreshHistory". It then updates
        /// Globals.HistoryRefresh and enables or disables the refresh-interval controls to match.
        /// </summary>
        private void chkHistoryRefresh_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Same keying as the connection setting: ID_USER plus NAME, with VALUE "True" or
                // "False" from bool.ToString().
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString,
                                                        "SETTINGS",
                                                        new string[]
                                                        {"ID_USER"},
                                                        new string[]
                                                        {Globals.
                                                            CurrentUserLogged
                                                            .ID.ToString()},
                                                        "NAME",
                                                        "RefreshHistory",
                                                        "VALUE",
                                                        chkHistoryRefresh.
                                                            Checked.ToString());
                // All three lines below run only after a successful write. If it throws, the
                // global and the controls' enabled state stay as they were.
                Globals.HistoryRefresh = chkHistoryRefresh.Checked;
                // labelControl48 (the "secondi" unit) and speRefreshHistory are enabled only while
                // refresh is on, so the interval cannot be edited when refresh is off.
                labelControl48.Enabled = chkHistoryRefresh.Checked;
                speRefreshHistory.Enabled = chkHistoryRefresh.Checked;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name,
                    "chkHistoryRefresh_CheckedChanged", ex.Message);
                if (Globals.DEBUG == true)
                    MessageBox.Show(ex.Message);
            }
        }
    }
}
