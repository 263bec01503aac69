namespace Melveto.WCS.Package {
    using System;

    public partial class ConfigurationTemplateFunctions {
        private global::System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.PanelControl pnButtons;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        private DevExpress.Utils.ImageCollection ImgGrid;
        private DevExpress.XtraGrid.GridControl grdThermostatsControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdThermostatsView;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraTab.XtraTabControl tabControlDevices;
        private DevExpress.XtraTab.XtraTabPage tabThermostats;
        private DevExpress.XtraEditors.PanelControl panelControl4;
        private DevExpress.XtraTab.XtraTabPage tabDimmer;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private DevExpress.XtraGrid.GridControl grdDimmersControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdDimmersView;
        private DevExpress.XtraTab.XtraTabPage tabBlindShutterActuator;
        private DevExpress.XtraGrid.GridControl grdBlindShutterActuatorsControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdBlindShutterActuatorsView;
        private DevExpress.XtraEditors.LabelControl lblAddressKind;
        private DevExpress.XtraEditors.LookUpEdit cmbTemplateFilter;
        private DevExpress.XtraEditors.SimpleButton btnDuplicate;
        private DevExpress.XtraTab.XtraTabPage tabAddresses;
        private DevExpress.XtraGrid.GridControl grdAddressesControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdAddressesView;
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(global::Melveto.WCS.Package.ConfigurationTemplateFunctions));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.panelControl4 = new DevExpress.XtraEditors.PanelControl();
            this.tabControlDevices = new DevExpress.XtraTab.XtraTabControl();
            this.tabAddresses = new DevExpress.XtraTab.XtraTabPage();
            this.grdAddressesControl = new DevExpress.XtraGrid.GridControl();
            this.grdAddressesView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.tabThermostats = new DevExpress.XtraTab.XtraTabPage();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.grdThermostatsControl = new DevExpress.XtraGrid.GridControl();
            this.grdThermostatsView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.tabDimmer = new DevExpress.XtraTab.XtraTabPage();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.grdDimmersControl = new DevExpress.XtraGrid.GridControl();
            this.grdDimmersView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.tabBlindShutterActuator = new DevExpress.XtraTab.XtraTabPage();
            this.grdBlindShutterActuatorsControl = new DevExpress.XtraGrid.GridControl();
            this.grdBlindShutterActuatorsView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.pnButtons = new DevExpress.XtraEditors.PanelControl();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnSearch = new DevExpress.XtraEditors.CheckButton();
            this.lblAddressKind = new DevExpress.XtraEditors.LabelControl();
            this.cmbTemplateFilter = new DevExpress.XtraEditors.LookUpEdit();
            this.btnDuplicate = new DevExpress.XtraEditors.SimpleButton();
            this.ImgGrid = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).BeginInit();
            this.panelControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControlDevices)).BeginInit();
            this.tabControlDevices.SuspendLayout();
            this.tabAddresses.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdAddressesControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAddressesView)).BeginInit();
            this.tabThermostats.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdThermostatsControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdThermostatsView)).BeginInit();
            this.tabDimmer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDimmersControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdDimmersView)).BeginInit();
            this.tabBlindShutterActuator.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdBlindShutterActuatorsControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdBlindShutterActuatorsView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).BeginInit();
            this.pnButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbTemplateFilter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImgGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            resources.ApplyResources(this.ribbon, "ribbon");
            // 
            // 
            // 
            this.ribbon.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ribbon.ApplicationButtonImageOptions.Image")));
            this.ribbon.EmptyAreaImageOptions.ImagePadding = new System.Windows.Forms.Padding(20, 21, 20, 21);
            // 
            // 
            // 
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.ribbon.SearchEditItem});
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
            this.ribbon.OptionsMenuMinWidth = 220;
            this.ribbon.OptionsPageCategories.ShowCaptions = false;
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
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
            this.clientPanel.Controls.Add(this.panelControl4);
            this.clientPanel.Controls.Add(this.panelControl1);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // panelControl4
            // 
            this.panelControl4.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl4.Controls.Add(this.tabControlDevices);
            this.panelControl4.Controls.Add(this.pnButtons);
            resources.ApplyResources(this.panelControl4, "panelControl4");
            this.panelControl4.Name = "panelControl4";
            // 
            // tabControlDevices
            // 
            resources.ApplyResources(this.tabControlDevices, "tabControlDevices");
            this.tabControlDevices.Name = "tabControlDevices";
            this.tabControlDevices.SelectedTabPage = this.tabAddresses;
            this.tabControlDevices.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabAddresses,
            this.tabThermostats,
            this.tabDimmer,
            this.tabBlindShutterActuator});
            this.tabControlDevices.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.tabControlDevices_SelectedPageChanged);
            // 
            // tabAddresses
            // 
            this.tabAddresses.Controls.Add(this.grdAddressesControl);
            this.tabAddresses.Name = "tabAddresses";
            resources.ApplyResources(this.tabAddresses, "tabAddresses");
            // 
            // grdAddressesControl
            // 
            this.grdAddressesControl.AllowDrop = true;
            resources.ApplyResources(this.grdAddressesControl, "grdAddressesControl");
            this.grdAddressesControl.MainView = this.grdAddressesView;
            this.grdAddressesControl.MenuManager = this.ribbon;
            this.grdAddressesControl.Name = "grdAddressesControl";
            this.grdAddressesControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdAddressesView});
            // 
            // grdAddressesView
            // 
            this.grdAddressesView.GridControl = this.grdAddressesControl;
            this.grdAddressesView.Name = "grdAddressesView";
            this.grdAddressesView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.grdTemplateView_RowCellStyle);
            this.grdAddressesView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.grdAddressesView_SelectionChanged);
            this.grdAddressesView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdTemplateView_ShowingEditor);
            this.grdAddressesView.ShownEditor += new System.EventHandler(this.grdTemplateView_ShownEditor);
            this.grdAddressesView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.grdTemplateView_CustomColumnSort);
            this.grdAddressesView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdTemplateView_MouseDown);
            // 
            // tabThermostats
            // 
            this.tabThermostats.Controls.Add(this.panelControl2);
            this.tabThermostats.Name = "tabThermostats";
            resources.ApplyResources(this.tabThermostats, "tabThermostats");
            // 
            // panelControl2
            // 
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.grdThermostatsControl);
            resources.ApplyResources(this.panelControl2, "panelControl2");
            this.panelControl2.Name = "panelControl2";
            // 
            // grdThermostatsControl
            // 
            this.grdThermostatsControl.AllowDrop = true;
            resources.ApplyResources(this.grdThermostatsControl, "grdThermostatsControl");
            this.grdThermostatsControl.MainView = this.grdThermostatsView;
            this.grdThermostatsControl.MenuManager = this.ribbon;
            this.grdThermostatsControl.Name = "grdThermostatsControl";
            this.grdThermostatsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdThermostatsView});
            // 
            // grdThermostatsView
            // 
            this.grdThermostatsView.GridControl = this.grdThermostatsControl;
            this.grdThermostatsView.Name = "grdThermostatsView";
            this.grdThermostatsView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.grdTemplateView_RowCellStyle);
            this.grdThermostatsView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdTemplateView_ShowingEditor);
            this.grdThermostatsView.ShownEditor += new System.EventHandler(this.grdTemplateView_ShownEditor);
            this.grdThermostatsView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdTemplateView_MouseDown);
            // 
            // tabDimmer
            // 
            this.tabDimmer.Controls.Add(this.panelControl3);
            this.tabDimmer.Name = "tabDimmer";
            resources.ApplyResources(this.tabDimmer, "tabDimmer");
            // 
            // panelControl3
            // 
            this.panelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl3.Controls.Add(this.grdDimmersControl);
            resources.ApplyResources(this.panelControl3, "panelControl3");
            this.panelControl3.Name = "panelControl3";
            // 
            // grdDimmersControl
            // 
            this.grdDimmersControl.AllowDrop = true;
            resources.ApplyResources(this.grdDimmersControl, "grdDimmersControl");
            this.grdDimmersControl.MainView = this.grdDimmersView;
            this.grdDimmersControl.MenuManager = this.ribbon;
            this.grdDimmersControl.Name = "grdDimmersControl";
            this.grdDimmersControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdDimmersView});
            // 
            // grdDimmersView
            // 
            this.grdDimmersView.GridControl = this.grdDimmersControl;
            this.grdDimmersView.Name = "grdDimmersView";
            this.grdDimmersView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.grdTemplateView_RowCellStyle);
            this.grdDimmersView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdTemplateView_ShowingEditor);
            this.grdDimmersView.ShownEditor += new System.EventHandler(this.grdTemplateView_ShownEditor);
            this.grdDimmersView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.grdTemplateView_CustomColumnSort);
            this.grdDimmersView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdTemplateView_MouseDown);
            // 
            // tabBlindShutterActuator
            // 
            this.tabBlindShutterActuator.Controls.Add(this.grdBlindShutterActuatorsControl);
            this.tabBlindShutterActuator.Name = "tabBlindShutterActuator";
            resources.ApplyResources(this.tabBlindShutterActuator, "tabBlindShutterActuator");
            // 
            // grdBlindShutterActuatorsControl
            // 
            this.grdBlindShutterActuatorsControl.AllowDrop = true;
            resources.ApplyResources(this.grdBlindShutterActuatorsControl, "grdBlindShutterActuatorsControl");
            this.grdBlindShutterActuatorsControl.MainView = this.grdBlindShutterActuatorsView;
            this.grdBlindShutterActuatorsControl.MenuManager = this.ribbon;
            this.grdBlindShutterActuatorsControl.Name = "grdBlindShutterActuatorsControl";
            this.grdBlindShutterActuatorsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdBlindShutterActuatorsView});
            // 
            // grdBlindShutterActuatorsView
            // 
            this.grdBlindShutterActuatorsView.GridControl = this.grdBlindShutterActuatorsControl;
            this.grdBlindShutterActuatorsView.Name = "grdBlindShutterActuatorsView";
            this.grdBlindShutterActuatorsView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.grdTemplateView_RowCellStyle);
            this.grdBlindShutterActuatorsView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdTemplateView_ShowingEditor);
            this.grdBlindShutterActuatorsView.ShownEditor += new System.EventHandler(this.grdTemplateView_ShownEditor);
            this.grdBlindShutterActuatorsView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdTemplateView_MouseDown);
            // 
            // pnButtons
            // 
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
            this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click);
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnSearch);
            this.panelControl1.Controls.Add(this.lblAddressKind);
            this.panelControl1.Controls.Add(this.cmbTemplateFilter);
            this.panelControl1.Controls.Add(this.btnDuplicate);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // btnSearch
            // 
            this.btnSearch.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnSearch.Appearance.Font")));
            this.btnSearch.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnSearch.Appearance.Options.UseFont = true;
            this.btnSearch.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnSearch.ImageOptions.Image")));
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // lblAddressKind
            // 
            this.lblAddressKind.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblAddressKind.Appearance.Font")));
            this.lblAddressKind.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblAddressKind.Appearance.Options.UseFont = true;
            this.lblAddressKind.Appearance.Options.UseForeColor = true;
            this.lblAddressKind.Appearance.Options.UseTextOptions = true;
            this.lblAddressKind.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.lblAddressKind, "lblAddressKind");
            this.lblAddressKind.Name = "lblAddressKind";
            // 
            // cmbTemplateFilter
            // 
            resources.ApplyResources(this.cmbTemplateFilter, "cmbTemplateFilter");
            this.cmbTemplateFilter.MenuManager = this.ribbon;
            this.cmbTemplateFilter.Name = "cmbTemplateFilter";
            this.cmbTemplateFilter.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbTemplateFilter.Properties.Buttons")))),});
            // 
            // btnDuplicate
            // 
            this.btnDuplicate.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDuplicate.Appearance.Font")));
            this.btnDuplicate.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDuplicate.Appearance.Options.UseFont = true;
            this.btnDuplicate.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDuplicate, "btnDuplicate");
            this.btnDuplicate.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDuplicate.ImageOptions.Image")));
            this.btnDuplicate.Name = "btnDuplicate";
            this.btnDuplicate.Click += new System.EventHandler(this.btnDuplicate_Click);
            // 
            // ImgGrid
            // 
            resources.ApplyResources(this.ImgGrid, "ImgGrid");
            this.ImgGrid.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("ImgGrid.ImageStream")));
            this.ImgGrid.Images.SetKeyName(0, "RM_Sendto_Objectaddress.png");
            this.ImgGrid.Images.SetKeyName(1, "RM_Readfrom_Objectaddress.png");
            // 
            // ConfigurationTemplateFunctions
            // 
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnEsc;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "ConfigurationTemplateFunctions";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Configuration_FormClosing);
            this.Load += new System.EventHandler(this.Configuration_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).EndInit();
            this.panelControl4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControlDevices)).EndInit();
            this.tabControlDevices.ResumeLayout(false);
            this.tabAddresses.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdAddressesControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAddressesView)).EndInit();
            this.tabThermostats.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdThermostatsControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdThermostatsView)).EndInit();
            this.tabDimmer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdDimmersControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdDimmersView)).EndInit();
            this.tabBlindShutterActuator.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdBlindShutterActuatorsControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdBlindShutterActuatorsView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).EndInit();
            this.pnButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbTemplateFilter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImgGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private DevExpress.XtraEditors.CheckButton btnSearch;
    }
}
