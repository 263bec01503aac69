/*
 * Captures one client info message (code, level, description, parameters and whether it was
 * emitted spontaneously) and raises it on a new thread. The constructor stores the values.
 * SendEvent starts a thread that calls the stored delegate if it is not null, so the caller
 * continues without waiting for the handlers.
 */
using BIG.Static.Enum;
using System;
using System.Threading;

namespace BIG.Gateways.Classes
{
    public class SendEventOnGatewayClientInfoMessageClass
    {
        BIGGatewayClient sender;
        long messageID;
        String instanceGUID;
        Int32 infoCode;
        InfoLevel infoLevel;
        string infoDescription;
        string infoParameters;
        Boolean spontaneousEmission;
        GatewayClientInfoMessageDelegate eventDelegate;

        public SendEventOnGatewayClientInfoMessageClass(BIGGatewayClient Sender, long MessageID, string InstanceGUID, Int32 InfoCode, InfoLevel InfoLevel, String InfoDescription, String InfoParameters, Boolean SpontaneousEmission, GatewayClientInfoMessageDelegate EventDelegate)
        {
            sender = Sender;
            messageID = MessageID;
            instanceGUID = InstanceGUID;
            infoCode = InfoCode;
            infoLevel = InfoLevel;
            infoDescription = InfoDescription;
            infoParameters = InfoParameters;
            spontaneousEmission = SpontaneousEmission;
            eventDelegate = EventDelegate;    
        }

        public void SendEvent()
        {
            // Each call runs the handlers on a separate foreground thread. Calling twice on one
            // instance notifies the handlers twice, possibly at the same time.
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
                eventDelegate(sender, messageID, instanceGUID, infoCode, infoLevel, infoDescription, infoParameters, spontaneousEmission);
            }
        }
    }
}
