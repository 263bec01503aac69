/*
 * Carries a parent-linked item together with a screen name, a screen image ID and format, and a
 * related environment ID. Values come from one SqlDataReader row or are set through the
 * properties. Unlike the two simpler item classes, it is not marked COM-visible and implements no
 * interface. Each column is checked for DBNull before conversion, so null columns leave the field
 * initializers in place.
 */
#region Using Directives

using System;
using System.Data.SqlClient;
using BIG.Static.Enum;
using BIG.Static;

#endregion

namespace BIG.Database.Classes.Web
{
    public class BIGGenericItemWithParentAndImage
    {
        public int ID
        {
            get { return id; }
            set { id = value; }
        }
        public int IDParent
        {
            get { return idParent; }
            set { idParent = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string ScreenName
        {
            get { return screenName; }
            set { screenName = value; }
        }
        public int IDScreenImage
        {
            get { return idScreenImage; }
            set { idScreenImage = value; }
        }
        public string FormatScreenImage
        {
            get { return formatScreenImage; }
            set { formatScreenImage = value; }
        }
        public int IDReleatedEnvironment
        {
            get
            {
                return idReleatedEnvironment;
            }

            set
            {
                idReleatedEnvironment = value;
            }
        }

        private int id = -1;
        private int idParent = -1;
        private string name = "";
        private string screenName = "";
        /// <summary>
        /// idScreenImage and idReleatedEnvironment have no initializer, so a DBNull column leaves
        /// them at 0 rather than the -1 used for id and idParent.
        /// </summary>
        private int idScreenImage;
        private string formatScreenImage = "";
        private int idReleatedEnvironment;

        #region Costruttori
        public BIGGenericItemWithParentAndImage() { }

        /// <summary>
        /// All seven columns, ID_ENVIRONMENT included, must be in the result set, because the
        /// indexer is read for each one before its null check.
        /// </summary>
        public BIGGenericItemWithParentAndImage(ref SqlDataReader Reader)
        {
            if (Reader["ID"].Equals(System.DBNull.Value) == false)
            {
                id = Convert.ToInt32(Reader["ID"]);
            }
            if (Reader["ID_PARENT"].Equals(System.DBNull.Value) == false)
            {
                idParent = Convert.ToInt32(Reader["ID_PARENT"]);
            }
            if (Reader["NAME"].Equals(System.DBNull.Value) == false)
            {
                name = Conversion.SQLToStr(Reader["NAME"].ToString());
            }
            if (Reader["SCREEN_NAME"].Equals(System.DBNull.Value) == false)
            {
                screenName = Conversion.SQLToStr(Reader["SCREEN_NAME"].ToString());
            }
            if (Reader["ID_SCREEN_IMAGE"].Equals(System.DBNull.Value) == false)
            {
                // ID_SCREEN_IMAGE is converted through its text form, so Convert.ToInt32 parses a
                // string under the current culture instead of converting the raw value as the
                // other integer columns do.
                idScreenImage = Convert.ToInt32(Reader["ID_SCREEN_IMAGE"].ToString());
            }
            if (Reader["FORMAT_SCREEN_IMAGE"].Equals(System.DBNull.Value) == false)
            {
                formatScreenImage = Conversion.SQLToStr(Reader["FORMAT_SCREEN_IMAGE"].ToString());
            }
            if (Reader["ID_ENVIRONMENT"].Equals(System.DBNull.Value) == false)
            {
                idReleatedEnvironment = Convert.ToInt32(Reader["ID_ENVIRONMENT"]);
            }
        }
        #endregion
    }
}
