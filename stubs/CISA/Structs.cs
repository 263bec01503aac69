// Stand-in for the CISA encoder library: the C structures its functions take, as the library's
// header lays them out (sequential, natural alignment). A CARD reaches the library as a pointer
// to this layout.
using System.Runtime.InteropServices;

namespace CSE
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CSDATE
    {
        public byte year;   // 1988 + year
        public byte month;  // 1-12
        public byte day;    // 1-31
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CSTIME
    {
        public byte hours;
        public byte minutes;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIMESHIFT
    {
        public byte start1;  // quarters of an hour from 00:00
        public byte end1;
        public byte start2;
        public byte end2;
        public byte days;    // one bit a weekday
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ACCESSTIME
    {
        public CSDATE dateStart;
        public CSDATE dateEnd;
        public CSTIME timeStart;
        public CSTIME timeEnd;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.Struct)]
        public TIMESHIFT[] timeshift;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ACCESSTARGET
    {
        public ushort idLock;
        public byte bed;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CARDINFO
    {
        public ushort status;
        public ushort ncard;
        public byte ncopy;
        public byte icopy;
        public byte fCancelled;
        public ushort ncardOp;
        public byte fPMS;
        public CSDATE dateStartValid;
        public CSTIME timeStartValid;
        public CSDATE dateEndValid;
        public CSTIME timeEndValid;
        public ushort nCardToDo;
        public byte fSuspended;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct OPERATORINFO
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] passwd;
        public byte hierlev;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CARD
    {
        public byte cardtype;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] accessid;
        public CARDINFO cardinfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5, ArraySubType = UnmanagedType.Struct)]
        public ACCESSTARGET[] accesstarget;
        public ACCESSTIME accesstime;
        public byte fOvrPrivacy;
        public byte fOffice;
        public OPERATORINFO operatorinfo;
        public ushort lockoutmap;
        public uint credits;
        public byte fCardHistory;
        public ushort nhoursvalid;
    }
}
