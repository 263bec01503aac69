// CISA: the wrapper of the CISA encoder library, written from its callers in BIGCISADeamon (no
// part holds it). Each call passes its arguments to the library as the library's C interface
// takes them (a CARD as a pointer to its C layout, copied in and back out as P/Invoke would);
// on this machine the library is the managed stand-in in stubs/CISA (assembly CSE).
using System;
using System.Runtime.InteropServices;
using CSE;

namespace CISADeamon
{
    public static unsafe class CISA
    {
        public static short CSEReadDateTime(out CSDATE Date, out CSTIME Time, out byte Seconds)
        {
            CSDATE date = new CSDATE();
            CSTIME time = new CSTIME();
            byte seconds = 0;
            short rc = CSELibrary.CSEReadDateTime((byte*)&date, (byte*)&time, &seconds);
            Date = date;
            Time = time;
            Seconds = seconds;
            return rc;
        }

        public static short CSECard2Buffer(ref CARD Card, byte* Rooms, byte* Rooms2, byte* Rooms3, byte* Rooms4, byte* Category, byte* Buffer)
        {
            IntPtr pCard = CardIn(Card);
            try
            {
                return CSELibrary.CSECard2Buffer(pCard, Rooms, Rooms2, Rooms3, Rooms4, Category, Buffer);
            }
            finally
            {
                Card = CardOut(pCard);
            }
        }

        public static short CSECopy2Buffer(byte* Rooms, byte* Buffer)
        {
            return CSELibrary.CSECopy2Buffer(Rooms, Buffer);
        }

        public static short CSEBuffer2Card(byte* Buffer, byte* Rooms, byte* Rooms2, byte* Rooms3, byte* Rooms4, byte* Category, ref CARD Card, byte* OpFlag)
        {
            IntPtr pCard = CardIn(Card);
            try
            {
                return CSELibrary.CSEBuffer2Card(Buffer, Rooms, Rooms2, Rooms3, Rooms4, Category, pCard, OpFlag);
            }
            finally
            {
                Card = CardOut(pCard);
            }
        }

        public static short CSEWaveModeEncode(byte* Buffer, byte* Serial, byte LineNumber, byte* Blocks)
        {
            return CSELibrary.CSEWaveModeEncode(Buffer, Serial, LineNumber, Blocks);
        }

        public static short CSEWaveModeDecode(byte* Blocks, byte* Serial, byte* Buffer)
        {
            return CSELibrary.CSEWaveModeDecode(Blocks, Serial, Buffer);
        }

        public static short CSELoadErrNo()
        {
            return CSELibrary.CSELoadErrNo();
        }

        private static IntPtr CardIn(CARD Card)
        {
            IntPtr pCard = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CARD)));
            Marshal.StructureToPtr(Card, pCard, false);
            return pCard;
        }

        private static CARD CardOut(IntPtr pCard)
        {
            try
            {
                return (CARD)Marshal.PtrToStructure(pCard, typeof(CARD));
            }
            finally
            {
                Marshal.FreeHGlobal(pCard);
            }
        }
    }
}
