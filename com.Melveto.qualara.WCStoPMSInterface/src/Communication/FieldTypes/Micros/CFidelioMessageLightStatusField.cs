/*
 * Gives message-light status fields their own type with no added behaviour: one constructor parses
 * ID and value from PMS text through the base class, and the other takes a description and a
 * value.
 */
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library; 

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Campo per gestire status delle luci di cortesia
    /// </summary>
    class CFidelioMessageLightStatusField : CFidelioBaseField
    {
        internal CFidelioMessageLightStatusField(string data) : base(data) { }
        internal CFidelioMessageLightStatusField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }
    }
}
