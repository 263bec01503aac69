/*
 * Gives do-not-disturb fields their own type while adding nothing to CFidelioBaseField: both
 * constructors just forward to the matching base constructor.
 */
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    class CFidelioDoNotDisturbField : CFidelioBaseField
    {
        internal CFidelioDoNotDisturbField(string data) : base(data) { }
        internal CFidelioDoNotDisturbField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }
    }
}
