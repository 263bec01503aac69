/*
 * Enumerations exposed to COM with fixed GUIDs; members count up from zero unless given an
 * explicit value.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("C143F433-2D24-45D9-809C-790C8B3A4A98")]
    public enum TreeKind
    {
        tkUserLoggedTree,
        tkSupportTree,
        tkSupportTree2
    }

    [Guid("49E3C4C9-CC29-4FCA-BF11-9CF482FFD222")]
    public enum UpdateCase
    {
        ucUndefined,
        ucWrite,
        ucRead,
        ucResponse,
        ucUpdate,
        /// <summary>
        /// Set to 10, which leaves 5 through 9 unassigned after ucUpdate's implicit value of 4.
        /// </summary>
        ucVariableUpdate = 10
    }

    [Guid("45442FAF-896A-4C64-BC02-DF28472AC115")]
    public enum Version
    {
        vCommon,
        vBasic,
        vTop
    }
}
