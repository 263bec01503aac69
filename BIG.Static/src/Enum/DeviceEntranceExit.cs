using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Undefined = 0 is the default for an unset value.
    /// </summary>
    [ComVisible(true)]
    public enum DeviceEntranceExit
    {
        Undefined = 0,
        Entrance = 1,
        Exit = 2,
        // Names used by BIG.Database callers.
        Nothing = 3,
        // Names used by the access manager and its PMS interfaces (027).
        Ingresso = Entrance,
        Uscita = Exit,
        None = Undefined,
        ParentDevice = Entrance,
        ChildDevice = Exit
    }
}
