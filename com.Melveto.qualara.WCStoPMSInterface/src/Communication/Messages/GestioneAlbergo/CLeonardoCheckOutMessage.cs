/*
 * A check-out message with no members of its own: its parsing, fields and serialisation all come
 * from CLeonardoReservationInfoMessage.
 */
namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.GestioneAlbergo
{
    class CLeonardoCheckOutMessage : CLeonardoReservationInfoMessage
    {
        internal CLeonardoCheckOutMessage(string message) : base(message) { }

        internal CLeonardoCheckOutMessage() { }
    }
}
