/*
 * Declares a user object as a dual COM interface, so each call is forwarded to the COM object and
 * has no managed body. MediaCount/Media, ScenarioCount/Scenarios and UserGroupCount/UserGroupIDs
 * each pair a count with an indexed getter. Early-bound calls on a dual interface use vtable slots
 * in declaration order, so reordering or inserting members here sends calls to the wrong methods
 * even when every DispId is still correct.
 */
namespace BIGServer3
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [Guid("277FC15D-3B4E-43FF-B86F-494E86BCE814")]
    public interface IUser
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xd3)]
        bool PopulateMedia([In] MediaKind Kind);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xd4)]
        int MediaCount([In] MediaKind Kind);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xd5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Media Media([In] MediaKind Kind, [In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xd6)]
        bool PopulateScenarios();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xd7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Scenario Scenarios([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xd8)]
        int ScenarioCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xd9)]
        int UserGroupCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xda)]
        int UserGroupIDs([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xdb)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Media GetMediaByDBID([In] int DBID, [In] bool PopulateIfNotFound);
        /// <summary>
        /// DispId 220 is 0xdc, the value between GetMediaByDBID (0xdb) and GetFavouriteMedia
        /// (0xdd).
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(220)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Scenario GetScenarioByDBID([In] int DBID, [In] bool PopulateIfNotFound);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xdd)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Media GetFavouriteMedia([In] MediaKind Kind);
        /// <summary>
        /// 0xcc (204) lies below the 0xd3-0xdd run above it. DispIds are scoped to each interface,
        /// so IUserGroup.PopulateTree can reuse 0xcc without a clash.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xcc)]
        bool PopulateTree([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In] bool UseUserGroupsSettings, [In] bool ForceReload, [In] bool LoadGatewayVariables);
    }
}
