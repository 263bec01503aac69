using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum AccessHistoryType
    {
        Access = 0,
        AccessEvent = 1,
        Alarm = 2,
        Presence = 3,
        PresenceEvent = 4
    }
}
