using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Options of a CISA card, kept as their digits in the card's CISAOptions text (added for the
    /// PMS interface, 016); one digit each, in the order the CISA card data writes the flags.
    /// </summary>
    [ComVisible(true)]
    public enum CISAOption
    {
        privacy = 1,
        office = 2,
        history = 3,
        // Names used by the WCS console (037), new values after the last one.
        EnableHotelService = 10,
        GetRightsOverNoOfUnlockings = 11,
        IssueOfLightingTropCommands = 12
    }
}
