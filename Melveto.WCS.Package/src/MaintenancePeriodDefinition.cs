/*
 * Lets the user define a maintenance period for one environment as a start date and time and an
 * end date and time. On load the two date editors are set to today and tomorrow, and the hour and
 * minute spinners are filled from the DefaultArrivalTime and DefaultDepartureTime settings. On
 * confirm, the values are combined into a range and checked with ReservationCanBeBooked. Only if
 * that check passes is a SelraLio record saved and appended to MaintenanceAdded, after which the
 * form closes.
 */
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using MLRuntime;
using System;
using System.Windows.Forms;

namespace Melveto.WCS.Package
{
    public partial class MaintenancePeriodDefinition : DevExpress.XtraBars.Ribbon.RibbonForm
    {

        #region Declarations

        private BIG.Database.Classes.BIGEnvironmentDB CurrentEnvironment;
        /// <summary>
        /// Grows by one saved SelraLio per successful confirm. Array.Resize replaces the array, so
        /// the caller must read this field after the form closes; its own variable still points to
        /// the old array.
        /// </summary>
        public object[] MaintenanceAdded;

        #endregion Declarations

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public MaintenancePeriodDefinition(BIG.Database.Classes.BIGEnvironmentDB Environment, object[] MaintenacePeriodAdded)
        {
            InitializeComponent();
            ConfigurationUtilities.LoadWindowIcons(this, null,
                                                   Globals.KeyLicence_Type,
                                                   Globals.KeyLicence_Hotel,
                                                   Globals.IsClient);

            CurrentEnvironment = Environment;
            MaintenanceAdded = MaintenacePeriodAdded;
            // The subscription is to a static event and is removed in the Disposed handler, so the
            // static event does not keep a closed form referenced.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
            this.Disposed += new EventHandler(MaintenancePeriodDefinition_Disposed);
        }
        #endregion Constructors


        private void MaintenancePeriodDefinition_Load(object sender, EventArgs e)
        {

            dteStart.DateTime = DateTime.Today;
            dteEnd.DateTime = DateTime.Today.AddDays(1);

            // The returned text is split at its first colon into hour and minutes. A value without
            // a colon makes IndexOf return -1 and Substring throw, and Load has no try/catch
            // around this.
            string StartTime = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "DefaultArrivalTime", "VALUE", "11:00", true);

            speStartHour.Text = StartTime.Substring(0, StartTime.IndexOf(":"));
            speStartMinutes.Text = StartTime.Substring(StartTime.IndexOf(":") + 1);

            string EndTime = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "DefaultDepartureTime", "VALUE", "9:30", true);

            speEndHour.Text = EndTime.Substring(0, EndTime.IndexOf(":"));
            speEndMinutes.Text = EndTime.Substring(EndTime.IndexOf(":") + 1);
        }


        private void simpleButton1_Click(object sender, EventArgs e)
        {

            this.Close();
        }

        private void btnAddMaintenancePeriod_Click(object sender, EventArgs e)
        {
            try
            {

                // This compares only the two editor values before any hours are added, and the
                // start must be strictly earlier. A start and end on the same day fail with
                // message 901 even when the times differ, because Compare returns 0.
                if (DateTime.Compare(Convert.ToDateTime(dteStart.DateTime, BIG.Static.BIG.ITCultureInfo()), Convert.ToDateTime(dteEnd.DateTime, BIG.Static.BIG.ITCultureInfo())) < 0)
                {
                    BIG.Database.Classes.SelraLio MaintenancePeriod = new BIG.Database.Classes.SelraLio(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

                    MaintenancePeriod.IDEnvironment = CurrentEnvironment.ID;


                    // Times are added as offsets to the editor dates, which Load sets to midnight.
                    // Designer limits keep hours at 0 to 23 and minutes in steps of 15 up to 45.
                    // Example: start on the 10th at 11:00 and end on the 11th at 9:30 give the
                    // range 10th 11:00 to 11th 09:30.
                    DateTime StartRange = dteStart.DateTime.AddHours(Convert.ToInt32(speStartHour.Text)).AddMinutes(Convert.ToInt32(speStartMinutes.Text));
                    DateTime EndRange = dteEnd.DateTime.AddHours(Convert.ToInt32(speEndHour.Text)).AddMinutes(Convert.ToInt32(speEndMinutes.Text));


                    if (Globals.BigQuery.ReservationCanBeBooked(StartRange, EndRange, CurrentEnvironment.ID, -1, BIG.Static.Enum.ReservationState.Maintenance))
                    {
                        MaintenancePeriod.Allday = false;
                        MaintenancePeriod.ArrivalDate = dteStart.DateTime.AddHours(Convert.ToInt32(speStartHour.Text)).AddMinutes(Convert.ToInt32(speStartMinutes.Text));
                        MaintenancePeriod.DepartureDate = dteEnd.DateTime.AddHours(Convert.ToInt32(speEndHour.Text)).AddMinutes(Convert.ToInt32(speEndMinutes.Text));
                        MaintenancePeriod.State = BIG.Static.Enum.ReservationState.Maintenance;
                        
                        MaintenancePeriod.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3);


                        Array.Resize(ref MaintenanceAdded, MaintenanceAdded.Length + 1);
                        MaintenanceAdded[MaintenanceAdded.Length - 1] = MaintenancePeriod;

                        this.Close();

                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(900, "Impossibile bloccare la stanza poichè nel periodo specificato sono presenti delle prenotazioni"));
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(901, "Data di Fine Periodo minore a quella di Inizio Periodo!!!"));
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with code 99 and shown only when DEBUG is set. The form
                // stays open and nothing is appended.
                Globals.BigLogger.Log(99, this.GetType().Name, "btnAddMaintenancePeriod_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        protected virtual void ml_UpdateControls()
        {

        }

        public void MaintenancePeriodDefinition_Disposed(object sender, EventArgs e)
        {
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
        }
    }
}
