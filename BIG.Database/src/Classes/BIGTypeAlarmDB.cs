/*
 * Keeps one Type_Alarm record in memory and writes it back to the database. The record holds
 * description, message and solution texts in five languages, keyed by numeric suffixes, plus
 * priority, image, colour and read-interval settings. The language-neutral Description, Message
 * and MessageSolution properties send reads and writes to one of the five per-language fields by
 * substring tests on userLanguage. A parallel set of previous_ fields holds the last saved
 * snapshot, and GetSaveChangesTraceNotes compares the two sets to build a change list that
 * SaveChanges uses to decide whether an UPDATE is needed. SaveChanges inserts when fi is -1,
 * updates otherwise and refreshes the snapshot on success, while Delete detaches BIGLOGICS rows
 * and removes the record in one transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Every text setter passes its value through DelphiValueToString before storing it, so the
    /// stored fields hold what that conversion returns rather than the raw input. Adding a
    /// persisted field means changing several places together: the field and its previous_ twin,
    /// UpdatePreviousValues, GetSaveChangesTraceNotes, and both SQL statements in SaveChanges. A
    /// field left out of the trace comparison will never by itself cause an UPDATE.
    /// </summary>
    public class BIGTypeAlarmDB : BIGAbstractClassDB, IBIGTypeAlarmDB
    {
        #region Properties

        /// <summary>
        /// Get/Set description data field
        /// </summary>
        public string Description
        {
            get
            {
                // Substring tests run on the lowercased userLanguage in the order it, en, es, fr,
                // de, and the first hit wins, mapping to 1040, 1033, 1034, 1036 and 1031. For
                // example "en-US" becomes "en-us", fails the "it" test, passes "en" and reads
                // description1033.
                string ret = "";
                // userLanguage must not be null here, because ToLower is called on it directly and
                // the constructor stores CurrentUserLanguage without the conversion the
                // UserLanguage setter applies.
                if (userLanguage.ToLower().Contains("it"))
                {
                    ret = description1040;
                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    ret = description1033;
                }
                else if (userLanguage.ToLower().Contains("es"))
                {
                    ret = description1034;
                }
                else if (userLanguage.ToLower().Contains("fr"))
                {
                    ret = description1036;
                }
                else if (userLanguage.ToLower().Contains("de"))
                {
                    ret = description1031;
                }

                // Fallback chain, used when the selected text is empty or when no language matched
                // and ret is still "": Italian first, then 1033, 1034, 1036 and 1031. With
                // userLanguage "pt-BR" and only description1033 filled, the first check yields ""
                // again and the second returns the 1033 text. The checks compare only with "", so
                // a null field would stop the chain and be returned as is.
                if (ret == "") ret = description1040;
                if (ret == "") ret = description1033;
                if (ret == "") ret = description1034;
                if (ret == "") ret = description1036;
                if (ret == "") ret = description1031;

                return ret;
            }
            set
            {
                // The setter writes only the field for the matched language. When userLanguage
                // matches none of the five, the assigned value is dropped and no field changes;
                // unlike the getter, there is no fallback here.
                if (userLanguage.ToLower().Contains("it"))
                {
                    description1040 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    description1033 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (userLanguage.ToLower().Contains("es"))
                {
                    description1034 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (userLanguage.ToLower().Contains("fr"))
                {
                    description1036 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (userLanguage.ToLower().Contains("de"))
                {
                    description1031 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
            }
        }

        /// <summary>
        /// Get/Set description (1040) data field
        /// </summary>
        public string Description1040
        {
            // The suffixed accessors bypass userLanguage, so they are the way to fill every
            // language at once. 1040 is the slot the getter fallback tries first, and the one
            // SaveChanges writes into the unsuffixed DESCRIPTION column.
            get
            {
                return this.description1040;
            }
            set
            {
                this.description1040 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }
        /// <summary>
        /// Get/Set description (1031) data field
        /// </summary>
        public string Description1031
        {
            get
            {
                return this.description1031;
            }
            set
            {
                this.description1031 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Get/Set description (1033) data field
        /// </summary>
        public string Description1033
        {
            get
            {
                return this.description1033;
            }
            set
            {
                this.description1033 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Get/Set description (1034) data field
        /// </summary>
        public string Description1034
        {
            get
            {
                return this.description1034;
            }
            set
            {
                this.description1034 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Get/Set description (1036) data field
        /// </summary>
        public string Description1036
        {
            get
            {
                return this.description1036;
            }
            set
            {
                this.description1036 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Get/Set message data field
        /// </summary>
        public string Message
        {
            get
            {
                // Uses the same language selection as Description but has no fallback. If the
                // matched field is empty, or userLanguage matches none of the five codes, this
                // returns "". Use MessageNotEmpty when a visible text is required.
                string ret = "";
                if (userLanguage.ToLower().Contains("it"))
                {
                    ret = message1040;
                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    ret = message1033;
                }
                else if (userLanguage.ToLower().Contains("es"))
                {
                    ret = message1034;
                }
                else if (userLanguage.ToLower().Contains("fr"))
                {
                    ret = message1036;
                }
                else if (userLanguage.ToLower().Contains("de"))
                {
                    ret = message1031;
                }
                return ret;
            }
            set
            {
                // As with Description, a userLanguage outside the five codes makes this assignment
                // do nothing.
                if (userLanguage.ToLower().Contains("it"))
                {
                    message1040 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    message1033 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (userLanguage.ToLower().Contains("es"))
                {
                    message1034 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (userLanguage.ToLower().Contains("fr"))
                {
                    message1036 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (userLanguage.ToLower().Contains("de"))
                {
                    message1031 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
            }
        }

        /// <summary>
        /// Read-only form of Message that applies the same Italian-first fallback chain as
        /// Description. Example: with userLanguage "de-DE", message1031 and message1040 empty and
        /// message1033 set to "Pump fault", the result is "Pump fault".
        /// </summary>
        public string MessageNotEmpty
        {
            get
            {
                string ret = this.Message;
                if (ret == "") ret = message1040;
                if (ret == "") ret = message1033;
                if (ret == "") ret = message1034;
                if (ret == "") ret = message1036;
                if (ret == "") ret = message1031;
                return ret;
            }

        }

        /// <summary>
        /// Get/Set message (Italian) data field
        /// </summary>
        public string Message1040
        {
            get
            {
                return this.message1040;
            }
            set
            {
                this.message1040 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Get/Set message (German) data field
        /// </summary>
        public string Message1031
        {
            get
            {
                return this.message1031;
            }
            set
            {
                this.message1031 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Get/Set message (English) data field
        /// </summary>
        public string Message1033
        {
            get
            {
                return this.message1033;
            }
            set
            {
                this.message1033 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Get/Set message 1034 (Spanish) data field
        /// </summary>
        public string Message1034
        {
            get
            {
                return this.message1034;
            }
            set
            {
                this.message1034 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Get/Set message (French) data field
        /// </summary>
        public string Message1036
        {
            get
            {
                return this.message1036;
            }
            set
            {
                this.message1036 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Get/Set messageSolution data field
        /// </summary>
        public string MessageSolution
        {
            get
            {
                // Like Message, this getter returns "" when the matched language has no text. This
                // class has no NotEmpty counterpart for solution texts.
                string ret = "";
                if (userLanguage.ToLower().Contains("it"))
                {
                    ret = messageSolution1040;
                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    ret = messageSolution1033;
                }
                else if (userLanguage.ToLower().Contains("es"))
                {
                    ret = messageSolution1034;
                }
                else if (userLanguage.ToLower().Contains("fr"))
                {
                    ret = messageSolution1036;
                }
                else if (userLanguage.ToLower().Contains("de"))
                {
                    ret = messageSolution1031;
                }
                return ret;
            }
            set
            {
                // The same no-match rule as the Message setter applies: an unrecognised
                // userLanguage discards the value.
                if (userLanguage.ToLower().Contains("it"))
                {
                    messageSolution1040 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    messageSolution1033 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (userLanguage.ToLower().Contains("es"))
                {
                    messageSolution1034 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (userLanguage.ToLower().Contains("fr"))
                {
                    messageSolution1036 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (userLanguage.ToLower().Contains("de"))
                {
                    messageSolution1031 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
            }
        }

        /// <summary>
        /// Get/Set MessageSolution (Italian) data field
        /// </summary>
        public string MessageSolution1040
        {
            get
            {
                return this.messageSolution1040;
            }
            set
            {
                this.messageSolution1040 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Get/Set MessageSolution1031 (German) data field
        /// </summary>
        public string MessageSolution1031
        {
            get
            {
                return this.messageSolution1031;
            }
            set
            {
                this.messageSolution1031 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Get/Set MessageSolution (English) data field
        /// </summary>
        public string MessageSolution1033
        {
            get
            {
                return this.messageSolution1033;
            }
            set
            {
                this.messageSolution1033 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Get/Set MessageSolution1034 data field
        /// </summary>
        public string MessageSolution1034
        {
            get
            {
                return this.messageSolution1034;
            }
            set
            {
                this.messageSolution1034 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Get/Set MessageSolution (French) data field
        /// </summary>
        public string MessageSolution1036
        {
            get
            {
                return this.messageSolution1036;
            }
            set
            {
                this.messageSolution1036 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Get/Set priority data field
        /// </summary>
        public int Priority
        {
            // Stored in the LEVEL column and traced under that name. The field starts at 1, as
            // does previous_priority, so a new object reports no priority change.
            get
            {
                return this.priority;
            }
            set
            {
                this.priority = value;
            }
        }

        /// <summary>
        /// Get/Set addressesReadInterval data field - In seconds
        /// </summary>
        public int AddressesReadInterval
        {
            // Persisted in ADDRESSES_READINTERVAL as a plain integer with no range check, so 0 or
            // a negative number goes to the database unchanged.
            get
            {
                return this.addressesReadInterval;
            }
            set
            {
                this.addressesReadInterval = value;
            }
        }

        /// <summary>
        /// Get/Set idImageOn data field
        /// </summary>
        public int IDImageOn
        {
            // Written as a raw integer into ID_IMAGEON, and ID_IMAGEOFF is handled the same way;
            // the value is stored as given, with no lookup.
            get
            {
                return this.idImageOn;
            }
            set
            {
                this.idImageOn = value;
            }
        }

        /// <summary>
        /// Get/Set idImageOff data field
        /// </summary>
        public int IDImageOff
        {
            get
            {
                return this.idImageOff;
            }
            set
            {
                this.idImageOff = value;
            }
        }

        /// <summary>
        /// Get/Set backcolor data field
        /// </summary>
        public string BackColor
        {
            // Unlike the text fields, backcolor reaches SQL as the @BACKCOLOR parameter, and
            // SaveChanges turns null into "" at save time.
            get
            {
                return this.backcolor;
            }
            set
            {
                this.backcolor = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Get/Set isDefaultType data field
        /// </summary>
        public bool IsDefaultType
        {
            // Saved through GetBitFromBoolean into IS_DEFAULTTYPE.
            get
            {
                return this.isDefaultType;
            }
            set
            {
                this.isDefaultType = value;
            }
        }

        /// <summary>
        /// Get/Set UserLanguage data field
        /// </summary>
        public string UserLanguage
        {
            // Changing this only redirects later reads and writes of Description, Message and
            // MessageSolution. It is not persisted and not part of the change snapshot, so it
            // never causes an UPDATE.
            get
            {
                return this.userLanguage;
            }
            set
            {
                this.userLanguage = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        #endregion Properties

        #region private

        /// <summary>
        /// Current values, as loaded or edited. The text fields start as "", so the fallback chains
        /// and the trace comparison begin from empty text rather than null.
        /// </summary>
        private int priority = 1;

        private int idImageOn;
        private int idImageOff;
        private string backcolor = "";
        private bool isDefaultType;

        /// <summary>
        /// Five languages times three texts. The numeric suffix matches the one in the property
        /// names and in the column names, except that 1040 is saved to DESCRIPTION, MESSAGE and
        /// MESSAGE_SOLUTION without a suffix.
        /// </summary>
        private string description1031 = "";
        private string message1031 = "";
        private string messageSolution1031 = "";
        private string description1033 = "";
        private string message1033 = "";
        private string messageSolution1033 = "";
        private string description1034 = "";
        private string message1034 = "";
        private string messageSolution1034 = "";
        private string description1036 = "";
        private string message1036 = "";
        private string messageSolution1036 = "";
        private string description1040 = "";
        private string message1040 = "";
        private string messageSolution1040 = "";

        private int addressesReadInterval;

        /// <summary>
        /// Selects among the five suffixed fields for the language-neutral properties; it is set by
        /// the constructor and by UserLanguage.
        /// </summary>
        private string userLanguage = "";

        #endregion private

        #region previous values

        /// <summary>
        /// Snapshot of the last saved state, refreshed by UpdatePreviousValues. The initial values
        /// mirror the current-field defaults, so right after construction
        /// GetSaveChangesTraceNotes(false) finds no differences.
        /// </summary>
        private int previous_priority = 1;

        private int previous_idImageOn;
        private int previous_idImageOff;
        private string previous_backcolor = "";
        private bool previous_isDefaultType;

        private string previous_description1031 = "";
        private string previous_message1031 = "";
        private string previous_messageSolution1031 = "";
        private string previous_description1033 = "";
        private string previous_message1033 = "";
        private string previous_messageSolution1033 = "";
        private string previous_description1034 = "";
        private string previous_message1034 = "";
        private string previous_messageSolution1034 = "";
        private string previous_description1036 = "";
        private string previous_message1036 = "";
        private string previous_messageSolution1036 = "";
        private string previous_description1040 = "";
        private string previous_message1040 = "";
        private string previous_messageSolution1040 = "";

        private int previous_addressesReadInterval;

        #endregion previous values

        /// <summary>
        /// Constructor
        /// </summary>
        public BIGTypeAlarmDB(ref Logger BIGLogger, string CurrentUserLanguage, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            // Stored without DelphiValueToString, unlike the UserLanguage setter. Passing null
            // makes the first read or write of a language-dependent property fail on ToLower.
            this.userLanguage = CurrentUserLanguage;
        }

        /// <summary>
        /// Update of PreviousValues with current values
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Copies every persisted field into its previous_ twin, so the next trace comparison
            // starts from this state. SaveChanges calls it after a successful insert or update.
            // Calling it after filling fields from a database row makes the next SaveChanges skip
            // the UPDATE unless something was edited afterwards.
            this.previous_priority = this.Priority;

            this.previous_idImageOn = this.idImageOn;
            this.previous_idImageOff = this.idImageOff;
            this.previous_backcolor = this.backcolor;
            this.previous_isDefaultType = this.isDefaultType;

            this.previous_description1031 = this.description1031;
            this.previous_message1031 = this.message1031;
            this.previous_messageSolution1031 = this.messageSolution1031;
            this.previous_description1033 = this.description1033;
            this.previous_message1033 = this.message1033;
            this.previous_messageSolution1033 = this.messageSolution1033;
            this.previous_description1034 = this.description1034;
            this.previous_message1034 = this.message1034;
            this.previous_messageSolution1034 = this.messageSolution1034;
            this.previous_description1036 = this.description1036;
            this.previous_message1036 = this.message1036;
            this.previous_messageSolution1036 = this.messageSolution1036;
            this.previous_description1040 = this.description1040;
            this.previous_message1040 = this.message1040;
            this.previous_messageSolution1040 = this.messageSolution1040;

            this.previous_addressesReadInterval = this.addressesReadInterval;
        }

        /// <summary>
        /// Get the trace notes string for all changes to the data object wrt previous record
        /// </summary>
        /// <returns>Trace notes string (field old value,field new value, field old value,field new value...)</returns>
        protected override string GetSaveChangesTraceNotes()
        {
            // Only changed fields are traced. An empty result is what tells SaveChanges to skip
            // the UPDATE.
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Get the trace notes string for all changes to the data object wrt previous record OR ALL FIELDS
        /// </summary>
        /// <param name="bTraceAll">TRUE to get all fields as trace, FALSE only changed ones</param>
        /// <returns>Trace notes string (field old value,field new value, field old value,field new value...)</returns>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            // Each check appends the column name with its old and new value through
            // AddDifferenceToTraceNote, which receives sTraceNotes by reference. With bTraceAll
            // true, every pair is appended whether or not it differs; inserts and deletes use this
            // to record the full row.
            string sTraceNotes = "";
            try
            {
                // String fields are compared with !=, which in C# compares contents, so setting
                // the same text again is not a change. Example: priority changed from 1 to 3 with
                // nothing else edited produces a note for LEVEL only.
                if (bTraceAll || previous_priority != priority) AddDifferenceToTraceNote("LEVEL", previous_priority, priority, ref sTraceNotes);

                if (bTraceAll || previous_idImageOn != idImageOn) AddDifferenceToTraceNote("ID_IMAGEON", previous_idImageOn, idImageOn, ref sTraceNotes);
                if (bTraceAll || previous_idImageOff != idImageOff) AddDifferenceToTraceNote("ID_IMAGEOFF", previous_idImageOff, idImageOff, ref sTraceNotes);
                if (bTraceAll || previous_backcolor != backcolor) AddDifferenceToTraceNote("BACKCOLOR", previous_backcolor, backcolor, ref sTraceNotes);
                if (bTraceAll || previous_isDefaultType != isDefaultType) AddDifferenceToTraceNote("IS_DEFAULTTYPE", previous_isDefaultType, isDefaultType, ref sTraceNotes);

                if (bTraceAll || previous_description1031 != description1031) AddDifferenceToTraceNote("DESCRIPTION_1031", previous_description1031, description1031, ref sTraceNotes);
                if (bTraceAll || previous_message1031 != message1031) AddDifferenceToTraceNote("MESSAGE_1031", previous_message1031, message1031, ref sTraceNotes);
                if (bTraceAll || previous_messageSolution1031 != messageSolution1031) AddDifferenceToTraceNote("MESSAGE_SOLUTION_1031", previous_messageSolution1031, messageSolution1031, ref sTraceNotes);
                if (bTraceAll || previous_description1033 != description1033) AddDifferenceToTraceNote("DESCRIPTION_1033", previous_description1033, description1033, ref sTraceNotes);
                if (bTraceAll || previous_message1033 != message1033) AddDifferenceToTraceNote("MESSAGE_1033", previous_message1033, message1033, ref sTraceNotes);
                if (bTraceAll || previous_messageSolution1033 != messageSolution1033) AddDifferenceToTraceNote("MESSAGE_SOLUTION_1033", previous_messageSolution1033, messageSolution1033, ref sTraceNotes);
                if (bTraceAll || previous_description1034 != description1034) AddDifferenceToTraceNote("DESCRIPTION_1034", previous_description1034, description1034, ref sTraceNotes);
                if (bTraceAll || previous_message1034 != message1034) AddDifferenceToTraceNote("MESSAGE_1034", previous_message1034, message1034, ref sTraceNotes);
                if (bTraceAll || previous_messageSolution1034 != messageSolution1034) AddDifferenceToTraceNote("MESSAGE_SOLUTION_1034", previous_messageSolution1034, messageSolution1034, ref sTraceNotes);
                if (bTraceAll || previous_description1036 != description1036) AddDifferenceToTraceNote("DESCRIPTION_1036", previous_description1036, description1036, ref sTraceNotes);
                if (bTraceAll || previous_message1036 != message1036) AddDifferenceToTraceNote("MESSAGE_1036", previous_message1036, message1036, ref sTraceNotes);
                if (bTraceAll || previous_messageSolution1036 != messageSolution1036) AddDifferenceToTraceNote("MESSAGE_SOLUTION_1036", previous_messageSolution1036, messageSolution1036, ref sTraceNotes);
                if (bTraceAll || previous_description1040 != description1040) AddDifferenceToTraceNote("DESCRIPTION_1040", previous_description1040, description1040, ref sTraceNotes);
                if (bTraceAll || previous_message1040 != message1040) AddDifferenceToTraceNote("MESSAGE_1040", previous_message1040, message1040, ref sTraceNotes);
                if (bTraceAll || previous_messageSolution1040 != messageSolution1040) AddDifferenceToTraceNote("MESSAGE_SOLUTION_1040", previous_messageSolution1040, messageSolution1040, ref sTraceNotes);

                if (bTraceAll || previous_addressesReadInterval != addressesReadInterval) AddDifferenceToTraceNote("ADDRESSES_READINTERVAL", previous_addressesReadInterval, addressesReadInterval, ref sTraceNotes);
            }
            catch (Exception f)
            {
                // If an append throws, the error is logged with code 99 and the notes collected up
                // to that point are still returned. A partial, non-empty note therefore still
                // counts as a change in SaveChanges.
                if (bigLogger != null) bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", f.Message);
            }
            return sTraceNotes;
        }

        /// <summary>
        /// Get the trace keywords: alarm type descriptions
        /// </summary>
        /// <returns>Trace keywords string</returns>
        protected override string GetTraceKeywords()
        {
            // Keywords are the Italian and the 1033 description joined by a pipe, for example
            // "Allarme pompa|Pump alarm"; the other three languages are not included.
            return
                this.description1040 + "|" +
                this.description1033;
        }

        /// <summary>
        /// Set trace codes for this db class
        /// </summary>
        protected override void SetTraceDetails()
        {
            // Sets the area, section, category and subcategory codes used for trace records of
            // this class, and sets fj to "TYPE_ALARM".
            this.traceArea = BlackBox.Area.COMMUNICATION;
            this.traceSection = BlackBox.Section.BIGSYSTEM_TYPEALARMCRUD_RECEIVED_REQUEST;
            this.traceCategory = BlackBox.Category.NONE;
            this.traceSubCategory = BlackBox.SubCategory.NONE;
            this.fj = "TYPE_ALARM";
        }

        /// <summary>
        /// Save changes to db
        /// </summary>
        /// <param name="CurrentUsernameEdit">Username operation</param>
        /// <param name="ExceptionMessage">Exception message</param>
        /// <returns>FALSE on exception</returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            // The connection is created outside the try block so that the finally block can close
            // it whichever branch ran or failed.
            bool ret = true;

            SqlConnection oConn = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                oConn.ConnectionString = connectionString;

                SqlCommand updCom = new SqlCommand();
                updCom.Connection = oConn;
                updCom.CommandType = CommandType.Text;
                // Only backcolor and the username are passed as parameters, with null replaced by
                // "". All other values are placed in the command text: texts through StrToSQL
                // inside single quotes, numbers through ToString.
                updCom.Parameters.AddWithValue("@BACKCOLOR", this.backcolor ?? "");
                updCom.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                oConn.Open();
                // fi equal to -1 selects the INSERT branch. Any other value selects an UPDATE of
                // the row whose ID column equals ID.
                if (this.fi == -1)  // INSERT
                {
                    // The Italian texts fill the unsuffixed DESCRIPTION, MESSAGE and
                    // MESSAGE_SOLUTION columns. The VALUES list follows the column list position
                    // by position, with the description/message pairs per language coming before
                    // the four MESSAGE_SOLUTION columns, so a new column must go at the same
                    // position in both. SELECT SCOPE_IDENTITY() returns the identity generated by
                    // this INSERT in the same scope.
                    updCom.CommandText = "SET NOCOUNT ON; INSERT INTO Type_Alarm(DESCRIPTION, MESSAGE, MESSAGE_SOLUTION, LEVEL, ID_IMAGEON, ID_IMAGEOFF, BACKCOLOR, IS_DEFAULTTYPE, DESCRIPTION_1031, MESSAGE_1031, DESCRIPTION_1033, MESSAGE_1033, DESCRIPTION_1034, MESSAGE_1034, DESCRIPTION_1036, MESSAGE_1036, MESSAGE_SOLUTION_1031, MESSAGE_SOLUTION_1033, MESSAGE_SOLUTION_1034, MESSAGE_SOLUTION_1036,USERNAME, [TIMESTAMP], ADDRESSES_READINTERVAL)" +
                        "VALUES(" +
                        "'" + global::BIG.Static.Conversion.StrToSQL(this.description1040) + "'," +
                        "'" + global::BIG.Static.Conversion.StrToSQL(this.message1040) + "'," +
                        "'" + global::BIG.Static.Conversion.StrToSQL(this.messageSolution1040) + "'," +
                        this.priority.ToString() + "," +
                        this.idImageOn.ToString() + "," +
                        this.idImageOff.ToString() + "," +
                        "@BACKCOLOR," +
                        global::BIG.Static.Conversion.GetBitFromBoolean(this.isDefaultType) + ", " +
                        "'" + global::BIG.Static.Conversion.StrToSQL(this.description1031) + "'," +
                        "'" + global::BIG.Static.Conversion.StrToSQL(this.message1031) + "', " +
                        "'" + global::BIG.Static.Conversion.StrToSQL(this.description1033) + "'," +
                        "'" + global::BIG.Static.Conversion.StrToSQL(this.message1033) + "', " +
                        "'" + global::BIG.Static.Conversion.StrToSQL(this.description1034) + "'," +
                        "'" + global::BIG.Static.Conversion.StrToSQL(this.message1034) + "', " +
                        "'" + global::BIG.Static.Conversion.StrToSQL(this.description1036) + "'," +
                        "'" + global::BIG.Static.Conversion.StrToSQL(this.message1036) + "', " +
                        "'" + global::BIG.Static.Conversion.StrToSQL(this.messageSolution1031) + "'," +
                        "'" + global::BIG.Static.Conversion.StrToSQL(this.messageSolution1033) + "', " +
                        "'" + global::BIG.Static.Conversion.StrToSQL(this.messageSolution1034) + "'," +
                        "'" + global::BIG.Static.Conversion.StrToSQL(this.messageSolution1036) + "', " +
                        "@USERNAME, " +
                        "GETDATE(), " + addressesReadInterval.ToString() + ") " +
                        "SELECT SCOPE_IDENTITY() AS ANAID;";
                    // SCOPE_IDENTITY arrives as a decimal, and Convert.ToInt32 stores it in fi.
                    // From here on, later saves of this object take the UPDATE branch.
                    fi = Convert.ToInt32(updCom.ExecuteScalar());
                    ret = true;
                    // The full field list is traced because there is no earlier saved row to
                    // compare against. The previous_ fields are still the old snapshot at this
                    // point, so the old values in this note show that snapshot, not database
                    // content.
                    if (this.traceActive) SaveTrace(CurrentUsernameEdit, BlackBox.Action.INSERT, updCom.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                else
                {
                    // When no tracked field differs from the snapshot, no command is sent and the
                    // save counts as successful.
                    string sChanges = GetSaveChangesTraceNotes();
                    if (sChanges.Length > 0)
                    {
                        // The SET list mirrors the INSERT columns. USERNAME and TIMESTAMP are
                        // refreshed on every update, and the row is chosen by ID rather than by
                        // fi.
                        updCom.CommandText = "UPDATE Type_Alarm" +     // UPDATE
                           " SET DESCRIPTION='" + global::BIG.Static.Conversion.StrToSQL(this.description1040) + "'," +
                           "MESSAGE='" + global::BIG.Static.Conversion.StrToSQL(this.message1040) + "', MESSAGE_SOLUTION='" + global::BIG.Static.Conversion.StrToSQL(this.messageSolution1040) + "'," +
                           "LEVEL=" + this.priority.ToString() + "," +
                           "ID_IMAGEON=" + this.IDImageOn.ToString() + "," +
                           "ID_IMAGEOFF=" + this.idImageOff.ToString() + "," +
                           "BACKCOLOR=@BACKCOLOR," +
                           "IS_DEFAULTTYPE=" + global::BIG.Static.Conversion.GetBitFromBoolean(this.isDefaultType) + "," +
                           "DESCRIPTION_1031='" + global::BIG.Static.Conversion.StrToSQL(this.description1031) + "'," +
                           "MESSAGE_1031='" + global::BIG.Static.Conversion.StrToSQL(this.message1031) + "'," +
                           "DESCRIPTION_1033='" + global::BIG.Static.Conversion.StrToSQL(this.description1033) + "'," +
                           "MESSAGE_1033='" + global::BIG.Static.Conversion.StrToSQL(this.message1033) + "'," +
                           "DESCRIPTION_1034='" + global::BIG.Static.Conversion.StrToSQL(this.description1034) + "'," +
                           "MESSAGE_1034='" + global::BIG.Static.Conversion.StrToSQL(this.message1034) + "'," +
                           "DESCRIPTION_1036='" + global::BIG.Static.Conversion.StrToSQL(this.description1036) + "'," +
                           "MESSAGE_1036='" + global::BIG.Static.Conversion.StrToSQL(this.message1036) + "'," +
                           "MESSAGE_SOLUTION_1031='" + global::BIG.Static.Conversion.StrToSQL(this.messageSolution1031) + "'," +
                           "MESSAGE_SOLUTION_1033='" + global::BIG.Static.Conversion.StrToSQL(this.messageSolution1033) + "'," +
                           "MESSAGE_SOLUTION_1034='" + global::BIG.Static.Conversion.StrToSQL(this.messageSolution1034) + "'," +
                           "MESSAGE_SOLUTION_1036='" + global::BIG.Static.Conversion.StrToSQL(this.messageSolution1036) + "'," +
                           "USERNAME = @USERNAME, [TIMESTAMP] = GETDATE(), ADDRESSES_READINTERVAL=" + addressesReadInterval.ToString() +
                           " WHERE ID=" + ID.ToString() + ";";
                        // Success means at least one row was affected. If no row has that ID, the
                        // method returns false with an empty ExceptionMessage and the snapshot is
                        // left unchanged, so the same changes are still pending on the next call.
                        ret = (updCom.ExecuteNonQuery() > 0);
                        // The trace receives the change list computed before the update, so it
                        // lists only the edited fields.
                        if (this.traceActive) SaveTrace(CurrentUsernameEdit, BlackBox.Action.MODIFY, updCom.CommandText, sChanges);
                    }
                    else ret = true;
                }
                // The snapshot is refreshed only after a successful write, so a failed save keeps
                // the changes pending for a retry.
                if (ret) this.UpdatePreviousValues();
            }
            catch (Exception f)
            {
                // Any failure, including one raised while writing the trace after the SQL
                // succeeded, is logged with code 99, passed back through ExceptionMessage and
                // reported as false.
                if (bigLogger != null) bigLogger.Log(99, GetType().Name, "SaveChanges", f.Message);
                ExceptionMessage = f.Message;
                ret = false;
            }
            finally
            {
                // Runs on every path, so the connection opened before either branch is closed even
                // after an exception.
                if (oConn != null && oConn.State != ConnectionState.Closed) oConn.Close();
            }

            return ret;
        }

        /// <summary>
        /// Remove from db
        /// </summary>
        /// <param name="CurrentUsernameEdit">Username operation</param>
        /// <returns>FALSE on exception or if not possible to remove for dependence data</returns>
        public override bool Delete(string CurrentUsernameEdit)
        {
            // Starts as false so that only a fully committed delete reports success.
            bool ret = false;

            SqlConnection oConn = new SqlConnection();

            try
            {
                oConn.ConnectionString = connectionString;

                SqlCommand updCom = new SqlCommand();
                updCom.Connection = oConn;
                updCom.CommandType = CommandType.Text;

                oConn.Open();
                // Both statements run in one transaction: first, rows in BIGLOGICS that point at
                // this alarm type get a NULL ID_TYPEALARM, then the Type_Alarm row is removed. If
                // either throws, Commit is never reached, and closing the connection in finally
                // ends it with the transaction uncommitted, which SqlClient rolls back.
                SqlTransaction oTrans = oConn.BeginTransaction();
                updCom.Transaction = oTrans;
                updCom.CommandText = "UPDATE BIGLOGICS SET ID_TYPEALARM=NULL WHERE ID_TYPEALARM=" + this.fi.ToString();
                updCom.ExecuteNonQuery();

                updCom.CommandText = "DELETE FROM TYPE_ALARM WHERE ID=" + this.fi.ToString();
                // The number of deleted rows is not checked, so deleting an ID that no longer
                // exists still returns true.
                updCom.ExecuteNonQuery();
                oTrans.Commit();
                // The trace is written after the commit with every field's values. If it throws,
                // the method returns false even though the row is already gone.
                if (this.traceActive) SaveTrace(CurrentUsernameEdit, BlackBox.Action.DELETE, updCom.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                // Resetting fi to -1 means a later SaveChanges on this object inserts the record
                // again as a new row.
                fi = -1;
                ret = true;
            }
            catch (Exception f)
            {
                // Errors are only logged; unlike SaveChanges, no message is passed back to the
                // caller.
                if (bigLogger != null) bigLogger.Log(99, GetType().Name, "Delete", f.Message);
                ret = false;
            }
            finally
            {
                if (oConn != null && oConn.State != ConnectionState.Closed) oConn.Close();
            }

            return ret;
        }
    }
}
