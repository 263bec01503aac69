/*
 * Fixed values for the Salto gateway: its service name, validity bounds, length limits and history
 * timing. It also holds the serial framing bytes, key command codes, address indices, battery
 * level texts and indices, and the setting keys for its IS and KS connections.
 */
namespace BIG.Static.Gateways
{
    public static class SaltoKS
    {
        public const string NAME_SERVICE_SALTOIS = "srvBIGSaltoISGateway";
        public const string URL = "https://connect.my-clay.com";

        /// <summary>
        /// The validity bounds are day-first strings, so callers must parse them with a
        /// day/month/year format.
        /// </summary>
        public const string START_DATE = "01/01/2021";
        public const string END_DATE = "31/12/2099";

        public const int MAX_LENGTH_GROUP_NAME = 50;
        public const int MAX_LENGTH_USER_NAME = 45;

        /// <summary>
        /// INTERVAL_HISTORY evaluates to 3600 and FIRST_INTERVAL_HISTORY to 120, so the first
        /// interval is thirty times shorter than INTERVAL_HISTORY.
        /// </summary>
        public const double INTERVAL_HISTORY = 1 * 60 * 60;
        public const double FIRST_INTERVAL_HISTORY = 2 * 60;

        /// <summary>
        /// STX, ETX, ENQ, ACK and NACK carry the standard ASCII control-byte values, and RETURN is
        /// carriage return, 0x0D.
        /// </summary>
        public const byte STX = 0x02;
        public const byte ETX = 0x03;
        public const byte RETURN = 0x0D;
        public const byte ENQ = 0x05;
        public const byte ACK = 0x06;
        public const byte NACK = 0x15;

        /// <summary>
        /// PIPE_CHAR_FROM_SALTO is the box-drawing '│', which is a different char from PIPE_CHAR
        /// '|', so splitting received text on '|' alone will not split at '│'.
        /// </summary>
        public const byte PIPE_BYTE = 179;
        public const char PIPE_CHAR = '|';
        public const char PIPE_CHAR_FROM_SALTO = '│';


        public const string NEW_KEY = "CN";
        public const string DUPLICATE_KEY = "CC";
        public const string CHECK_OUT = "CO";
        public const string READ_KEY = "LT";
        public const string READ_KEY_TRACK1 = "L1";
        public const string READ_KEY_TRACK2 = "L2";
        public const string READ_KEY_TRACK3 = "L3";

        //Addresses
        public const string PREFIX_SALTO = "Salto";
        public const string PREFIX_SITE = "Site";

        public const int ADDRESS_ADDACCESS_INDEX = 1;
        public const int ADDRESS_ONLINE_INDEX = 2;
        public const int ADDRESS_BATTERYLEVEL_INDEX = 3;
        public const int ADDRESS_PRIVACY_INDEX = 4;
        public const int ADDRESS_REMOVE_ACCESS_INDEX = 5;

        public const string BATTERY_LEVEL_FRESH = "fresh";
        public const string BATTERY_LEVEL_GOOD = "good";
        public const string BATTERY_LEVEL_CHANGEBATTERY = "change battery";
        public const string BATTERY_LEVEL_PREVIOUS_STATE = "previous state of battery";
        public const string BATTERY_LEVEL_PREVIOUS_STATE_WHEN = "previous state of battery (when the lock was online)";

        /// <summary>
        /// Battery indices are strings running from "4" for fresh down to "0" for dead, so they
        /// compare as text, though single digits sort the same either way.
        /// </summary>
        public const string BATTERY_LEVEL_FRESH_INDEX = "4";
        public const string BATTERY_LEVEL_GOOD_INDEX = "3";
        public const string BATTERY_LEVEL_LOW_INDEX = "2";
        public const string BATTERY_LEVEL_CRITYCAL_LOW_INDEX = "1";
        public const string BATTERY_LEVEL_DEAD_INDEX = "0";

        /// <summary>
        /// These keys name settings and hold no values: the SaltoIS entries cover a server IP, port
        /// and modes, and the SaltoKS entries cover client credentials and the site.
        /// </summary>
        public const string PARAMETER_GATEWAY_SALTOIS_KIND = "SaltoKind";
        public const string PARAMETER_GATEWAY_SALTOIS_SERVERIP = "SaltoISServerIP";
        public const string PARAMETER_GATEWAY_SALTOIS_SERVERPORT = "SaltoISServerPort";
        public const string PARAMETER_GATEWAY_SALTOIS_RETENTIONMODE = "SaltoISRetentionMode";
        public const string PARAMETER_GATEWAY_SALTOIS_ENCODEDNUMBER = "SaltoISEncodedNumber";
        public const string PARAMETER_GATEWAY_SALTOKS_CLIENT_ID = "SaltoKSClientID";
        public const string PARAMETER_GATEWAY_SALTOKS_CLIENT_SECRET = "SaltoKSClientSecret";
        public const string PARAMETER_GATEWAY_SALTOKS_USERNAME = "SaltoKSClientUsername";
        public const string PARAMETER_GATEWAY_SALTOKS_PASSWORD = "SaltoKSClientPassword";
        public const string PARAMETER_GATEWAY_SALTOKS_SITE_ID = "SaltoKSSiteID";
    }

}
