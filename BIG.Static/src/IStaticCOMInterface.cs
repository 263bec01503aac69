/*
 * Declares one interface that gathers unrelated helper operations behind a single type: Windows
 * services, encryption, archives, registry, conversions, SQL connection strings and settings
 * tables, gateway message text, access-control card data, KNX addresses and mail. Many members
 * come in pairs whose signatures mirror each other, such as joining and splitting addresses,
 * making and splitting card data, or KNX handle and address. A value produced by one member of a
 * pair can therefore be passed to the other. Calls that can fail mostly return a bool or a status,
 * with details in out parameters. The interface itself fixes no order of calls and no shared
 * state.
 */
using System;


using BIG.Static.Enum;


namespace BIG.Static
{
    /// <summary>
    /// Implementations must assign every out parameter on every return path, failure paths
    /// included, because C# rejects a method that can return with one unassigned.
    /// </summary>
    public interface IStaticCOMInterface
    {
        //#region  Windows Service

        bool WindowsService_GetServiceDetails(String ServiceName, out string ServiceDescription, out string Status, out bool CanStop, out int StartMode, out string ErrorMessage);

        /// <summary>
        /// Same bool-plus-ErrorMessage shape as the stop and start-mode members, so callers can
        /// handle all three results alike.
        /// </summary>
        bool WindowsService_StartService(String ServiceName, out string ErrorMessage);
        /// <summary>
        /// Unlike its neighbours, this check has no out message, so a false result carries no
        /// reason with it.
        /// </summary>
        bool WindowsService_Exist(string ServiceName);

        bool WindowsService_StopService(string ServiceName, out string ErrorMessage);

        /// <summary>
        /// StartMode is a plain Int32 here, matching the int StartMode that
        /// WindowsService_GetServiceDetails returns, so a value read there can be passed back
        /// unchanged.
        /// </summary>
        bool SetServiceStartMode(string ServiceName, Int32 StartMode, out string ErrorMessage);
      

        //#endregion Windows Service

        //#region Cryptography


        string Cryptography_EncryptMessage(global::BIG.Static.Enum.CryptographyAlgorithm Algorithm, string PlainMessage, string Key);

        /// <summary>
        /// Takes no algorithm argument, unlike Cryptography_EncryptMessage, and returns text where
        /// Cryptography_EncryptByteArray returns bytes for the same arguments.
        /// </summary>
        string Cryptography_EncryptByteArrayAsString(byte[] PlainBytes, string Key);


        /// <summary>
        /// CryptographyAlgorithm here is the same enum that the encrypt member names with global::,
        /// reached through the using directive.
        /// </summary>
        string Cryptography_DecryptMessage(CryptographyAlgorithm Algorithm, string CypherMessage, string Key);

        byte[] Cryptography_EncryptByteArray(byte[] PlainBytes, string Key);

        /// <summary>
        /// The two DecryptByteArray overloads differ only in taking a string or a byte array, so a
        /// call with a bare null literal is ambiguous and does not compile; cast the null to pick
        /// one.
        /// </summary>
        byte[] Cryptography_DecryptByteArray(string CypherBytes, string Key);

        byte[] Cryptography_DecryptByteArray(byte[] CypherBytes, string Key);


     //#endregion Cryptography

        //#region  Zip / Unzip


        bool ZIP_ZIPFile(string ZIPFileName, string FileToZIP);

        bool ZIP_UnZIPFile(string ZIPFileToUnZIP, string DirectoryToPutUnZIP);

        bool TAR_TarFile(string DirectoryToTar, string TarFileName);

        bool TAR_UnTarFile(string TarFileName, string DirectoryToSaveUnTar);

     //#endregion Zip / UnZip


      //#region  BIG Tools


        bool BIG_IsBIGVar(string StringToCheck);

        string BIG_GetDateWelbeRiaFormat(System.DateTime Date);

        string BIG_GetTimeStampWelbeRiaFormat(System.DateTime TimeStamp);

        DateTime BIG_GetDateTimeWelbeRiaFormat(string TimeStamp);

        byte[] BIG_GetByteArrayFromHexString(string HexString, int MaxPieces);

        /// <summary>
        /// ConnectionFailedCounter is passed by ref, so the implementation can read and change the
        /// caller's own counter. It must be a variable or field, because a property cannot be
        /// passed by ref.
        /// </summary>
        int BIG_WaitStrategy(ref int ConnectionFailedCounter);


        int BIG_DayOfTheWeek(System.DateTime Date);

        bool BIG_VerifyMd5Hash(string Value, string Hash);

        string BIG_GetMd5Hash(string Value);

        bool BIG_GetCommandLineArg(string Parameter, out string Value, string Default);


        /// <summary>
        /// Builds the single string that BIG_AddressSplit takes apart again into Address and
        /// InstanceGUID.
        /// </summary>
        string BIG_AddressJoin(string Address, string InstanceGUID);

        string BIG_GetRandomHexNumber(int digits);


        /// <summary>
        /// Reverses BIG_AddressJoin; both out strings are assigned whatever the bool result, as C#
        /// requires of out parameters.
        /// </summary>
        bool BIG_AddressSplit(string JoinedString, out string Address, out string InstanceGUID);

        bool BIG_IsValidHTML(string text);
        bool BIG_IsValidIPAddress(String IPAddress);

        bool BIG_IsValidGuidAddress(string GuidAddress);


        bool BIG_IsValidGuid(string Guid);

        string BIG_GetHexStringFromByteArray(byte[] ByteArray, bool UseSpaceSeparator);

        string BIG_GetStringFromHexString(string HexString);

        string BIG_GetStringFromByteArray(byte[] ByteArray, bool UseSpaceSeparator);


        double BIG_GetFahrenheitTemperature(double CelsiusTemperature);

        double BIG_GetCelsiusTemperature(double FahrenheitTemperature);

        bool BIG_ByteArraysEqual(byte[] ByteArray1, byte[] ByteArray2);

        string BIG_FormatCustomerStaffDetail(string Surname, string Name, string City);

        int BIG_GetRequestedOperandsByLogicOperator(BIGLogicOperator Operator);


      // #endregion BIG Tools


      //#region  Registry


        bool Registry_WriteKeyIntoReg(string Key, string Item, string Value, bool CreateNotFound, string RootKey);

        /// <summary>
        /// Same parameter list as Registry_GetKeyFromReg, so callers switch between the decrypted
        /// and plain reads by member name alone.
        /// </summary>
        string Registry_GetDecryptedKeyFromReg(string Key, string Item, string Default, bool CreateNotFound, string RootKey);

        int Registry_GetDecryptedKeyFromRegAsInt(string Key, string Item, int Default, bool CreateNotFound, string RootKey);

        bool Registry_GetDecryptedKeyFromRegAsBool(string Key, string Item, bool Default, bool CreateNotFound, string RootKey);


        /// <summary>
        /// Takes no Item, unlike the read and write members, so it tests a key path only.
        /// </summary>
        bool Registry_IsKeyPresentIntoReg(string Key, string RootKey);


        string Registry_GetKeyFromReg(string Key, string Item, string Default, bool CreateNotFound, string RootKey);

        int Registry_GetKeyFromRegAsInt(string Key, string Item, int Default, bool CreateNotFound, string RootKey);

        bool Registry_GetKeyFromRegAsBool(string Key, string Item, bool Default, bool CreateNotFound, string RootKey);


      //#endregion Registry


        //#region  Conversion
 

        short Conversion_GetBitFromBoolean(bool Value);

        /// <summary>
        /// Takes a string, while Conversion_GetBitFromBoolean returns a short, so a round trip
        /// needs the short turned into text first.
        /// </summary>
        bool Conversion_GetBooleanFromBit(string Value);


        byte[] Conversion_StrToByteArray(string str);

        string Conversion_ByteArrayToString(byte[] ByteArray);

        /// <summary>
        /// Lenght is the parameter name as declared, and calls that use named arguments must spell
        /// it that way.
        /// </summary>
        string Conversion_IntToHexString(int Value, int Lenght);

        string Conversion_DateTimeToSQL(System.DateTime DateTimeToConvert);


        string Conversion_StrToSQL(string str);


        string Conversion_FloatToSQL(double Value);

        string Conversion_SQLToStr(string str);


   // #endregion Conversion

    //#region  Connection String


        string ConnectionString_GetConnectionStringForDotNet2(string strConnDB);

        /// <summary>
        /// Returns a bool and puts the failure text in ExceptionMessage, the same out name used by
        /// DB_Restore, DB_Backup and DB_GetBackupFileVersion.
        /// </summary>
        bool ConnectionString_CheckDBConnection(string SQLDBConnectionString, out string ExceptionMessage);

        bool ConnectionString_GetPCNameByDBConnectionString(string ConnectionString, out string PCName, string Default);


        string ConnectionString_GetConnectionStringParameter(string ParameterName, string ConnectionString);

        /// <summary>
        /// Returns the changed connection string rather than altering the argument, since .NET
        /// strings are immutable; callers must keep the returned value.
        /// </summary>
        string ConnectionString_SetConnectionStringParameter(string ParameterName, string ParameterValue, string ConnectionString);

        string ConnectionString_GetConnectionStringWithIntegratedSecurity(string ConnectionString);

        string ConnectionString_GetConnectionStringMasterWithIntegratedSecurity(string ConnectionString);

        string ConnectionString_GetConnectionStringMasterWithOriginalSecurity(string ConnectionString);


  //   #endregion Connection String



      //#region  DB


        short DB_Restore(string BackupFile, string DBAppConnectionString, string DBGatewaysConnectionString, out string ExceptionMessage);


        /// <summary>
        /// Returns a short status rather than a bool, like DB_Restore, and both take the
        /// application and gateways connection strings together.
        /// </summary>
        short DB_Backup(string BackupFile, string DBAppConnectionString, string DBGatewaysConnectionString, out string ExceptionMessage);


        /// <summary>
        /// FilterFields and FilterValues are separate arrays, so nothing in the signature ties
        /// their lengths or order together.
        /// </summary>
        string DB_GetDatabaseParameter(string SQLDBConnection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName, 
                                       string ValueFieldName, string Default);

        /// <summary>
        /// Same arguments as DB_GetDatabaseParameter except Default, whose type matches the return
        /// type; the bool form below follows the same pattern.
        /// </summary>
        int DB_GetDatabaseParameterAsInt(string SQLDBConnection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName,
         string ValueFieldName, int Default);

        bool DB_GetDatabaseParameterAsBool(string SQLDBConnection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName,
         string ValueFieldName, bool Default);


        /// <summary>
        /// Write counterpart of the parameter readers: the value column is called FieldNameValue
        /// here where they call it ValueFieldName, and there is no Default.
        /// </summary>
        bool DB_SetDatabaseParameter(string SQLDBConnection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName,
                                     string FieldNameValue, string ValueToSet);
 
      //#endregion DB



   //#region  Gateways


        bool DB_GetBackupFileVersion(string BackupFile, string DBConnectionString, out int MajorVersion, out int MinorVersion, out string ExceptionMessage);

        /// <summary>
        /// Returns a plain int with no out message, unlike DB_GetBackupFileVersion, which reports
        /// MajorVersion, MinorVersion and ExceptionMessage beside a bool.
        /// </summary>
        int DB_GetBackupFileCompatibilityVersion(string BackupFile, String DBConnectionString);

        string ServiceNameFromGatewayKind(GatewayKind Kind);

      //  #endregion Gateways

      //#region  MakeMessage


        string MakeMessage_MakeWriteSetupMessage(long MessageID, string InstanceGUID, string Configuration, bool Force, bool Save);

        string MakeMessage_MakeAcknowledgeMessage(long MessageID, string MessageResult, string ErrorCode, string ErrorMessage, string Parameters);

        /// <summary>
        /// Carries two instance identifiers, the target InstanceGUID and SourceClientInstanceGUID,
        /// plus Priority and UpdateCase enum values.
        /// </summary>
        string MakeMessage_MakeDataMessage(long MessageID, string GatewayDataKind, string InstanceGUID, string Address, string TechValue, string Value, string HiLevelDataFormat, 
                                           Priority Priority, UpdateCase UpdateCase, string SourceClientInstanceGUID);

        string MakeMessage_MakeReadMessage(long MessageID, string InstanceGUID, string Address, int ReadFrom, Priority Priority);

        string MakeMessage_MakeWriteMessage(long MessageID, string InstanceGUID, string Address, string Value, Priority Priority, 
                                            WriteCase WriteCase, string SourceInstanceGUID);

        string MakeMessage_MakeConfigAddMessage(long MessageID, string Name, string InstanceGUID, string Address, string GatewayDataFormat, Priority Priority, string RelatedAddress, bool Force);

        /// <summary>
        /// The only message builder with no MessageID argument; every other one takes a long
        /// MessageID first.
        /// </summary>
        string MakeMessage_MakeSetupInfoMessage(string InstanceGUID, string GatewayName);

        string MakeMessage_MakeGetInfoMessage(long MessageID, string InstanceGUID, int InfoCode);

        string MakeMessage_MakeInfoMessage(long MessageID, bool SpontaneousEmission, string InstanceGUID,
                                   InfoLevel InfoLevel, int InfoCode, string InfoDescription, string InfoParametersXML);

      //#endregion MakeMessage



      //#region  Access control

     

        CardExpirationState AccessControl_GetCardExpirationState(ManufacturerSystem ManufacturerSystem, string ValidFromDateAsString, string ExpirationDateAsString);


        /// <summary>
        /// Each split member for WCP, Mifare and 5577 has two overloads that differ only in
        /// returning the expiration as DateTime or as string. The type of the variable passed to
        /// out picks the overload, so out var cannot be used here: its type is not known before
        /// overload resolution.
        /// </summary>
        bool AccessControl_SplitCardDataWCP(string Value, out int PlantID, out ulong PasswordCode,
                                            out CardType CardType, out DateTime ExpirationDate);


        bool AccessControl_SplitCardDataWCP(string Value, out int PlantID, out ulong PasswordCode,
                                            out CardType CardType, out string ExpirationDateAsString);



        /// <summary>
        /// Mifare returns CardType as an int rather than the CardType enum used by WCP and 5577,
        /// and adds Group, Pos and Credit.
        /// </summary>
        bool AccessControl_SplitCardDataMifare(string Value, out int PlantID, out ulong PasswordCode,
                                               out int CardType, out DateTime ExpirationDate,
                                               out int Group, out int Pos, out int Credit);



        bool AccessControl_SplitCardDataMifare(string Value, out int PlantID, out ulong PasswordCode,
                                               out int CardType, out string ExpirationDateAsString,
                                               out int Group, out int Pos, out int Credit);



        bool AccessControl_SplitCardData5577(string Value, out int PlantID, out ulong PasswordCode,
                                             out CardType CardType, out DateTime ExpirationDate);

        bool AccessControl_SplitCardData5577(string Value, out int PlantID, out ulong PasswordCode,
                                             out CardType CardType, out string ExpirationDateAsString);


        string AccessControl_MakeCardDataWCP(int PlantID, ulong PasswordCode, CardType CardType, DateTime ExpirationDate);


        /// <summary>
        /// ExistPos and IsPos go in beside Pos, but the Mifare split members return only Pos, so
        /// those two flags have no out counterpart there.
        /// </summary>
        string AccessControl_MakeCardDataMifare(int PlantID, ulong PasswordCode, int CardType, DateTime ExpirationDate, bool ExistPos, bool IsPos, int Pos, int Group, int Credit);



        /// <summary>
        /// Takes no CardType, although both 5577 split overloads return one.
        /// </summary>
        string AccessControl_MakeCardData5577(int PlantID, ulong PasswordCode, DateTime ExpirationDate);

        bool AccessControl_ManufacturerSystemsCompatible(ManufacturerSystem ManufacturerSystem1, ManufacturerSystem ManufacturerSystem2);

        bool AccessControl_ManufacturerSystemsCardKindCompatible(ManufacturerSystem ManufacturerSystem1, CardKind CardKind);


        string AccessControl_GetHexStringForPlantCode(int PlantCode, ManufacturerSystem ManufacturerSystem);


        CardEnvironmentColor AccessControl_GetCardEnvironmentColor(bool Card_BusWritten, CardState Card_State, bool CardEnvironment_IsValid, AccessStrategy Environment_AccessStrategy);




        CardImageColor AccessControl_GetCardImageColor(CardState State, CardExpirationState ExpirationState, bool BusWritten, bool IsValid);


        CardEnvironmentRoomColor AccessControl_GetCardEnvironmentRoomColor(EnvironmentDeviceLockedState DeviceLockedState);


      // #endregion Access control


      //#region  Knx


        bool KNX_IsValidGroupAddress(string Address);

        string KNX_GetGatewayDataFormatDPTFromEISType(string EISType);



       /// <summary>
       /// Levels comes back through out so it can be passed, with the handle, to
       /// KNX_HandleToAddress to rebuild the address in the chosen AddressKind.
       /// </summary>
       int KNX_AddressToHandle(string GroupAddress, out int Levels);

        string KNX_HandleToAddress(int Handle, int Levels, AddressKind AddressKind);

        /// <summary>
        /// The three out ints must be assigned even when the bool result is false.
        /// </summary>
        bool KNX_Decode3LevelAddress(String Address, out int MainGroup, out int MiddleGroup, out int SubGroup);

      //#endregion Knx

        string GetWMPAddressFromCustomIDName(int CustomID, string Name);


        string GetSIPAddressFromSIPNumberName(int SipNumber, string Name);
        /// <summary>
        /// Port goes in as a string here but comes back as an int from
        /// GetIPPortFromPhysicalAddress, so a round trip changes its type.
        /// </summary>
        string GetPhysicalAddressFromIPPort(string IP, string Port);
        bool GetIPPortFromPhysicalAddress(string PhysicalAddress, out string IP, out int Port);
        /// <summary>
        /// Unlike the other address builders, this takes three flags instead of a Name.
        /// </summary>
        string GetBlueWaveAddressFromCustomIDName(int CustomID, bool AccessCode, bool ValidAccess, bool AlarmAddress);
        string GetEnvironmentAddressFromCustomIDName(int CustomID, string Name);
        string GetAreaAddressFromCustomIDName(int CustomID, string Name);
        string GetMaintenancePartialAddressFromMaintenanceID(int CustomID, string Name);
        string GetNewAddressOnAddressAndChangeMethod(string OldAddress, string ChangeMethod);

        //  #region Save LT Card

        void SaltoIS_DecodeReadedCard(string LT, out int EncoderNumber, out SaltoIS_LTCardType CardType,
                                                        out string RoomNumber1, out string RoomNumber2, out string RoomNumber3, out string RoomNumber4,
                                                        out bool Valid, out SaltoIS_LTCardCopyNumber CopyNumber, out string GrantedAuth,
                                                        out string StartingDate, out string ExpirationDate, out string OperatorName_CardNumber);


        #region  send mail
    

        /// <summary>
        /// The false defaults for EnableSSL and EnableTLS are copied into each call site from the
        /// declaration the caller compiles against. A call through this interface uses these values
        /// even if an implementing class declares other defaults.
        /// </summary>
        bool SendMail(string MailServer, int Port, string SMTPUser, string SMTPPassword, string SenderName, string SenderMail, string ReceiverMail,
                       string MessageObject, string MessageBody,bool EnableSSL=false,bool EnableTLS = false);


        #endregion  send mail
    }

}
