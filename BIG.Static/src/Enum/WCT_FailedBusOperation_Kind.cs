using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// KIND of the FAILED_BUS_OPERATION rows queued by the WCS console: transponder authorizations
    /// written as one long value to a GUEST_DATA address. The core manager (026) sends these rows
    /// as access-control operations, so the value is FailedBusOperation_Kind.AccessControl (1).
    /// </summary>
    [ComVisible(true)]
    public enum WCT_FailedBusOperation_Kind
    {
        LongAddressWrite = (int)FailedBusOperation_Kind.AccessControl
    }
}
