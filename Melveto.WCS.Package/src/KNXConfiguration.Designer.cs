namespace Melveto.WCS.Package
{
    partial class KNXConfiguration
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KNXConfiguration));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.navBarControl1 = new DevExpress.XtraNavBar.NavBarControl();
            this.nvgGeneral = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarGroupControlContainer1 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.cmbKind = new DevExpress.XtraEditors.LookUpEdit();
            this.navBarGroupControlContainer2 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.cmbUsbDevice = new DevExpress.XtraEditors.ComboBoxEdit();
            this.txtUsbAddress = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.navBarGroupControlContainer3 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.chkRoutingSecure = new DevExpress.XtraEditors.CheckEdit();
            this.grpKNXSecureRouting = new System.Windows.Forms.GroupBox();
            this.labelControl13 = new DevExpress.XtraEditors.LabelControl();
            this.txtPassKeyringRouting = new DevExpress.XtraEditors.TextEdit();
            this.labelControl14 = new DevExpress.XtraEditors.LabelControl();
            this.txtPhysicalAddressInterfaceRouting = new DevExpress.XtraEditors.TextEdit();
            this.labelControl15 = new DevExpress.XtraEditors.LabelControl();
            this.btnFileKeyringChooserRouting = new DevExpress.XtraEditors.SimpleButton();
            this.lblFileKeyRingRouting = new DevExpress.XtraEditors.LabelControl();
            this.cmbRoutingNetwork = new DevExpress.XtraEditors.ComboBoxEdit();
            this.txtRoutingPort = new DevExpress.XtraEditors.TextEdit();
            this.lblSMTPPort = new DevExpress.XtraEditors.LabelControl();
            this.txtRoutingMulticast = new DevExpress.XtraEditors.TextEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.navBarGroupControlContainer4 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.chkSecureEnabled = new DevExpress.XtraEditors.CheckEdit();
            this.txtIPAddress = new DevExpress.XtraEditors.TextEdit();
            this.txtIPPort = new DevExpress.XtraEditors.TextEdit();
            this.cmbIPDevice = new DevExpress.XtraEditors.ComboBoxEdit();
            this.txtIPMAC = new DevExpress.XtraEditors.TextEdit();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.txtIPName = new DevExpress.XtraEditors.TextEdit();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.chkIPNAT = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.grpKNXSecure = new System.Windows.Forms.GroupBox();
            this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
            this.txtPassKeyring = new DevExpress.XtraEditors.TextEdit();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this.txtPhysicalAddressInterface = new DevExpress.XtraEditors.TextEdit();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.btnFileKeyringChooser = new DevExpress.XtraEditors.SimpleButton();
            this.lblFileKeyRing = new DevExpress.XtraEditors.LabelControl();
            this.navBarGroup1 = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarGroup2 = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarGroup3 = new DevExpress.XtraNavBar.NavBarGroup();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnConfirmation = new DevExpress.XtraEditors.SimpleButton();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            this.OpenKeyRingFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl1)).BeginInit();
            this.navBarControl1.SuspendLayout();
            this.navBarGroupControlContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbKind.Properties)).BeginInit();
            this.navBarGroupControlContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbUsbDevice.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUsbAddress.Properties)).BeginInit();
            this.navBarGroupControlContainer3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkRoutingSecure.Properties)).BeginInit();
            this.grpKNXSecureRouting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassKeyringRouting.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPhysicalAddressInterfaceRouting.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbRoutingNetwork.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRoutingPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRoutingMulticast.Properties)).BeginInit();
            this.navBarGroupControlContainer4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkSecureEnabled.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtIPAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtIPPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbIPDevice.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtIPMAC.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtIPName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIPNAT.Properties)).BeginInit();
            this.grpKNXSecure.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassKeyring.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPhysicalAddressInterface.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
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
            this.clientPanel.Controls.Add(this.navBarControl1);
            this.clientPanel.Controls.Add(this.panelControl1);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // navBarControl1
            // 
            this.navBarControl1.ActiveGroup = this.nvgGeneral;
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer1);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer2);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer3);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer4);
            resources.ApplyResources(this.navBarControl1, "navBarControl1");
            this.navBarControl1.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.nvgGeneral,
            this.navBarGroup1,
            this.navBarGroup2,
            this.navBarGroup3});
            this.navBarControl1.Name = "navBarControl1";
            this.navBarControl1.OptionsNavPane.ExpandedWidth = ((int)(resources.GetObject("resource.ExpandedWidth")));
            // 
            // nvgGeneral
            // 
            resources.ApplyResources(this.nvgGeneral, "nvgGeneral");
            this.nvgGeneral.ControlContainer = this.navBarGroupControlContainer1;
            this.nvgGeneral.Expanded = true;
            this.nvgGeneral.GroupClientHeight = 30;
            this.nvgGeneral.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nvgGeneral.Name = "nvgGeneral";
            // 
            // navBarGroupControlContainer1
            // 
            this.navBarGroupControlContainer1.Controls.Add(this.cmbKind);
            this.navBarGroupControlContainer1.Name = "navBarGroupControlContainer1";
            resources.ApplyResources(this.navBarGroupControlContainer1, "navBarGroupControlContainer1");
            // 
            // cmbKind
            // 
            resources.ApplyResources(this.cmbKind, "cmbKind");
            this.cmbKind.MenuManager = this.ribbon;
            this.cmbKind.Name = "cmbKind";
            this.cmbKind.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cmbKind.Properties.Appearance.Font")));
            this.cmbKind.Properties.Appearance.Options.UseFont = true;
            this.cmbKind.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbKind.Properties.Buttons"))))});
            this.cmbKind.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("cmbKind.Properties.Columns"), resources.GetString("cmbKind.Properties.Columns1"), ((int)(resources.GetObject("cmbKind.Properties.Columns2"))), ((DevExpress.Utils.FormatType)(resources.GetObject("cmbKind.Properties.Columns3"))), resources.GetString("cmbKind.Properties.Columns4"), ((bool)(resources.GetObject("cmbKind.Properties.Columns5"))), ((DevExpress.Utils.HorzAlignment)(resources.GetObject("cmbKind.Properties.Columns6"))), ((DevExpress.Data.ColumnSortOrder)(resources.GetObject("cmbKind.Properties.Columns7"))), ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("cmbKind.Properties.Columns8"))))});
            this.cmbKind.Properties.ShowFooter = false;
            this.cmbKind.Properties.ShowHeader = false;
            this.cmbKind.EditValueChanged += new System.EventHandler(this.cmbKind_EditValueChanged);
            // 
            // navBarGroupControlContainer2
            // 
            this.navBarGroupControlContainer2.Controls.Add(this.cmbUsbDevice);
            this.navBarGroupControlContainer2.Controls.Add(this.txtUsbAddress);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl2);
            this.navBarGroupControlContainer2.Controls.Add(this.labelControl1);
            this.navBarGroupControlContainer2.Name = "navBarGroupControlContainer2";
            resources.ApplyResources(this.navBarGroupControlContainer2, "navBarGroupControlContainer2");
            // 
            // cmbUsbDevice
            // 
            resources.ApplyResources(this.cmbUsbDevice, "cmbUsbDevice");
            this.cmbUsbDevice.Name = "cmbUsbDevice";
            this.cmbUsbDevice.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cmbUsbDevice.Properties.Appearance.Font")));
            this.cmbUsbDevice.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cmbUsbDevice.Properties.Appearance.Options.UseFont = true;
            this.cmbUsbDevice.Properties.Appearance.Options.UseForeColor = true;
            this.cmbUsbDevice.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbUsbDevice.Properties.Buttons"))))});
            this.cmbUsbDevice.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cmbUsbDevice.SelectedIndexChanged += new System.EventHandler(this.cmbUsbDevice_SelectedIndexChanged);
            // 
            // txtUsbAddress
            // 
            resources.ApplyResources(this.txtUsbAddress, "txtUsbAddress");
            this.txtUsbAddress.MenuManager = this.ribbon;
            this.txtUsbAddress.Name = "txtUsbAddress";
            this.txtUsbAddress.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtUsbAddress.Properties.Appearance.Font")));
            this.txtUsbAddress.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtUsbAddress.Properties.Appearance.Options.UseFont = true;
            this.txtUsbAddress.Properties.Appearance.Options.UseForeColor = true;
            this.txtUsbAddress.Properties.ReadOnly = true;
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
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl1.Appearance.Font")));
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // navBarGroupControlContainer3
            // 
            this.navBarGroupControlContainer3.Controls.Add(this.chkRoutingSecure);
            this.navBarGroupControlContainer3.Controls.Add(this.grpKNXSecureRouting);
            this.navBarGroupControlContainer3.Controls.Add(this.cmbRoutingNetwork);
            this.navBarGroupControlContainer3.Controls.Add(this.txtRoutingPort);
            this.navBarGroupControlContainer3.Controls.Add(this.lblSMTPPort);
            this.navBarGroupControlContainer3.Controls.Add(this.txtRoutingMulticast);
            this.navBarGroupControlContainer3.Controls.Add(this.labelControl4);
            this.navBarGroupControlContainer3.Controls.Add(this.labelControl3);
            this.navBarGroupControlContainer3.Name = "navBarGroupControlContainer3";
            resources.ApplyResources(this.navBarGroupControlContainer3, "navBarGroupControlContainer3");
            // 
            // chkRoutingSecure
            // 
            resources.ApplyResources(this.chkRoutingSecure, "chkRoutingSecure");
            this.chkRoutingSecure.MenuManager = this.ribbon;
            this.chkRoutingSecure.Name = "chkRoutingSecure";
            this.chkRoutingSecure.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.chkRoutingSecure.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkRoutingSecure.Properties.Appearance.Font")));
            this.chkRoutingSecure.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkRoutingSecure.Properties.Appearance.Options.UseBackColor = true;
            this.chkRoutingSecure.Properties.Appearance.Options.UseFont = true;
            this.chkRoutingSecure.Properties.Appearance.Options.UseForeColor = true;
            this.chkRoutingSecure.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkRoutingSecure.Properties.AppearanceDisabled.Font")));
            this.chkRoutingSecure.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkRoutingSecure.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkRoutingSecure.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkRoutingSecure.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkRoutingSecure.Properties.AppearanceFocused.Font")));
            this.chkRoutingSecure.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkRoutingSecure.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkRoutingSecure.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkRoutingSecure.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkRoutingSecure.Properties.AppearanceReadOnly.Font")));
            this.chkRoutingSecure.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkRoutingSecure.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkRoutingSecure.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkRoutingSecure.Properties.AutoWidth = true;
            this.chkRoutingSecure.Properties.Caption = resources.GetString("chkRoutingSecure.Properties.Caption");
            this.chkRoutingSecure.CheckedChanged += new System.EventHandler(this.chkRoutingSecure_CheckedChanged);
            // 
            // grpKNXSecureRouting
            // 
            this.grpKNXSecureRouting.Controls.Add(this.labelControl13);
            this.grpKNXSecureRouting.Controls.Add(this.txtPassKeyringRouting);
            this.grpKNXSecureRouting.Controls.Add(this.labelControl14);
            this.grpKNXSecureRouting.Controls.Add(this.txtPhysicalAddressInterfaceRouting);
            this.grpKNXSecureRouting.Controls.Add(this.labelControl15);
            this.grpKNXSecureRouting.Controls.Add(this.btnFileKeyringChooserRouting);
            this.grpKNXSecureRouting.Controls.Add(this.lblFileKeyRingRouting);
            resources.ApplyResources(this.grpKNXSecureRouting, "grpKNXSecureRouting");
            this.grpKNXSecureRouting.Name = "grpKNXSecureRouting";
            this.grpKNXSecureRouting.TabStop = false;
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
            // txtPassKeyringRouting
            // 
            resources.ApplyResources(this.txtPassKeyringRouting, "txtPassKeyringRouting");
            this.txtPassKeyringRouting.MenuManager = this.ribbon;
            this.txtPassKeyringRouting.Name = "txtPassKeyringRouting";
            this.txtPassKeyringRouting.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtPassKeyringRouting.Properties.Appearance.Font")));
            this.txtPassKeyringRouting.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtPassKeyringRouting.Properties.Appearance.Options.UseFont = true;
            this.txtPassKeyringRouting.Properties.Appearance.Options.UseForeColor = true;
            this.txtPassKeyringRouting.Properties.PasswordChar = '*';
            this.txtPassKeyringRouting.EditValueChanged += new System.EventHandler(this.txtPassKeyringRouting_EditValueChanged);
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
            // txtPhysicalAddressInterfaceRouting
            // 
            resources.ApplyResources(this.txtPhysicalAddressInterfaceRouting, "txtPhysicalAddressInterfaceRouting");
            this.txtPhysicalAddressInterfaceRouting.MenuManager = this.ribbon;
            this.txtPhysicalAddressInterfaceRouting.Name = "txtPhysicalAddressInterfaceRouting";
            this.txtPhysicalAddressInterfaceRouting.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtPhysicalAddressInterfaceRouting.Properties.Appearance.Font")));
            this.txtPhysicalAddressInterfaceRouting.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtPhysicalAddressInterfaceRouting.Properties.Appearance.Options.UseFont = true;
            this.txtPhysicalAddressInterfaceRouting.Properties.Appearance.Options.UseForeColor = true;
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
            // btnFileKeyringChooserRouting
            // 
            this.btnFileKeyringChooserRouting.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnFileKeyringChooserRouting.Appearance.Font")));
            this.btnFileKeyringChooserRouting.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnFileKeyringChooserRouting.Appearance.Options.UseFont = true;
            this.btnFileKeyringChooserRouting.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnFileKeyringChooserRouting, "btnFileKeyringChooserRouting");
            this.btnFileKeyringChooserRouting.Name = "btnFileKeyringChooserRouting";
            this.btnFileKeyringChooserRouting.Click += new System.EventHandler(this.btnFileKeyringChooserRouting_Click);
            // 
            // lblFileKeyRingRouting
            // 
            this.lblFileKeyRingRouting.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblFileKeyRingRouting.Appearance.Font")));
            this.lblFileKeyRingRouting.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblFileKeyRingRouting.Appearance.Options.UseFont = true;
            this.lblFileKeyRingRouting.Appearance.Options.UseForeColor = true;
            this.lblFileKeyRingRouting.Appearance.Options.UseTextOptions = true;
            this.lblFileKeyRingRouting.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.lblFileKeyRingRouting, "lblFileKeyRingRouting");
            this.lblFileKeyRingRouting.Name = "lblFileKeyRingRouting";
            // 
            // cmbRoutingNetwork
            // 
            resources.ApplyResources(this.cmbRoutingNetwork, "cmbRoutingNetwork");
            this.cmbRoutingNetwork.Name = "cmbRoutingNetwork";
            this.cmbRoutingNetwork.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cmbRoutingNetwork.Properties.Appearance.Font")));
            this.cmbRoutingNetwork.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cmbRoutingNetwork.Properties.Appearance.Options.UseFont = true;
            this.cmbRoutingNetwork.Properties.Appearance.Options.UseForeColor = true;
            this.cmbRoutingNetwork.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbRoutingNetwork.Properties.Buttons"))))});
            this.cmbRoutingNetwork.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cmbRoutingNetwork.SelectedIndexChanged += new System.EventHandler(this.cmbRoutingNetwork_SelectedIndexChanged);
            // 
            // txtRoutingPort
            // 
            resources.ApplyResources(this.txtRoutingPort, "txtRoutingPort");
            this.txtRoutingPort.MenuManager = this.ribbon;
            this.txtRoutingPort.Name = "txtRoutingPort";
            this.txtRoutingPort.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtRoutingPort.Properties.Appearance.Font")));
            this.txtRoutingPort.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtRoutingPort.Properties.Appearance.Options.UseFont = true;
            this.txtRoutingPort.Properties.Appearance.Options.UseForeColor = true;
            this.txtRoutingPort.Properties.Mask.EditMask = resources.GetString("txtRoutingPort.Properties.Mask.EditMask");
            // 
            // lblSMTPPort
            // 
            this.lblSMTPPort.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSMTPPort.Appearance.Font")));
            this.lblSMTPPort.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblSMTPPort.Appearance.Options.UseFont = true;
            this.lblSMTPPort.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblSMTPPort, "lblSMTPPort");
            this.lblSMTPPort.Name = "lblSMTPPort";
            // 
            // txtRoutingMulticast
            // 
            resources.ApplyResources(this.txtRoutingMulticast, "txtRoutingMulticast");
            this.txtRoutingMulticast.MenuManager = this.ribbon;
            this.txtRoutingMulticast.Name = "txtRoutingMulticast";
            this.txtRoutingMulticast.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtRoutingMulticast.Properties.Appearance.Font")));
            this.txtRoutingMulticast.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtRoutingMulticast.Properties.Appearance.Options.UseFont = true;
            this.txtRoutingMulticast.Properties.Appearance.Options.UseForeColor = true;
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
            // navBarGroupControlContainer4
            // 
            this.navBarGroupControlContainer4.Controls.Add(this.chkSecureEnabled);
            this.navBarGroupControlContainer4.Controls.Add(this.txtIPAddress);
            this.navBarGroupControlContainer4.Controls.Add(this.txtIPPort);
            this.navBarGroupControlContainer4.Controls.Add(this.cmbIPDevice);
            this.navBarGroupControlContainer4.Controls.Add(this.txtIPMAC);
            this.navBarGroupControlContainer4.Controls.Add(this.labelControl9);
            this.navBarGroupControlContainer4.Controls.Add(this.txtIPName);
            this.navBarGroupControlContainer4.Controls.Add(this.labelControl8);
            this.navBarGroupControlContainer4.Controls.Add(this.chkIPNAT);
            this.navBarGroupControlContainer4.Controls.Add(this.labelControl5);
            this.navBarGroupControlContainer4.Controls.Add(this.labelControl6);
            this.navBarGroupControlContainer4.Controls.Add(this.labelControl7);
            this.navBarGroupControlContainer4.Controls.Add(this.grpKNXSecure);
            this.navBarGroupControlContainer4.Name = "navBarGroupControlContainer4";
            resources.ApplyResources(this.navBarGroupControlContainer4, "navBarGroupControlContainer4");
            // 
            // chkSecureEnabled
            // 
            resources.ApplyResources(this.chkSecureEnabled, "chkSecureEnabled");
            this.chkSecureEnabled.MenuManager = this.ribbon;
            this.chkSecureEnabled.Name = "chkSecureEnabled";
            this.chkSecureEnabled.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.chkSecureEnabled.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkSecureEnabled.Properties.Appearance.Font")));
            this.chkSecureEnabled.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkSecureEnabled.Properties.Appearance.Options.UseBackColor = true;
            this.chkSecureEnabled.Properties.Appearance.Options.UseFont = true;
            this.chkSecureEnabled.Properties.Appearance.Options.UseForeColor = true;
            this.chkSecureEnabled.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkSecureEnabled.Properties.AppearanceDisabled.Font")));
            this.chkSecureEnabled.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkSecureEnabled.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkSecureEnabled.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkSecureEnabled.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkSecureEnabled.Properties.AppearanceFocused.Font")));
            this.chkSecureEnabled.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkSecureEnabled.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkSecureEnabled.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkSecureEnabled.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkSecureEnabled.Properties.AppearanceReadOnly.Font")));
            this.chkSecureEnabled.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkSecureEnabled.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkSecureEnabled.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkSecureEnabled.Properties.AutoWidth = true;
            this.chkSecureEnabled.Properties.Caption = resources.GetString("chkSecureEnabled.Properties.Caption");
            this.chkSecureEnabled.CheckedChanged += new System.EventHandler(this.chkSecureEnabled_CheckedChanged);
            // 
            // txtIPAddress
            // 
            resources.ApplyResources(this.txtIPAddress, "txtIPAddress");
            this.txtIPAddress.MenuManager = this.ribbon;
            this.txtIPAddress.Name = "txtIPAddress";
            this.txtIPAddress.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtIPAddress.Properties.Appearance.Font")));
            this.txtIPAddress.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtIPAddress.Properties.Appearance.Options.UseFont = true;
            this.txtIPAddress.Properties.Appearance.Options.UseForeColor = true;
            // 
            // txtIPPort
            // 
            resources.ApplyResources(this.txtIPPort, "txtIPPort");
            this.txtIPPort.MenuManager = this.ribbon;
            this.txtIPPort.Name = "txtIPPort";
            this.txtIPPort.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtIPPort.Properties.Appearance.Font")));
            this.txtIPPort.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtIPPort.Properties.Appearance.Options.UseFont = true;
            this.txtIPPort.Properties.Appearance.Options.UseForeColor = true;
            this.txtIPPort.Properties.Mask.EditMask = resources.GetString("txtIPPort.Properties.Mask.EditMask");
            // 
            // cmbIPDevice
            // 
            resources.ApplyResources(this.cmbIPDevice, "cmbIPDevice");
            this.cmbIPDevice.Name = "cmbIPDevice";
            this.cmbIPDevice.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cmbIPDevice.Properties.Appearance.Font")));
            this.cmbIPDevice.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cmbIPDevice.Properties.Appearance.Options.UseFont = true;
            this.cmbIPDevice.Properties.Appearance.Options.UseForeColor = true;
            this.cmbIPDevice.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbIPDevice.Properties.Buttons"))))});
            this.cmbIPDevice.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cmbIPDevice.SelectedIndexChanged += new System.EventHandler(this.cmbIPDevice_SelectedIndexChanged);
            // 
            // txtIPMAC
            // 
            resources.ApplyResources(this.txtIPMAC, "txtIPMAC");
            this.txtIPMAC.MenuManager = this.ribbon;
            this.txtIPMAC.Name = "txtIPMAC";
            this.txtIPMAC.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtIPMAC.Properties.Appearance.Font")));
            this.txtIPMAC.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtIPMAC.Properties.Appearance.Options.UseFont = true;
            this.txtIPMAC.Properties.Appearance.Options.UseForeColor = true;
            this.txtIPMAC.Properties.ReadOnly = true;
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
            // txtIPName
            // 
            resources.ApplyResources(this.txtIPName, "txtIPName");
            this.txtIPName.MenuManager = this.ribbon;
            this.txtIPName.Name = "txtIPName";
            this.txtIPName.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtIPName.Properties.Appearance.Font")));
            this.txtIPName.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtIPName.Properties.Appearance.Options.UseFont = true;
            this.txtIPName.Properties.Appearance.Options.UseForeColor = true;
            this.txtIPName.Properties.ReadOnly = true;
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
            // chkIPNAT
            // 
            resources.ApplyResources(this.chkIPNAT, "chkIPNAT");
            this.chkIPNAT.MenuManager = this.ribbon;
            this.chkIPNAT.Name = "chkIPNAT";
            this.chkIPNAT.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkIPNAT.Properties.Appearance.Font")));
            this.chkIPNAT.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkIPNAT.Properties.Appearance.Options.UseFont = true;
            this.chkIPNAT.Properties.Appearance.Options.UseForeColor = true;
            this.chkIPNAT.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkIPNAT.Properties.AppearanceDisabled.Font")));
            this.chkIPNAT.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkIPNAT.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkIPNAT.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkIPNAT.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkIPNAT.Properties.AppearanceFocused.Font")));
            this.chkIPNAT.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkIPNAT.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkIPNAT.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkIPNAT.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkIPNAT.Properties.AppearanceReadOnly.Font")));
            this.chkIPNAT.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkIPNAT.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkIPNAT.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkIPNAT.Properties.AutoWidth = true;
            this.chkIPNAT.Properties.Caption = resources.GetString("chkIPNAT.Properties.Caption");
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
            // labelControl6
            // 
            this.labelControl6.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl6.Appearance.Font")));
            this.labelControl6.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl6.Appearance.Options.UseFont = true;
            this.labelControl6.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl6, "labelControl6");
            this.labelControl6.Name = "labelControl6";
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
            // grpKNXSecure
            // 
            this.grpKNXSecure.Controls.Add(this.labelControl12);
            this.grpKNXSecure.Controls.Add(this.txtPassKeyring);
            this.grpKNXSecure.Controls.Add(this.labelControl11);
            this.grpKNXSecure.Controls.Add(this.txtPhysicalAddressInterface);
            this.grpKNXSecure.Controls.Add(this.labelControl10);
            this.grpKNXSecure.Controls.Add(this.btnFileKeyringChooser);
            this.grpKNXSecure.Controls.Add(this.lblFileKeyRing);
            resources.ApplyResources(this.grpKNXSecure, "grpKNXSecure");
            this.grpKNXSecure.Name = "grpKNXSecure";
            this.grpKNXSecure.TabStop = false;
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
            // txtPassKeyring
            // 
            resources.ApplyResources(this.txtPassKeyring, "txtPassKeyring");
            this.txtPassKeyring.MenuManager = this.ribbon;
            this.txtPassKeyring.Name = "txtPassKeyring";
            this.txtPassKeyring.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtPassKeyring.Properties.Appearance.Font")));
            this.txtPassKeyring.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtPassKeyring.Properties.Appearance.Options.UseFont = true;
            this.txtPassKeyring.Properties.Appearance.Options.UseForeColor = true;
            this.txtPassKeyring.Properties.PasswordChar = '*';
            this.txtPassKeyring.EditValueChanged += new System.EventHandler(this.txtPassKeyring_EditValueChanged);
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
            // txtPhysicalAddressInterface
            // 
            resources.ApplyResources(this.txtPhysicalAddressInterface, "txtPhysicalAddressInterface");
            this.txtPhysicalAddressInterface.MenuManager = this.ribbon;
            this.txtPhysicalAddressInterface.Name = "txtPhysicalAddressInterface";
            this.txtPhysicalAddressInterface.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtPhysicalAddressInterface.Properties.Appearance.Font")));
            this.txtPhysicalAddressInterface.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtPhysicalAddressInterface.Properties.Appearance.Options.UseFont = true;
            this.txtPhysicalAddressInterface.Properties.Appearance.Options.UseForeColor = true;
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
            // btnFileKeyringChooser
            // 
            this.btnFileKeyringChooser.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnFileKeyringChooser.Appearance.Font")));
            this.btnFileKeyringChooser.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnFileKeyringChooser.Appearance.Options.UseFont = true;
            this.btnFileKeyringChooser.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnFileKeyringChooser, "btnFileKeyringChooser");
            this.btnFileKeyringChooser.Name = "btnFileKeyringChooser";
            this.btnFileKeyringChooser.Click += new System.EventHandler(this.btnFileKeyringChooser_Click);
            // 
            // lblFileKeyRing
            // 
            this.lblFileKeyRing.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblFileKeyRing.Appearance.Font")));
            this.lblFileKeyRing.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblFileKeyRing.Appearance.Options.UseFont = true;
            this.lblFileKeyRing.Appearance.Options.UseForeColor = true;
            this.lblFileKeyRing.Appearance.Options.UseTextOptions = true;
            this.lblFileKeyRing.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.lblFileKeyRing, "lblFileKeyRing");
            this.lblFileKeyRing.Name = "lblFileKeyRing";
            // 
            // navBarGroup1
            // 
            resources.ApplyResources(this.navBarGroup1, "navBarGroup1");
            this.navBarGroup1.ControlContainer = this.navBarGroupControlContainer2;
            this.navBarGroup1.GroupClientHeight = 61;
            this.navBarGroup1.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.navBarGroup1.Name = "navBarGroup1";
            // 
            // navBarGroup2
            // 
            resources.ApplyResources(this.navBarGroup2, "navBarGroup2");
            this.navBarGroup2.ControlContainer = this.navBarGroupControlContainer3;
            this.navBarGroup2.GroupClientHeight = 166;
            this.navBarGroup2.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.navBarGroup2.Name = "navBarGroup2";
            // 
            // navBarGroup3
            // 
            resources.ApplyResources(this.navBarGroup3, "navBarGroup3");
            this.navBarGroup3.ControlContainer = this.navBarGroupControlContainer4;
            this.navBarGroup3.Expanded = true;
            this.navBarGroup3.GroupClientHeight = 225;
            this.navBarGroup3.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.navBarGroup3.Name = "navBarGroup3";
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnConfirmation);
            this.panelControl1.Controls.Add(this.btnEsc);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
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
            // KNXConfiguration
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
            this.MinimizeBox = false;
            this.Name = "KNXConfiguration";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.KNXConfiguration_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl1)).EndInit();
            this.navBarControl1.ResumeLayout(false);
            this.navBarGroupControlContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cmbKind.Properties)).EndInit();
            this.navBarGroupControlContainer2.ResumeLayout(false);
            this.navBarGroupControlContainer2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbUsbDevice.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUsbAddress.Properties)).EndInit();
            this.navBarGroupControlContainer3.ResumeLayout(false);
            this.navBarGroupControlContainer3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkRoutingSecure.Properties)).EndInit();
            this.grpKNXSecureRouting.ResumeLayout(false);
            this.grpKNXSecureRouting.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassKeyringRouting.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPhysicalAddressInterfaceRouting.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbRoutingNetwork.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRoutingPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRoutingMulticast.Properties)).EndInit();
            this.navBarGroupControlContainer4.ResumeLayout(false);
            this.navBarGroupControlContainer4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkSecureEnabled.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtIPAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtIPPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbIPDevice.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtIPMAC.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtIPName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIPNAT.Properties)).EndInit();
            this.grpKNXSecure.ResumeLayout(false);
            this.grpKNXSecure.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassKeyring.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPhysicalAddressInterface.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraNavBar.NavBarControl navBarControl1;
        private DevExpress.XtraNavBar.NavBarGroup nvgGeneral;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton btnConfirmation;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer1;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer2;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup1;
        private DevExpress.XtraEditors.LookUpEdit cmbKind;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.TextEdit txtUsbAddress;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer3;
        private DevExpress.XtraEditors.TextEdit txtRoutingMulticast;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup2;
        private DevExpress.XtraEditors.TextEdit txtRoutingPort;
        private DevExpress.XtraEditors.LabelControl lblSMTPPort;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer4;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup3;
        private DevExpress.XtraEditors.TextEdit txtIPMAC;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.TextEdit txtIPName;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.CheckEdit chkIPNAT;
        private DevExpress.XtraEditors.ComboBoxEdit cmbUsbDevice;
        private DevExpress.XtraEditors.ComboBoxEdit cmbRoutingNetwork;
        private DevExpress.XtraEditors.ComboBoxEdit cmbIPDevice;
        private DevExpress.XtraEditors.TextEdit txtIPAddress;
        private DevExpress.XtraEditors.TextEdit txtIPPort;
        private DevExpress.XtraEditors.CheckEdit chkSecureEnabled;
        private System.Windows.Forms.GroupBox grpKNXSecure;
        private DevExpress.XtraEditors.TextEdit txtPassKeyring;
        private DevExpress.XtraEditors.LabelControl labelControl11;
        private DevExpress.XtraEditors.TextEdit txtPhysicalAddressInterface;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.SimpleButton btnFileKeyringChooser;
        private DevExpress.XtraEditors.LabelControl lblFileKeyRing;
        private DevExpress.XtraEditors.LabelControl labelControl12;
        private System.Windows.Forms.OpenFileDialog OpenKeyRingFileDialog;
        private System.Windows.Forms.GroupBox grpKNXSecureRouting;
        private DevExpress.XtraEditors.LabelControl labelControl13;
        private DevExpress.XtraEditors.TextEdit txtPassKeyringRouting;
        private DevExpress.XtraEditors.LabelControl labelControl14;
        private DevExpress.XtraEditors.TextEdit txtPhysicalAddressInterfaceRouting;
        private DevExpress.XtraEditors.LabelControl labelControl15;
        private DevExpress.XtraEditors.SimpleButton btnFileKeyringChooserRouting;
        private DevExpress.XtraEditors.LabelControl lblFileKeyRingRouting;
        private DevExpress.XtraEditors.CheckEdit chkRoutingSecure;
    }
}
