/*
 * Interface for one repeating date series, linked to a calendar by IDCalendar. It holds a start
 * date, a repeat kind and interval, an end kind with both an end count and an end date, seven
 * weekday flags and a month repeat kind, plus the common persistence members.
 */
using BIG.Static.Enum;

using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Serie
    /// </summary>
    public interface IBIGCalendarSerieDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        String ConnectionString { get; set; }
        bool ToDelete { get; set; }
        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out String ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);

        int IDCalendar { get; set; }
        string Name { get; set; }

        DateTime StartDate { get; set; }
        /// <summary>
        /// The start date has both a DateTime form and a settable string form; the interface does
        /// not say which one a save reads.
        /// </summary>
        string StartDateAsString { get; set; }
        CalendarSerieRepeatKind RepeatKind { get; set; }
        int RepeatEvery { get; set; }

        CalendarSerieRepeatEndKind RepeatEndKind { get; set; }
        int RepeatEndTimes { get; set; }

        DateTime RepeatEndDate { get; set; }
        string RepeatEndDateAsString { get; set; }

        /// <summary>
        /// There is one bool per weekday, so any subset can be chosen, for example only Monday and
        /// Friday set to true.
        /// </summary>
        bool RepeatWeekDay_Monday { get; set; }
        bool RepeatWeekDay_Tuesday { get; set; }
        bool RepeatWeekDay_Wednesday { get; set; }
        bool RepeatWeekDay_Thursday { get; set; }
        bool RepeatWeekDay_Friday { get; set; }
        bool RepeatWeekDay_Saturday { get; set; }
        bool RepeatWeekDay_Sunday { get; set; }

        CalendarSerieMonthRepeatKind MonthRepeatKind { get; set; }
    }
}
