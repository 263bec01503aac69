/*
 * Turns the current row of an open SqlDataReader into a BIGCustomerStaffDB object for the partial
 * BIGQuery class. The object is built with the query object's logger, connection string, trace
 * flag and encryption flag, so it carries the same configuration. Personal text columns are either
 * decrypted with RijndaelManaged or read as plain text, depending on
 * useCryptographyOncustomerStaffData. Identifiers, dates, state and group columns are read the
 * same way in both modes. When the row names an associated user, that user is loaded through
 * GetUserByID, and UpdatePreviousValues runs last on the finished object.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region SimpleCustomerStaffData
        /// <summary>
        /// Reads only the row the reader is already positioned on. It never calls Read, so the
        /// caller must advance the reader first and keeps ownership of it, including closing it.
        /// The reader is never reassigned here despite being passed by ref. Columns are looked up
        /// by name, so the query feeding this method must return every column named below except
        /// NCards, whose absence is tolerated.
        /// </summary>
        public Classes.BIGCustomerStaffDB SimpleCustomerStaffData(ref SqlDataReader Reader)
        {
            Classes.BIGCustomerStaffDB BS;
            // A non-null ID_CREATOR_USER picks the constructor overload that also receives the
            // creator id. A null creator uses the shorter overload, so an object is built either
            // way.
            if (!DBNull.Value.Equals(Reader["ID_CREATOR_USER"]))
                BS = new Classes.BIGCustomerStaffDB(ref _bigLogger, _connectionString, traceActive, useCryptographyOncustomerStaffData, Convert.ToInt32(Reader["ID_CREATOR_USER"]));
            else
                BS = new Classes.BIGCustomerStaffDB(ref _bigLogger, _connectionString, traceActive, useCryptographyOncustomerStaffData);
            // The row must carry a non-null ID. Unlike the guarded columns below, a DBNull here
            // makes Convert.ToInt32 throw InvalidCastException. Every other column leaves its
            // property untouched when null.
            BS.ID = Convert.ToInt32(Reader["ID"]);
            //Se UseCryptographyOnStaffData
            if (useCryptographyOncustomerStaffData)
            {
                // In encrypted mode only ID_TYPE is numeric and read directly. Every text column
                // after it, passwords included, is first decrypted with RijndaelManaged using the
                // same key, and only the decrypted text is passed through SQLToStr.
                if (!DBNull.Value.Equals(Reader["ID_TYPE"]))
                    BS.IDType = Convert.ToInt32(Reader["ID_TYPE"]);
                if (!DBNull.Value.Equals(Reader["SURNAME"]))
                    BS.Surname = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["SURNAME"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["TITLE"]))
                    BS.Title = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["TITLE"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["NAME"]))
                    BS.Name = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["NAME"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["CITY"]))
                    BS.City = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["CITY"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["COMPANY_FUNCTION"]))
                    BS.CompanyFunction = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["COMPANY_FUNCTION"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["COMPANY_NAME"]))
                    BS.CompanyName = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["COMPANY_NAME"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["OFFICE_NAME"]))
                    BS.OfficeName = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["OFFICE_NAME"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["ASSIGNMENT"]))
                    BS.Assignment = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["ASSIGNMENT"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["BIRTHPLACE"]))
                    BS.BirthPlace = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["BIRTHPLACE"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["PLATE1"]))
                    BS.Plate1 = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["PLATE1"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["PLATE2"]))
                    BS.Plate2 = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["PLATE2"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["PLATE3"]))
                    BS.Plate3 = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["PLATE3"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["PLATE4"]))
                    BS.Plate4 = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["PLATE4"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["PHONE_HOME"]))
                    BS.PhonePersonal = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["PHONE_HOME"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["PHONE_OFFICE"]))
                    BS.PhoneWork = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["PHONE_OFFICE"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["MOBILE_PERSONAL"]))
                    BS.MobilePersonal = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["MOBILE_PERSONAL"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["MOBILE_OFFICE"]))
                    BS.MobileWork = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["MOBILE_OFFICE"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["GROUPNAME"]))
                    BS.GroupName = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["GROUPNAME"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["EMAIL_2"]))
                    BS.EmailPersonal = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["EMAIL_2"]), "<APP-KEY-16CHARS>"));
                // In this branch the passwords are decrypted and run through SQLToStr like every
                // other text field, whereas the plain branch stores them exactly as read.
                if (!DBNull.Value.Equals(Reader["PASSWORD"]))
                    BS.Password = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["PASSWORD"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["PASSWORD2"]))
                    BS.Password2 = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["PASSWORD2"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["EMAIL"]))
                    BS.Email = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["EMAIL"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["EMAIL_2"]))
                    BS.EmailPersonal = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["EMAIL_2"]), "<APP-KEY-16CHARS>"));
                if (!DBNull.Value.Equals(Reader["EMAIL_OFFICE"]))
                    BS.EmailWork = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.RijndaelManaged, Convert.ToString(Reader["EMAIL_OFFICE"]), "<APP-KEY-16CHARS>"));
            }
            else
            {
                // Plain mode reads the same set of columns without decryption, and a null column
                // again leaves the matching property untouched. The order of assignments does not
                // matter because each column feeds a different property.
                if (!DBNull.Value.Equals(Reader["ID_TYPE"]))
                    BS.IDType = Convert.ToInt32(Reader["ID_TYPE"]);
                if (!DBNull.Value.Equals(Reader["TITLE"]))
                    BS.Title = Static.Conversion.SQLToStr(Convert.ToString(Reader["TITLE"]));
                if (!DBNull.Value.Equals(Reader["SURNAME"]))
                    BS.Surname = Static.Conversion.SQLToStr(Convert.ToString(Reader["SURNAME"]));
                if (!DBNull.Value.Equals(Reader["NAME"]))
                    BS.Name = Static.Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));
                if (!DBNull.Value.Equals(Reader["CITY"]))
                    BS.City = Static.Conversion.SQLToStr(Convert.ToString(Reader["CITY"]));
                if (!DBNull.Value.Equals(Reader["COMPANY_FUNCTION"]))
                    BS.CompanyFunction = Static.Conversion.SQLToStr(Convert.ToString(Reader["COMPANY_FUNCTION"]));
                if (!DBNull.Value.Equals(Reader["COMPANY_NAME"]))
                    BS.CompanyName = Static.Conversion.SQLToStr(Convert.ToString(Reader["COMPANY_NAME"]));
                if (!DBNull.Value.Equals(Reader["OFFICE_NAME"]))
                    BS.OfficeName = Static.Conversion.SQLToStr(Convert.ToString(Reader["OFFICE_NAME"]));
                if (!DBNull.Value.Equals(Reader["ASSIGNMENT"]))
                    BS.Assignment = Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSIGNMENT"]));
                if (!DBNull.Value.Equals(Reader["BIRTHPLACE"]))
                    BS.BirthPlace = Static.Conversion.SQLToStr(Convert.ToString(Reader["BIRTHPLACE"]));
                if (!DBNull.Value.Equals(Reader["PLATE1"]))
                    BS.Plate1 = Static.Conversion.SQLToStr(Convert.ToString(Reader["PLATE1"]));
                if (!DBNull.Value.Equals(Reader["PLATE2"]))
                    BS.Plate2 = Static.Conversion.SQLToStr(Convert.ToString(Reader["PLATE2"]));
                if (!DBNull.Value.Equals(Reader["PLATE3"]))
                    BS.Plate3 = Static.Conversion.SQLToStr(Convert.ToString(Reader["PLATE3"]));
                if (!DBNull.Value.Equals(Reader["PLATE4"]))
                    BS.Plate4 = Static.Conversion.SQLToStr(Convert.ToString(Reader["PLATE4"]));
                if (!DBNull.Value.Equals(Reader["PHONE_HOME"]))
                    BS.PhonePersonal = Static.Conversion.SQLToStr(Convert.ToString(Reader["PHONE_HOME"]));
                if (!DBNull.Value.Equals(Reader["PHONE_OFFICE"]))
                    BS.PhoneWork = Static.Conversion.SQLToStr(Convert.ToString(Reader["PHONE_OFFICE"]));
                if (!DBNull.Value.Equals(Reader["MOBILE_PERSONAL"]))
                    BS.MobilePersonal = Static.Conversion.SQLToStr(Convert.ToString(Reader["MOBILE_PERSONAL"]));
                if (!DBNull.Value.Equals(Reader["MOBILE_OFFICE"]))
                    BS.MobileWork = Static.Conversion.SQLToStr(Convert.ToString(Reader["MOBILE_OFFICE"]));
                if (!DBNull.Value.Equals(Reader["GROUPNAME"]))
                    BS.GroupName = Static.Conversion.SQLToStr(Convert.ToString(Reader["GROUPNAME"].ToString()));
                // PASSWORD and PASSWORD2 are copied as raw strings without SQLToStr, so whatever
                // SQLToStr applies to the other text fields is not applied to them in plain mode.
                if (!DBNull.Value.Equals(Reader["PASSWORD"]))
                    BS.Password = Convert.ToString(Reader["PASSWORD"]);
                if (!DBNull.Value.Equals(Reader["PASSWORD2"]))
                    BS.Password2 = Convert.ToString(Reader["PASSWORD2"]);
                if (!DBNull.Value.Equals(Reader["EMAIL"]))
                    BS.Email = Static.Conversion.SQLToStr(Convert.ToString(Reader["EMAIL"].ToString()));
                if (!DBNull.Value.Equals(Reader["EMAIL_2"]))
                    BS.EmailPersonal = Static.Conversion.SQLToStr(Convert.ToString(Reader["EMAIL_2"].ToString()));
                if (!DBNull.Value.Equals(Reader["EMAIL_OFFICE"]))
                    BS.EmailWork = Static.Conversion.SQLToStr(Convert.ToString(Reader["EMAIL_OFFICE"].ToString()));
            }
            // From here on the columns are read identically whatever the encryption setting,
            // because these values are never passed through DecryptMessage.
            if (!DBNull.Value.Equals(Reader["ID_PHOTO"]))
                BS.IdPhoto = Convert.ToInt32(Reader["ID_PHOTO"]);
            if (!DBNull.Value.Equals(Reader["DATE_OF_BIRTH"]))
                BS.DateOfBirth = Convert.ToDateTime(Reader["DATE_OF_BIRTH"]);
            // NCards is wrapped in a try because the column may be missing from the result set.
            // The SqlDataReader indexer throws IndexOutOfRangeException for an unknown column
            // name, and the empty catch then leaves NCards at its default. Any conversion error on
            // this column is swallowed the same way.
            try
            {
                if (!DBNull.Value.Equals(Reader["NCards"]))
                    BS.NCards = Convert.ToInt32(Reader["NCards"]);
            }
            catch { };
            // USERNAME goes into UserNameEdit as raw text, without SQLToStr.
            if (!DBNull.Value.Equals(Reader["USERNAME"]))
                BS.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            // Convert.ToDateTime consults the ITCultureInfo provider only when the column arrives
            // as text. A value already typed as DateTime is returned unchanged, so the culture
            // affects only string timestamps.
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                BS.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], Static.BIG.ITCultureInfo());
            // STATE_PERSON is stored as text and mapped to the state enum by
            // CustomerStaffStateFromString.
            if (!DBNull.Value.Equals(Reader["STATE_PERSON"]))
                BS.State = Static.StringToEnum.CustomerStaffStateFromString(Convert.ToString(Reader["STATE_PERSON"]));
            // ID_GROUP and ID_USER are converted through their string form, so Convert.ToInt32
            // parses text. For example, an int column holding 42 becomes "42" and then 42 again,
            // while text that is not an integer throws FormatException.
            if (!DBNull.Value.Equals(Reader["ID_GROUP"]))
                BS.IDGroup = Convert.ToInt32(Reader["ID_GROUP"].ToString());
            if (!DBNull.Value.Equals(Reader["ID_USER"]))
                BS.IDUserAssociated = Convert.ToInt32(Reader["ID_USER"].ToString());
            // The associated user is looked up only for a positive id. With a null ID_USER this
            // method never assigns IDUserAssociated, so the test then sees whatever value the
            // constructor left.
            if (BS.IDUserAssociated > 0)
            {
                BIG.Database.Classes.BIGUserDB U;
                // If GetUserByID returns false, UserAssociated is not assigned and keeps its
                // constructed value instead of being cleared.
                if (GetUserByID(BS.IDUserAssociated, out U))
                    BS.UserAssociated = U;
            }    
            // This call comes after every assignment, including UserAssociated, so it runs on the
            // fully populated object. Any property assigned after this line would not yet be set
            // when it runs.
            BS.UpdatePreviousValues();
            return BS;
        }
        #endregion
    }
}
