/*
 * Holds one name/value pair, filled either by the caller or from the current row of a
 * SqlDataReader with NAME and VALUE columns. Both fields start as null, and a database NULL in
 * either column leaves that field null.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Static;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGSetting : IBIGSetting
    {
        private String name;
        private String value;

        //---------------------------------------------------------
        // Properties and Fields
        //---------------------------------------------------------
        public String Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
        public String Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        //---------------------------------------------------------
        /// <summary>
        /// Initialize empty setting
        /// </summary>
        public BIGSetting()
        {
        }

        //---------------------------------------------------------
        /// <summary>
        /// Opzioni prese dalla tabella BIGSETTINGS:
        /// Name, Value
        /// </summary>
        /// <param name="Reader">SqlDataReader</param>
        public BIGSetting(ref SqlDataReader Reader)
        {
            // Each column is checked against DBNull before ToString, so a NULL is skipped rather
            // than turned into text. The reader must already be positioned on a row, and a missing
            // column name makes the indexer throw.
            if (!DBNull.Value.Equals(Reader["NAME"]))
            {
                this.name = Reader["NAME"].ToString();
            }
            if (!DBNull.Value.Equals(Reader["VALUE"]))
            {
                this.value = Reader["VALUE"].ToString();
            }

        }
    }
}
