// Members of MainForm that its pieces call and no piece holds, written from those callers and in
// the pattern of their neighbours (named below at each member).
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraScheduler;

namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        /// <summary>The reservations shown in the planner (filled by LoadBookingPlanner).</summary>
        private List<SelraLio> ObjTempAptPlanner = new List<SelraLio>();

        #region Card writing (as RemoveCardOnTransponder / Globals.RemoveCardDataFromTransponder)

        /// <summary>Writes a card on the transponders of every environment it is validly assigned to,
        /// then sends one refresh.</summary>
        private bool WriteCardOnTransponder(BIGCardDB CardToWrite, bool SendRefresh = true)
        {
            bool retVal = false;
            try
            {
                List<BIGCardEnvironmentDB> ListCardEnvironment = null;
                if (Globals.BigQuery.GetCardEnvironmentByWhereClause("VALID=1 AND ID_CARD=" + CardToWrite.ID.ToString(), out ListCardEnvironment))
                {
                    retVal = true;
                    for (int i = 0; i < ListCardEnvironment.Count; i++)
                    {
                        retVal &= WriteAccessOnTransponder(ListCardEnvironment[i], CardToWrite, false, false);
                        Application.DoEvents();
                    }
                    if (SendRefresh)
                    {
                        long lErrc;
                        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out lErrc, BIGServer3.Priority.prLow, "srvWCSService");
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>Queues the add-tag record of a card, valid until ExpireDate, on the transponders of the
        /// reservation's environment.</summary>
        private bool WriteCardDataToTransponder(ulong CardNumber, DateTime ExpireDate, ref BIGCardEnvironmentDB Reservation, FailedBusOperation_Priority Priority, bool SendRefresh = true)
        {
            return Globals.WriteCardDataToTransponder(Reservation.IDEnvironment, CardNumber, ExpireDate, Priority, SendRefresh);
        }

        private void btnWriteCard_Click(object sender, EventArgs e)
        {
            try
            {
                if (CardLoaded != null && CustomerLoaded != null)
                    WriteCard(ref CardLoaded, CustomerLoaded, CardWriteFrom.btnWriteCard);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion

        #region Customer / staff lists (as btnCustomerNotActiveList_Click and btnStaffList_Click)

        private void btnActiveStaff_Click(object sender, EventArgs e)
        {
            try
            {
                AutoSearch = false;
                ShowSurnameButtons(AutoSearch);
                pnCustomerStaffDetails.Visible = false;
                grpGrid.Visible = true;
                btnStaffList.Checked = true;
                btnActiveStaff.Checked = true;
                LoadSettingsStaffActiveList();
                LoadStaffActiveList("");
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void btnNotActiveStaff_Click(object sender, EventArgs e)
        {
            try
            {
                AutoSearch = false;
                ShowSurnameButtons(AutoSearch);
                pnCustomerStaffDetails.Visible = false;
                grpGrid.Visible = true;
                btnStaffList.Checked = true;
                btnNotActiveStaff.Checked = true;
                LoadSettingsStaffNotActiveList();
                LoadStaffNotActiveList("");
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void btnSearchStaff_Click(object sender, EventArgs e)
        {
            try
            {
                AutoSearch = true;
                ShowSurnameButtons(AutoSearch);
                btnSearchStaff.Checked = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void btnSearchCustomer_Click(object sender, EventArgs e)
        {
            try
            {
                AutoSearch = true;
                ShowSurnameButtons(AutoSearch);
                btnSearchCustomer.Checked = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void btnPrenotazioni_Click(object sender, EventArgs e)
        {
            btnPrenotazioni.Checked = true;
        }

        private void btnBacktoStaffDetail_Click(object sender, EventArgs e)
        {
            try
            {
                grpGrid.Visible = false;
                pnCustomerStaffDetails.Visible = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>Exports the rows of the grid shown to a CSV file chosen by the operator.</summary>
        private void btnPrintList_Click(object sender, EventArgs e)
        {
            try
            {
                DevExpress.XtraGrid.Views.Grid.GridView view = grdGeneralGridControl.MainView as DevExpress.XtraGrid.Views.Grid.GridView;
                if (view == null)
                    return;
                using (SaveFileDialog dialog = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv" })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                        return;
                    List<DevExpress.XtraGrid.Columns.GridColumn> columns = new List<DevExpress.XtraGrid.Columns.GridColumn>();
                    foreach (DevExpress.XtraGrid.Columns.GridColumn column in view.Columns)
                        if (column.Visible)
                            columns.Add(column);
                    using (StreamWriter writer = new StreamWriter(dialog.FileName))
                    {
                        writer.WriteLine(string.Join(";", columns.Select(c => c.Caption)));
                        for (int row = 0; row < view.RowCount; row++)
                            writer.WriteLine(string.Join(";", columns.Select(c => Convert.ToString(view.GetRowCellValue(row, c)))));
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>The staff member's presences (the staff work list).</summary>
        private void LoadSettingsStaffWorkList()
        {
            grdGeneralGridControl.MainView = grdStaffWorkGridView;
        }

        private void LoadStaffWorkList()
        {
            try
            {
                List<HistoryPresence> presences = null;
                if (CustomerLoaded != null)
                    Globals.BigQuery.GetPresencesHistoryByWhereClause("StartTable.ID_CUSTOMER=" + CustomerLoaded.ID.ToString(), DateTime.Now, out presences);
                grdGeneralGridControl.DataSource = presences ?? new List<HistoryPresence>();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>Draws the select-all check box of a list's check column header.</summary>
        private void DrawCheckBox(DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit Edit, Graphics Graphics, Rectangle Bounds, bool Checked)
        {
            Rectangle box = new Rectangle(Bounds.X + (Bounds.Width - 13) / 2, Bounds.Y + (Bounds.Height - 13) / 2, 13, 13);
            ControlPaint.DrawCheckBox(Graphics, box, Checked ? ButtonState.Checked : ButtonState.Normal);
        }

        private void grdCustomerCheckInView_DoubleClick(object sender, EventArgs e)
        {
            btnNewCustomerWriteCard.PerformClick();
        }

        /// <summary>Whether the customer has a valid reservation of the environment that is not archived.</summary>
        private bool CustomerHaveActiveBookingForThisEnvironment(int IDCustomer, int IDEnvironment)
        {
            List<SelraLio> reservations;
            return Globals.BigQuery.GetReservationByWhereClause("ID_CUSTOMER=" + IDCustomer.ToString() + " AND ID_ENVIRONMENT=" + IDEnvironment.ToString() +
                " AND STATE!='" + EnumToString.ReservationStateAsString(ReservationState.Archived) + "'", out reservations) && reservations.Count > 0;
        }

        #endregion

        #region Event lists (as LoadEventsListPresence)

        private void LoadEventsListOpenDoor(string SQLWhere, string CustomerName)
        {
            List<HistoryAccess> accesses = null;
            Globals.BigQuery.GetAccessesHistoryByWhereClauseTop400(SQLWhere, out accesses);
            if (accesses == null)
                accesses = new List<HistoryAccess>();
            if (!string.IsNullOrEmpty(CustomerName))
                accesses = accesses.Where(access => (access.CardOwnerName ?? "").ToUpper().Contains(CustomerName.ToUpper())).ToList();
            try
            {
                grdGeneralGridControl.MainView = grdEventsListOpenDoorGridView;
                grdGeneralGridControl.DataSource = null;
                grdGeneralGridControl.DataSource = accesses;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void LoadEventsListLogin(string SQLWhere)
        {
            List<HistoryLogin> logins = null;
            Globals.BigQuery.GetLoginsHistoryByWhereClause(Globals.CurrentUserLogged.DefaultLanguage, SQLWhere, out logins);
            if (logins == null)
                logins = new List<HistoryLogin>();
            LoadSettingsEventsListLogin(ref logins);
        }

        private void LoadEventsListCommands(string SQLWhere)
        {
            List<HistoryCommand> commands = null;
            Globals.BigQuery.GetCommandsHistoryByWhereClause(SQLWhere, out commands);
            if (commands == null)
                commands = new List<HistoryCommand>();
            LoadSettingsEventsListCommands(ref commands);
        }

        #endregion

        #region Planner

        /// <summary>Index of the first planner appointment of a suite reservation (its Description holds the
        /// reservation XML written by LoadBookingPlanner); ReservationID is that appointment's reservation.
        /// -1 when there is none.</summary>
        private int GetApointmentIndexBySuiteReservation(int IDSuiteReservation, out int ReservationID)
        {
            ReservationID = -1;
            for (int i = 0; i < PlannerStorage.Appointments.Count; i++)
            {
                string description = PlannerStorage.Appointments[i].Description;
                if (string.IsNullOrEmpty(description))
                    continue;
                XmlDocument doc = new XmlDocument();
                doc.Load(new StringReader(description));
                XmlNodeList suite = doc.GetElementsByTagName("ID_SUITE_RESERVATION");
                if (suite.Count > 0 && Convert.ToInt32(suite[0].InnerText) == IDSuiteReservation)
                {
                    ReservationID = Convert.ToInt32(doc.DocumentElement.Attributes[0].Value);
                    return i;
                }
            }
            return -1;
        }

        /// <summary>Fills the room list of the planner (tabPlanner) and the planner's resources with the
        /// rooms and suites, filtered by the given WHERE condition on ENVIRONMENT (empty: all).</summary>
        private void LoadRoomPlannerAndPlannerResources(string SQLFilter)
        {
            try
            {
                string where = "(TYPE_ENVIRONMENT=" + ((int)EnvironmentType.Room).ToString() + " OR TYPE_ENVIRONMENT=" + ((int)EnvironmentType.Suite).ToString() + ")";
                if (Globals.InvisibleIdEnvs.Length > 0)
                    where += " AND ID NOT IN (" + Globals.InvisibleIdEnvs + ")";
                if (!string.IsNullOrEmpty(SQLFilter))
                    where += " AND (" + SQLFilter + ")";
                List<BIGEnvironmentDB> environments;
                if (!Globals.BigQuery.GetEnvironmentsByWhereClause(where + " ORDER BY N_ROOM", out environments))
                    environments = new List<BIGEnvironmentDB>();

                System.Data.DataTable table = _mDataSet.Tables[Globals.NameDataSetPlanner];
                PlannerStorage.BeginUpdate();
                table.Rows.Clear();
                PlannerStorage.Resources.Clear();
                foreach (BIGEnvironmentDB environment in environments)
                {
                    System.Data.DataRow row = table.NewRow();
                    if (table.Columns.Contains("Guid"))
                        row["Guid"] = environment.ID;
                    if (table.Columns.Contains("ImgState"))
                        row["ImgState"] = 1;
                    if (table.Columns.Contains("C1"))
                        row["C1"] = environment.NRoom;
                    table.Rows.Add(row);
                    PlannerStorage.Resources.Add(new Resource(environment.ID, environment.NRoom));
                    AggiornaStatoPlannerStanza(environment.ID);
                }
                PlannerStorage.EndUpdate();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>Empties the planner's rooms and appointments.</summary>
        private void ClearPlannerDataSetAndAppointment()
        {
            try
            {
                if (_mDataSet.Tables.Contains(Globals.NameDataSetPlanner))
                    _mDataSet.Tables[Globals.NameDataSetPlanner].Rows.Clear();
                PlannerStorage.BeginUpdate();
                PlannerStorage.Appointments.Clear();
                PlannerStorage.EndUpdate();
                ObjTempAptPlanner.Clear();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>Reloads the rooms and reservations of the planner in the chosen view.</summary>
        private void ReloadPlannerView()
        {
            bool showOvertimeMessage;
            LoadRoomPlannerAndPlannerResources("");
            LoadBookingPlanner(-1, out showOvertimeMessage);
        }

        /// <summary>Cancels the planner operation in progress (as the cancel branch of the planner click).</summary>
        private void btnDeleteBookingOperations_Click(object sender, EventArgs e)
        {
            if (CurrentSelectedApt != null)
            {
                CurrentSelectedApt.LabelKey = CurrentSelectedAptLabelID;
                CurrentSelectedApt = null;
                CurrentAptBeginOfOperation = null;
            }
            grpButtonPlanner.Enabled = false;
            btnMoveBooking.Checked = false;
        }

        /// <summary>Deletes the reservation of the appointment selected in the planner.</summary>
        private void btnDeleteBook_Click(object sender, EventArgs e)
        {
            try
            {
                if (CurrentSelectedApt == null || string.IsNullOrEmpty(CurrentSelectedApt.Description))
                    return;
                XmlDocument doc = new XmlDocument();
                doc.Load(new StringReader(CurrentSelectedApt.Description));
                int reservationID = Convert.ToInt32(doc.DocumentElement.Attributes[0].Value);
                SelraLio reservation;
                if (Globals.BigQuery.GetReservationByID(reservationID, out reservation) && reservation.Delete(Globals.CurrentUserLogged.Username))
                {
                    PlannerStorage.Appointments.Remove(CurrentSelectedApt);
                    CurrentSelectedApt = null;
                    AggiornaStatoPlannerStanza(reservation.IDEnvironment);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion

        #region Environment state

        /// <summary>The state of the environment now: Maintenance while a maintenance period covers the
        /// present moment, Dirty when it is not clean, otherwise Ok.</summary>
        private EnvironmentState NowState(int IDEnvironment)
        {
            List<SelraLio> periods;
            DateTime now = DateTime.Now;
            if (Globals.BigQuery.GetReservationByIDEnvironmentAndState(IDEnvironment, ReservationState.Maintenance, out periods) &&
                periods.Exists(period => period.ArrivalDate <= now && period.DepartureDate >= now))
                return EnvironmentState.Maintenance;
            BIGEnvironmentDB environment;
            if (Globals.BigQuery.GetEnvironmentByID(IDEnvironment, out environment) && environment != null && !environment.IsClean)
                return EnvironmentState.Dirty;
            return EnvironmentState.Ok;
        }

        /// <summary>Whether some reservation of the environment is checked in.</summary>
        private bool SomeCheckInOfEnvironment(int IDEnvironment)
        {
            List<SelraLio> reservations;
            return Globals.BigQuery.GetReservationByIDEnvironmentAndState(IDEnvironment, ReservationState.CheckIn, out reservations) && reservations.Count > 0;
        }

        #endregion

        #region Lock button (other call forms of BtnLockSetValue)

        /// <summary>BtnLockSetValue with the lock/unlock choice taken from the loaded holder: the
        /// unlock form is shown when the holder is blocked.</summary>
        private void BtnLockSetValue(bool Visible)
        {
            BtnLockSetValue(Visible, CustomerLoaded == null || CustomerLoaded.State != CustomerStaffState.Blocked);
        }

        private void BtnLockSetValue()
        {
            BtnLockSetValue(true);
        }

        #endregion

        #region Closing

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                Globals.frmMessageWaiting?.Hide();
                if (_frmTelegramsHistory != null && !_frmTelegramsHistory.IsDisposed)
                    _frmTelegramsHistory.Dispose();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>Logs the user out of the server and closes the console.</summary>
        private void DetachBIGServer3ThenClose()
        {
            try
            {
                Globals.BIGSrv3.Logout();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            Close();
        }

        /// <summary>The second status item shows the last message; clicking it opens the bus monitor.</summary>
        private void txtStatus2_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (_frmTelegramsHistory != null && !_frmTelegramsHistory.IsDisposed)
                _frmTelegramsHistory.Show();
        }

        #endregion

        #region Room accesses: all on / all off

        /// <summary>
        /// The "all on" / "all off" buttons of the room-access list of the card (the parking-lot
        /// accesses, MainForm.CardDetails), written as btnAllPlus_Click / btnAllMinus_Click do it for the
        /// common-access list: each access of the list is made valid (skipping service and
        /// out-of-service areas and areas with child areas) or not valid, saved, written to or
        /// removed from the transponder of a card already on the bus, and the grid row updated; then
        /// one CISA rewrite message and one refresh of the failed access operations.
        /// </summary>
        private void btnAllPlusRoom_Click(object sender, EventArgs e)
        {
            SetAllRoomAccesses(true);
        }

        private void btnAllMinusRoom_Click(object sender, EventArgs e)
        {
            SetAllRoomAccesses(false);
        }

        private void SetAllRoomAccesses(bool Enable)
        {
            try
            {
                bool CISARewriteNeeded = false;
                if ((CardLoaded.State != CardState.Lost) && (CardLoaded.State != CardState.Damaged))
                {
                    for (int indexi = 0; indexi < _mDataSet.Tables[Globals.NameDataSetRoomAccessesCardList].Rows.Count; indexi++)
                    {
                        BIGCardEnvironmentDB cardEnv = null;
                        if (!Globals.BigQuery.GetCardEnvironmentByID(Convert.ToInt32(grdRoomCardView.GetRowCellValue(indexi, grdRoomCard_Col_Guid)), out cardEnv))
                            continue;

                        bool toBeSaved = true;
                        if (Enable)
                        {
                            BIGEnvironmentDB environment = null;
                            List<BIGEnvironmentDB> childEnvironments = null;
                            if (Globals.BigQuery.GetEnvironmentByID(cardEnv.IDEnvironment, out environment))
                            {
                                toBeSaved = (environment.TypeEnvironment != EnvironmentType.SERVICE) && (environment.TypeEnvironment != EnvironmentType.OUTOFSERVICE);
                                if (toBeSaved)
                                    toBeSaved = !Globals.BigQuery.GetEnvironmentsByWhereClause("ISNULL(ID_RELATED_ENVIRONMENT, -1) = " + environment.ID.ToString(), out childEnvironments);
                            }
                        }

                        if (toBeSaved)
                        {
                            cardEnv.IsValid = Enable;
                            cardEnv.IDCard = CardLoaded.ID;
                            if (cardEnv.IDTimeSlot == 0)
                                cardEnv.IDTimeSlot = 1;
                            cardEnv.SaveChanges(Globals.CurrentUserLogged.Username);

                            if (CardLoaded.BusWritten)
                            {
                                if (Enable) WriteAccessOnTransponder(cardEnv, CardLoaded, false, false);
                                else RemoveAccessFromTransponder(cardEnv, CardLoaded, false, false);
                            }

                            Color rowColor = Enable ? Color.FromArgb(111, 223, 114) : Color.White;
                            grdRoomCardView.Appearance.FocusedRow.BackColor = rowColor;
                            grdRoomCardView.Appearance.FocusedCell.BackColor = rowColor;
                            grdRoomCardView.SetRowCellValue(indexi, grdRoomCard_Col_Active, Enable ? 1 : 0);
                        }

                        CISARewriteNeeded = CISARewriteNeeded || NeedToRewriteCISA(CardLoaded, cardEnv.IDEnvironment, false);
                    }

                    ShowCISARewriteCardMessage(CardLoaded, CISARewriteNeeded);
                    if (CISARewriteNeeded)
                    {
                        CardLoaded.NeedToRewrite = true;
                        CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                    }

                    long Result;
                    Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED",
                                         Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out Result, BIGServer3.Priority.prLow, "srvWCSService");
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion

        #region CISA rewrite alert

        /// <summary>
        /// Asked before the customer card is written again on the transponder (MainForm.NewCustomerButton): when the
        /// plant has CISA locks and the card was already written, the operator confirms the write with
        /// the RequestCISAWriteConfirmation dialog (the card must then be presented again to the CISA
        /// locks). Returns true to go on writing. IDType is the card holder's type as the caller passes it.
        /// </summary>
        private bool ShowCISAAlertOnRewriteCard(int IDType, BIGCardDB Card)
        {
            if (!Globals.ExistCISADevice || Card == null || Card.ID <= 0 || !Card.BusWritten)
                return true;
            CheckInOut confirmation = new CheckInOut(CheckInOutDefaultFormType.RequestCISAWriteConfirmation, "");
            confirmation.ShowDialog();
            bool result = confirmation.ConfirmationResult;
            confirmation.Close();
            confirmation.Dispose();
            return result;
        }

        #endregion
    }
}
