/*
 * Turns the current row of an open SqlDataReader into a read-only object. It holds reservation and
 * room numbers, guest name parts, arrival and departure dates, a profile number, rights strings,
 * share, no-post and swap flags, and the numeric keys ID_ROOM, ID_CUSTOMER and ID_RESERVATION.
 * Each column is checked for NULL and, when present, converted into the matching private field,
 * which a get-only property then returns. Fields whose column is NULL keep their initializers, so
 * the defaults double as "absent". Column order matters in one place: the title is read after the
 * last name because it edits it.
 */
using BIG.Static;
using System;
using System.Data.SqlClient;

namespace BIG.Calrara.Managers.AcccessManager.Models.FIAS
{
    /// <summary>
    /// State is fixed at construction, since only the reader constructor assigns fields and no
    /// property has a setter; any change in the source row needs a fresh instance.
    /// </summary>
    internal class GI_Request
    {
        /// <summary>
        /// 0 is both the initializer and the value reported when ID is NULL, so a stored 0 and a
        /// missing value look the same.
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
        /// The ten A-slots are plain strings copied from columns A0 through A9 without any parsing
        /// or checks.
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
        /// DateTime.MinValue is the NULL marker for this and the two stay dates below.
        /// </summary>
        private DateTime datetime = DateTime.MinValue;
        public DateTime DateTime
        {
            get { return datetime; }
        }

        /// <summary>
        /// Unlike the numeric reservation number, the profile number is kept as text, so it is
        /// never parsed and can hold whatever characters the column returns.
        /// </summary>
        private string profileNumber = "";
        public string ProfileNumber
        {
            get { return profileNumber; }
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

        private bool swapFlag = false;
        public bool SwapFlag
        {
            get { return swapFlag; }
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
        /// Creates an instance with all defaults: zeros, empty strings, false flags and
        /// DateTime.MinValue dates.
        /// </summary>
        public GI_Request()
        {
        }

        /// <summary>
        /// Requires a reader already advanced with Read() and a result set that has every column
        /// named here, G+ and G# included; an absent name makes the indexer throw
        /// IndexOutOfRangeException. Reading columns does not advance the reader.
        /// </summary>
        public GI_Request(SqlDataReader Reader)
        {
            // SqlDataReader gives DBNull.Value rather than null for NULL, hence this test.
            // Conversions run only past it, and a FormatException or OverflowException from
            // Convert.ToInt32 propagates out of the constructor.
            if (!System.DBNull.Value.Equals(Reader["ID"]))
            {
                id = Convert.ToInt32(Reader["ID"]);
            }

            if (!System.DBNull.Value.Equals(Reader["ID_PMS_RAW_REQUEST"]))
            {
                idRawRequest = Convert.ToInt32(Reader["ID_PMS_RAW_REQUEST"]);
            }

            if (!System.DBNull.Value.Equals(Reader["G#"]))
            {
                // Convert.ToInt32 applied to a decimal or double rounds to the nearest integer
                // with halves going to even, for example 4.5 to 4.
                reservationNumber = Convert.ToInt32(Reader["G#"]);
            }

            if (!System.DBNull.Value.Equals(Reader["RN"]))
            {
                // ToString is applied before SQLToStr, so the helper is always handed a string
                // regardless of how the column is typed.
                roomNumber = Conversion.SQLToStr(Reader["RN"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["GS"]))
            {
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
                // For a value already typed as a date the culture argument is not used; it governs
                // parsing only when the column comes back as a string.
                datetime = Convert.ToDateTime(Reader["DA_TI"], BIG.Static.BIG.ITCultureInfo());
            }

            if (!System.DBNull.Value.Equals(Reader["G+"]))
            {
                profileNumber = Conversion.SQLToStr(Reader["G+"].ToString());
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
                // Runs after the GN block so lastName is already set. If the trimmed title is
                // empty nothing happens. Otherwise each occurrence of the title text, as stored
                // and matched case-sensitively, is cut from the last name and the rest is trimmed;
                // for example GN "DR XYZ" and GT "DR" leave "XYZ".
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

            if (!System.DBNull.Value.Equals(Reader["SF"]))
            {
                // Like the share and no-post flags, the swap flag is decided by
                // GetBoolFromObjectValue and stays false when SF is NULL.
                swapFlag = Conversion.GetBoolFromObjectValue(Reader["SF"]);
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

            // The three trailing keys follow the ID pattern and report 0 whenever their column is
            // NULL.
            if (!System.DBNull.Value.Equals(Reader["ID_ROOM"]))
            {
                idRoom = Convert.ToInt32(Reader["ID_ROOM"]);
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
