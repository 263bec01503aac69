/*
 * Holds the settings of one gateway kind: its description, label, starting delay, whether instance
 * settings live in a SQL Server database or in an XML folder, and the connection string. It also
 * holds the list of gateway instances attached to that kind. The value constructor loads that list
 * from the database or from the kind's settings file, while the XML constructor reads only the
 * kind's own fields and leaves the list for LoadGateways. SetFinalGatewaysXMLDetails merges an
 * edited instance list in by instance GUID, and the two Get…XMLDetails methods write the kind and
 * its list back out as XML strings. The Original* fields keep construction-time values for
 * IsModified, and RemoveOtherGateways deletes this kind's database rows except the instances named
 * to keep.
 */
using BIG.Static.Models.BIG;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using BIG.Static;
using BIG.Static.Enum;
namespace BIG.Gateways.Classes
{
    /// <summary>
    /// The stored kind drives every per-kind switch below: which settings subclass is built for an
    /// instance, which settings file is read, and which service name is reported.
    /// </summary>
    public class BIGGatewayKind
    {
        /// <summary>
        /// Set by the value constructor or by LoadSettings. An XML element without a recognised
        /// Kind attribute leaves it at the enum's default value.
        /// </summary>
        private BIG.Static.Enum.GatewayKind gatewayKind;
        private string description = "";
        /// <summary>
        /// These initial values only matter for the XML constructor, because LoadSettings leaves a
        /// field untouched when its element is absent. For example, XML with no StartingDelay
        /// element keeps 5.
        /// </summary>
        private string advancedLabel = "Advanced";
        private int startingDelay = 5;
        /// <summary>
        /// The Original* fields are the baseline that IsModified compares against. Both
        /// constructors set them equal to the loaded values.
        /// </summary>
        private int originalStartingDelay = 5;
        private bool settingsFromDB = true;
        private bool originalSettingsFromDB = true;
        private string settingsFolder = "";

        public string Description
        {
            get { return description; }
        }
        public string AdvancedLabel
        {
            get { return advancedLabel; }
        }

        public int StartingDelay
        {
            get { return this.startingDelay; }
            set { this.startingDelay = value; }
        }
        public int OriginalStartingDelay
        {
            get { return this.originalStartingDelay; }
            set { this.originalStartingDelay = value; }
        }
        /// <summary>
        /// True when the starting delay, the SettingsFromDB flag or the connection string differs
        /// from its baseline. Changing the delay from 5 to 10 gives true, and setting it back to 5
        /// gives false again. Description, label and folder are not compared.
        /// </summary>
        public bool IsModified
        {
            get
            {
                return ((this.startingDelay != this.originalStartingDelay) ||
                    (this.settingsFromDB != this.originalSettingsFromDB) ||
                    (this.connectionString != this.originalConnectionString));
            }
        }
        public bool SettingsFromDB
        {
            get { return this.settingsFromDB; }
            set { this.settingsFromDB = value; }
        }
        public bool OriginalSettingsFromDB
        {
            get { return this.originalSettingsFromDB; }
            set { this.originalSettingsFromDB = value; }
        }
        public string SettingsFolder
        {
            get { return this.settingsFolder; }
            set { this.settingsFolder = value; }
        }
        private string connectionString = "";

        public string ConnectionString
        {
            get { return this.connectionString; }
            set { this.connectionString = value; }
        }
        private string originalConnectionString = "";

        public string OriginalConnectionString
        {
            get { return this.originalConnectionString; }
            set { this.originalConnectionString = value; }
        }

        /// <summary>
        /// Filled from settingsFolder by the XML constructor, or through its setter.
        /// </summary>
        private string originalSettingsFolder = "";

        public string OriginalSettingsFolder
        {
            get { return this.originalSettingsFolder; }
            set { this.originalSettingsFolder = value; }
        }

        /// <summary>
        /// The instances of this kind. LoadAttachedGateways, LoadGateways and
        /// SetFinalGatewaysXMLDetails each rebuild or reshape this list, and each entry is expected
        /// to carry an InstanceGUID used for matching.
        /// </summary>
        public List<BasicGatewaySettings> ArrayAttachedGateways = new List<BasicGatewaySettings>();
        /// <summary>
        /// In this file the list is only emptied, or recreated if null, at the end of
        /// SetFinalGatewaysXMLDetails.
        /// </summary>
        public List<BasicGatewaySettings> ArrayRemovedGateways = new List<BasicGatewaySettings>();

        public BIG.Static.Enum.GatewayKind Kind
        {
            get
            {
                return gatewayKind;
            }
        }
        /// <summary>
        /// Maps the kind to a fixed service name string. One kind is mapped explicitly to an empty
        /// string, and any kind not listed also falls through to an empty string.
        /// </summary>
        public string WindowsServiceName
        {
            get
            {
                string retval = "";
                switch (gatewayKind)
                {
                    case BIG.Static.Enum.GatewayKind.CalraViaMyHome:
                        retval = "srvBIGcalraViaGateway2";
                        break;
                    case BIG.Static.Enum.GatewayKind.CardPrg5577:
                        retval = "srvBIG5577CardProgrammerGateway";
                        break;
                    case BIG.Static.Enum.GatewayKind.KNX:
                        retval = "srvKonnexFalconGateway";
                        break;
                    case BIG.Static.Enum.GatewayKind.GSM:
                        retval = "srvBIGGSMGateway";
                        break;
                    case BIG.Static.Enum.GatewayKind.Master:
                        retval = "srvMasterGateway";
                        break;
                    case BIG.Static.Enum.GatewayKind.CalraViaTeleLoopGateway:
                        retval = "";
                        break;
                    case BIG.Static.Enum.GatewayKind.MelvetoWCPCardPrg:
                        retval = "srvBIGWCSCardProgrammerGateway";
                        break;
                    case BIG.Static.Enum.GatewayKind.Modbus:
                        retval = "srvBIGModbusGateway";
                        break;
                    case BIG.Static.Enum.GatewayKind.Crestron:
                        retval = "srvBIGCrestronGateway";
                        break;
                    case BIG.Static.Enum.GatewayKind.BlueWave:
                        retval = "srvBIGBlueWaveGateway";
                        break;

                    default:
                        retval = "";
                        break;

                }

                return retval;
            }
        }

        /// <summary>
        /// Copies each value into both its current and its Original field, so a fresh object
        /// reports IsModified as false. LoadAttachedGateways runs last because it reads
        /// settingsFromDB, connectionString and settingsFolder, which must already be set.
        /// </summary>
        public BIGGatewayKind(string Description, int StartingDelay, bool SettingsFromDB, string ConnectionString, string SettingsFolder, string AdvancedLabel, BIG.Static.Enum.GatewayKind GatewayKind)
        {
            this.description = Description;
            this.advancedLabel = AdvancedLabel;
            this.startingDelay = StartingDelay;
            this.originalStartingDelay = StartingDelay;
            this.settingsFromDB = SettingsFromDB;
            this.originalSettingsFromDB = SettingsFromDB;
            this.connectionString = ConnectionString;
            this.originalConnectionString = ConnectionString;
            this.settingsFolder = SettingsFolder;
            this.gatewayKind = GatewayKind;
            LoadAttachedGateways();


        }
        /// <summary>
        /// Reads only the kind's own fields. The instance list stays empty until LoadGateways or
        /// SetFinalGatewaysXMLDetails is called. The baselines are copied after LoadSettings, so a
        /// freshly parsed kind is not reported as modified.
        /// </summary>
        public BIGGatewayKind(XElement GatewayKind)
        {
            LoadSettings(GatewayKind);
            this.originalStartingDelay = this.startingDelay;
            this.originalSettingsFromDB = this.settingsFromDB;
            this.originalConnectionString = this.connectionString;
            this.originalSettingsFolder = this.settingsFolder;
        }

        /// <summary>
        /// Reapplies XML values without touching the baselines, so any value that changes here
        /// shows up in IsModified.
        /// </summary>
        public void SetXMLDetails(XElement GatewayKind)
        {
            LoadSettings(GatewayKind);
        }
        /// <summary>
        /// PresentInstanceGUID is a comma-separated list of instance GUIDs to keep. Every gateway
        /// row of this kind whose GUID is not in that list is deleted, together with its settings
        /// rows and relation rows.
        /// </summary>
        public void RemoveOtherGateways(string PresentInstanceGUID)
        {
            SqlConnection MyConnection = new SqlConnection();

            try
            {
                MyConnection.ConnectionString = this.connectionString;
                SqlCommand MyCommand = new SqlCommand();
                MyCommand.Connection = MyConnection;
                MyCommand.CommandType = CommandType.Text;
                // The connection is opened before any parameters or statements are prepared. A
                // connection failure therefore throws before anything is deleted.
                MyConnection.Open();
                string InstanceGUIDFilter = "";
                // An empty PresentInstanceGUID adds no filter, so every gateway of this kind is
                // deleted.
                if (PresentInstanceGUID.Length > 0)
                {
                    string[] instanceGUIDs = PresentInstanceGUID.Split(',');
                    List<string> parameterNames = new List<string>();
                    for (int i = 0; i < instanceGUIDs.Length; i++)
                    {
                        string parameterName = "@InstanceGUID" + i.ToString();
                        // Each piece is trimmed of spaces and then of single quotes before it is
                        // bound as a parameter. The input "'a', 'b'" binds @InstanceGUID0 = a and
                        // @InstanceGUID1 = b.
                        MyCommand.Parameters.AddWithValue(parameterName, instanceGUIDs[i].Trim().Trim('\''));
                        parameterNames.Add(parameterName);
                    }
                    // For two GUIDs this yields " AND INSTANCEGUID NOT IN
                    // (@InstanceGUID0,@InstanceGUID1)". The same fragment, and the same
                    // parameters, are reused in all three statements below.
                    InstanceGUIDFilter = " AND INSTANCEGUID NOT IN (" + string.Join(",", parameterNames) + ")";

                }
                // The settings table depends on the catalog named in the connection string. A
                // catalog equal to BIGGateways, compared case-insensitively, uses SETTINGS, and
                // any other catalog uses GATEWAYS_SETTINGS.
                if (BIG.Static.ConnectionString.GetConnectionStringParameter("Initial Catalog", this.connectionString).ToLower() == "BIGGateways".ToLower())
                {

                    MyCommand.CommandText = "DELETE FROM SETTINGS WHERE ID_GATEWAY IN (SELECT ID FROM GATEWAYS WHERE KIND=" + ((int)this.gatewayKind).ToString() + InstanceGUIDFilter + ");";
                }
                else
                {
                    MyCommand.CommandText = "DELETE FROM GATEWAYS_SETTINGS WHERE ID_GATEWAY IN (SELECT ID FROM GATEWAYS WHERE KIND=" + ((int)this.gatewayKind).ToString() + InstanceGUIDFilter + ");";
                }
                // Settings rows and relation rows are deleted before the gateway rows. This order
                // matters because their subqueries select gateway IDs from GATEWAYS, and those IDs
                // are gone once the last statement runs.
                MyCommand.ExecuteNonQuery();
                // Removes relations where a selected gateway appears at either end, as master or
                // as final gateway.
                MyCommand.CommandText = "DELETE FROM GATEWAYS_RELATIONS WHERE (ID_MASTERGATEWAY IN (SELECT ID FROM GATEWAYS WHERE KIND=" + ((int)this.gatewayKind).ToString() + InstanceGUIDFilter + ")) OR (ID_FINALGATEWAY IN (SELECT ID FROM GATEWAYS WHERE KIND=" + ((int)this.gatewayKind).ToString() + InstanceGUIDFilter + "));";
                MyCommand.ExecuteNonQuery();
                // Runs last, and with the same kind and filter, so it removes exactly the rows the
                // previous subqueries selected.
                MyCommand.CommandText = "DELETE FROM GATEWAYS WHERE KIND=" + ((int)this.gatewayKind).ToString() + InstanceGUIDFilter + ";";
                MyCommand.ExecuteNonQuery();
                MyConnection.Close();
            }
            catch (Exception)
            {
                // The caller learns that the cleanup failed; deletes already run stay done.
                throw;
            }
            finally
            {
                // Closes the connection when a statement threw before the Close call in the try
                // block ran.
                if (MyConnection != null)
                {
                    if (MyConnection.State != ConnectionState.Closed)
                    {
                        MyConnection.Close();
                    }
                }
            }




        }
        /// <summary>
        /// Merges the instance list with an edited XML list. Every current GUID starts out marked
        /// for removal, and each GUID found in the input is unmarked and its entry updated in
        /// place. Unknown non-empty GUIDs become new entries, and the GUIDs still marked are
        /// dropped. For example, current A and B with input B and C results in B updated, C added
        /// and A removed.
        /// </summary>
        public void SetFinalGatewaysXMLDetails(XElement FinalGateways)
        {

            List<string> InstanceGUIDSRemoved = new List<string>();
            // Snapshot of the current GUIDs. Any GUID that the input does not mention stays in
            // this list and is removed at the end.
            for (int i = 0; i < this.ArrayAttachedGateways.Count; i++)
            {
                InstanceGUIDSRemoved.Add(ArrayAttachedGateways[i].InstanceGUID);
            }
            // With no AttachedGateways child, nothing is unmarked, so the loop at the end empties
            // the whole instance list.
            if (FinalGateways.Element("AttachedGateways") != null)
            {
                foreach (XElement Gateway in FinalGateways.Element("AttachedGateways").Elements("Gateway"))
                {
                    string InstanceGUID = "";
                    if (Gateway.Element("InstanceGUID") != null)
                    {
                        InstanceGUID = Gateway.Element("InstanceGUID").Value;
                    }
                    // Gateway elements with a missing or empty InstanceGUID are skipped entirely.
                    if (InstanceGUID.Length > 0)
                    {
                        if (InstanceGUIDSRemoved.Contains(InstanceGUID))
                        {
                            //this gateway will not be removed
                            InstanceGUIDSRemoved.Remove(InstanceGUID);

                            // Updates the first entry with a matching GUID and keeps its object,
                            // rather than replacing it with a new one.
                            for (int i = 0; i < ArrayAttachedGateways.Count; i++)
                            {
                                if (ArrayAttachedGateways[i].InstanceGUID == InstanceGUID)
                                {
                                    ArrayAttachedGateways[i].SetXMLDetails(Gateway);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // New instances are built from the XML with the subclass for this
                            // kind. A kind without a case adds nothing.
                            switch (this.gatewayKind)
                            {
                                case BIG.Static.Enum.GatewayKind.Master:
                                    this.ArrayAttachedGateways.Add(new MasterGatewaySettings(Gateway));
                                    break;
                                case BIG.Static.Enum.GatewayKind.KNX:
                                    this.ArrayAttachedGateways.Add(new FalconGatewaySettings(Gateway));
                                    break;
                                case BIG.Static.Enum.GatewayKind.CalraViaMyHome:
                                    this.ArrayAttachedGateways.Add(new CalraViaMyHomeGatewaySettings(Gateway));
                                    break;
                                case BIG.Static.Enum.GatewayKind.MelvetoWCPCardPrg:
                                    this.ArrayAttachedGateways.Add(new SelviRelSettings(Gateway));
                                    break;
                                case BIG.Static.Enum.GatewayKind.CardPrg5577:
                                    this.ArrayAttachedGateways.Add(new Rfid5577CardProgrammerGatewaySettings(Gateway));
                                    break;
                                case BIG.Static.Enum.GatewayKind.Crestron:
                                    this.ArrayAttachedGateways.Add(new CrestronGatewaySettings(Gateway));
                                    break;
                                case BIG.Static.Enum.GatewayKind.BlueWave:
                                    this.ArrayAttachedGateways.Add(new BlueWaveGatewaySettings(Gateway));
                                    break;
                                case BIG.Static.Enum.GatewayKind.Modbus:
                                    this.ArrayAttachedGateways.Add(new ModbusGatewaySettings(Gateway));
                                    break;
                                default:

                                    break;

                            }
                        }
                    }
                }

            }

            // Each pass removes the first entry carrying the head GUID, then drops that GUID. A
            // GUID with no matching entry is simply discarded, so the loop always ends.
            while (InstanceGUIDSRemoved.Count > 0)
            {
                for (int i = 0; i < ArrayAttachedGateways.Count; i++)
                {
                    if (ArrayAttachedGateways[i].InstanceGUID == InstanceGUIDSRemoved[0])
                    {
                        ArrayAttachedGateways.RemoveAt(i);
                        break;
                    }
                }
                InstanceGUIDSRemoved.RemoveAt(0);
            }
            // The removed list is emptied once the merge is done, and recreated if it had been set
            // to null.
            if (this.ArrayRemovedGateways != null)
            {
                this.ArrayRemovedGateways.Clear();
            }
            else
            {
                this.ArrayRemovedGateways = new List<BasicGatewaySettings>();
            }



        }
        /// <summary>
        /// Wraps the instances in GatewaysByKind/AttachedGateways. SetFinalGatewaysXMLDetails looks
        /// for this AttachedGateways child directly under the element it is given. With no
        /// instances, the result is an empty AttachedGateways element.
        /// </summary>
        public string GetFinalGatewaysXMLDetails()
        {
            Utf8StringWriter textWriter = new Utf8StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(textWriter);
            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.WriteStartElement("GatewaysByKind");
            xmlWriter.WriteStartElement("AttachedGateways");
            for (int i = 0; i < ArrayAttachedGateways.Count; i++)
            {
                // Each instance's XML is inserted without escaping, so every GetXMLDetails result
                // must already be a well-formed fragment.
                xmlWriter.WriteRaw(ArrayAttachedGateways[i].GetXMLDetails());
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            // Flush must come before reading the string writer, or buffered output would be
            // missing from the result.
            xmlWriter.Flush();
            var xml = textWriter.ToString();
            xmlWriter.Close();
            return xml;


        }
        /// <summary>
        /// Writes the element and attribute names that LoadSettings reads, so the output can be
        /// passed to the XML constructor or to SetXMLDetails. The instance list is not included
        /// here, because GetFinalGatewaysXMLDetails writes it separately.
        /// </summary>
        public string GetXMLDetails()
        {
            Utf8StringWriter textWriter = new Utf8StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(textWriter);
            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.WriteStartElement("GatewayKind");
            // The kind is written as its numeric enum value, which is the form LoadSettings
            // converts back with Convert.ToInt32.
            xmlWriter.WriteAttributeString("Kind", Convert.ToInt32(this.Kind).ToString());
            xmlWriter.WriteStartElement("Description");
            xmlWriter.WriteValue(this.description);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("AdvancedLabel");
            xmlWriter.WriteValue(this.advancedLabel);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("StartingDelay");
            xmlWriter.WriteValue(this.startingDelay);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("SettingsFromDB");
            // WriteValue writes the bool as the XML text true or false, which LoadSettings passes
            // to GetBoolFromObjectValue.
            xmlWriter.WriteValue(this.settingsFromDB);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("SettingsFolder");
            xmlWriter.WriteValue(this.settingsFolder);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("ConnectionString");
            xmlWriter.WriteValue(this.connectionString);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            xmlWriter.Flush();
            var xml = textWriter.ToString();
            xmlWriter.Close();
            return xml;


        }

        /// <summary>
        /// Every part is optional, and an absent attribute or element leaves the current field
        /// value as it is. A non-numeric Kind attribute or StartingDelay makes Convert.ToInt32
        /// throw, and that exception reaches the caller.
        /// </summary>
        private void LoadSettings(XElement GatewayKind)
        {
            if (GatewayKind.Attribute("Kind") != null)
            {
                // The Kind attribute must be an integer; only the eight values listed here change
                // the kind, any other value leaves it as it was.
                switch (Convert.ToInt32(GatewayKind.Attribute("Kind").Value))
                {
                    case (int)(BIG.Static.Enum.GatewayKind.CalraViaMyHome):
                        this.gatewayKind = BIG.Static.Enum.GatewayKind.CalraViaMyHome;
                        break;
                    case (int)(BIG.Static.Enum.GatewayKind.KNX):
                        this.gatewayKind = BIG.Static.Enum.GatewayKind.KNX;
                        break;
                    case (int)(BIG.Static.Enum.GatewayKind.Master):
                        this.gatewayKind = BIG.Static.Enum.GatewayKind.Master;
                        break;
                    case (int)(BIG.Static.Enum.GatewayKind.MelvetoWCPCardPrg):
                        this.gatewayKind = BIG.Static.Enum.GatewayKind.MelvetoWCPCardPrg;
                        break;
                    case (int)(BIG.Static.Enum.GatewayKind.CardPrg5577):
                        this.gatewayKind = BIG.Static.Enum.GatewayKind.CardPrg5577;
                        break;
                    case (int)(BIG.Static.Enum.GatewayKind.Crestron):
                        this.gatewayKind = BIG.Static.Enum.GatewayKind.Crestron;
                        break;
                    case (int)(BIG.Static.Enum.GatewayKind.BlueWave):
                        this.gatewayKind = BIG.Static.Enum.GatewayKind.BlueWave;
                        break;
                    case (int)(BIG.Static.Enum.GatewayKind.Modbus):
                        this.gatewayKind = BIG.Static.Enum.GatewayKind.Modbus;
                        break;

                }

            }
            if (GatewayKind.Element("Description") != null)
            {
                this.description = GatewayKind.Element("Description").Value;
            }
            if (GatewayKind.Element("AdvancedLabel") != null)
            {
                this.advancedLabel = GatewayKind.Element("AdvancedLabel").Value;
            }
            if (GatewayKind.Element("StartingDelay") != null)
            {
                this.startingDelay = Convert.ToInt32(GatewayKind.Element("StartingDelay").Value);

            }
            if (GatewayKind.Element("SettingsFromDB") != null)
            {
                // The flag only decides where the value constructor loads instances from. Changing
                // it here does not reload the list.
                this.settingsFromDB = BIG.Static.Conversion.GetBoolFromObjectValue(GatewayKind.Element("SettingsFromDB").Value);
            }
            if (GatewayKind.Element("SettingsFolder") != null)
            {
                this.SettingsFolder = GatewayKind.Element("SettingsFolder").Value;
            }
            if (GatewayKind.Element("ConnectionString") != null)
            {
                this.connectionString = GatewayKind.Element("ConnectionString").Value;
            }


        }

        /// <summary>
        /// Acts only when the element is named AttachedGateways, and in that case replaces the
        /// whole list with new entries built from each Gateway child. Any other element name leaves
        /// the list as it was. Unlike SetFinalGatewaysXMLDetails, this does no merge, so existing
        /// entries are discarded.
        /// </summary>
        public void LoadGateways(XElement Gateways)
        {
            if (Gateways.Name.LocalName == "AttachedGateways")
            {
                if (this.ArrayAttachedGateways != null)
                {
                    this.ArrayAttachedGateways.Clear();
                }
                else
                {
                    this.ArrayAttachedGateways = new List<BasicGatewaySettings>();
                }
            }
            foreach (XElement Gateway in Gateways.Elements("Gateway"))
            {
                if (Gateways.Name.LocalName == "AttachedGateways")
                {
                    // A kind without a case here adds nothing for its Gateway elements, so the
                    // list stays empty for that kind.
                    switch (this.gatewayKind)
                    {
                        case BIG.Static.Enum.GatewayKind.Master:
                            this.ArrayAttachedGateways.Add(new MasterGatewaySettings(Gateway));
                            break;
                        case BIG.Static.Enum.GatewayKind.KNX:
                            this.ArrayAttachedGateways.Add(new FalconGatewaySettings(Gateway));
                            break;
                        case BIG.Static.Enum.GatewayKind.CalraViaMyHome:
                            this.ArrayAttachedGateways.Add(new CalraViaMyHomeGatewaySettings(Gateway));
                            break;
                        case BIG.Static.Enum.GatewayKind.MelvetoWCPCardPrg:
                            this.ArrayAttachedGateways.Add(new SelviRelSettings(Gateway));
                            break;
                        case BIG.Static.Enum.GatewayKind.CardPrg5577:
                            this.ArrayAttachedGateways.Add(new Rfid5577CardProgrammerGatewaySettings(Gateway));
                            break;
                        case BIG.Static.Enum.GatewayKind.Crestron:
                            this.ArrayAttachedGateways.Add(new CrestronGatewaySettings(Gateway));
                            break;
                        case BIG.Static.Enum.GatewayKind.BlueWave:
                            this.ArrayAttachedGateways.Add(new BlueWaveGatewaySettings(Gateway));
                            break;
                        case BIG.Static.Enum.GatewayKind.Modbus:
                            this.ArrayAttachedGateways.Add(new ModbusGatewaySettings(Gateway));
                            break;

                        default:

                            break;

                    }
                }
            }
        }
        /// <summary>
        /// Called by the value constructor. It clears the list, then reads this kind's instances
        /// for the local PC either from the database or from the kind's settings file in
        /// settingsFolder. Each instance object receives the GUID, the flag and the matching
        /// source: the connection string or the folder.
        /// </summary>
        private void LoadAttachedGateways()
        {


            ArrayAttachedGateways.Clear();
            if (this.SettingsFromDB)
            {
                SqlConnection MyConnection = new SqlConnection();
                SqlDataReader MyReader = null;

                try
                {
                    MyConnection.ConnectionString = this.connectionString;
                    SqlCommand MyCommand = new SqlCommand();
                    MyCommand.Connection = MyConnection;
                    MyCommand.CommandType = CommandType.Text;
                    MyConnection.Open();
                    // Only rows of this kind whose PC_NAME is LOCALHOST are read. The kind is
                    // embedded as its integer value.
                    MyCommand.CommandText = "SELECT INSTANCEGUID FROM GATEWAYS WHERE KIND = " + Convert.ToInt32(this.gatewayKind) + " AND PC_NAME='LOCALHOST';";
                    MyReader = MyCommand.ExecuteReader();
                    if (MyReader.HasRows)
                    {
                        while (MyReader.Read())
                        {
                            // Rows with a NULL INSTANCEGUID are skipped and produce no entry.
                            if (!System.DBNull.Value.Equals(MyReader["INSTANCEGUID"]))
                            {

                                switch (this.gatewayKind)
                                {
                                    case BIG.Static.Enum.GatewayKind.Master:
                                        this.ArrayAttachedGateways.Add(new MasterGatewaySettings(MyReader["INSTANCEGUID"].ToString(), this.SettingsFromDB, this.ConnectionString));
                                        break;
                                    case BIG.Static.Enum.GatewayKind.KNX:
                                        this.ArrayAttachedGateways.Add(new FalconGatewaySettings(MyReader["INSTANCEGUID"].ToString(), this.SettingsFromDB, this.ConnectionString));
                                        break;
                                    case BIG.Static.Enum.GatewayKind.CalraViaMyHome:
                                        this.ArrayAttachedGateways.Add(new CalraViaMyHomeGatewaySettings(MyReader["INSTANCEGUID"].ToString(), this.SettingsFromDB, this.ConnectionString));
                                        break;
                                    case BIG.Static.Enum.GatewayKind.MelvetoWCPCardPrg:
                                        this.ArrayAttachedGateways.Add(new SelviRelSettings(MyReader["INSTANCEGUID"].ToString(), this.SettingsFromDB, this.ConnectionString));
                                        break;
                                    case BIG.Static.Enum.GatewayKind.CardPrg5577:
                                        this.ArrayAttachedGateways.Add(new Rfid5577CardProgrammerGatewaySettings(MyReader["INSTANCEGUID"].ToString(), this.SettingsFromDB, this.ConnectionString));
                                        break;
                                    case BIG.Static.Enum.GatewayKind.Crestron:
                                        this.ArrayAttachedGateways.Add(new CrestronGatewaySettings(MyReader["INSTANCEGUID"].ToString(), this.SettingsFromDB, this.ConnectionString));
                                        break;
                                    case BIG.Static.Enum.GatewayKind.BlueWave:
                                        this.ArrayAttachedGateways.Add(new BlueWaveGatewaySettings(MyReader["INSTANCEGUID"].ToString(), this.SettingsFromDB, this.ConnectionString));
                                        break;
                                    case BIG.Static.Enum.GatewayKind.Modbus:
                                        this.ArrayAttachedGateways.Add(new ModbusGatewaySettings(MyReader["INSTANCEGUID"].ToString(), this.SettingsFromDB, this.ConnectionString));
                                        break;

                                }
                                // Marks the entry just added as loaded from storage rather than
                                // newly created.
                                ArrayAttachedGateways[ArrayAttachedGateways.Count - 1].CurrentStatus = GatewayCurrentStatus.Original;
                            }
                        }
                    }

                }
                catch (Exception)
                {

                }
                finally
                {
                    // The reader is closed before the connection, since it holds that connection
                    // open while it is not closed.
                    if (MyReader != null)
                    {
                        if (MyReader.IsClosed == false)
                        {
                            MyReader.Close();
                        }
                    }
                    if (MyConnection != null)
                    {
                        if (MyConnection.State != ConnectionState.Closed)
                        {
                            MyConnection.Close();
                        }
                    }
                }
            }
            else
            {
                // The file name is chosen per kind and looked up in settingsFolder. A kind without
                // a case keeps an empty name.
                string FileName = "";

                switch (this.gatewayKind)
                {
                    case BIG.Static.Enum.GatewayKind.Master:
                        FileName = "MasterGateway_settings.xml";

                        break;
                    case BIG.Static.Enum.GatewayKind.KNX:
                        FileName = "KNXFalconGateway_settings.xml";
                        break;
                    case BIG.Static.Enum.GatewayKind.CalraViaMyHome:
                        FileName = "calraViaMyHomeGateway_Settings.xml";
                        break;
                    case BIG.Static.Enum.GatewayKind.MelvetoWCPCardPrg:
                        FileName = "SelviRel_settings.xml";
                        break;
                    case BIG.Static.Enum.GatewayKind.CardPrg5577:
                        FileName = "BIG5577CardProgrammerGateway_settings.xml";
                        break;
                    case BIG.Static.Enum.GatewayKind.Crestron:
                        FileName = "BIGCrestronGateway_settings.xml";
                        break;
                    case BIG.Static.Enum.GatewayKind.BlueWave:
                        FileName = "BIGBlueWaveGateway_settings.xml";
                        break;
                    case BIG.Static.Enum.GatewayKind.Modbus:
                        FileName = "BIGModbusGateway_settings.xml";
                        break;
                }
                // When the settings file does not exist, the list simply stays empty.
                if (File.Exists(Path.Combine(settingsFolder , FileName)))
                {
                    XElement SettingsFile = XElement.Load(Path.Combine(settingsFolder, FileName));
                    var SubElements = from el in SettingsFile.Elements("Gateway")
                                      select el;

                    foreach (XElement el in SubElements)
                    {
                        // Gateway elements without an InstanceGUID attribute are ignored.
                        if (el.Attribute("InstanceGUID") != null)
                        {
                            // An empty Pc_Name counts as local. Any other value matches only
                            // LOCALHOST, compared without regard to case, so localhost also
                            // qualifies.
                            if (el.Attribute("Pc_Name").Value == "" || el.Attribute("Pc_Name").Value.ToUpper() == "LOCALHOST")
                            {
                                switch (this.gatewayKind)
                                {
                                    case BIG.Static.Enum.GatewayKind.Master:
                                        // In this branch the third argument is the settings
                                        // folder, where the database branch passes the connection
                                        // string.
                                        this.ArrayAttachedGateways.Add(new MasterGatewaySettings(el.Attribute("InstanceGUID").Value, this.SettingsFromDB, this.settingsFolder));
                                        break;
                                    case BIG.Static.Enum.GatewayKind.KNX:
                                        this.ArrayAttachedGateways.Add(new FalconGatewaySettings(el.Attribute("InstanceGUID").Value, this.SettingsFromDB, this.settingsFolder));
                                        break;
                                    case BIG.Static.Enum.GatewayKind.CalraViaMyHome:
                                        this.ArrayAttachedGateways.Add(new CalraViaMyHomeGatewaySettings(el.Attribute("InstanceGUID").Value, this.SettingsFromDB, this.settingsFolder));
                                        break;
                                    case BIG.Static.Enum.GatewayKind.MelvetoWCPCardPrg:
                                        this.ArrayAttachedGateways.Add(new SelviRelSettings(el.Attribute("InstanceGUID").Value, this.SettingsFromDB, this.settingsFolder));
                                        break;
                                    case BIG.Static.Enum.GatewayKind.CardPrg5577:
                                        this.ArrayAttachedGateways.Add(new Rfid5577CardProgrammerGatewaySettings(el.Attribute("InstanceGUID").Value, this.SettingsFromDB, this.settingsFolder));
                                        break;
                                    case BIG.Static.Enum.GatewayKind.Crestron:
                                        this.ArrayAttachedGateways.Add(new CrestronGatewaySettings(el.Attribute("InstanceGUID").Value, this.SettingsFromDB, this.settingsFolder));
                                        break;
                                    case BIG.Static.Enum.GatewayKind.BlueWave:
                                        this.ArrayAttachedGateways.Add(new BlueWaveGatewaySettings(el.Attribute("InstanceGUID").Value, this.SettingsFromDB, this.settingsFolder));
                                        break;
                                    case BIG.Static.Enum.GatewayKind.Modbus:
                                        this.ArrayAttachedGateways.Add(new ModbusGatewaySettings(el.Attribute("InstanceGUID").Value, this.SettingsFromDB, this.settingsFolder));
                                        break;
                                }
                                // As in the database branch, the newly added entry is marked as
                                // loaded from storage.
                                ArrayAttachedGateways[ArrayAttachedGateways.Count - 1].CurrentStatus = GatewayCurrentStatus.Original;
                            }
                        }
                    }
                }

            }

        }


    }
}
