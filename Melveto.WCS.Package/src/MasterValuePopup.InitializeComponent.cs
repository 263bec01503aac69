using System.Diagnostics;

namespace Melveto.WCS.Package
{
    public partial class MasterValuePopup : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        //NOTA: la procedura che segue è richiesta da Progettazione Windows Form
        //Può essere modificata in Progettazione Windows Form.  
        //Non modificarla nell'editor del codice.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager MasterValuePopupResources = new System.ComponentModel.ComponentResourceManager(typeof(MasterValuePopup));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.navBarControl1 = new DevExpress.XtraNavBar.NavBarControl();
            this.nvgSettings = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarGroupControlContainer2 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.labelControl24 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit16 = new DevExpress.XtraEditors.LabelControl();
            this.txtNeutralZoneComfortDiff = new DevExpress.XtraEditors.TextEdit();
            this.labelControl26 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit15 = new DevExpress.XtraEditors.LabelControl();
            this.txtNeutralZoneComfort = new DevExpress.XtraEditors.TextEdit();
            this.labelControl18 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit14 = new DevExpress.XtraEditors.LabelControl();
            this.txtNeutralZoneStandbyDiff = new DevExpress.XtraEditors.TextEdit();
            this.labelControl22 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit13 = new DevExpress.XtraEditors.LabelControl();
            this.txtNeutralZoneStandby = new DevExpress.XtraEditors.TextEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit12 = new DevExpress.XtraEditors.LabelControl();
            this.txtNeutralZoneEconomyDiff = new DevExpress.XtraEditors.TextEdit();
            this.labelControl13 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit11 = new DevExpress.XtraEditors.LabelControl();
            this.txtNeutralZoneEconomy = new DevExpress.XtraEditors.TextEdit();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit10 = new DevExpress.XtraEditors.LabelControl();
            this.txtNeutralZoneProtectionDiff = new DevExpress.XtraEditors.TextEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit9 = new DevExpress.XtraEditors.LabelControl();
            this.txtNeutralZoneProtection = new DevExpress.XtraEditors.TextEdit();
            this.labelControl21 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl20 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit8 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit7 = new DevExpress.XtraEditors.LabelControl();
            this.txtSetpointProtectionSummerMaster = new DevExpress.XtraEditors.TextEdit();
            this.txtSetpointEconomySummerMaster = new DevExpress.XtraEditors.TextEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit6 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit5 = new DevExpress.XtraEditors.LabelControl();
            this.txtSetpointStandbySummerMaster = new DevExpress.XtraEditors.TextEdit();
            this.txtSetpointComfortSummerMaster = new DevExpress.XtraEditors.TextEdit();
            this.labelControl16 = new DevExpress.XtraEditors.LabelControl();
            this.cboSummerWinter = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl15 = new DevExpress.XtraEditors.LabelControl();
            this.cboThermostatMode = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit4 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit3 = new DevExpress.XtraEditors.LabelControl();
            this.txtSetpointProtectionWinterMaster = new DevExpress.XtraEditors.TextEdit();
            this.txtSetpointEconomyWinterMaster = new DevExpress.XtraEditors.TextEdit();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit2 = new DevExpress.XtraEditors.LabelControl();
            this.lblUnit1 = new DevExpress.XtraEditors.LabelControl();
            this.txtSetpointStandbyWinterMaster = new DevExpress.XtraEditors.TextEdit();
            this.txtSetpointComfortWinterMaster = new DevExpress.XtraEditors.TextEdit();
            this.navBarGroupControlContainer3 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.pnFancoilA = new DevExpress.XtraEditors.PanelControl();
            this.rdgA = new DevExpress.XtraEditors.RadioGroup();
            this.cboCheckoutForceSpeed = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl30 = new DevExpress.XtraEditors.LabelControl();
            this.pnFancoilB = new DevExpress.XtraEditors.PanelControl();
            this.labelControl17 = new DevExpress.XtraEditors.LabelControl();
            this.txtMaxProportionalSpeed = new DevExpress.XtraEditors.TextEdit();
            this.rdgB = new DevExpress.XtraEditors.RadioGroup();
            this.navBarGroupControlContainer4 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.labelControl29 = new DevExpress.XtraEditors.LabelControl();
            this.cboCheckoutDisabling = new DevExpress.XtraEditors.ComboBoxEdit();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.pnDisableManualOperation = new DevExpress.XtraEditors.PanelControl();
            this.ckDisableManualFancoil = new DevExpress.XtraEditors.CheckEdit();
            this.ckDisableManualTemperature = new DevExpress.XtraEditors.CheckEdit();
            this.pnDisableFancoil = new DevExpress.XtraEditors.PanelControl();
            this.ckDisableFancoil3 = new DevExpress.XtraEditors.CheckEdit();
            this.ckDisableFancoil2 = new DevExpress.XtraEditors.CheckEdit();
            this.ckDisableFancoil1 = new DevExpress.XtraEditors.CheckEdit();
            this.navBarGroupControlContainer1 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.rdgMidSeasonMaster = new DevExpress.XtraEditors.RadioGroup();
            this.nvgFancoil = new DevExpress.XtraNavBar.NavBarGroup();
            this.nvgDisable = new DevExpress.XtraNavBar.NavBarGroup();
            this.nvgMidSeason = new DevExpress.XtraNavBar.NavBarGroup();
            this.pnButtons = new DevExpress.XtraEditors.PanelControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnExecute = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton3 = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)this.ribbon).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.clientPanel).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.navBarControl1).BeginInit();
            this.navBarControl1.SuspendLayout();
            this.navBarGroupControlContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneComfortDiff.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneComfort.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneStandbyDiff.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneStandby.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneEconomyDiff.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneEconomy.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneProtectionDiff.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneProtection.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointProtectionSummerMaster.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointEconomySummerMaster.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointStandbySummerMaster.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointComfortSummerMaster.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.cboSummerWinter.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.cboThermostatMode.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointProtectionWinterMaster.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointEconomyWinterMaster.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointStandbyWinterMaster.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointComfortWinterMaster.Properties).BeginInit();
            this.navBarGroupControlContainer3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pnFancoilA).BeginInit();
            this.pnFancoilA.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.rdgA.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.cboCheckoutForceSpeed.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.pnFancoilB).BeginInit();
            this.pnFancoilB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.txtMaxProportionalSpeed.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.rdgB.Properties).BeginInit();
            this.navBarGroupControlContainer4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.cboCheckoutDisabling.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.panelControl1).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pnDisableManualOperation).BeginInit();
            this.pnDisableManualOperation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.ckDisableManualFancoil.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.ckDisableManualTemperature.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.pnDisableFancoil).BeginInit();
            this.pnDisableFancoil.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.ckDisableFancoil3.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.ckDisableFancoil2.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.ckDisableFancoil1.Properties).BeginInit();
            this.navBarGroupControlContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.rdgMidSeasonMaster.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.pnButtons).BeginInit();
            this.pnButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            this.ribbon.ApplicationButtonImageOptions.Image = (System.Drawing.Image)MasterValuePopupResources.GetObject("ribbon.ApplicationButtonImageOptions.Image");
            MasterValuePopupResources.ApplyResources(this.ribbon, "ribbon");
            // 
            // ribbon.ExpandCollapseItem
            // 
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
        this.ribbon.ExpandCollapseItem,
        this.ribbon.SearchEditItem});
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
            this.ribbon.OptionsPageCategories.ShowCaptions = false;
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
            this.ribbon.ShowToolbarCustomizeItem = false;
            // ribbon.StatusBar
            // 
            this.ribbon.StatusBar = this.ribbonStatusBar;
            this.ribbon.Toolbar.ShowCustomizeItem = false;
            this.ribbon.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // ribbonStatusBar
            // 
            MasterValuePopupResources.ApplyResources(this.ribbonStatusBar, "ribbonStatusBar");
            this.ribbonStatusBar.Name = "ribbonStatusBar";
            this.ribbonStatusBar.Ribbon = this.ribbon;
            // 
            // clientPanel
            // 
            this.clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.clientPanel.Controls.Add(this.navBarControl1);
            this.clientPanel.Controls.Add(this.pnButtons);
            MasterValuePopupResources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // navBarControl1
            // 
            this.navBarControl1.ActiveGroup = this.nvgSettings;
            this.navBarControl1.Appearance.GroupHeader.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("navBarControl1.Appearance.GroupHeader.Font");
            this.navBarControl1.Appearance.GroupHeader.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.navBarControl1.Appearance.GroupHeader.Options.UseFont = true;
            this.navBarControl1.Appearance.GroupHeader.Options.UseForeColor = true;
            this.navBarControl1.ContentButtonHint = null;
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer2);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer3);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer4);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer1);
            MasterValuePopupResources.ApplyResources(this.navBarControl1, "navBarControl1");
            this.navBarControl1.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.navBarControl1.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
        this.nvgSettings,
        this.nvgFancoil,
        this.nvgDisable,
        this.nvgMidSeason});
            this.navBarControl1.Name = "navBarControl1";
            this.navBarControl1.OptionsNavPane.ExpandedWidth = (int)MasterValuePopupResources.GetObject("resource.ExpandedWidth");
            // 
            // nvgSettings
            // 
            this.nvgSettings.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("nvgSettings.Appearance.Font");
            this.nvgSettings.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.nvgSettings.Appearance.Options.UseFont = true;
            this.nvgSettings.Appearance.Options.UseForeColor = true;
            this.nvgSettings.AppearanceBackground.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("nvgSettings.AppearanceBackground.Font");
            this.nvgSettings.AppearanceBackground.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.nvgSettings.AppearanceBackground.Options.UseFont = true;
            this.nvgSettings.AppearanceBackground.Options.UseForeColor = true;
            this.nvgSettings.AppearanceHotTracked.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("nvgSettings.AppearanceHotTracked.Font");
            this.nvgSettings.AppearanceHotTracked.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.nvgSettings.AppearanceHotTracked.Options.UseFont = true;
            this.nvgSettings.AppearanceHotTracked.Options.UseForeColor = true;
            this.nvgSettings.AppearancePressed.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("nvgSettings.AppearancePressed.Font");
            this.nvgSettings.AppearancePressed.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.nvgSettings.AppearancePressed.Options.UseFont = true;
            this.nvgSettings.AppearancePressed.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.nvgSettings, "nvgSettings");
            this.nvgSettings.ControlContainer = this.navBarGroupControlContainer2;
            this.nvgSettings.Expanded = true;
            this.nvgSettings.GroupClientHeight = 201;
            this.nvgSettings.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nvgSettings.Name = "nvgSettings";
            // 
            // navBarGroupControlContainer2
            // 
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl24);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit16);
            this.navBarGroupControlContainer2.Controls.Add(this.txtNeutralZoneComfortDiff);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl26);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit15);
            this.navBarGroupControlContainer2.Controls.Add(this.txtNeutralZoneComfort);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl18);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit14);
            this.navBarGroupControlContainer2.Controls.Add(this.txtNeutralZoneStandbyDiff);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl22);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit13);
            this.navBarGroupControlContainer2.Controls.Add(this.txtNeutralZoneStandby);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl4);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit12);
            this.navBarGroupControlContainer2.Controls.Add(this.txtNeutralZoneEconomyDiff);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl13);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit11);
            this.navBarGroupControlContainer2.Controls.Add(this.txtNeutralZoneEconomy);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl9);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit10);
            this.navBarGroupControlContainer2.Controls.Add(this.txtNeutralZoneProtectionDiff);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl3);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit9);
            this.navBarGroupControlContainer2.Controls.Add(this.txtNeutralZoneProtection);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl21);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl20);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl1);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl2);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit8);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit7);
            this.navBarGroupControlContainer2.Controls.Add(this.txtSetpointProtectionSummerMaster);
            this.navBarGroupControlContainer2.Controls.Add(this.txtSetpointEconomySummerMaster);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl5);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl6);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit6);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit5);
            this.navBarGroupControlContainer2.Controls.Add(this.txtSetpointStandbySummerMaster);
            this.navBarGroupControlContainer2.Controls.Add(this.txtSetpointComfortSummerMaster);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl16);
            this.navBarGroupControlContainer2.Controls.Add(this.cboSummerWinter);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl15);
            this.navBarGroupControlContainer2.Controls.Add(this.cboThermostatMode);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl11);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl12);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit4);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit3);
            this.navBarGroupControlContainer2.Controls.Add(this.txtSetpointProtectionWinterMaster);
            this.navBarGroupControlContainer2.Controls.Add(this.txtSetpointEconomyWinterMaster);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl7);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl8);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit2);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit1);
            this.navBarGroupControlContainer2.Controls.Add(this.txtSetpointStandbyWinterMaster);
            this.navBarGroupControlContainer2.Controls.Add(this.txtSetpointComfortWinterMaster);
            this.navBarGroupControlContainer2.Name = "navBarGroupControlContainer2";
            MasterValuePopupResources.ApplyResources(this.navBarGroupControlContainer2, "navBarGroupControlContainer2");
            // 
            // labelControl24
            // 
            this.labelControl24.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl24.Appearance.Font");
            this.labelControl24.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl24.Appearance.Options.UseFont = true;
            this.labelControl24.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl24, "labelControl24");
            this.labelControl24.Name = "labelControl24";
            // 
            // lblUnit16
            // 
            this.lblUnit16.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit16.Appearance.Font");
            this.lblUnit16.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit16.Appearance.Options.UseFont = true;
            this.lblUnit16.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit16, "lblUnit16");
            this.lblUnit16.Name = "lblUnit16";
            // 
            // txtNeutralZoneComfortDiff
            // 
            MasterValuePopupResources.ApplyResources(this.txtNeutralZoneComfortDiff, "txtNeutralZoneComfortDiff");
            this.txtNeutralZoneComfortDiff.MenuManager = this.ribbon;
            this.txtNeutralZoneComfortDiff.Name = "txtNeutralZoneComfortDiff";
            this.txtNeutralZoneComfortDiff.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtNeutralZoneComfortDiff.Properties.Appearance.Font");
            this.txtNeutralZoneComfortDiff.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtNeutralZoneComfortDiff.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneComfortDiff.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneComfortDiff.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtNeutralZoneComfortDiff.Properties.Mask.EditMask");
            this.txtNeutralZoneComfortDiff.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtNeutralZoneComfortDiff.Properties.Mask.MaskType");
            this.txtNeutralZoneComfortDiff.Properties.MaxLength = 4;
            this.txtNeutralZoneComfortDiff.Leave += new System.EventHandler(this.txtNeutralZoneSetpointComfort_Leave);
            // 
            // labelControl26
            // 
            this.labelControl26.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl26.Appearance.Font");
            this.labelControl26.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl26.Appearance.Options.UseFont = true;
            this.labelControl26.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl26, "labelControl26");
            this.labelControl26.Name = "labelControl26";
            // 
            // lblUnit15
            // 
            this.lblUnit15.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit15.Appearance.Font");
            this.lblUnit15.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit15.Appearance.Options.UseFont = true;
            this.lblUnit15.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit15, "lblUnit15");
            this.lblUnit15.Name = "lblUnit15";
            // 
            // txtNeutralZoneComfort
            // 
            MasterValuePopupResources.ApplyResources(this.txtNeutralZoneComfort, "txtNeutralZoneComfort");
            this.txtNeutralZoneComfort.MenuManager = this.ribbon;
            this.txtNeutralZoneComfort.Name = "txtNeutralZoneComfort";
            this.txtNeutralZoneComfort.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtNeutralZoneComfort.Properties.Appearance.Font");
            this.txtNeutralZoneComfort.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtNeutralZoneComfort.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneComfort.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneComfort.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtNeutralZoneComfort.Properties.Mask.EditMask");
            this.txtNeutralZoneComfort.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtNeutralZoneComfort.Properties.Mask.MaskType");
            this.txtNeutralZoneComfort.Properties.MaxLength = 4;
            this.txtNeutralZoneComfort.Leave += new System.EventHandler(this.txtNeutralZoneSetpointComfort_Leave);
            // 
            // labelControl18
            // 
            this.labelControl18.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl18.Appearance.Font");
            this.labelControl18.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl18.Appearance.Options.UseFont = true;
            this.labelControl18.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl18, "labelControl18");
            this.labelControl18.Name = "labelControl18";
            // 
            // lblUnit14
            // 
            this.lblUnit14.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit14.Appearance.Font");
            this.lblUnit14.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit14.Appearance.Options.UseFont = true;
            this.lblUnit14.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit14, "lblUnit14");
            this.lblUnit14.Name = "lblUnit14";
            // 
            // txtNeutralZoneStandbyDiff
            // 
            MasterValuePopupResources.ApplyResources(this.txtNeutralZoneStandbyDiff, "txtNeutralZoneStandbyDiff");
            this.txtNeutralZoneStandbyDiff.MenuManager = this.ribbon;
            this.txtNeutralZoneStandbyDiff.Name = "txtNeutralZoneStandbyDiff";
            this.txtNeutralZoneStandbyDiff.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtNeutralZoneStandbyDiff.Properties.Appearance.Font");
            this.txtNeutralZoneStandbyDiff.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtNeutralZoneStandbyDiff.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneStandbyDiff.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneStandbyDiff.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtNeutralZoneStandbyDiff.Properties.Mask.EditMask");
            this.txtNeutralZoneStandbyDiff.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtNeutralZoneStandbyDiff.Properties.Mask.MaskType");
            this.txtNeutralZoneStandbyDiff.Properties.MaxLength = 4;
            this.txtNeutralZoneStandbyDiff.Leave += new System.EventHandler(this.txtNeutralZoneSetpointStandby_Leave);
            // 
            // labelControl22
            // 
            this.labelControl22.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl22.Appearance.Font");
            this.labelControl22.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl22.Appearance.Options.UseFont = true;
            this.labelControl22.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl22, "labelControl22");
            this.labelControl22.Name = "labelControl22";
            // 
            // lblUnit13
            // 
            this.lblUnit13.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit13.Appearance.Font");
            this.lblUnit13.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit13.Appearance.Options.UseFont = true;
            this.lblUnit13.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit13, "lblUnit13");
            this.lblUnit13.Name = "lblUnit13";
            // 
            // txtNeutralZoneStandby
            // 
            MasterValuePopupResources.ApplyResources(this.txtNeutralZoneStandby, "txtNeutralZoneStandby");
            this.txtNeutralZoneStandby.MenuManager = this.ribbon;
            this.txtNeutralZoneStandby.Name = "txtNeutralZoneStandby";
            this.txtNeutralZoneStandby.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtNeutralZoneStandby.Properties.Appearance.Font");
            this.txtNeutralZoneStandby.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtNeutralZoneStandby.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneStandby.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneStandby.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtNeutralZoneStandby.Properties.Mask.EditMask");
            this.txtNeutralZoneStandby.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtNeutralZoneStandby.Properties.Mask.MaskType");
            this.txtNeutralZoneStandby.Properties.MaxLength = 4;
            this.txtNeutralZoneStandby.Leave += new System.EventHandler(this.txtNeutralZoneSetpointStandby_Leave);
            // 
            // labelControl4
            // 
            this.labelControl4.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl4.Appearance.Font");
            this.labelControl4.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl4.Appearance.Options.UseFont = true;
            this.labelControl4.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            // 
            // lblUnit12
            // 
            this.lblUnit12.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit12.Appearance.Font");
            this.lblUnit12.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit12.Appearance.Options.UseFont = true;
            this.lblUnit12.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit12, "lblUnit12");
            this.lblUnit12.Name = "lblUnit12";
            // 
            // txtNeutralZoneEconomyDiff
            // 
            MasterValuePopupResources.ApplyResources(this.txtNeutralZoneEconomyDiff, "txtNeutralZoneEconomyDiff");
            this.txtNeutralZoneEconomyDiff.MenuManager = this.ribbon;
            this.txtNeutralZoneEconomyDiff.Name = "txtNeutralZoneEconomyDiff";
            this.txtNeutralZoneEconomyDiff.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtNeutralZoneEconomyDiff.Properties.Appearance.Font");
            this.txtNeutralZoneEconomyDiff.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtNeutralZoneEconomyDiff.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneEconomyDiff.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneEconomyDiff.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtNeutralZoneEconomyDiff.Properties.Mask.EditMask");
            this.txtNeutralZoneEconomyDiff.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtNeutralZoneEconomyDiff.Properties.Mask.MaskType");
            this.txtNeutralZoneEconomyDiff.Properties.MaxLength = 4;
            this.txtNeutralZoneEconomyDiff.Leave += new System.EventHandler(this.txtNeutralZoneSetpointEconomy_Leave);
            // 
            // labelControl13
            // 
            this.labelControl13.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl13.Appearance.Font");
            this.labelControl13.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl13.Appearance.Options.UseFont = true;
            this.labelControl13.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl13, "labelControl13");
            this.labelControl13.Name = "labelControl13";
            // 
            // lblUnit11
            // 
            this.lblUnit11.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit11.Appearance.Font");
            this.lblUnit11.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit11.Appearance.Options.UseFont = true;
            this.lblUnit11.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit11, "lblUnit11");
            this.lblUnit11.Name = "lblUnit11";
            // 
            // txtNeutralZoneEconomy
            // 
            MasterValuePopupResources.ApplyResources(this.txtNeutralZoneEconomy, "txtNeutralZoneEconomy");
            this.txtNeutralZoneEconomy.MenuManager = this.ribbon;
            this.txtNeutralZoneEconomy.Name = "txtNeutralZoneEconomy";
            this.txtNeutralZoneEconomy.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtNeutralZoneEconomy.Properties.Appearance.Font");
            this.txtNeutralZoneEconomy.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtNeutralZoneEconomy.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneEconomy.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneEconomy.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtNeutralZoneEconomy.Properties.Mask.EditMask");
            this.txtNeutralZoneEconomy.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtNeutralZoneEconomy.Properties.Mask.MaskType");
            this.txtNeutralZoneEconomy.Properties.MaxLength = 4;
            this.txtNeutralZoneEconomy.Leave += new System.EventHandler(this.txtNeutralZoneSetpointEconomy_Leave);
            // 
            // labelControl9
            // 
            this.labelControl9.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl9.Appearance.Font");
            this.labelControl9.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl9.Appearance.Options.UseFont = true;
            this.labelControl9.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl9, "labelControl9");
            this.labelControl9.Name = "labelControl9";
            // 
            // lblUnit10
            // 
            this.lblUnit10.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit10.Appearance.Font");
            this.lblUnit10.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit10.Appearance.Options.UseFont = true;
            this.lblUnit10.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit10, "lblUnit10");
            this.lblUnit10.Name = "lblUnit10";
            // 
            // txtNeutralZoneProtectionDiff
            // 
            MasterValuePopupResources.ApplyResources(this.txtNeutralZoneProtectionDiff, "txtNeutralZoneProtectionDiff");
            this.txtNeutralZoneProtectionDiff.MenuManager = this.ribbon;
            this.txtNeutralZoneProtectionDiff.Name = "txtNeutralZoneProtectionDiff";
            this.txtNeutralZoneProtectionDiff.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtNeutralZoneProtectionDiff.Properties.Appearance.Font");
            this.txtNeutralZoneProtectionDiff.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtNeutralZoneProtectionDiff.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneProtectionDiff.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneProtectionDiff.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtNeutralZoneProtectionDiff.Properties.Mask.EditMask");
            this.txtNeutralZoneProtectionDiff.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtNeutralZoneProtectionDiff.Properties.Mask.MaskType");
            this.txtNeutralZoneProtectionDiff.Properties.MaxLength = 4;
            this.txtNeutralZoneProtectionDiff.Leave += new System.EventHandler(this.txtNeutralZoneSetpointProtection_Leave);
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl3.Appearance.Font");
            this.labelControl3.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl3.Appearance.Options.UseFont = true;
            this.labelControl3.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            // 
            // lblUnit9
            // 
            this.lblUnit9.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit9.Appearance.Font");
            this.lblUnit9.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit9.Appearance.Options.UseFont = true;
            this.lblUnit9.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit9, "lblUnit9");
            this.lblUnit9.Name = "lblUnit9";
            // 
            // txtNeutralZoneProtection
            // 
            MasterValuePopupResources.ApplyResources(this.txtNeutralZoneProtection, "txtNeutralZoneProtection");
            this.txtNeutralZoneProtection.MenuManager = this.ribbon;
            this.txtNeutralZoneProtection.Name = "txtNeutralZoneProtection";
            this.txtNeutralZoneProtection.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtNeutralZoneProtection.Properties.Appearance.Font");
            this.txtNeutralZoneProtection.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtNeutralZoneProtection.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneProtection.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneProtection.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtNeutralZoneProtection.Properties.Mask.EditMask");
            this.txtNeutralZoneProtection.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtNeutralZoneProtection.Properties.Mask.MaskType");
            this.txtNeutralZoneProtection.Properties.MaxLength = 4;
            this.txtNeutralZoneProtection.Leave += new System.EventHandler(this.txtNeutralZoneSetpointProtection_Leave);
            // 
            // labelControl21
            // 
            this.labelControl21.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl21.Appearance.Font");
            this.labelControl21.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl21.Appearance.Options.UseFont = true;
            this.labelControl21.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl21, "labelControl21");
            this.labelControl21.Name = "labelControl21";
            // 
            // labelControl20
            // 
            this.labelControl20.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl20.Appearance.Font");
            this.labelControl20.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl20.Appearance.Options.UseFont = true;
            this.labelControl20.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl20, "labelControl20");
            this.labelControl20.Name = "labelControl20";
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl1.Appearance.Font");
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl2.Appearance.Font");
            this.labelControl2.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // 
            // lblUnit8
            // 
            this.lblUnit8.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit8.Appearance.Font");
            this.lblUnit8.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit8.Appearance.Options.UseFont = true;
            this.lblUnit8.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit8, "lblUnit8");
            this.lblUnit8.Name = "lblUnit8";
            // 
            // lblUnit7
            // 
            this.lblUnit7.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit7.Appearance.Font");
            this.lblUnit7.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit7.Appearance.Options.UseFont = true;
            this.lblUnit7.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit7, "lblUnit7");
            this.lblUnit7.Name = "lblUnit7";
            // 
            // txtSetpointProtectionSummerMaster
            // 
            MasterValuePopupResources.ApplyResources(this.txtSetpointProtectionSummerMaster, "txtSetpointProtectionSummerMaster");
            this.txtSetpointProtectionSummerMaster.MenuManager = this.ribbon;
            this.txtSetpointProtectionSummerMaster.Name = "txtSetpointProtectionSummerMaster";
            this.txtSetpointProtectionSummerMaster.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtSetpointProtectionSummerMaster.Properties.Appearance.Font");
            this.txtSetpointProtectionSummerMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtSetpointProtectionSummerMaster.Properties.Appearance.Options.UseFont = true;
            this.txtSetpointProtectionSummerMaster.Properties.Appearance.Options.UseForeColor = true;
            this.txtSetpointProtectionSummerMaster.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtSetpointProtectionSummerMaster.Properties.Mask.EditMask");
            this.txtSetpointProtectionSummerMaster.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtSetpointProtectionSummerMaster.Properties.Mask.MaskType");
            this.txtSetpointProtectionSummerMaster.Properties.MaxLength = 4;
            this.txtSetpointProtectionSummerMaster.Leave += new System.EventHandler(this.txtSetpointProtectionSummerMaster_Leave);
            // 
            // txtSetpointEconomySummerMaster
            // 
            MasterValuePopupResources.ApplyResources(this.txtSetpointEconomySummerMaster, "txtSetpointEconomySummerMaster");
            this.txtSetpointEconomySummerMaster.MenuManager = this.ribbon;
            this.txtSetpointEconomySummerMaster.Name = "txtSetpointEconomySummerMaster";
            this.txtSetpointEconomySummerMaster.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtSetpointEconomySummerMaster.Properties.Appearance.Font");
            this.txtSetpointEconomySummerMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtSetpointEconomySummerMaster.Properties.Appearance.Options.UseFont = true;
            this.txtSetpointEconomySummerMaster.Properties.Appearance.Options.UseForeColor = true;
            this.txtSetpointEconomySummerMaster.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtSetpointEconomySummerMaster.Properties.Mask.EditMask");
            this.txtSetpointEconomySummerMaster.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtSetpointEconomySummerMaster.Properties.Mask.MaskType");
            this.txtSetpointEconomySummerMaster.Properties.MaxLength = 4;
            this.txtSetpointEconomySummerMaster.Leave += new System.EventHandler(this.txtSetpointEconomySummerMaster_Leave);
            // 
            // labelControl5
            // 
            this.labelControl5.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl5.Appearance.Font");
            this.labelControl5.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl5.Appearance.Options.UseFont = true;
            this.labelControl5.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            // 
            // labelControl6
            // 
            this.labelControl6.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl6.Appearance.Font");
            this.labelControl6.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl6.Appearance.Options.UseFont = true;
            this.labelControl6.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl6, "labelControl6");
            this.labelControl6.Name = "labelControl6";
            // 
            // lblUnit6
            // 
            this.lblUnit6.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit6.Appearance.Font");
            this.lblUnit6.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit6.Appearance.Options.UseFont = true;
            this.lblUnit6.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit6, "lblUnit6");
            this.lblUnit6.Name = "lblUnit6";
            // 
            // lblUnit5
            // 
            this.lblUnit5.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit5.Appearance.Font");
            this.lblUnit5.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit5.Appearance.Options.UseFont = true;
            this.lblUnit5.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit5, "lblUnit5");
            this.lblUnit5.Name = "lblUnit5";
            // 
            // txtSetpointStandbySummerMaster
            // 
            MasterValuePopupResources.ApplyResources(this.txtSetpointStandbySummerMaster, "txtSetpointStandbySummerMaster");
            this.txtSetpointStandbySummerMaster.MenuManager = this.ribbon;
            this.txtSetpointStandbySummerMaster.Name = "txtSetpointStandbySummerMaster";
            this.txtSetpointStandbySummerMaster.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtSetpointStandbySummerMaster.Properties.Appearance.Font");
            this.txtSetpointStandbySummerMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtSetpointStandbySummerMaster.Properties.Appearance.Options.UseFont = true;
            this.txtSetpointStandbySummerMaster.Properties.Appearance.Options.UseForeColor = true;
            this.txtSetpointStandbySummerMaster.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtSetpointStandbySummerMaster.Properties.Mask.EditMask");
            this.txtSetpointStandbySummerMaster.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtSetpointStandbySummerMaster.Properties.Mask.MaskType");
            this.txtSetpointStandbySummerMaster.Properties.MaxLength = 4;
            this.txtSetpointStandbySummerMaster.Leave += new System.EventHandler(this.txtSetpointStandbySummerMaster_Leave);
            // 
            // txtSetpointComfortSummerMaster
            // 
            MasterValuePopupResources.ApplyResources(this.txtSetpointComfortSummerMaster, "txtSetpointComfortSummerMaster");
            this.txtSetpointComfortSummerMaster.MenuManager = this.ribbon;
            this.txtSetpointComfortSummerMaster.Name = "txtSetpointComfortSummerMaster";
            this.txtSetpointComfortSummerMaster.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtSetpointComfortSummerMaster.Properties.Appearance.Font");
            this.txtSetpointComfortSummerMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtSetpointComfortSummerMaster.Properties.Appearance.Options.UseFont = true;
            this.txtSetpointComfortSummerMaster.Properties.Appearance.Options.UseForeColor = true;
            this.txtSetpointComfortSummerMaster.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtSetpointComfortSummerMaster.Properties.Mask.EditMask");
            this.txtSetpointComfortSummerMaster.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtSetpointComfortSummerMaster.Properties.Mask.MaskType");
            this.txtSetpointComfortSummerMaster.Properties.MaxLength = 4;
            this.txtSetpointComfortSummerMaster.Leave += new System.EventHandler(this.txtSetpointComfortSummerMaster_Leave);
            // 
            // labelControl16
            // 
            this.labelControl16.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl16.Appearance.Font");
            this.labelControl16.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl16.Appearance.Options.UseFont = true;
            this.labelControl16.Appearance.Options.UseForeColor = true;
            this.labelControl16.Appearance.Options.UseTextOptions = true;
            this.labelControl16.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            MasterValuePopupResources.ApplyResources(this.labelControl16, "labelControl16");
            this.labelControl16.Name = "labelControl16";
            // 
            // cboSummerWinter
            // 
            MasterValuePopupResources.ApplyResources(this.cboSummerWinter, "cboSummerWinter");
            this.cboSummerWinter.MenuManager = this.ribbon;
            this.cboSummerWinter.Name = "cboSummerWinter";
            this.cboSummerWinter.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboSummerWinter.Properties.Appearance.Font");
            this.cboSummerWinter.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboSummerWinter.Properties.Appearance.Options.UseFont = true;
            this.cboSummerWinter.Properties.Appearance.Options.UseForeColor = true;
            this.cboSummerWinter.Properties.AppearanceDisabled.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboSummerWinter.Properties.AppearanceDisabled.Font");
            this.cboSummerWinter.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboSummerWinter.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboSummerWinter.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboSummerWinter.Properties.AppearanceDropDown.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboSummerWinter.Properties.AppearanceDropDown.Font");
            this.cboSummerWinter.Properties.AppearanceDropDown.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboSummerWinter.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboSummerWinter.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboSummerWinter.Properties.AppearanceFocused.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboSummerWinter.Properties.AppearanceFocused.Font");
            this.cboSummerWinter.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboSummerWinter.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboSummerWinter.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboSummerWinter.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboSummerWinter.Properties.AppearanceReadOnly.Font");
            this.cboSummerWinter.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboSummerWinter.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboSummerWinter.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboSummerWinter.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton((DevExpress.XtraEditors.Controls.ButtonPredefines)MasterValuePopupResources.GetObject("cboSummerWinter.Properties.Buttons"))});
            this.cboSummerWinter.Properties.Items.AddRange(new object[] {
        MasterValuePopupResources.GetString("cboSummerWinter.Properties.Items"),
        MasterValuePopupResources.GetString("cboSummerWinter.Properties.Items1")});
            this.cboSummerWinter.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboSummerWinter.SelectedIndexChanged += new System.EventHandler(this.cboSummerWinter_SelectedIndexChanged);
            // 
            // labelControl15
            // 
            this.labelControl15.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl15.Appearance.Font");
            this.labelControl15.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl15.Appearance.Options.UseFont = true;
            this.labelControl15.Appearance.Options.UseForeColor = true;
            this.labelControl15.Appearance.Options.UseTextOptions = true;
            this.labelControl15.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            MasterValuePopupResources.ApplyResources(this.labelControl15, "labelControl15");
            this.labelControl15.Name = "labelControl15";
            // 
            // cboThermostatMode
            // 
            MasterValuePopupResources.ApplyResources(this.cboThermostatMode, "cboThermostatMode");
            this.cboThermostatMode.MenuManager = this.ribbon;
            this.cboThermostatMode.Name = "cboThermostatMode";
            this.cboThermostatMode.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboThermostatMode.Properties.Appearance.Font");
            this.cboThermostatMode.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboThermostatMode.Properties.Appearance.Options.UseFont = true;
            this.cboThermostatMode.Properties.Appearance.Options.UseForeColor = true;
            this.cboThermostatMode.Properties.AppearanceDisabled.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboThermostatMode.Properties.AppearanceDisabled.Font");
            this.cboThermostatMode.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboThermostatMode.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboThermostatMode.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboThermostatMode.Properties.AppearanceDropDown.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboThermostatMode.Properties.AppearanceDropDown.Font");
            this.cboThermostatMode.Properties.AppearanceDropDown.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboThermostatMode.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboThermostatMode.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboThermostatMode.Properties.AppearanceFocused.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboThermostatMode.Properties.AppearanceFocused.Font");
            this.cboThermostatMode.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboThermostatMode.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboThermostatMode.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboThermostatMode.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboThermostatMode.Properties.AppearanceReadOnly.Font");
            this.cboThermostatMode.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboThermostatMode.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboThermostatMode.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboThermostatMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton((DevExpress.XtraEditors.Controls.ButtonPredefines)MasterValuePopupResources.GetObject("cboThermostatMode.Properties.Buttons"))});
            this.cboThermostatMode.Properties.Items.AddRange(new object[] {
        MasterValuePopupResources.GetString("cboThermostatMode.Properties.Items"),
        MasterValuePopupResources.GetString("cboThermostatMode.Properties.Items1"),
        MasterValuePopupResources.GetString("cboThermostatMode.Properties.Items2"),
        MasterValuePopupResources.GetString("cboThermostatMode.Properties.Items3")});
            this.cboThermostatMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboThermostatMode.SelectedIndexChanged += new System.EventHandler(this.cboThermostatMode_SelectedIndexChanged);
            // 
            // labelControl11
            // 
            this.labelControl11.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl11.Appearance.Font");
            this.labelControl11.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl11.Appearance.Options.UseFont = true;
            this.labelControl11.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl11, "labelControl11");
            this.labelControl11.Name = "labelControl11";
            // 
            // labelControl12
            // 
            this.labelControl12.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl12.Appearance.Font");
            this.labelControl12.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl12.Appearance.Options.UseFont = true;
            this.labelControl12.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl12, "labelControl12");
            this.labelControl12.Name = "labelControl12";
            // 
            // lblUnit4
            // 
            this.lblUnit4.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit4.Appearance.Font");
            this.lblUnit4.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit4.Appearance.Options.UseFont = true;
            this.lblUnit4.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit4, "lblUnit4");
            this.lblUnit4.Name = "lblUnit4";
            // 
            // lblUnit3
            // 
            this.lblUnit3.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit3.Appearance.Font");
            this.lblUnit3.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit3.Appearance.Options.UseFont = true;
            this.lblUnit3.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit3, "lblUnit3");
            this.lblUnit3.Name = "lblUnit3";
            // 
            // txtSetpointProtectionWinterMaster
            // 
            MasterValuePopupResources.ApplyResources(this.txtSetpointProtectionWinterMaster, "txtSetpointProtectionWinterMaster");
            this.txtSetpointProtectionWinterMaster.MenuManager = this.ribbon;
            this.txtSetpointProtectionWinterMaster.Name = "txtSetpointProtectionWinterMaster";
            this.txtSetpointProtectionWinterMaster.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtSetpointProtectionWinterMaster.Properties.Appearance.Font");
            this.txtSetpointProtectionWinterMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtSetpointProtectionWinterMaster.Properties.Appearance.Options.UseFont = true;
            this.txtSetpointProtectionWinterMaster.Properties.Appearance.Options.UseForeColor = true;
            this.txtSetpointProtectionWinterMaster.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtSetpointProtectionWinterMaster.Properties.Mask.EditMask");
            this.txtSetpointProtectionWinterMaster.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtSetpointProtectionWinterMaster.Properties.Mask.MaskType");
            this.txtSetpointProtectionWinterMaster.Properties.MaxLength = 4;
            this.txtSetpointProtectionWinterMaster.Leave += new System.EventHandler(this.txtSetpointProtectionWinterMaster_Leave);
            // 
            // txtSetpointEconomyWinterMaster
            // 
            MasterValuePopupResources.ApplyResources(this.txtSetpointEconomyWinterMaster, "txtSetpointEconomyWinterMaster");
            this.txtSetpointEconomyWinterMaster.MenuManager = this.ribbon;
            this.txtSetpointEconomyWinterMaster.Name = "txtSetpointEconomyWinterMaster";
            this.txtSetpointEconomyWinterMaster.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtSetpointEconomyWinterMaster.Properties.Appearance.Font");
            this.txtSetpointEconomyWinterMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtSetpointEconomyWinterMaster.Properties.Appearance.Options.UseFont = true;
            this.txtSetpointEconomyWinterMaster.Properties.Appearance.Options.UseForeColor = true;
            this.txtSetpointEconomyWinterMaster.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtSetpointEconomyWinterMaster.Properties.Mask.EditMask");
            this.txtSetpointEconomyWinterMaster.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtSetpointEconomyWinterMaster.Properties.Mask.MaskType");
            this.txtSetpointEconomyWinterMaster.Properties.MaxLength = 4;
            this.txtSetpointEconomyWinterMaster.Leave += new System.EventHandler(this.txtSetpointEconomyWinterMaster_Leave);
            // 
            // labelControl7
            // 
            this.labelControl7.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl7.Appearance.Font");
            this.labelControl7.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl7.Appearance.Options.UseFont = true;
            this.labelControl7.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl7, "labelControl7");
            this.labelControl7.Name = "labelControl7";
            // 
            // labelControl8
            // 
            this.labelControl8.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl8.Appearance.Font");
            this.labelControl8.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl8.Appearance.Options.UseFont = true;
            this.labelControl8.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl8, "labelControl8");
            this.labelControl8.Name = "labelControl8";
            // 
            // lblUnit2
            // 
            this.lblUnit2.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit2.Appearance.Font");
            this.lblUnit2.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit2.Appearance.Options.UseFont = true;
            this.lblUnit2.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit2, "lblUnit2");
            this.lblUnit2.Name = "lblUnit2";
            // 
            // lblUnit1
            // 
            this.lblUnit1.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("lblUnit1.Appearance.Font");
            this.lblUnit1.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblUnit1.Appearance.Options.UseFont = true;
            this.lblUnit1.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.lblUnit1, "lblUnit1");
            this.lblUnit1.Name = "lblUnit1";
            // 
            // txtSetpointStandbyWinterMaster
            // 
            MasterValuePopupResources.ApplyResources(this.txtSetpointStandbyWinterMaster, "txtSetpointStandbyWinterMaster");
            this.txtSetpointStandbyWinterMaster.MenuManager = this.ribbon;
            this.txtSetpointStandbyWinterMaster.Name = "txtSetpointStandbyWinterMaster";
            this.txtSetpointStandbyWinterMaster.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtSetpointStandbyWinterMaster.Properties.Appearance.Font");
            this.txtSetpointStandbyWinterMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtSetpointStandbyWinterMaster.Properties.Appearance.Options.UseFont = true;
            this.txtSetpointStandbyWinterMaster.Properties.Appearance.Options.UseForeColor = true;
            this.txtSetpointStandbyWinterMaster.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtSetpointStandbyWinterMaster.Properties.Mask.EditMask");
            this.txtSetpointStandbyWinterMaster.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtSetpointStandbyWinterMaster.Properties.Mask.MaskType");
            this.txtSetpointStandbyWinterMaster.Properties.MaxLength = 4;
            this.txtSetpointStandbyWinterMaster.Leave += new System.EventHandler(this.txtSetpointStandbyWinterMaster_Leave);
            // 
            // txtSetpointComfortWinterMaster
            // 
            MasterValuePopupResources.ApplyResources(this.txtSetpointComfortWinterMaster, "txtSetpointComfortWinterMaster");
            this.txtSetpointComfortWinterMaster.MenuManager = this.ribbon;
            this.txtSetpointComfortWinterMaster.Name = "txtSetpointComfortWinterMaster";
            this.txtSetpointComfortWinterMaster.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtSetpointComfortWinterMaster.Properties.Appearance.Font");
            this.txtSetpointComfortWinterMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtSetpointComfortWinterMaster.Properties.Appearance.Options.UseFont = true;
            this.txtSetpointComfortWinterMaster.Properties.Appearance.Options.UseForeColor = true;
            this.txtSetpointComfortWinterMaster.Properties.Mask.EditMask = MasterValuePopupResources.GetString("txtSetpointComfortWinterMaster.Properties.Mask.EditMask");
            this.txtSetpointComfortWinterMaster.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)MasterValuePopupResources.GetObject("txtSetpointComfortWinterMaster.Properties.Mask.MaskType");
            this.txtSetpointComfortWinterMaster.Properties.MaxLength = 4;
            this.txtSetpointComfortWinterMaster.Leave += new System.EventHandler(this.txtSetpointComfortWinterMaster_Leave);
            // 
            // navBarGroupControlContainer3
            // 
            this.navBarGroupControlContainer3.Controls.Add(this.pnFancoilA);
            this.navBarGroupControlContainer3.Controls.Add(this.cboCheckoutForceSpeed);
            this.navBarGroupControlContainer3.Controls.Add(this.labelControl30);
            this.navBarGroupControlContainer3.Controls.Add(this.pnFancoilB);
            this.navBarGroupControlContainer3.Name = "navBarGroupControlContainer3";
            MasterValuePopupResources.ApplyResources(this.navBarGroupControlContainer3, "navBarGroupControlContainer3");
            // 
            // pnFancoilA
            // 
            this.pnFancoilA.Controls.Add(this.rdgA);
            MasterValuePopupResources.ApplyResources(this.pnFancoilA, "pnFancoilA");
            this.pnFancoilA.Name = "pnFancoilA";
            // 
            // rdgA
            // 
            MasterValuePopupResources.ApplyResources(this.rdgA, "rdgA");
            this.rdgA.MenuManager = this.ribbon;
            this.rdgA.Name = "rdgA";
            this.rdgA.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.rdgA.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("rdgA.Properties.Appearance.Font");
            this.rdgA.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.rdgA.Properties.Appearance.Options.UseBackColor = true;
            this.rdgA.Properties.Appearance.Options.UseFont = true;
            this.rdgA.Properties.Appearance.Options.UseForeColor = true;
            this.rdgA.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.rdgA.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
        new DevExpress.XtraEditors.Controls.RadioGroupItem((object)MasterValuePopupResources.GetObject("rdgA.Properties.Items"), MasterValuePopupResources.GetString("rdgA.Properties.Items1")),
        new DevExpress.XtraEditors.Controls.RadioGroupItem((object)MasterValuePopupResources.GetObject("rdgA.Properties.Items2"), MasterValuePopupResources.GetString("rdgA.Properties.Items3")),
        new DevExpress.XtraEditors.Controls.RadioGroupItem((object)MasterValuePopupResources.GetObject("rdgA.Properties.Items4"), MasterValuePopupResources.GetString("rdgA.Properties.Items5")),
        new DevExpress.XtraEditors.Controls.RadioGroupItem((object)MasterValuePopupResources.GetObject("rdgA.Properties.Items6"), MasterValuePopupResources.GetString("rdgA.Properties.Items7")),
        new DevExpress.XtraEditors.Controls.RadioGroupItem((object)MasterValuePopupResources.GetObject("rdgA.Properties.Items8"), MasterValuePopupResources.GetString("rdgA.Properties.Items9"))});
            this.rdgA.SelectedIndexChanged += new System.EventHandler(this.rdgA_SelectedIndexChanged);
            // 
            // cboCheckoutForceSpeed
            // 
            MasterValuePopupResources.ApplyResources(this.cboCheckoutForceSpeed, "cboCheckoutForceSpeed");
            this.cboCheckoutForceSpeed.MenuManager = this.ribbon;
            this.cboCheckoutForceSpeed.Name = "cboCheckoutForceSpeed";
            this.cboCheckoutForceSpeed.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboCheckoutForceSpeed.Properties.Appearance.Font");
            this.cboCheckoutForceSpeed.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboCheckoutForceSpeed.Properties.Appearance.Options.UseFont = true;
            this.cboCheckoutForceSpeed.Properties.Appearance.Options.UseForeColor = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceDisabled.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboCheckoutForceSpeed.Properties.AppearanceDisabled.Font");
            this.cboCheckoutForceSpeed.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboCheckoutForceSpeed.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceDropDown.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboCheckoutForceSpeed.Properties.AppearanceDropDown.Font");
            this.cboCheckoutForceSpeed.Properties.AppearanceDropDown.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboCheckoutForceSpeed.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceFocused.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboCheckoutForceSpeed.Properties.AppearanceFocused.Font");
            this.cboCheckoutForceSpeed.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboCheckoutForceSpeed.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboCheckoutForceSpeed.Properties.AppearanceReadOnly.Font");
            this.cboCheckoutForceSpeed.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboCheckoutForceSpeed.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboCheckoutForceSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton((DevExpress.XtraEditors.Controls.ButtonPredefines)MasterValuePopupResources.GetObject("cboCheckoutForceSpeed.Properties.Buttons"))});
            this.cboCheckoutForceSpeed.Properties.Items.AddRange(new object[] {
        MasterValuePopupResources.GetString("cboCheckoutForceSpeed.Properties.Items"),
        MasterValuePopupResources.GetString("cboCheckoutForceSpeed.Properties.Items1"),
        MasterValuePopupResources.GetString("cboCheckoutForceSpeed.Properties.Items2")});
            this.cboCheckoutForceSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboCheckoutForceSpeed.SelectedIndexChanged += new System.EventHandler(this.cboCheckoutForceSpeed_SelectedIndexChanged);
            // 
            // labelControl30
            // 
            this.labelControl30.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl30.Appearance.Font");
            this.labelControl30.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl30.Appearance.Options.UseFont = true;
            this.labelControl30.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl30, "labelControl30");
            this.labelControl30.Name = "labelControl30";
            // 
            // pnFancoilB
            // 
            this.pnFancoilB.Controls.Add(this.labelControl17);
            this.pnFancoilB.Controls.Add(this.txtMaxProportionalSpeed);
            this.pnFancoilB.Controls.Add(this.rdgB);
            MasterValuePopupResources.ApplyResources(this.pnFancoilB, "pnFancoilB");
            this.pnFancoilB.Name = "pnFancoilB";
            // 
            // labelControl17
            // 
            this.labelControl17.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl17.Appearance.Font");
            this.labelControl17.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl17.Appearance.Options.UseFont = true;
            this.labelControl17.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl17, "labelControl17");
            this.labelControl17.Name = "labelControl17";
            // 
            // txtMaxProportionalSpeed
            // 
            MasterValuePopupResources.ApplyResources(this.txtMaxProportionalSpeed, "txtMaxProportionalSpeed");
            this.txtMaxProportionalSpeed.MenuManager = this.ribbon;
            this.txtMaxProportionalSpeed.Name = "txtMaxProportionalSpeed";
            this.txtMaxProportionalSpeed.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("txtMaxProportionalSpeed.Properties.Appearance.Font");
            this.txtMaxProportionalSpeed.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtMaxProportionalSpeed.Properties.Appearance.Options.UseFont = true;
            this.txtMaxProportionalSpeed.Properties.Appearance.Options.UseForeColor = true;
            this.txtMaxProportionalSpeed.Properties.MaxLength = 3;
            this.txtMaxProportionalSpeed.Leave += new System.EventHandler(this.txtMaxProportionalSpeed_Leave);
            // 
            // rdgB
            // 
            MasterValuePopupResources.ApplyResources(this.rdgB, "rdgB");
            this.rdgB.MenuManager = this.ribbon;
            this.rdgB.Name = "rdgB";
            this.rdgB.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.rdgB.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("rdgB.Properties.Appearance.Font");
            this.rdgB.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.rdgB.Properties.Appearance.Options.UseBackColor = true;
            this.rdgB.Properties.Appearance.Options.UseFont = true;
            this.rdgB.Properties.Appearance.Options.UseForeColor = true;
            this.rdgB.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.rdgB.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
        new DevExpress.XtraEditors.Controls.RadioGroupItem((object)MasterValuePopupResources.GetObject("rdgB.Properties.Items"), MasterValuePopupResources.GetString("rdgB.Properties.Items1")),
        new DevExpress.XtraEditors.Controls.RadioGroupItem((object)MasterValuePopupResources.GetObject("rdgB.Properties.Items2"), MasterValuePopupResources.GetString("rdgB.Properties.Items3"))});
            this.rdgB.SelectedIndexChanged += new System.EventHandler(this.rdgB_SelectedIndexChanged);
            // 
            // navBarGroupControlContainer4
            // 
            this.navBarGroupControlContainer4.Controls.Add(this.labelControl29);
            this.navBarGroupControlContainer4.Controls.Add(this.cboCheckoutDisabling);
            this.navBarGroupControlContainer4.Controls.Add(this.panelControl1);
            this.navBarGroupControlContainer4.Name = "navBarGroupControlContainer4";
            MasterValuePopupResources.ApplyResources(this.navBarGroupControlContainer4, "navBarGroupControlContainer4");
            // 
            // labelControl29
            // 
            this.labelControl29.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("labelControl29.Appearance.Font");
            this.labelControl29.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.labelControl29.Appearance.Options.UseFont = true;
            this.labelControl29.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.labelControl29, "labelControl29");
            this.labelControl29.Name = "labelControl29";
            // 
            // cboCheckoutDisabling
            // 
            MasterValuePopupResources.ApplyResources(this.cboCheckoutDisabling, "cboCheckoutDisabling");
            this.cboCheckoutDisabling.MenuManager = this.ribbon;
            this.cboCheckoutDisabling.Name = "cboCheckoutDisabling";
            this.cboCheckoutDisabling.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboCheckoutDisabling.Properties.Appearance.Font");
            this.cboCheckoutDisabling.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboCheckoutDisabling.Properties.Appearance.Options.UseFont = true;
            this.cboCheckoutDisabling.Properties.Appearance.Options.UseForeColor = true;
            this.cboCheckoutDisabling.Properties.AppearanceDisabled.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboCheckoutDisabling.Properties.AppearanceDisabled.Font");
            this.cboCheckoutDisabling.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboCheckoutDisabling.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboCheckoutDisabling.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboCheckoutDisabling.Properties.AppearanceDropDown.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboCheckoutDisabling.Properties.AppearanceDropDown.Font");
            this.cboCheckoutDisabling.Properties.AppearanceDropDown.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboCheckoutDisabling.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboCheckoutDisabling.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboCheckoutDisabling.Properties.AppearanceFocused.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboCheckoutDisabling.Properties.AppearanceFocused.Font");
            this.cboCheckoutDisabling.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboCheckoutDisabling.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboCheckoutDisabling.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboCheckoutDisabling.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("cboCheckoutDisabling.Properties.AppearanceReadOnly.Font");
            this.cboCheckoutDisabling.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.cboCheckoutDisabling.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboCheckoutDisabling.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboCheckoutDisabling.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton((DevExpress.XtraEditors.Controls.ButtonPredefines)MasterValuePopupResources.GetObject("cboCheckoutDisabling.Properties.Buttons"))});
            this.cboCheckoutDisabling.Properties.Items.AddRange(new object[] {
        MasterValuePopupResources.GetString("cboCheckoutDisabling.Properties.Items"),
        MasterValuePopupResources.GetString("cboCheckoutDisabling.Properties.Items1"),
        MasterValuePopupResources.GetString("cboCheckoutDisabling.Properties.Items2")});
            this.cboCheckoutDisabling.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboCheckoutDisabling.SelectedIndexChanged += new System.EventHandler(this.cboCheckoutDisabling_SelectedIndexChanged);
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.pnDisableManualOperation);
            this.panelControl1.Controls.Add(this.pnDisableFancoil);
            MasterValuePopupResources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // pnDisableManualOperation
            // 
            this.pnDisableManualOperation.Controls.Add(this.ckDisableManualFancoil);
            this.pnDisableManualOperation.Controls.Add(this.ckDisableManualTemperature);
            MasterValuePopupResources.ApplyResources(this.pnDisableManualOperation, "pnDisableManualOperation");
            this.pnDisableManualOperation.Name = "pnDisableManualOperation";
            // 
            // ckDisableManualFancoil
            // 
            MasterValuePopupResources.ApplyResources(this.ckDisableManualFancoil, "ckDisableManualFancoil");
            this.ckDisableManualFancoil.MenuManager = this.ribbon;
            this.ckDisableManualFancoil.Name = "ckDisableManualFancoil";
            this.ckDisableManualFancoil.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableManualFancoil.Properties.Appearance.Font");
            this.ckDisableManualFancoil.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableManualFancoil.Properties.Appearance.Options.UseFont = true;
            this.ckDisableManualFancoil.Properties.Appearance.Options.UseForeColor = true;
            this.ckDisableManualFancoil.Properties.AppearanceDisabled.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableManualFancoil.Properties.AppearanceDisabled.Font");
            this.ckDisableManualFancoil.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableManualFancoil.Properties.AppearanceDisabled.Options.UseFont = true;
            this.ckDisableManualFancoil.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.ckDisableManualFancoil.Properties.AppearanceFocused.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableManualFancoil.Properties.AppearanceFocused.Font");
            this.ckDisableManualFancoil.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableManualFancoil.Properties.AppearanceFocused.Options.UseFont = true;
            this.ckDisableManualFancoil.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.ckDisableManualFancoil.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableManualFancoil.Properties.AppearanceReadOnly.Font");
            this.ckDisableManualFancoil.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableManualFancoil.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.ckDisableManualFancoil.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.ckDisableManualFancoil.Properties.Caption = MasterValuePopupResources.GetString("ckDisableManualFancoil.Properties.Caption");
            this.ckDisableManualFancoil.CheckedChanged += new System.EventHandler(this.ckDisableManualFancoil_CheckedChanged);
            // 
            // ckDisableManualTemperature
            // 
            MasterValuePopupResources.ApplyResources(this.ckDisableManualTemperature, "ckDisableManualTemperature");
            this.ckDisableManualTemperature.MenuManager = this.ribbon;
            this.ckDisableManualTemperature.Name = "ckDisableManualTemperature";
            this.ckDisableManualTemperature.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableManualTemperature.Properties.Appearance.Font");
            this.ckDisableManualTemperature.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableManualTemperature.Properties.Appearance.Options.UseFont = true;
            this.ckDisableManualTemperature.Properties.Appearance.Options.UseForeColor = true;
            this.ckDisableManualTemperature.Properties.AppearanceDisabled.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableManualTemperature.Properties.AppearanceDisabled.Font");
            this.ckDisableManualTemperature.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableManualTemperature.Properties.AppearanceDisabled.Options.UseFont = true;
            this.ckDisableManualTemperature.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.ckDisableManualTemperature.Properties.AppearanceFocused.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableManualTemperature.Properties.AppearanceFocused.Font");
            this.ckDisableManualTemperature.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableManualTemperature.Properties.AppearanceFocused.Options.UseFont = true;
            this.ckDisableManualTemperature.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.ckDisableManualTemperature.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableManualTemperature.Properties.AppearanceReadOnly.Font");
            this.ckDisableManualTemperature.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableManualTemperature.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.ckDisableManualTemperature.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.ckDisableManualTemperature.Properties.Caption = MasterValuePopupResources.GetString("ckDisableManualTemperature.Properties.Caption");
            this.ckDisableManualTemperature.CheckedChanged += new System.EventHandler(this.ckDisableManualTemperature_CheckedChanged);
            // 
            // pnDisableFancoil
            // 
            this.pnDisableFancoil.Controls.Add(this.ckDisableFancoil3);
            this.pnDisableFancoil.Controls.Add(this.ckDisableFancoil2);
            this.pnDisableFancoil.Controls.Add(this.ckDisableFancoil1);
            MasterValuePopupResources.ApplyResources(this.pnDisableFancoil, "pnDisableFancoil");
            this.pnDisableFancoil.Name = "pnDisableFancoil";
            // 
            // ckDisableFancoil3
            // 
            MasterValuePopupResources.ApplyResources(this.ckDisableFancoil3, "ckDisableFancoil3");
            this.ckDisableFancoil3.MenuManager = this.ribbon;
            this.ckDisableFancoil3.Name = "ckDisableFancoil3";
            this.ckDisableFancoil3.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableFancoil3.Properties.Appearance.Font");
            this.ckDisableFancoil3.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableFancoil3.Properties.Appearance.Options.UseFont = true;
            this.ckDisableFancoil3.Properties.Appearance.Options.UseForeColor = true;
            this.ckDisableFancoil3.Properties.AppearanceDisabled.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableFancoil3.Properties.AppearanceDisabled.Font");
            this.ckDisableFancoil3.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableFancoil3.Properties.AppearanceDisabled.Options.UseFont = true;
            this.ckDisableFancoil3.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.ckDisableFancoil3.Properties.AppearanceFocused.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableFancoil3.Properties.AppearanceFocused.Font");
            this.ckDisableFancoil3.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableFancoil3.Properties.AppearanceFocused.Options.UseFont = true;
            this.ckDisableFancoil3.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.ckDisableFancoil3.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableFancoil3.Properties.AppearanceReadOnly.Font");
            this.ckDisableFancoil3.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableFancoil3.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.ckDisableFancoil3.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.ckDisableFancoil3.Properties.Caption = MasterValuePopupResources.GetString("ckDisableFancoil3.Properties.Caption");
            this.ckDisableFancoil3.CheckedChanged += new System.EventHandler(this.ckDisableFancoil3_CheckedChanged);
            // 
            // ckDisableFancoil2
            // 
            MasterValuePopupResources.ApplyResources(this.ckDisableFancoil2, "ckDisableFancoil2");
            this.ckDisableFancoil2.MenuManager = this.ribbon;
            this.ckDisableFancoil2.Name = "ckDisableFancoil2";
            this.ckDisableFancoil2.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableFancoil2.Properties.Appearance.Font");
            this.ckDisableFancoil2.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableFancoil2.Properties.Appearance.Options.UseFont = true;
            this.ckDisableFancoil2.Properties.Appearance.Options.UseForeColor = true;
            this.ckDisableFancoil2.Properties.AppearanceDisabled.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableFancoil2.Properties.AppearanceDisabled.Font");
            this.ckDisableFancoil2.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableFancoil2.Properties.AppearanceDisabled.Options.UseFont = true;
            this.ckDisableFancoil2.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.ckDisableFancoil2.Properties.AppearanceFocused.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableFancoil2.Properties.AppearanceFocused.Font");
            this.ckDisableFancoil2.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableFancoil2.Properties.AppearanceFocused.Options.UseFont = true;
            this.ckDisableFancoil2.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.ckDisableFancoil2.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableFancoil2.Properties.AppearanceReadOnly.Font");
            this.ckDisableFancoil2.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableFancoil2.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.ckDisableFancoil2.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.ckDisableFancoil2.Properties.Caption = MasterValuePopupResources.GetString("ckDisableFancoil2.Properties.Caption");
            this.ckDisableFancoil2.CheckedChanged += new System.EventHandler(this.ckDisableFancoil2_CheckedChanged);
            // 
            // ckDisableFancoil1
            // 
            MasterValuePopupResources.ApplyResources(this.ckDisableFancoil1, "ckDisableFancoil1");
            this.ckDisableFancoil1.MenuManager = this.ribbon;
            this.ckDisableFancoil1.Name = "ckDisableFancoil1";
            this.ckDisableFancoil1.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableFancoil1.Properties.Appearance.Font");
            this.ckDisableFancoil1.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableFancoil1.Properties.Appearance.Options.UseFont = true;
            this.ckDisableFancoil1.Properties.Appearance.Options.UseForeColor = true;
            this.ckDisableFancoil1.Properties.AppearanceDisabled.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableFancoil1.Properties.AppearanceDisabled.Font");
            this.ckDisableFancoil1.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableFancoil1.Properties.AppearanceDisabled.Options.UseFont = true;
            this.ckDisableFancoil1.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.ckDisableFancoil1.Properties.AppearanceFocused.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableFancoil1.Properties.AppearanceFocused.Font");
            this.ckDisableFancoil1.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableFancoil1.Properties.AppearanceFocused.Options.UseFont = true;
            this.ckDisableFancoil1.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.ckDisableFancoil1.Properties.AppearanceReadOnly.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("ckDisableFancoil1.Properties.AppearanceReadOnly.Font");
            this.ckDisableFancoil1.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ckDisableFancoil1.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.ckDisableFancoil1.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.ckDisableFancoil1.Properties.Caption = MasterValuePopupResources.GetString("ckDisableFancoil1.Properties.Caption");
            this.ckDisableFancoil1.CheckedChanged += new System.EventHandler(this.ckDisableFancoil1_CheckedChanged);
            // 
            // navBarGroupControlContainer1
            // 
            this.navBarGroupControlContainer1.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.navBarGroupControlContainer1.Appearance.Options.UseBackColor = true;
            this.navBarGroupControlContainer1.Controls.Add(this.rdgMidSeasonMaster);
            this.navBarGroupControlContainer1.Name = "navBarGroupControlContainer1";
            MasterValuePopupResources.ApplyResources(this.navBarGroupControlContainer1, "navBarGroupControlContainer1");
            // 
            // rdgMidSeasonMaster
            // 
            MasterValuePopupResources.ApplyResources(this.rdgMidSeasonMaster, "rdgMidSeasonMaster");
            this.rdgMidSeasonMaster.MenuManager = this.ribbon;
            this.rdgMidSeasonMaster.Name = "rdgMidSeasonMaster";
            this.rdgMidSeasonMaster.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.rdgMidSeasonMaster.Properties.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("rdgMidSeasonMaster.Properties.Appearance.Font");
            this.rdgMidSeasonMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.rdgMidSeasonMaster.Properties.Appearance.Options.UseBackColor = true;
            this.rdgMidSeasonMaster.Properties.Appearance.Options.UseFont = true;
            this.rdgMidSeasonMaster.Properties.Appearance.Options.UseForeColor = true;
            this.rdgMidSeasonMaster.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.rdgMidSeasonMaster.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
        new DevExpress.XtraEditors.Controls.RadioGroupItem((object)MasterValuePopupResources.GetObject("rdgMidSeasonMaster.Properties.Items"), MasterValuePopupResources.GetString("rdgMidSeasonMaster.Properties.Items1")),
        new DevExpress.XtraEditors.Controls.RadioGroupItem((object)MasterValuePopupResources.GetObject("rdgMidSeasonMaster.Properties.Items2"), MasterValuePopupResources.GetString("rdgMidSeasonMaster.Properties.Items3"))});
            this.rdgMidSeasonMaster.SelectedIndexChanged += new System.EventHandler(this.rdgMidSeason_SelectedIndexChanged);
            // 
            // nvgFancoil
            // 
            this.nvgFancoil.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("nvgFancoil.Appearance.Font");
            this.nvgFancoil.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.nvgFancoil.Appearance.Options.UseFont = true;
            this.nvgFancoil.Appearance.Options.UseForeColor = true;
            this.nvgFancoil.AppearanceBackground.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("nvgFancoil.AppearanceBackground.Font");
            this.nvgFancoil.AppearanceBackground.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.nvgFancoil.AppearanceBackground.Options.UseFont = true;
            this.nvgFancoil.AppearanceBackground.Options.UseForeColor = true;
            this.nvgFancoil.AppearanceHotTracked.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("nvgFancoil.AppearanceHotTracked.Font");
            this.nvgFancoil.AppearanceHotTracked.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.nvgFancoil.AppearanceHotTracked.Options.UseFont = true;
            this.nvgFancoil.AppearanceHotTracked.Options.UseForeColor = true;
            this.nvgFancoil.AppearancePressed.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("nvgFancoil.AppearancePressed.Font");
            this.nvgFancoil.AppearancePressed.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.nvgFancoil.AppearancePressed.Options.UseFont = true;
            this.nvgFancoil.AppearancePressed.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.nvgFancoil, "nvgFancoil");
            this.nvgFancoil.ControlContainer = this.navBarGroupControlContainer3;
            this.nvgFancoil.Expanded = true;
            this.nvgFancoil.GroupClientHeight = 161;
            this.nvgFancoil.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nvgFancoil.Name = "nvgFancoil";
            // 
            // nvgDisable
            // 
            this.nvgDisable.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("nvgDisable.Appearance.Font");
            this.nvgDisable.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.nvgDisable.Appearance.Options.UseFont = true;
            this.nvgDisable.Appearance.Options.UseForeColor = true;
            this.nvgDisable.AppearanceBackground.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("nvgDisable.AppearanceBackground.Font");
            this.nvgDisable.AppearanceBackground.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.nvgDisable.AppearanceBackground.Options.UseFont = true;
            this.nvgDisable.AppearanceBackground.Options.UseForeColor = true;
            this.nvgDisable.AppearanceHotTracked.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("nvgDisable.AppearanceHotTracked.Font");
            this.nvgDisable.AppearanceHotTracked.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.nvgDisable.AppearanceHotTracked.Options.UseFont = true;
            this.nvgDisable.AppearanceHotTracked.Options.UseForeColor = true;
            this.nvgDisable.AppearancePressed.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("nvgDisable.AppearancePressed.Font");
            this.nvgDisable.AppearancePressed.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.nvgDisable.AppearancePressed.Options.UseFont = true;
            this.nvgDisable.AppearancePressed.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.nvgDisable, "nvgDisable");
            this.nvgDisable.ControlContainer = this.navBarGroupControlContainer4;
            this.nvgDisable.GroupClientHeight = 122;
            this.nvgDisable.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nvgDisable.Name = "nvgDisable";
            // 
            // nvgMidSeason
            // 
            MasterValuePopupResources.ApplyResources(this.nvgMidSeason, "nvgMidSeason");
            this.nvgMidSeason.ControlContainer = this.navBarGroupControlContainer1;
            this.nvgMidSeason.Expanded = true;
            this.nvgMidSeason.GroupClientHeight = 80;
            this.nvgMidSeason.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nvgMidSeason.Name = "nvgMidSeason";
            // 
            // pnButtons
            // 
            this.pnButtons.Controls.Add(this.btnCancel);
            this.pnButtons.Controls.Add(this.btnExecute);
            MasterValuePopupResources.ApplyResources(this.pnButtons, "pnButtons");
            this.pnButtons.Name = "pnButtons";
            // 
            // btnCancel
            // 
            this.btnCancel.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("btnCancel.Appearance.Font");
            this.btnCancel.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.btnCancel.Appearance.Options.UseFont = true;
            this.btnCancel.Appearance.Options.UseForeColor = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            MasterValuePopupResources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.ImageOptions.Image = (System.Drawing.Image)MasterValuePopupResources.GetObject("btnCancel.ImageOptions.Image");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnExecute
            // 
            this.btnExecute.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("btnExecute.Appearance.Font");
            this.btnExecute.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.btnExecute.Appearance.Options.UseFont = true;
            this.btnExecute.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.btnExecute, "btnExecute");
            this.btnExecute.ImageOptions.Image = (System.Drawing.Image)MasterValuePopupResources.GetObject("btnExecute.ImageOptions.Image");
            this.btnExecute.Name = "btnExecute";
            this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
            // 
            // simpleButton1
            // 
            this.simpleButton1.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("simpleButton1.Appearance.Font");
            this.simpleButton1.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.simpleButton1.Appearance.Options.UseFont = true;
            this.simpleButton1.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.simpleButton1, "simpleButton1");
            this.simpleButton1.ImageOptions.Image = (System.Drawing.Image)MasterValuePopupResources.GetObject("simpleButton1.ImageOptions.Image");
            this.simpleButton1.Name = "simpleButton1";
            // 
            // simpleButton2
            // 
            this.simpleButton2.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("simpleButton2.Appearance.Font");
            this.simpleButton2.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.simpleButton2.Appearance.Options.UseFont = true;
            this.simpleButton2.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.simpleButton2, "simpleButton2");
            this.simpleButton2.ImageOptions.Image = (System.Drawing.Image)MasterValuePopupResources.GetObject("simpleButton2.ImageOptions.Image");
            this.simpleButton2.Name = "simpleButton2";
            // 
            // simpleButton3
            // 
            this.simpleButton3.Appearance.Font = (System.Drawing.Font)MasterValuePopupResources.GetObject("simpleButton3.Appearance.Font");
            this.simpleButton3.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.simpleButton3.Appearance.Options.UseFont = true;
            this.simpleButton3.Appearance.Options.UseForeColor = true;
            MasterValuePopupResources.ApplyResources(this.simpleButton3, "simpleButton3");
            this.simpleButton3.ImageOptions.Image = (System.Drawing.Image)MasterValuePopupResources.GetObject("simpleButton3.ImageOptions.Image");
            this.simpleButton3.Name = "simpleButton3";
            // 
            // MasterValuePopup
            // 
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            MasterValuePopupResources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MasterValuePopup";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.MasterValuePopup_Load);
            ((System.ComponentModel.ISupportInitialize)this.ribbon).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.clientPanel).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.navBarControl1).EndInit();
            this.navBarControl1.ResumeLayout(false);
            this.navBarGroupControlContainer2.ResumeLayout(false);
            this.navBarGroupControlContainer2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneComfortDiff.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneComfort.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneStandbyDiff.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneStandby.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneEconomyDiff.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneEconomy.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneProtectionDiff.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtNeutralZoneProtection.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointProtectionSummerMaster.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointEconomySummerMaster.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointStandbySummerMaster.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointComfortSummerMaster.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.cboSummerWinter.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.cboThermostatMode.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointProtectionWinterMaster.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointEconomyWinterMaster.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointStandbyWinterMaster.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtSetpointComfortWinterMaster.Properties).EndInit();
            this.navBarGroupControlContainer3.ResumeLayout(false);
            this.navBarGroupControlContainer3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pnFancoilA).EndInit();
            this.pnFancoilA.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.rdgA.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.cboCheckoutForceSpeed.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.pnFancoilB).EndInit();
            this.pnFancoilB.ResumeLayout(false);
            this.pnFancoilB.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.txtMaxProportionalSpeed.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.rdgB.Properties).EndInit();
            this.navBarGroupControlContainer4.ResumeLayout(false);
            this.navBarGroupControlContainer4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.cboCheckoutDisabling.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.panelControl1).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.pnDisableManualOperation).EndInit();
            this.pnDisableManualOperation.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.ckDisableManualFancoil.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.ckDisableManualTemperature.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.pnDisableFancoil).EndInit();
            this.pnDisableFancoil.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.ckDisableFancoil3.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.ckDisableFancoil2.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.ckDisableFancoil1.Properties).EndInit();
            this.navBarGroupControlContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.rdgMidSeasonMaster.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.pnButtons).EndInit();
            this.pnButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
