using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum AccessResultType
    {
        ACCESS_NOT_FOUND = 0,
        ACCESS_NOT_VALID = 1,
        ACCESS_OBJECT_DENIED = 2,
        ACCESS_OBJECT_IN_STANDBY = 3,
        ACCESS_OBJECT_NOT_FOUND = 4,
        ACCESS_OBJECT_REQUIRED = 5,
        ACCESS_VERIFY_KO = 6,
        Entrance_Fullset = 7,
        Entrance_Open = 8,
        OpenedWithHID = 9,
        Presence_Start = 10
    }
}
