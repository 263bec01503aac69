/*
 * Handles a click on the main form's confirmation button, whose current caption picks the action:
 * return to a customer or staff list, check in, or check out / remove access. Check-in lists the
 * loaded customer's booked reservations in a CheckInOut dialog, saves the ticked ones as CheckIn,
 * updates the room grid, and then writes a single active card or opens the check-in cards view.
 * Check-out lists checked-in reservations with a checkout-scenario flag, checks out each ticked
 * one and its suite children, and removes it from the grid. People who are not customers, or who
 * have no checked-in reservations, are archived and their cards deleted. The work shares
 * CustomerLoaded, CardLoaded and the popup table in _mDataSet with the rest of the form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        /// <summary>
        /// Each later step reads btnConfirmation.Text, which this handler also rewrites. So the
        /// caption works as the form's mode, and the next click follows whichever caption was set
        /// last. Every path that leaves normally or through the catch block sets Enabled back to
        /// true.
        /// </summary>
        private void btnConfirmation_Click(object sender, EventArgs e)
        {
            // These are declared before the try block and start as null. They are filled through
            // out parameters of the query calls in the branches below, and each one is used in
            // only one branch.
            BIGEnvironmentDB BIGEnvironmentDB = null;
            SelraLio SelraLioTemp = null;
            List<BIGCardDB> lstBIGCardDB = null;
            List<BIGCardDB> lstBIGCardDBDelete = null;
            List<SelraLio> lstSelraLio = null;
            List<BIGCardDB> lstBIGCardDBAll = null;
            List<BIGCardDB> lstBIGCardDBAsign = null;
            try
            {
                // i is reused as the row index of several loops in turn: the reservation filter
                // loops, the dialog result loops and the card deletion loops. Each loop resets it
                // before use.
                int i = 0;
                // This is set only when at least one ticked reservation passes the
                // same-environment check and is saved as CheckIn. If it stays false, the customer
                // record, cards and buttons are left unchanged after the dialog.
                bool blnisCheckOutAcceptOrCheckInConfirm = false;
                // The form is disabled while the click runs and enabled again when the click
                // ends.
                Enabled = false;
                BIGCardEnvironmentDB CardEnvironment = new BIGCardEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                // The caption is compared with the localized texts for entries 763 and 766. Either
                // one means the button currently leads back to the customer list instead of doing
                // a check-in or check-out.
                if (btnConfirmation.Text == MultiLang.ml.ml_string(763, "Torna alla Lista Clienti") ||
                    btnConfirmation.Text == MultiLang.ml.ml_string(766, "Torna alla Lista Utenti"))
                {
                    // Returning to the customer list hides the back-to-staff button and restores
                    // the new-person button. Its icon is the same for both licence types; only the
                    // text differs.
                    btnClienti.Checked = true;
                    btnBacktoStaffDetail.Visible = false;
                    btnNewCustomerWriteCard.Visible = true;
                    btnNewCustomerWriteCard.Enabled = true;
                    // Under a Hotel licence the button gets text entry 344. Under any other
                    // licence type it gets entry 379.
                    if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                    {
                        btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_New_client.png"));
                        btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(344, "Nuovo Cliente");
                    }
                    else
                    {
                        btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_New_client.png"));
                        btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(379, "Nuovo Utente");
                    }
                    // The list is reloaded by calling the not-active customers button's click
                    // handler directly, with the same sender and arguments.
                    btnCustomerNotActiveList_Click(sender, e);
                }
                else if (btnConfirmation.Text == MultiLang.ml.ml_string(767, "Torna alla Lista Personale"))
                {
                    btnStaffList.Checked = true;
                    btnNotActiveStaff_Click(sender, e);
                }
                else
                {
                    // The loaded person is read again from the database by ID, and the out
                    // parameter replaces CustomerLoaded. The state checks below then see the
                    // stored record rather than the in-memory copy.
                    Globals.BigQuery.GetCustomerStaffByID(CustomerLoaded.ID, out CustomerLoaded);
                    // Check-in mode: only reservations in the Booked state are offered.
                    if (btnConfirmation.Text == ConstantsTranslatable.BtnConfirmationTextCheckIn)
                    {
                        List<SelraLio> lstSelraLioTemp = new List<SelraLio>();
                        List<SelraLio> lstSelraLio_Temp = new List<SelraLio>();
                        // The shared popup table is cleared first so rows from an earlier check-in
                        // or check-out click do not appear in this dialog.
                        _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].Clear();
                        Globals.BigQuery.GetReservationByIDCustomerAndState(CustomerLoaded.ID, ReservationState.Booked, out lstSelraLioTemp);
                        List<string> InvisibleIdEnvsList = new List<string>();
                        // InvisibleIdEnvs is a comma-separated list of environment IDs to hide. An
                        // empty setting gives an empty list. Entries are compared as strings with
                        // IDEnvironment.ToString(), so an entry must match the ID's text exactly
                        // to hide it.
                        if (Globals.InvisibleIdEnvs.Length > 0) { InvisibleIdEnvsList = new List<string>(Globals.InvisibleIdEnvs.Split(',')); }

                        for (i = 0; i < lstSelraLioTemp.Count; i++)
                        {
                            // A reservation is offered only if it is not a child of a suite
                            // reservation (IDSuiteReservation below 1), its environment is not
                            // hidden, and its arrival date is today or earlier. A booking arriving
                            // tomorrow is left out until that day.
                            if (lstSelraLioTemp[i].IDSuiteReservation < 1 &&
                                !InvisibleIdEnvsList.Contains(lstSelraLioTemp[i].IDEnvironment.ToString()) &&
                                DateTime.Compare(lstSelraLioTemp[i].ArrivalDate.Date, DateTime.Today) <= 0)
                            {
                                // Guid holds the integer reservation ID and is used to find the
                                // reservation again after the dialog. Check starts at 1, so every
                                // offered reservation is ticked by default.
                                DataRow _rowCustomer = _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].NewRow();
                                _rowCustomer["Guid"] = lstSelraLioTemp[i].ID;
                                _rowCustomer["Check"] = 1;
                                // The column name itself comes from the localized entry 768, so
                                // the popup table must have a column with that translated name.
                                _rowCustomer[MultiLang.ml.ml_string(768, "StateBooking")] = MultiLang.ml.ml_string(769, "da avviare");
                                // The room number is filled in only when the environment lookup
                                // succeeds; otherwise NRoom stays unset in that row.
                                if (Globals.BigQuery.GetEnvironmentByID(lstSelraLioTemp[i].IDEnvironment, out BIGEnvironmentDB))
                                {
                                    _rowCustomer["NRoom"] = BIGEnvironmentDB.NRoom;
                                }
                                // The reservation objects are collected in the same order as the
                                // rows and given to the dialog. After confirmation, each ticked
                                // row is mapped back to its object through frm.ObjectgrdView by
                                // ID.
                                lstSelraLio_Temp.Add(lstSelraLioTemp[i]);
                                _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].Rows.Add(_rowCustomer);
                            }
                        }
                        lstSelraLioTemp.Clear();
                        lstSelraLioTemp = null;
                        // The dialog opens only if at least one reservation passed the filter.
                        // Otherwise a message says nothing can be checked in now.
                        if (_mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].Rows.Count > 0)
                        {
                            CheckInOut frm = new CheckInOut(CheckInOutDefaultFormType.CheckInOut, _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup], lstSelraLio_Temp);
                            frm.ShowDialog();
                            // Rows are read back from frm.DataGridResult only when the dialog was
                            // confirmed. Either way, the dialog is closed and disposed afterwards.
                            if (frm.ConfirmationResult)
                            {
                                i = 0;
                                // This is a row index into grdRoomBookedView. It is reset to 0 for
                                // each match and advanced until the row with the same reservation
                                // ID is found.
                                int countEnvironmentLoaded = -1;
                                // This collects the IDs of the reservations checked in on this
                                // click as a comma list, for example "15,22". That text is later
                                // placed inside the IN (...) clauses of the card queries, so it is
                                // never empty when those queries run.
                                string IDCardDB = string.Empty;
                                // Passed by ref to every PreconditioningStartOnCheckIn call, so a
                                // value set for one reservation carries over to the next one in
                                // the same click.
                                int nextGroupId = 0;

                                while (i < frm.DataGridResult.Rows.Count)
                                {
                                    // Only rows the user left ticked (Check equal to 1) are
                                    // checked in; unticked rows are skipped.
                                    if (Convert.ToInt32(frm.DataGridResult.Rows[i]["Check"]) == 1)
                                    {
                                        SelraLio reservationTemp = frm.ObjectgrdView.Find(env => env.ID == Convert.ToInt32(frm.DataGridResult.Rows[i]["Guid"]));

                                        // If another booking in the same environment is already
                                        // checked in, this reservation is not changed. Instead an
                                        // error dialog names the room from the row's NRoom value.
                                        if (!AnotherBookingCheckInInTheSameEnvironment(reservationTemp.IDEnvironment))
                                        {
                                            blnisCheckOutAcceptOrCheckInConfirm = true;
                                            // The state is set in memory and then saved. If the
                                            // save fails, the handler reloads the customer surname
                                            // list, re-enables the form and returns. Reservations
                                            // saved in earlier iterations stay CheckIn, and the
                                            // customer record and cards are not updated.
                                            reservationTemp.State = ReservationState.CheckIn;
                                            // A comma is added only before the second and later
                                            // IDs, so the list has no leading or trailing comma.
                                            if (IDCardDB.Length > 0) IDCardDB += ",";
                                            IDCardDB += reservationTemp.ID;
                                            if (!reservationTemp.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3))
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(773, "I dati della persona sono stati modificati da un altro utente....verrà effettuato un aggiornamento dei dati"));
                                                LoadlstSurname(CustomerStaffTypeID.Customer);
                                                Enabled = true;
                                                return;
                                            }

                                            // Preconditioning runs only after the reservation has
                                            // been saved as CheckIn. It uses the current user's
                                            // name and the shared BIGSrv3 connection.
                                            Globals.BigQuery.PreconditioningStartOnCheckIn(reservationTemp, ref Globals.BIGSrv3, ref nextGroupId, Globals.CurrentUserLogged.Username, true);
                                            // Each row of the room-booked dataset table is loaded
                                            // again by its Guid. When it is the reservation just
                                            // checked in, the matching row in the visible grid
                                            // view is found by its Guid column and its state cell
                                            // is updated. The table and the view are searched
                                            // separately, so their row order does not have to
                                            // match.
                                            for (int j = 0; j < _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count; j++)
                                            {
                                                DataRow row2 = _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows[j];
                                                if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(row2["Guid"]), out SelraLioTemp))
                                                {
                                                    if (SelraLioTemp.ID == reservationTemp.ID)
                                                    {
                                                        bool blnFinded = false;
                                                        countEnvironmentLoaded = 0;
                                                        while (countEnvironmentLoaded < grdRoomBookedView.RowCount && !blnFinded)
                                                        {
                                                            if (Convert.ToInt32(grdRoomBookedView.GetRowCellValue(countEnvironmentLoaded, grdRoomBooked_Col_Guid)) == SelraLioTemp.ID)
                                                            {
                                                                // _anotherFunctionRun is raised only around this
                                                                // programmatic cell change and lowered right after
                                                                // RefreshData.
                                                                _anotherFunctionRun = true;
                                                                // The state is stored in the grid cell as the
                                                                // integer value of the enum.
                                                                grdRoomBookedView.SetRowCellValue(countEnvironmentLoaded, grdRoomBooked_Col_StateBooking, Convert.ToInt32(reservationTemp.State));
                                                                blnFinded = true;
                                                                grdRoomBookedView.RefreshData();
                                                                _anotherFunctionRun = false;
                                                            }
                                                            else
                                                            {
                                                                countEnvironmentLoaded++;
                                                            }
                                                        }
                                                    }
                                                }
                                                // Lets the UI process pending messages after each
                                                // dataset row while this long loop runs on the UI
                                                // thread.
                                                Application.DoEvents();
                                            }
                                        }
                                        else
                                        {
                                            // The error dialog is shown modally and then closed
                                            // and disposed right away. The loop then moves on to
                                            // the next row.
                                            CheckInOut errmsgExistingReservation = new CheckInOut(CheckInOutDefaultFormType.CheckInErrorExistingReservation, frm.DataGridResult.Rows[i]["NRoom"].ToString());
                                            errmsgExistingReservation.ShowDialog();
                                            errmsgExistingReservation.Close();
                                            errmsgExistingReservation.Dispose();
                                        }
                                    }
                                    i++;
                                }
                                // The customer becomes CheckIn and the card steps run only if at
                                // least one reservation was checked in. The return value of the
                                // customer save is not checked.
                                if (blnisCheckOutAcceptOrCheckInConfirm)
                                {
                                    CustomerLoaded.State = CustomerStaffState.CheckIn;
                                    CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                                    DisplayStateCustomer(CustomerLoaded.State);

                                    // Loads the cards linked to the reservations just checked in,
                                    // using the IDCardDB list. If the query reports failure, the
                                    // else branch below only updates the buttons.
                                    if (Globals.BigQuery.GetCardsByWhereClause("ID_ENVIRONMENT_CUSTOMER IN (" + IDCardDB + ")", out lstBIGCardDB))
                                    {
                                        // Start validity dates may be adjusted in the list passed
                                        // by ref, before any card is chosen for writing.
                                        CheckAndUpdateCardsStartValidityDate(ref lstBIGCardDB);

                                        // Exactly one card, and that card Active, means the single
                                        // card is written directly. Any other result opens the
                                        // check-in cards view instead, for example two checked-in
                                        // rooms giving two cards, or one card that is not Active.
                                        if (lstBIGCardDB.Count == 1 && lstBIGCardDB[0].State == CardState.Active)
                                        {
                                            btnDeleteBooking.Visible = false;
                                            // The check-in room button stays visible only while
                                            // the customer still has reservations in the Booked
                                            // state, counted in ENVIRONMENT_CUSTOMERS.
                                            if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)",
                                                    "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID + "AND STATE='" +
                                                    EnumToString.ReservationStateAsString(ReservationState.Booked) + "'")) > 0)
                                            {
                                                btnCheckInRoom.Visible = true;
                                            }
                                            else
                                            {
                                                btnCheckInRoom.Visible = false;
                                            }
                                            btnConfirmation.Visible = true;
                                            // From now on the button leads to check-out, so the
                                            // next click enters the check-out branch.
                                            btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                                            btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));

                                            BtnLockSetValue(true, true);
                                            // The focused-row handler is called directly with null
                                            // event arguments, so it must not read them. It
                                            // refreshes the controls that depend on the selected
                                            // booking.
                                            grdRoomBookedView_FocusedRowChanged(sender, null);
                                            // The card is marked BusWritten and saved before the
                                            // transponder write, then the card grid is refreshed
                                            // both before and after the write.
                                            CardLoaded = lstBIGCardDB[0];
                                            CardLoaded.BusWritten = true;
                                            CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                                            UpdateStategrdCustomerCards();

                                            // The transponder is written only for a card with a
                                            // stored ID (greater than 0). After the write, the
                                            // displayed card state is refreshed from the same
                                            // object.
                                            if (CardLoaded != null && CardLoaded.ID > 0)
                                            {
                                                WriteCardOnTransponder(CardLoaded);
                                                UpdateStategrdCustomerCards();
                                                DisplayCardState(CardLoaded.State, CardLoaded.BusWritten, CardLoaded.CardIdentification, CardLoaded.ExpirationDate);
                                            }


                                        }
                                        else
                                        {

                                            // Collapses the bookings and customers groups to their
                                            // buttons' height with a transparent background,
                                            // before the check-in cards panel is shown.
                                            grpPrenotazioni.Size = new Size(grpPrenotazioni.Width, btnPrenotazioni.Height);
                                            grpPrenotazioni.BackColor = Color.Transparent;

                                            grpClienti.Size = new Size(grpClienti.Width, btnClienti.Height);
                                            grpClienti.BackColor = Color.Transparent;

                                            // The new-person button is reused as the card
                                            // activation button, with its own icon and text entry
                                            // 737.
                                            btnNewCustomerWriteCard.Enabled = true;
                                            btnNewCustomerWriteCard.Visible = true;
                                            btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Write_card.png"));
                                            btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(737, "Attiva Tessera");

                                            // The back button becomes a card detail button. The
                                            // print button is hidden until the check-in grid is
                                            // known to contain rows.
                                            btnBacktoStaffDetail.Enabled = true;
                                            btnPrintList.Visible = false;
                                            btnBacktoStaffDetail.Visible = true;
                                            btnBacktoStaffDetail.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Details_card.png"));
                                            btnBacktoStaffDetail.Text = MultiLang.ml.ml_string(739, "Dettaglio Card");


                                            // Hides the person details and the zone, room detail
                                            // and planner groups, then shows the grid group
                                            // captioned for check-in cards.
                                            pnCustomerStaffDetails.Visible = false;
                                            grpGrid.CaptionImage =
                                                Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Checkinlist.png"));
                                            grpGrid.Text = MultiLang.ml.ml_string(738, "Tessere per il Check-In");
                                            grpGrid.Visible = true;
                                            btnCheckIn.Checked = true;
                                            grpGestioneZone.Visible = false;
                                            grpVistaDettaglioCamera.Visible = false;
                                            grpPlanner.Visible = false;
                                            // Settings are loaded before the grid. The filter
                                            // starts with AND, limits rows to cards of the
                                            // reservations checked in on this click, and adds the
                                            // loaded customer's ID.
                                            LoadSettingsCheckIn();
                                            LoadCustomerCheckIn("AND CARDS.ID_ENVIRONMENT_CUSTOMER IN (" + IDCardDB +
                                                                ") AND CUSTOMERS_STAFF.ID=" + CustomerLoaded.ID);

                                            // The export button is shown only when the filtered
                                            // check-in grid has at least one row.
                                            if (grdCustomerCheckInGridView.RowCount > 0)
                                            {
                                                btnPrintList.Text = MultiLang.ml.ml_string(583, "Esporta Lista");
                                                btnPrintList.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Export_List.png"));
                                                btnPrintList.Enabled = true;
                                                btnPrintList.Visible = true;
                                            }
                                            else
                                            {
                                                btnPrintList.Visible = false;
                                            }
                                            // Shows the client panel and hides the left spacer
                                            // panel, finishing the switch to the check-in cards
                                            // view.
                                            clientPanel.Visible = true;
                                            pnClearLeft.Visible = false;
                                        }
                                    }
                                    else
                                    {
                                        // The card query reported failure: no card is written and
                                        // no view changes. The buttons switch to the check-out
                                        // state, and check-in room stays visible only while booked
                                        // reservations remain.
                                        btnDeleteBooking.Visible = false;
                                        if (CustomerLoaded != null &&
                                            Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)",
                                                "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID + "AND STATE='" +
                                                EnumToString.ReservationStateAsString(ReservationState.Booked) + "'")) > 0)
                                        {
                                            btnCheckInRoom.Visible = true;
                                        }
                                        else
                                        {
                                            btnCheckInRoom.Visible = false;
                                        }
                                        btnConfirmation.Visible = true;
                                        btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                                        btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));

                                        // Same lock-button call as the single-card path, so both
                                        // outcomes leave the buttons in the same state.
                                        BtnLockSetValue(true, true);
                                    }
                                }
                            }

                            // The dialog is closed, disposed and released whether or not it was
                            // confirmed.
                            frm.Close();
                            frm.Dispose();
                            frm = null;
                        }
                        else
                        {
                            // Shown when no reservation passed the filter: none booked, all
                            // hidden, all suite children, or none arriving today or earlier.
                            MessageBox.Show(MultiLang.ml.ml_string(770, "Al momento non ci sono prenotazioni che possono essere messe in Check-In"));
                        }
                    }
                    else if (btnConfirmation.Text == ConstantsTranslatable.BtnConfirmationTextCheckOut ||
                             btnConfirmation.Text == ConstantsTranslatable.BtnConfirmationTextRemoveAccess)
                    {
                        // A blocked person must be unblocked first; the else branch explains this
                        // and switches the block button to unlock.
                        if (CustomerLoaded.State != CustomerStaffState.Blocked)
                        {
                            // A person who is already archived is not changed again; the else
                            // branch only switches the view to the matching list.
                            if (CustomerLoaded.State != CustomerStaffState.Archived)
                            {
                                // Only customers go through the reservation check-out dialog. Any
                                // other type is archived directly, with its cards removed, further
                                // below.
                                if (CustomerLoaded.State != CustomerStaffState.Archived &&
                                    CustomerLoaded.State != CustomerStaffState.Archived &&
                                    CustomerLoaded.IDType ==
                                    (int)CustomerStaffTypeID.Customer)
                                {
                                    List<SelraLio> lstSelraLioTemp = new List<SelraLio>();
                                    List<SelraLio> lstSelraLio_Temp = new List<SelraLio>();
                                    _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].Clear();
                                    // Only reservations currently in CheckIn are offered. If the
                                    // query reports failure, the customer is archived directly and
                                    // all their cards are deleted.
                                    if (Globals.BigQuery.GetReservationByIDCustomerAndState(CustomerLoaded.ID, ReservationState.CheckIn, out lstSelraLioTemp))
                                    {
                                        List<string> InvisibleIdEnvsList = new List<string>();
                                        if (Globals.InvisibleIdEnvs.Length > 0) { InvisibleIdEnvsList = new List<string>(Globals.InvisibleIdEnvs.Split(',')); }

                                        for (i = 0; i < lstSelraLioTemp.Count; i++)
                                        {
                                            // Same suite-child and hidden-environment filter as
                                            // check-in, but with no date condition, so stays that
                                            // are still running are listed too.
                                            if (lstSelraLioTemp[i].IDSuiteReservation < 1 &&
                                                !InvisibleIdEnvsList.Contains(lstSelraLioTemp[i].IDEnvironment.ToString()))
                                            {
                                                DataRow _rowCustomer = _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].NewRow();
                                                _rowCustomer["Guid"] = lstSelraLioTemp[i].ID;
                                                // A stay whose departure is today or earlier is
                                                // ticked and labelled with entry 771. A later
                                                // departure is left unticked, and its label joins
                                                // entry 772 with day/month/year without zero
                                                // padding.
                                                if (DateTime.Compare(lstSelraLioTemp[i].DepartureDate.Date, DateTime.Today) <= 0)
                                                {
                                                    _rowCustomer["Check"] = 1;
                                                    _rowCustomer["StateBooking"] = MultiLang.ml.ml_string(771, "terminata");
                                                }
                                                else
                                                {
                                                    _rowCustomer["Check"] = 0;
                                                    _rowCustomer["StateBooking"] = MultiLang.ml.ml_string(772, "fino al ") + lstSelraLioTemp[i].DepartureDate.Day + "/" + lstSelraLioTemp[i].DepartureDate.Month + "/" + lstSelraLioTemp[i].DepartureDate.Year;
                                                }
                                                // The room number comes straight from the
                                                // reservation here, not from an environment lookup
                                                // as in check-in.
                                                _rowCustomer["NRoom"] = lstSelraLioTemp[i].NRoom;

                                                // For a suite environment, the query returns its
                                                // ID_ScenarioOnCheckout, with null read as 0. For
                                                // any other type, it adds the count of rooms linked
                                                // to it as SUITE_ID in ENVIRONMENT_SUITE that have a
                                                // positive scenario, to 1 if the environment has one
                                                // itself. UNION drops equal rows, so counts 1 and 1
                                                // give a sum of 1. Only the test for a value above 0
                                                // is used.
                                                string sql = "IF (SELECT [TYPE_ENVIRONMENT] FROM [ENVIRONMENT] WHERE ID=" + lstSelraLioTemp[i].IDEnvironment + ")=" + (int)EnvironmentType.Suite + @"
	SELECT ISNULL(ID_ScenarioOnCheckout, 0) 
	FROM ENVIRONMENT 
	WHERE ID=" + lstSelraLioTemp[i].IDEnvironment + @" 
ELSE 
	SELECT SUM(IDs) FROM (
		SELECT COUNT(ENVIRONMENT.ID) IDs
		FROM ENVIRONMENT 
		INNER JOIN [ENVIRONMENT_SUITE] ON [ENVIRONMENT_SUITE].[SUITE_ID]=" + lstSelraLioTemp[i].IDEnvironment + @" AND [ENVIRONMENT_SUITE].[ROOM_ID]=ENVIRONMENT.ID 
		WHERE ISNULL(ID_ScenarioOnCheckout, 0)>0
		UNION 
		SELECT COUNT(ENVIRONMENT.ID) IDs 
		FROM ENVIRONMENT 
		WHERE ID=" + lstSelraLioTemp[i].IDEnvironment + @" AND ISNULL(ID_ScenarioOnCheckout, 0)>0
	) tSum";
                                                // The scalar result is converted to an integer; any
                                                // positive value means a checkout scenario exists
                                                // for this stay.
                                                int countGenericScenarioOnCheckout = Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue(sql));
                                                // Both columns start from the same database-derived
                                                // value. ScenarioCheckout is the one read back from
                                                // the dialog result and passed to each checkout.
                                                _rowCustomer["ScenarioCheckoutDB"] = (countGenericScenarioOnCheckout > 0);
                                                _rowCustomer["ScenarioCheckout"] = (countGenericScenarioOnCheckout > 0);
                                                lstSelraLio_Temp.Add(lstSelraLioTemp[i]);
                                                _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].Rows.Add(_rowCustomer);
                                            }
                                        }

                                        if (_mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].Rows.Count > 0)
                                        {
                                            // Opens the dialog in CheckOut mode with the same
                                            // table and the list of reservations collected in row
                                            // order.
                                            CheckInOut frm = new CheckInOut(CheckInOutDefaultFormType.CheckOut, _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup], lstSelraLio_Temp);
                                            frm.ShowDialog();

                                            if (frm.ConfirmationResult)
                                            {
                                                // All the customer's cards are loaded once (the true
                                                // argument is passed through) and handed by ref to
                                                // every ReservationCheckout call. Each checkout
                                                // therefore sees the list as left by the previous
                                                // ones.
                                                Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, true, out lstBIGCardDBDelete);
                                                i = 0;
                                                while (i < frm.DataGridResult.Rows.Count)
                                                {
                                                    if (Convert.ToInt32(frm.DataGridResult.Rows[i]["Check"]) == 1)
                                                    {
                                                        // The row's Guid is matched against the reservation
                                                        // list. A row with no match is skipped and its grid
                                                        // row is not removed.
                                                        SelraLio reservationTemp = frm.ObjectgrdView.Find(env => env.ID == Convert.ToInt32(frm.DataGridResult.Rows[i]["Guid"]));

                                                        if (reservationTemp != null)
                                                        {
                                                            // Checks out the parent reservation first, with the
                                                            // scenario choice from its dialog row.
                                                            ReservationCheckout(reservationTemp, Convert.ToBoolean(frm.DataGridResult.Rows[i]["ScenarioCheckout"]), ref lstBIGCardDBDelete);

                                                            // Child reservations linked to the parent by
                                                            // ID_SUITE_RESERVATION are checked out with the same
                                                            // scenario flag as the parent row.
                                                            if (Globals.BigQuery.GetReservationByWhereClause("ID_SUITE_RESERVATION=" + reservationTemp.ID, out lstSelraLio))
                                                            {
                                                                for (int RoomServiceSuite = 0; RoomServiceSuite < lstSelraLio.Count; RoomServiceSuite++)
                                                                {
                                                                    ReservationCheckout(lstSelraLio[RoomServiceSuite], Convert.ToBoolean(frm.DataGridResult.Rows[i]["ScenarioCheckout"]), ref lstBIGCardDBDelete);

                                                                    // Looks up the group address of the holder device
                                                                    // (Globals.IDMelvetoHolderDevice) in the child's
                                                                    // environment. Only the property kind described as
                                                                    // HolderPID_CardInserted, and flagged FROMDATABANK,
                                                                    // is used.
                                                                    object groupAddress = Globals.BigQuery.GetScalarRequestValue("SELECT [ADDRESS] FROM ENVIRONMENT_DEVICES INNER JOIN DEVICES ON DEVICES.ID = ENVIRONMENT_DEVICES.ID_DEVICE AND DEVICES.ID_MELVETO_DEVICE=" +
                                                                        Globals.IDMelvetoHolderDevice + " INNER JOIN ADDRESSES_DEVICES ON DEVICES.ID = ADDRESSES_DEVICES.ID_DEVICE INNER JOIN ADDRESSES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = DEVICES.ID_MELVETO_DEVICE AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK = 1 " +
                                                                        "WHERE ID_ENVIRONMENT = " + lstSelraLio[RoomServiceSuite].IDEnvironment + " AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = 'HolderPID_CardInserted'");
                                                                    // The write happens only when an address was found
                                                                    // and it passes the KNX group address check;
                                                                    // otherwise the child is checked out without a bus
                                                                    // write.
                                                                    if (groupAddress != null && global::BIG.Static.Gateways.KNX.IsValidGroupAddress(groupAddress.ToString()))
                                                                    {
                                                                        // Writes "0" at low priority through the current
                                                                        // gateway. The fifth argument grows by 5 with the
                                                                        // child's index, so the first three children get 0,
                                                                        // 5 and 10.
                                                                        Globals.BIGSrv3.Write(Globals.CurrentFalconGatewayInstanceGuid, groupAddress.ToString(), "0", RoomServiceSuite * 5, out var _,
                                                                            "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                                                                    }
                                                                }
                                                            }

                                                            // Removes the parent reservation's row from the
                                                            // booked-rooms grid by Guid, with
                                                            // _anotherFunctionRun raised only during the delete
                                                            // and refresh.
                                                            bool blnFinded = false;
                                                            int countEnvironmentLoaded = 0;
                                                            while (countEnvironmentLoaded < grdRoomBookedView.RowCount && !blnFinded)
                                                            {
                                                                if (Convert.ToInt32(grdRoomBookedView.GetRowCellValue(countEnvironmentLoaded, grdRoomBooked_Col_Guid)) == reservationTemp.ID)
                                                                {
                                                                    _anotherFunctionRun = true;
                                                                    grdRoomBookedView.DeleteRow(countEnvironmentLoaded);
                                                                    blnFinded = true;
                                                                    grdRoomBookedView.RefreshData();
                                                                    _anotherFunctionRun = false;
                                                                }
                                                                else
                                                                {
                                                                    countEnvironmentLoaded++;
                                                                }
                                                                // Lets the UI process pending messages at each step
                                                                // of the row search, including the step that deletes
                                                                // the row.
                                                                Application.DoEvents();
                                                            }
                                                        }
                                                    }
                                                    i++;
                                                }

                                                // Once all ticked rows are processed, the remaining
                                                // reservation counts decide the customer's new state
                                                // and the buttons.
                                                if (CustomerLoaded != null)
                                                {
                                                    // While any reservation is still checked in, the
                                                    // customer state is not changed. Only the check-in
                                                    // room button is set, from whether any booking
                                                    // remains.
                                                    if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)",
                                                            "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID + "AND STATE='" +
                                                            EnumToString.ReservationStateAsString(ReservationState.CheckIn) + "'")) > 0)
                                                    {
                                                        if (Convert.ToInt32(
                                                                Globals.BigQuery.GetScalarRequestValue("COUNT(ID)",
                                                                    "ENVIRONMENT_CUSTOMERS",
                                                                    "ID_CUSTOMER=" + CustomerLoaded.ID +
                                                                    "AND STATE='" +
                                                                    EnumToString.ReservationStateAsString(ReservationState.Booked) +
                                                                    "'")) > 0)
                                                        {
                                                            btnCheckInRoom.Visible = true;
                                                        }
                                                        else
                                                        {
                                                            btnCheckInRoom.Visible = false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // No stay is checked in any more. If bookings
                                                        // remain, the customer becomes Outgoing and the
                                                        // button returns to check-in. If none remain, the
                                                        // customer is archived and the customer list opens.
                                                        if (Convert.ToInt32(
                                                                Globals.BigQuery.GetScalarRequestValue("COUNT(ID)",
                                                                    "ENVIRONMENT_CUSTOMERS",
                                                                    "ID_CUSTOMER=" + CustomerLoaded.ID +
                                                                    "AND STATE='" +
                                                                    EnumToString.ReservationStateAsString(ReservationState.Booked) +
                                                                    "'")) > 0)
                                                        {
                                                            CustomerLoaded.State = CustomerStaffState.Outgoing;
                                                            CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                                                            btnConfirmation.Visible = true;
                                                            btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckIn;
                                                            btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Checkin.png"));
                                                        }
                                                        else
                                                        {
                                                            CustomerLoaded.State = CustomerStaffState.Archived;
                                                            CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                                                            btnBacktoStaffDetail.Visible = false;
                                                            btnNewCustomerWriteCard.Visible = true;
                                                            btnNewCustomerWriteCard.Enabled = true;
                                                            btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_New_client.png"));
                                                            btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(344, "Nuovo Cliente");
                                                            btnClienti_Click(sender, e);
                                                        }

                                                        // In both cases the check-in room button is hidden
                                                        // and the new state is displayed.
                                                        btnCheckInRoom.Visible = false;
                                                        DisplayStateCustomer(CustomerLoaded.State);
                                                    }
                                                }

                                            }
                                            // Runs whether or not the check-out dialog was
                                            // confirmed.
                                            frm.Close();
                                            frm.Dispose();
                                            frm = null;
                                        }
                                        else
                                        {
                                            // Shown when every checked-in reservation was filtered
                                            // out as a suite child or a hidden environment.
                                            MessageBox.Show(MultiLang.ml.ml_string(1156, "Non ci sono camere su cui eseguire il Check-Out!"));
                                        }
                                    }
                                    else
                                    {
                                        // Reached when the checked-in reservation query reports
                                        // failure. The customer is archived, and only after that
                                        // save succeeds are the cards handled.
                                        CustomerLoaded.State = CustomerStaffState.Archived;
                                        if (CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username))
                                        {
                                            Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out lstBIGCardDBAll);
                                            i = 0;
                                            while (i < lstBIGCardDBAll.Count)
                                            {
                                                // Only cards marked BusWritten are removed from the
                                                // transponder first, but every card of the person is
                                                // then deleted.
                                                if (lstBIGCardDBAll[i].BusWritten)
                                                {
                                                    RemoveCardOnTransponder(lstBIGCardDBAll[i]);
                                                }

                                                lstBIGCardDBAll[i].Delete(Globals.CurrentUserLogged.Username);
                                                i++;
                                            }

                                            btnBacktoStaffDetail.Visible = false;
                                            btnNewCustomerWriteCard.Visible = true;
                                            btnNewCustomerWriteCard.Enabled = true;
                                            // After archiving, the view follows the person's type:
                                            // a customer opens the not-active customers list, and
                                            // anything else opens the not-active staff list.
                                            if (CustomerLoaded.IDType == (int)CustomerStaffTypeID.Customer)
                                            {
                                                btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_New_client.png"));
                                                btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(344, "Nuovo Cliente");
                                                btnCustomerNotActiveList_Click(sender, e);
                                            }
                                            else
                                            {
                                                btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_New_staff.png"));
                                                btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(735, "Nuovo Personale");
                                                btnNotActiveStaff_Click(sender, e);
                                            }
                                        }
                                        else
                                        {
                                            // The save failed, so the surname list is reloaded for
                                            // customers.
                                            MessageBox.Show(MultiLang.ml.ml_string(773, "I dati della persona sono stati modificati da un altro utente....verrà effettuato un aggiornamento dei dati"));
                                            LoadlstSurname(CustomerStaffTypeID.Customer);
                                        }
                                    }
                                }
                                else
                                {
                                    // Non-customer path: the person is archived and all their
                                    // cards are removed the same way as above.
                                    CustomerLoaded.State = CustomerStaffState.Archived;
                                    if (CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username))
                                    {
                                        Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out lstBIGCardDBAsign);
                                        i = 0;
                                        while (i < lstBIGCardDBAsign.Count)
                                        {
                                            if (lstBIGCardDBAsign[i].BusWritten)
                                            {
                                                RemoveCardOnTransponder(lstBIGCardDBAsign[i]);
                                            }

                                            lstBIGCardDBAsign[i].Delete(Globals.CurrentUserLogged.Username);
                                            i++;
                                        }

                                        btnBacktoStaffDetail.Visible = false;
                                        btnNewCustomerWriteCard.Visible = true;
                                        btnNewCustomerWriteCard.Enabled = true;
                                        // The button text and the list to open depend on both the
                                        // type and the licence type. A customer under a Hotel
                                        // licence gets entry 344, under an Office licence entry
                                        // 379. Any other combination, including a customer under
                                        // another licence type, gets the staff text and list.
                                        if (CustomerLoaded.IDType == (int)CustomerStaffTypeID.Customer &&
                                            Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                                        {
                                            btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_New_client.png"));
                                            btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(344, "Nuovo Cliente");
                                            btnCustomerNotActiveList_Click(sender, e);
                                        }
                                        else if (CustomerLoaded.IDType == (int)CustomerStaffTypeID.Customer &&
                                                 Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office)
                                        {
                                            btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_New_client.png"));
                                            btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(379, "Nuovo Utente");
                                            btnCustomerNotActiveList_Click(sender, e);
                                        }
                                        else
                                        {
                                            btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_New_staff.png"));
                                            btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(735, "Nuovo Personale");
                                            btnNotActiveStaff_Click(sender, e);
                                        }
                                    }
                                    else
                                    {
                                        // The save failed: the surname list is reloaded for the
                                        // person's type, customer or staff, and nothing is
                                        // deleted.
                                        MessageBox.Show(MultiLang.ml.ml_string(773, "I dati della persona sono stati modificati da un altro utente....verrà effettuato un aggiornamento dei dati"));
                                        if (CustomerLoaded.IDType == (int)CustomerStaffTypeID.Customer)
                                        {
                                            LoadlstSurname(CustomerStaffTypeID.Customer);
                                        }
                                        else
                                        {
                                            LoadlstSurname(CustomerStaffTypeID.Staff);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Already archived: only the new-person button and the open list
                                // change, using the same type and licence rules as after
                                // archiving.
                                if (CustomerLoaded.IDType == (int)CustomerStaffTypeID.Customer &&
                                    Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                                {
                                    btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_New_client.png"));
                                    btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(344, "Nuovo Cliente");
                                    btnCustomerNotActiveList_Click(sender, e);
                                }
                                else if (CustomerLoaded.IDType == (int)CustomerStaffTypeID.Customer &&
                                         Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office)
                                {
                                    btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_New_client.png"));
                                    btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(379, "Nuovo Utente");
                                    btnCustomerNotActiveList_Click(sender, e);
                                }
                                else
                                {
                                    btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_New_staff.png"));
                                    btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(735, "Nuovo Personale");
                                    btnNotActiveStaff_Click(sender, e);
                                }
                            }
                        }
                        else
                        {
                            // Nothing is changed for a blocked person. The state display and card
                            // grid are refreshed, and the block button is set to unlock.
                            MessageBox.Show(MultiLang.ml.ml_string(1229, "Prima di effettuare operazioni di Check-Out/Revoca Accessi è necessario sbloccare il cliente/utente/personale"));
                            DisplayStateCustomerUserStaff(CustomerLoaded);
                            UpdateStategrdCustomerCards();
                            btnBloc.Text = ConstantsTranslatable.BtnBlocTextUnlock;
                            btnBloc.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Unblock_client.png"));
                        }
                    }
                }

                // Normal exit from any branch re-enables the form.
                Enabled = true;
            }
            catch (Exception ex)
            {
                // Any exception is logged when a logger exists, the form is re-enabled and the
                // message is shown. Records already saved earlier in the click stay saved.
                Globals.BigLogger?.LogException(ex);
                Enabled = true;
                MessageBox.Show(ex.Message);
            }
        }
    }
}
