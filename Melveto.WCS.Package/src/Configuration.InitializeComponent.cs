/*
 * Builds the configuration window: a ribbon, popup menus run by barManager1, and four tree lists
 * that share one image collection and a common drag-start handler. It also sets up detail panels,
 * and finishes by handing off to the InitializeComponentPart2–4 methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraNavBar;

namespace Melveto.WCS.Package
{
    public partial class Configuration : RibbonForm
    {
        #region Codice generato dalla finestra
        /// <summary>
        /// Creates every control first, then begins init and suspends layout on each before setting
        /// properties. The Part2–4 calls at the end carry on configuring while that state is still
        /// open.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Configuration));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.ppmEnvironments = new DevExpress.XtraBars.PopupMenu(this.components);
            this.btnNewEnvironment = new DevExpress.XtraBars.BarButtonItem();
            this.btnNewSuite = new DevExpress.XtraBars.BarButtonItem();
            this.btnNewCustomEnvironment = new DevExpress.XtraBars.BarButtonItem();
            this.btnDeleteEnvironment = new DevExpress.XtraBars.BarButtonItem();
            this.btnNewMasterFunctionManual = new DevExpress.XtraBars.BarButtonItem();
            this.btnSetMasterAsMasterDefaultOfChild2 = new DevExpress.XtraBars.BarButtonItem();
            this.btnSetParentMasterAsHisMasterDefault2 = new DevExpress.XtraBars.BarButtonItem();
            this.btnDeleteParentMasterAsHisMasterDefault2 = new DevExpress.XtraBars.BarButtonItem();
            this.btnMFTiming = new DevExpress.XtraBars.BarButtonItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.barToolbarsListItem1 = new DevExpress.XtraBars.BarToolbarsListItem();
            this.btnNewAreaSubMenu = new DevExpress.XtraBars.BarSubItem();
            this.btnNewAreaSameLevel = new DevExpress.XtraBars.BarButtonItem();
            this.btnNewAreaUnderLevel = new DevExpress.XtraBars.BarButtonItem();
            this.btnDeleteArea = new DevExpress.XtraBars.BarButtonItem();
            this.btnNewMasterZone = new DevExpress.XtraBars.BarButtonItem();
            this.btnNewMasterFunctionAssociated = new DevExpress.XtraBars.BarButtonItem();
            this.btnSetMasterAsMasterDefaultOfChild = new DevExpress.XtraBars.BarButtonItem();
            this.btnSetParentMasterAsHisMasterDefault = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
            this.btnDeleteParentMasterAsHisMasterDefault = new DevExpress.XtraBars.BarButtonItem();
            this.btnCreateDevice = new DevExpress.XtraBars.BarButtonItem();
            this.btnCreateAndLinkDevice = new DevExpress.XtraBars.BarButtonItem();
            this.btnDeleteDevice = new DevExpress.XtraBars.BarButtonItem();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.pnTrees = new DevExpress.XtraEditors.PanelControl();
            this.pnRightTrees = new DevExpress.XtraEditors.PanelControl();
            this.panelControl5 = new DevExpress.XtraEditors.PanelControl();
            this.trlIndirizziOggetti = new DevExpress.XtraTreeList.TreeList();
            this.imgcolConfiguration = new DevExpress.Utils.ImageCollection(this.components);
            this.panelControl4 = new DevExpress.XtraEditors.PanelControl();
            this.trlAmbienti = new DevExpress.XtraTreeList.TreeList();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.pnLeftTrees = new DevExpress.XtraEditors.PanelControl();
            this.trlDispositivi = new DevExpress.XtraTreeList.TreeList();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.trlAree = new DevExpress.XtraTreeList.TreeList();
            this.pnDetails = new DevExpress.XtraEditors.PanelControl();
            this.pnnvgDetails = new DevExpress.XtraEditors.PanelControl();
            this.nvgDetails = new DevExpress.XtraNavBar.NavBarControl();
            this.nvgAreaDetail = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarGroupControlContainer1 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.lblAreaName = new DevExpress.XtraEditors.LabelControl();
            this.txtAreaName = new DevExpress.XtraEditors.TextEdit();
            this.navBarGroupControlContainer2 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.lblEnvironmentDescription = new DevExpress.XtraEditors.LabelControl();
            this.txtEnvironmentDescription = new DevExpress.XtraEditors.TextEdit();
            this.lblEnvironmentNumber = new DevExpress.XtraEditors.LabelControl();
            this.txtEnvironmentNumber = new DevExpress.XtraEditors.TextEdit();
            this.cmbEnvironmentKind = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblEnvironmentName = new DevExpress.XtraEditors.LabelControl();
            this.lblEnvironmentKind = new DevExpress.XtraEditors.LabelControl();
            this.txtEnvironmentName = new DevExpress.XtraEditors.TextEdit();
            this.deviceContainer = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.txtSaltoDeviceNumber = new DevExpress.XtraEditors.TextEdit();
            this.lblSaltoDeviceNumber = new DevExpress.XtraEditors.LabelControl();
            this.txtDoorID = new DevExpress.XtraEditors.TextEdit();
            this.lblDoorID = new DevExpress.XtraEditors.LabelControl();
            this.btnRele2 = new DevExpress.XtraEditors.SimpleButton();
            this.btnRele1 = new DevExpress.XtraEditors.SimpleButton();
            this.lblRele2 = new DevExpress.XtraEditors.LabelControl();
            this.txtRele2 = new DevExpress.XtraEditors.TextEdit();
            this.lblRele1 = new DevExpress.XtraEditors.LabelControl();
            this.txtRele1 = new DevExpress.XtraEditors.TextEdit();
            this.chkNeutralZoneB = new DevExpress.XtraEditors.CheckEdit();
            this.chkNeutralZoneA = new DevExpress.XtraEditors.CheckEdit();
            this.lblNeutralZone = new DevExpress.XtraEditors.LabelControl();
            this.txtDeviceDescription = new DevExpress.XtraEditors.TextEdit();
            this.lblDeviceDescription = new DevExpress.XtraEditors.LabelControl();
            this.lblDeviceName = new DevExpress.XtraEditors.LabelControl();
            this.txtDeviceName = new DevExpress.XtraEditors.TextEdit();
            this.lblDeviceDescriptionAH = new DevExpress.XtraEditors.LabelControl();
            this.txtDeviceDescriptionAH = new DevExpress.XtraEditors.TextEdit();
            this.lblDeviceDescriptionH = new DevExpress.XtraEditors.LabelControl();
            this.txtDeviceDescriptionH = new DevExpress.XtraEditors.TextEdit();
            this.lblDeviceDescriptionG = new DevExpress.XtraEditors.LabelControl();
            this.txtDeviceDescriptionG = new DevExpress.XtraEditors.TextEdit();
            this.lblDeviceDescriptionF = new DevExpress.XtraEditors.LabelControl();
            this.txtDeviceDescriptionF = new DevExpress.XtraEditors.TextEdit();
            this.lblDeviceDescriptionE = new DevExpress.XtraEditors.LabelControl();
            this.txtDeviceDescriptionE = new DevExpress.XtraEditors.TextEdit();
            this.lblDeviceDescriptionD = new DevExpress.XtraEditors.LabelControl();
            this.txtDeviceDescriptionD = new DevExpress.XtraEditors.TextEdit();
            this.lblDeviceDescriptionC = new DevExpress.XtraEditors.LabelControl();
            this.txtDeviceDescriptionC = new DevExpress.XtraEditors.TextEdit();
            this.lblDeviceDescriptionB = new DevExpress.XtraEditors.LabelControl();
            this.txtDeviceDescriptionB = new DevExpress.XtraEditors.TextEdit();
            this.lblDeviceDescriptionA = new DevExpress.XtraEditors.LabelControl();
            this.lblDeviceDescriptions = new DevExpress.XtraEditors.LabelControl();
            this.txtDeviceDescriptionA = new DevExpress.XtraEditors.TextEdit();
            this.cmbDeviceGuestData = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblDeviceGuestData = new DevExpress.XtraEditors.LabelControl();
            this.cmbDeviceAccessCode = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblDeviceAccessCode = new DevExpress.XtraEditors.LabelControl();
            this.navBarGroupControlContainer4 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.lblAddressDPT = new DevExpress.XtraEditors.LabelControl();
            this.cmbAddressDPT = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btnAddressChangeDeviceKind = new DevExpress.XtraEditors.SimpleButton();
            this.lblAddressKind = new DevExpress.XtraEditors.LabelControl();
            this.cmbAddressKind = new DevExpress.XtraEditors.ComboBoxEdit();
            this.txtAddressAddress = new DevExpress.XtraEditors.TextEdit();
            this.lblAddressAddress = new DevExpress.XtraEditors.LabelControl();
            this.navBarGroupControlContainer5 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.pnAssociatedMasterFunction = new DevExpress.XtraEditors.PanelControl();
            this.chkMasterZoneNeutral = new DevExpress.XtraEditors.CheckEdit();
            this.lblMasterZoneNeutral = new DevExpress.XtraEditors.LabelControl();
            this.chkMasterZoneB = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterZoneC = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterZoneD = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterZoneE = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterZoneF = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterZoneG = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterZoneH = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterZoneAH = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterZoneA = new DevExpress.XtraEditors.CheckEdit();
            this.radioMasterZoneThermostat = new DevExpress.XtraEditors.RadioGroup();
            this.lblMasterZoneDevice = new DevExpress.XtraEditors.LabelControl();
            this.txtMasterZoneMasterFunction = new DevExpress.XtraEditors.TextEdit();
            this.lblMasterZoneMasterFunction = new DevExpress.XtraEditors.LabelControl();
            this.lblMasterZoneName = new DevExpress.XtraEditors.LabelControl();
            this.txtMasterZoneName = new DevExpress.XtraEditors.TextEdit();
            this.navBarGroupControlContainer6 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.chkMasterFunctionNeutral = new DevExpress.XtraEditors.CheckEdit();
            this.lblMasterFunctionNeutral = new DevExpress.XtraEditors.LabelControl();
            this.chkMasterFunctionB = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterFunctionC = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterFunctionD = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterFunctionE = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterFunctionF = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterFunctionG = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterFunctionH = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterFunctionAH = new DevExpress.XtraEditors.CheckEdit();
            this.chkMasterFunctionA = new DevExpress.XtraEditors.CheckEdit();
            this.radioMasterFunctionThermostat = new DevExpress.XtraEditors.RadioGroup();
            this.lblMasterFunctionDevice = new DevExpress.XtraEditors.LabelControl();
            this.lblMasterFunctionName = new DevExpress.XtraEditors.LabelControl();
            this.txtMasterFunctionName = new DevExpress.XtraEditors.TextEdit();
            this.nvgEnvironmentDetail = new DevExpress.XtraNavBar.NavBarGroup();
            this.nvgDeviceDetail = new DevExpress.XtraNavBar.NavBarGroup();
            this.nvgAddressObjectDetail = new DevExpress.XtraNavBar.NavBarGroup();
            this.nvgMasterZone = new DevExpress.XtraNavBar.NavBarGroup();
            this.nvgMasterFunction = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarItem1 = new DevExpress.XtraNavBar.NavBarItem();
            this.pnButtons1 = new DevExpress.XtraEditors.PanelControl();
            this.btnDownloadTagCode = new DevExpress.XtraEditors.SimpleButton();
            this.btnAddressObjectConfiguration = new DevExpress.XtraEditors.SimpleButton();
            this.pnButtons3 = new DevExpress.XtraEditors.PanelControl();
            this.btnByMeDefinition = new DevExpress.XtraEditors.SimpleButton();
            this.btnDeviceDefinition = new DevExpress.XtraEditors.SimpleButton();
            this.pnButtons4 = new DevExpress.XtraEditors.PanelControl();
            this.btnThermostat = new DevExpress.XtraEditors.SimpleButton();
            this.btnTemplateFunctionAssignment = new DevExpress.XtraEditors.SimpleButton();
            this.pnButtons2 = new DevExpress.XtraEditors.PanelControl();
            this.btnImport = new DevExpress.XtraEditors.SimpleButton();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            this.pcBackground = new DevExpress.XtraEditors.PictureEdit();
            this.ppmAree = new DevExpress.XtraBars.PopupMenu(this.components);
            this.ppmMasterZone = new DevExpress.XtraBars.PopupMenu(this.components);
            this.ppmDevice = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmEnvironments)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnTrees)).BeginInit();
            this.pnTrees.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnRightTrees)).BeginInit();
            this.pnRightTrees.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl5)).BeginInit();
            this.panelControl5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trlIndirizziOggetti)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgcolConfiguration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trlAmbienti)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnLeftTrees)).BeginInit();
            this.pnLeftTrees.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trlDispositivi)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trlAree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnDetails)).BeginInit();
            this.pnDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnnvgDetails)).BeginInit();
            this.pnnvgDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nvgDetails)).BeginInit();
            this.nvgDetails.SuspendLayout();
            this.navBarGroupControlContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtAreaName.Properties)).BeginInit();
            this.navBarGroupControlContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtEnvironmentDescription.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEnvironmentNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEnvironmentKind.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEnvironmentName.Properties)).BeginInit();
            this.deviceContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtSaltoDeviceNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDoorID.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRele2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRele1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkNeutralZoneB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkNeutralZoneA.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescription.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionAH.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionH.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionG.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionF.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionE.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionD.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionC.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDescriptionA.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbDeviceGuestData.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbDeviceAccessCode.Properties)).BeginInit();
            this.navBarGroupControlContainer4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbAddressDPT.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbAddressKind.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAddressAddress.Properties)).BeginInit();
            this.navBarGroupControlContainer5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnAssociatedMasterFunction)).BeginInit();
            this.pnAssociatedMasterFunction.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneNeutral.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneC.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneD.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneE.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneF.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneG.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneH.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneAH.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterZoneA.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioMasterZoneThermostat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMasterZoneMasterFunction.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMasterZoneName.Properties)).BeginInit();
            this.navBarGroupControlContainer6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionNeutral.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionC.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionD.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionE.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionF.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionG.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionH.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionAH.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterFunctionA.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioMasterFunctionThermostat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMasterFunctionName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons1)).BeginInit();
            this.pnButtons1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons3)).BeginInit();
            this.pnButtons3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons4)).BeginInit();
            this.pnButtons4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons2)).BeginInit();
            this.pnButtons2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcBackground.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmAree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmMasterZone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmDevice)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            this.ribbon.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ribbon.ApplicationButtonImageOptions.Image")));
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.EmptyAreaImageOptions.ImagePadding = new System.Windows.Forms.Padding(35, 37, 35, 37);
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.ribbon.SearchEditItem,
            this.barButtonItem1,
            this.barButtonItem2});
            this.ribbon.MaxItemId = 2;
            this.ribbon.Name = "ribbon";
            this.ribbon.OptionsMenuMinWidth = 385;
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.StatusBar = this.ribbonStatusBar;
            this.ribbon.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // barButtonItem1
            // 
            resources.ApplyResources(this.barButtonItem1, "barButtonItem1");
            this.barButtonItem1.Id = 0;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // barButtonItem2
            // 
            resources.ApplyResources(this.barButtonItem2, "barButtonItem2");
            this.barButtonItem2.Id = 1;
            this.barButtonItem2.Name = "barButtonItem2";
            // 
            // ribbonStatusBar
            // 
            resources.ApplyResources(this.ribbonStatusBar, "ribbonStatusBar");
            this.ribbonStatusBar.Name = "ribbonStatusBar";
            this.ribbonStatusBar.Ribbon = this.ribbon;
            // 
            // ppmEnvironments
            // 
            this.ppmEnvironments.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnNewEnvironment),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnNewSuite),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnNewCustomEnvironment),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteEnvironment),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnNewMasterFunctionManual),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSetMasterAsMasterDefaultOfChild2),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSetParentMasterAsHisMasterDefault2),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteParentMasterAsHisMasterDefault2),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnMFTiming)});
            this.ppmEnvironments.Manager = this.barManager1;
            this.ppmEnvironments.Name = "ppmEnvironments";
            // 
            // btnNewEnvironment
            // 
            resources.ApplyResources(this.btnNewEnvironment, "btnNewEnvironment");
            this.btnNewEnvironment.Id = 0;
            this.btnNewEnvironment.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnNewEnvironment.ItemAppearance.Normal.Font")));
            this.btnNewEnvironment.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnNewEnvironment.ItemAppearance.Normal.Options.UseFont = true;
            this.btnNewEnvironment.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnNewEnvironment.Name = "btnNewEnvironment";
            this.btnNewEnvironment.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnNewEnvironment_ItemClick);
            // 
            // btnNewSuite
            // 
            resources.ApplyResources(this.btnNewSuite, "btnNewSuite");
            this.btnNewSuite.Id = 21;
            this.btnNewSuite.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnNewSuite.ItemAppearance.Normal.Font")));
            this.btnNewSuite.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnNewSuite.ItemAppearance.Normal.Options.UseFont = true;
            this.btnNewSuite.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnNewSuite.Name = "btnNewSuite";
            this.btnNewSuite.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnNewSuite_ItemClick);
            // 
            // btnNewCustomEnvironment
            // 
            resources.ApplyResources(this.btnNewCustomEnvironment, "btnNewCustomEnvironment");
            this.btnNewCustomEnvironment.Id = 1;
            this.btnNewCustomEnvironment.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnNewCustomEnvironment.ItemAppearance.Normal.Font")));
            this.btnNewCustomEnvironment.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnNewCustomEnvironment.ItemAppearance.Normal.Options.UseFont = true;
            this.btnNewCustomEnvironment.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnNewCustomEnvironment.Name = "btnNewCustomEnvironment";
            this.btnNewCustomEnvironment.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnNewCustomEnvironment_ItemClick);
            // 
            // btnDeleteEnvironment
            // 
            resources.ApplyResources(this.btnDeleteEnvironment, "btnDeleteEnvironment");
            this.btnDeleteEnvironment.Id = 2;
            this.btnDeleteEnvironment.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteEnvironment.ItemAppearance.Normal.Font")));
            this.btnDeleteEnvironment.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDeleteEnvironment.ItemAppearance.Normal.Options.UseFont = true;
            this.btnDeleteEnvironment.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnDeleteEnvironment.Name = "btnDeleteEnvironment";
            this.btnDeleteEnvironment.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnDeleteEnvironment_ItemClick);
            // 
            // btnNewMasterFunctionManual
            // 
            resources.ApplyResources(this.btnNewMasterFunctionManual, "btnNewMasterFunctionManual");
            this.btnNewMasterFunctionManual.Id = 11;
            this.btnNewMasterFunctionManual.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnNewMasterFunctionManual.ItemAppearance.Normal.Font")));
            this.btnNewMasterFunctionManual.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnNewMasterFunctionManual.ItemAppearance.Normal.Options.UseFont = true;
            this.btnNewMasterFunctionManual.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnNewMasterFunctionManual.Name = "btnNewMasterFunctionManual";
            this.btnNewMasterFunctionManual.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnNewMasterFunctionManual_ItemClick);
            // 
            // btnSetMasterAsMasterDefaultOfChild2
            // 
            resources.ApplyResources(this.btnSetMasterAsMasterDefaultOfChild2, "btnSetMasterAsMasterDefaultOfChild2");
            this.btnSetMasterAsMasterDefaultOfChild2.Id = 16;
            this.btnSetMasterAsMasterDefaultOfChild2.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnSetMasterAsMasterDefaultOfChild2.ItemAppearance.Normal.Font")));
            this.btnSetMasterAsMasterDefaultOfChild2.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnSetMasterAsMasterDefaultOfChild2.ItemAppearance.Normal.Options.UseFont = true;
            this.btnSetMasterAsMasterDefaultOfChild2.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnSetMasterAsMasterDefaultOfChild2.Name = "btnSetMasterAsMasterDefaultOfChild2";
            this.btnSetMasterAsMasterDefaultOfChild2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnSetMasterAsMasterDefaultOfChild2_ItemClick);
            // 
            // btnSetParentMasterAsHisMasterDefault2
            // 
            resources.ApplyResources(this.btnSetParentMasterAsHisMasterDefault2, "btnSetParentMasterAsHisMasterDefault2");
            this.btnSetParentMasterAsHisMasterDefault2.Id = 17;
            this.btnSetParentMasterAsHisMasterDefault2.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnSetParentMasterAsHisMasterDefault2.ItemAppearance.Normal.Font")));
            this.btnSetParentMasterAsHisMasterDefault2.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnSetParentMasterAsHisMasterDefault2.ItemAppearance.Normal.Options.UseFont = true;
            this.btnSetParentMasterAsHisMasterDefault2.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnSetParentMasterAsHisMasterDefault2.Name = "btnSetParentMasterAsHisMasterDefault2";
            this.btnSetParentMasterAsHisMasterDefault2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnSetParentMasterAsHisMasterDefault2_ItemClick);
            // 
            // btnDeleteParentMasterAsHisMasterDefault2
            // 
            resources.ApplyResources(this.btnDeleteParentMasterAsHisMasterDefault2, "btnDeleteParentMasterAsHisMasterDefault2");
            this.btnDeleteParentMasterAsHisMasterDefault2.Id = 19;
            this.btnDeleteParentMasterAsHisMasterDefault2.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteParentMasterAsHisMasterDefault2.ItemAppearance.Normal.Font")));
            this.btnDeleteParentMasterAsHisMasterDefault2.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDeleteParentMasterAsHisMasterDefault2.ItemAppearance.Normal.Options.UseFont = true;
            this.btnDeleteParentMasterAsHisMasterDefault2.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnDeleteParentMasterAsHisMasterDefault2.Name = "btnDeleteParentMasterAsHisMasterDefault2";
            this.btnDeleteParentMasterAsHisMasterDefault2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnDeleteParentMasterAsHisMasterDefault2_ItemClick);
            // 
            // btnMFTiming
            // 
            resources.ApplyResources(this.btnMFTiming, "btnMFTiming");
            this.btnMFTiming.Id = 22;
            this.btnMFTiming.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnMFTiming.ItemAppearance.Normal.Font")));
            this.btnMFTiming.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnMFTiming.ItemAppearance.Normal.Options.UseFont = true;
            this.btnMFTiming.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnMFTiming.Name = "btnMFTiming";
            this.btnMFTiming.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnMFTiming_ItemClick);
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowItemAnimatedHighlighting = false;
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.CloseButtonAffectAllTabs = false;
            this.barManager1.DockingEnabled = false;
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnNewEnvironment,
            this.btnNewCustomEnvironment,
            this.btnDeleteEnvironment,
            this.barButtonItem3,
            this.barToolbarsListItem1,
            this.btnNewAreaSubMenu,
            this.btnNewAreaSameLevel,
            this.btnDeleteArea,
            this.btnNewAreaUnderLevel,
            this.btnNewMasterZone,
            this.btnNewMasterFunctionAssociated,
            this.btnNewMasterFunctionManual,
            this.btnSetMasterAsMasterDefaultOfChild,
            this.btnSetParentMasterAsHisMasterDefault,
            this.btnSetMasterAsMasterDefaultOfChild2,
            this.btnSetParentMasterAsHisMasterDefault2,
            this.barButtonItem4,
            this.btnDeleteParentMasterAsHisMasterDefault2,
            this.btnDeleteParentMasterAsHisMasterDefault,
            this.btnNewSuite,
            this.btnMFTiming,
            this.btnCreateDevice,
            this.btnCreateAndLinkDevice,
            this.btnDeleteDevice});
            this.barManager1.MaxItemId = 26;
            this.barManager1.ShowFullMenusAfterDelay = false;
            this.barManager1.ShowScreenTipsInToolbars = false;
            this.barManager1.ShowShortcutInScreenTips = false;
            this.barManager1.UseAltKeyForMenu = false;
            this.barManager1.UseF10KeyForMenu = false;
            // 
            // barButtonItem3
            // 
            resources.ApplyResources(this.barButtonItem3, "barButtonItem3");
            this.barButtonItem3.Id = 3;
            this.barButtonItem3.Name = "barButtonItem3";
            this.barButtonItem3.ItemAppearance.Normal.Options.UseFont = true;
            this.barButtonItem3.ItemAppearance.Normal.Options.UseForeColor = true;
            // 
            // barToolbarsListItem1
            // 
            resources.ApplyResources(this.barToolbarsListItem1, "barToolbarsListItem1");
            this.barToolbarsListItem1.Id = 4;
            this.barToolbarsListItem1.Name = "barToolbarsListItem1";
            this.barToolbarsListItem1.ItemAppearance.Normal.Options.UseFont = true;
            this.barToolbarsListItem1.ItemAppearance.Normal.Options.UseForeColor = true;
            // 
            // btnNewAreaSubMenu
            // 
            resources.ApplyResources(this.btnNewAreaSubMenu, "btnNewAreaSubMenu");
            this.btnNewAreaSubMenu.Id = 5;
            this.btnNewAreaSubMenu.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnNewAreaSubMenu.ItemAppearance.Normal.Font")));
            this.btnNewAreaSubMenu.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnNewAreaSubMenu.ItemAppearance.Normal.Options.UseFont = true;
            this.btnNewAreaSubMenu.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnNewAreaSubMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnNewAreaSameLevel),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnNewAreaUnderLevel)});
            this.btnNewAreaSubMenu.Name = "btnNewAreaSubMenu";
            // 
            // btnNewAreaSameLevel
            // 
            resources.ApplyResources(this.btnNewAreaSameLevel, "btnNewAreaSameLevel");
            this.btnNewAreaSameLevel.Id = 6;
            this.btnNewAreaSameLevel.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnNewAreaSameLevel.ItemAppearance.Normal.Font")));
            this.btnNewAreaSameLevel.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnNewAreaSameLevel.ItemAppearance.Normal.Options.UseFont = true;
            this.btnNewAreaSameLevel.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnNewAreaSameLevel.Name = "btnNewAreaSameLevel";
            this.btnNewAreaSameLevel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnNewAreaSameLevel_ItemClick);
            // 
            // btnNewAreaUnderLevel
            // 
            resources.ApplyResources(this.btnNewAreaUnderLevel, "btnNewAreaUnderLevel");
            this.btnNewAreaUnderLevel.Id = 8;
            this.btnNewAreaUnderLevel.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnNewAreaUnderLevel.ItemAppearance.Normal.Font")));
            this.btnNewAreaUnderLevel.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnNewAreaUnderLevel.ItemAppearance.Normal.Options.UseFont = true;
            this.btnNewAreaUnderLevel.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnNewAreaUnderLevel.Name = "btnNewAreaUnderLevel";
            this.btnNewAreaUnderLevel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnNewAreaUnderLevel_ItemClick);
            // 
            // btnDeleteArea
            // 
            resources.ApplyResources(this.btnDeleteArea, "btnDeleteArea");
            this.btnDeleteArea.Id = 7;
            this.btnDeleteArea.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteArea.ItemAppearance.Normal.Font")));
            this.btnDeleteArea.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDeleteArea.ItemAppearance.Normal.Options.UseFont = true;
            this.btnDeleteArea.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnDeleteArea.Name = "btnDeleteArea";
            this.btnDeleteArea.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnDeleteArea_ItemClick);
            // 
            // btnNewMasterZone
            // 
            resources.ApplyResources(this.btnNewMasterZone, "btnNewMasterZone");
            this.btnNewMasterZone.Id = 9;
            this.btnNewMasterZone.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnNewMasterZone.ItemAppearance.Normal.Font")));
            this.btnNewMasterZone.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnNewMasterZone.ItemAppearance.Normal.Options.UseFont = true;
            this.btnNewMasterZone.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnNewMasterZone.Name = "btnNewMasterZone";
            this.btnNewMasterZone.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnNewMasterZone_ItemClick);
            // 
            // btnNewMasterFunctionAssociated
            // 
            resources.ApplyResources(this.btnNewMasterFunctionAssociated, "btnNewMasterFunctionAssociated");
            this.btnNewMasterFunctionAssociated.Id = 10;
            this.btnNewMasterFunctionAssociated.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnNewMasterFunctionAssociated.ItemAppearance.Normal.Font")));
            this.btnNewMasterFunctionAssociated.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnNewMasterFunctionAssociated.ItemAppearance.Normal.Options.UseFont = true;
            this.btnNewMasterFunctionAssociated.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnNewMasterFunctionAssociated.Name = "btnNewMasterFunctionAssociated";
            // 
            // btnSetMasterAsMasterDefaultOfChild
            // 
            resources.ApplyResources(this.btnSetMasterAsMasterDefaultOfChild, "btnSetMasterAsMasterDefaultOfChild");
            this.btnSetMasterAsMasterDefaultOfChild.Id = 12;
            this.btnSetMasterAsMasterDefaultOfChild.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnSetMasterAsMasterDefaultOfChild.ItemAppearance.Normal.Font")));
            this.btnSetMasterAsMasterDefaultOfChild.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnSetMasterAsMasterDefaultOfChild.ItemAppearance.Normal.Options.UseFont = true;
            this.btnSetMasterAsMasterDefaultOfChild.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnSetMasterAsMasterDefaultOfChild.Name = "btnSetMasterAsMasterDefaultOfChild";
            this.btnSetMasterAsMasterDefaultOfChild.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnSetMasterAsMasterDefaultOfChild_ItemClick);
            // 
            // btnSetParentMasterAsHisMasterDefault
            // 
            resources.ApplyResources(this.btnSetParentMasterAsHisMasterDefault, "btnSetParentMasterAsHisMasterDefault");
            this.btnSetParentMasterAsHisMasterDefault.Id = 13;
            this.btnSetParentMasterAsHisMasterDefault.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnSetParentMasterAsHisMasterDefault.ItemAppearance.Normal.Font")));
            this.btnSetParentMasterAsHisMasterDefault.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnSetParentMasterAsHisMasterDefault.ItemAppearance.Normal.Options.UseFont = true;
            this.btnSetParentMasterAsHisMasterDefault.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnSetParentMasterAsHisMasterDefault.Name = "btnSetParentMasterAsHisMasterDefault";
            this.btnSetParentMasterAsHisMasterDefault.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnSetParentMasterAsHisMasterDefault_ItemClick);
            // 
            // barButtonItem4
            // 
            resources.ApplyResources(this.barButtonItem4, "barButtonItem4");
            this.barButtonItem4.Id = 18;
            this.barButtonItem4.Name = "barButtonItem4";
            this.barButtonItem4.ItemAppearance.Normal.Options.UseFont = true;
            this.barButtonItem4.ItemAppearance.Normal.Options.UseForeColor = true;
            // 
            // btnDeleteParentMasterAsHisMasterDefault
            // 
            resources.ApplyResources(this.btnDeleteParentMasterAsHisMasterDefault, "btnDeleteParentMasterAsHisMasterDefault");
            this.btnDeleteParentMasterAsHisMasterDefault.Id = 20;
            this.btnDeleteParentMasterAsHisMasterDefault.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteParentMasterAsHisMasterDefault.ItemAppearance.Normal.Font")));
            this.btnDeleteParentMasterAsHisMasterDefault.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDeleteParentMasterAsHisMasterDefault.ItemAppearance.Normal.Options.UseFont = true;
            this.btnDeleteParentMasterAsHisMasterDefault.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnDeleteParentMasterAsHisMasterDefault.Name = "btnDeleteParentMasterAsHisMasterDefault";
            this.btnDeleteParentMasterAsHisMasterDefault.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnDeleteParentMasterAsHisMasterDefault_ItemClick);
            // 
            // btnCreateDevice
            // 
            resources.ApplyResources(this.btnCreateDevice, "btnCreateDevice");
            this.btnCreateDevice.Id = 23;
            this.btnCreateDevice.Name = "btnCreateDevice";
            this.btnCreateDevice.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnCreateDevice_ItemClick);
            // 
            // btnCreateAndLinkDevice
            // 
            resources.ApplyResources(this.btnCreateAndLinkDevice, "btnCreateAndLinkDevice");
            this.btnCreateAndLinkDevice.Id = 24;
            this.btnCreateAndLinkDevice.Name = "btnCreateAndLinkDevice";
            this.btnCreateAndLinkDevice.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnCreateAndLinkDevice_ItemClick);
            // 
            // btnDeleteDevice
            // 
            resources.ApplyResources(this.btnDeleteDevice, "btnDeleteDevice");
            this.btnDeleteDevice.Id = 25;
            this.btnDeleteDevice.Name = "btnDeleteDevice";
            this.btnDeleteDevice.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnDeleteDevice_ItemClick);
            // 
            // clientPanel
            // 
            this.clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.clientPanel.Controls.Add(this.pnTrees);
            this.clientPanel.Controls.Add(this.pnDetails);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // pnTrees
            // 
            this.pnTrees.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnTrees.Controls.Add(this.pnRightTrees);
            this.pnTrees.Controls.Add(this.panelControl3);
            this.pnTrees.Controls.Add(this.pnLeftTrees);
            resources.ApplyResources(this.pnTrees, "pnTrees");
            this.pnTrees.Name = "pnTrees";
            // 
            // pnRightTrees
            // 
            this.pnRightTrees.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnRightTrees.Controls.Add(this.panelControl5);
            this.pnRightTrees.Controls.Add(this.panelControl4);
            this.pnRightTrees.Controls.Add(this.trlAmbienti);
            resources.ApplyResources(this.pnRightTrees, "pnRightTrees");
            this.pnRightTrees.Name = "pnRightTrees";
            // 
            // panelControl5
            // 
            this.panelControl5.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl5.Controls.Add(this.trlIndirizziOggetti);
            resources.ApplyResources(this.panelControl5, "panelControl5");
            this.panelControl5.Name = "panelControl5";
            // 
            // trlIndirizziOggetti
            // 
            resources.ApplyResources(this.trlIndirizziOggetti, "trlIndirizziOggetti");
            this.trlIndirizziOggetti.MinWidth = 23;
            this.trlIndirizziOggetti.Name = "trlIndirizziOggetti";
            this.trlIndirizziOggetti.OptionsMenu.ShowExpandCollapseItems = false;
            this.trlIndirizziOggetti.OptionsSelection.MultiSelect = true;
            this.trlIndirizziOggetti.StateImageList = this.imgcolConfiguration;
            this.trlIndirizziOggetti.TreeLevelWidth = 21;
            this.trlIndirizziOggetti.BeforeDragNode += new DevExpress.XtraTreeList.BeforeDragNodeEventHandler(this.Configuration_BeforeDragNode);
            this.trlIndirizziOggetti.SelectionChanged += new System.EventHandler(this.trlIndirizziOggetti_SelectionChanged);
            this.trlIndirizziOggetti.DragOver += new System.Windows.Forms.DragEventHandler(this.trlIndirizziOggetti_DragOver);
            // 
            // imgcolConfiguration
            // 
            this.imgcolConfiguration.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imgcolConfiguration.ImageStream")));
            this.imgcolConfiguration.Images.SetKeyName(0, "ETS_Address_incomplete.png");
            this.imgcolConfiguration.Images.SetKeyName(1, "ETS_Area.png");
            this.imgcolConfiguration.Images.SetKeyName(2, "ETS_Environment.png");
            this.imgcolConfiguration.Images.SetKeyName(3, "ETS_Thermostat.png");
            this.imgcolConfiguration.Images.SetKeyName(4, "ETS_Cardreader_Internal.png");
            this.imgcolConfiguration.Images.SetKeyName(5, "ETS_Transponder.png");
            this.imgcolConfiguration.Images.SetKeyName(6, "ETS_Address_ok.png");
            this.imgcolConfiguration.Images.SetKeyName(7, "ETS_Environment_Custom.png");
            this.imgcolConfiguration.Images.SetKeyName(8, "ETS_Master_Zone.png");
            this.imgcolConfiguration.Images.SetKeyName(9, "ETS_Master_Function.png");
            this.imgcolConfiguration.Images.SetKeyName(10, "ETS_Master_Function_Readonly.png");
            this.imgcolConfiguration.Images.SetKeyName(11, "ETS_Thermostat_default.png");
            this.imgcolConfiguration.Images.SetKeyName(12, "ETS_Address_warning.png");
            this.imgcolConfiguration.Images.SetKeyName(13, "ETS_transponderTouch.png");
            this.imgcolConfiguration.Images.SetKeyName(14, "ETS_Thermostat-touch-KNX.png");
            this.imgcolConfiguration.Images.SetKeyName(15, "ETS_gateway-dali-03.png");
            this.imgcolConfiguration.Images.SetKeyName(16, "Attuatore-tapparella-01.png");
            this.imgcolConfiguration.Images.SetKeyName(17, "ETS_Thermostat-touch-KNX-BLU.png");
            this.imgcolConfiguration.Images.SetKeyName(18, "ETS_Control_Cabinet.png");
            this.imgcolConfiguration.Images.SetKeyName(19, "ETS_Environment_CommonArea.png");
            this.imgcolConfiguration.Images.SetKeyName(20, "ETS_Environment_Suite.png");
            this.imgcolConfiguration.Images.SetKeyName(21, "ETS_Thermostat_Generic.png");
            this.imgcolConfiguration.Images.SetKeyName(22, "ETS_CardHolder_NFC_RFID.png");
            this.imgcolConfiguration.Images.SetKeyName(23, "ETS_dimmer-2-fold.png");
            this.imgcolConfiguration.Images.SetKeyName(24, "ETS_CisaLock.png");
            this.imgcolConfiguration.Images.SetKeyName(25, "ETS_VingCardLock.png");
            this.imgcolConfiguration.Images.SetKeyName(26, "ETS_VingCardLock_No_RID.png");
            this.imgcolConfiguration.Images.SetKeyName(27, "ETS_SaltoLock.png");
            this.imgcolConfiguration.Images.SetKeyName(28, "ETS_SaltoLock_No_RID.png");
            // 
            // panelControl4
            // 
            this.panelControl4.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelControl4, "panelControl4");
            this.panelControl4.Name = "panelControl4";
            // 
            // trlAmbienti
            // 
            resources.ApplyResources(this.trlAmbienti, "trlAmbienti");
            this.trlAmbienti.MinWidth = 23;
            this.trlAmbienti.Name = "trlAmbienti";
            this.trlAmbienti.OptionsMenu.ShowExpandCollapseItems = false;
            this.trlAmbienti.StateImageList = this.imgcolConfiguration;
            this.trlAmbienti.TreeLevelWidth = 21;
            this.trlAmbienti.BeforeDragNode += new DevExpress.XtraTreeList.BeforeDragNodeEventHandler(this.Configuration_BeforeDragNode);
            this.trlAmbienti.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.trlAmbienti_FocusedNodeChanged);
            this.trlAmbienti.DragDrop += new System.Windows.Forms.DragEventHandler(this.trlAmbienti_DragDrop);
            this.trlAmbienti.DragOver += new System.Windows.Forms.DragEventHandler(this.trlAmbienti_DragOver);
            this.trlAmbienti.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trlAmbienti_MouseDown);
            // 
            // panelControl3
            // 
            this.panelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelControl3, "panelControl3");
            this.panelControl3.Name = "panelControl3";
            // 
            // pnLeftTrees
            // 
            this.pnLeftTrees.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnLeftTrees.Controls.Add(this.trlDispositivi);
            this.pnLeftTrees.Controls.Add(this.panelControl1);
            this.pnLeftTrees.Controls.Add(this.trlAree);
            resources.ApplyResources(this.pnLeftTrees, "pnLeftTrees");
            this.pnLeftTrees.Name = "pnLeftTrees";
            // 
            // trlDispositivi
            // 
            resources.ApplyResources(this.trlDispositivi, "trlDispositivi");
            this.trlDispositivi.MinWidth = 23;
            this.trlDispositivi.Name = "trlDispositivi";
            this.trlDispositivi.OptionsMenu.ShowExpandCollapseItems = false;
            this.trlDispositivi.StateImageList = this.imgcolConfiguration;
            this.trlDispositivi.TreeLevelWidth = 21;
            this.trlDispositivi.BeforeDragNode += new DevExpress.XtraTreeList.BeforeDragNodeEventHandler(this.Configuration_BeforeDragNode);
            this.trlDispositivi.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.trlDispositivi_FocusedNodeChanged);
            this.trlDispositivi.DragOver += new System.Windows.Forms.DragEventHandler(this.trlDispositivi_DragOver);
            this.trlDispositivi.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trlDispositivi_MouseDown);
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // trlAree
            // 
            resources.ApplyResources(this.trlAree, "trlAree");
            this.trlAree.MinWidth = 23;
            this.trlAree.Name = "trlAree";
            this.trlAree.OptionsMenu.ShowExpandCollapseItems = false;
            this.trlAree.StateImageList = this.imgcolConfiguration;
            this.trlAree.TreeLevelWidth = 21;
            this.trlAree.BeforeDragNode += new DevExpress.XtraTreeList.BeforeDragNodeEventHandler(this.Configuration_BeforeDragNode);
            this.trlAree.AfterDragNode += new DevExpress.XtraTreeList.AfterDragNodeEventHandler(this.trlAree_AfterDragNode);
            this.InitializeComponentPart2();
            this.InitializeComponentPart3();
            this.InitializeComponentPart4();
        }
        #endregion
    }
}
