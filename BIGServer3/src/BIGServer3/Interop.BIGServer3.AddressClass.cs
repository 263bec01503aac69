/*
 * Declares a runtime-callable wrapper for a COM coclass identified by its Guid. Constructing it
 * asks COM to create that object. Each extern method has no managed body: the runtime forwards the
 * call to the matching member of the implemented interfaces. DispId values fix each member's
 * dispatch identity. The MarshalAs attributes fix how strings, variants and interface pointers
 * cross the boundary.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1547FC86-8B6A-48CE-8C80-3A8FC7A5FDFA")]
    [ComImport()]
    public partial class AddressClass : IAddress, Address
    {
        /// <summary>
        /// Returns a bool and hands back a 64-bit MessageID through the out parameter; Time,
        /// ReadFrom and Priority are passed in only.
        /// </summary>
        [DispId(202)]
        public virtual extern bool Read([In()] int Time, [In()] ReadFrom ReadFrom, out long MessageID, [In()] Priority Priority);

        /// <summary>
        /// Each string argument is marshaled as a BSTR, so a null string arrives as a null BSTR;
        /// enum arguments cross as their integer values.
        /// </summary>
        [DispId(204)]
        public virtual extern bool Write([In()] [MarshalAs(UnmanagedType.BStr)] string Value, [In()] int Time, out long MessageID, [In()] bool UseStateAddress, [In()] [MarshalAs(UnmanagedType.BStr)] string StateAddress_InstanceGUID, [In()] [MarshalAs(UnmanagedType.BStr)] string StateAddress_Address, [In()] [MarshalAs(UnmanagedType.BStr)] string StateValue, [In()] bool Evaluate, [In()] Priority Priority, [In()] WriteCase WriteCase);

        [DispId(208)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Method Methods([In()] int iIndex);

        [DispId(210)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern State States([In()] int iIndex);

        /// <summary>
        /// Value is marshaled as a VARIANT, so any boxed value or null can be passed; the result is
        /// a COM interface pointer wrapped as Method.
        /// </summary>
        [DispId(216)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Method GetMethodByValue([In()] [MarshalAs(UnmanagedType.Struct)] object Value, [In()] bool ReturnAskForValue);

        [DispId(217)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Method GetMethodByName([In()] [MarshalAs(UnmanagedType.Struct)] object Name);

        [DispId(218)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern State GetStateByValue([In()] [MarshalAs(UnmanagedType.Struct)] object Value);

        [DispId(219)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern State GetStateByName([In()] [MarshalAs(UnmanagedType.Struct)] object Name);

        /// <summary>
        /// Value travels as a VARIANT here, unlike Write, which takes its value as a BSTR;
        /// DestinationClientGUID is the only string argument.
        /// </summary>
        [DispId(224)]
        public virtual extern bool Refresh([In()] [MarshalAs(UnmanagedType.Struct)] object Value, [In()] int Time, out long MessageID, [In()] Priority Priority, [In()] [MarshalAs(UnmanagedType.BStr)] string DestinationClientGUID);

        [DispId(232)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string FormattedValue([In()] FormattedValueOptions Option);

        [DispId(236)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string PreviousFormattedValue([In()] FormattedValueOptions Option);

        [DispId(238)]
        public virtual extern bool Save();

        [DispId(244)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Method GetFirstWriteMethodWithValue();

        [DispId(245)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Method GetAskForValueMethod();

        [DispId(246)]
        public virtual extern bool AddRelationWithDevice([In()] int DeviceID, [In()] int PropertyID, [In()] bool SendFlag);

        [DispId(247)]
        public virtual extern bool RemoveRelationWithDevice([In()] int DeviceID, [In()] int PropertyID);

        [DispId(250)]
        public virtual extern void SetDefaultAddressKind();

        /// <summary>
        /// Takes the same arguments as Write plus ClientInstanceGUID inserted before WriteCase; the
        /// argument order is part of the COM signature and must match it exactly.
        /// </summary>
        [DispId(256)]
        public virtual extern bool WriteFromClient([In()] [MarshalAs(UnmanagedType.BStr)] string Value, [In()] int Time, out long MessageID, [In()] bool UseStateAddress, [In()] [MarshalAs(UnmanagedType.BStr)] string StateAddress_InstanceGUID, [In()] [MarshalAs(UnmanagedType.BStr)] string StateAddress_Address, [In()] [MarshalAs(UnmanagedType.BStr)] string StateValue, [In()] bool Evaluate, [In()] Priority Priority, [In()] [MarshalAs(UnmanagedType.BStr)] string ClientInstanceGUID, [In()] WriteCase WriteCase);
    }
}
