/*
 * An unset result reads as orACK (0). orUnknown and orEnqueued are 1000 and 1001.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("6868E1F5-CB18-4222-B4BB-F6F0304CF751")]
    public enum OperationResult
    {
        orACK = 0,
        orEnqueued = 0x3e9,
        orNACK = 1,
        orUnknown = 0x3e8,
        orWaitingResponse = 10
    }
}
