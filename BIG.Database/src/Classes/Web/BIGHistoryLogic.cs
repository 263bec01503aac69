/*
 * Holds one logic-history row read from a SqlDataReader and exposes it read-only through the
 * COM-visible IBIGHistoryLogic interface. The reader constructor copies each non-NULL column and
 * leaves the initializer values otherwise. Day and Time format the stored timestamp on each read.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes.Web
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGHistoryLogic : BIG.Database.Classes.Web.Interface.IBIGHistoryLogic
    {
        public int ID
        {
            get { return id; }
        }

        public int Kind
        {
            get { return kind; }
        }

        /// <summary>
        /// There is no guard for a missing timestamp. A NULL TIMESTAMP leaves DateTime.MinValue, so
        /// Day returns 01/01/0001 and Time returns 00:00:00, with "/" and ":" following the current
        /// culture's separators.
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

        /// <summary>
        /// false when VALUE is NULL, so a missing value cannot be told apart from a false one.
        /// </summary>
        public bool EvaluationValue
        {
            get
            {
                return evaluationValue;
            }
        }

        private string description = "";
        private string environmentDescription = "";
        private string roomNumber = "";
        private DateTime timeStamp = DateTime.MinValue;
        private int id;
        private int kind;
        private bool evaluationValue;

        public BIGHistoryLogic()
        {
        }

        /// <summary>
        /// Reads the current row of a reader the caller has already advanced. Every named column,
        /// including "Kind", must be present in the result set.
        /// </summary>
        public BIGHistoryLogic(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                this.id = Convert.ToInt32(Reader["ID"]);
            if (!System.DBNull.Value.Equals(Reader["Kind"]))
                this.kind = Convert.ToInt32(Reader["Kind"]);
            if (!System.DBNull.Value.Equals(Reader["DESCRIPTION"]))
                this.description = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));
            if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"]))
                this.environmentDescription = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]));
            if (!System.DBNull.Value.Equals(Reader["TIMESTAMP"]))
                this.timeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], Static.BIG.ITCultureInfo());
            if (!System.DBNull.Value.Equals(Reader["N_ROOM"]))
                this.roomNumber = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["N_ROOM"]));
            // Converted from the column's string form through GetBoolFromObjectValue.
            if (!System.DBNull.Value.Equals(Reader["VALUE"]))
                this.evaluationValue = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["VALUE"].ToString());
        }
    }
}
