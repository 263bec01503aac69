/*
 * Device types run from LTS1 = 0 to PTCRY = 9, and dtUnknown = -1 lies below them, so the default
 * 0 means LTS1, not unknown.
 */
using System;

namespace BIG.Static.Enum
{ 
    public enum MiniMacDeviceType
    {
        dtUnknown = -1,
        LTS1 = 0,
        LTPU = 1,
        PTIU = 2,
        LTU = 3,
        PRTU = 4,
        LTMIFARE = 5,
        PRTMIFARE = 6,
        PTIMIFARE = 7,
        LTCRY = 8,
        PTCRY = 9
    }
}
