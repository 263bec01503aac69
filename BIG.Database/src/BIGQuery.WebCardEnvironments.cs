/*
 * Reads cards, card-to-environment assignments and customer/staff records from SQL Server, and
 * answers whether the current user may handle a given card or creator user. Each query method
 * opens its own SqlConnection from _connectionString, runs SQL built by string concatenation,
 * fills objects from a SqlDataReader, and returns success as a bool. When a method has an
 * exception out parameter, it returns the error there, and the error is also logged through
 * _bigLogger when that is set. Several methods read the ViewCustomerStaffDividedByUserGroup
 * setting and, when it is on, limit results by the user groups of currentUserID, with membership
 * of user group 1 widening the limit. Both card-environment readers take their base query from
 * WWW_GetCardEnvironmentReader. They then add time-slot and device-lock state to each result
 * through follow-up queries on the same command and connection.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using BIG.Static;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Enum = BIG.Static.Enum;
namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region General Methods
        #region Card SELECT

        /// <summary>
        /// Get a list of cards basing on a query passed with parameter
        /// </summary>
        /// <param name="Query">Select query string</param>		
        /// <param name="LoadValidAccessCount">True if the query must load, in card object, also the information on the valid access count for each Environment Type</param>		
        /// <param name="ListCard">In output it returns the List of cards</param>
        /// <param name="Exception">In output it returns the exception, if happens during execution of method</param>		
        /// <returns>True if the query returned at least one card</returns>
        public bool WWW_GetCardsByWhereQuery(String Query, bool LoadValidAccessCount, out List<BIGCard> ListCard, out Exception Exception)
        {


            // Stays false unless the reader returns at least one row, so an empty result and a
            // failure both give false; only a failure also sets Exception.
            Boolean result = false;

            // When this setting is true and a user is set (currentUserID above -1), the caller's
            // query is narrowed to customers visible to that user's groups.
            bool ViewCustomerStaffDividedByUserGroup = DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "ViewCustomerStaffDividedByUserGroup", "VALUE", false, true);

            bool UseCryptographyOnCustomerStaffData = DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, true);


            // The connection is opened inside the try, so an open failure is reported through
            // Exception and the false return, not thrown.
            SqlConnection con = new SqlConnection();

            SqlDataReader reader = null;
            Exception = null;

            ListCard = new List<BIGCard>();
            // The fragment starts with " AND", so Query must already end in a WHERE clause that an
            // AND can extend. A card is kept when its customer was created by a user who shares
            // any user group with currentUserID. The second branch matches creators listed in
            // USERS_USERGROUPS only when currentUserID itself belongs to group 1, because the CASE
            // yields currentUserID in that case and NULL otherwise.
            if (ViewCustomerStaffDividedByUserGroup && currentUserID>-1) Query += " AND ( ID_CUSTOMER IN  (select id from CUSTOMERS_STAFF where CUSTOMERS_STAFF.id_creator_user in (SELECT DISTINCT [USERS_USERGROUPS].ID_USER FROM [USERS_USERGROUPS]  INNER JOIN [USERS_USERGROUPS] as USERS_USERGROUPS2 on [USERS_USERGROUPS].ID_USERGROUP = USERS_USERGROUPS2.ID_USERGROUP WHERE [USERS_USERGROUPS2].ID_USER = " + currentUserID.ToString() + "))  OR CUSTOMERS_STAFF.ID_CREATOR_USER in  (SELECT DISTINCT [USERS_USERGROUPS].ID_USER FROM [USERS_USERGROUPS]  WHERE " + currentUserID.ToString() + " IN  (SELECT CASE WHEN (SELECT COUNT(*) FROM [USERS_USERGROUPS] WHERE [USERS_USERGROUPS].ID_USER = " + currentUserID.ToString() + " AND [USERS_USERGROUPS].ID_USERGROUP = 1) >= 1 THEN " + currentUserID.ToString() + " END))) ";

            try
            {
                ListCard.Clear();

                SqlCommand cmd = new SqlCommand();
                con.ConnectionString = _connectionString;
                cmd.Connection = con;

                cmd.CommandType = CommandType.Text;
                con.Open();

                cmd.CommandText = Query;

                // The whole query text comes from the caller plus the optional group filter; no
                // parameters are attached to the command.
                reader = cmd.ExecuteReader();

                // With no rows the list stays empty and result is false, while Exception stays
                // null.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // The BIGCard constructor reads its fields from the reader's current row,
                        // so it must be called after Read() and before the next one.
                        ListCard.Add(new BIGCard(ref reader));
                        // The extra count query runs once per card read, so a result of N cards
                        // costs N additional round trips when LoadValidAccessCount is true.
                        if (LoadValidAccessCount)
                        {
                            // Counts the valid (VALID = 1) and unlocked (LOCKED = 0)
                            // card-environment links of the card just added, grouped by
                            // environment type. The card is always the last element of ListCard at
                            // this point.
                            DataTable dt = LoadRowsOfQuery(@"SELECT COUNT([CARD_ENVIRONMENT].ID) as CE_COUNT, [ENVIRONMENT].[TYPE_ENVIRONMENT]
                                FROM CARD_ENVIRONMENT 
                                INNER JOIN [ENVIRONMENT] on CARD_ENVIRONMENT.[ID_ENVIRONMENT] = [ENVIRONMENT].[ID] 
                                WHERE CARD_ENVIRONMENT.ID_CARD = " + ListCard[ListCard.Count - 1].ID.ToString() + " AND [CARD_ENVIRONMENT].VALID = 1 AND [CARD_ENVIRONMENT].LOCKED = 0 GROUP BY [ENVIRONMENT].[TYPE_ENVIRONMENT]");
                            // When the count query yields no table, the card keeps an empty
                            // ValidAccessCountForEnvType list.
                            if (dt != null)
                                foreach (DataRow R in dt.AsEnumerable())
                                {
                                    // Each entry encodes type and count as "type_count". For
                                    // example, 4 valid links to environments of type 3 add the
                                    // string "3_4".
                                    ListCard[ListCard.Count - 1].ValidAccessCountForEnvType.Add(R["TYPE_ENVIRONMENT"].ToString() + "_" + R["CE_COUNT"].ToString());
                                }
                        }
                    }
                    // True means at least one card was read, even if some count lookups returned
                    // nothing.
                    result = true;
                }
                else
                {
                    result = false;
                }

                // Normal-path cleanup; the finally block repeats these closes only when they were
                // skipped by an exception.
                reader.Close();
                con.Close();
            }
            catch (Exception e)
            {
                // Cards read before the failure remain in ListCard, so callers should check the
                // return value before using the list.
                Exception = e;
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "WWW_GetCardsByWhereClause, exception: ", e.Message);
                result = false;
            }
            finally
            {
                // Guards make the closes in finally harmless when the try already closed reader
                // and connection or failed before creating the reader.
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (con != null && con.State != System.Data.ConnectionState.Closed)
                    con.Close();
            }
            return result;
        }

        /// <summary>
        /// Get a list of Card_Environments filtered by the input id_card and id_environment
        /// </summary>
        /// <param name="IDCard">Identifies the card used in the query as where conditions</param>
        /// <param name="IDEnvironment">Identifies the environment used in the query as where conditions</param>
        /// <param name="CardEnvs">In output it returns the List of Card_Environments</param>
        /// <param name="exception">In output it returns the exception, if happens during execution of method</param>
        /// <returns>True if the query was executed without errors</returns>
        public bool WWW_GetCardEnvironmentsByIdCardAndIDEnvironment(int IDCard, int IDEnvironment, out List<BIGCardEnvironment> CardEnvs, out Exception exception)
        {
            // Builds a WHERE fragment for both the card and the environment and delegates to the
            // BIGCardEnvironment overload. The callee assigns CardEnvs, so the list created here
            // is replaced.
            CardEnvs = new List<BIGCardEnvironment>();
            return WWW_GetCardEnvironmentsByWhereClause(" AND ID_CARD = " + IDCard.ToString() + " AND ID_ENVIRONMENT = " + IDEnvironment.ToString(), out CardEnvs, out exception);
        }


        /// <summary>
        /// Get a list of Card_Environments filtered by the input id_card
        /// </summary>
        /// <param name="IDCard">IDCard identifies the card used in the query as where conditions</param>
        /// <param name="CardEnvs">In output it returns the List of Card_Environments</param>
        /// <param name="exception">In output it returns the exception, if happens during execution of method</param>
        /// <returns></returns>
        public bool WWW_GetCardEnvironmentsByIdCard(int IDCard, out List<BIGCardEnvironment> CardEnvs, out Exception exception)
        {
            CardEnvs = new List<BIGCardEnvironment>();
            // Same delegation as above, filtering only on the card. It returns true even when the
            // card has no environments, because the callee reports query success and not row
            // count.
            return WWW_GetCardEnvironmentsByWhereClause(" AND ID_CARD = " + IDCard.ToString(), out CardEnvs, out exception);
        }

        /// <summary>
        /// Get a BIGCardEnvironment filtered by the input id_card_environment
        /// </summary>
        /// <param name="IDCardEnvironment">Identifies the Card_environment used in the query as where conditions</param>
        /// <param name="CardEnvironment">In output it returns the BIGCardEnvironment</param>
        /// <param name="exception">In output it returns the exception, if happens during execution of method</param>
        /// <returns></returns>
        public bool WWW_GetCardEnvironmentsByID(int IDCardEnvironment, out BIGCardEnvironment CardEnvironment, out Exception exception)
        {

            // The out value starts as a new empty BIGCardEnvironment, so callers get a non-null
            // object even when the lookup fails or finds nothing.
            List<BIGCardEnvironment> CardEnvs = new List<BIGCardEnvironment>();
            CardEnvironment = new BIGCardEnvironment();
            // The column is qualified as CARD_ENVIRONMENT.ID because the base query joins several
            // tables that also have an ID column. An unqualified ID would be ambiguous in SQL
            // Server.
            if (WWW_GetCardEnvironmentsByWhereClause(" AND CARD_ENVIRONMENT.ID = " + IDCardEnvironment.ToString(), out CardEnvs, out exception))
            {
                // Returns true only when the query succeeded and returned at least one row; the
                // first row wins.
                if (CardEnvs.Count > 0)
                {
                    CardEnvironment = CardEnvs[0];
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Get a list of card_environment basing on a where condition passed with parameter
        /// </summary>
        /// <param name="whereClause">Where conditions</param>		
        /// <param name="CardEnvs">In output it returns the List of Card_Environments</param>
        /// <param name="exception">In output it returns the exception, if happens during execution of method</param>		
        /// <returns>True if the query was executed without errors</returns>
        public bool WWW_GetCardEnvironmentsByWhereClause(string whereClause, out List<BIGCardEnvironmentExtended> CardEnvs, out Exception exception)
        {
            // Extended-object variant of the where-clause reader. whereClause is appended after
            // "WHERE 1=1", so it must be empty or start with " AND".
            Boolean result = false;
            SqlConnection con = new SqlConnection();
            con.ConnectionString = _connectionString;
            // The connection is opened before the try block, so a failure to open propagates to
            // the caller as an exception instead of being returned through the out parameter.
            con.Open();
            SqlDataReader reader = null;
            exception = null;
            CardEnvs = new List<BIGCardEnvironmentExtended>();
            try
            {
                CardEnvs.Clear();
                // The command carries the base SELECT from WWW_GetCardEnvironmentReader and is
                // reused below for the per-environment follow-up queries.
                SqlCommand cmd = WWW_GetCardEnvironmentReader(con, whereClause);
                if (cmd != null)
                {
                    reader = cmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // The base query joins each card-environment to every device of its
                            // environment, so one card-environment ID can appear on several rows.
                            // Only the first row creates an object; later rows with the same ID
                            // only merge manufacturer information.
                            int index = CardEnvs.FindIndex(c_e => c_e.ID == Convert.ToInt32(reader["ID"]));
                            if (index > -1)
                            {
                                // A NULL MANUFACTURER_SYSTEM, which the LEFT JOIN produces for
                                // devices outside the listed families, is treated as Undefined.
                                BIG.Static.Enum.ManufacturerSystem mSystem = BIG.Static.Enum.ManufacturerSystem.Undefined;
                                if (!System.DBNull.Value.Equals(reader["MANUFACTURER_SYSTEM"]))
                                    mSystem = (BIG.Static.Enum.ManufacturerSystem)Convert.ToInt32(reader["MANUFACTURER_SYSTEM"]);
                                // When a later row's system is compatible with the one already
                                // stored, the object is left unchanged. Otherwise its
                                // AccessControlManufacturerSystem is set to No, and it stays No
                                // for the rest of the loop unless a later compatibility check
                                // changes that.
                                if (AccessControl.ManufacturerSystemsCompatible(CardEnvs[index].AccessControlManufacturerSystem, mSystem))
                                {
                                    continue;
                                }
                                else
                                {
                                    //IMPOSTARE OBJ MANUFACTURER SYSTEM NOT COMPATIBLE
                                    CardEnvs[index].AccessControlManufacturerSystem = BIG.Static.Enum.ManufacturerSystem.No;
                                    continue;
                                }
                            }
                            else
                            {
                                // With currentUserID == -1 every row is accepted; otherwise the
                                // environment must be permitted for that user. A rejected row
                                // leaves no entry, so the next row with the same ID is checked
                                // again.
                                if (currentUserID > -1&& GetPermissionObjectByIDUserObjectID(currentUserID, Convert.ToInt32(reader["IDEnvironment"]), Enum.PermissionObjectKind.Environment) || currentUserID == -1)
                                    CardEnvs.Add(new BIGCardEnvironmentExtended(ref reader));
                            }
                        }
                    }
                    // The reader must be closed before the same command runs another query on this
                    // connection. A SqlConnection allows one open reader at a time unless multiple
                    // active result sets are enabled.
                    reader.Close();
                    // Second pass: each collected card-environment gets its TimeSlotEnable and
                    // Locked values from two more queries against its environment's devices.
                    for (int i = 0; i < CardEnvs.Count; i++)
                    {
                        // For this first group of manufacturer systems, time-slot use depends on
                        // the MAC2_TIMESLOTENABLED values of the environment's devices in the
                        // listed families.
                        if (CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Melveto_FlatDALI || CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Melveto_Flat || CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Melveto_Pass)
                        {
                            cmd.CommandText =
                            "SELECT DISTINCT DEVICES.MAC2_TIMESLOTENABLED " +
                            "FROM ENVIRONMENT " +
                            "INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT " +
                            "INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID " +
                            "INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID " +
                            "WHERE ENVIRONMENT.ID=" + CardEnvs[i].IDEnvironment.ToString() +
                            " AND (KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Matix3CC).ToString() +
                            " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Matix4CC).ToString() +
                            " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Matix5CC).ToString() +
                            " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.SimonitoWay).ToString() +
                            " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Mac7).ToString() +
                            " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Mac7S).ToString() +
                            " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Mac2).ToString() +
                            " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Mac1).ToString() +
                            ");";
                            // rcast a MAC1/2 non configurati correttamente, caso in cui timeslot attivo se istanze diverse da 0... risolvo non consentendo la scelta della timeslot
                            reader = cmd.ExecuteReader();
                            // The query is DISTINCT, so its rows are the distinct flag values. One
                            // value is used as is, two or more differing values force false, and
                            // no matching devices leave it true. For example, values {1} give
                            // true, values {0, 1} give false, and no rows give true.
                            if (reader.HasRows)
                            {
                                // Marks the first row so that the arrival of a second row, meaning
                                // the devices disagree, can be detected.
                                bool isFirst = true;
                                while (reader.Read())
                                {
                                    if (isFirst)
                                        CardEnvs[i].TimeSlotEnable = Conversion.GetBoolFromObjectValue(reader["MAC2_TIMESLOTENABLED"].ToString());
                                    else
                                    {
                                        // Stops at the second row; later values cannot change the
                                        // outcome.
                                        CardEnvs[i].TimeSlotEnable = false;
                                        break;
                                    }
                                    isFirst = false;
                                }
                            }
                            else
                                CardEnvs[i].TimeSlotEnable = true;
                            // Closed before the lock query below reuses the command.
                            reader.Close();
                        }
                        else if (CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Elvox_FlatCalraVia || CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Calravia_FlatSFERA || CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Calravia_FlatLIGHT || CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Elvox_FlatAtlantic || CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Calravia_Pass || CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Elvox_Pass)
                            CardEnvs[i].TimeSlotEnable = false;
                        else
                            CardEnvs[i].TimeSlotEnable = true;
                        // Lock state is taken only from devices of the two families named here
                        // that belong to this environment, with NULL LOCKED treated as 0. This
                        // runs for every card-environment regardless of manufacturer system.
                        cmd.CommandText = "SELECT DISTINCT ISNULL([LOCKED], 0) AS LOCKED FROM [DEVICES] WHERE [ID_MELVETO_DEVICE] IN (SELECT [ID] FROM [KNOWN_DEVICES] WHERE [DEVICE_FAMILY] IN (" + ((int)Enum.DeviceFamily.Mac2).ToString() + ", " + ((int)Enum.DeviceFamily.Mac1).ToString() + ")) AND [ID] IN (SELECT [ID_DEVICE] FROM [ENVIRONMENT_DEVICES] WHERE [ID_ENVIRONMENT]=" + CardEnvs[i].IDEnvironment.ToString() + ")";
                        reader = cmd.ExecuteReader();
                        // Because of DISTINCT, devicescount counts distinct lock values, not
                        // devices. Rows {1} give AllDevicesLocked, rows {0} give
                        // AllDevicesUnlocked, and rows {0, 1} give OneOrMoreDevicesLocked.
                        if (reader.HasRows)
                        {
                            int lockednum = 0;
                            int unlockednum = 0;
                            int devicescount = 0;
                            while (reader.Read())
                            {
                                devicescount++;
                                // ISNULL in the query already maps NULL to 0; this branch counts
                                // any remaining DBNull as unlocked.
                                if (!DBNull.Value.Equals(reader["LOCKED"]))
                                {
                                    if(Conversion.GetBoolFromObjectValue(reader["LOCKED"].ToString()))
                                        lockednum++;
                                    else
                                        unlockednum++;
                                }
                                else
                                    unlockednum++;
                            }
                            // Only one of the three counters matches when all rows agree. A mix of
                            // locked and unlocked rows falls through to OneOrMoreDevicesLocked.
                            if(lockednum == devicescount)
                                CardEnvs[i].Locked = Enum.EnvironmentDeviceLockedState.AllDevicesLocked;
                            else if (unlockednum == devicescount)
                                CardEnvs[i].Locked = Enum.EnvironmentDeviceLockedState.AllDevicesUnlocked;
                            else
                                CardEnvs[i].Locked = Enum.EnvironmentDeviceLockedState.OneOrMoreDevicesLocked;
                        }
                        else
                            CardEnvs[i].Locked = Enum.EnvironmentDeviceLockedState.AllDevicesUnlocked;
                        reader.Close();
                    }
                    con.Close();
                    // True means the queries ran without error; an empty CardEnvs list is still a
                    // success.
                    result = true;
                }
                else
                    throw new Exception();
            }
            catch (Exception e)
            {
                // CardEnvs may hold partly enriched objects at this point; callers should rely on
                // the false return rather than the list.
                exception = e;
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "WWW_GetCardEnvironments, exception: ", e.Message);
                result = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (con != null && con.State != System.Data.ConnectionState.Closed)
                    con.Close();
            }
            return result;
        }
        /// <summary>
        /// Get a list of card_environment basing on a where condition passed with parameter
        /// </summary>
        /// <param name="whereClause">Where conditions</param>		
        /// <param name="CardEnvs">In output it returns the List of Card_Environments</param>
        /// <param name="exception">In output it returns the exception, if happens during execution of method</param>		
        /// <returns>True if the query was executed without errors</returns>
        public bool WWW_GetCardEnvironmentsByWhereClause(string whereClause, out List<BIGCardEnvironment> CardEnvs, out Exception exception)
        {
            // Mirrors the BIGCardEnvironmentExtended overload step by step but builds plain
            // BIGCardEnvironment objects. Changes to either overload's logic must be made in both
            // to keep results consistent.
            Boolean result = false;
            SqlConnection con = new SqlConnection();
            con.ConnectionString = _connectionString;
            // As in the other overload, the open happens outside the try, so connection errors
            // reach the caller as exceptions.
            con.Open();
            SqlDataReader reader = null;
            exception = null;
            CardEnvs = new List<BIGCardEnvironment>();
            try
            {
                CardEnvs.Clear();
                SqlCommand cmd = WWW_GetCardEnvironmentReader(con, whereClause);
                if (cmd != null)
                {
                    reader = cmd.ExecuteReader();
                    if(reader.HasRows) {
                        while (reader.Read()) {
                            // Rows sharing a card-environment ID come from the device joins; only
                            // the first permitted row creates an object.
                            int index = CardEnvs.FindIndex(c_e => c_e.ID == Convert.ToInt32(reader["ID"]));
                            if (index > -1) {
                                BIG.Static.Enum.ManufacturerSystem mSystem = BIG.Static.Enum.ManufacturerSystem.Undefined;
                                if (!System.DBNull.Value.Equals(reader["MANUFACTURER_SYSTEM"]))
                                    mSystem = (BIG.Static.Enum.ManufacturerSystem)Convert.ToInt32(reader["MANUFACTURER_SYSTEM"]);
                                if (AccessControl.ManufacturerSystemsCompatible(CardEnvs[index].AccessControlManufacturerSystem, mSystem)) {
                                    continue;
                                }
                                else {
                                    //IMPOSTARE OBJ MANUFACTURER SYSTEM NOT COMPATIBLE
                                    CardEnvs[index].AccessControlManufacturerSystem = BIG.Static.Enum.ManufacturerSystem.No;
                                    continue;
                                }
                            }
                            else {
                                // The extra outer parentheses do not change the logic. Rows are
                                // allowed when no user is set (-1) or when the user has permission
                                // on the row's environment.
                                if ((currentUserID > -1 && GetPermissionObjectByIDUserObjectID(currentUserID, Convert.ToInt32(reader["IDEnvironment"]), Enum.PermissionObjectKind.Environment) || currentUserID == -1))
                                    CardEnvs.Add(new BIGCardEnvironment(ref reader));
                            }
                        }
                    }
                    // Closing here frees the connection for the follow-up queries run through the
                    // same command in the loop below.
                    reader.Close();
                    for (int i = 0; i < CardEnvs.Count; i++)
                    {
                        // Same time-slot rule as the other overload: an agreeing flag is used,
                        // disagreeing flags give false, and no devices give true.
                        if (CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Melveto_FlatDALI || CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Melveto_Flat || CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Melveto_Pass)
                        {
                            cmd.CommandText =
                            "SELECT DISTINCT DEVICES.MAC2_TIMESLOTENABLED " +
                            "FROM ENVIRONMENT " +
                            "INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT " +
                            "INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID " +
                            "INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID " +
                            "WHERE ENVIRONMENT.ID=" + CardEnvs[i].IDEnvironment.ToString() +
                            " AND (KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Matix3CC).ToString() +
                            " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Matix4CC).ToString() +
                            " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Matix5CC).ToString() +
                            " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.SimonitoWay).ToString() +
                            " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Mac7).ToString() +
                            " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Mac7S).ToString() +
                            " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Mac2).ToString() +
                            " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Mac1).ToString() +
                            ");";
                            // rcast a MAC1/2 non configurati correttamente, caso in cui timeslot attivo se istanze diverse da 0... risolvo non consentendo la scelta della timeslot
                            reader = cmd.ExecuteReader();
                            // Rows are distinct flag values, so more than one row means the
                            // environment's devices differ.
                            if (reader.HasRows)
                            {
                                bool isFirst = true;
                                while (reader.Read())
                                {
                                    if (isFirst)
                                        CardEnvs[i].TimeSlotEnable = Conversion.GetBoolFromObjectValue(reader["MAC2_TIMESLOTENABLED"].ToString());
                                    else
                                    {
                                        CardEnvs[i].TimeSlotEnable = false;
                                        break;
                                    }
                                    isFirst = false;
                                }
                            }
                            else
                                CardEnvs[i].TimeSlotEnable = true;
                            reader.Close();
                        }
                        else if (CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Elvox_FlatCalraVia || CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Calravia_FlatSFERA || CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Calravia_FlatLIGHT || CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Elvox_FlatAtlantic || CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Calravia_Pass || CardEnvs[i].AccessControlManufacturerSystem == Enum.ManufacturerSystem.Elvox_Pass)
                            CardEnvs[i].TimeSlotEnable = false;
                        else
                            CardEnvs[i].TimeSlotEnable = true;
                        // Lock query as in the other overload, restricted to the two named device
                        // families attached to this environment.
                        cmd.CommandText = "SELECT DISTINCT ISNULL([LOCKED], 0) AS LOCKED FROM [DEVICES] WHERE [ID_MELVETO_DEVICE] IN (SELECT [ID] FROM [KNOWN_DEVICES] WHERE [DEVICE_FAMILY] IN (" + ((int)Enum.DeviceFamily.Mac2).ToString() + ", " + ((int)Enum.DeviceFamily.Mac1).ToString() + ")) AND [ID] IN (SELECT [ID_DEVICE] FROM [ENVIRONMENT_DEVICES] WHERE [ID_ENVIRONMENT]=" + CardEnvs[i].IDEnvironment.ToString() + ")";
                        reader = cmd.ExecuteReader();
                        // Counters reset for each environment, so one environment's devices never
                        // affect another's state.
                        if (reader.HasRows)
                        {
                            int lockednum = 0;
                            int unlockednum = 0;
                            int devicescount = 0;
                            while (reader.Read())
                            {
                                devicescount++;
                                if (!DBNull.Value.Equals(reader["LOCKED"]))
                                {
                                    if (Conversion.GetBoolFromObjectValue(reader["LOCKED"].ToString()))
                                        lockednum++;
                                    else
                                        unlockednum++;
                                }
                                else
                                    unlockednum++;
                            }
                            // For example, a single distinct row with LOCKED = 1 gives lockednum 1
                            // equal to devicescount 1, so AllDevicesLocked.
                            if (lockednum == devicescount)
                                CardEnvs[i].Locked = Enum.EnvironmentDeviceLockedState.AllDevicesLocked;
                            else if (unlockednum == devicescount)
                                CardEnvs[i].Locked = Enum.EnvironmentDeviceLockedState.AllDevicesUnlocked;
                            else
                                CardEnvs[i].Locked = Enum.EnvironmentDeviceLockedState.OneOrMoreDevicesLocked;
                        }
                        else
                            CardEnvs[i].Locked = Enum.EnvironmentDeviceLockedState.AllDevicesUnlocked;
                        reader.Close();
                    }
                    con.Close();
                    // Reached only after every card-environment has been enriched.
                    result = true;
                }
                else
                    throw new Exception();
            }
            catch (Exception e)
            {
                exception = e;
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "WWW_GetCardEnvironments, exception: ", e.Message);
                result = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (con != null && con.State != System.Data.ConnectionState.Closed)
                    con.Close();
            }
            return result;
        }
        /// <summary>
        /// Builds but does not execute the base card-environment SELECT on the given connection.
        /// whereClause is appended after "WHERE 1=1", so callers pass fragments starting with "
        /// AND" or an empty string.
        /// </summary>
        public SqlCommand WWW_GetCardEnvironmentReader(SqlConnection connection, string whereClause)
        {
            SqlCommand cmd = new SqlCommand();
            try
            {
                cmd.Connection = connection;
                cmd.CommandType = CommandType.Text;
                // The family filter is part of the KNOWN_DEVICES join condition, not the WHERE
                // clause. Devices outside the listed families therefore keep their row with NULL
                // MANUFACTURER_SYSTEM instead of removing the card-environment. Results are
                // ordered by N_ROOM.
                cmd.CommandText = "SELECT DISTINCT CARD_ENVIRONMENT.ID, ENVIRONMENT.INSTANCEGUID, ENVIRONMENT.ID AS IDEnvironment, GATEWAYS.DESCRIPTION AS GATEWAY_DESCRIPTION, N_ROOM, DESCRIPTION_ENVIRONMENT, CARD_ENVIRONMENT.KIND AS CardEnvironmentKind, TYPE_ENVIRONMENT, NAME AS DESCRIPTION_TIMESLOT, TIME_SLOTS.ID AS IDTimeSlots, [VALID], [KNOWN_DEVICES].[MANUFACTURER_SYSTEM], ENVIRONMENT_AREA.ID_AREA AS ID_AREA, CARD_ENVIRONMENT.ID_CALENDAR AS ID_CALENDAR, CARD_ENVIRONMENT.ID_TIMESLOT_2  " +
                    "FROM CARD_ENVIRONMENT " +
                    "LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.ID=CARD_ENVIRONMENT.ID_ENVIRONMENT " +
                    "LEFT OUTER JOIN TIME_SLOTS ON TIME_SLOTS.ID=CARD_ENVIRONMENT.ID_TIMESLOT " +
                    "LEFT OUTER JOIN ENVIRONMENT_DEVICES ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT_DEVICES.ID_ENVIRONMENT " +
                    "LEFT OUTER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID " +
                    "LEFT OUTER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID " +
                    "AND (KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Matix3CC).ToString() +
                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Mac2).ToString() +
                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Matix4CC).ToString() +
                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Mac7S).ToString() +
                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Matix3CCX).ToString() +
                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Matix5CC).ToString() +
                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.SimonitoWay).ToString() +
                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Mac7).ToString() +
                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Mac1).ToString() +
                    ")" +
                    "LEFT OUTER JOIN GATEWAYS ON GATEWAYS.INSTANCEGUID = ENVIRONMENT.INSTANCEGUID " +
                    "LEFT OUTER JOIN ENVIRONMENT_AREA ON ENVIRONMENT.ID = ENVIRONMENT_AREA.ID_ENVIRONMENT " +
                    "WHERE 1=1 " + whereClause + " ORDER BY N_ROOM;";
            }
            catch (Exception e) {
                // If building fails, the error is only logged and the partly set command is still
                // returned to the caller.
                if (_bigLogger != null) 
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "WWW_GetCardEnvironmentReader, exception: ", e.Message);
            }
            // The caller owns the returned command and runs it on the connection it supplied,
            // which must already be open when executed.
            return cmd;
        }
        #endregion
        #region Card permission
        /// <summary>
        /// Returns if current user can modify data of given card
        /// </summary>
        /// <param name="CardNumber">Card number to verify (0 to search by card code)</param>		
        /// <param name="CardCode">Card code to verify when card number is 0</param>		
        /// <returns>True if current user is allowed to modify data</returns>
        public bool isMyCard(int CardNumber, string CardCode)
        {
            // With the group setting off, every card counts as the current user's and the method
            // returns true without querying.
            bool result = false;

            bool ViewCustomerStaffDividedByUserGroup = DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "ViewCustomerStaffDividedByUserGroup", "VALUE", false, true);

            SqlConnection con = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader reader = null;
            if (ViewCustomerStaffDividedByUserGroup)
            {
                try
                {
                    cmd = new SqlCommand();
                    con.ConnectionString = _connectionString;
                    cmd.Connection = con;
                    cmd.CommandType = CommandType.Text;
                    con.Open();

                    // CardNumber 0 selects a card of kind PaperClip by CardCode; any other value
                    // selects a card of kind Card_NumGestore by that number.
                    string FindCardCondition = (CardNumber == 0)
                        ? ("(CARD_KIND = " + ((int)Enum.CardKind.PaperClip).ToString() + " AND CARD_CODE = @CardCode)")
                        : ("(CARD_KIND = " + ((int)Enum.CardKind.Card_NumGestore).ToString() + " AND CARD_NUMBER = " + CardNumber.ToString() +
                        ")");
                    // The code is sent as a SQL parameter, with a null CardCode becoming an empty
                    // string. The parameter is added even when the number branch does not use it.
                    cmd.Parameters.AddWithValue("@CardCode", CardCode ?? string.Empty);


                    // A card qualifies when its customer was created by a user sharing a user
                    // group with currentUserID. It also qualifies when its ID exceeds a threshold:
                    // 0 when currentUserID is in user group 1, otherwise 2 raised to 31, which no
                    // int ID exceeds. So group 1 members match any card found by the condition.
                    cmd.CommandText = "SELECT * FROM CARDS WHERE " + FindCardCondition + " AND (ID_CUSTOMER IN " +
                        "(select id from CUSTOMERS_STAFF where CUSTOMERS_STAFF.id_creator_user in  (SELECT DISTINCT [USERS_USERGROUPS].ID_USER FROM [USERS_USERGROUPS]  INNER JOIN [USERS_USERGROUPS] as USERS_USERGROUPS2 on [USERS_USERGROUPS].ID_USERGROUP = USERS_USERGROUPS2.ID_USERGROUP WHERE [USERS_USERGROUPS2].ID_USER = " + currentUserID.ToString() + "))" +
                        "  OR (CARDS.ID > " +
                        " (SELECT CASE WHEN" +
                        "(SELECT COUNT(*) FROM [USERS_USERGROUPS] WHERE [USERS_USERGROUPS].ID_USER = " + currentUserID.ToString() + " AND [USERS_USERGROUPS].ID_USERGROUP = 1) >= 1" +
                        "  THEN 0 ELSE Power(cast(2 as varchar), (32) - 1) END))) ;";

                    reader = cmd.ExecuteReader();
                    // Any returned row means the card is visible to the current user.
                    if (reader.HasRows)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                    reader.Close();
                    con.Close();
                }
                catch (Exception e)
                {
                    if (_bigLogger != null)
                        _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "isMyCard, exception: ", e.Message);
                    // Any error, including a failed connection, yields false, so access is denied
                    // when the check cannot run.
                    result = false;
                }
                finally
                {
                    if (reader != null && !reader.IsClosed)
                        reader.Close();
                    if (con != null && con.State != System.Data.ConnectionState.Closed)
                        con.Close();
                }
            }
            else
            {
                // The setting is off, so no ownership restriction applies.
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns if the given creator user belongs to a user group of the current user
        /// </summary>
        /// <param name="IDCreatorUser">Creator user ID to verify</param>		
        /// <returns>True if current user is allowed to modify data</returns>
        public bool isInMyUserGroup(int IDCreatorUser)
        {
            // Same pattern as isMyCard, but checks a creator user ID instead of a card.
            bool result = false;

            // With the setting off the method returns true at once and IDCreatorUser is not
            // checked.
            bool ViewCustomerStaffDividedByUserGroup = DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "ViewCustomerStaffDividedByUserGroup", "VALUE", false, true);

            SqlConnection con = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader reader = null;
            if (ViewCustomerStaffDividedByUserGroup)
            {
                try
                {
                    cmd = new SqlCommand();
                    con.ConnectionString = _connectionString;
                    cmd.Connection = con;
                    cmd.CommandType = CommandType.Text;
                    con.Open();

                    

                    // The first SELECT returns the creator when they share a user group with
                    // currentUserID. The UNION adds the creator when they exist in USERS and their
                    // ID exceeds the threshold: 0 for members of user group 1, otherwise 2 raised
                    // to 31. For example, a group 1 member asking about existing user 7 gets a row
                    // because 7 > 0.
                    cmd.CommandText = "(SELECT DISTINCT [USERS_USERGROUPS].ID_USER FROM [USERS_USERGROUPS]  INNER JOIN [USERS_USERGROUPS] as USERS_USERGROUPS2 on [USERS_USERGROUPS].ID_USERGROUP = USERS_USERGROUPS2.ID_USERGROUP WHERE [USERS_USERGROUPS2].ID_USER = " + currentUserID.ToString() +" AND USERS_USERGROUPS.ID_USER = "+IDCreatorUser.ToString()+")" +
                        "  UNION (SELECT USERS.ID FROM USERS WHERE USERS.ID = " + IDCreatorUser.ToString() + " AND  " + IDCreatorUser.ToString() + ">" +
                        "  (SELECT CASE WHEN" +
                        "(SELECT COUNT(*) FROM [USERS_USERGROUPS] WHERE [USERS_USERGROUPS].ID_USER = " + currentUserID.ToString() + " AND [USERS_USERGROUPS].ID_USERGROUP = 1) >= 1" +
                        "  THEN 0 ELSE Power(cast(2 as varchar), (32) - 1) END)) ;";

                    reader = cmd.ExecuteReader();
                    // Any row from either branch of the UNION grants access.
                    if (reader.HasRows)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                    reader.Close();
                    con.Close();
                }
                catch (Exception e)
                {
                    if (_bigLogger != null)
                        _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "isMyCard, exception: ", e.Message);
                    // Errors deny access, matching isMyCard.
                    result = false;
                }
                finally
                {
                    if (reader != null && !reader.IsClosed)
                        reader.Close();
                    if (con != null && con.State != System.Data.ConnectionState.Closed)
                        con.Close();
                }
            }
            else
            {
                result = true;
            }
            return result;
        }
        #endregion

        #region Customer methods

        /// <summary>
        /// Get a list of Customers filtered by SearchText and if is needed also by State
        /// </summary>
        /// <param name="Kind">Identify customer or staff kind</param>
		/// <param name="SearchText">Text to search</param>
		/// <param name="SearchOnlyInSurname">True if the text must be searched only in the surname</param>		
        /// <param name="State">Customer or staff state (if parameter is negative don't care about state)</param>		
        /// <param name="CustomerStaff">In output it returns the List of customers or staffs</param>
        /// <param name="exception">In output it returns the exception, if happens during execution of method</param>
        public bool WWW_GetCustomerStaffBySearchText(BIG.Static.Enum.CustomerStaffTypeID Kind, String SearchText, bool SearchOnlyInSurname, Int32 State, out List<BIGCustomerStaffSearch> CustomerStaff, out Exception exception)
        {
            // The database query filters only by Kind; text and state filters are applied in
            // memory below. SearchText must be non-null, and an empty string skips the text
            // filter.
            bool res = false;

            // The fragment starts with " AND" to extend the WHERE clause built by
            // WWW_GetCustomerStaffByWhereClause.
            string whereCondition = " AND ID_TYPE = " + ((int)Kind).ToString();
            
            if (this.WWW_GetCustomerStaffByWhereClause(whereCondition, out CustomerStaff, out exception))
            {
                res = true;

                // Iterates over an array copy so entries can be removed from CustomerStaff during
                // the loop without invalidating the enumeration.
                foreach (BIGCustomerStaffSearch customer in CustomerStaff.ToArray())
                {
                    // The match is case-insensitive through ToUpper. A customer is dropped when
                    // the surname lacks the text and either only the surname is searched or the
                    // name also lacks it. For example, text "ro" keeps surname "Rossi" but drops
                    // name-only matches when SearchOnlyInSurname is true.
                    if (SearchText.Length > 0)
                        if (!customer.Surname.ToUpper().Contains(SearchText.ToUpper()))
                            if (SearchOnlyInSurname || !customer.Name.ToUpper().Contains(SearchText.ToUpper()))
                                CustomerStaff.Remove(customer);

                    // A negative State disables the state filter. A customer failing both filters
                    // is removed twice, and the second List.Remove simply returns false.
                    if (State >= 0)
                        if (customer.Status != State)
                            CustomerStaff.Remove(customer);
                }
            }

            // True reflects only the database query's success; the filtered list may be empty.
            return res;
        }


        /// <summary>
        /// Forwards to the overload that takes an extra int argument, passing 0 for it, and returns
        /// that overload's result and out values.
        /// </summary>
        public bool WWW_GetCustomerStaffBySurnameName(BIG.Static.Enum.CustomerStaffTypeID Kind, String Surname, String Name, out List<BIGCustomerStaffSearch> CustomerStaff, out Exception exception)
        {
            return this.WWW_GetCustomerStaffBySurnameName(Kind, Surname, Name, 0, out CustomerStaff, out exception);
        }



        #endregion
        #endregion
    }
}
