/*
 * Reads logic records, time slots, MAC groups, emergency lamps and emergency lamp groups from SQL
 * Server and turns each row into a model object through a constructor that takes the data reader
 * by ref. Each reader method opens its own connection from _connectionString and runs a text query
 * built by string concatenation. In the finally block it closes the reader and, except where a
 * using block owns the connection, the connection too. The by-ID and by-kind methods add a filter
 * fragment to a shared where-clause reader and take the first element of the list it returns.
 * Several queries first count related rows with LEFT OUTER JOIN and GROUP BY. Then, only for
 * records whose count is above zero, a second scalar query on the same connection fills a
 * pipe-terminated ID string. Every exception is caught and, when _bigLogger is set, logged, and
 * the method returns false; some methods also hand the exception back through an out parameter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIGDB = BIG.Database;
using BIGStatic = BIG.Static;
using BIGShared = BIG.Shared;
using BIG.Shared.Classes;
using BIG.Database.Classes.Web;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Loads the logic whose ID is idLogic, together with four counts: true and false
        /// notification relations, and true and false scenario links. It then fills an ID string
        /// for each count that is above zero. Four nested selects T1 to T4 each add one COUNT
        /// column through a LEFT OUTER JOIN, grouping by every column already selected. A logic
        /// with no related rows therefore still comes back with a count of 0 and is not dropped.
        /// Returns true only when the main query returns a row.
        /// </summary>
        public bool WWW_GetGenericLogicByID(int idLogic, out BIGLogic logic, out Exception ExceptionObj)
        {
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader dr = null;
            // Both out values are set before the try, so callers get a usable result even on an
            // exception. If no row matches, the count checks below read the default BIGLogic.
            ExceptionObj = null;
            logic = new BIGLogic();

            try
            {
                cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                // One connection serves the main reader and each of the follow-up scalar queries
                // in turn.
                conn.Open();
                // Cerco il Logic richiesto
                cmd.CommandText =
                                    "SELECT T4.*,  COUNT([BIGLOGIC_SCENARIO_FALSE].ID_BIGLOGIC) AS ScenarioFalseCount " +
                                    "FROM (SELECT T3.*, COUNT([BIGLOGIC_SCENARIO_TRUE].ID_BIGLOGIC) AS ScenarioTrueCount " +
                                        "FROM (SELECT T2.*, COUNT([NOTIFICATION_RELATIONS].ObjectID) AS NotificationFalseCount " +
                                            "FROM (SELECT T1.*, COUNT([NOTIFICATION_RELATIONS].ObjectID) AS NotificationTrueCount " +
                                                "FROM (SELECT [BIGLOGICS].ID, [BIGLOGICS].DESCRIPTION AS Name, [BIGLOGICS].Kind AS LogicKind, " +
                                                " [IDActivationLogic],  [BIGLOGICS].GroupId, " +
                                                "ISNULL([BIGLOGIC_GROUPS].Name, '') AS GroupName, [BIGLOGICS].Active, [BIGLOGICS].NotificationKind, [BIGLOGICS].Log, ISNULL(ID_TYPEALARM, '') AS IDTypeAlarm, ISNULL([TYPE_ALARM].DESCRIPTION, '') AS NameTypeAlarm, " +
                                                "CAST(ISNULL(TrueCommands, '') AS NVARCHAR(MAX)) AS TrueCommands, CAST(ISNULL(FalseCommands, '') AS NVARCHAR(MAX)) AS FalseCommands, " +
                                                "ISNULL(RESET_COMMANDS, '') AS ResetCommands, ISNULL(VIEW_COMMANDS,'') AS ViewCommands " +
                                                "FROM BIGLOGICS " +
                                                "LEFT OUTER JOIN [BIGLOGIC_GROUPS] " +
                                                    "ON [BIGLOGICS].GroupID = [BIGLOGIC_GROUPS].ID " +
                                                "LEFT OUTER JOIN [TYPE_ALARM] " +
                                                    "ON [BIGLOGICS].ID_TYPEALARM = [TYPE_ALARM].ID " +
                                                "wHERE [BIGLOGICS].Kind = " + ((int)BIGLogicKind.Time).ToString() + " OR [BIGLOGICS].Kind = " + ((int)BIGLogicKind.Weather).ToString() + " OR [BIGLOGICS].Kind = " + ((int)BIGLogicKind.Safety).ToString() + " AND [BIGLOGICS].ID = " + idLogic.ToString() + " " +
                                             ") AS T1 " +
                                        "LEFT OUTER JOIN [NOTIFICATION_RELATIONS] " +
                                        "ON T1.ID = [NOTIFICATION_RELATIONS].ObjectID " +
                                            "AND [NOTIFICATION_RELATIONS].ObjectKind = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.LogicTrue).ToString() + " " +
                                        "GROUP BY T1.ID, T1.Name, T1.LogicKind, T1.GroupId, T1.IDActivationLogic, T1.GroupName, T1.Active, T1.NotificationKind, T1.Log, T1.IDTypeAlarm, " +
                                            "T1.NameTypeAlarm, T1.TrueCommands, T1.FalseCommands, T1.ResetCommands, T1.ViewCommands " +
                                       ") AS T2 " +
                            "LEFT OUTER JOIN [NOTIFICATION_RELATIONS] " +
                            "ON T2.ID = [NOTIFICATION_RELATIONS].ObjectID " +
                                "AND [NOTIFICATION_RELATIONS].ObjectKind = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.LogicFalse).ToString() + " " +
                            "GROUP BY T2.ID, T2.Name, T2.LogicKind, T2.GroupId, T2.IDActivationLogic, T2.GroupName, T2.Active, T2.NotificationKind, T2.Log, T2.IDTypeAlarm, T2.NameTypeAlarm, " +
                                "T2.NotificationTrueCount, T2.TrueCommands, T2.FalseCommands, T2.ResetCommands, T2.ViewCommands " +
                        ") AS T3 " +
                        "LEFT OUTER JOIN [BIGLOGIC_SCENARIO_TRUE] " +
                        "ON T3.ID = [BIGLOGIC_SCENARIO_TRUE].ID_BIGLOGIC " +
                        "GROUP BY T3.ID, T3.Name, T3.LogicKind, T3.GroupId, T3.IDActivationLogic, T3.GroupName, T3.Active, T3.NotificationKind, T3.Log, T3.IDTypeAlarm, " +
                            "T3.NameTypeAlarm, T3.NotificationTrueCount, T3.NotificationFalseCount, T3.TrueCommands, T3.FalseCommands, T3.ResetCommands, T3.ViewCommands " +
                    ") AS T4 " +
                    "LEFT OUTER JOIN [BIGLOGIC_SCENARIO_FALSE] " +
                    "ON T4.ID = [BIGLOGIC_SCENARIO_FALSE].ID_BIGLOGIC " +
                    "WHERE T4.ID = " + idLogic.ToString() + " " +
                    "GROUP BY T4.ID, T4.Name, T4.LogicKind, T4.GroupId, T4.IDActivationLogic, T4.GroupName, T4.Active, T4.NotificationKind, T4.Log, T4.IDTypeAlarm, " +
                        "T4.NameTypeAlarm, T4.NotificationTrueCount, T4.NotificationFalseCount, T4.TrueCommands, T4.FalseCommands, T4.ResetCommands, T4.ViewCommands, " +
                        "T4.ScenarioTrueCount " +
                    "ORDER BY LogicKind DESC";

                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    // If more than one row came back, each row replaces logic, so the last row
                    // read wins. The ORDER BY LogicKind DESC on the query decides which row that
                    // is.
                    while (dr.Read())
                    {
                        logic = new BIGLogic(ref dr);
                    }
                    ret = true;
                }
                else
                {
                    ret = false;
                }

                // The reader has to be closed before ExecuteScalar reuses this connection.
                // Otherwise the command fails while a reader is still open on it, unless multiple
                // active result sets are enabled.
                dr.Close();

                // The count check avoids a round trip when there is nothing to fetch. FOR XML
                // PATH('') joins each ID followed by '|'. For example, notifications 4 and 9 give
                // "4|9|", and ISNULL turns no match into an empty string.
                if (logic.NotificationTrueCount > 0)
                {
                    //Prelevo gli ID delle notifiche di vero e li metto nel dictionary
                    cmd.CommandText = ("SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_Notification]) + '|' FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind] = "
                                                            + ((int)global::BIG.Static.Enum.NotificationObjectKind.LogicTrue).ToString() + " AND [ObjectID]=" + logic.ID.ToString() + " FOR XML PATH ('')), '')) AS NotificationTrueIDs");
                    logic.NotificationTrueIDs = (cmd.ExecuteScalar()).ToString();
                }

                // Same concatenation as above, over the relations of kind LogicFalse.
                if (logic.NotificationFalseCount > 0)
                {
                    //Prelevo gli ID delle notifiche di falso e li metto nel dictionary
                    cmd.CommandText = ("SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_Notification]) + '|' FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind] = "
                                                            + ((int)global::BIG.Static.Enum.NotificationObjectKind.LogicFalse).ToString() + " AND [ObjectID]=" + logic.ID.ToString() + " FOR XML PATH ('')), '')) AS NotificationFalseIDs");
                    logic.NotificationFalseIDs = (cmd.ExecuteScalar()).ToString();
                }

                // Scenario IDs come from BIGLOGIC_SCENARIO_TRUE, keyed by ID_BIGLOGIC instead of
                // ObjectID and ObjectKind.
                if (logic.ScenarioTrueCount > 0)
                {
                    //Prelevo gli ID degli  scenari di vero e li metto nel dictionary
                    cmd.CommandText = ("SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_SCENARIO]) + '|' FROM [BIGLOGIC_SCENARIO_TRUE] WHERE [ID_BIGLOGIC]=" + logic.ID.ToString() + " FOR XML PATH ('')), '')) AS ScenarioTrueIDs");
                    logic.ScenarioTrueIDs = (cmd.ExecuteScalar()).ToString();
                }

                // Same as the true scenarios, using the BIGLOGIC_SCENARIO_FALSE table.
                if (logic.ScenarioFalseCount > 0)
                {
                    //Prelevo gli ID degli  scenari di falso e li metto nel dictionary
                    cmd.CommandText = ("SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_SCENARIO]) + '|' FROM [BIGLOGIC_SCENARIO_FALSE] WHERE [ID_BIGLOGIC]=" + logic.ID.ToString() + " FOR XML PATH ('')), '')) AS ScenarioFalseIDs");
                    logic.ScenarioFalseIDs = (cmd.ExecuteScalar()).ToString();
                }

                conn.Close();
            }
            catch (Exception ex)
            {
                // On failure logic may already hold the row and some of the ID strings, so callers
                // should check the return value before using it.
                ExceptionObj = ex;
                if (_bigLogger != null) { _bigLogger.Log(99, GetType().Name, "WWW_GetGenericLogicByID" + ", exception: ", ex.Message); }
                ret = false;
            }
            finally
            {
                //Chiudo il datareader
                if (dr != null && !dr.IsClosed)
                    dr.Close();

                // Runs on success and on failure alike, so the connection is never left open when
                // the method returns.
                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }
            // Once the main row is found, true is returned only if all follow-up scalar queries
            // also succeed; any exception turns it into false.
            return ret;
        }


        /// <summary>
        /// Prende la lista di condizioni del Logic dal database
        /// </summary>
        public bool WWW_GetLogicCondition(int idLogic, out List<BIGLogicCondition> logicConditionList)
        {
            // Returns false both when the logic has no condition rows and when an exception
            // occurs. There is no exception out parameter, so callers cannot tell these cases
            // apart; in both, the list is empty or holds whatever was read.
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader dr = null;
            logicConditionList = new List<BIGLogicCondition>();

            try
            {
                if (logicConditionList != null)
                    logicConditionList.Clear();

                cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                // Each row of BIGLOGIC_CONDITIONS for this logic becomes one BIGLogicCondition, in
                // the order the server returns them.
                cmd.CommandText = "SELECT * FROM [BIGLOGIC_CONDITIONS] WHERE [ID_BIGLogic] = " + idLogic.ToString();

                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        logicConditionList.Add(new BIGLogicCondition(ref dr));
                    }
                    ret = true;
                }
                else
                {
                    ret = false;
                }

                dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                // The exception is only logged here, not passed back to the caller.
                if (_bigLogger != null) { _bigLogger.Log(99, GetType().Name, "WWW_GetLogicCondition" + ", exception: ", ex.Message); }
                ret = false;
            }
            finally
            {
                //Chiudo il datareader
                if (dr != null && !dr.IsClosed)
                    dr.Close();

                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }
            return ret;
        }


        /// <summary>
        ///     Query per ottenere la lista delle TimeSlot col kind richiesto
        /// </summary>
        public bool WWW_GetTimeSlotByKind(int Kind, out List<BIGTimeSlot> ListTimeSlots, out Exception Exception)
        {
            // The fragment starts with a space and AND because WWW_GetTimeSlotByWhereClause
            // appends it after its own WHERE condition.
            return WWW_GetTimeSlotByWhereClause(" AND TIME_SLOTS.KIND = " + Kind.ToString(), out ListTimeSlots, out Exception);
        }

        /// <summary>
        ///     Query per ottenere la timeslot col id richiesto
        /// </summary>
        public bool WWW_GetTimeSlotByID(int IDTimeslot, out BIGTimeSlot TimeSlot, out Exception Exception)
        {
            List<BIGTimeSlot> ListTimeSlots = null;
            // ListTimeSlots is created before the try inside the where-clause reader, so it is
            // never null here and Count is always available.
            bool ret = WWW_GetTimeSlotByWhereClause(" AND TIME_SLOTS.ID = " + IDTimeslot.ToString(), out ListTimeSlots, out Exception);
            // TimeSlot is null when no row matched or the query failed. If several rows matched,
            // the first one returned by the server is used.
            TimeSlot = ListTimeSlots.Count > 0 ? ListTimeSlots[0] : null;
            return ret; // ritorniamo il risulato dell'esecuzione della query.
        }

        /// <summary>
        /// Reads TIME_SLOTS rows matching Where, which must be empty or start with " AND", and
        /// resolves their child slots. Rows of kind I_TIMESLOT get up to eight BIGTimeSlot1
        /// entries. Rows of kind _24_TIMESLOT get one BIGTimeSlot24. Rows of any other kind are
        /// added with no children. Returns true only when at least one row was read.
        /// </summary>
        public bool WWW_GetTimeSlotByWhereClause(string Where, out List<BIGTimeSlot> ListTimeSlots, out Exception Exception)
        {
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader dr = null;
            BIGTimeSlot Timeslot;

            Exception = null;
            // The list is assigned before the try, so callers always receive a non-null list, even
            // when the connection fails.
            ListTimeSlots = new List<BIGTimeSlot>();
            
            try
            {
                ListTimeSlots.Clear();

                SqlCommand cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                // The row with ID 1 is always excluded, whatever Where contains.
                cmd.CommandText = "SELECT TIME_SLOTS.* \r\n" +
                                        "FROM TIME_SLOTS\r\n" +
                                        "WHERE TIME_SLOTS.ID != 1 " + Where;
         

                dr = cmd.ExecuteReader();
                //prendo tutti i valori, li aggiungo alla lista

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        Timeslot = new BIGTimeSlot(ref dr);

                        if (Timeslot.Kind == TimeSlotKind.I_TIMESLOT)
                        {
                            //metto in ListTimeSlot(1-8) gli ID delle 1_timeslots
                            // mi aggiungo in Timeslot.ListTimeslot1 tutti i bigtimeslots1 che ho.
                            for (int i = 1; i <= 8; i++)
                            {
                                if (!DBNull.Value.Equals(dr["ID_1TIMESLOT_" + i.ToString()]) && Convert.ToString(dr["ID_1TIMESLOT_" + i.ToString()]) != "")
                                {
                                    BIGTimeSlot1 TimeSlot1;
                                    // The child lookup opens a separate connection, so it can run
                                    // while dr is still open on conn. A child whose lookup returns
                                    // false is skipped without error.
                                    if (WWW_GetTimeSlot1ByID(Convert.ToInt32(dr["ID_1TIMESLOT_" + i.ToString()]), out TimeSlot1))
                                    {
                                        Timeslot.ListTimeSlot1.Add(TimeSlot1);
                                    }
                                }
                            }

                        }
                        else if (Timeslot.Kind == TimeSlotKind._24_TIMESLOT)
                        {
                            //metto in ListTimeSlot(1) gli ID delle 24_TIMESLOT
                            BIGTimeSlot24 TimeSlot24;

                            // A NULL ID_24TIMESLOT makes Convert.ToInt32 throw, which sends the
                            // whole call to the catch block. If the lookup returns false,
                            // TimeSlot24 keeps whatever the BIGTimeSlot constructor gave it.
                            if (WWW_GetTimeSlot24ByID(Convert.ToInt32(dr["ID_24TIMESLOT"]), out TimeSlot24))
                            {
                                Timeslot.TimeSlot24 = TimeSlot24;
                            }
                           
                        }

                        // aggiungo il timeslot alla lista
                        ListTimeSlots.Add(Timeslot);
                    }
                    // Set only inside the HasRows branch, so a query with no rows returns false
                    // with an empty list.
                    ret = true;
                }

                dr.Close();
                
                conn.Close();
            }
            catch (Exception ex)
            {
                // The list may already hold the slots read before the exception.
                Exception = ex;
                // The log entry names the method WWW_GetTimeSlot.
                if (_bigLogger != null) { _bigLogger.Log(99, GetType().Name, "WWW_GetTimeSlot" + ", exception: ", ex.Message); }
                ret = false;
            }
            finally
            {
                //Chiudo il datareader
                if (dr != null && !dr.IsClosed)
                    dr.Close();

                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }
            return ret;
        }

        /// <summary>
        ///     Query per ottenere la timeslot di 1 ore specificata
        /// </summary>
        public bool WWW_GetTimeSlot1ByID(int IDTimeSlot1, out BIGTimeSlot1 TimeSlot1)
        {
            // Wraps WWW_GetTimeSlot1ByWhereClause with an ID filter and returns the first match,
            // or null when nothing matched or the query failed. The exception from the wrapped
            // call is dropped.
            List<BIGTimeSlot1> ListTimeSlot1;
            Exception Exception;

            // There is no leading AND here, because this reader puts Where directly after WHERE.
            bool ret = WWW_GetTimeSlot1ByWhereClause("ID=" + IDTimeSlot1.ToString(), out ListTimeSlot1, out Exception);

            if (ret == true)
            {
                // A true result implies at least one row was read, so index 0 exists.
                TimeSlot1 = ListTimeSlot1[0];
                return ret; // ritorniamo il risulato dell'esecuzione della query.
            }
            else
            {
                TimeSlot1 = null;
                return ret;
            }
        }

        /// <summary>
        ///     Prende le TimeSlot con WhereClause uguale al parametro
        /// </summary>
        public bool WWW_GetTimeSlot1ByWhereClause(string Where, out List<BIGTimeSlot1> ListTimeSlot1, out Exception Exception)
        {
            // Reads [1_TIME_SLOTS] rows matching Where, which here forms the whole condition
            // rather than an AND fragment. Returns true only when at least one row was read; with
            // no rows it returns false and an empty list.
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader dr = null;
            Exception = null;
            ListTimeSlot1 = new List<BIGTimeSlot1>();

            try
            {
                ListTimeSlot1.Clear();

                SqlCommand cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                // Every column is selected because the BIGTimeSlot1 constructor reads its fields
                // from the current row of dr.
                cmd.CommandText = "SELECT * \r\n" +
                                           "FROM [1_TIME_SLOTS]\r\n" +
                                           "WHERE " + Where; 

                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        ListTimeSlot1.Add(new BIGTimeSlot1(ref dr));
                    }
                    ret = true;
                }

                dr.Close();

                conn.Close();
            }
            catch (Exception ex)
            {
                Exception = ex;
                // The exception is both returned through the out parameter and logged.
                if (_bigLogger != null) { _bigLogger.Log(99, GetType().Name, "WWW_GetTimeSlot1ByWhereClause" + ", exception: ", ex.Message); }
                ret = false;
            }
            finally
            {
                //Chiudo il datareader
                if (dr != null && !dr.IsClosed)
                    dr.Close();

                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }
            return ret;
        }


        /// <summary>
        ///     Query per ottenere la timeslot di 24 ore specificata
        /// </summary>
        public bool WWW_GetTimeSlot24ByID(int IDTimeSlot24, out BIGTimeSlot24 TimeSlot24)
        {
            // Wraps WWW_GetTimeSlot24ByWhereClause with an ID filter and returns the first match,
            // or null. The exception from the wrapped call is dropped.
            List<BIGTimeSlot24> ListTimeSlots24;
            Exception Exception;

            // This is a bare condition with no leading AND, because the reader puts it right after
            // WHERE.
            bool ret = WWW_GetTimeSlot24ByWhereClause("ID=" + IDTimeSlot24.ToString(), out ListTimeSlots24, out Exception);

            if (ret == true)
            {
                // A true result implies at least one row, so index 0 exists.
                TimeSlot24 = ListTimeSlots24[0];
                return ret; // ritorniamo il risulato dell'esecuzione della query.
            }
            else
            {
                TimeSlot24 = null;
                return ret;
            }
        }

        /// <summary>
        /// Reads [24_TIME_SLOTS] rows matching Where, a complete condition, into BIGTimeSlot24
        /// objects. Returns true only when at least one row was read.
        /// </summary>
        public bool WWW_GetTimeSlot24ByWhereClause(string Where, out List<BIGTimeSlot24> ListTimeSlots24, out Exception Exception)
        {
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader dr = null;
            Exception = null;
            ListTimeSlots24 = new List<BIGTimeSlot24>();

            try
            {
                ListTimeSlots24.Clear();

                SqlCommand cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                // Every column is selected so the BIGTimeSlot24 constructor can read all of its
                // fields from the row.
                cmd.CommandText = "SELECT * \r\n" +
                                           "FROM [24_TIME_SLOTS]\r\n" +
                                           "WHERE " + Where;

                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        ListTimeSlots24.Add(new BIGTimeSlot24(ref dr));
                    }
                    ret = true;
                }

                dr.Close();

                conn.Close();
            }
            catch (Exception ex)
            {
                Exception = ex;
                if (_bigLogger != null) { _bigLogger.Log(99, GetType().Name, "WWW_GetTimeSlot24ByWhereClause" + ", exception: ", ex.Message); }
                ret = false;
            }
            finally
            {
                //Chiudo il datareader
                if (dr != null && !dr.IsClosed)
                    dr.Close();

                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }
            return ret;
        }

        /// <summary>
        /// Reads MAC_GROUPS rows into BIGABBMacGroups. Unlike the time-slot readers, it returns
        /// true even when no row matches, and false only on an exception.
        /// </summary>
        public bool WWW_GetABBTimeSlotMacGroup(string WhereClause, out List<BIGABBMacGroups> ListAbbMacGroups, out Exception Exception)
        {
            bool ret = false;
            SqlDataReader dr = null;
            Exception = null;
            ListAbbMacGroups = new List<BIGABBMacGroups>();

            try
            {
                // The using block disposes the connection, so the finally block below only has to
                // close the reader.
                using (SqlConnection connection = new SqlConnection(_connectionString))
                {
                    SqlCommand cmd = new SqlCommand();
                    connection.Open();

                    // "WHERE 1=1" lets WhereClause be empty or start with " AND", in the same way
                    // as the other fragment-based readers.
                    cmd.CommandText = "SELECT * \r\n" +
                                                "FROM MAC_GROUPS\r\n" +
                                                "WHERE 1=1 " + WhereClause;

                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = connection;

                    dr = cmd.ExecuteReader();

                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            ListAbbMacGroups.Add(new BIGABBMacGroups(ref dr));
                        }
                    }

                    dr.Close();
                }
                // Set after the using block ends, so success means the connection was disposed
                // without error.
                ret = true;
            }
            catch (Exception ex)
            {
                Exception = ex;
                if (_bigLogger != null) { _bigLogger.Log(99, GetType().Name, "WWW_GetABBTimeSlotMacGroup" + ", exception: ", ex.Message); }
                ret = false;
            }
            finally
            {
                //Chiudo il datareader
                if (dr != null && !dr.IsClosed)
                    dr.Close();
            }
            return ret; // ritorniamo il risulato dell'esecuzione della query.
        }


        /// <summary>
        /// Returns a default BIGEmergencyLampGroup when no group matches, yet res is still true,
        /// because the where-clause reader succeeds on zero rows. Callers have to check the
        /// object's content, not only the return value.
        /// </summary>
        public bool WWW_GetEmergencyLampGroupByID(int idGroup, out BIGEmergencyLampGroup emergencyLampGroup)
        {
            emergencyLampGroup = new BIGEmergencyLampGroup();

            List<BIGEmergencyLampGroup> lampGroupList;

            bool res = WWW_GetEmergencyLampGroupByWhereClause(" AND [EMERGENCY_LAMPS_GROUPS].ID = " + idGroup.ToString(), out lampGroupList);

            if (res && lampGroupList.Count > 0)
            {
                emergencyLampGroup = lampGroupList[0];
            }
            
            return res;

        }

        public bool WWW_GetEmergencyLampGroup(out List<BIGEmergencyLampGroup> emergencyLampGroups)
        {
            // An empty fragment leaves "WHERE 1=1", which matches every group.
            return WWW_GetEmergencyLampGroupByWhereClause("", out emergencyLampGroups);
        }

        /// <summary>
        /// Reads emergency lamp groups with the number of lamps in each and the mail receivers and
        /// language of any EmergencyLights notification linked to the group. The EmailReport
        /// columns are NULL when no notification is linked. Because the notification join sits
        /// outside the grouped subquery t1, a group linked to two such relations comes back as two
        /// list entries with the same ID. Returns true whenever the queries run, even with no rows.
        /// </summary>
        public bool WWW_GetEmergencyLampGroupByWhereClause(string where, out List<BIGEmergencyLampGroup> emergencyLampGroups)
        {
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader dr = null;
            emergencyLampGroups = new List<BIGEmergencyLampGroup>();

            try
            {
                if (emergencyLampGroups != null)
                    emergencyLampGroups.Clear();

                cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                // The inner select t1 counts the lamps for each group. The outer LEFT JOINs then
                // add the notification columns.
                cmd.CommandText = "SELECT t1.*, [NOTIFICATIONS].[MailReceivers] AS EmailReportReceiver,  [NOTIFICATIONS].[LANGUAGE] AS EmailReportLanguage FROM (SELECT [EMERGENCY_LAMPS_GROUPS].ID, [EMERGENCY_LAMPS_GROUPS].NAME, [EMERGENCY_LAMPS_GROUPS].DESCRIPTION, [EMERGENCY_LAMPS_GROUPS].DELAY, [EMERGENCY_LAMPS_GROUPS].INSTANCEGUID, " +
                                    "COUNT([EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS].[ID_EMERGENCY_LAMP]) AS EmergencyLampsCount " +
                                    "FROM EMERGENCY_LAMPS_GROUPS " +
                                    "LEFT OUTER JOIN [EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS] " +
                                        "ON [EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS].ID_EMERGENCY_LAMPS_GROUP = [EMERGENCY_LAMPS_GROUPS].ID " +
                                    "WHERE 1=1 " + where +
                                    " GROUP BY [EMERGENCY_LAMPS_GROUPS].ID, [EMERGENCY_LAMPS_GROUPS].NAME, [EMERGENCY_LAMPS_GROUPS].DESCRIPTION, [EMERGENCY_LAMPS_GROUPS].DELAY, " +
                                        "[EMERGENCY_LAMPS_GROUPS].INSTANCEGUID " +
                                    ") AS t1 " +
                                    "LEFT JOIN [NOTIFICATION_RELATIONS] ON [NOTIFICATION_RELATIONS].ObjectID = t1.ID AND ObjectKind = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.EmergencyLights) + " " +
                                    "LEFT JOIN NOTIFICATIONS ON NOTIFICATIONS.ID = NOTIFICATION_RELATIONS.ID_Notification ";

                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        emergencyLampGroups.Add(new BIGEmergencyLampGroup(ref dr));
                    }
                }

                dr.Close();

                // Runs only after the reader is closed, and uses one scalar query for each group
                // that has lamps. For example, lamps 3 and 7 give EmergencyLampsIDs "3|7|".
                for (int i=0;i< emergencyLampGroups.Count; i++)
                {
                    //Prelevo gli ID delle lampade di emergenza e li metto nel dictionary
                    if (emergencyLampGroups[i].EmergencyLampsCount > 0)
                    {
                        cmd.CommandText = ("SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_EMERGENCY_LAMP]) + '|' FROM " +
                            "[EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS] " +
                            "WHERE [ID_EMERGENCY_LAMPS_GROUP] = " + emergencyLampGroups[i].ID.ToString() + " FOR XML PATH ('')), '')) AS EmergencyLampsIDs");
                        emergencyLampGroups[i].EmergencyLampsIDs = (cmd.ExecuteScalar()).ToString();
                    }
                }

                conn.Close();
                ret = true;
            }
            catch (Exception ex)
            {
                // The exception is only logged; callers see just the false return value.
                if (_bigLogger != null) { _bigLogger.Log(99, GetType().Name, "WWW_GetEmergencyLampGroupByWhereClause" + ", exception: ", ex.Message); }
                ret = false;
            }
            finally
            {
                //Chiudo il datareader
                if (dr != null && !dr.IsClosed)
                    dr.Close();

                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }
            return ret;

        }

        /// <summary>
        /// When idDevice is zero or negative no filter is added, so every lamp not marked as
        /// deleted is returned. The out list holds lamps despite its name.
        /// </summary>
        public bool WWW_GetEmergencyLampByIDDevice(int idDevice, out List<BIGEmergencyLamp> emergencyLampGroups)
        {
            string where = "";
            if (idDevice > 0)
            {
                where = " AND [EMERGENCY_LAMPS].[ID_DEVICE] = " + idDevice.ToString();
            }
            
            return WWW_GetEmergencyLampByWhereClause(where, out emergencyLampGroups);
        }

        /// <summary>
        /// When idLamp is zero or negative no filter is added. The call then reads every lamp not
        /// marked as deleted and returns the first one. With no match, emergencyLamp stays a
        /// default BIGEmergencyLamp while the result can still be true.
        /// </summary>
        public bool WWW_GetEmergencyLampByID(int idLamp, out BIGEmergencyLamp emergencyLamp)
        {
            List<BIGEmergencyLamp> emergencyLampGroups;
            string where = "";
            emergencyLamp = new BIGEmergencyLamp();
            if (idLamp > 0)
            {
                where = " AND [EMERGENCY_LAMPS].[ID] = " + idLamp.ToString();
            }
            
            bool res =  WWW_GetEmergencyLampByWhereClause(where, out emergencyLampGroups);
            if (res && emergencyLampGroups.Count > 0)
            {
                emergencyLamp = emergencyLampGroups[0];
            }
            return res;
        }

        /// <summary>
        /// Reads lamps with DELETED = 0 plus the number of groups each belongs to, then fills
        /// GroupIDs for lamps that have groups. Returns true whenever the queries run, including
        /// when no lamp matches.
        /// </summary>
        public bool WWW_GetEmergencyLampByWhereClause(string where, out List<BIGEmergencyLamp> emergencyLamps) 
        {
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader dr = null;
            emergencyLamps = new List<BIGEmergencyLamp>();

            try
            {
                if (emergencyLamps != null)
                    emergencyLamps.Clear();

                cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                // GroupCount is a COUNT over the link table through a LEFT OUTER JOIN, so a lamp
                // in no group still appears, with a count of 0.
                cmd.CommandText = "SELECT [EMERGENCY_LAMPS].ID, [EMERGENCY_LAMPS].NAME, [EMERGENCY_LAMPS].UBICATION, [EMERGENCY_LAMPS].PARAM1, AUTONOMY, COUNT([EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS].ID_EMERGENCY_LAMP) AS GroupCount, [EMERGENCY_LAMPS].ID_DEVICE " +
                                    "FROM EMERGENCY_LAMPS " +
                                    "LEFT OUTER JOIN [EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS] " +
                                        "ON [EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS].ID_EMERGENCY_LAMP = [EMERGENCY_LAMPS].ID " +
                                    "WHERE 1=1 AND DELETED = 0 " + where +
                                    " GROUP BY [EMERGENCY_LAMPS].ID, [EMERGENCY_LAMPS].NAME, [EMERGENCY_LAMPS].UBICATION, [EMERGENCY_LAMPS].PARAM1, AUTONOMY, [EMERGENCY_LAMPS].ID_DEVICE";

                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        emergencyLamps.Add(new BIGEmergencyLamp(ref dr));
                    }
                }

                dr.Close();

                // Uses the same connection once the reader is closed, with one scalar query for
                // each lamp that has at least one group. For example, groups 2 and 5 give GroupIDs
                // "2|5|".
                for (int i = 0; i < emergencyLamps.Count; i++)
                {
                    //Prelevo gli ID dei gruppi di lampade di emergenza e li metto nel dictionary
                    if (emergencyLamps[i].GroupCount > 0)
                    {
                        cmd.CommandText = ("SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_EMERGENCY_LAMPS_GROUP]) + '|' FROM " +
                            "[EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS] " +
                            "WHERE [ID_EMERGENCY_LAMP] = " + emergencyLamps[i].ID.ToString() + " FOR XML PATH ('')), '')) AS GroupIDs");
                        emergencyLamps[i].GroupIDs = (cmd.ExecuteScalar()).ToString();
                    }
                }

                // Success is recorded once every ID string has been filled.
                ret = true;

                conn.Close();
            }
            catch (Exception ex)
            {
                // The exception is only logged; the list may already hold the lamps read before it
                // was thrown.
                if (_bigLogger != null) { _bigLogger.Log(99, GetType().Name, "WWW_GetEmergencyLampByWhereClause" + ", exception: ", ex.Message); }
                ret = false;
            }
            finally
            {
                //Chiudo il datareader
                if (dr != null && !dr.IsClosed)
                    dr.Close();

                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }
            return ret;
        }


    }
}
