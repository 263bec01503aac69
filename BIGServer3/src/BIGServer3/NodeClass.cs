/*
 * Declares a COM-imported node class whose members have no managed bodies. The runtime sends each
 * extern call to the registered COM object, and callers reach that object through its DispId
 * values, so those values must not change.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ClassInterface None means callers reach members only through the implemented interfaces.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Guid("2AC4B3C9-35DD-4185-A6A1-5F5B8FD1A761"), ComImport]
    public partial class NodeClass : INode, Node
    {
        /// <summary>
        /// Returns the child marshaled as a COM interface pointer typed as Node, not as NodeClass.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Node Children([In] int Index);
        [DispId(0xdb), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool Save();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xe2)]
        public virtual extern void ReloadPermissionWithUserGroupSettings([In] int UserID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xe4)]
        public virtual extern void LoadAddChildren([In] bool Force);
        [DispId(0xe9), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ReloadChild();
    }
}
