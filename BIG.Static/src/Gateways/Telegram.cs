/*
 * Names the Telegram gateway, its service and its address prefix. It holds the "|" argument
 * separator, the "§" action-parameter separator, and Italian labels for message events, access
 * events and the registered state.
 */
namespace BIG.Static.Gateways
{
    public static class Telegram
    {
        public const string NAME_SERVICE_TELEGRAM = "srvBIGTELEGRAMGateway";
        public const string GATEWAY_NAME = "TELEGRAMGateway";
        public const string ADDRESS_PREFIX = "TGM/";

        public const string ARG_SEPARATOR = "|";
        public const string ACTIONPARAM_SEPARATOR = "§";

        public const string OUTGOING_MESSAGE = "messaggio in uscita";
        public const string INCOMING_MESSAGE = "messaggio in arrivo";
        public const string REQUEST_ACCESS = "richiesta accesso";
        public const string NEW_ACCESS = "nuovo accesso";

        public const string REGISTERED = "Registrato";
    }
}
