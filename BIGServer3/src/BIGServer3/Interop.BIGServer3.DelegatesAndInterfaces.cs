/*
 * Declares the managed side of a COM type library. It holds event handler delegate types and
 * COM-imported interfaces whose calls reach native objects through their interface pointers. The
 * missing-XML-comment warning 1591 is switched off around these declarations and restored at the
 * end.
 */
#pragma warning disable 1591

namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComVisible(false) keeps the delegate out of any type library exported from this assembly.
    /// Address arrives as a COM interface pointer alongside an error code and a request ID.
    /// </summary>
    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventAddressAddedEventHandler([In][MarshalAs(UnmanagedType.Interface)] Address Address, [In] int ErrCode, [In] long MessageRequestID);

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventAddressUpdatedEventHandler();

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventWelbeRiaClientListUpdatedEventHandler();

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventMasterGatewayConnectionEventHandler([In] bool SpontaneousEmission);

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventScenarioSynchronizedEventHandler([In] int ScenarioDBID, [In] bool SynchronizedState);

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventTreePopulatedEventHandler([In] TreeKind TreeKind);

    /// <summary>
    /// TypeLibType 4160 combines TypeLibTypeFlags.FDual and FDispatchable. Members can therefore be
    /// called through the vtable or through IDispatch by their DispId.
    /// </summary>
    [ComImport, TypeLibType((short)4160), Guid("7B161DA8-BB06-4854-8DEA-39B645818D67")]
    public interface IGateway
    {
        [DispId(216)]
        bool Save();
    }

    [ComImport, TypeLibType((short)4160), Guid("1AF01E35-07E4-460A-8C98-9FEEF43E38E8")]
    public interface IMedia
    {
        /// <summary>
        /// The bool result reports success, and ErrCode carries a numeric code that the caller
        /// reads after the call returns.
        /// </summary>
        [DispId(212)]
        bool Save(out int ErrCode);
    }

    [ComImport, Guid("F55C98E9-A313-440A-9604-813882138F11"), TypeLibType((short)4160)]
    public interface INode
    {
        /// <summary>
        /// Returns the child at Index as a Node that wraps the native interface pointer.
        /// </summary>
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Node Children([In] int Index);
        [DispId(219)]
        bool Save();
        [DispId(226)]
        void ReloadPermissionWithUserGroupSettings([In] int UserID);
        [DispId(228)]
        void LoadAddChildren([In] bool Force);
        [DispId(233)]
        void ReloadChild();
    }

    [ComImport, Guid("9BA38A2B-337F-42A9-9E85-F8EA656470CE"), TypeLibType((short)4160)]
    public interface IPermissionObject
    {
        [DispId(203)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SelectResult([In] int Index);
    }

    [ComImport, Guid("975A20B0-AD3E-41F4-AFF1-36A476A4B351"), TypeLibType((short)4160)]
    public interface IScenario
    {
        [DispId(205)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ScenarioCommand Commands([In] int Index);
        [DispId(206)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ScenarioCommand NewCommand();
        [DispId(207)]
        bool LoadCommands();
        [DispId(209)]
        bool RemoveCommand([In][MarshalAs(UnmanagedType.Interface)] ScenarioCommand ScenarioCommand);
        [DispId(210)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ScenarioCommand GetScenarioCommandByDBID([In] int DBID);
        [DispId(212)]
        bool Save(out int ErrCode);
        /// <summary>
        /// InstanceGUID is passed as a BSTR, and the returned BSTR is converted to a managed
        /// string.
        /// </summary>
        [DispId(213)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Execute([In][MarshalAs(UnmanagedType.BStr)] string InstanceGUID);
        [DispId(215)]
        void StopExecute([In][MarshalAs(UnmanagedType.BStr)] string InstanceGUID);
        [DispId(217)]
        bool Undo();
        [DispId(220)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ScheduleName([In] int Index);
        /// <summary>
        /// Declaration order, not DispId, fixes each member's vtable slot. Moving this member,
        /// whose DispId 211 is lower than its neighbours', would change which native method a
        /// vtable call reaches.
        /// </summary>
        [DispId(211)]
        bool ContainsExecuteScenarioCommand([In] int ScenarioDBID);
        [DispId(216)]
        bool IsSynchronized([In][MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In][MarshalAs(UnmanagedType.BStr)] string Address, [In] bool ForceCheck);
    }

    [ComImport, TypeLibType((short)4160), Guid("253BE528-E9F3-45C6-B0F0-EFCE7169C2FB")]
    public interface IScenarioCommand
    {
        [DispId(209)]
        void MoveUp();
        [DispId(210)]
        void MoveDown();
        [DispId(211)]
        bool Save(out int ErrCode);
        /// <summary>
        /// ErrCode precedes InstanceGUID, matching the native parameter order. Swapping them would
        /// break the call.
        /// </summary>
        [DispId(218)]
        bool Execute(out int ErrCode, [In][MarshalAs(UnmanagedType.BStr)] string InstanceGUID);
    }
}

#pragma warning restore 1591
