/*
 * Turns one row of a SqlDataReader result into a request object whose values can only be read
 * through getters. The reader constructor checks every column against DBNull before converting it.
 * A NULL column leaves its field at the declared default: zero for integers, an empty string for
 * text, DateTime.MinValue for dates and int.MinValue for the reservation number. Text columns pass
 * through SQLToStr, date columns are converted with ITCultureInfo(), and integer columns go
 * through Convert.ToInt32.
 */
using System.Data.SqlClient;
using static BIG.Static.BIG;
using static BIG.Static.Conversion;
using System;

namespace BIG.Calrara.Managers.AcccessManager.Models.FIAS {
    /// <summary>
    /// The reader constructor is the only code that fills instances, and no property has a setter,
    /// so values cannot change after construction.
    /// </summary>
    class KM_Request {
        public int ID { get { return id; } }
        public int IDRawRequest { get { return idRawRequest; } }
        public string KeyCoder { get { return keyCoder; } }
        public string KeyType { get { return keyType; } }
        public string RoomNumber { get { return roomNumber; } }
        public string OldRoomNumber { get { return oldRoomNumber; } }
        public string Track1 { get { return track1; } }
        public string Track2 { get { return track2; } }
        public string Workstation { get { return workstation; } }
        public string A0 { get { return a0; } }
        public string A1 { get { return a1; } }
        public string A2 { get { return a2; } }
        public string A3 { get { return a3; } }
        public string A4 { get { return a4; } }
        public string A5 { get { return a5; } }
        public string A6 { get { return a6; } }
        public string A7 { get { return a7; } }
        public string A8 { get { return a8; } }
        public string A9 { get { return a9; } }
        /// <summary>
        /// Returns the DA_TI column, or DateTime.MinValue when that column was NULL.
        /// </summary>
        public DateTime DateTime { get { return datetime; } }
        /// <summary>
        /// Returns int.MinValue rather than 0 when G# was NULL, so a caller can tell a missing
        /// reservation number from a stored 0.
        /// </summary>
        public int ReservationNumber { get { return reservationNumber; } }
        public DateTime ArrivalDate { get { return arrivalDate; } }
        public DateTime DepartureDate { get { return departureDate; } }
        public string GroupNumber { get { return groupNumber; } }
        public string LastName { get { return lastName; } }
        public string UserID { get { return userID; } }
        public int KeyCount { get { return keyCount; } }
        public int RequestType { get { return requestType; } }
        public int IDRoom { get { return idRoom; } }
        public int IDRoomReservation { get { return idRoomReservation; } }
        public int IDCustomer { get { return idCustomer; } }
        public int IDReservation { get { return idReservation; } }

        /// <summary>
        /// Each initializer below is the value a field keeps when its column is NULL, or when the
        /// parameterless constructor is used.
        /// </summary>
        private int id = 0;
        private int idRawRequest = 0;
        private string keyCoder = "";
        private string keyType = "";
        private string roomNumber = "";
        private string oldRoomNumber = "";
        private string workstation = "";
        private string track1 = "";
        private string track2 = "";
        private string a0 = "";
        private string a1 = "";
        private string a2 = "";
        private string a3 = "";
        private string a4 = "";
        private string a5 = "";
        private string a6 = "";
        private string a7 = "";
        private string a8 = "";
        private string a9 = "";
        private DateTime datetime = DateTime.MinValue;
        private int reservationNumber = int.MinValue;
        private DateTime arrivalDate = DateTime.MinValue;
        private DateTime departureDate = DateTime.MinValue;
        private string groupNumber = "";
        private string lastName = "";
        private string userID = "";
        private int keyCount = 0;
        private int requestType = 0;
        private int idRoom = 0;
        private int idRoomReservation = 0;
        private int idCustomer = 0;
        private int idReservation = 0;

        /// <summary>
        /// Leaves every field at its initializer value, and since the class has no setters, such an
        /// instance stays that way.
        /// </summary>
        public KM_Request() { }

        /// <summary>
        /// Reader must already be positioned on a row (Read returned true). Its result set must
        /// contain every column name used below, because the SqlDataReader string indexer throws
        /// IndexOutOfRangeException for an unknown name. A failed conversion, such as a non-numeric
        /// ID, throws out of the constructor, so no partly filled object is returned.
        /// </summary>
        public KM_Request(SqlDataReader Reader) {
            // DBNull.Value.Equals is true only for a database NULL. The guard matters for the
            // integer and date conversions, which throw InvalidCastException when given DBNull.
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["ID_PMS_RAW_REQUEST"]))
                idRawRequest = Convert.ToInt32(Reader["ID_PMS_RAW_REQUEST"]);
            if (!DBNull.Value.Equals(Reader["KC"]))
                keyCoder = SQLToStr(Reader["KC"].ToString());
            if (!DBNull.Value.Equals(Reader["KT"]))
                keyType = SQLToStr(Reader["KT"].ToString());
            if (!DBNull.Value.Equals(Reader["RN"]))
                roomNumber = SQLToStr(Reader["RN"].ToString());
            if (!DBNull.Value.Equals(Reader["RO"]))
                oldRoomNumber = SQLToStr(Reader["RO"].ToString());
            if (!DBNull.Value.Equals(Reader["WS"]))
                workstation = SQLToStr(Reader["WS"].ToString());
            if (!DBNull.Value.Equals(Reader["$1"]))
                track1 = SQLToStr(Reader["$1"].ToString());
            if (!DBNull.Value.Equals(Reader["$2"]))
                track2 = SQLToStr(Reader["$2"].ToString());
            if (!DBNull.Value.Equals(Reader["A0"]))
                a0 = SQLToStr(Reader["A0"].ToString());
            if (!DBNull.Value.Equals(Reader["A1"]))
                a1 = SQLToStr(Reader["A1"].ToString());
            if (!DBNull.Value.Equals(Reader["A2"]))
                a2 = SQLToStr(Reader["A2"].ToString());
            if (!DBNull.Value.Equals(Reader["A3"]))
                a3 = SQLToStr(Reader["A3"].ToString());
            if (!DBNull.Value.Equals(Reader["A4"]))
                a4 = SQLToStr(Reader["A4"].ToString());
            if (!DBNull.Value.Equals(Reader["A5"]))
                a5 = SQLToStr(Reader["A5"].ToString());
            if (!DBNull.Value.Equals(Reader["A6"]))
                a6 = SQLToStr(Reader["A6"].ToString());
            if (!DBNull.Value.Equals(Reader["A7"]))
                a7 = SQLToStr(Reader["A7"].ToString());
            if (!DBNull.Value.Equals(Reader["A8"]))
                a8 = SQLToStr(Reader["A8"].ToString());
            if (!DBNull.Value.Equals(Reader["A9"]))
                a9 = SQLToStr(Reader["A9"].ToString());
            if (!DBNull.Value.Equals(Reader["DA_TI"]))
                datetime = Convert.ToDateTime(Reader["DA_TI"], ITCultureInfo());
            if (!DBNull.Value.Equals(Reader["G#"]))
                reservationNumber = Convert.ToInt32(Reader["G#"]);
            if (!DBNull.Value.Equals(Reader["GA"]))
                arrivalDate = Convert.ToDateTime(Reader["GA"], ITCultureInfo());
            if (!DBNull.Value.Equals(Reader["GD_DT"]))
                departureDate = Convert.ToDateTime(Reader["GD_DT"], ITCultureInfo());
            if (!DBNull.Value.Equals(Reader["GG"]))
                groupNumber = SQLToStr(Reader["GG"].ToString());
            if (!DBNull.Value.Equals(Reader["GN"]))
                lastName = SQLToStr(Reader["GN"].ToString());
            if (!DBNull.Value.Equals(Reader["UID"]))
                userID = SQLToStr(Reader["UID"].ToString());
            if (!DBNull.Value.Equals(Reader["RT"]))
                requestType = Convert.ToInt32(Reader["RT"]);
            if (!DBNull.Value.Equals(Reader["ID_ROOM"]))
                idRoom = Convert.ToInt32(Reader["ID_ROOM"]);
            if (!DBNull.Value.Equals(Reader["ID_ROOM_RESERVATION"]))
                idRoomReservation = Convert.ToInt32(Reader["ID_ROOM_RESERVATION"]);
            if (!DBNull.Value.Equals(Reader["ID_CUSTOMER"]))
                idCustomer = Convert.ToInt32(Reader["ID_CUSTOMER"]);
            if (!DBNull.Value.Equals(Reader["ID_RESERVATION"]))
                idReservation = Convert.ToInt32(Reader["ID_RESERVATION"]);
        }
    }
}
