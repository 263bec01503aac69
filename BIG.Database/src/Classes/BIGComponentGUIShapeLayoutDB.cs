/*
 * Maps one row of CUSTOM_INTERFACE_COMPONENTS_SHAPELAYOUTS to an object that can be loaded from a
 * SqlDataReader, edited through properties, written back, deleted, copied, or written out as a
 * ShapeLayout XML element. Every persisted field has a previous_ twin, and UpdatePreviousValues
 * copies the current values into those twins. The trace notes and the partial UPDATE built by
 * GetInsertUpdateDeleteQuery both come from comparing the two sets. SaveChanges chooses INSERT or
 * UPDATE by whether id is -1, while GetInsertUpdateDeleteQuery chooses by the Operation field. It
 * either saves at once or returns SQL text for the caller to run. SaveChanges after a successful
 * write, and GetInsertUpdateDeleteQuery on every call, take the snapshot again, so each edit shows
 * up as a difference only once.
 */
using System;
using BIG.Shared.Classes;
using System.Data.SqlClient;
using System.Xml;
using BIG.Static;

namespace BIG.Database.Classes
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients get no automatic class interface and reach this
    /// object only through IBIGComponentGUIShapeLayoutDB. Members missing from that interface are
    /// therefore invisible to COM callers.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
	public class BIGComponentGUIShapeLayoutDB:BIGAbstractClassDB, IBIGComponentGUIShapeLayoutDB
	{
        #region Properties
        /// <summary>
        /// Selects what GetInsertUpdateDeleteQuery does: save at once (INSERT), build a partial
        /// UPDATE (NO_OP or UPDATE), or build a DELETE (LOGIC_DELETE). Any other value yields an
        /// empty string. UpdatePreviousValues does not snapshot it.
        /// </summary>
        private Static.Enum.CustomInterfaceOperation operation;
        /// <summary>
        /// The parent component key. It stays -1 until set or loaded. The reader constructor
        /// requires the column to be non-NULL, because Convert.ToInt32 throws on DBNull.
        /// </summary>
        private int idCustominterfaceComponent = -1;
		private string backgroundColor = "";
        private string borderColor = "";
        /// <summary>
        /// Both factors default to 1, not 0. A row whose RADIUS_FACTOR or WIDTH_FACTOR is NULL
        /// keeps this 1, but a non-NULL value that fails to parse leaves 0, because Double.TryParse
        /// writes 0 on failure.
        /// </summary>
        private double radiusFactor = 1;
        private double widthFactor = 1;
        private bool transparent = false;
        private bool rangeState = false;
        private string _value = "";
        private string valueFrom = "";
        private string valueTo = "";
        private bool valueFromIncluded = false;
        private bool valueToIncluded = false;
        private string fontName = "";
        /// <summary>
        /// -1 is the value kept when the FONT_SIZE column is NULL. It is also what Duplicate copies
        /// and what INSERT writes unquoted, as the literal -1.
        /// </summary>
        private int fontSize = -1;
        private string fontColor = "";
        private bool fontBold = false;
        private bool fontItalic = false;
        private bool fontStrike = false;
        private bool fontUnderline = false;
        /// <summary>
        /// The three integer layout fields share the -1 default. They are written unquoted in every
        /// SQL statement, so they always produce a numeric literal.
        /// </summary>
        private int sqlColumn = -1;
        private int hAlignment = -1;
        private int vAlignment = -1;
        
		#endregion

		#region Public Properties
		/// <summary>
		/// Plain field-backed accessors follow. Setting one changes only the current value, not its
		/// previous_ twin, so the edit becomes a pending difference for the trace notes and for the
		/// partial UPDATE.
		/// </summary>
		public Static.Enum.CustomInterfaceOperation Operation
        {
            get { return operation; }
            set { operation = value; }
        }

        public int IdCustominterfaceComponent
        {
            get { return this.idCustominterfaceComponent; }
            set { this.idCustominterfaceComponent = value; }
        }

        public string BackColor
        {
            get { return this.backgroundColor; }
            set { this.backgroundColor = value; }
        }

        public string BorderColor
        {
            get { return this.borderColor; }
            set { this.borderColor = value; }
        }

        public double RadiusFactor
        {
            get { return this.radiusFactor; }
            set { this.radiusFactor = value; }
        }

        public double WidthFactor
        {
            get { return this.widthFactor; }
            set { this.widthFactor = value; }
        }

        public bool Transparent
        {
            get { return this.transparent; }
            set { this.transparent = value; }
        }

        public bool RangeState
        {
            get { return this.rangeState; }
            set { this.rangeState = value; }
        }


        public string Value
        {
            get { return this._value; }
            set { this._value = value; }
        }

        public string ValueFrom
        {
            get { return this.valueFrom; }
            set { this.valueFrom = value; }
        }

        public string ValueTo
        {
            get { return this.valueTo; }
            set { this.valueTo = value; }
        }

        public bool ValueFromIncluded
        {
            get { return this.valueFromIncluded; }
            set { this.valueFromIncluded = value; }
        }

        public bool ValueToIncluded
        {
            get { return this.valueToIncluded; }
            set { this.valueToIncluded = value; }
        }


        public string FontName
        {
            get { return this.fontName; }
            set { this.fontName = value; }
        }

        public int FontSize
        {
            get { return this.fontSize; }
            set { this.fontSize = value; }
        }

        public string FontColor
        {
            get { return this.fontColor; }
            set { this.fontColor = value; }
        }

        public bool FontBold
        {
            get { return this.fontBold; }
            set { this.fontBold = value; }
        }

        public bool FontItalic
        {
            get { return this.fontItalic; }
            set { this.fontItalic = value; }
        }

        public bool FontStrike
        {
            get { return this.fontStrike; }
            set { this.fontStrike = value; }
        }

        public bool FontUnderline
        {
            get { return this.fontUnderline; }
            set { this.fontUnderline = value; }
        }

        public int SQLColumn
        {
            get { return this.sqlColumn; }
            set { this.sqlColumn = value; }
        }

        public int HAlignment
        {
            get { return this.hAlignment; }
            set { this.hAlignment = value; }
        }

        public int VAlignment
        {
            get { return this.vAlignment; }
            set { this.vAlignment = value; }

        }
        #endregion

        #region Previous Private Properties
        /// <summary>
        /// Snapshot of the persisted fields as last loaded or saved. A field whose current value
        /// differs from its twin counts as changed. Operation, id and timeStamp have no twin here.
        /// </summary>
        private int previous_idCustominterfaceComponent = -1;
        private string previous_backgroundColor = "";
        private string previous_borderColor = "";
        private double previous_radiusFactor = 1;
        private double previous_widthFactor = 1;
        private bool previous_transparent = false;
        private bool previous_rangeState = false;
        private string previous_value = "";
        private string previous_valueFrom = "";
        private string previous_valueTo = "";
        private bool previous_valueFromIncluded = false;
        private bool previous_valueToIncluded = false;
        private string previous_fontName = "";
        private int previous_fontSize = -1;
        private string previous_fontColor = "";
        private bool previous_fontBold = false;
        private bool previous_fontItalic = false;
        private bool previous_fontStrike = false;
        private bool previous_fontUnderline = false;
        private int previous_sqlColumn = -1;
        private int previous_hAlignment = -1;
        private int previous_vAlignment = -1;
        #endregion



        /// <summary>
        /// Leaves connection string, logger and trace flag at the base-class defaults. An object
        /// built this way needs those set before SaveChanges or Delete can reach the database.
        /// </summary>
        public BIGComponentGUIShapeLayoutDB ()
        {		
		}

        public BIGComponentGUIShapeLayoutDB(string DBConnectionString, bool TraceActive) :
            base(DBConnectionString, TraceActive)
        {

        }

        /// <summary>
        /// The logger is passed by ref to the base constructor. Duplicate uses this overload,
        /// handing its own bigLogger to the copy.
        /// </summary>
        public BIGComponentGUIShapeLayoutDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) :
            base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            
        }

        /// <summary>
        /// Builds the object from the reader's current row. The caller must already have advanced
        /// the reader with Read(), and the row must carry every column named below; a missing
        /// column makes the indexer throw.
        /// </summary>
        public BIGComponentGUIShapeLayoutDB (ref SqlDataReader Reader, ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
		{
            this.bigLogger = BIGLogger;
            this.connectionString = DBConnectionString;
            this.traceActive = TraceActive;

            // Each nullable column is checked against DBNull before conversion. A NULL column
            // leaves the field at its declared default, for example "" for strings, false for
            // flags and -1 for integers.
            if (!DBNull.Value.Equals(Reader["ID"]))
                this.id = Convert.ToInt32(Reader["ID"]);

            // Not guarded against DBNull, so the row must always carry a parent component key.
            this.idCustominterfaceComponent = Convert.ToInt32(Reader["ID_CUSTOMINTERFACE_COMPONENT"]);

            if (!DBNull.Value.Equals(Reader["BACKGROUND_COLOR"]))
				this.backgroundColor = Convert.ToString(Reader["BACKGROUND_COLOR"]);
            if (!DBNull.Value.Equals(Reader["BORDER_COLOR"]))
                this.borderColor = Convert.ToString(Reader["BORDER_COLOR"]);

            // TryParse goes through the column's ToString(), so it uses the current culture's
            // number format. Its bool result is ignored, so an unparsable value silently leaves 0
            // in the field.
            if (!DBNull.Value.Equals(Reader["RADIUS_FACTOR"]))
                Double.TryParse(Reader["RADIUS_FACTOR"].ToString(), out radiusFactor);
            if (!DBNull.Value.Equals(Reader["WIDTH_FACTOR"]))
                Double.TryParse(Reader["WIDTH_FACTOR"].ToString(), out widthFactor);

            // The flags go through ToString() before Conversion.GetBoolFromObjectValue, so that
            // helper receives the column's text form, whatever SQL type the column has.
            if (!DBNull.Value.Equals(Reader["TRANSPARENT"]))
                this.transparent = Conversion.GetBoolFromObjectValue(Reader["TRANSPARENT"].ToString());

            if (!DBNull.Value.Equals(Reader["RANGE_STATE"]))
                this.rangeState = Conversion.GetBoolFromObjectValue(Reader["RANGE_STATE"].ToString());

            if (!DBNull.Value.Equals(Reader["VALUE"]))
                this._value = Convert.ToString(Reader["VALUE"]);
            if (!DBNull.Value.Equals(Reader["VALUE_FROM"]))
                this.valueFrom = Convert.ToString(Reader["VALUE_FROM"]);
            if (!DBNull.Value.Equals(Reader["VALUE_TO"]))
                this.valueTo = Convert.ToString(Reader["VALUE_TO"]);

            if (!DBNull.Value.Equals(Reader["VALUE_FROM_INCLUDED"]))
                this.valueFromIncluded = Conversion.GetBoolFromObjectValue(Reader["VALUE_FROM_INCLUDED"].ToString());

            if (!DBNull.Value.Equals(Reader["VALUE_TO_INCLUDED"]))
                this.valueToIncluded = Conversion.GetBoolFromObjectValue(Reader["VALUE_TO_INCLUDED"].ToString());

            if (!DBNull.Value.Equals(Reader["FONT_NAME"]))
                this.fontName = Convert.ToString(Reader["FONT_NAME"]);
            
            if (!DBNull.Value.Equals(Reader["FONT_SIZE"]))
                this.fontSize = Convert.ToInt32(Reader["FONT_SIZE"]);

            if (!DBNull.Value.Equals(Reader["FONT_COLOR"]))
                this.fontColor = Convert.ToString(Reader["FONT_COLOR"]);

            if (!DBNull.Value.Equals(Reader["FONT_BOLD"]))
                this.fontBold = Conversion.GetBoolFromObjectValue(Reader["FONT_BOLD"].ToString());

            if (!DBNull.Value.Equals(Reader["FONT_ITALIC"]))
                this.fontItalic = Conversion.GetBoolFromObjectValue(Reader["FONT_ITALIC"].ToString());

            if (!DBNull.Value.Equals(Reader["FONT_STRIKE"]))
                this.fontStrike = Conversion.GetBoolFromObjectValue(Reader["FONT_STRIKE"].ToString());

            if (!DBNull.Value.Equals(Reader["FONT_UNDERLINE"]))
                this.fontUnderline = Conversion.GetBoolFromObjectValue(Reader["FONT_UNDERLINE"].ToString());


            if (!DBNull.Value.Equals(Reader["SQLColumn"]))
                this.sqlColumn = Convert.ToInt32(Reader["SQLColumn"]);

            if (!DBNull.Value.Equals(Reader["HAlignment"]))
                this.hAlignment = Convert.ToInt32(Reader["HAlignment"]);


            if (!DBNull.Value.Equals(Reader["VAlignment"]))
                this.vAlignment = Convert.ToInt32(Reader["VAlignment"]);

            // When TIMESTAMP is NULL the field keeps its base-class value. SaveChanges treats
            // DateTime.MinValue as the marker for a NULL column when it builds its WHERE clause.
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                this.timeStamp = Convert.ToDateTime(Reader["TIMESTAMP"]);


            // Takes the snapshot last, after every field is loaded, so a freshly read object has
            // no differences. A SaveChanges right after loading then finds empty trace notes and
            // skips the UPDATE.
            UpdatePreviousValues();
		}

        /// <summary>
        /// Copies each of the 22 tracked fields into its previous_ twin. Callers run this after a
        /// successful write so later comparisons only see edits made since. A field added to the
        /// class must be added here, to both trace-note and UPDATE builders, and to the reader
        /// constructor, or its changes go undetected.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            this.previous_idCustominterfaceComponent = this.idCustominterfaceComponent;
            this.previous_backgroundColor = this.backgroundColor;
            this.previous_borderColor = this.borderColor;
            this.previous_radiusFactor = this.radiusFactor;
            this.previous_widthFactor = this.widthFactor;
            this.previous_transparent = this.transparent;
            this.previous_rangeState = this.rangeState;
            this.previous_value = this._value;
            this.previous_valueFrom = this.valueFrom;
            this.previous_valueTo = this.valueTo;
            this.previous_valueFromIncluded = this.valueFromIncluded;
            this.previous_valueToIncluded = this.valueToIncluded;
            this.previous_fontName = this.fontName;
            this.previous_fontSize = this.fontSize;
            this.previous_fontColor = this.fontColor;
            this.previous_fontBold = this.fontBold;
            this.previous_fontItalic = this.fontItalic;
            this.previous_fontStrike = this.fontStrike;
            this.previous_fontUnderline = this.fontUnderline;
            this.previous_sqlColumn = this.sqlColumn;
            this.previous_hAlignment = this.hAlignment;
            this.previous_vAlignment = this.vAlignment;
        }

        /// <summary>
        /// The parameterless override lists only changed fields. SaveChanges relies on this,
        /// treating an empty result as "nothing to save".
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll true, every field is listed whatever its state, which the insert and
        /// delete traces use to record the full row. Otherwise only fields differing from the
        /// snapshot are listed. For example, if only fontSize went from -1 to 12, just the fontSize
        /// entry is added.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string traceNotes = "";
            try
            {
                // Comparisons use != on the raw values. Strings compare by content, and doubles
                // compare exactly, so 1.0 against 1.0000001 counts as a change.
                if (bTraceAll || this.previous_idCustominterfaceComponent != this.idCustominterfaceComponent)
                    AddDifferenceToTraceNote("idCustominterfaceComponent", this.previous_idCustominterfaceComponent, this.idCustominterfaceComponent, ref traceNotes);
                if (bTraceAll || this.previous_backgroundColor != this.backgroundColor)
                    AddDifferenceToTraceNote("backgroundColor", this.previous_backgroundColor, this.backgroundColor, ref traceNotes);
                if (bTraceAll || this.previous_borderColor != this.borderColor)
                    AddDifferenceToTraceNote("borderColor", this.previous_borderColor, this.borderColor, ref traceNotes);
                if (bTraceAll || this.previous_radiusFactor != this.radiusFactor)
                    AddDifferenceToTraceNote("radiusFactor", this.previous_radiusFactor, this.radiusFactor, ref traceNotes);
                if (bTraceAll || this.previous_widthFactor != this.widthFactor)
                    AddDifferenceToTraceNote("widthFactor", this.previous_widthFactor, this.widthFactor, ref traceNotes);
                if (bTraceAll || this.previous_transparent != this.transparent)
                    AddDifferenceToTraceNote("transparent", this.previous_transparent, this.transparent, ref traceNotes);
                if (bTraceAll || this.previous_rangeState != this.rangeState)
                    AddDifferenceToTraceNote("rangeState", this.previous_rangeState, this.rangeState, ref traceNotes);
                if (bTraceAll || this.previous_value != this._value)
                    AddDifferenceToTraceNote("value", this.previous_value, this._value, ref traceNotes);
                if (bTraceAll || this.previous_valueFrom != this.valueFrom)
                    AddDifferenceToTraceNote("valueFrom", this.previous_valueFrom, this.valueFrom, ref traceNotes);
                if (bTraceAll || this.previous_valueTo != this.valueTo)
                    AddDifferenceToTraceNote("valueTo", this.previous_valueTo, this.valueTo, ref traceNotes);
                if (bTraceAll || this.previous_valueFromIncluded != this.valueFromIncluded)
                    AddDifferenceToTraceNote("valueFromIncluded", this.previous_valueFromIncluded, this.valueFromIncluded, ref traceNotes);
                if (bTraceAll || this.previous_valueToIncluded != this.valueToIncluded)
                    AddDifferenceToTraceNote("valueToIncluded", this.previous_valueToIncluded, this.valueToIncluded, ref traceNotes);
                if (bTraceAll || this.previous_fontName != this.fontName)
                    AddDifferenceToTraceNote("fontName", this.previous_fontName, this.fontName, ref traceNotes);
                if (bTraceAll || this.previous_fontSize != this.fontSize)
                    AddDifferenceToTraceNote("fontSize", this.previous_fontSize, this.fontSize, ref traceNotes);
                if (bTraceAll || this.previous_fontColor != this.fontColor)
                    AddDifferenceToTraceNote("fontColor", this.previous_fontColor, this.fontColor, ref traceNotes);
                if (bTraceAll || this.previous_fontBold != this.fontBold)
                    AddDifferenceToTraceNote("fontBold", this.previous_fontBold, this.fontBold, ref traceNotes);
                if (bTraceAll || this.previous_fontItalic != this.fontItalic)
                    AddDifferenceToTraceNote("fontItalic", this.previous_fontItalic, this.fontItalic, ref traceNotes);
                if (bTraceAll || this.previous_fontStrike != this.fontStrike)
                    AddDifferenceToTraceNote("fontStrike", this.previous_fontStrike, this.fontStrike, ref traceNotes);
                if (bTraceAll || this.previous_fontUnderline != this.fontUnderline)
                    AddDifferenceToTraceNote("fontUnderline", this.previous_fontUnderline, this.fontUnderline, ref traceNotes);
                if (bTraceAll || this.previous_sqlColumn != this.sqlColumn)
                    AddDifferenceToTraceNote("sqlColumn", this.previous_sqlColumn, this.sqlColumn, ref traceNotes);
                if (bTraceAll || this.previous_hAlignment != this.hAlignment)
                    AddDifferenceToTraceNote("hAlignment", this.previous_hAlignment, this.hAlignment, ref traceNotes);
                if (bTraceAll || this.previous_vAlignment != this.vAlignment)
                    AddDifferenceToTraceNote("vAlignment", this.previous_vAlignment, this.vAlignment, ref traceNotes);

            }
            catch (Exception ex)
            {
                // A failure while building notes is logged at verbose level and swallowed. The
                // notes gathered up to that point are still returned.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_VERBOSE,
                        this.GetType().Name,
                        "GetSaveChangesTraceNotes",
                        ex.Message);
            }
            return traceNotes;
        }



        /// <summary>
        /// Turns the pending state into SQL according to Operation. For INSERT it writes to the
        /// database immediately through SaveChanges and returns an empty string. For NO_OP or
        /// UPDATE it returns an UPDATE of only the changed columns. For LOGIC_DELETE it returns a
        /// DELETE. The caller is expected to run the returned text, because the snapshot is retaken
        /// at the end either way.
        /// </summary>
        public string GetInsertUpdateDeleteQuery(string CurrentUsernameEdit)
        {
            string sqlInsertUpdateDelete="";

            // The insert path runs SaveChanges through its single-argument overload. Operation
            // becomes NO_OP only on success, so a failed insert keeps INSERT and is tried again on
            // the next call.
            if (this.operation == Static.Enum.CustomInterfaceOperation.INSERT)
            {
                if (SaveChanges(CurrentUsernameEdit))
                    this.operation = Static.Enum.CustomInterfaceOperation.NO_OP;
            }
            else if ((this.operation == Static.Enum.CustomInterfaceOperation.NO_OP) ||
            (this.operation == Static.Enum.CustomInterfaceOperation.UPDATE))
            {
                // Collects one "COLUMN = value, " entry per changed field.
                // ID_CUSTOMINTERFACE_COMPONENT is not among the compared fields here, so a change
                // to it is not written by this path. SaveChanges writes it on every update.
                string toUpdate = "";
                if (this.previous_backgroundColor != this.backgroundColor)
                    toUpdate += "BACKGROUND_COLOR = '" + Conversion.StrToSQL(this.backgroundColor) + "', ";
                if (this.previous_borderColor != this.borderColor)
                    toUpdate += "BORDER_COLOR = '" + Conversion.StrToSQL(this.borderColor) + "', ";
                // The doubles and bools are quoted and written through ToString(). A bool
                // therefore becomes 'True' or 'False', and a double uses the current culture's
                // format. The integer columns below are left unquoted.
                if (this.previous_radiusFactor != this.radiusFactor)
                    toUpdate += "RADIUS_FACTOR = '" + this.radiusFactor.ToString() + "', ";
                if (this.previous_widthFactor != this.widthFactor)
                    toUpdate += "WIDTH_FACTOR = '" + this.widthFactor.ToString() + "', ";
                if (this.previous_transparent != this.transparent)
                    toUpdate += "TRANSPARENT = '" + this.transparent.ToString() + "', ";
                if (this.previous_rangeState != this.rangeState)
                    toUpdate += "RANGE_STATE = '" + this.rangeState.ToString() + "', ";
                if (this.previous_value != this._value)
                    toUpdate += "VALUE = '" + Conversion.StrToSQL(this._value) + "', ";
                if (this.previous_valueFrom != this.valueFrom)
                    toUpdate += "VALUE_FROM = '" + Conversion.StrToSQL(this.valueFrom) + "', ";
                if (this.previous_valueTo != this.valueTo)
                    toUpdate += "VALUE_TO = '" + Conversion.StrToSQL(this.valueTo) + "', ";
                if (this.previous_valueFromIncluded != this.valueFromIncluded)
                    toUpdate += "VALUE_FROM_INCLUDED = '" + this.valueFromIncluded.ToString() + "', ";
                if (this.previous_valueToIncluded != this.valueToIncluded)
                    toUpdate += "VALUE_TO_INCLUDED = '" + this.valueToIncluded.ToString() + "', ";
                if (this.previous_fontName != this.fontName)
                    toUpdate += "FONT_NAME = '" + Conversion.StrToSQL(this.fontName) + "', ";
                if (this.previous_fontSize != this.fontSize)
                    toUpdate += "FONT_SIZE = " + this.fontSize.ToString() + ", ";
                if (this.previous_fontColor != this.fontColor)
                    toUpdate += "FONT_COLOR = '" + Conversion.StrToSQL(this.fontColor) + "', ";
                if (this.previous_fontBold != this.fontBold)
                    toUpdate += "FONT_BOLD = '" + this.fontBold.ToString() + "', ";
                if (this.previous_fontItalic != this.fontItalic)
                    toUpdate += "FONT_ITALIC = '" + this.fontItalic.ToString() + "', ";
                if (this.previous_fontStrike != this.fontStrike)
                    toUpdate += "FONT_STRIKE = '" + this.fontStrike.ToString() + "', ";
                if (this.previous_fontUnderline != this.fontUnderline)
                    toUpdate += "FONT_UNDERLINE = '" + this.fontUnderline.ToString() + "', ";
                if (this.previous_sqlColumn != this.sqlColumn)
                    toUpdate += "SQLColumn = " + this.sqlColumn.ToString() + ", ";
                if (this.previous_hAlignment != this.hAlignment)
                    toUpdate += "HAlignment = " + this.hAlignment.ToString() + ", ";
                if (this.previous_vAlignment != this.vAlignment)
                    toUpdate += "VAlignment = " + this.vAlignment.ToString() + ", ";


                // An empty list means nothing changed, and the method returns "" with no UPDATE.
                // NO_OP and UPDATE therefore behave the same: both yield SQL only when there is a
                // difference.
                if (toUpdate != "")
                {
                    // Substring drops the trailing ", " of the last entry. For example, "FONT_SIZE
                    // = 12, " becomes "UPDATE CUSTOM_INTERFACE_COMPONENTS_SHAPELAYOUTS SET
                    // FONT_SIZE = 12 WHERE ID = 5; ". The statement ends in "; " so several
                    // objects' statements can be concatenated into one batch.
                    sqlInsertUpdateDelete += "UPDATE CUSTOM_INTERFACE_COMPONENTS_SHAPELAYOUTS SET " + toUpdate.Substring(0, toUpdate.Length - 2) + 
                        " WHERE ID = " + this.id.ToString() + "; ";

                    // The trace is written before UpdatePreviousValues runs at the end. The notes
                    // therefore still see the old and new values; tracing after the snapshot would
                    // produce empty notes.
                    if (this.traceActive)
                        this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.UPDATE_RECORD,
                            sqlInsertUpdateDelete, "updated id =" + this.id.ToString() + " " + this.GetSaveChangesTraceNotes());
                }
            }
            else if (this.operation == Static.Enum.CustomInterfaceOperation.LOGIC_DELETE)
            {
                // Unlike the update text, this statement has no trailing semicolon. A caller that
                // concatenates it with other statements must add its own separator.
                sqlInsertUpdateDelete += "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_SHAPELAYOUTS WHERE ID=" + this.id.ToString();

                // Traces every field (bTraceAll) so the removed row's full content is recorded.
                // Operation is not changed here, so calling again rebuilds the same DELETE.
                if (this.traceActive)
                    this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.DELETE_RECORD,
                        sqlInsertUpdateDelete, "Removed record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));

            }

            // Runs on every path, including a failed insert, an unchanged update and an unknown
            // operation. Calling the method twice without new edits therefore returns an empty
            // update the second time.
            UpdatePreviousValues();
            return sqlInsertUpdateDelete;
        }

        /// <summary>
        /// Fixes where trace entries for this type are filed and which table name the base class
        /// associates with it.
        /// </summary>
        protected override void SetTraceDetails ()
		{
			this.traceArea = Static.Enum.BlackBox.Area.GUI;
			this.traceSection = Static.Enum.BlackBox.Section.COMPONENT_SHAPE_LAYOUT;
            this.traceCategory = Static.Enum.BlackBox.Category.CUSTOM_INTERFACE_COMPONENT_SHAPE_LAYOUT;
			this.traceSubCategory = Static.Enum.BlackBox.SubCategory.NO_SUB_CATEGORY;
			this.tableName = "CUSTOM_INTERFACE_COMPONENTS_SHAPELAYOUTS";
		}

        /// <summary>
        /// The shape's Value string is the keyword attached to trace entries. An empty Value gives
        /// an empty keyword.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return this._value;
        }

        /// <summary>
        /// Writes the object directly. When id is -1 it inserts a new row and stores the generated
        /// key; otherwise it updates the existing row only if something differs from the snapshot.
        /// Returns false and sets ExceptionMessage on any exception. Opens and closes its own
        /// connection per call.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
		{
			bool Result=false;
			SqlConnection dbConn = new SqlConnection();
			ExceptionMessage = "";
			try
			{
				dbConn.ConnectionString = connectionString;

				SqlCommand Command = new SqlCommand();
				Command.Connection=dbConn;
				Command.CommandType=System.Data.CommandType.Text;
				
				// The connection is opened before the branch, so even the no-change path, which
				// sends no command, still opens a connection.
				dbConn.Open();
				
				if (this.id==-1)
				{
                    // SET NOCOUNT ON stops the INSERT from reporting a row count, and SELECT
                    // SCOPE_IDENTITY() returns the identity generated by this INSERT in this
                    // scope. That makes it the value ExecuteScalar picks up.
                    Command.CommandText = "SET NOCOUNT ON; INSERT INTO CUSTOM_INTERFACE_COMPONENTS_SHAPELAYOUTS (" +
                    "ID_CUSTOMINTERFACE_COMPONENT,"+
					"BACKGROUND_COLOR," +
                    "BORDER_COLOR," +
                    "RADIUS_FACTOR," +
                    "WIDTH_FACTOR," +
                    "TRANSPARENT," +
                    "RANGE_STATE," +
                    "VALUE," +
                    "VALUE_FROM," +
                    "VALUE_TO," +
                    "VALUE_FROM_INCLUDED," +
                    "VALUE_TO_INCLUDED," +
                    "FONT_NAME," +
                    "FONT_SIZE," +
                    "FONT_COLOR," +
                    "FONT_BOLD," +
                    "FONT_ITALIC," +
                    "FONT_STRIKE," +
                    "FONT_UNDERLINE," +

                    "SQLColumn," +
                    "HAlignment," +
                    "VAlignment," +

					"USERNAME," +
					"TIMESTAMP) values (" + 
                    "" + this.idCustominterfaceComponent.ToString() + "," +
					"'" + Conversion.StrToSQL(this.backgroundColor) + "'," +
                    "'" + Conversion.StrToSQL(this.borderColor) + "'," +
                    "'" + this.radiusFactor.ToString() + "'," +
                    "'" + this.widthFactor.ToString() + "'," +
                    "'" + this.transparent.ToString() + "'," +
                    "'" + this.rangeState.ToString() + "'," +
                    "'" + Conversion.StrToSQL(this._value) + "'," +
                    "'" + Conversion.StrToSQL(this.valueFrom) + "'," +
                    "'" + Conversion.StrToSQL(this.valueTo) + "'," +
                    "'" + this.valueFromIncluded.ToString() + "'," +
                    "'" + this.valueToIncluded.ToString() + "'," +
                    "'" + Conversion.StrToSQL(this.fontName) + "'," +
                    "" + this.fontSize.ToString() + "," +
                    "'" + Conversion.StrToSQL(this.fontColor) + "'," +
                    "'" + this.fontBold.ToString() + "'," +
                    "'" + this.fontItalic.ToString() + "'," +
                    "'" + this.fontStrike.ToString() + "'," +
                    "'" + this.fontUnderline.ToString() + "'," +

                    "" + this.sqlColumn.ToString() + "," +
                    "" + this.hAlignment.ToString() + "," +
                    "" + this.vAlignment.ToString() + "," +

					"'" + Conversion.StrToSQL(CurrentUsernameEdit) + "',GETDATE());" +
					"SELECT SCOPE_IDENTITY() AS ANAID;";
					
                    // SCOPE_IDENTITY comes back as a decimal, and Convert.ToInt32 narrows it to
                    // the int id. From here on the object addresses the new row, so a later
                    // SaveChanges takes the update branch. The row's TIMESTAMP is set by GETDATE()
                    // on the server and is not read back into timeStamp.
                    this.id = Convert.ToInt32(Command.ExecuteScalar());

                    // The insert trace lists every field (bTraceAll) because there is no earlier
                    // state to compare against.
                    if (this.traceActive)
                        this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.INSERT_RECORD,
                            Command.CommandText, "New record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                    Result = true;
				}
				else
				{
					// The notes double as the change test. An empty string means no field differs
					// from the snapshot, and the method reports success without sending anything.
					string TraceNotes = this.GetSaveChangesTraceNotes();
					if (TraceNotes.Length>0)
					{
                        // Uses the timestamp read with the row as an optimistic concurrency check:
                        // the UPDATE matches only if the stored TIMESTAMP still equals it.
                        // DateTime.MinValue is the field's value when the column was NULL at load,
                        // so it is matched with IS NULL instead of an equality test.
                        string TimestampSql = "TIMESTAMP=" + Conversion.DateTimeToSQL(this.TimeStamp);
                        if (this.timeStamp == System.DateTime.MinValue)
                            TimestampSql = "TIMESTAMP IS NULL";


                        // Unlike GetInsertUpdateDeleteQuery, this rewrites every column, including
                        // the parent key. It does not touch USERNAME or TIMESTAMP.
                        Command.CommandText = "UPDATE CUSTOM_INTERFACE_COMPONENTS_SHAPELAYOUTS SET " +
                            "ID_CUSTOMINTERFACE_COMPONENT = " + this.idCustominterfaceComponent.ToString() + "," +

					        "BACKGROUND_COLOR = '" + Conversion.StrToSQL(backgroundColor) + "'," +
                            "BORDER_COLOR = '" + Conversion.StrToSQL(borderColor) + "'," +
                            "RADIUS_FACTOR = '" + this.radiusFactor.ToString() + "'," +
                            "WIDTH_FACTOR = '" + this.widthFactor.ToString() + "'," +
                            "TRANSPARENT = '" + this.transparent.ToString() + "'," +
                            "RANGE_STATE = '" + this.rangeState.ToString() + "'," +
                            "VALUE = '" + Conversion.StrToSQL(this._value) + "'," +
                            "VALUE_FROM = '" + Conversion.StrToSQL(this.valueFrom) + "'," +
                            "VALUE_TO = '" + Conversion.StrToSQL(this.valueTo) + "'," +
                            "VALUE_FROM_INCLUDED = '" + this.valueFromIncluded.ToString() + "'," +
                            "VALUE_TO_INCLUDED = '" + this.valueToIncluded.ToString() + "'," +
                            "FONT_NAME = '" + Conversion.StrToSQL(this.fontName) + "'," +
                            "FONT_SIZE = " + this.fontSize.ToString() + "," +
                            "FONT_COLOR = '" + Conversion.StrToSQL(this.fontColor) + "'," +
                            "FONT_BOLD = '" + this.fontBold.ToString() + "'," +
                            "FONT_ITALIC = '" + this.fontItalic.ToString() + "'," +
                            "FONT_STRIKE = '" + this.fontStrike.ToString() + "'," +
                            "FONT_UNDERLINE = '" + this.fontUnderline.ToString() + "'," +

                            "SQLColumn = " + this.sqlColumn.ToString() + "," +
                            "HAlignment = " + this.hAlignment.ToString() + "," +
                            "VAlignment = " + this.vAlignment.ToString() +

                            " WHERE " + TimestampSql + " AND ID=" + this.ID.ToString();
						
						// Zero affected rows, because the ID is gone or the TIMESTAMP no longer
						// matches, gives false. The snapshot is then left unchanged, so the edits
						// stay pending.
						Result = (Command.ExecuteNonQuery() > 0);

                        // The trace is saved even when the update matched no row, with the notes
                        // taken before the write.
                        if (this.traceActive)
                            this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.UPDATE_RECORD,
                                Command.CommandText, TraceNotes);

                        if (Result)
                        {
                            Result = true;
                        }
                    }
                    else
                        Result = true;
				}
                // The snapshot is retaken only after a successful insert, a successful update, or
                // when there was nothing to save. Failures keep the old snapshot.
                if (Result) UpdatePreviousValues();
            }
			catch(Exception Ex)
			{
                // The exception is logged at verbose level when a logger exists and is also
                // returned through ExceptionMessage, so callers without a logger still see it.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_VERBOSE,
                        this.GetType().Name,
                        "SaveChanges",
                        Ex.Message);
                ExceptionMessage = Ex.Message;
				Result = false;
			}
			finally
			{
				// The finally block closes the connection on success and failure alike. Closing is
				// skipped if Open never succeeded and the state is still Closed.
				if (dbConn != null)
				{
					if (dbConn.State != System.Data.ConnectionState.Closed)
						dbConn.Close();
				}
			}
			return Result;
		}

        /// <summary>
        /// Physically removes the row by id on its own connection. Unlike the LOGIC_DELETE branch
        /// of GetInsertUpdateDeleteQuery, it executes at once instead of returning SQL.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool Result = false;
            SqlConnection dbConn = new SqlConnection();
            try
            {
                dbConn.ConnectionString = connectionString;

                SqlCommand Command = new SqlCommand();
                Command.Connection = dbConn;
                Command.CommandType = System.Data.CommandType.Text;

                dbConn.Open();

                Command.CommandText = "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_SHAPELAYOUTS WHERE ID=" + this.id.ToString();

                // The affected-row count is ignored, so Delete returns true even when no row had
                // that ID.
                Command.ExecuteNonQuery();

                // The trace runs before id is reset, so the recorded statement and message still
                // carry the removed row's ID.
                if (this.traceActive)
                    this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.DELETE_RECORD,
                        Command.CommandText, "Removed record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                // Resetting id to -1 means a later SaveChanges on this object inserts it as a new
                // row instead of updating the deleted one.
                this.id = -1;
                Result = true;
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_VERBOSE,
                        this.GetType().Name,
                        "Delete",
                        Ex.Message);
                Result = false;
            }
            finally
            {
                if (dbConn != null)
                {
                    if (dbConn.State != System.Data.ConnectionState.Closed)
                        dbConn.Close();
                }
            }
            return Result;
        }

        /// <summary>
        /// Builds an unsaved copy marked INSERT, so the next GetInsertUpdateDeleteQuery on it saves
        /// a new row. The copy always has tracing on, whatever this object's setting.
        /// idCustominterfaceComponent is not copied and stays -1, so the caller must set the parent
        /// key before saving. Returns null if the copy cannot be constructed.
        /// </summary>
        public BIGComponentGUIShapeLayoutDB Duplicate ()
		{
			BIGComponentGUIShapeLayoutDB Result = null;

			try
			{
                Result = new BIGComponentGUIShapeLayoutDB(ref bigLogger, connectionString, true);

				// The copy's snapshot stays at the field defaults, so its copied values already
				// differ from it.
				Result.Operation = Static.Enum.CustomInterfaceOperation.INSERT;
                Result.BackColor = backgroundColor;
                Result.BorderColor = borderColor;
                Result.RadiusFactor = radiusFactor;
                Result.WidthFactor = widthFactor;
                Result.Transparent = transparent;
                Result.RangeState = rangeState;
                Result.Value = _value;
                Result.ValueFrom = valueFrom;
                Result.ValueTo = valueTo;
                Result.ValueFromIncluded = valueFromIncluded;
                Result.ValueToIncluded = valueToIncluded;

                // From here on, private fields of the copy are assigned directly instead of
                // through properties. This is allowed because the code is inside the same class,
                // and the effect is the same since the setters only store the value.
                Result.fontName = fontName;
                Result.fontSize = fontSize;
                Result.fontColor = fontColor;
                Result.fontBold = fontBold;
                Result.fontItalic = fontItalic;
                Result.fontStrike = fontStrike;
                Result.fontUnderline = fontUnderline;

                Result.sqlColumn = sqlColumn;
                Result.hAlignment = hAlignment;
                Result.vAlignment = vAlignment;
			}
			catch(Exception Ex)
			{
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_VERBOSE,
                        this.GetType().Name,
                        "Duplicate",
                        Ex.Message);
            }
			return Result;
		}

		/// <summary>
		/// Appends one ShapeLayout element, with the layout fields as attributes, to the caller's
		/// open writer. The caller reads the result from that writer, and the returned string is
		/// always "". Id and the parent key are not written.
		/// </summary>
		public string MakeShapeLayoutNode(ref XmlTextWriter xmlWriter,out string ErrorMessage)
		{
			string ShapeLayoutXML = "";
			ErrorMessage = "";
			try
			{
				xmlWriter.WriteStartElement("ShapeLayout");
                xmlWriter.WriteAttributeString("BackgroundColor", backgroundColor);
                xmlWriter.WriteAttributeString("BorderColor", borderColor);
                // Numbers and flags are written with ToString(). Flags therefore appear as "True"
                // or "False", and doubles use the current culture's decimal separator.
                xmlWriter.WriteAttributeString("RadiusFactor", this.radiusFactor.ToString());
                xmlWriter.WriteAttributeString("WidthFactor", this.widthFactor.ToString());
                xmlWriter.WriteAttributeString("Transparent", this.transparent.ToString());
                xmlWriter.WriteAttributeString("RangeState", this.rangeState.ToString());
                xmlWriter.WriteAttributeString("Value", this._value);
                xmlWriter.WriteAttributeString("ValueFrom", this.ValueFrom);
                xmlWriter.WriteAttributeString("ValueTo", this.valueTo);
                xmlWriter.WriteAttributeString("ValueFromIncluded", this.valueFromIncluded.ToString());
                xmlWriter.WriteAttributeString("ValueToIncluded", this.valueToIncluded.ToString());

                xmlWriter.WriteAttributeString("FontName", this.fontName.ToString());
                xmlWriter.WriteAttributeString("FontSize", this.fontSize.ToString());
                xmlWriter.WriteAttributeString("FontColor", this.fontColor.ToString());
                xmlWriter.WriteAttributeString("FontBold", this.fontBold.ToString());
                xmlWriter.WriteAttributeString("FontItalic", this.fontItalic.ToString());
                xmlWriter.WriteAttributeString("FontStrike", this.fontStrike.ToString());
                xmlWriter.WriteAttributeString("FontUnderline", this.fontUnderline.ToString());
                xmlWriter.WriteAttributeString("SQLColumn", this.sqlColumn.ToString());
                xmlWriter.WriteAttributeString("HAlignment", this.hAlignment.ToString());
                xmlWriter.WriteAttributeString("VAlignment", this.vAlignment.ToString());

                xmlWriter.WriteEndElement();

			}
            catch (Exception Ex)
			{
                // If writing fails partway, the element may stay open in the writer. The message
                // comes back through ErrorMessage, and the caller must decide how to recover the
                // writer.
                ErrorMessage = Ex.Message;
            }
			return ShapeLayoutXML;
		}
    }
}
