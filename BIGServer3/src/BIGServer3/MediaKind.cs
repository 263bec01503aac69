/*
 * Selects which media IUser's media calls use. default(MediaKind) is 0, which is mkEMail, not
 * mkUnknown (101).
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("42AB2A5C-29C2-4172-858F-53D32217746D")]
    public enum MediaKind
    {
        mkAll = 100,
        mkCamera = 2,
        mkEMail = 0,
        mkPhone = 1,
        mkUnknown = 0x65
    }
}
