/*
 * Loads and maintains the customer screens of the main form: the grid of the loaded customer's
 * current room reservations, and the grids of active and archived customers.
 * LoadCustomerRoomBooked rebuilds the reservation table from the database. Outside automatic
 * search it also cancels check-in reservations whose arrival day has passed: with a prompt while
 * departure is still ahead, silently once departure has passed too. After a cancellation it strips
 * room permissions and cards that no longer cover any booking, and it may archive the customer.
 * The two list click handlers reset the shared grid panel, caption and buttons before loading
 * their list, and the archived one relies on LoadCustomerNotActiveList to read one row per
 * archived customer from SQL Server into listNotActiveCustomer. LoadCustomerRoomBooked calls the
 * archived-list handler itself when it archives the customer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using MultiLang;
using Melveto.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Database.Classes;


namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        /// <summary>
        /// Rebuilds the table named by Globals.NameDataSetRoomBookedList for CustomerLoaded, which
        /// must be set before the call. Outside AutoSearch it acts on expired check-in
        /// reservations, then cleans up cards and customer state when anything was cancelled.
        /// </summary>
        private void LoadCustomerRoomBooked()
        {
            // Any exception ends the method in the catch below. Deletions, card removals and saves
            // made before the exception are not undone.
            try
            {
                int i = 0;
                // Collects the room numbers of reservations deleted without asking, each preceded
                // by a space, for the summary message after the loop.
                string CancelledBooking = string.Empty;
                // Set when any reservation is deleted, whether after a prompt or silently. It
                // triggers the final refresh and summary block.
                bool IsMealLink_BookingCancellationExecuted = false;
                grdRoomBookedAssignedControl.Enabled = true;
                lblRoomBooked.Visible = true;
                grdRoomBookedAssignedControl.Visible = true;
                BIGEnvironmentDB envTmp = default(BIGEnvironmentDB);
                // The index only advances when a row is kept. Rows put into the table with
                // Rows.Add and not yet accepted are removed outright by Delete, so the same index
                // then holds the next row.
                for (i = 0; i <= this._mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count - 1;)
                {
                    DataRow Row = this._mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows[i];
                    SelraLio booking = default(SelraLio);
                    // A row is dropped when its reservation still exists and is either not
                    // archived or belongs to a suite (IDSuiteReservation > 0). Rows whose
                    // reservation cannot be found, or is archived and stands alone, stay in the
                    // table.
                    if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(Row["Guid"]), out booking) && (booking.State != ReservationState.Archived || booking.IDSuiteReservation > 0))
                    {
                        this._mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows[i].Delete();
                    }
                    else
                    {
                        i++;
                    }
                    // Pumps the UI message queue on each pass so the form stays responsive during
                    // the per-row database lookups.
                    Application.DoEvents();
                }
                List<SelraLio> BookedList = default(List<SelraLio>);
                // Every reservation of the customer is read again, and the ones that pass the
                // filter below are added back as fresh rows.
                if (Globals.BigQuery.GetReservationByIDCustomer(this.CustomerLoaded.ID, out BookedList))
                {
                    i = 0;
                    List<string> invisibleEnvs = new List<string>();
                    // InvisibleIdEnvs is a comma-separated list of environment IDs. The split
                    // entries are compared as strings against IDEnvironment.ToString(), so an
                    // entry with surrounding spaces would not match.
                    if (Globals.InvisibleIdEnvs.Length > 0)
                    {
                        invisibleEnvs = new List<string>(Globals.InvisibleIdEnvs.Split(','));
                    }
                    while (i < BookedList.Count)
                    {
                        // A reservation is shown only if it is not archived, its environment is
                        // not in the invisible list, and it is not the child of a suite
                        // (IDSuiteReservation below 1).
                        if (BookedList[i].State != ReservationState.Archived && (!invisibleEnvs.Contains(BookedList[i].IDEnvironment.ToString())) && BookedList[i].IDSuiteReservation < 1)
                        {
                            DataRow TmpRow = this._mDataSet.Tables[Globals.NameDataSetRoomBookedList].NewRow();
                            // A reservation without an environment (ID 0 or less) gets an empty
                            // room, and no environment lookup is done for it.
                            if (BookedList[i].IDEnvironment > 0)
                            {
                                Globals.BigQuery.GetEnvironmentByID(BookedList[i].IDEnvironment, out envTmp);
                                TmpRow["Room"] = envTmp.NRoom;
                            }
                            else
                                TmpRow["Room"] = string.Empty;

                            // Both dates are converted using the culture returned by
                            // BIG.ITCultureInfo, then split into separate date and time columns.
                            DateTime TmpArrivalDate = Convert.ToDateTime(BookedList[i].ArrivalDate, BIG.Static.BIG.ITCultureInfo());
                            DateTime TmpDepartureDate = Convert.ToDateTime(BookedList[i].DepartureDate, BIG.Static.BIG.ITCultureInfo());

                            // Builds dd/MM/yyyy by hand. For example, day 5 and month 3 give
                            // "05/03/" followed by the year. The "D2" format on the year only sets
                            // a minimum width, so a four-digit year prints unchanged.
                            TmpRow["ArrivalDate"] = TmpArrivalDate.Date.Day.ToString("D2") + "/" + TmpArrivalDate.Date.Month.ToString("D2") + "/" + TmpArrivalDate.Date.Year.ToString("D2");
                            // Hours and minutes are padded to two digits, so 9 hours and 7 minutes
                            // become "09:07".
                            TmpRow["ArrivalTime"] = TmpArrivalDate.TimeOfDay.Hours.ToString("D2") + ":" + TmpArrivalDate.TimeOfDay.Minutes.ToString("D2");
                            TmpRow["DepartureDate"] = TmpDepartureDate.Date.Day.ToString("D2") + "/" + TmpDepartureDate.Date.Month.ToString("D2") + "/" + TmpDepartureDate.Date.Year.ToString("D2");
                            TmpRow["DepartureTime"] = TmpDepartureDate.TimeOfDay.Hours.ToString("D2") + ":" + TmpDepartureDate.TimeOfDay.Minutes.ToString("D2");
                            TmpRow["Guid"] = BookedList[i].ID;
                            TmpRow["AutomaticCheckOut"] = BookedList[i].AutoCheckOut;
                            TmpRow["AutomaticCheckIn"] = BookedList[i].AutoCheckIn;
                            TmpRow["StateBooking"] = Convert.ToInt32(BookedList[i].State);


                            // Automatic search only lists reservations. Prompts and deletions
                            // happen only when AutoSearch is false, and in every other branch the
                            // row is simply added.
                            if (!this.AutoSearch)
                            {
                                //Se sono in Presence con data di arrivo passata chiedo l'eliminazione, se è passata anche la partenza la elimino
                                if (BookedList[i].State == ReservationState.CheckIn)
                                {
                                    // Compares against midnight today, so the arrival counts as
                                    // passed only if it fell on an earlier day. An arrival earlier
                                    // today still adds the row normally.
                                    if (DateTime.Compare(BookedList[i].ArrivalDate, DateTime.Now.Date) < 0)
                                    {
                                        // With departure today or later, the stay is still
                                        // running, so the operator is asked. A departure before
                                        // today falls to the else branch, which deletes the
                                        // reservation without asking.
                                        if (DateTime.Compare(BookedList[i].DepartureDate, DateTime.Now.Date) >= 0)
                                        {
                                            // While another function is running, no prompt is
                                            // shown and the reservation is just listed.
                                            if (!this._anotherFunctionRun)
                                            {
                                                // Answering No adds the row to the grid unchanged.
                                                // Yes starts the cancellation sequence below.
                                                if (this.WCSMessageBox(MultiLang.ml.ml_string(817, "La prenotazione alla Camera ") +
                                                    TmpRow["Room"].ToString() +
                                                    MultiLang.ml.ml_string(818, " è in stato Non Arrivato...Eliminare la Prenotazione?"),
                                                    MultiLang.ml.ml_string(819, "Prenotazione in Stato Non Arrivato"),
                                                    MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Question) == DialogResult.Yes)
                                                {
                                                    // Becomes 10 when any preconditioning end is
                                                    // scheduled. It then scales the delay of the refresh
                                                    // below to 100 (TimeWait * 10). Otherwise the delay
                                                    // stays 0.
                                                    int TimeWait = 0;
                                                    SelraLio bookToCancel = BookedList[i];
                                                    // The main reservation gets a delay argument of 0.
                                                    if (Globals.BigQuery.CheckForPreconditioningEndExecution(ref Globals.BIGSrv3, bookToCancel, null, 0, true))
                                                    {
                                                        TimeWait = 10;
                                                        Application.DoEvents();
                                                    }

                                                    // Suite children are found by their
                                                    // ID_SUITE_RESERVATION column pointing at the
                                                    // reservation being cancelled.
                                                    List<SelraLio> suiteBookings = null;
                                                    //Cerco le eventuali reservation associate
                                                    if (Globals.BigQuery.GetReservationByWhereClause("ID_SUITE_RESERVATION=" + bookToCancel.ID.ToString(), out suiteBookings))
                                                    {
                                                        for (int a = 0; a < suiteBookings.Count; a++)
                                                        {
                                                            // Each suite child gets a staggered delay of 5 + a *
                                                            // 5: the first gets 5, the second 10, the third 15.
                                                            if (Globals.BigQuery.CheckForPreconditioningEndExecution(ref Globals.BIGSrv3, suiteBookings[a], null, 5 + a * 5, true))
                                                            {
                                                                TimeWait = 10;
                                                                Application.DoEvents();
                                                            }
                                                        }
                                                    }

                                                    // Waits about three seconds (60 passes of 50 ms)
                                                    // while still pumping messages, before anything is
                                                    // deleted.
                                                    for (int waitTime = 0; waitTime < 60; waitTime++)
                                                    {
                                                        Thread.Sleep(50);
                                                        Application.DoEvents();
                                                    }
                                                    // Suite children are deleted before the main
                                                    // reservation they reference.
                                                    if (suiteBookings != null && suiteBookings.Count > 0)
                                                    {
                                                        for (int a = 0; a < suiteBookings.Count; a++)
                                                        {
                                                            suiteBookings[a].Delete(Globals.CurrentUserLogged.Username);
                                                        }
                                                    }
                                                    bookToCancel.Delete(Globals.CurrentUserLogged.Username);
                                                    // Marks the cancellation so the final block sends a
                                                    // refresh and the summary message.
                                                    IsMealLink_BookingCancellationExecuted = true;
                                                    suiteBookings.Clear();
                                                    suiteBookings = null;

                                                    // Because this is set to 1, the refresh below always
                                                    // runs after a prompted cancellation.
                                                    int NotifyPresenceChangeReservationEventID = 1;
                                                    Application.DoEvents();

                                                    if (NotifyPresenceChangeReservationEventID != 0)
                                                    {
                                                        // Sends a low-priority refresh request through
                                                        // BIGSrv3, with the delay derived from TimeWait. The
                                                        // counter it returns is not used here.
                                                        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", TimeWait * 10, "STRING", out long RefreshCounter, BIGServer3.Priority.prLow, "srvWCSService");
                                                        Application.DoEvents();
                                                    }

                                                    // Walks every card of the customer and decides, per
                                                    // card, whether to revoke the cancelled room's
                                                    // permission or delete the whole card.
                                                    int t = 0;
                                                    List<BIGCardDB> cards = new List<BIGCardDB>();
                                                    Globals.BigQuery.GetCardsByIDCustomerStaff(this.CustomerLoaded.ID, out cards);
                                                    while (t < cards.Count)
                                                    {
                                                        List<BIGCardEnvironmentDB> CardEnvironmentList = new List<BIGCardEnvironmentDB>();
                                                        // Loads every environment permission attached to
                                                        // this card.
                                                        Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + cards[t].ID.ToString(), out CardEnvironmentList);
                                                        int d = 0;
                                                        // Set when the card holds a valid permission worth
                                                        // keeping, as described in the comment on the check
                                                        // below.
                                                        bool b = false;
                                                        while (d < CardEnvironmentList.Count)
                                                        {
                                                            // This permission is for the room of the reservation
                                                            // just cancelled.
                                                            if (CardEnvironmentList[d].IDEnvironment == BookedList[i].IDEnvironment)
                                                            {
                                                                // The permission is revoked only when no other
                                                                // active reservation of the customer covers the same
                                                                // room.
                                                                if (!CustomerHaveActiveBookingForThisEnvironment(this.CustomerLoaded.ID, BookedList[i].IDEnvironment))
                                                                {
                                                                    // The permission is marked invalid and saved, not
                                                                    // deleted. A card written over the bus also has that
                                                                    // access removed from the transponder first.
                                                                    CardEnvironmentList[d].IsValid = false;
                                                                    //Cancello le tessere non più valide
                                                                    if (cards[t].BusWritten)
                                                                    {
                                                                        RemoveAccessFromTransponder(CardEnvironmentList[d], cards[t], false, false);
                                                                    }
                                                                    CardEnvironmentList[d].SaveChanges(Globals.CurrentUserLogged.Username);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                BIGEnvironmentDB tmp = default(BIGEnvironmentDB);

                                                                Globals.BigQuery.GetEnvironmentByID(CardEnvironmentList[d].IDEnvironment, out tmp);
                                                                // This records whether the card still holds a valid
                                                                // permission for a public environment or for a room
                                                                // the customer still has booked. A card with such a
                                                                // permission is kept, even when its room access is
                                                                // gone.
                                                                if ((tmp.TypeEnvironment == EnvironmentType.CommonArea || CustomerHaveActiveBookingForThisEnvironment(this.CustomerLoaded.ID, CardEnvironmentList[d].IDEnvironment)) && CardEnvironmentList[d].IsValid == true)
                                                                {
                                                                    b = true;
                                                                }
                                                            }
                                                            d++;
                                                        }
                                                        // The whole card is deleted only when no active
                                                        // booking remains for this room and the card has no
                                                        // valid permission for a public environment or another
                                                        // booked room. It is wiped from the transponder first
                                                        // if it was bus-written.
                                                        if (!CustomerHaveActiveBookingForThisEnvironment(this.CustomerLoaded.ID, BookedList[i].IDEnvironment) && !b)
                                                        {
                                                            //Cancello le tessere solo se non hanno piu permessi
                                                            if (cards[t].BusWritten)
                                                            {
                                                                // A bus-written card is removed from the transponder
                                                                // before its database record is deleted.
                                                                RemoveCardOnTransponder(cards[t], false);
                                                            }
                                                            cards[t].Delete(Globals.CurrentUserLogged.Username);
                                                        }
                                                        t++;
                                                    }

                                                    // Low-priority refresh request tagged with the
                                                    // current gateway instance GUID. Its returned
                                                    // counter is not used here.
                                                    Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out long FailedOperationCounter, BIGServer3.Priority.prLow, "srvWCSService");
                                                    // Reloads the card panel with -1 and clears
                                                    // CardLoaded, so no stale card remains selected
                                                    // after the deletions above.
                                                    LoadCustomerCard(-1);
                                                    CardLoaded = null;
                                                    // These checks run only if the customer still has
                                                    // temporary reservations. The count comes from a
                                                    // scalar COUNT(ID) query on ENVIRONMENT_CUSTOMERS.
                                                    if (CustomerLoaded != null && Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID.ToString() + "AND STATE='" + EnumToString.ReservationStateAsString(ReservationState.Temporary) + "'")) > 0)
                                                    {
                                                        // The check-in button is shown only when a
                                                        // reservation of the customer is also in the CheckIn
                                                        // state.
                                                        if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID.ToString() + "AND STATE='" + EnumToString.ReservationStateAsString(ReservationState.CheckIn) + "'")) > 0)
                                                        {
                                                            this.btnCheckInRoom.Visible = true;
                                                        }
                                                        else
                                                        {
                                                            this.btnCheckInRoom.Visible = false;
                                                        }
                                                        // The confirmation button switches to check-out,
                                                        // with its icon loaded from the Icons folder under
                                                        // the startup path.
                                                        this.btnConfirmation.Visible = true;
                                                        this.btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                                                        this.btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));
                                                        this.BtnLockSetValue(true, true);
                                                    }
                                                }
                                                else
                                                    this._mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Add(TmpRow);
                                            }
                                            else
                                                this._mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Add(TmpRow);
                                        }
                                        else
                                        {
                                            // Departure is also before today, so the reservation
                                            // is deleted without a prompt.
                                            BookedList[i].Delete(Globals.CurrentUserLogged.Username);
                                            IsMealLink_BookingCancellationExecuted = true;
                                            // Appends the room to the summary text. For example,
                                            // rooms 101 and 102 give " 101 102".
                                            CancelledBooking += " " + TmpRow["Room"]?.ToString();
                                        }
                                    }
                                    else
                                        this._mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Add(TmpRow);
                                }
                                else
                                    this._mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Add(TmpRow);
                            }
                            else
                                this._mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Add(TmpRow);
                        }
                        // The index advances for every reservation, including those filtered out,
                        // deleted or added.
                        i++;
                        Application.DoEvents();
                    }

                    // Runs once after the loop. It is entered only when at least one reservation
                    // was deleted, by prompt or silently.
                    if (CancelledBooking != "" || IsMealLink_BookingCancellationExecuted)
                    {
                        if (IsMealLink_BookingCancellationExecuted)
                        {
                            // A second refresh with no delay, covering the silent deletions. The
                            // result counter is discarded.
                            Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out _, BIGServer3.Priority.prLow, "srvWCSService");
                            Application.DoEvents();
                        }

                        // Set only when the operator chooses to keep the cards. It stops the
                        // switch to the archive list at the end.
                        bool VerifyCardAssociation = false;
                        // After a prompted deletion with no silent one, CancelledBooking is empty,
                        // so the message lists no rooms.
                        this.WCSMessageBox(MultiLang.ml.ml_string(820, "La/e Prenotazione/i della/e stanza/e") + CancelledBooking +
                            MultiLang.ml.ml_string(821, " sono scadute e sono state eliminate!!!"),
                            "Informazione",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);

                        // An empty table means no visible reservation is left for the customer, so
                        // the customer's own state is decided here.
                        if (this._mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count == 0)
                        {
                            int TmpInt = 0;
                            List<BIGCardDB> CardListTmp = default(List<BIGCardDB>);
                            // If the cards cannot be read, the else branch archives the customer
                            // after an information message.
                            if (Globals.BigQuery.GetCardsByIDCustomerStaff(this.CustomerLoaded.ID, out CardListTmp))
                            {
                                // Yes archives the customer and deletes every card. No keeps the
                                // cards and sets the state from whether any card is bus-written.
                                if (this.WCSMessageBox(MultiLang.ml.ml_string(760, "E' stata cancellata l'unica prenotazione del cliente ")
                                    + this.CustomerLoaded.Surname + ". "
                                    + MultiLang.ml.ml_string(761, "Premere SI' per spostare il cliente in Archivio eliminando le sue tessere.\nPremere NO per mantere le tessere del cliente attive"),
                                    MultiLang.ml.ml_string(762, "Eliminazione Prenotazione!!!"),
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    // Each bus-written card is removed from the transponder, here
                                    // with true as the second argument, and each card is then
                                    // deleted.
                                    for (TmpInt = 0; TmpInt < CardListTmp.Count; TmpInt++)
                                    {
                                        if (CardListTmp[TmpInt].BusWritten)
                                        {
                                            RemoveCardOnTransponder(CardListTmp[TmpInt], true);
                                        }
                                        CardListTmp[TmpInt].Delete(Globals.CurrentUserLogged.Username);
                                    }
                                    // The state change takes effect only through the SaveChanges
                                    // call further down.
                                    this.CustomerLoaded.State = CustomerStaffState.Archived;
                                }
                                else
                                {
                                    VerifyCardAssociation = true;
                                    bool IsCardValid = false;
                                    // Checks whether at least one card was written over the bus.
                                    for (TmpInt = 0; TmpInt < CardListTmp.Count; TmpInt++)
                                    {
                                        if (CardListTmp[TmpInt].BusWritten)
                                        {
                                            IsCardValid = true;
                                        }
                                    }
                                    if (IsCardValid)
                                    {
                                        // Bus-written cards remain, so the customer goes to the
                                        // Unknown state and the confirmation button offers
                                        // check-out.
                                        this.CustomerLoaded.State = CustomerStaffState.Unknown;
                                        DisplayStateCustomer(CustomerStaffState.Unknown);
                                        this.btnConfirmation.Visible = true;
                                        this.btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                                        this.btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));
                                        this.BtnLockSetValue(true, true);
                                    }
                                    else
                                    {
                                        // With no bus-written card left, the customer is archived,
                                        // and the button leads back to the customer list.
                                        this.CustomerLoaded.State = CustomerStaffState.Archived;
                                        DisplayStateCustomer(CustomerStaffState.Archived);
                                        this.btnConfirmation.Visible = true;
                                        this.btnConfirmation.Text = MultiLang.ml.ml_string(763, "Torna alla Lista Clienti");
                                        this.btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Back.png"));
                                        this.BtnLockSetValue(false, true);
                                    }

                                    // Both reservation buttons are hidden because no reservation
                                    // remains.
                                    btnDeleteBooking.Visible = false;
                                    this.btnCheckInRoom.Visible = false;
                                }
                            }
                            else
                            {
                                this.WCSMessageBox(
                                    MultiLang.ml.ml_string(760, "E' stata cancellata l'unica prenotazione del cliente ")
                                    + this.CustomerLoaded.Surname +
                                    ". " + MultiLang.ml.ml_string(764, "Il Cliente verrà spostato in Archivio!!!"),
                                    MultiLang.ml.ml_string(762, "Eliminazione Prenotazione!!!"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                                this.CustomerLoaded.State = CustomerStaffState.Archived;
                            }

                            // A false result from SaveChanges is handled as a change made by
                            // another user. A warning is shown and the surname list is reloaded.
                            if (!this.CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username))
                            {
                                this.WCSMessageBox(MultiLang.ml.ml_string(1196, "Un altro utente ha modificato questo cliente... verrà eseguito un aggiornamento"),
                                    "Informazione",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                                this.LoadlstSurname(CustomerStaffTypeID.Customer, false);
                            }

                            // After an archive by Yes, or by the failed card lookup, the screen is
                            // set up for a new customer and switched to the archived list.
                            if (this.CustomerLoaded.State == CustomerStaffState.Archived && !VerifyCardAssociation)
                            {
                                this.btnBacktoStaffDetail.Visible = false;
                                this.btnNewCustomerWriteCard.Visible = true;
                                this.btnNewCustomerWriteCard.Enabled = true;
                                this.btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_New_client.png"));
                                this.btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(344, "Nuovo Cliente");
                                // Calls the click handler directly with null arguments. It reloads
                                // the archive grid and hides the customer detail panel.
                                this.btnCustomerNotActiveList_Click(null, null);
                            }

                        }
                        Application.DoEvents();
                    }
                }
            }
            catch (Exception Exc)
            {
                // Exceptions are only logged. BigLogger may be null, in which case nothing is
                // recorded.
                Globals.BigLogger?.LogException(Exc);
            }
        }

        /// <summary>
        /// Shows the active customer list. AutoSearch is cleared first, so reloads started from
        /// here never run the automatic-search path.
        /// </summary>
        private void btnCustomerActiveList_Click(object sender, EventArgs e)
        {
            try
            {
                AutoSearch = false;
                ShowSurnameButtons(AutoSearch);
                this.pnCustomerStaffDetails.Visible = false;
                // The caption icon is read from disk under the startup path on every click.
                this.grpGrid.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Clientlist_active.png"));
                // The caption depends on the license type: customer wording for the hotel license,
                // user wording otherwise.
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                {
                    this.grpGrid.Text = MultiLang.ml.ml_string(808, "Clienti Attivi");
                }
                else
                {
                    this.grpGrid.Text = MultiLang.ml.ml_string(809, "Utenti Attivi");
                }

                this.grpGrid.Visible = true;

                this.btnClienti.Checked = true;
                this.btnCustomerActiveList.Checked = true;
                this.grpPlanner.Visible = false;
                // Clears the reservation grid so rows of a previously loaded customer are not
                // shown with the list.
                this._mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Clear();
                // The menu button and group stay disabled while the list loads, and they are
                // enabled again after it.
                this.btnClienti.Enabled = false;
                this.grpClienti.Enabled = false;
                LoadSettingsgrdCustomerActiveList();
                bool tmp = false;
                // LoadCustomerActiveList fills tmp with a flag. When it is true, the
                // unwanted-accesses warning dialog opens after the grid is ready.
                this.LoadCustomerActiveList("", out tmp);
                this.clientPanel.Visible = true;
                this.pnClearLeft.Visible = false;
                this.btnClienti.Enabled = true;
                this.grpClienti.Enabled = true;

                this.btnDeleteSelectedArchivedRows.Visible = false;

                // The export button appears only when the active list has rows.
                if (this._mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Rows.Count > 0)
                {
                    this.btnPrintList.Text = MultiLang.ml.ml_string(583, "Esporta Lista");
                    this.btnPrintList.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Export_List.png"));
                    this.btnPrintList.Enabled = true;
                    this.btnPrintList.Visible = true;
                }
                else
                {
                    this.btnPrintList.Visible = false;
                }

                // The warning dialog is modal. It is closed and disposed as soon as ShowDialog
                // returns.
                if (tmp)
                {
                    CheckInOut c = new CheckInOut(CheckInOutDefaultFormType.WarningUnwantedAccesses, "");
                    c.ShowDialog();
                    c.Close();
                    c.Dispose();
                }
            }
            catch (Exception Exc)
            {
                Globals.BigLogger?.LogException(Exc);
            }
        }

        /// <summary>
        /// Shows the archived customer list, with the same panel reset as the active list plus the
        /// archived-row delete button.
        /// </summary>
        private void btnCustomerNotActiveList_Click(object sender, EventArgs e)
        {
            try
            {
                AutoSearch = false;
                ShowSurnameButtons(AutoSearch);
                this.pnCustomerStaffDetails.Visible = false;
                // Uses the archive icon and the license-dependent archive caption.
                this.grpGrid.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Clientlist_archive.png"));
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                {
                    this.grpGrid.Text = MultiLang.ml.ml_string(822, "Archivio Clienti");
                }
                else
                {
                    this.grpGrid.Text = MultiLang.ml.ml_string(823, "Archivio Utenti");
                }

                this.grpGrid.Visible = true;

                this.btnClienti.Checked = true;
                this.btnCustomerNotActiveList.Checked = true;
                // The export button is hidden first and shown again below only if the loaded list
                // has entries.
                this.btnPrintList.Visible = false;
                this.grpPlanner.Visible = false;
                // Clears the reservation grid of any previously loaded customer.
                this._mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Clear();
                this.btnClienti.Enabled = false;
                this.grpClienti.Enabled = false;
                // Grid settings are applied before the load, and LoadCustomerNotActiveList applies
                // them again in its finally block.
                LoadSettingsgrdCustomerNotActiveList();
                // An empty search string loads every archived customer.
                LoadCustomerNotActiveList("");

                //****************Pulsante e stato del pulsante per cancellare le righe dalla grid in fondo a sinistra********
                this.btnDeleteSelectedArchivedRows.Visible = true;
                // The tag tells the shared delete button which kind of archived rows it removes.
                this.btnDeleteSelectedArchivedRows.Tag = Package.ArchivedRowsToRemove.CustomerStaff;
                this.btnDeleteSelectedArchivedRows.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Cancel_Client.png"));

                //Se non ci sono Clienti in archivio nascondo il pulsante
                this.btnDeleteSelectedArchivedRows.Visible = this.listNotActiveCustomer.Count > 0;

                // The delete button always starts disabled, even when it is visible.
                this.btnDeleteSelectedArchivedRows.Enabled = false;

                // Based on listNotActiveCustomer, which the previous load filled.
                if (listNotActiveCustomer.Count > 0)
                {
                    this.btnPrintList.Text = MultiLang.ml.ml_string(583, "Esporta Lista");
                    this.btnPrintList.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Export_List.png"));
                    this.btnPrintList.Enabled = true;
                    this.btnPrintList.Visible = true;
                }
                else
                {
                    this.btnPrintList.Visible = false;
                }

                // The panel is shown and the controls are enabled again only after the load.
                this.clientPanel.Visible = true;
                this.pnClearLeft.Visible = false;
                this.btnClienti.Enabled = true;
                this.grpClienti.Enabled = true;
            }
            catch (Exception Exc)
            {
                Globals.BigLogger?.LogException(Exc);
            }
        }

        /// <summary>
        /// Carica la grid dei Clienti archiviati.
        /// </summary>
        /// <param name="SearchSQLString"></param>
        private void LoadCustomerNotActiveList(string SearchSQLString)
        {
            // The connection and reader are declared outside the try, so the finally block can
            // close them after any failure.
            SqlConnection connectionToClose = new SqlConnection();
            SqlCommand cmdSQL;
            SqlDataReader Reader = null;

            // Uses the same connection string as Globals.BigQuery, so this query reads the same
            // database.
            connectionToClose.ConnectionString = Globals.BigQuery.ConnectionString;
            cmdSQL = new SqlCommand();
            cmdSQL.Connection = connectionToClose;
            cmdSQL.CommandType = CommandType.Text;

            // Empties the customer-list change dispatcher before the list is rebuilt.
            Globals.DataChangeCustomerListEventsDispatcher?.Clear();

            // The waiting form opened here is closed by CloseFormWaiting in the finally block, on
            // success or failure.
            Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingCustomerDetail, ConstantsTranslatable.MessagePleaseWait);

            // The list is emptied in place, so the grid's data source object stays the same
            // instance.
            listNotActiveCustomer?.Clear();
            try
            {
                connectionToClose.Open();

                // Left joins keep archived customers who have no reservation, with null dates and
                // room. ID_TYPE is fixed to 1, and only rows whose STATE_PERSON equals the
                // archived state string are read.
                cmdSQL.CommandText = "SELECT CUSTOMERS_STAFF.ID AS ID, TITLE, NAME, SURNAME, DATE_ARRIVAL, DATE_DEPARTURE, N_ROOM FROM CUSTOMERS_STAFF LEFT JOIN ENVIRONMENT_CUSTOMERS ON CUSTOMERS_STAFF.ID = ENVIRONMENT_CUSTOMERS.ID_CUSTOMER LEFT JOIN ENVIRONMENT ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT = ENVIRONMENT.ID WHERE CUSTOMERS_STAFF.ID_TYPE = " + (1).ToString() + " AND CUSTOMERS_STAFF.STATE_PERSON = '" + EnumToString.CustomerStaffStateAsString(CustomerStaffState.Archived) + "' ";

                // Environments in the invisible list are excluded, but the IS NULL test keeps
                // customers who have no environment row at all.
                if (Globals.InvisibleIdEnvs.Length > 0)
                {
                    cmdSQL.CommandText += " AND (ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT IS NULL OR ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT NOT IN (" + Globals.InvisibleIdEnvs + ")) ";
                }

                // The search text is appended to the WHERE clause as raw SQL, so it must start
                // with its own AND to fit after the filters above.
                cmdSQL.CommandText += SearchSQLString;

                //  Sorgo in base al cliente e alla data di partenza in modo da avere per i clienti doppi, il primo con l'ultima partenza
                cmdSQL.CommandText += " ORDER BY CUSTOMERS_STAFF.ID, ENVIRONMENT_CUSTOMERS.DATE_DEPARTURE DESC";

                // Every row is read through the DataReader. Customers with several reservations
                // produce several rows.
                Reader = cmdSQL.ExecuteReader();

                // Holds the ID of the last customer added. Rows that repeat that ID are skipped,
                // so the ordering by ID is required for deduplication.
                int LastCustomerID = -1;
                while (Reader.Read())
                {
                    // Only the first row of each customer is used, and because of the ordering it
                    // carries the latest departure. For example, customer 7 with departures on two
                    // days gives two rows, and only the later-departure row becomes the entry.
                    if (LastCustomerID != Convert.ToInt32(Reader["ID"]))
                    {
                        NotActiveCustomer NotActiveCustomerTemp = new NotActiveCustomer();
                        // NAME, TITLE and SURNAME are stored encrypted. Each is decrypted with
                        // TripleDES and the key literal shown, then passed through SQLToStr. A
                        // NULL column becomes an empty string.
                        if (!DBNull.Value.Equals(Reader["NAME"]))
                            NotActiveCustomerTemp.Name = Conversion.SQLToStr(
                                BIG.Static.Cryptography.DecryptMessage(
                                    BIG.Static.Enum.CryptographyAlgorithm.TripleDES,
                                    Convert.ToString(Reader["NAME"]),
                                    "CARD_KEY_PLACEHOLDER")
                                );
                        else
                            NotActiveCustomerTemp.Name = string.Empty;

                        if (!DBNull.Value.Equals(Reader["TITLE"]))
                            NotActiveCustomerTemp.Title = Conversion.SQLToStr(
                                BIG.Static.Cryptography.DecryptMessage(
                                    BIG.Static.Enum.CryptographyAlgorithm.TripleDES,
                                    Convert.ToString(Reader["TITLE"]),
                                    "CARD_KEY_PLACEHOLDER")
                                );
                        else
                            NotActiveCustomerTemp.Title = string.Empty;

                        if (!DBNull.Value.Equals(Reader["SURNAME"]))
                            NotActiveCustomerTemp.Surname = Conversion.SQLToStr(
                                BIG.Static.Cryptography.DecryptMessage(
                                    BIG.Static.Enum.CryptographyAlgorithm.TripleDES,
                                    Convert.ToString(Reader["SURNAME"]),
                                    "CARD_KEY_PLACEHOLDER")
                                );
                        else
                            NotActiveCustomerTemp.Surname = string.Empty;

                        // Every entry gets the translated archive state label, since only archived
                        // customers are selected.
                        NotActiveCustomerTemp.State = ConstantsTranslatable.CustomerStateArchivio;

                        // A NULL arrival date, for a customer without a reservation, leaves an
                        // empty string.
                        if (!DBNull.Value.Equals(Reader["DATE_ARRIVAL"]))
                        {
                            DateTime TmpDate = Convert.ToDateTime(Reader["DATE_ARRIVAL"], BIG.Static.BIG.ITCultureInfo());
                            // Day and month are padded to two digits and the year to four, so day
                            // 5 and month 3 give "05/03/" followed by the year.
                            NotActiveCustomerTemp.ArrivalDate = TmpDate.Date.Day.ToString("00") + "/" + TmpDate.Date.Month.ToString("00") + "/" + TmpDate.Date.Year.ToString("0000");
                        }
                        else
                            NotActiveCustomerTemp.ArrivalDate = string.Empty;

                        if (!DBNull.Value.Equals(Reader["DATE_DEPARTURE"]))
                        {
                            DateTime TmpDate = Convert.ToDateTime(Reader["DATE_DEPARTURE"], BIG.Static.BIG.ITCultureInfo());
                            NotActiveCustomerTemp.DepartureDate = TmpDate.Date.Day.ToString("00") + "/" + TmpDate.Date.Month.ToString("00") + "/" + TmpDate.Date.Year.ToString("0000");
                        }
                        else
                            NotActiveCustomerTemp.DepartureDate = string.Empty;

                        // The room number is taken from the row with the latest departure, so it
                        // is the customer's last room.
                        if (!DBNull.Value.Equals(Reader["N_ROOM"]))
                            NotActiveCustomerTemp.LastRoom = Convert.ToString(Reader["N_ROOM"]);
                        else
                            NotActiveCustomerTemp.LastRoom = string.Empty;

                        // New entries start unmarked for deletion and carry the customer ID that
                        // the deduplication check uses.
                        NotActiveCustomerTemp.ToDelete = false;
                        NotActiveCustomerTemp.IDCustomer = Convert.ToInt32(Reader["ID"]);

                        listNotActiveCustomer.Add(NotActiveCustomerTemp);
                        LastCustomerID = NotActiveCustomerTemp.IDCustomer;
                    }
                    // Message pumping per row keeps the waiting form and the UI alive during long
                    // reads.
                    Application.DoEvents();
                }

                // Explicit closes on success. The finally block repeats them when an exception
                // stopped this point being reached.
                Reader.Close();
                connectionToClose.Close();
            }
            catch (Exception Exc)
            {
                // Errors are only logged. The finally block still binds whatever entries were read
                // before the failure.
                Globals.BigLogger?.LogException(Exc);
            }
            finally
            {
                // The parameterless List.Sort orders the entries by the element type's own
                // comparison.
                listNotActiveCustomer?.Sort();
                LoadSettingsgrdCustomerNotActiveList();
                // Resetting to null before reassigning makes the grid rebind to the same list
                // instance and show its new contents.
                this.grdGeneralGridControl.DataSource = null;
                this.grdGeneralGridControl.DataSource = listNotActiveCustomer;

                // Closing the reader again is harmless when it is already closed.
                Reader?.Close();

                // The connection is closed only if it is still open, for example after an
                // exception in the read loop.
                if (connectionToClose != null && connectionToClose.State != ConnectionState.Closed)
                {
                    connectionToClose.Close();
                }
                // Closes the waiting form shown at the start of the method.
                CloseFormWaiting();
            }
        }
    }
}
