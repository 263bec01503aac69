/*
 * Intercepts the start of cell editing in the booked-rooms grid and replaces the inline editor
 * with modal time and date dialogs, chosen by the focused column; the two automatic check-in and
 * check-out columns are the exception and keep the grid's own editor. A confirmed value flows from
 * the dialog into the reservation record loaded by ID. From there it goes into the cards found for
 * the form's loaded customer (or, in one branch, for the reservation), and then back into the grid
 * cell as "HH:mm" or "dd/MM/yyyy" text. The hardware-key licence type splits the logic: under
 * Hotel, dates move through Reservation_MoveArrivalDateTime and Reservation_MoveDepartureDateTime
 * and time edits are not saved on the reservation, while other licences write and save the
 * reservation directly. Steps share WorkingHourEnvironments for time limits, CustomerLoaded and
 * CardLoaded for the card side, and Globals for queries, the user name and the licence.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;
using System.Linq;
using System.Collections.Generic;
using BIG.Database.Classes;
using BIG.Static.Enum;
using DevExpress.XtraEditors.Controls;
using Melveto.Classes;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraGrid;
using BIG.ETS.Import;

namespace Melveto.WCS.Package
{
    public partial class MainForm
    {
        /// <summary>
        /// The grid raises this handler before opening a cell editor; whatever the dialogs change
        /// reaches the grid only through the SetFocusedRowCellValue calls below, not through the
        /// grid's own editing.
        /// </summary>
        private void grdRoomBookedView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
            {
            // Every step sits inside this one try block, so a parse, date-construction or database
            // failure at any depth ends the handler with the editor still cancelled and the
            // exception handed to the logger.
            try
            {
                // Cancelled up front so that every column, including ones not handled below,
                // refuses the inline editor; only the automatic check-in/check-out branch sets it
                // back to false.
                e.Cancel=true;
                // Filled by GetReservationByID and reused by every branch below; all date and card
                // updates read from and write to this one in-memory record.
                SelraLio reservDB = null;
                // The Room column gets no dialog and no editor: nothing else runs for it.
                if (grdRoomBookedView.FocusedColumn.FieldName != "Room")
                {
                    // The row's reservation ID is taken from the Guid column and converted to int;
                    // if the lookup returns false the handler ends with the editor cancelled.
                    if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(
                        grdRoomBookedView.GetRowCellValue(grdRoomBookedView.FocusedRowHandle, grdRoomBooked_Col_Guid)), out reservDB))
                    {
                        string surname = null;
                        CustomerStaffState stateCustomer = default(CustomerStaffState);
                        // Only the customer state is used afterwards; the surname output is not
                        // read.
                        Globals.BigQuery.GetCustomerStaffSurnameAndStateByID(reservDB.IDCustomer, out surname, out stateCustomer);
                        // An archived customer blocks every edit on the row, including the
                        // automatic check-in/check-out columns, because e.Cancel is still true at
                        // this point.
                        if (stateCustomer != CustomerStaffState.Archived)
                        {
                            //
                            //SE SELEZIONO ORA DI ARRIVO
                            //
                            if (grdRoomBookedView.FocusedColumn == grdRoomBooked_Col_ArrivalTime)
                            {
                                // Arrival time of an archived reservation cannot be changed; the
                                // departure-time branch below makes no such check.
                                if (reservDB.State != ReservationState.Archived)
                                {
                                    bool isToMidnight = false;
                                    // The dialog is seeded by splitting the cell text at its first
                                    // colon, e.g. "09:30" gives "09" and "30". A cell without a
                                    // colon makes IndexOf return -1 and Substring throw, which
                                    // ends in the outer catch.
                                    TimeEdit tmEdit = new TimeEdit(
                                        Convert.ToString(grdRoomBookedView.GetFocusedRowCellValue(grdRoomBooked_Col_ArrivalTime)).Substring(0,
                                        grdRoomBookedView.GetFocusedRowCellValue(grdRoomBooked_Col_ArrivalTime).ToString().IndexOf(':')),
                                        Convert.ToString(grdRoomBookedView.GetFocusedRowCellValue(grdRoomBooked_Col_ArrivalTime)).Substring(
                                        grdRoomBookedView.GetFocusedRowCellValue(grdRoomBooked_Col_ArrivalTime).ToString().IndexOf(':') + 1)
                                        );
                                    // With working hours configured for the reservation's
                                    // environment, arrival is limited to the start time up to 15
                                    // minutes before the end time; otherwise the wide 0:00 to
                                    // 24:45 range applies.
                                    if (WorkingHourEnvironments.ContainsKey(reservDB.IDEnvironment))
                                    {
                                        // Today's date is used only so AddMinutes can borrow
                                        // across the hour: an end of 22:10 gives a limit of 21:55,
                                        // and an end of 00:10 gives 23:55 because only Hour and
                                        // Minute are passed on. An EndHour of 24 or more makes
                                        // this constructor throw.
                                        DateTime limit = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day,
                                            WorkingHourEnvironments[reservDB.IDEnvironment].EndHour, WorkingHourEnvironments[reservDB.IDEnvironment].EndMinute, 0).AddMinutes(-15);
                                        tmEdit.SetMinMax(WorkingHourEnvironments[reservDB.IDEnvironment].StartHour, WorkingHourEnvironments[reservDB.IDEnvironment].StartMinute, limit.Hour, limit.Minute);
                                    }
                                    else
                                    {
                                        // The range allows hour 24, which the code after the
                                        // dialog turns into hour 0 of the following day.
                                        tmEdit.SetMinMax(0, 0, 24, 45);
                                    }
                                    // If the dialog is not confirmed nothing is written; the
                                    // dialog is still closed and disposed below.
                                    if (tmEdit.ShowDialog() == DialogResult.OK)
                                    {
                                        //Giorno dopo e non dello Stesso giorno = change Arrival Date (+1)
                                        isToMidnight = false;
                                        int hours = tmEdit.Hours;
                                        // Hour 24 means the end of the chosen day. For example, an
                                        // arrival on day 10 with 24:15 becomes day 11 at 00:15:
                                        // the day is added to the in-memory ArrivalDate here, and
                                        // isToMidnight makes the grid's date cell refresh too.
                                        if (hours == 24)//Change Date
                                        {
                                            isToMidnight = true;
                                            hours = 0;
                                            reservDB.ArrivalDate = reservDB.ArrivalDate.AddDays(1);
                                        }
                                        int minutes = tmEdit.Minutes;
                                        // Only non-Hotel licences write the chosen hour and minute
                                        // into ArrivalDate and save the reservation. Under Hotel
                                        // nothing is saved here, though any day added above stays
                                        // on the in-memory record that the cards copy next.
                                        if (Globals.KeyLicence_Type != Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                                        {
                                            // Date and seconds are kept from the current
                                            // ArrivalDate; only the hour and minute come from the
                                            // dialog.
                                            reservDB.ArrivalDate = new DateTime(reservDB.ArrivalDate.Year, reservDB.ArrivalDate.Month, reservDB.ArrivalDate.Day, hours,
                                                minutes, reservDB.ArrivalDate.Second);

                                            // Saved before the card loop, so the ValidFromDate
                                            // copied into the cards equals what the reservation
                                            // now stores.
                                            reservDB.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3);
                                        }
                                        
                                        // Cards are looked up by the form's CustomerLoaded.ID, not
                                        // by reservDB.IDCustomer; if the lookup returns false no
                                        // card is touched.
                                        List<BIGCardDB> cards = new List<BIGCardDB>();
                                        if (Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out cards))
                                        {
                                            for (int i = 0; i < cards.Count; i++)
                                            {
                                                // Only cards still waiting to be written or just
                                                // removed get the new start of validity; cards in
                                                // any other state keep theirs.
                                                if (cards[i].State == CardState.NewTOWrite ||
                                                    cards[i].State == CardState.JustRemoved)
                                                {
                                                    // ValidFromDate takes the whole ArrivalDate, date
                                                    // and time, e.g. day 11 at 00:15 after a midnight
                                                    // rollover.
                                                    cards[i].ValidFromDate = reservDB.ArrivalDate;
                                                    cards[i].SaveChanges(Globals.CurrentUserLogged.Username);

                                                    //Modifica Griglia CardView (se attualmente la carta è sotto modifica)
                                                    if (CardLoaded != null && CardLoaded.ID == cards[i].ID)
                                                    {
                                                        CardLoaded.ValidFromDate = reservDB.ArrivalDate;

                                                        // The text boxes show dd/MM/yyyy and HH:mm; "D2" on
                                                        // a four-digit year still prints all four digits.
                                                        txtStartValidityDateTimeCISA.Text = CardLoaded.ValidFromDate.Day.ToString("D2") + "/" + CardLoaded.ValidFromDate.Month.ToString("D2") + "/" + CardLoaded.ValidFromDate.Year.ToString("D2");
                                                        txtStartValidityTimeCISA.Text = CardLoaded.ValidFromDate.Hour.ToString("D2") + ":" + CardLoaded.ValidFromDate.Minute.ToString("D2");
                                                    }
                                                    // Called once for each card whose ValidFromDate was
                                                    // changed, after that card has been saved.
                                                    NeedToRewriteCISA(cards[i], 0, true);
                                                }
                                            }
                                        }

                                        // The date cell is rewritten only when the hour-24
                                        // rollover moved the day; otherwise just the time cell
                                        // changes.
                                        if (isToMidnight)
                                        {
                                            string arrivalDate = reservDB.ArrivalDate.Date.Day.ToString("D2") + "/" + reservDB.ArrivalDate.Date.Month.ToString("D2") + "/" + reservDB.ArrivalDate.Date.Year.ToString("D2");
                                            grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_ArrivalDate, arrivalDate);
                                        }
                                        // After a rollover hours has already been set to 0, so a
                                        // chosen 24:15 shows as "00:15".
                                        grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_ArrivalTime, hours.ToString("D2") + ":" + minutes.ToString("D2"));
                                    }
                                    // Reached whether or not the dialog was confirmed, so the
                                    // TimeEdit is always closed and disposed when no exception
                                    // occurs.
                                    tmEdit.Close();
                                    tmEdit.Dispose();
                                    tmEdit = null;
                                }
                            }
                            else if (grdRoomBookedView.FocusedColumn == grdRoomBooked_Col_AutomaticCheckOut || grdRoomBookedView.FocusedColumn == grdRoomBooked_Col_AutomaticCheckIn)
                            {
                                // Only these two columns get the grid's own inline editor back,
                                // and only for a non-archived customer.
                                e.Cancel = false;
                            }
                            //
                            //SE SELEZIONO ORA DI PARTENZA
                            //
                            else if (grdRoomBookedView.FocusedColumn == grdRoomBooked_Col_DepartureTime)
                            {
                                // Seeded from the departure cell with the same colon split as
                                // arrival, with the same exception path for text without a colon.
                                TimeEdit tmEdit = new TimeEdit(
                                    Convert.ToString(grdRoomBookedView.GetFocusedRowCellValue(grdRoomBooked_Col_DepartureTime)).Substring(0,
                                    grdRoomBookedView.GetFocusedRowCellValue(grdRoomBooked_Col_DepartureTime).ToString().IndexOf(':')),
                                    Convert.ToString(grdRoomBookedView.GetFocusedRowCellValue(grdRoomBooked_Col_DepartureTime)).Substring(
                                    grdRoomBookedView.GetFocusedRowCellValue(grdRoomBooked_Col_DepartureTime).ToString().IndexOf(':') + 1)
                                    );

                                // Mirrors the arrival limit: departure may range from 15 minutes
                                // after the start time up to the end time, e.g. a start of 08:00
                                // and an end of 22:00 give 08:15 to 22:00.
                                if (WorkingHourEnvironments.ContainsKey(reservDB.IDEnvironment))
                                {
                                    // Only Hour and Minute of the limit are used, so a start of
                                    // 23:50 gives a minimum of 00:05.
                                    DateTime limit = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day,
                                        WorkingHourEnvironments[reservDB.IDEnvironment].StartHour, WorkingHourEnvironments[reservDB.IDEnvironment].StartMinute, 0).AddMinutes(15);
                                    tmEdit.SetMinMax(limit.Hour, limit.Minute, WorkingHourEnvironments[reservDB.IDEnvironment].EndHour, WorkingHourEnvironments[reservDB.IDEnvironment].EndMinute);
                                }
                                else
                                {
                                    tmEdit.SetMinMax(0, 0, 24, 45);
                                }

                                bool isToMidnight = false;
                                if (tmEdit.ShowDialog() == DialogResult.OK)
                                {
                                    isToMidnight = false;
                                    int hours = tmEdit.Hours;
                                    // Same rollover as for arrival: hour 24 becomes hour 0 on the
                                    // day after DepartureDate.
                                    if (hours == 24)
                                    {
                                        isToMidnight = true;
                                        hours = 0;
                                        reservDB.DepartureDate = reservDB.DepartureDate.AddDays(1);
                                    }

                                    int minutes = tmEdit.Minutes;
                                    // Non-Hotel licences save the new time on the reservation and
                                    // copy DepartureDate into every card of the loaded customer.
                                    // Hotel licences save nothing on the reservation and set the
                                    // expiration on the reservation's own cards instead.
                                    if (Globals.KeyLicence_Type != Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                                    {
                                        reservDB.DepartureDate = new DateTime(reservDB.DepartureDate.Year, reservDB.DepartureDate.Month, reservDB.DepartureDate.Day, hours,
                                            minutes, reservDB.DepartureDate.Second);

                                        // Saved first, so the expiration copied into each card
                                        // equals the stored departure.
                                        reservDB.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3);

                                        List<BIGCardDB> cards = new List<BIGCardDB>();
                                        if (Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out cards))
                                        {
                                            for (int i = 0; i < cards.Count; i++)
                                            {
                                                // Every card of the customer gets the new expiration
                                                // whatever its state, unlike the arrival path, which
                                                // filters by state.
                                                cards[i].ExpirationDate = reservDB.DepartureDate;//IM-4770
                                                cards[i].SaveChanges(Globals.CurrentUserLogged.Username);

                                                // Cards that are already written and flagged
                                                // BusWritten are written to the transponder again
                                                // after their expiration is saved.
                                                if (cards[i].State == CardState.Written && cards[i].BusWritten)
                                                {
                                                    WriteCardOnTransponder(cards[i], true);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        List<BIGCardDB> cards = null;
                                        // Under Hotel the cards come from the reservation ID
                                        // rather than from the loaded customer.
                                        if (Globals.BigQuery.GetCardsByIDReservation(reservDB.ID, out cards))
                                        {
                                            for (int i = 0; i < cards.Count(); i++)
                                            {
                                                // The expiration combines DepartureDate's day, which
                                                // already includes any rollover day, with the
                                                // dialog's hour and minute, because under Hotel the
                                                // reservation's DepartureDate is not given them.
                                                cards[i].ExpirationDate = new DateTime(reservDB.DepartureDate.Year, reservDB.DepartureDate.Month, reservDB.DepartureDate.Day, hours,
                                                    minutes, reservDB.DepartureDate.Second);
                                                cards[i].SaveChanges(Globals.CurrentUserLogged.Username);
                                            }
                                        }
                                    }

                                    //Riscrive cisa nel caso la carta avente data di inizio = data arrivo PLAN CISA
                                    NeedToRewriteCISA(reservDB);

                                    // As for arrival, the date cell changes only after an hour-24
                                    // rollover.
                                    if (isToMidnight)
                                    {
                                        string departureDate = reservDB.DepartureDate.Date.Day.ToString("D2") + "/" + reservDB.DepartureDate.Date.Month.ToString("D2") + "/" + reservDB.DepartureDate.Date.Year.ToString("D2");
                                        grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_DepartureDate, departureDate);
                                    }
                                    // The time cell is updated under both licence branches once
                                    // the dialog is confirmed.
                                    grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_DepartureTime, hours.ToString("D2") + ":" + minutes.ToString("D2"));
                                }
                                tmEdit.Close();
                                tmEdit.Dispose();
                                tmEdit = null;
                            }
                            //
                            //SE SELEZIONO DATA ARRIVO
                            //
                            else if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                            {
                                // Departure date stays editable on an archived reservation, while
                                // arrival date does not. The test uses the field name, whereas the
                                // branches below compare column objects.
                                if ((reservDB.State != ReservationState.Archived) || grdRoomBookedView.FocusedColumn.FieldName == "DepartureDate")//La data di partenza la posso modificare sempre
                                {
                                    if (grdRoomBookedView.FocusedColumn == grdRoomBooked_Col_ArrivalDate)
                                    {
                                        DateTime dt = DateTime.MinValue;
                                        DateEdit dtEdit = null;
                                        // Repeats until a valid date is confirmed or the dialog is
                                        // cancelled; each pass builds a new DateEdit seeded with
                                        // the current ArrivalDate.
                                        do
                                        {
                                            dtEdit = new DateEdit(reservDB.ArrivalDate);
                                            dtEdit.ShowDialog();
                                            // Acceptance is read from the dialog's Confirmation
                                            // flag rather than from the ShowDialog result.
                                            if (dtEdit.Confirmation == true)
                                            {
                                                dt = dtEdit.SelectedDatetime;
                                                // Only the calendar date comes from the dialog, and
                                                // the time of day is kept from the current arrival.
                                                // The result must be strictly before departure: with
                                                // arrival on day 10 at 14:00 and departure on day 12
                                                // at 10:00, choosing day 12 gives 14:00 on day 12,
                                                // which fails and shows message 755, while day 11 is
                                                // accepted.
                                                if (DateTime.Compare(new DateTime(dt.Year, dt.Month, dt.Day, reservDB.ArrivalDate.Hour, reservDB.ArrivalDate.Minute, reservDB.ArrivalDate.Second), reservDB.DepartureDate) < 0)
                                                {
                                                    DateTime NuovaDataArrivoTemp = new DateTime(dt.Year, dt.Month, dt.Day, reservDB.ArrivalDate.Hour, reservDB.ArrivalDate.Minute, reservDB.ArrivalDate.Second);
                                                    BIGEnvironmentDB env = null;
                                                    // If the environment is not found nothing changes,
                                                    // and since the chosen date already passed the
                                                    // check, the loop ends.
                                                    if (Globals.BigQuery.GetEnvironmentByID(reservDB.IDEnvironment, out env) == true)
                                                    {
                                                        // On true the grid date cell is set from reservDB;
                                                        // on false the booked-rooms grid is reloaded through
                                                        // LoadCustomerRoomBooked instead of the cell being
                                                        // set.
                                                        if (Reservation_MoveArrivalDateTime(reservDB, env, NuovaDataArrivoTemp) == true)
                                                        {
                                                            string ArrivalDate = reservDB.ArrivalDate.Date.Day.ToString("D2") + "/" + reservDB.ArrivalDate.Date.Month.ToString("D2") + "/" + reservDB.ArrivalDate.Date.Year.ToString("D2");
                                                            grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_ArrivalDate, ArrivalDate);
                                                        }
                                                        else
                                                        {
                                                            LoadCustomerRoomBooked();
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Localized string 755 with its fallback text; after
                                                    // it the loop condition still holds, so the dialog
                                                    // opens again.
                                                    MessageBox.Show(MultiLang.ml.ml_string(755, "Data selezionata non valida: la Data di Arrivo è maggiore di quella di Partenza!!!"));
                                                }
                                            }
                                            //Non confirmed = Annullamento modifica
                                            if (dtEdit.Confirmation == false)
                                                break;
                                        }
                                        while (DateTime.Compare(new DateTime(dt.Year, dt.Month, dt.Day, reservDB.ArrivalDate.Hour, reservDB.ArrivalDate.Minute, reservDB.ArrivalDate.Second), reservDB.DepartureDate) >= 0);

                                        // Only the last DateEdit created by the loop is closed and
                                        // disposed here.
                                        dtEdit.Close();
                                        dtEdit.Dispose();
                                        dtEdit = null;
                                    }
                                    //
                                    //SE SELEZIONO DATA PARTENZA
                                    //
                                    else if (grdRoomBookedView.FocusedColumn == grdRoomBooked_Col_DepartureDate)
                                    {
                                        DateTime dt = DateTime.MinValue;
                                        DateEdit dtEdit = null;
                                        do
                                        {
                                            // Same loop shape as the arrival date, seeded with the
                                            // current DepartureDate.
                                            dtEdit = new DateEdit(reservDB.DepartureDate);
                                            dtEdit.ShowDialog();
                                            if (dtEdit.Confirmation == true)
                                            {
                                                dt = dtEdit.SelectedDatetime;
                                                // The new departure keeps the current departure time
                                                // and must be strictly after arrival, so a departure
                                                // at the same moment as arrival is refused.
                                                if (DateTime.Compare(reservDB.ArrivalDate, new DateTime(dt.Year, dt.Month, dt.Day, reservDB.DepartureDate.Hour, reservDB.DepartureDate.Minute, reservDB.DepartureDate.Second)) < 0)
                                                {
                                                    DateTime NuovaDataPartenzaTemp = new DateTime(dt.Year, dt.Month, dt.Day, reservDB.DepartureDate.Hour, reservDB.DepartureDate.Minute, reservDB.DepartureDate.Second);
                                                    BIGEnvironmentDB env = null;
                                                    if (Globals.BigQuery.GetEnvironmentByID(reservDB.IDEnvironment, out env) == true)
                                                    {
                                                        // Only after a successful move do the loaded
                                                        // customer's cards take the new DepartureDate as
                                                        // their expiration.
                                                        if (Reservation_MoveDepartureDateTime(reservDB, env, NuovaDataPartenzaTemp) == true)
                                                        {
                                                            List<BIGCardDB> cards = new List<BIGCardDB>();
                                                            if (Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out cards))
                                                            {
                                                                for (int i = 0; i < cards.Count; i++)
                                                                {
                                                                    cards[i].ExpirationDate = reservDB.DepartureDate;
                                                                    // The rewrite flag is only raised for generic cards,
                                                                    // or for any card when the environment type is
                                                                    // ElettronicKey or VeventisGroup. The OR keeps an
                                                                    // existing true flag even when HasCISAInformation
                                                                    // returns false.
                                                                    if (cards[i].CardType == CardType.Generic || env.TypeEnvironment == EnvironmentType.ElettronicKey || env.TypeEnvironment == EnvironmentType.VeventisGroup)
                                                                    {
                                                                        cards[i].NeedToRewrite = cards[i].NeedToRewrite || env.HasCISAInformation();
                                                                    }
                                                                    // Saved whether or not the rewrite flag changed, so
                                                                    // the expiration is stored for every card.
                                                                    cards[i].SaveChanges(Globals.CurrentUserLogged.Username);

                                                                    if (CardLoaded != null && CardLoaded.ID == cards[i].ID)
                                                                    {
                                                                        // Keeps the card open in the editor in step with the
                                                                        // saved flag before the rewrite message is shown for
                                                                        // it.
                                                                        CardLoaded.NeedToRewrite = cards[i].NeedToRewrite;
                                                                        ShowCISARewriteCardMessage(CardLoaded, true);
                                                                    }

                                                                    // Written, bus-written cards are sent to the
                                                                    // transponder again with the new expiration.
                                                                    if (cards[i].State == CardState.Written && cards[i].BusWritten)
                                                                    {
                                                                        WriteCardOnTransponder(cards[i], true);
                                                                    }
                                                                }
                                                            }

                                                            // The grid cell changes only on a successful move; a
                                                            // failed move leaves the cell as it was, with no
                                                            // reload as in the arrival case.
                                                            string departureDate = reservDB.DepartureDate.Date.Day.ToString("D2") + "/" + reservDB.DepartureDate.Date.Month.ToString("D2") + "/" + reservDB.DepartureDate.Date.Year.ToString("D2");
                                                            grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_DepartureDate, departureDate);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    MessageBox.Show(MultiLang.ml.ml_string(755, "Data selezionata non valida: la Data di Arrivo è maggiore di quella di Partenza!!!"));
                                                }
                                            }
                                            //Non confirmed = Annullamento modifica
                                            if (dtEdit.Confirmation == false)
                                                break;
                                        }
                                        while (DateTime.Compare(reservDB.ArrivalDate, new DateTime(dt.Year, dt.Month, dt.Day, reservDB.DepartureDate.Hour, reservDB.DepartureDate.Minute, reservDB.DepartureDate.Second)) >= 0);
                                    }
                                }
                            }
                            else
                            {
                                // Licences other than Hotel change dates directly on the
                                // reservation, without the move helpers.
                                if (grdRoomBookedView.FocusedColumn == grdRoomBooked_Col_ArrivalDate)
                                {
                                    DateTime dt = DateTime.MinValue;
                                    DateEdit dtEdit = null;
                                    do
                                    {
                                        dtEdit = new DateEdit(reservDB.ArrivalDate);
                                        dtEdit.ShowDialog();
                                        if (dtEdit.Confirmation == true)
                                        {
                                            dt = dtEdit.SelectedDatetime;
                                            // Same rule as under Hotel: the chosen day with the
                                            // current arrival time must fall strictly before
                                            // departure.
                                            if (DateTime.Compare(new DateTime(dt.Year, dt.Month, dt.Day, reservDB.ArrivalDate.Hour, reservDB.ArrivalDate.Minute, reservDB.ArrivalDate.Second), reservDB.DepartureDate) < 0)
                                            {
                                                // Assigned only after the check passes, then saved
                                                // before the grid and the cards are touched.
                                                reservDB.ArrivalDate = new DateTime(dt.Year, dt.Month, dt.Day, reservDB.ArrivalDate.Hour, reservDB.ArrivalDate.Minute, reservDB.ArrivalDate.Second);

                                                reservDB.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3);

                                                string arrivalDate = reservDB.ArrivalDate.Date.Day.ToString("D2") + "/" + reservDB.ArrivalDate.Date.Month.ToString("D2") + "/" + reservDB.ArrivalDate.Date.Year.ToString("D2");
                                                grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_ArrivalDate, arrivalDate);


                                                List<BIGCardDB> cards = new List<BIGCardDB>();
                                                if (Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out cards))
                                                {
                                                    for (int i = 0; i < cards.Count; i++)
                                                    {
                                                        // As in the arrival-time path, only cards waiting to
                                                        // be written or just removed take the new start of
                                                        // validity.
                                                        if (cards[i].State == CardState.NewTOWrite ||
                                                            cards[i].State == CardState.JustRemoved)
                                                        {
                                                            cards[i].ValidFromDate = reservDB.ArrivalDate;
                                                            cards[i].SaveChanges(Globals.CurrentUserLogged.Username);

                                                            //Modifica Griglia CardView (se attualmente la carta è sotto modifica)
                                                            if (CardLoaded != null && CardLoaded.ID == cards[i].ID)
                                                            {
                                                                CardLoaded.ValidFromDate = reservDB.ArrivalDate;

                                                                // Same dd/MM/yyyy and HH:mm text as the arrival-time
                                                                // path, so the open card shows the saved value.
                                                                txtStartValidityDateTimeCISA.Text = CardLoaded.ValidFromDate.Day.ToString("D2") + "/" + CardLoaded.ValidFromDate.Month.ToString("D2") + "/" + CardLoaded.ValidFromDate.Year.ToString("D2");
                                                                txtStartValidityTimeCISA.Text = CardLoaded.ValidFromDate.Hour.ToString("D2") + ":" + CardLoaded.ValidFromDate.Minute.ToString("D2");
                                                            }
                                                            // Called per card whose ValidFromDate changed, after
                                                            // it is saved.
                                                            NeedToRewriteCISA(cards[i], 0, true);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(755, "Data selezionata non valida: la Data di Arrivo è maggiore di quella di Partenza!!!"));
                                            }
                                        }
                                        //Non confirmed = Annullamento modifica
                                        if (dtEdit.Confirmation == false)
                                            break;
                                    }
                                    while (DateTime.Compare(new DateTime(dt.Year, dt.Month, dt.Day, reservDB.ArrivalDate.Hour, reservDB.ArrivalDate.Minute, reservDB.ArrivalDate.Second), reservDB.DepartureDate) >= 0);

                                    // Only the last DateEdit created by the loop is closed and
                                    // disposed.
                                    dtEdit.Close();
                                    dtEdit.Dispose();
                                    dtEdit = null;
                                }
                                //
                                //SE SELEZIONO DATA PARTENZA
                                //
                                else if (grdRoomBookedView.FocusedColumn == grdRoomBooked_Col_DepartureDate)
                                {
                                    DateTime dt = DateTime.MinValue;
                                    DateEdit dtEdit = null;
                                    do
                                    {
                                        dtEdit = new DateEdit(reservDB.DepartureDate);
                                        dtEdit.ShowDialog();
                                        if (dtEdit.Confirmation == true)
                                        {
                                            dt = dtEdit.SelectedDatetime;
                                            // The departure must end up strictly after the current
                                            // arrival, using the current departure time of day.
                                            if (DateTime.Compare(reservDB.ArrivalDate, new DateTime(dt.Year, dt.Month, dt.Day, reservDB.DepartureDate.Hour, reservDB.DepartureDate.Minute, reservDB.DepartureDate.Second)) < 0)
                                            {
                                                // Assigned and saved before the grid and the cards,
                                                // so both read the stored departure.
                                                reservDB.DepartureDate = new DateTime(dt.Year, dt.Month, dt.Day, reservDB.DepartureDate.Hour, reservDB.DepartureDate.Minute, reservDB.DepartureDate.Second);

                                                reservDB.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3);

                                                string departureDate = reservDB.DepartureDate.Date.Day.ToString("D2") + "/" + reservDB.DepartureDate.Date.Month.ToString("D2") + "/" + reservDB.DepartureDate.Date.Year.ToString("D2");
                                                grdRoomBookedView.SetFocusedRowCellValue(grdRoomBooked_Col_DepartureDate, departureDate);

                                                //Riscrive cisa nel caso la carta avente data di inizio = data arrivo PLAN CISA
                                                List<BIGCardDB> cards = new List<BIGCardDB>();
                                                if (Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out cards))
                                                {
                                                    for (int i = 0; i < cards.Count; i++)
                                                    {
                                                        // Every card of the loaded customer gets the new
                                                        // expiration whatever its state; each is saved
                                                        // before NeedToRewriteCISA runs for it.
                                                        cards[i].ExpirationDate = reservDB.DepartureDate;
                                                        cards[i].SaveChanges(Globals.CurrentUserLogged.Username);
                                                        NeedToRewriteCISA(cards[i], 0, true);

                                                        // Written, bus-written cards are written to the
                                                        // transponder again so the card carries the new
                                                        // expiration.
                                                        if (cards[i].State == CardState.Written && cards[i].BusWritten)
                                                        {
                                                            WriteCardOnTransponder(cards[i], true);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(755, "Data selezionata non valida: la Data di Arrivo è maggiore di quella di Partenza!!!"));
                                            }
                                        }
                                        //Non confirmed = Annullamento modifica
                                        if (dtEdit.Confirmation == false)
                                            break;
                                    }
                                    while (DateTime.Compare(reservDB.ArrivalDate, new DateTime(dt.Year, dt.Month, dt.Day, reservDB.DepartureDate.Hour, reservDB.DepartureDate.Minute, reservDB.DepartureDate.Second)) >= 0);

                                    // Only the last DateEdit instance is released here.
                                    dtEdit.Close();
                                    dtEdit.Dispose();
                                    dtEdit = null;
                                }
                            }
                        }
                    }
                }                 
            }
            catch (Exception exc)
            {
                // With no logger set, the null-conditional call skips logging and the exception is
                // dropped; e.Cancel stays true, so no inline editor opens.
                Globals.BigLogger?.LogException(exc);
            }
        }
    }
}
