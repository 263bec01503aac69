/*
 * Names the ADS gateway's service and addresses; ADDRESS_PREFIX ends in an underscore, unlike the
 * slash-ended prefixes of several other gateways.
 */
namespace BIG.Static.Gateways
{
    public static class ADS
    {
        public const string NAME_SERVICE_ADS = "srvBIGADSGateway";

        public const string ADDRESS_PREFIX = "ADS_";

        public const string ADDRESS_CONNECTED = "Connected";
        public const string ADDRESS_STATE = "State";
        public const string ADDRESS_DEVICE_CONNECTED = "DeviceConnected";
    }
}
