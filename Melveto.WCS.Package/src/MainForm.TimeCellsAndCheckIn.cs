using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

using DevExpress.Skins;
using DevExpress.LookAndFeel;
using DevExpress.UserSkins;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraEditors;
using DevExpress.Utils;

using BIG.Static.Enum;

// UserControls
// WCS

using System.Runtime.InteropServices;
using BIG.Database.Classes;
using System.Data.SqlClient;
using System.Linq;
using BIG.Static;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using System.Management;
using System.Xml.Linq;
using System.Diagnostics.Eventing.Reader;
using System.Data.Common;
using System.Numerics;

namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        /// <summary>
        /// Keeps at least one of the two toggle buttons checked. Unchecking this button while the
        /// staff list button is also unchecked re-checks it. Checking it unchecks the staff list
        /// button and collapses grpStaff to the size of that button.
        /// </summary>
        private void btnDettaglioPersonaleListaLavori_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!(btnDettaglioPersonaleListaLavori.Checked == true))
                {
                    if (!(btnStaffList.Checked == true))
                    {
                        // If the control raises CheckedChanged on this assignment, the handler
                        // runs again with Checked true and takes the else branch, which also
                        // collapses grpStaff.
                        btnDettaglioPersonaleListaLavori.Checked = true;
                    }
                }
                else
                {
                    btnStaffList.Checked = false;
                    grpStaff.Size = new Size(btnStaffList.Width, btnStaffList.Height);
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
        /// Paints each cell of the timeline view; the other view types keep the scheduler's default
        /// drawing. The Globals.PlannerView value selects between two styles. In the time style,
        /// cells are coloured by appointment overlap and all of today's cells get orange edges.
        /// Otherwise, out-of-hours cells are hatched and the current hour gets an edge marker.
        /// </summary>
        private void PlannerControl_CustomDrawTimeCell(object sender, CustomDrawObjectEventArgs e)
        {
            try
            {
                if (PlannerControl.ActiveViewType == SchedulerViewType.Timeline)
                {
                    // Clearing Selected before the default draw makes selected cells paint like
                    // the others, so the overlays below always sit on the plain cell look.
                    TimeCell tc = (TimeCell)e.ObjectInfo;
                    tc.Selected = false;
                    e.DrawDefault();
                    if (Globals.PlannerView == PlannerView.time)
                    {
                        #region DisabilitaCelleFuoriOrario
                        if (Globals.PlannerShowbackgroundColorInCell)
                        {
                            // When no control on the form has focus, the planner takes it before
                            // its appointments are read.
                            if (ActiveControl == null)
                            {
                                PlannerControl.Focus();
                            }
                            // Collects appointments on the cell's resource whose start or end
                            // falls inside the cell, with both bounds inclusive. For a 10:00–11:00
                            // cell, an appointment of 09:30–10:00 matches because its end equals
                            // the cell start. The empty-resource test comes first and &&
                            // short-circuits, so Convert.ToInt32 is never applied to an
                            // EmptyResourceId.
                            var appLeft = PlannerControl.ActiveView.GetAppointments().FindAll(apt => (
                                tc.Resource.Id is EmptyResourceId == false
                                && Convert.ToInt32(tc.Resource.Id) == Convert.ToInt32(apt.ResourceId)
                                && ((apt.Start >= tc.Interval.Start && apt.Start <= tc.Interval.End ) || (apt.End>= tc.Interval.Start && apt.End <= tc.Interval.End ))
                                ));
                            if (appLeft.Count > 0)
                            {
                                // Yellow marks a cell that holds an appointment edge. The cell is
                                // drawn again so the new back colour appears, and Handled stops
                                // the scheduler from drawing over it.
                                tc.Appearance.BackColor = System.Drawing.Color.FromArgb(255, 255, 0);
                                e.DrawDefault();
                                e.Handled = true;
                            }
                            else
                            {
                                // Reached only when no appointment edge lies in the cell, so this
                                // matches appointments that fully cover the cell from outside it.
                                // For example, 08:00–14:00 covers the 10:00–11:00 cell, which is
                                // then painted red.
                                var appBorder = PlannerControl.ActiveView.GetAppointments().FindAll(apt => (
                                tc.Resource.Id is EmptyResourceId == false
                                && Convert.ToInt32(tc.Resource.Id) == Convert.ToInt32(apt.ResourceId)
                                && (apt.Start <= tc.Interval.Start && apt.End>= tc.Interval.End )
                                ));
                                if (appBorder.Count > 0)
                                {
                                    tc.Appearance.BackColor = System.Drawing.Color.Red;
                                    e.DrawDefault();
                                    e.Handled = true;
                                }
                            }
                        }
                        // Today's range runs from midnight to the next midnight. Every cell lying
                        // wholly inside it gets a 3-pixel orange line just inside both its left
                        // and right edges, drawn whether or not a colour was applied above.
                        DevExpress.XtraScheduler.TimeInterval nowPlanner = new DevExpress.XtraScheduler.TimeInterval(DateTime.Today, DateTime.Today.AddHours(24.0));
                        if (nowPlanner.Contains(tc.Interval))
                        {
                            Int32 Xb, Yb;
                            Xb = tc.Bounds.X;
                            Yb = tc.Bounds.Y;
                            e.Cache.Graphics.DrawLine(new Pen(new SolidBrush(System.Drawing.Color.FromArgb(254, 195, 107)), 3.0f), Xb + 2, Yb, Xb + 2, Yb + tc.Bounds.Height);
                            e.Cache.Graphics.DrawLine(new Pen(new SolidBrush(System.Drawing.Color.FromArgb(254, 195, 107)), 3.0f), Xb + tc.Bounds.Width - 2, Yb, Xb + tc.Bounds.Width - 2, Yb + tc.Bounds.Height);
                            e.Handled = true;
                        }
                        #endregion
                    }
                    else
                    {
                        // Truncates the current time to the whole hour, so at 14:37 the marker
                        // range is 14:00–15:00.
                        DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, 0, 0);
                        DevExpress.XtraScheduler.TimeInterval nowPlanner = new DevExpress.XtraScheduler.TimeInterval(now, now.AddHours(1.0));
                        #region ControlloAmbientiChiusi
                        // Only resources that have an entry in WorkingHourEnvironments, keyed by
                        // the resource id as an int, are checked for closed hours.
                        if (tc.Resource.Id is EmptyResourceId == false && WorkingHourEnvironments.ContainsKey(Convert.ToInt32(tc.Resource.Id)))
                        {
                            // A cell is closed when its start is before StartHour:StartMinute, or
                            // at or after EndHour:EndMinute. Because && binds tighter than ||, the
                            // end test reads hour > EndHour, or hour equal to EndHour with minute
                            // >= EndMinute. With hours 08:30–18:00, the 08:00 and 18:00 cells are
                            // hatched, while the 08:30 and 17:30 cells are not.
                            if ((tc.Interval.Start.Hour < WorkingHourEnvironments[Convert.ToInt32(tc.Resource.Id)].StartHour ||
                                        ((tc.Interval.Start.Hour == WorkingHourEnvironments[Convert.ToInt32(tc.Resource.Id)].StartHour &&
                                            tc.Interval.Start.Minute < WorkingHourEnvironments[Convert.ToInt32(tc.Resource.Id)].StartMinute)) ||
                                        (tc.Interval.Start.Hour > WorkingHourEnvironments[Convert.ToInt32(tc.Resource.Id)].EndHour || tc.Interval.Start.Hour >= WorkingHourEnvironments[Convert.ToInt32(tc.Resource.Id)].EndHour &&
                                            tc.Interval.Start.Minute >= WorkingHourEnvironments[Convert.ToInt32(tc.Resource.Id)].EndMinute
                                        )))
                            {
                                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                                // The pattern image is loaded from the Icons folder under the
                                // startup path on every draw and disposed right after. If the file
                                // cannot be read, FromFile throws and the catch below logs it,
                                // leaving the default-drawn cell.
                                using (Image im = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\PatternRangeNoPrenot_03.png")))
                                {
                                    tc.Graphics.DrawImage(im, rect);
                                }
                                e.Handled = true;
                            }
                        }
                        #endregion
                        // Marks the current hour inside the timeline. The cell starting exactly at
                        // the hour gets a left line, and the cell ending exactly at the next hour
                        // gets a right line. With 15-minute cells at 14:xx, the 14:00 cell is
                        // marked on the left and the 14:45 cell on the right. A single cell
                        // spanning the whole hour matches the first test, so it gets only the left
                        // line.
                        if (nowPlanner.Contains(tc.Interval))
                        {
                            Int32 Xb, Yb;
                            Xb = tc.Bounds.X;
                            Yb = tc.Bounds.Y;
                            if (tc.Interval.Start == now)
                            {
                                e.Cache.Graphics.DrawLine(new Pen(new SolidBrush(System.Drawing.Color.FromArgb(254, 195, 107)), 3.0f), Xb + 2, Yb, Xb + 2, Yb + tc.Bounds.Height);
                                e.Handled = true;
                            }
                            else if (tc.Interval.End == now.AddHours(1.0))
                            {
                                e.Cache.Graphics.DrawLine(new Pen(new SolidBrush(System.Drawing.Color.FromArgb(254, 195, 107)), 3.0f), Xb + tc.Bounds.Width - 2, Yb, Xb + tc.Bounds.Width - 2, Yb + tc.Bounds.Height);
                                e.Handled = true;
                            }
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
        /// <summary>
        /// Paints cells of the daily planner's Day view. Cells outside the working hours of the
        /// environment in CurrentEnvironmentDailyPlanner are hatched with the same pattern image
        /// used by the timeline.
        /// </summary>
        private void PlannerDailyControl_CustomDrawTimeCell(object sender, CustomDrawObjectEventArgs e)
        {
            try
            {
                if (DailyPlannerControl.ActiveViewType == SchedulerViewType.Day)
                {
                    TimeCell tc = (TimeCell)e.ObjectInfo;
                    tc.Selected = false;
                    e.DrawDefault();

                    DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, 0, 0);
                    DevExpress.XtraScheduler.TimeInterval nowPlanner = new DevExpress.XtraScheduler.TimeInterval(now, now.AddHours(1.0));
                    #region "Celle Window Giorno"
                    // No cell is hatched unless an environment id above zero is selected and has
                    // an entry in WorkingHourEnvironments.
                    if (CurrentEnvironmentDailyPlanner > 0)
                    {
                        #region DisabilitaCelleFuoriOrario
                        if (WorkingHourEnvironments.ContainsKey(Convert.ToInt32(CurrentEnvironmentDailyPlanner)))
                        {
                            // The decision is made by IsWorkingTime from the cell's start hour and
                            // minute; any cell for which it returns false is covered with the
                            // pattern.
                            if (WorkingHourEnvironments[Convert.ToInt32(CurrentEnvironmentDailyPlanner)].IsWorkingTime(tc.Interval.Start.Hour, tc.Interval.Start.Minute, true, false, false) == false)
                            {
                                Rectangle rect = new System.Drawing.Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                                using (Image im = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\PatternRangeNoPrenot_03.png")))
                                {
                                    tc.Graphics.DrawImage(im, rect);
                                }
                                e.Handled = true;
                            }
                        }
                        #endregion
                    }
                    #endregion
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
        /// Runs only when the name text differs from CustomerLoaded.Name. It shows the card-rewrite
        /// label, copies the name into CustomerLoaded, and saves it only for a customer that
        /// already has an ID above zero. It then asks for the surname if the visible surname field
        /// is empty.
        /// </summary>
        private void txtName_Leave(object sender, EventArgs e)
        {
            if (CustomerLoaded.Name != txtName.Text)
            {
                ShowCISARewriteCardLabel();
                CustomerLoaded.Name = txtName.Text;
                if (CustomerLoaded.ID > 0)
                {
                    SaveCustomerStaffDetails();
                }
                if (!_anotherFunctionRun)
                {
                    // Either the lookup editor or the plain text box holds the surname, depending
                    // on which one is visible, so each is tested only when shown.
                    if ((lueSurname.Visible && lueSurname.Text == "") || (txtSurname.Visible && txtSurname.Text == ""))
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
                        // The flag is set only while focus is being moved to the surname field.
                        // Any call of this handler during that time skips the prompt, so the
                        // message is not raised again by the focus change.
                        _anotherFunctionRun = true;
                        if (lueSurname.Visible)
                        {
                            lueSurname.Focus();
                            lueSurname.ClosePopup();
                        }
                        else
                        {
                            txtSurname.Focus();
                        }
                        _anotherFunctionRun = false;
                    }
                }
            }
        }

        /// <summary>
        /// Moves each card's start validity to the present if it lies in the future, recomputes
        /// NeedToRewrite through NeedToRewriteCISA, and saves the card. List elements are changed
        /// in place. Cards already valid are left alone, and an empty list does nothing. One
        /// timestamp is taken up front, so every updated card gets the same ValidFromDate.
        /// </summary>
        private void CheckAndUpdateCardsStartValidityDate(ref List<BIGCardDB> Cards)
        {
            DateTime nowDate = DateTime.Now;
            for (int ctindex = 0; ctindex < Cards.Count; ctindex++)
            {
                if (Cards[ctindex].ValidFromDate.CompareTo(nowDate) > 0)
                {
                    //update with date now
                    Cards[ctindex].ValidFromDate = nowDate;
                    Cards[ctindex].NeedToRewrite = NeedToRewriteCISA(Cards[ctindex], 0, true);
                    Cards[ctindex].SaveChanges(Globals.CurrentUserLogged.Username);
                    #region "Update scheda visualizzata"
                    // If the updated card is the one shown on the form, CardLoaded and the
                    // validity fields are updated to match, so the display does not keep the old
                    // future date.
                    if (CardLoaded != null && CardLoaded.ID == Cards[ctindex].ID)
                    {
                        CardLoaded.ValidFromDate = nowDate;
                        CardLoaded.NeedToRewrite = Cards[ctindex].NeedToRewrite;
                        // Formats the date as dd/MM/yyyy with zero padding, where a four-digit
                        // year is unaffected by D2. The time is formatted as HH:mm with seconds
                        // dropped. For example, a card moved to 5 March at 9:07 shows 05/03/2024
                        // and 09:07.
                        txtStartValidityDateTimeCISA.Text = CardLoaded.ValidFromDate.Day.ToString("D2") + "/" + CardLoaded.ValidFromDate.Month.ToString("D2") + "/" + CardLoaded.ValidFromDate.Year.ToString("D2");
                        txtStartValidityTimeCISA.Text = CardLoaded.ValidFromDate.Hour.ToString("D2") + ":" + CardLoaded.ValidFromDate.Minute.ToString("D2");
                        ShowCISARewriteCardMessage(CardLoaded, true);
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Checks in the loaded customer's booked reservations. A blocked customer only gets a
        /// message. Otherwise the eligible bookings are listed in a CheckInOut dialog, the
        /// confirmed ones are checked in, and the form switches to card handling for those
        /// bookings.
        /// </summary>
        private void btnCheckInRoom_Click(object sender, EventArgs e)
        {
            try
            {
                if (CustomerLoaded.State != CustomerStaffState.Blocked)
                {
                    CheckInOut checkInOutfrm;
                    Boolean execCheckIn = false;
                    List<SelraLio> checkedBooking = new List<SelraLio>();
                    List<SelraLio> reservations = new List<SelraLio>();
                    BIGEnvironmentDB env = null;
                    // Emptying the popup table first keeps rows from an earlier click out of this
                    // dialog.
                    _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].Clear();
                    #region create data and DataRow for checkInOutForm
                    Globals.BigQuery.GetReservationByIDCustomerAndState(CustomerLoaded.ID, ReservationState.Booked, out reservations);
                    for (int i = 0; i < reservations.Count; i++)
                    {
                        // A booking is offered only if it is not part of a suite reservation, its
                        // environment id is not in the comma-separated Globals.InvisibleIdEnvs,
                        // and it arrives today or earlier. With InvisibleIdEnvs set to "3,7", a
                        // booking in environment 7 is skipped, as is one arriving tomorrow.
                        if (reservations[i].IDSuiteReservation < 1 && !(Globals.InvisibleIdEnvs.Length > 0 && (new List<string>(Globals.InvisibleIdEnvs.Split(',')).Contains(reservations[i].IDEnvironment.ToString())))
                            && DateTime.Compare(reservations[i].ArrivalDate.Date, DateTime.Today) <= 0)
                        {
                            // Each row starts checked. Guid holds the reservation ID used later to
                            // find the reservation again, and NRoom is filled only when the
                            // environment lookup succeeds. The reservation is also added to
                            // checkedBooking for the dialog.
                            DataRow dr = _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].NewRow();
                            dr["Guid"] = reservations[i].ID;
                            dr["Check"] = 1;
                            dr["StateBooking"] = MultiLang.ml.ml_string(769, "da avviare");
                            Globals.BigQuery.GetEnvironmentByID(reservations[i].IDEnvironment, out env);
                            if (env != null)
                            {
                                dr["NRoom"] = env.NRoom;
                            }
                            checkedBooking.Add(reservations[i]);
                            _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].Rows.Add(dr);
                        }
                    }
                    #endregion
                    if (_mDataSet.Tables[Globals.NameDataSetCheckInOutPopup].Rows.Count > 0)
                    {
                        #region "Open checkInOut.frm"
                        // The dialog is shown modally. Only after it closes are ConfirmationResult
                        // and the edited DataGridResult rows read.
                        checkInOutfrm = new CheckInOut(CheckInOutDefaultFormType.CheckIn, _mDataSet.Tables[Globals.NameDataSetCheckInOutPopup], checkedBooking);
                        checkInOutfrm.ShowDialog();
                        if (checkInOutfrm.ConfirmationResult)
                        {
                            // guidBookingtoExec collects the IDs of reservations actually checked
                            // in, comma-separated (for example "12,15"), for the IN clause that
                            // later loads their cards. Counter is passed by ref through every
                            // PreconditioningStartOnCheckIn call in the loop.
                            String guidBookingtoExec = string.Empty;
                            int Counter = 0;
                            int i;
                            for (i = 0; i < checkInOutfrm.DataGridResult.Rows.Count; i++)
                            {
                                // Only rows still checked in the dialog are processed. Each is
                                // matched back to its reservation by the ID stored in its Guid
                                // column.
                                if (Convert.ToInt32(checkInOutfrm.DataGridResult.Rows[i]["Check"]) == 1)
                                {
                                    SelraLio currReserv = checkInOutfrm.ObjectgrdView.Find(res => res.ID == Convert.ToInt32(checkInOutfrm.DataGridResult.Rows[i]["Guid"]));
                                    
                                    // The environment is checked against all reservations in the
                                    // database. If any reservation there is already in CheckIn
                                    // state, this row is not checked in and an error dialog names
                                    // its room instead.
                                    if (!AnotherBookingCheckInInTheSameEnvironment(currReserv.IDEnvironment))
                                    {
                                        execCheckIn = true;
                                        if (guidBookingtoExec.Length > 0)
                                        {
                                            guidBookingtoExec += ",";
                                        }
                                        guidBookingtoExec += currReserv.ID;
                                        #region ManageCheckin
                                        Globals.BigQuery.PreconditioningStartOnCheckIn(currReserv, ref Globals.BIGSrv3, ref Counter, Globals.CurrentUserLogged.Username, true, true);
                                        #endregion
                                        // DoEvents processes pending window messages, so the form
                                        // repaints during a long loop, but other event handlers
                                        // can also run at this point.
                                        Application.DoEvents();
                                        #region RefreshCheckStateBookingCheckInOutPopup
                                        // Refreshes the room booking grid for the reservation just
                                        // handled. Each row of the booked list table is reloaded
                                        // from the database by its Guid. When it is this
                                        // reservation, the first grid row with the same Guid gets
                                        // the reservation's current state written into its state
                                        // column, and bflag ends the inner search.
                                        for (int j = 0; j < _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count; j++)
                                        {
                                            DataRow currDataRowBooked = _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows[j];
                                            SelraLio resChecked = null;
                                            if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(currDataRowBooked["Guid"]), out resChecked) && resChecked.ID == currReserv.ID)
                                            {
                                                Boolean bflag = false;
                                                for (int k = 0; k < grdRoomBookedView.RowCount && bflag == false; k++)
                                                {
                                                    if (Convert.ToInt32(grdRoomBookedView.GetRowCellValue(k, grdRoomBooked_Col_Guid)) == resChecked.ID)
                                                    {
                                                        // The flag brackets the programmatic cell edit and
                                                        // grid refresh so it is marked as not coming from
                                                        // the user.
                                                        _anotherFunctionRun = true;
                                                        grdRoomBookedView.SetRowCellValue(k, grdRoomBooked_Col_StateBooking, Convert.ToInt32(currReserv.State));
                                                        bflag = true;
                                                        grdRoomBookedView.RefreshData();
                                                        _anotherFunctionRun = false;
                                                    }
                                                }
                                            }
                                            Application.DoEvents();
                                        }
                                        #endregion
                                    }
                                    else 
                                    {
                                        // The error form is built from the row's room number,
                                        // shown modally, then closed and disposed before the loop
                                        // moves on.
                                        CheckInOut frmCheckInCHeckOutHotel = new CheckInOut(CheckInOutDefaultFormType.CheckInErrorExistingReservation, checkInOutfrm.DataGridResult.Rows[i]["NRoom"].ToString());
                                        frmCheckInCHeckOutHotel.ShowDialog();
                                        frmCheckInCHeckOutHotel.Close();
                                        frmCheckInCHeckOutHotel.Dispose();
                                    }
                                }
                            }
                            // The customer becomes CheckIn, saved and displayed, only if at least
                            // one reservation was checked in; if every row was rejected, nothing
                            // below runs.
                            if (execCheckIn)
                            {
                                CustomerLoaded.State = CustomerStaffState.CheckIn;
                                CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                                DisplayStateCustomer(CustomerStaffState.CheckIn);
                                #region "Open Check In Card View For Booking"
                                List<BIGCardDB> cards = new List<BIGCardDB>();
                                // Loads the cards tied to the checked-in reservations, for example
                                // through ID_ENVIRONMENT_CUSTOMER IN (12,15). Their validity is
                                // brought forward to now before any card is written.
                                if (Globals.BigQuery.GetCardsByWhereClause("ID_ENVIRONMENT_CUSTOMER IN (" + guidBookingtoExec + ")", out cards))
                                {
                                    /*** checks right and update state */
                                    CheckAndUpdateCardsStartValidityDate(ref cards);
                                    // A single inactive card is written to the transponder
                                    // straight away and marked BusWritten. The form switches to
                                    // check-out, keeping the check-in button only while the
                                    // customer still has reservations in Booked state.
                                    if (cards.Count == 1 && cards[0].State == CardState.Inactive)
                                    {
                                        btnDeleteBooking.Visible = false;
                                        if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID + "AND STATE='" + EnumToString.ReservationStateAsString(ReservationState.Booked) + "'")) > 0)
                                        {
                                            btnCheckInRoom.Visible = true;
                                        }
                                        else
                                        {
                                            btnCheckInRoom.Visible = false;
                                        }
                                        btnConfirmation.Visible = true;
                                        btnConfirmation.Text = (ConstantsTranslatable.BtnConfirmationTextCheckOut);
                                        btnConfirmation.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));
                                        BtnLockSetValue(true, true);
                                        WriteCardOnTransponder(cards[0], true);
                                        cards[0].BusWritten = true;
                                        cards[0].SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                    else
                                    {
                                        // With several cards, or one that is not inactive, the
                                        // form switches to the check-in card list. The booking and
                                        // customer groups collapse to their button height, the
                                        // detail, zone and planner panels are hidden, and the grid
                                        // is loaded for these reservations and this customer.
                                        grpPrenotazioni.Size = new System.Drawing.Size(grpPrenotazioni.Width, btnPrenotazioni.Height);
                                        grpPrenotazioni.BackColor = Color.Transparent;
                                        grpClienti.Size = new System.Drawing.Size(grpClienti.Width, btnClienti.Height);
                                        grpClienti.BackColor = Color.Transparent;
                                        btnNewCustomerWriteCard.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Write_card.png"));
                                        btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(737, "Attiva Tessera");
                                        btnNewCustomerWriteCard.Visible = true;
                                        btnNewCustomerWriteCard.Enabled = true;
                                        pnCustomerStaffDetails.Visible = false;
                                        grpGrid.CaptionImage = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Checkinlist.png"));
                                        grpGrid.Text = MultiLang.ml.ml_string(738, "Tessere per il Check-In"); ;
                                        grpGrid.Visible = true;
                                        btnBacktoStaffDetail.Enabled = true;
                                        btnBacktoStaffDetail.Visible = true;
                                        btnBacktoStaffDetail.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Details_card.png"));
                                        btnBacktoStaffDetail.Text = MultiLang.ml.ml_string(739, "Dettaglio Card"); ;
                                        btnCheckIn.Checked = true;
                                        grpGestioneZone.Visible = false;
                                        grpVistaDettaglioCamera.Visible = false;
                                        grpPlanner.Visible = false;
                                        LoadSettingsCheckIn();
                                        LoadCustomerCheckIn("AND CARDS.ID_ENVIRONMENT_CUSTOMER IN (" + guidBookingtoExec + ") AND CUSTOMERS_STAFF.ID=" + CustomerLoaded.ID);
                                        // The export button appears only when the check-in grid
                                        // has at least one row.
                                        if (grdCustomerCheckInGridView.RowCount > 0)
                                        {
                                            btnPrintList.Text = MultiLang.ml.ml_string(583, "Esporta Lista");
                                            btnPrintList.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Export_List.png"));
                                            btnPrintList.Enabled = true;
                                            btnPrintList.Visible = true;
                                        }
                                        else
                                        {
                                            btnPrintList.Visible = false;
                                        }
                                        clientPanel.Visible = true;
                                        pnClearLeft.Visible = false;
                                    }
                                    #endregion
                                }
                                else
                                {
                                    // If the card query fails, the buttons are set as in the
                                    // single-card path, but no card is written.
                                    btnDeleteBooking.Visible = false;
                                    if (CustomerLoaded != null && Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID + "AND STATE='" + EnumToString.ReservationStateAsString(ReservationState.Booked) + "'")) > 0)
                                    {
                                        btnCheckInRoom.Visible = true;
                                    }
                                    else
                                    {
                                        btnCheckInRoom.Visible = false;
                                    }
                                    btnConfirmation.Visible = true;
                                    btnConfirmation.Text = (ConstantsTranslatable.BtnConfirmationTextCheckOut);
                                    btnConfirmation.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));
                                    BtnLockSetValue(true, true);
                                }
                            }
                        }
                        // The dialog is closed and disposed once its results have been read,
                        // whether or not the user confirmed.
                        checkInOutfrm.Close();
                        checkInOutfrm.Dispose();
                        checkInOutfrm = null;
                        #endregion
                    }
                    else
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(770, "Al momento non ci sono prenotazioni che possono essere messe in Check-In"));
                    }
                }
                else
                {
                    MessageBox.Show(MultiLang.ml.ml_string(885, "Prima di effetuare operazioni di Check-In è necessario sbloccare il cliente/utente"));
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
        /// Returns true when any row of ENVIRONMENT_CUSTOMERS for this environment is in CheckIn
        /// state, counted for every customer including the current one.
        /// </summary>
        private Boolean AnotherBookingCheckInInTheSameEnvironment(int ID_Enviroment)
        {
            return Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "STATE='" + EnumToString.ReservationStateAsString(ReservationState.CheckIn) + "' AND ID_ENVIRONMENT=" + ID_Enviroment )) > 0;
        }
    }
}
