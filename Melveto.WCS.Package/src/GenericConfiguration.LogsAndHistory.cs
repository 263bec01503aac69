/*
 * Handles the log, history and e-mail controls of the configuration form. Most handlers save one
 * control value as soon as it changes or loses focus, through BIG.Static.DB.SetDatabaseParameter
 * into the SETTINGS or GATEWAYS_SETTINGS table. Some of these settings are scoped by ID_USER to
 * the logged user, and the rest pass empty key arrays. The export handler streams the
 * LOG_ALL_TELEGRAMS table into one CSV file per calendar day. The delete buttons use a CheckInOut
 * dialog to confirm, call a BigQuery purge method, then show a success dialog; handlers share no
 * state beyond the form controls and Globals.
 */
namespace Melveto.WCS.Package
{
   public partial class GenericConfiguration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Asks for a target folder, counts the telegram rows, asks for confirmation when there are
        /// many, then reads every row oldest first and writes one semicolon-separated CSV file per
        /// day. The connection, command and reader are declared before the try so the finally block
        /// can close them on every path.
        /// </summary>
        private void btnExportAllTelegram_Click(object sender, System.EventArgs e)
        {
            System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection();
            System.Data.SqlClient.SqlCommand sqlComm;
            System.Data.SqlClient.SqlDataReader sqlRead = null;
            sqlConn.ConnectionString = Globals.BigQuery.ConnectionString;
            sqlComm = new System.Data.SqlClient.SqlCommand();
            sqlComm.Connection = sqlConn;
            sqlComm.CommandType = System.Data.CommandType.Text;
            try
            {
                // The folder dialog opens at the path shown in lblPathnameLogFiles; if it is
                // cancelled, nothing else runs except the finally block.
                this.PathnameLogSelection.Description = 
                    MultiLang.ml.ml_string(1287, "Selezione directory in cui esportare i telegrammi KNX");
                this.PathnameLogSelection.SelectedPath = this.lblPathnameLogFiles.Text;
                if (this.PathnameLogSelection.ShowDialog() ==
                    System.Windows.Forms.DialogResult.OK)
                {
                    sqlConn.ConnectionString = Globals.BigQuery.ConnectionString;
                    sqlComm.Connection = sqlConn;
                    // The connection is opened only once a folder has been chosen; the COUNT
                    // result is used only to decide whether to warn about duration.
                    sqlConn.Open();
                    sqlComm.CommandText = "SELECT COUNT(ID) FROM LOG_ALL_TELEGRAMS;";
                    // The || short-circuits: a count of 149999 exports with no prompt, while
                    // 150000 or more shows a Yes/No box. Answering No skips straight to
                    // sqlConn.Close without touching any file.
                    if (System.Convert.ToInt32(sqlComm.ExecuteScalar()) < 150000 ||
                        System.Windows.Forms.MessageBox.Show(
                        MultiLang.ml.ml_string(1336,
                        "Il numero di telegrammi è maggiore di 150000. L'operazione potrebbe durare alcuni minuti. Procedere comunque?"),
                        MultiLang.ml.ml_string(1335, "Esportazione telegrammi"),
                        System.Windows.Forms.MessageBoxButtons.YesNo) ==
                        System.Windows.Forms.DialogResult.Yes)
                    {
                        // The waiting form is shown before the long query starts; it is closed by
                        // CloseFormWaiting in the finally block, whether the export ends normally
                        // or by an exception.
                        Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageExportLog, ConstantsTranslatable.MessagePleaseWait);
                        // The ordering is required because a new file is opened whenever the day
                        // changes. If one day's rows were not contiguous, the later run of rows
                        // would delete and recreate that day's file, losing the rows written
                        // before.
                        sqlComm.CommandText = "SELECT * FROM LOG_ALL_TELEGRAMS ORDER BY LOG_DATETIME;";
                        // A CommandTimeout of 0 removes the ADO.NET default limit of 30 seconds,
                        // so a very large table cannot make the read time out.
                        sqlComm.CommandTimeout = 0;
                        sqlRead = sqlComm.ExecuteReader();
                        if (sqlRead.HasRows)
                        {
                            // LastDate starts at CARDEXPIRATIONDATE, and the first row whose day
                            // differs from it opens the first file. An empty fileName and a null
                            // txtOut together mean no file is open yet.
                            System.DateTime LastDate = BIG.Static.AccessControl.CARDEXPIRATIONDATE;
                            string fileName = string.Empty;
                            System.IO.TextWriter txtOut = null;
                            while (sqlRead.Read())
                            {
                                // DoEvents runs once per row so the form and the waiting message
                                // keep repainting during a long export; it also lets other queued
                                // UI events run between rows.
                                System.Windows.Forms.Application.DoEvents();
                                System.DateTime theDate = System.Convert.ToDateTime(sqlRead["LOG_DATETIME"]);
                                // Only year, month and day are compared, so rows at 23:59 and at
                                // 00:01 the next day land in different files, while any two times
                                // on one day share a file.
                                if (LastDate.Year != theDate.Year || LastDate.Month != theDate.Month ||
                                    LastDate.Day != theDate.Day)
                                {
                                    // Closes the previous day's writer before switching files, so
                                    // its buffered lines are flushed to disk.
                                    if (fileName != "" && txtOut != null)
                                    {
                                        txtOut.Close();
                                        txtOut = null;
                                    }
                                    // The date parts are not zero-padded, so month 3 and day 7
                                    // give a name ending in _3_7.csv rather than _03_07.csv.
                                    fileName = System.IO.Path.Combine(this.PathnameLogSelection.SelectedPath,
                                        "KNXBusLog_" + theDate.Year.ToString() + "_" + theDate.Month.ToString() +
                                        "_" + theDate.Day.ToString() + ".csv");
                                    // File.Delete does nothing when the file does not exist.
                                    // Removing an existing file means a repeated export replaces
                                    // that day's file, instead of AppendText adding the same rows
                                    // a second time.
                                    System.IO.File.Delete(fileName);
                                    txtOut = System.IO.File.AppendText(fileName);
                                    // The header columns are in the same order as the row written
                                    // at the end of the loop; changing one of them means changing
                                    // the other.
                                    txtOut.WriteLine(
                                        "LOG_DATETIME; SOURCE_ADDRESS; DESCRIPTION_SOURCE_ADDRESS; ADDRESS; DESCRIPTION_ADDRESS; INSTANCEGUID; DESCRIPTION_GATEWAY; STATE; PRIORITY; UPDATECASE");
                                    // Updating LastDate here makes the following rows of the same
                                    // day reuse the open writer instead of recreating the file.
                                    LastDate = theDate;
                                }
                                // Every field starts empty, so a DBNull column is written as an
                                // empty value between the separators.
                                string pSOURCE_ADDRESS = string.Empty;
                                string pADDRESS = string.Empty;
                                string pDESCRIPTION_SOURCE_ADDRESS = string.Empty;
                                string pDESCRIPTION_ADDRESS = string.Empty;
                                string pINSTANCEGUID = string.Empty;
                                string pDESCRIPTION_GATEWAY = string.Empty;
                                string pSTATE = string.Empty;
                                string pPRIORITY = string.Empty;
                                string pUPDATECASE = string.Empty;
                                if (!System.DBNull.Value.Equals(sqlRead["SOURCE_ADDRESS"]))
                                {
                                    pSOURCE_ADDRESS = sqlRead["SOURCE_ADDRESS"].ToString();
                                }
                                // A source address of exactly "-1/-1/-1" is written as "0.0.0";
                                // every other value is written unchanged.
                                if (pSOURCE_ADDRESS == "-1/-1/-1")
                                {
                                    pSOURCE_ADDRESS = "0.0.0";
                                }
                                if (!System.DBNull.Value.Equals(sqlRead["DESCRIPTION_SOURCE_ADDRESS"]))
                                {
                                    pDESCRIPTION_SOURCE_ADDRESS = sqlRead["DESCRIPTION_SOURCE_ADDRESS"].ToString();
                                }
                                if (!System.DBNull.Value.Equals(sqlRead["ADDRESS"]))
                                {
                                    pADDRESS = sqlRead["ADDRESS"].ToString();
                                }
                                if (!System.DBNull.Value.Equals(sqlRead["DESCRIPTION_ADDRESS"]))
                                {
                                    pDESCRIPTION_ADDRESS = sqlRead["DESCRIPTION_ADDRESS"].ToString();
                                }
                                if (!System.DBNull.Value.Equals(sqlRead["INSTANCEGUID"]))
                                {
                                    pINSTANCEGUID = sqlRead["INSTANCEGUID"].ToString();
                                }
                                if (!System.DBNull.Value.Equals(sqlRead["DESCRIPTION_GATEWAY"]))
                                {
                                    pDESCRIPTION_GATEWAY = sqlRead["DESCRIPTION_GATEWAY"].ToString();
                                }
                                if (!System.DBNull.Value.Equals(sqlRead["STATE"]))
                                {
                                    pSTATE = sqlRead["STATE"].ToString();
                                }
                                // The numeric PRIORITY is turned into text by comparing it with
                                // each BIGServer3.Priority member in turn. A value matching none
                                // of them, for example 42, is written as "UNKNOWN VALUE 42".
                                if (!System.DBNull.Value.Equals(sqlRead["PRIORITY"]))
                                {
                                    int tmpInt = System.Convert.ToInt32(sqlRead["PRIORITY"]);
                                    if (tmpInt == System.Convert.ToInt32(BIGServer3.Priority.prAlarm))
                                    {
                                        pPRIORITY = "Alarm";
                                    }
                                    else
                                    if (tmpInt == System.Convert.ToInt32(BIGServer3.Priority.prAsDefined))
                                    {
                                        pPRIORITY = "As Defined";
                                    }
                                    else
                                    if (tmpInt == System.Convert.ToInt32(BIGServer3.Priority.prDefault))
                                    {
                                        pPRIORITY = "Default";
                                    }
                                    else
                                    if (tmpInt == System.Convert.ToInt32(BIGServer3.Priority.prHigh))
                                    {
                                        pPRIORITY = "High";
                                    }
                                    else
                                    if (tmpInt == System.Convert.ToInt32(BIGServer3.Priority.prLow))
                                    {
                                        pPRIORITY = "Low";
                                    }
                                    else
                                    if (tmpInt == System.Convert.ToInt32(BIGServer3.Priority.prSystem))
                                    {
                                        pPRIORITY = "System";
                                    }
                                    else
                                    {
                                        pPRIORITY = "UNKNOWN VALUE " + tmpInt.ToString();
                                    }
                                }
                                // UPDATECASE is mapped the same way against the
                                // BIGServer3.UpdateCase members, with the same "UNKNOWN VALUE n"
                                // fallback.
                                if (!System.DBNull.Value.Equals(sqlRead["UPDATECASE"]))
                                {
                                    int tmpInt = System.Convert.ToInt32(sqlRead["UPDATECASE"]);
                                    if (tmpInt == System.Convert.ToInt32(BIGServer3.UpdateCase.ucRead))
                                    {
                                        pUPDATECASE = "Read";
                                    }
                                    else
                                    if (tmpInt == System.Convert.ToInt32(BIGServer3.UpdateCase.ucResponse))
                                    {
                                        pUPDATECASE = "Response";
                                    }
                                    else
                                    if (tmpInt == System.Convert.ToInt32(BIGServer3.UpdateCase.ucUndefined))
                                    {
                                        pUPDATECASE = "Undefined";
                                    }
                                    else
                                    if (tmpInt == System.Convert.ToInt32(BIGServer3.UpdateCase.ucUpdate))
                                    {
                                        pUPDATECASE = "Update";
                                    }
                                    else
                                    if (tmpInt == System.Convert.ToInt32(BIGServer3.UpdateCase.ucVariableUpdate))
                                    {
                                        pUPDATECASE = "VariableUpdate";
                                    }
                                    else
                                    if (tmpInt == System.Convert.ToInt32(BIGServer3.UpdateCase.ucWrite))
                                    {
                                        pUPDATECASE = "Write";
                                    }
                                    else
                                    {
                                        pUPDATECASE = "UNKNOWN VALUE " + tmpInt.ToString();
                                    }
                                }
                                // The timestamp is built field by field with D2 padding, so it is
                                // always dd/MM/yyyy HH:mm:ss in 24-hour form whatever the current
                                // culture. For example, day 7, month 3 at 9:05:03 starts "07/03/"
                                // and ends " 09:05:03".
                                string pDATETIME = theDate.Day.ToString("D2") + "/" + theDate.Month.ToString("D2") + "/" + theDate.Year.ToString() + " " +
                                                   theDate.Hour.ToString("D2") + ":" + theDate.Minute.ToString("D2") + ":" + theDate.Second.ToString("D2");
                                // The fields are joined with "; " in header order and are not
                                // quoted or escaped.
                                txtOut.WriteLine(pDATETIME + "; " + pSOURCE_ADDRESS + "; " + pDESCRIPTION_SOURCE_ADDRESS + "; " + pADDRESS + "; " + pDESCRIPTION_ADDRESS + "; " +
                                                 pINSTANCEGUID + "; " + pDESCRIPTION_GATEWAY + "; " + pSTATE + "; " + pPRIORITY + "; " + pUPDATECASE);
                            }
                            // The loop leaves the last day's file open, so it is closed here after
                            // the final row.
                            if (txtOut != null)
                            {
                                txtOut.Close();
                                txtOut = null;
                            }
                        }
                        else
                        {
                            // With no rows, only this message is shown; no file is created or
                            // deleted.
                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(1288, "Nessun telegramma trovato."));
                        }
                        // The reader is closed before the connection is closed further down.
                        sqlRead.Close();
                    }
                    sqlConn.Close();
                }
            }
            catch (System.Exception ex)
            {
                // A failure in the query, in the row conversions or in file writing ends here. The
                // message is logged under this method's name and shown in a box only when
                // Globals.DEBUG is set.
                Globals.BigLogger.Log(99, this.GetType().Name, "btnExportAllTelegram_Click", ex.Message);
                if (Globals.DEBUG)
                    System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            finally
            {
                // The finally block runs on every path, including a cancelled folder dialog or a
                // declined prompt, so the waiting form is closed and any open reader or connection
                // is released.
                MainForm.WCSMainForm.CloseFormWaiting();
                if (sqlRead != null)
                    sqlRead.Close();
                // The connection is closed only if it is still open, since the normal path has
                // already closed it.
                if (sqlConn != null && sqlConn.State != System.Data.ConnectionState.Closed)
                    sqlConn.Close();
            }
        }

        /// <summary>
        /// Saves the spin editor value as RefreshEventList_Interval, keyed by ID_USER to the logged
        /// user. There is no try/catch here, so a database error propagates out of the event
        /// handler.
        /// </summary>
        private void speRefreshHistory_EditValueChanged(object sender, System.EventArgs e)
        {
            BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { "ID_USER" },
                        new string[] { Globals.CurrentUserLogged.ID.ToString() }, "NAME", "RefreshEventList_Interval", "VALUE", this.speRefreshHistory.Value.ToString());
        }

        /// <summary>
        /// Stores the rewrite-key flag for the logged user and mirrors it into
        /// Globals.AllowRewriteKey.
        /// </summary>
        private void chkAllowRewriteKey_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { "ID_USER" },
                        new string[] { Globals.CurrentUserLogged.ID.ToString() }, "NAME", "AllowRewriteCard", "VALUE", this.chkAllowRewriteKey.Checked.ToString());
                // The global is updated only after the database call returns, so if saving throws,
                // the in-memory flag keeps its old value.
                Globals.AllowRewriteKey = this.chkAllowRewriteKey.Checked;
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "chkAllowRewriteKey_CheckedChanged", ex.Message);
                if (Globals.DEBUG)
                    System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Asks for confirmation in a CheckInOut dialog and, only if ConfirmationResult is true,
        /// purges old command history and shows a success dialog.
        /// </summary>
        private void btnDeleteCommands_Click(object sender, System.EventArgs e)
        {
            Melveto.WCS.Package.CheckInOut checkForm = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.RequestHistoryDelete, "");
            checkForm.ShowDialog();
            if (checkForm.ConfirmationResult)
            {
                Globals.BigQuery.DeleteOldCommandsHistoryRecord();
                // Reassigning checkForm means the Close and Dispose below act on the success
                // dialog when the purge ran, and on the request dialog otherwise.
                checkForm = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.HistoryDeleteSuccess, "");
                checkForm.ShowDialog();
            }
            checkForm.Close();
            checkForm.Dispose();
            checkForm = null;
        }

        /// <summary>
        /// Confirmed the same way, but purges both access and presence history. This matches the
        /// retention handler that writes one day count to both settings.
        /// </summary>
        private void btnDeleteAccesses_Click(object sender, System.EventArgs e)
        {
            Melveto.WCS.Package.CheckInOut checkForm = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.RequestHistoryDelete, "");
            checkForm.ShowDialog();
            if (checkForm.ConfirmationResult)
            {
                Globals.BigQuery.DeleteOldAccessesHistoryRecord();
                Globals.BigQuery.DeleteOldPresencesHistoryRecord();
                checkForm = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.HistoryDeleteSuccess, "");
                checkForm.ShowDialog();
            }
            checkForm.Close();
            checkForm.Dispose();
            checkForm = null;
        }

        /// <summary>
        /// Confirmed the same way; the purge call used here is DeleteOldAlarmsHistoryRecord.
        /// </summary>
        private void btnDeleteEvents_Click(object sender, System.EventArgs e)
        {
            Melveto.WCS.Package.CheckInOut checkForm = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.RequestHistoryDelete, "");
            checkForm.ShowDialog();
            if (checkForm.ConfirmationResult)
            {
                Globals.BigQuery.DeleteOldAlarmsHistoryRecord();
                checkForm = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.HistoryDeleteSuccess, "");
                checkForm.ShowDialog();
            }
            checkForm.Close();
            checkForm.Dispose();
            checkForm = null;
        }

        /// <summary>
        /// The arrival time must be strictly later than the departure time. For example, with
        /// departure 10:30, an arrival of 9:xx fails the hour test and 10:15 or 10:30 fails the
        /// minute test, while 10:31 or 11:00 is saved. Text that is not numeric makes
        /// Convert.ToInt32 throw, which is logged by the catch block.
        /// </summary>
        private void speArrivalHour_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (System.Convert.ToInt32(this.speArrivalHour.Text) < System.Convert.ToInt32(this.speDepartureHour.Text))
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(712, "Data di Arrivo minore di quella di Partenza!!!"));
                    // On a failed check, focus is moved to the field to correct and nothing is
                    // saved.
                    this.speArrivalHour.Focus();
                }
                else
                if (System.Convert.ToInt32(this.speArrivalHour.Text) == System.Convert.ToInt32(this.speDepartureHour.Text) &&
                    System.Convert.ToInt32(this.speArrivalMinutes.Text) <= System.Convert.ToInt32(this.speDepartureMinutes.Text))
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(712, "Data di Arrivo minore di quella di Partenza!!!"));
                    this.speArrivalMinutes.Focus();
                }
                else
                {
                    // Empty key arrays mean DefaultArrivalTime is not tied to a user. Only the
                    // minutes are padded, so hour 8 and minute 5 are stored as "8:05".
                    BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                        new string[] { }, "NAME", "DefaultArrivalTime", "VALUE", System.Convert.ToString(this.speArrivalHour.Text + ":" + string.Format("{0:00}", System.Convert.ToInt32(this.speArrivalMinutes.Text))));
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "speArrivalHour_Leave", ex.Message);
                if (Globals.DEBUG)
                    System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Only the equal-hour case is checked here, so a change of minutes is rejected only when
        /// both hours match and the arrival minutes are not greater than the departure minutes.
        /// </summary>
        private void speArrivalMinutes_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (System.Convert.ToInt32(this.speArrivalHour.Text) == System.Convert.ToInt32(this.speDepartureHour.Text) &&
                    System.Convert.ToInt32(this.speArrivalMinutes.Text) <= System.Convert.ToInt32(this.speDepartureMinutes.Text))
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(712, "Data di Arrivo minore di quella di Partenza!!!"));
                    this.speArrivalMinutes.Focus();
                }
                else
                {
                    BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                        new string[] { }, "NAME", "DefaultArrivalTime", "VALUE", System.Convert.ToString(this.speArrivalHour.Text + ":" + string.Format("{0:00}", System.Convert.ToInt32(this.speArrivalMinutes.Text))));
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "speArrivalMinutes_Leave", ex.Message);
                if (Globals.DEBUG)
                    System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Uses the same two checks as the arrival-hour handler but shows message 713. Passing them
        /// stores DefaultDepartureTime from the departure fields, for example "10:30".
        /// </summary>
        private void speDepartureHour_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (System.Convert.ToInt32(this.speArrivalHour.Text) < System.Convert.ToInt32(this.speDepartureHour.Text))
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(713, "Data di Partenza maggiore di quella di Arrivo!!!"));
                    this.speDepartureHour.Focus();
                }
                else
                if (System.Convert.ToInt32(this.speArrivalHour.Text) == System.Convert.ToInt32(this.speDepartureHour.Text) &&
                    System.Convert.ToInt32(this.speArrivalMinutes.Text) <= System.Convert.ToInt32(this.speDepartureMinutes.Text))
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(713, "Data di Partenza maggiore di quella di Arrivo!!!"));
                    this.speDepartureMinutes.Focus();
                }
                else
                {
                    BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                        new string[] { }, "NAME", "DefaultDepartureTime", "VALUE", System.Convert.ToString(this.speDepartureHour.Text + ":" + string.Format("{0:00}", System.Convert.ToInt32(this.speDepartureMinutes.Text))));
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "speDepartureHour_Leave", ex.Message);
                if (Globals.DEBUG)
                    System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Checks only the equal-hour case, like the arrival-minutes handler, before storing
        /// DefaultDepartureTime.
        /// </summary>
        private void speDepartureMinutes_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (System.Convert.ToInt32(this.speArrivalHour.Text) == System.Convert.ToInt32(this.speDepartureHour.Text) &&
                    System.Convert.ToInt32(this.speArrivalMinutes.Text) <= System.Convert.ToInt32(this.speDepartureMinutes.Text))
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(713, "Data di Partenza maggiore di quella di Arrivo!!!"));
                    this.speDepartureMinutes.Focus();
                }
                else
                {
                    BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                        new string[] { }, "NAME", "DefaultDepartureTime", "VALUE", System.Convert.ToString(this.speDepartureHour.Text + ":" + string.Format("{0:00}", System.Convert.ToInt32(this.speDepartureMinutes.Text))));
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "speDepartureMinutes_Leave", ex.Message);
                if (Globals.DEBUG)
                    System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Stores the number of days after which log files are deleted, as the raw text of the
        /// control with no numeric check. Errors are only logged, with no DEBUG message box.
        /// </summary>
        private void txtDeleteFileLogDays_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "CoreManager_DeleteLogFile_DaysOlder", "VALUE", this.txtDeleteFileLogDays.Text);
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "txtDeleteFileLogDays_Leave", ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as the handler above, for the retention in days of device command history.
        /// </summary>
        private void txtDeleteDeviceCommandsLogDays_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "CoreManager_DeleteDeviceCommands_DaysOlder", "VALUE", this.txtDeleteDeviceCommandsLogDays.Text);
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "txtDeleteDeviceCommandsLogDays_Leave", ex.Message);
            }
        }

        /// <summary>
        /// Same pattern, for the retention in days of login history.
        /// </summary>
        private void txtDeleteLoginDays_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "CoreManager_DeleteLoginHistory_DaysOlder", "VALUE", this.txtDeleteLoginDays.Text);
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "txtDeleteDeviceStateLogDays_Leave", ex.Message);
            }
        }

        /// <summary>
        /// Same pattern, for the retention in days of logged events.
        /// </summary>
        private void txtDeleteEventsLogDays_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "CoreManager_DeleteLogEvents_DaysOlder", "VALUE", this.txtDeleteEventsLogDays.Text);
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "txtDeleteEventsLogDays_Leave", ex.Message);
            }
        }

        /// <summary>
        /// A single control drives two settings: the same day count is written for access history
        /// and for presence history.
        /// </summary>
        private void txtDeleteAccessHistoryLogDays_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "CoreManager_DeleteAccessHistory_DaysOlder", "VALUE", this.txtDeleteAccessHistoryLogDays.Text);
                // If the first write throws, this second one is skipped and the two settings can
                // differ until the value is changed again.
                BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "CoreManager_DeletePresenceHistory_DaysOlder", "VALUE", this.txtDeleteAccessHistoryLogDays.Text);
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "txtDeleteAccessHistoryLogDays_Leave", ex.Message);
            }
        }

        /// <summary>
        /// Same pattern, for the retention in days of backups.
        /// </summary>
        private void txtDeleteBackupDays_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "CoreManager_DeleteBackup_DaysOlder", "VALUE", this.txtDeleteBackupDays.Text);
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "txtDeleteBackupDays_Leave", ex.Message);
            }
        }

        /// <summary>
        /// Saves the planner room-description flag for the logged user, under the setting name held
        /// in Globals.Settings_ShowRoomDescriptionOnPlanner.
        /// </summary>
        private void chkShowDescriptionOnPlanner_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                // The global is set before saving, so it changes even when the database write then
                // fails, which is the opposite order to the rewrite-key handler.
                Globals.ShowRoomDescriptionOnPlanner = this.chkShowDescriptionOnPlanner.Checked;
                BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { "ID_USER" },
                        new string[] { Globals.CurrentUserLogged.ID.ToString() }, "NAME", Globals.Settings_ShowRoomDescriptionOnPlanner, "VALUE", Globals.ShowRoomDescriptionOnPlanner.ToString());
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "chkShowDescriptionOnPlanner_CheckedChanged", ex.Message);
                if (Globals.DEBUG)
                    System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Confirmed the same way as the other delete buttons; purges the all-telegrams history.
        /// </summary>
        private void btnDeleteAllTelegrams_Click(object sender, System.EventArgs e)
        {
            Melveto.WCS.Package.CheckInOut checkForm = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.RequestHistoryDelete, "");
            checkForm.ShowDialog();
            if (checkForm.ConfirmationResult)
            {
                Globals.BigQuery.DeleteOldAllTelegramsHistoryRecord();
                checkForm = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.HistoryDeleteSuccess, "");
                checkForm.ShowDialog();
            }
            checkForm.Close();
            checkForm.Dispose();
            checkForm = null;
        }

        /// <summary>
        /// Stores the retention in days of the all-telegrams log, as raw text of the control.
        /// </summary>
        private void txtDeleteLogAllTelegramsDays_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "CoreManager_DeleteLogAllTelegrams_DaysOlder", "VALUE", this.txtDeleteLogAllTelegramsDays.Text);
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "txtDeleteLogAllTelegramsDays_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Writes the LogAllTelegrams flag to GATEWAYS_SETTINGS for the current Falcon gateway,
        /// then for a Modbus gateway and for a BACnet gateway when those kinds exist.
        /// </summary>
        private void chkEnableLogAllTelegrams_CheckedChanged(object sender, System.EventArgs e)
        {
            System.Collections.Generic.List<BIG.Database.Classes.BIGGatewayDB> listBIGGatewaysDB = null;
            System.Collections.Generic.List<BIG.Database.Classes.BIGGatewayDB> listBACnetGatewaysDB = null;
            try
            {
                BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "GATEWAYS_SETTINGS", new string[] { "ID_GATEWAY" },
                        new string[] { Globals.CurrentFalconGatewayID.ToString() }, "NAME", "LogAllTelegrams", "VALUE", this.chkEnableLogAllTelegrams.Checked.ToString());
                // Only the first gateway returned for each kind is updated; any further gateways
                // of the same kind keep their previous flag.
                if (Globals.BigQuery.GetGatewaysByKind(BIG.Static.Enum.GatewayKind.Modbus, out listBIGGatewaysDB))
                {
                    BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "GATEWAYS_SETTINGS", new string[] { "ID_GATEWAY" },
                        new string[] { listBIGGatewaysDB[0].ID.ToString() }, "NAME", "LogAllTelegrams", "VALUE", this.chkEnableLogAllTelegrams.Checked.ToString());
                }
                // Runs even when the Modbus lookup returned false, since the two lookups are
                // independent.
                if (Globals.BigQuery.GetGatewaysByKind(BIG.Static.Enum.GatewayKind.BACNET, out listBACnetGatewaysDB))
                {
                    BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "GATEWAYS_SETTINGS", new string[] { "ID_GATEWAY" },
                        new string[] { listBACnetGatewaysDB[0].ID.ToString() }, "NAME", "LogAllTelegrams", "VALUE", this.chkEnableLogAllTelegrams.Checked.ToString());
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "chkEnableLogAllTelegrams_CheckedChanged", ex.Message);
            }
        }

        /// <summary>
        /// Empty handler; changes to the port are saved by txtSMTPPort_Leave instead.
        /// </summary>
        private void txtSMTPPort_EditValueChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// The user and password fields are editable only while anonymous sending is off.
        /// </summary>
        private void chkSMTPAnonymous_CheckedChanged(object sender, System.EventArgs e)
        {
            this.txtSMTPUser.Enabled = !this.chkSMTPAnonymous.Checked;
            this.txtSMTPPassword.Enabled = !this.chkSMTPAnonymous.Checked;
            // Unticking the anonymous box blanks the user and password both on screen and in
            // SETTINGS, so credentials must be entered again. Ticking it leaves the stored values
            // as they are.
            if (!this.chkSMTPAnonymous.Checked)
            {
                this.txtSMTPUser.Text = "";
                this.txtSMTPPassword.Text = "";
                BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "EMail_SMTPUser", "VALUE", "");
                BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "EMail_SMTPPassword", "VALUE", "");
            }
        }

        /// <summary>
        /// The port is saved only when its text parses as an int. Anything else shows a message,
        /// clears the field and gives it focus back, so nothing is stored.
        /// </summary>
        private void txtSMTPPort_Leave(object sender, System.EventArgs e)
        {
            try
            {
                int i;
                if (int.TryParse(this.txtSMTPPort.Text, out i))
                {
                    BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "EMail_ServerPort", "VALUE", this.txtSMTPPort.Text);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Porta del Server SMTP non corretta!");
                    this.txtSMTPPort.Text = string.Empty;
                    this.txtSMTPPort.Focus();
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "txtMasterGatewayPort_Leave", ex.Message);
            }
        }

        /// <summary>
        /// Saves the server name as typed when the field loses focus. This handler and the other
        /// SMTP Leave handlers below have no try/catch.
        /// </summary>
        private void txtSMTPServer_Leave(object sender, System.EventArgs e)
        {
            BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "EMail_Server", "VALUE", this.txtSMTPServer.Text);
        }

        /// <summary>
        /// Saves the SMTP user name as typed when the field loses focus.
        /// </summary>
        private void txtSMTPUser_Leave(object sender, System.EventArgs e)
        {
            BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "EMail_SMTPUser", "VALUE", this.txtSMTPUser.Text);
        }

        /// <summary>
        /// Saves the password text as typed into EMail_SMTPPassword.
        /// </summary>
        private void txtSMTPPassword_Leave(object sender, System.EventArgs e)
        {
            BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "EMail_SMTPPassword", "VALUE", this.txtSMTPPassword.Text);
        }

        /// <summary>
        /// The flag is stored as the text form of the bool, "True" or "False".
        /// </summary>
        private void chkSMTPSSL_CheckedChanged(object sender, System.EventArgs e)
        {
            BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "EMail_EnableSSL", "VALUE", this.chkSMTPSSL.Checked.ToString());
        }

        /// <summary>
        /// Saves the sender display name when the field loses focus.
        /// </summary>
        private void txtSMTPName_Leave(object sender, System.EventArgs e)
        {
            BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "EMail_SenderName", "VALUE", this.txtSMTPName.Text);
        }

        /// <summary>
        /// Saves the sender address when the field loses focus; its format is not checked.
        /// </summary>
        private void txtSMTPMail_Leave(object sender, System.EventArgs e)
        {
            BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { },
                          new string[] { }, "NAME", "EMail_SenderMail", "VALUE", this.txtSMTPMail.Text);
        }

        /// <summary>
        /// Empty paint handler; the tab is drawn only by its default painting.
        /// </summary>
        private void tabCardInfo_Paint(
          object sender,
          System.Windows.Forms.PaintEventArgs e)
        {
        }
    }
}
