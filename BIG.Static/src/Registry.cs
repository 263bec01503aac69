/*
 * Holds the registry key paths and value names the program uses, plus helpers that read, write,
 * test and delete values under the LocalMachine hive. Every helper resolves its hive through
 * GetRootReg, opens the key path relative to it, and turns exceptions into a fallback result
 * instead of throwing. GetKeyFromReg is the central reader: it can create a missing key or value
 * from the caller's default, so a first read on a fresh machine both returns and stores that
 * default. The int, bool and decrypted readers all build on it, and WriteKeyIntoReg is the
 * matching writer.
 */
using Microsoft.Win32;
using System;

namespace BIG.Static
{
    /// <summary>
    /// Contains all the correct path and name for registry items for WelbeRia2
    /// </summary>
    public static class Registry
    {
        //root
        public const string REGKEY_ROOT = "HKEY_LOCAL_MACHINE";
        //reg key field value
        public const string REGKEY_WELBERIA2 = @"SOFTWARE\BIG\WelbeRia2";
        /// <summary>
        /// Key paths carry no hive prefix because they are opened relative to the hive returned by
        /// GetRootReg; REGKEY_ROOT is the only constant that names a hive.
        /// </summary>
        public const string REGKEY_MINIMAC = @"SOFTWARE\ABB\ACC";
        public const string REGKEY_WELBERIA2_BIGMS = @"SOFTWARE\BIG\WelbeRia2\BIGMS";
        public const string REGKEY_BIG = @"SOFTWARE\BIG";
        /// <summary>
        /// WOW6432Node is where 64-bit Windows keeps the 32-bit registry view, so this path reaches
        /// the tree under REGKEY_BIG as 32-bit programs see it.
        /// </summary>
        public const string REGKEY_BIG_X86 = @"SOFTWARE\WOW6432Node\BIG";
        public const string REGKEY_WELBERIA2_BIGSAXOSGATEWAYS = @"SOFTWARE\BIG\WelbeRia2\BIGSaxosGateways";
        /// <summary>
        /// Parent of every gateway key below; the gateway constants are built by concatenation on
        /// it, so each one is a subkey of this path.
        /// </summary>
        public const string REGKEY_WELBERIA2_BIGGATEWAYS = @"SOFTWARE\BIG\WelbeRia2\BIGGateways";
        /// <summary>
        /// Gateway keys are built on REGKEY_WELBERIA2_BIGGATEWAYS, so changing that path moves
        /// every gateway key with it.
        /// </summary>
        public const string REGKEY_WELBERIA2_BIGFALCONGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\FalconGateway";
        public const string REGKEY_WELBERIA2_BIGMASTERGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\MasterGateway";
        public const string REGKEY_WELBERIA2_BIGCALRAVIAMYHOMEGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\calraViaMyHomegateway";
        public const string REGKEY_WELBERIA2_SELVIREL = REGKEY_WELBERIA2_BIGGATEWAYS + @"\SelviRel";
        public const string REGKEY_WELBERIA2_VIMARWCPASSAABLOYVINGCARDGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\MelvetoWCPAssaAbloyVingCardGateway";
        public const string REGKEY_WELBERIA2_VIMARWCPSALTOGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\MelvetoWCPSaltoGateway";
        public const string REGKEY_WELBERIA2_VIMARWCPSALTOISGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\SaltoISGateway";
        public const string REGKEY_WELBERIA2_RFID5577CARDPROGRAMMERGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\5577CardProgrammerGateway";
        public const string REGKEY_WELBERIA2_GSMGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\GSMGateway";
        public const string REGKEY_WELBERIA2_INNOEDGEGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\InnoEdgeGateway";
        public const string REGKEY_WELBERIA2_WIEGANDGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\WiegandGateway";
        public const string REGKEY_WELBERIA2_BIGCRESTRONGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\CrestronGateway";
        public const string REGKEY_WELBERIA2_721SMOKEYPADGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\721SMOKeyPadGateway";
        public const string REGKEY_WELBERIA2_BIGMODBUSGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\ModbusGateway";
        public const string REGKEY_WELBERIA2_BIGSIPCLIENTSGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\SIPClientsGateway";
        public const string REGKEY_WELBERIA2_BIGCLINOSGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\ClinosGateway";
        public const string REGKEY_WELBERIA2_BIGMBUSGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\MBusGateway";
        public const string REGKEY_WELBERIA2_BIGBLUEWAVEGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\BlueWaveGateway";
        public const string REGKEY_WELBERIA2_DORMAKABASAFLOKSYSTEM6000GATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\DormaKabaSaflokSystem6000Gateway";
        public const string REGKEY_WELBERIA2_RTULOGGERGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\RTULoggerGateway";
        public const string REGKEY_WELBERIA2_BIGINTESISWMPGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\IntesisWMPGateway";
        public const string REGKEY_WELBERIA2_BIGOPENSCAPEBUSINESSGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\OpenScapeBusinessGateway";
        public const string REGKEY_WELBERIA2_TELEGRAMGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\TelegramGateway";
        public const string REGKEY_WELBERIA2_PLATERECOGNIZERGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\PlateRecognizerGateway";
        public const string REGKEY_WELBERIA2_LORAGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\LoRaGateway";
        public const string REGKEY_WELBERIA2_BACNETGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\BACNETGateway";
        public const string REGKEY_WELBERIA2_ADSGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\ADSGateway";
        public const string REGKEY_WELBERIA2_DAHUAGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\DahuaGateway";
        public const string REGKEY_WELBERIA2_SECURITYGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\SecurityGateway";
        public const string REGKEY_WELBERIA2_EMPTYTEMPLATEGATEWAY = REGKEY_WELBERIA2_BIGGATEWAYS + @"\EmptyTemplateGateway";
        /// <summary>
        /// Written as a literal rather than built on REGKEY_WELBERIA2, so it does not follow a
        /// change to that constant.
        /// </summary>
        public const string REGKEY_WELBERIA2_BIGOMNIA = @"SOFTWARE\BIG\WelbeRia2\BIGOmnia";
        /// <summary>
        /// Registry paths are case-insensitive, so the Software casing here opens the same key as a
        /// SOFTWARE prefix would.
        /// </summary>
        public const string REGKEY_MELVETO = @"Software\Melveto\WCS";
        public const string REGKEY_MELVETO_X86 = @"Software\WOW6432Node\Melveto\WCS";
        public const string REGKEY_MELVETO_WCS_SERVICE = @"SOFTWARE\Melveto\WCS\WCSService";

        //reg items name
        public const string REGITEM_DBCONNECTIONSTRING = "DBConnectionString";
        /// <summary>
        /// REGITEM constants are value names inside a key, passed as the Item argument of the
        /// helpers below, not key paths.
        /// </summary>
        public const string REGITEM_LOGFULLPATH = "LogFullPath";
        public const string REGITEM_LOGFULLPATH_MINIMAC = "PathFileLog";
        public const string REGITEM_LOGLEVEL = "LogLevel";
        public const string REGITEM_LOGFILEEXPIRATIONDAYS = "LogFileExpirationDays";
        public const string REGITEM_STARTINGDELAY = "StartingDelay";
        public const string REGITEM_WELBERIAREBRAND = "WelbeRiaRebrand";
        public const string REGITEM_SETTINGSPATH = "SettingsPath";
        public const string REGITEM_READSETTINGSFROMDB = "ReadSettingsFromDB";
        public const string REGITEM_SYSTEMPASSWORD = "SystemPassword";
        public const string REGITEM_WELBERIA2VERSION = "WelbeRia2Version";
        public const string REGITEM_WELBERIA2OTHERMODULES = "WelbeRia2OtherModules";
        public const string REGITEM_WELBERIA2USERNAME = "Username";
        public const string REGITEM_WELBERIA2REGISTERED = "Registration";
        public const string REGITEM_LICENCEFORCEDMACHINEID = "LicenceForcedMachineID";
        public const string REGITEM_REFRESHGATEWAYSECONDS = "RefreshGatewaysSeconds";
        public const string REGITEM_ABBMAC2USESERIALPROGRAMMER = "ABBMAC2UseSerialProgrammer";
        public const string REGITEM_ABBMAC2SERIALPROGRAMMERPORT = "ABBMAC2SerialProgrammerPort";
        public const string REGITEM_WATCHDOG_PORT = "WatchDogPort";
        public const string REGITEM_SERVICES_TO_CHECK = "ServicesToCheck";
        public const string REGITEM_PLANT_NAME = "WelbeRia2PlantName";
        public const string REGITEM_MAIL_PASSIVECHECKSERVICE = "MailPassiveCheckService";
        public const string REGITEM_MAIL_ACTIVECHECKSERVICE = "MailActiveCheckService";
        public const string REGITEM_MAIL_SERVER_PARAM = "MailServerParameters";
        public const string REGITEM_CHECKSERVICE_INTERVAL = "CheckServicesIntervalM";
        public const string REGITEM_CHECKSERVICE_MAXATTEMPT = "CheckServicesMaxAttemptM";
        public const string REGITEM_CHECKSERVICE_INTERVAL_BIGOMNIA = "CheckServicesIntervalBO";
        public const string REGITEM_CHECKSERVICE_MAXATTEMPT_BIGOMNIA = "CheckServicesMaxAttemptBO";
        public const string REGITEM_CHECKHANDSHAKE_INTERVAL = "CheckHandShakeInterval";
        public const string REGITEM_CHECKHANDSHAKE_MAXATTEMPT_BEFORESTOP = "CheckHandShakeMaxAttemptBeforeStop";
        public const string REGITEM_CHECKHANDSHAKE_MAXATTEMPT_BEFORESENDMESSAGE = "CheckHandShakeMaxAttemptBeforeSendMessage";
        public const string REGITEM_WELBERIA2INSTALLDIR = "InstallDir";
        public const string REGITEM_WELBERIA2INSTALLPATH = "InstallPath";
        public const string REGITEM_MASTERGATEWAYHOST = "MasterGatewayHost";
        public const string REGITEM_MASTERGATEWAYPORT = "MasterGatewayPort";
        public const string REGITEM_MASTERGATEWAYUSECRYPTO = "MasterGatewayUseCrypto";
        public const string REGITEM_MASTERGATEWAYCRYPTOKEY = "MasterGatewayCryptoKey";
        /// <summary>
        /// The CardProgrammerGatewayX_ names and the CardProgrammerGateway names further down are
        /// distinct value names, so a lookup under one set never finds a value stored under the
        /// other.
        /// </summary>
        public const string REGITEM_CARDPROGRAMMERHOST = "CardProgrammerGatewayX_Host";
        public const string REGITEM_CARDPROGRAMMERPORT = "CardProgrammerGatewayX_Port";
        public const string REGITEM_CARDPROGRAMMERUSECRYPTO = "CardProgrammerGatewayX_UseCryptography";
        public const string REGITEM_CARDPROGRAMMERCRYPTOKEY = "CardProgrammerGatewayX_CryptoKey";
        public const string REGITEM_CARDPROGRAMMERENABLE = "CardProgrammerGatewayX_Enable";
        public const string REGITEM_CARDPROGRAMMERDESCRIPTION = "CardProgrammerGatewayX_Description";
        public const string REGITEM_CARDPROGRAMMERMANUFACTURERSYSTEM = "CardProgrammerGatewayX_ManufacturerSystem";
        public const string REGITEM_CARDPROGRAMMERABBID = "CardProgrammerGatewayX_ABBID";
        public const string REGITEM_PMSCLIENTCONFIG = "PMSClientConfiguration";
        public const string REGITEM_DALSALIX = "DalsaLix";
        public const string REGITEM_BIGAPIMANAGER = "BIGAPIManager";
        public const string REGITEM_LORLEVO = "LorleVo";
        public const string REGITEM_BIGBACKUPMANAGER = "BIGBackupManager";
        public const string REGITEM_CYRIDOR = "CyriDor";
        public const string REGITEM_BIGEMERGENCYLAMPSMANAGER = "BIGEmergencyLampsManager";
        public const string REGITEM_BIGMOBILEMANAGER = "BIGMobileManager";
        public const string REGITEM_BIGPMSMANAGER = "BIGPMSManager";
        public const string REGITEM_CUSTOMLOGICPLUGINPATH = "CustomLogicPluginPath";
        public const string REGITEM_BIGVOICEMANAGER = "BIGVoiceManager";
        public const string REGITEM_BIGMOBILELISTENINGTCPPORT = "BIGMobileListeningPort";
        public const string REGITEM_BIGMOBILEALLOWWITHOUTLOGIN = "BIGMobileAllowWithoutLogin";
        public const string REGITEM_BIGMOBILECRYPTOKEY = "BIGMobileCryptoKey";
        public const string REGITEM_BIGMOBILEUSECRYPTO = "BIGMobileUseCrypto";
        public const string REGITEM_CARDPROGRAMMERGATEYHOST = "CardProgrammerGatewayHost";
        public const string REGITEM_CARDPROGRAMMERGATEYPORT = "CardProgrammerGatewayPort";
        public const string REGITEM_CARDPROGRAMMERGATEYUSECRYPTO = "CardProgrammerGatewayUseCryptography";
        public const string REGITEM_CARDPROGRAMMERGATEYCRYPTOKEY = "CardProgrammerGatewayCryptoKey";
        public const string REGITEM_ABBACC_CRYPTOKEY = "Cryptography_Key";
        public const string REGITEM_ABBACC_USECRYPTO = "Cryptography_Used";
        public const string REGITEM_ABBACC_MIFARE_PROGRAMMER_PORT = "USBCardProgrammerPort";
        public const string REGITEM_VIMARWCSVERSION = "WCSVersion";
        public const string REGITEM_VIMARSERVICELIST = "ServiceList";
        public const string REGITEM_VIMARINTERCHANGEPATH = "WCSInterchangeFileDirectory";
        public const string REGITEM_BIGWORKSTATION = "BIGWorkstation";
        public const string REGITEM_RESTORERESULT = "RestoreResult";
        public const string REGITEM_KNXFALCON_CONNECTION = "KNXFalconConnection";

        /// <summary>
        /// Used by GetDecryptedKeyFromReg both to encrypt the caller's default and to decrypt the
        /// stored value, so stored values must have been encrypted with this same key to read back
        /// correctly.
        /// </summary>
        private const string REG_CRYPTO_KEY = "REPLACE_WITH_KEY";

        /// <summary>
        /// Gives the base hive every helper opens its Key path against; a null RootKey is first
        /// replaced by REGKEY_ROOT.
        /// </summary>
        private static RegistryKey GetRootReg(string RootKey=null)
        {
            if (RootKey == null)
            {
                RootKey = REGKEY_ROOT;
            }
            // Both branches of the conditional yield LocalMachine, so every helper works in that
            // hive whatever RootKey holds.
            return RootKey == REGKEY_ROOT ? Microsoft.Win32.Registry.LocalMachine : Microsoft.Win32.Registry.LocalMachine;
        }

        /// <summary>
        /// Chiave del registro
        /// </summary>
        /// <param name="Key">Percorso della chiave nel registro</param>
        /// <param name="Item">Valore da salvare</param>
        /// <param name="CreateNotFound">Crea la chiave se non presente</param>
        /// <returns></returns>
        public static bool WriteKeyIntoReg(string Key, string Item, string Value, bool CreateNotFound = true, string RootKey = null)
        {
            // Returns true only when the value was actually written, and stores Value as a string;
            // for example, CreateNotFound false with an existing key but no such item writes
            // nothing and returns false.
            RegistryKey rk, rkr;
            bool success = false;
            try
            {
                rkr = GetRootReg(RootKey);
                rk = rkr;
                // Opened with write access because SetValue needs it; a null result means the key
                // path does not exist and leads to the create branch.
                rk = rk.OpenSubKey(Key, true);
                if (rk != null)
                {
                    // An existing value is overwritten whatever CreateNotFound says; the flag only
                    // decides whether a missing value or key may be created.
                    if (rk.GetValue(Item) != null)
                    {
                        rk.SetValue(Item, Value);
                        success = true;
                    }
                    else if (rk.GetValue(Item) == null & CreateNotFound)
                    {
                        rk.SetValue(Item, Value);
                        success = true;
                    }
                }
                else if (CreateNotFound)
                {
                    // CreateSubKey also builds missing parent keys; the key is then reopened
                    // writable before the value is set.
                    rkr.CreateSubKey(Key);
                    rk = rkr;
                    rk = rk.OpenSubKey(Key, true);
                    rk.SetValue(Item, Value);
                    success = true;
                }             
            }
            catch (Exception)
            {
                // Any failure, such as lacking write rights on the hive, is reported as false
                // rather than an exception.
                success = false;
            }
            return success;
        }


        /// <summary>
        /// Reads an encrypted value and returns its plain text, going through GetKeyFromReg so a
        /// missing value is created exactly as for plain values.
        /// </summary>
        public static string GetDecryptedKeyFromReg(string Key, string Item, string Default, bool CreateNotFound, string RootKey)
        {
            
            // The plain Default is encrypted first so that, when GetKeyFromReg stores it for a
            // missing value or returns it on failure, the stored text is encrypted like the others
            // and the decrypt step below gives back the caller's plain Default, as long as the two
            // Cryptography calls invert each other with the same key.
            Default= Cryptography.EncryptMessage(Enum.CryptographyAlgorithm.AES, Default, REG_CRYPTO_KEY);
            //la Default la prendo crittografica se il chiamante mi passa default clear devo forzare la crittografia            
            return Cryptography.DecryptMessage(Enum.CryptographyAlgorithm.AES, GetKeyFromReg(Key, Item, Default, CreateNotFound, RootKey), REG_CRYPTO_KEY);
        }
        /// <summary>
        /// Same fallback rule as GetKeyFromRegAsInt, applied to the decrypted text.
        /// </summary>
        public static int GetDecryptedKeyFromRegAsInt(string Key, string Item, int Default, bool CreateNotFound, string RootKey)
        {
            int iRes = Default;
            try
            {
                // The default is passed as text, e.g. 10 becomes "10"; any text that does not
                // convert, such as "abc" or a number beyond the Int32 range, lands in the catch
                // and yields Default.
                iRes = Convert.ToInt32(GetDecryptedKeyFromReg(Key, Item, Convert.ToString(Default), CreateNotFound, RootKey));
            }
            catch
            {
                iRes = Default;
            }
            return iRes;
        }

        /// <summary>
        /// Same two-step conversion as GetKeyFromRegAsBool, applied to the decrypted text; Default
        /// is passed as "True" or "False", so a created value stores that text encrypted.
        /// </summary>
        public static bool GetDecryptedKeyFromRegAsBool(string Key, string Item, bool Default, bool CreateNotFound, string RootKey)
        {
            bool bRes = Default;
            string Res = GetDecryptedKeyFromReg(Key, Item, Default.ToString(), CreateNotFound, RootKey);
            // Text the first conversion does not accept as a boolean is retried as a number, e.g.
            // a stored "1" or "0", and the double overload of the conversion decides its value.
            if (!Conversion.GetBoolFromObjectValue(Res, out bRes))
            {
                if (double.TryParse(Res, out double dblRes))
                {
                    bRes = Conversion.GetBoolFromObjectValue(dblRes);
                }
            }
            return bRes;
        }

        /// <summary>
        /// Controlla se la specificata chiave è presente nel registro
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        public static bool IsKeyPresentIntoReg(string Key, string RootKey = null)
        {
            // Opens the key writable, so a key that exists but cannot be opened for writing raises
            // an exception and is reported as absent.
            RegistryKey rk = null;
            bool success;
            try
            {                
                rk = GetRootReg(RootKey);
                rk = rk.OpenSubKey(Key, true);
                success = rk != null;
            }
            catch (Exception)
            {
                success = false;
            }
            finally
            {
                // Closing releases the handle whether or not the open succeeded, so repeated
                // checks do not leave keys open.
                if (rk != null) rk.Close();
            }
            return success;
        }

        /// <summary>
        /// An item counts as present even when its value is an empty string, since GetValue returns
        /// null only for a missing value; a missing key also gives false.
        /// </summary>
        public static bool IsItemPresentIntoReg(string Key, string Item, string RootKey = null)
        {
            RegistryKey rk = null;
            bool success = false;
            try
            {
                rk = GetRootReg(RootKey);
                rk = rk.OpenSubKey(Key, true);
                if (rk != null)
                {
                    if (rk.GetValue(Item) != null)
                    {
                        success = true;
                    }
                }
            }
            catch (Exception)
            {
                success = false;
            }
            finally
            {
                if (rk != null) rk.Close();
            }
            return success;
        }

        /// <summary>
        /// Rimozione item dal registro
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="Item"></param>
        public static void RemoveItemFromReg(string Key, string Item, string RootKey = null)
        {
            RegistryKey rk = null;
            try
            {
                rk = GetRootReg(RootKey);
                rk = rk.OpenSubKey(Key, true);
                if (rk != null)
                {
                    // DeleteValue throws when the value does not exist; the empty catch turns
                    // that, a missing key and any access error into a silent no-op, so callers get
                    // no sign of whether anything was removed.
                    rk.DeleteValue(Item);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (rk != null) rk.Close();
            }
        }

        /// <summary>
        /// Chiave del registro
        /// </summary>
        /// <param name="Key">Percorso della chiave nel registro</param>
        /// <param name="Item">Valore da leggere</param>
        /// <param name="Default">Valore di default</param>
        /// <param name="CreateNotFound">Crea la chiave se non presente</param>
        /// <returns></returns>
        public static string GetKeyFromReg(string Key, string Item, string Default = "", bool CreateNotFound = true, string RootKey = null)
        {
            // Returns the stored value as text or Default; with CreateNotFound true a missing key
            // or value is created holding Default, so the next call finds it, while with
            // CreateNotFound false nothing is written and Default is returned.
            RegistryKey rk = null, rkr;
            string sRes = Default;
            try
            {
                rkr = GetRootReg(RootKey);
                rk = rkr;

                // Opened read-only first, so reading an existing value needs no write rights;
                // write access is requested only when something must be created.
                rk = rk.OpenSubKey(Key, false);
                if (rk != null)
                {
                    if (rk.GetValue(Item) != null)
                    {
                        // ToString turns non-string values into text, e.g. a REG_DWORD holding 30
                        // becomes "30", which the typed readers then parse back.
                        sRes = rk.GetValue(Item).ToString();
                    }
                    else if (rk.GetValue(Item) == null)
                    {
                        if (CreateNotFound)
                        {
                            // The read-only handle is closed and the key reopened writable,
                            // because SetValue fails on a handle opened without write access.
                            rk.Close();
                            rk = rkr.OpenSubKey(Key, true);
                            rk.SetValue(Item, Default);
                            // Reading back the value just written makes the result the stored
                            // text, which matches Default for a string default.
                            sRes = rk.GetValue(Item).ToString();
                        }

                    }
                }
                else if (CreateNotFound)
                {
                    // Missing parent keys are created too. For example, the whole
                    // WelbeRia2\BIGGateways\ModbusGateway path is built on a machine that has no
                    // BIG key yet.
                    rkr.CreateSubKey(Key);
                    // The key created just above is opened again writable through the root,
                    // because the handle returned by CreateSubKey is not kept.
                    rk = rkr;
                    rk = rk.OpenSubKey(Key, true);
                    rk.SetValue(Item, Default);
                    sRes = rk.GetValue(Item).ToString();
                }
            }
            catch (Exception)
            {
                // A failed create, e.g. without rights to write the hive, still returns Default
                // but stores nothing, so the next call tries to create it again.
                sRes = Default;
            }
            finally
            {
                // Only the subkey handle is closed here, after the value has been read or written.
                if (rk != null) rk.Close();
            }
            return sRes;
        }

        /// <summary>
        /// Parses the text from GetKeyFromReg as an integer; the default is stored as text, so a
        /// missing item with Default 30 becomes the string value "30".
        /// </summary>
        public static int GetKeyFromRegAsInt(string Key, string Item, int Default, bool CreateNotFound = true, string RootKey = null)
        {
            int iRes = Default;
            try
            {
                // Non-numeric text or a number beyond the Int32 range throws inside
                // Convert.ToInt32 and falls back to Default in the catch, so callers never see a
                // parse exception.
                iRes = Convert.ToInt32(GetKeyFromReg(Key, Item, Convert.ToString(Default), CreateNotFound, RootKey));
            }
            catch
            {
                iRes = Default;
            }
            return iRes;
        }

        /// <summary>
        /// Reads a flag that may be stored either as boolean text or as a number, returning the
        /// parsed value.
        /// </summary>
        public static bool GetKeyFromRegAsBool(string Key, string Item, bool Default, bool CreateNotFound = true, string RootKey = null)
        {
            bool bRes = Default;
            // Convert.ToString of a bool gives "True" or "False", which is the text stored when
            // the value is created.
            string Res = GetKeyFromReg(Key, Item, Convert.ToString(Default), CreateNotFound, RootKey);
            if (!Conversion.GetBoolFromObjectValue(Res, out bRes))
            {
                // A numeric string such as "1" is parsed as a double and handed to the numeric
                // overload when the text is not a recognised boolean word.
                if (double.TryParse(Res, out double dblRes))
                {
                    bRes = Conversion.GetBoolFromObjectValue(dblRes);
                };
            }
            return bRes;
        }
    }

}
