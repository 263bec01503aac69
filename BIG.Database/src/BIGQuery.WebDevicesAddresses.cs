/*
 * Reads alarm types, images, devices, device notification links, device actions and addresses from
 * SQL Server into domain objects. Each query method opens its own SqlConnection from
 * _connectionString, builds the SQL text by string concatenation and reads rows through
 * constructors that take the reader by ref. Each query method logs exceptions through _bigLogger
 * when it is set and closes the reader and connection in finally. The filter wrappers
 * (WWW_GetDevices, WWW_GetAddresses, GetAddresses) turn optional criteria into "AND ..." fragments
 * for the where-clause methods. CheckValidValueForAddress looks up an address's data format and
 * tests a value string against it.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using BIG.Static;
using BIG.Shared.Classes;
using System.Text.RegularExpressions;
using System.Data;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using Enum = BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Loads one alarm type by ID, then fills its two pipe-separated notification ID lists with
        /// two scalar queries on the same connection. It returns null when no row matches or when
        /// any step throws, after logging the exception.
        /// </summary>
        public BIGAlarmType WWW_GetAlarmTypeByID(int ID, string UserLanguage)
        {
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;
            SqlCommand cmd;
            BIGAlarmType BIGTypeAlarm = null;            
            string strSQL = "";

            try
            {
                cmd = new SqlCommand();
                conn.ConnectionString = this._connectionString;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                // The query nests three grouping levels. T1 counts relations of kind
                // BIG_BIGTYPEALARM (AlarmNotificationsCount), T2 counts those of kind
                // BIG_BIGTYPEALARM_OFF (NoAlarmNotificationsCount), and T3 counts BIGLOGICS rows
                // that reference the type (AlarmsCount). The outer level left-joins IMAGES twice,
                // once for the on image and once for the off image. Each level groups by every
                // carried column, so the earlier counts pass through unchanged. The left joins
                // keep a type with no matches, and COUNT of a column skips NULLs, so that count is
                // 0.
                strSQL = "SELECT T3.*, IMAGEON.NAME AS IMAGEON_NAME,IMAGEON.[IMAGE] AS IMAGEON_FILE,IMAGEOFF.NAME " +
                    "AS IMAGEOFF_NAME,IMAGEOFF.[IMAGE] AS IMAGEOFF_FILE " +
                    "FROM " +
                    "(SELECT T2.*, COUNT([BIGLOGICS].[ID]) AS AlarmsCount " +
                    "FROM " +
                    "(SELECT T1.*, COUNT(NFALSE.[ID_NOTIFICATION]) AS NoAlarmNotificationsCount " +
                    "FROM (" +
                    "SELECT [TYPE_ALARM].[ID],[TYPE_ALARM].[DESCRIPTION],[MESSAGE],[MESSAGE_SOLUTION],[LEVEL],[BACKCOLOR],[IS_DEFAULTTYPE]," +
                    "[DESCRIPTION_1031],[DESCRIPTION_1033],[DESCRIPTION_1034],[DESCRIPTION_1036]," +
                    "[MESSAGE_1031],[MESSAGE_1033],[MESSAGE_1034],[MESSAGE_1036]," +
                    "[MESSAGE_SOLUTION_1031],[MESSAGE_SOLUTION_1033],[MESSAGE_SOLUTION_1034],[MESSAGE_SOLUTION_1036],[ID_IMAGEON]," +
                    "[ID_IMAGEOFF], " +
                    "COUNT(NTRUE.[ID_NOTIFICATION]) AS AlarmNotificationsCount " +
                    "FROM [TYPE_ALARM] " +
                    "LEFT OUTER JOIN [NOTIFICATION_RELATIONS] NTRUE ON NTRUE.[ObjectID] =[TYPE_ALARM].[ID] AND NTRUE.[ObjectKind]=" + (int)global::BIG.Static.Enum.NotificationObjectKind.BIG_BIGTYPEALARM + " " +
                    "WHERE [TYPE_ALARM].[ID]=" + ID.ToString() + " " +
                    "GROUP BY [TYPE_ALARM].[ID],[TYPE_ALARM].[DESCRIPTION],[MESSAGE],[MESSAGE_SOLUTION],[LEVEL],[BACKCOLOR]," +
                    "[IS_DEFAULTTYPE],[DESCRIPTION_1031],[DESCRIPTION_1033],[DESCRIPTION_1034],[DESCRIPTION_1036]," +
                    "[MESSAGE_1031],[MESSAGE_1033],[MESSAGE_1034],[MESSAGE_1036]," +
                    "[MESSAGE_SOLUTION_1031],[MESSAGE_SOLUTION_1033],[MESSAGE_SOLUTION_1034],[MESSAGE_SOLUTION_1036]," +
                    "[ID_IMAGEON],[ID_IMAGEOFF]) AS T1 " +
                    "LEFT OUTER JOIN [NOTIFICATION_RELATIONS] NFALSE ON NFALSE.[ObjectID] =[T1].[ID] AND NFALSE.[ObjectKind]=" + (int)global::BIG.Static.Enum.NotificationObjectKind.BIG_BIGTYPEALARM_OFF + " " +
                    "GROUP BY [T1].[ID],[DESCRIPTION],[MESSAGE],[MESSAGE_SOLUTION],[LEVEL],[BACKCOLOR]," +
                    "[IS_DEFAULTTYPE],[DESCRIPTION_1031],[DESCRIPTION_1033],[DESCRIPTION_1034],[DESCRIPTION_1036]," +
                    "[MESSAGE_1031],[MESSAGE_1033],[MESSAGE_1034],[MESSAGE_1036]," +
                    "[MESSAGE_SOLUTION_1031],[MESSAGE_SOLUTION_1033],[MESSAGE_SOLUTION_1034],[MESSAGE_SOLUTION_1036],[ID_IMAGEON],[ID_IMAGEOFF], " +
                    "AlarmNotificationsCount) " +
                    "AS T2 LEFT OUTER JOIN [BIGLOGICS] ON[BIGLOGICS].[ID_TYPEALARM] =[T2].[ID] " +
                    "GROUP BY [T2].[ID],[T2].[DESCRIPTION],[MESSAGE],[MESSAGE_SOLUTION],[LEVEL],[BACKCOLOR],[IS_DEFAULTTYPE]," +
                    "[DESCRIPTION_1031],[DESCRIPTION_1033],[DESCRIPTION_1034],[DESCRIPTION_1036]," +
                    "[MESSAGE_1031],[MESSAGE_1033],[MESSAGE_1034],[MESSAGE_1036]," +
                    "[MESSAGE_SOLUTION_1031],[MESSAGE_SOLUTION_1033],[MESSAGE_SOLUTION_1034],[MESSAGE_SOLUTION_1036]," +
                    "[ID_IMAGEON],[ID_IMAGEOFF],AlarmNotificationsCount,NoAlarmNotificationsCount) " +
                    "AS T3 LEFT OUTER JOIN [IMAGES] IMAGEON ON IMAGEON.ID=T3.ID_IMAGEON LEFT OUTER JOIN [IMAGES] IMAGEOFF ON IMAGEOFF.ID= T3.ID_IMAGEOFF " +
                    "ORDER BY [DESCRIPTION]";
                cmd.CommandText = strSQL;
                reader = cmd.ExecuteReader();

                if (reader.HasRows)
                {
                    reader.Read();
                    // Only the first row is read. The constructor receives the current row and the
                    // user language.
                    BIGTypeAlarm = new BIGAlarmType(UserLanguage, ref reader);
                    // The reader must be closed before the next command runs on this connection.
                    // Without MARS, a SqlConnection allows only one open reader.
                    reader.Close();

                    // LOAD ALARM NOTIFICATION IDs
                    strSQL = "SELECT CONVERT(varchar(1000), ISNULL((SELECT CONVERT(varchar(10), [ID_Notification]) + '|' FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind]=" + (int)global::BIG.Static.Enum.NotificationObjectKind.BIG_BIGTYPEALARM + " AND [ObjectID]=" + BIGTypeAlarm.ID.ToString() + " FOR XML PATH ('')), '')) AS IDsNotificationTrue";
                    cmd.CommandText = strSQL;
                    // Thanks to ISNULL the scalar is never DBNull, so ToString gives "" when the
                    // type has no linked notifications.
                    BIGTypeAlarm.AlarmNotificationIDs = cmd.ExecuteScalar().ToString();

                    // LOAD NO ALARM NOTIFICATION IDs
                    strSQL = "SELECT CONVERT(varchar(1000), ISNULL((SELECT CONVERT(varchar(10), [ID_Notification]) + '|' FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind]=" + (int)global::BIG.Static.Enum.NotificationObjectKind.BIG_BIGTYPEALARM_OFF + " AND [ObjectID]=" + BIGTypeAlarm.ID.ToString() + " FOR XML PATH ('')), '')) AS IDsNotificationTrue";
                    cmd.CommandText = strSQL;
                    // This is the same concatenation for kind BIG_BIGTYPEALARM_OFF. The column
                    // alias is reused, but ExecuteScalar reads the first column regardless of its
                    // name.
                    BIGTypeAlarm.NoAlarmNotificationIDs = cmd.ExecuteScalar().ToString();
                }
                else
                {
                    reader.Close();
                }

                // On success the connection is closed here. The finally block checks the state
                // again, so a failure midway still releases the reader and the connection.
                conn.Close();
            }
            catch (Exception ex)
            {
                if (this._bigLogger != null)
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, $"{GetType().Name}", "WWW_GetAlarmTypeByID, exception: ", ex.Message);
                // Resetting the result means that a failure in the notification-ID queries returns
                // null rather than a partly filled alarm type.
                BIGTypeAlarm = null;
            }
            finally
            {
                if (reader != null && !reader.IsClosed) reader.Close();
                if (conn != null && conn.State != ConnectionState.Closed) conn.Close();
            }

            return BIGTypeAlarm;
        }

        /// <summary>
        /// Reads one IMAGES row by ID into a BIGImageSound. It returns null when no row matches or
        /// when an exception is logged.
        /// </summary>
        public BIGImageSound WWW_GetImageSoundByID(int ID)
        {
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader reader = null;
            BIGImageSound BIGImage = null;
            string strSQL = "";

            try
            {
                cmd = new SqlCommand();
                conn.ConnectionString = this._connectionString;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                strSQL = "SELECT ID, [NAME],[IMAGE],[FORMAT] FROM [IMAGES] WHERE ID=" + ID.ToString();
                cmd.CommandText = strSQL;
                reader = cmd.ExecuteReader();

                if (reader.HasRows)
                {
                    reader.Read();
                    // On this path the reader stays open. The finally block closes it because
                    // IsClosed is still false.
                    BIGImage = new BIGImageSound(ref reader);
                }
                else
                {
                    reader.Close();
                }

                conn.Close();
            }
            catch (Exception ex)
            {
                if (this._bigLogger != null)
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, $"{GetType().Name}", "WWW_GetImageSoundByID, exception: ", ex.Message);
                BIGImage = null;
            }
            finally
            {
                if (reader != null && !reader.IsClosed) reader.Close();
                if (conn != null && conn.State != ConnectionState.Closed) conn.Close();
            }

            return BIGImage;
        }

        /// <summary>
        /// Each optional criterion adds one "AND" fragment. An empty string, BIG_GATEWAYKIND_ANY or
        /// BIG_DEVICE_FAMILY_NONE skips that filter. For example, Description "lamp" with no other
        /// criteria gives "AND DEVICES.DESCRIPTION LIKE '%lamp%' ". InstanceGUID and Description
        /// are read with .Length outside any try, so a null argument throws to the caller.
        /// </summary>
        public bool WWW_GetDevices(string UserLanguage, string InstanceGUID, string Description, int GatewayKind, int DeviceFamily, out List<BIGDevice> Devices)
        {
            string strWhere = "";
            if (InstanceGUID.Length > 0)
                strWhere += "AND DEVICES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' ";
            if (Description.Length > 0)
                strWhere += "AND DEVICES.DESCRIPTION LIKE '%" + Conversion.StrToSQL(Description) + "%' ";
            if (GatewayKind != (int)Enum.GatewayKind.BIG_GATEWAYKIND_ANY)
                strWhere += "AND DEVICES.GATEWAYS_KIND = " + GatewayKind.ToString() + " ";
            if (DeviceFamily != (int)Enum.DeviceFamily.BIG_DEVICE_FAMILY_NONE)
                strWhere += "AND KNOWN_DEVICES.DEVICE_FAMILY = " + DeviceFamily.ToString() + " ";
            return WWW_GetDevicesByWhereClause(strWhere, out Devices);
        }

        /// <summary>
        /// Appends the caller's fragment after "WHERE 1=1", so a non-empty fragment must start with
        /// AND. The method returns true only when at least one row was read. Both an empty result
        /// and a logged exception return false. Devices is assigned before the try, so it is never
        /// null, though after a failure during reading it may hold the devices already added.
        /// </summary>
        public bool WWW_GetDevicesByWhereClause(string where, out List<BIGDevice> Devices)
        {
            bool answer = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader reader = null;
            Devices = new List<BIGDevice>();
            string strSQL = "";

            try
            {
                Devices.Clear();
                cmd = new SqlCommand();
                conn.ConnectionString = this._connectionString;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                strSQL = "SELECT DEVICES.*, KNOWN_DEVICES.DEVICE_FAMILY, KNOWN_DEVICES.MANUFACTURER_SYSTEM, " +
                         "KNOWN_DEVICES.MANUFACTURER, KNOWN_DEVICES.VENDOR, DOUBLE_THERMOSTAT, " +
                         "KNOWN_DEVICES.DEVICE_TYPE, GATEWAYS.DESCRIPTION AS GATEWAYS_DESCRIPTION, GATEWAYS.KIND AS GATEWAYS_KIND, " +
                         "[DEVICES].[Notification]";
                // The INNER JOIN drops devices that have no KNOWN_DEVICES row. The left joins keep
                // devices that have no gateway or no default master-function object, leaving those
                // columns NULL.
                strSQL += " FROM DEVICES INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID LEFT OUTER JOIN " +
                          "MASTERFUNCTION_OBJECTS ON MASTERFUNCTION_OBJECTS.ID_DEVICE=DEVICES.ID AND MASTERFUNCTION_OBJECTS.ID_MASTERFUNCTION=DEVICES.ID_MASTERFUNCTIONDEFAULT " +
                          "LEFT OUTER JOIN GATEWAYS ON GATEWAYS.INSTANCEGUID = DEVICES.INSTANCEGUID";
                // The constant "1=1" lets every appended fragment begin with AND, whether or not
                // other conditions precede it.
                strSQL += " WHERE 1=1 " + where;
                strSQL += " ORDER BY PHYSICAL_ADDRESS;";
                cmd.CommandText = strSQL;

                reader = cmd.ExecuteReader();

                if (reader.HasRows)
                {
                    // One BIGDevice is built per row, in PHYSICAL_ADDRESS order.
                    while (reader.Read())
                        Devices.Add(new BIGDevice(ref reader));
                    answer = true;
                }
                else
                {
                    answer = false;
                }

                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (this._bigLogger != null)
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, $"{GetType().Name}", "WWW_GetDevices, exception: ", ex.Message);
                answer = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed) reader.Close();
                if (conn != null && conn.State != ConnectionState.Closed) conn.Close();
            }

            return answer;
        }

        /// <summary>
        /// Lists devices of the switch, dimmer and VELUX families together with their notification
        /// links, one BIGDeviceNotification per device. An IdDevice above 0 restricts the result to
        /// that device, while 0 or a negative value lists all of them. The method returns true even
        /// when nothing matched, with Devices then empty.
        /// </summary>
        public bool WWW_GetDeviceNotification(int IdDevice, out List<BIGDeviceNotification> Devices)
        {
            bool answer = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;
            SqlCommand cmd;
            string strSQL;
            string strWhere = "";
            Devices = new List<BIGDeviceNotification>();

            try
            {
                Devices.Clear();
                cmd = new SqlCommand();
                conn.ConnectionString = this._connectionString;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                if (IdDevice > 0)
                    strWhere = " AND [t1].ObjectID = " + IdDevice.ToString();

                // The inner query left-joins relations whose ObjectKind lies in the range
                // BIG_DEVICE..BIG_DEVICE_FORECAST. A device with three such links therefore yields
                // three rows, and a device with none yields one row with NULL ObjectKind and
                // ID_Notification. The outer WHERE filters on t1.ObjectID, which is the DEVICES.ID
                // alias and not the relation column, so devices without links still match.
                strSQL = "SELECT * " +
                    "FROM " +
                    "(SELECT [NOTIFICATION_RELATIONS].ID_Notification,[ObjectKind],DEVICES.ID AS ObjectID,[DEVICES].[DESCRIPTION], " +
                    "[GATEWAYS].DESCRIPTION AS GatewayDescription,[GATEWAYS].Kind AS Kind, PHYSICAL_ADDRESS " +
                    "FROM [DEVICES] LEFT OUTER JOIN [NOTIFICATION_RELATIONS] " +
                    "ON [DEVICES].[ID]=[NOTIFICATION_RELATIONS].[ObjectID] AND [ObjectKind]>=" + (int)global::BIG.Static.Enum.NotificationObjectKind.BIG_DEVICE + " AND [ObjectKind]<=" + (int)global::BIG.Static.Enum.NotificationObjectKind.BIG_DEVICE_FORECAST + " " +
                    "INNER JOIN [GATEWAYS] ON [DEVICES].[INSTANCEGUID]=[GATEWAYS].[INSTANCEGUID] " +
                    "INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID " +
                    "WHERE KNOWN_DEVICES.DEVICE_FAMILY = " + (int)Enum.DeviceFamily.BIG_DEVICE_FAMILY_SWITCH + " " +
                          "OR KNOWN_DEVICES.DEVICE_FAMILY = " + (int)Enum.DeviceFamily.BIG_DEVICE_FAMILY_DIMMER + " " +
                          "OR KNOWN_DEVICES.DEVICE_FAMILY = " + (int)Enum.DeviceFamily.BIG_DEVICE_FAMILY_VELUX + " ) AS t1 " +
                    "WHERE 1 = 1 " + strWhere + 
                    "ORDER BY PHYSICAL_ADDRESS";
                cmd.CommandText = strSQL;

                reader = cmd.ExecuteReader();

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Rows are merged by device ID. The first row for a device builds the
                        // object, and each later row only adds its kind and notification pair.
                        // FindIndex scans the list linearly for every row read.
                        int intIndex = Devices.FindIndex(device => device.IDDevice == Convert.ToInt32(reader["ObjectID"]));
                        if (intIndex < 0)
                            Devices.Add(new BIGDeviceNotification(ref reader));
                        else
                        {
                            // ObjectKind is DBNull where the left join found no link, and such a
                            // row adds no pair.
                            if (!DBNull.Value.Equals(reader["ObjectKind"]))
                                Devices[intIndex].AddKindNotification(Convert.ToInt32(reader["ObjectKind"]), Convert.ToInt32(reader["ID_Notification"]));
                        }
                    }
                }

                reader.Close();
                conn.Close();

                answer = true;
            }
            catch (Exception ex)
            {
                if (this._bigLogger != null)
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, $"{GetType().Name}", "WWW_GetDeviceNotification, exception: ", ex.Message);
                answer = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed) reader.Close();
                if (conn != null && conn.State != ConnectionState.Closed) conn.Close();
            }

            return answer;
        }

        /// <summary>
        /// Lists switch, dimmer and VELUX devices with their action rows grouped under each device.
        /// An idDevice above 0 limits the result to one device. A cardType of 0 or more keeps
        /// actions of that type, and a negative cardType keeps actions with CARD_TYPE &gt; 0. The
        /// Exception out parameter carries the caught exception, or null on success.
        /// </summary>
        public bool WWW_GetDeviceActions(int idDevice, int cardType, out List<BIGDeviceAction> DeviceActions, out Exception Exception)
        {
            bool answer = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;
            SqlCommand cmd;
            string strSQL;
            string strWhereDeviceAction = "";
            string strWhereDevice = "";

            if (idDevice > 0)
                strWhereDevice = " AND [t1].ID = " + idDevice.ToString();
            // This filter is appended to the ON clause of the LEFT JOIN, not to WHERE, so
            // non-matching actions are removed while the device itself stays. For example, with
            // cardType 2 and a device whose only actions are of type 1, the query returns one row
            // for that device with NULL action columns.
            if (cardType >= 0)
                strWhereDeviceAction = " AND [DEVICES_ACTIONS].CARD_TYPE = " + cardType.ToString();
            else
                strWhereDeviceAction = " AND [DEVICES_ACTIONS].CARD_TYPE > 0 ";
            DeviceActions = new List<BIGDeviceAction>();
            Exception = null;
            try
            {
                DeviceActions.Clear();
                cmd = new SqlCommand();
                conn.ConnectionString = this._connectionString;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                strSQL = "SELECT * " +
                    "FROM " +
                    "(SELECT [DEVICES].ID, [DEVICES].[DESCRIPTION], " +
                    "[GATEWAYS].DESCRIPTION AS GatewayDescription, [GATEWAYS].Kind AS Kind, " +
                    "[KNOWN_DEVICES].[DEVICE_FAMILY], " +
                    "[DEVICES_ACTIONS].ENABLED, PHYSICAL_ADDRESS, " +
                    "[DEVICES_ACTIONS].CARD_DIRECTION, [DEVICES_ACTIONS].ACCESS_RESULT, [DEVICES_ACTIONS].TRUECOMMANDS, " +
                    "[DEVICES_ACTIONS].ID_SCENARIO " +
                    "FROM [DEVICES] LEFT OUTER JOIN [DEVICES_ACTIONS] ON [DEVICES_ACTIONS].ID_Device = [DEVICES].ID " + strWhereDeviceAction +
                    " INNER JOIN [GATEWAYS] ON [DEVICES].[INSTANCEGUID]=[GATEWAYS].[INSTANCEGUID] " +
                        "INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID " +
                    "WHERE KNOWN_DEVICES.DEVICE_FAMILY = " + (int)Enum.DeviceFamily.BIG_DEVICE_FAMILY_SWITCH + " " +
                          "OR KNOWN_DEVICES.DEVICE_FAMILY = " + (int)Enum.DeviceFamily.BIG_DEVICE_FAMILY_DIMMER + " " +
                          "OR KNOWN_DEVICES.DEVICE_FAMILY = " + (int)Enum.DeviceFamily.BIG_DEVICE_FAMILY_VELUX + " ) AS t1 " +
                    "WHERE 1=1 " + strWhereDevice +
                    " ORDER BY PHYSICAL_ADDRESS;";
                cmd.CommandText = strSQL;

                reader = cmd.ExecuteReader();

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Rows are grouped by device ID. The first row of a device creates the
                        // BIGDeviceAction and its first action, and later rows append only an
                        // action. Every row adds a BIGDeviceActionActions, including the
                        // NULL-action row of a device without matching actions, where it is built
                        // from those NULL columns.
                        int intIndex = DeviceActions.FindIndex(deviceAction => deviceAction.IDDevice == Convert.ToInt32(reader["ID"]));
                        if (intIndex < 0)
                        {
                            DeviceActions.Add(new BIGDeviceAction(ref reader));
                            // Count-1 addresses the device that was just added.
                            DeviceActions[DeviceActions.Count-1].Actions.Add(new BIGDeviceActionActions(ref reader));
                        }
                        else
                            DeviceActions[intIndex].Actions.Add(new BIGDeviceActionActions(ref reader));
                    }
                }
                
                reader.Close();
                conn.Close();

                answer = true;
            }
            catch (Exception ex)
            {
                if (this._bigLogger != null)
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, $"{GetType().Name}", "WWW_GetDeviceActions, exception: ", ex.Message);
                Exception = ex;
                answer = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed) reader.Close();
                if (conn != null && conn.State != ConnectionState.Closed) conn.Close();
            }

            return answer;
        }  

        /// <summary>
        /// Tests whether Value fits the data format of the address identified by InstanceGUID and
        /// Address. It returns true when the value fits. On false, ReturnError receives that
        /// format, or stays UNKNOWN when the lookup gave null or threw before the format was read.
        /// </summary>
        public bool CheckValidValueForAddress(string InstanceGUID, string Address, string Value, out Enum.HiLevelDataFormat ReturnError)
        {
            bool answer = false;
            ReturnError = Enum.HiLevelDataFormat.BIG_HILEVELDATA_UNKNOWN;
            Enum.HiLevelDataFormat TypeError = Enum.HiLevelDataFormat.BIG_HILEVELDATA_UNKNOWN;

            try
            {
                
                // When the lookup gives null, the method goes to the else branch and returns false
                // with ReturnError left as UNKNOWN.
                BIGAddress a = WWW_GetAddress("", InstanceGUID, Address, -1);
                
                if (a != null)
                {
                    // j ou je recupere la bonne valeur du type 
                    TypeError = StringToEnum.HiLevelDataFormatFromString(a.HiLevelDataFormat);
                    
                    // Any value containing a space is accepted without checking the format. A
                    // FULLDATE value shaped "dd-MM-yyyy HH:mm:ss" therefore returns true here. The
                    // FULLDATE case below is reached only by space-free values, which split into
                    // one part and return false.
                    if (!Value.Contains(" "))
                    {
                        // que ce soit un GUID address
                        // je recupere le type sur l'@ GUID passé en param et si c'est la meme valeur que celle de celle presente dans l'adresse c'est ok
                        // sinon erreur.
                        if (BIG.Static.BIG.IsValidGuidAddress(Value))
                        {
                            string addr, id;
                            BIG.Static.BIG.AddressSplit(Value, out addr, out id);
                            BIGAddress b = WWW_GetAddress("", id, addr, -1);

                            answer = TypeError == StringToEnum.HiLevelDataFormatFromString(b.HiLevelDataFormat);
                        }
                        else
                        {
                            switch (TypeError)
                            {
                                case Enum.HiLevelDataFormat.BIG_HILEVELDATA_BOOLEAN:
                                    // Accepts "1", "0", or TRUE/FALSE in any letter case. For
                                    // example, "True" passes and "yes" fails.
                                    answer = (Value == "1" || Value == "0") || (Value.ToUpper() == "TRUE" || Value.ToUpper() == "FALSE");
                                    break;
                                case Enum.HiLevelDataFormat.BIG_HILEVELDATA_INTEGER:
                                    int nValue;
                                    answer = int.TryParse(Value, out nValue);
                                    if (answer)
                                    {
                                        // Each bound applies only when the address defines it,
                                        // that is, when its Null flag is false. With Min 0 and Max
                                        // 100, "50" passes and "150" fails.
                                        answer = (a.MinAllowedValueNull || Convert.ToDouble(nValue) >= a.MinAllowedValue) && (a.MaxAllowedValueNull || Convert.ToDouble(nValue) <= a.MaxAllowedValue);
                                    }
                                    // These tokens are accepted whatever the bounds are, but they
                                    // are compared case-sensitively, so "hour" fails.
                                    answer = answer || Value == "HOUR" || Value == "MINUTE" || Value == "DAY" || Value == "MONTH" || Value == "YEAR" ||
                                      Value == "MONDAY" || Value == "TUESDAY" || Value == "WEDNESDAY" || Value == "THURSDAY" || Value == "FRIDAY" ||
                                      Value == "SATURDAY" || Value == "SUNDAY";
                                    break;
                                case Enum.HiLevelDataFormat.BIG_HILEVELDATA_FLOAT:
                                    double dbValue;
                                    // Parsing follows the current culture. Afterwards, any value
                                    // containing a comma is rejected, so "1,5" returns false
                                    // whatever it parsed to.
                                    answer = double.TryParse(Value, out dbValue);
                                    if (answer)
                                    {
                                        answer = (a.MinAllowedValueNull || dbValue >= a.MinAllowedValue) && (a.MaxAllowedValueNull || dbValue <= a.MaxAllowedValue);
                                    }
                                    if (answer && Value.Contains(","))
                                        answer = false;
                                    break;
                                case Enum.HiLevelDataFormat.BIG_HILEVELDATA_TIME:
                                    // Accepts H:mm:ss, H:mm:ss with three further digits, or H:mm,
                                    // with hours 0–23. The literal "NOW" is also accepted.
                                    Regex rg = new Regex(@"^((?:[01]?[0-9]|2[0-3]):[0-5][0-9]:[0-5][0-9])|((?:[01]?[0-9]|2[0-3]):[0-5][0-9]:[0-5][0-9].[0-9][0-9][0-9])|((?:[01]?[0-9]|2[0-3]):[0-5][0-9])$");
                                    answer = rg.IsMatch(Value) || Value == "NOW";
                                    break;
                                case Enum.HiLevelDataFormat.BIG_HILEVELDATA_DATE:
                                    // Checks only the shape day-month-yyyy, with a month of 01–12.
                                    // A fixed set of relative-day keywords, in upper case only, is
                                    // also accepted.
                                    rg = new Regex(@"^(?:[012]?[0-9]|3[0-1])-(0[1-9]|1[0-2])-[0-9][0-9][0-9][0-9]$");
                                    answer = rg.IsMatch(Value) || Value == "TODAY" || Value == "BEFOREYESTERDAY" || Value == "YESTERDAY" || Value == "TODAY_NOYEAR"
                                                || Value == "TOMORROW" || Value == "AFTERTOMORROW";
                                    break;
                                case Enum.HiLevelDataFormat.BIG_HILEVELDATA_STRING:
                                    // STRING values are not checked. The same holds for EXTENDED,
                                    // UNKNOWN and MACADDR below.
                                    answer = true;
                                    break;
                                case Enum.HiLevelDataFormat.BIG_HILEVELDATA_EXTENDED:
                                    //06/08/2018 impossibile verificare questo casotto
                                    answer = true;
                                    break;

                                case Enum.HiLevelDataFormat.BIG_HILEVELDATA_CHARACTER:
                                    // A CHARACTER value must be exactly one character long. An
                                    // empty string fails.
                                    answer = Value.Length == 1;
                                    break;

                                case Enum.HiLevelDataFormat.BIG_HILEVELDATA_UNKNOWN:
                                    answer = true;
                                    break;

                                case Enum.HiLevelDataFormat.BIG_HILEVELDATA_FULLDATE:
                                    // FULLDATE needs exactly two space-separated parts, a date and
                                    // then a time with seconds, each matched by its own pattern.
                                    string[] value = Value.Split(' ');

                                    if (value.Length != 2)
                                        break;

                                    rg = new Regex(@"^(?:[012]?[0-9]|3[0-1])-(0[1-9]|1[0-2])-[0-9][0-9][0-9][0-9]$");
                                    answer = rg.IsMatch(value[0]);

                                    rg = new Regex(@"^((?:[01]?[0-9]|2[0-3]):[0-5][0-9]:[0-5][0-9])|((?:[01]?[0-9]|2[0-3]):[0-5][0-9]:[0-5][0-9].[0-9][0-9][0-9])$");
                                    answer = answer && rg.IsMatch(value[1]);
                                    break;

                                case Enum.HiLevelDataFormat.BIG_HILEVELDATA_MACADDR:
                                    answer = true;
                                    break;
                                // A format that is not listed leaves answer false, so such values
                                // are always rejected.
                                default:
                                    break;
                            }
                        }
                    }
                    else
                        answer = true;
                }
                else
                    answer = false;
            }

            catch (Exception ex)
            {
                if (this._bigLogger != null)
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, $"{GetType().Name}", "CheckValidValueForAddress, exception: ", ex.Message);
                answer = false;
            }

            // ReturnError reports the expected data format, not the reason the check failed.
            if (!answer)
            {
                ReturnError = TypeError;
            }

            return answer;
        }

        /// <summary>
        /// Looks up an address by exact ADDRESS equality and returns the first result, passing "it"
        /// as the language argument. It returns true only when the lookup succeeded and found at
        /// least one row.
        /// </summary>
        public bool WWW_GetAddressesByAddress(string address, out BIGAddress Address)
        {
            List<BIGAddress> l;
            bool result = this.WWW_GetAddressByWhereClause(" AND ADDRESSES.ADDRESS = '" + Conversion.StrToSQL(address) + "'", "it", out l);

            Address = (l != null && l.Count > 0) ? l[0] : null;

            return result && Address != null;
        }

        /// <summary>
        /// Builds filter fragments for the address query. A string filter is skipped when empty,
        /// and an integer filter when -1 or lower. All string arguments must be non-null because
        /// .Length is read directly. UserID is not used in the filter.
        /// </summary>
        public bool WWW_GetAddresses(int UserID, string UserLanguage, string InstanceGUID, string Address, string Name, string FullName,
                                     string DataKind, int ServiceRead, int LogRequired, int PeriodicalRead, int Variable, int ModbusRangeID, string IDsIn, out List<BIGAddress> Addresses)
        {
            string strWhere = "";
            if (InstanceGUID.Length > 0)
                strWhere += "AND ADDRESSES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' ";
            if (Name.Length > 0)
                strWhere += "AND ADDRESSES.NAME LIKE '%" + Conversion.StrToSQL(Name) + "%' ";
            if (FullName.Length > 0)
                strWhere += "AND ISNULL(TREENODES.FULL_NAME, ADDRESSES.NAME) LIKE '%" + Conversion.StrToSQL(FullName) + "%' ";
            if (DataKind.Length > 0)
                strWhere += "AND DEVICE_KINDS.[HILEVELDATAFORMAT] = '" + Conversion.StrToSQL(DataKind) + "' ";
            if (Address.Length > 0)
                strWhere += "AND ADDRESSES.[ADDRESS] LIKE '%" + Conversion.StrToSQL(Address) + "%' ";
            if (ServiceRead > -1)
                strWhere += "AND ADDRESSES.[SERVICEREAD]=" + ServiceRead.ToString() + " ";
            if (LogRequired > -1)
                strWhere += "AND ADDRESSES.[LOGREQUIRED]=" + LogRequired.ToString() + " ";
            // PeriodicalRead 0 selects addresses with READINTERVAL = 0, and any positive value
            // selects addresses with READINTERVAL > 0.
            if (PeriodicalRead > -1)
            {
                if (PeriodicalRead == 0)
                    strWhere += "AND ADDRESSES.[READINTERVAL]=0 ";
                else
                    strWhere += "AND ADDRESSES.[READINTERVAL]>0 ";
            }
            if (Variable > - 1)
                strWhere += "AND ADDRESSES.[IsVariable]=" + Variable.ToString() + " ";
            if (ModbusRangeID > -1)
                strWhere += "AND ADDRESSES.[MODBUS_RANGE_ID]=" + ModbusRangeID.ToString() + " ";
            // IDsIn is used only when it contains nothing but digits, whitespace and commas, such
            // as "3, 7,12". It is joined with OR rather than AND. If the fragment follows the
            // other conditions in one WHERE, SQL's precedence of AND over OR makes rows with these
            // IDs match regardless of the other filters.
            if (IDsIn.Length > 0 && Regex.IsMatch(IDsIn, @"^[\d\s,]+$"))
                strWhere += " OR ADDRESSES.[ID] IN (" + Conversion.StrToSQL(IDsIn) + ") ";

            return WWW_GetAddressByWhereClause(strWhere, UserLanguage, out Addresses);
        }

        /// <summary>
        /// Applies the same filter rules as WWW_GetAddresses but returns BIGAddressDB rows through
        /// GetAddressByWhereClause. A change to one filter set has to be made in the other for both
        /// to select the same addresses.
        /// </summary>
        public bool GetAddresses(int UserID, string UserLanguage, string InstanceGUID, string Address, string Name, string FullName,
                                     string DataKind, int ServiceRead, int LogRequired, int PeriodicalRead, int Variable, int ModbusRangeID, string IDsIn, out List<BIGAddressDB> Addresses)
        {
            string strWhere = "";
            if (InstanceGUID.Length > 0)
                strWhere += "AND ADDRESSES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' ";
            if (Name.Length > 0)
                strWhere += "AND ADDRESSES.NAME LIKE '%" + Conversion.StrToSQL(Name) + "%' ";
            if (FullName.Length > 0)
                strWhere += "AND ISNULL(TREENODES.FULL_NAME, ADDRESSES.NAME) LIKE '%" + Conversion.StrToSQL(FullName) + "%' ";
            if (DataKind.Length > 0)
                strWhere += "AND DEVICE_KINDS.[HILEVELDATAFORMAT] = '" + Conversion.StrToSQL(DataKind) + "' ";
            if (Address.Length > 0)
                strWhere += "AND ADDRESSES.[ADDRESS] LIKE '%" + Conversion.StrToSQL(Address) + "%' ";
            if (ServiceRead > -1)
                strWhere += "AND ADDRESSES.[SERVICEREAD]=" + ServiceRead.ToString() + " ";
            if (LogRequired > -1)
                strWhere += "AND ADDRESSES.[LOGREQUIRED]=" + LogRequired.ToString() + " ";
            if (PeriodicalRead > -1)
            {
                if (PeriodicalRead == 0)
                    strWhere += "AND ADDRESSES.[READINTERVAL]=0 ";
                else
                    strWhere += "AND ADDRESSES.[READINTERVAL]>0 ";
            }
            if (Variable > -1)
                strWhere += "AND ADDRESSES.[IsVariable]=" + Variable.ToString() + " ";
            if (ModbusRangeID > -1)
                strWhere += "AND ADDRESSES.[MODBUS_RANGE_ID]=" + ModbusRangeID.ToString() + " ";
            if (IDsIn.Length > 0 && Regex.IsMatch(IDsIn, @"^[\d\s,]+$"))
                strWhere += " OR ADDRESSES.[ID] IN (" + Conversion.StrToSQL(IDsIn) + ") ";

            return GetAddressByWhereClause(strWhere, UserLanguage, out Addresses);
        }
    }
}
