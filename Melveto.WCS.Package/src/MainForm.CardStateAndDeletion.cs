/*
 * Drives the main form's customer and card screens: it shows a card's state in the card group box
 * and buttons, reloads a card's accesses and colours the focused access rows, toggles the extra
 * customer panel, deletes bookings and cards, and opens the active customer list. DisplayCardState
 * and LoadAccessesForCard share one expiry rule: when the customer's IDType is 2 and the
 * expiration date has passed, writing and access editing are blocked. The delete-booking handler
 * works in two modes, chosen by the button's current caption. All methods share form state such as
 * CustomerLoaded, CardLoaded and the _mDataSet tables, and they catch and log every exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static.Enum;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Image = System.Drawing.Image;

namespace Melveto.WCS.Package
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Sets the card group's caption and icon and the write/rewrite buttons from the card
        /// state, the bus-written flag and the expiry date. Each caption is the translated word for
        /// card, then the card number, then a bracketed state label.
        /// </summary>
        private void DisplayCardState(BIG.Static.Enum.CardState StateCard, bool BusWritten, int NCard, DateTime ExpirationDate)
        {
            try
            {
                // Expiry is checked before the state, so an expired card shows the expired label
                // whatever its StateCard is.
                if (CustomerLoaded.IDType == 2 && ExpirationDate < DateTime.Now)
                {
                    grpCard.Text = MultiLang.ml.ml_string(800, "Tessera ") + NCard.ToString() + MultiLang.ml.ml_string(1579, " [Scaduta]");
                    btnWriteCard.Text = MultiLang.ml.ml_string(804, "Sostituisci Tessera");
                    btnRewriteCard.Visible = Globals.AllowRewriteKey;
                    btnWriteCard.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\BE_Substitute_card.png"));
                    grpCard.CaptionImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\TP_Card_expired.png"));
                    // The button is disabled even though its caption still offers to replace the
                    // card.
                    btnWriteCard.Enabled = false;
                }
                else
                {
                    // Re-enabled here because an earlier call for an expired card may have left it
                    // disabled.
                    btnWriteCard.Enabled = true;
                    // There is no default branch, so a state not listed here keeps the texts,
                    // icons and rewrite visibility from the previous call.
                    switch (StateCard)
                    {
                        case BIG.Static.Enum.CardState.NotInitialized:
                            grpCard.Text = MultiLang.ml.ml_string(800, "Tessera ") + NCard.ToString() + MultiLang.ml.ml_string(801, " [Non Registrata]");
                            btnWriteCard.Text = MultiLang.ml.ml_string(320, "Scrivi Tessera");
                            btnRewriteCard.Visible = false;
                            btnWriteCard.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\BE_Write_card.png"));
                            grpCard.CaptionImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\TP_Card_notregistered.png"));
                            break;
                        case BIG.Static.Enum.CardState.Initialized:
                            if (!BusWritten)
                            {
                                grpCard.Text = MultiLang.ml.ml_string(800, "Tessera ") + NCard.ToString() + MultiLang.ml.ml_string(802, " [Registrata]");
                                grpCard.CaptionImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\TP_Card_registered.png"));
                            }
                            else
                            {
                                grpCard.Text = MultiLang.ml.ml_string(800, "Tessera ") + NCard.ToString() + MultiLang.ml.ml_string(803, " [Attiva]");
                                grpCard.CaptionImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\TP_Card_activated.png"));
                            }
                            btnWriteCard.Text = MultiLang.ml.ml_string(804, "Sostituisci Tessera");
                            btnRewriteCard.Visible = Globals.AllowRewriteKey;
                            btnWriteCard.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\BE_Substitute_card.png"));
                            break;
                        case BIG.Static.Enum.CardState.Blocked:
                            grpCard.Text = MultiLang.ml.ml_string(800, "Tessera ") + NCard.ToString() + MultiLang.ml.ml_string(805, " [Bloccata]");
                            btnWriteCard.Text = MultiLang.ml.ml_string(320, "Scrivi Tessera");
                            btnRewriteCard.Visible = false;
                            btnWriteCard.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\BE_Write_card.png"));
                            grpCard.CaptionImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\TP_Card_blocked.png"));
                            break;
                        // Uses the same blocked caption and icon as Blocked, but offers replace
                        // and rewrite like an initialized card instead of write.
                        case BIG.Static.Enum.CardState.AccessBlock:
                            grpCard.Text = MultiLang.ml.ml_string(800, "Tessera ") + NCard.ToString() + MultiLang.ml.ml_string(805, " [Bloccata]");
                            grpCard.CaptionImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\TP_Card_blocked.png"));
                            btnWriteCard.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\BE_Substitute_card.png"));
                            btnWriteCard.Text = MultiLang.ml.ml_string(804, "Sostituisci Tessera");
                            btnRewriteCard.Visible = Globals.AllowRewriteKey;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The null-conditional call means that with no logger the exception is dropped
                // silently and the controls stay partly updated.
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Reloads CardLoaded for the given card identification and the loaded customer, rebuilds
        /// the access lists and colours the focused rows. Returns true on success. Returns false
        /// when the card no longer exists or any step throws.
        /// </summary>
        private bool LoadAccessesForCard(int CardIdentification)
        {
            BIGCardEnvironmentDB tmpCardEnvironmentDB = null;
            int ExpiredColumnIndex;

            try
            {
                // CardLoaded is filled through the out argument. A null card, or one with ID 0 or
                // less, is treated as deleted.
                Globals.BigQuery.GetCardByCardIdentificationAndIDCustomerStaff(CardIdentification, CustomerLoaded.ID, out CardLoaded);

                if (CardLoaded != null && CardLoaded.ID > 0)
                {
                    // The second flag is true when the licence type is Unknown or the customer's
                    // IDType is anything other than 1.
                    CardLoaded.AddMelvetoMissingEnvironmentsRelation(false, (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown) || (CustomerLoaded.IDType != 1));

                    // Runs before the focused-row lookups below, which read the room and
                    // common-access grids.
                    LoadRoomAndCommonAccessesCardList();

                    // The focused row's Guid cell is used as the card-environment ID. If the
                    // lookup fails, the focus colours keep whatever they were set to before.
                    if (Globals.BigQuery.GetCardEnvironmentByID(Convert.ToInt32(grdRoomCardView.GetRowCellValue(grdRoomCardView.FocusedRowHandle, grdRoomCard_Col_Guid)), out tmpCardEnvironmentDB))
                    {
                        // Colour rule: valid and locked is red, valid and unlocked is green (111,
                        // 223, 114), and not valid is white.
                        if (tmpCardEnvironmentDB.IsValid)
                        {
                            if (tmpCardEnvironmentDB.Locked)
                            {
                                grdRoomCardView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(255, 0, 0); //red
                                grdRoomCardView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(255, 0, 0); //red
                            }
                            else
                            {
                                grdRoomCardView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(111, 223, 114);
                                grdRoomCardView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(111, 223, 114);
                            }
                        }
                        else
                        {
                            grdRoomCardView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(255, 255, 255); //white
                            grdRoomCardView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(255, 255, 255); //white
                        }
                    }

                    // The lookup only runs when the grid has rows and the focused handle is
                    // greater than zero. Because && short-circuits, GetCardEnvironmentByID is not
                    // called otherwise, so the previous colours stay.
                    if ((grdCommonAccessesView.RowCount > 0) && (grdCommonAccessesView.FocusedRowHandle > 0) && (Globals.BigQuery.GetCardEnvironmentByID(Convert.ToInt32(grdCommonAccessesView.GetRowCellValue(grdCommonAccessesView.FocusedRowHandle, grdCommonAccesses_Col_Guid)), out tmpCardEnvironmentDB)))
                    {
                        if (tmpCardEnvironmentDB.IsValid)
                        {
                            if (tmpCardEnvironmentDB.Locked)
                            {
                                grdCommonAccessesView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(255, 0, 0); //red
                                grdCommonAccessesView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(255, 0, 0); //red
                            }
                            else
                            {
                                grdCommonAccessesView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(111, 223, 114);
                                grdCommonAccessesView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(111, 223, 114);
                            }
                        }
                        else
                        {
                            grdCommonAccessesView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(255, 255, 255); //white
                            grdCommonAccessesView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(255, 255, 255); //white
                        }
                    }

                    // The column is chosen by its fixed position 4, so reordering the grid's
                    // columns changes which column this hides.
                    ExpiredColumnIndex = 4;
                    // Hidden only for Administrator or Service cards, and IDType 2 forces it
                    // visible. For example, a Service card with IDType 1 is hidden, while the same
                    // card with IDType 2 is shown.
                    grdRoomCardView.Columns[ExpiredColumnIndex].Visible = (((CardLoaded.CardType != CardType.Administrator) && (CardLoaded.CardType != CardType.Service)) || ((CustomerLoaded.IDType == 2)));

                    // Same expiry rule as DisplayCardState. An expired card's room and common-area
                    // access panels become read-only.
                    if (CustomerLoaded.IDType == 2 && CardLoaded.ExpirationDate < DateTime.Now)
                    {
                        panelRoomAccesses.Enabled = false;
                        panelCommonAreasAccesses.Enabled = false;
                    }
                    else
                    {
                        panelRoomAccesses.Enabled = true;
                        panelCommonAreasAccesses.Enabled = true;
                    }

                    return true;
                }
                else
                {
                    // The card vanished between selection and reload. The user is told, the card
                    // view is reset with -1, and CardLoaded is cleared so later code does not use
                    // the stale card.
                    MessageBox.Show(MultiLang.ml.ml_string(806, "La card è stata eliminata da un altro utente!!!"));
                    LoadCustomerCard(-1);
                    CardLoaded = null;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // On an exception CardLoaded keeps whatever the query assigned before the failure.
                Globals.BigLogger?.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Expands or collapses the extra customer panel. The button's own caption holds the state:
        /// "-" means the panel is open, and any other text opens it.
        /// </summary>
        private void btnOtherCustomerInformation_Click(object sender, EventArgs e)
        {
            try
            {
                if (btnOtherCustomerInformation.Text == "-")
                {
                    btnOtherCustomerInformation.Text = "+";
                    pnOtherCustomerInformation.Visible = false;
                }
                else
                {
                    btnOtherCustomerInformation.Text = "-";
                    pnOtherCustomerInformation.Visible = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// In delete mode it removes every reservation in the room-booked table and its linked
        /// suite reservations, then every card of the loaded customer, then saves the customer's
        /// new state. Otherwise it switches the view to the staff work list.
        /// </summary>
        private void btnDeleteBooking_Click(object sender, EventArgs e)
        {
            int K;
            int L;
            bool rooBooked;


            List<BIGCardDB> tmpCardDBList;

            DataRow tmpDataRow;

            SelraLio tmpReservationDB = null;
            BIGEnvironmentDB tmpEnvironmentDB = null;
            try
            {
                // The mode depends on the button caption matching the translated constant, so
                // changing that caption elsewhere changes which branch runs.
                if (btnDeleteBooking.Text == ConstantsTranslatable.BtnDeleteBookingAndCard)
                {
                    // DoEvents lets the waiting form paint before the long, UI-thread-blocking
                    // work below.
                    Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);
                    Application.DoEvents();
                    ShowMelvetoPanel();

                    K = 0;
                    L = 0;
                    rooBooked = false;
                    // Each row's Guid column is read as a reservation ID. Rows whose reservation
                    // cannot be found are skipped and not deleted.
                    for (K = 0; K < _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count; K++)
                    {
                        tmpDataRow = _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows[K];

                        if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(tmpDataRow["Guid"]), out tmpReservationDB))
                        {
                            if (Globals.BigQuery.GetEnvironmentByID(tmpReservationDB.IDEnvironment, out tmpEnvironmentDB))
                            {
                                // L becomes 10 once any preconditioning runs, and later scales the
                                // refresh value sent to the server.
                                L = 10;
                                // The last argument is 0 for the main reservation. Linked
                                // reservations get (r + 1) * 5, so 5, 10, 15 and so on.
                                Globals.BigQuery.ExecutePreConditioningOperationgOnReservationDelete(ref Globals.BIGSrv3, tmpReservationDB, tmpEnvironmentDB, 0);
                            }
                            Application.DoEvents();

                            List<SelraLio> tmpReservationDBList = null;

                            // Fetches the reservations whose ID_SUITE_RESERVATION points at this
                            // reservation.
                            if (Globals.BigQuery.GetReservationByWhereClause("ID_SUITE_RESERVATION=" + tmpReservationDB.ID.ToString(), out tmpReservationDBList))
                            {
                                for (int r = 0; r < tmpReservationDBList.Count; r++)
                                {
                                    if (Globals.BigQuery.GetEnvironmentByID(tmpReservationDBList[r].IDEnvironment, out tmpEnvironmentDB))
                                    {
                                        L = 10;
                                        Globals.BigQuery.ExecutePreConditioningOperationgOnReservationDelete(ref Globals.BIGSrv3, tmpReservationDBList[r], tmpEnvironmentDB, (r + 1) * 5);
                                    }
                                    Application.DoEvents();
                                }
                            }

                            //Delay Fisso2
                            for (int c = 0; c < 40; c++)
                            {
                                // Forty 50 ms sleeps give a wait of about 2 seconds, pumping
                                // messages so the form stays responsive. The wait sits between the
                                // preconditioning calls and the deletions.
                                Thread.Sleep(50); Application.DoEvents();
                            }


                            // Linked reservations are deleted before the main reservation they
                            // point at.
                            if ((tmpReservationDBList != null) && (tmpReservationDBList.Count > 0))
                            {
                                for (int c = 0; c < tmpReservationDBList.Count; c++)
                                {
                                    tmpReservationDBList[c].Delete(Globals.CurrentUserLogged.Username);
                                }
                            }
                            tmpReservationDB.Delete(Globals.CurrentUserLogged.Username);
                            tmpReservationDBList.Clear();
                            tmpReservationDBList = null;
                            // True once at least one reservation was found and deleted, so a
                            // single refresh is sent after the loop rather than one per row.
                            rooBooked = true;
                        }
                        Application.DoEvents();
                    }

                    if (rooBooked == true)
                    {
                        long transactionID;

                        // The fourth argument is L * 10, which gives 100 when any preconditioning
                        // ran and 0 otherwise. It is sent with low priority.
                        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", (L * 10), "STRING", out transactionID, BIGServer3.Priority.prLow, "srvWCSService");
                        Application.DoEvents();
                    }

                    tmpCardDBList = new List<BIGCardDB>();
                    // The list created above is replaced by the one returned through the out
                    // argument.
                    Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out tmpCardDBList);
                    // Every card of the customer is deleted. Cards already written to the bus are
                    // first removed from the transponder.
                    for (K = 0; K < tmpCardDBList.Count; K++)
                    {
                        if (tmpCardDBList[K].BusWritten)
                        {
                            RemoveCardOnTransponder(tmpCardDBList[K], true);
                        }
                        tmpCardDBList[K].Delete(Globals.CurrentUserLogged.Username);
                    }

                    // The customer's state is set to the enum value 1 before saving.
                    CustomerLoaded.State = (BIG.Static.Enum.CustomerStaffState)1;
                    // SaveChanges returning false is taken as a concurrent edit. The user is
                    // warned and the surname list is reloaded, and the cards and reservations stay
                    // deleted.
                    if (CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username) == false)
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(765, "Un altro utente ha modificato questo cliente...verrà eseguito un aggiornamento"));
                        LoadlstSurname(CustomerStaffTypeID.Customer, false);
                    }

                    btnBacktoStaffDetail.Visible = false;
                    btnNewCustomerWriteCard.Visible = true;
                    btnNewCustomerWriteCard.Enabled = true;
                    btnNewCustomerWriteCard.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\BE_New_client.png"));
                    btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(344, "Nuovo Cliente");

                    // Calls the not-active list handler directly to refresh the grid after
                    // deletion.
                    btnCustomerNotActiveList_Click(sender, e);

                    // The waiting form is closed before the client panel is shown, so it does not
                    // stay over the refreshed view.
                    CloseFormWaiting();
                    Application.DoEvents();
                    ShowClientPanel();
                }
                else
                {
                    // Non-delete mode: hides customer details and shows the staff work list with
                    // print, back and export buttons.
                    pnCustomerStaffDetails.Visible = false;

                    grpGrid.CaptionImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\TP_Worklist.png"));
                    grpGrid.Text = MultiLang.ml.ml_string(807, "Lista Lavori");
                    grpGrid.Visible = true;

                    btnDettaglioPersonaleListaLavori.Text = MultiLang.ml.ml_string(807, "Lista Lavori");
                    btnDettaglioPersonaleListaLavori.Checked = true;

                    btnDettaglioPersonaleListaLavori.Visible = true;

                    grpPlanner.Visible = false;

                    btnPrintList.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\BE_Print_List.png"));
                    btnPrintList.Text = MultiLang.ml.ml_string(343, "Stampa Lista");
                    btnPrintList.Enabled = true;
                    btnPrintList.Visible = true;

                    btnBacktoStaffDetail.Visible = true;
                    btnBacktoStaffDetail.Enabled = true;
                    btnBacktoStaffDetail.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\BE_Backto_Staffdetail.png"));
                    btnBacktoStaffDetail.Text = MultiLang.ml.ml_string(345, "Torna al Dettaglio Personale");

                    btnNewCustomerWriteCard.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\BE_Export_List.png"));
                    btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(583, "Esporta Lista");
                    btnNewCustomerWriteCard.Enabled = true;
                    btnNewCustomerWriteCard.Visible = true;

                    // Grid settings are applied before the rows load.
                    LoadSettingsStaffWorkList();
                    LoadStaffWorkList();

                    clientPanel.Visible = true;
                    pnClearLeft.Visible = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Opens the active customer list. It sets customer or user wording from the licence type,
        /// loads the list, shows the export button only when rows exist, and warns when unwanted
        /// accesses are present.
        /// </summary>
        private void btnClienti_Click(object sender, EventArgs e)
        {
            bool presenceExtraAccesses;
            try
            {
                // With an Unknown licence the screen uses customer wording. Any other licence uses
                // user wording with the same icon.
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                {
                    btnNewCustomerWriteCard.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\BE_New_client.png"));
                    btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(344, "Nuovo Cliente");
                    grpGrid.Text = MultiLang.ml.ml_string(808, "Clienti Attivi");
                }
                else
                {
                    grpGrid.Text = MultiLang.ml.ml_string(809, "Utenti Attivi");
                    btnNewCustomerWriteCard.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\BE_New_client.png"));
                    btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(379, "Nuovo Utente");
                }

                btnNewCustomerWriteCard.Enabled = true;
                btnNewCustomerWriteCard.Visible = true;

                pnCustomerStaffDetails.Visible = false;
                // Clears the room-booked table, which btnDeleteBooking_Click iterates, so bookings
                // from a previously shown customer are not processed there.
                _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Clear();

                btnClienti.Checked = true;
                btnCustomerActiveList.Checked = true;
                grpGestioneZone.Visible = false;
                grpVistaDettaglioCamera.Visible = false;
                grpPlanner.Visible = false;
                btnPrintList.Visible = false;
                btnBacktoStaffDetail.Visible = false;

                grpGrid.CaptionImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\TP_Clientlist_active.png"));
                grpGrid.Visible = true;
                Application.DoEvents();

                // The button and group stay disabled while the list settings and rows load, so
                // clicks on them are not handled in that time. They are re-enabled afterwards.
                btnClienti.Enabled = false;
                grpClienti.Enabled = false;
                LoadSettingsgrdCustomerActiveList();

                // An empty filter string is passed. The out flag reports whether unwanted extra
                // accesses were found.
                LoadCustomerActiveList("", out presenceExtraAccesses);

                clientPanel.Visible = true;
                pnClearLeft.Visible = false;

                btnClienti.Enabled = true;
                grpClienti.Enabled = true;
                Application.DoEvents();

                // The print button doubles as an export button and appears only when the active
                // list has rows.
                if (_mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Rows.Count > 0)
                {
                    btnPrintList.Text = MultiLang.ml.ml_string(583, "Esporta Lista");
                    btnPrintList.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\BE_Export_List.png"));
                    btnPrintList.Enabled = true;
                    btnPrintList.Visible = true;
                }
                else
                {
                    btnPrintList.Visible = false;
                }

                btnDeleteSelectedArchivedRows.Visible = false;
                Application.DoEvents();
                // The warning dialog is modal and opens only after the list is visible. It is
                // closed and disposed once the user dismisses it.
                if (presenceExtraAccesses)
                {
                    CheckInOut DisplaySelectRooms = new CheckInOut(CheckInOutDefaultFormType.WarningUnwantedAccesses, "");
                    DisplaySelectRooms.ShowDialog();
                    DisplaySelectRooms.Close();
                    DisplaySelectRooms.Dispose();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
