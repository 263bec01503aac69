/*
 * rfDevice is 0, so an unset ReadFrom means device, not cache.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("E21F93DD-AA5B-483F-8230-C61623B8608E")]
    public enum ReadFrom
    {
        rfCache = 1,
        rfDevice = 0
    }
}
