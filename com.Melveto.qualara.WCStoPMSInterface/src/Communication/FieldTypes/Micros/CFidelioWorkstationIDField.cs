using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Workstation ID field: the PMS workstation that sent the request. All parsing and formatting comes from CFidelioBaseField.
    /// </summary>
    class CFidelioWorkstationIDField : CFidelioBaseField
    {
        internal CFidelioWorkstationIDField(CFieldDescriptionARCElement fieldID) : base(fieldID) { }
        internal CFidelioWorkstationIDField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }
    }
}
