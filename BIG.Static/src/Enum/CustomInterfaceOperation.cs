/*
 * The first four operations take implicit values 0 to 3 and the rest explicit numbers up to 13;
 * INSERT and UPDATE share the values of Insert and Update.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum;
[ComVisible(true)]
public enum CustomInterfaceOperation
{
    None,
    Insert,
    Update,
    Delete,
    // Names used by BIG.Database callers.
    Create = 4,
    Copy = 5,
    Save = 6,
    NoActions = 7,
    Modify = 8,
    Erase = 9,
    /// <summary>
    /// Because these share a value with Insert and Update, ToString or parsing may give either
    /// name.
    /// </summary>
    INSERT = Insert,
    NO_OP = 10,
    UPDATE = Update,
    LOGIC_DELETE = 11,
    New = 12,
    Modified = 13
}
