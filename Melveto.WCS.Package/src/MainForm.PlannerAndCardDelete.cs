/*
 * Shows stored reservations as appointments on a DevExpress timeline scheduler, with one resource
 * row per room, and configures that timeline and a day scheduler. It also keeps a grid's top row
 * in line with a scroll bar, and handles deleting the loaded customer's card and the customer's
 * state afterwards. LoadBookingPlanner clears and refills PlannerStorage inside a
 * BeginUpdate/EndUpdate batch. It resets the shared ObjTempAptPlanner list and ObjTempAptCounter
 * on every reload. btnDeleteCard_Click works on the form's CustomerLoaded and CardLoaded objects.
 * After deleting the card, it reloads the card grid and decides the new customer state from how
 * many card columns and booked rooms remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melveto.WCS.Package;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using Melveto.Classes;
using DevExpress.XtraScheduler;
using DevExpress.XtraBars;
using System.IO;
using System.Xml.Serialization;
using Licence_TypeVersion = Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion;

namespace Melveto.WCS.Package
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Rebuilds every planner appointment from the reservations query. Maintenance reservations
        /// locked by another user or machine are skipped, and so is any reservation whose departure
        /// is two or more days before today. The out flag reports whether a checked-in reservation
        /// is past its departure date. When IDEnvCust is positive, the appointment whose
        /// reservation ID equals it is selected at the end.
        /// </summary>
        private void LoadBookingPlanner(int IDEnvCust, out bool ShowOvertimeMessagge)
        {
            // Assigned first so the out parameter has a value on every path; if an exception stops
            // the loop, it keeps whatever value it had reached.
            ShowOvertimeMessagge = false;
            // Tracks whether BeginUpdate is open, so the catch block calls EndUpdate only when a
            // batch is still open.
            bool PlannerUpdateOpen = false;
            try
            {
                bool OkCustomerLock = true;
                Appointment AppointmentSelected = null; 
                List<SelraLio> ReservationsList = null;
                // Starts as an appointment that is never added to storage; it is replaced only
                // when a reservation ID matches IDEnvCust, so the selection call at the end gets
                // this object when nothing matches.
                AppointmentSelected = PlannerStorage.CreateAppointment(AppointmentType.Normal);
                // Ordering by ISNULL(ID_SUITE_RESERVATION,0) puts reservations with no suite link
                // (null or 0) before linked ones. This way a main reservation registers its
                // subject in SuiteRoomReservation before the rooms that copy it are read.
                Globals.BigQuery.GetReservationByWhereClause(string.Format(@"STATE!='{0}' AND STATE!='{1}' ORDER BY ISNULL(ID_SUITE_RESERVATION,0)",
                                                                                EnumToString.ReservationStateAsString(ReservationState.Archived),
                                                                                EnumToString.ReservationStateAsString(ReservationState.Archived)),
                                                                                out ReservationsList);
                // Batches all the storage changes below into one refresh, which EndUpdate applies.
                PlannerStorage.BeginUpdate();
                PlannerUpdateOpen = true;
                PlannerStorage.Appointments.Clear();
                // The scroll bar returns to the first resource; it is set again from the timeline
                // once loading ends.
                PlannerResourcesScrool.Value = 0;
                PlannerStorage.RefreshData();
                // The maintenance list and the temporary-name counter restart on every reload, so
                // labels begin again at "Temp 1".
                ObjTempAptPlanner.Clear();
                ObjTempAptCounter = 1;
                // Maps a main reservation's ID to the subject text of its appointment, so rooms
                // linked to it through IDSuiteReservation show the same subject.
                Hashtable SuiteRoomReservation = new Hashtable();
                for (int Index = 0; Index < ReservationsList.Count; Index++)
                {
                    // Reset for each reservation; only a locked maintenance reservation can turn
                    // it false.
                    OkCustomerLock = true;
                    if (ReservationsList[Index].State == ReservationState.Maintenance)
                    {
                        // Controllo che la stanza non sia in stato lock
                        string sUsername = null, sMachineName = null;
                        // Lock check: empty user and machine means the room is not locked and is
                        // shown. A lock held by the current user on this machine is also shown.
                        // Any other lock hides the reservation; for example, the same user on a
                        // different machine is hidden.
                        Globals.BigQuery.GetEnvironmentLockedInfoByID(ReservationsList[Index].IDEnvironment, out sUsername, out sMachineName);
                        if ((sUsername == "") && (sMachineName == ""))
                        {
                            OkCustomerLock = true;
                        }
                        else if ((sUsername != Globals.CurrentUserLogged.Username) || (sMachineName != Environment.MachineName))
                        {
                            OkCustomerLock = false;
                        }
                        else
                        {
                            OkCustomerLock = true;
                        }
                    }
                    if (OkCustomerLock)
                    {
                        if (ReservationsList[Index].State == ReservationState.CheckIn)
                        {
                            // DepartureDate carries a time, while today's date is at midnight. A
                            // departure at 11:00 on day D is not overdue on day D, but on day D+1
                            // midnight is later, so the flag is set.
                            if (DateTime.Compare(DateTime.Now.Date, ReservationsList[Index].DepartureDate) > 0)
                            {
                                ShowOvertimeMessagge = true;
                            }
                        }
                        // Keeps future departures, since the difference is negative, and those
                        // less than two days back. Example: a departure at 11:00 on day D, seen on
                        // day D+2, gives 1.54 days and is kept. On day D+3 it gives 2.54 days and
                        // is dropped.
                        if ((DateTime.Now.Date - ReservationsList[Index].DepartureDate).TotalDays < 2)
                        {
                            Appointment AppointmentEnv = PlannerStorage.CreateAppointment(AppointmentType.Normal);
                            string sSurnameCustomer = string.Empty;
                            CustomerStaffState StateCustomer = CustomerStaffState.Archived;
                            // The surname is read only for a real customer; otherwise the subject
                            // stays empty and StateCustomer stays Archived, so it can never count
                            // as Blocked.
                            if (ReservationsList[Index].IDCustomer > 0)
                            {
                                Globals.BigQuery.GetCustomerStaffSurnameAndStateByID(ReservationsList[Index].IDCustomer, out sSurnameCustomer, out StateCustomer);
                            }
                            AppointmentEnv.AllDay = false;
                            DateTime dArrivalDate = ReservationsList[Index].ArrivalDate;
                            AppointmentEnv.Start = dArrivalDate;
                            DateTime dDepartureDate = ReservationsList[Index].DepartureDate;
                            // An end equal to or before the start would give an empty or inverted
                            // bar. In that case the end becomes the day after arrival at
                            // Globals.DefaultDepartureTime.
                            if (AppointmentEnv.Start < dDepartureDate)
                            {
                                AppointmentEnv.End = dDepartureDate;
                            }
                            else
                            {
                                dArrivalDate = dArrivalDate.AddDays(1);
                                // DefaultDepartureTime is split at its first colon into hour and
                                // minutes, so "11:30" gives 11:30. A value without a colon makes
                                // Substring throw, and the whole load ends in the catch block.
                                AppointmentEnv.End = new DateTime(dArrivalDate.Year, dArrivalDate.Month, dArrivalDate.Day, Convert.ToInt32(Globals.DefaultDepartureTime.Substring(0, Globals.DefaultDepartureTime.IndexOf(':'))), Convert.ToInt32(Globals.DefaultDepartureTime.Substring(Globals.DefaultDepartureTime.IndexOf(':') + 1)), 0);
                            }


                            if (Globals.PlannerUseWorkingHours)
                            {
                                // With working hours on, an end at or after the closing hour moves
                                // to the next day at the opening hour. Example: with an end at
                                // 20:00, a closing hour of 18 and an opening hour of 8, the end
                                // becomes the next day at 08:00.
                                if (AppointmentEnv.End.Hour >= Globals.PlannerWorkingHoursEnd)
                                    AppointmentEnv.End = new DateTime(AppointmentEnv.End.AddDays(1).Year, AppointmentEnv.End.AddDays(1).Month, AppointmentEnv.End.AddDays(1).Day, Globals.PlannerWorkingHoursStart, 0, 0);
                            }

                            AppointmentEnv.Subject = sSurnameCustomer;
                            if (ReservationsList[Index].IDSuiteReservation < 1)
                            {
                                // Hashtable.Add throws if the same reservation ID arrives twice,
                                // which ends the load in the catch block.
                                SuiteRoomReservation.Add(ReservationsList[Index].ID, AppointmentEnv.Subject);
                            }
                            else
                            {
                                // If the main reservation was skipped by the lock or date filters,
                                // it is not in the map, and the linked room keeps its own surname.
                                if (SuiteRoomReservation.ContainsKey(ReservationsList[Index].IDSuiteReservation))
                                {
                                    AppointmentEnv.Subject = SuiteRoomReservation[ReservationsList[Index].IDSuiteReservation].ToString();
                                }
                            }
                            // Label keys by state: Archived 2, CheckIn 0 for a blocked customer
                            // and 3 otherwise, Maintenance 4, any other state 1.
                            if (ReservationsList[Index].State == ReservationState.Archived)
                            {
                                AppointmentEnv.LabelKey = 2;
                            }
                            else if (ReservationsList[Index].State == ReservationState.CheckIn)
                            {
                                if (StateCustomer == CustomerStaffState.Blocked)
                                {
                                    AppointmentEnv.LabelKey = 0;
                                }
                                else
                                {
                                    AppointmentEnv.LabelKey = 3;
                                }
                            }
                            else if (ReservationsList[Index].State == ReservationState.Maintenance)
                            {
                                AppointmentEnv.LabelKey = 4;
                                // Every shown maintenance reservation is kept in
                                // ObjTempAptPlanner, whether or not it is linked to a suite.
                                ObjTempAptPlanner.Add(ReservationsList[Index]);
                                if (ReservationsList[Index].IDSuiteReservation < 1)
                                {
                                    // Only unlinked maintenance reservations get a numbered name,
                                    // so three of them become "Temp 1", "Temp 2" and "Temp 3" in
                                    // query order.
                                    AppointmentEnv.Subject = "Temp " + ObjTempAptCounter.ToString();
                                    // Uses the indexer, not Add, because this ID was already added
                                    // with the surname above; the temporary name replaces it, and
                                    // linked rooms then copy "Temp n".
                                    SuiteRoomReservation[ReservationsList[Index].ID] = AppointmentEnv.Subject;
                                    ObjTempAptCounter += 1;
                                }
                            }
                            else
                            {
                                AppointmentEnv.LabelKey = 1;
                            }
                            // Places the appointment on the row of the room resource whose ID is
                            // the reservation's environment ID.
                            AppointmentEnv.ResourceId = ReservationsList[Index].IDEnvironment;
                            string Description = string.Empty;
                            // The description is an XML fragment with the reservation ID as an
                            // attribute and the suite link as an element. The customer element
                            // holds 0 for label key 1, "#" for label key 4, and the real customer
                            // ID otherwise.
                            if (Convert.ToInt32(AppointmentEnv.LabelKey) == 1)
                            {
                                Description = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ENVIRONMENT_CUSTOMER ID=\"" + ReservationsList[Index].ID.ToString() + "\"><ID_CUSTOMER>0</ID_CUSTOMER><ID_SUITE_RESERVATION>" + ReservationsList[Index].IDSuiteReservation.ToString() + "</ID_SUITE_RESERVATION></ENVIRONMENT_CUSTOMER>";
                            }
                            else if (Convert.ToInt32(AppointmentEnv.LabelKey) == 4)
                            {
                                Description = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ENVIRONMENT_CUSTOMER ID=\"" + ReservationsList[Index].ID.ToString() + "\"><ID_CUSTOMER>#</ID_CUSTOMER><ID_SUITE_RESERVATION>" + ReservationsList[Index].IDSuiteReservation.ToString() + "</ID_SUITE_RESERVATION></ENVIRONMENT_CUSTOMER>";
                            }
                            else
                            {
                                Description = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ENVIRONMENT_CUSTOMER ID=\"" + ReservationsList[Index].ID.ToString() + "\"><ID_CUSTOMER>" + ReservationsList[Index].IDCustomer.ToString() + "</ID_CUSTOMER><ID_SUITE_RESERVATION>" + ReservationsList[Index].IDSuiteReservation.ToString() + "</ID_SUITE_RESERVATION></ENVIRONMENT_CUSTOMER>";
                            }
                            AppointmentEnv.Description = Description;
                            // Every appointment gets status key 3.
                            AppointmentEnv.StatusKey = 3;

                            if (IDEnvCust > 0)
                            {
                                // IDEnvCust is compared with the reservation ID, not with the
                                // environment ID.
                                if (IDEnvCust == ReservationsList[Index].ID)
                                {
                                    AppointmentSelected = AppointmentEnv;
                                }
                            }
                            PlannerStorage.Appointments.Add(AppointmentEnv);
                        }
                    }
                    // Lets other UI events run between reservations while the storage is still
                    // inside the update batch.
                    Application.DoEvents();
                }
                PlannerStorage.EndUpdate();
                // Cleared right after EndUpdate so the catch block cannot close the batch a second
                // time.
                PlannerUpdateOpen = false;
                SuiteRoomReservation.Clear();
                SuiteRoomReservation = null;
                if (IDEnvCust > 0)
                {
                    // Selection happens after EndUpdate, once the appointments are committed to
                    // storage.
                    PlannerControl.TimelineView.SelectAppointment(AppointmentSelected);
                }
                // The grid and the scroll bar both follow the timeline's first visible resource,
                // so room rows stay aligned across the three controls.
                grdPlannerView.TopRowIndex = PlannerControl.Views.TimelineView.FirstVisibleResourceIndex;
                PlannerResourcesScrool.Value = PlannerControl.Views.TimelineView.FirstVisibleResourceIndex;

                if (ReservationsList != null)
                {
                    ReservationsList.Clear();
                }
                ReservationsList = null;
            }
            catch (Exception exc)
            {
                // Closes an open batch so the storage is not left in update mode; appointments
                // added before the failure stay in storage.
                if (PlannerUpdateOpen)
                    PlannerStorage.EndUpdate();
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// Sets up the timeline scheduler, which groups by room resource and starts one day before
        /// today. It turns off in-place editing, deletion and navigation buttons, hides appointment
        /// times, and uses Globals.PlannerRows rows per page with the whole day as work time. It
        /// then sets up the day scheduler with similar options and a 15-minute scale. Each call
        /// attaches the two day-scheduler event handlers again, so calling it twice makes each
        /// handler run twice per event.
        /// </summary>
        private void LoadSettingsPlanner()
        {
            try
            {

                PlannerControl.GroupType = SchedulerGroupType.Resource;
                PlannerControl.Views.TimelineView.GroupSeparatorWidth = 1;

                // Starts the view at yesterday so the previous day is visible next to today.
                PlannerControl.Start = DateTime.Today.AddDays(-1);


                if (Globals.ShowRoomDescriptionOnPlanner)
                {
                    // Room descriptions need taller resource headers, so CUSTOM_BOX_WIDTH is used
                    // as the height; otherwise the height is 80.
                    PlannerControl.OptionsView.ResourceHeaders.Height = CUSTOM_BOX_WIDTH;
                }
                else
                {
                    PlannerControl.OptionsView.ResourceHeaders.Height = 80;
                }
                // Captions are rotated because resource headers sit beside the rows in a timeline
                // grouped by resource.
                PlannerControl.OptionsView.ResourceHeaders.RotateCaption = true;
                PlannerControl.OptionsCustomization.AllowInplaceEditor = UsedAppointmentType.None;
                PlannerControl.OptionsView.NavigationButtons.Visibility = NavigationButtonVisibility.Never;
                PlannerControl.Views.TimelineView.AppointmentDisplayOptions.AppointmentHeight = 20;
                PlannerControl.Views.TimelineView.AppointmentDisplayOptions.EndTimeVisibility = AppointmentTimeVisibility.Never;
                PlannerControl.Views.TimelineView.AppointmentDisplayOptions.StartTimeVisibility = AppointmentTimeVisibility.Never;
                Globals.BigLogger.Log(99, "_____________ LoadSettingsPlanner Globals.PlannerRows = " + Globals.PlannerRows.ToString());
                // Sets how many room rows appear at once; the row count is logged at level 99 just
                // before this.
                PlannerControl.Views.TimelineView.ResourcesPerPage = Globals.PlannerRows;
                PlannerControl.Views.TimelineView.AppointmentDisplayOptions.SnapToCellsMode = AppointmentSnapToCellsMode.Never;
                PlannerControl.OptionsCustomization.AllowAppointmentDelete = UsedAppointmentType.None;

                TimeSpan WorkHourStart;
                WorkHourStart = new TimeSpan(0, 0, 0);
                // Work time from 00:00:00 to 23:59:59 makes the whole day count as working time on
                // the timeline.
                PlannerControl.Views.TimelineView.WorkTime.Start = WorkHourStart;

                TimeSpan WorkHourEnd;
                WorkHourEnd = new TimeSpan(23, 59, 59);
                PlannerControl.Views.TimelineView.WorkTime.End = WorkHourEnd;

                #region DayScheduler Setting
                DailyPlannerControl.OptionsCustomization.AllowInplaceEditor = UsedAppointmentType.None;
                DailyPlannerControl.OptionsView.NavigationButtons.Visibility = NavigationButtonVisibility.Never;
                DailyPlannerControl.Views.DayView.AppointmentDisplayOptions.AppointmentHeight = 20;
                DailyPlannerControl.Views.DayView.AppointmentDisplayOptions.EndTimeVisibility = AppointmentTimeVisibility.Never;
                DailyPlannerControl.Views.DayView.AppointmentDisplayOptions.StartTimeVisibility = AppointmentTimeVisibility.Never;
                DailyPlannerControl.Views.DayView.AppointmentDisplayOptions.StatusDisplayType = AppointmentStatusDisplayType.Never;
                DailyPlannerControl.Views.DayView.AppointmentDisplayOptions.TimeDisplayType = AppointmentTimeDisplayType.Text;
                DailyPlannerControl.Views.DayView.AppointmentDisplayOptions.ShowRecurrence = false;
                DailyPlannerControl.Views.DayView.AppointmentDisplayOptions.SnapToCellsMode = AppointmentSnapToCellsMode.Never;
                DailyPlannerControl.OptionsCustomization.AllowAppointmentDelete = UsedAppointmentType.None;
                DailyPlannerControl.InitAppointmentDisplayText += new DevExpress.XtraScheduler.AppointmentDisplayTextEventHandler(DailyPlannerControl_InitAppointmentDisplayText);
                DailyPlannerControl.VisibleIntervalChanged += new EventHandler(DailyPlannerControl_VisibleIntervalChanged);
                // Each day-view cell covers 15 minutes.
                DailyPlannerControl.Views.DayView.TimeScale = new TimeSpan(0, 15, 0);


                #endregion
                // Runs after ResourcesPerPage is set, which comes from Globals.PlannerRows.
                UpdateEnableVerticalScroll();

            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }

        }

        /// <summary>
        /// Moves the timeline to the scroll bar's position and aligns the grid's top row. Nothing
        /// happens while the scroll bar is hidden.
        /// </summary>
        private void PlannerResourcesScrool_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (PlannerResourcesScrool.Visible)
                {
                    PlannerControl.Views.TimelineView.FirstVisibleResourceIndex = PlannerResourcesScrool.Value;
                    // The index is read back from the timeline instead of reusing the scroll
                    // value, so the grid follows whatever index the timeline accepted.
                    grdPlannerView.TopRowIndex = PlannerControl.Views.TimelineView.FirstVisibleResourceIndex;
                }
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        private void PlannerControl_EditAppointmentFormShowing(object sender, AppointmentFormEventArgs e)
        {
            // Marks the event handled so the scheduler's built-in appointment edit form does not
            // open.
            e.Handled = true;
        }

        /// <summary>
        /// Deletes the loaded card of a saved, non-blocked customer, first removing it from the
        /// transponder if it was written to the bus. It then reloads the card grid. From the
        /// remaining card columns, booked-room rows, license type and customer type (IDType 1 or
        /// other), it sets the customer state and reconfigures the confirmation button, and in some
        /// branches the block button. Exceptions inside are only logged.
        /// </summary>
        private void btnDeleteCard_Click(object sender, EventArgs e)
        {
            // ID 0 or below means the customer has not been saved yet, so nothing is deleted.
            if (CustomerLoaded.ID > 0)
            {
                if (CustomerLoaded.State != CustomerStaffState.Blocked)
                {
                    try
                    {
                        if ((CardLoaded != null) && (CardLoaded.ID > 0))
                        {
                            if (CardLoaded.ID > 0)
                            {
                                // The transponder copy is removed before the database delete,
                                // while CardLoaded still holds the card.
                                if (CardLoaded.BusWritten)
                                {
                                    RemoveCardOnTransponder(CardLoaded, true);
                                }
                                CardLoaded.Delete(Globals.CurrentUserLogged.Username);
                                CardLoaded = null;
                                // Reloads the card grid with -1 so the column and row counts
                                // checked next reflect the state after the delete.
                                LoadCustomerCard(-1);
                                //Controllo se nessuna array delle carte e della prenotazioni non sono state associate e serve per rendere di nuovo visibile il bottone di conferma per associare delle altre carte
                                if ((grdCustomerCardView.Columns.Count == 0) && (grdRoomBookedView.RowCount == 0))
                                {
                                    CustomerLoaded.State = CustomerStaffState.Archived;
                                    btnConfirmation.Visible = true;
                                    if (CustomerLoaded.IDType == 1)
                                    {
                                        btnConfirmation.Text = MultiLang.ml.ml_string(763, "Torna alla Lista Clienti");
                                        // Image.FromFile needs the icon under the Icons folder of
                                        // the startup path; if the file is missing, it throws and
                                        // the catch block below logs it.
                                        btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Back.png"));
                                        DisplayStateCustomer(CustomerStaffState.Archived);
                                    }
                                    else
                                    {
                                        btnConfirmation.Text = MultiLang.ml.ml_string(767, "Torna alla Lista Personale");
                                        btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Back.png"));
                                        DisplayStateStaff(CustomerStaffState.Archived);
                                    }
                                    btnCheckInRoom.Visible = false;
                                    SaveCustomerStaffDetails();
                                }
                                else if ((grdCustomerCardView.Columns.Count == 0) && (grdRoomBookedView.RowCount == 1) && (Globals.KeyLicence_Type == Licence_TypeVersion.Hotel))
                                {
                                    CustomerLoaded.State = CustomerStaffState.Archived;
                                    btnConfirmation.Visible = true;

                                    btnConfirmation.Text = MultiLang.ml.ml_string(766, "Torna alla Lista Utenti");
                                    btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Back.png"));
                                    btnCheckInRoom.Visible = false;
                                    SaveCustomerStaffDetails();
                                    DisplayStateUserOffice(CustomerStaffState.Archived);
                                }
                                else if ((grdCustomerCardView.Columns.Count != 0) || (CustomerLoaded.State != CustomerStaffState.Blocked))
                                {
                                    //Controllo se si sono associate solo card senza nesuna prenotazione, in questo caso visualizzo il tasto di confirm e procedo con il check-out
                                    if (((grdCustomerCardView.Columns.Count > 0) && (grdRoomBookedView.RowCount == 0)) ||
                                        ((grdCustomerCardView.Columns.Count > 0) && (grdRoomBookedView.RowCount == 1) && (Globals.KeyLicence_Type == Licence_TypeVersion.Hotel)))
                                    {
                                        // Scans all of the customer's cards in the database. One
                                        // flag is set if any card was written to the bus, the
                                        // other if any card is ACTIVE or READY. If the query
                                        // returns false, both stay false and the archive branch
                                        // runs.
                                        bool OkWritedInCard = false, OKActiveInCard = false;
                                        List<BIGCardDB> CardsList = null;
                                        if (Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out CardsList))
                                        {
                                            for (int Index = 0; Index < CardsList.Count; Index++)
                                            {
                                                if (CardsList[Index].BusWritten) OkWritedInCard = true;
                                                if ((CardsList[Index].State == CardState.ACTIVE) || (CardsList[Index].State == CardState.READY)) OKActiveInCard = true;
                                            }
                                        }
                                        // Written cards but none active or ready leads to a
                                        // checkout button. An IDType 1 customer with an Unknown
                                        // license is archived. An IDType 1 customer with any other
                                        // license, or any other customer type, becomes Blocked
                                        // with the remove-access text.
                                        if ((OkWritedInCard) && (!OKActiveInCard))
                                        {
                                            btnConfirmation.Visible = true;
                                            btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));
                                            if (CustomerLoaded.IDType == 1)
                                            {

                                                if (Globals.KeyLicence_Type == Licence_TypeVersion.Unknown)
                                                {
                                                    CustomerLoaded.State = CustomerStaffState.Archived;
                                                    DisplayStateCustomer(CustomerStaffState.Archived);
                                                    btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                                                }
                                                else
                                                {
                                                    CustomerLoaded.State = CustomerStaffState.Blocked;
                                                    DisplayStateUserOffice(CustomerStaffState.Blocked);
                                                    btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextRemoveAccess;
                                                }
                                            }

                                            else
                                            {

                                                CustomerLoaded.State = CustomerStaffState.Blocked;
                                                DisplayStateStaff(CustomerStaffState.Blocked);
                                                btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextRemoveAccess;
                                            }
                                            // Only the customer object is saved here, unlike the
                                            // first two branches, which call
                                            // SaveCustomerStaffDetails.
                                            CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username);

                                        }
                                        else if (OKActiveInCard)
                                        {
                                            // Any active or ready card makes the customer Blocked,
                                            // and the state is saved before the button and the
                                            // display are updated.
                                            CustomerLoaded.State = CustomerStaffState.Blocked;
                                            CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                                            btnConfirmation.Visible = true;
                                            btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));

                                            if (CustomerLoaded.IDType == 1)
                                            {
                                                if (Globals.KeyLicence_Type == Licence_TypeVersion.Unknown)
                                                {
                                                    DisplayStateCustomer(CustomerStaffState.Blocked);
                                                    btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                                                }
                                                else
                                                {
                                                    DisplayStateUserOffice(CustomerStaffState.Blocked);
                                                    btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextRemoveAccess;
                                                }
                                            }
                                            else
                                            {
                                                DisplayStateStaff(CustomerStaffState.Blocked);
                                                btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextRemoveAccess;
                                            }
                                        }
                                        else
                                        {
                                            // No written and no active card: the customer is
                                            // archived and sent back to the list. The block button
                                            // is hidden and reset to its lock text and icon.
                                            if (CustomerLoaded.IDType == 1)
                                            {
                                                CustomerLoaded.State = CustomerStaffState.Archived;
                                                if (Globals.KeyLicence_Type == Licence_TypeVersion.Unknown)
                                                {
                                                    DisplayStateCustomer(CustomerStaffState.Archived);
                                                    btnConfirmation.Text = MultiLang.ml.ml_string(763, "Torna alla Lista Clienti");
                                                }
                                                else
                                                {
                                                    DisplayStateUserOffice(CustomerStaffState.Archived);
                                                    btnConfirmation.Text = MultiLang.ml.ml_string(766, "Torna alla Lista Utenti");
                                                }
                                                btnConfirmation.Visible = true;
                                                btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Back.png"));
                                                btnBloc.Visible = false;
                                                btnBloc.Text = ConstantsTranslatable.BtnBlocTextLock;
                                                btnBloc.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Block_client.png"));
                                            }
                                            else
                                            {
                                                CustomerLoaded.State = CustomerStaffState.Archived;
                                                DisplayStateStaff(CustomerStaffState.Archived);
                                                btnConfirmation.Visible = true;
                                                btnConfirmation.Text = MultiLang.ml.ml_string(767, "Torna alla Lista Personale");
                                                btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Back.png"));
                                                btnBloc.Visible = false;
                                                btnBloc.Text = ConstantsTranslatable.BtnBlocTextLock;
                                                btnBloc.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Block_client.png"));
                                            }
                                            CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username);

                                        }
                                    }
                                }
                                // Runs after every completed delete, whichever state branch was
                                // taken.
                                RefreshAlertCheckInMessage();
                            }
                            else
                            {
                                MessageBox.Show(MultiLang.ml.ml_string(830, "Seleziona una card da eliminare"));
                            }
                        }
                        else
                        {
                            // Shown when no card is loaded or the loaded card has no saved ID.
                            MessageBox.Show(MultiLang.ml.ml_string(830, "Seleziona una card da eliminare"));
                        }
                    }
                    catch (Exception exx)
                    {
                        // Logs only the exception message at level 99; the user gets no message.
                        Globals.BigLogger.Log(99, this.GetType().Name, "btnDeleteCard_Click", exx.Message);
                    }
                }
                else
                {
                    // A blocked owner must be unblocked first; the method returns without touching
                    // the card.
                    MessageBox.Show(MultiLang.ml.ml_string(1497, "Il possessore delle tessere è Bloccato: sbloccarlo prima di eliminare tessere!!!"));
                    return;
                }
            }
            else
            {
                // Shown when the customer has no saved ID yet.
                MessageBox.Show(MultiLang.ml.ml_string(1134, "E' necessario prima confermare i dati del cliente/personale ed eventuali camere associate!!!"));
            }
        }
    }
}
