/*
 * Certificates = 0 is the default; UsernamePassword = 1 is the other choice.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum LutronAuthenticationKind
    {
        Certificates,
        UsernamePassword
    }
}
