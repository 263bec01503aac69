/*
 * Reads time slots, maintenance records with their log, black-box entries, TELEGRAM_USERS rows,
 * plants, users, alarm types and images from the database into lists of row objects. The runner
 * methods each open their own SqlConnection from _connectionString and run one SELECT. They pass
 * each row to a mapping method by ref, then close the reader and the connection in finally.
 * Wrapper methods build the SELECT text or a WHERE predicate, or take element [0] of the list that
 * comes back. A list-returning method answers true only when at least one row was read, so false
 * means either no match or an exception that was logged. Caller-supplied predicates and queries
 * are concatenated into the SQL exactly as given.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Selects rows of [24_TIME_SLOTS], optionally filtered by Where. Where is appended
        /// verbatim after WHERE and must be a complete SQL predicate with its own quoting; for
        /// example, "ID=5" gives SELECT * FROM [24_TIME_SLOTS] WHERE ID=5;. A null or empty Where
        /// reads the whole table. Returns true only when at least one row was mapped through
        /// TimeSlot24Data. No rows and any exception both give false, with TimeSlot24s left empty
        /// or holding the rows read before the failure.
        /// </summary>
        public bool GetTimeSlot24ByWhereClause(string Where, out List<BIG24TimeSlotDB> TimeSlot24s)
        {
            bool result = false;
            SqlConnection myConnection = new SqlConnection();
            SqlDataReader reader = null;
            // The out list is created before the try, so callers get a non-null list even when
            // opening the connection or running the query throws.
            TimeSlot24s = new List<BIG24TimeSlotDB>();
            try
            {
                myConnection.ConnectionString = _connectionString;

                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();

                // Only null or zero-length Where selects the unfiltered form. A whitespace-only
                // Where still produces "WHERE   ;", which the server rejects, so the call is
                // logged and returns false.
                if (Where != null && Where.Length > 0)
                    myCommand.CommandText = "SELECT * FROM [24_TIME_SLOTS] WHERE " + Where + ";";
                else
                    myCommand.CommandText = "SELECT * FROM [24_TIME_SLOTS];";

                reader = myCommand.ExecuteReader();
                // HasRows separates an empty result from a filled one. The false set here is the
                // same value returned on errors, so callers cannot tell "no rows" from "query
                // failed" except through the log.
                if (reader.HasRows)
                {
                    while (reader.Read())
                        TimeSlot24s.Add(TimeSlot24Data(ref reader));
                    result = true;
                }
                else
                {
                    result = false;
                }

                // These Close calls cover the normal path. The finally block repeats them under
                // checks, so the reader and connection are also released when an exception skips
                // these lines.
                reader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                // Logging is skipped when no _bigLogger is set. The message carries the Where text
                // and the exception message, and the method then reports false instead of
                // rethrowing.
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetTimeSlot24ByID WHERE='" + Where + "', exception: ", ex.Message);

                result = false;
            }
            finally
            {
                // The reader is closed before the connection it runs on. The IsClosed and State
                // checks keep the normal path from closing anything twice.
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                }

                if (myConnection != null)
                {
                    if (myConnection.State != ConnectionState.Closed)
                        myConnection.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Same flow as GetTimeSlot24ByWhereClause, against [1_TIME_SLOTS] and mapped by
        /// TimeSlot1Data. It returns true only when at least one row came back, and the out list is
        /// non-null on every return.
        /// </summary>
        public bool GetTimeSlot1ByWhereClause(string Where, out List<BIG1TimeSlotDB> TimeSlot1s)
        {
            bool result = false;
            SqlConnection myConnection = new SqlConnection();
            SqlDataReader reader = null;
            TimeSlot1s = new List<BIG1TimeSlotDB>();
            try
            {
                myConnection.ConnectionString = _connectionString;

                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();

                if (Where != null && Where.Length > 0)
                    myCommand.CommandText = "SELECT * FROM [1_TIME_SLOTS] WHERE " + Where + ";";
                else
                    myCommand.CommandText = "SELECT * FROM [1_TIME_SLOTS];";

                reader = myCommand.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                        TimeSlot1s.Add(TimeSlot1Data(ref reader));
                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetTimeSlot1ByID WHERE='" + Where + "', exception: ", ex.Message);

                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                }

                if (myConnection != null)
                {
                    if (myConnection.State != ConnectionState.Closed)
                        myConnection.Close();
                }
            }
            

            return result;
        }

        /// <summary>
        /// Same flow against TIME_SLOTS, mapped by TimeSlotData. The bracketed names elsewhere are
        /// needed because SQL Server identifiers starting with a digit must be delimited; this one
        /// is not.
        /// </summary>
        public bool GetTimeSlotsByWhereClause(string Where, out List<BIGTimeSlotDB> TimeSlots)
        {
            bool result = false;
            SqlConnection myConnection = new SqlConnection();
            SqlDataReader reader = null;
            TimeSlots = new List<BIGTimeSlotDB>();
            try
            {
                myConnection.ConnectionString = _connectionString;

                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();

                if (Where != null && Where.Length > 0)
                    myCommand.CommandText = "SELECT * FROM TIME_SLOTS WHERE " + Where + ";";
                else
                    myCommand.CommandText = "SELECT * FROM TIME_SLOTS;";

                reader = myCommand.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                        TimeSlots.Add(TimeSlotData(ref reader));
                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetTimeSlotsByWhereClause WHERE='" + Where + "', exception: ", ex.Message);

                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                }

                if (myConnection != null)
                {
                    if (myConnection.State != ConnectionState.Closed)
                        myConnection.Close();
                }
            }


            return result;
        }

        /// <summary>
        /// Looks up one [24_TIME_SLOTS] row by building the predicate "ID=" plus the number; for
        /// example, 12 gives "ID=12". A true result guarantees the list has at least one element,
        /// so index 0 is safe. If several rows share the ID, only the first one the server returns
        /// is used. On false, TimeSlot24 is null.
        /// </summary>
        public bool GetTimeSlot24ByID(int TimeSlot24ID, out BIG24TimeSlotDB TimeSlot24)
        {
            List<BIG24TimeSlotDB> _TimeSlot;
            bool result = GetTimeSlot24ByWhereClause("ID=" + TimeSlot24ID.ToString(), out _TimeSlot);
            if (result)
            {
                TimeSlot24 = _TimeSlot[0];
                return result;
            }
            else
            {
                TimeSlot24 = null;
                return result;
            }
        }

        /// <summary>
        /// Same lookup for [1_TIME_SLOTS] through GetTimeSlot1ByWhereClause. TimeSlot1 is null
        /// whenever the result is false.
        /// </summary>
        public bool GetTimeSlot1ByID(int TimeSlot1ID, out BIG1TimeSlotDB TimeSlot1)
        {
            List<BIG1TimeSlotDB> _TimeSlot;
            bool result = GetTimeSlot1ByWhereClause("ID=" + TimeSlot1ID.ToString(), out _TimeSlot);
            if (result)
            {
                TimeSlot1 = _TimeSlot[0];
                return result;
            }
            else
            {
                TimeSlot1 = null;
                return result;
            }
        }

        /// <summary>
        /// Same lookup for TIME_SLOTS through GetTimeSlotsByWhereClause. It returns the first
        /// matching row, or null with false when nothing matched or the query failed.
        /// </summary>
        public bool GetTimeSlotByID(int TimeSlotID, out BIGTimeSlotDB TimeSlot)
        {
            List<BIGTimeSlotDB> _TimeSlot;
            bool result = GetTimeSlotsByWhereClause("ID=" + TimeSlotID.ToString(), out _TimeSlot);
            if (result)
            {
                TimeSlot = _TimeSlot[0];
                return result;
            }
            else
            {
                TimeSlot = null;
                return result;
            }
        }

        /// <summary>
        /// Runs a complete SQL statement supplied by the caller and maps every row with
        /// MaintenanceData, so the query's columns must suit that mapper. The connection, command
        /// and connection string are set up before the try, so an exception from those lines
        /// reaches the caller instead of being logged.
        /// </summary>
        public bool GetBIGMaintenanceByQuery(String Query,out List<BIGMaintenanceDB> BIGMaintenance)
        {
            bool result = false;
            SqlConnection myConnection = new SqlConnection();
            SqlDataReader reader = null;
            myConnection.ConnectionString = _connectionString;
            SqlCommand myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.Text;
            BIGMaintenance = new List<BIGMaintenanceDB>();

            try
            {
                myConnection.Open();

                // CommandText is the raw Query with nothing added, so any ORDER BY or terminating
                // semicolon is up to the caller.
                myCommand.CommandText = Query;

                reader = myCommand.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                        BIGMaintenance.Add(MaintenanceData(ref reader));
                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                myConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetBIGMaintenanceByQuery QUERY='" + Query + "', exception: ", ex.Message);

                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                }

                if (myConnection != null)
                {
                    if (myConnection.State != ConnectionState.Closed)
                        myConnection.Close();
                }
            }


            return result;
        }

        /// <summary>
        /// Builds a query returning every MAINTENANCE column plus HOURS_MAINTENANCE and
        /// DATETIME_MAINTENANCE from the latest LOG_MAINTENANCE entry for that maintenance name. It
        /// then runs the query through GetBIGMaintenanceByQuery.
        /// </summary>
        public bool GetBIGMaintenanceByWhereClause(String Where, out List<BIGMaintenanceDB> BIGMaintenances)
        {
            // LM finds, for each MAINTENANCE_NAME, the greatest TIMESTAMP in LOG_MAINTENANCE. LM2
            // joins back to LOG_MAINTENANCE on that timestamp to pull the hours and date of that
            // entry. Both are LEFT JOINs, so a maintenance with no log rows still appears, with
            // NULL in the two added columns. LM2 is matched on TIMESTAMP alone, so another log row
            // with the same timestamp, even under a different name, also joins and repeats the
            // maintenance row.
            String strQueryBase = "SELECT [MAINTENANCE].*, LM2.HOURS_MAINTENANCE, LM2.DATETIME_MAINTENANCE " +
                 " FROM [MAINTENANCE] " +
                 " LEFT JOIN (SELECT LOG_MAINTENANCE.MAINTENANCE_NAME, MAX(LOG_MAINTENANCE.TIMESTAMP) as timestampMan" +
               " FROM LOG_MAINTENANCE " +
                " GROUP BY LOG_MAINTENANCE.MAINTENANCE_NAME)  " +
                 " AS LM ON LM.MAINTENANCE_NAME = [MAINTENANCE].NAME " +
                 " LEFT JOIN (SELECT LOG_MAINTENANCE.TIMESTAMP, LOG_MAINTENANCE.HOURS_MAINTENANCE, DATETIME_MAINTENANCE" +
               " FROM LOG_MAINTENANCE)   " +
                 " AS LM2 ON LM.timestampMan = LM2.TIMESTAMP ";

            // Where is applied to the joined result, so predicates can test LM2.HOURS_MAINTENANCE
            // or LM2.DATETIME_MAINTENANCE as well as [MAINTENANCE] columns. A column name present
            // in more than one source needs its prefix.
            if (Where != null && Where.Length > 0)
            {
                return GetBIGMaintenanceByQuery(strQueryBase + " WHERE " + Where + ";", out BIGMaintenances);
            }

            // Without a filter the query has no ORDER BY, so row order is whatever the server
            // returns.
            return GetBIGMaintenanceByQuery(strQueryBase, out BIGMaintenances);
        }

        /// <summary>
        /// Query runner for LOG_MAINTENANCE rows, mapped by LogMaintenanceData. It shares the same
        /// setup before the try, the same closing in finally, and the same rule of true only when
        /// at least one row came back.
        /// </summary>
        public bool GetBIGLogMaintenanceByQuery(String Query, out List<BIGLog_MaintenanceDB> BIGLogMaintenance)
        {
            bool result = false;
            SqlConnection myConnection = new SqlConnection();
            SqlDataReader reader = null;
            myConnection.ConnectionString = _connectionString;
            SqlCommand myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.Text;
            BIGLogMaintenance = new List<BIGLog_MaintenanceDB>();
           
            try
            {
                myConnection.Open();

                myCommand.CommandText = Query;

                reader = myCommand.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                        BIGLogMaintenance.Add(LogMaintenanceData(ref reader));
                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                myConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetBIGLogMaintenanceByQuery QUERY='" + Query + "', exception: ", ex.Message);

                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                }

                if (myConnection != null)
                {
                    if (myConnection.State != ConnectionState.Closed)
                        myConnection.Close();
                }
            }


            return result;
        }

        /// <summary>
        /// A filtered read adds no ORDER BY. Only the unfiltered form guarantees rows sorted newest
        /// DATETIME_MAINTENANCE first.
        /// </summary>
        public bool GetBIGLogMaintenanceByWhereClause(String Where, out List<BIGLog_MaintenanceDB> BIGLogMaintenances)
        {
            if(Where != null && Where.Length > 0)
            {
                return GetBIGLogMaintenanceByQuery("SELECT LOG_MAINTENANCE.* from LOG_MAINTENANCE WHERE " + Where + ";"
               , out BIGLogMaintenances);
            }
            else
            {
                return GetBIGLogMaintenanceByQuery("SELECT LOG_MAINTENANCE.* from LOG_MAINTENANCE order by DATETIME_MAINTENANCE desc;"
              , out BIGLogMaintenances);
            }
         }

        /// <summary>
        /// Query runner for BLACK_BOX rows, mapped by BlackBoxData. An empty result and a logged
        /// exception both return false with an empty list.
        /// </summary>
        public bool GetBIGBlackBoxByQuery(String Query, out List<BIGBlackBoxDB> BIGBlackBox)
        {
            bool result = false;
            SqlConnection myConnection = new SqlConnection();
            SqlDataReader reader = null;
            myConnection.ConnectionString = _connectionString;
            SqlCommand myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.Text;
            BIGBlackBox = new List<BIGBlackBoxDB>();

            try
            {
                myConnection.Open();

                myCommand.CommandText = Query;

                reader = myCommand.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                        BIGBlackBox.Add(BlackBoxData(ref reader));
                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                myConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetBIGBlackBoxByQuery QUERY='" + Query + "', exception: ", ex.Message);

                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                }

                if (myConnection != null)
                {
                    if (myConnection.State != ConnectionState.Closed)
                        myConnection.Close();
                }
            }


            return result;
        }

        /// <summary>
        /// Unfiltered reads are ordered by TIMESTAMP descending, newest first. Filtered reads have
        /// no ORDER BY, so their order is not fixed by the query.
        /// </summary>
        public bool GetBIGBlackBoxByWhereClause(String Where, out List<BIGBlackBoxDB> BIGBlackBox)
        {
            if (Where != null && Where.Length > 0)
            {
                return GetBIGBlackBoxByQuery("SELECT BLACK_BOX.* from BLACK_BOX WHERE " + Where + ";"
               , out BIGBlackBox);
            }
            else
            {
                return GetBIGBlackBoxByQuery("SELECT BLACK_BOX.* from BLACK_BOX order by TIMESTAMP desc;"
              , out BIGBlackBox);
            }
        }

        /// <summary>
        /// Query runner for full TELEGRAM_USERS rows, mapped by TelegramUsersData. The query's
        /// columns must suit that mapper.
        /// </summary>
        public bool GetTelegramUsersByQuery(String Query, out List<BIGTelegramUsersDB> BigUsers)
        {
            bool result = false;
            SqlConnection myConnection = new SqlConnection();
            SqlDataReader reader = null;
            myConnection.ConnectionString = _connectionString;

            SqlCommand myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.Text;
            BigUsers = new List<BIGTelegramUsersDB>();

            try
            {
                myConnection.Open();

                myCommand.CommandText = Query;

                reader = myCommand.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                        BigUsers.Add(TelegramUsersData(ref reader));
                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                myConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetTelegramUsersByQuery QUERY='" + Query + "', exception: ", ex.Message);

                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                }

                if (myConnection != null)
                {
                    if (myConnection.State != ConnectionState.Closed)
                        myConnection.Close();
                }
            }


            return result;

        }

        /// <summary>
        /// Returns the first TELEGRAM_USERS row whose CHATID equals ChatId, or null when none
        /// matches or the query fails. The number is formatted into the predicate; for example,
        /// 123456 gives " CHATID = 123456".
        /// </summary>
        public BIGTelegramUsersDB GetTelegramUserByChatID(Int64 ChatId)
        {
            List<BIGTelegramUsersDB> BigUsers;
            if (GetTelegramUsersByWhereClause(" CHATID = " + ChatId.ToString(), out BigUsers))
            {
                return BigUsers[0];
            }

            return null;
        }

        /// <summary>
        /// Reads full TELEGRAM_USERS rows. An empty or null Where returns every row.
        /// </summary>
        public bool GetTelegramUsersByWhereClause(String Where, out List<BIGTelegramUsersDB> BigUsers)
        {
            if (Where != null && Where.Length > 0)
            {
                return GetTelegramUsersByQuery("SELECT * FROM TELEGRAM_USERS WHERE " + Where + ";", out BigUsers);
            }

            return GetTelegramUsersByQuery("SELECT * FROM TELEGRAM_USERS;", out BigUsers);
        }

        /// <summary>
        /// Combines up to four optional filters with AND: a non-blank InstanceGUID as an exact
        /// match, Status when it is 0 or more, and non-blank Name and Surname as substring LIKE
        /// matches. Single quotes are doubled so they stay inside the literal. For example,
        /// InstanceGUID "g1", Status -1, Name "O'Neil" and Surname "" give INSTANCEGUID = 'g1' AND
        /// NAME like '%O''Neil%'. If every filter is skipped, the clause is empty and the whole
        /// table is returned. None of the three strings may be null, since Trim is called on each
        /// before any query runs.
        /// </summary>
        public bool GetTelegramUsersByINSTANCEGUIDAndStatusAndNameAndSurname(string InstanceGUID, int Status, string Name, string Surname, out List<BIGTelegramUsersDB> BigUser)
        {
            String strWhereClause = "";

            if (InstanceGUID.Trim() != "")
            {
                // Only the blank test trims. The value inserted is untrimmed, so surrounding
                // spaces become part of the match.
                strWhereClause = strWhereClause + "INSTANCEGUID = '" + InstanceGUID.Replace("'", "''") + "'";
            }

            if (Status > -1)
            {
                // The AND separator is written only after an earlier filter, so the clause never
                // starts with AND.
                if (strWhereClause.Length > 0) strWhereClause = strWhereClause + " AND ";
                strWhereClause = strWhereClause + "STATUS = " + Status.ToString();
            }

            if (Name.Trim() != "")
            {
                if (strWhereClause.Length > 0) strWhereClause = strWhereClause + " AND ";
                // The % and _ characters inside Name are not escaped, so they act as LIKE
                // wildcards within the search text.
                strWhereClause = strWhereClause + "NAME like '%" + Name.Replace("'", "''") + "%'";
            }

            if (Surname.Trim() != "")
            {
                if (strWhereClause.Length > 0) strWhereClause = strWhereClause + " AND ";
                strWhereClause = strWhereClause + "SURNAME like '%" + Surname.Replace("'", "''") + "%'";
            }

            return GetTelegramUsersByWhereClause(strWhereClause, out BigUser);
        }

        /// <summary>
        /// Query runner for the reduced user rows that TelegramUserThinData builds from the columns
        /// produced by GetTelegramUserThinByWhereClause.
        /// </summary>
        public bool GetTelegramUserThinByQuery(String Query, out List<BIGTelegramUserThin> BigUsers)
        {
            bool result = false;
            SqlConnection myConnection = new SqlConnection();
            SqlDataReader reader = null;
            myConnection.ConnectionString = _connectionString;

            SqlCommand myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.Text;
            BigUsers = new List<BIGTelegramUserThin>();

            try
            {
                myConnection.Open();

                myCommand.CommandText = Query;

                reader = myCommand.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                        BigUsers.Add(TelegramUserThinData(ref reader));
                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                myConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetTelegramUserThinByQuery QUERY='" + Query + "', exception: ", ex.Message);

                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                }

                if (myConnection != null)
                {
                    if (myConnection.State != ConnectionState.Closed)
                        myConnection.Close();
                }
            }


            return result;

        }

        /// <summary>
        /// Returns each TELEGRAM_USERS row with ID, names, CHATID, STATUS and PHONE_NUMBER, plus
        /// link data. USER_ID and LEVEL_PROTECTION come from a USERS row whose USER_TELEGRAM media
        /// has PROPERTY_1 equal to the CHATID. CUST_ID and CUST_TYPE come from CUSTOMERS_STAFF
        /// whose BADGE card code equals the phone number. ISNULL turns a missing link into -1 in
        /// those four columns. CHECKMEDIATELEGRAM is 1 when any MEDIA of kind TELEGRAM has
        /// PROPERTY_1 equal to the phone number, otherwise 0.
        /// </summary>
        public bool GetTelegramUserThinByWhereClause(String Where, out List<BIGTelegramUserThin> BigUsers)
        {
            // The enum members are cast to byte and concatenated, so the SQL compares KIND and
            // CARD_KIND with their numeric values. A TELEGRAM_USERS row matching several USERMEDIA
            // or CUSTSTAFF rows comes back once per combination, since the outer joins are not
            // grouped.
            String strQueryBase = "SELECT TELEGRAM_USERS.ID,"+
                                   "TELEGRAM_USERS.NAME, TELEGRAM_USERS.SURNAME, TELEGRAM_USERS.TELEGRAM_NAME, TELEGRAM_USERS.CHATID," +
                                   "TELEGRAM_USERS.STATUS, TELEGRAM_USERS.PHONE_NUMBER, " +
                            " ISNULL(USERMEDIA.ID, -1) AS USER_ID, ISNULL(CUSTSTAFF.ID, -1) AS CUST_ID, " +
                           " ISNULL(USERMEDIA.LEVEL_PROTECTION, -1)  AS LEVEL_PROTECTION ," +
                            " ISNULL(CUSTSTAFF.ID_TYPE,-1) AS CUST_TYPE, " +
                            " CASE WHEN EXISTS(SELECT 1 FROM USERS_MEDIA INNER JOIN MEDIA ON USERS_MEDIA.ID_MEDIA = MEDIA.ID WHERE MEDIA.KIND = " + (byte)global::BIG.Static.Enum.MediaKind.TELEGRAM + " AND MEDIA.PROPERTY_1 = TELEGRAM_USERS.PHONE_NUMBER ) THEN 1 ELSE 0 END AS CHECKMEDIATELEGRAM " +
                             " FROM TELEGRAM_USERS LEFT OUTER JOIN " +
                            " (SELECT USERS.ID, LEVELS_PROTECTION.LEVEL_PROTECTION, MEDIA.PROPERTY_1 " +
                            " FROM USERS LEFT OUTER JOIN USERS_MEDIA on USERS.ID= USERS_MEDIA.ID_USER " +
                            " LEFT OUTER JOIN MEDIA ON USERS_MEDIA.ID_MEDIA = MEDIA.ID " +
                           " LEFT OUTER JOIN LEVELS_PROTECTION ON USERS.ID_LEVEL_PROTECTION = LEVELS_PROTECTION.ID " +
                            " WHERE MEDIA.KIND= " + (byte)global::BIG.Static.Enum.MediaKind.USER_TELEGRAM + ") AS USERMEDIA ON TELEGRAM_USERS.CHATID = USERMEDIA.PROPERTY_1 " +
                            " LEFT OUTER JOIN " +
                            " (SELECT CUSTOMERS_STAFF.ID, CUSTOMERS_STAFF.ID_TYPE, CARDS.CARD_CODE " +
                          " FROM CARDS INNER JOIN CUSTOMERS_STAFF ON CARDS.ID_CUSTOMER = CUSTOMERS_STAFF.ID " +
                           " WHERE CARDS.CARD_KIND = " + (byte)global::BIG.Static.Enum.CardKind.BADGE + ") AS CUSTSTAFF ON TELEGRAM_USERS.PHONE_NUMBER = CUSTSTAFF.CARD_CODE ";
                         

            // Where is applied after the joins. USERMEDIA and CUSTSTAFF also expose an ID column,
            // so a filter on the user's own ID must be written as TELEGRAM_USERS.ID.
            if (Where != null && Where.Length > 0)
            {               
                return GetTelegramUserThinByQuery(strQueryBase + " WHERE " + Where + ";", out BigUsers);
            }
            else
            {
                return GetTelegramUserThinByQuery(strQueryBase + ";", out BigUsers);
            }
        }

        /// <summary>
        /// Restricts the thin query to one INSTANCEGUID, with quotes doubled. A blank GUID leaves
        /// the clause empty and returns every row. A null GUID throws from Trim before any query
        /// runs.
        /// </summary>
        public bool GetTelegramUserThinByINSTANCEGUID(string InstanceGUID, out List<BIGTelegramUserThin> BigUser)
        {
            String strWhereClause = "";

            if (InstanceGUID.Trim() != "")
            {
                strWhereClause = strWhereClause + "INSTANCEGUID = '" + InstanceGUID.Replace("'", "''") + "'";
            }         
           
            return GetTelegramUserThinByWhereClause(strWhereClause, out BigUser);
        }
        /// <summary>
        /// Query runner for PLANTS rows via PlantData. When a logger is set, it first logs the full
        /// query text with the two-argument Log overload.
        /// </summary>
        public bool GetBIGPlantsByQuery(String Query, out List<BIGPlantDB> BigPlants)
        {
            if (_bigLogger != null)
                _bigLogger.Log(1, "GetBIGPlantsByQuery = " + Query);

            bool result = false;
            SqlConnection myConnection = new SqlConnection();
            SqlDataReader reader = null;
            myConnection.ConnectionString = _connectionString;

            SqlCommand myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.Text;
            BigPlants = new List<BIGPlantDB>();

            try
            {
                myConnection.Open();

                myCommand.CommandText = Query;

                reader = myCommand.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                        BigPlants.Add(PlantData(ref reader));
                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                myConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetBIGPlantsByQuery QUERY='" + Query + "', exception: ", ex.Message);

                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                }

                if (myConnection != null)
                {
                    if (myConnection.State != ConnectionState.Closed)
                        myConnection.Close();
                }
            }


            return result;
        }

        /// <summary>
        /// Where goes in verbatim and no ORDER BY is added. An empty Where selects every plant.
        /// </summary>
        public bool GetBIGPlantsByWhereClause(String Where, out List<BIGPlantDB> BIGPlants)
        {
            if (Where != null && Where.Length > 0)
            {
                return GetBIGPlantsByQuery("SELECT * FROM PLANTS WHERE " + Where + " ", out BIGPlants);
            }

            return GetBIGPlantsByQuery("SELECT * FROM PLANTS ", out BIGPlants);
        }

        /// <summary>
        /// Query runner for USERS rows via UserData. Like the plant runner, it logs the query text
        /// before executing it.
        /// </summary>
        public bool GetBIGUsersByQuery(String Query, out List<BIGUserDB> BigUsers)
        {
            if (_bigLogger != null)
                _bigLogger.Log(1, "GetBIGUsersByQuery = " + Query);

            bool result = false;
            SqlConnection myConnection = new SqlConnection();
            SqlDataReader reader = null;
            myConnection.ConnectionString = _connectionString;

            SqlCommand myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.Text;
            BigUsers = new List<BIGUserDB>();

            try
            {
                myConnection.Open();

                myCommand.CommandText = Query;

                reader = myCommand.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                        BigUsers.Add(UserData(ref reader));
                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                myConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetBIGUsersByQuery QUERY='" + Query + "', exception: ", ex.Message);

                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                }

                if (myConnection != null)
                {
                    if (myConnection.State != ConnectionState.Closed)
                        myConnection.Close();
                }
            }


            return result;
        }

        /// <summary>
        /// Every form adds USERS.DELETED = 0, so rows flagged as deleted are excluded. Because AND
        /// binds tighter than OR, a Where like "A OR B" becomes A OR (B AND USERS.DELETED = 0) and
        /// can return deleted rows matching A. Wrap such predicates in parentheses.
        /// </summary>
        public bool GetBIGUsersByWhereClause(String Where, out List<BIGUserDB> BigUsers)
        {
            if (Where != null && Where.Length > 0)
            {
                return GetBIGUsersByQuery("SELECT * FROM USERS WHERE " + Where + " AND USERS.DELETED = 0;", out BigUsers);
            }

            return GetBIGUsersByQuery("SELECT * FROM USERS WHERE USERS.DELETED = 0;", out BigUsers);
        }

        /// <summary>
        /// Looks up one non-deleted user by ID. A deleted user gives false and null, the same as a
        /// missing one.
        /// </summary>
        public bool GetBIGUserByID(int ID, out BIGUserDB BigUser)
        {
            List<BIGUserDB> _Users;
            bool result = GetBIGUsersByWhereClause("ID=" + ID.ToString(), out _Users);
            if (result)
            {
                BigUser = _Users[0];
                return result;
            }
            else
            {
                BigUser = null;
                return result;
            }
        }

        /// <summary>
        /// UserName goes through BIG.Static.Conversion.StrToSQL before it is placed in quotes. The
        /// first matching non-deleted user is returned, or null with false.
        /// </summary>
        public bool GetBIGUserByUserName(string UserName, out BIGUserDB BigUser)
        {
            List<BIGUserDB> _Users;
            bool result = GetBIGUsersByWhereClause("USERNAME='" + BIG.Static.Conversion.StrToSQL(UserName) + "'", out _Users);
            if (result)
            {
                BigUser = _Users[0];
                return result;
            }
            else
            {
                BigUser = null;
                return result;
            }
        }

        /// <summary>
        /// Same flow as the time slot readers, against TYPE_ALARM and mapped by TypeAlarmData. It
        /// returns true only when at least one row is read.
        /// </summary>
        public bool GetTypeAlarmsByWhereClause(String Where, out List<BIGTypeAlarmDB> TypeAlarms)
        {
            bool result = false;
            SqlConnection myConnection = new SqlConnection();
            SqlDataReader reader = null;
            TypeAlarms = new List<BIGTypeAlarmDB>();
            try
            {
                TypeAlarms.Clear();
                myConnection.ConnectionString = _connectionString;

                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();

                if (Where != null && Where.Length > 0)
                    myCommand.CommandText = "SELECT * FROM TYPE_ALARM WHERE " + Where + ";";
                else
                    myCommand.CommandText = "SELECT * FROM TYPE_ALARM;";

                reader = myCommand.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                        TypeAlarms.Add(TypeAlarmData(ref reader));
                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetTypeAlarmsByWhereClause WHERE='" + Where + "', exception: ", ex.Message);

                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                }

                if (myConnection != null)
                {
                    if (myConnection.State != ConnectionState.Closed)
                        myConnection.Close();
                }
            }


            return result;
        }
        /// <summary>
        /// Looks up a single alarm type by ID and returns the first match. TypeAlarm is null
        /// whenever the result is false.
        /// </summary>
        public bool GetTypeAlarmByID(int ID, out BIGTypeAlarmDB TypeAlarm)
        {
            List<BIGTypeAlarmDB> _TypeAlarm;
            bool result = GetTypeAlarmsByWhereClause("ID=" + ID.ToString(), out _TypeAlarm);
            if (result)
            {
                TypeAlarm = _TypeAlarm[0];
                return result;
            }
            else
            {
                TypeAlarm = null;
                return result;
            }
        }

        /// <summary>
        /// Reads the IMAGES row with the given ID into Image. Only the first row is mapped, even if
        /// several match. Image stays null when no row is found or an exception occurs.
        /// </summary>
        public bool GetImageByID(int ID, out BIGImageDB Image)
        {
            // Return true if it finds the image
            bool result = false;
            SqlConnection myConnection = new SqlConnection();
            SqlDataReader reader = null;
            Image = null;
            try
            {
                myConnection.ConnectionString = _connectionString;

                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();

                myCommand.CommandText = "SELECT * FROM IMAGES WHERE ID=" + ID.ToString() + ";";

                reader = myCommand.ExecuteReader();
                if (reader.HasRows)
                {
                    // Read must move the reader onto the first row before ImageData can read it;
                    // HasRows alone does not position the reader.
                    reader.Read();
                    Image = ImageData(ref reader);

                    result = true;
                }
                else
                {
                    result = false;
                }
                reader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetImageByID, exception: ", ex.Message);

                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                }

                if (myConnection != null)
                {
                    if (myConnection.State != ConnectionState.Closed)
                        myConnection.Close();
                }
            }


            return result;
        }

        /// <summary>
        /// Reads every IMAGES row over a connection the caller supplies and keeps owning. The
        /// connection must already be open, because this method never opens or closes it; only the
        /// reader is closed here. On a closed connection ExecuteReader throws, which is logged and
        /// returned as false. The connection is taken by ref but never reassigned.
        /// </summary>
        public bool GetImage(ref SqlConnection Connection, out List<BIGImageDB> ListImage)
        {
            // Return true if it finds the image
            bool result = false;
            SqlDataReader reader = null;
            ListImage = new List<BIGImageDB>();
            try
            {
                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = Connection;
                myCommand.CommandType = CommandType.Text;
                myCommand.CommandText = "SELECT * FROM IMAGES";

                reader = myCommand.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ListImage.Add(ImageData(ref reader));
                    }
                    result = true;
                }
                else
                {
                    result = false;
                }
                // Closing the reader frees the caller's connection for its next command. The
                // finally block repeats this when an exception left the reader open.
                reader.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetImage, exception: ", ex.Message);

                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                }
            }
            
            return result;
        }
    }
}
