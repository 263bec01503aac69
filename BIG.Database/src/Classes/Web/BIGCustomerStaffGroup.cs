/*
 * Describe a customer/staff group at two levels. The simple class reads a name and description,
 * decrypting both with AES128 when the caller says the columns are encrypted. The full class runs
 * that base constructor on the same row first, then adds the group ID and the creator user. It
 * also carries a member-ID list that callers fill.
 */
namespace BIG.Database.Classes.Web
{
    using BIG.Static;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using Enum = BIG.Static.Enum;


    /// <summary>
    /// Classe di comodo utilizzata per la creazione dei gruppi utenti/clienti
    /// </summary>
    public class BIGCustomerStaffGroupSimple
    {
        private string name = "";

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string description = "";

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public BIGCustomerStaffGroupSimple()
        { }

        /// <summary>
        /// The useCryptography flag must match how NAME and DESCRIPTION were stored. If it does
        /// not, the ciphertext is kept as text, or plain text is handed to the decryptor.
        /// </summary>
        public BIGCustomerStaffGroupSimple(bool useCryptography, ref SqlDataReader Reader)
        {

            if (useCryptography)
            {
                // The column is decrypted first with the given key, and the result then passes
                // through Conversion.SQLToStr. This mirrors the plain branch below, which applies
                // only SQLToStr.
                if (!DBNull.Value.Equals(Reader["NAME"]))
                    name = Conversion.SQLToStr(Cryptography.DecryptMessage(Enum.CryptographyAlgorithm.AES128, Convert.ToString(Reader["NAME"]), "REPLACE_WITH_KEY"));
                if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                    description = Conversion.SQLToStr(Cryptography.DecryptMessage(Enum.CryptographyAlgorithm.AES128, Convert.ToString(Reader["DESCRIPTION"]), "REPLACE_WITH_KEY"));
            }
            else
            {
                if (!DBNull.Value.Equals(Reader["NAME"]))
                    name = Conversion.SQLToStr(Reader["NAME"].ToString());
                if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                    description = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());

            }
        }
    }

    /// <summary>
    /// Classe di comodo utilizzata per la creazione dei gruppi utenti/clienti
    /// </summary>
    public class BIGCustomerStaffGroup : BIGCustomerStaffGroupSimple
    {
        /// <summary>
        /// This field has no initializer, so it is 0 when the ID column is null.
        /// </summary>
        private int id;

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        private int idUserCreator;

        public int IDCreatorUser
        {
            get { return idUserCreator; }
            set { idUserCreator = value; }
        }

        /// <summary>
        /// This list is not loaded from the reader. It starts empty until a caller fills or
        /// replaces it.
        /// </summary>
        private List<int> customerStaffIds = new List<int>();

        public List<int> CustomerStaffIDs
        {
            get { return customerStaffIds; }
            set { customerStaffIds = value; }
        }

        public BIGCustomerStaffGroup()
        { }

        /// <summary>
        /// The base constructor runs first on the same row. The reader therefore needs NAME,
        /// DESCRIPTION, ID and ID_CREATOR_USER on its current row. The creator ID is stored through
        /// the IDCreatorUser setter.
        /// </summary>
        public BIGCustomerStaffGroup(bool useCryptography, ref SqlDataReader Reader) : base(useCryptography, ref Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["ID_CREATOR_USER"]))
                IDCreatorUser = Convert.ToInt32(Reader["ID_CREATOR_USER"]);
        }
    }

}
