/*
 * Two card types as numeric codes: guest is 0, staff is 1.
 */
namespace Melveto.TalteTiaPlus
{
    public enum CISACardType
    {
        Guest = 0x00,

        Staff = 0x01
    }
}
