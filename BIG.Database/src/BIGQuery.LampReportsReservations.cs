/*
 * Reads emergency-lighting devices, emergency lamp test reports and report details, measure units
 * and plant codes from SQL Server, and creates and edits access-control reservations. Each reader
 * method opens its own SqlConnection from _connectionString and runs a text query. It builds one
 * object per row by passing the reader to that object's constructor, and returns a bool with the
 * results in an out list. The report and detail lookups all go through a where-clause method that
 * appends caller text after "WHERE 1=1". The reservation methods change and save SelraLio records
 * and announce each change through BIGServer.Refresh; an edit that replaces preconditioning logics
 * retires the old ones on background tasks.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using BIGServer3;
using BIG.Static;
using BIG.Database.Classes;
using System.Data;
using BIG.Database.Classes.Web;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;

//  Classi per l'accesso ai dati di BigLogger via Sql
//
namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Builds the list of DALI and Helvar emergency-lighting devices, then adds four address
        /// descriptions to each one, looked up by property name through
        /// WWW_GetAddressPropertyByIDDevice. A lookup that returns false leaves that Param
        /// untouched and does not change the result. An exception returns false, and the out list
        /// keeps whatever devices were added before the failure.
        /// </summary>
        public bool WWW_GetEmergencyLampDevice(out List<BIGEmergencyLampDevice> emergencyLampDevices)
        {
            bool result = false;
            SqlConnection con = new SqlConnection();
            SqlCommand sqlCmdExecute;
            SqlDataReader sqlDRExecute = null;
            // The out list is created before the try, so callers get a non-null list even when
            // opening the connection throws.
            emergencyLampDevices = new List<BIGEmergencyLampDevice>();
            try
            {
                emergencyLampDevices.Clear();
                sqlCmdExecute = new SqlCommand();

                con.ConnectionString = _connectionString;
                sqlCmdExecute.Connection = con;
                sqlCmdExecute.CommandType = CommandType.Text;
                con.Open();
                // Devices are joined to their known-device type and optionally to their gateway.
                // The family filter uses the integer values of the two emergency-lighting
                // DeviceFamily members, and rows come back ordered by physical address. The
                // master-function join is a left outer join and none of its columns is selected,
                // so devices without a matching default master function are still returned.
                sqlCmdExecute.CommandText = "SELECT DEVICES.ID, DEVICES.DESCRIPTION, DEVICES.[PHYSICAL_ADDRESS], KNOWN_DEVICES.DEVICE_FAMILY, KNOWN_DEVICES.MANUFACTURER_SYSTEM, KNOWN_DEVICES.MANUFACTURER, GATEWAYS.DESCRIPTION AS GATEWAYS_DESCRIPTION, GATEWAYS.KIND AS GATEWAYS_KIND FROM DEVICES INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID LEFT OUTER JOIN MASTERFUNCTION_OBJECTS ON MASTERFUNCTION_OBJECTS.ID_DEVICE=DEVICES.ID AND MASTERFUNCTION_OBJECTS.ID_MASTERFUNCTION=DEVICES.ID_MASTERFUNCTIONDEFAULT LEFT OUTER JOIN GATEWAYS ON GATEWAYS.INSTANCEGUID = DEVICES.INSTANCEGUID WHERE 1=1 AND (KNOWN_DEVICES.DEVICE_FAMILY = " +
                                                 (int)BIG.Static.Enum.DeviceFamily.DALIEmergencylighting + " OR KNOWN_DEVICES.DEVICE_FAMILY = " +
                                                 (int)BIG.Static.Enum.DeviceFamily.HelvarEmergencylighting + ") ORDER BY PHYSICAL_ADDRESS;";
                sqlDRExecute = sqlCmdExecute.ExecuteReader();
                // With no rows the loop is skipped, the list stays empty and the method still
                // returns true.
                if (sqlDRExecute.HasRows)
                {
                    while (sqlDRExecute.Read())
                    {
                        // The reader is passed by ref, so the device constructor reads the columns
                        // of the current row.
                        emergencyLampDevices.Add(new BIGEmergencyLampDevice(ref sqlDRExecute));
                    }
                }
                // The reader is closed before the per-device lookups, so the loop below works only
                // on the finished in-memory list.
                sqlDRExecute.Close();

                // For each device, four address properties are fetched by fixed names chosen by
                // family. Each one found is stored as "Address - FullName"; for example, address
                // "1/0/1" with full name "Stairs" gives "1/0/1 - Stairs".
                for (int i = 0; i < emergencyLampDevices.Count; i++)
                {
                    BIGAddress address;
                    BIGAddress result1Address;
                    BIGAddress result2Address;
                    BIGAddress result3Address;

                    // DALI devices fill Param1 to Param4 from the gateway test trigger, test
                    // status, test result and test stop properties, in that order.
                    if (emergencyLampDevices[i].Family == BIG.Static.Enum.DeviceFamily.DALIEmergencylighting)
                    {
                        if (WWW_GetAddressPropertyByIDDevice("DALIGatewayEmergencyLightingPID_TestTrigger", emergencyLampDevices[i].ID, out address,true))
                        {
                            emergencyLampDevices[i].Param1 = address.Address + " - " + address.FullName;
                        }
                        if (WWW_GetAddressPropertyByIDDevice("DALIGatewayEmergencyLightingPID_TestStatus", emergencyLampDevices[i].ID, out result1Address,true))
                        {
                            emergencyLampDevices[i].Param2 = result1Address.Address + " - " + result1Address.FullName;
                        }
                        if (WWW_GetAddressPropertyByIDDevice("DALIGatewayEmergencyLightingPID_TestResult", emergencyLampDevices[i].ID, out result2Address,true))
                        {
                            emergencyLampDevices[i].Param3 = result2Address.Address + " - " + result2Address.FullName;
                        }
                        if (WWW_GetAddressPropertyByIDDevice("DALIGatewayEmergencyLightingPID_TestStop", emergencyLampDevices[i].ID, out result3Address,true))
                        {
                            emergencyLampDevices[i].Param4 = result3Address.Address + " - " + result3Address.FullName;
                        }
                    }
                    else
                    {
                        // Any other device, which under the query filter means a Helvar
                        // emergency-lighting device, fills Param1 to Param4 from the status byte,
                        // functional test trigger, battery test trigger and lamp reset properties.
                        if (WWW_GetAddressPropertyByIDDevice("EmergencyLightingPID_StatusByte", emergencyLampDevices[i].ID, out address,true))
                        {
                            emergencyLampDevices[i].Param1 = address.Address + " - " + address.FullName;
                        }
                        if (WWW_GetAddressPropertyByIDDevice("EmergencyLightingPID_TriggerFunctionalTest", emergencyLampDevices[i].ID, out result1Address,true))
                        {
                            emergencyLampDevices[i].Param2 = result1Address.Address + " - " + result1Address.FullName;
                        }
                        if (WWW_GetAddressPropertyByIDDevice("EmergencyLightingPID_TriggerBatteryTest", emergencyLampDevices[i].ID, out result2Address,true))
                        {
                            emergencyLampDevices[i].Param3 = result2Address.Address + " - " + result2Address.FullName;
                        }
                        if (WWW_GetAddressPropertyByIDDevice("EmergencyLightingPID_LampReset", emergencyLampDevices[i].ID, out result3Address,true))
                        {
                            emergencyLampDevices[i].Param4 = result3Address.Address + " - " + result3Address.FullName;
                        }

                    }
                }

                // On success the connection is closed here, so the finally block finds nothing
                // left to close.
                con.Close();
                result = true;
                return result;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "WWW_GetEmergencyLampByWhereClause, exception: ", ex.Message);
                }
                result = false;
                return result;
            }
            finally
            {
                // Runs on every exit and closes the reader and connection only if still open,
                // which covers exits through the catch.
                if (sqlDRExecute != null && !sqlDRExecute.IsClosed)
                {
                    sqlDRExecute.Close();
                }
                if (con != null && con.State != ConnectionState.Closed)
                {
                    con.Close();
                }
            }
        }

        /// <summary>
        /// Selects reports whose OBJECT_KIND is the integer value of
        /// NotificationObjectKind.EmergencyLamp and whose OBJECT_ID equals the lamp ID. The clause
        /// starts with " AND " because it is appended after "WHERE 1=1".
        /// </summary>
        public bool WWW_GetEmergencyLampReportByIDLamp(int IDEmergencyLamp, out List<BIGEmergencyLampReport> emergencyLampReport)
        {
            return WWW_GetEmergencyLampReportByWhereClause(" AND OBJECT_KIND = " +
                                                                        ((int)global::BIG.Static.Enum.NotificationObjectKind.EmergencyLamp).ToString()
                                                                        + " AND OBJECT_ID = " +
                                                                        IDEmergencyLamp.ToString()
                                                                        , out emergencyLampReport);
        }

        /// <summary>
        /// The filter matches reports whose object is of kind EmergencyLampGroup and whose
        /// OBJECT_ID equals IDReport; it does not match the report's own ID column, which
        /// WWW_GetEmergencyLampReportByID filters on.
        /// </summary>
        public bool WWW_GetEmergencyLampReportByIDReport(int IDReport, out List<BIGEmergencyLampReport> emergencyLampReport)
        {
            return WWW_GetEmergencyLampReportByWhereClause(" AND OBJECT_KIND = " +
                                                                ((int)global::BIG.Static.Enum.NotificationObjectKind.EmergencyLampGroup).ToString()
                                                                + " AND OBJECT_ID = " +
                                                                IDReport.ToString()
                                                                , out emergencyLampReport);
        }

        /// <summary>
        /// Keeps reports whose TIMESTAMP_START lies between FromDate and ToDate, both ends
        /// inclusive, with the output of Conversion.DateTimeToSQL inserted right after each
        /// operator. A negative FilterKind drops both the kind and the object filter. A FilterKind
        /// of 0 or more restricts OBJECT_KIND, and only then does a positive ObjectKind narrow the
        /// result to one OBJECT_ID. Example: FilterKind -1 with ObjectKind 5 filters by date range
        /// only; FilterKind 2 with ObjectKind 0 returns every object of kind 2.
        /// </summary>
        public bool WWW_GetEmergencyLampReportByCustomFilter(DateTime FromDate, DateTime ToDate, int FilterKind, int ObjectKind, out List<BIGEmergencyLampReport> emergencyLampReport)
        {
            string sqlClause = " AND TIMESTAMP_START >= "  + BIG.Static.Conversion.DateTimeToSQL(FromDate) +
                               " AND TIMESTAMP_START <= "  + BIG.Static.Conversion.DateTimeToSQL(ToDate);

            if (FilterKind >= 0)
            {
                sqlClause += " AND [EMERGENCY_LAMPS_REPORTS].OBJECT_KIND = " +
                             FilterKind.ToString();

                if(ObjectKind > 0)
                    sqlClause += " AND [EMERGENCY_LAMPS_REPORTS].OBJECT_ID = " +
                                 ObjectKind.ToString();
            }

    
            return WWW_GetEmergencyLampReportByWhereClause(sqlClause, out emergencyLampReport);
        }

        /// <summary>
        /// Returns one report by taking the first row of the where-clause query. When idReport is 0
        /// or negative no ID filter is added, so the first row of the whole unordered table comes
        /// back. The result is true even when no row matched; the caller then gets a freshly
        /// constructed BIGEmergencyLampReport, so true alone does not mean the report exists.
        /// </summary>
        public bool WWW_GetEmergencyLampReportByID(int idReport, out BIGEmergencyLampReport emergencyLampReport)
        {
            string sqlClause = "";
            List<BIGEmergencyLampReport> emergencyLampReportList;

            emergencyLampReport = new BIGEmergencyLampReport();
            if (idReport > 0)
            {
                sqlClause += " AND [EMERGENCY_LAMPS_REPORTS].ID = " + idReport.ToString() ;
            }

            bool ret = WWW_GetEmergencyLampReportByWhereClause(sqlClause, out emergencyLampReportList);
            if(ret==true && emergencyLampReportList.Count > 0)
            { 
                emergencyLampReport = emergencyLampReportList[0];
            }
            return ret;
        }

        /// <summary>
        /// Appends the caller's text verbatim after "WHERE 1=1 ", so the clause must be empty or
        /// begin with " AND ". An empty clause returns every report. An exception is logged and
        /// returns false, and the out list then holds only the rows read before the failure.
        /// </summary>
        public bool WWW_GetEmergencyLampReportByWhereClause(string where, out List<BIGEmergencyLampReport> emergencyLampReport)
        {
            bool result = false;
            SqlConnection sqlConnection = new SqlConnection();
            SqlDataReader sqlDataReader = null;
            emergencyLampReport = new List<BIGEmergencyLampReport>();

            try
            {
                emergencyLampReport.Clear();

                SqlCommand sqlCmd = new SqlCommand();

                sqlConnection.ConnectionString = _connectionString;
                sqlCmd.Connection = sqlConnection;
                sqlCmd.CommandType = CommandType.Text;

                sqlConnection.Open();

                // TIMESTAMP_START is returned as stored under START_TIME. TIMESTAMP_END becomes
                // text in style 121 (yyyy-mm-dd hh:mi:ss.mmm), and a null end becomes END_TIME =
                // ''. KIND is renamed TEST_TYPE.
                sqlCmd.CommandText = "SELECT " +
                                                    "[EMERGENCY_LAMPS_REPORTS].ID, " +
                                                    "[EMERGENCY_LAMPS_REPORTS].NAME, " +
                                                    "[EMERGENCY_LAMPS_REPORTS].TIMESTAMP_START AS START_TIME, " +
                                                    "ISNULL(CONVERT(nvarchar(MAX), [EMERGENCY_LAMPS_REPORTS].TIMESTAMP_END, 121), '') AS END_TIME, " +
                                                    "[EMERGENCY_LAMPS_REPORTS].KIND AS TEST_TYPE, " +
                                                    " [EMERGENCY_LAMPS_REPORTS].OBJECT_KIND, " +
                                                    " [EMERGENCY_LAMPS_REPORTS].OBJECT_ID, " +
                                                    "[EMERGENCY_LAMPS_REPORTS].RESULT " +
                                        "FROM EMERGENCY_LAMPS_REPORTS " +
                                        "WHERE 1=1 " +
                                         where;

                sqlDataReader = sqlCmd.ExecuteReader();
                while (sqlDataReader.Read())
                {
                    emergencyLampReport.Add(new BIGEmergencyLampReport(ref sqlDataReader));
                }
                result = true;

                sqlDataReader.Close();

                sqlConnection.Close();
                return result;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "WWW_GetEmergencyLampReport, exception: ", ex.Message);
                }
                result = false;
                return result;

            }
            finally
            {
                if (sqlDataReader != null && !sqlDataReader.IsClosed)
                {
                    sqlDataReader.Close();
                }
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }

        }

        /// <summary>
        /// Lists the detail rows of one report by ID_REPORT. An idReport of 0 or negative adds no
        /// filter, so every detail row of every report is returned.
        /// </summary>
        public bool WWW_GetEmeregencyLampReportDetailsByIDReport(int idReport, out List<BIGEmergencyLampReportDetail> emergencyLampReportDetail)
        {
            string sqlClause = "";
            if (idReport > 0)
            {
                sqlClause += " AND [EMERGENCY_LAMPS_REPORTS_DETAILS].ID_REPORT = " + idReport.ToString();
            }

            return WWW_GetEmeregencyLampReportDetailsByWhereClause(sqlClause, out emergencyLampReportDetail);

        }

        /// <summary>
        /// Uses the same first-row pattern as WWW_GetEmergencyLampReportByID. A non-positive ID
        /// returns the first detail row of the whole table. A true result with no match leaves a
        /// newly constructed BIGEmergencyLampReportDetail in the out parameter.
        /// </summary>
        public bool WWW_GetEmeregencyLampReportDetailsByID(int IdReportDetail, out BIGEmergencyLampReportDetail emergencyLampReportDetail)
        {
            string sqlClause = "";
            // This list is replaced by the call below, which always assigns a new list to its out
            // parameter.
            List<BIGEmergencyLampReportDetail> emergencyLampReportDetails = new List<BIGEmergencyLampReportDetail>();

            emergencyLampReportDetail = new BIGEmergencyLampReportDetail();
            if (IdReportDetail > 0)
            {
                sqlClause += " AND [EMERGENCY_LAMPS_REPORTS_DETAILS].ID = " + IdReportDetail.ToString();
            }


            bool ret = WWW_GetEmeregencyLampReportDetailsByWhereClause(sqlClause, out emergencyLampReportDetails);
            if (ret == true && emergencyLampReportDetails.Count > 0)
            {
                emergencyLampReportDetail = emergencyLampReportDetails[0];
            }
            return ret;
        }

        /// <summary>
        /// Has the same shape as the report query: the caller's " AND ..." text follows "WHERE 1=1
        /// ", each row becomes a BIGEmergencyLampReportDetail, and an exception is logged and
        /// returns false.
        /// </summary>
        public bool WWW_GetEmeregencyLampReportDetailsByWhereClause(string where, out List<BIGEmergencyLampReportDetail> emergencyLampReportDetail)
        {
            bool result = false;
            SqlConnection sqlConnection = new SqlConnection();
            SqlDataReader sqlDataReader = null;
            emergencyLampReportDetail = new List<BIGEmergencyLampReportDetail>();

            try
            {
                emergencyLampReportDetail.Clear();

                SqlCommand sqlCmd = new SqlCommand();

                sqlConnection.ConnectionString = _connectionString;
                sqlCmd.Connection = sqlConnection;
                sqlCmd.CommandType = CommandType.Text;

                sqlConnection.Open();

                // The lamp name comes from a left outer join on ID_EMERGENCYLAMP, so a detail row
                // with no matching EMERGENCY_LAMPS row is still returned, with a null
                // EmergencyLampName. Start and end timestamps come back as stored under StartDate
                // and EndDate, whereas the report query turns its end time into text.
                sqlCmd.CommandText = "SELECT " +
                                                    "[EMERGENCY_LAMPS_REPORTS_DETAILS].ID, " +
                                                    "[EMERGENCY_LAMPS].NAME AS EmergencyLampName, " +
                                                    " [EMERGENCY_LAMPS_REPORTS_DETAILS].ID_REPORT, " +
                                                    "[EMERGENCY_LAMPS_REPORTS_DETAILS].TIMESTAMP_START AS StartDate, " +
                                                    "[EMERGENCY_LAMPS_REPORTS_DETAILS].TIMESTAMP_END AS EndDate, " +
                                                    " [EMERGENCY_LAMPS_REPORTS_DETAILS].RESULT " +
                                        "FROM [EMERGENCY_LAMPS_REPORTS_DETAILS] " +
                                        "LEFT OUTER JOIN [EMERGENCY_LAMPS] ON [EMERGENCY_LAMPS].ID = [EMERGENCY_LAMPS_REPORTS_DETAILS].[ID_EMERGENCYLAMP] " +
                                        "WHERE 1=1 " +
                                         where;

                sqlDataReader = sqlCmd.ExecuteReader();
                while (sqlDataReader.Read())
                {
                    emergencyLampReportDetail.Add(new BIGEmergencyLampReportDetail(ref sqlDataReader));
                }
                result = true;

                sqlDataReader.Close();

                sqlConnection.Close();
                return result;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "WWW_GetEmeregencyLampReportDetails, exception: ", ex.Message);
                }
                result = false;
                return result;

            }
            finally
            {
                if (sqlDataReader != null && !sqlDataReader.IsClosed)
                {
                    sqlDataReader.Close();
                }
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }

        }

        /// <summary>
        /// Returns every MEASURE_UNITS column for the rows that pass the caller's " AND ..."
        /// clause. Unlike the report queries, this method closes the reader and connection only in
        /// the finally block, which also runs after the successful return.
        /// </summary>
        public bool WWW_GetMeasureUnitByWhereClause(string where, out List<BIGMeasureUnit> MeasureUnit)
        {
            bool result = false;
            SqlConnection sqlConnection = new SqlConnection();
            SqlDataReader sqlDataReader = null;
            MeasureUnit = new List<BIGMeasureUnit>();

            try
            {
                MeasureUnit.Clear();

                SqlCommand sqlCmd = new SqlCommand();

                sqlConnection.ConnectionString = _connectionString;
                sqlCmd.Connection = sqlConnection;
                sqlCmd.CommandType = CommandType.Text;

                sqlConnection.Open();

                sqlCmd.CommandText = "SELECT * FROM MEASURE_UNITS WHERE 1=1 " + where;

                sqlDataReader = sqlCmd.ExecuteReader();
                while (sqlDataReader.Read())
                {
                    MeasureUnit.Add(new BIGMeasureUnit(ref sqlDataReader));
                }
                result = true;

                return result;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "WWW_GetMeasureUnitByWhereClause, exception: ", ex.Message);
                }
                result = false;
                return result;

            }
            finally
            {
                if (sqlDataReader != null && !sqlDataReader.IsClosed)
                {
                    sqlDataReader.Close();
                }
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }

        }

        /// <summary>
        /// Uses the same query pattern over MAC_PLANT_CODES, and also returns the caught exception
        /// through the out parameter. That parameter stays null on success, so callers can inspect
        /// a failure beyond the false result.
        /// </summary>
        public bool WWW_GetABBPlantCodeByWhereClause(string where, out List<BIGPlantCodeABB> ListPlantCodeABB, out Exception exception)
        {
            bool result = false;
            SqlConnection sqlConnection = new SqlConnection();
            SqlDataReader sqlDataReader = null;
            ListPlantCodeABB = new List<BIGPlantCodeABB>();
            exception = null;

            try
            {
                SqlCommand sqlCmd = new SqlCommand();

                sqlConnection.ConnectionString = _connectionString;
                sqlCmd.Connection = sqlConnection;
                sqlCmd.CommandType = CommandType.Text;

                sqlConnection.Open();

                sqlCmd.CommandText = "SELECT * FROM MAC_PLANT_CODES WHERE 1=1 " + where;

                sqlDataReader = sqlCmd.ExecuteReader();
                while (sqlDataReader.Read())
                {
                    ListPlantCodeABB.Add(new BIGPlantCodeABB(ref sqlDataReader));
                }
                result = true;

                return result;
            }
            catch (Exception ex)
            {
                exception = ex;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "WWW_GetABBPlantCodeByWhereClause, exception: ", ex.Message);
                }
                result = false;
                return result;

            }
            finally
            {
                if (sqlDataReader != null && !sqlDataReader.IsClosed)
                {
                    sqlDataReader.Close();
                }
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }

        }
        #region BIGAccessControl Reservations

        /// <summary>
        /// check if ID card run in environment overlapping
        /// </summary>
        /// <param name="CardID">Id card to check for overlap</param>
        public bool AccessControl_CardOverlappInEnvironment(int CardID, out string CustomerOverlapping)
        {
            // CardOverlap becomes true as soon as any one of the card's environments is busy
            // during the card's validity period. It stays false when the card or its environment
            // list cannot be loaded.
            bool CardOverlap = false;
            CustomerOverlapping = "";
            try
            {
                List<String> AllCardOverlapping = new List<string>();

                BIGCardDB CheckCard;
                List<BIGCardEnvironmentDB> ListCardEnvironment;

                // Both lookups must succeed; if either returns false, the loop is skipped and the
                // method returns false with an empty customer string.
                if (GetCardByIDCard(CardID, out CheckCard) && GetCardEnvironmentByIDCard(CardID, out ListCardEnvironment))
                {
                    // by environment run a check overlapping 
                    for (int i = 0; i < ListCardEnvironment.Count(); i++)
                    {
                        string CurCustomersOverlapping;
                        //only valid and unlocked card environments, with room busy in the card validity period
                        if (ListCardEnvironment[i].IsValid
                                                    && !ListCardEnvironment[i].Locked
                                                    && GetRoomBusyInPeriod(ListCardEnvironment[i].IDEnvironment, CheckCard.ValidFromDate, CheckCard.ExpirationDate, out CurCustomersOverlapping))
                        {
                            // GetRoomBusyInPeriod returns the overlapping customers as one
                            // ';'-separated string, which is split here and collected across all
                            // environments.
                            AllCardOverlapping.AddRange(CurCustomersOverlapping.Split(';').ToList());
                            CardOverlap = true;
                        }

                    }
                }

                // Names repeated across environments are kept once and joined with ", ". For
                // example, "A;B" from one room and "B;C" from another give A, B and C, each
                // appearing once.
                CustomerOverlapping = string.Join(", ", AllCardOverlapping.Distinct());
            }
            catch (Exception ex)
            {
                // An exception inside the loop skips the join, so CustomerOverlapping stays empty.
                // The return value still reflects any overlap found before the failure.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "AccessControl_CardOverlappInEnvironment, exception: ", ex.Message);
                }
            }

            return CardOverlap;
        }

        /// <summary>
        /// Create default reservation and return new
        /// </summary>
        /// <param name="RoomID">ID room for reservation</param>
        /// <param name="FromYear">Year of start date reservation</param>
        /// <param name="FromMonth">Month of start date reservation</param>
        /// <param name="FromDay">Day of start date reservation</param>
        /// <param name="ToYear">Year of end date reservation</param>
        /// <param name="ToMonth">Month of end date reservation</param>
        /// <param name="ToDay">Day of end date reservation</param>
        /// <param name="Username">Username of reservation creator</param>
        /// <param name="NewReservation">Reservation created</param>
        public bool AccessControl_CreateReservation(ref BIGServer3.BIGServer BIGServer, int RoomID,
                                                    int FromYear, int FromMonth, int FromDay,
                                                    int ToYear, int ToMonth, int ToDay,
                                                    string Username, out SelraLio NewReservation)
        {
            // Forwards to the full overload, with ReservationState.New as the state of the created
            // reservation.
            return AccessControl_CreateReservation(ref BIGServer, RoomID,
                                                    FromYear, FromMonth, FromDay,
                                                    ToYear, ToMonth, ToDay,
                                                    Username, Static.Enum.ReservationState.New, out NewReservation);
        }

        /// <summary>
        /// Create default reservation and return new
        /// </summary>
        /// <param name="RoomID">ID room for reservation</param>
        /// <param name="FromYear">Year of start date reservation</param>
        /// <param name="FromMonth">Month of start date reservation</param>
        /// <param name="FromDay">Day of start date reservation</param>
        /// <param name="ToYear">Year of end date reservation</param>
        /// <param name="ToMonth">Month of end date reservation</param>
        /// <param name="ToDay">Day of end date reservation</param>
        /// <param name="Username">Username of reservation creator</param>
        /// <param name="State">Reservation state</param>
        /// <param name="NewReservation">Reservation created</param>
        public bool AccessControl_CreateReservation(ref BIGServer3.BIGServer BIGServer, int RoomID,
                                                    int FromYear, int FromMonth, int FromDay,
                                                    int ToYear, int ToMonth, int ToDay,
                                                    string Username, Static.Enum.ReservationState State, out SelraLio NewReservation)
        {
            // Builds a SelraLio for the room, taking the dates from the given day parts and the
            // times from the DefaultArrivalTime and DefaultDepartureTime settings. It saves the
            // reservation as Username and then announces the new reservation ID through
            // BIGServer.Refresh. Returns true only after a successful save. A failed save or any
            // exception gives false, though NewReservation may already hold the unsaved object.
            bool result = false;

            NewReservation = null;
            try
            {
                // Both settings are read through GetDatabaseParameter, with "12:00" and "09:30"
                // passed as the default arguments. Whatever text comes back must have the form
                // hours:minutes for the parsing below.
                string Default_arrival_time = Static.DB.GetDatabaseParameter(_connectionString, "SETTINGS", new String[] { }, new string[] { }, "NAME", "DefaultArrivalTime", "VALUE", "12:00", true);
                string Default_departure_time = Static.DB.GetDatabaseParameter(_connectionString, "SETTINGS", new String[] { }, new string[] { }, "NAME", "DefaultDepartureTime", "VALUE", "09:30", true);

                NewReservation = new SelraLio(ref _bigLogger, _connectionString, traceActive);
                NewReservation.Allday = false;

                // Hours and minutes are split at the first ':'; "12:00" gives 12 and 0, so the
                // arrival is 12:00:00 on the From date. A value with no ':' makes Substring
                // receive length -1 and throw. An impossible date, such as day 31 of a 30-day
                // month, makes the DateTime constructor throw. Both cases land in the catch and
                // give false.
                NewReservation.ArrivalDate = new DateTime(FromYear, FromMonth, FromDay, Convert.ToInt32(Default_arrival_time.Substring(0, Default_arrival_time.IndexOf(':'))), Convert.ToInt32(Default_arrival_time.Substring(Default_arrival_time.IndexOf(':') + 1)), 0);
                // Departure is parsed the same way; "09:30" gives 9 and 30, so the departure is
                // 09:30:00 on the To date. The two dates are not compared here, so a departure
                // before the arrival is not rejected at this point.
                NewReservation.DepartureDate = new DateTime(ToYear, ToMonth, ToDay, Convert.ToInt32(Default_departure_time.Substring(0, Default_departure_time.IndexOf(':'))), Convert.ToInt32(Default_departure_time.Substring(Default_departure_time.IndexOf(':') + 1)), 0);

                NewReservation.IDEnvironment = RoomID;
                NewReservation.State = State;

                // The notification is sent only after SaveChanges succeeds, and the message
                // carries NewReservation.ID.
                if (NewReservation.SaveChanges(Username))
                {
                    //notifiy update to gui
                    long IDCallback;
                    // The message comes from MakeUpdateCustomerDataMessage with the reservation ID
                    // and CustomerEventKind.NoEvent. It is sent as "XML" under
                    // RESERVED_DB_ACCESSCONTROL_DATAUPDATED at low priority, and IDCallback is not
                    // read afterwards.
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName, false, 0, true, NewReservation.ID, false, 0, (int)BIG.Static.Enum.CustomerEventKind.NoEvent), 0, "XML", out IDCallback, Priority.prLow);

                    result = true;
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "AccessControl_CreateReservation, exception: ", ex.Message);
                }
            }

            return result;
        }

        /// <summary>
        /// Edit new reservation, using IDReservation, IDEnvironment for select reservation and environment
        /// </summary>
        /// <param name="IDReservation">Id reservation to edit</param>
        /// <param name="IDEnvironment">Id environment</param>
        public bool AccessControl_EditReservation(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int IDReservation, int IDEnvironment, DateTime ArrivalDate, DateTime DepartureDate, Int32 IDTimeSlot = 1)
        {
            // Loads the reservation and the target environment by ID and passes both by ref to the
            // overload that takes objects. If either lookup fails, nothing is edited and the
            // result is false.
            bool result = false;

            SelraLio Reservation;
            BIGEnvironmentDB Environment;

            //get reservation to edit and environment choosen
            if (GetReservationByID(IDReservation, out Reservation) && GetEnvironmentByID(IDEnvironment, out Environment))
            {
                result = AccessControl_EditReservation(ref BIGServer, Username, WorkStation, ref Reservation, ref Environment, ArrivalDate, DepartureDate, IDTimeSlot);
            }

            // free memory
            Reservation = null;
            Environment = null;

            return result;
        }

        /// <summary>
        /// Edit new reservation, where reservation is passed by ref
        /// </summary>
        /// <param name="Reservation">Reservation to edit</param>
        /// <param name="IDEnvironment">Environment id</param>
        public bool AccessControl_EditReservation(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref SelraLio Reservation, int IDEnvironment, DateTime ArrivalDate, DateTime DepartureDate, Int32 IDTimeSlot = 1)
        {
            // Works on a reservation already in memory: only the environment is loaded, and the
            // method returns false without editing when that lookup fails. Reservation is passed
            // on by ref, so any reassignment made by the next overload reaches the caller.
            bool result = false;
            BIGEnvironmentDB Environment;

            if (GetEnvironmentByID(IDEnvironment, out Environment))
            {
                result = AccessControl_EditReservation(ref BIGServer, Username, WorkStation, ref Reservation, ref Environment, ArrivalDate, DepartureDate, IDTimeSlot);
            }

            Environment = null;

            return result;
        }

        /// <summary>
        /// Called from anywhere, to edit reservation and apply preconditioning routines
        /// </summary>
        /// <param name="Reservation">Reservation to edit</param>
        /// <param name="Environment">Environment where register reservation</param>
        public void AccessControl_CheckPreconditioningOnEditReservation(ref BIGServer3.BIGServer BIGServer, string Username,
            ref SelraLio Reservation, ref BIGEnvironmentDB Environment, DateTime ArrivalDate, DateTime DepartureDate)
        {
            // Applies new dates and a new environment to a reservation. When anything changed, it
            // saves the reservation, notifies listeners, updates the preconditioning logics, asks
            // for a logic refresh and rechecks execution. Finally it retires the logics that were
            // replaced, on background tasks. There is no try block, so an exception from any step
            // reaches the caller.
            long IDCallback;
            bool DatesChanged = false;
            bool OnEnvironmentChanged = false;
            // Retry stays 0 and is passed to both execution checks below.
            int Retry = 0;

            // The logic IDs are captured before any change, so that logics replaced during this
            // edit can be recognised at the end and marked deleted.
            int previousPreconditiongLogic = Reservation.IDBigLogicPreconditioning;
            int previousPreconditiongEndLogic = Reservation.IDBigLogicPreconditioningEnd;

            // A new arrival date sets only DatesChanged.
            if (Reservation.ArrivalDate.CompareTo(ArrivalDate) != 0)
            {
                Reservation.ArrivalDate = ArrivalDate;
                DatesChanged = true;
            }

            // A new departure date sets OnEnvironmentChanged rather than DatesChanged, so it
            // drives the preconditioning-end path and not the preconditioning path.
            if (Reservation.DepartureDate.CompareTo(DepartureDate) != 0)
            {
                Reservation.DepartureDate = DepartureDate;
                OnEnvironmentChanged = true;
            }

            // Moving to another environment resets both logic IDs to -1 and sets both flags, so
            // both update paths can run for the new environment. Example: with previous IDs 12 and
            // 13, both become -1 here. At the end, 12 and 13 no longer match the current IDs, so
            // both are marked deleted.
            if (Reservation.IDEnvironment != Environment.ID)
            {
                Reservation.IDEnvironment = Environment.ID;
                Reservation.IDBigLogicPreconditioning = -1;
                Reservation.IDBigLogicPreconditioningEnd = -1;
                OnEnvironmentChanged = true;
                DatesChanged = true;
            }

            // When nothing changed, the save, notifications and logic updates are all skipped. The
            // IDs are then unchanged as well, so the final block does nothing either.
            if (DatesChanged || OnEnvironmentChanged)
            {
                //save new reservation data
                Reservation.SaveChanges(Username, ref BIGServer);

                //notifiy update to all execto update grid
                BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName, false, 0, true, Reservation.ID, false, 0, (int)BIG.Static.Enum.CustomerEventKind.NoEvent), 0, "XML", out IDCallback, Priority.prLow);


                // Logic updates run only if the environment uses preconditioning or
                // preconditioning end. Within that, the preconditioning logic is updated only for
                // reservations in the CheckedIn or CheckingIn state.
                if (Environment.PreConditioning || Environment.PreConditioningEnd)
                {

                    //edit preconditioning and preconditioning end logics or resend them
                    if (DatesChanged)
                    {
                        if (Reservation.State == BIG.Static.Enum.ReservationState.CheckedIn || Reservation.State == BIG.Static.Enum.ReservationState.CheckingIn)
                        {
                            //edit preconditioning logic and set on new environment
                            UpdatePreConditioningLogics(Username, Environment, Reservation);
                        }
                    }

                    if (OnEnvironmentChanged)
                    {
                        //edit preconditioning end logic and set on new environment
                        UpdatePreConditioningEndLogics(Username, Environment, Reservation);
                    }
                }

                //notifiy update to all biglogic to refresh global logics
                BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out IDCallback, Priority.prLow);

                //check preconditioning and preconditioning endagain, to resend commands
                if (DatesChanged)
                {
                    // The preconditioning execution check runs after the refresh request and uses
                    // the same CheckedIn or CheckingIn condition as the logic update above.
                    if (Reservation.State == BIG.Static.Enum.ReservationState.CheckedIn || Reservation.State == BIG.Static.Enum.ReservationState.CheckingIn)
                    {
                        CheckForPreconditioningExecution(ref BIGServer, Reservation, Environment, Retry);
                    }
                }

                if (OnEnvironmentChanged)
                {
                    // The end-side check runs whenever OnEnvironmentChanged is set, whatever the
                    // reservation state, with null and false as its last arguments.
                    CheckForPreconditioningEndExecution(ref BIGServer, Reservation, null, Retry, false);
                }
            }

            // Each replaced logic is retired on its own task, which is started and not awaited, so
            // this method returns before the two-second wait in MarkLogicAsDeleted ends. The
            // lambda uses the ID captured at the start of the method, not the current one.
            if (Reservation.IDBigLogicPreconditioning != previousPreconditiongLogic)
            {
                Task One = new Task(() =>
                {
                    MarkLogicAsDeleted(previousPreconditiongLogic, "ID_BIGLOGIC_PRECONDITIONING");
                });
                One.Start();
            }
            if (Reservation.IDBigLogicPreconditioningEnd != previousPreconditiongEndLogic)
            {
                Task Two = new Task(() =>
                {
                    MarkLogicAsDeleted(previousPreconditiongEndLogic, "ID_BIGLOGIC_PRECONDITIONING_END");
                });
                Two.Start();

            }
            // A second logic refresh is requested whenever either logic ID changed, passing 30
            // where the earlier refresh passed 0.
            if (Reservation.IDBigLogicPreconditioning != previousPreconditiongLogic ||
                Reservation.IDBigLogicPreconditioningEnd != previousPreconditiongEndLogic)
            {
                //notifiy update to all biglogic to refresh global logics
                BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 30, "STRING", out IDCallback, Priority.prLow);
            }
        }

        /// <summary>
        /// Retires one logic. It waits two seconds on the current thread, then marks the BIGLOGICS
        /// row inactive, deleted and updated. If a column name is given, it also sets that column
        /// to -1 in every ENVIRONMENT_CUSTOMERS row still pointing at the logic. The column name is
        /// inserted into the SQL as an identifier, and both callers pass a fixed name. Example:
        /// IDLogic 12 with "ID_BIGLOGIC_PRECONDITIONING" resets that column wherever it equals 12.
        /// </summary>
        private void MarkLogicAsDeleted(int IDLogic, string EnvCustomerPreconditioningField = "")
        {
            Thread.Sleep(2000);
            ExecuteNonQueryRequest($@"
                            UPDATE BIGLOGICS 
                            SET Active = 0, Deleted = 1, Updated = 1 
                            WHERE ID= {IDLogic}");
            if (EnvCustomerPreconditioningField != "")
            {
                ExecuteNonQueryRequest($@"
                                UPDATE ENVIRONMENT_CUSTOMERS 
                                SET {EnvCustomerPreconditioningField} = -1 
                                WHERE {EnvCustomerPreconditioningField} = {IDLogic}");
            }
        }

        #endregion

    }

}
