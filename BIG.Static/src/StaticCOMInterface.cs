/*
 * Exposes the library's static helpers to COM clients: each public method forwards its arguments
 * to a static helper class and returns that class's result. The class declares no fields, so calls
 * share no state and need no particular order. Most methods pass values through unchanged. A few
 * reshape input first, by appending a space and trimming, by converting a connection string, or by
 * parsing date strings. A few reshape output, by formatting a DateTime as a string or by dropping
 * an error message. Only BIG_GetRandomHexNumber computes its result locally instead of delegating.
 */
using BIG.Static.Enum;
using BIG.Static.Gateways;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace BIG.Static
{
    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM clients reach these
    /// methods only through IStaticCOMInterface; a new public method here is invisible to COM until
    /// the interface declares it too.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class StaticCOMInterface : IStaticCOMInterface
    {
        #region WindowsService

        // Set the service start mode and output the result
        public bool SetServiceStartMode(string ServiceName, int StartMode, out string ErrorMessage)
        {
            // StartMode travels as a plain int in both directions, and
            // WindowsService.SetServiceStartMode alone decides which values it accepts; on failure
            // the reason comes back through ErrorMessage next to the false result.
            return WindowsService.SetServiceStartMode(ServiceName, StartMode, out ErrorMessage);
        }

        public bool WindowsService_GetServiceDetails(string ServiceName, out string ServiceDescription, out string Status, out bool CanStop, out int StartMode, out string ErrorMessage)
        {
            // All five out values are assigned by WindowsService.GetServiceDetails and handed to
            // the COM caller untouched, so their content on a false result is whatever that method
            // left in them.
            return WindowsService.GetServiceDetails(ServiceName, out ServiceDescription, out Status, out CanStop, out StartMode, out ErrorMessage);
        }

        public bool WindowsService_StartService(string ServiceName, out string ErrorMessage)
        {
            return WindowsService.StartService(ServiceName, out ErrorMessage);
        }

        public bool WindowsService_Exist(string ServiceName)
        {
            // Unlike the other service wrappers this one has no ErrorMessage out parameter, so a
            // caller cannot tell a missing service from a failed lookup by this call alone.
            return WindowsService.Exist(ServiceName);
        }

        public bool WindowsService_StopService(string ServiceName, out string ErrorMessage)
        {
            return WindowsService.StopService(ServiceName, out ErrorMessage);
        }
        #endregion

        #region Cryptography

        public string Cryptography_EncryptMessage(CryptographyAlgorithm Algorithm, string PlainMessage, string Key)
        {
            // Only the message methods let the caller choose an algorithm; the byte-array methods
            // below take a key but no algorithm argument, so the algorithm they use cannot be
            // picked from COM.
            return Cryptography.EncryptMessage(Algorithm, PlainMessage, Key);
        }

        public string Cryptography_EncryptByteArrayAsString(byte[] PlainBytes, string Key)
        {
            return Cryptography.EncryptByteArrayAsString(PlainBytes, Key);
        }

        public string Cryptography_DecryptMessage(CryptographyAlgorithm Algorithm, string CypherMessage, string Key)
        {
            return Cryptography.DecryptMessage(Algorithm, CypherMessage, Key);
        }

        public byte[] Cryptography_EncryptByteArray(byte[] PlainBytes, string Key)
        {
            return Cryptography.EncryptByteArray(PlainBytes, Key);
        }

        public byte[] Cryptography_DecryptByteArray(string CypherBytes, string Key)
        {
            // The two DecryptByteArray overloads differ only in whether the cypher arrives as a
            // string or as a byte array; both return the plain bytes and share the same key
            // argument.
            return Cryptography.DecryptByteArray(CypherBytes, Key);
        }

        public byte[] Cryptography_DecryptByteArray(byte[] CypherBytes, string Key)
        {
            return Cryptography.DecryptByteArray(CypherBytes, Key);
        }
        #endregion

        #region ZIP

        // Create a ZIP archive at the specified path
        public bool ZIP_ZIPFile(string ZIPFileName, string FileToZIP)
        {
            // Message receives the text ZIP.ZIPFile produces and is then dropped, so a COM caller
            // only learns success or failure from the bool and never sees why a ZIP failed.
            string Message;
            return ZIP.ZIPFile(ZIPFileName, FileToZIP, out Message);
        }

        // Unpacks a ZIP file in the specified directory
        public bool ZIP_UnZIPFile(string ZIPFileToUnZIP, string DirectoryToPutUnZIP)
        {
            return ZIP.UnZIPFile(ZIPFileToUnZIP, DirectoryToPutUnZIP);
        }
        #endregion

        #region TAR

        // Create a TAR archive at the specified path
        public bool TAR_TarFile(string DirectoryToTar, string TarFileName)
        {
            string ErrorMessage = "";
            // Same pattern as ZIP_ZIPFile: ErrorMessage is discarded, and the empty initial value
            // is overwritten anyway because the called method must assign an out parameter. Note
            // the argument order is the reverse of ZIP_ZIPFile: source directory first, archive
            // name second.
            return Tar.TarFile(DirectoryToTar, TarFileName, out ErrorMessage);
        }

        // Unpacks a TAR file in the specified directory
        public bool TAR_UnTarFile(string TarFileName, string DirectoryToSaveUnTar)
        {
            // Unpacking takes archive name first and target directory second, and returns only a
            // bool with no error text.
            return Tar.UnTarFile(TarFileName, DirectoryToSaveUnTar);
        }
        #endregion

        #region BIGVariable

        // Detect whether the string contains a valid variable or not
        // parameter: StringToCheck The string to be checked
        public bool BIG_IsBIGVar(string StringToCheck)
        {
            return BIG.IsBIGVar(StringToCheck);
        }

        // Date to String
        public string BIG_GetDateWelbeRiaFormat(DateTime Date)
        {
            return BIG.GetDateWelbeRiaFormat(Date);
        }

        // TimeStamp to String
        public string BIG_GetTimeStampWelbeRiaFormat(DateTime TimeStamp)
        {
            // Milliseconds are always left out here; the caller has no parameter to request them.
            return BIG.GetTimeStampWelbeRiaFormat(TimeStamp, includeMilliseconds: false);
        }

        // String convertion in DateTime from WelbeRiaDataformat
        public DateTime BIG_GetDateTimeWelbeRiaFormat(string TimeStamp)
        {
            // Appending a space and trimming removes leading and trailing whitespace and turns a
            // null argument into an empty string, since null plus " " is " " and " " trimmed is
            // "". For example "  value " becomes "value" before parsing.
            return BIG.GetDateTimeWelbeRiaFormat((TimeStamp + " ").Trim());
        }

        // Example: string Value = “01 67 ff Fg”; byte[] = {0x01, 0x67,0xff, 0x0}
        // MaxPieces could be equals to -1 because the len of hex string doesn't indicate the len of the data
        // and byte could be represented with "decimal" hex or "truncated" hex. "Truncated" hex remains how is written,
        // instead "decimal" hex is always two chars from ffh to 0x00 and from 00h to 09h
        public byte[] BIG_GetByteArrayFromHexString(string HexString, int MaxPieces)
        {
            return BIG.GetByteArrayFromHexString(HexString, MaxPieces);
        }

        // Wait strategy used for check fail connection to GW and reset the counter
        // Return: waiting time in ms
        public int BIG_WaitStrategy(ref int ConnectionFailedCounter)
        {
            // Because ConnectionFailedCounter is passed by reference, BIG.WaitStrategy can change
            // the caller's variable; the caller must keep one counter across retries and pass that
            // same variable on every call for the returned wait time to follow the failure
            // history.
            return BIG.WaitStrategy(ref ConnectionFailedCounter);
        }

        // Return day of the week where 0 = Monday,..., 6 = Sunday
        public int BIG_DayOfTheWeek(DateTime Date)
        {
            return BIG.DayOfTheWeek(Date);
        }

        // Check corrispondence between a value and a MD5 Hash
        public bool BIG_VerifyMd5Hash(string Value, string Hash)
        {
            return BIG.VerifyMd5Hash(Value, Hash);
        }

        // Return a MD5 Hash from a string
        public string BIG_GetMd5Hash(string Value)
        {
            return BIG.GetMd5Hash(Value);
        }

        // Gets the value of the specified parameter from the command line
        public bool BIG_GetCommandLineArg(string Parameter, out string Value, string Default)
        {
            // The bool result and the Value out parameter are separate: Default goes to
            // BIG.GetCommandLineArg unchanged, and that method decides what Value holds when the
            // parameter is absent.
            return BIG.GetCommandLineArg(Parameter, out Value, Default);
        }

        // Join address and instance guid
        public string BIG_AddressJoin(string Address, string InstanceGUID)
        {
            return BIG.AddressJoin(Address, InstanceGUID);
        }

        // split address and instance guid,
        // if joined string is in possessio format the spilt read out the address and guid from it
        public bool BIG_AddressSplit(string JoinedString, out string Address, out string InstanceGUID)
        {
            // Both pieces come back through out parameters; the bool tells whether
            // BIG.AddressSplit accepted JoinedString.
            return BIG.AddressSplit(JoinedString, out Address, out InstanceGUID);
        }

        // Return a fixed number of digit string HEX value randomically
        public string BIG_GetRandomHexNumber(int digits)
        {
            // The generator is created per call and disposed when the using block ends, so no
            // random source is kept between calls.
            using (var random = new RNGCryptoServiceProvider())
            {
                // Integer division sizes the buffer at one byte per pair of hex digits: digits 5
                // gives 2 bytes, digits 4 gives 2 bytes, digits 0 gives an empty buffer and an
                // empty result.
                var bytes = new byte[digits / 2];
                random.GetBytes(bytes);

                // Format "X2" writes each byte as exactly two uppercase hex characters, keeping
                // leading zeros (a byte of 10 becomes "0A"), so the string length is always twice
                // the byte count.
                string hexString = string.Concat(bytes.Select(x => x.ToString("X2")).ToArray());
                string value = "", fill = "";

                // An odd count needs one more character than the byte pairs supply. A separate
                // random byte is reduced modulo 16 to a value from 0 to 15, and since 256 is a
                // multiple of 16 each of the 16 values is equally likely. "X" without a width
                // prints that value as a single uppercase hex character.
                if (digits % 2 != 0)
                {
                    var extra = new byte[1];
                    random.GetBytes(extra);
                    fill = (extra[0] % 16).ToString("X");
                }

                // Trace for digits 5: two bytes give four characters, the odd branch adds one, so
                // the result has exactly five uppercase hex characters.
                value = hexString + fill;
                return value;
            }
        }

        // Returns true if the HTML Code in input is valid
        public bool BIG_IsValidHTML(string text)
        {
            return BIG.IsValidHTML(text);
        }

        public bool BIG_IsValidIPAddress(string IPAddress)
        {
            return BIG.IsValidIPAddress(IPAddress);
        }

        public bool BIG_IsValidGuidAddress(string GuidAddress)
        {
            return BIG.IsValidGuidAddress(GuidAddress);
        }

        public bool BIG_IsValidGuid(string Guid)
        {
            return BIG.IsValidGuid(Guid);
        }

        public string BIG_GetHexStringFromByteArray(byte[] ByteArray, bool UseSpaceSeparator)
        {
            // The third argument to BIG.GetHexStringFromByteArray is fixed at false, so COM
            // callers can only choose the separator and not that option.
            return BIG.GetHexStringFromByteArray(ByteArray, UseSpaceSeparator, false);
        }

        public string BIG_GetStringFromHexString(string HexString)
        {
            return BIG.GetStringFromHexString(HexString);
        }

        public string BIG_GetStringFromByteArray(byte[] ByteArray, bool UseSpaceSeparator)
        {
            // Takes the same separator flag as BIG_GetHexStringFromByteArray but calls a different
            // BIG method.
            return BIG.GetStringFromByteArray(ByteArray, UseSpaceSeparator);
        }

        public double BIG_GetFahrenheitTemperature(double CelsiusTemperature)
        {
            return BIG.GetFahrenheitTemperature(CelsiusTemperature);
        }

        public double BIG_GetCelsiusTemperature(double FahrenheitTemperature)
        {
            return BIG.GetCelsiusTemperature(FahrenheitTemperature);
        }

        public bool BIG_ByteArraysEqual(byte[] ByteArray1, byte[] ByteArray2)
        {
            return BIG.ByteArraysEqual(ByteArray1, ByteArray2);
        }

        public string BIG_FormatCustomerStaffDetail(string Surname, string Name, string City)
        {
            // Each part gets a trailing space but, unlike the other padded wrappers, nothing is
            // trimmed here, so "Ab" reaches BIG.FormatCustomerStaffDetail as "Ab " and a null part
            // arrives as a single space. Any trimming is left to that method.
            Surname += " "; Name += " "; City += " ";
            return BIG.FormatCustomerStaffDetail(Surname, Name, City);
        }

        public int BIG_GetRequestedOperandsByLogicOperator(BIGLogicOperator Operator)
        {
            // The operator enum is passed through as is; the count of operands it requires comes
            // from BIG.
            return BIG.GetRequestedOperandsByLogicOperator(Operator);
        }

        #endregion BIGVariable

        #region Registry

        public bool Registry_WriteKeyIntoReg(string Key, string Item, string Value, bool CreateNotFound, string RootKey)
        {
            // RootKey travels as a string, and CreateNotFound is handed to
            // Registry.WriteKeyIntoReg unchanged; this wrapper adds no handling of its own.
            return Registry.WriteKeyIntoReg(Key, Item, Value, CreateNotFound, RootKey);
        }

        public string Registry_GetDecryptedKeyFromReg(string Key, string Item, string Default, bool CreateNotFound, string RootKey)
        {
            // Each Decrypted getter mirrors one plain getter further down with an identical
            // parameter list. The two groups differ only in which Registry method serves the read,
            // so swapping a call between them compiles silently.
            return Registry.GetDecryptedKeyFromReg(Key, Item, Default, CreateNotFound, RootKey);
        }

        public int Registry_GetDecryptedKeyFromRegAsInt(string Key, string Item, int Default, bool CreateNotFound, string RootKey)
        {
            return Registry.GetDecryptedKeyFromRegAsInt(Key, Item, Default, CreateNotFound, RootKey);
        }

        public bool Registry_GetDecryptedKeyFromRegAsBool(string Key, string Item, bool Default, bool CreateNotFound, string RootKey)
        {
            return Registry.GetDecryptedKeyFromRegAsBool(Key, Item, Default, CreateNotFound, RootKey);
        }

        public bool Registry_IsKeyPresentIntoReg(string Key, string RootKey)
        {
            // Checks a key only, with no Item argument, unlike every getter in this region.
            return Registry.IsKeyPresentIntoReg(Key, RootKey);
        }

        public string Registry_GetKeyFromReg(string Key, string Item, string Default, bool CreateNotFound, string RootKey)
        {
            return Registry.GetKeyFromReg(Key, Item, Default, CreateNotFound, RootKey);
        }

        public int Registry_GetKeyFromRegAsInt(string Key, string Item, int Default, bool CreateNotFound, string RootKey)
        {
            return Registry.GetKeyFromRegAsInt(Key, Item, Default, CreateNotFound, RootKey);
        }

        public bool Registry_GetKeyFromRegAsBool(string Key, string Item, bool Default, bool CreateNotFound, string RootKey)
        {
            return Registry.GetKeyFromRegAsBool(Key, Item, Default, CreateNotFound, RootKey);
        }
        #endregion

        #region Conversion

        public short Conversion_GetBitFromBoolean(bool Value)
        {
            // The result is a short, while Conversion_GetBooleanFromBit takes a string, so the
            // output of one cannot be passed to the other without conversion.
            return Conversion.GetBitFromBoolean(Value);
        }

        public bool Conversion_GetBooleanFromBit(string Value)
        {
            return Conversion.GetBooleanFromBit(Value);
        }

        public byte[] Conversion_StrToByteArray(string str)
        {
            // StrToByteArray and ByteArrayToString map between string and bytes in opposite
            // directions; the encoding used is decided inside Conversion.
            return Conversion.StrToByteArray(str);
        }

        public string Conversion_ByteArrayToString(byte[] ByteArray)
        {
            return Conversion.ByteArrayToString(ByteArray);
        }

        // Convert integer in hex string
        public string Conversion_IntToHexString(int Value, int Lenght)
        {
            // Lenght is passed through with the name it has; the resulting width and any padding
            // are decided by Conversion.IntToHexString.
            return Conversion.IntToHexString(Value, Lenght);
        }

        public string Conversion_DateTimeToSQL(DateTime DateTimeToConvert)
        {
            // The DateTime-to-SQL and float-to-SQL helpers return strings meant for SQL text; the
            // exact form comes from Conversion.
            return Conversion.DateTimeToSQL(DateTimeToConvert);
        }

        // Replaces single single quotation marks ("'") with two
        public string Conversion_StrToSQL(string str)
        {
            return Conversion.StrToSQL(str);
        }

        public string Conversion_FloatToSQL(double Value)
        {
            return Conversion.FloatToSQL(Value);
        }

        public string Conversion_SQLToStr(string str)
        {
            return Conversion.SQLToStr(str);
        }

        #endregion

        #region ConnectionString

        // Convert string received from Delphi to the form acceptable for the ADO.NET provider used
        // Also works with SQLNCli10 provider
        public string ConnectionString_GetConnectionStringForDotNet2(string strConnDB)
        {
            return ConnectionString.GetConnectionStringForDotNet2(strConnDB);
        }

        // Check if a database connection via a specific connection string is possible or no
        public bool ConnectionString_CheckDBConnection(string SQLDBConnectionString, out string ExceptionMessage)
        {
            // Returns false with the exception text in ExceptionMessage when Conversion cannot
            // connect, so the caller gets the reason without an exception crossing the COM
            // boundary.
            return ConnectionString.CheckDBConnection(SQLDBConnectionString, out ExceptionMessage);
        }

        // Get the PC name from a connection string
        public bool ConnectionString_GetPCNameByDBConnectionString(string ConnectionString, out string PCName, string Default)
        {
            // The parameter is named ConnectionString and hides the class of the same name inside
            // this method. The class must therefore be written as global::BIG.Static.ConnectionString,
            // here and in the wrappers below that use the same parameter name. Renaming the
            // parameter would make the bare class name usable again.
            return global::BIG.Static.ConnectionString.GetPCNameByDBConnectionString(ConnectionString, out PCName, Default);
        }

        // Get the value of the specified parameter from a connection string
        public string ConnectionString_GetConnectionStringParameter(string ParameterName, string ConnectionString)
        {
            return global::BIG.Static.ConnectionString.GetConnectionStringParameter(ParameterName, ConnectionString);
        }

        // Set the value of the specified parameter in a connection string
        public string ConnectionString_SetConnectionStringParameter(string ParameterName, string ParameterValue, string ConnectionString)
        {
            return global::BIG.Static.ConnectionString.SetConnectionStringParameter(ParameterName, ParameterValue, ConnectionString);
        }

        public string ConnectionString_GetConnectionStringWithIntegratedSecurity(string ConnectionString)
        {
            // The three remaining helpers each take one connection string and return a rewritten
            // one; they differ in target database and security setting as their called methods
            // decide.
            return global::BIG.Static.ConnectionString.GetConnectionStringWithIntegratedSecurity(ConnectionString);
        }

        public string ConnectionString_GetConnectionStringMasterWithIntegratedSecurity(string ConnectionString)
        {
            return global::BIG.Static.ConnectionString.GetConnectionStringMasterWithIntegratedSecurity(ConnectionString);
        }

        public string ConnectionString_GetConnectionStringMasterWithOriginalSecurity(string ConnectionString)
        {
            return global::BIG.Static.ConnectionString.GetConnectionStringMasterWithOriginalSecurity(ConnectionString);
        }

        #endregion

        #region DB

        public short DB_Restore(string BackupFile, string DBAppConnectionString, string DBGatewaysConnectionString, out string ExceptionMessage)
        {
            // Each of the three strings is padded and trimmed, so a null argument becomes an empty
            // string and surrounding whitespace is removed before DB.Restore runs. The short
            // result and ExceptionMessage come straight from DB.Restore.
            BackupFile += " "; DBAppConnectionString += " "; DBGatewaysConnectionString += " ";
            return DB.Restore(BackupFile.Trim(), DBAppConnectionString.Trim(), DBGatewaysConnectionString.Trim(), out ExceptionMessage);
        }

        public short DB_Backup(string BackupFile, string DBAppConnectionString, string DBGatewaysConnectionString, out string ExceptionMessage)
        {
            BackupFile += " "; DBAppConnectionString += " "; DBGatewaysConnectionString += " ";
            // Same preparation as DB_Restore: null becomes empty and outer whitespace goes before
            // DB.Backup sees the strings.
            return DB.Backup(BackupFile.Trim(), DBAppConnectionString.Trim(), DBGatewaysConnectionString.Trim(), out ExceptionMessage);
        }

        public string DB_GetDatabaseParameter(string SQLDBConnection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName, string ValueFieldName, string Default)
        {
            // The raw connection string goes through two steps: Conversion.DelphiValueToString
            // first, then GetConnectionStringForDotNet2, the same conversion exposed by
            // ConnectionString_GetConnectionStringForDotNet2. The bare ConnectionString class name
            // works here because no parameter in this method shadows it. The trailing true is
            // fixed and cannot be set from COM.
            return DB.GetDatabaseParameter(ConnectionString.GetConnectionStringForDotNet2(Conversion.DelphiValueToString(SQLDBConnection)), SettingsTable, FilterFields, FilterValues, ParameterFieldName, ParameterName, ValueFieldName, Default, true);
        }

        public int DB_GetDatabaseParameterAsInt(string SQLDBConnection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName, string ValueFieldName, int Default)
        {
            // Same two-step connection conversion and fixed trailing true as
            // DB_GetDatabaseParameter; only the Default type and the DB method differ.
            return DB.GetDatabaseParameterAsInt(ConnectionString.GetConnectionStringForDotNet2(Conversion.DelphiValueToString(SQLDBConnection)), SettingsTable, FilterFields, FilterValues, ParameterFieldName, ParameterName, ValueFieldName, Default, true);
        }

        public bool DB_GetDatabaseParameterAsBool(string SQLDBConnection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName, string ValueFieldName, bool Default)
        {
            return DB.GetDatabaseParameterAsBool(ConnectionString.GetConnectionStringForDotNet2(Conversion.DelphiValueToString(SQLDBConnection)), SettingsTable, FilterFields, FilterValues, ParameterFieldName, ParameterName, ValueFieldName, Default, true);
        }

        public bool DB_SetDatabaseParameter(string SQLDBConnection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName, string FieldNameValue, string ValueToSet)
        {
            // Gets the same connection conversion as the getters but passes no trailing flag,
            // because DB.SetDatabaseParameter is called with one argument fewer.
            return DB.SetDatabaseParameter(ConnectionString.GetConnectionStringForDotNet2(Conversion.DelphiValueToString(SQLDBConnection)), SettingsTable, FilterFields, FilterValues, ParameterFieldName, ParameterName, FieldNameValue, ValueToSet);
        }

        public int DB_GetBackupFileCompatibilityVersion(string BackupFile, string DBConnectionString)
        {
            BackupFile += " "; DBConnectionString += " ";
            // Both strings are padded and trimmed, so a null argument becomes an empty string
            // before DB.GetBackupFileCompatibilityVersion runs.
            return DB.GetBackupFileCompatibilityVersion(BackupFile.Trim(), DBConnectionString.Trim());
        }

        public bool DB_GetBackupFileVersion(string BackupFile, string DBConnectionString, out int MajorVersion, out int MinorVersion, out string ExceptionMessage)
        {
            BackupFile += " "; DBConnectionString += " ";
            // Same null-to-empty and trim preparation; MajorVersion, MinorVersion and
            // ExceptionMessage are whatever DB.GetBackupFileVersion assigns.
            return DB.GetBackupFileVersion(BackupFile.Trim(), DBConnectionString.Trim(), out MajorVersion, out MinorVersion, out ExceptionMessage);
        }

        #endregion

        #region StringToEnum

        public string ServiceNameFromGatewayKind(GatewayKind Kind)
        {
            return StringToEnum.ServiceNameFromGatewayKind(Kind);
        }

        #endregion

        #region MakeMessage

        public string MakeMessage_MakeWriteSetupMessage(long MessageID, string InstanceGUID, string Configuration, bool Force, bool Save)
        {
            // This class does not generate MessageID values; every MakeMessage wrapper that takes
            // one relies on the caller to supply it.
            return MakeMessage.MakeWriteSetupMessage(MessageID, InstanceGUID, Configuration, Force, Save);
        }

        public string MakeMessage_MakeAcknowledgeMessage(long MessageID, string MessageResult, string ErrorCode, string ErrorMessage, string Parameters)
        {
            return MakeMessage.MakeAcknowledgeMessage(MessageID, MessageResult, ErrorCode, ErrorMessage, Parameters);
        }

        public string MakeMessage_MakeDataMessage(long MessageID, string GatewayDataKind, string InstanceGUID, string Address, string TechValue, string Value, string HiLevelDataFormat, Priority Priority, UpdateCase UpdateCase, string SourceClientInstanceGUID)
        {
            return MakeMessage.MakeDataMessage(MessageID, GatewayDataKind, InstanceGUID, Address, TechValue, Value, HiLevelDataFormat, Priority, UpdateCase, SourceClientInstanceGUID);
        }

        public string MakeMessage_MakeReadMessage(long MessageID, string InstanceGUID, string Address, int ReadFrom, Priority Priority)
        {
            return MakeMessage.MakeReadMessage(MessageID, InstanceGUID, Address, ReadFrom, Priority);
        }

        public string MakeMessage_MakeWriteMessage(long MessageID, string InstanceGUID, string Address, string Value, Priority Priority, WriteCase WriteCase, string SourceClientGUID)
        {
            return MakeMessage.MakeWriteMessage(MessageID, InstanceGUID, Address, Value, Priority, WriteCase, SourceClientGUID);
        }

        public string MakeMessage_MakeConfigAddMessage(long MessageID, string Name, string InstanceGUID, string Address, string GatewayDataFormat, Priority Priority, string RelatedAddress, bool Force)
        {
            return MakeMessage.MakeConfigAddMessage(MessageID, Name, InstanceGUID, Address, GatewayDataFormat, Priority, RelatedAddress, Force);
        }

        public string MakeMessage_MakeSetupInfoMessage(string InstanceGUID, string GatewayName)
        {
            // The only message builder here without a MessageID parameter.
            return MakeMessage.MakeSetupInfoMessage(InstanceGUID, GatewayName);
        }

        public string MakeMessage_MakeGetInfoMessage(long MessageID, string InstanceGUID, int InfoCode)
        {
            return MakeMessage.MakeGetInfoMessage(MessageID, InstanceGUID, InfoCode);
        }

        public string MakeMessage_MakeInfoMessage(long MessageID, bool SpontaneousEmission, string InstanceGUID, InfoLevel InfoLevel, int InfoCode, string InfoDescription, string InfoParametersXML)
        {
            // InfoParametersXML is passed as a string and not checked here; any validation happens
            // in MakeMessage.MakeInfoMessage.
            return MakeMessage.MakeInfoMessage(MessageID, SpontaneousEmission, InstanceGUID, InfoLevel, InfoCode, InfoDescription, InfoParametersXML);
        }
        #endregion

        #region AccessControl

        public bool AccessControl_SplitCardDataWCP(string Value, out int PlantID, out ulong PasswordCode, out CardType CardType, out DateTime ExpirationDate)
        {
            // The pad-and-trim makes a null Value arrive as an empty string and strips outer
            // whitespace, exactly as the string-returning overload further down does.
            Value += " ";
            return AccessControl.SplitCardDataWCP(Value.Trim(), out PlantID, out PasswordCode, out CardType, out ExpirationDate);
        }

        public CardExpirationState AccessControl_GetCardExpirationState(ManufacturerSystem ManufacturerSystem, string ValidFromDateAsString, string ExpirationDateAsString)
        {
            string ValidFromDate = ValidFromDateAsString; // Date valid from in BIG.Static date format (converted in date inside)
            string ExpirationDate = ExpirationDateAsString; // Expiration in BIG.Static date format (converted in date inside)

            // Both strings reach the date parser as given, without the pad-and-trim step that
            // BIG_GetDateTimeWelbeRiaFormat applies.
            return AccessControl.GetCardExpirationState(ManufacturerSystem, BIG.GetDateTimeWelbeRiaFormat(ValidFromDate), BIG.GetDateTimeWelbeRiaFormat(ExpirationDate));
        }

        /// <summary>
        /// Same decoding as the DateTime overload above, but the expiration date is returned as
        /// text; COM callers pick between them by the type of the last out parameter.
        /// </summary>
        public bool AccessControl_SplitCardDataWCP(string Value, out int PlantID, out ulong PasswordCode, out CardType CardType, out string ExpirationDateAsString)
        {
            Value += " "; // FIX: this avoid a bug in Delphi for which the last character of a string is always deleted
            DateTime ExpirationDate;

            // On success only the date part is returned, through the same formatter as
            // BIG_GetDateWelbeRiaFormat. A caller that needs the full DateTime uses the DateTime
            // overload above.
            if (AccessControl.SplitCardDataWCP(Value.Trim(), out PlantID, out PasswordCode, out CardType, out ExpirationDate))
            {
                ExpirationDateAsString = BIG.GetDateWelbeRiaFormat(ExpirationDate);
                return true;
            }
            else
            {
                // On failure the date text is set to an empty string and false is returned;
                // PlantID, PasswordCode and CardType still hold whatever
                // AccessControl.SplitCardDataWCP assigned, so they should not be used when the
                // result is false.
                ExpirationDateAsString = "";
                return false;
            }
        }

        public bool AccessControl_SplitCardDataMifare(string Value, out int PlantID, out ulong PasswordCode, out int CardType, out DateTime ExpirationDate, out int Group, out int Pos, out int Credit)
        {
            // Writing (Value + " ").Trim() inline has the same effect as the two-step form in the
            // other overloads: null becomes empty and outer whitespace is removed.
            return AccessControl.SplitCardDataMifare((Value + " ").Trim(), out PlantID, out PasswordCode, out CardType, out ExpirationDate, out Group, out Pos, out Credit);
        }

        /// <summary>
        /// For Mifare the card type is a plain int, whereas the WCP and 5577 methods use the
        /// CardType enum.
        /// </summary>
        public bool AccessControl_SplitCardDataMifare(string Value, out int PlantID, out ulong PasswordCode, out int CardType, out string ExpirationDateAsString, out int Group, out int Pos, out int Credit)
        {
            Value += " "; // FIX: this avoid a bug in Delphi for which the last character of a string is always deleted
            DateTime ExpirationDate;

            if (AccessControl.SplitCardDataMifare(Value.Trim(), out PlantID, out PasswordCode, out CardType, out ExpirationDate, out Group, out Pos, out Credit))
            {
                ExpirationDateAsString = BIG.GetDateWelbeRiaFormat(ExpirationDate);
                return true;
            }
            else
            {
                // As in the WCP overload, a failed split yields an empty date string and false,
                // while the other out values keep what AccessControl.SplitCardDataMifare assigned.
                ExpirationDateAsString = "";
                return false;
            }
        }

        public bool AccessControl_SplitCardData5577(string Value, out int PlantID, out ulong PasswordCode, out CardType CardType, out DateTime ExpirationDate)
        {
            // Same inline null-to-empty and trim preparation as the Mifare DateTime overload.
            return AccessControl.SplitCardData5577((Value + " ").Trim(), out PlantID, out PasswordCode, out CardType, out ExpirationDate);
        }

        public bool AccessControl_SplitCardData5577(string Value, out int PlantID, out ulong PasswordCode, out CardType CardType, out string ExpirationDateAsString)
        {
            Value += " "; // FIX: this avoid a bug in Delphi for which the last character of a string is always deleted
            DateTime ExpirationDate;

            if (AccessControl.SplitCardData5577(Value.Trim(), out PlantID, out PasswordCode, out CardType, out ExpirationDate))
            {
                // On success only the date part is returned as text, as in the WCP and Mifare
                // string overloads.
                ExpirationDateAsString = BIG.GetDateWelbeRiaFormat(ExpirationDate);
                return true;
            }
            else
            {
                // An empty string marks the date as absent on failure; callers should check the
                // bool before reading any out value.
                ExpirationDateAsString = "";
                return false;
            }
        }


        /// <summary>
        /// The Make methods accept only a DateTime expiration, with no string overload, so a date
        /// obtained as text from a Split overload must be converted back before building card data.
        /// </summary>
        public string AccessControl_MakeCardDataWCP(int PlantID, ulong PasswordCode, CardType CardType, DateTime ExpirationDate)
        {
            return AccessControl.MakeCardDataWCP(PlantID, PasswordCode, CardType, ExpirationDate);
        }

        public string AccessControl_MakeCardDataMifare(int PlantID, ulong PasswordCode, int CardType, DateTime ExpirationDate, bool ExistPos, bool IsPos, int Pos, int Group, int Credit)
        {
            // ExistPos, IsPos and Pos are passed separately and unchanged; how they combine in the
            // card data is decided by AccessControl.MakeCardDataMifare.
            return AccessControl.MakeCardDataMifare(PlantID, PasswordCode, CardType, ExpirationDate, ExistPos, IsPos, Pos, Group, Credit);
        }

        public string AccessControl_MakeCardData5577(int PlantID, ulong PasswordCode, DateTime ExpirationDate)
        {
            // Takes no card type, although the 5577 Split methods return one.
            return AccessControl.MakeCardData5577(PlantID, PasswordCode, ExpirationDate);
        }


        public bool AccessControl_ManufacturerSystemsCompatible(ManufacturerSystem ManufacturerSystem1, ManufacturerSystem ManufacturerSystem2)
        {
            return AccessControl.ManufacturerSystemsCompatible(ManufacturerSystem1, ManufacturerSystem2);
        }

        public bool AccessControl_ManufacturerSystemsCardKindCompatible(ManufacturerSystem ManufacturerSystem1, CardKind CardKind)
        {
            return AccessControl.ManufacturerSystemsCardKindCompatible(ManufacturerSystem1, CardKind);
        }

        public string AccessControl_GetHexStringForPlantCode(int PlantCode, ManufacturerSystem ManufacturerSystem)
        {
            return AccessControl.GetHexStringForPlantCode(PlantCode, ManufacturerSystem);
        }

        public CardEnvironmentColor AccessControl_GetCardEnvironmentColor(bool Card_BusWritten, CardState Card_State, bool CardEnvironment_IsValid, AccessStrategy Environment_AccessStrategy)
        {
            // Four independent inputs select the color; the mapping lives entirely in
            // AccessControl.GetCardEnvironmentColor.
            return AccessControl.GetCardEnvironmentColor(Card_BusWritten, Card_State, CardEnvironment_IsValid, Environment_AccessStrategy);
        }

        public CardImageColor AccessControl_GetCardImageColor(CardState State, CardExpirationState ExpirationState, bool BusWritten, bool IsValid)
        {
            return AccessControl.GetCardImageColor(State, ExpirationState, BusWritten, IsValid);
        }

        public CardEnvironmentRoomColor AccessControl_GetCardEnvironmentRoomColor(EnvironmentDeviceLockedState DeviceLockedState)
        {
            return AccessControl.GetCardEnvironmentRoomColor(DeviceLockedState);
        }

        #endregion

        #region KNX

        public bool KNX_IsValidGroupAddress(string Address)
        {
            return KNX.IsValidGroupAddress(Address);
        }

        public string KNX_GetGatewayDataFormatDPTFromEISType(string EISType)
        {
            return KNX.GetGatewayDataFormatDPTFromEISType(EISType);
        }

        public int KNX_AddressToHandle(string GroupAddress, out int Levels)
        {
            // AddressToHandle and HandleToAddress work as a pair: the level count returned here
            // through Levels must be kept with the handle and passed back to KNX_HandleToAddress
            // to rebuild the address.
            return KNX.AddressToHandle(GroupAddress, out Levels);
        }

        public string KNX_HandleToAddress(int Handle, int Levels, AddressKind AddressKind)
        {
            return KNX.HandleToAddress(Handle, Levels, AddressKind);
        }

        public bool KNX_Decode3LevelAddress(string Address, out int MainGroup, out int MiddleGroup, out int SubGroup)
        {
            // The three group parts come back through out parameters; the bool tells whether
            // KNX.Decode3LevelAddress could read Address in the three-level form.
            return KNX.Decode3LevelAddress(Address, out MainGroup, out MiddleGroup, out SubGroup);
        }

        #endregion

        #region Address
        public string GetWMPAddressFromCustomIDName(int CustomID, string Name)
        {
            return BIG.GetWMPAddressFromCustomIDName(CustomID, Name);
        }

        public string GetBlueWaveAddressFromCustomIDName(int CustomID, bool AccessCode, bool ValidAccess, bool AlarmAddress)
        {
            return BIG.GetBlueWaveAddressFromCustomIDName(CustomID, AccessCode, ValidAccess, AlarmAddress);
        }

        public string GetEnvironmentAddressFromCustomIDName(int CustomID, string Name)
        {
            return BIG.GetEnvironmentAddressFromCustomIDName(CustomID, Name);
        }

        public string GetAreaAddressFromCustomIDName(int CustomID, string Name)
        {
            return BIG.GetAreaAddressFromCustomIDName(CustomID, Name);
        }

        public string GetMaintenancePartialAddressFromMaintenanceID(int CustomID, string Name)
        {
            // The parameters are named CustomID and Name, although the method name refers to a
            // maintenance ID; both go to BIG unchanged.
            return BIG.GetMaintenancePartialAddressFromMaintenanceID(CustomID, Name);
        }

        public string GetNewAddressOnAddressAndChangeMethod(string OldAddress, string ChangeMethod)
        {
            // The wrapper name omits the String suffix of the BIG method it calls.
            return BIG.GetNewAddressOnAddressAndChangeMethodString(OldAddress, ChangeMethod);
        }

        public string GetSIPAddressFromSIPNumberName(int SipNumber, string Name)
        {
            return BIG.GetSIPAddressFromSIPNumberName(SipNumber, Name);
        }

        public string GetPhysicalAddressFromIPPort(string IP, string Port)
        {
            // The port goes in as a string here but comes back as an int from
            // GetIPPortFromPhysicalAddress, so a round trip changes its type.
            return BIG.GetPhysicalAddressFromIPPort(IP, Port);
        }

        public bool GetIPPortFromPhysicalAddress(string PhysicalAddress, out string IP, out int Port)
        {
            return BIG.GetIPPortFromPhysicalAddress(PhysicalAddress, out IP, out Port);
        }
        #endregion


        #region SaltoIS

        public void SaltoIS_DecodeReadedCard(string LT, out int EncoderNumber, out SaltoIS_LTCardType CardType, out string RoomNumber1, out string RoomNumber2, out string RoomNumber3, out string RoomNumber4, out bool Valid, out SaltoIS_LTCardCopyNumber CopyNumber, out string GrantedAuth, out string StartingDate, out string ExpirationDate, out string OperatorName_CardNumber)
        {
            DateTime DStartingDate, DExpirationDate;

            // The two dates arrive as DateTime locals and are turned into strings only after
            // decoding, so COM callers receive text for them.
            SaltoXS4_ProAccessHamsIS.DecodeReadedCard(LT, out EncoderNumber, out CardType, out RoomNumber1, out RoomNumber2, out RoomNumber3, out RoomNumber4, out Valid, out CopyNumber, out GrantedAuth, out DStartingDate, out DExpirationDate, out OperatorName_CardNumber);

            // Both dates keep their milliseconds here, while BIG_GetTimeStampWelbeRiaFormat passes
            // includeMilliseconds: false. Code that parses or compares strings from both sources
            // has to allow for that part.
            StartingDate = BIG.GetTimeStampWelbeRiaFormat(DStartingDate, includeMilliseconds: true);
            ExpirationDate = BIG.GetTimeStampWelbeRiaFormat(DExpirationDate, includeMilliseconds: true);
        }

        #endregion

        #region OTHER

        public bool SendMail(string MailServer, int Port, string SMTPUser, string SMTPPassword, string SenderName, string SenderMail, string ReceiverMail, string MessageObject, string MessageBody, bool EnableSSL = false, bool EnableTLS = false)
        {
            // Mail priority is fixed at Normal. EnableSSL and EnableTLS default to false, so a
            // caller that omits them sends with both turned off.
            return Mail.SendMail(MailServer, Port, SMTPUser, SMTPPassword, SenderName, SenderMail, ReceiverMail, MessageObject, MessageBody, System.Net.Mail.MailPriority.Normal, EnableSSL, EnableTLS);
        }

        #endregion
    }
}
