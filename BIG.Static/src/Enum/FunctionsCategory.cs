/*
 * Function categories are numbered 0 to 5, and None = 0 is what an unset field holds.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum FunctionsCategory
    {
        None = 0,
        MenuButtonVisibility = 1,
        ShowSetup = 2,
        EnableEditingExport = 3,
        ShowReport = 4,
        AccessControl = 5
    }
}
