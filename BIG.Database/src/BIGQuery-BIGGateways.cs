/*
 * Reads and maintains logic rule records, custom logic records and gateway relations in SQL Server
 * through ADO.NET. Each method that touches the database opens its own SqlConnection, runs text
 * SQL, and turns rows into objects through row-mapping helpers of the class such as LogicData and
 * CustomLogicData. The reader and connection are closed again in a finally block. Lookups go
 * through a few where-clause or query methods, and the by-ID and by-flag wrappers call them with
 * fixed filters. GetBIGLogicsByWhereClause also builds and saves any missing logic function
 * through GenerateLogicRPN, and it attaches pipe-separated notification IDs to each logic.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

#pragma warning disable CA1303 // Fare in modo che i parametri delle chiamate di metodo provengano da valori localizzabili

namespace BIG.Database
{
    /// <summary>
    /// BIG Query class
    /// </summary>
    public partial class BIGQuery
    {
        /// <summary>
        /// Returns the relation row whose ID_FINALGATEWAY matches the given gateway. It returns
        /// null when no row matches or when anything in the query throws, because the catch does
        /// nothing and GatewayRelations keeps its initial null.
        /// </summary>
        public BIGGatewaysRelationsDB GetGatewaysRelationsByIDGateway(int IDGateway)
        {
            BIGGatewaysRelationsDB GatewayRelations = null;

            SqlConnection Conn = new SqlConnection();
            SqlDataReader Reader = null;

            try
            {
                SqlCommand Cmd = new SqlCommand();
                Conn.ConnectionString = ConnectionString;
                Cmd.Connection = Conn;
                Cmd.CommandType = CommandType.Text;
                Conn.Open();
                // The ID is an int, so its ToString output holds only digits and an optional minus
                // sign.
                Cmd.CommandText = "SELECT * FROM GATEWAYS_RELATIONS WHERE ID_FINALGATEWAY=" + IDGateway.ToString();
                Reader = Cmd.ExecuteReader();
                if (Reader.HasRows)
                {
                    // Each Read overwrites GatewayRelations, so when several rows match, the last
                    // row read wins. The query has no ORDER BY, so the server decides which row
                    // comes last.
                    while (Reader.Read())
                        GatewayRelations = GatewaysRelationsData(ref Reader);
                }
                Reader.Close();
                Conn.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Closes only what is still open. This covers the path where an exception skipped
                // the Close calls at the end of the try.
                if (Reader != null && Reader.IsClosed == false)
                    Reader.Close();
                if (Conn != null && Conn.State != ConnectionState.Closed)
                    Conn.Close();
            }

            return GatewayRelations;
        }

        #region BIGUsers Logic

        /// <summary>
        /// Set custom logics updates fields to False
        /// </summary>
        public bool SetBIGCustomLogicsUpdateFalse()
        {
            bool Result = false;
            SqlConnection Conn = new SqlConnection();
            Conn.ConnectionString = _connectionString;
            SqlCommand Cmd = new SqlCommand();
            Cmd.Connection = Conn;
            Cmd.CommandType = CommandType.Text;
            try
            {
                Conn.Open();
                // The statement has no WHERE clause, so every CUSTOM_LOGICS row is reset. After it
                // runs, GetUpdatedBIGCustomLogics finds no rows until something sets UPDATED to 1
                // again.
                Cmd.CommandText = "UPDATE CUSTOM_LOGICS SET UPDATED=0;";
                Cmd.ExecuteNonQuery();
                Conn.Close();
            }
            catch (Exception E)
            {
                // The logger is optional. Without one, the error is dropped and the caller sees
                // only the return value.
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SetBIGCustomLogicsUpdateFalse", E.Message);
                Result = false;
            }
            finally
            {
                if (Conn != null && Conn.State != ConnectionState.Closed)
                    Conn.Close();
            }

            return Result;
        }

        /// <summary>
        /// Remove all custom logics set to deleted = 1
        /// </summary>
        public bool RemoveDeletedBIGCustomLogics()
        {
            bool Result = false;
            SqlConnection Conn = new SqlConnection();
            Conn.ConnectionString = _connectionString;
            SqlCommand Cmd = new SqlCommand();
            Cmd.Connection = Conn;
            Cmd.CommandType = CommandType.Text;

            try
            {
                Conn.Open();
                // T-SQL allows DELETE without FROM. Only CUSTOM_LOGICS rows are removed here;
                // unlike RemoveDeletedBIGLogics, no dependent tables are cleaned first.
                Cmd.CommandText = "DELETE CUSTOM_LOGICS WHERE DELETED = 1;";
                Cmd.ExecuteNonQuery();
                // Success means the statement ran, so zero deleted rows still returns true.
                Result = true;
                Conn.Close();
            }
            catch (Exception E)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "RemoveDeletedBIGCustomLogics", E.Message);
                Result = false;
            }
            finally
            {
                if (Conn != null && Conn.State != ConnectionState.Closed)
                    Conn.Close();
            }

            return Result;
        }

        /// <summary>
        /// Return BIGCustomLogics filtered by Where clause
        /// </summary>
        public bool GetBIGCustomLogicsByWhereClause(string Where, out List<BIGCustomLogicDB> BIGCustomLogics)
        {
            // The return value is true only when at least one row was read. No rows and a failure
            // both return false with an empty list. Where is pasted verbatim after WHERE, so it
            // must be a complete T-SQL predicate; null or empty selects the whole table.
            bool Result = false;
            SqlConnection Conn = new SqlConnection();
            SqlCommand Cmd;
            SqlDataReader Reader = null;

            Conn.ConnectionString = _connectionString;
            Cmd = new SqlCommand();
            Cmd.Connection = Conn;
            Cmd.CommandType = CommandType.Text;
            // The list is created before the try, so the out parameter is non-null even when Open
            // or the query throws.
            BIGCustomLogics = new List<BIGCustomLogicDB>();

            try
            {
                Conn.Open();
                if (Where != null && Where.Length > 0)
                    Cmd.CommandText = "SELECT * FROM CUSTOM_LOGICS WHERE " + Where + ";";
                else
                    Cmd.CommandText = "SELECT * FROM CUSTOM_LOGICS;";

                Reader = Cmd.ExecuteReader();

                // The list stays empty on the false path, so callers can iterate it without a null
                // check whichever way the call ended.
                if (Reader.HasRows)
                {
                    while (Reader.Read())
                        BIGCustomLogics.Add(CustomLogicData(ref Reader));
                    Result = true;
                }
                else
                {
                    Result = false;
                }

                Reader.Close();
                Conn.Close();
            }
            catch (Exception E)
            {
                // The where text goes into the log message so that a malformed predicate can be
                // seen.
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetBIGCustomLogicsByWhereClause WHERE='" + Where + "', exception: ", E.Message);
                Result = false;
            }
            finally
            {
                if (Reader != null && Reader.IsClosed == false)
                    Reader.Close();
                if (Conn != null && Conn.State != ConnectionState.Closed)
                    Conn.Close();
            }

            return Result;
        }


        /// <summary>
        /// Return active and not deleted BIGCustomLogics
        /// </summary>
        public bool GetActiveBIGCustomLogics(out List<BIGCustomLogicDB> BIGCustomLogics)
        {
            // Active and not soft-deleted, using the CUSTOM_LOGICS column names directly, since
            // the query reads that one table.
            return GetBIGCustomLogicsByWhereClause("ACTIVE=1 AND DELETED=0", out BIGCustomLogics);
        }

        /// <summary>
        /// Return custom logics that updated fields=True, all the customLogics with updated field set to 1
        /// </summary>
        public bool GetUpdatedBIGCustomLogics(out List<BIGCustomLogicDB> BIGCustomLogics)
        {
            // Selects every row flagged as updated, whether or not it is active or soft-deleted.
            return GetBIGCustomLogicsByWhereClause("UPDATED=1", out BIGCustomLogics);
        }

        /// <summary>
        /// Set bigLogics updates field to False
        /// </summary>
        public bool SetBIGLogicsUpdateFalse()
        {
            // Resets the UPDATED flag on every BIGLOGICS row, pairing with GetUpdatedBIGLogics,
            // which selects rows where the flag is 1.
            bool Result = false;
            SqlConnection Conn = new SqlConnection();
            Conn.ConnectionString = _connectionString;
            SqlCommand Cmd = new SqlCommand();
            Cmd.Connection = Conn;
            Cmd.CommandType = CommandType.Text;
            try
            {
                Conn.Open();
                Cmd.CommandText = "UPDATE BIGLOGICS SET UPDATED = 0;";

                bool UpdateOk = false;
                short WriteAttempts = 0;
                // Up to three attempts, with a one-second pause after each failure. For example,
                // fail, fail, succeed costs about two seconds. The inner catch absorbs each
                // failure, so the outer catch and the log see only errors from Open or Close.
                while (UpdateOk == false && WriteAttempts < 3)
                {
                    try
                    {
                        Cmd.ExecuteNonQuery();
                        UpdateOk = true;
                    }
                    catch
                    {
                        WriteAttempts += 1;
                        System.Threading.Thread.Sleep(1000);
                    }
                }

                Conn.Close();
            }
            catch (Exception E)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SetBIGLogicsUpdateFalse", E.Message);
                Result = false;
            }
            finally
            {
                if (Conn != null && Conn.State != ConnectionState.Closed)
                    Conn.Close();
            }

            return Result;
        }

        /// <summary>
        /// Remove all BIGLogics set to deleted = 1 and all their relations (references, notifications, conditions, schedules, scenarios, calendars)
        /// </summary>
        public bool RemoveDeletedBIGLogics()
        {
            // Order matters. Every statement finds its targets through the subquery of BIGLOGICS
            // rows with DELETED = 1, so references elsewhere are cleared and child rows are
            // deleted first. The parent rows go last; deleting them earlier would make every later
            // subquery empty and leave the dependents behind.
            bool Result = false;
            SqlConnection Conn = new SqlConnection();
            Conn.ConnectionString = _connectionString;
            SqlCommand Cmd = new SqlCommand();
            Cmd.Connection = Conn;
            Cmd.CommandType = CommandType.Text;

            try
            {
                Conn.Open();

                bool UpdateOk = false;
                short WriteAttempts = 0;
                // The whole sequence is retried from its first statement, up to three times with a
                // one-second pause between attempts. There is no enclosing transaction, so
                // statements that completed before a failure stay applied. On a retry they match
                // the same soft-deleted IDs again and rewrite the same values.
                while (UpdateOk == false && WriteAttempts < 3)
                {
                    try
                    {
                        // Each referencing column gets its own "no logic" value: -1 here and for
                        // the DEVICES column, NULL for IDActivationLogic, and 0 for
                        // ADDRESSES.ID_ALARM. A new referencing table needs the value its own
                        // column expects.
                        Cmd.CommandText = "UPDATE ENVIRONMENT_CUSTOMERS SET ID_BIGLOGIC_PRECONDITIONING=-1 WHERE ID_BIGLOGIC_PRECONDITIONING IN (SELECT ID FROM BIGLOGICS WHERE DELETED = 1)";
                        Cmd.ExecuteNonQuery();

                        Cmd.CommandText = "UPDATE ENVIRONMENT_CUSTOMERS SET ID_BIGLOGIC_PRECONDITIONING_END=-1 WHERE ID_BIGLOGIC_PRECONDITIONING_END IN (SELECT ID FROM BIGLOGICS WHERE DELETED = 1)";
                        Cmd.ExecuteNonQuery();

                        Cmd.CommandText = "UPDATE DEVICES SET ID_BIGLOGIC_VALIDACCESS=-1 WHERE ID_BIGLOGIC_VALIDACCESS IN (SELECT ID FROM BIGLOGICS WHERE DELETED = 1)";
                        Cmd.ExecuteNonQuery();

                        // Logics that name a soft-deleted logic as their activation logic are
                        // detached. This must run before the final delete, while the referenced
                        // rows still match the subquery.
                        Cmd.CommandText = "UPDATE BIGLOGICS SET IDActivationLogic=NULL WHERE IDActivationLogic IN (SELECT ID FROM BIGLOGICS WHERE DELETED = 1)";
                        Cmd.ExecuteNonQuery();

                        Cmd.CommandText = "UPDATE ADDRESSES SET ID_ALARM=0 WHERE ID_ALARM IN (SELECT ID FROM BIGLOGICS WHERE DELETED = 1)";
                        Cmd.ExecuteNonQuery();

                        // ObjectID identifies a logic only together with one of these five
                        // ObjectKind values. Matching on the ID alone could remove relations of
                        // other object kinds that share the same number.
                        Cmd.CommandText = "DELETE FROM NOTIFICATION_RELATIONS WHERE ObjectID IN (SELECT ID FROM BIGLOGICS WHERE DELETED = 1) AND (ObjectKind=" + ((int)NotificationObjectKind.BIGLogicFalse).ToString() + " OR ObjectKind=" + ((int)NotificationObjectKind.BIGLogicTrue).ToString() + " OR ObjectKind=" + ((int)NotificationObjectKind.BIGLogicAlarmTrue).ToString() + " OR ObjectKind=" + ((int)NotificationObjectKind.BIGLogicAlarmFalse).ToString() + " OR ObjectKind=" + ((int)NotificationObjectKind.BIGLogicActivationTrue).ToString() + ")";
                        Cmd.ExecuteNonQuery();

                        // The condition, schedule, scenario and calendar rows are keyed by
                        // ID_BIGLOGIC, so they are removed before their parent rows.
                        Cmd.CommandText = "DELETE FROM BIGLOGIC_CONDITIONS WHERE ID_BIGLOGIC IN (SELECT ID FROM BIGLOGICS WHERE DELETED = 1)";
                        Cmd.ExecuteNonQuery();

                        Cmd.CommandText = "DELETE FROM BIGLOGIC_SCHEDULE WHERE ID_BIGLOGIC IN (SELECT ID FROM BIGLOGICS WHERE DELETED = 1)";
                        Cmd.ExecuteNonQuery();

                        Cmd.CommandText = "DELETE FROM BIGLOGIC_SCENARIO_TRUE WHERE ID_BIGLOGIC IN (SELECT ID FROM BIGLOGICS WHERE DELETED = 1)";
                        Cmd.ExecuteNonQuery();

                        Cmd.CommandText = "DELETE FROM BIGLOGIC_SCENARIO_FALSE WHERE ID_BIGLOGIC IN (SELECT ID FROM BIGLOGICS WHERE DELETED = 1)";
                        Cmd.ExecuteNonQuery();

                        Cmd.CommandText = "DELETE FROM BIGLOGICS_CALENDARS WHERE ID_BIGLOGIC IN (SELECT ID FROM BIGLOGICS WHERE DELETED = 1)";
                        Cmd.ExecuteNonQuery();

                        // The parent rows are removed last, once no statement above still needs
                        // them in its subquery.
                        Cmd.CommandText = "DELETE BIGLOGICS WHERE DELETED = 1;";
                        Cmd.ExecuteNonQuery();

                        UpdateOk = true;
                    }
                    catch
                    {
                        WriteAttempts += 1;
                        System.Threading.Thread.Sleep(1000);
                    }
                }

                Result = true;
                Conn.Close();
            }
            catch (Exception E)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "RemoveDeletedBIGLogics", E.Message);
                Result = false;
            }
            finally
            {
                if (Conn != null && Conn.State != ConnectionState.Closed)
                    Conn.Close();
            }

            return Result;
        }

        /// <summary>
        /// Genera la funzione per le condizioni di attivazione di BIGLogic
        /// </summary>
        public bool GenerateLogicRPN(BIGLogicDB BIGLogic, out string LogicFunction)
        {
            // Builds a postfix (RPN) expression for the logic. ALARM, ALERT and PRODUCTION_VALID
            // logics use their conditions, ACTIVATION logics use their weekly schedule, and any
            // other kind starts empty. Calendar tests and an optional timer wrapper are then
            // appended. On any exception the output is an empty string and the method returns
            // false.
            bool Result = false;
            string Functions = "";
            LogicFunction = "";
            Exception ExceptionObj = null;

            try
            {
                if (BIGLogic.Kind == BIGLogicKind.ALARM || BIGLogic.Kind == BIGLogicKind.ALERT || BIGLogic.Kind == BIGLogicKind.PRODUCTION_VALID)
                {
                    // When no conditions are returned, Functions stays empty, and only calendar
                    // and timer parts can follow.
                    if (GetBIGLogicConditionByIDLogic(BIGLogic.ID, out List<BIGLogicConditionDB> BIGLogicConditions))
                    {
                        string FunctionOR = string.Empty;
                        string FunctionAND = string.Empty;

                        int operatorORcnt = 0;
                        int operatorANDcnt = 0;


                        // Conditions are split into an OR group and an AND group. Each condition
                        // appends its tokens in postfix order: Operand1, then Operand2 unless its
                        // kind is DontCare, then the operator, then NOT if it is negated.
                        for (int i = 0; i < BIGLogicConditions.Count; i++)
                        {
                            if (BIGLogicConditions[i].Kind == BIGLogicConditionKind.OR)
                            {
                                // Nested conditions add their tokens but are not counted, so they
                                // add no joining OR below. For example, two non-nested OR
                                // conditions with RPN operators P and Q and operands A B and C
                                // give "A B P C Q", and the count is 2.
                                if (BIGLogicConditions[i].Operator != BIGLogicOperator.Nested)
                                    operatorORcnt++;

                                if (FunctionOR.Length > 0)
                                    FunctionOR += " ";

                                FunctionOR += BIGLogicConditions[i].Operand1;

                                if (BIGLogicConditions[i].Operand2Kind != BIGLogicOperandKind.DontCare)
                                    FunctionOR += " " + BIGLogicConditions[i].Operand2;

                                FunctionOR += " " + BIGLogicConditions[i].OperatorAsRPN;

                                if (BIGLogicConditions[i].Negate == true)
                                    FunctionOR += " NOT";
                            }
                            else if (BIGLogicConditions[i].Kind == BIGLogicConditionKind.AND)
                            {
                                // Mirrors the OR branch for the AND group, counting only
                                // non-nested conditions.
                                if (BIGLogicConditions[i].Operator != BIGLogicOperator.Nested)
                                    operatorANDcnt++;

                                if (FunctionAND.Length > 0)
                                    FunctionAND += " ";

                                FunctionAND += BIGLogicConditions[i].Operand1;

                                if (BIGLogicConditions[i].Operand2Kind != BIGLogicOperandKind.DontCare)
                                    FunctionAND += " " + BIGLogicConditions[i].Operand2;

                                FunctionAND += " " + BIGLogicConditions[i].OperatorAsRPN;

                                if (BIGLogicConditions[i].Negate == true)
                                    FunctionAND += " NOT";
                            }
                        }

                        // n counted conditions are joined by n-1 binary ORs. For the example above
                        // this gives "A B P C Q OR", and a single condition gets no OR.
                        // NegateResultOR adds a NOT over the whole group only when at least one
                        // condition was counted.
                        for (int i = 1; i < operatorORcnt; i++)
                            FunctionOR += " OR";
                        if (operatorORcnt > 0 && BIGLogic.NegateResultOR == true)
                            FunctionOR += " NOT";

                        // Same joining rule for the AND group. For example, three counted
                        // conditions get two trailing ANDs.
                        for (int i = 1; i < operatorANDcnt; i++)
                            FunctionAND += " AND";
                        if (operatorANDcnt > 0 && BIGLogic.NegateResultAND == true)
                            FunctionAND += " NOT";

                        // The OR group comes first and the AND group second. A final AND combines
                        // them only when both exist. For example, "x OR" plus "y AND" becomes "x
                        // OR y AND AND".
                        if (FunctionOR.Length > 0)
                            Functions += FunctionOR.Trim();
                        if (FunctionAND.Length > 0)
                        {
                            if (Functions.Length > 0)
                                Functions += " ";
                            Functions += FunctionAND.Trim();
                            if (FunctionOR.Length > 0)
                                Functions += " AND";
                        }
                    }
                }
                else if (BIGLogic.Kind == BIGLogicKind.ACTIVATION)
                {
                    // Each active weekday emits "TODAY <DAY> DATE= NOW <time> = AND ", which is a
                    // day test and a time test joined by AND, with a trailing space. Monday and
                    // Friday active give both chunks followed by one OR.
                    if (GetBIGLogicScheduleByIDLogic(BIGLogic.ID, out BIGLogicScheduleDB BIGLogicSchedule, out ExceptionObj))
                    {
                        int operatorCnt = 0;
                        if (BIGLogicSchedule.ActiveOnMonday == true)
                        {
                            Functions += "TODAY MONDAY DATE= NOW " + BIGLogicSchedule.MondayTime + " = AND ";
                            operatorCnt++;
                        }
                        if (BIGLogicSchedule.ActiveOnTuesday == true)
                        {
                            Functions += "TODAY TUESDAY DATE= NOW " + BIGLogicSchedule.TuesdayTime + " = AND ";
                            operatorCnt++;
                        }
                        if (BIGLogicSchedule.ActiveOnWednesday == true)
                        {
                            Functions += "TODAY WEDNESDAY DATE= NOW " + BIGLogicSchedule.WednesdayTime + " = AND ";
                            operatorCnt++;
                        }
                        if (BIGLogicSchedule.ActiveOnThursday == true)
                        {
                            Functions += "TODAY THURSDAY DATE= NOW " + BIGLogicSchedule.ThursdayTime + " = AND ";
                            operatorCnt++;
                        }
                        if (BIGLogicSchedule.ActiveOnFriday == true)
                        {
                            Functions += "TODAY FRIDAY DATE= NOW " + BIGLogicSchedule.FridayTime + " = AND ";
                            operatorCnt++;
                        }
                        if (BIGLogicSchedule.ActiveOnSaturday == true)
                        {
                            Functions += "TODAY SATURDAY DATE= NOW " + BIGLogicSchedule.SaturdayTime + " = AND ";
                            operatorCnt++;
                        }
                        if (BIGLogicSchedule.ActiveOnSunday == true)
                        {
                            Functions += "TODAY SUNDAY DATE= NOW " + BIGLogicSchedule.SundayTime + " = AND ";
                            operatorCnt++;
                        }

                        // Aggiunta di un OR tra i giorni attivi
                        for (int i = 1; i < operatorCnt; i++)
                        {
                            // The first OR needs no leading space because the last day chunk
                            // already ends with one. Later ORs carry their own space. For example,
                            // three active days end in "... AND OR OR".
                            if (i == 1)
                                Functions += "OR";
                            else
                                Functions += " OR";
                        }
                    }
                }

                // Rimozione spazi iniziale e finale della funzione
                Functions = Functions.Trim();

                // Aggiunta calendari
                if (GetCalendarIDsByIDBIGLogic(BIGLogic.ID, out List<int> BIGLogicCalendarsIDs))
                {
                    // aggiunta AND per condizione di attivazione se ha calendari associati
                    bool needAddAnd = (Functions.Length > 0 ? true : false);
                    // Each calendar ID adds "TODAY <id> CALENDAR", and n calendars are joined by
                    // n-1 ORs. If a function existed before, a final AND ties the calendar block
                    // to it. For example, function F with calendars 4 and 7 gives "F TODAY 4
                    // CALENDAR TODAY 7 CALENDAR OR AND".
                    for (int i = 0; i < BIGLogicCalendarsIDs.Count; i++)
                    {
                        Functions += " TODAY " + BIGLogicCalendarsIDs[i].ToString() + " CALENDAR";
                    }
                    for (int i = 0; i < BIGLogicCalendarsIDs.Count - 1; i++)
                    {
                        Functions += " OR";
                    }

                    if (needAddAnd)
                        Functions += " AND";
                }

                // With zero seconds the expression is used as is. Otherwise the expression F
                // appears twice. For example, 30 seconds gives "F 0 0 BREAK 30 1 TIMER F AND AND".
                if (BIGLogic.ConditionOccurredSeconds == 0)
                    LogicFunction = Functions.Trim();
                else
                    LogicFunction = Functions.Trim() + " 0 0 BREAK " + BIGLogic.ConditionOccurredSeconds.ToString() + " 1 TIMER " + Functions.Trim() + " AND AND";

                Result = true;
            }
            catch (Exception E)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GenerateLogicRPN, exception: ", E.Message);
                // The output is reset so that a partly built expression never reaches the caller.
                LogicFunction = "";
                Result = false;
            }

            return Result;
        }

        /// <summary>
        /// Return BIGLogics filtered by Where clause, with their notification IDs
        /// </summary>
        public bool GetBIGLogicsByWhereClause(string Where, out List<BIGLogicDB> BIGLogics, out Exception ExceptionObj)
        {
            // Returns true only when at least one logic was read, and it passes any exception back
            // through ExceptionObj. Reading can also write: logics missing a function get one
            // generated and saved, and notification ID strings are filled through extra scalar
            // queries on the same connection.
            bool Result = false;
            SqlConnection Conn = new SqlConnection();
            SqlCommand Cmd;
            SqlDataReader Reader = null;

            ExceptionObj = null;
            Conn.ConnectionString = _connectionString;
            Cmd = new SqlCommand();
            Cmd.Connection = Conn;
            Cmd.CommandType = CommandType.Text;
            BIGLogics = new List<BIGLogicDB>();

            try
            {
                Conn.Open();

                // Callers pass a bare predicate, and "WHERE " is added only when it is non-empty.
                // The query joins BIGLOGIC_GROUPS, which also has an ID column, so predicates
                // should qualify columns with BIGLOGICS., as the wrappers do.
                if (!string.IsNullOrEmpty(Where))
                {
                    Where = "WHERE " + Where;
                }

                // The LEFT JOIN keeps logics that have no group, with GroupName and
                // GroupDescription null for them. Results list active logics first, then sort by
                // description.
                Cmd.CommandText = @"
                    SELECT 
                        BIGLOGICS.*, 
                        BIGLOGIC_GROUPS.Name AS GroupName, 
                        BIGLOGIC_GROUPS.[Description] AS GroupDescription 
                    FROM BIGLOGICS 
                        LEFT JOIN BIGLOGIC_GROUPS ON BIGLOGIC_GROUPS.ID = BIGLOGICS.GroupID 
                    " + Where + @"
                    ORDER BY 
                        BIGLOGICS.ACTIVE DESC, 
                        BIGLOGICS.[DESCRIPTION];";

                Reader = Cmd.ExecuteReader();

                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        BIGLogicDB BIGLogic = LogicData(ref Reader);
                        BIGLogics.Add(BIGLogic);
                    }

                    Result = true;
                }
                else
                {
                    Result = false;
                }

                // The reader is closed before Cmd is reused for scalar queries, because by default
                // a SqlConnection allows only one open reader at a time.
                Reader.Close();

                if (BIGLogics.Count > 0)
                {
                    for (int i = 0; i < BIGLogics.Count; i++)
                    {
                        // VARIABLE and TEMPORARY logics are skipped. Any other logic with an empty
                        // function gets one generated and saved with SaveChanges("System"), so the
                        // next read finds it already set.
                        if (BIGLogics[i].Kind != BIGLogicKind.VARIABLE &&
                            BIGLogics[i].Kind != BIGLogicKind.TEMPORARY &&
                            BIGLogics[i].LogicFunction == "")
                        {
                            BIGLogicDB BIGLogicTemp = BIGLogics[i];
                            GenerateLogicRPN(BIGLogicTemp, out string NewLogicRPN);
                            BIGLogicTemp.LogicFunction = NewLogicRPN;
                            BIGLogicTemp.SaveChanges("System");
                            BIGLogics[i] = BIGLogicTemp;
                        }

                        NotificationObjectKind ObjectKindTrue = NotificationObjectKind.None;
                        NotificationObjectKind ObjectKindFalse = NotificationObjectKind.None;

                        // Chooses the notification kinds to look up. ALARM uses the alarm pair,
                        // ALERT and PRODUCTION_VALID share the plain pair, and ACTIVATION has only
                        // a true kind. Other kinds stay None and trigger no query.
                        switch (BIGLogics[i].Kind)
                        {
                            case BIGLogicKind.ALARM:
                                ObjectKindTrue = NotificationObjectKind.BIGLogicAlarmTrue;
                                ObjectKindFalse = NotificationObjectKind.BIGLogicAlarmFalse;
                                break;
                            case BIGLogicKind.ALERT:
                            case BIGLogicKind.PRODUCTION_VALID:
                                ObjectKindTrue = NotificationObjectKind.BIGLogicTrue;
                                ObjectKindFalse = NotificationObjectKind.BIGLogicFalse;
                                break;
                            case BIGLogicKind.ACTIVATION:
                                ObjectKindTrue = NotificationObjectKind.BIGLogicActivationTrue;
                                break;
                        }

                        if (ObjectKindTrue != NotificationObjectKind.None)
                        {
                            // FOR XML PATH('') concatenates each matching notification ID followed
                            // by '|'. For example, IDs 3 and 8 give "3|8|". ISNULL turns no
                            // matches into an empty string rather than DBNull.
                            Cmd.CommandText = $@"
                                SELECT 
                                    CONVERT(varchar(max), ISNULL((
                                        SELECT 
                                            CONVERT(varchar(10), [ID_Notification]) + '|' 
                                        FROM [NOTIFICATION_RELATIONS] 
                                        WHERE 
                                            [ObjectKind] = {(int)ObjectKindTrue} AND 
                                            [ObjectID] = {BIGLogics[i].ID} FOR XML PATH ('')
                                    ), '')) AS IDsNotificationTrue";

                            BIGLogics[i].NotificationIDsTrue = Cmd.ExecuteScalar().ToString();
                        }
                        if (ObjectKindFalse != NotificationObjectKind.None)
                        {
                            // Same query for the false kind. ExecuteScalar reads the first column
                            // whatever its alias, so the result lands in NotificationIDsFalse.
                            Cmd.CommandText = $@"
                                SELECT 
                                    CONVERT(varchar(max), ISNULL((
                                        SELECT CONVERT(varchar(10), [ID_Notification]) + '|' 
                                        FROM [NOTIFICATION_RELATIONS] 
                                        WHERE 
                                            [ObjectKind] = {(int)ObjectKindFalse} AND 
                                            [ObjectID] = {BIGLogics[i].ID} FOR XML PATH ('')
                                    ), '')) AS IDsNotificationTrue";

                            BIGLogics[i].NotificationIDsFalse = Cmd.ExecuteScalar().ToString();
                        }
                    }
                }

                Conn.Close();
            }
            catch (Exception E)
            {
                // Returned to the caller as well as logged, so wrappers that pass the out
                // parameter on can report the cause.
                ExceptionObj = E;
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetBIGLogicsByWhereClause WHERE='" + Where + "', exception: ", E.Message);
                Result = false;
            }
            finally
            {
                if (Reader != null && Reader.IsClosed == false)
                    Reader.Close();
                if (Conn != null && Conn.State != ConnectionState.Closed)
                    Conn.Close();
            }

            return Result;
        }

        /// <summary>
        /// Return actives BIGLogics
        /// </summary>
        public bool GetActiveBIGLogics(out List<BIGLogicDB> BIGLogics)
        {
            Exception E = null;

            // Active and not soft-deleted, with qualified column names because the underlying
            // query joins the group table.
            return GetBIGLogicsByWhereClause("BIGLOGICS.ACTIVE = 1 AND BIGLOGICS.DELETED = 0", out BIGLogics, out E);
        }

        /// <summary>
        /// Return the not deleted BIGLogics
        /// </summary>
        public bool GetDefinedBIGLogics(out List<BIGLogicDB> BIGLogics)
        {
            Exception E = null;

            // Every logic that is not soft-deleted, active or not.
            return GetBIGLogicsByWhereClause("BIGLOGICS.DELETED = 0", out BIGLogics, out E);
        }

        /// <summary>
        /// Return BIGLogics with field updated=True
        /// </summary>
        public bool GetUpdatedBIGLogics(out List<BIGLogicDB> BIGLogics)
        {
            Exception E = null;

            // Flagged logics, whatever their ACTIVE or DELETED state.
            return GetBIGLogicsByWhereClause("BIGLOGICS.UPDATED = 1", out BIGLogics, out E);
        }

        /// <summary>
        /// Return BIGLogic given ID
        /// </summary>
        public bool GetBIGLogicByID(int ID, out BIGLogicDB BigLogic, out Exception ExceptionObj)
        {
            List<BIGLogicDB> BigLogics;

            // A true result guarantees at least one row, so index 0 exists. On false, BigLogic is
            // null and ExceptionObj tells a failure apart from a missing ID.
            bool Result = GetBIGLogicsByWhereClause("BIGLOGICS.ID=" + ID.ToString(), out BigLogics, out ExceptionObj);
            if (Result)
            {
                BigLogic = BigLogics[0];
                return Result;
            }
            else
            {
                BigLogic = null;
                return Result;
            }
        }

        /// <summary>
        /// Return BIGLogic given the ID of one of its log entries
        /// </summary>
        public bool GetBIGLogicByIDBIGLogicLog(int IDBIGLogicLog, out BIGLogicDB BigLogic)
        {
            List<BIGLogicDB> BigLogics;
            Exception ExceptionObj = null;

            // The subquery maps a log entry to its logic. An unknown log ID makes the subquery
            // NULL, which matches no row and returns false.
            bool Result = GetBIGLogicsByWhereClause("BIGLOGICS.ID=(SELECT ID_BIGLOGIC FROM BIGLOGICS_LOG WHERE ID=" + IDBIGLogicLog.ToString() + ")", out BigLogics, out ExceptionObj);
            if (Result)
            {
                BigLogic = BigLogics[0];
                return Result;
            }
            else
            {
                BigLogic = null;
                return Result;
            }
        }

        /// <summary>
        /// Return BIGLogics groups filtered by Where clause
        /// </summary>
        public bool GetBIGLogicGroupsByWhereClause(string Where, out List<BIGLogicGroupDB> BIGLogicGroups)
        {
            // Same pattern as the custom-logic lookup: the predicate is pasted verbatim, the list
            // is non-null on every path, and true means at least one row.
            bool Result = false;
            SqlConnection Conn = new SqlConnection();
            SqlCommand Cmd;
            SqlDataReader Reader = null;

            Conn.ConnectionString = _connectionString;
            Cmd = new SqlCommand();
            Cmd.Connection = Conn;
            Cmd.CommandType = CommandType.Text;
            BIGLogicGroups = new List<BIGLogicGroupDB>();

            try
            {
                Conn.Open();
                if (Where != null && Where.Length > 0)
                    Cmd.CommandText = "SELECT * FROM BIGLOGIC_GROUPS WHERE " + Where + ";";
                else
                    Cmd.CommandText = "SELECT * FROM BIGLOGIC_GROUPS;";

                Reader = Cmd.ExecuteReader();

                if (Reader.HasRows)
                {
                    while (Reader.Read())
                        BIGLogicGroups.Add(LogicGroupData(ref Reader));
                    Result = true;
                }
                else
                {
                    Result = false;
                }

                Reader.Close();
                Conn.Close();
            }
            catch (Exception E)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetBIGLogicGroupsByWhereClause WHERE='" + Where + "', exception: ", E.Message);
                Result = false;
            }
            finally
            {
                if (Reader != null && Reader.IsClosed == false)
                    Reader.Close();
                if (Conn != null && Conn.State != ConnectionState.Closed)
                    Conn.Close();
            }

            return Result;
        }

        /// <summary>
        /// Return BIGLogic groups given ID
        /// </summary>
        public bool GetBIGLogicGroupByID(int ID, out BIGLogicGroupDB BigLogicGroup)
        {
            List<BIGLogicGroupDB> BigLogicGroups;

            // ID needs no qualifier here because the query reads only BIGLOGIC_GROUPS.
            bool Result = GetBIGLogicGroupsByWhereClause("ID=" + ID.ToString(), out BigLogicGroups);
            if (Result)
            {
                BigLogicGroup = BigLogicGroups[0];
                return Result;
            }
            else
            {
                BigLogicGroup = null;
                return Result;
            }
        }

        /// <summary>
        /// Return list od BIG Scenarios false filtered by query
        /// </summary>
        public bool GetBIGLogicScenarioFalseByQuery(string Query, out List<BIGLogicScenarioFalseDB> ScenarioFalse)
        {
            // Runs a complete caller-supplied query. The mapper reads the joined columns that the
            // ByIDLogic and ByIDScenario wrappers select, including the SCENARIO_NAME,
            // SCENARIO_DESCRIPTION and LOGIC_DESCRIPTION aliases. Returns true only when rows
            // exist.
            bool Result = false;
            ScenarioFalse = new List<BIGLogicScenarioFalseDB>();

            SqlConnection Conn = new SqlConnection();
            SqlDataReader Reader = null;
            try
            {
                Conn.ConnectionString = _connectionString;
                SqlCommand Cmd = new SqlCommand();
                Cmd.Connection = Conn;
                Cmd.CommandType = CommandType.Text;
                Conn.Open();
                Cmd.CommandText = Query;

                Reader = Cmd.ExecuteReader();

                if (Reader.HasRows == false)
                {
                    Result = false;
                }
                else
                {
                    ScenarioFalse.Clear();
                    while (Reader.Read())
                        ScenarioFalse.Add(LogicScenarioFalseData(ref Reader));
                    Result = true;
                }

                Reader.Close();
                Conn.Close();
            }
            catch (Exception E)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetBIGLogicScenarioFalseByQuery", E.Message);
                Result = false;
            }
            finally
            {
                if (Reader != null)
                    Reader.Close();
                if (Conn != null && Conn.State != ConnectionState.Closed)
                    Conn.Close();
            }

            return Result;
        }

        /// <summary>
        /// Return list od BIG logic scenarios false filtered by logic ID
        /// </summary>
        public bool GetBIGLogicScenarioFalseByIDLogic(int LogicID, out List<BIGLogicScenarioFalseDB> ScenarioFalse)
        {
            // The INNER JOINs drop scenario links whose scenario or logic row no longer exists.
            // Only complete links are returned.
            string Query = "SELECT BIGLOGIC_SCENARIO_FALSE.*, SCENARIOS.NAME AS SCENARIO_NAME, " +
                "SCENARIOS.DESCRIPTION AS SCENARIO_DESCRIPTION, BIGLOGICS.DESCRIPTION AS LOGIC_DESCRIPTION " +
                "FROM BIGLOGIC_SCENARIO_FALSE INNER JOIN SCENARIOS ON SCENARIOS.ID=BIGLOGIC_SCENARIO_FALSE.ID_SCENARIO " +
                "INNER JOIN BIGLOGICS ON BIGLOGICS.ID=BIGLOGIC_SCENARIO_FALSE.ID_BIGLOGIC " +
                "WHERE ID_BIGLOGIC = " + LogicID.ToString();
            return GetBIGLogicScenarioFalseByQuery(Query, out ScenarioFalse);
        }

        /// <summary>
        /// Return list od BIG logic scenarios false filtered by Scenario ID
        /// </summary>
        public bool GetBIGLogicScenarioFalseByIDScenario(int ScenarioID, out List<BIGLogicScenarioFalseDB> ScenarioFalse)
        {
            // Same joined query as above, filtered by scenario instead of by logic.
            string Query = "SELECT BIGLOGIC_SCENARIO_FALSE.*, SCENARIOS.NAME AS SCENARIO_NAME, " +
                "SCENARIOS.DESCRIPTION AS SCENARIO_DESCRIPTION, BIGLOGICS.DESCRIPTION AS LOGIC_DESCRIPTION " +
                "FROM BIGLOGIC_SCENARIO_FALSE INNER JOIN SCENARIOS ON SCENARIOS.ID=BIGLOGIC_SCENARIO_FALSE.ID_SCENARIO " +
                "INNER JOIN BIGLOGICS ON BIGLOGICS.ID=BIGLOGIC_SCENARIO_FALSE.ID_BIGLOGIC " +
                "WHERE ID_SCENARIO = " + ScenarioID.ToString();
            return GetBIGLogicScenarioFalseByQuery(Query, out ScenarioFalse);
        }

        /// <summary>
        /// Return list od BIG logic scenarios true filtered by query
        /// </summary>
        public bool GetBIGLogicScenarioTrueByQuery(string Query, out List<BIGLogicScenarioTrueDB> ScenarioTrue)
        {
            // Counterpart of the scenario-false query for the true links. It uses the same
            // contract: a full query, alias columns for the mapper, a list that is never null, and
            // true only when rows exist.
            bool Result = false;
            ScenarioTrue = new List<BIGLogicScenarioTrueDB>();

            SqlConnection Conn = new SqlConnection();
            SqlDataReader Reader = null;
            try
            {
                Conn.ConnectionString = _connectionString;
                SqlCommand Cmd = new SqlCommand();
                Cmd.Connection = Conn;
                Cmd.CommandType = CommandType.Text;
                Conn.Open();
                Cmd.CommandText = Query;

                Reader = Cmd.ExecuteReader();

                if (Reader.HasRows == false)
                {
                    Result = false;
                }
                else
                {
                    ScenarioTrue.Clear();
                    while (Reader.Read())
                        ScenarioTrue.Add(LogicScenarioTrueData(ref Reader));
                    Result = true;
                }

                Reader.Close();
                Conn.Close();
            }
            catch (Exception E)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetBIGLogicScenarioTrueByQuery", E.Message);
                Result = false;
            }
            finally
            {
                if (Reader != null)
                    Reader.Close();
                if (Conn != null && Conn.State != ConnectionState.Closed)
                    Conn.Close();
            }

            return Result;
        }

        /// <summary>
        /// Return list od BIG logic scenarios true filtered by logic ID
        /// </summary>
        public bool GetBIGLogicScenarioTrueByIDLogic(int LogicID, out List<BIGLogicScenarioTrueDB> ScenarioTrue)
        {
            // Same join shape as the false-scenario query, over BIGLOGIC_SCENARIO_TRUE. It is the
            // table that RemoveDeletedBIGLogics clears for soft-deleted logics.
            string Query = "SELECT BIGLOGIC_SCENARIO_TRUE.*, SCENARIOS.NAME AS SCENARIO_NAME, " +
                "SCENARIOS.DESCRIPTION AS SCENARIO_DESCRIPTION, BIGLOGICS.DESCRIPTION AS LOGIC_DESCRIPTION " +
                "FROM BIGLOGIC_SCENARIO_TRUE INNER JOIN SCENARIOS ON SCENARIOS.ID=BIGLOGIC_SCENARIO_TRUE.ID_SCENARIO " +
                "INNER JOIN BIGLOGICS ON BIGLOGICS.ID=BIGLOGIC_SCENARIO_TRUE.ID_BIGLOGIC " +
                "WHERE ID_BIGLOGIC = " + LogicID.ToString();
            return GetBIGLogicScenarioTrueByQuery(Query, out ScenarioTrue);
        }

        #endregion
    }
}
