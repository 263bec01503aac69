/*
 * Builds a request object from the current row of a SqlDataReader. It reads the same column set as
 * KM_Request, plus K#, KO and SI. Every column is checked against DBNull first, and a NULL leaves
 * the field at its declared default, so 0, an empty string, DateTime.MinValue or int.MinValue
 * stand for a missing value. Unlike KM_Request, ReservationNumber and LastName have setters, so
 * code holding an instance can overwrite those two values after construction.
 */
using System.Data.SqlClient;
using static BIG.Static.BIG;
using static BIG.Static.Conversion;
using System;

namespace BIG.Calrara.Managers.AcccessManager.Models.FIAS {
    /// <summary>
    /// Apart from the two settable properties, every value is fixed once the reader constructor
    /// returns.
    /// </summary>
    class KR_Request {
        public int ID { get { return id; } }
        public int IDRawRequest { get { return idRawRequest; } }
        public string KeyCoder { get { return keyCoder; } }
        public string KeyType { get { return keyType; } }
        public string RoomNumber { get { return roomNumber; } }
        public string Workstation { get { return workstation; } }
        public string Track1 { get { return track1; } }
        public string Track2 { get { return track2; } }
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
        public DateTime DateTime { get { return datetime; } }
        /// <summary>
        /// The setter accepts any int, including int.MinValue, which is also the value stored when
        /// G# was NULL.
        /// </summary>
        public int ReservationNumber { get { return reservationNumber; } set { reservationNumber = value; } }
        public DateTime ArrivalDate { get { return arrivalDate; } }
        public DateTime DepartureDate { get { return departureDate; } }
        public string GroupNumber { get { return groupNumber; } }
        /// <summary>
        /// Setting this replaces the GN value. The setter also accepts null, whereas a NULL column
        /// leaves an empty string.
        /// </summary>
        public string LastName { get { return lastName; } set { lastName = value; } }
        public string UserID { get { return userID; } }
        /// <summary>
        /// Returns 0 only when K# was NULL, because the constructor raises any non-NULL K# to at
        /// least 1.
        /// </summary>
        public int KeyCount { get { return keyCount; } }
        /// <summary>
        /// The KO and SI texts exist only in this model and default to an empty string.
        /// </summary>
        public string KeyOptions { get { return keyOptions; } }
        public int RequestType { get { return requestType; } }
        public string SuiteInfo { get { return suiteInfo; } }
        public int IDRoom { get { return idRoom; } }
        public int IDRoomReservation { get { return idRoomReservation; } }
        public int IDCustomer { get { return idCustomer; } }
        public int IDReservation { get { return idReservation; } }

        private int id = 0;
        private int idRawRequest = 0;
        private string keyCoder = "";
        private string keyType = "";
        private string roomNumber = "";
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
        /// <summary>
        /// int.MinValue marks a NULL G# so that it cannot be mistaken for a real reservation number
        /// 0.
        /// </summary>
        private int reservationNumber = int.MinValue;
        private DateTime arrivalDate = DateTime.MinValue;
        private DateTime departureDate = DateTime.MinValue;
        private string groupNumber = "";
        private string lastName = "";
        private string userID = "";
        private int keyCount = 0;
        private string keyOptions = "";
        private int requestType = 0;
        private string suiteInfo = "";
        private int idRoom = 0;
        private int idRoomReservation = 0;
        private int idCustomer = 0;
        private int idReservation = 0;

        /// <summary>
        /// Leaves all fields at their defaults, and only ReservationNumber and LastName can be
        /// filled in afterwards.
        /// </summary>
        public KR_Request() { }

        /// <summary>
        /// Requires the reader to be positioned on a row whose result set has every column named
        /// below, since the SqlDataReader string indexer throws IndexOutOfRangeException for an
        /// unknown name. A failed conversion throws out of the constructor.
        /// </summary>
        public KR_Request(SqlDataReader Reader) {
            // Integer and date conversions throw InvalidCastException when given DBNull, so each
            // read is guarded instead of being converted directly.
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
            if (!DBNull.Value.Equals(Reader["K#"]))
                keyCount = Math.Max(Convert.ToInt32(Reader["K#"]), 1);
            if (!DBNull.Value.Equals(Reader["KO"]))
                keyOptions = SQLToStr(Reader["KO"].ToString());
            if (!DBNull.Value.Equals(Reader["RT"]))
                requestType = Convert.ToInt32(Reader["RT"]);
            if (!DBNull.Value.Equals(Reader["SI"]))
                suiteInfo = SQLToStr(Reader["SI"].ToString());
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
