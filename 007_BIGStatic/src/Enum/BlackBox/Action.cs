namespace BIG.Static.Enum.BlackBox
{
    /// <summary>
    /// Exposed to COM, so these numbers are part of the contract. Renumbering one breaks COM
    /// callers and any stored log entries that use it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum Action
    {
        All = -1,

        Unknown = 0,

        /// <summary>
        /// Topics start at 1, 100, 150, 200, 250 and 300, which leaves gaps so a new action can
        /// join its topic's block.
        /// </summary>
        Database_Insert = 1,
        Database_Update = 2,
        Database_Delete = 3,

        //Card
        CardWrite = 100,
        CardRead = 101,
        CardBlank = 102,
        CardClone = 103,
        CardCopy = 104,
        CardActivate = 105,
        CardDeactivate = 106,
        CardBlock = 107,
        CardUnblock = 108,
        CardRemove = 109,
        CardInsert = 110,
        CardEdit = 111,
        CardEnvironmentAdd = 112,
        CardEnvironmentRemove = 113,
        CardTemplateChange = 114,

        //Card access
        CardAccessAllow = 150,
        CardAccessDeny = 151,

        //Customer/Staff
        CustomerStaffBlock = 200,
        CustomerStaffUnblock = 201,
        CustomerStaffChange = 202,
        CustomerStaffRemove = 203,

        //Reservation
        ReservationCheckIn = 250,
        ReservationCheckOut = 251,
        ReservationChange = 252,
        ReservationInsert = 253,
        ReservationRemove = 254,

        //Card Environment Time Slot
        CardEnvironmentTimeSlotChange = 300,
    }
}
