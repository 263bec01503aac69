using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Room number field. All parsing and formatting comes from CFidelioBaseField.
    /// </summary>
    class CFidelioRoomNumberField : CFidelioBaseField
    {
        internal CFidelioRoomNumberField(CFieldDescriptionARCElement fieldID) : base(fieldID) { }
        internal CFidelioRoomNumberField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }
    }
}
