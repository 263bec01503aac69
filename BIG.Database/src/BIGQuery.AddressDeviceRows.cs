/*
 * Turns the current row of an open SqlDataReader into model objects for addresses,
 * address-to-device links and device actions. Each filler creates a new object bound to this
 * query's logger, connection string and trace flag, then copies each column into it. A column that
 * is DBNull is skipped, so that property keeps whatever the constructor set. Text goes through
 * Conversion helpers, and timestamps go through the culture from ITCultureInfo. The database
 * fillers call UpdatePreviousValues last, after every property is set. The caller must already
 * have positioned the reader on a row, and none of these methods calls Read or Close on it; a
 * column name missing from the result set throws from the indexer.
 */
using System;
using System.Data.SqlClient;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;
using BIG.Static;


namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region Item Filler


        /// <summary>
        /// Builds a BIGAddressDB from one row, reading a fixed set of columns by name. The query
        /// that produced the reader must select all of them, even those that may be DBNull.
        /// </summary>
        public Classes.BIGAddressDB AddressDataLight(ref SqlDataReader Reader)
        {
            var _tmpAddress = new Classes.BIGAddressDB(ref this._bigLogger, this._connectionString, this.traceActive);

            // ID is the only column read without a DBNull check, so the row must carry a non-null
            // ID; Convert.ToInt32 on DBNull.Value throws InvalidCastException.
            _tmpAddress.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["ADDRESS"]))
                _tmpAddress.Address = Convert.ToString(Reader["ADDRESS"]);

            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
                _tmpAddress.InstanceGUID = Convert.ToString(Reader["INSTANCEGUID"]);

            if (!DBNull.Value.Equals(Reader["GATEWAYDESCRIPTION"]))
                _tmpAddress.GatewayDescription = Conversion.SQLToStr(Convert.ToString(Reader["GATEWAYDESCRIPTION"]));

            if (!DBNull.Value.Equals(Reader["HILEVELDATAFORMAT"]))
                _tmpAddress.HilevelDataFormat = Conversion.SQLToStr(Convert.ToString(Reader["HILEVELDATAFORMAT"]));

            if (!DBNull.Value.Equals(Reader["GATEWAYDATAFORMAT"]))
                _tmpAddress.GatewayDataFormat = Conversion.SQLToStr(Convert.ToString(Reader["GATEWAYDATAFORMAT"]));

            if (!DBNull.Value.Equals(Reader["NAME"]))
                _tmpAddress.Name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));

            if (!DBNull.Value.Equals(Reader["FULL_NAME"]))
                _tmpAddress.FullName = Conversion.SQLToStr(Convert.ToString(Reader["FULL_NAME"]));

            // The boolean columns are passed to GetBoolFromObjectValue as their ToString text
            // here, while ISCOUNTER further down passes the raw object.
            if (!DBNull.Value.Equals(Reader["LOGREQUIRED"]))
                _tmpAddress.LogRequired = Conversion.GetBoolFromObjectValue(Reader["LOGREQUIRED"].ToString());

            if (!DBNull.Value.Equals(Reader["LOG_ON_SECONDS_ELAPSED"]))
                _tmpAddress.LogOnSecondsElapsed = Convert.ToInt32(Reader["LOG_ON_SECONDS_ELAPSED"]);

            if (!DBNull.Value.Equals(Reader["LOG_ON_VALUE_MIN_CHANGE"]))
                _tmpAddress.LogOnValueMinChange = Conversion.SQLToFloat(Reader["LOG_ON_VALUE_MIN_CHANGE"].ToString());

            if (!DBNull.Value.Equals(Reader["SEND_ON_SECONDS_ELAPSED"]))
                _tmpAddress.SendOnSecondsElapsed = Convert.ToInt32(Reader["SEND_ON_SECONDS_ELAPSED"]);

            if (!DBNull.Value.Equals(Reader["SEND_ON_VALUE_MIN_CHANGE"]))
                _tmpAddress.SendOnValueMinChange = Conversion.SQLToFloat(Reader["SEND_ON_VALUE_MIN_CHANGE"].ToString());

            if (!DBNull.Value.Equals(Reader["AUTOMATIC_READINTERVAL"]))
                _tmpAddress.AutomaticReadInterval = Convert.ToInt32(Reader["AUTOMATIC_READINTERVAL"]);

            if (!DBNull.Value.Equals(Reader["READINTERVAL"]))
                _tmpAddress.ReadInterval = Convert.ToInt32(Reader["READINTERVAL"]);

            if (!DBNull.Value.Equals(Reader["SERVICEREAD"]))
                _tmpAddress.ServiceRead = Conversion.GetBoolFromObjectValue(Reader["SERVICEREAD"].ToString());

            if (!DBNull.Value.Equals(Reader["READONLY"]))
                _tmpAddress.ReadOnly = Conversion.GetBoolFromObjectValue(Reader["READONLY"].ToString());

            if (!DBNull.Value.Equals(Reader["RESTORE_CASE"]))
                _tmpAddress.RestoreCase = Convert.ToInt32(Reader["RESTORE_CASE"]);

            if (!DBNull.Value.Equals(Reader["LASTVALUE"]))
                _tmpAddress.LastValue = Reader["LASTVALUE"].ToString();

            if (!DBNull.Value.Equals(Reader["LASTTECHVALUE"]))
                _tmpAddress.LastTechValue = Reader["LASTTECHVALUE"].ToString();

            if (!DBNull.Value.Equals(Reader["ID_MEASURE_UNIT"]))
                _tmpAddress.IDMeasureUnit = Convert.ToInt32(Reader["ID_MEASURE_UNIT"].ToString());

            if (!DBNull.Value.Equals(Reader["MEASURE_UNITS_DESCRIPTION"]))
                _tmpAddress.MeasureUnitDescription = Conversion.SQLToStr(Convert.ToString(Reader["MEASURE_UNITS_DESCRIPTION"]));

            // The IFormatProvider only matters when the column comes back as text; a value that is
            // already a DateTime is returned unchanged.
            if (!DBNull.Value.Equals(Reader["LASTVALUE_TIMESTAMP"]))
                _tmpAddress.LastValueTimeStamp = Convert.ToDateTime(Reader["LASTVALUE_TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());

            if (!DBNull.Value.Equals(Reader["MODBUS_RANGE_ID"]))
                _tmpAddress.ModbusRangeID = Convert.ToInt32(Reader["MODBUS_RANGE_ID"]);
            if (!DBNull.Value.Equals(Reader["LOG_OFFSET"]))
                _tmpAddress.LogOffset = Convert.ToInt32(Reader["LOG_OFFSET"]);
            if (!DBNull.Value.Equals(Reader["REQUIRE_CONFIRMATION"]))
                _tmpAddress.RequireConfirmation = Convert.ToInt32(Reader["REQUIRE_CONFIRMATION"]);

            // The *Null flags are only cleared here, when the column has a value; if the column is
            // DBNull, the flag keeps its constructor value, which separates a missing limit from a
            // limit of 0. Convert.ToInt32 rounds non-integer numeric values to the nearest even
            // integer, so a stored 12.5 loads as 12 and 13.5 loads as 14.
            if (!DBNull.Value.Equals(Reader["MAX_ALLOWED_VALUE"]))
            {
                _tmpAddress.MaxAllowedValue = Convert.ToInt32(Reader["MAX_ALLOWED_VALUE"]);
                _tmpAddress.MaxAllowedValueNull = false;
            }
            if (!DBNull.Value.Equals(Reader["MIN_ALLOWED_VALUE"]))
            {
                _tmpAddress.MinAllowedValue = Convert.ToInt32(Reader["MIN_ALLOWED_VALUE"]);
                _tmpAddress.MinAllowedValueNull = false;
            }
            if (!DBNull.Value.Equals(Reader["MAX_ALLOWED_VALUE_LOG"]))
            {
                _tmpAddress.MaxAllowedValueLog = Convert.ToInt32(Reader["MAX_ALLOWED_VALUE_LOG"]);
                _tmpAddress.MaxAllowedValueNullLog = false;
            }
            if (!DBNull.Value.Equals(Reader["MIN_ALLOWED_VALUE_LOG"]))
            {
                _tmpAddress.MinAllowedValueLog = Convert.ToInt32(Reader["MIN_ALLOWED_VALUE_LOG"]);
                _tmpAddress.MinAllowedValueNullLog = false;
            }
            if (!DBNull.Value.Equals(Reader["RESTORE_AFTER_RESET"]))
                _tmpAddress.RestoreAfterReset = Conversion.GetBoolFromObjectValue(Reader["RESTORE_AFTER_RESET"].ToString());

            // The integer is cast straight to the enum, and C# does not reject values that have no
            // named member, so an unknown code is stored as is.
            if (!DBNull.Value.Equals(Reader["COUNTER_KIND"]))
                _tmpAddress.CounterKind = (BIG.Static.Enum.AddressesCounterKind)Convert.ToInt32(Reader["COUNTER_KIND"]);

            // The DBNull check and the read use different casing. They reach the same column
            // because SqlDataReader falls back to a case-insensitive match when looking up a name.
            if (!DBNull.Value.Equals(Reader["COUNTERMaster"]))
                _tmpAddress.CounterMaster = Reader["counterMaster"].ToString();

            // This must come after ID, Address, InstanceGUID and MODBUS_RANGE_ID are loaded,
            // because the lookup uses them. When MODBUS_RANGE_ID is DBNull or 0,
            // ReadIntervalForModBusRangeID is left untouched and no lookup runs.
            if (_tmpAddress.ModbusRangeID > 0)
                _tmpAddress.ReadIntervalForModBusRangeID = GetReadIntervalToShowByAddress(_tmpAddress.InstanceGUID, _tmpAddress.Address);

            if (!DBNull.Value.Equals(Reader["ID_DEVICE_KIND"]))
                _tmpAddress.IDDeviceKind = Convert.ToInt32(Reader["ID_DEVICE_KIND"]);

            if (!DBNull.Value.Equals(Reader["DEVICE_KIND_NAME"]))
                _tmpAddress.DeviceKindDescription = Convert.ToString(Reader["DEVICE_KIND_NAME"]);

            if (!DBNull.Value.Equals(Reader["GATEWAY_KIND"]))
                _tmpAddress.GatewayKind = Convert.ToInt32(Reader["GATEWAY_KIND"]);

            // FACTOR and OFFSET are kept as double, unlike the allowed-value limits above, so
            // fractional values such as 0.1 survive without rounding.
            if (!DBNull.Value.Equals(Reader["FACTOR"]))
                _tmpAddress.Factor = Convert.ToDouble(Reader["FACTOR"]);
            if (!DBNull.Value.Equals(Reader["OFFSET"]))
                _tmpAddress.Offset = Convert.ToDouble(Reader["OFFSET"]);

            if (!DBNull.Value.Equals(Reader["ISCOUNTER"]))
                _tmpAddress.IsCounter = Conversion.GetBoolFromObjectValue(Reader["ISCOUNTER"]);
            if (!DBNull.Value.Equals(Reader["MAX_NOT_RECEIVED_TIME"]))
                _tmpAddress.MaxNotReceivedTime = Convert.ToInt32(Reader["MAX_NOT_RECEIVED_TIME"]);
            if (!DBNull.Value.Equals(Reader["CHECK_RECEIVED_SAME_VALUE"]))
                _tmpAddress.CheckReceivedSameValue = Conversion.GetBoolFromObjectValue(Reader["CHECK_RECEIVED_SAME_VALUE"].ToString());

            if (!DBNull.Value.Equals(Reader["NOT_RECEIVED_NOTIFICATION"]))
                _tmpAddress.NotReceivedNotifications = Reader["NOT_RECEIVED_NOTIFICATION"].ToString();

            if (!DBNull.Value.Equals(Reader["REFERENCE_USER_VALUE"]))
                _tmpAddress.ReferenceUserValue = Reader["REFERENCE_USER_VALUE"].ToString();

            if (!DBNull.Value.Equals(Reader["USER_OFFSET_LOWER"]))
                _tmpAddress.UserOffsetLower = Reader["USER_OFFSET_LOWER"].ToString();

            if (!DBNull.Value.Equals(Reader["USER_OFFSET_GREATER"]))
                _tmpAddress.UserOffsetGreater = Reader["USER_OFFSET_GREATER"].ToString();

            // Called after every column is copied, so whatever it records reflects the fully
            // loaded row rather than a partly filled one.
            _tmpAddress.UpdatePreviousValues();

            return _tmpAddress;
        }


        /// <summary>
        /// The BIGAddress constructor reads the row itself from the reader and the user's language.
        /// Unlike AddressDataLight, the read-interval lookup here runs for every row with no
        /// ModbusRangeID check, and UpdatePreviousValues is not called.
        /// </summary>
        public BIGAddress WebAddressData(string UserLanguage, ref SqlDataReader Reader)
        {
            var _tmpAddress = new BIGAddress(UserLanguage, ref Reader);
            _tmpAddress.ReadIntervalForModBusRangeID = GetReadIntervalToShowByAddress(_tmpAddress.InstanceGUID, _tmpAddress.Address);

            return _tmpAddress;
        }

        /// <summary>
        /// Builds a BIGAddressDeviceDB from one row. Every column, ID included, is guarded against
        /// DBNull, so a row with nulls still loads and the affected properties keep their
        /// constructor values.
        /// </summary>
        public Classes.BIGAddressDeviceDB AddressDeviceData(ref SqlDataReader Reader)
        {
            var _tmpModel = new Classes.BIGAddressDeviceDB(ref this._bigLogger, this._connectionString, this.traceActive);

            if (!DBNull.Value.Equals(Reader["ID"]))
                _tmpModel.ID = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["ID_ADDRESS"]))
                _tmpModel.IDAddress = Convert.ToInt32(Reader["ID_ADDRESS"]);

            if (!DBNull.Value.Equals(Reader["ID_DEVICE"]))
                _tmpModel.IDDevice = Convert.ToInt32(Reader["ID_DEVICE"]);

            if (!DBNull.Value.Equals(Reader["PROPERTY_IDENTIFICATION"]))
                _tmpModel.PropertyIdentification = Convert.ToInt32(Reader["PROPERTY_IDENTIFICATION"]);

            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                _tmpModel.DeviceDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));

            // The combined key is set only when both parts are non-null; if either is DBNull,
            // InstanceGUID_Address is left as constructed. AddressJoin receives the address first
            // and the instance GUID second.
            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]) && !DBNull.Value.Equals(Reader["ADDRESS"]))
                _tmpModel.InstanceGUID_Address = Static.BIG.AddressJoin(Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS"])), Conversion.SQLToStr(Convert.ToString(Reader["INSTANCEGUID"])));

            if (!DBNull.Value.Equals(Reader["USERNAME"]))
                _tmpModel.UserNameEdit = Convert.ToString(Reader["USERNAME"]);

            // As with the address timestamp, the culture is used only when the value arrives as
            // text.
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                _tmpModel.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());

            _tmpModel.UpdatePreviousValues();

            return _tmpModel;
        }

        /// <summary>
        /// Builds a BIGDevicesActionsDB from one row. It follows the same guard-then-convert
        /// pattern and again calls UpdatePreviousValues last.
        /// </summary>
        public Classes.BIGDevicesActionsDB DeviceActionData(ref SqlDataReader Reader)
        {
            var _tmpModel = new Classes.BIGDevicesActionsDB(ref this._bigLogger, this._connectionString, this.traceActive);

            if (!DBNull.Value.Equals(Reader["ID"]))
                _tmpModel.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["ID_DEVICE"]))
                _tmpModel.IdDevice = Convert.ToInt32(Reader["ID_DEVICE"]);
            if (!DBNull.Value.Equals(Reader["ENABLED"]))
                _tmpModel.Enabled = Conversion.GetBoolFromObjectValue(Reader["ENABLED"].ToString());
            // Only the value 0 maps to CardType.Reader; any other value maps to QR, so 1, 2 and -1
            // all become QR. When the column is DBNull, CardType keeps its constructor value.
            if (!DBNull.Value.Equals(Reader["CARD_TYPE"]))
                if (Convert.ToInt32(Reader["CARD_TYPE"]) == 0)
                    _tmpModel.CardType = BIG.Static.Enum.CardType.Reader;
                else
                    _tmpModel.CardType = BIG.Static.Enum.CardType.QR;

            // CARD_DIRECTION and ACCESS_RESULT are both cast to the same enum type without a range
            // check, so any integer in these columns is accepted.
            if (!DBNull.Value.Equals(Reader["CARD_DIRECTION"]))
                _tmpModel.CardDirection = (BIG.Static.Enum.MelvetoWCS_AccessControlResult)Convert.ToInt32(Reader["CARD_DIRECTION"]);
            if (!DBNull.Value.Equals(Reader["ACCESS_RESULT"]))
                _tmpModel.AccessResult = (BIG.Static.Enum.MelvetoWCS_AccessControlResult)Convert.ToInt32(Reader["ACCESS_RESULT"]);
            if (!DBNull.Value.Equals(Reader["TRUECOMMANDS"]))
                _tmpModel.TrueCommands = Conversion.SQLToStr(Convert.ToString(Reader["TRUECOMMANDS"]));
            if (!DBNull.Value.Equals(Reader["ID_SCENARIO"]))
                _tmpModel.IdScenario = Convert.ToInt32(Reader["ID_SCENARIO"]);

            // Runs after all columns are applied, matching the order used by the other two
            // database fillers.
            _tmpModel.UpdatePreviousValues();

            return _tmpModel;
        }
        #endregion
    }
}
