/*
 * Copies each non-null column of the current reader row onto a new maintenance log record. Dates
 * are converted with the Static.BIG.ITCultureInfo culture and whole numbers with Convert.ToInt32.
 * UpdatePreviousValues is called on the record before it is returned.
 */
using System;
using System.Data.SqlClient;
using BIG.Static;
using BIG.Database.Classes;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        public BIGLog_MaintenanceDB LogMaintenanceData(ref SqlDataReader Reader)
        {
            // This constructor call passes the literal true as its third argument, where the other
            // readers in this class pass traceActive.
            BIGLog_MaintenanceDB logMaintenanceDB = new BIGLog_MaintenanceDB(ref _bigLogger, _connectionString, true);

            if (!DBNull.Value.Equals(Reader["ID"]))
            { logMaintenanceDB.ID = Convert.ToInt32(Reader["ID"]); }

            if (!DBNull.Value.Equals(Reader["MAINTENANCE_NAME"]))
            { logMaintenanceDB.MaintenanceName = Convert.ToString(Reader["MAINTENANCE_NAME"]); }

            if (!DBNull.Value.Equals(Reader["MAINTENANCE_DESCRIPTION"]))
            { logMaintenanceDB.MaintenanceDescription = Convert.ToString(Reader["MAINTENANCE_DESCRIPTION"]); }

            if (!DBNull.Value.Equals(Reader["DATETIME_MAINTENANCE"]))
            { logMaintenanceDB.DatetimeMaintenance = Convert.ToDateTime(Reader["DATETIME_MAINTENANCE"], Static.BIG.ITCultureInfo()); }

            // Convert.ToInt32 rounds a fractional number to the nearest integer, with halves going
            // to the even neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
            if (!DBNull.Value.Equals(Reader["HOURS_MAINTENANCE"]))
            { logMaintenanceDB.HoursMaintenance = Convert.ToInt32(Reader["HOURS_MAINTENANCE"]); }

            if (!DBNull.Value.Equals(Reader["MAINTAINER_NAME"]))
            { logMaintenanceDB.MaintainerName = Convert.ToString(Reader["MAINTAINER_NAME"]); }

            if (!DBNull.Value.Equals(Reader["NOTE"]))
            { logMaintenanceDB.Note = Convert.ToString(Reader["NOTE"]); }

            // TIMESTAMP_CREATION and TIMESTAMP are separate columns, feeding TimestampCreation and
            // TimeStamp respectively.
            if (!DBNull.Value.Equals(Reader["TIMESTAMP_CREATION"]))
            { logMaintenanceDB.TimestampCreation = Convert.ToDateTime(Reader["TIMESTAMP_CREATION"], Static.BIG.ITCultureInfo()); }

            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
            { logMaintenanceDB.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], Static.BIG.ITCultureInfo()); }

            if (!DBNull.Value.Equals(Reader["USERNAME"]))
            { logMaintenanceDB.UserNameEdit = Convert.ToString(Reader["USERNAME"]); }

            logMaintenanceDB.UpdatePreviousValues();
            return logMaintenanceDB;
        }
    }
}
