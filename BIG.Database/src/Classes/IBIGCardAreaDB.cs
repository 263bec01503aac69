/*
 * Interface for a card's access rights on an area, linking IDCard to IDArea. It holds a time slot
 * and a calendar, each with an is-default flag, plus a validity kind, a lock flag, a time slot
 * kind and a relation kind, on top of the common persistence members.
 */
using System;

using System.Data.SqlClient;
using BIG.Static.Enum;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    public interface IBIGCardAreaDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        String ConnectionString { get; set; }
        bool ToDelete { get; set; }
        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out String ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);

        int IDCard { get; set; }
        int IDTimeSlot { get; set; }

        int IDArea { get; set; }

        /// <summary>
        /// IsValid here is a CardAreaValidKind enum, not the bool used by IBIGCardEnvironmentDB, so
        /// the value cannot be copied directly between the two.
        /// </summary>
        CardAreaValidKind IsValid { get; set; }
        bool Locked { get; set; }
        TimeSlotKind TimeSlotKind { get; set; }
        bool TimeSlotIsDefault { get; set; }
        CardEnvironmentKind Kind { get; set; }
        int IDCalendar { get; set; }
        bool CalendarIsDefault { get; set; }
    }
}
