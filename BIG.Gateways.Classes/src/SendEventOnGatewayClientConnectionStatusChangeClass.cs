/*
 * Holds one connection status change (sender and new status) and raises it on a new thread.
 * SendEvent starts a thread that calls the stored delegate if it is not null, so the caller is not
 * blocked by handlers.
 */
using System;
using System.Threading;
using System.Timers;

namespace BIG.Gateways.Classes
{
    public class SendEventOnGatewayClientConnectionStatusChangeClass
    {
        BIGGatewayClient sender;
        Boolean connectionStatus;
        GatewayClientConnectionStatusChangeDelegate eventDelegate;

        public SendEventOnGatewayClientConnectionStatusChangeClass(BIGGatewayClient Sender, Boolean ConnectionStatus, GatewayClientConnectionStatusChangeDelegate EventDelegate)
        {
            sender = Sender;
            connectionStatus = ConnectionStatus;
            eventDelegate = EventDelegate;    
        }

        public void SendEvent( )
        {
            // Each call starts a separate foreground thread. Repeated calls therefore notify the
            // handlers again, in no fixed order.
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
            { eventDelegate(sender, connectionStatus); }
           

        }
     
    }
}
