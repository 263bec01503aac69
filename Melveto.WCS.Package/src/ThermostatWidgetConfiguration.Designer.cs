namespace Melveto.WCS.Package
{
  using DevExpress.XtraGrid.Views.Grid;
  using DevExpress.XtraEditors;
  using DevExpress.XtraNavBar;
  using System;
  using System.Windows.Forms;
  partial class ThermostatWidgetConfiguration
  {
    /// <summary>
    /// Required designer variable .
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Codice generato da Progettazione componenti

    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThermostatWidgetConfiguration));
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.navBarControl1 = new DevExpress.XtraNavBar.NavBarControl();
            this.nvgSettings = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarGroupControlContainer2 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.labelControl16 = new DevExpress.XtraEditors.LabelControl();
            this.cboSummerWinter = new DevExpress.XtraEditors.ComboBoxEdit();
            this.navBarGroupControlContainer6 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.rdgMidSeason = new DevExpress.XtraEditors.RadioGroup();
            this.nvgMidSeason = new DevExpress.XtraNavBar.NavBarGroup();
            this.pnFancoilOnOff = new DevExpress.XtraEditors.PanelControl();
            this.cboCheckoutForceSpeed = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl30 = new DevExpress.XtraEditors.LabelControl();
            this.pnFancoilProportional = new DevExpress.XtraEditors.PanelControl();
            this.labelControl17 = new DevExpress.XtraEditors.LabelControl();
            this.txtProporzionaMaxSpeed = new DevExpress.XtraEditors.TextEdit();
            this.rdgProportionalFancoil = new DevExpress.XtraEditors.RadioGroup();
            this.ckDisableManualFancoil = new DevExpress.XtraEditors.CheckEdit();
            this.ckDisableManualTemperature = new DevExpress.XtraEditors.CheckEdit();
            this.ckDisableFancoil3 = new DevExpress.XtraEditors.CheckEdit();
            this.ckDisableFancoil2 = new DevExpress.XtraEditors.CheckEdit();
            this.ckDisableFancoil1 = new DevExpress.XtraEditors.CheckEdit();
            this.pnButtons = new DevExpress.XtraEditors.PanelControl();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl1)).BeginInit();
            this.navBarControl1.SuspendLayout();
            this.navBarGroupControlContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboSummerWinter.Properties)).BeginInit();
            this.navBarGroupControlContainer6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rdgMidSeason.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnFancoilOnOff)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboCheckoutForceSpeed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnFancoilProportional)).BeginInit();
            this.pnFancoilProportional.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtProporzionaMaxSpeed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdgProportionalFancoil.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckDisableManualFancoil.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckDisableManualTemperature.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckDisableFancoil3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckDisableFancoil2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckDisableFancoil1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).BeginInit();
            this.pnButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // clientPanel
            // 
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.clientPanel.Controls.Add(this.navBarControl1);
            this.clientPanel.Name = "clientPanel";
            // 
            // navBarControl1
            // 
            this.navBarControl1.ActiveGroup = this.nvgSettings;
            this.navBarControl1.Appearance.GroupHeader.Font = ((System.Drawing.Font)(resources.GetObject("navBarControl1.Appearance.GroupHeader.Font")));
            this.navBarControl1.Appearance.GroupHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.navBarControl1.Appearance.GroupHeader.Options.UseFont = true;
            this.navBarControl1.Appearance.GroupHeader.Options.UseForeColor = true;
            this.navBarControl1.BackColor = System.Drawing.Color.White;
            this.navBarControl1.ContentButtonHint = null;
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer2);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer6);
            resources.ApplyResources(this.navBarControl1, "navBarControl1");
            this.navBarControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.navBarControl1.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.nvgSettings,
            this.nvgMidSeason});
            this.navBarControl1.Name = "navBarControl1";
            this.navBarControl1.OptionsNavPane.ExpandedWidth = ((int)(resources.GetObject("resource.ExpandedWidth")));
            // 
            // nvgSettings
            // 
            this.nvgSettings.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("nvgSettings.Appearance.Font")));
            this.nvgSettings.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.nvgSettings.Appearance.Options.UseFont = true;
            this.nvgSettings.Appearance.Options.UseForeColor = true;
            this.nvgSettings.AppearanceBackground.Font = ((System.Drawing.Font)(resources.GetObject("nvgSettings.AppearanceBackground.Font")));
            this.nvgSettings.AppearanceBackground.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.nvgSettings.AppearanceBackground.Options.UseFont = true;
            this.nvgSettings.AppearanceBackground.Options.UseForeColor = true;
            this.nvgSettings.AppearanceHotTracked.Font = ((System.Drawing.Font)(resources.GetObject("nvgSettings.AppearanceHotTracked.Font")));
            this.nvgSettings.AppearanceHotTracked.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.nvgSettings.AppearanceHotTracked.Options.UseFont = true;
            this.nvgSettings.AppearanceHotTracked.Options.UseForeColor = true;
            this.nvgSettings.AppearancePressed.Font = ((System.Drawing.Font)(resources.GetObject("nvgSettings.AppearancePressed.Font")));
            this.nvgSettings.AppearancePressed.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.nvgSettings.AppearancePressed.Options.UseFont = true;
            this.nvgSettings.AppearancePressed.Options.UseForeColor = true;
            resources.ApplyResources(this.nvgSettings, "nvgSettings");
            this.nvgSettings.ControlContainer = this.navBarGroupControlContainer2;
            this.nvgSettings.Expanded = true;
            this.nvgSettings.GroupClientHeight = 66;
            this.nvgSettings.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nvgSettings.Name = "nvgSettings";
            // 
            // navBarGroupControlContainer2
            // 
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl16);
            this.navBarGroupControlContainer2.Controls.Add(this.cboSummerWinter);
            this.navBarGroupControlContainer2.Name = "navBarGroupControlContainer2";
            resources.ApplyResources(this.navBarGroupControlContainer2, "navBarGroupControlContainer2");
            // 
            // labelControl16
            // 
            this.labelControl16.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl16.Appearance.Font")));
            this.labelControl16.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl16.Appearance.Options.UseFont = true;
            this.labelControl16.Appearance.Options.UseForeColor = true;
            this.labelControl16.Appearance.Options.UseTextOptions = true;
            this.labelControl16.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.labelControl16, "labelControl16");
            this.labelControl16.Name = "labelControl16";
            // 
            // cboSummerWinter
            // 
            resources.ApplyResources(this.cboSummerWinter, "cboSummerWinter");
            this.cboSummerWinter.Name = "cboSummerWinter";
            this.cboSummerWinter.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cboSummerWinter.Properties.Appearance.Font")));
            this.cboSummerWinter.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboSummerWinter.Properties.Appearance.Options.UseFont = true;
            this.cboSummerWinter.Properties.Appearance.Options.UseForeColor = true;
            this.cboSummerWinter.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("cboSummerWinter.Properties.AppearanceDisabled.Font")));
            this.cboSummerWinter.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboSummerWinter.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboSummerWinter.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboSummerWinter.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("cboSummerWinter.Properties.AppearanceDropDown.Font")));
            this.cboSummerWinter.Properties.AppearanceDropDown.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboSummerWinter.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboSummerWinter.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboSummerWinter.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("cboSummerWinter.Properties.AppearanceFocused.Font")));
            this.cboSummerWinter.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboSummerWinter.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboSummerWinter.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboSummerWinter.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("cboSummerWinter.Properties.AppearanceReadOnly.Font")));
            this.cboSummerWinter.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboSummerWinter.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboSummerWinter.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboSummerWinter.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboSummerWinter.Properties.Buttons"))))});
            this.cboSummerWinter.Properties.Items.AddRange(new object[] {
            resources.GetString("cboSummerWinter.Properties.Items"),
            resources.GetString("cboSummerWinter.Properties.Items1")});
            this.cboSummerWinter.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboSummerWinter.SelectedIndexChanged += new System.EventHandler(this.cboSummerWinter_SelectedIndexChanged);
            // 
            // navBarGroupControlContainer6
            // 
            this.navBarGroupControlContainer6.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.navBarGroupControlContainer6.Appearance.Options.UseBackColor = true;
            this.navBarGroupControlContainer6.Controls.Add(this.rdgMidSeason);
            this.navBarGroupControlContainer6.Name = "navBarGroupControlContainer6";
            resources.ApplyResources(this.navBarGroupControlContainer6, "navBarGroupControlContainer6");
            // 
            // rdgMidSeason
            // 
            resources.ApplyResources(this.rdgMidSeason, "rdgMidSeason");
            this.rdgMidSeason.Name = "rdgMidSeason";
            this.rdgMidSeason.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.rdgMidSeason.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("rdgMidSeason.Properties.Appearance.Font")));
            this.rdgMidSeason.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.rdgMidSeason.Properties.Appearance.Options.UseBackColor = true;
            this.rdgMidSeason.Properties.Appearance.Options.UseFont = true;
            this.rdgMidSeason.Properties.Appearance.Options.UseForeColor = true;
            this.rdgMidSeason.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.rdgMidSeason.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(((object)(resources.GetObject("rdgMidSeason.Properties.Items"))), resources.GetString("rdgMidSeason.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(((object)(resources.GetObject("rdgMidSeason.Properties.Items2"))), resources.GetString("rdgMidSeason.Properties.Items3"))});
            this.rdgMidSeason.SelectedIndexChanged += new System.EventHandler(this.rdgMidSeason_SelectedIndexChanged);
            // 
            // nvgMidSeason
            // 
            resources.ApplyResources(this.nvgMidSeason, "nvgMidSeason");
            this.nvgMidSeason.ControlContainer = this.navBarGroupControlContainer6;
            this.nvgMidSeason.Expanded = true;
            this.nvgMidSeason.GroupClientHeight = 84;
            this.nvgMidSeason.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nvgMidSeason.Name = "nvgMidSeason";
            // 
            // pnFancoilOnOff
            // 
            resources.ApplyResources(this.pnFancoilOnOff, "pnFancoilOnOff");
            this.pnFancoilOnOff.Name = "pnFancoilOnOff";
            // 
            // cboCheckoutForceSpeed
            // 
            resources.ApplyResources(this.cboCheckoutForceSpeed, "cboCheckoutForceSpeed");
            this.cboCheckoutForceSpeed.Name = "cboCheckoutForceSpeed";
            // 
            // labelControl30
            // 
            this.labelControl30.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl30.Appearance.Options.UseFont = true;
            this.labelControl30.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl30, "labelControl30");
            this.labelControl30.Name = "labelControl30";
            // 
            // pnFancoilProportional
            // 
            this.pnFancoilProportional.Controls.Add(this.labelControl17);
            this.pnFancoilProportional.Controls.Add(this.txtProporzionaMaxSpeed);
            this.pnFancoilProportional.Controls.Add(this.rdgProportionalFancoil);
            resources.ApplyResources(this.pnFancoilProportional, "pnFancoilProportional");
            this.pnFancoilProportional.Name = "pnFancoilProportional";
            // 
            // labelControl17
            // 
            this.labelControl17.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl17.Appearance.Options.UseFont = true;
            this.labelControl17.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl17, "labelControl17");
            this.labelControl17.Name = "labelControl17";
            // 
            // txtProporzionaMaxSpeed
            // 
            resources.ApplyResources(this.txtProporzionaMaxSpeed, "txtProporzionaMaxSpeed");
            this.txtProporzionaMaxSpeed.Name = "txtProporzionaMaxSpeed";
            // 
            // rdgProportionalFancoil
            // 
            resources.ApplyResources(this.rdgProportionalFancoil, "rdgProportionalFancoil");
            this.rdgProportionalFancoil.Name = "rdgProportionalFancoil";
            // 
            // ckDisableManualFancoil
            // 
            resources.ApplyResources(this.ckDisableManualFancoil, "ckDisableManualFancoil");
            this.ckDisableManualFancoil.Name = "ckDisableManualFancoil";
            // 
            // ckDisableManualTemperature
            // 
            resources.ApplyResources(this.ckDisableManualTemperature, "ckDisableManualTemperature");
            this.ckDisableManualTemperature.Name = "ckDisableManualTemperature";
            // 
            // ckDisableFancoil3
            // 
            resources.ApplyResources(this.ckDisableFancoil3, "ckDisableFancoil3");
            this.ckDisableFancoil3.Name = "ckDisableFancoil3";
            // 
            // ckDisableFancoil2
            // 
            resources.ApplyResources(this.ckDisableFancoil2, "ckDisableFancoil2");
            this.ckDisableFancoil2.Name = "ckDisableFancoil2";
            // 
            // ckDisableFancoil1
            // 
            resources.ApplyResources(this.ckDisableFancoil1, "ckDisableFancoil1");
            this.ckDisableFancoil1.Name = "ckDisableFancoil1";
            // 
            // pnButtons
            // 
            this.pnButtons.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnButtons.Controls.Add(this.btnEsc);
            resources.ApplyResources(this.pnButtons, "pnButtons");
            this.pnButtons.Name = "pnButtons";
            // 
            // btnEsc
            // 
            this.btnEsc.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnEsc.Appearance.Font")));
            this.btnEsc.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnEsc.Appearance.Options.UseFont = true;
            this.btnEsc.Appearance.Options.UseForeColor = true;
            this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnEsc, "btnEsc");
            this.btnEsc.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnEsc.ImageOptions.Image")));
            this.btnEsc.Name = "btnEsc";
            this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click_1);
            // 
            // ThermostatWidgetConfiguration
            // 
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.True;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.pnButtons);
            this.Controls.Add(this.clientPanel);
            this.FormBorderEffect = DevExpress.XtraEditors.FormBorderEffect.None;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ThermostatWidgetConfiguration";
            this.ShowInTaskbar = false;
            this.ResizeEnd += new System.EventHandler(this.ThermostatWidgetConfiguration_ResizeEnd);
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl1)).EndInit();
            this.navBarControl1.ResumeLayout(false);
            this.navBarGroupControlContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cboSummerWinter.Properties)).EndInit();
            this.navBarGroupControlContainer6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rdgMidSeason.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnFancoilOnOff)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboCheckoutForceSpeed.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnFancoilProportional)).EndInit();
            this.pnFancoilProportional.ResumeLayout(false);
            this.pnFancoilProportional.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtProporzionaMaxSpeed.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdgProportionalFancoil.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckDisableManualFancoil.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckDisableManualTemperature.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckDisableFancoil3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckDisableFancoil2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckDisableFancoil1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).EndInit();
            this.pnButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

    }
    #endregion

    private PanelControl clientPanel;
    private SimpleButton btnEsc;
    private RadioGroup rdgMidSeason;
    private NavBarControl navBarControl1;
    private NavBarGroup nvgSettings;
    private NavBarGroupControlContainer navBarGroupControlContainer2;
    private LabelControl labelControl16;
    private ComboBoxEdit cboSummerWinter;
    private NavBarGroupControlContainer navBarGroupControlContainer6;
    private NavBarGroup nvgMidSeason;
    private PanelControl pnFancoilOnOff;
    private ComboBoxEdit cboCheckoutForceSpeed;
    private PanelControl pnFancoilProportional;
    private RadioGroup rdgProportionalFancoil;
    private LabelControl labelControl17;
    private TextEdit txtProporzionaMaxSpeed;
    private CheckEdit ckDisableManualFancoil;
    private CheckEdit ckDisableManualTemperature;
    private CheckEdit ckDisableFancoil3;
    private CheckEdit ckDisableFancoil2;
    private CheckEdit ckDisableFancoil1;
    private LabelControl labelControl30;
    private PanelControl pnButtons;
  }
}
