using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Free text field of an answer. All parsing and formatting comes from CFidelioBaseField.
    /// </summary>
    class CFidelioClearTextField : CFidelioBaseField
    {
        internal CFidelioClearTextField(CFieldDescriptionARCElement fieldID) : base(fieldID) { }
        internal CFidelioClearTextField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }
    }
}
