/*
 * Models one component placed on a custom interface and turns its edits into SQL for
 * CUSTOM_INTERFACE_COMPONENTS and its four child tables. Data comes in through the reader
 * constructor and AddProperty, which fill the fields, the property list and a code-to-value
 * dictionary. UpdatePreviousValues then takes a snapshot of the stored fields so later edits can
 * be found by comparing against it. GetInsertUpdateDeleteQuery switches on Operation: Insert
 * writes the row at once through SaveChanges to get an id and then collects child queries, Update
 * and Copy emit only changed columns, and Delete emits deletes for the child tables and then the
 * row. Removed state images and shape layouts are moved to separate lists so delete queries can
 * still be produced for them, while Duplicate, MakeComponentNode and SetDefaultImagesOnDeviceKind
 * copy the component, export it to XML and image files, or fill its properties from a device kind.
 */
using BIG.Static.Enum;
using System;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;
using static BIG.Shared.Classes.Logger;
using System.Collections.Generic;
using System.Linq;
using BIG.Database.Classes.Web;
using static BIG.Database.Classes.Web.BIGCustomInterfaceAddress;
using BIG.Static;
using System.Xml;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Class BIGComponentGUIDB: represent a GUI component of a CustomInterfaceDB object in the GUI preview and in the COM interface.
    /// </summary> 
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGComponentGUIDB : BIGAbstractClassDB, IBIGComponentGUIDB
    {
        #region Local Variables

        /// <summary>
        /// Only the connection-string constructor and Duplicate set this to Insert; the reader and
        /// logger constructors leave it at the enum's default. Delete sets it to Delete, and a
        /// successful Insert pass in GetInsertUpdateDeleteQuery moves it to Copy so the next call
        /// takes the Update path.
        /// </summary>
        private CustomInterfaceOperation operation;   // Specify the type of operation (insert, update or delete in the database).
        public CustomInterfaceOperation Operation { get { return operation; } set { operation = value; } }

        /// <summary>
        /// IdComponent property of the component.
        /// </summary> 
        private int idComponent = -1;
        /// <summary>
        /// Stays -1 when the IDComponent column is null. SaveChanges writes it in both its INSERT
        /// and its full UPDATE, but the partial UPDATE built in GetInsertUpdateDeleteQuery does not
        /// compare or write it.
        /// </summary>
        public int IdComponent { get { return this.idComponent; } set { idComponent = value; } }

        private int idCustominterface = -1; // The id of the BIG.CustomInterfaceDB that contains this BIG.BIGComponentGUIDB.
        public int IdCustominterface { get { return this.idCustominterface; } set { idCustominterface = value; } }

        /// <summary>
        /// Name property of the component.
        /// </summary>
        private string name = "";
        /// <summary>
        /// Gets and sets the name of the component.
        /// </summary>
        public string Name
        {
            /// <summary>
            /// Get the name of the component.
            /// </summary>
            /// <value>The name of the component.</value>
            get
            {

                // Picks the per-language field by substring, so any language string containing
                // "it" or "en" matches. Anything else falls back to the 1040 field. The setter
                // writes name and both per-language fields; name is what goes into the
                // queries, the trace and the XML.
                if (this.userLanguage.ToLower().Contains("it")) return name1040;
                else if (this.userLanguage.ToLower().Contains("en")) return name1033;
                else return name1040;
            }
            /// <summary>
            /// Set the name of the component.
            /// </summary>
            set { name = value; name1040 = value; name1033 = value; }
        }

        /// <summary>
        /// The setter runs the value through Conversion.DelphiValueToString, but the reader
        /// constructor assigns the field directly, so text loaded from CustomName skips that
        /// conversion.
        /// </summary>
        private string customName = "";
        /// <summary>
        /// CustomName property of the component.
        /// </summary> 
        public string CustomName { get { return customName; } set { customName = BIG.Static.Conversion.DelphiValueToString(value); } }


        /// <summary>
        /// Written as "True"/"False" text by SaveChanges but as 0 or 1 by the partial UPDATE in
        /// GetInsertUpdateDeleteQuery.
        /// </summary>
        private bool visible;
        /// <summary>
        /// Visible property of the component.
        /// </summary> 
        public bool Visible { get { return this.visible; } set { visible = value; } }

        /// <summary>
        /// Keeps -1 when Z_INDEX is null; it is written to SQL unquoted in every statement.
        /// </summary>
        private int zIndex = -1;
        /// <summary>
        /// ZIndex property of the component.
        /// </summary> 
        public int ZIndex { get { return this.zIndex; } set { zIndex = value; } }

        /// <summary>
        /// Duplicate copies this by writing the field of the new object directly rather than going
        /// through the property.
        /// </summary>
        private bool mobileVisualization;
        /// <summary>
        /// MobileVisualization property of the component.
        /// </summary> 
        public bool MobileVisualization { get { return this.mobileVisualization; } set { mobileVisualization = value; } }

        /// <summary>
        /// BIG.BIGComponentGUIPropertyDB collection of the component.
        /// </summary> 
        private List<BIGComponentGUIPropertyDB> properties;
        /// <summary>
        /// BIG.BIGComponentGUIStateImageDB collection of the component.
        /// </summary> 
        private List<BIGComponentGUIStateImageDB> stateImages;
        /// <summary>
        /// BIG.BIGComponentGUIStateImageDB collection of deleted images (for manage the delete operation).
        /// </summary> 
        private List<BIGComponentGUIStateImageDB> deletedStateImages;
        /// <summary>
        /// ReadOnly property of the component.
        /// </summary> 
        private bool readOnly;
        /// <summary>
        /// Not compared with a snapshot, written to SQL or exported to XML by any method here.
        /// </summary>
        public bool ReadOnly { get { return this.readOnly; } set { readOnly = value; } }
        /// <summary>
        /// BIG.Database.Classes.Web.BIGCustomInterfaceAddress StateAddress property of the component.
        /// </summary> 
        private BIGCustomInterfaceAddress stateAddress;
        /// <summary>
        /// Only stored and returned here; none of the query, copy or export methods read it.
        /// </summary>
        public BIGCustomInterfaceAddress StateAddress { get { return stateAddress; } set { stateAddress = value; } }
        /// <summary>
        /// BIG.Database.Classes.Web.BIGCustomInterfaceAddress CommandAddress property of the component.
        /// </summary> 
        private BIGCustomInterfaceAddress commandAddress;
        /// <summary>
        /// Like StateAddress, this is only stored and returned; nothing here reads it.
        /// </summary>
        public BIGCustomInterfaceAddress CommandAddress { get { return commandAddress; } set { commandAddress = value; } }
        /// <summary>
        /// BIG.BIGComponentGUIPropertyDB collection (in KeyName/KeyValue format) of the component.
        /// </summary> 
        private Dictionary<string, string> propertiesCodeValue;

        /// <summary>
        /// Read from ComponentCode and exported as the ComponentCode XML attribute, but no INSERT
        /// or UPDATE built here includes it.
        /// </summary>
        private string code = "";
        /// <summary>
        /// Code property of the component.
        /// </summary> 
        public string Code { get { return code; } set { code = value; } }

        /// <summary>
        /// Filled from ComponentName1040 by the reader constructor and overwritten by the Name
        /// setter; the Name getter returns it for languages containing "it" and for any language
        /// matching neither "it" nor "en".
        /// </summary>
        private string name1040 = "";

        /// <summary>
        /// Filled from ComponentName1033 and returned by the Name getter only when the lower-cased
        /// language contains "en" but not "it".
        /// </summary>
        private string name1033 = "";

        /// <summary>
        /// Same selection as Name, and "it" is tested first, so a language such as "en-IT" becomes
        /// "en-it" and returns the 1040 text rather than the 1033 text.
        /// </summary>
        public string Description { get {
                if (this.userLanguage.ToLower().Contains("it")) return description1040;
                else if (this.userLanguage.ToLower().Contains("en")) return description1033;
                else return description1040;
            } }
        /// <summary>
        /// Read only by the Description getter; nothing in this class assigns it, so it keeps its
        /// initial empty string unless set elsewhere.
        /// </summary>
        private string description1040 = "";

        private string description1033 = "";

        /// <summary>
        /// The setter replaces the list without rebuilding propertiesCodeValue, so
        /// PropertyValueByCode keeps returning the values that were added before.
        /// GetInsertUpdateDeleteQuery and MakeComponentNode index this list without a null check,
        /// so it has to be set before they run; otherwise the exception is caught and logged, and
        /// the remaining work is skipped.
        /// </summary>
        public List<BIGComponentGUIPropertyDB> Properties {
            get
            {
                return properties;
            }
            set
            {
                properties = value;
            }
        }
        /// <summary>
        /// The setter does not stamp IdCustominterfaceComponent on the items, unlike AddStateImage,
        /// and on the Update and Copy paths state images are not re-stamped either, so they keep
        /// whatever id they already carry.
        /// </summary>
        public List<BIGComponentGUIStateImageDB> StateImages
        {
            get
            {
                return stateImages;
            }
            set
            {
                stateImages = value;
            }
        }

        /// <summary>
        /// Child layouts; GetInsertUpdateDeleteQuery stamps each one with this component's id
        /// before asking it for its own query.
        /// </summary>
        private List<BIGComponentGUIShapeLayoutDB> shapeLayouts;
        /// <summary>
        /// Filled by RemoveShapeLayout; GetInsertUpdateDeleteQuery forces each entry to Delete
        /// before it builds its query, whatever operation the entry had.
        /// </summary>
        private List<BIGComponentGUIShapeLayoutDB> deletedShapeLayouts;
        public List<BIGComponentGUIShapeLayoutDB> ShapeLayouts
        {
            get
            {
                return shapeLayouts;
            }
            set
            {
                shapeLayouts = value;
            }
        }

        /// <summary>
        /// Child chart series; both the Insert and the Update/Copy paths stamp each one with this
        /// component's id, which is why AddChartSerie does not do it.
        /// </summary>
        private List<BIGComponentGUIChartSerieDB> chartSeries;
        /// <summary>
        /// Read by GetInsertUpdateDeleteQuery, which forces each entry to Delete; no method in this
        /// class adds to it.
        /// </summary>
        private List<BIGComponentGUIChartSerieDB> deletedChartSeries;
        public List<BIGComponentGUIChartSerieDB> ChartSeries {
            get { return chartSeries; }
            set { chartSeries = value; }
        }

        /// <summary>
        /// The previous_ fields form a snapshot of the persisted columns, taken by
        /// UpdatePreviousValues. GetSaveChangesTraceNotes and the partial UPDATE compare the
        /// current values against them to decide what changed.
        /// </summary>
        bool previous_visible;
        int previous_idComponent = -1;
        int previous_idCustominterface = -1;
        string previous_name = "";
        string previous_customName = "";
        int previous_zIndex = -1;
        bool previous_mobileVisualization;

        /// <summary>
        /// If ShowGroups = FALSE show properties without groups.
        /// </summary> 
        private bool showGroups;
        #endregion

        /// <summary>
        /// The setter converts the value and pushes it to every loaded property, but not to state
        /// images, layouts or chart series. It also leaves the name field alone, even though the
        /// reader constructor chose that field from the language.
        /// </summary>
        public string UserLanguage
        {
            get { return this.userLanguage; }
            set {
                this.userLanguage = BIG.Static.Conversion.DelphiValueToString(value);
                if (this.properties != null && this.properties.Count>0)
                {
                    for (int i = 0; i < this.properties.Count; i++)
                    {
                        this.properties[i].UserLanguage = this.userLanguage;
                    }
                }
            }
        }

        /// <summary>
        /// With the default empty value, the Name and Description getters fall through to the 1040
        /// fields.
        /// </summary>
        string userLanguage = "";

        /// <summary>
        /// The flag is pushed to every property before List.Sort runs, so the element type's
        /// default comparison sees the new value on all of them. The list is not re-sorted when it
        /// is null or empty.
        /// </summary>
        public bool ShowGroups
        {
            get { return this.showGroups; }
            set
            {
                this.showGroups = value;
                if (this.properties != null && this.properties.Count > 0)
                {

                    for (int i = 0; i < this.properties.Count; i++)
                    {
                        this.properties[i].ShowGroups = this.showGroups;
                    }
                    this.properties.Sort();
                }
            }
        }

        #region Constructors

        /// <summary>
        /// Leaves every list null and sets no connection string. Operation keeps its default, so
        /// callers must fill these in before saving or building queries.
        /// </summary>
        public BIGComponentGUIDB()
        {
        }

        /// <summary>
        /// This is the only constructor that marks a new component for insertion on its own.
        /// </summary>
        public BIGComponentGUIDB(String DBConnectionString, Boolean TraceActive)
            : base(DBConnectionString, TraceActive)
        {
            this.operation = CustomInterfaceOperation.Insert;
        }

        /// <summary>
        /// Does not set Operation; Duplicate uses this constructor and then sets Insert explicitly.
        /// </summary>
        public BIGComponentGUIDB(ref Logger BIGLogger, String DBConnectionString, Boolean TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {

        }

        /// <summary>
        /// BIGComponentGUIDB constructor: the method initialize the BIG.BIGComponentGUIDB from a BIG.CustomInterfaceDB SqlDataReader and take the BIG.CustomInterfaceDB object parent values. 
        /// </summary>
        /// <param name="UserLanguage">The current user language (it or en).</param> 
        /// <param name="ShowGroups">If ShowGroups = FALSE show properties without groups.</param> 
        /// <param name="Reader">The BIG.CustomInterfaceDB SqlDataReader that contains the BIG.BIGComponentGUIDB information.</param>
        /// <param name="BIGLogger">Local logger object.</param>
        /// <param name="DBConnectionString">Database connection string.</param>
        /// <param name="TraceActive">If TraceActive = TRUE enable the DB trace functionality.</param> 
        public BIGComponentGUIDB(string UserLanguage, bool ShowGroups, ref System.Data.SqlClient.SqlDataReader Reader, ref Logger BIGLogger, String DBConnectionString, Boolean TraceActive)
        {
            // Sets the base fields directly, because this constructor chains to the parameterless
            // base constructor and not to one that takes the logger and connection string.
            this.bigLogger = BIGLogger;
            this.connectionString = DBConnectionString;
            this.traceActive = TraceActive;
            // Each nullable column is tested against DBNull before it is converted, so a null
            // leaves the field at its initial value, such as -1 for the ids.
            if (!System.DBNull.Value.Equals(Reader["IDCustomInterfaceComponent"])) id = System.Convert.ToInt32(Reader["IDCustomInterfaceComponent"]);
            if (!System.DBNull.Value.Equals(Reader["IDComponent"])) this.idComponent = System.Convert.ToInt32(Reader["IDComponent"]);
            if (!System.DBNull.Value.Equals(Reader["IDCustomInterface"])) this.idCustominterface = System.Convert.ToInt32(Reader["IDCustomInterface"]);
            // This is an exact comparison, unlike the Contains test in the getter, so "it-IT"
            // stores the 1033 text in name even though Name would then return name1040.
            if (UserLanguage == "it") this.name = System.Convert.ToString(Reader["ComponentName1040"]);
            else this.name = System.Convert.ToString(Reader["ComponentName1033"]);
            // These columns are read without a DBNull test; Convert.ToString turns a DBNull into
            // an empty string.
            this.name1040 = System.Convert.ToString(Reader["ComponentName1040"]);
            this.name1033 = System.Convert.ToString(Reader["ComponentName1033"]);
            if (!System.DBNull.Value.Equals(Reader["ComponentCode"])) this.code = System.Convert.ToString(Reader["ComponentCode"]);
            if (!System.DBNull.Value.Equals(Reader["CustomName"])) this.customName = System.Convert.ToString(Reader["CustomName"]);
            // The column is converted to text first and then read as a bool by
            // Conversion.GetBoolFromObjectValue.
            if (!System.DBNull.Value.Equals(Reader["ComponentVisible"])) this.visible = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["ComponentVisible"].ToString());
            if (!System.DBNull.Value.Equals(Reader["Z_INDEX"])) this.zIndex = System.Convert.ToInt32(Reader["Z_INDEX"]);
            if (!System.DBNull.Value.Equals(Reader["MOBILE_VISUALIZATION"])) mobileVisualization = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["MOBILE_VISUALIZATION"].ToString());
            this.userLanguage = UserLanguage;
            showGroups = ShowGroups;
            // Taking the snapshot last means a freshly loaded component reports no changes, so
            // SaveChanges skips its UPDATE until a field is edited.
            this.UpdatePreviousValues();
        }
        #endregion


        /// <summary>
        /// Called after loading, after a successful SaveChanges, and at the end of every
        /// GetInsertUpdateDeleteQuery. Fields changed before the call stop counting as edits once
        /// it has run.
        /// </summary>
        public override void UpdatePreviousValues() {
            previous_idComponent = idComponent;
            previous_idCustominterface = idCustominterface;
            previous_name = name;
            previous_customName = customName;
            previous_visible = visible;
            previous_zIndex = zIndex;
            previous_mobileVisualization = mobileVisualization;
        }
        /// <summary>
        /// The base class calls this form, which lists only the fields that differ from the
        /// snapshot.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Gets the save changes trace notes.
        /// </summary>
        /// <returns>System.String.</returns>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            // Each block appends a note only when bTraceAll is set or the field differs from its
            // snapshot. An empty result therefore means no tracked field changed, and SaveChanges
            // relies on that to skip its UPDATE.
            string text = "";

            try
            {

                if ((bTraceAll) || (this.previous_idComponent != this.idComponent))
                    this.AddDifferenceToTraceNote("idComponent", this.previous_idComponent, this.idComponent, ref text);

                if ((bTraceAll) || (this.previous_idCustominterface != this.idCustominterface))
                    this.AddDifferenceToTraceNote("idCustominterface", this.previous_idCustominterface, this.idCustominterface, ref text);

                if ((bTraceAll) || (this.previous_name != this.name))
                    this.AddDifferenceToTraceNote("name", this.previous_name, this.name, ref text);

                if ((bTraceAll) || (this.previous_customName != this.customName))
                    this.AddDifferenceToTraceNote("customName", this.previous_customName, this.customName, ref text);

                if ((bTraceAll) || (this.previous_visible != this.visible))
                    this.AddDifferenceToTraceNote("_visible", this.previous_visible, this.visible, ref text);

                if ((bTraceAll) || (this.previous_zIndex != this.zIndex))
                    this.AddDifferenceToTraceNote("zIndex", this.previous_zIndex, this.zIndex, ref text);

                if ((bTraceAll) || (this.previous_mobileVisualization != this.mobileVisualization))
                    this.AddDifferenceToTraceNote("mobileVisualization", this.previous_mobileVisualization, this.mobileVisualization, ref text);

            }
            catch (Exception ex)
            {
                // On an exception the notes gathered so far are still returned, so the text may be
                // partial.
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return text;
        }


        /// <summary>
        /// Get a CUSTOM_INTERFACE_COMPONENTS insert or update or delete query.
        /// </summary>
        /// <param name="CurrentUsernameEdit">User name of the device that made the push (for editing)</param> 
        public string GetInsertUpdateDeleteQuery(string CurrentUsernameEdit)
        {

            // Statements are appended one after another, each ending in "; ", and the whole batch
            // is returned for the caller to run. It is empty when nothing changed or when an
            // exception is caught.
            string text = "";
            try
            {
                string textUpdCustomInterface;
                // Insert is the only branch that touches the database here, through SaveChanges;
                // Update, Copy and Delete only build text.
                switch (this.operation)
                {
                    // The component row has to exist before its children, because every child
                    // query takes the new id stamped on it below.
                    case CustomInterfaceOperation.Insert:

                        // When SaveChanges fails, no child queries are produced and the operation
                        // stays Insert.
                        if (this.SaveChanges(CurrentUsernameEdit))
                        {

                            // Properties are stamped and queried without a null test, unlike the
                            // other child lists; a null list throws and the catch below logs it.
                            for (int i = 0; i < this.properties.Count; i++)
                            {
                                this.properties[i].IdCustominterfaceComponent = this.id;
                                text += this.properties[i].GetInsertUpdateDeleteQuery(CurrentUsernameEdit);
                            }

                            if (this.shapeLayouts != null) {
                                for (int i = 0; i < this.shapeLayouts.Count; i++)
                                {
                                    this.shapeLayouts[i].IdCustominterfaceComponent = this.id;
                                    text += this.shapeLayouts[i].GetInsertUpdateDeleteQuery(CurrentUsernameEdit);
                                }
                            }

                            if (this.deletedShapeLayouts != null) {
                                for (int i = 0; i < this.deletedShapeLayouts.Count; i++)
                                {
                                    // Forced to Delete no matter what operation the layout had
                                    // when it was removed.
                                    this.deletedShapeLayouts[i].Operation = CustomInterfaceOperation.Delete;
                                    text += this.deletedShapeLayouts[i].GetInsertUpdateDeleteQuery(CurrentUsernameEdit);
                                }
                            }


                            if (this.stateImages != null)
                            {

                                for (int i = 0; i < this.stateImages.Count; i++)
                                {
                                    this.stateImages[i].IdCustominterfaceComponent = this.id;
                                    text += this.stateImages[i].GetInsertUpdateDeleteQuery(CurrentUsernameEdit);
                                }
                            }
                            if (this.deletedStateImages != null) {
                                for (int i = 0; i < this.deletedStateImages.Count; i++)
                                {
                                    this.deletedStateImages[i].Operation = CustomInterfaceOperation.Delete;
                                    text += this.deletedStateImages[i].GetInsertUpdateDeleteQuery(CurrentUsernameEdit);
                                }
                            }
                            if (this.chartSeries != null) {
                                for (int i = 0; i < this.chartSeries.Count; i++)
                                {
                                    this.chartSeries[i].IdCustominterfaceComponent = this.id;
                                    text += this.chartSeries[i].GetInsertUpdateDeleteQuery(CurrentUsernameEdit);
                                }
                            }
                            if (this.deletedChartSeries != null) {
                                for (int i = 0; i < this.deletedChartSeries.Count; i++)
                                {
                                    this.deletedChartSeries[i].Operation = CustomInterfaceOperation.Delete;
                                    text += this.deletedChartSeries[i].GetInsertUpdateDeleteQuery(CurrentUsernameEdit);
                                }
                            }

                            // Moving to Copy makes a second call take the Update path instead of
                            // inserting the row again.
                            this.operation = CustomInterfaceOperation.Copy;
                        }

                        break;

                    // Copy and Update share one path: children first, then a component UPDATE
                    // holding only the changed columns.
                    case CustomInterfaceOperation.Copy:
                    case CustomInterfaceOperation.Update:

                        // Collects "COLUMN = value, " pieces for the changed fields only.
                        textUpdCustomInterface = "";

                        //proprieta Abstract
                        for (int i = 0; i < this.properties.Count; i++) {
                            this.properties[i].IdCustominterfaceComponent = this.id;
                            text += this.properties[i].GetInsertUpdateDeleteQuery(CurrentUsernameEdit);
                        }

                        //layout abstract
                        if (this.shapeLayouts != null) {
                            for (int i = 0; i < this.shapeLayouts.Count; i++)
                            {
                                this.shapeLayouts[i].IdCustominterfaceComponent = this.id;
                                text += this.shapeLayouts[i].GetInsertUpdateDeleteQuery(CurrentUsernameEdit);
                            }
                        }
                        //chart series abstract
                        if (this.chartSeries != null)
                        {
                            for (int i = 0; i < this.chartSeries.Count; i++)
                            {
                                this.chartSeries[i].IdCustominterfaceComponent = this.id;
                                text += this.chartSeries[i].GetInsertUpdateDeleteQuery(CurrentUsernameEdit);
                            }
                        }

                        //delete chart series
                        if (this.deletedChartSeries != null)
                        {
                            for (int i = 0; i < this.deletedChartSeries.Count; i++)
                            {
                                this.deletedChartSeries[i].Operation = CustomInterfaceOperation.Delete;
                                text += this.deletedChartSeries[i].GetInsertUpdateDeleteQuery(CurrentUsernameEdit);
                            }
                        }

                        //deletedshapes
                        if (this.deletedShapeLayouts != null) {
                            for (int i = 0; i < this.deletedShapeLayouts.Count; i++)
                            {
                                this.deletedShapeLayouts[i].Operation = CustomInterfaceOperation.Delete;
                                text += this.deletedShapeLayouts[i].GetInsertUpdateDeleteQuery(CurrentUsernameEdit);
                            }
                        }
                        if (this.stateImages != null)
                        {

                            for (int i = 0; i < this.stateImages.Count; i++)
                            {
                                // Unlike the Insert path, state images are not re-stamped here;
                                // they keep the id set by AddStateImage or by an earlier Insert
                                // pass.
                                text += this.stateImages[i].GetInsertUpdateDeleteQuery(CurrentUsernameEdit);
                            }
                        }
                        if (this.deletedStateImages != null)
                        {
                            for (int i = 0; i < this.deletedStateImages.Count; i++)
                            {
                                this.deletedStateImages[i].Operation = CustomInterfaceOperation.Delete;
                                text += this.deletedStateImages[i].GetInsertUpdateDeleteQuery(CurrentUsernameEdit);
                            }
                        }

                        // Only name, custom name, visibility, z-index and the mobile flag are
                        // compared here. Changes to IdComponent or IdCustominterface produce no
                        // SQL on this path.
                        if (this.previous_name != this.name) textUpdCustomInterface += "NAME = '" + BIG.Static.Conversion.StrToSQL(this.name) + "', ";
                        if (this.previous_customName != this.customName) textUpdCustomInterface += "CUSTOM_NAME = '" + BIG.Static.Conversion.StrToSQL(this.customName) + "', ";
                        // Written as 0 or 1 through Convert.ToInt32, while SaveChanges writes the
                        // same column as "True"/"False".
                        if (this.previous_visible != this.visible) textUpdCustomInterface += "VISIBLE = '" + Convert.ToInt32(this.visible).ToString() + "', ";
                        // Left unquoted because it is an integer.
                        if (this.previous_zIndex != this.zIndex) textUpdCustomInterface += "Z_INDEX = " + this.zIndex.ToString() + ", ";
                        // Written as the text of bool.ToString, "True" or "False".
                        if (this.previous_mobileVisualization != this.mobileVisualization) textUpdCustomInterface += "MOBILE_VISUALIZATION = '" + this.mobileVisualization.ToString() + "', ";


                        if (textUpdCustomInterface != "")
                        {
                            // The Substring drops the trailing ", " of the last piece; for example
                            // "NAME = 'A', Z_INDEX = 3, " becomes "NAME = 'A', Z_INDEX = 3" before
                            // the WHERE clause is added.
                            text += "UPDATE CUSTOM_INTERFACE_COMPONENTS SET " + textUpdCustomInterface.Substring(0, textUpdCustomInterface.Length - 2) + " WHERE ID = " + this.id.ToString() + "; ";

                            // The trace text holds all the child queries gathered so far as well
                            // as this UPDATE, and the notes are computed before the snapshot is
                            // reset below.
                            if (this.traceActive) this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Update, text, this.GetSaveChangesTraceNotes());
                        }

                        break;

                    // The four child tables are cleared before the component row itself, so no
                    // child row is left pointing at a deleted component.
                    case CustomInterfaceOperation.Delete:

                        text += "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_PROPERTIES   WHERE ID_CUSTOMINTERFACE_COMPONENT = " + this.id.ToString() + "; ";
                        text += "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_SHAPELAYOUTS WHERE ID_CUSTOMINTERFACE_COMPONENT = " + this.id.ToString() + "; ";
                        text += "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES  WHERE ID_CUSTOMINTERFACE_COMPONENT = " + this.id.ToString() + "; ";
                        text += "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES WHERE ID_CUSTOMINTERFACE_COMPONENT = " + this.id.ToString() + "; ";
                        text += "DELETE FROM CUSTOM_INTERFACE_COMPONENTS              WHERE ID = " + this.id.ToString() + "; ";

                        // bTraceAll = true records every field, because the whole row is being
                        // removed.
                        if (this.traceActive) this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Delete, text, "Removed record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                        break;
                }

                if (this.bigLogger != null) this.bigLogger.Log(1, "queryUpdate" + text);

                // Runs on every path that gets this far, including an Insert whose SaveChanges
                // failed, so the current values become the new baseline.
                this.UpdatePreviousValues();

            }
            catch (Exception ex)
            {
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "GetInsertUpdateDeleteQuery", ex.Message);
            }
            return text;
        }

        /// <summary>
        /// Labels the trace entries written by SaveTrace for this table.
        /// </summary>
        protected override void SetTraceDetails()
        {
            this.traceArea = BlackBox.Area.DataAccess;
            this.traceSection = BlackBox.Section.CustomInterfaceComponentGUI;
            this.traceCategory = BlackBox.Category.Light; 
            this.traceSubCategory = BlackBox.SubCategory.None;
            this.traceTableName = "CUSTOM_INTERFACE_COMPONENTS";
        }

        /// <summary>
        /// The stored name, not the language-dependent Name, is used as the trace keyword.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return this.name;
        }

        /// <summary>
        /// BIGComponentGUIDB: Save the current state of the Guicomponent record to the database table CUSTOM_INTERFACE_COMPONENTS.
        /// </summary>
        /// <param name="CurrentUsernameEdit">User name of the device that made the push (for editing)</param>
        /// <param name="ExceptionMessage">Exception message if occurs.</param>
        /// <returns>BOOL - True if the record is saved correctly; False otherwise.</returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out String ExceptionMessage)
        {
            // Stays false on any exception and whenever the UPDATE affects no rows.
            Boolean returnValue = false;

            // A new connection is opened for every call and closed in the finally block.
            System.Data.SqlClient.SqlConnection _newConnection = new System.Data.SqlClient.SqlConnection(); ;

            ExceptionMessage = "";

            try
            {
                _newConnection.ConnectionString = this.connectionString;
                System.Data.SqlClient.SqlCommand _queryCommand = new System.Data.SqlClient.SqlCommand();
                _queryCommand.Connection = _newConnection;
                _queryCommand.CommandType = System.Data.CommandType.Text;
                _newConnection.Open();

                // A negative id means the row has not been stored yet; the reader constructor sets
                // id only when IDCustomInterfaceComponent is not null.
                if (this.id < 0)    // INSERT
                {

                    // NOCOUNT suppresses the row-count message, and ExecuteScalar reads the single
                    // value of the trailing SELECT, where SCOPE_IDENTITY returns the identity
                    // generated by this batch's INSERT.
                    _queryCommand.CommandText = "SET NOCOUNT ON; "
                                                + "INSERT INTO CUSTOM_INTERFACE_COMPONENTS (ID_COMPONENT,ID_CUSTOMINTERFACE,NAME,CUSTOM_NAME,VISIBLE,Z_INDEX,MOBILE_VISUALIZATION, USERNAME, TIMESTAMP) "
                                                + "values (" + this.idComponent.ToString() + "," + this.idCustominterface.ToString() + ",'" + BIG.Static.Conversion.StrToSQL(this.name) + "','" + BIG.Static.Conversion.StrToSQL(this.customName) + "','" + this.visible.ToString() + "'," + this.zIndex.ToString() + ",'" + this.mobileVisualization.ToString() + "',@USERNAME,GETDATE());"
                                                + "SELECT SCOPE_IDENTITY() AS ANAID;";
                    // Only the user name is passed as a parameter; a null user becomes an empty
                    // string.
                    _queryCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                    if (this.bigLogger != null) this.bigLogger.Log(99, "queryUpdate: SaveChanges BIGcomponentGUIDB: " + _queryCommand.CommandText);
                    // Storing the new id here is what lets GetInsertUpdateDeleteQuery stamp it on
                    // the children right after.
                    this.id = Convert.ToInt32(_queryCommand.ExecuteScalar());

                    if (this.traceActive) this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Insert, _queryCommand.CommandText, "New record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                    returnValue = true;
                }
                else {              // UPDATE

                    // An empty note means no tracked field differs from the snapshot, so no UPDATE
                    // is sent.
                    var SaveChangesTraceNote = this.GetSaveChangesTraceNotes();

                    if (SaveChangesTraceNote.Length > 0)
                    {
                        // The WHERE clause also matches on the timestamp value known to this
                        // object, so the UPDATE touches no row if that value no longer matches the
                        // stored one. A MinValue timestamp matches a NULL column instead, and the
                        // statement itself does not change TIMESTAMP.
                        string timeStampStr = "TIMESTAMP=" + Conversion.DateTimeToSQL(this.TimeStamp);

                        if (timeStamp == DateTime.MinValue)
                            timeStampStr = "TIMESTAMP IS NULL";

                        _queryCommand.CommandText = "UPDATE CUSTOM_INTERFACE_COMPONENTS SET "
                                            + "ID_COMPONENT = " + this.idComponent.ToString() + ","
                                            + "ID_CUSTOMINTERFACE = " + this.idCustominterface.ToString() + ","
                                            + "NAME = '" + BIG.Static.Conversion.StrToSQL(this.name) + "',"
                                            + "CUSTOM_NAME = '" + BIG.Static.Conversion.StrToSQL(this.customName) + "',"
                                            + "VISIBLE = '" + this.visible.ToString() + "',"
                                            + "Z_INDEX = " + this.zIndex.ToString() + ", " 
                                            + "MOBILE_VISUALIZATION = '" + this.mobileVisualization.ToString() + "' "
                                            + " WHERE "+ timeStampStr + " AND ID=" + this.ID.ToString();

                        if (this.bigLogger != null) this.bigLogger.Log(99, "queryUpdate: SaveChanges BIGcomponentGUIDB: " + _queryCommand.CommandText);

                        // Zero affected rows, such as a timestamp mismatch or a missing id, gives
                        // false; the snapshot is then kept, so the same changes are still pending.
                        returnValue = _queryCommand.ExecuteNonQuery() > 0;

                        if (this.traceActive) this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Update, _queryCommand.CommandText, SaveChangesTraceNote);

                        if (returnValue) returnValue = true;
                    }
                    else 
                    {
                        // No changes counts as success, and the snapshot is refreshed below
                        // without any SQL being run.
                        returnValue = true;
                    }
                }

                // Reached only without an exception; skipped when the UPDATE affected zero rows.
                if (returnValue) this.UpdatePreviousValues();

            } catch (Exception ex)
            {
                // The exception message is returned to the caller through ExceptionMessage as well
                // as logged.
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                returnValue = false;
            } finally
            {

                // Closes the connection on success and failure alike, but only if it was actually
                // opened.
                if (_newConnection != null)
                    if (_newConnection.State != System.Data.ConnectionState.Closed) _newConnection.Close();
            }

            return returnValue;
        }

        /// <summary>
        /// BIGComponentGUIDB: Mark the Guicomponent record for deletion from the database table CUSTOM_INTERFACE_COMPONENTS.
        /// </summary>
        /// <param name="CurrentUsernameEdit">User name of the device that made the push (for editing)</param>
        /// <returns>BOOL - Always True.</returns>
        public override bool Delete(String CurrentUsernameEdit)
        {
            // Only marks the component; the DELETE statements are produced by the next
            // GetInsertUpdateDeleteQuery call.
            this.operation = CustomInterfaceOperation.Delete;

            return true;
        }


        /// <summary>
        /// BIGComponentGUIDB: duplicate a component (and its properties). If ChangeMethod = "NO" keep the value otherwise change the method.
        /// </summary>
        /// <value>ChangeMethod = method change value: "AddressFormat$xx$Value1$&$Value2", with more entries separated by "$#$".
        /// AddressFormat is the numeric value of BIG.Static.Enum.AddressFormat.
        /// </value> 
        public BIGComponentGUIDB Duplicate(String ChangeMethod)
        {

            // Parses the text form into the dictionary overload's input. An item such as
            // "3$xx$a$&$b" maps (AddressFormat)3 to ["a", "b"], and a later item with the same
            // number overwrites an earlier one.
            try
            {
                Dictionary<AddressFormat, string[]> changeDictionary = new Dictionary<AddressFormat, string[]>();
                // "NO" leaves the dictionary empty, so the addresses are copied unchanged.
                if (ChangeMethod != "NO")
                {
                    string[] items;
                    foreach (var item in ChangeMethod.Split(new string[] { "$#$" }, StringSplitOptions.None))
                    {
                        items = item.Split(new string[] { "$xx$" }, StringSplitOptions.None);
                        // An item without "$xx$" has no items[1] and throws; the catch logs it and
                        // the method returns null.
                        changeDictionary[(AddressFormat)Convert.ToInt32(items[0])] = items[1].Split(new string[] { "$&$" }, StringSplitOptions.None);
                    }
                }

                return this.Duplicate(changeDictionary);
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "Duplicate", ex.Message);
            }

            return null;
        }

        /// <summary>
        /// BIGComponentGUIDB: duplicate a component (and its properties), changing the addresses with the given change values.
        /// </summary>
        /// <value>ChangeMethod = method change value: new Dictionary with keys and values:
        /// Example:
        /// Dictionary<BIG.Static.Enum.AddressFormat, string[]> ChangeMethod;
        /// ChangeMethod.Add(BIG.Static.Enum.AddressFormat.Command, new string[]{"Folder$#$NewFolder", "File$#$NewFile"});
        /// </value> 
        public BIGComponentGUIDB Duplicate(Dictionary<AddressFormat, string[]> ChangeMethod)
        {


            // Stays null if the constructor throws; after that, the partly filled copy is returned
            // even when a later step throws.
            BIGComponentGUIDB _ComponentGUIDB = null;

            try
            {

                // The copy always has tracing on, whatever this component's own setting is.
                _ComponentGUIDB = new BIGComponentGUIDB(ref this.bigLogger, this.connectionString, true);


                // IdCustominterface, the id and the language are not copied: IdCustominterface
                // stays -1 and the language stays empty, so the caller must attach the copy to an
                // interface before saving it.
                _ComponentGUIDB.Operation = CustomInterfaceOperation.Insert;
                _ComponentGUIDB.IdComponent = this.idComponent;
                _ComponentGUIDB.Name = this.name;
                _ComponentGUIDB.CustomName = this.customName;
                _ComponentGUIDB.Code = this.code;
                _ComponentGUIDB.Visible = this.visible;
                _ComponentGUIDB.ZIndex = this.zIndex;
                _ComponentGUIDB.mobileVisualization = this.mobileVisualization;
                _ComponentGUIDB.Properties = new List<BIGComponentGUIPropertyDB>();
                _ComponentGUIDB.propertiesCodeValue = new Dictionary<string, string>();
                _ComponentGUIDB.ShapeLayouts = new List<BIGComponentGUIShapeLayoutDB>();
                _ComponentGUIDB.StateImages = new List<BIGComponentGUIStateImageDB>();
                _ComponentGUIDB.ChartSeries = new List<BIGComponentGUIChartSerieDB>();

                if (this.properties != null) {
                    for (int i = 0; i < this.properties.Count; i++)
                    {
                        // Each child is copied through its own Duplicate, so edits to the copy do
                        // not touch this component's lists.
                        _ComponentGUIDB.Properties.Add(this.properties[i].Duplicate());
                        // The dictionary is rebuilt from the list, and a repeated code keeps its
                        // last value, while AddProperty keeps the first.
                        _ComponentGUIDB.propertiesCodeValue[this.properties[i].Code] = this.properties[i].Value;
                    }
                }

                if (this.shapeLayouts != null)
                {
                    for (int i = 0; i < this.shapeLayouts.Count; i++)
                    {
                        _ComponentGUIDB.ShapeLayouts.Add(this.shapeLayouts[i].Duplicate());
                    }
                }

                if (this.stateImages != null) {
                    for (int i = 0; i < this.stateImages.Count; i++)
                    {
                        _ComponentGUIDB.StateImages.Add(this.stateImages[i].Duplicate());
                    }
                }

                if (this.chartSeries != null)
                {
                    for (int i = 0; i < this.chartSeries.Count; i++)
                    {
                        _ComponentGUIDB.ChartSeries.Add(this.chartSeries[i].Duplicate());
                    }
                }

                // The new address is computed from this component's stored value and written to
                // both the property list and the dictionary of the copy; the error text from the
                // helper is not used.
                if (_ComponentGUIDB.propertiesCodeValue.ContainsKey("AddressCommand"))
                {
                    String errorString;
                    _ComponentGUIDB.SetPropertyValueByPropertyCode("AddressCommand", BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(this.PropertyValueByCode("AddressCommand"), ChangeMethod, out errorString));
                }

                if (_ComponentGUIDB.propertiesCodeValue.ContainsKey("AddressState"))
                {
                    String errorString;
                    _ComponentGUIDB.SetPropertyValueByPropertyCode("AddressState", BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(this.PropertyValueByCode("AddressState"), ChangeMethod, out errorString));
                }


            }
            catch (Exception ex)
            {
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "Duplicate", ex.Message);
            }


            return _ComponentGUIDB;
        }

        #region Property Methods
        /// <summary>
        /// Get a BIGComponentGUIPropertyDB element count
        /// </summary>
        /// <returns>Int - BIGComponentGUIPropertyDB element count.</returns>
        public int PropertiesCount
        {
            get
            {
                // Returns 0 for a null list, so COM callers can loop without testing for null
                // first.
                if (this.properties != null) return this.properties.Count();
                else return 0;
            }
        }

        /// <summary>
        /// Add a BIGComponentGUIPropertyDB element.
        /// </summary>
        /// <returns>void.</returns>
        public void AddProperty(ref System.Data.SqlClient.SqlDataReader Reader, ref Logger BIGLogger, String DBConnectionString, Boolean TraceActive)
        {
            // Both the property and the dictionary entry come from the same reader row the caller
            // is positioned on.
            try
            {
                if (this.properties == null) this.properties = new List<BIGComponentGUIPropertyDB>();
                this.properties.Add(new BIGComponentGUIPropertyDB(this.userLanguage, this.showGroups, ref Reader, ref BIGLogger, DBConnectionString, TraceActive));

                if (this.propertiesCodeValue == null) this.propertiesCodeValue = new Dictionary<string, string>();
                // For a repeated code the dictionary keeps the first value it saw, while the list
                // keeps every property.
                if (!this.propertiesCodeValue.ContainsKey(this.properties[this.properties.Count - 1].Code))
                    this.propertiesCodeValue.Add(this.properties[this.properties.Count - 1].Code, this.properties[this.properties.Count - 1].Value);
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "AddProperty", ex.Message);
            }
        }

        /// <summary>
        /// BIGComponentGUIPropertyDB: Get a BIGComponentGUIPropertyDB element by index.
        /// </summary>
        /// <param name="Index">The index of the property to get.</param>
        /// <returns>BIGComponentGUIPropertyDB element.</returns>
        public BIGComponentGUIPropertyDB PropertyByIndex(int Index)
        {
            // Only the upper bound is checked; a negative index throws
            // ArgumentOutOfRangeException, which the caller receives.
            if ((this.properties != null) && (Index < this.properties.Count)) return this.properties[Index];
            return null;
        }

        /// <summary>
        /// BIGComponentGUIPropertyDB: Get a BIGComponentGUIPropertyDB element by code.
        /// </summary>
        /// <param name="Code">The code of the property to get.</param>
        /// <returns>BIGComponentGUIPropertyDB element.</returns>
        public BIGComponentGUIPropertyDB PropertyByCode(String Code)
        {
            if (this.properties != null)
            {
                // Returns the first property whose Code equals the argument under ordinal,
                // case-sensitive string equality.
                int index = this.properties.FindIndex(property => property.Code == Code);
                if (index > -1) return this.properties[index];
                return null;
            }

            return null;
        }
        /// <summary>
        /// Reads only the dictionary, not the property list. An unknown code gives "", and a null
        /// dictionary throws inside the try, which is logged and also gives "".
        /// </summary>
        public String PropertyValueByCode(String Code)
        {
            try
            {
                if (this.propertiesCodeValue.ContainsKey(Code))
                    return this.propertiesCodeValue[Code];
                else return "";
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "PropertyValueByCode", ex.Message);
            }
            return "";
        }

        /// <summary>
        /// Updates the dictionary only; the property objects, and therefore the queries and XML
        /// built from them, keep their old value.
        /// </summary>
        public void SetPropertyValueByCode(String Code, String Value)
        {
            try
            {
                this.propertiesCodeValue[Code] = Value;


            }
            catch (Exception ex)
            {
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "SetPropertyValueByCode", ex.Message);
            }
        }

        /// <summary>
        /// The list entry receives the value with CDATA markers removed, while the dictionary keeps
        /// the raw text; for example "&lt;![CDATA[x]]&gt;" stores "x" in the property and the full
        /// string in the dictionary.
        /// </summary>
        public void SetPropertyValueByPropertyCode(String PropertyCode, String Value)
        {
            try
            {

                if ((this.properties != null) && (this.properties.Count > 0))
                {
                    int index = this.properties.FindIndex(property => property.Code == PropertyCode);
                    if (index > -1) this.properties[index].Value = Value.Replace("<![CDATA[", "").Replace("]]>", "");
                }

                // The dictionary entry is created or overwritten even when no property with that
                // code exists in the list.
                if (this.propertiesCodeValue == null) this.propertiesCodeValue = new Dictionary<string, string>();
                this.propertiesCodeValue[PropertyCode] = Value;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "SetPropertyValueByPropertyCode", ex.Message);
            }
        }
        #endregion

        #region StateImages Methods

        /// <summary>
        /// BIGComponentGUIStateImageDB: Add a BIGComponentGUIStateImageDB element.
        /// </summary>
        /// <returns>void.</returns>
        public void AddStateImage(BIGComponentGUIStateImageDB StateImage)
        {
            // The component's current ID is stamped at once; for a component not yet inserted, the
            // Insert path of GetInsertUpdateDeleteQuery stamps it again after the row is created.
            StateImage.IdCustominterfaceComponent = this.ID;
            if (this.stateImages == null) this.stateImages = new List<BIGComponentGUIStateImageDB>();
            this.stateImages.Add(StateImage);
        }

        /// <summary>
        /// BIGComponentGUIStateImageDB: Remove a BIGComponentGUIStateImageDB at a specified position.
        /// </summary>
        /// <param name="Index">The index of the BIGComponentGUIStateImageDB element to remove.</param>
        /// <returns>void.</returns>
        public void RemoveStateImage(int Index)
        {
            // The image is moved rather than dropped, so GetInsertUpdateDeleteQuery can still emit
            // its delete. An index out of range throws to the caller.
            if (this.deletedStateImages == null) this.deletedStateImages = new List<BIGComponentGUIStateImageDB>();
            if (this.stateImages != null)
            {
                this.deletedStateImages.Add(this.stateImages[Index]);
                this.stateImages.RemoveAt(Index);
            }
        }

        /// <summary>
        /// BIGComponentGUIStateImageDB: Get a BIGComponentGUIStateImageDB element count
        /// </summary>
        /// <returns>Int - BIGComponentGUIStateImageDB element count.</returns>
        public int StateImagesCount
        {
            get
            {
                if (this.stateImages != null)
                    return this.stateImages.Count();
                else return 0;
            }
        }

        /// <summary>
        /// BIGComponentGUIStateImageDB: Get a BIGComponentGUIStateImageDB element by index.
        /// </summary>
        /// <param name="Index">The index of the BIGComponentGUIStateImageDB element to get.</param>
        /// <returns>BIGComponentGUIStateImageDB element.</returns>
        public BIGComponentGUIStateImageDB StateImageByIndex(int Index)
        {
            // Only the upper bound is checked, so a negative index throws.
            if ((this.stateImages != null) && (Index < this.stateImages.Count)) return this.stateImages[Index];
            return null;
        }

        /// <summary>
        /// BIGComponentGUIStateImageDB: Replace the BIGComponentGUIStateImageDB element at a specified position.
        /// </summary>
        /// <returns>void.</returns>
        public void SetStateImage(int Index, BIGComponentGUIStateImageDB StateImage)
        {
            // An index past the end is ignored silently instead of adding an item.
            if ((this.stateImages != null) && (Index < this.stateImages.Count))
            {
                this.stateImages[Index] = StateImage;
            }
        }
        #endregion

        #region ShapeLayouts Methods

        /// <summary>
        /// BIGComponentGuiShapeLayoutDB: Add a BIGComponentGuiShapeLayoutDB element.
        /// </summary>
        /// <returns>void.</returns>
        public void AddShapeLayout(BIGComponentGUIShapeLayoutDB ShapeLayout)
        {
            // Same stamping as AddStateImage; the Insert path stamps the layout again with the new
            // id.
            ShapeLayout.IdCustominterfaceComponent = ID;
            if (this.shapeLayouts == null) this.shapeLayouts = new List<BIGComponentGUIShapeLayoutDB>();
            this.shapeLayouts.Add(ShapeLayout);
        }

        /// <summary>
        /// BIGComponentGuiShapeLayoutDB: Remove a BIGComponentGuiShapeLayoutDB at a specified position.
        /// </summary>
        /// <param name="Index">The index of the BIGComponentGuiShapeLayoutDB element to remove.</param>
        /// <returns>void.</returns>
        public void RemoveShapeLayout(int Index)
        {
            // Moves the layout to the deleted list so its delete query is produced later; an index
            // out of range throws.
            if (this.deletedShapeLayouts == null) this.deletedShapeLayouts = new List<BIGComponentGUIShapeLayoutDB>();
            if (this.shapeLayouts != null)
            {
                this.deletedShapeLayouts.Add(this.shapeLayouts[Index]);
                this.shapeLayouts.RemoveAt(Index);
            }
        }

        /// <summary>
        /// BIGComponentGuiShapeLayoutDB: Get a BIGComponentGuiShapeLayoutDB element count
        /// </summary>
        /// <returns>Int - BIGComponentGuiShapeLayoutDB element count.</returns>
        public int ShapeLayoutsCount
        {
            get
            {
                if (this.shapeLayouts != null)
                    return this.shapeLayouts.Count();
                else return 0;
            }
        }

        /// <summary>
        /// BIGComponentGuiShapeLayoutDB: Get a BIGComponentGuiShapeLayoutDB element by index.
        /// </summary>
        /// <param name="Index">The index of the BIGComponentGuiShapeLayoutDB element to get.</param>
        /// <returns>BIGComponentGuiShapeLayoutDB element.</returns>
        public BIGComponentGUIShapeLayoutDB ShapeLayoutByIndex(int Index)
        {
            // Only the upper bound is checked, so a negative index throws.
            if ((this.shapeLayouts != null) && (Index < this.shapeLayouts.Count)) return this.shapeLayouts[Index];
            return null;
        }

        /// <summary>
        /// BIGComponentGuiShapeLayoutDB: Replace the BIGComponentGuiShapeLayoutDB element at a specified position.
        /// </summary>
        /// <returns>void.</returns>
        public void SetShapeLayout(int Index, BIGComponentGUIShapeLayoutDB ShapeLayout)
        {
            // An index past the end is ignored silently.
            if ((this.shapeLayouts != null) && (Index < this.shapeLayouts.Count))
            {
                this.shapeLayouts[Index] = ShapeLayout;
            }
        }

        #endregion

        #region ChartSeries Methods

        /// <summary>
        /// BIGComponentGuiChartSerieDB: Add a BIGComponentGuiChartSerieDB element.
        /// </summary>
        /// <returns>void.</returns>
        public void AddChartSerie(BIGComponentGUIChartSerieDB ChartSerie)
        {
            // No id is stamped here, because both branches of GetInsertUpdateDeleteQuery stamp
            // chart series before building their queries.
            if (this.chartSeries == null) this.chartSeries = new List<BIGComponentGUIChartSerieDB>();
            this.chartSeries.Add(ChartSerie);
        }

        /// <summary>
        /// BIGComponentGuiChartSerieDB: Replace the BIGComponentGuiChartSerieDB element at a specified position.
        /// </summary>
        /// <returns>void.</returns>
        public void SetChartSerie(int Index, BIGComponentGUIChartSerieDB ChartSerie)
        {
            // An index past the end is ignored silently.
            if ((this.chartSeries != null) && (Index < this.chartSeries.Count))
            {
                this.chartSeries[Index] = ChartSerie;
            }
        }

        /// <summary>
        /// BIGComponentGuiChartSerieDB: Get a ChartSeries element count
        /// </summary>
        /// <returns>Int - BIGComponentGuiChartSerieDB element count.</returns>
        public int ChartSeriesCount
        {
            get
            {
                if (this.chartSeries != null)
                    return this.chartSeries.Count();
                else return 0;
            }
        }

        /// <summary>
        /// BIGComponentGuiChartSerieDB: Get a BIGComponentGuiChartSerieDB element by index.
        /// </summary>
        /// <param name="Index">The index of the BIGComponentGuiChartSerieDB element to get.</param>
        /// <returns>BIGComponentGuiChartSerieDB element.</returns>
        public BIGComponentGUIChartSerieDB ChartSerieByIndex(int Index)
        {
            // Only the upper bound is checked, so a negative index throws.
            if ((this.chartSeries != null) && (Index < this.chartSeries.Count)) return this.chartSeries[Index];
            return null;
        }

        #endregion

        /// <summary>
        /// Writes one Component element and exports its referenced images to FilePath\Images. Each
        /// child call overwrites ErrorMessage, so only the last child's message is kept unless an
        /// exception replaces it.
        /// </summary>
        public  string MakeComponentNode(ref System.Xml.XmlTextWriter xmlWriter, String FilePath, out String ErrorMessage)
        {

            string xmlByteStringComponent = "";
            ErrorMessage = "";

            try
            {
                // The four container elements are always written, even when their list is null or
                // empty; the properties list is the only one read without a null test.
                xmlWriter.WriteStartElement("Component");

                xmlWriter.WriteAttributeString("ComponentCode", this.code);
                xmlWriter.WriteAttributeString("Name", this.name);
                xmlWriter.WriteAttributeString("CustomName", this.customName);
                xmlWriter.WriteAttributeString("Visible", this.visible.ToString());
                xmlWriter.WriteAttributeString("ZIndex", this.zIndex.ToString());
                xmlWriter.WriteAttributeString("MobileVisualization", this.mobileVisualization.ToString());

                xmlWriter.WriteStartElement("Properties");
                for (int i = 0; i < this.properties.Count; i++)
                {
                    this.properties[i].MakePropertyNode(ref xmlWriter, out ErrorMessage);
                }
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("ShapeLayouts");
                if(this.shapeLayouts!=null)
                for (int i = 0; i < this.shapeLayouts.Count; i++)
                {
                    this.shapeLayouts[i].MakeShapeLayoutNode(ref xmlWriter, out ErrorMessage);
                }
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("StateImages");
                if (this.stateImages != null)
                    for (int i = 0; i < this.stateImages.Count; i++)
                {
                    this.stateImages[i].MakeStateImageNode(ref xmlWriter, FilePath, out ErrorMessage);
                }
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("ChartSeries");
                if (this.chartSeries != null)
                    for (int i = 0; i < this.chartSeries.Count; i++)
                    {
                        this.chartSeries[i].MakeChartSerieNode(ref xmlWriter, out ErrorMessage);
                    }
                xmlWriter.WriteEndElement();

                // Closes Component before any image work, so a failure while exporting images
                // leaves the XML element complete.
                xmlWriter.WriteEndElement();


                BIGQuery _BIGQuery = new BIGQuery(this.connectionString);
                BIGImageDB _BIGImageDB;

                // The tests run left to right and stop at the first false one; a value that is not
                // a number makes Convert.ToInt32 throw, which skips the remaining images and sets
                // ErrorMessage.
                if (this.propertiesCodeValue.ContainsKey("NormalImage") && (this.propertiesCodeValue["NormalImage"] != "") && (Convert.ToInt32(this.propertiesCodeValue["NormalImage"]) > 0) && (_BIGQuery.GetImageByID(Convert.ToInt32(this.propertiesCodeValue["NormalImage"]), out _BIGImageDB)) && (System.IO.Directory.Exists(FilePath)))
                {
                    if (!System.IO.Directory.Exists(FilePath + "\\Images\\")) System.IO.Directory.CreateDirectory(FilePath + "\\Images\\");

                    // The file name joins the image ID, hash and name with underscores, and an
                    // existing file is not written again, so an image shared by several components
                    // is exported once.
                    string FileNameImageWithPath = FilePath + "\\Images\\" + _BIGImageDB.ID + "_" + _BIGImageDB.HashCode + "_" + _BIGImageDB.Name;
                    if(!System.IO.File.Exists(FileNameImageWithPath))
                        System.IO.File.WriteAllBytes(FileNameImageWithPath,BIG.Static.Conversion.ConvertImageToByte(_BIGImageDB.Image));
                }

                // Same export steps as NormalImage, applied to the PressedImage property.
                if (this.propertiesCodeValue.ContainsKey("PressedImage") && (this.propertiesCodeValue["PressedImage"] != "") && (Convert.ToInt32(this.propertiesCodeValue["PressedImage"]) > 0) && (_BIGQuery.GetImageByID(Convert.ToInt32(this.propertiesCodeValue["PressedImage"]), out _BIGImageDB)) && (System.IO.Directory.Exists(FilePath)))
                {
                    if (!System.IO.Directory.Exists(FilePath + "\\Images\\")) System.IO.Directory.CreateDirectory(FilePath + "\\Images\\");

                    string FileNameImageWithPath = FilePath + "\\Images\\" + _BIGImageDB.ID + "_" + _BIGImageDB.HashCode + "_" + _BIGImageDB.Name;
                    if (!System.IO.File.Exists(FileNameImageWithPath))
                        System.IO.File.WriteAllBytes(FileNameImageWithPath, BIG.Static.Conversion.ConvertImageToByte(_BIGImageDB.Image));
                }
                // Same export steps, applied to the Image property.
                if (this.propertiesCodeValue.ContainsKey("Image") && (this.propertiesCodeValue["Image"] != "") && (Convert.ToInt32(this.propertiesCodeValue["Image"]) > 0) && (_BIGQuery.GetImageByID(Convert.ToInt32(this.propertiesCodeValue["Image"]), out _BIGImageDB)) && (System.IO.Directory.Exists(FilePath)))
                {
                    if (!System.IO.Directory.Exists(FilePath + "\\Images\\")) System.IO.Directory.CreateDirectory(FilePath + "\\Images\\");

                    string FileNameImageWithPath = FilePath + "\\Images\\" + _BIGImageDB.ID + "_" + _BIGImageDB.HashCode + "_" + _BIGImageDB.Name;
                    if (!System.IO.File.Exists(FileNameImageWithPath))
                       System.IO.File.WriteAllBytes(FileNameImageWithPath, BIG.Static.Conversion.ConvertImageToByte(_BIGImageDB.Image));
                }

                // Same export steps, applied to the RunningImage property.
                if (this.propertiesCodeValue.ContainsKey("RunningImage") && (this.propertiesCodeValue["RunningImage"] != "") && (Convert.ToInt32(this.propertiesCodeValue["RunningImage"]) > 0) && (_BIGQuery.GetImageByID(Convert.ToInt32(this.propertiesCodeValue["RunningImage"]), out _BIGImageDB)) && (System.IO.Directory.Exists(FilePath)))
                {
                    if (!System.IO.Directory.Exists(FilePath + "\\Images\\")) System.IO.Directory.CreateDirectory(FilePath + "\\Images\\");

                    string FileNameImageWithPath = FilePath + "\\Images\\" + _BIGImageDB.ID + "_" + _BIGImageDB.HashCode + "_" + _BIGImageDB.Name;
                    if (!System.IO.File.Exists(FileNameImageWithPath))
                        System.IO.File.WriteAllBytes(FileNameImageWithPath, BIG.Static.Conversion.ConvertImageToByte(_BIGImageDB.Image));
                }

                _BIGQuery = null;

            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            // The returned string is the empty initial value; the output of this method goes
            // through xmlWriter and the image files.
            return xmlByteStringComponent;
        }

        /// <summary>
        /// Looks up the device kind behind this component's state address and instance GUID, then
        /// sets the click action, the normal and pressed images, the size and the state images from
        /// it. Nothing changes if either lookup fails.
        /// </summary>
        public bool SetDefaultImagesOnDeviceKind(string UserLanguage)
        {
            bool returnValue = false;

            try
            {
                // Both values come from the code-to-value dictionary, so they are "" when the
                // properties were never loaded.
                string InstanceGUID = this.PropertyValueByCode("InstanceGUIDState");
                String Address = this.PropertyValueByCode("AddressState");


                BIGQuery _BIGQuery = new BIGQuery(this.connectionString);

                //find defaultclickaction
                if ((_BIGQuery.GetAddressByInstanceGUIDAndAddress(Address, InstanceGUID, out BIGAddressDB _BIGAddress)) && (_BIGQuery.GetDeviceKindByID(_BIGAddress.IDDeviceKind, out BIGDeviceKindDB _DeviceKind)))
                {
                    // The address's method list is used to turn the device kind's default click
                    // action name into the value stored in ClickAction.
                    BIGCustomInterfaceAddress _BIGCustomInterfaceAddress = _BIGQuery.Address2Address(InstanceGUID,Address,UserLanguage);

                    for (int i = 0; i < _BIGCustomInterfaceAddress.MethodsCount; i++)
                    {
                        // The first method whose Name matches wins; with no match, ClickAction is
                        // left unchanged.
                        if (_BIGCustomInterfaceAddress.Method(i).Name == _DeviceKind.DefaultClickAction)
                        {
                            this.SetPropertyValueByPropertyCode("ClickAction", Convert.ToString(_BIGCustomInterfaceAddress.Method(i).Value));
                            break;
                        }
                    }

                    // NormalImage is written even when the device kind's ID is 0 or negative; the
                    // stretch, size and text settings change only for a positive ID.
                    this.SetPropertyValueByPropertyCode("NormalImage", Convert.ToString(_DeviceKind.IDImageOff));
                    if (_DeviceKind.IDImageOff > 0)
                    {
                        this.SetPropertyValueByPropertyCode("NormalImageStretch", "False");

                        // The result of GetImageByID is not checked; if _ImageOff or its Image is
                        // null, the next line throws and the catch logs it.
                        _BIGQuery.GetImageByID(_DeviceKind.IDImageOff, out BIGImageDB _ImageOff);

                        // Height and Width are taken from the pixel size of the device kind's off
                        // image.
                        this.SetPropertyValueByPropertyCode("Height", Convert.ToString(_ImageOff.Image.Height));
                        this.SetPropertyValueByPropertyCode("Width", Convert.ToString(_ImageOff.Image.Width));
                        this.SetPropertyValueByPropertyCode("ShowText", "False");
                    }
                    this.SetPropertyValueByPropertyCode("PressedImage", Convert.ToString(_DeviceKind.IDImagePressed));
                    this.SetPropertyValueByPropertyCode("PressedImageStretch", "False");



                    //remove StateImages before add

                    if ((this.StateImages != null) && (this.StateImages.Count > 0))
                    {
                        // Removing from the last index down keeps the remaining indices valid, and
                        // each image moves to deletedStateImages so its delete query is produced
                        // later.
                        for (int i = (this.StateImages.Count - 1); i >= 0; i--)
                        {
                            this.RemoveStateImage(i);
                        }
                    }

                    for (int i = 0; i < _DeviceKind.StatesCount; i++)
                    {
                        // Only states with an image id above -1 get a state image.
                        if (_DeviceKind.State(i).IdStateImage > -1)
                        {
                            // Each new state image has tracing on and is marked Insert, and
                            // AddStateImage stamps it with this component's current ID.
                            BIGComponentGUIStateImageDB _StateImage = new BIGComponentGUIStateImageDB(this.connectionString, true);
                            _StateImage.IdImage = _DeviceKind.State(i).IdStateImage;
                            _StateImage.Value = _DeviceKind.State(i).StateValue;
                            _StateImage.ImageStretch = false;
                            _StateImage.Operation = BIG.Static.Enum.CustomInterfaceOperation.Insert;
                            this.AddStateImage(_StateImage);
                        }
                    }


                }
            } catch (Exception ex)
            {
                // Exceptions are logged at level 1 here, where the other methods use 99.
                if (this.bigLogger != null) this.bigLogger.Log(1, "ex: " + ex.Message);
            }

            // returnValue is never assigned after its initialization, so the method returns false
            // on every path, including when the defaults were applied.
            return returnValue;
        }
        
    }
}
