/*
 * Holds one group record for the web layer as plain read/write properties: an ID, an instance
 * GUID, an index, a name, a description, a kind and a default flag. It can be created empty or
 * filled from the current row of a SqlDataReader.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    using BIG.Shared.Classes;
    using BIG.Static;
    public class BIGABBMacGroups
    {
        private int id;
        private string instanceGuid = "";
        private int index;
        private string name = "";
        private string description = "";
        /// <summary>
        /// If KIND is never read, this stays at the enum's zero value.
        /// </summary>
        private global::BIG.Static.Enum.MAC_TimeSlotsGroupsKind kind;
        private bool defaultValue = false;

        public int ID
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        public string InstanceGUID
        {
            get
            {
                return instanceGuid;
            }

            set
            {
                instanceGuid = value;
            }
        }

        public int Index
        {
            get
            {
                return index;
            }

            set
            {
                index = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
            }
        }

        public global::BIG.Static.Enum.MAC_TimeSlotsGroupsKind Kind
        {
            get
            {
                return kind;
            }

            set
            {
                kind = value;
            }
        }

        public bool Default
        {
            get
            {
                return defaultValue;
            }

            set
            {
                defaultValue = value;
            }
        }

        public BIGABBMacGroups()
        {

        }

        /// <summary>
        /// The reader must already be positioned on a row and must expose all seven columns;
        /// reading a column name the reader lacks throws IndexOutOfRangeException. The reader is
        /// taken by ref but is never reassigned.
        /// </summary>
        public BIGABBMacGroups(ref SqlDataReader Reader)
        {
            // Each column is checked for DBNull first. A NULL column leaves its field at the
            // initial value: 0 for numbers, an empty string for text, false for the default flag.
            if (!DBNull.Value.Equals(Reader["ID"]))
            {
                id = Convert.ToInt32(Reader["ID"]);
            }

            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
            {
                instanceGuid = Reader["INSTANCEGUID"].ToString();
            }

            if (!DBNull.Value.Equals(Reader["INDEX"]))
            {
                index = Convert.ToInt32(Reader["INDEX"]);
            }

            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
            {
                description = Reader["DESCRIPTION"].ToString();
            }

            if (!DBNull.Value.Equals(Reader["NAME"]))
            {
                name = Reader["NAME"].ToString();
            }

            if (!DBNull.Value.Equals(Reader["KIND"]))
            {
                // The integer is cast straight to the enum, so a stored number outside the defined
                // members is kept as is without an error.
                kind = (global::BIG.Static.Enum.MAC_TimeSlotsGroupsKind)Convert.ToInt32(Reader["KIND"]);
            }

            if (!DBNull.Value.Equals(Reader["DEFAULT"]))
            {
                // The DEFAULT column is turned into a bool by Conversion.GetBoolFromObjectValue
                // rather than by a direct cast.
                defaultValue = Conversion.GetBoolFromObjectValue(Reader["DEFAULT"]);
            }
        }
    }
}
