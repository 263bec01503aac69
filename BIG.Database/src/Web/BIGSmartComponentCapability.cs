/*
 * Holds a read-only capability that is filled from the current row of a data reader. Each column
 * that holds DBNull keeps its default: 0 for the ID and "" for the text values. The parameterless
 * constructor leaves every value at these defaults.
 */
using BIG.Static;
using System;
using System.Data.SqlClient;

namespace BIG.Database.Web
{
    public class BIGSmartComponentCapability
    {
        public int ID
        {
            get { return id; }
        }
        public string Description
        {
            get { return description; }
        }
        public string NameProperty
        {
            get { return nameProperty; }
        }
        public string HiLevelDataFormat
        {
            get { return hiLevelDataFormat; }
        }

        private int id;
        private string description = "";
        private string nameProperty = "";
        private string hiLevelDataFormat = "";

        public BIGSmartComponentCapability()
        {
        }

        /// <summary>
        /// The reader must already be on a row. It is only read here, never advanced or closed.
        /// </summary>
        public BIGSmartComponentCapability(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));
            if (!DBNull.Value.Equals(Reader["NAME_PROPERTY"]))
                nameProperty = Conversion.SQLToStr(Convert.ToString(Reader["NAME_PROPERTY"]));
            if (!DBNull.Value.Equals(Reader["HILEVELDATAFORMAT"]))
                hiLevelDataFormat = Conversion.SQLToStr(Convert.ToString(Reader["HILEVELDATAFORMAT"]));
        }

    }
}
