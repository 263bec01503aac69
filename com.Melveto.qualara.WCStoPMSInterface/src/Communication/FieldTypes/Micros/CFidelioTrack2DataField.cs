using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Track 2 data field of a key answer. All parsing and formatting comes from CFidelioBaseField.
    /// </summary>
    class CFidelioTrack2DataField : CFidelioBaseField
    {
        internal CFidelioTrack2DataField(string data) : base(data) { }
        internal CFidelioTrack2DataField(CFieldDescriptionARCElement fieldID) : base(fieldID) { }
        internal CFidelioTrack2DataField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }
    }
}
