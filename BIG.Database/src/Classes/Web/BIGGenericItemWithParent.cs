/*
 * Has the same shape as the generic item plus a parent ID, filled either from an SqlDataReader row
 * or by the three-argument constructor. COM callers see it only through IBIGGenericItemWithParent.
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
    public class BIGGenericItemWithParent : Interface.IBIGGenericItemWithParent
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

        private int id = -1;
        /// <summary>
        /// Both id and idParent default to -1 and keep that value when their column is DBNull, so a
        /// row with a null ID_PARENT reports IDParent as -1.
        /// </summary>
        private int idParent = -1;
        private string name = "";

        #region Costruttori
        public BIGGenericItemWithParent() { }

        /// <summary>
        /// Reads ID, ID_PARENT and NAME from the current row. Each column must exist in the result
        /// set, and a DBNull column leaves its field at the initializer value.
        /// </summary>
        public BIGGenericItemWithParent(ref SqlDataReader Reader)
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
        }

        /// <summary>
        /// Arguments go into the fields unchanged, without the Conversion.SQLToStr step applied to
        /// NAME on the reader path.
        /// </summary>
        public BIGGenericItemWithParent(int ID, int IDParent, string Name)
        {
            id = ID;
            name = Name;
            idParent = IDParent;
        }
        #endregion
    }
}
