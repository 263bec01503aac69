/*
 * Turns the current row of a SqlDataReader into an in-memory record object for an environment, a
 * payment entity, a payment profile, a payment note, an emergency lamp or an emergency lamp
 * report. Each method builds its object with this query's logger, connection string and trace
 * flag. It copies ID unconditionally, then copies each other column only when it is not DBNull,
 * and ends with UpdatePreviousValues. The caller must already have moved the reader onto a row,
 * and the result set must contain every column name read, or the indexer throws
 * IndexOutOfRangeException. The reader is passed by ref but is never reassigned, advanced or
 * closed here.
 */
using BIG.Static;
using System;
using System.Data.SqlClient;

namespace BIG.Database
{
    public partial class BIGQuery
    {

        #region "EnvironmentDB"

        /// <summary>
        /// Costruttore per la classe BIGEnvironmentDB
        /// </summary>
        /// <param name="Reader">reader posizionato sul record dell'ambiente</param>
        /// <returns>l'ambiente letto dal record</returns>
        public Database.Classes.BIGEnvironmentDB EnvironmentData(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            // The logger field is passed by reference, so the constructor works on this query's
            // own field rather than a copy of it. The connection string and trace flag are handed
            // on so the new object can reach the same database as this query.
            Database.Classes.BIGEnvironmentDB environmentNew = new Database.Classes.BIGEnvironmentDB(ref this._bigLogger, this._connectionString, this.traceActive);

            // ID is read with no DBNull check, so a row with a null ID throws
            // InvalidCastException; every query feeding this method must return a non-null ID.
            // Every later column is guarded, and a null there leaves the property as the
            // constructor set it.
            environmentNew.ID = Convert.ToInt32(Reader["ID"]);
            if (!Convert.IsDBNull(Reader["DESCRIPTION_ENVIRONMENT"]))
                environmentNew.EnvironmentDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]));
            if (!Convert.IsDBNull(Reader["ID_ScenarioOnCheckout"]))
                environmentNew.IDScenarioOnCheckout = Convert.ToInt32(Reader["ID_ScenarioOnCheckout"]);
            if (!Convert.IsDBNull(Reader["ID_TIMESLOT_DEFAULT"]))
                environmentNew.IDTimeSlotDefault = Convert.ToInt32(Reader["ID_TIMESLOT_DEFAULT"]);
            if (!Convert.IsDBNull(Reader["TYPE_ENVIRONMENT"]))
                environmentNew.TypeEnvironment = (BIG.Static.Enum.EnvironmentType)Convert.ToInt32(Reader["TYPE_ENVIRONMENT"]);
            if (!Convert.IsDBNull(Reader["CUSTOM_DESCRIPTION"]))
                environmentNew.CustomDescription = Conversion.SQLToStr(Reader["CUSTOM_DESCRIPTION"].ToString());
            if (!Convert.IsDBNull(Reader["TRANSLATED_CUSTOM_DESCRIPTION"]))
                environmentNew.CustomDescriptionTranslated = Conversion.SQLToStr(Reader["TRANSLATED_CUSTOM_DESCRIPTION"].ToString());
            if (!Convert.IsDBNull(Reader["N_ROOM"]))
                environmentNew.NRoom = Convert.ToString(Reader["N_ROOM"]);
            if (!Convert.IsDBNull(Reader["TRANSLATED_N_ROOM"]))
                environmentNew.NRoomTranslated = Convert.ToString(Reader["TRANSLATED_N_ROOM"]);
            if (!Convert.IsDBNull(Reader["PMS_N_ROOM"]))
                environmentNew.PMSNRoom = Convert.ToString(Reader["PMS_N_ROOM"]);
            if (!Convert.IsDBNull(Reader["ORACLE_ACCESS_COMMON_ID"]))
                environmentNew.OracleCommonAccessID = Convert.ToInt32(Reader["ORACLE_ACCESS_COMMON_ID"].ToString());
            if (!Convert.IsDBNull(Reader["BEDS"]))
                environmentNew.NBeds = Convert.ToString(Reader["BEDS"]);
            if (!Convert.IsDBNull(Reader["TEMPORARILY_LOCKED_USERNAME"]))
                environmentNew.TemporarilyLockedUsername = Convert.ToString(Reader["TEMPORARILY_LOCKED_USERNAME"]);
            if (!Convert.IsDBNull(Reader["TEMPORARILY_LOCKED_PCNAME"]))
                environmentNew.TemporarilyLockedPCName = Convert.ToString(Reader["TEMPORARILY_LOCKED_PCNAME"]);

            // The flag helper gets the column's text, not the raw value. If the column is a SQL
            // bit, that text is "True" or "False".
            if (!Convert.IsDBNull(Reader["STATE_CLEANING"]))
                environmentNew.IsClean = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["STATE_CLEANING"].ToString());
            if (!Convert.IsDBNull(Reader["STATE_MINIBAR"]))
                environmentNew.IsMinibarOK = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["STATE_MINIBAR"].ToString());
            if (!Convert.IsDBNull(Reader["STATE_MAINTENANCE_REQUIRED"]))
                environmentNew.IsMaintenanceRequired = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["STATE_MAINTENANCE_REQUIRED"].ToString());
            if (!Convert.IsDBNull(Reader["STATE_ROOM_AVAILABLE"]))
                environmentNew.IsRoomAvailable = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["STATE_ROOM_AVAILABLE"].ToString());

            if (!Convert.IsDBNull(Reader["CustomSetting"]))
                environmentNew.CustomSetting = Convert.ToString(Reader["CustomSetting"]);

            // The four generic text columns are copied as they are, with no SQLToStr step, unlike
            // the description columns above.
            if (!Convert.IsDBNull(Reader["C1"]))
                environmentNew.C1 = Convert.ToString(Reader["C1"]);
            if (!Convert.IsDBNull(Reader["C2"]))
                environmentNew.C2 = Convert.ToString(Reader["C2"]);
            if (!Convert.IsDBNull(Reader["C3"]))
                environmentNew.C3 = Convert.ToString(Reader["C3"]);
            if (!Convert.IsDBNull(Reader["C4"]))
                environmentNew.C4 = Convert.ToString(Reader["C4"]);

            if (!Convert.IsDBNull(Reader["NOTES_FOR_STAFF"]))
                environmentNew.NotesForStaff = Convert.ToString(Reader["NOTES_FOR_STAFF"]);

            if (!Convert.IsDBNull(Reader["INSTANCEGUID"]))
                environmentNew.InstanceGUID = Convert.ToString(Reader["INSTANCEGUID"]);

            if (!Convert.IsDBNull(Reader["INSTANCEGUID_CLEANING"]))
                environmentNew.InstanceGUIDCleaning = Convert.ToString(Reader["INSTANCEGUID_CLEANING"]);
            if (!Convert.IsDBNull(Reader["INSTANCEGUID_MINIBAR"]))
                environmentNew.InstanceGUIDMinibar = Convert.ToString(Reader["INSTANCEGUID_MINIBAR"]);
            if (!Convert.IsDBNull(Reader["ADDRESS_CLEANING"]))
                environmentNew.AddressCleaning = Convert.ToString(Reader["ADDRESS_CLEANING"]);
            if (!Convert.IsDBNull(Reader["ADDRESS_MINIBAR"]))
                environmentNew.AddressMinibar = Convert.ToString(Reader["ADDRESS_MINIBAR"]);

            if (!Convert.IsDBNull(Reader["INSTANCEGUID_MAINTENANCE_REQUIRED"]))
                environmentNew.InstanceGUIDMaintenanceRequired = Convert.ToString(Reader["INSTANCEGUID_MAINTENANCE_REQUIRED"]);
            if (!Convert.IsDBNull(Reader["INSTANCEGUID_ROOM_AVAILABLE"]))
                environmentNew.InstanceGUIDRoomAvailable = Convert.ToString(Reader["INSTANCEGUID_ROOM_AVAILABLE"]);
            if (!Convert.IsDBNull(Reader["ADDRESS_MAINTENANCE_REQUIRED"]))
                environmentNew.AddressMaintenanceRequired = Convert.ToString(Reader["ADDRESS_MAINTENANCE_REQUIRED"]);
            if (!Convert.IsDBNull(Reader["ADDRESS_ROOM_AVAILABLE"]))
                environmentNew.AddressRoomAvailable = Convert.ToString(Reader["ADDRESS_ROOM_AVAILABLE"]);

            if (!Convert.IsDBNull(Reader["KIND_CLEANING"]))
                environmentNew.CleaningBusAction = (BIG.Static.Enum.CleanBusAction)Convert.ToInt32(Reader["KIND_CLEANING"]);
            if (!Convert.IsDBNull(Reader["KIND_MINIBAR"]))
                environmentNew.MinibarBusAction = (BIG.Static.Enum.CleanFrigobarBusAction)Convert.ToInt32(Reader["KIND_MINIBAR"]);
            if (!Convert.IsDBNull(Reader["OPTION_CLEANING"]))
                environmentNew.OptionCleaning = (BIG.Static.Enum.CleanOption)Convert.ToInt32(Reader["OPTION_CLEANING"]);
            if (!Convert.IsDBNull(Reader["OPTION_MINIBAR"]))
                environmentNew.OptionMinibar = (BIG.Static.Enum.CleanFrigobarOption)Convert.ToInt32(Reader["OPTION_MINIBAR"]);

            if (!Convert.IsDBNull(Reader["KIND_MAINTENANCE_REQUIRED"]))
                environmentNew.MaintenanceRequiredBusAction = (BIG.Static.Enum.MaintenanceRequiredBusAction)Convert.ToInt32(Reader["KIND_MAINTENANCE_REQUIRED"]);
            if (!Convert.IsDBNull(Reader["KIND_ROOM_AVAILABLE"]))
                environmentNew.RoomAvailableBusAction = (BIG.Static.Enum.RoomAvailableBusAction)Convert.ToInt32(Reader["KIND_ROOM_AVAILABLE"]);
            if (!Convert.IsDBNull(Reader["OPTION_MAINTENANCE_REQUIRED"]))
                environmentNew.OptionMaintenanceRequired = (BIG.Static.Enum.MaintenanceRequiredOption)Convert.ToInt32(Reader["OPTION_MAINTENANCE_REQUIRED"]);
            if (!Convert.IsDBNull(Reader["OPTION_ROOM_AVAILABLE"]))
                environmentNew.OptionRoomAvailable = (BIG.Static.Enum.RoomAvailableOption)Convert.ToInt32(Reader["OPTION_ROOM_AVAILABLE"]);

            if (!Convert.IsDBNull(Reader["USERNAME"]))
                environmentNew.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            if (!Convert.IsDBNull(Reader["TIMESTAMP"]))
                environmentNew.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());

            // From here on, the preconditioning columns get an explicit fallback when NULL instead
            // of keeping the constructor's value. So each of these properties always has a known
            // value once the method returns. For example, a NULL PRECONDITIONING_IDSCENARIO yields
            // -1 and a NULL PRECONDITIONING_COMMANDS yields "".
            if (!Convert.IsDBNull(Reader["PRECONDITIONING"]))
                environmentNew.PreConditioning = Conversion.GetBoolFromObjectValue(Reader["PRECONDITIONING"].ToString());
            else
                environmentNew.PreConditioning = false;
            // A NULL activation falls back to PreConditioningActivation.DateTime, and a NULL mode
            // on the next column falls back to PreConditioningMode.Scena.
            if (!Convert.IsDBNull(Reader["PRECONDITIONING_ACTIVATION"]))
                environmentNew.PreConditioning_Activation = (BIG.Static.Enum.PreConditioningActivation)Convert.ToInt32(Reader["PRECONDITIONING_ACTIVATION"]);
            else
                environmentNew.PreConditioning_Activation = BIG.Static.Enum.PreConditioningActivation.DateTime;
            if (!Convert.IsDBNull(Reader["PRECONDITIONING_MODE"]))
                environmentNew.PreConditioning_Mode = (BIG.Static.Enum.PreConditioningMode)Convert.ToInt32(Reader["PRECONDITIONING_MODE"]);
            else
                environmentNew.PreConditioning_Mode = BIG.Static.Enum.PreConditioningMode.Scena;
            // Zero minutes is the fallback for NULL. The scenario on the next column uses -1, so a
            // missing scenario is distinct from any real scenario ID above zero.
            if (!Convert.IsDBNull(Reader["PRECONDITIONING_MINUTES"]))
                environmentNew.PreConditioning_Minutes = Convert.ToInt32(Reader["PRECONDITIONING_MINUTES"]);
            else
                environmentNew.PreConditioning_Minutes = 0;
            if (!Convert.IsDBNull(Reader["PRECONDITIONING_IDSCENARIO"]))
                environmentNew.PreConditioning_IDScenario = Convert.ToInt32(Reader["PRECONDITIONING_IDSCENARIO"]);
            else
                environmentNew.PreConditioning_IDScenario = -1;
            if (!Convert.IsDBNull(Reader["PRECONDITIONING_COMMANDS"]))
                environmentNew.PreConditioning_Commands = Reader["PRECONDITIONING_COMMANDS"].ToString();
            else
                environmentNew.PreConditioning_Commands = "";
            // The Previous_ copies are taken from the values just assigned, including the
            // fallbacks. Right after loading, each current preconditioning value equals its
            // Previous_ value. These lines must stay after the six assignments above; moved
            // earlier, they would copy the constructor's values instead of the row's.
            environmentNew.Previous_PreConditioning = environmentNew.PreConditioning;
            environmentNew.Previous_PreConditioning_Activation = environmentNew.PreConditioning_Activation;
            environmentNew.Previous_PreConditioning_Mode = environmentNew.PreConditioning_Mode;
            environmentNew.Previous_PreConditioning_Minutes = environmentNew.PreConditioning_Minutes;
            environmentNew.Previous_PreConditioning_IDScenario = environmentNew.PreConditioning_IDScenario;
            environmentNew.Previous_PreConditioning_Commands = environmentNew.PreConditioning_Commands;

            // The end-of-preconditioning block follows the same pattern: false, Scena, CheckIn, -1
            // and "" when NULL. Its Previous_ copies are again taken only after all five values
            // are set.
            if (!Convert.IsDBNull(Reader["PRECONDITIONING_END"]))
                environmentNew.PreConditioningEnd = Conversion.GetBoolFromObjectValue(Reader["PRECONDITIONING_END"].ToString());
            else
                environmentNew.PreConditioningEnd = false;
            if (!Convert.IsDBNull(Reader["PRECONDITIONING_END_MODE"]))
                environmentNew.PreConditioningEnd_Mode = (BIG.Static.Enum.PreConditioningMode)Convert.ToInt32(Reader["PRECONDITIONING_END_MODE"]);
            else
                environmentNew.PreConditioningEnd_Mode = BIG.Static.Enum.PreConditioningMode.Scena;
            if (!Convert.IsDBNull(Reader["PRECONDITIONING_END_ACTIVATION"]))
                environmentNew.PreConditioningEnd_Activation = (BIG.Static.Enum.PreConditioningEndActivation)Convert.ToInt32(Reader["PRECONDITIONING_END_ACTIVATION"]);
            else
                environmentNew.PreConditioningEnd_Activation = BIG.Static.Enum.PreConditioningEndActivation.CheckIn;
            if (!Convert.IsDBNull(Reader["PRECONDITIONING_END_IDSCENARIO"]))
                environmentNew.PreConditioningEnd_IDScenario = Convert.ToInt32(Reader["PRECONDITIONING_END_IDSCENARIO"]);
            else
                environmentNew.PreConditioningEnd_IDScenario = -1;
            if (!Convert.IsDBNull(Reader["PRECONDITIONING_END_COMMANDS"]))
                environmentNew.PreConditioningEnd_Commands = Reader["PRECONDITIONING_END_COMMANDS"].ToString();
            else
                environmentNew.PreConditioningEnd_Commands = "";
            // These mirror the five end values just loaded, in the same way the start values were
            // mirrored above.
            environmentNew.Previous_PreConditioningEnd = environmentNew.PreConditioningEnd;
            environmentNew.Previous_PreConditioningEnd_Mode = environmentNew.PreConditioningEnd_Mode;
            environmentNew.Previous_PreConditioningEnd_Activation = environmentNew.PreConditioningEnd_Activation;
            environmentNew.Previous_PreConditioningEnd_IDScenario = environmentNew.PreConditioningEnd_IDScenario;
            environmentNew.Previous_PreConditioningEnd_Commands = environmentNew.PreConditioningEnd_Commands;

            // Unlike the other preconditioning columns, the in-progress flag has no fallback, so a
            // NULL keeps the constructor's value.
            if (!Convert.IsDBNull(Reader["PRECONDITIONING_IN_PROGRESS"]))
                environmentNew.PreConditioningInProgress = Conversion.GetBoolFromObjectValue(Reader["PRECONDITIONING_IN_PROGRESS"].ToString());

            // The authorisation number and the door command are kept as raw text, with no SQLToStr
            // step.
            if (!Convert.IsDBNull(Reader["SALTO_AUTHORISATION_NUMBER"]))
                environmentNew.SaltoAuthorisationNumber = Reader["SALTO_AUTHORISATION_NUMBER"].ToString();
            if (!Convert.IsDBNull(Reader["OPEN_DOORS_COMMAND"]))
                environmentNew.OpenDoorsCommand = Reader["OPEN_DOORS_COMMAND"].ToString();

            if (!Convert.IsDBNull(Reader["CUSTOM_ID"]))
                environmentNew.CustomID = Convert.ToInt32(Reader["CUSTOM_ID"].ToString());

            if (!Convert.IsDBNull(Reader["N_CITY_UP"]))
                environmentNew.NCityUp = Convert.ToInt32(Reader["N_CITY_UP"].ToString());

            if (!Convert.IsDBNull(Reader["UNIT_CODE"]))
                environmentNew.UnitCode = Reader["UNIT_CODE"].ToString();

            if (!Convert.IsDBNull(Reader["OWNER"]))
                environmentNew.Owner = Reader["OWNER"].ToString();
            if (!Convert.IsDBNull(Reader["TENANT"]))
                environmentNew.Tenant = Reader["TENANT"].ToString();

            // Like TYPE_ENVIRONMENT, this goes through text before the enum cast, so non-numeric
            // text throws FormatException.
            if (!Convert.IsDBNull(Reader["ETS_TYPE_ENVIRONMENT"]))
                environmentNew.EtsTypeEnvironment = (BIG.Static.Enum.EtsTypeEnvironment)Convert.ToInt32(Reader["ETS_TYPE_ENVIRONMENT"].ToString());

            if (!Convert.IsDBNull(Reader["WORKINGHOUR_ENABLED"]))
                environmentNew.WorkingHourEnabled = Conversion.GetBoolFromObjectValue(Reader["WORKINGHOUR_ENABLED"].ToString());
            // The working-hour bounds stay as strings; nothing here parses or checks them as
            // times.
            if (!Convert.IsDBNull(Reader["WORKINGHOUR_END"]))
                environmentNew.WorkingHourEnd = Convert.ToString(Reader["WORKINGHOUR_END"]);
            if (!Convert.IsDBNull(Reader["WORKINGHOUR_START"]))
                environmentNew.WorkingHourStart = Convert.ToString(Reader["WORKINGHOUR_START"]);

            if (!Convert.IsDBNull(Reader["ID_RELATED_ENVIRONMENT"]))
                environmentNew.IDRelatedEnvironment = Convert.ToInt32(Reader["ID_RELATED_ENVIRONMENT"]);

            if (!Convert.IsDBNull(Reader["CATEGORY"]))
                environmentNew.Category = (BIG.Static.Enum.EnvironmentCategory)Convert.ToInt32(Reader["CATEGORY"]);

            // Called only after every property has been assigned, so whatever it records reflects
            // the whole row. Calling it earlier would leave later columns out of that baseline.
            environmentNew.UpdatePreviousValues();

            return environmentNew;
        }

        /// <summary>
        /// Lighter version of EnvironmentData for result sets that carry only a few environment
        /// columns plus NUM_ENTITIES. It reads ID, type, custom description, room number, custom
        /// setting, instance GUID and entity count, and skips description translation and every
        /// preconditioning default. NUM_ENTITIES is read only here, so only queries that select it
        /// may call this method.
        /// </summary>
        public Database.Classes.BIGEnvironmentDB EnvironmentDataPayment(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            Database.Classes.BIGEnvironmentDB environmentNew = new Database.Classes.BIGEnvironmentDB(ref this._bigLogger, this._connectionString, this.traceActive);

            environmentNew.ID = Convert.ToInt32(Reader["ID"]);

            if (!Convert.IsDBNull(Reader["TYPE_ENVIRONMENT"]))
                environmentNew.TypeEnvironment = (BIG.Static.Enum.EnvironmentType)Convert.ToInt32(Reader["TYPE_ENVIRONMENT"]);
            if (!Convert.IsDBNull(Reader["CUSTOM_DESCRIPTION"]))
                environmentNew.CustomDescription = Conversion.SQLToStr(Reader["CUSTOM_DESCRIPTION"].ToString());
            if (!Convert.IsDBNull(Reader["N_ROOM"]))
                environmentNew.NRoom = Convert.ToString(Reader["N_ROOM"]);
            if (!Convert.IsDBNull(Reader["CustomSetting"]))
                environmentNew.CustomSetting = Convert.ToString(Reader["CustomSetting"]);
            if (!Convert.IsDBNull(Reader["INSTANCEGUID"]))
                environmentNew.InstanceGUID = Convert.ToString(Reader["INSTANCEGUID"]);
            // A NULL count leaves NumEntities as the constructor set it rather than forcing zero.
            if (!Convert.IsDBNull(Reader["NUM_ENTITIES"]))
                environmentNew.NumEntities = Convert.ToInt32(Reader["NUM_ENTITIES"]);

            environmentNew.UpdatePreviousValues();

            return environmentNew;
        }

        #endregion


        #region "PaymentsEntitiesDB"

        /// <summary>
        /// Builds a payment entity from the current row. The address-related columns are read only
        /// when AddAddressData is true, so callers whose query does not join those columns must
        /// leave it false. Passing true against such a query throws IndexOutOfRangeException at the
        /// first missing column.
        /// </summary>
        public Database.Classes.BIGPaymentsEntitiesDB PaymentsEntitiesData(ref System.Data.SqlClient.SqlDataReader Reader, bool AddAddressData = false)
        {
            Database.Classes.BIGPaymentsEntitiesDB item = new Database.Classes.BIGPaymentsEntitiesDB(ref this._bigLogger, this._connectionString, this.traceActive);

            // As in the other readers, a NULL ID throws InvalidCastException, since it is the only
            // column read without a guard.
            item.ID = Convert.ToInt32(Reader["ID"]);
            if (!Convert.IsDBNull(Reader["DESCRIPTION"]))
                item.Description = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());
            if (!Convert.IsDBNull(Reader["ID_ADDRESS"]))
                item.IdAddress = Convert.ToInt32(Reader["ID_ADDRESS"]);
            if (!Convert.IsDBNull(Reader["ID_ENVIRONMENT"]))
                item.IdEnvironment = Convert.ToInt32(Reader["ID_ENVIRONMENT"]);
            if (!Convert.IsDBNull(Reader["ID_PAYMENT_PROFILE"]))
                item.IdPaymentProfile = Convert.ToInt32(Reader["ID_PAYMENT_PROFILE"]);
            // Thousandths and percentage are parsed from their text form through SQLToFloat. The
            // numerator and denominator below are kept as plain strings and are not parsed.
            if (!Convert.IsDBNull(Reader["THOUSANDTHS"]))
                item.Thousandths = Conversion.SQLToFloat(Reader["THOUSANDTHS"].ToString());
            if (!Convert.IsDBNull(Reader["PERCENTAGE"]))
                item.Percentage = Conversion.SQLToFloat(Reader["PERCENTAGE"].ToString());
            if (!Convert.IsDBNull(Reader["DENOMINATORPERCENTAGE"]))
                item.DenominatorPercentage = Reader["DENOMINATORPERCENTAGE"].ToString();
            if (!Convert.IsDBNull(Reader["NUMERATORPERCENTAGE"]))
                item.NumeratorPercentage = Reader["NUMERATORPERCENTAGE"].ToString();
            if (!Convert.IsDBNull(Reader["IDUSER"]))
                item.IDUser = Convert.ToInt32(Reader["IDUSER"].ToString());

            // This block runs only for the joined variant. When AddAddressData is false,
            // CounterKind, InstanceGUID, Address, UnitPrice and the four discounts keep the
            // constructor's values.
            if (AddAddressData == true)
            {
                if (!Convert.IsDBNull(Reader["COUNTER_KIND"]))
                    item.CounterKind = (BIG.Static.Enum.AddressesCounterKind)Convert.ToInt32(Reader["COUNTER_KIND"].ToString());
                if (!Convert.IsDBNull(Reader["INSTANCEGUID"]))
                    item.InstanceGUID = Reader["INSTANCEGUID"].ToString();
                if (!Convert.IsDBNull(Reader["ADDRESS"]))
                    item.Address = Reader["ADDRESS"].ToString();
                if (!Convert.IsDBNull(Reader["UNIT_PRICE"]))
                    item.UnitPrice = Convert.ToDouble(Reader["UNIT_PRICE"].ToString());
                if (!Convert.IsDBNull(Reader["DISCOUNT_1"]))
                    item.Discount1 = Convert.ToDouble(Reader["DISCOUNT_1"].ToString());
                if (!Convert.IsDBNull(Reader["DISCOUNT_2"]))
                    item.Discount2 = Convert.ToDouble(Reader["DISCOUNT_2"].ToString());
                if (!Convert.IsDBNull(Reader["DISCOUNT_3"]))
                    item.Discount3 = Convert.ToDouble(Reader["DISCOUNT_3"].ToString());
                if (!Convert.IsDBNull(Reader["DISCOUNT_4"]))
                    item.Discount4 = Convert.ToDouble(Reader["DISCOUNT_4"].ToString());
            }

            // Called after the optional address block, so the recorded baseline includes the
            // address fields whenever they were read.
            item.UpdatePreviousValues();

            return item;
        }

        #endregion

        #region "PaymentsProfilesDB"

        /// <summary>
        /// Builds a payment profile from the current row: description, unit price, four discounts
        /// and keyword. NULL columns keep the constructor's values.
        /// </summary>
        public Database.Classes.BIGPaymentProfileDB PaymentsProfilesData(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            Database.Classes.BIGPaymentProfileDB item = new Database.Classes.BIGPaymentProfileDB(ref this._bigLogger, this._connectionString, this.traceActive);

            item.ID = Convert.ToInt32(Reader["ID"]);
            if (!Convert.IsDBNull(Reader["DESCRIPTION"]))
                item.Description = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());
            if (!Convert.IsDBNull(Reader["UNIT_PRICE"]))
                item.UnitPrice = Convert.ToDouble(Reader["UNIT_PRICE"]);
            if (!Convert.IsDBNull(Reader["DISCOUNT_1"]))
                item.Discount1 = Convert.ToDouble(Reader["DISCOUNT_1"]);
            if (!Convert.IsDBNull(Reader["DISCOUNT_2"]))
                item.Discount2 = Convert.ToDouble(Reader["DISCOUNT_2"]);
            if (!Convert.IsDBNull(Reader["DISCOUNT_3"]))
                item.Discount3 = Convert.ToDouble(Reader["DISCOUNT_3"]);
            if (!Convert.IsDBNull(Reader["DISCOUNT_4"]))
                item.Discount4 = Convert.ToDouble(Reader["DISCOUNT_4"]);
            // The keyword goes through SQLToStr like the description, unlike the raw text copies
            // elsewhere in this file.
            if (!Convert.IsDBNull(Reader["KEYWORD"]))
                item.Keyword = Conversion.SQLToStr(Reader["KEYWORD"].ToString());

            item.UpdatePreviousValues();

            return item;
        }

        #endregion

        #region "PaymentsNotes"

        /// <summary>
        /// Builds a payment note linked to an environment through ID_ENVIRONMENT. It copies the
        /// registration time, the validity range, the amount, the note text and the temporary ID,
        /// then records the loaded state.
        /// </summary>
        public Database.Classes.BIGPaymentsNotesDB PaymentsNotesData(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            Database.Classes.BIGPaymentsNotesDB item = new Database.Classes.BIGPaymentsNotesDB(ref this._bigLogger, this._connectionString, this.traceActive);

            item.ID = Convert.ToInt32(Reader["ID"]);
            if (!Convert.IsDBNull(Reader["ID_ENVIRONMENT"]))
                item.IdEnvironment = Convert.ToInt32(Reader["ID_ENVIRONMENT"]);
            // All three date columns use the Italian culture only when the value arrives as text.
            // A DateTime value is returned unchanged. Nothing here checks that START_DATE comes
            // before END_DATE.
            if (!Convert.IsDBNull(Reader["REGISTRATION_DATETIME"]))
                item.RegistrationDatetime = Convert.ToDateTime(Reader["REGISTRATION_DATETIME"], BIG.Static.BIG.ITCultureInfo());
            if (!Convert.IsDBNull(Reader["START_DATE"]))
                item.StartDate = Convert.ToDateTime(Reader["START_DATE"], BIG.Static.BIG.ITCultureInfo());
            if (!Convert.IsDBNull(Reader["END_DATE"]))
                item.EndDate = Convert.ToDateTime(Reader["END_DATE"], BIG.Static.BIG.ITCultureInfo());
            // The amount is parsed from text through SQLToFloat, the same way as the thousandths
            // and percentage of a payment entity.
            if (!Convert.IsDBNull(Reader["AMOUNT"]))
                item.Amount = Conversion.SQLToFloat(Reader["AMOUNT"].ToString());
            if (!Convert.IsDBNull(Reader["NOTES"]))
                item.Notes = Conversion.SQLToStr(Reader["NOTES"].ToString());
            if (!Convert.IsDBNull(Reader["TEMP_ID"]))
                item.TempId = Convert.ToInt32(Reader["TEMP_ID"]);

            item.UpdatePreviousValues();

            return item;
        }

        #endregion


        #region "EmergencyLampsDB"

        /// <summary>
        /// Builds an emergency lamp: name, location, four generic parameters, device ID and
        /// autonomy. It is the only reader here whose constructor also receives this BIGQuery
        /// instance.
        /// </summary>
        public Database.Classes.BIGEmergencyLampsDB EmergencyLampsData(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            // The query instance is passed as the first argument, ahead of the logger, connection
            // string and trace flag that every reader passes.
            Database.Classes.BIGEmergencyLampsDB item = new Database.Classes.BIGEmergencyLampsDB(this,ref this._bigLogger, this._connectionString, this.traceActive);

            item.ID = Convert.ToInt32(Reader["ID"]);
            if (!Convert.IsDBNull(Reader["NAME"]))
                item.Name = Conversion.SQLToStr(Reader["NAME"].ToString());
            if (!Convert.IsDBNull(Reader["UBICATION"]))
                item.Ubication = Conversion.SQLToStr(Reader["UBICATION"].ToString());
            // All four parameters go through SQLToStr and stay strings; nothing here interprets
            // them.
            if (!Convert.IsDBNull(Reader["PARAM1"]))
                item.Param1 = Conversion.SQLToStr(Reader["PARAM1"].ToString());
            if (!Convert.IsDBNull(Reader["PARAM2"]))
                item.Param2 = Conversion.SQLToStr(Reader["PARAM2"].ToString());
            if (!Convert.IsDBNull(Reader["PARAM3"]))
                item.Param3 = Conversion.SQLToStr(Reader["PARAM3"].ToString());
            if (!Convert.IsDBNull(Reader["PARAM4"]))
                item.Param4 = Conversion.SQLToStr(Reader["PARAM4"].ToString());
            if (!Convert.IsDBNull(Reader["ID_DEVICE"]))
                item.IdDevice = Convert.ToInt32(Reader["ID_DEVICE"]);
            // Autonomy is read as a plain integer with no unit conversion.
            if (!Convert.IsDBNull(Reader["AUTONOMY"]))
                item.Autonomy = Convert.ToInt32(Reader["AUTONOMY"]);

            item.UpdatePreviousValues();

            return item;
        }

        #endregion

        #region "EmergencyLampsReportsDB"

        /// <summary>
        /// Builds one emergency lamp report: name, start and end timestamps, and four integer
        /// codes. It then records the loaded state with UpdatePreviousValues, like the other
        /// readers.
        /// </summary>
        public Database.Classes.BIGEmergencyLampsReportsDB EmergencyLampsReportsData(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            Database.Classes.BIGEmergencyLampsReportsDB item = new Database.Classes.BIGEmergencyLampsReportsDB(ref this._bigLogger, this._connectionString, this.traceActive);

            item.ID = Convert.ToInt32(Reader["ID"]);
            if (!Convert.IsDBNull(Reader["NAME"]))
                item.Name = Conversion.SQLToStr(Reader["NAME"].ToString());
            if (!Convert.IsDBNull(Reader["TIMESTAMP_START"]))
                item.TimestampStart = Convert.ToDateTime(Reader["TIMESTAMP_START"], BIG.Static.BIG.ITCultureInfo());
            // A NULL end timestamp leaves TimestampEnd as the constructor set it, so a report can
            // be loaded without an end time.
            if (!Convert.IsDBNull(Reader["TIMESTAMP_END"]))
                item.TimestampEnd = Convert.ToDateTime(Reader["TIMESTAMP_END"], BIG.Static.BIG.ITCultureInfo());
            // Kind, object kind and result are stored as raw integers, with no enum cast. Any
            // integer in the column, such as 7, is kept exactly as read.
            if (!Convert.IsDBNull(Reader["KIND"]))
                item.Kind = Convert.ToInt32(Reader["KIND"]);
            if (!Convert.IsDBNull(Reader["OBJECT_ID"]))
                item.ObjectID = Convert.ToInt32(Reader["OBJECT_ID"]);
            if (!Convert.IsDBNull(Reader["OBJECT_KIND"]))
                item.ObjectKind = Convert.ToInt32(Reader["OBJECT_KIND"]);
            if (!Convert.IsDBNull(Reader["RESULT"]))
                item.Result = Convert.ToInt32(Reader["RESULT"]);

            item.UpdatePreviousValues();

            return item;
        }

        #endregion
    }

}
