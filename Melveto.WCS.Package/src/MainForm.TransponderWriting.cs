/*
 * Pushes card access rights to transponder lock hardware, removes them again, creates temporary
 * bookings from the planner, and switches the main panel to the staff list.
 * WriteAccessOnTransponder picks a start date for a valid card-environment link and passes it to
 * WriteCardDataToTransponder, while RemoveCardOnTransponder and RemoveAccessFromTransponder call
 * Globals.RemoveCardDataFromTransponder for each environment. In all three, Mifare cards get
 * Medium priority and every other card type gets High. Where writes run in a loop, each one gets
 * SendRefresh false and a single BIGSrv3.Refresh is sent after the loop. The methods share form
 * state (CustomerLoaded, CardLoaded, CurrentSelectedApt, ObjTempAptCounter, ObjTempAptPlanner) and
 * the global Globals.Transponder.
 */
using System;
using DevExpress.XtraEditors;
using DevExpress.XtraScheduler;
using DevExpress.XtraTreeList;
using DevExpress.XtraBars;
using BIG.Static;
using BIGServer3;
using BIG.Database.Classes;
using System.Collections.Generic;
using DevExpress.Data;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraNavBar;
using System.IO.Ports;
using DevExpress.XtraGrid.Views.Base;
using System.IO;
using DevExpress.XtraEditors.Repository;
using System.ServiceProcess;

namespace Melveto.WCS.Package
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Functions For LockStructure Writing

        /// <summary>
        /// Writes one reservation's access to the card's transponder data and saves the card. The
        /// result reports that a valid reservation was processed and saved, not the outcome of each
        /// write, because retVal is set to true after the writes run.
        /// </summary>
        private bool WriteAccessOnTransponder(BIGCardEnvironmentDB Reservation, BIGCardDB CurrentCard, bool UpdateCommonAccessExpirationDate = false, bool SendRefresh = true)
        {
            // Stays false for an invalid reservation or for any exception, which the catch logs.
            bool retVal = false;

            try
            {
                // Imposta la data minima
                DateTime DttmStart = new DateTime(1900, 1, 1, 12, 0, 0);

                // Controlla nocciolo della questione
                if (Reservation.IsValid == true)
                {
                    // A null card, or a card not yet written on the bus, skips every transponder
                    // write. A non-null card still reaches the save below. A null card throws
                    // there, so the catch logs it and the method returns false.
                    if (CurrentCard != null && CurrentCard.BusWritten)
                    {
                        // Recupera l'ambiente
                        BIGEnvironmentDB Env = null;
                        // If the environment cannot be found, Env stays null. Neither Env-based
                        // branch then runs, but UpdateCommonAccessExpirationDate alone can still
                        // drive the common-area block below.
                        Globals.BigQuery.GetEnvironmentByID(Reservation.IDEnvironment, out Env);

                        if (Env != null)
                        {
                            // Controlla se Ã¨ un access control o un magazzino
                            if (Env.TypeEnvironment == BIG.Static.Enum.EnvironmentType.AccessControl || Env.TypeEnvironment == BIG.Static.Enum.EnvironmentType.ParkingControl)
                            {
                                // The start date is the earliest departure date for this customer,
                                // environment and card. The lookup uses the loaded customer when
                                // it owns the card, and otherwise the card's own customer or staff
                                // record.
                                if (CustomerLoaded.ID == CurrentCard.IDCustomer)
                                {
                                    // ?Nuove
                                    if (Globals.BigQuery.GetMinDepartureDateByIDCustomerAndIDEnvironmentAndIDCard(CustomerLoaded.ID, Reservation.IDEnvironment, Reservation.IDCard, out DttmStart) == false)
                                    {
                                        // When the departure lookup fails, the start date falls
                                        // back to the expiration date of the card loaded in the
                                        // form, if there is one.
                                        if (CardLoaded != null)
                                            DttmStart = CardLoaded.ExpirationDate;
                                    }
                                }
                                else
                                {
                                    // Non condividono lo stesso cliente allora eseguo un loading completo
                                    BIGCustomerStaffDB CardCustomer = null;
                                    Globals.BigQuery.GetCustomerStaffByID(CurrentCard.IDCustomer, out CardCustomer, false);

                                    if (CardCustomer != null)
                                    {
                                        // This is the same lookup as above, for the card's own
                                        // customer or staff record, and it only runs if that
                                        // record can be loaded.
                                        // If it cannot, DttmStart stays at the 1900 default, which
                                        // the 2005 check below then replaces.
                                        if (Globals.BigQuery.GetMinDepartureDateByIDCustomerAndIDEnvironmentAndIDCard(CardCustomer.ID, Reservation.IDEnvironment, Reservation.IDCard, out DttmStart) == false)
                                        {
                                            if (CardLoaded != null)
                                                DttmStart = CardLoaded.ExpirationDate;
                                        }
                                    }
                                }


                                // Any start date at or before noon on 1 Jan 2005 is treated as
                                // unset. For example, the 1900 default is replaced by
                                // CardLoaded.ExpirationDate, but only when CardLoaded is non-null;
                                // otherwise the early date is written as it stands.
                                if (DttmStart.CompareTo(new DateTime(2005, 1, 1, 12, 0, 0)) <= 0)
                                {
                                    if (CardLoaded != null)
                                        DttmStart = CardLoaded.ExpirationDate;
                                }

                                // Card type only selects the priority value handed to
                                // WriteCardDataToTransponder: Medium for Mifare, High for all
                                // others. The date and reservation are the same in both branches.
                                if (CurrentCard.CardType == BIG.Static.Enum.CardType.Mifare)
                                    retVal = (WriteCardDataToTransponder(CurrentCard.CardNumber, DttmStart, ref Reservation, BIG.Static.Enum.FailedBusOperation_Priority.Medium, SendRefresh));
                                else
                                    retVal = (WriteCardDataToTransponder(CurrentCard.CardNumber, DttmStart, ref Reservation, BIG.Static.Enum.FailedBusOperation_Priority.High, SendRefresh));
                            }
                        }

                        // This block runs when the caller asks for a common-area update, or when
                        // this reservation's own environment is a common area. With the flag set,
                        // an access-control reservation is written above and then the common areas
                        // are rewritten here as well.
                        if (UpdateCommonAccessExpirationDate || (Env != null && Env.TypeEnvironment == BIG.Static.Enum.EnvironmentType.CommonArea))
                        {
                            // Controlla se Ã¨ un salone comune
                            DttmStart = CurrentCard.GetMaxDepartureDate(this.CustomerLoaded.IDType);
                            // Aggiorna il punto
                            if (UpdateCommonAccessExpirationDate)
                            {
                                // With the flag set, every valid common-area link of the card is
                                // rewritten with the new date, not only the reservation passed in.
                                List<BIGCardEnvironmentDB> ListCardEnvironment = null;

                                // The query has no VALID filter, so invalid links are fetched and
                                // then skipped by the IsValid test in the loop. If the query
                                // fails, nothing is written and no refresh is sent.
                                if (Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CurrentCard.ID.ToString(), out ListCardEnvironment))
                                {
                                    for (int i = 0; i < ListCardEnvironment.Count; i++)
                                    {
                                        // Controlla se Ã¨ un salone comune
                                        BIGEnvironmentDB ObjEnv = null;
                                        // ObjEnv is read on the next line without a null test, so
                                        // a link to a missing environment throws and the whole
                                        // method returns false from the catch.
                                        Globals.BigQuery.GetEnvironmentByID(ListCardEnvironment[i].IDEnvironment, out ObjEnv);

                                        if (ListCardEnvironment[i].IsValid == true && ObjEnv.TypeEnvironment == BIG.Static.Enum.EnvironmentType.CommonArea)
                                        {
                                            BIGCardEnvironmentDB CardEnv = ListCardEnvironment[i];

                                            // Each write gets SendRefresh false so that a single
                                            // refresh is sent after the loop instead of one per
                                            // link.
                                            if (CurrentCard.CardType == BIG.Static.Enum.CardType.Mifare)
                                                retVal = (WriteCardDataToTransponder(CurrentCard.CardNumber, DttmStart, ref CardEnv, BIG.Static.Enum.FailedBusOperation_Priority.Medium, false));
                                            else
                                                retVal = (WriteCardDataToTransponder(CurrentCard.CardNumber, DttmStart, ref CardEnv, BIG.Static.Enum.FailedBusOperation_Priority.High, false));
                                        }
                                    }

                                    // The refresh is sent once, after all links are written, and
                                    // only when the caller asked for it. The same Refresh call
                                    // with identical arguments appears in each of the three
                                    // transponder methods.
                                    if (SendRefresh)
                                    {
                                        long lErrc;

                                        // Modfica per resentare priorità alla tabella dei refresh.
                                        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out lErrc, BIGServer3.Priority.prLow, "srvWCSService");
                                    }
                                }
                            }
                            else
                            {
                                // Without the flag, only the reservation passed in is written,
                                // using the latest departure date from above.
                                if (CurrentCard.CardType == BIG.Static.Enum.CardType.Mifare)
                                    retVal = (WriteCardDataToTransponder(CurrentCard.CardNumber, DttmStart, ref Reservation, BIG.Static.Enum.FailedBusOperation_Priority.Medium, SendRefresh));
                                else
                                    retVal = (WriteCardDataToTransponder(CurrentCard.CardNumber, DttmStart, ref Reservation, BIG.Static.Enum.FailedBusOperation_Priority.High, SendRefresh));
                            }
                        }
                    }

                    // Scrive sulla tessera
                    retVal = true;
                    // Runs for every valid reservation, even when no write happened because the
                    // card was not bus-written or the environment type did not match. The card is
                    // saved under the logged-in user's name.
                    CurrentCard.ExpiredAndRemoved = false;
                    CurrentCard.SaveChanges(Globals.CurrentUserLogged.Username);
                }
                else
                {
                    // An invalid reservation is neither written nor saved.
                    retVal = false;
                }
            }
            catch (Exception ex)
            {
                // Logga l'errore
                Globals.BigLogger?.LogException(ex);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Copies a time slot's weekday flags and time strips into the shared Globals.Transponder
        /// object. Nothing is returned. If TimeSlot24 is null, the transponder keeps whatever
        /// values the previous call left. A failed lookup that leaves TimeSlotObj null throws on
        /// the next test, and the catch logs it.
        /// </summary>
        private void SetTimeSlotOfTransponderByIDTimeSlot(int IDTimeSlot)
        {
            try
            {
                BIGTimeSlotDB TimeSlotObj = null;
                // The lookup result is not checked; the null case ends in the catch below.
                Globals.BigQuery.GetTimeSlotByID(IDTimeSlot, out TimeSlotObj);

                if (TimeSlotObj.TimeSlot24 != null)
                {
                    // Imposta i dati del time slot
                    Globals.Transponder.ActiveOnMonday = TimeSlotObj.TimeSlot24.ActiveOnMonday;
                    Globals.Transponder.ActiveOnTuesday = TimeSlotObj.TimeSlot24.ActiveOnTuesday;
                    Globals.Transponder.ActiveOnWednesday = TimeSlotObj.TimeSlot24.ActiveOnWednesday;
                    Globals.Transponder.ActiveOnThursday = TimeSlotObj.TimeSlot24.ActiveOnThursday;
                    Globals.Transponder.ActiveOnFriday = TimeSlotObj.TimeSlot24.ActiveOnFriday;
                    Globals.Transponder.ActiveOnSaturday = TimeSlotObj.TimeSlot24.ActiveOnSaturday;
                    Globals.Transponder.ActiveOnSunday = TimeSlotObj.TimeSlot24.ActiveOnSunday;

                    // Strip indexes match the property numbers one for one, TimeStrip0 through
                    // TimeStrip23, 24 in total.
                    Globals.Transponder.SetTimeStrip(0, TimeSlotObj.TimeSlot24.TimeStrip0);
                    Globals.Transponder.SetTimeStrip(1, TimeSlotObj.TimeSlot24.TimeStrip1);
                    Globals.Transponder.SetTimeStrip(2, TimeSlotObj.TimeSlot24.TimeStrip2);
                    Globals.Transponder.SetTimeStrip(3, TimeSlotObj.TimeSlot24.TimeStrip3);
                    Globals.Transponder.SetTimeStrip(4, TimeSlotObj.TimeSlot24.TimeStrip4);
                    Globals.Transponder.SetTimeStrip(5, TimeSlotObj.TimeSlot24.TimeStrip5);
                    Globals.Transponder.SetTimeStrip(6, TimeSlotObj.TimeSlot24.TimeStrip6);
                    Globals.Transponder.SetTimeStrip(7, TimeSlotObj.TimeSlot24.TimeStrip7);
                    Globals.Transponder.SetTimeStrip(8, TimeSlotObj.TimeSlot24.TimeStrip8);
                    Globals.Transponder.SetTimeStrip(9, TimeSlotObj.TimeSlot24.TimeStrip9);
                    Globals.Transponder.SetTimeStrip(10, TimeSlotObj.TimeSlot24.TimeStrip10);
                    Globals.Transponder.SetTimeStrip(11, TimeSlotObj.TimeSlot24.TimeStrip11);
                    Globals.Transponder.SetTimeStrip(12, TimeSlotObj.TimeSlot24.TimeStrip12);
                    Globals.Transponder.SetTimeStrip(13, TimeSlotObj.TimeSlot24.TimeStrip13);
                    Globals.Transponder.SetTimeStrip(14, TimeSlotObj.TimeSlot24.TimeStrip14);
                    Globals.Transponder.SetTimeStrip(15, TimeSlotObj.TimeSlot24.TimeStrip15);
                    Globals.Transponder.SetTimeStrip(16, TimeSlotObj.TimeSlot24.TimeStrip16);
                    Globals.Transponder.SetTimeStrip(17, TimeSlotObj.TimeSlot24.TimeStrip17);
                    Globals.Transponder.SetTimeStrip(18, TimeSlotObj.TimeSlot24.TimeStrip18);
                    Globals.Transponder.SetTimeStrip(19, TimeSlotObj.TimeSlot24.TimeStrip19);
                    Globals.Transponder.SetTimeStrip(20, TimeSlotObj.TimeSlot24.TimeStrip20);
                    Globals.Transponder.SetTimeStrip(21, TimeSlotObj.TimeSlot24.TimeStrip21);
                    Globals.Transponder.SetTimeStrip(22, TimeSlotObj.TimeSlot24.TimeStrip22);
                    Globals.Transponder.SetTimeStrip(23, TimeSlotObj.TimeSlot24.TimeStrip23);
                }
            }
            catch (Exception ex)
            {
                // Logga l'errore
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Removes a card from the transponder data of every environment it is validly linked to,
        /// then flags it as expired and removed. Each removal's result is overwritten, so a
        /// successful query returns true even if individual removals fail.
        /// </summary>
        private bool RemoveCardOnTransponder(BIGCardDB CardToRemove, bool SendRefresh = true)
        {
            bool retVal = false;

            try
            {
                // Controlla le card (valide) legate all'ambiente client
                List<BIGCardEnvironmentDB> ListCardEnvironment = null;
                // Only links with VALID=1 are removed; invalid links were presumably handled when
                // they were invalidated. The card ID is concatenated into the where clause as a
                // number.
                if (Globals.BigQuery.GetCardEnvironmentByWhereClause("VALID=1 AND ID_CARD=" + CardToRemove.ID.ToString(), out ListCardEnvironment))
                {
                    for (int i = 0; i < ListCardEnvironment.Count; i++)
                    {
                        if (CardToRemove.CardType == BIG.Static.Enum.CardType.Mifare)
                            retVal = (Globals.RemoveCardDataFromTransponder(ListCardEnvironment[i].IDEnvironment, CardToRemove.CardNumber, BIG.Static.Enum.FailedBusOperation_Priority.Medium, false));
                        else
                            retVal = (Globals.RemoveCardDataFromTransponder(ListCardEnvironment[i].IDEnvironment, CardToRemove.CardNumber, BIG.Static.Enum.FailedBusOperation_Priority.High, false));

                        // DoEvents lets the form process pending messages between removals, so
                        // other UI event handlers can run in the middle of this loop.
                        System.Windows.Forms.Application.DoEvents();
                    }

                    // As in the other methods, each removal above passes false and one refresh is
                    // sent here if requested.
                    if (SendRefresh)
                    {
                        long lErrc;
                        // Modfica per resentare priorità alla tabella dei refresh.
                        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out lErrc, BIGServer3.Priority.prLow, "srvWCSService");
                    }

                    // This also runs when the card has no valid links, so a card with zero
                    // environments is still flagged and saved. Only a failed query returns false
                    // and leaves the flag untouched.
                    retVal = true;
                    CardToRemove.ExpiredAndRemoved = true;
                    CardToRemove.SaveChanges(Globals.CurrentUserLogged.Username);
                }
                else
                {
                    retVal = false;
                }
            }
            catch (Exception ex)
            {
                // Logga l'errore
                Globals.BigLogger?.LogException(ex);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Removes one environment's access from a card. It only acts on a link already marked
        /// invalid, so callers must clear IsValid first; a still-valid link returns false and
        /// removes nothing. The result is that of the last removal or write call made.
        /// </summary>
        private bool RemoveAccessFromTransponder(BIGCardEnvironmentDB CardEnvToRemove, BIGCardDB CurrentCard, bool UpdateCommonAccessExpirationDate = false, bool SendRefresh = true)
        {
            bool retVal = false;
            // Declared outside the try, but only used inside the common-area update.
            List<BIGCardEnvironmentDB> ListCardEnvironment = null;

            try
            {
                if (CardEnvToRemove != null)
                {
                    if (CardEnvToRemove.IsValid == false)
                    {
                        // Unlike the loops, this single removal passes SendRefresh straight
                        // through.
                        if (CurrentCard.CardType == BIG.Static.Enum.CardType.Mifare)
                            retVal = (Globals.RemoveCardDataFromTransponder(CardEnvToRemove.IDEnvironment, CurrentCard.CardNumber, BIG.Static.Enum.FailedBusOperation_Priority.Medium, SendRefresh));
                        else
                            retVal = (Globals.RemoveCardDataFromTransponder(CardEnvToRemove.IDEnvironment, CurrentCard.CardNumber, BIG.Static.Enum.FailedBusOperation_Priority.High, SendRefresh));

                        // After the removal, the card's remaining valid common-area links are
                        // rewritten with the latest departure date, recomputed for each link.
                        if (UpdateCommonAccessExpirationDate)
                        {
                            if (Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CurrentCard.ID.ToString(), out ListCardEnvironment))
                            {
                                for (int i = 0; i < ListCardEnvironment.Count; i++)
                                {
                                    // Controlla se Ã¨ un salone comune
                                    BIGCardEnvironmentDB CardEnv = ListCardEnvironment[i];
                                    BIGEnvironmentDB ObjEnv = null;
                                    // ObjEnv is not null-checked before use, so a missing
                                    // environment sends the method to the catch and it returns
                                    // false.
                                    Globals.BigQuery.GetEnvironmentByID(CardEnv.IDEnvironment, out ObjEnv);

                                    if (CardEnv.IsValid == true && ObjEnv.TypeEnvironment == BIG.Static.Enum.EnvironmentType.CommonArea)
                                    {
                                        if (CurrentCard.CardType == BIG.Static.Enum.CardType.Mifare)
                                            retVal = (WriteCardDataToTransponder(CurrentCard.CardNumber, CurrentCard.GetMaxDepartureDate(this.CustomerLoaded.IDType), ref CardEnv, BIG.Static.Enum.FailedBusOperation_Priority.Medium, false));
                                        else
                                            retVal = (WriteCardDataToTransponder(CurrentCard.CardNumber, CurrentCard.GetMaxDepartureDate(this.CustomerLoaded.IDType), ref CardEnv, BIG.Static.Enum.FailedBusOperation_Priority.High, false));
                                    }
                                }

                                if (SendRefresh)
                                {
                                    long lErrc;
                                    // Modfica per resentare priorità alla tabella dei refresh.
                                    Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out lErrc, BIGServer3.Priority.prLow, "srvWCSService");
                                }
                            }
                        }

                        // The card is flagged ExpiredAndRemoved whenever an invalid link is
                        // processed, whether or not other valid links remain.
                        CurrentCard.ExpiredAndRemoved = true;
                        CurrentCard.SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        // A still-valid link is left on the transponder and the card is not saved.
                        retVal = false;
                    }
                }
                else
                {
                    retVal = false;
                }
            }
            catch (Exception ex)
            {
                // Logga l'errore
                Globals.BigLogger?.LogException(ex);
                retVal = false;
            }

            return retVal;
        }
        #endregion

        #region Planner Events
        /// <summary>
        /// Creates a temporary reservation when a time range is chosen in the planner. ResourceID
        /// is the environment ID. The method locks the environment to this user and machine, saves
        /// the reservation, and adds a matching appointment. For a ParkingControl environment it
        /// also creates one temporary reservation and appointment for each room linked to it.
        /// </summary>
        private void PlannerControl_CreateTemporaryReservation(DateTime ArrivalDate, DateTime DepartureDate, int ResourceID)
        {
            try
            {
                // Controlla l'ambiente
                BIGEnvironmentDB EnvObj = null;
                // EnvObj is used without a null test, so an unknown ResourceID throws and is only
                // logged.
                Globals.BigQuery.GetEnvironmentByID(Convert.ToInt32(ResourceID), out EnvObj);

                // Non lockato
                if (EnvObj.TemporarilyLockedUsername == "" || (EnvObj.TemporarilyLockedUsername == Globals.CurrentUserLogged.Username && EnvObj.TemporarilyLockedPCName == Environment.MachineName))
                {
                    // Crea Prenotazione temporanea						
                    SelraLio NewTempReservation = new SelraLio(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    NewTempReservation.Allday = false;
                    NewTempReservation.ArrivalDate = ArrivalDate;
                    NewTempReservation.DepartureDate = DepartureDate;

                    // Controlla se Ã¨ possibile eseguire l'operazione
                    if (Globals.BigQuery.ReservationCanBeBooked(NewTempReservation.ArrivalDate, NewTempReservation.DepartureDate, EnvObj.ID, -1, BIG.Static.Enum.ReservationState.Unknown))
                    {
                        // Lockato da me o vuoto, effettuo la prenotazione
                        EnvObj.TemporarilyLockedUsername = Globals.CurrentUserLogged.Username;
                        EnvObj.TemporarilyLockedPCName = Environment.MachineName;

                        // Salva il locking dell'ambiente
                        if (EnvObj.SaveChanges(Globals.CurrentUserLogged.Username))
                        {
                            // Compila la prenotazione
                            NewTempReservation.AutoCheckOut = Convert.ToBoolean(BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AutoCheckOut", "VALUE", 0, true));
                            NewTempReservation.AutoCheckIn = Convert.ToBoolean(BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AutoCheckIn", "VALUE", 0, true));
                            NewTempReservation.IDEnvironment = EnvObj.ID;
                            NewTempReservation.State = BIG.Static.Enum.ReservationState.Temporary;
                            NewTempReservation.UserNameEdit = Globals.CurrentUserLogged.Username;
                            // The appointment description and the linked room reservations below
                            // read NewTempReservation.ID after this save.
                            NewTempReservation.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3);

                            // Crea appuntamento prenotazione temporanea
                            Appointment aptTemp = PlannerStorage.CreateAppointment(AppointmentType.Normal);
                            aptTemp.AllDay = false;
                            aptTemp.Start = NewTempReservation.ArrivalDate;
                            aptTemp.End = NewTempReservation.DepartureDate;

                            // Workign house controllo
                            if (Globals.PlannerUseWorkingHours == true)
                            {
                                // When working hours are on and the end falls at or after the
                                // closing hour, the appointment end moves to the next day at the
                                // opening hour. For example, with hours 8 to 18, an end at 19:30
                                // on 31 Dec becomes 08:00 on 1 Jan. Only the appointment moves;
                                // the saved reservation keeps its DepartureDate.
                                if (aptTemp.End.Hour >= Globals.PlannerWorkingHoursEnd)
                                {
                                    // Devo spostarmi a domani algi stessi orari di iniziot
                                    aptTemp.End = new DateTime(aptTemp.End.AddDays(1).Year, aptTemp.End.AddDays(1).Month, aptTemp.End.AddDays(1).Day, Globals.PlannerWorkingHoursStart, 0, 0);
                                }
                            }

                            // The new temporary appointment gets label 5, and the previously
                            // selected appointment gets back its stored label.
                            aptTemp.LabelKey = 5;
                            //Imposto il colore Blu alla prenotazione precedente
                            if (CurrentSelectedApt != null)
                                CurrentSelectedApt.LabelKey = CurrentSelectedAptLabelID;

                            // Setto l'appuntamento corrente
                            CurrentSelectedApt = PlannerStorage.CreateAppointment(AppointmentType.Normal);
                            CurrentSelectedApt = aptTemp;
                            CurrentSelectedAptLabelID = 4;

                            // Prosegue con l'operazione
                            aptTemp.ResourceId = PlannerControl.SelectedResource.Id;
                            aptTemp.Subject = "Temp" + ObjTempAptCounter.ToString();

                            string strXMLString = String.Empty;
                            // The description carries the reservation ID in XML, with a literal #
                            // for ID_CUSTOMER and 0 for ID_SUITE_RESERVATION, which marks it as
                            // the top-level reservation.
                            strXMLString = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ENVIRONMENT_CUSTOMER ID=\"" + Convert.ToString(NewTempReservation.ID) + "\"><ID_CUSTOMER>#</ID_CUSTOMER><ID_SUITE_RESERVATION>0</ID_SUITE_RESERVATION></ENVIRONMENT_CUSTOMER>";

                            aptTemp.Description = strXMLString;
                            PlannerStorage.Appointments.Add(aptTemp);
                            // Every temporary reservation created here, suite or room, is kept in
                            // ObjTempAptPlanner alongside its appointment.
                            this.ObjTempAptPlanner.Add(NewTempReservation);

                            // Aggiorna
                            AggiornaStatoPlannerStanza(NewTempReservation.IDEnvironment);

                            // Check se devo creare la reservation delle camere collegate
                            List<int> ListRoomID = null;

                            // Linked rooms are only looked up for ParkingControl environments.
                            // Each room reservation copies the dates and auto check flags and
                            // points back to this one through IDSuiteReservation.
                            if (EnvObj.TypeEnvironment == BIG.Static.Enum.EnvironmentType.ParkingControl && Globals.BigQuery.GetRoomIDBySuiteID(EnvObj.ID, out ListRoomID))
                            {
                                // Aggiorna anche le camere
                                for (int i = 0; i < ListRoomID.Count; i++)
                                {
                                    SelraLio RoomTempReservation = new SelraLio(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                                    RoomTempReservation.Allday = false;
                                    RoomTempReservation.ArrivalDate = NewTempReservation.ArrivalDate;
                                    RoomTempReservation.DepartureDate = NewTempReservation.DepartureDate;
                                    RoomTempReservation.IDEnvironment = ListRoomID[i];
                                    RoomTempReservation.IDSuiteReservation = NewTempReservation.ID;
                                    RoomTempReservation.AutoCheckOut = NewTempReservation.AutoCheckOut;
                                    RoomTempReservation.AutoCheckIn = NewTempReservation.AutoCheckIn;
                                    RoomTempReservation.State = BIG.Static.Enum.ReservationState.Temporary;
                                    RoomTempReservation.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3);
                                    RoomTempReservation.UserNameEdit = Globals.CurrentUserLogged.Username;

                                    // Crea appuntamento prenotazione temporanea
                                    Appointment aptRoomTemp = PlannerStorage.CreateAppointment(AppointmentType.Normal);
                                    aptRoomTemp.AllDay = false;
                                    // Room appointments copy the suite appointment's times,
                                    // including any working-hours shift, while the room
                                    // reservations keep the unshifted dates.
                                    aptRoomTemp.Start = aptTemp.Start;
                                    aptRoomTemp.End = aptTemp.End;
                                    aptRoomTemp.LabelKey = 5;
                                    aptRoomTemp.ResourceId = ListRoomID[i];
                                    aptRoomTemp.Subject = "Temp" + ObjTempAptCounter.ToString();

                                    // Crea la descrizione                                    
                                    aptRoomTemp.Description = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ENVIRONMENT_CUSTOMER ID=\"" + Convert.ToString(RoomTempReservation.ID) + "\"><ID_CUSTOMER>#</ID_CUSTOMER><ID_SUITE_RESERVATION>" + NewTempReservation.ID.ToString() + "</ID_SUITE_RESERVATION></ENVIRONMENT_CUSTOMER>";

                                    // Aggiunge al planner
                                    PlannerStorage.Appointments.Add(aptRoomTemp);
                                    ObjTempAptPlanner.Add(RoomTempReservation);
                                    AggiornaStatoPlannerStanza(ListRoomID[i]);
                                }
                            }

                            ObjTempAptCounter = ObjTempAptCounter + 1;

                            //Attivo gli altri Bottoni del Ribbon
                            this.btnConfirmationBooking.Enabled = true;
                            this.btnDeleteBookingOperations.Enabled = true;
                            this.btnPrevDayEnd.Enabled = true;
                            this.btnPrevDayStart.Enabled = true;
                            this.btnNextDayEnd.Enabled = true;
                            this.btnNextDayStart.Enabled = true;
                            this.btnDeleteBook.Enabled = true;
                            this.btnMoveBooking.Enabled = true;
                            this.btnMoveBooking.Checked = false;
                        }
                        else
                        {
                            // Fallita prenotazione
                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(849, "Un altro utente ha modificato questa stanza...verrà eseguito un aggiornamento completo del planner"));

                            // Aggiorno le risorse del planner
                            Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingPlanner, ConstantsTranslatable.MessagePleaseWait);
                            // The ribbon is disabled during the full reload, and DoEvents lets the
                            // waiting form paint before the long load starts.
                            this.ribbon.Enabled = false;
                            System.Windows.Forms.Application.DoEvents();
                            LoadRoomPlannerAndPlannerResources("");
                            bool UnwantedAccess = false;
                            LoadBookingPlanner(0, out UnwantedAccess);
                            this.ribbon.Enabled = true;
                            CloseFormWaiting();
                            // The reload can report unwanted accesses, which are shown in a modal
                            // warning dialog that is closed and disposed afterwards.
                            if (UnwantedAccess == true)
                            {
                                CheckInOut frmDetailsCheckIn = new CheckInOut(CheckInOutDefaultFormType.WarningUnwantedAccesses, "");
                                frmDetailsCheckIn.ShowDialog();
                                frmDetailsCheckIn.Close();
                                frmDetailsCheckIn.Dispose();
                            }
                        }
                    }
                    else
                    {
                        // Non è possibile eseguire la prenotazione su questo ambiente poichè è già prenotata nello stesso periodo
                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(861, "Impossibile effettuare una nuova prenotazione su questa stanza poichè è già presente un'altra prenotazione nello stesso periodo"));
                    }
                }
                else
                {
                    // Fallita prenotazione
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(850, "Impossibile effettuare una nuova prenotazione su questa stanza poichè è Temporaneamente bloccata"));
                }
            }
            catch (Exception ex)
            {
                // Logga l'errore
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion

        #region Grid Operations Buttons

        /// <summary>
        /// Switches the main area to the active staff list. It hides the customer, zone,
        /// room-detail and planner panels, loads the list with its settings, and turns the shared
        /// new-entry button into a new-staff button. Icons are read from the Icons folder under the
        /// startup path; a missing file throws, and the catch logs it and leaves the panels partly
        /// switched.
        /// </summary>
        private void btnStaffList_Click(object sender, EventArgs e)
        {
            try
            {
                pnCustomerStaffDetails.Visible = false;
                this.grpGrid.CaptionImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\TP_Stafflist_active.png"));
                this.grpGrid.Text = MultiLang.ml.ml_string(862, "Personale Attivo");
                grpGrid.Visible = true;
                this.btnStaffList.Checked = true;
                this.btnActiveStaff.Checked = true;
                this.grpGestioneZone.Visible = false;
                this.grpVistaDettaglioCamera.Visible = false;
                grpPlanner.Visible = false;
                this.LoadSettingsStaffActiveList();
                this.LoadStaffActiveList("");
                this.btnNewCustomerWriteCard.Image = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\BE_New_staff.png"));
                this.btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(735, "Nuovo Personale");
                this.btnNewCustomerWriteCard.Enabled = true;
                this.btnNewCustomerWriteCard.Visible = true;
                this.btnBacktoStaffDetail.Visible = false;
                // The export button is hidden first and only shown again when LoadStaffActiveList
                // has filled listStaff with at least one entry.
                this.btnPrintList.Visible = false;
                if (this.listStaff.Count > 0)
                {
                    this.btnPrintList.Text = MultiLang.ml.ml_string(583, "Esporta Lista");
                    this.btnPrintList.Image = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\BE_Export_List.png"));
                    this.btnPrintList.Enabled = true;
                    this.btnPrintList.Visible = true;
                }
                else
                {
                    this.btnPrintList.Visible = false;
                }
                this.clientPanel.Visible = true;
                this.pnClearLeft.Visible = false;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion
    }
}
