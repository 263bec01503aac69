/*
 * Device entity holding an id, a name and a string-to-string property map. The reader constructor
 * fills only ID and Name, and takes Name from the DESCRIPTION column.
 */
using System;
using System.Collections.Generic;
using BIG.Static;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGSiboDevice
    {
        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        private string name = "";
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Starts empty and is never loaded from the row; the setter replaces the whole dictionary,
        /// so a caller can also set it to null.
        /// </summary>
        private Dictionary<string, string> propertyState = new Dictionary<string, string>();
        public Dictionary<string, string> PropertyState
        {
            get { return propertyState; }
            set { propertyState = value; }
        }

        public BIGSiboDevice()
        {
        }

        public BIGSiboDevice(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                name = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));
        }
    }
}
