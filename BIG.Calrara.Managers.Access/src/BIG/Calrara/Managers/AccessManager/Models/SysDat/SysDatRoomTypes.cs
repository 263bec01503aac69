/*
 * Declares a reservation reply with result text, a message and an array of data entries, and a
 * room record holding a room number as text.
 */
namespace BIG.Calrara.Managers.AccessManager.Models.SysDat
{
    using System;
    public class SysDatReservation
    {
        string result = "";
        string result_message = "";
        /// <summary>
        /// Starts as an empty array, so a new reply iterates nothing.
        /// </summary>
        SysDatReservationData [] data = new SysDatReservationData [0];

        #region Properties

        public String Result { get => result; set => result = value; }
        public String Result_message { get => result_message; set => result_message = value; }

        public SysDatReservationData [] Data { get => data; set => data = value; }
        #endregion
    }

    public class SysDatRoomTypes
    {
        #region Private Members
        string roomNum = "";
        #endregion
        #region Properties
        public string RoomNum { get => roomNum; set => roomNum = value; }
        #endregion
    }
}
