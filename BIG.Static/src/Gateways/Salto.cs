namespace BIG.Static.Gateways
{
    /// <summary>
    /// Event codes, property ids and address strings for this lock gateway.
    /// </summary>
    public class Salto
    {
        public const string SALTO_LOCK_DESCRIPTION = "Salto Lock";
        public const string SALTO_GPF = "GPF";

        /// <summary>
        /// Values are event numbers matched against incoming codes. They are neither contiguous nor
        /// sorted: 115 sits among lower codes, and 1000 and 1001 lie above the rest. Changing a
        /// value changes which event matches.
        /// </summary>
        public enum DefaultEvents
        {
            DoorOpened_InsideHandle = 16, //Door opened, from inside handle
            DoorOpened_Key = 17, //Door opened with key
            DoorOpened_KeyKeypad = 18, //Door opened with key + keypad
            DoorOpened_MultipleGuestKey = 19, //Door opened with multiple Guest keys
            DoorOpened_UniqueOpening = 20, //Door opened with unique opening
            DoorOpened_Switch = 21, //Door opened with switch command
            DoorOpened_MechanicalKey = 22, //Door opened with mechanical key
            DoorOpened_PPD = 25, //Door opened with PPD cycle
            DoorOpened_Keypad = 26, //Door opened with keypad
            DoorOpened_SpareKey = 27, //Door opened with Spare key (PLATFORM PANIC)
            DoorOpened_Online = 28, //Door opened through online action
            DoorClosed_Key = 33, //Door closed with key
            DoorClosed_KeyKeypad = 34, //Door closed with key + keypad
            DoorClosed_Keypad = 35, //Door closed with keypad
            DoorClosed_Switch = 36, //Door closed with switch command
            LowBatteryLevel = 115, //Low battery level
            CommunicationLost_Reader = 47, //Communication lost with radio identification device
            CommunicationLost_Server = 79, //Communication lost with server
            CommunicationLost_Device = 1001, //Communication lost with the device
            CommunicationReestablished_Reader = 48, //Communication reestablished with radio identification device
            CommunicationReestablished_Server = 80, //Communication reestablished with server
            CommunicationReestablished_Device = 1000, //Communication reestablished with the device
            DoorLeftOpened_Start = 62, //Door left opened event starts
            DoorLeftOpened_End = 63, //Door left opened event ends
            // The names the Salto gateway (032) uses for the codes above.
            DoorOpenedInsideHandle = DoorOpened_InsideHandle,
            DoorOpenedKey = DoorOpened_Key,
            DoorOpenedKeyAndKeyboard = DoorOpened_KeyKeypad,
            DoorOpenedMultipleGuestKey = DoorOpened_MultipleGuestKey,
            DoorOpenedUniqueOpening = DoorOpened_UniqueOpening,
            DoorOpenedSwitch = DoorOpened_Switch,
            DoorOpenedMechanicalKey = DoorOpened_MechanicalKey,
            DoorOpenedPPD = DoorOpened_PPD,
            DoorOpenedKeyboard = DoorOpened_Keypad,
            DoorOpenedSpareCard = DoorOpened_SpareKey,
            DoorOpenedOnlineCommand = DoorOpened_Online,
            DoorClosedKey = DoorClosed_Key,
            DoorClosedKeyAndKeyboard = DoorClosed_KeyKeypad,
            DoorClosedKeyboard = DoorClosed_Keypad,
            DoorClosedSwitch = DoorClosed_Switch,
            DeviceOnline = CommunicationReestablished_Device,
            DeviceOffline = CommunicationLost_Device,
            StartOfOfficeMode = 49, //Start of office mode
            EndOfOfficeMode = 50, //End of office mode
            StartOfOfficeModeOnline = 65, //Start of office mode (online)
            EndOfOfficeModeOnline = 66, //End of office mode (online)
            Tampering = 61, //Alarm: tamper
            // No file gives these two codes: numbered after the device codes above.
            OpenUntilNextPassageByHUB = 1002,
            CancelOpenUntilNextPassageByHUB = 1003,
        }
        /// <summary>
        /// Members are written into addresses by name, so renaming one changes every address built
        /// from it.
        /// </summary>
        public enum LockPropertyIdentification
        {
            DoorOpen = 1, //State of the door
            DoorOpenGuest = 2, //Number of Guest cards accepted and door opened
            DoorOpenStaff = 3, //Number of Staff cards accepted and door opened
            DoorOpenTooLong = 4, //Number of door open too long events
            LowBattery = 5, //State of lock battery
            LostCommunication = 6, //State of lock communication
            // Lock states the Salto gateway (032) writes; used by name in addresses.
            UnlockActive = 7,
            KnownUser = 8,
            UnknownUser = 9,
            LockMode = 10,
            Online = 11,
            TamperingAlarm = 12,
        }

        /// <summary>
        /// DeviceAddress/PropertyID
        /// </summary>
        public static string DefaultAddressString(string DevicePhysicalAddress, LockPropertyIdentification Property)
        {
            // The property is written by enum name, not number: DoorOpen gives ".../DoorOpen", not
            // ".../1".
            return $"{DevicePhysicalAddress}/{Property}";
        }

        /// <summary>
        /// DeviceAddress/EventID
        /// </summary>
        public static string EventAddressString(string DevicePhysicalAddress, int EventID)
        {
            // The event id is written as a number: 17 gives ".../17".
            return $"{DevicePhysicalAddress}/{EventID}";
        }
        /// <summary>
        /// GPFx text follows the slash unchanged. A null GPFx leaves a trailing slash.
        /// </summary>
        public static string EventAddressString(string DevicePhysicalAddress, string GPFx)
        {
            return DevicePhysicalAddress + "/" + GPFx;
        }
    }
}
