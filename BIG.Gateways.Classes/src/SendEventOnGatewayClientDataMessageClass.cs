/*
 * Captures one client data message and raises it on a new thread. The constructor copies the
 * message ID, GUIDs, address, technical and formatted values, format, priority, update case and
 * timestamp. SendEvent starts a thread whose InternalSendEvent calls the stored delegate with them
 * if it is not null, so the caller does not wait for the handlers.
 */
using BIG.Static.Enum;
using System;
using System.Threading;

namespace BIG.Gateways.Classes
{
    public class SendEventOnGatewayClientDataMessageClass
    {
        BIGGatewayClient sender;
        long messageID;
        string instanceGUID;
        string address;
        string sourceClientInstanceGUID;
        string techValue;
        string value;
        string hiLevelDataFormat;
        Priority priority;
        UpdateCase updateCase;
        DateTime timeStamp;
        GatewayClientDataMessageDelegate eventDelegate;

        /// <summary>
        /// SourceClientInstanceGUID comes after TimeStamp in the constructor's parameter list, and
        /// it is passed to the handler in that same position.
        /// </summary>
        public SendEventOnGatewayClientDataMessageClass(BIGGatewayClient Sender, long MessageID, string InstanceGUID, string Address, string TechValue, string Value, String HiLevelDataFormat, Priority Priority, UpdateCase UpdateCase, DateTime TimeStamp, string SourceClientInstanceGUID, GatewayClientDataMessageDelegate EventDelegate)
        {
            sender = Sender;
            messageID = MessageID;
            instanceGUID = InstanceGUID;
            address = Address;
            techValue = TechValue;
            value = Value;
            hiLevelDataFormat = HiLevelDataFormat;
            priority = Priority;
            updateCase = UpdateCase;
            timeStamp = TimeStamp;
            eventDelegate = EventDelegate;
            sourceClientInstanceGUID = SourceClientInstanceGUID;
        }

        public void SendEvent()
        {
            // Each call starts a new foreground thread. Handler exceptions therefore surface on
            // that thread rather than in the caller.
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
                // TechValue and Value are kept as separate strings and reach the handler
                // unchanged.
                eventDelegate(sender, messageID, instanceGUID, address, techValue, value, hiLevelDataFormat, priority, updateCase, timeStamp, sourceClientInstanceGUID);
            }
        }
    }
}
