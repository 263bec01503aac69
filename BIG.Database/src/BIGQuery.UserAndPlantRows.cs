/*
 * Turns the current row of an already advanced SqlDataReader into the row objects of this data
 * layer: black-box entries, maintenance plans, device kinds, LoRa address decoding rows, Telegram
 * users, plants, users, user groups and environment links. Each mapper builds a fresh object and
 * copies one column at a time, skipping DBNull so that a null column leaves the property at its
 * default. Every mapper except the thin Telegram user and the plant passes the shared logger,
 * connection string and trace flag to the new object, then calls UpdatePreviousValues once all
 * columns are copied. The caller owns the reader: it must call Read() first, and every column
 * named here must be in the query's result, or the indexer throws before the object is returned.
 * The user lookup by environment builds a subquery and hands it to GetUserByWhereClause, and
 * HasColumn lets a caller test a column name before reading it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum.BlackBox;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region Black Box
        /// <summary>
        /// Copies one black-box row. The five enum columns are cast from their integer value with
        /// no range check, so a number with no named member still becomes an enum value. The one
        /// date column goes through Convert.ToDateTime with ITCultureInfo; that culture only
        /// matters when the column arrives as text.
        /// </summary>
        public BIGBlackBoxDB BlackBoxData(ref SqlDataReader Reader)
        {
            // The logger goes by reference, with the connection string and trace flag, so the
            // returned object shares this query object's logger.
            BIGBlackBoxDB bigBlackBoxDB = new BIGBlackBoxDB(ref _bigLogger, _connectionString, traceActive);

            // This guard is the pattern for every column. Convert.ToInt32(DBNull.Value) throws
            // InvalidCastException, so a null ID must be skipped and the default kept.
            if (!DBNull.Value.Equals(Reader["ID"])) { bigBlackBoxDB.ID = Convert.ToInt32(Reader["ID"]); }
            if (!DBNull.Value.Equals(Reader["USERNAME"])) { bigBlackBoxDB.Username = Convert.ToString(Reader["USERNAME"]); }
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"])) { bigBlackBoxDB.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo()); }
            // The stored number is cast straight to the enum. A row value of 99 gives (Area)99
            // even if Area has no member 99.
            if (!DBNull.Value.Equals(Reader["AREA"])) { bigBlackBoxDB.Area = (BIG.Static.Enum.BlackBox.Area)Convert.ToInt32(Reader["AREA"]); }
            if (!DBNull.Value.Equals(Reader["SECTION"])) { bigBlackBoxDB.Section = (BIG.Static.Enum.BlackBox.Section)Convert.ToInt32(Reader["SECTION"]); }
            if (!DBNull.Value.Equals(Reader["CATEGORY"])) { bigBlackBoxDB.Category = (BIG.Static.Enum.BlackBox.Category)Convert.ToInt32(Reader["CATEGORY"]); }
            if (!DBNull.Value.Equals(Reader["SUBCATEGORY"])) { bigBlackBoxDB.Subcategory = (BIG.Static.Enum.BlackBox.SubCategory)Convert.ToInt32(Reader["SUBCATEGORY"]); }
            if (!DBNull.Value.Equals(Reader["ACTION"])) { bigBlackBoxDB.Action = (BIG.Static.Enum.BlackBox.Action)Convert.ToInt32(Reader["ACTION"]); }
            if (!DBNull.Value.Equals(Reader["TABLE_NAME"])) { bigBlackBoxDB.TableName = Convert.ToString(Reader["TABLE_NAME"]); }
            if (!DBNull.Value.Equals(Reader["QUERY_EXECUTED"])) { bigBlackBoxDB.QueryExecuted = Convert.ToString(Reader["QUERY_EXECUTED"]); }
            if (!DBNull.Value.Equals(Reader["NOTES"])) { bigBlackBoxDB.Notes = Convert.ToString(Reader["NOTES"]); }
            if (!DBNull.Value.Equals(Reader["KEYWORDS"])) { bigBlackBoxDB.Keywords = Convert.ToString(Reader["KEYWORDS"]); }

            // Called only after every column is copied, so whatever it records reflects the
            // complete row and not a partly filled one.
            bigBlackBoxDB.UpdatePreviousValues();

            return bigBlackBoxDB;
        }
        #endregion

        #region Maintenanance
        /// <summary>
        /// Copies one maintenance row. Several columns land on properties with other names:
        /// USERNAME goes to UserNameEdit, HOURS_MAINTENANCE to HourLastExecution and
        /// DATETIME_MAINTENANCE to DateTimeLastExecution. Renaming either side means changing this
        /// mapping.
        /// </summary>
        public BIGMaintenanceDB MaintenanceData(ref SqlDataReader Reader)
        {
            BIGMaintenanceDB bigMaintenanceDB = new BIGMaintenanceDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"])) { bigMaintenanceDB.ID = Convert.ToInt32(Reader["ID"]); }
            if (!DBNull.Value.Equals(Reader["NAME"])) { bigMaintenanceDB.Name = Convert.ToString(Reader["NAME"]); }
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"])) { bigMaintenanceDB.Description = Convert.ToString(Reader["DESCRIPTION"]); }
            if (!DBNull.Value.Equals(Reader["ID_CALENDAR"])) { bigMaintenanceDB.IdCalendar = Convert.ToInt32(Reader["ID_CALENDAR"]); }
            if (!DBNull.Value.Equals(Reader["HOURLY_RANGE"])) { bigMaintenanceDB.HourlyRange = Convert.ToInt32(Reader["HOURLY_RANGE"]); }
            if (!DBNull.Value.Equals(Reader["TOTAL_HOUR_METER_ADDRESS"])) { bigMaintenanceDB.TotalHourMeterAddress = Convert.ToString(Reader["TOTAL_HOUR_METER_ADDRESS"]); }
            if (!DBNull.Value.Equals(Reader["PARTIAL_PREVIOUS_HOUR_METER_ADDRESS"])) { bigMaintenanceDB.PartialPreviousHourMeterAddress = Convert.ToString(Reader["PARTIAL_PREVIOUS_HOUR_METER_ADDRESS"]); }
            if (!DBNull.Value.Equals(Reader["PARTIAL_NEXT_HOUR_METER_ADDRESS"])) { bigMaintenanceDB.PartialNextHourMeterAddress = Convert.ToString(Reader["PARTIAL_NEXT_HOUR_METER_ADDRESS"]); }
            if (!DBNull.Value.Equals(Reader["ID_NOTIFICATION_NOTICE"])) { bigMaintenanceDB.IdNotificationNotice = Convert.ToInt32(Reader["ID_NOTIFICATION_NOTICE"]); }
            if (!DBNull.Value.Equals(Reader["NOTIFICATION_NOTICE_HOUR"])) { bigMaintenanceDB.NotificationNoticeHour = Convert.ToInt32(Reader["NOTIFICATION_NOTICE_HOUR"]); }
            if (!DBNull.Value.Equals(Reader["ID_NOTIFICATION_DELAY"])) { bigMaintenanceDB.IdNotificationDelay = Convert.ToInt32(Reader["ID_NOTIFICATION_DELAY"]); }
            if (!DBNull.Value.Equals(Reader["NOTIFICATION_DELAY_HOUR"])) { bigMaintenanceDB.NotificationDelayHour = Convert.ToInt32(Reader["NOTIFICATION_DELAY_HOUR"]); }
            // The column is spelled TimeStamp here. SqlDataReader's name lookup falls back to a
            // case-insensitive match, so a result column named TIMESTAMP is still found.
            if (!DBNull.Value.Equals(Reader["TimeStamp"])) { bigMaintenanceDB.TimeStamp = Convert.ToDateTime(Reader["TimeStamp"], BIG.Static.BIG.ITCultureInfo()); }
            if (!DBNull.Value.Equals(Reader["USERNAME"])) { bigMaintenanceDB.UserNameEdit = Convert.ToString(Reader["USERNAME"]); }
            if (!DBNull.Value.Equals(Reader["HOURS_MAINTENANCE"])) { bigMaintenanceDB.HourLastExecution = Convert.ToInt32(Reader["HOURS_MAINTENANCE"]); }
            if (!DBNull.Value.Equals(Reader["DATETIME_MAINTENANCE"])) { bigMaintenanceDB.DateTimeLastExecution = Convert.ToDateTime(Reader["DATETIME_MAINTENANCE"], BIG.Static.BIG.ITCultureInfo()); }
            if (!DBNull.Value.Equals(Reader["ID_LOGIC_NOTIFICATION_NOTICE"])) { bigMaintenanceDB.IDLogicNotificationNotice = Convert.ToInt32(Reader["ID_LOGIC_NOTIFICATION_NOTICE"]); }
            if (!DBNull.Value.Equals(Reader["ID_LOGIC_NOTIFICATION_DELAY"])) { bigMaintenanceDB.IDLogicNotificationDelay = Convert.ToInt32(Reader["ID_LOGIC_NOTIFICATION_DELAY"]); }

            // Must stay after the last assignment, for the same reason as in the black-box mapper.
            bigMaintenanceDB.UpdatePreviousValues();

            return bigMaintenanceDB;
        }
        #endregion

        #region MelvetoDevice Device Kind
        /// <summary>
        /// Copies one device-kind row. The last four columns are first turned into text with
        /// ToString and then parsed, unlike the columns above them.
        /// </summary>
        public BIGMelvetoDeviceDeviceKindDB MelvetoDeviceDeviceKindData(ref SqlDataReader Reader)
        {
            BIGMelvetoDeviceDeviceKindDB bigMelvetoDeviceDeviceKindDB = new BIGMelvetoDeviceDeviceKindDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"])) { bigMelvetoDeviceDeviceKindDB.ID = Convert.ToInt32(Reader["ID"]); }
            if (!DBNull.Value.Equals(Reader["ID_DEVICE_KIND"])) { bigMelvetoDeviceDeviceKindDB.IdDeviceKind = Convert.ToInt32(Reader["ID_DEVICE_KIND"]); }
            if (!DBNull.Value.Equals(Reader["ID_MELVETO_DEVICE"])) { bigMelvetoDeviceDeviceKindDB.IdMelvetoDevice = Convert.ToInt32(Reader["ID_MELVETO_DEVICE"]); }
            if (!DBNull.Value.Equals(Reader["PROPERTY_IDENTIFICATION"])) { bigMelvetoDeviceDeviceKindDB.PropertyIdentification = Convert.ToInt32(Reader["PROPERTY_IDENTIFICATION"]); }
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"])) { bigMelvetoDeviceDeviceKindDB.Description = Convert.ToString(Reader["DESCRIPTION"]); }
            // The column HILEVELDATAFORMAT fills the property HighLeveDataFormat; both spellings
            // must stay as they are to keep the mapping.
            if (!DBNull.Value.Equals(Reader["HILEVELDATAFORMAT"])) { bigMelvetoDeviceDeviceKindDB.HighLeveDataFormat = Convert.ToString(Reader["HILEVELDATAFORMAT"]); }
            if (!DBNull.Value.Equals(Reader["GATEWAYDATAFORMAT"])) { bigMelvetoDeviceDeviceKindDB.GatewayDataFormat = Convert.ToString(Reader["GATEWAYDATAFORMAT"]); }
            if (!DBNull.Value.Equals(Reader["LORA_ADDRESS_DECODING_ID_VALUE"])) { bigMelvetoDeviceDeviceKindDB.LoraAddressDecodingIdValue = Convert.ToString(Reader["LORA_ADDRESS_DECODING_ID_VALUE"]); }
            if (!DBNull.Value.Equals(Reader["LORA_DEFAULT_ENCODE"])) { bigMelvetoDeviceDeviceKindDB.LoraDefaultEncode = Convert.ToString(Reader["LORA_DEFAULT_ENCODE"]); }
            // The column's text form goes to Conversion.GetBoolFromObjectValue; the other mappers
            // here hand it either the raw object or its text.
            if (!DBNull.Value.Equals(Reader["USE_AS_COUNTER"])) { bigMelvetoDeviceDeviceKindDB.UseAsCounter = Conversion.GetBoolFromObjectValue(Reader["USE_AS_COUNTER"].ToString()); }
            if (!DBNull.Value.Equals(Reader["DEFAULT_FACTOR"])) { bigMelvetoDeviceDeviceKindDB.DefaultFactor = Conversion.SQLToFloat(Reader["DEFAULT_FACTOR"].ToString()); }
            // Because the value passes through its text form, it must render as plain integer
            // digits. A stored 5 becomes "5" and parses to 5, while text such as "5.00" makes
            // Convert.ToInt32 throw FormatException.
            if (!DBNull.Value.Equals(Reader["DEFAULT_UM"])) { bigMelvetoDeviceDeviceKindDB.DefaultUM = Convert.ToInt32(Reader["DEFAULT_UM"].ToString()); }
            if (!DBNull.Value.Equals(Reader["DEFAULT_PAYMENT_PROFILE"])) { bigMelvetoDeviceDeviceKindDB.DefaultPaymentProfile = Convert.ToInt32(Reader["DEFAULT_PAYMENT_PROFILE"].ToString()); }

            bigMelvetoDeviceDeviceKindDB.UpdatePreviousValues();

            return bigMelvetoDeviceDeviceKindDB;
        }
        #endregion

        #region LoraAddressDecoder
        public BIGLoraAddressDecodingDB LoraAddressDecodingData(ref SqlDataReader Reader)
        {
            BIGLoraAddressDecodingDB bigLoraAddressDecodingDB = new BIGLoraAddressDecodingDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"])) { bigLoraAddressDecodingDB.ID = Convert.ToInt32(Reader["ID"]); }
            if (!DBNull.Value.Equals(Reader["CUSTOM_ID"])) { bigLoraAddressDecodingDB.CustomID = Convert.ToInt32(Reader["CUSTOM_ID"]); }
            if (!DBNull.Value.Equals(Reader["ID_MELVETO_DEVICE_DEVICE_KIND"])) { bigLoraAddressDecodingDB.IdMelvetoDeviceDeviceKind = Convert.ToInt32(Reader["ID_MELVETO_DEVICE_DEVICE_KIND"]); }
            if (!DBNull.Value.Equals(Reader["BIT_FROM"])) { bigLoraAddressDecodingDB.BitFrom = Convert.ToInt32(Reader["BIT_FROM"]); }
            if (!DBNull.Value.Equals(Reader["BIT_LENGTH"])) { bigLoraAddressDecodingDB.BitLength = Convert.ToInt32(Reader["BIT_LENGTH"]); }
            if (!DBNull.Value.Equals(Reader["DEVICE_KIND"])) { bigLoraAddressDecodingDB.DeviceKind = Convert.ToInt32(Reader["DEVICE_KIND"]); }
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"])) { bigLoraAddressDecodingDB.Description = Convert.ToString(Reader["DESCRIPTION"]); }
            if (!DBNull.Value.Equals(Reader["FACTOR"])) { bigLoraAddressDecodingDB.Factor = Convert.ToDouble(Reader["FACTOR"]); }
            if (!DBNull.Value.Equals(Reader["OFFSET"])) { bigLoraAddressDecodingDB.OffSet = Convert.ToDouble(Reader["OFFSET"]); }
            // Unlike the device-kind and user mappers, the four flags pass the raw column object
            // to GetBoolFromObjectValue, not its ToString text.
            if (!DBNull.Value.Equals(Reader["REVERSE_BLOCK"])) { bigLoraAddressDecodingDB.ReverseBlock = Conversion.GetBoolFromObjectValue(Reader["REVERSE_BLOCK"]); }
            if (!DBNull.Value.Equals(Reader["WORD_SWAP"])) { bigLoraAddressDecodingDB.WordSwap = Conversion.GetBoolFromObjectValue(Reader["WORD_SWAP"]); }
            if (!DBNull.Value.Equals(Reader["FRAMEID"])) { bigLoraAddressDecodingDB.IsFrameID = Conversion.GetBoolFromObjectValue(Reader["FRAMEID"]); }
            if (!DBNull.Value.Equals(Reader["DATALENGTH"])) { bigLoraAddressDecodingDB.IsDataLength = Conversion.GetBoolFromObjectValue(Reader["DATALENGTH"]); }

            bigLoraAddressDecodingDB.UpdatePreviousValues();

            return bigLoraAddressDecodingDB;
        }
        #endregion

        #region Telegram User
        /// <summary>
        /// Copies one full Telegram user row, reading INSTANCEGUID before ID. CHATID and STATUS are
        /// read as Int32, so a stored value outside the Int32 range makes Convert.ToInt32 throw
        /// OverflowException.
        /// </summary>
        public BIGTelegramUsersDB TelegramUsersData(ref SqlDataReader Reader)
        {
            BIGTelegramUsersDB bigTelegramUsersDB = new BIGTelegramUsersDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"])) { bigTelegramUsersDB.Instanceguid = Convert.ToString(Reader["INSTANCEGUID"]); }
            if (!DBNull.Value.Equals(Reader["ID"])) { bigTelegramUsersDB.ID = Convert.ToInt32(Reader["ID"]); }
            if (!DBNull.Value.Equals(Reader["NAME"])) { bigTelegramUsersDB.Name = Convert.ToString(Reader["NAME"]); }
            if (!DBNull.Value.Equals(Reader["SURNAME"])) { bigTelegramUsersDB.Surname = Convert.ToString(Reader["SURNAME"]); }
            if (!DBNull.Value.Equals(Reader["CHATID"])) { bigTelegramUsersDB.Chatid = Convert.ToInt32(Reader["CHATID"]); }
            if (!DBNull.Value.Equals(Reader["TELEGRAM_NAME"])) { bigTelegramUsersDB.TelegramName = Convert.ToString(Reader["TELEGRAM_NAME"]); }
            if (!DBNull.Value.Equals(Reader["PHONE_NUMBER"])) { bigTelegramUsersDB.PhoneNumber = Convert.ToString(Reader["PHONE_NUMBER"]); }
            // The status number is cast to TelegramUserStatus without checking that a member
            // exists for it.
            if (!DBNull.Value.Equals(Reader["STATUS"])) { bigTelegramUsersDB.Status = (BIG.Static.Enum.TelegramUserStatus)Convert.ToInt32(Reader["STATUS"]); }
            if (!DBNull.Value.Equals(Reader["FIRST_ACCESS"])) { bigTelegramUsersDB.FirstAccess = Convert.ToDateTime(Reader["FIRST_ACCESS"], BIG.Static.BIG.ITCultureInfo()); }
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"])) { bigTelegramUsersDB.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo()); }
            if (!DBNull.Value.Equals(Reader["USERNAME"])) { bigTelegramUsersDB.UserNameEdit = Convert.ToString(Reader["USERNAME"]); }


            // Runs after all eleven columns above, so its snapshot holds the whole row.
            bigTelegramUsersDB.UpdatePreviousValues();

            return bigTelegramUsersDB;
        }

        /// <summary>
        /// Builds the light Telegram user object with its parameterless constructor, so it gets no
        /// logger and no connection string, and UpdatePreviousValues is not called. The reader must
        /// supply all twelve columns read below; any missing name throws IndexOutOfRangeException
        /// and nothing is returned.
        /// </summary>
        public BIGTelegramUserThin TelegramUserThinData(ref SqlDataReader Reader)
        {
            BIGTelegramUserThin bigTelegramUserThin = new BIGTelegramUserThin();

            if (!DBNull.Value.Equals(Reader["ID"])) { bigTelegramUserThin.ID = Convert.ToInt32(Reader["ID"]); }
            if (!DBNull.Value.Equals(Reader["CHATID"])) { bigTelegramUserThin.ChatID = Convert.ToInt32(Reader["CHATID"]); }
            if (!DBNull.Value.Equals(Reader["STATUS"])) { bigTelegramUserThin.Status = (BIG.Static.Enum.TelegramUserStatus)Convert.ToInt32(Reader["STATUS"]); }
            if (!DBNull.Value.Equals(Reader["USER_ID"])) { bigTelegramUserThin.UserID = Convert.ToInt32(Reader["USER_ID"]); }
            if (!DBNull.Value.Equals(Reader["CUST_ID"])) { bigTelegramUserThin.CustID = Convert.ToInt32(Reader["CUST_ID"]); }
            if (!DBNull.Value.Equals(Reader["LEVEL_PROTECTION"])) { bigTelegramUserThin.LevelProtection = Convert.ToInt32(Reader["LEVEL_PROTECTION"]); }
            if (!DBNull.Value.Equals(Reader["CUST_TYPE"])) { bigTelegramUserThin.CustType = Convert.ToInt32(Reader["CUST_TYPE"]); }
            if (!DBNull.Value.Equals(Reader["NAME"])) { bigTelegramUserThin.Name = Convert.ToString(Reader["NAME"]); }
            if (!DBNull.Value.Equals(Reader["SURNAME"])) { bigTelegramUserThin.Surname = Convert.ToString(Reader["SURNAME"]); }
            if (!DBNull.Value.Equals(Reader["TELEGRAM_NAME"])) { bigTelegramUserThin.TelegramName = Convert.ToString(Reader["TELEGRAM_NAME"]); }
            if (!DBNull.Value.Equals(Reader["PHONE_NUMBER"])) { bigTelegramUserThin.PhoneNumber = Convert.ToString(Reader["PHONE_NUMBER"]); }
            // CHECKMEDIATELEGRAM is kept as an integer, not converted to bool as the flag columns
            // of other mappers are.
            if (!DBNull.Value.Equals(Reader["CHECKMEDIATELEGRAM"])) { bigTelegramUserThin.CheckMediaTelegram = Convert.ToInt32(Reader["CHECKMEDIATELEGRAM"]); }

            return bigTelegramUserThin;
        }
        #endregion

        /// <summary>
        /// Copies one plant row. The three text columns pass through Conversion.SQLToStr as well as
        /// Convert.ToString. This mapper does not call UpdatePreviousValues, unlike the DB objects
        /// above it.
        /// </summary>
        public BIGPlantDB PlantData(ref SqlDataReader Reader)
        {
            BIGPlantDB bigPlantDB = new BIGPlantDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"])) { bigPlantDB.ID = Convert.ToInt32(Reader["ID"]); }
            if (!DBNull.Value.Equals(Reader["PLANT_NAME"])) { bigPlantDB.PlantName = Conversion.SQLToStr(Convert.ToString(Reader["PLANT_NAME"])); }
            if (!DBNull.Value.Equals(Reader["DB_NAME"])) { bigPlantDB.DBName = Conversion.SQLToStr(Convert.ToString(Reader["DB_NAME"])); }
            if (!DBNull.Value.Equals(Reader["MASTER_GATEWAY_IP"])) { bigPlantDB.MasterGatewayIP = Conversion.SQLToStr(Convert.ToString(Reader["MASTER_GATEWAY_IP"])); }
            // The port column is read as Int32; a null port leaves MasterGatewayPort at its
            // default.
            if (!DBNull.Value.Equals(Reader["MASTER_GATEWAY_PORT"])) { bigPlantDB.MasterGatewayPort = Convert.ToInt32(Reader["MASTER_GATEWAY_PORT"]); }

            return bigPlantDB;
        }


        #region "Users"

        /// <summary>
        /// Finds the users linked to one environment by filtering on ID with a subquery on
        /// USERS_ENVIRONMENTS. For IDEnvironment 7 the clause is "ID IN(SELECT ID_USER FROM
        /// USERS_ENVIRONMENTS WHERE ID_ENVIRONMENT = 7)". The result is true only when
        /// GetUserByWhereClause returns true. BigUsers is whatever that call assigns to its out
        /// parameter, on success or failure.
        /// </summary>
        public bool GetUserEnvironmentsByIDEnvironments(int IDEnvironment, out List<BIGUserDB> BigUsers)
        {
            bool rValue = false;
            // The id is an int, so the concatenated text holds only digits and an optional minus
            // sign. The false argument is passed through unchanged to GetUserByWhereClause.
            if (GetUserByWhereClause("ID IN(SELECT ID_USER FROM USERS_ENVIRONMENTS WHERE ID_ENVIRONMENT = " + IDEnvironment.ToString() + ")", out BigUsers, false))
            {
                rValue = true;
            }
            return rValue;
        }

        #endregion

        #region "Query"

        #region "Users"
        /// <summary>
        /// Create a BIGUserDB based on the actual Reader
        /// </summary>
        public BIGUserDB UserData(ref SqlDataReader Reader)
        {
            // This constructor takes one more argument than the other DB objects here; it is
            // always false in this mapper.
            BIGUserDB bigUserDB = new BIGUserDB(ref _bigLogger, _connectionString, traceActive, false);

            if (!DBNull.Value.Equals(Reader["ID"])) { bigUserDB.ID = Convert.ToInt32(Reader["ID"]); }
            if (!DBNull.Value.Equals(Reader["USERNAME"])) { bigUserDB.Username = Convert.ToString(Reader["USERNAME"]); }
            if (!DBNull.Value.Equals(Reader["PASSWORD"])) { bigUserDB.Password = Convert.ToString(Reader["PASSWORD"]); }
            if (!DBNull.Value.Equals(Reader["SURNAME"])) { bigUserDB.Surname = Conversion.SQLToStr(Convert.ToString(Reader["SURNAME"])); }
            if (!DBNull.Value.Equals(Reader["NAME"])) { bigUserDB.Name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"])); }
            if (!DBNull.Value.Equals(Reader["USERN"])) { bigUserDB.UserNameEdit = Convert.ToString(Reader["USERN"]); }
            // The language comes from a separate lookup in SETTINGS keyed on ID_USER, not from
            // this reader, so each mapped user costs one more database call. It has to run after
            // ID is copied: if ID were null, the lookup would use the default ID. The value "it"
            // is passed as the last argument.
            bigUserDB.DefaultLanguage = BIG.Static.DB.GetDatabaseParameter(_connectionString, "SETTINGS", new string[] { "ID_USER" }, new string[] { bigUserDB.ID.ToString() }, "NAME", "DefaultLanguage", "VALUE", "it");
            // The user dates use BIGCultureInfo, where every other mapper in this class uses
            // ITCultureInfo.
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"])) { bigUserDB.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.BIGCultureInfo()); }
            if (!DBNull.Value.Equals(Reader["START_VALIDITY"])) { bigUserDB.StartValidity = Convert.ToDateTime(Reader["START_VALIDITY"], BIG.Static.BIG.BIGCultureInfo()); }
            if (!DBNull.Value.Equals(Reader["END_VALIDITY"])) { bigUserDB.EndValidity = Convert.ToDateTime(Reader["END_VALIDITY"], BIG.Static.BIG.BIGCultureInfo()); }

            // The block stops at the first exception, and the catch swallows it, so later columns
            // in the block stay at their defaults. If the query has no EMAIL column, EMAIL,
            // ID_LEVEL_PROTECTION, DELETED, INTEGRATION, API_CREDENTIAL and ID_CLOUD_USER are all
            // left unset, while TEL_N_1 and TEL_N_2 keep the values already read. The user is
            // still returned.
            try
            {
                if (!DBNull.Value.Equals(Reader["TEL_N_1"])) { bigUserDB.Telephone1 = Convert.ToString(Reader["TEL_N_1"]); }
                if (!DBNull.Value.Equals(Reader["TEL_N_2"])) { bigUserDB.Telephone2 = Convert.ToString(Reader["TEL_N_2"]); }
                if (!DBNull.Value.Equals(Reader["EMAIL"])) { bigUserDB.Email = Convert.ToString(Reader["EMAIL"]); }
                if (!DBNull.Value.Equals(Reader["ID_LEVEL_PROTECTION"])) { bigUserDB.IDLevelProtection = Convert.ToInt32(Reader["ID_LEVEL_PROTECTION"]); }
                if (!DBNull.Value.Equals(Reader["DELETED"])) { bigUserDB.Deleted = Conversion.GetBoolFromObjectValue(Reader["DELETED"].ToString()); }
                if (!DBNull.Value.Equals(Reader["INTEGRATION"])) { bigUserDB.Integration = Conversion.GetBoolFromObjectValue(Reader["INTEGRATION"].ToString()); }
                if (!DBNull.Value.Equals(Reader["API_CREDENTIAL"])) { bigUserDB.APICredential = Conversion.SQLToStr(Convert.ToString(Reader["API_CREDENTIAL"])); }
                // ID_CLOUD_USER is parsed from its text form, so a value that is not integer text
                // throws here and is caught by the block.
                if (!DBNull.Value.Equals(Reader["ID_CLOUD_USER"])) { bigUserDB.IDCloudUser = Convert.ToInt32(Reader["ID_CLOUD_USER"].ToString()); }
            }
            catch (Exception)
            {
            }
            // Runs whether or not the try block finished, so the snapshot may hold defaults for
            // the optional columns.
            bigUserDB.UpdatePreviousValues();

            return bigUserDB;
        }

        /// <summary>
        /// Check if the record has the mentioned column
        /// </summary>
        public bool HasColumn(System.Data.IDataRecord dr, string columnName)
        {

            for (int i = 0; i < dr.FieldCount; i++)

            {

                if (dr.GetName(i).Equals(columnName, StringComparison.InvariantCultureIgnoreCase))

                    return true;
            }

            return false;
        }

        #endregion

        #region "Users_Group"

        /// <summary>
        /// Create a BIGUserGroupDB instance based on the actual Query Reader
        /// </summary>
        public BIGUserGroupDB UserGroupData(ref SqlDataReader Reader)
        {
            // Copies one user-group row. NAME_GROUP and DESCRIPTION_GROUP fill Name and
            // Description after SQLToStr. USERS_COUNT must be a column produced by the reader's
            // query.
            BIGUserGroupDB bigUserGroupDB = new BIGUserGroupDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"])) { bigUserGroupDB.ID = Convert.ToInt32(Reader["ID"]); }
            if (!DBNull.Value.Equals(Reader["NAME_GROUP"])) { bigUserGroupDB.Name = Conversion.SQLToStr(Convert.ToString(Reader["NAME_GROUP"])); }
            if (!DBNull.Value.Equals(Reader["DESCRIPTION_GROUP"])) { bigUserGroupDB.Description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_GROUP"])); }
            if (!DBNull.Value.Equals(Reader["USERS_COUNT"])) { bigUserGroupDB.UserCount = Convert.ToInt32(Reader["USERS_COUNT"]); }
            if (!DBNull.Value.Equals(Reader["DELETED"])) { bigUserGroupDB.Deleted = Conversion.GetBoolFromObjectValue(Reader["DELETED"].ToString()); }
            // DEFAULT_PAGE goes to text, is parsed as Int32 and is cast to Section without a range
            // check, so a number with no named member is kept as it is.
            if (!DBNull.Value.Equals(Reader["DEFAULT_PAGE"])) { bigUserGroupDB.DefaultPage = (Section)Convert.ToInt32(Reader["DEFAULT_PAGE"].ToString()); }

            bigUserGroupDB.UpdatePreviousValues();

            return bigUserGroupDB;
        }

        #endregion

        #region "Environment_Area"

        /// <summary>
        /// Create a BIGEnvironmentAreaDB instance based on the actual Query Reader
        /// </summary>
        public BIGEnvironmentAreaDB EnvironmentAreaData(ref SqlDataReader Reader)
        {
            // Copies one environment-to-area link. The two IDs are copied as integers, and the
            // area and environment descriptions pass through SQLToStr, so the reader must supply
            // both description columns as well as the link's own columns.
            BIGEnvironmentAreaDB BEnvAreaDB = new BIGEnvironmentAreaDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"])) { BEnvAreaDB.ID = Convert.ToInt32(Reader["ID"]); }
            if (!DBNull.Value.Equals(Reader["ID_ENVIRONMENT"])) { BEnvAreaDB.IDEnvironment = Convert.ToInt32(Reader["ID_ENVIRONMENT"]); }
            if (!DBNull.Value.Equals(Reader["ID_AREA"])) { BEnvAreaDB.IDArea = Convert.ToInt32(Reader["ID_AREA"]); }

            if (!DBNull.Value.Equals(Reader["DESCRIPTION_AREA"])) { BEnvAreaDB.AreaDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_AREA"])); }
            if (!DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"])) { BEnvAreaDB.EnvironmentDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"])); }

            if (!DBNull.Value.Equals(Reader["USERNAME"])) { BEnvAreaDB.UserNameEdit = Convert.ToString(Reader["USERNAME"]); }
            // The edit timestamp is parsed with ITCultureInfo, like the other non-user mappers.
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"])) { BEnvAreaDB.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo()); }

            BEnvAreaDB.UpdatePreviousValues();

            return BEnvAreaDB;
        }

        #endregion


        #region "Environment_Device"
        /// <summary>
        /// Create a BIGEnvironmentDeviceDB instance based on the actual Query Reader
        /// </summary>
        public BIGEnvironmentDeviceDB EnvironmentDeviceData(ref SqlDataReader Reader)
        {
            // Copies one environment-to-device link, with the device and environment descriptions
            // and the room. It also copies the command strings and scenario IDs for valid and
            // invalid access, each of which may be null on its own.
            BIGEnvironmentDeviceDB BEnvDeviceDB = new BIGEnvironmentDeviceDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"])) { BEnvDeviceDB.ID = Convert.ToInt32(Reader["ID"]); }
            if (!DBNull.Value.Equals(Reader["ID_ENVIRONMENT"])) { BEnvDeviceDB.IDEnvironment = Convert.ToInt32(Reader["ID_ENVIRONMENT"]); }
            if (!DBNull.Value.Equals(Reader["ID_DEVICE"])) { BEnvDeviceDB.IDDevice = Convert.ToInt32(Reader["ID_DEVICE"]); }

            if (!DBNull.Value.Equals(Reader["DESCRIPTION"])) { BEnvDeviceDB.DeviceDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"])); }
            if (!DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"])) { BEnvDeviceDB.EnvironmentDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"])); }
            // N_ROOM is kept as text after SQLToStr, not as a number, so a room value with letters
            // is copied unchanged.
            if (!DBNull.Value.Equals(Reader["N_ROOM"])) { BEnvDeviceDB.EnvironmentRoom = Conversion.SQLToStr(Convert.ToString(Reader["N_ROOM"])); }

            if (!DBNull.Value.Equals(Reader["USERNAME"])) { BEnvDeviceDB.UserNameEdit = Convert.ToString(Reader["USERNAME"]); }
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"])) { BEnvDeviceDB.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo()); }

            if (!DBNull.Value.Equals(Reader["VALID_ACCESS_COMMANDS"])) { BEnvDeviceDB.ValidAccessCommands = Convert.ToString(Reader["VALID_ACCESS_COMMANDS"]); }
            if (!DBNull.Value.Equals(Reader["INVALID_ACCESS_COMMANDS"])) { BEnvDeviceDB.InvalidAccessCommands = Convert.ToString(Reader["INVALID_ACCESS_COMMANDS"]); }
            // The scenario IDs are integers; a null column leaves the default rather than
            // throwing.
            if (!DBNull.Value.Equals(Reader["VALID_ACCESS_IDSCENARIO"])) { BEnvDeviceDB.ValidAccessIDScenario = Convert.ToInt32(Reader["VALID_ACCESS_IDSCENARIO"]); }
            if (!DBNull.Value.Equals(Reader["INVALID_ACCESS_IDSCENARIO"])) { BEnvDeviceDB.InvalidAccessIDScenario = Convert.ToInt32(Reader["INVALID_ACCESS_IDSCENARIO"]); }

            // Runs after the access columns are copied, so all fourteen values read above are in
            // place when it is called.
            BEnvDeviceDB.UpdatePreviousValues();

            return BEnvDeviceDB;
        }

        #endregion
        #endregion
    }
}
