/*
 * Shows a ribbon form for one master function record, which the constructor receives by reference
 * and keeps in a field. The constructor builds the controls, loads the window icons, uses the
 * record's name as the title and subscribes to language changes. It then sets two flags from
 * database counts over the devices linked to this master function: neutralZone and midSeason. Only
 * after both are set does it call ml_UpdateControls. DisableForceSpeed0 runs two more count
 * queries over the same linked devices and compares their results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static.Enum;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraNavBar;
using Greatis.FormDesigner;
using MLRuntime;

namespace Melveto.WCS.Package
{
    public partial class MasterValuePopup : RibbonForm
    {
        private object _popupLock = new object();
        private bool AnotherFunctionIsRun = false;
        private BIGMasterFunctionDB mMasterFunction;
        private List<BIGMasterFunctionDefaultDB> MasterDefaultValue = new List<BIGMasterFunctionDefaultDB>();
        private string Unit = String.Empty;
        /// <summary>
        /// Assigned once in the constructor, either from the record's NeutralArea or from a count
        /// query, depending on the record's Kind.
        /// </summary>
        private bool neutralZone = false;
        /// <summary>
        /// Assigned once in the constructor; true when at least one linked object's device matches
        /// either of the two thermostat device ids checked there.
        /// </summary>
        private bool midSeason = false;

        private IContainer components;
        private RibbonControl ribbon;
        private RibbonStatusBar ribbonStatusBar;
        private PanelControl clientPanel;
        private NavBarControl navBarControl1;
        private NavBarGroup nvgSettings;
        private NavBarGroupControlContainer navBarGroupControlContainer2;
        private LabelControl labelControl16;
        private ComboBoxEdit cboSummerWinter;
        private LabelControl labelControl15;
        private ComboBoxEdit cboThermostatMode;
        private LabelControl labelControl11;
        private LabelControl labelControl12;
        private LabelControl lblUnit4;
        private LabelControl lblUnit3;
        private TextEdit txtSetpointProtectionWinterMaster;
        private TextEdit txtSetpointEconomyWinterMaster;
        private LabelControl labelControl7;
        private LabelControl labelControl8;
        private LabelControl lblUnit2;
        private LabelControl lblUnit1;
        private TextEdit txtSetpointStandbyWinterMaster;
        private TextEdit txtSetpointComfortWinterMaster;
        private NavBarGroupControlContainer navBarGroupControlContainer3;
        private PanelControl pnFancoilA;
        private RadioGroup rdgA;
        private ComboBoxEdit cboCheckoutForceSpeed;
        private LabelControl labelControl30;
        private PanelControl pnFancoilB;
        private LabelControl labelControl17;
        private TextEdit txtMaxProportionalSpeed;
        private RadioGroup rdgB;
        private NavBarGroupControlContainer navBarGroupControlContainer4;
        private LabelControl labelControl29;
        private ComboBoxEdit cboCheckoutDisabling;
        private PanelControl panelControl1;
        private PanelControl pnDisableManualOperation;
        private CheckEdit ckDisableManualFancoil;
        private CheckEdit ckDisableManualTemperature;
        private PanelControl pnDisableFancoil;
        private CheckEdit ckDisableFancoil3;
        private CheckEdit ckDisableFancoil2;
        private CheckEdit ckDisableFancoil1;
        private NavBarGroup nvgFancoil;
        private NavBarGroup nvgDisable;
        private SimpleButton simpleButton1;
        private SimpleButton simpleButton2;
        private PanelControl pnButtons;
        private SimpleButton btnExecute;
        private SimpleButton simpleButton3;
        private LabelControl labelControl1;
        private LabelControl labelControl2;
        private LabelControl lblUnit8;
        private LabelControl lblUnit7;
        private TextEdit txtSetpointProtectionSummerMaster;
        private TextEdit txtSetpointEconomySummerMaster;
        private LabelControl labelControl5;
        private LabelControl labelControl6;
        private LabelControl lblUnit6;
        private LabelControl lblUnit5;
        private TextEdit txtSetpointStandbySummerMaster;
        private TextEdit txtSetpointComfortSummerMaster;
        private LabelControl labelControl21;
        private LabelControl labelControl20;
        private LabelControl labelControl24;
        private LabelControl lblUnit16;
        private TextEdit txtNeutralZoneComfortDiff;
        private LabelControl labelControl26;
        private LabelControl lblUnit15;
        private TextEdit txtNeutralZoneComfort;
        private LabelControl labelControl18;
        private LabelControl lblUnit14;
        private TextEdit txtNeutralZoneStandbyDiff;
        private LabelControl labelControl22;
        private LabelControl lblUnit13;
        private TextEdit txtNeutralZoneStandby;
        private LabelControl labelControl4;
        private LabelControl lblUnit12;
        private TextEdit txtNeutralZoneEconomyDiff;
        private LabelControl labelControl13;
        private LabelControl lblUnit11;
        private TextEdit txtNeutralZoneEconomy;
        private LabelControl labelControl9;
        private LabelControl lblUnit10;
        private TextEdit txtNeutralZoneProtectionDiff;
        private LabelControl labelControl3;
        private LabelControl lblUnit9;
        private TextEdit txtNeutralZoneProtection;
        private SimpleButton btnCancel;
        private NavBarGroupControlContainer navBarGroupControlContainer1;
        private NavBarGroup nvgMidSeason;
        private RadioGroup rdgMidSeasonMaster;

        /// <summary>
        /// The form reads the record through mMasterFunction, but it never assigns the ref
        /// parameter itself, so the caller's variable is not replaced.
        /// </summary>
        public MasterValuePopup(ref BIGMasterFunctionDB BIGMasterFunctionDB)
        {
            InitializeComponent();
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
            mMasterFunction = BIGMasterFunctionDB;
            this.Text = mMasterFunction.Name;
            //Installazione del bundle della lingua corrente
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
            this.Disposed += MasterValuePopup_Disposed;

            // Offline external master functions take the flag straight from the record; the query
            // below is used for every other kind.
            if (mMasterFunction.Kind == MasterFunctionKind.OfflineExternal)
            {
                neutralZone = mMasterFunction.NeutralArea;
            }
            else
            {
                // Counts this master function's objects whose device is the touch thermostat and
                // whose DOUBLE_THERMOSTAT selector matches an enabled neutral zone. Selector 0
                // needs ThermostatA_NeutralZone, selector 1 needs ThermostatB_NeutralZone, and
                // selector 2 needs both. With two objects, one with selector 2 but only A enabled
                // (not counted) and one with selector 0 and A enabled (counted), the count is 1,
                // so the flag is true.
                neutralZone = Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("SELECT COUNT([MASTERFUNCTION_OBJECTS].[ID]) FROM [MASTERFUNCTION_OBJECTS] INNER JOIN [DEVICES] ON [DEVICES].[ID]=[MASTERFUNCTION_OBJECTS].[ID_DEVICE] AND [DEVICES].[ID_MELVETO_DEVICE]=" + Globals.IDMelvetoThermostatTouchDevice.ToString() + " AND (([MASTERFUNCTION_OBJECTS].DOUBLE_THERMOSTAT=0 AND [DEVICES].[ThermostatA_NeutralZone]=1) OR ([MASTERFUNCTION_OBJECTS].DOUBLE_THERMOSTAT=1 AND [DEVICES].[ThermostatB_NeutralZone]=1) OR ([MASTERFUNCTION_OBJECTS].DOUBLE_THERMOSTAT=2 AND [DEVICES].[ThermostatA_NeutralZone]=1 AND [DEVICES].[ThermostatB_NeutralZone]=1)) WHERE [ID_MASTERFUNCTION]=" + mMasterFunction.ID.ToString())) > 0;
            }
            // A single linked object whose device is either of the two thermostat device ids gives
            // a count above zero and sets midSeason; which thermostat side is involved does not
            // matter here.
            midSeason = Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("SELECT COUNT([MASTERFUNCTION_OBJECTS].[ID]) FROM [MASTERFUNCTION_OBJECTS] INNER JOIN [DEVICES] ON [DEVICES].[ID]=[MASTERFUNCTION_OBJECTS].[ID_DEVICE] AND ([DEVICES].[ID_MELVETO_DEVICE]="
                                                                + Globals.IDMelvetoThermostatTouchDevice21814.ToString()
                                                                + " OR DEVICES.ID_MELVETO_DEVICE = " + Globals.IDMelvetoThermostatDevice02972.ToString() + ") WHERE [ID_MASTERFUNCTION]=" + mMasterFunction.ID.ToString())) > 0;

            // Runs after both flags are assigned, so this first call already sees their final
            // values.
            ml_UpdateControls();
        }

        /// <summary>
        /// Returns true when this master function's devices have more send-flagged
        /// ThermostatPID_FanOutputSpeed1 addresses than ThermostatPID_FanInputForceSpeedOff
        /// addresses. Only objects with ID_DEVICE above -1 are counted, and both queries use the
        /// same joins. For example, 3 speed-1 addresses and 1 force-off address give 2, so the
        /// result is true; 2 of each give 0, so it is false.
        /// </summary>
        private Boolean DisableForceSpeed0()
        {
            // Starting at zero means that any exception, in either query, makes the method return
            // false.
            int ret = 0;
            try
            {
                // This first count is subtracted from the second one below.
                int forceSpeedOffCount = Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue(@"SELECT COUNT( ADDRESSES.ID) " +
                            @" FROM ADDRESSES_DEVICES " +
                            @" INNER JOIN DEVICES ON ADDRESSES_DEVICES.ID_DEVICE = DEVICES.ID " +
                            @" INNER JOIN ADDRESSES ON ADDRESSES_DEVICES.ID_ADDRESS = ADDRESSES.ID " +
                            @" INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND = ADDRESSES.ID_DEVICE_KIND AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = DEVICES.ID_MELVETO_DEVICE " +
                            @" INNER JOIN DEVICE_KINDS ON DEVICE_KINDS.ID = ADDRESSES.ID_DEVICE_KIND " +
                            @" WHERE(ADDRESSES_DEVICES.ID_DEVICE in (SELECT ID_DEVICE FROM MASTERFUNCTION_OBJECTS WHERE ID_MASTERFUNCTION = " + mMasterFunction.ID.ToString() + " AND ID_DEVICE > -1)) AND " +
                            @" (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] in ('ThermostatPID_FanInputForceSpeedOff')) AND ADDRESSES_DEVICES.SEND_FLAG = 1; "));


                // The subtraction can go negative when there are more force-off addresses than
                // speed-1 addresses; the final check treats any value of zero or below as false.
                ret = Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue(@"SELECT COUNT( ADDRESSES.ID) " +
                            @" FROM ADDRESSES_DEVICES " +
                            @" INNER JOIN DEVICES ON ADDRESSES_DEVICES.ID_DEVICE = DEVICES.ID " +
                            @" INNER JOIN ADDRESSES ON ADDRESSES_DEVICES.ID_ADDRESS = ADDRESSES.ID " +
                            @" INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND = ADDRESSES.ID_DEVICE_KIND AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = DEVICES.ID_MELVETO_DEVICE " +
                            @" INNER JOIN DEVICE_KINDS ON DEVICE_KINDS.ID = ADDRESSES.ID_DEVICE_KIND " +
                            @" WHERE(ADDRESSES_DEVICES.ID_DEVICE in (SELECT ID_DEVICE FROM MASTERFUNCTION_OBJECTS WHERE ID_MASTERFUNCTION = " + mMasterFunction.ID.ToString() + " AND ID_DEVICE > -1)) AND " +
                            @" (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] in ('ThermostatPID_FanOutputSpeed1')) AND ADDRESSES_DEVICES.SEND_FLAG = 1; ")) - forceSpeedOffCount;
            }
            catch (Exception ex)
            {
                // Logged at level 99 with the class and method name. Execution then continues to
                // the return with whatever ret holds, which is still zero if either query threw.
                Globals.BigLogger.Log(99, this.GetType().Name, "DisableForceSpeed0", ex.Message);

                // The message box appears only in debug builds; otherwise the failure shows up
                // only in the log.
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
            return ret > 0;
        }
    }
}
