/*
 * Exports one calendar day of stored history, in up to seven categories chosen by the
 * dailyHistory_* flags, and delivers the resulting files to a disk folder, an FTP server and
 * e-mail. ExportDailyHistory first writes each enabled category into its own CSV, JSON or XML file
 * inside a new temporary folder. It then copies, uploads and mails those files, in that order, and
 * each delivery step has its own flag. Class fields supply the flags, the delivery settings and
 * the bigQuery and bigLogger helpers, and dailyHistory_ExportInProgress is raised at the start and
 * lowered in the finally block. The temporary folder is deleted before the method returns, so
 * every delivery has to finish within the call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Static;
using System.Net.Mail;

namespace BIG.Calrara.Managers
{
    public partial class DalsaLix
    {
        #region EXPORT DAILY HISTORY
        /// <summary>
        /// Returns true unless a disk, FTP or e-mail step reports a failure or an exception reaches
        /// the outer catch. A history query that returns false only skips that category's file and
        /// leaves the result unchanged. Year, Month and Day are only formatted into strings and
        /// never checked: for example Day=5, Month=7, Year=2019 gives the filter 05-07-2019 and the
        /// file prefix 2019_07_05__.
        /// </summary>
        private bool ExportDailyHistory(int Year, int Month, int Day)
        {
            // These lists are filled through the out parameters of the history queries below. Each
            // list is read only inside the block whose query returned true.
            List<BIGHistoryAccess> myAccesses = null;
            List<BIGHistoryAlarm> myAlarms = null;
            List<BIGHistoryCommand> myCommands = null;
            List<BIGHistoryLogin> myLogins = null;
            List<BIGHistoryPresence> myPresences = null;
            List<BIGHistoryValue> myValues = null;
            List<Database.Classes.HistoryReservation> myReservations = null;
            // Raised before the try so that the finally block below lowers it again, whether the
            // export succeeds or throws. Because it is a field, its state can be seen outside this
            // method while the export runs.
            dailyHistory_ExportInProgress = true;
            // Starts as true. Only the disk, FTP and e-mail failure paths and the outer catch set
            // it to false.
            bool bRet = true;

            // A folder named by a hyphenated GUID under the temp path keeps this run's files apart
            // from those of any other run. This matters because the disk step copies every file of
            // the chosen extension found here, and the finally block deletes the whole folder.
            string sTempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));
            try
            {
                // Created inside the try, so a failure here is logged by the outer catch and the
                // method returns false.
                Directory.CreateDirectory(sTempPath);

                // The log line gives the date as day/month/year, for example 05/07/2019.
                bigLogger.Log((int)BIG.Static.Enum.BIGLogsType.Typed, "CoreManager - Export daily history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());

                // Used only by the CSV branches, which join each row's fields with this separator.
                string sFieldDelimiter = ";";
                // Zero-padded day, month and year, for example 05-07-2019. The same string serves
                // as both the start and the end of the range passed to each history query, and
                // with a time suffix it forms the bounds of the XML queries.
                string sFilter = Day.ToString("00") + "-" + Month.ToString("00") + "-" + Year.ToString();

                // Putting the year first makes the names sort by date, and the double underscore
                // separates the date from the category. For example, the alarms file in JSON
                // format is named 2019_07_05__Alarms.json.
                string sFileNameDate = Year.ToString() + "_" + Month.ToString("00") + "_" + Day.ToString("00") + "__";   //es 2019_07_05__
                string sExtension = "csv";
                // The extension stays csv for any format other than JSON or XML. In that case no
                // branch inside the writer blocks matches, so each enabled category gets an empty
                // file named .csv.
                if (dailyHistory_ExportFormat == BIG.Static.Enum.ExportFormat.JSON)
                    sExtension = "json";
                else if (dailyHistory_ExportFormat == BIG.Static.Enum.ExportFormat.XML)
                    sExtension = "xml";
                // FILE ACCESSES
                string sFileAccess = Path.Combine(sTempPath, sFileNameDate + "Accesses." + sExtension);
                // FILE ALARMS
                string sFileAlarm = Path.Combine(sTempPath, sFileNameDate + "Alarms." + sExtension);
                // FILE COMMANDS
                string sFileCommand = Path.Combine(sTempPath, sFileNameDate + "Commands." + sExtension);
                // FILE LOGINS
                string sFileLogin = Path.Combine(sTempPath, sFileNameDate + "Logins." + sExtension);
                // FILE PRESENCES
                string sFilePresence = Path.Combine(sTempPath, sFileNameDate + "Presences." + sExtension);
                // FILE VALUES
                string sFileValues = Path.Combine(sTempPath, sFileNameDate + "Values." + sExtension);
                // FILE RESERVATIONS
                string sFileReservation = Path.Combine(sTempPath, sFileNameDate + "Reservations." + sExtension);


                // STORICO ACCESSI
                if (dailyHistory_Access)
                {
                    // When this query returns false no file is written. The FTP step below keys on
                    // the dailyHistory_Access flag; the e-mail step also needs the file to exist.
                    if (bigQuery.WWW_GetHistoryAccesses("", "", "", sFilter, sFilter, 0, -1, out myAccesses))
                    {
                        // The file is created before the format branches run, so it exists,
                        // possibly empty, as soon as the query succeeds. The e-mail step relies on
                        // that existence.
                        using (StreamWriter w = File.CreateText(sFileAccess))
                        {
                            // The CSV header must keep the same nine columns, in the same order,
                            // as each data row below.
                            if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.CSV)
                            {
                                w.WriteLine(String.Join(sFieldDelimiter, new string[] { "DAY", "TIME", "RESULT", "ENVIRONMEMT", "DEVICE", "CARD NUMBER", "CARD IDENTIFICATION", "CARD TYPE", "OWNER" }));
                                for (int i = 0; i < myAccesses.Count; i++)
                                {
                                    string sResult = "Allowed";
                                    // Only a Result of 0 is written as Deny. Every other value is
                                    // written as Allowed.
                                    if (myAccesses[i].Result == 0)
                                        sResult = "Deny";

                                    // CardType is cast to the enum before ToString, so a number
                                    // with no named member is printed as its digits. A null
                                    // CardNumber or other string field becomes an empty field in
                                    // String.Join.
                                    w.WriteLine(String.Join(sFieldDelimiter,
                                                    new string[] {  myAccesses[i].Day, myAccesses[i].Time,
                                                                    sResult,
                                                                    myAccesses[i].EnvironmentDescription,
                                                                    myAccesses[i].DeviceDescription,
                                                                    myAccesses[i].CardNumber, myAccesses[i].CardIdentification.ToString(), ((BIG.Static.Enum.CardType)myAccesses[i].CardType).ToString(), myAccesses[i].CustomerName }));
                                }


                            }
                            else if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.JSON)
                            {
                                // The JSON branch ignores the delimiter and writes the whole list
                                // as a single JSON array, built from each object's public
                                // properties.
                                System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
                                // The serializer's default length limit is far lower, and going
                                // over the limit throws. Setting it to Int32.MaxValue lets a busy
                                // day be serialized in one string.
                                jss.MaxJsonLength = Int32.MaxValue;
                                string jsonString = jss.Serialize(myAccesses);
                                w.Write(jsonString);
                            }
                            else if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.XML)
                            {
                                #region XML
                                // The XML branch does not use myAccesses. It queries the tables
                                // directly, but only after the list query above has returned true.
                                String strQueryCommand = "";
                                // The inner select keeps only events equal to
                                // FINE_ASCOLTO_FINE_EVENTO whose timestamp lies between
                                // 00:00:00.000 and 23:59:59.999 of the day, with both bounds
                                // inclusive, and lists the newest first. Wrapping the select in a
                                // derived table aliased ACCESS makes FOR XML AUTO emit every row
                                // as a flat ACCESS element, with its columns as attributes and no
                                // nesting per joined table. ROOT adds a single ACCESS_HISTORY root
                                // element.
                                strQueryCommand = "SELECT * FROM (SELECT RESULT_EVENT, ACCESS_HISTORY.CARD_NUMBER, ACCESS_HISTORY.CARD_IDENTIFICATION, CARDS.CARD_TYPE, CUSTOMER_NAME, " +
                                                "DESCRIPTION_DEVICE, ACCESS_HISTORY.DESCRIPTION_ENVIRONMENT, ACCESS_HISTORY.[TIMESTAMP], ACCESS_HISTORY.N_ROOM, ENVIRONMENT.N_ROOM AS ENV_N_ROOM " +
                                                "FROM ACCESS_HISTORY " +
                                                "LEFT OUTER JOIN ENVIRONMENT ON ACCESS_HISTORY.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                                                "LEFT OUTER JOIN CARDS ON ACCESS_HISTORY.ID_CARD = CARDS.ID " +
                                                "WHERE [EVENT]=" + (int)Static.Enum.EventGestore.FINE_ASCOLTO_FINE_EVENTO + " AND ACCESS_HISTORY.[TIMESTAMP] >= " +
                                                Conversion.DateTimeToSQL(Static.BIG.GetDateTimeWelbeRiaFormat(sFilter + " 00:00:00:000")) +
                                                " AND ACCESS_HISTORY.[TIMESTAMP] <= " +
                                                Conversion.DateTimeToSQL(Static.BIG.GetDateTimeWelbeRiaFormat(sFilter + " 23:59:59:999")) +
                                                ") AS ACCESS ORDER BY [TIMESTAMP] DESC " +
                                                "FOR XML AUTO, ROOT('ACCESS_HISTORY');";

                                // FOR XML returns the whole document as one value, which is why a
                                // scalar request is used. The value is written to the file as it
                                // comes back.
                                var xmlDoc = bigQuery.GetScalarRequestValueAsXML(strQueryCommand);
                                w.Write(xmlDoc);
                                #endregion
                            }

                            // Flush and Close put the data on disk before the delivery steps read
                            // the file. The disposal at the end of the using block then has no
                            // further effect on a writer that is already closed.
                            w.Flush();
                            w.Close();
                            w.Dispose();
                        }
                    }
                }


                // STORICO ALLARMI
                if (dailyHistory_Alarm)
                {
                    // The day string is passed as both the start and the end of the range, so the
                    // query covers the single export day.
                    if (bigQuery.WWW_GetHistoryAlarms("", "", sFilter, sFilter, "", "", out myAlarms))
                    {
                        using (TextWriter w = File.CreateText(sFileAlarm))
                        {
                            if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.CSV)
                            {
                                // Twelve columns. The alarm duration is split into three numeric
                                // columns for hours, minutes and seconds.
                                w.WriteLine(String.Join(sFieldDelimiter, new string[] { "ALARM DAY", "ALARM TIME", "ALARM TYPE", "ALARM DESCRIPTION", "ENVIRONMENT", "RECOVERY DAY", "RECOVERY TIME", "ALARM DURATION - HOURS", "ALARM DURATION - MINUTES", "ALARM DURATION - SECONDS", "USERNAME RECOVERY", "RECOVERY NOTES" }));
                                for (int i = 0; i < myAlarms.Count; i++)
                                {
                                    String strEnvironmentDescription = myAlarms[i].EnvironmentDescription;
                                    // When a room number is present it is put in front of the
                                    // environment, for example "12 - Lobby". Length is read
                                    // directly, so a null RoomNumber throws and the outer catch
                                    // ends the whole export.
                                    if (myAlarms[i].RoomNumber.Length > 0)
                                        strEnvironmentDescription = myAlarms[i].RoomNumber + " - " + myAlarms[i].EnvironmentDescription;

                                    // The row order must match the header above: alarm day and
                                    // time, type, description, environment, recovery day and time,
                                    // the three duration parts, user and notes.
                                    w.WriteLine(String.Join(sFieldDelimiter,
                                    new string[] { myAlarms[i].Day, myAlarms[i].Time, myAlarms[i].AlarmTypeDescription, myAlarms[i].Description,
                                                                                    strEnvironmentDescription,
                                                                                    myAlarms[i].SolutionDay, myAlarms[i].SolutionTime, myAlarms[i].AlarmPeriodHours.ToString(), myAlarms[i].AlarmPeriodMinutes.ToString(), myAlarms[i].AlarmPeriodSeconds.ToString(),
                                                                                    myAlarms[i].UserName, myAlarms[i].SolutionNotes }));
                                }
                            }
                            else if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.JSON)
                            {
                                System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
                                jss.MaxJsonLength = Int32.MaxValue;
                                string jsonString = jss.Serialize(myAlarms);
                                w.Write(jsonString);
                            }
                            else if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.XML)
                            {
                                #region XML
                                String strQueryCommand = "";
                                // Only log rows in the SET state with Kind equal to the Alarm log
                                // type are kept. Rows whose description ends in "(RESET)" are
                                // excluded. The TYPE_ALARM join provides the type description, and
                                // the further join to IMAGES adds the alarm type's image column to
                                // each ALARM element.
                                strQueryCommand = "SELECT * FROM (SELECT BIGLOGICS_LOG.ID,BIGLOGICS_LOG.[Description], BIGLOGICS_LOG.[TIMESTAMP], BIGLOGICS_LOG.TIMESTAMP_SOLUTION, BIGLOGICS_LOG.NOTES, BIGLOGICS_LOG.USERNAME, BIGLOGICS_LOG.PCNAME, " +
                                        "ENVIRONMENT.N_ROOM, ENVIRONMENT.DESCRIPTION_ENVIRONMENT, TYPE_ALARM.[DESCRIPTION] AS TYPE_DESCRIPTION, IMAGES.[IMAGE] " +
                                        "FROM BIGLOGICS_LOG " +
                                        "LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.ID=BIGLOGICS_LOG.ID_ENVIRONMENT " +
                                        "LEFT OUTER JOIN TYPE_ALARM ON TYPE_ALARM.ID=BIGLOGICS_LOG.ID_TYPEALARM " +
                                        "LEFT OUTER JOIN IMAGES ON IMAGES.ID=TYPE_ALARM.ID_IMAGEON " +
                                        "WHERE [STATE]=" + (int)Static.Enum.AlarmState.SET + " AND [Kind]=" + (int)Static.Enum.BIGLogsType.Alarm + " AND BIGLOGICS_LOG.[Description] NOT LIKE '%(RESET)' AND BIGLOGICS_LOG.[TIMESTAMP] >= " +
                                        Conversion.DateTimeToSQL(Static.BIG.GetDateTimeWelbeRiaFormat(sFilter + " 00:00:00:000")) + " AND BIGLOGICS_LOG.[TIMESTAMP] <= " +
                                        Conversion.DateTimeToSQL(Static.BIG.GetDateTimeWelbeRiaFormat(sFilter + " 23:59:59:999")) +
                                        ") AS ALARM ORDER BY [TIMESTAMP] DESC FOR XML AUTO, ROOT('ALARM_HISTORY');";


                                // The XML for the alarm history, with its ALARM_HISTORY root, is
                                // written exactly as the database returns it.
                                var xmlDoc = bigQuery.GetScalarRequestValueAsXML(strQueryCommand);
                                w.Write(xmlDoc);
                                #endregion
                            }

                            w.Flush();
                            w.Close();
                            w.Dispose();
                        }
                    }
                }


                // STORICO COMANDI
                if (dailyHistory_Command)
                {
                    // The day is passed twice, paired with 0, 0 and with 23, 59, which are start
                    // and end values for the same day.
                    if (bigQuery.WWW_GetHistoryCommands("", "", "", "", sFilter, 0, 0, sFilter, 23, 59, out myCommands))
                    {
                        using (TextWriter w = File.CreateText(sFileCommand))
                        {
                            if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.CSV)
                            {
                                // Thirteen columns, which must stay in step with the array written
                                // for each row below.
                                w.WriteLine(String.Join(sFieldDelimiter, new string[] { "DAY", "TIME", "USERNAME", "CLIENT NAME", "COMMAND CASE", "GATEWAY", "GATEWAY DESCRIPTION", "ADDRESS", "ADDRESS DESCRIPTION",
                                                                                "ADDRESS FULL DESCRIPTION", "SCENARIO", "VALUE",  "RESULT" }));
                                for (int i = 0; i < myCommands.Count; i++)
                                {
                                    string sResult = "Failed";
                                    // The sense is the opposite of the access and presence
                                    // results. Here 0 means Success and any other value means
                                    // Failed.
                                    if (myCommands[i].OperationResult == 0) sResult = "Success";

                                    // CommandCase is printed through the UpdateCase enum.
                                    // InstanceGUID fills the GATEWAY column, and
                                    // GatewayDescription follows it in the next column.
                                    w.WriteLine(String.Join(sFieldDelimiter,
                                                    new string[] {  myCommands[i].Day, myCommands[i].Time, myCommands[i].UserName, myCommands[i].ClientName,
                                                                    ((BIG.Static.Enum.UpdateCase)myCommands[i].CommandCase).ToString(),
                                                                    myCommands[i].InstanceGUID, myCommands[i].GatewayDescription,
                                                                    myCommands[i].Address, myCommands[i].AddressDescription, myCommands[i].AddressDescriptionFull, myCommands[i].ScenarioName, myCommands[i].CommandValue,
                                                                     sResult }));
                                }
                            }
                            else if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.JSON)
                            {
                                System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
                                jss.MaxJsonLength = Int32.MaxValue;
                                string jsonString = jss.Serialize(myCommands);
                                w.Write(jsonString);
                            }
                            else if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.XML)
                            {
                                #region XML
                                String strQueryCommand = "";
                                // The command log is joined to DEVICE_KINDS, which adds the kind's
                                // METHODS and STATES. Rows are selected by LOG_DATETIME within the
                                // day, inclusive, and listed newest first, each as a COMMAND
                                // element under the COMMAND_HISTORY root.
                                strQueryCommand = "SELECT * FROM (SELECT LOG_DATETIME,LOG_COMMANDS.USERNAME,PCNAME,ADDRESS,DESCRIPTION_ADDRESS,OPERATION_RESULT,SCENARIO_NAME,VALUE," +
                                                "INSTANCEGUID,DESCRIPTION_GATEWAY,COMMANDCASE,DESCRIPTION_ADDRESS_FULL,DEVICE_KINDS.METHODS,DEVICE_KINDS.STATES " +
                                                "FROM LOG_COMMANDS LEFT JOIN DEVICE_KINDS ON DEVICE_KINDS.ID=LOG_COMMANDS.ID_DEVICE_KIND " +
                                                "WHERE LOG_DATETIME >= " +
                                                Conversion.DateTimeToSQL(Static.BIG.GetDateTimeWelbeRiaFormat(sFilter + " 00:00:00:000")) +
                                                " AND LOG_DATETIME <= " +
                                                Conversion.DateTimeToSQL(Static.BIG.GetDateTimeWelbeRiaFormat(sFilter + " 23:59:59:999")) +
                                                ") AS COMMAND ORDER BY LOG_DATETIME DESC " +
                                                "FOR XML AUTO, ROOT('COMMAND_HISTORY');";
                                w.Write(bigQuery.GetScalarRequestValueAsXML(strQueryCommand));

                                #endregion
                            }

                            w.Flush();
                            w.Close();
                            w.Dispose();
                        }

                    }
                }


                // STORICO LOGIN
                if (dailyHistory_Login)
                {
                    // The login range starts and ends on the same day. The third argument is
                    // passed empty.
                    if (bigQuery.WWW_GetHistoryLogins(sFilter, sFilter, "", out myLogins))
                    {
                        using (TextWriter w = File.CreateText(sFileLogin))
                        {
                            if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.CSV)
                            {
                                // Nine columns. ClientPort is numeric and is turned into text for
                                // the row.
                                w.WriteLine(String.Join(sFieldDelimiter, new string[] { "LOGIN DAY", "LOGIN TIME", "LOGOUT DAY", "LOGOUT TIME", "USERNAME", "CLIENT NAME", "CLIENT IP", "CLIENT PORT", "CLIENT OS" }));
                                for (int i = 0; i < myLogins.Count; i++)
                                {
                                    w.WriteLine(String.Join(sFieldDelimiter,
                                                    new string[] { myLogins[i].LoginDay, myLogins[i].LoginTime, myLogins[i].LogoutDay, myLogins[i].LogoutTime, myLogins[i].UserName, myLogins[i].ClientName,
                                                                    myLogins[i].ClientIP, myLogins[i].ClientPort.ToString(), myLogins[i].ClientOS }));
                                }
                            }
                            else if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.JSON)
                            {
                                System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
                                jss.MaxJsonLength = Int32.MaxValue;
                                string jsonString = jss.Serialize(myLogins);
                                w.Write(jsonString);
                            }
                            else if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.XML)
                            {
                                #region XML
                                String strQueryCommand = "";
                                // All columns of USERS_HISTORY are selected, and rows are filtered
                                // by the LOGIN time alone. A session that began on an earlier day
                                // and ended on this day is therefore not included.
                                strQueryCommand = "SELECT * FROM (SELECT * " +
                                                "FROM [USERS_HISTORY] " +
                                                "WHERE [LOGIN] >= " +
                                                Conversion.DateTimeToSQL(Static.BIG.GetDateTimeWelbeRiaFormat(sFilter + " 00:00:00:000")) +
                                                " AND [LOGIN] <= " +
                                                Conversion.DateTimeToSQL(Static.BIG.GetDateTimeWelbeRiaFormat(sFilter + " 23:59:59:999")) +
                                                ") AS LOGIN ORDER BY [LOGIN] DESC " +
                                                "FOR XML AUTO, ROOT('LOGIN_HISTORY');";
                                w.Write(bigQuery.GetScalarRequestValueAsXML(strQueryCommand));

                                #endregion
                            }

                            w.Flush();
                            w.Close();
                            w.Dispose();
                        }
                    }
                }


                // STORICO PRESENZE
                if (dailyHistory_Presence)
                {
                    // The same single-day range is used, with the day as both start and end.
                    if (bigQuery.WWW_GetHistoryPresences("", "", "", sFilter, sFilter, 0, out myPresences))
                    {
                        using (TextWriter w = File.CreateText(sFilePresence))
                        {
                            if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.CSV)
                            {
                                // Eleven columns. The entrance day and time come first, then the
                                // result, then the exit day and time.
                                w.WriteLine(String.Join(sFieldDelimiter, new string[] { "ENTRANCE DAY", "ENTRANCE TIME", "RESULT", "EXIT DAY", "EXIT TIME", "ENVIRONMEMT", "DEVICE", "CARD NUMBER", "CARD IDENTIFICATION", "CARD TYPE", "OWNER" }));
                                for (int i = 0; i < myPresences.Count; i++)
                                {
                                    string sResult = "Allowed";
                                    // Same rule as for accesses: a Result of 0 is written as Deny
                                    // and any other value as Allowed.
                                    if (myPresences[i].Result == 0) sResult = "Deny";

                                    String strEnvironmentDescription = myPresences[i].EnvironmentDescription;
                                    // The room number prefix follows the alarm rule, so here too a
                                    // null RoomNumber throws and the outer catch ends the export.
                                    if (myPresences[i].RoomNumber.Length > 0)
                                        strEnvironmentDescription = myPresences[i].RoomNumber + " - " + myPresences[i].EnvironmentDescription;

                                    // The row order must match the header above: entrance day and
                                    // time, result, exit day and time, environment, device, card
                                    // number, identification, card type and owner.
                                    w.WriteLine(String.Join(sFieldDelimiter,
                                                    new string[] {  myPresences[i].InDay, myPresences[i].InTime,
                                                                    sResult,
                                                                    myPresences[i].OutDay, myPresences[i].OutTime,
                                                                    strEnvironmentDescription,
                                                                    myPresences[i].DeviceDescription,myPresences[i].CardNumber, myPresences[i].CardIdentification.ToString(), ((BIG.Static.Enum.CardType)myPresences[i].CardType).ToString(),
                                                                    myPresences[i].CustomerName }));
                                }
                            }
                            else if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.JSON)
                            {
                                System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
                                jss.MaxJsonLength = Int32.MaxValue;
                                string jsonString = jss.Serialize(myPresences);
                                w.Write(jsonString);
                            }
                            else if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.XML)
                            {
                                #region XML
                                String strQueryCommand = "";
                                // Start rows are FINE_EVENTO events with a PRESENCE or ACCESS
                                // result within the day. For each start row, OUTER APPLY finds the
                                // earliest later PRESENCE_REMOVED event with the same card, device
                                // and environment, and returns its timestamp as RemovedTag. When
                                // no such event exists, the row is kept with RemovedTag null, and
                                // FOR XML AUTO then leaves that attribute out.
                                strQueryCommand = "SELECT * FROM (SELECT StartTable.ID, StartTable.RESULT_EVENT, StartTable.CARD_NUMBER, StartTable.CARD_IDENTIFICATION, CARDS.CARD_TYPE, " +
                                                "StartTable.CUSTOMER_NAME, StartTable.DESCRIPTION_DEVICE, StartTable.DESCRIPTION_ENVIRONMENT, StartTable.TIMESTAMP, EndTable.RemovedTag, ENVIRONMENT.N_ROOM " +
                                                "FROM ACCESS_HISTORY AS StartTable LEFT OUTER JOIN ENVIRONMENT ON StartTable.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                                                "LEFT OUTER JOIN CARDS ON StartTable.ID_CARD = CARDS.ID OUTER APPLY (SELECT TOP 1 [TIMESTAMP] AS RemovedTag FROM ACCESS_HISTORY WHERE [TIMESTAMP]>=StartTable.[TIMESTAMP] AND [EVENT]=" +
                                                (int)Static.Enum.EventGestore.FINE_EVENTO + " AND RESULT_EVENT=" + (int)Static.Enum.EventResult.PRESENCE_REMOVED + " AND CARD_NUMBER=StartTable.CARD_NUMBER AND ID_DEVICE=StartTable.ID_DEVICE AND ID_ENVIRONMENT=StartTable.ID_ENVIRONMENT " +
                                                "ORDER BY [TIMESTAMP]) AS EndTable WHERE EVENT = " + (int)Static.Enum.EventGestore.FINE_EVENTO + " AND StartTable.[TIMESTAMP] >= " +
                                                Conversion.DateTimeToSQL(Static.BIG.GetDateTimeWelbeRiaFormat(sFilter + " 00:00:00:000")) +
                                                " AND StartTable.[TIMESTAMP] <= " + Conversion.DateTimeToSQL(Static.BIG.GetDateTimeWelbeRiaFormat(sFilter + " 23:59:59:999")) + " AND (RESULT_EVENT = " +
                                                (int)Static.Enum.EventResult.PRESENCE + " OR RESULT_EVENT = " + (int)Static.Enum.EventResult.ACCESS + ") ) AS PRESENCE ORDER BY [TIMESTAMP] DESC " +
                                                "FOR XML AUTO, ROOT('PRESENCE_HISTORY');";

                                w.Write(bigQuery.GetScalarRequestValueAsXML(strQueryCommand));

                                #endregion
                            }

                            w.Flush();
                            w.Close();
                            w.Dispose();
                        }
                    }
                }


                // STORICO AZIONI
                if (dailyHistory_Value)
                {
                    // The arguments follow the same pattern as the command query: the day paired
                    // with 0, 0 and with 23, 59, plus a leading 0 and three empty strings.
                    if (bigQuery.WWW_GetHistoryValues(0, "", "", "", sFilter, 0, 0, sFilter, 23, 59, out myValues))
                    {
                        using (TextWriter w = File.CreateText(sFileValues))
                        {
                            if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.CSV)
                            {
                                // Nine columns. The GATEWAY column holds InstanceGUID, and UPDATE
                                // CASE is printed through the UpdateCase enum.
                                w.WriteLine(String.Join(sFieldDelimiter, new string[] { "DAY", "TIME", "GATEWAY", "GATEWAY DESCRIPTION", "ADDRESS", "ADDRESS DESCRIPTION", "ADDRESS FULL DESCRIPTION", "VALUE", "UPDATE CASE" }));
                                for (int i = 0; i < myValues.Count; i++)
                                {
                                    w.WriteLine(String.Join(sFieldDelimiter,
                                                    new string[] {  myValues[i].Day, myValues[i].Time,
                                                                    myValues[i].InstanceGUID,
                                                                    myValues[i].GatewayDescription,
                                                                    myValues[i].Address,
                                                                    myValues[i].AddressDescription,
                                                                    myValues[i].AddressDescriptionFull,
                                                                    myValues[i].Value,
                                                                    ((BIG.Static.Enum.UpdateCase)myValues[i].UpdateCase).ToString() }));
                                }
                            }
                            else if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.JSON)
                            {
                                System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
                                jss.MaxJsonLength = Int32.MaxValue;
                                string jsonString = jss.Serialize(myValues);
                                w.Write(jsonString);
                            }
                            else if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.XML)
                            {
                                #region XML
                                String strQueryCommand = "";
                                // Reads LOG_TELEGRAMS joined to DEVICE_KINDS and filtered by
                                // LOG_DATETIME within the day, inclusive. Rows are listed newest
                                // first as VALUE elements under the VALUE_HISTORY root.
                                strQueryCommand = "SELECT * FROM (SELECT LOG_DATETIME,ADDRESS,DESCRIPTION_ADDRESS,STATE,INSTANCEGUID,DESCRIPTION_GATEWAY,UPDATECASE,DESCRIPTION_ADDRESS_FULL,DEVICE_KINDS.METHODS,DEVICE_KINDS.STATES " +
                                                "FROM LOG_TELEGRAMS LEFT JOIN DEVICE_KINDS ON DEVICE_KINDS.ID=LOG_TELEGRAMS.ID_DEVICE_KIND " +
                                                "WHERE LOG_DATETIME >= " +
                                                Conversion.DateTimeToSQL(Static.BIG.GetDateTimeWelbeRiaFormat(sFilter + " 00:00:00:000")) +
                                                " AND LOG_DATETIME <= " +
                                                Conversion.DateTimeToSQL(Static.BIG.GetDateTimeWelbeRiaFormat(sFilter + " 23:59:59:999")) +
                                                ") AS VALUE ORDER BY LOG_DATETIME DESC " +
                                                "FOR XML AUTO, ROOT('VALUE_HISTORY');";
                                w.Write(bigQuery.GetScalarRequestValueAsXML(strQueryCommand));
                                #endregion
                            }

                            w.Flush();
                            w.Close();
                            w.Dispose();
                        }

                    }
                }


                // STORICO PRENOTAZIONI
                if (dailyHistory_Reservation)
                {
                    // Reservations take only a start and an end day, both set to the export day.
                    if (bigQuery.GetHistoryReservation(sFilter, sFilter, out myReservations))
                    {
                        using (TextWriter w = File.CreateText(sFileReservation))
                        {
                            if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.CSV)
                            {
                                // Ten columns. The three ID columns are numeric and are converted
                                // with ToString in the row below.
                                w.WriteLine(String.Join(sFieldDelimiter, new string[] { "ID RESERVATION", "RESERVATION START", "RESERVATION END", "RESERVATION STATUS", "ID ENVIRONMENT", "ENVIRONMENT", "ENVIRONMENT DESCRIPTION", "ID CUSTOMER", "CUSTOMER SURNAME", "CUSTOMER NAME" }));
                                for (int i = 0; i < myReservations.Count; i++)
                                {
                                    w.WriteLine(String.Join(sFieldDelimiter,
                                                    new string[] {  myReservations[i].IDReservation.ToString(),
                                                                    myReservations[i].ReservationStart, myReservations[i].ReservationEnd,
                                                                    myReservations[i].ReservationState,
                                                                    myReservations[i].IDEnvironment.ToString(), myReservations[i].EnvironmentNumber,
                                                                    myReservations[i].EnvironmentDescription,
                                                                    myReservations[i].IDCustomer.ToString(), myReservations[i].CustomerSurname, myReservations[i].CustomerName
                                                    }));
                                }
                            }
                            else if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.JSON)
                            {
                                System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
                                jss.MaxJsonLength = Int32.MaxValue;
                                string jsonString = jss.Serialize(myReservations);
                                w.Write(jsonString);
                            }
                            else if (dailyHistory_ExportFormat == Static.Enum.ExportFormat.XML)
                            {
                                // For reservations the XML format writes a fixed plain-text
                                // message instead of data. The .xml file therefore exists and is
                                // delivered, but it holds no reservation records.
                                w.Write("Funzione non implementata per problematiche legate alla decrittazione dei dati ospiti.");
                            }

                            w.Flush();
                            w.Close();
                            w.Dispose();
                        }

                    }
                }


                //SAVE ALL DAILY HISTORY ON DISK
                if (dailyHistory_SaveOnDisk)
                {
                    // A missing target folder is created first. A failure to create it is logged
                    // here and does not throw out of the method.
                    if (!Directory.Exists(dailyHistory_SaveOnDisk_Path))
                    {
                        // try to create folder
                        try
                        {
                            Directory.CreateDirectory(dailyHistory_SaveOnDisk_Path);
                        }
                        catch (Exception exc)
                        {
                            bigLogger.Log((int)BIG.Static.Enum.BIGLogsType.Typed, "CoreManager.ExportDailyHistory: Unable to create folder '" + dailyHistory_SaveOnDisk_Path + "' for export files, exception: " + exc.Message);
                        }
                    }

                    // The folder is checked again so that a failed creation is reported through
                    // the return value: the result becomes false and no file is copied.
                    if (Directory.Exists(dailyHistory_SaveOnDisk_Path))
                    {
                        // Only files of the current extension, in the top level of the fresh
                        // temporary folder, are picked up. These are exactly the category files
                        // written by this run.
                        string[] files = Directory.GetFiles(sTempPath, "*." + sExtension, SearchOption.TopDirectoryOnly);

                        foreach (string sFileName in files)
                        {
                            FileInfo fi = new FileInfo(sFileName);
                            // The target path is joined with a backslash, and overwrite is on.
                            // Running the same day again replaces the earlier files, because the
                            // names depend only on the date, the category and the extension.
                            fi.CopyTo(dailyHistory_SaveOnDisk_Path + "\\" + fi.Name, true);
                        }
                    }
                    else
                        bRet = false;
                }

                //SEND TO FTP
                if (dailyHistory_FTP)
                {
                    // Each enabled category is uploaded in turn with the same host, port and
                    // credentials. A failed upload sets the result to false and is logged with the
                    // category and date, and the remaining uploads still run.
                    if (dailyHistory_Access)
                    {
                        if (!FTP.UploadFileToFTPServer(dailyHistory_FTP_Host, dailyHistory_FTP_Port, dailyHistory_FTP_Username, dailyHistory_FTP_Password, sFileAccess))
                        {
                            bRet = false;
                            bigLogger.Log((int)BIG.Static.Enum.BIGLogsType.Typed, "CoreManager.ExportDailyHistory: unable to upload to FTP daily ACCESSES history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                        }
                    }

                    if (dailyHistory_Alarm)
                    {
                        if (!FTP.UploadFileToFTPServer(dailyHistory_FTP_Host, dailyHistory_FTP_Port, dailyHistory_FTP_Username, dailyHistory_FTP_Password, sFileAlarm))
                        {
                            bRet = false;
                            bigLogger.Log((int)BIG.Static.Enum.BIGLogsType.Typed, "CoreManager.ExportDailyHistory: unable to upload to FTP daily ALARMS history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                        }
                    }

                    if (dailyHistory_Command)
                    {
                        if (!FTP.UploadFileToFTPServer(dailyHistory_FTP_Host, dailyHistory_FTP_Port, dailyHistory_FTP_Username, dailyHistory_FTP_Password, sFileCommand))
                        {
                            bRet = false;
                            bigLogger.Log((int)BIG.Static.Enum.BIGLogsType.Typed, "CoreManager.ExportDailyHistory: unable to upload to FTP daily COMMANDS history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                        }
                    }

                    if (dailyHistory_Login)
                    {
                        if (!FTP.UploadFileToFTPServer(dailyHistory_FTP_Host, dailyHistory_FTP_Port, dailyHistory_FTP_Username, dailyHistory_FTP_Password, sFileLogin))
                        {
                            bRet = false;
                            bigLogger.Log((int)BIG.Static.Enum.BIGLogsType.Typed, "CoreManager.ExportDailyHistory: unable to upload to FTP daily LOGINS history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                        }
                    }

                    if (dailyHistory_Presence)
                    {
                        if (!FTP.UploadFileToFTPServer(dailyHistory_FTP_Host, dailyHistory_FTP_Port, dailyHistory_FTP_Username, dailyHistory_FTP_Password, sFilePresence))
                        {
                            bRet = false;
                            bigLogger.Log((int)BIG.Static.Enum.BIGLogsType.Typed, "CoreManager.ExportDailyHistory: unable to upload to FTP daily PRESENCES history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                        }
                    }

                    if (dailyHistory_Value)
                    {
                        if (!FTP.UploadFileToFTPServer(dailyHistory_FTP_Host, dailyHistory_FTP_Port, dailyHistory_FTP_Username, dailyHistory_FTP_Password, sFileValues))
                        {
                            bRet = false;
                            bigLogger.Log((int)BIG.Static.Enum.BIGLogsType.Typed, "CoreManager.ExportDailyHistory: unable to upload to FTP daily VALUES history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                        }
                    }


                    if (dailyHistory_Reservation)
                    {
                        if (!FTP.UploadFileToFTPServer(dailyHistory_FTP_Host, dailyHistory_FTP_Port, dailyHistory_FTP_Username, dailyHistory_FTP_Password, sFileReservation))
                        {
                            bRet = false;
                            bigLogger.Log((int)BIG.Static.Enum.BIGLogsType.Typed, "CoreManager.ExportDailyHistory: unable to upload to FTP daily RESERVATIONS history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                        }
                    }

                }

                //SEND TO EMAIL
                if (dailyHistory_EMail)
                {
                    // The attachment list follows the same flags as the export steps, in the same
                    // order, and takes only the files that were written.
                    List<Attachment> myAttachments = new List<Attachment>();
                    // Each attachment is added only when its file exists, so a category whose
                    // query returned false is simply left out.
                    if (dailyHistory_Access && File.Exists(sFileAccess))
                    {
                        myAttachments.Add(new Attachment(sFileAccess));
                    }

                    if (dailyHistory_Alarm && File.Exists(sFileAlarm))
                    {
                        myAttachments.Add(new Attachment(sFileAlarm));
                    }

                    if (dailyHistory_Command && File.Exists(sFileCommand))
                    {
                        myAttachments.Add(new Attachment(sFileCommand));
                    }

                    if (dailyHistory_Login && File.Exists(sFileLogin))
                    {
                        myAttachments.Add(new Attachment(sFileLogin));
                    }

                    if (dailyHistory_Presence && File.Exists(sFilePresence))
                    {
                        myAttachments.Add(new Attachment(sFilePresence));
                    }

                    if (dailyHistory_Value && File.Exists(sFileValues))
                    {
                        myAttachments.Add(new Attachment(sFileValues));
                    }

                    if (dailyHistory_Reservation && File.Exists(sFileReservation))
                    {
                        myAttachments.Add(new Attachment(sFileReservation));
                    }


                    // The mail is sent even when no attachment was added. The subject carries the
                    // date as day/month/year, and the body is empty. The list is passed by ref,
                    // which is why it is checked for null afterwards.
                    if (!Mail.SendMailWithAttachments(emailServer, emailServerPort, emailSMTPUser, emailSMTPPassword, emailSenderName, emailSenderMail, dailyHistory_EMail_Receivers, "WelbeRia daily history - " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString(),
                                            "", System.Net.Mail.MailPriority.Normal, ref myAttachments, emailEnableSSL, false))
                    {
                        bRet = false;
                        bigLogger.Log((int)BIG.Static.Enum.BIGLogsType.Typed, "CoreManager.ExportDailyHistory: unable to send daily history email for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                    }

                    // Each Attachment keeps its file open until it is disposed. Releasing them
                    // here lets the finally block delete the temporary folder.
                    if (myAttachments != null)
                    {
                        for (int i = 0; i < myAttachments.Count; i++)
                        {
                            myAttachments[i].Dispose();
                        }
                        myAttachments.Clear();
                        myAttachments = null;
                    }
                }

            }
            catch (Exception exc)
            {
                // Any exception inside the try skips all remaining steps. Files already copied,
                // uploaded or mailed stay delivered, but the method still returns false.
                bRet = false;
                bigLogger.Log((int)BIG.Static.Enum.BIGLogsType.Typed, this.GetType().Name, "ExportDailyHistory", exc.Message);
            }
            finally
            {
                try
                {
                    // The folder and all the exported files in it are deleted recursively. Errors
                    // are swallowed so that cleanup can neither throw nor change the result,
                    // although a folder that fails to delete stays under the temp path.
                    Directory.Delete(sTempPath, true);
                }
                catch (Exception) { }
                // Lowered in finally, so the flag is cleared whether the try ended normally or
                // through the catch.
                dailyHistory_ExportInProgress = false;
            }
            // A true result means only that no delivery step reported a failure. A category with
            // no rows, or whose query returned false, still leaves the result true.
            return bRet;
        }
        #endregion

    }
}
