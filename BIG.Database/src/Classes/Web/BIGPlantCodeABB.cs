/*
 * Copies a plant code row into an id, instance GUID, code and description. Here ID has a setter,
 * so objects can also be built by hand with the parameterless constructor and filled through the
 * properties.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGPlantCodeABB
    {
        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        private string instanceguid = "";
        public string InstanceGUID
        {
            get { return instanceguid; }
            set { instanceguid = value; }
        }

        private string code = "";
        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        private string description = "";
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public BIGPlantCodeABB()
        {
        }

        /// <summary>
        /// Reads only the current row. Each of the four columns is skipped when null, leaving 0 or
        /// an empty string, and a column missing from the query makes the indexer throw.
        /// </summary>
        public BIGPlantCodeABB(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
                instanceguid = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["INSTANCEGUID"]));
            if (!DBNull.Value.Equals(Reader["CODE"]))
                code = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["CODE"]));
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                description = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));
        }
    }
}
