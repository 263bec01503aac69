/*
 * Turns raw PMS field text into fields by calling CFidelioBaseField's parsing constructor, so the
 * result is always that base type and never one of its subclasses.
 */
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    class CFidelioFieldFactory : CHotel2000AbstractFieldFactory<CFidelioBaseField>
    {
        override internal CFidelioBaseField CreateField(string field)
        {
            return new CFidelioBaseField(field);
        }
    }
}
