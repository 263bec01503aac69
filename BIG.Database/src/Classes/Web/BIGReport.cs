/*
 * Copies one report definition row into read-only values: id, name, description, period and its
 * time unit, column count, mail recipients, schedule count and notification id. Only the reader
 * constructor can set these fields; the parameterless constructor leaves every default in place.
 * SchedulesIDs is the one settable member and is not read from the row.
 */
using System;
using BIG.Static;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGReport
    {
        private int id;
        public int ID
        {
            get { return id; }
        }

        private string name = "";
        public string Name
        {
            get { return name; }
        }

        private string description = "";
        public string Description
        {
            get { return description; }
        }

        /// <summary>
        /// Holds the integer value of ReportPeriod.DAY rather than the enum itself, so Period
        /// exposes an int; a non-null PERIOD column replaces it.
        /// </summary>
        private int period = (int)Static.Enum.ReportPeriod.DAY;
        public int Period
        {
            get { return period; }
        }

        private int columnCount = 0;
        public int ColumnCount
        {
            get { return columnCount; }
        }

        /// <summary>
        /// The unit that goes with Period; it defaults to Day and is replaced by PERIOD_UM when
        /// that column is not null.
        /// </summary>
        private Static.Enum.Time_UM periodUM = Static.Enum.Time_UM.Day;
        public Static.Enum.Time_UM PeriodUM
        {
            get { return periodUM; }
        }

        private string sendToMail = "";
        public string SendToMail
        {
            get { return sendToMail; }
        }

        private string schedulesIds = "";
        public string SchedulesIDs
        {
            get { return schedulesIds; }
            set { schedulesIds = value; }
        }
        private int schedulesCount = 0;
        public int SchedulesCount
        {
            get { return schedulesCount; }
        }

        /// <summary>
        /// Stays -1 when the NotificationID column is null.
        /// </summary>
        private int notificationId = -1;
        public int NotificationID
        {
            get { return notificationId; }
        }

        public BIGReport()
        {
        }

        /// <summary>
        /// Reads only the current row and skips null columns. SchedulesCount and NotificationID use
        /// a different naming style from the other columns, and the query must still return both or
        /// the indexer throws.
        /// </summary>
        public BIGReport(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));
            if (!DBNull.Value.Equals(Reader["NAME"]))
                name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));
            if (!DBNull.Value.Equals(Reader["SENDMAIL"]))
                sendToMail = Conversion.SQLToStr(Convert.ToString(Reader["SENDMAIL"]));
            if (!DBNull.Value.Equals(Reader["PERIOD_UM"]))
                periodUM = (Static.Enum.Time_UM)(Convert.ToInt32(Reader["PERIOD_UM"]));
            if (!DBNull.Value.Equals(Reader["PERIOD"]))
                period = Convert.ToInt32(Reader["PERIOD"]);
            if (!DBNull.Value.Equals(Reader["COLUMN_COUNT"]))
                columnCount = Convert.ToInt32(Reader["COLUMN_COUNT"]);
            if (!DBNull.Value.Equals(Reader["SchedulesCount"]))
                schedulesCount = Convert.ToInt32(Reader["SchedulesCount"]);
            if (!DBNull.Value.Equals(Reader["NotificationID"]))
                notificationId = Convert.ToInt32(Reader["NotificationID"]);
        }
    }
}
