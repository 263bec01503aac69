namespace Melveto.WCS.Package
{
    public partial class GenericConfiguration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericConfiguration));

            this.cboCelsiusFahrenheit.Name = "cboCelsiusFahrenheit";
            this.cboCelsiusFahrenheit.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cboCelsiusFahrenheit.Properties.Appearance.Font")));
            this.cboCelsiusFahrenheit.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboCelsiusFahrenheit.Properties.Appearance.Options.UseFont = true;
            this.cboCelsiusFahrenheit.Properties.Appearance.Options.UseForeColor = true;
            this.cboCelsiusFahrenheit.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("cboCelsiusFahrenheit.Properties.AppearanceDisabled.Font")));
            this.cboCelsiusFahrenheit.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboCelsiusFahrenheit.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboCelsiusFahrenheit.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboCelsiusFahrenheit.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("cboCelsiusFahrenheit.Properties.AppearanceDropDown.Font")));
            this.cboCelsiusFahrenheit.Properties.AppearanceDropDown.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboCelsiusFahrenheit.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboCelsiusFahrenheit.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboCelsiusFahrenheit.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("cboCelsiusFahrenheit.Properties.AppearanceFocused.Font")));
            this.cboCelsiusFahrenheit.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboCelsiusFahrenheit.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboCelsiusFahrenheit.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboCelsiusFahrenheit.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("cboCelsiusFahrenheit.Properties.AppearanceReadOnly.Font")));
            this.cboCelsiusFahrenheit.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboCelsiusFahrenheit.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboCelsiusFahrenheit.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboCelsiusFahrenheit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboCelsiusFahrenheit.Properties.Buttons"))))});
            this.cboCelsiusFahrenheit.Properties.Items.AddRange(new object[] {
            resources.GetString("cboCelsiusFahrenheit.Properties.Items"),
            resources.GetString("cboCelsiusFahrenheit.Properties.Items1")});
            this.cboCelsiusFahrenheit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cboCelsiusFahrenheit.SelectedIndexChanged += new System.EventHandler(this.cboCelsiusFahrenheit_SelectedIndexChanged);
            // 
            // labelControl31
            // 
            this.labelControl31.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl31.Appearance.Font")));
            this.labelControl31.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl31.Appearance.Options.UseFont = true;
            this.labelControl31.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl31, "labelControl31");
            this.labelControl31.Name = "labelControl31";
            // 
            // ckBusMonitor
            // 
            resources.ApplyResources(this.ckBusMonitor, "ckBusMonitor");
            this.ckBusMonitor.MenuManager = this.ribbon;
            this.ckBusMonitor.Name = "ckBusMonitor";
            this.ckBusMonitor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("ckBusMonitor.Properties.Appearance.Font")));
            this.ckBusMonitor.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.ckBusMonitor.Properties.Appearance.Options.UseFont = true;
            this.ckBusMonitor.Properties.Appearance.Options.UseForeColor = true;
            this.ckBusMonitor.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("ckBusMonitor.Properties.AppearanceDisabled.Font")));
            this.ckBusMonitor.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.ckBusMonitor.Properties.AppearanceDisabled.Options.UseFont = true;
            this.ckBusMonitor.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.ckBusMonitor.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("ckBusMonitor.Properties.AppearanceFocused.Font")));
            this.ckBusMonitor.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.ckBusMonitor.Properties.AppearanceFocused.Options.UseFont = true;
            this.ckBusMonitor.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.ckBusMonitor.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("ckBusMonitor.Properties.AppearanceReadOnly.Font")));
            this.ckBusMonitor.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.ckBusMonitor.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.ckBusMonitor.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.ckBusMonitor.Properties.Caption = resources.GetString("ckBusMonitor.Properties.Caption");
            this.ckBusMonitor.CheckedChanged += new System.EventHandler(this.ckBusMonitor_CheckedChanged);
            // 
            // labelControl26
            // 
            this.labelControl26.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl26.Appearance.Font")));
            this.labelControl26.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl26.Appearance.Options.UseFont = true;
            this.labelControl26.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl26, "labelControl26");
            this.labelControl26.Name = "labelControl26";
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
            // speDepartureMinutes
            // 
            resources.ApplyResources(this.speDepartureMinutes, "speDepartureMinutes");
            this.speDepartureMinutes.MenuManager = this.ribbon;
            this.speDepartureMinutes.Name = "speDepartureMinutes";
            this.speDepartureMinutes.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("speDepartureMinutes.Properties.Appearance.Font")));
            this.speDepartureMinutes.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.speDepartureMinutes.Properties.Appearance.Options.UseFont = true;
            this.speDepartureMinutes.Properties.Appearance.Options.UseForeColor = true;
            this.speDepartureMinutes.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.speDepartureMinutes.Properties.Increment = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.speDepartureMinutes.Properties.Mask.EditMask = resources.GetString("speDepartureMinutes.Properties.Mask.EditMask");
            this.speDepartureMinutes.Properties.MaxValue = new decimal(new int[] {
            45,
            0,
            0,
            0});
            this.speDepartureMinutes.ValueChanged += new System.EventHandler(this.speDepartureMinutes_ValueChanged);
            // 
            // speDepartureHour
            // 
            resources.ApplyResources(this.speDepartureHour, "speDepartureHour");
            this.speDepartureHour.MenuManager = this.ribbon;
            this.speDepartureHour.Name = "speDepartureHour";
            this.speDepartureHour.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("speDepartureHour.Properties.Appearance.Font")));
            this.speDepartureHour.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.speDepartureHour.Properties.Appearance.Options.UseFont = true;
            this.speDepartureHour.Properties.Appearance.Options.UseForeColor = true;
            this.speDepartureHour.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.speDepartureHour.Properties.Mask.EditMask = resources.GetString("speDepartureHour.Properties.Mask.EditMask");
            this.speDepartureHour.Properties.MaxValue = new decimal(new int[] {
            23,
            0,
            0,
            0});
            this.speDepartureHour.ValueChanged += new System.EventHandler(this.speDepartureHour_ValueChanged);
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
            // labelControl24
            // 
            this.labelControl24.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl24.Appearance.Font")));
            this.labelControl24.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl24.Appearance.Options.UseFont = true;
            this.labelControl24.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl24, "labelControl24");
            this.labelControl24.Name = "labelControl24";
            // 
            // labelControl25
            // 
            this.labelControl25.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl25.Appearance.Font")));
            this.labelControl25.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl25.Appearance.Options.UseFont = true;
            this.labelControl25.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl25, "labelControl25");
            this.labelControl25.Name = "labelControl25";
            // 
            // speArrivalMinutes
            // 
            resources.ApplyResources(this.speArrivalMinutes, "speArrivalMinutes");
            this.speArrivalMinutes.MenuManager = this.ribbon;
            this.speArrivalMinutes.Name = "speArrivalMinutes";
            this.speArrivalMinutes.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("speArrivalMinutes.Properties.Appearance.Font")));
            this.speArrivalMinutes.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.speArrivalMinutes.Properties.Appearance.Options.UseFont = true;
            this.speArrivalMinutes.Properties.Appearance.Options.UseForeColor = true;
            this.speArrivalMinutes.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.speArrivalMinutes.Properties.Increment = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.speArrivalMinutes.Properties.Mask.EditMask = resources.GetString("speArrivalMinutes.Properties.Mask.EditMask");
            this.speArrivalMinutes.Properties.MaxValue = new decimal(new int[] {
            45,
            0,
            0,
            0});
            this.speArrivalMinutes.ValueChanged += new System.EventHandler(this.speArrivalMinutes_ValueChanged);
            // 
            // speArrivalHour
            // 
            resources.ApplyResources(this.speArrivalHour, "speArrivalHour");
            this.speArrivalHour.MenuManager = this.ribbon;
            this.speArrivalHour.Name = "speArrivalHour";
            this.speArrivalHour.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("speArrivalHour.Properties.Appearance.Font")));
            this.speArrivalHour.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.speArrivalHour.Properties.Appearance.Options.UseFont = true;
            this.speArrivalHour.Properties.Appearance.Options.UseForeColor = true;
            this.speArrivalHour.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.speArrivalHour.Properties.Mask.EditMask = resources.GetString("speArrivalHour.Properties.Mask.EditMask");
            this.speArrivalHour.Properties.MaxValue = new decimal(new int[] {
            23,
            0,
            0,
            0});
            this.speArrivalHour.ValueChanged += new System.EventHandler(this.speArrivalHour_ValueChanged);
            // 
            // labelControl23
            // 
            this.labelControl23.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl23.Appearance.Font")));
            this.labelControl23.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl23.Appearance.Options.UseFont = true;
            this.labelControl23.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl23, "labelControl23");
            this.labelControl23.Name = "labelControl23";
            // 
            // btnDeleteBackGroundCustomerDetail
            // 
            this.btnDeleteBackGroundCustomerDetail.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteBackGroundCustomerDetail.Appearance.Font")));
            this.btnDeleteBackGroundCustomerDetail.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDeleteBackGroundCustomerDetail.Appearance.Options.UseFont = true;
            this.btnDeleteBackGroundCustomerDetail.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDeleteBackGroundCustomerDetail, "btnDeleteBackGroundCustomerDetail");
            this.btnDeleteBackGroundCustomerDetail.Name = "btnDeleteBackGroundCustomerDetail";
            this.btnDeleteBackGroundCustomerDetail.Click += new System.EventHandler(this.btnDeleteBackGroundCustomerDetail_Click);
            // 
            // btnLoadChangeBackGroundCustomerDetail
            // 
            this.btnLoadChangeBackGroundCustomerDetail.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnLoadChangeBackGroundCustomerDetail.Appearance.Font")));
            this.btnLoadChangeBackGroundCustomerDetail.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnLoadChangeBackGroundCustomerDetail.Appearance.Options.UseFont = true;
            this.btnLoadChangeBackGroundCustomerDetail.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnLoadChangeBackGroundCustomerDetail, "btnLoadChangeBackGroundCustomerDetail");
            this.btnLoadChangeBackGroundCustomerDetail.Name = "btnLoadChangeBackGroundCustomerDetail";
            this.btnLoadChangeBackGroundCustomerDetail.Click += new System.EventHandler(this.btnLoadChangeBackGroundCustomerDetail_Click);
            // 
            // pctBackGroundCustomerDetail
            // 
            this.pctBackGroundCustomerDetail.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.pctBackGroundCustomerDetail, "pctBackGroundCustomerDetail");
            this.pctBackGroundCustomerDetail.MenuManager = this.ribbon;
            this.pctBackGroundCustomerDetail.Name = "pctBackGroundCustomerDetail";
            this.pctBackGroundCustomerDetail.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("pctBackGroundCustomerDetail.Properties.Appearance.Font")));
            this.pctBackGroundCustomerDetail.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.pctBackGroundCustomerDetail.Properties.Appearance.Options.UseFont = true;
            this.pctBackGroundCustomerDetail.Properties.Appearance.Options.UseForeColor = true;
            this.pctBackGroundCustomerDetail.Properties.NullText = resources.GetString("pctBackGroundCustomerDetail.Properties.NullText");
            this.pctBackGroundCustomerDetail.Properties.ShowMenu = false;
            this.pctBackGroundCustomerDetail.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
            this.pctBackGroundCustomerDetail.ShowToolTips = false;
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
            // tabLog
            // 
            this.tabLog.Appearance.Header.Font = ((System.Drawing.Font)(resources.GetObject("tabLog.Appearance.Header.Font")));
            this.tabLog.Appearance.Header.Options.UseFont = true;
            this.tabLog.Controls.Add(this.btnDeleteAllTelegrams);
            this.tabLog.Controls.Add(this.txtDeleteLogAllTelegramsDays);
            this.tabLog.Controls.Add(this.lblLogAllTelegramsDays);
            this.tabLog.Controls.Add(this.lblLogAllTelegrams);
            this.tabLog.Controls.Add(this.chkEnableLogAllTelegrams);
            this.tabLog.Controls.Add(this.btnDeleteAccesses);
            this.tabLog.Controls.Add(this.btnDeleteEvents);
            this.tabLog.Controls.Add(this.btnDeleteCommands);
            this.tabLog.Controls.Add(this.btnExportAllTelegram);
            this.tabLog.Controls.Add(this.txtDeleteAccessHistoryLogDays);
            this.tabLog.Controls.Add(this.txtDeleteEventsLogDays);
            this.tabLog.Controls.Add(this.txtDeleteLoginDays);
            this.tabLog.Controls.Add(this.txtDeleteDeviceCommandsLogDays);
            this.tabLog.Controls.Add(this.txtDeleteFileLogDays);
            this.tabLog.Controls.Add(this.labelControl9);
            this.tabLog.Controls.Add(this.labelControl10);
            this.tabLog.Controls.Add(this.btnChangePathnameLogFiles);
            this.tabLog.Controls.Add(this.labelControl8);
            this.tabLog.Controls.Add(this.labelControl7);
            this.tabLog.Controls.Add(this.labelControl6);
            this.tabLog.Controls.Add(this.labelControl5);
            this.tabLog.Controls.Add(this.labelControl4);
            this.tabLog.Controls.Add(this.labelControl3);
            this.tabLog.Controls.Add(this.labelControl2);
            this.tabLog.Controls.Add(this.lblPathnameLogFiles);
            this.tabLog.Controls.Add(this.labelControl1);
            this.tabLog.Controls.Add(this.label1);
            resources.ApplyResources(this.tabLog, "tabLog");
            this.tabLog.Name = "tabLog";
            // 
            // btnDeleteAllTelegrams
            // 
            this.btnDeleteAllTelegrams.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteAllTelegrams.Appearance.Font")));
            this.btnDeleteAllTelegrams.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDeleteAllTelegrams.Appearance.Options.UseFont = true;
            this.btnDeleteAllTelegrams.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDeleteAllTelegrams, "btnDeleteAllTelegrams");
            this.btnDeleteAllTelegrams.Name = "btnDeleteAllTelegrams";
            this.btnDeleteAllTelegrams.Click += new System.EventHandler(this.btnDeleteAllTelegrams_Click);
            // 
            // txtDeleteLogAllTelegramsDays
            // 
            resources.ApplyResources(this.txtDeleteLogAllTelegramsDays, "txtDeleteLogAllTelegramsDays");
            this.txtDeleteLogAllTelegramsDays.MenuManager = this.ribbon;
            this.txtDeleteLogAllTelegramsDays.Name = "txtDeleteLogAllTelegramsDays";
            this.txtDeleteLogAllTelegramsDays.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeleteLogAllTelegramsDays.Properties.Appearance.Font")));
            this.txtDeleteLogAllTelegramsDays.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeleteLogAllTelegramsDays.Properties.Appearance.Options.UseFont = true;
            this.txtDeleteLogAllTelegramsDays.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeleteLogAllTelegramsDays.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtDeleteLogAllTelegramsDays.Properties.Mask.EditMask = resources.GetString("txtDeleteLogAllTelegramsDays.Properties.Mask.EditMask");
            this.txtDeleteLogAllTelegramsDays.Properties.MaxValue = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.txtDeleteLogAllTelegramsDays.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtDeleteLogAllTelegramsDays.ValueChanged += new System.EventHandler(this.txtDeleteLogAllTelegramsDays_ValueChanged);
            // 
            // lblLogAllTelegramsDays
            // 
            this.lblLogAllTelegramsDays.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblLogAllTelegramsDays.Appearance.Font")));
            this.lblLogAllTelegramsDays.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblLogAllTelegramsDays.Appearance.Options.UseFont = true;
            this.lblLogAllTelegramsDays.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblLogAllTelegramsDays, "lblLogAllTelegramsDays");
            this.lblLogAllTelegramsDays.Name = "lblLogAllTelegramsDays";
            // 
            // lblLogAllTelegrams
            // 
            this.lblLogAllTelegrams.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblLogAllTelegrams.Appearance.Font")));
            this.lblLogAllTelegrams.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblLogAllTelegrams.Appearance.Options.UseFont = true;
            this.lblLogAllTelegrams.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblLogAllTelegrams, "lblLogAllTelegrams");
            this.lblLogAllTelegrams.Name = "lblLogAllTelegrams";
            // 
            // chkEnableLogAllTelegrams
            // 
            resources.ApplyResources(this.chkEnableLogAllTelegrams, "chkEnableLogAllTelegrams");
            this.chkEnableLogAllTelegrams.MenuManager = this.ribbon;
            this.chkEnableLogAllTelegrams.Name = "chkEnableLogAllTelegrams";
            this.chkEnableLogAllTelegrams.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkEnableLogAllTelegrams.Properties.Appearance.Font")));
            this.chkEnableLogAllTelegrams.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkEnableLogAllTelegrams.Properties.Appearance.Options.UseFont = true;
            this.chkEnableLogAllTelegrams.Properties.Appearance.Options.UseForeColor = true;
            this.chkEnableLogAllTelegrams.Properties.Caption = resources.GetString("chkEnableLogAllTelegrams.Properties.Caption");
            this.chkEnableLogAllTelegrams.CheckedChanged += new System.EventHandler(this.chkEnableLogAllTelegrams_CheckedChanged);
            // 
            // btnDeleteAccesses
            // 
            this.btnDeleteAccesses.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteAccesses.Appearance.Font")));
            this.btnDeleteAccesses.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDeleteAccesses.Appearance.Options.UseFont = true;
            this.btnDeleteAccesses.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDeleteAccesses, "btnDeleteAccesses");
            this.btnDeleteAccesses.Name = "btnDeleteAccesses";
            this.btnDeleteAccesses.Click += new System.EventHandler(this.btnDeleteAccesses_Click);
            // 
            // btnDeleteEvents
            // 
            this.btnDeleteEvents.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteEvents.Appearance.Font")));
            this.btnDeleteEvents.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDeleteEvents.Appearance.Options.UseFont = true;
            this.btnDeleteEvents.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDeleteEvents, "btnDeleteEvents");
            this.btnDeleteEvents.Name = "btnDeleteEvents";
            this.btnDeleteEvents.Click += new System.EventHandler(this.btnDeleteEvents_Click);
            // 
            // btnDeleteCommands
            // 
            this.btnDeleteCommands.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteCommands.Appearance.Font")));
            this.btnDeleteCommands.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDeleteCommands.Appearance.Options.UseFont = true;
            this.btnDeleteCommands.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDeleteCommands, "btnDeleteCommands");
            this.btnDeleteCommands.Name = "btnDeleteCommands";
            this.btnDeleteCommands.Click += new System.EventHandler(this.btnDeleteCommands_Click);
            // 
            // btnExportAllTelegram
            // 
            this.btnExportAllTelegram.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnExportAllTelegram.Appearance.Font")));
            this.btnExportAllTelegram.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnExportAllTelegram.Appearance.Options.UseFont = true;
            this.btnExportAllTelegram.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnExportAllTelegram, "btnExportAllTelegram");
            this.btnExportAllTelegram.Name = "btnExportAllTelegram";
            this.btnExportAllTelegram.Click += new System.EventHandler(this.btnExportAllTelegram_Click);
            // 
            // txtDeleteAccessHistoryLogDays
            // 
            resources.ApplyResources(this.txtDeleteAccessHistoryLogDays, "txtDeleteAccessHistoryLogDays");
            this.txtDeleteAccessHistoryLogDays.MenuManager = this.ribbon;
            this.txtDeleteAccessHistoryLogDays.Name = "txtDeleteAccessHistoryLogDays";
            this.txtDeleteAccessHistoryLogDays.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeleteAccessHistoryLogDays.Properties.Appearance.Font")));
            this.txtDeleteAccessHistoryLogDays.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeleteAccessHistoryLogDays.Properties.Appearance.Options.UseFont = true;
            this.txtDeleteAccessHistoryLogDays.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeleteAccessHistoryLogDays.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtDeleteAccessHistoryLogDays.Properties.Mask.EditMask = resources.GetString("txtDeleteAccessHistoryLogDays.Properties.Mask.EditMask");
            this.txtDeleteAccessHistoryLogDays.Properties.MaxValue = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.txtDeleteAccessHistoryLogDays.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtDeleteAccessHistoryLogDays.ValueChanged += new System.EventHandler(this.txtDeleteAccessHistoryLogDays_ValueChanged);
            // 
            // txtDeleteEventsLogDays
            // 
            resources.ApplyResources(this.txtDeleteEventsLogDays, "txtDeleteEventsLogDays");
            this.txtDeleteEventsLogDays.MenuManager = this.ribbon;
            this.txtDeleteEventsLogDays.Name = "txtDeleteEventsLogDays";
            this.txtDeleteEventsLogDays.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeleteEventsLogDays.Properties.Appearance.Font")));
            this.txtDeleteEventsLogDays.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeleteEventsLogDays.Properties.Appearance.Options.UseFont = true;
            this.txtDeleteEventsLogDays.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeleteEventsLogDays.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtDeleteEventsLogDays.Properties.Mask.EditMask = resources.GetString("txtDeleteEventsLogDays.Properties.Mask.EditMask");
            this.txtDeleteEventsLogDays.Properties.MaxValue = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.txtDeleteEventsLogDays.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtDeleteEventsLogDays.ValueChanged += new System.EventHandler(this.txtDeleteEventsLogDays_ValueChanged);
            // 
            // txtDeleteLoginDays
            // 
            resources.ApplyResources(this.txtDeleteLoginDays, "txtDeleteLoginDays");
            this.txtDeleteLoginDays.MenuManager = this.ribbon;
            this.txtDeleteLoginDays.Name = "txtDeleteLoginDays";
            this.txtDeleteLoginDays.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeleteLoginDays.Properties.Appearance.Font")));
            this.txtDeleteLoginDays.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeleteLoginDays.Properties.Appearance.Options.UseFont = true;
            this.txtDeleteLoginDays.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeleteLoginDays.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtDeleteLoginDays.Properties.Mask.EditMask = resources.GetString("txtDeleteLoginDays.Properties.Mask.EditMask");
            this.txtDeleteLoginDays.Properties.MaxValue = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.txtDeleteLoginDays.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtDeleteLoginDays.ValueChanged += new System.EventHandler(this.txtDeleteLoginDays_ValueChanged);
            // 
            // txtDeleteDeviceCommandsLogDays
            // 
            resources.ApplyResources(this.txtDeleteDeviceCommandsLogDays, "txtDeleteDeviceCommandsLogDays");
            this.txtDeleteDeviceCommandsLogDays.MenuManager = this.ribbon;
            this.txtDeleteDeviceCommandsLogDays.Name = "txtDeleteDeviceCommandsLogDays";
            this.txtDeleteDeviceCommandsLogDays.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeleteDeviceCommandsLogDays.Properties.Appearance.Font")));
            this.txtDeleteDeviceCommandsLogDays.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeleteDeviceCommandsLogDays.Properties.Appearance.Options.UseFont = true;
            this.txtDeleteDeviceCommandsLogDays.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeleteDeviceCommandsLogDays.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtDeleteDeviceCommandsLogDays.Properties.Mask.EditMask = resources.GetString("txtDeleteDeviceCommandsLogDays.Properties.Mask.EditMask");
            this.txtDeleteDeviceCommandsLogDays.Properties.MaxValue = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.txtDeleteDeviceCommandsLogDays.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtDeleteDeviceCommandsLogDays.ValueChanged += new System.EventHandler(this.txtDeleteDeviceCommandsLogDays_ValueChanged);
            // 
            // txtDeleteFileLogDays
            // 
            resources.ApplyResources(this.txtDeleteFileLogDays, "txtDeleteFileLogDays");
            this.txtDeleteFileLogDays.MenuManager = this.ribbon;
            this.txtDeleteFileLogDays.Name = "txtDeleteFileLogDays";
            this.txtDeleteFileLogDays.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeleteFileLogDays.Properties.Appearance.Font")));
            this.txtDeleteFileLogDays.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeleteFileLogDays.Properties.Appearance.Options.UseFont = true;
            this.txtDeleteFileLogDays.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeleteFileLogDays.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtDeleteFileLogDays.Properties.Mask.EditMask = resources.GetString("txtDeleteFileLogDays.Properties.Mask.EditMask");
            this.txtDeleteFileLogDays.Properties.MaxValue = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.txtDeleteFileLogDays.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtDeleteFileLogDays.ValueChanged += new System.EventHandler(this.txtDeleteFileLogDays_ValueChanged);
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
            // btnChangePathnameLogFiles
            // 
            this.btnChangePathnameLogFiles.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnChangePathnameLogFiles.Appearance.Font")));
            this.btnChangePathnameLogFiles.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnChangePathnameLogFiles.Appearance.Options.UseFont = true;
            this.btnChangePathnameLogFiles.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnChangePathnameLogFiles, "btnChangePathnameLogFiles");
            this.btnChangePathnameLogFiles.Name = "btnChangePathnameLogFiles";
            this.btnChangePathnameLogFiles.Click += new System.EventHandler(this.btnChangePathnameLogFiles_Click);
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
            // labelControl7
            // 
            this.labelControl7.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl7.Appearance.Font")));
            this.labelControl7.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl7.Appearance.Options.UseFont = true;
            this.labelControl7.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl7, "labelControl7");
            this.labelControl7.Name = "labelControl7";
            // 
            // labelControl6
            // 
            this.labelControl6.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl6.Appearance.Font")));
            this.labelControl6.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl6.Appearance.Options.UseFont = true;
            this.labelControl6.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl6, "labelControl6");
            this.labelControl6.Name = "labelControl6";
            // 
            // labelControl5
            // 
            this.labelControl5.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl5.Appearance.Font")));
            this.labelControl5.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl5.Appearance.Options.UseFont = true;
            this.labelControl5.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            // 
            // labelControl4
            // 
            this.labelControl4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl4.Appearance.Font")));
            this.labelControl4.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl4.Appearance.Options.UseFont = true;
            this.labelControl4.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl3.Appearance.Font")));
            this.labelControl3.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl3.Appearance.Options.UseFont = true;
            this.labelControl3.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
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
            // lblPathnameLogFiles
            // 
            this.lblPathnameLogFiles.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblPathnameLogFiles.Appearance.Font")));
            this.lblPathnameLogFiles.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblPathnameLogFiles.Appearance.Options.UseFont = true;
            this.lblPathnameLogFiles.Appearance.Options.UseForeColor = true;
            this.lblPathnameLogFiles.Appearance.Options.UseTextOptions = true;
            this.lblPathnameLogFiles.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.lblPathnameLogFiles.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.lblPathnameLogFiles, "lblPathnameLogFiles");
            this.lblPathnameLogFiles.Name = "lblPathnameLogFiles";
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
            // label1
            // 
            this.label1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("label1.Appearance.Font")));
            this.label1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.label1.Appearance.Options.UseFont = true;
            this.label1.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tabDateHour
            // 
            this.tabDateHour.Appearance.Header.Font = ((System.Drawing.Font)(resources.GetObject("tabDateHour.Appearance.Header.Font")));
            this.tabDateHour.Appearance.Header.Options.UseFont = true;
            this.tabDateHour.Controls.Add(this.labelControl49);
            this.tabDateHour.Controls.Add(this.txtTimingUpdateDateTimeMinute);
            this.tabDateHour.Controls.Add(this.btnGenerateNewPlantID);
            this.tabDateHour.Controls.Add(this.btnChangePlantCodeAddress);
            this.tabDateHour.Controls.Add(this.btnUpdatePlantCode);
            this.tabDateHour.Controls.Add(this.txtPlantCodeAddress);
            this.tabDateHour.Controls.Add(this.labelControl16);
            this.tabDateHour.Controls.Add(this.btnChangeTimeAddress);
            this.tabDateHour.Controls.Add(this.btnChangeDataAddress);
            this.tabDateHour.Controls.Add(this.txtTimingUpdateDateTimeHour);
            this.tabDateHour.Controls.Add(this.btnUpdateHour);
            this.tabDateHour.Controls.Add(this.btnUpdateDate);
            this.tabDateHour.Controls.Add(this.labelControl14);
            this.tabDateHour.Controls.Add(this.txtTimeAddress);
            this.tabDateHour.Controls.Add(this.txtDateAddress);
            this.tabDateHour.Controls.Add(this.labelControl13);
            this.tabDateHour.Controls.Add(this.labelControl12);
            this.tabDateHour.Controls.Add(this.labelControl11);
            this.tabDateHour.Controls.Add(this.ckSendDateTime);
            resources.ApplyResources(this.tabDateHour, "tabDateHour");
            this.tabDateHour.Name = "tabDateHour";
            // 
            // labelControl49
            // 
            this.labelControl49.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl49.Appearance.Font")));
            this.labelControl49.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl49.Appearance.Options.UseFont = true;
            this.labelControl49.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl49, "labelControl49");
            this.labelControl49.Name = "labelControl49";
            // 
            // txtTimingUpdateDateTimeMinute
            // 
            resources.ApplyResources(this.txtTimingUpdateDateTimeMinute, "txtTimingUpdateDateTimeMinute");
            this.txtTimingUpdateDateTimeMinute.MenuManager = this.ribbon;
            this.txtTimingUpdateDateTimeMinute.Name = "txtTimingUpdateDateTimeMinute";
            this.txtTimingUpdateDateTimeMinute.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtTimingUpdateDateTimeMinute.Properties.Appearance.Font")));
            this.txtTimingUpdateDateTimeMinute.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtTimingUpdateDateTimeMinute.Properties.Appearance.Options.UseFont = true;
            this.txtTimingUpdateDateTimeMinute.Properties.Appearance.Options.UseForeColor = true;
            this.txtTimingUpdateDateTimeMinute.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtTimingUpdateDateTimeMinute.Properties.Mask.EditMask = resources.GetString("txtTimingUpdateDateTimeMinute.Properties.Mask.EditMask");
            this.txtTimingUpdateDateTimeMinute.Properties.MaxValue = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.txtTimingUpdateDateTimeMinute.Properties.Leave += new System.EventHandler(this.speMinutes_Leave);
            this.txtTimingUpdateDateTimeMinute.Leave += new System.EventHandler(this.txtTimingUpdateDateTime_Leave);
            // 
            // btnGenerateNewPlantID
            // 
            this.btnGenerateNewPlantID.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnGenerateNewPlantID.Appearance.Font")));
            this.btnGenerateNewPlantID.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnGenerateNewPlantID.Appearance.Options.UseFont = true;
            this.btnGenerateNewPlantID.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnGenerateNewPlantID, "btnGenerateNewPlantID");
            this.btnGenerateNewPlantID.Name = "btnGenerateNewPlantID";
            this.btnGenerateNewPlantID.Click += new System.EventHandler(this.btnGenerateNewPlantID_Click);
            // 
            // btnChangePlantCodeAddress
            // 
            this.btnChangePlantCodeAddress.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnChangePlantCodeAddress.Appearance.Font")));
            this.btnChangePlantCodeAddress.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnChangePlantCodeAddress.Appearance.Options.UseFont = true;
            this.btnChangePlantCodeAddress.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnChangePlantCodeAddress, "btnChangePlantCodeAddress");
            this.btnChangePlantCodeAddress.Name = "btnChangePlantCodeAddress";
            this.btnChangePlantCodeAddress.Click += new System.EventHandler(this.btnChangePlantCodeAddress_Click);
            // 
            // btnUpdatePlantCode
            // 
            this.btnUpdatePlantCode.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnUpdatePlantCode.Appearance.Font")));
            this.btnUpdatePlantCode.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnUpdatePlantCode.Appearance.Options.UseFont = true;
            this.btnUpdatePlantCode.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnUpdatePlantCode, "btnUpdatePlantCode");
            this.btnUpdatePlantCode.Name = "btnUpdatePlantCode";
            this.btnUpdatePlantCode.Click += new System.EventHandler(this.btnUpdatePlantCode_Click);
            // 
            // txtPlantCodeAddress
            // 
            resources.ApplyResources(this.txtPlantCodeAddress, "txtPlantCodeAddress");
            this.txtPlantCodeAddress.MenuManager = this.ribbon;
            this.txtPlantCodeAddress.Name = "txtPlantCodeAddress";
        }
    }
}
