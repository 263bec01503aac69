/*
 * Describes a time slot record that can be saved or deleted under a user name. The slot is bounded
 * by a start and end day and by two pairs of start and end times, with string forms of the times
 * and a flag for each weekday.
 */
using System;
using System.Data.SqlClient;
using BIG.Static.Enum;
using BIG.Static;
using BIG.Shared.Classes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Mail;
using System.Net.Mime;

namespace BIG.Database.Classes
{
    public interface IBIG1TimeSlotDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        string ConnectionString { get; set; }
        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);


        /// <summary>
        /// Qualified in full because System is imported too, and with both namespaces in scope an
        /// unqualified DayOfWeek would be ambiguous with System.DayOfWeek.
        /// </summary>
        BIG.Static.Enum.DayOfWeek StartDay { get; set; }
        BIG.Static.Enum.DayOfWeek EndDay { get; set; }
        bool AllDays { get; set; }
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        DateTime StartTime2 { get; set; }
        DateTime EndTime2 { get; set; }
        string StartTimeAsString { get; set; }
        string EndTimeAsString { get; set; }
        bool ActiveOnMonday { get; set; }
        bool ActiveOnTuesday { get; set; }
        bool ActiveOnWednesday { get; set; }
        bool ActiveOnThursday { get; set; }
        bool ActiveOnFriday { get; set; }
        bool ActiveOnSaturday { get; set; }
        bool ActiveOnSunday { get; set; }
        bool Positive { get; set; }
    }
}
