/*
 * Lists COM-visible device type codes numbered from 0 to 9, with -1 reserved for an unknown type.
 */
namespace BIG.Static.Enum
{
  [System.Runtime.InteropServices.ComVisible(true)]
  public enum ABB_DeviceType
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
