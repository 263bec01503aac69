using System.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors.Repository;

namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        /// <summary>
        /// Ribbon item Ids must stay unique and below ribbon.MaxItemId (121).
        /// </summary>
        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            btnLogicAlarmConfiguration.ItemAppearance.Disabled.ForeColor = Color.FromArgb(0, 18, 96);
            btnLogicAlarmConfiguration.ItemAppearance.Disabled.Options.UseFont = true;
            btnLogicAlarmConfiguration.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnLogicAlarmConfiguration.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnLogicAlarmConfiguration.ItemAppearance.Normal.Font");
            btnLogicAlarmConfiguration.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnLogicAlarmConfiguration.ItemAppearance.Normal.Options.UseFont = true;
            btnLogicAlarmConfiguration.ItemAppearance.Normal.Options.UseForeColor = true;
            btnLogicAlarmConfiguration.Name = "btnLogicAlarmConfiguration";
            btnLogicAlarmConfiguration.ItemClick += new ItemClickEventHandler(btnLogicAlarmConfiguration_ItemClick);
            // 
            // btnScenarioConfiguration
            // 
            btnScenarioConfiguration.AllowRightClickInMenu = false;
            resources.ApplyResources(btnScenarioConfiguration, "btnScenarioConfiguration");
            btnScenarioConfiguration.Id = 88;
            btnScenarioConfiguration.ImageOptions.LargeImage = (Image)resources.GetObject("btnScenarioConfiguration.ImageOptions.LargeImage");
            btnScenarioConfiguration.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnScenarioConfiguration.ItemAppearance.Normal.Font");
            btnScenarioConfiguration.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnScenarioConfiguration.ItemAppearance.Normal.Options.UseFont = true;
            btnScenarioConfiguration.ItemAppearance.Normal.Options.UseForeColor = true;
            btnScenarioConfiguration.Name = "btnScenarioConfiguration";
            btnScenarioConfiguration.ItemClick += new ItemClickEventHandler(btnScenarioConfiguration_ItemClick);
            // 
            // btnSchedulingConfiguration
            // 
            btnSchedulingConfiguration.AllowRightClickInMenu = false;
            resources.ApplyResources(btnSchedulingConfiguration, "btnSchedulingConfiguration");
            btnSchedulingConfiguration.Id = 64;
            btnSchedulingConfiguration.ImageOptions.LargeImage = (Image)resources.GetObject("btnSchedulingConfiguration.ImageOptions.LargeImage");
            btnSchedulingConfiguration.ItemAppearance.Disabled.ForeColor = Color.FromArgb(0, 18, 96);
            btnSchedulingConfiguration.ItemAppearance.Disabled.Options.UseFont = true;
            btnSchedulingConfiguration.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnSchedulingConfiguration.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnSchedulingConfiguration.ItemAppearance.Normal.Font");
            btnSchedulingConfiguration.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnSchedulingConfiguration.ItemAppearance.Normal.Options.UseFont = true;
            btnSchedulingConfiguration.ItemAppearance.Normal.Options.UseForeColor = true;
            btnSchedulingConfiguration.Name = "btnSchedulingConfiguration";
            btnSchedulingConfiguration.ItemClick += new ItemClickEventHandler(btnSchedulingConfiguration_ItemClick);
            // 
            // btnDeviceKindConfiguration
            // 
            btnDeviceKindConfiguration.AllowRightClickInMenu = false;
            resources.ApplyResources(btnDeviceKindConfiguration, "btnDeviceKindConfiguration");
            btnDeviceKindConfiguration.Id = 62;
            btnDeviceKindConfiguration.ImageOptions.LargeImage = (Image)resources.GetObject("btnDeviceKindConfiguration.ImageOptions.LargeImage");
            btnDeviceKindConfiguration.ItemAppearance.Disabled.ForeColor = Color.FromArgb(0, 18, 96);
            btnDeviceKindConfiguration.ItemAppearance.Disabled.Options.UseFont = true;
            btnDeviceKindConfiguration.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnDeviceKindConfiguration.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnDeviceKindConfiguration.ItemAppearance.Normal.Font");
            btnDeviceKindConfiguration.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnDeviceKindConfiguration.ItemAppearance.Normal.Options.UseFont = true;
            btnDeviceKindConfiguration.ItemAppearance.Normal.Options.UseForeColor = true;
            btnDeviceKindConfiguration.Name = "btnDeviceKindConfiguration";
            btnDeviceKindConfiguration.ItemClick += new ItemClickEventHandler(btnDeviceKindConfiguration_ItemClick);
            // 
            // btnChangeUserPassword
            // 
            btnChangeUserPassword.AllowRightClickInMenu = false;
            resources.ApplyResources(btnChangeUserPassword, "btnChangeUserPassword");
            btnChangeUserPassword.Id = 89;
            btnChangeUserPassword.ImageOptions.LargeImage = (Image)resources.GetObject("btnChangeUserPassword.ImageOptions.LargeImage");
            btnChangeUserPassword.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnChangeUserPassword.ItemAppearance.Normal.Font");
            btnChangeUserPassword.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnChangeUserPassword.ItemAppearance.Normal.Options.UseFont = true;
            btnChangeUserPassword.ItemAppearance.Normal.Options.UseForeColor = true;
            btnChangeUserPassword.Name = "btnChangeUserPassword";
            btnChangeUserPassword.ItemClick += new ItemClickEventHandler(btnChangeUserPassword_ItemClick);
            // 
            // btnUserManager
            // 
            btnUserManager.AllowRightClickInMenu = false;
            resources.ApplyResources(btnUserManager, "btnUserManager");
            btnUserManager.Id = 60;
            btnUserManager.ImageOptions.LargeImage = (Image)resources.GetObject("btnUserManager.ImageOptions.LargeImage");
            btnUserManager.ItemAppearance.Disabled.ForeColor = Color.FromArgb(0, 18, 96);
            btnUserManager.ItemAppearance.Disabled.Options.UseFont = true;
            btnUserManager.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnUserManager.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnUserManager.ItemAppearance.Normal.Font");
            btnUserManager.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnUserManager.ItemAppearance.Normal.Options.UseFont = true;
            btnUserManager.ItemAppearance.Normal.Options.UseForeColor = true;
            btnUserManager.Name = "btnUserManager";
            btnUserManager.ItemClick += new ItemClickEventHandler(btnUserManager_ItemClick);
            // 
            // btnEnvironment
            // 
            btnEnvironment.AllowRightClickInMenu = false;
            resources.ApplyResources(btnEnvironment, "btnEnvironment");
            btnEnvironment.Id = 98;
            btnEnvironment.ImageOptions.LargeImage = (Image)resources.GetObject("btnEnvironment.ImageOptions.LargeImage");
            btnEnvironment.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnEnvironment.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnEnvironment.ItemAppearance.Normal.Font");
            btnEnvironment.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnEnvironment.ItemAppearance.Normal.Options.UseFont = true;
            btnEnvironment.ItemAppearance.Normal.Options.UseForeColor = true;
            btnEnvironment.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
                new LinkPersistInfo(btnRoomSettings),
                new LinkPersistInfo(btnCleaningFrigobarConfiguration),
                new LinkPersistInfo(btnWaveCisaConfiguration),
                new LinkPersistInfo(btnPreConditioningConfiguration),
                new LinkPersistInfo(btnAccountingEnergyConfiguration),
                new LinkPersistInfo(btnBookenNotBooked)});
            btnEnvironment.MenuAppearance.AppearanceMenu.Normal.Font = (Font)resources.GetObject("btnEnvironment.MenuAppearance.AppearanceMenu.Normal.Font");
            btnEnvironment.MenuAppearance.AppearanceMenu.Normal.Options.UseFont = true;
            btnEnvironment.Name = "btnEnvironment";
            // 
            // btnRoomSettings
            // 
            btnRoomSettings.AllowRightClickInMenu = false;
            resources.ApplyResources(btnRoomSettings, "btnRoomSettings");
            btnRoomSettings.Id = 73;
            btnRoomSettings.ImageOptions.Image = (Image)resources.GetObject("btnRoomSettings.ImageOptions.Image");
            btnRoomSettings.ItemAppearance.Disabled.ForeColor = Color.FromArgb(0, 18, 96);
            btnRoomSettings.ItemAppearance.Disabled.Options.UseFont = true;
            btnRoomSettings.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnRoomSettings.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnRoomSettings.ItemAppearance.Normal.Font");
            btnRoomSettings.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnRoomSettings.ItemAppearance.Normal.Options.UseFont = true;
            btnRoomSettings.ItemAppearance.Normal.Options.UseForeColor = true;
            btnRoomSettings.Name = "btnRoomSettings";
            btnRoomSettings.ItemClick += new ItemClickEventHandler(btnRoomSettings_ItemClick);
            // 
            // btnCleaningFrigobarConfiguration
            // 
            btnCleaningFrigobarConfiguration.AllowRightClickInMenu = false;
            resources.ApplyResources(btnCleaningFrigobarConfiguration, "btnCleaningFrigobarConfiguration");
            btnCleaningFrigobarConfiguration.Id = 94;
            btnCleaningFrigobarConfiguration.ImageOptions.Image = (Image)resources.GetObject("btnCleaningFrigobarConfiguration.ImageOptions.Image");
            btnCleaningFrigobarConfiguration.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnCleaningFrigobarConfiguration.ItemAppearance.Normal.Font");
            btnCleaningFrigobarConfiguration.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnCleaningFrigobarConfiguration.ItemAppearance.Normal.Options.UseFont = true;
            btnCleaningFrigobarConfiguration.ItemAppearance.Normal.Options.UseForeColor = true;
            btnCleaningFrigobarConfiguration.Name = "btnCleaningFrigobarConfiguration";
            btnCleaningFrigobarConfiguration.ItemClick += new ItemClickEventHandler(btnCleaningFrigobarConfiguration_ItemClick);
            // 
            // btnWaveCisaConfiguration
            // 
            btnWaveCisaConfiguration.AllowRightClickInMenu = false;
            resources.ApplyResources(btnWaveCisaConfiguration, "btnWaveCisaConfiguration");
            btnWaveCisaConfiguration.Id = 100;
            btnWaveCisaConfiguration.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnWaveCisaConfiguration.ItemAppearance.Normal.Font");
            btnWaveCisaConfiguration.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnWaveCisaConfiguration.ItemAppearance.Normal.Options.UseFont = true;
            btnWaveCisaConfiguration.ItemAppearance.Normal.Options.UseForeColor = true;
            btnWaveCisaConfiguration.Name = "btnWaveCisaConfiguration";
            btnWaveCisaConfiguration.Visibility = BarItemVisibility.Never;
            // 
            // btnPreConditioningConfiguration
            // 
            btnPreConditioningConfiguration.AllowRightClickInMenu = false;
            resources.ApplyResources(btnPreConditioningConfiguration, "btnPreConditioningConfiguration");
            btnPreConditioningConfiguration.Id = 101;
            btnPreConditioningConfiguration.ImageOptions.Image = (Image)resources.GetObject("btnPreConditioningConfiguration.ImageOptions.Image");
            btnPreConditioningConfiguration.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnPreConditioningConfiguration.ItemAppearance.Normal.Font");
            btnPreConditioningConfiguration.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnPreConditioningConfiguration.ItemAppearance.Normal.Options.UseFont = true;
            btnPreConditioningConfiguration.ItemAppearance.Normal.Options.UseForeColor = true;
            btnPreConditioningConfiguration.Name = "btnPreConditioningConfiguration";
            btnPreConditioningConfiguration.ItemClick += new ItemClickEventHandler(btnPreConditioningConfiguration_ItemClick);
            // 
            // btnAccountingEnergyConfiguration
            // 
            btnAccountingEnergyConfiguration.AllowRightClickInMenu = false;
            resources.ApplyResources(btnAccountingEnergyConfiguration, "btnAccountingEnergyConfiguration");
            btnAccountingEnergyConfiguration.Id = 102;
            btnAccountingEnergyConfiguration.ItemAppearance.Disabled.Font = (Font)resources.GetObject("btnAccountingEnergyConfiguration.ItemAppearance.Disabled.Font");
            btnAccountingEnergyConfiguration.ItemAppearance.Disabled.ForeColor = Color.FromArgb(0, 18, 96);
            btnAccountingEnergyConfiguration.ItemAppearance.Disabled.Options.UseFont = true;
            btnAccountingEnergyConfiguration.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnAccountingEnergyConfiguration.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnAccountingEnergyConfiguration.ItemAppearance.Normal.Font");
            btnAccountingEnergyConfiguration.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnAccountingEnergyConfiguration.ItemAppearance.Normal.Options.UseFont = true;
            btnAccountingEnergyConfiguration.ItemAppearance.Normal.Options.UseForeColor = true;
            btnAccountingEnergyConfiguration.Name = "btnAccountingEnergyConfiguration";
            btnAccountingEnergyConfiguration.Visibility = BarItemVisibility.Never;
            // 
            // btnBookenNotBooked
            // 
            btnBookenNotBooked.AllowRightClickInMenu = false;
            resources.ApplyResources(btnBookenNotBooked, "btnBookenNotBooked");
            btnBookenNotBooked.Id = 113;
            btnBookenNotBooked.ImageOptions.Image = (Image)resources.GetObject("btnBookenNotBooked.ImageOptions.Image");
            btnBookenNotBooked.ItemAppearance.Disabled.Font = (Font)resources.GetObject("btnBookenNotBooked.ItemAppearance.Disabled.Font");
            btnBookenNotBooked.ItemAppearance.Disabled.ForeColor = Color.FromArgb(0, 18, 96);
            btnBookenNotBooked.ItemAppearance.Disabled.Options.UseFont = true;
            btnBookenNotBooked.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnBookenNotBooked.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnBookenNotBooked.ItemAppearance.Normal.Font");
            btnBookenNotBooked.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnBookenNotBooked.ItemAppearance.Normal.Options.UseFont = true;
            btnBookenNotBooked.ItemAppearance.Normal.Options.UseForeColor = true;
            btnBookenNotBooked.Name = "btnBookenNotBooked";
            btnBookenNotBooked.ItemClick += new ItemClickEventHandler(btnBookedNotBooked_ItemClick);
            // 
            // btnGenericConfiguration
            // 
            btnGenericConfiguration.AllowRightClickInMenu = false;
            resources.ApplyResources(btnGenericConfiguration, "btnGenericConfiguration");
            btnGenericConfiguration.Id = 65;
            btnGenericConfiguration.ImageOptions.LargeImage = (Image)resources.GetObject("btnGenericConfiguration.ImageOptions.LargeImage");
            btnGenericConfiguration.ItemAppearance.Disabled.ForeColor = Color.FromArgb(0, 18, 96);
            btnGenericConfiguration.ItemAppearance.Disabled.Options.UseFont = true;
            btnGenericConfiguration.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnGenericConfiguration.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnGenericConfiguration.ItemAppearance.Normal.Font");
            btnGenericConfiguration.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnGenericConfiguration.ItemAppearance.Normal.Options.UseFont = true;
            btnGenericConfiguration.ItemAppearance.Normal.Options.UseForeColor = true;
            btnGenericConfiguration.Name = "btnGenericConfiguration";
            btnGenericConfiguration.ItemClick += new ItemClickEventHandler(btnGenericConfiguration_ItemClick);
            // 
            // btnInstanceGUIDConfiguration
            // 
            btnInstanceGUIDConfiguration.AllowRightClickInMenu = false;
            resources.ApplyResources(btnInstanceGUIDConfiguration, "btnInstanceGUIDConfiguration");
            btnInstanceGUIDConfiguration.Id = 95;
            btnInstanceGUIDConfiguration.ImageOptions.LargeImage = (Image)resources.GetObject("btnInstanceGUIDConfiguration.ImageOptions.LargeImage");
            btnInstanceGUIDConfiguration.ItemAppearance.Disabled.ForeColor = Color.FromArgb(0, 18, 96);
            btnInstanceGUIDConfiguration.ItemAppearance.Disabled.Options.UseFont = true;
            btnInstanceGUIDConfiguration.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnInstanceGUIDConfiguration.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnInstanceGUIDConfiguration.ItemAppearance.Normal.Font");
            btnInstanceGUIDConfiguration.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnInstanceGUIDConfiguration.ItemAppearance.Normal.Options.UseFont = true;
            btnInstanceGUIDConfiguration.ItemAppearance.Normal.Options.UseForeColor = true;
            btnInstanceGUIDConfiguration.Name = "btnInstanceGUIDConfiguration";
            btnInstanceGUIDConfiguration.Visibility = BarItemVisibility.Never;
            btnInstanceGUIDConfiguration.ItemClick += new ItemClickEventHandler(btnInstanceGUIDConfiguration_ItemClick);
            // 
            // btnPMSConfiguration
            // 
            btnPMSConfiguration.AllowRightClickInMenu = false;
            resources.ApplyResources(btnPMSConfiguration, "btnPMSConfiguration");
            btnPMSConfiguration.Id = 92;
            btnPMSConfiguration.ImageOptions.LargeImage = (Image)resources.GetObject("btnPMSConfiguration.ImageOptions.LargeImage");
            btnPMSConfiguration.ItemAppearance.Disabled.ForeColor = Color.FromArgb(0, 18, 96);
            btnPMSConfiguration.ItemAppearance.Disabled.Options.UseFont = true;
            btnPMSConfiguration.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnPMSConfiguration.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnPMSConfiguration.ItemAppearance.Normal.Font");
            btnPMSConfiguration.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnPMSConfiguration.ItemAppearance.Normal.Options.UseFont = true;
            btnPMSConfiguration.ItemAppearance.Normal.Options.UseForeColor = true;
            btnPMSConfiguration.Name = "btnPMSConfiguration";
            btnPMSConfiguration.ItemClick += new ItemClickEventHandler(btnPMSConfiguration_ItemClick);
            // 
            // btnCalendarConfiguration
            // 
            btnCalendarConfiguration.AllowRightClickInMenu = false;
            resources.ApplyResources(btnCalendarConfiguration, "btnCalendarConfiguration");
            btnCalendarConfiguration.Id = 112;
            btnCalendarConfiguration.ImageOptions.LargeImage = (Image)resources.GetObject("btnCalendarConfiguration.ImageOptions.LargeImage");
            btnCalendarConfiguration.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnCalendarConfiguration.ItemAppearance.Normal.Font");
            btnCalendarConfiguration.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnCalendarConfiguration.ItemAppearance.Normal.Options.UseFont = true;
            btnCalendarConfiguration.ItemAppearance.Normal.Options.UseForeColor = true;
            btnCalendarConfiguration.Name = "btnCalendarConfiguration";
            btnCalendarConfiguration.Visibility = BarItemVisibility.Never;
            btnCalendarConfiguration.ItemClick += new ItemClickEventHandler(btnCalendarConfiguration_ItemClick);
            // 
            // btnAccessControlInterface
            // 
            btnAccessControlInterface.AllowRightClickInMenu = false;
            resources.ApplyResources(btnAccessControlInterface, "btnAccessControlInterface");
            btnAccessControlInterface.Id = 114;
            btnAccessControlInterface.ImageOptions.LargeImage = (Image)resources.GetObject("btnAccessControlInterface.ImageOptions.LargeImage");
            btnAccessControlInterface.ItemAppearance.Disabled.ForeColor = Color.FromArgb(0, 18, 96);
            btnAccessControlInterface.ItemAppearance.Disabled.Options.UseFont = true;
            btnAccessControlInterface.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnAccessControlInterface.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnAccessControlInterface.ItemAppearance.Normal.Font");
            btnAccessControlInterface.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnAccessControlInterface.ItemAppearance.Normal.Options.UseFont = true;
            btnAccessControlInterface.ItemAppearance.Normal.Options.UseForeColor = true;
            btnAccessControlInterface.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
                new LinkPersistInfo(btnCISASettings),
                new LinkPersistInfo(btnAssaAbloySettings),
                new LinkPersistInfo(btnSaltoSettings)});
            btnAccessControlInterface.Name = "btnAccessControlInterface";
            // 
            // btnCISASettings
            // 
            btnCISASettings.AllowRightClickInMenu = false;
            resources.ApplyResources(btnCISASettings, "btnCISASettings");
            btnCISASettings.Id = 115;
            btnCISASettings.ImageOptions.Image = (Image)resources.GetObject("btnCISASettings.ImageOptions.Image");
            btnCISASettings.ItemAppearance.Disabled.ForeColor = Color.FromArgb(0, 18, 96);
            btnCISASettings.ItemAppearance.Disabled.Options.UseFont = true;
            btnCISASettings.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnCISASettings.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnCISASettings.ItemAppearance.Normal.Font");
            btnCISASettings.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnCISASettings.ItemAppearance.Normal.Options.UseFont = true;
            btnCISASettings.ItemAppearance.Normal.Options.UseForeColor = true;
            btnCISASettings.Name = "btnCISASettings";
            btnCISASettings.ItemClick += new ItemClickEventHandler(btnCISASettings_ItemClick);
            // 
            // btnAssaAbloySettings
            // 
            btnAssaAbloySettings.AllowRightClickInMenu = false;
            resources.ApplyResources(btnAssaAbloySettings, "btnAssaAbloySettings");
            btnAssaAbloySettings.Id = 118;
            btnAssaAbloySettings.ImageOptions.Image = (Image)resources.GetObject("btnAssaAbloySettings.ImageOptions.Image");
            btnAssaAbloySettings.ItemAppearance.Disabled.ForeColor = Color.FromArgb(0, 18, 96);
            btnAssaAbloySettings.ItemAppearance.Disabled.Options.UseFont = true;
            btnAssaAbloySettings.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnAssaAbloySettings.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnAssaAbloySettings.ItemAppearance.Normal.Font");
            btnAssaAbloySettings.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnAssaAbloySettings.ItemAppearance.Normal.Options.UseFont = true;
            btnAssaAbloySettings.ItemAppearance.Normal.Options.UseForeColor = true;
            btnAssaAbloySettings.Name = "btnAssaAbloySettings";
            btnAssaAbloySettings.ItemClick += new ItemClickEventHandler(btnAssaAbloySettings_ItemClick);
            // 
            // btnSaltoSettings
            // 
            btnSaltoSettings.AllowRightClickInMenu = false;
            resources.ApplyResources(btnSaltoSettings, "btnSaltoSettings");
            btnSaltoSettings.Id = 120;
            btnSaltoSettings.ImageOptions.Image = (Image)resources.GetObject("btnSaltoSettings.ImageOptions.Image");
            btnSaltoSettings.ItemAppearance.Disabled.Options.UseFont = true;
            btnSaltoSettings.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnSaltoSettings.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnSaltoSettings.ItemAppearance.Normal.Font");
            btnSaltoSettings.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnSaltoSettings.ItemAppearance.Normal.Options.UseFont = true;
            btnSaltoSettings.ItemAppearance.Normal.Options.UseForeColor = true;
            btnSaltoSettings.Name = "btnSaltoSettings";
            btnSaltoSettings.ItemClick += new ItemClickEventHandler(btnSaltoSettings_ItemClick);
            // 
            // btnUtilities
            // 
            btnUtilities.AllowRightClickInMenu = false;
            resources.ApplyResources(btnUtilities, "btnUtilities");
            btnUtilities.Id = 77;
            btnUtilities.ImageOptions.LargeImage = (Image)resources.GetObject("btnUtilities.ImageOptions.LargeImage");
            btnUtilities.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnUtilities.ItemAppearance.Normal.Font");
            btnUtilities.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnUtilities.ItemAppearance.Normal.Options.UseFont = true;
            btnUtilities.ItemAppearance.Normal.Options.UseForeColor = true;
            btnUtilities.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
                new LinkPersistInfo(btnCardProgrammerUtilities),
                new LinkPersistInfo(btnCardRangeDetails),
                new LinkPersistInfo(btnSendDataOnBus),
                new LinkPersistInfo(btnBackup),
                new LinkPersistInfo(btnRestore),
                new LinkPersistInfo(btnActions)});
            btnUtilities.Name = "btnUtilities";
            // 
            // btnCardProgrammerUtilities
            // 
            btnCardProgrammerUtilities.AllowRightClickInMenu = false;
            resources.ApplyResources(btnCardProgrammerUtilities, "btnCardProgrammerUtilities");
            btnCardProgrammerUtilities.Id = 78;
            btnCardProgrammerUtilities.ImageOptions.LargeImage = (Image)resources.GetObject("btnCardProgrammerUtilities.ImageOptions.LargeImage");
            btnCardProgrammerUtilities.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnCardProgrammerUtilities.ItemAppearance.Normal.Font");
            btnCardProgrammerUtilities.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnCardProgrammerUtilities.ItemAppearance.Normal.Options.UseFont = true;
            btnCardProgrammerUtilities.ItemAppearance.Normal.Options.UseForeColor = true;
            btnCardProgrammerUtilities.Name = "btnCardProgrammerUtilities";
            btnCardProgrammerUtilities.ItemClick += new ItemClickEventHandler(btnCardProgrammerUtilities_ItemClick);
            // 
            // btnCardRangeDetails
            // 
            btnCardRangeDetails.AllowRightClickInMenu = false;
            resources.ApplyResources(btnCardRangeDetails, "btnCardRangeDetails");
            btnCardRangeDetails.Id = 109;
            btnCardRangeDetails.ImageOptions.LargeImage = global::WCS.Properties.Resources.BE_Details_card;
            btnCardRangeDetails.ItemAppearance.Disabled.ForeColor = Color.FromArgb(0, 18, 96);
            btnCardRangeDetails.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnCardRangeDetails.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnCardRangeDetails.ItemAppearance.Normal.Font");
            btnCardRangeDetails.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnCardRangeDetails.ItemAppearance.Normal.Options.UseFont = true;
            btnCardRangeDetails.ItemAppearance.Normal.Options.UseForeColor = true;
            btnCardRangeDetails.Name = "btnCardRangeDetails";
            btnCardRangeDetails.ItemClick += new ItemClickEventHandler(btnCardRangeDetails_ItemClick);
            // 
            // btnSendDataOnBus
            // 
            btnSendDataOnBus.AllowRightClickInMenu = false;
            resources.ApplyResources(btnSendDataOnBus, "btnSendDataOnBus");
            btnSendDataOnBus.Id = 104;
            btnSendDataOnBus.ImageOptions.LargeImage = (Image)resources.GetObject("btnSendDataOnBus.ImageOptions.LargeImage");
            btnSendDataOnBus.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnSendDataOnBus.ItemAppearance.Normal.Font");
            btnSendDataOnBus.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnSendDataOnBus.ItemAppearance.Normal.Options.UseFont = true;
            btnSendDataOnBus.ItemAppearance.Normal.Options.UseForeColor = true;
            btnSendDataOnBus.Name = "btnSendDataOnBus";
            btnSendDataOnBus.ItemClick += new ItemClickEventHandler(btnSendDataOnBus_ItemClick);
            // 
            // btnBackup
            // 
            btnBackup.AllowRightClickInMenu = false;
            resources.ApplyResources(btnBackup, "btnBackup");
            btnBackup.Id = 74;
            btnBackup.ImageOptions.LargeImage = (Image)resources.GetObject("btnBackup.ImageOptions.LargeImage");
            btnBackup.ItemAppearance.Disabled.ForeColor = Color.FromArgb(0, 18, 96);
            btnBackup.ItemAppearance.Disabled.Options.UseFont = true;
            btnBackup.ItemAppearance.Disabled.Options.UseForeColor = true;
            btnBackup.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnBackup.ItemAppearance.Normal.Font");
            btnBackup.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnBackup.ItemAppearance.Normal.Options.UseFont = true;
            btnBackup.ItemAppearance.Normal.Options.UseForeColor = true;
            btnBackup.Name = "btnBackup";
            btnBackup.ItemClick += new ItemClickEventHandler(btnBackup_ItemClick);
            // 
            // btnRestore
            // 
            btnRestore.AllowRightClickInMenu = false;
            resources.ApplyResources(btnRestore, "btnRestore");
            btnRestore.Id = 103;
            btnRestore.ImageOptions.LargeImage = (Image)resources.GetObject("btnRestore.ImageOptions.LargeImage");
            btnRestore.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnRestore.ItemAppearance.Normal.Font");
            btnRestore.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnRestore.ItemAppearance.Normal.Options.UseFont = true;
            btnRestore.ItemAppearance.Normal.Options.UseForeColor = true;
            btnRestore.Name = "btnRestore";
            btnRestore.ItemClick += new ItemClickEventHandler(btnRestore_ItemClick);
            // 
            // btnActions
            // 
            btnActions.AllowRightClickInMenu = false;
            resources.ApplyResources(btnActions, "btnActions");
            btnActions.Id = 93;
            btnActions.ImageOptions.LargeImage = (Image)resources.GetObject("btnActions.ImageOptions.LargeImage");
            btnActions.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnActions.ItemAppearance.Normal.Font");
            btnActions.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnActions.ItemAppearance.Normal.Options.UseFont = true;
            btnActions.ItemAppearance.Normal.Options.UseForeColor = true;
            btnActions.Name = "btnActions";
            btnActions.ItemClick += new ItemClickEventHandler(btnActions_ItemClick);
            // 
            // btnWCSInfo
            // 
            btnWCSInfo.AllowRightClickInMenu = false;
            resources.ApplyResources(btnWCSInfo, "btnWCSInfo");
            btnWCSInfo.Id = 91;
            btnWCSInfo.ImageOptions.LargeImage = (Image)resources.GetObject("btnWCSInfo.ImageOptions.LargeImage");
            btnWCSInfo.ItemAppearance.Normal.Font = (Font)resources.GetObject("btnWCSInfo.ItemAppearance.Normal.Font");
            btnWCSInfo.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            btnWCSInfo.ItemAppearance.Normal.Options.UseFont = true;
            btnWCSInfo.ItemAppearance.Normal.Options.UseForeColor = true;
            btnWCSInfo.Name = "btnWCSInfo";
            btnWCSInfo.ItemClick += new ItemClickEventHandler(btnWCSInfo_ItemClick);
            // 
            // ribbon
            // 
            ribbon.ApplicationButtonDropDownControl = applicationMenu1;
            ribbon.ApplicationButtonImageOptions.Image = (Image)resources.GetObject("ribbon.ApplicationButtonImageOptions.Image");
            ribbon.ApplicationButtonKeyTip = " ";
            resources.ApplyResources(ribbon, "ribbon");
            ribbon.ExpandCollapseItem.Id = 0;
            ribbon.ForeColor = Color.FromArgb(0, 18, 96);
            ribbon.Items.AddRange(new BarItem[] {
                ribbon.ExpandCollapseItem,
                ribbon.SearchEditItem,
                btnConfiguration,
                btnConfigurazioneETS,
                btnUserManager,
                btnDeviceKindConfiguration,
                btnLogicAlarmConfiguration,
                btnSchedulingConfiguration,
                btnGenericConfiguration,
                txtStatus2,
                btnRoomSettings,
                btnBackup,
                btnConnectionParameter,
                btnLanguages,
                btnUtilities,
                btnCardProgrammerUtilities,
                pctMasterGatewayStatus,
                pctMelvetoWCCardProgrammerGatewayStatus,
                pctFalconGatewayStatus,
                pctDatabaseConnection,
                btnScenarioConfiguration,
                btnChangeUserPassword,
                txtCurrentUser,
                btnWCSInfo,
                btnPMSConfiguration,
                btnInstanceGUIDConfiguration,
                btnActions,
                btnCleaningFrigobarConfiguration,
                pctMelvetoWCSService,
                btnEnvironment,
                btnWaveCisaConfiguration,
                btnPreConditioningConfiguration,
                btnAccountingEnergyConfiguration,
                btnRestore,
                btnSendDataOnBus,
                pctMelvetoPMSService,
                btnCardRangeDetails,
                txtFailedBusOperation,
                btnCalendarConfiguration,
                btnBookenNotBooked,
                btnAccessControlInterface,
                btnCISASettings,
                pctMelvetoCISADeamonStatus,
                pctMelvetoAssaAbloyGatewayStatus,
                btnAssaAbloySettings,
                pctMelvetoSaltoGatewayStatus,
                btnSaltoSettings});
            ribbon.MaxItemId = 121;
            ribbon.Name = "ribbon";
            ribbon.OptionsPageCategories.ShowCaptions = false;
            ribbon.QuickToolbarItemLinks.Add(txtCurrentUser, " ");
            ribbon.QuickToolbarItemLinks.Add(btnLanguages);
            ribbon.RepositoryItems.AddRange(new RepositoryItem[] {
                repositoryItemTextEdit1,
                repositoryItemPictureEdit1,
                repositoryItemImageEdit1,
                repositoryItemPictureEdit2,
                repositoryItemPictureEdit3,
                repositoryItemTextEdit2,
                repositoryItemPictureEdit4,
                repositoryItemImageEdit2,
                repositoryItemImageComboBox1,
                repositoryItemPictureEdit5,
                repositoryItemPictureEdit6,
                repositoryItemImageEdit3,
                repositoryItemPictureEdit7,
                repositoryItemPictureEdit8});
            ribbon.RibbonStyle = RibbonControlStyle.Office2007;
            ribbon.ShowPageHeadersMode = ShowPageHeadersMode.Show;
            ribbon.ShowToolbarCustomizeItem = false;
            ribbon.StatusBar = ribbonStatusBar;
            ribbon.Toolbar.ShowCustomizeItem = false;
            ribbon.ShowCustomizationMenu += new RibbonCustomizationMenuEventHandler(ribbon_ShowCustomizationMenu);
            // 
            // txtStatus2
            // 
            txtStatus2.Alignment = BarItemLinkAlignment.Right;
            txtStatus2.Id = 72;
            txtStatus2.ItemAppearance.Normal.Font = (Font)resources.GetObject("txtStatus2.ItemAppearance.Normal.Font");
            txtStatus2.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            txtStatus2.ItemAppearance.Normal.Options.UseFont = true;
            txtStatus2.ItemAppearance.Normal.Options.UseForeColor = true;
            txtStatus2.Name = "txtStatus2";
            txtStatus2.ItemClick += new ItemClickEventHandler(txtStatus2_ItemClick);
            // 
            // btnLanguages
            // 
            btnLanguages.Id = 76;
            btnLanguages.Name = "btnLanguages";
            btnLanguages.Visibility = BarItemVisibility.Never;
            btnLanguages.ItemClick += new ItemClickEventHandler(btnLanguages_ItemClick);
            // 
            // pctMasterGatewayStatus
            // 
            pctMasterGatewayStatus.Id = 84;
            pctMasterGatewayStatus.Name = "pctMasterGatewayStatus";
            // 
            // pctMelvetoWCCardProgrammerGatewayStatus
            // 
            pctMelvetoWCCardProgrammerGatewayStatus.Id = 85;
            pctMelvetoWCCardProgrammerGatewayStatus.Name = "pctMelvetoWCCardProgrammerGatewayStatus";
            // 
            // pctFalconGatewayStatus
            // 
            pctFalconGatewayStatus.Alignment = BarItemLinkAlignment.Right;
            pctFalconGatewayStatus.Id = 86;
            pctFalconGatewayStatus.ItemAppearance.Normal.Font = (Font)resources.GetObject("pctFalconGatewayStatus.ItemAppearance.Normal.Font");
            pctFalconGatewayStatus.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            pctFalconGatewayStatus.ItemAppearance.Normal.Options.UseFont = true;
            pctFalconGatewayStatus.ItemAppearance.Normal.Options.UseForeColor = true;
            pctFalconGatewayStatus.Name = "pctFalconGatewayStatus";
            // 
            // pctDatabaseConnection
            // 
            pctDatabaseConnection.Id = 87;
            pctDatabaseConnection.Name = "pctDatabaseConnection";
            // 
            // txtCurrentUser
            // 
            txtCurrentUser.Id = 90;
            txtCurrentUser.ImageOptions.Image = (Image)resources.GetObject("txtCurrentUser.ImageOptions.Image");
            txtCurrentUser.ItemAppearance.Normal.Font = (Font)resources.GetObject("txtCurrentUser.ItemAppearance.Normal.Font");
            txtCurrentUser.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            txtCurrentUser.ItemAppearance.Normal.Options.UseFont = true;
            txtCurrentUser.ItemAppearance.Normal.Options.UseForeColor = true;
            txtCurrentUser.Name = "txtCurrentUser";
            txtCurrentUser.PaintStyle = BarItemPaintStyle.CaptionGlyph;
            // 
            // pctMelvetoWCSService
            // 
            pctMelvetoWCSService.Id = 96;
            pctMelvetoWCSService.Name = "pctMelvetoWCSService";
            // 
            // pctMelvetoPMSService
            // 
            pctMelvetoPMSService.Id = 107;
            pctMelvetoPMSService.Name = "pctMelvetoPMSService";
            pctMelvetoPMSService.Visibility = BarItemVisibility.Never;
            // 
            // txtFailedBusOperation
            // 
            txtFailedBusOperation.Alignment = BarItemLinkAlignment.Right;
            txtFailedBusOperation.Id = 110;
            txtFailedBusOperation.ItemAppearance.Normal.Font = (Font)resources.GetObject("txtFailedBusOperation.ItemAppearance.Normal.Font");
            txtFailedBusOperation.ItemAppearance.Normal.ForeColor = Color.FromArgb(0, 18, 96);
            txtFailedBusOperation.ItemAppearance.Normal.Options.UseFont = true;
            txtFailedBusOperation.ItemAppearance.Normal.Options.UseForeColor = true;
            txtFailedBusOperation.Name = "txtFailedBusOperation";
            txtFailedBusOperation.Visibility = BarItemVisibility.Never;
            // 
            // pctMelvetoCISADeamonStatus
            // 
            pctMelvetoCISADeamonStatus.Id = 116;
            pctMelvetoCISADeamonStatus.Name = "pctMelvetoCISADeamonStatus";
            // 
            // pctMelvetoAssaAbloyGatewayStatus
            // 
            pctMelvetoAssaAbloyGatewayStatus.Id = 117;
            pctMelvetoAssaAbloyGatewayStatus.Name = "pctMelvetoAssaAbloyGatewayStatus";
            // 
            // pctMelvetoSaltoGatewayStatus
            // 
            pctMelvetoSaltoGatewayStatus.Id = 119;
            pctMelvetoSaltoGatewayStatus.Name = "pctMelvetoSaltoGatewayStatus";
            // 
            // repositoryItemTextEdit1
            // 
            resources.ApplyResources(repositoryItemTextEdit1, "repositoryItemTextEdit1");
            repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
        }
    }
}
