/*
 * Declares a maintenance log entry with a name, description, maintenance DateTime, hours,
 * maintainer name, note and creation timestamp, plus the shared record members.
 */
using System;

namespace BIG.Database.Classes
{
    public interface IBIGLog_MaintenanceDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        string MaintenanceName { get; set; }

        string MaintenanceDescription { get; set; }

        /// <summary>
        /// DatetimeMaintenance and TimestampCreation are separate settable DateTime values, and
        /// HoursMaintenance is a plain int.
        /// </summary>
        DateTime DatetimeMaintenance { get; set; }

        int HoursMaintenance { get; set; }

        string MaintainerName { get; set; }

        string Note { get; set; }

        DateTime TimestampCreation { get; set; }
    }
}
