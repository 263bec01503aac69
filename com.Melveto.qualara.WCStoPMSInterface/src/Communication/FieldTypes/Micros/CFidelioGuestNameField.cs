using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Guest name field.
    /// </summary>
    class CFidelioGuestNameField : CFidelioBaseField
    {
        internal CFidelioGuestNameField(CFieldDescriptionARCElement fieldID) : base(fieldID) { }
        internal CFidelioGuestNameField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }

        /// <summary>
        /// Removes the blanks the PMS pads the received name with.
        /// </summary>
        internal void CleanField()
        {
            if (Value != null)
                Value = Value.Trim();
        }
    }
}
