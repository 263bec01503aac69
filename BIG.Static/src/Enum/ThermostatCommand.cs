using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum ThermostatCommand
    {
        ON1 = 0,
        ON2 = 1,
        ON3 = 2,
        ON4 = 3
    }
}
