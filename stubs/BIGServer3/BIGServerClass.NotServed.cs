// Stands in for the BIGServer3 COM server: the members of IBIGServer3 that nothing in the project
// calls. The interface needs them; they are not served.
namespace BIGServer3
{
    using System;

    public partial class BIGServerClass
    {
        public virtual object GetSystemPassword() { throw new NotImplementedException(); }
        public virtual void CommandsExecute(object Commands) { throw new NotImplementedException(); }
        public virtual string CurrentLanguage(out object Language) { throw new NotImplementedException(); }
        public virtual bool LoadUserPermissionObjects(string ObjectTableName, string ObjectTableIDFieldName, string SelectFields, string UserGroupObjectTableName, string UserGroupObjectTableIDObjectFieldName, string UserGroupObjectTableIDUserGroupFieldName, string UserObjectTableName, string UserObjectTableIDObjectFieldName, string UserObjectTableIDUserFieldName, int UserID, string OrderByField, string WhereClause) { throw new NotImplementedException(); }
        public virtual int UserPermissionObjectsCount() { throw new NotImplementedException(); }
        public virtual PermissionObject UserPermissionObject(int Index) { throw new NotImplementedException(); }
        public virtual string WelbeRiaFloatToStr(double Float, int DecimalDigits) { throw new NotImplementedException(); }
        public virtual string WelbeRiaDateToStr(double Date) { throw new NotImplementedException(); }
        public virtual bool PopulateUsers() { throw new NotImplementedException(); }
        public virtual int UserCount() { throw new NotImplementedException(); }
        public virtual User Users(int Index) { throw new NotImplementedException(); }
        public virtual bool PopulateUserGroups() { throw new NotImplementedException(); }
        public virtual int UserGroupCount() { throw new NotImplementedException(); }
        public virtual UserGroup UserGroups(int Index) { throw new NotImplementedException(); }
        public virtual User GetUserByDBID(int DBID, bool PopulateIfNotFound) { throw new NotImplementedException(); }
        public virtual UserGroup GetUserGroupByDBID(int DBID, bool PopulateIfNotFound) { throw new NotImplementedException(); }
        public virtual bool PopulateMedia(MediaKind Kind) { throw new NotImplementedException(); }
        public virtual int MediaCount(MediaKind Kind) { throw new NotImplementedException(); }
        public virtual Media Media(MediaKind Kind, int Index) { throw new NotImplementedException(); }
        public virtual Media GetMediaByDBID(int DBID, bool PopulateIfNotFound) { throw new NotImplementedException(); }
        public virtual bool LoadGroupPermissionObject(string ObjectTableName, string ObjectTableIDFieldName, string SelectFields, string UserGroupObjectTableName, string UserGroupObjectTableIDObjectFieldName, string UserGroupObjectTableIDUserGroupFieldName, int GroupID, string OrderByField, string WhereClause) { throw new NotImplementedException(); }
        public virtual int GroupPermissionObjectCount() { throw new NotImplementedException(); }
        public virtual PermissionObject GroupPermissionObject(int Index) { throw new NotImplementedException(); }
        public virtual Media NewMedia() { throw new NotImplementedException(); }
        public virtual bool WriteSetupGateway(string InstanceGUID, string Configuration, bool Force, bool Save, out long MessageID) { throw new NotImplementedException(); }
        public virtual Gateway NewGateway() { throw new NotImplementedException(); }
        public virtual string GetOneAddressSetupMessageBody(string Name, string Address, string GatewayDataFormat, Priority Priority, string RelatedAddresses) { throw new NotImplementedException(); }
        public virtual void ResetOperationToConfim() { throw new NotImplementedException(); }
        public virtual void AddOperationToConfirm(long MessageID) { throw new NotImplementedException(); }
        public virtual bool CheckOperationToConfirm() { throw new NotImplementedException(); }
        public virtual string WelbeRiaTimeToStr(double Time, bool UseSeconds) { throw new NotImplementedException(); }
        public virtual string WelbeRiaTimeAndDayToStr(double Time, int Day, bool UseSeconds) { throw new NotImplementedException(); }
        public virtual string WelbeRiaClockAndOptionsToStr(double Date, double Time, int Day, bool F, bool WD, bool NWD, bool NY, bool ND, bool NDOW, bool NT, bool SUTI, bool CLQ) { throw new NotImplementedException(); }
        public virtual string WelbeRiaClockToStr(double Date, double Time, int Day) { throw new NotImplementedException(); }
        public virtual double WelbeRiaStrToDate(string DateString) { throw new NotImplementedException(); }
        public virtual double WelbeRiaStrToTime(string TimeString) { throw new NotImplementedException(); }
        public virtual string WelbeRiaDateTimeToStr(double DateTime, bool ShowSeconds, bool ShowMSeconds) { throw new NotImplementedException(); }
        public virtual double WelbeRiaStrToDateTime(string DateTimeString) { throw new NotImplementedException(); }
        public virtual bool RequestOperation(string InstanceGUID, string Address, string Value, int OperationKind, int Kind, int Priority) { throw new NotImplementedException(); }
        public virtual string WelbeRiaStrToDateToStr(string DateString) { throw new NotImplementedException(); }
        public virtual string WelbeRiaStrToTimeToStr(string TimeString, bool UseSeconds) { throw new NotImplementedException(); }
        public virtual string GetOneSettingSetupMessageBody(SettingOperation Operation, string SettingName, string SettingValue) { throw new NotImplementedException(); }
        public virtual int RequestedOperationCount(string InstanceGUID) { throw new NotImplementedException(); }
        public virtual bool WriteSetupGateway_DeleteAllAddresses(string InstanceGUID, out long MessageID) { throw new NotImplementedException(); }
        public virtual AddressFormat GetAddressFormat(string Address) { throw new NotImplementedException(); }
        public virtual bool StartPeriodicalRead(object InstanceGUID, object Addresses, object WEBClientGUID, int ReadInterval, out long MessageID) { throw new NotImplementedException(); }
        public virtual bool EndPeriodicalRead(object InstanceGUID, object Addresses, object WEBClientGUID, out long MessageID) { throw new NotImplementedException(); }
        public virtual int DBVersionExpected() { throw new NotImplementedException(); }
        public virtual WelbeRiaClient WelbeRiaClientByInstanceGUID(string InstanceGUID) { throw new NotImplementedException(); }
        public virtual int GetAddressKindID(int GatewayKind, string GatewayDataFormat, string Name) { throw new NotImplementedException(); }
        public virtual void WEBClientLoginLogout(string GUID, bool Login) { throw new NotImplementedException(); }
        public virtual void GatewayPingDevices(string InstanceGUID, string DEVICES_PHYSICALADDRESSES, out long MessageID) { throw new NotImplementedException(); }
    }
}
