namespace BIG.Static.Gateways
{
    /// <summary>
    /// Event codes, property ids and address strings for locks identified by a numeric door id.
    /// </summary>
    public class AssaAbloy
    {
        public const string ASSA_ABLOY_LOCK_DESCRIPTION = "Assa Abloy Lock";

        /// <summary>
        /// Values are event numbers matched against incoming codes. The low-battery codes form two
        /// runs, one code per 0.2 V step. In member names, "f" stands for the decimal point, as in
        /// BatteryBelow6f2Volt for 6.2 V.
        /// </summary>
        public enum DefaultEvents
        {
            StaffCardAccepted = 64, // Staff Card of this property was accepted  
            GuestCardAccepted = 67, // Guest Card of this property was accepted  
            GuestAcceptedInCommonRoom = 69,  // A guest card of the key was accepted in the common area 
            GuestAcceptedInEntranceDoor = 73, // A guest card of the key was accepted in the entrance door 
            LowBattery = 304, // Battery low warning  
            CriticallyLowBattery = 305, //Battery critically low warning 
            LowIRBattery = 306, // Battery low warning of the inside reader 
            CriticalLowIRBattery = 307, // Battery critically low warning of the inside reader 
            NoAccessToRoom = 320, //Card was not authorized  
            CardExpired = 322, // Card has expired  
            LowBatterySafe = 432, // Low battery  
            DoorOpened = 912, // Door was opened after card being accepted  
            DoorClosed = 913, // Door was closed again after it was opened once 
            DoorOpened2 = 914, // Door was opened a second time 
            DoorClosed2 = 915, // Door was closed again after it was opened twice 
            DoorOpenTooLong = 916, // Door was left open too long and was closed again 
            DoorOpenedFromInside = 917, // Door was opened from the inside 
            /// <summary>
            /// AA run: 1056..1071 covers 6.0 V to 9.0 V. Each code is one above the previous and
            /// 0.2 V higher.
            /// </summary>
            BatteryBelow6Volt = 1056, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 6.0 volts 
            BatteryBelow6f2Volt = 1057, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 6.2 volts 
            BatteryBelow6f4Volt = 1058, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 6.4 volts 
            BatteryBelow6f6Volt = 1059, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 6.6 volts 
            BatteryBelow6f8Volt = 1060, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 6.8 volts 
            BatteryBelow7Volt = 1061, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 7.0 volts 
            BatteryBelow7f2Volt = 1062, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 7.2 volts 
            BatteryBelow7f4Volt = 1063, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 7.4 volts 
            BatteryBelow7f6Volt = 1064, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 7.6 volts 
            BatteryBelow7f8Volt = 1065, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 7.8 volts 
            BatteryBelow8Volt = 1066, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 8.0 volts 
            BatteryBelow8f2Volt = 1067, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 8.2 volts 
            BatteryBelow8f4Volt = 1068, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 8.4 volts 
            BatteryBelow8f6Volt = 1069, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 8.6 volts 
            BatteryBelow8f8Volt = 1070, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 8.8 volts 
            BatteryBelow9Volt = 1071, //	Low Battery - Lock has batteries = 4x 1.5 V AA - Approximately 9.0 volts 
            /// <summary>
            /// AAA run: 1072..1081 covers 3.0 V to 4.8 V, in the same one-code, 0.2 V steps.
            /// </summary>
            BatteryBelow3Volt = 1072, //	Low Battery - Lock has batteries = 4x 1 V AAA - Approximately 3.0 volts  
            BatteryBelow3f2Volt = 1073, //	Low Battery - Lock has batteries = 4x 1 V AAA - Approximately 3.2 volts  
            BatteryBelow3f4Volt = 1074, //	Low Battery - Lock has batteries = 4x 1 V AAA - Approximately 3.4 volts  
            BatteryBelow3f6Volt = 1075, //	Low Battery - Lock has batteries = 4x 1 V AAA - Approximately 3.6 volts  
            BatteryBelow3f8Volt = 1076, //	Low Battery - Lock has batteries = 4x 1 V AAA - Approximately 3.8 volts  
            BatteryBelow4Volt = 1077, //	Low Battery - Lock has batteries = 4x 1 V AAA - Approximately 4.0 volts  
            BatteryBelow4f2Volt = 1078, //	Low Battery - Lock has batteries = 4x 1 V AAA - Approximately 4.2 volts  
            BatteryBelow4f4Volt = 1079, //	Low Battery - Lock has batteries = 4x 1 V AAA - Approximately 4.4 volts  
            BatteryBelow4f6Volt = 1080, //	Low Battery - Lock has batteries = 4x 1 V AAA - Approximately 4.6 volts  
            BatteryBelow4f8Volt = 1081, //	Low Battery - Lock has batteries = 4x 1 V AAA - Approximately 4.8 volts  
            ErrorInReceivedData = 1285, //	Error in received data, transmission failed  
            TrasmissionFailed = 1286, //	Transmission of key update failed  
            DormantModeToBLE = 2002, //	Dormant mode set  
            AdminModeToBLE = 2003, //	Admin mode set  
            NewParametersToBLE = 2004, //	New parameters set  
            // Lock-state events the AssaAbloy VingCard gateway (021) switches on. No file gives
            // their codes: they are numbered here in a block apart from every code above.
            CARD_ACCEPTED = 0x1000,
            GUEST_CARD_ACCEPTED = 0x1001,
            M_EMPLOYEE_CARD_ACCEPTED = 0x1002,
            M_CARD_ACCEPTED = 0x1003,
            M_GUEST_CARD_ACCEPTED = 0x1004,
            M_FIRST_GUEST_CARD_ACCEPTED = 0x1005,
            LOCK_IN = 0x1006,
            LOCK_OUT = 0x1007,
            M_LOCK_OUT = 0x1008,
            M_LOCK_IN = 0x1009,
            M_IN_LOCK_IN = 0x100A,
            LOCK_LATCH_OPEN = 0x100B,
            LOCK_LATCH_CLOSE = 0x100C,
            LOCK_GUEST_MODE_EXIT = 0x100D,
            LOCK_MAID_MODE_ENTER = 0x100E,
            LOCK_OPEN_DURING_MAID = 0x100F,
            LOCK_GUEST_MODE_ENTER = 0x1010,
        }

        /// <summary>
        /// Ids 1..6 carry the same names and numbers as the other lock class, plus BatteryLevel 7.
        /// The two enums are separate types, so one cannot be passed where the other is expected
        /// without a cast.
        /// </summary>
        public enum LockPropertyIdentification
        {
            DoorOpen = 1, //State of the door
            DoorOpenGuest = 2, //Number of Guest cards accepted and door opened
            DoorOpenStaff = 3, //Number of Staff cards accepted and door opened
            DoorOpenTooLong = 4, //Number of door open too long events
            LowBattery = 5, //State of lock battery
            LostCommunication = 6, //State of lock communication
            BatteryLevel = 7, //Actual value for battery level
            // Lock states the AssaAbloy VingCard gateway (021) writes; used by name in addresses.
            IsLocked = 8,
            IsGuestMode = 9,
            IsMaid = 10,
            IsEmployee = 11,
            IsLatchlocked = 12,
            BatteryStatus = 13,
            DoorDisconnected = 14,
        }

        /// <summary>
        /// DeviceID/PropertyID
        /// </summary>
        public static string DefaultAddressString(int DoorID, LockPropertyIdentification Property)
        {
            // The door id is a number and the property a name: door 12 with LowBattery gives
            // "12/LowBattery". For defined members these never equal an event address, which ends
            // in a number.
            return $"{DoorID}/{Property}";
        }

        /// <summary>
        /// DeviceID/EventID
        /// </summary>
        public static string EventAddressString(int DoorID, int EventID)
        {
            // Door 12 with event 912 gives "12/912".
            return $"{DoorID}/{EventID}";
        }
    }
}
