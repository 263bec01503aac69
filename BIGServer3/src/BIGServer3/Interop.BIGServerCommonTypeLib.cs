/*
 * Imports a COM class whose methods have no managed bodies, so each call goes to the native object
 * and is matched by the dispatch ID on the method.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ClassInterface(ClassInterfaceType.None), Guid("DB79FA70-25AB-486A-9BA3-891C19F9E3AD"), ComImport()]
    public class UserGroupClass : IUserGroup, UserGroup
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
        public virtual extern int UserCount();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(204)]
        public virtual extern int UsersID([In] int Index);
        /// <summary>
        /// InstanceGUID is marshalled to native code as a COM BSTR string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(205)]
        public virtual extern bool PopulateTree([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In] bool ForceReload, [In] bool LoadGatewayVariables);
    }
}
