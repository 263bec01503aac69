namespace BIG.Calrara.Managers.AccessManager.Models.SysDat
{
    using System;
    /// <summary>
    /// One reservation of the SysDat reservation feed (an element of SysDatReservation.Data), with the members the SysDat interface reads.
    /// </summary>
    public class SysDatReservationData
    {
        #region Private Members
        string number = "";
        string name = "";
        string status = "";
        string city = "";
        string email = "";
        string phone = "";
        DateTime arrival = DateTime.MinValue;
        DateTime departure = DateTime.MinValue;
        BIG.Static.Enum.SysDatReservationValidity validity;
        SysDatRoomTypes[] roomtypes = new SysDatRoomTypes[0];
        #endregion
        #region Properties
        public string Number { get => number; set => number = value; }
        public string Name { get => name; set => name = value; }
        public string Status { get => status; set => status = value; }
        public string City { get => city; set => city = value; }
        public string Email { get => email; set => email = value; }
        public string Phone { get => phone; set => phone = value; }
        public DateTime Arrival { get => arrival; set => arrival = value; }
        public DateTime Departure { get => departure; set => departure = value; }
        public BIG.Static.Enum.SysDatReservationValidity Validity { get => validity; set => validity = value; }
        public SysDatRoomTypes[] Roomtypes { get => roomtypes; set => roomtypes = value; }
        #endregion
    }
}
