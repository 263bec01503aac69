/*
 * Deletes the reservation focused in the booked-room grid, along with every reservation that names
 * it as its suite reservation, then updates the customer's state, cards and buttons to match the
 * bookings that remain. Behind a waiting form, the handler switches panels and runs the
 * preconditioning check on each reservation. It pauses, then releases the environment locks this
 * user holds on this machine in one batch of SQL updates. It deletes the records and asks the
 * server to refresh. Next it removes the matching local row: if none remain, the customer is
 * archived or keeps cards, otherwise cards and buttons follow the remaining bookings.
 */
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars.Alerter;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraNavBar;
using DevExpress.XtraScheduler;
using DevExpress.XtraTreeList;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        /// <summary>
        /// button to delete booking
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteRowRoom_Click(object sender, EventArgs e)
        {
            // Becomes true only once the panel switch below has happened, so the finally block
            // switches back to the client panel only in that case, even when an exception is
            // thrown partway through.
            bool panelSwitched = false;
            try
            {
                // Set when the user chooses to keep the cards of a customer left with no bookings;
                // it stops the archive step near the end from resetting buttons and leaving for
                // the customer list.
                bool keepCardsActive = false;
                // A negative handle means no data row has focus, so nothing is deleted and only
                // the finally block runs.
                if (grdRoomBookedView.FocusedRowHandle > -1)
                {
                    int counterRowFound = 0;
                    bool rowFound = false;
                    _mDataSet.Tables[Globals.NameDataSetRoomBookedList].NewRow();
                    SelraLio reservation = null;
                    // The value in the grid's Guid column is converted to an integer reservation
                    // ID; if the lookup fails, the handler skips all deletion and goes straight to
                    // the finally block.
                    if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(grdRoomBookedView.GetRowCellValue(grdRoomBookedView.FocusedRowHandle, grdRoomCard_Col_Guid)),
                    out reservation))
                    {
                        // wait stays 0 unless some preconditioning check returns true; the refresh
                        // call below receives wait * 10, so it gets either 0 or 100.
                        int wait = 0;
                        Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);
                        // Pumping messages here lets the waiting form paint before the long
                        // sequence of blocking calls starts.
                        Application.DoEvents();
                        ShowMelvetoPanel();
                        panelSwitched = true;
                        if (Globals.BigQuery.CheckForPreconditioningEndExecution(ref Globals.BIGSrv3, reservation, null, 0, true))
                        {
                            wait = 10;
                            Application.DoEvents();
                        }

                        // Collects reservations linked to this one, e.g. for reservation 42 the
                        // clause is ID_SUITE_RESERVATION=42; each gets the same check now and is
                        // deleted below, and the list stays null if the query fails.
                        List<SelraLio> localReservations = null;
                        if (Globals.BigQuery.GetReservationByWhereClause("ID_SUITE_RESERVATION=" + reservation.ID, out localReservations))
                        {
                            foreach (var item in localReservations)
                            {
                                if (Globals.BigQuery.CheckForPreconditioningEndExecution(ref Globals.BIGSrv3, item, null, 0, true))
                                {
                                    wait = 10;
                                    Application.DoEvents();
                                }
                            }
                        }
                        // Waits about two seconds in total (40 steps of 50 ms) while still pumping
                        // messages, so the form stays responsive before locks are released and
                        // records deleted.
                        for (int i = 0; i < 40; i++)
                        {
                            Thread.Sleep(50);
                            Application.DoEvents();
                        }

                        // Each statement clears an environment's temporary lock only where this
                        // user on this machine holds it, stamping the current user and time;
                        // linked reservations' statements are queued first and the main one last.
                        List<string> queries = new List<string>();
                        if (localReservations != null && localReservations.Count > 0)
                        {
                            for (int i = 0; i < localReservations.Count; i++)
                            {
                                queries.Add("UPDATE Environment SET TEMPORARILY_LOCKED_USERNAME='', TEMPORARILY_LOCKED_PCNAME='', USERNAME='" + Globals.CurrentUserLogged.SQLUsername + "',TIMESTAMP=" +
                           BIG.Static.Conversion.DateTimeToSQL(DateTime.Now) + "WHERE ID=" + localReservations[i].IDEnvironment + " AND TEMPORARILY_LOCKED_USERNAME='" +
                           Globals.CurrentUserLogged.SQLUsername + "' AND TEMPORARILY_LOCKED_PCNAME='" + Environment.MachineName + "';");
                                // Each linked reservation is deleted as soon as its statement is
                                // queued, so all of them are gone before the batch of lock
                                // releases runs.
                                localReservations[i].Delete(Globals.CurrentUserLogged.Username);
                            }
                        }
                        queries.Add("UPDATE Environment SET TEMPORARILY_LOCKED_USERNAME='', TEMPORARILY_LOCKED_PCNAME='', USERNAME='" + Globals.CurrentUserLogged.SQLUsername + "',TIMESTAMP=" +
                           BIG.Static.Conversion.DateTimeToSQL(DateTime.Now) + "WHERE ID=" + reservation.IDEnvironment + " AND TEMPORARILY_LOCKED_USERNAME='" +
                           Globals.CurrentUserLogged.SQLUsername + "' AND TEMPORARILY_LOCKED_PCNAME='" + Environment.MachineName + "';");
                        // All queued lock releases go out together in one request, and only
                        // afterwards is the main reservation deleted.
                        Globals.BigQuery.ExecuteNonQueryRequest(queries, 30);

                        reservation.Delete(Globals.CurrentUserLogged.Username);
                        long TkeyRefreshSettings;
                        // Asks the server for a low-priority refresh, passing the delay derived
                        // from wait (0 or 100); the result key is not used afterwards.
                        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", wait * 10, "STRING",
                        out TkeyRefreshSettings, BIGServer3.Priority.prLow, "srvWCSService");
                        Application.DoEvents();

                        // Linear search of the local table for the row whose Guid matches the
                        // focused grid row; the loop stops at the first match, deletes it and
                        // calls the focus-changed handler with null event arguments so dependent
                        // views follow the new focus.
                        while (counterRowFound < _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count && !rowFound)
                        {
                            if (Equals(_mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows[counterRowFound]["Guid"], grdRoomBookedView.GetRowCellValue(grdRoomBookedView.FocusedRowHandle,
                                grdRoomCard_Col_Guid)))
                            {
                                _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows[counterRowFound].Delete();
                                grdRoomBookedView_FocusedRowChanged(sender, null);
                                rowFound = true;
                            }
                            counterRowFound++;
                        }

                        //CLAUSOLA AGGIUNTIVA
                        // CUSTOMER SELECTED HAS NO ACTIVE OR FUTURE BOOKING: ASK TO DELETE CARDS ON TRANSPONDERS IF CUSTOMER IS TRANSITIONING TO CHECKOUT, ASK ONLY TO RECONCILIATE CARDS ON PLATE OR GO BACK TO CUSTOMER LIST IF CUSTOMER WAS ALREADY ARCHIVED.
                        if (CustomerLoaded.State == CustomerStaffState.CheckIn || CustomerLoaded.State == CustomerStaffState.Booked || CustomerLoaded.State == CustomerStaffState.Active)
                        {
                            // This branch handles the case where the local table reports no rows
                            // left after the deletion, the customer's last booking.
                            if (_mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count == 0)
                            {

                                // The index is shared by whichever of the two card loops below
                                // runs, each starting from 0.
                                int i = 0;

                                List<BIGCardDB> lstCard = null;
                                // If the card lookup fails, no question is asked and the customer
                                // is simply archived after a notice.
                                if (Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out lstCard))
                                {
                                    // Yes deletes every card, first removing from the transponder
                                    // each one marked BusWritten, and archives the customer; No
                                    // keeps all cards.
                                    if (MessageBox.Show(MultiLang.ml.ml_string(760, "E' stata cancellata l'unica prenotazione del cliente ") + CustomerLoaded.Surname + ". " +
                                                        MultiLang.ml.ml_string(761, "Premere SI' per spostare il cliente in Archivio eliminando le sue tessere. " +
                                                        "Premere NO per mantenere le tessere del cliente attive"), MultiLang.ml.ml_string(762, "Eliminazione Prenotazione!!!"),
                                                        MessageBoxButtons.YesNo) == DialogResult.Yes)
                                    {
                                        while (i < lstCard.Count)
                                        {
                                            if (lstCard[i].BusWritten) RemoveCardOnTransponder(lstCard[i], true);
                                            lstCard[i].Delete(Globals.CurrentUserLogged.Username);
                                            i++;
                                        }
                                        CustomerLoaded.State = CustomerStaffState.Archived;
                                    }
                                    else
                                    {
                                        keepCardsActive = true;
                                        bool writtenOnTransponder = false;

                                        // Here the cards only decide the next state: if at least
                                        // one is written on the transponder the customer goes back
                                        // to CheckIn with a checkout button, otherwise the
                                        // customer is archived but stays on screen with a
                                        // back-to-list button.
                                        while (i < lstCard.Count)
                                        {
                                            if (lstCard[i].BusWritten)
                                            {
                                                writtenOnTransponder = true;
                                            }
                                            i++;
                                        }
                                        if (writtenOnTransponder)
                                        {
                                            CustomerLoaded.State = CustomerStaffState.CheckIn;
                                            DisplayStateCustomer(CustomerStaffState.CheckIn);
                                            btnConfirmation.Visible = true;
                                            btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                                            btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Checkout.png"));
                                            BtnLockSetValue(true);
                                        }
                                        else
                                        {
                                            CustomerLoaded.State = CustomerStaffState.Archived;
                                            DisplayStateCustomer(CustomerStaffState.Archived);
                                            btnConfirmation.Visible = true;
                                            btnConfirmation.Text = MultiLang.ml.ml_string(763, "Torna alla Lista Clienti");
                                            btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Back.png"));
                                            BtnLockSetValue();
                                        }
                                        // In both outcomes there is no booking left to delete or
                                        // check in, so those buttons are hidden.
                                        btnDeleteBooking.Visible = false;
                                        btnCheckInRoom.Visible = false;
                                    }
                                }
                                else // if customer has no cards, no question. customer is archived
                                {
                                    MessageBox.Show(MultiLang.ml.ml_string(760, "E' stata cancellata l'unica prenotazione del cliente ") + CustomerLoaded.Surname + ". " +
                                                    MultiLang.ml.ml_string(764, "Il Cliente verrà spostato in Archivio!!!"), MultiLang.ml.ml_string(762, "Eliminazione Prenotazione!!!"), MessageBoxButtons.OK);
                                    CustomerLoaded.State = CustomerStaffState.Archived;
                                }

                                // Saving runs in every path of this branch; a false result is
                                // taken as another user's concurrent change, so a message is shown
                                // and the customer surname list is reloaded.
                                if (!CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username)) // somebody else changed customer data in the meantime.. update the list
                                {
                                    MessageBox.Show(MultiLang.ml.ml_string(765, "Un altro utente ha modificato questo cliente...verrà eseguito un aggiornamento"));
                                    LoadlstSurname(CustomerStaffTypeID.Customer);
                                }
                                // After archiving with cards deleted, or with no cards found, the
                                // new-customer button is reset and the view returns to the
                                // inactive customer list; when cards were kept the screen stays on
                                // this customer.
                                if (CustomerLoaded.State == CustomerStaffState.Archived && !keepCardsActive)
                                {
                                    btnBacktoStaffDetail.Visible = false;
                                    btnNewCustomerWriteCard.Visible = true;
                                    btnNewCustomerWriteCard.Enabled = true;
                                    btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_New_client.png"));
                                    btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(344, "Nuovo Cliente");
                                    btnCustomerNotActiveList_Click(sender, e); // customer archived: go back to list
                                }
                            }
                            else // deleting single booking and customer is not transitioning to employee archiving.
                            {
                                // Other bookings remain, so the cards are updated for the removed
                                // reservation's environment and the customer's state is left as it
                                // is.
                                List<BIGCardDB> lstCard = new List<BIGCardDB>();
                                Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out lstCard);
                                UpdateCardsAfterReservationRemovedOrCheckOut(ref lstCard, reservation.IDEnvironment);
                                // The checkout button is shown only while at least one Booked
                                // reservation exists; with none, the buttons stay as they were.
                                if (CustomerLoaded != null)
                                    if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID + "AND STATE='" +
                                    BIG.Static.EnumToString.ReservationStateAsString(ReservationState.Booked) + "'")) > 0)
                                    {
                                        // Within that case the check-in button follows the CheckIn
                                        // count, e.g. one Booked and zero CheckIn reservations
                                        // show checkout and hide check-in.
                                        if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID + "AND STATE='" +
                                        BIG.Static.EnumToString.ReservationStateAsString(ReservationState.CheckIn) + "'")) > 0)
                                        {
                                            btnCheckInRoom.Visible = true;
                                        }
                                        else
                                        {
                                            btnCheckInRoom.Visible = false;
                                        }
                                        btnConfirmation.Visible = true;
                                        btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                                        btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Checkout.png"));
                                        BtnLockSetValue(true);
                                    }
                            }
                        }



                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the handler after logging, if a logger is set; deletions and
                // updates already done before the exception stay in effect.
                Globals.BigLogger?.LogException(ex);
            }
            finally
            {
                if (panelSwitched)
                {
                    ShowClientPanel();
                }
                // The waiting form is closed on every path, including an early exit with no
                // focused row or a failed reservation lookup.
                WCSMainForm.CloseFormWaiting();
            }
        }
    }
}
