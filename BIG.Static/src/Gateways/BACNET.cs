/*
 * Names the BACnet gateway service, its address prefix and its lower-level address names, and
 * holds one error code string and two setting keys.
 */
namespace BIG.Static.Gateways
{
    public static class BACNET
    {
        public const string NAME_SERVICE_BACNET = "srvBIGBACNETGateway";

        public const string ADDRESS_PREFIX = "BACNET/";

        /// <summary>
        /// Each request name has a reply name with a Response suffix: WhoIs pairs with
        /// WhoIsResponse, and ImportDevices pairs with ImportDevicesResponse.
        /// </summary>
        public const string ADDRESS_LOWER_WHOIS = "WhoIs";
        public const string ADDRESS_LOWER_WHOIS_RESPONSE = "WhoIsResponse";
        public const string ADDRESS_LOWER_IMPORT_DEVICES = "ImportDevices";
        public const string ADDRESS_LOWER_IMPORT_DEVICES_RESPONSE = "ImportDevicesResponse";

        public const string ERROR_CODE_WRITE_ACCESS_DENIED = "ERROR_CODE_WRITE_ACCESS_DENIED";

        public const string SETTING_WHOISWAITINGTIME = "WhoIsWaitingTime";
        public const string SETTING_IPUSED = "BacnetIPUsed";
    }
}
