/*
 * Imports a single scenario command as a COM class. MoveUp and MoveDown take no arguments and
 * return nothing. Save and Execute both return a bool with an error code in ErrCode. Execute puts
 * that out parameter before the BSTR instance GUID.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("28C7D72E-004A-476B-8640-DF3F16020657")]
    public partial class ScenarioCommandClass : IScenarioCommand, ScenarioCommand
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xd1)]
        public virtual extern void MoveUp();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(210)]
        public virtual extern void MoveDown();
        [DispId(0xd3), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool Save(out int ErrCode);
        [DispId(0xda), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool Execute(out int ErrCode, [In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID);
    }
}
