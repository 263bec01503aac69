using System;
using System.Data.SqlClient;

using BIG.Static;


namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// Estensione della classe BIGCustomerStaffSimple con gli ID propri del DB.SYSTEM
    /// </summary>
    public class BIGCustomerStaff : BIGCustomerStaffSimple
    {
        #region Private Attributes
        /// <summary>
        /// Stays 0 when the ID column is DBNull, so 0 means no ID was read.
        /// </summary>
        private int    id;
        private int    idGroup;
        private bool   useCryptography;
        #endregion Private Attributes

        #region Public Attributes

        public int ID                   { get => id;        set => id = value; }
        public DateTime CreationDate    
        {
            get => creationDate;
            set => creationDate = value;
        }
        public int IDGroup              { get => idGroup;   set => idGroup = value; }

        /// <summary>
        /// DateTime.MinValue means no creation date was read, because a DBNull CREATION_DATE leaves
        /// it unchanged.
        /// </summary>
        private DateTime creationDate = DateTime.MinValue;
        #endregion Public Attributes

        /// <summary>
        /// Costruttore di default
        /// </summary>
        public BIGCustomerStaff() : base()
        {
        }

        /// <summary>
        /// Costruttore con estensione della calasse BIGCustomerSimple
        /// </summary>
        /// <param name="customerStaffSimple">Classe da estendere</param>
        public BIGCustomerStaff(BIGCustomerStaffSimple customerStaffSimple) : base(customerStaffSimple)
        {
            
        }



        /// <summary>
        /// Costruttore con lettura del data reader
        /// </summary>
        /// <param name="UseCryptography">Usare la crittografia?</param>
        /// <param name="Reader">Dati</param>
        public BIGCustomerStaff(bool UseCryptography, ref SqlDataReader Reader) : base(UseCryptography ,ref Reader)
        {
            // The base constructor has already read its own columns from the same row. These reads
            // add only the columns of this class, and each is skipped when it is DBNull.
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            // The date is parsed with BIG.BIGCultureInfo, so text values must match that culture's
            // date format.
            if (!System.DBNull.Value.Equals(Reader["CREATION_DATE"]))
                creationDate = Convert.ToDateTime(Reader["CREATION_DATE"],BIG.Static.BIG.BIGCultureInfo());

            if (!System.DBNull.Value.Equals(Reader["ID_GROUP"]))
                idGroup = Convert.ToInt32(Reader["ID_GROUP"]);
        }


       
    }
}
