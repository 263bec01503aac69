/*
 * Number codes for MAC card types, download errors, error codes, firmware releases, responses,
 * time slot groups and versions. These are plain enums with no behaviour. Callers store and
 * compare the numbers, so a member's value, not its name or position, is what must stay put.
 * Several types reuse a name with a different number, such as Customer, Service and NoResponse, so
 * converting between them needs a mapping, not a cast.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Values are explicit and not in numeric order: Customer is 0xCE (206), Service is 0xF0 (240),
    /// Master_UnconditionalOpen is 0xCF (207), and Master_DisableTimeSlots is 46 amid the teens.
    /// Check every existing value before adding one, because a duplicate value compiles without any
    /// warning. Unknown = 0 is the default.
    /// </summary>
    [ComVisible(true)]
    public enum MAC_CardType
    {
        Unknown = 0,
        Customer = 0xCE,
        Service = 0xF0,
        Master_UnconditionalOpen = 0xCF,
        /// <summary>
        /// Among the Master_ values below 67, the numbers 26 to 31, 35 to 41, 45, 47 and 58 to 63
        /// are free, as are 67 to 205 and 208 to 239.
        /// </summary>
        Master_WhiteListAdd = 1,
        Master_WhiteListDelete = 2,
        Master_WhiteListReset = 3,
        Master_BlackListAdd = 4,
        Master_BlackListDelete = 5,
        Master_BlackListReset = 6,
        Master_AccessStrategyWhiteList = 7,
        Master_AccessStrategyBlackList = 8,
        Master_AccessStrategyCentralized = 9,
        Master_NotificationMethodSpontaneousEmission = 10,
        Master_NotificationMethodPolling = 11,
        Master_PlantCodeAdd = 12,
        Master_PlantCodeDelete = 13,
        Master_PlantCodeReset = 14,
        Master_EnableTimeSlots = 15,
        Master_DisableTimeSlots = 46,
        Master_PriceProfileAdd = 16,
        Master_PriceProfileDelete = 17,
        Master_PriceProfileReset = 18,
        Master_EnablePOS = 19,
        Master_DisablePOS = 20,
        Master_EnablePBI = 21,
        Master_DisablePBI = 22,
        Master_AccessStrategyNoTag = 23,
        Master_DeviceReset = 24,
        Master_ReportRoomClening = 25,
        Master_ReportReceptionMessage = 42,
        Master_ReportMiniBarLed = 43,
        Master_TimeSlotsReset = 44,
        Master_EnableMAC = 32,
        Master_DisableMAC = 33,
        Master_TurnOffRedLed = 34,
        Master_AssociateRelayAToCustomerGroup = 48,
        Master_AssociateRelayAToServiceGroup = 49,
        Master_AssociateRelayBToCustomerGroup = 50,
        Master_AssociateRelayBToServiceGroup = 51,
        Master_DeleteRelayAAssociation = 52,
        Master_DeleteRelayBAssociation = 53,
        Master_RoomClean = 54,
        Master_MiniBarEmpty = 55,
        Master_MiniBarFull = 56,
        Master_MaintenanceRequest = 57,
        Master_MaintenanceRequestUndo = 64,
        Master_RoomNotUsable = 65,
        Master_RoomUsable = 66,
        // Names used by BIG.Database callers.
        CATERING_14 = 241,
        CATERING_15 = 242,
        CATERING_ALL_1_5 = 243,
        CATERING_16 = 244,
        CATERING_17 = 245,
        CATERING_18 = 246,
        CATERING_19 = 247,
        CATERING_20 = 248,
        CATERING_21 = 249,
        CATERING_22 = 250,
        CATERING_23 = 251,
        CATERING_ALL_1_10 = 252,
        CATERING_ALL_1_20 = 253,
        CATERING_ALL_1_30 = 254,
        CATERING_32 = 255,
        /// <summary>
        /// From CATERING_33 = 256 on, values no longer fit in one byte. An unchecked cast to byte
        /// keeps only the low eight bits, so 256 becomes 0 (Unknown) and 257 becomes 1
        /// (Master_WhiteListAdd).
        /// </summary>
        CATERING_33 = 256,
        CATERING_34 = 257,
        CATERING_48 = 258,
        CATERING_49 = 259,
        CATERING_50 = 260,
        CATERING_51 = 261,
        CATERING_52 = 262,
        CATERING_53 = 263,
        CATERING_54 = 264,
        CATERING_55 = 265,
        CATERING_56 = 266,
        CATERING_57 = 267,
        CATERING_64 = 268,
        CATERING_65 = 269,
        CATERING_66 = 270,
        COURIER = 271,
        TECHNICAL = 272,
        ROOM = 273,
        /// <summary>
        /// SERVICE is an alias of Service (240), not a new code, and ToString on 240 may return
        /// either name.
        /// </summary>
        SERVICE = Service,
        CATERING = 274,
        /// <summary>
        /// CATERING_1 through CATERING_13 take 275 to 287 at the end of the block, so the suffix is
        /// neither the value nor the order. CATERING_14 is 241, and CATERING_ALL_1_5 sits at 243,
        /// between CATERING_15 and CATERING_16.
        /// </summary>
        CATERING_1 = 275,
        CATERING_2 = 276,
        CATERING_3 = 277,
        CATERING_4 = 278,
        CATERING_5 = 279,
        CATERING_6 = 280,
        CATERING_7 = 281,
        CATERING_8 = 282,
        CATERING_9 = 283,
        CATERING_10 = 284,
        CATERING_11 = 285,
        CATERING_12 = 286,
        CATERING_13 = 287
    }
    /// <summary>
    /// Codes are explicit and contiguous from 0 to 27, and NoError = 0 is the default.
    /// </summary>
    [ComVisible(true)]
    public enum MAC_DownloadError
    {
        NoError = 0,
        WriteEnableError = 1,
        WriteEnableACKError = 2,
        WriteEnableTimeSlotsError = 3,
        WriteAccessStrategyError = 4,
        WriteNotificationMethodError = 5,
        WriteDateTimeError = 6,
        WriteDeleteAllKeysFromWhiteListError = 7,
        WriteAddKeysToWhiteListError = 8,
        WriteDeleteKeysFromWhiteListError = 9,
        WriteDeleteAllKeysFromBlackListError = 10,
        WriteAddKeysToBlackListError = 11,
        WriteDeleteKeysFromBlackListError = 12,
        WriteDeleteAllPlantCodesError = 13,
        WriteAddPlantCodesError = 14,
        WriteDeletePlantCodesError = 15,
        WriteDeleteAllGroupsTimeSlotsRelations = 16,
        WriteDeleteAllTimeSlots = 17,
        WriteDeleteGroupTimeStripRelation = 18,
        WriteAddAllTimeSlots = 19,
        WriteAddAllGroupsTimeSlotsRelations = 20,
        WriteAddGroupTimeStripRelation = 21,
        WriteEnablePBIError = 22,
        WriteEnablePOSError = 23,
        WritePriceTableError = 24,
        ClearErrorRegister = 25,
        WriteEncryptionKey1 = 26,
        WriteEncryptionKey2 = 27
    }

    /// <summary>
    /// Codes are not in numeric order: 255 and 254 come before 13 and 246. NoError = 0 is the
    /// default.
    /// </summary>
    [ComVisible(true)]
    public enum MAC_ErrorCode
    {
        NoError = 0,
        ACKNotReceivedInSpontaneousEmissionMode = 1,
        TransitListFull = 2,
        TransitList75PercentFull = 3,
        ACKNotReceivedInCentralizedMode = 4,
        TooLateStatusForPollingHandling = 255,
        TooLateTransitForPollingHandling = 254,
        DelayedUpdateFailed = 13,
        GenericError = 246
    }

    /// <summary>
    /// MAC_Unknown = 0 is the default release.
    /// </summary>
    [ComVisible(true)]
    public enum MAC_Release
    {
        MAC_Unknown = 0,
        MAC1 = 1,
        MAC2_All = 2,
        MAC2_PBI = 3,
        MAC2_NoPOS = 4,
        MAC2_POS = 5,
        // Names used by BIG.Database callers.
        UNKNOWN = 6,
        NoFirmware = 7,
        ReleaseDevice = 8,
        ReleaseDoor = 9,
        ReleaseWinLocker = 10,
        ReleasePOS = 11
    }

    /// <summary>
    /// NoResponse = 0 is the default, and the codes run contiguously up to 9.
    /// </summary>
    [ComVisible(true)]
    public enum MAC_Response
    {
        NoResponse = 0,
        ACK = 1,
        NACK = 2,
        ElaborateResponseException = 3,
        ReadFirmwareResponse = 4,
        ReadDeviceStatusResponse = 5,
        ReadCardResponse = 6,
        ReadTransitResponse = 7,
        ReadPBIStatusResponse = 8,
        ReadErrorFaultReg = 9,
        // Names used by the access manager and its PMS interfaces (027).
        mrREADING_CONTROLLER_INFORMATION = ReadTransitResponse,
        mrREADING_CONTROLLER_STATUS = ReadDeviceStatusResponse,
        mrREADING_PBI_STATUS = ReadPBIStatusResponse,
        mac_RD_Acc_Data_Sent = ReadTransitResponse
    }

    /// <summary>
    /// Only NoResponse = 0 matches MAC_Response; 1 here is ReadDataError rather than ACK, so a cast
    /// between the two changes meaning. This enum carries no ComVisible attribute, so its COM
    /// visibility follows the assembly default.
    /// </summary>
    public enum MAC_Response_Kind
    {
        NoResponse = 0,
        ReadDataError = 1,
        NoTag = 2,
        CommandOK = 3,
        CommandError = 4
    }

    /// <summary>
    /// Customer and Service are 0 and 1 here but 0xCE and 0xF0 in MAC_CardType, so a group kind
    /// can't be taken from a card type by casting.
    /// </summary>
    [ComVisible(true)]
    public enum MAC_TimeSlotsGroupsKind
    {
        Customer = 0,
        Service = 1
    }

    /// <summary>
    /// Release = 0 is the default.
    /// </summary>
    [ComVisible(true)]
    public enum MAC_Version
    {
        Release = 0,
        Debug = 1,
        Validating = 2
    }
}
