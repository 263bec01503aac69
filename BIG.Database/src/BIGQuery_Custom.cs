/*
 * Turns one customer or staff database row into a populated BIGCustomerStaffDB, reading each
 * column by name and skipping columns that hold DBNull. The BIGQuery instance supplies the shared
 * state: the logger, the connection string, the trace flag and the
 * useCryptographyOncustomerStaffData flag. That flag picks one of two readers for the personal
 * columns: one decrypts them with the CNG algorithm, the other converts them directly. A final
 * block reads the columns that are handled the same way in both modes. It then may load the linked
 * user through GetUserByID and ends with UpdatePreviousValues.
 */
using BIG.Static;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO.Compression;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Metodo che compone un oggetto CustomerStaffDB a partire da una DataRow
        /// </summary>
        public BIG.Database.Classes.BIGCustomerStaffDB CustomerStaffDataRow(DataRow Reader)
        {
            // The row must contain every column named below. The DataRow indexer throws
            // ArgumentException for a missing column, even one that would only be null-checked, so
            // a query feeding this method has to select the full column set.
            BIG.Database.Classes.BIGCustomerStaffDB result;
            // The creator user id picks the constructor overload. When ID_CREATOR_USER is DBNull,
            // the overload without a creator id is used instead of passing a placeholder number.
            if (!DBNull.Value.Equals(Reader["ID_CREATOR_USER"]))
            {
                // The object gets the same logger reference, connection string, trace flag and
                // encryption flag as this query instance, so later database work it does follows
                // the same settings.
                result = new BIG.Database.Classes.BIGCustomerStaffDB(ref _bigLogger, _connectionString, traceActive, useCryptographyOncustomerStaffData,
                    Convert.ToInt32(Reader["ID_CREATOR_USER"])
                    );
            }
            else
            {
                result = new BIG.Database.Classes.BIGCustomerStaffDB(ref _bigLogger, _connectionString, traceActive, useCryptographyOncustomerStaffData);
            }
            // ID is read without a DBNull check, so a null ID makes Convert.ToInt32 throw
            // InvalidCastException. Every row passed in must therefore carry an ID.
            result.ID = Convert.ToInt32(Reader["ID"]);
            #region SetProperties
            // CREATION_DATE is converted with the culture from ITCultureInfo. That culture only
            // affects the result when the column arrives as a string; a DateTime value passes
            // through unchanged.
            if (!DBNull.Value.Equals(Reader["CREATION_DATE"]))
                result.CreationDate = Convert.ToDateTime(Reader["CREATION_DATE"], BIG.Static.BIG.ITCultureInfo());
            if (!DBNull.Value.Equals(Reader["ID_TYPE"]))
                result.IDType = Convert.ToInt32(Reader["ID_TYPE"]);

            // In encrypted mode each personal text column holds ciphertext. It is decrypted with
            // the CNG algorithm and the same key string before it is assigned. Integer and boolean
            // columns, and STATE_PERSON, are read as plain values in this branch too.
            if (useCryptographyOncustomerStaffData)
            {
                // Free-text fields such as title, names, address, notes and plates go through
                // Conversion.SQLToStr after decryption. Contact and identifier fields such as Cap,
                // phones, faxes, emails, VAT, fiscal code and document number are assigned exactly
                // as DecryptMessage returns them.
                if (!DBNull.Value.Equals(Reader["TITLE"]))
                    result.Title = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["TITLE"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["SURNAME"]))
                    result.Surname = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["SURNAME"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["NAME"]))
                    result.Name = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["NAME"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["ADDRESS"]))
                    result.Address = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["ADDRESS"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["CITY"]))
                    result.City = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["CITY"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["PROVINCE"]))
                    result.Province = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["PROVINCE"]), "<ENCRYPTION_KEY>"));
                // Cap skips SQLToStr in both modes, so the decrypted string is stored as is.
                if (!DBNull.Value.Equals(Reader["CAP"]))
                    result.Cap = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["CAP"]), "<ENCRYPTION_KEY>");
                if (!DBNull.Value.Equals(Reader["COMPANY_FUNCTION"]))
                    result.CompanyFunction = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["COMPANY_FUNCTION"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["PHONE"]))
                    result.Phone = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["PHONE"]), "<ENCRYPTION_KEY>");
                if (!DBNull.Value.Equals(Reader["PHONE_HOME"]))
                    result.PhonePersonal = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["PHONE_HOME"]), "<ENCRYPTION_KEY>");
                if (!DBNull.Value.Equals(Reader["PHONE_OFFICE"]))
                    result.PhoneWork = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["PHONE_OFFICE"]), "<ENCRYPTION_KEY>");
                if (!DBNull.Value.Equals(Reader["MOBILE"]))
                    result.Mobile = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["MOBILE"]), "<ENCRYPTION_KEY>");
                if (!DBNull.Value.Equals(Reader["MOBILE_PERSONAL"]))
                    result.MobilePersonal = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["MOBILE_PERSONAL"]), "<ENCRYPTION_KEY>");
                if (!DBNull.Value.Equals(Reader["MOBILE_OFFICE"]))
                    result.MobileWork = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["MOBILE_OFFICE"]), "<ENCRYPTION_KEY>");
                if (!DBNull.Value.Equals(Reader["FAX"]))
                    result.Fax = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["FAX"]), "<ENCRYPTION_KEY>");
                if (!DBNull.Value.Equals(Reader["FAX_PERSONAL"]))
                    result.FaxPersonal = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["FAX_PERSONAL"]), "<ENCRYPTION_KEY>");
                if (!DBNull.Value.Equals(Reader["FAX_OFFICE"]))
                    result.FaxWork = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["FAX_OFFICE"]), "<ENCRYPTION_KEY>");
                if (!DBNull.Value.Equals(Reader["EMAIL"]))
                    result.Email = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["EMAIL"]), "<ENCRYPTION_KEY>");
                if (!DBNull.Value.Equals(Reader["EMAIL_2"]))
                    result.EmailPersonal = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["EMAIL_2"]), "<ENCRYPTION_KEY>");
                if (!DBNull.Value.Equals(Reader["EMAIL_OFFICE"]))
                    result.EmailWork = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["EMAIL_OFFICE"]), "<ENCRYPTION_KEY>");
                if (!DBNull.Value.Equals(Reader["VAT"]))
                    result.Vat = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["VAT"]), "<ENCRYPTION_KEY>");
                if (!DBNull.Value.Equals(Reader["FISCAL"]))
                    result.Fiscal = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["FISCAL"]), "<ENCRYPTION_KEY>");
                // The document type is decrypted first and then mapped to an enum, unlike the
                // other fields, which are assigned straight from the decrypted string.
                if (!DBNull.Value.Equals(Reader["TYPE_DOCUMENT"]))
                {
                    string strDocType = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["TYPE_DOCUMENT"]), "<ENCRYPTION_KEY>");
                    // An empty decrypted string skips DocumentTypeFromString, so DocumentType
                    // keeps whatever the constructor gave it. For example, a column whose
                    // ciphertext decrypts to "" leaves DocumentType untouched, while a non-empty
                    // value is passed to the enum mapper.
                    if (strDocType.Length > 0)
                        result.DocumentType = StringToEnum.DocumentTypeFromString(strDocType);
                }
                if (!DBNull.Value.Equals(Reader["NDOCUMENT"]))
                    result.DocumentNumber = Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["NDOCUMENT"]), "<ENCRYPTION_KEY>");
                if (!DBNull.Value.Equals(Reader["NATIONALITY"]))
                    result.Nationality = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["NATIONALITY"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["NOTES"]))
                    result.Notes = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["NOTES"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["PLATE1"]))
                    result.Plate1 = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["PLATE1"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["PLATE2"]))
                    result.Plate2 = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["PLATE2"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["PLATE3"]))
                    result.Plate3 = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["PLATE3"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["PLATE4"]))
                    result.Plate4 = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["PLATE4"]), "<ENCRYPTION_KEY>"));
                // STATE_PERSON is not decrypted here. The shared block after the branch reads it
                // with the same conversion, so in encrypted mode State is assigned twice with the
                // same result.
                if (!DBNull.Value.Equals(Reader["STATE_PERSON"]))
                    result.State = Static.StringToEnum.CustomerStaffStateFromString(Convert.ToString(Reader["STATE_PERSON"]));
                if (!DBNull.Value.Equals(Reader["COMPANY_NAME"]))
                    result.CompanyName = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["COMPANY_NAME"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["OFFICE_NAME"]))
                    result.OfficeName = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["OFFICE_NAME"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["ASSIGNMENT"]))
                    result.Assignment = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["ASSIGNMENT"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["BIRTHPLACE"]))
                    result.BirthPlace = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["BIRTHPLACE"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1"]))
                    result.ProfessionalOrder1 = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["PROFESSIONAL_ORDER_1"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1_CITY"]))
                    result.ProfessionalOrder1City = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["PROFESSIONAL_ORDER_1_CITY"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2"]))
                    result.ProfessionalOrder2 = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["PROFESSIONAL_ORDER_2"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2_CITY"]))
                    result.ProfessionalOrder2City = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["PROFESSIONAL_ORDER_2_CITY"]), "<ENCRYPTION_KEY>"));
                // Both password columns are decrypted and passed through SQLToStr in this mode.
                // The plain-text branch assigns them with Convert.ToString only.
                if (!DBNull.Value.Equals(Reader["PASSWORD"]))
                    result.Password = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["PASSWORD"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["PASSWORD2"]))
                    result.Password2 = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["PASSWORD2"]), "<ENCRYPTION_KEY>"));
                if (!DBNull.Value.Equals(Reader["PCNAME"]))
                    result.PCName = Conversion.SQLToStr(Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.CNG, Convert.ToString(Reader["PCNAME"]), "<ENCRYPTION_KEY>"));

                // These flags and counts are stored unencrypted even in encrypted mode.
                // Convert.ToBoolean and Convert.ToInt32 are applied directly, so a non-numeric or
                // non-boolean value in these columns throws.
                if (!DBNull.Value.Equals(Reader["ACCREDITED_PROFESSIONAL"]))
                    result.AccreditedProfessional = Convert.ToBoolean(Reader["ACCREDITED_PROFESSIONAL"]);
                if (!DBNull.Value.Equals(Reader["TRUSTEE_REGISTER"]))
                    result.TrusteeRegister = Convert.ToBoolean(Reader["TRUSTEE_REGISTER"]);

                if (!DBNull.Value.Equals(Reader["SPEAKER"]))
                    result.Speaker = Convert.ToBoolean(Reader["SPEAKER"]);
                if (!DBNull.Value.Equals(Reader["ASSEMBLY"]))
                    result.Assembly = Convert.ToBoolean(Reader["ASSEMBLY"]);
                if (!DBNull.Value.Equals(Reader["IDCOMPANY"]))
                    result.IDCompany = Convert.ToInt32(Reader["IDCOMPANY"]);
                if (!DBNull.Value.Equals(Reader["SEATSNUMBER"]))
                    result.SeatsNumber = Convert.ToInt32(Reader["SEATSNUMBER"]);
                // In encrypted mode the photo bytes are decrypted with DecryptByteArray before any
                // image conversion. This differs from the plain branch, which converts the stored
                // bytes directly.
                if (!DBNull.Value.Equals(Reader["PHOTO"]))
                {
                    //6.8.1 Adeguamento immagini customer
                    byte[] buffer = (byte[])Reader["PHOTO"];
                    // Decryption runs outside the try block, so a decryption failure propagates to
                    // the caller. Only a failure in the image conversion that follows is caught
                    // and logged.
                    buffer = Cryptography.DecryptByteArray(buffer, "<ENCRYPTION_KEY>");
                    try
                    {
                        // If ConvertByteToImage throws, the exception is swallowed after logging
                        // and Photo stays unset, while the rest of the object is still built and
                        // returned.
                        result.Photo = Conversion.ConvertByteToImage(buffer);
                    }
                    catch (Exception ex)
                    {
                        // Logging is skipped when no logger was supplied. Code 99 and the class
                        // name identify this failure in the log, and only the exception message is
                        // recorded.
                        if (_bigLogger != null)
                            _bigLogger.Log(99, GetType().Name, "Error on set CurrentCustomerStaff.Photo", ex.Message);
                    }
                }

            }
            else
            {
                // In plain mode the same columns are read without decryption. Free-text fields
                // still pass through Conversion.SQLToStr, so the stored text gets the same
                // treatment as in encrypted mode once decrypted.
                if (!DBNull.Value.Equals(Reader["TITLE"]))
                    result.Title = Conversion.SQLToStr(Convert.ToString(Reader["TITLE"]));
                if (!DBNull.Value.Equals(Reader["SURNAME"]))
                    result.Surname = Conversion.SQLToStr(Convert.ToString(Reader["SURNAME"]));
                if (!DBNull.Value.Equals(Reader["NAME"]))
                    result.Name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));
                if (!DBNull.Value.Equals(Reader["ADDRESS"]))
                    result.Address = Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS"]));
                if (!DBNull.Value.Equals(Reader["CITY"]))
                    result.City = Conversion.SQLToStr(Convert.ToString(Reader["CITY"]));
                if (!DBNull.Value.Equals(Reader["PROVINCE"]))
                    result.Province = Conversion.SQLToStr(Convert.ToString(Reader["PROVINCE"]));
                if (!DBNull.Value.Equals(Reader["CAP"]))
                    result.Cap = Convert.ToString(Reader["CAP"]);
                if (!DBNull.Value.Equals(Reader["COMPANY_FUNCTION"]))
                    result.CompanyFunction = Conversion.SQLToStr(Convert.ToString(Reader["COMPANY_FUNCTION"]));
                if (!DBNull.Value.Equals(Reader["PHONE"]))
                    result.Phone = Convert.ToString(Reader["PHONE"]);
                if (!DBNull.Value.Equals(Reader["PHONE_HOME"]))
                    result.PhonePersonal = Convert.ToString(Reader["PHONE_HOME"]);
                if (!DBNull.Value.Equals(Reader["PHONE_OFFICE"]))
                    result.PhoneWork = Convert.ToString(Reader["PHONE_OFFICE"]);
                if (!DBNull.Value.Equals(Reader["MOBILE"]))
                    result.Mobile = Convert.ToString(Reader["MOBILE"]);
                if (!DBNull.Value.Equals(Reader["MOBILE_PERSONAL"]))
                    result.MobilePersonal = Convert.ToString(Reader["MOBILE_PERSONAL"]);
                if (!DBNull.Value.Equals(Reader["MOBILE_OFFICE"]))
                    result.MobileWork = Convert.ToString(Reader["MOBILE_OFFICE"]);
                if (!DBNull.Value.Equals(Reader["FAX"]))
                    result.Fax = Convert.ToString(Reader["FAX"]);
                if (!DBNull.Value.Equals(Reader["FAX_PERSONAL"]))
                    result.FaxPersonal = Convert.ToString(Reader["FAX_PERSONAL"]);
                if (!DBNull.Value.Equals(Reader["FAX_OFFICE"]))
                    result.FaxWork = Convert.ToString(Reader["FAX_OFFICE"]);
                if (!DBNull.Value.Equals(Reader["EMAIL"]))
                    result.Email = Convert.ToString(Reader["EMAIL"]);
                if (!DBNull.Value.Equals(Reader["EMAIL_2"]))
                    result.EmailPersonal = Convert.ToString(Reader["EMAIL_2"]);
                if (!DBNull.Value.Equals(Reader["EMAIL_OFFICE"]))
                    result.EmailWork = Convert.ToString(Reader["EMAIL_OFFICE"]);
                if (!DBNull.Value.Equals(Reader["VAT"]))
                    result.Vat = Convert.ToString(Reader["VAT"]);
                if (!DBNull.Value.Equals(Reader["FISCAL"]))
                    result.Fiscal = Convert.ToString(Reader["FISCAL"]);
                // As in the encrypted branch, an empty TYPE_DOCUMENT string leaves DocumentType at
                // its constructor value instead of calling the enum mapper.
                if (!DBNull.Value.Equals(Reader["TYPE_DOCUMENT"]))
                {
                    string strDocType = Convert.ToString(Reader["TYPE_DOCUMENT"]);
                    if (strDocType.Length > 0)
                        result.DocumentType = StringToEnum.DocumentTypeFromString(strDocType);
                }
                if (!DBNull.Value.Equals(Reader["NDOCUMENT"]))
                    result.DocumentNumber = Convert.ToString(Reader["NDOCUMENT"]);
                if (!DBNull.Value.Equals(Reader["NATIONALITY"]))
                    result.Nationality = Conversion.SQLToStr(Convert.ToString(Reader["NATIONALITY"]));
                if (!DBNull.Value.Equals(Reader["NOTES"]))
                    result.Notes = Conversion.SQLToStr(Convert.ToString(Reader["NOTES"]));
                if (!DBNull.Value.Equals(Reader["PLATE1"]))
                    result.Plate1 = Conversion.SQLToStr(Convert.ToString(Reader["PLATE1"]));
                if (!DBNull.Value.Equals(Reader["PLATE2"]))
                    result.Plate2 = Conversion.SQLToStr(Convert.ToString(Reader["PLATE2"]));
                if (!DBNull.Value.Equals(Reader["PLATE3"]))
                    result.Plate3 = Conversion.SQLToStr(Convert.ToString(Reader["PLATE3"]));
                if (!DBNull.Value.Equals(Reader["PLATE4"]))
                    result.Plate4 = Conversion.SQLToStr(Convert.ToString(Reader["PLATE4"]));
                if (!DBNull.Value.Equals(Reader["COMPANY_NAME"]))
                    result.CompanyName = Conversion.SQLToStr(Convert.ToString(Reader["COMPANY_NAME"]));
                if (!DBNull.Value.Equals(Reader["OFFICE_NAME"]))
                    result.OfficeName = Conversion.SQLToStr(Convert.ToString(Reader["OFFICE_NAME"]));
                if (!DBNull.Value.Equals(Reader["ASSIGNMENT"]))
                    result.Assignment = Conversion.SQLToStr(Convert.ToString(Reader["ASSIGNMENT"]));
                if (!DBNull.Value.Equals(Reader["BIRTHPLACE"]))
                    result.BirthPlace = Conversion.SQLToStr(Convert.ToString(Reader["BIRTHPLACE"]));
                // Plain-mode photos are stored as raw image bytes and converted without a
                // decryption step.
                if (!DBNull.Value.Equals(Reader["PHOTO"]))
                {
                    byte[] buffer = (byte[])Reader["PHOTO"];
                    try
                    {
                        // As in the encrypted branch, a conversion failure is logged and Photo is
                        // left unset without aborting the row.
                        result.Photo = Conversion.ConvertByteToImage(buffer);
                    }
                    catch (Exception ex)
                    {
                        if (_bigLogger != null)
                            _bigLogger.Log(99, GetType().Name, "Error on set CurrentCustomerStaff.Photo", ex.Message);
                    }
                }
                // Here the professional order fields, PCNAME and the passwords are assigned with
                // Convert.ToString only. In encrypted mode they also go through SQLToStr after
                // decryption.
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1"]))
                    result.ProfessionalOrder1 = Convert.ToString(Reader["PROFESSIONAL_ORDER_1"]);
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1_CITY"]))
                    result.ProfessionalOrder1City = Convert.ToString(Reader["PROFESSIONAL_ORDER_1_CITY"]);
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2"]))
                    result.ProfessionalOrder2 = Convert.ToString(Reader["PROFESSIONAL_ORDER_2"]);
                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2_CITY"]))
                    result.ProfessionalOrder2City = Convert.ToString(Reader["PROFESSIONAL_ORDER_2_CITY"]);

                if (!DBNull.Value.Equals(Reader["ACCREDITED_PROFESSIONAL"]))
                    result.AccreditedProfessional = Convert.ToBoolean(Reader["ACCREDITED_PROFESSIONAL"]);
                if (!DBNull.Value.Equals(Reader["TRUSTEE_REGISTER"]))
                    result.TrusteeRegister = Convert.ToBoolean(Reader["TRUSTEE_REGISTER"]);

                if (!DBNull.Value.Equals(Reader["PCNAME"]))
                    result.PCName = Convert.ToString(Reader["PCNAME"]);

                if (!DBNull.Value.Equals(Reader["SPEAKER"]))
                    result.Speaker = Convert.ToBoolean(Reader["SPEAKER"]);
                if (!DBNull.Value.Equals(Reader["ASSEMBLY"]))
                    result.Assembly = Convert.ToBoolean(Reader["ASSEMBLY"]);
                if (!DBNull.Value.Equals(Reader["IDCOMPANY"]))
                    result.IDCompany = Convert.ToInt32(Reader["IDCOMPANY"]);
                if (!DBNull.Value.Equals(Reader["SEATSNUMBER"]))
                    result.SeatsNumber = Convert.ToInt32(Reader["SEATSNUMBER"]);
                if (!DBNull.Value.Equals(Reader["PASSWORD"]))
                    result.Password = Convert.ToString(Reader["PASSWORD"]);
                if (!DBNull.Value.Equals(Reader["PASSWORD2"]))
                    result.Password2 = Convert.ToString(Reader["PASSWORD2"]);
            }
            // The columns from here on are read identically regardless of the encryption flag,
            // because they are never stored encrypted.
            if (!DBNull.Value.Equals(Reader["STATE_PERSON"]))
                result.State = Static.StringToEnum.CustomerStaffStateFromString(Convert.ToString(Reader["STATE_PERSON"]));
            if (!DBNull.Value.Equals(Reader["CUSTOMER_CODE"]))
                result.CustomerCode = Convert.ToString(Reader["CUSTOMER_CODE"]);
            if (!DBNull.Value.Equals(Reader["CUSTOMER_CODE2"]))
                result.CustomerCode2 = Convert.ToString(Reader["CUSTOMER_CODE2"]);
            if (!DBNull.Value.Equals(Reader["USERNAME"]))
                result.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            // TIMESTAMP uses the same ITCultureInfo conversion as CREATION_DATE.
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                result.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());
            if (!DBNull.Value.Equals(Reader["ID_PHOTO"]))
                result.IdPhoto = Convert.ToInt32(Reader["ID_PHOTO"]);
            // RESERVED_AREA_ACCESS is turned into a string first and then interpreted by
            // GetBoolFromObjectValue, instead of Convert.ToBoolean. That accepts whatever textual
            // forms that helper recognises.
            if (!DBNull.Value.Equals(Reader["RESERVED_AREA_ACCESS"]))
                result.ReservedAreaAccess = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["RESERVED_AREA_ACCESS"].ToString());
            // DATE_OF_BIRTH and LAST_ACCESS_DATE are converted without an explicit culture. When
            // they arrive as strings they are parsed with the current thread culture rather than
            // ITCultureInfo.
            if (!DBNull.Value.Equals(Reader["DATE_OF_BIRTH"]))
                result.DateOfBirth = Convert.ToDateTime(Reader["DATE_OF_BIRTH"]);
            if (!DBNull.Value.Equals(Reader["LAST_ACCESS_DATE"]))
                result.LastAccessDate = Convert.ToDateTime(Reader["LAST_ACCESS_DATE"]);
            if (!DBNull.Value.Equals(Reader["ID_GROUP"]))
                result.IDGroup = Convert.ToInt32(Reader["ID_GROUP"]);
            // ID_USER is converted to a string and then parsed. A non-numeric text value throws
            // FormatException, and a number outside the Int32 range throws OverflowException.
            if (!DBNull.Value.Equals(Reader["ID_USER"]))
                result.IDUserAssociated = Convert.ToInt32(Reader["ID_USER"].ToString());

            //set update custom properties
            if (result.IDUserAssociated > 0)
            {
                BIG.Database.Classes.BIGUserDB userDB;
                // When GetUserByID returns false, UserAssociated is left as the constructor set
                // it. No error is raised, so callers must check it before use.
                if (GetUserByID(result.IDUserAssociated, out userDB))
                    result.UserAssociated = userDB;
            }
            // UpdatePreviousValues runs only after every property, including UserAssociated, has
            // been assigned. Whatever state it records therefore covers the full loaded row, and
            // any new assignment added below this call would fall outside it.
            result.UpdatePreviousValues();
            #endregion
            // The returned object is fully populated from the row, apart from fields whose columns
            // were DBNull and a photo that failed to convert. Those keep the values set by the
            // constructor.
            return result;
        }
    }
}
