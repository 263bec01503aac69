/*
 * Sets up the popup's option-panel controls by applying resource layout, fonts, colours, combo
 * items and change-event handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;


namespace Melveto.WCS.Package
{
	public partial class ThermostatPopup : RibbonForm
	{
		/// <summary>
		/// The Neutral text boxes take at most four characters matching the regex mask, such as
		/// "21.5" or ".5".
		/// </summary>
		private void InitializeComponentPart3()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThermostatPopup));
			// 
			// navBarGroupControlContainer4
			// 
			this.navBarGroupControlContainer4.Controls.Add(this.labelControl29);
			this.navBarGroupControlContainer4.Controls.Add(this.cboCheckoutDisabling);
			this.navBarGroupControlContainer4.Controls.Add(this.panelControl1);
			this.navBarGroupControlContainer4.Name = "navBarGroupControlContainer4";
			resources.ApplyResources(this.navBarGroupControlContainer4, "navBarGroupControlContainer4");

			// 
			// labelControl29
			// 
			this.labelControl29.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.labelControl29.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.labelControl29.Appearance.Options.UseFont = true;
			this.labelControl29.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.labelControl29, "labelControl29");
			this.labelControl29.Name = "labelControl29";

			// 
			// cboCheckoutDisabling
			// 
			resources.ApplyResources(this.cboCheckoutDisabling, "cboCheckoutDisabling");
			this.cboCheckoutDisabling.MenuManager = this.ribbon;
			this.cboCheckoutDisabling.Name = "cboCheckoutDisabling";
			this.cboCheckoutDisabling.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.cboCheckoutDisabling.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.cboCheckoutDisabling.Properties.Appearance.Options.UseFont = true;
			this.cboCheckoutDisabling.Properties.Appearance.Options.UseForeColor = true;
			this.cboCheckoutDisabling.Properties.AppearanceDisabled.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.cboCheckoutDisabling.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.cboCheckoutDisabling.Properties.AppearanceDisabled.Options.UseFont = true;
			this.cboCheckoutDisabling.Properties.AppearanceDisabled.Options.UseForeColor = true;
			this.cboCheckoutDisabling.Properties.AppearanceDropDown.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.cboCheckoutDisabling.Properties.AppearanceDropDown.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.cboCheckoutDisabling.Properties.AppearanceDropDown.Options.UseFont = true;
			this.cboCheckoutDisabling.Properties.AppearanceDropDown.Options.UseForeColor = true;
			this.cboCheckoutDisabling.Properties.AppearanceFocused.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.cboCheckoutDisabling.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.cboCheckoutDisabling.Properties.AppearanceFocused.Options.UseFont = true;
			this.cboCheckoutDisabling.Properties.AppearanceFocused.Options.UseForeColor = true;
			this.cboCheckoutDisabling.Properties.AppearanceReadOnly.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.cboCheckoutDisabling.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.cboCheckoutDisabling.Properties.AppearanceReadOnly.Options.UseFont = true;
			this.cboCheckoutDisabling.Properties.AppearanceReadOnly.Options.UseForeColor = true;
			this.cboCheckoutDisabling.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											 new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboCheckoutDisabling.Properties.Buttons"))))});
			this.cboCheckoutDisabling.Properties.Items.AddRange(new object[] {
																				 "(Nessuna)",
																				 "10 s",
																				 "30 s"});
			this.cboCheckoutDisabling.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cboCheckoutDisabling.SelectedIndexChanged += new System.EventHandler(this.cboCheckoutDisabling_SelectedIndexChanged);

			// 
			// panelControl1
			// 
			this.panelControl1.Controls.Add(this.pnDisableManualOperation);
			this.panelControl1.Controls.Add(this.pnDisableFancoil);
			resources.ApplyResources(this.panelControl1, "panelControl1");
			this.panelControl1.Name = "panelControl1";

			// 
			// pnDisableManualOperation
			// 
			this.pnDisableManualOperation.Controls.Add(this.ckDisableManualFancoil);
			this.pnDisableManualOperation.Controls.Add(this.ckDisableManualTemperature);
			resources.ApplyResources(this.pnDisableManualOperation, "pnDisableManualOperation");
			this.pnDisableManualOperation.Name = "pnDisableManualOperation";
			// 
			// ckDisableManualFancoil
			// 
			resources.ApplyResources(this.ckDisableManualFancoil, "ckDisableManualFancoil");
			this.ckDisableManualFancoil.MenuManager = this.ribbon;
			this.ckDisableManualFancoil.Name = "ckDisableManualFancoil";
			this.ckDisableManualFancoil.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableManualFancoil.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableManualFancoil.Properties.Appearance.Options.UseFont = true;
			this.ckDisableManualFancoil.Properties.Appearance.Options.UseForeColor = true;
			this.ckDisableManualFancoil.Properties.AppearanceDisabled.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableManualFancoil.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableManualFancoil.Properties.AppearanceDisabled.Options.UseFont = true;
			this.ckDisableManualFancoil.Properties.AppearanceDisabled.Options.UseForeColor = true;
			this.ckDisableManualFancoil.Properties.AppearanceFocused.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableManualFancoil.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableManualFancoil.Properties.AppearanceFocused.Options.UseFont = true;
			this.ckDisableManualFancoil.Properties.AppearanceFocused.Options.UseForeColor = true;
			this.ckDisableManualFancoil.Properties.AppearanceReadOnly.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableManualFancoil.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableManualFancoil.Properties.AppearanceReadOnly.Options.UseFont = true;
			this.ckDisableManualFancoil.Properties.AppearanceReadOnly.Options.UseForeColor = true;
			this.ckDisableManualFancoil.Properties.Caption = "Ventilazione";
			this.ckDisableManualFancoil.CheckedChanged += new System.EventHandler(this.ckDisableManualFancoil_CheckedChanged);
			// 
			// ckDisableManualTemperature
			// 
			resources.ApplyResources(this.ckDisableManualTemperature, "ckDisableManualTemperature");
			this.ckDisableManualTemperature.MenuManager = this.ribbon;
			this.ckDisableManualTemperature.Name = "ckDisableManualTemperature";
			this.ckDisableManualTemperature.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableManualTemperature.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableManualTemperature.Properties.Appearance.Options.UseFont = true;
			this.ckDisableManualTemperature.Properties.Appearance.Options.UseForeColor = true;
			this.ckDisableManualTemperature.Properties.AppearanceDisabled.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableManualTemperature.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableManualTemperature.Properties.AppearanceDisabled.Options.UseFont = true;
			this.ckDisableManualTemperature.Properties.AppearanceDisabled.Options.UseForeColor = true;
			this.ckDisableManualTemperature.Properties.AppearanceFocused.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableManualTemperature.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableManualTemperature.Properties.AppearanceFocused.Options.UseFont = true;
			this.ckDisableManualTemperature.Properties.AppearanceFocused.Options.UseForeColor = true;
			this.ckDisableManualTemperature.Properties.AppearanceReadOnly.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableManualTemperature.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableManualTemperature.Properties.AppearanceReadOnly.Options.UseFont = true;
			this.ckDisableManualTemperature.Properties.AppearanceReadOnly.Options.UseForeColor = true;
			this.ckDisableManualTemperature.Properties.Caption = "Setpoint";
			this.ckDisableManualTemperature.CheckedChanged += new System.EventHandler(this.ckDisableManualTemperature_CheckedChanged);

			// 
			// pnDisableFancoil
			// 
			this.pnDisableFancoil.Controls.Add(this.ckDisableFancoil3);
			this.pnDisableFancoil.Controls.Add(this.ckDisableFancoil2);
			this.pnDisableFancoil.Controls.Add(this.ckDisableFancoil1);
			resources.ApplyResources(this.pnDisableFancoil, "pnDisableFancoil");
			this.pnDisableFancoil.Name = "pnDisableFancoil";
			// 
			// ckDisableFancoil3
			// 
			resources.ApplyResources(this.ckDisableFancoil3, "ckDisableFancoil3");
			this.ckDisableFancoil3.MenuManager = this.ribbon;
			this.ckDisableFancoil3.Name = "ckDisableFancoil3";
			this.ckDisableFancoil3.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableFancoil3.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableFancoil3.Properties.Appearance.Options.UseFont = true;
			this.ckDisableFancoil3.Properties.Appearance.Options.UseForeColor = true;
			this.ckDisableFancoil3.Properties.AppearanceDisabled.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableFancoil3.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableFancoil3.Properties.AppearanceDisabled.Options.UseFont = true;
			this.ckDisableFancoil3.Properties.AppearanceDisabled.Options.UseForeColor = true;
			this.ckDisableFancoil3.Properties.AppearanceFocused.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableFancoil3.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableFancoil3.Properties.AppearanceFocused.Options.UseFont = true;
			this.ckDisableFancoil3.Properties.AppearanceFocused.Options.UseForeColor = true;
			this.ckDisableFancoil3.Properties.AppearanceReadOnly.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableFancoil3.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableFancoil3.Properties.AppearanceReadOnly.Options.UseFont = true;
			this.ckDisableFancoil3.Properties.AppearanceReadOnly.Options.UseForeColor = true;
			this.ckDisableFancoil3.Properties.Caption = "Modalità caldo";
			this.ckDisableFancoil3.CheckedChanged += new System.EventHandler(this.ckDisableFancoil3_CheckedChanged);
			// 
			// ckDisableFancoil2
			// 
			resources.ApplyResources(this.ckDisableFancoil2, "ckDisableFancoil2");
			this.ckDisableFancoil2.MenuManager = this.ribbon;
			this.ckDisableFancoil2.Name = "ckDisableFancoil2";
			this.ckDisableFancoil2.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableFancoil2.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableFancoil2.Properties.Appearance.Options.UseFont = true;
			this.ckDisableFancoil2.Properties.Appearance.Options.UseForeColor = true;
			this.ckDisableFancoil2.Properties.AppearanceDisabled.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableFancoil2.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableFancoil2.Properties.AppearanceDisabled.Options.UseFont = true;
			this.ckDisableFancoil2.Properties.AppearanceDisabled.Options.UseForeColor = true;
			this.ckDisableFancoil2.Properties.AppearanceFocused.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableFancoil2.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableFancoil2.Properties.AppearanceFocused.Options.UseFont = true;
			this.ckDisableFancoil2.Properties.AppearanceFocused.Options.UseForeColor = true;
			this.ckDisableFancoil2.Properties.AppearanceReadOnly.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableFancoil2.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableFancoil2.Properties.AppearanceReadOnly.Options.UseFont = true;
			this.ckDisableFancoil2.Properties.AppearanceReadOnly.Options.UseForeColor = true;
			this.ckDisableFancoil2.Properties.Caption = "Modalità freddo";
			this.ckDisableFancoil2.CheckedChanged += new System.EventHandler(this.ckDisableFancoil2_CheckedChanged);
			// 
			// ckDisableFancoil1
			// 
			resources.ApplyResources(this.ckDisableFancoil1, "ckDisableFancoil1");
			this.ckDisableFancoil1.MenuManager = this.ribbon;
			this.ckDisableFancoil1.Name = "ckDisableFancoil1";
			this.ckDisableFancoil1.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableFancoil1.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableFancoil1.Properties.Appearance.Options.UseFont = true;
			this.ckDisableFancoil1.Properties.Appearance.Options.UseForeColor = true;
			this.ckDisableFancoil1.Properties.AppearanceDisabled.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableFancoil1.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableFancoil1.Properties.AppearanceDisabled.Options.UseFont = true;
			this.ckDisableFancoil1.Properties.AppearanceDisabled.Options.UseForeColor = true;
			this.ckDisableFancoil1.Properties.AppearanceFocused.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableFancoil1.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableFancoil1.Properties.AppearanceFocused.Options.UseFont = true;
			this.ckDisableFancoil1.Properties.AppearanceFocused.Options.UseForeColor = true;
			this.ckDisableFancoil1.Properties.AppearanceReadOnly.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckDisableFancoil1.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckDisableFancoil1.Properties.AppearanceReadOnly.Options.UseFont = true;
			this.ckDisableFancoil1.Properties.AppearanceReadOnly.Options.UseForeColor = true;
			this.ckDisableFancoil1.Properties.Caption = "Stato on/off";
			this.ckDisableFancoil1.CheckedChanged += new System.EventHandler(this.ckDisableFancoil1_CheckedChanged);

			// 
			// navBarGroupControlContainer5
			// 
			this.navBarGroupControlContainer5.Controls.Add(this.ckResetModeOnCheckOutMasterDefault);
			this.navBarGroupControlContainer5.Controls.Add(this.pnDefaultValue);
			this.navBarGroupControlContainer5.Controls.Add(this.labelControl18);
			this.navBarGroupControlContainer5.Controls.Add(this.txtMasterFunctionDefault);
			this.navBarGroupControlContainer5.Controls.Add(this.ckAbleToManageThermostatWithMaster);
			this.navBarGroupControlContainer5.Controls.Add(this.ckResetSetpointOnCheckOutMasterDefault);
			this.navBarGroupControlContainer5.Name = "navBarGroupControlContainer5";
			resources.ApplyResources(this.navBarGroupControlContainer5, "navBarGroupControlContainer5");
			// 
			// ckResetModeOnCheckOutMasterDefault
			// 
			resources.ApplyResources(this.ckResetModeOnCheckOutMasterDefault, "ckResetModeOnCheckOutMasterDefault");
			this.ckResetModeOnCheckOutMasterDefault.MenuManager = this.ribbon;
			this.ckResetModeOnCheckOutMasterDefault.Name = "ckResetModeOnCheckOutMasterDefault";
			this.ckResetModeOnCheckOutMasterDefault.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckResetModeOnCheckOutMasterDefault.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckResetModeOnCheckOutMasterDefault.Properties.Appearance.Options.UseFont = true;
			this.ckResetModeOnCheckOutMasterDefault.Properties.Appearance.Options.UseForeColor = true;
			this.ckResetModeOnCheckOutMasterDefault.Properties.Appearance.Options.UseTextOptions = true;
			this.ckResetModeOnCheckOutMasterDefault.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.ckResetModeOnCheckOutMasterDefault.Properties.AppearanceDisabled.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckResetModeOnCheckOutMasterDefault.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckResetModeOnCheckOutMasterDefault.Properties.AppearanceDisabled.Options.UseFont = true;
			this.ckResetModeOnCheckOutMasterDefault.Properties.AppearanceDisabled.Options.UseForeColor = true;
			this.ckResetModeOnCheckOutMasterDefault.Properties.AppearanceFocused.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckResetModeOnCheckOutMasterDefault.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckResetModeOnCheckOutMasterDefault.Properties.AppearanceFocused.Options.UseFont = true;
			this.ckResetModeOnCheckOutMasterDefault.Properties.AppearanceFocused.Options.UseForeColor = true;
			this.ckResetModeOnCheckOutMasterDefault.Properties.AppearanceReadOnly.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ckResetModeOnCheckOutMasterDefault.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.ckResetModeOnCheckOutMasterDefault.Properties.AppearanceReadOnly.Options.UseFont = true;
			this.ckResetModeOnCheckOutMasterDefault.Properties.AppearanceReadOnly.Options.UseForeColor = true;
			this.ckResetModeOnCheckOutMasterDefault.Properties.AutoWidth = true;
			this.ckResetModeOnCheckOutMasterDefault.Properties.Caption = "Ripristina impostazioni default\r\nalla disattivazione della modalità esclusion" +
				"e";
			this.ckResetModeOnCheckOutMasterDefault.CheckedChanged += new System.EventHandler(this.ckResetModeOnCheckOutMasterDefault_CheckedChanged);
			// 
			// pnDefaultValue
			// 
			this.pnDefaultValue.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.pnDefaultValue.Controls.Add(this.labelControl24);
			this.pnDefaultValue.Controls.Add(this.lblUnit28);
			this.pnDefaultValue.Controls.Add(this.txtNeutralDiffComfortMaster);
			this.pnDefaultValue.Controls.Add(this.labelControl32);
			this.pnDefaultValue.Controls.Add(this.lblUnit24);
			this.pnDefaultValue.Controls.Add(this.txtNeutralComfortMaster);
			this.pnDefaultValue.Controls.Add(this.labelControl39);
			this.pnDefaultValue.Controls.Add(this.lblUnit29);
			this.pnDefaultValue.Controls.Add(this.txtNeutralDiffStandbyMaster);
			this.pnDefaultValue.Controls.Add(this.labelControl43);
			this.pnDefaultValue.Controls.Add(this.lblUnit25);
			this.pnDefaultValue.Controls.Add(this.txtNeutralStandbyMaster);
			this.pnDefaultValue.Controls.Add(this.labelControl45);
			this.pnDefaultValue.Controls.Add(this.lblUnit30);
			this.pnDefaultValue.Controls.Add(this.txtNeutralDiffEconomyMaster);
			this.pnDefaultValue.Controls.Add(this.labelControl47);
			this.pnDefaultValue.Controls.Add(this.lblUnit26);
			this.pnDefaultValue.Controls.Add(this.txtNeutralEconomyMaster);
			this.pnDefaultValue.Controls.Add(this.labelControl49);
			this.pnDefaultValue.Controls.Add(this.lblUnit31);
			this.pnDefaultValue.Controls.Add(this.txtNeutralDiffProtectionMaster);
			this.pnDefaultValue.Controls.Add(this.labelControl51);
			this.pnDefaultValue.Controls.Add(this.lblUnit27);
			this.pnDefaultValue.Controls.Add(this.txtNeutralProtectionMaster);
			this.pnDefaultValue.Controls.Add(this.labelControl36);
			this.pnDefaultValue.Controls.Add(this.labelControl37);
			this.pnDefaultValue.Controls.Add(this.lblUnit15);
			this.pnDefaultValue.Controls.Add(this.lblUnit14);
			this.pnDefaultValue.Controls.Add(this.txtSetpointProtectionSummerMaster);
			this.pnDefaultValue.Controls.Add(this.txtSetpointEconomySummerMaster);
			this.pnDefaultValue.Controls.Add(this.labelControl40);
			this.pnDefaultValue.Controls.Add(this.labelControl41);
			this.pnDefaultValue.Controls.Add(this.lblUnit13);
			this.pnDefaultValue.Controls.Add(this.lblUnit12);
			this.pnDefaultValue.Controls.Add(this.txtSetpointStandbySummerMaster);
			this.pnDefaultValue.Controls.Add(this.txtSetpointComfortSummerMaster);
			this.pnDefaultValue.Controls.Add(this.labelControl20);
			this.pnDefaultValue.Controls.Add(this.labelControl34);
			this.pnDefaultValue.Controls.Add(this.labelControl35);
			this.pnDefaultValue.Controls.Add(this.txtSummerWinterMaster);
			this.pnDefaultValue.Controls.Add(this.txtThermostatModeMaster);
			this.pnDefaultValue.Controls.Add(this.labelControl19);
			this.pnDefaultValue.Controls.Add(this.labelControl21);
			this.pnDefaultValue.Controls.Add(this.labelControl22);
			this.pnDefaultValue.Controls.Add(this.lblUnit11);
			this.pnDefaultValue.Controls.Add(this.lblUnit10);
			this.pnDefaultValue.Controls.Add(this.txtSetpointProtectionWinterMaster);
			this.pnDefaultValue.Controls.Add(this.txtSetpointEconomyWinterMaster);
			this.pnDefaultValue.Controls.Add(this.labelControl25);
			this.pnDefaultValue.Controls.Add(this.labelControl26);
			this.pnDefaultValue.Controls.Add(this.lblUnit9);
			this.pnDefaultValue.Controls.Add(this.lblUnit8);
			this.pnDefaultValue.Controls.Add(this.txtSetpointStandbyWinterMaster);
			this.pnDefaultValue.Controls.Add(this.txtSetpointComfortWinterMaster);
			resources.ApplyResources(this.pnDefaultValue, "pnDefaultValue");
			this.pnDefaultValue.Name = "pnDefaultValue";
			// 
			// labelControl24
			// 
			this.labelControl24.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.labelControl24.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.labelControl24.Appearance.Options.UseFont = true;
			this.labelControl24.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.labelControl24, "labelControl24");
			this.labelControl24.Name = "labelControl24";
			// 
			// lblUnit28
			// 
			this.lblUnit28.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblUnit28.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.lblUnit28.Appearance.Options.UseFont = true;
			this.lblUnit28.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.lblUnit28, "lblUnit28");
			this.lblUnit28.Name = "lblUnit28";
			// 
			// txtNeutralDiffComfortMaster
			// 
			resources.ApplyResources(this.txtNeutralDiffComfortMaster, "txtNeutralDiffComfortMaster");
			this.txtNeutralDiffComfortMaster.MenuManager = this.ribbon;
			this.txtNeutralDiffComfortMaster.Name = "txtNeutralDiffComfortMaster";
			this.txtNeutralDiffComfortMaster.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.txtNeutralDiffComfortMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.txtNeutralDiffComfortMaster.Properties.Appearance.Options.UseFont = true;
			this.txtNeutralDiffComfortMaster.Properties.Appearance.Options.UseForeColor = true;
			this.txtNeutralDiffComfortMaster.Properties.Mask.EditMask = "\\d{0,2}\\.\\d";
			this.txtNeutralDiffComfortMaster.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtNeutralDiffComfortMaster.Properties.MaxLength = 4;
			// 
			// labelControl32
			// 
			this.labelControl32.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.labelControl32.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.labelControl32.Appearance.Options.UseFont = true;
			this.labelControl32.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.labelControl32, "labelControl32");
			this.labelControl32.Name = "labelControl32";
			// 
			// lblUnit24
			// 
			this.lblUnit24.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblUnit24.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.lblUnit24.Appearance.Options.UseFont = true;
			this.lblUnit24.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.lblUnit24, "lblUnit24");
			this.lblUnit24.Name = "lblUnit24";
			// 
			// txtNeutralComfortMaster
			// 
			resources.ApplyResources(this.txtNeutralComfortMaster, "txtNeutralComfortMaster");
			this.txtNeutralComfortMaster.MenuManager = this.ribbon;
			this.txtNeutralComfortMaster.Name = "txtNeutralComfortMaster";
			this.txtNeutralComfortMaster.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.txtNeutralComfortMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.txtNeutralComfortMaster.Properties.Appearance.Options.UseFont = true;
			this.txtNeutralComfortMaster.Properties.Appearance.Options.UseForeColor = true;
			this.txtNeutralComfortMaster.Properties.Mask.EditMask = "\\d{0,2}\\.\\d";
			this.txtNeutralComfortMaster.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtNeutralComfortMaster.Properties.MaxLength = 4;
			// 
			// labelControl39
			// 
			this.labelControl39.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.labelControl39.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.labelControl39.Appearance.Options.UseFont = true;
			this.labelControl39.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.labelControl39, "labelControl39");
			this.labelControl39.Name = "labelControl39";
			// 
			// lblUnit29
			// 
			this.lblUnit29.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblUnit29.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.lblUnit29.Appearance.Options.UseFont = true;
			this.lblUnit29.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.lblUnit29, "lblUnit29");
			this.lblUnit29.Name = "lblUnit29";
			// 
			// txtNeutralDiffStandbyMaster
			// 
			resources.ApplyResources(this.txtNeutralDiffStandbyMaster, "txtNeutralDiffStandbyMaster");
			this.txtNeutralDiffStandbyMaster.MenuManager = this.ribbon;
			this.txtNeutralDiffStandbyMaster.Name = "txtNeutralDiffStandbyMaster";
			this.txtNeutralDiffStandbyMaster.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.txtNeutralDiffStandbyMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.txtNeutralDiffStandbyMaster.Properties.Appearance.Options.UseFont = true;
			this.txtNeutralDiffStandbyMaster.Properties.Appearance.Options.UseForeColor = true;
			this.txtNeutralDiffStandbyMaster.Properties.Mask.EditMask = "\\d{0,2}\\.\\d";
			this.txtNeutralDiffStandbyMaster.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtNeutralDiffStandbyMaster.Properties.MaxLength = 4;
			// 
			// labelControl43
			// 
			this.labelControl43.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.labelControl43.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.labelControl43.Appearance.Options.UseFont = true;
			this.labelControl43.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.labelControl43, "labelControl43");
			this.labelControl43.Name = "labelControl43";
			// 
			// lblUnit25
			// 
			this.lblUnit25.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblUnit25.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.lblUnit25.Appearance.Options.UseFont = true;
			this.lblUnit25.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.lblUnit25, "lblUnit25");
			this.lblUnit25.Name = "lblUnit25";
			// 
			// txtNeutralStandbyMaster
			// 
			resources.ApplyResources(this.txtNeutralStandbyMaster, "txtNeutralStandbyMaster");
			this.txtNeutralStandbyMaster.MenuManager = this.ribbon;
			this.txtNeutralStandbyMaster.Name = "txtNeutralStandbyMaster";
			this.txtNeutralStandbyMaster.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.txtNeutralStandbyMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.txtNeutralStandbyMaster.Properties.Appearance.Options.UseFont = true;
			this.txtNeutralStandbyMaster.Properties.Appearance.Options.UseForeColor = true;
			this.txtNeutralStandbyMaster.Properties.Mask.EditMask = "\\d{0,2}\\.\\d";
			this.txtNeutralStandbyMaster.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtNeutralStandbyMaster.Properties.MaxLength = 4;
			// 
			// labelControl45
			// 
			this.labelControl45.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.labelControl45.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.labelControl45.Appearance.Options.UseFont = true;
			this.labelControl45.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.labelControl45, "labelControl45");
			this.labelControl45.Name = "labelControl45";
			// 
			// lblUnit30
			// 
			this.lblUnit30.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblUnit30.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.lblUnit30.Appearance.Options.UseFont = true;
			this.lblUnit30.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.lblUnit30, "lblUnit30");
			this.lblUnit30.Name = "lblUnit30";
			// 
			// txtNeutralDiffEconomyMaster
			// 
			resources.ApplyResources(this.txtNeutralDiffEconomyMaster, "txtNeutralDiffEconomyMaster");
			this.txtNeutralDiffEconomyMaster.MenuManager = this.ribbon;
			this.txtNeutralDiffEconomyMaster.Name = "txtNeutralDiffEconomyMaster";
			this.txtNeutralDiffEconomyMaster.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.txtNeutralDiffEconomyMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.txtNeutralDiffEconomyMaster.Properties.Appearance.Options.UseFont = true;
			this.txtNeutralDiffEconomyMaster.Properties.Appearance.Options.UseForeColor = true;
			this.txtNeutralDiffEconomyMaster.Properties.Mask.EditMask = "\\d{0,2}\\.\\d";
			this.txtNeutralDiffEconomyMaster.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtNeutralDiffEconomyMaster.Properties.MaxLength = 4;
			// 
			// labelControl47
			// 
			this.labelControl47.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.labelControl47.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.labelControl47.Appearance.Options.UseFont = true;
			this.labelControl47.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.labelControl47, "labelControl47");
			this.labelControl47.Name = "labelControl47";
			// 
			// lblUnit26
			// 
			this.lblUnit26.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblUnit26.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.lblUnit26.Appearance.Options.UseFont = true;
			this.lblUnit26.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.lblUnit26, "lblUnit26");
			this.lblUnit26.Name = "lblUnit26";
			// 
			// txtNeutralEconomyMaster
			// 
			resources.ApplyResources(this.txtNeutralEconomyMaster, "txtNeutralEconomyMaster");
			this.txtNeutralEconomyMaster.MenuManager = this.ribbon;
			this.txtNeutralEconomyMaster.Name = "txtNeutralEconomyMaster";
			this.txtNeutralEconomyMaster.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.txtNeutralEconomyMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.txtNeutralEconomyMaster.Properties.Appearance.Options.UseFont = true;
			this.txtNeutralEconomyMaster.Properties.Appearance.Options.UseForeColor = true;
			this.txtNeutralEconomyMaster.Properties.Mask.EditMask = "\\d{0,2}\\.\\d";
			this.txtNeutralEconomyMaster.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtNeutralEconomyMaster.Properties.MaxLength = 4;
			// 
			// labelControl49
			// 
			this.labelControl49.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.labelControl49.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.labelControl49.Appearance.Options.UseFont = true;
			this.labelControl49.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.labelControl49, "labelControl49");
			this.labelControl49.Name = "labelControl49";
			// 
			// lblUnit31
			// 
			this.lblUnit31.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblUnit31.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.lblUnit31.Appearance.Options.UseFont = true;
			this.lblUnit31.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.lblUnit31, "lblUnit31");
			this.lblUnit31.Name = "lblUnit31";
			// 
			// txtNeutralDiffProtectionMaster
			// 
			resources.ApplyResources(this.txtNeutralDiffProtectionMaster, "txtNeutralDiffProtectionMaster");
			this.txtNeutralDiffProtectionMaster.MenuManager = this.ribbon;
			this.txtNeutralDiffProtectionMaster.Name = "txtNeutralDiffProtectionMaster";
			this.txtNeutralDiffProtectionMaster.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.txtNeutralDiffProtectionMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.txtNeutralDiffProtectionMaster.Properties.Appearance.Options.UseFont = true;
			this.txtNeutralDiffProtectionMaster.Properties.Appearance.Options.UseForeColor = true;
			this.txtNeutralDiffProtectionMaster.Properties.Mask.EditMask = "\\d{0,2}\\.\\d";
			this.txtNeutralDiffProtectionMaster.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtNeutralDiffProtectionMaster.Properties.MaxLength = 4;
			// 
			// labelControl51
			// 
			this.labelControl51.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.labelControl51.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.labelControl51.Appearance.Options.UseFont = true;
			this.labelControl51.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.labelControl51, "labelControl51");
			this.labelControl51.Name = "labelControl51";
			// 
			// lblUnit27
			// 
			this.lblUnit27.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblUnit27.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.lblUnit27.Appearance.Options.UseFont = true;
			this.lblUnit27.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.lblUnit27, "lblUnit27");
			this.lblUnit27.Name = "lblUnit27";
			// 
			// txtNeutralProtectionMaster
			// 
			resources.ApplyResources(this.txtNeutralProtectionMaster, "txtNeutralProtectionMaster");
			this.txtNeutralProtectionMaster.MenuManager = this.ribbon;
			this.txtNeutralProtectionMaster.Name = "txtNeutralProtectionMaster";
			this.txtNeutralProtectionMaster.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.txtNeutralProtectionMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.txtNeutralProtectionMaster.Properties.Appearance.Options.UseFont = true;
			this.txtNeutralProtectionMaster.Properties.Appearance.Options.UseForeColor = true;
			this.txtNeutralProtectionMaster.Properties.Mask.EditMask = "\\d{0,2}\\.\\d";
			this.txtNeutralProtectionMaster.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtNeutralProtectionMaster.Properties.MaxLength = 4;
			// 
			// labelControl36
			// 
			this.labelControl36.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.labelControl36.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.labelControl36.Appearance.Options.UseFont = true;
			this.labelControl36.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.labelControl36, "labelControl36");
			this.labelControl36.Name = "labelControl36";
			// 
			// labelControl37
			// 
			this.labelControl37.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.labelControl37.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.labelControl37.Appearance.Options.UseFont = true;
			this.labelControl37.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.labelControl37, "labelControl37");
			this.labelControl37.Name = "labelControl37";
			// 
			// lblUnit15
			// 
			this.lblUnit15.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblUnit15.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.lblUnit15.Appearance.Options.UseFont = true;
			this.lblUnit15.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.lblUnit15, "lblUnit15");
			this.lblUnit15.Name = "lblUnit15";
			// 
			// lblUnit14
			// 
			this.lblUnit14.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblUnit14.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.lblUnit14.Appearance.Options.UseFont = true;
			this.lblUnit14.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.lblUnit14, "lblUnit14");
			this.lblUnit14.Name = "lblUnit14";
			// 
			// txtSetpointProtectionSummerMaster
			// 
			resources.ApplyResources(this.txtSetpointProtectionSummerMaster, "txtSetpointProtectionSummerMaster");
			this.txtSetpointProtectionSummerMaster.MenuManager = this.ribbon;
			this.txtSetpointProtectionSummerMaster.Name = "txtSetpointProtectionSummerMaster";
			this.txtSetpointProtectionSummerMaster.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.txtSetpointProtectionSummerMaster.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
			this.txtSetpointProtectionSummerMaster.Properties.Appearance.Options.UseFont = true;
			this.txtSetpointProtectionSummerMaster.Properties.Appearance.Options.UseForeColor = true;
			// 
			// txtSetpointEconomySummerMaster
			// 
			resources.ApplyResources(this.txtSetpointEconomySummerMaster, "txtSetpointEconomySummerMaster");
		}
	}
}
