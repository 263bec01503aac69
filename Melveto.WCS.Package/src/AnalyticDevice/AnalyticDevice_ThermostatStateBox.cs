/*
 * Binds one thermostat device to a tile control in either a full or a simplified layout, and reads
 * and writes the device through bus addresses found by property name. The constructor reads the
 * temperature unit, builds one control, loads the A or B address set, registers feedback addresses
 * with two dispatchers, queues reads for uncached values and paints once. Refresh, RefreshSepoint
 * and RefreshFanSpeed redraw from each address's cached LastValue under a shared lock. Setpoint
 * and fan edits on the simplified control pass through 250 ms debounce timers to WriteSetpoint and
 * WriteFanSpeed, which choose the target address by device type, mode, season and fan wiring.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Timers;
using System.Globalization;
using DevExpress.XtraEditors;

using WCS.Globals;

using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using Melveto.WCS;

using Melveto.WCSComponents;
using Melveto.WCS.Package;
using BIG.Static;
using BIG.Static.Enum;
using MultiLang;

namespace Melveto.WCS.Package.AnalyticDevice
{
    /// <summary>
    /// Each instance creates exactly one of the two control fields, chosen by mWidgetOriginal, and
    /// the other stays null for the life of the object. Most methods branch on that flag before
    /// touching a control. RefreshSepoint and RefreshFanSpeed also test the simplified control for
    /// null before marshalling. Code added here has to follow the same split, or it will reach a
    /// null control in one of the layouts.
    /// </summary>
    public class AnalyticDevice_ThermostatStateBox : GenericAnalyticDevice_Details
    {
        //VISUALIZZATORE BASE
        private ThermostatStateBox _mThermostatStateBox;
        //VISUALIZZATORE SEMPLIFICATO
        private ThermostatStateBoxSemplified _mThermostatStateBoxSemplified;

        /// <summary>
        /// Running delay used only inside ReadInitialState. That method resets it to 0 at the start
        /// of each call and raises it by 10 for every read it queues, so its value between calls
        /// carries no meaning.
        /// </summary>
        private int Time;
        /// <summary>
        /// True for the full layout and false for the simplified one. The constructor sets it from
        /// !Semplified as its first step because InitThermostatStateBox, both address loaders and
        /// every refresh read it to decide which control to touch.
        /// </summary>
        private bool mWidgetOriginal = false;

        /// <summary>
        /// One of the two loaders fills each address field, and a field stays null when the device
        /// has no address for that property, which is why the readers below use ?. or explicit null
        /// tests. LastValue is a string cache of the bus value. An empty string is treated as not
        /// yet known, and several write paths overwrite it locally before the bus answers.
        /// </summary>
        private BIGCustomInterfaceAddress mCurrentTemperature = null;
        private BIGCustomInterfaceAddress mCurrentSetPoint = null;
        /// <summary>
        /// mThermostatMode is only ever written, with on/off and mode commands, while
        /// mThermostatModeState is its feedback. The loaders subscribe only the state and
        /// ReadInitialState reads only the state, so the icons change when a new state value is
        /// cached, not when the command is sent.
        /// </summary>
        private BIGCustomInterfaceAddress mThermostatMode = null;
        private BIGCustomInterfaceAddress mThermostatModeState = null;
        private BIGCustomInterfaceAddress mAutomaticManualTemperatureState = null;
        private BIGCustomInterfaceAddress mAutomaticManualFancoilState = null;
        private BIGCustomInterfaceAddress mAutomaticManualFancoil = null;
        /// <summary>
        /// The season value picks between the summer and winter setpoint targets in WriteSetpoint
        /// and sets the season icon in RefreshSummerWinter. RefreshSummerWinter decodes it
        /// differently for ByMe devices than for the others.
        /// </summary>
        private BIGCustomInterfaceAddress mSummerWinterState = null;
        private BIGCustomInterfaceAddress mMidSeasonState = null;
        private BIGCustomInterfaceAddress mMidSeason = null;
        /// <summary>
        /// Eight write targets, one for each of the four modes (comfort, standby, economy,
        /// protection) in each season. They are never subscribed or read. WriteSetpoint picks one
        /// from the cached mode state and season state.
        /// </summary>
        private BIGCustomInterfaceAddress mSetpointComfortSummer = null;
        private BIGCustomInterfaceAddress mSetpointComfortWinter = null;
        private BIGCustomInterfaceAddress mSetpointStandbySummer = null;
        private BIGCustomInterfaceAddress mSetpointStandbyWinter = null;
        private BIGCustomInterfaceAddress mSetpointEconomySummer = null;
        private BIGCustomInterfaceAddress mSetpointEconomyWinter = null;
        private BIGCustomInterfaceAddress mSetpointProtectionSummer = null;
        private BIGCustomInterfaceAddress mSetpointProtectionWinter = null;
        /// <summary>
        /// Single setpoint target that WriteSetpoint uses for ByMe devices in place of the eight
        /// per-mode targets. Only the A loader lists a property for it, so with the B address set
        /// it stays null and a ByMe setpoint edit finds no target.
        /// </summary>
        private BIGCustomInterfaceAddress mSetpointSet = null;
        /// <summary>
        /// Fan force inputs are write targets. When mFanInputForceMaxProportionalSpeed is present,
        /// WriteFanSpeed sends a percentage to it. Otherwise it drives one of the Off and Speed1 to
        /// Speed3 inputs per request.
        /// </summary>
        private BIGCustomInterfaceAddress mFanInputForceMaxProportionalSpeed = null;
        private BIGCustomInterfaceAddress mFanInputForceSpeedOff = null;
        private BIGCustomInterfaceAddress mFanInputForceSpeed1 = null;
        private BIGCustomInterfaceAddress mFanInputForceSpeed2 = null;
        private BIGCustomInterfaceAddress mFanInputForceSpeed3 = null;
        /// <summary>
        /// Fan output feedbacks. They are subscribed to the fan refresh delegate and read at start.
        /// The write paths also set their LastValue locally, so RefreshFanSpeed agrees with a
        /// request before the bus confirms it.
        /// </summary>
        private BIGCustomInterfaceAddress mFanOutputProportionalSpeed = null;
        private BIGCustomInterfaceAddress mFanOutputSpeedOff = null;
        private BIGCustomInterfaceAddress mFanOutputSpeed1 = null;
        private BIGCustomInterfaceAddress mFanOutputSpeed2 = null;
        private BIGCustomInterfaceAddress mFanOutputSpeed3 = null;
        /// <summary>
        /// Setpoint shift address. It is subscribed with the setpoint delegate, and WriteSetpoint
        /// writes "0" to it ahead of every absolute setpoint.
        /// </summary>
        private BIGCustomInterfaceAddress mShiftSetpoint = null;

        /// <summary>
        /// Passed by ref to both popup forms. After a dialog closes, this field can refer to a
        /// different device object than the one given to the constructor.
        /// </summary>
        private BIGDeviceDB _mThermostatDevice;
        /// <summary>
        /// Set once in the constructor to Globals.CelsiusUnit or Globals.FahrenheitUnit. Every
        /// label, slider limit and setpoint conversion in this class compares against these two
        /// values.
        /// </summary>
        private string _unit;
        /// <summary>
        /// Holds the upper-cased A/B letter. It selects the address set in the constructor and is
        /// passed on to both popup forms.
        /// </summary>
        private string _a_b_Thermostat = string.Empty;
        /// <summary>
        /// Mode values for the power button and the power icon. The constructor overwrites these
        /// initial values with its OnCommand and OffCommand arguments, whose defaults are also 1
        /// and 4.
        /// </summary>
        private int _onCommand = 1;
        private int _offCommand = 4;
        /// <summary>
        /// Taken around the control updates in the label and refresh methods, so that a dispatcher
        /// refresh and an edit-driven label update serialise their changes to the same control.
        /// </summary>
        private object _thermostatSBLock = new object();

        #region Properties

        /// <summary>
        /// The setter replaces only the reference to the full-layout control. The Click handler and
        /// styling applied in InitThermostatStateBox stay on the control that was there before and
        /// are not applied to a new one.
        /// </summary>
        public Melveto.WCSComponents.ThermostatStateBox ThermostatStateBox
        {
            set { _mThermostatStateBox = value; }
            get { return _mThermostatStateBox; }
        }
        /// <summary>
        /// Size, Location and Intestazione read the full-layout control, which exists only when
        /// mWidgetOriginal is true. With the simplified layout, the field these getters read is
        /// null.
        /// </summary>
        public Size Size
        {
            get { return _mThermostatStateBox.Size; }
        }
        public Point Location
        {
            get { return _mThermostatStateBox.Location; }
        }
        public string Intestazione
        {
            get { return _mThermostatStateBox.Header; }
        }

        /// <summary>
        /// Returns the upper-cased letter, so a caller that passed "b" to the constructor reads
        /// back "B".
        /// </summary>
        public string Thermostat_A_B
        {
            get { return _a_b_Thermostat; }
        }
        /// <summary>
        /// Reflects any replacement that the popup forms make through their ref argument.
        /// </summary>
        public BIGDeviceDB ThermostatDevice
        {
            get { return _mThermostatDevice; }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Only the address references are dropped. Timers, images and controls are not touched
        /// here.
        /// </summary>
        public override void Dispose()
        {
            // After these fields are nulled, the refresh methods stop at their null-or-empty
            // checks and AutomaticManualState reports automatic. The write methods then find no
            // target address and send nothing, although the label update in WriteSetpoint still
            // runs.
            mCurrentTemperature = null;
            mCurrentSetPoint = null;
            mThermostatMode = null;
            mThermostatModeState = null;
            mAutomaticManualTemperatureState = null;
            mAutomaticManualFancoilState = null;
            mAutomaticManualFancoil = null;
            mSummerWinterState = null;
            mMidSeasonState = null;
            mMidSeason = null;
            mSetpointComfortSummer = null;
            mSetpointComfortWinter = null;
            mSetpointStandbySummer = null;
            mSetpointStandbyWinter = null;
            mSetpointEconomySummer = null;
            mSetpointEconomyWinter = null;
            mSetpointProtectionSummer = null;
            mSetpointProtectionWinter = null;
            mSetpointSet = null;
            mFanInputForceMaxProportionalSpeed = null;
            mFanInputForceSpeedOff = null;
            mFanInputForceSpeed1 = null;
            mFanInputForceSpeed2 = null;
            mFanInputForceSpeed3 = null;
            mFanOutputProportionalSpeed = null;
            mFanOutputSpeedOff = null;
            mFanOutputSpeed1 = null;
            mFanOutputSpeed2 = null;
            mFanOutputSpeed3 = null;
            mShiftSetpoint = null;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the whole widget. OnCommand and OffCommand are the mode values the power button
        /// writes and the power icon compares against, and DBID is handed to the control. Every
        /// failure inside is logged and swallowed, so an instance can come back with its control or
        /// its addresses only partly set up.
        /// </summary>
        public AnalyticDevice_ThermostatStateBox(ScrollableControl ParentControl, Point Location, Size Size, BIGDeviceDB ThermostatDevice, string A_B_Thermostat, BIGEnvironmentDB Environment, string HeaderLabel, bool DesignerActive, bool HeaderVisible, int DBID, bool Semplified, int OnCommand = 1, int OffCommand = 4)
        {
            try
            {
                mWidgetOriginal = !Semplified;
                mParentControl = ParentControl;
                _mThermostatDevice = ThermostatDevice;
                mEnviroment = Environment;
                // The A/B letter is normalised to upper case, so "b" selects the B addresses as
                // well.
                _a_b_Thermostat = A_B_Thermostat.ToUpper();
                _onCommand = OnCommand;
                _offCommand = OffCommand;
                // _unit starts empty and must be set before InitThermostatStateBox, which copies
                // it into the simplified control and chooses the setpoint slider limits from it.
                _unit = string.Empty;
                // The ThermostatUnit setting, defaulting to 0, selects Celsius. Any other value
                // selects Fahrenheit.
                if (BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "ThermostatUnit", "VALUE", 0, true) == 0)
                {
                    _unit = Globals.CelsiusUnit;
                }
                else
                {
                    _unit = Globals.FahrenheitUnit;
                }

                // The control has to exist before the address loaders run, because both loaders
                // set FanProportional on the simplified control when they meet the proportional
                // fan output address. It also needs mWidgetOriginal and _unit, which are set
                // above.
                InitThermostatStateBox(Location, Size, HeaderLabel, HeaderVisible, DBID);

                //Attache delegate by A and B
                RefreshDelegate dRefreshSepoint = new RefreshDelegate(RefreshSepoint);
                // One delegate of each kind is created, and the same instance is registered for
                // every setpoint or fan feedback address. The ref parameters only carry them into
                // the loaders.
                RefreshDelegate dRefreshFanSpeed = new RefreshDelegate(RefreshFanSpeed);

                //Aggiorna element table con gli indirizzi della device
                if (ThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice || (ThermostatDevice.IDMelvetoDevice != Globals.IDMelvetoThermostatDevice && _a_b_Thermostat != "B"))
                {
                    // The condition reduces to this: load the A set unless the letter is "B" on a
                    // device other than IDMelvetoThermostatDevice. For example,
                    // IDMelvetoThermostatDevice with "B" still loads the A set, while another
                    // device created with "b" loads the B set after the upper-casing above.
                    LoadThermostat_KNXAddresses(ref dRefreshSepoint, ref dRefreshFanSpeed);
                }
                else if (_a_b_Thermostat == "B")
                {
                    // Reached only when the letter is "B" on another device type, so exactly one
                    // of the two loaders runs per instance.
                    LoadThermostat_B_KNXAddresses(ref dRefreshSepoint, ref dRefreshFanSpeed);
                }

                // Reads are queued before the first refresh. Until replies arrive, refreshes leave
                // fields whose LastValue is empty untouched.
                ReadInitialState();
                // Refresh does not call RefreshSepoint or RefreshFanSpeed, because those two are
                // the dispatcher delegates for their own addresses. The first paint therefore
                // needs all three calls. Values not cached yet are painted by later refreshes.
                RefreshSepoint();
                RefreshFanSpeed();
                Refresh();
                // In designer mode the widget is built but not added to the parent.
                if (!DesignerActive)
                {
                    if (mWidgetOriginal)
                    {
                        mParentControl.Controls.Add(_mThermostatStateBox);
                    }
                    else
                    {
                        mParentControl.Controls.Add(_mThermostatStateBoxSemplified);
                    }
                }

            }
            catch (Exception ex)
            {
                // Logged without rethrow. If, for example, the unit lookup throws, the constructor
                // still returns normally and every step after the failing one is skipped.
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Builds exactly one of the two controls, according to mWidgetOriginal, and styles it from
        /// WCSStyle. Image.FromFile throws when an icon file is missing from the Icons folder under
        /// the startup path. That exception is caught below, so the rest of the property
        /// assignments and event wiring for that control are skipped, although the control object
        /// already exists.
        /// </summary>
        private void InitThermostatStateBox(Point Location, Size Size, string HeaderLabel, bool HeaderVisible, int DBID)
        {
            try
            {
                //TERMOSTATO ORIGINALE
                if (mWidgetOriginal == true)
                {
                    _mThermostatStateBox = new ThermostatStateBox();
                    _mThermostatStateBox.Location = new Point(Location.X, Location.Y);
                    // Icon paths are rebuilt from Application.StartupPath each time. The full
                    // layout mostly receives file paths through its PathName properties, while the
                    // simplified layout is given loaded Image objects.
                    _mThermostatStateBox.BackImageHeader = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\DE_Titlebar3.png"));
                    _mThermostatStateBox.FontBottomLeftLabel = new Font(global::WCS.Globals.WCSStyle.GeneralFont_FamilyName, 12);
                    _mThermostatStateBox.FontTopLefLabel = new Font(global::WCS.Globals.WCSStyle.GeneralFont_FamilyName, 13, FontStyle.Bold);
                    _mThermostatStateBox.FontHeader = new Font(global::WCS.Globals.WCSStyle.GeneralFont_FamilyName, 12, FontStyle.Bold);
                    _mThermostatStateBox.ForeColorHeader = global::WCS.Globals.WCSStyle.GeneralForeColor;
                    _mThermostatStateBox.ForeColorTopLeftLabel = global::WCS.Globals.WCSStyle.GeneralForeColor;
                    _mThermostatStateBox.ForeColorBottomLeftLabel = global::WCS.Globals.WCSStyle.GeneralForeColor;
                    _mThermostatStateBox.BorderColorIcon = global::WCS.Globals.WCSStyle.GeneralForeColor;
                    _mThermostatStateBox.BorderColorSeparateLine = global::WCS.Globals.WCSStyle.GeneralForeColor;
                    _mThermostatStateBox.BorderColorStateHeader = global::WCS.Globals.WCSStyle.GeneralForeColor;

                    _mThermostatStateBox.Size = new Size(Size.Width, Size.Height);
                    // Name comes from the ThermostatDevice property, which returns
                    // _mThermostatDevice as set in the constructor before this method runs.
                    _mThermostatStateBox.Name = ThermostatDevice.Description;
                    _mThermostatStateBox.ShowIntestazione = HeaderVisible;
                    _mThermostatStateBox.Header = HeaderLabel;
                    _mThermostatStateBox.DBID = DBID;
                    // The full layout starts on the off icon. RefreshThermostatMode replaces it
                    // once a mode state is cached.
                    _mThermostatStateBox.PathNameIcon = Path.Combine(Application.StartupPath, "Icons\\DE_Clima_OFF.png");

                    //Handle Click
                    _mThermostatStateBox.Click += ThermostatStateBox_GoToExtendMode;
                }
                //TERMOSTATO SEMPLIFICATO
                else
                {
                    // The simplified control carries the interactive parts: the setpoint and fan
                    // sliders and the power, auto/manual, extend and configuration buttons. Their
                    // events are wired in AttachSimplifiedEvents at the end of this branch.
                    _mThermostatStateBoxSemplified = new ThermostatStateBoxSemplified();
                    _mThermostatStateBoxSemplified.Location = new Point(Location.X, Location.Y);
                    _mThermostatStateBoxSemplified.BackImageHeader = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\DE_Titlebar3.png"));
                    _mThermostatStateBoxSemplified.BoxColor = Color.FromArgb(100, 114, 128);
                    _mThermostatStateBoxSemplified.ColorHeaderBorderState = global::WCS.Globals.WCSStyle.GeneralForeColor;
                    _mThermostatStateBoxSemplified.BackColor = Color.White;
                    _mThermostatStateBoxSemplified.ColorRowSeparator = global::WCS.Globals.WCSStyle.GeneralForeColor;
                    _mThermostatStateBoxSemplified.FontHeader = new Font(global::WCS.Globals.WCSStyle.GeneralFont_FamilyName, 12, FontStyle.Bold);
                    _mThermostatStateBoxSemplified.FontMode = new Font(global::WCS.Globals.WCSStyle.GeneralFont_FamilyName, 13, FontStyle.Bold);
                    _mThermostatStateBoxSemplified.FontCurrentSetpoint = new Font(global::WCS.Globals.WCSStyle.GeneralFont_FamilyName, 17, FontStyle.Bold);
                    _mThermostatStateBoxSemplified.FontCurrentFanSpeed = new Font(global::WCS.Globals.WCSStyle.GeneralFont_FamilyName, 17, FontStyle.Bold);
                    _mThermostatStateBoxSemplified.FontCurrentTemperature = new Font(global::WCS.Globals.WCSStyle.GeneralFont_FamilyName, 27, FontStyle.Bold);
                    _mThermostatStateBoxSemplified.ForeColorLabel = Color.MidnightBlue;
                    _mThermostatStateBoxSemplified.ForeColorHeader = global::WCS.Globals.WCSStyle.GeneralForeColor;
                    _mThermostatStateBoxSemplified.FanHeaderText = ml.ml_string(10388, "Velocità ventola");
                    _mThermostatStateBoxSemplified.Size = new Size(Size.Width, Size.Height);
                    _mThermostatStateBoxSemplified.MeasureUnit = _unit;
                    // The limits are in the display unit, because the control reports values in
                    // the unit it shows. ChangeSetpoint converts Fahrenheit values to Celsius
                    // before anything is written.
                    if (_unit == Globals.CelsiusUnit)
                    {
                        // The setpoint limits cover roughly the same span in both units: 4–40 °C
                        // and 39–104 °F.
                        _mThermostatStateBoxSemplified.MinValidSetpoint = 4;
                        _mThermostatStateBoxSemplified.MaxValidSetpoint = 40;
                    }
                    else
                    {
                        _mThermostatStateBoxSemplified.MinValidSetpoint = 39;
                        _mThermostatStateBoxSemplified.MaxValidSetpoint = 104;
                    }
                    // Starts false, so the control shows discrete fan steps. The loaders set it to
                    // true when they find a proportional fan output address and the device
                    // qualifies.
                    _mThermostatStateBoxSemplified.FanProportional = false;
                    _mThermostatStateBoxSemplified.Name = ThermostatDevice.Description;
                    _mThermostatStateBoxSemplified.Header = HeaderLabel;
                    _mThermostatStateBoxSemplified.DeviceID = DBID;
                    // ByMe devices hide the extend-mode image, which matches GoToExtendMode
                    // returning at once for ByMe.
                    _mThermostatStateBoxSemplified.ShowImageExtendMode = (!(_mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat));
                    _mThermostatStateBoxSemplified.ImageExtendMode = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF2_ToTermWidget_01_02.png")));
                    _mThermostatStateBoxSemplified.ImageConfigMode = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "RE_ClimaConf_01_02_l.png")));
                    _mThermostatStateBoxSemplified.ImageOnOff = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_OnOff_1_ON.png")));
                    _mThermostatStateBoxSemplified.ImageSetpoint = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "GradienteTemperatura_01.png")));
                    _mThermostatStateBoxSemplified.ImageFan = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "rampa01.png")));

                    // Events are attached only for the simplified layout. The full layout reacts
                    // only to Click, which opens the extended popup.
                    AttachSimplifiedEvents();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Routes each control event to one handler in the region below. The setpoint and fan
        /// events carry the slider value as a double; the others are plain clicks or a resize.
        /// </summary>
        private void AttachSimplifiedEvents()
        {
            try
            {
                _mThermostatStateBoxSemplified.GoToConfigMode += ThermostatStateBox_GoToConfigMode;
                _mThermostatStateBoxSemplified.GoToExtendMode += ThermostatStateBox_GoToExtendMode;
                _mThermostatStateBoxSemplified.SetpointChanged += ThermostatStateBox_SetpointChanged;
                _mThermostatStateBoxSemplified.TrackFanMouseUp += ThermostatStateBox_TrackFanMouseUp;
                _mThermostatStateBoxSemplified.BtnAutoManualFanClick += ThermostatStateBox_BtnAutoManualFanClick;
                _mThermostatStateBoxSemplified.BtnOnOffImageClick += ThermostatStateBox_BtnOnOffImageClick;
                // Attached after the Size assignment in InitThermostatStateBox, so the size given
                // to the constructor holds until the first later resize.
                _mThermostatStateBoxSemplified.Resize += ThermostatStateBoxSemplified_Resize;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion

        #region Thermostat simplified Events
        /// <summary>
        /// The cast assumes the sender is the simplified control. That holds because this handler
        /// is attached only to that control's GoToConfigMode event.
        /// </summary>
        private void ThermostatStateBox_GoToConfigMode(object sender, EventArgs e)
        {
            GoToConfigMode((ThermostatStateBoxSemplified)sender);
        }

        /// <summary>
        /// Shared by both layouts: the full control's Click and the simplified control's
        /// GoToExtendMode both arrive here.
        /// </summary>
        private void ThermostatStateBox_GoToExtendMode(object sender, EventArgs e)
        {
            GoToExtendMode();
        }

        /// <summary>
        /// NewSetpoint arrives in the display unit. ChangeSetpoint converts it to Celsius and
        /// debounces it.
        /// </summary>
        private void ThermostatStateBox_SetpointChanged(double NewSetpoint)
        {
            ChangeSetpoint(NewSetpoint);
        }

        /// <summary>
        /// The same truncation serves both fan scales: a percentage on proportional fans and a
        /// position from 0 to 3 on three-speed fans. FanSpeed_Get3SpeedWriteMessage then matches
        /// that position exactly.
        /// </summary>
        private void ThermostatStateBox_TrackFanMouseUp(double DoubleFanSpeed)
        {
            try
            {
                // The slider value is truncated, not rounded. For example, 2.9 becomes speed 2.
                ChangeFanSpeed(Convert.ToInt32(Math.Truncate(DoubleFanSpeed)));
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Sends the fixed auto/manual value for the device type, as AutomaticManualFancoil_Write
        /// decides.
        /// </summary>
        private void ThermostatStateBox_BtnAutoManualFanClick(object sender, EventArgs e)
        {
            AutomaticManualFancoil_Write();
        }

        /// <summary>
        /// Uses only the cached mode state to decide the next command and writes it to
        /// mThermostatMode. Nothing is changed locally, so the power icon changes only after a new
        /// mode state is cached and RefreshThermostatMode runs.
        /// </summary>
        private void ThermostatStateBox_BtnOnOffImageClick(object sender, EventArgs e)
        {
            try
            {
                //TSTAT B ho Off, 'summerwinter == false', 'fancoil == -1'
                if (mThermostatModeState != null)
                {
                    string Value = null;
                    // On ByMe with season state "0", the button toggles between comfort and modal
                    // off. All other cases toggle between the configured on and off commands,
                    // defaulting to 1 and 4.
                    if (_mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat && mSummerWinterState.LastValue == "0")
                    {
                        //ByMe non ha single A & B devices ma un'unica device
                        if (mThermostatModeState.LastValue == ((int)ThermostatMode.Comfort).ToString()) //mode state = confort
                        {
                            //setso modal off
                            Value = ((int)ThermostatMode.ThermostatMode_Modal_Off).ToString();
                        }
                        else
                        {
                            //setto confort
                            Value = ((int)ThermostatMode.Comfort).ToString();
                        }
                    }
                    else
                    {
                        // Any mode state other than the on command counts as off, so the next
                        // press sends on.
                        if (mThermostatModeState.LastValue == _onCommand.ToString()) //mode state = ON
                        {
                            //setta Off Command
                            Value = _offCommand.ToString();
                        }
                        else //mode state = OFF
                        {
                            //setta ON command
                            Value = _onCommand.ToString();
                        }
                    }

                    if (Value != null)
                    {
                        Globals.WriteAddressValue(mThermostatMode, Value, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Snaps the simplified control back to 380 wide and 420 high on any resize, whatever Size
        /// the constructor passed. FrmThermostatWidgetConfiguration_Shown derives the configuration
        /// form's size from these dimensions.
        /// </summary>
        private void ThermostatStateBoxSemplified_Resize(object sender, EventArgs e)
        {
            ((ThermostatStateBoxSemplified)sender).Height = 420;
            ((ThermostatStateBoxSemplified)sender).Width = 380;
        }

        #endregion

        #region Misc functions

        /// <summary>
        /// Queries the addresses one property at a time for this device and assigns each result to
        /// a field by its MelvetoProperty, not by its position in the list. When a query returns
        /// several addresses, the switch runs for each one, the last one ends up in the field, and
        /// every feedback address among them is registered. A query that returns false leaves its
        /// field unchanged.
        /// </summary>
        private void LoadThermostat_KNXAddresses(ref RefreshDelegate dRefreshSepoint, ref RefreshDelegate dRefreshFanSpeed)
        {
            List<string> PropertyIdentificationList;
            // Reused as the out target for every query; it starts as null.
            List<BIGCustomInterfaceAddress> mBIGCustomInterfaceAddressArray = default;

            try
            {
                // The list decides which properties are queried. A switch case with no entry in
                // this list, such as ThermostatPID_MidSeason, is reached only if a returned
                // address carries that property.
                PropertyIdentificationList = new List<string>() { "ThermostatPID_ActualTemperature", "ThermostatPID_ActualSetpoint", "ThermostatPID_ThermostatMode", "ThermostatPID_ThermostatModeState", "ThermostatPID_TemperatureAutomaticManual", "ThermostatPID_FancoilAutomaticManual",
                                                                                  "ThermostatPID_SummerWinterState", "ThermostatPID_MidSeason_State",
                                                                                  "ThermostatPID_FanInputForceSpeedAuto",
                                                                                  "ThermostatPID_SetpointConfortSummer", "ThermostatPID_SetpointConfortWinter", "ThermostatPID_SetpointStandbySummer", "ThermostatPID_SetpointStandbyWinter",
                                                                                  "ThermostatPID_SetpointEconomySummer", "ThermostatPID_SetpointEconomyWinter", "ThermostatPID_SetpointProtectSummer", "ThermostatPID_SetpointProtectWinter",
                                                                                  "ThermostatPID_FanInputForceMaxProportionalSpeed", "ThermostatPID_FanInputForceSpeedOff", "ThermostatPID_FanInputForceSpeed1", "ThermostatPID_FanInputForceSpeed2", "ThermostatPID_FanInputForceSpeed3",
                                                                                  "ThermostatPID_FanOutputProportionalSpeed", "ThermostatPID_FanOutputSpeedOff", "ThermostatPID_FanOutputSpeed1", "ThermostatPID_FanOutputSpeed2","ThermostatPID_FanOutputSpeed3",
                                                                                  "ThermostatPID_ActualSetpointSet","ThermostatPID_SetpointShift"};

                for (int i = 0; i < PropertyIdentificationList.Count; i++)
                {
                    if (Globals.BigQuery.GetWCSAddressesByPropertyIdentification(PropertyIdentificationList[i], ThermostatDevice.ID, -1, out mBIGCustomInterfaceAddressArray))
                    {
                        for (int intCounter = 0; intCounter < mBIGCustomInterfaceAddressArray.Count; intCounter++)
                        {
                            // Reset for each address, so a write-only property never inherits the
                            // subscription decision made for the address before it.
                            bool loadFlag = false;

                            switch (mBIGCustomInterfaceAddressArray[intCounter].MelvetoProperty)
                            {
                                case "ThermostatPID_ActualTemperature":
                                    mCurrentTemperature = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_ActualSetpoint":
                                    mCurrentSetPoint = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_ThermostatModeState":
                                    mThermostatModeState = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_ThermostatMode":
                                    mThermostatMode = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_SummerWinterState":
                                    mSummerWinterState = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_TemperatureAutomaticManual":
                                    mAutomaticManualTemperatureState = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_FancoilAutomaticManual":
                                    mAutomaticManualFancoilState = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_MidSeason_State":
                                    mMidSeasonState = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_MidSeason":
                                    mMidSeason = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_FanInputForceSpeedAuto":
                                    mAutomaticManualFancoil = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_SetpointConfortSummer":
                                    mSetpointComfortSummer = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_SetpointConfortWinter":
                                    mSetpointComfortWinter = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_SetpointStandbySummer":
                                    mSetpointStandbySummer = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_SetpointStandbyWinter":
                                    mSetpointStandbyWinter = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_SetpointProtectSummer":
                                    mSetpointProtectionSummer = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_SetpointProtectWinter":
                                    mSetpointProtectionWinter = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_SetpointEconomySummer":
                                    mSetpointEconomySummer = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_SetpointEconomyWinter":
                                    mSetpointEconomyWinter = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_ActualSetpointSet": //misura impostata
                                    mSetpointSet = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_FanInputForceMaxProportionalSpeed": //*proportional 
                                    mFanInputForceMaxProportionalSpeed = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_FanInputForceSpeed1":
                                    mFanInputForceSpeed1 = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_FanInputForceSpeed2":
                                    mFanInputForceSpeed2 = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_FanInputForceSpeed3":
                                    mFanInputForceSpeed3 = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_FanInputForceSpeedOff":
                                    mFanInputForceSpeedOff = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_FanOutputProportionalSpeed": //*proportional
                                    mFanOutputProportionalSpeed = mBIGCustomInterfaceAddressArray[intCounter];
                                    if (mWidgetOriginal == false)
                                    {
                                        // Non-ByMe devices with a proportional output always use
                                        // the proportional slider. ByMe uses it only when
                                        // configured as proportional rather than three-speed.
                                        _mThermostatStateBoxSemplified.FanProportional = (!(_mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)) || (_mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat && _mThermostatDevice.Proportional3Speed == ThermostatProportional3Speed.Proportional);
                                    }
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_FanOutputSpeed1": //*proportional
                                    mFanOutputSpeed1 = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_FanOutputSpeed2": //*proportional
                                    mFanOutputSpeed2 = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_FanOutputSpeed3": //*proportional
                                    mFanOutputSpeed3 = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_FanOutputSpeedOff":
                                    mFanOutputSpeedOff = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_SetpointShift":
                                    mShiftSetpoint = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                default:
                                    break;
                            }

                            // Only feedback addresses set loadFlag. The mode command, per-mode
                            // setpoints and force inputs are write targets and are never
                            // subscribed.
                            if (loadFlag)
                            {
                                // Setpoint and shift changes both refresh the setpoint label, and
                                // fan outputs refresh the fan box. Every other subscribed address
                                // triggers the full Refresh through this instance.
                                if (mBIGCustomInterfaceAddressArray[intCounter].MelvetoProperty == "ThermostatPID_ActualSetpoint" || mBIGCustomInterfaceAddressArray[intCounter].MelvetoProperty == "ThermostatPID_SetpointShift")
                                {
                                    // Dispatcher keys join the instance GUID and the address with
                                    // an underscore. The two delegates go to the
                                    // RoomDetailsGeneralStatus dispatcher, while the instance
                                    // itself goes to RoomDetails.
                                    Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus.Add((mBIGCustomInterfaceAddressArray[intCounter].InstanceGUID + "_" + mBIGCustomInterfaceAddressArray[intCounter].Address), dRefreshSepoint);
                                }
                                else if (WCSAddressManager.AddressIsThermostatFanOutputSpeed(mBIGCustomInterfaceAddressArray[intCounter].MelvetoProperty, ThermostatAB.A))
                                {
                                    // AddressIsThermostatFanOutputSpeed is called with
                                    // ThermostatAB.A so that it matches this loader's property
                                    // names. The B loader passes ThermostatAB.B.
                                    Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus.Add((mBIGCustomInterfaceAddressArray[intCounter].InstanceGUID + "_" + mBIGCustomInterfaceAddressArray[intCounter].Address), dRefreshFanSpeed);
                                }
                                else
                                {
                                    // Every other subscribed feedback, such as temperature, mode
                                    // state, season, mid-season and the two auto/manual states,
                                    // registers the instance itself rather than a delegate.
                                    Globals.DataChangeEventsDispatcherRoomDetails.Add((mBIGCustomInterfaceAddressArray[intCounter].InstanceGUID + "_" + mBIGCustomInterfaceAddressArray[intCounter].Address), this);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Follows the same procedure as the A loader over the ThermostatPID_B_ names. The list has
        /// no setpoint-set entry, so mSetpointSet stays null for a B thermostat, and the off-speed
        /// feedback is named ThermostatPID_B_FanOutputForceSpeedOff. The comfort setpoints are
        /// spelled Comfort here and Confort in the A set.
        /// </summary>
        private void LoadThermostat_B_KNXAddresses(ref RefreshDelegate dRefreshSepoint, ref RefreshDelegate dRefreshFanSpeed)
        {
            List<string> PropertyIdentificationList;
            List<BIGCustomInterfaceAddress> mBIGCustomInterfaceAddressArray = default;

            try
            {
                PropertyIdentificationList = new List<string>() { "ThermostatPID_B_ActualTemperature", "ThermostatPID_B_ActualSetpoint", "ThermostatPID_B_ThermostatMode", "ThermostatPID_B_ThermostatModeState","ThermostatPID_B_TemperatureAutomaticManual", "ThermostatPID_B_FancoilAutomaticManual",
                                                                          "ThermostatPID_B_SummerWinterState","ThermostatPID_B_MidSeason_State",
                                                                          "ThermostatPID_B_FanInputForceSpeedAuto",
                                                                          "ThermostatPID_B_SetpointComfortSummer", "ThermostatPID_B_SetpointComfortWinter", "ThermostatPID_B_SetpointStandbySummer", "ThermostatPID_B_SetpointStandbyWinter",
                                                                          "ThermostatPID_B_SetpointEconomySummer", "ThermostatPID_B_SetpointEconomyWinter", "ThermostatPID_B_SetpointProtectSummer", "ThermostatPID_B_SetpointProtectWinter",
                                                                          "ThermostatPID_B_FanInputForceMaxProportionalSpeed", "ThermostatPID_B_FanInputForceSpeedOff", "ThermostatPID_B_FanInputForceSpeed1", "ThermostatPID_B_FanInputForceSpeed2", "ThermostatPID_B_FanInputForceSpeed3",
                                                                          "ThermostatPID_B_FanOutputProportionalSpeed", "ThermostatPID_B_FanOutputForceSpeedOff", "ThermostatPID_B_FanOutputSpeed1", "ThermostatPID_B_FanOutputSpeed2","ThermostatPID_B_FanOutputSpeed3",
                                                                          "ThermostatPID_B_SetpointShift"};

                for (int i = 0; i < PropertyIdentificationList.Count; i++)
                {
                    if (Globals.BigQuery.GetWCSAddressesByPropertyIdentification(PropertyIdentificationList[i], ThermostatDevice.ID, -1, out mBIGCustomInterfaceAddressArray))
                    {
                        for (int intCounter = 0; intCounter < mBIGCustomInterfaceAddressArray.Count; intCounter++)
                        {
                            bool loadFlag = false;

                            switch (mBIGCustomInterfaceAddressArray[intCounter].MelvetoProperty)
                            {
                                case "ThermostatPID_B_ActualTemperature":
                                    mCurrentTemperature = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_B_ActualSetpoint":
                                    mCurrentSetPoint = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_B_ThermostatMode":
                                    mThermostatMode = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_ThermostatModeState":
                                    mThermostatModeState = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_B_SummerWinterState":
                                    mSummerWinterState = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_B_TemperatureAutomaticManual":
                                    mAutomaticManualTemperatureState = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_B_FancoilAutomaticManual":
                                    mAutomaticManualFancoilState = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_B_MidSeason_State":
                                    mMidSeasonState = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_B_MidSeason":
                                    mMidSeason = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_FanInputForceSpeedAuto":
                                    mAutomaticManualFancoil = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_SetpointComfortSummer":
                                    mSetpointComfortSummer = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_SetpointComfortWinter":
                                    mSetpointComfortWinter = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_SetpointStandbySummer":
                                    mSetpointStandbySummer = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_SetpointStandbyWinter":
                                    mSetpointStandbyWinter = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_SetpointProtectSummer":
                                    mSetpointProtectionSummer = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_SetpointProtectWinter":
                                    mSetpointProtectionWinter = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_SetpointEconomySummer":
                                    mSetpointEconomySummer = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_SetpointEconomyWinter":
                                    mSetpointEconomyWinter = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_FanInputForceMaxProportionalSpeed": //*proportional 
                                    mFanInputForceMaxProportionalSpeed = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_FanInputForceSpeed1":
                                    mFanInputForceSpeed1 = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_FanInputForceSpeed2":
                                    mFanInputForceSpeed2 = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_FanInputForceSpeed3":
                                    mFanInputForceSpeed3 = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_FanInputForceSpeedOff":
                                    mFanInputForceSpeedOff = mBIGCustomInterfaceAddressArray[intCounter];
                                    break;
                                case "ThermostatPID_B_FanOutputProportionalSpeed": //*proportional
                                    mFanOutputProportionalSpeed = mBIGCustomInterfaceAddressArray[intCounter];
                                    if (mWidgetOriginal == false)
                                    {
                                        // Same rule as in the A loader: true for every non-ByMe
                                        // device and for ByMe configured as proportional, false
                                        // for ByMe configured as three-speed.
                                        _mThermostatStateBoxSemplified.FanProportional = (_mThermostatDevice.IDMelvetoDevice != Globals.IDMelvetoByMeThermostat) || (_mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat && _mThermostatDevice.Proportional3Speed == ThermostatProportional3Speed.Proportional);
                                    }
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_B_FanOutputSpeed1": //*proportional
                                    mFanOutputSpeed1 = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_B_FanOutputSpeed2": //*proportional
                                    mFanOutputSpeed2 = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_B_FanOutputSpeed3": //*proportional
                                    mFanOutputSpeed3 = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_B_FanOutputForceSpeedOff":
                                    mFanOutputSpeedOff = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                case "ThermostatPID_B_SetpointShift":
                                    mShiftSetpoint = mBIGCustomInterfaceAddressArray[intCounter];
                                    loadFlag = true;
                                    break;
                                default:
                                    break;
                            }

                            if (loadFlag)
                            {
                                // Setpoint and shift changes share the setpoint delegate, as in
                                // the A loader. The B names are compared here because
                                // MelvetoProperty carries the B prefix.
                                if (mBIGCustomInterfaceAddressArray[intCounter].MelvetoProperty == "ThermostatPID_B_ActualSetpoint" || mBIGCustomInterfaceAddressArray[intCounter].MelvetoProperty == "ThermostatPID_B_SetpointShift")
                                {
                                    Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus.Add((mBIGCustomInterfaceAddressArray[intCounter].InstanceGUID + "_" + mBIGCustomInterfaceAddressArray[intCounter].Address), dRefreshSepoint);
                                }
                                else if (WCSAddressManager.AddressIsThermostatFanOutputSpeed(mBIGCustomInterfaceAddressArray[intCounter].MelvetoProperty, ThermostatAB.B))
                                {
                                    Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus.Add((mBIGCustomInterfaceAddressArray[intCounter].InstanceGUID + "_" + mBIGCustomInterfaceAddressArray[intCounter].Address), dRefreshFanSpeed);
                                }
                                else
                                {
                                    Globals.DataChangeEventsDispatcherRoomDetails.Add((mBIGCustomInterfaceAddressArray[intCounter].InstanceGUID + "_" + mBIGCustomInterfaceAddressArray[intCounter].Address), this);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Queues one device read for each feedback address whose cached value is empty and leaves
        /// addresses that already hold a value alone. The shift, the mode command and all
        /// write-only targets are not read here. The ReplyTo out value is discarded, so results are
        /// not handled in this method.
        /// </summary>
        private void ReadInitialState()
        {
            try
            {
                // Only addresses with an empty cached value are read from the device. Each read is
                // staggered by 10 more than the previous one, so with three empty addresses the
                // delays are 0, 10 and 20.
                Time = 0;

                // A missing address yields null through "?.", not "", so it is skipped rather than
                // read.
                if (mCurrentTemperature?.LastValue == "")
                {
                    Globals.BIGSrv3.Read(mCurrentTemperature.InstanceGUID, mCurrentTemperature.Address, Time, BIGServer3.ReadFrom.rfDevice, out long ReplyTo);
                    Time = Time + 10;
                }
                if (mCurrentSetPoint?.LastValue == "")
                {
                    Globals.BIGSrv3.Read(mCurrentSetPoint.InstanceGUID, mCurrentSetPoint.Address, Time, BIGServer3.ReadFrom.rfDevice, out long ReplyTo);
                    Time = Time + 10;
                }
                if (mThermostatModeState?.LastValue == "")
                {
                    Globals.BIGSrv3.Read(mThermostatModeState.InstanceGUID, mThermostatModeState.Address, Time, BIGServer3.ReadFrom.rfDevice, out long ReplyTo);
                    Time = Time + 10;
                }
                if (mAutomaticManualTemperatureState?.LastValue == "")
                {
                    Globals.BIGSrv3.Read(mAutomaticManualTemperatureState.InstanceGUID, mAutomaticManualTemperatureState.Address, Time, BIGServer3.ReadFrom.rfDevice, out long ReplyTo);
                    Time = Time + 10;
                }
                if (mAutomaticManualFancoilState?.LastValue == "")
                {
                    Globals.BIGSrv3.Read(mAutomaticManualFancoilState.InstanceGUID, mAutomaticManualFancoilState.Address, Time, BIGServer3.ReadFrom.rfDevice, out long ReplyTo);
                    Time = Time + 10;
                }

                if (mSummerWinterState?.LastValue == "")
                {
                    Globals.BIGSrv3.Read(mSummerWinterState.InstanceGUID, mSummerWinterState.Address, Time, BIGServer3.ReadFrom.rfDevice, out long ReplyTo);
                    Time = Time + 10;
                }

                if (mMidSeasonState?.LastValue == "")
                {
                    Globals.BIGSrv3.Read(mMidSeasonState.InstanceGUID, mMidSeasonState.Address, Time, BIGServer3.ReadFrom.rfDevice, out long ReplyTo);
                    Time = Time + 10;
                }

                if (mFanOutputProportionalSpeed?.LastValue == "")
                {
                    Globals.BIGSrv3.Read(mFanOutputProportionalSpeed.InstanceGUID, mFanOutputProportionalSpeed.Address, Time, BIGServer3.ReadFrom.rfDevice, out long ReplyTo);
                    Time = Time + 10;
                }
                if (mFanOutputSpeedOff?.LastValue == "")
                {
                    Globals.BIGSrv3.Read(mFanOutputSpeedOff.InstanceGUID, mFanOutputSpeedOff.Address, Time, BIGServer3.ReadFrom.rfDevice, out long ReplyTo);
                    Time = Time + 10;
                }
                if (mFanOutputSpeed1?.LastValue == "")
                {
                    Globals.BIGSrv3.Read(mFanOutputSpeed1.InstanceGUID, mFanOutputSpeed1.Address, Time, BIGServer3.ReadFrom.rfDevice, out long ReplyTo);
                    Time = Time + 10;
                }
                if (mFanOutputSpeed2?.LastValue == "")
                {
                    Globals.BIGSrv3.Read(mFanOutputSpeed2.InstanceGUID, mFanOutputSpeed2.Address, Time, BIGServer3.ReadFrom.rfDevice, out long ReplyTo);
                    Time = Time + 10;
                }
                if (mFanOutputSpeed3?.LastValue == "")
                {
                    Globals.BIGSrv3.Read(mFanOutputSpeed3.InstanceGUID, mFanOutputSpeed3.Address, Time, BIGServer3.ReadFrom.rfDevice, out long ReplyTo);
                    // After the last block, Time equals 10 times the number of reads queued. With
                    // all twelve addresses present and empty, the final read goes out with delay
                    // 110 and Time ends at 120.
                    Time = Time + 10;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #region setpoint timer

        /// <summary>
        /// Latest setpoint, in Celsius, waiting for the debounce timer; -1 until the first edit. It
        /// is not cleared after the write, because each new edit overwrites it before the timer can
        /// fire again.
        /// </summary>
        private double _pendingSetPoint = -1;
        /// <summary>
        /// Created on the first edit and reused for every later one.
        /// </summary>
        private System.Timers.Timer _setpointEditTimer = null;
        /// <summary>
        /// Milliseconds of quiet after the last edit before the setpoint write goes out.
        /// </summary>
        private int _setpointEditTimerInterval = 250;

        /// <summary>
        /// Reached only from ChangeSetpoint, which only the simplified control's SetpointChanged
        /// event drives. So _mThermostatStateBoxSemplified is not null when it becomes the
        /// SynchronizingObject.
        /// </summary>
        private void StartSetpointEditTimer(double NewSetpoint)
        {
            try
            {
                // Stored before the restart, so the value the timer eventually writes is always
                // the most recent one.
                _pendingSetPoint = NewSetpoint;

                if (this._setpointEditTimer == null)
                {
                    this._setpointEditTimer = new System.Timers.Timer();
                    this._setpointEditTimer.Elapsed += new ElapsedEventHandler(SetpointEditTimerElapsed);
                    this._setpointEditTimer.SynchronizingObject = _mThermostatStateBoxSemplified;
                    // With AutoReset off, each Start gives exactly one Elapsed, so one write per
                    // burst of changes.
                    this._setpointEditTimer.AutoReset = false;
                }
                // This is a debounce. Every call restarts the 250 ms countdown, so a fast run of
                // changes writes only the last _pendingSetPoint.
                this._setpointEditTimer.Stop();
                this._setpointEditTimer.Interval = this._setpointEditTimerInterval;
                this._setpointEditTimer.Start();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// SynchronizingObject makes System.Timers.Timer raise Elapsed on the UI thread of the
        /// simplified control. The label updates below also go through _thermostatSBLock.
        /// </summary>
        private void SetpointEditTimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // WriteSetpoint receives the Celsius value, updates the label itself, then chooses
                // the target address.
                WriteSetpoint(_pendingSetPoint);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion

        /// <summary>
        /// Converts the value to Celsius and skips it if the rounded label would not change.
        /// Otherwise it caches the value in mCurrentSetPoint and restarts the debounce timer. The
        /// actual write happens later in SetpointEditTimerElapsed.
        /// </summary>
        private void ChangeSetpoint(double NewSetpoint)
        {
            try
            {
                if (_unit == Globals.FahrenheitUnit)
                {
                    // Setpoints are kept and written in Celsius, so a Fahrenheit value from the
                    // slider is converted first.
                    NewSetpoint = BIG.Static.BIG.GetCelsiusTemperature(NewSetpoint);
                }

                string NewSetpoint_String = null;
                //per la precisione della modifica del setpoint viene utilizzata una stringa per provare a non perdere informazioni del numero. i tipi double, decimal float perdono cifre non so perchè, quindi utilizzare una stringa.
                bool Process = true;
                // With no setpoint feedback address, no label comparison is made and every call
                // restarts the timer.
                if (!mWidgetOriginal && mCurrentSetPoint != null)
                {
                    // The comparison is on the formatted label, not the number. For example, 21.04
                    // and 21.0 both render as "21.0°C", so a drag that does not change the shown
                    // value writes nothing.
                    if (_mThermostatStateBoxSemplified.CurrentSetpointLabel.Equals(GetCurrentSetpointLabelValue(NewSetpoint)))
                    {
                        Process = false;
                    }
                    else
                    {
                        // The new value is stored straight into LastValue so the widget shows the
                        // requested setpoint while the write is still pending. A later bus value
                        // overwrites it.
                        NewSetpoint_String = NewSetpoint.ToString("##.0", BIG.Static.BIG.BIGCultureInfo());
                        // The cached text uses "##.0" with the BIG culture, the same form in which
                        // WriteSetpoint later sends the value.
                        mCurrentSetPoint.LastValue = NewSetpoint_String;
                    }
                }

                if (Process)
                {
                    StartSetpointEditTimer(NewSetpoint);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Has two callers. WriteSetpoint passes IsWrite true for a pending request, and
        /// RefreshSepoint passes false for bus feedback. NewSetpoint is in Celsius in both cases,
        /// and GetCurrentSetpointLabelValue converts it for display.
        /// </summary>
        private void UpdateSetPointLabel(double NewSetpoint, bool IsWrite = true)
        {
            try
            {
                lock (_thermostatSBLock)
                {
                    if (!mWidgetOriginal)
                    {
                        if (IsWrite == true)
                        {
                            // Red while a written setpoint is waiting for confirmation.
                            // CurrentSetpoint is updated only when the bus reports the value, with
                            // IsWrite false.
                            _mThermostatStateBoxSemplified.ForeSetpointColorLabel = Color.Red;
                        }
                        else
                        {
                            _mThermostatStateBoxSemplified.ForeSetpointColorLabel = Color.MidnightBlue;
                            _mThermostatStateBoxSemplified.CurrentSetpoint = GetCurrentSetpointLabelValue(NewSetpoint);
                        }

                        // Set on both simplified paths, so the visible label always shows the
                        // latest value, whether requested or confirmed, while CurrentSetpoint
                        // keeps only the confirmed one.
                        _mThermostatStateBoxSemplified.CurrentSetpointLabel = GetCurrentSetpointLabelValue(NewSetpoint);
                    }
                    else if (IsWrite == false)
                    {
                        // The full layout shows the setpoint only from bus feedback, without the
                        // unit.
                        _mThermostatStateBox.BottomLeftLabel = GetCurrentSetpointLabelValue(NewSetpoint, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Formats a Celsius value for display in _unit. "##.0" keeps one decimal and drops a zero
        /// integer part, so 20.96 gives "21.0" and 0.5 gives ".5". The decimal separator follows
        /// the current culture, and ChangeSetpoint compares two labels that were both produced
        /// here. Returns null if formatting throws.
        /// </summary>
        private string GetCurrentSetpointLabelValue(double SetPointCelsius, bool IncludeUnit = true)
        {
            string CurrentSetpointValueString = null;
            try
            {
                if (_unit == Globals.CelsiusUnit)
                {
                    CurrentSetpointValueString = SetPointCelsius.ToString("##.0");
                    if (IncludeUnit)
                    {
                        CurrentSetpointValueString += "°C";
                    }
                }
                else
                {
                    // GetFahrenheitTemperature is applied only here, at display time. The stored
                    // and written setpoint stays in Celsius.
                    CurrentSetpointValueString = BIG.Static.BIG.GetFahrenheitTemperature(SetPointCelsius).ToString("##.0");
                    if (IncludeUnit)
                    {
                        CurrentSetpointValueString += "°F";
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return CurrentSetpointValueString;
        }

        /// <summary>
        /// Sends one setpoint in Celsius. The label turns red first, then the target is chosen: the
        /// setpoint-set address for ByMe, otherwise a per-mode address from the mode state and
        /// season. When a target is found, the shift is reset and the value is written.
        /// </summary>
        private void WriteSetpoint(double NewSetpoint)
        {
            bool CanCreateMessage = false;
            try
            {
                BIGCustomInterfaceAddress AddressToWrite = null;
                string AddressValue = NewSetpoint.ToString("##.0", BIG.Static.BIG.BIGCultureInfo());

                // Runs before the target is chosen, so the red pending label appears even when the
                // checks below end without a write.
                UpdateSetPointLabel(NewSetpoint);

                // ByMe takes a single setpoint address regardless of mode and season.
                if (_mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)
                {
                    // ByMe ignores mode and season. With no setpoint-set address, as with the B
                    // address set, nothing is sent.
                    if (mSetpointSet != null)
                    {
                        AddressToWrite = mSetpointSet;
                        CanCreateMessage = true;
                    }
                }
                else if (mSummerWinterState != null)
                {
                    // Without a known mode there is no way to pick the per-mode setpoint, so
                    // nothing is written.
                    if (!String.IsNullOrEmpty(mThermostatModeState?.LastValue))
                    {
                        // The cached mode state has to be numeric. A non-numeric value throws
                        // here, the exception is logged, and no write is made.
                        ThermostatMode CurrentThermostatMode = (ThermostatMode)Convert.ToInt32(mThermostatModeState.LastValue);
                        // Season "0" selects the summer setpoints and any other value the winter
                        // ones. Modes other than the four listed leave nothing to write.
                        if (mSummerWinterState.LastValue == "0")
                        {
                            switch (CurrentThermostatMode)
                            {
                                case ThermostatMode.Comfort:
                                    AddressToWrite = mSetpointComfortSummer;
                                    CanCreateMessage = true;
                                    break;
                                case ThermostatMode.Standby:
                                    AddressToWrite = mSetpointStandbySummer;
                                    CanCreateMessage = true;
                                    break;
                                case ThermostatMode.Economy:
                                    AddressToWrite = mSetpointEconomySummer;
                                    CanCreateMessage = true;
                                    break;
                                case ThermostatMode.Protection:
                                    AddressToWrite = mSetpointProtectionSummer;
                                    CanCreateMessage = true;
                                    break;
                            }
                        }
                        else
                        {
                            switch (CurrentThermostatMode)
                            {
                                case ThermostatMode.Comfort:
                                    AddressToWrite = mSetpointComfortWinter;
                                    CanCreateMessage = true;
                                    break;
                                case ThermostatMode.Standby:
                                    AddressToWrite = mSetpointStandbyWinter;
                                    CanCreateMessage = true;
                                    break;
                                case ThermostatMode.Economy:
                                    AddressToWrite = mSetpointEconomyWinter;
                                    CanCreateMessage = true;
                                    break;
                                case ThermostatMode.Protection:
                                    AddressToWrite = mSetpointProtectionWinter;
                                    CanCreateMessage = true;
                                    break;
                            }
                        }
                    }
                }

                if (CanCreateMessage)
                {
                    // The shift is written with delay 0 and the setpoint with 500. This queues the
                    // shift reset ahead of the new absolute setpoint, so any shift the device
                    // still holds does not offset the value just written.
                    Globals.WriteAddressValue(mShiftSetpoint, "0", 0);
                    // AddressValue is always in Celsius with one decimal and the BIG culture
                    // separator. ChangeSetpoint converts Fahrenheit input before it reaches here.
                    Globals.WriteAddressValue(AddressToWrite, AddressValue, 500);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #region Fan timer

        private System.Timers.Timer _fanspeedEditTimer = null;
        private int _fanspeedEditTimerInterval = 250;
        /// <summary>
        /// Latest fan speed waiting for the debounce timer; -1 until the first edit. It is in the
        /// slider's scale, either a percentage or a position from 0 to 3.
        /// </summary>
        private int _pendingFanSpeed = -1;

        /// <summary>
        /// Same lazy creation and restart as StartSetpointEditTimer, with Elapsed raised on the
        /// simplified control's thread.
        /// </summary>
        private void StartFanSpeedEditTimer(int FanSpeed)
        {
            try
            {
                _pendingFanSpeed = FanSpeed;

                if (this._fanspeedEditTimer == null)
                {
                    this._fanspeedEditTimer = new System.Timers.Timer();
                    this._fanspeedEditTimer.Elapsed += new ElapsedEventHandler(FanSpeedEditTimerElapsed);
                    this._fanspeedEditTimer.SynchronizingObject = _mThermostatStateBoxSemplified;
                    this._fanspeedEditTimer.AutoReset = false;
                }
                // Same debounce as the setpoint timer. Only the last fan speed within 250 ms
                // reaches WriteFanSpeed.
                this._fanspeedEditTimer.Stop();
                this._fanspeedEditTimer.Interval = this._fanspeedEditTimerInterval;
                this._fanspeedEditTimer.Start();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void FanSpeedEditTimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Hands the latest slider value to WriteFanSpeed, which chooses between the
                // proportional and three-speed paths.
                WriteFanSpeed(_pendingFanSpeed);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion

        /// <summary>
        /// Every fan edit goes through the debounce timer. Unlike ChangeSetpoint, no local
        /// comparison filters out unchanged values.
        /// </summary>
        private void ChangeFanSpeed(int FanSpeed)
        {
            try
            {
                StartFanSpeedEditTimer(FanSpeed);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Last fan speed that RefreshFanSpeed decoded from feedback, or -1 when unknown.
        /// UpdateFanSpeedLabel compares a requested speed with it to choose red or blue.
        /// </summary>
        private int _currentFanSpeed = -1;

        /// <summary>
        /// Updates only the simplified control. FanBoxVisible false hides the fan box and skips the
        /// rest. WriteFanSpeed passes IsWrite true and RefreshFanSpeed passes false.
        /// </summary>
        private void UpdateFanSpeedLabel(int FanSpeed, bool IsWrite = true, bool FanBoxVisible = true)
        {
            try
            {
                // The full layout has no fan display, so in that layout this method changes
                // nothing.
                if (!mWidgetOriginal)
                {
                    lock (_thermostatSBLock)
                    {
                        _mThermostatStateBoxSemplified.ShowFanBox(FanBoxVisible);
                        if (FanBoxVisible)
                        {
                            if (IsWrite == true)
                            {
                                // Red marks a requested speed that differs from the last feedback.
                                // Blue marks one that matches it or comes from the bus.
                                if (_currentFanSpeed != FanSpeed)
                                {
                                    _mThermostatStateBoxSemplified.ForeFanSpeedColorLabel = Color.Red;
                                }
                                else
                                {
                                    _mThermostatStateBoxSemplified.ForeFanSpeedColorLabel = Color.MidnightBlue;
                                }
                            }
                            else
                            {
                                _mThermostatStateBoxSemplified.ForeFanSpeedColorLabel = Color.MidnightBlue;
                            }

                            //Caso speciale per i termostati ByMe > imposto una soglia a zero se l'altro termo ha velocità automatica
                            if (IsWrite == false && _mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)
                            {
                                _mThermostatStateBoxSemplified.ByMe_FanMinimunValue(FanSpeed);
                            }

                            // Set in both cases, so a requested speed stays on screen until
                            // feedback replaces it.
                            _mThermostatStateBoxSemplified.CurrentFanSpeed = FanSpeed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Chooses a path by wiring: the percentage path when a proportional force input exists,
        /// otherwise the discrete inputs. The helper returns the target and the value. Only when it
        /// succeeds is the label updated, the manual switch written when required, and the speed
        /// sent.
        /// </summary>
        private void WriteFanSpeed(int FanSpeed)
        {
            try
            {
                bool CanCreateMessage = false;
                BIGCustomInterfaceAddress AddressToWrite = null;
                string AddressValue = null;
                bool NeedToSetManual = false; //per evitare di attivare la misura manuale nei controlli IsWrite = true
                if (mFanInputForceMaxProportionalSpeed != null)
                {
                    // A configured proportional force address selects the percentage path.
                    // Otherwise the discrete speed inputs are used.
                    CanCreateMessage = FanSpeed_GetProportionalWriteMessage(FanSpeed, out AddressToWrite, out AddressValue, out NeedToSetManual);
                }
                else
                {
                    CanCreateMessage = FanSpeed_Get3SpeedWriteMessage(FanSpeed, out AddressToWrite, out AddressValue);
                }

                if (CanCreateMessage)
                {
                    UpdateFanSpeedLabel(FanSpeed, true);
                    if (NeedToSetManual)
                    {
                        if (mAutomaticManualFancoil != null)
                        {
                            // Called before the speed write, so the manual switch is requested
                            // first.
                            Globals.WriteAddressValue(mAutomaticManualFancoil, "1", 0);
                        }
                        else
                        {
                            // Without the auto/manual address, the speed is still written and only
                            // a warning is logged.
                            Globals.BigLogger?.LogWarning("Missing address ThermostatPID_FanInputForceSpeedAuto", GetType().Name, "ThermostatStateBox_TrackFanMouseUp");
                        }
                    }

                    Globals.WriteAddressValue(AddressToWrite, AddressValue, 0);
                }

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Clamps a three-speed position to 0–3 and maps it to a percentage. For example, 5 is
        /// clamped to 3 and gives 100, -2 gives 0, and 2 gives 66. RefreshFanSpeed maps 0, 33, 66
        /// or 67 and 100 back to positions for ByMe three-speed devices.
        /// </summary>
        private int FanSpeed_3SpeedToProportional(int ThreeSpeedFanSpeed)
        {
            int ProportionalFanSpeed = 0;
            try
            {
                //THERMOSTAT FAN FORCE SPEED
                //0: OFF 
                //1: speed 1 
                //2: speed 2 
                //3: speed 3
                if (ThreeSpeedFanSpeed < 0)
                {
                    ThreeSpeedFanSpeed = 0;
                }
                else if (ThreeSpeedFanSpeed > 3)
                {
                    ThreeSpeedFanSpeed = 3;
                }

                switch (ThreeSpeedFanSpeed)
                {
                    case 0:
                        ProportionalFanSpeed = 0;
                        break;
                    case 1:
                        ProportionalFanSpeed = 33;
                        break;
                    case 2:
                        ProportionalFanSpeed = 66;
                        break;
                    case 3:
                        ProportionalFanSpeed = 100;
                        break;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            return ProportionalFanSpeed;
        }

        /// <summary>
        /// Returns true unless an exception is thrown, and the target is always the proportional
        /// force input, which WriteFanSpeed has already checked for null. NeedToSetManual is true
        /// for every ByMe device, proportional or three-speed.
        /// </summary>
        private bool FanSpeed_GetProportionalWriteMessage(int FanSpeed, out BIGCustomInterfaceAddress AddressToWrite, out string FanSpeedStringValue, out bool NeedToSetManual)
        {
            bool CanCreateMessage = false;
            int CurrentFanSpeed = FanSpeed;
            NeedToSetManual = false;
            AddressToWrite = null;
            FanSpeedStringValue = null;
            try
            {
                // "##.0" drops the integer digits for zero, so 0 formats as ".0" and 45 as "45.0".
                FanSpeedStringValue = FanSpeed.ToString("##.0", BIG.Static.BIG.BIGCultureInfo());
                if (_mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)
                {
                    // On ByMe a forced speed only takes effect after the fan is switched to
                    // manual, so WriteFanSpeed first writes "1" to the auto/manual address.
                    NeedToSetManual = true;
                }

                if (mFanOutputProportionalSpeed != null)
                {
                    // The proportional feedback holds the unconverted slider value until the bus
                    // reports the real one.
                    mFanOutputProportionalSpeed.LastValue = FanSpeedStringValue;
                }

                if (_mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat && _mThermostatDevice.Proportional3Speed == ThermostatProportional3Speed.Speed3)
                {
                    // ByMe in three-speed mode receives the slider position 0–3 as a percentage.
                    // For example, 2 becomes 66, sent as "66.0".
                    CurrentFanSpeed = FanSpeed_3SpeedToProportional(FanSpeed);
                    FanSpeedStringValue = CurrentFanSpeed.ToString("##.0", BIG.Static.BIG.BIGCultureInfo());
                }

                AddressToWrite = mFanInputForceMaxProportionalSpeed;
                CanCreateMessage = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return CanCreateMessage;
        }

        /// <summary>
        /// Maps a position from 0 to 3 onto the discrete force inputs, and each case needs its own
        /// input address. Position 0 falls back to the Speed1 input with value "0" when there is no
        /// Off input. Any other position, such as 4 or -1, matches no case and returns false.
        /// </summary>
        private bool FanSpeed_Get3SpeedWriteMessage(int FanSpeed, out BIGCustomInterfaceAddress AddressToWrite, out string AddressValue)
        {
            bool CanCreateMessage = false;
            // The percentage is computed up front because every branch below mirrors it into the
            // proportional feedback when that address exists.
            int CurrentFanSpeed = FanSpeed_3SpeedToProportional(FanSpeed);
            AddressToWrite = null;
            AddressValue = null;
            try
            {
                // A speed with no matching force-input address returns false, and nothing is
                // written or relabelled.
                switch (FanSpeed)
                {
                    case 0: //OFF
                        // Each branch zeroes the other speed feedbacks locally and marks the
                        // chosen one. This keeps RefreshFanSpeed consistent with the request
                        // before the bus answers.
                        if (mFanInputForceSpeedOff != null)
                        {
                            if (mFanOutputSpeed1 != null)
                            {
                                mFanOutputSpeed1.LastValue = "0";
                            }
                            if (mFanOutputSpeed2 != null)
                            {
                                mFanOutputSpeed2.LastValue = "0";
                            }
                            if (mFanOutputSpeed3 != null)
                            {
                                mFanOutputSpeed3.LastValue = "0";
                            }
                            if (mFanOutputProportionalSpeed != null)
                            {
                                // CurrentFanSpeed.ToString() has no decimal part: "0" here, or
                                // "66" for position 2. These are the strings RefreshFanSpeed
                                // matches for ByMe three-speed devices.
                                mFanOutputProportionalSpeed.LastValue = CurrentFanSpeed.ToString();
                            }
                            //ByMe Kiend > dev diventare tri velocità 
                            else if (mFanOutputSpeedOff != null)
                            {
                                // The Off feedback is marked only when there is no proportional
                                // feedback. When there is one, the percentage alone carries the
                                // state.
                                mFanOutputSpeedOff.LastValue = "1";
                            }

                            AddressToWrite = mFanInputForceSpeedOff;
                            AddressValue = "1";
                            CanCreateMessage = true;
                        }
                        else if (mFanInputForceSpeed1 != null) //Montante Falcon & ByMe Classe 300
                        {
                            if (mFanOutputSpeed1 != null)
                            {
                                mFanOutputSpeed1.LastValue = "0";
                            }
                            if (mFanOutputSpeed2 != null)
                            {
                                mFanOutputSpeed2.LastValue = "0";
                            }
                            if (mFanOutputSpeed3 != null)
                            {
                                mFanOutputSpeed3.LastValue = "0";
                            }
                            if (mFanOutputProportionalSpeed != null)
                            {
                                mFanOutputProportionalSpeed.LastValue = CurrentFanSpeed.ToString();
                            }
                            //ByMe Kiend > dev diventare tri velocità 
                            else if (mFanOutputSpeedOff != null)
                            {
                                mFanOutputSpeedOff.LastValue = "1";
                            }
                            AddressToWrite = mFanInputForceSpeed1;
                            // Fallback for devices with no Off input: speed 0 is sent as "0" to
                            // the Speed1 input, and the feedbacks are cleared exactly as in the
                            // branch above.
                            AddressValue = "0";
                            CanCreateMessage = true;
                        }
                        break;
                    case 1: //Speed 1
                        if (mFanInputForceSpeed1 != null)
                        {
                            if (mFanOutputSpeedOff != null)
                            {
                                mFanOutputSpeedOff.LastValue = "0";
                            }
                            if (mFanOutputSpeed2 != null)
                            {
                                mFanOutputSpeed2.LastValue = "0";
                            }
                            if (mFanOutputSpeed3 != null)
                            {
                                mFanOutputSpeed3.LastValue = "0";
                            }
                            if (mFanOutputProportionalSpeed != null)
                            {
                                mFanOutputProportionalSpeed.LastValue = CurrentFanSpeed.ToString();
                            }
                            else if (mFanOutputSpeed1 != null)
                            {
                                // Marked only when there is no proportional feedback, as in the
                                // other cases.
                                mFanOutputSpeed1.LastValue = "1";
                            }
                            AddressToWrite = mFanInputForceSpeed1;
                            AddressValue = "1";
                            CanCreateMessage = true;
                        }
                        break;
                    case 2: //Speed 2
                        if (mFanInputForceSpeed2 != null)
                        {
                            if (mFanOutputSpeedOff != null)
                            {
                                mFanOutputSpeedOff.LastValue = "0";
                            }
                            if (mFanOutputSpeed1 != null)
                            {
                                mFanOutputSpeed1.LastValue = "0";
                            }
                            if (mFanOutputSpeed3 != null)
                            {
                                mFanOutputSpeed3.LastValue = "0";
                            }
                            if (mFanOutputProportionalSpeed != null)
                            {
                                mFanOutputProportionalSpeed.LastValue = CurrentFanSpeed.ToString();
                            }
                            else if (mFanOutputSpeed2 != null)
                            {
                                mFanOutputSpeed2.LastValue = "1";
                            }
                            AddressToWrite = mFanInputForceSpeed2;
                            AddressValue = "1";
                            CanCreateMessage = true;
                        }
                        break;
                    case 3: //Speed 3
                        if (mFanInputForceSpeed3 != null)
                        {
                            if (mFanOutputSpeedOff != null)
                            {
                                mFanOutputSpeedOff.LastValue = "0";
                            }
                            if (mFanOutputSpeed1 != null)
                            {
                                mFanOutputSpeed1.LastValue = "0";
                            }
                            if (mFanOutputSpeed2 != null)
                            {
                                mFanOutputSpeed2.LastValue = "0";
                            }
                            if (mFanOutputProportionalSpeed != null)
                            {
                                mFanOutputProportionalSpeed.LastValue = CurrentFanSpeed.ToString();
                            }
                            else if (mFanOutputSpeed3 != null)
                            {
                                mFanOutputSpeed3.LastValue = "1";
                            }
                            AddressToWrite = mFanInputForceSpeed3;
                            AddressValue = "1";
                            CanCreateMessage = true;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            // A false result leaves AddressToWrite and AddressValue null and the feedback caches
            // untouched.
            return CanCreateMessage;
        }

        /// <summary>
        /// Writes one fixed value for the device type, "0" for ByMe and "1" for others, and does
        /// not read the current fancoil state. WriteFanSpeed also writes "1" to this address before
        /// forcing a ByMe proportional speed.
        /// </summary>
        private void AutomaticManualFancoil_Write()
        {
            try
            {
                if (mAutomaticManualFancoil != null)
                {
                    string AddressValue = null;
                    //Modificando il valore per il Thermostat ByMe, l'unico modo di settare il termostato a secondo del comando è di scrivere un comando a seconda del tipo termostato dato che hanno elementi di logica differenti.
                    //Termostato ByMe vuole un valore diverso
                    if (_mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)
                    {
                        // ByMe and other devices expect different values on the auto/manual fan
                        // address for the same toggle.
                        AddressValue = "0";
                    }
                    else
                    {
                        AddressValue = "1";
                    }

                    if (AddressValue != null)
                    {
                        Globals.WriteAddressValue(mAutomaticManualFancoil, AddressValue, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Places the configuration form relative to the simplified control: 6 to the right of and
        /// 106 below its Location, 7 narrower and 25 shorter. With the 380 by 420 size pinned by
        /// the Resize handler, the form becomes 373 by 395 before its own Resize is called.
        /// </summary>
        private void FrmThermostatWidgetConfiguration_Shown(object sender, EventArgs e)
        {
            (sender as Form).Location = new Point(_mThermostatStateBoxSemplified.Location.X + 6, _mThermostatStateBoxSemplified.Location.Y + 106);
            (sender as Form).Width = _mThermostatStateBoxSemplified.Width - 7;
            (sender as Form).Height = _mThermostatStateBoxSemplified.Height - 25;
            (sender as ThermostatWidgetConfiguration).Resize();
        }

        /// <summary>
        /// Opens the extended popup as a modal dialog, or an access-denied dialog for users without
        /// the ControlDevices function. ByMe devices return at once, which matches the hidden
        /// extend image in the simplified layout.
        /// </summary>
        private void GoToExtendMode()
        {
            try
            {
                //Il Thermostat ByMe non ha widget extend
                if (_mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)
                {
                    return;
                }

                // Both popups need the ControlDevices permission. Other users get the
                // access-denied dialog.
                if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ControlDevices))
                {
                    //Apro widget extended per thermostat
                    ThermostatPopup frmPopup = new ThermostatPopup(_a_b_Thermostat, (BIGEnvironmentDB)mEnviroment, ref _mThermostatDevice);
                    // ShowDialog blocks until the popup closes. After that, _mThermostatDevice
                    // holds whatever the popup assigned through its ref parameter.
                    frmPopup.ShowDialog();
                    frmPopup.Close();
                    frmPopup.Dispose();
                }
                else
                {
                    CheckInOut frmNotAllowed = new CheckInOut(CheckInOutDefaultFormType.AccessDenied, "");
                    frmNotAllowed.ShowDialog();
                    frmNotAllowed.Close();
                    frmNotAllowed.Dispose();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void GoToConfigMode(ThermostatStateBoxSemplified callingThermostat)
        {
            try
            {
                if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ControlDevices))
                {
                    ThermostatWidgetConfiguration frmSettings = new ThermostatWidgetConfiguration(_a_b_Thermostat, (BIGEnvironmentDB)mEnviroment, ref _mThermostatDevice);

                    // Attached before ShowDialog, so the placement runs when the form first
                    // appears.
                    frmSettings.Shown += FrmThermostatWidgetConfiguration_Shown;
                    frmSettings.ShowDialog(_mThermostatStateBoxSemplified);
                    frmSettings.Dispose();
                }
                else
                {
                    CheckInOut frmNotAllowed = new CheckInOut(CheckInOutDefaultFormType.AccessDenied, "");
                    frmNotAllowed.ShowDialog();
                    frmNotAllowed.Close();
                    frmNotAllowed.Dispose();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Repaints everything except the setpoint and the fan speed, which have their own refresh
        /// methods. The season, mid-season and fancoil icons exist only on the simplified control,
        /// so the full layout skips them.
        /// </summary>
        public override void Refresh()
        {
            try
            {
                RefreshCurrentTemperature();

                // Winter is assumed when the season is unknown or in the full layout, which never
                // reads the season. Protection mode then shows the antifreeze icon.
                bool IsWinter = true; //default
                if (!mWidgetOriginal)
                {
                    IsWinter = RefreshSummerWinter();
                    RefreshMidSeason();
                    RefreshAutomaticFancoilState();
                }
                // Must come after RefreshSummerWinter, because the protection icon depends on the
                // IsWinter value it returns.
                RefreshThermostatMode(IsWinter);
                RefreshAutomaticManualState();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// No setpoint known yet means the label keeps its previous text.
        /// </summary>
        private void RefreshSepoint()
        {
            if (string.IsNullOrEmpty(mCurrentSetPoint?.LastValue))
            {
                return;
            }

            // Dispatcher callbacks can arrive off the UI thread, so the call is marshalled through
            // the simplified control. In the full layout that control is null and the call runs
            // directly.
            if (_mThermostatStateBoxSemplified != null && _mThermostatStateBoxSemplified.InvokeRequired)
            {
                // Control.Invoke runs the same method on the control's thread and waits for it.
                // The re-entered call sees InvokeRequired false and takes the else branch. The
                // delegate type ThermostatSetpointChangedCallBack is reused for both refresh
                // methods.
                ThermostatSetpointChangedCallBack d = new ThermostatSetpointChangedCallBack(RefreshSepoint);
                _mThermostatStateBoxSemplified.Invoke(d, new object[] { });
            }
            else
            {
                try
                {
                    UpdateSetPointLabel((Convert.ToDouble(mCurrentSetPoint.LastValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))), false);
                }
                catch (Exception ex)
                {
                    Globals.BigLogger?.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Decodes the fan feedback into _currentFanSpeed and shows it. The proportional feedback
        /// wins when it holds a value; otherwise the discrete outputs are checked. In the full
        /// layout it only resets _currentFanSpeed.
        /// </summary>
        private void RefreshFanSpeed()
        {
            // The fan feedback comes from the simplified control only. The full layout never shows
            // a fan speed.
            if (_mThermostatStateBoxSemplified != null && _mThermostatStateBoxSemplified.InvokeRequired)
            {
                ThermostatSetpointChangedCallBack d = new ThermostatSetpointChangedCallBack(RefreshFanSpeed);
                _mThermostatStateBoxSemplified.Invoke(d, new object[] { });
            }
            else
            {
                try
                {
                    // HasFan is passed on as FanBoxVisible, so a decoded speed is always shown
                    // with the box visible.
                    bool HasFan = false;
                    // -1 means "speed unknown". If no output matches below, the fan box stays
                    // visible with no speed applied.
                    _currentFanSpeed = -1;
                    if (!mWidgetOriginal)
                    {
                        // With none of the five fan feedback addresses configured, the device is
                        // taken to have no fan and the box is hidden.
                        if (mFanOutputProportionalSpeed == null && mFanOutputSpeed1 == null && mFanOutputSpeed2 == null && mFanOutputSpeed3 == null && mFanOutputSpeedOff == null)
                        {
                            HasFan = false;
                            _mThermostatStateBoxSemplified.ShowFanBox(false);
                        }
                        else
                        {
                            HasFan = true;
                            if (!String.IsNullOrEmpty(mFanOutputProportionalSpeed?.LastValue))
                            {
                                // ByMe three-speed feedback is matched as exact strings, and both
                                // "66" and "67" map to position 2. Any other text, such as "50",
                                // leaves _currentFanSpeed at -1.
                                if (_mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat && _mThermostatDevice.Proportional3Speed == ThermostatProportional3Speed.Speed3)
                                {
                                    //Melveto thermostat feedback can be in 0, 33, 67, 100
                                    if (mFanOutputProportionalSpeed.LastValue == "0")
                                    {
                                        _currentFanSpeed = 0;
                                    }
                                    else if (mFanOutputProportionalSpeed.LastValue == "33")
                                    {
                                        _currentFanSpeed = 1;
                                    }
                                    else if (mFanOutputProportionalSpeed.LastValue == "66" || mFanOutputProportionalSpeed.LastValue == "67")
                                    {
                                        _currentFanSpeed = 2;
                                    }
                                    else if (mFanOutputProportionalSpeed.LastValue == "100")
                                    {
                                        _currentFanSpeed = 3;
                                    }
                                }
                                else
                                {
                                    // Removes a trailing ".0" so values like "45.0" parse as the
                                    // integer 45.
                                    _currentFanSpeed = Convert.ToInt32(mFanOutputProportionalSpeed.LastValue.Replace(".0", ""));
                                }
                            }
                            else
                            {
                                // Checked in the order speed 1, 2, 3, then off, and the first
                                // output reading "1" wins. A missing Off address counts as off
                                // once none of the speed outputs reads "1", for example when all
                                // three read "0".
                                if (mFanOutputSpeed1?.LastValue == "1")
                                {
                                    _currentFanSpeed = (int)ThermostatFanForceSpeedEnum.ThermostatFanForceSpeed_1;
                                }
                                else if (mFanOutputSpeed2?.LastValue == "1")
                                {
                                    _currentFanSpeed = (int)ThermostatFanForceSpeedEnum.ThermostatFanForceSpeed_2;
                                }
                                else if (mFanOutputSpeed3?.LastValue == "1")
                                {
                                    _currentFanSpeed = (int)ThermostatFanForceSpeedEnum.ThermostatFanForceSpeed_3;
                                }
                                else if (mFanOutputSpeedOff?.LastValue == "1" || mFanOutputSpeedOff == null)
                                {
                                    _currentFanSpeed = (int)ThermostatFanForceSpeedEnum.ThermostatFanForceSpeed_Off;
                                }
                            }

                            // With -1, the last shown speed stays on screen and the box is only
                            // made visible.
                            if (_currentFanSpeed != -1)
                            {
                                UpdateFanSpeedLabel(_currentFanSpeed, false, HasFan);
                            }
                            else
                            {
                                _mThermostatStateBoxSemplified.ShowFanBox(true);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Globals.BigLogger?.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Shows the cached temperature with one decimal in the current layout and unit. The full
        /// layout gets the bare number and the simplified one adds the unit symbol. An empty cache
        /// leaves the label as it was.
        /// </summary>
        private void RefreshCurrentTemperature()
        {
            if (string.IsNullOrEmpty(mCurrentTemperature?.LastValue))
            {
                return;
            }

            try
            {
                lock (_thermostatSBLock)
                {
                    if (mWidgetOriginal)
                    {
                        if (_unit == Globals.CelsiusUnit)
                        {
                            // The same separator swap as for the setpoint. Fahrenheit is only a
                            // display conversion of the Celsius bus value.
                            _mThermostatStateBox.TopLeftLabel = Convert.ToDouble(mCurrentTemperature.LastValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0");
                        }
                        else
                        {
                            // GetFahrenheitTemperature converts only the displayed text. The
                            // cached bus value stays in Celsius.
                            _mThermostatStateBox.TopLeftLabel = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(mCurrentTemperature.LastValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                        }
                    }
                    else
                    {
                        if (_unit == Globals.CelsiusUnit)
                        {
                            _mThermostatStateBoxSemplified.CurrentTemperature = (Convert.ToDouble(mCurrentTemperature.LastValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0")) + "°C";
                        }
                        else
                        {
                            _mThermostatStateBoxSemplified.CurrentTemperature = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(mCurrentTemperature.LastValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0") + "°F";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Sets the season icon and returns whether the season counts as winter, which the
        /// protection icon needs. Only Refresh calls it, and only for the simplified layout. An
        /// unknown season returns true without changing the icon.
        /// </summary>
        private bool RefreshSummerWinter()
        {
            if (string.IsNullOrEmpty(mSummerWinterState?.LastValue))
            {
                return true;
            }

            bool IsWinter = true;
            try
            {
                lock (_thermostatSBLock)
                {
                    // ByMe season encoding: "1" shows the antifreeze icon and counts as summer,
                    // "2" shows the flame icon, and anything else clears the icon while still
                    // counting as winter.
                    if (_mThermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)
                    {
                        //vedere wiki thermostat per modalità estate - inverno
                        if (mSummerWinterState.LastValue == "1")
                        {
                            // The image file is loaded again on every refresh rather than cached.
                            _mThermostatStateBoxSemplified.ThermostatSeasonModeImage = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF3_Antifreeze.png")));
                            IsWinter = false;
                        }
                        else if (mSummerWinterState.LastValue == "2")
                        {
                            _mThermostatStateBoxSemplified.ThermostatSeasonModeImage = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF3_Fiammella.png")));
                        }
                        else
                        {
                            _mThermostatStateBoxSemplified.ThermostatSeasonModeImage = null;
                        }
                    }
                    else
                    {
                        // Other devices: "0" is summer and any other value is winter.
                        if (mSummerWinterState.LastValue == "0")
                        {
                            _mThermostatStateBoxSemplified.ThermostatSeasonModeImage = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF3_Antifreeze.png")));
                            IsWinter = false;
                        }
                        else
                        {
                            _mThermostatStateBoxSemplified.ThermostatSeasonModeImage = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF3_Fiammella.png")));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return IsWinter;
        }

        /// <summary>
        /// Shows the mid-season icon only for state "1". Any other cached value clears it, and an
        /// empty cache leaves it unchanged.
        /// </summary>
        private void RefreshMidSeason()
        {
            if (string.IsNullOrEmpty(mMidSeasonState?.LastValue))
            {
                return;
            }

            try
            {
                lock (_thermostatSBLock)
                {
                    if (mMidSeasonState.LastValue == "1")
                    {
                        _mThermostatStateBoxSemplified.MidSeasonImage = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF3_Mezzastagione.png")));
                    }
                    else
                    {
                        _mThermostatStateBoxSemplified.MidSeasonImage = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Sets the power icon on the simplified control and the mode icons and text for either
        /// layout from the cached mode state. isWinter matters only in protection mode, where it
        /// selects the antifreeze icon for winter and the too-hot icon for summer.
        /// </summary>
        private void RefreshThermostatMode(bool isWinter)
        {
            if (string.IsNullOrEmpty(mThermostatModeState?.LastValue))
            {
                return;
            }

            try
            {
                // Parsed before the lock is taken. A non-numeric state throws, the exception is
                // logged, and every icon stays as it was.
                int ThermostatModeValue = Convert.ToInt32(mThermostatModeState.LastValue);
                lock (_thermostatSBLock)
                {
                    if (!mWidgetOriginal)
                    {
                        // The power icon shows "on" only when the mode state equals the on
                        // command. Any other mode shows "off".
                        if (ThermostatModeValue == _onCommand)
                        {
                            _mThermostatStateBoxSemplified.ImageOnOff = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_OnOff_1_ON.png")));
                        }
                        else
                        {
                            _mThermostatStateBoxSemplified.ImageOnOff = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_OnOff_1_OFF.png")));
                        }
                    }

                    // Mode values outside these seven cases leave the mode icons and text
                    // unchanged.
                    switch (ThermostatModeValue)
                    {
                        case ((int)ThermostatMode.Comfort):
                            if (mWidgetOriginal)
                            {
                                _mThermostatStateBox.PathNameBottomRightIcon = Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF2_Comfort.png"));
                                _mThermostatStateBox.PathNameIcon = Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Clima_Comfort.png"));
                            }
                            else
                            {
                                _mThermostatStateBoxSemplified.ThermostatModeImage = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF3_Comfort.png")));
                                _mThermostatStateBoxSemplified.ImageBackgroundThermostatMode = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Climabg_Confort.png")));
                                _mThermostatStateBoxSemplified.CurrentMode = ml.ml_string(10384, "Modalità Comfort");
                            }
                            break;
                        case ((int)ThermostatMode.Standby):
                            if (mWidgetOriginal)
                            {
                                _mThermostatStateBox.PathNameBottomRightIcon = Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF2_Standby.png"));
                                _mThermostatStateBox.PathNameIcon = Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Clima_Standby.png"));
                            }
                            else
                            {
                                _mThermostatStateBoxSemplified.ThermostatModeImage = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF3_Standby.png")));
                                _mThermostatStateBoxSemplified.ImageBackgroundThermostatMode = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Climabg_Standby.png")));
                                _mThermostatStateBoxSemplified.CurrentMode = ml.ml_string(10385, "Modalità Standby");
                            }
                            break;
                        case ((int)ThermostatMode.Economy):
                            if (mWidgetOriginal)
                            {
                                _mThermostatStateBox.PathNameBottomRightIcon = Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF2_Economy.png"));
                                _mThermostatStateBox.PathNameIcon = Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Clima_Economy.png"));
                            }
                            else
                            {
                                _mThermostatStateBoxSemplified.ThermostatModeImage = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF3_Economy.png")));
                                _mThermostatStateBoxSemplified.ImageBackgroundThermostatMode = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Climabg_Economy.png")));
                                _mThermostatStateBoxSemplified.CurrentMode = ml.ml_string(10386, "Modalità Economy");
                            }
                            break;
                        case ((int)ThermostatMode.Protection):
                            if (mWidgetOriginal)
                            {
                                if (isWinter)
                                {
                                    _mThermostatStateBox.PathNameBottomRightIcon = Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF2_Antifreeze.png"));
                                }
                                else
                                {
                                    _mThermostatStateBox.PathNameBottomRightIcon = Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF2_Toohot.png"));
                                }
                                _mThermostatStateBox.PathNameIcon = Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Clima_OFF.png"));
                            }
                            else
                            {
                                if (isWinter)
                                {
                                    _mThermostatStateBoxSemplified.ThermostatModeImage = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF3_Antifreeze.png")));
                                }
                                else
                                {
                                    _mThermostatStateBoxSemplified.ThermostatModeImage = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF3_Toohot.png")));
                                }
                                // Protection uses the DE_Climabg_Off background, while Modal Off
                                // below uses its own DE_Climabg_Off_Off.
                                _mThermostatStateBoxSemplified.ImageBackgroundThermostatMode = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Climabg_Off.png")));
                                _mThermostatStateBoxSemplified.CurrentMode = ml.ml_string(10387, "Modalità Protection");
                            }
                            break;
                        // In the full layout, modal off sets only the main icon and keeps the
                        // previous bottom-right icon.
                        case ((int)ThermostatMode.ThermostatMode_Modal_Off):
                            if (!mWidgetOriginal)
                            {
                                _mThermostatStateBoxSemplified.ThermostatModeImage = null;
                                _mThermostatStateBoxSemplified.ImageBackgroundThermostatMode = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Climabg_Off_Off.png")));
                                _mThermostatStateBoxSemplified.CurrentMode = ml.ml_string(10441, "Modalità Off");
                            }
                            else
                            {
                                _mThermostatStateBox.PathNameIcon = Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Clima_OFF_OFF.png"));
                            }
                            break;
                        case ((int)ThermostatMode.Auto):
                            if (!mWidgetOriginal)
                            {
                                _mThermostatStateBoxSemplified.ThermostatModeImage = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF3_Auto.png")));
                                _mThermostatStateBoxSemplified.CurrentMode = ml.ml_string(10472, "Modalità Automatico");
                                _mThermostatStateBoxSemplified.ImageBackgroundThermostatMode = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Climabg_Auto.png")));
                            }
                            else
                            {
                                _mThermostatStateBox.PathNameBottomRightIcon = Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF2_Auto.png"));
                                _mThermostatStateBox.PathNameIcon = Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Clima_Auto.png"));
                            }

                            break;
                        case ((int)ThermostatMode.ThermostatMode_Manual_Temporized):
                            if (!mWidgetOriginal)
                            {
                                _mThermostatStateBoxSemplified.ThermostatModeImage = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF3_ManTemp.png")));
                                _mThermostatStateBoxSemplified.CurrentMode = ml.ml_string(10488, "Modalità Manuale a tempo");
                                _mThermostatStateBoxSemplified.ImageBackgroundThermostatMode = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Climabg_Timed_Manual.png")));
                            }
                            else
                            {
                                _mThermostatStateBox.PathNameBottomRightIcon = Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF2_ManTemp.png"));
                                _mThermostatStateBox.PathNameIcon = Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Clima_Timed_Manual.png"));
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Runs for both layouts. Non-ByMe devices show a manual icon from AutomaticManualState,
        /// and ByMe devices always clear it. Unlike the other refreshes it has no early return, so
        /// when no state is cached the icon is cleared.
        /// </summary>
        private void RefreshAutomaticManualState()
        {
            try
            {
                lock (_thermostatSBLock)
                {
                    if (_mThermostatDevice.IDMelvetoDevice != Globals.IDMelvetoByMeThermostat)
                    {
                        if (mWidgetOriginal)
                        {
                            // The full layout shows the manual icon only when the thermostat is
                            // also in comfort mode.
                            if (AutomaticManualState() && mThermostatModeState?.LastValue == ((int)ThermostatMode.Comfort).ToString())
                            {
                                _mThermostatStateBox.PathNameTopRightIcon = Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF2_manual.png"));
                            }
                            else
                            {
                                _mThermostatStateBox.PathNameTopRightIcon = string.Empty;
                            }
                        }
                        else
                        {
                            if (AutomaticManualState())
                            {
                                _mThermostatStateBoxSemplified.ShiftImage = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "CCF3_Manuals.png")));
                            }
                            else
                            {
                                _mThermostatStateBoxSemplified.ShiftImage = null;
                            }
                        }
                    }
                    else
                    {
                        if (mWidgetOriginal)
                        {
                            _mThermostatStateBox.PathNameTopRightIcon = string.Empty;
                        }
                        else
                        {
                            _mThermostatStateBoxSemplified.ShiftImage = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Sets the fan auto/manual image on the simplified control, and any state other than "0"
        /// shows the off image. Only Refresh calls it, and only for the simplified layout.
        /// </summary>
        private void RefreshAutomaticFancoilState()
        {
            if (string.IsNullOrEmpty(mAutomaticManualFancoilState?.LastValue))
            {
                return;
            }

            try
            {
                lock (_thermostatSBLock)
                {
                    // Fancoil state "0" means automatic.
                    if (mAutomaticManualFancoilState.LastValue == "0")
                    {
                        _mThermostatStateBoxSemplified.ImageFanAutoMan = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Fan_Auto_ON.png")));
                    }
                    else
                    {
                        _mThermostatStateBoxSemplified.ImageFanAutoMan = Image.FromFile(Path.Combine(Application.StartupPath, Path.Combine("Icons", "DE_Fan_Auto_OFF.png")));
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Reads only the cached states, so when both addresses are missing or empty it reports
        /// automatic (false).
        /// </summary>
        protected bool AutomaticManualState()
        {
            bool retValue = false;

            try
            {
                // The device counts as manual when either the temperature or the fancoil state is
                // "1".
                if (mAutomaticManualTemperatureState?.LastValue == "1" || mAutomaticManualFancoilState?.LastValue == "1")
                {
                    retValue = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return retValue;
        }
        #endregion
    }
}
