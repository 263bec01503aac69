namespace BIG.Static
{
    /// <summary>
    /// Names of the master function defaults (MASTERFUNCTION_DEFAULTS.NAME) of the WCS
    /// thermostats, and the value each one takes when the master function has no row for it.
    /// Speeds and modes are the indexes the thermostat commands use (0 = automatic, 0 = no mode
    /// forced); setpoints are temperatures in degrees Celsius written with a dot.
    /// </summary>
    public static class MelvetoWCS
    {
        public const string DefaultAutomaticForceSpeed = "DefaultAutomaticForceSpeed";
        public const string DefaultAutomaticProportionalForceSpeed = "DefaultAutomaticProportionalForceSpeed";
        public const string DefaultCheckoutDisabling = "DefaultCheckoutDisabling";
        public const string DefaultCheckoutForceSpeed = "DefaultCheckoutForceSpeed";
        public const string DefaultDisableManualSpeed = "DefaultDisableManualSpeed";
        public const string DefaultDisableManualTemperature = "DefaultDisableManualTemperature";
        public const string DefaultDisableSpeed1 = "DefaultDisableSpeed1";
        public const string DefaultDisableSpeed2 = "DefaultDisableSpeed2";
        public const string DefaultDisableSpeed3 = "DefaultDisableSpeed3";
        public const string DefaultMidSeason = "DefaultMidSeason";
        public const string DefaultProportionalSpeed = "DefaultProportionalSpeed";
        public const string DefaultSetpointComfortSummer = "DefaultSetpointComfortSummer";
        public const string DefaultSetpointComfortWinter = "DefaultSetpointComfortWinter";
        public const string DefaultSetpointEconomySummer = "DefaultSetpointEconomySummer";
        public const string DefaultSetpointEconomyWinter = "DefaultSetpointEconomyWinter";
        public const string DefaultSetpointProtectionSummer = "DefaultSetpointProtectionSummer";
        public const string DefaultSetpointProtectionWinter = "DefaultSetpointProtectionWinter";
        public const string DefaultSetpointStandbySummer = "DefaultSetpointStandbySummer";
        public const string DefaultSetpointStandbyWinter = "DefaultSetpointStandbyWinter";
        public const string DefaultSummerWinter = "DefaultSummerWinter";
        public const string DefaultThermostatMode = "DefaultThermostatMode";

        public const int DefaultValueAutomaticForceSpeed = 0;
        public const int DefaultValueAutomaticProportionalForceSpeed = 0;
        public const int DefaultValueCheckoutDisabling = 0;
        public const int DefaultValueCheckoutForceSpeed = 0;
        public const bool DefaultValueDisableManualSpeed = false;
        public const bool DefaultValueDisableManualTemperature = false;
        public const bool DefaultValueDisableSpeed1 = false;
        public const bool DefaultValueDisableSpeed2 = false;
        public const bool DefaultValueDisableSpeed3 = false;
        public const int DefaultValueProportionalSpeed = 0;
        public const string DefaultValueSetpointComfortSummer = "24.0";
        public const string DefaultValueSetpointComfortWinter = "21.0";
        public const string DefaultValueSetpointEconomySummer = "28.0";
        public const string DefaultValueSetpointEconomyWinter = "17.0";
        public const string DefaultValueSetpointProtectionSummer = "35.0";
        public const string DefaultValueSetpointProtectionWinter = "7.0";
        public const string DefaultValueSetpointStandbySummer = "26.0";
        public const string DefaultValueSetpointStandbyWinter = "19.0";
        public const int DefaultValueSummerWinter = 0;
        public const int DefaultValueThermostatMode = 0;
    }
}
