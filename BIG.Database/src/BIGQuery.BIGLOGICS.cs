/*
 * Copies logic records and manages their calendar and scenario links in SQL Server, and reads
 * logic log rows. CloneBIGLogic builds a new BIGLogicDB from a source logic. It rewrites every
 * address through a substitution map parsed from ChangeString, then saves the copy to get its ID.
 * It then uses that ID in INSERT…SELECT statements that duplicate the source's calendar, schedule,
 * scenario, condition and notification rows. The relation methods take pipe-separated ID lists and
 * each opens its own connection. All log readers build a query and pass it to
 * GetBIGLogicLogByQuery.
 */
using BIGStatic = BIG.Static;
using Enum = BIG.Static.Enum;
using Conversion = BIG.Static.Conversion;
using BIG.Static;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Returns the saved copy, or null when the first SaveChanges fails or any step throws.
        /// Each copy statement runs separately on one shared connection, so rows inserted before a
        /// later exception stay in the database while the caller receives null.
        /// </summary>
        public Classes.BIGLogicDB CloneBIGLogic(Classes.BIGLogicDB SourceLogic, string Username, string ChangeString)
        {
            Classes.BIGLogicDB result = new Classes.BIGLogicDB(ref this._bigLogger, this._connectionString, this.traceActive);
            System.Data.SqlClient.SqlConnection scArchive = new System.Data.SqlClient.SqlConnection();
            try
            {
                // ChangeString is "NO" for no substitutions, or entries split by "$#$", each
                // shaped "format$xx$words" with words split by "$&$". For example "1$xx$A$&$B"
                // maps (AddressFormat)1 to ["A","B"]. A repeated format overwrites the earlier
                // entry. An entry without "$xx$", or a non-numeric format including an empty
                // ChangeString, throws and the method returns null.
                Dictionary<Static.Enum.AddressFormat, string[]> newAddress = new Dictionary<Static.Enum.AddressFormat, string[]>();
                if (ChangeString != "NO")
                {
                    foreach (string address in ChangeString.Split(new string[] { "$#$" }, StringSplitOptions.None))
                    {
                        string[] addressSplit = address.Split(new string[] { "$xx$" }, StringSplitOptions.None);
                        newAddress[(Static.Enum.AddressFormat)Convert.ToInt32(addressSplit[0])] = addressSplit[1].Split(new string[] { "$&$" }, StringSplitOptions.None);
                    }
                }
                string changedWords;
                result.Active = SourceLogic.Active;
                result.Deleted = SourceLogic.Deleted;
                // The suffix keeps the copy's description distinct from the source in lists.
                result.Description = SourceLogic.Description + "_Copy";
                result.EvaluationMaskingTime = SourceLogic.EvaluationMaskingTime;
                result.GroupDescription = SourceLogic.GroupDescription;
                result.GroupID = SourceLogic.GroupID;
                result.GroupName = SourceLogic.GroupName;
                result.IDActivationLogic = SourceLogic.IDActivationLogic;
                result.IDEnvironment = SourceLogic.IDEnvironment;
                result.IDTypeAlarm = SourceLogic.IDTypeAlarm;
                result.Kind = SourceLogic.Kind;
                result.Log = SourceLogic.Log;
                // Starts empty; it is only filled in when no conditions are returned for the
                // source, at the LogicFunction branch further down.
                result.LogicFunction = "";
                result.NegateResultAND = SourceLogic.NegateResultAND;
                result.NegateResultOR = SourceLogic.NegateResultOR;
                result.NotificationKind = SourceLogic.NotificationKind;
                result.NullCaseValue = SourceLogic.NullCaseValue;
                result.ConditionOccurredSeconds = SourceLogic.ConditionOccurredSeconds;
                result.ResetInstanceGuid = SourceLogic.ResetInstanceGuid;

                // An empty reset address is not passed to the rewrite and is not copied.
                if (SourceLogic.ResetAddress != "")
                {
                    string resetaddress = BIGStatic.BIG.GetNewAddressOnAddressAndChangeMethod(SourceLogic.ResetAddress, newAddress, out changedWords);
                    result.ResetAddress = resetaddress;
                }

                result.ResetValue = SourceLogic.ResetValue;
                result.Updated = true;

                // All four command sets go through the same substitution map as the addresses, so
                // the copy's commands point at the remapped targets.
                result.ResetCommands = BIGStatic.BIG.GetNewCommandsOnCommandsAndChangeMethod(SourceLogic.ResetCommands, newAddress, out changedWords);
                result.TrueCommands = BIGStatic.BIG.GetNewCommandsOnCommandsAndChangeMethod(SourceLogic.TrueCommands, newAddress, out changedWords);
                result.FalseCommands = BIGStatic.BIG.GetNewCommandsOnCommandsAndChangeMethod(SourceLogic.FalseCommands, newAddress, out changedWords);
                result.ViewCommands = BIGStatic.BIG.GetNewCommandsOnCommandsAndChangeMethod(SourceLogic.ViewCommands, newAddress, out changedWords);


                // The copy must be saved first because result.ID is the key written into every
                // relation row below; on failure nothing else is copied.
                if (result.SaveChanges(Username))
                {
                    string sqlC = "";
                    scArchive.ConnectionString = _connectionString;
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                    cmd.Connection = scArchive;
                    cmd.CommandType = System.Data.CommandType.Text;
                    // One connection and one command object are reused by every copy statement; it
                    // is closed after the notification step or in finally.
                    scArchive.Open();

                    //BIGLOGICS_CALENDARS
                    sqlC = "INSERT INTO [BIGLOGICS_CALENDARS] ([ID_BIGLOGIC],[ID_CALENDAR],[USERNAME],[TIMESTAMP]) SELECT " +
                        result.ID + ",[ID_CALENDAR],'" + Conversion.StrToSQL(Username) + "',GETDATE() FROM [BIGLOGICS_CALENDARS] WHERE [ID_BIGLOGIC]=" + SourceLogic.ID;
                    // Each row of the source's calendar links is re-inserted with the new logic
                    // ID, the caller's username and the server's current time; a source with no
                    // rows inserts nothing.
                    cmd.CommandText = sqlC;
                    cmd.ExecuteNonQuery();

                    //BIGLOGIC_SCHEDULE
                    sqlC = "INSERT INTO [BIGLOGIC_SCHEDULE] ([ID_BIGLogic],[ActiveOnMonday],[MondayTime],[ActiveOnTuesday],[TuesdayTime],[ActiveOnWednesday],[WednesdayTime],[ActiveOnThursday],[ThursdayTime],[ActiveOnFriday],[FridayTime],[ActiveOnSaturday],[SaturdayTime],[ActiveOnSunday],[SundayTime],[UserName],[TimeStamp]) SELECT " +
                        result.ID + ",[ActiveOnMonday],[MondayTime],[ActiveOnTuesday],[TuesdayTime],[ActiveOnWednesday],[WednesdayTime],[ActiveOnThursday],[ThursdayTime],[ActiveOnFriday],[FridayTime],[ActiveOnSaturday],[SaturdayTime],[ActiveOnSunday],[SundayTime],'" +
                        Conversion.StrToSQL(Username) + "',GETDATE() FROM BIGLOGIC_SCHEDULE WHERE [ID_BIGLogic]=" + SourceLogic.ID;
                    // Schedule rows are copied column for column; only the logic ID, username and
                    // timestamp change.
                    cmd.CommandText = sqlC;
                    cmd.ExecuteNonQuery();

                    //BIGLOGIC_SCENARIO_TRUE
                    sqlC = "INSERT INTO [BIGLOGIC_SCENARIO_TRUE] ([ID_BIGLOGIC],[ID_SCENARIO],[EXECUTION_DELAY],[USERNAME],[TIMESTAMP]) SELECT " +
                        result.ID + ",[ID_SCENARIO],[EXECUTION_DELAY],'" + Conversion.StrToSQL(Username) + "',GETDATE() FROM [BIGLOGIC_SCENARIO_TRUE] WHERE [ID_BIGLOGIC]=" + SourceLogic.ID;
                    // True-scenario links keep their execution delay.
                    cmd.CommandText = sqlC;
                    cmd.ExecuteNonQuery();

                    //BIGLOGIC_SCENARIO_FALSE
                    sqlC = "INSERT INTO [BIGLOGIC_SCENARIO_FALSE] ([ID_BIGLOGIC],[ID_SCENARIO],[EXECUTION_DELAY],[USERNAME],[TIMESTAMP]) SELECT " +
                        result.ID + ",[ID_SCENARIO],[EXECUTION_DELAY],'" + Conversion.StrToSQL(Username) + "',GETDATE() FROM [BIGLOGIC_SCENARIO_FALSE] WHERE [ID_BIGLOGIC]=" + SourceLogic.ID;
                    // False-scenario links are copied the same way.
                    cmd.CommandText = sqlC;
                    cmd.ExecuteNonQuery();

                    //BIG_LOGIC Condition
                    List<Classes.BIGLogicConditionDB> conditions;
                    // Conditions are copied row by row rather than with INSERT…SELECT because
                    // Address and Point operands must be rewritten in C# first. When this lookup
                    // reports false, the LogicFunction branch runs instead.
                    if (GetBIGLogicConditionByIDLogic(SourceLogic.ID, out conditions))
                    {
                        for (int i = 0; i < conditions.Count; i++)
                        {
                            string op1 = conditions[i].Operand1;
                            // Address and Point operands have the form "prefix_address". The
                            // prefix is kept, and the remaining segments are rejoined with '_' and
                            // rewritten. For example "G1_A_B" becomes "G1_" plus the rewrite of
                            // "A_B".
                            if (conditions[i].Operand1Kind == Enum.BIGLogicOperandKind.Address || conditions[i].Operand1Kind == Enum.BIGLogicOperandKind.Point)
                            {
                                string[] NewOperand1Split = conditions[i].Operand1.Split(new char[] { '_' });
                                // An operand with no '_' has nothing after a prefix and is copied
                                // unchanged.
                                if (NewOperand1Split.Length > 1)
                                {
                                    op1 = NewOperand1Split[0] + "_" + BIGStatic.BIG.GetNewAddressOnAddressAndChangeMethod(String.Join("_", (NewOperand1Split.Where(w => w != (NewOperand1Split[0])).ToArray())), newAddress, out changedWords);
                                }
                            }

                            string op2 = conditions[i].Operand2;
                            if (conditions[i].Operand2Kind == Enum.BIGLogicOperandKind.Address || conditions[i].Operand2Kind == Enum.BIGLogicOperandKind.Point)
                            {
                                string[] NewOperand2Split = conditions[i].Operand2.Split(new char[] { '_' });
                                if (NewOperand2Split.Length > 1)
                                {
                                    op2 = NewOperand2Split[0] + "_" + BIGStatic.BIG.GetNewAddressOnAddressAndChangeMethod(String.Join("_", (NewOperand2Split.Where(w => w != (NewOperand2Split[0])).ToArray())), newAddress, out changedWords);
                                }
                            }

                            // Enum values are stored as their integers, operands have single
                            // quotes doubled, and a null operand is written as an empty string.
                            cmd.CommandText = "INSERT INTO [BIGLOGIC_CONDITIONS] ([ID_BIGLogic],[Kind],[Operand1_Kind],[Operand1],[Operand2_Kind],[Operand2],[Operator],[Negate],[UserName],[TimeStamp]) " +
                                " VALUES( " + result.ID + "," + ((int)conditions[i].Kind).ToString() + "," + ((int)conditions[i].Operand1Kind).ToString() + ",'" + (op1 ?? "").Replace("'", "''") + "'," + ((int)conditions[i].Operand2Kind).ToString() + ",'"
                                + (op2 ?? "").Replace("'", "''") + "'," + ((int)conditions[i].Operator).ToString() + "," + Conversion.GetBitFromBoolean(conditions[i].Negate) + ",'"
                                + Conversion.StrToSQL(Username) + "',GETDATE())";
                            // The full INSERT text is logged before it runs so a failing condition
                            // row can be traced.
                            if (_bigLogger != null)
                            {
                                _bigLogger.Log(1, cmd.CommandText);
                            }
                            cmd.ExecuteNonQuery();
                        }
                    }
                    else if (SourceLogic.LogicFunction != "")
                    {
                        // The function is a space-separated token list. Only tokens that
                        // IsValidGuidAddress accepts are changed: the part before the first '_' is
                        // kept and the second segment is rewritten. For example "P_A" becomes "P_"
                        // plus the rewrite of "A".
                        string[] LogicFunctionSplit = SourceLogic.LogicFunction.Split(new char[] { ' ' });
                        for (int i = 0; i < LogicFunctionSplit.Length; i++)
                        {
                            if (BIGStatic.BIG.IsValidGuidAddress(LogicFunctionSplit[i]))
                            {
                                LogicFunctionSplit[i] = LogicFunctionSplit[i].Split(new char[] { '_' })[0] + "_" + BIGStatic.BIG.GetNewAddressOnAddressAndChangeMethod(LogicFunctionSplit[i].Split(new char[] { '_' })[1], newAddress, out changedWords);
                            }
                        }
                        result.LogicFunction = string.Join(" ", LogicFunctionSplit);
                        // A second save is needed because LogicFunction changes after the first
                        // save assigned the ID.
                        result.SaveChanges(Username);

                    }

                    // Cleared so that a logic kind matched by none of the branches below leaves
                    // the text empty and skips the execution check.
                    cmd.CommandText = "";
                    // Each kind copies only its own notification object kinds for the source ID.
                    // Alert and Peripheral share the Alert kinds, and Connection uses a single
                    // kind.
                    if (SourceLogic.Kind == Enum.BIGLogicKind.Critical)
                    {
                        cmd.CommandText = "INSERT INTO [NOTIFICATION_RELATIONS] ([ID_Notification],[ObjectKind],[ObjectID]) SELECT [ID_Notification],[ObjectKind],"
                            + result.ID + " FROM [NOTIFICATION_RELATIONS] WHERE [ObjectID]=" + SourceLogic.ID + " AND ([ObjectKind]=" + ((int)Enum.NotificationObjectKind.BIGLogicCritical_Active_Occurred).ToString()
                            + " OR [ObjectKind]=" + ((int)Enum.NotificationObjectKind.BIGLogicCritical_NoActive_Occurred).ToString() + ")";
                    }
                    else if (SourceLogic.Kind == Enum.BIGLogicKind.Alert || SourceLogic.Kind == Enum.BIGLogicKind.Peripheral)
                    {
                        cmd.CommandText = "INSERT INTO [NOTIFICATION_RELATIONS] ([ID_Notification],[ObjectKind],[ObjectID]) SELECT [ID_Notification],[ObjectKind],"
                            + result.ID + " FROM [NOTIFICATION_RELATIONS] WHERE [ObjectID]=" + SourceLogic.ID + " AND ([ObjectKind]=" + ((int)Enum.NotificationObjectKind.BIGLogicAlert_Active_Occurred).ToString()
                            + " OR [ObjectKind]=" + ((int)Enum.NotificationObjectKind.BIGLogicAlert_NoActive_Occurred).ToString() + ")";
                    }
                    else if (SourceLogic.Kind == Enum.BIGLogicKind.Connection)
                    {
                        cmd.CommandText = "INSERT INTO [NOTIFICATION_RELATIONS] ([ID_Notification],[ObjectKind],[ObjectID]) SELECT [ID_Notification],[ObjectKind],"
                          + result.ID + " FROM [NOTIFICATION_RELATIONS] WHERE [ObjectID]=" + SourceLogic.ID + " AND [ObjectKind]=" + ((int)Enum.NotificationObjectKind.BIGLogicConnection_Occurred).ToString();
                    }
                    // Runs only when one of the kind branches built a statement.
                    if (cmd.CommandText.Length > 0) cmd.ExecuteNonQuery();

                    scArchive.Close();
                }
                else
                {
                    result = null;
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "CloneBIGLogic", ex.Message);
                }
                // Any exception discards the result even when the copy was already saved.
                result = null;
            }
            finally
            {
                // Closes the connection on the exception path, where the explicit Close above was
                // skipped.
                if (scArchive != null) if (scArchive.State != System.Data.ConnectionState.Closed) scArchive.Close();
            }
            return result;
        }

        /// <summary>
        /// Save Logic/scenarios relation 
        /// </summary>
        public void SaveLogicScenariosRelation(bool Condition, string ScenarioIDs, int IDLogic, out Exception ExceptionObj, bool RemoveAllBeforeSave = false)
        {
            // Errors are not thrown; they are returned in ExceptionObj and logged, and
            // ExceptionObj is null on success. Condition selects the true or the false scenario
            // table.
            System.Data.SqlClient.SqlConnection scArchive = new System.Data.SqlClient.SqlConnection();
            ExceptionObj = null;
            try
            {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                scArchive.ConnectionString = _connectionString;
                cmd.Connection = scArchive;
                cmd.CommandType = System.Data.CommandType.Text;
                scArchive.Open();
                // ScenarioIDs is pipe-separated; for example "3|7||9" gives ["3","7","","9"], and
                // the empty entry is skipped below.
                string[] ss = ScenarioIDs.Split(new char[] { '|' });
                string tableName = "BIGLOGIC_SCENARIO_TRUE";
                if (!Condition) tableName = "BIGLOGIC_SCENARIO_FALSE";
                // With RemoveAllBeforeSave the list replaces the logic's current scenarios instead
                // of adding to them.
                if (RemoveAllBeforeSave)
                {
                    cmd.CommandText = "DELETE FROM " + tableName + " WHERE [ID_BIGLOGIC] = " + IDLogic;
                    cmd.ExecuteNonQuery();
                }
                for (int i = 0; i <= ss.GetUpperBound(0); i++)
                {
                    if (ss[i].Length > 0)
                    {
                        // The COUNT guard skips pairs that already exist, so repeated IDs or
                        // repeated calls never add a second row. New links get a delay of 0. A
                        // non-numeric ID throws at Convert.ToInt32, and inserts already made stay
                        // in place.
                        cmd.CommandText = "IF (SELECT COUNT(ID) FROM " + tableName + " WHERE [ID_SCENARIO]=" + Convert.ToInt32(ss[i]) + " AND [ID_BIGLOGIC]=" + IDLogic + ") = 0 " +
                            "INSERT INTO " + tableName + " ([ID_SCENARIO], [ID_BIGLOGIC], [EXECUTION_DELAY]) VALUES (" + Convert.ToInt32(ss[i]) + ", " + IDLogic + ", 0);";
                        cmd.ExecuteNonQuery();
                    }
                }
                scArchive.Close();
            }
            catch (Exception ex)
            {
                ExceptionObj = ex;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "SaveLogicScenariosRelation, exception: ", ex.Message);
                }

            }
            finally
            {
                if (scArchive != null) if (scArchive.State != System.Data.ConnectionState.Closed) scArchive.Close();
            }
        }

        /// <summary>
        /// Removes the listed scenario links for one logic from the true or the false table with a
        /// single DELETE; errors come back in ExceptionObj.
        /// </summary>
        public void RemoveLogicScenariosRelation(bool Condition, string ScenarioIDs, int IDLogic, out Exception ExceptionObj)
        {
            System.Data.SqlClient.SqlConnection scArchive = new System.Data.SqlClient.SqlConnection();
            ExceptionObj = null;
            try
            {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                scArchive.ConnectionString = _connectionString;
                cmd.Connection = scArchive;
                cmd.CommandType = System.Data.CommandType.Text;
                scArchive.Open();
                string[] toRemove = ScenarioIDs.Split(new char[] { '|' });
                string toRemoveStr = "";
                // Builds the IN list. For example "3||7" becomes "3,7". Every entry is parsed
                // before any DELETE runs, so a non-numeric entry leaves the table untouched.
                for (int i = 0; i <= toRemove.GetUpperBound(0); i++)
                {
                    if (toRemove[i].Length > 0)
                    {
                        if (toRemoveStr.Length > 0) toRemoveStr = toRemoveStr + ",";
                        toRemoveStr = toRemoveStr + Convert.ToInt32(toRemove[i]);
                    }
                }
                // An empty string or one made only of pipes deletes nothing.
                if (toRemoveStr.Length > 0)
                {
                    string tableName = "BIGLOGIC_SCENARIO_TRUE";
                    if (!Condition) tableName = "BIGLOGIC_SCENARIO_FALSE";
                    cmd.CommandText = "DELETE FROM " + tableName + " WHERE [ID_SCENARIO] IN (" + toRemoveStr + ") AND [ID_BIGLOGIC] = " + IDLogic;
                    cmd.ExecuteNonQuery();
                }
                scArchive.Close();

            }
            catch (Exception ex)
            {
                ExceptionObj = ex;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "RemoveLogicScenariosRelation, exception: ", ex.Message);
                }
            }
            finally
            {
                if (scArchive != null) if (scArchive.State != System.Data.ConnectionState.Closed) scArchive.Close();
            }
        }

        /// <summary>
        /// Adds calendar links for one logic from a pipe-separated ID list, skipping empty entries
        /// and pairs that already exist; errors come back in ExceptionObj.
        /// </summary>
        public void SaveLogicCalendarsRelation(string CalendarIDs, int IDLogic, out Exception ExceptionObj)
        {
            System.Data.SqlClient.SqlConnection scArchive = new System.Data.SqlClient.SqlConnection();
            ExceptionObj = null;
            try
            {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                scArchive.ConnectionString = _connectionString;
                cmd.Connection = scArchive;
                cmd.CommandType = System.Data.CommandType.Text;
                scArchive.Open();
                string[] ss = CalendarIDs.Split(new char[] { '|' });
                for (int i = 0; i <= ss.GetUpperBound(0); i++)
                {
                    if (ss[i].Length > 0)
                    {
                        // The COUNT guard makes the insert idempotent per calendar and logic pair.
                        // Only the two IDs are written.
                        cmd.CommandText = "IF (SELECT COUNT(ID) FROM [BIGLOGICS_CALENDARS] WHERE [ID_CALENDAR]=" + Convert.ToInt32(ss[i]) + " AND [ID_BIGLOGIC]=" + IDLogic + ") = 0 " +
                            "INSERT INTO [BIGLOGICS_CALENDARS] ([ID_CALENDAR], [ID_BIGLOGIC]) VALUES (" + Convert.ToInt32(ss[i]) + ", " + IDLogic + ");";
                        cmd.ExecuteNonQuery();
                    }
                }
                scArchive.Close();
            }
            catch (Exception ex)
            {
                ExceptionObj = ex;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "SaveLogicCalendarsRelation, exception: ", ex.Message);
                }

            }
            finally
            {
                if (scArchive != null) if (scArchive.State != System.Data.ConnectionState.Closed) scArchive.Close();
            }
        }

        /// <summary>
        /// Removes the listed calendar links for one logic with a single DELETE, using the same
        /// list building as RemoveLogicScenariosRelation.
        /// </summary>
        public void RemoveLogicCalendarsRelation(string CalendarIDs, int IDLogic, out Exception ExceptionObj)
        {
            System.Data.SqlClient.SqlConnection scArchive = new System.Data.SqlClient.SqlConnection();
            ExceptionObj = null;
            try
            {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                scArchive.ConnectionString = _connectionString;
                cmd.Connection = scArchive;
                cmd.CommandType = System.Data.CommandType.Text;
                scArchive.Open();
                string[] toRemove = CalendarIDs.Split(new char[] { '|' });
                string toRemoveStr = "";
                for (int i = 0; i <= toRemove.GetUpperBound(0); i++)
                {
                    if (toRemove[i].Length > 0)
                    {
                        if (toRemoveStr.Length > 0) toRemoveStr = toRemoveStr + ",";
                        toRemoveStr = toRemoveStr + Convert.ToInt32(toRemove[i]);
                    }
                }
                if (toRemoveStr.Length > 0)
                {
                    cmd.CommandText = "DELETE FROM [BIGLOGICS_CALENDARS] WHERE [ID_CALENDAR] IN (" + toRemoveStr + ") AND [ID_BIGLOGIC] = " + IDLogic;
                    cmd.ExecuteNonQuery();
                }
                scArchive.Close();

            }
            catch (Exception ex)
            {
                ExceptionObj = ex;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "RemoveLogicCalendarsRelation, exception: ", ex.Message);
                }
            }
            finally
            {
                if (scArchive != null) if (scArchive.State != System.Data.ConnectionState.Closed) scArchive.Close();
            }
        }

        /// <summary>
        /// Each semicolon-separated line with at least three fields becomes an active, logged logic
        /// with one equality condition; shorter lines are skipped. For example "Pump;G1;A5" with
        /// AlarmValue 1 gives Operand1 "G1_A5" and LogicFunction "G1_A5 1 =". Every line is
        /// processed, including the first. An exception stops the import and returns false, and
        /// logics created before it remain.
        /// </summary>
        public bool ImportAlarmFromCSV(string FilePath, Enum.BIGLogicKind LogicKind, int AlarmValue)
        {
            bool result = true;
            try
            {
                // The whole file is read into memory before any row is processed.
                List<string> lines = (from l in System.IO.File.ReadAllLines(FilePath) select l).ToList();
                for (int i = 0; i < lines.Count; i++)
                {
                    string[] row = lines[i].Split(new char[] { ';' });
                    if (row.Length >= 3)
                    {
                        Classes.BIGLogicDB logic = new Classes.BIGLogicDB(ref _bigLogger, this._connectionString, true);
                        logic.Description = row[0];
                        logic.Active = true;
                        logic.NotificationKind = Enum.BIGLogicNotificationKind.OnlyNotification;
                        logic.Kind = LogicKind;
                        logic.GroupID = -1;
                        logic.Log = true;
                        // The logic is saved before the condition so that logic.ID exists for
                        // IDBigLogic.
                        logic.SaveChanges("Importer");
                        Classes.BIGLogicConditionDB condition = new Classes.BIGLogicConditionDB(ref _bigLogger, this._connectionString, true);
                        condition.IDBigLogic = logic.ID;
                        condition.Kind = Enum.BIGLogicConditionKind.Simple;
                        condition.Operand1Kind = Enum.BIGLogicOperandKind.Address;
                        condition.Operand1 = row[1] + "_" + row[2];
                        condition.Operand2Kind = Enum.BIGLogicOperandKind.NumericValue;
                        condition.Operand2 = AlarmValue.ToString();
                        condition.Operator = Enum.BIGLogicOperator.OpEq;
                        condition.SaveChanges("Importer");
                        // The function lists both operands and then the operator, matching the
                        // token layout that CloneBIGLogic rewrites.
                        logic.LogicFunction = condition.Operand1 + " " + condition.Operand2 + " =";
                        logic.SaveChanges("Importer");
                    }
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "ImportBIGLogicFromCSV, FilePath: '" + FilePath + "', LogicKind='" + LogicKind.ToString() + "'", ex.Message);
                }
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Runs Query unchanged and maps each row. It returns true only when at least one row came
        /// back; an empty result or an exception returns false. LogicLogs is created before the
        /// try, so callers always get a list, possibly holding rows read before an error.
        /// </summary>
        public bool GetBIGLogicLogByQuery(string Query, out List<Classes.BIGLogicLogDB> LogicLogs)
        {
            bool Result = false;
            System.Data.SqlClient.SqlConnection scArchive = new System.Data.SqlClient.SqlConnection();
            System.Data.SqlClient.SqlDataReader scArchiveReader = null;
            LogicLogs = new List<Classes.BIGLogicLogDB>();
            try
            {
                LogicLogs.Clear();
                scArchive.ConnectionString = _connectionString;
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                cmd.Connection = scArchive;
                cmd.CommandType = System.Data.CommandType.Text;
                scArchive.Open();
                cmd.CommandText = Query;
                scArchiveReader = cmd.ExecuteReader();

                if ((scArchiveReader.HasRows))
                {
                    while (scArchiveReader.Read())
                    {
                        // Builds one log object from the reader's current row.
                        LogicLogs.Add(LogicLogData(ref scArchiveReader));
                    }
                    Result = true;
                }
                else
                {
                    Result = false;
                }
                scArchiveReader.Close();
                scArchive.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetBIGLogicLogByQuery QUERY='" + Query + "', exception: ", ex.Message);
                }
                Result = false;
            }
            finally
            {
                // Closes the reader before its connection on the exception path.
                if ((scArchiveReader != null)) if (!scArchiveReader.IsClosed) scArchiveReader.Close();
                if (scArchive != null) if (scArchive.State != System.Data.ConnectionState.Closed) scArchive.Close();
            }
            return Result;
        }

        /// <summary>
        /// A non-empty Where is appended after WHERE; null or empty reads the whole log. The LEFT
        /// JOINs yield one row per matching notification relation, so a log entry with several
        /// relations appears several times and one with none has a null NOTIFICATION_ID.
        /// </summary>
        public bool GetBIGLogicLogWithNotificationByWhereClause(string Where, out List<Classes.BIGLogicLogDB> LogicsLogs)
        {
            string query = @"SELECT BIGLOGICS_LOG.*,TYPE_ALARM.LEVEL, NOTIFICATIONS.ID AS NOTIFICATION_ID
                            FROM BIGLOGICS_LOG LEFT OUTER JOIN TYPE_ALARM ON TYPE_ALARM.ID=BIGLOGICS_LOG.ID_TYPEALARM 
                            LEFT JOIN NOTIFICATION_RELATIONS ON NOTIFICATION_RELATIONS.ObjectID = BIGLOGICS_LOG.ID_BIGLogic 
                            LEFT JOIN NOTIFICATIONS ON NOTIFICATION_RELATIONS.ID_Notification = NOTIFICATIONS.ID";
            if (Where != null)
            {
                if (Where.Length > 0)
                {
                    return GetBIGLogicLogByQuery(query + " WHERE " + Where + ";", out LogicsLogs);
                }
                else
                {
                    return GetBIGLogicLogByQuery(query, out LogicsLogs);
                }
            }
            else
            {
                return GetBIGLogicLogByQuery(query, out LogicsLogs);
            }
        }

        /// <summary>
        /// Same as the notification variant but without the notification joins, so each log row
        /// appears once along with its alarm type level.
        /// </summary>
        public bool GetBIGLogicLogByWhereClause(string Where, out List<Classes.BIGLogicLogDB> LogicsLogs)
        {
            string query = @"SELECT BIGLOGICS_LOG.*,TYPE_ALARM.LEVEL 
                            FROM BIGLOGICS_LOG LEFT OUTER JOIN TYPE_ALARM ON TYPE_ALARM.ID=BIGLOGICS_LOG.ID_TYPEALARM ";
            if (Where != null)
            {
                if (Where.Length > 0)
                {
                    return GetBIGLogicLogByQuery(query + " WHERE " + Where + ";", out LogicsLogs);
                }
                else
                {
                    return GetBIGLogicLogByQuery(query, out LogicsLogs);
                }
            }
            else
            {
                return GetBIGLogicLogByQuery(query, out LogicsLogs);
            }
        }

        /// <summary>
        /// Ritorma il Log relativo al BIGLOGIC con ID specificato
        /// </summary>
        public bool GetBIGLogicLogByID(int ID, out Classes.BIGLogicLogDB LogicLog)
        {
            // A true result means at least one row was read, so LogicLogs[0] exists.
            bool result = GetBIGLogicLogByWhereClause("BIGLOGICS_LOG.ID=" + ID, out List<Classes.BIGLogicLogDB> LogicLogs);
            if (result)
            {
                LogicLog = LogicLogs[0];
                return result;
            }
            else
            {
                LogicLog = null;
                return result;
            }
        }
    }
}
