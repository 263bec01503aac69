/*
 * Reads one row from an open SqlDataReader into a read-only object. It holds a room number,
 * workstation, timestamp, reservation number, request type integer, text from the KC, UID and SI
 * columns, and the ID_ROOM, ID_CUSTOMER and ID_RESERVATION keys. NULL columns leave their fields
 * at the initializers, and the get-only properties return whatever the constructor stored.
 */
using BIG.Static;
using System;
using System.Data.SqlClient;

namespace BIG.Calrara.Managers.AcccessManager.Models.FIAS
{
    internal class KD_Request
    {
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

        private string keyCoder = "";
        public string KeyCoder
        {
            get { return keyCoder; }
        }

        private string roomNumber = "";
        public string RoomNumber
        {
            get { return roomNumber; }
        }

        private string workstation = "";
        public string Workstation
        {
            get { return workstation; }
        }

        private DateTime datetime = DateTime.MinValue;
        public DateTime DateTime
        {
            get { return datetime; }
        }

        /// <summary>
        /// Unlike the other integers, this starts at int.MinValue, so a NULL G# column stays
        /// distinguishable from a real reservation number of 0; check for int.MinValue before using
        /// it.
        /// </summary>
        private int reservationNumber = int.MinValue;
        public int ReservationNumber
        {
            get { return reservationNumber; }
        }

        private string userID = "";
        public string UserID
        {
            get { return userID; }
        }

        /// <summary>
        /// RequestType is converted to an int and defaults to 0; nothing here restricts it to
        /// particular values.
        /// </summary>
        private int requestType = 0;
        public int RequestType
        {
            get { return requestType; }
        }

        private string suiteInfo = "";
        public string SuiteInfo
        {
            get { return suiteInfo; }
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
        /// All fields keep their initializers, which makes ReservationNumber int.MinValue rather
        /// than 0.
        /// </summary>
        public KD_Request()
        {
        }

        /// <summary>
        /// Needs a reader on a current row with all thirteen named columns present; the indexer
        /// throws IndexOutOfRangeException for any missing one.
        /// </summary>
        public KD_Request(SqlDataReader Reader)
        {
            // Only non-NULL values are converted, and Convert.ToInt32 throws FormatException or
            // OverflowException on unusable values, which ends construction.
            if (!System.DBNull.Value.Equals(Reader["ID"]))
            {
                id = Convert.ToInt32(Reader["ID"]);
            }

            if (!System.DBNull.Value.Equals(Reader["ID_PMS_RAW_REQUEST"]))
            {
                idRawRequest = Convert.ToInt32(Reader["ID_PMS_RAW_REQUEST"]);
            }

            if (!System.DBNull.Value.Equals(Reader["KC"]))
            {
                keyCoder = Conversion.SQLToStr(Reader["KC"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["RN"]))
            {
                roomNumber = Conversion.SQLToStr(Reader["RN"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["WS"]))
            {
                workstation = Conversion.SQLToStr(Reader["WS"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["DA_TI"]))
            {
                // The ITCultureInfo provider applies only when DA_TI is text; a date-typed value
                // is returned as is.
                datetime = Convert.ToDateTime(Reader["DA_TI"], BIG.Static.BIG.ITCultureInfo());
            }

            if (!System.DBNull.Value.Equals(Reader["G#"]))
            {
                reservationNumber = Convert.ToInt32(Reader["G#"]);
            }

            if (!System.DBNull.Value.Equals(Reader["UID"]))
            {
                userID = Conversion.SQLToStr(Reader["UID"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["RT"]))
            {
                // RT goes through the same Convert.ToInt32 path, so a text value such as "3"
                // parses to 3, while a non-numeric one throws.
                requestType = Convert.ToInt32(Reader["RT"]);
            }

            if (!System.DBNull.Value.Equals(Reader["SI"]))
            {
                suiteInfo = Conversion.SQLToStr(Reader["SI"].ToString());
            }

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
