/*
 * Fills the settings form from several sources when it loads, and marks which editors stay usable.
 * Most values come from the SETTINGS table, read one key at a time with a fallback default. Some
 * keys are shared by the whole system, some are filtered by ID_USER for the logged-in user, one is
 * filtered by ID_GATEWAY, and some are looked up under names prefixed with the current gateway
 * instance GUID. Other values come from the registry, the current plant in PlantsFunctions, a
 * gateway XML file and the local DNS entry. Many controls get a copy of their loaded value in Tag.
 * AnotherFunctionIsRun stays set for the whole load.
 */
#nullable disable
using BIG;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Static;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars.Alerter;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using Melveto.Classes;

namespace Melveto.WCS.Package
{
  public partial class GenericConfiguration : DevExpress.XtraBars.Ribbon.RibbonForm
  {
    /// <summary>
    /// Runs the whole load in one outer try. The first exception ends it, and any control not yet
    /// reached keeps the value it already had. The finally block then clears AnotherFunctionIsRun
    /// whether the load finished or not.
    /// </summary>
    private void GenericConfiguration_Load(object sender, EventArgs e)
    {
      try
      {
        // Collects the host's DNS name and its IPv4 addresses, for the local-gateway test further
        // down. A failure here is swallowed and only clears hostDNS. Any addresses already added
        // stay in localIPs, and the rest of the load goes on.
        try
        {
          IPHostEntry localHost = Dns.GetHostEntry(Dns.GetHostName());
          hostDNS = localHost.HostName.ToUpper();
          foreach (IPAddress address in (IEnumerable<IPAddress>) localHost.AddressList)
          {
            // Only IPv4 addresses (InterNetwork) are kept, so an IPv6 gateway address can never
            // match an entry in localIPs.
            if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
              localIPs.Add(address.ToString());
          }
        }
        catch
        {
          hostDNS = "";
        }
        // Set before any control is filled and cleared only in the finally block, so it stays true
        // for every value assigned during the load.
        AnotherFunctionIsRun = true;
        lblPathnameLogFiles.Text = BIG.Static.Registry.GetKeyFromReg(@"Software\Melveto\WCS", "LogFullPath");
        // Each retention field shows the stored day count as raw text. The last argument is the
        // fallback, so a missing key shows 30 here.
        txtDeleteFileLogDays.Text = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteLogFile_DaysOlder", "VALUE", "30");
        txtDeleteDeviceCommandsLogDays.Text = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteDeviceCommands_DaysOlder", "VALUE", "15");
        txtDeleteLoginDays.Text = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteLoginHistory_DaysOlder", "VALUE", "60");
        txtDeleteEventsLogDays.Text = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteLogEvents_DaysOlder", "VALUE", "15");
        txtDeleteAccessHistoryLogDays.Text = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteAccessHistory_DaysOlder", "VALUE", "15");
        // The only setting in this method filtered by ID_GATEWAY. It is read for the current
        // gateway ID, with true as its fallback.
        chkEnableLogAllTelegrams.Checked = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "GATEWAYS_SETTINGS", new string[1]
        {
          "ID_GATEWAY"
        }, new string[1]
        {
          Globals.CurrentFalconGatewayID.ToString()
        }, "NAME", "LogAllTelegrams", "VALUE", true, true);
        chkEnableLogAllTelegrams.Tag = chkEnableLogAllTelegrams.Checked;
        txtDeleteLogAllTelegramsDays.Text = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteLogAllTelegrams_DaysOlder", "VALUE", "5");
        string MainObjectCode = "";
        string BackupTimePeriod = "";
        // Instance-scoped keys are built by prepending the gateway instance GUID to the setting
        // name. A stored value is shown only when it is non-empty and AddressSplit accepts it, and
        // only its first part goes into the text box. Otherwise the box keeps its previous text.
        string param = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", Globals.CurrentFalconGatewayInstanceGuid + "_DateAddress", "VALUE", "");
        if (param != "" && BIG.Static.BIG.AddressSplit(param, out MainObjectCode, out BackupTimePeriod))
          txtDateAddress.Text = MainObjectCode;
        param = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", Globals.CurrentFalconGatewayInstanceGuid + "_TimeAddress", "VALUE", "");
        if (param != "" && BIG.Static.BIG.AddressSplit(param, out MainObjectCode, out BackupTimePeriod))
          txtTimeAddress.Text = MainObjectCode;
        param = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", Globals.CurrentFalconGatewayInstanceGuid + "_PlantCodeAddress", "VALUE", "");
        if (param != "" && BIG.Static.BIG.AddressSplit(param, out MainObjectCode, out BackupTimePeriod))
          txtPlantCodeAddress.Text = MainObjectCode;
        // The stored value is divided by 60 and then split into hours and minutes with integer
        // division. The default 3600 gives 60 minutes, shown as 1 h 0 min. A stored 5400 gives 90
        // minutes, shown as 1 h 30 min, and 3599 truncates to 59 minutes, shown as 0 h 59 min.
        int dateTimeUpdateFreq = BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", Globals.CurrentFalconGatewayInstanceGuid + "_DateTimeUpdateFreq", "VALUE", 3600);
        int dateTimeUpdateMinutes = dateTimeUpdateFreq / 60;
        txtTimingUpdateDateTimeHour.Text = (dateTimeUpdateMinutes / 60).ToString();
        txtTimingUpdateDateTimeHour.Tag = txtTimingUpdateDateTimeHour.Text;
        txtTimingUpdateDateTimeMinute.Text = (dateTimeUpdateMinutes % 60).ToString();
        txtTimingUpdateDateTimeMinute.Tag = txtTimingUpdateDateTimeMinute.Text;
        ckSendDateTime.Checked = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", Globals.CurrentFalconGatewayInstanceGuid + "_DateTimeUpdate", "VALUE", false, true);
        // The hour and minute boxes are usable only while the send-date/time box is ticked.
        txtTimingUpdateDateTimeHour.Enabled = ckSendDateTime.Checked;
        txtTimingUpdateDateTimeMinute.Enabled = ckSendDateTime.Checked;
        // The licence type picks the label captions and whether the two planner options are
        // visible. An Unknown licence uses the user wording for these captions and hides the
        // planner checkboxes. Each ml_string call takes a text ID and fallback text.
        if (Globals.KeyLicence_Type == Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
        {
          labelControl15.Text = MultiLang.ml.ml_string(1295, "Sfondo Dettaglio Utente/Personale");
          chkShowDescriptionOnPlanner.Visible = false;
          chkSetVerticalScrollOnPlanner.Visible = false;
          labelControl43.Text = MultiLang.ml.ml_string(10000, "Impostazione di default revoca accessi automatico");
          labelControl51.Text = MultiLang.ml.ml_string(10155, "Impostazione di default aggiungi accessi automatico");
        }
        else
        {
          labelControl15.Text = MultiLang.ml.ml_string(5, "Sfondo Dettaglio Cliente/Personale");
          chkShowDescriptionOnPlanner.Visible = true;
          chkSetVerticalScrollOnPlanner.Visible = true;
          labelControl43.Text = MultiLang.ml.ml_string(1060, "Impostazione di default Check out automatico");
          labelControl51.Text = MultiLang.ml.ml_string(10154, "Impostazione di default Check in automatico");
        }
        // The instance built here is replaced by the out argument of GetImageByID. The id comes
        // from the setting, defaulting to 0, and the picture box is set only when a non-null image
        // comes back.
        BIGImageDB image1 = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
        Globals.BigQuery.GetImageByID(BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "BackGroundCustomerDetail", "VALUE", 0), out image1);
        if (image1 != null)
          pctBackGroundCustomerDetail.Image = image1.Image;
        BIGImageDB image2 = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
        Globals.BigQuery.GetImageByID(BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "MainFormTopRightIcon", "VALUE", 0), out image2);
        if (image2 != null)
          pctIconTopRight.Image = image2.Image;
        lblWCSDBConnectionString.Text = Globals.BigQuery.ConnectionString;
        // The scheduling checkbox enables the scheduling panel and both time spinners together.
        ckBackupScheduling.Checked = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "BackupManager_BackupScheduling", "VALUE", false, true);
        ckBackupScheduling.Tag = (object) ckBackupScheduling.Checked;
        pnSchedulingBackup.Enabled = ckBackupScheduling.Checked;
        speHour.Enabled = ckBackupScheduling.Checked;
        speMinutes.Enabled = ckBackupScheduling.Checked;
        // Backup time is stored as "H:MM" and split at the first colon, so the default "0:00"
        // gives hour "0" and minutes "00". A value with no colon makes IndexOf return -1, so
        // Substring throws and the outer catch ends the load. The arrival and departure times
        // below are split the same way.
        string backupTime = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "BackupManager_TimeOfBackupScheduling", "VALUE", "0:00");
        speHour.Text = backupTime.Substring(0, backupTime.IndexOf(':'));
        speHour.Tag = (object) speHour.Text;
        speMinutes.Text = backupTime.Substring(backupTime.IndexOf(':') + 1);
        speMinutes.Tag = (object) speMinutes.Text;
        string arrivalTime = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DefaultArrivalTime", "VALUE", "11:00");
        speArrivalHour.Text = arrivalTime.Substring(0, arrivalTime.IndexOf(':'));
        speArrivalMinutes.Text = arrivalTime.Substring(arrivalTime.IndexOf(':') + 1);
        string departureTime = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DefaultDepartureTime", "VALUE", "9:30");
        speDepartureHour.Text = departureTime.Substring(0, departureTime.IndexOf(':'));
        speDepartureMinutes.Text = departureTime.Substring(departureTime.IndexOf(':') + 1);
        // These planner options are per user. Their fallbacks come from the current Globals
        // values, so a user with no saved row sees the application's current state.
        chkShowDescriptionOnPlanner.Checked = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[1]
        {
          "ID_USER"
        }, new string[1]{ Globals.CurrentUserLogged.ID.ToString() }, "NAME", Globals.Settings_ShowRoomDescriptionOnPlanner, "VALUE", Globals.ShowRoomDescriptionOnPlanner, false);
        chkSetVerticalScrollOnPlanner.Checked = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[1]
        {
          "ID_USER"
        }, new string[1]{ Globals.CurrentUserLogged.ID.ToString() }, "NAME", Globals.Settings_EnabledVerticalScrollOnPlanner, "VALUE", Globals.EnabledVerticalScrollOnPlanner, false);
        this.ckBusMonitor.Checked = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "ShowBusMonitor", "VALUE", true, true);
        chkShowConnectionStatus.Checked = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[1]
        {
          "ID_USER"
        }, new string[1]{ Globals.CurrentUserLogged.ID.ToString() }, "NAME", "ConnectionStatusNotify", "VALUE", true, true);
        chkAllowRewriteKey.Checked = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[1]
        {
          "ID_USER"
        }, new string[1]{ Globals.CurrentUserLogged.ID.ToString() }, "NAME", "AllowRewriteCard", "VALUE", true, true);
        chkHistoryRefresh.Checked = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[1]
        {
          "ID_USER"
        }, new string[1]{ Globals.CurrentUserLogged.ID.ToString() }, "NAME", "RefreshHistory", "VALUE", false, true);
        // Per-user refresh interval, with a fallback of 30. It is cast to decimal because the spin
        // editor's Value is decimal.
        speRefreshHistory.Value = (decimal) BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[1]
        {
          "ID_USER"
        }, new string[1]{ Globals.CurrentUserLogged.ID.ToString() }, "NAME", "RefreshEventList_Interval", "VALUE", 30);
        int wcsDbVersion = Globals.BIGSrv3.DBVersion();
        lblDBVersion.Text = wcsDbVersion.ToString();
        // These three combo boxes store their 0-based SelectedIndex directly. The backup and
        // thermostat combos below store 1-based numbers instead.
        cboCelsiusFahrenheit.SelectedIndex = BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "ThermostatUnit", "VALUE", 0);
        cboAutoCheckIn.SelectedIndex = BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AutoCheckIn", "VALUE", 0);
        cboAutoCheckOut.SelectedIndex = BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AutoCheckOut", "VALUE", 0);
        // The country list is filled first, because CountryCodeToIndex turns the stored code
        // (default "ITA") into a position in that list.
        this.LoadcboCountry();
        cboCountry.SelectedIndex = CountryCodeToIndex(BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CountryCode", "VALUE", "ITA"));
        // The card programmer host and port come from the first card programmer of the current
        // plant. An empty list throws, and the outer catch ends the load.
        txtIPGateway.Text = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Host;
        txtPortGateway.Text = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Port.ToString();
        // The three key parts are each read as an integer with the same default and shown in
        // decimal.
        txtUpperKeyA.Text = BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CardAccessControlUpperKeyA", "VALUE", 43690).ToString();
        txtMidKeyA.Text = BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CardAccessControlMidKeyA", "VALUE", 43690).ToString();
        txtLowerKeyA.Text = BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CardAccessControlLowerKeyA", "VALUE", 43690).ToString();
        // Restoring the database and changing the backup path are enabled only when this machine's
        // name equals Globals.LocalPcName. The gateway port box is read-only on any other machine.
        if (Globals.LocalPcName == Environment.MachineName)
        {
          btnRestoreNativeDatabase.Enabled = true;
          btnChangeBackupPathname.Enabled = true;
          txtMasterGatewayHost.Properties.ReadOnly = false;
          txtFalconGatewayPort.Properties.ReadOnly = false;
        }
        else
        {
          btnRestoreNativeDatabase.Enabled = false;
          btnChangeBackupPathname.Enabled = false;
          txtMasterGatewayHost.Properties.ReadOnly = false;
          txtFalconGatewayPort.Properties.ReadOnly = true;
        }
        // Master gateway host and port come from the current plant object, not from the database.
        txtMasterGatewayHost.Text = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Host;
        txtMasterGatewayHost.Tag = (object) txtMasterGatewayHost.Text;
        txtMasterGatewayPort.Text = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Port.ToString();
        txtMasterGatewayPort.Tag = (object) txtMasterGatewayPort.Text;
        // Shows the PORT of one GATEWAYS row with Kind 10. TOP 1 has no ORDER BY, so if several
        // rows match, the row returned is not fixed.
        txtFalconGatewayPort.Text = Globals.BigQuery.GetScalarRequestValue("SELECT TOP 1 PORT FROM GATEWAYS WHERE Kind=" + 10.ToString() + ";");
        txtFalconGatewayPort.Tag = (object) txtFalconGatewayPort.Text;
        try
        {
          // The settings folder is read from the registry, with a relative default passed in, and
          // joined with the XML file name.
          string path = Path.Combine(BIG.Static.Registry.GetKeyFromReg(@"SOFTWARE\BIG\WelbeRia2\BIGGateways", "SettingsPath", "..\\Services", false), "SelviRel_settings.xml");
          XmlDocument doc = new XmlDocument();
          // With no resolver set, Load does not fetch external DTDs or entities referenced by the
          // file.
          doc.XmlResolver = null;
          if (File.Exists(path))
          {
            doc.Load(path);
            // Only the first matching Data1 node is used. If none matches, the default of 4 is
            // used.
            XPathNodeIterator xpathNodeIterator = doc.CreateNavigator().Select("Settings//Gateway//Parameters//Data1");
            if (xpathNodeIterator.MoveNext())
              this.spinData1_1.Value = Convert.ToInt32(xpathNodeIterator.Current.Value);
            else
              this.spinData1_1.Value = 4M;
            // Data2 falls back to 8 the same way.
            xpathNodeIterator = doc.CreateNavigator().Select("Settings//Gateway//Parameters//Data2");
            if (xpathNodeIterator.MoveNext())
              this.spinData2_1.Value = Convert.ToInt32(xpathNodeIterator.Current.Value);
            else
              this.spinData2_1.Value = 8M;
          }
          else
          {
            this.spinData1_1.Value = 4M;
            this.spinData2_1.Value = 8M;
          }
        }
        catch
        {
          // Any error while reading the file or converting a node's text resets both values to 4
          // and 8. This includes a non-numeric Data2, which also overrides a Data1 that had
          // already loaded.
          this.spinData1_1.Value = 4M;
          this.spinData2_1.Value = 8M;
        }
        // Tag keeps the base values read from the file or set as defaults.
        this.spinData1_1.Tag = (object) this.spinData1_1.Value;
        this.spinData2_1.Tag = (object) this.spinData2_1.Value;
        // The second to fourth spinners of each group show the base plus 1, 2 and 3. Base 4 gives
        // 5, 6, 7, and base 8 gives 9, 10, 11.
        this.spinData1_2.Value = this.spinData1_1.Value + 1M;
        this.spinData1_3.Value = this.spinData1_1.Value + 2M;
        this.spinData1_4.Value = this.spinData1_1.Value + 3M;
        this.spinData2_2.Value = this.spinData2_1.Value + 1M;
        this.spinData2_3.Value = this.spinData2_1.Value + 2M;
        this.spinData2_4.Value = this.spinData2_1.Value + 3M;
        if (this.txtIPGateway.Text.ToUpper() == this.hostDNS || this.txtIPGateway.Text.ToUpper() == Environment.MachineName.ToUpper() || this.txtIPGateway.Text == "127.0.0.1" || this.txtIPGateway.Text.ToUpper() == "LOCALHOST" || this.localIPs.Contains(this.txtIPGateway.Text))
        {
          this.lblData1.Visible = true;
          this.lblData1_1.Visible = true;
          this.lblData1_2.Visible = true;
          this.lblData1_3.Visible = true;
          this.lblData1_4.Visible = true;
          this.lblData2.Visible = true;
          this.lblData2_1.Visible = true;
          this.lblData2_2.Visible = true;
          this.lblData2_3.Visible = true;
          this.lblData2_4.Visible = true;
          this.spinData1_1.Visible = true;
          this.spinData1_2.Visible = true;
          this.spinData1_3.Visible = true;
          this.spinData1_4.Visible = true;
          this.spinData2_1.Visible = true;
          this.spinData2_2.Visible = true;
          this.spinData2_3.Visible = true;
          this.spinData2_4.Visible = true;
        }
        else
        {
          this.lblData1.Visible = false;
          this.lblData1_1.Visible = false;
          this.lblData1_2.Visible = false;
          this.lblData1_3.Visible = false;
          this.lblData1_4.Visible = false;
          this.lblData2.Visible = false;
          this.lblData2_1.Visible = false;
          this.lblData2_2.Visible = false;
          this.lblData2_3.Visible = false;
          this.lblData2_4.Visible = false;
          this.spinData1_1.Visible = false;
          this.spinData1_2.Visible = false;
          this.spinData1_3.Visible = false;
          this.spinData1_4.Visible = false;
          this.spinData2_1.Visible = false;
          this.spinData2_2.Visible = false;
          this.spinData2_3.Visible = false;
          this.spinData2_4.Visible = false;
        }
        // Each key box is enabled only while its crypto checkbox is ticked. The box shows the
        // plant's or programmer's stored key after XOR decryption.
        this.ckUseCryptography.Checked = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].UseCrypto;
        this.txtCryptoKeyServerWCS.Enabled = this.ckUseCryptography.Checked;
        this.txtCryptoKeyServerWCS.Text = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.XOR, PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CryptoKey, "<CRYPTO_KEY>");
        this.ckUseCryptoKeyCardProgrammer.Checked = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].UseCrypto;
        this.txtCryptoKeyCardProgrammer.Enabled = this.ckUseCryptoKeyCardProgrammer.Checked;
        this.txtCryptoKeyCardProgrammer.Text = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.XOR, PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].CryptoKey, "<CRYPTO_KEY>");
        txtSMTPServer.Text = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_Server", "VALUE", "");
        txtSMTPServer.Tag = (object) txtSMTPServer.Text;
        txtSMTPPort.Text = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_ServerPort", "VALUE", "25");
        txtSMTPPort.Tag = (object) txtSMTPPort.Text;
        txtSMTPUser.Text = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SMTPUser", "VALUE", "");
        txtSMTPPassword.Text = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SMTPPassword", "VALUE", "");
        // An empty SMTP user means anonymous sending. The password text is cleared before its Tag
        // is taken, so both start empty.
        if (txtSMTPUser.Text.Length == 0)
        {
          txtSMTPPassword.Text = "";
          chkSMTPAnonymous.Checked = true;
        }
        else
          chkSMTPAnonymous.Checked = false;
        txtSMTPPassword.Tag = (object) txtSMTPPassword.Text;
        txtSMTPUser.Tag = (object) txtSMTPUser.Text;
        // The user and password boxes are editable only when anonymous sending is off.
        txtSMTPUser.Enabled = !chkSMTPAnonymous.Checked;
        txtSMTPPassword.Enabled = !chkSMTPAnonymous.Checked;
        txtSMTPMail.Text = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SenderMail", "VALUE", "");
        txtSMTPMail.Tag = (object) txtSMTPMail.Text;
        txtSMTPName.Text = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SenderName", "VALUE", "");
        txtSMTPName.Tag = (object) txtSMTPName.Text;
        chkSMTPSSL.Checked = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_EnableSSL", "VALUE", false, true);
        chkSMTPSSL.Tag = (object) chkSMTPSSL.Checked;
        // Client installations hide the backup tab and skip reading all of its settings.
        if (Globals.IsClient)
        {
          this.tabBackupScheduling.PageVisible = false;
        }
        else
        {
          this.tabBackupScheduling.PageVisible = true;
          // The default backup folder is a DataBaseBackup folder beside the parent of the startup
          // folder, created if missing. If it cannot be created, the error is logged and the
          // system drive is used instead. This path is only the fallback when no backup path has
          // been saved.
          string parent = Path.Combine(new DirectoryInfo(Application.StartupPath).Parent.FullName, "DataBaseBackup");
          if (!Directory.Exists(parent))
          {
            try
            {
              Directory.CreateDirectory(parent);
            }
            catch (Exception ex)
            {
              Globals.BigLogger.Log(99, GetType().Name, "GenericConfiguration_Load, Unabled to create folder '" + parent + "'", ex.Message);
              parent = Globals.SystemDrive;
            }
          }
          lblBackupPathname.Text = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "BackupManager_BackupPathname", "VALUE", parent);
          lblBackupPathname.Tag = (object) lblBackupPathname.Text;
          txtDeleteBackupDays.Text = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteBackup_DaysOlder", "VALUE", "5");
          // The schedule type and day of week are stored 1-based and shown 0-based. The default 1
          // selects index 0.
          rdBackupScheduling.SelectedIndex = BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "BackupManager_TypeBackupScheduling", "VALUE", 1) - 1;
          rdBackupScheduling.Tag = (object) rdBackupScheduling.SelectedIndex;
          cboDayOfWeek.SelectedIndex = BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "BackupManager_DayOfBackupScheduling", "VALUE", 1) - 1;
          cboDayOfWeek.Tag = (object) cboDayOfWeek.SelectedIndex;
          // Reads the same key as the day-of-week combo, shown here as raw text for the
          // day-of-month spinner.
          speDayOfMonth.Text = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "BackupManager_DayOfBackupScheduling", "VALUE", "1");
          speDayOfMonth.Tag = (object) speDayOfMonth.Text;
        }
        this.AnotherFunctionIsRun = true;
        this.chkUseThermostatBoxSemplified.Checked = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseWidgetSemplified", "VALUE", true, true);
        // The ON command is stored 1-based, so the default 1 gives index 0. The OFF command is
        // offset by 2, so the default 4 gives index 2.
        this.cmbThermostatSemplifiedModeON.SelectedIndex = BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOnCommand", "VALUE", 1) - 1;
        this.cmbThermostatSemplifiedModeOFF.SelectedIndex = BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOffCommand", "VALUE", 4) - 2;
        // Without the general-settings right, seven tabs are disabled but stay visible. The
        // customization right separately controls the General tab.
        if (!Globals.CurrentUserLogged.IsFunctionAllowed(Globals.GeneralSettings))
        {
          this.tabLog.PageEnabled = false;
          this.tabDateHour.PageEnabled = false;
          this.tabDBConnectionString.PageEnabled = false;
          this.tabBackupScheduling.PageEnabled = false;
          this.tabServerWCS.PageEnabled = false;
          this.tabCardProgrammerGateway.PageEnabled = false;
          this.tabCardInfo.PageEnabled = false;
        }
        if (!Globals.CurrentUserLogged.IsFunctionAllowed(Globals.GeneralSettingsCustomization))
          this.tabGeneral.PageEnabled = false;
        // Runs last, after every caption above has been set, and only if nothing earlier threw.
        MultiLang.ml.ml_scan_and_translate_objs(this, Globals.CurrentUserLogged.ID);
      }
      catch (Exception ex)
      {
        // Errors are logged with level 99 and the exception message. A message box appears only
        // when Globals.DEBUG is set.
        Globals.BigLogger.Log(99, this.GetType().Name, "GenericConfiguration_Load", ex.Message);
        if (Globals.DEBUG)
          MessageBox.Show(ex.Message);
      }
      finally
      {
        this.AnotherFunctionIsRun = false;
      }
    }
  }
}
