namespace Melveto.WCS.Package
{
    public partial class Configuration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Configuration));
            // 
            // trlAree
            // 
            this.trlAree.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.trlAree_FocusedNodeChanged);
            this.trlAree.DragDrop += new System.Windows.Forms.DragEventHandler(this.trlAree_DragDrop);
            this.trlAree.DragOver += new System.Windows.Forms.DragEventHandler(this.trlAree_DragOver);
            this.trlAree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trlAree_MouseDown);

            this.pnDetails.Controls.Add(this.pnnvgDetails);
            this.pnDetails.Controls.Add(this.pnButtons1);
            this.pnDetails.Controls.Add(this.pnButtons3);
            this.pnDetails.Controls.Add(this.pnButtons4);
            this.pnDetails.Controls.Add(this.pnButtons2);
            resources.ApplyResources(this.pnDetails, "pnDetails");
            this.pnDetails.Name = "pnDetails";
            // 
            // pnnvgDetails
            // 
            this.pnnvgDetails.Controls.Add(this.nvgDetails);
            resources.ApplyResources(this.pnnvgDetails, "pnnvgDetails");
            this.pnnvgDetails.Name = "pnnvgDetails";
            // 
            // nvgDetails
            // 
            this.nvgDetails.ActiveGroup = this.nvgAreaDetail;
            this.nvgDetails.ContentButtonHint = null;
            this.nvgDetails.Controls.Add(this.navBarGroupControlContainer1);
            this.nvgDetails.Controls.Add(this.navBarGroupControlContainer2);
            this.nvgDetails.Controls.Add(this.deviceContainer);
            this.nvgDetails.Controls.Add(this.navBarGroupControlContainer4);
            this.nvgDetails.Controls.Add(this.navBarGroupControlContainer5);
            this.nvgDetails.Controls.Add(this.navBarGroupControlContainer6);
            resources.ApplyResources(this.nvgDetails, "nvgDetails");
            this.nvgDetails.DragDropFlags = DevExpress.XtraNavBar.NavBarDragDrop.None;
            this.nvgDetails.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.nvgAreaDetail,
            this.nvgEnvironmentDetail,
            this.nvgDeviceDetail,
            this.nvgAddressObjectDetail,
            this.nvgMasterZone,
            this.nvgMasterFunction});
            this.nvgDetails.Items.AddRange(new DevExpress.XtraNavBar.NavBarItem[] {
            this.navBarItem1});
            this.nvgDetails.Name = "nvgDetails";
            this.nvgDetails.NavigationPaneMaxVisibleGroups = 1;
            this.nvgDetails.NavigationPaneOverflowPanelUseSmallImages = false;
            this.nvgDetails.OptionsNavPane.ExpandedWidth = ((int)(resources.GetObject("resource.ExpandedWidth")));
            this.nvgDetails.OptionsNavPane.ShowExpandButton = false;
            this.nvgDetails.OptionsNavPane.ShowOverflowPanel = false;
            this.nvgDetails.OptionsNavPane.ShowSplitter = false;
            this.nvgDetails.ShowGroupHint = false;
            this.nvgDetails.ShowLinkHint = false;
            // 
            // nvgAreaDetail
            // 
            this.nvgAreaDetail.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("nvgAreaDetail.Appearance.Font")));
            this.nvgAreaDetail.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.nvgAreaDetail, "nvgAreaDetail");
            this.nvgAreaDetail.ControlContainer = this.navBarGroupControlContainer1;
            this.nvgAreaDetail.GroupClientHeight = 38;
            this.nvgAreaDetail.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nvgAreaDetail.Name = "nvgAreaDetail";
            this.nvgAreaDetail.ItemChanged += new System.EventHandler(this.nvgAreaDetail_ItemChanged);
            // 
            // navBarGroupControlContainer1
            // 
            this.navBarGroupControlContainer1.Controls.Add(this.lblAreaName);
            this.navBarGroupControlContainer1.Controls.Add(this.txtAreaName);
            resources.ApplyResources(this.navBarGroupControlContainer1, "navBarGroupControlContainer1");
            this.navBarGroupControlContainer1.Name = "navBarGroupControlContainer1";
            // 
            // lblAreaName
            // 
            this.lblAreaName.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblAreaName.Appearance.Font")));
            this.lblAreaName.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblAreaName.Appearance.Options.UseFont = true;
            this.lblAreaName.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblAreaName, "lblAreaName");
            this.lblAreaName.Name = "lblAreaName";
            // 
            // txtAreaName
            // 
            resources.ApplyResources(this.txtAreaName, "txtAreaName");
            this.txtAreaName.Name = "txtAreaName";
            this.txtAreaName.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtAreaName.Properties.Appearance.Font")));
            this.txtAreaName.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtAreaName.Properties.Appearance.Options.UseFont = true;
            this.txtAreaName.Properties.Appearance.Options.UseForeColor = true;
            this.txtAreaName.EditValueChanged += new System.EventHandler(this.txtSelectedArea_EditValueChanged);
            // 
            // navBarGroupControlContainer2
            // 
            this.navBarGroupControlContainer2.Controls.Add(this.lblEnvironmentDescription);
            this.navBarGroupControlContainer2.Controls.Add(this.txtEnvironmentDescription);
            this.navBarGroupControlContainer2.Controls.Add(this.lblEnvironmentNumber);
            this.navBarGroupControlContainer2.Controls.Add(this.txtEnvironmentNumber);
            this.navBarGroupControlContainer2.Controls.Add(this.cmbEnvironmentKind);
            this.navBarGroupControlContainer2.Controls.Add(this.lblEnvironmentName);
            this.navBarGroupControlContainer2.Controls.Add(this.lblEnvironmentKind);
            this.navBarGroupControlContainer2.Controls.Add(this.txtEnvironmentName);
            resources.ApplyResources(this.navBarGroupControlContainer2, "navBarGroupControlContainer2");
            this.navBarGroupControlContainer2.Name = "navBarGroupControlContainer2";
            // 
            // lblEnvironmentDescription
            // 
            this.lblEnvironmentDescription.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblEnvironmentDescription.Appearance.Font")));
            this.lblEnvironmentDescription.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblEnvironmentDescription.Appearance.Options.UseFont = true;
            this.lblEnvironmentDescription.Appearance.Options.UseForeColor = true;
            this.lblEnvironmentDescription.Appearance.Options.UseTextOptions = true;
            this.lblEnvironmentDescription.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblEnvironmentDescription, "lblEnvironmentDescription");
            this.lblEnvironmentDescription.Name = "lblEnvironmentDescription";
            // 
            // txtEnvironmentDescription
            // 
            resources.ApplyResources(this.txtEnvironmentDescription, "txtEnvironmentDescription");
            this.txtEnvironmentDescription.Name = "txtEnvironmentDescription";
            this.txtEnvironmentDescription.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtEnvironmentDescription.Properties.Appearance.Font")));
            this.txtEnvironmentDescription.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtEnvironmentDescription.Properties.Appearance.Options.UseFont = true;
            this.txtEnvironmentDescription.Properties.Appearance.Options.UseForeColor = true;
            this.txtEnvironmentDescription.Properties.MaxLength = 1024;
            this.txtEnvironmentDescription.EditValueChanged += new System.EventHandler(this.txtEnvironmentDescription_EditValueChanged);
            // 
            // lblEnvironmentNumber
            // 
            this.lblEnvironmentNumber.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblEnvironmentNumber.Appearance.Font")));
            this.lblEnvironmentNumber.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblEnvironmentNumber.Appearance.Options.UseFont = true;
            this.lblEnvironmentNumber.Appearance.Options.UseForeColor = true;
            this.lblEnvironmentNumber.Appearance.Options.UseTextOptions = true;
            this.lblEnvironmentNumber.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblEnvironmentNumber, "lblEnvironmentNumber");
            this.lblEnvironmentNumber.Name = "lblEnvironmentNumber";
            // 
            // txtEnvironmentNumber
            // 
            resources.ApplyResources(this.txtEnvironmentNumber, "txtEnvironmentNumber");
            this.txtEnvironmentNumber.Name = "txtEnvironmentNumber";
            this.txtEnvironmentNumber.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtEnvironmentNumber.Properties.Appearance.Font")));
            this.txtEnvironmentNumber.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtEnvironmentNumber.Properties.Appearance.Options.UseFont = true;
            this.txtEnvironmentNumber.Properties.Appearance.Options.UseForeColor = true;
            this.txtEnvironmentNumber.Properties.MaxLength = 10;
            this.txtEnvironmentNumber.EditValueChanged += new System.EventHandler(this.txtNRoom_EditValueChanged);
            this.txtEnvironmentNumber.Leave += new System.EventHandler(this.txtNRoom_Leave);
            // 
            // cmbEnvironmentKind
            // 
            resources.ApplyResources(this.cmbEnvironmentKind, "cmbEnvironmentKind");
            this.cmbEnvironmentKind.Name = "cmbEnvironmentKind";
            this.cmbEnvironmentKind.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cmbEnvironmentKind.Properties.Appearance.Font")));
            this.cmbEnvironmentKind.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cmbEnvironmentKind.Properties.Appearance.Options.UseFont = true;
            this.cmbEnvironmentKind.Properties.Appearance.Options.UseForeColor = true;
            this.cmbEnvironmentKind.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbEnvironmentKind.Properties.Buttons"))))});
            this.cmbEnvironmentKind.Properties.Items.AddRange(new object[] {
            resources.GetString("cmbEnvironmentKind.Properties.Items"),
            resources.GetString("cmbEnvironmentKind.Properties.Items1"),
            resources.GetString("cmbEnvironmentKind.Properties.Items2"),
            resources.GetString("cmbEnvironmentKind.Properties.Items3")});
            this.cmbEnvironmentKind.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cmbEnvironmentKind.TextChanged += new System.EventHandler(this.cboTypeEnvironment_TextChanged);
            // 
            // lblEnvironmentName
            // 
            this.lblEnvironmentName.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblEnvironmentName.Appearance.Font")));
            this.lblEnvironmentName.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblEnvironmentName.Appearance.Options.UseFont = true;
            this.lblEnvironmentName.Appearance.Options.UseForeColor = true;
            this.lblEnvironmentName.Appearance.Options.UseTextOptions = true;
            this.lblEnvironmentName.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblEnvironmentName, "lblEnvironmentName");
            this.lblEnvironmentName.Name = "lblEnvironmentName";
            // 
            // lblEnvironmentKind
            // 
            this.lblEnvironmentKind.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblEnvironmentKind.Appearance.Font")));
            this.lblEnvironmentKind.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblEnvironmentKind.Appearance.Options.UseFont = true;
            this.lblEnvironmentKind.Appearance.Options.UseForeColor = true;
            this.lblEnvironmentKind.Appearance.Options.UseTextOptions = true;
            this.lblEnvironmentKind.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblEnvironmentKind, "lblEnvironmentKind");
            this.lblEnvironmentKind.Name = "lblEnvironmentKind";
            // 
            // txtEnvironmentName
            // 
            resources.ApplyResources(this.txtEnvironmentName, "txtEnvironmentName");
            this.txtEnvironmentName.Name = "txtEnvironmentName";
            this.txtEnvironmentName.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtEnvironmentName.Properties.Appearance.Font")));
            this.txtEnvironmentName.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtEnvironmentName.Properties.Appearance.Options.UseFont = true;
            this.txtEnvironmentName.Properties.Appearance.Options.UseForeColor = true;
            this.txtEnvironmentName.EditValueChanged += new System.EventHandler(this.txtSelectedEnvironment_EditValueChanged);
            // 
            // deviceContainer
            // 
            this.deviceContainer.Controls.Add(this.txtSaltoDeviceNumber);
            this.deviceContainer.Controls.Add(this.lblSaltoDeviceNumber);
            this.deviceContainer.Controls.Add(this.txtDoorID);
            this.deviceContainer.Controls.Add(this.lblDoorID);
            this.deviceContainer.Controls.Add(this.btnRele2);
            this.deviceContainer.Controls.Add(this.btnRele1);
            this.deviceContainer.Controls.Add(this.lblRele2);
            this.deviceContainer.Controls.Add(this.txtRele2);
            this.deviceContainer.Controls.Add(this.lblRele1);
            this.deviceContainer.Controls.Add(this.txtRele1);
            this.deviceContainer.Controls.Add(this.chkNeutralZoneB);
            this.deviceContainer.Controls.Add(this.chkNeutralZoneA);
            this.deviceContainer.Controls.Add(this.lblNeutralZone);
            this.deviceContainer.Controls.Add(this.txtDeviceDescription);
            this.deviceContainer.Controls.Add(this.lblDeviceDescription);
            this.deviceContainer.Controls.Add(this.lblDeviceName);
            this.deviceContainer.Controls.Add(this.txtDeviceName);
            this.deviceContainer.Controls.Add(this.lblDeviceDescriptionAH);
            this.deviceContainer.Controls.Add(this.txtDeviceDescriptionAH);
            this.deviceContainer.Controls.Add(this.lblDeviceDescriptionH);
            this.deviceContainer.Controls.Add(this.txtDeviceDescriptionH);
            this.deviceContainer.Controls.Add(this.lblDeviceDescriptionG);
            this.deviceContainer.Controls.Add(this.txtDeviceDescriptionG);
            this.deviceContainer.Controls.Add(this.lblDeviceDescriptionF);
            this.deviceContainer.Controls.Add(this.txtDeviceDescriptionF);
            this.deviceContainer.Controls.Add(this.lblDeviceDescriptionE);
            this.deviceContainer.Controls.Add(this.txtDeviceDescriptionE);
            this.deviceContainer.Controls.Add(this.lblDeviceDescriptionD);
            this.deviceContainer.Controls.Add(this.txtDeviceDescriptionD);
            this.deviceContainer.Controls.Add(this.lblDeviceDescriptionC);
            this.deviceContainer.Controls.Add(this.txtDeviceDescriptionC);
            this.deviceContainer.Controls.Add(this.lblDeviceDescriptionB);
            this.deviceContainer.Controls.Add(this.txtDeviceDescriptionB);
            this.deviceContainer.Controls.Add(this.lblDeviceDescriptionA);
            this.deviceContainer.Controls.Add(this.lblDeviceDescriptions);
            this.deviceContainer.Controls.Add(this.txtDeviceDescriptionA);
            this.deviceContainer.Controls.Add(this.cmbDeviceGuestData);
            this.deviceContainer.Controls.Add(this.lblDeviceGuestData);
            this.deviceContainer.Controls.Add(this.cmbDeviceAccessCode);
            this.deviceContainer.Controls.Add(this.lblDeviceAccessCode);
            resources.ApplyResources(this.deviceContainer, "deviceContainer");
            this.deviceContainer.Name = "deviceContainer";
            this.deviceContainer.Click += new System.EventHandler(this.deviceContainer_Click);
            // 
            // txtSaltoDeviceNumber
            // 
            resources.ApplyResources(this.txtSaltoDeviceNumber, "txtSaltoDeviceNumber");
            this.txtSaltoDeviceNumber.Name = "txtSaltoDeviceNumber";
            this.txtSaltoDeviceNumber.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtSaltoDeviceNumber.Properties.Appearance.Font")));
            this.txtSaltoDeviceNumber.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtSaltoDeviceNumber.Properties.Appearance.Options.UseFont = true;
            this.txtSaltoDeviceNumber.Properties.Appearance.Options.UseForeColor = true;
            this.txtSaltoDeviceNumber.Properties.MaxLength = 50;
            this.txtSaltoDeviceNumber.Tag = "0";
            this.txtSaltoDeviceNumber.Leave += new System.EventHandler(this.txtSaltoDeviceNumber_Leave);
            // 
            // lblSaltoDeviceNumber
            // 
            this.lblSaltoDeviceNumber.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblSaltoDeviceNumber.Appearance.Options.UseFont = true;
            this.lblSaltoDeviceNumber.Appearance.Options.UseForeColor = true;
            this.lblSaltoDeviceNumber.Appearance.Options.UseTextOptions = true;
            this.lblSaltoDeviceNumber.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblSaltoDeviceNumber, "lblSaltoDeviceNumber");
            this.lblSaltoDeviceNumber.Name = "lblSaltoDeviceNumber";
            // 
            // txtDoorID
            // 
            resources.ApplyResources(this.txtDoorID, "txtDoorID");
            this.txtDoorID.Name = "txtDoorID";
            this.txtDoorID.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDoorID.Properties.Appearance.Font")));
            this.txtDoorID.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDoorID.Properties.Appearance.Options.UseFont = true;
            this.txtDoorID.Properties.Appearance.Options.UseForeColor = true;
            this.txtDoorID.Tag = "0";
            this.txtDoorID.Leave += new System.EventHandler(this.txtDoorID_Leave);
            // 
            // lblDoorID
            // 
            this.lblDoorID.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblDoorID.Appearance.Options.UseFont = true;
            this.lblDoorID.Appearance.Options.UseForeColor = true;
            this.lblDoorID.Appearance.Options.UseTextOptions = true;
            this.lblDoorID.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblDoorID, "lblDoorID");
            this.lblDoorID.Name = "lblDoorID";
            // 
            // btnRele2
            // 
            this.btnRele2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnRele2.Appearance.Font")));
            this.btnRele2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnRele2.Appearance.Options.UseFont = true;
            this.btnRele2.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnRele2, "btnRele2");
            this.btnRele2.Name = "btnRele2";
            this.btnRele2.Click += new System.EventHandler(this.btnRele2_Click);
            // 
            // btnRele1
            // 
            this.btnRele1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnRele1.Appearance.Font")));
            this.btnRele1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnRele1.Appearance.Options.UseFont = true;
            this.btnRele1.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnRele1, "btnRele1");
            this.btnRele1.Name = "btnRele1";
            this.btnRele1.Click += new System.EventHandler(this.btnRele1_Click);
            // 
            // lblRele2
            // 
            this.lblRele2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblRele2.Appearance.Font")));
            this.lblRele2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblRele2.Appearance.Options.UseFont = true;
            this.lblRele2.Appearance.Options.UseForeColor = true;
            this.lblRele2.Appearance.Options.UseTextOptions = true;
            this.lblRele2.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblRele2, "lblRele2");
            this.lblRele2.Name = "lblRele2";
            // 
            // txtRele2
            // 
            resources.ApplyResources(this.txtRele2, "txtRele2");
            this.txtRele2.Name = "txtRele2";
            this.txtRele2.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtRele2.Properties.Appearance.Font")));
            this.txtRele2.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtRele2.Properties.Appearance.Options.UseFont = true;
            this.txtRele2.Properties.Appearance.Options.UseForeColor = true;
            this.txtRele2.Properties.ReadOnly = true;
            this.txtRele2.Tag = "5";
            // 
            // lblRele1
            // 
            this.lblRele1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblRele1.Appearance.Font")));
            this.lblRele1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblRele1.Appearance.Options.UseFont = true;
            this.lblRele1.Appearance.Options.UseForeColor = true;
            this.lblRele1.Appearance.Options.UseTextOptions = true;
            this.lblRele1.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblRele1, "lblRele1");
            this.lblRele1.Name = "lblRele1";
            // 
            // txtRele1
            // 
            resources.ApplyResources(this.txtRele1, "txtRele1");
            this.txtRele1.Name = "txtRele1";
            this.txtRele1.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtRele1.Properties.Appearance.Font")));
            this.txtRele1.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtRele1.Properties.Appearance.Options.UseFont = true;
            this.txtRele1.Properties.Appearance.Options.UseForeColor = true;
            this.txtRele1.Properties.ReadOnly = true;
            this.txtRele1.Tag = "4";
            // 
            // chkNeutralZoneB
            // 
            resources.ApplyResources(this.chkNeutralZoneB, "chkNeutralZoneB");
            this.chkNeutralZoneB.MenuManager = this.ribbon;
            this.chkNeutralZoneB.Name = "chkNeutralZoneB";
            this.chkNeutralZoneB.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkNeutralZoneB.Properties.Appearance.Font")));
            this.chkNeutralZoneB.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkNeutralZoneB.Properties.Appearance.Options.UseFont = true;
            this.chkNeutralZoneB.Properties.Appearance.Options.UseForeColor = true;
            this.chkNeutralZoneB.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkNeutralZoneB.Properties.AppearanceDisabled.Font")));
            this.chkNeutralZoneB.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkNeutralZoneB.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkNeutralZoneB.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkNeutralZoneB.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkNeutralZoneB.Properties.AppearanceFocused.Font")));
            this.chkNeutralZoneB.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkNeutralZoneB.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkNeutralZoneB.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkNeutralZoneB.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkNeutralZoneB.Properties.AppearanceReadOnly.Font")));
            this.chkNeutralZoneB.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkNeutralZoneB.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkNeutralZoneB.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkNeutralZoneB.Properties.AutoWidth = true;
            this.chkNeutralZoneB.Properties.Caption = resources.GetString("chkNeutralZoneB.Properties.Caption");
            this.chkNeutralZoneB.CheckedChanged += new System.EventHandler(this.chkNeutralZoneB_CheckedChanged);
            // 
            // chkNeutralZoneA
            // 
            resources.ApplyResources(this.chkNeutralZoneA, "chkNeutralZoneA");
            this.chkNeutralZoneA.MenuManager = this.ribbon;
            this.chkNeutralZoneA.Name = "chkNeutralZoneA";
            this.chkNeutralZoneA.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkNeutralZoneA.Properties.Appearance.Font")));
            this.chkNeutralZoneA.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkNeutralZoneA.Properties.Appearance.Options.UseFont = true;
            this.chkNeutralZoneA.Properties.Appearance.Options.UseForeColor = true;
            this.chkNeutralZoneA.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkNeutralZoneA.Properties.AppearanceDisabled.Font")));
            this.chkNeutralZoneA.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkNeutralZoneA.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkNeutralZoneA.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkNeutralZoneA.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkNeutralZoneA.Properties.AppearanceFocused.Font")));
            this.chkNeutralZoneA.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkNeutralZoneA.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkNeutralZoneA.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkNeutralZoneA.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkNeutralZoneA.Properties.AppearanceReadOnly.Font")));
            this.chkNeutralZoneA.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.chkNeutralZoneA.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkNeutralZoneA.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkNeutralZoneA.Properties.AutoWidth = true;
            this.chkNeutralZoneA.Properties.Caption = resources.GetString("chkNeutralZoneA.Properties.Caption");
            this.chkNeutralZoneA.CheckedChanged += new System.EventHandler(this.chkNeutralZoneA_CheckedChanged);
            // 
            // lblNeutralZone
            // 
            this.lblNeutralZone.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblNeutralZone.Appearance.Font")));
            this.lblNeutralZone.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblNeutralZone.Appearance.Options.UseFont = true;
            this.lblNeutralZone.Appearance.Options.UseForeColor = true;
            this.lblNeutralZone.Appearance.Options.UseTextOptions = true;
            this.lblNeutralZone.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblNeutralZone, "lblNeutralZone");
            this.lblNeutralZone.Name = "lblNeutralZone";
            // 
            // txtDeviceDescription
            // 
            resources.ApplyResources(this.txtDeviceDescription, "txtDeviceDescription");
            this.txtDeviceDescription.Name = "txtDeviceDescription";
            this.txtDeviceDescription.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeviceDescription.Properties.Appearance.Font")));
            this.txtDeviceDescription.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeviceDescription.Properties.Appearance.Options.UseFont = true;
            this.txtDeviceDescription.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeviceDescription.Tag = "0";
            this.txtDeviceDescription.EditValueChanged += new System.EventHandler(this.txtDeviceDescription_EditValueChanged);
            this.txtDeviceDescription.Leave += new System.EventHandler(this.txtDeviceDescription_Leave);
            // 
            // lblDeviceDescription
            // 
            this.lblDeviceDescription.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDeviceDescription.Appearance.Font")));
            this.lblDeviceDescription.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblDeviceDescription.Appearance.Options.UseFont = true;
            this.lblDeviceDescription.Appearance.Options.UseForeColor = true;
            this.lblDeviceDescription.Appearance.Options.UseTextOptions = true;
            this.lblDeviceDescription.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblDeviceDescription, "lblDeviceDescription");
            this.lblDeviceDescription.Name = "lblDeviceDescription";
            // 
            // lblDeviceName
            // 
            this.lblDeviceName.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDeviceName.Appearance.Font")));
            this.lblDeviceName.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblDeviceName.Appearance.Options.UseFont = true;
            this.lblDeviceName.Appearance.Options.UseForeColor = true;
            this.lblDeviceName.Appearance.Options.UseTextOptions = true;
            this.lblDeviceName.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblDeviceName, "lblDeviceName");
            this.lblDeviceName.Name = "lblDeviceName";
            // 
            // txtDeviceName
            // 
            resources.ApplyResources(this.txtDeviceName, "txtDeviceName");
            this.txtDeviceName.Name = "txtDeviceName";
            this.txtDeviceName.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeviceName.Properties.Appearance.Font")));
            this.txtDeviceName.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeviceName.Properties.Appearance.Options.UseFont = true;
            this.txtDeviceName.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeviceName.Properties.ReadOnly = true;
            // 
            // lblDeviceDescriptionAH
            // 
            this.lblDeviceDescriptionAH.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDeviceDescriptionAH.Appearance.Font")));
            this.lblDeviceDescriptionAH.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblDeviceDescriptionAH.Appearance.Options.UseFont = true;
            this.lblDeviceDescriptionAH.Appearance.Options.UseForeColor = true;
            this.lblDeviceDescriptionAH.Appearance.Options.UseTextOptions = true;
            this.lblDeviceDescriptionAH.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblDeviceDescriptionAH, "lblDeviceDescriptionAH");
            this.lblDeviceDescriptionAH.Name = "lblDeviceDescriptionAH";
            // 
            // txtDeviceDescriptionAH
            // 
            resources.ApplyResources(this.txtDeviceDescriptionAH, "txtDeviceDescriptionAH");
            this.txtDeviceDescriptionAH.Name = "txtDeviceDescriptionAH";
            this.txtDeviceDescriptionAH.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeviceDescriptionAH.Properties.Appearance.Font")));
            this.txtDeviceDescriptionAH.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeviceDescriptionAH.Properties.Appearance.Options.UseFont = true;
            this.txtDeviceDescriptionAH.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeviceDescriptionAH.Tag = "9";
            this.txtDeviceDescriptionAH.EditValueChanged += new System.EventHandler(this.txtDeviceDescription_EditValueChanged);
            // 
            // lblDeviceDescriptionH
            // 
            this.lblDeviceDescriptionH.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDeviceDescriptionH.Appearance.Font")));
            this.lblDeviceDescriptionH.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblDeviceDescriptionH.Appearance.Options.UseFont = true;
            this.lblDeviceDescriptionH.Appearance.Options.UseForeColor = true;
            this.lblDeviceDescriptionH.Appearance.Options.UseTextOptions = true;
            this.lblDeviceDescriptionH.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblDeviceDescriptionH, "lblDeviceDescriptionH");
            this.lblDeviceDescriptionH.Name = "lblDeviceDescriptionH";
            // 
            // txtDeviceDescriptionH
            // 
            resources.ApplyResources(this.txtDeviceDescriptionH, "txtDeviceDescriptionH");
            this.txtDeviceDescriptionH.Name = "txtDeviceDescriptionH";
            this.txtDeviceDescriptionH.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeviceDescriptionH.Properties.Appearance.Font")));
            this.txtDeviceDescriptionH.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeviceDescriptionH.Properties.Appearance.Options.UseFont = true;
            this.txtDeviceDescriptionH.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeviceDescriptionH.Tag = "8";
            this.txtDeviceDescriptionH.EditValueChanged += new System.EventHandler(this.txtDeviceDescription_EditValueChanged);
            // 
            // lblDeviceDescriptionG
            // 
            this.lblDeviceDescriptionG.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDeviceDescriptionG.Appearance.Font")));
            this.lblDeviceDescriptionG.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblDeviceDescriptionG.Appearance.Options.UseFont = true;
            this.lblDeviceDescriptionG.Appearance.Options.UseForeColor = true;
            this.lblDeviceDescriptionG.Appearance.Options.UseTextOptions = true;
            this.lblDeviceDescriptionG.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblDeviceDescriptionG, "lblDeviceDescriptionG");
            this.lblDeviceDescriptionG.Name = "lblDeviceDescriptionG";
            // 
            // txtDeviceDescriptionG
            // 
            resources.ApplyResources(this.txtDeviceDescriptionG, "txtDeviceDescriptionG");
            this.txtDeviceDescriptionG.Name = "txtDeviceDescriptionG";
            this.txtDeviceDescriptionG.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeviceDescriptionG.Properties.Appearance.Font")));
            this.txtDeviceDescriptionG.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeviceDescriptionG.Properties.Appearance.Options.UseFont = true;
            this.txtDeviceDescriptionG.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeviceDescriptionG.Tag = "7";
            this.txtDeviceDescriptionG.EditValueChanged += new System.EventHandler(this.txtDeviceDescription_EditValueChanged);
            // 
            // lblDeviceDescriptionF
            // 
            this.lblDeviceDescriptionF.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDeviceDescriptionF.Appearance.Font")));
            this.lblDeviceDescriptionF.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblDeviceDescriptionF.Appearance.Options.UseFont = true;
            this.lblDeviceDescriptionF.Appearance.Options.UseForeColor = true;
            this.lblDeviceDescriptionF.Appearance.Options.UseTextOptions = true;
            this.lblDeviceDescriptionF.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblDeviceDescriptionF, "lblDeviceDescriptionF");
            this.lblDeviceDescriptionF.Name = "lblDeviceDescriptionF";
            // 
            // txtDeviceDescriptionF
            // 
            resources.ApplyResources(this.txtDeviceDescriptionF, "txtDeviceDescriptionF");
            this.txtDeviceDescriptionF.Name = "txtDeviceDescriptionF";
            this.txtDeviceDescriptionF.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeviceDescriptionF.Properties.Appearance.Font")));
            this.txtDeviceDescriptionF.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeviceDescriptionF.Properties.Appearance.Options.UseFont = true;
            this.txtDeviceDescriptionF.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeviceDescriptionF.Tag = "6";
            this.txtDeviceDescriptionF.EditValueChanged += new System.EventHandler(this.txtDeviceDescription_EditValueChanged);
            // 
            // lblDeviceDescriptionE
            // 
            this.lblDeviceDescriptionE.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDeviceDescriptionE.Appearance.Font")));
            this.lblDeviceDescriptionE.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblDeviceDescriptionE.Appearance.Options.UseFont = true;
            this.lblDeviceDescriptionE.Appearance.Options.UseForeColor = true;
            this.lblDeviceDescriptionE.Appearance.Options.UseTextOptions = true;
            this.lblDeviceDescriptionE.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblDeviceDescriptionE, "lblDeviceDescriptionE");
            this.lblDeviceDescriptionE.Name = "lblDeviceDescriptionE";
            // 
            // txtDeviceDescriptionE
            // 
            resources.ApplyResources(this.txtDeviceDescriptionE, "txtDeviceDescriptionE");
            this.txtDeviceDescriptionE.Name = "txtDeviceDescriptionE";
            this.txtDeviceDescriptionE.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeviceDescriptionE.Properties.Appearance.Font")));
            this.txtDeviceDescriptionE.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeviceDescriptionE.Properties.Appearance.Options.UseFont = true;
            this.txtDeviceDescriptionE.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeviceDescriptionE.Tag = "5";
            this.txtDeviceDescriptionE.EditValueChanged += new System.EventHandler(this.txtDeviceDescription_EditValueChanged);
            // 
            // lblDeviceDescriptionD
            // 
            this.lblDeviceDescriptionD.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDeviceDescriptionD.Appearance.Font")));
            this.lblDeviceDescriptionD.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblDeviceDescriptionD.Appearance.Options.UseFont = true;
            this.lblDeviceDescriptionD.Appearance.Options.UseForeColor = true;
            this.lblDeviceDescriptionD.Appearance.Options.UseTextOptions = true;
            this.lblDeviceDescriptionD.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblDeviceDescriptionD, "lblDeviceDescriptionD");
            this.lblDeviceDescriptionD.Name = "lblDeviceDescriptionD";
            // 
            // txtDeviceDescriptionD
            // 
            resources.ApplyResources(this.txtDeviceDescriptionD, "txtDeviceDescriptionD");
            this.txtDeviceDescriptionD.Name = "txtDeviceDescriptionD";
            this.txtDeviceDescriptionD.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeviceDescriptionD.Properties.Appearance.Font")));
            this.txtDeviceDescriptionD.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeviceDescriptionD.Properties.Appearance.Options.UseFont = true;
            this.txtDeviceDescriptionD.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeviceDescriptionD.Tag = "4";
            this.txtDeviceDescriptionD.EditValueChanged += new System.EventHandler(this.txtDeviceDescription_EditValueChanged);
            // 
            // lblDeviceDescriptionC
            // 
            this.lblDeviceDescriptionC.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDeviceDescriptionC.Appearance.Font")));
            this.lblDeviceDescriptionC.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblDeviceDescriptionC.Appearance.Options.UseFont = true;
            this.lblDeviceDescriptionC.Appearance.Options.UseForeColor = true;
            this.lblDeviceDescriptionC.Appearance.Options.UseTextOptions = true;
            this.lblDeviceDescriptionC.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblDeviceDescriptionC, "lblDeviceDescriptionC");
            this.lblDeviceDescriptionC.Name = "lblDeviceDescriptionC";
            // 
            // txtDeviceDescriptionC
            // 
            resources.ApplyResources(this.txtDeviceDescriptionC, "txtDeviceDescriptionC");
            this.txtDeviceDescriptionC.Name = "txtDeviceDescriptionC";
            this.txtDeviceDescriptionC.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeviceDescriptionC.Properties.Appearance.Font")));
            this.txtDeviceDescriptionC.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeviceDescriptionC.Properties.Appearance.Options.UseFont = true;
            this.txtDeviceDescriptionC.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeviceDescriptionC.Tag = "3";
            this.txtDeviceDescriptionC.EditValueChanged += new System.EventHandler(this.txtDeviceDescription_EditValueChanged);
            // 
            // lblDeviceDescriptionB
            // 
            this.lblDeviceDescriptionB.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDeviceDescriptionB.Appearance.Font")));
            this.lblDeviceDescriptionB.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblDeviceDescriptionB.Appearance.Options.UseFont = true;
            this.lblDeviceDescriptionB.Appearance.Options.UseForeColor = true;
            this.lblDeviceDescriptionB.Appearance.Options.UseTextOptions = true;
            this.lblDeviceDescriptionB.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblDeviceDescriptionB, "lblDeviceDescriptionB");
            this.lblDeviceDescriptionB.Name = "lblDeviceDescriptionB";
            // 
            // txtDeviceDescriptionB
            // 
            resources.ApplyResources(this.txtDeviceDescriptionB, "txtDeviceDescriptionB");
            this.txtDeviceDescriptionB.Name = "txtDeviceDescriptionB";
            this.txtDeviceDescriptionB.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeviceDescriptionB.Properties.Appearance.Font")));
            this.txtDeviceDescriptionB.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.txtDeviceDescriptionB.Properties.Appearance.Options.UseFont = true;
            this.txtDeviceDescriptionB.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeviceDescriptionB.Tag = "2";
            this.txtDeviceDescriptionB.EditValueChanged += new System.EventHandler(this.txtDeviceDescription_EditValueChanged);
            // 
            // lblDeviceDescriptionA
            // 
            this.lblDeviceDescriptionA.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDeviceDescriptionA.Appearance.Font")));
            this.lblDeviceDescriptionA.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblDeviceDescriptionA.Appearance.Options.UseFont = true;
            this.lblDeviceDescriptionA.Appearance.Options.UseForeColor = true;
            this.lblDeviceDescriptionA.Appearance.Options.UseTextOptions = true;
            this.lblDeviceDescriptionA.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblDeviceDescriptionA, "lblDeviceDescriptionA");
            this.lblDeviceDescriptionA.Name = "lblDeviceDescriptionA";
            // 
            // lblDeviceDescriptions
            // 
            this.lblDeviceDescriptions.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDeviceDescriptions.Appearance.Font")));
            this.lblDeviceDescriptions.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblDeviceDescriptions.Appearance.Options.UseFont = true;
            this.lblDeviceDescriptions.Appearance.Options.UseForeColor = true;
            this.lblDeviceDescriptions.Appearance.Options.UseTextOptions = true;
            this.lblDeviceDescriptions.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblDeviceDescriptions, "lblDeviceDescriptions");
            this.lblDeviceDescriptions.Name = "lblDeviceDescriptions";
            // 
            // txtDeviceDescriptionA
            // 
            resources.ApplyResources(this.txtDeviceDescriptionA, "txtDeviceDescriptionA");
            this.txtDeviceDescriptionA.Name = "txtDeviceDescriptionA";
        }
    }
}
