/*
 * Two enums describe a GSM modem: its device state and the format of an incoming message.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum GSM_DeviceState
    {
        SimUnready = 0,
        ModemNotRegistered = 1,
        NoOperator = 2,
        NoSignal = 3,
        Ready = 4,
        IncomingCall = 5,
        OutgoingCall = 6,
        IncomingSMS = 7,
        OutgoingSMS = 8,
        /// <summary>
        /// Unknown = 99 stays apart from the states 0 to 8.
        /// </summary>
        Unknown = 99
    }

    [ComVisible(true)]
    public enum GSM_IncomingMessageType
    {
        /// <summary>
        /// Message types start at 1, so 0 is no member, and Unknown is 99.
        /// </summary>
        PDU = 1,
        LongPDU = 2,
        Unknown = 99
    }
}
