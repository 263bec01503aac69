/*
 * Lists the value kinds a high-level data item can take, each with a fixed integer code, and the
 * Guid attribute gives the enum a stable COM identity.
 */
namespace AlsaVio {
    /// <summary>
    /// HiLevelDataFormat
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("08E5A7D1-AC48-4B56-8F00-793DF0CFAE5A")]
    public enum HiLevelDataFormat : int {
        hldfBoolean = 0,
        hldfInteger = 1,
        hldfFloat = 2,
        hldfTime = 3,
        hldfDate = 4,
        hldfString = 5,
        hldfByteArray = 6,
        hldfChar = 7,
        hldfUnknown = 8,
        hldfDateTime = 9,
        hldfXML = 10,
    }
}
