// Enums named by pieces of the console and held nowhere, written from their callers (the caller
// and what fixes each value are named at each one).
namespace Melveto.WCS.Package
{
    /// <summary>AlarmDetail.ActionClosing: 1 notes saved, 2 alarm reset (RESERVED_ALARM_SOLVED sent),
    /// 3 alarm already solved; MainForm reloads the alarms on Reset and MacroOK.</summary>
    public static class Enumeration
    {
        public enum AlarmDetailAction
        {
            None = 0,
            MacroOK = 1,
            Reset = 2,
            AlreadySolved = 3
        }
    }

    /// <summary>ThermostatPopup: the check-out actions of the thermostat, compared with the index of
    /// their combo boxes (0 no action, 1 cancel at check-out, 2 master's default values).</summary>
    public static class WelvanorBaseThermostatModule
    {
        public enum ForceSpeedDCO
        {
            ePreserverSpeed = 0,
            eManualSettingsSpeed = 1,
            eMasterSetpointSpeed = 2
        }

        public enum DisablingDCO
        {
            ePreserver = 0,
            eManualSettingsDisabling = 1,
            eMasterSetpointDisabling = 2
        }
    }

    /// <summary>AnalyticDevice_ThermostatStateBox: the fan speed shown, from the fan output addresses.</summary>
    public enum ThermostatFanForceSpeedEnum
    {
        ThermostatFanForceSpeed_Off = 0,
        ThermostatFanForceSpeed_1 = 1,
        ThermostatFanForceSpeed_2 = 2,
        ThermostatFanForceSpeed_3 = 3
    }

    /// <summary>WCSDeviceManager: the language keys of a device's custom descriptions, the LCIDs of the
    /// DESCRIPTION_&lt;LCID&gt; columns the database uses.</summary>
    public enum LanguageCode
    {
        English = 1033,
        Italian = 1040
    }
}
