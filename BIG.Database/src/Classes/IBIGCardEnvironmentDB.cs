/*
 * Interface for a card's access rights on one environment, linking IDCard to IDEnvironment. It
 * holds two time slots, a calendar, default flags for slot and calendar, validity, lock, time slot
 * kind and relation kind, plus the common persistence members and a third SaveChanges overload
 * that takes a BIGServer.
 */
using System;
using System.Data.SqlClient;
using BIG.Static.Enum;
using BIG.Shared.Classes;
using BIGServer3;

namespace BIG.Database.Classes
{
    public interface IBIGCardEnvironmentDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        String ConnectionString { get; set; }
        bool ToDelete { get; set; }
        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out String ExceptionMessage);
        /// <summary>
        /// BIGServer appears here without a namespace because this file imports BIGServer3, whereas
        /// IBIGCardDB spells out BIGServer3.BIGServer.
        /// </summary>
        bool SaveChanges(string CurrentUsernameEdit, out String ExceptionMessage, BIGServer BIGServer3);
        bool Delete(string CurrentUsernameEdit);

        int IDCard { get; set; }
        int IDTimeSlot { get; set; }
        int IDTimeSlot2 { get; set; }

        int IDEnvironment { get; set; }

        bool IsValid { get; set; }
        bool Locked { get; set; }
        TimeSlotKind TimeSlotKind { get; set; }
        bool TimeSlotIsDefault { get; set; }
        CardEnvironmentKind Kind { get; set; }
        int IDCalendar { get; set; }
        bool CalendarIsDefault { get; set; }
    }
}
