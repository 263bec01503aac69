/*
 * A check-in message that adds no fields or behaviour of its own. The string constructor passes
 * the raw message to CLeonardoCheckInInfoMessage, and the parameterless constructor relies on that
 * base's parameterless constructor.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.GestioneAlbergo;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.GestioneAlbergo
{
    class CLeonardoCheckInMessage : CLeonardoCheckInInfoMessage
    {
        internal CLeonardoCheckInMessage(string message) : base(message) { }

        internal CLeonardoCheckInMessage() { }
    }
}
