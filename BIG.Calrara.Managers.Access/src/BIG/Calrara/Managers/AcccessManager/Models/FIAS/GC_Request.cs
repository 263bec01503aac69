/*
 * Builds a read-only snapshot of one database row, taken from an open SqlDataReader. The row's
 * columns carry reservation, room, guest-name, date, rights and flag values, plus the numeric keys
 * ID_ROOM, ID_OLD_ROOM, ID_CUSTOMER and ID_RESERVATION. The reader constructor visits the columns
 * in a fixed order and converts each non-NULL value into a private field, and the getters return
 * those fields unchanged. A NULL column leaves its field at the initializer value, so 0, an empty
 * string, false or DateTime.MinValue stands for "no value". The title column is processed after
 * the last-name column because it rewrites the last name.
 */
using BIG.Static;
using System;
using System.Data.SqlClient;

namespace BIG.Calrara.Managers.AcccessManager.Models.FIAS
{
    /// <summary>
    /// Nothing outside the reader constructor writes the fields, and every property is get-only, so
    /// a built instance cannot change; to reflect a newer row, construct a new one.
    /// </summary>
    internal class GC_Request
    {
        /// <summary>
        /// Like every field here, this initializer is what the property reports when its column is
        /// NULL or when the parameterless constructor is used.
        /// </summary>
        private int id = 0;
        public int ID
        {
            get { return id; }
        }

        private int idRawRequest = 0;
        public int IDRawRequest
        {
            get { return idRawRequest; }
        }

        private int reservationNumber = 0;
        public int ReservationNumber
        {
            get { return reservationNumber; }
        }

        private string roomNumber = "";
        public string RoomNumber
        {
            get { return roomNumber; }
        }

        private bool shareFlag = false;
        public bool ShareFlag
        {
            get { return shareFlag; }
        }

        /// <summary>
        /// A0 to A9 are ten independent text slots, each filled only from the column with its own
        /// name; the class gives them no other meaning or validation.
        /// </summary>
        private string a0 = "";
        public string A0
        {
            get { return a0; }
        }

        private string a1 = "";
        public string A1
        {
            get { return a1; }
        }

        private string a2 = "";
        public string A2
        {
            get { return a2; }
        }

        private string a3 = "";
        public string A3
        {
            get { return a3; }
        }

        private string a4 = "";
        public string A4
        {
            get { return a4; }
        }

        private string a5 = "";
        public string A5
        {
            get { return a5; }
        }

        private string a6 = "";
        public string A6
        {
            get { return a6; }
        }

        private string a7 = "";
        public string A7
        {
            get { return a7; }
        }

        private string a8 = "";
        public string A8
        {
            get { return a8; }
        }

        private string a9 = "";
        public string A9
        {
            get { return a9; }
        }

        /// <summary>
        /// DateTime.MinValue, here and for the arrival and departure dates, means the column was
        /// NULL, so compare against it before doing date arithmetic.
        /// </summary>
        private DateTime datetime = DateTime.MinValue;
        public DateTime DateTime
        {
            get { return datetime; }
        }

        private DateTime arrivalDate = DateTime.MinValue;
        public DateTime ArrivalDate
        {
            get { return arrivalDate; }
        }

        private DateTime departureDate = DateTime.MinValue;
        public DateTime DepartureDate
        {
            get { return departureDate; }
        }

        private string firstName = "";
        public string FirstName
        {
            get { return firstName; }
        }

        private string groupNumber = "";
        public string GroupNumber
        {
            get { return groupNumber; }
        }

        private string language = "";
        public string Language
        {
            get { return language; }
        }

        private string lastName = "";
        public string LastName
        {
            get { return lastName; }
        }

        private string title = "";
        public string Title
        {
            get { return title; }
        }

        private string vipStatus = "";
        public string VIPStatus
        {
            get { return vipStatus; }
        }

        private string minibarRights = "";
        public string MinibarRights
        {
            get { return minibarRights; }
        }

        private bool noPostStatus = false;
        public bool NoPostStatus
        {
            get { return noPostStatus; }
        }

        /// <summary>
        /// The old room appears twice: as text from the RO column and, further down, as the numeric
        /// ID_OLD_ROOM key; the two are read independently and nothing checks that they agree.
        /// </summary>
        private string oldRoomNumber = "";
        public string OldRoomNumber
        {
            get { return oldRoomNumber; }
        }

        private string tvRights = "";

        private string videoRights = "";
        public string VideoRights
        {
            get { return videoRights; }
        }

        private string workstation = "";
        public string Workstation
        {
            get { return workstation; }
        }

        private int idRoom = 0;
        public int IDRoom
        {
            get { return idRoom; }
        }

        private int idOldRoom = 0;
        public int IDOldRoom
        {
            get { return idOldRoom; }
        }

        private int idCustomer = 0;
        public int IDCustomer
        {
            get { return idCustomer; }
        }

        private int idReservation = 0;
        public int IDReservation
        {
            get { return idReservation; }
        }

        /// <summary>
        /// Leaves every field at its initializer, giving an instance where all numbers are 0, text
        /// is empty, flags are false and dates are DateTime.MinValue.
        /// </summary>
        public GC_Request()
        {
        }

        /// <summary>
        /// The reader must already be positioned on a row, meaning Read() has returned true, and
        /// its result set must contain every column named below, including unusual names such as
        /// "G#", because the string indexer throws IndexOutOfRangeException for a missing name.
        /// </summary>
        public GC_Request(SqlDataReader Reader)
        {
            // The indexer returns DBNull.Value, never null, for a SQL NULL, so this Equals test is
            // the NULL check. Any conversion that fails escapes the constructor and no instance is
            // produced, for example Convert.ToInt32 throwing FormatException on a non-numeric
            // string or OverflowException on an out-of-range value.
            if (!System.DBNull.Value.Equals(Reader["ID"]))
            {
                id = Convert.ToInt32(Reader["ID"]);
            }

            if (!System.DBNull.Value.Equals(Reader["ID_PMS_RAW_REQUEST"]))
            {
                idRawRequest = Convert.ToInt32(Reader["ID_PMS_RAW_REQUEST"]);
            }

            // When this column holds a decimal or floating value, Convert.ToInt32 rounds halves to
            // even, so 2.5 becomes 2 and 3.5 becomes 4.
            if (!System.DBNull.Value.Equals(Reader["G#"]))
            {
                reservationNumber = Convert.ToInt32(Reader["G#"]);
            }

            if (!System.DBNull.Value.Equals(Reader["RN"]))
            {
                // Text columns are first turned into a string with ToString, so SQLToStr always
                // receives a string whatever the column's SQL type.
                roomNumber = Conversion.SQLToStr(Reader["RN"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["GS"]))
            {
                // Flag columns pass the raw object to GetBoolFromObjectValue; a NULL skips the
                // call and the flag stays false.
                shareFlag = Conversion.GetBoolFromObjectValue(Reader["GS"]);
            }

            if (!System.DBNull.Value.Equals(Reader["A0"]))
            {
                a0 = Conversion.SQLToStr(Reader["A0"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["A1"]))
            {
                a1 = Conversion.SQLToStr(Reader["A1"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["A2"]))
            {
                a2 = Conversion.SQLToStr(Reader["A2"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["A3"]))
            {
                a3 = Conversion.SQLToStr(Reader["A3"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["A4"]))
            {
                a4 = Conversion.SQLToStr(Reader["A4"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["A5"]))
            {
                a5 = Conversion.SQLToStr(Reader["A5"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["A6"]))
            {
                a6 = Conversion.SQLToStr(Reader["A6"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["A7"]))
            {
                a7 = Conversion.SQLToStr(Reader["A7"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["A8"]))
            {
                a8 = Conversion.SQLToStr(Reader["A8"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["A9"]))
            {
                a9 = Conversion.SQLToStr(Reader["A9"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["DA_TI"]))
            {
                // If the column is already a SQL date type, Convert.ToDateTime returns that value
                // unchanged and the culture is ignored; the ITCultureInfo provider only affects
                // parsing when the value arrives as text.
                datetime = Convert.ToDateTime(Reader["DA_TI"], BIG.Static.BIG.ITCultureInfo());
            }

            if (!System.DBNull.Value.Equals(Reader["GA"]))
            {
                arrivalDate = Convert.ToDateTime(Reader["GA"], BIG.Static.BIG.ITCultureInfo());
            }

            if (!System.DBNull.Value.Equals(Reader["GD"]))
            {
                departureDate = Convert.ToDateTime(Reader["GD"], BIG.Static.BIG.ITCultureInfo());
            }

            if (!System.DBNull.Value.Equals(Reader["GF"]))
            {
                firstName = Conversion.SQLToStr(Reader["GF"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["GG"]))
            {
                groupNumber = Conversion.SQLToStr(Reader["GG"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["GL"]))
            {
                language = Conversion.SQLToStr(Reader["GL"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["GN"]))
            {
                lastName = Conversion.SQLToStr(Reader["GN"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["GT"]))
            {
                title = Conversion.SQLToStr(Reader["GT"].ToString());
                // Must stay after the last-name block, or the name would still be empty here. A
                // title that is blank after trimming changes nothing. Otherwise every occurrence
                // of the untrimmed title text is removed case-sensitively and the remainder is
                // trimmed, so GN "MR ABC" with GT "MR" gives LastName "ABC".
                if (title.Trim().Length > 0) { lastName = lastName.Replace(title, "").Trim(); }
            }

            if (!System.DBNull.Value.Equals(Reader["GV"]))
            {
                vipStatus = Conversion.SQLToStr(Reader["GV"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["MR"]))
            {
                minibarRights = Conversion.SQLToStr(Reader["MR"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["NP"]))
            {
                noPostStatus = Conversion.GetBoolFromObjectValue(Reader["NP"]);
            }

            if (!System.DBNull.Value.Equals(Reader["RO"]))
            {
                oldRoomNumber = Conversion.SQLToStr(Reader["RO"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["TV"]))
            {
                tvRights = Conversion.SQLToStr(Reader["TV"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["VR"]))
            {
                videoRights = Conversion.SQLToStr(Reader["VR"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["WS"]))
            {
                workstation = Conversion.SQLToStr(Reader["WS"].ToString());
            }

            // The numeric keys at the end are read the same way as ID, and each stays 0 when its
            // column is NULL.
            if (!System.DBNull.Value.Equals(Reader["ID_ROOM"]))
            {
                idRoom = Convert.ToInt32(Reader["ID_ROOM"]);
            }

            if (!System.DBNull.Value.Equals(Reader["ID_OLD_ROOM"]))
            {
                idOldRoom = Convert.ToInt32(Reader["ID_OLD_ROOM"]);
            }

            if (!System.DBNull.Value.Equals(Reader["ID_CUSTOMER"]))
            {
                idCustomer = Convert.ToInt32(Reader["ID_CUSTOMER"]);
            }

            if (!System.DBNull.Value.Equals(Reader["ID_RESERVATION"]))
            {
                idReservation = Convert.ToInt32(Reader["ID_RESERVATION"]);
            }
        }
    }
}
