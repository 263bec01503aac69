namespace BIGServer3
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // The members of the [ComImport] classes that their coclass interfaces (CoClassInterfaces.cs)
    // and IBIGServer3 add: properties and methods the callers use, all served by the COM object.

    public partial class BIGServerClass
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void RefreshProcedureForDBChanges();
        public virtual extern string CryptoKey { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern User CurrentUserLogged { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern string DBConnectionString { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern int DecimalDigits { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern int GatewayCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern bool IsUserLogged { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern string MachineName { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern bool MasterGatewayConnected { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern string MasterGatewayHost { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern int MasterGatewayPort { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern bool UpdateNotTreeAddresses { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern bool UseCryptography { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern Node UserLoggedTree { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }

    public partial class ClientGatewayClass
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void RefreshProcedureForDBChanges();
        public virtual extern string CryptoKey { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern User CurrentUserLogged { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern string DBConnectionString { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern int DecimalDigits { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern int GatewayCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern bool IsUserLogged { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern string MachineName { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern bool MasterGatewayConnected { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern string MasterGatewayHost { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern int MasterGatewayPort { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern bool UpdateNotTreeAddresses { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern bool UseCryptography { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern Node UserLoggedTree { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }

    public partial class AddressClass
    {
        public virtual extern string Address { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern int AddressKindDBID { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern object DefaultValue { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern string GatewayDataFormat { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern string InstanceGUID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern int MethodsCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern string Name { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern Priority Priority { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern bool ReadOnly { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern bool SingleChangeableState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern int StatesCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern string Value { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern bool ValueAssigned { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }

    public partial class GatewayClass
    {
        public virtual extern bool DeviceConnected { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern string GUID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern int Kind { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }

    public partial class NodeClass
    {
        public virtual extern bool Populated { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern Address Address2Address([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In, MarshalAs(UnmanagedType.BStr)] string Address);
    }

    public partial class ScenarioClass
    {
        public virtual extern int CommandsCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern int DBID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern int Duration { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern string Name { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    }

    public partial class ScenarioCommandClass
    {
        public virtual extern string Address { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern string AddressName { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern string InstanceGUID { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern OperationKind OperationKind { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern int Timing { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        public virtual extern object Value { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    }

    public partial class UserClass
    {
        public virtual extern string UserCultureCode { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern string UserCultureName { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        public virtual extern string UserName { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }
}
