using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Key coder field: the encoder the key is written on. All parsing and formatting comes from CFidelioBaseField.
    /// </summary>
    class CFidelioKeyCoderField : CFidelioBaseField
    {
        internal CFidelioKeyCoderField(CFieldDescriptionARCElement fieldID) : base(fieldID) { }
        internal CFidelioKeyCoderField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }
    }
}
