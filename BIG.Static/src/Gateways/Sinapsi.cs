/*
 * Names the Sinapsi gateway and its service, and holds setting keys for the connection type, for
 * MQTT broker access and for the Equobox domain, API key and polling interval. The keys name
 * settings and hold no values.
 */
namespace BIG.Static.Gateways
{
    public static class Sinapsi
    {
        public const string GATEWAY_NAME = "SinapsiGateway";
        public const string NAME_SERVICE_SINAPSI = "srvBIGSinapsiGateway";

        public const string SETTING_SINAPSICONNECTIONTYPE = "SinapsiConnectionType";
        public const string SETTING_MQTTIPUSED = "SinapsiMQTTIP";
        public const string SETTING_MQTTPORTUSED = "SinapsiMQTTPort";
        public const string SETTING_MQTTCLIENTID = "SinapsiMQTTClientID";
        public const string SETTING_USERNAME = "SinapsiUsername";
        public const string SETTING_PASSWORD = "SinapsiPassword";
        public const string SETTING_SSL_TLS = "SinapsiSSLTLS";

        public const string SETTING_EQUOBOXDOMAIN = "EquoboxDomain";
        public const string SETTING_EQUOBOXAPIKEY = "EquoboxAPIKey";
        public const string SETTING_EQUOBOXPOLLINGINTERVAL = "EquoboxPollingInterval";

    }
}
