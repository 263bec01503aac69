/*
 * Result codes for licence key generation and upgrade handling, with 0 meaning no error. The
 * numbering skips 9 and 17 to 19, so casting those integers gives a value with no named member.
 */
namespace BIG.Static.Enum.License
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum KeyGeneratorException
    {
        NO_EXCEPTION = 0,
        INVALID_PARAMETER = 1,
        REGISTRATION_NOT_RECOGNIZED = 2,
        VERSION_NOT_RECOGNIZED = 3,
        LICENSE_NOT_RECOGNIZED = 4,
        MODULE_NOT_REC = 5,
        EXCEPTION_IN_EXCEPTION = 6,
        LICENSE_NOT_ENCRYPTED = 7,
        LICENSE_NOT_DECRYPTED = 8,
        KEY_NOT_GENERATED = 10,
        NATIVE_EXCEPTION = 11,
        SOFTWARE_UPGRADE_NOT_COMPATIBLE = 12,
        UPGRADE_EXCEPTION = 13,
        UPGRADE_NOT_ALLOWED = 14,
        UPGRADE_NOT_RELEATED_TO_LICENSE_NUMBER = 15,
        UPGRADE_ALREADY_EXISTS = 16,
        INVALID_WORKSTATION_ID_SERVER = 20,
        MISSMATCH_WORKSTATION_ID = 21,
    }

}
