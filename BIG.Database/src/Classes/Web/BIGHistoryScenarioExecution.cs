/*
 * Holds one scenario-run row read from a SqlDataReader: scenario, workstation and user names,
 * start and stop times, and command counts. The reader constructor copies each non-NULL column.
 * The day and time getters return empty strings for a timestamp that was never set, while
 * StartTimeStamp exposes the raw value.
 */
using System;

namespace BIG.Database.Classes.Web
{
    public class BIGHistoryScenarioExecution
    {
        public string StartDay
        {
            get
            {
                // Nothing is earlier than DateTime.MinValue, so CompareTo above 0 means "not
                // MinValue", and a NULL SCENARIOSTART gives "".
                if (startTimeStamp.CompareTo(System.DateTime.MinValue) > 0)
                {
                    return startTimeStamp.ToString("dd/MM/yyyy");
                }
                else
                {
                    return "";
                }
            }
        }

        public string StartTime
        {
            get
            {
                if (startTimeStamp.CompareTo(System.DateTime.MinValue) > 0)
                {
                    return startTimeStamp.ToString("HH:mm:ss");
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// A NULL SCENARIOSTOP makes StopDay and StopTime return "", whether or not a start time
        /// was read.
        /// </summary>
        public string StopDay
        {
            get
            {
                if (stopTimeStamp.CompareTo(System.DateTime.MinValue) > 0)
                {
                    return stopTimeStamp.ToString("dd/MM/yyyy");
                }
                else
                {
                    return "";
                }
            }
        }

        public string StopTime
        {
            get
            {
                if (stopTimeStamp.CompareTo(System.DateTime.MinValue) > 0)
                {
                    return stopTimeStamp.ToString("HH:mm:ss");
                }
                else
                {
                    return "";
                }
            }
        }

        public string ScenarioName
        {
            get
            {
                return scenarioName;
            }
        }

        public string Workstation
        {
            get
            {
                return workstation;
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }
        }

        public int CommandsSuccess
        {
            get
            {
                return commandsSuccess;
            }
        }

        public int CommandsFailed
        {
            get
            {
                return commandsFailed;
            }
        }

        /// <summary>
        /// Read from COMMANDSCOUNT on its own; the class neither derives it from nor checks it
        /// against CommandsSuccess plus CommandsFailed.
        /// </summary>
        public int CommandsCount
        {
            get { return commandsCount; }
        }

        /// <summary>
        /// Returns the raw value, which is DateTime.MinValue when SCENARIOSTART was NULL, so
        /// comparisons on it place missing starts earliest.
        /// </summary>
        public DateTime StartTimeStamp
        {
            get { return startTimeStamp; }
        }

        private string scenarioName = "";
        private string workstation = "";
        private string userName = "";
        private DateTime startTimeStamp = DateTime.MinValue;
        private DateTime stopTimeStamp = DateTime.MinValue;
        private int commandsSuccess = 0;
        private int commandsFailed = 0;
        private int commandsCount = 0;

        public BIGHistoryScenarioExecution()
        {
        }

        /// <summary>
        /// Reads the current row of a reader the caller has already advanced; each named column
        /// must exist in the result set.
        /// </summary>
        public BIGHistoryScenarioExecution(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            if (!System.DBNull.Value.Equals(Reader["SCENARIO_NAME"]))
                this.scenarioName = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["SCENARIO_NAME"]));
            // PCNAME feeds Workstation.
            if (!System.DBNull.Value.Equals(Reader["PCNAME"]))
                this.workstation = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PCNAME"]));
            if (!System.DBNull.Value.Equals(Reader["USERNAME"]))
                this.userName = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["USERNAME"]));
            if (!System.DBNull.Value.Equals(Reader["SCENARIOSTART"]))
                this.startTimeStamp = Convert.ToDateTime(Reader["SCENARIOSTART"], Static.BIG.ITCultureInfo());
            if (!System.DBNull.Value.Equals(Reader["SCENARIOSTOP"]))
                this.stopTimeStamp = Convert.ToDateTime(Reader["SCENARIOSTOP"], Static.BIG.ITCultureInfo());
            if (!System.DBNull.Value.Equals(Reader["COMMANDSCOUNT"]))
                this.commandsCount = Convert.ToInt32(Reader["COMMANDSCOUNT"]);
            if (!System.DBNull.Value.Equals(Reader["COMMANDSOK"]))
                this.commandsSuccess = Convert.ToInt32(Reader["COMMANDSOK"]);
            if (!System.DBNull.Value.Equals(Reader["COMMANDSFAILED"]))
                this.commandsFailed = Convert.ToInt32(Reader["COMMANDSFAILED"]);
        }
    }
}
