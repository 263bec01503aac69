/*
 * Remove = 0 is the default, so an unset operation means Remove; Add = 1.
 */
using System;

namespace BIG.Static.Enum
{
    public enum FunctionOperation
    {
        Remove = 0,
        Add = 1
    }
}
