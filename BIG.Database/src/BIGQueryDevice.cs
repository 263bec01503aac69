/*
 * Turns the current row of an open SqlDataReader into device objects. DeviceData fills a
 * BIGDeviceDB from a device row, and DeviceKindData fills a BIGDeviceKindDB from a device-kind
 * row. Both read columns by name and skip any column holding DBNull, so that property keeps what
 * the constructor gave it. Values are converted with Convert, the Conversion helpers or enum
 * casts. Each method then runs further lookups through other BIGQuery methods, keyed by IDs it has
 * just read, and ends with UpdatePreviousValues. The caller must have the reader on a row already,
 * and the result set must contain every column named here, because indexing a SqlDataReader by an
 * absent name throws.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Only indexes the reader and never calls Read, so the caller decides which row is mapped
        /// and when to advance. Passing the reader by ref does not change that, because the
        /// reference is never reassigned here.
        /// </summary>
        public BIGDeviceDB DeviceData(ref SqlDataReader Reader)
        {
            // controllo se il campo ha valori diversi da null
            BIGDeviceDB Device = new BIGDeviceDB(ref _bigLogger, _connectionString, traceActive);

            // ID has to be assigned before the custom-description lookup near the end, which is
            // keyed by Device.ID. If ID is DBNull, that lookup runs with the constructor's default
            // ID instead.
            if (!(System.DBNull.Value.Equals(Reader["ID"])))
                Device.ID = Convert.ToInt32(Reader["ID"]);

            // Descriptions go through Conversion.SQLToStr, as FRIENDLY_NAME does further down,
            // while most other text columns are taken as they are with Convert.ToString.
            if (!(System.DBNull.Value.Equals(Reader["DESCRIPTION"])))
                Device.Description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));

            if (!(System.DBNull.Value.Equals(Reader["PHYSICAL_ADDRESS"])))
                Device.PhysicalAddress = Convert.ToString(Reader["PHYSICAL_ADDRESS"]);

            if (!(System.DBNull.Value.Equals(Reader["ACCESS_CODE"])))
                Device.AccessCode = Convert.ToString(Reader["ACCESS_CODE"]);

            if (!(System.DBNull.Value.Equals(Reader["GUEST_DATA"])))
                Device.GuestData = Convert.ToString(Reader["GUEST_DATA"]);

            if (!(System.DBNull.Value.Equals(Reader["SERVER_CONFIRMATION"])))
                Device.ServerConfirmation = Convert.ToString(Reader["SERVER_CONFIRMATION"]);

            // Convert.ToSingle converts a numeric column value directly. Compare the MAC2 prices
            // below, which are turned into text first and then passed to SQLToFloat.
            if (!(System.DBNull.Value.Equals(Reader["COST_ACCESS"])))
                Device.CostAccess = Convert.ToSingle(Reader["COST_ACCESS"]);

            // This column has three cases. DBNull gives 0, an empty string gives 0, and anything
            // else is parsed. For example "12" becomes 12, while non-numeric text such as "x"
            // makes Convert.ToInt32 throw FormatException.
            if (!(System.DBNull.Value.Equals(Reader["ID_MELVETO_DEVICE"])))
            {
                // The empty-string check is needed because Convert.ToInt32 on "" throws rather
                // than returning 0.
                if (Convert.ToString(Reader["ID_MELVETO_DEVICE"]) == "")
                    Device.IDMelvetoDevice = 0;
                else
                    Device.IDMelvetoDevice = (Convert.ToInt32(Reader["ID_MELVETO_DEVICE"]));
            }
            else
                Device.IDMelvetoDevice = 0;


            // The ORDER_NUMBER_1 column feeds OrderNumber. Column names and property names do not
            // always match, so check both sides when renaming.
            if (!(System.DBNull.Value.Equals(Reader["ORDER_NUMBER_1"])))
                Device.OrderNumber = Convert.ToString(Reader["ORDER_NUMBER_1"]);

            if (!(System.DBNull.Value.Equals(Reader["ID_MASTERFUNCTIONDEFAULT"])))
                Device.IDMasterFunctionDefault = Convert.ToInt32(Reader["ID_MASTERFUNCTIONDEFAULT"]);

            // DOUBLE_THERMOSTAT fills MasterFunctionThermostatAB. This is another pair where the
            // column name and the property name differ.
            if (!(System.DBNull.Value.Equals(Reader["DOUBLE_THERMOSTAT"])))
                Device.MasterFunctionThermostatAB = Convert.ToInt32(Reader["DOUBLE_THERMOSTAT"]);

            if (!(System.DBNull.Value.Equals(Reader["CHECKOUT_FORCESPEED"])))
                Device.CheckoutForceSpeed = (Convert.ToInt32(Reader["CHECKOUT_FORCESPEED"]));

            if (!(System.DBNull.Value.Equals(Reader["CHECKOUT_DISABLING"])))
                Device.CheckoutDisabling = (Convert.ToInt32(Reader["CHECKOUT_DISABLING"]));

            // Flag columns are passed to GetBoolFromObjectValue as their string form, so a SQL bit
            // arrives as "True" or "False" and the result depends on how that helper reads the
            // text. ACTIVE, further down, uses Convert.ToBoolean instead.
            if (!(System.DBNull.Value.Equals(Reader["MASTER_MANAGED"])))
                Device.MasterManaged = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["MASTER_MANAGED"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["CHECKOUT_RESTOREMASTERSETPOINT"])))
                Device.CheckoutRestoreMasterSetpoint = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["CHECKOUT_RESTOREMASTERSETPOINT"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["CHECKOUT_RESTOREMASTERMODE"])))
                Device.CheckoutRestoreMasterMode = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["CHECKOUT_RESTOREMASTERMODE"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["INSTANCEGUID"])))
                Device.InstanceGUID = Convert.ToString(Reader["INSTANCEGUID"]);

            if (!(System.DBNull.Value.Equals(Reader["USERNAME"])))
                Device.UserNameEdit = Convert.ToString(Reader["USERNAME"]);

            if (!(System.DBNull.Value.Equals(Reader["REIMPORTED"])))
                Device.Reimported = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["REIMPORTED"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["MANUFACTURER"])))
                Device.Manufacturer = Convert.ToString(Reader["MANUFACTURER"]);

            if (!(System.DBNull.Value.Equals(Reader["VENDOR"])))
                Device.Vendor = Convert.ToString(Reader["VENDOR"]);

            // Casting an int to an enum does no validation. A stored number with no matching
            // member becomes an unnamed enum value and throws no exception. The same holds for
            // every enum cast in this file.
            if (!(System.DBNull.Value.Equals(Reader["DEVICE_FAMILY"])))
                Device.DeviceFamily = (Static.Enum.DeviceFamily)Convert.ToInt32(Reader["DEVICE_FAMILY"]);

            if (!(System.DBNull.Value.Equals(Reader["PROGRAM_VERSION"])))
                Device.ProgramVersion = (Convert.ToInt32(Reader["PROGRAM_VERSION"]));

            if (!(System.DBNull.Value.Equals(Reader["MANUFACTURER_SYSTEM"])))
                Device.ManufacturerSystem = (Static.Enum.ManufacturerSystem)Convert.ToInt32(Reader["MANUFACTURER_SYSTEM"]);

            // If the column comes back as a DateTime, Convert.ToDateTime returns it unchanged. The
            // Italian culture from ITCultureInfo matters only when the value arrives as text.
            if (!(System.DBNull.Value.Equals(Reader["TIMESTAMP"])))
                Device.TimeStamp = (Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo()));

            // Along with ID_MELVETO_DEVICE, this is one of the two columns in DeviceData whose
            // DBNull branch assigns a value: -1 here, 0 there. Every other column leaves the
            // constructor default in place.
            if (!(System.DBNull.Value.Equals(Reader["ID_BIGLOGIC_VALIDACCESS"])))
                Device.IDBigLogicValidAccess = Convert.ToInt32(Reader["ID_BIGLOGIC_VALIDACCESS"]);
            else
                Device.IDBigLogicValidAccess = -1;

            if (!(System.DBNull.Value.Equals(Reader["ACCESS_STRATEGY"])))
                Device.AccessStrategy = (Static.Enum.AccessStrategy)Convert.ToInt32(Reader["ACCESS_STRATEGY"]);

            if (!(System.DBNull.Value.Equals(Reader["HANDSHAKE_ENABLED"])))
                Device.HandshakeEnabled = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["HANDSHAKE_ENABLED"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["NOTIFICATION_METHOD"])))
                Device.AccessNotificationMethod = (BIG.Static.Enum.AccessNotificationMethod)Convert.ToInt32(Reader["NOTIFICATION_METHOD"]);

            if (!(System.DBNull.Value.Equals(Reader["LOCKED"])))
                Device.Locked = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["LOCKED"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["MAC2_FIRMWARERELEASE"])))
                Device.MAC2_FirmwareRelease = (Static.Enum.MAC_Release)Convert.ToInt32(Reader["MAC2_FIRMWARERELEASE"]);

            if (!(System.DBNull.Value.Equals(Reader["MAC2_USEASPOS"])))
                Device.MAC2_UseAsPOS = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["MAC2_USEASPOS"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["MAC2_USEASPBI"])))
                Device.MAC2_UseAsPBI = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["MAC2_USEASPBI"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["MAC2_USEASPROGRAMMER"])))
                Device.MAC2_UseAsProgrammer = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["MAC2_USEASPROGRAMMER"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["MAC2_ENABLED"])))
                Device.MAC2_Enabled = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["MAC2_ENABLED"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["MAC2_TIMESLOTENABLED"])))
                Device.MAC2_TimeslotEnabled = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["MAC2_TIMESLOTENABLED"].ToString()));

            // Each price is turned into text with ToString and then parsed by SQLToFloat. The
            // result therefore depends on how the value's text form is written, unlike
            // COST_ACCESS, which converts numerically.
            if (!(System.DBNull.Value.Equals(Reader["MAC2_PRICE1"])))
                Device.MAC2_Price1 = Conversion.SQLToFloat(Reader["MAC2_PRICE1"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["MAC2_PRICE2"])))
                Device.MAC2_Price2 = Conversion.SQLToFloat(Reader["MAC2_PRICE2"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["MAC2_PRICE3"])))
                Device.MAC2_Price3 = Conversion.SQLToFloat(Reader["MAC2_PRICE3"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["MAC2_PRICE4"])))
                Device.MAC2_Price4 = Conversion.SQLToFloat(Reader["MAC2_PRICE4"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["POLLING_ENABLED"])))
                Device.PollingEnabled = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["POLLING_ENABLED"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["POLLING_DELAY"])))
                Device.PollingDelay = (Convert.ToInt32(Reader["POLLING_DELAY"]));

            // The BlueWave, Thermostat and Notification columns use mixed-case names. Keep them
            // exactly as the query's result set names them.
            if (!(System.DBNull.Value.Equals(Reader["BlueWave_MinRSSI"])))
                Device.BlueWave_MinRSSI = (Convert.ToInt32(Reader["BlueWave_MinRSSI"]));

            if (!(System.DBNull.Value.Equals(Reader["BlueWave_TagCodeSecondsDelay"])))
                Device.BlueWave_TagCodeSecondsDelay = (Convert.ToInt32(Reader["BlueWave_TagCodeSecondsDelay"]));

            if (!(System.DBNull.Value.Equals(Reader["ThermostatA_NeutralZone"])))
                Device.ThermostatA_NeutralZone = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["ThermostatA_NeutralZone"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["ThermostatB_NeutralZone"])))
                Device.ThermostatB_NeutralZone = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["ThermostatB_NeutralZone"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["Notification"])))
                Device.Notification = Convert.ToString(Reader["Notification"]);

            if (!(System.DBNull.Value.Equals(Reader["MULTIPLE_ACCESS_DEVICE"])))
                Device.MultipleAccessDevice = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["MULTIPLE_ACCESS_DEVICE"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["VALID_ACCESS_COMMANDS"])))
                Device.ValidAccessCommands = Convert.ToString(Reader["VALID_ACCESS_COMMANDS"]);

            if (!(System.DBNull.Value.Equals(Reader["INVALID_ACCESS_COMMANDS"])))
                Device.InvalidAccessCommands = Convert.ToString(Reader["INVALID_ACCESS_COMMANDS"]);

            if (!(System.DBNull.Value.Equals(Reader["VALID_ACCESS_IDSCENARIO"])))
                Device.ValidAccessIDScenario = Convert.ToInt32(Reader["VALID_ACCESS_IDSCENARIO"]);

            if (!(System.DBNull.Value.Equals(Reader["INVALID_ACCESS_IDSCENARIO"])))
                Device.InvalidAccessIDScenario = Convert.ToInt32(Reader["INVALID_ACCESS_IDSCENARIO"]);

            // GATEWAYS_KIND is stored here as a plain int. DeviceKindData instead casts its
            // GATEWAY_KIND column straight to an enum.
            if (!(System.DBNull.Value.Equals(Reader["GATEWAYS_KIND"])))
                Device.GatewayKind = Convert.ToInt32(Reader["GATEWAYS_KIND"]);

            if (!(System.DBNull.Value.Equals(Reader["DEVICE_TYPE"])))
                Device.DeviceType = Convert.ToInt32(Reader["DEVICE_TYPE"]);

            if (!(System.DBNull.Value.Equals(Reader["GATEWAYS_DESCRIPTION"])))
                Device.GatewayDescription = Convert.ToString(Reader["GATEWAYS_DESCRIPTION"]);

            if (!(System.DBNull.Value.Equals(Reader["ENABLE_PING"])))
                Device.EnablePing = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["ENABLE_PING"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["PING_DELAY"])))
                Device.PingDelay = Convert.ToInt32(Reader["PING_DELAY"]);

            if (!(System.DBNull.Value.Equals(Reader["CUSTOM_ID"])))
                Device.CustomID = Convert.ToInt32(Reader["CUSTOM_ID"]);

            if (!(System.DBNull.Value.Equals(Reader["BLUMOTIX_KEYPAD_TOTAL_MEMORY"])))
                Device.BlumotixKeypadTotalMemory = Convert.ToInt32(Reader["BLUMOTIX_KEYPAD_TOTAL_MEMORY"]);

            if (!(System.DBNull.Value.Equals(Reader["BLUMOTIX_KEYPAD_USED_MEMORY"])))
                Device.BlumotixKeypadUsedMemory = Convert.ToInt32(Reader["BLUMOTIX_KEYPAD_USED_MEMORY"]);

            if (!(System.DBNull.Value.Equals(Reader["BLUMOTIX_KEYPAD_FREE_MEMORY"])))
                Device.BlumotixKeypadFreeMemory = Convert.ToInt32(Reader["BLUMOTIX_KEYPAD_FREE_MEMORY"]);

            if (!(System.DBNull.Value.Equals(Reader["ENTRANCE_EXIT"])))
                Device.EntranceExit = (BIG.Static.Enum.DeviceEntranceExit)Convert.ToInt32(Reader["ENTRANCE_EXIT"]);

            if (!(System.DBNull.Value.Equals(Reader["MaxNBlocksForRangeRead"])))
                Device.MaxNBlocksForRangeRead = Convert.ToInt32(Reader["MaxNBlocksForRangeRead"]);

            if (!(System.DBNull.Value.Equals(Reader["COMMAND1"])))
                Device.Command1 = Convert.ToString(Reader["COMMAND1"]);

            if (!(System.DBNull.Value.Equals(Reader["COMMAND2"])))
                Device.Command2 = Convert.ToString(Reader["COMMAND2"]);

            if (!(System.DBNull.Value.Equals(Reader["BACNET_ID"])))
                Device.BACNETID = Convert.ToInt32(Reader["BACNET_ID"]);

            if (!(System.DBNull.Value.Equals(Reader["CISA_TYPE"])))
                Device.CISAType = (BIG.Static.Enum.CISALockType)Convert.ToInt32(Reader["CISA_TYPE"]);

            // ACTIVE uses Convert.ToBoolean on the raw value rather than the string-based helper,
            // so a bit column maps straight to true or false.
            if (!(System.DBNull.Value.Equals(Reader["ACTIVE"])))
                Device.Active = Convert.ToBoolean(Reader["ACTIVE"]);

            if (!(System.DBNull.Value.Equals(Reader["DAHUA_USERNAME"])))
                Device.DahuaUsername = Convert.ToString(Reader["DAHUA_USERNAME"]);

            if (!(System.DBNull.Value.Equals(Reader["DAHUA_PASSWORD"])))
                Device.DahuaPassword = Convert.ToString(Reader["DAHUA_PASSWORD"]);

            // This column, TIME1 and PROPORTIONAL_3V go through ToString before Convert.ToInt32,
            // which means the text is parsed. "2" gives 2, but text like "2.0" throws
            // FormatException.
            if (!(System.DBNull.Value.Equals(Reader["SWAP_RETURN_STRATEGY"])))
                Device.SwapReturnStrategy = (BIG.Static.Enum.DeviceSwapReturnStrategy)Convert.ToInt32(Reader["SWAP_RETURN_STRATEGY"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["TIME1"])))
                Device.Time1 = Convert.ToInt32(Reader["TIME1"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["USE_SLAT"])))
                Device.UseSlat = (global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["USE_SLAT"].ToString())));

            if (!(System.DBNull.Value.Equals(Reader["PROPORTIONAL_3V"])))
                Device.Proportional3Speed = (BIG.Static.Enum.ThermostatProportional3Speed)Convert.ToInt32(Reader["PROPORTIONAL_3V"].ToString());

            // FRIENDLY_NAME goes through SQLToStr, like DESCRIPTION.
            if (!(System.DBNull.Value.Equals(Reader["FRIENDLY_NAME"])))
                Device.FriendlyName = Conversion.SQLToStr(Convert.ToString(Reader["FRIENDLY_NAME"]));

            // THERMOSTAT_OPERATION is the last scalar column. Everything below depends on the
            // fully read ID.
            if (!(System.DBNull.Value.Equals(Reader["THERMOSTAT_OPERATION"])))
                Device.ThermostatOperation = (BIG.Static.Enum.ThermostatOperation)Convert.ToInt32(Reader["THERMOSTAT_OPERATION"]);

            // The custom descriptions come from a second query, which runs while the caller's
            // reader is still open on this row.
            List<BIGDeviceCustomDescription> CustomDescriptions;
            // If the lookup returns false, no descriptions are applied, but the device is still
            // returned with all its column values.
            if (GetDeviceCustomDescriptionsByIDDevice(Device.ID, out CustomDescriptions))
            {
                // Each entry passes its Key and CustomDescription to SetCustomDescription in list
                // order.
                for (int i = 0; i < CustomDescriptions.Count; i++)
                {
                    Device.SetCustomDescription(CustomDescriptions[i].Key, CustomDescriptions[i].CustomDescription);
                }
            }

            // Called last, after every property and custom description has been assigned. An
            // assignment moved below this line would happen after UpdatePreviousValues has already
            // run.
            Device.UpdatePreviousValues();

            return Device;
        }

        /// <summary>
        /// Maps one device-kind row the same way. DBNull columns are skipped, two image IDs are
        /// resolved through GetImageByID, and UpdatePreviousValues is called at the end. The reader
        /// is only indexed, never advanced.
        /// </summary>
        public BIGDeviceKindDB DeviceKindData(ref SqlDataReader Reader)
        {
            // Gets the shared logger, connection string and trace flag, plus an empty string for
            // the constructor's extra parameter.
            BIGDeviceKindDB DeviceKindDB = new BIGDeviceKindDB(ref _bigLogger, _connectionString, "", traceActive);

            if (!(System.DBNull.Value.Equals(Reader["ID"])))
                DeviceKindDB.ID = Convert.ToInt32(Reader["ID"]);

            // The unsuffixed NAME, METHODS and STATES columns fill the 1040 properties. Each
            // numbered suffix fills the properties with the same number.
            if (!(System.DBNull.Value.Equals(Reader["NAME"])))
                DeviceKindDB.Name1040 = Conversion.SQLToStr(Reader["NAME"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["METHODS"])))
                DeviceKindDB.Methods1040 = Conversion.SQLToStr(Reader["METHODS"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["STATES"])))
                DeviceKindDB.States1040 = Conversion.SQLToStr(Reader["STATES"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["NAME_1031"])))
                DeviceKindDB.Name1031 = Conversion.SQLToStr(Reader["NAME_1031"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["METHODS_1031"])))
                DeviceKindDB.Methods1031 = Conversion.SQLToStr(Reader["METHODS_1031"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["STATES_1031"])))
                DeviceKindDB.States1031 = Conversion.SQLToStr(Reader["STATES_1031"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["NAME_1033"])))
                DeviceKindDB.Name1033 = Conversion.SQLToStr(Reader["NAME_1033"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["METHODS_1033"])))
                DeviceKindDB.Methods1033 = Conversion.SQLToStr(Reader["METHODS_1033"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["STATES_1033"])))
                DeviceKindDB.States1033 = Conversion.SQLToStr(Reader["STATES_1033"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["NAME_1034"])))
                DeviceKindDB.Name1034 = Conversion.SQLToStr(Reader["NAME_1034"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["METHODS_1034"])))
                DeviceKindDB.Methods1034 = Conversion.SQLToStr(Reader["METHODS_1034"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["STATES_1034"])))
                DeviceKindDB.States1034 = Conversion.SQLToStr(Reader["STATES_1034"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["NAME_1036"])))
                DeviceKindDB.Name1036 = Conversion.SQLToStr(Reader["NAME_1036"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["METHODS_1036"])))
                DeviceKindDB.Methods1036 = Conversion.SQLToStr(Reader["METHODS_1036"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["STATES_1036"])))
                DeviceKindDB.States1036 = Conversion.SQLToStr(Reader["STATES_1036"].ToString());

            // GATEWAYDATAFORMAT is copied as raw text, without SQLToStr, unlike the name, method
            // and state texts above.
            if (!(System.DBNull.Value.Equals(Reader["GATEWAYDATAFORMAT"])))
                DeviceKindDB.GatewayDataFormat = Reader["GATEWAYDATAFORMAT"].ToString();

            if (!(System.DBNull.Value.Equals(Reader["IS_DEFAULT"])))
                DeviceKindDB.IsDefault = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["IS_DEFAULT"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["DISPLAYED"])))
                DeviceKindDB.Displayed = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["DISPLAYED"].ToString()));

            // Image IDs are parsed from their text form, so a non-integer value throws
            // FormatException.
            if (!(System.DBNull.Value.Equals(Reader["ID_IMAGEON"])))
                DeviceKindDB.IDImageOn = (Convert.ToInt32(Reader["ID_IMAGEON"].ToString()));

            // The ID_IMAGERUNNING column fills IDImagePressed. No image object is loaded for this
            // ID below.
            if (!(System.DBNull.Value.Equals(Reader["ID_IMAGERUNNING"])))
                DeviceKindDB.IDImagePressed = (Convert.ToInt32(Reader["ID_IMAGERUNNING"].ToString()));

            // ID_IMAGE_STATES stays a string, unlike the other image IDs, and is never resolved to
            // an image here.
            if (!(System.DBNull.Value.Equals(Reader["ID_IMAGE_STATES"])))
                DeviceKindDB.IDImageStates = Convert.ToString(Reader["ID_IMAGE_STATES"].ToString());

            if (!(System.DBNull.Value.Equals(Reader["ID_IMAGEOFF"])))
                DeviceKindDB.IDImageOff = (Convert.ToInt32(Reader["ID_IMAGEOFF"].ToString()));

            if (!(System.DBNull.Value.Equals(Reader["DEFAULTCLICKACTION"])))
                DeviceKindDB.DefaultClickAction = Reader["DEFAULTCLICKACTION"].ToString();

            // The property is spelled HiLevellDataFormat, with a double l, while the column is
            // HILEVELDATAFORMAT.
            if (!(System.DBNull.Value.Equals(Reader["HILEVELDATAFORMAT"])))
                DeviceKindDB.HiLevellDataFormat = Reader["HILEVELDATAFORMAT"].ToString();

            // DEFAULTVALUE, MINVALUE and MAXVALUE are kept as raw text, with no parsing or range
            // check between them.
            if (!(System.DBNull.Value.Equals(Reader["DEFAULTVALUE"])))
                DeviceKindDB.DefaultValue = Reader["DEFAULTVALUE"].ToString();


            if (!(System.DBNull.Value.Equals(Reader["MINVALUE"])))
                DeviceKindDB.MinValue = Reader["MINVALUE"].ToString();

            if (!(System.DBNull.Value.Equals(Reader["MAXVALUE"])))
                DeviceKindDB.MaxValue = Reader["MAXVALUE"].ToString();

            // This is an unboxing cast from object, not a Convert call. It succeeds only when the
            // boxed value's type matches the enum's underlying type. For example, a column
            // returned as a short cast to an int-based enum throws InvalidCastException.
            if (!(System.DBNull.Value.Equals(Reader["GATEWAY_KIND"])))
                DeviceKindDB.GatewayKind = (BIG.Static.Enum.GatewayKind)Reader["GATEWAY_KIND"];

            // SYSTEM_DEFINED is the last column read. What follows are the image lookups, which
            // depend on the IDs above.
            if (!(System.DBNull.Value.Equals(Reader["SYSTEM_DEFINED"])))
                DeviceKindDB.SystemDefined = global::BIG.Static.Conversion.GetBoolFromObjectValue((Reader["SYSTEM_DEFINED"].ToString()));

            // A single out variable serves both lookups. Each GetImageByID call assigns it again
            // before it is used.
            BIGImageDB Image;

            // The > 0 test short-circuits the lookup, so an ID of 0, a negative ID or an unset
            // default runs no query. For example, IDImageOff = 0 leaves ImageOff null. A failed
            // lookup also gives null.
            if (DeviceKindDB.IDImageOff > 0 && GetImageByID(DeviceKindDB.IDImageOff, out Image))
            {
                DeviceKindDB.ImageOff = Image;
            }
            else
                DeviceKindDB.ImageOff = null;

            // Follows the same rule as ImageOff. A positive ID whose lookup fails still leaves
            // ImageOn null rather than keeping an earlier value.
            if (DeviceKindDB.IDImageOn > 0 && GetImageByID(DeviceKindDB.IDImageOn, out Image))
                DeviceKindDB.ImageOn = Image;
            else
                DeviceKindDB.ImageOn = null;
            // Runs after both image properties are assigned, so it sees the kind with its images
            // resolved.
            DeviceKindDB.UpdatePreviousValues();
            return DeviceKindDB;
        }
    }
}
