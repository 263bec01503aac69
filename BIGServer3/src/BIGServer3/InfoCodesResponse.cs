/*
 * Response codes fall in three bands: 1000-1003 (0x3e8-0x3eb), 2000 (0x7d0) and 3000-3001
 * (0xbb8-0xbb9). None of them overlaps the 5000s request codes or the 20000s gateway codes.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("D4C0F63B-FD56-43C7-9EA5-861DD954D3EE")]
    public enum InfoCodesResponse
    {
        INFOCODE_CALLING_RECURSIVE_SCENARIO = 0x3ea,
        INFOCODE_GATEWAY_DEVICE_CONNECTION_BROKEN = 0xbb8,
        INFOCODE_GATEWAY_DEVICE_CONNECTION_OK = 0xbb9,
        INFOCODE_INFOCODE_NOT_SUPPORTED = 0x3e9,
        INFOCODE_MASTERGATEWAY_NOT_CONNECTED = 0x7d0,
        INFOCODE_OPERATION_NOT_SUPPORTED = 0x3e8,
        INFOCODE_SCENARIO_NOT_ASSIGNED = 0x3eb
    }
}
