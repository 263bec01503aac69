/*
 * Names the bus points of room devices and provides stateless helpers for bus addresses.
 * IsValidPhysicalAddress and IsValidGroupAddress check text form and field ranges.
 * PhysicalAddressToInt and AddressToHandle then pack text into an integer that fits 16 bits for
 * valid input, and they do not check those ranges themselves. HandleToAddress unpacks the integer
 * with the level count that AddressToHandle reported, or with 3 for a physical address.
 * GroupAddressCompare orders address text part by part, and Decode3LevelAddress splits a
 * three-level address into numbers. Separately, GetGatewayDataFormatDPTFromEISType maps EIS labels
 * to DPT text, which GetHiLevelDataFormatFromDPT reduces to a generic format name.
 */
using BIG.Static.Enum;
using System;

namespace BIG.Static.Gateways
{
    /// <summary>
    /// Names of the bus data points for room devices, plus helpers that validate, pack, unpack and
    /// compare bus addresses. Physical addresses take the form "area.line.device". Group addresses
    /// take the form "main/sub", "main/middle/sub", or a plain decimal handle below 65536.
    /// </summary>
    public static class KNX
    {
        /// <summary>
        /// A service name string kept with the point names. None of the address or data format
        /// helpers in this class read it.
        /// </summary>
        public const string NAME_SERVICE_KONNEXFALCONNET = "srvKonnexFalcon.NETGateway";
        /// <summary>
        /// Returned by GetGatewayDataFormatDPTFromEISType when no label matches. It contains no
        /// '.', so it must not be passed to GetHiLevelDataFormatFromDPT.
        /// </summary>
        public const string UNKNOWN_GATEWAYDATAFORMAT = "Unknown";

        #region KNX Logical Objects
        
        /// <summary>
        /// Every name in this region is a const string, so C# copies the literal into each assembly
        /// that references it at compile time. A changed value therefore reaches other assemblies
        /// only after they are rebuilt. None of the helper methods further down read these names.
        /// </summary>
        public const string BathroomAlarm = "BathroomAlarm";
        public const string ElectroValveContact = "ElectroValveContact";

        /// <summary>
        /// The four room light points differ only in their final digit, 1 to 4.
        /// </summary>
        public const string RoomLight1 = "RoomLight1";
        public const string RoomLight2 = "RoomLight2";
        public const string RoomLight3 = "RoomLight3";
        public const string RoomLight4 = "RoomLight4";

        /// <summary>
        /// Reader access types run 1–7, and each has a matching DisableAccessType point.
        /// </summary>
        public const string ReaderPID_Transit = "ReaderPID_Transit";
        /// <summary>
        /// Transit and TransitAndPurse sit beside the seven numbered access types, and the holder
        /// set below repeats all nine under its own prefix.
        /// </summary>
        public const string ReaderPID_TransitAndPurse = "ReaderPID_TransitAndPurse";
        public const string ReaderPID_AccessType1 = "ReaderPID_AccessType1";
        public const string ReaderPID_AccessType2 = "ReaderPID_AccessType2";
        public const string ReaderPID_AccessType3 = "ReaderPID_AccessType3";
        public const string ReaderPID_AccessType4 = "ReaderPID_AccessType4";
        public const string ReaderPID_AccessType5 = "ReaderPID_AccessType5";
        public const string ReaderPID_AccessType6 = "ReaderPID_AccessType6";
        public const string ReaderPID_AccessType7 = "ReaderPID_AccessType7";
        /// <summary>
        /// Scene, access result, courtesy light and three numbered alarm points follow. The holder
        /// set has all of them except CourtesyLight.
        /// </summary>
        public const string ReaderPID_SceneControl = "ReaderPID_SceneControl";
        public const string ReaderPID_ValidAccess = "ReaderPID_ValidAccess";
        public const string ReaderPID_CourtesyLight = "ReaderPID_CourtesyLight";
        public const string ReaderPID_Alarm1 = "ReaderPID_Alarm1";
        public const string ReaderPID_Alarm2 = "ReaderPID_Alarm2";
        public const string ReaderPID_Alarm3 = "ReaderPID_Alarm3";
        /// <summary>
        /// Clock, Time and Date are three separate points here and again in the holder set.
        /// Heartbeat has no holder twin.
        /// </summary>
        public const string ReaderPID_Clock = "ReaderPID_Clock";
        public const string ReaderPID_Time = "ReaderPID_Time";
        public const string ReaderPID_Date = "ReaderPID_Date";
        public const string ReaderPID_Heartbeat = "ReaderPID_Heartbeat";
        /// <summary>
        /// ServerConfirm, PlantId and AccessData are repeated in the holder set. The PlantId field
        /// holds text ending in PlantID with a capital D, as does its holder twin.
        /// </summary>
        public const string ReaderPID_ServerConfirm = "ReaderPID_ServerConfirm";
        public const string ReaderPID_PlantId = "ReaderPID_PlantID";
        public const string ReaderPID_AccessData = "ReaderPID_AccessData";
        /// <summary>
        /// The disable list keeps the same numeric order as the access type list above.
        /// </summary>
        public const string ReaderPID_DisableAccessType1 = "ReaderPID_DisableAccessType1";
        public const string ReaderPID_DisableAccessType2 = "ReaderPID_DisableAccessType2";
        public const string ReaderPID_DisableAccessType3 = "ReaderPID_DisableAccessType3";
        public const string ReaderPID_DisableAccessType4 = "ReaderPID_DisableAccessType4";
        public const string ReaderPID_DisableAccessType5 = "ReaderPID_DisableAccessType5";
        public const string ReaderPID_DisableAccessType6 = "ReaderPID_DisableAccessType6";
        public const string ReaderPID_DisableAccessType7 = "ReaderPID_DisableAccessType7";

        /// <summary>
        /// LEDs 2, 3 and 4 each have a steady point followed by a Blink point. No LED 1 point is
        /// defined in this set.
        /// </summary>
        public const string ReaderPID_Led2 = "ReaderPID_Led2";
        public const string ReaderPID_Led2Blink = "ReaderPID_Led2Blink";
        public const string ReaderPID_Led3 = "ReaderPID_Led3";
        public const string ReaderPID_Led3Blink = "ReaderPID_Led3Blink";
        public const string ReaderPID_Led4 = "ReaderPID_Led4";
        public const string ReaderPID_Led4Blink = "ReaderPID_Led4Blink";
        /// <summary>
        /// Sound and RepeatedSound are also present in the holder set under the HolderPID_ prefix.
        /// </summary>
        public const string ReaderPID_Sound = "ReaderPID_Sound";
        public const string ReaderPID_RepeatedSound = "ReaderPID_RepeatedSound";
        public const string ReaderPID_ResetAlarm = "ReaderPID_ResetAlarm ";
        public const string ReaderPID_CardIDMessage = "ReaderPID_CardIDMessage";
        /// <summary>
        /// Out1 and Out2 are command points, and each has a matching _State point. The thermostat
        /// set uses the same pattern for its single Out1.
        /// </summary>
        public const string ReaderPID_Out1 = "ReaderPID_Out1";
        public const string ReaderPID_Out2 = "ReaderPID_Out2";
        public const string ReaderPID_Out1_State = "ReaderPID_Out1_State";
        public const string ReaderPID_Out2_State = "ReaderPID_OUT2_State";
        /// <summary>
        /// RingTouch and RemovePlate have no holder twin. KeypadPID_RemovePlate further down is a
        /// separate point with its own name and value.
        /// </summary>
        public const string ReaderPID_RingTouch = "ReaderPID_RingTouch";
        public const string ReaderPID_RemovePlate = "ReaderPID_RemovePlate";
        /// <summary>
        /// CentralFunction closes the reader set and is repeated as HolderPID_CentralFunction.
        /// </summary>
        public const string ReaderPID_CentralFunction = "ReaderPID_CentralFunction";

        /// <summary>
        /// Holder points repeat most reader names under the HolderPID_ prefix and add room-state
        /// flags.
        /// </summary>
        public const string HolderPID_Transit = "HolderPID_Transit";
        public const string HolderPID_TransitAndPurse = "HolderPID_TransitAndPurse";
        public const string HolderPID_AccessType1 = "HolderPID_AccessType1";
        public const string HolderPID_AccessType2 = "HolderPID_AccessType2";
        public const string HolderPID_AccessType3 = "HolderPID_AccessType3";
        public const string HolderPID_AccessType4 = "HolderPID_AccessType4";
        public const string HolderPID_AccessType5 = "HolderPID_AccessType5";
        public const string HolderPID_AccessType6 = "HolderPID_AccessType6";
        public const string HolderPID_AccessType7 = "HolderPID_AccessType7";
        public const string HolderPID_SceneControl = "HolderPID_SceneControl";
        /// <summary>
        /// Energy and Light exist only under the holder prefix. Reader-only points, such as the
        /// LEDs, Heartbeat, CardIDMessage and RingTouch, have no holder form.
        /// </summary>
        public const string HolderPID_Energy = "HolderPID_Energy";
        public const string HolderPID_Light = "HolderPID_Light";
        public const string HolderPID_ValidAccess = "HolderPID_ValidAccess";
        public const string HolderPID_Alarm1 = "HolderPID_Alarm1";
        public const string HolderPID_Alarm2 = "HolderPID_Alarm2";
        public const string HolderPID_Alarm3 = "HolderPID_Alarm3";
        public const string HolderPID_Clock = "HolderPID_Clock";
        public const string HolderPID_Time = "HolderPID_Time";
        public const string HolderPID_Date = "HolderPID_Date";
        public const string HolderPID_ServerConfirm = "HolderPID_ServerConfirm";
        public const string HolderPID_PlantId = "HolderPID_PlantID";
        public const string HolderPID_AccessData = "HolderPID_AccessData";
        public const string HolderPID_DisableAccessType1 = "HolderPID_DisableAccessType1";
        public const string HolderPID_DisableAccessType2 = "HolderPID_DisableAccessType2";
        public const string HolderPID_DisableAccessType3 = "HolderPID_DisableAccessType3";
        public const string HolderPID_DisableAccessType4 = "HolderPID_DisableAccessType4";
        public const string HolderPID_DisableAccessType5 = "HolderPID_DisableAccessType5";
        public const string HolderPID_DisableAccessType6 = "HolderPID_DisableAccessType6";
        public const string HolderPID_DisableAccessType7 = "HolderPID_DisableAccessType7";
        public const string HolderPID_Sound = "HolderPID_Sound";
        public const string HolderPID_RepeatedSound = "HolderPID_RepeatedSound";
        public const string HolderPID_ResetAlarm = "HolderPID_ResetAlarm";
        /// <summary>
        /// CardInserted appears only in the holder set, and the reader set has no point of that
        /// name.
        /// </summary>
        public const string HolderPID_CardInserted = "HolderPID_CardInserted";
        public const string HolderPID_Out1 = "HolderPID_Out1";
        public const string HolderPID_Out2 = "HolderPID_Out2";
        public const string HolderPID_Out1_State = "HolderPID_Out1_State";
        public const string HolderPID_Out2_State = "HolderPID_Out2_State";
        public const string HolderPID_CentralFunction = "HolderPID_CentralFunction";
        public const string HolderPID_RoomClean = "HolderPID_RoomClean";
        public const string HolderPID_RoomUsable = "HolderPID_RoomUsable";
        public const string HolderPID_MinibarFull = "HolderPID_MinibarFull";
        public const string HolderPID_RoomInMaintenance = "HolderPID_RoomInMaintenance";

        /// <summary>
        /// Internal, External and Actual temperature are three distinct points. OutsideTemperature1
        /// to 8 further down form another, numbered group.
        /// </summary>
        public const string ThermostatPID_InternalTemperature = "ThermostatPID_InternalTemperature";
        public const string ThermostatPID_ExternalTemperature = "ThermostatPID_ExternalTemperature";
        public const string ThermostatPID_ActualTemperature = "ThermostatPID_ActualTemperature";
        /// <summary>
        /// Five mode commands run Comfort, Economy, Protect, Precomfort and Off. Their five _State
        /// points follow in the same order.
        /// </summary>
        public const string ThermostatPID_Comfort = "ThermostatPID_Comfort";
        public const string ThermostatPID_Economy = "ThermostatPID_Economy";
        public const string ThermostatPID_Protect = "ThermostatPID_Protect";
        public const string ThermostatPID_Precomfort = "ThermostatPID_Precomfort";
        public const string ThermostatPID_Off = "ThermostatPID_Off";
        public const string ThermostatPID_Comfort_State = "ThermostatPID_Comfort_State";
        public const string ThermostatPID_Economy_State = "ThermostatPID_Economy_State";
        public const string ThermostatPID_Protect_State = "ThermostatPID_Protect_State";
        public const string ThermostatPID_Precomfort_State = "ThermostatPID_Precomfort_State";
        public const string ThermostatPID_Off_State = "ThermostatPID_Off_State";
        /// <summary>
        /// MidSeason keeps its _State point directly beside it, unlike the five modes above, whose
        /// states come after all the commands.
        /// </summary>
        public const string ThermostatPID_MidSeason = "ThermostatPID_MidSeason";
        public const string ThermostatPID_MidSeason_State = "ThermostatPID_MidSeason_State";
        /// <summary>
        /// Here the state suffix is State without an underscore, so ThermostatModeState and
        /// SummerWinterState do not follow the _State pattern used above.
        /// </summary>
        public const string ThermostatPID_ThermostatMode = "ThermostatPID_ThermostatMode";
        public const string ThermostatPID_ThermostatModeState = "ThermostatPID_ThermostatModeState";
        public const string ThermostatPID_SummerWinterState = "ThermostatPID_SummerWinterState";
        public const string ThermostatPID_SummerWinter = "ThermostatPID_SummerWinter";
        /// <summary>
        /// ThermostatOff is a separate point from the Off mode command above and has a different
        /// value.
        /// </summary>
        public const string ThermostatPID_ThermostatOff = "ThermostatPID_ThermostatOff";
        public const string ThermostatPID_Dewpoint = "ThermostatPID_Dewpoint";
        /// <summary>
        /// ActualSetpoint and ActualSetpointSet are two points. The B set further down has only
        /// ActualSetpoint.
        /// </summary>
        public const string ThermostatPID_ActualSetpoint = "ThermostatPID_ActualSetpoint";
        public const string ThermostatPID_ActualSetpointSet = "ThermostatPID_ActualSetpointSet";
        public const string ThermostatPID_SetpointShift = "ThermostatPID_SetpointShift";
        /// <summary>
        /// Eight stored setpoints: Comfort, Standby, Economy and Protect for winter, then the same
        /// four for summer. SetpointShift above is a single point and is not split by season.
        /// </summary>
        public const string ThermostatPID_SetpointConfortWinter = "ThermostatPID_SetpointConfortWinter";
        public const string ThermostatPID_SetpointStandbyWinter = "ThermostatPID_SetpointStandbyWinter";
        public const string ThermostatPID_SetpointEconomyWinter = "ThermostatPID_SetpointEconomyWinter";
        public const string ThermostatPID_SetpointProtectWinter = "ThermostatPID_SetpointProtectWinter";
        public const string ThermostatPID_SetpointConfortSummer = "ThermostatPID_SetpointConfortSummer";
        public const string ThermostatPID_SetpointStandbySummer = "ThermostatPID_SetpointStandbySummer";
        public const string ThermostatPID_SetpointEconomySummer = "ThermostatPID_SetpointEconomySummer";
        public const string ThermostatPID_SetpointProtectSummer = "ThermostatPID_SetpointProtectSummer";
        /// <summary>
        /// CoolingValve and HeatingValve each have a SecondLevel counterpart after ValveStatus.
        /// </summary>
        public const string ThermostatPID_CoolingValve = "ThermostatPID_CoolingValve";
        public const string ThermostatPID_HeatingValve = "ThermostatPID_HeatingValve";
        public const string ThermostatPID_ValveStatus = "ThermostatPID_ValveStatus";
        public const string ThermostatPID_CoolingValveSecondLevel = "ThermostatPID_CoolingValveSecondLevel";
        public const string ThermostatPID_HeatingValveSecondLevel = "ThermostatPID_HeatingValveSecondLevel";
        /// <summary>
        /// Fan input forcing covers max proportional speed, Off, speeds 1 to 3 and Auto, six points
        /// in all.
        /// </summary>
        public const string ThermostatPID_FanInputForceMaxProportionalSpeed = "ThermostatPID_FanInputForceMaxProportionalSpeed";
        public const string ThermostatPID_FanInputForceSpeedOff = "ThermostatPID_FanInputForceSpeedOff";
        public const string ThermostatPID_FanInputForceSpeed1 = "ThermostatPID_FanInputForceSpeed1";
        public const string ThermostatPID_FanInputForceSpeed2 = "ThermostatPID_FanInputForceSpeed2";
        public const string ThermostatPID_FanInputForceSpeed3 = "ThermostatPID_FanInputForceSpeed3";
        public const string ThermostatPID_FanInputForceSpeedAuto = "ThermostatPID_FanInputForceSpeedAuto";
        /// <summary>
        /// Fan outputs are a proportional speed, a forced Off and speeds 1 to 3. FanDisableSpeed1
        /// to 3 follow, one per speed.
        /// </summary>
        public const string ThermostatPID_FanOutputProportionalSpeed = "ThermostatPID_FanOutputProportionalSpeed";
        public const string ThermostatPID_FanOutputForceSpeedOff = "ThermostatPID_FanOutputForceSpeedOff";
        public const string ThermostatPID_FanOutputSpeed1 = "ThermostatPID_FanOutputSpeed1";
        public const string ThermostatPID_FanOutputSpeed2 = "ThermostatPID_FanOutputSpeed2";
        public const string ThermostatPID_FanOutputSpeed3 = "ThermostatPID_FanOutputSpeed3";
        public const string ThermostatPID_FanDisableSpeed1 = "ThermostatPID_FanDisableSpeed1";
        public const string ThermostatPID_FanDisableSpeed2 = "ThermostatPID_FanDisableSpeed2";
        public const string ThermostatPID_FanDisableSpeed3 = "ThermostatPID_FanDisableSpeed3";
        /// <summary>
        /// WindowSwitch, plus Input1 with its _State point. The B set repeats only WindowSwitch.
        /// </summary>
        public const string ThermostatPID_WindowSwitch = "ThermostatPID_WindowSwitch";
        public const string ThermostatPID_Input1 = "ThermostatPID_Input1";
        public const string ThermostatPID_Input1_State = "ThermostatPID_Input1_State";
        /// <summary>
        /// Scene is a single point here, and the B set has its own ThermostatPID_B_Scene.
        /// </summary>
        public const string ThermostatPID_Scene = "ThermostatPID_Scene";
        /// <summary>
        /// Five alarm points. Of these, the B set repeats only AlarmFloorTemperature.
        /// </summary>
        public const string ThermostatPID_AlarmInitialization = "ThermostatPID_AlarmInitialization";
        public const string ThermostatPID_AlarmConfigurationError = "ThermostatPID_AlarmConfigurationError";
        public const string ThermostatPID_AlarmLocalConfigurationChange = "ThermostatPID_AlarmLocalConfigurationChange";
        public const string ThermostatPID_AlarmGeneral = "ThermostatPID_AlarmGeneral";
        public const string ThermostatPID_AlarmFloorTemperature = "ThermostatPID_AlarmFloorTemperature";
        /// <summary>
        /// The automatic/manual and disable-local-operation points come in temperature and fancoil
        /// pairs, and the B set repeats all four.
        /// </summary>
        public const string ThermostatPID_TemperatureAutomaticManual = "ThermostatPID_TemperatureAutomaticManual";
        public const string ThermostatPID_FancoilAutomaticManual = "ThermostatPID_FancoilAutomaticManual";
        public const string ThermostatPID_TemperatureDisableLocalOperation = "ThermostatPID_TemperatureDisableLocalOperation";
        public const string ThermostatPID_FancoilDisableLocalOperation = "ThermostatPID_FancoilDisableLocalOperation";
        /// <summary>
        /// Eight numbered outside temperature points, 1 to 8. The B set repeats none of them.
        /// </summary>
        public const string ThermostatPID_OutsideTemperature1 = "ThermostatPID_OutsideTemperature1";
        public const string ThermostatPID_OutsideTemperature2 = "ThermostatPID_OutsideTemperature2";
        public const string ThermostatPID_OutsideTemperature3 = "ThermostatPID_OutsideTemperature3";
        public const string ThermostatPID_OutsideTemperature4 = "ThermostatPID_OutsideTemperature4";
        public const string ThermostatPID_OutsideTemperature5 = "ThermostatPID_OutsideTemperature5";
        public const string ThermostatPID_OutsideTemperature6 = "ThermostatPID_OutsideTemperature6";
        public const string ThermostatPID_OutsideTemperature7 = "ThermostatPID_OutsideTemperature7";
        public const string ThermostatPID_OutsideTemperature8 = "ThermostatPID_OutsideTemperature8";
        public const string ThermostatPID_Out1 = "ThermostatPID_Out1";
        public const string ThermostatPID_Out1_State = "ThermostatPID_Out1_State";
        /// <summary>
        /// Time and DaylightSavingTime are separate from the reader and holder Time points, which
        /// carry their own prefixes.
        /// </summary>
        public const string ThermostatPID_Time = "ThermostatPID_Time";
        public const string ThermostatPID_DaylightSavingTime = "ThermostatPID_DaylightSavingTime";
        /// <summary>
        /// SlaveMode follows the command plus _State pattern. EnableDeadZone after it has no state
        /// point.
        /// </summary>
        public const string ThermostatPID_SlaveMode = "ThermostatPID_SlaveMode";
        public const string ThermostatPID_SlaveMode_State = "ThermostatPID_SlaveMode_State";
        public const string ThermostatPID_EnableDeadZone = "ThermostatPID_EnableDeadZone";
        /// <summary>
        /// Per-season fan output speeds, winter 1 to 3 and then summer 1 to 3. They are distinct
        /// from the season-neutral FanOutputSpeed1 to 3 above.
        /// </summary>
        public const string ThermostatPID_FanOutputSpeed1Winter = "ThermostatPID_FanOutputSpeed1Winter";
        public const string ThermostatPID_FanOutputSpeed2Winter = "ThermostatPID_FanOutputSpeed2Winter";
        public const string ThermostatPID_FanOutputSpeed3Winter = "ThermostatPID_FanOutputSpeed3Winter";
        public const string ThermostatPID_FanOutputSpeed1Summer = "ThermostatPID_FanOutputSpeed1Summer";
        public const string ThermostatPID_FanOutputSpeed2Summer = "ThermostatPID_FanOutputSpeed2Summer";
        public const string ThermostatPID_FanOutputSpeed3Summer = "ThermostatPID_FanOutputSpeed3Summer";
        /// <summary>
        /// Humidity and AutomaticManual stand alone. AutomaticManual is distinct from the
        /// Temperature and Fancoil AutomaticManual points above.
        /// </summary>
        public const string ThermostatPID_Humidity = "ThermostatPID_Humidity";
        public const string ThermostatPID_AutomaticManual = "ThermostatPID_AutomaticManual";
        /// <summary>
        /// FanOutputSpeedOff here and FanOutputForceSpeedOff above are two points with different
        /// values. FanOutputForceSpeed1 to 3 here and FanOutputSpeed1 to 3 above are likewise
        /// different points.
        /// </summary>
        public const string ThermostatPID_FanOutputSpeedOff = "ThermostatPID_FanOutputSpeedOff";
        public const string ThermostatPID_FanOutputForceSpeed1 = "ThermostatPID_FanOutputForceSpeed1";
        public const string ThermostatPID_FanOutputForceSpeed2 = "ThermostatPID_FanOutputForceSpeed2";
        public const string ThermostatPID_FanOutputForceSpeed3 = "ThermostatPID_FanOutputForceSpeed3";

        /// <summary>
        /// The _B_ set repeats a subset of the thermostat points above under separate names.
        /// </summary>
        public const string ThermostatPID_B_ActualTemperature = "ThermostatPID_B_ActualTemperature";
        public const string ThermostatPID_B_Comfort = "ThermostatPID_B_Comfort";
        public const string ThermostatPID_B_Economy = "ThermostatPID_B_Economy";
        public const string ThermostatPID_B_Protect = "ThermostatPID_B_Protect";
        public const string ThermostatPID_B_OFF = "ThermostatPID_B_Off";
        /// <summary>
        /// The B mode, summer/winter and off points keep the State-without-underscore naming of the
        /// first thermostat set.
        /// </summary>
        public const string ThermostatPID_B_ThermostatMode = "ThermostatPID_B_ThermostatMode";
        public const string ThermostatPID_B_ThermostatModeState = "ThermostatPID_B_ThermostatModeState";
        public const string ThermostatPID_B_SummerWinterState = "ThermostatPID_B_SummerWinterState";
        public const string ThermostatPID_B_SummerWinter = "ThermostatPID_B_SummerWinter";
        public const string ThermostatPID_B_ThermostatOff = "ThermostatPID_B_ThermostatOff";
        public const string ThermostatPID_B_Dewpoint = "ThermostatPID_B_Dewpoint";
        public const string ThermostatPID_B_ActualSetpoint = "ThermostatPID_B_ActualSetpoint";
        public const string ThermostatPID_B_SetpointShift = "ThermostatPID_B_SetpointShift";
        public const string ThermostatPID_B_SetpointConfortWinter = "ThermostatPID_B_SetpointComfortWinter";
        public const string ThermostatPID_B_SetpointStandbyWinter = "ThermostatPID_B_SetpointStandbyWinter";
        public const string ThermostatPID_B_SetpointEconomyWinter = "ThermostatPID_B_SetpointEconomyWinter";
        public const string ThermostatPID_B_SetpointProtectWinter = "ThermostatPID_B_SetpointProtectWinter";
        public const string ThermostatPID_B_SetpointConfortSummer = "ThermostatPID_B_SetpointComfortSummer";
        public const string ThermostatPID_B_SetpointStandbySummer = "ThermostatPID_B_SetpointStandbySummer";
        public const string ThermostatPID_B_SetpointEconomySummer = "ThermostatPID_B_SetpointEconomySummer";
        public const string ThermostatPID_B_SetpointProtectSummer = "ThermostatPID_B_SetpointProtectSummer";
        public const string ThermostatPID_B_CoolingValve = "ThermostatPID_B_CoolingValve";
        public const string ThermostatPID_B_HeatingValve = "ThermostatPID_B_HeatingValve";
        public const string ThermostatPID_B_CoolingValveSecondLevel = "ThermostatPID_B_CoolingValveSecondLevel";
        public const string ThermostatPID_B_HeatingValveSecondLevel = "ThermostatPID_B_HeatingValveSecondLevel";
        public const string ThermostatPID_B_FanInputForceMaxProportionalSpeed = "ThermostatPID_B_FanInputForceMaxProportionalSpeed";
        public const string ThermostatPID_B_FanInputForceSpeedOff = "ThermostatPID_B_FanInputForceSpeedOff";
        public const string ThermostatPID_B_FanInputForceSpeed1 = "ThermostatPID_B_FanInputForceSpeed1";
        public const string ThermostatPID_B_FanInputForceSpeed2 = "ThermostatPID_B_FanInputForceSpeed2";
        public const string ThermostatPID_B_FanInputForceSpeed3 = "ThermostatPID_B_FanInputForceSpeed3";
        public const string ThermostatPID_B_FanInputForceSpeedAuto = "ThermostatPID_B_FanInputForceSpeedAuto";
        public const string ThermostatPID_B_FanOutputProportionalSpeed = "ThermostatPID_B_FanOutputProportionalSpeed";
        public const string ThermostatPID_B_FanOutputForceSpeedOff = "ThermostatPID_B_FanOutputForceSpeedOff";
        public const string ThermostatPID_B_FanOutputSpeed1 = "ThermostatPID_B_FanOutputSpeed1";
        public const string ThermostatPID_B_FanOutputSpeed2 = "ThermostatPID_B_FanOutputSpeed2";
        public const string ThermostatPID_B_FanOutputSpeed3 = "ThermostatPID_B_FanOutputSpeed3";
        public const string ThermostatPID_B_FanDisableSpeed1 = "ThermostatPID_B_FanDisableSpeed1";
        public const string ThermostatPID_B_FanDisableSpeed2 = "ThermostatPID_B_FanDisableSpeed2";
        public const string ThermostatPID_B_FanDisableSpeed3 = "ThermostatPID_B_FanDisableSpeed3";
        public const string ThermostatPID_B_WindowSwitch = "ThermostatPID_B_WindowSwitch";
        public const string ThermostatPID_B_Scene = "ThermostatPID_B_Scene";
        public const string ThermostatPID_B_AlarmFloorTemperature = "ThermostatPID_B_AlarmFloorTemperature";
        public const string ThermostatPID_B_TemperatureAutomaticManual = "ThermostatPID_B_TemperatureAutomaticManual";
        public const string ThermostatPID_B_FancoilAutomaticManual = "ThermostatPID_B_FancoilAutomaticManual";
        public const string ThermostatPID_B_TemperatureDisableLocalOperation = "ThermostatPID_B_TemperatureDisableLocalOperation";
        public const string ThermostatPID_B_FancoilDisableLocalOperation = "ThermostatPID_B_FancoilDisableLocalOperation";
        /// <summary>
        /// MidSeason and its _State close the B set, matching the pair in the first thermostat set.
        /// </summary>
        public const string ThermostatPID_B_MidSeason = "ThermostatPID_B_MidSeason";
        public const string ThermostatPID_B_MidSeason_State = "ThermostatPID_B_MidSeason_State";

        /// <summary>
        /// Each channel A–H, and AH, carries the same eight points; only the channel letter
        /// differs.
        /// </summary>
        public const string DALIGatewayPID_ChannelA_OnOff = "DALIGatewayPID_ChannelA_OnOff";
        public const string DALIGatewayPID_ChannelA_RelativeDimming = "DALIGatewayPID_ChannelA_RelativeDimming";
        public const string DALIGatewayPID_ChannelA_SetBrightnessValue = "DALIGatewayPID_ChannelA_SetBrightnessValue";
        /// <summary>
        /// Within each channel, the two _State points report on OnOff and SetBrightnessValue.
        /// RelativeDimming has no state point.
        /// </summary>
        public const string DALIGatewayPID_ChannelA_OnOff_State = "DALIGatewayPID_ChannelA_OnOff_State";
        public const string DALIGatewayPID_ChannelA_SetBrightnessValue_State = "DALIGatewayPID_ChannelA_SetBrightnessValue_State";
        /// <summary>
        /// The same three fault alarms, for ballast, lamp and DALI, are repeated for every channel.
        /// </summary>
        public const string DALIGatewayPID_ChannelA_Alarm_FaultBallast = "DALIGatewayPID_ChannelA_Alarm_FaultBallast";
        public const string DALIGatewayPID_ChannelA_Alarm_FaultLamp = "DALIGatewayPID_ChannelA_Alarm_FaultLamp";
        public const string DALIGatewayPID_ChannelA_Alarm_FaultDALI = "DALIGatewayPID_ChannelA_Alarm_FaultDALI";

        public const string DALIGatewayPID_ChannelB_OnOff = "DALIGatewayPID_ChannelB_OnOff";
        public const string DALIGatewayPID_ChannelB_RelativeDimming = "DALIGatewayPID_ChannelB_RelativeDimming";
        public const string DALIGatewayPID_ChannelB_SetBrightnessValue = "DALIGatewayPID_ChannelB_SetBrightnessValue";
        public const string DALIGatewayPID_ChannelB_OnOff_State = "DALIGatewayPID_ChannelB_OnOff_State";
        public const string DALIGatewayPID_ChannelB_SetBrightnessValue_State = "DALIGatewayPID_ChannelB_SetBrightnessValue_State";
        public const string DALIGatewayPID_ChannelB_Alarm_FaultBallast = "DALIGatewayPID_ChannelB_Alarm_FaultBallast";
        public const string DALIGatewayPID_ChannelB_Alarm_FaultLamp = "DALIGatewayPID_ChannelB_Alarm_FaultLamp";
        public const string DALIGatewayPID_ChannelB_Alarm_FaultDALI = "DALIGatewayPID_ChannelB_Alarm_FaultDALI";

        public const string DALIGatewayPID_ChannelC_OnOff = "DALIGatewayPID_ChannelC_OnOff";
        public const string DALIGatewayPID_ChannelC_RelativeDimming = "DALIGatewayPID_ChannelC_RelativeDimming";
        public const string DALIGatewayPID_ChannelC_SetBrightnessValue = "DALIGatewayPID_ChannelC_SetBrightnessValue";
        public const string DALIGatewayPID_ChannelC_OnOff_State = "DALIGatewayPID_ChannelC_OnOff_State";
        public const string DALIGatewayPID_ChannelC_SetBrightnessValue_State = "DALIGatewayPID_ChannelC_SetBrightnessValue_State";
        public const string DALIGatewayPID_ChannelC_Alarm_FaultBallast = "DALIGatewayPID_ChannelC_Alarm_FaultBallast";
        public const string DALIGatewayPID_ChannelC_Alarm_FaultLamp = "DALIGatewayPID_ChannelC_Alarm_FaultLamp";
        public const string DALIGatewayPID_ChannelC_Alarm_FaultDALI = "DALIGatewayPID_ChannelC_Alarm_FaultDALI";

        public const string DALIGatewayPID_ChannelD_OnOff = "DALIGatewayPID_ChannelD_OnOff";
        public const string DALIGatewayPID_ChannelD_RelativeDimming = "DALIGatewayPID_ChannelD_RelativeDimming";
        public const string DALIGatewayPID_ChannelD_SetBrightnessValue = "DALIGatewayPID_ChannelD_SetBrightnessValue";
        public const string DALIGatewayPID_ChannelD_OnOff_State = "DALIGatewayPID_ChannelD_OnOff_State";
        public const string DALIGatewayPID_ChannelD_SetBrightnessValue_State = "DALIGatewayPID_ChannelD_SetBrightnessValue_State";
        public const string DALIGatewayPID_ChannelD_Alarm_FaultBallast = "DALIGatewayPID_ChannelD_Alarm_FaultBallast";
        public const string DALIGatewayPID_ChannelD_Alarm_FaultLamp = "DALIGatewayPID_ChannelD_Alarm_FaultLamp";
        public const string DALIGatewayPID_ChannelD_Alarm_FaultDALI = "DALIGatewayPID_ChannelD_Alarm_FaultDALI";

        public const string DALIGatewayPID_ChannelE_OnOff = "DALIGatewayPID_ChannelE_OnOff";
        public const string DALIGatewayPID_ChannelE_RelativeDimming = "DALIGatewayPID_ChannelE_RelativeDimming";
        public const string DALIGatewayPID_ChannelE_SetBrightnessValue = "DALIGatewayPID_ChannelE_SetBrightnessValue";
        public const string DALIGatewayPID_ChannelE_OnOff_State = "DALIGatewayPID_ChannelE_OnOff_State";
        public const string DALIGatewayPID_ChannelE_SetBrightnessValue_State = "DALIGatewayPID_ChannelE_SetBrightnessValue_State";
        public const string DALIGatewayPID_ChannelE_Alarm_FaultBallast = "DALIGatewayPID_ChannelE_Alarm_FaultBallast";
        public const string DALIGatewayPID_ChannelE_Alarm_FaultLamp = "DALIGatewayPID_ChannelE_Alarm_FaultLamp";
        public const string DALIGatewayPID_ChannelE_Alarm_FaultDALI = "DALIGatewayPID_ChannelE_Alarm_FaultDALI";

        public const string DALIGatewayPID_ChannelF_OnOff = "DALIGatewayPID_ChannelF_OnOff";
        public const string DALIGatewayPID_ChannelF_RelativeDimming = "DALIGatewayPID_ChannelF_RelativeDimming";
        public const string DALIGatewayPID_ChannelF_SetBrightnessValue = "DALIGatewayPID_ChannelF_SetBrightnessValue";
        public const string DALIGatewayPID_ChannelF_OnOff_State = "DALIGatewayPID_ChannelF_OnOff_State";
        public const string DALIGatewayPID_ChannelF_SetBrightnessValue_State = "DALIGatewayPID_ChannelF_SetBrightnessValue_State";
        public const string DALIGatewayPID_ChannelF_Alarm_FaultBallast = "DALIGatewayPID_ChannelF_Alarm_FaultBallast";
        public const string DALIGatewayPID_ChannelF_Alarm_FaultLamp = "DALIGatewayPID_ChannelF_Alarm_FaultLamp";
        public const string DALIGatewayPID_ChannelF_Alarm_FaultDALI = "DALIGatewayPID_ChannelF_Alarm_FaultDALI";

        public const string DALIGatewayPID_ChannelG_OnOff = "DALIGatewayPID_ChannelG_OnOff";
        public const string DALIGatewayPID_ChannelG_RelativeDimming = "DALIGatewayPID_ChannelG_RelativeDimming";
        public const string DALIGatewayPID_ChannelG_SetBrightnessValue = "DALIGatewayPID_ChannelG_SetBrightnessValue";
        public const string DALIGatewayPID_ChannelG_OnOff_State = "DALIGatewayPID_ChannelG_OnOff_State";
        public const string DALIGatewayPID_ChannelG_SetBrightnessValue_State = "DALIGatewayPID_ChannelG_SetBrightnessValue_State";
        public const string DALIGatewayPID_ChannelG_Alarm_FaultBallast = "DALIGatewayPID_ChannelG_Alarm_FaultBallast";
        public const string DALIGatewayPID_ChannelG_Alarm_FaultLamp = "DALIGatewayPID_ChannelG_Alarm_FaultLamp";
        public const string DALIGatewayPID_ChannelG_Alarm_FaultDALI = "DALIGatewayPID_ChannelG_Alarm_FaultDALI";

        public const string DALIGatewayPID_ChannelH_OnOff = "DALIGatewayPID_ChannelH_OnOff";
        public const string DALIGatewayPID_ChannelH_RelativeDimming = "DALIGatewayPID_ChannelH_RelativeDimming";
        public const string DALIGatewayPID_ChannelH_SetBrightnessValue = "DALIGatewayPID_ChannelH_SetBrightnessValue";
        public const string DALIGatewayPID_ChannelH_OnOff_State = "DALIGatewayPID_ChannelH_OnOff_State";
        public const string DALIGatewayPID_ChannelH_SetBrightnessValue_State = "DALIGatewayPID_ChannelH_SetBrightnessValue_State";
        public const string DALIGatewayPID_ChannelH_Alarm_FaultBallast = "DALIGatewayPID_ChannelH_Alarm_FaultBallast";
        public const string DALIGatewayPID_ChannelH_Alarm_FaultLamp = "DALIGatewayPID_ChannelH_Alarm_FaultLamp";
        public const string DALIGatewayPID_ChannelH_Alarm_FaultDALI = "DALIGatewayPID_ChannelH_Alarm_FaultDALI";

        /// <summary>
        /// AH carries the same eight points as a single-letter channel, under a two-letter channel
        /// name.
        /// </summary>
        public const string DALIGatewayPID_ChannelAH_OnOff = "DALIGatewayPID_ChannelAH_OnOff";
        public const string DALIGatewayPID_ChannelAH_RelativeDimming = "DALIGatewayPID_ChannelAH_RelativeDimming";
        public const string DALIGatewayPID_ChannelAH_SetBrightnessValue = "DALIGatewayPID_ChannelAH_SetBrightnessValue";
        public const string DALIGatewayPID_ChannelAH_OnOff_State = "DALIGatewayPID_ChannelAH_OnOff_State";
        public const string DALIGatewayPID_ChannelAH_SetBrightnessValue_State = "DALIGatewayPID_ChannelAH_SetBrightnessValue_State";
        public const string DALIGatewayPID_ChannelAH_Alarm_FaultBallast = "DALIGatewayPID_ChannelAH_Alarm_FaultBallast";
        public const string DALIGatewayPID_ChannelAH_Alarm_FaultLamp = "DALIGatewayPID_ChannelAH_Alarm_FaultLamp";
        public const string DALIGatewayPID_ChannelAH_Alarm_FaultDALI = "DALIGatewayPID_ChannelAH_Alarm_FaultDALI";

        /// <summary>
        /// This alarm carries no channel letter and is defined only once.
        /// </summary>
        public const string DALIGatewayPID_Alarm_230FaultVA = "DALIGatewayPID_Alarm_230FaultVA";

        /// <summary>
        /// Three numbered wind alarms, then rain and frost. None of them carries an output letter,
        /// so each is defined once, outside the per-output groups below.
        /// </summary>
        public const string BlindShutterPID_Alarm1_Wind = "BlindShutterPID_Alarm1_Wind";
        public const string BlindShutterPID_Alarm2_Wind = "BlindShutterPID_Alarm2_Wind";
        public const string BlindShutterPID_Alarm3_Wind = "BlindShutterPID_Alarm3_Wind";
        public const string BlindShutterPID_Alarm_Rain = "BlindShutterPID_Alarm_Rain";
        public const string BlindShutterPID_Alarm_Frost = "BlindShutterPID_Alarm_Frost";

        /// <summary>
        /// Outputs A–H each carry the same fifteen points; only the output letter differs.
        /// </summary>
        public const string BlindShutterPID_OutputA_MoveUpDown = "BlindShutterPID_OutputA_MoveUpDown";
        public const string BlindShutterPID_OutputA_SlatAdjust_Stop = "BlindShutterPID_OutputA_SlatAdjust_Stop";
        public const string BlindShutterPID_OutputA_MoveToPositionHeight = "BlindShutterPID_OutputA_MoveToPositionHeight";
        public const string BlindShutterPID_OutputA_MoveSlats = "BlindShutterPID_OutputA_MoveSlats";
        /// <summary>
        /// Positions 12 and 34 each have a Move point and a Set point, four points in all per
        /// output.
        /// </summary>
        public const string BlindShutterPID_OutputA_MoveToPosition12 = "BlindShutterPID_OutputA_MoveToPosition12";
        public const string BlindShutterPID_OutputA_MoveToPosition34 = "BlindShutterPID_OutputA_MoveToPosition34";
        public const string BlindShutterPID_OutputA_SetPosition12 = "BlindShutterPID_OutputA_SetPosition12";
        public const string BlindShutterPID_OutputA_SetPosition34 = "BlindShutterPID_OutputA_SetPosition34";
        /// <summary>
        /// Auto control has an activation point and a disable/enable point, while direct control
        /// has only disable/enable.
        /// </summary>
        public const string BlindShutterPID_OutputA_ActivationAutoControl = "BlindShutterPID_OutputA_ActivationAutoControl";
        public const string BlindShutterPID_OutputA_DisableEnable_AutoControl = "BlindShutterPID_OutputA_DisableEnable_AutoControl";
        public const string BlindShutterPID_OutputA_DisableEnable_DirectControl = "BlindShutterPID_OutputA_DisableEnable_DirectControl";
        /// <summary>
        /// Four status points close each output: height, slat, and the upper and lower end
        /// positions.
        /// </summary>
        public const string BlindShutterPID_OutputA_StatusHeight = "BlindShutterPID_OutputA_StatusHeight";
        public const string BlindShutterPID_OutputA_StatusSlat = "BlindShutterPID_OutputA_StatusSlat";
        public const string BlindShutterPID_OutputA_StatusUpperEndPosition = "BlindShutterPID_OutputA_StatusUpperEndPosition";
        public const string BlindShutterPID_OutputA_StatusLowerEndPosition = "BlindShutterPID_OutputA_StatusLowerEndPosition";

        public const string BlindShutterPID_OutputB_MoveUpDown = "BlindShutterPID_OutputB_MoveUpDown";
        public const string BlindShutterPID_OutputB_SlatAdjust_Stop = "BlindShutterPID_OutputB_SlatAdjust_Stop";
        public const string BlindShutterPID_OutputB_MoveToPositionHeight = "BlindShutterPID_OutputB_MoveToPositionHeight";
        public const string BlindShutterPID_OutputB_MoveSlats = "BlindShutterPID_OutputB_MoveSlats";
        public const string BlindShutterPID_OutputB_MoveToPosition12 = "BlindShutterPID_OutputB_MoveToPosition12";
        public const string BlindShutterPID_OutputB_MoveToPosition34 = "BlindShutterPID_OutputB_MoveToPosition34";
        public const string BlindShutterPID_OutputB_SetPosition12 = "BlindShutterPID_OutputB_SetPosition12";
        public const string BlindShutterPID_OutputB_SetPosition34 = "BlindShutterPID_OutputB_SetPosition34";
        public const string BlindShutterPID_OutputB_ActivationAutoControl = "BlindShutterPID_OutputB_ActivationAutoControl";
        public const string BlindShutterPID_OutputB_DisableEnable_AutoControl = "BlindShutterPID_OutputB_DisableEnable_AutoControl";
        public const string BlindShutterPID_OutputB_DisableEnable_DirectControl = "BlindShutterPID_OutputB_DisableEnable_DirectControl";
        public const string BlindShutterPID_OutputB_StatusHeight = "BlindShutterPID_OutputB_StatusHeight";
        public const string BlindShutterPID_OutputB_StatusSlat = "BlindShutterPID_OutputB_StatusSlat";
        public const string BlindShutterPID_OutputB_StatusUpperEndPosition = "BlindShutterPID_OutputB_StatusUpperEndPosition";
        public const string BlindShutterPID_OutputB_StatusLowerEndPosition = "BlindShutterPID_OutputB_StatusLowerEndPosition";

        public const string BlindShutterPID_OutputC_MoveUpDown = "BlindShutterPID_OutputC_MoveUpDown";
        public const string BlindShutterPID_OutputC_SlatAdjust_Stop = "BlindShutterPID_OutputC_SlatAdjust_Stop";
        public const string BlindShutterPID_OutputC_MoveToPositionHeight = "BlindShutterPID_OutputC_MoveToPositionHeight";
        public const string BlindShutterPID_OutputC_MoveSlats = "BlindShutterPID_OutputC_MoveSlats";
        public const string BlindShutterPID_OutputC_MoveToPosition12 = "BlindShutterPID_OutputC_MoveToPosition12";
        public const string BlindShutterPID_OutputC_MoveToPosition34 = "BlindShutterPID_OutputC_MoveToPosition34";
        public const string BlindShutterPID_OutputC_SetPosition12 = "BlindShutterPID_OutputC_SetPosition12";
        public const string BlindShutterPID_OutputC_SetPosition34 = "BlindShutterPID_OutputC_SetPosition34";
        public const string BlindShutterPID_OutputC_ActivationAutoControl = "BlindShutterPID_OutputC_ActivationAutoControl";
        public const string BlindShutterPID_OutputC_DisableEnable_AutoControl = "BlindShutterPID_OutputC_DisableEnable_AutoControl";
        public const string BlindShutterPID_OutputC_DisableEnable_DirectControl = "BlindShutterPID_OutputC_DisableEnable_DirectControl";
        public const string BlindShutterPID_OutputC_StatusHeight = "BlindShutterPID_OutputC_StatusHeight";
        public const string BlindShutterPID_OutputC_StatusSlat = "BlindShutterPID_OutputC_StatusSlat";
        public const string BlindShutterPID_OutputC_StatusUpperEndPosition = "BlindShutterPID_OutputC_StatusUpperEndPosition";
        public const string BlindShutterPID_OutputC_StatusLowerEndPosition = "BlindShutterPID_OutputC_StatusLowerEndPosition";

        public const string BlindShutterPID_OutputD_MoveUpDown = "BlindShutterPID_OutputD_MoveUpDown";
        public const string BlindShutterPID_OutputD_SlatAdjust_Stop = "BlindShutterPID_OutputD_SlatAdjust_Stop";
        public const string BlindShutterPID_OutputD_MoveToPositionHeight = "BlindShutterPID_OutputD_MoveToPositionHeight";
        public const string BlindShutterPID_OutputD_MoveSlats = "BlindShutterPID_OutputD_MoveSlats";
        public const string BlindShutterPID_OutputD_MoveToPosition12 = "BlindShutterPID_OutputD_MoveToPosition12";
        public const string BlindShutterPID_OutputD_MoveToPosition34 = "BlindShutterPID_OutputD_MoveToPosition34";
        public const string BlindShutterPID_OutputD_SetPosition12 = "BlindShutterPID_OutputD_SetPosition12";
        public const string BlindShutterPID_OutputD_SetPosition34 = "BlindShutterPID_OutputD_SetPosition34";
        public const string BlindShutterPID_OutputD_ActivationAutoControl = "BlindShutterPID_OutputD_ActivationAutoControl";
        public const string BlindShutterPID_OutputD_DisableEnable_AutoControl = "BlindShutterPID_OutputD_DisableEnable_AutoControl";
        public const string BlindShutterPID_OutputD_DisableEnable_DirectControl = "BlindShutterPID_OutputD_DisableEnable_DirectControl";
        public const string BlindShutterPID_OutputD_StatusHeight = "BlindShutterPID_OutputD_StatusHeight";
        public const string BlindShutterPID_OutputD_StatusSlat = "BlindShutterPID_OutputD_StatusSlat";
        public const string BlindShutterPID_OutputD_StatusUpperEndPosition = "BlindShutterPID_OutputD_StatusUpperEndPosition";
        public const string BlindShutterPID_OutputD_StatusLowerEndPosition = "BlindShutterPID_OutputD_StatusLowerEndPosition";

        public const string BlindShutterPID_OutputE_MoveUpDown = "BlindShutterPID_OutputE_MoveUpDown";
        public const string BlindShutterPID_OutputE_SlatAdjust_Stop = "BlindShutterPID_OutputE_SlatAdjust_Stop";
        public const string BlindShutterPID_OutputE_MoveToPositionHeight = "BlindShutterPID_OutputE_MoveToPositionHeight";
        public const string BlindShutterPID_OutputE_MoveSlats = "BlindShutterPID_OutputE_MoveSlats";
        public const string BlindShutterPID_OutputE_MoveToPosition12 = "BlindShutterPID_OutputE_MoveToPosition12";
        public const string BlindShutterPID_OutputE_MoveToPosition34 = "BlindShutterPID_OutputE_MoveToPosition34";
        public const string BlindShutterPID_OutputE_SetPosition12 = "BlindShutterPID_OutputE_SetPosition12";
        public const string BlindShutterPID_OutputE_SetPosition34 = "BlindShutterPID_OutputE_SetPosition34";
        public const string BlindShutterPID_OutputE_ActivationAutoControl = "BlindShutterPID_OutputE_ActivationAutoControl";
        public const string BlindShutterPID_OutputE_DisableEnable_AutoControl = "BlindShutterPID_OutputE_DisableEnable_AutoControl";
        public const string BlindShutterPID_OutputE_DisableEnable_DirectControl = "BlindShutterPID_OutputE_DisableEnable_DirectControl";
        public const string BlindShutterPID_OutputE_StatusHeight = "BlindShutterPID_OutputE_StatusHeight";
        public const string BlindShutterPID_OutputE_StatusSlat = "BlindShutterPID_OutputE_StatusSlat";
        public const string BlindShutterPID_OutputE_StatusUpperEndPosition = "BlindShutterPID_OutputE_StatusUpperEndPosition";
        public const string BlindShutterPID_OutputE_StatusLowerEndPosition = "BlindShutterPID_OutputE_StatusLowerEndPosition";

        public const string BlindShutterPID_OutputF_MoveUpDown = "BlindShutterPID_OutputF_MoveUpDown";
        public const string BlindShutterPID_OutputF_SlatAdjust_Stop = "BlindShutterPID_OutputF_SlatAdjust_Stop";
        public const string BlindShutterPID_OutputF_MoveToPositionHeight = "BlindShutterPID_OutputF_MoveToPositionHeight";
        public const string BlindShutterPID_OutputF_MoveSlats = "BlindShutterPID_OutputF_MoveSlats";
        public const string BlindShutterPID_OutputF_MoveToPosition12 = "BlindShutterPID_OutputF_MoveToPosition12";
        public const string BlindShutterPID_OutputF_MoveToPosition34 = "BlindShutterPID_OutputF_MoveToPosition34";
        public const string BlindShutterPID_OutputF_SetPosition12 = "BlindShutterPID_OutputF_SetPosition12";
        public const string BlindShutterPID_OutputF_SetPosition34 = "BlindShutterPID_OutputF_SetPosition34";
        public const string BlindShutterPID_OutputF_ActivationAutoControl = "BlindShutterPID_OutputF_ActivationAutoControl";
        public const string BlindShutterPID_OutputF_DisableEnable_AutoControl = "BlindShutterPID_OutputF_DisableEnable_AutoControl";
        public const string BlindShutterPID_OutputF_DisableEnable_DirectControl = "BlindShutterPID_OutputF_DisableEnable_DirectControl";
        public const string BlindShutterPID_OutputF_StatusHeight = "BlindShutterPID_OutputF_StatusHeight";
        public const string BlindShutterPID_OutputF_StatusSlat = "BlindShutterPID_OutputF_StatusSlat";
        public const string BlindShutterPID_OutputF_StatusUpperEndPosition = "BlindShutterPID_OutputF_StatusUpperEndPosition";
        public const string BlindShutterPID_OutputF_StatusLowerEndPosition = "BlindShutterPID_OutputF_StatusLowerEndPosition";

        public const string BlindShutterPID_OutputG_MoveUpDown = "BlindShutterPID_OutputG_MoveUpDown";
        public const string BlindShutterPID_OutputG_SlatAdjust_Stop = "BlindShutterPID_OutputG_SlatAdjust_Stop";
        public const string BlindShutterPID_OutputG_MoveToPositionHeight = "BlindShutterPID_OutputG_MoveToPositionHeight";
        public const string BlindShutterPID_OutputG_MoveSlats = "BlindShutterPID_OutputG_MoveSlats";
        public const string BlindShutterPID_OutputG_MoveToPosition12 = "BlindShutterPID_OutputG_MoveToPosition12";
        public const string BlindShutterPID_OutputG_MoveToPosition34 = "BlindShutterPID_OutputG_MoveToPosition34";
        public const string BlindShutterPID_OutputG_SetPosition12 = "BlindShutterPID_OutputG_SetPosition12";
        public const string BlindShutterPID_OutputG_SetPosition34 = "BlindShutterPID_OutputG_SetPosition34";
        public const string BlindShutterPID_OutputG_ActivationAutoControl = "BlindShutterPID_OutputG_ActivationAutoControl";
        public const string BlindShutterPID_OutputG_DisableEnable_AutoControl = "BlindShutterPID_OutputG_DisableEnable_AutoControl";
        public const string BlindShutterPID_OutputG_DisableEnable_DirectControl = "BlindShutterPID_OutputG_DisableEnable_DirectControl";
        public const string BlindShutterPID_OutputG_StatusHeight = "BlindShutterPID_OutputG_StatusHeight";
        public const string BlindShutterPID_OutputG_StatusSlat = "BlindShutterPID_OutputG_StatusSlat";
        public const string BlindShutterPID_OutputG_StatusUpperEndPosition = "BlindShutterPID_OutputG_StatusUpperEndPosition";
        public const string BlindShutterPID_OutputG_StatusLowerEndPosition = "BlindShutterPID_OutputG_StatusLowerEndPosition";

        public const string BlindShutterPID_OutputH_MoveUpDown = "BlindShutterPID_OutputH_MoveUpDown";
        public const string BlindShutterPID_OutputH_SlatAdjust_Stop = "BlindShutterPID_OutputH_SlatAdjust_Stop";
        public const string BlindShutterPID_OutputH_MoveToPositionHeight = "BlindShutterPID_OutputH_MoveToPositionHeight";
        public const string BlindShutterPID_OutputH_MoveSlats = "BlindShutterPID_OutputH_MoveSlats";
        public const string BlindShutterPID_OutputH_MoveToPosition12 = "BlindShutterPID_OutputH_MoveToPosition12";
        public const string BlindShutterPID_OutputH_MoveToPosition34 = "BlindShutterPID_OutputH_MoveToPosition34";
        public const string BlindShutterPID_OutputH_SetPosition12 = "BlindShutterPID_OutputH_SetPosition12";
        public const string BlindShutterPID_OutputH_SetPosition34 = "BlindShutterPID_OutputH_SetPosition34";
        public const string BlindShutterPID_OutputH_ActivationAutoControl = "BlindShutterPID_OutputH_ActivationAutoControl";
        public const string BlindShutterPID_OutputH_DisableEnable_AutoControl = "BlindShutterPID_OutputH_DisableEnable_AutoControl";
        public const string BlindShutterPID_OutputH_DisableEnable_DirectControl = "BlindShutterPID_OutputH_DisableEnable_DirectControl";
        public const string BlindShutterPID_OutputH_StatusHeight = "BlindShutterPID_OutputH_StatusHeight";
        public const string BlindShutterPID_OutputH_StatusSlat = "BlindShutterPID_OutputH_StatusSlat";
        public const string BlindShutterPID_OutputH_StatusUpperEndPosition = "BlindShutterPID_OutputH_StatusUpperEndPosition";
        public const string BlindShutterPID_OutputH_StatusLowerEndPosition = "BlindShutterPID_OutputH_StatusLowerEndPosition";

        /// <summary>
        /// Dimmer outputs A and B each carry ten points.
        /// </summary>
        public const string DimmerPID_OutputA_SwitchOnOff = "DimmerPID_OutputA_SwitchOnOff";
        /// <summary>
        /// The commands come first: switch, relative and absolute set values, block, forced, timed
        /// start/stop and scene input.
        /// </summary>
        public const string DimmerPID_OutputA_RelativeSetValue = "DimmerPID_OutputA_RelativeSetValue";
        public const string DimmerPID_OutputA_AbsoluteSetValue = "DimmerPID_OutputA_AbsoluteSetValue";
        public const string DimmerPID_OutputA_Block = "DimmerPID_OutputA_Block";
        public const string DimmerPID_OutputA_Forced = "DimmerPID_OutputA_Forced";
        public const string DimmerPID_OutputA_TimedStartStop = "DimmerPID_OutputA_TimedStartStop";
        public const string DimmerPID_OutputA_SceneInput = "DimmerPID_OutputA_SceneInput";
        /// <summary>
        /// Two OutInfo points follow, named after the on/off and absolute-value commands.
        /// </summary>
        public const string DimmerPID_OutputA_OutInfoOnOff = "DimmerPID_OutputA_OutInfoOnOff";
        public const string DimmerPID_OutputA_OutInfoAbsoluteValue = "DimmerPID_OutputA_OutInfoAbsoluteValue";
        public const string DimmerPID_OutputA_OutAlarm = "DimmerPIDOutputA__OutAlarm";

        public const string DimmerPID_OutputB_SwitchOnOff = "DimmerPID_OutputB_SwitchOnOff";
        public const string DimmerPID_OutputB_RelativeSetValue = "DimmerPID_OutputB_RelativeSetValue";
        public const string DimmerPID_OutputB_AbsoluteSetValue = "DimmerPID_OutputB_AbsoluteSetValue";
        public const string DimmerPID_OutputB_Block = "DimmerPID_OutputB_Block";
        public const string DimmerPID_OutputB_Forced = "DimmerPID_OutputB_Forced";
        public const string DimmerPID_OutputB_TimedStartStop = "DimmerPID_OutputB_TimedStartStop";
        public const string DimmerPID_OutputB_SceneInput = "DimmerPID_OutputB_SceneInput";
        public const string DimmerPID_OutputB_OutInfoOnOff = "DimmerPID_OutputB_OutInfoOnOff";
        public const string DimmerPID_OutputB_OutInfoAbsoluteValue = "DimmerPID_OutputB_OutInfoAbsoluteValue";
        public const string DimmerPID_OutputB_OutAlarm = "DimmerPID_OutputB_OutAlarm";
        public const string DimmerPID_MainFault = "DimmerPID_OutputB_OutMainFault";

        /// <summary>
        /// Keypad plate removal is a single point, separate from ReaderPID_RemovePlate.
        /// </summary>
        public const string KeypadPID_RemovePlate = "KeypadPID_RemovePlate";

        /// <summary>
        /// Numeric keypad access types run only 1–4, unlike the 1–7 of readers and holders.
        /// </summary>
        public const string NumericKeypadPID_AccessData = "NumericKeypadPID_AccessData";
        /// <summary>
        /// Request and response points come in pairs: AccessData with AccessDataResult, RequestInfo
        /// with ResponseInfo, and further down RequestCode with ResponseCode.
        /// </summary>
        public const string NumericKeypadPID_AccessDataResult = "NumericKeypadPID_AccessDataResult";
        public const string NumericKeypadPID_RequestInfo = "NumericKeypadPID_RequestInfo";
        public const string NumericKeypadPID_ResponseInfo = "NumericKeypadPID_ResponseInfo";
        public const string NumericKeypadPID_DeleteAllCodes = "NumericKeypadPID_DeleteAllCodes";
        /// <summary>
        /// MemoryFull and ValidAccess are followed by the activity and alarm flags. ServerActive
        /// and ServerAlarm are two separate points.
        /// </summary>
        public const string NumericKeypadPID_MemoryFull = "NumericKeypadPID_MemoryFull";
        public const string NumericKeypadPID_ValidAccess = "NumericKeypadPID_ValidAccess";
        public const string NumericKeypadPID_ServerActive = "NumericKeypadPID_ServerActive";
        public const string NumericKeypadPID_ServerAlarm = "NumericKeypadPID_ServerAlarm";
        public const string NumericKeypadPID_KeypadActive = "NumericKeypadPID_KeypadActive";
        /// <summary>
        /// TransitTest and Transit are different points, and only Transit has a reader and holder
        /// twin.
        /// </summary>
        public const string NumericKeypadPID_TransitTest = "NumericKeypadPID_TransitTest";
        public const string NumericKeypadPID_RequestCode = "NumericKeypadPID_RequestCode";
        public const string NumericKeypadPID_ResponseCode = "NumericKeypadPID_ResponseCode";
        public const string NumericKeypadPID_Transit = "NumericKeypadPID_Transit";
        public const string NumericKeypadPID_PressedKey = "NumericKeypadPID_PressedKey";
        public const string NumericKeypadPID_PressedEnter = "NumericKeypadPID_PressedEnter";
        public const string NumericKeypadPID_AccessSimulation = "NumericKeypadPID_AccessSimulation";
        /// <summary>
        /// Backlight and buzzer enable each come as a Command point followed by a Status point.
        /// </summary>
        public const string NumericKeypadPID_BacklightCommand = "NumericKeypadPID_BacklightCommand";
        public const string NumericKeypadPID_BacklightStatus = "NumericKeypadPID_BacklightStatus";
        public const string NumericKeypadPID_BuzzerEnableCommand = "NumericKeypadPID_BuzzerEnableCommand";
        public const string NumericKeypadPID_BuzzerEnableStatus = "NumericKeypadPID_BuzzerEnableStatus";
        public const string NumericKeypadPID_KeypadID = "NumericKeypadPID_KeypadID";
        public const string NumericKeypadPID_Date = "NumericKeypadPID_Date";
        public const string NumericKeypadPID_Time = "NumericKeypadPID_Time";
        /// <summary>
        /// ValidAccessType and DisableAccessType both run 1 to 4 and line up by number.
        /// </summary>
        public const string NumericKeypadPID_ValidAccessType1 = "NumericKeypadPID_ValidAccessType1";
        public const string NumericKeypadPID_ValidAccessType2 = "NumericKeypadPID_ValidAccessType2";
        public const string NumericKeypadPID_ValidAccessType3 = "NumericKeypadPID_ValidAccessType3";
        public const string NumericKeypadPID_ValidAccessType4 = "NumericKeypadPID_ValidAccessType4";
        public const string NumericKeypadPID_DisableAccessType1 = "NumericKeypadPID_DisableAccessType1";
        public const string NumericKeypadPID_DisableAccessType2 = "NumericKeypadPID_DisableAccessType2";
        public const string NumericKeypadPID_DisableAccessType3 = "NumericKeypadPID_DisableAccessType3";
        public const string NumericKeypadPID_DisableAccessType4 = "NumericKeypadPID_DisableAccessType4";

        #endregion

        //Address formatter X.Y.Z 0-15.0-15.1-255
        public static bool IsValidPhysicalAddress(string Address)
        {
            // The catch turns a null address, fewer than three parts and parse overflow into
            // false.
            try
            {
                // Rejects "" and one-character input before splitting.
                if (Address.Length > 1)
                {
                    // Splitting with a separator array and RemoveEmptyEntries drops empty parts.
                    // So "1..2.3" and "1.2.3." both give the parts 1, 2 and 3 and are judged as
                    // 1.2.3.
                    string[] sSeparatori = { "." };
                    string[] sDataArray = Address.Split(sSeparatori, StringSplitOptions.RemoveEmptyEntries);
                    // int.TryParse always assigns its out argument, so these starting values are
                    // overwritten before the range check and never reach it.
                    int iAreaAddress = int.MinValue;
                    int iLineAddress = int.MinValue;
                    int iFieldAddress = int.MinValue;
                    // The && chain stops at the first part that fails to parse. int.TryParse with
                    // default options accepts a leading sign and surrounding spaces, so "+1. 2.3"
                    // parses. A part like "-1" parses but then fails the lower bound. With fewer
                    // than three parts, indexing past the end throws and the catch answers false.
                    if (int.TryParse(sDataArray[0], out iAreaAddress) && int.TryParse(sDataArray[1], out iLineAddress) && int.TryParse(sDataArray[2], out iFieldAddress))
                    {
                        // These bounds match the 4-bit area, 4-bit line and 8-bit device packing
                        // in PhysicalAddressToInt. Device 0 is rejected, so "1.1.0" is false while
                        // "15.15.255" is true.
                        return (iAreaAddress >= 0 && iLineAddress >= 0 && iFieldAddress >= 1 && iAreaAddress <= 15 && iLineAddress <= 15 && iFieldAddress <= 255);
                    }
                    else
                        return false;

                }
                else
                    return false;
            }
            catch (Exception)
            {
                // Every exception type is handled the same way, so the caller sees only false and
                // cannot tell why the address failed.
                return false;
            }
        }

        /// <summary>
        /// Accepts three forms: a plain decimal below 65536, "main/sub" with sub 0–2047, and
        /// "main/middle/sub" with middle 0–7 and sub 0–255. The main group has only a lower bound
        /// here. Parts go through int.Parse without a catch, so "1/x" throws FormatException and a
        /// null address throws NullReferenceException instead of returning false.
        /// </summary>
        public static bool IsValidGroupAddress(string Address)
        {
            // Holds the answer. Every branch assigns it before the single return at the end.
            bool ValidGroupAddress = false;
            // Overwritten by int.TryParse whenever the no-slash test reaches it, so the -1 start
            // is not read.
            int iAddress = -1;
            // TryParse is tried only when there is no '/'. Text with no '/' that is not a number
            // still reaches the split below and fails with one part, so "abc" and "" give false.
            if (!Address.Contains("/") && int.TryParse(Address, out iAddress))
            {
                // The plain form is a packed 16-bit handle, so 65535 is the largest value
                // accepted.
                ValidGroupAddress = iAddress < 65536;
            }
            else
            {
                string[] sSeparatori = { "/" };
                // Splitting on '/' with empty parts removed turns "/5" into the single part "5",
                // which is rejected below. It also makes the trailing slash in "1/2/" disappear.
                string[] sDataArray = Address.Split(sSeparatori, StringSplitOptions.RemoveEmptyEntries);

                // Empty parts are removed first, so "1//2" is checked as the 2-level "1/2".
                if (sDataArray.Length == 2)
                {
                    // int.Parse accepts a leading sign, so "-1/2" parses and then fails iMG >= 0.
                    // Example: "31/2047" passes, and "0/2048" fails because 2048 exceeds the
                    // 11-bit sub field.
                    int iMG = int.Parse(sDataArray[0]);
                    int iSG = int.Parse(sDataArray[1]);
                    if (iMG >= 0 && iSG >= 0 && iSG <= 2047)
                    {
                        ValidGroupAddress = true;
                    }
                    else
                    {
                        ValidGroupAddress = false;
                    }
                }
                else if (sDataArray.Length == 3)
                {
                    // Example: "1/7/255" passes, "1/8/0" fails on the middle group, and "1/0/256"
                    // fails on the sub group.
                    int iMG = int.Parse(sDataArray[0]);
                    int iSMG = int.Parse(sDataArray[1]);
                    int iSG = int.Parse(sDataArray[2]);

                    // Middle 0–7 and sub 0–255 are the 3-bit and 8-bit fields of the
                    // AddressToHandle packing.
                    if (iMG >= 0 && iSMG >= 0 && iSMG <= 7 && iSG >= 0 && iSG <= 255)
                    {
                        ValidGroupAddress = true;
                    }
                    else
                    {
                        ValidGroupAddress = false;
                    }

                }
                else
                {
                    // Reached for one part after splitting, such as "abc" or "/5", and for four or
                    // more parts, such as "1/2/3/4".
                    ValidGroupAddress = false;
                }
            }
            return ValidGroupAddress;
        }

        /// <summary>
        /// Maps the main number of a DPT string (the text before the first '.') to a generic data
        /// format. The input must contain a '.': without one IndexOf returns -1 and Substring
        /// throws. That includes UNKNOWN_GATEWAYDATAFORMAT. Example: "9.001" and "9.* 2-byte float
        /// value" both give "FLOAT".
        /// </summary>
        public static string GetHiLevelDataFormatFromDPT(string DPT)
        {
            // Only the text before the first '.' is kept, so "5.001 8-bit percentage (0..100%)"
            // gives "5" despite its later dot. The switch compares that text exactly: " 9.001"
            // gives " 9" and falls to the default, and ".5" gives "" with the same result. A null
            // DPT throws NullReferenceException.
            string Data = DPT.Substring(0, DPT.IndexOf('.'));

            // Main numbers not listed (17, 18, 20 and above) fall to "BYTE_ARRAY", the same as 15.
            switch (Data)
            {
                // Main number 1 is the only one that gives BOOLEAN.
                case "1":
                    return "BOOLEAN";
                // Eight main numbers share INTEGER: 2, 3, 5, 6, 7, 8, 12 and 13. Of these,
                // GetGatewayDataFormatDPTFromEISType produces 2, 3, 5, 7 and 12.
                case "2":
                case "3":
                case "5":
                case "6":
                case "7":
                case "8":
                case "12":
                case "13":
                    return "INTEGER";
                // Main number 4 gives CHAR, and the EIS 13 character label is the only label that
                // produces it.
                case "4":
                    return "CHAR";
                // 9 and 14 both give FLOAT; the EIS 5 and uncertain 2-byte labels lead to 9, and
                // the EIS 9 float label leads to 14.
                case "9":
                case "14":
                    return "FLOAT";
                // 10 and 11 give TIME and DATE. The EIS 3 time label and "Uncertain (3 Byte)" lead
                // to 10, and the EIS 4 date label leads to 11.
                case "10":
                    return "TIME";
                case "11":
                    return "DATE";
                // 15 is listed explicitly, though the default gives the same result. The EIS 12
                // access label leads here.
                case "15":
                    return "BYTE_ARRAY";
                // 16 gives STRING and is reached from the 14-byte character string label.
                case "16":
                    return "STRING";

                // 19 gives DATE_TIME, but no EIS label in GetGatewayDataFormatDPTFromEISType
                // produces main number 19.
                case "19":
                    return "DATE_TIME";

                default:
                    return "BYTE_ARRAY";
            }

        }
        /// <summary>
        /// Matches the full EIS label text exactly and case-sensitively, including quotes and size.
        /// Any other text gives UNKNOWN_GATEWAYDATAFORMAT. Every other result starts with
        /// "main.sub", so it can be passed to GetHiLevelDataFormatFromDPT.
        /// </summary>
        public static string GetGatewayDataFormatDPTFromEISType(string EISType)
        {
            // The Unknown result is both the starting value and what the default case writes, so
            // every unmatched label, and the empty string, returns it.
            string ReturnValue = UNKNOWN_GATEWAYDATAFORMAT;

            // Empty input skips the switch. Null is not equal to "", so it reaches the switch,
            // matches no case and takes default. Both give Unknown.
            if (EISType != "")
            {
                switch (EISType)
                {
                    // Four 1-bit labels share one DPT, so the mapping is many to one and a DPT
                    // cannot be turned back into a single label.
                    case "EIS 1 'Switching' (1 Bit)":
                    case "EIS 2 'Dimming - position' (1 Bit)":
                    case "EIS 7 'Drive control' (1 Bit)":
                    case "EIS 8 'Priority - position' (1 Bit)":
                        ReturnValue = "1.* 1-bit";
                        break;
                    // EIS 8 has two labels. The size in brackets decides between main number 1 for
                    // the 1-bit position and 2 for the 2-bit control.
                    case "EIS 8 'Priority - control' (2 Bit)":
                        ReturnValue = "2.* 1-bit controlled";
                        break;
                    // EIS 2 appears in several labels that map to different main numbers: position
                    // to 1, control to 3 and value to 5. The whole label, not the EIS number,
                    // selects the case.
                    case "EIS 2 'Dimming - control' (4 Bit)":
                        ReturnValue = "3.* 3-bit controlled";
                        break;
                    // The character label gives main number 4, which GetHiLevelDataFormatFromDPT
                    // turns into CHAR.
                    case "EIS 13 'EIB-ASCII-Char' (8 Bit)":
                        ReturnValue = "4.* 8-bit character";
                        break;
                    // Percent scaling and dimming value share 5.001, and both become INTEGER one
                    // step later.
                    case "EIS 6 'Scaling - percent' (8 Bit)":
                    case "EIS 2 'Dimming - value' (8 Bit)":
                        ReturnValue = "5.001 8-bit percentage (0..100%)";
                        break;
                    // Degree scaling gets its own 5.003 but the same INTEGER high-level format as
                    // percent.
                    case "EIS 6 'Scaling - degree' (8 Bit)":
                        ReturnValue = "5.003 8-bit angle (degrees)"; 
                        break;
                    // Both suffixed dimming results keep main number 5, so
                    // GetHiLevelDataFormatFromDPT still gives "INTEGER" for them.
                    case "EIS 2 'Dimming - value' (8 Bit) MELVETO OLD":
                        // Each suffixed label must match in full. The plain dimming value label
                        // without a suffix still gives 5.001 above.
                        ReturnValue = "5.798 8-bit percentage (0..100%) Melveto ConMelveto";
                        break;
                    case "EIS 2 'Dimming - value' (8 Bit) MELVETO":
                        ReturnValue = "5.799 8-bit percentage (0..100%) Melveto ByMe";
                        break;
                    // This label has no body of its own, so it falls into the next case and shares
                    // "5.* 8-bit unsigned value" with "Uncertain (1 Byte)".
                    case "EIS 14 '8Bit Counter' (8 Bit)":
                    // The "Uncertain" labels carry only a size, so each maps to a generic type of
                    // that width: 1 byte to 5.*, 2 bytes to 9.*, 3 bytes to 10.001, 4 bytes to
                    // 12.*.
                    case "Uncertain (1 Byte)":
                        // The * in place of a sub number causes no trouble later, because
                        // GetHiLevelDataFormatFromDPT reads only the main number, here 5.
                        ReturnValue = "5.* 8-bit unsigned value";
                        break;
                    // A 16-bit counter goes to 7.*, which is INTEGER, while an uncertain 2-byte
                    // value goes to 9.*, which is FLOAT. Labels of the same size can therefore end
                    // in different high-level formats.
                    case "EIS 10 '16Bit Counter' (2 Byte)":
                        ReturnValue = "7.* 2-byte unsigned value";
                        break;
                    case "Uncertain (2 Byte)":
                    case "EIS 5 'Value' (2 Byte)":
                        // EIS 5 values and uncertain 2-byte data both give 9.*, which becomes
                        // FLOAT.
                        ReturnValue = "9.* 2-byte float value";
                        break;
                    // Both 3-byte labels here give 10.001, and so TIME, even though the EIS 4 date
                    // label has the same size.
                    case "Uncertain (3 Byte)":
                    case "EIS 3 'Time' (3 Byte)":
                        ReturnValue = "10.001 3-byte time";
                        break;
                    // Only the date label gives 11.001, which becomes DATE.
                    case "EIS 4 'Date' (3 Byte)":
                        ReturnValue = "11.001 3-byte date";
                        break;
                    // The counter and uncertain 4-byte labels share 12.*, which is INTEGER, while
                    // the EIS 9 float label of the same size gives 14.*, which is FLOAT.
                    case "EIS 11 '32Bit Counter' (4 Byte)":
                    case "Uncertain (4 Byte)":
                        ReturnValue = "12.* 4-byte unsigned value";
                        break;

                    // This is the only 4-byte label that leads to FLOAT.
                    case "EIS 9 'Float value' (4 Byte)":
                        ReturnValue = "14.* 4-byte float";
                        break;
                    // The access label gives 15.000, which GetHiLevelDataFormatFromDPT maps to
                    // BYTE_ARRAY.
                    case "EIS 12 'Access' (4 Byte)":
                        ReturnValue = "15.000 4-byte entrance access";
                        break;
                    // The 14-byte string label gives 16.*, which becomes STRING.
                    case "EIS 15 'Character String' (14 Byte)":
                        ReturnValue = "16.* 14-byte character string";
                        break;

                    // The Unknown label maps to itself, so a previous result can be passed in
                    // again without changing.
                    case UNKNOWN_GATEWAYDATAFORMAT:
                    // default shares the Unknown body with the case above, so any label not listed
                    // ends here.
                    default:
                        ReturnValue = UNKNOWN_GATEWAYDATAFORMAT;
                        break;
                }
            }

            // The single return for all paths. ReturnValue is only ever set to literals or the
            // Unknown constant, so the result is never null.
            return ReturnValue;
        }

        //Address converter to Int –> 4 bit area, 4 bit line and 8 bit device
        public static int PhysicalAddressToInt(string PhysicalAddress)
        {
            // Expects "area.line.device" with numeric parts. There is no catch, so fewer than
            // three parts throws IndexOutOfRangeException and non-numbers throw FormatException.
            // Parts above 15, 15 or 255 spill into the neighbouring field, so check with
            // IsValidPhysicalAddress first.
            string[] sSeparatori = { "." };
            // Empty parts are dropped as in IsValidPhysicalAddress, so "1..2.3" packs like "1.2.3"
            // and both methods read the same three parts from such text.
            string[] sDataArray = PhysicalAddress.Split(sSeparatori, StringSplitOptions.RemoveEmptyEntries);
            // Example: "1.2.3" gives (1 << 12) + (2 << 8) + 3 = 4611. The largest valid address,
            // "15.15.255", gives 65535.
            int iAreaAddress = int.Parse(sDataArray[0]);
            // An example of the spill: "1.16.1" gives 4096 + 4096 + 1 = 8193, the same as "2.0.1",
            // and "16.0.1" gives 65537, which no longer fits in 16 bits.
            int iLineaAddress = int.Parse(sDataArray[1]);
            // int.Parse accepts a leading sign and surrounding spaces, so " 1.2.3" packs like
            // "1.2.3".
            int iDeviceAddress = int.Parse(sDataArray[2]);
            //Salvataggio in 2 byte indirizzo area 4 bit, indirizzo linea 4 bit indirizzo device 8 bit
            return ((iAreaAddress << 12) + (iLineaAddress << 8) + (iDeviceAddress));
        }

        //Address converter to Int16 e Int8 for areas and subgroups
        public static int AddressToHandle(string GroupAddress, out int Levels)
        {
            // -1 is the failure value. The out parameter Levels has no starting value, so the
            // compiler requires every path below, the catch included, to assign it before
            // returning.
            int Handle = -1;
            try
            {
                // A plain decimal is taken as an already packed 16-bit handle. Levels 255 marks
                // that form so HandleToAddress prints it back as a bare number. Example: "4611"
                // gives Handle 4611 with Levels 255. A '/' short-circuits the TryParse, so Handle
                // is still -1 on the split path.
                if (!GroupAddress.Contains("/") && int.TryParse(GroupAddress, out Handle))
                {
                   // Example: "70000" parses but exceeds 65535, so it fails with Levels 0 and -1,
                   // like the other failure paths.
                   if (Handle < 65536)
                    {
                        Levels = 255;
                        return Handle;
                    }
                   else
                    {
                        Levels = 0;
                        return -1;
                    }
                }
                else
                {
                    string[] sSeparatori = { "/" };
                    // Reached for any text containing '/', and also for text without '/' that
                    // int.TryParse rejects. Text of the second kind splits into one part or none
                    // and fails the length check.
                    string[] sDataArray = GroupAddress.Split(sSeparatori, StringSplitOptions.RemoveEmptyEntries);

                    // Only 2 or 3 parts are accepted. Empty parts are dropped first, so "1//2"
                    // counts as the 2-level "1/2", and "1/2/3/4" fails.
                    if (sDataArray.Length > 1 && sDataArray.Length <= 3)
                    {
                        if (sDataArray.Length == 2)
                        { //Address Level 2
                            // Levels is set before parsing. If int.Parse then throws, the catch
                            // overwrites it with 0, so "1/x" still reports Levels 0.
                            Levels = 2;
                            // No range check happens here. "0/2048" gives 0 + 2048 = 2048, the
                            // same handle as "1/0", so call IsValidGroupAddress first when
                            // distinct handles matter.
                            int iMG = int.Parse(sDataArray[0]);
                            int iSG = int.Parse(sDataArray[1]);
                            // 2-level packing puts the main group from bit 11 up and the sub group
                            // in the low 11 bits. Example: "1/300" gives (1 << 11) + 300 = 2348.
                            return ((iMG << 11) + (iSG));
                        }
                        else
                        { //Address Level 3
                            Levels = 3;
                            // The same holds for three levels: "0/8/0" gives 8 << 8 = 2048, equal
                            // to "1/0/0", and a sub group of 256 spills into the middle field.
                            int iMG = int.Parse(sDataArray[0]);
                            int iMSG = int.Parse(sDataArray[1]);
                            int iSG = int.Parse(sDataArray[2]);
                            // 3-level packing puts main << 11, middle << 8 and sub in the low 8
                            // bits. The fields stay separate only while middle is 0–7 and sub is
                            // 0–255, the ranges IsValidGroupAddress checks. Example: "1/2/3" gives
                            // 2048 + 512 + 3 = 2563.
                            return ((iMG << 11) + (iMSG << 8) + (iSG));
                        }
                    }
                    else
                    {
                        // Reached for one part, or none, and for more than three. These cases
                        // report Levels 0.
                        Levels = 0;
                        // Reset is needed because the failed int.TryParse above left Handle at 0.
                        // Without it, a text with no '/' that is not a number would return 0,
                        // which is a real handle, instead of -1.
                        Handle = -1;
                    }
                }

            }
            catch
            {
                // Non-numeric or overflowing parts (int.Parse) and a null address land here. Every
                // failure path returns -1 with Levels 0.
                Levels = 0;
                // Matches the -1 of the other failure paths, so callers can test either the return
                // value or Levels 0.
                Handle = -1;
            }
            // Reached only from the length failure and from the catch, because every success path
            // and the oversized plain number return earlier. The value here is therefore always
            // -1.
            return Handle;
        }

        //Indirizzo converter da Int –> a indirizzo X.Y.Z 0-15.0-15.0-255
        public static string HandleToAddress(int Handle, int Levels, AddressKind AddressKind)
        {
            // Inverse of AddressToHandle and PhysicalAddressToInt. Levels must be what
            // AddressToHandle reported (2, 3 or 255). Any other Levels, or Levels 2 with a
            // physical address, gives "". A failed AddressToHandle (Levels 0) therefore turns into
            // "".
            string sAddress = "";
            try
            {
                // Levels 3 is the only level that decodes both kinds. PhysicalAddressToInt reports
                // no level count, so a caller that turns its result back into text must pass 3
                // with PhysicalAddress.
                if (Levels == 3)
                {
                    // An AddressKind other than GroupAddress and PhysicalAddress matches neither
                    // branch and leaves the result "".
                    if (AddressKind == AddressKind.GroupAddress)
                    {
                        // Example: 2563 >> 11 = 1, 2563 & 0x7FF = 515, 515 >> 8 = 2, 515 & 0xFF =
                        // 3, giving "1/2/3".
                        int iGroup = Handle >> 11;
                        // 0x7FF keeps the low 11 bits, which hold the middle and sub fields, after
                        // the main group has been read from the bits above them.
                        Handle = Handle & 0x7FF;
                        int iMidArea = Handle >> 8;
                        // 0xFF keeps the low 8 bits, the sub group, once the middle group has been
                        // read from bits 8 to 10.
                        Handle = Handle & 0xFF;
                        int iArea = Handle;
                        // Leading zeros or signs in the text given to AddressToHandle are not
                        // kept, so "01/2/3" comes back as "1/2/3".
                        sAddress = iGroup.ToString() + "/" + iMidArea.ToString() + "/" + iArea.ToString();
                    }
                    else if (AddressKind == AddressKind.PhysicalAddress)
                    {
                        // Physical layout is 4 + 4 + 8 bits and is decoded only when Levels is 3.
                        // Example: 4611 >> 12 = 1, 4611 & 0xFFF = 515, then 2 and 3, giving
                        // "1.2.3".
                        int iArea = Handle >> 12;
                        // 0xFFF drops the 4-bit area and keeps the line and device fields for the
                        // next two steps.
                        Handle = Handle & 0xFFF;
                        int iMidArea = Handle >> 8;
                        Handle = Handle & 0xFF;
                        int iLine = Handle;
                        // The second number printed is the line and the third is the device, the
                        // order in which PhysicalAddressToInt packed them.
                        sAddress = iArea.ToString() + "." + iMidArea.ToString() + "." + iLine.ToString();
                    }
                }
                else if (Levels == 2)
                {
                    if (AddressKind == AddressKind.GroupAddress)
                    {
                        // Example: 2348 gives 2348 >> 11 = 1 and 2348 & 0x7FF = 300, so "1/300".
                        int iGroup = Handle >> 11;
                        // 0x7FF is 2047, the largest sub group IsValidGroupAddress allows in the
                        // 2-level form, so any valid sub group survives the mask unchanged.
                        int iArea = Handle & 0x7FF;
                        sAddress = iGroup.ToString() + "/" + iArea.ToString();
                    }
                    else
                    {
                        // A physical address has no 2-level form, so this pairing gives "".
                        sAddress = "";
                    }
                }
                else if (Levels == 255)
                {
                    // Levels 255 round-trips the plain decimal form unchanged.
                    sAddress = Handle.ToString();
                }
            }
            catch
            {
                // Gives the same "" as unsupported level and kind pairs, so callers test one value
                // for failure.
                sAddress = "";
            }
            // Levels 0, 1 or any other value not handled above skips every branch and returns the
            // starting "".
            return sAddress;
        }

        /// <summary>
        /// Sort order for group addresses: fewer parts first, then part by part numerically. So
        /// "1/2" sorts before "0/0/0", and "1/2/10" after "1/2/9". The sign follows int.CompareTo.
        /// </summary>
        public static int GroupAddressCompare(string Address1, string Address2)
        {
            // 0 is also the answer for equal addresses, so a caught exception cannot be told apart
            // from a real tie.
            int Retval = 0;
            try
            {
                // Unlike the other parsers, empty parts are kept here. "1//2" has three parts with
                // an empty middle one, and "" has one empty part.
                string[] fields1 = Address1.Split('/');
                string[] fields2 = Address2.Split('/');

                // A plain decimal handle such as "4611" is one part, so it sorts before every
                // address that contains '/'.
                Retval = fields1.Length.CompareTo(fields2.Length);
                if (Retval == 0)
                {
                    // Lengths are equal on this path, so indexing fields2 with n stays in range.
                    for (int n = 0; n < fields1.Length; n++)
                    {
                        // int.TryParse writes these whether or not it succeeds, so their starting
                        // values are not compared.
                        int n1 = 0;
                        int n2 = 0;

                        // int.TryParse accepts a sign and spaces, so "01/2" and "1/2" parse to the
                        // same numbers and compare as equal, returning 0.
                        if (int.TryParse(fields1[n], out n1))
                        {
                            if (int.TryParse(fields2[n], out n2))
                            {
                                Retval = n1.CompareTo(n2);

                            }
                            else
                            {
                                // A numeric part sorts after a non-numeric one.
                                Retval = 1;
                            }
                        }
                        else
                        {
                            if (int.TryParse(fields2[n], out n2))
                            {
                                // The mirror of the case above: a non-numeric part on the left
                                // sorts before a numeric one on the right.
                                Retval = -1;
                            }
                            else
                            {
                                // Two non-numeric parts, empty ones included, compare as text with
                                // string.Compare, which uses the current culture.
                                Retval = string.Compare(fields1[n], fields2[n]);
                            }
                        }
                        // The first differing part decides; later parts are not looked at.
                        if (Retval != 0)
                        {
                            // Leaves the loop on the first nonzero result. If every part ties, the
                            // loop runs out and 0 is returned.
                            break;//exit from loop
                        }
                    }

                }
            }
            catch (Exception)
            {
                // Any exception, such as a null address, yields 0, so the pair is treated as
                // equal.
                Retval = 0;
            }
            // The int result fits Comparison<string>, so the method can be passed straight to
            // List<string>.Sort.
            return Retval;
        }

        /// <summary>
        /// Splits "main/middle/sub" into its three numbers without range-checking them. The outputs
        /// start at 0. The result is true only when there are exactly three non-empty parts that
        /// all convert.
        /// </summary>
        public static bool Decode3LevelAddress(string Address, out int MainGroup, out int MiddleGroup, out int SubGroup)
        {
            bool true_false = false;
            // All three outputs are set to 0 before the try, because an out parameter must be
            // assigned on every return path, including the catch.
            MainGroup = 0;
            MiddleGroup = 0;
            SubGroup = 0;

            string[] arrayStrings = new string[3];

            try
            {
                // Blank or whitespace-only input returns false. A null address makes Trim throw,
                // and the catch turns that into false.
                if (Address.Trim() != "")
                {

                    // Surrounding whitespace is trimmed and empty parts are dropped, so " 1//2/3 "
                    // decodes as 1, 2, 3 while "1/2" returns false.
                    arrayStrings = Address.Trim().Split(new Char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

                    // Example: "1/2" splits into two parts and returns false with all outputs 0,
                    // and "///" splits into no parts at all.
                    if (arrayStrings.Length == 3)
                    {

                        // Convert.ToInt32 throws on non-numeric or overflowing text, and the catch
                        // returns false. Outputs assigned before the failing part keep their
                        // values, so read them only when the result is true.
                        MainGroup = Convert.ToInt32(arrayStrings[0]);
                        // Convert.ToInt32 of a string accepts spaces around each part and a
                        // leading sign, so "1/ 2 /3" decodes to 1, 2, 3 and "-1/0/0" gives
                        // MainGroup -1.
                        MiddleGroup = Convert.ToInt32(arrayStrings[1]);
                        SubGroup = Convert.ToInt32(arrayStrings[2]);

                        // Set only after all three conversions succeed, so true means every output
                        // holds a parsed value.
                        true_false = true;

                    }
                }
            }
            catch 
            {
                true_false = false;
            }
            // The single exit point. The result is true only when the three-part path ran to
            // completion.
            return true_false;

        }

    }
}
