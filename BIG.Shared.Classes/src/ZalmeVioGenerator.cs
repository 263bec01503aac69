/*
 * Builds encrypted license keys and JSON license files for a machine. Each key method removes
 * control characters from the hardware ID (and user name) to form the encryption key, builds a
 * plaintext from enum texts and options, and encrypts it with Cryptography.EncryptMessage:
 * TripleDES for registration keys, AES for version and module keys. Failed checks throw an
 * ArgumentException whose message is a numeric WelbeRia2KeyGeneratorException code. Each public
 * method catches it, lets HandleExceptionGenerationKeyArgument turn it into the out code and
 * message, and returns false. GenerateLicenseFile gets its JSON from GenerateLicenseFileText, and
 * ExtricatKeysFromLicense reads that JSON back into a BIGLicensePlain.
 */
using System;
using System.IO;
using BIG.Static.Enum;
using BIG.Static;
using Newtonsoft.Json;
using System.Linq;
using System.Collections.Generic;


namespace BIG.Shared.Classes
{
    public class ZalmeVioGenerator
    {

        #region Class Constants
        /// <summary>
        /// Appended to every protection key, so changing it changes every key generated afterwards.
        /// </summary>
        private const string SS_SERIALID = "2.0";
        /// <summary>
        /// Fixed expiry text embedded in WELBERIA2_SPECIAL keys, in the same day/month/year form
        /// the other registration types build from ExpirationDate.
        /// </summary>
        private const string SS_EXPIRATION_DATE_FULL = "31/12/2099";
        /// <summary>
        /// Leading part of the AES protection key for version and module keys.
        /// </summary>
        private const string SS_APPLICATIONKEY = "APPLICATION_KEY_PLACEHOLDER";
        private const string SS_APPLICATIONNAME = "WELBERIA2";
        private const string SS_LICENSE_GEN_KEYS_SEPARATOR = "|";
        private const string SS_LICENSE_GEN_HEADER = "----------BEGIN LICENSE----------";
        private const string SS_LICENSE_GEN_FOOTER = "-----------END LICENSE-----------";
        /// <summary>
        /// Gives a 14-digit timestamp with no separators, used in license file names.
        /// </summary>
        private const string SS_DATETIME_NO_BLANK_FORMAT = "yyyyMMddHHmmss";
        private const string SS_LICENSE_FILE_EXTENSION = ".biglic";
        private const string SS_LICENSE_FILE_NAME_PATTERN = "License_";
        #endregion

        #region Property
        #endregion

        #region Class variables
        private bool isContentFileLicenseEncrypted;
        /// <summary>
        /// Shared logger. The file-text and extraction methods call it directly, while the error
        /// handler skips logging when it is null.
        /// </summary>
        private Logger bigLogger = null;
        
        #endregion



        public ZalmeVioGenerator(ref Logger BIGLogger)
        {
            // The instance keeps the Logger object passed in; if the caller later assigns a
            // different object to its variable, this field is not affected.
            bigLogger = BIGLogger;
        }


        #region Public Functions

        /// <summary>
        /// Method that generate a unique key for registration. On specific input values, schedule in license ke
        /// </summary>
        /// <param name="RegistrationType">Type of registration</param>
        /// <param name="HardwareID">HardwareID machine</param>
        /// <param name="ExpirationDate">Expiration date for license</param>
        /// <param name="KeyReturnStr">String with the key genarated</param>
        /// <param name="ExceptionCode">Exception code of method</param>
        /// <param name="ExceptionMessage">Exception message of method</param>
        /// <returns>TRUE - Generation success; FALSE - Generation has some errors</returns>
        public bool GenerateRegistrationKey(WelbeRia2RegistrationType RegistrationType, string HardwareID, DateTime ExpirationDate, 
            out string KeyReturnStr, out WelbeRia2KeyGeneratorException ExceptionCode, out string ExceptionMessage, string Username = "")
        {
            string InputString = "";
            string ProtectionKeyString = "";
            string HashMachine = "";
            string HashUsername = "";
            bool ReturnCode = false;
            string InvalidParam = "";

            // The out values are set before any check, so every exit returns defined values; on a
            // false result KeyReturnStr is always empty.
            KeyReturnStr = "";
            ExceptionCode = WelbeRia2KeyGeneratorException.NOEXCEPTION;
            ExceptionMessage = "NO EXCEPTION";

            try
            {
                // HardwareID is checked before the switch, so an unknown type with an empty ID
                // reports INVALID_PARAMETER rather than REGISTRATIONTYPE_INVALID.
                if (HardwareID == null || HardwareID == "")
                {
                    InvalidParam = "Parameter 'HardwareID' cannot be null or empty string";
                    // The code travels as decimal text in the message; the catch passes
                    // CustomException true, so the handler parses it back with int.Parse.
                    throw new ArgumentException(((int)(WelbeRia2KeyGeneratorException.INVALID_PARAMETER)).ToString());
                }
                switch (RegistrationType)
                {
                    #region LEDCONTROL
                    case WelbeRia2RegistrationType.WELBERIA2:  //BIG STUDIO
                        HashMachine = EpurateStringFromControl(HardwareID);
                        // The protection key is WELBERIA, then the cleaned ID, then SS_SERIALID;
                        // e.g. HardwareID "AB12\r\n" gives "WELBERIAAB122.0".
                        ProtectionKeyString = "WELBERIA" + HashMachine.Trim() + SS_SERIALID;
                        // The date is written day/month/year without zero padding and without the
                        // time part, so Day 5 and Month 3 become "5/3/" followed by the four-digit
                        // year.
                        InputString = EnumToString.EnumRegistrationKeyAsString(RegistrationType) + "$" + ExpirationDate.Day.ToString() + "/" + ExpirationDate.Month.ToString() + "/" + ExpirationDate.Year.ToString();
                        break;
                    case WelbeRia2RegistrationType.WELBERIA2_SPECIAL:  //WELBERIA2 SPECIAL
                        if (Username == null || Username == "")
                        {
                            InvalidParam = "Parameter 'Username' cannot be null or empty string";
                            throw new ArgumentException(((int)(WelbeRia2KeyGeneratorException.INVALID_PARAMETER)).ToString());
                        }
                        // The user name is cleaned the same way and placed before the ID in the
                        // protection key, so both values feed the encryption key.
                        HashUsername = EpurateStringFromControl(Username);
                        HashMachine = EpurateStringFromControl(HardwareID);
                        ProtectionKeyString = "WELBERIA" + HashUsername.Trim() + HashMachine.Trim() + SS_SERIALID;
                        // This type ignores ExpirationDate and always embeds
                        // SS_EXPIRATION_DATE_FULL.
                        InputString = EnumToString.EnumRegistrationKeyAsString(RegistrationType) + "$" + SS_EXPIRATION_DATE_FULL;
                        break;
                    // Uses the same protection key as WELBERIA2_SPECIAL, but embeds the caller's
                    // ExpirationDate in the unpadded day/month/year form.
                    case WelbeRia2RegistrationType.WELBERIA2_SPECIAL_TIME:
                        if (Username == null || Username == "")
                        {
                            InvalidParam = "Parameter 'Username' cannot be null or empty string";
                            throw new ArgumentException(((int)(WelbeRia2KeyGeneratorException.INVALID_PARAMETER)).ToString());
                        }
                        HashUsername = EpurateStringFromControl(Username);
                        HashMachine = EpurateStringFromControl(HardwareID);
                        ProtectionKeyString = "WELBERIA" + HashUsername.Trim() + HashMachine.Trim() + SS_SERIALID;
                        InputString = EnumToString.EnumRegistrationKeyAsString(RegistrationType) + "$" + ExpirationDate.Day.ToString() + "/" + ExpirationDate.Month.ToString() + "/" + ExpirationDate.Year.ToString();
                        break;
                    
                    #endregion
                    default:
                        // The handler's switch has no case for REGISTRATIONTYPE_INVALID, so the
                        // caller receives OTHER_ERROR with that code's generic text.
                        throw new ArgumentException(((int)(WelbeRia2KeyGeneratorException.REGISTRATIONTYPE_INVALID)).ToString());
                }
                KeyReturnStr = Cryptography.EncryptMessage(CryptographyAlgorithm.TRIPLEDES, InputString, ProtectionKeyString);
                // An empty result from EncryptMessage counts as failure and is reported as
                // OPERATION_ERROR with the detail text set here.
                if (KeyReturnStr == "")
                {
                    InvalidParam = "Chiave per la Registrazione";
                    throw new ArgumentException(((int)(WelbeRia2KeyGeneratorException.OPERATION_ERROR)).ToString());
                }
                ReturnCode = true;
            }
            catch (ArgumentException ae)
            {
                // The key generators always pass true, so any ArgumentException caught here must
                // carry a numeric code as its message.
                HandleExceptionGenerationKeyArgument(ae, out ExceptionCode, out ExceptionMessage, true, "GenerateRegistrationKey; EXCEPTION: ", InvalidParam);
                ReturnCode = false;
            }
            return ReturnCode;
        }

        
    

        /// <summary>
        /// Method that generate a unique key for version of WelbeRia. On specific input values, schedule in license key about version selection for user
        /// </summary>
        /// <param name="VersionType">Type of version for WelbeRia</param>
        /// <param name="LicenseType">Valid Input depends on VersionType:
        /// If VersionType is BASIC input values of LicenseType can be:
        ///                                                               > BASIC
        ///                                                               > BASIC_ADVANCE
        ///                                                               > BASIC_PRO
        ///                                                            
        /// If VersionType is BASIC_ADVANCE input values of LicenseType can be:
        ///                                                                     > BASIC_ADVANCE
        ///                                                                     > BASIC_PRO
        ///                                                                     
        /// If VersionType is BASIC_PRO input values of LicenseType can be:
        ///                                                                 > BASIC_PRO
        ///                                                                 > PRO
        ///                                                                 
        /// If VersionType is PRO input values of LicenseType can be:
        ///                                                          > PRO
        /// </param>
        /// <param name="ReturnKeyStr">key generated</param>
        /// <param name="ExceptionCode">Exception code of method</param>
        /// <param name="ExceptionMessage">Exception message of method</param>
        /// <returns>TRUE - Generation success; FALSE - Generation has some errors</returns>
        public bool GenerateVersionKey(WelbeRia2VersionType VersionType, WelbeRia2Version2018 LicenseType, string HardwareID, out string ReturnKeyStr,
            out WelbeRia2KeyGeneratorException ExceptionCode, out string ExceptionMessage, int AmbienceNum = 0, int AddressNum = 0)
        {
            string InputString = "";
            string ProtectionKeyString = "";
            string HashMachine = "";
            bool ReturnCode = false;
            string InvalidParam = "";

            ReturnKeyStr = "";
            ExceptionCode = WelbeRia2KeyGeneratorException.NOEXCEPTION;
            ExceptionMessage = "NO EXCEPTION";

            try
            {
                if (HardwareID == null || HardwareID == "")
                {
                    InvalidParam = "HardwareID parameter can not be null or empty string";
                    throw new ArgumentException(((int)(WelbeRia2KeyGeneratorException.INVALID_PARAMETER)).ToString());
                }
                
                HashMachine = EpurateStringFromControl(HardwareID);
                // Unlike the registration key, this protection key starts with SS_APPLICATIONKEY
                // and SS_SERIALID, and the cleaned ID comes last.
                ProtectionKeyString = SS_APPLICATIONKEY + SS_SERIALID + HashMachine.Trim();
                // The plaintext is the version text followed directly by the license text, with no
                // separator between them.
                InputString = EnumToString.EnumVersionKeyAsString(VersionType) + EnumToString.EnumLicenceKeyAsString(LicenseType);
                // --------------------
                // SW VERSION 26
                // --------------------
                if (LicenseType == WelbeRia2Version2018.CUSTOM)
                {
                    // Only CUSTOM licenses use AmbienceNum and AddressNum, and both must be
                    // positive; e.g. 3 and 12 append "_3_12". For other license types both values
                    // are ignored.
                    if (AmbienceNum <= 0 || AddressNum <= 0)
                    {
                        InvalidParam = "AmbienceNum or AddressNum parameters can not be negative value or zero";
                        throw new ArgumentException(((int)(WelbeRia2KeyGeneratorException.INVALID_PARAMETER)).ToString());
                    }

                    string InputStringCustom = "_" + AmbienceNum.ToString() + "_" + AddressNum.ToString();

                    InputString += InputStringCustom;
                }
                        
                // Version keys use AES, not the TripleDES used for registration keys.
                ReturnKeyStr = Cryptography.EncryptMessage(CryptographyAlgorithm.AES, InputString, ProtectionKeyString);
                if (ReturnKeyStr == "")
                {
                    InvalidParam = "Chiave per la Versione";
                    throw new ArgumentException(((int)(WelbeRia2KeyGeneratorException.OPERATION_ERROR)).ToString());
                }
                ReturnCode = true;
            }
            catch (ArgumentException ae)
            {
                HandleExceptionGenerationKeyArgument(ae, out ExceptionCode, out ExceptionMessage, true, "GenerateVersionKey. EXCEPTION: ", InvalidParam);
                ReturnCode = false;
            }
            return ReturnCode;
        }


        /// <summary>
        /// Method that generate a unique key for modules of WelbeRia. On specific input values, schedule in license key about modules selection for user
        /// </summary>
        /// <param name="ModuleList">List of modules that User can use with WelbeRia</param>
        /// <param name="HardwareID">HardwareID machine</param>
        /// <param name="ReturnKeyStr">key generated</param>
        /// <param name="ExceptionCode">Exception code of method</param>
        /// <param name="ExceptionMessage">Exception message of method</param>
        /// <param name="GatewayNumber">Number of User's gateway</param>
        /// <returns>TRUE - Generation success; FALSE - Generation has some errors</returns>
        public bool GenerateModuleKey(List<WelbeRia2ModuleType> ModuleList, string HardwareID, out string ReturnKeyStr, out WelbeRia2KeyGeneratorException ExceptionCode, 
            out string ExceptionMessage, int GatewayNumber = 1)
        {
            string InvalidParam = "";

            bool ReturnCode = false;
            string InputString = "";
            string ProtectionKeyString = "";

            string HashMachine = "";

            ReturnKeyStr = "";
            ExceptionCode = WelbeRia2KeyGeneratorException.NOEXCEPTION;
            ExceptionMessage = "NO EXCEPTION";

            try
            {
                // Both inputs are checked before any key material is built; a null or empty list
                // fails with INVALID_PARAMETER.
                if (ModuleList == null || (!ModuleList.Any()))
                {
                    InvalidParam = "ModuleList parameter can not be null or empty list";
                    throw new ArgumentException(((int)(WelbeRia2KeyGeneratorException.INVALID_PARAMETER)).ToString());
                }
                if (HardwareID == null || HardwareID == "")
                {
                    InvalidParam = "HardwareID parameter can not be null or empty string";
                    throw new ArgumentException(((int)(WelbeRia2KeyGeneratorException.INVALID_PARAMETER)).ToString());
                }
                HashMachine = EpurateStringFromControl(HardwareID);
                ProtectionKeyString = SS_APPLICATIONKEY + SS_SERIALID + HashMachine.Trim();

                List<string> InputStringList = new List<string>();

                // Modules are encoded in list order and duplicates are kept. Each Gateway entry is
                // followed by GatewayNumber, whose range is not checked.
                foreach(WelbeRia2ModuleType Module in ModuleList)
                {
                    InputStringList.Add(EnumToString.EnumModulesKeyAsString(Module));

                    if(Module == WelbeRia2ModuleType.Gateway)
                    {
                        InputStringList.Add(GatewayNumber.ToString());
                    }
                }

                // Every entry, including the last, ends with "$"; e.g. module A then Gateway with
                // GatewayNumber 2 gives "A$G$2$", where A and G are the module texts.
                InputString = string.Join("$", InputStringList.ToArray()) + "$";

                ReturnKeyStr = Cryptography.EncryptMessage(CryptographyAlgorithm.AES, InputString, ProtectionKeyString);
                if (ReturnKeyStr == "")
                {
                    InvalidParam = "Chiave per i moduli";
                    throw new ArgumentException(((int)(WelbeRia2KeyGeneratorException.OPERATION_ERROR)).ToString());
                }
                ReturnCode = true;
            }
            catch (ArgumentException ae)
            {
                ReturnCode = false;
                HandleExceptionGenerationKeyArgument(ae, out ExceptionCode, out ExceptionMessage, true, "GenerateModuleKey; EXCEPTION: ", InvalidParam);
            }
            return ReturnCode;
        }
        

        /// <summary>
        /// Method that generate text of the file license
        /// </summary>
        /// <param name="License">BIGLicensePlain with the License object</param>
        /// <param name="LicenseText">text license in string</param>
        /// <param name="ExceptionCode">Exception code of method</param>
        /// <param name="ExceptionMessage">Exception message of method</param>
        /// <returns>TRUE - Generation success; FALSE - Generation has some errors</returns>
        public bool GenerateLicenseFileText(BIGLicensePlain License, out string LicenseText,
            out WelbeRia2KeyGeneratorException ExceptionCode, out string ExceptionMessage)
        {
            bool ReturnCode = false;

            LicenseText = "";

            string InvalidParam = "";

            bool CustomException = false;

            ExceptionCode = WelbeRia2KeyGeneratorException.NOEXCEPTION;
            ExceptionMessage = EnumToString.EnumExceptionKeyAsString(ExceptionCode);

            try
            {
                // Only KeyRegistration is required. License itself must not be null, and the
                // version and module keys may be empty.
                if (License.KeyRegistration == null || License.KeyRegistration == "")
                {
                    InvalidParam = "KeyRegistration parameter can not be null or empty string";
                    CustomException = true;
                    throw new ArgumentException(((int)(WelbeRia2KeyGeneratorException.INVALID_PARAMETER)).ToString());
                }

                // Serializes every public property, including LicenseID, UserName and
                // ExpirationDate. ExtricatKeysFromLicense restores them through the JSON
                // constructor and the setters.
                LicenseText = JsonConvert.SerializeObject(License);
                // Logs the whole license text at level 99; this call needs a non-null logger.
                bigLogger.Log(99, GetType().Name, "GenerateLicenseFileText","Cenral licence text (DA JSON): " + LicenseText);
                ReturnCode = true;
            }
            catch (ArgumentException ae)
            {
                ReturnCode = false;
                // CustomException is true only for the check above, so an ArgumentException raised
                // during serialization is reported as SOLVER_ERROR with its own message.
                HandleExceptionGenerationKeyArgument(ae, out ExceptionCode, out ExceptionMessage, CustomException, "GenerateLicenseFileText; EXCEPTION:", InvalidParam);
            }
            return ReturnCode;  
        }

        /// <summary>
        /// Method that generate a file license if no error occurs 
        /// </summary>
        /// <param name="License">BIGLicensePlain with the License object</param>
        /// <param name="ExceptionCode">Exception code of method</param>
        /// <param name="ExceptionMessage">Exception message of method</param>
        /// <param name="LicenseFilePath">path of license</param>
        /// <returns>TRUE - Generation success; FALSE - Generation has some errors</returns>
        public bool GenerateLicenseFile(BIGLicensePlain License,
            out WelbeRia2KeyGeneratorException ExceptionCode, out string ExceptionMessage, out string LicenseFilePath)
        {
            bool ReturnCode = false;

            string InvalidParam = "";

            bool CustomException = false;
            string LicTxt = "";
            string TextFilePath = "";

            LicenseFilePath = "";

            ExceptionCode = WelbeRia2KeyGeneratorException.NOEXCEPTION;
            ExceptionMessage = EnumToString.EnumExceptionKeyAsString(ExceptionCode);

            try
            {
                // The path depends only on TimeGeneratedLicense, so it is built even when
                // validation later fails; in that case no file is created.
                TextFilePath = DefineLicenseFilePath(License);

                // The inner call overwrites ExceptionCode and ExceptionMessage; on success both
                // stay at NOEXCEPTION.
                if(GenerateLicenseFileText(License, out LicTxt, out ExceptionCode, out ExceptionMessage))
                {
                    // File.CreateText creates or overwrites the file, so a license with the same
                    // timestamp replaces an earlier one. The using block closes the file before
                    // the path is reported.
                    using (StreamWriter LicenceFile = System.IO.File.CreateText(TextFilePath))
                    {
                        LicenceFile.Write(LicTxt);
                    }
                    // LicenseFilePath is set only after the write completes, so it stays empty on
                    // every failure path.
                    LicenseFilePath = TextFilePath;
                    ReturnCode = true;
                }
                else
                {
                    // Re-throws the inner code with CustomException set, so the handler rebuilds
                    // the out values. InvalidParam carries the inner message, which
                    // INVALID_PARAMETER and OPERATION_ERROR append. Both methods log the failure.
                    InvalidParam = ExceptionMessage;
                    CustomException = true;
                    ReturnCode = false;
                    throw new ArgumentException(((int)ExceptionCode).ToString());
                }
                
            }
            catch (ArgumentException ae)
            {
                ReturnCode = false;
                HandleExceptionGenerationKeyArgument(ae, out ExceptionCode, out ExceptionMessage, CustomException, "GenerateLicenseFile; EXCEPTION: ", InvalidParam);
            }

            return ReturnCode;
        }



        

        /// <summary>
        /// Method that extract from license file the data of the license
        /// </summary>
        /// <param name="LicenseText">the text license stored in file</param>
        /// <param name="ExtractedLicense">BIGLicensePlain with data loaded</param>
        /// <param name="ExceptionCode">Exception code of method</param>
        /// <param name="ExceptionMessage">Exception message of method</param>
        /// <returns>TRUE - Generation success; FALSE - Generation has some errors</returns>
        public bool ExtricatKeysFromLicense(string LicenseText, 
            out BIGLicensePlain ExtractedLicense, out WelbeRia2KeyGeneratorException ExceptionCode, out string ExceptionMessage)
        {
            bool ReturnCode = false;

            string InvalidParam = "";

            string PurifiedFileContent = "";
            bool CustomException = false;

            ExceptionCode = WelbeRia2KeyGeneratorException.NOEXCEPTION;
            ExceptionMessage = EnumToString.EnumExceptionKeyAsString(ExceptionCode);

            ExtractedLicense = null;

            try
            {
                bigLogger.Log(99, GetType().Name, "ExtricateKeysFromLicense", "Purified text: " + PurifiedFileContent);

                // Newtonsoft builds the object through the JsonConstructor of BIGLicensePlain,
                // then sets the other properties by name. The result is not checked, so JSON text
                // of null yields a null ExtractedLicense with a true return.
                ExtractedLicense = JsonConvert.DeserializeObject<BIGLicensePlain>(LicenseText);
                

                ReturnCode = true;
            }
            catch (ArgumentException ae)
            {
                ReturnCode = false;
                // CustomException stays false here, so a caught ArgumentException becomes
                // SOLVER_ERROR with its own message. JSON syntax errors use a different exception
                // type and are not caught here, so they reach the caller.
                HandleExceptionGenerationKeyArgument(ae, out ExceptionCode, out ExceptionMessage, CustomException, "ExtricateKeysFromLicense; EXCEPTION: ", InvalidParam);
            }

            return ReturnCode;
        }

        #endregion

        

        #region Additional methods

        /// <summary>
        /// Turns a caught ArgumentException into the out code and message, then logs it. When
        /// CustomException is true, ae.Message must be the decimal text of a
        /// WelbeRia2KeyGeneratorException value. The listed codes map to themselves with their enum
        /// text, and only INVALID_PARAMETER and OPERATION_ERROR append the caller's detail. Any
        /// other code becomes OTHER_ERROR.
        /// </summary>
        private void HandleExceptionGenerationKeyArgument(ArgumentException ae, 
            out WelbeRia2KeyGeneratorException ExceptionCode, out string ExceptionMessage, bool CustomException, string ProcedureAtFault, string InvalidParamException = "")
        {
            ExceptionCode = WelbeRia2KeyGeneratorException.NOEXCEPTION;
            ExceptionMessage = "";

            if (CustomException)
            {
                switch ((WelbeRia2KeyGeneratorException)(int.Parse(ae.Message)))
                {
                    case WelbeRia2KeyGeneratorException.TXT_FILE_NOT_EXISTS:
                        ExceptionCode = WelbeRia2KeyGeneratorException.TXT_FILE_NOT_EXISTS;
                        ExceptionMessage = EnumToString.EnumExceptionKeyAsString(WelbeRia2KeyGeneratorException.TXT_FILE_NOT_EXISTS);
                        break;
                    case WelbeRia2KeyGeneratorException.TXT_FILE_NOT_WRITEABLE:
                        ExceptionCode = WelbeRia2KeyGeneratorException.TXT_FILE_NOT_WRITEABLE;
                        ExceptionMessage = EnumToString.EnumExceptionKeyAsString(WelbeRia2KeyGeneratorException.TXT_FILE_NOT_WRITEABLE);
                        break;
                    case WelbeRia2KeyGeneratorException.TXT_FILE_EMPTY: //File esistente ma empty
                        ExceptionCode = WelbeRia2KeyGeneratorException.TXT_FILE_EMPTY;
                        ExceptionMessage = EnumToString.EnumExceptionKeyAsString(WelbeRia2KeyGeneratorException.TXT_FILE_EMPTY);
                        break;
                    case WelbeRia2KeyGeneratorException.INVALID_PARAMETER:
                        ExceptionCode = WelbeRia2KeyGeneratorException.INVALID_PARAMETER;
                        // The detail set by the failing method follows " : ", e.g. the
                        // INVALID_PARAMETER text, then " : ", then the AmbienceNum message from
                        // GenerateVersionKey.
                        ExceptionMessage = EnumToString.EnumExceptionKeyAsString(WelbeRia2KeyGeneratorException.INVALID_PARAMETER) + " : " + InvalidParamException;
                        break;
                    case WelbeRia2KeyGeneratorException.OPERATION_ERROR:
                        ExceptionCode = WelbeRia2KeyGeneratorException.OPERATION_ERROR;
                        ExceptionMessage = EnumToString.EnumExceptionKeyAsString(WelbeRia2KeyGeneratorException.OPERATION_ERROR) + " : " + InvalidParamException;
                        break;
                    case WelbeRia2KeyGeneratorException.EXPIRATIONDATE_INVALID:
                        ExceptionCode = WelbeRia2KeyGeneratorException.EXPIRATIONDATE_INVALID;
                        ExceptionMessage = EnumToString.EnumExceptionKeyAsString(WelbeRia2KeyGeneratorException.EXPIRATIONDATE_INVALID);
                        break;
                    case WelbeRia2KeyGeneratorException.MACHINEID_INVALID:
                        ExceptionCode = WelbeRia2KeyGeneratorException.MACHINEID_INVALID;
                        ExceptionMessage = EnumToString.EnumExceptionKeyAsString(WelbeRia2KeyGeneratorException.MACHINEID_INVALID);
                        break;
                    default:
                        ExceptionCode = WelbeRia2KeyGeneratorException.OTHER_ERROR;
                        ExceptionMessage = EnumToString.EnumExceptionKeyAsString(WelbeRia2KeyGeneratorException.OTHER_ERROR);
                        break;
                }
            }
            else
            {
                // Exceptions not raised by the caller's own checks keep their original message and
                // are grouped under SOLVER_ERROR.
                ExceptionCode = WelbeRia2KeyGeneratorException.SOLVER_ERROR;
                ExceptionMessage = ae.Message;
            }

            // A null logger skips logging only here; the methods that log directly do not check
            // for null.
            bigLogger?.Log(99, GetType().Name, ProcedureAtFault, ExceptionMessage);

        }
        #endregion





        #region Support Functions
        /// <summary>
        /// Function to remove the character extrem invalid
        /// </summary>
        /// <param name="field">string to cleaned</param>
        /// <returns>string cleaned</returns>
        private string EpurateStringFromControl(string field)
        {
            // Copies each character that Char.IsControl rejects into a same-size buffer, with j
            // counting the kept characters; e.g. "AB\t12\n" becomes "AB12". field must not be
            // null.
            char[] CharBuffer = new char[field.Length];
            int j = 0;
            for (int i = 0; i < field.Length; i++)
            {
                if (!Char.IsControl(field[i]))
                {
                    CharBuffer[j] = field[i];
                    j++;
                }
            }

            // If nothing was kept, the input is returned unchanged, so an empty or all-control
            // string comes back as it was.
            if (j == 0)
            {
                return field;
            }

            var shrunkenArray = new char[j];
            // BlockCopy counts bytes, and a char is two bytes, so copying j characters needs j * 2
            // bytes.
            Buffer.BlockCopy(CharBuffer, 0, shrunkenArray, 0, j * 2);
            return new string(shrunkenArray);
        }



        private string DefineLicenseFilePath(BIGLicensePlain License)
        {
            string FilePath;
            
            // Builds a name of the form License_ plus 14 timestamp digits plus .biglic in the temp
            // folder. For example, the default DateTime.MinValue gives
            // License_00010101000000.biglic. Licenses generated within the same second share a
            // path.
            FilePath = Path.GetTempPath() + SS_LICENSE_FILE_NAME_PATTERN + License.TimeGeneratedLicense.ToString(SS_DATETIME_NO_BLANK_FORMAT) + SS_LICENSE_FILE_EXTENSION;
            
            return FilePath;
        }

        /// <summary>
        /// Lazily yields consecutive pieces of at most maxChunkSize characters; e.g. a length of 10
        /// with a size of 4 gives 4, 4 and 2 characters. An empty string yields nothing.
        /// maxChunkSize must be positive: zero yields empty strings without end, and a negative
        /// value makes Substring throw.
        /// </summary>
        private static IEnumerable<string> SplitAll(string str, int maxChunkSize)
        {
            for (int i = 0; i < str.Length; i += maxChunkSize)
                yield return str.Substring(i, Math.Min(maxChunkSize, str.Length - i));
        }
        #endregion
    }
}
