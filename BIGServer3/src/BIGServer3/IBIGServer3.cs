namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The server's main dual interface. BIGServerClass implements it member for member, with the
    /// same DispIds; the properties callers set and read follow the methods.
    /// </summary>
    [ComImport, TypeLibType((short)4160), Guid("8BC2CECB-A5A4-4905-BAD4-605638E349F0")]
    public interface IBIGServer3
    {
        [DispId(201)]
        bool PopulateTree([In] bool ForceReload, [In] bool LoadLeaves);
        [DispId(209)]
        bool GetUpdatedAddresses([MarshalAs(UnmanagedType.BStr), Out] out string InstanceGUID, [MarshalAs(UnmanagedType.BStr), Out] out string Address, [MarshalAs(UnmanagedType.BStr), Out] out string Value, [MarshalAs(UnmanagedType.BStr), Out] out string TechValue, [MarshalAs(UnmanagedType.BStr), Out] out string FormattedValue, [Out] out int NodeIndex, [MarshalAs(UnmanagedType.BStr), Out] out string TimeStamp, [Out] out Priority Priority, [MarshalAs(UnmanagedType.BStr), Out] out string HiLevelDataFormat, [Out] out int UpdateCase, [MarshalAs(UnmanagedType.BStr), Out] out string SourceClientGUID);
        [DispId(204)]
        bool Login([In, MarshalAs(UnmanagedType.Struct)] object UserName, [In, MarshalAs(UnmanagedType.Struct)] object Password, [In, MarshalAs(UnmanagedType.BStr)] string StartingCultureCode, [In, MarshalAs(UnmanagedType.BStr)] string Tag);
        [DispId(207)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Gateway Gateway([In] int Index);
        [DispId(210)]
        bool PopulateScenarios();
        [DispId(213)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Scenario Scenarios([In] int Index);
        [DispId(214)]
        int ScenarioCount();
        [DispId(219)]
        bool ConnectToMasterGateway();
        [DispId(221)]
        bool GetInfoFromGateway([In] int InfoCode, [In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, [Out] out long MessageID);
        [DispId(222)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Scenario NewScenario();
        [DispId(223)]
        bool RemoveScenario([In, MarshalAs(UnmanagedType.Interface)] Scenario Scenario);
        [DispId(215)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Scenario GetScenarioByDBID([In] int DBID, [In] bool PopulateIfNotFound);
        [DispId(224)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetSystemPassword();
        [DispId(225)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Gateway GatewayByInstanceGUID([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID);
        [DispId(226)]
        bool PopulateGatewaysInfo();
        [DispId(228)]
        void CommandsExecute([In, MarshalAs(UnmanagedType.Struct)] object Commands);
        [DispId(229)]
        bool Write([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, [In, MarshalAs(UnmanagedType.Struct)] object Address, [In, MarshalAs(UnmanagedType.Struct)] object Value, [In] int Time, [Out] out long MessageID, [In, MarshalAs(UnmanagedType.Struct), Optional, DefaultParameterValue("")] object StateAddress_InstanceGUID, [In, MarshalAs(UnmanagedType.Struct), Optional, DefaultParameterValue("")] object StateAddress_Address, [In, MarshalAs(UnmanagedType.Struct), Optional, DefaultParameterValue("")] object StateValue, [In, Optional, DefaultParameterValue(false)] bool Evaluate, [In, Optional, DefaultParameterValue(Priority.prDefault)] Priority Priority, [In, Optional, DefaultParameterValue(WriteCase.wcWrite)] WriteCase WriteCase);
        [DispId(230)]
        bool Read([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, [In, MarshalAs(UnmanagedType.Struct)] object Address, [In] int Time, [In] ReadFrom ReadFrom, [Out] out long MessageID, [In, Optional, DefaultParameterValue(Priority.prDefault)] Priority Priority);
        [DispId(231)]
        bool Refresh([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, [In, MarshalAs(UnmanagedType.Struct)] object Address, [In, MarshalAs(UnmanagedType.Struct)] object Value, [In] int Time, [In, MarshalAs(UnmanagedType.Struct)] object HiLevelDataFormat, [Out] out long MessageID, [In, Optional, DefaultParameterValue(Priority.prDefault)] Priority Priority, [In, MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("")] string DestinationClientGUID);
        [DispId(232)]
        bool SpecialFunction([In, MarshalAs(UnmanagedType.Struct)] object FunctionCode, [In, MarshalAs(UnmanagedType.Struct)] object FunctionParameter1, [In, MarshalAs(UnmanagedType.Struct)] object FunctionParameter2, [In, MarshalAs(UnmanagedType.Struct)] object FunctionParameter3, [In, MarshalAs(UnmanagedType.Struct)] object FunctionParameter4, [Out] out long MessageID);
        [DispId(233)]
        bool Logout();
        [DispId(237)]
        bool WriteWaiting([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, [In, MarshalAs(UnmanagedType.Struct)] object Address, [In, MarshalAs(UnmanagedType.Struct)] object Value, [Out] out long MessageID, [In, MarshalAs(UnmanagedType.Struct)] object StateAddress_InstanceGUID, [In, MarshalAs(UnmanagedType.Struct)] object StateAddress_Address, [In, MarshalAs(UnmanagedType.Struct)] object StateValue, [In] bool Evaluate, [In] Priority Priority, [In, MarshalAs(UnmanagedType.Struct)] object WriteCase, [In] int Timeout, [MarshalAs(UnmanagedType.Struct), Out] out object ErrorValue);
        [DispId(238)]
        bool ReadWaiting([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, [In, MarshalAs(UnmanagedType.Struct)] object Address, [Out] out long MessageID, [In, MarshalAs(UnmanagedType.Struct)] object ReadFrom, [In] Priority Priority, [In] int Timeout, [MarshalAs(UnmanagedType.Struct), Out] out object ValueReaded);
        [DispId(241)]
        bool UpdateDB([In] bool ForceUpdate);
        [DispId(243)]
        bool ChangeLanguage([In, MarshalAs(UnmanagedType.BStr)] string CultureCode);
        [DispId(244)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string CurrentLanguage([MarshalAs(UnmanagedType.Struct), Out] out object Language);
        [DispId(242)]
        int DBVersion();
        [DispId(239)]
        void SetClientInfo([In, MarshalAs(UnmanagedType.BStr)] string OS, [In, MarshalAs(UnmanagedType.BStr)] string MachineName, [In, MarshalAs(UnmanagedType.BStr)] string BindIP, [In] int BindPort, [In, MarshalAs(UnmanagedType.BStr)] string Tag);
        [DispId(245)]
        int WelbeRiaClientCount();
        [DispId(246)]
        [return: MarshalAs(UnmanagedType.Interface)]
        WelbeRiaClient WelbeRiaClients([In] int Index);
        [DispId(247)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GUID();
        [DispId(249)]
        bool LoadUserPermissionObjects([In, MarshalAs(UnmanagedType.BStr)] string ObjectTableName, [In, MarshalAs(UnmanagedType.BStr)] string ObjectTableIDFieldName, [In, MarshalAs(UnmanagedType.BStr)] string SelectFields, [In, MarshalAs(UnmanagedType.BStr)] string UserGroupObjectTableName, [In, MarshalAs(UnmanagedType.BStr)] string UserGroupObjectTableIDObjectFieldName, [In, MarshalAs(UnmanagedType.BStr)] string UserGroupObjectTableIDUserGroupFieldName, [In, MarshalAs(UnmanagedType.BStr)] string UserObjectTableName, [In, MarshalAs(UnmanagedType.BStr)] string UserObjectTableIDObjectFieldName, [In, MarshalAs(UnmanagedType.BStr)] string UserObjectTableIDUserFieldName, [In] int UserID, [In, MarshalAs(UnmanagedType.BStr)] string OrderByField, [In, MarshalAs(UnmanagedType.BStr)] string WhereClause);
        [DispId(250)]
        int UserPermissionObjectsCount();
        [DispId(251)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PermissionObject UserPermissionObject([In] int Index);
        [DispId(253)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string WelbeRiaFloatToStr([In] double Float, [In] int DecimalDigits);
        [DispId(254)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string WelbeRiaDateToStr([In] double Date);
        [DispId(255)]
        bool PopulateUsers();
        [DispId(256)]
        int UserCount();
        [DispId(257)]
        [return: MarshalAs(UnmanagedType.Interface)]
        User Users([In] int Index);
        [DispId(258)]
        bool PopulateUserGroups();
        [DispId(259)]
        int UserGroupCount();
        [DispId(260)]
        [return: MarshalAs(UnmanagedType.Interface)]
        UserGroup UserGroups([In] int Index);
        [DispId(261)]
        [return: MarshalAs(UnmanagedType.Interface)]
        User GetUserByDBID([In] int DBID, [In] bool PopulateIfNotFound);
        [DispId(262)]
        [return: MarshalAs(UnmanagedType.Interface)]
        UserGroup GetUserGroupByDBID([In] int DBID, [In] bool PopulateIfNotFound);
        [DispId(263)]
        bool PopulateMedia([In] MediaKind Kind);
        [DispId(264)]
        int MediaCount([In] MediaKind Kind);
        [DispId(265)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Media Media([In] MediaKind Kind, [In] int Index);
        [DispId(266)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Media GetMediaByDBID([In] int DBID, [In] bool PopulateIfNotFound);
        [DispId(267)]
        bool LoadGroupPermissionObject([In, MarshalAs(UnmanagedType.BStr)] string ObjectTableName, [In, MarshalAs(UnmanagedType.BStr)] string ObjectTableIDFieldName, [In, MarshalAs(UnmanagedType.BStr)] string SelectFields, [In, MarshalAs(UnmanagedType.BStr)] string UserGroupObjectTableName, [In, MarshalAs(UnmanagedType.BStr)] string UserGroupObjectTableIDObjectFieldName, [In, MarshalAs(UnmanagedType.BStr)] string UserGroupObjectTableIDUserGroupFieldName, [In] int GroupID, [In, MarshalAs(UnmanagedType.BStr)] string OrderByField, [In, MarshalAs(UnmanagedType.BStr)] string WhereClause);
        [DispId(268)]
        int GroupPermissionObjectCount();
        [DispId(269)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PermissionObject GroupPermissionObject([In] int Index);
        [DispId(270)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Media NewMedia();
        [DispId(271)]
        bool WriteSetupGateway([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In, MarshalAs(UnmanagedType.BStr)] string Configuration, [In] bool Force, [In] bool Save, [Out] out long MessageID);
        [DispId(272)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Gateway NewGateway();
        [DispId(273)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOneAddressSetupMessageBody([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.BStr)] string Address, [In, MarshalAs(UnmanagedType.BStr)] string GatewayDataFormat, [In] Priority Priority, [In, MarshalAs(UnmanagedType.BStr)] string RelatedAddresses);
        [DispId(274)]
        void ResetOperationToConfim();
        [DispId(275)]
        void AddOperationToConfirm([In] long MessageID);
        [DispId(277)]
        bool CheckOperationToConfirm();
        [DispId(278)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string WelbeRiaTimeToStr([In] double Time, [In] bool UseSeconds);
        [DispId(279)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string WelbeRiaTimeAndDayToStr([In] double Time, [In] int Day, [In] bool UseSeconds);
        [DispId(280)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string WelbeRiaClockAndOptionsToStr([In] double Date, [In] double Time, [In] int Day, [In] bool F, [In] bool WD, [In] bool NWD, [In] bool NY, [In] bool ND, [In] bool NDOW, [In] bool NT, [In] bool SUTI, [In] bool CLQ);
        [DispId(281)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string WelbeRiaClockToStr([In] double Date, [In] double Time, [In] int Day);
        [DispId(282)]
        double WelbeRiaStrToDate([In, MarshalAs(UnmanagedType.BStr)] string DateString);
        [DispId(283)]
        double WelbeRiaStrToTime([In, MarshalAs(UnmanagedType.BStr)] string TimeString);
        [DispId(284)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string WelbeRiaDateTimeToStr([In] double DateTime, [In] bool ShowSeconds, [In] bool ShowMSeconds);
        [DispId(285)]
        double WelbeRiaStrToDateTime([In, MarshalAs(UnmanagedType.BStr)] string DateTimeString);
        [DispId(220)]
        bool RequestOperation([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In, MarshalAs(UnmanagedType.BStr)] string Address, [In, MarshalAs(UnmanagedType.BStr)] string Value, [In] int OperationKind, [In] int Kind, [In] int Priority);
        [DispId(287)]
        bool GetAddressValue([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In, MarshalAs(UnmanagedType.BStr)] string Address, [MarshalAs(UnmanagedType.BStr), Out] out string Value);
        [DispId(292)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string WelbeRiaStrToDateToStr([In, MarshalAs(UnmanagedType.BStr)] string DateString);
        [DispId(293)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string WelbeRiaStrToTimeToStr([In, MarshalAs(UnmanagedType.BStr)] string TimeString, [In] bool UseSeconds);
        [DispId(294)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOneSettingSetupMessageBody([In] SettingOperation Operation, [In, MarshalAs(UnmanagedType.BStr)] string SettingName, [In, MarshalAs(UnmanagedType.BStr)] string SettingValue);
        [DispId(295)]
        bool IsWelbeRiaClientConnectedByTag([In, MarshalAs(UnmanagedType.BStr)] string Tag);
        [DispId(296)]
        int RequestedOperationCount([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID);
        [DispId(297)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetWelbeRiaClientInstanceGUIDByTag([In, MarshalAs(UnmanagedType.BStr)] string Tag);
        [DispId(299)]
        void Close();
        [DispId(300)]
        bool WriteSetupGateway_DeleteAllAddresses([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [Out] out long MessageID);
        [DispId(301)]
        AddressFormat GetAddressFormat([In, MarshalAs(UnmanagedType.BStr)] string Address);
        [DispId(206)]
        bool WriteSetupGateway_ReloadSettings([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [Out] out long MessageID);
        [DispId(212)]
        bool WriteSetupGateway_ReloadConfig([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [Out] out long MessageID);
        [DispId(302)]
        bool WriteSetupGateway_AddressesReadLogRefresh([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [Out] out long MessageID);
        [DispId(303)]
        bool WriteSetupGateway_ReadLogSettingsRefresh([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [Out] out long MessageID);
        [DispId(304)]
        bool StartPeriodicalRead([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, [In, MarshalAs(UnmanagedType.Struct)] object Addresses, [In, MarshalAs(UnmanagedType.Struct)] object WEBClientGUID, [In] int ReadInterval, [Out] out long MessageID);
        [DispId(305)]
        bool EndPeriodicalRead([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, [In, MarshalAs(UnmanagedType.Struct)] object Addresses, [In, MarshalAs(UnmanagedType.Struct)] object WEBClientGUID, [Out] out long MessageID);
        [DispId(306)]
        int DBVersionExpected();
        [DispId(308)]
        [return: MarshalAs(UnmanagedType.Interface)]
        WelbeRiaClient WelbeRiaClientByInstanceGUID([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID);
        [DispId(310)]
        int GetAddressKindID([In] int GatewayKind, [In, MarshalAs(UnmanagedType.BStr)] string GatewayDataFormat, [In, MarshalAs(UnmanagedType.BStr)] string Name);
        [DispId(311)]
        void WEBClientLoginLogout([In, MarshalAs(UnmanagedType.BStr)] string GUID, [In] bool Login);
        [DispId(312)]
        void GatewayPingDevices([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In, MarshalAs(UnmanagedType.BStr)] string DEVICES_PHYSICALADDRESSES, [Out] out long MessageID);
        void RefreshProcedureForDBChanges();
        string CryptoKey { get; set; }
        User CurrentUserLogged { get; }
        string DBConnectionString { get; set; }
        int DecimalDigits { get; set; }
        int GatewayCount { get; }
        bool IsUserLogged { get; }
        string MachineName { get; }
        bool MasterGatewayConnected { get; }
        string MasterGatewayHost { get; set; }
        int MasterGatewayPort { get; set; }
        bool UpdateNotTreeAddresses { get; set; }
        bool UseCryptography { get; set; }
        Node UserLoggedTree { get; }
    }

    /// <summary>
    /// CoClass lets "new BIGServer()" create BIGServerClass. The interface joins the server methods
    /// with the events, so one reference serves both.
    /// </summary>
    [ComImport, CoClass(typeof(BIGServerClass)), Guid("8BC2CECB-A5A4-4905-BAD4-605638E349F0")]
    public interface BIGServer : IBIGServer3, IBIGServer3Events_Event
    {
    }
}
