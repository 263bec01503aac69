/*
 * Declares part of a ribbon-styled WinForms configuration window. Its fields hold the tab pages,
 * spin and text editors, check boxes, combo boxes, picture editors, buttons, labels and file or
 * folder dialogs that the settings screens are built from. Besides the controls it keeps five
 * boolean flags, three of them public, plus one string and two lists that start out empty. The
 * constructor runs in a fixed order: InitializeComponent, then window icon loading through
 * ConfigurationUtilities, then subscription to the runtime language-change event and to the form's
 * own Disposed event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.OleDb;
using System.Net.Mail;
using System.Windows.Forms;

using Microsoft.Win32;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.Data;
using DevExpress.XtraTreeList;
using DevExpress.Utils;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

using BIG;
using System.Security.Cryptography;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraTab;
using DevExpress.XtraEditors.Repository;

namespace Melveto.WCS.Package
{
    public partial class GenericConfiguration : RibbonForm
    {
        /// <summary>
        /// Private flag that starts false. Nothing in the constructor reads or sets it, so its
        /// meaning comes entirely from the code that toggles it.
        /// </summary>
        private bool AnotherFunctionIsRun = false;

        /// <summary>
        /// Public and starting false, so any code holding a reference to this form can read whether
        /// it was set during the form's lifetime.
        /// </summary>
        public bool RestartWCS = false;
        /// <summary>
        /// Public flag that starts false, like RestartWCS. Any caller that inspects it sees false
        /// unless some handler on this form assigned true.
        /// </summary>
        public bool RefreshCardProgrammerGatewayClient = false;

        /// <summary>
        /// Private, unlike the neighbouring public flags, so only this class can observe it. It
        /// starts false on every new instance because the field initializer runs before the
        /// constructor body.
        /// </summary>
        private bool dbConnectionString_Changed = false;
        /// <summary>
        /// Public flag that starts false. It is read by outside code in the same way as the restart
        /// and refresh flags above.
        /// </summary>
        public bool NeedToReloadCustomInterface = false;

        /// <summary>
        /// In the usual WinForms designer pattern, this container holds non-visual components so
        /// they can be disposed together with the form.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// None of the control fields from here down has an initializer. Each one holds null until
        /// something assigns it, so code that touches them must run after that assignment.
        /// </summary>
        private RibbonControl ribbon;
        private RibbonStatusBar ribbonStatusBar;
        private PanelControl clientPanel;
        private XtraTabControl grptabsConfiguration;
        private XtraTabPage tabLog;
        private LabelControl label1;
        private LabelControl labelControl1;
        private LabelControl lblPathnameLogFiles;
        private LabelControl labelControl4;
        private LabelControl labelControl3;
        private LabelControl labelControl2;
        private SimpleButton btnChangePathnameLogFiles;
        private LabelControl labelControl8;
        private LabelControl labelControl7;
        private LabelControl labelControl6;
        private LabelControl labelControl5;
        private LabelControl labelControl9;
        private LabelControl labelControl10;
        /// <summary>
        /// One of three dialog fields, alongside BackGroundDialog and BackupPathnameDialog. Like
        /// the other control fields, each is null until assigned.
        /// </summary>
        private FolderBrowserDialog PathnameLogSelection;
        private XtraTabPage tabDateHour;
        private CheckEdit ckSendDateTime;
        private LabelControl labelControl13;
        private LabelControl labelControl12;
        private LabelControl labelControl11;
        private LabelControl labelControl14;
        private TextEdit txtTimeAddress;
        private TextEdit txtDateAddress;
        private SimpleButton btnUpdateHour;
        private SimpleButton btnUpdateDate;
        private XtraTabPage tabDBConnectionString;
        private SimpleButton btnSetWCSDBConnectionString;
        private XtraTabPage tabGeneral;
        private SimpleButton btnDeleteBackGroundCustomerDetail;
        private SimpleButton btnLoadChangeBackGroundCustomerDetail;
        private PictureEdit pctBackGroundCustomerDetail;
        private LabelControl labelControl15;
        /// <summary>
        /// OpenFileDialog, whereas the two folder dialogs are FolderBrowserDialog. This one picks a
        /// single file rather than a directory.
        /// </summary>
        private OpenFileDialog BackGroundDialog;
        private SpinEdit txtDeleteFileLogDays;
        private SpinEdit txtDeleteAccessHistoryLogDays;
        private SpinEdit txtDeleteEventsLogDays;
        private SpinEdit txtDeleteLoginDays;
        private SpinEdit txtDeleteDeviceCommandsLogDays;
        private SpinEdit txtTimingUpdateDateTimeHour;
        private SimpleButton btnChangeTimeAddress;
        private SimpleButton btnChangeDataAddress;
        private SimpleButton btnChangePlantCodeAddress;
        private SimpleButton btnUpdatePlantCode;
        private TextEdit txtPlantCodeAddress;
        private LabelControl labelControl16;
        private LabelControl labelControl17;
        private LabelControl lblWCSDBConnectionString;
        private XtraTabPage tabBackupScheduling;
        private CheckEdit ckBackupScheduling;
        private PanelControl pnSchedulingBackup;
        private LabelControl labelControl22;
        private SpinEdit speDayOfMonth;
        private ComboBoxEdit cboDayOfWeek;
        private LabelControl labelControl21;
        private RadioGroup rdBackupScheduling;
        private LabelControl labelControl23;
        private LabelControl labelControl26;
        private LabelControl labelControl27;
        private SpinEdit speDepartureMinutes;
        private SpinEdit speDepartureHour;
        private LabelControl labelControl28;
        private LabelControl labelControl24;
        private LabelControl labelControl25;
        private SpinEdit speArrivalMinutes;
        private SpinEdit speArrivalHour;
        private LabelControl labelControl20;
        private LabelControl labelControl18;
        private SpinEdit speMinutes;
        private SpinEdit speHour;
        private LabelControl labelControl29;
        private SimpleButton btnChangeBackupPathname;
        private LabelControl lblBackupPathname;
        /// <summary>
        /// Second folder browser, separate from PathnameLogSelection. This lets each dialog keep
        /// its own state between uses.
        /// </summary>
        private FolderBrowserDialog BackupPathnameDialog;
        private XtraTabPage tabServerWCS;
        private PanelControl panelControl1;
        private SimpleButton simpleButton1;
        private CheckEdit ckBusMonitor;
        private ComboBoxEdit cboCelsiusFahrenheit;
        private LabelControl labelControl31;
        private SimpleButton btnRestoreNativeDatabase;
        private SimpleButton btnUpdateDB;
        private LabelControl labelControl32;
        private LabelControl lblDBVersion;
        private XtraTabPage tabCardProgrammerGateway;
        private TextEdit txtPortGateway;
        private TextEdit txtIPGateway;
        private LabelControl labelControl33;
        private LabelControl labelControl34;
        private XtraTabPage tabCardInfo;
        private SimpleButton btnDeleteIconTopRight;
        private SimpleButton btnLoadChangeIconTopRight;
        private PictureEdit pctIconTopRight;
        private LabelControl labelControl40;
        private SimpleButton btnGenerateNewPlantID;
        private CheckEdit chkShowConnectionStatus;
        private CheckEdit chkHistoryRefresh;
        private SimpleButton btnExportAllTelegram;
        private LabelControl labelControl48;
        private SpinEdit speRefreshHistory;
        private CheckEdit chkAllowRewriteKey;
        private SimpleButton btnDeleteAccesses;
        private SimpleButton btnDeleteEvents;
        private SimpleButton btnDeleteCommands;
        private TextEdit txtMasterGatewayPort;
        private TextEdit txtMasterGatewayHost;
        private LabelControl labelControl44;
        private LabelControl labelControl45;
        private SpinEdit txtDeleteBackupDays;
        private LabelControl labelControl46;
        private LabelControl labelControl47;
        private CheckEdit chkShowDescriptionOnPlanner;
        private CheckEdit chkEnableLogAllTelegrams;
        private SimpleButton btnDeleteAllTelegrams;
        private SpinEdit txtDeleteLogAllTelegramsDays;
        private LabelControl lblLogAllTelegramsDays;
        private LabelControl lblLogAllTelegrams;
        private LabelControl labelControl49;
        private SpinEdit txtTimingUpdateDateTimeMinute;
        private XtraTabPage tabSMTP;
        private TextEdit txtSMTPPort;
        private TextEdit txtSMTPServer;
        private LabelControl lblSMTPPort;
        private LabelControl lblSMTPServer;
        private TextEdit txtSMTPUser;
        private LabelControl lblSMTPUser;
        private CheckEdit chkSMTPAnonymous;
        private TextEdit txtSMTPMail;
        private TextEdit txtSMTPName;
        private LabelControl lblSMTPMail;
        private LabelControl lblSMTPName;
        private CheckEdit chkSMTPSSL;
        private TextEdit txtSMTPPassword;
        private LabelControl lblSMTPPassword;
        private TextEdit txtSMTPTestMail;
        private LabelControl lblSMTPTestMail;
        private SimpleButton btnSMTPTest;
        private TextEdit txtCryptoKeyCardProgrammer;
        private LabelControl labelControl41;
        private CheckEdit ckUseCryptoKeyCardProgrammer;
        private SimpleButton btnUpdateKeyA;
        private TextEdit txtLowerKeyA;
        private LabelControl labelControl35;
        private TextEdit txtMidKeyA;
        private LabelControl labelControl36;
        private LabelControl labelControl37;
        private LabelControl labelControl38;
        private TextEdit txtUpperKeyA;
        private LabelControl labelControl39;
        private TextEdit txtCryptoKeyServerWCS;
        private LabelControl labelControl30;
        private CheckEdit ckUseCryptography;
        private LabelControl labelControl19;
        private TextEdit txtFalconGatewayPort;
        private LabelControl labelControl42;
        private LabelControl lblData2_4;
        private SpinEdit spinData2_4;
        private LabelControl lblData2_3;
        private SpinEdit spinData2_3;
        private LabelControl lblData2_2;
        private SpinEdit spinData2_2;
        private LabelControl lblData2_1;
        private SpinEdit spinData2_1;
        private LabelControl lblData1_4;
        private SpinEdit spinData1_4;
        private LabelControl lblData1_3;
        private SpinEdit spinData1_3;
        private LabelControl lblData1_2;
        private SpinEdit spinData1_2;
        private LabelControl lblData1_1;
        private SpinEdit spinData1_1;
        private LabelControl lblData2;
        private LabelControl lblData1;
        private CheckEdit chkSetVerticalScrollOnPlanner;
        private ComboBoxEdit cboAutoCheckOut;
        private LabelControl labelControl43;
        private ComboBoxEdit cboCountry;
        private LabelControl labelControl50;
        private ComboBoxEdit cboAutoCheckIn;
        private LabelControl labelControl51;
        private XtraTabPage tabTermostati;
        private CheckEdit chkUseThermostatBoxSemplified;
        private GroupBox grpThermostat;
        private ComboBoxEdit cmbThermostatSemplifiedModeOFF;
        private LabelControl lblThermostatSemplifiedModeOFF;
        private ComboBoxEdit cmbThermostatSemplifiedModeON;
        private LabelControl lblThermostatSemplifiedModeON;

        /// <summary>
        /// Starts as an empty string rather than null. String operations on it therefore work
        /// before anything assigns a host name.
        /// </summary>
        private string hostDNS = "";
        /// <summary>
        /// Created empty by its field initializer, which runs before the constructor body. Code can
        /// call Add on it at any point in the form's life without a null check.
        /// </summary>
        private List<string> localIPs = new List<string>();
        /// <summary>
        /// Also allocated up front and empty, in the same way as localIPs. Filling it twice without
        /// clearing would leave duplicate entries, since List keeps duplicates.
        /// </summary>
        private List<string> country = new List<string>();

        /// <summary>
        /// The three steps below depend on order. Icons and event wiring come after
        /// InitializeComponent, so the form passed to them has already had its component setup run.
        /// </summary>
        public GenericConfiguration()
        {
           

            // Must come first among the statements. The control fields above are null until this
            // call runs.
            InitializeComponent();

            // Passes the form itself, null as the second argument, and three Globals values. Those
            // values are read once, at construction time, so later changes to them do not re-run
            // this call.
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);


            // MLRuntime.LanguageChanged is reached through the type name rather than an instance.
            // Its delegate list therefore keeps a reference to this form for as long as
            // ml_UpdateControls stays attached.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
            // Hooks the form's own Disposed event. This gives GenericConfiguration_Disposed a
            // chance to run when the form is disposed, after the language-change subscription made
            // just above.
            this.Disposed += new EventHandler(GenericConfiguration_Disposed);
        }

    }

}
