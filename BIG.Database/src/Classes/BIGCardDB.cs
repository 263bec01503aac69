/*
 * Maps one CARDS row to an object whose fields mirror its columns. SaveChanges inserts the row
 * when fi is -1 and otherwise updates it under an optimistic TIMESTAMP check, and Delete removes
 * it together with its CARD_ENVIRONMENT and CARDS_POS_HISTORY rows. The previous_ fields keep the
 * last saved or loaded values: GetSaveChangesTraceNotes compares the current fields against them,
 * SaveChanges uses that text to skip unchanged saves and to choose follow-up steps, and
 * UpdatePreviousValues then refreshes them. The remaining methods query or change the card's
 * CARD_ENVIRONMENT links, each on its own SqlConnection, catching errors and logging them when
 * bigLogger is set. When bigsrv3 is set, it receives refresh notifications, and loaded LDAP
 * settings let SaveChanges update directory entries.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using BIG.Static;
using System.Runtime.InteropServices;
using BIGServer3;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Exposed to COM with no generated class interface, so COM clients reach this type only
    /// through IBIGCardDB.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class BIGCardDB : BIGAbstractClassDB, IBIGCardDB
    {
        /// <summary>
        /// The CISA options a card can carry, stored as their number in CISAOptions; the same
        /// numbers as BIG.Static.Enum.CISAOption (override privacy = privacy, offline storage =
        /// office).
        /// </summary>
        public enum CISAOptionType
        {
            /// <summary>
            /// The int cast makes this member a constant copy of the other enum's value, so
            /// renumbering BIG.Static.Enum.CISAOption renumbers this member as well when the code
            /// is rebuilt.
            /// </summary>
            OVERRIDEPRIVACY = (int)global::BIG.Static.Enum.CISAOption.privacy,
            OFFLINESTORAGE = (int)global::BIG.Static.Enum.CISAOption.office
        }

        /// <summary>
        /// No constructor assigns this field. The three-argument SaveChanges overload stores its
        /// server here, and the field keeps that value, so a later Delete on the same object also
        /// sends its notification.
        /// </summary>
        public BIGServer bigsrv3;

        /// <summary>
        /// Computed on every read from the manufacturer system and the validity window; it is never
        /// stored or traced.
        /// </summary>
        public Enum.CardExpirationState ExpirationState
        {
            get
            {
                // Uses the current validFromDate and expirationDate, including edits that are not
                // yet saved, so the state can differ from what the stored row would give until
                // SaveChanges runs.
                return AccessControl.GetCardExpirationState(manufacturerSystem, validFromDate, expirationDate);
            }
        }
        #region Private variables
        /// <summary>
        /// Written unquoted into CARD_NUMBER and returned by GetTraceKeywords, so audit records for
        /// this card are found by its number.
        /// </summary>
        private ulong cardNumber = 0;
        /// <summary>
        /// The customer key used by GetMaxDepartureDate, by the customer staff lookup in the LDAP
        /// step, and by the permission update that SaveChanges runs after a save.
        /// </summary>
        private int idCustomer = 0;
        /// <summary>
        /// After a successful update, SaveChanges compares this with previous_cardUID to decide on
        /// the customer-data refresh. An empty value keeps the LDAP step from running.
        /// </summary>
        private string cardUID = "";
        /// <summary>
        /// Stored in the ID_ENVIRONMENT_CUSTOMER column, and traced under that column name rather
        /// than under a reservation label.
        /// </summary>
        private int idReservation = 0;
        private int idMACPlantCode = 0;
        private int idMACGroup = 0;
        private int cardIdentification = 0;
        /// <summary>
        /// GuestCardStandard, the default, changes several queries. The AddMissing methods give
        /// guest cards no Room links unless ForceRoom is set,
        /// HasCISAEnvironamentsAccessesByCardType uses its first query for them, and
        /// GetMaxDepartureDate queries departures only for this type.
        /// </summary>
        private Enum.CardType cardType = Enum.CardType.GuestCardStandard;
        private DateTime createdDateTime = DateTime.MinValue;
        /// <summary>
        /// Booleans such as this one are put into the SQL as the quoted text 'True' or 'False', and
        /// SQL Server converts that text to a bit value.
        /// </summary>
        private bool isValid = false;
        private bool lost = false;
        /// <summary>
        /// MinValue until set. GetMaxDepartureDate returns it as its fallback, and the LDAP step
        /// treats the card as active only while this is later than DateTime.Now.
        /// </summary>
        private DateTime expirationDate = DateTime.MinValue;
        /// <summary>
        /// Starts at construction time rather than MinValue, so a new card counts as valid from the
        /// moment the object was created unless a caller sets this.
        /// </summary>
        private DateTime validFromDate = DateTime.Now;
        /// <summary>
        /// Holds the enum's zero value until set. Reserved enables the autocheckin notifications
        /// and the LDAP step in SaveChanges. Checkout and NotValid make
        /// AddMelvetoMissingEnvironmentsRelation create locked links. It is written to STATE as a
        /// quoted integer.
        /// </summary>
        private Enum.CardState state;
        /// <summary>
        /// SaveChanges runs the customer-staff permission update and the LDAP step only while this
        /// is true.
        /// </summary>
        private bool busWritten = false;
        /// <summary>
        /// When set through CardCode, this holds the normalised text. SQLText doubles any quotes in
        /// it for the INSERT and the UPDATE.
        /// </summary>
        private string cardCode = "";
        /// <summary>
        /// Passed to the expiration calculation behind ExpirationState, and through that to Color.
        /// </summary>
        private Enum.ManufacturerSystem manufacturerSystem = Enum.ManufacturerSystem.BIG;
        /// <summary>
        /// Selects how the Credit getter gets its value. With this default POSKindGailTec kind, the
        /// getter queries the database whenever fi is positive.
        /// </summary>
        private Enum.POSKind posKind = Enum.POSKind.POSKindGailTec;
        /// <summary>
        /// Defaults to 1, and is written unquoted to PRICE_PROFILE_INDEX by both the INSERT and the
        /// UPDATE.
        /// </summary>
        private int priceProfileIndex = 1;
        /// <summary>
        /// This is the value SaveChanges writes to CREDIT and the trace compares. The value the
        /// Credit getter computes from environments is held in a local variable and is not written
        /// back here.
        /// </summary>
        private double credit = 0;
        /// <summary>
        /// Clearing this on a saved card makes SaveChanges set ID_TEMPLATE to 0 on all cards whose
        /// ID_TEMPLATE equals fi.
        /// </summary>
        private bool isTemplate = false;
        private string description = "";
        /// <summary>
        /// Other cards' ID_TEMPLATE values are matched against fi when this card is deleted or
        /// stops being a template, and those values are reset to 0.
        /// </summary>
        private int idTemplate = 0;
        /// <summary>
        /// Written to ID_CREATOR_USER by the INSERT and by every UPDATE. A loaded card must
        /// therefore carry the creator's ID here when it is saved again, or the column is
        /// overwritten with -1.
        /// </summary>
        private int idCreationUser = -1;
        /// <summary>
        /// Not used by SaveChanges. The INSERT fills CREATION_DATE from GETDATE(), the UPDATE
        /// leaves that column alone, and neither the snapshot nor the trace includes this field.
        /// </summary>
        private DateTime creationDateTime = DateTime.MinValue;
        private Enum.CardKind cardKind;
        /// <summary>
        /// When true, SaveChanges skips the LDAP step for this card.
        /// </summary>
        private bool expiredAndRemoved = false;
        /// <summary>
        /// Written unquoted to IMPORTED. A new object starts at -1.
        /// </summary>
        private int imported = -1;
        /// <summary>
        /// NOTE, INFO_NAME and INFO_SURNAME are written as N'' literals after StrToSQL, so these
        /// three text columns receive Unicode strings.
        /// </summary>
        private string note = "";
        private string infoName = "";
        private string infoSurname = "";
        private bool keepAtCheckout = false;
        /// <summary>
        /// Controls the RESERVED_CARD_ENABLE_AUTOCHECKIN notifications that SaveChanges sends for
        /// reserved cards, and the one Delete sends before it touches the database.
        /// </summary>
        private bool cardAutocheckin = false;
        /// <summary>
        /// Written to CISAOPTIONS with its single quotes doubled by SQLText, and without the N
        /// prefix that the note and info name columns get.
        /// </summary>
        private string cisaOptions = "";
        private bool delayedCheckIn = false;
        private bool pmsCheckin = false;
        private bool needToRewrite = false;
        /// <summary>
        /// Written to ORIGINAL_CARD. CISATotalCopy counts the cards whose ORIGINAL_CARD equals this
        /// value, or equals fi when this value is -1.
        /// </summary>
        private int originalCardID = -1;
        /// <summary>
        /// MinValue until set, and formatted by DateTimeToSQL like the other dates in the INSERT
        /// and the UPDATE.
        /// </summary>
        private DateTime expirationDateTimeWrittenCISA = DateTime.MinValue;
        /// <summary>
        /// The stored copy number, separate from CISATotalCopy, which counts rows in CARDS instead.
        /// </summary>
        private int cisaNCopy = 1;
        /// <summary>
        /// Written to the MAX_CONNECTIONS column by both SQL statements.
        /// </summary>
        private int maxConnection = 0;
        /// <summary>
        /// Exposed through Owner, but it is absent from the snapshot, the trace and both SQL
        /// statements, so SaveChanges does not persist it.
        /// </summary>
        private string owner = "";

        /// <summary>
        /// Snapshot of the last saved or loaded values. GetSaveChangesTraceNotes compares against
        /// it to build the audit text, and SaveChanges compares against it to decide on permission
        /// refreshes. UpdatePreviousValues refreshes it.
        /// </summary>
        private ulong previous_cardNumber = 0;
        private int previous_idCustomer = 0;
        private int previous_idReservation = 0;
        private int previous_idMACPlantCode = 0;
        private int previous_idMACGroup = 0;
        private int previous_cardIdentification = 0;
        private string previous_cardUID = "";
        private Enum.CardType previous_cardType = Enum.CardType.GuestCardStandard;
        private DateTime previous_createdDateTime = DateTime.MinValue;
        private bool previous_isValid = false;
        private DateTime previous_expirationDate = DateTime.MinValue;
        private DateTime previous_validFromDate = DateTime.Now;
        private Enum.CardState previous_state;
        private bool previous_busWritten = false;
        private bool previous_lost = false;
        private string previous_cardCode = "";
        private Enum.ManufacturerSystem previous_manufacturerSystem = Enum.ManufacturerSystem.BIG;
        private Enum.POSKind previous_posKind = Enum.POSKind.POSKindGailTec;
        private int previous_priceProfileIndex = 1;
        private double previous_credit = 0;
        private string previous_description = "";
        private int previous_idTemplate = 0;
        private bool previous_isTemplate = false;
        private int previous_idCreationUser = -1;
        private Enum.CardKind previous_cardKind;
        private bool previous_expiredAndRemoved = false;
        private int previous_imported = -1;
        private string previous_note = "";
        private string previous_infoName = "";
        private string previous_infoSurname = "";
        private bool previous_keepAtCheckout = false;
        private bool previous_cardAutocheckin = false;
        private string previous_cisaOptions = "";
        private bool previous_delayedCheckin = false;
        private bool previous_pmsCheckIn = false;
        private bool previous_needToRewrite = false;
        private int previous_originalCardId = -1;
        private DateTime previous_expirationDateTimeWrittenCISA = DateTime.MinValue;
        private int previous_cisaNCopy = 1;
        private int previous_maxConnection = 0;

        /// <summary>
        /// LDAP settings stay at these defaults unless LoadLDAPData finds LDAPServerEnabled set.
        /// The parameterless constructor never calls LoadLDAPData, so LDAP stays off for objects
        /// built that way.
        /// </summary>
        private bool LDAPEnabled = false;
        /// <summary>
        /// Joined with LDAPServerPort as "address:port" for each LDAP call in SaveChanges.
        /// </summary>
        private string LDAPServerIP = "127.0.0.1";
        private int LDAPServerPort = 389;
        /// <summary>
        /// LDAPUsername and LDAPPassword are passed to each LDAP check, add and remove call in
        /// SaveChanges as the directory credentials.
        /// </summary>
        private string LDAPUsername = "";
        private string LDAPPassword = "";
        /// <summary>
        /// The base under which entries are checked, added or removed, and the name written into
        /// the info log lines after each change.
        /// </summary>
        private string LDAPBaseDN = "";
        /// <summary>
        /// When false, SaveChanges skips the customer-staff user permission update even if validity
        /// fields changed.
        /// </summary>
        public bool CheckUser = true;
        /// <summary>
        /// Cache for CISATotalCopy. The getter overwrites it on every read.
        /// </summary>
        private int totalCopyNumber = 1;
        #endregion

        #region Properties
        public ulong CardNumber
        {
            get { return cardNumber; }
            set { cardNumber = value; }
        }

        public int IDCustomer
        {
            get { return idCustomer; }
            set { idCustomer = value; }
        }

        /// <summary>
        /// Changes only the in-memory value. A save does not store it, because owner is not part of
        /// either SQL statement.
        /// </summary>
        public string Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        public int IDReservation
        {
            get { return idReservation; }
            set { idReservation = value; }
        }

        public int IDMACGroup
        {
            get { return idMACGroup; }
            set { idMACGroup = value; }
        }

        public int IDMACPlantCode
        {
            get { return idMACPlantCode; }
            set { idMACPlantCode = value; }
        }

        public int CardIdentification
        {
            get { return cardIdentification; }
            set { cardIdentification = value; }
        }

        /// <summary>
        /// Changes only the object. UpdateCardUID is the path that writes a padded UID straight to
        /// the row and clears that UID from other cards.
        /// </summary>
        public string CardUID
        {
            get { return cardUID; }
            set { cardUID = value; }
        }

        /// <summary>
        /// Tipologia chiave Check-in (0) , chiave Extra (1), chiave Service (2)
        /// </summary>
        public Enum.CardType CardType
        {
            get { return cardType; }
            set { cardType = value; }
        }

        /// <summary>
        /// The INSERT ignores this value and stores GETDATE(), and the UPDATE does not write
        /// CREATED_DATE_TIME, so a value set here reaches only the trace.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return createdDateTime; }
            set { createdDateTime = value; }
        }

        /// <summary>
        /// Reads and writes CreatedDate in the WelbeRia timestamp format. The setter first passes
        /// the value through DelphiValueToString.
        /// </summary>
        public string CreatedDateAsString
        {
            get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(createdDateTime, false); }
            set { createdDateTime = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(BIG.Static.Conversion.DelphiValueToString(value)); }
        }

        public bool IsValid
        {
            get { return isValid; }
            set { isValid = value; }
        }

        public bool Lost
        {
            get { return lost; }
            set { lost = value; }
        }
        public bool IsTemplate
        {
            get { return isTemplate; }
            set { isTemplate = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public int IDTemplate
        {
            get { return idTemplate; }
            set { idTemplate = value; }
        }

        public DateTime ExpirationDate
        {
            get { return expirationDate; }
            set { expirationDate = value; }
        }

        public DateTime ValidFromDate
        {
            get { return validFromDate; }
            set { validFromDate = value; }
        }

        public string ExpirationDateAsString
        {
            get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(expirationDate, false); }
            // Uses the same normalise-then-parse pair as CreatedDateAsString, but fills
            // expirationDate, which ExpirationState, GetMaxDepartureDate and the LDAP step read.
            set { expirationDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(BIG.Static.Conversion.DelphiValueToString(value)); }
        }

        public string ValidFromDateAsString
        {
            get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(validFromDate, false); }
            // Fills validFromDate and replaces its construction-time default. ExpirationState and
            // the permission check in SaveChanges read the new value.
            set { validFromDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(BIG.Static.Conversion.DelphiValueToString(value)); }
        }

        public Enum.CardState State
        {
            get { return state; }
            set { state = value; }
        }

        public bool BusWritten
        {
            get { return busWritten; }
            set { busWritten = value; }
        }

        public string CardCode
        {
            get { return cardCode; }
            // Incoming values are normalised through DelphiValueToString, so the stored code can
            // differ from what the caller passed.
            set { cardCode = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        public Enum.ManufacturerSystem ManufacturerSystem
        {
            get { return manufacturerSystem; }
            set { manufacturerSystem = value; }
        }

        public Enum.POSKind POSKind
        {
            get { return posKind; }
            set { posKind = value; }
        }

        public int PriceProfileIndex
        {
            get { return priceProfileIndex; }
            set { priceProfileIndex = value; }
        }

        /// <summary>
        /// Derived from state, expiration state, bus-written flag and validity; nothing is stored.
        /// </summary>
        public Enum.CardImageColor Color
        {
            get
            {
                // Reads the ExpirationState property, so each read of Color also recomputes the
                // expiration state from the current dates.
                return AccessControl.GetCardImageColor(state, ExpirationState, busWritten, isValid);
            }
        }

        /// <summary>
        /// For the GailTec POS the value is rebuilt from the database on every read, and the stored
        /// credit field is ignored. For the other POS kinds shown, the stored field is returned.
        /// The setter always writes the stored field only.
        /// </summary>
        public double Credit
        {
            get
            {
                // Controllo se la carta è stata imposta all'interno del POS
                double CreditValue = credit;
                // Kinds not listed here keep CreditValue at the stored credit, because the switch
                // has no default branch.
                switch (posKind)
                {
                    case Enum.POSKind.POSKindVisa:
                        CreditValue = credit;
                        break;
                    case Enum.POSKind.POSKindBIG:
                        CreditValue = credit;
                        break;
                    case Enum.POSKind.POSKindGailTec:
                        // A card that has no positive fi value cannot have linked environments, so
                        // it keeps the stored credit.
                        if (fi > 0)
                        {
                            SqlConnection dbConnection = new SqlConnection();
                            SqlCommand dbCommand;
                            // The reader starts as null so that the finally block can tell whether
                            // ExecuteReader was reached before it tries to close it.
                            SqlDataReader myReader = null;
                            try
                            {
                                dbConnection.ConnectionString = connectionString;
                                dbCommand = new SqlCommand();
                                dbCommand.Connection = dbConnection;
                                dbCommand.CommandType = CommandType.Text;
                                dbConnection.Open();
                                // Only valid, unlocked links to Customized environments are read,
                                // and only those that contain a GailTec electrolock device. Each
                                // matching row's CustomSetting names one bit of the credit.
                                dbCommand.CommandText = "SELECT CustomSetting FROM ENVIRONMENT INNER JOIN CARD_ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT=ENVIRONMENT.ID AND ID_CARD="
                                                        + ((int)fi).ToString()
                                                        + " AND VALID=1 AND LOCKED=0 INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT_DEVICES.ID_ENVIRONMENT=ENVIRONMENT.ID INNER JOIN DEVICES ON DEVICES.ID=ENVIRONMENT_DEVICES.ID_DEVICE INNER JOIN KNOWN_DEVICES ON KNOWN_DEVICES.ID=DEVICES.ID_MELVETO_DEVICE AND MANUFACTURER_SYSTEM=" + ((int)global::BIG.Static.Enum.ManufacturerSystem.GTS).ToString() + " AND DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.GAILTEC_ELECTROLOCK).ToString() + " WHERE TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Customized).ToString() + ";";
                                // Each read of Credit for a POSKindGailTec card with a positive fi
                                // runs this query on a new connection, so reading it in a loop
                                // costs one round trip per read.
                                myReader = dbCommand.ExecuteReader();

                                if (myReader.HasRows)
                                {
                                    // Each CustomSetting index from 0 to 23 sets one bit.
                                    // Non-numeric values, NULLs and out-of-range indices are
                                    // ignored, and a duplicate index just sets the same bit again.
                                    bool[] bools = new bool[24];
                                    for (int k = 0; k <= bools.GetUpperBound(0); k++) { bools[k] = false; }
                                    while (myReader.Read())
                                    {
                                        int index;
                                        if (!DBNull.Value.Equals(myReader["CustomSetting"]))
                                        {
                                            // Parses the text form of the column, so values stored
                                            // as numbers or as numeric strings are both accepted,
                                            // and anything else is skipped.
                                            if (int.TryParse(myReader["CustomSetting"].ToString(), out index))
                                            {
                                                if (index >= 0 && index <= bools.GetUpperBound(0))
                                                    bools[index] = true;
                                            }
                                        }
                                    }

                                    // BitArray packs bools[k] into bit k%8 of byte k/8, least
                                    // significant bit first. The fourth byte stays zero, so the
                                    // integer is at most 16777215. Example: indices 0 and 2 give
                                    // bytes {5,0,0,0}, so the integer is 5 and the credit is 0.05.
                                    System.Collections.BitArray bitArr = new BitArray(bools);
                                    // BitConverter.ToInt32 needs four bytes, but the 24 flags fill
                                    // only the first three, which leaves the top byte zero.
                                    byte[] bytes = new byte[4];
                                    bitArr.CopyTo(bytes, 0);
                                    // ToInt32 follows the machine's byte order. The example above
                                    // assumes little-endian, where byte 0 is the least
                                    // significant.
                                    CreditValue = BitConverter.ToInt32(bytes, 0);
                                    // CreditValue is a double, so this division keeps the cents:
                                    // 1234 becomes 12.34.
                                    CreditValue = CreditValue / 100;
                                }
                                myReader.Close();
                                dbConnection.Close();
                            }
                            catch (Exception excp)
                            {
                                // A query failure is logged and does not propagate, so the getter
                                // still returns a value to its caller.
                                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR,
                                                                     this.GetType().Name, "Credit", excp.Message);
                            }
                            finally
                            {
                                // Closes whatever the try left open, so the normal path, where
                                // Close already ran, and an early failure both end with the reader
                                // and connection closed.
                                if ((myReader != null) && (!(myReader.IsClosed))) myReader.Close();
                                if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
                            }
                        }
                        break;
                }
                // When the query finds no rows or fails, this falls back to the stored credit
                // value.
                return CreditValue;
            }
            set
            {
                credit = value;
            }
        }

        public int IdCreationUser
        {
            get { return idCreationUser; }
            set { idCreationUser = value; }
        }

        public DateTime CreationDate
        {
            get { return creationDateTime; }
            set { creationDateTime = value; }

        }

        public Enum.CardKind CardKind
        {
            get { return cardKind; }
            set { cardKind = value; }
        }

        public bool ExpiredAndRemoved
        {
            get { return expiredAndRemoved; }
            set { expiredAndRemoved = value; }
        }

        public int Imported
        {
            get { return imported; }
            set { imported = value; }
        }

        public string Note
        {
            get { return note; }
            set { note = value; }
        }

        public string InfoName
        {
            get { return infoName; }
            set { infoName = value; }
        }

        public string InfoSurname
        {
            get { return infoSurname; }
            set { infoSurname = value; }
        }

        public bool KeepAtCheckOut
        {
            get { return keepAtCheckout; }
            set { keepAtCheckout = value; }
        }

        public bool CardAutoCheckIn
        {
            get { return cardAutocheckin; }
            set { cardAutocheckin = value; }
        }

        public string CISAOptions
        {
            get { return cisaOptions; }
            set { cisaOptions = value; }
        }

        public bool DelayedCheckIn
        {
            get { return delayedCheckIn; }
            set { delayedCheckIn = value; }
        }

        public bool PMSCheckIn
        {
            get { return pmsCheckin; }
            set { pmsCheckin = value; }
        }

        public bool NeedToRewrite
        {
            get { return needToRewrite; }
            set { needToRewrite = value; }
        }

        public int OriginalCardID
        {
            get { return originalCardID; }
            set { originalCardID = value; }
        }

        public DateTime ExpirationDateWrittenCISA
        {
            get { return expirationDateTimeWrittenCISA; }
            set { expirationDateTimeWrittenCISA = value; }
        }
        public int CISANCopy
        {
            get { return cisaNCopy; }
            set { cisaNCopy = value; }
        }

        public int MaxConnection
        {
            get { return maxConnection; }
            set { maxConnection = value; }
        }

        /// <summary>
        /// Counts the original card plus every card whose ORIGINAL_CARD points to it. Example: an
        /// original with two copies gives 3, whether it is read on the original or on either copy.
        /// When fi is not positive, or the query fails, the result is 1.
        /// </summary>
        public int CISATotalCopy
        {
            get
            {
                // Reset on every read, so a skipped or failed query yields 1 rather than an
                // earlier count.
                totalCopyNumber = 1;
                if (fi > 0)
                {
                    SqlConnection dbConnection = new SqlConnection();
                    try
                    {
                        dbConnection.ConnectionString = connectionString;
                        SqlCommand dbCommand = new SqlCommand();
                        dbCommand.Connection = dbConnection;
                        dbCommand.CommandType = CommandType.Text;
                        dbConnection.Open();

                        // An originalCardID of -1 marks this card as an original, so its own fi is
                        // the root of the copy family.
                        if (originalCardID == -1)
                            dbCommand.CommandText = "SELECT COUNT(*) FROM CARDS WHERE ORIGINAL_CARD = " + fi;
                        else
                            dbCommand.CommandText = "SELECT COUNT(*) FROM CARDS WHERE ORIGINAL_CARD = " + originalCardID;
                        // COUNT(*) matches only the copies. A card saved with originalCardID -1
                        // stores -1 in ORIGINAL_CARD and is not matched, so the +1 adds the
                        // original card itself.
                        totalCopyNumber = Convert.ToInt32(dbCommand.ExecuteScalar()) + 1;

                        dbConnection.Close();
                    }
                    catch (Exception excp)
                    {
                        if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR,
                                                             this.GetType().Name, "Credit", excp.Message);
                    }
                    finally
                    {
                        if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
                    }
                }
                return totalCopyNumber;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Verifica se una card ha accesso valido ad un'envs CISA (Checkpoint, Area, Chiave)
        /// </summary>
        public bool HasCISAEnvironamentsAccesses()
        {
            bool bHasAccess = false;
            try
            {
                // The inner try covers everything from opening the connection to reading the
                // count. The outer catch covers only what lies outside it, and both handlers just
                // log.
                SqlConnection dbConnection = new SqlConnection();
                try
                {
                    dbConnection.ConnectionString = connectionString;
                    SqlCommand dbCommand = new SqlCommand();
                    dbCommand.Connection = dbConnection;
                    dbCommand.CommandType = CommandType.Text;
                    dbConnection.Open();
                    // DISTINCT avoids counting one environment several times when it has several
                    // devices.
                    dbCommand.CommandText = "SELECT COUNT(DISTINCT(ENVIRONMENT.ID)) FROM ENVIRONMENT "
                                            + " INNER JOIN CARD_ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT.ID "
                                            + " LEFT JOIN ENVIRONMENT_DEVICES ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT_DEVICES.ID_ENVIRONMENT "
                                            + " LEFT JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID "
                                            + " LEFT JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID "
                                            + " WHERE CARD_ENVIRONMENT.ID_CARD =  " + fi.ToString() + " AND CARD_ENVIRONMENT.VALID = 1 "
                                            + " AND (ENVIRONMENT.TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Area).ToString()
                                            + " OR ENVIRONMENT.TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.CISAArea).ToString()
                                            + " OR ENVIRONMENT.ID_RELATED_ENVIRONMENT > 0 OR KNOWN_DEVICES.MANUFACTURER = 'CISA')";
                    // A valid link counts if its environment is Area or CISAArea, has a related
                    // environment, or holds a device whose known-device manufacturer is 'CISA'.
                    // The LEFT JOINs keep environments that have no devices, so the type tests
                    // still reach them.
                    bHasAccess = Convert.ToInt32(dbCommand.ExecuteScalar()) > 0;
                    dbConnection.Close();
                }
                catch (Exception excp)
                {
                    if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR,
                                                         this.GetType().Name, "HasCISAEnvironamentsAccesses", excp.Message);
                }
                finally
                {
                    if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
                }
            }
            catch (Exception excp)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR,
                                                     this.GetType().Name, "HasCISAInformation", excp.Message);
            }
            // False is also returned after a failure, so only the log tells an error apart from a
            // card with no such access.
            return bHasAccess;
        }

        /// <summary>
        /// Guest standard cards ignore plain Area environments but count CISA-device and
        /// related-environment links. All other card types count only Area and CISAArea, whatever
        /// their devices are.
        /// </summary>
        public bool HasCISAEnvironamentsAccessesByCardType()
        {
            bool bHasAccess = false;
            try
            {
                SqlConnection dbConnection = new SqlConnection();
                try
                {
                    dbConnection.ConnectionString = connectionString;
                    SqlCommand dbCommand = new SqlCommand();
                    dbCommand.Connection = dbConnection;
                    dbCommand.CommandType = CommandType.Text;
                    dbConnection.Open();
                    // Which environment types grant CISA access depends on the card type.
                    if (cardType == Enum.CardType.GuestCardStandard)
                    {
                        // The device joins are LEFT joins, so a CISAArea environment with no
                        // devices still counts, while plain devices without the 'CISA'
                        // manufacturer add nothing.
                        dbCommand.CommandText = "SELECT COUNT(DISTINCT(ENVIRONMENT.ID)) FROM ENVIRONMENT "
                                                + " INNER JOIN CARD_ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT.ID "
                                                + " LEFT JOIN ENVIRONMENT_DEVICES ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT_DEVICES.ID_ENVIRONMENT "
                                                + " LEFT JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID "
                                                + " LEFT JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID "
                                                + " WHERE CARD_ENVIRONMENT.ID_CARD =  " + fi.ToString() + " AND CARD_ENVIRONMENT.VALID = 1 "
                                                + " AND (ENVIRONMENT.TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.CISAArea).ToString()
                                                + " OR ENVIRONMENT.ID_RELATED_ENVIRONMENT > 0 OR KNOWN_DEVICES.MANUFACTURER = 'CISA')";
                    }
                    else
                    {
                        // ENVIRONMENT_DEVICES is joined but not filtered on. COUNT(DISTINCT) keeps
                        // the result at one per matching environment, however many devices that
                        // environment has.
                        dbCommand.CommandText = "SELECT COUNT(DISTINCT(ENVIRONMENT.ID)) FROM ENVIRONMENT "
                                                + " INNER JOIN CARD_ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT.ID "
                                                + " LEFT JOIN ENVIRONMENT_DEVICES ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT_DEVICES.ID_ENVIRONMENT "
                                                + " WHERE CARD_ENVIRONMENT.ID_CARD =  " + fi.ToString() + " AND CARD_ENVIRONMENT.VALID = 1 "
                                                + " AND (ENVIRONMENT.TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Area).ToString()
                                                + " OR ENVIRONMENT.TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.CISAArea).ToString() + ")";
                    }
                    bHasAccess = Convert.ToInt32(dbCommand.ExecuteScalar()) > 0;
                    dbConnection.Close();
                }
                catch (Exception excp)
                {
                    if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR,
                                                         this.GetType().Name, "HasCISAEnvironamentsAccesses", excp.Message);
                }
                finally
                {
                    if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
                }
            }
            catch (Exception excp)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR,
                                                     this.GetType().Name, "HasCISAInformation", excp.Message);
            }
            // As in HasCISAEnvironamentsAccesses, a failure returns false, the same as a card
            // without access.
            return bHasAccess;
        }

        /// <summary>
        /// True only if a valid link exists to a Room environment that contains a device of the
        /// given known-device ID.
        /// </summary>
        public bool HasCISARoomsAccesses(int IDCISALock)
        {
            bool bHasAccess = false;
            try
            {
                SqlConnection dbConnection = new SqlConnection();
                try
                {
                    dbConnection.ConnectionString = connectionString;
                    SqlCommand dbCommand = new SqlCommand();
                    dbCommand.Connection = dbConnection;
                    dbCommand.CommandType = CommandType.Text;
                    dbConnection.Open();
                    // All joins are INNER joins, so a Room link counts only when the room has a
                    // device whose ID_MELVETO_DEVICE equals IDCISALock. One link can be counted
                    // more than once when several such devices exist, which the > 0 test ignores.
                    dbCommand.CommandText = "SELECT COUNT(CARD_ENVIRONMENT.ID) FROM CARD_ENVIRONMENT "
                                            + " INNER JOIN ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT.ID AND ENVIRONMENT.[TYPE_ENVIRONMENT]=" + ((int)Enum.EnvironmentType.Room).ToString()
                                            + "  INNER JOIN ENVIRONMENT_DEVICES ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT_DEVICES.ID_ENVIRONMENT "
                                            + " INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID AND DEVICES.ID_MELVETO_DEVICE=" + IDCISALock
                                            + " WHERE CARD_ENVIRONMENT.ID_CARD =  " + fi.ToString() + " AND CARD_ENVIRONMENT.VALID = 1";
                    bHasAccess = Convert.ToInt32(dbCommand.ExecuteScalar()) > 0;
                    dbConnection.Close();
                }
                catch (Exception excp)
                {
                    if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR,
                                                         this.GetType().Name, "HasCISARoomsAccesses", excp.Message);
                }
                finally
                {
                    if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
                }
            }
            catch (Exception excp)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR,
                                                     this.GetType().Name, "HasCISAInformation", excp.Message);
            }
            return bHasAccess;
        }

        /// <summary>
        /// Rimuove gli accessi della card ad un'envs CISA (Checkpoint, Area, Chiave)
        /// </summary>
        public void RemoveAccessToCISACategory()
        {
            try
            {
                SqlConnection dbConnection = new SqlConnection();
                try
                {
                    dbConnection.ConnectionString = connectionString;
                    SqlCommand dbCommand = new SqlCommand();
                    dbCommand.Connection = dbConnection;
                    dbCommand.CommandType = CommandType.Text;
                    dbConnection.Open();
                    // Only links that are valid now and lead to CISAArea environments are switched
                    // off. The rows stay in the table, and links to Area environments, or to
                    // environments with 'CISA' devices, keep their VALID value.
                    dbCommand.CommandText = "UPDATE CARD_ENVIRONMENT SET VALID=0 WHERE  CARD_ENVIRONMENT.ID_CARD=" + fi.ToString() + " AND "
                                            + "CARD_ENVIRONMENT.VALID=1 AND ID_ENVIRONMENT IN (SELECT ID FROM ENVIRONMENT WHERE TYPE_ENVIRONMENT="
                                            + ((int)Enum.EnvironmentType.CISAArea).ToString() + ")";
                    // The row count is discarded and the method returns nothing, so a caller
                    // learns of a failure only from the log.
                    dbCommand.ExecuteNonQuery();
                    dbConnection.Close();
                }
                catch (Exception excp)
                {
                    if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR,
                                                         this.GetType().Name, "RemoveAccessToCISACategory", excp.Message);
                }
                finally
                {
                    if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
                }
            }
            catch (Exception excp)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR,
                                                     this.GetType().Name, "HasCISAInformation", excp.Message);
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// This constructor never calls LoadLDAPData, so the LDAP sync in SaveChanges is disabled
        /// for objects created this way.
        /// </summary>
        public BIGCardDB()
            : base()
        {

        }

        /// <summary>
        /// LoadLDAPData reads connectionString, so it is called in the body, after the base
        /// constructor has run.
        /// </summary>
        public BIGCardDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
            LoadLDAPData();
        }

        public BIGCardDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            LoadLDAPData();
        }

        /// <summary>
        /// Sets the creator user written by the INSERT. The other constructors keep -1.
        /// </summary>
        public BIGCardDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive, int IdCreationUser)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            idCreationUser = IdCreationUser;
            LoadLDAPData();
        }
        #endregion

        /// <summary>
        /// Reads LDAP settings from the SETTINGS table once, at construction. Later changes to
        /// SETTINGS are not picked up by this object. If reading fails, the error is logged and the
        /// defaults remain.
        /// </summary>
        private void LoadLDAPData()
        {
            try
            {
                // Each lookup takes VALUE from the SETTINGS row whose NAME matches. The other
                // settings are read only when LDAPServerEnabled is true, so a disabled directory
                // keeps the field defaults.
                LDAPEnabled = BIG.Static.DB.GetDatabaseParameterAsBool(connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "LDAPServerEnabled", "VALUE", false, true);
                if (LDAPEnabled == true)
                {
                    LDAPServerIP = BIG.Static.DB.GetDatabaseParameter(connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "LDAPServer", "VALUE", "127.0.0.1", true);
                    LDAPServerPort = BIG.Static.DB.GetDatabaseParameterAsInt(connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "LDAPServerPort", "VALUE", 389, true);
                    LDAPUsername = BIG.Static.DB.GetDatabaseParameter(connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "LDAPUsername", "VALUE", "cn=Manager,dc=example", true);
                    LDAPPassword = BIG.Static.DB.GetDatabaseParameter(connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "LDAPPassword", "VALUE", "LDAP_PASSWORD_PLACEHOLDER", true);
                    LDAPBaseDN = BIG.Static.DB.GetDatabaseParameter(connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "LDAPBaseDN", "VALUE", "ou=People,dc=example", true);
                }
            }
            catch (Exception excp)
            {
                // Fields assigned before the failure keep their new values and the rest keep their
                // defaults, so LDAPEnabled can be true while later settings are still at their
                // defaults.
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "LoadLDAPData", excp.Message);
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal. A null becomes
        /// an empty string.
        /// </summary>
        private static string SQLText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        private static string AddGUIDListParameters(SqlCommand command, string guidList)
        {
            List<string> names = new List<string>();
            foreach (string item in guidList.Split(','))
            {
                string value = item.Trim();
                // Drops only the N, so the quote check below still sees the surrounding quotes.
                if (value.StartsWith("N'", StringComparison.OrdinalIgnoreCase)) value = value.Substring(1);
                // The length test keeps a lone quote, which both starts and ends with a quote,
                // from reaching Substring with a negative length.
                if (value.Length >= 2 && value.StartsWith("'") && value.EndsWith("'"))
                    value = value.Substring(1, value.Length - 2).Replace("''", "'");
                // Names come from the count added so far, so they run @INSTANCEGUID0,
                // @INSTANCEGUID1 and on in list order. The count restarts at 0 on each call, so
                // calling this twice on one command would repeat names.
                string name = "@INSTANCEGUID" + names.Count.ToString();
                command.Parameters.AddWithValue(name, value);
                names.Add(name);
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Must run after every successful load or save. Otherwise the next save traces fields that
        /// did not change, and permission refreshes fire again for them.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // creationDateTime and owner have no snapshot field, which matches their absence from
            // the trace.
            previous_cardNumber = cardNumber;
            previous_idCustomer = idCustomer;
            previous_idReservation = idReservation;
            previous_idMACPlantCode = idMACPlantCode;
            previous_idMACGroup = idMACGroup;
            previous_cardIdentification = cardIdentification;
            previous_cardUID = cardUID;
            previous_cardType = cardType;
            previous_createdDateTime = createdDateTime;
            previous_isValid = isValid;
            previous_lost = lost;

            previous_expirationDate = expirationDate;
            previous_validFromDate = validFromDate;
            previous_state = state;
            previous_busWritten = busWritten;
            previous_cardCode = cardCode;
            previous_manufacturerSystem = manufacturerSystem;
            previous_posKind = posKind;
            previous_priceProfileIndex = priceProfileIndex;
            // Copies the credit field, not the Credit property, so a value computed from
            // environments does not enter the snapshot or the trace unless a caller assigns it
            // back through the setter.
            previous_credit = credit;
            previous_isTemplate = isTemplate;
            previous_description = description;
            previous_idTemplate = idTemplate;
            previous_idCreationUser = idCreationUser;
            previous_cardKind = cardKind;
            previous_expiredAndRemoved = expiredAndRemoved;
            previous_imported = imported;
            previous_note = note;
            previous_infoName = infoName;
            previous_infoSurname = infoSurname;
            previous_keepAtCheckout = keepAtCheckout;
            previous_cardAutocheckin = cardAutocheckin;
            previous_cisaOptions = cisaOptions;
            previous_delayedCheckin = delayedCheckIn;
            previous_pmsCheckIn = pmsCheckin;
            previous_needToRewrite = needToRewrite;
            previous_originalCardId = originalCardID;
            previous_expirationDateTimeWrittenCISA = expirationDateTimeWrittenCISA;
            previous_cisaNCopy = cisaNCopy;
            previous_maxConnection = maxConnection;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            // Lists only the changed fields. Insert and delete call the bTraceAll overload
            // directly instead.
            return this.GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll set, every field is listed. Insert and delete use this so the audit
        /// record holds the full card. Otherwise only the fields that differ from the snapshot are
        /// listed, and an empty result means nothing to save.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string TraceNotes = "";

            try
            {
                // The labels are column names, so SaveChanges can search the result for
                // "IS_TEMPLATE" and "CARD_AUTOCHECKIN" to detect those changes.
                if (bTraceAll || previous_cardNumber != cardNumber) AddDifferenceToTraceNote("CARD_NUMBER", previous_cardNumber, cardNumber, ref TraceNotes);
                if (bTraceAll || previous_idCustomer != idCustomer) AddDifferenceToTraceNote("ID_CUSTOMER", previous_idCustomer, idCustomer, ref TraceNotes);
                // idReservation is traced as ID_ENVIRONMENT_CUSTOMER, the column that the INSERT
                // and the UPDATE write it to.
                if (bTraceAll || previous_idReservation != idReservation) AddDifferenceToTraceNote("ID_ENVIRONMENT_CUSTOMER", previous_idReservation, idReservation, ref TraceNotes);
                if (bTraceAll || previous_idMACPlantCode != idMACPlantCode) AddDifferenceToTraceNote("ID_MAC_PLANT_CODE", previous_idMACPlantCode, idMACPlantCode, ref TraceNotes);
                if (bTraceAll || previous_idMACGroup != idMACGroup) AddDifferenceToTraceNote("ID_MAC_GROUP", previous_idMACGroup, idMACGroup, ref TraceNotes);
                if (bTraceAll || previous_cardIdentification != cardIdentification) AddDifferenceToTraceNote("CARD_IDENTIFICATION", previous_cardIdentification, cardIdentification, ref TraceNotes);
                if (bTraceAll || previous_cardUID != cardUID) AddDifferenceToTraceNote("CARDUID", previous_cardUID, cardUID, ref TraceNotes);
                if (bTraceAll || previous_cardType != cardType) AddDifferenceToTraceNote("CARD_TYPE", previous_cardType, cardType, ref TraceNotes);
                if (bTraceAll || previous_createdDateTime != createdDateTime) AddDifferenceToTraceNote("CREATED_DATE_TIME", previous_createdDateTime, createdDateTime, ref TraceNotes);
                if (bTraceAll || previous_isValid != isValid) AddDifferenceToTraceNote("VALID", previous_isValid, isValid, ref TraceNotes);
                if (bTraceAll || previous_lost != lost) AddDifferenceToTraceNote("LOST", previous_lost, lost, ref TraceNotes);
                if (bTraceAll || previous_expirationDate != expirationDate) AddDifferenceToTraceNote("EXPIRATION_DATE", previous_expirationDate, expirationDate, ref TraceNotes);
                if (bTraceAll || previous_validFromDate != validFromDate) AddDifferenceToTraceNote("VALIDITY_START_DATE", previous_validFromDate, validFromDate, ref TraceNotes);
                if (bTraceAll || previous_state != state) AddDifferenceToTraceNote("STATE", previous_state, state, ref TraceNotes);
                if (bTraceAll || previous_busWritten != busWritten) AddDifferenceToTraceNote("BUS_WRITTEN", previous_busWritten, busWritten, ref TraceNotes);
                if (bTraceAll || previous_cardCode != cardCode) AddDifferenceToTraceNote("CARD_CODE", previous_cardCode, cardCode, ref TraceNotes);
                if (bTraceAll || previous_manufacturerSystem != manufacturerSystem) AddDifferenceToTraceNote("MANUFACTURER_SYSTEM", previous_manufacturerSystem, manufacturerSystem, ref TraceNotes);
                if (bTraceAll || previous_posKind != posKind) AddDifferenceToTraceNote("POS_KIND", previous_posKind, posKind, ref TraceNotes);
                if (bTraceAll || previous_priceProfileIndex != priceProfileIndex) AddDifferenceToTraceNote("PRICE_PROFILE_INDEX", previous_priceProfileIndex, priceProfileIndex, ref TraceNotes);
                // Doubles are compared exactly, so any difference in credit, however small, is
                // traced and forces an UPDATE.
                if (bTraceAll || previous_credit != credit) AddDifferenceToTraceNote("CREDIT", previous_credit, credit, ref TraceNotes);
                if (bTraceAll || previous_isTemplate != isTemplate) AddDifferenceToTraceNote("IS_TEMPLATE", previous_isTemplate, isTemplate, ref TraceNotes);
                if (bTraceAll || previous_idTemplate != idTemplate) AddDifferenceToTraceNote("ID_TEMPLATE", previous_idTemplate, idTemplate, ref TraceNotes);
                if (bTraceAll || previous_description != description) AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref TraceNotes);
                if (bTraceAll || previous_idCreationUser != idCreationUser) AddDifferenceToTraceNote("ID_CREATOR_USER", previous_idCreationUser, idCreationUser, ref TraceNotes);
                if (bTraceAll || previous_cardKind != cardKind) AddDifferenceToTraceNote("CARD_KIND", previous_cardKind, cardKind, ref TraceNotes);
                if (bTraceAll || previous_expiredAndRemoved != expiredAndRemoved) AddDifferenceToTraceNote("EXPIREDANDREMOVED", previous_expiredAndRemoved, expiredAndRemoved, ref TraceNotes);
                if (bTraceAll || previous_imported != imported) AddDifferenceToTraceNote("IMPORTED", previous_imported, imported, ref TraceNotes);
                if (bTraceAll || previous_note != note) AddDifferenceToTraceNote("NOTE", previous_note, note, ref TraceNotes);
                if (bTraceAll || previous_infoName != infoName) AddDifferenceToTraceNote("INFO_NAME", previous_infoName, infoName, ref TraceNotes);
                if (bTraceAll || previous_infoSurname != infoSurname) AddDifferenceToTraceNote("INFO_SURNAME", previous_infoSurname, infoSurname, ref TraceNotes);
                if (bTraceAll || previous_keepAtCheckout != keepAtCheckout) AddDifferenceToTraceNote("KEEP_AT_CHECKOUT", previous_keepAtCheckout, keepAtCheckout, ref TraceNotes);
                if (bTraceAll || previous_cardAutocheckin != cardAutocheckin) AddDifferenceToTraceNote("CARD_AUTOCHECKIN", previous_cardAutocheckin, cardAutocheckin, ref TraceNotes);
                if (bTraceAll || previous_cisaOptions != cisaOptions) AddDifferenceToTraceNote("CISA_OPTIONS", previous_cisaOptions, cisaOptions, ref TraceNotes);
                if (bTraceAll || previous_pmsCheckIn != pmsCheckin) AddDifferenceToTraceNote("PMS_CHECKIN", previous_pmsCheckIn, pmsCheckin, ref TraceNotes);
                if (bTraceAll || previous_delayedCheckin != delayedCheckIn) AddDifferenceToTraceNote("PMS_DELAYED_CHECHIN", previous_delayedCheckin, delayedCheckIn, ref TraceNotes);
                if (bTraceAll || previous_needToRewrite != needToRewrite) AddDifferenceToTraceNote("NEEDTOREWRITE", previous_needToRewrite, needToRewrite, ref TraceNotes);
                if (bTraceAll || previous_originalCardId != originalCardID) AddDifferenceToTraceNote("ORIGINALCARDID", previous_originalCardId, originalCardID, ref TraceNotes);
                if (bTraceAll || previous_expirationDateTimeWrittenCISA != expirationDateTimeWrittenCISA) AddDifferenceToTraceNote("EXPIRATIONDATETIMEWRITTENCISA", previous_expirationDateTimeWrittenCISA, expirationDateTimeWrittenCISA, ref TraceNotes);
                if (bTraceAll || previous_cisaNCopy != cisaNCopy) AddDifferenceToTraceNote("CISA_NCOPY", previous_cisaNCopy, cisaNCopy, ref TraceNotes);
                if (bTraceAll || previous_maxConnection != maxConnection) AddDifferenceToTraceNote("MAX_CONNECTION", previous_maxConnection, maxConnection, ref TraceNotes);
            } catch (Exception excp)
            {
                // If AddDifferenceToTraceNote throws, the labels gathered so far are returned. A
                // throw before the first label leaves the text empty, which SaveChanges reads as
                // nothing to save.
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", excp.Message);
            }
            return TraceNotes;
        }

        protected override void SetTraceDetails()
        {
            this.traceArea = Enum.BlackBox.Area.Administrator;
            this.traceSection = Enum.BlackBox.Section.Reservation;
            this.traceCategory = Enum.BlackBox.Category.Card;
            this.traceSubCategory = Enum.BlackBox.SubCategory.Undefined;
            // Table name used for the audit trail.
            this.fj = "CARDS";
        }

        protected override string GetTraceKeywords()
        {
            // Cards that share a card number also share this keyword.
            return this.cardNumber.ToString();
        }

        /// <summary>
        /// Stores the server so that the refresh notifications inside SaveChanges and Delete can be
        /// sent. When bigsrv3 is null, every notification is skipped silently.
        /// </summary>
        public bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage, BIGServer BIGServer3)
        {
            this.bigsrv3 = BIGServer3;
            return this.SaveChanges(CurrentUsernameEdit, out ExceptionMessage);
        }

        /// <summary>
        /// Returns true for a successful insert, for an UPDATE that matched the row, or when
        /// nothing changed. Returns false when the timestamp check matches no row or any step
        /// throws, and then ExceptionMessage holds the message. The permission and LDAP steps after
        /// the branch run whether or not the UPDATE matched. On an object that was never loaded,
        /// previous_busWritten is still false, so saving with busWritten set also takes the
        /// permission step.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool blnOperation = false;
            // Created outside the try, so the finally block can close it whatever happens.
            SqlConnection dbConnection = new SqlConnection();
            // Cleared first, so a successful save hands back an empty message.
            ExceptionMessage = "";
            try
            {
                #region Read Card DB Record
                dbConnection.ConnectionString = connectionString;
                SqlCommand dbCommand = new SqlCommand();
                dbCommand.Connection = dbConnection;
                dbCommand.CommandType = CommandType.Text;
                // One connection serves every statement of the save: the insert or update, the
                // template reset and the timestamp read-back.
                dbConnection.Open();
                #endregion

                // A value of -1 means the record is not yet in the database. Delete sets it back
                // to -1 after removing the row.
                if (fi == -1)
                {
                    #region New Record
                    // SET NOCOUNT ON stops the INSERT row count from coming back as a result, so
                    // ExecuteScalar reads the SCOPE_IDENTITY value. The creation date and the
                    // timestamp come from the server clock, not from createdDateTime.
                    dbCommand.CommandText = "SET NOCOUNT ON; INSERT INTO Cards(CARD_NUMBER,ID_CUSTOMER,CARD_IDENTIFICATION,CARDUID,CARD_TYPE,CREATED_DATE_TIME,"
                                                                                   + "VALID,EXPIRATION_DATE,STATE,BUS_WRITTEN,LOST,CARD_CODE,USERNAME,TIMESTAMP,"
                                                                                   + "MANUFACTURER_SYSTEM,ID_ENVIRONMENT_CUSTOMER,ID_MAC_GROUP,ID_MAC_PLANT_CODE,"
                                                                                   + "POS_KIND,PRICE_PROFILE_INDEX, VALIDITY_START_DATE,CREDIT,IS_TEMPLATE,DESCRIPTION,ID_TEMPLATE, CREATION_DATE, "
                                                                                   + "ID_CREATOR_USER, CARD_KIND, EXPIREDANDREMOVED, IMPORTED, NOTE, INFO_NAME, INFO_SURNAME, KEEP_AT_CHECKOUT, CARD_AUTOCHECKIN, CISAOPTIONS, "
                                                                                   + "DELAYED_CHECKIN, PMS_CHECKIN, NEEDTOREWRITE, ORIGINAL_CARD, EXPIRATIONDATE_WRITTEN_CISA, CISA_NCOPY, MAX_CONNECTIONS)"
                                                                                   + "VALUES("
                                                                                   + cardNumber.ToString() + ","
                                                                                   + idCustomer.ToString() + ","
                                                                                   + cardIdentification.ToString() + ", '"
                                                                                   + SQLText(cardUID) + "',"
                                                                                   + ((int)cardType).ToString()
                                                                                   + ",GETDATE(),'"
                                                                                   + isValid.ToString() + "',"
                                                                                   + BIG.Static.Conversion.DateTimeToSQL(expirationDate) + ",'"
                                                                                   + Convert.ToInt32(state).ToString() + "','"
                                                                                   + busWritten.ToString() + "','"
                                                                                   + lost.ToString() + "','"
                                                                                   + SQLText(cardCode) + "','"
                                                                                   + SQLText(CurrentUsernameEdit) + "',GETDATE(),"
                                                                                   + ((int)manufacturerSystem).ToString() + ","
                                                                                   + idReservation.ToString() + ","
                                                                                   + idMACGroup.ToString() + ","
                                                                                   + idMACPlantCode.ToString() + ","
                                                                                   + ((int)posKind).ToString() + ","
                                                                                   + priceProfileIndex + ","
                                                                                   + BIG.Static.Conversion.DateTimeToSQL(validFromDate) + ","
                                                                                   + BIG.Static.Conversion.FloatToSQL(credit) + ",'"
                                                                                   + isTemplate.ToString() + "','"
                                                                                   + BIG.Static.Conversion.StrToSQL(description) + "',"
                                                                                   + idTemplate.ToString() + ", GETDATE(), "
                                                                                   + idCreationUser + ","
                                                                                   + ((int)cardKind).ToString()
                                                                                   + ", '" + expiredAndRemoved.ToString()
                                                                                   + "', " + imported
                                                                                   + ", N'" + BIG.Static.Conversion.StrToSQL(note)
                                                                                   + "', N'" + BIG.Static.Conversion.StrToSQL(infoName)
                                                                                   + "', N'" + BIG.Static.Conversion.StrToSQL(infoSurname)
                                                                                   + "', '" + keepAtCheckout.ToString()
                                                                                   + "', '" + cardAutocheckin.ToString()
                                                                                   + "', '" + SQLText(cisaOptions)
                                                                                   + "', '" + delayedCheckIn.ToString()
                                                                                   + "', '" + pmsCheckin.ToString()
                                                                                   + "', '" + needToRewrite.ToString()
                                                                                   + "', " + originalCardID
                                                                                   + "," + BIG.Static.Conversion.DateTimeToSQL(expirationDateTimeWrittenCISA)
                                                                                   + ", " + cisaNCopy
                                                                                   + ", " + maxConnection
                                                                                   + " ) SELECT SCOPE_IDENTITY() AS ANAID;";
                    // SCOPE_IDENTITY returns a numeric value that Convert.ToInt32 narrows. From
                    // here on, fi holds the new row's identity, which the trace text and the
                    // autocheckin message below use.
                    fi = Convert.ToInt32(dbCommand.ExecuteScalar());
                    // The old values in this full trace are whatever the snapshot holds, which are
                    // the field initializer values unless UpdatePreviousValues ran earlier.
                    if (traceActive) this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Insert,
                                                    dbCommand.CommandText, ("New record ID = " + (fi.ToString()) + " " + GetSaveChangesTraceNotes(true)));
                    // Reads back the server timestamp, so the next update's optimistic check
                    // compares against the stored value.
                    dbCommand.CommandText = "SELECT TIMESTAMP FROM Cards WHERE ID=" + ID.ToString();
                    timeStamp = Convert.ToDateTime(dbCommand.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    // usernameEdit also becomes the editor name on links that the AddMissing
                    // methods create later for this card.
                    usernameEdit = CurrentUsernameEdit;
                    blnOperation = true;
                    // The suffix tells the receiver which action happened: _1 for insert, _3 for
                    // update, _2 for delete.
                    if (state == Enum.CardState.Reserved)
                    {
                        if (cardAutocheckin)
                        {
                            if (bigsrv3 != null)
                            {
                                string msg = this.fi.ToString() + "_1";
                                long result;
                                // The out result is not checked, so a notification the server
                                // rejects leaves the save result unchanged. An exception thrown
                                // here still fails the save.
                                bigsrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_CARD_ENABLE_AUTOCHECKIN", msg, 0,
                                    "STRING", out result, BIGServer3.Priority.prLow, "");
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    #region Exist Record
                    // An empty trace means no field changed since the snapshot. No UPDATE is sent
                    // and the save counts as successful.
                    string strTraceNotes = this.GetSaveChangesTraceNotes();
                    if (strTraceNotes.Length > 0)
                    {
                        #region Update

                        // When a card stops being a template, other cards that used it as their
                        // template are reset to 0. This runs before the optimistic check, so it
                        // applies even if the main UPDATE then matches no row.
                        if (!isTemplate && strTraceNotes.Contains("IS_TEMPLATE")) //Se modifico is_template a false ricerco tutte le carte che hanno questa chiave associata come chiave di default e le setto a 0
                        {
                            dbCommand.CommandText = "UPDATE CARDS SET ID_TEMPLATE=0 WHERE ID_TEMPLATE=" + fi.ToString();
                            dbCommand.ExecuteNonQuery();
                        }

                        // Optimistic concurrency: the UPDATE matches only if the row still carries
                        // the timestamp this object last read. If another writer saved first, zero
                        // rows change and the save returns false. A MinValue timestamp matches
                        // rows whose TIMESTAMP is NULL.
                        string TimestampWhere = "TIMESTAMP=" + BIG.Static.Conversion.DateTimeToSQL(TimeStamp);
                        if (this.timeStamp == DateTime.MinValue) TimestampWhere = "TIMESTAMP IS NULL";

                        // Rewrites every persisted column except CREATED_DATE_TIME and
                        // CREATION_DATE, not only the traced ones, so the row takes all of this
                        // object's values. TIMESTAMP is set to GETDATE(), which is why the new
                        // value is read back below.
                        dbCommand.CommandText = "UPDATE Cards SET CARD_NUMBER="
                                                                                   + cardNumber.ToString()
                                                                                   + ", ID_CUSTOMER="
                                                                                   + idCustomer.ToString()
                                                                                   + ", CARDUID='"
                                                                                   + SQLText(cardUID)
                                                                                   + "', CARD_IDENTIFICATION="
                                                                                   + cardIdentification.ToString()
                                                                                   + ", CARD_TYPE="
                                                                                   + ((int)cardType).ToString()
                                                                                   + ",VALID='"
                                                                                   + isValid.ToString()
                                                                                   + "', EXPIRATION_DATE="
                                                                                   + BIG.Static.Conversion.DateTimeToSQL(ExpirationDate)
                                                                                   + ", STATE='"
                                                                                   + Convert.ToInt32(state).ToString()
                                                                                   + "', BUS_WRITTEN='"
                                                                                   + busWritten.ToString()
                                                                                   + "', LOST='"
                                                                                   + lost.ToString()
                                                                                   + "', CARD_CODE='"
                                                                                   + SQLText(cardCode)
                                                                                   + "', USERNAME='"
                                                                                   + SQLText(CurrentUsernameEdit)
                                                                                   + "',TIMESTAMP=GETDATE(),MANUFACTURER_SYSTEM="
                                                                                   + ((int)manufacturerSystem).ToString()
                                                                                   + ", ID_ENVIRONMENT_CUSTOMER="
                                                                                   + ((int)idReservation).ToString()
                                                                                   + ", ID_MAC_GROUP="
                                                                                   + idMACGroup.ToString()
                                                                                   + ", ID_MAC_PLANT_CODE="
                                                                                   + ((int)idMACPlantCode).ToString()
                                                                                   + ", POS_KIND="
                                                                                   + ((int)posKind).ToString()
                                                                                   + ",PRICE_PROFILE_INDEX="
                                                                                   + priceProfileIndex.ToString()
                                                                                   + ", VALIDITY_START_DATE="
                                                                                   + BIG.Static.Conversion.DateTimeToSQL(validFromDate)
                                                                                   + ", CREDIT="
                                                                                   + BIG.Static.Conversion.FloatToSQL(credit)
                                                                                   + ",IS_TEMPLATE='"
                                                                                   + isTemplate.ToString()
                                                                                   + "',DESCRIPTION='"
                                                                                   + BIG.Static.Conversion.StrToSQL(description)
                                                                                   + "',ID_TEMPLATE="
                                                                                   + idTemplate.ToString()
                                                                                   + ", ID_CREATOR_USER = "
                                                                                   + idCreationUser + ", CARD_KIND = "
                                                                                   + ((int)cardKind).ToString()
                                                                                   + ",EXPIREDANDREMOVED='"
                                                                                   + expiredAndRemoved.ToString()
                                                                                   + "',  IMPORTED= " + imported
                                                                                   + ", NOTE = N'" + BIG.Static.Conversion.StrToSQL(note)
                                                                                   + "', INFO_NAME = N'" + BIG.Static.Conversion.StrToSQL(infoName)
                                                                                   + "', INFO_SURNAME = N'" + BIG.Static.Conversion.StrToSQL(infoSurname)
                                                                                   + "', KEEP_AT_CHECKOUT ='" + keepAtCheckout.ToString()
                                                                                   + "', CARD_AUTOCHECKIN ='" + cardAutocheckin.ToString()
                                                                                   + "', CISAOPTIONS='" + SQLText(cisaOptions)
                                                                                   + "', DELAYED_CHECKIN = '" + delayedCheckIn.ToString()
                                                                                   + "', PMS_CHECKIN = '" + pmsCheckin.ToString()
                                                                                   + "', NEEDTOREWRITE = '" + needToRewrite.ToString()
                                                                                   + "',ORIGINAL_CARD = " + originalCardID
                                                                                   + ", EXPIRATIONDATE_WRITTEN_CISA =  " + BIG.Static.Conversion.DateTimeToSQL(expirationDateTimeWrittenCISA)
                                                                                   + ", CISA_NCOPY = " + cisaNCopy
                                                                                   + ",  MAX_CONNECTIONS = " + maxConnection
                                                                                   + "  WHERE " + TimestampWhere + " AND ID=" + fi.ToString()
                                                                                   + ";";
                        // The trace below is written whether or not a row matched.
                        blnOperation = dbCommand.ExecuteNonQuery() > 0;
                        if (traceActive) this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Update,
                                                        dbCommand.CommandText, strTraceNotes);
                        if (blnOperation)
                        {
                            // Without this read-back, a second SaveChanges on the same object
                            // would carry the old timestamp and match no row.
                            dbCommand.CommandText = "SELECT TIMESTAMP FROM Cards WHERE ID=" + ID.ToString();
                            timeStamp = Convert.ToDateTime(dbCommand.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            usernameEdit = CurrentUsernameEdit;
                            blnOperation = true;
                            //send to refresh slor
                            if (state == Enum.CardState.Reserved)
                            {
                                // A notification is also sent when autocheckin was just turned
                                // off, because the trace still shows the change.
                                if (strTraceNotes.Contains("CARD_AUTOCHECKIN") || cardAutocheckin)
                                {
                                    if (bigsrv3 != null)
                                    {
                                        string msg = fi.ToString() + "_3";
                                        long result;
                                        bigsrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_CARD_ENABLE_AUTOCHECKIN", msg, 0,
                                            "STRING", out result, BIGServer3.Priority.prLow, "");
                                    }
                                }
                            }
                            // send to refresh slor to update the uid - if customer for the card is reservation
                            if (cardUID != previous_cardUID)
                            {
                                // previous_cardUID still holds the value from before this save
                                // here, because UpdatePreviousValues runs only at the end of
                                // SaveChanges.
                                if (bigsrv3 != null)
                                {
                                    // The XML is built from IDCustomer and fi together with
                                    // literal arguments, and it is sent with the XML payload type,
                                    // unlike the STRING autocheckin messages.
                                    string xmlToSend = BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage("BIGCardDB", bigsrv3.MachineName, true, IDCustomer, false, 0, true, fi, 0);
                                    long result;
                                    bigsrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", xmlToSend, 0,
                                        "XML", out result, BIGServer3.Priority.prLow, "");
                                }
                            }
                        }
                        #endregion
                    }
                    else
                        blnOperation = true;
                    #endregion
                }

                // aggiorno permission user se è cambiato un attributo della card ed è una card cliente.
                if (CheckUser && busWritten && (previous_expirationDate != expirationDate ||
                                             previous_validFromDate != validFromDate ||
                                             previous_isValid != isValid || 
                                             previous_state != state ||
                                             previous_busWritten != busWritten))
                {
                    // aggiorno tutti gli user associati ai customer dei customerstaff della card
                    string errMsg, xmlRefresh;
                    // On failure the error is only logged, and the save result is not affected.
                    if (!BIG.Static.AccessControl.UpdateUserOnChangeCustomerStaff(connectionString, IDCustomer, out errMsg, out xmlRefresh))
                    {
                        // A failed staff permission update is only logged here, with errMsg
                        // carrying the helper's reason. The save result is left as it was.
                        if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name,
                                                             "SaveChanges", errMsg);
                    }
                    else
                    { // refresh
                        if (bigsrv3 != null)
                        {
                            long result;
                            // xmlRefresh comes from UpdateUserOnChangeCustomerStaff and is
                            // forwarded unchanged, with the payload type given as STRING.
                            bigsrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_USER_PERMISSION_CHANGED", xmlRefresh, 0,
                                "STRING", out result, BIGServer3.Priority.prLow, "");
                        }
                    }
                }

                //update to LDAP
                if ((LDAPEnabled) && (cardUID != "") 
                    && (state == Enum.CardState.Reserved) && ((expiredAndRemoved == false) && busWritten))
                {
                    // The staff record is looked up by idCustomer. When the lookup returns false,
                    // the LDAP step is skipped without a log entry.
                    BIGQuery qry = new BIGQuery(connectionString);
                    BIG.Database.Classes.BIGCustomerStaffDB CustomerStaff = null;
                    if (qry.GetCustomerStaffByID(idCustomer, out CustomerStaff, true))
                    {
                        // PCName is read as a comma-separated list, and each item is used as the
                        // cn of one directory entry, as the log lines show. An empty value skips
                        // the loop.
                        string PCNames = CustomerStaff.PCName;
                        if (PCNames != "")
                        {
                            string[] split = PCNames.Split(new Char[] { ',' });
                            // The same action applies to every listed name, so one save can add or
                            // remove several directory entries for this card.
                            for (int i = 0; i < split.Length; i++)
                            {
                                // A valid card that has not expired is removed first and then
                                // added again, so the entry always carries the current name and
                                // UID. Any other card has its entry removed.
                                if ((IsValid) && (ExpirationDate > DateTime.Now))
                                {  //remove before add..
                                    // The presence check keeps the remove call from running for an
                                    // entry that does not exist yet. The branch below removes
                                    // without checking first.
                                    if (BIG.Static.LDAP.LDAPCheckUserPresence(LDAPServerIP + ":" + LDAPServerPort, LDAPUsername, LDAPPassword, LDAPBaseDN, split[i], 3))
                                        BIG.Static.LDAP.LDAPRemoveUser(LDAPServerIP + ":" + LDAPServerPort, LDAPUsername, LDAPPassword, LDAPBaseDN, split[i], 3);
                                    // The entry is created with the staff member's name and
                                    // surname and this card's UID.
                                    BIG.Static.LDAP.LDAPAddUser(LDAPServerIP + ":" + LDAPServerPort, LDAPUsername, LDAPPassword, LDAPBaseDN, split[i], CustomerStaff.Name, CustomerStaff.Surname, cardUID, 3);
                                    if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "SaveChanges: added/changed LDAPUser on " + LDAPBaseDN + " with cn " + split[i]);
                                }
                                else
                                {
                                    BIG.Static.LDAP.LDAPRemoveUser(LDAPServerIP + ":" + LDAPServerPort, LDAPUsername, LDAPPassword, LDAPBaseDN, split[i], 3);
                                    if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "SaveChanges: removed LDAPUser on " + LDAPBaseDN + " with cn " + split[i]);
                                }
                            }
                        }
                    }
                }

                // Skipped when the save fails or an exception is thrown, so the next save traces
                // those changes again.
                if (blnOperation) UpdatePreviousValues(); //memorizzo i valori precedenti per il nuovo aggiornamento
            }

            catch (Exception excp)
            {
                // Only excp.Message reaches the logger and the caller, so the stack trace is not
                // kept.
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", excp.Message);
                ExceptionMessage = excp.Message;
                // Any exception fails the save, including failures in the notification or LDAP
                // steps that run after the row was already written.
                blnOperation = false;
            }
            finally
            {
                if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
            }
            return blnOperation;
        }

        /// <summary>
        /// Writes the UID straight to the row whose ID equals fi, outside SaveChanges. The cardUID
        /// field, the snapshot and the TIMESTAMP column stay as they were, so a later SaveChanges
        /// that finds other changes writes the cardUID field back over the stored value unless the
        /// field is updated too.
        /// </summary>
        public bool UpdateCardUID(string CurrentUsernameEdit, string UID)
        {
            bool blnOperation = false;
            SqlConnection dbConnection = new SqlConnection();
            try
            {
                dbConnection.ConnectionString = connectionString;
                SqlCommand dbCommand = new SqlCommand();
                dbCommand.Connection = dbConnection;
                dbCommand.CommandType = CommandType.Text;
                dbConnection.Open();

                // The first statement zero-pads the UID to 8 characters: "1A2B" becomes
                // "00001A2B". CAST to VARCHAR(8) keeps only the first 8 characters of a longer
                // value. The second statement clears the same UID on every other card. A null UID
                // is sent as "".
                dbCommand.CommandText = string.Format(@"UPDATE CARDS SET [CARDUID]=RIGHT('00000000'+CAST(@UID AS VARCHAR(8)),8) WHERE ID = {0};
                                         UPDATE CARDS SET [CARDUID]='' WHERE [CARDUID]=RIGHT('00000000'+CAST(@UID AS VARCHAR(8)),8) AND ID <> ", fi) + fi.ToString();
                // One parameter feeds both statements, so the second statement clears exactly the
                // padded value that the first one wrote.
                dbCommand.Parameters.AddWithValue("@UID", UID ?? "");
                // The trace is saved before the statements run, so it is written even if they
                // fail.
                if (traceActive) this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Update, dbCommand.CommandText,
                                                "Update card UID " + CurrentUsernameEdit + " to " + UID);
                // ExecuteNonQuery adds up the rows from both statements, so the result is true if
                // either one changed a row.
                blnOperation = dbCommand.ExecuteNonQuery() > 0;
            }
            catch (Exception excp)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR,
                                                     this.GetType().Name, "UpdateCardUID", excp.Message);
                blnOperation = false;
            }
            finally
            {
                if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
            }
            return blnOperation;
        }

        /// <summary>
        /// Sets ID_TIMESLOT_2 on every CARD_ENVIRONMENT row of this card whose environment is
        /// CISAArea or Area, whether the link is valid or not, and returns whether any row changed.
        /// </summary>
        public bool AssignTimeSlot2ToOtherCardEnvs(string CurrentUsernameEdit, int IDTimeslot2)
        {
            bool blnOperation = false;
            SqlConnection dbConnection = new SqlConnection();
            try
            {
                dbConnection.ConnectionString = connectionString;
                SqlCommand dbCommand = new SqlCommand();
                dbCommand.Connection = dbConnection;
                dbCommand.CommandType = CommandType.Text;
                dbConnection.Open();
                // Only links to CISAArea and Area environments get the second time slot. The
                // result is false when the card has no such link.
                dbCommand.CommandText = "UPDATE [CARD_ENVIRONMENT] SET [ID_TIMESLOT_2]=" + IDTimeslot2.ToString() + " "
                                         + @" WHERE [ID_CARD]=" + fi.ToString() + @" AND ID_ENVIRONMENT IN (
	                                        SELECT ID FROM ENVIRONMENT WHERE TYPE_ENVIRONMENT IN (" + ((int)Enum.EnvironmentType.CISAArea).ToString() + ", " + ((int)Enum.EnvironmentType.Area).ToString() + @"
                                            )
                                         )";     
                // The trace is written before the statement runs, so it exists even when the
                // UPDATE fails.
                if (traceActive) this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Update, dbCommand.CommandText,
                                                "Update card environemnt of card ID " + fi.ToString() + " with CISA envs");
                blnOperation = dbCommand.ExecuteNonQuery() > 0;
            }
            catch (Exception excp)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR,
                                                     this.GetType().Name, "AssignTimeSlot2ToOtherCardEnvs", excp.Message);
                blnOperation = false;
            }
            finally
            {
                if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close(); 
            }
            return blnOperation;
        }

        /// <summary>
        /// Deletes by fi alone, with no timestamp check, so the row is removed even if another
        /// writer changed it after it was loaded. On success the object keeps its field values but
        /// no longer refers to a row.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool blnOperation = false;
            SqlConnection dbConnection = new SqlConnection();
            try
            {
                // The notification goes out before any database work, so it is sent even if the
                // delete then fails.
                if (cardAutocheckin)
                {
                    // Sent only when bigsrv3 was set earlier, for example by the three-argument
                    // SaveChanges.
                    if (bigsrv3 != null)
                    {
                        string msg = this.ID.ToString() + "_2";
                        long result;
                        bigsrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_CARD_ENABLE_AUTOCHECKIN", msg, 0,
                            "STRING", out result, BIGServer3.Priority.prLow, "");
                    }
                }
                dbConnection.ConnectionString = connectionString;
                SqlCommand dbCommand = new SqlCommand();
                dbCommand.Connection = dbConnection;
                dbCommand.CommandType = CommandType.Text;
                dbConnection.Open();
                // Dependent rows are cleared before the CARDS row is removed, and template
                // references are reset. The statements are not in one transaction, so a failure
                // part-way leaves the earlier steps applied.
                dbCommand.CommandText = "UPDATE CARDS SET ID_TEMPLATE=0 WHERE ID_TEMPLATE=" + fi.ToString();
                // Cards that used this card as their template are set back to 0 before the card
                // disappears.
                dbCommand.ExecuteNonQuery();
                dbCommand.CommandText = "DELETE FROM CARD_ENVIRONMENT WHERE ID_CARD=" + fi.ToString();
                // Links are removed outright, not marked invalid as RemoveAccessToCISACategory
                // does.
                dbCommand.ExecuteNonQuery();
                dbCommand.CommandText = "DELETE FROM CARDS_POS_HISTORY WHERE ID_CARD=" + fi.ToString();
                dbCommand.ExecuteNonQuery();
                dbCommand.CommandText = "UPDATE CARDS SET ID_TEMPLATE=0 WHERE ID_TEMPLATE=" + fi.ToString();
                dbCommand.ExecuteNonQuery();
                // The row counts are not checked, so calling Delete when fi is -1, or when the row
                // is already gone, still returns true.
                dbCommand.CommandText = "DELETE FROM CARDS WHERE ID=" + fi.ToString();
                dbCommand.ExecuteNonQuery();
                // Full field list, so the audit keeps the removed card's data.
                if (traceActive) SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Delete,
                                           dbCommand.CommandText, ("Removed record ID = " + (fi.ToString()) + " " + GetSaveChangesTraceNotes(true)));
                // Later SaveChanges calls on this object insert a new row.
                fi = -1;
                blnOperation = true;
            }
            catch (Exception excp)
            {
                // fi keeps its value on failure, so the object still refers to the row, and the
                // log is the only record of which step failed.
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", excp.Message);
                blnOperation = false;
            }
            finally
            {
                if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed))
                    dbConnection.Close();
            }
            return blnOperation;
        }

        /// <summary>
        /// Counts every CARD_ENVIRONMENT row of this card with VALID=1, whatever the environment
        /// type and whether or not the link is locked.
        /// </summary>
        public int GetValidAccessCount()
        {
            int AccessCount = 0;
            SqlConnection dbConnection = new SqlConnection();
            try
            {
                dbConnection.ConnectionString = connectionString;
                SqlCommand dbCommand = new SqlCommand();
                dbCommand.Connection = dbConnection;
                dbCommand.CommandType = CommandType.Text;
                dbConnection.Open();
                dbCommand.CommandText = "SELECT COUNT(ID) FROM CARD_ENVIRONMENT WHERE ID_CARD=" + fi.ToString() + " AND VALID=1;";
                // COUNT yields one value even with no matching rows, so a card without links gives
                // 0 rather than a null.
                AccessCount = Convert.ToInt32(dbCommand.ExecuteScalar());
                dbConnection.Close();
            }
            catch (Exception excp)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetValidAccessCount", excp.Message);
                // -1 tells a failed query apart from a card with no valid links.
                AccessCount = -1;
            }
            finally
            {
                if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
            }
            return AccessCount;
        }

        /// <summary>
        /// The same count, limited by an INNER JOIN to environments of the given type. As before,
        /// -1 marks a failure.
        /// </summary>
        public int GetValidAccessCountByEnvironmentType(Enum.EnvironmentType EnvironmentType)
        {
            int AccessCount = 0;
            SqlConnection dbConnection = new SqlConnection();
            try
            {
                dbConnection.ConnectionString = connectionString;
                SqlCommand dbCommand = new SqlCommand();
                dbCommand.Connection = dbConnection;
                dbCommand.CommandType = CommandType.Text;
                dbConnection.Open();
                dbCommand.CommandText = "SELECT COUNT(CARD_ENVIRONMENT.ID) FROM CARD_ENVIRONMENT " +
                                        "INNER JOIN ENVIRONMENT ON ENVIRONMENT.ID=CARD_ENVIRONMENT.ID_ENVIRONMENT AND " +
                                        "ENVIRONMENT.TYPE_ENVIRONMENT=" + ((int)EnvironmentType).ToString() + " WHERE ID_CARD=" + fi.ToString() + " AND VALID=1";
                AccessCount = Convert.ToInt32(dbCommand.ExecuteScalar());
                dbConnection.Close();
            }
            catch (Exception excp)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetValidAccessCountByEnvironmentType", excp.Message);
                AccessCount = -1;
            }
            finally
            {
                if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
            }
            return AccessCount;
        }

        /// <summary>
        /// True when a valid link to IDEnvironment exists. The LOCKED column is not consulted, and
        /// a failure also returns false.
        /// </summary>
        public bool AccessAllowedToEnvironment(int IDEnvironment)
        {
            bool blnOperation = false;
            SqlConnection dbConnection = new SqlConnection();
            try
            {
                dbConnection.ConnectionString = connectionString;
                SqlCommand dbCommand = new SqlCommand();
                dbCommand.Connection = dbConnection;
                dbCommand.CommandType = CommandType.Text;
                dbConnection.Open();
                dbCommand.CommandText = "SELECT COUNT(ID) FROM CARD_ENVIRONMENT WHERE ID_CARD=" + fi.ToString() +
                                        " AND VALID=1 AND ID_ENVIRONMENT=" + IDEnvironment.ToString() + ";";
                blnOperation = (Convert.ToInt32(dbCommand.ExecuteScalar())) > 0;
                dbConnection.Close();
            }
            catch (Exception excp)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AccessAllowedToEnvironment", excp.Message);

                blnOperation = false;
            }
            finally
            {
                if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
            }
            return blnOperation;
        }

        /// <summary>
        /// True when no other valid link exists: to a room only when CheckOnlyRoom is set,
        /// otherwise to any environment type. A query failure returns false.
        /// </summary>
        public bool AccessAllowedOnlyToEnvironment(int IDEnvironment, bool CheckOnlyRoom = true)
        {
            bool blnOperation = false;
            SqlConnection dbConnection = new SqlConnection();
            try
            {
                dbConnection.ConnectionString = connectionString;
                SqlCommand dbCommand = new SqlCommand();
                dbCommand.Connection = dbConnection;
                dbCommand.CommandType = CommandType.Text;
                dbConnection.Open();
                // A link to IDEnvironment itself is not required, so a card with no valid links at
                // all returns true. Example: with valid links to Room 5 and Area 7, asking about 5
                // gives false when CheckOnlyRoom is false, because Area 7 counts, and true when
                // CheckOnlyRoom is set.
                dbCommand.CommandText = "SELECT COUNT(CARD_ENVIRONMENT.ID) FROM CARD_ENVIRONMENT "
                                        + "INNER JOIN ENVIRONMENT ON ENVIRONMENT.ID=CARD_ENVIRONMENT.ID_ENVIRONMENT"
                                        + " WHERE ID_CARD=" + fi.ToString() + " AND VALID=1 AND ID_ENVIRONMENT<>" + IDEnvironment.ToString();
                if (CheckOnlyRoom)
                    dbCommand.CommandText += " AND ENVIRONMENT.TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Room).ToString();
                blnOperation = Convert.ToInt32(dbCommand.ExecuteScalar())==0;
                dbConnection.Close();
            }
            catch (Exception excp)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AccessAllowedOnlyToEnvironment", excp.Message);

                blnOperation = false;
            }
            finally
            {
                if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
            }
            return blnOperation;
        }

        /// <summary>
        /// Returns the latest departure across the customer's stays linked to this card, including
        /// those through invalid links and those with no link at all. The UNION adds the
        /// customer-wide maximum, so the outer MAX is at least that. It falls back to
        /// expirationDate for non-guest cards, for the BIGPMS owner kind, for a NULL result and on
        /// error.
        /// </summary>
        public DateTime GetMaxDepartureDate(int OwnerKind)
        {
            // expirationDate is the starting value, and it is replaced only when the query yields
            // a non-NULL maximum.
            DateTime datValue = expirationDate;
            if ((cardType == Enum.CardType.GuestCardStandard) && (OwnerKind != (int)Enum.OwnerProfileKind.OPK_BIGPMS))
            {
                SqlConnection dbConnection = new SqlConnection();
                SqlCommand dbCommand;
                SqlDataReader myReader = null;
                try
                {
                    dbConnection.ConnectionString = connectionString;
                    dbCommand = new SqlCommand();
                    dbCommand.Connection = dbConnection;
                    dbCommand.CommandType = CommandType.Text;
                    dbConnection.Open();
                    // Each UNION branch is a single MAX, so the derived table T1 holds at most
                    // three rows, and the outer MAX picks the latest of them.
                    dbCommand.CommandText = "SELECT MAX(MAX_DEPARTURE_DATE) AS MAX_DEPARTURE_DATE FROM (SELECT MAX(ENVIRONMENT_CUSTOMERS.DATE_DEPARTURE) AS MAX_DEPARTURE_DATE FROM ENVIRONMENT_CUSTOMERS INNER JOIN CARD_ENVIRONMENT ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT = CARD_ENVIRONMENT.ID_ENVIRONMENT WHERE ENVIRONMENT_CUSTOMERS.ID_CUSTOMER="
                                            + idCustomer.ToString()
                                            + " AND CARD_ENVIRONMENT.VALID = 1 GROUP BY CARD_ENVIRONMENT.ID_CARD HAVING CARD_ENVIRONMENT.ID_CARD = "
                                            + fi.ToString()
                                            + " UNION SELECT MAX(ENVIRONMENT_CUSTOMERS.DATE_DEPARTURE) AS MAX_DEPARTURE_DATE FROM ENVIRONMENT_CUSTOMERS INNER JOIN CARD_ENVIRONMENT ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT = CARD_ENVIRONMENT.ID_ENVIRONMENT WHERE ENVIRONMENT_CUSTOMERS.ID_CUSTOMER="
                                            + idCustomer.ToString()
                                            + " GROUP BY CARD_ENVIRONMENT.ID_CARD HAVING CARD_ENVIRONMENT.ID_CARD = "
                                            + fi.ToString()
                                            + " UNION SELECT MAX(ENVIRONMENT_CUSTOMERS.DATE_DEPARTURE) AS MAX_DEPARTURE_DATE FROM ENVIRONMENT_CUSTOMERS WHERE ENVIRONMENT_CUSTOMERS.ID_CUSTOMER=" + idCustomer.ToString() + ") AS T1;";
                    myReader = dbCommand.ExecuteReader();

                    if (myReader.HasRows)
                    {
                        // An outer MAX without GROUP BY yields exactly one row, so a single Read
                        // suffices. A customer with no stays gives that row with NULL.
                        myReader.Read();
                        if (!DBNull.Value.Equals(myReader["MAX_DEPARTURE_DATE"]))
                            datValue = Convert.ToDateTime(myReader["MAX_DEPARTURE_DATE"], BIG.Static.BIG.ITCultureInfo());
                    }

                    myReader.Close();
                    dbConnection.Close();
                }
                catch (Exception excp)
                {
                    if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetMaxDepartureDate", excp.Message);
                }
                finally
                {
                    if ((myReader != null) && (myReader.IsClosed == false)) myReader.Close();
                    if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
                }
            }
            return datValue;
        }

        /// <summary>
        /// IsHotelVersion is passed as AddCisazone, so it decides whether Area environments join
        /// the first step. ForceCustomized is false and the exception text is dropped.
        /// </summary>
        public bool AddMelvetoMissingEnvironmentsRelation(bool ForceRoom, bool IsHotelVersion, string InstanceGUIDs = "")
        {
            string _exceptionMessage = "";
            return AddMelvetoMissingEnvironmentsRelation(ForceRoom, false, IsHotelVersion, out _exceptionMessage, InstanceGUIDs);
        }
        /// <summary>
        /// ForceCustomized is false and the exception text is dropped, so failures show only in the
        /// log, and the result is false only for a non-positive fi.
        /// </summary>
        public bool AddMissingEnvironmentsRelation(bool ForceRoom, string InstanceGUIDs = "")
        {
            string _exceptionMessage = "";
            return AddMissingEnvironmentsRelation(ForceRoom, false, out _exceptionMessage, InstanceGUIDs);
        }

        /// <summary>
        /// Like the overload above, but it hands the exception text back to the caller.
        /// </summary>
        public bool AddMissingEnvironmentsRelation(bool ForceRoom, out string ExceptionMessage, string InstanceGUIDs = "")
        {
            return AddMissingEnvironmentsRelation(ForceRoom, false, out ExceptionMessage, InstanceGUIDs);
        }

        /// <summary>
        /// The return value is false only when fi is not positive. A query failure still returns
        /// true, so callers must check ExceptionMessage. Each new link is saved invalid, with time
        /// slot 1, through its own object. Rooms are added for non-guest cards or when ForceRoom is
        /// set. Customized environments are added only with ForceCustomized. OnlyBlackBox limits
        /// every step to environments with Automatism devices.
        /// </summary>
        public bool AddmissingEnvironmentsRelation(bool ForceRoom, bool ForceCustomized, bool OnlyBlackBox, out string ExceptionMessage, string InstanceGUIDs = "")
        {
            bool blnOperation = true;
            ExceptionMessage = "";
            if (fi > 0)
            {
                SqlConnection dbConnection = new SqlConnection();
                SqlCommand dbCommand;
                SqlDataReader myReader = null;
                try
                {
                    dbConnection.ConnectionString = connectionString;
                    dbCommand = new SqlCommand();
                    dbCommand.Connection = dbConnection;
                    dbCommand.CommandType = CommandType.Text;
                    dbConnection.Open();
                    // Spliced between WHERE and the type test of each query below. It stays a
                    // single space when no GUID list is given.
                    string and = " ";
                    // An empty or blank list adds no INSTANCEGUID filter. Otherwise each item
                    // becomes a parameter.
                    string myGUIDs = InstanceGUIDs + " ";
                    if (myGUIDs.Trim().Length > 0)
                        and = " INSTANCEGUID IN (" + AddGUIDListParameters(dbCommand, myGUIDs.Trim()) + ") AND ";

                    // Selects Gate and CISAArea environments that have no link of any kind to this
                    // card. The NOT IN subquery ignores VALID, so an invalid link also counts as
                    // present and is not duplicated.
                    dbCommand.CommandText = "SELECT ENVIRONMENT.ID FROM ENVIRONMENT WHERE" + and + " (TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.Gate).ToString()
                                            + " " + " OR TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.CISAArea).ToString() + " ) " +
                                            "AND ID NOT IN (SELECT ENVIRONMENT.ID FROM ENVIRONMENT INNER JOIN CARD_ENVIRONMENT ON " +
                                            "ENVIRONMENT.ID=CARD_ENVIRONMENT.ID_ENVIRONMENT WHERE (TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Gate).ToString()
                                            + " " + " OR TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.CISAArea).ToString() + " ) AND ID_CARD=" + fi.ToString() + ")";

                    if (OnlyBlackBox)
                    {
                        // Appended after the NOT IN clause, so it narrows the whole condition with
                        // one more AND.
                        dbCommand.CommandText += " AND ENVIRONMENT.ID IN (SELECT DISTINCT ENVIRONMENT_DEVICES.ID_ENVIRONMENT FROM ENVIRONMENT_DEVICES INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID WHERE DEVICES.ACCESS_STRATEGY = " + ((int)global::BIG.Static.Enum.AccessStrategy.Automatism).ToString() + ")";
                    }//riga aggiunta per non alterare gli accessi di tutti gli apmlifichi al lato app

                    myReader = dbCommand.ExecuteReader();

                    if (myReader.HasRows)
                    {
                        while (myReader.Read())
                        {
                            // Each link goes through its own BIGCardEnvironmentDB, built with this
                            // card's connection string and trace flag, while this reader stays
                            // open. Nothing here looks at the outcome of its SaveChanges.
                            BIGCardEnvironmentDB CardEnvironment = new BIGCardEnvironmentDB(ref bigLogger, connectionString, traceActive);
                            CardEnvironment.IsValid = false; // false perchè non conosco il valore da settare di default
                            CardEnvironment.IDEnvironment = Convert.ToInt32(myReader["ID"]);
                            // The link is tied to fi, which is why the method does nothing for a
                            // non-positive fi.
                            CardEnvironment.IDCard = fi;
                            CardEnvironment.IDTimeSlot = 1;
                            // The editor name is usernameEdit, which this class sets after a
                            // successful SaveChanges, and not a name the caller supplies.
                            CardEnvironment.UserNameEdit = usernameEdit;
                            CardEnvironment.SaveChanges(usernameEdit);
                        }
                    }
                    // The reader is closed before the next ExecuteReader on the same command and
                    // connection.
                    myReader.Close();

                    if (((cardType != Enum.CardType.GuestCardStandard)) || (ForceRoom))
                    {
                        // The same missing-link rule applies to Rooms: any existing link of this
                        // card to a Room, valid or not, keeps that room out.
                        dbCommand.CommandText = "SELECT ENVIRONMENT.ID FROM ENVIRONMENT WHERE" + and + "TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.Room).ToString() + " " +
                        "AND ID NOT IN (SELECT ENVIRONMENT.ID FROM ENVIRONMENT INNER JOIN CARD_ENVIRONMENT ON ENVIRONMENT.ID=CARD_ENVIRONMENT.ID_ENVIRONMENT " +
                        "WHERE TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Room).ToString() + " AND ID_CARD=" + fi.ToString() + ")";

                        if(OnlyBlackBox)
                        {
                            // The same Automatism device filter as in the first step, applied to
                            // Rooms.
                            dbCommand.CommandText += " AND ENVIRONMENT.ID IN (SELECT DISTINCT ENVIRONMENT_DEVICES.ID_ENVIRONMENT FROM ENVIRONMENT_DEVICES INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID WHERE DEVICES.ACCESS_STRATEGY = "
                                + ((int)global::BIG.Static.Enum.AccessStrategy.Automatism).ToString() + ")";
                        }
                        
                        myReader = dbCommand.ExecuteReader();

                        if (myReader.HasRows)
                        {
                            while (myReader.Read())
                            {
                                BIGCardEnvironmentDB CardEnvironment = new BIGCardEnvironmentDB(ref bigLogger, connectionString, traceActive);
                                CardEnvironment.IsValid = false; // false perchè non conosco il valore da settare di default
                                CardEnvironment.IDEnvironment = Convert.ToInt32(myReader["ID"]);
                                CardEnvironment.IDCard = fi;
                                CardEnvironment.IDTimeSlot = 1;
                                CardEnvironment.UserNameEdit = usernameEdit;
                                CardEnvironment.SaveChanges(usernameEdit);
                            }
                        }
                        myReader.Close();
                    }
                    if (ForceCustomized)
                    {
                        // Customized environments follow the same missing-link rule and are
                        // reached only when ForceCustomized is set.
                        dbCommand.CommandText = "SELECT ENVIRONMENT.ID  FROM ENVIRONMENT WHERE" + and + "TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.Customized).ToString() + " " +
                        "AND ID NOT IN (SELECT ENVIRONMENT.ID FROM ENVIRONMENT  INNER JOIN CARD_ENVIRONMENT ON ENVIRONMENT.ID=CARD_ENVIRONMENT.ID_ENVIRONMENT " +
                        "WHERE TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Customized).ToString() + " AND ID_CARD=" + fi.ToString() + ")";
                        if (OnlyBlackBox)
                        {
                            dbCommand.CommandText += " AND ENVIRONMENT.ID IN (SELECT DISTINCT ENVIRONMENT_DEVICES.ID_ENVIRONMENT FROM ENVIRONMENT_DEVICES INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID WHERE DEVICES.ACCESS_STRATEGY = "
                                + ((int)global::BIG.Static.Enum.AccessStrategy.Automatism).ToString() + ")";
                        }

                        myReader = dbCommand.ExecuteReader();

                        if (myReader.HasRows)
                        {
                            while (myReader.Read())
                            {
                                BIGCardEnvironmentDB CardEnvironment = new BIGCardEnvironmentDB(ref bigLogger, connectionString, traceActive);
                                CardEnvironment.IsValid = false; // false perchè non conosco il valore da settare di default
                                CardEnvironment.IDEnvironment = Convert.ToInt32(myReader["ID"]);
                                CardEnvironment.IDCard = fi;
                                CardEnvironment.IDTimeSlot = 1;
                                CardEnvironment.UserNameEdit = usernameEdit;
                                CardEnvironment.SaveChanges(usernameEdit);
                            }
                        }
                        myReader.Close();
                    }
                    dbConnection.Close();
                }
                catch (Exception excp)
                {
                    // Links saved before the failure stay in place, because each was saved on its
                    // own, and the method still returns true.
                    if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AddMissingEnvironmentsRelation", excp.Message);
                    ExceptionMessage = excp.Message;
                }
                finally
                {
                    if ((myReader != null) && (myReader.IsClosed == false)) myReader.Close();
                    if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
                }
            }
            else blnOperation = false;
            return blnOperation;
        }

        /// <summary>
        /// Same as the overload above but without the OnlyBlackBox restriction. The return value is
        /// false only when fi is not positive, so errors appear only in ExceptionMessage.
        /// </summary>
        public bool AddMissingEnvironmentsRelation(bool ForceRoom, bool ForceCustomized, out string ExceptionMessage, string InstanceGUIDs = "")
        {
            bool blnOperation = true;
            ExceptionMessage = "";
            if (fi > 0)
            {
                SqlConnection dbConnection = new SqlConnection();
                SqlCommand dbCommand;
                SqlDataReader myReader = null;
                try
                {
                    dbConnection.ConnectionString = connectionString;
                    dbCommand = new SqlCommand();
                    dbCommand.Connection = dbConnection;
                    dbCommand.CommandType = CommandType.Text;
                    dbConnection.Open();
                    string and = " ";
                    string myGUIDs = InstanceGUIDs + " ";
                    if (myGUIDs.Trim().Length > 0)
                        and = " INSTANCEGUID IN (" + AddGUIDListParameters(dbCommand, myGUIDs.Trim()) + ") AND ";

                    // The same Gate and CISAArea selection as in the OnlyBlackBox variant, but
                    // with no device filter.
                    dbCommand.CommandText = "SELECT ENVIRONMENT.ID FROM ENVIRONMENT WHERE" + and + " (TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.Gate).ToString() +
                    " OR TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.CISAArea).ToString() + " ) " +
                    "AND ENVIRONMENT.ID NOT IN (SELECT ENVIRONMENT.ID FROM ENVIRONMENT INNER JOIN CARD_ENVIRONMENT ON " +
                    "ENVIRONMENT.ID=CARD_ENVIRONMENT.ID_ENVIRONMENT WHERE (TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Gate).ToString() +
                    " OR TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.CISAArea).ToString() + " ) AND ID_CARD=" + fi.ToString() + ")";
                    myReader = dbCommand.ExecuteReader();

                    if (myReader.HasRows)
                    {
                        while (myReader.Read())
                        {
                            BIGCardEnvironmentDB CardEnvironment = new BIGCardEnvironmentDB(ref bigLogger, connectionString, traceActive);
                            CardEnvironment.IsValid = false; // false perchè non conosco il valore da settare di default
                            CardEnvironment.IDEnvironment = Convert.ToInt32(myReader["ID"]);
                            CardEnvironment.IDCard = fi;
                            CardEnvironment.IDTimeSlot = 1;
                            CardEnvironment.UserNameEdit = usernameEdit;
                            CardEnvironment.SaveChanges(usernameEdit);
                        }
                    }
                    // Closed before the command is reused for the next ExecuteReader.
                    myReader.Close();

                    if (((cardType != Enum.CardType.GuestCardStandard)) || (ForceRoom))
                    {
                        dbCommand.CommandText = "SELECT ENVIRONMENT.ID FROM ENVIRONMENT WHERE" + and + "TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.Room).ToString() + " " +
                        "AND ID NOT IN (SELECT ENVIRONMENT.ID FROM ENVIRONMENT INNER JOIN CARD_ENVIRONMENT ON ENVIRONMENT.ID=CARD_ENVIRONMENT.ID_ENVIRONMENT " +
                        "WHERE TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Room).ToString() + " AND ID_CARD=" + fi.ToString() + ")";

                        myReader = dbCommand.ExecuteReader();

                        if (myReader.HasRows)
                        {
                            while (myReader.Read())
                            {
                                BIGCardEnvironmentDB CardEnvironment = new BIGCardEnvironmentDB(ref bigLogger, connectionString, traceActive);
                                CardEnvironment.IsValid = false; // false perchè non conosco il valore da settare di default
                                CardEnvironment.IDEnvironment = Convert.ToInt32(myReader["ID"]);
                                CardEnvironment.IDCard = fi;
                                CardEnvironment.IDTimeSlot = 1;
                                CardEnvironment.UserNameEdit = usernameEdit;
                                CardEnvironment.SaveChanges(usernameEdit);
                            }
                        }
                        myReader.Close();
                    }
                    if (ForceCustomized)
                    {
                        // The shorter overloads pass false for ForceCustomized, so only direct
                        // callers of this signature reach this step.
                        dbCommand.CommandText = "SELECT ENVIRONMENT.ID FROM ENVIRONMENT WHERE" + and + "TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.Customized).ToString() + " " +
                        "AND ID NOT IN (SELECT ENVIRONMENT.ID FROM ENVIRONMENT INNER JOIN CARD_ENVIRONMENT ON ENVIRONMENT.ID=CARD_ENVIRONMENT.ID_ENVIRONMENT " +
                        "WHERE TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Customized).ToString() + " AND ID_CARD=" + fi.ToString() + ")";
                        myReader = dbCommand.ExecuteReader();

                        if (myReader.HasRows)
                        {
                            while (myReader.Read())
                            {
                                BIGCardEnvironmentDB CardEnvironment = new BIGCardEnvironmentDB(ref bigLogger, connectionString, traceActive);
                                CardEnvironment.IsValid = false; // false perchè non conosco il valore da settare di default
                                CardEnvironment.IDEnvironment = Convert.ToInt32(myReader["ID"]);
                                CardEnvironment.IDCard = fi;
                                CardEnvironment.IDTimeSlot = 1;
                                CardEnvironment.UserNameEdit = usernameEdit;
                                CardEnvironment.SaveChanges(usernameEdit);
                            }
                        }
                        myReader.Close();
                    }
                    dbConnection.Close();
                }
                catch (Exception excp)
                {
                    if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AddMissingEnvironmentsRelation", excp.Message);
                    // Links saved before the failure remain. The message is returned, but the
                    // result stays true.
                    ExceptionMessage = excp.Message;
                }
                finally
                {
                    if ((myReader != null) && (myReader.IsClosed == false)) myReader.Close();
                    if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
                }
            }
            else blnOperation = false;
            return blnOperation;
        }

        /// <summary>
        /// Links missing Gate environments that have BIG Z or POD devices, and any environment
        /// referenced as a related environment. It also links CISAArea environments without a
        /// related environment, and Area environments when AddCisazone is set. Rooms with BIG Z/POD
        /// or MELVETO device families, plus all Areas, are added for non-guest cards or with
        /// ForceRoom. New links are locked when the card is checked out or not valid, so they grant
        /// no access until changed.
        /// </summary>
        public bool AddMelvetoMissingEnvironmentsRelation(bool ForceRoom, bool ForceCustomized, bool AddCisazone, out string ExceptionMessage, string InstanceGUIDs = "")
        {
            bool blnOperation = true;
            ExceptionMessage = "";
            if (fi > 0)
            {
                SqlConnection dbConnection = new SqlConnection();
                SqlCommand dbCommand;
                SqlDataReader myReader = null;
                try
                {
                    dbConnection.ConnectionString = connectionString;
                    dbCommand = new SqlCommand();
                    dbCommand.Connection = dbConnection;
                    dbCommand.CommandType = CommandType.Text;
                    dbConnection.Open();
                    string and = " ";
                    string myGUIDs = InstanceGUIDs + " ";
                    if (myGUIDs.Trim().Length > 0)
                        and = " ENVIRONMENT.INSTANCEGUID IN (" + AddGUIDListParameters(dbCommand, myGUIDs.Trim()) + ") AND ";

                    string TypeEnvironmentCardCriteria = "";
                    // The same extra type is added to the NOT IN subquery, so Area links the card
                    // already has are not duplicated.
                    if (AddCisazone)
                    {
                        TypeEnvironmentCardCriteria = " OR TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.Area).ToString();
                    }

                    // DISTINCT is needed because the device joins return one row per device.
                    dbCommand.CommandText =
             @"SELECT distinct ENVIRONMENT.ID FROM ENVIRONMENT 
            LEFT JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT_DEVICES.ID_ENVIRONMENT = ENVIRONMENT.ID 
            LEFT JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID 
            LEFT JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID 
            WHERE" + and + " ( ( TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.Gate).ToString() + @" AND 
            (KNOWN_DEVICES.MANUFACTURER_SYSTEM = " + ((int)BIG.Static.Enum.ManufacturerSystem.BIG).ToString() + @"  AND 
            (KNOWN_DEVICES.DEVICE_FAMILY = " + ((int)BIG.Static.Enum.DeviceFamily.BIG_Z).ToString() + " or KNOWN_DEVICES.DEVICE_FAMILY = " + ((int)BIG.Static.Enum.DeviceFamily.BIG_POD).ToString() + @")) 
            OR 
            (ENVIRONMENT.ID IN (SELECT DISTINCT ISNULL(ID_RELATED_ENVIRONMENT,-1) FROM ENVIRONMENT)) 
            ) OR 
            (TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.CISAArea).ToString() + " AND ISNULL(ENVIRONMENT.ID_RELATED_ENVIRONMENT, -1) < 0)" + TypeEnvironmentCardCriteria + " ) " +
            @" AND ENVIRONMENT.ID NOT IN (SELECT ENVIRONMENT.ID FROM ENVIRONMENT INNER JOIN CARD_ENVIRONMENT ON 
            ENVIRONMENT.ID=CARD_ENVIRONMENT.ID_ENVIRONMENT WHERE (TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Gate).ToString() + @" 
            " + " OR TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.CISAArea).ToString() + TypeEnvironmentCardCriteria + @" ) AND ID_CARD=" + fi.ToString() + ")";
                    // The INSTANCEGUID filter is ANDed with the whole parenthesised condition.
                    // Inside the first group, AND binds before OR, so the related-environment test
                    // is not limited to Gates: any environment named by some
                    // ID_RELATED_ENVIRONMENT qualifies. ISNULL turns NULL references into -1, and
                    // a CISAArea qualifies only when its own ID_RELATED_ENVIRONMENT is NULL or
                    // negative.
                    myReader = dbCommand.ExecuteReader();

                    if (myReader.HasRows)
                    {
                        while (myReader.Read())
                        {
                            BIGCardEnvironmentDB CardEnvironment = new BIGCardEnvironmentDB(ref bigLogger, connectionString, traceActive);
                            CardEnvironment.IsValid = false; // false perchè non conosco il valore da settare di default
                            CardEnvironment.IDEnvironment = Convert.ToInt32(myReader["ID"]);
                            CardEnvironment.IDCard = fi;
                            CardEnvironment.IDTimeSlot = 1;
                            CardEnvironment.UserNameEdit = usernameEdit;
                            if ((state == Enum.CardState.Checkout) || (state == Enum.CardState.NotValid))
                                CardEnvironment.Locked = true;
                            CardEnvironment.SaveChanges(usernameEdit);
                        }
                    }
                    // Closed before the command is reused for the Room and Area query.
                    myReader.Close();

                    if (((cardType != Enum.CardType.GuestCardStandard)) || (ForceRoom))
                    {
                        // A Room needs a BIG-system BIG_Z or BIG_POD device, or a MELVETO-system
                        // VIMARBYLEMe4 device, while Area environments qualify with no device
                        // test. The NOT IN subquery excludes both the Room links and the Area
                        // links the card already has.
                        dbCommand.CommandText = @"SELECT DISTINCT ENVIRONMENT.ID FROM ENVIRONMENT LEFT JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT_DEVICES.ID_ENVIRONMENT = ENVIRONMENT.ID
                                                    LEFT JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID
                                                    LEFT JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID 
                                                    WHERE" + and + @"((TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.Room).ToString() + @" AND KNOWN_DEVICES.MANUFACTURER_SYSTEM = " + ((int)BIG.Static.Enum.ManufacturerSystem.BIG).ToString() + @"  AND 
                                                    (KNOWN_DEVICES.DEVICE_FAMILY = " + ((int)BIG.Static.Enum.DeviceFamily.BIG_Z).ToString() + @" or KNOWN_DEVICES.DEVICE_FAMILY = " + ((int)BIG.Static.Enum.DeviceFamily.BIG_POD).ToString() + @")) 
                                                     OR (TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.Room).ToString() + @" AND KNOWN_DEVICES.MANUFACTURER_SYSTEM = " + ((int)BIG.Static.Enum.ManufacturerSystem.MELVETO).ToString() + @"  AND 
                                                    KNOWN_DEVICES.DEVICE_FAMILY = " + ((int)BIG.Static.Enum.DeviceFamily.VIMARBYLEMe4).ToString() + @") 
                                                     OR TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.Area).ToString() + ") " +
                                                    @"AND ENVIRONMENT.ID NOT IN (SELECT ENVIRONMENT.ID FROM ENVIRONMENT INNER JOIN CARD_ENVIRONMENT ON ENVIRONMENT.ID=CARD_ENVIRONMENT.ID_ENVIRONMENT 
                                                    WHERE (TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Room).ToString() + @" OR TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Area).ToString() + @") 
                                                    AND ID_CARD=" + fi.ToString() + ")";


                        myReader = dbCommand.ExecuteReader();
                        if (myReader.HasRows)
                        {
                            while (myReader.Read())
                            {
                                BIGCardEnvironmentDB CardEnvironment = new BIGCardEnvironmentDB(ref bigLogger, connectionString, traceActive);
                                CardEnvironment.IsValid = false; // false perchè non conosco il valore da settare di default
                                CardEnvironment.IDEnvironment = Convert.ToInt32(myReader["ID"]);
                                CardEnvironment.IDCard = fi;
                                CardEnvironment.IDTimeSlot = 1;
                                CardEnvironment.UserNameEdit = usernameEdit;
                                if ((state == Enum.CardState.Checkout) || (state == Enum.CardState.NotValid))
                                    CardEnvironment.Locked = true;
                                CardEnvironment.SaveChanges(usernameEdit);
                            }
                        }
                        myReader.Close();
                    }
                    if (ForceCustomized)
                    {
                        // No device test applies to Customized environments here, and new links
                        // still follow the lock rule of the earlier steps.
                        dbCommand.CommandText = "SELECT DISTINCT ENVIRONMENT.ID FROM ENVIRONMENT WHERE" + and + "TYPE_ENVIRONMENT = " + ((int)Enum.EnvironmentType.Customized).ToString() + " " +
                        "AND ID NOT IN (SELECT ENVIRONMENT.ID FROM ENVIRONMENT INNER JOIN CARD_ENVIRONMENT ON ENVIRONMENT.ID=CARD_ENVIRONMENT.ID_ENVIRONMENT " +
                        "WHERE TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Customized).ToString() + " AND ID_CARD=" + fi.ToString() + ")";

                        myReader = dbCommand.ExecuteReader();
                        if (myReader.HasRows)
                        {
                            while (myReader.Read())
                            {
                                BIGCardEnvironmentDB CardEnvironment = new BIGCardEnvironmentDB(ref bigLogger, connectionString, traceActive);
                                CardEnvironment.IsValid = false; // false perchè non conosco il valore da settare di default
                                CardEnvironment.IDEnvironment = Convert.ToInt32(myReader["ID"]);
                                CardEnvironment.IDCard = fi;
                                CardEnvironment.IDTimeSlot = 1;
                                CardEnvironment.UserNameEdit = usernameEdit;
                                if ((state == Enum.CardState.Checkout) || (state == Enum.CardState.NotValid))
                                    CardEnvironment.Locked = true;
                                CardEnvironment.SaveChanges(usernameEdit);
                            }
                        }
                        myReader.Close();
                    }
                    dbConnection.Close();
                }
                catch (Exception excp)
                {
                    if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AddMissingEnvironmentsRelation", excp.Message);
                    // Links saved before the failure remain, each already saved with its lock
                    // setting, and the result stays true.
                    ExceptionMessage = excp.Message;
                }
                finally
                {
                    if ((myReader != null) && (myReader.IsClosed == false)) myReader.Close();
                    if ((dbConnection != null) && (dbConnection.State != ConnectionState.Closed)) dbConnection.Close();
                }
            }
            else blnOperation = false;
            return blnOperation;
        }
    }
}
