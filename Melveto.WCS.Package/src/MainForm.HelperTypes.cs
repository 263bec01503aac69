/*
 * Supplies helper types and ID checks for the main ribbon form. WorkingHourRange tests whether a
 * clock time falls inside a daily window. It also moves a date back to the previous window's end
 * or forward to the next window's start. The three TimeScale subclasses reshape the scheduler's
 * day, hour and quarter-hour scales so that each day starts at the planner start hour from Globals
 * and cells stop at the end hour. The remaining methods compare an ID with the loaded customer,
 * the loaded template or the object held in grpVistaDettaglioCamera.Tag.
 */
using BIG.Database.Classes;
using BIG.Database.WCS.DBClasses;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Greatis.FormDesigner;
using MLRuntime;
using System;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Melveto.WCSComponents;

namespace Melveto.WCS.Package {
    public partial class MainForm : RibbonForm {

        #region TextBoxHideCaret

        /// <summary>
        /// Hides the caret by passing the handle of the editor's inner mask box to HideCaret; the
        /// sender must be a TextEdit or the cast throws.
        /// </summary>
        private void TxtHideCursor_GotFocus(object sender, EventArgs e) {
            HideCaret(((TextEdit)sender).MaskBox.Handle);//DEVEXCHANGE            
        }


        #endregion

        public class WorkingHourRange {
            public int StartHour;
            /// <summary>
            /// The only constructor overwrites this default. An end of 24 means the window closes
            /// at midnight, which the step methods turn into hour 0 of the next day.
            /// </summary>
            public int EndHour = 24;
            public int StartMinute;
            public int EndMinute;

            public WorkingHourRange(int sh, int sm, int eh, int em) {
                this.StartHour = sh;
                this.StartMinute = sm;
                this.EndHour = eh;
                this.EndMinute = em;
            }

            /// <summary>
            /// Compares only hour and minute, never the date. FirstIsWorkingHour makes the start
            /// minute inclusive and LastIsWorkingHour makes the end minute inclusive. Example for
            /// 8:00–18:00: 18:00 counts as working only when LastIsWorkingHour is true, since 0
            /// &lt;= 0 holds but 0 &lt; 0 does not.
            /// </summary>
            public bool IsWorkingTime(int hour, int minute, bool FirstIsWorkingHour, bool LastIsWorkingHour, bool Change024) {
                // With Change024, midnight is read as hour 24 so it can match the end of a window
                // that closes at 24:00 instead of falling before every start.
                if (Change024 && hour == 0)
                    hour = 24;
                if (FirstIsWorkingHour == true) {
                    if (LastIsWorkingHour == true)
                        return ((hour > this.StartHour) || ((hour == this.StartHour) && (minute >= this.StartMinute))) && ((hour < this.EndHour) || ((hour == this.EndHour) && (minute <= this.EndMinute)));
                    else
                        return ((hour > this.StartHour) || ((hour == this.StartHour) && (minute >= this.StartMinute))) && ((hour < this.EndHour) || ((hour == this.EndHour) && (minute < this.EndMinute)));
                } else {
                    if (LastIsWorkingHour == true)
                        return ((hour > this.StartHour) || ((hour == this.StartHour) && (minute > this.StartMinute))) && ((hour < this.EndHour) || ((hour == this.EndHour) && (minute <= this.EndMinute)));
                    else
                        return ((hour > this.StartHour) || ((hour == this.StartHour) && (minute > this.StartMinute))) && ((hour < this.EndHour) || ((hour == this.EndHour) && (minute < this.EndMinute)));
                }
            }

            /// <summary>
            /// If dateToCheck lies before the window start on dateOriginal's day, it moves back to
            /// the end of the previous window; otherwise it comes back unchanged. MoveEnd makes the
            /// start itself count as outside.
            /// </summary>
            public DateTime CalcPrevStep(DateTime dateToCheck, DateTime dateOriginal, bool Skip15Min, bool MoveEnd) {
                DateTime dt;
                // For a window ending at 24, midnight on dateOriginal belongs to the previous
                // day's window, so the start is taken from the day before.
                if ((EndHour == 24) && (dateOriginal.Hour == 0) && MoveEnd)
                    dt = new DateTime(dateOriginal.AddDays(-1).Year, dateOriginal.AddDays(-1).Month, dateOriginal.AddDays(-1).Day, this.StartHour, this.StartMinute, 0);
                else
                    dt = new DateTime(dateOriginal.Year, dateOriginal.Month, dateOriginal.Day, this.StartHour, this.StartMinute, 0);
                if ((MoveEnd == false && dateToCheck < dt) || (MoveEnd == true && dateToCheck <= dt)) {
                    int eH = this.EndHour;
                    // DateTime has no hour 24, so an end of 24 becomes 00:00 on dateToCheck's own
                    // day, the midnight that closes the previous day's window.
                    if (this.EndHour == 24)
                        eH = 0;
                    // Only the Day property is compared. Example for 8:00–18:00: original 10 Mar
                    // 9:00 and check 10 Mar 7:45 give 9 Mar 18:00, or 17:45 with Skip15Min.
                    if ((dateOriginal.Day == dateToCheck.Day) && (this.EndHour != 24))
                        dateToCheck = new DateTime(dateToCheck.AddDays(-1).Year, dateToCheck.AddDays(-1).Month, dateToCheck.AddDays(-1).Day, eH, this.EndMinute, 0);
                    else
                        dateToCheck = new DateTime(dateToCheck.Year, dateToCheck.Month, dateToCheck.Day, eH, this.EndMinute, 0);
                    //hack per ottenere pixel perfect
                    if (Skip15Min)
                        dateToCheck = dateToCheck.AddMinutes(-15);
                }
                return dateToCheck;
            }

            /// <summary>
            /// Mirrors CalcPrevStep: if dateToCheck passes the window end on dateOriginal's day, or
            /// reaches it when MoveStart is set, it moves to the start of the next window.
            /// </summary>
            public DateTime CalcNextStep(DateTime dateToCheck, DateTime dateOriginal, bool Skip15Min, bool MoveStart) {
                int eH = this.EndHour;
                // An end of 24 becomes 00:00 of the next day. If dateOriginal is already at hour
                // 0, that midnight is itself the end.
                if (eH == 24) {
                    eH = 0;
                    if (dateOriginal.Hour != 0)
                        dateOriginal = dateOriginal.AddDays(1);
                }
                DateTime dt = new DateTime(dateOriginal.Year, dateOriginal.Month, dateOriginal.Day, eH, this.EndMinute, 0);
                if ((MoveStart == false && dateToCheck > dt) || (MoveStart == true && dateToCheck >= dt)) {
                    // Example for 8:00–18:00: original 10 Mar 17:00 and check 10 Mar 18:15 give 11
                    // Mar 8:00, or 8:15 with Skip15Min. For an end of 24, a date past midnight is
                    // already on the next day, so its own day is used.
                    if ((dateOriginal.Day == dateToCheck.Day) && (this.EndHour != 24))
                        dateToCheck = new DateTime(dateToCheck.AddDays(1).Year, dateToCheck.AddDays(1).Month, dateToCheck.AddDays(1).Day, this.StartHour, this.StartMinute, 0);
                    else
                        dateToCheck = new DateTime(dateToCheck.Year, dateToCheck.Month, dateToCheck.Day, this.StartHour, this.StartMinute, 0);
                    //hack per ottenere pixel perfect
                    if (Skip15Min)
                        dateToCheck = dateToCheck.AddMinutes(15);
                }
                return dateToCheck;
            }
        }


        #region ClassCustomTimeScaleClass

        /// <summary>
        /// Day scale whose days begin at Globals.PlannerWorkingHoursStart instead of midnight.
        /// </summary>
        public class CustomTimeScaleDay : TimeScaleDay {
            public override DateTime Floor(DateTime date) {
                // MinValue skips the base floor and the day shift, since stepping back a day would
                // fall below DateTime.MinValue.
                if (date == DateTime.MinValue)
                    return date.AddHours(Globals.PlannerWorkingHoursStart);
                DateTime result = base.Floor(date);
                // Times before the start hour belong to the previous planner day. With a start
                // hour of 6, 10 Mar 03:00 floors to 9 Mar 06:00.
                if (date.Hour < Globals.PlannerWorkingHoursStart)
                    result = result.AddDays(-1);
                return result.AddHours(Globals.PlannerWorkingHoursStart);
            }
        }

        /// <summary>
        /// Hour scale limited to working hours. StartHour and FinishHour are read from Globals
        /// once, when the scale is created.
        /// </summary>
        public class CustomTimeScaleHour : TimeScale {
            int StartHour = Globals.PlannerWorkingHoursStart;
            int FinishHour = Globals.PlannerWorkingHoursEnd;
            protected override string DefaultDisplayFormat {
                get { return "HH:mm"; }
            }
            protected override string DefaultMenuCaption {
                get { return "8:00-19:00"; }
            }
            protected override TimeSpan SortingWeight {
                // Counts both end hours: 8 to 19 gives 12 hours.
                get { return TimeSpan.FromHours(FinishHour - StartHour + 1); }
            }
            public override DateTime Floor(DateTime date) {
                // Times before StartHour snap to FinishHour of the previous day and times after
                // FinishHour snap to FinishHour of the same day, so off-hours collapse onto the
                // last cell.
                if ((date == DateTime.MinValue) || (date == DateTime.MaxValue))
                    return RoundToHour(date, date.Hour);
                if (date.Hour < StartHour)
                    return RoundToHour(date.AddDays(-1), FinishHour);
                if (date.Hour > FinishHour)
                    return RoundToHour(date, FinishHour);
                return RoundToHour(date, date.Hour);
            }
            protected DateTime RoundToHour(DateTime date, int hour) {
                return new DateTime(date.Year, date.Month, date.Day, hour, 0, 0);
            }
            protected override bool HasNextDate(DateTime date) {
                // The last valid date is FinishHour on DateTime.MaxValue's day.
                return date <= RoundToHour(DateTime.MaxValue, FinishHour);
            }
            public override DateTime GetNextDate(DateTime date) {
                // Cells advance one hour up to the cell starting at FinishHour - 1, then jump to
                // StartHour the next day. With 8 and 19, 17:00 goes to 18:00 and 18:00 goes to
                // 8:00 the next day.
                if (date.Hour <= FinishHour - 2)
                    return date.AddHours(1);
                else
                    return RoundToHour(date.AddDays(1), StartHour);
            }
        }

        public class CustomTimeScaleMinutes : TimeScale {
            int StartHour = Globals.PlannerWorkingHoursStart;
            int FinishHour = Globals.PlannerWorkingHoursEnd;
            protected override string DefaultDisplayFormat {
                get { return "HH:mm"; }
            }
            protected override string DefaultMenuCaption {
                get { return StartHour.ToString() + ":00-" + FinishHour.ToString() + ":00"; }
            }
            protected override TimeSpan SortingWeight {
                // Uses the inclusive hour count as minutes: 8 to 19 gives 12 minutes.
                get { return TimeSpan.FromMinutes(FinishHour - StartHour + 1); }
            }
            public override DateTime Floor(DateTime date) {
                DateTime returndate = DateTime.MinValue;
                // Clamps like the hour scale, but in-range times keep their minute, which
                // RoundToMinute snaps down.
                if ((date == DateTime.MinValue) || (date == DateTime.MaxValue))
                    returndate = RoundToMinute(date, date.Hour, date.Minute);
                else if (date.Hour < StartHour)
                    returndate = RoundToMinute(date.AddDays(-1), FinishHour, 0);
                else if (date.Hour > FinishHour)
                    returndate = RoundToMinute(date, FinishHour, 0);
                else
                    returndate = RoundToMinute(date, date.Hour, date.Minute);
                return returndate;
            }
            protected DateTime RoundToMinute(DateTime date, int Hour, int minute) {
                // Snaps down to the quarter: 37 becomes 30 and 14 becomes 0.
                minute = minute < 15 ? 0 : minute < 30 ? 15 : minute < 45 ? 30 : 45;
                return new DateTime(date.Year, date.Month, date.Day, Hour, minute, 0, 0);
            }
            protected override bool HasNextDate(DateTime date) {
                return date < RoundToMinute(DateTime.MaxValue, FinishHour, 0);
            }
            public override DateTime GetNextDate(DateTime date) {
                DateTime returndate = DateTime.MinValue;
                // After the quarter starting at FinishHour - 1, minute 45, the next cell is
                // StartHour:00 the next day. With finish 19, 18:30 goes to 18:45 and 18:45 goes to
                // the next day's start.
                if ((date.Hour >= FinishHour) || ((date.Hour >= FinishHour - 1) && (date.Minute >= 45)))
                    returndate = RoundToMinute(date.AddDays(1), StartHour, 0);
                else
                    returndate = date.AddMinutes(15);
                return returndate;
            }
        }
        #endregion

        /// <summary>
        /// Static, so one reference, starting as null, is shared by every MainForm instance, along
        /// with a separate lock object.
        /// </summary>
        private static MainForm _wcsMainForm = null;
        private static object _wcsMainFormLock = new object();

        /// <summary>
        /// questo metodo verifica che il cliente che mi viene passato è quello definito correntemente
        /// in questo modo decido se abilitare la modifica di alcuni oggetti del gruppo Clienti (vd Pianificazione cliente)
        /// </summary>
        private bool IsCurrentCustomer(BIGCustomerStaffDB custStaff) {
            // Matches by ID only; custStaff and CustomerLoaded must both be non-null.
            return custStaff.ID == CustomerLoaded.ID;
        }

        private bool IsTemplateInCurrentEnvironment(BIGCustomInterfaceDB t) {
            // Reads AssociatedRooms as a comma-separated list and matches the ID only as a whole
            // entry. ID 12 matches "3,12,7" but ID 1 does not, since each side needs a comma or a
            // string boundary. An entry with a space beside its comma does not match.
            return Regex.IsMatch(t.AssociatedRooms, string.Format(@"(^|,){0}($|,)", _currentEnvironment.ID));
        }

        /// <summary>
        /// The values are set explicitly, so int casts give 0, 1, 2 and 99.
        /// </summary>
        public enum CISADeamonStatus {
            DeamonNotRunnig = 0,
            DeamonRunning = 1,
            EncoderConnected = 2,
            Ignore = 99
        }

        /// <summary>
        /// No values are set, so members number 0 to 4 in declaration order.
        /// </summary>
        private enum CardWriteFrom {
            btnNewCustomerWriteCard,
            grdCustomerCheckInView_Double,
            btnWriteCard,
            btnWriteCard2,
            btnRewriteCard
        }

        private bool IsTemplateEnvironment(int id) {
            // _template must be set before this call.
            return id == this._template.IdEnvironment;
        }

        private bool IsSelectedRoom(int id) {
            // IsSelectedRoomEnvironment makes the same check. Both cast the Tag to
            // BIGEnvironmentDB and throw InvalidCastException if it holds a master zone.
            return id == ((BIGEnvironmentDB)grpVistaDettaglioCamera.Tag).ID;
        }

        private bool IsSelectedMasterZone(int id) {
            // Reads the same Tag as a BIGMasterZoneDB, so for any one Tag value only this check or
            // the room checks can succeed.
            return id == ((BIGMasterZoneDB)grpVistaDettaglioCamera.Tag).ID;
        }

        private bool IsSelectedRoomEnvironment(int id) {
            return id == ((BIGEnvironmentDB)this.grpVistaDettaglioCamera.Tag).ID;
        }

    }
}
