/*
 * Represents one stored value of a custom-interface component property: it is loaded from a
 * data-reader row and written back to CUSTOM_INTERFACE_COMPONENTS_PROPERTIES. The reader
 * constructor fills the fields from the row and builds per-language select lists for Enum
 * properties. It ends by snapshotting the tracked fields, and that snapshot drives change
 * detection in the trace notes, in the SQL text built by GetInsertUpdateDeleteQuery and in
 * SaveChanges. The language-dependent getters choose between paired fields from the UserLanguage
 * text on every read. Callers either let SaveChanges and Delete run SQL directly, or set Operation
 * and collect the returned statement text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BIG.Shared.Classes;
using System.Data.SqlClient;
using System.Xml;
using BIG.Static;
using BIG.Static.Enum;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGComponentGUIPropertyDB : BIGAbstractClassDB, IBIGComponentGUIPropertyDB
    {
        /// <summary>
        /// -1 means no component id has been assigned; the value is written as-is into the INSERT
        /// and UPDATE text.
        /// </summary>
        private int idCustominterfaceComponent = -1;

        /// <summary>
        /// Selects the branch GetInsertUpdateDeleteQuery takes; a successful Save turns it into
        /// NoActions, so the next call takes the update-text branch.
        /// </summary>
        private CustomInterfaceOperation operation;

        public CustomInterfaceOperation Operation { get { return operation; } set { operation = value; } }

        /// <summary>
        /// ID_CUSTOMINTERFACE_COMPONENT
        /// </summary>
        public int IdCustominterfaceComponent { get { return idCustominterfaceComponent; } set { idCustominterfaceComponent = value; } }

        /// <summary>
        /// Stays -1 until set; Duplicate copies it, and SaveChanges writes it into the INSERT and
        /// UPDATE text.
        /// </summary>
        private int idComponentProperty = -1;

        /// <summary>
        /// ID_COMPONENT_PROPERTY
        /// </summary>
        public int IdComponentProperty { get { return idComponentProperty; } set { idComponentProperty = value; } }

        /// <summary>
        /// The only field the update-text branch compares; for Image properties the reader
        /// constructor replaces it with the image id as text.
        /// </summary>
        private string propertyVAlue = "";
        /// <summary>
        /// VALUE
        /// </summary>
        public string Value { get { return propertyVAlue; } set { propertyVAlue = value; } }

        /// <summary>
        /// Read from the row but never written back by any SQL in this class.
        /// </summary>
        private int idGroup = -1;
        /// <summary>
        /// IDGROUP
        /// </summary>
        public int IdGroup { get { return idGroup; } set { idGroup = value; } }

        /// <summary>
        /// Decides which kind-specific columns the reader constructor reads: select lists for Enum,
        /// image id and format for Image, and an object name for Animation, Event and Chart.
        /// </summary>
        private GUIPropertyKind kind = GUIPropertyKind.Text;
        /// <summary>
        /// cpPropertyKind
        /// </summary>
        public GUIPropertyKind Kind { get { return kind; } set { kind = value; } }

        private string code = "";
        /// <summary>
        /// cpPropertyCode
        /// </summary>
        public string Code { get { return code; } set { code = value; } }

        /// <summary>
        /// Paired per-language texts; the getters return the 1040 one when the language contains
        /// "it", the 1033 one when it contains "en", and the 1040 one otherwise.
        /// </summary>
        private string name1040 = "";
        private string name1033 = "";

        /// <summary>
        /// LANGUAGE
        /// </summary>
        public string UserLanguage { get { return userLanguage; } set { userLanguage = Conversion.DelphiValueToString(value); } }

        private string description1040 = "";
        private string description1033 = "";
        private string userLanguage = "";
        private string defaultValue = "";
        private string groupName1040 = "";
        private string groupName1033 = "";
        private bool showGroups;
        private int idImage;
        /// <summary>
        /// These stay null unless the property is an Enum and its select column is not DBNull, so
        /// code reading PropertySelectItems must handle null.
        /// </summary>
        private List<BIGGUIPropertySelectItem> propertySelectItems1040;
        private List<BIGGUIPropertySelectItem> propertySelectItems1033;

        /// <summary>
        /// cpPropertyDefaultValue
        /// </summary>
        public string DefaultValue { get { return defaultValue; } }

        /// <summary>
        /// cpPropertyName
        /// </summary>
        public string Name
        {
            // The tests run in order, so a language text containing both "it" and "en" selects
            // name1040; the text is lower-cased on every read.
            get
            {
                if (userLanguage.ToLower().Contains("it")) return name1040;
                else if (userLanguage.ToLower().Contains("en")) return name1033;
                else return name1040;
            }
        }

        /// <summary>
        /// cpPropertyDescription
        /// </summary>
        public string Description
        {
            // Uses the same language choice as Name and does not fall back to the other language
            // when the chosen text is empty.
            get
            {
                if (userLanguage.ToLower().Contains("it")) return description1040;
                else if (userLanguage.ToLower().Contains("en")) return description1033;
                else return description1040;
            }
        }

        public List<BIGGUIPropertySelectItem> PropertySelectItems
        {
            // May return null; PropertySelectItemsCount gives a count that treats a missing list
            // as zero.
            get
            {
                if (userLanguage.ToLower().Contains("it")) 
                    return propertySelectItems1040;
                else if (userLanguage.ToLower().Contains("en")) 
                    return propertySelectItems1033;
                else return propertySelectItems1040;
            }
        }

        /// <summary>
        /// Filled only for Animation, Event and Chart properties; it stays empty for every other
        /// kind.
        /// </summary>
        private string objectName = "";

        public int PropertySelectItemsCount
        {
            // Uses the same language choice as PropertySelectItems and returns 0 for a missing
            // list: for example, language "en" with a NULL PropertySelect1033 column gives 0.
            get
            {
                if (userLanguage.ToLower().Contains("it"))
                {
                    if (propertySelectItems1040 != null)
                        return propertySelectItems1040.Count();
                    else
                        return 0;
                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    if (propertySelectItems1033 != null)
                        return propertySelectItems1033.Count();
                    else
                        return 0;
                }
                else
                {
                    if (propertySelectItems1040 != null)
                        return propertySelectItems1040.Count();
                    else
                        return 0;
                }
            }
        }

        public BIGGUIPropertySelectItem PropertySelectItemByIndex(int Index)
        {
            // Returns null when the chosen list is missing or Index is at or past its Count, for
            // example Index 3 on a three-item list.
            if (userLanguage.ToLower().Contains("it"))
            {
                if (propertySelectItems1040 != null && Index < propertySelectItems1040.Count)
                    return propertySelectItems1040[Index];
                else
                    return null;
            }
            else if (userLanguage.ToLower().Contains("en"))
            {
                if (propertySelectItems1033 != null && Index < propertySelectItems1033.Count)
                    return propertySelectItems1033[Index];
                else
                    return null;
            }
            else
            {
                if (propertySelectItems1040 != null && Index < propertySelectItems1040.Count)
                    return propertySelectItems1040[Index];
                else
                    return null;
            }
        }

        public string GroupName
        {
            get
            {
                // Unlike Name, an empty result falls back first to groupName1040 and then to
                // groupName1033.
                string mGroupName = "";

                if (userLanguage.ToLower().Contains("it"))
                {
                    mGroupName = groupName1040;
                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    mGroupName = groupName1033;
                }
                // Example: language "en" with groupName1033 "" and groupName1040 "Main" returns
                // "Main"; language "it" with groupName1040 empty returns groupName1033.
                if (mGroupName == "") mGroupName = groupName1040;
                if (mGroupName == "") mGroupName = groupName1033;

                return mGroupName;
            }
        }
        /// <summary>
        /// Gruppi attivi
        /// </summary>
        public bool ShowGroups
        {
            get { return showGroups; }
            set { showGroups = value; }
        }

        /// <summary>
        /// Nome dell'animazione od evento collegato
        /// </summary>
        public string ObjectName { get { return objectName; }
            // The setter passes the value through Conversion.DelphiValueToString, while the reader
            // constructor writes the field directly.
            set { objectName = Conversion.DelphiValueToString(value); } }

        /// <summary>
        /// ID ImmagineMetafile/Bitmap/Icon
        /// </summary>
        public int IDImage
        {
            get { return idImage; }
            set { idImage = value; }
        }

        private string formatImage = "";
        /// <summary>
        /// Formato immagine
        /// </summary>
        public string FormatImage
        {
            get { return formatImage; }
            set { formatImage = value; }
        }

        #region [ "Altro" ]
        /// <summary>
        /// Costruttore di default
        /// </summary>
        public BIGComponentGUIPropertyDB() { }

        /// <summary>
        /// Costruttore parametrico
        /// </summary>
        public BIGComponentGUIPropertyDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive) { }

        /// <summary>
        /// Costruttore parametrico
        /// </summary>
        public BIGComponentGUIPropertyDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive) { }


        /// <summary>
        /// Costruttore parametrico
        /// </summary>
        public BIGComponentGUIPropertyDB(String UserLanguage, Boolean ShowGroups, ref SqlDataReader Reader,
            ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
        {
            //Parametri standard della classe
            bigLogger = BIGLogger;
            // This overload has no base(...) call, so it fills the inherited logger, connection
            // string and trace flag itself.
            connectionString = DBConnectionString;
            traceActive = TraceActive;

            // Each column is copied only when it is not DBNull, so a NULL column leaves the
            // field's default (-1 or an empty string). The reader must be positioned on a row that
            // exposes every column named here.
            if (!System.DBNull.Value.Equals(Reader["ID_ComponentProperty"]))
                idComponentProperty = Convert.ToInt32(Reader["ID_ComponentProperty"]);
            if (!System.DBNull.Value.Equals(Reader["ID_CustomInterfaceComponentProperty"]))
                this.id = Convert.ToInt32(Reader["ID_CustomInterfaceComponentProperty"]);
            if (!System.DBNull.Value.Equals(Reader["IDCustomInterfaceComponent"]))
                this.IdCustominterfaceComponent = Convert.ToInt32(Reader["IDCustomInterfaceComponent"]);
            if (!System.DBNull.Value.Equals(Reader["PropertyCode"]))
                code = Conversion.SQLToStr(Reader["PropertyCode"].ToString());
            if (!System.DBNull.Value.Equals(Reader["PropertyName1040"]))
                name1040 = Conversion.SQLToStr(Reader["PropertyName1040"].ToString());
            if (!System.DBNull.Value.Equals(Reader["PropertyName1033"]))
                name1033 = Conversion.SQLToStr(Reader["PropertyName1033"].ToString());
            if (!System.DBNull.Value.Equals(Reader["PropertyDescription1040"]))
                description1040 = Conversion.SQLToStr(Reader["PropertyDescription1040"].ToString());
            if (!System.DBNull.Value.Equals(Reader["PropertyDescription1033"]))
                description1033 = Conversion.SQLToStr(Reader["PropertyDescription1033"].ToString());
            // The integer is cast to GUIPropertyKind, and the kind then decides which of the extra
            // columns below are read.
            if (!System.DBNull.Value.Equals(Reader["PropertyKind"]))
                kind = (GUIPropertyKind)Convert.ToInt32(Reader["PropertyKind"]);
            if (!System.DBNull.Value.Equals(Reader["GroupName1040"]))
                groupName1040 = Conversion.SQLToStr(Reader["GroupName1040"].ToString());
            if (!System.DBNull.Value.Equals(Reader["GroupName1033"]))
                groupName1033 = Conversion.SQLToStr(Reader["GroupName1033"].ToString());
            if (!System.DBNull.Value.Equals(Reader["IDGroup"]))
                idGroup = Convert.ToInt32(Reader["IDGroup"]);
            if (!System.DBNull.Value.Equals(Reader["PropertyDefaultValue"]))
                defaultValue = Conversion.SQLToStr(Reader["PropertyDefaultValue"].ToString());
            if (!System.DBNull.Value.Equals(Reader["PropertyValue"]))
                this.propertyVAlue = Conversion.SQLToStr(Reader["PropertyValue"].ToString());

            // Gestione codici ENUM
            if (kind == GUIPropertyKind.Enum)
            { 
                // The select text is a ';'-separated list of 'value:description' entries, and
                // empty entries are dropped. Example: "A:First;;B:Second" yields two items,
                // ("A","First") and ("B","Second"). An entry without ':' makes the [1] index
                // throw, and any text after a second ':' is ignored.
                if (!System.DBNull.Value.Equals(Reader["PropertySelect1040"]))
                {
                    string mTemp = "";

                    propertySelectItems1040 = new List<BIGGUIPropertySelectItem>();
                    mTemp = Conversion.SQLToStr(Reader["PropertySelect1040"].ToString());
                    string[] arrSelItem = mTemp.Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i <= arrSelItem.GetUpperBound(0); i++)
                    {
                        // The first part becomes the item's value and the second its description,
                        // matching the BIGGUIPropertySelectItem(Value, Description) order; both
                        // parts are trimmed.
                        propertySelectItems1040.Add(new BIGGUIPropertySelectItem(arrSelItem[i].Split(new char[] { ':' })[0].Trim(),
                            arrSelItem[i].Split(new char[] { ':' })[1].Trim()));
                    }
                    
                }
                // The second-language list is parsed in the same way.
                if (!System.DBNull.Value.Equals(Reader["PropertySelect1033"]))
                {
                    string mTemp = "";

                    propertySelectItems1033 = new List<BIGGUIPropertySelectItem>();
                    mTemp = Conversion.SQLToStr(Reader["PropertySelect1033"].ToString());
                    string[] arrSelItem = mTemp.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i <= arrSelItem.GetUpperBound(0); i++)
                    {
                        propertySelectItems1033.Add(new BIGGUIPropertySelectItem(arrSelItem[i].Split(new char[] { ':' })[0].Trim(),
                            arrSelItem[i].Split(new char[] { ':' })[1].Trim()));
                    }

                }
            }
            else if (kind == GUIPropertyKind.Image)
            {
                // For Image properties the stored value is replaced by the image id as text, or
                // emptied when ID_Image is NULL, overriding whatever PropertyValue held.
                if (!System.DBNull.Value.Equals(Reader["ID_Image"]))
                {
                    this.idImage = Convert.ToInt32(Reader["ID_Image"]);
                    this.propertyVAlue = this.idImage.ToString();
                }
                else this.propertyVAlue = "";
                if (!System.DBNull.Value.Equals(Reader["FORMAT"]))
                    this.formatImage = Reader["FORMAT"].ToString();
            }
            else if (kind == GUIPropertyKind.Animation)
            {
                // Animation, Event and Chart each take objectName from a different column.
                if (!System.DBNull.Value.Equals(Reader["ScenarioName"]))
                    objectName = Conversion.SQLToStr(Reader["ScenarioName"].ToString());
            }
            else if (kind == GUIPropertyKind.Event)
            {
                if (!System.DBNull.Value.Equals(Reader["SupervisionName"]))
                    objectName = Conversion.SQLToStr(Reader["SupervisionName"].ToString());
            }
            else if (kind == GUIPropertyKind.Chart)
            {
                if (!System.DBNull.Value.Equals(Reader["ChartName"]))
                    objectName = Conversion.SQLToStr(Reader["ChartName"].ToString());
            }

            // The language and group flag come from the arguments rather than the row, and are set
            // after all reads.
            this.userLanguage = UserLanguage;
            this.showGroups = ShowGroups;

            // Makes the loaded values the baseline, so a freshly read object reports no changes
            // and produces no UPDATE text.
            UpdatePreviousValues();
        }

        #endregion

        #region [ "Update Previous Values" ]
        /// <summary>
        /// Baseline snapshot of the three tracked fields; the trace notes, the update-text branch
        /// and SaveChanges all compare against it.
        /// </summary>
        private int previous_idCustominterfaceComponent = -1;
        private int previous_idComponentProperty = -1;
        private string previous_value = "";

        public override void UpdatePreviousValues()
        {
            this.previous_idCustominterfaceComponent = this.idCustominterfaceComponent;
            this.previous_idComponentProperty = this.idComponentProperty;
            this.previous_value = this.propertyVAlue;
        } 
        #endregion

        #region [ "TraceNotes" ]

        /// <summary>
        /// The base-class override always asks for the notes on changed fields only.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string mTraceNote = "";

            try
            {
                // Only the two ids and the value are compared, so changes to any other field never
                // appear in the notes and never make SaveChanges issue an UPDATE.
                if (this.previous_idCustominterfaceComponent != this.idCustominterfaceComponent)
                    AddDifferenceToTraceNote("idCustominterfaceComponent", previous_idCustominterfaceComponent,
                        this.idCustominterfaceComponent, ref mTraceNote);
                if (this.previous_idComponentProperty != this.idComponentProperty)
                    AddDifferenceToTraceNote("idComponentProperty", previous_idComponentProperty,
                        this.idComponentProperty, ref mTraceNote);
                // The value comparison ignores letter case; a null on either side is replaced by a
                // placeholder before lower-casing.
                if ((this.previous_value ?? "prevNULL").ToLower() != (this.propertyVAlue ?? "newNULL").ToLower())
                    AddDifferenceToTraceNote("value", previous_value,
                        this.propertyVAlue, ref mTraceNote);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the method returns whatever notes were
                // gathered before the failure.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return mTraceNote;
        }

        protected override void SetTraceDetails()
        {
            // Classification values used whenever trace entries are saved for this table.
            traceArea = BlackBox.Area.Configurazione;
            traceSection = BlackBox.Section.PropertyValue;
            traceCategory = BlackBox.Category.Modifica;
            traceSubCategory = BlackBox.SubCategory.Nessuna;

            tableName = "CUSTOM_INTERFACE_COMPONENTS_PROPERTIES";
        }

        protected override string GetTraceKeywords()
        {
            // Uses the language-dependent Name, so the keywords differ with UserLanguage.
            return Name + " " + propertyVAlue;
        }
        #endregion

        #region [ "Operazioni" ]

        /// <summary>
        /// Restituisce la stringa per le operazioni di insert, update o delete
        /// </summary>
        public string GetInsertUpdateDeleteQuery(string CurrentUsernameEdit)
        {
            string mSQL = "";
            // Every branch except a failed Save ends with UpdatePreviousValues, so calling this a
            // second time without new edits produces no SQL.
            switch (this.operation)
            {
                // Save runs the SQL itself through the single-argument SaveChanges overload, so on
                // success no statement text is returned. On failure it returns early, before
                // UpdatePreviousValues, so the baseline is kept.
                case CustomInterfaceOperation.Save:
                    if (!SaveChanges(CurrentUsernameEdit))
                        return mSQL;

                    this.operation = CustomInterfaceOperation.NoActions;
                    break;
                case CustomInterfaceOperation.NoActions:
                case CustomInterfaceOperation.Modify:
                    //Se ci sono variazioni procedo
                    string mValueToSaveSql = "";
                    // Only a value change produces text; a changed component or property id alone
                    // yields an empty string here. This comparison is case-sensitive, unlike the
                    // one in the trace notes, so a case-only edit gets UPDATE text but no saved
                    // trace.
                    if (this.previous_value != this.propertyVAlue)
                    {
                        mValueToSaveSql += "VALUE = '" + Conversion.StrToSQL(propertyVAlue) + "' ";
                    }
                    //Se ci sono modifiche procedo
                    if (mValueToSaveSql != "")
                    {
                        // The statement is keyed on this object's row ID.
                        mSQL += "UPDATE CUSTOM_INTERFACE_COMPONENTS_PROPERTIES SET " + mValueToSaveSql + " WHERE ID = " + id.ToString() +
                            " AND ('" + Conversion.StrToSQL(this.code ?? "") + "'='" + Conversion.StrToSQL(this.code ?? "") + "'); ";
                        // A trace is saved only when tracing is on and the notes are non-empty;
                        // the notes are computed once for the test and again for the trace text.
                        if (this.traceActive && GetSaveChangesTraceNotes() != "")
                            SaveTrace(CurrentUsernameEdit, BlackBox.Action.Update, mSQL, "updated id =" + id.ToString() + 
                                " " + GetSaveChangesTraceNotes());
                    }
                    break;
                case CustomInterfaceOperation.Erase:
                    // The filter is the ID column compared against this object's own id.
                    mSQL += "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_PROPERTIES   WHERE ID = " + id.ToString() + "; ";
                    if (this.traceActive)
                        SaveTrace(CurrentUsernameEdit, BlackBox.Action.Delete, mSQL, "Removed record ID = " + id.ToString() +
                                " " + GetSaveChangesTraceNotes(true));
                    break;

            }

            // Runs after every branch that reaches it, including NoActions with no changes.
            UpdatePreviousValues();

            return mSQL;
        }
        #endregion
        #region [ "Compatibilità con Visual Basic 6" ]
        /// <summary>
        /// Persiste i dati su database
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool mRet = false;
            // The connection is opened inside the try and closed in finally, so it is closed even
            // when a failure happens after Open.
            SqlConnection mSQLConnection = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                mSQLConnection.ConnectionString = this.connectionString;
                SqlCommand SQL = new SqlCommand();
                SQL.Connection = mSQLConnection;
                SQL.CommandType = CommandType.Text;
                mSQLConnection.Open();

                // An id of -1 marks a record not yet in the table. The INSERT batch ends with
                // SELECT SCOPE_IDENTITY(), whose result becomes the new id, and SET NOCOUNT ON
                // keeps row-count messages out of the batch.
                if (id == -1)
                {
                    // The insert stamps the local time, and later UPDATEs use it as their
                    // concurrency check.
                    this.timeStamp = DateTime.Now;
                    SQL.CommandText = "SET NOCOUNT ON; INSERT INTO CUSTOM_INTERFACE_COMPONENTS_PROPERTIES (ID_CUSTOMINTERFACE_COMPONENT" +
                        ",ID_COMPONENT_PROPERTY,VALUE, USERNAME, TIMESTAMP) values (" +
                        this.idCustominterfaceComponent.ToString() + "," + this.idComponentProperty.ToString() +
                        ",'" + Conversion.StrToSQL(this.propertyVAlue) +   
                        "', '" + Conversion.StrToSQL(CurrentUsernameEdit ?? "") +   
                        "'," + Conversion.DateTimeToSQL(this.timeStamp) + ");SELECT SCOPE_IDENTITY() AS ANAID;";
                    // SCOPE_IDENTITY returns a decimal, so Convert.ToInt32 turns it into the int
                    // id.
                    this.id = Convert.ToInt32(SQL.ExecuteScalar());
                    if (this.traceActive)
                        SaveTrace(CurrentUsernameEdit, BlackBox.Action.Insert, SQL.CommandText, "New record ID = " +
                            id.ToString()
                            + " " + GetSaveChangesTraceNotes(true));
                    mRet = true;
                }
                else
                {
                    // An existing row is updated only when the notes show a change to a tracked
                    // field; with no change the method returns true without touching the database.
                    string mTempTraceNotes = GetSaveChangesTraceNotes();
                    if (mTempTraceNotes.Length > 0)
                    {
                        // The UPDATE matches only while the row still carries the timestamp this
                        // object last saw, and DateTime.MinValue is mapped to a NULL column. If
                        // another writer changed the row, zero rows match and false is returned.
                        string mSQLTimeStamp = "TIMESTAMP=" + Conversion.DateTimeToSQL(this.TimeStamp);
                        if (this.timeStamp == DateTime.MinValue) mSQLTimeStamp = "TIMESTAMP IS NULL";
                        DateTime mNewTimeStamp = DateTime.Now;

                        SQL.CommandText = "UPDATE CUSTOM_INTERFACE_COMPONENTS_PROPERTIES SET" +
                            " ID_CUSTOMINTERFACE_COMPONENT = " + this.idCustominterfaceComponent.ToString() +
                            ",ID_COMPONENT_PROPERTY = " + this.idComponentProperty.ToString() +
                            ",VALUE = '" + Conversion.StrToSQL(this.propertyVAlue) + "' " +
                            ",TIMESTAMP = " + Conversion.DateTimeToSQL(mNewTimeStamp) +
                            " WHERE " + mSQLTimeStamp + " AND ID=" + this.ID.ToString();
                        // The trace is saved even when no row matched, but the in-memory timestamp
                        // advances only on success.
                        mRet = (SQL.ExecuteNonQuery() > 0);
                        if (this.traceActive)
                            SaveTrace(CurrentUsernameEdit, BlackBox.Action.Update, SQL.CommandText, mTempTraceNotes);
                        if (mRet)
                        {
                            this.timeStamp = mNewTimeStamp;
                        }
                    }
                    else
                    {
                        mRet = true;
                    }
                }

                // Runs only on success. After a failure the old baseline is kept, so
                // a retry still sees the changes.
                if (mRet) UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // On any exception the message is logged and returned through ExceptionMessage,
                // and the result is false.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                mRet = false;
            }
            finally
            {
                if (mSQLConnection != null)
                    if (mSQLConnection.State != ConnectionState.Closed)
                        mSQLConnection.Close();
            }

            return mRet;
        }

        #endregion

        /// <summary>
        /// Elimina il record dal database
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool mRet = false;
            SqlConnection mSQLConnection = new SqlConnection();

            try
            {
                mSQLConnection.ConnectionString = this.connectionString;
                SqlCommand SQL = new SqlCommand();
                SQL.Connection = mSQLConnection;
                SQL.CommandType = CommandType.Text;
                mSQLConnection.Open();

                // Deletes by id with no timestamp check and ignores the affected-row count, so
                // true is returned even when no row existed.
                SQL.CommandText = "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_PROPERTIES WHERE ID=" + this.id.ToString() + "";
                SQL.ExecuteNonQuery();
                if (this.traceActive)
                    SaveTrace(CurrentUsernameEdit, BlackBox.Action.Delete, SQL.CommandText, "Removed record ID = " + 
                        id.ToString() + " " + GetSaveChangesTraceNotes(true));

                // Resetting id to -1 makes a later SaveChanges INSERT this object as a new row.
                this.id = -1;
                mRet = true;
            }
            catch (Exception ex)
            {
                // On failure id keeps its old value.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", ex.Message);

                mRet = false;
            }
            finally
            {
                if (mSQLConnection != null)
                    if (mSQLConnection.State != ConnectionState.Closed)
                        mSQLConnection.Close();
            }

            return mRet;
        }

        /// <summary>
        /// Duplica questo oggetto, ma non lo salva su database
        /// </summary>
        public BIGComponentGUIPropertyDB Duplicate()
        {
            // The copy always has tracing on, whatever this object's setting, and is marked Save
            // so that GetInsertUpdateDeleteQuery persists it.
            BIGComponentGUIPropertyDB ProprietaDestinazione = new BIGComponentGUIPropertyDB(ref this.bigLogger, this.connectionString, true);

            try
            {
                // Only the property id, code and value are copied; the component id stays -1 and
                // the language and kind-specific data keep their defaults, so the caller sets the
                // component id before saving.
                ProprietaDestinazione.Operation = CustomInterfaceOperation.Save;
                ProprietaDestinazione.IdComponentProperty = this.idComponentProperty;
                ProprietaDestinazione.Code = this.code;
                ProprietaDestinazione.Value = this.propertyVAlue;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Duplicate", ex.Message);
            }

            return ProprietaDestinazione;
        }



        public string MakePropertyNode(ref XmlTextWriter xmlWriter, out string ErrorMessage)
        {
            string mRet = "";
            ErrorMessage = "";

            try
            {
                // Writes one empty Property element with PropertyCode and Value attributes. The
                // return value is always empty, and failures are reported only through
                // ErrorMessage.
                xmlWriter.WriteStartElement("Property");
                xmlWriter.WriteAttributeString("PropertyCode", code.ToString());
                xmlWriter.WriteAttributeString("Value", this.propertyVAlue);
                xmlWriter.WriteEndElement();
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
            }

            return mRet;
        }
    }
}
