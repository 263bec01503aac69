/*
 * Captures one SqlDataReader row as an immutable object holding a reservation number, room number,
 * timestamp, workstation text, share and swap flags, and the ID_ROOM, ID_CUSTOMER and
 * ID_RESERVATION keys. The reader constructor converts every non-NULL column into its field and
 * leaves NULL columns at the initializers. The get-only properties then report those field values.
 */
using BIG.Static;
using System;
using System.Data.SqlClient;

namespace BIG.Calrara.Managers.AcccessManager.Models.FIAS
{
    internal class GO_Request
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

        private DateTime datetime = DateTime.MinValue;
        public DateTime DateTime
        {
            get { return datetime; }
        }

        private bool swapFlag = false;
        public bool SwapFlag
        {
            get { return swapFlag; }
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
        /// Yields all defaults: numbers of 0, empty room and workstation text, false flags and a
        /// DateTime.MinValue timestamp.
        /// </summary>
        public GO_Request()
        {
        }

        /// <summary>
        /// The reader must sit on a current row and return all eleven named columns; a missing one
        /// throws IndexOutOfRangeException from the indexer.
        /// </summary>
        public GO_Request(SqlDataReader Reader)
        {
            // DBNull.Value marks a SQL NULL, and the field then keeps its default. A non-numeric
            // or out-of-range value makes Convert.ToInt32 throw, and the constructor fails.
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
                reservationNumber = Convert.ToInt32(Reader["G#"]);
            }

            if (!System.DBNull.Value.Equals(Reader["RN"]))
            {
                roomNumber = Conversion.SQLToStr(Reader["RN"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["GS"]))
            {
                shareFlag = Conversion.GetBoolFromObjectValue(Reader["GS"]);
            }

            if (!System.DBNull.Value.Equals(Reader["DA_TI"]))
            {
                // The culture only matters if DA_TI arrives as text; a date-typed value passes
                // through Convert.ToDateTime unchanged.
                datetime = Convert.ToDateTime(Reader["DA_TI"], BIG.Static.BIG.ITCultureInfo());
            }

            if (!System.DBNull.Value.Equals(Reader["SF"]))
            {
                // Both flags depend on GetBoolFromObjectValue and remain false when their column
                // is NULL.
                swapFlag = Conversion.GetBoolFromObjectValue(Reader["SF"]);
            }

            if (!System.DBNull.Value.Equals(Reader["WS"]))
            {
                workstation = Conversion.SQLToStr(Reader["WS"].ToString());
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
