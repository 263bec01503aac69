using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using BIG.Static;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;



namespace Melveto.WCS.Package
{
  public partial class GenericConfiguration : RibbonForm
  {

    private void InitializeComponentPart4()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Melveto.WCS.Package.GenericConfiguration));
      this.spinData2_3.MenuManager = this.ribbon;
      this.spinData2_3.Name = "spinData2_3";
      this.spinData2_3.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("spinData2_3.Properties.Appearance.Font")));
      this.spinData2_3.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.spinData2_3.Properties.Appearance.Options.UseFont = true;
      this.spinData2_3.Properties.Appearance.Options.UseForeColor = true;
      this.spinData2_3.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
      new DevExpress.XtraEditors.Controls.EditorButton()});
      this.spinData2_3.Properties.Increment = new decimal(new int[] {
      4,
      0,
      0,
      0});
      this.spinData2_3.Properties.Mask.EditMask = resources.GetString("spinData2_3.Properties.Mask.EditMask");
      this.spinData2_3.Properties.MaxValue = new decimal(new int[] {
      60,
      0,
      0,
      0});
      this.spinData2_3.Properties.MinValue = new decimal(new int[] {
      4,
      0,
      0,
      0});
      this.spinData2_3.Properties.ReadOnly = true;
      this.lblData2_2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblData2_2.Appearance.Font")));
      this.lblData2_2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.lblData2_2.Appearance.Options.UseFont = true;
      this.lblData2_2.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lblData2_2, "lblData2_2");
      this.lblData2_2.Name = "lblData2_2";
      resources.ApplyResources(this.spinData2_2, "spinData2_2");
      this.spinData2_2.MenuManager = this.ribbon;
      this.spinData2_2.Name = "spinData2_2";
      this.spinData2_2.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("spinData2_2.Properties.Appearance.Font")));
      this.spinData2_2.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.spinData2_2.Properties.Appearance.Options.UseFont = true;
      this.spinData2_2.Properties.Appearance.Options.UseForeColor = true;
      this.spinData2_2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
      new DevExpress.XtraEditors.Controls.EditorButton()});
      this.spinData2_2.Properties.Increment = new decimal(new int[] {
      4,
      0,
      0,
      0});
      this.spinData2_2.Properties.Mask.EditMask = resources.GetString("spinData2_2.Properties.Mask.EditMask");
      this.spinData2_2.Properties.MaxValue = new decimal(new int[] {
      60,
      0,
      0,
      0});
      this.spinData2_2.Properties.MinValue = new decimal(new int[] {
      4,
      0,
      0,
      0});
      this.spinData2_2.Properties.ReadOnly = true;
      this.lblData2_1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblData2_1.Appearance.Font")));
      this.lblData2_1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.lblData2_1.Appearance.Options.UseFont = true;
      this.lblData2_1.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lblData2_1, "lblData2_1");
      this.lblData2_1.Name = "lblData2_1";
      resources.ApplyResources(this.spinData2_1, "spinData2_1");
      this.spinData2_1.MenuManager = this.ribbon;
      this.spinData2_1.Name = "spinData2_1";
      this.spinData2_1.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("spinData2_1.Properties.Appearance.Font")));
      this.spinData2_1.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.spinData2_1.Properties.Appearance.Options.UseFont = true;
      this.spinData2_1.Properties.Appearance.Options.UseForeColor = true;
      this.spinData2_1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
      new DevExpress.XtraEditors.Controls.EditorButton()});
      this.spinData2_1.Properties.EditValueChangedDelay = 1000;
      this.spinData2_1.Properties.Increment = new decimal(new int[] {
      4,
      0,
      0,
      0});
      this.spinData2_1.Properties.Mask.EditMask = resources.GetString("spinData2_1.Properties.Mask.EditMask");
      this.spinData2_1.Properties.MaxValue = new decimal(new int[] {
      60,
      0,
      0,
      0});
      this.spinData2_1.Properties.MinValue = new decimal(new int[] {
      4,
      0,
      0,
      0});
      this.spinData2_1.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
      this.spinData2_1.EditValueChanged += new System.EventHandler(this.spinData2_1_EditValueChanged);
      this.lblData1_4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblData1_4.Appearance.Font")));
      this.lblData1_4.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.lblData1_4.Appearance.Options.UseFont = true;
      this.lblData1_4.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lblData1_4, "lblData1_4");
      this.lblData1_4.Name = "lblData1_4";
      resources.ApplyResources(this.spinData1_4, "spinData1_4");
      this.spinData1_4.MenuManager = this.ribbon;
      this.spinData1_4.Name = "spinData1_4";
      this.spinData1_4.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("spinData1_4.Properties.Appearance.Font")));
      this.spinData1_4.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.spinData1_4.Properties.Appearance.Options.UseFont = true;
      this.spinData1_4.Properties.Appearance.Options.UseForeColor = true;
      this.spinData1_4.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
      new DevExpress.XtraEditors.Controls.EditorButton()});
      this.spinData1_4.Properties.Increment = new decimal(new int[] {
      4,
      0,
      0,
      0});
      this.spinData1_4.Properties.Mask.EditMask = resources.GetString("spinData1_4.Properties.Mask.EditMask");
      this.spinData1_4.Properties.MaxValue = new decimal(new int[] {
      60,
      0,
      0,
      0});
      this.spinData1_4.Properties.MinValue = new decimal(new int[] {
      4,
      0,
      0,
      0});
      this.spinData1_4.Properties.ReadOnly = true;
      this.lblData1_3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblData1_3.Appearance.Font")));
      this.lblData1_3.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.lblData1_3.Appearance.Options.UseFont = true;
      this.lblData1_3.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lblData1_3, "lblData1_3");
      this.lblData1_3.Name = "lblData1_3";
      resources.ApplyResources(this.spinData1_3, "spinData1_3");
      this.spinData1_3.MenuManager = this.ribbon;
      this.spinData1_3.Name = "spinData1_3";
      this.spinData1_3.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("spinData1_3.Properties.Appearance.Font")));
      this.spinData1_3.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.spinData1_3.Properties.Appearance.Options.UseFont = true;
      this.spinData1_3.Properties.Appearance.Options.UseForeColor = true;
      this.spinData1_3.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
      new DevExpress.XtraEditors.Controls.EditorButton()});
      this.spinData1_3.Properties.Increment = new decimal(new int[] {
      4,
      0,
      0,
      0});
      this.spinData1_3.Properties.Mask.EditMask = resources.GetString("spinData1_3.Properties.Mask.EditMask");
      this.spinData1_3.Properties.MaxValue = new decimal(new int[] {
      60,
      0,
      0,
      0});
      this.spinData1_3.Properties.MinValue = new decimal(new int[] {
      4,
      0,
      0,
      0});
      this.spinData1_3.Properties.ReadOnly = true;
      this.lblData1_2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblData1_2.Appearance.Font")));
      this.lblData1_2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.lblData1_2.Appearance.Options.UseFont = true;
      this.lblData1_2.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lblData1_2, "lblData1_2");
      this.lblData1_2.Name = "lblData1_2";
      resources.ApplyResources(this.spinData1_2, "spinData1_2");
      this.spinData1_2.MenuManager = this.ribbon;
      this.spinData1_2.Name = "spinData1_2";
      this.spinData1_2.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("spinData1_2.Properties.Appearance.Font")));
      this.spinData1_2.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.spinData1_2.Properties.Appearance.Options.UseFont = true;
      this.spinData1_2.Properties.Appearance.Options.UseForeColor = true;
      this.spinData1_2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
      new DevExpress.XtraEditors.Controls.EditorButton()});
      this.spinData1_2.Properties.Increment = new decimal(new int[] {
      4,
      0,
      0,
      0});
      this.spinData1_2.Properties.Mask.EditMask = resources.GetString("spinData1_2.Properties.Mask.EditMask");
      this.spinData1_2.Properties.MaxValue = new decimal(new int[] {
      60,
      0,
      0,
      0});
      this.spinData1_2.Properties.MinValue = new decimal(new int[] {
      4,
      0,
      0,
      0});
      this.spinData1_2.Properties.ReadOnly = true;
      this.lblData1_1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblData1_1.Appearance.Font")));
      this.lblData1_1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.lblData1_1.Appearance.Options.UseFont = true;
      this.lblData1_1.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lblData1_1, "lblData1_1");
      this.lblData1_1.Name = "lblData1_1";
      resources.ApplyResources(this.spinData1_1, "spinData1_1");
      this.spinData1_1.MenuManager = this.ribbon;
      this.spinData1_1.Name = "spinData1_1";
      this.spinData1_1.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("spinData1_1.Properties.Appearance.Font")));
      this.spinData1_1.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.spinData1_1.Properties.Appearance.Options.UseFont = true;
      this.spinData1_1.Properties.Appearance.Options.UseForeColor = true;
      this.spinData1_1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
      new DevExpress.XtraEditors.Controls.EditorButton()});
      this.spinData1_1.Properties.EditValueChangedDelay = 1000;
      this.spinData1_1.Properties.Increment = new decimal(new int[] {
      4,
      0,
      0,
      0});
      this.spinData1_1.Properties.Mask.EditMask = resources.GetString("spinData1_1.Properties.Mask.EditMask");
      this.spinData1_1.Properties.MaxValue = new decimal(new int[] {
      60,
      0,
      0,
      0});
      this.spinData1_1.Properties.MinValue = new decimal(new int[] {
      4,
      0,
      0,
      0});
      this.spinData1_1.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
      this.spinData1_1.EditValueChanged += new System.EventHandler(this.spinData1_1_EditValueChanged);
      this.lblData2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblData2.Appearance.Font")));
      this.lblData2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.lblData2.Appearance.Options.UseFont = true;
      this.lblData2.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lblData2, "lblData2");
      this.lblData2.Name = "lblData2";
      this.lblData1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblData1.Appearance.Font")));
      this.lblData1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.lblData1.Appearance.Options.UseFont = true;
      this.lblData1.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lblData1, "lblData1");
      this.lblData1.Name = "lblData1";
      this.labelControl42.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl42.Appearance.Font")));
      this.labelControl42.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.labelControl42.Appearance.Options.UseFont = true;
      this.labelControl42.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.labelControl42, "labelControl42");
      this.labelControl42.Name = "labelControl42";
      this.btnUpdateKeyA.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnUpdateKeyA.Appearance.Font")));
      this.btnUpdateKeyA.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.btnUpdateKeyA.Appearance.Options.UseFont = true;
      this.btnUpdateKeyA.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.btnUpdateKeyA, "btnUpdateKeyA");
      this.btnUpdateKeyA.Name = "btnUpdateKeyA";
      this.btnUpdateKeyA.Click += new System.EventHandler(this.btnUpdateKeyA_Click);
      resources.ApplyResources(this.txtLowerKeyA, "txtLowerKeyA");
      this.txtLowerKeyA.MenuManager = this.ribbon;
      this.txtLowerKeyA.Name = "txtLowerKeyA";
      this.txtLowerKeyA.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtLowerKeyA.Properties.Appearance.Font")));
      this.txtLowerKeyA.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.txtLowerKeyA.Properties.Appearance.Options.UseFont = true;
      this.txtLowerKeyA.Properties.Appearance.Options.UseForeColor = true;
      this.txtLowerKeyA.Properties.Mask.EditMask = resources.GetString("txtLowerKeyA.Properties.Mask.EditMask");
      this.txtLowerKeyA.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtLowerKeyA.Properties.Mask.MaskType")));
      this.txtLowerKeyA.Properties.MaxLength = 5;
      this.txtLowerKeyA.Leave += new System.EventHandler(this.txtLowerKeyA_Leave);
      this.labelControl35.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl35.Appearance.Font")));
      this.labelControl35.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.labelControl35.Appearance.Options.UseFont = true;
      this.labelControl35.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.labelControl35, "labelControl35");
      this.labelControl35.Name = "labelControl35";
      resources.ApplyResources(this.txtMidKeyA, "txtMidKeyA");
      this.txtMidKeyA.MenuManager = this.ribbon;
      this.txtMidKeyA.Name = "txtMidKeyA";
      this.txtMidKeyA.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtMidKeyA.Properties.Appearance.Font")));
      this.txtMidKeyA.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.txtMidKeyA.Properties.Appearance.Options.UseFont = true;
      this.txtMidKeyA.Properties.Appearance.Options.UseForeColor = true;
      this.txtMidKeyA.Properties.Mask.EditMask = resources.GetString("txtMidKeyA.Properties.Mask.EditMask");
      this.txtMidKeyA.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtMidKeyA.Properties.Mask.MaskType")));
      this.txtMidKeyA.Properties.MaxLength = 5;
      this.txtMidKeyA.Leave += new System.EventHandler(this.txtMidKeyA_Leave);
      this.labelControl36.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl36.Appearance.Font")));
      this.labelControl36.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.labelControl36.Appearance.Options.UseFont = true;
      this.labelControl36.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.labelControl36, "labelControl36");
      this.labelControl36.Name = "labelControl36";
      this.labelControl37.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl37.Appearance.Font")));
      this.labelControl37.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.labelControl37.Appearance.Options.UseFont = true;
      this.labelControl37.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.labelControl37, "labelControl37");
      this.labelControl37.Name = "labelControl37";
      this.labelControl38.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl38.Appearance.Font")));
      this.labelControl38.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.labelControl38.Appearance.Options.UseFont = true;
      this.labelControl38.Appearance.Options.UseForeColor = true;
      this.labelControl38.Appearance.Options.UseTextOptions = true;
      this.labelControl38.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
      this.labelControl38.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
      resources.ApplyResources(this.labelControl38, "labelControl38");
      this.labelControl38.Name = "labelControl38";
      resources.ApplyResources(this.txtUpperKeyA, "txtUpperKeyA");
      this.txtUpperKeyA.MenuManager = this.ribbon;
      this.txtUpperKeyA.Name = "txtUpperKeyA";
      this.txtUpperKeyA.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtUpperKeyA.Properties.Appearance.Font")));
      this.txtUpperKeyA.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.txtUpperKeyA.Properties.Appearance.Options.UseFont = true;
      this.txtUpperKeyA.Properties.Appearance.Options.UseForeColor = true;
      this.txtUpperKeyA.Properties.Mask.EditMask = resources.GetString("txtUpperKeyA.Properties.Mask.EditMask");
      this.txtUpperKeyA.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtUpperKeyA.Properties.Mask.MaskType")));
      this.txtUpperKeyA.Properties.MaxLength = 5;
      this.txtUpperKeyA.Leave += new System.EventHandler(this.txtUpperKeyA_Leave);
      this.labelControl39.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl39.Appearance.Font")));
      this.labelControl39.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.labelControl39.Appearance.Options.UseFont = true;
      this.labelControl39.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.labelControl39, "labelControl39");
      this.labelControl39.Name = "labelControl39";
      resources.ApplyResources(this.chkAllowRewriteKey, "chkAllowRewriteKey");
      this.chkAllowRewriteKey.MenuManager = this.ribbon;
      this.chkAllowRewriteKey.Name = "chkAllowRewriteKey";
      this.chkAllowRewriteKey.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkAllowRewriteKey.Properties.Appearance.Font")));
      this.chkAllowRewriteKey.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.chkAllowRewriteKey.Properties.Appearance.Options.UseFont = true;
      this.chkAllowRewriteKey.Properties.Appearance.Options.UseForeColor = true;
      this.chkAllowRewriteKey.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkAllowRewriteKey.Properties.AppearanceDisabled.Font")));
      this.chkAllowRewriteKey.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.chkAllowRewriteKey.Properties.AppearanceDisabled.Options.UseFont = true;
      this.chkAllowRewriteKey.Properties.AppearanceDisabled.Options.UseForeColor = true;
      this.chkAllowRewriteKey.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkAllowRewriteKey.Properties.AppearanceFocused.Font")));
      this.chkAllowRewriteKey.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.chkAllowRewriteKey.Properties.AppearanceFocused.Options.UseFont = true;
      this.chkAllowRewriteKey.Properties.AppearanceFocused.Options.UseForeColor = true;
      this.chkAllowRewriteKey.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkAllowRewriteKey.Properties.AppearanceReadOnly.Font")));
      this.chkAllowRewriteKey.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.chkAllowRewriteKey.Properties.AppearanceReadOnly.Options.UseFont = true;
      this.chkAllowRewriteKey.Properties.AppearanceReadOnly.Options.UseForeColor = true;
      this.chkAllowRewriteKey.Properties.Caption = resources.GetString("chkAllowRewriteKey.Properties.Caption");
      this.chkAllowRewriteKey.CheckedChanged += new System.EventHandler(this.chkAllowRewriteKey_CheckedChanged);
      resources.ApplyResources(this.txtPortGateway, "txtPortGateway");
      this.txtPortGateway.MenuManager = this.ribbon;
      this.txtPortGateway.Name = "txtPortGateway";
      this.txtPortGateway.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtPortGateway.Properties.Appearance.Font")));
      this.txtPortGateway.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.txtPortGateway.Properties.Appearance.Options.UseFont = true;
      this.txtPortGateway.Properties.Appearance.Options.UseForeColor = true;
      this.txtPortGateway.Leave += new System.EventHandler(this.txtPortGateway_Leave);
      resources.ApplyResources(this.txtIPGateway, "txtIPGateway");
      this.txtIPGateway.MenuManager = this.ribbon;
      this.txtIPGateway.Name = "txtIPGateway";
      this.txtIPGateway.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtIPGateway.Properties.Appearance.Font")));
      this.txtIPGateway.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.txtIPGateway.Properties.Appearance.Options.UseFont = true;
      this.txtIPGateway.Properties.Appearance.Options.UseForeColor = true;
      this.txtIPGateway.Leave += new System.EventHandler(this.txtIPGateway_Leave);
      this.labelControl33.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl33.Appearance.Font")));
      this.labelControl33.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.labelControl33.Appearance.Options.UseFont = true;
      this.labelControl33.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.labelControl33, "labelControl33");
      this.labelControl33.Name = "labelControl33";
      this.labelControl34.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl34.Appearance.Font")));
      this.labelControl34.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.labelControl34.Appearance.Options.UseFont = true;
      this.labelControl34.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.labelControl34, "labelControl34");
      this.labelControl34.Name = "labelControl34";
      this.tabCardInfo.Appearance.Header.Font = ((System.Drawing.Font)(resources.GetObject("tabCardInfo.Appearance.Header.Font")));
      this.tabCardInfo.Appearance.Header.Options.UseFont = true;
      this.tabCardInfo.Controls.Add(this.txtCryptoKeyServerWCS);
      this.tabCardInfo.Controls.Add(this.labelControl30);
      this.tabCardInfo.Controls.Add(this.ckUseCryptography);
      this.tabCardInfo.Controls.Add(this.txtCryptoKeyCardProgrammer);
      this.tabCardInfo.Controls.Add(this.labelControl41);
      this.tabCardInfo.Controls.Add(this.ckUseCryptoKeyCardProgrammer);
      resources.ApplyResources(this.tabCardInfo, "tabCardInfo");
      this.tabCardInfo.Name = "tabCardInfo";
      this.tabCardInfo.Paint += new System.Windows.Forms.PaintEventHandler(this.tabCardInfo_Paint);
      resources.ApplyResources(this.txtCryptoKeyServerWCS, "txtCryptoKeyServerWCS");
      this.txtCryptoKeyServerWCS.MenuManager = this.ribbon;
      this.txtCryptoKeyServerWCS.Name = "txtCryptoKeyServerWCS";
      this.txtCryptoKeyServerWCS.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCryptoKeyServerWCS.Properties.Appearance.Font")));
      this.txtCryptoKeyServerWCS.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.txtCryptoKeyServerWCS.Properties.Appearance.Options.UseFont = true;
      this.txtCryptoKeyServerWCS.Properties.Appearance.Options.UseForeColor = true;
      this.txtCryptoKeyServerWCS.Properties.PasswordChar = '●';
      this.txtCryptoKeyServerWCS.EditValueChanged += new System.EventHandler(this.txtCryptoKeyServerWCS_EditValueChanged);
      this.txtCryptoKeyServerWCS.Leave += new System.EventHandler(this.txtCryptoKey_Leave);
      this.labelControl30.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl30.Appearance.Font")));
      this.labelControl30.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.labelControl30.Appearance.Options.UseFont = true;
      this.labelControl30.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.labelControl30, "labelControl30");
      this.labelControl30.Name = "labelControl30";
      resources.ApplyResources(this.ckUseCryptography, "ckUseCryptography");
      this.ckUseCryptography.MenuManager = this.ribbon;
      this.ckUseCryptography.Name = "ckUseCryptography";
      this.ckUseCryptography.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("ckUseCryptography.Properties.Appearance.Font")));
      this.ckUseCryptography.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.ckUseCryptography.Properties.Appearance.Options.UseFont = true;
      this.ckUseCryptography.Properties.Appearance.Options.UseForeColor = true;
      this.ckUseCryptography.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("ckUseCryptography.Properties.AppearanceDisabled.Font")));
      this.ckUseCryptography.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.ckUseCryptography.Properties.AppearanceDisabled.Options.UseFont = true;
      this.ckUseCryptography.Properties.AppearanceDisabled.Options.UseForeColor = true;
      this.ckUseCryptography.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("ckUseCryptography.Properties.AppearanceFocused.Font")));
      this.ckUseCryptography.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.ckUseCryptography.Properties.AppearanceFocused.Options.UseFont = true;
      this.ckUseCryptography.Properties.AppearanceFocused.Options.UseForeColor = true;
      this.ckUseCryptography.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("ckUseCryptography.Properties.AppearanceReadOnly.Font")));
      this.ckUseCryptography.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.ckUseCryptography.Properties.AppearanceReadOnly.Options.UseFont = true;
      this.ckUseCryptography.Properties.AppearanceReadOnly.Options.UseForeColor = true;
      this.ckUseCryptography.Properties.Caption = resources.GetString("ckUseCryptography.Properties.Caption");
      this.ckUseCryptography.CheckedChanged += new System.EventHandler(this.ckUseCryptography_CheckedChanged);
      resources.ApplyResources(this.txtCryptoKeyCardProgrammer, "txtCryptoKeyCardProgrammer");
      this.txtCryptoKeyCardProgrammer.MenuManager = this.ribbon;
      this.txtCryptoKeyCardProgrammer.Name = "txtCryptoKeyCardProgrammer";
      this.txtCryptoKeyCardProgrammer.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCryptoKeyCardProgrammer.Properties.Appearance.Font")));
      this.txtCryptoKeyCardProgrammer.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.txtCryptoKeyCardProgrammer.Properties.Appearance.Options.UseFont = true;
      this.txtCryptoKeyCardProgrammer.Properties.Appearance.Options.UseForeColor = true;
      this.txtCryptoKeyCardProgrammer.Properties.PasswordChar = '●';
      this.txtCryptoKeyCardProgrammer.EditValueChanged += new System.EventHandler(this.txtCryptoKeyCardProgrammer_EditValueChanged);
      this.txtCryptoKeyCardProgrammer.Leave += new System.EventHandler(this.txtCryptoKeyCardProgrammer_Leave);
      this.labelControl41.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl41.Appearance.Font")));
      this.labelControl41.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.labelControl41.Appearance.Options.UseFont = true;
      this.labelControl41.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.labelControl41, "labelControl41");
      this.labelControl41.Name = "labelControl41";
      resources.ApplyResources(this.ckUseCryptoKeyCardProgrammer, "ckUseCryptoKeyCardProgrammer");
      this.ckUseCryptoKeyCardProgrammer.MenuManager = this.ribbon;
      this.ckUseCryptoKeyCardProgrammer.Name = "ckUseCryptoKeyCardProgrammer";
      this.ckUseCryptoKeyCardProgrammer.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("ckUseCryptoKeyCardProgrammer.Properties.Appearance.Font")));
      this.ckUseCryptoKeyCardProgrammer.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.ckUseCryptoKeyCardProgrammer.Properties.Appearance.Options.UseFont = true;
      this.ckUseCryptoKeyCardProgrammer.Properties.Appearance.Options.UseForeColor = true;
      this.ckUseCryptoKeyCardProgrammer.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("ckUseCryptoKeyCardProgrammer.Properties.AppearanceDisabled.Font")));
      this.ckUseCryptoKeyCardProgrammer.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.ckUseCryptoKeyCardProgrammer.Properties.AppearanceDisabled.Options.UseFont = true;
      this.ckUseCryptoKeyCardProgrammer.Properties.AppearanceDisabled.Options.UseForeColor = true;
      this.ckUseCryptoKeyCardProgrammer.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("ckUseCryptoKeyCardProgrammer.Properties.AppearanceFocused.Font")));
      this.ckUseCryptoKeyCardProgrammer.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.ckUseCryptoKeyCardProgrammer.Properties.AppearanceFocused.Options.UseFont = true;
      this.ckUseCryptoKeyCardProgrammer.Properties.AppearanceFocused.Options.UseForeColor = true;
      this.ckUseCryptoKeyCardProgrammer.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("ckUseCryptoKeyCardProgrammer.Properties.AppearanceReadOnly.Font")));
      this.ckUseCryptoKeyCardProgrammer.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.ckUseCryptoKeyCardProgrammer.Properties.AppearanceReadOnly.Options.UseFont = true;
      this.ckUseCryptoKeyCardProgrammer.Properties.AppearanceReadOnly.Options.UseForeColor = true;
      this.ckUseCryptoKeyCardProgrammer.Properties.Caption = resources.GetString("ckUseCryptoKeyCardProgrammer.Properties.Caption");
      this.ckUseCryptoKeyCardProgrammer.CheckedChanged += new System.EventHandler(this.ckUseCryptoKeyCardProgrammer_CheckedChanged);
      this.tabSMTP.Appearance.Header.Font = ((System.Drawing.Font)(resources.GetObject("tabSMTP.Appearance.Header.Font")));
      this.tabSMTP.Appearance.Header.Options.UseFont = true;
      this.tabSMTP.Controls.Add(this.txtSMTPTestMail);
      this.tabSMTP.Controls.Add(this.lblSMTPTestMail);
      this.tabSMTP.Controls.Add(this.btnSMTPTest);
      this.tabSMTP.Controls.Add(this.txtSMTPMail);
      this.tabSMTP.Controls.Add(this.txtSMTPName);
      this.tabSMTP.Controls.Add(this.lblSMTPMail);
      this.tabSMTP.Controls.Add(this.lblSMTPName);
      this.tabSMTP.Controls.Add(this.chkSMTPSSL);
      this.tabSMTP.Controls.Add(this.txtSMTPPassword);
      this.tabSMTP.Controls.Add(this.lblSMTPPassword);
      this.tabSMTP.Controls.Add(this.txtSMTPPort);
      this.tabSMTP.Controls.Add(this.txtSMTPServer);
      this.tabSMTP.Controls.Add(this.lblSMTPPort);
      this.tabSMTP.Controls.Add(this.lblSMTPServer);
      this.tabSMTP.Controls.Add(this.txtSMTPUser);
      this.tabSMTP.Controls.Add(this.lblSMTPUser);
      this.tabSMTP.Controls.Add(this.chkSMTPAnonymous);
      resources.ApplyResources(this.tabSMTP, "tabSMTP");
      this.tabSMTP.Name = "tabSMTP";
      resources.ApplyResources(this.txtSMTPTestMail, "txtSMTPTestMail");
      this.txtSMTPTestMail.MenuManager = this.ribbon;
      this.txtSMTPTestMail.Name = "txtSMTPTestMail";
      this.txtSMTPTestMail.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtSMTPTestMail.Properties.Appearance.Font")));
      this.txtSMTPTestMail.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.txtSMTPTestMail.Properties.Appearance.Options.UseFont = true;
      this.txtSMTPTestMail.Properties.Appearance.Options.UseForeColor = true;
      this.lblSMTPTestMail.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSMTPTestMail.Appearance.Font")));
      this.lblSMTPTestMail.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.lblSMTPTestMail.Appearance.Options.UseFont = true;
      this.lblSMTPTestMail.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lblSMTPTestMail, "lblSMTPTestMail");
      this.lblSMTPTestMail.Name = "lblSMTPTestMail";
      this.btnSMTPTest.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnSMTPTest.Appearance.Font")));
      this.btnSMTPTest.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.btnSMTPTest.Appearance.Options.UseFont = true;
      this.btnSMTPTest.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.btnSMTPTest, "btnSMTPTest");
      this.btnSMTPTest.Name = "btnSMTPTest";
      this.btnSMTPTest.Click += new System.EventHandler(this.btnSMTPTest_Click);
      resources.ApplyResources(this.txtSMTPMail, "txtSMTPMail");
      this.txtSMTPMail.MenuManager = this.ribbon;
      this.txtSMTPMail.Name = "txtSMTPMail";
      this.txtSMTPMail.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtSMTPMail.Properties.Appearance.Font")));
      this.txtSMTPMail.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.txtSMTPMail.Properties.Appearance.Options.UseFont = true;
      this.txtSMTPMail.Properties.Appearance.Options.UseForeColor = true;
      this.txtSMTPMail.Leave += new System.EventHandler(this.txtSMTPMail_Leave);
      resources.ApplyResources(this.txtSMTPName, "txtSMTPName");
      this.txtSMTPName.MenuManager = this.ribbon;
      this.txtSMTPName.Name = "txtSMTPName";
      this.txtSMTPName.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtSMTPName.Properties.Appearance.Font")));
      this.txtSMTPName.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.txtSMTPName.Properties.Appearance.Options.UseFont = true;
      this.txtSMTPName.Properties.Appearance.Options.UseForeColor = true;
      this.txtSMTPName.Leave += new System.EventHandler(this.txtSMTPName_Leave);
      this.lblSMTPMail.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSMTPMail.Appearance.Font")));
      this.lblSMTPMail.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.lblSMTPMail.Appearance.Options.UseFont = true;
      this.lblSMTPMail.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lblSMTPMail, "lblSMTPMail");
      this.lblSMTPMail.Name = "lblSMTPMail";
      this.lblSMTPName.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSMTPName.Appearance.Font")));
      this.lblSMTPName.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.lblSMTPName.Appearance.Options.UseFont = true;
      this.lblSMTPName.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lblSMTPName, "lblSMTPName");
      this.lblSMTPName.Name = "lblSMTPName";
      resources.ApplyResources(this.chkSMTPSSL, "chkSMTPSSL");
      this.chkSMTPSSL.MenuManager = this.ribbon;
      this.chkSMTPSSL.Name = "chkSMTPSSL";
      this.chkSMTPSSL.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkSMTPSSL.Properties.Appearance.Font")));
      this.chkSMTPSSL.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.chkSMTPSSL.Properties.Appearance.Options.UseFont = true;
      this.chkSMTPSSL.Properties.Appearance.Options.UseForeColor = true;
      this.chkSMTPSSL.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkSMTPSSL.Properties.AppearanceDisabled.Font")));
      this.chkSMTPSSL.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.chkSMTPSSL.Properties.AppearanceDisabled.Options.UseFont = true;
      this.chkSMTPSSL.Properties.AppearanceDisabled.Options.UseForeColor = true;
      this.chkSMTPSSL.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkSMTPSSL.Properties.AppearanceFocused.Font")));
      this.chkSMTPSSL.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.chkSMTPSSL.Properties.AppearanceFocused.Options.UseFont = true;
      this.chkSMTPSSL.Properties.AppearanceFocused.Options.UseForeColor = true;
      this.chkSMTPSSL.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkSMTPSSL.Properties.AppearanceReadOnly.Font")));
      this.chkSMTPSSL.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.chkSMTPSSL.Properties.AppearanceReadOnly.Options.UseFont = true;
      this.chkSMTPSSL.Properties.AppearanceReadOnly.Options.UseForeColor = true;
      this.chkSMTPSSL.Properties.Caption = resources.GetString("chkSMTPSSL.Properties.Caption");
      this.chkSMTPSSL.CheckedChanged += new System.EventHandler(this.chkSMTPSSL_CheckedChanged);
      resources.ApplyResources(this.txtSMTPPassword, "txtSMTPPassword");
      this.txtSMTPPassword.MenuManager = this.ribbon;
      this.txtSMTPPassword.Name = "txtSMTPPassword";
      this.txtSMTPPassword.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtSMTPPassword.Properties.Appearance.Font")));
      this.txtSMTPPassword.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.txtSMTPPassword.Properties.Appearance.Options.UseFont = true;
      this.txtSMTPPassword.Properties.Appearance.Options.UseForeColor = true;
      this.txtSMTPPassword.Properties.PasswordChar = '●';
      this.txtSMTPPassword.Leave += new System.EventHandler(this.txtSMTPPassword_Leave);
      this.lblSMTPPassword.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSMTPPassword.Appearance.Font")));
      this.lblSMTPPassword.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.lblSMTPPassword.Appearance.Options.UseFont = true;
      this.lblSMTPPassword.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lblSMTPPassword, "lblSMTPPassword");
      this.lblSMTPPassword.Name = "lblSMTPPassword";
      resources.ApplyResources(this.txtSMTPPort, "txtSMTPPort");
      this.txtSMTPPort.MenuManager = this.ribbon;
      this.txtSMTPPort.Name = "txtSMTPPort";
      this.txtSMTPPort.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtSMTPPort.Properties.Appearance.Font")));
      this.txtSMTPPort.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.txtSMTPPort.Properties.Appearance.Options.UseFont = true;
      this.txtSMTPPort.Properties.Appearance.Options.UseForeColor = true;
      this.txtSMTPPort.Properties.Mask.EditMask = resources.GetString("txtSMTPPort.Properties.Mask.EditMask");
      this.txtSMTPPort.Leave += new System.EventHandler(this.txtSMTPPort_Leave);
      resources.ApplyResources(this.txtSMTPServer, "txtSMTPServer");
      this.txtSMTPServer.MenuManager = this.ribbon;
      this.txtSMTPServer.Name = "txtSMTPServer";
      this.txtSMTPServer.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtSMTPServer.Properties.Appearance.Font")));
      this.txtSMTPServer.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.txtSMTPServer.Properties.Appearance.Options.UseFont = true;
      this.txtSMTPServer.Properties.Appearance.Options.UseForeColor = true;
      this.txtSMTPServer.Leave += new System.EventHandler(this.txtSMTPServer_Leave);
      this.lblSMTPPort.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSMTPPort.Appearance.Font")));
      this.lblSMTPPort.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.lblSMTPPort.Appearance.Options.UseFont = true;
      this.lblSMTPPort.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lblSMTPPort, "lblSMTPPort");
      this.lblSMTPPort.Name = "lblSMTPPort";
      this.lblSMTPServer.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSMTPServer.Appearance.Font")));
      this.lblSMTPServer.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
      this.lblSMTPServer.Appearance.Options.UseFont = true;
      this.lblSMTPServer.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lblSMTPServer, "lblSMTPServer");
      this.lblSMTPServer.Name = "lblSMTPServer";
      resources.ApplyResources(this.txtSMTPUser, "txtSMTPUser");
      this.txtSMTPUser.MenuManager = this.ribbon;
      this.txtSMTPUser.Name = "txtSMTPUser";
      this.txtSMTPUser.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtSMTPUser.Properties.Appearance.Font")));
      this.txtSMTPUser.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
    }
  }
}
