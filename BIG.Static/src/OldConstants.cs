/*
 * Holds the names of gateway services and a web server as compile-time string constants. The class
 * is abstract and internal, so nothing can create an instance of it and only this assembly reads
 * the names through the type.
 */
namespace BIG.Static
{
    abstract class OldConstants
    {
        public const string NAME_SERVICE_721SMOKEYPAD = @"srvBIG721SMOKeyPadGateway";

        public const string NAME_SERVICE_BLUEWAVE = @"srvBIGBlueWaveGateway";

        public const string NAME_SERVICE_SIP = @"srvBIGSipGateway";

        public const string NAME_SERVICE_SAXOS = @"srvBIGGAMGateway";

        public const string NAME_SERVICE_RTULOGGER = @"srvBIGRTULoggerGateway";

        public const string NAME_SERVICE_INTESISWMP = @"srvBIGIntesisWMPGateway";

        public const string NAME_SERVICE_DORMAKABASAFLOK6000 = @"srvBIGDormaKabaSaflok6000Gateway";

        public const string NAME_SERVICE_CALRAVIA = @"srvBIGcalraViaGateway2";

        /// <summary>
        /// Unlike the gateway names, this one has no srv prefix.
        /// </summary>
        public const string NAME_WEBSERVER = @"webServerBIG";
    }
}
