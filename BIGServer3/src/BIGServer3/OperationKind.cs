/*
 * Operation codes come in three blocks: 0-4, a gapless 10-34, and okUndefined at 1000.
 * default(OperationKind) is okWrite (0), not okUndefined.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("AA55B4AA-70FF-446C-A2C7-028793E452B4")]
    public enum OperationKind
    {
        okAdd = 10,
        okEndPeriodicalRead = 0x1d,
        okExecuteScenario = 2,
        okGetInfoFromGateway = 12,
        okLogin = 13,
        okLogout = 14,
        okPingDevice = 0x22,
        okRead = 1,
        okRefresh = 3,
        /// <summary>
        /// The okRequest* members 19-23 share names with the 0-4 block: Refresh 3→19, Write 0→20,
        /// Read 1→21, ExecuteScenario 2→22, StopExecuteScenario 4→23.
        /// </summary>
        okRequestExecuteScenario = 0x16,
        okRequestRead = 0x15,
        okRequestRefresh = 0x13,
        okRequestStopExecuteScenario = 0x17,
        okRequestWrite = 20,
        okResetAddressLog = 0x1f,
        okResetAddressReadInterval = 0x21,
        okScenarioStarted = 0x18,
        okScenarioStopped = 0x19,
        okSetAddressLog = 30,
        okSetAddressReadInterval = 0x20,
        okStartPeriodicalRead = 0x1c,
        okStopExecuteScenario = 4,
        okSynchronize = 11,
        okUndefined = 0x3e8,
        okWrite = 0,
        okWriteSetup = 15,
        okWriteSetup_AddressesReadLogRefresh = 0x1a,
        okWriteSetup_DeleteAllAddresses = 0x10,
        okWriteSetup_ReadLogSettingsRefresh = 0x1b,
        okWriteSetup_ReloadConfig = 0x12,
        okWriteSetup_ReloadSettings = 0x11
    }
}
