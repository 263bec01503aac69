/*
 * Sets up the thermostat popup when the form loads. It looks up the device's datapoint addresses
 * by property name and stores them in the form's fields. It then registers refresh delegates,
 * keyed by "InstanceGUID_Address", with Globals.DataChangeFunctionsDetailsEventsDispatcher so that
 * later value changes update the matching controls. Property names come in an unprefixed set and a
 * "_B_" set: the device type and a_b_Thermostat decide which set is requested, and every switch
 * accepts both. Whether a proportional fan-speed output address exists decides between the
 * proportional fan panel and a query for seven three-speed addresses. After the second query the
 * Refresh* methods load the initial values, neutral-zone fields are enabled per setpoint level,
 * and ml_UpdateControls runs last.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using Melveto.WCSComponents;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Thermostat handling
    /// </summary>
    public partial class ThermostatPopup : RibbonForm
    {
        /// <summary>
        /// Load handler. It works in three stages: it picks the fan mode and fan addresses, then
        /// queries the temperature, mode, setpoint and lock addresses, and then pulls the initial
        /// values into the controls. Every address stored in a field here is what the Refresh*
        /// methods and ml_UpdateControls read afterwards. Any exception stops the remaining steps,
        /// so the form keeps whatever was set up before the failure.
        /// </summary>
        private void ThermostatPopup_Load(object sender, EventArgs e)
        {
            // Declared outside the try and reused as the out target of both proportional-speed
            // lookups; after the second lookup it no longer refers to the speed-state address.
            BIGAddressDB address = null;
            try
            {
                // Each of the two property queries below gets a fresh list before its call, so
                // these initial instances are only placeholders.
                List<string> properties = new List<string>();
                List<BIGCustomInterfaceAddress> listThermostat = new List<BIGCustomInterfaceAddress>();

                // Stays true for the entire load, including every Refresh* call below, and the
                // finally block sets it back to false on every exit path, exceptions included.
                _ignoreMsgBox = true;
                // The device matching Globals.IDMelvetoThermostatDevice always uses unprefixed
                // names. Other devices use the "_B_" names only when a_b_Thermostat is exactly "B"
                // under ordinal, case-sensitive string equality. Any other value, such as "b", "A"
                // or null, falls back to the unprefixed names. This same three-way choice is
                // repeated for every name set in this method.
                if (mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
                {
                    // The boolean result of this lookup is ignored; the mode decision at the check
                    // below rests solely on whether address came back non-null.
                    Globals.BigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_FanOutputProportionalSpeed", mThermostatDevice.ID, out address, true);
                }
                else
                {
                    if (a_b_Thermostat == "B")
                    {
                        Globals.BigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_B_FanOutputProportionalSpeed", mThermostatDevice.ID, out address, true);
                    }
                    else
                    {
                        Globals.BigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_FanOutputProportionalSpeed", mThermostatDevice.ID, out address, true);
                    }
                }
                // Both run after the first lookup but before either fan panel is shown and before
                // any Refresh* call.
                SetThermostatUnit();
                SetSettingsLayout();

                // Starts true and is read only inside the proportional branch, where it takes the
                // result of the force-max lookup.
                bool getAddress = true;

                // Enabled unconditionally here, whichever fan mode is chosen below.
                pnDisableFancoil.Enabled = true;

                // A non-null proportional-speed output address selects proportional handling. For
                // example, a device whose query returns no
                // ThermostatPID_FanOutputProportionalSpeed address falls to the three-speed
                // branch, and its proportional panel stays hidden.
                if (address != null) // stato proporzionale
                {
                    pnFancoilProportional.Visible = true;
                    pnFancoilOnOff.Visible = false;
                    Fancoil = ThermostatFancoilHandlingMode.ProportionalSpeed;
                    // Resolves the state address through Address2Address, using its instance GUID,
                    // its address and the logged-in user's default language.
                    mProportionalState = Globals.BigQuery.Address2Address(address.InstanceGUID, address.Address, Globals.CurrentUserLogged.DefaultLanguage);

                    // The dispatcher key joins instance GUID and address with an underscore, so
                    // instance "G" and address "A" register under "G_A". The same key format is
                    // used for every registration in this method.
                    dRefreshThermostatFancoilSpeed = new RefreshDelegate(RefreshThermostatFancoilSpeed);
                    Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(address.InstanceGUID + "_" + address.Address, dRefreshThermostatFancoilSpeed);

                    // This second lookup writes into the same address variable, overwriting the
                    // state address already registered above.
                    if (mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
                    {
                        getAddress = Globals.BigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_FanInputForceMaxProportionalSpeed", mThermostatDevice.ID, out address, true);
                    }
                    else
                    {
                        if (a_b_Thermostat == "B")
                        {
                            getAddress = Globals.BigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_B_FanInputForceMaxProportionalSpeed", mThermostatDevice.ID, out address, true);
                        }
                        else
                        {
                            getAddress = Globals.BigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_FanInputForceMaxProportionalSpeed", mThermostatDevice.ID, out address, true);
                        }
                    }

                    // mProportional is assigned only when the force-max lookup reports success;
                    // otherwise it keeps whatever value it had before the load.
                    if (getAddress)
                        mProportional = Globals.BigQuery.Address2Address(address.InstanceGUID, address.Address, Globals.CurrentUserLogged.DefaultLanguage);
                }
                else // fancoil multispeed
                {
                    // Three-speed mode is the fallback whenever no proportional output address was
                    // found.
                    pnFancoilOnOff.Visible = true;
                    pnFancoilProportional.Visible = false;
                    Fancoil = ThermostatFancoilHandlingMode.ThreeSpeeds;

                    // Three speed-state outputs plus four forcing inputs (off, 1, 2, 3); the names
                    // are chosen with the same device and A/B rule as above.
                    string speedOutput1;
                    string speedOutput2;
                    string speedOutput3;

                    string speedInputForceSpeedOFF;
                    string speedInput1;
                    string speedInput2;
                    string speedInput3;

                    if (mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
                    {
                        speedOutput1 = "ThermostatPID_FanOutputSpeed1";
                        speedOutput2 = "ThermostatPID_FanOutputSpeed2";
                        speedOutput3 = "ThermostatPID_FanOutputSpeed3";
                        speedInputForceSpeedOFF = "ThermostatPID_FanInputForceSpeedOff";
                        speedInput1 = "ThermostatPID_FanInputForceSpeed1";
                        speedInput2 = "ThermostatPID_FanInputForceSpeed2";
                        speedInput3 = "ThermostatPID_FanInputForceSpeed3";
                    }
                    else
                    {
                        if (a_b_Thermostat == "B")
                        {
                            speedOutput1 = "ThermostatPID_B_FanOutputSpeed1";
                            speedOutput2 = "ThermostatPID_B_FanOutputSpeed2";
                            speedOutput3 = "ThermostatPID_B_FanOutputSpeed3";
                            speedInputForceSpeedOFF = "ThermostatPID_B_FanInputForceSpeedOff";
                            speedInput1 = "ThermostatPID_B_FanInputForceSpeed1";
                            speedInput2 = "ThermostatPID_B_FanInputForceSpeed2";
                            speedInput3 = "ThermostatPID_B_FanInputForceSpeed3";
                        }
                        else
                        {
                            speedOutput1 = "ThermostatPID_FanOutputSpeed1";
                            speedOutput2 = "ThermostatPID_FanOutputSpeed2";
                            speedOutput3 = "ThermostatPID_FanOutputSpeed3";
                            speedInputForceSpeedOFF = "ThermostatPID_FanInputForceSpeedOff";
                            speedInput1 = "ThermostatPID_FanInputForceSpeed1";
                            speedInput2 = "ThermostatPID_FanInputForceSpeed2";
                            speedInput3 = "ThermostatPID_FanInputForceSpeed3";
                        }
                    }

                    // A single delegate instance serves every three-speed address, so a change on
                    // any of them reruns RefreshThermostatFancoilSpeed.
                    dRefreshThermostatFancoilSpeed = new RefreshDelegate(RefreshThermostatFancoilSpeed);

                    // The order of names does not matter: results are matched back to fields by
                    // their MelvetoProperty, not by position.
                    properties = new List<string> { speedOutput1, speedOutput2, speedOutput3, speedInputForceSpeedOFF, speedInput1, speedInput2, speedInput3 };
                    listThermostat = new List<BIGCustomInterfaceAddress>();
                    // The device list holds only this thermostat's ID. If the query returns false,
                    // none of the seven speed fields is assigned here and no speed handlers are
                    // registered.
                    if (Globals.BigQuery.AddWCSAddressByIDDeviceAndProperties(Globals.CurrentUserLogged.DefaultLanguage, new List<int> { mThermostatDevice.ID }, properties, ref listThermostat))
                    {
                        for (int i = 0; i < listThermostat.Count; i++)
                        {
                            // Each case label lists both the unprefixed and the "_B_" name, so one
                            // switch serves both variants.
                            switch (listThermostat[i].MelvetoProperty)
                            {
                                case "ThermostatPID_FanOutputSpeed1":
                                case "ThermostatPID_B_FanOutputSpeed1":
                                    mSpeed1State = listThermostat[i];
                                    break;
                                case "ThermostatPID_FanOutputSpeed2":
                                case "ThermostatPID_B_FanOutputSpeed2":
                                    mSpeed2State = listThermostat[i];
                                    break;
                                case "ThermostatPID_FanOutputSpeed3":
                                case "ThermostatPID_B_FanOutputSpeed3":
                                    mSpeed3State = listThermostat[i];
                                    break;
                                case "ThermostatPID_FanInputForceSpeedOff":
                                case "ThermostatPID_B_FanInputForceSpeedOff":
                                    mSpeed0 = listThermostat[i];
                                    break;
                                case "ThermostatPID_B_FanInputForceSpeed1":
                                case "ThermostatPID_FanInputForceSpeed1":
                                    mSpeed1 = listThermostat[i];
                                    break;
                                case "ThermostatPID_B_FanInputForceSpeed2":
                                case "ThermostatPID_FanInputForceSpeed2":
                                    mSpeed2 = listThermostat[i];
                                    break;
                                case "ThermostatPID_B_FanInputForceSpeed3":
                                case "ThermostatPID_FanInputForceSpeed3":
                                    mSpeed3 = listThermostat[i];
                                    break;
                                // mMidSeasonCommand is assigned again by the second query's switch
                                // when that query returns the mid-season command.
                                case "ThermostatPID_MidSeason":
                                case "ThermostatPID_B_MidSeason":
                                    mMidSeasonCommand = listThermostat[i];
                                    break;
                            }
                            // Registration happens after the switch for every returned item,
                            // including one whose property matched no case.
                            Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(listThermostat[i].InstanceGUID + "_" + listThermostat[i].Address, dRefreshThermostatFancoilSpeed);
                        }
                    }

                }

                // These 28 names plus the fixed humidity name make up the 29 properties of the
                // second query.
                string actualTemperature;
                string actualSetpoint;
                string actualSetpointShift;
                string thermostatModeState;
                string thermostatMode;
                string comfort;
                string economy;
                string protect;
                string temperatureAutomaticManual;
                string fancoilAutomaticManual;
                string summerWinter;
                string summerWinterState;
                string comfortWinter;
                string standbyWinter;
                string economyWinter;
                string protectWinter;
                string comfortSummer;
                string standbySummer;
                string economySummer;
                string protectSummer;
                string forceSpeedAutomatic;
                string disableTemperatureLocallChangeState;
                string disableFancoilLocallChangeState;
                string disableSpeed1;
                string disableSpeed2;
                string disableSpeed3;

                string midSeasonState;
                string midSeasonCommand;

                // Same device and A/B selection as the fan names above; only the suffixes differ.
                if (mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
                {
                    actualTemperature = "ThermostatPID_ActualTemperature";
                    actualSetpoint = "ThermostatPID_ActualSetpoint";
                    actualSetpointShift = "ThermostatPID_SetpointShift";
                    thermostatModeState = "ThermostatPID_ThermostatModeState";
                    thermostatMode = "ThermostatPID_ThermostatMode";
                    comfort = "ThermostatPID_Comfort";
                    economy = "ThermostatPID_Economy";
                    protect = "ThermostatPID_Protect";
                    temperatureAutomaticManual = "ThermostatPID_TemperatureAutomaticManual";
                    fancoilAutomaticManual = "ThermostatPID_FancoilAutomaticManual";
                    summerWinter = "ThermostatPID_SummerWinter";
                    summerWinterState = "ThermostatPID_SummerWinterState";
                    // The unprefixed comfort setpoints are spelled "Confort", while the "_B_" ones
                    // use "Comfort". The case labels in the switch below reproduce each spelling
                    // exactly, so renaming either side without the other would leave that field
                    // unassigned.
                    comfortWinter = "ThermostatPID_SetpointConfortWinter";
                    standbyWinter = "ThermostatPID_SetpointStandbyWinter";
                    economyWinter = "ThermostatPID_SetpointEconomyWinter";
                    protectWinter = "ThermostatPID_SetpointProtectWinter";
                    comfortSummer = "ThermostatPID_SetpointConfortSummer";
                    standbySummer = "ThermostatPID_SetpointStandbySummer";
                    economySummer = "ThermostatPID_SetpointEconomySummer";
                    protectSummer = "ThermostatPID_SetpointProtectSummer";
                    forceSpeedAutomatic = "ThermostatPID_FanInputForceSpeedAuto";
                    disableTemperatureLocallChangeState = "ThermostatPID_TemperatureDisableLocalOperation";
                    disableFancoilLocallChangeState = "ThermostatPID_FancoilDisableLocalOperation";
                    disableSpeed1 = "ThermostatPID_FanDisableSpeed1";
                    disableSpeed2 = "ThermostatPID_FanDisableSpeed2";
                    disableSpeed3 = "ThermostatPID_FanDisableSpeed3";

                    // The mid-season state name carries an "_State" suffix with an underscore,
                    // unlike ThermostatModeState; the switch labels match this exact form.
                    midSeasonState = "ThermostatPID_MidSeason_State";
                    midSeasonCommand = "ThermostatPID_MidSeason";
                }
                else
                {
                    if (a_b_Thermostat == "B")
                    {
                        actualTemperature = "ThermostatPID_B_ActualTemperature";
                        actualSetpoint = "ThermostatPID_B_ActualSetpoint";
                        actualSetpointShift = "ThermostatPID_B_SetpointShift";
                        thermostatModeState = "ThermostatPID_B_ThermostatModeState";
                        thermostatMode = "ThermostatPID_B_ThermostatMode";
                        comfort = "ThermostatPID_B_Comfort";
                        economy = "ThermostatPID_B_Economy";
                        protect = "ThermostatPID_B_Protect";
                        temperatureAutomaticManual = "ThermostatPID_B_TemperatureAutomaticManual";
                        fancoilAutomaticManual = "ThermostatPID_B_FancoilAutomaticManual";
                        summerWinter = "ThermostatPID_B_SummerWinter";
                        summerWinterState = "ThermostatPID_B_SummerWinterState";
                        comfortWinter = "ThermostatPID_B_SetpointComfortWinter";
                        standbyWinter = "ThermostatPID_B_SetpointStandbyWinter";
                        economyWinter = "ThermostatPID_B_SetpointEconomyWinter";
                        protectWinter = "ThermostatPID_B_SetpointProtectWinter";
                        comfortSummer = "ThermostatPID_B_SetpointComfortSummer";
                        standbySummer = "ThermostatPID_B_SetpointStandbySummer";
                        economySummer = "ThermostatPID_B_SetpointEconomySummer";
                        protectSummer = "ThermostatPID_B_SetpointProtectSummer";
                        forceSpeedAutomatic = "ThermostatPID_B_FanInputForceSpeedAuto";
                        disableTemperatureLocallChangeState = "ThermostatPID_B_TemperatureDisableLocalOperation";
                        disableFancoilLocallChangeState = "ThermostatPID_B_FancoilDisableLocalOperation";
                        disableSpeed1 = "ThermostatPID_B_FanDisableSpeed1";
                        disableSpeed2 = "ThermostatPID_B_FanDisableSpeed2";
                        disableSpeed3 = "ThermostatPID_B_FanDisableSpeed3";

                        midSeasonState = "ThermostatPID_B_MidSeason_State";
                        midSeasonCommand = "ThermostatPID_B_MidSeason";
                    }
                    else
                    {
                        actualTemperature = "ThermostatPID_ActualTemperature";
                        actualSetpoint = "ThermostatPID_ActualSetpoint";
                        actualSetpointShift = "ThermostatPID_SetpointShift";
                        thermostatModeState = "ThermostatPID_ThermostatModeState";
                        thermostatMode = "ThermostatPID_ThermostatMode";
                        comfort = "ThermostatPID_Comfort";
                        economy = "ThermostatPID_Economy";
                        protect = "ThermostatPID_Protect";
                        temperatureAutomaticManual = "ThermostatPID_TemperatureAutomaticManual";
                        fancoilAutomaticManual = "ThermostatPID_FancoilAutomaticManual";
                        summerWinter = "ThermostatPID_SummerWinter";
                        summerWinterState = "ThermostatPID_SummerWinterState";
                        comfortWinter = "ThermostatPID_SetpointConfortWinter";
                        standbyWinter = "ThermostatPID_SetpointStandbyWinter";
                        economyWinter = "ThermostatPID_SetpointEconomyWinter";
                        protectWinter = "ThermostatPID_SetpointProtectWinter";
                        comfortSummer = "ThermostatPID_SetpointConfortSummer";
                        standbySummer = "ThermostatPID_SetpointStandbySummer";
                        economySummer = "ThermostatPID_SetpointEconomySummer";
                        protectSummer = "ThermostatPID_SetpointProtectSummer";
                        forceSpeedAutomatic = "ThermostatPID_FanInputForceSpeedAuto";
                        disableTemperatureLocallChangeState = "ThermostatPID_TemperatureDisableLocalOperation";
                        disableFancoilLocallChangeState = "ThermostatPID_FancoilDisableLocalOperation";
                        disableSpeed1 = "ThermostatPID_FanDisableSpeed1";
                        disableSpeed2 = "ThermostatPID_FanDisableSpeed2";
                        disableSpeed3 = "ThermostatPID_FanDisableSpeed3";

                        midSeasonState = "ThermostatPID_MidSeason_State";
                        midSeasonCommand = "ThermostatPID_MidSeason";
                    }
                }

                // The delegates must exist before the query below, because the switch registers
                // them as each address is found; creating them afterwards would register null or
                // stale delegates. Several addresses share one delegate instance.
                dRefreshCurrentTemperature = new RefreshDelegate(RefreshCurrentTemperature);
                dRefreshCurrentSetpoint = new RefreshDelegate(RefreshCurrentSetpoint);
                dRefreshThermostatModeState = new RefreshDelegate(RefreshThermostatModeState);
                dRefreshThermostatMode = new RefreshDelegate(RefreshThermostatMode);
                dRefreshThermostatAutomaticManualMode = new RefreshDelegate(RefreshThermostatAutomaticManualModeState);
                dRefreshSummerWinterState = new RefreshDelegate(RefreshSummerWinterState);
                dRefreshSetpoint = new RefreshDelegate(RefreshSetpoint);
                dRefreshDisableManualOperation = new RefreshDelegate(RefreshDisableManualOperation);
                dRefreshDisableSpeed = new RefreshDelegate(RefreshDisableSpeed);
                dRefreshHumidity = new RefreshDelegate(RefreshHumidity);
                dRefreshThermostatMidSeasonState = new RefreshDelegate(RefreshThermostatMidSeasonState);

                // Default layout assumes no humidity: height 94 with the humidity label, box and
                // unit hidden. Only the touch-device humidity case below enlarges it.
                nvgState.GroupClientHeight = 94;
                lblHumidity.Visible = false;
                txtHumidity.Visible = false;
                lblUnitHumidity.Visible = false;

                // The humidity property is always requested under its unprefixed name, including
                // for the "_B_" variant, and only that name has a case below.
                properties = new List<string> { actualTemperature, actualSetpoint, actualSetpointShift, thermostatModeState, thermostatMode, comfort, economy, protect, temperatureAutomaticManual, fancoilAutomaticManual, summerWinter, summerWinterState, comfortWinter, standbyWinter, economyWinter, protectWinter, comfortSummer, standbySummer, economySummer, protectSummer, forceSpeedAutomatic, disableTemperatureLocallChangeState, disableFancoilLocallChangeState, disableSpeed1, disableSpeed2, disableSpeed3, "ThermostatPID_Humidity", midSeasonCommand, midSeasonState };
                listThermostat = new List<BIGCustomInterfaceAddress>();
                // On a false result no field below is assigned and no handler is registered, yet
                // the Refresh* calls after this block still run with those fields unset.
                if (Globals.BigQuery.AddWCSAddressByIDDeviceAndProperties(Globals.CurrentUserLogged.DefaultLanguage, new List<int> { mThermostatDevice.ID }, properties, ref listThermostat))
                {
                    for (int i = 0; i < listThermostat.Count; i++)
                    {
                        switch (listThermostat[i].MelvetoProperty)
                        {
                            case "ThermostatPID_ActualTemperature":
                            case "ThermostatPID_B_ActualTemperature":
                                mCurrentTemperature = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mCurrentTemperature.InstanceGUID + "_" + mCurrentTemperature.Address, dRefreshCurrentTemperature);
                                break;
                            case "ThermostatPID_ActualSetpoint":
                            case "ThermostatPID_B_ActualSetpoint":
                                mCurrentSetpoint = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mCurrentSetpoint.InstanceGUID + "_" + mCurrentSetpoint.Address, dRefreshCurrentSetpoint);
                                break;
                            // The setpoint shift shares dRefreshCurrentSetpoint with the actual
                            // setpoint, so a change in either reruns RefreshCurrentSetpoint.
                            case "ThermostatPID_SetpointShift":
                            case "ThermostatPID_B_SetpointShift":
                                mCurrentSetpointShift = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mCurrentSetpointShift.InstanceGUID + "_" + mCurrentSetpointShift.Address, dRefreshCurrentSetpoint);
                                break;
                            case "ThermostatPID_ThermostatModeState":
                            case "ThermostatPID_B_ThermostatModeState":
                                mThermostatModeState = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mThermostatModeState.InstanceGUID + "_" + mThermostatModeState.Address, dRefreshThermostatModeState);
                                break;
                            case "ThermostatPID_ThermostatMode":
                            case "ThermostatPID_B_ThermostatMode":
                                mThermostatMode = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mThermostatMode.InstanceGUID + "_" + mThermostatMode.Address, dRefreshThermostatMode);
                                break;

                            // Comfort, economy and protect all share dRefreshThermostatMode with
                            // the mode address above, so any of the four triggers a mode refresh.
                            case "ThermostatPID_Comfort":
                            case "ThermostatPID_B_Comfort":
                                mComfortStandby = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mComfortStandby.InstanceGUID + "_" + mComfortStandby.Address, dRefreshThermostatMode);
                                break;
                            case "ThermostatPID_Economy":
                            case "ThermostatPID_B_Economy":
                                mEconomy = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mEconomy.InstanceGUID + "_" + mEconomy.Address, dRefreshThermostatMode);
                                break;
                            case "ThermostatPID_Protect":
                            case "ThermostatPID_B_Protect":
                                mProtectOFF = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mProtectOFF.InstanceGUID + "_" + mProtectOFF.Address, dRefreshThermostatMode);
                                break;

                            // Temperature and fancoil automatic/manual addresses share one
                            // delegate; a change on either reruns
                            // RefreshThermostatAutomaticManualModeState.
                            case "ThermostatPID_TemperatureAutomaticManual":
                            case "ThermostatPID_B_TemperatureAutomaticManual":
                                mAutomaticManualTemperature = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mAutomaticManualTemperature.InstanceGUID + "_" + mAutomaticManualTemperature.Address, dRefreshThermostatAutomaticManualMode);
                                break;
                            case "ThermostatPID_FancoilAutomaticManual":
                            case "ThermostatPID_B_FancoilAutomaticManual":
                                mAutomaticManualSpeed = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mAutomaticManualSpeed.InstanceGUID + "_" + mAutomaticManualSpeed.Address, dRefreshThermostatAutomaticManualMode);
                                break;
                            // The summer/winter command and its state share
                            // dRefreshSummerWinterState.
                            case "ThermostatPID_B_SummerWinter":
                            case "ThermostatPID_SummerWinter":
                                mSummerWinter = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mSummerWinter.InstanceGUID + "_" + mSummerWinter.Address, dRefreshSummerWinterState);
                                break;
                            case "ThermostatPID_SummerWinterState":
                            case "ThermostatPID_B_SummerWinterState":
                                mSummerWinterState = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mSummerWinterState.InstanceGUID + "_" + mSummerWinterState.Address, dRefreshSummerWinterState);
                                break;
                            // All eight seasonal setpoints (comfort, standby, economy and protect,
                            // for winter and summer) share dRefreshSetpoint. The neutral-zone
                            // check near the end tests these same fields in winter/summer pairs.
                            case "ThermostatPID_SetpointConfortWinter":
                            case "ThermostatPID_B_SetpointComfortWinter":
                                mSetpointComfortWinter = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mSetpointComfortWinter.InstanceGUID + "_" + mSetpointComfortWinter.Address, dRefreshSetpoint);
                                break;

                            case "ThermostatPID_SetpointStandbyWinter":
                            case "ThermostatPID_B_SetpointStandbyWinter":
                                mSetpointStandbyWinter = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mSetpointStandbyWinter.InstanceGUID + "_" + mSetpointStandbyWinter.Address, dRefreshSetpoint);
                                break;

                            case "ThermostatPID_SetpointEconomyWinter":
                            case "ThermostatPID_B_SetpointEconomyWinter":
                                mSetpointEconomyWinter = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mSetpointEconomyWinter.InstanceGUID + "_" + mSetpointEconomyWinter.Address, dRefreshSetpoint);
                                break;

                            case "ThermostatPID_SetpointProtectWinter":
                            case "ThermostatPID_B_SetpointProtectWinter":
                                mSetpointProtectWinter = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mSetpointProtectWinter.InstanceGUID + "_" + mSetpointProtectWinter.Address, dRefreshSetpoint);
                                break;
                            case "ThermostatPID_SetpointConfortSummer":
                            case "ThermostatPID_B_SetpointComfortSummer":
                                mSetpointComfortSummer = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mSetpointComfortSummer.InstanceGUID + "_" + mSetpointComfortSummer.Address, dRefreshSetpoint);
                                break;
                            case "ThermostatPID_SetpointStandbySummer":
                            case "ThermostatPID_B_SetpointStandbySummer":
                                mSetpointStandbySummer = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mSetpointStandbySummer.InstanceGUID + "_" + mSetpointStandbySummer.Address, dRefreshSetpoint);
                                break;
                            case "ThermostatPID_SetpointEconomySummer":
                            case "ThermostatPID_B_SetpointEconomySummer":
                                mSetpointEconomySummer = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mSetpointEconomySummer.InstanceGUID + "_" + mSetpointEconomySummer.Address, dRefreshSetpoint);
                                break;
                            case "ThermostatPID_SetpointProtectSummer":
                            case "ThermostatPID_B_SetpointProtectSummer":
                                mSetpointProtectSummer = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mSetpointProtectSummer.InstanceGUID + "_" + mSetpointProtectSummer.Address, dRefreshSetpoint);
                                break;
                            // Stored without a handler, so changes at this address trigger no
                            // refresh from this method.
                            case "ThermostatPID_FanInputForceSpeedAuto":
                            case "ThermostatPID_B_FanInputForceSpeedAuto":
                                mAutomatic = listThermostat[i];
                                break;
                            // Both local-operation locks share dRefreshDisableManualOperation.
                            case "ThermostatPID_TemperatureDisableLocalOperation":
                            case "ThermostatPID_B_TemperatureDisableLocalOperation":
                                mManualTemperatureDisable = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mManualTemperatureDisable.InstanceGUID + "_" + mManualTemperatureDisable.Address, dRefreshDisableManualOperation);
                                break;
                            case "ThermostatPID_FancoilDisableLocalOperation":
                            case "ThermostatPID_B_FancoilDisableLocalOperation":
                                mManualSpeedDisable = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mManualSpeedDisable.InstanceGUID + "_" + mManualSpeedDisable.Address, dRefreshDisableManualOperation);
                                break;
                            // The three per-speed disable addresses share dRefreshDisableSpeed.
                            case "ThermostatPID_FanDisableSpeed1":
                            case "ThermostatPID_B_FanDisableSpeed1":
                                mSpeed1Disable = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mSpeed1Disable.InstanceGUID + "_" + mSpeed1Disable.Address, dRefreshDisableSpeed);
                                break;
                            case "ThermostatPID_FanDisableSpeed2":
                            case "ThermostatPID_B_FanDisableSpeed2":
                                mSpeed2Disable = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mSpeed2Disable.InstanceGUID + "_" + mSpeed2Disable.Address, dRefreshDisableSpeed);
                                break;
                            case "ThermostatPID_FanDisableSpeed3":
                            case "ThermostatPID_B_FanDisableSpeed3":
                                mSpeed3Disable = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mSpeed3Disable.InstanceGUID + "_" + mSpeed3Disable.Address, dRefreshDisableSpeed);
                                break;
                            case "ThermostatPID_B_MidSeason_State":
                            case "ThermostatPID_MidSeason_State":
                                mMidSeasonState = listThermostat[i];
                                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mMidSeasonState.InstanceGUID + "_" + mMidSeasonState.Address, dRefreshThermostatMidSeasonState);
                                break;
                            // The mid-season command is stored without a handler; only its state
                            // address above is registered.
                            case "ThermostatPID_MidSeason":
                            case "ThermostatPID_B_MidSeason":
                                mMidSeasonCommand = listThermostat[i];
                                break;
                            // The humidity address is used only for the device matching
                            // Globals.IDMelvetoThermostatTouchDevice. For any other device a
                            // returned humidity address is skipped, the layout stays at 94 and no
                            // handler is registered. For a touch device it grows to 118 and shows
                            // the three humidity controls.
                            case "ThermostatPID_Humidity":
                                if (mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice)
                                {
                                    nvgState.GroupClientHeight = 118;
                                    lblHumidity.Visible = true;
                                    txtHumidity.Visible = true;
                                    lblUnitHumidity.Visible = true;
                                    humidity = listThermostat[i];
                                    Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(humidity.InstanceGUID + "_" + humidity.Address, dRefreshHumidity);
                                }
                                break;
                            // Any returned property with no matching case is ignored and gets no
                            // handler.
                            default:
                                break;
                        }
                    }
                }

                // Pulls current values once so the controls are filled immediately instead of
                // waiting for the first change event. These calls run after all fields and
                // delegates are set, whichever fan mode was chosen.
                RefreshCurrentTemperature();
                RefreshCurrentSetpoint();
                RefreshThermostatModeState();
                RefreshThermostatMidSeasonState();
                RefreshThermostatMode();
                RefreshThermostatAutomaticManualModeState();
                RefreshSummerWinterState();
                RefreshSetpoint();
                RefreshDisableManualOperation();
                // Called in both fan modes; in three-speed mode it relies on the speed fields set
                // by the first query.
                RefreshThermostatFancoilSpeed();
                // RefreshDatabaseSettings and RefreshForcedSpeed have no delegate registered in
                // this method, so here they run only as part of the load.
                RefreshDatabaseSettings();
                RefreshDisableSpeed();
                RefreshForcedSpeed();

                // Clears both fan radio groups so neither opens with an item chosen. Because this
                // comes after the refresh calls, it overrides any selection those calls made.
                rdgThreeSpeedFancoil.SelectedIndex = -1;
                rdgProportionalFancoil.SelectedIndex = -1;


                // Each neutral-zone box is enabled only when both its winter and summer setpoint
                // addresses were found. Its difference box and the related labels follow that same
                // state. For example, with the comfort-winter address found but the comfort-summer
                // address absent, the comfort box, the comfort difference box and their four
                // labels are disabled.
                if (neutralZone)
                {
                    txtNeutralZoneComfort.Enabled = mSetpointComfortWinter != null && mSetpointComfortSummer != null;
                    lblUnit16.Enabled = txtNeutralZoneComfort.Enabled;
                    labelControl14.Enabled = txtNeutralZoneComfort.Enabled;

                    // The difference box and its labels copy the comfort box's state instead of
                    // re-testing the setpoint fields.
                    txtNeutralZoneComfortDiff.Enabled = txtNeutralZoneComfort.Enabled;
                    lblUnit20.Enabled = txtNeutralZoneComfort.Enabled;
                    labelControl28.Enabled = txtNeutralZoneComfort.Enabled;

                    // Same pairing rule for standby, using the standby winter and summer
                    // setpoints.
                    txtNeutralZoneStandby.Enabled = mSetpointStandbyWinter != null && mSetpointStandbySummer != null;
                    lblUnit17.Enabled = txtNeutralZoneStandby.Enabled;
                    labelControl13.Enabled = txtNeutralZoneStandby.Enabled;

                    txtNeutralZoneStandbyDiff.Enabled = txtNeutralZoneStandby.Enabled;
                    lblUnit21.Enabled = txtNeutralZoneStandby.Enabled;
                    labelControl27.Enabled = txtNeutralZoneStandby.Enabled;

                    // Same pairing rule for economy.
                    txtNeutralZoneEconomy.Enabled = mSetpointEconomyWinter != null && mSetpointEconomySummer != null;
                    lblUnit18.Enabled = txtNeutralZoneEconomy.Enabled;
                    labelControl2.Enabled = txtNeutralZoneEconomy.Enabled;

                    txtNeutralZoneEconomyDiff.Enabled = txtNeutralZoneEconomy.Enabled;
                    lblUnit22.Enabled = txtNeutralZoneEconomy.Enabled;
                    labelControl10.Enabled = txtNeutralZoneEconomy.Enabled;

                    // Same pairing rule for protection, using the protect winter and summer
                    // setpoints.
                    txtNeutralZoneProtection.Enabled = mSetpointProtectWinter != null && mSetpointProtectSummer != null;
                    lblUnit19.Enabled = txtNeutralZoneProtection.Enabled;
                    labelControl1.Enabled = txtNeutralZoneProtection.Enabled;

                    txtNeutralZoneProtectionDiff.Enabled = txtNeutralZoneProtection.Enabled;
                    lblUnit23.Enabled = txtNeutralZoneProtection.Enabled;
                    labelControl9.Enabled = txtNeutralZoneProtection.Enabled;
                }

                // Control.Refresh invalidates the form and its children and repaints them at once.
                Refresh();
                // Collapsing and re-expanding nvgState follows the GroupClientHeight chosen above:
                // 94, or 118 when humidity is shown.
                nvgState.Expanded = false;
                nvgState.Expanded = true;

                // Runs last, after every field, handler and initial value is in place.
                ml_UpdateControls();
            }
            catch (Exception exception)
            {
                // The exception is logged only if Globals.BigLogger is not null and is then
                // swallowed, so the form stays open partly initialised.
                Globals.BigLogger?.LogException(exception);
            }
            finally
            {
                // Runs on both normal and exceptional exit, so the flag never stays true after the
                // load.
                _ignoreMsgBox = false;
            }
        }
    }
}
