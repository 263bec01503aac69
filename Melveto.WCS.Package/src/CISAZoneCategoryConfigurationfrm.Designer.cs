namespace Melveto.WCS.Package
{
    partial class CISAZoneCategoryConfigurationfrm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CISAZoneCategoryConfigurationfrm));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.grpZoneCaegoryDetail = new DevExpress.XtraEditors.GroupControl();
            this.lblCommonAccess = new DevExpress.XtraEditors.LabelControl();
            this.cboListCommonAccess = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblNotes = new DevExpress.XtraEditors.LabelControl();
            this.txtNotes = new DevExpress.XtraEditors.MemoEdit();
            this.txtName = new DevExpress.XtraEditors.TextEdit();
            this.lblName = new DevExpress.XtraEditors.LabelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.grdZoneCategoryControl = new DevExpress.XtraGrid.GridControl();
            this.grdZoneCategoryView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.btnDeleteZoneCategory = new DevExpress.XtraEditors.SimpleButton();
            this.btnNewZoneCategory = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.ImageDefinition = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpZoneCaegoryDetail)).BeginInit();
            this.grpZoneCaegoryDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboListCommonAccess.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNotes.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdZoneCategoryControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdZoneCategoryView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem});
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.ShowCategoryInCaption = false;
            this.ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
            this.ribbon.ShowToolbarCustomizeItem = false;
            this.ribbon.StatusBar = this.ribbonStatusBar;
            this.ribbon.Toolbar.ShowCustomizeItem = false;
            this.ribbon.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // ribbonStatusBar
            // 
            resources.ApplyResources(this.ribbonStatusBar, "ribbonStatusBar");
            this.ribbonStatusBar.Name = "ribbonStatusBar";
            this.ribbonStatusBar.Ribbon = this.ribbon;
            // 
            // clientPanel
            // 
            this.clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.clientPanel.Controls.Add(this.grpZoneCaegoryDetail);
            this.clientPanel.Controls.Add(this.panelControl1);
            this.clientPanel.Controls.Add(this.panelControl3);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // grpZoneCaegoryDetail
            // 
            this.grpZoneCaegoryDetail.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("grpZoneCaegoryDetail.AppearanceCaption.Font")));
            this.grpZoneCaegoryDetail.AppearanceCaption.ForeColor = ((System.Drawing.Color)(resources.GetObject("grpZoneCaegoryDetail.AppearanceCaption.ForeColor")));
            this.grpZoneCaegoryDetail.AppearanceCaption.Options.UseFont = true;
            this.grpZoneCaegoryDetail.AppearanceCaption.Options.UseForeColor = true;
            this.grpZoneCaegoryDetail.Controls.Add(this.lblCommonAccess);
            this.grpZoneCaegoryDetail.Controls.Add(this.cboListCommonAccess);
            this.grpZoneCaegoryDetail.Controls.Add(this.lblNotes);
            this.grpZoneCaegoryDetail.Controls.Add(this.txtNotes);
            this.grpZoneCaegoryDetail.Controls.Add(this.txtName);
            this.grpZoneCaegoryDetail.Controls.Add(this.lblName);
            resources.ApplyResources(this.grpZoneCaegoryDetail, "grpZoneCaegoryDetail");
            this.grpZoneCaegoryDetail.Name = "grpZoneCaegoryDetail";
            // 
            // lblCommonAccess
            // 
            this.lblCommonAccess.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCommonAccess.Appearance.Font")));
            this.lblCommonAccess.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblCommonAccess.Appearance.ForeColor")));
            this.lblCommonAccess.Appearance.Options.UseFont = true;
            this.lblCommonAccess.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCommonAccess, "lblCommonAccess");
            this.lblCommonAccess.Name = "lblCommonAccess";
            // 
            // cboListCommonAccess
            // 
            resources.ApplyResources(this.cboListCommonAccess, "cboListCommonAccess");
            this.cboListCommonAccess.MenuManager = this.ribbon;
            this.cboListCommonAccess.Name = "cboListCommonAccess";
            this.cboListCommonAccess.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cboListCommonAccess.Properties.Appearance.Font")));
            this.cboListCommonAccess.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboListCommonAccess.Properties.Appearance.ForeColor")));
            this.cboListCommonAccess.Properties.Appearance.Options.UseFont = true;
            this.cboListCommonAccess.Properties.Appearance.Options.UseForeColor = true;
            this.cboListCommonAccess.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("cboListCommonAccess.Properties.AppearanceDisabled.Font")));
            this.cboListCommonAccess.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboListCommonAccess.Properties.AppearanceDisabled.ForeColor")));
            this.cboListCommonAccess.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboListCommonAccess.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboListCommonAccess.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("cboListCommonAccess.Properties.AppearanceDropDown.Font")));
            this.cboListCommonAccess.Properties.AppearanceDropDown.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboListCommonAccess.Properties.AppearanceDropDown.ForeColor")));
            this.cboListCommonAccess.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboListCommonAccess.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboListCommonAccess.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("cboListCommonAccess.Properties.AppearanceFocused.Font")));
            this.cboListCommonAccess.Properties.AppearanceFocused.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboListCommonAccess.Properties.AppearanceFocused.ForeColor")));
            this.cboListCommonAccess.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboListCommonAccess.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboListCommonAccess.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("cboListCommonAccess.Properties.AppearanceReadOnly.Font")));
            this.cboListCommonAccess.Properties.AppearanceReadOnly.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboListCommonAccess.Properties.AppearanceReadOnly.ForeColor")));
            this.cboListCommonAccess.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboListCommonAccess.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboListCommonAccess.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboListCommonAccess.Properties.Buttons"))))});
            this.cboListCommonAccess.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboListCommonAccess.SelectedIndexChanged += new System.EventHandler(this.cboListCommonAccess_SelectedIndexChanged);
            // 
            // lblNotes
            // 
            this.lblNotes.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblNotes.Appearance.Font")));
            this.lblNotes.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblNotes.Appearance.ForeColor")));
            this.lblNotes.Appearance.Options.UseFont = true;
            this.lblNotes.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblNotes, "lblNotes");
            this.lblNotes.Name = "lblNotes";
            // 
            // txtNotes
            // 
            resources.ApplyResources(this.txtNotes, "txtNotes");
            this.txtNotes.MenuManager = this.ribbon;
            this.txtNotes.Name = "txtNotes";
            this.txtNotes.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtNotes.Properties.Appearance.Font")));
            this.txtNotes.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("txtNotes.Properties.Appearance.ForeColor")));
            this.txtNotes.Properties.Appearance.Options.UseFont = true;
            this.txtNotes.Properties.Appearance.Options.UseForeColor = true;
            this.txtNotes.EditValueChanged += new System.EventHandler(this.txtNotes_EditValueChanged);
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.MenuManager = this.ribbon;
            this.txtName.Name = "txtName";
            this.txtName.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtName.Properties.Appearance.Font")));
            this.txtName.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("txtName.Properties.Appearance.ForeColor")));
            this.txtName.Properties.Appearance.Options.UseFont = true;
            this.txtName.Properties.Appearance.Options.UseForeColor = true;
            this.txtName.EditValueChanged += new System.EventHandler(this.txtName_EditValueChanged);
            // 
            // lblName
            // 
            this.lblName.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblName.Appearance.Font")));
            this.lblName.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblName.Appearance.ForeColor")));
            this.lblName.Appearance.Options.UseFont = true;
            this.lblName.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.grdZoneCategoryControl);
            this.panelControl1.Controls.Add(this.panelControl2);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // grdZoneCategoryControl
            // 
            resources.ApplyResources(this.grdZoneCategoryControl, "grdZoneCategoryControl");
            this.grdZoneCategoryControl.MainView = this.grdZoneCategoryView;
            this.grdZoneCategoryControl.MenuManager = this.ribbon;
            this.grdZoneCategoryControl.Name = "grdZoneCategoryControl";
            this.grdZoneCategoryControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdZoneCategoryView});
            // 
            // grdZoneCategoryView
            // 
            this.grdZoneCategoryView.GridControl = this.grdZoneCategoryControl;
            this.grdZoneCategoryView.Name = "grdZoneCategoryView";
            this.grdZoneCategoryView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdZoneCategoryView_CalcRowHeight);
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.btnDeleteZoneCategory);
            this.panelControl2.Controls.Add(this.btnNewZoneCategory);
            resources.ApplyResources(this.panelControl2, "panelControl2");
            this.panelControl2.Name = "panelControl2";
            // 
            // btnDeleteZoneCategory
            // 
            this.btnDeleteZoneCategory.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteZoneCategory.Appearance.Font")));
            this.btnDeleteZoneCategory.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnDeleteZoneCategory.Appearance.ForeColor")));
            this.btnDeleteZoneCategory.Appearance.Options.UseFont = true;
            this.btnDeleteZoneCategory.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDeleteZoneCategory, "btnDeleteZoneCategory");
            this.btnDeleteZoneCategory.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteZoneCategory.ImageOptions.Image")));
            this.btnDeleteZoneCategory.Name = "btnDeleteZoneCategory";
            this.btnDeleteZoneCategory.Click += new System.EventHandler(this.btnDeleteZoneCategory_Click);
            // 
            // btnNewZoneCategory
            // 
            this.btnNewZoneCategory.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnNewZoneCategory.Appearance.Font")));
            this.btnNewZoneCategory.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnNewZoneCategory.Appearance.ForeColor")));
            this.btnNewZoneCategory.Appearance.Options.UseFont = true;
            this.btnNewZoneCategory.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnNewZoneCategory, "btnNewZoneCategory");
            this.btnNewZoneCategory.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnNewZoneCategory.ImageOptions.Image")));
            this.btnNewZoneCategory.Name = "btnNewZoneCategory";
            this.btnNewZoneCategory.Click += new System.EventHandler(this.btnNewZoneCategory_Click);
            // 
            // panelControl3
            // 
            this.panelControl3.Controls.Add(this.simpleButton1);
            resources.ApplyResources(this.panelControl3, "panelControl3");
            this.panelControl3.Name = "panelControl3";
            // 
            // simpleButton1
            // 
            this.simpleButton1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("simpleButton1.Appearance.Font")));
            this.simpleButton1.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("simpleButton1.Appearance.ForeColor")));
            this.simpleButton1.Appearance.Options.UseFont = true;
            this.simpleButton1.Appearance.Options.UseForeColor = true;
            this.simpleButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.simpleButton1, "simpleButton1");
            this.simpleButton1.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("simpleButton1.ImageOptions.Image")));
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // CISAZoneCategoryConfigurationfrm
            // 
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.simpleButton1;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CISAZoneCategoryConfigurationfrm";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.CISAZoneCategoryConfiguration_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grpZoneCaegoryDetail)).EndInit();
            this.grpZoneCaegoryDetail.ResumeLayout(false);
            this.grpZoneCaegoryDetail.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboListCommonAccess.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNotes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdZoneCategoryControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdZoneCategoryView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraGrid.GridControl grdZoneCategoryControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdZoneCategoryView;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.SimpleButton btnDeleteZoneCategory;
        private DevExpress.XtraEditors.SimpleButton btnNewZoneCategory;
        private System.Windows.Forms.OpenFileDialog ImageDefinition;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.GroupControl grpZoneCaegoryDetail;
        private DevExpress.XtraEditors.LabelControl lblNotes;
        private DevExpress.XtraEditors.MemoEdit txtNotes;
        private DevExpress.XtraEditors.TextEdit txtName;
        private DevExpress.XtraEditors.LabelControl lblName;
        private DevExpress.XtraEditors.LabelControl lblCommonAccess;
        private DevExpress.XtraEditors.ComboBoxEdit cboListCommonAccess;
    }
}
