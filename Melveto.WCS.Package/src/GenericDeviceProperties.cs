// The property identifications of the generic (ByMe) thermostat, dimmer and blind/shutter
// widgets, which WCSDeviceManager.GetByMePropertyByIDAndWidgetKind maps to the Melveto property names;
// written from that caller, numbered in its order.
namespace Melveto.WCS.Package
{
    public enum GenericThermostatProperties
    {
        ActualTemperature = 1,
        ActualSetpointSet,
        ActualSetpoint,
        ThermostatMode,
        ThermostatModeState,
        FanInputForceSpeedAuto,
        FancoilAutomaticManual,
        FanInputForceMaxProportionalSpeed,
        FanOutputProportionalSpeed,
        SummerWinter,
        SummerWinterState,
        MidSeason,
        MidSeason_State
    }

    public enum GenericDimmer2FoldProperties
    {
        Output1_OnOff = 1,
        Output1_OnOffReading,
        Output1_ChangeValue,
        Output1_ChangeValueReading
    }

    public enum GenericBSAProperties
    {
        Stop = 1,
        Position,
        PositionValue,
        Status,
        Slat,
        Slat_Status
    }
}
