namespace Melveto.WCS.Package
{
    partial class MaintenancePeriodDefinition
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

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare.
        /// Il contenuto del metodo deve corrispondere al codice della finestra di modifica del codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MaintenancePeriodDefinition));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnAddMaintenancePeriod = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.lblTime = new DevExpress.XtraEditors.LabelControl();
            this.labelControl26 = new DevExpress.XtraEditors.LabelControl();
            this.dteStart = new DevExpress.XtraEditors.DateEdit();
            this.labelControl27 = new DevExpress.XtraEditors.LabelControl();
            this.lblArrival = new DevExpress.XtraEditors.LabelControl();
            this.speEndMinutes = new DevExpress.XtraEditors.SpinEdit();
            this.lblDeparture = new DevExpress.XtraEditors.LabelControl();
            this.speEndHour = new DevExpress.XtraEditors.SpinEdit();
            this.dteEnd = new DevExpress.XtraEditors.DateEdit();
            this.labelControl24 = new DevExpress.XtraEditors.LabelControl();
            this.speStartHour = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl25 = new DevExpress.XtraEditors.LabelControl();
            this.speStartMinutes = new DevExpress.XtraEditors.SpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dteStart.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteStart.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.speEndMinutes.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.speEndHour.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteEnd.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.speStartHour.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.speStartMinutes.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            resources.ApplyResources(this.ribbon, "ribbon");
            // 
            // 
            // 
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
            this.clientPanel.Controls.Add(this.labelControl2);
            this.clientPanel.Controls.Add(this.panelControl1);
            this.clientPanel.Controls.Add(this.labelControl1);
            this.clientPanel.Controls.Add(this.lblTime);
            this.clientPanel.Controls.Add(this.labelControl26);
            this.clientPanel.Controls.Add(this.dteStart);
            this.clientPanel.Controls.Add(this.labelControl27);
            this.clientPanel.Controls.Add(this.lblArrival);
            this.clientPanel.Controls.Add(this.speEndMinutes);
            this.clientPanel.Controls.Add(this.lblDeparture);
            this.clientPanel.Controls.Add(this.speEndHour);
            this.clientPanel.Controls.Add(this.dteEnd);
            this.clientPanel.Controls.Add(this.labelControl24);
            this.clientPanel.Controls.Add(this.speStartHour);
            this.clientPanel.Controls.Add(this.labelControl25);
            this.clientPanel.Controls.Add(this.speStartMinutes);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl2.Appearance.Font")));
            this.labelControl2.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl2.Appearance.ForeColor")));
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnAddMaintenancePeriod);
            this.panelControl1.Controls.Add(this.simpleButton1);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // btnAddMaintenancePeriod
            // 
            this.btnAddMaintenancePeriod.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnAddMaintenancePeriod.Appearance.Font")));
            this.btnAddMaintenancePeriod.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnAddMaintenancePeriod.Appearance.ForeColor")));
            this.btnAddMaintenancePeriod.Appearance.Options.UseFont = true;
            this.btnAddMaintenancePeriod.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnAddMaintenancePeriod, "btnAddMaintenancePeriod");
            this.btnAddMaintenancePeriod.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnAddMaintenancePeriod.ImageOptions.Image")));
            this.btnAddMaintenancePeriod.Name = "btnAddMaintenancePeriod";
            this.btnAddMaintenancePeriod.Click += new System.EventHandler(this.btnAddMaintenancePeriod_Click);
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
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl1.Appearance.Font")));
            this.labelControl1.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl1.Appearance.ForeColor")));
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // lblTime
            // 
            this.lblTime.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblTime.Appearance.Font")));
            this.lblTime.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblTime.Appearance.ForeColor")));
            this.lblTime.Appearance.Options.UseFont = true;
            this.lblTime.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblTime, "lblTime");
            this.lblTime.Name = "lblTime";
            // 
            // labelControl26
            // 
            this.labelControl26.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl26.Appearance.Font")));
            this.labelControl26.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl26.Appearance.ForeColor")));
            this.labelControl26.Appearance.Options.UseFont = true;
            this.labelControl26.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl26, "labelControl26");
            this.labelControl26.Name = "labelControl26";
            // 
            // dteStart
            // 
            resources.ApplyResources(this.dteStart, "dteStart");
            this.dteStart.Name = "dteStart";
            this.dteStart.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.dteStart.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("dteStart.Properties.Appearance.Font")));
            this.dteStart.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteStart.Properties.Appearance.ForeColor")));
            this.dteStart.Properties.Appearance.Options.UseFont = true;
            this.dteStart.Properties.Appearance.Options.UseForeColor = true;
            this.dteStart.Properties.AppearanceCalendar.Header.Font = ((System.Drawing.Font)(resources.GetObject("dteStart.Properties.AppearanceCalendar.Header.Font")));
            this.dteStart.Properties.AppearanceCalendar.Header.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteStart.Properties.AppearanceCalendar.Header.ForeColor")));
            this.dteStart.Properties.AppearanceCalendar.Header.Options.UseFont = true;
            this.dteStart.Properties.AppearanceCalendar.Header.Options.UseForeColor = true;
            this.dteStart.Properties.AppearanceCalendar.WeekNumber.Font = ((System.Drawing.Font)(resources.GetObject("dteStart.Properties.AppearanceCalendar.WeekNumber.Font")));
            this.dteStart.Properties.AppearanceCalendar.WeekNumber.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteStart.Properties.AppearanceCalendar.WeekNumber.ForeColor")));
            this.dteStart.Properties.AppearanceCalendar.WeekNumber.Options.UseFont = true;
            this.dteStart.Properties.AppearanceCalendar.WeekNumber.Options.UseForeColor = true;
            this.dteStart.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("dteStart.Properties.AppearanceDropDown.Font")));
            this.dteStart.Properties.AppearanceDropDown.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteStart.Properties.AppearanceDropDown.ForeColor")));
            this.dteStart.Properties.AppearanceDropDown.Options.UseFont = true;
            this.dteStart.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.dteStart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("dteStart.Properties.Buttons"))))});
            this.dteStart.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.dteStart.Properties.ShowToday = false;
            this.dteStart.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // labelControl27
            // 
            this.labelControl27.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl27.Appearance.Font")));
            this.labelControl27.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl27.Appearance.ForeColor")));
            this.labelControl27.Appearance.Options.UseFont = true;
            this.labelControl27.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl27, "labelControl27");
            this.labelControl27.Name = "labelControl27";
            // 
            // lblArrival
            // 
            this.lblArrival.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblArrival.Appearance.Font")));
            this.lblArrival.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblArrival.Appearance.ForeColor")));
            this.lblArrival.Appearance.Options.UseFont = true;
            this.lblArrival.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblArrival, "lblArrival");
            this.lblArrival.Name = "lblArrival";
            // 
            // speEndMinutes
            // 
            resources.ApplyResources(this.speEndMinutes, "speEndMinutes");
            this.speEndMinutes.MenuManager = this.ribbon;
            this.speEndMinutes.Name = "speEndMinutes";
            this.speEndMinutes.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("speEndMinutes.Properties.Appearance.Font")));
            this.speEndMinutes.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("speEndMinutes.Properties.Appearance.ForeColor")));
            this.speEndMinutes.Properties.Appearance.Options.UseFont = true;
            this.speEndMinutes.Properties.Appearance.Options.UseForeColor = true;
            this.speEndMinutes.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.speEndMinutes.Properties.Increment = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.speEndMinutes.Properties.Mask.EditMask = resources.GetString("speEndMinutes.Properties.Mask.EditMask");
            this.speEndMinutes.Properties.MaxValue = new decimal(new int[] {
            45,
            0,
            0,
            0});
            this.speEndMinutes.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // lblDeparture
            // 
            this.lblDeparture.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDeparture.Appearance.Font")));
            this.lblDeparture.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblDeparture.Appearance.ForeColor")));
            this.lblDeparture.Appearance.Options.UseFont = true;
            this.lblDeparture.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblDeparture, "lblDeparture");
            this.lblDeparture.Name = "lblDeparture";
            // 
            // speEndHour
            // 
            resources.ApplyResources(this.speEndHour, "speEndHour");
            this.speEndHour.MenuManager = this.ribbon;
            this.speEndHour.Name = "speEndHour";
            this.speEndHour.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("speEndHour.Properties.Appearance.Font")));
            this.speEndHour.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("speEndHour.Properties.Appearance.ForeColor")));
            this.speEndHour.Properties.Appearance.Options.UseFont = true;
            this.speEndHour.Properties.Appearance.Options.UseForeColor = true;
            this.speEndHour.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.speEndHour.Properties.Mask.EditMask = resources.GetString("speEndHour.Properties.Mask.EditMask");
            this.speEndHour.Properties.MaxValue = new decimal(new int[] {
            23,
            0,
            0,
            0});
            this.speEndHour.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // dteEnd
            // 
            resources.ApplyResources(this.dteEnd, "dteEnd");
            this.dteEnd.Name = "dteEnd";
            this.dteEnd.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.dteEnd.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("dteEnd.Properties.Appearance.Font")));
            this.dteEnd.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteEnd.Properties.Appearance.ForeColor")));
            this.dteEnd.Properties.Appearance.Options.UseFont = true;
            this.dteEnd.Properties.Appearance.Options.UseForeColor = true;
            this.dteEnd.Properties.AppearanceCalendar.Header.Font = ((System.Drawing.Font)(resources.GetObject("dteEnd.Properties.AppearanceCalendar.Header.Font")));
            this.dteEnd.Properties.AppearanceCalendar.Header.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteEnd.Properties.AppearanceCalendar.Header.ForeColor")));
            this.dteEnd.Properties.AppearanceCalendar.Header.Options.UseFont = true;
            this.dteEnd.Properties.AppearanceCalendar.Header.Options.UseForeColor = true;
            this.dteEnd.Properties.AppearanceCalendar.WeekNumber.Font = ((System.Drawing.Font)(resources.GetObject("dteEnd.Properties.AppearanceCalendar.WeekNumber.Font")));
            this.dteEnd.Properties.AppearanceCalendar.WeekNumber.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteEnd.Properties.AppearanceCalendar.WeekNumber.ForeColor")));
            this.dteEnd.Properties.AppearanceCalendar.WeekNumber.Options.UseFont = true;
            this.dteEnd.Properties.AppearanceCalendar.WeekNumber.Options.UseForeColor = true;
            this.dteEnd.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("dteEnd.Properties.AppearanceDropDown.Font")));
            this.dteEnd.Properties.AppearanceDropDown.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteEnd.Properties.AppearanceDropDown.ForeColor")));
            this.dteEnd.Properties.AppearanceDropDown.Options.UseFont = true;
            this.dteEnd.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.dteEnd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("dteEnd.Properties.Buttons"))))});
            this.dteEnd.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.dteEnd.Properties.ShowToday = false;
            this.dteEnd.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // labelControl24
            // 
            this.labelControl24.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl24.Appearance.Font")));
            this.labelControl24.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl24.Appearance.ForeColor")));
            this.labelControl24.Appearance.Options.UseFont = true;
            this.labelControl24.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl24, "labelControl24");
            this.labelControl24.Name = "labelControl24";
            // 
            // speStartHour
            // 
            resources.ApplyResources(this.speStartHour, "speStartHour");
            this.speStartHour.MenuManager = this.ribbon;
            this.speStartHour.Name = "speStartHour";
            this.speStartHour.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("speStartHour.Properties.Appearance.Font")));
            this.speStartHour.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("speStartHour.Properties.Appearance.ForeColor")));
            this.speStartHour.Properties.Appearance.Options.UseFont = true;
            this.speStartHour.Properties.Appearance.Options.UseForeColor = true;
            this.speStartHour.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.speStartHour.Properties.Mask.EditMask = resources.GetString("speStartHour.Properties.Mask.EditMask");
            this.speStartHour.Properties.MaxValue = new decimal(new int[] {
            23,
            0,
            0,
            0});
            this.speStartHour.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // labelControl25
            // 
            this.labelControl25.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl25.Appearance.Font")));
            this.labelControl25.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl25.Appearance.ForeColor")));
            this.labelControl25.Appearance.Options.UseFont = true;
            this.labelControl25.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl25, "labelControl25");
            this.labelControl25.Name = "labelControl25";
            // 
            // speStartMinutes
            // 
            resources.ApplyResources(this.speStartMinutes, "speStartMinutes");
            this.speStartMinutes.MenuManager = this.ribbon;
            this.speStartMinutes.Name = "speStartMinutes";
            this.speStartMinutes.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("speStartMinutes.Properties.Appearance.Font")));
            this.speStartMinutes.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("speStartMinutes.Properties.Appearance.ForeColor")));
            this.speStartMinutes.Properties.Appearance.Options.UseFont = true;
            this.speStartMinutes.Properties.Appearance.Options.UseForeColor = true;
            this.speStartMinutes.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.speStartMinutes.Properties.Increment = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.speStartMinutes.Properties.Mask.EditMask = resources.GetString("speStartMinutes.Properties.Mask.EditMask");
            this.speStartMinutes.Properties.MaxValue = new decimal(new int[] {
            45,
            0,
            0,
            0});
            this.speStartMinutes.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // MaintenancePeriodDefinition
            // 
            this.AcceptButton = this.btnAddMaintenancePeriod;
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
            this.Name = "MaintenancePeriodDefinition";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.MaintenancePeriodDefinition_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            this.clientPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dteStart.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteStart.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speEndMinutes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speEndHour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteEnd.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speStartHour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speStartMinutes.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton btnAddMaintenancePeriod;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl lblTime;
        private DevExpress.XtraEditors.LabelControl labelControl26;
        private DevExpress.XtraEditors.DateEdit dteStart;
        private DevExpress.XtraEditors.LabelControl labelControl27;
        private DevExpress.XtraEditors.LabelControl lblArrival;
        private DevExpress.XtraEditors.SpinEdit speEndMinutes;
        private DevExpress.XtraEditors.LabelControl lblDeparture;
        private DevExpress.XtraEditors.SpinEdit speEndHour;
        private DevExpress.XtraEditors.DateEdit dteEnd;
        private DevExpress.XtraEditors.LabelControl labelControl24;
        private DevExpress.XtraEditors.SpinEdit speStartHour;
        private DevExpress.XtraEditors.LabelControl labelControl25;
        private DevExpress.XtraEditors.SpinEdit speStartMinutes;
    }
}
