/*
 * Turns the row a SqlDataReader is currently on into one populated domain object per call. There
 * is a separate mapper for schedules, gateways and their relations and settings, failed bus
 * operations, reservations, card/environment and card/area links, areas, QR codes and scenarios.
 * Each mapper only reads the current row, so the caller must already have called Read and drives
 * the loop itself. Most mappers build the object with the class's shared _bigLogger,
 * _connectionString and traceActive, copy in the columns that are not DBNull, and call
 * UpdatePreviousValues last. The reader's indexer throws for any column the mapper names that the
 * query did not select, so each query must include every column its mapper reads.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using System;
using System.Data.SqlClient;
using Enum = BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region Schedule

        /// <summary>
        /// Maps one schedule row: seven ActiveOn flags and seven per-day time values, plus the
        /// logic and environment ids. Every column is guarded against DBNull, so a null leaves the
        /// property at whatever the new object's constructor set.
        /// </summary>
        public BIGLogicScheduleDB LogicScheduleData(ref SqlDataReader Reader)
        {
            // The object receives this BIGQuery's logger by ref, its connection string and its
            // trace flag, so it carries the same settings as the query that loaded it.
            BIGLogicScheduleDB LogicSchedule = new BIGLogicScheduleDB(ref _bigLogger, _connectionString, traceActive);
            // ID is guarded here, so a null ID leaves the constructor value in place, whereas
            // GatewayData converts ID without a check and throws on null.
            if (!DBNull.Value.Equals(Reader["ID"]))
                LogicSchedule.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["ID_BIGLOGIC"]))
                LogicSchedule.IDBigLogic = Convert.ToInt32(Reader["ID_BIGLOGIC"]);
            // Day flags reach Conversion.GetBoolFromObjectValue as text; for a SQL bit column the
            // reader returns a bool whose ToString is "True" or "False".
            if (!DBNull.Value.Equals(Reader["ActiveOnMonday"]))
                LogicSchedule.ActiveOnMonday = Conversion.GetBoolFromObjectValue(Reader["ActiveOnMonday"].ToString());
            if (!DBNull.Value.Equals(Reader["ActiveOnTuesday"]))
                LogicSchedule.ActiveOnTuesday = Conversion.GetBoolFromObjectValue(Reader["ActiveOnTuesday"].ToString());
            if (!DBNull.Value.Equals(Reader["ActiveOnWednesday"]))
                LogicSchedule.ActiveOnWednesday = Conversion.GetBoolFromObjectValue(Reader["ActiveOnWednesday"].ToString());
            if (!DBNull.Value.Equals(Reader["ActiveOnThursday"]))
                LogicSchedule.ActiveOnThursday = Conversion.GetBoolFromObjectValue(Reader["ActiveOnThursday"].ToString());
            if (!DBNull.Value.Equals(Reader["ActiveOnFriday"]))
                LogicSchedule.ActiveOnFriday = Conversion.GetBoolFromObjectValue(Reader["ActiveOnFriday"].ToString());
            if (!DBNull.Value.Equals(Reader["ActiveOnSaturday"]))
                LogicSchedule.ActiveOnSaturday = Conversion.GetBoolFromObjectValue(Reader["ActiveOnSaturday"].ToString());
            if (!DBNull.Value.Equals(Reader["ActiveOnSunday"]))
                LogicSchedule.ActiveOnSunday = Conversion.GetBoolFromObjectValue(Reader["ActiveOnSunday"].ToString());
            // Times are kept as strings exactly as Convert.ToString renders the column value;
            // nothing here parses or validates them, so their format depends on the column's SQL
            // type.
            if (!DBNull.Value.Equals(Reader["MondayTime"]))
                LogicSchedule.MondayTime = Convert.ToString(Reader["MondayTime"]);
            if (!DBNull.Value.Equals(Reader["TuesdayTime"]))
                LogicSchedule.TuesdayTime = Convert.ToString(Reader["TuesdayTime"]);
            if (!DBNull.Value.Equals(Reader["WednesdayTime"]))
                LogicSchedule.WednesdayTime = Convert.ToString(Reader["WednesdayTime"]);
            if (!DBNull.Value.Equals(Reader["ThursdayTime"]))
                LogicSchedule.ThursdayTime = Convert.ToString(Reader["ThursdayTime"]);
            if (!DBNull.Value.Equals(Reader["FridayTime"]))
                LogicSchedule.FridayTime = Convert.ToString(Reader["FridayTime"]);
            if (!DBNull.Value.Equals(Reader["SaturdayTime"]))
                LogicSchedule.SaturdayTime = Convert.ToString(Reader["SaturdayTime"]);
            if (!DBNull.Value.Equals(Reader["SundayTime"]))
                LogicSchedule.SundayTime = Convert.ToString(Reader["SundayTime"]);
            if (!DBNull.Value.Equals(Reader["ID_ENVIRONMENT"]))
                LogicSchedule.IDEnvironment = Convert.ToInt32(Reader["ID_ENVIRONMENT"]);
            // Runs after every column has been copied, so it operates on the loaded values rather
            // than on constructor defaults; an assignment moved below it would not be in place
            // when it runs.
            LogicSchedule.UpdatePreviousValues();
            return LogicSchedule;
        }

        #endregion

        #region Gateway

        /// <summary>
        /// Maps a master-to-final gateway relation row, taking the final gateway's FG_ columns as
        /// plain fields.
        /// </summary>
        public BIGGatewaysRelationsDB GatewaysRelationsData(ref SqlDataReader Reader)
        {
            BIGGatewaysRelationsDB item = new BIGGatewaysRelationsDB(ref _bigLogger, _connectionString, traceActive);
            if (!DBNull.Value.Equals(Reader["ID"]))
                item.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["ID_MASTERGATEWAY"]))
                item.IdMastergateway = Convert.ToInt32(Reader["ID_MASTERGATEWAY"]);
            if (!DBNull.Value.Equals(Reader["ID_FINALGATEWAY"]))
                item.IdFinalgateway = Convert.ToInt32(Reader["ID_FINALGATEWAY"]);
            if (!DBNull.Value.Equals(Reader["FG_HOST"]))
                item.FgHost = Convert.ToString(Reader["FG_HOST"]);
            if (!DBNull.Value.Equals(Reader["FG_PORT"]))
                item.FgPort = Convert.ToInt32(Reader["FG_PORT"]);
            if (!DBNull.Value.Equals(Reader["FG_USECRYPTOGRAPHY"]))
                item.FgUsecryptography = Conversion.GetBoolFromObjectValue(Reader["FG_USECRYPTOGRAPHY"].ToString());
            // FG_CRYPTOKEY is stored as read, whereas GatewayData and ConnectedGatewayData pass
            // their key columns through Cryptography.DecryptMessage.
            if (!DBNull.Value.Equals(Reader["FG_CRYPTOKEY"]))
                item.FgCryptokey = Convert.ToString(Reader["FG_CRYPTOKEY"]);

            item.UpdatePreviousValues();
            return item;
        }

        public BIGGatewayDB GatewayData(ref SqlDataReader Reader)
        {
            BIGGatewayDB item = new BIGGatewayDB(ref _bigLogger, _connectionString, traceActive);
            // ID is converted with no DBNull check, so the query must return a non-null ID;
            // Convert.ToInt32 on DBNull throws InvalidCastException.
            item.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
                item.InstanceGUID = Reader["INSTANCEGUID"].ToString();
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                item.Description = Reader["DESCRIPTION"].ToString();
            // KIND is unboxed straight into Enum.GatewayKind rather than going through
            // Convert.ToInt32 like STATUS below. The column's runtime type must therefore match
            // the enum's underlying type, or the cast throws InvalidCastException.
            if (!DBNull.Value.Equals(Reader["KIND"]))
                item.Kind = (Enum.GatewayKind)Reader["KIND"];
            if (!DBNull.Value.Equals(Reader["PORT"]))
                item.Port = Convert.ToInt32(Reader["PORT"]);
            if (!DBNull.Value.Equals(Reader["PC_NAME"]))
                item.PcName = Reader["PC_NAME"].ToString();
            if (!DBNull.Value.Equals(Reader["ACTIVE"]))
                item.Active = Conversion.GetBoolFromObjectValue(Reader["ACTIVE"].ToString());
            if (!DBNull.Value.Equals(Reader["USECRYPTOGRAPHY"]))
                item.UseCryptography = Conversion.GetBoolFromObjectValue(Reader["USECRYPTOGRAPHY"].ToString());
            // The stored key is decrypted on load, so CryptoKey holds the result of
            // Cryptography.DecryptMessage, not the column text; any exception from that call
            // propagates out of the mapper.
            if (!DBNull.Value.Equals(Reader["CRYPTOKEY"]))
                item.CryptoKey = Cryptography.DecryptMessage(0, Reader["CRYPTOKEY"].ToString(), "CRYPTO_KEY_PLACEHOLDER");
            // The enum cast accepts any integer, including values that have no named GatewayStatus
            // member.
            if (!DBNull.Value.Equals(Reader["STATUS"]))
                item.Status = (Enum.GatewayStatus)Convert.ToInt32(Reader["STATUS"]);
            item.UpdatePreviousValues();
            return item;
        }

        /// <summary>
        /// The query should pay attention to the gateway status and join the linked gateway during connection or disconnection
        /// Allows the column retrieval of the linked gateway
        /// </summary>
        public BIGGatewayDB ConnectedGatewayData(ref SqlDataReader Reader)
        {
            BIGGatewayDB item = new BIGGatewayDB(ref _bigLogger, _connectionString, traceActive);
            // As in GatewayData, ID has no DBNull guard and must be present in every row.
            item.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
                item.InstanceGUID = Reader["INSTANCEGUID"].ToString();
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                item.Description = Reader["DESCRIPTION"].ToString();
            if (!DBNull.Value.Equals(Reader["KIND"]))
                item.Kind = (Enum.GatewayKind)Reader["KIND"];
            // Host and port come from FG_HOST and FG_PORT rather than from PORT, so a query used
            // with this mapper must join in those columns. FG_HOST fills IP, which GatewayData
            // never sets.
            if (!DBNull.Value.Equals(Reader["FG_HOST"]))
                item.IP = Reader["FG_HOST"].ToString();
            if (!DBNull.Value.Equals(Reader["FG_PORT"]))
                item.Port = Convert.ToInt32(Reader["FG_PORT"]);
            if (!DBNull.Value.Equals(Reader["PC_NAME"]))
                item.PcName = Reader["PC_NAME"].ToString();
            if (!DBNull.Value.Equals(Reader["ACTIVE"]))
                item.Active = Conversion.GetBoolFromObjectValue(Reader["ACTIVE"].ToString());
            // Cryptography settings likewise come from FG_USECRYPTOGRAPHY and FG_CRYPTOKEY. STATUS
            // is not read, so Status keeps the constructor's value.
            if (!DBNull.Value.Equals(Reader["FG_USECRYPTOGRAPHY"]))
                item.UseCryptography = Conversion.GetBoolFromObjectValue(Reader["FG_USECRYPTOGRAPHY"].ToString());
            if (!DBNull.Value.Equals(Reader["FG_CRYPTOKEY"]))
                item.CryptoKey = Cryptography.DecryptMessage(0, Reader["FG_CRYPTOKEY"].ToString(), "CRYPTO_KEY_PLACEHOLDER");
            item.UpdatePreviousValues();
            return item;
        }

        /// <summary>
        /// Maps a name/value setting row tied to a gateway by ID_GATEWAY. Value stays text, and ID
        /// must be non-null because it is converted without a check.
        /// </summary>
        public BIGGatewaySettingDB GatewaySettingData(ref SqlDataReader Reader)
        {
            BIGGatewaySettingDB item = new BIGGatewaySettingDB(ref _bigLogger, _connectionString, traceActive);
            item.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["NAME"]))
                item.Name = Reader["NAME"].ToString();
            if (!DBNull.Value.Equals(Reader["VALUE"]))
                item.Value = Reader["VALUE"].ToString();
            if (!DBNull.Value.Equals(Reader["ID_GATEWAY"]))
                item.IDGateway = Convert.ToInt32(Reader["ID_GATEWAY"]);
            item.UpdatePreviousValues();
            return item;
        }

        #endregion

        /// <summary>
        /// Maps a failed bus operation row; ID is converted unguarded, so it must be non-null.
        /// </summary>
        public BIGFailedBusOperationDB FailedBusOperationData(ref SqlDataReader Reader)
        {
            BIGFailedBusOperationDB item = new BIGFailedBusOperationDB(ref _bigLogger, _connectionString, traceActive);
            item.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["ADDRESS"]))
                item.Address = Reader["ADDRESS"].ToString();
            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
                item.InstanceGUID = Reader["INSTANCEGUID"].ToString();
            if (!DBNull.Value.Equals(Reader["VALUE"]))
                item.Value = Reader["VALUE"].ToString();
            // OPERATION stays a plain int. KIND and PRIORITY pass through Convert.ToInt32 before
            // the enum cast, so any integer SQL type works for them, and any integer value is
            // accepted.
            if (!DBNull.Value.Equals(Reader["OPERATION"]))
                item.Operation = Convert.ToInt32(Reader["OPERATION"]);
            if (!DBNull.Value.Equals(Reader["KIND"]))
                item.Kind = (Enum.FailedBusOperation_Kind)Convert.ToInt32(Reader["KIND"]);
            if (!DBNull.Value.Equals(Reader["PRIORITY"]))
                item.Priority = (Enum.FailedBusOperation_Priority)Convert.ToInt32(Reader["PRIORITY"]);

            // ID_MasterFunction and RequestGUID use mixed case. SqlDataReader looks a name up
            // case-sensitively first and then case-insensitively, so the query's column casing
            // need not match exactly.
            if (!DBNull.Value.Equals(Reader["ID_MasterFunction"]))
                item.IDMasterFunction = Convert.ToInt32(Reader["ID_MasterFunction"]);

            if (!DBNull.Value.Equals(Reader["RequestGUID"]))
                item.RequestGUID = Reader["RequestGUID"].ToString();

            item.UpdatePreviousValues();
            return item;
        }

        /// <summary>
        /// Maps a reservation row into a SelraLio; ID is converted unguarded and must be non-null.
        /// </summary>
        public SelraLio ReservationData(ref SqlDataReader Reader)
        {
            SelraLio Reservation = new SelraLio(ref _bigLogger, _connectionString, traceActive);
            Reservation.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["ID_SUITE_RESERVATION"]))
                Reservation.IDSuiteReservation = Convert.ToInt32(Reader["ID_SUITE_RESERVATION"]);
            if (!DBNull.Value.Equals(Reader["ID_CUSTOMER"]))
                Reservation.IDCustomer = Convert.ToInt32(Reader["ID_CUSTOMER"]);
            if (!DBNull.Value.Equals(Reader["ID_ENVIRONMENT"]))
                Reservation.IDEnvironment = Convert.ToInt32(Reader["ID_ENVIRONMENT"]);
            // Convert.ToDateTime uses the provider only when the value is a string; a SQL datetime
            // column already arrives as DateTime and is used unchanged. A string is parsed with
            // the culture from Static.BIG.ITCultureInfo, so day and month order follow that
            // culture.
            if (!DBNull.Value.Equals(Reader["DATE_ARRIVAL"]))
                Reservation.ArrivalDate = Convert.ToDateTime(Reader["DATE_ARRIVAL"], (IFormatProvider)Static.BIG.ITCultureInfo());
            if (!DBNull.Value.Equals(Reader["DATE_DEPARTURE"]))
                Reservation.DepartureDate = Convert.ToDateTime(Reader["DATE_DEPARTURE"], (IFormatProvider)Static.BIG.ITCultureInfo());
            // STATE arrives as text and is mapped to the reservation state enum by
            // StringToEnum.ReservationStateFromString.
            if (!DBNull.Value.Equals(Reader["STATE"]))
                Reservation.State = StringToEnum.ReservationStateFromString(Convert.ToString(Reader["STATE"]));
            if (!DBNull.Value.Equals(Reader["ALLDAY"]))
                Reservation.Allday = Conversion.GetBoolFromObjectValue(Reader["ALLDAY"].ToString());
            if (!DBNull.Value.Equals(Reader["N_ROOM"]))
                Reservation.NRoom = Reader["N_ROOM"].ToString();
            if (!DBNull.Value.Equals(Reader["USERNAME"]))
                Reservation.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                Reservation.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], (IFormatProvider)Static.BIG.ITCultureInfo());
            if (!DBNull.Value.Equals(Reader["RESERVATION_CODE"]))
                Reservation.ReservationCode = Convert.ToString(Reader["RESERVATION_CODE"]);
            // The two preconditioning logic ids are independent; either one may be DBNull and is
            // then left at its default.
            if (!DBNull.Value.Equals(Reader["ID_BIGLOGIC_PRECONDITIONING"]))
                Reservation.IDBigLogicPreconditioning = Convert.ToInt32(Reader["ID_BIGLOGIC_PRECONDITIONING"]);
            if (!DBNull.Value.Equals(Reader["ID_BIGLOGIC_PRECONDITIONING_END"]))
                Reservation.IDBigLogicPreconditioningEnd = Convert.ToInt32(Reader["ID_BIGLOGIC_PRECONDITIONING_END"]);

            // Both auto check-out and auto check-in flags go through the same text-based bool
            // conversion as the other flags.
            if (!DBNull.Value.Equals(Reader["AUTOCHECKOUT"]))
                Reservation.AutoCheckOut = Conversion.GetBoolFromObjectValue(Reader["AUTOCHECKOUT"].ToString());
            if (!DBNull.Value.Equals(Reader["AUTOCHECKIN"]))
                Reservation.AutoCheckIn = Conversion.GetBoolFromObjectValue(Reader["AUTOCHECKIN"].ToString());

            // Called after the AUTOCHECKIN assignment, so every column read above is already in
            // place when it runs.
            Reservation.UpdatePreviousValues();
            return Reservation;
        }

        #region Card and Environment

        /// <summary>
        /// Builds a lighter view for access maintenance with the parameterless constructor. It
        /// receives no logger or connection string, and UpdatePreviousValues is not called, unlike
        /// the other mappers here.
        /// </summary>
        public BIGCardEnvironmentForAccessMaintenance CardEnvironmentForAccessMaintenanceData(ref
        SqlDataReader Reader)
        {
            BIGCardEnvironmentForAccessMaintenance item = new BIGCardEnvironmentForAccessMaintenance();

            if (!DBNull.Value.Equals(Reader["ID"]))
                item.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["ID_ENVIRONMENT"]))
                item.IDEnvironment = Convert.ToInt32(Reader["ID_ENVIRONMENT"]);
            if (!DBNull.Value.Equals(Reader["VALID"]))
                item.IsValid = Conversion.GetBoolFromObjectValue(Reader["VALID"].ToString());
            if (!DBNull.Value.Equals(Reader["LOCKED"]))
                item.Locked = Conversion.GetBoolFromObjectValue(Reader["LOCKED"].ToString());
            // The description goes through Conversion.SQLToStr, whereas AreaData copies
            // CUSTOM_DESCRIPTION with Convert.ToString.
            if (!DBNull.Value.Equals(Reader["CUSTOM_DESCRIPTION"]))
                item.EnvironmentDescription = Conversion.SQLToStr(Reader["CUSTOM_DESCRIPTION"].ToString());
            if (!DBNull.Value.Equals(Reader["N_ROOM"]))
                item.RoomNumber = Convert.ToString(Reader["N_ROOM"]);

            return item;
        }

        /// <summary>
        /// ShowCardEnvironmentData lets one mapper serve two query shapes. With false, STATE is
        /// never touched, so the query need not select it. With true, the query must include STATE
        /// or the indexer throws.
        /// </summary>
        public BIGCardEnvironmentDB CardEnvironmentData(ref SqlDataReader Reader, bool ShowCardEnvironmentData = false)
        {
            BIGCardEnvironmentDB CardEnvironment = new BIGCardEnvironmentDB(ref _bigLogger, _connectionString, traceActive);
            if (!DBNull.Value.Equals(Reader["ID"]))
                CardEnvironment.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["ID_CARD"]))
                CardEnvironment.IDCard = Convert.ToInt32(Reader["ID_CARD"]);
            if (!DBNull.Value.Equals(Reader["ID_TIMESLOT"]))
                CardEnvironment.IDTimeSlot = Convert.ToInt32(Reader["ID_TIMESLOT"]);
            if (!DBNull.Value.Equals(Reader["ID_TIMESLOT_2"]))
                CardEnvironment.IDTimeSlot2 = Convert.ToInt32(Reader["ID_TIMESLOT_2"]);
            if (!DBNull.Value.Equals(Reader["ID_ENVIRONMENT"]))
                CardEnvironment.IDEnvironment = Convert.ToInt32(Reader["ID_ENVIRONMENT"]);
            if (!DBNull.Value.Equals(Reader["VALID"]))
                CardEnvironment.IsValid = Conversion.GetBoolFromObjectValue(Reader["VALID"].ToString());
            if (!DBNull.Value.Equals(Reader["LOCKED"]))
                CardEnvironment.Locked = Conversion.GetBoolFromObjectValue(Reader["LOCKED"].ToString());
            if (!DBNull.Value.Equals(Reader["USERNAME"]))
                CardEnvironment.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                CardEnvironment.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], (IFormatProvider)Static.BIG.ITCultureInfo());
            // TSKIND and KIND are unboxed directly into enums, so each column's runtime type must
            // match its enum's underlying type.
            if (!DBNull.Value.Equals(Reader["TSKIND"]))
                CardEnvironment.TimeSlotKind = (Enum.TimeSlotKind)Reader["TSKIND"];
            if (!DBNull.Value.Equals(Reader["IS_DEFAULT"]))
                CardEnvironment.TimeSlotIsDefault = Conversion.GetBoolFromObjectValue(Reader["IS_DEFAULT"].ToString());
            if (!DBNull.Value.Equals(Reader["KIND"]))
                CardEnvironment.Kind = (Enum.CardEnvironmentKind)Reader["KIND"];
            if (!DBNull.Value.Equals(Reader["ID_CALENDAR"]))
                CardEnvironment.IDCalendar = Convert.ToInt32(Reader["ID_CALENDAR"]);
            // ReservationState keeps its default when the flag is false or when STATE is DBNull.
            if (ShowCardEnvironmentData)
                if (!DBNull.Value.Equals(Reader["STATE"]))
                    CardEnvironment.ReservationState = StringToEnum.ReservationStateFromString(Reader["STATE"].ToString());
            CardEnvironment.UpdatePreviousValues();
            return CardEnvironment;
        }

        /// <summary>
        /// Follows CardEnvironmentData for area links, but has no second time slot and no STATE
        /// column, and links to ID_AREA instead of ID_ENVIRONMENT.
        /// </summary>
        public BIGCardAreaDB CardAreaData(ref SqlDataReader Reader)
        {
            BIGCardAreaDB CardArea = new BIGCardAreaDB(ref _bigLogger, _connectionString, traceActive);
            if (!DBNull.Value.Equals(Reader["ID"]))
                CardArea.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["ID_CARD"]))
                CardArea.IDCard = Convert.ToInt32(Reader["ID_CARD"]);
            if (!DBNull.Value.Equals(Reader["ID_TIMESLOT"]))
                CardArea.IDTimeSlot = Convert.ToInt32(Reader["ID_TIMESLOT"]);
            if (!DBNull.Value.Equals(Reader["ID_AREA"]))
                CardArea.IDArea = Convert.ToInt32(Reader["ID_AREA"]);
            // VALID becomes Enum.CardAreaValidKind through Convert.ToInt32, not a bool as in the
            // environment mappers. Any integer is therefore kept as its own value rather than
            // reduced to true or false.
            if (!DBNull.Value.Equals(Reader["VALID"]))
                CardArea.IsValid = (Enum.CardAreaValidKind)Convert.ToInt32(Reader["VALID"]);
            if (!DBNull.Value.Equals(Reader["LOCKED"]))
                CardArea.Locked = Conversion.GetBoolFromObjectValue(Reader["LOCKED"].ToString());
            if (!DBNull.Value.Equals(Reader["USERNAME"]))
                CardArea.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                CardArea.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], (IFormatProvider)Static.BIG.ITCultureInfo());
            if (!DBNull.Value.Equals(Reader["TSKIND"]))
                CardArea.TimeSlotKind = (Enum.TimeSlotKind)Reader["TSKIND"];
            if (!DBNull.Value.Equals(Reader["IS_DEFAULT"]))
                CardArea.TimeSlotIsDefault = Conversion.GetBoolFromObjectValue(Reader["IS_DEFAULT"].ToString());
            // KIND reuses Enum.CardEnvironmentKind, the same enum as CardEnvironmentData, and is
            // unboxed directly.
            if (!DBNull.Value.Equals(Reader["KIND"]))
                CardArea.Kind = (Enum.CardEnvironmentKind)Reader["KIND"];
            if (!DBNull.Value.Equals(Reader["ID_CALENDAR"]))
                CardArea.IDCalendar = Convert.ToInt32(Reader["ID_CALENDAR"]);
            CardArea.UpdatePreviousValues();
            return CardArea;
        }

        #endregion

        #region Area

        /// <summary>
        /// Maps an area row, including its parent link, ordering and per-type environment counter.
        /// </summary>
        public BIGAreaDB AreaData(ref SqlDataReader Reader)
        {
            BIGAreaDB Area = new BIGAreaDB(ref _bigLogger, _connectionString, traceActive);
            if (!DBNull.Value.Equals(Reader["ID"]))
                Area.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["CUSTOM_DESCRIPTION"]))
                Area.CustomAreaDescription = Convert.ToString(Reader["CUSTOM_DESCRIPTION"]);
            if (!DBNull.Value.Equals(Reader["DESCRIPTION_AREA"]))
                Area.AreaDescription = Convert.ToString(Reader["DESCRIPTION_AREA"]);
            if (!DBNull.Value.Equals(Reader["PARENT_AREA"]))
            {
                // An empty PARENT_AREA string becomes 0; anything else is converted, so "" gives
                // 0, and "12" or an integer 12 gives 12. A DBNull skips the whole block, and
                // ParentArea keeps whatever the constructor set.
                if (Convert.ToString(Reader["PARENT_AREA"]) == "")
                { Area.ParentArea = 0; }
                else
                {
                    Area.ParentArea = Convert.ToInt32(Reader["PARENT_AREA"]);
                }
            }
            if (!DBNull.Value.Equals(Reader["USERNAME"]))
                Area.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                Area.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], (IFormatProvider)Static.BIG.ITCultureInfo());
            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
                Area.InstanceGuid = Convert.ToString(Reader["INSTANCEGUID"]);
            if (!DBNull.Value.Equals(Reader["ORDER_NUMBER"]))
                Area.OrderNumber = Convert.ToInt32(Reader["ORDER_NUMBER"]);
            // SetEnvironmentCounter is called only when both TYPE_ENVIRONMENT and ENVS are
            // non-null, once per row with that row's pair. A row missing either value leaves the
            // counter untouched.
            if (!DBNull.Value.Equals(Reader["TYPE_ENVIRONMENT"]) && !DBNull.Value.Equals(Reader["ENVS"]))
            {
                Area.SetEnvironmentCounter(Convert.ToInt32(Reader["TYPE_ENVIRONMENT"]), Convert.ToInt32(Reader["ENVS"]));
            }
            if (!DBNull.Value.Equals(Reader["CUSTOM_ID"]))
                Area.CustomID = Convert.ToInt32(Reader["CUSTOM_ID"]);

            // Both enums are cast after Convert.ToInt32, so any integer is accepted even without a
            // named member.
            if (!DBNull.Value.Equals(Reader["ETS_TYPE_ENVIRONMENT"]))
                Area.EtsTypeEnvironment = (Enum.EtsTypeEnvironment)Convert.ToInt32(Reader["ETS_TYPE_ENVIRONMENT"]);
            if (!DBNull.Value.Equals(Reader["KIND"]))
                Area.AreaKind = (Enum.AreaKind)Convert.ToInt32(Reader["KIND"]);


            Area.UpdatePreviousValues();
            return Area;
        }

        #endregion

        #region QR Code

        /// <summary>
        /// Maps a QR code row. COLOR and CONTENT stay strings, and the logo is kept only as the
        /// ID_IMAGE_LOGO id.
        /// </summary>
        public BIGQRCodeDB QRCodeData(ref SqlDataReader Reader)
        {
            BIGQRCodeDB QRCode = new BIGQRCodeDB(ref _bigLogger, _connectionString, traceActive);
            if (!DBNull.Value.Equals(Reader["ID"]))
                QRCode.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["NAME"]))
                QRCode.Name = Convert.ToString(Reader["NAME"]);
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                QRCode.Description = Convert.ToString(Reader["DESCRIPTION"]);
            if (!DBNull.Value.Equals(Reader["CONTENT"]))
                QRCode.Content = Convert.ToString(Reader["CONTENT"]);
            if (!DBNull.Value.Equals(Reader["COLOR"]))
                QRCode.Color = Convert.ToString(Reader["COLOR"]);
            if (!DBNull.Value.Equals(Reader["ID_IMAGE_LOGO"]))
                QRCode.IDLogo = Convert.ToInt32(Reader["ID_IMAGE_LOGO"]);
            QRCode.UpdatePreviousValues();
            return QRCode;
        }

        #endregion

        #region Scenario

        public BIGScenarioDB ScenarioData(ref SqlDataReader Reader)
        {
            // Unlike the other mappers, this passes the current BIGQuery instance into the
            // constructor alongside the logger, connection string and trace flag.
            BIGScenarioDB Scenario = new BIGScenarioDB(ref _bigLogger, this, _connectionString, traceActive);
            if (!DBNull.Value.Equals(Reader["ID"]))
                Scenario.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["NAME"]))
                Scenario.Name = Convert.ToString(Reader["NAME"]);
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                Scenario.Description = Convert.ToString(Reader["DESCRIPTION"]);
            if (!DBNull.Value.Equals(Reader["TXT"]))
                Scenario.Txt = Convert.ToString(Reader["TXT"]);
            if (!DBNull.Value.Equals(Reader["USERNAME"]))
                Scenario.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                Scenario.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], (IFormatProvider)Static.BIG.ITCultureInfo());
            // Running is kept as an int, while Synchronized is converted to a bool through the
            // text-based helper.
            if (!DBNull.Value.Equals(Reader["Running"]))
                Scenario.Running = Convert.ToInt32(Reader["Running"]);
            if (!DBNull.Value.Equals(Reader["Synchronized"]))
                Scenario.Synchronized = Conversion.GetBoolFromObjectValue(Reader["Synchronized"].ToString());
            // Read with the same culture as TIMESTAMP when the column arrives as a string; a
            // DateTime value is used unchanged.
            if (!DBNull.Value.Equals(Reader["LAST_RUNNING_START_TIMESTAMP"]))
                Scenario.LastRunningStartTimestamp = Convert.ToDateTime(Reader["LAST_RUNNING_START_TIMESTAMP"], (IFormatProvider)Static.BIG.ITCultureInfo());

            // Called last, after LAST_RUNNING_START_TIMESTAMP, so every loaded field is in place
            // when it runs.
            Scenario.UpdatePreviousValues();
            return Scenario;
        }
        #endregion
    }
}
