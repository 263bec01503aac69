/*
 * Edits reservations from the planner. Four step buttons read the selected appointment and find
 * its reservation through the ID in the first attribute of the appointment's XML Description. Each
 * computes a new arrival or departure one day away in day view, or 15 minutes away otherwise, and
 * passes it to Reservation_MoveArrivalDateTime or Reservation_MoveDepartureDateTime. A saved
 * arrival move is then carried to the preconditioning logics, to suite room reservations pointing
 * at it, to the loaded customer's cards, to the bus and to the planner's room states.
 * CurrentSelectedApt, PlannerStorage, ObjTempAptPlanner, CustomerLoaded and CardLoaded are form
 * state shared by these methods, and btnConfirmationBooking_Click rebuilds the booked-room grid
 * from ObjTempAptPlanner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraScheduler;
using BIG;
using BIG.Database.Classes;
using BIGServer3;
using BIG.Static.Enum;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;
using System.Data;
using BIG.Static;
using System.Xml;
using System.IO;
using DevExpress.XtraGrid.Columns;
using Melveto.WCSComponents;
using System.Security.Cryptography;
using DevExpress.XtraBars;
using BIG.ETS.Import;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.Data;
using MultiLang;

namespace Melveto.WCS.Package
{
    public partial class MainForm
    {
        /// <summary>
        /// Moves the reservation's arrival to NewStartDateTime and carries the change to the suite
        /// rooms linked to it, to the guest's access cards, to the bus and to the planner. Returns
        /// false on an overlap, on an archived reservation, on a failed save (a change by another
        /// user) or on an exception.
        /// </summary>
        private bool Reservation_MoveArrivalDateTime(SelraLio CurrentReservation, BIGEnvironmentDB CurrentEnv, DateTime NewStartDateTime)
        {
            // Starts true, and only the overlap, archived, failed-save and exception branches set
            // it to false; the results of the suite room saves, card saves and bus updates further
            // down do not affect it.
            bool result = true;
            try
            {
                // Verifico se la nuova data di inizio soggiorno da assegnare alla prenotazione non collida con altre prenotazioni
                if (Globals.BigQuery.ReservationCanBeBooked(NewStartDateTime, CurrentReservation.DepartureDate, CurrentReservation.IDEnvironment, CurrentReservation.ID, ReservationState.Booked))
                {
                    // The state is read from the object the caller has just loaded from the
                    // database, so an archive made by another session is caught here before
                    // anything is written.
                    if (CurrentReservation.State != ReservationState.Archived)
                    {
                        // The old arrival is kept for two reasons: to restore the in-memory object
                        // if the save fails, and to let PreconditioningOperationsOnReservationEdit
                        // tell whether the arrival moved later.
                        DateTime PreviousArrivalDate = CurrentReservation.ArrivalDate;
                        CurrentReservation.ArrivalDate = NewStartDateTime;
                        // Valorizzo l'utente di ultima modifica della prenotazione e salvo le modifiche
                        if (!CurrentReservation.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3))
                        {
                            result = false;
                            // Only the in-memory field is rolled back, and nothing else has been
                            // changed at this point, so the caller's object again matches what was
                            // loaded.
                            CurrentReservation.ArrivalDate = PreviousArrivalDate;
                            // Se la data è stata modificata da un'altra sessione utente visualizzo un messaggio 
                            MessageBox.Show(ml.ml_string(844, "Un'altro utente ha modificato l'appuntamento"));
                        }
                        else
                        {
                            // Runs before the planner and card updates. It acts only on checked-in
                            // reservations and compares the new arrival with PreviousArrivalDate,
                            // so passing the date from before the save is what lets it detect a
                            // later arrival.
                            PreconditioningOperationsOnReservationEdit(CurrentReservation, CurrentEnv, PreviousArrivalDate);
                            // Ricalcolo la durata dell'appuntamento selezionato in base alla nuova data inizio
                            if (CurrentSelectedApt != null)
                            {
                                // The appointment is resized from the saved reservation rather
                                // than from NewStartDateTime, so the planner shows what was
                                // stored; End is set from DepartureDate as well, to keep the two
                                // consistent.
                                CurrentSelectedApt.Start = CurrentReservation.ArrivalDate;
                                CurrentSelectedApt.End = CurrentReservation.DepartureDate;

                                // ExecutedUpdateOperation compares the appointment with
                                // CurrentAptBeginOfOperation. Any difference in start, end or
                                // resource, or a missing snapshot, counts as an update and enables
                                // the delete-operations button.
                                if (ExecutedUpdateOperation(CurrentSelectedApt, CurrentAptBeginOfOperation))
                                {
                                    btnDeleteBookingOperations.Enabled = true;
                                    // The confirmation button is enabled only while the
                                    // reservation is still in Temporary state.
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
                            if (CurrentReservation.State == ReservationState.Temporary)
                            {
                                // ObjTempAptPlanner holds one entry per temporary reservation ID.
                                // Any existing entry is removed and the updated object appended,
                                // so the list carries the new ArrivalDate that
                                // btnConfirmationBooking_Click later copies into the grid.
                                int Index = FindTempApt(CurrentReservation.ID);
                                if (Index > -1)
                                {
                                    ObjTempAptPlanner.RemoveAt(Index);
                                }
                                ObjTempAptPlanner.Add(CurrentReservation);
                            }

                            // Elenco di prenotazioni che devono essere reimpostate tramite la scrittura dei relativi switch
                            List<SelraLio> objReservationForWriteSwitch = new List<SelraLio>();
                            // The edited reservation goes in first. Index 0 is what makes
                            // UpdateCardOnBus receive true only for it in the final loop, while
                            // suite rooms added below receive false.
                            objReservationForWriteSwitch.Add(CurrentReservation);
                            // Aggiorno in Planner tutte le reservzioni relative alla suite (stessa prenotazione inserita nelle altre camere della suite)
                            // se è per una suite
                            for (int i = 0; i < PlannerStorage.Appointments.Count; i++)
                            {
                                if (string.IsNullOrEmpty(PlannerStorage.Appointments[i].Description))
                                    continue;
                                XmlDocument doc = new XmlDocument();
                                doc.Load(new StringReader(PlannerStorage.Appointments[i].Description));
                                XmlElement CurrentReservationDescriptionApt = doc.DocumentElement;
                                // Appointments without a Description or without the
                                // ID_SUITE_RESERVATION element are skipped.
                                XmlNodeList suiteNodes = doc.GetElementsByTagName("ID_SUITE_RESERVATION");
                                // A room appointment belongs to this reservation when its
                                // ID_SUITE_RESERVATION text equals CurrentReservation.ID. Its own
                                // reservation ID is the first attribute of the root element, as in
                                // the step handlers. For example, a suite reservation 120 with
                                // rooms 121 and 122 updates both room appointments.
                                if (suiteNodes.Count > 0 && Convert.ToInt32(suiteNodes[0].InnerText) == CurrentReservation.ID)
                                {
                                    int RoomReservationID = Convert.ToInt32(CurrentReservationDescriptionApt.Attributes[0].Value);
                                    SelraLio currentResDB = null;
                                    // A room reservation that cannot be loaded or saved is skipped
                                    // without a message. Its appointment keeps its old times and
                                    // it is left out of the bus update list.
                                    if (Globals.BigQuery.GetReservationByID(RoomReservationID, out currentResDB))
                                    {
                                        // Each linked room takes the suite's new arrival. Its
                                        // departure stays as stored and is read back for the
                                        // appointment's End.
                                        currentResDB.ArrivalDate = CurrentReservation.ArrivalDate;
                                        if (currentResDB.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3))
                                        {
                                            // A null environment makes the preconditioning step
                                            // look the room's environment up by IDEnvironment. The
                                            // suite's old arrival serves as this room's previous
                                            // arrival too.
                                            PreconditioningOperationsOnReservationEdit(currentResDB, null, PreviousArrivalDate);
                                            PlannerStorage.Appointments[i].Start = currentResDB.ArrivalDate;
                                            PlannerStorage.Appointments[i].End = currentResDB.DepartureDate;
                                            if (currentResDB.State == ReservationState.Temporary)
                                            {
                                                int Index = FindTempApt(currentResDB.ID);
                                                if (Index > -1)
                                                {
                                                    ObjTempAptPlanner.RemoveAt(Index);
                                                }
                                                ObjTempAptPlanner.Add(currentResDB);
                                            }
                                            objReservationForWriteSwitch.Add(currentResDB);
                                        }
                                    }
                                }
                            }

                            // Aggiorno la data di inizio validità delle credenziali di accesso collegate al cliente con la data
                            // di arrivo della prenotazione appena aggiornata
                            List<BIGCardDB> objCard = new List<BIGCardDB>();
                            // Cards are looked up for CustomerLoaded, the customer shown in the
                            // form. Only cards in Created or Replaced state get the new
                            // ValidFromDate; cards in other states are neither changed nor
                            // rewritten.
                            if (Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out objCard))
                            {
                                for (int i = 0; i < objCard.Count; i++)
                                {
                                    if (objCard[i].State == CardState.Created || objCard[i].State == CardState.Replaced)
                                    {
                                        objCard[i].ValidFromDate = CurrentReservation.ArrivalDate;
                                        objCard[i].SaveChanges(Globals.CurrentUserLogged.Username);
                                        // If the card open in the form is one of them, its
                                        // in-memory copy and the two validity text boxes are
                                        // refreshed, so the form does not keep showing the old
                                        // start.
                                        if (CardLoaded != null && CardLoaded.ID == objCard[i].ID)
                                        {
                                            CardLoaded.ValidFromDate = CurrentReservation.ArrivalDate;
                                            // Written as day/month/year with two-digit day and
                                            // month. D2 sets only a minimum width, so a four-digit
                                            // year stays four digits.
                                            txtStartValidityDateTimeCISA.Text = CardLoaded.ValidFromDate.Day.ToString("D2") + "/" + CardLoaded.ValidFromDate.Month.ToString("D2") + "/" + CardLoaded.ValidFromDate.Year.ToString("D2");
                                            txtStartValidityTimeCISA.Text = CardLoaded.ValidFromDate.Hour.ToString("D2") + ":" + CardLoaded.ValidFromDate.Minute.ToString("D2");
                                        }
                                        NeedToRewriteCISA(objCard[i], 0, true);
                                    }
                                }
                            }

                            // Aggiorna le credenziali delle prenotazioni sul BUS e lo stato delle stanze nel planner
                            for (int i = 0; i < objReservationForWriteSwitch.Count; i++)
                            {
                                // Runs once per reservation collected above, after all saves. Each
                                // room's IDEnvironment goes to AggiornaStatoPlannerStanza, so
                                // every affected room in the planner is refreshed, not only the
                                // selected one.
                                UpdateCardOnBus(objReservationForWriteSwitch[i], i == 0);
                                AggiornaStatoPlannerStanza(objReservationForWriteSwitch[i].IDEnvironment);
                            }

                            // Comunico ad altri processi che ci possono essere delle credenziali validate non riscontrate nelle banche dati
                            long commandId;
                            // Sent once, after all card and bus updates, at low priority with the
                            // gateway instance GUID as value; the returned command ID is not used.
                            Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out commandId, BIGServer3.Priority.prLow, "srvWCSService");

                            objReservationForWriteSwitch.Clear();
                            objReservationForWriteSwitch = null;
                        }
                    }
                    else
                    {
                        result = false;
                        MessageBox.Show(ml.ml_string(1259, "La prenotazione è stata archiviata da un altro utente!!!"));
                        // Reached when the state read at load time is Archived. The form is then
                        // updated through ReservationRemovedByOtherUser, the same call the step
                        // handlers make when the reservation cannot be loaded at all.
                        ReservationRemovedByOtherUser();
                    }
                }
                else
                {
                    result = false;
                    // The overlap check failed before anything was changed, so the message is the
                    // only effect.
                    MessageBox.Show(ml.ml_string(845, "E' presente un'altra prenotazione nel periodo specificato"));
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the move here with false and no message, including one from
                // parsing appointment descriptions or from Convert.ToInt32. Changes saved before
                // the throw stay saved.
                if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex, null);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Acts only on checked-in reservations. After a date change it runs an optional end-logic
        /// request, then UpdatePreConditioningLogics, a logics refresh broadcast and
        /// CheckForPreconditioningExecution, in that order. Reservations in other states pass
        /// through untouched. Exceptions are logged and swallowed, so callers cannot tell whether
        /// it ran.
        /// </summary>
        private void PreconditioningOperationsOnReservationEdit(SelraLio Reservation, BIGEnvironmentDB Environment, DateTime PreviousArrivalDate)
        {
            try
            {
                if (Reservation.State == ReservationState.CheckIn)
                {
                    long commandid;
                    int timeoutsec = 0;

                    // The end logic is considered only when the arrival moved later. For example,
                    // 14:00 to 16:00 gives CompareTo > 0; moving it earlier or leaving it
                    // unchanged skips this block and leaves timeoutsec at 0.
                    if (Reservation.ArrivalDate.CompareTo(PreviousArrivalDate) > 0)
                    {
                        // An ID of -1 or less skips the request.
                        if (Reservation.IDBigLogicPreconditioningEnd > -1)
                        {
                            if (Globals.BigQuery.PreconditioningStartedForReservation(Reservation))
                            {
                                // The 30-second timeout is set only on this path and is later
                                // passed to CheckForPreconditioningExecution; every other path
                                // passes 0.
                                timeoutsec = 30;
                                Globals.BigLogger?.LogAlways(String.Format("PRECONDITIONING END (ID {0}) ", Reservation.IDBigLogicPreconditioningEnd) +
                                    String.Format("REQUEST EXECUTION for reservation {0} on room {1}", Reservation.ID, Reservation.NRoom), null, null);

                                // The payload is pipe-separated: logic ID, the boolean true
                                // (formatted as True), reservation ID and environment ID, for
                                // example 57|True|1203|14.
                                Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC",
                                    string.Format("{0}|{1}|{2}|{3}", Reservation.IDBigLogicPreconditioningEnd, true, Reservation.ID, Reservation.IDEnvironment),
                                    0, "STRING", out commandid, BIGServer3.Priority.prLow, "srvWCSService");
                                // DoEvents lets the UI process pending messages between server
                                // requests. Queued clicks can be dispatched here too, which is why
                                // the step buttons detach their own Click handlers while a move
                                // runs.
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                    }

                    // Suite room updates pass null, so the room's environment is loaded here from
                    // the reservation's IDEnvironment.
                    if (Environment == null)
                    {
                        Globals.BigQuery.GetEnvironmentByID(Reservation.IDEnvironment, out Environment);
                    }

                    // The database update comes before the refresh broadcast and the execution
                    // check, so both act after the new logics are written.
                    Globals.BigQuery.UpdatePreConditioningLogics(Globals.CurrentUserLogged.Username, Environment, Reservation.ID);

                    Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out commandid, BIGServer3.Priority.prLow, "srvWCSService");
                    System.Windows.Forms.Application.DoEvents();

                    Globals.BigQuery.CheckForPreconditioningExecution(ref Globals.BIGSrv3, Reservation, null, timeoutsec);
                    System.Windows.Forms.Application.DoEvents();

                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Moves the selected appointment's arrival one step earlier: a day in day view, otherwise
        /// 15 minutes, possibly replaced by the room's working-hour step. No range check is made
        /// here, because an earlier start cannot pass the end.
        /// </summary>
        private void btnPrevDayStart_Click(object sender, EventArgs e)
        {
            try
            {
                // The handler detaches itself while it runs and reattaches on each normal return
                // path. Reservation_MoveArrivalDateTime pumps messages with DoEvents, so a second
                // click could otherwise start a nested move.
                btnPrevDayStart.Click -= new EventHandler(btnPrevDayStart_Click);

                if (CurrentSelectedApt != null)
                {
                    // Appointments with label 4 skip the lock check. For any other label, the room
                    // is looked up by the appointment's ResourceId, and a non-empty
                    // TemporarilyLockedUsername blocks the edit.
                    if (CurrentSelectedAptLabelID != 4)
                    {
                        BIGEnvironmentDB CurrentEnv = null;
                        Globals.BigQuery.GetEnvironmentByID(Convert.ToInt32(CurrentSelectedApt.ResourceId), out CurrentEnv);

                        if (CurrentEnv.TemporarilyLockedUsername != "")
                        {
                            MessageBox.Show(ml.ml_string(838, "Non è possibile eseguire modifiche sulla prenotazione poichè la camera è temporaneamente bloccata"));
                            btnPrevDayStart.Click += new EventHandler(btnPrevDayStart_Click);
                            return;                            
                        }
                    }
                    XmlDocument doc = new XmlDocument();
                    doc.Load(new StringReader(CurrentSelectedApt.Description));
                    // The reservation ID is the first attribute of the Description's root element.
                    // The reservation is then reloaded from the database, so the move works on
                    // current data rather than on the planner copy.
                    int ReservationID = Convert.ToInt32(doc.DocumentElement.Attributes[0].Value);

                    SelraLio CurrentReservation = null;
                    if (Globals.BigQuery.GetReservationByID(ReservationID, out CurrentReservation))
                    {
                        BIGEnvironmentDB CurrentEnv = null;
                        if (Globals.BigQuery.GetEnvironmentByID(CurrentReservation.IDEnvironment, out CurrentEnv))
                        {
                            DateTime NewStartDateTime = DateTime.MinValue;
                            if (Globals.PlannerView == PlannerView.day)
                            {
                                NewStartDateTime = CurrentSelectedApt.Start.AddDays(-1);
                            }
                            else
                            {
                                NewStartDateTime = CurrentSelectedApt.Start.AddMinutes(-15);

                                // When the room has an entry in WorkingHourEnvironments,
                                // CalcPrevStep replaces the plain 15-minute result, given both the
                                // candidate and the current start.
                                if (WorkingHourEnvironments.ContainsKey(CurrentReservation.IDEnvironment))
                                {
                                    NewStartDateTime = WorkingHourEnvironments[CurrentReservation.IDEnvironment].CalcPrevStep(NewStartDateTime, CurrentSelectedApt.Start, true, false);
                                }
                            }
                            // The boolean result is not used; failures are already reported inside
                            // the move.
                            Reservation_MoveArrivalDateTime(CurrentReservation, CurrentEnv, NewStartDateTime);
                        }
                    }
                    else
                    {
                        // A failed GetReservationByID is treated as the reservation having been
                        // deleted by another user.
                        MessageBox.Show(ml.ml_string(1258, "La prenotazione è stata eliminata da un altro utente!!!"));
                        ReservationRemovedByOtherUser();
                    }
                }
                btnPrevDayStart.Click += new EventHandler(btnPrevDayStart_Click);
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex, null);
            }
        }

        /// <summary>
        /// Moves the arrival one step later, after checking that the new start stays before the
        /// end; the check uses the plain day or 15-minute step.
        /// </summary>
        private void btnNextDayStart_Click(object sender, EventArgs e)
        {
            try
            {
                btnNextDayStart.Click -= new EventHandler(btnNextDayStart_Click);

                if (CurrentSelectedApt != null)
                {
                    if (Globals.PlannerView == PlannerView.day)
                    {
                        DateTime NewStartDateTime = CurrentSelectedApt.Start;
                        NewStartDateTime = NewStartDateTime.AddDays(1);

                        // Day view compares dates only. A start on day 3 with an end on day 4
                        // gives a new start date of day 4, which is not before the end date, so
                        // the move is refused.
                        if (NewStartDateTime.Date >= CurrentSelectedApt.End.Date)
                        {
                            MessageBox.Show(ml.ml_string(846, "IMPOSSIBILE!!!....Data di Inizio uguale o maggiore di quella di fine"));
                            btnNextDayStart.Click += new EventHandler(btnNextDayStart_Click);
                            return;
                        }
                    }
                    else
                    {
                        // Outside day view, the start plus 15 minutes must fall strictly before
                        // the end. Start 10:00 with end 10:15 gives a span of 0 and is refused;
                        // end 10:30 gives -15 and is allowed.
                        TimeSpan span = CurrentSelectedApt.Start.AddMinutes(15) - CurrentSelectedApt.End;
                        if (span.TotalMinutes >= 0)
                        {
                            MessageBox.Show(ml.ml_string(846, "IMPOSSIBILE!!!....Data di Inizio uguale o maggiore di quella di fine"));
                            btnNextDayStart.Click += new EventHandler(btnNextDayStart_Click);
                            return;
                        }
                    }
                    // Same room-lock check as in btnPrevDayStart_Click, made only after the range
                    // check has passed.
                    if (CurrentSelectedAptLabelID != 4)
                    {
                        BIGEnvironmentDB CurrentEnv = null;
                        Globals.BigQuery.GetEnvironmentByID(Convert.ToInt32(CurrentSelectedApt.ResourceId), out CurrentEnv);

                        if (CurrentEnv.TemporarilyLockedUsername != "")
                        {
                            MessageBox.Show(ml.ml_string(838, "Non è possibile eseguire modifiche sulla prenotazione poichè la camera è temporaneamente bloccata"));
                            btnNextDayStart.Click += new EventHandler(btnNextDayStart_Click);
                            return;
                        }
                    }
                    XmlDocument doc = new XmlDocument();
                    doc.Load(new StringReader(CurrentSelectedApt.Description));
                    int ReservationID = Convert.ToInt32(doc.DocumentElement.Attributes[0].Value);

                    SelraLio CurrentReservation = null;
                    if (Globals.BigQuery.GetReservationByID(ReservationID, out CurrentReservation))
                    {
                        BIGEnvironmentDB CurrentEnv = null;
                        if (Globals.BigQuery.GetEnvironmentByID(CurrentReservation.IDEnvironment, out CurrentEnv))
                        {
                            DateTime NewStartDateTime = DateTime.MinValue;
                            if (Globals.PlannerView == PlannerView.day)
                            {
                                NewStartDateTime = CurrentSelectedApt.Start;
                                NewStartDateTime = NewStartDateTime.AddDays(1);
                            }
                            else
                            {
                                NewStartDateTime = CurrentSelectedApt.Start;
                                NewStartDateTime = NewStartDateTime.AddMinutes(15);

                                if (WorkingHourEnvironments.ContainsKey(CurrentReservation.IDEnvironment))
                                {
                                    // When the room has a working-hour entry, CalcNextStep
                                    // replaces the plain candidate, using the current start as
                                    // reference.
                                    NewStartDateTime = WorkingHourEnvironments[CurrentReservation.IDEnvironment].CalcNextStep(NewStartDateTime, CurrentSelectedApt.Start, false, true);
                                }
                            }
                            Reservation_MoveArrivalDateTime(CurrentReservation, CurrentEnv, NewStartDateTime);
                        }
                    }
                    else
                    {
                        MessageBox.Show(ml.ml_string(1258, "La prenotazione è stata eliminata da un altro utente!!!"));
                        ReservationRemovedByOtherUser();
                    }

                }
                btnNextDayStart.Click += new EventHandler(btnNextDayStart_Click);
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex, null);
            }
        }

        /// <summary>
        /// Moves the departure one step earlier and passes it to Reservation_MoveDepartureDateTime.
        /// The variable NewStartDateTime here holds the new end, not a start.
        /// </summary>
        private void btnPrevDayEnd_Click(object sender, EventArgs e)
        {
            try
            {
                btnPrevDayEnd.Click -= new EventHandler(btnPrevDayEnd_Click);

                if (CurrentSelectedApt != null)
                {
                    if (Globals.PlannerView == PlannerView.day)
                    {
                        DateTime NewStartDateTime = CurrentSelectedApt.End;
                        NewStartDateTime = NewStartDateTime.AddDays(-1);

                        // Day view: the new end date must stay after the start date. A start on
                        // day 3 with an end on day 5 may move to day 4, while an end on day 4 may
                        // not.
                        if (NewStartDateTime.Date <= CurrentSelectedApt.Start.Date)
                        {
                            MessageBox.Show(ml.ml_string(847, "IMPOSSIBILE!!!....Data di Fine uguale o minore di quella di inizio"));
                            btnPrevDayEnd.Click += new EventHandler(btnPrevDayEnd_Click);
                            return;
                        }
                    }
                    else
                    {
                        // Outside day view, at least 15 minutes must remain after the step. Start
                        // 10:00 with end 10:30 leaves exactly 15 and is allowed; end 10:25 leaves
                        // 10 and is refused.
                        TimeSpan span = CurrentSelectedApt.End.AddMinutes(-15) - CurrentSelectedApt.Start;
                        if (span.TotalMinutes < 15)
                        {
                            MessageBox.Show(ml.ml_string(847, "IMPOSSIBILE!!!....Data di Fine uguale o minore di quella di inizio"));
                            btnPrevDayEnd.Click += new EventHandler(btnPrevDayEnd_Click);
                            return;
                        }
                    }
                    if (CurrentSelectedAptLabelID != 4)
                    {
                        BIGEnvironmentDB CurrentEnv = null;
                        Globals.BigQuery.GetEnvironmentByID(Convert.ToInt32(CurrentSelectedApt.ResourceId), out CurrentEnv);

                        if (CurrentEnv.TemporarilyLockedUsername != "")
                        {
                            MessageBox.Show(ml.ml_string(838, "Non è possibile eseguire modifiche sulla prenotazione poichè la camera è temporaneamente bloccata"));
                            btnPrevDayEnd.Click += new EventHandler(btnPrevDayEnd_Click);
                            return;
                        }
                    }
                    XmlDocument doc = new XmlDocument();
                    doc.Load(new StringReader(CurrentSelectedApt.Description));
                    int ReservationID = Convert.ToInt32(doc.DocumentElement.Attributes[0].Value);

                    SelraLio CurrentReservation = null;
                    if (Globals.BigQuery.GetReservationByID(ReservationID, out CurrentReservation))
                    {
                        BIGEnvironmentDB CurrentEnv = null;
                        if (Globals.BigQuery.GetEnvironmentByID(CurrentReservation.IDEnvironment, out CurrentEnv))
                        {
                            DateTime NewStartDateTime = DateTime.MinValue;
                            if (Globals.PlannerView == PlannerView.day)
                            {
                                NewStartDateTime = CurrentSelectedApt.End;
                                NewStartDateTime = NewStartDateTime.AddDays(-1);
                            }
                            else
                            {
                                NewStartDateTime = CurrentSelectedApt.End;
                                NewStartDateTime = NewStartDateTime.AddMinutes(-15);

                                if (WorkingHourEnvironments.ContainsKey(CurrentReservation.IDEnvironment))
                                {
                                    // CalcPrevStep gets the current end as reference, with the two
                                    // boolean flags swapped compared with the earlier-arrival
                                    // case.
                                    NewStartDateTime = WorkingHourEnvironments[CurrentReservation.IDEnvironment].CalcPrevStep(NewStartDateTime, CurrentSelectedApt.End, false, true);
                                }
                            }
                            Reservation_MoveDepartureDateTime(CurrentReservation, CurrentEnv, NewStartDateTime);
                        }
                    }
                    else
                    {
                        MessageBox.Show(ml.ml_string(1258, "La prenotazione è stata eliminata da un altro utente!!!"));
                        ReservationRemovedByOtherUser();
                    }
                }
                btnPrevDayEnd.Click += new EventHandler(btnPrevDayEnd_Click);
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex, null);
            }
        }

        /// <summary>
        /// Removes from the planner each appointment whose suite reservation is IDSuiteReservation.
        /// The index is looked up again after every removal, because removing shifts the positions
        /// of later appointments; the loop ends once GetApointmentIndexBySuiteReservation returns a
        /// negative index. The out value ResourceID serves as the reservation ID for both the
        /// room-state refresh and the ObjTempAptPlanner lookup.
        /// </summary>
        private void RemoveRoomReservationFromPlannerByIDSuiteReservationID(int IDSuiteReservation)
        {
            int ResourceID;
            int index = GetApointmentIndexBySuiteReservation(IDSuiteReservation, out ResourceID);

            if (index >= 0)
            {
                while (index >= 0)
                {
                    // The appointment is removed before the room-state refresh, so
                    // AggiornaStatoPlannerStanza runs without it in storage.
                    PlannerStorage.Appointments.Remove(PlannerStorage.Appointments[index]);

                    SelraLio reservation = null;
                    if (Globals.BigQuery.GetReservationByID(ResourceID, out reservation))
                    {
                        AggiornaStatoPlannerStanza(reservation.IDEnvironment);
                    }

                    int Index = FindTempApt(ResourceID);
                    if (Index > -1)
                    {
                        ObjTempAptPlanner.RemoveAt(Index);
                    }

                    index = GetApointmentIndexBySuiteReservation(IDSuiteReservation, out ResourceID);
                }
            }
        }

        /// <summary>
        /// Sets LabelKey to 3 on the planner appointments linked to the suite reservation and
        /// refreshes each one's room state. Indexes and room reservation IDs are first collected
        /// into two parallel lists, where position i of one matches position i of the other; the
        /// appointments are changed only afterwards.
        /// </summary>
        private void UpdateRoomReservationStatusFromPlannerByIDSuiteReservationID(int IDSuiteReservation)
        {
            List<int> AppointmentResourceIndex = new List<int>();
            List<int> RoomReservationIDList = new List<int>();

            for (int i = 0; i < PlannerStorage.Appointments.Count; i++)
            {
                XmlDocument doc = new XmlDocument();
                // Each Description is parsed as XML and its first ID_SUITE_RESERVATION element is
                // read. An empty description or a missing element makes the method throw, since
                // nothing here handles it.
                doc.Load(new StringReader(PlannerStorage.Appointments[i].Description));
                XmlElement CurrentReservationDescriptionApt = doc.DocumentElement;

                if (Convert.ToInt32(doc.GetElementsByTagName("ID_SUITE_RESERVATION")[0].InnerText) == IDSuiteReservation)
                {
                    AppointmentResourceIndex.Add(i);
                    RoomReservationIDList.Add(Convert.ToInt32(CurrentReservationDescriptionApt.Attributes[0].Value));
                }
            }

            for (int i = 0; i < AppointmentResourceIndex.Count; i++)
            {
                // BeginUpdate and EndUpdate bracket the label change, so the scheduler applies it
                // as a single update.
                PlannerStorage.Appointments[AppointmentResourceIndex[i]].BeginUpdate();
                PlannerStorage.Appointments[AppointmentResourceIndex[i]].LabelKey = 3;
                PlannerStorage.Appointments[AppointmentResourceIndex[i]].EndUpdate();

                SelraLio reservation = null;
                if (Globals.BigQuery.GetReservationByID(RoomReservationIDList[i], out reservation))
                {
                    AggiornaStatoPlannerStanza(reservation.IDEnvironment);
                }
            }
        }

        /// <summary>
        /// Moves the departure one step later. No range check is made, because a later end cannot
        /// cross the start.
        /// </summary>
        private void btnNextDayEnd_Click(object sender, EventArgs e)
        {
            try
            {
                btnNextDayEnd.Click -= new EventHandler(btnNextDayEnd_Click);

                if (CurrentSelectedApt != null)
                {
                    DateTime NewStartDateTime = DateTime.MinValue;
                    if (CurrentSelectedAptLabelID != 4)
                    {
                        BIGEnvironmentDB CurrentEnv = null;
                        Globals.BigQuery.GetEnvironmentByID(Convert.ToInt32(CurrentSelectedApt.ResourceId), out CurrentEnv);

                        if (CurrentEnv.TemporarilyLockedUsername != "")
                        {
                            MessageBox.Show(ml.ml_string(838, "Non è possibile eseguire modifiche sulla prenotazione poichè la camera è temporaneamente bloccata"));
                            btnNextDayEnd.Click += new EventHandler(btnNextDayEnd_Click);
                            return;
                        }
                    }
                    XmlDocument doc = new XmlDocument();
                    doc.Load(new StringReader(CurrentSelectedApt.Description));
                    int ReservationID = Convert.ToInt32(doc.DocumentElement.Attributes[0].Value);

                    SelraLio CurrentReservation = null;
                    if (Globals.BigQuery.GetReservationByID(ReservationID, out CurrentReservation))
                    {
                        BIGEnvironmentDB CurrentEnv = null;
                        if (Globals.BigQuery.GetEnvironmentByID(CurrentReservation.IDEnvironment, out CurrentEnv))
                        {
                            if (Globals.PlannerView == PlannerView.day)
                            {
                                NewStartDateTime = CurrentSelectedApt.End.AddDays(1);
                            }
                            else
                            {
                                NewStartDateTime = CurrentSelectedApt.End.AddMinutes(15);

                                if (WorkingHourEnvironments.ContainsKey(CurrentReservation.IDEnvironment))
                                {
                                    // When the room has a working-hour entry, CalcNextStep
                                    // replaces the plain candidate, using the current end as
                                    // reference.
                                    NewStartDateTime = WorkingHourEnvironments[CurrentReservation.IDEnvironment].CalcNextStep(NewStartDateTime, CurrentSelectedApt.End, true, false);
                                }
                            }
                            Reservation_MoveDepartureDateTime(CurrentReservation, CurrentEnv, NewStartDateTime);
                        }
                    }
                    else
                    {
                        MessageBox.Show(ml.ml_string(1258, "La prenotazione è stata eliminata da un altro utente!!!"));
                        ReservationRemovedByOtherUser();
                    }
                }
                btnNextDayEnd.Click += new EventHandler(btnNextDayEnd_Click);
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex, null);
            }
        }

        /// <summary>
        /// Reports whether the appointment differs from its snapshot. It returns false only when
        /// both are non-null and start, end and ResourceId all match, with ResourceId compared by
        /// the == operator. A null argument, any difference or an exception returns true.
        /// </summary>
        private bool ExecutedUpdateOperation(Appointment AptCorrente, Appointment AptSorgente)
        {
            try
            {
                if (AptCorrente != null && AptSorgente != null)
                {
                    if (DateTime.Compare(AptCorrente.Start, AptSorgente.Start) == 0)
                    {
                        if (DateTime.Compare(AptCorrente.End, AptSorgente.End) == 0)
                        {
                            if (AptCorrente.ResourceId == AptSorgente.ResourceId)
                                return false;
                            else
                                return true;
                        }
                        else
                            return true;
                    }
                    else
                        return true;
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
                return true;
            }
        }

        /// <summary>
        /// Apre una prenotazione temporanea e imposta il comportamento dei pulsanti verso un nuovo cliente
        /// </summary>
        private void btnConfirmationBooking_Click(object sender, EventArgs e)
        {
            try
            {
                // Counts the rows added from ObjTempAptPlanner; the temporary-state check further
                // down starts at this row index.
                int AptSelected = 0;
                // Resetto la tabella delle camere selezionate nel caso non sia piena e non vi fosse associato un cliente
                if (_mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count == 0 &&
                    ((CustomerLoaded == null) || (CustomerLoaded.ID < 1) || (customerUnknown)))
                {
                    // Visualizzo la ricerca del cliente
                    grpCustomerStaff.CaptionImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\TP_Client_In.png"));
                    // Taken when the grid is empty and no known customer is loaded. A fresh
                    // customer with ID 0 is created and the form is set up for a surname search,
                    // with the confirm and check-in buttons hidden.
                    grpCustomerStaff.Text = ml.ml_string(323, "Cliente");
                    AutoSearch = true;
                    CustomerLoaded = new BIGCustomerStaffDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    CustomerLoaded.ID = 0;
                    EmptyCustomerStaffFields(sender);
                    LoadlstSurname(CustomerStaffTypeID.Customer, true);
                    btnOpenSearchRoom.Visible = true;
                    btnDeleteRowRoom.Visible = true;
                    lueSurname.Text = String.Empty;
                    txtSurname.Text = String.Empty;
                    lueSurname.EditValue = -1;
                    btnConfirmation.Visible = false;
                    btnCheckInRoom.Visible = false;
                }
                else
                {
                    // Otherwise the grid is emptied and the customer flagged as unknown before the
                    // calls below rebuild it.
                    AutoSearch = false;
                    customerUnknown = true;
                    _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Clear();
                }

                ShowSurnameButtons(AutoSearch);
                LoadSettingsgrdRoomBooked();
                LoadCustomerRoomBooked();
                LoadCustomerCard(-1);
                CardLoaded = null;

                for (int i = 0; i < ObjTempAptPlanner.Count; i++)
                {
                    // Only temporary reservations not tied to a suite (IDSuiteReservation below 1)
                    // become rows. Times are written as hours:minutes, so 9:05 becomes 09:05, and
                    // dates follow the same day/month/year text as the card fields.
                    if (ObjTempAptPlanner[i].IDSuiteReservation < 1)
                    {
                        BIGEnvironmentDB CurrentEnv = null;
                        Globals.BigQuery.GetEnvironmentByID(ObjTempAptPlanner[i].IDEnvironment, out CurrentEnv);

                        DataRow RoomBookedDataRow = _mDataSet.Tables[Globals.NameDataSetRoomBookedList].NewRow();
                        RoomBookedDataRow["Room"] = CurrentEnv.NRoom;
                        RoomBookedDataRow["ArrivalDate"] = ObjTempAptPlanner[i].ArrivalDate.Day.ToString("D2") + "/" + ObjTempAptPlanner[i].ArrivalDate.Month.ToString("D2") + "/" + ObjTempAptPlanner[i].ArrivalDate.Year.ToString("D2");
                        RoomBookedDataRow["ArrivalTime"] = ObjTempAptPlanner[i].ArrivalDate.Hour.ToString("D2") + ":" + ObjTempAptPlanner[i].ArrivalDate.Minute.ToString("D2");
                        RoomBookedDataRow["DepartureDate"] = ObjTempAptPlanner[i].DepartureDate.Day.ToString("D2") + "/" + ObjTempAptPlanner[i].DepartureDate.Month.ToString("D2") + "/" + ObjTempAptPlanner[i].DepartureDate.Year.ToString("D2");
                        RoomBookedDataRow["DepartureTime"] = ObjTempAptPlanner[i].DepartureDate.Hour.ToString("D2") + ":" + ObjTempAptPlanner[i].DepartureDate.Minute.ToString("D2");
                        // The reservation ID is stored in the Guid column; the temporary-state
                        // check below turns it back into an int with Convert.ToInt32.
                        RoomBookedDataRow["Guid"] = ObjTempAptPlanner[i].ID;
                        RoomBookedDataRow["StateBooking"] = (int)ObjTempAptPlanner[i].State;
                        RoomBookedDataRow["AutomaticCheckOut"] = ObjTempAptPlanner[i].AutoCheckOut;
                        RoomBookedDataRow["AutomaticCheckIn"] = ObjTempAptPlanner[i].AutoCheckIn;                        
                        _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Add(RoomBookedDataRow);

                        AptSelected++;
                    }
                }
                grdRoomBookedAssignedControl.RefreshDataSource();

                pnCustomerStaffDetails.Visible = true;
                // SaveCustomerStaffDetails runs only for a customer already stored (ID above 0);
                // the new customer created above has ID 0 and is not saved here.
                if (CustomerLoaded.ID > 0)
                {
                    SaveCustomerStaffDetails();
                }
                grpPlanner.Visible = false;
                btnDettaglioCliente.Visible = true;
                btnDettaglioCliente.Checked = true;
                grpGrid.Visible = false;
                // Clearing the selection means the step buttons do nothing until another
                // appointment is selected.
                CurrentSelectedApt = null;

                if (CustomerLoaded.ID > 0)
                {
                    if (CustomerLoaded.State == CustomerStaffState.Archived)
                    {
                        // Solo se non ci sono prenotazioni in stato temporaneo aggiungo il pulsante di prenotazione a quelli selezionati
                        bool someTemporaryReservationFound = true;
                        // The flag stays true until a row's reservation is found in Temporary
                        // state, and the loop stops at the first such row. Starting at AptSelected
                        // skips that many leading rows: with 2 temporary rows added and 5 rows in
                        // the table, rows 2 to 4 are checked.
                        for (int i = AptSelected; i < _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count && someTemporaryReservationFound != false; i++)
                        {
                            DataRow CurrRoomBooked = _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows[i];
                            SelraLio CurrReservation = null;
                            if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(CurrRoomBooked["Guid"]), out CurrReservation))
                            {
                                if (CurrReservation.State == ReservationState.Temporary)
                                {
                                    someTemporaryReservationFound = false;
                                }
                            }
                        }
                        // The check-in and delete-booking-and-card buttons are shown only for an
                        // archived customer, and only when no checked row holds a temporary
                        // reservation.
                        if (someTemporaryReservationFound)
                        {
                            btnConfirmation.Visible = true;
                            btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckIn;
                            btnConfirmation.Image = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Checkin.png"));
                            btnDeleteBooking.Visible = true;
                            btnDeleteBooking.Text = ConstantsTranslatable.BtnDeleteBookingAndCard;
                            btnDeleteBooking.Image = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Cancel_Room.png"));
                            btnBloc.Visible = false;
                        }
                    }
                    else
                    {
                        // Customers that are not archived get the standard toolbar layout instead.
                        SetCustomerToolbarLayout();
                    }
                }

                // Focus goes to whichever surname editor is visible; the lookup also has its
                // dropdown closed after receiving focus.
                if (lueSurname.Visible)
                {
                    lueSurname.Focus();
                    lueSurname.ClosePopup();
                }
                else
                {
                    txtSurname.Focus();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, and the steps completed before the throw are not
                // undone.
                if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex, null);
            }
        }
    }
}
