/*
 * InProgress = 0, the failures take 101 to 105, ValidCredentials = 200, and Undefined = 201
 * follows it.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum LoginResult
    {
        InProgress = 0,
        InvalidCredentials = 101,
        InvalidIpStrategy = 102,
        GenericError = 103,
        UserExpired = 104,
        UserNotYetValid = 105,
        ValidCredentials = 200,
        // Names used by BIG.Database callers.
        Undefined = 201
    }
}
