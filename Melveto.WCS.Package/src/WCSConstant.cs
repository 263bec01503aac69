/*
 * Holds integer property IDs for state boxes in three sets that each restart at 1 and reuse the
 * same numbers. It also holds a reserved string key and one order-number constant.
 */
namespace Melveto.WCS.Package
{
    /// <summary>
    /// Costanti per la compilazione delle stateBox e property id
    /// migrate da WCSCore in WCS-Resources
    /// </summary>
    public static class WCSConstant
    {
        /// <summary>
        /// Thermostat set, numbered 1 to 13, with each value property followed by its _STATE
        /// counterpart.
        /// </summary>
        public const int PROPERTY_ID_ACTUAL_TEMPERATURE = 1;
        public const int PROPERTY_ID_ACTUAL_SETPOINT = 2;
        public const int PROPERTY_ID_ACTUAL_SETPOINT_STATE = 3;
        public const int PROPERTY_ID_ACTUAL_MODE = 4;
        public const int PROPERTY_ID_ACTUAL_MODE_STATE = 5;
        public const int PROPERTY_ID_ACTUAL_FAN_AUTO_MANUAL = 6;
        public const int PROPERTY_ID_ACTUAL_FAN_AUTO_MANUAL_STATE = 7;
        public const int PROPERTY_ID_ACTUAL_FAN_SPEED = 8;
        public const int PROPERTY_ID_ACTUAL_FAN_SPEED_STATE = 9;
        public const int PROPERTY_ID_ACTUAL_SEASON = 10;
        public const int PROPERTY_ID_ACTUAL_SEASON_STATE = 11;
        public const int PROPERTY_ID_ACTUAL_MID_SEASON = 12;
        public const int PROPERTY_ID_ACTUAL_MID_SEASON_STATE = 13;

        /// <summary>
        /// Restarts at 1, so PROPERTY_ID_ACTUAL_ONOFF equals PROPERTY_ID_ACTUAL_TEMPERATURE; an ID
        /// only has meaning together with the set it belongs to.
        /// </summary>
        public const int PROPERTY_ID_ACTUAL_ONOFF = 1;
        public const int PROPERTY_ID_ACTUAL_ONOFF_STATE = 2;
        public const int PROPERTY_ID_ACTUAL_VALUE = 3;
        public const int PROPERTY_ID_ACTUAL_VALUE_STATE = 4;

        /// <summary>
        /// Third set, again from 1 to 6: PROPERTY_ID_STOP_STEP_UP_DOWN shares 1 with both sets
        /// above.
        /// </summary>
        public const int PROPERTY_ID_STOP_STEP_UP_DOWN = 1;
        public const int PROPERTY_ID_MOVE_UP_DOWN = 2;
        public const int PROPERTY_ID_ABSPOSBLINDSPERCENTAGE = 3;
        public const int PROPERTY_ID_ABSPOSBLINDSPERCETAGESTATE = 4;
        public const int PROPERTY_ID_ABSPOSSLATPERCENTAGE = 5;
        public const int PROPERTY_ID_ABSPOSSLATPERCENTAGESTATE = 6;

        /// <summary>
        /// The string's value is exactly its own name.
        /// </summary>
        public const string RESERVED_KNX_CONNECTION_ERROR = "RESERVED_KNX_CONNECTION_ERROR";

        public const int BYME_KNX_ORDER_NUMBER = 1507;

    }
}
