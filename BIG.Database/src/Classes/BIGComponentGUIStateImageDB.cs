/*
 * Maps one row of CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES, which holds an image id, a stretch
 * flag, a range flag, a value, a from/to pair and two inclusion flags. Each column has a current
 * field and a previous_ snapshot. The reader constructor, successful saves and query generation
 * refresh the snapshot through UpdatePreviousValues, and change detection compares the two sets of
 * fields. Records are written either directly by SaveChanges and Delete, which each open their own
 * connection, or through GetInsertUpdateDeleteQuery, which returns UPDATE or DELETE text for the
 * caller to run. Duplicate copies the state data into a new object marked New, and
 * MakeStateImageNode writes the record as XML and exports its image file.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients see this class only through the interfaces it
    /// implements, here IBIGComponentGUIStateImageDB, and not through an automatically generated
    /// class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGComponentGUIStateImageDB : BIGAbstractClassDB, IBIGComponentGUIStateImageDB
    {
        #region BIGDatabase fields

        /// <summary>
        /// Ids start at -1 and strings at "", so a column that is NULL in the reader constructor
        /// keeps these defaults instead of throwing.
        /// </summary>
        int idCustominterfaceComponent=-1;
        int idImage=-1;
        bool imageStretch=true;
        bool rangeState;
        string _value="";
        string valueFrom="";
        string valueTo="";
        bool valueFromIncluded;
        bool valueToIncluded;

        /// <summary>
        /// Chooses the branch GetInsertUpdateDeleteQuery takes. It is set by callers and by
        /// Duplicate, and it is reset to None only after a successful New save.
        /// </summary>
        BIG.Static.Enum.CustomInterfaceOperation operation;

        /// <summary>
        /// These fields hold the values as last loaded or saved. Each current field is compared
        /// with its previous_ partner to decide which columns go into an UPDATE and which fields
        /// appear in the trace notes.
        /// </summary>
        int previous_idCustominterfaceComponent = -1;
        int previous_idImage = -1;
        bool previous_imageStretch = true;
        bool previous_rangeState;
        string previous_value = "";
        string previous_valueFrom = "";
        string previous_valueTo = "";
        bool previous_valueFromIncluded;
        bool previous_valueToIncluded;
        #endregion

        #region BIGDatabase properties

        public BIG.Static.Enum.CustomInterfaceOperation Operation { get => operation; set => operation = value; }

        #region Public properties

        public int IdCustominterfaceComponent { get => idCustominterfaceComponent; set => idCustominterfaceComponent = value; }
        public int IdImage { get => idImage; set => idImage = value; }
        public bool ImageStretch { get => imageStretch; set => imageStretch = value; }
        public bool RangeState { get => rangeState; set => rangeState = value; }
        public string Value { get => _value; set => _value = value; }
        public string ValueFrom { get => valueFrom; set => valueFrom = value; }
        public string ValueTo { get => valueTo; set => valueTo = value; }
        public bool ValueFromIncluded { get => valueFromIncluded; set => valueFromIncluded = value; }
        public bool ValueToIncluded { get => valueToIncluded; set => valueToIncluded = value; }

        #endregion

        #endregion

        #region constructors

        public BIGComponentGUIStateImageDB()
            : base()
        {

        }

        public BIGComponentGUIStateImageDB(string DBConnectionString,bool TraceActive) : base(DBConnectionString, TraceActive)
        {

        }

        public BIGComponentGUIStateImageDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString,bool TraceActive) : base(ref BIGLogger, DBConnectionString,TraceActive)
        { 
    
        }

        /// <summary>
        /// Builds the object from the current row of an open reader. The caller must have
        /// positioned the reader with Read and must own it, since it is only read here and never
        /// advanced or closed.
        /// </summary>
        public BIGComponentGUIStateImageDB(ref SqlDataReader Reader, ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
        {
            bigLogger = BIGLogger;
            connectionString = DBConnectionString;
            traceActive = TraceActive;

            // A DBNull check guards each column, so a NULL leaves the field at its initializer
            // value, for example idImage stays -1 and imageStretch stays true.
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["ID_IMAGE"]))
                idImage = Convert.ToInt32(Reader["ID_IMAGE"]);

            if (!DBNull.Value.Equals(Reader["IMAGE_STRETCH"]))
                imageStretch = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["IMAGE_STRETCH"].ToString());

            if (!DBNull.Value.Equals(Reader["RANGE_STATE"]))
                rangeState = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["RANGE_STATE"].ToString());

            if (!DBNull.Value.Equals(Reader["VALUE"]))
                _value = BIG.Static.Conversion.SQLToStr(Reader["VALUE"].ToString());

            if (!DBNull.Value.Equals(Reader["VALUE_FROM"]))
                valueFrom = BIG.Static.Conversion.SQLToStr(Reader["VALUE_FROM"].ToString());

            if (!DBNull.Value.Equals(Reader["VALUE_TO"]))
                valueTo = BIG.Static.Conversion.SQLToStr(Reader["VALUE_TO"].ToString());

            if (!DBNull.Value.Equals(Reader["VALUE_FROM_INCLUDED"]))
                valueFromIncluded = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["VALUE_FROM_INCLUDED"].ToString());

            if (!DBNull.Value.Equals(Reader["VALUE_TO_INCLUDED"]))
                valueToIncluded = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["VALUE_TO_INCLUDED"].ToString());

            // Setting the snapshot equal to the loaded values means a freshly read object reports
            // no changes until a property is set.
            UpdatePreviousValues();
        }
        #endregion
        /// <summary>
        /// Returns SQL text for the caller to run, based on Operation; for New the record is
        /// written at once and Operation is reset to None once saved; the returned string is empty.
        /// </summary>
        public string GetInsertUpdateDeleteQuery(string CurrentUsernameEdit)
        {
            // Query stays empty for New, for an unchanged record, and for any other Operation
            // value not listed in the switch.
            string Query = "";

            switch (operation)
            {
                case BIG.Static.Enum.CustomInterfaceOperation.New:
                    // A new row cannot be expressed as UPDATE text here, so it is written at once.
                    // If the save fails, Operation stays New and the next call tries the insert
                    // again.
                    if (SaveChanges(CurrentUsernameEdit))
                        operation = BIG.Static.Enum.CustomInterfaceOperation.None;
                    break;
                // None falls through to Modified on purpose, so an object whose properties were
                // set without marking it Modified is still diffed and updated.
                case BIG.Static.Enum.CustomInterfaceOperation.None:
                case BIG.Static.Enum.CustomInterfaceOperation.Modified:
                    string QueryValues = "";

                    // Only columns whose value differs from the snapshot are added. Each fragment
                    // ends with ", " so that the last two characters can be cut off below.
                    if (previous_idImage != idImage)
                        QueryValues += "ID_IMAGE = " + idImage.ToString() + ", ";

                    if (previous_imageStretch != imageStretch)
                        QueryValues += "IMAGE_STRETCH = '" + imageStretch.ToString() + "', ";

                    if (previous_rangeState != rangeState)
                        QueryValues += "RANGE_STATE = '" + rangeState.ToString() + "', ";

                    if (previous_value != _value)
                        QueryValues += "VALUE = '" + BIG.Static.Conversion.StrToSQL(_value) + "', ";

                    if (previous_valueFrom != valueFrom)
                        QueryValues += "VALUE_FROM = '" + BIG.Static.Conversion.StrToSQL(valueFrom) + "', ";

                    if (previous_valueTo != valueTo)
                        QueryValues += "VALUE_TO = '" + BIG.Static.Conversion.StrToSQL(valueTo) + "', ";

                    if (previous_valueFromIncluded != valueFromIncluded)
                        QueryValues += "VALUE_FROM_INCLUDED = '" + valueFromIncluded.ToString() + "', ";

                    if (previous_valueToIncluded != valueToIncluded)
                        QueryValues += "VALUE_TO_INCLUDED = '" + valueToIncluded.ToString() + "', ";

                    if (QueryValues != "")
                    {
                        // For example, if only imageStretch went from true to false on id 5,
                        // QueryValues is "IMAGE_STRETCH = 'False', ". After the trim this gives
                        // "UPDATE CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES SET IMAGE_STRETCH =
                        // 'False' WHERE ID = 5; ".
                        Query += "UPDATE CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES SET " 
                            + QueryValues.Substring(0, QueryValues.Length - 2)
                            + " WHERE ID = " + id.ToString() + "; ";

                        if (traceActive)
                        {
                            // The trace notes are built here, before the snapshot is refreshed at
                            // the end, because afterwards they would find no differences.
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.UPDATE, Query, "updated id =" + id.ToString() + " " + GetSaveChangesTraceNotes());
                        }
                    }
                    break;
                case BIG.Static.Enum.CustomInterfaceOperation.Delete:
                    Query += "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES WHERE ID=" + id.ToString();

                    // Passing true makes the notes list every field, so the trace records the full
                    // content of the removed row.
                    SaveTrace(CurrentUsernameEdit,  BIG.Static.Enum.BlackBox.Action.DELETE, Query, "Removed record ID = " + id.ToString() + " " + GetSaveChangesTraceNotes(true));
                    break;
            }

            // The snapshot is refreshed on every path, so a second call without new property
            // changes yields an empty string instead of repeating the same UPDATE.
            UpdatePreviousValues();
            return Query;
        }
        
        /// <summary>
        /// Updates previous values 
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idCustominterfaceComponent = idCustominterfaceComponent;
            previous_idImage = idImage;
            previous_imageStretch = imageStretch;
            previous_rangeState = rangeState;
            previous_value = _value;
            previous_valueFrom = valueFrom;
            previous_valueTo = valueTo;
            previous_valueFromIncluded = valueFromIncluded;
            previous_valueToIncluded = valueToIncluded;
        }

        #region virtual methods override
        /// <summary>
        /// returns trace notes
        /// </summary>
        /// <returns></returns>
        protected override string GetSaveChangesTraceNotes()
        {
            // Change-only mode: only fields that differ from the snapshot are described.
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// returns trace notes
        /// </summary>
        /// <returns></returns>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        { 
            // With bTraceAll true, every field is appended whether or not it changed. This form is
            // used for inserts and deletes.
            string Notes = "";

            try
            {
                if (bTraceAll || previous_idCustominterfaceComponent != idCustominterfaceComponent)
                    AddDifferenceToTraceNote("idCustominterfaceComponent", previous_idCustominterfaceComponent, idCustominterfaceComponent, ref Notes);

                if (bTraceAll || previous_idImage != idImage)
                    AddDifferenceToTraceNote("idImage", previous_idImage, idImage, ref Notes);

                if (bTraceAll || previous_imageStretch != imageStretch)
                    AddDifferenceToTraceNote("imageStretch", previous_imageStretch, imageStretch, ref Notes);

                if (bTraceAll || previous_rangeState != rangeState)
                    AddDifferenceToTraceNote("rangeState", previous_rangeState, rangeState, ref Notes);

                if (bTraceAll || previous_value != _value)
                    AddDifferenceToTraceNote("value", previous_value, _value, ref Notes);

                if (bTraceAll || previous_valueFrom != valueFrom)
                    AddDifferenceToTraceNote("valueFrom", previous_valueFrom, valueFrom, ref Notes);

                if (bTraceAll || previous_valueTo != valueTo)
                    AddDifferenceToTraceNote("valueTo", previous_valueTo, valueTo, ref Notes);

                if (bTraceAll || previous_valueFromIncluded != valueFromIncluded)
                    AddDifferenceToTraceNote("valueFromIncluded", previous_valueFromIncluded, valueFromIncluded, ref Notes);

                if (bTraceAll || previous_valueToIncluded != valueToIncluded)
                    AddDifferenceToTraceNote("valueToIncluded", previous_valueToIncluded, valueToIncluded, ref Notes);
            }
            catch (Exception exc)
            { 
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", exc.Message);
                }
            }
            
            return Notes;
        }

        /// <summary>
        /// Sets trace default properties, it is to overwrite in class
        /// </summary>
        protected override void SetTraceDetails()
        {
            // These values fix the trace area, section, category and scope for every trace this
            // class saves.
            traceArea = BIG.Static.Enum.BlackBox.Area.APP;
            traceSection = BIG.Static.Enum.BlackBox.Section.INTERFACES;
            traceCategory = BIG.Static.Enum.BlackBox.Category.CONFIGURATION;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.NONE;
            traceScope = "CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES";
        }
        /// <summary>
        /// returns trace keywords
        /// </summary>
        /// <returns></returns>
        protected override string GetTraceKeywords()
        {
            // The state value is the keyword, so traces for this table can be searched by it.
            return _value;
        }

        /// <summary>
        /// Save current object
        /// </summary>
        /// <returns></returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool Result = false;

            // The connection is opened even when no field has changed. The finally block closes it
            // on every path.
            SqlConnection connection = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                connection.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = connection;
                cmd.CommandType = System.Data.CommandType.Text;

                connection.Open();

                // An id of -1 marks a record that has not been inserted yet. Delete also sets it
                // back to -1.
                if (id == -1)
                {
                    cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                    AddValueParameters(cmd);
                    // SET NOCOUNT ON stops the INSERT's row count message, and SELECT
                    // SCOPE_IDENTITY returns the new row's identity so that ExecuteScalar can read
                    // it. The two ids are inserted as integer literals, the remaining values as
                    // parameters, and TIMESTAMP is taken from the server clock.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES (ID_CUSTOMINTERFACE_COMPONENT,ID_IMAGE,IMAGE_STRETCH,RANGE_STATE,VALUE,VALUE_FROM,VALUE_TO,VALUE_FROM_INCLUDED,VALUE_TO_INCLUDED, USERNAME, TIMESTAMP) values (" + idCustominterfaceComponent.ToString() + "," + idImage.ToString() + ",@IMAGE_STRETCH,@RANGE_STATE,@VALUE,@VALUE_FROM,@VALUE_TO,@VALUE_FROM_INCLUDED,@VALUE_TO_INCLUDED, @USERNAME, GETDATE());SELECT SCOPE_IDENTITY() AS ANAID;";

                    // SCOPE_IDENTITY comes back as a decimal, and Convert.ToInt32 turns it into
                    // the id. From this point the object refers to the saved row.
                    id = Convert.ToInt32(cmd.ExecuteScalar());

                    if (traceActive)
                    {
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.INSERT, cmd.CommandText, "New record ID = " + id.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }

                    Result = true; 
                }
                else
                {
                    // The change-only notes double as the change test: an empty string means no
                    // field differs from the snapshot.
                    string TraceNotes = GetSaveChangesTraceNotes();
                    if (TraceNotes.Length > 0)
                    {
                        AddValueParameters(cmd);
                        // Every value column is rewritten, but ID_CUSTOMINTERFACE_COMPONENT
                        // appears in the SET list only when it changed.
                        cmd.CommandText = "UPDATE CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES SET " + (previous_idCustominterfaceComponent != idCustominterfaceComponent ? "ID_CUSTOMINTERFACE_COMPONENT = " + idCustominterfaceComponent.ToString() + "," : "") + "ID_IMAGE = " + idImage.ToString() + ",IMAGE_STRETCH = @IMAGE_STRETCH,RANGE_STATE = @RANGE_STATE,VALUE = @VALUE,VALUE_FROM = @VALUE_FROM,VALUE_TO = @VALUE_TO,VALUE_FROM_INCLUDED = @VALUE_FROM_INCLUDED,VALUE_TO_INCLUDED = @VALUE_TO_INCLUDED  WHERE  ID=" + ID.ToString();

                        // Success means at least one row matched the id. An id with no row in the
                        // table gives false.
                        Result = cmd.ExecuteNonQuery() > 0;

                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.UPDATE, cmd.CommandText, TraceNotes);
                        }

                        if (Result)
                            Result = true;
                    }
                    else
                    { 
                        // If nothing changed, the save counts as successful without running any
                        // command.
                        Result = true;
                    }
                }

                // This line is reached only when no exception was thrown. A failed save therefore
                // leaves its differences pending, so a retry still sees them.
                UpdatePreviousValues(); 
            }
            catch (Exception exc)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", exc.Message);
                }

                // The message is returned to the caller as well as logged, and the log step is
                // skipped when no logger was supplied.
                ExceptionMessage = exc.Message;
                Result = false;
            }
            finally
            {
                if ((connection != null) && (connection.State != System.Data.ConnectionState.Closed))
                {
                    connection.Close();
                }
            }

            return Result;
        }

        /// <summary>
        /// Shared by the insert and the update, so the parameter names here must match the
        /// placeholders in both command texts. Null strings are sent as "" and booleans as
        /// 'True'/'False'.
        /// </summary>
        private void AddValueParameters(SqlCommand cmd)
        {
            cmd.Parameters.AddWithValue("@IMAGE_STRETCH", imageStretch.ToString());
            cmd.Parameters.AddWithValue("@RANGE_STATE", rangeState.ToString());
            cmd.Parameters.AddWithValue("@VALUE", _value ?? "");
            cmd.Parameters.AddWithValue("@VALUE_FROM", valueFrom ?? "");
            cmd.Parameters.AddWithValue("@VALUE_TO", valueTo ?? "");
            cmd.Parameters.AddWithValue("@VALUE_FROM_INCLUDED", valueFromIncluded.ToString());
            cmd.Parameters.AddWithValue("@VALUE_TO_INCLUDED", valueToIncluded.ToString());
        }

        public override bool Delete(string CurrentUsernameEdit)
        {
            bool Result = false;

            SqlConnection connection = new SqlConnection();

            try
            {
                connection.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = connection;
                cmd.CommandType = System.Data.CommandType.Text;

                connection.Open();

                // Deletes directly by id. The previous_ snapshot is left as it is.
                cmd.CommandText = "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES WHERE ID=" + id.ToString();
                cmd.ExecuteNonQuery();

                if (traceActive)
                {
                    // The trace is written after the delete has succeeded, and it lists every
                    // field of the removed record.
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DELETE, cmd.CommandText, "Removed record ID = " + id.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                // Resetting id to -1 makes a later SaveChanges insert the record as a new row.
                id = -1;

                Result = true;
            }
            catch (Exception exc)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", exc.Message);
                }

                Result = false;
            }
            finally
            {
                if ((connection != null) && (connection.State != System.Data.ConnectionState.Closed))
                {
                    connection.Close(); 
                }
            }

            return Result;
        }
        #endregion


        /// <summary>
        /// Returns a new object that has the same logger and connection string, has tracing
        /// switched on, and has Operation set to New, so that GetInsertUpdateDeleteQuery inserts
        /// it. IdCustominterfaceComponent is not copied; the clone keeps -1 until the caller
        /// assigns it.
        /// </summary>
        public BIGComponentGUIStateImageDB Duplicate()
        {
            BIGComponentGUIStateImageDB Clone = null;

            try
            {
                Clone = new BIGComponentGUIStateImageDB(ref bigLogger, connectionString, true);
                Clone.Operation = BIG.Static.Enum.CustomInterfaceOperation.New;
                
                Clone.IdImage = idImage;
                Clone.ImageStretch = imageStretch;
                Clone.RangeState = rangeState;
                Clone.Value = _value;
                Clone.ValueFrom = valueFrom;
                Clone.ValueTo = valueTo;
                Clone.ValueFromIncluded = valueFromIncluded;
                Clone.ValueToIncluded = valueToIncluded;

            }
            catch (Exception exc)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", exc.Message);
                }
            }
            // Clone is null if construction threw. A clone may be partly filled if a setter
            // failed.
            return Clone;
        }

        /// <summary>
        /// Writes one StateImage element to the caller's writer, then copies the referenced image
        /// into FilePath\Images\. The returned string is the empty Query. Diagnostic text and any
        /// exception message are collected in ErrorMessage, which is filled even when the export
        /// succeeds.
        /// </summary>
        public string MakeStateImageNode(ref System.Xml.XmlTextWriter xmlWriter,string FilePath, out string ErrorMessage)
        {
            string Query = "";
            ErrorMessage = "";

            try
            {
                // Every attribute value is written as text, so booleans appear as True/False and
                // the ids as decimal numbers.
                xmlWriter.WriteStartElement("StateImage");
                xmlWriter.WriteAttributeString("IdImage", idImage.ToString());
                xmlWriter.WriteAttributeString("ImageStretch", imageStretch.ToString());
                xmlWriter.WriteAttributeString("RangeState", rangeState.ToString());
                xmlWriter.WriteAttributeString("Value",_value);
                xmlWriter.WriteAttributeString("ValueFrom", ValueFrom);
                xmlWriter.WriteAttributeString("ValueTo", valueTo);
                xmlWriter.WriteAttributeString("ValueFromIncluded", valueFromIncluded.ToString());
                xmlWriter.WriteAttributeString("ValueToIncluded", valueToIncluded.ToString());
                xmlWriter.WriteEndElement();


                BIGQuery bigQueryImages = new BIGQuery(connectionString);

                BIG.Database.Classes.BIGImageDB imgDB;
                // Images are exported only for a positive id that the lookup actually finds. A
                // missing image writes no file and adds nothing to ErrorMessage.
                if ((idImage > 0) && bigQueryImages.GetImageByID(idImage, out imgDB))
                {
                    ErrorMessage += "idImage ="+idImage.ToString();
                    // The Images subfolder is created only inside an existing FilePath. If
                    // FilePath itself is missing, the file step is skipped without any message.
                    if (System.IO.Directory.Exists(FilePath))
                    {
                        if (!System.IO.Directory.Exists(FilePath + @"\Images\"))
                        {
                            System.IO.Directory.CreateDirectory(FilePath + @"\Images\");
                        }
                        ErrorMessage += @"FilePath + \Images\ ="+FilePath + @"\Images\";
                        // The name joins the image's ID, HashCode and Name. For example, ID 12,
                        // HashCode 345 and Name logo.png give FilePath\Images\12_345_logo.png.
                        string ImageFileName = FilePath + @"\Images\" + imgDB.ID.ToString() + "_" + imgDB.HashCode.ToString() +"_"+ imgDB.Name.ToString();                        
                        // An existing file with that name is kept and not overwritten, so repeated
                        // exports of the same image write its bytes only once.
                        if (!System.IO.File.Exists(ImageFileName))
                        {
                            System.IO.File.WriteAllBytes(ImageFileName, BIG.Static.Conversion.ConvertImageToByte(imgDB.Image));
                        }
                    }
                }
                bigQueryImages = null;



            }
            catch (Exception exc)
            {
                ErrorMessage += exc.Message;
            }
            return Query;
        }


    }
}
