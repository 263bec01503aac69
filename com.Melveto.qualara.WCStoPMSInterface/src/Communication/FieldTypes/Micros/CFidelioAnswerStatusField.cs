using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Answer status field; its value is one of the configured answer statuses. All parsing and formatting comes from CFidelioBaseField.
    /// </summary>
    class CFidelioAnswerStatusField : CFidelioBaseField
    {
        internal CFidelioAnswerStatusField(CFieldDescriptionARCElement fieldID) : base(fieldID) { }
        internal CFidelioAnswerStatusField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }
    }
}
