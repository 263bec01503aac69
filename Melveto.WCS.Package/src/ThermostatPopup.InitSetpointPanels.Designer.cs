using System;
using System.Drawing;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Controls;

using BIG.Static;
using BIG.Database;
using BIG.ETS.Import;

namespace Melveto.WCS.Package
{
    public partial class ThermostatPopup : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Melveto.WCS.Package.ThermostatPopup));
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl13);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl14);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit17);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit16);
            this.navBarGroupControlContainer2.Controls.Add(this.txtNeutralZoneStandby);
            this.navBarGroupControlContainer2.Controls.Add(this.txtNeutralZoneComfort);
            this.navBarGroupControlContainer2.Controls.Add(this.btnChangeSeasonSettings);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl16);
            this.navBarGroupControlContainer2.Controls.Add(this.cboSummerWinter);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl15);
            this.navBarGroupControlContainer2.Controls.Add(this.cboThermostatMode);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl11);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl12);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit7);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit6);
            this.navBarGroupControlContainer2.Controls.Add(this.txtSetpointProtection);
            this.navBarGroupControlContainer2.Controls.Add(this.txtSetpointEconomy);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl7);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl8);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit5);
            this.navBarGroupControlContainer2.Controls.Add(this.lblUnit4);
            this.navBarGroupControlContainer2.Controls.Add(this.txtSetpointStandby);
            this.navBarGroupControlContainer2.Controls.Add(this.txtSetpointComfort);
            this.navBarGroupControlContainer2.Name = "navBarGroupControlContainer2";
            resources.ApplyResources(this.navBarGroupControlContainer2, "navBarGroupControlContainer2");
            // 
            // labelControl9
            // 
            this.labelControl9.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl9.Appearance.Font")));
            this.labelControl9.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl9.Appearance.Options.UseFont = true;
            this.labelControl9.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl9, "labelControl9");
            this.labelControl9.Name = "labelControl9";
            // 
            // labelControl10
            // 
            this.labelControl10.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl10.Appearance.Font")));
            this.labelControl10.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl10.Appearance.Options.UseFont = true;
            this.labelControl10.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl10, "labelControl10");
            this.labelControl10.Name = "labelControl10";
            // 
            // lblUnit23
            // 
            this.lblUnit23.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblUnit23.Appearance.Font")));
            this.lblUnit23.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblUnit23.Appearance.Options.UseFont = true;
            this.lblUnit23.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblUnit23, "lblUnit23");
            this.lblUnit23.Name = "lblUnit23";
            // 
            // lblUnit22
            // 
            this.lblUnit22.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblUnit22.Appearance.Font")));
            this.lblUnit22.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblUnit22.Appearance.Options.UseFont = true;
            this.lblUnit22.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblUnit22, "lblUnit22");
            this.lblUnit22.Name = "lblUnit22";
            // 
            // txtNeutralZoneProtectionDiff
            // 
            resources.ApplyResources(this.txtNeutralZoneProtectionDiff, "txtNeutralZoneProtectionDiff");
            this.txtNeutralZoneProtectionDiff.MenuManager = this.ribbon;
            this.txtNeutralZoneProtectionDiff.Name = "txtNeutralZoneProtectionDiff";
            this.txtNeutralZoneProtectionDiff.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtNeutralZoneProtectionDiff.Properties.Appearance.Font")));
            this.txtNeutralZoneProtectionDiff.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtNeutralZoneProtectionDiff.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneProtectionDiff.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneProtectionDiff.Properties.Mask.EditMask = resources.GetString("txtNeutralZoneProtectionDiff.Properties.Mask.EditMask");
            this.txtNeutralZoneProtectionDiff.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtNeutralZoneProtectionDiff.Properties.Mask.MaskType")));
            this.txtNeutralZoneProtectionDiff.Properties.MaxLength = 4;
            this.txtNeutralZoneProtectionDiff.Leave += new System.EventHandler(this.txtNeutralZoneSetpointProtection_Leave);
            // 
            // txtNeutralZoneEconomyDiff
            // 
            resources.ApplyResources(this.txtNeutralZoneEconomyDiff, "txtNeutralZoneEconomyDiff");
            this.txtNeutralZoneEconomyDiff.MenuManager = this.ribbon;
            this.txtNeutralZoneEconomyDiff.Name = "txtNeutralZoneEconomyDiff";
            this.txtNeutralZoneEconomyDiff.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtNeutralZoneEconomyDiff.Properties.Appearance.Font")));
            this.txtNeutralZoneEconomyDiff.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtNeutralZoneEconomyDiff.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneEconomyDiff.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneEconomyDiff.Properties.Mask.EditMask = resources.GetString("txtNeutralZoneEconomyDiff.Properties.Mask.EditMask");
            this.txtNeutralZoneEconomyDiff.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtNeutralZoneEconomyDiff.Properties.Mask.MaskType")));
            this.txtNeutralZoneEconomyDiff.Properties.MaxLength = 4;
            this.txtNeutralZoneEconomyDiff.Leave += new System.EventHandler(this.txtNeutralZoneSetpointEconomy_Leave);
            // 
            // labelControl27
            // 
            this.labelControl27.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl27.Appearance.Font")));
            this.labelControl27.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl27.Appearance.Options.UseFont = true;
            this.labelControl27.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl27, "labelControl27");
            this.labelControl27.Name = "labelControl27";
            // 
            // labelControl28
            // 
            this.labelControl28.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl28.Appearance.Font")));
            this.labelControl28.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl28.Appearance.Options.UseFont = true;
            this.labelControl28.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl28, "labelControl28");
            this.labelControl28.Name = "labelControl28";
            // 
            // lblUnit21
            // 
            this.lblUnit21.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblUnit21.Appearance.Font")));
            this.lblUnit21.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblUnit21.Appearance.Options.UseFont = true;
            this.lblUnit21.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblUnit21, "lblUnit21");
            this.lblUnit21.Name = "lblUnit21";
            // 
            // lblUnit20
            // 
            this.lblUnit20.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblUnit20.Appearance.Font")));
            this.lblUnit20.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblUnit20.Appearance.Options.UseFont = true;
            this.lblUnit20.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblUnit20, "lblUnit20");
            this.lblUnit20.Name = "lblUnit20";
            // 
            // txtNeutralZoneStandbyDiff
            // 
            resources.ApplyResources(this.txtNeutralZoneStandbyDiff, "txtNeutralZoneStandbyDiff");
            this.txtNeutralZoneStandbyDiff.MenuManager = this.ribbon;
            this.txtNeutralZoneStandbyDiff.Name = "txtNeutralZoneStandbyDiff";
            this.txtNeutralZoneStandbyDiff.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtNeutralZoneStandbyDiff.Properties.Appearance.Font")));
            this.txtNeutralZoneStandbyDiff.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtNeutralZoneStandbyDiff.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneStandbyDiff.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneStandbyDiff.Properties.Mask.EditMask = resources.GetString("txtNeutralZoneStandbyDiff.Properties.Mask.EditMask");
            this.txtNeutralZoneStandbyDiff.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtNeutralZoneStandbyDiff.Properties.Mask.MaskType")));
            this.txtNeutralZoneStandbyDiff.Properties.MaxLength = 4;
            this.txtNeutralZoneStandbyDiff.Leave += new System.EventHandler(this.txtNeutralZoneSetpointStandby_Leave);
            // 
            // txtNeutralZoneComfortDiff
            // 
            resources.ApplyResources(this.txtNeutralZoneComfortDiff, "txtNeutralZoneComfortDiff");
            this.txtNeutralZoneComfortDiff.MenuManager = this.ribbon;
            this.txtNeutralZoneComfortDiff.Name = "txtNeutralZoneComfortDiff";
            this.txtNeutralZoneComfortDiff.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtNeutralZoneComfortDiff.Properties.Appearance.Font")));
            this.txtNeutralZoneComfortDiff.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtNeutralZoneComfortDiff.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneComfortDiff.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneComfortDiff.Properties.Mask.EditMask = resources.GetString("txtNeutralZoneComfortDiff.Properties.Mask.EditMask");
            this.txtNeutralZoneComfortDiff.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtNeutralZoneComfortDiff.Properties.Mask.MaskType")));
            this.txtNeutralZoneComfortDiff.Properties.MaxLength = 4;
            this.txtNeutralZoneComfortDiff.Leave += new System.EventHandler(this.txtNeutralZoneSetpointComfort_Leave);
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl1.Appearance.Font")));
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl2.Appearance.Font")));
            this.labelControl2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // 
            // lblUnit19
            // 
            this.lblUnit19.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblUnit19.Appearance.Font")));
            this.lblUnit19.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblUnit19.Appearance.Options.UseFont = true;
            this.lblUnit19.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblUnit19, "lblUnit19");
            this.lblUnit19.Name = "lblUnit19";
            // 
            // lblUnit18
            // 
            this.lblUnit18.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblUnit18.Appearance.Font")));
            this.lblUnit18.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblUnit18.Appearance.Options.UseFont = true;
            this.lblUnit18.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblUnit18, "lblUnit18");
            this.lblUnit18.Name = "lblUnit18";
            // 
            // txtNeutralZoneProtection
            // 
            resources.ApplyResources(this.txtNeutralZoneProtection, "txtNeutralZoneProtection");
            this.txtNeutralZoneProtection.MenuManager = this.ribbon;
            this.txtNeutralZoneProtection.Name = "txtNeutralZoneProtection";
            this.txtNeutralZoneProtection.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtNeutralZoneProtection.Properties.Appearance.Font")));
            this.txtNeutralZoneProtection.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtNeutralZoneProtection.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneProtection.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneProtection.Properties.Mask.EditMask = resources.GetString("txtNeutralZoneProtection.Properties.Mask.EditMask");
            this.txtNeutralZoneProtection.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtNeutralZoneProtection.Properties.Mask.MaskType")));
            this.txtNeutralZoneProtection.Properties.MaxLength = 4;
            this.txtNeutralZoneProtection.Leave += new System.EventHandler(this.txtNeutralZoneSetpointProtection_Leave);
            // 
            // txtNeutralZoneEconomy
            // 
            resources.ApplyResources(this.txtNeutralZoneEconomy, "txtNeutralZoneEconomy");
            this.txtNeutralZoneEconomy.MenuManager = this.ribbon;
            this.txtNeutralZoneEconomy.Name = "txtNeutralZoneEconomy";
            this.txtNeutralZoneEconomy.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtNeutralZoneEconomy.Properties.Appearance.Font")));
            this.txtNeutralZoneEconomy.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtNeutralZoneEconomy.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneEconomy.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneEconomy.Properties.Mask.EditMask = resources.GetString("txtNeutralZoneEconomy.Properties.Mask.EditMask");
            this.txtNeutralZoneEconomy.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtNeutralZoneEconomy.Properties.Mask.MaskType")));
            this.txtNeutralZoneEconomy.Properties.MaxLength = 4;
            this.txtNeutralZoneEconomy.Leave += new System.EventHandler(this.txtNeutralZoneSetpointEconomy_Leave);
            // 
            // labelControl13
            // 
            this.labelControl13.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl13.Appearance.Font")));
            this.labelControl13.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl13.Appearance.Options.UseFont = true;
            this.labelControl13.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl13, "labelControl13");
            this.labelControl13.Name = "labelControl13";
            // 
            // labelControl14
            // 
            this.labelControl14.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl14.Appearance.Font")));
            this.labelControl14.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl14.Appearance.Options.UseFont = true;
            this.labelControl14.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl14, "labelControl14");
            this.labelControl14.Name = "labelControl14";
            // 
            // lblUnit17
            // 
            this.lblUnit17.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblUnit17.Appearance.Font")));
            this.lblUnit17.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblUnit17.Appearance.Options.UseFont = true;
            this.lblUnit17.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblUnit17, "lblUnit17");
            this.lblUnit17.Name = "lblUnit17";
            // 
            // lblUnit16
            // 
            this.lblUnit16.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblUnit16.Appearance.Font")));
            this.lblUnit16.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblUnit16.Appearance.Options.UseFont = true;
            this.lblUnit16.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblUnit16, "lblUnit16");
            this.lblUnit16.Name = "lblUnit16";
            // 
            // txtNeutralZoneStandby
            // 
            resources.ApplyResources(this.txtNeutralZoneStandby, "txtNeutralZoneStandby");
            this.txtNeutralZoneStandby.MenuManager = this.ribbon;
            this.txtNeutralZoneStandby.Name = "txtNeutralZoneStandby";
            this.txtNeutralZoneStandby.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtNeutralZoneStandby.Properties.Appearance.Font")));
            this.txtNeutralZoneStandby.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtNeutralZoneStandby.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneStandby.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneStandby.Properties.Mask.EditMask = resources.GetString("txtNeutralZoneStandby.Properties.Mask.EditMask");
            this.txtNeutralZoneStandby.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtNeutralZoneStandby.Properties.Mask.MaskType")));
            this.txtNeutralZoneStandby.Properties.MaxLength = 4;
            this.txtNeutralZoneStandby.Leave += new System.EventHandler(this.txtNeutralZoneSetpointStandby_Leave);
            // 
            // txtNeutralZoneComfort
            // 
            resources.ApplyResources(this.txtNeutralZoneComfort, "txtNeutralZoneComfort");
            this.txtNeutralZoneComfort.MenuManager = this.ribbon;
            this.txtNeutralZoneComfort.Name = "txtNeutralZoneComfort";
            this.txtNeutralZoneComfort.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtNeutralZoneComfort.Properties.Appearance.Font")));
            this.txtNeutralZoneComfort.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtNeutralZoneComfort.Properties.Appearance.Options.UseFont = true;
            this.txtNeutralZoneComfort.Properties.Appearance.Options.UseForeColor = true;
            this.txtNeutralZoneComfort.Properties.Mask.EditMask = resources.GetString("txtNeutralZoneComfort.Properties.Mask.EditMask");
            this.txtNeutralZoneComfort.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtNeutralZoneComfort.Properties.Mask.MaskType")));
            this.txtNeutralZoneComfort.Properties.MaxLength = 4;
            this.txtNeutralZoneComfort.Leave += new System.EventHandler(this.txtNeutralZoneSetpointComfort_Leave);
            // 
            // btnChangeSeasonSettings
            // 
            this.btnChangeSeasonSettings.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnChangeSeasonSettings.Appearance.Font")));
            this.btnChangeSeasonSettings.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnChangeSeasonSettings.Appearance.Options.UseFont = true;
            this.btnChangeSeasonSettings.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnChangeSeasonSettings, "btnChangeSeasonSettings");
            this.btnChangeSeasonSettings.Name = "btnChangeSeasonSettings";
            this.btnChangeSeasonSettings.Click += new System.EventHandler(this.btnChangeSeasonSettings_Click);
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
            this.cboSummerWinter.MenuManager = this.ribbon;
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
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)resources.GetObject("cboSummerWinter.Properties.Buttons")))});
            this.cboSummerWinter.Properties.Items.AddRange(new object[] {
            resources.GetString("cboSummerWinter.Properties.Items"),
            resources.GetString("cboSummerWinter.Properties.Items1")});
            this.cboSummerWinter.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboSummerWinter.SelectedIndexChanged += new System.EventHandler(this.cboSummerWinter_SelectedIndexChanged);
            // 
            // labelControl15
            // 
            this.labelControl15.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl15.Appearance.Font")));
            this.labelControl15.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl15.Appearance.Options.UseFont = true;
            this.labelControl15.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl15, "labelControl15");
            this.labelControl15.Name = "labelControl15";
            // 
            // cboThermostatMode
            // 
            resources.ApplyResources(this.cboThermostatMode, "cboThermostatMode");
            this.cboThermostatMode.MenuManager = this.ribbon;
            this.cboThermostatMode.Name = "cboThermostatMode";
            this.cboThermostatMode.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cboThermostatMode.Properties.Appearance.Font")));
            this.cboThermostatMode.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboThermostatMode.Properties.Appearance.Options.UseFont = true;
            this.cboThermostatMode.Properties.Appearance.Options.UseForeColor = true;
            this.cboThermostatMode.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("cboThermostatMode.Properties.AppearanceDisabled.Font")));
            this.cboThermostatMode.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboThermostatMode.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboThermostatMode.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboThermostatMode.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("cboThermostatMode.Properties.AppearanceDropDown.Font")));
            this.cboThermostatMode.Properties.AppearanceDropDown.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboThermostatMode.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboThermostatMode.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboThermostatMode.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("cboThermostatMode.Properties.AppearanceFocused.Font")));
            this.cboThermostatMode.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboThermostatMode.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboThermostatMode.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboThermostatMode.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("cboThermostatMode.Properties.AppearanceReadOnly.Font")));
            this.cboThermostatMode.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboThermostatMode.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboThermostatMode.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboThermostatMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)resources.GetObject("cboThermostatMode.Properties.Buttons")))});
            this.cboThermostatMode.Properties.Items.AddRange(new object[] {
            resources.GetString("cboThermostatMode.Properties.Items"),
            resources.GetString("cboThermostatMode.Properties.Items1"),
            resources.GetString("cboThermostatMode.Properties.Items2"),
            resources.GetString("cboThermostatMode.Properties.Items3")});
            this.cboThermostatMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboThermostatMode.SelectedIndexChanged += new System.EventHandler(this.cboThermostatMode_SelectedIndexChanged);
            // 
            // labelControl11
            // 
            this.labelControl11.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl11.Appearance.Font")));
            this.labelControl11.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl11.Appearance.Options.UseFont = true;
            this.labelControl11.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl11, "labelControl11");
            this.labelControl11.Name = "labelControl11";
            // 
            // labelControl12
            // 
            this.labelControl12.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl12.Appearance.Font")));
            this.labelControl12.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl12.Appearance.Options.UseFont = true;
            this.labelControl12.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl12, "labelControl12");
            this.labelControl12.Name = "labelControl12";
            // 
            // lblUnit7
            // 
            this.lblUnit7.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblUnit7.Appearance.Font")));
            this.lblUnit7.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblUnit7.Appearance.Options.UseFont = true;
            this.lblUnit7.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblUnit7, "lblUnit7");
            this.lblUnit7.Name = "lblUnit7";
            // 
            // lblUnit6
            // 
            this.lblUnit6.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblUnit6.Appearance.Font")));
            this.lblUnit6.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblUnit6.Appearance.Options.UseFont = true;
            this.lblUnit6.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblUnit6, "lblUnit6");
            this.lblUnit6.Name = "lblUnit6";
            // 
            // txtSetpointProtection
            // 
            resources.ApplyResources(this.txtSetpointProtection, "txtSetpointProtection");
            this.txtSetpointProtection.MenuManager = this.ribbon;
            this.txtSetpointProtection.Name = "txtSetpointProtection";
            this.txtSetpointProtection.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtSetpointProtection.Properties.Appearance.Font")));
            this.txtSetpointProtection.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtSetpointProtection.Properties.Appearance.Options.UseFont = true;
            this.txtSetpointProtection.Properties.Appearance.Options.UseForeColor = true;
            this.txtSetpointProtection.Properties.Mask.EditMask = resources.GetString("txtSetpointProtection.Properties.Mask.EditMask");
            this.txtSetpointProtection.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtSetpointProtection.Properties.Mask.MaskType")));
            this.txtSetpointProtection.Properties.MaxLength = 4;
            this.txtSetpointProtection.Leave += new System.EventHandler(this.txtSetpointProtection_Leave);
            // 
            // txtSetpointEconomy
            // 
            resources.ApplyResources(this.txtSetpointEconomy, "txtSetpointEconomy");
            this.txtSetpointEconomy.MenuManager = this.ribbon;
            this.txtSetpointEconomy.Name = "txtSetpointEconomy";
            this.txtSetpointEconomy.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtSetpointEconomy.Properties.Appearance.Font")));
            this.txtSetpointEconomy.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtSetpointEconomy.Properties.Appearance.Options.UseFont = true;
            this.txtSetpointEconomy.Properties.Appearance.Options.UseForeColor = true;
            this.txtSetpointEconomy.Properties.Mask.EditMask = resources.GetString("txtSetpointEconomy.Properties.Mask.EditMask");
            this.txtSetpointEconomy.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtSetpointEconomy.Properties.Mask.MaskType")));
            this.txtSetpointEconomy.Properties.MaxLength = 4;
            this.txtSetpointEconomy.Leave += new System.EventHandler(this.txtSetpointEconomy_Leave);
            // 
            // labelControl7
            // 
            this.labelControl7.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl7.Appearance.Font")));
            this.labelControl7.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl7.Appearance.Options.UseFont = true;
            this.labelControl7.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl7, "labelControl7");
            this.labelControl7.Name = "labelControl7";
            // 
            // labelControl8
            // 
            this.labelControl8.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl8.Appearance.Font")));
            this.labelControl8.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl8.Appearance.Options.UseFont = true;
            this.labelControl8.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl8, "labelControl8");
            this.labelControl8.Name = "labelControl8";
            // 
            // lblUnit5
            // 
            this.lblUnit5.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblUnit5.Appearance.Font")));
            this.lblUnit5.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblUnit5.Appearance.Options.UseFont = true;
            this.lblUnit5.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblUnit5, "lblUnit5");
            this.lblUnit5.Name = "lblUnit5";
            // 
            // lblUnit4
            // 
            this.lblUnit4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblUnit4.Appearance.Font")));
            this.lblUnit4.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblUnit4.Appearance.Options.UseFont = true;
            this.lblUnit4.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblUnit4, "lblUnit4");
            this.lblUnit4.Name = "lblUnit4";
            // 
            // txtSetpointStandby
            // 
            resources.ApplyResources(this.txtSetpointStandby, "txtSetpointStandby");
            this.txtSetpointStandby.MenuManager = this.ribbon;
            this.txtSetpointStandby.Name = "txtSetpointStandby";
            this.txtSetpointStandby.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtSetpointStandby.Properties.Appearance.Font")));
            this.txtSetpointStandby.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtSetpointStandby.Properties.Appearance.Options.UseFont = true;
            this.txtSetpointStandby.Properties.Appearance.Options.UseForeColor = true;
            this.txtSetpointStandby.Properties.Mask.EditMask = resources.GetString("txtSetpointStandby.Properties.Mask.EditMask");
            this.txtSetpointStandby.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtSetpointStandby.Properties.Mask.MaskType")));
            this.txtSetpointStandby.Properties.MaxLength = 4;
            this.txtSetpointStandby.Leave += new System.EventHandler(this.txtSetpointStandby_Leave);
            // 
            // txtSetpointComfort
            // 
            resources.ApplyResources(this.txtSetpointComfort, "txtSetpointComfort");
            this.txtSetpointComfort.MenuManager = this.ribbon;
            this.txtSetpointComfort.Name = "txtSetpointComfort";
            this.txtSetpointComfort.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtSetpointComfort.Properties.Appearance.Font")));
            this.txtSetpointComfort.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtSetpointComfort.Properties.Appearance.Options.UseFont = true;
            this.txtSetpointComfort.Properties.Appearance.Options.UseForeColor = true;
            this.txtSetpointComfort.Properties.Mask.EditMask = resources.GetString("txtSetpointComfort.Properties.Mask.EditMask");
            this.txtSetpointComfort.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtSetpointComfort.Properties.Mask.MaskType")));
            this.txtSetpointComfort.Properties.MaxLength = 4;
            this.txtSetpointComfort.Leave += new System.EventHandler(this.txtSetpointComfort_Leave);
            // 
            // navBarGroupControlContainer3
            // 
            this.navBarGroupControlContainer3.Controls.Add(this.pnFancoilOnOff);
            this.navBarGroupControlContainer3.Controls.Add(this.cboCheckoutForceSpeed);
            this.navBarGroupControlContainer3.Controls.Add(this.labelControl30);
            this.navBarGroupControlContainer3.Controls.Add(this.pnFancoilProportional);
            this.navBarGroupControlContainer3.Name = "navBarGroupControlContainer3";
            resources.ApplyResources(this.navBarGroupControlContainer3, "navBarGroupControlContainer3");
            // 
            // pnFancoilOnOff
            // 
            this.pnFancoilOnOff.Controls.Add(this.rdgThreeSpeedFancoil);
            resources.ApplyResources(this.pnFancoilOnOff, "pnFancoilOnOff");
            this.pnFancoilOnOff.Name = "pnFancoilOnOff";
            // 
            // rdgThreeSpeedFancoil
            // 
            resources.ApplyResources(this.rdgThreeSpeedFancoil, "rdgThreeSpeedFancoil");
            this.rdgThreeSpeedFancoil.MenuManager = this.ribbon;
            this.rdgThreeSpeedFancoil.Name = "rdgThreeSpeedFancoil";
            this.rdgThreeSpeedFancoil.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.rdgThreeSpeedFancoil.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("rdgThreeSpeedFancoil.Properties.Appearance.Font")));
            this.rdgThreeSpeedFancoil.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.rdgThreeSpeedFancoil.Properties.Appearance.Options.UseBackColor = true;
            this.rdgThreeSpeedFancoil.Properties.Appearance.Options.UseFont = true;
            this.rdgThreeSpeedFancoil.Properties.Appearance.Options.UseForeColor = true;
            this.rdgThreeSpeedFancoil.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.rdgThreeSpeedFancoil.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("rdgThreeSpeedFancoil.Properties.Items"), resources.GetString("rdgThreeSpeedFancoil.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("rdgThreeSpeedFancoil.Properties.Items2"), resources.GetString("rdgThreeSpeedFancoil.Properties.Items3")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("rdgThreeSpeedFancoil.Properties.Items4"), resources.GetString("rdgThreeSpeedFancoil.Properties.Items5")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("rdgThreeSpeedFancoil.Properties.Items6"), resources.GetString("rdgThreeSpeedFancoil.Properties.Items7")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("rdgThreeSpeedFancoil.Properties.Items8"), resources.GetString("rdgThreeSpeedFancoil.Properties.Items9"))});
            this.rdgThreeSpeedFancoil.SelectedIndexChanged += new System.EventHandler(this.rdgA_SelectedIndexChanged);
            // 
            // cboCheckoutForceSpeed
            // 
            resources.ApplyResources(this.cboCheckoutForceSpeed, "cboCheckoutForceSpeed");
            this.cboCheckoutForceSpeed.MenuManager = this.ribbon;
            this.cboCheckoutForceSpeed.Name = "cboCheckoutForceSpeed";
            this.cboCheckoutForceSpeed.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cboCheckoutForceSpeed.Properties.Appearance.Font")));
            this.cboCheckoutForceSpeed.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboCheckoutForceSpeed.Properties.Appearance.Options.UseFont = true;
            this.cboCheckoutForceSpeed.Properties.Appearance.Options.UseForeColor = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("cboCheckoutForceSpeed.Properties.AppearanceDisabled.Font")));
            this.cboCheckoutForceSpeed.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboCheckoutForceSpeed.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("cboCheckoutForceSpeed.Properties.AppearanceDropDown.Font")));
            this.cboCheckoutForceSpeed.Properties.AppearanceDropDown.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboCheckoutForceSpeed.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("cboCheckoutForceSpeed.Properties.AppearanceFocused.Font")));
            this.cboCheckoutForceSpeed.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboCheckoutForceSpeed.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("cboCheckoutForceSpeed.Properties.AppearanceReadOnly.Font")));
            this.cboCheckoutForceSpeed.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboCheckoutForceSpeed.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboCheckoutForceSpeed.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboCheckoutForceSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)resources.GetObject("cboCheckoutForceSpeed.Properties.Buttons")))});
            this.cboCheckoutForceSpeed.Properties.Items.AddRange(new object[] {
            resources.GetString("cboCheckoutForceSpeed.Properties.Items"),
            resources.GetString("cboCheckoutForceSpeed.Properties.Items1"),
            resources.GetString("cboCheckoutForceSpeed.Properties.Items2")});
            this.cboCheckoutForceSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboCheckoutForceSpeed.SelectedIndexChanged += new System.EventHandler(this.cboCheckoutForceSpeed_SelectedIndexChanged);
            // 
            // labelControl30
            // 
            this.labelControl30.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl30.Appearance.Font")));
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
            this.labelControl17.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl17.Appearance.Font")));
            this.labelControl17.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl17.Appearance.Options.UseFont = true;
            this.labelControl17.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl17, "labelControl17");
            this.labelControl17.Name = "labelControl17";
            // 
            // txtProporzionaMaxSpeed
            // 
            resources.ApplyResources(this.txtProporzionaMaxSpeed, "txtProporzionaMaxSpeed");
            this.txtProporzionaMaxSpeed.MenuManager = this.ribbon;
            this.txtProporzionaMaxSpeed.Name = "txtProporzionaMaxSpeed";
            this.txtProporzionaMaxSpeed.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtProporzionaMaxSpeed.Properties.Appearance.Font")));
            this.txtProporzionaMaxSpeed.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtProporzionaMaxSpeed.Properties.Appearance.Options.UseFont = true;
            this.txtProporzionaMaxSpeed.Properties.Appearance.Options.UseForeColor = true;
            this.txtProporzionaMaxSpeed.Properties.Mask.EditMask = resources.GetString("txtProporzionaMaxSpeed.Properties.Mask.EditMask");
            this.txtProporzionaMaxSpeed.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtProporzionaMaxSpeed.Properties.Mask.MaskType")));
            this.txtProporzionaMaxSpeed.Properties.MaxLength = 3;
            this.txtProporzionaMaxSpeed.Leave += new System.EventHandler(this.txtProporzionaMaxSpeed_Leave);
            // 
            // rdgProportionalFancoil
            // 
            resources.ApplyResources(this.rdgProportionalFancoil, "rdgProportionalFancoil");
            this.rdgProportionalFancoil.MenuManager = this.ribbon;
            this.rdgProportionalFancoil.Name = "rdgProportionalFancoil";
            this.rdgProportionalFancoil.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.rdgProportionalFancoil.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("rdgProportionalFancoil.Properties.Appearance.Font")));
            this.rdgProportionalFancoil.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.rdgProportionalFancoil.Properties.Appearance.Options.UseBackColor = true;
            this.rdgProportionalFancoil.Properties.Appearance.Options.UseFont = true;
            this.rdgProportionalFancoil.Properties.Appearance.Options.UseForeColor = true;
            this.rdgProportionalFancoil.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.rdgProportionalFancoil.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("rdgProportionalFancoil.Properties.Items"), resources.GetString("rdgProportionalFancoil.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("rdgProportionalFancoil.Properties.Items2"), resources.GetString("rdgProportionalFancoil.Properties.Items3"))});
            this.rdgProportionalFancoil.SelectedIndexChanged += new System.EventHandler(this.rdgB_SelectedIndexChanged);
        }
    }
}
