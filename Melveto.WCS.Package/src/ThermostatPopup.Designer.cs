namespace Melveto.WCS.Package
{
    public partial class ThermostatPopup
    {
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThermostatPopup));
            ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            clientPanel = new DevExpress.XtraEditors.PanelControl();
            navBarControl1 = new DevExpress.XtraNavBar.NavBarControl();
            nvgState = new DevExpress.XtraNavBar.NavBarGroup();
            navBarGroupControlContainer1 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            lblHumidity = new DevExpress.XtraEditors.LabelControl();
            lblUnitHumidity = new DevExpress.XtraEditors.LabelControl();
            txtHumidity = new DevExpress.XtraEditors.TextEdit();
            txtCurrentSummerWinterState = new DevExpress.XtraEditors.TextEdit();
            labelControl33 = new DevExpress.XtraEditors.LabelControl();
            labelControl31 = new DevExpress.XtraEditors.LabelControl();
            lblUnit3 = new DevExpress.XtraEditors.LabelControl();
            txtCurrentSetpointShift = new DevExpress.XtraEditors.TextEdit();
            txtCurrentSpeed = new DevExpress.XtraEditors.TextEdit();
            pctManual = new DevExpress.XtraEditors.PictureEdit();
            txtCurrentModeState = new DevExpress.XtraEditors.TextEdit();
            labelControl5 = new DevExpress.XtraEditors.LabelControl();
            labelControl6 = new DevExpress.XtraEditors.LabelControl();
            labelControl4 = new DevExpress.XtraEditors.LabelControl();
            labelControl3 = new DevExpress.XtraEditors.LabelControl();
            lblUnit2 = new DevExpress.XtraEditors.LabelControl();
            lblUnit1 = new DevExpress.XtraEditors.LabelControl();
            txtCurrentSetpoint = new DevExpress.XtraEditors.TextEdit();
            txtCurrentTemperature = new DevExpress.XtraEditors.TextEdit();
            navBarGroupControlContainer2 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            labelControl9 = new DevExpress.XtraEditors.LabelControl();
            labelControl10 = new DevExpress.XtraEditors.LabelControl();
            lblUnit23 = new DevExpress.XtraEditors.LabelControl();
            lblUnit22 = new DevExpress.XtraEditors.LabelControl();
            txtNeutralZoneProtectionDiff = new DevExpress.XtraEditors.TextEdit();
            txtNeutralZoneEconomyDiff = new DevExpress.XtraEditors.TextEdit();
            labelControl27 = new DevExpress.XtraEditors.LabelControl();
            labelControl28 = new DevExpress.XtraEditors.LabelControl();
            lblUnit21 = new DevExpress.XtraEditors.LabelControl();
            lblUnit20 = new DevExpress.XtraEditors.LabelControl();
            txtNeutralZoneStandbyDiff = new DevExpress.XtraEditors.TextEdit();
            txtNeutralZoneComfortDiff = new DevExpress.XtraEditors.TextEdit();
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            lblUnit19 = new DevExpress.XtraEditors.LabelControl();
            lblUnit18 = new DevExpress.XtraEditors.LabelControl();
            txtNeutralZoneProtection = new DevExpress.XtraEditors.TextEdit();
            txtNeutralZoneEconomy = new DevExpress.XtraEditors.TextEdit();
            labelControl13 = new DevExpress.XtraEditors.LabelControl();
            labelControl14 = new DevExpress.XtraEditors.LabelControl();
            lblUnit17 = new DevExpress.XtraEditors.LabelControl();
            lblUnit16 = new DevExpress.XtraEditors.LabelControl();
            txtNeutralZoneStandby = new DevExpress.XtraEditors.TextEdit();
            txtNeutralZoneComfort = new DevExpress.XtraEditors.TextEdit();
            btnChangeSeasonSettings = new DevExpress.XtraEditors.SimpleButton();
            labelControl16 = new DevExpress.XtraEditors.LabelControl();
            cboSummerWinter = new DevExpress.XtraEditors.ComboBoxEdit();
            labelControl15 = new DevExpress.XtraEditors.LabelControl();
            cboThermostatMode = new DevExpress.XtraEditors.ComboBoxEdit();
            labelControl11 = new DevExpress.XtraEditors.LabelControl();
            labelControl12 = new DevExpress.XtraEditors.LabelControl();
            lblUnit7 = new DevExpress.XtraEditors.LabelControl();
            lblUnit6 = new DevExpress.XtraEditors.LabelControl();
            txtSetpointProtection = new DevExpress.XtraEditors.TextEdit();
            txtSetpointEconomy = new DevExpress.XtraEditors.TextEdit();
            labelControl7 = new DevExpress.XtraEditors.LabelControl();
            labelControl8 = new DevExpress.XtraEditors.LabelControl();
            lblUnit5 = new DevExpress.XtraEditors.LabelControl();
            lblUnit4 = new DevExpress.XtraEditors.LabelControl();
            txtSetpointStandby = new DevExpress.XtraEditors.TextEdit();
            txtSetpointComfort = new DevExpress.XtraEditors.TextEdit();
            navBarGroupControlContainer3 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            pnFancoilOnOff = new DevExpress.XtraEditors.PanelControl();
            rdgThreeSpeedFancoil = new DevExpress.XtraEditors.RadioGroup();
            cboCheckoutForceSpeed = new DevExpress.XtraEditors.ComboBoxEdit();
            labelControl30 = new DevExpress.XtraEditors.LabelControl();
            pnFancoilProportional = new DevExpress.XtraEditors.PanelControl();
            labelControl17 = new DevExpress.XtraEditors.LabelControl();
            txtProporzionaMaxSpeed = new DevExpress.XtraEditors.TextEdit();
            rdgProportionalFancoil = new DevExpress.XtraEditors.RadioGroup();
            navBarGroupControlContainer4 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            labelControl29 = new DevExpress.XtraEditors.LabelControl();
            cboCheckoutDisabling = new DevExpress.XtraEditors.ComboBoxEdit();
            panelControl1 = new DevExpress.XtraEditors.PanelControl();
            pnDisableManualOperation = new DevExpress.XtraEditors.PanelControl();
            ckDisableManualFancoil = new DevExpress.XtraEditors.CheckEdit();
            ckDisableManualTemperature = new DevExpress.XtraEditors.CheckEdit();
            pnDisableFancoil = new DevExpress.XtraEditors.PanelControl();
            ckDisableFancoil3 = new DevExpress.XtraEditors.CheckEdit();
            ckDisableFancoil2 = new DevExpress.XtraEditors.CheckEdit();
            ckDisableFancoil1 = new DevExpress.XtraEditors.CheckEdit();
            navBarGroupControlContainer5 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            ckResetModeOnCheckOutMasterDefault = new DevExpress.XtraEditors.CheckEdit();
            pnDefaultValue = new DevExpress.XtraEditors.PanelControl();
            labelControl24 = new DevExpress.XtraEditors.LabelControl();
            lblUnit28 = new DevExpress.XtraEditors.LabelControl();
            txtNeutralDiffComfortMaster = new DevExpress.XtraEditors.TextEdit();
            labelControl32 = new DevExpress.XtraEditors.LabelControl();
            lblUnit24 = new DevExpress.XtraEditors.LabelControl();
            txtNeutralComfortMaster = new DevExpress.XtraEditors.TextEdit();
            labelControl39 = new DevExpress.XtraEditors.LabelControl();
            lblUnit29 = new DevExpress.XtraEditors.LabelControl();
            txtNeutralDiffStandbyMaster = new DevExpress.XtraEditors.TextEdit();
            labelControl43 = new DevExpress.XtraEditors.LabelControl();
            lblUnit25 = new DevExpress.XtraEditors.LabelControl();
            txtNeutralStandbyMaster = new DevExpress.XtraEditors.TextEdit();
            labelControl45 = new DevExpress.XtraEditors.LabelControl();
            lblUnit30 = new DevExpress.XtraEditors.LabelControl();
            txtNeutralDiffEconomyMaster = new DevExpress.XtraEditors.TextEdit();
            labelControl47 = new DevExpress.XtraEditors.LabelControl();
            lblUnit26 = new DevExpress.XtraEditors.LabelControl();
            txtNeutralEconomyMaster = new DevExpress.XtraEditors.TextEdit();
            labelControl49 = new DevExpress.XtraEditors.LabelControl();
            lblUnit31 = new DevExpress.XtraEditors.LabelControl();
            txtNeutralDiffProtectionMaster = new DevExpress.XtraEditors.TextEdit();
            labelControl51 = new DevExpress.XtraEditors.LabelControl();
            lblUnit27 = new DevExpress.XtraEditors.LabelControl();
            txtNeutralProtectionMaster = new DevExpress.XtraEditors.TextEdit();
            labelControl36 = new DevExpress.XtraEditors.LabelControl();
            labelControl37 = new DevExpress.XtraEditors.LabelControl();
            lblUnit15 = new DevExpress.XtraEditors.LabelControl();
            lblUnit14 = new DevExpress.XtraEditors.LabelControl();
            txtSetpointProtectionSummerMaster = new DevExpress.XtraEditors.TextEdit();
            txtSetpointEconomySummerMaster = new DevExpress.XtraEditors.TextEdit();
            labelControl40 = new DevExpress.XtraEditors.LabelControl();
            labelControl41 = new DevExpress.XtraEditors.LabelControl();
            lblUnit13 = new DevExpress.XtraEditors.LabelControl();
            lblUnit12 = new DevExpress.XtraEditors.LabelControl();
            txtSetpointStandbySummerMaster = new DevExpress.XtraEditors.TextEdit();
            txtSetpointComfortSummerMaster = new DevExpress.XtraEditors.TextEdit();
            labelControl20 = new DevExpress.XtraEditors.LabelControl();
            labelControl34 = new DevExpress.XtraEditors.LabelControl();
            labelControl35 = new DevExpress.XtraEditors.LabelControl();
            txtSummerWinterMaster = new DevExpress.XtraEditors.TextEdit();
            txtThermostatModeMaster = new DevExpress.XtraEditors.TextEdit();
            labelControl19 = new DevExpress.XtraEditors.LabelControl();
            labelControl21 = new DevExpress.XtraEditors.LabelControl();
            labelControl22 = new DevExpress.XtraEditors.LabelControl();
            lblUnit11 = new DevExpress.XtraEditors.LabelControl();
            lblUnit10 = new DevExpress.XtraEditors.LabelControl();
            txtSetpointProtectionWinterMaster = new DevExpress.XtraEditors.TextEdit();
            txtSetpointEconomyWinterMaster = new DevExpress.XtraEditors.TextEdit();
            labelControl25 = new DevExpress.XtraEditors.LabelControl();
            labelControl26 = new DevExpress.XtraEditors.LabelControl();
            lblUnit9 = new DevExpress.XtraEditors.LabelControl();
            lblUnit8 = new DevExpress.XtraEditors.LabelControl();
            txtSetpointStandbyWinterMaster = new DevExpress.XtraEditors.TextEdit();
            txtSetpointComfortWinterMaster = new DevExpress.XtraEditors.TextEdit();
            labelControl18 = new DevExpress.XtraEditors.LabelControl();
            txtMasterFunctionDefault = new DevExpress.XtraEditors.TextEdit();
            ckAbleToManageThermostatWithMaster = new DevExpress.XtraEditors.CheckEdit();
            ckResetSetpointOnCheckOutMasterDefault = new DevExpress.XtraEditors.CheckEdit();
            navBarGroupControlContainer6 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            rdgMidSeason = new DevExpress.XtraEditors.RadioGroup();
            nvgSettings = new DevExpress.XtraNavBar.NavBarGroup();
            nvgFancoil = new DevExpress.XtraNavBar.NavBarGroup();
            nvgDisable = new DevExpress.XtraNavBar.NavBarGroup();
            nvgMidSeason = new DevExpress.XtraNavBar.NavBarGroup();
            nvgRestoreDefaut = new DevExpress.XtraNavBar.NavBarGroup();
            pnButtons = new DevExpress.XtraEditors.PanelControl();
            btnEsc = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(clientPanel)).BeginInit();
            clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(navBarControl1)).BeginInit();
            navBarControl1.SuspendLayout();
            navBarGroupControlContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(txtHumidity.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtCurrentSummerWinterState.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtCurrentSetpointShift.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtCurrentSpeed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pctManual.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtCurrentModeState.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtCurrentSetpoint.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtCurrentTemperature.Properties)).BeginInit();
            navBarGroupControlContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralZoneProtectionDiff.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralZoneEconomyDiff.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralZoneStandbyDiff.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralZoneComfortDiff.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralZoneProtection.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralZoneEconomy.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralZoneStandby.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralZoneComfort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(cboSummerWinter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(cboThermostatMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtSetpointProtection.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtSetpointEconomy.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtSetpointStandby.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtSetpointComfort.Properties)).BeginInit();
            navBarGroupControlContainer3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pnFancoilOnOff)).BeginInit();
            pnFancoilOnOff.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(rdgThreeSpeedFancoil.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(cboCheckoutForceSpeed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pnFancoilProportional)).BeginInit();
            pnFancoilProportional.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(txtProporzionaMaxSpeed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(rdgProportionalFancoil.Properties)).BeginInit();
            navBarGroupControlContainer4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(cboCheckoutDisabling.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(panelControl1)).BeginInit();
            panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pnDisableManualOperation)).BeginInit();
            pnDisableManualOperation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(ckDisableManualFancoil.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(ckDisableManualTemperature.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pnDisableFancoil)).BeginInit();
            pnDisableFancoil.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(ckDisableFancoil3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(ckDisableFancoil2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(ckDisableFancoil1.Properties)).BeginInit();
            navBarGroupControlContainer5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(ckResetModeOnCheckOutMasterDefault.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pnDefaultValue)).BeginInit();
            pnDefaultValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralDiffComfortMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralComfortMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralDiffStandbyMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralStandbyMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralDiffEconomyMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralEconomyMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralDiffProtectionMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtNeutralProtectionMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtSetpointProtectionSummerMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtSetpointEconomySummerMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtSetpointStandbySummerMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtSetpointComfortSummerMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtSummerWinterMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtThermostatModeMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtSetpointProtectionWinterMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtSetpointEconomyWinterMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtSetpointStandbyWinterMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtSetpointComfortWinterMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtMasterFunctionDefault.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(ckAbleToManageThermostatWithMaster.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(ckResetSetpointOnCheckOutMasterDefault.Properties)).BeginInit();
            navBarGroupControlContainer6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(rdgMidSeason.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pnButtons)).BeginInit();
            pnButtons.SuspendLayout();
            SuspendLayout();
            // 
            // ribbon
            // 
            resources.ApplyResources(ribbon, "ribbon");
            ribbon.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ribbon.ApplicationButtonImageOptions.Image")));
            ribbon.ExpandCollapseItem.Id = 0;
            ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            ribbon.ExpandCollapseItem,
            ribbon.SearchEditItem});
            ribbon.MaxItemId = 1;
            ribbon.Name = "ribbon";
            ribbon.OptionsPageCategories.ShowCaptions = false;
            ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2013;
            ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Hide;
            ribbon.ShowToolbarCustomizeItem = false;
            ribbon.StatusBar = ribbonStatusBar;
            ribbon.Toolbar.ShowCustomizeItem = false;
            ribbon.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // ribbonStatusBar
            // 
            resources.ApplyResources(ribbonStatusBar, "ribbonStatusBar");
            ribbonStatusBar.Name = "ribbonStatusBar";
            ribbonStatusBar.Ribbon = ribbon;
            // 
            // clientPanel
            // 
            clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            clientPanel.Controls.Add(navBarControl1);
            clientPanel.Controls.Add(pnButtons);
            resources.ApplyResources(clientPanel, "clientPanel");
            clientPanel.Name = "clientPanel";
            // 
            // navBarControl1
            // 
            navBarControl1.ActiveGroup = nvgState;
            navBarControl1.Appearance.GroupHeader.Font = (System.Drawing.Font)resources.GetObject("navBarControl1.Appearance.GroupHeader.Font");
            navBarControl1.Appearance.GroupHeader.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            navBarControl1.Appearance.GroupHeader.Options.UseFont = true;
            navBarControl1.Appearance.GroupHeader.Options.UseForeColor = true;
            navBarControl1.BackColor = System.Drawing.Color.White;
            navBarControl1.ContentButtonHint = null;
            navBarControl1.Controls.Add(navBarGroupControlContainer1);
            navBarControl1.Controls.Add(navBarGroupControlContainer2);
            navBarControl1.Controls.Add(navBarGroupControlContainer3);
            navBarControl1.Controls.Add(navBarGroupControlContainer4);
            navBarControl1.Controls.Add(navBarGroupControlContainer5);
            navBarControl1.Controls.Add(navBarGroupControlContainer6);
            resources.ApplyResources(navBarControl1, "navBarControl1");
            navBarControl1.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            navBarControl1.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            nvgState,
            nvgSettings,
            nvgFancoil,
            nvgDisable,
            nvgMidSeason,
            nvgRestoreDefaut});
            navBarControl1.Name = "navBarControl1";
            navBarControl1.OptionsNavPane.ExpandedWidth = ((int)(resources.GetObject("resource.ExpandedWidth")));
            // 
            // nvgState
            // 
            nvgState.Appearance.Font = (System.Drawing.Font)resources.GetObject("nvgState.Appearance.Font");
            nvgState.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            nvgState.Appearance.Options.UseFont = true;
            nvgState.Appearance.Options.UseForeColor = true;
            nvgState.AppearanceBackground.Font = (System.Drawing.Font)resources.GetObject("nvgState.AppearanceBackground.Font");
            nvgState.AppearanceBackground.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            nvgState.AppearanceBackground.Options.UseFont = true;
            nvgState.AppearanceBackground.Options.UseForeColor = true;
            nvgState.AppearanceHotTracked.Font = (System.Drawing.Font)resources.GetObject("nvgState.AppearanceHotTracked.Font");
            nvgState.AppearanceHotTracked.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            nvgState.AppearanceHotTracked.Options.UseFont = true;
            nvgState.AppearanceHotTracked.Options.UseForeColor = true;
            nvgState.AppearancePressed.Font = (System.Drawing.Font)resources.GetObject("nvgState.AppearancePressed.Font");
            nvgState.AppearancePressed.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            nvgState.AppearancePressed.Options.UseFont = true;
            nvgState.AppearancePressed.Options.UseForeColor = true;
            resources.ApplyResources(nvgState, "nvgState");
            nvgState.ControlContainer = navBarGroupControlContainer1;
            nvgState.Expanded = true;
            nvgState.GroupClientHeight = 91;
            nvgState.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            nvgState.Name = "nvgState";
            // 
            // navBarGroupControlContainer1
            // 
            navBarGroupControlContainer1.Controls.Add(lblHumidity);
            navBarGroupControlContainer1.Controls.Add(lblUnitHumidity);
            navBarGroupControlContainer1.Controls.Add(txtHumidity);
            navBarGroupControlContainer1.Controls.Add(txtCurrentSummerWinterState);
            navBarGroupControlContainer1.Controls.Add(labelControl33);
            navBarGroupControlContainer1.Controls.Add(labelControl31);
            navBarGroupControlContainer1.Controls.Add(lblUnit3);
            navBarGroupControlContainer1.Controls.Add(txtCurrentSetpointShift);
            navBarGroupControlContainer1.Controls.Add(txtCurrentSpeed);
            navBarGroupControlContainer1.Controls.Add(pctManual);
            navBarGroupControlContainer1.Controls.Add(txtCurrentModeState);
            navBarGroupControlContainer1.Controls.Add(labelControl5);
            navBarGroupControlContainer1.Controls.Add(labelControl6);
            navBarGroupControlContainer1.Controls.Add(labelControl4);
            navBarGroupControlContainer1.Controls.Add(labelControl3);
            navBarGroupControlContainer1.Controls.Add(lblUnit2);
            navBarGroupControlContainer1.Controls.Add(lblUnit1);
            navBarGroupControlContainer1.Controls.Add(txtCurrentSetpoint);
            navBarGroupControlContainer1.Controls.Add(txtCurrentTemperature);
            navBarGroupControlContainer1.Cursor = System.Windows.Forms.Cursors.Default;
            navBarGroupControlContainer1.Name = "navBarGroupControlContainer1";
            resources.ApplyResources(navBarGroupControlContainer1, "navBarGroupControlContainer1");
            // 
            // lblHumidity
            // 
            lblHumidity.Appearance.Font = (System.Drawing.Font)resources.GetObject("lblHumidity.Appearance.Font");
            lblHumidity.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            lblHumidity.Appearance.Options.UseFont = true;
            lblHumidity.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(lblHumidity, "lblHumidity");
            lblHumidity.Name = "lblHumidity";
            // 
            // lblUnitHumidity
            // 
            lblUnitHumidity.Appearance.Font = (System.Drawing.Font)resources.GetObject("lblUnitHumidity.Appearance.Font");
            lblUnitHumidity.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            lblUnitHumidity.Appearance.Options.UseFont = true;
            lblUnitHumidity.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(lblUnitHumidity, "lblUnitHumidity");
            lblUnitHumidity.Name = "lblUnitHumidity";
            // 
            // txtHumidity
            // 
            resources.ApplyResources(txtHumidity, "txtHumidity");
            txtHumidity.MenuManager = ribbon;
            txtHumidity.Name = "txtHumidity";
            txtHumidity.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("txtHumidity.Properties.Appearance.Font");
            txtHumidity.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtHumidity.Properties.Appearance.Options.UseFont = true;
            txtHumidity.Properties.Appearance.Options.UseForeColor = true;
            txtHumidity.Properties.AppearanceDisabled.Font = (System.Drawing.Font)resources.GetObject("txtHumidity.Properties.AppearanceDisabled.Font");
            txtHumidity.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtHumidity.Properties.AppearanceDisabled.Options.UseFont = true;
            txtHumidity.Properties.AppearanceDisabled.Options.UseForeColor = true;
            txtHumidity.Properties.AppearanceFocused.Font = (System.Drawing.Font)resources.GetObject("txtHumidity.Properties.AppearanceFocused.Font");
            txtHumidity.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtHumidity.Properties.AppearanceFocused.Options.UseFont = true;
            txtHumidity.Properties.AppearanceFocused.Options.UseForeColor = true;
            txtHumidity.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)resources.GetObject("txtHumidity.Properties.AppearanceReadOnly.Font");
            txtHumidity.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtHumidity.Properties.AppearanceReadOnly.Options.UseFont = true;
            txtHumidity.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            // 
            // txtCurrentSummerWinterState
            // 
            resources.ApplyResources(txtCurrentSummerWinterState, "txtCurrentSummerWinterState");
            txtCurrentSummerWinterState.MenuManager = ribbon;
            txtCurrentSummerWinterState.Name = "txtCurrentSummerWinterState";
            txtCurrentSummerWinterState.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSummerWinterState.Properties.Appearance.Font");
            txtCurrentSummerWinterState.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSummerWinterState.Properties.Appearance.Options.UseFont = true;
            txtCurrentSummerWinterState.Properties.Appearance.Options.UseForeColor = true;
            txtCurrentSummerWinterState.Properties.AppearanceDisabled.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSummerWinterState.Properties.AppearanceDisabled.Font");
            txtCurrentSummerWinterState.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSummerWinterState.Properties.AppearanceDisabled.Options.UseFont = true;
            txtCurrentSummerWinterState.Properties.AppearanceDisabled.Options.UseForeColor = true;
            txtCurrentSummerWinterState.Properties.AppearanceFocused.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSummerWinterState.Properties.AppearanceFocused.Font");
            txtCurrentSummerWinterState.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSummerWinterState.Properties.AppearanceFocused.Options.UseFont = true;
            txtCurrentSummerWinterState.Properties.AppearanceFocused.Options.UseForeColor = true;
            txtCurrentSummerWinterState.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSummerWinterState.Properties.AppearanceReadOnly.Font");
            txtCurrentSummerWinterState.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSummerWinterState.Properties.AppearanceReadOnly.Options.UseFont = true;
            txtCurrentSummerWinterState.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            // 
            // labelControl33
            // 
            labelControl33.Appearance.Font = (System.Drawing.Font)resources.GetObject("labelControl33.Appearance.Font");
            labelControl33.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            labelControl33.Appearance.Options.UseFont = true;
            labelControl33.Appearance.Options.UseForeColor = true;
            labelControl33.Appearance.Options.UseTextOptions = true;
            labelControl33.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            resources.ApplyResources(labelControl33, "labelControl33");
            labelControl33.Name = "labelControl33";
            // 
            // labelControl31
            // 
            labelControl31.Appearance.Font = (System.Drawing.Font)resources.GetObject("labelControl31.Appearance.Font");
            labelControl31.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            labelControl31.Appearance.Options.UseFont = true;
            labelControl31.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(labelControl31, "labelControl31");
            labelControl31.Name = "labelControl31";
            // 
            // lblUnit3
            // 
            lblUnit3.Appearance.Font = (System.Drawing.Font)resources.GetObject("lblUnit3.Appearance.Font");
            lblUnit3.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            lblUnit3.Appearance.Options.UseFont = true;
            lblUnit3.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(lblUnit3, "lblUnit3");
            lblUnit3.Name = "lblUnit3";
            // 
            // txtCurrentSetpointShift
            // 
            resources.ApplyResources(txtCurrentSetpointShift, "txtCurrentSetpointShift");
            txtCurrentSetpointShift.MenuManager = ribbon;
            txtCurrentSetpointShift.Name = "txtCurrentSetpointShift";
            txtCurrentSetpointShift.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSetpointShift.Properties.Appearance.Font");
            txtCurrentSetpointShift.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSetpointShift.Properties.Appearance.Options.UseFont = true;
            txtCurrentSetpointShift.Properties.Appearance.Options.UseForeColor = true;
            txtCurrentSetpointShift.Properties.AppearanceDisabled.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSetpointShift.Properties.AppearanceDisabled.Font");
            txtCurrentSetpointShift.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSetpointShift.Properties.AppearanceDisabled.Options.UseFont = true;
            txtCurrentSetpointShift.Properties.AppearanceDisabled.Options.UseForeColor = true;
            txtCurrentSetpointShift.Properties.AppearanceFocused.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSetpointShift.Properties.AppearanceFocused.Font");
            txtCurrentSetpointShift.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSetpointShift.Properties.AppearanceFocused.Options.UseFont = true;
            txtCurrentSetpointShift.Properties.AppearanceFocused.Options.UseForeColor = true;
            txtCurrentSetpointShift.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSetpointShift.Properties.AppearanceReadOnly.Font");
            txtCurrentSetpointShift.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSetpointShift.Properties.AppearanceReadOnly.Options.UseFont = true;
            txtCurrentSetpointShift.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            // 
            // txtCurrentSpeed
            // 
            resources.ApplyResources(txtCurrentSpeed, "txtCurrentSpeed");
            txtCurrentSpeed.MenuManager = ribbon;
            txtCurrentSpeed.Name = "txtCurrentSpeed";
            txtCurrentSpeed.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSpeed.Properties.Appearance.Font");
            txtCurrentSpeed.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSpeed.Properties.Appearance.Options.UseFont = true;
            txtCurrentSpeed.Properties.Appearance.Options.UseForeColor = true;
            txtCurrentSpeed.Properties.AppearanceDisabled.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSpeed.Properties.AppearanceDisabled.Font");
            txtCurrentSpeed.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSpeed.Properties.AppearanceDisabled.Options.UseFont = true;
            txtCurrentSpeed.Properties.AppearanceDisabled.Options.UseForeColor = true;
            txtCurrentSpeed.Properties.AppearanceFocused.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSpeed.Properties.AppearanceFocused.Font");
            txtCurrentSpeed.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSpeed.Properties.AppearanceFocused.Options.UseFont = true;
            txtCurrentSpeed.Properties.AppearanceFocused.Options.UseForeColor = true;
            txtCurrentSpeed.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSpeed.Properties.AppearanceReadOnly.Font");
            txtCurrentSpeed.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSpeed.Properties.AppearanceReadOnly.Options.UseFont = true;
            txtCurrentSpeed.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            // 
            // pctManual
            // 
            pctManual.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(pctManual, "pctManual");
            pctManual.MenuManager = ribbon;
            pctManual.Name = "pctManual";
            pctManual.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            pctManual.Properties.Appearance.Options.UseBackColor = true;
            pctManual.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            pctManual.Properties.NullText = resources.GetString("pctManual.Properties.NullText");
            pctManual.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
            // 
            // txtCurrentModeState
            // 
            resources.ApplyResources(txtCurrentModeState, "txtCurrentModeState");
            txtCurrentModeState.MenuManager = ribbon;
            txtCurrentModeState.Name = "txtCurrentModeState";
            txtCurrentModeState.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("txtCurrentModeState.Properties.Appearance.Font");
            txtCurrentModeState.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentModeState.Properties.Appearance.Options.UseFont = true;
            txtCurrentModeState.Properties.Appearance.Options.UseForeColor = true;
            txtCurrentModeState.Properties.AppearanceDisabled.Font = (System.Drawing.Font)resources.GetObject("txtCurrentModeState.Properties.AppearanceDisabled.Font");
            txtCurrentModeState.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentModeState.Properties.AppearanceDisabled.Options.UseFont = true;
            txtCurrentModeState.Properties.AppearanceDisabled.Options.UseForeColor = true;
            txtCurrentModeState.Properties.AppearanceFocused.Font = (System.Drawing.Font)resources.GetObject("txtCurrentModeState.Properties.AppearanceFocused.Font");
            txtCurrentModeState.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentModeState.Properties.AppearanceFocused.Options.UseFont = true;
            txtCurrentModeState.Properties.AppearanceFocused.Options.UseForeColor = true;
            txtCurrentModeState.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)resources.GetObject("txtCurrentModeState.Properties.AppearanceReadOnly.Font");
            txtCurrentModeState.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentModeState.Properties.AppearanceReadOnly.Options.UseFont = true;
            txtCurrentModeState.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            // 
            // labelControl5
            // 
            labelControl5.Appearance.Font = (System.Drawing.Font)resources.GetObject("labelControl5.Appearance.Font");
            labelControl5.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            labelControl5.Appearance.Options.UseFont = true;
            labelControl5.Appearance.Options.UseForeColor = true;
            labelControl5.Appearance.Options.UseTextOptions = true;
            labelControl5.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            resources.ApplyResources(labelControl5, "labelControl5");
            labelControl5.Name = "labelControl5";
            // 
            // labelControl6
            // 
            labelControl6.Appearance.Font = (System.Drawing.Font)resources.GetObject("labelControl6.Appearance.Font");
            labelControl6.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            labelControl6.Appearance.Options.UseFont = true;
            labelControl6.Appearance.Options.UseForeColor = true;
            labelControl6.Appearance.Options.UseTextOptions = true;
            labelControl6.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            resources.ApplyResources(labelControl6, "labelControl6");
            labelControl6.Name = "labelControl6";
            // 
            // labelControl4
            // 
            labelControl4.Appearance.Font = (System.Drawing.Font)resources.GetObject("labelControl4.Appearance.Font");
            labelControl4.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            labelControl4.Appearance.Options.UseFont = true;
            labelControl4.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(labelControl4, "labelControl4");
            labelControl4.Name = "labelControl4";
            // 
            // labelControl3
            // 
            labelControl3.Appearance.Font = (System.Drawing.Font)resources.GetObject("labelControl3.Appearance.Font");
            labelControl3.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            labelControl3.Appearance.Options.UseFont = true;
            labelControl3.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(labelControl3, "labelControl3");
            labelControl3.Name = "labelControl3";
            // 
            // lblUnit2
            // 
            lblUnit2.Appearance.Font = (System.Drawing.Font)resources.GetObject("lblUnit2.Appearance.Font");
            lblUnit2.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            lblUnit2.Appearance.Options.UseFont = true;
            lblUnit2.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(lblUnit2, "lblUnit2");
            lblUnit2.Name = "lblUnit2";
            // 
            // lblUnit1
            // 
            lblUnit1.Appearance.Font = (System.Drawing.Font)resources.GetObject("lblUnit1.Appearance.Font");
            lblUnit1.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            lblUnit1.Appearance.Options.UseFont = true;
            lblUnit1.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(lblUnit1, "lblUnit1");
            lblUnit1.Name = "lblUnit1";
            // 
            // txtCurrentSetpoint
            // 
            resources.ApplyResources(txtCurrentSetpoint, "txtCurrentSetpoint");
            txtCurrentSetpoint.MenuManager = ribbon;
            txtCurrentSetpoint.Name = "txtCurrentSetpoint";
            txtCurrentSetpoint.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSetpoint.Properties.Appearance.Font");
            txtCurrentSetpoint.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSetpoint.Properties.Appearance.Options.UseFont = true;
            txtCurrentSetpoint.Properties.Appearance.Options.UseForeColor = true;
            txtCurrentSetpoint.Properties.AppearanceDisabled.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSetpoint.Properties.AppearanceDisabled.Font");
            txtCurrentSetpoint.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSetpoint.Properties.AppearanceDisabled.Options.UseFont = true;
            txtCurrentSetpoint.Properties.AppearanceDisabled.Options.UseForeColor = true;
            txtCurrentSetpoint.Properties.AppearanceFocused.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSetpoint.Properties.AppearanceFocused.Font");
            txtCurrentSetpoint.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSetpoint.Properties.AppearanceFocused.Options.UseFont = true;
            txtCurrentSetpoint.Properties.AppearanceFocused.Options.UseForeColor = true;
            txtCurrentSetpoint.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)resources.GetObject("txtCurrentSetpoint.Properties.AppearanceReadOnly.Font");
            txtCurrentSetpoint.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentSetpoint.Properties.AppearanceReadOnly.Options.UseFont = true;
            txtCurrentSetpoint.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            // 
            // txtCurrentTemperature
            // 
            resources.ApplyResources(txtCurrentTemperature, "txtCurrentTemperature");
            txtCurrentTemperature.MenuManager = ribbon;
            txtCurrentTemperature.Name = "txtCurrentTemperature";
            txtCurrentTemperature.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("txtCurrentTemperature.Properties.Appearance.Font");
            txtCurrentTemperature.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentTemperature.Properties.Appearance.Options.UseFont = true;
            txtCurrentTemperature.Properties.Appearance.Options.UseForeColor = true;
            txtCurrentTemperature.Properties.AppearanceDisabled.Font = (System.Drawing.Font)resources.GetObject("txtCurrentTemperature.Properties.AppearanceDisabled.Font");
            txtCurrentTemperature.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentTemperature.Properties.AppearanceDisabled.Options.UseFont = true;
            txtCurrentTemperature.Properties.AppearanceDisabled.Options.UseForeColor = true;
            txtCurrentTemperature.Properties.AppearanceFocused.Font = (System.Drawing.Font)resources.GetObject("txtCurrentTemperature.Properties.AppearanceFocused.Font");
            txtCurrentTemperature.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentTemperature.Properties.AppearanceFocused.Options.UseFont = true;
            txtCurrentTemperature.Properties.AppearanceFocused.Options.UseForeColor = true;
            txtCurrentTemperature.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)resources.GetObject("txtCurrentTemperature.Properties.AppearanceReadOnly.Font");
            txtCurrentTemperature.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            txtCurrentTemperature.Properties.AppearanceReadOnly.Options.UseFont = true;
            txtCurrentTemperature.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            // 
            // navBarGroupControlContainer2
            // 
            navBarGroupControlContainer2.Controls.Add(labelControl9);
            navBarGroupControlContainer2.Controls.Add(labelControl10);
            navBarGroupControlContainer2.Controls.Add(lblUnit23);
            navBarGroupControlContainer2.Controls.Add(lblUnit22);
            navBarGroupControlContainer2.Controls.Add(txtNeutralZoneProtectionDiff);
            navBarGroupControlContainer2.Controls.Add(txtNeutralZoneEconomyDiff);
            navBarGroupControlContainer2.Controls.Add(labelControl27);
            navBarGroupControlContainer2.Controls.Add(labelControl28);
            navBarGroupControlContainer2.Controls.Add(lblUnit21);
            navBarGroupControlContainer2.Controls.Add(lblUnit20);
            navBarGroupControlContainer2.Controls.Add(txtNeutralZoneStandbyDiff);
            navBarGroupControlContainer2.Controls.Add(txtNeutralZoneComfortDiff);
            navBarGroupControlContainer2.Controls.Add(labelControl1);
            navBarGroupControlContainer2.Controls.Add(labelControl2);
            navBarGroupControlContainer2.Controls.Add(lblUnit19);
            navBarGroupControlContainer2.Controls.Add(lblUnit18);
            navBarGroupControlContainer2.Controls.Add(txtNeutralZoneProtection);
            navBarGroupControlContainer2.Controls.Add(txtNeutralZoneEconomy);
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
        }
        #endregion
    }
}
