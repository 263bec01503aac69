/*
 * Imports a scenario as a COM class whose extern methods forward to the COM object under the
 * listed DispIds. Commands, NewCommand and GetScenarioCommandByDBID hand out ScenarioCommand
 * interfaces, and RemoveCommand takes one back. Execute, StopExecute and IsSynchronized each take
 * an instance GUID string marshalled as a BSTR. Save reports success as a bool and writes the
 * error code to ErrCode.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None), Guid("A4E509AD-F095-414F-A05A-16EFDB0A4162"), ComImport]
    public partial class ScenarioClass : IScenario, Scenario
    {
        [DispId(0xcd), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ScenarioCommand Commands([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xce)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ScenarioCommand NewCommand();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xcf)]
        public virtual extern bool LoadCommands();
        [DispId(0xd1), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool RemoveCommand([In, MarshalAs(UnmanagedType.Interface)] ScenarioCommand ScenarioCommand);
        /// <summary>
        /// 210 is 0xd2, the value between RemoveCommand (0xd1) and ContainsExecuteScenarioCommand
        /// (0xd3).
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(210)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ScenarioCommand GetScenarioCommandByDBID([In] int DBID);
        [DispId(0xd4), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool Save(out int ErrCode);
        /// <summary>
        /// Returns a BSTR string. ScenarioCommandClass.Execute instead returns a bool with an out
        /// ErrCode, so the two Execute methods are not interchangeable.
        /// </summary>
        [DispId(0xd5), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string Execute([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID);
        [DispId(0xd7), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void StopExecute([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xd9)]
        public virtual extern bool Undo();
        /// <summary>
        /// DispId 220 is 0xdc, written in decimal like 210 above.
        /// </summary>
        [DispId(220), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ScheduleName([In] int Index);
        /// <summary>
        /// Takes a scenario DBID, the same kind of id that IUser.GetScenarioByDBID accepts.
        /// </summary>
        [DispId(0xd3), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool ContainsExecuteScenarioCommand([In] int ScenarioDBID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xd8)]
        public virtual extern bool IsSynchronized([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In, MarshalAs(UnmanagedType.BStr)] string Address, [In] bool ForceCheck);
    }
}
