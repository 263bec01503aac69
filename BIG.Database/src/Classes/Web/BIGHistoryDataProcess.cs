/*
 * Builds a read-only record of one process run from a SqlDataReader row. The constructor copies
 * each non-NULL column into private fields, and the getters only format those fields. Start and
 * end are offered both as one string from Static.BIG.GetTimeStampWelbeRiaFormat and as separate
 * day and time strings. Value is kept as text and is rewritten in the current culture's number
 * format when it parses as a double. Without setters, an instance made by the parameterless
 * constructor keeps ID 1, ranges 1 and empty text.
 */
using BIG.Database.Classes.Web.Interface;
using BIG.Static;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// COM-visible record of one process run, exposed only through IBIGHistoryDataProcess.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None),
    ComVisible(true)]
    public class BIGHistoryDataProcess : IBIGHistoryDataProcess
    {
        //-------------------------------------------------------
        #region Dati

        private int id = 1;
        /// <summary>
        /// ID has no setter, so only the reader constructor can change it from its default of 1.
        /// </summary>
        public int ID
        {
				get { return this.id; }
        }

        /// <summary>
        /// MinValue marks a missing timestamp. Every string property below returns "" for it rather
        /// than a formatted date.
        /// </summary>
        private DateTime startProcess = System.DateTime.MinValue;

        private DateTime endProcess = System.DateTime.MinValue;

        /// <summary>
        /// Value stays a string even after normalization, so callers get culture-formatted text
        /// rather than a number.
        /// </summary>
        private string _value = "";
        public string Value
        {
            get { return this._value; }
        }

        private string name = "";
        public string Name
        {
            get { return this.name; }
        }

        private int range = 1;
        public int Range
        {
            get { return this.range; }
        }

        private int rangeUM = 1;
        public int RangeUM
        {
            get { return this.rangeUM; }
        }

        public string StartTimeStampAsString
        {
            get
            {
                DateTime _startTimeStamp = System.DateTime.MinValue;
                // Comparing with a fresh MinValue local is the same test as startProcess ==
                // DateTime.MinValue. Any other value is formatted, including midnight.
                if (_startTimeStamp.CompareTo(this.startProcess) == 0)
                    return "";
                else
                    return Static.BIG.GetTimeStampWelbeRiaFormat(this.startProcess, false);
            }
        }

        public string EndTimeStampAsString
        {
            get
            {
                DateTime _endTimeStamp = System.DateTime.MinValue;
                if (_endTimeStamp.CompareTo(this.endProcess) == 0)
                    return "";
                else
                    return Static.BIG.GetTimeStampWelbeRiaFormat(this.endProcess, false);
            }
        }

        public string StartDay
        {
            get
            {
                // In a custom format '/' is the culture's date separator, so "dd/MM/yyyy" follows
                // the current culture's separator while keeping the day-first order.
                DateTime _startTimeStamp = System.DateTime.MinValue;
                if (_startTimeStamp.CompareTo(this.startProcess) == 0)
                    return "";
                else
                    return this.startProcess.ToString("dd/MM/yyyy");
            }
        }

        public string StartTime
        {
            get
            {
                // "HH" is the 24-hour clock, so 2:05:09 in the afternoon shows as "14:05:09".
                DateTime _startTimeStamp = System.DateTime.MinValue;
                if (_startTimeStamp.CompareTo(this.startProcess) == 0)
                    return "";
                else
                    return this.startProcess.ToString("HH:mm:ss");
            }
        }

        public string EndDay
        {
            get
            {
                DateTime _endTimeStamp = System.DateTime.MinValue;
                if (_endTimeStamp.CompareTo(this.endProcess) == 0)
                    return "";
                else
                    return this.endProcess.ToString("dd/MM/yyyy");
            }
        }

        public string EndTime
        {
            get
            {
                DateTime _endTimeStamp = System.DateTime.MinValue;
                if (_endTimeStamp.CompareTo(this.endProcess) == 0)
                    return "";
                else
                    return this.endProcess.ToString("HH:mm:ss");
            }
        }

        #endregion

        //-------------------------------------------------------
        #region cTor
        public BIGHistoryDataProcess() { }

        /// <summary>
        /// Every column read here must be present in the row. NULL values keep the defaults: ID 1,
        /// ranges 1, empty text.
        /// </summary>
        public BIGHistoryDataProcess(ref SqlDataReader Reader)
        {
            // Convert.ToInt32 throws when the column holds something it cannot convert, and then
            // no object is built from the row.
            if (!DBNull.Value.Equals(Reader["ID"]))
                this.id = Convert.ToInt32(Reader["ID"]);

            // The culture argument only matters when the column arrives as a string. A SQL
            // datetime column already comes back as a DateTime and passes through unchanged.
            if (!DBNull.Value.Equals(Reader["StartProcess"]))
                this.startProcess = Convert.ToDateTime(Reader["StartProcess"], Static.BIG.ITCultureInfo());

            if (!DBNull.Value.Equals(Reader["EndProcess"]))
                this.endProcess = Convert.ToDateTime(Reader["EndProcess"], Static.BIG.ITCultureInfo());

            if (!DBNull.Value.Equals(Reader["Name"]))
                this.name = Convert.ToString(Reader["Name"]);

            // Convert.ToString formats numeric columns with the current culture, so a SQL decimal
            // may already arrive as "3,5" before the normalization below.
            if (!DBNull.Value.Equals(Reader["Value"]))
                this._value = Convert.ToString(Reader["Value"]);

            if (!DBNull.Value.Equals(Reader["Range"]))
                this.range = Convert.ToInt32(Reader["Range"]);

            if (!DBNull.Value.Equals(Reader["Range_UM"]))
                this.rangeUM = Convert.ToInt32(Reader["Range_UM"]);

            // d is only used when TryParse succeeds. This step runs after every column is read and
            // touches only _value.
            double d;
            // A '.' is swapped for the current culture's decimal separator before parsing, so
            // "3.50" is read as 3.5 under an Italian culture and saved as "3,5". Text that does
            // not parse stays unchanged.
            if (Double.TryParse(this._value.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out d))
                this._value = d.ToString();

        }
        #endregion
    }
}
