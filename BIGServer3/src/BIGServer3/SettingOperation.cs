/*
 * soAddUpdate is 0, so an unset SettingOperation means add or update.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("CAE05DA6-914A-4FAC-BEE8-B1AEE24B4DE9")]
    public enum SettingOperation
    {
        soAddUpdate = 0,
        soDelete = 1
    }
}
