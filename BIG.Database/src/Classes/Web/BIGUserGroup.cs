/*
 * Represents a user group with an ID, name and description read from one SqlDataReader row, plus a
 * user ID list that callers assign. The Description and UsersIDs setters pass values through
 * Conversion.DelphiValueToString. The reader path and the Name setter store text unchanged.
 */
#region Using Directives

using System;
using System.Data.SqlClient;
using BIG.Static.Enum;
using BIG.Static;

#endregion

namespace BIG.Database.Classes.Web
{
    public class BIGUserGroup
    {
        public int ID
        {
            get { return id; }
            set { id = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = Conversion.DelphiValueToString(value);
            }
        }
        public string UsersIDs
        {
            get
            {
                return usersIDs;
            }
            set
            {
                usersIDs = Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// ID utenti associati al gruppo (non letti dal database, valorizzati solo tramite assegnazione)
        /// </summary>
        private string usersIDs = "";
        /// <summary>
        /// These fields have no initializers, so name and description are null after the default
        /// constructor or when their column is DBNull, while usersIDs starts empty.
        /// </summary>
        private int id;
        private string name;
        private string description;

        #region Costruttori
        public BIGUserGroup() { }

        /// <summary>
        /// The column names differ from the property names: NAME_GROUP and DESCRIPTION_GROUP must
        /// both be present in the result set.
        /// </summary>
        public BIGUserGroup(ref SqlDataReader Reader)
        {
            if (Reader["ID"].Equals(System.DBNull.Value) == false)
            {
                id = Convert.ToInt32(Reader["ID"]);
            }
            if (Reader["NAME_GROUP"].Equals(System.DBNull.Value) == false)
            {
                name = Convert.ToString(Reader["NAME_GROUP"]);
            }
            if (Reader["DESCRIPTION_GROUP"].Equals(System.DBNull.Value) == false)
            {
                description = Convert.ToString(Reader["DESCRIPTION_GROUP"]);
            }
        }
        #endregion
    }
}
