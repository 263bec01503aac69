/*
 * Moves planner reservations between rooms and times, checks reservations out, asks the server to
 * run preconditioning-end logic, and blocks, unblocks or deletes the loaded customer or staff
 * member. A move reads the reservation ID from the appointment's XML description, checks room
 * locks, working hours and booking overlap, and saves the edit. It then copies the saved
 * reservation back onto the planner appointment and rebuilds the per-room child reservations when
 * a suite is the source or target. State shared across these methods includes PlannerStorage, the
 * ObjTempAptPlanner cache, the room lock columns, CustomerLoaded and CardLoaded. The text of
 * btnBloc selects which of its three actions a click performs.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ServiceProcess;

using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraNavBar;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraScheduler;
using DevExpress.XtraEditors;


using BIG.Database;
using BIG.Database.Classes;
using BIG.Static;


using Melveto.Classes;
using System.Collections.Generic;
using System.IO;

using System.Drawing.Printing;

using System.Xml;
using System.Xml.Serialization;
using System.Linq.Expressions;

using Greatis.FormDesigner;
using BIG.Static.Enum;


namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        /// <summary>
        /// Returns false after showing a message whenever the move is rejected, and true when the
        /// move is applied or when no appointment is given. Each rejection returns before
        /// btnMoveBooking is unchecked, so move mode stays on for another try. The arrival and
        /// departure passed in are only requests: the appointment is finally set from the
        /// reservation as saved.
        /// </summary>
        private bool MoveReservationInPlanner(Appointment SourceAppointment, int NewEnvironmentID, DateTime Arrival, DateTime Departure)
        {
            if (SourceAppointment != null)
            {
                BIGEnvironmentDB bigEnv = null;
                Globals.BigQuery.GetEnvironmentByID(System.Convert.ToInt32(NewEnvironmentID), out bigEnv);

                // When the current appointment label is 4 the lock on the target room is not
                // checked. Otherwise a lock is accepted only when it is held by the logged-in user
                // on this same machine name.
                if (CurrentSelectedAptLabelID != 4)
                {
                    if (bigEnv.TemporarilyLockedUsername != "")
                    {
                        if ((bigEnv.TemporarilyLockedUsername != Globals.CurrentUserLogged.Username) || (bigEnv.TemporarilyLockedPCName != Environment.MachineName))
                        {
                            MessageBox.Show(MultiLang.ml.ml_string(838, "Non è possibile eseguire modifiche sulla prenotazione poichè la camera è temporaneamente bloccata"));
                            return false;
                        }
                    }
                }

                // Only rooms listed in WorkingHourEnvironments are checked. The arrival must pass
                // IsWorkingTime as a start time and the departure as an end time, as the different
                // flag positions show.
                if (WorkingHourEnvironments.ContainsKey(bigEnv.ID))
                {
                    if (!WorkingHourEnvironments[bigEnv.ID].IsWorkingTime(Arrival.Hour, Arrival.Minute, true, false, false) ||
                        !WorkingHourEnvironments[bigEnv.ID].IsWorkingTime(Departure.Hour, Departure.Minute, false, true, false))
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(10270, "Impossibile effettuare una nuova prenotazione su questa stanza poichè il periodo indicato non è prenotabile!"));
                        return false;
                    }
                }

                // The reservation ID is the first attribute of the description's root element, as
                // in the ENVIRONMENT_CUSTOMER ID attribute that suite child appointments are given
                // further down.
                XmlDocument XDoc = new XmlDocument();
                XDoc.Load(new System.IO.StringReader(SourceAppointment.Description));
                XmlElement Root = XDoc.DocumentElement;
                SelraLio bigRes = null;

                // A reservation that can no longer be loaded is treated as deleted by another
                // user.
                if (Globals.BigQuery.GetReservationByID(System.Convert.ToInt32(Root.Attributes[0].Value), out bigRes))
                {
                    // A checked-in reservation passes only if the new arrival falls on the same
                    // calendar day, so it can change room but not date. For example, a check-in
                    // arriving on the 10th can be dropped on another room on the 10th, but
                    // dropping it on the 11th falls through to the message near the end.
                    if ((bigRes.State != BIG.Static.Enum.ReservationState.CheckIn) ||
                        ((bigRes.State == BIG.Static.Enum.ReservationState.CheckIn) && (bigRes.ArrivalDate.Date == Arrival.Date)))
                    {
                        BIGEnvironmentDB BigSourceEnv = null;
                        Globals.BigQuery.GetEnvironmentByID(bigRes.IDEnvironment, out BigSourceEnv);

                        // The source room's lock follows the same rule as the target: it must be
                        // free or held by this user on this machine.
                        if (BigSourceEnv.TemporarilyLockedUsername != "")
                        {
                            if ((BigSourceEnv.TemporarilyLockedUsername != Globals.CurrentUserLogged.Username) || 
                                (BigSourceEnv.TemporarilyLockedPCName != Environment.MachineName))
                            {
                                MessageBox.Show(MultiLang.ml.ml_string(838, "Non è possibile eseguire modifiche sulla prenotazione poichè la camera è temporaneamente bloccata"));
                                return false;
                            }
                        }

                        // With working hours on, the departure passed in is ignored and the
                        // original stay length is kept. For example, a stay from 14:00 to 10:00
                        // the next day is 20 hours, so a new arrival of 16:00 gives a departure of
                        // 12:00 the next day.
                        if (Globals.PlannerUseWorkingHours)
                            Departure = Arrival.AddHours((bigRes.DepartureDate - bigRes.ArrivalDate).TotalHours);

                        // The overlap check is given this reservation's own ID along with its
                        // state, which lets the reservation's own period be left out when it is
                        // compared with other bookings.
                        if (Globals.BigQuery.ReservationCanBeBooked(Arrival, Departure, System.Convert.ToInt32(NewEnvironmentID), bigRes.ID, bigRes.State))
                        {
                            // A reservation that is already archived is treated as archived by
                            // another user, and nothing is changed.
                            if (bigRes.State != BIG.Static.Enum.ReservationState.Archived)
                            {
                                // The edit is applied through bigRes by ref. The appointment below
                                // is set from the returned reservation, so the planner shows what
                                // was saved.
                                Globals.BigQuery.AccessControl_EditReservation(ref Globals.BIGSrv3, String.Empty, String.Empty, ref bigRes, NewEnvironmentID, Arrival, Departure);
 
                                SourceAppointment.Start = bigRes.ArrivalDate;
                                SourceAppointment.End = bigRes.DepartureDate;
                                SourceAppointment.ResourceId = bigRes.IDEnvironment;

                                // Only the displayed end is changed here, not the reservation. An
                                // end at or after the working-hours end hour is moved to the start
                                // hour of the next day. For example, with hours 8 to 19, an end at
                                // 20:30 is shown as 08:00 the next day.
                                if (Globals.PlannerUseWorkingHours && (SourceAppointment.End.Hour >= Globals.PlannerWorkingHoursEnd))
                                    SourceAppointment.End = new DateTime(SourceAppointment.End.AddDays(1).Year, SourceAppointment.End.AddDays(1).Month, SourceAppointment.End.AddDays(1).Day, Globals.PlannerWorkingHoursStart, 0, 0);

                                // The source room's state is refreshed now that the reservation
                                // has left it.
                                AggiornaStatoPlannerStanza(BigSourceEnv.ID);
                               
                                // The delete-operations button follows ExecutedUpdateOperation,
                                // which compares the appointment with the
                                // CurrentAptBeginOfOperation snapshot.
                                if (ExecutedUpdateOperation(SourceAppointment, CurrentAptBeginOfOperation))
                                    btnDeleteBookingOperations.Enabled = true;
                                else
                                    btnDeleteBookingOperations.Enabled = false;


                                // For a temporary reservation, the cached copy in
                                // ObjTempAptPlanner is replaced by the edited one. The room lock
                                // then moves from the source room to the target room.
                                if (bigRes.State == BIG.Static.Enum.ReservationState.Temporary)
                                {

                                    // The old entry is removed before the new one is added, so the
                                    // cache never holds two copies of the reservation.
                                    int Index = this.FindTempApt(bigRes.ID);
                                    if (Index > -1)
                                        this.ObjTempAptPlanner.RemoveAt(Index);

                                    ObjTempAptPlanner.Add(bigRes);

                                    // The WHERE clause clears the source lock only while it still
                                    // belongs to this user and machine, so a lock taken by someone
                                    // else is left alone. Single quotes in the machine name are
                                    // doubled so it stays a valid SQL literal.
                                    Globals.BigQuery.ExecuteNonQueryRequest("UPDATE Environment SET TEMPORARILY_LOCKED_USERNAME='', " +
                                                                                    "TEMPORARILY_LOCKED_PCNAME='', " +
                                                                                    "USERNAME='" + Globals.CurrentUserLogged.SQLUsername + "'," +
                                                                                    "TIMESTAMP=" + BIG.Static.Conversion.DateTimeToSQL(DateTime.Now) +
                                                                                    "WHERE ID=" + BigSourceEnv.ID.ToString() +
                                                                                    " AND TEMPORARILY_LOCKED_USERNAME='" + Globals.CurrentUserLogged.SQLUsername + "'" +
                                                                                    " AND TEMPORARILY_LOCKED_PCNAME='" + Environment.MachineName.Replace("'", "''") + "';");


                                    // The lock is then taken on the target room. If
                                    // SaveChanges fails because of a concurrent change, the row is
                                    // reloaded and the save is tried once more. If the second save
                                    // also fails, the method aborts with a message.
                                    bigEnv.TemporarilyLockedUsername = Globals.CurrentUserLogged.Username;
                                    bigEnv.TemporarilyLockedPCName = Environment.MachineName;

                                    if (!bigEnv.SaveChanges(Globals.CurrentUserLogged.Username))
                                    {
                                        Globals.BigQuery.GetEnvironmentByID(bigEnv.ID, out bigEnv);

                                        bigEnv.TemporarilyLockedUsername = Globals.CurrentUserLogged.Username;
                                        bigEnv.TemporarilyLockedPCName = Environment.MachineName;

                                        if (!bigEnv.SaveChanges(Globals.CurrentUserLogged.Username))
                                        {
                                            // By this point the reservation edit and the release
                                            // of the source-room lock have already been saved.
                                            // Returning here only skips taking the target lock and
                                            // the steps that follow.
                                            MessageBox.Show(MultiLang.ml.ml_string(840, "ERRORE!!! Ci sono state modifiche da altri utenti"));
                                            return false;
                                        }
                                    }
                                }

                                // The target room's state is refreshed after the lock change, so
                                // its planner state reflects the new reservation and lock.
                                AggiornaStatoPlannerStanza(bigEnv.ID);

                                // A suite source has one child reservation per room, each linked
                                // to this reservation through IDSuiteReservation. These children
                                // are removed here, and new ones are created further down if the
                                // target is also a suite.
                                if (BigSourceEnv.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Suite)
                                {
                                    int IDResSource;

                                    // Gives the planner index of an appointment whose suite
                                    // reservation is bigRes.ID, with that child's reservation ID
                                    // in IDResSource. A negative index means no child appointment
                                    // is left.
                                    int Index = this.GetApointmentIndexBySuiteReservation(bigRes.ID, out IDResSource);

                                    if (Index >= 0)
                                    {
                                        List<int> IDEnvSourceList = new List<int>();
                                        SelraLio bigConRes = null;

                                        // The search is repeated after each removal rather than
                                        // walking a list, because removing appointments shifts the
                                        // indexes. The loop ends when the search returns a
                                        // negative index.
                                        while (Index >= 0)
                                        {
                                            if (Globals.BigQuery.GetReservationByID(IDResSource, out bigConRes))
                                            {
                                                // End-of-preconditioning logic is sent for the child
                                                // only when it has an end-logic ID and its
                                                // preconditioning has started.
                                                if (bigConRes.IDBigLogicPreconditioningEnd > 0 && Globals.BigQuery.PreconditioningStartedForReservation(bigConRes))
                                                {
                                                    SendRequestForPreconditioningEndLogicsExecution(bigConRes.IDBigLogicPreconditioningEnd, bigConRes.ID, bigConRes.IDEnvironment);
                                                }

                                                // Child rooms are collected and refreshed after the
                                                // loop, so that each room's state is worked out once
                                                // all of the children are gone.
                                                IDEnvSourceList.Add(bigConRes.IDEnvironment);

                                                bigConRes.Delete(Globals.CurrentUserLogged.Username);
                                            }

                                            // The appointment is removed even when its reservation
                                            // could not be loaded, so the search cannot find it
                                            // again and the loop still moves on.
                                            PlannerStorage.Appointments.Remove(PlannerStorage.Appointments[Index]);

                                            // Index is reused here for the cache position before
                                            // the suite search sets it again.
                                            Index = this.FindTempApt(IDResSource);

                                            if (Index > -1)
                                                this.ObjTempAptPlanner.RemoveAt(Index);

                                            Index = this.GetApointmentIndexBySuiteReservation(bigRes.ID, out IDResSource);
                                        }

                                        for (int idxIDEnvSource = 0; idxIDEnvSource < IDEnvSourceList.Count; idxIDEnvSource++)
                                            AggiornaStatoPlannerStanza(IDEnvSourceList[idxIDEnvSource]);
                                    }
                                }

                                // For a suite target, one child reservation and one appointment
                                // are made for each room of the suite. Each copies the dates,
                                // customer, auto check-in/out flags and state from bigRes, which
                                // lets a later move find and remove them through the loop above.
                                if (bigEnv.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Suite)
                                {
                                    List<int> ListIDRoom = null;
                                    if (Globals.BigQuery.GetRoomIDBySuiteID(bigEnv.ID, out ListIDRoom))
                                    {
                                        BIGEnvironmentDB RoomEnv = null;

                                        for (int idxRooms = 0; idxRooms < ListIDRoom.Count; idxRooms++)
                                        {
                                            SelraLio newReservation = new SelraLio(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

                                            newReservation.Allday = false;
                                            newReservation.ArrivalDate = bigRes.ArrivalDate;
                                            newReservation.DepartureDate = bigRes.DepartureDate;
                                            newReservation.IDCustomer = bigRes.IDCustomer;
                                            newReservation.IDEnvironment = ListIDRoom[idxRooms];
                                            newReservation.IDSuiteReservation = bigRes.ID; 
                                            newReservation.AutoCheckOut = bigRes.AutoCheckOut;
                                            newReservation.AutoCheckIn = bigRes.AutoCheckIn;
                                            newReservation.State = bigRes.State;

                                            // The child is saved before its appointment is built,
                                            // and that appointment's description carries
                                            // newReservation.ID.
                                            newReservation.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3);

                                            newReservation.UserNameEdit = Globals.CurrentUserLogged.Username;

                                            // Preconditioning logics are updated only for rooms
                                            // with PreConditioning set. Start logics are updated
                                            // only for Booked or CheckIn children, while end
                                            // logics are updated whatever the state.
                                            if (Globals.BigQuery.GetEnvironmentByID(ListIDRoom[idxRooms], out RoomEnv))
                                            {
                                                if (RoomEnv.PreConditioning)
                                                {
                                                    if (newReservation.State == BIG.Static.Enum.ReservationState.Booked || newReservation.State == BIG.Static.Enum.ReservationState.CheckIn)
                                                    {
                                                        Globals.BigQuery.UpdatePreConditioningLogics(Globals.CurrentUserLogged.Username, RoomEnv, newReservation);
                                                    }

                                                    Globals.BigQuery.UpdatePreConditioningEndLogics(Globals.CurrentUserLogged.Username, RoomEnv, newReservation);
                                                }

                                                long requestId;

                                                // A logic refresh request is posted for every room
                                                // that could be loaded, after its logics were
                                                // updated.
                                                Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out requestId, BIGServer3.Priority.prLow, "");

                                                if (newReservation.State == BIG.Static.Enum.ReservationState.Booked || newReservation.State == BIG.Static.Enum.ReservationState.CheckIn)
                                                {
                                                    // Preconditioning start is checked only for Booked
                                                    // or CheckIn children, as the end check below is
                                                    // made for any state.
                                                    Globals.BigQuery.CheckForPreconditioningExecution(ref Globals.BIGSrv3, newReservation, RoomEnv, 10);
                                                }

                                                Globals.BigQuery.CheckForPreconditioningEndExecution(ref Globals.BIGSrv3, newReservation, null, 10, false);
                                            }
                                            // The appointment copies SourceAppointment's Start and
                                            // End as already adjusted above for working hours, and
                                            // is placed on the room's resource.
                                            Appointment NewApt = PlannerStorage.CreateAppointment(AppointmentType.Normal);

                                            NewApt.AllDay = SourceAppointment.AllDay;
                                            NewApt.Start = SourceAppointment.Start;
                                            NewApt.End = SourceAppointment.End;
                                            NewApt.LabelKey = SourceAppointment.LabelKey;
                                            NewApt.ResourceId = ListIDRoom[idxRooms];
                                            NewApt.Subject = SourceAppointment.Subject;

                                            XDoc.Load(new System.IO.StringReader(SourceAppointment.Description));
                                            XmlElement RootNode = XDoc.DocumentElement;

                                            // The customer ID text comes from the ID_CUSTOMER
                                            // element of the source appointment's description.
                                            string IDCustomer = Root.GetElementsByTagName("ID_CUSTOMER")[0].InnerText;

                                            // The description uses the same layout that the move
                                            // reads back: the ID attribute is the child
                                            // reservation ID, followed by the customer and the
                                            // parent suite reservation. The text is joined as a
                                            // plain string, so IDCustomer goes in as it is.
                                            NewApt.Description = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ENVIRONMENT_CUSTOMER ID=\"" + System.Convert.ToString(newReservation.ID) + "\"><ID_CUSTOMER>" +
                                            IDCustomer +
                                            "</ID_CUSTOMER><ID_SUITE_RESERVATION>" + bigRes.ID.ToString() + "</ID_SUITE_RESERVATION></ENVIRONMENT_CUSTOMER>";

                                            PlannerStorage.Appointments.Add(NewApt);

                                            // Every child is added to the temporary cache,
                                            // whatever its state.
                                            ObjTempAptPlanner.Add(newReservation);

                                            AggiornaStatoPlannerStanza(ListIDRoom[idxRooms]);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                MessageBox.Show(MultiLang.ml.ml_string(1259, "La prenotazione è stata archiviata da un altro utente!!!"));
                                // After the message, ReservationRemovedByOtherUser is left to
                                // update the planner for the archived reservation.
                                ReservationRemovedByOtherUser();

                                return false;
                            }
                        }
                        else
                        {
                            MessageBox.Show(MultiLang.ml.ml_string(845, "E' presente un'altra prenotazione nel periodo specificato"));
                            return false;
                        }
                    }
                    else
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(1573, "La prenotazione è in check-in, perciò può essere solo spostata di camera"));
                        return false;
                   }
                }
                else
                {
                    MessageBox.Show(MultiLang.ml.ml_string(1258, "La prenotazione è stata eliminata da un altro utente!!!"));
                    ReservationRemovedByOtherUser();
                    return false;
                }
            }
            else
            {
                if (SourceAppointment != null)
                {
                    SourceAppointment.LabelKey = CurrentSelectedAptLabelID;
                    SourceAppointment = null;
                    CurrentAptBeginOfOperation = null;
                }
                // With no source appointment the planner button group is disabled, and the method
                // still returns true.
                grpButtonPlanner.Enabled = false;
            }

            // Reached only on success or with no appointment, so move mode is turned off only
            // then.
            btnMoveBooking.Checked = false;
            return true;
        }

        /// <summary>
        /// With UpdateCards true, the reservation is archived with its departure set to now and
        /// then saved. With UpdateCards false the reservation is not changed, and the logic and
        /// scenario step runs only if the caller passed one that is already archived. Any exception
        /// is logged when a logger exists and is not rethrown.
        /// </summary>
        public void ReservationCheckout(SelraLio Reservation, bool ExecuteScenario, ref List<BIGCardDB> CustomerCards, bool UpdateCards = true)
        {
            try
            {
                if (UpdateCards)
                {
                    Reservation.State = BIG.Static.Enum.ReservationState.Archived;
                    Reservation.DepartureDate = DateTime.Now;

                    Reservation.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3);
                }

                if (Reservation.State == BIG.Static.Enum.ReservationState.Archived)
                {
                    // End-of-preconditioning logic takes precedence over the checkout scenario.
                    // For example, with IDBigLogicPreconditioningEnd 12 the logic request is sent
                    // and the scenario lookup is skipped even when ExecuteScenario is true.
                    if (Reservation.IDBigLogicPreconditioningEnd > 0)
                    {
                        SendRequestForPreconditioningEndLogicsExecution(Reservation.IDBigLogicPreconditioningEnd, Reservation.ID, Reservation.IDEnvironment);
                    }
                    else if (ExecuteScenario)
                    {
                        // ISNULL turns a room with no checkout scenario into 0, so a scenario is
                        // run only when ScenarioID is greater than 0.
                        string SqlString = "SELECT ISNULL(ID_ScenarioOnCheckout, 0) FROM ENVIRONMENT WHERE ID=" + Reservation.IDEnvironment + ";";
                        int ScenarioID = System.Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue(SqlString));

                        if (ScenarioID > 0)
                        {
                            long requestId;
                            // The scenario ID is sent as text with type INTEGER, addressed to
                            // srvWCSService.
                            Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_SCENARIO_EXECUTE", ScenarioID.ToString(), 0, "INTEGER", out requestId, BIGServer3.Priority.prLow, "srvWCSService");
                        }
                    }

                }

                // Card updates follow the same UpdateCards flag that decided whether the
                // reservation was archived.
                if (UpdateCards)
                    UpdateCardsAfterReservationRemovedOrCheckOut(ref CustomerCards, Reservation.IDEnvironment);
            }
            catch (Exception excp)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(excp, null);
            }
        }

        /// <summary>
        /// Shows the wait form and the Melveto panel, posts the logic request, and pumps messages
        /// for about 2 seconds before restoring the client panel. It does not wait for any reply.
        /// Errors are swallowed, and the finally block always closes the wait form.
        /// </summary>
        private void SendRequestForPreconditioningEndLogicsExecution(int IDBigLogicPreconditioningEnd, int IDReservation, int IDEnvironment)
        {
            try
            {
                Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);
                Application.DoEvents();

                ShowMelvetoPanel();

                long requestId;
                // The payload is four fields joined by pipes, and the bool is formatted as True.
                // For example, logic 12, reservation 345 and environment 7 give "12|True|345|7".
                Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", (string.Format("{0}|{1}|{2}|{3}",
                                                                                IDBigLogicPreconditioningEnd,
                                                                                true,
                                                                                IDReservation,
                                                                                IDEnvironment)),
                                                                                0, "STRING", out requestId, BIGServer3.Priority.prLow, "");
                Application.DoEvents();

                // 40 sleeps of 50 ms give about 2 seconds. DoEvents between sleeps keeps the UI
                // repainting while the request is processed.
                for (int i = 0; i < 40; i++)
                {
                    System.Threading.Thread.Sleep(50);
                    Application.DoEvents();
                }
            }
            catch
            {
            }
            finally
            {
                this.CloseFormWaiting();
                Application.DoEvents();
                ShowClientPanel();
            }
        }

        /// <summary>
        /// The button text chooses the action: the lock text blocks the loaded customer or staff
        /// member, the unlock text unblocks them, and any other text deletes them. After a block or
        /// unblock the text is switched, so the next click does the opposite. Exceptions are logged
        /// when a logger exists and are not rethrown.
        /// </summary>
        private void btnBloc_Click(object sender, EventArgs e)
        {
            try
            {
 
                int i = 0;
                int c = 0;
                List<BIGCardDB> cardList = new List<BIGCardDB>();

                if (this.btnBloc.Text == ConstantsTranslatable.BtnBlocTextLock)
                {
                    Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out cardList);
                    // Card states map old to oldBlocked and official to Blocked, and an official
                    // card written to the bus is also removed from the transponder. Cards in any
                    // other state are saved unchanged.
                    for (i = 0; i < cardList.Count; i++)
                    {
                        if (cardList[i].State == BIG.Static.Enum.CardState.old)
                        {
                            cardList[i].State = BIG.Static.Enum.CardState.oldBlocked;
                        }
                        else if (cardList[i].State == BIG.Static.Enum.CardState.official)
                        {
                            cardList[i].State = BIG.Static.Enum.CardState.Blocked;
                            if (cardList[i].BusWritten)
                            {
                                RemoveCardOnTransponder(cardList[i], false);
                            }
                        }

                        // A failed save shows a message and returns. Cards handled earlier in the
                        // loop stay changed, and the customer state is left as it was.
                        if (cardList[i].SaveChanges(Globals.CurrentUserLogged.Username))
                        {
                            // CardLoaded is replaced by the saved instance when the IDs match, so
                            // the card display below shows the new state.
                            if ((CardLoaded != null) && (CardLoaded.ID > 0) && (cardList[i].ID == CardLoaded.ID))
                                CardLoaded = cardList[i];

                            List<BIGCardEnvironmentDB> cardEnvList = new List<BIGCardEnvironmentDB>();

                            Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + cardList[i].ID.ToString(), out cardEnvList);

                            // Every room-access link of the card is locked, and a failed save
                            // stops the whole operation.
                            for (c = 0; c < cardEnvList.Count; c++)
                            {
                                cardEnvList[c].Locked = true;

                                if (!cardEnvList[c].SaveChanges(Globals.CurrentUserLogged.Username))
                                {
                                    MessageBox.Show(MultiLang.ml.ml_string(852, "Un altro utente sta modificando l'accesso all'ambiente che si sta cercando di bloccare"));
                                    return;
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show(MultiLang.ml.ml_string(853, "Un'altro utente sta effettuando delle modofiche sulle card che si sta tentando di bloccare"));
                            return;
                        }
                    }

                    long requestId;
                    // The server is notified once, after all card changes have been saved.
                    Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out requestId, BIGServer3.Priority.prLow, "srvWCSService");

                    CustomerLoaded.State = BIG.Static.Enum.CustomerStaffState.Blocked;
                    CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username);

                    // The display is chosen by person type and licence: a Customer under a Hotel
                    // licence uses the customer view, a Customer under an Office licence uses the
                    // office-user view, and everything else uses the staff view.
                    if ((CustomerLoaded.IDType == (int)CustomerStaffTypeID.Customer) && (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel))
                    {
                        DisplayStateCustomer(BIG.Static.Enum.CustomerStaffState.Blocked);
                    }
                    else if ((CustomerLoaded.IDType == (int)CustomerStaffTypeID.Customer) && (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office))
                    {
                        DisplayStateUserOffice(BIG.Static.Enum.CustomerStaffState.Blocked);
                    }
                    else
                    {
                        DisplayStateStaff(BIG.Static.Enum.CustomerStaffState.Blocked);
                    }

                    // Switching to the unlock text makes the next click run the unblock branch.
                    this.btnBloc.Text = ConstantsTranslatable.BtnBlocTextUnlock;
                    this.btnBloc.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Unblock_client.png"));
                    

                    UpdateStategrdCustomerCards();

                    if ((CardLoaded != null) && (CardLoaded.ID > 0) && (CardLoaded.ID > 0))
                    {
                        LoadAccessesForCard(CardLoaded.CardIdentification);
                        DisplayCardState(CardLoaded.State, CardLoaded.BusWritten, CardLoaded.CardIdentification, CardLoaded.ExpirationDate);
                    }

                    BtnLockSetValue(true, false);
                }
                else if (this.btnBloc.Text == ConstantsTranslatable.BtnBlocTextUnlock)
                {
                    Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out cardList);
                    for (i = 0; i < cardList.Count; i++)
                    {
                        // The reverse mapping is applied: oldBlocked goes back to old and Blocked
                        // to official, and cards written to the bus are written to the transponder
                        // again.
                        if (cardList[i].State == BIG.Static.Enum.CardState.oldBlocked)
                        {
                            cardList[i].State = BIG.Static.Enum.CardState.old;
                        }
                        else if (cardList[i].State == BIG.Static.Enum.CardState.Blocked)
                        {
                            cardList[i].State = BIG.Static.Enum.CardState.official;
                            if (cardList[i].BusWritten)
                            {
                                WriteCardOnTransponder(cardList[i], false);
                            }
                        }

                        if (cardList[i].SaveChanges(Globals.CurrentUserLogged.Username))
                        {
                            if ((CardLoaded != null) && (CardLoaded.ID > 0) && (cardList[i].ID == CardLoaded.ID))
                                CardLoaded = cardList[i];

                            List<BIGCardEnvironmentDB> cardEnvList = new List<BIGCardEnvironmentDB>();

                            Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + cardList[i].ID.ToString(), out cardEnvList);

                            for (c = 0; c < cardEnvList.Count; c++)
                            {
                                cardEnvList[c].Locked = false;

                                if (!cardEnvList[c].SaveChanges(Globals.CurrentUserLogged.Username))
                                {
                                    MessageBox.Show(MultiLang.ml.ml_string(854, "Un altro utente sta modificando l'accesso all'ambiente che si sta cercando di sbloccare"));
                                    return;
                                }
                            }

                        }
                        else
                        {
                            MessageBox.Show(MultiLang.ml.ml_string(855, "Un'altro utente sta effettuando delle modofiche sulle card che si sta tentando di sbloccare"));
                            return;
                        }

                    }

                    long requestId;
                    Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out requestId, BIGServer3.Priority.prLow, "srvWCSService");

                    if ((CustomerLoaded.IDType == (int)CustomerStaffTypeID.Customer) && (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel))
                    {
                        // Counts the customer's Booked or CheckIn reservations. Any such
                        // reservation restores the CheckIn state. Otherwise the state depends on
                        // the cards: for example, with no open reservations and two cards of which
                        // one is bus-written, the customer becomes Active.
                        int cnt = System.Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID.ToString() + "AND (STATE='" + BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.Booked) + "' OR STATE='" + BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.CheckIn) + "')"));
                        if (cnt > 0)
                        {
                            CustomerLoaded.State = BIG.Static.Enum.CustomerStaffState.CheckIn;
                            CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                            DisplayStateCustomer(BIG.Static.Enum.CustomerStaffState.CheckIn);
                        }
                        else
                        {
                            bool BusMemoryWritten = false;
                            cardList = new List<BIGCardDB>();
                            Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out cardList);

                            for (int iCards = 0; iCards < cardList.Count; iCards++)
                            {
                                if (cardList[iCards].BusWritten)
                                {
                                    BusMemoryWritten = true;
                                }
                            }
                            if (BusMemoryWritten)
                            {
                                CustomerLoaded.State = BIG.Static.Enum.CustomerStaffState.Active;
                                DisplayStateCustomer(BIG.Static.Enum.CustomerStaffState.Active);
                            }
                            else
                            {
                                CustomerLoaded.State = BIG.Static.Enum.CustomerStaffState.noWrittenbusmemory;
                                DisplayStateCustomer(BIG.Static.Enum.CustomerStaffState.noWrittenbusmemory);
                            }

                            CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                    }
                    else if ((CustomerLoaded.IDType == (int)CustomerStaffTypeID.Customer) && (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office))
                    {

                        // Office users are set to writtenbusmemory without checking their cards.
                        CustomerLoaded.State = BIG.Static.Enum.CustomerStaffState.writtenbusmemory;
                        CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                        DisplayStateUserOffice(BIG.Static.Enum.CustomerStaffState.writtenbusmemory);
                    }
                    else
                    {
                        // Staff, and customers under any other licence, become writtenbusmemory if
                        // any of their cards is bus-written, and noWrittenbusmemory otherwise.
                        bool BusMemoryWritten = false;
                        cardList = new List<BIGCardDB>();
                        Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out cardList);

                        for (int iCards = 0; iCards < cardList.Count; iCards++)
                        {
                            if (cardList[iCards].BusWritten)
                            {
                                BusMemoryWritten = true;
                            }
                        }

                        if (BusMemoryWritten)
                        {
                            CustomerLoaded.State = BIG.Static.Enum.CustomerStaffState.writtenbusmemory;
                            DisplayStateStaff(BIG.Static.Enum.CustomerStaffState.writtenbusmemory);
                        }
                        else
                        {
                            CustomerLoaded.State = BIG.Static.Enum.CustomerStaffState.noWrittenbusmemory;
                            DisplayStateStaff(BIG.Static.Enum.CustomerStaffState.noWrittenbusmemory);
                        }
                        CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                    }

                    // Switching back to the lock text makes the next click run the block branch
                    // again.
                    this.btnBloc.Text = ConstantsTranslatable.BtnBlocTextLock;
                    this.btnBloc.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Block_client.png"));
					
                    UpdateStategrdCustomerCards();

                    if ((CardLoaded != null) && (CardLoaded.ID > 0))
                    {
                        LoadAccessesForCard(CardLoaded.CardIdentification);
                        DisplayCardState(CardLoaded.State, CardLoaded.BusWritten, CardLoaded.CardIdentification, CardLoaded.ExpirationDate);
                    }

                    BtnLockSetValue(true, true);
                }
                else
                { 

                    // Under an Office licence, the person's Booked reservations are deleted first.
                    // The logic refresh is requested only when that lookup succeeds.
                    if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office)
                    {
                        List<SelraLio> ListReservation = new List<SelraLio>();
                        if (Globals.BigQuery.GetReservationByIDCustomerAndState(CustomerLoaded.ID, BIG.Static.Enum.ReservationState.Booked, out ListReservation))
                        {
                            for (int iRes = 0; iRes < ListReservation.Count; iRes++)
                            {
                                ListReservation[iRes].Delete(Globals.CurrentUserLogged.Username);
                            }

                            long requestId;
                            Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out requestId, BIGServer3.Priority.prLow, "srvWCSService");
                            Application.DoEvents();
                        }
                    }

                    // removingCustomerStaff is set for as long as the delete and the list reload
                    // run, and cleared after them.
                    removingCustomerStaff = true;
                    CustomerLoaded.Delete(Globals.CurrentUserLogged.Username);

                    this.AutoSearch = false;
                    ShowSurnameButtons(this.AutoSearch);

                    // The list that is reloaded depends on the active menu group: Reception shows
                    // the not-active customer list, and any other group shows the active staff
                    // list.
                    if (this.navLeftMenu.ActiveGroup == this.nvgReception)
                    {
                        btnCustomerNotActiveList_Click(sender, e);
                    }
                    else
                    {
                        this.btnActiveStaff_Click(sender, e);
                    }
                    removingCustomerStaff = false;
                }
            }
            catch (Exception excp)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(excp, null);
            }

        }
    }
}
