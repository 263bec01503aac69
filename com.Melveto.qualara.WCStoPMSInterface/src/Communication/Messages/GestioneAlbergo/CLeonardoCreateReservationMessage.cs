/*
 * A create-reservation message that only forwards its constructors to
 * CLeonardoReservationInfoMessage, so it shares that record layout and serialisation.
 */
namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.GestioneAlbergo
{
    class CLeonardoCreateReservationMessage : CLeonardoReservationInfoMessage
    {
        internal CLeonardoCreateReservationMessage(string message) : base(message) { }

        internal CLeonardoCreateReservationMessage() { }
    }
}
