using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Result of AccessControl.GetCardExpirationState. Allowed = 0 is the default. The access
    /// managers read the same three states under other names (BetweenValidFromAndExpireDate /
    /// ENABLED, GreaterOfExpireDate / DEADLINE_EXPIRED, LowerOfValidFromDate / NOT_YET_VALID), kept
    /// here as aliases with the same values.
    /// </summary>
    [ComVisible(true)]
    public enum CardExpirationState
    {
        Allowed = 0,
        Expired = 1,
        NotYetAllowed = 2,

        BetweenValidFromAndExpireDate = Allowed,
        GreaterOfExpireDate = Expired,
        LowerOfValidFromDate = NotYetAllowed,
        ENABLED = Allowed,
        DEADLINE_EXPIRED = Expired,
        NOT_YET_VALID = NotYetAllowed
    }
}
