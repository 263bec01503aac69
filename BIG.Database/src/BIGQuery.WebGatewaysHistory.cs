/*
 * Reads data for the web API from SQL Server into lists of domain objects: room reservations,
 * areas with their rooms, room preconditioning settings, gateways, card programmers, and access
 * and alarm history. Each query method opens its own connection, builds the SQL text, and turns
 * each row into an object by passing the reader to that object's constructor. Each method reports
 * success as a bool and sends results through out parameters. Errors are caught and logged rather
 * than thrown. Several methods keep only rows that the current user may see, through
 * GetPermissionObjectByIDUserObjectID, and skip that check when currentUserID is -1.
 */
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Newtonsoft.Json;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Excel = DocumentFormat.OpenXml.Office2010.Excel;
using System.Data.SqlClient;

using BIGServer3;

namespace BIG.Database
{
    public partial class BIGQuery
    {

        #region WebApi

        /// <summary>
        /// Returns the reservations matching Where, ordered by arrival date. Where is appended
        /// right after "WHERE 1=1 ", so it must be empty or start with " AND ...". When
        /// LoadRelatedCards is set, each reservation's ListCards is also filled. Returns false only
        /// when an exception occurs, and that exception is handed back. An empty result still
        /// returns true.
        /// </summary>
        public bool WWW_GetEnvironmentReservationByWhereClause(string Where, out List<BIGEnvironmentReservation> ListReservations, out Exception exception, bool LoadRelatedCards = false)
        {
            bool res = false;
            exception = null;
            ListReservations = new List<BIGEnvironmentReservation>();
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    SqlCommand comm = new SqlCommand();
                    comm.Connection = conn;
                    conn.Open();
                    // ID_CUSTOMER falls back to 0 when a reservation has no customer. The
                    // CUSTOMERS_STAFF join only matches rows of the customer type, so staff
                    // records never supply the name columns. ID_ROOM is the environment id, which
                    // the permission check below reads.
                    comm.CommandText = "SELECT ENVIRONMENT_CUSTOMERS.ID, ISNULL(ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, 0) AS ID_CUSTOMER, DATE_ARRIVAL, DATE_DEPARTURE, [STATE], SURNAME, [NAME], N_ROOM, [ID_BIGLOGIC_PRECONDITIONING], [ID_BIGLOGIC_PRECONDITIONING_END], ENVIRONMENT.ID AS ID_ROOM, "
                        + "  ENVIRONMENT_CUSTOMERS.AUTOCHECKIN,"
                        + "  ENVIRONMENT_CUSTOMERS.AUTOCHECKOUT,"
                        + "  ENVIRONMENT_CUSTOMERS.ALLDAY,"
                        + "  ENVIRONMENT_CUSTOMERS.RESERVATION_CODE"
                        + " FROM ENVIRONMENT_CUSTOMERS LEFT OUTER JOIN CUSTOMERS_STAFF ON CUSTOMERS_STAFF.ID=ENVIRONMENT_CUSTOMERS.ID_CUSTOMER AND CUSTOMERS_STAFF.ID_TYPE=" + ((int)global::BIG.Static.Enum.CustomerStaffTypeID.Customer).ToString() + " LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.ID = ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT WHERE 1=1 " + Where + " ORDER BY DATE_ARRIVAL;";

                    SqlDataReader reader = comm.ExecuteReader();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // The row is kept when no user is set (currentUserID == -1) or when
                            // that user has ImageMap permission on the reservation's room. Any
                            // other negative currentUserID keeps no rows at all.
                            if ((currentUserID > -1 && GetPermissionObjectByIDUserObjectID(currentUserID, Convert.ToInt32(reader["ID_ROOM"]), PermissionObjectKind.ImageMap)) || currentUserID == -1)
                            {
                                ListReservations.Add(new BIGEnvironmentReservation(ref reader));
                            }
                        }
                    }
                    // The reader is closed before the card loading starts, so all reservations are
                    // already in memory when the loop runs.
                    reader.Close();
                    if (LoadRelatedCards)
                    {
                        foreach (var reservation in ListReservations)
                        {
                            List<BIGCard> cards;
                            Exception ex2;
                            // Each reservation's cards are loaded one by one. If loading fails,
                            // ListCards keeps whatever the BIGEnvironmentReservation constructor
                            // set, and the error is neither reported nor returned.
                            if (WWW_GetCardsByIDReservation(reservation.ID, out cards, out ex2))
                            {
                                reservation.ListCards = cards;
                            }
                        }
                    }
                }
                res = true;
            }
            catch (Exception ex)
            {
                exception = ex;
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetEnvironmentReservationByWhereClause, exception: ", ex.Message);
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Returns true when any of the seven "HolderPID_AccessType1..7" addresses of the room is
        /// assigned and has the value "1". Values come from the live tree of Bigsrv3, not from the
        /// database. Returns false when none match, when an address is missing, or when an
        /// exception is logged.
        /// </summary>
        public bool SomeoneInRoom(ref BIGServer3.BIGServer Bigsrv3, int IDEnvironment)
        {
            bool res = false;
            BIGServer3.Address p1 = null;
            BIGServer3.Address p2 = null;
            BIGServer3.Address p3 = null;
            BIGServer3.Address p4 = null;
            BIGServer3.Address p5 = null;
            BIGServer3.Address p6 = null;
            BIGServer3.Address p7 = null;
            try
            {
                BIGAddressDB HolderPID_AccessType1_DB;
                BIGAddressDB HolderPID_AccessType2_DB;
                BIGAddressDB HolderPID_AccessType3_DB;
                BIGAddressDB HolderPID_AccessType4_DB;
                BIGAddressDB HolderPID_AccessType5_DB;
                BIGAddressDB HolderPID_AccessType6_DB;
                BIGAddressDB HolderPID_AccessType7_DB;
                // Finds the known-device id used as the key in every address lookup below. The
                // lookup arguments are fixed, so every room is checked against the same device
                // type.
                int IDKnownDevice_Melveto = IDKnowDevice("MELVETO", DeviceFamily.Hollow24, ManufacturerSystem.Melveto, 14453);
                // Each property is looked up by room, property name and device. If the database
                // has no row for it, the matching p variable stays null and is skipped in the
                // checks below.
                if (GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType1", IDKnownDevice_Melveto, out HolderPID_AccessType1_DB))
                {
                    // Address2Address resolves the stored instance GUID and address to a live
                    // Address object. Its Value and ValueAssigned fields hold the current reading.
                    p1 = Bigsrv3.UserLoggedTree.Address2Address(HolderPID_AccessType1_DB.InstanceGUID, HolderPID_AccessType1_DB.Address);
                }
                if (GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType2", IDKnownDevice_Melveto, out HolderPID_AccessType2_DB))
                {
                    p2 = Bigsrv3.UserLoggedTree.Address2Address(HolderPID_AccessType2_DB.InstanceGUID, HolderPID_AccessType2_DB.Address);
                }
                if (GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType3", IDKnownDevice_Melveto, out HolderPID_AccessType3_DB))
                {
                    p3 = Bigsrv3.UserLoggedTree.Address2Address(HolderPID_AccessType3_DB.InstanceGUID, HolderPID_AccessType3_DB.Address);
                }
                if (GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType4", IDKnownDevice_Melveto, out HolderPID_AccessType4_DB))
                {
                    p4 = Bigsrv3.UserLoggedTree.Address2Address(HolderPID_AccessType4_DB.InstanceGUID, HolderPID_AccessType4_DB.Address);
                }
                if (GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType5", IDKnownDevice_Melveto, out HolderPID_AccessType5_DB))
                {
                    p5 = Bigsrv3.UserLoggedTree.Address2Address(HolderPID_AccessType5_DB.InstanceGUID, HolderPID_AccessType5_DB.Address);
                }
                if (GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType6", IDKnownDevice_Melveto, out HolderPID_AccessType6_DB))
                {
                    p6 = Bigsrv3.UserLoggedTree.Address2Address(HolderPID_AccessType6_DB.InstanceGUID, HolderPID_AccessType6_DB.Address);
                }
                if (GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType7", IDKnownDevice_Melveto, out HolderPID_AccessType7_DB))
                {
                    p7 = Bigsrv3.UserLoggedTree.Address2Address(HolderPID_AccessType7_DB.InstanceGUID, HolderPID_AccessType7_DB.Address);
                }

                // The checks run in order from p1 to p7, and the first one that matches returns
                // true. An address only counts if its value has actually been assigned, so a
                // default "1" that was never received does not count.
                if ((p1 != null && p1.Value == "1") && p1.ValueAssigned)
                {
                    return true;
                }
                if ((p2 != null && p2.Value == "1") && p2.ValueAssigned)
                {
                    return true;
                }
                else if ((p3 != null && p3.Value == "1") && p3.ValueAssigned)
                {
                    return true;
                }
                else if ((p4 != null && p4.Value == "1") && p4.ValueAssigned)
                {
                    return true;
                }
                else if ((p5 != null && p5.Value == "1") && p5.ValueAssigned)
                {
                    return true;
                }
                else if ((p6 != null && p6.Value == "1") && p6.ValueAssigned)
                {
                    return true;
                }
                else if ((p7 != null && p7.Value == "1") && p7.ValueAssigned)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A failure in any lookup ends the method with false, even if an earlier address
                // already held "1", because the checks only run after all seven lookups.
                if (_bigLogger != null) _bigLogger.LogException(ex);
                res = false;
            }
            finally
            {
                // The finally block still runs on the early returns above. It only clears local
                // references.
                p1 = null;
                p2 = null;
                p3 = null;
                p4 = null;
                p5 = null;
                p6 = null;
                p7 = null;
            }
            return res;

        }

        /// <summary>
        /// Returns all areas by passing the always-true condition "1=1".
        /// </summary>
        public bool WWW_GetAreas(out List<BIGArea> Areas, out Exception Exception)
        {
            return WWW_GetAreaByWhereCluse("1=1", out Areas, out Exception);
        }

        /// <summary>
        /// Unlike the other methods here, where is the whole WHERE condition, not an " AND ..."
        /// suffix. Returns false both on error and when no area matches. For example, "ID=5" with
        /// no such row gives false with an empty Areas list and a null Exception.
        /// </summary>
        public bool WWW_GetAreaByWhereCluse(string where, out List<BIGArea> Areas, out Exception Exception)
        {
            bool res = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand comm = null;
            SqlDataReader reader = null;
            Areas = new List<BIGArea>();
            Exception = null;
            try
            {
                comm = new SqlCommand();
                conn.ConnectionString = _connectionString;
                comm.Connection = conn;
                comm.CommandType = CommandType.Text;
                conn.Open();

                // Missing PARENT_AREA and CUSTOM_ID values become -1, so BIGArea reads -1 to mean
                // "none".
                comm.CommandText = "SELECT ID, DESCRIPTION_AREA, INSTANCEGUID, ISNULL(PARENT_AREA, -1) AS PARENT_AREA, CUSTOM_DESCRIPTION, ORDER_NUMBER, ISNULL(CUSTOM_ID, -1) AS CUSTOM_ID, KIND FROM AREAS WHERE " + where;
                reader = comm.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Areas.Add(new BIGArea(ref reader));
                    }
                    res = true;
                }
                else
                {
                    res = false;
                }
                // The first reader must be closed before the loop reuses the same command and
                // connection. By default an ADO.NET connection allows only one open reader at a
                // time.
                reader.Close();
                // One extra query runs for each area to fill EnvironmentIDs from the
                // ENVIRONMENT_AREA link table. For example, 10 areas cause 11 round trips.
                foreach (var area in Areas)
                {
                    comm.CommandText = "SELECT ID_ENVIRONMENT AS EnvironmentIds FROM [ENVIRONMENT_AREA] WHERE [ID_AREA]=" + area.ID.ToString();
                    reader = comm.ExecuteReader();
                    while (reader.Read())
                    {
                        area.EnvironmentIDs.Add(Convert.ToInt32(reader["EnvironmentIds"]));
                    }
                    reader.Close();
                }
                conn.Close();

            }
            catch (Exception ex)
            {

                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetAreaByWhereCluse, exception: ", ex.Message);
                res = false;
                Exception = ex;

            }
            finally
            {
                // The finally block closes the reader and connection only if an exception left
                // them open. On success both are already closed.
                if (reader != null && reader.IsClosed == false)
                {
                    reader.Close();
                }
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            return res;
        }
        /// <summary>
        /// Returns the preconditioning settings of every room the current user may see.
        /// </summary>
        public bool WWW_GetEnvironmentPreconditiong(out List<BIGEnvironmentPreconditioning> environmentPreconditioning)
        {
            return WWW_GetEnvironmentPreconditiong("", out environmentPreconditioning);
        }
        /// <summary>
        /// Reads only environments of the room type. where is appended after that filter, so it
        /// must be empty or start with " AND ...". Returns true even when there are no rows. On
        /// error it returns false and only logs the exception, because there is no exception out
        /// parameter.
        /// </summary>
        public bool WWW_GetEnvironmentPreconditiong(string where, out List<BIGEnvironmentPreconditioning> environmentPreconditioning)
        {
            bool res = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;
            environmentPreconditioning = new List<BIGEnvironmentPreconditioning>();

            try
            {
                SqlCommand comm = new SqlCommand();
                conn.ConnectionString = _connectionString;
                comm.Connection = conn;
                comm.CommandType = CommandType.Text;
                conn.Open();

                comm.CommandText = "SELECT ID, DESCRIPTION_ENVIRONMENT, N_ROOM, [PRECONDITIONING],[PRECONDITIONING_MINUTES], [PRECONDITIONING_MODE], [PRECONDITIONING_IDSCENARIO], [PRECONDITIONING_COMMANDS], [PRECONDITIONING_END], [PRECONDITIONING_END_ACTIVATION], [PRECONDITIONING_END_MODE], [PRECONDITIONING_END_IDSCENARIO], [PRECONDITIONING_END_COMMANDS], [PRECONDITIONING_IN_PROGRESS], [PRECONDITIONING_ACTIVATION] "
                    + "FROM [ENVIRONMENT] WHERE [ENVIRONMENT].TYPE_ENVIRONMENT = " + ((int)global::BIG.Static.Enum.EnvironmentType.Room).ToString() + " " + where;
                reader = comm.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Same permission rule as for reservations, but here the key is the
                        // environment ID itself.
                        if ((currentUserID > -1 && GetPermissionObjectByIDUserObjectID(currentUserID, Convert.ToInt32(reader["ID"]), PermissionObjectKind.ImageMap)) || currentUserID == -1)
                        {
                            environmentPreconditioning.Add(new BIGEnvironmentPreconditioning(ref reader));
                        }
                    }
                }
                reader.Close();
                conn.Close();
                res = true;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetEnvironmentPreconditiong, exception: ", ex.Message);
                res = false;
            }
            finally
            {
                if (reader != null && reader.IsClosed == false)
                {
                    reader.Close();
                }
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            return res;
        }

        /// <summary>
        /// Returns every gateway by passing an empty extra clause.
        /// </summary>
        public bool WWW_GetFinalGateways(out List<BIGFinalGateway> Gateways, out Exception exception)
        {
            return WWW_GetFinalGatewaysByWhereClause("", out Gateways, out exception);
        }

        /// <summary>
        /// kind is a number formatted into the SQL as " AND [GATEWAYS].KIND = n".
        /// </summary>
        public bool WWW_GetFinalGatewaysByKind(int kind, out List<BIGFinalGateway> Gateways, out Exception exception)
        {
            return WWW_GetFinalGatewaysByWhereClause(" AND [GATEWAYS].KIND = " + kind.ToString(), out Gateways, out exception);
        }

        /// <summary>
        /// Lists the gateways ordered by kind and then description, each with its number of failed
        /// bus operations. where must be empty or start with " AND ...". Returns false when no
        /// gateway matches, as well as on error.
        /// </summary>
        public bool WWW_GetFinalGatewaysByWhereClause(string where, out List<BIGFinalGateway> Gateways, out Exception excetpion)
        {
            bool res = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;
            Gateways = new List<BIGFinalGateway>();
            excetpion = null;
            try
            {
                Gateways.Clear();
                SqlCommand comm = new SqlCommand();
                conn.ConnectionString = _connectionString;
                comm.Connection = conn;
                comm.CommandType = CommandType.Text;
                conn.Open();
                // COUNT on the joined FAILED_BUS_OPERATION.ID ignores the NULLs produced by the
                // outer join. A gateway with no failures therefore gets 0, not 1. Every
                // non-aggregated column must appear in the GROUP BY.
                comm.CommandText =
                    "SELECT [GATEWAYS].ID, [GATEWAYS].[INSTANCEGUID],[GATEWAYS].[ACTIVE], [GATEWAYS].[DESCRIPTION],[GATEWAYS].[KIND]," +
                    "COUNT([FAILED_BUS_OPERATION].[ID]) AS FAILEDBUSOPERATIONS, STATUS " +
                    "FROM [GATEWAYS] LEFT OUTER JOIN [FAILED_BUS_OPERATION] ON [FAILED_BUS_OPERATION].[INSTANCEGUID]=[GATEWAYS].[INSTANCEGUID] WHERE 1=1 " + where +
                    " GROUP BY [GATEWAYS].ID, [GATEWAYS].ACTIVE, [GATEWAYS].[INSTANCEGUID],[DESCRIPTION],[GATEWAYS].[KIND], STATUS " +
                    "ORDER BY [GATEWAYS].[KIND],[DESCRIPTION]";
                reader = comm.ExecuteReader();


                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Gateways.Add(new BIGFinalGateway(ref reader));
                    }
                    res = true;
                }
                else
                {
                    res = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                excetpion = ex;
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetFinalGatewaysByWhereClause, exception: ", ex.Message);
                res = false;
            }
            finally
            {
                if (reader != null && reader.IsClosed == false)
                {
                    reader.Close();
                }
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            return res;
        }

        /// <summary>
        /// Lists gateways that can program cards: those whose device is flagged
        /// MAC2_USEASPROGRAMMER, and gateways of the two card programmer kinds. Returns true on
        /// success even when the list is empty.
        /// </summary>
        public bool WWW_GetCardProgrammers(out List<BIGCardProgrammer> ListCardProgrammers, out Exception excetpion)
        {
            bool res = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand comm = null;
            SqlDataReader reader = null;
            ListCardProgrammers = new List<BIGCardProgrammer>();
            excetpion = null;
            try
            {
                comm = new SqlCommand();
                conn.ConnectionString = _connectionString;
                comm.Connection = conn;
                comm.CommandType = CommandType.Text;
                conn.Open();

                // The WHERE filter on a DEVICES column makes the LEFT JOIN keep device-less
                // gateways only through the KIND test. Those rows get IDMac -1 from ISNULL.
                comm.CommandText = "SELECT [GATEWAYS].[INSTANCEGUID], [GATEWAYS].[DESCRIPTION], [GATEWAYS].[KIND], ISNULL(DEVICES.ID, -1) AS IDMac FROM [GATEWAYS] LEFT JOIN DEVICES ON GATEWAYS.INSTANCEGUID = DEVICES.[INSTANCEGUID]  WHERE DEVICES.[MAC2_USEASPROGRAMMER] = 1 OR KIND IN ( " + ((int)global::BIG.Static.Enum.GatewayKind.CardProgammerZ38EthA).ToString() + " , " + ((int)global::BIG.Static.Enum.GatewayKind.CardProgammerZ38USBA).ToString() + ")";
                reader = comm.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ListCardProgrammers.Add(new BIGCardProgrammer(ref reader));
                    }
                }
                reader.Close();
                conn.Close();
                res = true;
            }
            catch (Exception ex)
            {
                excetpion = ex;
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetCardProgrammers, exception: ", ex.Message);
                res = false;
            }
            finally
            {
                if (reader != null && reader.IsClosed == false)
                {
                    reader.Close();
                }
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            return res;
        }

        /// <summary>
        /// Returns access events filtered by room description, room number, time range, card and
        /// result code, newest first. It then removes events whose card creator is not in the
        /// user's group, and events whose customer name lacks CustomerName. Empty strings and
        /// CardID &lt; 0 disable their filters. Errors are only logged, and the method returns
        /// false.
        /// </summary>
        public bool WWW_GetHistoryAccesses(string CustomerName, string NRoom, string EnvironmentDescription, string FromDay, string ToDay, int Result, int CardID, out List<BIGHistoryAccess> ListHistoryAccess)
        {

            bool res = false;
            // This setting is passed to each BIGHistoryAccess so the object can read customer and
            // staff data that may be encrypted. The customer name filter below runs on the values
            // the object ends up holding.
            bool UseCryptographyOnCustomerStaffData = DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, true);
            SqlConnection conn = new SqlConnection();
            SqlCommand comm = null;
            SqlDataReader reader = null;
            int idUserGroup = -1;
            // These are the six result codes selected when Result is 0. They are joined into an
            // SQL IN list.
            List<string> lsFindWrong = new List<string>() { ((int)global::BIG.Static.Enum.AccessResultType.ACCESS_NOT_FOUND).ToString(), ((int)global::BIG.Static.Enum.AccessResultType.ACCESS_OBJECT_REQUIRED).ToString(), ((int)global::BIG.Static.Enum.AccessResultType.ACCESS_OBJECT_NOT_FOUND).ToString(), ((int)global::BIG.Static.Enum.AccessResultType.ACCESS_NOT_VALID).ToString(), ((int)global::BIG.Static.Enum.AccessResultType.ACCESS_OBJECT_IN_STANDBY).ToString(), ((int)global::BIG.Static.Enum.AccessResultType.ACCESS_VERIFY_KO).ToString() };
            ListHistoryAccess = new List<BIGHistoryAccess>();
            // The permission filter on rooms is applied only when the
            // ViewCustomerStaffDividedByUserGroup setting is on. Otherwise idUserGroup stays -1
            // and every room passes.
            if (DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "ViewCustomerStaffDividedByUserGroup", "VALUE", false, true))
            {
                idUserGroup = currentUserID;
            }
            try
            {
                ListHistoryAccess.Clear();
                comm = new SqlCommand();
                conn.ConnectionString = _connectionString;
                comm.Connection = conn;
                comm.CommandType = CommandType.Text;
                conn.Open();
                comm.CommandText = "SELECT RESULT_EVENT, ACCESS_HISTORY.ID_DEVICE,ACCESS_HISTORY.CARDUID, ACCESS_HISTORY.CARD_NUMBER,ACCESS_HISTORY.ID_CREATOR_USER, ACCESS_HISTORY.CARD_CODE, ACCESS_HISTORY.CARD_KIND, ACCESS_HISTORY.CARD_IDENTIFICATION, CARDS.CARD_TYPE, CUSTOMER_NAME, DESCRIPTION_DEVICE, ACCESS_HISTORY.DESCRIPTION_ENVIRONMENT, ACCESS_HISTORY.[TIMESTAMP], ACCESS_HISTORY.N_ROOM, ENVIRONMENT.N_ROOM AS ENV_N_ROOM, ENVIRONMENT.ID AS ID_ENV "
                    + "FROM ACCESS_HISTORY LEFT OUTER JOIN ENVIRONMENT ON ACCESS_HISTORY.ID_ENVIRONMENT = ENVIRONMENT.ID LEFT OUTER JOIN CARDS ON ACCESS_HISTORY.ID_CARD = CARDS.ID LEFT OUTER JOIN CUSTOMERS_STAFF ON ACCESS_HISTORY.ID_CUSTOMER = CUSTOMERS_STAFF.ID"
                    + " WHERE [EVENT]=" + ((int)global::BIG.Static.Enum.AccessHistoryType.Access).ToString();

                // Each text filter matches either the description stored in the history row or the
                // current description of the linked environment. This way, events whose
                // environment link is missing can still match on the stored copy.
                if (EnvironmentDescription.Length > 0)
                {
                    comm.CommandText += " AND (ACCESS_HISTORY.DESCRIPTION_ENVIRONMENT LIKE '%" + Conversion.StrToSQL(EnvironmentDescription) + "%' OR ENVIRONMENT.DESCRIPTION_ENVIRONMENT LIKE '%" + Conversion.StrToSQL(EnvironmentDescription) + "%') ";
                }

                if (NRoom.Length > 0)
                {
                    comm.CommandText += " AND (ACCESS_HISTORY.N_ROOM LIKE '%" + Conversion.StrToSQL(NRoom) + "%' OR ENVIRONMENT.N_ROOM LIKE '%" + Conversion.StrToSQL(NRoom) + "%') ";
                }

                if (FromDay.Length > 0)
                {
                    // A bound containing "CONVERT" is treated as an SQL expression. Only the text
                    // between its first pair of single quotes is parsed with the invariant culture
                    // and sent as a parameter. Any other text goes through
                    // GetDateTimeWelbeRiaFormat and DateTimeToSQL and is written into the query as
                    // a literal.
                    if (FromDay.Contains("CONVERT"))
                    {
                        comm.CommandText += " AND ACCESS_HISTORY.[TIMESTAMP] >= @FromDay";
                        comm.Parameters.AddWithValue("@FromDay", DateTime.Parse(FromDay.Split('\'')[1], System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        comm.CommandText += " AND ACCESS_HISTORY.[TIMESTAMP] >= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(FromDay));
                    }
                }
                if (ToDay.Length > 0)
                {
                    if (ToDay.Contains("CONVERT"))
                    {
                        comm.CommandText += " AND ACCESS_HISTORY.[TIMESTAMP] <= @ToDay";
                        comm.Parameters.AddWithValue("@ToDay", DateTime.Parse(ToDay.Split('\'')[1], System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        comm.CommandText += " AND ACCESS_HISTORY.[TIMESTAMP] <= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(ToDay));
                    }
                }
                
                if (CardID >= 0)
                {
                    comm.CommandText += " AND ACCESS_HISTORY.[ID_CARD] = " + CardID.ToString();

                }
                // 999 disables the result filter. 40 selects ACCESS_OBJECT_DENIED, 0 selects the
                // six codes listed above, and 200 or more matches that exact code. Any other
                // value, such as 5 or 150, adds no filter and returns all results.
                if (Result != 999)
                {
                    if (Result == 40)
                    {
                        comm.CommandText += " AND RESULT_EVENT = " + ((int)global::BIG.Static.Enum.AccessResultType.ACCESS_OBJECT_DENIED).ToString();

                    }
                    else if (Result == 0)
                    {
                        comm.CommandText += " AND RESULT_EVENT IN ( " + string.Join(",", lsFindWrong.ToArray()) + ")";
                    }
                    else

                    if (Result >= 200)
                    {
                        comm.CommandText += " AND RESULT_EVENT = " + Result.ToString();
                    }
                }

                comm.CommandText += " ORDER BY [TIMESTAMP] DESC";
                reader = comm.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Events with no linked environment are checked with object id -1. They
                        // appear only when permission filtering is off or the user has permission
                        // on -1.
                        if ((idUserGroup > -1 && GetPermissionObjectByIDUserObjectID(idUserGroup, reader["ID_ENV"] == DBNull.Value ? -1 : Convert.ToInt32(reader["ID_ENV"]), PermissionObjectKind.ImageMap)) || idUserGroup == -1)
                        {
                            ListHistoryAccess.Add(new BIGHistoryAccess(UseCryptographyOnCustomerStaffData, ref reader));
                        }
                    }
                    // The loop runs over a copy made by ToArray, so Remove does not change the
                    // collection being enumerated. The name test compares upper-cased strings, so
                    // "ros" matches "Rossi".
                    foreach (var hi in ListHistoryAccess.ToArray())
                    {
                        hi.IsMyCard = isInMyUserGroup(hi.IdCreatorUser);
                        if (!hi.IsMyCard || (CustomerName != "" && !hi.CustomerName.ToUpper().Contains(CustomerName.ToUpper())))
                        {
                            ListHistoryAccess.Remove(hi);
                        }
                    }
                    // res is true whenever the query returned rows, even if the filtering above
                    // removed them all.
                    res = true;
                }
                else
                {
                    res = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {

                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetHistoryAccesses, exception: ", ex.Message);
                res = false;

            }
            finally
            {
                if (reader != null && reader.IsClosed == false)
                {
                    reader.Close();
                }
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            return res;
        }


        /// <summary>
        /// Same as the full overload, with no extra WHERE text.
        /// </summary>
        public bool WWW_GetHistoryAlarms(string Name, string Room, string FromDay, string ToDay, string FromDaySolution, string ToDaySolution, out List<BIGHistoryAlarm> Alarms)
        {
            return WWW_GetHistoryAlarms(Name, Room, FromDay, ToDay, FromDaySolution, ToDaySolution, "", out Alarms);
        }

        /// <summary>
        /// Returns logged alarms of the conditional-or-interrupt kind, newest first, filtered by
        /// description, room and two date ranges. Date bounds are whole days: FromDay starts at
        /// 00:00:00.000 and ToDay ends at 23:59:59.999, so equal values select one full day. Where
        /// is appended raw after the filters and must start with " AND ...". Returns false when
        /// nothing matches or on a logged error.
        /// </summary>
        public bool WWW_GetHistoryAlarms(string Name, string Room, string FromDay, string ToDay, string FromDaySolution, string ToDaySolution, string Where, out List<BIGHistoryAlarm> Alarms)
        {
            bool res = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand comm = null;
            SqlDataReader reader = null;
            Alarms = new List<BIGHistoryAlarm>();
            try
            {
                Alarms.Clear();
                comm = new SqlCommand();
                conn.ConnectionString = _connectionString;
                comm.Connection = conn;
                comm.CommandType = CommandType.Text;
                conn.Open();
                // Log rows whose description ends in "(RESET)" are always left out. The alarm
                // type's ON image and level are joined in for display.
                comm.CommandText = "SELECT BIGLOGICS_LOG.ID,BIGLOGICS_LOG.STATE,BIGLOGICS_LOG.[Description], BIGLOGICS_LOG.[TIMESTAMP], BIGLOGICS_LOG.TIMESTAMP_SOLUTION, BIGLOGICS_LOG.NOTES, BIGLOGICS_LOG.SOLVELATER_NOTES, BIGLOGICS_LOG.USERNAME,BIGLOGICS_LOG.[SOLVELATER_USERNAME], BIGLOGICS_LOG.PCNAME, ENVIRONMENT.N_ROOM, ENVIRONMENT.DESCRIPTION_ENVIRONMENT, TYPE_ALARM.[ID] AS ID_TYPEALARM_IMAGE, TYPE_ALARM.[DESCRIPTION] AS TYPE_DESCRIPTION, IMAGES.[IMAGE], TYPE_ALARM.LEVEL, BIGLOGICS_LOG.RESET_NOTES, BIGLOGICS_LOG.[RESET_USERNAME], BIGLOGICS_LOG.[RESET_TIMESTAMP] FROM BIGLOGICS_LOG LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.ID=BIGLOGICS_LOG.ID_ENVIRONMENT LEFT OUTER JOIN TYPE_ALARM ON TYPE_ALARM.ID=BIGLOGICS_LOG.ID_TYPEALARM LEFT OUTER JOIN IMAGES ON IMAGES.ID=TYPE_ALARM.ID_IMAGEON WHERE [Kind]=" + ((int)BIGLogicKind.ConditionalOrInterrupt).ToString() + " AND BIGLOGICS_LOG.[Description] NOT LIKE '%(RESET)'";
                if (Name.Length > 0)
                {
                    comm.CommandText += " AND BIGLOGICS_LOG.[Description] LIKE '%" + Conversion.StrToSQL(Name) + "%' ";
                }
                if (Room.Length > 0)
                {
                    // Room matches either the environment description or the room number, as a
                    // substring.
                    comm.CommandText += " AND (DESCRIPTION_ENVIRONMENT LIKE '%" + Conversion.StrToSQL(Room) + "%' OR N_ROOM LIKE '%" + Conversion.StrToSQL(Room) + "%') ";
                }
                if (FromDay.Length > 0)
                {
                    comm.CommandText += " AND BIGLOGICS_LOG.[TIMESTAMP] >= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(FromDay + " 00:00:00.000"));
                }
                if (ToDay.Length > 0)
                {
                    comm.CommandText += " AND BIGLOGICS_LOG.[TIMESTAMP] <= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(ToDay + " 23:59:59.999"));
                }
                // The solution-date bounds filter on TIMESTAMP_SOLUTION. A NULL value fails either
                // comparison, so setting either bound hides alarms that have no solution time.
                if (FromDaySolution.Length > 0)
                {
                    comm.CommandText += " AND TIMESTAMP_SOLUTION >= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(FromDaySolution + " 00:00:00.000"));
                }
                if (ToDaySolution.Length > 0)
                {
                    comm.CommandText += " AND TIMESTAMP_SOLUTION <= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(ToDaySolution + " 23:59:59.999"));
                }
                if (Where.Length > 0)
                {
                    comm.CommandText += Where;
                }
                comm.CommandText += " ORDER BY BIGLOGICS_LOG.[TIMESTAMP] DESC";
                reader = comm.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Alarms.Add(new BIGHistoryAlarm(ref reader));
                    }
                    res = true;
                }
                else
                {
                    res = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {

                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetHistoryAlarms, exception: ", ex.Message);
                res = false;
            }
            finally
            {
                if (reader != null && reader.IsClosed == false)
                {
                    reader.Close();
                }
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            return res;
        }

        /// <summary>
        /// Forwards to the overload that takes an extra clause, with an empty one.
        /// </summary>
        public bool WWW_GetHistoryLogics(string Name, BIGLogicKind Kind, string FromDay, string ToDay, out List<BIGHistoryLogic> Logics)
        {
            return WWW_GetHistoryLogics(Name, Kind, FromDay, ToDay, "", out Logics);
        }
        #endregion WebApi
    }
}
