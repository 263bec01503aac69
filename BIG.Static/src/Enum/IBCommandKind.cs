using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum IBCommandKind
    {
        Address = 0,
        AddressOnly = 1,
        Scenario = 2,
        StartScenario = 3
    }
}
