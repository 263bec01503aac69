using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

using BIG.Static;
using BIG.Static.Enum;
using BIG.Static.Models.BIG;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Settings of one gateway instance (a GATEWAYS row or a Gateway node of the kind's settings
    /// file). The basic values are held here; each kind adds its own through the *Advanced* hooks.
    /// CurrentStatus is New until first saved, Original once loaded or saved.
    /// With ReadSettingsFromDB the Settings string is the database connection string, otherwise
    /// the folder of the settings file named by SettingsFileName.
    /// </summary>
    public class BasicGatewaySettings
    {
        private int id = -1;
        private string instanceGUID = "";
        private int kind = 0;
        private bool active = true;
        private string description = "";
        private string pcName = "LOCALHOST";
        private int port = 0;
        private GatewayCurrentStatus currentStatus = GatewayCurrentStatus.New;

        private bool readSettingsFromDB = true;
        private string dbConnectionString = "";
        private string settingsFolder = "";
        private XmlDocument xmlSettings;
        private XPathNavigator xmlNavigator;

        public int ID { get { return id; } }
        public string InstanceGUID { get { return instanceGUID; } }
        public int Kind { get { return kind; } set { kind = value; } }
        public bool Active { get { return active; } set { active = value; } }
        public string Description { get { return description; } set { description = value; } }
        public string PCName { get { return pcName; } set { pcName = value; } }
        public int Port { get { return port; } set { port = value; } }
        public GatewayCurrentStatus CurrentStatus { get { return currentStatus; } set { currentStatus = value; } }

        protected string DBConnectionString { get { return dbConnectionString; } }

        /// <summary>
        /// Editable navigator over the settings file; the kinds select their Gateway node through it.
        /// </summary>
        protected XPathNavigator XMLNavigator { get { return xmlNavigator; } }

        protected virtual string SettingsFileName { get { return "Gateway_settings.xml"; } }

        public BasicGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings)
        {
            instanceGUID = InstanceGUID;
            readSettingsFromDB = ReadSettingsFromDB;

            if (ReadSettingsFromDB)
            {
                dbConnectionString = Settings;
                if (ReadSettingsFromDatabase())
                {
                    currentStatus = GatewayCurrentStatus.Original;
                }
            }
            else
            {
                settingsFolder = Settings;
                if (ReadSettingsFromFile())
                {
                    currentStatus = GatewayCurrentStatus.Original;
                }
            }
        }

        public BasicGatewaySettings(XElement GatewaySettings)
        {
            LoadSettings(GatewaySettings);
            ReadAdvancedSettingsFromXML(GatewaySettings);
        }

        #region Hooks of the gateway kinds

        protected virtual void LoadAdvancedSettings(XElement GatewaySettings)
        {
        }

        protected virtual bool ResetAdvancedSettings()
        {
            return true;
        }

        protected virtual bool ReadAdvancedSettingsFromXML(XElement GatewaySettings)
        {
            return true;
        }

        protected virtual bool ReadAdvancedSettingsFromDB()
        {
            return true;
        }

        protected virtual bool ReadAdvancedSettingsFromFile()
        {
            return true;
        }

        protected virtual bool SaveAdvancedSettingsToDB()
        {
            return true;
        }

        protected virtual bool SaveAdvancedSettingsToFile()
        {
            return true;
        }

        protected virtual bool AdvancedSettingsModified()
        {
            return false;
        }

        protected virtual void GetXMLAdvancedSettings(ref XmlTextWriter xmlWriter)
        {
        }

        #endregion

        /// <summary>
        /// Re-reads the values present in the XML element (basic and advanced).
        /// </summary>
        public void SetXMLDetails(XElement GatewaySettings)
        {
            LoadSettings(GatewaySettings);
            LoadAdvancedSettings(GatewaySettings);
        }

        /// <summary>
        /// The gateway as a Gateway element; the element names are those LoadSettings reads back.
        /// </summary>
        public string GetXMLDetails()
        {
            Utf8StringWriter textWriter = new Utf8StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(textWriter);
            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.WriteStartElement("Gateway");
            xmlWriter.WriteElementString("InstanceGUID", instanceGUID);
            xmlWriter.WriteElementString("ID", id.ToString());
            xmlWriter.WriteElementString("Kind", kind.ToString());
            xmlWriter.WriteElementString("Description", description);
            xmlWriter.WriteElementString("Active", active.ToString());
            xmlWriter.WriteElementString("PCName", pcName);
            xmlWriter.WriteElementString("Port", port.ToString());
            GetXMLAdvancedSettings(ref xmlWriter);
            xmlWriter.WriteEndElement();
            xmlWriter.Flush();
            string xml = textWriter.ToString();
            xmlWriter.Close();
            return xml;
        }

        /// <summary>
        /// Saves the basic and the advanced settings where they were read from. With OnlyIfModified
        /// nothing is written unless an advanced value changed.
        /// </summary>
        public bool SaveSettings(bool OnlyIfModified)
        {
            if (OnlyIfModified && currentStatus != GatewayCurrentStatus.New && !AdvancedSettingsModified())
            {
                return true;
            }

            bool result = readSettingsFromDB ? SaveSettingsToDatabase() : SaveSettingsToFile();
            if (result)
            {
                currentStatus = GatewayCurrentStatus.Original;
            }
            return result;
        }

        private void LoadSettings(XElement GatewaySettings)
        {
            if (GatewaySettings.Element("InstanceGUID") != null)
            {
                instanceGUID = GatewaySettings.Element("InstanceGUID").Value;
            }
            if (GatewaySettings.Element("ID") != null)
            {
                id = Convert.ToInt32(GatewaySettings.Element("ID").Value);
            }
            if (GatewaySettings.Element("Kind") != null)
            {
                kind = Convert.ToInt32(GatewaySettings.Element("Kind").Value);
            }
            if (GatewaySettings.Element("Description") != null)
            {
                description = GatewaySettings.Element("Description").Value;
            }
            if (GatewaySettings.Element("Active") != null)
            {
                active = Conversion.GetBoolFromObjectValue(GatewaySettings.Element("Active").Value);
            }
            if (GatewaySettings.Element("PCName") != null)
            {
                pcName = GatewaySettings.Element("PCName").Value;
            }
            if (GatewaySettings.Element("Port") != null)
            {
                port = Convert.ToInt32(GatewaySettings.Element("Port").Value);
            }
        }

        private bool ReadSettingsFromDatabase()
        {
            bool found = false;
            try
            {
                using (SqlConnection connection = new SqlConnection(dbConnectionString))
                using (SqlCommand cmd = new SqlCommand("SELECT ID, ACTIVE, DESCRIPTION, KIND, PC_NAME, PORT FROM GATEWAYS WHERE INSTANCEGUID=@InstanceGUID", connection))
                {
                    cmd.Parameters.AddWithValue("@InstanceGUID", instanceGUID);
                    connection.Open();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            id = Convert.ToInt32(reader["ID"]);
                            active = !Convert.IsDBNull(reader["ACTIVE"]) && Convert.ToBoolean(reader["ACTIVE"]);
                            description = reader["DESCRIPTION"].ToString();
                            kind = Convert.IsDBNull(reader["KIND"]) ? 0 : Convert.ToInt32(reader["KIND"]);
                            pcName = reader["PC_NAME"].ToString();
                            port = Convert.IsDBNull(reader["PORT"]) ? 0 : Convert.ToInt32(reader["PORT"]);
                            found = true;
                        }
                    }
                }

                if (found)
                {
                    ReadAdvancedSettingsFromDB();
                }
            }
            catch (Exception)
            {
                found = false;
            }
            return found;
        }

        private bool SaveSettingsToDatabase()
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(dbConnectionString))
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = connection;
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.AddWithValue("@InstanceGUID", instanceGUID);
                    cmd.Parameters.AddWithValue("@Description", description ?? "");
                    cmd.Parameters.AddWithValue("@Kind", kind);
                    cmd.Parameters.AddWithValue("@Port", port);
                    cmd.Parameters.AddWithValue("@PCName", pcName ?? "");
                    cmd.Parameters.AddWithValue("@Active", active);
                    connection.Open();

                    if (id <= 0)
                    {
                        cmd.CommandText = "INSERT INTO GATEWAYS (INSTANCEGUID, DESCRIPTION, KIND, PORT, PC_NAME, ACTIVE, USECRYPTOGRAPHY, [TIMESTAMP]) VALUES (@InstanceGUID, @Description, @Kind, @Port, @PCName, @Active, 0, GETDATE()); SELECT SCOPE_IDENTITY();";
                        id = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("@ID", id);
                        cmd.CommandText = "UPDATE GATEWAYS SET INSTANCEGUID=@InstanceGUID, DESCRIPTION=@Description, KIND=@Kind, PORT=@Port, PC_NAME=@PCName, ACTIVE=@Active, [TIMESTAMP]=GETDATE() WHERE ID=@ID";
                        cmd.ExecuteNonQuery();
                    }
                }

                return SaveAdvancedSettingsToDB();
            }
            catch (Exception)
            {
                return false;
            }
        }

        private string SettingsFilePath
        {
            get { return Path.Combine(settingsFolder ?? "", SettingsFileName); }
        }

        private string GatewayNodeXPath
        {
            get { return "Settings//Gateway[@InstanceGUID='" + instanceGUID + "']"; }
        }

        private void LoadSettingsFile()
        {
            xmlSettings = new XmlDocument();
            xmlSettings.XmlResolver = null;
            if (File.Exists(SettingsFilePath))
            {
                xmlSettings.Load(SettingsFilePath);
            }
            else
            {
                xmlSettings.LoadXml("<Settings></Settings>");
            }
            xmlNavigator = xmlSettings.CreateNavigator();
        }

        private bool ReadSettingsFromFile()
        {
            try
            {
                LoadSettingsFile();

                XPathNodeIterator node = xmlNavigator.Select(GatewayNodeXPath);
                if (!node.MoveNext())
                {
                    return false;
                }

                XPathNavigator gateway = node.Current;
                description = gateway.GetAttribute("Description", "");
                pcName = gateway.GetAttribute("Pc_Name", "");
                string value = gateway.GetAttribute("Kind", "");
                if (value != "")
                {
                    kind = Convert.ToInt32(value);
                }
                value = gateway.GetAttribute("Port", "");
                if (value != "")
                {
                    port = Convert.ToInt32(value);
                }
                value = gateway.GetAttribute("Active", "");
                if (value != "")
                {
                    active = Conversion.GetBoolFromObjectValue(value);
                }

                return ReadAdvancedSettingsFromFile();
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool SaveSettingsToFile()
        {
            try
            {
                if (xmlSettings == null)
                {
                    LoadSettingsFile();
                }

                XmlElement gateway = (XmlElement)xmlSettings.SelectSingleNode(GatewayNodeXPath);
                if (gateway == null)
                {
                    gateway = xmlSettings.CreateElement("Gateway");
                    gateway.SetAttribute("InstanceGUID", instanceGUID);
                    xmlSettings.DocumentElement.AppendChild(gateway);
                }
                gateway.SetAttribute("Description", description ?? "");
                gateway.SetAttribute("Kind", kind.ToString());
                gateway.SetAttribute("Port", port.ToString());
                gateway.SetAttribute("Active", active.ToString());
                gateway.SetAttribute("Pc_Name", pcName ?? "");

                xmlNavigator = xmlSettings.CreateNavigator();
                bool result = SaveAdvancedSettingsToFile();

                if (!string.IsNullOrEmpty(settingsFolder) && !Directory.Exists(settingsFolder))
                {
                    Directory.CreateDirectory(settingsFolder);
                }
                xmlSettings.Save(SettingsFilePath);
                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
