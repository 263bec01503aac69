/*
 * Turns one database row into a populated staff, card-import, card or template-card object by
 * reading named columns and skipping any that hold DBNull. The staff method reads from a DataRow.
 * The other three read the current row of a SqlDataReader, so the caller must already have called
 * Read() on it. Staff text columns, and the card owner's name, are decrypted with AES or read as
 * plain text depending on useCryptographyOncustomerStaffData. Every builder except the template
 * one passes the shared logger, connection string and trace flag into the new object and calls
 * UpdatePreviousValues once every property has been assigned.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region Support Methods
        /// <summary>
        /// Every column named here must exist in the row's table, because the DataRow string
        /// indexer throws ArgumentException for an unknown column. The one exception is NCards,
        /// which is read inside a try block.
        /// </summary>
        public BIGCustomerStaffDB SimpleCustomerStaffDataRow(DataRow Reader)
        {
            BIGCustomerStaffDB res;
            // The creator-user overload is used only when ID_CREATOR_USER holds a value. A NULL
            // creator falls back to the constructor without that argument, so it never reaches
            // Convert.ToInt32, which would throw InvalidCastException on DBNull.
            if (!DBNull.Value.Equals(Reader["ID_CREATOR_USER"]))
                res = new BIGCustomerStaffDB(ref _bigLogger, _connectionString, traceActive, useCryptographyOncustomerStaffData, Convert.ToInt32(Reader["ID_CREATOR_USER"]));
            else
                res = new BIGCustomerStaffDB(ref _bigLogger, _connectionString, traceActive, useCryptographyOncustomerStaffData);

            // ID is converted without a DBNull check, so a row with a NULL ID throws
            // InvalidCastException here rather than producing an object.
            res.ID = Convert.ToInt32(Reader["ID"]);
            // The flag decides how the text columns are read. Both branches read the same columns
            // into the same properties, so adding a staff column means adding it to both.
            if (useCryptographyOncustomerStaffData == true)
            {
                // ID_TYPE is numeric and is read as a plain integer even in the encrypted branch.
                // Only the string columns below go through DecryptMessage.
                if (!DBNull.Value.Equals(Reader["ID_TYPE"]))
                    res.IDType = Convert.ToInt32(Reader["ID_TYPE"]);
                // Each encrypted column is decrypted first, and the plaintext is then passed
                // through Conversion.SQLToStr. This is the same post-processing the plain branch
                // applies to unencrypted text, so both branches hand SQLToStr the same kind of
                // input.
                if (!DBNull.Value.Equals(Reader["SURNAME"]))
                    res.Surname = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["SURNAME"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["TITLE"]))
                    res.Title = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["TITLE"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["NAME"]))
                    res.Name = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["NAME"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["CITY"]))
                    res.City = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["CITY"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["COMPANY_FUNCTION"]))
                    res.CompanyFunction = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["COMPANY_FUNCTION"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["COMPANY_NAME"]))
                    res.CompanyName = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["COMPANY_NAME"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["OFFICE_NAME"]))
                    res.OfficeName = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["OFFICE_NAME"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["ASSIGNMENT"]))
                    res.Assignment = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["ASSIGNMENT"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["BIRTHPLACE"]))
                    res.BirthPlace = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["BIRTHPLACE"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["PLATE1"]))
                    res.Plate1 = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["PLATE1"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["PLATE2"]))
                    res.Plate2 = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["PLATE2"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["PLATE3"]))
                    res.Plate3 = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["PLATE3"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["PLATE4"]))
                    res.Plate4 = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["PLATE4"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["PHONE_HOME"]))
                    res.PhonePersonal = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["PHONE_HOME"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["PHONE_OFFICE"]))
                    res.PhoneWork = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["PHONE_OFFICE"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["MOBILE_PERSONAL"]))
                    res.MobilePersonal = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["MOBILE_PERSONAL"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["MOBILE_OFFICE"]))
                    res.MobileWork = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["MOBILE_OFFICE"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["GROUPNAME"]))
                    res.GroupName = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["GROUPNAME"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["EMAIL"]))
                    res.Email = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["EMAIL"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["EMAIL_2"]))
                    res.EmailPersonal = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["EMAIL_2"]), "YOUR_ENCRYPTION_KEY"));
                if (!DBNull.Value.Equals(Reader["EMAIL_OFFICE"]))
                    res.EmailWork = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["EMAIL_OFFICE"]), "YOUR_ENCRYPTION_KEY"));
            }
            else
            {
                // Plain branch: every text column is passed through Conversion.SQLToStr unchanged.
                // A NULL column leaves the property at whatever default the constructor gave it.
                if (!DBNull.Value.Equals(Reader["ID_TYPE"]))
                    res.IDType = Convert.ToInt32(Reader["ID_TYPE"]);
                if (!DBNull.Value.Equals(Reader["TITLE"]))
                    res.Title = Conversion.SQLToStr(Convert.ToString(Reader["TITLE"]));
                if (!DBNull.Value.Equals(Reader["SURNAME"]))
                    res.Surname = Conversion.SQLToStr(Convert.ToString(Reader["SURNAME"]));
                if (!DBNull.Value.Equals(Reader["NAME"]))
                    res.Name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));
                if (!DBNull.Value.Equals(Reader["CITY"]))
                    res.City = Conversion.SQLToStr(Convert.ToString(Reader["CITY"]));
                if (!DBNull.Value.Equals(Reader["COMPANY_FUNCTION"]))
                    res.CompanyFunction = Conversion.SQLToStr(Convert.ToString(Reader["COMPANY_FUNCTION"]));
                if (!DBNull.Value.Equals(Reader["COMPANY_NAME"]))
                    res.CompanyName = Conversion.SQLToStr(Convert.ToString(Reader["COMPANY_NAME"]));
                if (!DBNull.Value.Equals(Reader["OFFICE_NAME"]))
                    res.OfficeName = Conversion.SQLToStr(Convert.ToString(Reader["OFFICE_NAME"]));
                if (!DBNull.Value.Equals(Reader["ASSIGNMENT"]))
                    res.Assignment = Conversion.SQLToStr(Convert.ToString(Reader["ASSIGNMENT"]));
                if (!DBNull.Value.Equals(Reader["BIRTHPLACE"]))
                    res.BirthPlace = Conversion.SQLToStr(Convert.ToString(Reader["BIRTHPLACE"]));
                if (!DBNull.Value.Equals(Reader["PLATE1"]))
                    res.Plate1 = Conversion.SQLToStr(Convert.ToString(Reader["PLATE1"]));
                if (!DBNull.Value.Equals(Reader["PLATE2"]))
                    res.Plate2 = Conversion.SQLToStr(Convert.ToString(Reader["PLATE2"]));
                if (!DBNull.Value.Equals(Reader["PLATE3"]))
                    res.Plate3 = Conversion.SQLToStr(Convert.ToString(Reader["PLATE3"]));
                if (!DBNull.Value.Equals(Reader["PLATE4"]))
                    res.Plate4 = Conversion.SQLToStr(Convert.ToString(Reader["PLATE4"]));
                if (!DBNull.Value.Equals(Reader["PHONE_HOME"]))
                    res.PhonePersonal = Conversion.SQLToStr(Convert.ToString(Reader["PHONE_HOME"]));
                if (!DBNull.Value.Equals(Reader["PHONE_OFFICE"]))
                    res.PhoneWork = Conversion.SQLToStr(Convert.ToString(Reader["PHONE_OFFICE"]));
                if (!DBNull.Value.Equals(Reader["MOBILE_PERSONAL"]))
                    res.MobilePersonal = Conversion.SQLToStr(Convert.ToString(Reader["MOBILE_PERSONAL"]));
                if (!DBNull.Value.Equals(Reader["MOBILE_OFFICE"]))
                    res.MobileWork = Conversion.SQLToStr(Convert.ToString(Reader["MOBILE_OFFICE"]));
                // The extra .ToString() before Convert.ToString gives the same string for a
                // non-null value, so these four lines behave like the ones above.
                if (!DBNull.Value.Equals(Reader["GROUPNAME"]))
                    res.GroupName = Conversion.SQLToStr(Convert.ToString(Reader["GROUPNAME"].ToString()));
                if (!DBNull.Value.Equals(Reader["EMAIL"]))
                    res.Email = Conversion.SQLToStr(Convert.ToString(Reader["EMAIL"].ToString()));
                if (!DBNull.Value.Equals(Reader["EMAIL_2"]))
                    res.EmailPersonal = Conversion.SQLToStr(Convert.ToString(Reader["EMAIL_2"].ToString()));
                if (!DBNull.Value.Equals(Reader["EMAIL_OFFICE"]))
                    res.EmailWork = Conversion.SQLToStr(Convert.ToString(Reader["EMAIL_OFFICE"].ToString()));
            }

            // From here on, every column is read the same way whatever the cryptography flag says.
            // Photo id, birth date, user name, timestamp, state, group and both password columns
            // are never decrypted.
            if (!DBNull.Value.Equals(Reader["ID_PHOTO"]))
                res.IdPhoto = Convert.ToInt32(Reader["ID_PHOTO"]);
            if (!DBNull.Value.Equals(Reader["DATE_OF_BIRTH"]))
                res.DateOfBirth = Convert.ToDateTime(Reader["DATE_OF_BIRTH"]);
            // The try block makes NCards optional. If the query behind the row has no NCards
            // column, the indexer throws, the exception is swallowed, and NCards keeps its
            // default. Any conversion error on a present value is swallowed the same way.
            try
            {
                if (!DBNull.Value.Equals(Reader["NCards"]))
                    res.NCards = Convert.ToInt32(Reader["NCards"]);
            }
            catch (Exception)
            {
            }
            
            if (!DBNull.Value.Equals(Reader["USERNAME"]))
                res.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            // When TIMESTAMP arrives as a DateTime, the culture argument has no effect. It is used
            // only if the column holds a string, which is then parsed with the culture returned by
            // ITCultureInfo.
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                res.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());
            // STATE_PERSON is stored as text and mapped to the state enum by
            // StringToEnum.CustomerStaffStateFromString, rather than cast from a number as the
            // card states are.
            if (!DBNull.Value.Equals(Reader["STATE_PERSON"]))
                res.State = StringToEnum.CustomerStaffStateFromString(Convert.ToString(Reader["STATE_PERSON"]));
            // The value is turned into a string and then parsed, so a numeric ID_GROUP of any
            // integer type converts. A value whose text is not an integer throws FormatException.
            if (!DBNull.Value.Equals(Reader["ID_GROUP"]))
                res.IDGroup = Convert.ToInt32(Reader["ID_GROUP"].ToString());
            if (!DBNull.Value.Equals(Reader["PASSWORD"]))
                res.Password = Convert.ToString(Reader["PASSWORD"]);
            if (!DBNull.Value.Equals(Reader["PASSWORD2"]))
                res.Password2 = Convert.ToString(Reader["PASSWORD2"]);

            // Runs only after every property has been assigned, so it sees the complete row as
            // loaded from the database. Any property set after this call is not part of that
            // state.
            res.UpdatePreviousValues();
            return res;
        }

        /// <summary>
        /// Reads the current reader row, so the reader must be positioned on a row. The
        /// SqlDataReader indexer throws IndexOutOfRangeException for a column name that is not in
        /// the result set.
        /// </summary>
        public BIGImportCardsDB ImportCardsData(ref SqlDataReader Reader)
        {
            BIGImportCardsDB res = new BIGImportCardsDB(ref _bigLogger, _connectionString, traceActive);
            // As in the staff mapper, ID is required: a NULL here throws InvalidCastException
            // instead of being skipped.
            res.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["IMPORT_NAME"]))
                res.ImportName = Convert.ToString(Reader["IMPORT_NAME"]);
            if (!DBNull.Value.Equals(Reader["USERNAME"]))
                res.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            // The provider only matters for string values. A DateTime column value is returned as
            // is.
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                res.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());
            res.UpdatePreviousValues();
            return res;
        }

        /// <summary>
        /// Unlike the other two mappers, this one checks ID for DBNull, so a row with no ID still
        /// yields a card with the default ID. Every column listed must still be present in the
        /// result set.
        /// </summary>
        public BIGCardDB CardData(ref SqlDataReader Reader)
        {
            BIGCardDB res;
            // Same creator-user constructor choice as the staff mapper: the overload with the
            // creator id is used only when that column is non-null.
            if (!DBNull.Value.Equals(Reader["ID_CREATOR_USER"]))
                res = new BIGCardDB(ref _bigLogger, _connectionString, traceActive,Convert.ToInt32(Reader["ID_CREATOR_USER"]));
            else
                res = new BIGCardDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"]))
                res.ID = Convert.ToInt32(Reader["ID"]);
            // CARD_NUMBER is converted to an unsigned 64-bit value. A negative stored number
            // throws OverflowException, while 4294967296 converts normally because it is beyond
            // Int32 but within UInt64.
            if (!DBNull.Value.Equals(Reader["CARD_NUMBER"]))
                res.CardNumber = Convert.ToUInt64(Reader["CARD_NUMBER"]);
            if (!DBNull.Value.Equals(Reader["ID_CUSTOMER"]))
                res.IDCustomer = Convert.ToInt32(Reader["ID_CUSTOMER"]);
            if (!DBNull.Value.Equals(Reader["ID_ENVIRONMENT_CUSTOMER"]))
                res.IDReservation = Convert.ToInt32(Reader["ID_ENVIRONMENT_CUSTOMER"]);
            if (!DBNull.Value.Equals(Reader["CARD_IDENTIFICATION"]))
                res.CardIdentification = Convert.ToInt32(Reader["CARD_IDENTIFICATION"]);
            // This is an unboxing cast, not a conversion. It works only when the boxed value's
            // type is exactly the enum's underlying type. For example, with an int-based enum, a
            // smallint column (boxed Int16) throws InvalidCastException. The columns below that
            // use Convert.ToInt32 before the cast accept any integer width.
            if (!DBNull.Value.Equals(Reader["CARD_TYPE"]))
                res.CardType = (CardType)Reader["CARD_TYPE"];
            if (!DBNull.Value.Equals(Reader["CREATED_DATE_TIME"]))
                res.CreatedDate = Convert.ToDateTime(Reader["CREATED_DATE_TIME"], BIG.Static.BIG.ITCultureInfo());
            // The flag columns are passed to GetBoolFromObjectValue as text. A bit column
            // therefore arrives as the Boolean.ToString form "True" or "False", and an integer
            // column as its digits.
            if (!DBNull.Value.Equals(Reader["VALID"]))
                res.IsValid = Conversion.GetBoolFromObjectValue(Reader["VALID"].ToString());
            if (!DBNull.Value.Equals(Reader["EXPIRATION_DATE"]))
                res.ExpirationDate = Convert.ToDateTime(Reader["EXPIRATION_DATE"], BIG.Static.BIG.ITCultureInfo());
            // STATE uses the same direct unboxing cast as CARD_TYPE, so it has the same exact-type
            // requirement.
            if (!DBNull.Value.Equals(Reader["STATE"]))
                res.State = (CardState)Reader["STATE"];
            if (!DBNull.Value.Equals(Reader["BUS_WRITTEN"]))
                res.BusWritten = Conversion.GetBoolFromObjectValue(Reader["BUS_WRITTEN"].ToString());
            if (!DBNull.Value.Equals(Reader["LOST"]))
                res.Lost = Conversion.GetBoolFromObjectValue(Reader["LOST"].ToString());
            if (!DBNull.Value.Equals(Reader["CARD_CODE"]))
                res.CardCode = Convert.ToString(Reader["CARD_CODE"]);
            if (!DBNull.Value.Equals(Reader["USERNAME"]))
                res.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                res.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());

            // From here, enum columns are converted to Int32 first and then cast. This accepts
            // tinyint, smallint or int storage and never checks that the number is a defined
            // member of the enum.
            if (!DBNull.Value.Equals(Reader["MANUFACTURER_SYSTEM"]))
                res.ManufacturerSystem = (ManufacturerSystem)Convert.ToInt32(Reader["MANUFACTURER_SYSTEM"]);
            if (!DBNull.Value.Equals(Reader["ID_MAC_GROUP"]))
                res.IDMACGroup = Convert.ToInt32(Reader["ID_MAC_GROUP"]);
            if (!DBNull.Value.Equals(Reader["ID_MAC_PLANT_CODE"]))
                res.IDMACPlantCode = Convert.ToInt32(Reader["ID_MAC_PLANT_CODE"]);
            if (!DBNull.Value.Equals(Reader["POS_KIND"]))
                res.POSKind = (POSKind)Convert.ToInt32(Reader["POS_KIND"]);
            if (!DBNull.Value.Equals(Reader["PRICE_PROFILE_INDEX"]))
                res.PriceProfileIndex = Convert.ToInt32(Reader["PRICE_PROFILE_INDEX"]);
            if (!DBNull.Value.Equals(Reader["VALIDITY_START_DATE"]))
                res.ValidFromDate = Convert.ToDateTime(Reader["VALIDITY_START_DATE"], BIG.Static.BIG.ITCultureInfo());
            if (!DBNull.Value.Equals(Reader["ID_TEMPLATE"]))
                res.IDTemplate = Convert.ToInt32(Reader["ID_TEMPLATE"]);
            if (!DBNull.Value.Equals(Reader["IS_TEMPLATE"]))
                res.IsTemplate = Conversion.GetBoolFromObjectValue(Reader["IS_TEMPLATE"].ToString());
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                res.Description = Convert.ToString(Reader["DESCRIPTION"]);
            if (!DBNull.Value.Equals(Reader["CREATION_DATE"]))
                res.CreationDate = Convert.ToDateTime(Reader["CREATION_DATE"], BIG.Static.BIG.ITCultureInfo());
            if (!DBNull.Value.Equals(Reader["CARD_KIND"]))
                res.CardKind = (CardKind)Convert.ToInt32(Reader["CARD_KIND"]);
            if (!DBNull.Value.Equals(Reader["EXPIREDANDREMOVED"]))
                res.ExpiredAndRemoved = Conversion.GetBoolFromObjectValue(Reader["EXPIREDANDREMOVED"].ToString());
            if (!DBNull.Value.Equals(Reader["IMPORTED"]))
                res.Imported = Convert.ToInt32(Reader["IMPORTED"]);
            if (!DBNull.Value.Equals(Reader["NOTE"]))
                res.Note = Convert.ToString(Reader["NOTE"]);
            if (!DBNull.Value.Equals(Reader["INFO_NAME"]))
                res.InfoName = Convert.ToString(Reader["INFO_NAME"]);
            if (!DBNull.Value.Equals(Reader["INFO_SURNAME"]))
                res.InfoSurname = Convert.ToString(Reader["INFO_SURNAME"]);
            if (!DBNull.Value.Equals(Reader["KEEP_AT_CHECKOUT"]))
                res.KeepAtCheckOut = Conversion.GetBoolFromObjectValue(Reader["KEEP_AT_CHECKOUT"].ToString());
            if (!DBNull.Value.Equals(Reader["CARD_AUTOCHECKIN"]))
                res.CardAutoCheckIn = Conversion.GetBoolFromObjectValue(Reader["CARD_AUTOCHECKIN"].ToString());
            // CISAOPTIONS and CARDUID are kept as raw strings, whatever their stored type, with no
            // SQLToStr processing.
            if (!DBNull.Value.Equals(Reader["CISAOPTIONS"]))
                res.CISAOptions = Reader["CISAOPTIONS"].ToString();
            if (!DBNull.Value.Equals(Reader["DELAYED_CHECKIN"]))
                res.DelayedCheckIn = Conversion.GetBoolFromObjectValue(Reader["DELAYED_CHECKIN"].ToString());
            if (!DBNull.Value.Equals(Reader["PMS_CHECKIN"]))
                res.PMSCheckIn = Conversion.GetBoolFromObjectValue(Reader["PMS_CHECKIN"].ToString());
            if (!DBNull.Value.Equals(Reader["NEEDTOREWRITE"]))
                res.NeedToRewrite = Conversion.GetBoolFromObjectValue(Reader["NEEDTOREWRITE"].ToString());
            if (!DBNull.Value.Equals(Reader["CARDUID"]))
                res.CardUID = Reader["CARDUID"].ToString();
            if (!DBNull.Value.Equals(Reader["EXPIRATIONDATE_WRITTEN_CISA"]))
                res.ExpirationDateWrittenCISA = Convert.ToDateTime(Reader["EXPIRATIONDATE_WRITTEN_CISA"], BIG.Static.BIG.ITCultureInfo());
            // ORIGINAL_CARD, CISA_NCOPY and MAX_CONNECTIONS are parsed from their string form, so
            // a value with a fractional or non-numeric text throws FormatException rather than
            // being rounded.
            if (!DBNull.Value.Equals(Reader["ORIGINAL_CARD"]))
                res.OriginalCardID = Convert.ToInt32(Reader["ORIGINAL_CARD"].ToString());
            if (!DBNull.Value.Equals(Reader["CISA_NCOPY"]))
                res.CISANCopy = Convert.ToInt32(Reader["CISA_NCOPY"].ToString());
            if (!DBNull.Value.Equals(Reader["MAX_CONNECTIONS"]))
                res.MaxConnection = Convert.ToInt32(Reader["MAX_CONNECTIONS"].ToString());
            // The if/else below is the body of this check, so Owner is set only when the name
            // column is non-null. The surname column is read without its own DBNull check. In the
            // plain branch a NULL surname becomes an empty string, giving for example "Anna " with
            // a trailing space.
            if (!DBNull.Value.Equals(Reader["CARD_CUSTOMER_STAFF_NAME"]))
                if (useCryptographyOncustomerStaffData == true)
                    res.Owner = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["CARD_CUSTOMER_STAFF_NAME"]), "YOUR_ENCRYPTION_KEY")) + " " + Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(Reader["CARD_CUSTOMER_STAFF_SURNAME"]), "YOUR_ENCRYPTION_KEY"));
                else
                    res.Owner = Convert.ToString(Reader["CARD_CUSTOMER_STAFF_NAME"]) + " " + Convert.ToString(Reader["CARD_CUSTOMER_STAFF_SURNAME"]);


            // Called after Owner and every other column are assigned, matching the staff and
            // import mappers.
            res.UpdatePreviousValues();
            return res;
        }

        /// <summary>
        /// Builds a lightweight template record from only ID and DESCRIPTION. Unlike the other
        /// builders, it uses the parameterless constructor, passes no logger or connection string,
        /// and does not call UpdatePreviousValues.
        /// </summary>
        public BIGTemplateCard TemplateCardData(ref SqlDataReader Reader)
        {
            BIGTemplateCard res = new BIGTemplateCard();
            if (!DBNull.Value.Equals(Reader["ID"]))
                res.ID = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                res.Description = Convert.ToString(Reader["DESCRIPTION"]);
            return res;
        }
        #endregion
    }
}
