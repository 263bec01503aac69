using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// OBJECT_KIND of the logic objects in USERS_OBJECTS / USERGROUPS_OBJECTS. The permission code
    /// writes these rows with the PermissionObjectKind number, so the values are those of
    /// PermissionObjectKind.Schedulation (6) and PermissionObjectKind.WeeklyPlanning (7).
    /// </summary>
    [ComVisible(true)]
    public enum LogicObjectKind
    {
        Schedule = 6,
        Planning = 7
    }
}
