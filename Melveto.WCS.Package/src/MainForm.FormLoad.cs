/*
 * Runs the main window's startup. It sets up logging from registry values, shows a splash screen
 * on its own thread and prepares the planner. It then requires three checks in a row (hardware
 * key, setup, client/server compatibility) to pass before showing a login dialog. After a
 * successful login it reads settings from the database, sets the gateway status indicators, builds
 * the DataSet tables behind the grids, connects the card-programmer gateway client and starts four
 * timers. A failed check, a refused login or an exception closes and disposes the form. A
 * status-bar timer shows queued captions one per tick under a shared lock.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Resources;
using System.Reflection;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraNavBar;
using DevExpress.XtraScheduler;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Melveto.Classes.SentinelHardwarekey;
using WCS.Globals;
using WCS;
using BIG.Static.Enum;
using BIG.Static;


namespace Melveto.WCS.Package
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Load handler that drives the whole startup sequence. It uses two separate try blocks.
        /// The first only builds the logger, and if that fails it shows a message box and lets
        /// startup continue. The second covers everything else, and any exception that reaches its
        /// catch closes the form. The order of calls matters: the setup checks, the login, the
        /// database reads and the UI wiring each depend on state that the steps before them leave
        /// in Globals.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Logger setup is kept apart so that a registry or file problem here shows the error
            // text but does not stop the rest of the load. In that case Globals.BigLogger may
            // still be null, which is why the exception handlers below use the null-conditional
            // call.
            try
            {
                // Both handlers are registered at the very start, so exceptions raised during the
                // rest of loading and afterwards are passed to the logger. ThreadException covers
                // exceptions on the UI thread. UnhandledException covers exceptions on any other
                // thread.
                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                // The client panel and the archive-delete button stay hidden until loading is
                // done. ShowClientPanel at the end of a successful load brings the panel back.
                clientPanel.Visible = false;
                btnDeleteSelectedArchivedRows.Visible = false;
   
                // When a registry value is missing, these defaults apply: the log path is the
                // application startup folder, the log level is 5 and circular logging is off.
                string sLogPath = BIG.Static.Registry.GetKeyFromReg("Software\\Melveto\\WCS", "LogFullPath", Application.StartupPath.ToString());
                int iLogLevel = BIG.Static.Registry.GetKeyFromRegAsInt("Software\\Melveto\\WCS", "LogLevel", 5, true);
                bool bCircularLog = BIG.Static.Registry.GetKeyFromRegAsBool("Software\\Melveto\\WCS", "CircularLog", false, false);
                // The choice of constructor depends on the log mode. Circular mode takes only
                // path, name and level. Otherwise the file-expiry setting is read as well, with a
                // default of 15 days, so a missing key gives a logger built with 15.
                if (bCircularLog)
                    Globals.BigLogger = new BIG.Shared.Classes.Logger(sLogPath, "WCS", iLogLevel);
                else
                {
                    int iLogExpirationDays = BIG.Static.Registry.GetKeyFromRegAsInt("Software\\Melveto\\WCS", "LogFileExpirationDays", 15, true);
                    Globals.BigLogger = new BIG.Shared.Classes.Logger(sLogPath, "WCS", iLogLevel, iLogExpirationDays, false);
                }

                // Writes the header first so that every later entry of this session sits under it
                // in the log.
                Globals.BigLogger.WriteLogHeader("WCS started!");

                // Logs at level 99 the version of the executing assembly, so the running build can
                // be read from any log file.
                Globals.BigLogger.Log(99, "WCS Client version: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            try
            {
                // The splash screen runs on its own thread so it stays responsive while this UI
                // thread does the blocking setup work below. The culture and UI culture are copied
                // from the UI thread before Start, so any localized text on the splash uses the
                // same language and formats as the main form.
                SplashScreenThread = new Thread(new ThreadStart(this.OpenSplashScreen));
                SplashScreenThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                SplashScreenThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;

                SplashScreenThread.Start();

                // The planner layout and buttons are set up before the labels are replaced and the
                // resource filter is attached.
                PlannerSettingsAlignment();
                PlannerButtonsSettings();

                // Disabilita creazione automatica labels agenda planner
                PlannerStorage.Appointments.Labels.Clear();

                // Load custom labels instead of the default ones
                PlannerStorage.Appointments.Labels.Add(PlannerStorage.Appointments.Labels.CreateNewLabel(0, "Bloccato", "&Bloccato", global::WCS.Globals.WCSStyle.AppointmentLabelBlocked));
                // The six labels get ids 0 to 5, each with a colour taken from WCSStyle. Because
                // the default labels were cleared just before, the label collection contains
                // exactly these six entries.
                PlannerStorage.Appointments.Labels.Add(PlannerStorage.Appointments.Labels.CreateNewLabel(1, "Bloccata", "&Bloccata", global::WCS.Globals.WCSStyle.AppointmentLabelBlocked2));
                PlannerStorage.Appointments.Labels.Add(PlannerStorage.Appointments.Labels.CreateNewLabel(2, "Prenotato", "&Prenotato", global::WCS.Globals.WCSStyle.AppointmentLabelReserved));
                PlannerStorage.Appointments.Labels.Add(PlannerStorage.Appointments.Labels.CreateNewLabel(3, "CheckIn", "&CheckIn", global::WCS.Globals.WCSStyle.AppointmentLabelCheckIn));
                PlannerStorage.Appointments.Labels.Add(PlannerStorage.Appointments.Labels.CreateNewLabel(4, "Nuova", "&Nuova", global::WCS.Globals.WCSStyle.AppointmentLabelNew));
                PlannerStorage.Appointments.Labels.Add(PlannerStorage.Appointments.Labels.CreateNewLabel(5, "InModifica", "&InModifica", global::WCS.Globals.WCSStyle.AppointmentLabelEditing));

                // Evento per eseguire il filtro delle risorse dell'agenda planner
                PlannerStorage.FilterResource += new PersistentObjectCancelEventHandler(PlannerStorage_FilterResource);
        
                // Event sink for the server object is set up before the hardware-key and setup
                // checks run.
                InitBIGServer3EventSink();

                // Appends a backslash to the SystemDrive environment value, so "C:" becomes "C:\"
                // and can be combined directly with folder names.
                Globals.SystemDrive = System.Environment.GetEnvironmentVariable("SystemDrive") + @"\";

                // Left menu and planner group stay disabled for the rest of startup, so the user
                // cannot act on them while data is still missing.
                navLeftMenu.Enabled = false;
                grpPlanner.Enabled = false;

                pctTopRightIcon.Visible = false;

                // Globals.DEBUG depends only on the boolean result of the command-line lookup for
                // "DEBUG". The value written to DBG does not affect it.
                string DBG;
                DBG = string.Empty;
                if (BIG.Static.BIG.GetCommandLineArg("DEBUG", out DBG, string.Empty))
                    Globals.DEBUG = true;
                else
                    Globals.DEBUG = false;


                // Hardware-key helper receives the shared logger by reference and is created
                // before HardwareKeysCicle, which runs first in the chain of checks.
                Globals.HardwareKeyUtils = new HardwareKeyUtilities(ref Globals.BigLogger);
                // Three checks are nested so that each runs only if the one before it passed:
                // hardware keys, then InitSetup, then CheckClientServerCompatibility. Each failure
                // has its own else branch further down, and every one of those closes and disposes
                // the form.
                bool ok = HardwareKeysCicle(true);
                if (ok)
                    if (InitSetup())
                       if (CheckClientServerCompatibility())
                        {
                            // Settings on the server object are applied only after the
                            // compatibility check has passed.
                            Globals.BIGSrv3.UpdateNotTreeAddresses = true;

                            // Marks the database connection as active in the UI before anything
                            // reads from the database.
                            SetDatabaseConnectionStatus(true);

                            Globals.BIGSrv3.DecimalDigits = 1;
                            // Loads the alarm icon from the Icons folder under the startup path.
                            // If the file is missing, Image.FromFile throws, and the outer catch
                            // logs the error and closes the form.
                            _alarmNotificationImage = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Alarm_reminder.png"));

                            // Hotel version is read from the database only in client mode and only
                            // when the licence type is Unknown. The value comes from the SETTINGS
                            // row whose NAME is HotelVersion, it defaults to 1 and it is cast to
                            // the enum. In every other case the existing value is kept.
                            if (Globals.IsClient && Globals.KeyLicence_Type == Licence_TypeVersion.Unknown)
                                Globals.KeyLicence_Hotel = (Licence_HotelVersion)BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "HotelVersion", "VALUE", 1, true);

                            // Window and ribbon icons depend on licence type, hotel version and
                            // client mode. For that reason this call must come after the
                            // hotel-version lookup above.
                            ConfigurationUtilities.LoadWindowIcons(this, ribbon, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

                            // Splash screen is removed before the modal login dialog appears.
                            // DoEvents then processes pending window messages so the main form
                            // repaints before the dialog blocks the thread.
                            AbortSplashScreen();

                            Application.DoEvents();

                            try
                            {

                                // Login dialog is set TopMost and shown modally. Its result is
                                // read from its properties once ShowDialog returns.
                                Login frm = new Login();
                                frm.TopMost = true;
                                frm.ShowDialog();

                                // All three conditions must hold for the session to continue.
                                // Because && stops at the first false value, ClientAccepted() is
                                // called only when the dialog was confirmed and its data was
                                // correct.
                                if (frm.Confirmation && frm.DataCorrect && ClientAccepted())
                                {
                                    // User object is kept before the dialog is disposed, because
                                    // the language, username and permission steps below all read
                                    // it from Globals.CurrentUserLogged.
                                    Globals.CurrentUserLogged = frm.UserLogin;

                                    frm.Close();
                                    frm.Dispose();
                                    frm = null;

                                    // Title is set only when more than one plant exists, and it
                                    // ends with the name of the plant at CurrentPlantIndex. With
                                    // two plants and index 1, it ends with the second plant's
                                    // name. With a single plant the title is not changed. In debug
                                    // mode the title also shows the database version.
                                    if (PlantsFunctions.Plants.Count > 1)
                                    {
                                        if (Globals.DEBUG)
                                            this.Text = "WCS - v." + Application.ProductVersion + " - Versione database " + Globals.BIGSrv3.DBVersion().ToString() + " - " + PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Name;
                                        else
                                            this.Text = "TalteTia Suite v." + Application.ProductVersion + " - " + PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Name;
                                    }

                                    // Environment data is loaded, and then two access-control
                                    // interface flags are read from the SETTINGS table. Each flag
                                    // is taken from the VALUE of the row with the matching NAME
                                    // and defaults to false when that row is missing.
                                    LoadCISAEnvironments();
                                    Globals.AssaAbloy_AccessControlInterfaceActive = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AssaAbloyActive", "VALUE", false, true);
                                    // Same lookup as the flag above, using a different settings
                                    // name.
                                    Globals.Salto_AccessControlInterfaceActive =
                                        BIG.Static.DB.GetDatabaseParameterAsBool
                                        (
                                             Globals.BigQuery.ConnectionString
                                            ,"SETTINGS"
                                            ,new string[0]
                                            ,new string[0]
                                            ,"NAME"
                                            ,"SaltoActive"
                                            ,"VALUE"
                                            ,false
                                            ,true
                                        );
                                    // Wait form is updated to show that the master gateway
                                    // connection is starting.
                                    Globals.frmMessageWaiting.ChangeFormMessage(MultiLang.ml.ml_string(1155, "Connecting to Master Gateway..."));
                                    // Every connection indicator starts in a disconnected,
                                    // not-running or Unknown state before any connection is
                                    // attempted. As a result, the status bar shows no link that
                                    // has not been confirmed yet.
                                    SetMasterGatewayStatus(false);
                                    // Card-programmer indicator is set from the disconnected
                                    // card-reader icon in the Icons folder, together with a
                                    // numeric argument.
                                    SetWCPCardProgrammerGatewayStatus(Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\SB_Cardreader_disconnected.png")), 23);
                                    SetCISADeamonStatus(CISADeamonStatus.DeamonNotRunnig);
                                    SetAssaAbloyGatewayStatus(GatewayStatus.Unknown);
                                    SetSaltoGatewayStatus(GatewayStatus.Unknown);
                                    SetWCSServiceStatus(false);
                                    // Same pattern as the card-programmer indicator: a
                                    // disconnected icon from the Icons folder plus a numeric
                                    // argument.
                                    SetFalconGatewayStatus(Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\SB_KNX_disconnected.png")), 28);

                                    // Settings-button images are refreshed here, after the
                                    // access-control flags have been read from the database above.
                                    SetButtonCISASettingsImage();
                                    SetButtonAssaAbloySettingsImage();

                                    SetButtonSaltoSettingsImage();

                                    // Wait form is updated only when it exists. Its header is the
                                    // planner-loading message, and it shows that addresses are
                                    // being loaded.
                                    if (Globals.frmMessageWaiting != null)
                                        Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingPlanner, "Caricamento indirizzi");

                                    // Each address step is wrapped in level-1 log lines. If one of
                                    // them fails or hangs, the last log line shows which step was
                                    // running.
                                    Globals.BigLogger.Log(1, "MainForm_Load UpdatePropertyIdentificationInEnvironmentAddresses");
                                    // Property identification in the environment addresses is
                                    // updated before WCS addresses are added from that property.
                                    // The second call uses the logged-in user's default language.
                                    Globals.BigQuery.UpdatePropertyIdentificationInEnvironmentAddresses(Globals.IDMelvetoHolderDevice, Globals.IDMelvetoHolderStandAloneDevice, false);
                                    Globals.BigLogger.Log(1, "MainForm_Load AddWCSAddressesByEnvironmentAddressesProperty");
                                    Globals.BigQuery.AddWCSAddressesByEnvironmentAddressesProperty(Globals.CurrentUserLogged.DefaultLanguage);
                                    Globals.BigLogger.Log(1, "MainForm_Load ended loading address");

                                    // Master gateway connection starts only after the address
                                    // tables have been updated.
                                    Globals.BIGSrv3.ConnectToMasterGateway();
                                    
                                    // Connection-parameter button is disabled once the gateway
                                    // connection has started.
                                    btnConnectionParameter.Enabled = false;

                                    // Permissions are loaded from the database before
                                    // UserPermissionSettings applies them to the UI. Reversing
                                    // these two calls would apply permissions that have not been
                                    // loaded.
                                    Globals.CurrentUserLogged.LoadPermissionFromDB();

                                    // User name and language are shown in the UI, and the
                                    // languages button becomes visible once a user is logged in.
                                    txtCurrentUser.Caption = Globals.CurrentUserLogged.Username;
                                    RefreshUserLanguage();

                                    btnLanguages.Visibility = BarItemVisibility.Always;

                                    // Applies the loaded permissions to the UI.
                                    UserPermissionSettings();

                                    // Ribbon, menu and planner are all disabled while SetupClient
                                    // and the rest of the loading run, so the user cannot start
                                    // actions while the grids are being built.
                                    Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderOpenProgram, ConstantsTranslatable.MessagePleaseWait);
                                    ribbon.Enabled = false;
                                    navLeftMenu.Enabled = false;
                                    grpPlanner.Enabled = false;

                                    // Client setup runs after permissions have been applied and
                                    // while the wait form is shown.
                                    SetupClient();

                                    // Storia telegrammi 

                                    _frmTelegramsHistory = new TelegramsHistory();

                                    // Booking-delete button stays hidden for the rest of loading.
                                    btnDeleteBooking.Visible = false;

                                    // Each Tables.Add(name) creates an empty table under a name
                                    // taken from Globals. Tables.Add throws if a table with that
                                    // name already exists, so this block can run only once for a
                                    // given _mDataSet. Columns added with only a name hold
                                    // strings. Only the columns given an explicit int or bool type
                                    // store typed values.
                                    _mDataSet.Tables.Add(Globals.NameDataSetCustomerActiveList);
                                    _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Columns.Add("Guid");
                                    _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Columns.Add("Room");
                                    _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Columns.Add("SigSigra");
                                    _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Columns.Add("Name");
                                    _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Columns.Add("Surname");
                                    _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Columns.Add("ArrivalDate");
                                    _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Columns.Add("DepartureDate");
                                    _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Columns.Add("StatePerson");
                                    // NCards and CustomerPresence are stored as int rather than
                                    // string.
                                    _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Columns.Add("NCards", typeof(int));
                                    _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Columns.Add("CustomerPresence", typeof(int));

                                    // DoEvents between table builds lets the wait form and the
                                    // main window repaint during this long synchronous section.
                                    Application.DoEvents();

                                    // Planner table columns are created here. ImgState is the only
                                    // column of this table with an int type.
                                    _mDataSet.Tables.Add(Globals.NameDataSetPlanner);
                                    _mDataSet.Tables[Globals.NameDataSetPlanner].Columns.Add("Guid");
                                    _mDataSet.Tables[Globals.NameDataSetPlanner].Columns.Add("ImgState", typeof(int));

                                    _mDataSet.Tables[Globals.NameDataSetPlanner].Columns.Add("C1");
                                    _mDataSet.Tables[Globals.NameDataSetPlanner].Columns.Add("C2");
                                    _mDataSet.Tables[Globals.NameDataSetPlanner].Columns.Add("C3");
                                    _mDataSet.Tables[Globals.NameDataSetPlanner].Columns.Add("C4");
                                    _mDataSet.Tables[Globals.NameDataSetPlanner].Columns.Add("Beds");
                                    Application.DoEvents();
                                    // Active-alarm table. Icon and BIGTypeAlarmDB are int columns,
                                    // and the rest hold strings.
                                    _mDataSet.Tables.Add(Globals.NameDataSetActiveAlarmMessageList);
                                    _mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].Columns.Add("Guid");
                                    _mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].Columns.Add("Icon", typeof(int));
                                    _mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].Columns.Add("Timestamp");
                                    _mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].Columns.Add("Location");
                                    _mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].Columns.Add("Event");
                                    _mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].Columns.Add("Priority");
                                    _mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].Columns.Add("BIGTypeAlarmDB", typeof(int));
                                    Application.DoEvents();
                                    // Inactive-alarm table. Besides the active-alarm fields, it
                                    // records when an alarm was resolved, the user name and the PC
                                    // name, and it has a bool ToDelete column.
                                    _mDataSet.Tables.Add(Globals.NameDataSetNotActiveAlarmMessageList);
                                    _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Columns.Add("Guid");
                                    _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Columns.Add("Icon", typeof(int));
                                    _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Columns.Add("Timestamp");
                                    _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Columns.Add("Location");
                                    _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Columns.Add("Event");
                                    _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Columns.Add("TimestampSolution");
                                    _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Columns.Add("Username");
                                    _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Columns.Add("Pcname");
                                    _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Columns.Add("Priority");
                                    _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Columns.Add("ToDelete", typeof(bool));
                                    Application.DoEvents();
                                    // Booked-room table. The automatic check-in and check-out
                                    // columns are bool, and dates and times are kept as separate
                                    // string columns.
                                    _mDataSet.Tables.Add(Globals.NameDataSetRoomBookedList);
                                    _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Columns.Add("Guid");
                                    _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Columns.Add("Room");
                                    _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Columns.Add("ArrivalDate");
                                    _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Columns.Add("ArrivalTime");
                                    _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Columns.Add("DepartureDate");
                                    _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Columns.Add("DepartureTime");
                                    _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Columns.Add("AutomaticCheckOut", typeof(bool));
                                    _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Columns.Add("AutomaticCheckIn", typeof(bool));
                                    _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Columns.Add("StateBooking");
                                    Application.DoEvents();
                                    // Assigned-room table has seven generic string columns, Col1
                                    // to Col7.
                                    _mDataSet.Tables.Add(Globals.NameDataSetRoomAssignedList);
                                    _mDataSet.Tables[Globals.NameDataSetRoomAssignedList].Columns.Add("Col1");
                                    _mDataSet.Tables[Globals.NameDataSetRoomAssignedList].Columns.Add("Col2");
                                    _mDataSet.Tables[Globals.NameDataSetRoomAssignedList].Columns.Add("Col3");
                                    _mDataSet.Tables[Globals.NameDataSetRoomAssignedList].Columns.Add("Col4");
                                    _mDataSet.Tables[Globals.NameDataSetRoomAssignedList].Columns.Add("Col5");
                                    _mDataSet.Tables[Globals.NameDataSetRoomAssignedList].Columns.Add("Col6");
                                    _mDataSet.Tables[Globals.NameDataSetRoomAssignedList].Columns.Add("Col7");
                                    Application.DoEvents();
                                    // Staff work table. Cleaning and Frigobar are int columns.
                                    _mDataSet.Tables.Add(Globals.NameDataSetStaffWorkList);
                                    _mDataSet.Tables[Globals.NameDataSetStaffWorkList].Columns.Add("Guid");
                                    _mDataSet.Tables[Globals.NameDataSetStaffWorkList].Columns.Add("Room");
                                    _mDataSet.Tables[Globals.NameDataSetStaffWorkList].Columns.Add("Cleaning", typeof(int));
                                    _mDataSet.Tables[Globals.NameDataSetStaffWorkList].Columns.Add("Frigobar", typeof(int));
                                    _mDataSet.Tables[Globals.NameDataSetStaffWorkList].Columns.Add("NotesForStaff");
                                    Application.DoEvents();
                                    // Check-in/out popup table. Check is an int column and both
                                    // scenario columns are bool.
                                    _mDataSet.Tables.Add(Globals.NameDataSetCheckInOutPopup);
                                    _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].Columns.Add("Guid");
                                    _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].Columns.Add("Check", typeof(int));
                                    _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].Columns.Add("NRoom");
                                    _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].Columns.Add("StateBooking");
                                    _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].Columns.Add("ScenarioCheckout", typeof(bool));
                                    _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].Columns.Add("ScenarioCheckoutDB", typeof(bool));
                                    // Level-99 marker in the log showing that startup got past the
                                    // DataSet construction.
                                    Globals.BigLogger.Log(99, "MainForm_Load 4");
                                    Application.DoEvents();
                                    // Photo box stretches its image to fill the control.
                                    pctPhoto.Properties.SizeMode = PictureSizeMode.Stretch;

                                    btnDettaglioCliente.Visible = false;

                                    // Flag is set to true before the layout and grid-settings
                                    // loaders below run.
                                    _loadSettingsPlannerAndGrid = true;
                                    // Main panel layout is configured, then saved settings are
                                    // loaded for the booked-room, customer-card, room-card and
                                    // common-access grids.
                                    ConfigureMainPanelLayout(sender, e);
                                    LoadSettingsgrdRoomBooked();
                                    LoadSettingsgrdCustomerCard();
                                    LoadSettingsgrdRoomCard();

                                    LoadSettingsgrdCommonAccesses();
                                    btnBloc.Visible = false;
                                    lblCISALockAccesses.Visible = false;

                                    // Card-programmer gateway client is created. All six of its
                                    // event handlers are attached before Connect, so the
                                    // connection-status, confirmation, data, error, info and
                                    // unformatted-message events raised during or right after
                                    // connecting all reach their handlers.
                                    Globals.CardProgrammerGateway = new BIG.Gateways.Classes.BIGGatewayClient("CardProgrammerGateway");
                                    Globals.CardProgrammerGateway.OnGatewayClientConnectionStatusChange += new BIG.Gateways.Classes.GatewayClientConnectionStatusChangeDelegate(CPGateway_OnGatewayClientConnectionStatusChange);
                                    Globals.CardProgrammerGateway.OnGatewayClientConfirmationMessage += new BIG.Gateways.Classes.GatewayClientConfirmationMessageDelegate(CPGateway_GatewayClientConfirmationMessage);
                                    Globals.CardProgrammerGateway.OnGatewayClientDataMessage += new BIG.Gateways.Classes.GatewayClientDataMessageDelegate(CPGateway_GatewayClientDataMessage);
                                    Globals.CardProgrammerGateway.OnGatewayClientError += new BIG.Gateways.Classes.GatewayClientErrorDelegate(CPGateway_GatewayClientError);
                                    Globals.CardProgrammerGateway.OnGatewayClientInfoMessage += new BIG.Gateways.Classes.GatewayClientInfoMessageDelegate(CPGateway_OnGatewayClientInfoMessage);
                                    Globals.CardProgrammerGateway.OnGatewayClientUnformattedMessage += new BIG.Gateways.Classes.GatewayClientUnformattedMessageDelegate(CPGateway_OnGatewayClientUnformattedMessage);
                                    // Host, port, encryption flag and key all come from the first
                                    // card programmer of the current plant. If that plant has no
                                    // card programmers, indexing [0] throws, and the outer catch
                                    // logs the error and closes the form.
                                    Globals.CardProgrammerGateway.Host = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Host;
                                    Globals.CardProgrammerGateway.Port = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Port;
                                    Globals.CardProgrammerGateway.UseCryptography = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].UseCrypto;
                                    // Stored key is decrypted with the AES setting before it is
                                    // handed to the gateway client.
                                    Globals.CardProgrammerGateway.CryptoKey = Cryptography.DecryptMessage(CryptographyAlgorithm.eAES, PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].CryptoKey, "<CARD_PROGRAMMER_CRYPTO_KEY>");
                                    // Transaction timeout is set to 30000 before connecting.
                                    Globals.CardProgrammerGateway.TransactTimeout = 30000;
                                    Globals.CardProgrammerGateway.Connect();

                                    lblCustomerCode.Visible = false;

                                    Globals.LoadCaselline = false;

                                    // Four timers are started here. Alarm check every 10000 ms,
                                    // database-change check every 10000 ms, and hardware-key check
                                    // every 60000 ms. The status bar starts at 1000 ms and then
                                    // switches to 100 ms. The hardware-key timer is a
                                    // System.Timers.Timer, so its Elapsed event runs on a
                                    // thread-pool thread. The other three are Forms timers and
                                    // tick on the UI thread.
                                    _timerControlAlarmActive = new System.Windows.Forms.Timer();
                                    _timerControlAlarmActive.Interval = 10000;
                                    _timerControlAlarmActive.Tick += new EventHandler(TimerControlAllarmActive_Tick);
                                    _timerControlHardwareKeys = new System.Timers.Timer();
                                    _timerControlHardwareKeys.Interval = 60000;
                                    _timerControlHardwareKeys.Elapsed += new System.Timers.ElapsedEventHandler(TimerControlHardwareKeys_Tick);
                                    _timerDataChangeDB = new System.Windows.Forms.Timer();
                                    _timerDataChangeDB.Interval = 10000;
                                    _timerDataChangeDB.Tick += new EventHandler(TimerDataChangeDB_Tick);
                                    _timerDataChangeDB.Start();
                                    _timerControlAlarmActive.Start();
                                    _timerControlHardwareKeys.Start();
                                    // First status-bar tick comes after 1000 ms. The tick handler
                                    // then sets the interval to 100 ms, so later ticks come about
                                    // ten times per second.
                                    _timerStatusBarUpdate = new System.Windows.Forms.Timer();
                                    _timerStatusBarUpdate.Interval = 1000;
                                    _timerStatusBarUpdate.Tick += new EventHandler(TimerStatusBarUpdate_Tick);
                                    _timerStatusBarUpdate.Start();

                                    Application.DoEvents();

                                    // Left clear panel is shown and the all-plus and all-minus
                                    // room buttons are hidden before the card details are
                                    // displayed.
                                    pnClearLeft.Visible = true;
                                    btnAllPlusRoom.Visible = false;
                                    btnAllMinusRoom.Visible = false;
                                    // Card details are shown with the first argument true and the
                                    // second null.
                                    ShowCardDetails(true, null);

                                    // Pulsanti del cliente

                                    btnTelephone_ItemClick(sender, null);
                                    // Each customer-contact button handler is called directly with
                                    // the form's sender and null event args, to set up the
                                    // buttons' starting state. Any of these handlers must
                                    // therefore work without reading the event args.
                                    btnMobilePhone_ItemClick(sender, null);
                                    btnFax_ItemClick(sender, null);
                                    btnEmail_ItemClick(sender, null);
                                    btnVat_ItemClick(sender, null);
                                    btnIdentityCard_ItemClick(sender, null);

                                    // Nuovo scorrimento
                                    navBarGestioneZone.SkinExplorerBarViewScrollStyle = SkinExplorerBarViewScrollStyle.ScrollButtons;
                                    // Zone navigation bar scrolls with buttons and smooth
                                    // scrolling.
                                    navBarGestioneZone.ScrollMode = NavBarScrollMode.Smooth;

                                    // Two tabs
                                    if (Globals.KeyLicence_Type == Licence_TypeVersion.Office)
                                        OfficeVersionSettings();
                                    else
                                    {
                                        // CancelCheckTab is true only while the rooms tab is
                                        // checked in code. Code that reads the flag can therefore
                                        // tell this assignment apart from a user click.
                                        CancelCheckTab = true;
                                        btnTabCamere.Checked = true;
                                        CancelCheckTab = false;

                                        // Planner space is shifted by
                                        // Globals.PlannerHeightDifference. With a difference of
                                        // 120, the resize panel becomes 120 high, and both the
                                        // planner grid and the resource scroll area lose 120
                                        // pixels of height. A grid 600 high becomes 480. The
                                        // Office licence instead takes the OfficeVersionSettings
                                        // path and skips this resizing.
                                        pnLocationResize2.Size = new Size(pnLocationResize2.Width, Globals.PlannerHeightDifference);
                                        pnLocationResize2.Refresh();

                                        grdPlannerGrid.Size = new Size(grdPlannerGrid.Width, grdPlannerGrid.Height - Globals.PlannerHeightDifference);

                                        PlannerResourcesScrool.Size = new Size(PlannerResourcesScrool.Width, PlannerResourcesScrool.Height - Globals.PlannerHeightDifference);

                                        grdPlannerGrid.Refresh();
                                    }


                                    // Zone tab is resized after the licence-specific layout above
                                    // has changed the sizes.
                                    ResizeTabGestioneZone();

                                    // Refresh planner settings
                                    ReloadWorkingHours();

                                    // Loads the saved environments treelist settings.
                                    ConfigurationUtilities.LoadSettingsTreeAreas(trlEnvironmentDailyPlanner);
                                    // Focus handler is attached after the saved tree settings have
                                    // been restored, so the handler sees only focus changes made
                                    // after that point.
                                    trlEnvironmentDailyPlanner.FocusedNodeChanged += new FocusedNodeChangedEventHandler(TrlEnvironmentDailyPlanner_FocusedNodeChanged);

                                    // Eventi del PlannerControl
                                    DailyPlannerControl.DoubleClick += new EventHandler(PlannerControl_DoubleClick);
                                    // DailyPlannerControl handlers are wired for clicks, drag,
                                    // drop, resize, custom drawing, edit-form display, popup menus
                                    // and selection changes. The Allow... handlers decide whether
                                    // each drag or resize may happen.
                                    DailyPlannerControl.MouseClick += new MouseEventHandler(PlannerControl_MouseClick);
                                    DailyPlannerControl.AllowAppointmentDrag += new AppointmentOperationEventHandler(PlannerControl_AllowAppointmentDrag);
                                    DailyPlannerControl.AllowAppointmentDragBetweenResources += new AppointmentOperationEventHandler(PlannerControl_AllowAppointmentDragBetweenResources);
                                    DailyPlannerControl.AllowAppointmentResize += new AppointmentOperationEventHandler(PlannerControl_AllowAppointmentResize);
                                    DailyPlannerControl.AppointmentDrag += new AppointmentDragEventHandler(PlannerControl_AppointmentDrag);
                                    DailyPlannerControl.AppointmentDrop += new AppointmentDragEventHandler(PlannerControl_AppointmentDrop);
                                    // Same drag handler as the one attached two lines above. A
                                    // multicast event invokes each subscription, so
                                    // PlannerControl_AppointmentDrag is called twice for every
                                    // drag event.
                                    DailyPlannerControl.AppointmentDrag += new AppointmentDragEventHandler(PlannerControl_AppointmentDrag);
                                    DailyPlannerControl.AppointmentResized += new AppointmentResizeEventHandler(PlannerControl_AppointmentResized);
                                    DailyPlannerControl.AppointmentViewInfoCustomizing += new AppointmentViewInfoCustomizingEventHandler(PlannerControl_AppointmentViewInfoCustomizing);
                                    DailyPlannerControl.CustomDrawResourceHeader += new CustomDrawObjectEventHandler(PlannerControl_CustomDrawResourceHeader);
                                    DailyPlannerControl.CustomDrawTimeCell += new CustomDrawObjectEventHandler(PlannerDailyControl_CustomDrawTimeCell);
                                    DailyPlannerControl.EditAppointmentFormShowing += new AppointmentFormEventHandler(PlannerControl_EditAppointmentFormShowing);
                                    DailyPlannerControl.PopupMenuShowing += new PopupMenuShowingEventHandler(PlannerControl_PopupMenuShowing);
                                    DailyPlannerControl.SelectionChanged += new EventHandler(PlannerControl_SelectionChanged);

                                    // Set DailyView as first planner view.
                                    plannerViewDays.Checked = true;

                                    // Both color buttons are placed from the planner group's right
                                    // edge. With a group 800 wide, the hide button goes to x=770
                                    // and the view button to x=740.
                                    lblPlannerDailyRoomName.Visible = false;
                                    plannerViewColor_Hide.Left = grpPlanner.Width - 30;
                                    plannerViewColor_View.Left = plannerViewColor_Hide.Left - 30;


                                    // Check Settings and Insert Default Records
                                    Globals.BigQuery.InsertDefaultRecords();

                                    // Loading is marked finished and the wait form is closed
                                    // before the client panel is shown. These are the last steps,
                                    // and they run only if nothing above threw.
                                    isLoading = false;
                                    CloseFormWaiting();
                                    ShowClientPanel();
                                }
                                else
                                {
                                    // Refused login: the dialog is released, the server session is
                                    // logged out and the main form is disposed.
                                    frm.Close();
                                    frm.Dispose();
                                    frm = null;
                                    Globals.BIGSrv3.Logout();
                                    this.Dispose();
                                }
                            }

                            catch (Exception ex)
                            {
                                // Any exception after the login dialog ends up here. It is logged
                                // if a logger exists. The client panel and wait form are closed
                                // only when the wait form exists and is visible, and then the form
                                // is closed and disposed.
                                Globals.BigLogger?.LogException(ex);

                                if (Globals.frmMessageWaiting != null)
                                    if (Globals.frmMessageWaiting.Visible)
                                    {
                                        CloseClientPanel();
                                        CloseFormWaiting();
                                    }

                                this.Close();
                                this.Dispose();
                            }

                        }
                        else
                        {
                            // Client/server compatibility check failed.
                            this.Close();
                            this.Dispose();
                        }
                    else
                    {
                        // InitSetup failed.
                        this.Close();
                        this.Dispose();
                    }
                else
                {
                    // Hardware-key check failed. Like the two branches above, it closes and
                    // disposes the form without logging a message here.
                    this.Close();
                    this.Dispose();
                }

            }
            catch (Exception ex)
            {
                // Catches exceptions thrown before the login dialog, from the splash thread setup
                // up to the three checks, and handles them exactly as the inner catch does.
                Globals.BigLogger?.LogException(ex);

                if (Globals.frmMessageWaiting != null)
                    if (Globals.frmMessageWaiting.Visible)
                    {
                        CloseClientPanel();
                        CloseFormWaiting();
                    }

                this.Close();
                this.Dispose();
            }

        }

        /// <summary>
        /// Logs exceptions that reach the AppDomain. When the thrown object is not an Exception,
        /// `as` gives null and that null is what gets passed to the logger.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // Null-conditional call, so nothing happens here when logger setup failed during
                // load.
                Globals.BigLogger?.LogException(e.ExceptionObject as Exception);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Logs exceptions thrown on the UI thread and not caught elsewhere.
        /// </summary>
        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            try
            {
                Globals.BigLogger?.LogException(e.Exception);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Takes one caption per tick from the front of _statusBarData and shows it, so captions
        /// appear oldest first. The timer is stopped first so a slow update cannot overlap the next
        /// tick. The finally block always restarts it at 100 ms, even after an exception. With
        /// three captions queued, the last one appears about 200 ms after the first, and it stays
        /// until another caption arrives.
        /// </summary>
        private void TimerStatusBarUpdate_Tick(object sender, EventArgs e)
        {
            try
            {
                _timerStatusBarUpdate.Stop();

                // Reads and removes the first entry under Globals.UpdateStatusBarLock, the lock
                // that code adding to _statusBarData must also hold. Without it, the list could
                // change between the Count check and RemoveAt.
                lock (Globals.UpdateStatusBarLock)
                {
                    if (_statusBarData.Count > 0)
                    {
                        if (this != null)
                        {
                            UpdateStatusBarText(_statusBarData[0]);
                        }

                        // Entry is removed only after it has been passed to UpdateStatusBarText,
                        // so each caption is shown exactly once.
                        _statusBarData.RemoveAt(0);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            finally
            {
                // Interval of 100 ms from here on replaces the 1000 ms set at startup.
                _timerStatusBarUpdate.Interval = 100;
                _timerStatusBarUpdate.Start();
            }
        }

        /// <summary>
        /// Sets the status-bar caption on the UI thread. When called from another thread, it calls
        /// itself again through Invoke, and that second call runs on the UI thread and takes the
        /// else branch. Invoke blocks the caller until the caption has been set.
        /// </summary>
        private void UpdateStatusBarText(string Caption)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    ChangeTextStatusDelegate MyDel = new ChangeTextStatusDelegate(UpdateStatusBarText);
                    this.Invoke(MyDel, new Object[] { Caption });
                }
                else
                {
                    txtStatus2.Caption = Caption;
                }
            }
            catch (Exception ex)
            {
                // Errors here, including a failed Invoke, are only logged, so a status-bar update
                // never stops its caller.
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
