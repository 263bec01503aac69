namespace Melveto.WCS.Package
{
    partial class ConfigurationByMe
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationByMe));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.panelControl4 = new DevExpress.XtraEditors.PanelControl();
            this.tabControlDevices = new DevExpress.XtraTab.XtraTabControl();
            this.tabThermostats = new DevExpress.XtraTab.XtraTabPage();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.grdByMeThermostatsControl = new DevExpress.XtraGrid.GridControl();
            this.grdByMeThermostatView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.tabDimmer = new DevExpress.XtraTab.XtraTabPage();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.grdByMeDimmersControl = new DevExpress.XtraGrid.GridControl();
            this.grdByMeDimmersView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.tabBlindShutterActuator = new DevExpress.XtraTab.XtraTabPage();
            this.grdByMeBlindShutterActuatorsControl = new DevExpress.XtraGrid.GridControl();
            this.grdByMeBlindShutterActuatorsView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.pnButtons = new DevExpress.XtraEditors.PanelControl();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnSearch = new DevExpress.XtraEditors.CheckButton();
            this.btnDelete = new DevExpress.XtraEditors.SimpleButton();
            this.btnDuplicate = new DevExpress.XtraEditors.SimpleButton();
            this.btnNew = new DevExpress.XtraEditors.SimpleButton();
            this.ImgGrid = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).BeginInit();
            this.panelControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControlDevices)).BeginInit();
            this.tabControlDevices.SuspendLayout();
            this.tabThermostats.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdByMeThermostatsControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdByMeThermostatView)).BeginInit();
            this.tabDimmer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdByMeDimmersControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdByMeDimmersView)).BeginInit();
            this.tabBlindShutterActuator.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdByMeBlindShutterActuatorsControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdByMeBlindShutterActuatorsView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).BeginInit();
            this.pnButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImgGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            this.ribbon.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ribbon.ApplicationButtonImageOptions.Image")));
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.EmptyAreaImageOptions.ImagePadding = new System.Windows.Forms.Padding(20, 21, 20, 21);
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
            this.tabControlDevices.SelectedTabPage = this.tabThermostats;
            this.tabControlDevices.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabThermostats,
            this.tabDimmer,
            this.tabBlindShutterActuator});
            this.tabControlDevices.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.tabControlDevices_SelectedPageChanged);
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
            this.panelControl2.Controls.Add(this.grdByMeThermostatsControl);
            resources.ApplyResources(this.panelControl2, "panelControl2");
            this.panelControl2.Name = "panelControl2";
            // 
            // grdByMeThermostatsControl
            // 
            this.grdByMeThermostatsControl.AllowDrop = true;
            resources.ApplyResources(this.grdByMeThermostatsControl, "grdByMeThermostatsControl");
            this.grdByMeThermostatsControl.MainView = this.grdByMeThermostatView;
            this.grdByMeThermostatsControl.MenuManager = this.ribbon;
            this.grdByMeThermostatsControl.Name = "grdByMeThermostatsControl";
            this.grdByMeThermostatsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdByMeThermostatView});
            // 
            // grdByMeThermostatView
            // 
            this.grdByMeThermostatView.GridControl = this.grdByMeThermostatsControl;
            this.grdByMeThermostatView.Name = "grdByMeThermostatView";
            this.grdByMeThermostatView.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.grdByMeThermostatView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.grdByMeDevicesView_RowCellStyle);
            this.grdByMeThermostatView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdByMeView_ShowingEditor);
            this.grdByMeThermostatView.ShownEditor += new System.EventHandler(this.grdByMeView_ShownEditor);
            this.grdByMeThermostatView.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.grdByMeThermostatsView_CellValueChanged);
            this.grdByMeThermostatView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdByMeView_MouseDown);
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
            this.panelControl3.Controls.Add(this.grdByMeDimmersControl);
            resources.ApplyResources(this.panelControl3, "panelControl3");
            this.panelControl3.Name = "panelControl3";
            // 
            // grdByMeDimmersControl
            // 
            this.grdByMeDimmersControl.AllowDrop = true;
            resources.ApplyResources(this.grdByMeDimmersControl, "grdByMeDimmersControl");
            this.grdByMeDimmersControl.MainView = this.grdByMeDimmersView;
            this.grdByMeDimmersControl.MenuManager = this.ribbon;
            this.grdByMeDimmersControl.Name = "grdByMeDimmersControl";
            this.grdByMeDimmersControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdByMeDimmersView});
            // 
            // grdByMeDimmersView
            // 
            this.grdByMeDimmersView.GridControl = this.grdByMeDimmersControl;
            this.grdByMeDimmersView.Name = "grdByMeDimmersView";
            this.grdByMeDimmersView.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.grdByMeDimmersView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.grdByMeDevicesView_RowCellStyle);
            this.grdByMeDimmersView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdByMeView_ShowingEditor);
            this.grdByMeDimmersView.ShownEditor += new System.EventHandler(this.grdByMeView_ShownEditor);
            this.grdByMeDimmersView.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.grdByMeDimmersView_CellValueChanged);
            this.grdByMeDimmersView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.grdByMeDevicesView_CustomColumnSort);
            this.grdByMeDimmersView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdByMeView_MouseDown);
            // 
            // tabBlindShutterActuator
            // 
            this.tabBlindShutterActuator.Controls.Add(this.grdByMeBlindShutterActuatorsControl);
            this.tabBlindShutterActuator.Name = "tabBlindShutterActuator";
            resources.ApplyResources(this.tabBlindShutterActuator, "tabBlindShutterActuator");
            // 
            // grdByMeBlindShutterActuatorsControl
            // 
            this.grdByMeBlindShutterActuatorsControl.AllowDrop = true;
            resources.ApplyResources(this.grdByMeBlindShutterActuatorsControl, "grdByMeBlindShutterActuatorsControl");
            this.grdByMeBlindShutterActuatorsControl.MainView = this.grdByMeBlindShutterActuatorsView;
            this.grdByMeBlindShutterActuatorsControl.MenuManager = this.ribbon;
            this.grdByMeBlindShutterActuatorsControl.Name = "grdByMeBlindShutterActuatorsControl";
            this.grdByMeBlindShutterActuatorsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdByMeBlindShutterActuatorsView});
            // 
            // grdByMeBlindShutterActuatorsView
            // 
            this.grdByMeBlindShutterActuatorsView.GridControl = this.grdByMeBlindShutterActuatorsControl;
            this.grdByMeBlindShutterActuatorsView.Name = "grdByMeBlindShutterActuatorsView";
            this.grdByMeBlindShutterActuatorsView.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.grdByMeBlindShutterActuatorsView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.grdByMeDevicesView_RowCellStyle);
            this.grdByMeBlindShutterActuatorsView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdByMeView_ShowingEditor);
            this.grdByMeBlindShutterActuatorsView.ShownEditor += new System.EventHandler(this.grdByMeView_ShownEditor);
            this.grdByMeBlindShutterActuatorsView.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.grdByMeBlindShutterActuatorsView_CellValueChanged);
            this.grdByMeBlindShutterActuatorsView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdByMeView_MouseDown);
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
            this.panelControl1.Controls.Add(this.btnDelete);
            this.panelControl1.Controls.Add(this.btnDuplicate);
            this.panelControl1.Controls.Add(this.btnNew);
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
            // btnDelete
            // 
            this.btnDelete.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDelete.Appearance.Font")));
            this.btnDelete.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDelete.Appearance.Options.UseFont = true;
            this.btnDelete.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.ImageOptions.Image")));
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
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
            // btnNew
            // 
            this.btnNew.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnNew.Appearance.Font")));
            this.btnNew.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnNew.Appearance.Options.UseFont = true;
            this.btnNew.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnNew, "btnNew");
            this.btnNew.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnNew.ImageOptions.Image")));
            this.btnNew.Name = "btnNew";
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // ImgGrid
            // 
            resources.ApplyResources(this.ImgGrid, "ImgGrid");
            this.ImgGrid.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("ImgGrid.ImageStream")));
            this.ImgGrid.Images.SetKeyName(0, "RM_Sendto_Objectaddress.png");
            this.ImgGrid.Images.SetKeyName(1, "RM_Readfrom_Objectaddress.png");
            // 
            // ConfigurationByMe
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
            this.Name = "ConfigurationByMe";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConfigurationByMe_FormClosing);
            this.Load += new System.EventHandler(this.ConfigurationByMe_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).EndInit();
            this.panelControl4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControlDevices)).EndInit();
            this.tabControlDevices.ResumeLayout(false);
            this.tabThermostats.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdByMeThermostatsControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdByMeThermostatView)).EndInit();
            this.tabDimmer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdByMeDimmersControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdByMeDimmersView)).EndInit();
            this.tabBlindShutterActuator.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdByMeBlindShutterActuatorsControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdByMeBlindShutterActuatorsView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).EndInit();
            this.pnButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ImgGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.PanelControl pnButtons;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        private DevExpress.Utils.ImageCollection ImgGrid;
        private DevExpress.XtraGrid.GridControl grdByMeThermostatsControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdByMeThermostatView;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton btnDelete;
        private DevExpress.XtraEditors.SimpleButton btnDuplicate;
        private DevExpress.XtraEditors.SimpleButton btnNew;
        private DevExpress.XtraTab.XtraTabControl tabControlDevices;
        private DevExpress.XtraTab.XtraTabPage tabThermostats;
        private DevExpress.XtraEditors.PanelControl panelControl4;
        private DevExpress.XtraTab.XtraTabPage tabDimmer;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private DevExpress.XtraGrid.GridControl grdByMeDimmersControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdByMeDimmersView;
        private DevExpress.XtraTab.XtraTabPage tabBlindShutterActuator;
        private DevExpress.XtraGrid.GridControl grdByMeBlindShutterActuatorsControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdByMeBlindShutterActuatorsView;
        private DevExpress.XtraEditors.CheckButton btnSearch;
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_IDDevice = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_IDEnvironment = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_DeviceDescription = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_RoomNumber = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_ActualTemperature = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_ActualSetpoint = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_ActualSetpointState = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_Mode = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_ModeState = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_FanAutoManual = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_FanAutoManualState = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_FanSpeed = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_FanSpeedState = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_Season = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_SeasonState = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_MidSeason = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_MidSeasonState = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_FancoilHandling = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_NeutralZone = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_CommandOn = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeThermostats_Col_CommandOff = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox grdByMeThermostats_cmbOnCommand = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox grdByMeThermostats_cmbOffCommand = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit grdByMeThermostats_cmbFancoilHandling = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
        private System.Collections.Generic.List<BIG.Database.Classes.BIGByMeDevice> _byMeThermostats = new System.Collections.Generic.List<BIG.Database.Classes.BIGByMeDevice>();
        private System.Data.DataSet mDataSetThermostats = new System.Data.DataSet();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeDimmers_Col_IDDevice = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeDimmers_Col_IDEnvironment = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeDimmers_Col_DeviceDescription = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeDimmers_Col_RoomNumber = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeDimmers_Col_OnOff = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeDimmers_Col_OnOffState = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeDimmers_Col_Value = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeDimmers_Col_ValueState = new DevExpress.XtraGrid.Columns.GridColumn();
        private System.Collections.Generic.List<BIG.Database.Classes.BIGByMeDevice> _byMeDimmer = new System.Collections.Generic.List<BIG.Database.Classes.BIGByMeDevice>();
        private System.Data.DataSet mDataSetDimmers = new System.Data.DataSet();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeBlindShutterActuators_Col_IDDevice = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeBlindShutterActuators_Col_IDEnvironment = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeBlindShutterActuators_Col_DeviceDescription = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeBlindShutterActuators_Col_RoomNumber = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeBlindShutterActuators_Col_StopStepUpDown = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeBlindShutterActuators_Col_MoveUpDown = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentage = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentageState = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeBlindShutterActuators_Col_AbsPosSlatPercentage = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeBlindShutterActuators_Col_AbsPosSlatPercentageState = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdByMeBlindShutterActuators_Col_UseSlats = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit ckUseSlat = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
        private System.Collections.Generic.List<BIG.Database.Classes.BIGByMeDevice> _byMeBlindShutterActuator = new System.Collections.Generic.List<BIG.Database.Classes.BIGByMeDevice>();
        private System.Data.DataSet mDataSetBlindShutterActuators = new System.Data.DataSet();
    }
}
