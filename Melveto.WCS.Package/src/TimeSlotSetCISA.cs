/*
 * Shows and seeds a weekly schedule for one BIGTimeSlotDB record: four rows, each with seven day
 * cells and two start/end time pairs. The constructor loads the record by ID, or creates and saves
 * a new one with four rows. It then builds two lookup maps: GUIButtons from (row, day) to a cell
 * panel, and GUITimes from row to its four time boxes. LoadCustomTimeSlot, called from
 * TimeSlot_Load, passes rows 0–3 to LoadSingleTimeSlot, which reads TimeSlots1 through those maps
 * to color cells, store each day's flag in the panel's Tag and write HH:mm text, so the
 * constructor must finish filling the maps first. All methods except btnEsc_Click catch their own
 * exceptions, log them with code 99 and show a message box only when Globals.DEBUG is set.
 */
namespace Melveto.WCS.Package
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using DevExpress.XtraBars.Ribbon;
	using DevExpress.XtraGrid.Columns;
	using System.Collections.Generic;
	using DevExpress.XtraEditors;
	using System.Collections;
	using DevExpress.XtraGrid.Views.Grid;
	using BIG.Database.Classes;

	public partial class TimeSlotSetCISA : DevExpress.XtraBars.Ribbon.RibbonForm
	{
	    private readonly List<BIGTimeSlotDB> allTimeSlots = new List<BIGTimeSlotDB>();
        private Hashtable ObjectIDTimeSlot = new Hashtable();

        private DevExpress.XtraGrid.Columns.GridColumn grdDefinedTimeSlot_Col_Guid = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdDefinedTimeSlot_Col_Name = new DevExpress.XtraGrid.Columns.GridColumn();

        public const int grdDefinedTimeSlot_Col_Guid_Index = 0;
        public const int grdDefinedTimeSlot_Col_Name_Index = 1;


        /// <summary>
        /// The schedule record edited by this form; after construction it holds either the record
        /// loaded by ID or a newly created and saved one, or stays null if the constructor threw
        /// before assigning it.
        /// </summary>
        public BIGTimeSlotDB CurrentTimeSlot;
        /// <summary>
        /// Public result flag; btnEsc_Click sets it to false just before closing.
        /// </summary>
        public bool Confirmation;

	    private BIGTimeSlotDB previousTimeSlot;
        /// <summary>
        /// Maps (row 0–3, day index 0–6) to that day's cell panel. The day order is Monday,
        /// Tuesday, Thursday, Wednesday, Friday, Saturday, Sunday: index 2 is Thursday and 3 is
        /// Wednesday, matching the ActiveOn checks in LoadSingleTimeSlot, so both places must
        /// change together. Once loaded, each panel's Tag holds its day's active flag as a bool.
        /// </summary>
        private readonly Dictionary<Tuple<int, int>, XtraScrollableControl> GUIButtons = new Dictionary<Tuple<int, int>, XtraScrollableControl>();
        /// <summary>
        /// Maps row 0–3 to its four time boxes in the order first start, first end, second start,
        /// second end; LoadSingleTimeSlot fills them from StartTime, EndTime, StartTime2 and
        /// EndTime2 in that order.
        /// </summary>
        private readonly Dictionary<int, Tuple<TextEdit, TextEdit, TextEdit, TextEdit>> GUITimes = new Dictionary<int, Tuple<TextEdit, TextEdit, TextEdit, TextEdit>>();

        private System.ComponentModel.IContainer components;
        private RibbonControl ribbon;
        private PanelControl clientPanel;
        private PanelControl pnButtons;
        private SimpleButton btnConfirmation;
        private RibbonStatusBar ribbonStatusBar;
        private LabelControl lblCISATS1F2end;
        private TextEdit txtCISATS1F2end;
        private LabelControl lblCISATS1F2start;
        private PanelControl panelControl1;
        private XtraScrollableControl pcMondayTS1;
        private LabelControl lblMondayTS1;
        private TextEdit txtCISATS1F2start;
        private PanelControl panelControl2;
        private XtraScrollableControl pcTuesdayTS1;
        private LabelControl lblTuesdayTS1;
        private LabelControl lblCISATS1F1;
        private PanelControl panelControl3;
        private XtraScrollableControl pcThursdayS1;
        private LabelControl lblThursdayTS1;
        private LabelControl lblCISATS1F1end;
        private PanelControl panelControl4;
        private XtraScrollableControl pcWednesdayTS1;
        private LabelControl lblWednesdayTS1;
        private TextEdit txtCISATS1F1end;
        private PanelControl panelControl5;
        private XtraScrollableControl pcFridayTS1;
        private LabelControl lblFridayTS1;
        private LabelControl lblCISATS1F1start;
        private PanelControl panelControl6;
        private XtraScrollableControl pcSaturdayTS1;
        private LabelControl lblSaturdayTS1;
        private TextEdit txtCISATS1F1start;
        private PanelControl panelControl7;
        private XtraScrollableControl pcSundayTS1;
        private LabelControl lblSundayTS1;
        private LabelControl lblCISATS1F2;
        private GridView gridView1;
        private LabelControl lblCISATS2F2end;
        private TextEdit txtCISATS2F2end;
        private LabelControl lblCISATS2F2start;
        private PanelControl panelControl8;
        private XtraScrollableControl pcMondayTS2;
        private LabelControl lblMondayTS2;
        private TextEdit txtCISATS2F2start;
        private PanelControl panelControl9;
        private XtraScrollableControl pcTuesdayTS2;
        private LabelControl lblTuesdayTS2;
        private LabelControl lblCISATS2F1;
        private PanelControl panelControl10;
        private XtraScrollableControl pcThursdayTS2;
        private LabelControl lblThursdayTS2;
        private LabelControl lblCISATSF1end;
        private PanelControl panelControl11;
        private XtraScrollableControl pcWednesdayTS2;
        private LabelControl lblWednesdayTS2;
        private TextEdit txtCISATS2F1end;
        private PanelControl panelControl12;
        private XtraScrollableControl pcFridayTS2;
        private LabelControl lblFridayTS2;
        private LabelControl lblCISATS2F1start;
        private PanelControl panelControl13;
        private XtraScrollableControl pcSaturdayTS2;
        private LabelControl lblSaturdayTS2;
        private TextEdit txtCISATS2F1start;
        private PanelControl panelControl14;
        private XtraScrollableControl pcSundayTS2;
        private LabelControl lblSundayTS2;
        private LabelControl lblCISATS2F2;
        private LabelControl labelControl15;
        private LabelControl labelControl1;
        private TextEdit txtCISATS4F2end;
        private TextEdit txtCISATS3F2end;
        private LabelControl labelControl16;
        private PanelControl panelControl22;
        private XtraScrollableControl pcMondayTS4;
        private LabelControl lblMondayTS4;
        private TextEdit txtCISATS4F2start;
        private PanelControl panelControl23;
        private XtraScrollableControl pcTuesdayTS4;
        private LabelControl lblTuesdayTS4;
        private LabelControl lblCISATS1F4;
        private LabelControl labelControl2;
        private PanelControl panelControl24;
        private XtraScrollableControl pcWednesdayTS4;
        private LabelControl lblWednesdayTS4;
        private LabelControl labelControl21;
        private PanelControl panelControl15;
        private XtraScrollableControl pcMondayTS3;
        private LabelControl lblMondayTS3;
        private PanelControl panelControl25;
        private XtraScrollableControl pcThursdayTS4;
        private LabelControl lblThursdayTS4;
        private TextEdit txtCISATS4F1end;
        private TextEdit txtCISATS3F2start;
        private PanelControl panelControl26;
        private XtraScrollableControl pcFridayTS4;
        private LabelControl lblFridayTS4;
        private LabelControl labelControl24;
        private PanelControl panelControl16;
        private XtraScrollableControl pcTuesdayTS3;
        private LabelControl lblTuesdayTS3;
        private PanelControl panelControl27;
        private XtraScrollableControl pcSaturdayTS4;
        private LabelControl lblSaturdayTS4;
        private LabelControl lblCISATS1F3;
        private TextEdit txtCISATS4F1start;
        private PanelControl panelControl28;
        private XtraScrollableControl pcSundayTS4;
        private LabelControl lblSundayTS4;
        private PanelControl panelControl17;
        private XtraScrollableControl pcWednesdayTS3;
        private LabelControl lblWednesdayTS3;
        private LabelControl lblCISATS2F4;
        private LabelControl labelControl7;
        private PanelControl panelControl18;
        private XtraScrollableControl pcThursdayTS3;
        private LabelControl lblThursdayTS3;
        private TextEdit txtCISATS3F1end;
        private PanelControl panelControl19;
        private XtraScrollableControl pcFridayTS3;
        private LabelControl lblFridayTS3;
        private LabelControl labelControl10;
        private PanelControl panelControl20;
        private XtraScrollableControl pcSaturdayTS3;
        private LabelControl lblSaturdayTS3;
        private TextEdit txtCISATS3F1start;
        private PanelControl panelControl21;
        private XtraScrollableControl pcSundayTS3;
        private LabelControl lblSundayTS3;
        private LabelControl lblCISATS2F3;
        private LabelControl labelControl6;
        private LabelControl labelControl5;
        private LabelControl labelControl4;
        private LabelControl labelControl3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private SimpleButton btnEsc;

		/// <summary>
		/// IDTimeSlot selects the record to edit; a failure anywhere in the try is logged and the
		/// form is still constructed with whatever state was built up to that point.
		/// </summary>
		public TimeSlotSetCISA(int IDTimeSlot)
		{
            InitializeComponent();

            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

			try
			{
                // bFind stays false both for ID 1, which is never looked up, and when
                // GetTimeSlotByID reports no match; both cases fall through to creating a new
                // record.
                bool bFind = false;
                if (IDTimeSlot != 1)
                    bFind = Globals.BigQuery.GetTimeSlotByID(IDTimeSlot, out CurrentTimeSlot);
                if(!bFind)
                {
                    // The new record is saved under the logged-in user's name before any row
                    // exists, and saved again once its four rows are filled.
                    CurrentTimeSlot = new BIGTimeSlotDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, true);
                    CurrentTimeSlot.SaveChanges(Globals.CurrentUserLogged.Username);

                    // Four rows are added so TimeSlots1 can be indexed 0–3 below and by
                    // LoadCustomTimeSlot; the loop assumes these calls leave the new rows at
                    // exactly those indexes.
                    CurrentTimeSlot.AddNewTimeSlot1();
                    CurrentTimeSlot.AddNewTimeSlot1();
                    CurrentTimeSlot.AddNewTimeSlot1();
                    CurrentTimeSlot.AddNewTimeSlot1();

                    // Row 0 becomes active on all seven days from 00:00 to 23:45, and rows 1–3
                    // become inactive on every day with the same window. Each row is saved on its
                    // own before the parent is saved again. The 2010-01-01 date part never reaches
                    // the screen, because LoadSingleTimeSlot reads only hour and minute.
                    for(int i=0; i<4; i++)
                        if (i == 0)
                        {
                            CurrentTimeSlot.TimeSlots1[i].ActiveOnMonday = true;
                            CurrentTimeSlot.TimeSlots1[i].ActiveOnTuesday = true;
                            CurrentTimeSlot.TimeSlots1[i].ActiveOnThursday = true;
                            CurrentTimeSlot.TimeSlots1[i].ActiveOnFriday = true;
                            CurrentTimeSlot.TimeSlots1[i].ActiveOnWednesday = true;
                            CurrentTimeSlot.TimeSlots1[i].ActiveOnSaturday = true;
                            CurrentTimeSlot.TimeSlots1[i].ActiveOnSunday = true;
                            CurrentTimeSlot.TimeSlots1[i].StartTime = new DateTime(2010, 1, 1, 0, 0, 0);
                            CurrentTimeSlot.TimeSlots1[i].EndTime = new DateTime(2010, 1, 1, 23, 45, 0);
                            CurrentTimeSlot.TimeSlots1[i].SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                        else
                        {
                            CurrentTimeSlot.TimeSlots1[i].ActiveOnMonday = false;
                            CurrentTimeSlot.TimeSlots1[i].ActiveOnTuesday = false;
                            CurrentTimeSlot.TimeSlots1[i].ActiveOnThursday = false;
                            CurrentTimeSlot.TimeSlots1[i].ActiveOnFriday = false;
                            CurrentTimeSlot.TimeSlots1[i].ActiveOnWednesday = false;
                            CurrentTimeSlot.TimeSlots1[i].ActiveOnSaturday = false;
                            CurrentTimeSlot.TimeSlots1[i].ActiveOnSunday = false;
                            CurrentTimeSlot.TimeSlots1[i].StartTime = new DateTime(2010, 1, 1, 0, 0, 0);
                            CurrentTimeSlot.TimeSlots1[i].EndTime = new DateTime(2010, 1, 1, 23, 45, 0);
                            CurrentTimeSlot.TimeSlots1[i].SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                    CurrentTimeSlot.SaveChanges(Globals.CurrentUserLogged.Username);
                }

			    // Assigned after both branches, so it always ends up equal to CurrentTimeSlot,
			    // whether that was loaded or newly created.
			    previousTimeSlot = CurrentTimeSlot;

                // Dictionary.Add throws on a duplicate key, which jumps to the catch and leaves
                // the remaining map entries and label tags unset; LoadSingleTimeSlot would then
                // fail its lookups and only log them.
                GUIButtons.Add(new Tuple<int, int>(0, 0), this.pcMondayTS1);
                GUIButtons.Add(new Tuple<int, int>(0, 1), this.pcTuesdayTS1);
                GUIButtons.Add(new Tuple<int, int>(0, 2), this.pcThursdayS1);
			    GUIButtons.Add(new Tuple<int, int>(0, 3), this.pcWednesdayTS1);
			    GUIButtons.Add(new Tuple<int, int>(0, 4), this.pcFridayTS1);
			    GUIButtons.Add(new Tuple<int, int>(0, 5), this.pcSaturdayTS1);
			    GUIButtons.Add(new Tuple<int, int>(0, 6), this.pcSundayTS1);

                GUIButtons.Add(new Tuple<int, int>(1, 0), this.pcMondayTS2);
                GUIButtons.Add(new Tuple<int, int>(1, 1), this.pcTuesdayTS2);
                GUIButtons.Add(new Tuple<int, int>(1, 2), this.pcThursdayTS2);
                GUIButtons.Add(new Tuple<int, int>(1, 3), this.pcWednesdayTS2);
                GUIButtons.Add(new Tuple<int, int>(1, 4), this.pcFridayTS2);
                GUIButtons.Add(new Tuple<int, int>(1, 5), this.pcSaturdayTS2);
                GUIButtons.Add(new Tuple<int, int>(1, 6), this.pcSundayTS2);

                GUIButtons.Add(new Tuple<int, int>(2, 0), this.pcMondayTS3);
                GUIButtons.Add(new Tuple<int, int>(2, 1), this.pcTuesdayTS3);
                GUIButtons.Add(new Tuple<int, int>(2, 2), this.pcThursdayTS3);
                GUIButtons.Add(new Tuple<int, int>(2, 3), this.pcWednesdayTS3);
                GUIButtons.Add(new Tuple<int, int>(2, 4), this.pcFridayTS3);
                GUIButtons.Add(new Tuple<int, int>(2, 5), this.pcSaturdayTS3);
                GUIButtons.Add(new Tuple<int, int>(2, 6), this.pcSundayTS3);

                GUIButtons.Add(new Tuple<int, int>(3, 0), this.pcMondayTS4);
                GUIButtons.Add(new Tuple<int, int>(3, 1), this.pcTuesdayTS4);
                GUIButtons.Add(new Tuple<int, int>(3, 2), this.pcThursdayTS4);
                GUIButtons.Add(new Tuple<int, int>(3, 3), this.pcWednesdayTS4);
                GUIButtons.Add(new Tuple<int, int>(3, 4), this.pcFridayTS4);
                GUIButtons.Add(new Tuple<int, int>(3, 5), this.pcSaturdayTS4);
                GUIButtons.Add(new Tuple<int, int>(3, 6), this.pcSundayTS4);

                // Item1–Item4 are written by position in LoadSingleTimeSlot, so each row's tuple
                // must list its boxes as first start, first end, second start, second end.
                GUITimes.Add(0, new Tuple<TextEdit, TextEdit, TextEdit, TextEdit>(txtCISATS1F1start, txtCISATS1F1end, txtCISATS1F2start, txtCISATS1F2end));
                GUITimes.Add(1, new Tuple<TextEdit, TextEdit, TextEdit, TextEdit>(txtCISATS2F1start, txtCISATS2F1end, txtCISATS2F2start, txtCISATS2F2end));
                GUITimes.Add(2, new Tuple<TextEdit, TextEdit, TextEdit, TextEdit>(txtCISATS3F1start, txtCISATS3F1end, txtCISATS3F2start, txtCISATS3F2end));
                GUITimes.Add(3, new Tuple<TextEdit, TextEdit, TextEdit, TextEdit>(txtCISATS4F1start, txtCISATS4F1end, txtCISATS4F2start, txtCISATS4F2end));

                // Each day label's Tag points to its own cell panel, so code holding a label can
                // reach the cell it names.
                this.lblMondayTS1.Tag = pcMondayTS1;
                this.lblTuesdayTS1.Tag = pcTuesdayTS1;
                this.lblThursdayTS1.Tag = pcThursdayS1;
                this.lblWednesdayTS1.Tag = pcWednesdayTS1;
                this.lblFridayTS1.Tag = pcFridayTS1;
                this.lblSaturdayTS1.Tag = pcSaturdayTS1;
                this.lblSundayTS1.Tag = pcSundayTS1;

                this.lblMondayTS2.Tag = pcMondayTS2;
                this.lblTuesdayTS2.Tag = pcTuesdayTS2;
                this.lblThursdayTS2.Tag = pcThursdayTS2;
                this.lblWednesdayTS2.Tag = pcWednesdayTS2;
                this.lblFridayTS2.Tag = pcFridayTS2;
                this.lblSaturdayTS2.Tag = pcSaturdayTS2;
                this.lblSundayTS2.Tag = pcSundayTS2;

                this.lblMondayTS3.Tag = pcMondayTS3;
                this.lblTuesdayTS3.Tag = pcTuesdayTS3;
                this.lblWednesdayTS3.Tag = pcWednesdayTS3;
                this.lblThursdayTS3.Tag = pcThursdayTS3;
                this.lblFridayTS3.Tag = pcFridayTS3;
                this.lblSaturdayTS3.Tag = pcSaturdayTS3;
                this.lblSundayTS3.Tag = pcSundayTS3;

                this.lblMondayTS4.Tag = pcMondayTS4;
                this.lblTuesdayTS4.Tag = pcTuesdayTS4;
                this.lblWednesdayTS4.Tag = pcWednesdayTS4;
                this.lblThursdayTS4.Tag = pcThursdayTS4;
                this.lblFridayTS4.Tag = pcFridayTS4;
                this.lblSaturdayTS4.Tag = pcSaturdayTS4;
                this.lblSundayTS4.Tag = pcSundayTS4;
			}
            catch (Exception ex)
            {
                // Logged under the type name with the tag TimeSlotSet; the constructor still
                // returns normally, so the form can open with partly filled maps or a null
                // CurrentTimeSlot.
                Globals.BigLogger.Log(99, this.GetType().Name, "TimeSlotSet", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }

            // Subscribed outside the try, so the handler is attached even when the setup above
            // failed.
            MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;
		}

		/// <summary>
		/// Fills the cells and time boxes from CurrentTimeSlot; any exception is logged under
		/// TimeSlot_Load instead of being thrown to the caller.
		/// </summary>
		private void TimeSlot_Load(object sender, System.EventArgs e)
        {
            try
            {
            	LoadCustomTimeSlot();
            }
            catch(Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "TimeSlot_Load", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
		}



		/// <summary>
        /// LOAD TIME SLOT TABLE
		/// </summary>

        private void LoadSingleTimeSlot(int k)
        {
            // Paints row k from TimeSlots1[k]. A null list, or one with k or fewer entries, leaves
            // the row untouched and logs nothing. With k of 4 or more and enough entries, the map
            // lookups throw KeyNotFoundException, which is caught and logged.
            try
            {
                if(CurrentTimeSlot.TimeSlots1 != null)
                    if (CurrentTimeSlot.TimeSlots1.Count > k)
                    {
                        // Only an active day gets Globals.ColorSelectionTimeSlot; an inactive day
                        // keeps whatever BackColor the panel already has. The Tag is written for
                        // every day, true or false.
                        if (CurrentTimeSlot.TimeSlots1[k].ActiveOnMonday)
                            GUIButtons[new Tuple<int, int>(k, 0)].BackColor = Globals.ColorSelectionTimeSlot;
                        GUIButtons[new Tuple<int, int>(k, 0)].Tag = CurrentTimeSlot.TimeSlots1[k].ActiveOnMonday;

                        if (CurrentTimeSlot.TimeSlots1[k].ActiveOnTuesday)
                            GUIButtons[new Tuple<int, int>(k, 1)].BackColor = Globals.ColorSelectionTimeSlot;
                        GUIButtons[new Tuple<int, int>(k, 1)].Tag = CurrentTimeSlot.TimeSlots1[k].ActiveOnTuesday;

                        if (CurrentTimeSlot.TimeSlots1[k].ActiveOnThursday)
                            GUIButtons[new Tuple<int, int>(k, 2)].BackColor = Globals.ColorSelectionTimeSlot;
                        GUIButtons[new Tuple<int, int>(k, 2)].Tag = CurrentTimeSlot.TimeSlots1[k].ActiveOnThursday;

                        if (CurrentTimeSlot.TimeSlots1[k].ActiveOnWednesday)
                            GUIButtons[new Tuple<int, int>(k, 3)].BackColor = Globals.ColorSelectionTimeSlot;
                        GUIButtons[new Tuple<int, int>(k, 3)].Tag = CurrentTimeSlot.TimeSlots1[k].ActiveOnWednesday;

                        if (CurrentTimeSlot.TimeSlots1[k].ActiveOnFriday)
                            GUIButtons[new Tuple<int, int>(k, 4)].BackColor = Globals.ColorSelectionTimeSlot;
                        GUIButtons[new Tuple<int, int>(k, 4)].Tag = CurrentTimeSlot.TimeSlots1[k].ActiveOnFriday;

                        if (CurrentTimeSlot.TimeSlots1[k].ActiveOnSaturday)
                            GUIButtons[new Tuple<int, int>(k, 5)].BackColor = Globals.ColorSelectionTimeSlot;
                        GUIButtons[new Tuple<int, int>(k, 5)].Tag = CurrentTimeSlot.TimeSlots1[k].ActiveOnSaturday;

                        if (CurrentTimeSlot.TimeSlots1[k].ActiveOnSunday)
                            GUIButtons[new Tuple<int, int>(k, 6)].BackColor = Globals.ColorSelectionTimeSlot;
                        GUIButtons[new Tuple<int, int>(k, 6)].Tag = CurrentTimeSlot.TimeSlots1[k].ActiveOnSunday;


                        // Hour and minute are each padded to two digits and joined by a colon:
                        // 9:05 becomes "09:05" and 23:45 stays "23:45". Seconds and the date part
                        // are dropped.
                        GUITimes[k].Item1.Text = CurrentTimeSlot.TimeSlots1[k].StartTime.Hour.ToString().PadLeft(2, '0') + ":" + CurrentTimeSlot.TimeSlots1[k].StartTime.Minute.ToString().PadLeft(2, '0');
                        GUITimes[k].Item2.Text = CurrentTimeSlot.TimeSlots1[k].EndTime.Hour.ToString().PadLeft(2, '0') + ":" + CurrentTimeSlot.TimeSlots1[k].EndTime.Minute.ToString().PadLeft(2, '0');
                        // The second pair comes from StartTime2 and EndTime2, which the
                        // constructor does not set for new records, so those boxes show whatever a
                        // fresh object holds.
                        GUITimes[k].Item3.Text = CurrentTimeSlot.TimeSlots1[k].StartTime2.Hour.ToString().PadLeft(2, '0') + ":" + CurrentTimeSlot.TimeSlots1[k].StartTime2.Minute.ToString().PadLeft(2, '0');
                        GUITimes[k].Item4.Text = CurrentTimeSlot.TimeSlots1[k].EndTime2.Hour.ToString().PadLeft(2, '0') + ":" + CurrentTimeSlot.TimeSlots1[k].EndTime2.Minute.ToString().PadLeft(2, '0');
                    }
            }
            catch(Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadSingleTimeSlot", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        private void LoadCustomTimeSlot()
        {
            /// Set the graphics for the custom time slots
            try
            {
                // Rows 0–3 match the four rows the constructor creates and the row keys of
                // GUIButtons and GUITimes. LoadSingleTimeSlot catches its own errors, so a failing
                // row does not stop the rows after it.
                for (var i = 0; i < 4; i++)
                    LoadSingleTimeSlot(i);
            }
            catch(Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadCustomTimeSlot", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
		}

        /// <summary>
        /// When CurrentTimeSlot.TimeSlot24 is non-null, turns the seven row-0 cells white and sets
        /// their Tags to false; rows 1–3 are left as they are. The guard tests TimeSlot24, not
        /// TimeSlots1. With a null CurrentTimeSlot the property access throws, and the exception is
        /// caught and logged.
        /// </summary>
        private void ResetCustomTimeSlot()
        {
            /// Reset the custom time slot table
            try
            {
                if (CurrentTimeSlot.TimeSlot24 != null)
                {
                    pcMondayTS1.BackColor = Color.White;
                    pcTuesdayTS1.BackColor = Color.White;
                    pcThursdayS1.BackColor = Color.White;
                    pcWednesdayTS1.BackColor = Color.White;
                    pcFridayTS1.BackColor = Color.White;
                    pcSaturdayTS1.BackColor = Color.White;
                    pcSundayTS1.BackColor = Color.White;

                    pcMondayTS1.Tag = false;
                    pcTuesdayTS1.Tag = false;
                    pcThursdayS1.Tag = false;
                    pcWednesdayTS1.Tag = false;
                    pcFridayTS1.Tag = false;
                    pcSaturdayTS1.Tag = false;
                    pcSundayTS1.Tag = false;
                }
            }
            catch(Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "ResetCustomTimeSlot", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
		}

        /// <summary>
        /// Closes with Confirmation set to false; nothing here undoes saves made earlier, such as
        /// the new record and rows the constructor created.
        /// </summary>
        private void btnEsc_Click(object sender, System.EventArgs e)
        {
            Confirmation = false;
            this.Close();
        }
    }
}
