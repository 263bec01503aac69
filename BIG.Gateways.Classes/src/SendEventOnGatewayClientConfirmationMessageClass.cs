/*
 * Captures the arguments of one client confirmation event and raises it on a new thread, so
 * SendEvent returns without waiting for the handlers. The constructor stores every value.
 * SendEvent starts a thread that runs InternalSendEvent, which calls the delegate with those
 * values if it is not null.
 */
using System.Threading;

namespace BIG.Gateways.Classes
{
    public class SendEventOnGatewayClientConfirmationMessageClass
    {
        BIGGatewayClient _sender;
        long _messageID;
        string _instanceGUID;
        string _result;
        int _errorCode;
        string _errorDescription;
        string _parameters;
        /// <summary>
        /// The delegate is captured at construction, so handlers later added to or removed from the
        /// source event do not affect this send.
        /// </summary>
        GatewayClientConfirmationMessageDelegate _eventDelegate;

        public SendEventOnGatewayClientConfirmationMessageClass(BIGGatewayClient Sender, long MessageID, string InstanceGUID, string Result, int ErrorCode, string ErrorDescription, string Parameters, GatewayClientConfirmationMessageDelegate EventDelegate)
        {
            _sender = Sender;
            _messageID = MessageID;
            _instanceGUID = InstanceGUID;
            _result = Result;
            _errorCode = ErrorCode;
            _errorDescription = ErrorDescription;
            _parameters = Parameters;
            _eventDelegate = EventDelegate;
            
        }

        public void SendEvent( )
        {
            // Each call starts its own foreground thread, so two calls on one instance run the
            // handlers twice, concurrently. A handler exception is raised on that thread, not to
            // the caller.
            Thread thrSend = new Thread(this .InternalSendEvent);
            thrSend.Start();
        }
        /// <summary>
        /// Fai variare lo stato in un thread a parte
        /// </summary>
        private void InternalSendEvent()
        {
                // Controlla se ci sono funzioni in ascolto per l'evento
                if (_eventDelegate != null)
                { _eventDelegate(_sender, _messageID, _instanceGUID, _result, _errorCode, _errorDescription, _parameters); }
           

        }
    }
}
