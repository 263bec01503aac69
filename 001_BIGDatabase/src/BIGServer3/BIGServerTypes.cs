using System.Runtime.InteropServices;

namespace BIGServer3
{
    /// <summary>
    /// Fixed GUID and values make up the COM contract. The first four start at 0; prAsDefined is
    /// 254 and prDefault is 255, so new members need values that do not clash with these.
    /// </summary>
    [Guid("3BF8037D-0834-4657-BC86-FDA830B52486")]
    public enum Priority
    {
        prSystem,
        prHigh,
        prAlarm,
        prLow,
        prDefault = 255,
        prAsDefined = 254,
    }

    /// <summary>
    /// Chooses whether a read goes to the device or is served from cache.
    /// </summary>
    [Guid("E21F93DD-AA5B-483F-8230-C61623B8608E")]
    public enum ReadFrom
    {
        rfDevice,
        rfCache,
    }

    /// <summary>
    /// Tells a plain write apart from a write that answers a read.
    /// </summary>
    [Guid("0E297EC6-4AEA-4300-858D-8C7C4763E620")]
    public enum WriteCase
    {
        wcWrite,
        wcReadResponse,
    }
}
