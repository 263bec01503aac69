using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum BIGLogicConditionKind
    {
        AND = 0,
        blcSIMPLE = 1,
        byExpression = 2,
        Normal = 3,
        OR = 4,
        Simple = 5,
        Standard = 6
    }
}
