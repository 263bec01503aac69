/*
 * Handles three parts of the main form's customer detail view. When a date or time cell of the
 * booked-room grid is edited, it re-reads the focused row, rebuilds arrival and departure values
 * and asks the reservation logic to move the booking; on failure it puts the stored values back.
 * It sets up the customer card grid and binds it to a table that it adds to the shared form
 * DataSet. It opens the booking planner after a per-customer card limit check. The
 * `_anotherFunctionRun` flag is shared state: it must be set whenever the handler writes cells
 * itself, so that those writes are not re-validated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BIG.Static.Enum;

namespace Melveto.WCS.Package
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Event
        /// <summary>
        /// Runs after each cell edit in the booked-room grid. It reads all four date and time cells
        /// of the focused row, not just the edited one, so the whole new stay is checked again on
        /// every edit. Arrival and departure changes are checked separately, and a failed move puts
        /// every cell back from the stored reservation.
        /// </summary>
        private void grdRoomBookedView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            try
            {
                // Re-entrancy guard. The handler sets it to true while it writes cells back, so
                // that any CellValueChanged raised by those writes returns here without doing
                // anything.
                if (!_anotherFunctionRun)
                {
                    // Only customers in the CheckIn state get reservation checks. For any other
                    // state, an edit stays in the grid and is not checked against the stored
                    // reservation.
                    if ((CustomerLoaded.State == BIG.Static.Enum.CustomerStaffState.CheckIn) || (CustomerLoaded.State == BIG.Static.Enum.CustomerStaffState.CheckIn))
                    {
                        DateTime orDate = new DateTime();
                        DateTime orTime = new DateTime();

                        BIG.Database.Classes.SelraLio rsvData = null;

                        // The focused row's Guid column holds the reservation's integer ID. If the
                        // lookup fails, nothing else runs and the edited values stay in the grid
                        // as typed.
                        if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(grdRoomBookedView.GetFocusedRowCellValue(grdRoomBooked_Col_Guid)), out rsvData))
                        {
                            orDate = Convert.ToDateTime(grdRoomBookedView.GetFocusedRowCellValue(grdRoomBooked_Col_ArrivalDate), BIG.Static.BIG.ITCultureInfo());
                            orTime = Convert.ToDateTime(grdRoomBookedView.GetFocusedRowCellValue(grdRoomBooked_Col_ArrivalTime), BIG.Static.BIG.ITCultureInfo());

                            // The date comes from the date cell and the clock time from the time
                            // cell. For example, a date cell on day 10 and a time cell of 14:30
                            // give day 10 at 14:30:00. Any time part in the date cell and any date
                            // part in the time cell are dropped.
                            DateTime NewArrivalDate = new DateTime(orDate.Year, orDate.Month, orDate.Day, orTime.Hour, orTime.Minute, orTime.Second);

                            orDate = Convert.ToDateTime(grdRoomBookedView.GetFocusedRowCellValue(grdRoomBooked_Col_DepartureDate), BIG.Static.BIG.ITCultureInfo());
                            orTime = Convert.ToDateTime(grdRoomBookedView.GetFocusedRowCellValue(grdRoomBooked_Col_DepartureTime), BIG.Static.BIG.ITCultureInfo());

                            DateTime NewDepartureDate = new DateTime(orDate.Year, orDate.Month, orDate.Day, orTime.Hour, orTime.Minute, orTime.Second);

                            // A result less than or equal to zero lets an arrival equal to the
                            // departure through. Only an arrival strictly later than the departure
                            // goes to the else branch.
                            if (DateTime.Compare(NewArrivalDate, NewDepartureDate) <= 0)
                            {
                                // The environment record is passed to both move methods. If it
                                // cannot be loaded, neither move is tried and the grid keeps the
                                // user's values.
                                BIG.Database.Classes.BIGEnvironmentDB envDB = null;
                                // leggo l'ambiente
                                if (Globals.BigQuery.GetEnvironmentByID(rsvData.IDEnvironment, out envDB))
                                {
                                    // lo sposta in un altro periodo ???
                                    if (NewArrivalDate != rsvData.ArrivalDate)
                                    {
                                        // A false result means the move was refused, going by the
                                        // message shown (other bookings on the same room in that
                                        // period). The departure check below still runs
                                        // afterwards, using NewDepartureDate as read before this
                                        // revert.
                                        if (!Reservation_MoveArrivalDateTime(rsvData, envDB, NewArrivalDate))
                                        {
                                            // Set before the message box and the four writes, and
                                            // cleared only after them, so that any nested
                                            // CellValueChanged is ignored while the cells are
                                            // restored.
                                            _anotherFunctionRun = true;

                                            MessageBox.Show(MultiLang.ml.ml_string(757, "Non è possibile modificare la prenotazione a causa di altre prenotazioni presenti sulla stessa stanza nello stesso periodo"));
                                            // The date is rebuilt as a day/month/year string and
                                            // parsed with the Italian culture, so the day comes
                                            // first. For example, day 5 and month 3 give "05/03/"
                                            // followed by the year. The time of day is dropped,
                                            // because it lives in the separate time cell.
                                            grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_ArrivalDate, Convert.ToDateTime(rsvData.ArrivalDate.Date.Day.ToString("D2") + "/" + Convert.ToString(rsvData.ArrivalDate.Date.Month.ToString("D2") + "/" + Convert.ToString(rsvData.ArrivalDate.Date.Year.ToString("D2"))), BIG.Static.BIG.ITCultureInfo()));
                                            // Time cells get a "HH:mm" string, not a DateTime. For
                                            // example, 9 hours and 5 minutes give "09:05", so any
                                            // seconds in the stored value are lost in the grid.
                                            grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_ArrivalTime, Convert.ToString(rsvData.ArrivalDate.TimeOfDay.Hours.ToString("D2") + ":" + Convert.ToString(rsvData.ArrivalDate.TimeOfDay.Minutes.ToString("D2"))));
                                            
                                            grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_DepartureDate, Convert.ToDateTime(rsvData.DepartureDate.Date.Day.ToString("D2") + "/" + Convert.ToString(rsvData.DepartureDate.Date.Month.ToString("D2") + "/" + Convert.ToString(rsvData.DepartureDate.Date.Year.ToString("D2"))), BIG.Static.BIG.ITCultureInfo()));
                                            grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_DepartureTime, Convert.ToString(rsvData.DepartureDate.TimeOfDay.Hours.ToString("D2") + ":" + Convert.ToString(rsvData.DepartureDate.TimeOfDay.Minutes.ToString("D2"))));

                                            _anotherFunctionRun = false;
                                        }
                                    }
                                    // lo sposta in un altro periodo ???
                                    if (NewDepartureDate != rsvData.DepartureDate)
                                    {

                                        // Same flow as the arrival move. If only the departure
                                        // changed, the arrival branch above was skipped and this
                                        // is the only move tried.
                                        if (!Reservation_MoveDepartureDateTime(rsvData, envDB, NewDepartureDate))
                                        {
                                            _anotherFunctionRun = true;

                                            MessageBox.Show(MultiLang.ml.ml_string(757, "Non è possibile modificare la prenotazione a causa di altre prenotazioni presenti sulla stessa stanza nello stesso periodo"));
                                            grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_ArrivalDate, Convert.ToDateTime(rsvData.ArrivalDate.Date.Day.ToString("D2") + "/" + Convert.ToString(rsvData.ArrivalDate.Date.Month.ToString("D2") + "/" + Convert.ToString(rsvData.ArrivalDate.Date.Year.ToString("D2"))), BIG.Static.BIG.ITCultureInfo()));
                                            grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_ArrivalTime, Convert.ToString(rsvData.ArrivalDate.TimeOfDay.Hours.ToString("D2") + ":" + Convert.ToString(rsvData.ArrivalDate.TimeOfDay.Minutes.ToString("D2"))));

                                            grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_DepartureDate, Convert.ToDateTime(rsvData.DepartureDate.Date.Day.ToString("D2") + "/" + Convert.ToString(rsvData.DepartureDate.Date.Month.ToString("D2") + "/" + Convert.ToString(rsvData.DepartureDate.Date.Year.ToString("D2"))), BIG.Static.BIG.ITCultureInfo()));
                                            grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_DepartureTime, Convert.ToString(rsvData.DepartureDate.TimeOfDay.Hours.ToString("D2") + ":" + Convert.ToString(rsvData.DepartureDate.TimeOfDay.Minutes.ToString("D2"))));
                                            
                                            _anotherFunctionRun = false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The arrival is later than the departure. No move is tried, and
                                // all four cells are restored from the stored reservation under
                                // the guard flag.
                                _anotherFunctionRun = true;
                                MessageBox.Show(MultiLang.ml.ml_string(758, "Attenzione!!! Data di Arrivo maggiore della Data di Partenza!!!"));
                                grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_ArrivalDate, Convert.ToDateTime(rsvData.ArrivalDate.Date.Day.ToString("D2") + "/" + Convert.ToString(rsvData.ArrivalDate.Date.Month.ToString("D2") + "/" + Convert.ToString(rsvData.ArrivalDate.Date.Year.ToString("D2"))), BIG.Static.BIG.ITCultureInfo()));
                                grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_ArrivalTime, Convert.ToString(rsvData.ArrivalDate.TimeOfDay.Hours.ToString("D2") + ":" + Convert.ToString(rsvData.ArrivalDate.TimeOfDay.Minutes.ToString("D2"))));

                                grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_DepartureDate, Convert.ToDateTime(rsvData.DepartureDate.Date.Day.ToString("D2") + "/" + Convert.ToString(rsvData.DepartureDate.Date.Month.ToString("D2") + "/" + Convert.ToString(rsvData.DepartureDate.Date.Year.ToString("D2"))), BIG.Static.BIG.ITCultureInfo()));
                                grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_DepartureTime, Convert.ToString(rsvData.DepartureDate.TimeOfDay.Hours.ToString("D2") + ":" + Convert.ToString(rsvData.DepartureDate.TimeOfDay.Minutes.ToString("D2"))));
                                
                                _anotherFunctionRun = false;
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing, lookups or the move methods is logged and swallowed,
                // so the grid is left as it was when the exception occurred.
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion

        #region Grid Customer Card
        /// <summary>
        /// Configures the customer card grid as a fixed, read-only-looking list: no column headers,
        /// no menus, no moving, filtering or grouping, and fixed 50-pixel rows. It then binds the
        /// grid to a new table in the shared DataSet.
        /// </summary>
        private void LoadSettingsgrdCustomerCard()
        {
            try
            {
                DevExpress.XtraGrid.Columns.GridColumn grdCustomerCard_Col_CardNumber = new DevExpress.XtraGrid.Columns.GridColumn();

                // Automatic row height is turned off, so the fixed RowHeight below applies to
                // every row whatever its content.
                grdCustomerCardView.OptionsView.RowAutoHeight = false;
                grdCustomerCardView.RowHeight = 50;
                grdCustomerCardView.OptionsView.ShowIndicator = false;
                grdCustomerCardView.OptionsMenu.EnableColumnMenu = false;
                grdCustomerCardView.OptionsMenu.EnableFooterMenu = false;
                grdCustomerCardView.OptionsMenu.EnableGroupPanelMenu = false;
                grdCustomerCardView.OptionsCustomization.AllowColumnMoving = false;
                grdCustomerCardView.OptionsCustomization.AllowFilter = false;
                grdCustomerCardView.OptionsCustomization.AllowGroup = false;
                grdCustomerCardView.OptionsCustomization.AllowQuickHideColumns = false;
                grdCustomerCardControl.EmbeddedNavigator.Name = string.Empty;
                grdCustomerCardView.OptionsView.ShowGroupPanel = false;
                grdCustomerCardView.OptionsView.ColumnAutoWidth = false;

                grdCustomerCardView.OptionsView.ShowColumnHeaders = false;

                // The focused cell gets its own highlight colour while the focused row stays
                // white, so only the selected cell stands out. The other appearances share the
                // global WCS font and fore colour.
                grdCustomerCardView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(174)))), ((int)(((byte)(23)))));
                grdCustomerCardView.Appearance.FocusedRow.BackColor = System.Drawing.Color.White;
                grdCustomerCardView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdCustomerCardView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdCustomerCardView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdCustomerCardView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdCustomerCardView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdCustomerCardView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdCustomerCardView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdCustomerCardView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdCustomerCardView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdCustomerCardView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                // Wires the view and the control to each other in both directions and registers
                // the view in the control's view collection before the data source is set.
                grdCustomerCardControl.MainView = grdCustomerCardView;
                grdCustomerCardView.OptionsSelection.EnableAppearanceHideSelection = false;
                grdCustomerCardView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
                grdCustomerCardControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { grdCustomerCardView });
                grdCustomerCardView.GridControl = grdCustomerCardControl;
                // Adds a count summary on the OrderID field to the view's group summaries.
                grdCustomerCardView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] { new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "") });
                grdCustomerCardView.Name = "grdCustomerCardView";

                // DataSet.Tables.Add with a name throws if a table of that name already exists.
                // This method can therefore succeed only once per DataSet; a second call ends in
                // the catch block and binds nothing.
                _mDataSet.Tables.Add(Globals.NameDataSetCustomerCardList);

                grdCustomerCardControl.DataSource = _mDataSet.Tables[Globals.NameDataSetCustomerCardList];

                // Starts a new row in the freshly bound table, so the grid does not open empty.
                grdCustomerCardView.AddNewRow();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion

        #region Button Click
        /// <summary>
        /// Opens the booking planner view for the loaded customer, but only if one more card can
        /// still be issued. It disables the UI, loads planner data and bookings, stores the first
        /// booking's dates, switches panels and then re-enables the UI.
        /// </summary>
        private void btnOpenSearchRoom_Click(object sender, EventArgs e)
        {
            try
            {
                int currentCardNumber = Globals.BigQuery.GetValidCardsNumberByIDCustomer(CustomerLoaded.ID);
                int cardId = Globals.BigQuery.GetNewCardIDByIDCustomer(CustomerLoaded.ID, CardKind.RealCard);

                // Both the count of valid cards and the next card ID must fit the limit. For
                // example, with a maximum of 3, two valid cards and a next ID of 3, the planner
                // opens; with three valid cards, the message below is shown instead.
                if (currentCardNumber < Globals.MaxCardForCustomer && cardId <= Globals.MaxCardForCustomer)
                {
                    // The form and ribbon stay disabled until the loading finishes, so no other
                    // command can start while the planner and bookings load.
                    this.Enabled = false;

                    // attende il ritorno del dati
                    Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingPlanner, ConstantsTranslatable.MessagePleaseWait);

                    // disabilito i controlli
                    this.ribbon.Enabled = false;

                    // Processes pending window messages, so the waiting form and the disabled
                    // state are drawn before the loading below takes over the UI thread.
                    System.Windows.Forms.Application.DoEvents();

                    btnPrenotazioni.Checked = true;

                    // The one-time flag makes the planner and its grid settings load only on the
                    // first open; later clicks reload only the data.
                    if (_loadSettingsPlannerAndGrid)
                    {
                        LoadSettingsPlanner();
                        LoadSettingsPlannerGrid();
                        _loadSettingsPlannerAndGrid = false;
                    }

                    // carico la planner
                    LoadRoomPlannerAndPlannerResources("");

                    customerUnknown = false;
                    bool orGuestUnwanted;

                    // carica le prenotazioni
                    LoadBookingPlanner(0, out orGuestUnwanted);

                    // recupero le date di arrivo/partenza da sfruttare poi nelle altre forms
                    if (_mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count > 0)
                    {
                        // Only the first row of the booked-room table is used. Its ArrivalDate and
                        // DepartureDate are parsed with the Italian culture and kept in
                        // MemDteArrival and MemDteDeparture.
                        MemDteArrival = Convert.ToDateTime(_mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows[0]["ArrivalDate"], BIG.Static.BIG.ITCultureInfo());
                        MemDteDeparture = Convert.ToDateTime(_mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows[0]["DepartureDate"], BIG.Static.BIG.ITCultureInfo());
                    }
                    else
                    {
                        // DateTime.MinValue marks that the customer has no booked rooms.
                        MemDteArrival = DateTime.MinValue;
                        MemDteDeparture = DateTime.MinValue;
                    }

                    // Swaps the customer details panel for the grid and planner groups.
                    pnCustomerStaffDetails.Visible = false;
                    grpGrid.Visible = true;
                    grpPlanner.Visible = true;

                    btnPrenotazioni.Checked = true;

                    // riattivo i controlli
                    this.ribbon.Enabled = true;

                    // stessa cosa anche per la main form
                    this.Enabled = true;

                    // chiudo msgbox
                    CloseFormWaiting();

                    // The out flag from LoadBookingPlanner is acted on only after the form is
                    // enabled again and the waiting form is closed. The warning dialog is then
                    // shown modally and disposed at once.
                    if (orGuestUnwanted)
                    {
                        CheckInOut frmC = new CheckInOut(CheckInOutDefaultFormType.WarningUnwantedAccesses, "");
                        frmC.ShowDialog();
                        frmC.Close();
                        frmC.Dispose();
                    }
                }
                else
                {
                    MessageBox.Show(MultiLang.ml.ml_string(832, "E' stato raggiunto il massimo numero di tessere che è possibile creare per un singolo utente!!!"));
                }             
            }
            catch (Exception ex)
            {
                // On an exception here, the exception is logged. If the main form was already
                // disabled, the ribbon and form are enabled again and the waiting form is closed.
                Globals.BigLogger?.LogException(ex);
                if (!this.Enabled)
                {
                    this.ribbon.Enabled = true;
                    this.Enabled = true;
                    CloseFormWaiting();
                }
            }
        } 
        #endregion


    }
}
