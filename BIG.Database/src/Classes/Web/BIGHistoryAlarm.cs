/*
 * Builds a read-only alarm history record from the current row of a SqlDataReader and formats its
 * values for display. The reader constructor copies each column into a private field only when it
 * is not DBNull, so null columns leave the field at its initializer. It then derives the alarm's
 * period from the raise time and whichever of the solution or reset time is set. The properties
 * only read those fields, turning timestamps into day and time strings and the image bytes into
 * Base64, and nothing changes the fields after construction.
 */
using BIG.Database.Classes.Web.Interface;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes.Web
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGHistoryAlarm : IBIGHistoryAlarm
    {
        private int id;
        private int idTypeAlarmImage;
        /// <summary>
        /// Priority stays 1 when the LEVEL column is null or the default constructor is used.
        /// </summary>
        private int priority = 1;
        private byte[] imageByteArray;
        /// <summary>
        /// DateTime.MinValue marks a timestamp the row did not supply, and the constructor tests
        /// against it to choose the resolution time.
        /// </summary>
        private DateTime timeStamp = DateTime.MinValue;
        private DateTime timeStampSolution = DateTime.MinValue;
        private DateTime timeStampReset = DateTime.MinValue;
        private string description = "";
        private string environmentDescription = "";
        private string roomNumber = "";
        private string userName = "";
        private string solveLaterUserName = "";
        private string resetName = "";
        private string clientName = "";
        private string solutionNotes = "";
        private string workingOverNotes = "";
        private string resetNotes = "";
        private string alarmTypeDescription = "";
        private BIGLogicLogState state;

        /// <summary>
        /// These three fields hold one duration split into hours, minutes and seconds. Only the
        /// reader constructor fills them, and they stay 0 when neither a solution nor a reset time
        /// exists.
        /// </summary>
        private int alarmPeriodHours;
        private int alarmPeriodMinutes;
        private int alarmPeriodSeconds;

        public int ID { get { return id; } }
        
        public int IDTypeAlarmImage { get { return idTypeAlarmImage; } }

        public int Priority { get { return priority; } }

        /// <summary>
        /// No MinValue check is made here or in the other day and time properties, so an unset
        /// timestamp is formatted as day 01, month 01, year 0001. The '/' and ':' in the patterns
        /// are replaced by the current culture's separators.
        /// </summary>
        public string Day
        {
            get
            {
                return timeStamp.ToString("dd/MM/yyyy");
            }
        }

        public string Time
        {
            get
            {
                return timeStamp.ToString("HH:mm:ss");
            }
        }

        public string SolutionDay
        {
            get
            {
                return timeStampSolution.ToString("dd/MM/yyyy");
            }
        }

        public string SolutionTime
        {
            get
            {
                return timeStampSolution.ToString("HH:mm:ss");
            }
        }

        public int AlarmPeriodSeconds 
        {
            get { return alarmPeriodSeconds; } 
        }
        
        public int AlarmPeriodMinutes 
        { get { return alarmPeriodMinutes; } }

        public int AlarmPeriodHours 
        {
            get { return alarmPeriodHours; }
        }
        
        public string Description
        {
            get
            {
                return description;
            }
        }

        public string EnvironmentDescription
        {
            get
            {
                return environmentDescription;
            }
        }

        public string RoomNumber
        {
            get
            {
                return roomNumber;
            }
        }

        public string AlarmTypeDescription
        {
            get
            {
                return alarmTypeDescription;
            }
        }

        /// <summary>
        /// The image is encoded again on every read. A null IMAGE column yields an empty string,
        /// never null.
        /// </summary>
        public string Base64Image
        {
            get
            {
                if (imageByteArray != null)
                    return Convert.ToBase64String(imageByteArray);
                else
                    return "";
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }
        }

        public string ClientName
        {
            get
            {
                return clientName;
            }
        }

        public string SolutionNotes
        {
            get
            {
                return solutionNotes;
            }
        }

        public string WorkingOverNotes
        {
            get
            {
                return workingOverNotes;
            }
        }

        public string SolveLaterUserName
        {
            get
            {
                return solveLaterUserName;
            }
        }

        public string ResetUserName
        {
            get
            {
                return resetName;
            }
        }

        public string ResetNotes
        {
            get
            {
                return resetNotes;
            }
        }

        public string ResetDay
        {
            get
            {
                return timeStampReset.ToString("dd/MM/yyyy");
            }
        }

        public string ResetTime
        {
            get
            {
                return timeStampReset.ToString("HH:mm:ss");
            }
        }

        public BIGLogicLogState State
        {
            get
            {
                return state;
            }
        }

        /// <summary>
        /// Leaves every field at its initializer: empty strings, MinValue timestamps, priority 1,
        /// and zero ids and periods.
        /// </summary>
        public BIGHistoryAlarm() { }

        /// <summary>
        /// Reads only the row the reader is already on and never calls Read, so the caller must
        /// advance it first. Every named column must be in the result set, because the
        /// SqlDataReader string indexer throws IndexOutOfRangeException for an unknown name.
        /// </summary>
        public BIGHistoryAlarm(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["ID_TYPEALARM_IMAGE"]))
                idTypeAlarmImage = Convert.ToInt32(Reader["ID_TYPEALARM_IMAGE"]);

            if (!DBNull.Value.Equals(Reader["LEVEL"]))
                priority = Convert.ToInt32(Reader["LEVEL"]);

            if (!DBNull.Value.Equals(Reader["IMAGE"]))
                imageByteArray = (byte[])Reader["IMAGE"];

            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));

            if (!DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"]))
                environmentDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]));

            if (!DBNull.Value.Equals(Reader["USERNAME"]))
                userName = Conversion.SQLToStr(Convert.ToString(Reader["USERNAME"]));

            if (!DBNull.Value.Equals(Reader["PCNAME"]))
                clientName = Conversion.SQLToStr(Convert.ToString(Reader["PCNAME"]));

            if (!DBNull.Value.Equals(Reader["NOTES"]))
                solutionNotes = Conversion.SQLToStr(Convert.ToString(Reader["NOTES"]));

            if (!DBNull.Value.Equals(Reader["SOLVELATER_NOTES"]))
                workingOverNotes = Conversion.SQLToStr(Convert.ToString(Reader["SOLVELATER_NOTES"]));

            // Timestamps are converted with the culture returned by BIG.Static.BIG.ITCultureInfo,
            // which matters when the column value arrives as text.
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                timeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());

            if (!DBNull.Value.Equals(Reader["TIMESTAMP_SOLUTION"]))
                timeStampSolution = Convert.ToDateTime(Reader["TIMESTAMP_SOLUTION"], BIG.Static.BIG.ITCultureInfo());

            if (!DBNull.Value.Equals(Reader["TYPE_DESCRIPTION"]))
                alarmTypeDescription = Conversion.SQLToStr(Convert.ToString(Reader["TYPE_DESCRIPTION"]));

            if (!DBNull.Value.Equals(Reader["N_ROOM"]))
                roomNumber = Conversion.SQLToStr(Convert.ToString(Reader["N_ROOM"]));

            if (!DBNull.Value.Equals(Reader["SOLVELATER_USERNAME"]))
                solveLaterUserName = Conversion.SQLToStr(Convert.ToString(Reader["SOLVELATER_USERNAME"]));

            // The integer is cast without validation, so a value that BIGLogicLogState does not
            // define is kept as it is.
            if (!DBNull.Value.Equals(Reader["STATE"]))
                state = (BIGLogicLogState)Convert.ToInt32(Reader["STATE"]);

            if (!DBNull.Value.Equals(Reader["RESET_USERNAME"]))
                resetName = Conversion.SQLToStr(Convert.ToString(Reader["RESET_USERNAME"]));

            if (!DBNull.Value.Equals(Reader["RESET_TIMESTAMP"]))
                timeStampReset = Convert.ToDateTime(Reader["RESET_TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());

            if (!DBNull.Value.Equals(Reader["RESET_NOTES"]))
                resetNotes = Conversion.SQLToStr(Convert.ToString(Reader["RESET_NOTES"]));

            // A solution time takes precedence over a reset time. The reset time is used only when
            // no solution time was read.
            DateTime resolvedDate;
            if (timeStampSolution > DateTime.MinValue)
                resolvedDate = timeStampSolution;
            else
                resolvedDate = timeStampReset;

            // Example: raised 09:00:00 and solved 10:02:05.6 gives 3725.6 seconds, rounded to
            // 3726. Then 3726 / 60 = 62 minutes, so 1 hour and 2 minutes, and 3726 % 60 = 6
            // seconds. Math.Round rounds an exact .5 to the even second. An end time before the
            // raise time gives negative parts, since integer / and % truncate toward zero.
            if (resolvedDate > DateTime.MinValue)
            {
                // Convert.ToInt32 throws OverflowException when the span in seconds exceeds int
                // range, about 68 years, for example when TIMESTAMP was null and stayed at
                // MinValue.
                int totalSecondsDoorOpenedAlarm = Convert.ToInt32(Math.Round((resolvedDate - timeStamp).TotalSeconds, 0));
                int totalMinutesOpenDoorAlarm = totalSecondsDoorOpenedAlarm / 60;
                alarmPeriodHours = totalMinutesOpenDoorAlarm / 60;
                alarmPeriodMinutes = totalMinutesOpenDoorAlarm % 60;
                alarmPeriodSeconds = totalSecondsDoorOpenedAlarm % 60;
            }
            else
            {
                // Without any resolution time the period is reported as zero rather than measured
                // up to the present.
                alarmPeriodHours = 0;
                alarmPeriodMinutes = 0;
                alarmPeriodSeconds = 0;
            }
        }
    }
}
