using System;
using System.Threading;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Raises a raw, unparsed message string to listeners on a separate thread.
    /// </summary>
    public class SendEventOnGatewayClientUnformattedMessageClass
    {
        BIGGatewayClient sender;
        String unformattedMessage;
        GatewayClientUnformattedMessageDelegate eventDelegate;

        public SendEventOnGatewayClientUnformattedMessageClass(BIGGatewayClient Sender, String UnformattedMessage, GatewayClientUnformattedMessageDelegate EventDelegate)
        {
            sender = Sender;
            unformattedMessage = UnformattedMessage;
            eventDelegate = EventDelegate;    
        }

        /// <summary>
        /// One new foreground thread per call; ordering between successive raw messages is not
        /// guaranteed.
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
            {
                // Listener exceptions are not caught on this thread and end the process.
                eventDelegate(sender, unformattedMessage);
            }
        }
     
    }
}
