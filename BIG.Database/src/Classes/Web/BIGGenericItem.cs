/*
 * Holds an integer ID and a name, either assigned directly or copied from the current row of an
 * SqlDataReader. ClassInterfaceType.None means COM clients reach it only through IBIGGenericItem.
 */
#region Using Directives

using System;
using System.Data.SqlClient;
using BIG.Static.Enum;
using BIG.Static;

#endregion

namespace BIG.Database.Classes.Web
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGGenericItem : Interface.IBIGGenericItem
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

        /// <summary>
        /// The ID stays -1 when the default constructor is used or when the ID column holds DBNull.
        /// </summary>
        private int id = -1;
        private string name = "";

        #region Costruttori
        public BIGGenericItem() { }

        /// <summary>
        /// The reader must already be positioned on a row whose result set contains both ID and
        /// NAME. NAME also passes through Conversion.SQLToStr.
        /// </summary>
        public BIGGenericItem(ref SqlDataReader Reader)
        {
            if (Reader["ID"].Equals(System.DBNull.Value) == false)
            {
                id = Convert.ToInt32(Reader["ID"]);
            }
            if (Reader["NAME"].Equals(System.DBNull.Value) == false)
            {
                name = Conversion.SQLToStr(Reader["NAME"].ToString());
            }
        }

        public BIGGenericItem(int ID, string Name)
        {
            id = ID;
            name = Name;
        }
        #endregion
    }
}
