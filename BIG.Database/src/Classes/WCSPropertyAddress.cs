/*
 * Holds one property name, instance GUID and address as text, filled either by the caller or from
 * the current row of a SqlDataReader with PROPERTY, INSTANCEGUID and ADDRESS columns. Unlike
 * BIGSetting, the fields start as empty strings, so a database NULL leaves an empty string rather
 * than null.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    public class WCSPropertyAddress
    {
        private String property = "";
        private String instanceGUID = "";
        private String address = "";

        public String Property
        {
            get { return this.property; }
            set { this.property = value; }
        }
        public String Address
        {
            get { return this.address; }
            set { this.address = value; }
        }
        public String InstanceGUID
        {
            get { return this.instanceGUID; }
            set { this.instanceGUID = value; }
        }

        /// <summary>
        /// Initialize empty property address
        /// </summary>
        public WCSPropertyAddress()
        {
        }
        /// <param name="Reader">SqlDataReader</param>
        public WCSPropertyAddress(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["PROPERTY"]))
            {
                this.property = Reader["PROPERTY"].ToString();
            }
            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
            {
                // The GUID is kept as the ToString text of the column value and is not parsed into
                // a Guid.
                this.instanceGUID = Reader["INSTANCEGUID"].ToString();
            }
            if (!DBNull.Value.Equals(Reader["ADDRESS"]))
            {
                this.address = Reader["ADDRESS"].ToString();
            }
        }
    }
}
