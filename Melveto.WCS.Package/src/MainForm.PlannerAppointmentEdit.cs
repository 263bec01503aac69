/*
 * Validates and applies changes that the user makes to reservation appointments in the DevExpress
 * scheduler, and handles a few related planner actions: clamping the visible interval, searching
 * rooms and switching skins. A resize goes through working-hour and span checks, then reads the
 * reservation ID from the appointment's Description XML. It then calls
 * Reservation_MoveArrivalDateTime or Reservation_MoveDepartureDateTime, which persist the new
 * dates. The departure move also updates card expirations and preconditioning, and propagates the
 * new departure to linked reservations found through ID_SUITE_RESERVATION. It finishes by running
 * UpdateCardOnBus for each reservation it touched. The drop handler stores CurrentSelectedApt and
 * the snapshot CurrentAptBeginOfOperation before delegating, and the departure move later compares
 * those two fields. ObjTempAptPlanner holds the latest copy of each temporary reservation and is
 * kept up to date through FindTempApt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BIG.Database.Classes;
using BIG.Static.Enum;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraScheduler;

namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {       
        /// <summary>
        /// Handles a resize of a planner appointment. It rejects the resize by setting Allow false
        /// and Handled true, or accepts it only after the reservation itself has been moved and
        /// saved. On success it snaps both appointment objects to the saved reservation dates.
        /// </summary>
        private void PlannerControl_AppointmentResized(object sender, AppointmentResizeEventArgs e)
        {

            try
            {
                // _isResizing stays true while the checks run. It is cleared before each early
                // return in the working-hour branch and after the final refresh.
                _isResizing = true;
                Globals.BigLogger.Log(99, "PlannerControl_AppointmentResized  resizing : true");
                DateTime NewAppointmentStart = DateTime.MinValue;
                DateTime NewAppointmentEnd = DateTime.MinValue;

                // In day view only the date of the edited bounds is used, and the time of day
                // comes from the source appointment. For example, a source end at 14:30 dragged
                // onto the next day yields that next day at 14:30. Other views take hour and
                // minute from the edit and keep only the source seconds.
                if (Globals.PlannerView == PlannerView.day)
                {
                    NewAppointmentStart = new DateTime(e.EditedAppointment.Start.Year, e.EditedAppointment.Start.Month, e.EditedAppointment.Start.Day, e.SourceAppointment.Start.Hour, e.SourceAppointment.Start.Minute, e.SourceAppointment.Start.Second);
                    NewAppointmentEnd = new DateTime(e.EditedAppointment.End.Year, e.EditedAppointment.End.Month, e.EditedAppointment.End.Day, e.SourceAppointment.End.Hour, e.SourceAppointment.End.Minute, e.SourceAppointment.End.Second);
                }
                else
                {
                    NewAppointmentStart = new DateTime(e.EditedAppointment.Start.Year, e.EditedAppointment.Start.Month, e.EditedAppointment.Start.Day, e.EditedAppointment.Start.Hour, e.EditedAppointment.Start.Minute, e.SourceAppointment.Start.Second);
                    NewAppointmentEnd = new DateTime(e.EditedAppointment.End.Year, e.EditedAppointment.End.Month, e.EditedAppointment.End.Day, e.EditedAppointment.End.Hour, e.EditedAppointment.End.Minute, e.SourceAppointment.End.Second);
                }

                // The resource ID doubles as the environment ID. A resource without an entry in
                // WorkingHourEnvironments skips the working-hour check entirely.
                int IDResource = Convert.ToInt32(e.EditedAppointment.ResourceId);
                if (WorkingHourEnvironments.ContainsKey(IDResource))
                {
                    // Only the edge being dragged is checked. IsWorkingTime receives (true, false,
                    // false) for the start edge and (false, true, false) for the end edge.
                    if (e.ResizedSide == ResizedSide.AtStartTime)  // resize start
                    {                        
                        if (!WorkingHourEnvironments[IDResource].IsWorkingTime(NewAppointmentStart.Hour, NewAppointmentStart.Minute, true, false, false))
                        {
                            MessageBox.Show(MultiLang.ml.ml_string(10270, "Impossibile effettuare una nuova prenotazione su questa stanza poichè il periodo indicato non è prenotabile!"));
                            // Allow false together with Handled true makes the scheduler keep the
                            // appointment's original bounds.
                            e.Allow = false;
                            e.Handled = true;
                            _isResizing = false;
                            return;
                        }                      
                    }
                    else if (e.ResizedSide == ResizedSide.AtEndTime) // resize end
                    {
                        if (!WorkingHourEnvironments[IDResource].IsWorkingTime(NewAppointmentEnd.Hour, NewAppointmentEnd.Minute, false, true, false))
                        {
                            MessageBox.Show(MultiLang.ml.ml_string(10270, "Impossibile effettuare una nuova prenotazione su questa stanza poichè il periodo indicato non è prenotabile!"));
                            e.Allow = false;
                            e.Handled = true;
                            _isResizing = false;
                            return;
                        }
                    }
                }

                // In day view, a start and end on the same date is consistent. In other views the
                // absolute span must be at least 15 minutes, so a drag from 10:00 to 10:10 (10
                // minutes) is rejected with message 836.
                bool appointmentsConsistent = false;
                if (Globals.PlannerView == PlannerView.day)
                    appointmentsConsistent = DateTime.Compare(NewAppointmentStart.Date, NewAppointmentEnd.Date) <= 0;
                else
                    appointmentsConsistent = Math.Abs(NewAppointmentEnd.Subtract(NewAppointmentStart).TotalMinutes) >= 15.0;

                if (!appointmentsConsistent)
                {
                    MessageBox.Show(MultiLang.ml.ml_string(836, "IMPOSSIBILE!!! Data di Arrivo uguale a quella di Partenza!!!"));
                    e.Allow = false;
                    e.Handled = true;
                    _isResizing = false;
                }
                else if (e.SourceAppointment.Description != "")
                {
                    // The Description holds an XML document whose root element's first attribute
                    // carries the reservation ID. An empty Description skips this whole block,
                    // leaving Allow and Handled untouched before the refresh.
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.Load(new StringReader(e.SourceAppointment.Description));
                    XmlElement xRoot = xDoc.DocumentElement;
                    SelraLio CurrentReservation = null;
                    // A root with no inner text rejects the resize. When GetReservationByID fails,
                    // the reservation is treated as deleted by another user and
                    // ReservationRemovedByOtherUser runs after message 1258.
                    if (xRoot.InnerText == "")
                    {
                        e.Allow = false;
                        e.Handled = true;
                    } else if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(xRoot.Attributes[0].Value), out CurrentReservation))
                    {
                        // Puts back the label colour that the drop handler stored before it
                        // highlighted this appointment with label 5.
                        if (CurrentSelectedApt != null)
                        {
                            // l'ultim apuntamento cerca farlo tornare alla colorazione del poveretto...
                            CurrentSelectedApt.LabelKey = CurrentSelectedAptLabelID;
                        }
                        // An archived reservation goes to the else branch: it is rejected, message
                        // 1259 is shown and ReservationRemovedByOtherUser is called.
                        if (CurrentReservation.State != ReservationState.Archived)
                        {
                            // Because && binds tighter than ||, this passes whenever the state is
                            // Temporary, Archived or Booked. Any other state falls to the else
                            // branch, where the resize is rejected without a message.
                            if (CurrentReservation.State == ReservationState.Archived && DateTime.Compare(e.SourceAppointment.Start, NewAppointmentStart) == 0 && DateTime.Compare(e.SourceAppointment.End, NewAppointmentEnd) != 0 && (DateTime.Compare(DateTime.Today, NewAppointmentEnd) <= 0) || CurrentReservation.State == ReservationState.Temporary || CurrentReservation.State == ReservationState.Archived || CurrentReservation.State == ReservationState.Booked ) 
                            {
                                BIGEnvironmentDB CurrentEnv = null;
                                Globals.BigQuery.GetEnvironmentByID(CurrentReservation.IDEnvironment, out CurrentEnv);
                                bool updatedStartOrEndTime = false;
                                // Day view rebuilds both bounds from the reservation's stored hour
                                // and minute, with seconds set to zero, so only the date can
                                // change. For example, arrival 14:00 on the 5th dragged to the 4th
                                // becomes the 4th at 14:00:00.
                                if (Globals.PlannerView == PlannerView.day)
                                {
                                    NewAppointmentStart = new DateTime(NewAppointmentStart.Year, NewAppointmentStart.Month, NewAppointmentStart.Day, CurrentReservation.ArrivalDate.Hour, CurrentReservation.ArrivalDate.Minute, 0);
                                    // Each move call overwrites updatedStartOrEndTime, so when
                                    // both sides changed, the flag reflects the departure move
                                    // only. If neither bound differs, the flag stays false and the
                                    // resize is rejected below.
                                    if (NewAppointmentStart != CurrentReservation.ArrivalDate)
                                        updatedStartOrEndTime = Reservation_MoveArrivalDateTime(CurrentReservation, CurrentEnv, NewAppointmentStart);

                                    NewAppointmentEnd = new DateTime(NewAppointmentEnd.Year, NewAppointmentEnd.Month, NewAppointmentEnd.Day, CurrentReservation.DepartureDate.Hour, CurrentReservation.DepartureDate.Minute, 0);
                                    if (NewAppointmentEnd != CurrentReservation.DepartureDate)
                                        updatedStartOrEndTime = Reservation_MoveDepartureDateTime(CurrentReservation, CurrentEnv, NewAppointmentEnd);
                                }
                                else
                                {
                                    // Seconds are zeroed so that a leftover second from the source
                                    // appointment does not register as a change against the stored
                                    // dates.
                                    NewAppointmentStart = new DateTime(NewAppointmentStart.Year, NewAppointmentStart.Month, NewAppointmentStart.Day, NewAppointmentStart.Hour, NewAppointmentStart.Minute, 0);
                                    if (NewAppointmentStart != CurrentReservation.ArrivalDate)
                                        updatedStartOrEndTime = Reservation_MoveArrivalDateTime(CurrentReservation, CurrentEnv, NewAppointmentStart);

                                    NewAppointmentEnd = new DateTime(NewAppointmentEnd.Year, NewAppointmentEnd.Month, NewAppointmentEnd.Day, NewAppointmentEnd.Hour, NewAppointmentEnd.Minute, 0);
                                    if (NewAppointmentEnd != CurrentReservation.DepartureDate)
                                        updatedStartOrEndTime = Reservation_MoveDepartureDateTime(CurrentReservation, CurrentEnv, NewAppointmentEnd);
                                }
                                // Reached as false either when nothing differed from the stored
                                // dates or when the last move call failed.
                                if (!updatedStartOrEndTime)
                                {
                                    e.Allow = false;
                                    e.Handled = true;
                                }
                                else
                                {
                                    // assegno la data e ora corretti di inizio prenotazione
                                    e.SourceAppointment.Start = CurrentReservation.ArrivalDate;
                                    e.SourceAppointment.End = CurrentReservation.DepartureDate;

                                    // The source and edited appointments both take the saved
                                    // reservation dates. The planner therefore shows what was
                                    // persisted, not the raw drag position.
                                    e.EditedAppointment.Start = CurrentReservation.ArrivalDate;
                                    e.EditedAppointment.End = CurrentReservation.DepartureDate;

                                    // Allow true with Handled true lets the scheduler apply the
                                    // edited bounds that were just set.
                                    e.Allow = true;
                                    e.Handled = true;
                                }
                            }
                            else
                            {
                                // States outside Temporary, Archived and Booked cannot be resized.
                                e.Allow = false;
                                e.Handled = true;
                            }
                        }
                        else
                        {
                            e.Allow = false;
                            e.Handled = true;
                            MessageBox.Show(MultiLang.ml.ml_string(1259, "La prenotazione è stata archiviata da un altro utente!!!"));
                            // Called after the message so the user sees why the appointment is
                            // about to change.
                            ReservationRemovedByOtherUser();
                        }
                    }
                    else
                    {
                        e.Allow = false;
                        e.Handled = true;
                        MessageBox.Show(MultiLang.ml.ml_string(1258, "La prenotazione è stata eliminata da un altro utente!!!"));
                        ReservationRemovedByOtherUser();
                    }
                }
                // Runs on every path that does not throw, including rejections, so the planner
                // redraws the restored bounds.
                PlannerControl.Refresh();
                _isResizing = false;
                Globals.BigLogger.Log(99, "PlannerControl_AppointmentResized  resizing : false");
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the ?. skips logging when BigLogger is null, and no
                // message is shown.
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// aggiorna la tabella CARDS_IN_BUS e lo status della prenotazione passata in ingresso
        /// </summary>
        /// <param name="UpdateCommonAccessExpirationDate">indica se aggiornare l'accesso della stanza comune</param>
        private void UpdateCardOnBus(SelraLio CurrentEnvCustomer, bool UpdateCommonAccessExpirationDate)
        {
            // Rewrites bus access for every valid card of the reservation's customer. It covers
            // card-environment rows for this environment and for the customer's other environments
            // that are not common areas.
            try
            {
                // CustomerLoaded acts as a one-customer cache and is reloaded only when its ID
                // differs. A reservation with IDCustomer of 0 or less leaves it as it was.
                if (CustomerLoaded == null || CustomerLoaded.ID != CurrentEnvCustomer.IDCustomer) 
                {
                    if (CurrentEnvCustomer.IDCustomer > 0)
                        Globals.BigQuery.GetCustomerStaffByID(CurrentEnvCustomer.IDCustomer, out CustomerLoaded, false); // 23.02.04.1 - non mostrare l'errore se non trova cliente (servizi)
                        
                }

                List<BIGCardEnvironmentDB> cardEnvs = null;
                // The first SELECT takes rows for this environment. The second takes rows for
                // other environments, excluding EnvironmentType.CommonArea. Both require valid
                // rows, valid cards and BUS_WRITTEN=1, and UNION removes duplicate rows between
                // the two parts.
                if (Globals.BigQuery.GetCardEnvironmentByQuery("SELECT CARD_ENVIRONMENT.*,TIME_SLOTS.KIND AS TSKIND,TIME_SLOTS.IS_DEFAULT FROM CARD_ENVIRONMENT INNER JOIN CARDS ON CARD_ENVIRONMENT.ID_CARD=CARDS.ID INNER JOIN TIME_SLOTS ON CARD_ENVIRONMENT.ID_TIMESLOT=TIME_SLOTS.ID WHERE CARD_ENVIRONMENT.ID_ENVIRONMENT=" + CurrentEnvCustomer.IDEnvironment +
                                                " AND CARDS.ID_CUSTOMER=" + CurrentEnvCustomer.IDCustomer + // Aggiunto controllo sul cliente
                                                " AND CARD_ENVIRONMENT.VALID=1 AND CARDS.VALID=1 AND CARDS.BUS_WRITTEN=1" +
                                                " UNION " +
										        "SELECT CARD_ENVIRONMENT.*,TIME_SLOTS.KIND,TIME_SLOTS.IS_DEFAULT FROM CARD_ENVIRONMENT INNER JOIN CARDS ON CARD_ENVIRONMENT.ID_CARD=CARDS.ID INNER JOIN TIME_SLOTS ON CARD_ENVIRONMENT.ID_TIMESLOT=TIME_SLOTS.ID INNER JOIN ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT=ENVIRONMENT.ID" +
										        " WHERE CARD_ENVIRONMENT.ID_ENVIRONMENT<>" + CurrentEnvCustomer.IDEnvironment + 
                                                " AND CARDS.ID_CUSTOMER=" + CurrentEnvCustomer.IDCustomer + // Aggiunto controllo sul cliente
                                                " AND CARD_ENVIRONMENT.VALID=1 AND CARDS.VALID=1 AND CARDS.BUS_WRITTEN=1 AND ENVIRONMENT.TYPE_ENVIRONMENT<>" + (int)EnvironmentType.CommonArea
                                                , out cardEnvs, false))
                {
                    // Caches cards already loaded, so a card with several environment rows is
                    // fetched from the database only once.
                    List<BIGCardDB> cardsCollected = new List<BIGCardDB>(); // raccolgo i dati relativi alla card da limitare a quelli recuperati dalla lista cardEnvs precedentemente riempita                    
                    BIGCardDB TempCard = null;
                    for (int i = 0; i < cardEnvs.Count; i++)
                    {
                        int foundIndex = cardsCollected.FindIndex((BIGCardDB x) => x.ID == cardEnvs[i].IDCard);
                        if (foundIndex > -1)
                        {
                            TempCard = cardsCollected[foundIndex];
                        }
                        else if (Globals.BigQuery.GetCardByIDCard(cardEnvs[i].IDCard, out TempCard))
                            cardsCollected.Add(TempCard);
                        // Only cards in CardState.Valid get access written.
                        // UpdateCommonAccessExpirationDate is passed through unchanged for every
                        // row.
                        if (TempCard != null && TempCard.State == CardState.Valid)
                        {
                            WriteAccessOnTransponder(cardEnvs[i], TempCard, UpdateCommonAccessExpirationDate, false);
                        }
                    }
                    cardsCollected.Clear(); // pulisco la lista appena utilizzata
                    cardsCollected = null;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Handles a drag-drop of a reservation appointment. It records which appointment is being
        /// moved and highlights it, then delegates the actual move to MoveReservationInPlanner,
        /// whose result becomes e.Allow.
        /// </summary>
        private void PlannerControl_AppointmentDrop(object sender, AppointmentDragEventArgs e)
        {
            try
            {
                // Runs before anything reads e, so the corrected parameters feed every later step.
                if ((Globals.PlannerView != PlannerView.day) && Globals.PlannerUseWorkingHours)
                {
                    // correzione allocazione al gruppo stanza corretto
                    CorrectAppointmentParameters(e);
                }

                #region "RIPRISTINO COLORE DEL LABELKEY"
                // riporta la camera al precedente stato se non è stato inserito nulla in essa...
                if (CurrentSelectedApt != null)
                {
                    // l'ultim appuntamento cerca farlo tornare alla colorazione del poveretto...
                    CurrentSelectedApt.LabelKey = CurrentSelectedAptLabelID;
                }
                // The placeholder replaces the previous selection. If nothing is selected, the
                // next label restore then writes to this placeholder instead of the appointment
                // that was just restored.
                CurrentSelectedApt = PlannerStorage.CreateAppointment(AppointmentType.Normal);

                // With no selection the drop is undone by copying the source bounds and resource
                // back onto the edited appointment. e.Allow is left as it is.
                if (((SchedulerControl)sender).SelectedAppointments.Count == 0)
                {                    
                    e.EditedAppointment.Start = e.SourceAppointment.Start;
                    e.EditedAppointment.End = e.SourceAppointment.End;
                    e.EditedAppointment.ResourceId = e.SourceAppointment.ResourceId;
                    return;
                }

                CurrentSelectedApt = ((SchedulerControl)sender).SelectedAppointments[0];
                CurrentAptBeginOfOperation = PlannerStorage.CreateAppointment(AppointmentType.Normal);
                // The copy is the snapshot taken before the move.
                // Reservation_MoveDepartureDateTime passes it with CurrentSelectedApt to
                // ExecutedUpdateOperation, whose result enables or disables
                // btnDeleteBookingOperations.
                CurrentAptBeginOfOperation = ((SchedulerControl)sender).SelectedAppointments[0].Copy();
                // The original label is saved so that the next drop or resize can undo the
                // highlight that LabelKey 5 applies.
                CurrentSelectedAptLabelID = Convert.ToInt32(CurrentSelectedApt.LabelKey);
                CurrentSelectedApt.LabelKey = 5;
                // The click handler is run with null event args, so it has to tolerate a null e on
                // this path.
                PlannerControl_MouseClick(sender, null);                
                btnMoveBooking.Checked = false;
                #endregion

                DateTime NewAppointmentStart = DateTime.MinValue;
                DateTime NewAppointmentEnd = DateTime.MinValue;

                // Same bound derivation as in the resize handler. Day view keeps the source time
                // of day on the new dates, and other views keep only the source seconds.
                if (Globals.PlannerView == PlannerView.day)
                {
                    NewAppointmentStart = new DateTime(e.EditedAppointment.Start.Year, e.EditedAppointment.Start.Month, e.EditedAppointment.Start.Day, e.SourceAppointment.Start.Hour, e.SourceAppointment.Start.Minute, e.SourceAppointment.Start.Second);
                    NewAppointmentEnd = new DateTime(e.EditedAppointment.End.Year, e.EditedAppointment.End.Month, e.EditedAppointment.End.Day, e.SourceAppointment.End.Hour, e.SourceAppointment.End.Minute, e.SourceAppointment.End.Second);
                }
                else
                {
                    NewAppointmentStart = new DateTime(e.EditedAppointment.Start.Year, e.EditedAppointment.Start.Month, e.EditedAppointment.Start.Day, e.EditedAppointment.Start.Hour, e.EditedAppointment.Start.Minute, e.SourceAppointment.Start.Second);
                    NewAppointmentEnd = new DateTime(e.EditedAppointment.End.Year, e.EditedAppointment.End.Month, e.EditedAppointment.End.Day, e.EditedAppointment.End.Hour, e.EditedAppointment.End.Minute, e.SourceAppointment.End.Second);
                }

                // The target environment comes from the resource the appointment was dropped on. A
                // false result rejects the drop.
                e.Allow = MoveReservationInPlanner(e.SourceAppointment, Convert.ToInt32(e.EditedAppointment.ResourceId), NewAppointmentStart, NewAppointmentEnd);
                // The agenda view is not refreshed after a drop.
                if (Globals.PlannerView != PlannerView.agenda)
                    PlannerControl.Refresh();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Linear search of ObjTempAptPlanner by ID. It returns the first matching index or -1, and
        /// also -1 if the search throws. Callers in this file pass reservation IDs and remove the
        /// hit before re-adding, which keeps one entry per ID.
        /// </summary>
        private int FindTempApt(int IDEnvironmentCustomer)
        {
            try
            {
                for (int i = 0; i < ObjTempAptPlanner.Count; i++)
                {
                    if (ObjTempAptPlanner[i].ID == IDEnvironmentCustomer)
                        return i;
                }
                return -1;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
                return -1;
            }
        }

        /// <summary>
        /// Stops the planner from scrolling too far into the past. Nothing is clamped while
        /// _anotherFunctionRun is set.
        /// </summary>
        private void PlannerControl_VisibleIntervalChanged(object sender, EventArgs e)
        {
            // imposta i vincoli di inizio e fine del planner e giornaliero
            if (!_anotherFunctionRun)
            {
                if (Globals.PlannerView == PlannerView.day)
                {
                    // Day view may start no earlier than yesterday at midnight.
                    if (PlannerControl.Start < DateTime.Today.AddDays(-1)) // successivo a (ieri e i giorni precedenti).. 
                        PlannerControl.Start = DateTime.Today.AddDays(-1);
                }
                else
                {
                    if (!Globals.PlannerUseWorkingHours)
                    {
                        // Without working hours, a start more than 3 hours in the past is reset to
                        // two hours ago with the minutes stripped. At 14:37 the start becomes
                        // 12:00 (seconds kept), and the view scrolls to 12:37.
                        if (PlannerControl.Start < DateTime.Now.AddHours(-3))
                        {
                            PlannerControl.Start = DateTime.Now.AddHours(-2).AddMinutes(-1 * DateTime.Now.Minute);
                            TimeInterval goTo = new TimeInterval();
                            goTo.Start = DateTime.Now.AddHours(-2);
                            PlannerControl.ActiveView.GotoTimeInterval(goTo);
                        }
                    }
                    else 
                    {
                        if (PlannerControl.Start < DateTime.Now.AddHours(-3))
                        {
                            // With working hours, when two hours ago falls before
                            // PlannerWorkingHoursStart the view goes to yesterday instead. For
                            // example, with hours 8 to 20 at 09:30, two hours ago is 07:30, and
                            // LastWeekPeriod becomes yesterday at 18:00.
                            if (PlannerControl.Start < DateTime.Now && DateTime.Now.AddHours(-2).Hour < Globals.PlannerWorkingHoursStart)
                            {
                                TimeInterval goTo = new TimeInterval();
                                DateTime LastWeekPeriod = DateTime.Today.AddDays(-1);
                                LastWeekPeriod = LastWeekPeriod.AddHours(Globals.PlannerWorkingHoursEnd - 2);
                                // The start is moved only if it lies before that point. It is then
                                // set to yesterday at midnight and the view scrolls to the
                                // computed time.
                                if (PlannerControl.Start < LastWeekPeriod)
                                {
                                    PlannerControl.Start = DateTime.Today.AddDays(-1);
                                    goTo.Start = LastWeekPeriod;
                                    PlannerControl.ActiveView.GotoTimeInterval(goTo);
                                }
                            }
                            else
                            {
                                // Otherwise the start is set to exactly two hours ago, without
                                // stripping minutes, and the view scrolls there.
                                PlannerControl.Start = DateTime.Now.AddHours(-2);
                                TimeInterval goTo = new TimeInterval();
                                goTo.Start = DateTime.Now.AddHours(-2);
                                PlannerControl.ActiveView.GotoTimeInterval(goTo);
                            }
                        }
                    }
                }
                
            }
        }

        private void barButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // The clicked item's caption is used directly as the skin name, so it must match a
                // skin name for the change to apply.
                defaultLookAndFeel1.LookAndFeel.SkinName = e.Item.Caption;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        private void btnPlannerSearchRoom_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the room search dialog. On confirmation it reloads the planner with the
                // rooms matching the dialog's SQL. On cancel it sets CancelClick and re-checks the
                // search button.
                PlannerSearchRoom searchRomForm = new PlannerSearchRoom(Globals.BigQuery.ConnectionString);
                searchRomForm.ShowDialog();
                if (searchRomForm.Confirmation)
                {
                    // Search results are shown in the time view, so the agenda view is left first
                    // and the daily room is cleared.
                    if (Globals.PlannerView == PlannerView.agenda)
                    {
                        lblPlannerDailyRoomName.Hide();
                        pnSchedulerAndGrid.BringToFront();
                        plannerViewTime.Checked = true;
                        PlannerControlChangeView(plannerViewTime, null);
                        CurrentEnvironmentDailyPlanner = 0;
                    }
                    DateTime SelectedDateArrival = searchRomForm.SelDateArrival;
                    bool AccessUnwanted = false;
                    CancelClick = false;
                    clientPanel.Visible = false;
                    btnDeleteSelectedArchivedRows.Visible = false;
                    Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingPlanner, ConstantsTranslatable.MessagePleaseWait);
                    ribbon.Enabled = false;
                    // DoEvents lets the waiting form and the disabled ribbon paint before the
                    // blocking load starts.
                    Application.DoEvents();
                    btnConfirmationBooking.Enabled = false;
                    // Day view starts one day before the chosen arrival, so the arrival day is not
                    // at the left edge.
                    if (Globals.PlannerView == PlannerView.day)
                        PlannerControl.Start = SelectedDateArrival.AddDays(-1).Date;
                    else
                        PlannerControl.Start = SelectedDateArrival.Date;
                    LoadRoomPlannerAndPlannerResources(searchRomForm.SQLStr);
                    // An empty result is signalled by a first row whose first column is DBNull. A
                    // table with zero rows goes to the else branch and loads bookings.
                    if (_mDataSet.Tables[Globals.NameDataSetPlanner].Rows.Count > 0 && _mDataSet.Tables[Globals.NameDataSetPlanner].Rows[0].ItemArray.Length != 0 && DBNull.Value.Equals(_mDataSet.Tables[Globals.NameDataSetPlanner].Rows[0].ItemArray[0]))
                    {
                        ribbon.Enabled = true;
                        CloseFormWaiting();
                        MessageBox.Show(MultiLang.ml.ml_string(843, "La ricerca non ha risultati! Verranno ricaricate tutte le stanze..."));
                        // Reloads all rooms through the all-rooms button handler. CancelClick is
                        // set afterwards so that it remains true once that handler returns.
                        btnPlannerAllRoom_Click(sender, e);
                        CancelClick = true;
                    }
                    else
                    {
                        // AccessUnwanted is set only here, so the warning below can appear only
                        // after a successful search load.
                        LoadBookingPlanner(0, out AccessUnwanted);
                        btnConfirmationBooking.Enabled = false;
                        btnDeleteBookingOperations.Enabled = false;
                        btnPrevDayEnd.Enabled = false;
                        btnPrevDayStart.Enabled = false;
                        btnNextDayEnd.Enabled = false;
                        btnNextDayStart.Enabled = false;
                        btnDeleteBook.Enabled = false;
                        btnMoveBooking.Enabled = false;
                        // Booking buttons stay disabled until an appointment is selected again.
                        btnMoveBooking.Checked = false;
                    }
                    CloseFormWaiting();
                    ribbon.Enabled = true;
                    clientPanel.Visible = true;
                    pnClearLeft.Visible = false;
                    // Shows the unwanted-access warning dialog modally, then closes and disposes
                    // it.
                    if (AccessUnwanted)
                    {
                        CheckInOut CheckForm = new CheckInOut(CheckInOutDefaultFormType.WarningUnwantedAccesses, string.Empty);
                        CheckForm.ShowDialog();
                        CheckForm.Close();
                        CheckForm.Dispose();
                    }
                }
                else
                {
                    CancelClick = true;
                    btnPlannerSearchRoom.Checked = true;
                }
                searchRomForm.Close();
                searchRomForm.Dispose();
                searchRomForm = null;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }
        
        /// <summary>
        /// Moves the departure, then updates card expiries, preconditioning, the main appointment,
        /// linked reservations and bus access. It returns false when the period is taken, the
        /// reservation is archived, the save fails, or an exception occurs.
        /// </summary>
        private bool Reservation_MoveDepartureDateTime(SelraLio CurrentReservation, BIGEnvironmentDB CurrentEnv, DateTime NewEndDateTime)
        {
            // Starts true and becomes false when the period is taken, the reservation is archived,
            // the main save fails or an exception occurs. A failed save of a linked reservation
            // leaves it true.
            bool AllUpdated = true;

            try
            {
                // The new period runs from the unchanged arrival to the new end, and the
                // reservation's own ID is passed so that it does not conflict with itself.
                if (Globals.BigQuery.ReservationCanBeBooked(CurrentReservation.ArrivalDate, NewEndDateTime, CurrentReservation.IDEnvironment, CurrentReservation.ID, ReservationState.Booked))
                {
                    if (CurrentReservation.State != ReservationState.Archived)
                    {
                        // The old departure is kept so the in-memory object can be rolled back
                        // when SaveChanges returns false.
                        DateTime PreviousDepartureDate = CurrentReservation.DepartureDate;
                        CurrentReservation.DepartureDate = NewEndDateTime;

                        if (!CurrentReservation.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3))
                        {
                            AllUpdated = false;
                            CurrentReservation.DepartureDate = PreviousDepartureDate;
                            MessageBox.Show(MultiLang.ml.ml_string(844, "Un'altro utente ha modificato l'appuntamento"));
                        }
                        else
                        {
                            // aggiorna eventuali transponder di questa prenotazione...
                            List<BIGCardDB> objCardList = null;
                            // Every card of the reservation gets the new end as its expiration,
                            // and each card is saved on its own.
                            if (Globals.BigQuery.GetCardsByIDReservation(CurrentReservation.ID, out objCardList))
                            {
                                for (int i = 0; i < objCardList.Count(); i++)
                                {
                                    objCardList[i].ExpirationDate = NewEndDateTime;
                                    objCardList[i].SaveChanges(Globals.CurrentUserLogged.Username);
                                }
                            }

                            // Preconditioning is updated and then checked for execution, with
                            // DoEvents between the calls to keep the form responsive.
                            if (CurrentReservation.State == ReservationState.Archived || CurrentReservation.State == ReservationState.Booked)
                            {

                                // aggiorna azioni finali di accensione pre condizionamento
                                Globals.BigQuery.UpdatePreConditioningEndLogics(Globals.CurrentUserLogged.Username, CurrentEnv, CurrentReservation);
                                Application.DoEvents();
                                Globals.BigQuery.CheckForPreconditioningEndExecution(ref Globals.BIGSrv3, CurrentReservation, CurrentEnv, 0, false);
                                Application.DoEvents();
                            }

                            // aggiorna appuntamento principale
                            if (CurrentSelectedApt != null)
                            {
                                // The highlighted appointment takes the saved reservation dates
                                // before EndUpdate is called on it.
                                CurrentSelectedApt.Start = CurrentReservation.ArrivalDate;
                                CurrentSelectedApt.End = CurrentReservation.DepartureDate;
                                ((IBatchUpdateable)CurrentSelectedApt).EndUpdate();

                                // When the appointment differs from the snapshot taken at drop
                                // time, the operations button is enabled. Temporary reservations
                                // also re-enable confirmation.
                                if (ExecutedUpdateOperation(CurrentSelectedApt, CurrentAptBeginOfOperation))
                                {
                                    btnDeleteBookingOperations.Enabled = true;
                                    if (CurrentReservation.State == ReservationState.Temporary)
                                    {
                                        btnConfirmationBooking.Enabled = true;
                                    }
                                }
                                else
                                {
                                    btnDeleteBookingOperations.Enabled = false;
                                }
                            }

                            // Any older copy of this temporary reservation is removed before the
                            // updated object is added.
                            if (CurrentReservation.State == ReservationState.Temporary)
                            {
                                int IndexTempApt = FindTempApt(CurrentReservation.ID);
                                if (IndexTempApt > -1)
                                    ObjTempAptPlanner.RemoveAt(IndexTempApt);

                                ObjTempAptPlanner.Add(CurrentReservation);
                            }

                            // The list starts with the main reservation at index 0. Linked
                            // reservations follow only when their save succeeds.
                            List<SelraLio> SecondaryBookingList = new List<SelraLio>();
                            SecondaryBookingList.Add(CurrentReservation);
                            // aggiorna appuntamenti secondari
                            for (int j = 0; j < PlannerStorage.Appointments.Count; j++)
                            {
                                // Appointments with no Description cannot hold a link and are
                                // skipped before parsing.
                                if (string.IsNullOrEmpty(PlannerStorage.Appointments[j].Description))
                                    continue;
                                XmlDocument xDoc = new XmlDocument();
                                // Every non-empty appointment Description is parsed here.
                                // Appointments without the ID_SUITE_RESERVATION element are
                                // skipped.
                                xDoc.Load(new StringReader(PlannerStorage.Appointments[j].Description));
                                XmlElement xRoot = xDoc.DocumentElement;
                                XmlNodeList suiteNodes = xDoc.GetElementsByTagName("ID_SUITE_RESERVATION");
                                // An appointment is linked when its first ID_SUITE_RESERVATION
                                // element equals this reservation's ID. If main reservation 42 is
                                // matched by an appointment whose root attribute is 57, then
                                // reservation 57 takes 42's departure.
                                if (suiteNodes.Count > 0 && Convert.ToInt32(suiteNodes[0].InnerText) == CurrentReservation.ID)
                                {
                                    int IDReservation = Convert.ToInt32(xRoot.Attributes[0].Value);

                                    SelraLio ReservationApt = null;
                                    if (Globals.BigQuery.GetReservationByID(IDReservation, out ReservationApt))
                                    {
                                        // A linked reservation always adopts the main
                                        // reservation's departure. If its save fails, it is
                                        // skipped and gets no card, planner or bus update.
                                        ReservationApt.DepartureDate = CurrentReservation.DepartureDate;
                                        if (ReservationApt.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3))
                                        {
                                            // aggiorna eventuali transponder di questa prenotazione...
                                            List<BIGCardDB> objCardListApt = null;
                                            if (Globals.BigQuery.GetCardsByIDReservation(ReservationApt.ID, out objCardListApt))
                                            {
                                                for (int i = 0; i < objCardListApt.Count(); i++)
                                                {
                                                    objCardListApt[i].ExpirationDate = NewEndDateTime;
                                                    objCardListApt[i].SaveChanges(Globals.CurrentUserLogged.Username);
                                                }
                                            }
 
                                            // Preconditioning for the linked room runs only when
                                            // the main reservation is Booked.
                                            if (CurrentReservation.State == ReservationState.Booked)
                                            {
                                                BIGEnvironmentDB AptEnv = null;
                                                Globals.BigQuery.GetEnvironmentByID(ReservationApt.IDEnvironment, out AptEnv);

                                                // aggiorna azioni finali di accensione pre condizionamento
                                                Globals.BigQuery.UpdatePreConditioningEndLogics(Globals.CurrentUserLogged.Username, AptEnv, ReservationApt.ID);
                                                Application.DoEvents();
                                                Globals.BigQuery.CheckForPreconditioningEndExecution(ref Globals.BIGSrv3, CurrentReservation, AptEnv, 0, false);
                                                Application.DoEvents();
                                            }

                                            // The linked appointment's end is set directly in
                                            // storage, without a batch update.
                                            PlannerStorage.Appointments[j].End = NewEndDateTime;
                                            // A temporary linked reservation replaces its older
                                            // copy in ObjTempAptPlanner, the same way as the main
                                            // reservation.
                                            if (ReservationApt.State == ReservationState.Temporary)
                                            {
                                                int IndexTempApt = FindTempApt(ReservationApt.ID);
                                                if (IndexTempApt > -1)
                                                    ObjTempAptPlanner.RemoveAt(IndexTempApt);

                                                ObjTempAptPlanner.Add(ReservationApt);
                                            }
                                            SecondaryBookingList.Add(ReservationApt);
                                        }
                                    }
                                }
                            }
                            // Aggiunti dei controlli sulla prenotazione in scadenza in modo di aggiornare cma solo di una determinata prenotazione
                            for (int k = 0; k < SecondaryBookingList.Count; k++)
                            {
                                List<BIGCardDB> objCardList2 = null;
                                if (Globals.BigQuery.GetCardsByIDReservation(SecondaryBookingList[k].ID, out objCardList2))
                                {
                                    for (int i = 0; i < objCardList2.Count(); i++)
                                    {
                                        objCardList2[i].ExpirationDate = SecondaryBookingList[k].DepartureDate;
                                        objCardList2[i].SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                }

                                NeedToRewriteCISA(SecondaryBookingList[k]);
                                UpdateCardOnBus(SecondaryBookingList[k], k==0);
                                AggiornaStatoPlannerStanza(SecondaryBookingList[k].IDEnvironment);
                            }

                            // After all reservations are processed, a low-priority Refresh is sent
                            // through Globals.BIGSrv3 with the fixed identifier and key shown. The
                            // returned ConnectionCounter is not used.
                            Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out long ConnectionCounter, BIGServer3.Priority.prLow, "srvWCSService");
                            SecondaryBookingList.Clear();
                            SecondaryBookingList = null;
                        }
                    }
                    else
                    {
                        // Reached when the reservation is already archived. Nothing is saved, the
                        // user is told another user archived it, and the planner removes it.
                        AllUpdated = false;
                        MessageBox.Show(MultiLang.ml.ml_string(1259, "La prenotazione è stata archiviata da un altro utente!!!"));
                        ReservationRemovedByOtherUser();
                    }
                }
                else
                {
                    // Another reservation overlaps the new period, so nothing is saved.
                    AllUpdated = false;
                    MessageBox.Show(MultiLang.ml.ml_string(845, "E' presente un'altra prenotazione nel periodo specificato"));
                }
            }
            catch (Exception ex)
            {
                // Changes saved before the exception are not rolled back; only the return value
                // reports the failure.
                Globals.BigLogger?.LogException(ex, null);
                AllUpdated = false;
            }
            return AllUpdated;
        }
    }
}
