/*
 * Connection states take 0 to 3 and Unknown is 99; gsConnected = 100 is a value apart from
 * Connected = 2.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum GatewayStatus
    {
        NotConnected,
        Connecting,
        Connected,
        NotRespondigToHello,
        Unknown = 99,
        // Names used by BIG.Database callers.
        gsConnected = 100,
        Disabled = 101
    }
}
