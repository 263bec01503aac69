namespace Melveto.WCS.Package {
    public partial class TimeSlotSetCISA : DevExpress.XtraBars.Ribbon.RibbonForm {

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Visual Form Designer generated code

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeSlotSetCISA));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl15 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.txtCISATS4F2end = new DevExpress.XtraEditors.TextEdit();
            this.lblCISATS2F2end = new DevExpress.XtraEditors.LabelControl();
            this.txtCISATS3F2end = new DevExpress.XtraEditors.TextEdit();
            this.labelControl16 = new DevExpress.XtraEditors.LabelControl();
            this.lblCISATS1F2end = new DevExpress.XtraEditors.LabelControl();
            this.panelControl22 = new DevExpress.XtraEditors.PanelControl();
            this.pcMondayTS4 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblMondayTS4 = new DevExpress.XtraEditors.LabelControl();
            this.txtCISATS4F2start = new DevExpress.XtraEditors.TextEdit();
            this.txtCISATS2F2end = new DevExpress.XtraEditors.TextEdit();
            this.panelControl23 = new DevExpress.XtraEditors.PanelControl();
            this.pcTuesdayTS4 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblTuesdayTS4 = new DevExpress.XtraEditors.LabelControl();
            this.lblCISATS1F4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl24 = new DevExpress.XtraEditors.PanelControl();
            this.pcWednesdayTS4 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblWednesdayTS4 = new DevExpress.XtraEditors.LabelControl();
            this.pnButtons = new DevExpress.XtraEditors.PanelControl();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            this.btnConfirmation = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl21 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl15 = new DevExpress.XtraEditors.PanelControl();
            this.pcMondayTS3 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblMondayTS3 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl25 = new DevExpress.XtraEditors.PanelControl();
            this.pcThursdayTS4 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblThursdayTS4 = new DevExpress.XtraEditors.LabelControl();
            this.txtCISATS4F1end = new DevExpress.XtraEditors.TextEdit();
            this.txtCISATS3F2start = new DevExpress.XtraEditors.TextEdit();
            this.panelControl26 = new DevExpress.XtraEditors.PanelControl();
            this.pcFridayTS4 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblFridayTS4 = new DevExpress.XtraEditors.LabelControl();
            this.txtCISATS1F2end = new DevExpress.XtraEditors.TextEdit();
            this.labelControl24 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl16 = new DevExpress.XtraEditors.PanelControl();
            this.pcTuesdayTS3 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblTuesdayTS3 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl27 = new DevExpress.XtraEditors.PanelControl();
            this.pcSaturdayTS4 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblSaturdayTS4 = new DevExpress.XtraEditors.LabelControl();
            this.lblCISATS1F3 = new DevExpress.XtraEditors.LabelControl();
            this.txtCISATS4F1start = new DevExpress.XtraEditors.TextEdit();
            this.lblCISATS2F2start = new DevExpress.XtraEditors.LabelControl();
            this.panelControl28 = new DevExpress.XtraEditors.PanelControl();
            this.pcSundayTS4 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblSundayTS4 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl17 = new DevExpress.XtraEditors.PanelControl();
            this.pcWednesdayTS3 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblWednesdayTS3 = new DevExpress.XtraEditors.LabelControl();
            this.lblCISATS2F4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl8 = new DevExpress.XtraEditors.PanelControl();
            this.pcMondayTS2 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblMondayTS2 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl18 = new DevExpress.XtraEditors.PanelControl();
            this.pcThursdayTS3 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblThursdayTS3 = new DevExpress.XtraEditors.LabelControl();
            this.lblCISATS1F2start = new DevExpress.XtraEditors.LabelControl();
            this.txtCISATS3F1end = new DevExpress.XtraEditors.TextEdit();
            this.txtCISATS2F2start = new DevExpress.XtraEditors.TextEdit();
            this.panelControl19 = new DevExpress.XtraEditors.PanelControl();
            this.pcFridayTS3 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblFridayTS3 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.pcMondayTS1 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblMondayTS1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl9 = new DevExpress.XtraEditors.PanelControl();
            this.pcTuesdayTS2 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblTuesdayTS2 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl20 = new DevExpress.XtraEditors.PanelControl();
            this.pcSaturdayTS3 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblSaturdayTS3 = new DevExpress.XtraEditors.LabelControl();
            this.txtCISATS1F2start = new DevExpress.XtraEditors.TextEdit();
            this.txtCISATS3F1start = new DevExpress.XtraEditors.TextEdit();
            this.lblCISATS2F1 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl21 = new DevExpress.XtraEditors.PanelControl();
            this.pcSundayTS3 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblSundayTS3 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.pcTuesdayTS1 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblTuesdayTS1 = new DevExpress.XtraEditors.LabelControl();
            this.lblCISATS2F3 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl10 = new DevExpress.XtraEditors.PanelControl();
            this.pcThursdayTS2 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblThursdayTS2 = new DevExpress.XtraEditors.LabelControl();
            this.lblCISATSF1end = new DevExpress.XtraEditors.LabelControl();
            this.lblCISATS1F1 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl11 = new DevExpress.XtraEditors.PanelControl();
            this.pcWednesdayTS2 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblWednesdayTS2 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.pcThursdayS1 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblThursdayTS1 = new DevExpress.XtraEditors.LabelControl();
            this.txtCISATS2F1end = new DevExpress.XtraEditors.TextEdit();
            this.lblCISATS1F1end = new DevExpress.XtraEditors.LabelControl();
            this.panelControl12 = new DevExpress.XtraEditors.PanelControl();
            this.pcFridayTS2 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblFridayTS2 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl4 = new DevExpress.XtraEditors.PanelControl();
            this.pcWednesdayTS1 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblWednesdayTS1 = new DevExpress.XtraEditors.LabelControl();
            this.lblCISATS2F1start = new DevExpress.XtraEditors.LabelControl();
            this.txtCISATS1F1end = new DevExpress.XtraEditors.TextEdit();
            this.panelControl13 = new DevExpress.XtraEditors.PanelControl();
            this.pcSaturdayTS2 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblSaturdayTS2 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl5 = new DevExpress.XtraEditors.PanelControl();
            this.pcFridayTS1 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblFridayTS1 = new DevExpress.XtraEditors.LabelControl();
            this.txtCISATS2F1start = new DevExpress.XtraEditors.TextEdit();
            this.lblCISATS1F1start = new DevExpress.XtraEditors.LabelControl();
            this.panelControl14 = new DevExpress.XtraEditors.PanelControl();
            this.pcSundayTS2 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblSundayTS2 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl6 = new DevExpress.XtraEditors.PanelControl();
            this.pcSaturdayTS1 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblSaturdayTS1 = new DevExpress.XtraEditors.LabelControl();
            this.lblCISATS2F2 = new DevExpress.XtraEditors.LabelControl();
            this.txtCISATS1F1start = new DevExpress.XtraEditors.TextEdit();
            this.panelControl7 = new DevExpress.XtraEditors.PanelControl();
            this.pcSundayTS1 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblSundayTS1 = new DevExpress.XtraEditors.LabelControl();
            this.lblCISATS1F2 = new DevExpress.XtraEditors.LabelControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS4F2end.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS3F2end.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl22)).BeginInit();
            this.panelControl22.SuspendLayout();
            this.pcMondayTS4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS4F2start.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS2F2end.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl23)).BeginInit();
            this.panelControl23.SuspendLayout();
            this.pcTuesdayTS4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl24)).BeginInit();
            this.panelControl24.SuspendLayout();
            this.pcWednesdayTS4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).BeginInit();
            this.pnButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl15)).BeginInit();
            this.panelControl15.SuspendLayout();
            this.pcMondayTS3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl25)).BeginInit();
            this.panelControl25.SuspendLayout();
            this.pcThursdayTS4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS4F1end.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS3F2start.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl26)).BeginInit();
            this.panelControl26.SuspendLayout();
            this.pcFridayTS4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS1F2end.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl16)).BeginInit();
            this.panelControl16.SuspendLayout();
            this.pcTuesdayTS3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl27)).BeginInit();
            this.panelControl27.SuspendLayout();
            this.pcSaturdayTS4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS4F1start.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl28)).BeginInit();
            this.panelControl28.SuspendLayout();
            this.pcSundayTS4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl17)).BeginInit();
            this.panelControl17.SuspendLayout();
            this.pcWednesdayTS3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl8)).BeginInit();
            this.panelControl8.SuspendLayout();
            this.pcMondayTS2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl18)).BeginInit();
            this.panelControl18.SuspendLayout();
            this.pcThursdayTS3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS3F1end.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS2F2start.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl19)).BeginInit();
            this.panelControl19.SuspendLayout();
            this.pcFridayTS3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.pcMondayTS1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl9)).BeginInit();
            this.panelControl9.SuspendLayout();
            this.pcTuesdayTS2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl20)).BeginInit();
            this.panelControl20.SuspendLayout();
            this.pcSaturdayTS3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS1F2start.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS3F1start.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl21)).BeginInit();
            this.panelControl21.SuspendLayout();
            this.pcSundayTS3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            this.pcTuesdayTS1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl10)).BeginInit();
            this.panelControl10.SuspendLayout();
            this.pcThursdayTS2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl11)).BeginInit();
            this.panelControl11.SuspendLayout();
            this.pcWednesdayTS2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            this.pcThursdayS1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS2F1end.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl12)).BeginInit();
            this.panelControl12.SuspendLayout();
            this.pcFridayTS2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).BeginInit();
            this.panelControl4.SuspendLayout();
            this.pcWednesdayTS1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS1F1end.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl13)).BeginInit();
            this.panelControl13.SuspendLayout();
            this.pcSaturdayTS2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl5)).BeginInit();
            this.panelControl5.SuspendLayout();
            this.pcFridayTS1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS2F1start.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl14)).BeginInit();
            this.panelControl14.SuspendLayout();
            this.pcSundayTS2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl6)).BeginInit();
            this.panelControl6.SuspendLayout();
            this.pcSaturdayTS1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS1F1start.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl7)).BeginInit();
            this.panelControl7.SuspendLayout();
            this.pcSundayTS1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            this.ribbon.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ribbon.ApplicationButtonImageOptions.Image")));
            resources.ApplyResources(this.ribbon, "ribbon");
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
            this.clientPanel.Controls.Add(this.labelControl6);
            this.clientPanel.Controls.Add(this.labelControl5);
            this.clientPanel.Controls.Add(this.labelControl4);
            this.clientPanel.Controls.Add(this.labelControl3);
            this.clientPanel.Controls.Add(this.labelControl15);
            this.clientPanel.Controls.Add(this.labelControl1);
            this.clientPanel.Controls.Add(this.txtCISATS4F2end);
            this.clientPanel.Controls.Add(this.lblCISATS2F2end);
            this.clientPanel.Controls.Add(this.txtCISATS3F2end);
            this.clientPanel.Controls.Add(this.labelControl16);
            this.clientPanel.Controls.Add(this.lblCISATS1F2end);
            this.clientPanel.Controls.Add(this.panelControl22);
            this.clientPanel.Controls.Add(this.txtCISATS4F2start);
            this.clientPanel.Controls.Add(this.txtCISATS2F2end);
            this.clientPanel.Controls.Add(this.panelControl23);
            this.clientPanel.Controls.Add(this.lblCISATS1F4);
            this.clientPanel.Controls.Add(this.labelControl2);
            this.clientPanel.Controls.Add(this.panelControl24);
            this.clientPanel.Controls.Add(this.pnButtons);
            this.clientPanel.Controls.Add(this.labelControl21);
            this.clientPanel.Controls.Add(this.panelControl15);
            this.clientPanel.Controls.Add(this.panelControl25);
            this.clientPanel.Controls.Add(this.txtCISATS4F1end);
            this.clientPanel.Controls.Add(this.txtCISATS3F2start);
            this.clientPanel.Controls.Add(this.panelControl26);
            this.clientPanel.Controls.Add(this.txtCISATS1F2end);
            this.clientPanel.Controls.Add(this.labelControl24);
            this.clientPanel.Controls.Add(this.panelControl16);
            this.clientPanel.Controls.Add(this.panelControl27);
            this.clientPanel.Controls.Add(this.lblCISATS1F3);
            this.clientPanel.Controls.Add(this.txtCISATS4F1start);
            this.clientPanel.Controls.Add(this.lblCISATS2F2start);
            this.clientPanel.Controls.Add(this.panelControl28);
            this.clientPanel.Controls.Add(this.panelControl17);
            this.clientPanel.Controls.Add(this.lblCISATS2F4);
            this.clientPanel.Controls.Add(this.labelControl7);
            this.clientPanel.Controls.Add(this.panelControl8);
            this.clientPanel.Controls.Add(this.panelControl18);
            this.clientPanel.Controls.Add(this.lblCISATS1F2start);
            this.clientPanel.Controls.Add(this.txtCISATS3F1end);
            this.clientPanel.Controls.Add(this.txtCISATS2F2start);
            this.clientPanel.Controls.Add(this.panelControl19);
            this.clientPanel.Controls.Add(this.panelControl1);
            this.clientPanel.Controls.Add(this.labelControl10);
            this.clientPanel.Controls.Add(this.panelControl9);
            this.clientPanel.Controls.Add(this.panelControl20);
            this.clientPanel.Controls.Add(this.txtCISATS1F2start);
            this.clientPanel.Controls.Add(this.txtCISATS3F1start);
            this.clientPanel.Controls.Add(this.lblCISATS2F1);
            this.clientPanel.Controls.Add(this.panelControl21);
            this.clientPanel.Controls.Add(this.panelControl2);
            this.clientPanel.Controls.Add(this.lblCISATS2F3);
            this.clientPanel.Controls.Add(this.panelControl10);
            this.clientPanel.Controls.Add(this.lblCISATSF1end);
            this.clientPanel.Controls.Add(this.lblCISATS1F1);
            this.clientPanel.Controls.Add(this.panelControl11);
            this.clientPanel.Controls.Add(this.panelControl3);
            this.clientPanel.Controls.Add(this.txtCISATS2F1end);
            this.clientPanel.Controls.Add(this.lblCISATS1F1end);
            this.clientPanel.Controls.Add(this.panelControl12);
            this.clientPanel.Controls.Add(this.panelControl4);
            this.clientPanel.Controls.Add(this.lblCISATS2F1start);
            this.clientPanel.Controls.Add(this.txtCISATS1F1end);
            this.clientPanel.Controls.Add(this.panelControl13);
            this.clientPanel.Controls.Add(this.panelControl5);
            this.clientPanel.Controls.Add(this.txtCISATS2F1start);
            this.clientPanel.Controls.Add(this.lblCISATS1F1start);
            this.clientPanel.Controls.Add(this.panelControl14);
            this.clientPanel.Controls.Add(this.panelControl6);
            this.clientPanel.Controls.Add(this.lblCISATS2F2);
            this.clientPanel.Controls.Add(this.txtCISATS1F1start);
            this.clientPanel.Controls.Add(this.panelControl7);
            this.clientPanel.Controls.Add(this.lblCISATS1F2);
            this.clientPanel.Controls.Add(this.panel1);
            this.clientPanel.Controls.Add(this.panel2);
            this.clientPanel.Controls.Add(this.panel3);
            this.clientPanel.Controls.Add(this.panel4);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // labelControl6
            // 
            this.labelControl6.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.labelControl6.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl6.Appearance.Font")));
            this.labelControl6.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl6.Appearance.Options.UseBackColor = true;
            this.labelControl6.Appearance.Options.UseFont = true;
            this.labelControl6.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl6, "labelControl6");
            this.labelControl6.Name = "labelControl6";
            // 
            // labelControl5
            // 
            this.labelControl5.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.labelControl5.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl5.Appearance.Font")));
            this.labelControl5.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl5.Appearance.Options.UseBackColor = true;
            this.labelControl5.Appearance.Options.UseFont = true;
            this.labelControl5.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            // 
            // labelControl4
            // 
            this.labelControl4.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.labelControl4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl4.Appearance.Font")));
            this.labelControl4.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl4.Appearance.Options.UseBackColor = true;
            this.labelControl4.Appearance.Options.UseFont = true;
            this.labelControl4.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Click += new System.EventHandler(this.labelControl4_Click);
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.labelControl3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl3.Appearance.Font")));
            this.labelControl3.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl3.Appearance.Options.UseBackColor = true;
            this.labelControl3.Appearance.Options.UseFont = true;
            this.labelControl3.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            // 
            // labelControl15
            // 
            this.labelControl15.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.labelControl15.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl15.Appearance.Font")));
            this.labelControl15.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl15.Appearance.Options.UseBackColor = true;
            this.labelControl15.Appearance.Options.UseFont = true;
            this.labelControl15.Appearance.Options.UseForeColor = true;
            this.labelControl15.Appearance.Options.UseTextOptions = true;
            this.labelControl15.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.labelControl15, "labelControl15");
            this.labelControl15.Name = "labelControl15";
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.labelControl1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl1.Appearance.Font")));
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl1.Appearance.Options.UseBackColor = true;
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Appearance.Options.UseForeColor = true;
            this.labelControl1.Appearance.Options.UseTextOptions = true;
            this.labelControl1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // txtCISATS4F2end
            // 
            resources.ApplyResources(this.txtCISATS4F2end, "txtCISATS4F2end");
            this.txtCISATS4F2end.MenuManager = this.ribbon;
            this.txtCISATS4F2end.Name = "txtCISATS4F2end";
            this.txtCISATS4F2end.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS4F2end.Properties.Appearance.Font")));
            this.txtCISATS4F2end.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS4F2end.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS4F2end.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS4F2end.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS4F2end.Properties.AutoHeight")));
            this.txtCISATS4F2end.Properties.ReadOnly = true;
            this.txtCISATS4F2end.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // lblCISATS2F2end
            // 
            this.lblCISATS2F2end.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATS2F2end.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATS2F2end.Appearance.Font")));
            this.lblCISATS2F2end.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATS2F2end.Appearance.Options.UseBackColor = true;
            this.lblCISATS2F2end.Appearance.Options.UseFont = true;
            this.lblCISATS2F2end.Appearance.Options.UseForeColor = true;
            this.lblCISATS2F2end.Appearance.Options.UseTextOptions = true;
            this.lblCISATS2F2end.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATS2F2end, "lblCISATS2F2end");
            this.lblCISATS2F2end.Name = "lblCISATS2F2end";
            // 
            // txtCISATS3F2end
            // 
            resources.ApplyResources(this.txtCISATS3F2end, "txtCISATS3F2end");
            this.txtCISATS3F2end.MenuManager = this.ribbon;
            this.txtCISATS3F2end.Name = "txtCISATS3F2end";
            this.txtCISATS3F2end.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS3F2end.Properties.Appearance.Font")));
            this.txtCISATS3F2end.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS3F2end.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS3F2end.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS3F2end.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS3F2end.Properties.AutoHeight")));
            this.txtCISATS3F2end.Properties.ReadOnly = true;
            this.txtCISATS3F2end.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // labelControl16
            // 
            this.labelControl16.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.labelControl16.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl16.Appearance.Font")));
            this.labelControl16.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl16.Appearance.Options.UseBackColor = true;
            this.labelControl16.Appearance.Options.UseFont = true;
            this.labelControl16.Appearance.Options.UseForeColor = true;
            this.labelControl16.Appearance.Options.UseTextOptions = true;
            this.labelControl16.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.labelControl16, "labelControl16");
            this.labelControl16.Name = "labelControl16";
            // 
            // lblCISATS1F2end
            // 
            this.lblCISATS1F2end.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATS1F2end.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATS1F2end.Appearance.Font")));
            this.lblCISATS1F2end.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATS1F2end.Appearance.Options.UseBackColor = true;
            this.lblCISATS1F2end.Appearance.Options.UseFont = true;
            this.lblCISATS1F2end.Appearance.Options.UseForeColor = true;
            this.lblCISATS1F2end.Appearance.Options.UseTextOptions = true;
            this.lblCISATS1F2end.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATS1F2end, "lblCISATS1F2end");
            this.lblCISATS1F2end.Name = "lblCISATS1F2end";
            // 
            // panelControl22
            // 
            this.panelControl22.Controls.Add(this.pcMondayTS4);
            resources.ApplyResources(this.panelControl22, "panelControl22");
            this.panelControl22.Name = "panelControl22";
            // 
            // pcMondayTS4
            // 
            this.pcMondayTS4.Appearance.BackColor = System.Drawing.Color.White;
            this.pcMondayTS4.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcMondayTS4, "pcMondayTS4");
            this.pcMondayTS4.Controls.Add(this.lblMondayTS4);
            this.pcMondayTS4.Name = "pcMondayTS4";
            this.pcMondayTS4.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblMondayTS4
            // 
            this.lblMondayTS4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblMondayTS4.Appearance.Font")));
            this.lblMondayTS4.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblMondayTS4.Appearance.Options.UseFont = true;
            this.lblMondayTS4.Appearance.Options.UseForeColor = true;
            this.lblMondayTS4.Appearance.Options.UseTextOptions = true;
            this.lblMondayTS4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblMondayTS4.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblMondayTS4, "lblMondayTS4");
            this.lblMondayTS4.Name = "lblMondayTS4";
            this.lblMondayTS4.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // txtCISATS4F2start
            // 
            resources.ApplyResources(this.txtCISATS4F2start, "txtCISATS4F2start");
            this.txtCISATS4F2start.MenuManager = this.ribbon;
            this.txtCISATS4F2start.Name = "txtCISATS4F2start";
            this.txtCISATS4F2start.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS4F2start.Properties.Appearance.Font")));
            this.txtCISATS4F2start.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS4F2start.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS4F2start.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS4F2start.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS4F2start.Properties.AutoHeight")));
            this.txtCISATS4F2start.Properties.ReadOnly = true;
            this.txtCISATS4F2start.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // txtCISATS2F2end
            // 
            resources.ApplyResources(this.txtCISATS2F2end, "txtCISATS2F2end");
            this.txtCISATS2F2end.MenuManager = this.ribbon;
            this.txtCISATS2F2end.Name = "txtCISATS2F2end";
            this.txtCISATS2F2end.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS2F2end.Properties.Appearance.Font")));
            this.txtCISATS2F2end.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS2F2end.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS2F2end.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS2F2end.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS2F2end.Properties.AutoHeight")));
            this.txtCISATS2F2end.Properties.ReadOnly = true;
            this.txtCISATS2F2end.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // panelControl23
            // 
            this.panelControl23.Controls.Add(this.pcTuesdayTS4);
            resources.ApplyResources(this.panelControl23, "panelControl23");
            this.panelControl23.Name = "panelControl23";
            // 
            // pcTuesdayTS4
            // 
            this.pcTuesdayTS4.Appearance.BackColor = System.Drawing.Color.White;
            this.pcTuesdayTS4.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcTuesdayTS4, "pcTuesdayTS4");
            this.pcTuesdayTS4.Controls.Add(this.lblTuesdayTS4);
            this.pcTuesdayTS4.Name = "pcTuesdayTS4";
            this.pcTuesdayTS4.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblTuesdayTS4
            // 
            this.lblTuesdayTS4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblTuesdayTS4.Appearance.Font")));
            this.lblTuesdayTS4.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblTuesdayTS4.Appearance.Options.UseFont = true;
            this.lblTuesdayTS4.Appearance.Options.UseForeColor = true;
            this.lblTuesdayTS4.Appearance.Options.UseTextOptions = true;
            this.lblTuesdayTS4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblTuesdayTS4.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblTuesdayTS4, "lblTuesdayTS4");
            this.lblTuesdayTS4.Name = "lblTuesdayTS4";
            this.lblTuesdayTS4.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // lblCISATS1F4
            // 
            this.lblCISATS1F4.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATS1F4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATS1F4.Appearance.Font")));
            this.lblCISATS1F4.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATS1F4.Appearance.Options.UseBackColor = true;
            this.lblCISATS1F4.Appearance.Options.UseFont = true;
            this.lblCISATS1F4.Appearance.Options.UseForeColor = true;
            this.lblCISATS1F4.Appearance.Options.UseTextOptions = true;
            this.lblCISATS1F4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATS1F4, "lblCISATS1F4");
            this.lblCISATS1F4.Name = "lblCISATS1F4";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.labelControl2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl2.Appearance.Font")));
            this.labelControl2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl2.Appearance.Options.UseBackColor = true;
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.Appearance.Options.UseForeColor = true;
            this.labelControl2.Appearance.Options.UseTextOptions = true;
            this.labelControl2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // 
            // panelControl24
            // 
            this.panelControl24.Controls.Add(this.pcWednesdayTS4);
            resources.ApplyResources(this.panelControl24, "panelControl24");
            this.panelControl24.Name = "panelControl24";
            // 
            // pcWednesdayTS4
            // 
            this.pcWednesdayTS4.Appearance.BackColor = System.Drawing.Color.White;
            this.pcWednesdayTS4.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcWednesdayTS4, "pcWednesdayTS4");
            this.pcWednesdayTS4.Controls.Add(this.lblWednesdayTS4);
            this.pcWednesdayTS4.Name = "pcWednesdayTS4";
            this.pcWednesdayTS4.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblWednesdayTS4
            // 
            this.lblWednesdayTS4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblWednesdayTS4.Appearance.Font")));
            this.lblWednesdayTS4.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblWednesdayTS4.Appearance.Options.UseFont = true;
            this.lblWednesdayTS4.Appearance.Options.UseForeColor = true;
            this.lblWednesdayTS4.Appearance.Options.UseTextOptions = true;
            this.lblWednesdayTS4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblWednesdayTS4.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblWednesdayTS4, "lblWednesdayTS4");
            this.lblWednesdayTS4.Name = "lblWednesdayTS4";
            this.lblWednesdayTS4.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // pnButtons
            // 
            this.pnButtons.Controls.Add(this.btnEsc);
            this.pnButtons.Controls.Add(this.btnConfirmation);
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
            // btnConfirmation
            // 
            this.btnConfirmation.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnConfirmation.Appearance.Font")));
            this.btnConfirmation.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnConfirmation.Appearance.Options.UseFont = true;
            this.btnConfirmation.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnConfirmation, "btnConfirmation");
            this.btnConfirmation.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnConfirmation.ImageOptions.Image")));
            this.btnConfirmation.Name = "btnConfirmation";
            this.btnConfirmation.Click += new System.EventHandler(this.btnConfirmation_Click);
            // 
            // labelControl21
            // 
            this.labelControl21.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.labelControl21.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl21.Appearance.Font")));
            this.labelControl21.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl21.Appearance.Options.UseBackColor = true;
            this.labelControl21.Appearance.Options.UseFont = true;
            this.labelControl21.Appearance.Options.UseForeColor = true;
            this.labelControl21.Appearance.Options.UseTextOptions = true;
            this.labelControl21.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.labelControl21, "labelControl21");
            this.labelControl21.Name = "labelControl21";
            // 
            // panelControl15
            // 
            this.panelControl15.Controls.Add(this.pcMondayTS3);
            resources.ApplyResources(this.panelControl15, "panelControl15");
            this.panelControl15.Name = "panelControl15";
            // 
            // pcMondayTS3
            // 
            this.pcMondayTS3.Appearance.BackColor = System.Drawing.Color.White;
            this.pcMondayTS3.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcMondayTS3, "pcMondayTS3");
            this.pcMondayTS3.Controls.Add(this.lblMondayTS3);
            this.pcMondayTS3.Name = "pcMondayTS3";
            this.pcMondayTS3.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblMondayTS3
            // 
            this.lblMondayTS3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblMondayTS3.Appearance.Font")));
            this.lblMondayTS3.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblMondayTS3.Appearance.Options.UseFont = true;
            this.lblMondayTS3.Appearance.Options.UseForeColor = true;
            this.lblMondayTS3.Appearance.Options.UseTextOptions = true;
            this.lblMondayTS3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblMondayTS3.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblMondayTS3, "lblMondayTS3");
            this.lblMondayTS3.Name = "lblMondayTS3";
            this.lblMondayTS3.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // panelControl25
            // 
            this.panelControl25.Controls.Add(this.pcThursdayTS4);
            resources.ApplyResources(this.panelControl25, "panelControl25");
            this.panelControl25.Name = "panelControl25";
            // 
            // pcThursdayTS4
            // 
            this.pcThursdayTS4.Appearance.BackColor = System.Drawing.Color.White;
            this.pcThursdayTS4.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcThursdayTS4, "pcThursdayTS4");
            this.pcThursdayTS4.Controls.Add(this.lblThursdayTS4);
            this.pcThursdayTS4.Name = "pcThursdayTS4";
            this.pcThursdayTS4.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblThursdayTS4
            // 
            this.lblThursdayTS4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblThursdayTS4.Appearance.Font")));
            this.lblThursdayTS4.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblThursdayTS4.Appearance.Options.UseFont = true;
            this.lblThursdayTS4.Appearance.Options.UseForeColor = true;
            this.lblThursdayTS4.Appearance.Options.UseTextOptions = true;
            this.lblThursdayTS4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblThursdayTS4.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblThursdayTS4, "lblThursdayTS4");
            this.lblThursdayTS4.Name = "lblThursdayTS4";
            this.lblThursdayTS4.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // txtCISATS4F1end
            // 
            resources.ApplyResources(this.txtCISATS4F1end, "txtCISATS4F1end");
            this.txtCISATS4F1end.MenuManager = this.ribbon;
            this.txtCISATS4F1end.Name = "txtCISATS4F1end";
            this.txtCISATS4F1end.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS4F1end.Properties.Appearance.Font")));
            this.txtCISATS4F1end.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS4F1end.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS4F1end.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS4F1end.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS4F1end.Properties.AutoHeight")));
            this.txtCISATS4F1end.Properties.ReadOnly = true;
            this.txtCISATS4F1end.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // txtCISATS3F2start
            // 
            resources.ApplyResources(this.txtCISATS3F2start, "txtCISATS3F2start");
            this.txtCISATS3F2start.MenuManager = this.ribbon;
            this.txtCISATS3F2start.Name = "txtCISATS3F2start";
            this.txtCISATS3F2start.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS3F2start.Properties.Appearance.Font")));
            this.txtCISATS3F2start.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS3F2start.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS3F2start.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS3F2start.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS3F2start.Properties.AutoHeight")));
            this.txtCISATS3F2start.Properties.ReadOnly = true;
            this.txtCISATS3F2start.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // panelControl26
            // 
            this.panelControl26.Controls.Add(this.pcFridayTS4);
            resources.ApplyResources(this.panelControl26, "panelControl26");
            this.panelControl26.Name = "panelControl26";
            // 
            // pcFridayTS4
            // 
            this.pcFridayTS4.Appearance.BackColor = System.Drawing.Color.White;
            this.pcFridayTS4.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcFridayTS4, "pcFridayTS4");
            this.pcFridayTS4.Controls.Add(this.lblFridayTS4);
            this.pcFridayTS4.Name = "pcFridayTS4";
            this.pcFridayTS4.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblFridayTS4
            // 
            this.lblFridayTS4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblFridayTS4.Appearance.Font")));
            this.lblFridayTS4.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblFridayTS4.Appearance.Options.UseFont = true;
            this.lblFridayTS4.Appearance.Options.UseForeColor = true;
            this.lblFridayTS4.Appearance.Options.UseTextOptions = true;
            this.lblFridayTS4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblFridayTS4.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblFridayTS4, "lblFridayTS4");
            this.lblFridayTS4.Name = "lblFridayTS4";
            this.lblFridayTS4.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // txtCISATS1F2end
            // 
            resources.ApplyResources(this.txtCISATS1F2end, "txtCISATS1F2end");
            this.txtCISATS1F2end.MenuManager = this.ribbon;
            this.txtCISATS1F2end.Name = "txtCISATS1F2end";
            this.txtCISATS1F2end.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS1F2end.Properties.Appearance.Font")));
            this.txtCISATS1F2end.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS1F2end.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS1F2end.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS1F2end.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS1F2end.Properties.AutoHeight")));
            this.txtCISATS1F2end.Properties.ReadOnly = true;
            this.txtCISATS1F2end.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // labelControl24
            // 
            this.labelControl24.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.labelControl24.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl24.Appearance.Font")));
            this.labelControl24.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl24.Appearance.Options.UseBackColor = true;
            this.labelControl24.Appearance.Options.UseFont = true;
            this.labelControl24.Appearance.Options.UseForeColor = true;
            this.labelControl24.Appearance.Options.UseTextOptions = true;
            this.labelControl24.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.labelControl24, "labelControl24");
            this.labelControl24.Name = "labelControl24";
            // 
            // panelControl16
            // 
            this.panelControl16.Controls.Add(this.pcTuesdayTS3);
            resources.ApplyResources(this.panelControl16, "panelControl16");
            this.panelControl16.Name = "panelControl16";
            // 
            // pcTuesdayTS3
            // 
            this.pcTuesdayTS3.Appearance.BackColor = System.Drawing.Color.White;
            this.pcTuesdayTS3.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcTuesdayTS3, "pcTuesdayTS3");
            this.pcTuesdayTS3.Controls.Add(this.lblTuesdayTS3);
            this.pcTuesdayTS3.Name = "pcTuesdayTS3";
            this.pcTuesdayTS3.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblTuesdayTS3
            // 
            this.lblTuesdayTS3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblTuesdayTS3.Appearance.Font")));
            this.lblTuesdayTS3.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblTuesdayTS3.Appearance.Options.UseFont = true;
            this.lblTuesdayTS3.Appearance.Options.UseForeColor = true;
            this.lblTuesdayTS3.Appearance.Options.UseTextOptions = true;
            this.lblTuesdayTS3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblTuesdayTS3.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblTuesdayTS3, "lblTuesdayTS3");
            this.lblTuesdayTS3.Name = "lblTuesdayTS3";
            this.lblTuesdayTS3.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // panelControl27
            // 
            this.panelControl27.Controls.Add(this.pcSaturdayTS4);
            resources.ApplyResources(this.panelControl27, "panelControl27");
            this.panelControl27.Name = "panelControl27";
            // 
            // pcSaturdayTS4
            // 
            this.pcSaturdayTS4.Appearance.BackColor = System.Drawing.Color.White;
            this.pcSaturdayTS4.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcSaturdayTS4, "pcSaturdayTS4");
            this.pcSaturdayTS4.Controls.Add(this.lblSaturdayTS4);
            this.pcSaturdayTS4.Name = "pcSaturdayTS4";
            this.pcSaturdayTS4.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblSaturdayTS4
            // 
            this.lblSaturdayTS4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSaturdayTS4.Appearance.Font")));
            this.lblSaturdayTS4.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblSaturdayTS4.Appearance.Options.UseFont = true;
            this.lblSaturdayTS4.Appearance.Options.UseForeColor = true;
            this.lblSaturdayTS4.Appearance.Options.UseTextOptions = true;
            this.lblSaturdayTS4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblSaturdayTS4.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblSaturdayTS4, "lblSaturdayTS4");
            this.lblSaturdayTS4.Name = "lblSaturdayTS4";
            this.lblSaturdayTS4.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // lblCISATS1F3
            // 
            this.lblCISATS1F3.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATS1F3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATS1F3.Appearance.Font")));
            this.lblCISATS1F3.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATS1F3.Appearance.Options.UseBackColor = true;
            this.lblCISATS1F3.Appearance.Options.UseFont = true;
            this.lblCISATS1F3.Appearance.Options.UseForeColor = true;
            this.lblCISATS1F3.Appearance.Options.UseTextOptions = true;
            this.lblCISATS1F3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATS1F3, "lblCISATS1F3");
            this.lblCISATS1F3.Name = "lblCISATS1F3";
            // 
            // txtCISATS4F1start
            // 
            resources.ApplyResources(this.txtCISATS4F1start, "txtCISATS4F1start");
            this.txtCISATS4F1start.MenuManager = this.ribbon;
            this.txtCISATS4F1start.Name = "txtCISATS4F1start";
            this.txtCISATS4F1start.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS4F1start.Properties.Appearance.Font")));
            this.txtCISATS4F1start.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS4F1start.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS4F1start.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS4F1start.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS4F1start.Properties.AutoHeight")));
            this.txtCISATS4F1start.Properties.ReadOnly = true;
            this.txtCISATS4F1start.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // lblCISATS2F2start
            // 
            this.lblCISATS2F2start.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATS2F2start.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATS2F2start.Appearance.Font")));
            this.lblCISATS2F2start.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATS2F2start.Appearance.Options.UseBackColor = true;
            this.lblCISATS2F2start.Appearance.Options.UseFont = true;
            this.lblCISATS2F2start.Appearance.Options.UseForeColor = true;
            this.lblCISATS2F2start.Appearance.Options.UseTextOptions = true;
            this.lblCISATS2F2start.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATS2F2start, "lblCISATS2F2start");
            this.lblCISATS2F2start.Name = "lblCISATS2F2start";
            // 
            // panelControl28
            // 
            this.panelControl28.Controls.Add(this.pcSundayTS4);
            resources.ApplyResources(this.panelControl28, "panelControl28");
            this.panelControl28.Name = "panelControl28";
            // 
            // pcSundayTS4
            // 
            this.pcSundayTS4.Appearance.BackColor = System.Drawing.Color.White;
            this.pcSundayTS4.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcSundayTS4, "pcSundayTS4");
            this.pcSundayTS4.Controls.Add(this.lblSundayTS4);
            this.pcSundayTS4.Name = "pcSundayTS4";
            this.pcSundayTS4.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblSundayTS4
            // 
            this.lblSundayTS4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSundayTS4.Appearance.Font")));
            this.lblSundayTS4.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblSundayTS4.Appearance.Options.UseFont = true;
            this.lblSundayTS4.Appearance.Options.UseForeColor = true;
            this.lblSundayTS4.Appearance.Options.UseTextOptions = true;
            this.lblSundayTS4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblSundayTS4.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblSundayTS4, "lblSundayTS4");
            this.lblSundayTS4.Name = "lblSundayTS4";
            this.lblSundayTS4.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // panelControl17
            // 
            this.panelControl17.Controls.Add(this.pcWednesdayTS3);
            resources.ApplyResources(this.panelControl17, "panelControl17");
            this.panelControl17.Name = "panelControl17";
            // 
            // pcWednesdayTS3
            // 
            this.pcWednesdayTS3.Appearance.BackColor = System.Drawing.Color.White;
            this.pcWednesdayTS3.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcWednesdayTS3, "pcWednesdayTS3");
            this.pcWednesdayTS3.Controls.Add(this.lblWednesdayTS3);
            this.pcWednesdayTS3.Name = "pcWednesdayTS3";
            this.pcWednesdayTS3.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblWednesdayTS3
            // 
            this.lblWednesdayTS3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblWednesdayTS3.Appearance.Font")));
            this.lblWednesdayTS3.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblWednesdayTS3.Appearance.Options.UseFont = true;
            this.lblWednesdayTS3.Appearance.Options.UseForeColor = true;
            this.lblWednesdayTS3.Appearance.Options.UseTextOptions = true;
            this.lblWednesdayTS3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblWednesdayTS3.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblWednesdayTS3, "lblWednesdayTS3");
            this.lblWednesdayTS3.Name = "lblWednesdayTS3";
            this.lblWednesdayTS3.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // lblCISATS2F4
            // 
            this.lblCISATS2F4.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATS2F4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATS2F4.Appearance.Font")));
            this.lblCISATS2F4.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATS2F4.Appearance.Options.UseBackColor = true;
            this.lblCISATS2F4.Appearance.Options.UseFont = true;
            this.lblCISATS2F4.Appearance.Options.UseForeColor = true;
            this.lblCISATS2F4.Appearance.Options.UseTextOptions = true;
            this.lblCISATS2F4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATS2F4, "lblCISATS2F4");
            this.lblCISATS2F4.Name = "lblCISATS2F4";
            // 
            // labelControl7
            // 
            this.labelControl7.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.labelControl7.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl7.Appearance.Font")));
            this.labelControl7.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl7.Appearance.Options.UseBackColor = true;
            this.labelControl7.Appearance.Options.UseFont = true;
            this.labelControl7.Appearance.Options.UseForeColor = true;
            this.labelControl7.Appearance.Options.UseTextOptions = true;
            this.labelControl7.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.labelControl7, "labelControl7");
            this.labelControl7.Name = "labelControl7";
            // 
            // panelControl8
            // 
            this.panelControl8.Controls.Add(this.pcMondayTS2);
            resources.ApplyResources(this.panelControl8, "panelControl8");
            this.panelControl8.Name = "panelControl8";
            // 
            // pcMondayTS2
            // 
            this.pcMondayTS2.Appearance.BackColor = System.Drawing.Color.White;
            this.pcMondayTS2.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcMondayTS2, "pcMondayTS2");
            this.pcMondayTS2.Controls.Add(this.lblMondayTS2);
            this.pcMondayTS2.Name = "pcMondayTS2";
            this.pcMondayTS2.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblMondayTS2
            // 
            this.lblMondayTS2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblMondayTS2.Appearance.Font")));
            this.lblMondayTS2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblMondayTS2.Appearance.Options.UseFont = true;
            this.lblMondayTS2.Appearance.Options.UseForeColor = true;
            this.lblMondayTS2.Appearance.Options.UseTextOptions = true;
            this.lblMondayTS2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblMondayTS2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblMondayTS2, "lblMondayTS2");
            this.lblMondayTS2.Name = "lblMondayTS2";
            this.lblMondayTS2.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // panelControl18
            // 
            this.panelControl18.Controls.Add(this.pcThursdayTS3);
            resources.ApplyResources(this.panelControl18, "panelControl18");
            this.panelControl18.Name = "panelControl18";
            // 
            // pcThursdayTS3
            // 
            this.pcThursdayTS3.Appearance.BackColor = System.Drawing.Color.White;
            this.pcThursdayTS3.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcThursdayTS3, "pcThursdayTS3");
            this.pcThursdayTS3.Controls.Add(this.lblThursdayTS3);
            this.pcThursdayTS3.Name = "pcThursdayTS3";
            this.pcThursdayTS3.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblThursdayTS3
            // 
            this.lblThursdayTS3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblThursdayTS3.Appearance.Font")));
            this.lblThursdayTS3.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblThursdayTS3.Appearance.Options.UseFont = true;
            this.lblThursdayTS3.Appearance.Options.UseForeColor = true;
            this.lblThursdayTS3.Appearance.Options.UseTextOptions = true;
            this.lblThursdayTS3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblThursdayTS3.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblThursdayTS3, "lblThursdayTS3");
            this.lblThursdayTS3.Name = "lblThursdayTS3";
            this.lblThursdayTS3.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // lblCISATS1F2start
            // 
            this.lblCISATS1F2start.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATS1F2start.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATS1F2start.Appearance.Font")));
            this.lblCISATS1F2start.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATS1F2start.Appearance.Options.UseBackColor = true;
            this.lblCISATS1F2start.Appearance.Options.UseFont = true;
            this.lblCISATS1F2start.Appearance.Options.UseForeColor = true;
            this.lblCISATS1F2start.Appearance.Options.UseTextOptions = true;
            this.lblCISATS1F2start.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATS1F2start, "lblCISATS1F2start");
            this.lblCISATS1F2start.Name = "lblCISATS1F2start";
            // 
            // txtCISATS3F1end
            // 
            resources.ApplyResources(this.txtCISATS3F1end, "txtCISATS3F1end");
            this.txtCISATS3F1end.MenuManager = this.ribbon;
            this.txtCISATS3F1end.Name = "txtCISATS3F1end";
            this.txtCISATS3F1end.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS3F1end.Properties.Appearance.Font")));
            this.txtCISATS3F1end.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS3F1end.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS3F1end.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS3F1end.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS3F1end.Properties.AutoHeight")));
            this.txtCISATS3F1end.Properties.ReadOnly = true;
            this.txtCISATS3F1end.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // txtCISATS2F2start
            // 
            resources.ApplyResources(this.txtCISATS2F2start, "txtCISATS2F2start");
            this.txtCISATS2F2start.MenuManager = this.ribbon;
            this.txtCISATS2F2start.Name = "txtCISATS2F2start";
            this.txtCISATS2F2start.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS2F2start.Properties.Appearance.Font")));
            this.txtCISATS2F2start.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS2F2start.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS2F2start.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS2F2start.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS2F2start.Properties.AutoHeight")));
            this.txtCISATS2F2start.Properties.ReadOnly = true;
            this.txtCISATS2F2start.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // panelControl19
            // 
            this.panelControl19.Controls.Add(this.pcFridayTS3);
            resources.ApplyResources(this.panelControl19, "panelControl19");
            this.panelControl19.Name = "panelControl19";
            // 
            // pcFridayTS3
            // 
            this.pcFridayTS3.Appearance.BackColor = System.Drawing.Color.White;
            this.pcFridayTS3.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcFridayTS3, "pcFridayTS3");
            this.pcFridayTS3.Controls.Add(this.lblFridayTS3);
            this.pcFridayTS3.Name = "pcFridayTS3";
            this.pcFridayTS3.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblFridayTS3
            // 
            this.lblFridayTS3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblFridayTS3.Appearance.Font")));
            this.lblFridayTS3.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblFridayTS3.Appearance.Options.UseFont = true;
            this.lblFridayTS3.Appearance.Options.UseForeColor = true;
            this.lblFridayTS3.Appearance.Options.UseTextOptions = true;
            this.lblFridayTS3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblFridayTS3.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblFridayTS3, "lblFridayTS3");
            this.lblFridayTS3.Name = "lblFridayTS3";
            this.lblFridayTS3.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.pcMondayTS1);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // pcMondayTS1
            // 
            this.pcMondayTS1.Appearance.BackColor = System.Drawing.Color.White;
            this.pcMondayTS1.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcMondayTS1, "pcMondayTS1");
            this.pcMondayTS1.Controls.Add(this.lblMondayTS1);
            this.pcMondayTS1.Name = "pcMondayTS1";
            this.pcMondayTS1.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblMondayTS1
            // 
            this.lblMondayTS1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblMondayTS1.Appearance.Font")));
            this.lblMondayTS1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblMondayTS1.Appearance.Options.UseFont = true;
            this.lblMondayTS1.Appearance.Options.UseForeColor = true;
            this.lblMondayTS1.Appearance.Options.UseTextOptions = true;
            this.lblMondayTS1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblMondayTS1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblMondayTS1, "lblMondayTS1");
            this.lblMondayTS1.Name = "lblMondayTS1";
            this.lblMondayTS1.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // labelControl10
            // 
            this.labelControl10.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.labelControl10.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl10.Appearance.Font")));
            this.labelControl10.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl10.Appearance.Options.UseBackColor = true;
            this.labelControl10.Appearance.Options.UseFont = true;
            this.labelControl10.Appearance.Options.UseForeColor = true;
            this.labelControl10.Appearance.Options.UseTextOptions = true;
            this.labelControl10.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.labelControl10, "labelControl10");
            this.labelControl10.Name = "labelControl10";
            // 
            // panelControl9
            // 
            this.panelControl9.Controls.Add(this.pcTuesdayTS2);
            resources.ApplyResources(this.panelControl9, "panelControl9");
            this.panelControl9.Name = "panelControl9";
            // 
            // pcTuesdayTS2
            // 
            this.pcTuesdayTS2.Appearance.BackColor = System.Drawing.Color.White;
            this.pcTuesdayTS2.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcTuesdayTS2, "pcTuesdayTS2");
            this.pcTuesdayTS2.Controls.Add(this.lblTuesdayTS2);
            this.pcTuesdayTS2.Name = "pcTuesdayTS2";
            this.pcTuesdayTS2.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblTuesdayTS2
            // 
            this.lblTuesdayTS2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblTuesdayTS2.Appearance.Font")));
            this.lblTuesdayTS2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblTuesdayTS2.Appearance.Options.UseFont = true;
            this.lblTuesdayTS2.Appearance.Options.UseForeColor = true;
            this.lblTuesdayTS2.Appearance.Options.UseTextOptions = true;
            this.lblTuesdayTS2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblTuesdayTS2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblTuesdayTS2, "lblTuesdayTS2");
            this.lblTuesdayTS2.Name = "lblTuesdayTS2";
            this.lblTuesdayTS2.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // panelControl20
            // 
            this.panelControl20.Controls.Add(this.pcSaturdayTS3);
            resources.ApplyResources(this.panelControl20, "panelControl20");
            this.panelControl20.Name = "panelControl20";
            // 
            // pcSaturdayTS3
            // 
            this.pcSaturdayTS3.Appearance.BackColor = System.Drawing.Color.White;
            this.pcSaturdayTS3.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcSaturdayTS3, "pcSaturdayTS3");
            this.pcSaturdayTS3.Controls.Add(this.lblSaturdayTS3);
            this.pcSaturdayTS3.Name = "pcSaturdayTS3";
            this.pcSaturdayTS3.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblSaturdayTS3
            // 
            this.lblSaturdayTS3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSaturdayTS3.Appearance.Font")));
            this.lblSaturdayTS3.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblSaturdayTS3.Appearance.Options.UseFont = true;
            this.lblSaturdayTS3.Appearance.Options.UseForeColor = true;
            this.lblSaturdayTS3.Appearance.Options.UseTextOptions = true;
            this.lblSaturdayTS3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblSaturdayTS3.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblSaturdayTS3, "lblSaturdayTS3");
            this.lblSaturdayTS3.Name = "lblSaturdayTS3";
            this.lblSaturdayTS3.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // txtCISATS1F2start
            // 
            resources.ApplyResources(this.txtCISATS1F2start, "txtCISATS1F2start");
            this.txtCISATS1F2start.MenuManager = this.ribbon;
            this.txtCISATS1F2start.Name = "txtCISATS1F2start";
            this.txtCISATS1F2start.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS1F2start.Properties.Appearance.Font")));
            this.txtCISATS1F2start.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS1F2start.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS1F2start.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS1F2start.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS1F2start.Properties.AutoHeight")));
            this.txtCISATS1F2start.Properties.ReadOnly = true;
            this.txtCISATS1F2start.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // txtCISATS3F1start
            // 
            resources.ApplyResources(this.txtCISATS3F1start, "txtCISATS3F1start");
            this.txtCISATS3F1start.MenuManager = this.ribbon;
            this.txtCISATS3F1start.Name = "txtCISATS3F1start";
            this.txtCISATS3F1start.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS3F1start.Properties.Appearance.Font")));
            this.txtCISATS3F1start.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS3F1start.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS3F1start.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS3F1start.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS3F1start.Properties.AutoHeight")));
            this.txtCISATS3F1start.Properties.ReadOnly = true;
            this.txtCISATS3F1start.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // lblCISATS2F1
            // 
            this.lblCISATS2F1.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATS2F1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATS2F1.Appearance.Font")));
            this.lblCISATS2F1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATS2F1.Appearance.Options.UseBackColor = true;
            this.lblCISATS2F1.Appearance.Options.UseFont = true;
            this.lblCISATS2F1.Appearance.Options.UseForeColor = true;
            this.lblCISATS2F1.Appearance.Options.UseTextOptions = true;
            this.lblCISATS2F1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATS2F1, "lblCISATS2F1");
            this.lblCISATS2F1.Name = "lblCISATS2F1";
            // 
            // panelControl21
            // 
            this.panelControl21.Controls.Add(this.pcSundayTS3);
            resources.ApplyResources(this.panelControl21, "panelControl21");
            this.panelControl21.Name = "panelControl21";
            // 
            // pcSundayTS3
            // 
            this.pcSundayTS3.Appearance.BackColor = System.Drawing.Color.White;
            this.pcSundayTS3.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcSundayTS3, "pcSundayTS3");
            this.pcSundayTS3.Controls.Add(this.lblSundayTS3);
            this.pcSundayTS3.Name = "pcSundayTS3";
            this.pcSundayTS3.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblSundayTS3
            // 
            this.lblSundayTS3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSundayTS3.Appearance.Font")));
            this.lblSundayTS3.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblSundayTS3.Appearance.Options.UseFont = true;
            this.lblSundayTS3.Appearance.Options.UseForeColor = true;
            this.lblSundayTS3.Appearance.Options.UseTextOptions = true;
            this.lblSundayTS3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblSundayTS3.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblSundayTS3, "lblSundayTS3");
            this.lblSundayTS3.Name = "lblSundayTS3";
            this.lblSundayTS3.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.pcTuesdayTS1);
            resources.ApplyResources(this.panelControl2, "panelControl2");
            this.panelControl2.Name = "panelControl2";
            // 
            // pcTuesdayTS1
            // 
            this.pcTuesdayTS1.Appearance.BackColor = System.Drawing.Color.White;
            this.pcTuesdayTS1.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcTuesdayTS1, "pcTuesdayTS1");
            this.pcTuesdayTS1.Controls.Add(this.lblTuesdayTS1);
            this.pcTuesdayTS1.Name = "pcTuesdayTS1";
            this.pcTuesdayTS1.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblTuesdayTS1
            // 
            this.lblTuesdayTS1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblTuesdayTS1.Appearance.Font")));
            this.lblTuesdayTS1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblTuesdayTS1.Appearance.Options.UseFont = true;
            this.lblTuesdayTS1.Appearance.Options.UseForeColor = true;
            this.lblTuesdayTS1.Appearance.Options.UseTextOptions = true;
            this.lblTuesdayTS1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblTuesdayTS1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblTuesdayTS1, "lblTuesdayTS1");
            this.lblTuesdayTS1.Name = "lblTuesdayTS1";
            this.lblTuesdayTS1.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // lblCISATS2F3
            // 
            this.lblCISATS2F3.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATS2F3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATS2F3.Appearance.Font")));
            this.lblCISATS2F3.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATS2F3.Appearance.Options.UseBackColor = true;
            this.lblCISATS2F3.Appearance.Options.UseFont = true;
            this.lblCISATS2F3.Appearance.Options.UseForeColor = true;
            this.lblCISATS2F3.Appearance.Options.UseTextOptions = true;
            this.lblCISATS2F3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATS2F3, "lblCISATS2F3");
            this.lblCISATS2F3.Name = "lblCISATS2F3";
            // 
            // panelControl10
            // 
            this.panelControl10.Controls.Add(this.pcThursdayTS2);
            resources.ApplyResources(this.panelControl10, "panelControl10");
            this.panelControl10.Name = "panelControl10";
            // 
            // pcThursdayTS2
            // 
            this.pcThursdayTS2.Appearance.BackColor = System.Drawing.Color.White;
            this.pcThursdayTS2.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcThursdayTS2, "pcThursdayTS2");
            this.pcThursdayTS2.Controls.Add(this.lblThursdayTS2);
            this.pcThursdayTS2.Name = "pcThursdayTS2";
            this.pcThursdayTS2.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblThursdayTS2
            // 
            this.lblThursdayTS2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblThursdayTS2.Appearance.Font")));
            this.lblThursdayTS2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblThursdayTS2.Appearance.Options.UseFont = true;
            this.lblThursdayTS2.Appearance.Options.UseForeColor = true;
            this.lblThursdayTS2.Appearance.Options.UseTextOptions = true;
            this.lblThursdayTS2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblThursdayTS2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblThursdayTS2, "lblThursdayTS2");
            this.lblThursdayTS2.Name = "lblThursdayTS2";
            this.lblThursdayTS2.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // lblCISATSF1end
            // 
            this.lblCISATSF1end.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATSF1end.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATSF1end.Appearance.Font")));
            this.lblCISATSF1end.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATSF1end.Appearance.Options.UseBackColor = true;
            this.lblCISATSF1end.Appearance.Options.UseFont = true;
            this.lblCISATSF1end.Appearance.Options.UseForeColor = true;
            this.lblCISATSF1end.Appearance.Options.UseTextOptions = true;
            this.lblCISATSF1end.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATSF1end, "lblCISATSF1end");
            this.lblCISATSF1end.Name = "lblCISATSF1end";
            // 
            // lblCISATS1F1
            // 
            this.lblCISATS1F1.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATS1F1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATS1F1.Appearance.Font")));
            this.lblCISATS1F1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATS1F1.Appearance.Options.UseBackColor = true;
            this.lblCISATS1F1.Appearance.Options.UseFont = true;
            this.lblCISATS1F1.Appearance.Options.UseForeColor = true;
            this.lblCISATS1F1.Appearance.Options.UseTextOptions = true;
            this.lblCISATS1F1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATS1F1, "lblCISATS1F1");
            this.lblCISATS1F1.Name = "lblCISATS1F1";
            // 
            // panelControl11
            // 
            this.panelControl11.Controls.Add(this.pcWednesdayTS2);
            resources.ApplyResources(this.panelControl11, "panelControl11");
            this.panelControl11.Name = "panelControl11";
            // 
            // pcWednesdayTS2
            // 
            this.pcWednesdayTS2.Appearance.BackColor = System.Drawing.Color.White;
            this.pcWednesdayTS2.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcWednesdayTS2, "pcWednesdayTS2");
            this.pcWednesdayTS2.Controls.Add(this.lblWednesdayTS2);
            this.pcWednesdayTS2.Name = "pcWednesdayTS2";
            this.pcWednesdayTS2.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblWednesdayTS2
            // 
            this.lblWednesdayTS2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblWednesdayTS2.Appearance.Font")));
            this.lblWednesdayTS2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblWednesdayTS2.Appearance.Options.UseFont = true;
            this.lblWednesdayTS2.Appearance.Options.UseForeColor = true;
            this.lblWednesdayTS2.Appearance.Options.UseTextOptions = true;
            this.lblWednesdayTS2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblWednesdayTS2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblWednesdayTS2, "lblWednesdayTS2");
            this.lblWednesdayTS2.Name = "lblWednesdayTS2";
            this.lblWednesdayTS2.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // panelControl3
            // 
            this.panelControl3.Controls.Add(this.pcThursdayS1);
            resources.ApplyResources(this.panelControl3, "panelControl3");
            this.panelControl3.Name = "panelControl3";
            // 
            // pcThursdayS1
            // 
            this.pcThursdayS1.Appearance.BackColor = System.Drawing.Color.White;
            this.pcThursdayS1.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcThursdayS1, "pcThursdayS1");
            this.pcThursdayS1.Controls.Add(this.lblThursdayTS1);
            this.pcThursdayS1.Name = "pcThursdayS1";
            this.pcThursdayS1.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblThursdayTS1
            // 
            this.lblThursdayTS1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblThursdayTS1.Appearance.Font")));
            this.lblThursdayTS1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblThursdayTS1.Appearance.Options.UseFont = true;
            this.lblThursdayTS1.Appearance.Options.UseForeColor = true;
            this.lblThursdayTS1.Appearance.Options.UseTextOptions = true;
            this.lblThursdayTS1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblThursdayTS1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblThursdayTS1, "lblThursdayTS1");
            this.lblThursdayTS1.Name = "lblThursdayTS1";
            this.lblThursdayTS1.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // txtCISATS2F1end
            // 
            resources.ApplyResources(this.txtCISATS2F1end, "txtCISATS2F1end");
            this.txtCISATS2F1end.MenuManager = this.ribbon;
            this.txtCISATS2F1end.Name = "txtCISATS2F1end";
            this.txtCISATS2F1end.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS2F1end.Properties.Appearance.Font")));
            this.txtCISATS2F1end.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS2F1end.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS2F1end.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS2F1end.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS2F1end.Properties.AutoHeight")));
            this.txtCISATS2F1end.Properties.ReadOnly = true;
            this.txtCISATS2F1end.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // lblCISATS1F1end
            // 
            this.lblCISATS1F1end.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATS1F1end.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATS1F1end.Appearance.Font")));
            this.lblCISATS1F1end.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATS1F1end.Appearance.Options.UseBackColor = true;
            this.lblCISATS1F1end.Appearance.Options.UseFont = true;
            this.lblCISATS1F1end.Appearance.Options.UseForeColor = true;
            this.lblCISATS1F1end.Appearance.Options.UseTextOptions = true;
            this.lblCISATS1F1end.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATS1F1end, "lblCISATS1F1end");
            this.lblCISATS1F1end.Name = "lblCISATS1F1end";
            // 
            // panelControl12
            // 
            this.panelControl12.Controls.Add(this.pcFridayTS2);
            resources.ApplyResources(this.panelControl12, "panelControl12");
            this.panelControl12.Name = "panelControl12";
            // 
            // pcFridayTS2
            // 
            this.pcFridayTS2.Appearance.BackColor = System.Drawing.Color.White;
            this.pcFridayTS2.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcFridayTS2, "pcFridayTS2");
            this.pcFridayTS2.Controls.Add(this.lblFridayTS2);
            this.pcFridayTS2.Name = "pcFridayTS2";
            this.pcFridayTS2.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblFridayTS2
            // 
            this.lblFridayTS2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblFridayTS2.Appearance.Font")));
            this.lblFridayTS2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblFridayTS2.Appearance.Options.UseFont = true;
            this.lblFridayTS2.Appearance.Options.UseForeColor = true;
            this.lblFridayTS2.Appearance.Options.UseTextOptions = true;
            this.lblFridayTS2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblFridayTS2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblFridayTS2, "lblFridayTS2");
            this.lblFridayTS2.Name = "lblFridayTS2";
            this.lblFridayTS2.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // panelControl4
            // 
            this.panelControl4.Controls.Add(this.pcWednesdayTS1);
            resources.ApplyResources(this.panelControl4, "panelControl4");
            this.panelControl4.Name = "panelControl4";
            // 
            // pcWednesdayTS1
            // 
            this.pcWednesdayTS1.Appearance.BackColor = System.Drawing.Color.White;
            this.pcWednesdayTS1.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcWednesdayTS1, "pcWednesdayTS1");
            this.pcWednesdayTS1.Controls.Add(this.lblWednesdayTS1);
            this.pcWednesdayTS1.Name = "pcWednesdayTS1";
            this.pcWednesdayTS1.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblWednesdayTS1
            // 
            this.lblWednesdayTS1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblWednesdayTS1.Appearance.Font")));
            this.lblWednesdayTS1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblWednesdayTS1.Appearance.Options.UseFont = true;
            this.lblWednesdayTS1.Appearance.Options.UseForeColor = true;
            this.lblWednesdayTS1.Appearance.Options.UseTextOptions = true;
            this.lblWednesdayTS1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblWednesdayTS1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblWednesdayTS1, "lblWednesdayTS1");
            this.lblWednesdayTS1.Name = "lblWednesdayTS1";
            this.lblWednesdayTS1.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // lblCISATS2F1start
            // 
            this.lblCISATS2F1start.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATS2F1start.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATS2F1start.Appearance.Font")));
            this.lblCISATS2F1start.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATS2F1start.Appearance.Options.UseBackColor = true;
            this.lblCISATS2F1start.Appearance.Options.UseFont = true;
            this.lblCISATS2F1start.Appearance.Options.UseForeColor = true;
            this.lblCISATS2F1start.Appearance.Options.UseTextOptions = true;
            this.lblCISATS2F1start.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATS2F1start, "lblCISATS2F1start");
            this.lblCISATS2F1start.Name = "lblCISATS2F1start";
            // 
            // txtCISATS1F1end
            // 
            resources.ApplyResources(this.txtCISATS1F1end, "txtCISATS1F1end");
            this.txtCISATS1F1end.MenuManager = this.ribbon;
            this.txtCISATS1F1end.Name = "txtCISATS1F1end";
            this.txtCISATS1F1end.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS1F1end.Properties.Appearance.Font")));
            this.txtCISATS1F1end.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS1F1end.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS1F1end.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS1F1end.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS1F1end.Properties.AutoHeight")));
            this.txtCISATS1F1end.Properties.ReadOnly = true;
            this.txtCISATS1F1end.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // panelControl13
            // 
            this.panelControl13.Controls.Add(this.pcSaturdayTS2);
            resources.ApplyResources(this.panelControl13, "panelControl13");
            this.panelControl13.Name = "panelControl13";
            // 
            // pcSaturdayTS2
            // 
            this.pcSaturdayTS2.Appearance.BackColor = System.Drawing.Color.White;
            this.pcSaturdayTS2.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcSaturdayTS2, "pcSaturdayTS2");
            this.pcSaturdayTS2.Controls.Add(this.lblSaturdayTS2);
            this.pcSaturdayTS2.Name = "pcSaturdayTS2";
            this.pcSaturdayTS2.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblSaturdayTS2
            // 
            this.lblSaturdayTS2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSaturdayTS2.Appearance.Font")));
            this.lblSaturdayTS2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblSaturdayTS2.Appearance.Options.UseFont = true;
            this.lblSaturdayTS2.Appearance.Options.UseForeColor = true;
            this.lblSaturdayTS2.Appearance.Options.UseTextOptions = true;
            this.lblSaturdayTS2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblSaturdayTS2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblSaturdayTS2, "lblSaturdayTS2");
            this.lblSaturdayTS2.Name = "lblSaturdayTS2";
            this.lblSaturdayTS2.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // panelControl5
            // 
            this.panelControl5.Controls.Add(this.pcFridayTS1);
            resources.ApplyResources(this.panelControl5, "panelControl5");
            this.panelControl5.Name = "panelControl5";
            // 
            // pcFridayTS1
            // 
            this.pcFridayTS1.Appearance.BackColor = System.Drawing.Color.White;
            this.pcFridayTS1.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcFridayTS1, "pcFridayTS1");
            this.pcFridayTS1.Controls.Add(this.lblFridayTS1);
            this.pcFridayTS1.Name = "pcFridayTS1";
            this.pcFridayTS1.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblFridayTS1
            // 
            this.lblFridayTS1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblFridayTS1.Appearance.Font")));
            this.lblFridayTS1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblFridayTS1.Appearance.Options.UseFont = true;
            this.lblFridayTS1.Appearance.Options.UseForeColor = true;
            this.lblFridayTS1.Appearance.Options.UseTextOptions = true;
            this.lblFridayTS1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblFridayTS1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblFridayTS1, "lblFridayTS1");
            this.lblFridayTS1.Name = "lblFridayTS1";
            this.lblFridayTS1.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // txtCISATS2F1start
            // 
            resources.ApplyResources(this.txtCISATS2F1start, "txtCISATS2F1start");
            this.txtCISATS2F1start.MenuManager = this.ribbon;
            this.txtCISATS2F1start.Name = "txtCISATS2F1start";
            this.txtCISATS2F1start.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS2F1start.Properties.Appearance.Font")));
            this.txtCISATS2F1start.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS2F1start.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS2F1start.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS2F1start.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS2F1start.Properties.AutoHeight")));
            this.txtCISATS2F1start.Properties.ReadOnly = true;
            this.txtCISATS2F1start.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // lblCISATS1F1start
            // 
            this.lblCISATS1F1start.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATS1F1start.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATS1F1start.Appearance.Font")));
            this.lblCISATS1F1start.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATS1F1start.Appearance.Options.UseBackColor = true;
            this.lblCISATS1F1start.Appearance.Options.UseFont = true;
            this.lblCISATS1F1start.Appearance.Options.UseForeColor = true;
            this.lblCISATS1F1start.Appearance.Options.UseTextOptions = true;
            this.lblCISATS1F1start.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATS1F1start, "lblCISATS1F1start");
            this.lblCISATS1F1start.Name = "lblCISATS1F1start";
            // 
            // panelControl14
            // 
            this.panelControl14.Controls.Add(this.pcSundayTS2);
            resources.ApplyResources(this.panelControl14, "panelControl14");
            this.panelControl14.Name = "panelControl14";
            // 
            // pcSundayTS2
            // 
            this.pcSundayTS2.Appearance.BackColor = System.Drawing.Color.White;
            this.pcSundayTS2.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcSundayTS2, "pcSundayTS2");
            this.pcSundayTS2.Controls.Add(this.lblSundayTS2);
            this.pcSundayTS2.Name = "pcSundayTS2";
            this.pcSundayTS2.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblSundayTS2
            // 
            this.lblSundayTS2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSundayTS2.Appearance.Font")));
            this.lblSundayTS2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblSundayTS2.Appearance.Options.UseFont = true;
            this.lblSundayTS2.Appearance.Options.UseForeColor = true;
            this.lblSundayTS2.Appearance.Options.UseTextOptions = true;
            this.lblSundayTS2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblSundayTS2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblSundayTS2, "lblSundayTS2");
            this.lblSundayTS2.Name = "lblSundayTS2";
            this.lblSundayTS2.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // panelControl6
            // 
            this.panelControl6.Controls.Add(this.pcSaturdayTS1);
            resources.ApplyResources(this.panelControl6, "panelControl6");
            this.panelControl6.Name = "panelControl6";
            // 
            // pcSaturdayTS1
            // 
            this.pcSaturdayTS1.Appearance.BackColor = System.Drawing.Color.White;
            this.pcSaturdayTS1.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcSaturdayTS1, "pcSaturdayTS1");
            this.pcSaturdayTS1.Controls.Add(this.lblSaturdayTS1);
            this.pcSaturdayTS1.Name = "pcSaturdayTS1";
            this.pcSaturdayTS1.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblSaturdayTS1
            // 
            this.lblSaturdayTS1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSaturdayTS1.Appearance.Font")));
            this.lblSaturdayTS1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblSaturdayTS1.Appearance.Options.UseFont = true;
            this.lblSaturdayTS1.Appearance.Options.UseForeColor = true;
            this.lblSaturdayTS1.Appearance.Options.UseTextOptions = true;
            this.lblSaturdayTS1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblSaturdayTS1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblSaturdayTS1, "lblSaturdayTS1");
            this.lblSaturdayTS1.Name = "lblSaturdayTS1";
            this.lblSaturdayTS1.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // lblCISATS2F2
            // 
            this.lblCISATS2F2.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATS2F2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATS2F2.Appearance.Font")));
            this.lblCISATS2F2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATS2F2.Appearance.Options.UseBackColor = true;
            this.lblCISATS2F2.Appearance.Options.UseFont = true;
            this.lblCISATS2F2.Appearance.Options.UseForeColor = true;
            this.lblCISATS2F2.Appearance.Options.UseTextOptions = true;
            this.lblCISATS2F2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATS2F2, "lblCISATS2F2");
            this.lblCISATS2F2.Name = "lblCISATS2F2";
            // 
            // txtCISATS1F1start
            // 
            resources.ApplyResources(this.txtCISATS1F1start, "txtCISATS1F1start");
            this.txtCISATS1F1start.MenuManager = this.ribbon;
            this.txtCISATS1F1start.Name = "txtCISATS1F1start";
            this.txtCISATS1F1start.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCISATS1F1start.Properties.Appearance.Font")));
            this.txtCISATS1F1start.Properties.Appearance.Options.UseFont = true;
            this.txtCISATS1F1start.Properties.Appearance.Options.UseTextOptions = true;
            this.txtCISATS1F1start.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtCISATS1F1start.Properties.AutoHeight = ((bool)(resources.GetObject("txtCISATS1F1start.Properties.AutoHeight")));
            this.txtCISATS1F1start.Properties.ReadOnly = true;
            this.txtCISATS1F1start.Click += new System.EventHandler(this.txtCISATSTime_Click);
            // 
            // panelControl7
            // 
            this.panelControl7.Controls.Add(this.pcSundayTS1);
            resources.ApplyResources(this.panelControl7, "panelControl7");
            this.panelControl7.Name = "panelControl7";
            // 
            // pcSundayTS1
            // 
            this.pcSundayTS1.Appearance.BackColor = System.Drawing.Color.White;
            this.pcSundayTS1.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.pcSundayTS1, "pcSundayTS1");
            this.pcSundayTS1.Controls.Add(this.lblSundayTS1);
            this.pcSundayTS1.Name = "pcSundayTS1";
            this.pcSundayTS1.Click += new System.EventHandler(this.pcDays_Click);
            // 
            // lblSundayTS1
            // 
            this.lblSundayTS1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSundayTS1.Appearance.Font")));
            this.lblSundayTS1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblSundayTS1.Appearance.Options.UseFont = true;
            this.lblSundayTS1.Appearance.Options.UseForeColor = true;
            this.lblSundayTS1.Appearance.Options.UseTextOptions = true;
            this.lblSundayTS1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblSundayTS1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblSundayTS1, "lblSundayTS1");
            this.lblSundayTS1.Name = "lblSundayTS1";
            this.lblSundayTS1.Click += new System.EventHandler(this.lblDays_Click);
            // 
            // lblCISATS1F2
            // 
            this.lblCISATS1F2.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.lblCISATS1F2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISATS1F2.Appearance.Font")));
            this.lblCISATS1F2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISATS1F2.Appearance.Options.UseBackColor = true;
            this.lblCISATS1F2.Appearance.Options.UseFont = true;
            this.lblCISATS1F2.Appearance.Options.UseForeColor = true;
            this.lblCISATS1F2.Appearance.Options.UseTextOptions = true;
            this.lblCISATS1F2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.lblCISATS1F2, "lblCISATS1F2");
            this.lblCISATS1F2.Name = "lblCISATS1F2";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // gridView1
            // 
            this.gridView1.Name = "gridView1";
            // 
            // TimeSlotSetCISA
            // 
            this.AcceptButton = this.btnConfirmation;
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
            this.MinimizeBox = false;
            this.Name = "TimeSlotSetCISA";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.TimeSlot_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            this.clientPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS4F2end.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS3F2end.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl22)).EndInit();
            this.panelControl22.ResumeLayout(false);
            this.pcMondayTS4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS4F2start.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS2F2end.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl23)).EndInit();
            this.panelControl23.ResumeLayout(false);
            this.pcTuesdayTS4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl24)).EndInit();
            this.panelControl24.ResumeLayout(false);
            this.pcWednesdayTS4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).EndInit();
            this.pnButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl15)).EndInit();
            this.panelControl15.ResumeLayout(false);
            this.pcMondayTS3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl25)).EndInit();
            this.panelControl25.ResumeLayout(false);
            this.pcThursdayTS4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS4F1end.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS3F2start.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl26)).EndInit();
            this.panelControl26.ResumeLayout(false);
            this.pcFridayTS4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS1F2end.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl16)).EndInit();
            this.panelControl16.ResumeLayout(false);
            this.pcTuesdayTS3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl27)).EndInit();
            this.panelControl27.ResumeLayout(false);
            this.pcSaturdayTS4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS4F1start.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl28)).EndInit();
            this.panelControl28.ResumeLayout(false);
            this.pcSundayTS4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl17)).EndInit();
            this.panelControl17.ResumeLayout(false);
            this.pcWednesdayTS3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl8)).EndInit();
            this.panelControl8.ResumeLayout(false);
            this.pcMondayTS2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl18)).EndInit();
            this.panelControl18.ResumeLayout(false);
            this.pcThursdayTS3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS3F1end.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS2F2start.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl19)).EndInit();
            this.panelControl19.ResumeLayout(false);
            this.pcFridayTS3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.pcMondayTS1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl9)).EndInit();
            this.panelControl9.ResumeLayout(false);
            this.pcTuesdayTS2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl20)).EndInit();
            this.panelControl20.ResumeLayout(false);
            this.pcSaturdayTS3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS1F2start.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS3F1start.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl21)).EndInit();
            this.panelControl21.ResumeLayout(false);
            this.pcSundayTS3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.pcTuesdayTS1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl10)).EndInit();
            this.panelControl10.ResumeLayout(false);
            this.pcThursdayTS2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl11)).EndInit();
            this.panelControl11.ResumeLayout(false);
            this.pcWednesdayTS2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            this.pcThursdayS1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS2F1end.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl12)).EndInit();
            this.panelControl12.ResumeLayout(false);
            this.pcFridayTS2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).EndInit();
            this.panelControl4.ResumeLayout(false);
            this.pcWednesdayTS1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS1F1end.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl13)).EndInit();
            this.panelControl13.ResumeLayout(false);
            this.pcSaturdayTS2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl5)).EndInit();
            this.panelControl5.ResumeLayout(false);
            this.pcFridayTS1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS2F1start.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl14)).EndInit();
            this.panelControl14.ResumeLayout(false);
            this.pcSundayTS2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl6)).EndInit();
            this.panelControl6.ResumeLayout(false);
            this.pcSaturdayTS1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtCISATS1F1start.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl7)).EndInit();
            this.panelControl7.ResumeLayout(false);
            this.pcSundayTS1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
