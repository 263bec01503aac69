/*
 * Shows and edits one thermostat of a device in a ribbon popup form. The constructor stores the
 * environment and device, and upper-cases the A/B selector. It sets the caption from the device's
 * custom description and works out two flags: midSeason, and neutralZone for the touch device.
 * SetSettingsLayout reads only those two flags to size the navigation groups and to show either
 * the standard setpoint editors or the neutral-zone editors, so it must run after the constructor
 * has set them. The Esc button clears a global dispatcher and then closes the form.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraBars.Ribbon;



using MLRuntime;

namespace Melveto.WCS.Package
{
    public partial class ThermostatPopup : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Device record received through the constructor's ref parameter; only the reference value
        /// is copied here, so reassigning the caller's variable later does not change this field.
        /// </summary>
        private BIG.Database.Classes.BIGDeviceDB mThermostatDevice = null;
        private BIG.Database.Classes.BIGEnvironmentDB mEnvironment = null;

        //GROUP 1: STATE
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mCurrentTemperature = null;
        /// <summary>
        /// Like every interface-address field in these groups, this one starts null, so any reader
        /// must allow for an unset address.
        /// </summary>
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mCurrentSetpoint = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mCurrentSetpointShift = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mComfortStandby = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mEconomy = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mProtectOFF = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mThermostatMode = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mThermostatModeState = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSummerWinterState = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSummerWinter = null;

        //GROUP 2: Settings
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSetpointComfortWinter = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSetpointEconomyWinter = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSetpointStandbyWinter = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSetpointProtectWinter = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSetpointComfortSummer = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSetpointEconomySummer = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSetpointStandbySummer = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSetpointProtectSummer = null;

        //GROUP 3: Fancoil
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mProportional = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSpeed0 = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSpeed1 = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSpeed2 = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSpeed3 = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mAutomatic = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mProportionalState = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSpeed1State = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSpeed2State = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSpeed3State = null;


        //GROUP 4: Disable
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSpeed1Disable = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSpeed2Disable = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mSpeed3Disable = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mAutomaticManualTemperature = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mAutomaticManualSpeed = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mManualTemperatureDisable = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mManualSpeedDisable = null;

        //GROUP 5
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mMidSeasonCommand = null;
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress mMidSeasonState = null;

        /// <summary>
        /// Interface address for humidity; unlike the other address fields it has no m prefix.
        /// </summary>
        private BIG.Database.Classes.Web.BIGCustomInterfaceAddress humidity = null;

        /// <summary>
        /// Starts false; it is not read or written anywhere else in the code here.
        /// </summary>
        private bool AnotherFunctionIsRun = false;
        private int Time = 0;
        /// <summary>
        /// No initializer, so this stays null until assigned.
        /// </summary>
        private string Unit;

        /// <summary>
        /// Starts true. Being volatile, each read sees the latest write from any thread without a
        /// lock, but a read-then-write on it is still not atomic.
        /// </summary>
        private volatile bool currentSeasonSettings_Heating = true;

        ThermostatFancoilHandlingMode Fancoil;

        /// <summary>
        /// One refresh delegate per display area; each is null until assigned, so invoking one
        /// unassigned would throw.
        /// </summary>
        RefreshDelegate dRefreshHumidity;
        RefreshDelegate dRefreshThermostatFancoilSpeed;
        RefreshDelegate dRefreshDisableSpeed;
        RefreshDelegate dRefreshCurrentTemperature;
        RefreshDelegate dRefreshCurrentSetpoint;
        RefreshDelegate dRefreshThermostatModeState;
        RefreshDelegate dRefreshSummerWinterState;
        RefreshDelegate dRefreshThermostatMode;
        RefreshDelegate dRefreshThermostatAutomaticManualMode;
        RefreshDelegate dRefreshSetpoint;
        RefreshDelegate dRefreshDisableManualOperation;
        RefreshDelegate dRefreshThermostatMidSeasonState;

        /// <summary>
        /// Private object used as a monitor target; because it is private, no outside code can lock
        /// on the same instance.
        /// </summary>
        private object _popupLock = new object();
        private bool _ignoreMsgBox = false;
        /// <summary>
        /// Holds the upper-cased A/B selector; the constructor compares it only against "B", so
        /// every other value is handled as thermostat A.
        /// </summary>
        private string a_b_Thermostat = String.Empty;
        /// <summary>
        /// True only for an A/B thermostat whose device id equals the touch-device id and whose
        /// per-side neutral-zone flag is set; SetSettingsLayout uses it to pick between the two
        /// editor sets.
        /// </summary>
        private bool neutralZone = false;
        /// <summary>
        /// Set in the constructor from the device's mid-season capability; SetSettingsLayout copies
        /// it to the mid-season group's visibility.
        /// </summary>
        private bool midSeason = false;

        /// <summary>
        /// Designer-managed container and controls; InitializeComponent creates them, so none can
        /// be used before that call.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.PanelControl pnButtons;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        private DevExpress.XtraNavBar.NavBarControl navBarControl1;
        private DevExpress.XtraNavBar.NavBarGroup nvgState;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer1;
        private DevExpress.XtraNavBar.NavBarGroup nvgSettings;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer2;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer4;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer5;
        private DevExpress.XtraNavBar.NavBarGroup nvgFancoil;
        private DevExpress.XtraNavBar.NavBarGroup nvgDisable;
        private DevExpress.XtraNavBar.NavBarGroup nvgRestoreDefaut;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl lblUnit2;
        private DevExpress.XtraEditors.LabelControl lblUnit1;
        private DevExpress.XtraEditors.TextEdit txtCurrentSetpoint;
        private DevExpress.XtraEditors.TextEdit txtCurrentTemperature;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.TextEdit txtCurrentSpeed;
        private DevExpress.XtraEditors.PictureEdit pctManual;
        private DevExpress.XtraEditors.TextEdit txtCurrentModeState;
        private DevExpress.XtraEditors.ComboBoxEdit cboThermostatMode;
        private DevExpress.XtraEditors.LabelControl labelControl11;
        private DevExpress.XtraEditors.LabelControl labelControl12;
        private DevExpress.XtraEditors.LabelControl lblUnit7;
        private DevExpress.XtraEditors.LabelControl lblUnit6;
        private DevExpress.XtraEditors.TextEdit txtSetpointProtection;
        private DevExpress.XtraEditors.TextEdit txtSetpointEconomy;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl lblUnit5;
        private DevExpress.XtraEditors.LabelControl lblUnit4;
        private DevExpress.XtraEditors.TextEdit txtSetpointStandby;
        private DevExpress.XtraEditors.TextEdit txtSetpointComfort;
        private DevExpress.XtraEditors.LabelControl labelControl15;
        private DevExpress.XtraEditors.LabelControl labelControl16;
        private DevExpress.XtraEditors.ComboBoxEdit cboSummerWinter;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer3;
        private DevExpress.XtraEditors.PanelControl pnFancoilProportional;
        private DevExpress.XtraEditors.RadioGroup rdgProportionalFancoil;
        private DevExpress.XtraEditors.LabelControl labelControl17;
        private DevExpress.XtraEditors.TextEdit txtProporzionaMaxSpeed;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.PanelControl pnDisableManualOperation;
        private DevExpress.XtraEditors.CheckEdit ckDisableManualFancoil;
        private DevExpress.XtraEditors.CheckEdit ckDisableManualTemperature;
        private DevExpress.XtraEditors.PanelControl pnDisableFancoil;
        private DevExpress.XtraEditors.CheckEdit ckDisableFancoil3;
        private DevExpress.XtraEditors.CheckEdit ckDisableFancoil2;
        private DevExpress.XtraEditors.CheckEdit ckDisableFancoil1;
        private DevExpress.XtraEditors.CheckEdit ckAbleToManageThermostatWithMaster;
        private DevExpress.XtraEditors.CheckEdit ckResetSetpointOnCheckOutMasterDefault;
        private DevExpress.XtraEditors.PanelControl pnDefaultValue;
        private DevExpress.XtraEditors.LabelControl labelControl19;
        private DevExpress.XtraEditors.LabelControl labelControl21;
        private DevExpress.XtraEditors.LabelControl labelControl22;
        private DevExpress.XtraEditors.LabelControl lblUnit11;
        private DevExpress.XtraEditors.LabelControl lblUnit10;
        private DevExpress.XtraEditors.TextEdit txtSetpointProtectionWinterMaster;
        private DevExpress.XtraEditors.TextEdit txtSetpointEconomyWinterMaster;
        private DevExpress.XtraEditors.LabelControl labelControl25;
        private DevExpress.XtraEditors.LabelControl labelControl26;
        private DevExpress.XtraEditors.LabelControl lblUnit9;
        private DevExpress.XtraEditors.LabelControl lblUnit8;
        private DevExpress.XtraEditors.TextEdit txtSetpointStandbyWinterMaster;
        private DevExpress.XtraEditors.TextEdit txtSetpointComfortWinterMaster;
        private DevExpress.XtraEditors.LabelControl labelControl18;
        private DevExpress.XtraEditors.TextEdit txtMasterFunctionDefault;
        private DevExpress.XtraEditors.TextEdit txtSummerWinterMaster;
        private DevExpress.XtraEditors.TextEdit txtThermostatModeMaster;
        private DevExpress.XtraEditors.LabelControl labelControl29;
        private DevExpress.XtraEditors.ComboBoxEdit cboCheckoutDisabling;
        private DevExpress.XtraEditors.LabelControl labelControl30;
        private DevExpress.XtraEditors.ComboBoxEdit cboCheckoutForceSpeed;
        private DevExpress.XtraEditors.PanelControl pnFancoilOnOff;
        private DevExpress.XtraEditors.RadioGroup rdgThreeSpeedFancoil;
        private DevExpress.XtraEditors.LabelControl labelControl31;
        private DevExpress.XtraEditors.LabelControl lblUnit3;
        private DevExpress.XtraEditors.TextEdit txtCurrentSetpointShift;
        private DevExpress.XtraEditors.TextEdit txtCurrentSummerWinterState;
        private DevExpress.XtraEditors.LabelControl labelControl33;
        private DevExpress.XtraEditors.SimpleButton btnChangeSeasonSettings;
        private DevExpress.XtraEditors.LabelControl labelControl34;
        private DevExpress.XtraEditors.LabelControl labelControl35;
        private DevExpress.XtraEditors.LabelControl labelControl20;
        private DevExpress.XtraEditors.LabelControl labelControl36;
        private DevExpress.XtraEditors.LabelControl labelControl37;
        private DevExpress.XtraEditors.LabelControl lblUnit15;
        private DevExpress.XtraEditors.LabelControl lblUnit14;
        private DevExpress.XtraEditors.TextEdit txtSetpointProtectionSummerMaster;
        private DevExpress.XtraEditors.TextEdit txtSetpointEconomySummerMaster;
        private DevExpress.XtraEditors.LabelControl labelControl40;
        private DevExpress.XtraEditors.LabelControl labelControl41;
        private DevExpress.XtraEditors.LabelControl lblUnit13;
        private DevExpress.XtraEditors.LabelControl lblUnit12;
        private DevExpress.XtraEditors.TextEdit txtSetpointStandbySummerMaster;
        private DevExpress.XtraEditors.TextEdit txtSetpointComfortSummerMaster;
        private DevExpress.XtraEditors.CheckEdit ckResetModeOnCheckOutMasterDefault;
        private DevExpress.XtraEditors.LabelControl lblHumidity;
        private DevExpress.XtraEditors.LabelControl lblUnitHumidity;
        private DevExpress.XtraEditors.TextEdit txtHumidity;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.LabelControl lblUnit23;
        private DevExpress.XtraEditors.LabelControl lblUnit22;
        private DevExpress.XtraEditors.TextEdit txtNeutralZoneProtectionDiff;
        private DevExpress.XtraEditors.TextEdit txtNeutralZoneEconomyDiff;
        private DevExpress.XtraEditors.LabelControl labelControl27;
        private DevExpress.XtraEditors.LabelControl labelControl28;
        private DevExpress.XtraEditors.LabelControl lblUnit21;
        private DevExpress.XtraEditors.LabelControl lblUnit20;
        private DevExpress.XtraEditors.TextEdit txtNeutralZoneStandbyDiff;
        private DevExpress.XtraEditors.TextEdit txtNeutralZoneComfortDiff;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl lblUnit19;
        private DevExpress.XtraEditors.LabelControl lblUnit18;
        private DevExpress.XtraEditors.TextEdit txtNeutralZoneProtection;
        private DevExpress.XtraEditors.TextEdit txtNeutralZoneEconomy;
        private DevExpress.XtraEditors.LabelControl labelControl13;
        private DevExpress.XtraEditors.LabelControl labelControl14;
        private DevExpress.XtraEditors.LabelControl lblUnit17;
        private DevExpress.XtraEditors.LabelControl lblUnit16;
        private DevExpress.XtraEditors.TextEdit txtNeutralZoneStandby;
        private DevExpress.XtraEditors.TextEdit txtNeutralZoneComfort;
        private DevExpress.XtraEditors.LabelControl labelControl24;
        private DevExpress.XtraEditors.LabelControl lblUnit28;
        private DevExpress.XtraEditors.TextEdit txtNeutralDiffComfortMaster;
        private DevExpress.XtraEditors.LabelControl labelControl32;
        private DevExpress.XtraEditors.LabelControl lblUnit24;
        private DevExpress.XtraEditors.TextEdit txtNeutralComfortMaster;
        private DevExpress.XtraEditors.LabelControl labelControl39;
        private DevExpress.XtraEditors.LabelControl lblUnit29;
        private DevExpress.XtraEditors.TextEdit txtNeutralDiffStandbyMaster;
        private DevExpress.XtraEditors.LabelControl labelControl43;
        private DevExpress.XtraEditors.LabelControl lblUnit25;
        private DevExpress.XtraEditors.TextEdit txtNeutralStandbyMaster;
        private DevExpress.XtraEditors.LabelControl labelControl45;
        private DevExpress.XtraEditors.LabelControl lblUnit30;
        private DevExpress.XtraEditors.TextEdit txtNeutralDiffEconomyMaster;
        private DevExpress.XtraEditors.LabelControl labelControl47;
        private DevExpress.XtraEditors.LabelControl lblUnit26;
        private DevExpress.XtraEditors.TextEdit txtNeutralEconomyMaster;
        private DevExpress.XtraEditors.LabelControl labelControl49;
        private DevExpress.XtraEditors.LabelControl lblUnit31;
        private DevExpress.XtraEditors.TextEdit txtNeutralDiffProtectionMaster;
        private DevExpress.XtraEditors.LabelControl labelControl51;
        private DevExpress.XtraEditors.LabelControl lblUnit27;
        private DevExpress.XtraEditors.TextEdit txtNeutralProtectionMaster;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer6;
        private DevExpress.XtraEditors.RadioGroup rdgMidSeason;
        private DevExpress.XtraNavBar.NavBarGroup nvgMidSeason;

        /// <summary>
        /// The ref parameter is only read and stored; the caller's variable is never reassigned
        /// here.
        /// </summary>
        public ThermostatPopup(string A_B_Thermostat, BIG.Database.Classes.BIGEnvironmentDB Environment, ref BIG.Database.Classes.BIGDeviceDB ThermostatDevice)
        {
            try
            {
                // Must come first, because the later lines set the caption and the layout code
                // touches controls that exist only after this call.
                InitializeComponent();

                // Loads the window icons, passing the licence type, hotel licence and client flag
                // from Globals.
                ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

                // Upper-casing lets "b" and "B" both select side B. A null selector throws here;
                // the catch below logs it and skips the rest of the setup.
                this.a_b_Thermostat = A_B_Thermostat.ToUpper();

                this.mThermostatDevice = ThermostatDevice;
                this.mEnvironment = Environment;

                // midSeason is set only on true; it otherwise keeps its initial false.
                if (WCSDeviceManager.DeviceHasMidSeason(this.mThermostatDevice.IDMelvetoDevice))
                {
                    midSeason = true;
                }

                // Only A/B thermostats get a per-side caption and a neutral-zone check; other
                // devices fall to the else branch.
                if (WCSDeviceManager.DeviceIsABThermostat(this.mThermostatDevice.IDMelvetoDevice, false))
                {
                    // For example, selector "b" becomes "B" and gives description slot 2 with
                    // suffix " B"; "A", "a" or any unexpected text gives slot 1 with suffix " A".
                    if (this.a_b_Thermostat == "B")
                    {
                        this.Text = this.mThermostatDevice.GetCustomDescription(2, " B");
                    }
                    else
                    {
                        this.Text = this.mThermostatDevice.GetCustomDescription(1, " A");
                    }

                    // The neutral zone is read only for the touch device; for any other A/B
                    // thermostat neutralZone stays false and the standard layout is used.
                    if (this.mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice)
                    {
                        if (this.a_b_Thermostat == "B")
                        {
                            // Side B reads its own neutral-zone flag, so the two sides of one
                            // device can lay out differently.
                            this.neutralZone = this.mThermostatDevice.ThermostatB_NeutralZone;
                        }
                        else
                        {
                            this.neutralZone = this.mThermostatDevice.ThermostatA_NeutralZone;
                        }
                    }
                }
                else
                {
                    // A single thermostat uses description slot 1 with an empty suffix.
                    this.Text = this.mThermostatDevice.GetCustomDescription(1, "");
                }

                // The language-change event is static, so it keeps a reference to this form for as
                // long as the handler stays attached.
                MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);

                // Hooks disposal so cleanup runs when the form is disposed.
                this.Disposed += new EventHandler(ThermostatPopup_Disposed);
            }
            catch (System.Exception ex)
            {
                // A failure is only logged, and only if a logger exists; the constructor still
                // returns normally, so the form may be only partly configured.
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Clears the global dispatcher if present, then closes. If Clear throws, Close is skipped
        /// and the exception is only logged, so the form stays open.
        /// </summary>
        private void btnEsc_Click(object sender, EventArgs e)
        {
            try
            {
                if (Globals.DataChangeFunctionsDetailsEventsDispatcher != null) Globals.DataChangeFunctionsDetailsEventsDispatcher.Clear();
                this.Close();
            }
            catch (System.Exception ex)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Switches the form between two layouts. Every control listed below gets either
        /// neutralZone or its negation, so the standard setpoint editors and the neutral-zone
        /// editors are never visible together. A control added to either layout must be added here
        /// too, or it keeps its designer visibility in both modes.
        /// </summary>
        private void SetSettingsLayout()
        {
            try
            {
                if (this.neutralZone)
                {
                    // Neutral-zone sizes: the settings group is 150, 25 taller than the standard
                    // 125. The restore-defaults group is 280 and the defaults panel 150, both 53
                    // to 54 shorter than the standard 333 and 204, because the season and
                    // winter/summer master fields below are hidden.
                    this.nvgSettings.GroupClientHeight = 150;
                    this.nvgRestoreDefaut.GroupClientHeight = 280;
                    this.pnDefaultValue.Height = 150;
                }
                else
                {
                    // Standard sizes, used whenever neutralZone is false, including every
                    // non-touch device.
                    this.nvgSettings.GroupClientHeight = 125;
                    this.nvgRestoreDefaut.GroupClientHeight = 333;
                    this.pnDefaultValue.Height = 204;
                }

                //Mid season
                this.nvgMidSeason.Visible = this.midSeason;

                //Normal
                this.txtSetpointComfort.Visible = !this.neutralZone;
                // Standard current-setpoint editors, with their unit and caption labels, are shown
                // only outside the neutral zone.
                this.txtSetpointStandby.Visible = !this.neutralZone;
                this.txtSetpointEconomy.Visible = !this.neutralZone;
                this.txtSetpointProtection.Visible = !this.neutralZone;

                this.lblUnit4.Visible = !this.neutralZone;
                this.lblUnit5.Visible = !this.neutralZone;
                this.lblUnit6.Visible = !this.neutralZone;
                this.lblUnit7.Visible = !this.neutralZone;

                this.labelControl8.Visible = !this.neutralZone;
                this.labelControl7.Visible = !this.neutralZone;
                this.labelControl12.Visible = !this.neutralZone;
                this.labelControl11.Visible = !this.neutralZone;

                // The season combo, the change-season button and the summer/winter master field
                // are hidden in neutral-zone mode, so no season choice is offered there.
                this.labelControl16.Visible = !this.neutralZone;
                this.cboSummerWinter.Visible = !this.neutralZone;
                this.btnChangeSeasonSettings.Visible = !this.neutralZone;
                this.labelControl19.Visible = !this.neutralZone;
                this.txtSummerWinterMaster.Visible = !this.neutralZone;
                
                // Winter master default setpoints and their labels, shown only in the standard
                // layout.
                this.labelControl35.Visible = !this.neutralZone;
                this.labelControl34.Visible = !this.neutralZone;
                this.txtSetpointComfortWinterMaster.Visible = !this.neutralZone;
                this.txtSetpointStandbyWinterMaster.Visible = !this.neutralZone;
                this.txtSetpointEconomyWinterMaster.Visible = !this.neutralZone;
                this.txtSetpointProtectionWinterMaster.Visible = !this.neutralZone;

                this.lblUnit8.Visible = !this.neutralZone;
                this.lblUnit9.Visible = !this.neutralZone;
                this.lblUnit10.Visible = !this.neutralZone;
                this.lblUnit11.Visible = !this.neutralZone;

                this.labelControl26.Visible = !this.neutralZone;
                this.labelControl25.Visible = !this.neutralZone;
                this.labelControl22.Visible = !this.neutralZone;
                this.labelControl21.Visible = !this.neutralZone;

                // Summer master default setpoints and their labels; together with the winter set
                // above they make up the standard defaults panel that needs the taller 204 height.
                this.txtSetpointComfortSummerMaster.Visible = !this.neutralZone;
                this.txtSetpointStandbySummerMaster.Visible = !this.neutralZone;
                this.txtSetpointEconomySummerMaster.Visible = !this.neutralZone;
                this.txtSetpointProtectionSummerMaster.Visible = !this.neutralZone;

                this.lblUnit12.Visible = !this.neutralZone;
                this.lblUnit13.Visible = !this.neutralZone;
                this.lblUnit14.Visible = !this.neutralZone;
                this.lblUnit15.Visible = !this.neutralZone;

                this.labelControl41.Visible = !this.neutralZone;
                this.labelControl40.Visible = !this.neutralZone;
                this.labelControl37.Visible = !this.neutralZone;
                this.labelControl36.Visible = !this.neutralZone;


                //Neutral dead band
                this.txtNeutralZoneComfort.Visible = this.neutralZone;
                // Neutral-zone setpoint editors, with their units and labels, take the place of
                // the standard setpoint editors.
                this.txtNeutralZoneStandby.Visible = this.neutralZone;
                this.txtNeutralZoneEconomy.Visible = this.neutralZone;
                this.txtNeutralZoneProtection.Visible = this.neutralZone;

                this.lblUnit16.Visible = this.neutralZone;
                this.lblUnit17.Visible = this.neutralZone;
                this.lblUnit18.Visible = this.neutralZone;
                this.lblUnit19.Visible = this.neutralZone;

                this.labelControl14.Visible = this.neutralZone;
                this.labelControl13.Visible = this.neutralZone;
                this.labelControl2.Visible = this.neutralZone;
                this.labelControl1.Visible = this.neutralZone;

                // Neutral-zone differential editors, one for each of comfort, standby, economy and
                // protection, matching the four setpoint editors above.
                this.txtNeutralZoneComfortDiff.Visible = this.neutralZone;
                this.txtNeutralZoneStandbyDiff.Visible = this.neutralZone;
                this.txtNeutralZoneEconomyDiff.Visible = this.neutralZone;
                this.txtNeutralZoneProtectionDiff.Visible = this.neutralZone;

                this.lblUnit20.Visible = this.neutralZone;
                this.lblUnit21.Visible = this.neutralZone;
                this.lblUnit22.Visible = this.neutralZone;
                this.lblUnit23.Visible = this.neutralZone;

                this.labelControl28.Visible = this.neutralZone;
                this.labelControl27.Visible = this.neutralZone;
                this.labelControl10.Visible = this.neutralZone;
                this.labelControl9.Visible = this.neutralZone;


                // Neutral-zone master default setpoints, shown in the restore-defaults panel
                // instead of the winter and summer master sets.
                this.txtNeutralComfortMaster.Visible = this.neutralZone;
                this.txtNeutralStandbyMaster.Visible = this.neutralZone;
                this.txtNeutralEconomyMaster.Visible = this.neutralZone;
                this.txtNeutralProtectionMaster.Visible = this.neutralZone;

                this.lblUnit24.Visible = this.neutralZone;
                this.lblUnit25.Visible = this.neutralZone;
                this.lblUnit26.Visible = this.neutralZone;
                this.lblUnit27.Visible = this.neutralZone;

                this.labelControl32.Visible = this.neutralZone;
                this.labelControl43.Visible = this.neutralZone;
                this.labelControl47.Visible = this.neutralZone;
                this.labelControl51.Visible = this.neutralZone;


                // Neutral-zone master default differentials, the last set toggled on when
                // neutralZone is true.
                this.txtNeutralDiffComfortMaster.Visible = this.neutralZone;
                this.txtNeutralDiffStandbyMaster.Visible = this.neutralZone;
                this.txtNeutralDiffEconomyMaster.Visible = this.neutralZone;
                this.txtNeutralDiffProtectionMaster.Visible = this.neutralZone;

                this.lblUnit28.Visible = this.neutralZone;
                this.lblUnit29.Visible = this.neutralZone;
                this.lblUnit30.Visible = this.neutralZone;
                this.lblUnit31.Visible = this.neutralZone;

                this.labelControl24.Visible = this.neutralZone;
                this.labelControl39.Visible = this.neutralZone;
                this.labelControl45.Visible = this.neutralZone;
                this.labelControl49.Visible = this.neutralZone;
            }
            catch (System.Exception ex)
            {
                // A failure part-way leaves some controls toggled and others at their previous
                // visibility; it is only logged, and only when a logger exists.
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(ex);
            }
        }
    }
}
