/*
 * Gives room status fields their own type; both constructors forward unchanged to
 * CFidelioBaseField, which holds all parsing and formatting.
 */
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    class CFidelioRoomStatusField : CFidelioBaseField
    {
        internal CFidelioRoomStatusField(string data) : base(data) { }
        internal CFidelioRoomStatusField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }
    }
}
