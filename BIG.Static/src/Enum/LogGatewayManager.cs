/*
 * Two enums log a gateway service: the event, numbered 0 to 5, and whether it succeeded.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum LogGatewayEventKind
    {
        ServiceStarted = 0,
        ServiceStopped = 1,
        ServiceRespondToHello = 2,
        ServiceNotRespondToHello = 3,
        ServiceConnectedToDevice = 4,
        ServiceNotConnectedToDevice = 5
    }

    [ComVisible(true)]
    public enum LogGatewaySuccessFailed
    {
        /// <summary>
        /// failed = 0 is the default, so an unset result reads as failed.
        /// </summary>
        failed = 0,
        success = 1
    }
}
