using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database). Values from the code: the console
    /// creates its areas (ConfigurationUtilities.NewArea...) without setting a kind and lists them as
    /// Real, so Real is the default 0; BIGQuery.GenerateGroupOfEnvironmentFromEtsArea makes the groups
    /// of environments, which it looks for as Group, as DataProcess areas, so both are 1.
    /// </summary>
    [ComVisible(true)]
    public enum AreaKind
    {
        Real = 0,
        DataProcess = 1,
        Group = 1
    }
}
