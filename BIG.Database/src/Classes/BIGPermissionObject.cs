/*
 * Holds one permission entry for an object, read from a data-reader row: the object ID, whether
 * access is granted, whether it is read-only and the permission kind.
 */
using BIG.Static;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGPermissionObject : IBIGPermissionObject
    {
        /// <summary>
        /// These defaults apply when a column is NULL: object -1, permission granted, not
        /// read-only, and the zero value of PermissionKind.
        /// </summary>
        private int objectID = -1;
        private bool permission = true;
        private bool onlyRead;
        private BIG.Static.Enum.PermissionKind permissionKind;

        public int ObjectID
        {
            get { return objectID; }
        }

        public bool Permission
        {
            get { return permission; }
        }

        public bool ReadOnly
        {
            get { return onlyRead; }
        }

        public BIG.Static.Enum.PermissionKind PermissionKind
        {
            get { return permissionKind; }
        }

        public BIGPermissionObject()
        {
            
        }

        public BIGPermissionObject(ref SqlDataReader Reader)
        {
            if (!Convert.IsDBNull(Reader["ObjectID"]))
                objectID = Convert.ToInt32(Reader["ObjectID"]);

            // Both flags are read as text and turned into bool by
            // Conversion.GetBoolFromObjectValue.
            if (!Convert.IsDBNull(Reader["Permission"]))
                permission = Conversion.GetBoolFromObjectValue(Reader["Permission"].ToString());

            if (!Convert.IsDBNull(Reader["ReadOnly"]))
                onlyRead = Conversion.GetBoolFromObjectValue(Reader["ReadOnly"].ToString());

            if (!Convert.IsDBNull(Reader["PermissionKind"]))
                permissionKind = (BIG.Static.Enum.PermissionKind)Convert.ToInt32(Reader["PermissionKind"]);
        }


    }
}
