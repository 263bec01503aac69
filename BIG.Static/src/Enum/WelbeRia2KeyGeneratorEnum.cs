using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{

    /// <summary>
    /// Members are COM-visible and carry explicit int values that clients see as raw numbers; never
    /// renumber them.
    /// </summary>
    [ComVisible(true)]
    public enum WelbeRia2KeyGeneratorException : int
    {
        NO_EXCEPTION = 0,
        INVALID_PARAMETER = 1,
        REGISTRATION_NOT_REC = 2,
        VERSION_NOT_REC = 3,
        LICENSE_NOT_REC = 4,
        MODULE_NOT_REC = 5,
        EXCEPTION_IN_EXCEPTION = 6,
        LICENSE_NOT_ENCRYPTED = 7,
        LICENSE_NOT_DECRYPTED = 8,
        /// <summary>
        /// The numbering skips 9.
        /// </summary>
        KEY_NOT_GENERATED = 10,
        NATIVE_EXCEPTION = 11,
    }

    [ComVisible(true)]
    public enum WelbeRia2ModuleType : int
    {
        /// <summary>
        /// This is 0, so default(WelbeRia2ModuleType) is RemoveModules.
        /// </summary>
        RemoveModules = 0,
        HospitalCall = 1,
        Hotel = 2,
        Fidelio = 3,
        Sip = 4,
        SimonVoss = 5,
        Saflock = 6,
        Salto = 7,
        EmegencyLamp = 8,
        Gsm = 9,
        Intesis = 10,
        Bluewave = 11,
        AddedGateway = 12,
        PlateRecognization = 13,
        Lora = 14,
        Ads = 15,
        Dahua = 16,
        Network = 17,
        Knx = 18,
        Modbus = 19,
        Mbus = 20,
        Sercurity=21,
        Lutron = 22,
    }

    [ComVisible(true)]
    public enum WelbeRia2RegistrationType : int
    {
        Trial = 0,
        Full = 1,
        Full365 = 2,
    }

    [ComVisible(true)]
    public enum WelbeRia2Version : int
    {
        /// <summary>
        /// Unknown is -1, so default(WelbeRia2Version) is Trial, not Unknown.
        /// </summary>
        Unknown = -1,
        Trial = 0,
        Free = 1,
        Mini = 2,
        Access = 3,
        Basic = 4,
        Standard = 5,
        Professional = 6,
        Enterprise = 7,
        Special = 8,
    }


    /// <summary>
    /// Same names as WelbeRia2Version but different numbers (Basic is 3 here and 4 there), and
    /// Access is absent. Convert between the two by name, never by int cast.
    /// </summary>
    [ComVisible(true)]
    public enum WelbeRia2Version2018 : int
    {
        Unknown = -1,
        Trial = 0,
        Free = 1,
        Mini = 2,
        Basic = 3,
        Standard = 4,
        Professional = 5,
        Enterprise = 6,
        Custom = 7,
        // Names used by BIG.Database callers.
        Small = 8,
        Medium = 9,
        Large = 10,
        Medium100 = 11,
        Medium200 = 12,
        Large200 = 13
    }

    [ComVisible(true)]
    public enum WelbeRia2VersionType : int
    {
        Unknown = -1,
        Trial = 0,
        Access = 1,
        Hotel = 2,
        Bems = 3,
        Building = 4,
        // Names used by BIG.Database callers.
        Freeware = 5,
        Custom = 6,
        Relay = 7,
        Nemo = 8,
        Gold = 9,
        Platinum = 10
    }
}
