namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    // CoClass interfaces: each names the class "new X()" creates and joins the default interface
    // with the properties callers read and set on the object.

    [ComImport, CoClass(typeof(AddressClass)), Guid("92116B8C-FF5C-4C17-B070-B85F3594F32E")]
    public interface Address : IAddress
    {
        string Address { get; }
        int AddressKindDBID { get; set; }
        object DefaultValue { get; }
        string GatewayDataFormat { get; }
        string InstanceGUID { get; }
        int MethodsCount { get; }
        string Name { get; }
        Priority Priority { get; }
        bool ReadOnly { get; }
        bool SingleChangeableState { get; }
        int StatesCount { get; }
        string Value { get; }
        bool ValueAssigned { get; }
    }

    [ComImport, CoClass(typeof(GatewayClass)), Guid("7B161DA8-BB06-4854-8DEA-39B645818D67")]
    public interface Gateway : IGateway
    {
        bool DeviceConnected { get; }
        string GUID { get; }
        int Kind { get; }
    }

    [ComImport, CoClass(typeof(MediaClass)), Guid("1AF01E35-07E4-460A-8C98-9FEEF43E38E8")]
    public interface Media : IMedia
    {
    }

    [ComImport, CoClass(typeof(NodeClass)), Guid("F55C98E9-A313-440A-9604-813882138F11")]
    public interface Node : INode
    {
        bool Populated { get; }
        [return: MarshalAs(UnmanagedType.Interface)]
        Address Address2Address([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In, MarshalAs(UnmanagedType.BStr)] string Address);
    }

    [ComImport, CoClass(typeof(PermissionObjectClass)), Guid("9BA38A2B-337F-42A9-9E85-F8EA656470CE")]
    public interface PermissionObject : IPermissionObject
    {
    }

    [ComImport, CoClass(typeof(ScenarioClass)), Guid("975A20B0-AD3E-41F4-AFF1-36A476A4B351")]
    public interface Scenario : IScenario
    {
        int CommandsCount { get; }
        int DBID { get; }
        int Duration { get; }
        string Name { get; set; }
    }

    [ComImport, CoClass(typeof(ScenarioCommandClass)), Guid("253BE528-E9F3-45C6-B0F0-EFCE7169C2FB")]
    public interface ScenarioCommand : IScenarioCommand
    {
        string Address { get; set; }
        string AddressName { get; set; }
        string InstanceGUID { get; set; }
        OperationKind OperationKind { get; set; }
        int Timing { get; set; }
        object Value { get; set; }
    }

    [ComImport, CoClass(typeof(UserClass)), Guid("277FC15D-3B4E-43FF-B86F-494E86BCE814")]
    public interface User : IUser
    {
        string UserCultureCode { get; }
        string UserCultureName { get; }
        string UserName { get; }
    }

    [ComImport, CoClass(typeof(UserGroupClass)), Guid("DACE2BD6-FBBC-49A7-9D01-54DC37FD7E8D")]
    public interface UserGroup : IUserGroup
    {
    }
}
