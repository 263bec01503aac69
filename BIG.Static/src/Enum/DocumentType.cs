/*
 * Document kinds are numbered from 1, so the default 0 matches no member.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum DocumentType
    {
        IdentityCard = 1,
        DrivingLicence = 2,
        Passport = 3,
        Other = 4
    }
}
