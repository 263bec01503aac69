/*
 * Names the network gateway service and the Mikrotik address prefix, and numbers the hotspot user
 * commands in pairs of code and name.
 */
namespace BIG.Static.Gateways
{
    public static class Mikrotik
    {
        public const string ADDRESS_PREFIX = "Mikrotik/";

        public const string NAME_SERVICE_NETWORK = "srvBIGNetworkGateway";

        //Hotspot
        public const int ADDRESS_HOTSPOT_USER_ADD = 0x01;
        public const int ADDRESS_HOTSPOT_USER_REMOVE = 0x02;
        public const int ADDRESS_HOTSPOT_USER_ENABLE = 0x03;
        public const int ADDRESS_HOTSPOT_USER_DISABLE = 0x04;
        public const int ADDRESS_HOTSPOT_USER_ENABLEALL = 0x05;
        public const int ADDRESS_HOTSPOT_USER_DISABLEALL = 0x06;

        /// <summary>
        /// Each name lines up with the numeric code of the same suffix, from 0x01 HotspotUserAdd to
        /// 0x06 HotspotUserDisableAll, so adding a command means adding both.
        /// </summary>
        public const string ADDRESSNAME_HOTSPOT_USER_ADD = "HotspotUserAdd";
        public const string ADDRESSNAME_HOTSPOT_USER_REMOVE = "HotspotUserRemove";
        public const string ADDRESSNAME_HOTSPOT_USER_ENABLE = "HotspotUserEnable";
        public const string ADDRESSNAME_HOTSPOT_USER_DISABLE = "HotspotUserDisable";
        public const string ADDRESSNAME_HOTSPOT_USER_ENABLEALL = "HotspotUserEnableAll";
        public const string ADDRESSNAME_HOTSPOT_USER_DISABLEALL = "HotspotUserDisableAll";
    }
}
