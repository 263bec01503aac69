/*
 * Shows a dialog that collects a stay period and up to five room attributes, and turns them into a
 * SQL condition that selects rooms with no overlapping booking. On Load it reads the default
 * arrival and departure times and switches the global connection string to the one given to the
 * constructor. It then fills the five combo boxes with distinct ENVIRONMENT values, using one
 * shared connection, command and reader. Search checks the dates, builds SQLStr from the picked
 * attributes plus an exclusion of booked rooms, stores the picked dates and closes the form. After
 * the form closes, the caller reads Confirmation, SQLStr and the two date fields; Cancel only
 * clears Confirmation.
 */
using MultiLang;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BIG.Database;
using System.Data.SqlClient;
using MLRuntime;
using DevExpress.XtraBars;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Description of Planner search room
    /// </summary> 
    public class PlannerSearchRoom : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        //Init
        private string DBConnString;
        /// <summary>
        /// Created in PlannerSearchRoom_Load, so it stays null until the form loads. Each loader
        /// sets its ConnectionString, opens it and closes it again before the next loader runs.
        /// </summary>
        private System.Data.SqlClient.SqlConnection connection;
        /// <summary>
        /// One command object serves all five loaders; each one overwrites CommandText before
        /// executing, so no query text carries over.
        /// </summary>
        private System.Data.SqlClient.SqlCommand command;
        /// <summary>
        /// Holds the most recent reader. The loaders' finally blocks test it, so after a successful
        /// loader it refers to a reader that is already closed, which the IsClosed check skips.
        /// </summary>
        private System.Data.SqlClient.SqlDataReader reader;

        /// <summary>
        /// A condition for the caller, without the WHERE keyword. It is rebuilt on each search.
        /// </summary>
        public string SQLStr = ""; //Queri String Request
        /// <summary>
        /// Set only by a search that passes the date check; until then it keeps DateTime's default
        /// value. SelDateDeparture follows the same rule.
        /// </summary>
        public DateTime SelDateArrival;
        public DateTime SelDateDeparture;
        /// <summary>
        /// True only after a search that passed the date check, or after a rejected one that left
        /// the dialog open. False after Cancel.
        /// </summary>
        public bool Confirmation;

        private System.ComponentModel.IContainer components;

        //Costruttore
        public PlannerSearchRoom(string DBConnectionString)
        {
            // Kept until Load, which copies it into Globals.BigQuery.ConnectionString for the
            // combo loaders.
            DBConnString = DBConnectionString;
            InitializeComponent();
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
            // LanguageChanged is static, so this subscription keeps the form reachable until the
            // Disposed handler removes it.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
            Disposed += new System.EventHandler(this.PlannerSearchRoom_Disposed);
        }
        /// <summary>
        /// Runs when the form loads. Everything sits in one try block, so the first failure stops
        /// the remaining steps; the error is logged and the form still opens with whatever was
        /// already set.
        /// </summary>
        void PlannerSearchRoom_Load(object sender, EventArgs e)
        {
            try
            {
                // The stored value must contain ':'. Without one, Substring throws, and the catch
                // skips everything after it, including the combo loading and the default dates.
                // The minute spinners step by 15 up to 45, which fits values such as "9:30".
                string strDefaultArrivalTime = BIG.Static.DB.GetDatabaseParameter(
                    Globals.BigQuery.ConnectionString, "SETTINGS", new string[] {}, new string[] {}, "NAME",
                    "DefaultArrivalTime", "VALUE", "11:00", true);
                // With "11:00", IndexOf returns 2, so the hour text is "11" and the minutes text
                // is "00"; with "9:30" the split gives "9" and "30".
                speArrivalHour.Text = strDefaultArrivalTime.Substring(0,strDefaultArrivalTime.IndexOf(':'));
                speArrivalMinutes.Text = strDefaultArrivalTime.Substring(strDefaultArrivalTime.IndexOf(':')+1);
                string strDefaultDepartureTime = BIG.Static.DB.GetDatabaseParameter(
                    Globals.BigQuery.ConnectionString, "SETTINGS", new string[] {}, new string[] {}, "NAME",
                    "DefaultDepartureTime", "VALUE", "9:30", true);
                // Same split for departure; the fallback "9:30" sets hour 9 and minutes 30.
                speDepartureHour.Text = strDefaultDepartureTime.Substring(0,strDefaultDepartureTime.IndexOf(':'));
                speDepartureMinutes.Text = strDefaultDepartureTime.Substring(strDefaultDepartureTime.IndexOf(':')+1);
                //Dati sulla connessione
                connection = new System.Data.SqlClient.SqlConnection();
                // This must follow the two parameter reads. They use the previous global
                // connection string, while the combo loaders below read the one passed to the
                // constructor.
                Globals.BigQuery.ConnectionString = DBConnString;
                //DBAccess
                command = new System.Data.SqlClient.SqlCommand();
                command.Connection = connection;
                // Plain SQL text, because each loader supplies a literal SELECT statement.
                command.CommandType = System.Data.CommandType.Text;
                // The loaders share the connection and command created just above, so they must
                // run after them.
                LoadcboBeds();
                LoadcboC1();
                LoadcboC2();
                LoadcboC3();
                LoadcboC4();
                // When working hours are on, both hour spinners are narrowed to the configured
                // window; otherwise they span the whole day.
                if (Globals.PlannerUseWorkingHours){
                    speArrivalHour.Properties.MinValue = Globals.PlannerWorkingHoursStart;
                    // The hour spinner picks the start of an hour, so the last allowed hour is
                    // End-1. With start 8 and end 20 the range is 8..19, and the latest time is
                    // 19:45.
                    speArrivalHour.Properties.MaxValue = Globals.PlannerWorkingHoursEnd-1;
                    speDepartureHour.Properties.MinValue = Globals.PlannerWorkingHoursStart;
                    speDepartureHour.Properties.MaxValue = Globals.PlannerWorkingHoursEnd-1;
                } else {
                    // Resets to the full 0..23 range, the same maximum the designer sets.
                    speArrivalHour.Properties.MinValue = 0;
                    speArrivalHour.Properties.MaxValue = 23;
                    speDepartureHour.Properties.MinValue = 0;
                    speDepartureHour.Properties.MaxValue = 23;
                }
                // Today has a time of 00:00, so btnSearch can add the spinner hours and minutes to
                // it and get the exact arrival moment.
                dteArrival.DateTime = System.DateTime.Today;
                // Departure defaults to one night after arrival.
                dteDeparture.DateTime = System.DateTime.Today.AddDays(1);
            }
            catch (Exception ex)
            {
                // The error is written to the application log with the method name; the message
                // box appears only when Globals.DEBUG is set.
                Globals.BigLogger.Log(99, this.GetType().Name, "PlannerSearchRoom_Load", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Fills the beds list from distinct values. Item 0 is the "any value" entry that btnSearch
        /// treats as no filter. On failure the error is logged and the list may hold only that
        /// entry. The other four loaders follow the same pattern for C1..C4.
        /// </summary>
        void LoadcboBeds()
        {
            try
            {
                // Clearing first keeps a repeated call from doubling the list.
                cboBeds.Properties.Items.Clear();
                // Added before the query runs, so it stays at index 0 whatever the database
                // returns.
                cboBeds.Properties.Items.Add(MultiLang.ml.ml_string(908, "Qualsiasi Valore"));
                // Read from the global on every call, which Load has just set to the constructor's
                // connection string.
                connection.ConnectionString = Globals.BigQuery.ConnectionString;
                command.Connection = connection;
                connection.Open();
                // Only rows with TYPE_ENVIRONMENT 3 or 5 and a non-empty value are listed.
                // DISTINCT keeps each value once.
                command.CommandText = "SELECT DISTINCT BEDS FROM ENVIRONMENT WHERE (TYPE_ENVIRONMENT=3 OR TYPE_ENVIRONMENT=5) AND BEDS!=''";
                // NULL values never reach the list, because the test BEDS!='' is not true for
                // NULL, so the WHERE clause drops them along with empty strings.
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // Items are added in the order the server returns them; the query has no ORDER
                    // BY, so that order is not fixed.
                    cboBeds.Properties.Items.Add(Convert.ToString(reader["BEDS"]));
                }
                // On success both are closed here, so the finally block finds nothing left to
                // close.
                reader.Close();
                connection.Close();
                // Reached only if the query succeeded. After a failure the selection stays as it
                // was, and an unselected index of -1 also fails btnSearch's > 0 test, so no filter
                // is added.
                cboBeds.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadcboBeds", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
            finally
            {
                // This closes the shared reader and connection if an exception left them open, so
                // the next loader can reopen the same connection.
                if (reader != null && reader.IsClosed == false) reader.Close();
                if (connection != null && connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
        }
        /// <summary>
        /// Same steps as LoadcboBeds, for column C4.
        /// </summary>
        void LoadcboC4()
        {
            try
            {
                cboC4.Properties.Items.Clear();
                cboC4.Properties.Items.Add(MultiLang.ml.ml_string(908, "Qualsiasi Valore"));
                connection.ConnectionString = Globals.BigQuery.ConnectionString;
                command.Connection = connection;
                connection.Open();
                // The column in this query must match the one read from the reader below, or
                // reading it throws and the list keeps only the any-value entry.
                command.CommandText = "SELECT DISTINCT C4 FROM ENVIRONMENT WHERE (TYPE_ENVIRONMENT=3 OR TYPE_ENVIRONMENT=5) AND C4!=''";
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    cboC4.Properties.Items.Add(Convert.ToString(reader["C4"]));
                }
                reader.Close();
                connection.Close();
                cboC4.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadcboC4", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
            finally
            {
                if (reader != null && reader.IsClosed == false) reader.Close();
                if (connection != null && connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
        }
        /// <summary>
        /// Same steps as LoadcboBeds, for column C3.
        /// </summary>
        void LoadcboC3()
        {
            try
            {
                cboC3.Properties.Items.Clear();
                cboC3.Properties.Items.Add(MultiLang.ml.ml_string(908, "Qualsiasi Valore"));
                connection.ConnectionString = Globals.BigQuery.ConnectionString;
                command.Connection = connection;
                connection.Open();
                command.CommandText = "SELECT DISTINCT C3 FROM ENVIRONMENT WHERE (TYPE_ENVIRONMENT=3 OR TYPE_ENVIRONMENT=5) AND C3!=''";
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    cboC3.Properties.Items.Add(Convert.ToString(reader["C3"]));
                }
                reader.Close();
                connection.Close();
                cboC3.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadcboC3", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
            finally
            {
                if (reader != null && reader.IsClosed == false) reader.Close();
                if (connection != null && connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
        }
        /// <summary>
        /// Same steps as LoadcboBeds, for column C2.
        /// </summary>
        void LoadcboC2()
        {
            try
            {
                cboC2.Properties.Items.Clear();
                cboC2.Properties.Items.Add(MultiLang.ml.ml_string(908, "Qualsiasi Valore"));
                connection.ConnectionString = Globals.BigQuery.ConnectionString;
                command.Connection = connection;
                connection.Open();
                command.CommandText = "SELECT DISTINCT C2 FROM ENVIRONMENT WHERE (TYPE_ENVIRONMENT=3 OR TYPE_ENVIRONMENT=5) AND C2!=''";
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    cboC2.Properties.Items.Add(Convert.ToString(reader["C2"]));
                }
                reader.Close();
                connection.Close();
                cboC2.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadcboC2", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
            finally
            {
                if (reader != null && reader.IsClosed == false) reader.Close();
                if (connection != null && connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
        }
        /// <summary>
        /// Same steps as LoadcboBeds, for column C1.
        /// </summary>
        void LoadcboC1()
        {
            try
            {
                cboC1.Properties.Items.Clear();
                cboC1.Properties.Items.Add(MultiLang.ml.ml_string(908, "Qualsiasi Valore"));
                connection.ConnectionString = Globals.BigQuery.ConnectionString;
                command.Connection = connection;
                connection.Open();
                command.CommandText = "SELECT DISTINCT C1 FROM ENVIRONMENT WHERE (TYPE_ENVIRONMENT=3 OR TYPE_ENVIRONMENT=5) AND C1!=''";
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    cboC1.Properties.Items.Add(Convert.ToString(reader["C1"]));
                }
                reader.Close();
                connection.Close();
                // As in the other loaders, selecting the any-value entry makes the combo start
                // with no filter.
                cboC1.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadcboC1", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
            finally
            {
                if (reader != null && reader.IsClosed == false) reader.Close();
                if (connection != null && connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
        }
        //Botton btnSearch
        void btnSearch_Click(object sender, EventArgs e)
        {
            // Any exception from the date or spinner conversions below is caught here, so a failed
            // search does not close the form.
            try
            {
                // Set before validation, so it remains true while the dialog stays open after a
                // rejected date range. Only Cancel resets it.
                Confirmation = true;
                // Only the picked dates are compared, not the spinner times. Equal dates pass even
                // when the departure hour is earlier than the arrival hour.
                if (DateTime.Compare(dteDeparture.DateTime, dteArrival.DateTime) < 0)
                {
                     // Example: an arrival of 12 Mar and a departure of 10 Mar give a negative
                     // Compare, so this message shows and the method returns before SQLStr is
                     // touched, which leaves the value from any earlier search.
                     MessageBox.Show(MultiLang.ml.ml_string(910, "ATTENZIONE!!! Data di Partenza MAGGIORE della Data di Arrivo"));
                     return;
                }
                // Cleared so that conditions from an earlier search on the same form are not kept.
                SQLStr = "";
                // Index 0 is the "any value" entry, so only a real pick adds a condition. Each
                // condition ends in " AND " because the NOT IN clause below always closes the
                // string. The result is a bare condition with no WHERE keyword.
                if(cboBeds.SelectedIndex > 0) SQLStr+= "BEDS='" + BIG.Static.Conversion.StrToSQL(Convert.ToString(cboBeds.SelectedItem)) + "' AND ";
                // Each picked item is converted to text, passed through StrToSQL and wrapped in
                // single quotes before it is appended.
                if(cboC1.SelectedIndex > 0) SQLStr+= "C1='" + BIG.Static.Conversion.StrToSQL(Convert.ToString(cboC1.SelectedItem)) + "' AND ";
                if(cboC2.SelectedIndex > 0) SQLStr+= "C2='" + BIG.Static.Conversion.StrToSQL(Convert.ToString(cboC2.SelectedItem)) + "' AND ";
                if(cboC3.SelectedIndex > 0) SQLStr+= "C3='" + BIG.Static.Conversion.StrToSQL(Convert.ToString(cboC3.SelectedItem)) + "' AND ";
                if(cboC4.SelectedIndex > 0) SQLStr+= "C4='" + BIG.Static.Conversion.StrToSQL(Convert.ToString(cboC4.SelectedItem)) + "' AND ";

                // A room is excluded when a booking in one of the four listed states overlaps the
                // requested span. The first test is strict on both ends, so a stay ending exactly
                // at the new arrival time does not block the room. Example: requested 10 Mar 11:00
                // to 12 Mar 9:30 against a booking 8 Mar to 10 Mar 11:00 leaves the room free. The
                // second test matches a booking with exactly the same arrival and departure, which
                // the strict test cannot match when that span has zero length.
                SQLStr+= "ID NOT IN(" +
                    "SELECT ID_ENVIRONMENT FROM ENVIRONMENT_CUSTOMERS WHERE (" +
                    "(DATE_ARRIVAL < " +
                    BIG.Static.Conversion.DateTimeToSQL(
                        dteDeparture.DateTime
                        .AddHours(Convert.ToInt32(speDepartureHour.Text))
                        .AddMinutes(Convert.ToInt32(speDepartureMinutes.Text))) +
                    " AND DATE_DEPARTURE > " +
                    BIG.Static.Conversion.DateTimeToSQL(
                        dteArrival.DateTime.AddHours(Convert.ToInt32(speArrivalHour.Text))
                        .AddMinutes(Convert.ToInt32(speArrivalMinutes.Text))) +
                    ") OR (" +
                    "DATE_DEPARTURE = " + 
                    BIG.Static.Conversion.DateTimeToSQL(
                        dteDeparture.DateTime.AddHours(Convert.ToInt32(speDepartureHour.Text))
                        .AddMinutes(Convert.ToInt32(speDepartureMinutes.Text))) +
                    " AND DATE_ARRIVAL = " +
                    BIG.Static.Conversion.DateTimeToSQL(
                        dteArrival.DateTime.AddHours(Convert.ToInt32(speArrivalHour.Text))
                        .AddMinutes(Convert.ToInt32(speArrivalMinutes.Text))) +
                    ")) AND (" + 
                    "STATE='" + BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.CheckIn) + "' OR " +
                    "STATE='" + BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.Booked) + "' OR "+
                    "State='" + BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.Archived) + "' OR " +
                    "State='" + BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.Archived) + "'))";

                // These hold the picked dates without the hours and minutes that the filter adds.
                SelDateArrival = dteArrival.DateTime;
                SelDateDeparture = dteDeparture.DateTime;

                // Callers must read Confirmation. Closing a modal form without a DialogResult
                // reports Cancel.
                this.Close();
            }
            catch (Exception ex)
            {
                // A failed hour or minute conversion lands here. The dialog stays open and SQLStr
                // may be partly built.
                Globals.BigLogger.Log(99, this.GetType().Name, "btnSearch_Click", ex.Message);
                // The error is logged, and shown only when Globals.DEBUG is set; Confirmation
                // keeps the true value set at the start of this method.
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }
        //Botton btnCancel
        void btnCancel_Click(object sender, EventArgs e)
        {
            // Also reached by Esc, because btnCancel is the form's CancelButton. SQLStr and the
            // date fields keep whatever an earlier search set.
            Confirmation = false;
            // btnCancel's DialogResult is Cancel, so a caller using ShowDialog receives Cancel
            // here too.
            this.Close();
        }

        /// <summary>
        /// Invoked on every LanguageChanged event while the form is subscribed. It is empty and
        /// virtual here, so a subclass can override it to refresh its texts.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
        }
        /// <summary>
        /// Runs on the form's Disposed event; its only work is detaching the static language
        /// handler.
        /// </summary>
        public void PlannerSearchRoom_Disposed(object sender, EventArgs e)
        {
            // A new delegate with the same target and method matches the one added in the
            // constructor, so this removal works.
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
        }
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when it exists and the call comes from an explicit
            // Dispose, not from finalization.
            if (disposing && components != null) components.Dispose();
            // The base call disposes the form's child controls, including the ribbon and the
            // editors created in InitializeComponent.
            base.Dispose(disposing);
        }
        /// <summary>
        /// All controls below are created and wired in InitializeComponent, which the constructor
        /// calls before Load can use them.
        /// </summary>
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        /// <summary>
        /// Hosts every input control and the button panel; the ribbon and the status bar are added
        /// to the form directly.
        /// </summary>
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.LabelControl lblTime;
        private DevExpress.XtraEditors.LabelControl lblC4;
        private DevExpress.XtraEditors.LabelControl lblC3;
        private DevExpress.XtraEditors.LabelControl lblC2;
        private DevExpress.XtraEditors.LabelControl lblC1;
        private DevExpress.XtraEditors.LabelControl lblBeds;
        /// <summary>
        /// The combos have their text editor disabled, so the user can only pick items from the
        /// loaded list.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit cboC4;
        private DevExpress.XtraEditors.ComboBoxEdit cboC3;
        private DevExpress.XtraEditors.ComboBoxEdit cboC2;
        private DevExpress.XtraEditors.ComboBoxEdit cboC1;
        private DevExpress.XtraEditors.LabelControl lblDeparture;
        private DevExpress.XtraEditors.LabelControl lblArrival;
        /// <summary>
        /// Both date editors reject null input, hide the Today button and disable typing, so dates
        /// change only through the calendar drop-down.
        /// </summary>
        private DevExpress.XtraEditors.DateEdit dteArrival;
        private DevExpress.XtraEditors.DateEdit dteDeparture;
        /// <summary>
        /// The form's AcceptButton, so Enter runs the search. It has no DialogResult of its own, so
        /// closing relies on this.Close in btnSearch_Click.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton btnSearch;
        /// <summary>
        /// The form's CancelButton, with its DialogResult set to Cancel.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.ComboBoxEdit cboBeds;
        /// <summary>
        /// These five items are added to the ribbon with Ids 17 to 21, below the ribbon's MaxItemId
        /// of 22.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarButtonItem barButtonItem4;
        private DevExpress.XtraBars.BarButtonItem barButtonItem5;
        /// <summary>
        /// Holds the Search and Cancel buttons.
        /// </summary>
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl26;
        private DevExpress.XtraEditors.LabelControl labelControl27;
        /// <summary>
        /// Typing is disabled for the minute spinners, so the user changes them only with the spin
        /// buttons.
        /// </summary>
        private DevExpress.XtraEditors.SpinEdit speDepartureMinutes;
        /// <summary>
        /// Its designer maximum of 23 is replaced in Load, either by the full 0..23 range or by the
        /// working-hours window.
        /// </summary>
        private DevExpress.XtraEditors.SpinEdit speDepartureHour;
        private DevExpress.XtraEditors.LabelControl labelControl24;
        private DevExpress.XtraEditors.LabelControl labelControl25;
        private DevExpress.XtraEditors.SpinEdit speArrivalMinutes;
        private DevExpress.XtraEditors.SpinEdit speArrivalHour;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Melveto.WCS.Package.PlannerSearchRoom));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem5 = new DevExpress.XtraBars.BarButtonItem();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl26 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl27 = new DevExpress.XtraEditors.LabelControl();
            this.speDepartureMinutes = new DevExpress.XtraEditors.SpinEdit();
            this.speDepartureHour = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl24 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl25 = new DevExpress.XtraEditors.LabelControl();
            this.speArrivalMinutes = new DevExpress.XtraEditors.SpinEdit();
            this.speArrivalHour = new DevExpress.XtraEditors.SpinEdit();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnSearch = new DevExpress.XtraEditors.SimpleButton();
            this.cboBeds = new DevExpress.XtraEditors.ComboBoxEdit();
            this.dteDeparture = new DevExpress.XtraEditors.DateEdit();
            this.cboC4 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cboC3 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cboC2 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cboC1 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblDeparture = new DevExpress.XtraEditors.LabelControl();
            this.lblArrival = new DevExpress.XtraEditors.LabelControl();
            this.dteArrival = new DevExpress.XtraEditors.DateEdit();
            this.lblTime = new DevExpress.XtraEditors.LabelControl();
            this.lblC4 = new DevExpress.XtraEditors.LabelControl();
            this.lblC3 = new DevExpress.XtraEditors.LabelControl();
            this.lblC2 = new DevExpress.XtraEditors.LabelControl();
            this.lblC1 = new DevExpress.XtraEditors.LabelControl();
            this.lblBeds = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.speDepartureMinutes.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.speDepartureHour.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.speArrivalMinutes.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.speArrivalHour.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboBeds.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteDeparture.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteDeparture.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboC4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboC3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboC2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboC1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteArrival.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteArrival.Properties)).BeginInit();
            this.SuspendLayout();
            // ribbon
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.barButtonItem1,
            this.barButtonItem2,
            this.barButtonItem3,
            this.barButtonItem4,
            this.barButtonItem5});
            this.ribbon.MaxItemId = 22;
            this.ribbon.Name = "ribbon";
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.StatusBar = this.ribbonStatusBar;
            this.ribbon.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // barButtonItem1
            this.barButtonItem1.Id = 17;
            this.barButtonItem1.Name = "barButtonItem1";
            // barButtonItem2
            this.barButtonItem2.Id = 18;
            this.barButtonItem2.Name = "barButtonItem2";
            // barButtonItem3
            this.barButtonItem3.Id = 19;
            this.barButtonItem3.Name = "barButtonItem3";
            // barButtonItem4
            this.barButtonItem4.Id = 20;
            this.barButtonItem4.Name = "barButtonItem4";
            // barButtonItem5
            this.barButtonItem5.Id = 21;
            this.barButtonItem5.Name = "barButtonItem5";
            // ribbonStatusBar
            resources.ApplyResources(this.ribbonStatusBar, "ribbonStatusBar");
            this.ribbonStatusBar.Name = "ribbonStatusBar";
            this.ribbonStatusBar.Ribbon = this.ribbon;
            // clientPanel
            this.clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.clientPanel.Controls.Add(this.labelControl2);
            this.clientPanel.Controls.Add(this.labelControl1);
            this.clientPanel.Controls.Add(this.labelControl26);
            this.clientPanel.Controls.Add(this.labelControl27);
            this.clientPanel.Controls.Add(this.speDepartureMinutes);
            this.clientPanel.Controls.Add(this.speDepartureHour);
            this.clientPanel.Controls.Add(this.labelControl24);
            this.clientPanel.Controls.Add(this.labelControl25);
            this.clientPanel.Controls.Add(this.speArrivalMinutes);
            this.clientPanel.Controls.Add(this.speArrivalHour);
            this.clientPanel.Controls.Add(this.panelControl1);
            this.clientPanel.Controls.Add(this.cboBeds);
            this.clientPanel.Controls.Add(this.dteDeparture);
            this.clientPanel.Controls.Add(this.cboC4);
            this.clientPanel.Controls.Add(this.cboC3);
            this.clientPanel.Controls.Add(this.cboC2);
            this.clientPanel.Controls.Add(this.cboC1);
            this.clientPanel.Controls.Add(this.lblDeparture);
            this.clientPanel.Controls.Add(this.lblArrival);
            this.clientPanel.Controls.Add(this.dteArrival);
            this.clientPanel.Controls.Add(this.lblTime);
            this.clientPanel.Controls.Add(this.lblC4);
            this.clientPanel.Controls.Add(this.lblC3);
            this.clientPanel.Controls.Add(this.lblC2);
            this.clientPanel.Controls.Add(this.lblC1);
            this.clientPanel.Controls.Add(this.lblBeds);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // labelControl2
            this.labelControl2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl2.Appearance.Font")));
            this.labelControl2.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl2.Appearance.ForeColor")));
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // labelControl1
            this.labelControl1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl1.Appearance.Font")));
            this.labelControl1.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl1.Appearance.ForeColor")));
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // labelControl26
            this.labelControl26.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl26.Appearance.Font")));
            this.labelControl26.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl26.Appearance.ForeColor")));
            this.labelControl26.Appearance.Options.UseFont = true;
            this.labelControl26.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl26, "labelControl26");
            this.labelControl26.Name = "labelControl26";
            // labelControl27
            this.labelControl27.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl27.Appearance.Font")));
            this.labelControl27.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl27.Appearance.ForeColor")));
            this.labelControl27.Appearance.Options.UseFont = true;
            this.labelControl27.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl27, "labelControl27");
            this.labelControl27.Name = "labelControl27";
            // speDepartureMinutes
            resources.ApplyResources(this.speDepartureMinutes, "speDepartureMinutes");
            this.speDepartureMinutes.MenuManager = this.ribbon;
            this.speDepartureMinutes.Name = "speDepartureMinutes";
            this.speDepartureMinutes.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("speDepartureMinutes.Properties.Appearance.Font")));
            this.speDepartureMinutes.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("speDepartureMinutes.Properties.Appearance.ForeColor")));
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
            this.speDepartureMinutes.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // speDepartureHour
            resources.ApplyResources(this.speDepartureHour, "speDepartureHour");
            this.speDepartureHour.MenuManager = this.ribbon;
            this.speDepartureHour.Name = "speDepartureHour";
            this.speDepartureHour.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("speDepartureHour.Properties.Appearance.Font")));
            this.speDepartureHour.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("speDepartureHour.Properties.Appearance.ForeColor")));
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
            this.speDepartureHour.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // labelControl24
            this.labelControl24.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl24.Appearance.Font")));
            this.labelControl24.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl24.Appearance.ForeColor")));
            this.labelControl24.Appearance.Options.UseFont = true;
            this.labelControl24.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl24, "labelControl24");
            this.labelControl24.Name = "labelControl24";
            // labelControl25
            this.labelControl25.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl25.Appearance.Font")));
            this.labelControl25.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl25.Appearance.ForeColor")));
            this.labelControl25.Appearance.Options.UseFont = true;
            this.labelControl25.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl25, "labelControl25");
            this.labelControl25.Name = "labelControl25";
            // speArrivalMinutes
            resources.ApplyResources(this.speArrivalMinutes, "speArrivalMinutes");
            this.speArrivalMinutes.MenuManager = this.ribbon;
            this.speArrivalMinutes.Name = "speArrivalMinutes";
            this.speArrivalMinutes.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("speArrivalMinutes.Properties.Appearance.Font")));
            this.speArrivalMinutes.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("speArrivalMinutes.Properties.Appearance.ForeColor")));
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
            this.speArrivalMinutes.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // speArrivalHour
            resources.ApplyResources(this.speArrivalHour, "speArrivalHour");
            this.speArrivalHour.MenuManager = this.ribbon;
            this.speArrivalHour.Name = "speArrivalHour";
            this.speArrivalHour.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("speArrivalHour.Properties.Appearance.Font")));
            this.speArrivalHour.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("speArrivalHour.Properties.Appearance.ForeColor")));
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
            this.speArrivalHour.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // panelControl1
            this.panelControl1.Controls.Add(this.btnCancel);
            this.panelControl1.Controls.Add(this.btnSearch);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // btnCancel
            this.btnCancel.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnCancel.Appearance.Font")));
            this.btnCancel.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnCancel.Appearance.ForeColor")));
            this.btnCancel.Appearance.Options.UseFont = true;
            this.btnCancel.Appearance.Options.UseForeColor = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.ImageOptions.Image")));
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // btnSearch
            this.btnSearch.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnSearch.Appearance.Font")));
            this.btnSearch.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnSearch.Appearance.ForeColor")));
            this.btnSearch.Appearance.Options.UseFont = true;
            this.btnSearch.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnSearch.ImageOptions.Image")));
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // cboBeds
            resources.ApplyResources(this.cboBeds, "cboBeds");
            this.cboBeds.Name = "cboBeds";
            this.cboBeds.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cboBeds.Properties.Appearance.Font")));
            this.cboBeds.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboBeds.Properties.Appearance.ForeColor")));
            this.cboBeds.Properties.Appearance.Options.UseFont = true;
            this.cboBeds.Properties.Appearance.Options.UseForeColor = true;
            this.cboBeds.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("cboBeds.Properties.AppearanceDisabled.Font")));
            this.cboBeds.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboBeds.Properties.AppearanceDisabled.ForeColor")));
            this.cboBeds.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboBeds.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboBeds.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("cboBeds.Properties.AppearanceDropDown.Font")));
            this.cboBeds.Properties.AppearanceDropDown.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboBeds.Properties.AppearanceDropDown.ForeColor")));
            this.cboBeds.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboBeds.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboBeds.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("cboBeds.Properties.AppearanceFocused.Font")));
            this.cboBeds.Properties.AppearanceFocused.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboBeds.Properties.AppearanceFocused.ForeColor")));
            this.cboBeds.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboBeds.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboBeds.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("cboBeds.Properties.AppearanceReadOnly.Font")));
            this.cboBeds.Properties.AppearanceReadOnly.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboBeds.Properties.AppearanceReadOnly.ForeColor")));
            this.cboBeds.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboBeds.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboBeds.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboBeds.Properties.Buttons"))))});
            this.cboBeds.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // dteDeparture
            resources.ApplyResources(this.dteDeparture, "dteDeparture");
            this.dteDeparture.Name = "dteDeparture";
            this.dteDeparture.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.dteDeparture.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("dteDeparture.Properties.Appearance.Font")));
            this.dteDeparture.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteDeparture.Properties.Appearance.ForeColor")));
            this.dteDeparture.Properties.Appearance.Options.UseFont = true;
            this.dteDeparture.Properties.Appearance.Options.UseForeColor = true;
            this.dteDeparture.Properties.AppearanceCalendar.Header.Font = ((System.Drawing.Font)(resources.GetObject("dteDeparture.Properties.AppearanceCalendar.Header.Font")));
            this.dteDeparture.Properties.AppearanceCalendar.Header.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteDeparture.Properties.AppearanceCalendar.Header.ForeColor")));
            this.dteDeparture.Properties.AppearanceCalendar.Header.Options.UseFont = true;
            this.dteDeparture.Properties.AppearanceCalendar.Header.Options.UseForeColor = true;
            this.dteDeparture.Properties.AppearanceCalendar.WeekNumber.Font = ((System.Drawing.Font)(resources.GetObject("dteDeparture.Properties.AppearanceCalendar.WeekNumber.Font")));
            this.dteDeparture.Properties.AppearanceCalendar.WeekNumber.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteDeparture.Properties.AppearanceCalendar.WeekNumber.ForeColor")));
            this.dteDeparture.Properties.AppearanceCalendar.WeekNumber.Options.UseFont = true;
            this.dteDeparture.Properties.AppearanceCalendar.WeekNumber.Options.UseForeColor = true;
            this.dteDeparture.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("dteDeparture.Properties.AppearanceDropDown.Font")));
            this.dteDeparture.Properties.AppearanceDropDown.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteDeparture.Properties.AppearanceDropDown.ForeColor")));
            this.dteDeparture.Properties.AppearanceDropDown.Options.UseFont = true;
            this.dteDeparture.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.dteDeparture.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("dteDeparture.Properties.Buttons"))))});
            this.dteDeparture.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.dteDeparture.Properties.ShowToday = false;
            this.dteDeparture.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // cboC4
            resources.ApplyResources(this.cboC4, "cboC4");
            this.cboC4.Name = "cboC4";
            this.cboC4.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cboC4.Properties.Appearance.Font")));
            this.cboC4.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC4.Properties.Appearance.ForeColor")));
            this.cboC4.Properties.Appearance.Options.UseFont = true;
            this.cboC4.Properties.Appearance.Options.UseForeColor = true;
            this.cboC4.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("cboC4.Properties.AppearanceDisabled.Font")));
            this.cboC4.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC4.Properties.AppearanceDisabled.ForeColor")));
            this.cboC4.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboC4.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboC4.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("cboC4.Properties.AppearanceDropDown.Font")));
            this.cboC4.Properties.AppearanceDropDown.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC4.Properties.AppearanceDropDown.ForeColor")));
            this.cboC4.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboC4.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboC4.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("cboC4.Properties.AppearanceFocused.Font")));
            this.cboC4.Properties.AppearanceFocused.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC4.Properties.AppearanceFocused.ForeColor")));
            this.cboC4.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboC4.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboC4.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("cboC4.Properties.AppearanceReadOnly.Font")));
            this.cboC4.Properties.AppearanceReadOnly.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC4.Properties.AppearanceReadOnly.ForeColor")));
            this.cboC4.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboC4.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboC4.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboC4.Properties.Buttons"))))});
            this.cboC4.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // cboC3
            resources.ApplyResources(this.cboC3, "cboC3");
            this.cboC3.Name = "cboC3";
            this.cboC3.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cboC3.Properties.Appearance.Font")));
            this.cboC3.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC3.Properties.Appearance.ForeColor")));
            this.cboC3.Properties.Appearance.Options.UseFont = true;
            this.cboC3.Properties.Appearance.Options.UseForeColor = true;
            this.cboC3.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("cboC3.Properties.AppearanceDisabled.Font")));
            this.cboC3.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC3.Properties.AppearanceDisabled.ForeColor")));
            this.cboC3.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboC3.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboC3.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("cboC3.Properties.AppearanceDropDown.Font")));
            this.cboC3.Properties.AppearanceDropDown.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC3.Properties.AppearanceDropDown.ForeColor")));
            this.cboC3.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboC3.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboC3.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("cboC3.Properties.AppearanceFocused.Font")));
            this.cboC3.Properties.AppearanceFocused.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC3.Properties.AppearanceFocused.ForeColor")));
            this.cboC3.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboC3.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboC3.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("cboC3.Properties.AppearanceReadOnly.Font")));
            this.cboC3.Properties.AppearanceReadOnly.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC3.Properties.AppearanceReadOnly.ForeColor")));
            this.cboC3.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboC3.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboC3.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboC3.Properties.Buttons"))))});
            this.cboC3.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // cboC2
            resources.ApplyResources(this.cboC2, "cboC2");
            this.cboC2.Name = "cboC2";
            this.cboC2.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cboC2.Properties.Appearance.Font")));
            this.cboC2.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC2.Properties.Appearance.ForeColor")));
            this.cboC2.Properties.Appearance.Options.UseFont = true;
            this.cboC2.Properties.Appearance.Options.UseForeColor = true;
            this.cboC2.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("cboC2.Properties.AppearanceDisabled.Font")));
            this.cboC2.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC2.Properties.AppearanceDisabled.ForeColor")));
            this.cboC2.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboC2.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboC2.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("cboC2.Properties.AppearanceDropDown.Font")));
            this.cboC2.Properties.AppearanceDropDown.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC2.Properties.AppearanceDropDown.ForeColor")));
            this.cboC2.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboC2.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboC2.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("cboC2.Properties.AppearanceFocused.Font")));
            this.cboC2.Properties.AppearanceFocused.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC2.Properties.AppearanceFocused.ForeColor")));
            this.cboC2.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboC2.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboC2.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("cboC2.Properties.AppearanceReadOnly.Font")));
            this.cboC2.Properties.AppearanceReadOnly.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC2.Properties.AppearanceReadOnly.ForeColor")));
            this.cboC2.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboC2.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboC2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboC2.Properties.Buttons"))))});
            this.cboC2.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // cboC1
            resources.ApplyResources(this.cboC1, "cboC1");
            this.cboC1.Name = "cboC1";
            this.cboC1.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cboC1.Properties.Appearance.Font")));
            this.cboC1.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC1.Properties.Appearance.ForeColor")));
            this.cboC1.Properties.Appearance.Options.UseFont = true;
            this.cboC1.Properties.Appearance.Options.UseForeColor = true;
            this.cboC1.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("cboC1.Properties.AppearanceDisabled.Font")));
            this.cboC1.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC1.Properties.AppearanceDisabled.ForeColor")));
            this.cboC1.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboC1.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboC1.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("cboC1.Properties.AppearanceDropDown.Font")));
            this.cboC1.Properties.AppearanceDropDown.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC1.Properties.AppearanceDropDown.ForeColor")));
            this.cboC1.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboC1.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboC1.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("cboC1.Properties.AppearanceFocused.Font")));
            this.cboC1.Properties.AppearanceFocused.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC1.Properties.AppearanceFocused.ForeColor")));
            this.cboC1.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboC1.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboC1.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("cboC1.Properties.AppearanceReadOnly.Font")));
            this.cboC1.Properties.AppearanceReadOnly.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboC1.Properties.AppearanceReadOnly.ForeColor")));
            this.cboC1.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboC1.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboC1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboC1.Properties.Buttons"))))});
            this.cboC1.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // lblDeparture
            this.lblDeparture.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDeparture.Appearance.Font")));
            this.lblDeparture.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblDeparture.Appearance.ForeColor")));
            this.lblDeparture.Appearance.Options.UseFont = true;
            this.lblDeparture.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblDeparture, "lblDeparture");
            this.lblDeparture.Name = "lblDeparture";
            // lblArrival
            this.lblArrival.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblArrival.Appearance.Font")));
            this.lblArrival.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblArrival.Appearance.ForeColor")));
            this.lblArrival.Appearance.Options.UseFont = true;
            this.lblArrival.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblArrival, "lblArrival");
            this.lblArrival.Name = "lblArrival";
            // dteArrival
            resources.ApplyResources(this.dteArrival, "dteArrival");
            this.dteArrival.Name = "dteArrival";
            this.dteArrival.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.dteArrival.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("dteArrival.Properties.Appearance.Font")));
            this.dteArrival.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteArrival.Properties.Appearance.ForeColor")));
            this.dteArrival.Properties.Appearance.Options.UseFont = true;
            this.dteArrival.Properties.Appearance.Options.UseForeColor = true;
            this.dteArrival.Properties.AppearanceCalendar.Header.Font = ((System.Drawing.Font)(resources.GetObject("dteArrival.Properties.AppearanceCalendar.Header.Font")));
            this.dteArrival.Properties.AppearanceCalendar.Header.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteArrival.Properties.AppearanceCalendar.Header.ForeColor")));
            this.dteArrival.Properties.AppearanceCalendar.Header.Options.UseFont = true;
            this.dteArrival.Properties.AppearanceCalendar.Header.Options.UseForeColor = true;
            this.dteArrival.Properties.AppearanceCalendar.WeekNumber.Font = ((System.Drawing.Font)(resources.GetObject("dteArrival.Properties.AppearanceCalendar.WeekNumber.Font")));
            this.dteArrival.Properties.AppearanceCalendar.WeekNumber.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteArrival.Properties.AppearanceCalendar.WeekNumber.ForeColor")));
            this.dteArrival.Properties.AppearanceCalendar.WeekNumber.Options.UseFont = true;
            this.dteArrival.Properties.AppearanceCalendar.WeekNumber.Options.UseForeColor = true;
            this.dteArrival.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("dteArrival.Properties.AppearanceDropDown.Font")));
            this.dteArrival.Properties.AppearanceDropDown.ForeColor = ((System.Drawing.Color)(resources.GetObject("dteArrival.Properties.AppearanceDropDown.ForeColor")));
            this.dteArrival.Properties.AppearanceDropDown.Options.UseFont = true;
            this.dteArrival.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.dteArrival.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("dteArrival.Properties.Buttons"))))});
            this.dteArrival.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.dteArrival.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("dteArrival.Properties.Mask.UseMaskAsDisplayFormat")));
            this.dteArrival.Properties.ShowToday = false;
            this.dteArrival.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // lblTime
            this.lblTime.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblTime.Appearance.Font")));
            this.lblTime.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblTime.Appearance.ForeColor")));
            this.lblTime.Appearance.Options.UseFont = true;
            this.lblTime.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblTime, "lblTime");
            this.lblTime.Name = "lblTime";
            // lblC4
            this.lblC4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblC4.Appearance.Font")));
            this.lblC4.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblC4.Appearance.ForeColor")));
            this.lblC4.Appearance.Options.UseFont = true;
            this.lblC4.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblC4, "lblC4");
            this.lblC4.Name = "lblC4";
            // lblC3
            this.lblC3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblC3.Appearance.Font")));
            this.lblC3.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblC3.Appearance.ForeColor")));
            this.lblC3.Appearance.Options.UseFont = true;
            this.lblC3.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblC3, "lblC3");
            this.lblC3.Name = "lblC3";
            // lblC2
            this.lblC2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblC2.Appearance.Font")));
            this.lblC2.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblC2.Appearance.ForeColor")));
            this.lblC2.Appearance.Options.UseFont = true;
            this.lblC2.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblC2, "lblC2");
            this.lblC2.Name = "lblC2";
            // lblC1
            this.lblC1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblC1.Appearance.Font")));
            this.lblC1.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblC1.Appearance.ForeColor")));
            this.lblC1.Appearance.Options.UseFont = true;
            this.lblC1.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblC1, "lblC1");
            this.lblC1.Name = "lblC1";
            // lblBeds
            this.lblBeds.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblBeds.Appearance.Font")));
            this.lblBeds.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblBeds.Appearance.ForeColor")));
            this.lblBeds.Appearance.Options.UseFont = true;
            this.lblBeds.Appearance.Options.UseForeColor = true;
            this.lblBeds.Appearance.Options.UseTextOptions = true;
            this.lblBeds.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            resources.ApplyResources(this.lblBeds, "lblBeds");
            this.lblBeds.Name = "lblBeds";
            // PlannerSearchRoom
            this.AcceptButton = this.btnSearch;
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PlannerSearchRoom";
            this.Ribbon = this.ribbon;
            this.ShowIcon = false;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.PlannerSearchRoom_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            this.clientPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.speDepartureMinutes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speDepartureHour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speArrivalMinutes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speArrivalHour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cboBeds.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteDeparture.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteDeparture.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboC4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboC3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboC2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboC1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteArrival.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dteArrival.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
