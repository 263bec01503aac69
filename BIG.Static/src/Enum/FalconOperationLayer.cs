/*
 * Explicit values 0 to 5 name the layer an operation works on, and Undefined = 0 is the default.
 */
using System;

namespace BIG.Static.Enum
{
    public enum FalconOperationLayer
    {
        Undefined = 0,
        GroupData = 1,
        PropertyAccess = 2,
        FunctionProperty = 3,
        MemoryAccess = 4,
        NetworkManagement = 5
    }
}
