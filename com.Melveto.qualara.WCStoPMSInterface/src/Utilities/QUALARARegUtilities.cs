/*
 * Reads a single registry value as text. The caller gives the hive as a string matching one of the
 * constants, a subkey path and a value name. A missing subkey, a missing value or any exception
 * gives an empty string, and the exception is logged at Error level. The opened subkey is closed
 * in finally.
 */
using System;
using Microsoft.Win32;

namespace com.Melveto.qualara.WCStoPMSInterface.Utilities
{
    static class QUALARARegUtilities
    {
        #region Internal delle variabili
        internal const String REGISTRY_HKEY_CLASSES_ROOT_STR = "HKEY_CLASSES_ROOT";
        internal const String REGISTRY_HKEY_CURRENT_USER_STR = "HKEY_CURRENT_USER";
        internal const String REGISTRY_HKEY_LOCAL_MACHINE_STR = "HKEY_LOCAL_MACHINE";
        internal const String REGISTRY_HKEY_USERS_STR = "HKEY_USERS";
        internal const String REGISTRY_HKEY_CURRENT_CONFIG_STR = "HKEY_CURRENT_CONFIG";
        #endregion

        #region Internal dei metodi
        internal static String GetKeyFromReg(String rootKey, String subKey, String name)
        {
            RegistryKey rk2 = null;
            RegistryKey rk = null;
            String esito = String.Empty;

            try
            {
                // A null or unrecognised root name falls through to default, so LocalMachine is
                // used.
                switch (rootKey)
                {
                    case REGISTRY_HKEY_CLASSES_ROOT_STR:
                        rk = Registry.ClassesRoot;
                        break;
                    case REGISTRY_HKEY_CURRENT_USER_STR:
                        rk = Registry.CurrentUser;
                        break;
                    case REGISTRY_HKEY_USERS_STR:
                        rk = Registry.Users;
                        break;
                    case REGISTRY_HKEY_CURRENT_CONFIG_STR:
                        rk = Registry.CurrentConfig;
                        break;
                    case REGISTRY_HKEY_LOCAL_MACHINE_STR:
                    default:
                        rk = Registry.LocalMachine;
                        break;
                }
                rk2 = rk;
                // The key is opened read-only, since it is only read.
                rk2 = rk2.OpenSubKey(subKey, false);

                // OpenSubKey returns null when the path does not exist, and the result then stays
                // String.Empty.
                if (rk2 != null)
                {
                    Object auxValue = rk2.GetValue(name);
                    if (auxValue != null)
                    {
                        // The value is turned into text with ToString. For example, a REG_DWORD of
                        // 5 becomes "5".
                        esito = auxValue.ToString();
                    }
                }
            }
            catch (Exception e)
            {
                // Root, subkey and name are joined with no separator.
                CEventLogger.Instance.Error("Error when attempted to recover the key: " + rootKey + subKey + name + "; " + e.Message);
            }
            finally
            {
                // The null check skips the close when the subkey was not found.
                if (rk2 != null)
                {
                    rk2.Close();
                }
            }
            return esito;
        }

        #endregion
    }
}
