/*
 * Maps the current row of an open SqlDataReader onto one object per record kind: card details,
 * card POS history, address functions and their categories, MQTT and API device kinds, and logic
 * items with their scenarios and conditions. Each method creates the target object, copies each
 * column that is not DBNull with a type conversion, and returns it. A column missing from the
 * result set throws instead of being skipped, except HIDDEN. Apart from BIGCardDetail, every
 * object is built with the class's shared logger, connection string and trace flag, and gets
 * UpdatePreviousValues after all columns are set. The caller must have advanced the reader to a
 * row before calling.
 */
using System;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using Enum = BIG.Static.Enum;

namespace BIG.Database
{
    using BIG.Static;

    public partial class BIGQuery
    {
        #region POS, cards, customers

        /// <summary>
        /// Builds a card detail from one row. Unlike the other readers here, it passes no logger or
        /// connection string and makes no UpdatePreviousValues call. Fields whose column is DBNull
        /// keep whatever the BIGCardDetail constructor leaves in them.
        /// </summary>
        public BIGCardDetail CardDetailData(ref SqlDataReader Reader)
        {
            var card = new BIGCardDetail();

            // Both branches read the same columns with the same conversions, except SURNAME,
            // CUSTOMER_NAME and CITY. This branch decrypts those three and the else branch reads
            // them as plain text, so a column added or changed in one branch must be mirrored in
            // the other.
            if (useCryptographyOncustomerStaffData)
            {
                // Each column is guarded against DBNull on its own, so one null column leaves only
                // that field unset instead of failing the whole row.
                if (!DBNull.Value.Equals(Reader["IDCARD"]))
                    card.IDCard = Convert.ToInt32(Reader["IDCARD"]);

                if (!DBNull.Value.Equals(Reader["IDCUSTOMERSTAFF"]))
                    card.IDCustomerStaff = Convert.ToInt32(Reader["IDCUSTOMERSTAFF"]);

                // Convert.ToUInt64 throws OverflowException for a negative stored value such as
                // -5, so this column must hold non-negative numbers.
                if (!DBNull.Value.Equals(Reader["CARD_NUMBER"]))
                    card.CardNumber = Convert.ToUInt64(Reader["CARD_NUMBER"]);

                if (!DBNull.Value.Equals(Reader["CARD_IDENTIFICATION"]))
                    card.CardIdentification = Convert.ToInt32(Reader["CARD_IDENTIFICATION"]);

                // This is an unboxing cast, not a conversion: the boxed column value must be
                // exactly the enum's underlying type or InvalidCastException is thrown.
                // MANUFACTURER_SYSTEM and POS_KIND below go through Convert.ToInt32 first and
                // accept any numeric column type.
                if (!DBNull.Value.Equals(Reader["CARD_TYPE"]))
                    card.CardType = (Enum.CardType)Reader["CARD_TYPE"];

                // The value reaches GetBoolFromObjectValue as text, so a bit column arrives as
                // "True" or "False" and a numeric one as its digits.
                if (!DBNull.Value.Equals(Reader["VALID"]))
                    card.IsValid = Conversion.GetBoolFromObjectValue(Reader["VALID"].ToString());

                // If the column already comes back as a DateTime the culture argument is ignored;
                // it only affects values returned as strings.
                if (!DBNull.Value.Equals(Reader["EXPIRATION_DATE"]))
                    card.ExpirationDate = Convert.ToDateTime(Reader["EXPIRATION_DATE"],Static.BIG.ITCultureInfo());

                if (!DBNull.Value.Equals(Reader["STATE"]))
                    card.State = (Enum.CardState)Reader["STATE"];

                if (!DBNull.Value.Equals(Reader["LOST"]))
                    card.Lost = Conversion.GetBoolFromObjectValue(Reader["LOST"].ToString());

                if (!DBNull.Value.Equals(Reader["BUS_WRITTEN"]))
                    card.BusWritten = Conversion.GetBoolFromObjectValue(Reader["BUS_WRITTEN"].ToString());

                // Converting to int before the cast accepts any integer column type; an enum cast
                // from int never throws, so numbers with no matching member are kept as they are.
                if (!DBNull.Value.Equals(Reader["MANUFACTURER_SYSTEM"]))
                    card.ManufacturerSystem = (Enum.ManufacturerSystem)Convert.ToInt32(Reader["MANUFACTURER_SYSTEM"]);

                if (!DBNull.Value.Equals(Reader["POS_KIND"]))
                    card.POSKind = (Enum.POSKind)Convert.ToInt32(Reader["POS_KIND"]);

                if (!DBNull.Value.Equals(Reader["PRICE_PROFILE_INDEX"]))
                    card.PriceProfileIndex = Convert.ToInt32(Reader["PRICE_PROFILE_INDEX"]);

                // CREDIT goes through its string form into SQLToFloat rather than a direct numeric
                // conversion.
                if (!DBNull.Value.Equals(Reader["CREDIT"]))
                    card.Credit = Conversion.SQLToFloat(Reader["CREDIT"].ToString());

                if (!DBNull.Value.Equals(Reader["VALIDITY_START_DATE"]))
                    card.ValidFromDate = Convert.ToDateTime(Reader["VALIDITY_START_DATE"], Static.BIG.ITCultureInfo());

                if (!DBNull.Value.Equals(Reader["MACPLANTCOODE_DESCRIPTION"]))
                    card.MACPlantCodeDescription = Reader["MACPLANTCOODE_DESCRIPTION"].ToString();

                if (!DBNull.Value.Equals(Reader["MACGROUP_NAME"]))
                    card.MACGroupName = Reader["MACGROUP_NAME"].ToString();

                // Decryption runs before SQLToStr, so the stored value must be DES ciphertext in
                // text form; the same key argument is used for all three encrypted columns.
                if (!DBNull.Value.Equals(Reader["SURNAME"]))
                    card.CustomerSurname = Conversion.SQLToStr(Cryptography.DecryptMessage(Enum.CryptographyAlgorithm.DES, Convert.ToString(Reader["SURNAME"]), "<CARD_DATA_KEY>"));

                if (!DBNull.Value.Equals(Reader["CUSTOMER_NAME"]))
                    card.CustomerName = Conversion.SQLToStr(Cryptography.DecryptMessage(Enum.CryptographyAlgorithm.DES, Convert.ToString(Reader["CUSTOMER_NAME"]), "<CARD_DATA_KEY>"));

                if (!DBNull.Value.Equals(Reader["CITY"]))
                    card.CustomerCity = Conversion.SQLToStr(Cryptography.DecryptMessage(Enum.CryptographyAlgorithm.DES, Convert.ToString(Reader["CITY"]), "<CARD_DATA_KEY>"));

                if (!DBNull.Value.Equals(Reader["DATE_ARRIVAL"]))
                    card.ReservationArrivalDate = Convert.ToDateTime(Reader["DATE_ARRIVAL"], Static.BIG.ITCultureInfo());

                if (!DBNull.Value.Equals(Reader["DATE_DEPARTURE"]))
                    card.ReservationDepartureDate = Convert.ToDateTime(Reader["DATE_DEPARTURE"], Static.BIG.ITCultureInfo());

                // The reservation state is stored as text and mapped through StringToEnum rather
                // than cast from a number.
                if (!DBNull.Value.Equals(Reader["RESERVATION_STATE"]))
                    card.ReservationState = StringToEnum.ReservationStateFromString(Convert.ToString(Reader["RESERVATION_STATE"]));

                if (!DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"]))
                    card.EnvironmentDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]));

                if (!DBNull.Value.Equals(Reader["CUSTOM_ENVIRONMENT_DESCRIPTION"]))
                    card.EnvironmentCustomDescription = Conversion.SQLToStr(Reader["CUSTOM_ENVIRONMENT_DESCRIPTION"].ToString());

                if (!DBNull.Value.Equals(Reader["N_ROOM"]))
                    card.EnvironmentNRoom = Convert.ToString(Reader["N_ROOM"]);

                // A stored -1 is treated like DBNull: the check compares the text form, so -1
                // prints as "-1", the assignment is skipped, and IdCreatorUser keeps its default.
                if (!DBNull.Value.Equals(Reader["ID_CREATOR_USER"])&& Reader["ID_CREATOR_USER"].ToString()!= "-1")
                    card.IdCreatorUser = Convert.ToInt32(Reader["ID_CREATOR_USER"]);

                if (!DBNull.Value.Equals(Reader["CREATION_DATE"]))
                    card.CreationDatetime = Convert.ToDateTime(Reader["CREATION_DATE"], Static.BIG.ITCultureInfo());

                // The culture only matters for values that format by culture, such as numbers or
                // dates; a string column passes through unchanged.
                if (!DBNull.Value.Equals(Reader["TEMPLATE"]))
                    card.Template = Convert.ToString(Reader["TEMPLATE"], Static.BIG.ITCultureInfo());
            }
            else
            {
                // Plain-text branch, matching the encrypted branch column for column apart from
                // the surname, name and city fields below.
                if (!DBNull.Value.Equals(Reader["IDCARD"]))
                    card.IDCard = Convert.ToInt32(Reader["IDCARD"]);

                if (!DBNull.Value.Equals(Reader["IDCUSTOMERSTAFF"]))
                    card.IDCustomerStaff = Convert.ToInt32(Reader["IDCUSTOMERSTAFF"]);

                if (!DBNull.Value.Equals(Reader["CARD_NUMBER"]))
                    card.CardNumber = Convert.ToUInt64(Reader["CARD_NUMBER"]);

                if (!DBNull.Value.Equals(Reader["CARD_IDENTIFICATION"]))
                    card.CardIdentification = Convert.ToInt32(Reader["CARD_IDENTIFICATION"]);

                if (!DBNull.Value.Equals(Reader["CARD_TYPE"]))
                    card.CardType = (Enum.CardType)Reader["CARD_TYPE"];

                if (!DBNull.Value.Equals(Reader["VALID"]))
                    card.IsValid = Conversion.GetBoolFromObjectValue(Reader["VALID"].ToString());

                if (!DBNull.Value.Equals(Reader["EXPIRATION_DATE"]))
                    card.ExpirationDate = Convert.ToDateTime(Reader["EXPIRATION_DATE"], Static.BIG.ITCultureInfo());

                if (!DBNull.Value.Equals(Reader["STATE"]))
                    card.State = (Enum.CardState)Reader["STATE"];

                if (!DBNull.Value.Equals(Reader["LOST"]))
                    card.Lost = Conversion.GetBoolFromObjectValue(Reader["LOST"].ToString());

                if (!DBNull.Value.Equals(Reader["BUS_WRITTEN"]))
                    card.BusWritten = Conversion.GetBoolFromObjectValue(Reader["BUS_WRITTEN"].ToString());

                if (!DBNull.Value.Equals(Reader["MANUFACTURER_SYSTEM"]))
                    card.ManufacturerSystem = (Enum.ManufacturerSystem)Convert.ToInt32(Reader["MANUFACTURER_SYSTEM"]);

                if (!DBNull.Value.Equals(Reader["POS_KIND"]))
                    card.POSKind = (Enum.POSKind)Convert.ToInt32(Reader["POS_KIND"]);

                if (!DBNull.Value.Equals(Reader["PRICE_PROFILE_INDEX"]))
                    card.PriceProfileIndex = Convert.ToInt32(Reader["PRICE_PROFILE_INDEX"]);

                if (!DBNull.Value.Equals(Reader["CREDIT"]))
                    card.Credit = Conversion.SQLToFloat(Reader["CREDIT"].ToString());

                if (!DBNull.Value.Equals(Reader["VALIDITY_START_DATE"]))
                    card.ValidFromDate = Convert.ToDateTime(Reader["VALIDITY_START_DATE"], Static.BIG.ITCultureInfo());

                if (!DBNull.Value.Equals(Reader["MACPLANTCOODE_DESCRIPTION"]))
                    card.MACPlantCodeDescription = Reader["MACPLANTCOODE_DESCRIPTION"].ToString();

                if (!DBNull.Value.Equals(Reader["MACGROUP_NAME"]))
                    card.MACGroupName = Reader["MACGROUP_NAME"].ToString();

                // With the flag off, surname, name and city are taken as stored and only passed
                // through SQLToStr, with no decryption step.
                if (!DBNull.Value.Equals(Reader["SURNAME"]))
                    card.CustomerSurname = Conversion.SQLToStr(Convert.ToString(Reader["SURNAME"]));

                if (!DBNull.Value.Equals(Reader["CUSTOMER_NAME"]))
                    card.CustomerName = Conversion.SQLToStr(Convert.ToString(Reader["CUSTOMER_NAME"]));

                if (!DBNull.Value.Equals(Reader["CITY"]))
                    card.CustomerCity = Conversion.SQLToStr(Convert.ToString(Reader["CITY"]));

                if (!DBNull.Value.Equals(Reader["DATE_ARRIVAL"]))
                    card.ReservationArrivalDate = Convert.ToDateTime(Reader["DATE_ARRIVAL"], Static.BIG.ITCultureInfo());

                if (!DBNull.Value.Equals(Reader["DATE_DEPARTURE"]))
                    card.ReservationDepartureDate = Convert.ToDateTime(Reader["DATE_DEPARTURE"], Static.BIG.ITCultureInfo());

                if (!DBNull.Value.Equals(Reader["RESERVATION_STATE"]))
                    card.ReservationState = StringToEnum.ReservationStateFromString(Convert.ToString(Reader["RESERVATION_STATE"]));

                if (!DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"]))
                    card.EnvironmentDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]));

                if (!DBNull.Value.Equals(Reader["CUSTOM_ENVIRONMENT_DESCRIPTION"]))
                    card.EnvironmentCustomDescription = Conversion.SQLToStr(Reader["CUSTOM_ENVIRONMENT_DESCRIPTION"].ToString());

                if (!DBNull.Value.Equals(Reader["N_ROOM"]))
                    card.EnvironmentNRoom = Convert.ToString(Reader["N_ROOM"]);

                // Same -1 rule as in the encrypted branch: a stored -1 leaves IdCreatorUser unset.
                if (!DBNull.Value.Equals(Reader["ID_CREATOR_USER"])&& Reader["ID_CREATOR_USER"].ToString()!= "-1")
                    card.IdCreatorUser = Convert.ToInt32(Reader["ID_CREATOR_USER"]);

                if (!DBNull.Value.Equals(Reader["CREATION_DATE"]))
                    card.CreationDatetime = Convert.ToDateTime(Reader["CREATION_DATE"], Static.BIG.ITCultureInfo());

                if (!DBNull.Value.Equals(Reader["TEMPLATE"]))
                    card.Template = Convert.ToString(Reader["TEMPLATE"], Static.BIG.ITCultureInfo());
            }
            return card;
        }

        /// <summary>
        /// Reads one POS history entry for a card. The object receives the shared logger by
        /// reference, plus the connection string and trace flag.
        /// </summary>
        public BIGCardPOSHistoryDB CardPOSHistoryData(ref SqlDataReader Reader)
        {
            var pub = new BIGCardPOSHistoryDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"]))
                pub.ID = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                pub.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], Static.BIG.ITCultureInfo());

            if (!DBNull.Value.Equals(Reader["ID_CARD"]))
                pub.IDCard = Convert.ToInt32(Reader["ID_CARD"]);

            if (!DBNull.Value.Equals(Reader["ID_DEVICE"]))
                pub.IDDevice = Convert.ToInt32(Reader["ID_DEVICE"]);

            if (!DBNull.Value.Equals(Reader["ID_USER"]))
                pub.IDUser = Convert.ToInt32(Reader["ID_USER"]);

            // OPERATION is converted to int before the cast, so any integer column type works and
            // values outside OperationPOS still cast without error.
            if (!DBNull.Value.Equals(Reader["OPERATION"]))
                pub.Operation = (Enum.OperationPOS)Convert.ToInt32(Reader["OPERATION"]);

            // VALUE goes through its string form into SQLToFloat, as CREDIT does for cards.
            if (!DBNull.Value.Equals(Reader["VALUE"]))
                pub.Value = Conversion.SQLToFloat(Reader["VALUE"].ToString());

            // This call comes only after every column has been copied, so it runs on the fully
            // loaded object. An assignment placed after it would not be seen by it.
            pub.UpdatePreviousValues();

            return pub;
        }
        #endregion

        #region Address
        /// <summary>
        /// Reads an address function row: identity, text fields, category link, column position and
        /// an optional hidden flag.
        /// </summary>
        public BIGAddressFunctionDB AddressFunctionData(ref SqlDataReader Reader)
        {
            var pub = new BIGAddressFunctionDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"]))
                pub.ID = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["NAME"]))
                pub.Name = Convert.ToString(Reader["NAME"]);

            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                pub.Description = Convert.ToString(Reader["DESCRIPTION"]);

            if (!DBNull.Value.Equals(Reader["CODE"]))
                pub.Code = Convert.ToString(Reader["CODE"]);

            if (!DBNull.Value.Equals(Reader["ID_CATEGORY"]))
                pub.IdCategory = Convert.ToInt32(Reader["ID_CATEGORY"]);

            if (!DBNull.Value.Equals(Reader["COLUMN"]))
                pub.Column = Convert.ToInt32(Reader["COLUMN"]);

            // HIDDEN is the only column checked with HasColumn first, so queries that omit it
            // still work and IsHidden keeps its default. Any other indexed column that is missing
            // from the result set throws IndexOutOfRangeException.
            if (HasColumn(Reader, "HIDDEN") && !DBNull.Value.Equals(Reader["HIDDEN"]))
                pub.IsHidden = global::BIG.Static.Conversion.GetBoolFromObjectValue(Reader["HIDDEN"].ToString());

            pub.UpdatePreviousValues();

            return pub;
        }
        /// <summary>
        /// Reads a category row with only ID, name and description, then sets its previous values
        /// like the other DB objects.
        /// </summary>
        public BIGAddressFunctionCategoryDB AddressFunctionCategoryData(ref SqlDataReader Reader)
        {
            var pub = new BIGAddressFunctionCategoryDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"]))
                pub.ID = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["NAME"]))
                pub.Name = Convert.ToString(Reader["NAME"]);

            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                pub.Description = Convert.ToString(Reader["DESCRIPTION"]);

            pub.UpdatePreviousValues();

            return pub;
        }
        #endregion

        #region Managed MQTT Devices
        /// <summary>
        /// Reads an MQTT device-kind row: the known-device link, topic, payload settings, device
        /// kind, addresses and a read-only flag.
        /// </summary>
        public BIGMQTTDeviceDeviceKind MqttDeviceDeviceKindData(ref SqlDataReader Reader)
        {
            var pub = new BIGMQTTDeviceDeviceKind(ref _bigLogger, _connectionString, traceActive);


            // Numeric columns here are printed to text and parsed back, so they must print as
            // plain integers. A stored 7 becomes "7" and parses to 7, while text such as "7.0"
            // raises FormatException.
            if (!DBNull.Value.Equals(Reader["ID"]))
                pub.ID = Convert.ToInt32(Reader["ID"].ToString());

            if (!DBNull.Value.Equals(Reader["IDKNOWN_DEVICE"]))
                pub.IdknownDevice = Convert.ToInt32(Reader["IDKNOWN_DEVICE"].ToString());

            if (!DBNull.Value.Equals(Reader["NAME"]))
                pub.Name = Convert.ToString(Reader["NAME"]);

            if (!DBNull.Value.Equals(Reader["TOPIC"]))
                pub.Topic = Convert.ToString(Reader["TOPIC"]);

            // PayloadKind and DeviceKind are kept as raw ints, not cast to enums.
            if (!DBNull.Value.Equals(Reader["PAYLOAD_KIND"]))
                pub.PayloadKind = Convert.ToInt32(Reader["PAYLOAD_KIND"].ToString());

            if (!DBNull.Value.Equals(Reader["PAYLOAD_SECTION"]))
                pub.PayloadSection = Convert.ToString(Reader["PAYLOAD_SECTION"]);

            if (!DBNull.Value.Equals(Reader["DEVICE_KIND"]))
                pub.DeviceKind = Convert.ToInt32(Reader["DEVICE_KIND"].ToString());

            if (!DBNull.Value.Equals(Reader["ADDRESS"]))
                pub.Address = Convert.ToString(Reader["ADDRESS"]);

            if (!DBNull.Value.Equals(Reader["PHYSICAL_ADDRESS"]))
                pub.PhysicalAddress = Convert.ToString(Reader["PHYSICAL_ADDRESS"].ToString());

            // READONLY is turned into text before GetBoolFromObjectValue, the same as the other
            // flag columns.
            if (!DBNull.Value.Equals(Reader["READONLY"]))
                pub.ReadOnly = Conversion.GetBoolFromObjectValue(Convert.ToString(Reader["READONLY"].ToString()));

            pub.UpdatePreviousValues();

            return pub;
        }
        #endregion

        #region Managed API Devices
        /// <summary>
        /// Reads an API device-kind row: the known-device link, the URL and method to call, the
        /// expected return content type and format, addresses, device id and device credentials.
        /// </summary>
        public BIGAPIDeviceDeviceKind APIDeviceDeviceKindData(ref SqlDataReader Reader)
        {
            var pub = new BIGAPIDeviceDeviceKind(ref _bigLogger, _connectionString, traceActive);


            if (!DBNull.Value.Equals(Reader["ID"]))
                pub.ID = Convert.ToInt32(Reader["ID"].ToString());

            if (!DBNull.Value.Equals(Reader["IDKNOWN_DEVICE"]))
                pub.IdknownDevice = Convert.ToInt32(Reader["IDKNOWN_DEVICE"].ToString());

            if (!DBNull.Value.Equals(Reader["NAME"]))
                pub.Name = Convert.ToString(Reader["NAME"]);

            if (!DBNull.Value.Equals(Reader["URL"]))
                pub.URL = Convert.ToString(Reader["URL"]);

            if (!DBNull.Value.Equals(Reader["METHOD"]))
                pub.Method = Convert.ToString(Reader["METHOD"]);

            if (!DBNull.Value.Equals(Reader["RETURN_CONTENT_TYPE"]))
                pub.ReturnContentType = Convert.ToString(Reader["RETURN_CONTENT_TYPE"]);

            if (!DBNull.Value.Equals(Reader["RETURN_CONTENT_FORMAT"]))
                pub.ReturnContentFormat = Convert.ToString(Reader["RETURN_CONTENT_FORMAT"]);

            if (!DBNull.Value.Equals(Reader["RETURN_CONTENT_TYPE"]))
                pub.ReturnContentType = Convert.ToString(Reader["RETURN_CONTENT_TYPE"]);

            if (!DBNull.Value.Equals(Reader["RETURN_CONTENT_FORMAT"]))
                pub.ReturnContentFormat = Convert.ToString(Reader["RETURN_CONTENT_FORMAT"]);

            if (!DBNull.Value.Equals(Reader["ADDRESS"]))
                pub.Address = Convert.ToString(Reader["ADDRESS"]);

            if (!DBNull.Value.Equals(Reader["PHYSICAL_ADDRESS"]))
                pub.PhysicalAddress = Convert.ToString(Reader["PHYSICAL_ADDRESS"].ToString());

            // Unlike the MQTT reader, this row also carries ID_DEVICE, converted by the same text
            // round trip as the other ids.
            if (!DBNull.Value.Equals(Reader["ID_DEVICE"]))
                pub.IDDevice = Convert.ToInt32(Reader["ID_DEVICE"].ToString());

            // The username and password columns are copied through ToString with no further
            // processing.
            if (!DBNull.Value.Equals(Reader["DAHUA_USERNAME"]))
                pub.Device_username = Convert.ToString(Reader["DAHUA_USERNAME"].ToString());

            if (!DBNull.Value.Equals(Reader["DAHUA_PASSWORD"]))
                pub.Device_password = Convert.ToString(Reader["DAHUA_PASSWORD"].ToString());

            pub.UpdatePreviousValues();

            return pub;
        }
        #endregion

        #region BIG Logic (rules, logic)
        /// <summary>
        /// Reads a custom logic row. Its column names are mixed case; SqlDataReader tries a
        /// case-sensitive lookup first and then falls back to a case-insensitive one, so names must
        /// match the query's columns apart from case.
        /// </summary>
        public BIGCustomLogicDB CustomLogicData(ref SqlDataReader Reader)
        {
            var pub = new BIGCustomLogicDB(ref _bigLogger, _connectionString, traceActive);

            // ID has no DBNull check, so a null ID makes Convert.ToInt32 throw
            // InvalidCastException. Every query feeding this reader must return a non-null ID.
            pub.ID = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["Kind"]))
                pub.Kind = Convert.ToInt32(Reader["Kind"]);

            if (!DBNull.Value.Equals(Reader["Name"]))
                pub.Name = Convert.ToString(Reader["Name"]);

            if (!DBNull.Value.Equals(Reader["Config"]))
                pub.Config = Convert.ToString(Reader["Config"]);

            // Active, Updated and Deleted use the same text-to-bool conversion as the other flag
            // columns.
            if (!DBNull.Value.Equals(Reader["Active"]))
                pub.Active = Conversion.GetBoolFromObjectValue(Reader["Active"].ToString());

            if (!DBNull.Value.Equals(Reader["Updated"]))
                pub.Updated = Conversion.GetBoolFromObjectValue(Reader["Updated"].ToString());

            if (!DBNull.Value.Equals(Reader["Deleted"]))
                pub.Deleted = Conversion.GetBoolFromObjectValue(Reader["Deleted"].ToString());

            pub.UpdatePreviousValues();

            return pub;
        }

        /// <summary>
        /// Reads a logic group with name and description. Like CustomLogicData, it reads ID without
        /// a DBNull check, so the ID column must never be null.
        /// </summary>
        public BIGLogicGroupDB LogicGroupData(ref SqlDataReader Reader)
        {
            var pub = new BIGLogicGroupDB(ref _bigLogger, _connectionString, traceActive);

            pub.ID = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["Name"]))
                pub.Name = Convert.ToString(Reader["Name"]);

            if (!DBNull.Value.Equals(Reader["Description"]))
                pub.Description = Convert.ToString(Reader["Description"]);

            pub.UpdatePreviousValues();

            return pub;
        }

        /// <summary>
        /// Reads a row that links a logic item (ID_BIGLOGIC) to a scenario (ID_SCENARIO), with an
        /// execution delay and the logic and scenario description texts.
        /// </summary>
        public BIGLogicScenarioFalseDB LogicScenarioFalseData(ref SqlDataReader Reader)
        {
            var pub = new BIGLogicScenarioFalseDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"]))
                pub.ID = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["ID_BIGLOGIC"]))
                pub.IDBigLogic = Convert.ToInt32(Reader["ID_BIGLOGIC"]);

            if (!DBNull.Value.Equals(Reader["ID_SCENARIO"]))
                pub.IDScenario = Convert.ToInt32(Reader["ID_SCENARIO"]);

            if (!DBNull.Value.Equals(Reader["EXECUTION_DELAY"]))
                pub.ExecutionDelay = Convert.ToInt32(Reader["EXECUTION_DELAY"]);

            // The description and name texts go through SQLToStr after Convert.ToString, as the
            // card text columns do.
            if (!DBNull.Value.Equals(Reader["LOGIC_DESCRIPTION"]))
                pub.LogicDescription = Conversion.SQLToStr(Convert.ToString(Reader["LOGIC_DESCRIPTION"]));

            if (!DBNull.Value.Equals(Reader["SCENARIO_NAME"]))
                pub.ScenarioName = Conversion.SQLToStr(Convert.ToString(Reader["SCENARIO_NAME"]));

            if (!DBNull.Value.Equals(Reader["SCENARIO_DESCRIPTION"]))
                pub.ScenarioDescription = Conversion.SQLToStr(Convert.ToString(Reader["SCENARIO_DESCRIPTION"]));

            pub.UpdatePreviousValues();

            return pub;
        }

        /// <summary>
        /// Reads exactly the same columns with the same conversions as LogicScenarioFalseData, but
        /// into BIGLogicScenarioTrueDB.
        /// </summary>
        public BIGLogicScenarioTrueDB LogicScenarioTrueData(ref SqlDataReader Reader)
        {
            var pub = new BIGLogicScenarioTrueDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"]))
                pub.ID = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["ID_BIGLOGIC"]))
                pub.IDBigLogic = Convert.ToInt32(Reader["ID_BIGLOGIC"]);

            if (!DBNull.Value.Equals(Reader["ID_SCENARIO"]))
                pub.IDScenario = Convert.ToInt32(Reader["ID_SCENARIO"]);

            if (!DBNull.Value.Equals(Reader["EXECUTION_DELAY"]))
                pub.ExecutionDelay = Convert.ToInt32(Reader["EXECUTION_DELAY"]);

            if (!DBNull.Value.Equals(Reader["LOGIC_DESCRIPTION"]))
                pub.LogicDescription = Conversion.SQLToStr(Convert.ToString(Reader["LOGIC_DESCRIPTION"]));

            if (!DBNull.Value.Equals(Reader["SCENARIO_NAME"]))
                pub.ScenarioName = Conversion.SQLToStr(Convert.ToString(Reader["SCENARIO_NAME"]));

            if (!DBNull.Value.Equals(Reader["SCENARIO_DESCRIPTION"]))
                pub.ScenarioDescription = Conversion.SQLToStr(Convert.ToString(Reader["SCENARIO_DESCRIPTION"]));

            pub.UpdatePreviousValues();

            return pub;
        }

        /// <summary>
        /// Reads one logic condition: a kind, two operands each with its own operand kind, an
        /// operator and a negate flag.
        /// </summary>
        public BIGLogicConditionDB LogicConditionData(ref SqlDataReader Reader)
        {
            var pub = new BIGLogicConditionDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"]))
                pub.ID = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["ID_BIGLOGIC"]))
                pub.IDBigLogic = Convert.ToInt32(Reader["ID_BIGLOGIC"]);

            // Kind, both operand kinds and Operator are unboxed directly to enums, so each
            // column's value must be boxed as the enum's underlying type or the cast throws
            // InvalidCastException.
            if (!DBNull.Value.Equals(Reader["Kind"]))
                pub.Kind = (Enum.BIGLogicConditionKind)Reader["Kind"];

            if (!DBNull.Value.Equals(Reader["Operand1_Kind"]))
                pub.Operand1Kind = (Enum.BIGLogicOperandKind)Reader["Operand1_Kind"];

            // Both operands are kept as text whatever their operand kind.
            if (!DBNull.Value.Equals(Reader["Operand1"]))
                pub.Operand1 = Convert.ToString(Reader["Operand1"]);

            if (!DBNull.Value.Equals(Reader["Operand2_Kind"]))
                pub.Operand2Kind = (Enum.BIGLogicOperandKind)Reader["Operand2_Kind"];

            if (!DBNull.Value.Equals(Reader["Operand2"]))
                pub.Operand2 = Convert.ToString(Reader["Operand2"]);

            if (!DBNull.Value.Equals(Reader["Operator"]))
                pub.Operator = (Enum.BIGLogicOperator)Reader["Operator"];

            // Negate uses the same text-to-bool conversion as the other flags before the previous
            // values are set below.
            if (!DBNull.Value.Equals(Reader["Negate"]))
                pub.Negate = Conversion.GetBoolFromObjectValue(Reader["Negate"].ToString());

            pub.UpdatePreviousValues();

            return pub;
        }
        #endregion
    }
}
