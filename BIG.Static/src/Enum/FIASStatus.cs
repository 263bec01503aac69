using System;

namespace BIG.Static.Enum
{
    /// <summary>
    /// NotConnected = 0 is the default, and all other values are explicit.
    /// </summary>
    public enum FIASStatus
    {
        NotConnected = 0,
        Connected = 1,
        Waiting_LS = 2,
        Received_LS = 3,
        Waiting_LE = 4,
        Waiting_LA = 5,
        Synchronized = 6,
        Waiting_IfcLA = 7,
        // Names used by the FIAS client and interface (027).
        NONE = NotConnected,
        CONNECTED = Connected,
        LINK_START = Waiting_LS,
        LD_ACTIVE = Received_LS,
        LA_REQUEST = Waiting_LA,
        LA_ACTIVE = Synchronized,
        CLOSING = 8,
        // Names used by the access manager and its PMS interfaces (027).
        Closed = NotConnected,
        LinkConnecting = Connected,
        InitializingLink = Received_LS,
        LinkContinue = Synchronized,
        LinkAccepting = Waiting_LA,
        LinkRequesting = Waiting_LS,
        LinkEnding = CLOSING
    }
}
