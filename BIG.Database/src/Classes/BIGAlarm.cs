/*
 * Holds one alarm or warning record read from the current row of a SqlDataReader and exposes it
 * through read-only properties. Only the reader constructor fills the fields, so the caller must
 * already have the reader positioned on a row. The parameterless constructor leaves every field at
 * its initial value. Timestamps are kept as DateTime and also offered as text through
 * Static.BIG.GetTimeStampWelbeRiaFormat. The image is kept as raw bytes and turned into an Image
 * only when that property is read.
 */
using BIG.Static;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Classe che rappresenta una singola segnalazione di allarme/avvertimento.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGAlarm : IBIGAlarm
    {
        private string description = "";
        private string environmentDescription = "";
        private string solutionUserName = "";
        /// <summary>
        /// DateTime.MinValue remains when the TIMESTAMP column is NULL, and TimestampAsString
        /// formats it like any other date.
        /// </summary>
        private System.DateTime timeStamp = System.DateTime.MinValue;
        private System.DateTime solutiontimeStamp = System.DateTime.MinValue;
        private string solutionWorkstation = "";
        private string solutionNotes = "";
        private int id = 0;
        /// <summary>
        /// Stays null when the IMAGE column is NULL, which makes the Image property return null.
        /// </summary>
        private byte[] imageByteArray;

        #region PROPRIETÀ

        public int ID
        {
            get { return id; }
        }

        public System.DateTime TimeStamp
        {
            get { return timeStamp; }
        }

        public string TimestampAsString
        {
            get { return Static.BIG.GetTimeStampWelbeRiaFormat(timeStamp, false); }
        }

        public System.DateTime SolutionTimeStamp
        {
            get { return solutiontimeStamp; }
        }

        public string SolutionTimestampAsString
        {
            get { return Static.BIG.GetTimeStampWelbeRiaFormat(solutiontimeStamp, false); }
        }

        public string Description
        {
            get { return description; }
        }

        public string EnvironmentDescription
        {
            get { return environmentDescription; }
        }

        public System.Drawing.Image Image
        {
            // This builds a new Image from the stored bytes on every read; when no IMAGE column
            // was loaded the byte array is null and no image is returned.
            get { return imageByteArray == null ? null : System.Drawing.Image.FromStream(new System.IO.MemoryStream(imageByteArray)); }
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so a caller that writes into it changes
        /// what Image decodes later.
        /// </summary>
        public byte[] ImageByteArray
        {
            get { return imageByteArray; }
        }

        public string SolutionWorkstation
        {
            get { return solutionWorkstation; }
        }

        public string SolutionNotes
        {
            get { return solutionNotes; }
        }

        public string SolutionUserName
        {
            get { return solutionUserName; }
        }
        #endregion


        public BIGAlarm()
        {
            
        }

        /// <summary>
        /// Reads only the current row and checks each column for DBNull, so a NULL leaves that
        /// field's initial value. The two description columns pass through Conversion.SQLToStr,
        /// while USERNAME, PCNAME and NOTES are taken as they come.
        /// </summary>
        public BIGAlarm(ref SqlDataReader Reader)
        {
            if (!Convert.IsDBNull(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!Convert.IsDBNull(Reader["IMAGE"]))
                imageByteArray = (byte[])Reader["IMAGE"];

            if (!Convert.IsDBNull(Reader["DESCRIPTION"]))
                description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));

            if (!Convert.IsDBNull(Reader["DESCRIPTION_ENVIRONMENT"]))
                environmentDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]));

            if (!Convert.IsDBNull(Reader["USERNAME"]))
                solutionUserName = Convert.ToString(Reader["USERNAME"]);

            // Date columns go through Convert.ToDateTime with Static.BIG.ITCultureInfo(), and that
            // culture matters only when the value comes back as text.
            if (!Convert.IsDBNull(Reader["TIMESTAMP"]))
                timeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], Static.BIG.ITCultureInfo());

            if (!Convert.IsDBNull(Reader["TIMESTAMP_SOLUTION"]))
                solutiontimeStamp = Convert.ToDateTime(Reader["TIMESTAMP_SOLUTION"], Static.BIG.ITCultureInfo());

            if (!Convert.IsDBNull(Reader["PCNAME"]))
                solutionWorkstation = Convert.ToString(Reader["PCNAME"]);

            if (!Convert.IsDBNull(Reader["NOTES"]))
                solutionNotes = Convert.ToString(Reader["NOTES"]);
        }
    }
}
