/*
 * Serial port settings for an M-Bus link: the DTR and RTS line options and the parity.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum MBus_ComDTROption
    {
        Reset = 0,
        Set = 1,
        Handshake = 2
    }

    [ComVisible(true)]
    public enum MBus_ComParity
    {
        No = 0,
        Even = 1,
        Odd = 2
    }

    [ComVisible(true)]
    public enum MBus_ComRTSOption
    {
        /// <summary>
        /// RTS adds Toggle = 3 to the three options it shares with DTR.
        /// </summary>
        Reset = 0,
        Set = 1,
        Handshake = 2,
        Toggle = 3
    }
}
