namespace Melveto.WCS.Package
{
    public partial class Configuration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        private void InitializeComponentPart4()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Configuration));
            this.chkMasterFunctionAH.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkMasterFunctionAH.Properties.Appearance.Font")));
            this.chkMasterFunctionAH.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkMasterFunctionAH.Properties.Appearance.Options.UseFont = true;
            this.chkMasterFunctionAH.Properties.Appearance.Options.UseForeColor = true;
            this.chkMasterFunctionAH.Properties.AutoWidth = true;
            this.chkMasterFunctionAH.Properties.Caption = resources.GetString("chkMasterFunctionAH.Properties.Caption");
            this.chkMasterFunctionAH.Tag = "256";
            this.chkMasterFunctionAH.CheckedChanged += new System.EventHandler(this.chkMasterFunction_CheckedChanged);
            // 
            // chkMasterFunctionA
            // 
            this.chkMasterFunctionA.AutoSizeInLayoutControl = true;
            resources.ApplyResources(this.chkMasterFunctionA, "chkMasterFunctionA");
            this.chkMasterFunctionA.MenuManager = this.ribbon;
            this.chkMasterFunctionA.Name = "chkMasterFunctionA";
            this.chkMasterFunctionA.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkMasterFunctionA.Properties.Appearance.Font")));
            this.chkMasterFunctionA.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkMasterFunctionA.Properties.Appearance.Options.UseFont = true;
            this.chkMasterFunctionA.Properties.Appearance.Options.UseForeColor = true;
            this.chkMasterFunctionA.Properties.AutoWidth = true;
            this.chkMasterFunctionA.Properties.Caption = resources.GetString("chkMasterFunctionA.Properties.Caption");
            this.chkMasterFunctionA.Tag = "1";
            this.chkMasterFunctionA.CheckedChanged += new System.EventHandler(this.chkMasterFunction_CheckedChanged);
            // 
            // radioMasterFunctionThermostat
            // 
            resources.ApplyResources(this.radioMasterFunctionThermostat, "radioMasterFunctionThermostat");
            this.radioMasterFunctionThermostat.MenuManager = this.ribbon;
            this.radioMasterFunctionThermostat.Name = "radioMasterFunctionThermostat";
            this.radioMasterFunctionThermostat.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.radioMasterFunctionThermostat.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("radioMasterFunctionThermostat.Properties.Appearance.Font")));
            this.radioMasterFunctionThermostat.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.radioMasterFunctionThermostat.Properties.Appearance.Options.UseBackColor = true;
            this.radioMasterFunctionThermostat.Properties.Appearance.Options.UseFont = true;
            this.radioMasterFunctionThermostat.Properties.Appearance.Options.UseForeColor = true;
            this.radioMasterFunctionThermostat.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.radioMasterFunctionThermostat.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioMasterFunctionThermostat.Properties.Items"), resources.GetString("radioMasterFunctionThermostat.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioMasterFunctionThermostat.Properties.Items2"), resources.GetString("radioMasterFunctionThermostat.Properties.Items3")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioMasterFunctionThermostat.Properties.Items4"), resources.GetString("radioMasterFunctionThermostat.Properties.Items5"))});
            this.radioMasterFunctionThermostat.SelectedIndexChanged += new System.EventHandler(this.rdDoubleThermostat_SelectedIndexChanged);
            // 
            // lblMasterFunctionDevice
            // 
            this.lblMasterFunctionDevice.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblMasterFunctionDevice.Appearance.Font")));
            this.lblMasterFunctionDevice.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblMasterFunctionDevice.Appearance.Options.UseFont = true;
            this.lblMasterFunctionDevice.Appearance.Options.UseForeColor = true;
            this.lblMasterFunctionDevice.Appearance.Options.UseTextOptions = true;
            this.lblMasterFunctionDevice.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblMasterFunctionDevice, "lblMasterFunctionDevice");
            this.lblMasterFunctionDevice.Name = "lblMasterFunctionDevice";
            // 
            // lblMasterFunctionName
            // 
            this.lblMasterFunctionName.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblMasterFunctionName.Appearance.Font")));
            this.lblMasterFunctionName.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblMasterFunctionName.Appearance.Options.UseFont = true;
            this.lblMasterFunctionName.Appearance.Options.UseForeColor = true;
            this.lblMasterFunctionName.Appearance.Options.UseTextOptions = true;
            this.lblMasterFunctionName.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblMasterFunctionName, "lblMasterFunctionName");
            this.lblMasterFunctionName.Name = "lblMasterFunctionName";
            // 
            // txtMasterFunctionName
            // 
            resources.ApplyResources(this.txtMasterFunctionName, "txtMasterFunctionName");
            this.txtMasterFunctionName.Name = "txtMasterFunctionName";
            this.txtMasterFunctionName.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtMasterFunctionName.Properties.Appearance.Font")));
            this.txtMasterFunctionName.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtMasterFunctionName.Properties.Appearance.Options.UseFont = true;
            this.txtMasterFunctionName.Properties.Appearance.Options.UseForeColor = true;
            this.txtMasterFunctionName.EditValueChanged += new System.EventHandler(this.txtMasterFunctionName_EditValueChanged);
            // 
            // nvgEnvironmentDetail
            // 
            this.nvgEnvironmentDetail.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("nvgEnvironmentDetail.Appearance.Font")));
            this.nvgEnvironmentDetail.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.nvgEnvironmentDetail, "nvgEnvironmentDetail");
            this.nvgEnvironmentDetail.ControlContainer = this.navBarGroupControlContainer2;
            this.nvgEnvironmentDetail.GroupClientHeight = 138;
            this.nvgEnvironmentDetail.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nvgEnvironmentDetail.Name = "nvgEnvironmentDetail";
            this.nvgEnvironmentDetail.ItemChanged += new System.EventHandler(this.nvgEnvironmentDetail_ItemChanged);
            // 
            // nvgDeviceDetail
            // 
            this.nvgDeviceDetail.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("nvgDeviceDetail.Appearance.Font")));
            this.nvgDeviceDetail.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.nvgDeviceDetail, "nvgDeviceDetail");
            this.nvgDeviceDetail.ControlContainer = this.deviceContainer;
            this.nvgDeviceDetail.Expanded = true;
            this.nvgDeviceDetail.GroupClientHeight = 383;
            this.nvgDeviceDetail.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nvgDeviceDetail.Name = "nvgDeviceDetail";
            this.nvgDeviceDetail.ItemChanged += new System.EventHandler(this.nvgDeviceDetail_ItemChanged);
            // 
            // nvgAddressObjectDetail
            // 
            this.nvgAddressObjectDetail.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("nvgAddressObjectDetail.Appearance.Font")));
            this.nvgAddressObjectDetail.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.nvgAddressObjectDetail, "nvgAddressObjectDetail");
            this.nvgAddressObjectDetail.ControlContainer = this.navBarGroupControlContainer4;
            this.nvgAddressObjectDetail.Expanded = true;
            this.nvgAddressObjectDetail.GroupClientHeight = 142;
            this.nvgAddressObjectDetail.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nvgAddressObjectDetail.Name = "nvgAddressObjectDetail";
            // 
            // nvgMasterZone
            // 
            this.nvgMasterZone.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("nvgMasterZone.Appearance.Font")));
            this.nvgMasterZone.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.nvgMasterZone, "nvgMasterZone");
            this.nvgMasterZone.ControlContainer = this.navBarGroupControlContainer5;
            this.nvgMasterZone.GroupClientHeight = 177;
            this.nvgMasterZone.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nvgMasterZone.Name = "nvgMasterZone";
            // 
            // nvgMasterFunction
            // 
            this.nvgMasterFunction.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("nvgMasterFunction.Appearance.Font")));
            this.nvgMasterFunction.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.nvgMasterFunction, "nvgMasterFunction");
            this.nvgMasterFunction.ControlContainer = this.navBarGroupControlContainer6;
            this.nvgMasterFunction.GroupClientHeight = 150;
            this.nvgMasterFunction.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nvgMasterFunction.Name = "nvgMasterFunction";
            this.nvgMasterFunction.ItemChanged += new System.EventHandler(this.nvgMasterFunction_ItemChanged);
            // 
            // navBarItem1
            // 
            resources.ApplyResources(this.navBarItem1, "navBarItem1");
            this.navBarItem1.Name = "navBarItem1";
            // 
            // pnButtons1
            // 
            this.pnButtons1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnButtons1.Controls.Add(this.btnDownloadTagCode);
            this.pnButtons1.Controls.Add(this.btnAddressObjectConfiguration);
            resources.ApplyResources(this.pnButtons1, "pnButtons1");
            this.pnButtons1.Name = "pnButtons1";
            // 
            // btnDownloadTagCode
            // 
            this.btnDownloadTagCode.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDownloadTagCode.Appearance.Font")));
            this.btnDownloadTagCode.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDownloadTagCode.Appearance.Options.UseFont = true;
            this.btnDownloadTagCode.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDownloadTagCode, "btnDownloadTagCode");
            this.btnDownloadTagCode.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDownloadTagCode.ImageOptions.Image")));
            this.btnDownloadTagCode.Name = "btnDownloadTagCode";
            this.btnDownloadTagCode.Click += new System.EventHandler(this.btnDownloadTagCode_Click);
            // 
            // btnAddressObjectConfiguration
            // 
            this.btnAddressObjectConfiguration.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnAddressObjectConfiguration.Appearance.Font")));
            this.btnAddressObjectConfiguration.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnAddressObjectConfiguration.Appearance.Options.UseFont = true;
            this.btnAddressObjectConfiguration.Appearance.Options.UseForeColor = true;
            this.btnAddressObjectConfiguration.Appearance.Options.UseTextOptions = true;
            this.btnAddressObjectConfiguration.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.btnAddressObjectConfiguration, "btnAddressObjectConfiguration");
            this.btnAddressObjectConfiguration.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnAddressObjectConfiguration.ImageOptions.Image")));
            this.btnAddressObjectConfiguration.Name = "btnAddressObjectConfiguration";
            this.btnAddressObjectConfiguration.Click += new System.EventHandler(this.btnAddressObjectConfiguration_Click);
            // 
            // pnButtons3
            // 
            this.pnButtons3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnButtons3.Controls.Add(this.btnByMeDefinition);
            this.pnButtons3.Controls.Add(this.btnDeviceDefinition);
            resources.ApplyResources(this.pnButtons3, "pnButtons3");
            this.pnButtons3.Name = "pnButtons3";
            // 
            // btnByMeDefinition
            // 
            this.btnByMeDefinition.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnByMeDefinition.Appearance.Font")));
            this.btnByMeDefinition.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnByMeDefinition.Appearance.Options.UseFont = true;
            this.btnByMeDefinition.Appearance.Options.UseForeColor = true;
            this.btnByMeDefinition.Appearance.Options.UseTextOptions = true;
            this.btnByMeDefinition.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.btnByMeDefinition, "btnByMeDefinition");
            this.btnByMeDefinition.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnByMeDefinition.ImageOptions.Image")));
            this.btnByMeDefinition.Name = "btnByMeDefinition";
            this.btnByMeDefinition.Click += new System.EventHandler(this.btnByMeDefinition_Click);
            // 
            // btnDeviceDefinition
            // 
            this.btnDeviceDefinition.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeviceDefinition.Appearance.Font")));
            this.btnDeviceDefinition.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDeviceDefinition.Appearance.Options.UseFont = true;
            this.btnDeviceDefinition.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDeviceDefinition, "btnDeviceDefinition");
            this.btnDeviceDefinition.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDeviceDefinition.ImageOptions.Image")));
            this.btnDeviceDefinition.Name = "btnDeviceDefinition";
            this.btnDeviceDefinition.Click += new System.EventHandler(this.btnDeviceDefinition_Click);
            // 
            // pnButtons4
            // 
            this.pnButtons4.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnButtons4.Controls.Add(this.btnThermostat);
            this.pnButtons4.Controls.Add(this.btnTemplateFunctionAssignment);
            resources.ApplyResources(this.pnButtons4, "pnButtons4");
            this.pnButtons4.Name = "pnButtons4";
            // 
            // btnThermostat
            // 
            this.btnThermostat.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnThermostat.Appearance.Font")));
            this.btnThermostat.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnThermostat.Appearance.Options.UseFont = true;
            this.btnThermostat.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnThermostat, "btnThermostat");
            this.btnThermostat.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnThermostat.ImageOptions.Image")));
            this.btnThermostat.Name = "btnThermostat";
            this.btnThermostat.Click += new System.EventHandler(this.btnThermostat_Click);
            // 
            // btnTemplateFunctionAssignment
            // 
            this.btnTemplateFunctionAssignment.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnTemplateFunctionAssignment.Appearance.Font")));
            this.btnTemplateFunctionAssignment.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnTemplateFunctionAssignment.Appearance.Options.UseFont = true;
            this.btnTemplateFunctionAssignment.Appearance.Options.UseForeColor = true;
            this.btnTemplateFunctionAssignment.Appearance.Options.UseTextOptions = true;
            this.btnTemplateFunctionAssignment.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.btnTemplateFunctionAssignment, "btnTemplateFunctionAssignment");
            this.btnTemplateFunctionAssignment.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnTemplateFunctionAssignment.ImageOptions.Image")));
            this.btnTemplateFunctionAssignment.Name = "btnTemplateFunctionAssignment";
            this.btnTemplateFunctionAssignment.Click += new System.EventHandler(this.btnFunctionDefinition_Click);
            // 
            // pnButtons2
            // 
            this.pnButtons2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnButtons2.Controls.Add(this.btnImport);
            this.pnButtons2.Controls.Add(this.btnEsc);
            resources.ApplyResources(this.pnButtons2, "pnButtons2");
            this.pnButtons2.Name = "pnButtons2";
            // 
            // btnImport
            // 
            this.btnImport.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnImport.Appearance.Font")));
            this.btnImport.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnImport.Appearance.Options.UseFont = true;
            this.btnImport.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnImport, "btnImport");
            this.btnImport.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnImport.ImageOptions.Image")));
            this.btnImport.Name = "btnImport";
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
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
            // pcBackground
            // 
            resources.ApplyResources(this.pcBackground, "pcBackground");
            this.pcBackground.Name = "pcBackground";
            this.pcBackground.Properties.ShowMenu = false;
            this.pcBackground.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
            this.pcBackground.ShowToolTips = false;
            // 
            // ppmAree
            // 
            this.ppmAree.AllowRibbonQATMenu = false;
            this.ppmAree.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnNewAreaSubMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteArea),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSetMasterAsMasterDefaultOfChild),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSetParentMasterAsHisMasterDefault),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteParentMasterAsHisMasterDefault)});
            this.ppmAree.Manager = this.barManager1;
            this.ppmAree.Name = "ppmAree";
            // 
            // ppmMasterZone
            // 
            this.ppmMasterZone.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnNewMasterZone),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnNewMasterFunctionAssociated)});
            this.ppmMasterZone.Manager = this.barManager1;
            this.ppmMasterZone.Name = "ppmMasterZone";
            // 
            // ppmDevice
            // 
            this.ppmDevice.AllowRibbonQATMenu = false;
            this.ppmDevice.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCreateDevice),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCreateAndLinkDevice),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteDevice)});
            this.ppmDevice.Manager = this.barManager1;
            this.ppmDevice.Name = "ppmDevice";
            // 
            // Configuration
            // 
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnEsc;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.pcBackground);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Configuration";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Configuration_FormClosing);
            this.Load += new System.EventHandler(this.Configuration_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmEnvironments)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnTrees)).EndInit();
            this.pnTrees.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnRightTrees)).EndInit();
            this.pnRightTrees.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl5)).EndInit();
            this.panelControl5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trlIndirizziOggetti)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgcolConfiguration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trlAmbienti)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnLeftTrees)).EndInit();
            this.pnLeftTrees.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trlDispositivi)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trlAree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnDetails)).EndInit();
            this.pnDetails.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnnvgDetails)).EndInit();
            this.pnnvgDetails.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nvgDetails)).EndInit();
            this.nvgDetails.ResumeLayout(false);
            this.navBarGroupControlContainer1.ResumeLayout(false);
            this.navBarGroupControlContainer1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtAreaName.Properties)).EndInit();
            this.navBarGroupControlContainer2.ResumeLayout(false);
            this.navBarGroupControlContainer2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtEnvironmentDescription.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEnvironmentNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEnvironmentKind.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEnvironmentName.Properties)).EndInit();
            this.deviceContainer.ResumeLayout(false);
            this.deviceContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtSaltoDeviceNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDoorID.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRele2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRele1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkNeutralZoneB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkNeutralZoneA.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescription.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionAH.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionH.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionG.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionF.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionE.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionD.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionC.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionA.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbDeviceGuestData.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbDeviceAccessCode.Properties)).EndInit();
            this.navBarGroupControlContainer4.ResumeLayout(false);
            this.navBarGroupControlContainer4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbAddressDPT.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbAddressKind.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAddressAddress.Properties)).EndInit();
            this.navBarGroupControlContainer5.ResumeLayout(false);
            this.navBarGroupControlContainer5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnAssociatedMasterFunction)).EndInit();
            this.pnAssociatedMasterFunction.ResumeLayout(false);
            this.pnAssociatedMasterFunction.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneNeutral.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneC.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneD.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneE.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneF.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneG.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneH.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneAH.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneA.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioMasterZoneThermostat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMasterZoneMasterFunction.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMasterZoneName.Properties)).EndInit();
            this.navBarGroupControlContainer6.ResumeLayout(false);
            this.navBarGroupControlContainer6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionNeutral.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionC.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionD.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionE.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionF.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionG.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionH.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionAH.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionA.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioMasterFunctionThermostat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMasterFunctionName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons1)).EndInit();
            this.pnButtons1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons3)).EndInit();
            this.pnButtons3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons4)).EndInit();
            this.pnButtons4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons2)).EndInit();
            this.pnButtons2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcBackground.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmAree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmMasterZone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmDevice)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
