/*
 * Declares a dual COM interface for an address object. It is ComImport and every method is
 * InternalCall, so the runtime forwards each call to an external COM implementation. Callers read,
 * write and refresh a value and get a message identifier back through an out parameter. They can
 * also look up method and state objects by index, value or name, fetch current or previous
 * formatted text, save, and link or unlink device properties. Member order fixes the vtable slots
 * and each DispId fixes the late-bound identity, so both must match the COM type exactly.
 */
namespace BIGServer3 {
    /// <summary>
    /// IAddress
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("92116B8C-FF5C-4C17-B070-B85F3594F32E")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface IAddress {
        
        /// <summary>
        /// Returns a bool and passes back a 64-bit MessageID through an out parameter, a pattern
        /// that Write, Refresh and WriteFromClient repeat.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        bool Read(int Time, ReadFrom ReadFrom, out long MessageID, Priority Priority);
        
        /// <summary>
        /// Each string is marshaled as a BSTR. The state-address arguments (instance GUID, address
        /// and value) go together with the UseStateAddress flag, and the argument order must stay
        /// exactly as the COM signature declares it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(204)]
        bool Write([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Value, int Time, out long MessageID, bool UseStateAddress, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string StateAddress_InstanceGUID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string StateAddress_Address, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string StateValue, bool Evaluate, Priority Priority, WriteCase WriteCase);
        
        /// <summary>
        /// Returns the method object at iIndex as a COM interface pointer; any range check happens
        /// in the COM implementation, since there is no managed body.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(208)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Method Methods(int iIndex);
        
        /// <summary>
        /// Indexed counterpart of Methods for state objects, with the same interface-pointer
        /// marshaling.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(210)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        State States(int iIndex);
        
        /// <summary>
        /// Value is marshaled as a VARIANT (UnmanagedType.Struct), so any automation-compatible
        /// type can be passed, and ReturnAskForValue is marked Optional for late-bound callers that
        /// leave it out.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(216)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Method GetMethodByValue([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Value, [System.Runtime.InteropServices.Optional] bool ReturnAskForValue);
        
        /// <summary>
        /// Name is a VARIANT rather than a BSTR, so the implementation decides which key types it
        /// accepts.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(217)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Method GetMethodByName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Name);
        
        /// <summary>
        /// State lookups mirror the method lookups above: both take VARIANT keys and return
        /// interface pointers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(218)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        State GetStateByValue([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Value);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(219)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        State GetStateByName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Name);
        
        /// <summary>
        /// Unlike Read, takes a VARIANT value and a BSTR DestinationClientGUID, and like Read it
        /// returns a bool and a MessageID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(224)]
        bool Refresh([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Value, int Time, out long MessageID, Priority Priority, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string DestinationClientGUID);
        
        /// <summary>
        /// Option selects fvoOnlyValue, fvoOnlyName or fvoNameAndValue, and the text comes back as
        /// a BSTR converted to a managed string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(232)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string FormattedValue(FormattedValueOptions Option);
        
        /// <summary>
        /// Takes the same options as FormattedValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(236)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string PreviousFormattedValue(FormattedValueOptions Option);
        
        /// <summary>
        /// Reports the outcome as a bool, so a false return carries no error code through this
        /// signature.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(238)]
        bool Save();
        
        /// <summary>
        /// Takes no argument and returns one Method chosen by the implementation, marshaled as an
        /// interface pointer like Methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(244)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Method GetFirstWriteMethodWithValue();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(245)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Method GetAskForValueMethod();
        
        /// <summary>
        /// Passes SendFlag along with the DeviceID and PropertyID pair, while
        /// RemoveRelationWithDevice takes the same pair without it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(246)]
        bool AddRelationWithDevice(int DeviceID, int PropertyID, bool SendFlag);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(247)]
        bool RemoveRelationWithDevice(int DeviceID, int PropertyID);
        
        /// <summary>
        /// The only member here with no return value, and DispId 250 must match the COM type
        /// library.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(250)]
        void SetDefaultAddressKind();
        
        /// <summary>
        /// Takes the same parameters as Write except that ClientInstanceGUID comes before
        /// WriteCase, so reusing Write's argument list here would put values in the wrong slots.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(256)]
        bool WriteFromClient([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Value, int Time, out long MessageID, bool UseStateAddress, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string StateAddress_InstanceGUID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string StateAddress_Address, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string StateValue, bool Evaluate, Priority Priority, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ClientInstanceGUID, WriteCase WriteCase);
    }
}
