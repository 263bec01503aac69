using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using BIG.Shared.Classes;
using BIGServer3;

namespace BIG.Database.Classes
{
    /// <summary>
    /// A supervision page (a CUSTOM_INTERFACE row, columns as BIGQuery's CUSTOM_INTERFACE queries
    /// read them) with its components (BIGComponentGUIDB rows of CUSTOM_INTERFACE_COMPONENTS).
    /// Components are loaded on first use; SaveChanges saves the page and then its components,
    /// Delete removes both.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGCustomInterfaceDB : BIGRecordDB, IBIGCustomInterfaceDB
    {
        private List<BIGComponentGUIDB> components = null;
        private List<BIGComponentGUIDB> deletedComponents = new List<BIGComponentGUIDB>();

        #region properties
        public string Name { get; set; } = "";
        public string Guiddescription { get; set; } = "";
        public int IdEnvironment { get; set; } = -1;
        public int IdMasterzone { get; set; } = -1;
        public int Kind { get; set; } = 0;
        public int Displayorder { get; set; } = 0;
        public int DisplayOrderMobile { get; set; } = 0;
        public string Guidoptions { get; set; } = "";
        public string Username { get { return UserNameEdit; } set { UserNameEdit = value; } }
        public DateTime Timestamp { get { return TimeStamp; } set { TimeStamp = value; } }
        public bool ShowTooltip { get; set; } = false;
        public int IdFolder { get; set; } = -1;
        public bool ShowScrollbars { get; set; } = false;
        public bool AskForPassword { get; set; } = false;
        public bool AllowJump { get; set; } = false;
        public bool AllowSound { get; set; } = false;
        public string Password { get; set; } = "";
        public int Width { get; set; } = 0;
        public int Height { get; set; } = 0;
        public int IDBackgroundImage { get; set; } = -1;
        public string BackgroundColor { get; set; } = "";
        public bool BackgroundFullscreen { get; set; } = false;
        public int BackgroundVersion { get; set; } = 0;
        public int Refreshaddresstiming { get; set; } = 0;
        public int IdScreenshotImage { get; set; } = -1;
        /// <summary>
        /// Not stored: set by whoever changed the page and wants it shown as changed.
        /// </summary>
        public bool Updated { get; set; } = false;
        public string Resolution { get; set; } = "";
        public int DeviceVisualizationKind { get; set; } = 0;
        public bool Virtual { get; set; } = false;
        public string AssociatedRooms { get; set; } = "";
        public string TemplateDescription { get; set; } = "";
        /// <summary>
        /// Image format of the background and screenshot images, as joined by the queries.
        /// </summary>
        public string BackgroundFormat { get; set; } = "";
        public string ScreenshotFormat { get; set; } = "";
        #endregion

        #region constructors
        public BIGCustomInterfaceDB() : base()
        { }

        public BIGCustomInterfaceDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        { }

        /// <summary>
        /// Reads the current row of a CUSTOM_INTERFACE query; columns the query did not select
        /// keep their defaults.
        /// </summary>
        public BIGCustomInterfaceDB(ref SqlDataReader Reader, ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            ID = Convert.ToInt32(Reader["ID"]);
            Name = GetString(Reader, "GUIDNAME");
            Guiddescription = GetString(Reader, "GUIDDESCRIPTION");
            IdEnvironment = GetInt(Reader, "ID_ENVIRONMENT", -1);
            IdMasterzone = GetInt(Reader, "ID_MASTERZONE", -1);
            Kind = GetInt(Reader, "KIND", 0);
            Displayorder = GetInt(Reader, "DISPLAYORDER", 0);
            DisplayOrderMobile = GetInt(Reader, "DISPLAYORDERMOBILE", 0);
            Guidoptions = GetString(Reader, "GUIDOPTIONS");
            ShowTooltip = GetBool(Reader, "SHOW_TOOLTIP");
            IdFolder = GetInt(Reader, "ID_FOLDER", -1);
            ShowScrollbars = GetBool(Reader, "SHOW_SCROLLBARS");
            AskForPassword = GetBool(Reader, "ASK_FOR_PASSWORD");
            AllowJump = GetBool(Reader, "ALLOW_JUMP");
            AllowSound = GetBool(Reader, "ALLOW_SOUND");
            Password = GetString(Reader, "PASSWORD");
            Width = GetInt(Reader, "WIDTH", 0);
            Height = GetInt(Reader, "HEIGHT", 0);
            IDBackgroundImage = GetInt(Reader, "BACKGROUND_ID_IMAGE", -1);
            BackgroundColor = GetString(Reader, "BACKGROUND_COLOR");
            BackgroundFullscreen = GetBool(Reader, "BACKGROUND_FULLSCREEN");
            BackgroundVersion = GetInt(Reader, "BACKGROUND_VERSION", 0);
            Refreshaddresstiming = GetInt(Reader, "REFRESHADDRESSTIMING", 0);
            IdScreenshotImage = GetInt(Reader, "ID_SCREENSHOT_IMAGE", -1);
            Resolution = GetString(Reader, "RESOLUTION");
            DeviceVisualizationKind = GetInt(Reader, "DEVICE_VISUALIZATION_KIND", 0);
            Virtual = GetBool(Reader, "VIRTUAL");
            AssociatedRooms = GetString(Reader, "ASSOCIATED_ROOMS");
            TemplateDescription = GetString(Reader, "TEMPLATE_DESCRIPTION");
            BackgroundFormat = GetString(Reader, "BACKGROUND_FORMAT");
            ScreenshotFormat = GetString(Reader, "SCREENSHOT_FORMAT");
            if (HasColumn(Reader, "USERNAME") && Reader["USERNAME"] != DBNull.Value) UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            if (HasColumn(Reader, "TIMESTAMP") && Reader["TIMESTAMP"] != DBNull.Value) TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], Static.BIG.ITCultureInfo());
            UpdatePreviousValues();
        }
        #endregion

        #region reader helpers
        private static bool HasColumn(SqlDataReader Reader, string Column)
        {
            for (int i = 0; i < Reader.FieldCount; i++)
                if (string.Equals(Reader.GetName(i), Column, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        private static string GetString(SqlDataReader Reader, string Column)
        {
            return HasColumn(Reader, Column) && Reader[Column] != DBNull.Value ? Convert.ToString(Reader[Column]) : "";
        }

        private static int GetInt(SqlDataReader Reader, string Column, int Default)
        {
            return HasColumn(Reader, Column) && Reader[Column] != DBNull.Value ? Convert.ToInt32(Reader[Column]) : Default;
        }

        private static bool GetBool(SqlDataReader Reader, string Column)
        {
            return HasColumn(Reader, Column) && Reader[Column] != DBNull.Value && Static.Conversion.GetBoolFromObjectValue(Reader[Column].ToString());
        }
        #endregion

        protected override Dictionary<string, object> GetColumnValues()
        {
            return new Dictionary<string, object>()
            {
                { "GUIDNAME", Name ?? "" },
                { "GUIDDESCRIPTION", Guiddescription ?? "" },
                { "ID_ENVIRONMENT", IdEnvironment > 0 ? (object)IdEnvironment : DBNull.Value },
                { "ID_MASTERZONE", IdMasterzone > 0 ? (object)IdMasterzone : DBNull.Value },
                { "KIND", Kind },
                { "DISPLAYORDER", Displayorder },
                { "DISPLAYORDERMOBILE", DisplayOrderMobile },
                { "GUIDOPTIONS", Guidoptions ?? "" },
                { "SHOW_TOOLTIP", ShowTooltip },
                { "ID_FOLDER", IdFolder > 0 ? (object)IdFolder : DBNull.Value },
                { "SHOW_SCROLLBARS", ShowScrollbars },
                { "ASK_FOR_PASSWORD", AskForPassword },
                { "ALLOW_JUMP", AllowJump },
                { "ALLOW_SOUND", AllowSound },
                { "PASSWORD", Password ?? "" },
                { "WIDTH", Width },
                { "HEIGHT", Height },
                { "BACKGROUND_ID_IMAGE", IDBackgroundImage > 0 ? (object)IDBackgroundImage : DBNull.Value },
                { "BACKGROUND_COLOR", BackgroundColor ?? "" },
                { "BACKGROUND_FULLSCREEN", BackgroundFullscreen },
                { "BACKGROUND_VERSION", BackgroundVersion },
                { "REFRESHADDRESSTIMING", Refreshaddresstiming },
                { "ID_SCREENSHOT_IMAGE", IdScreenshotImage > 0 ? (object)IdScreenshotImage : DBNull.Value },
                { "RESOLUTION", Resolution ?? "" },
                { "DEVICE_VISUALIZATION_KIND", DeviceVisualizationKind },
                { "VIRTUAL", Virtual },
                { "ASSOCIATED_ROOMS", AssociatedRooms ?? "" },
                { "TEMPLATE_DESCRIPTION", TemplateDescription ?? "" },
            };
        }

        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.Supervision;
            traceSection = BIG.Static.Enum.BlackBox.Section.Supervision_CustomInterface;
            traceCategory = BIG.Static.Enum.BlackBox.Category.Supervision_CustomInterface_CustomInterface;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Unknown;
            tableName = "CUSTOM_INTERFACE";
        }

        public override string ToString()
        {
            return Name;
        }

        #region components
        private List<BIGComponentGUIDB> Components
        {
            get
            {
                if (components == null)
                {
                    components = new List<BIGComponentGUIDB>();
                    if (ID > 0)
                    {
                        BIGQuery query = new BIGQuery(ref bigLogger, Static.ConnectionString.GetConnectionStringForDotNet2(connectionString));
                        components = query.GetGUIComponentDBByIDCustomInterface(ID, "", false, new List<string>(), new List<string>(), new List<int>(), new List<Web.BIGCustomInterfaceAddress>()) ?? new List<BIGComponentGUIDB>();
                    }
                }
                return components;
            }
        }

        public int ComponentsCount { get { return Components.Count; } }

        public BIGComponentGUIDB ComponentByIndex(int Index)
        {
            return Index >= 0 && Index < Components.Count ? Components[Index] : null;
        }

        public void AddComponent(BIGComponentGUIDB Component)
        {
            Component.IdCustominterface = ID;
            Components.Add(Component);
        }

        public void RemoveComponentByIndex(int Index)
        {
            if (Index >= 0 && Index < Components.Count)
            {
                deletedComponents.Add(Components[Index]);
                Components.RemoveAt(Index);
            }
        }

        public void RemoveComponentByID(int IDCustomInterfaceComponent)
        {
            RemoveComponentByIndex(Components.FindIndex(c => c.ID == IDCustomInterfaceComponent));
        }

        /// <summary>
        /// A component removed since the last save, so that it can be put back.
        /// </summary>
        public BIGComponentGUIDB DeletedComponentByID(int ID)
        {
            return deletedComponents.Find(c => c.ID == ID);
        }

        public void RestoreDeletedComponentByID(int ID)
        {
            BIGComponentGUIDB component = DeletedComponentByID(ID);
            if (component != null)
            {
                deletedComponents.Remove(component);
                Components.Add(component);
            }
        }
        #endregion

        #region save / delete
        public bool SaveChanges(string CurrentUsernameEdit, BIGServer BIGServer3 = null)
        {
            string exceptionMessage;
            return SaveChanges(CurrentUsernameEdit, out exceptionMessage);
        }

        /// <summary>
        /// Saves the page, then deletes the removed components and saves the others under it.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            if (!base.SaveChanges(CurrentUsernameEdit, out ExceptionMessage)) return false;
            bool result = true;
            foreach (BIGComponentGUIDB component in deletedComponents)
                if (component.ID > 0) result &= component.Delete(CurrentUsernameEdit);
            deletedComponents.Clear();
            if (components != null)
                foreach (BIGComponentGUIDB component in components)
                {
                    string error;
                    component.IdCustominterface = ID;
                    component.ConnectionString = connectionString;
                    if (!component.SaveChanges(CurrentUsernameEdit, out error))
                    {
                        result = false;
                        ExceptionMessage = error;
                    }
                }
            Updated = false;
            return result;
        }

        public override bool Delete(string CurrentUsernameEdit)
        {
            foreach (BIGComponentGUIDB component in Components.Concat(deletedComponents).ToList())
                component.Delete(CurrentUsernameEdit);
            components = null;
            deletedComponents.Clear();
            return base.Delete(CurrentUsernameEdit);
        }

        /// <summary>
        /// Writes one column of this page straight away; the column name must be one of the page's
        /// stored columns.
        /// </summary>
        public bool UpdateByFieldAndValue(string Field, string Value, string CurrentUsernameEdit)
        {
            SetTraceDetails();
            if (!GetColumnValues().ContainsKey((Field ?? "").ToUpperInvariant())) return false;
            SqlConnection cn = new SqlConnection(connectionString);
            try
            {
                SqlCommand cmd = new SqlCommand("UPDATE CUSTOM_INTERFACE SET [" + Field.ToUpperInvariant() + "]=@VALUE, USERNAME=@USERNAME, [TIMESTAMP]=GETDATE() WHERE ID=@ID", cn);
                cmd.Parameters.AddWithValue("@VALUE", (object)Value ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                cmd.Parameters.AddWithValue("@ID", ID);
                cn.Open();
                return cmd.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "UpdateByFieldAndValue", e.Message);
                return false;
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
        }

        /// <summary>
        /// Makes the given page the home page of the given device visualization: its DISPLAYORDER
        /// becomes 0 and the other pages of that visualization move one place down.
        /// </summary>
        public bool SetCustomInterfaceHomepage(int IDCustomInterface, string CurrentUsernameEdit, int DeviceVisualization)
        {
            SqlConnection cn = new SqlConnection(connectionString);
            try
            {
                SqlCommand cmd = new SqlCommand("UPDATE CUSTOM_INTERFACE SET DISPLAYORDER=ISNULL(DISPLAYORDER,0)+1 WHERE ISNULL(DEVICE_VISUALIZATION_KIND,0)=@KIND AND ID<>@ID; " +
                    "UPDATE CUSTOM_INTERFACE SET DISPLAYORDER=0, USERNAME=@USERNAME, [TIMESTAMP]=GETDATE() WHERE ID=@ID", cn);
                cmd.Parameters.AddWithValue("@KIND", DeviceVisualization);
                cmd.Parameters.AddWithValue("@ID", IDCustomInterface);
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                cn.Open();
                bool result = cmd.ExecuteNonQuery() > 0;
                if (result && IDCustomInterface == ID) Displayorder = 0;
                return result;
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SetCustomInterfaceHomepage", e.Message);
                return false;
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
        }

        /// <summary>
        /// Saves a copy of this page under NewName with copies of its components (addresses
        /// changed as ChangeMethod says, see BIGComponentGUIDB.Duplicate); returns the new ID, -1
        /// on error.
        /// </summary>
        public int Duplicate(string NewName, string CurrentUserName, string ChangeMethod)
        {
            try
            {
                BIGCustomInterfaceDB copy = (BIGCustomInterfaceDB)MemberwiseClone();
                copy.ID = -1;
                copy.Name = NewName;
                copy.TimeStamp = DateTime.MinValue;
                copy.components = new List<BIGComponentGUIDB>();
                copy.deletedComponents = new List<BIGComponentGUIDB>();
                foreach (BIGComponentGUIDB component in Components)
                {
                    BIGComponentGUIDB duplicate = component.Duplicate(string.IsNullOrEmpty(ChangeMethod) ? "NO" : ChangeMethod);
                    if (duplicate != null) copy.components.Add(duplicate);
                }
                string error;
                return copy.SaveChanges(CurrentUserName, out error) ? copy.ID : -1;
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "Duplicate", e.Message);
                return -1;
            }
        }

        /// <summary>
        /// Writes the page and its components to an XML file (the components as
        /// BIGComponentGUIDB.MakeComponentNode writes them).
        /// </summary>
        public bool Export(string FileName, out string ExceptionMessage)
        {
            ExceptionMessage = "";
            try
            {
                using (XmlTextWriter xmlWriter = new XmlTextWriter(FileName, System.Text.Encoding.UTF8))
                {
                    xmlWriter.Formatting = Formatting.Indented;
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("CustomInterface");
                    foreach (KeyValuePair<string, object> c in GetColumnValues())
                        xmlWriter.WriteAttributeString(c.Key, Convert.ToString(c.Value));
                    xmlWriter.WriteStartElement("Components");
                    foreach (BIGComponentGUIDB component in Components)
                    {
                        string error;
                        XmlTextWriter w = xmlWriter;
                        component.MakeComponentNode(ref w, FileName, out error);
                        if (error.Length > 0) ExceptionMessage = error;
                    }
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                }
                return ExceptionMessage.Length == 0;
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "Export", e.Message);
                ExceptionMessage = e.Message;
                return false;
            }
        }
        #endregion
    }
}
