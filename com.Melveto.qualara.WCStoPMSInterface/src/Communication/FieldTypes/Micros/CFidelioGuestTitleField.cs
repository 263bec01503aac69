using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Guest title field. All parsing and formatting comes from CFidelioBaseField.
    /// </summary>
    class CFidelioGuestTitleField : CFidelioBaseField
    {
        internal CFidelioGuestTitleField(CFieldDescriptionARCElement fieldID) : base(fieldID) { }
        internal CFidelioGuestTitleField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }
    }
}
