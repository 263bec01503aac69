/*
 * Lets the operator switch a card's access to environments on and off from two grids (common
 * accesses and room card), set its time slots, and keep CISA rewrite state and duplicate cards in
 * step. A click on the room or description cell flips the validity of the card-environment record
 * behind the row and saves it. When the card is bus-written and in a writable state, the access is
 * then written to or removed from the transponder. The time-slot button opens the TimeSlotSet
 * dialog, applies the chosen slot, then rewrites or reassigns every card touched by deleted or
 * edited slots before deleting slots. CISA helpers decide whether the card must be rewritten, flag
 * it, show the rewrite label and copy changes to cards whose ORIGINAL_CARD points at it.
 * Everything reads the form state CardLoaded and CustomerLoaded, so a card must be loaded before
 * any of these handlers runs.
 */
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraGrid.Columns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BIG.Static.Enum;
using DevExpress.XtraBars;
using Greatis.FormDesigner;
using BIG.Database;
using BIG.Database.Classes;
using BIG.ETS.Import;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System.Linq.Expressions;
using System.Drawing;

namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        #region "privates procedures"

        #region "TimeSlots"
        /// <summary>
        /// Runs the time-slot edit for the focused row of either access grid. It only proceeds when
        /// ActiveState (the row's Active cell) is 1 and when the Tag of the sender's RepositoryItem
        /// tag holds the int 0; any other tag value does nothing. An inactive row only shows a
        /// message instead.
        /// </summary>
        public void grdAccess_TimeSlotClick(int ActiveState, object sender, ref DevExpress.XtraGrid.Views.Grid.GridView CurrentGrid)
        {
            BIGCardEnvironmentDB CurrentEnvironment = null;
            BIGCardDB CurrentCard = null;

            try
            {
                if (ActiveState == 1)
                {
                    // The cast chain throws if either Tag is null or not an int; that exception is
                    // caught and logged at the end of the method.
                    if ((int)((RepositoryItem)((Control)(sender)).Tag).Tag == 0)
                    {
                        DevExpress.XtraGrid.Columns.GridColumn CurrentColumn;
                        // Any grid other than the common-accesses view is treated as the room
                        // grid, so the Guid column must match the grid that was passed in.
                        if ((CurrentGrid == grdCommonAccessesView))
                        {
                            CurrentColumn = grdCommonAccesses_Col_Guid;
                        }
                        else
                        {
                            CurrentColumn = grdRoomCard_Col_Guid;
                        }
                        // The Guid cell holds the card-environment ID; if that record is not
                        // found, no dialog opens and nothing changes.
                        if (Globals.BigQuery.GetCardEnvironmentByID(Convert.ToInt32(CurrentGrid.GetRowCellValue(CurrentGrid.FocusedRowHandle, CurrentColumn)), out CurrentEnvironment))
                        {
                            // The dialog is seeded with the environment's current slot and is
                            // modal, so everything below runs after the user closes it.
                            TimeSlotSet SetTimeSlotsForm = new TimeSlotSet(CurrentEnvironment.IDTimeSlot);
                            SetTimeSlotsForm.ShowDialog();
                            // cardList caches the cards loaded during this run, so each card is
                            // fetched from the database at most once across the loops below; the
                            // focused card is added first.
                            List<BIGCardDB> cardList = new List<BIGCardDB>();
                            if (SetTimeSlotsForm.Confirmation == true)
                            {
                                if (Globals.BigQuery.GetCardByIDCard(CurrentEnvironment.IDCard, out CurrentCard))
                                {
                                    cardList.Add(CurrentCard);

                                    // A newly picked slot is saved and written to the transponder.
                                    // If the same slot was kept but its definition was edited (it
                                    // is in UpdatedTimeSlot), only the write is repeated. Example:
                                    // environment on slot 5, user keeps 5 and edited 5, so it is
                                    // written without a save; if 5 was not edited, nothing is
                                    // written.
                                    if (CurrentEnvironment.IDTimeSlot != SetTimeSlotsForm.CurrentTimeSlot.ID)
                                    {
                                        CurrentEnvironment.IDTimeSlot = SetTimeSlotsForm.CurrentTimeSlot.ID;
                                        CurrentEnvironment.SaveChanges(Globals.CurrentUserLogged.Username);
                                        this.WriteAccessOnTransponder(CurrentEnvironment, CurrentCard, false, false);
                                    }
                                    else if (SetTimeSlotsForm.UpdatedTimeSlot.Contains(CurrentEnvironment.IDTimeSlot))
                                    {
                                        this.WriteAccessOnTransponder(CurrentEnvironment, CurrentCard, false, false);
                                    }
                                }
                            }

                            // The deleted and updated lists are processed whether or not the user
                            // confirmed the dialog.
                            for (int i = 0; i < SetTimeSlotsForm.DeletedTimeSlot.Count; i++)
                            {
                                BIGTimeSlotDB CurrentTimeSlot = null;
                                List<BIGCardEnvironmentDB> CurrentEnvironments = null;
                                if (Globals.BigQuery.GetTimeSlotByID(SetTimeSlotsForm.DeletedTimeSlot[i], out CurrentTimeSlot))
                                {
                                    // Only environments of valid, bus-written cards in the two
                                    // blacklist states are handled one by one here. Any
                                    // environment outside this filter is moved to slot 1 just
                                    // before the slot is deleted below.
                                    if (Globals.BigQuery.GetCardEnvironmentByQuery("SELECT CARD_ENVIRONMENT.*,TIME_SLOTS.KIND as TSKIND,TIME_SLOTS.IS_DEFAULT FROM CARD_ENVIRONMENT INNER JOIN CARDS ON CARD_ENVIRONMENT.ID_CARD = CARDS.ID INNER JOIN TIME_SLOTS ON CARD_ENVIRONMENT.ID_TIMESLOT=TIME_SLOTS.ID WHERE (CARD_ENVIRONMENT.ID_TIMESLOT = " + CurrentTimeSlot.ID + ") AND (CARD_ENVIRONMENT.VALID = 'True') AND (CARDS.BUS_WRITTEN = 'True') AND (CARDS.VALID = 'True') AND ((CARDS.STATE = " + ((int)CardState.C_NOT_READ_BLACKLIST) + " OR CARDS.STATE = " + ((int)CardState.C_READ_BLACKLIST_REALEASED) + "));", out CurrentEnvironments, false))
                                    {
                                        // Each matching environment is moved to slot 1 and saved.
                                        // Only cards in C_NOT_READ_BLACKLIST then get a
                                        // transponder write, so C_READ_BLACKLIST_REALEASED cards
                                        // are reassigned but not rewritten.
                                        for (int j = 0; j < CurrentEnvironments.Count; j++)
                                        {
                                            CurrentEnvironments[j].IDTimeSlot = 1;
                                            CurrentEnvironments[j].SaveChanges(Globals.CurrentUserLogged.Username);

                                            // Looks in the cache first so a card shared by several
                                            // environments is loaded once.
                                            int index = cardList.FindIndex(cl => cl.ID == CurrentEnvironments[j].IDCard);
                                            if (index > -1)
                                            {
                                                CurrentCard = cardList[index];
                                            }
                                            else
                                            {
                                                // The result of this lookup is not checked; the null
                                                // test before the write is what keeps a missing card
                                                // from being written.
                                                Globals.BigQuery.GetCardByIDCard(CurrentEnvironments[j].IDCard, out CurrentCard);
                                                cardList.Add(CurrentCard);
                                            }

                                            if (CurrentCard != null  && (CardState)CurrentCard.State == CardState.C_NOT_READ_BLACKLIST)
                                            {
                                                this.WriteAccessOnTransponder(CurrentEnvironments[j], CurrentCard, false, false);
                                            }
                                        }
                                    }
                                    // This parameterized update moves every remaining environment
                                    // on the slot to slot 1, whatever its validity or card state,
                                    // so that no record still points at the slot deleted next.
                                    using (System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection(Globals.BigQuery.ConnectionString))
                                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("UPDATE CARD_ENVIRONMENT SET ID_TIMESLOT=1 WHERE ID_TIMESLOT=@IDTimeSlot", cnn))
                                    {
                                        cmd.Parameters.AddWithValue("@IDTimeSlot", CurrentTimeSlot.ID);
                                        cnn.Open();
                                        cmd.ExecuteNonQuery();
                                    }
                                    // The delete comes after the reassignment, so no
                                    // CARD_ENVIRONMENT row references the removed ID at that
                                    // point.
                                    CurrentTimeSlot.Delete(Globals.CurrentUserLogged.Username);
                                }
                            }

                            // For edited slots the environment keeps its slot ID. Only the
                            // transponders of C_NOT_READ_BLACKLIST cards are rewritten so they
                            // carry the new slot definition. The focused environment can be
                            // written here a second time if it was already written above.
                            for (int i = 0; i < SetTimeSlotsForm.UpdatedTimeSlot.Count; i++)
                            {
                                BIGTimeSlotDB CurrentTimeSlot = null;
                                List<BIGCardEnvironmentDB> CurrentEnvironments = null;
                                if (Globals.BigQuery.GetTimeSlotByID(SetTimeSlotsForm.UpdatedTimeSlot[i], out CurrentTimeSlot))
                                {
                                    // Same join as for deleted slots, but only the
                                    // C_NOT_READ_BLACKLIST state is selected, since there is no
                                    // reassignment step to cover the other cards.
                                    if (Globals.BigQuery.GetCardEnvironmentByQuery("SELECT CARD_ENVIRONMENT.*,TIME_SLOTS.KIND AS TSKIND,TIME_SLOTS.IS_DEFAULT FROM CARD_ENVIRONMENT INNER JOIN CARDS ON CARD_ENVIRONMENT.ID_CARD = CARDS.ID INNER JOIN TIME_SLOTS ON CARD_ENVIRONMENT.ID_TIMESLOT=TIME_SLOTS.ID WHERE (CARD_ENVIRONMENT.ID_TIMESLOT = " + CurrentTimeSlot.ID + ") AND (CARD_ENVIRONMENT.VALID = 'True') AND (CARDS.BUS_WRITTEN = 'True') AND (CARDS.VALID = 'True') AND (CARDS.STATE = " + ((int)CardState.C_NOT_READ_BLACKLIST) + ");", out CurrentEnvironments, false))
                                    {
                                        for (int j = 0; j < CurrentEnvironments.Count; j++)
                                        {
                                            int index = cardList.FindIndex(cl => cl.ID == CurrentEnvironments[j].IDCard);
                                            if (index > -1)
                                            {
                                                CurrentCard = cardList[index];
                                            }
                                            else
                                            {
                                                Globals.BigQuery.GetCardByIDCard(CurrentEnvironments[j].IDCard, out CurrentCard);
                                                cardList.Add(CurrentCard);
                                            }

                                            if (CurrentCard != null && (CardState)CurrentCard.State == CardState.C_NOT_READ_BLACKLIST)
                                            {
                                                this.WriteAccessOnTransponder(CurrentEnvironments[j], CurrentCard, false, false);
                                            }
                                        }
                                    }
                                }
                            }
                            // The cache is dropped only after both loops, because the updated-slot
                            // loop reuses cards loaded for deleted slots.
                            cardList.Clear();
                            cardList = null;
                            // Sends a low-priority refresh to BIGSrv3 with the fixed key and event
                            // name shown, tagged with the current gateway instance and
                            // srvWCSService. The out result is discarded.
                            Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out var _, BIGServer3.Priority.prLow, "srvWCSService");
                            
                            // The dialog is closed and disposed only after both loops, because its
                            // DeletedTimeSlot and UpdatedTimeSlot lists are read until here.
                            SetTimeSlotsForm.Close();
                            SetTimeSlotsForm.Dispose();
                            SetTimeSlotsForm = null;
                        }
                    }
                }
                else
                {
                    // The common grid takes its message from localized string 797, while the room
                    // grid shows a fixed text.
                    if (CurrentGrid == grdCommonAccessesView)
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(797, "Prima di definire le fasce orarie è necessario attivare l'accesso comune!!!"));
                    }
                    else
                    {
                        MessageBox.Show("Prima di definire le fasce orarie è necessario attivare l'ambiente!!!");
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions are only logged when a logger exists; otherwise they are swallowed
                // with no message to the user.
                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(ex);
                }
            }
        }
        /// <summary>
        /// Button handler for the common-accesses grid. Events whose sender's exact type name is
        /// GridView are ignored. Otherwise the focused row's Active value is read and passed to the
        /// shared time-slot routine.
        /// </summary>
        public void grdCommonAccesses_ButtonObject_ButtonClick(Object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            try
            {
                if (sender.GetType().Name != "GridView")
                {
                    int CurrentActiveState = 0;
                    CurrentActiveState = Convert.ToInt32(grdCommonAccessesView.GetFocusedRowCellValue(grdCommonAccesses_Col_Active));
                    this.grdAccess_TimeSlotClick(CurrentActiveState, sender, ref this.grdCommonAccessesView);
                }
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(ex);
                }
            }
        }
        /// <summary>
        /// Room-grid counterpart of the common-accesses button handler: same GridView name check,
        /// but it reads grdRoomCard_Col_Active and passes grdRoomCardView.
        /// </summary>
        public void grdRoomCard_ButtonObject_ButtonClick(Object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            try
            {
                if (sender.GetType().Name != "GridView")
                {
                    int CurrentActiveState = 0;
                    CurrentActiveState = Convert.ToInt32(grdRoomCardView.GetFocusedRowCellValue(grdRoomCard_Col_Active));
                    this.grdAccess_TimeSlotClick(CurrentActiveState, sender, ref this.grdRoomCardView);
                }
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(ex);
                }
            }
        }
        /// <summary>
        /// Sets the CISA rewrite label text and visibility. With Visible true it shows the
        /// rewrite-needed text (string 10347). With false it works out visibility again and shows
        /// the encoder error text (10595) when the card's written CISA expiry is before 1900-01-01
        /// and it has CISA environment accesses for its card type.
        /// </summary>
        private void ShowCISARewriteCardMessage(BIGCardDB CurrentCard, bool Visible)
        {
            if (Visible)
            {
                lblNeedToRewriteCard.Text = MultiLang.ml.ml_string(10347, "Card CISA: per rendere effetiva la modifica di accesso, è necessario riscrivere la tessera (pulsante \"Sostituisci tessera\").");
            }
            else
            {
                // Here a written expiry date earlier than 1900-01-01 counts as a failed CISA
                // write, since that is the case in which the error text is chosen.
                Visible = (CurrentCard.ExpirationDateWrittenCISA < new DateTime(1900, 1, 1) && CurrentCard.HasCISAEnvironamentsAccessesByCardType());
                if (Visible)
                {
                    lblNeedToRewriteCard.Text = MultiLang.ml.ml_string(10595, "Errore nella Scrittura della tessera nella parte CISA!!!\nVerificare la corretta comunicazione con l'encoder CISA.");
                }
            }
            // The label only shows if a CISA device exists or CISA categories or zones are
            // configured, the card is not null, and the card is in one of the two blacklist
            // states. When hidden, the text set above is kept but not seen.
            lblNeedToRewriteCard.Visible = ((Globals.ExistCISADevice || ((Globals.CISA_Categories != null && Globals.CISA_Categories.Count > 0) || (Globals.CISA_Zones != null && Globals.CISA_Zones.Count > 0))) && CurrentCard != null && Visible && (CurrentCard.State == CardState.C_NOT_READ_BLACKLIST || CurrentCard.State == CardState.C_READ_BLACKLIST_REALEASED));
            // Must follow the visibility change, because the panel height is computed from the
            // label's Visible flag.
            ResizePanelCISA();
        }
        /// <summary>
        /// Sizes the CISA panel from a base of 240, taking 40 off for each hidden row. Example:
        /// copy label and options button both hidden and rewrite label shown gives 200; all hidden
        /// gives 160.
        /// </summary>
        private void ResizePanelCISA()
        {
            this.pnCISAContainer.Height = 240;
            if (!(this.lblCISACopyIN.Visible) && !(this.btnCisaOptions.Visible))
            {
                this.pnCISAContainer.Height -= 40;
            }
            if (!(this.lblNeedToRewriteCard.Visible))
            {
                this.pnCISAContainer.Height -= 40;
            }
        }

        /// <summary>
        /// Loads every card of the reservation and runs the per-card check with environment ID 0.
        /// That takes the HasCISAEnvironamentsAccesses branch, so each card with CISA accesses is
        /// flagged, the label is shown and its duplicates are reloaded.
        /// </summary>
        private bool NeedToRewriteCISA(SelraLio CurrentReservation)
        {
            bool needRewrite = false;
            List<BIGCardDB> currentCards = null;
            try
            {
                if (Globals.BigQuery.GetCardsByIDReservation(CurrentReservation.ID, out currentCards))
                {
                    for (int i = 0; i < currentCards.Count(); i++)
                    {
                        this.NeedToRewriteCISA(currentCards[i], 0);
                    }
                }
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(ex);
                }
            }
            return needRewrite;
        }

        /// <summary>
        /// With IDEnvironmentAddOrRemove above 0, a rewrite is needed only if a CISA device exists
        /// and the card is in one of the two blacklist states. The environment must also be found,
        /// and the card must be a guest or the environment a CISA locker or category, in which case
        /// the result is the environment's HasCISAInformation. With 0 or less, the result is simply
        /// whether the card has CISA environment accesses, with no device or state check.
        /// </summary>
        private bool NeedToRewriteCISA(BIGCardDB CurrentCard, int IDEnvironmentAddOrRemove, bool ShowMessage = true)
        {
            bool needRewrite = false;
            try
            {
                if (IDEnvironmentAddOrRemove > 0)
                {
                    if (Globals.ExistCISADevice && (CurrentCard.State == CardState.C_NOT_READ_BLACKLIST || CurrentCard.State == CardState.C_READ_BLACKLIST_REALEASED))
                    {
                        BIGEnvironmentDB currentEnvironment = null;
                        if (Globals.BigQuery.GetEnvironmentByID(IDEnvironmentAddOrRemove, out currentEnvironment))
                        {
                            if (CurrentCard.CardType == CardType.Guest || currentEnvironment.TypeEnvironment == EnvironmentType.C_BIGENVTYPE_HOTELCISALOCKER || currentEnvironment.TypeEnvironment == EnvironmentType.CISACategory)
                            {
                                needRewrite = currentEnvironment.HasCISAInformation();
                            }
                        }
                    }
                }
                else
                {
                    needRewrite = CurrentCard.HasCISAEnvironamentsAccesses();
                }
                // With ShowMessage false the flag is neither persisted nor shown, but duplicates
                // are still reloaded below.
                if (needRewrite && ShowMessage)
                {
                    CurrentCard.NeedToRewrite = true;
                    CurrentCard.SaveChanges(Globals.CurrentUserLogged.Username);
                    ShowCISARewriteCardMessage(CurrentCard, true);
                }
                // Copies the flag onto the form's loaded card when it is a different object with
                // the same ID, so the form reflects the saved value.
                if (CardLoaded != null && CardLoaded.ID == CurrentCard.ID)
                {
                    CardLoaded.NeedToRewrite = CurrentCard.NeedToRewrite;
                }
                // Duplicates are refreshed whenever the card has CISA accesses, even when no
                // rewrite was detected.
                if (needRewrite || CurrentCard.HasCISAEnvironamentsAccesses())
                    ReloadDuplicatedCISAData(CurrentCard);
            }
            catch (Exception exception)
            {
                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(exception);
                }
            }
            return needRewrite;
        }

        /// <summary>
        /// Finds every card whose ORIGINAL_CARD equals this card's ID. Each one gets the customer
        /// from CustomerLoaded (not from the card), plus the card's reservation, validity dates and
        /// CISA options, and is flagged for rewrite and saved. Its accesses are then cloned from
        /// the source card. A null card or a card with no copies changes nothing.
        /// </summary>
        private void ReloadDuplicatedCISAData(BIGCardDB CurrentCard)
        {
            List<string> listCommand;
            List<BIGCardDB> CardArray = null;
            try
            {
                if (CurrentCard != null)
                {
                    // One list is shared by every copy and filled by reference through
                    // CloneAccessBetweenCard; it is not sent anywhere in this method.
                    listCommand = new List<string>();
                    if (Globals.BigQuery.GetCardsByWhereClause("ORIGINAL_CARD = " + CurrentCard.ID, out CardArray))
                    {
                        for (int i = 0; i < CardArray.Count(); i++)
                        {
                            // CustomerLoaded must be set; otherwise the exception is logged and
                            // the remaining copies are left unchanged.
                            CardArray[i].IDCustomer = CustomerLoaded.ID;
                            CardArray[i].IDReservation = CurrentCard.IDReservation;
                            CardArray[i].ExpirationDate = CurrentCard.ExpirationDate;
                            CardArray[i].ValidFromDate = CurrentCard.ValidFromDate;
                            CardArray[i].CISAOptions = CurrentCard.CISAOptions;
                            CardArray[i].NeedToRewrite = true;
                            CardArray[i].SaveChanges(Globals.CurrentUserLogged.Username);
                            // SaveCustomerStaffDetails runs once per copy, before that copy's
                            // accesses are cloned.
                            SaveCustomerStaffDetails();
                            Globals.BigQuery.CloneAccessBetweenCard(CurrentCard, CardArray[i], Globals.CurrentUserLogged.Username, Globals.InvisibleIdEnvs, ref Globals.BIGSrv3, ref listCommand, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(ex);
                }
            }
        }
        #endregion

        #region "Activation"

        /// <summary>
        /// Mouse handler for the common-accesses grid. It does nothing while CardLoaded is in
        /// either read-blacklist state. A click on the room or description cell toggles the access;
        /// a click on any other cell only moves focus and recolors the row.
        /// </summary>
        private void CommonAccess_Click(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            GridHitInfo CurrentHitInfo;
            int RowActiveState;
            BIGEnvironmentDB BIGEnvironment;
            List<BIGEnvironmentDB> CurrentRelatedEnvs = null;
            BIGCardEnvironmentDB BIGCardEnvironment = null;

            try
            {
                if (CardLoaded.State != CardState.C_READ_BLACKLIST_REALEASED && CardLoaded.State != CardState.C_READ_BLACKLIST_NOT_RELEASED)
                {
                    // The hit test turns the mouse point into a row and column; negative row
                    // handles (no data row) are ignored.
                    CurrentHitInfo = grdCommonAccessesView.CalcHitInfo(new Point(e.X, e.Y));
                    if (CurrentHitInfo.RowHandle >= 0)
                    {
                        if (CurrentHitInfo.Column == grdCommonAccesses_Col_Room || CurrentHitInfo.Column == grdCommonAccesses_Col_Description)
                        {
                            RowActiveState = 0;
                            RowActiveState = Convert.ToInt32(grdCommonAccessesView.GetRowCellValue(CurrentHitInfo.RowHandle, grdCommonAccesses_Col_Active));

                            BIGEnvironment = null;
                            if (Globals.BigQuery.GetCardEnvironmentByID(Convert.ToInt32(grdCommonAccessesView.GetRowCellValue(CurrentHitInfo.RowHandle, grdCommonAccesses_Col_Guid)), out BIGCardEnvironment))
                            {
                                // The rewrite need is computed before the toggle, from the card's
                                // existing flag or the check for this environment. That check,
                                // with ShowMessage defaulting to true, may already persist the
                                // flag and show the label.
                                bool needRewrite = CardLoaded.NeedToRewrite || this.NeedToRewriteCISA(CardLoaded, BIGCardEnvironment.IDEnvironment);
                                if (RowActiveState == 1)
                                {
                                    grdCommonAccessesView.Appearance.FocusedRow.BackColor = System.Drawing.Color.White;
                                    grdCommonAccessesView.Appearance.FocusedCell.BackColor = System.Drawing.Color.White;

                                    // Deactivation: a slot of 0 is replaced with 1 so the saved
                                    // record always holds a slot. A failed save is reported as a
                                    // concurrent change (string 798) and the card's accesses are
                                    // reloaded.
                                    BIGCardEnvironment.IsValid = false;
                                    if (BIGCardEnvironment.IDTimeSlot == 0)
                                    {
                                        BIGCardEnvironment.IDTimeSlot = 1;
                                    }
                                    if (BIGCardEnvironment.SaveChanges(Globals.CurrentUserLogged.Username))
                                    {
                                        grdCommonAccessesView.SetRowCellValue(CurrentHitInfo.RowHandle, grdCommonAccesses_Col_Active, 0);
                                        grdCommonAccessesView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
                                        // Relies on the numeric order of CardState: only states at
                                        // or below C_NOT_READ_BLACKLIST on a bus-written card get
                                        // the transponder removal.
                                        if (CardLoaded.State <= CardState.C_NOT_READ_BLACKLIST && CardLoaded.BusWritten)
                                        {
                                            this.RemoveAccessFromTransponder(BIGCardEnvironment, CardLoaded, false, true);
                                        }
                                    }
                                    else
                                    {

                                        MessageBox.Show(MultiLang.ml.ml_string(798, "Un altro utente ha modificato questo accesso...verrà eseguito un aggiornamento"));
                                        this.LoadAccessesForCard(CardLoaded.CardIdentification);
                                    }
                                    // The record is saved again after either outcome of the first
                                    // save.
                                    BIGCardEnvironment.SaveChanges(Globals.CurrentUserLogged.Username);
                                }
                                else
                                {
                                    // Because && binds tighter than ||, the test is (environment
                                    // found and it is a CISA category) or (other environments
                                    // relate to this one). When it holds, the access is allowed
                                    // only if the card has fewer than 1 CISA category. Example: a
                                    // card that already has one category gives 1 < 1, which is
                                    // false, so it is refused.
                                    bool canAddAccess = true;
                                    if (Globals.BigQuery.GetEnvironmentByID(BIGCardEnvironment.IDEnvironment, out BIGEnvironment) && BIGEnvironment.TypeEnvironment == EnvironmentType.CISACategory || Globals.BigQuery.GetEnvironmentsByWhereClause($"ID_RELATED_ENVIRONMENT = {BIGEnvironment.ID}", out CurrentRelatedEnvs))
                                    {
                                        canAddAccess = Globals.BigQuery.GetCISACategoryOnCardID(BIGCardEnvironment.IDCard) < 1;
                                    }

                                    if (canAddAccess)
                                    {
                                        // The card ID is set to the loaded card before saving, so
                                        // the activated record belongs to it.
                                        BIGCardEnvironment.IsValid = true;
                                        BIGCardEnvironment.IDCard = CardLoaded.ID;
                                        if (BIGCardEnvironment.IDTimeSlot == 0)
                                        {
                                            BIGCardEnvironment.IDTimeSlot = 1;
                                        }

                                        if (BIGCardEnvironment.SaveChanges(Globals.CurrentUserLogged.Username))
                                        {
                                            // On a successful save the focused row turns green
                                            // (RGB 111, 223, 114), Active becomes 1 and the access
                                            // is written under the same state and bus-written rule
                                            // as removal.
                                            grdCommonAccessesView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(111, 223, 114);
                                            grdCommonAccessesView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(111, 223, 114);
                                            grdCommonAccessesView.SetRowCellValue(CurrentHitInfo.RowHandle, grdCommonAccesses_Col_Active, 1);
                                            if (CardLoaded.State <= CardState.C_NOT_READ_BLACKLIST && CardLoaded.BusWritten)
                                            {
                                                WriteAccessOnTransponder(BIGCardEnvironment, CardLoaded, false, true);
                                            }
                                        }
                                        else
                                        {
                                            MessageBox.Show(MultiLang.ml.ml_string(798, "Un altro utente ha modificato questo accesso...verrà eseguito un aggiornamento"));
                                            LoadAccessesForCard(CardLoaded.CardIdentification);
                                        }
                                        BIGCardEnvironment.SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                    else
                                    {
                                        // A refused activation leaves the record unchanged, resets
                                        // the row color to white and shows the category-limit
                                        // message (string 10333).
                                        grdCommonAccessesView.Appearance.FocusedRow.BackColor = System.Drawing.Color.White;
                                        grdCommonAccessesView.Appearance.FocusedCell.BackColor = System.Drawing.Color.White;
                                        MessageBox.Show(MultiLang.ml.ml_string(10333, "È stato raggiunto il numero massimo di categorie che è possibile associare alla card CISA!"));
                                    }
                                }
                                // The label is updated from the flag computed before the toggle;
                                // when it is true, it is also saved on the card, and then the CISA
                                // options are refreshed.
                                this.ShowCISARewriteCardMessage(CardLoaded, needRewrite);
                                if (needRewrite)
                                {
                                    CardLoaded.NeedToRewrite = true;
                                    CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                                }
                                ShowHideCISAOptions(CardLoaded);
                            }
                        }
                        else
                        {
                            // A click outside the toggle columns only makes the focus color match
                            // the row's Active state (green for 1, white otherwise) and focuses
                            // the clicked row.
                            if (Convert.ToInt32(grdCommonAccessesView.GetRowCellValue(CurrentHitInfo.RowHandle, grdCommonAccesses_Col_Active)) == 1)
                            {
                                grdCommonAccessesView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(111, 223, 114);
                                grdCommonAccessesView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(111, 223, 114);
                            }
                            else
                            {
                                grdCommonAccessesView.Appearance.FocusedRow.BackColor = System.Drawing.Color.White;
                                grdCommonAccessesView.Appearance.FocusedCell.BackColor = System.Drawing.Color.White;
                            }
                            grdCommonAccessesView.FocusedRowHandle = CurrentHitInfo.RowHandle;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }


        }
        /// <summary>
        /// Room-grid click handler, following the same pattern as the common grid. Deactivation
        /// also handles guest cards in rooms with a CISA lock. Activation always sets slot 1,
        /// checks the reservation and the CISA zone limit for customers, and the rewrite check runs
        /// after the toggle instead of before it.
        /// </summary>
        private void Room_Click(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            GridHitInfo CurrentHitInfo;
            BIGCardEnvironmentDB BIGCardEnvironment = null;
            List<BIGDeviceDB> roomDevices = null;

            try
            {
                if (CardLoaded.State != CardState.C_READ_BLACKLIST_REALEASED && CardLoaded.State != CardState.C_READ_BLACKLIST_NOT_RELEASED)
                {
                    CurrentHitInfo = grdRoomCardView.CalcHitInfo(new Point(e.X, e.Y));
                    if (CurrentHitInfo.RowHandle >= 0)
                    {
                        if (CurrentHitInfo.Column == grdRoomCard_Col_Room || CurrentHitInfo.Column == grdRoomCard_Col_Description)
                        {
                            int RowActiveState = Convert.ToInt32(grdRoomCardView.GetRowCellValue(CurrentHitInfo.RowHandle, grdRoomCard_Col_Active));
                            Globals.BigQuery.GetCardEnvironmentByID(Convert.ToInt32(grdRoomCardView.GetRowCellValue(CurrentHitInfo.RowHandle, grdRoomCard_Col_Guid)), out BIGCardEnvironment);

                            if (RowActiveState == 1)
                            {
                                grdRoomCardView.Appearance.FocusedRow.BackColor = Color.White;
                                grdRoomCardView.Appearance.FocusedCell.BackColor = Color.White;

                                BIGCardEnvironment.IsValid = false;
                                if (BIGCardEnvironment.SaveChanges(Globals.CurrentUserLogged.Username))
                                {
                                    // Counts the environment's devices whose DEVICES row has
                                    // ID_MELVETO_DEVICE equal to Globals.IDCISALock; any count
                                    // above 0 means the room has a CISA lock. It is evaluated only
                                    // after the save succeeds.
                                    bool HasCISALock = Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue($"SELECT COUNT(ENVIRONMENT_DEVICES.ID) FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT={BIGCardEnvironment.IDEnvironment} AND ID_DEVICE IN (SELECT ID FROM DEVICES WHERE ID_MELVETO_DEVICE={Globals.IDCISALock})")) > 0;
                                    grdRoomCardView.SetRowCellValue(CurrentHitInfo.RowHandle, grdRoomCard_Col_Active, 0);
                                    grdRoomCardView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
                                    // For a guest card with the CISA interface active in a
                                    // CISA-lock room, the original card ID is kept in pl. The CISA
                                    // category is removed when categories are configured and the
                                    // card has no CISA room access left. The card then becomes a
                                    // standalone copy count of 1, detached with -1.
                                    if (Globals.CISA_AccessControlInterfaceActive && (int)CardLoaded.CardType == (int)CardType.Guest && HasCISALock)
                                    {
                                        var pl = CardLoaded.OriginalCardID;
                                        if (Globals.CISA_Categories != null && Globals.CISA_Categories.Count > 0 && !CardLoaded.HasCISARoomsAccesses(Globals.IDCISALock))
                                        {
                                            CardLoaded.RemoveAccessToCISACategory();
                                        }
                                        CardLoaded.CISANCopy = 1;
                                        CardLoaded.OriginalCardID = -1;
                                        CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                                        // Other copies of the same original, with a count above 1,
                                        // are decremented. Example: pl 42 with copies at 3 and 1
                                        // leaves them at 2 and 1.
                                        if (pl > 0)
                                        {
                                            Globals.BigQuery.ExecuteNonQueryRequest($"UPDATE CARDS SET [CISA_NCOPY]=[CISA_NCOPY]-1 WHERE [ORIGINAL_CARD]={pl} AND [CISA_NCOPY]>1", 30);
                                        }
                                        pnCISAChildTop.Enabled = true;
                                    }
                                    if (CardLoaded.State <= CardState.C_NOT_READ_BLACKLIST && CardLoaded.BusWritten)
                                    {
                                        this.RemoveAccessFromTransponder(BIGCardEnvironment, CardLoaded, false, true);
                                    }
                                }
                                else
                                {

                                    MessageBox.Show(MultiLang.ml.ml_string(798, "Un altro utente ha modificato questo accesso...verrà eseguito un aggiornamento"));
                                    this.LoadAccessesForCard(CardLoaded.CardIdentification);
                                }
                            }
                            else
                            {
                                // Activation always sets slot 1, overwriting any earlier slot,
                                // while the common grid only replaces 0.
                                BIGCardEnvironment.IDTimeSlot = 1;
                                bool canAddAccess = true;
                                // Only customer-type owners are checked against their reservation
                                // (string 799 on failure); staff skip this and the zone limit.
                                if (CustomerLoaded.IDType == (int)CustomerStaffTypeID.Customer)
                                {
                                    canAddAccess = CanActiveRoomAccess(BIGCardEnvironment.IDEnvironment);
                                }
                                if (canAddAccess)
                                {
                                    if (CustomerLoaded.IDType == (int)CustomerStaffTypeID.Customer)
                                    {
                                        // If any device in the room is CISA, the card must hold
                                        // fewer than 4 CISA zone environments. Example: 3 existing
                                        // allows the access, 4 refuses it with string 10332.
                                        if (Globals.BigQuery.GetDevicesByIDEnvironment(BIGCardEnvironment.IDEnvironment, out roomDevices) && roomDevices.FindIndex(d => d.ManufacturerSystem == ManufacturerSystem.CISA) >= 0)
                                        {
                                            canAddAccess = Globals.BigQuery.GetCISACardEnvironmentOnCardID(CardLoaded.ID, EnvironmentType.CISAZone) < 4;
                                        }
                                    }
                                    if (canAddAccess)
                                    {
                                        grdRoomCardView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(111, 223, 114);
                                        grdRoomCardView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(111, 223, 114);
                                        // Validity is set only after every check passes. A failed
                                        // save shows the concurrent-change message and reloads the
                                        // accesses.
                                        BIGCardEnvironment.IsValid = true;
                                        if (BIGCardEnvironment.SaveChanges(Globals.CurrentUserLogged.Username))
                                        {
                                            grdRoomCardView.SetRowCellValue(CurrentHitInfo.RowHandle, grdRoomCard_Col_Active, 1);
                                            if (CardLoaded.State <= CardState.C_NOT_READ_BLACKLIST && CardLoaded.BusWritten)
                                            {
                                                WriteAccessOnTransponder(BIGCardEnvironment, CardLoaded, false, true);

                                            }
                                        }
                                        else
                                        {
                                            MessageBox.Show(MultiLang.ml.ml_string(798, "Un altro utente ha modificato questo accesso...verrà eseguito un aggiornamento"));
                                            this.LoadAccessesForCard(CardLoaded.CardIdentification);
                                        }
                                    }
                                    else
                                    {
                                        grdRoomCardView.Appearance.FocusedRow.BackColor = System.Drawing.Color.White;
                                        grdRoomCardView.Appearance.FocusedCell.BackColor = System.Drawing.Color.White;
                                        MessageBox.Show(MultiLang.ml.ml_string(10332, "È stato raggiunto il numero massimo di camere/zone che è possibile associare alla card CISA!"));
                                    }
                                }
                                else
                                {
                                    grdRoomCardView.Appearance.FocusedRow.BackColor = System.Drawing.Color.White;
                                    grdRoomCardView.Appearance.FocusedCell.BackColor = System.Drawing.Color.White;
                                    MessageBox.Show(MultiLang.ml.ml_string(799, "Impossibile attivare questo accesso poichè la prenotazione a questa stanza non è in check-in o è inesistente!!!"));
                                }
                            }
                            // Runs after every toggle attempt, refused ones included. It uses this
                            // environment's ID with ShowMessage true, so it can persist the flag,
                            // show the label and reload duplicate cards.
                            NeedToRewriteCISA(CardLoaded, BIGCardEnvironment.IDEnvironment);
                            ShowHideCISAOptions(CardLoaded);
                        }
                        else
                        {
                            // A click outside the toggle columns only syncs the focus color with
                            // the row's Active value and focuses the clicked row.
                            if (Convert.ToInt32(grdRoomCardView.GetRowCellValue(CurrentHitInfo.RowHandle, grdRoomCard_Col_Active)) == 1)
                            {
                                grdRoomCardView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(111, 223, 114);
                                grdRoomCardView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(111, 223, 114);
                            }
                            else
                            {
                                grdRoomCardView.Appearance.FocusedRow.BackColor = System.Drawing.Color.White;
                                grdRoomCardView.Appearance.FocusedCell.BackColor = System.Drawing.Color.White;
                            }
                            grdRoomCardView.FocusedRowHandle = CurrentHitInfo.RowHandle;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors, including a card-environment lookup that left the record null, end up
                // here and are only logged.
                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(ex);
                }
            }


        }
        #endregion
        #endregion
    }
}
