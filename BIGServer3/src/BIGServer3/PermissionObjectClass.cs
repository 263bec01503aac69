/*
 * Imports a permission object as a COM class. SelectResult returns an indexed result as a BSTR,
 * which interop copies into a managed string and then frees.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None), Guid("380BEF16-5446-4911-AF22-4B43904BDED7"), ComImport]
    public class PermissionObjectClass : IPermissionObject, PermissionObject
    {
        [DispId(0xcb), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SelectResult([In] int Index);
    }
}
