/*
 * Imports the native user class so managed code can call it through COM, and each extern method
 * hands its call to the native object by dispatch ID. Media and scenarios each have a populate
 * call, a count and an index accessor, and the media calls also take a MediaKind. Methods that
 * return objects wrap the native interface pointers as managed Media or Scenario objects.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [Guid("76572306-CF5F-4AB9-8BC3-3A9989EC70BF"), ComImport, ClassInterface(ClassInterfaceType.None)]
    public partial class UserClass : IUser, User
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(211)]
        public virtual extern bool PopulateMedia([In] MediaKind Kind);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(212)]
        public virtual extern int MediaCount([In] MediaKind Kind);
        /// <summary>
        /// Kind and Index are passed straight to native code, and the returned interface pointer is
        /// wrapped as a managed Media object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(213)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Media Media([In] MediaKind Kind, [In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(214)]
        public virtual extern bool PopulateScenarios();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(215)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Scenario Scenarios([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(216)]
        public virtual extern int ScenarioCount();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(217)]
        public virtual extern int UserGroupCount();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(218)]
        public virtual extern int UserGroupIDs([In] int Index);
        /// <summary>
        /// Looks up media by DBID rather than by index, and passes PopulateIfNotFound to the native
        /// method unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(219)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Media GetMediaByDBID([In] int DBID, [In] bool PopulateIfNotFound);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(220)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Scenario GetScenarioByDBID([In] int DBID, [In] bool PopulateIfNotFound);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(221)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Media GetFavouriteMedia([In] MediaKind Kind);
        /// <summary>
        /// Uses dispatch ID 204, outside the 211–221 range of the other methods here, and takes one
        /// more flag, UseUserGroupsSettings, than UserGroupClass.PopulateTree.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(204)]
        public virtual extern bool PopulateTree([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In] bool UseUserGroupsSettings, [In] bool ForceReload, [In] bool LoadGatewayVariables);
    }
}
