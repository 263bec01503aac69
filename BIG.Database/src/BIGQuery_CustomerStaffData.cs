/*
 * Builds one BIGCustomerStaffDB object from the current row of a SqlDataReader, copying each
 * column into the matching property and skipping any column that holds DBNull. The instance flag
 * useCryptographyOncustomerStaffData picks one of two mapping blocks. When it is set, most text
 * columns and the photo bytes are decrypted with the Rfc2898 algorithm before they are assigned;
 * when it is not, the stored values are copied as they are. The two password columns are decrypted
 * in both modes, and a shared tail of columns is read the same way in both. The associated user is
 * then loaded through GetUserByID, and UpdatePreviousValues runs before the object is returned, so
 * the reader must already be positioned on a row.
 */
#region using
using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using System.Data.SqlClient;
#endregion using
using BIG.Database.Classes;
using System.Security.Cryptography;

namespace BIG.Database
{
    public partial class BIGQuery
    {

        /// <summary>
        /// Procedura per impostare le proprietà dell'oggeto BIGCustomerStaffDB a seconda dei dati, prende in ingresso un reader
        /// </summary>
        /// <param name="Reader"></param>
        /// <returns></returns>
        public Classes.BIGCustomerStaffDB CustomerStaffData(ref SqlDataReader Reader)
        {
            // Declared without an initializer; each branch of the following if assigns it, so it
            // is definitely assigned before its first use.
            Classes.BIGCustomerStaffDB objBIGCustomerStaffDB;

            // Picks the constructor overload. When ID_CREATOR_USER holds a value, its integer is
            // passed as an extra argument; when it is DBNull, the shorter overload is used. Both
            // overloads get this query's logger by ref, plus its connection string, trace flag and
            // cryptography flag.
            if (!DBNull.Value.Equals(Reader["ID_CREATOR_USER"]))
            {
                //creo
                objBIGCustomerStaffDB = new BIGCustomerStaffDB(ref this._bigLogger, this._connectionString, this.traceActive, this.useCryptographyOncustomerStaffData, Convert.ToInt32(Reader["ID_CREATOR_USER"]));
            }
            else
            {
                //creo
                objBIGCustomerStaffDB = new BIGCustomerStaffDB(ref this._bigLogger, this._connectionString, this.traceActive, this.useCryptographyOncustomerStaffData);
            }

            // ID is read without a DBNull check, and Convert.ToInt32 throws InvalidCastException
            // for DBNull.Value. The query feeding this method must therefore always return a
            // non-null ID.
            objBIGCustomerStaffDB.ID = Convert.ToInt32(Reader["ID"]);
            // The ITCultureInfo provider only matters if the column arrives as a string. A value
            // that is already a DateTime is returned unchanged by Convert.ToDateTime.
            if (!DBNull.Value.Equals(Reader["CREATION_DATE"])) { objBIGCustomerStaffDB.CreationDate = Convert.ToDateTime(Reader["CREATION_DATE"], BIG.Static.BIG.ITCultureInfo()); }
            if (!DBNull.Value.Equals(Reader["ID_TYPE"])) { objBIGCustomerStaffDB.IDType = Convert.ToInt32(Reader["ID_TYPE"]); }
            // The passwords are decrypted whatever useCryptographyOncustomerStaffData says, so the
            // stored password columns are expected in encrypted form in both modes. Each value is
            // decrypted first and then passed through SQLToStr.
            if (!DBNull.Value.Equals(Reader["PASSWORD"])) { objBIGCustomerStaffDB.Password = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["PASSWORD"]), "CRYPTO_KEY_PLACEHOLDER")); }
            if (!DBNull.Value.Equals(Reader["PASSWORD2"])) { objBIGCustomerStaffDB.Password2 = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["PASSWORD2"]), "CRYPTO_KEY_PLACEHOLDER")); }

            // The flag belongs to this BIGQuery instance, not to the row. Every row read through
            // it is treated the same way, so a row stored under the other setting is copied in its
            // stored form.
            if (this.useCryptographyOncustomerStaffData)
            {
                #region Cryptography (true)
                // Pattern for the encrypted text columns: read as a string, decrypt, then wrap in
                // SQLToStr. CAP, the phone, mobile, fax and email columns, VAT, FISCAL and
                // NDOCUMENT skip SQLToStr, here and in the plain block alike. When adding a
                // column, apply SQLToStr the same way in both blocks.
                if (!DBNull.Value.Equals(Reader["TITLE"])) { objBIGCustomerStaffDB.Title = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["TITLE"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["SURNAME"])) { objBIGCustomerStaffDB.Surname = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["SURNAME"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["NAME"])) { objBIGCustomerStaffDB.Name = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["NAME"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["ADDRESS"])) { objBIGCustomerStaffDB.Address = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["ADDRESS"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["CITY"])) { objBIGCustomerStaffDB.City = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["CITY"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["PROVINCE"])) { objBIGCustomerStaffDB.Province = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["PROVINCE"]), "CRYPTO_KEY_PLACEHOLDER")); }
                // CAP is decrypted but not passed through SQLToStr, matching the plain block at
                // its CAP line.
                if (!DBNull.Value.Equals(Reader["CAP"])) { objBIGCustomerStaffDB.Cap = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["CAP"]), "CRYPTO_KEY_PLACEHOLDER"); }
                if (!DBNull.Value.Equals(Reader["COMPANY_FUNCTION"])) { objBIGCustomerStaffDB.CompanyFunction = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["COMPANY_FUNCTION"]), "CRYPTO_KEY_PLACEHOLDER")); }
                // The phone, mobile, fax and email groups are decrypted and assigned directly. The
                // column names do not match the property names one to one: PHONE_HOME maps to
                // PhonePersonal, PHONE_OFFICE to PhoneWork, and EMAIL_2 to EmailPersonal.
                if (!DBNull.Value.Equals(Reader["PHONE"])) { objBIGCustomerStaffDB.Phone = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["PHONE"]), "CRYPTO_KEY_PLACEHOLDER"); }
                if (!DBNull.Value.Equals(Reader["PHONE_HOME"])) { objBIGCustomerStaffDB.PhonePersonal = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["PHONE_HOME"]), "CRYPTO_KEY_PLACEHOLDER"); }
                if (!DBNull.Value.Equals(Reader["PHONE_OFFICE"])) { objBIGCustomerStaffDB.PhoneWork = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["PHONE_OFFICE"]), "CRYPTO_KEY_PLACEHOLDER"); }
                if (!DBNull.Value.Equals(Reader["MOBILE"])) { objBIGCustomerStaffDB.Mobile = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["MOBILE"]), "CRYPTO_KEY_PLACEHOLDER"); }
                if (!DBNull.Value.Equals(Reader["MOBILE_PERSONAL"])) { objBIGCustomerStaffDB.MobilePersonal = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["MOBILE_PERSONAL"]), "CRYPTO_KEY_PLACEHOLDER"); }
                if (!DBNull.Value.Equals(Reader["MOBILE_OFFICE"])) { objBIGCustomerStaffDB.MobileWork = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["MOBILE_OFFICE"]), "CRYPTO_KEY_PLACEHOLDER"); }
                if (!DBNull.Value.Equals(Reader["FAX"])) { objBIGCustomerStaffDB.Fax = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["FAX"]), "CRYPTO_KEY_PLACEHOLDER"); }
                if (!DBNull.Value.Equals(Reader["FAX_PERSONAL"])) { objBIGCustomerStaffDB.FaxPersonal = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["FAX_PERSONAL"]), "CRYPTO_KEY_PLACEHOLDER"); }
                if (!DBNull.Value.Equals(Reader["FAX_OFFICE"])) { objBIGCustomerStaffDB.FaxWork = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["FAX_OFFICE"]), "CRYPTO_KEY_PLACEHOLDER"); }
                if (!DBNull.Value.Equals(Reader["EMAIL"])) { objBIGCustomerStaffDB.Email = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["EMAIL"]), "CRYPTO_KEY_PLACEHOLDER"); }
                if (!DBNull.Value.Equals(Reader["EMAIL_2"])) { objBIGCustomerStaffDB.EmailPersonal = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["EMAIL_2"]), "CRYPTO_KEY_PLACEHOLDER"); }
                if (!DBNull.Value.Equals(Reader["EMAIL_OFFICE"])) { objBIGCustomerStaffDB.EmailWork = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["EMAIL_OFFICE"]), "CRYPTO_KEY_PLACEHOLDER"); }
                if (!DBNull.Value.Equals(Reader["VAT"])) { objBIGCustomerStaffDB.Vat = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["VAT"]), "CRYPTO_KEY_PLACEHOLDER"); }
                if (!DBNull.Value.Equals(Reader["FISCAL"])) { objBIGCustomerStaffDB.Fiscal = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["FISCAL"]), "CRYPTO_KEY_PLACEHOLDER"); }
                // The decrypted document type is converted to the enum only when it is non-empty.
                // For example, a decryption result of "" skips DocumentTypeFromString and leaves
                // DocumentType at whatever value the constructor gave it.
                if (!DBNull.Value.Equals(Reader["TYPE_DOCUMENT"])) { var documentType = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["TYPE_DOCUMENT"]), "CRYPTO_KEY_PLACEHOLDER"); if (documentType.Length > 0) { objBIGCustomerStaffDB.DocumentType = BIG.Static.StringToEnum.DocumentTypeFromString(documentType); } }
                if (!DBNull.Value.Equals(Reader["NDOCUMENT"])) { objBIGCustomerStaffDB.DocumentNumber = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["NDOCUMENT"]), "CRYPTO_KEY_PLACEHOLDER"); }
                if (!DBNull.Value.Equals(Reader["NATIONALITY"])) { objBIGCustomerStaffDB.Nationality = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["NATIONALITY"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["NOTES"])) { objBIGCustomerStaffDB.Notes = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["NOTES"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["PLATE1"])) { objBIGCustomerStaffDB.Plate1 = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["PLATE1"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["PLATE2"])) { objBIGCustomerStaffDB.Plate2 = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["PLATE2"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["PLATE3"])) { objBIGCustomerStaffDB.Plate3 = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["PLATE3"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["PLATE4"])) { objBIGCustomerStaffDB.Plate4 = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["PLATE4"]), "CRYPTO_KEY_PLACEHOLDER")); }
                // STATE_PERSON is read here without decryption, and the shared tail after the
                // branch reads the same column in the same way. The final value is therefore
                // identical in both modes.
                if (!DBNull.Value.Equals(Reader["STATE_PERSON"])) { objBIGCustomerStaffDB.State = BIG.Static.StringToEnum.CustomerStaffStateFromString(Convert.ToString(Reader["STATE_PERSON"])); }
                if (!DBNull.Value.Equals(Reader["COMPANY_NAME"])) { objBIGCustomerStaffDB.CompanyName = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["COMPANY_NAME"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["OFFICE_NAME"])) { objBIGCustomerStaffDB.OfficeName = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["OFFICE_NAME"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["ASSIGNMENT"])) { objBIGCustomerStaffDB.Assignment = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["ASSIGNMENT"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["BIRTHPLACE"])) { objBIGCustomerStaffDB.BirthPlace = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["BIRTHPLACE"]), "CRYPTO_KEY_PLACEHOLDER")); }
                // The professional-order columns go through SQLToStr here, while the plain block
                // copies them with only Convert.ToString.
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1"])) { objBIGCustomerStaffDB.ProfessionalOrder1 = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["PROFESSIONAL_ORDER_1"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1_CITY"])) { objBIGCustomerStaffDB.ProfessionalOrder1City = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["PROFESSIONAL_ORDER_1_CITY"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2"])) { objBIGCustomerStaffDB.ProfessionalOrder2 = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["PROFESSIONAL_ORDER_2"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2_CITY"])) { objBIGCustomerStaffDB.ProfessionalOrder2City = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["PROFESSIONAL_ORDER_2_CITY"]), "CRYPTO_KEY_PLACEHOLDER")); }
                if (!DBNull.Value.Equals(Reader["PCNAME"])) { objBIGCustomerStaffDB.PCName = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Rfc2898, Convert.ToString(Reader["PCNAME"]), "CRYPTO_KEY_PLACEHOLDER")); }
                // These flags and the two integer columns are never decrypted, so they are stored
                // as plain values in both modes. Convert.ToBoolean accepts a bit value directly,
                // or a "True"/"False" string.
                if (!DBNull.Value.Equals(Reader["ACCREDITED_PROFESSIONAL"])) { objBIGCustomerStaffDB.AccreditedProfessional = Convert.ToBoolean(Reader["ACCREDITED_PROFESSIONAL"]); }
                if (!DBNull.Value.Equals(Reader["TRUSTEE_REGISTER"])) { objBIGCustomerStaffDB.TrusteeRegister = Convert.ToBoolean(Reader["TRUSTEE_REGISTER"]); }
                if (!DBNull.Value.Equals(Reader["SPEAKER"])) { objBIGCustomerStaffDB.Speaker = Convert.ToBoolean(Reader["SPEAKER"]); }
                if (!DBNull.Value.Equals(Reader["ASSEMBLY"])) { objBIGCustomerStaffDB.Assembly = Convert.ToBoolean(Reader["ASSEMBLY"]); }
                if (!DBNull.Value.Equals(Reader["IDCOMPANY"])) { objBIGCustomerStaffDB.IDCompany = Convert.ToInt32(Reader["IDCOMPANY"]); }
                if (!DBNull.Value.Equals(Reader["SEATSNUMBER"])) { objBIGCustomerStaffDB.SeatsNumber = Convert.ToInt32(Reader["SEATSNUMBER"]); }
                // The photo is stored as an encrypted byte array in this mode. It is decrypted as
                // bytes, not as a string, and then turned into an image.
                if (!DBNull.Value.Equals(Reader["PHOTO"]))
                {
                    // The cast requires a binary column. It sits outside the try, so a non-binary
                    // value raises InvalidCastException, which reaches the caller instead of being
                    // logged.
                    Byte[] iB = (Byte[])Reader["PHOTO"];
                    // Byte decryption uses DecryptByteArray, which takes only the data and the
                    // key, with no algorithm argument. It also sits outside the try, so its
                    // failures propagate to the caller.
                    iB = BIG.Static.Cryptography.DecryptByteArray(iB, "CRYPTO_KEY_PLACEHOLDER");
                    // Only the image conversion is guarded. If it fails, Photo keeps its previous
                    // value and the remaining columns are still mapped.
                    try
                    {
                        objBIGCustomerStaffDB.Photo = BIG.Static.Conversion.ConvertByteToImage(iB);
                    }
                    catch (Exception exception)
                    {
                        // When no logger is set, a conversion error is dropped silently. Otherwise
                        // the code 99, the runtime class name, a fixed message and the exception
                        // message are logged.
                        if (this._bigLogger != null)
                        {
                            this._bigLogger.Log(99, this.GetType().Name, "Error on set CurrentCustomerStaff.Photo", exception.Message);
                        }
                    }
                }
                #endregion
            }
            else
            {
                #region Cryptography (false)
                // Plain block: the same columns are copied without decryption. SQLToStr is applied
                // to the same fields as in the encrypted block, except PCNAME and the
                // professional-order columns.
                if (!DBNull.Value.Equals(Reader["TITLE"])) { objBIGCustomerStaffDB.Title = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["TITLE"])); }
                if (!DBNull.Value.Equals(Reader["SURNAME"])) { objBIGCustomerStaffDB.Surname = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["SURNAME"])); }
                if (!DBNull.Value.Equals(Reader["NAME"])) { objBIGCustomerStaffDB.Name = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["NAME"])); }
                if (!DBNull.Value.Equals(Reader["ADDRESS"])) { objBIGCustomerStaffDB.Address = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS"])); }
                if (!DBNull.Value.Equals(Reader["CITY"])) { objBIGCustomerStaffDB.City = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["CITY"])); }
                if (!DBNull.Value.Equals(Reader["PROVINCE"])) { objBIGCustomerStaffDB.Province = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PROVINCE"])); }
                // CAP and the contact columns below are assigned straight from Convert.ToString,
                // just as the encrypted block assigns them straight from DecryptMessage.
                if (!DBNull.Value.Equals(Reader["CAP"])) { objBIGCustomerStaffDB.Cap = Convert.ToString(Reader["CAP"]); }
                if (!DBNull.Value.Equals(Reader["COMPANY_FUNCTION"])) { objBIGCustomerStaffDB.CompanyFunction = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["COMPANY_FUNCTION"])); }
                if (!DBNull.Value.Equals(Reader["PHONE"])) { objBIGCustomerStaffDB.Phone = Convert.ToString(Reader["PHONE"]); }
                if (!DBNull.Value.Equals(Reader["PHONE_HOME"])) { objBIGCustomerStaffDB.PhonePersonal = Convert.ToString(Reader["PHONE_HOME"]); }
                if (!DBNull.Value.Equals(Reader["PHONE_OFFICE"])) { objBIGCustomerStaffDB.PhoneWork = Convert.ToString(Reader["PHONE_OFFICE"]); }
                if (!DBNull.Value.Equals(Reader["MOBILE"])) { objBIGCustomerStaffDB.Mobile = Convert.ToString(Reader["MOBILE"]); }
                if (!DBNull.Value.Equals(Reader["MOBILE_PERSONAL"])) { objBIGCustomerStaffDB.MobilePersonal = Convert.ToString(Reader["MOBILE_PERSONAL"]); }
                if (!DBNull.Value.Equals(Reader["MOBILE_OFFICE"])) { objBIGCustomerStaffDB.MobileWork = Convert.ToString(Reader["MOBILE_OFFICE"]); }
                if (!DBNull.Value.Equals(Reader["FAX"])) { objBIGCustomerStaffDB.Fax = Convert.ToString(Reader["FAX"]); }
                if (!DBNull.Value.Equals(Reader["FAX_PERSONAL"])) { objBIGCustomerStaffDB.FaxPersonal = Convert.ToString(Reader["FAX_PERSONAL"]); }
                if (!DBNull.Value.Equals(Reader["FAX_OFFICE"])) { objBIGCustomerStaffDB.FaxWork = Convert.ToString(Reader["FAX_OFFICE"]); }
                if (!DBNull.Value.Equals(Reader["EMAIL"])) { objBIGCustomerStaffDB.Email = Convert.ToString(Reader["EMAIL"]); }
                if (!DBNull.Value.Equals(Reader["EMAIL_2"])) { objBIGCustomerStaffDB.EmailPersonal = Convert.ToString(Reader["EMAIL_2"]); }
                if (!DBNull.Value.Equals(Reader["EMAIL_OFFICE"])) { objBIGCustomerStaffDB.EmailWork = Convert.ToString(Reader["EMAIL_OFFICE"]); }
                if (!DBNull.Value.Equals(Reader["VAT"])) { objBIGCustomerStaffDB.Vat = Convert.ToString(Reader["VAT"]); }
                if (!DBNull.Value.Equals(Reader["FISCAL"])) { objBIGCustomerStaffDB.Fiscal = Convert.ToString(Reader["FISCAL"]); }
                // As in the encrypted block, an empty TYPE_DOCUMENT string leaves DocumentType
                // unchanged rather than being converted.
                if (!DBNull.Value.Equals(Reader["TYPE_DOCUMENT"])) { var documentType = Convert.ToString(Reader["TYPE_DOCUMENT"]); if (documentType.Length > 0) { objBIGCustomerStaffDB.DocumentType = BIG.Static.StringToEnum.DocumentTypeFromString(documentType); } }
                if (!DBNull.Value.Equals(Reader["NDOCUMENT"])) { objBIGCustomerStaffDB.DocumentNumber = Convert.ToString(Reader["NDOCUMENT"]); }
                if (!DBNull.Value.Equals(Reader["NATIONALITY"])) { objBIGCustomerStaffDB.Nationality = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["NATIONALITY"])); }
                if (!DBNull.Value.Equals(Reader["NOTES"])) { objBIGCustomerStaffDB.Notes = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["NOTES"])); }
                if (!DBNull.Value.Equals(Reader["PLATE1"])) { objBIGCustomerStaffDB.Plate1 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PLATE1"])); }
                if (!DBNull.Value.Equals(Reader["PLATE2"])) { objBIGCustomerStaffDB.Plate2 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PLATE2"])); }
                if (!DBNull.Value.Equals(Reader["PLATE3"])) { objBIGCustomerStaffDB.Plate3 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PLATE3"])); }
                if (!DBNull.Value.Equals(Reader["PLATE4"])) { objBIGCustomerStaffDB.Plate4 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PLATE4"])); }
                // PCNAME is copied without SQLToStr here, whereas the encrypted block wraps it in
                // SQLToStr.
                if (!DBNull.Value.Equals(Reader["PCNAME"])) { objBIGCustomerStaffDB.PCName = Convert.ToString(Reader["PCNAME"]); }
                if (!DBNull.Value.Equals(Reader["COMPANY_NAME"])) { objBIGCustomerStaffDB.CompanyName = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["COMPANY_NAME"])); }
                if (!DBNull.Value.Equals(Reader["OFFICE_NAME"])) { objBIGCustomerStaffDB.OfficeName = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["OFFICE_NAME"])); }
                if (!DBNull.Value.Equals(Reader["ASSIGNMENT"])) { objBIGCustomerStaffDB.Assignment = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSIGNMENT"])); }
                if (!DBNull.Value.Equals(Reader["BIRTHPLACE"])) { objBIGCustomerStaffDB.BirthPlace = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["BIRTHPLACE"])); }
                // In this mode the photo bytes are used exactly as stored, with no decryption step
                // before the image conversion.
                if (!DBNull.Value.Equals(Reader["PHOTO"]))
                {
                    // The cast is outside the try here too, so a non-binary PHOTO value throws to
                    // the caller.
                    Byte[] iB = (Byte[])Reader["PHOTO"];
                    try
                    {
                        objBIGCustomerStaffDB.Photo = BIG.Static.Conversion.ConvertByteToImage(iB);
                    }
                    catch (Exception exception)
                    {
                        if (this._bigLogger != null)
                        {
                            this._bigLogger.Log(99, this.GetType().Name, "Error on set CurrentCustomerStaff.Photo", exception.Message);
                        }
                    }
                }
                // The professional-order columns are copied with Convert.ToString only. The
                // encrypted block also applies SQLToStr to them.
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1"])) { objBIGCustomerStaffDB.ProfessionalOrder1 = Convert.ToString(Reader["PROFESSIONAL_ORDER_1"]); }
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1_CITY"])) { objBIGCustomerStaffDB.ProfessionalOrder1City = Convert.ToString(Reader["PROFESSIONAL_ORDER_1_CITY"]); }
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2"])) { objBIGCustomerStaffDB.ProfessionalOrder2 = Convert.ToString(Reader["PROFESSIONAL_ORDER_2"]); }
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2_CITY"])) { objBIGCustomerStaffDB.ProfessionalOrder2City = Convert.ToString(Reader["PROFESSIONAL_ORDER_2_CITY"]); }
                // These flag and integer columns are read exactly as in the encrypted block,
                // because neither mode encrypts them.
                if (!DBNull.Value.Equals(Reader["ACCREDITED_PROFESSIONAL"])) { objBIGCustomerStaffDB.AccreditedProfessional = Convert.ToBoolean(Reader["ACCREDITED_PROFESSIONAL"]); }
                if (!DBNull.Value.Equals(Reader["TRUSTEE_REGISTER"])) { objBIGCustomerStaffDB.TrusteeRegister = Convert.ToBoolean(Reader["TRUSTEE_REGISTER"]); }
                if (!DBNull.Value.Equals(Reader["SPEAKER"])) { objBIGCustomerStaffDB.Speaker = Convert.ToBoolean(Reader["SPEAKER"]); }
                if (!DBNull.Value.Equals(Reader["ASSEMBLY"])) { objBIGCustomerStaffDB.Assembly = Convert.ToBoolean(Reader["ASSEMBLY"]); }
                if (!DBNull.Value.Equals(Reader["IDCOMPANY"])) { objBIGCustomerStaffDB.IDCompany = Convert.ToInt32(Reader["IDCOMPANY"]); }
                if (!DBNull.Value.Equals(Reader["SEATSNUMBER"])) { objBIGCustomerStaffDB.SeatsNumber = Convert.ToInt32(Reader["SEATSNUMBER"]); }
                #endregion
            }

            //proprietà non criptate

            if (!DBNull.Value.Equals(Reader["STATE_PERSON"])) { objBIGCustomerStaffDB.State = BIG.Static.StringToEnum.CustomerStaffStateFromString(Convert.ToString(Reader["STATE_PERSON"])); }
            #region BIGCustomerData
            // Shared tail: these columns are stored unencrypted in both modes and are read
            // identically whichever block ran above.
            if (!DBNull.Value.Equals(Reader["CUSTOMER_CODE"])) { objBIGCustomerStaffDB.CustomerCode = Convert.ToString(Reader["CUSTOMER_CODE"]); }
            if (!DBNull.Value.Equals(Reader["CUSTOMER_CODE2"])) { objBIGCustomerStaffDB.CustomerCode2 = Convert.ToString(Reader["CUSTOMER_CODE2"]); }
            if (!DBNull.Value.Equals(Reader["USERNAME"])) { objBIGCustomerStaffDB.UserNameEdit = Convert.ToString(Reader["USERNAME"]); }
            // TIMESTAMP uses the ITCultureInfo provider like CREATION_DATE. DATE_OF_BIRTH and
            // LAST_ACCESS_DATE below pass no provider, so a string value there would be parsed
            // with the current culture.
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"])) { objBIGCustomerStaffDB.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo()); }
            if (!DBNull.Value.Equals(Reader["ID_PHOTO"])) { objBIGCustomerStaffDB.IdPhoto = Convert.ToInt32(Reader["ID_PHOTO"]); }
            // Unlike the other flags, RESERVED_AREA_ACCESS is first turned into a string and then
            // given to GetBoolFromObjectValue, not to Convert.ToBoolean.
            if (!DBNull.Value.Equals(Reader["RESERVED_AREA_ACCESS"])) { objBIGCustomerStaffDB.ReservedAreaAccess = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["RESERVED_AREA_ACCESS"].ToString()); }
            if (!DBNull.Value.Equals(Reader["DATE_OF_BIRTH"])) { objBIGCustomerStaffDB.DateOfBirth = Convert.ToDateTime(Reader["DATE_OF_BIRTH"]); }
            if (!DBNull.Value.Equals(Reader["LAST_ACCESS_DATE"])) { objBIGCustomerStaffDB.LastAccessDate = Convert.ToDateTime(Reader["LAST_ACCESS_DATE"]); }
            if (!DBNull.Value.Equals(Reader["ID_GROUP"])) { objBIGCustomerStaffDB.IDGroup = Convert.ToInt32(Reader["ID_GROUP"]); }
            // ID_USER goes through ToString and is then parsed. For example, an int 42 becomes
            // "42" and then 42 again, while a non-numeric string would throw FormatException.
            if (!DBNull.Value.Equals(Reader["ID_USER"])) { objBIGCustomerStaffDB.IDUserAssociated = Convert.ToInt32(Reader["ID_USER"].ToString()); }
            // Because && short-circuits, GetUserByID is only called when IDUserAssociated is
            // greater than zero. When ID_USER was DBNull, the property keeps its prior value and
            // the lookup depends on that value. If GetUserByID returns false, UserAssociated is
            // left untouched.
            if ((objBIGCustomerStaffDB.IDUserAssociated > 0) && (this.GetUserByID(objBIGCustomerStaffDB.IDUserAssociated, out Classes.BIGUserDB objBIGUserDB))) { objBIGCustomerStaffDB.UserAssociated = objBIGUserDB; }
            #endregion

            // Runs after every property has been filled from the row. Any new column mapping
            // belongs above this call, so that it is included in whatever this call records.
            objBIGCustomerStaffDB.UpdatePreviousValues();

            // The method never calls Read or Close on the reader. Advancing and disposing it stay
            // with the caller, which calls this method once per row.
            return objBIGCustomerStaffDB;
        }
    }
}
