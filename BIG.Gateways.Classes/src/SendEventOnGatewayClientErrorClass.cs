using System;
using System.Threading;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Raises an error code and description to listeners on a separate thread, with the values
    /// captured at construction.
    /// </summary>
    public class SendEventOnGatewayClientErrorClass
    {
        BIGGatewayClient sender;
        Int32 errorCode;
        String errorDescription;
        GatewayClientErrorDelegate eventDelegate;

        public SendEventOnGatewayClientErrorClass(BIGGatewayClient Sender, Int32 ErrorCode, String  ErrorDescription, GatewayClientErrorDelegate EventDelegate)
        {
            sender = Sender;
            errorCode = ErrorCode;
            errorDescription = ErrorDescription;
            eventDelegate = EventDelegate;    
        }

        /// <summary>
        /// One foreground thread per call; an uncaught listener exception on it terminates the
        /// process.
        /// </summary>
        public void SendEvent()
        {
            Thread thrSend = new Thread(this.InternalSendEvent);
            thrSend.Start();
        }
        /// <summary>
        /// Fai variare lo stato in un thread a parte
        /// </summary>
        private void InternalSendEvent()
        {
            // Controlla se ci sono funzioni in ascolto per l'evento
            if (eventDelegate != null)
            { eventDelegate(sender, errorCode, errorDescription); }


        }

    }
}
