using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum;
/// <summary>
/// None = 0 is the default, and Insert, Update and Delete follow implicitly as 1, 2 and 3.
/// </summary>
[ComVisible(true)]
public enum CustomInterfaceOperation
{
    None,
    Insert,
    Update,
    Delete
}
