/*
 * Holds one emergency lamp read from a SqlDataReader row: ID, name, location text, first
 * parameter, autonomy, group count and device ID. Text columns pass through Conversion.SQLToStr
 * and numeric ones through Convert.ToInt32. Any DBNull column leaves its field at the initializer.
 * GroupIDs is not read from the reader; only its setter fills it.
 */
using System;
using System.Data.SqlClient;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Database.Classes.Web
{
    public class BIGEmergencyLamp
    {
        int id;
        string name = "";
        string ubication = "";
        string param1 = "";
        string groupIds = "";
        /// <summary>
        /// Autonomy and idDevice stay -1 when their column is NULL, so a 0 from the database and a
        /// missing value can be told apart.
        /// </summary>
        int autonomy = -1;
        /// <summary>
        /// Read from the GroupCount column; stays 0 when that column is NULL.
        /// </summary>
        int groupCount = 0;
        int idDevice = -1;

        public int ID
        {
            get
            {
                return id;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
        }
        public string Ubication
        {
            get
            {
                return ubication;
            }
        }

        public string Param1
        {
            get
            {
                return param1;
            }
        }

        public string GroupIDs
        {
            get
            {
                return groupIds;
            }
            set
            {
                groupIds = value;
            }
        }

        public int GroupCount
        {
            get
            {
                return groupCount;
            }
        }
        public int Autonomy
        {
            get
            {
                return autonomy;
            }
        }

        public int IdDevice
        {
            get
            {
                return idDevice;
            }
        }

        public BIGEmergencyLamp()
        {

        }

        /// <summary>
        /// The reader must be on a row and must expose every named column, including GroupCount, or
        /// the indexer throws before the object is complete.
        /// </summary>
        public BIGEmergencyLamp(ref SqlDataReader Reader)
        {
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!System.DBNull.Value.Equals(Reader["NAME"]))
                name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));

            if (!System.DBNull.Value.Equals(Reader["UBICATION"]))
                ubication = Conversion.SQLToStr(Convert.ToString(Reader["UBICATION"]));

            if (!System.DBNull.Value.Equals(Reader["PARAM1"]))
                param1 = Conversion.SQLToStr(Convert.ToString(Reader["PARAM1"]));

            if (!System.DBNull.Value.Equals(Reader["AUTONOMY"]))
                autonomy = Convert.ToInt32(Reader["AUTONOMY"]);

            if (!System.DBNull.Value.Equals(Reader["GroupCount"]))
                groupCount = Convert.ToInt32(Reader["GroupCount"]);

            if (!System.DBNull.Value.Equals(Reader["ID_DEVICE"]))
                idDevice = Convert.ToInt32(Reader["ID_DEVICE"]);
        }
    }
}
