/*
 * Names the Lutron gateway service, its address prefix and its user name, and holds the codes used
 * for device import and for per-device addresses.
 */
namespace BIG.Static.Gateways
{
    public static class Lutron
    {
        public const string NAME_SERVICE_LUTRON = "srvBIGLutronGateway";
        public const string LUTRON_ADDRESS_PREFIX = "Lutron/";
        public const string LUTRON_GATEWAY_USERNAME = "Lutron Gateway";

        public const string LUTRON_ADDRESS_GENERAL = "0/";
        public const string LUTRON_ADDRESS_IMPORT_DEVICES = "ImportDevices";
        public const string LUTRON_ADDRESS_IMPORT_DEVICES_RESPONSE = "ImportDevicesResponse";

        /// <summary>
        /// Import status codes are 0 for failure, 1 for pending and 2 for success, so an unset
        /// integer reads as a failure.
        /// </summary>
        public const int LUTRON_IMPORT_FAIL = 0;
        public const int LUTRON_IMPORT_PENDING = 1;
        public const int LUTRON_IMPORT_SUCCESS = 2;

        /// <summary>
        /// Address codes run from 1 to 13 without gaps, so a new command needs 14 to stay distinct.
        /// </summary>
        public const int LUTRON_ADDRESS_ON_OFF = 1;
        public const int LUTRON_ADDRESS_FADE_TIME = 2;
        public const int LUTRON_ADDRESS_DIMMING_VALUE = 3;
        public const int LUTRON_ADDRESS_RAISE_LOWER = 4;
        public const int LUTRON_ADDRESS_STOP = 5;
        public const int LUTRON_ADDRESS_LIFT_LEVEL = 6;
        public const int LUTRON_ADDRESS_TILT_LEVEL = 7;
        public const int LUTRON_ADDRESS_RAISE_LOWER_TILT = 8;
        public const int LUTRON_ADDRESS_STOP_TILT = 9;
        public const int LUTRON_ADDRESS_PRESS_AND_HOLD = 10;
        public const int LUTRON_ADDRESS_PRESS_AND_RELEASE = 11;
        public const int LUTRON_ADDRESS_RELEASE = 12;
        public const int LUTRON_ADDRESS_MULTITAP = 13;
    }
}
