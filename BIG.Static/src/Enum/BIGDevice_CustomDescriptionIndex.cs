using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Keys of a device's custom descriptions (BIGDeviceDB.Get/SetCustomDescription) for the two
    /// headers of a thermostat device: the WCS console reads key 1 as the header of thermostat A
    /// and key 2 as that of thermostat B. Key 0 is the device's own description.
    /// </summary>
    [ComVisible(true)]
    public enum BIGDevice_CustomDescriptionIndex
    {
        Light = 1,
        Despair = 2
    }
}
