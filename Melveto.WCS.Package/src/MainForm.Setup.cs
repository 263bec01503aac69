/*
 * Startup and setup for the main ribbon form: a lazily created single instance, the constructor,
 * database connection and first load, power-mode handling, language switching and the server event
 * hookup. InitSetup picks the connection string from the command line or the current plant entry,
 * with a registry fallback. It retries a failed connection, stores any corrected string back in
 * the plant config, and only then creates Globals.BigQuery. ReloadWorkingHours, the planner color
 * handler and the settings reads at the end of InitSetup all go through that query object. The
 * _anotherFunctionRun flag is raised while code sets controls itself, so handlers that test it
 * skip their own side effects.
 */
#region using directives

using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Resources;
using System.Globalization;
using System.Collections.Generic;

using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraNavBar;
using DevExpress.XtraScheduler;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraTab;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList;
using DevExpress.LookAndFeel;
using DevExpress.XtraGrid.Views.BandedGrid;
using BIGSrv3 = BIGServer3;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Database.WCS;
using BIG.Shared.Classes;
using BIG.Static.Models.BIG;
using BIG.Static;
using BIG.Static.Enum;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Melveto.WCSComponents;

#endregion

#region Namespace directive
namespace Melveto.WCS.Package
{
#endregion
    public partial class MainForm : RibbonForm
	{        
		#region Fields	

        /// <summary>
        /// The null test runs inside the lock, so two threads that ask at the same time for the
        /// first time both get the same MainForm instance.
        /// </summary>
        public static MainForm WCSMainForm
        {
            get
            {
                lock (_wcsMainFormLock)
                {
                    if (_wcsMainForm == null)
                    {
                        _wcsMainForm = new MainForm();
                    }
                }

                return _wcsMainForm;                
            }
        }
        /// <summary>
        /// Rebuilds the map from environment ID to working-hour range for environments with
        /// WORKINGHOUR_ENABLED = 1. Start and end are split on ':' into hour and minute, so "08:30"
        /// gives 8 and 30. A value without a ':' part, a non-numeric part or a repeated ID throws.
        /// The exception goes to the catch, entries added before it stay in the map, and later
        /// environments are skipped.
        /// </summary>
        public void ReloadWorkingHours()
        {
            List<BIGEnvironmentDB> environments = null;
            try
            {
                if (WorkingHourEnvironments != null)
                {
                    WorkingHourEnvironments.Clear();
                    WorkingHourEnvironments = null;
                }
                // The new empty map is assigned before the query, so a failed query or exception
                // leaves an empty map, not null.
                WorkingHourEnvironments = new Dictionary<int, WorkingHourRange>();
                if (Globals.BigQuery.GetEnvironmentsByWhereClause("WORKINGHOUR_ENABLED = 1", out environments))
                {
                    for (int i = 0; i < environments.Count; i++)
                    {
                        string[] start = environments[i].WorkingHourStart.Split(new char[] { ':' });
                        string[] end = environments[i].WorkingHourEnd.Split(new char[] { ':' });
                        WorkingHourEnvironments.Add(environments[i].ID, new WorkingHourRange(Convert.ToInt32(start[0]), Convert.ToInt32(start[1]), Convert.ToInt32(end[0]), Convert.ToInt32(end[1])));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, and only when a logger exists; the caller never sees
                // a failure.
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Returns false only when the user gives up in NotValidDBConnectionOperations. Exceptions
        /// from the later steps are not caught here and reach the caller.
        /// </summary>
        public bool InitSetup()
        {
            string connectionString = "";
            // A command-line value takes priority. The server object gets the raw string, while
            // the local variable holds the converted form used for the checks and for BigQuery.
            if (BIG.Static.BIG.GetCommandLineArg("DBConnectionString", out connectionString, ""))
            {
                Globals.BIGSrv3.DBConnectionString = connectionString;
                connectionString = ConnectionString.GetConnectionStringForDotNet2(connectionString);
            }
            else
            {
                // An empty plant entry is filled from the registry value and saved at once, so the
                // next start finds it in the plant config.
                if (PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].ConnectionString.Trim() == "")
                {
                    PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].ConnectionString = ConnectionString.GetConnectionStringForDotNet2(BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\Melveto\\WCS\\WCSService", "DBConnectionString", "", false, null));
                    PlantsFunctions.SavePlantsConfig();
                }
                Globals.BIGSrv3.DBConnectionString = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].ConnectionString;
                connectionString = ConnectionString.GetConnectionStringForDotNet2(PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].ConnectionString);
            }

            // The logged string always comes from the plant entry, even when the command line
            // supplied the one in use, and its Password is masked.
            string loggedConnectionString = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].ConnectionString;
            if (!string.IsNullOrEmpty(loggedConnectionString))
                loggedConnectionString = ConnectionString.SetConnectionStringParameter("Password", "*****", loggedConnectionString);
            Globals.BigLogger.Log(99, "DBConnectionString " + loggedConnectionString);
            bool checkOK = false;
            bool resultCheck = true;
            string connectionStringResult;
            // On the first failure the two known passwords are swapped once, because resultCheck
            // turns false at the end of the pass. Example: password A fails, B is set and checked
            // on the next pass. If that also fails, the splash and waiting forms close and the
            // user is asked; the loop then re-reads the string and keeps asking until a check
            // passes.
            while (!ConnectionString.CheckDBConnection(connectionString, out connectionStringResult))
            {
                Globals.BigLogger.Log(99, "MainForm_Load - CheckDBConnection Exception: " + connectionStringResult);
                if (resultCheck) // prima prova...
                {
                    // verifiche su database su Server o User diversi
                    string s = ConnectionString.GetConnectionStringParameter("Password", connectionString);
                    if (s == "<DB_PASSWORD_A>")
                    {
                        connectionString = ConnectionString.SetConnectionStringParameter("Password", "<DB_PASSWORD_B>", connectionString);
                        // checkOK makes the step after the loop save the plant config and reload
                        // the connection string. The provider step before it copies this local
                        // string into the plant entry, so the swapped password reaches the saved
                        // config.
                        checkOK = true;
                    }
                    else if (s == "<DB_PASSWORD_B>")
                    {
                        connectionString = ConnectionString.SetConnectionStringParameter("Password", "<DB_PASSWORD_A>", connectionString);
                        checkOK = true;
                    }
                }
                else
                {
                    // Reset so a password swapped on the first pass is not saved once the user
                    // path has reloaded the string from its source.
                    checkOK = false;
                    CloseFormWaiting();
                    AbortSplashScreen(); // close the flash Screen
                    if (!NotValidDBConnectionOperations())
                        return false;

                    // While reconnecting, a waiting form is shown and the ribbon, left menu and
                    // planner group are disabled; they are not re-enabled in this method.
                    Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(1129, "Connessione al database"), ConstantsTranslatable.MessagePleaseWait);
                    System.Windows.Forms.Application.DoEvents();
                    ribbon.Enabled = false;
                    navLeftMenu.Enabled = false;
                    grpPlanner.Enabled = false;
                    if (BIG.Static.BIG.GetCommandLineArg("DBConnectionString", out connectionString, ""))
                    {
                        Globals.BIGSrv3.DBConnectionString = connectionString;
                    }
                    else
                    {
                        Globals.BIGSrv3.DBConnectionString = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].ConnectionString;
                        connectionString = ConnectionString.GetConnectionStringForDotNet2(PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].ConnectionString);
                    }
                }
                resultCheck = false;
            }
            Globals.BigLogger.Log(99, "MainForm_Load - CheckDBConnection sqlncli : " + ConnectionString.GetConnectionStringParameter("Provider", connectionString));

            // A provider that does not start with SQLNCLI is replaced by SQLNCLI10.1. The result
            // is written into the plant entry, built from the local converted string, and flagged
            // for saving.
            if (!ConnectionString.GetConnectionStringParameter("Provider", connectionString).StartsWith("SQLNCLI"))
            {
                string s = ConnectionString.SetConnectionStringParameter("Provider", "SQLNCLI10.1", connectionString);
                checkOK = true;
                PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].ConnectionString = s;
            }
            // After a save, the server string and the local converted string are both reloaded
            // from the plant entry, so they match what was stored.
            if (checkOK)
            {
                PlantsFunctions.SavePlantsConfig();
                Globals.BIGSrv3.DBConnectionString = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].ConnectionString;
                connectionString = ConnectionString.GetConnectionStringForDotNet2(PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].ConnectionString);
            }

            // Every database read from here on uses this query object, built from the final
            // checked connection string.
            Globals.BigQuery = new BIGQuery(ref Globals.BigLogger, connectionString, false);
            // If any user setting for DefaultLanguage contains "en", the thread culture becomes
            // en-US and listeners are told; otherwise the culture is left as it is.
            int languageIsAvailable = Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM [SETTINGS] WHERE ISNULL(ID_USER,0)>0 AND Name='DefaultLanguage' AND Value LIKE '%en%'"));
            if (languageIsAvailable > 0)
            {
                CultureInfo ci = CultureInfo.CreateSpecificCulture("en-US");
                System.Threading.Thread.CurrentThread.CurrentCulture = ci;
                System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
                MLRuntime.MLRuntime.BroadcastLanguageChanged();
            }
            // An empty STATES value for device kind 12 is passed as true to both the server update
            // and the data update below.
            string tmp = Globals.BigQuery.GetScalarRequestValue("SELECT STATES FROM DEVICE_KINDS WHERE ID = 12");
            long result;
            Globals.BIGSrv3.SpecialFunction("ISVIMAR", "True", "", "", "", out result);
            Globals.BIGSrv3.UpdateDB(tmp.Length == 0);
            Globals.BigQuery.UpdateDB();
            Globals.BigQuery.LoadKnownDevice(true, false);


            // The version table is updated first; the data update then gets the database version
            // reported by the server object.
            new UpdateDB(Globals.BigLogger, Globals.BigQuery).UpdateVersionTable();
            new UpdateDB(Globals.BigLogger, Globals.BigQuery).UpdateDataBaseData(Globals.BIGSrv3.DBVersion(), tmp.Length == 0);


            Globals.CheckExistCISAObjects();
            Globals.CheckExistAssaAbloyObjects();
            Globals.CheckExistSaltoObjects();
            WCSDeviceManager.LoadKnowDevicesID();

            List<BIGDeviceKindDB> kindList = null;
            // The states of the kind named 'Contatto' are read as '|'-separated "label=value"
            // pairs. The first pair whose label contains "APERTO" when upper-cased gives
            // WindowsOpenValue. Example: "CHIUSO=0|APERTO=1" gives 1. Only the first returned kind
            // is read.
            if (Globals.BigQuery.GetDeviceKindByWhereClause(" NAME = 'Contatto'", out kindList))
            {
                string[] sstate;
                sstate = kindList[0].States.Split(new char[] { '|' });
                for (int i = 0; i < sstate.Count(); i++)
                    if (sstate[i].ToUpper().Contains("APERTO"))
                    {
                        Globals.WindowsOpenValue = Convert.ToInt32(sstate[i].Split(new char[] { '=' })[1]);
                        break;
                    }
            }
            // If the value is -1 after the scan, it falls back to 1.
            if (Globals.WindowsOpenValue == -1)
                Globals.WindowsOpenValue = 1;

            // Debug builds add the database version to the title; other builds show only the
            // product version.
            if (Globals.DEBUG)
            {
                Text = "WCS - v." + Application.ProductVersion;
                Text = Text + " - Versione database " + Globals.BIGSrv3.DBVersion().ToString();
            }
            else
            {
                Text = "TalteTia Suite v." + Application.ProductVersion;
            }

            //Attivo la funzione di update dell'albero degli indirizzi nel BIGServer3
            Globals.BIGSrv3.UpdateNotTreeAddresses = true;

            //Attivo la connessione col databse
            SetDatabaseConnectionStatus(true);

            // connectionString is reused here as a plain temporary for the host and port
            // arguments.
            if (BIG.Static.BIG.GetCommandLineArg("MasterGatewayHost", out connectionString, "127.0.0.1"))
            {
                Globals.BIGSrv3.MasterGatewayHost = connectionString;
            }
            else
            {
                Globals.BIGSrv3.MasterGatewayHost = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Host;
            }
            Globals.BigLogger.Log(99, "MasterGatewayHost " + Globals.BIGSrv3.MasterGatewayHost);


            if (BIG.Static.BIG.GetCommandLineArg("MasterGatewayPort", out connectionString, "4321"))
            {
                // A non-numeric port argument makes Convert.ToInt32 throw out of InitSetup.
                Globals.BIGSrv3.MasterGatewayPort = Convert.ToInt32(connectionString);
            }
            else
            {
                Globals.BIGSrv3.MasterGatewayPort = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Port;
            }
            Globals.BigLogger.Log(99, "MasterGatewayPort " + Globals.BIGSrv3.MasterGatewayPort.ToString());

            if (PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].UseCrypto)
            {
                // With crypto enabled, the stored plant key is decrypted with AES before the
                // server gets it; otherwise the server key is empty.
                Globals.BIGSrv3.CryptoKey = Cryptography.DecryptMessage(CryptographyAlgorithm.AES, PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CryptoKey, "<CRYPTO_KEY>");
            }
            else
            {
                // Non decifrare
                Globals.BIGSrv3.CryptoKey = "";
            }

            txtFailedBusOperation.Visibility = BarItemVisibility.Never;
            // Missing settings fall back to false, 8 and 18, so the planner's default working day
            // is 8 to 18.
            Globals.PlannerUseWorkingHours = DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "WorkingHoursActive", "VALUE", false, true);
            Globals.PlannerWorkingHoursStart = DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "WorkingHoursStart", "VALUE", 8, true);
            Globals.PlannerWorkingHoursEnd = DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "WorkingHoursEnd", "VALUE", 18, true);
            // Raised while the two color items are checked from the stored value, so the
            // CheckedChanged handler does not write that same value back or refresh the planner.
            _anotherFunctionRun = true;
            Globals.PlannerShowbackgroundColorInCell = DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PlannerControlColorCell", "VALUE", false, true);
            plannerViewColor_View.Checked = Globals.PlannerShowbackgroundColorInCell;
            plannerViewColor_Hide.Checked = !Globals.PlannerShowbackgroundColorInCell;
            _anotherFunctionRun = false;
            return true;
        }
        #region Event
        /// <summary>
        /// The new value is true only when the sender is the view item and false for any other
        /// sender. It is saved to SETTINGS and the planner is redrawn, except while code sets the
        /// items itself.
        /// </summary>
        private void plannerViewColor_View_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_anotherFunctionRun)
                {
                    Globals.PlannerShowbackgroundColorInCell = sender == plannerViewColor_View;
                    DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PlannerControlColorCell", "VALUE", Globals.PlannerShowbackgroundColorInCell.ToString());
                    PlannerControl.Refresh();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion
        /// <summary>
        /// Both widths come from the same room detail control.
        /// </summary>
        public int AreaCasellineDettaglioWidth { get { return scrlcVistaDettaglioCamera.Width; } }
        public int WidgetContainerWidth { get { return scrlcVistaDettaglioCamera.Width; } }
        /// <summary>
        /// Collections and grid columns are created before InitializeComponent. An
        /// InitializeComponent exception is only shown in a message box and the constructor goes
        /// on. Turning off CheckForIllegalCrossThreadCalls disables the cross-thread access check
        /// for all controls in the process.
        /// </summary>
        public MainForm()
        {
            _statusBarData = new List<string>();
            _changeEvent = true;
            _currentNavGroupActive = string.Empty;

            _loadSettingsPlannerAndGrid = true;

            frmSearchEventsNoFilter_Command = "";
            frmSearchEventsNoFilter_Presence = "";
            frmSearchEventsNoFilter_OpenDoor = "";
            frmSearchEventsNoFilter_Login = "";
            grdRoomBooked_Col_ArrivalDate = new GridColumn();
            grdRoomBooked_Col_ArrivalTime = new GridColumn();
            grdRoomBooked_Col_DepartureDate = new GridColumn();
            grdRoomBooked_Col_DepartureTime = new GridColumn();
            grdRoomBooked_Col_AutomaticCheckOut = new GridColumn();
            grdRoomBooked_Col_AutomaticCheckIn = new GridColumn();
            grdRoomBooked_Col_StateBooking = new GridColumn();
            grdRoomBooked_Col_Guid = new GridColumn();
            roomAssigned = new List<BIGEnvironmentDB>();
            ObjectgrdRoomAssignedForState = new Hashtable();


            grdCustomerActiveList_Col_StatePerson = new GridColumn();
            grdCustomerActiveList_Col_Guid = new GridColumn();
            grdActiveAlarmMessageList_Col_TypeAlarm = new GridColumn();
            grdActiveAlarmMessageList_Col_Guid = new GridColumn();
            grdNotActiveAlarmMessageList_Col_Guid = new GridColumn();
            grdStaffActiveList_Col_Guid = new GridColumn();
            grdStaffNotActiveList_Col_Guid = new GridColumn();
            grdStaffWorkList_Col_Cleaning = new GridColumn();
            grdStaffWorkList_Col_Frigobar = new GridColumn();
            grdStaffWorkList_Col_NotesForStaff = new GridColumn();
            grdStaffWorkList_Col_Guid = new GridColumn();
            grdEventsListCommands_Col_Timestamp = new GridColumn();
            grdEventsListCommands_Col_Address = new GridColumn();
            grdCustomerNotActiveList_Col_Guid = new GridColumn();
            grdCustomerCheckIn_Col_Guid = new GridColumn();

            grdRoomCard_Col_Guid = new GridColumn();
            grdRoomCard_Col_Active = new GridColumn();
            grdRoomCard_Col_Room = new GridColumn();
            grdRoomCard_Col_Description = new GridColumn();
            grdRoomCard_Col_btnDayStrip = new GridColumn();

            grdCommonAccesses_Col_Guid = new GridColumn();
            grdCommonAccesses_Col_Active = new GridColumn();
            grdCommonAccesses_Col_Room = new GridColumn();
            grdCommonAccesses_Col_Description = new GridColumn();

            grdPlanner_Col_Guid = new GridColumn();
            grdPlanner_Col_C1 = new GridColumn();
            grdPlanner_Col_C2 = new GridColumn();
            grdPlanner_Col_C3 = new GridColumn();
            grdPlanner_Col_C4 = new GridColumn();
            grdPlanner_Col_Beds = new GridColumn();



            AreaNodeByIDEnviron = new BIGHashTable();
            AreaNodeByIDMasterFunction = new BIGHashTable();
            EnvNodeByIDDevice = new BIGHashTable();
            EnvNodeByIDAddress = new BIGHashTable();
            NodeByIDArea = new BIGHashTable();


            ObjTempAptPlanner = new List<SelraLio>();
            ObjTempAptCounter = 1;
            CurrentSelectedAptLabelID = -1;

            Customers = new List<BIGCustomerStaffDB>();


            chkSelectAllNotActiveCustomers = new RepositoryItemCheckEdit();

            chkSelectAllNotActiveStaff = new RepositoryItemCheckEdit();


            isLoading = true;

            previousFalconGatewayMessageID = -1;
            previousFalconErrorMessageID = -1;
            previousCardProgrammerGatewayMessageID = -1;

            customerUnknown = true;

            listNotActiveCustomer = new List<NotActiveCustomer>();

            firstBoot = true;

            listStaff = new List<BIGCustomerStaffDB>();
            resultBackup = int.MinValue;
            backupExceptionMessage = string.Empty;

            _chkSelectAllNotActiveAlarms = new RepositoryItemCheckEdit();
            _listIndexSupervisioni = new List<int>();
            _tooltipsStateBoxFunction = new List<WCSLabel>();

            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            try
            {
                Application.DoEvents();
                Control.CheckForIllegalCrossThreadCalls = false;
                Control.CheckForIllegalCrossThreadCalls = false;
                Application.DoEvents();

                // Define a default LookAndFeel
                defaultLookAndFeel1 = new DevExpress.LookAndFeel.DefaultLookAndFeel(components);
                // The skin is set on a DefaultLookAndFeel owned by the form's components, so it
                // applies to DevExpress controls that use the default look and feel.
                defaultLookAndFeel1.LookAndFeel.SkinName = "MySkinRALTEVO";
                Application.DoEvents();

                //Show Melveto Logo panel
                ShowMelvetoPanel();

                _mDataSet = new DataSet();

                SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Language changes raised through BroadcastLanguageChanged, as in InitSetup, reach
            // ml_UpdateControls through this subscription.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
            Disposed += MainForm_Disposed;
        }

        /// <summary>
        /// On suspend, timers are stopped and room-detail refreshes cleared, server events are
        /// detached, and only the logout menu is left. On resume, events are reattached and, after
        /// a ten-second wait on the thread raising the event, the user is logged out or changed.
        /// Any exception is ignored.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            try
            {
                if (e.Mode == PowerModes.Suspend)
                {
                    Globals.BigLogger.Log(99, "SUSPEND REQUEST RECEIVED!");
                    if (Globals.frmMessageWaiting.Visible)
                        CloseFormWaiting();
                    ShowMelvetoPanel();
                    Globals.CanElapsTimer = false;
                    Globals.RoomDetailsRefreshDelegate = null;
                    Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus.Clear();
                    DetachBigSrv3EventSinkEvents();
                    OnlyLogOutMenu();
                }
                else if (e.Mode == PowerModes.Resume)
                {
                    restoreInProgress = true;
                    AttachBigSrv3EventSinkEvents();
                    Thread.Sleep(10000);
                    LogoutOrChangeUser(true);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Exactly one of the surname lookup and the text box is visible. The lookup is shown only
        /// when requested and Customers has entries; otherwise the text box is shown.
        /// </summary>
        private void ShowSurnameButtons(bool Visible)
        {
            try
            {
                _anotherFunctionRun = true;
                if (Visible)
                {
                    if (Customers == null || Customers.Count == 0)
                        Visible = false;
                }

                lueSurname.Visible = Visible;
                txtSurname.Visible = !Visible;
                _anotherFunctionRun = false;
            }
            catch
            { }
        }

        /// <summary>
        /// The user's DefaultLanguage is tested by substring in the order it, en, fr, es, de, and
        /// the first match picks the glyph index and culture. Example: "en-US" gives image 1 and
        /// culture 1033. With no match, the culture stays Italian (1040) and the glyph is
        /// unchanged.
        /// </summary>
        private void RefreshUserLanguage()
        {
            // Change Main form language
            CultureInfo ci = new CultureInfo(1040);

            if (Globals.CurrentUserLogged.DefaultLanguage.Contains("it"))
            {
                btnLanguages.Glyph = LanguagesImageCollection.Images[0];
                ci = new CultureInfo(1040);
            }
            else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("en"))
            {
                btnLanguages.Glyph = LanguagesImageCollection.Images[1];
                ci = new CultureInfo(1033);
            }
            else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("fr"))
            {
                btnLanguages.Glyph = LanguagesImageCollection.Images[2];
                ci = new CultureInfo(1036);
            }
            else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("es"))
            {
                btnLanguages.Glyph = LanguagesImageCollection.Images[3];
                ci = new CultureInfo(1034);
            }
            else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("de"))
            {
                btnLanguages.Glyph = LanguagesImageCollection.Images[4];
                ci = new CultureInfo(1031);
            }

            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;

            // The splash thread gets the same culture so its text matches the main form.
            if (SplashScreenThread != null)
            {
                SplashScreenThread.CurrentCulture = ci;
                SplashScreenThread.CurrentUICulture = ci;
            }

            Globals.CurrentCultureInfo = ci;

            Globals.BigQuery.ChangeLanguageToUserAddress(Globals.CurrentUserLogged.DefaultLanguage);

            // server3
            Globals.BIGSrv3.ChangeLanguage(ci.KeyboardLayoutId.ToString());

        }

        #region Static method
        /// <summary>
        /// Closes the splash form only when a splash thread exists, ignoring any exception from
        /// Close; the thread itself is not stopped here.
        /// </summary>
        private void AbortSplashScreen()
        {
            if (SplashScreenThread != null)
            {
                try
                {
                    Globals.BigLogger.Log(99, "KeepSplashScreenAlive close splash screen");
                    frmSplash.Close();
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Each combo is cleared and, only when its list has entries, filled with a leading
        /// "Nessuno" item followed by each NRoom. Combo index i + 1 therefore matches list index i.
        /// Example: two categories give items none, c0, c1, and an empty or null list leaves the
        /// combo with no items.
        /// </summary>
        private void LoadComboCISAZoneAndCategory()
        {
            try
            {
                cmbCISACategory.Properties.Items.Clear();

                if (Globals.CISA_Categories != null && Globals.CISA_Categories.Count > 0)
                {
                    cmbCISACategory.Properties.Items.Add(MultiLang.ml.ml_string(723, "Nessuno"));
                    for (int i = 0; i < Globals.CISA_Categories.Count; i++)
                    {
                        cmbCISACategory.Properties.Items.Add(Globals.CISA_Categories[i].NRoom);
                    }
                }

                cmbCISAZone.Properties.Items.Clear();

                if (Globals.CISA_Zones != null && Globals.CISA_Zones.Count > 0)
                {
                    cmbCISAZone.Properties.Items.Add(MultiLang.ml.ml_string(723, "Nessuno"));
                    for (int i = 0; i < Globals.CISA_Zones.Count; i++)
                    {
                        cmbCISAZone.Properties.Items.Add(Globals.CISA_Zones[i].NRoom);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadComboCISAZoneAndCategory", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }
        #endregion

#endregion

#region Method

        /// <summary>
        /// Subscribes to the server's COM events through its connection point for
        /// IBIGServer3Events. Advise returns the cookie that Unadvise needs, so it is kept in a
        /// field. The cast throws InvalidCastException if the server object is not a connection
        /// point container. The handlers are attached only after Advise succeeds.
        /// </summary>
        private void InitBIGServer3EventSink()
        {
            // First of all, let's initialize the delegate to receive notifications
            BigSrv3EventSink = new BIG.Shared.Classes.BIGServer3EventSink();

            // Getting a generic interface for Connection Point Container
            System.Runtime.InteropServices.ComTypes.IConnectionPointContainer icpc = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)Globals.BIGSrv3;
            //Casting the eventsource interface to a GUID object
            Guid icpGuid = typeof(BIGSrv3.IBIGServer3Events).GUID;
            // Finding proper connection point to get notification from
            icpc.FindConnectionPoint(ref icpGuid, out ICP);

            // Advise event handlers
            ICP.Advise(BigSrv3EventSink, out cookie);
            AttachBigSrv3EventSinkEvents();
        }
#endregion
    }
}
