 using System;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Melveto = 0 is the default, so an unset kind means Melveto.
    /// </summary>
    public enum MifareCardProgrammerKind
    {
        Melveto = 0,
        ABB = 1,
        MyTo = 2,
        CISA = 3
    }
}
