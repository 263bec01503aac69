/*
 * Declares a user group as a dual COM interface. UserCount pairs with the indexed UsersID getter.
 * PopulateTree takes the same arguments as IUser.PopulateTree except UseUserGroupsSettings. Member
 * order fixes the vtable slots.
 */
namespace BIGServer3
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [Guid("DACE2BD6-FBBC-49A7-9D01-54DC37FD7E8D")]
    public interface IUserGroup
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xcb)]
        int UserCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xcc)]
        int UsersID([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xcd)]
        bool PopulateTree([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In] bool ForceReload, [In] bool LoadGatewayVariables);
    }
}
