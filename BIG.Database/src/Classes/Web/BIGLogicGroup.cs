/*
 * Represents a named group of logic rules read from one data-reader row. The constructor fills ID,
 * name, description and count, and leaves the ID list empty for the caller to assign through
 * LogicIDs. Null columns keep the field defaults.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGLogicGroup
    {
        private int id;
        private string name                 = "";
        private string description          = "";
        /// <summary>
        /// Comes from the LogicCount column and is not derived from logicIDs, so the two are set
        /// independently.
        /// </summary>
        private int logicCount;
        private string logicIDs             = "";

        public int      ID                              { get { return id; } }
        public string   Name                            { get { return name; } }
        public string   Description                     { get { return description; } }
        public int      LogicCount                      { get { return logicCount; } }
        public string   LogicIDs                        { get { return logicIDs; } set { logicIDs = value; } }

        public BIGLogicGroup()
        {
        }

        /// <summary>
        /// Reads the current row only; all four columns must be present in the result set.
        /// </summary>
        public BIGLogicGroup(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id                                          = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["Name"]))
                name                                        = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["Name"]));

            if (!DBNull.Value.Equals(Reader["Description"]))
                description                                 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["Description"]));

            if (!DBNull.Value.Equals(Reader["LogicCount"]))
                logicCount                                  = Convert.ToInt32(Reader["LogicCount"]);
        }
    }
}
