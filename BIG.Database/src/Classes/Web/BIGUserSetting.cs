/*
 * Stores one name/value setting pair. It can be built empty, from two strings, or from the NAME
 * and VALUE columns of the current SqlDataReader row.
 */
#region Using Directives

using System;
using System.Data.SqlClient;
using BIG.Static.Enum;
using BIG.Static;

#endregion

namespace BIG.Database.Classes.Web
{
    public class BIGUserSetting
    {
        public string SettingName
        {
            get { return settingName; }
            set { settingName = value; }
        }
        public string SettingValue
        {
            get { return settingValue; }
            set { settingValue = value; }
        }

        private string settingName = "";
        private string settingValue = "";

        #region Costruttori
        public BIGUserSetting()
        {
        }

        /// <summary>
        /// Both columns are taken through ToString with no Conversion call. A DBNull column leaves
        /// its field as an empty string.
        /// </summary>
        public BIGUserSetting(ref SqlDataReader Reader)
        {
            if (Reader["NAME"].Equals(System.DBNull.Value) == false)
            {
                settingName = Reader["NAME"].ToString();
            }
            if (Reader["VALUE"].Equals(System.DBNull.Value) == false)
            {
                settingValue = Reader["VALUE"].ToString();
            }
        }

        /// <summary>
        /// Arguments are stored as given, so a null Name or Value is kept rather than replaced by
        /// the empty default.
        /// </summary>
        public BIGUserSetting(string Name, string Value)
        {
            settingName = Name;
            settingValue = Value;
        }
        #endregion
    }
}
