/*
 * Extends the shared gateway settings with four bus-connection values, two strings and two flags,
 * and keeps a second "original" copy of each. Every read, reset and save override calls its base
 * version first and touches these fields only when that returns true. Exceptions raised while
 * handling the four fields are caught and turned into false. Database and XElement reads, both
 * saves and a file read or save that finds its gateway node copy the live values into the
 * originals, which AdvancedSettingsModified compares against and ResetAdvancedSettings copies
 * back. Both constructors set Kind to the GatewayKind.KNX value.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Data;
using System.Data.SqlClient;
using BIG.Static;

namespace BIG.Gateways.Classes
{
    public class FalconGatewaySettings : BasicGatewaySettings
    {
        public FalconGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings)
            : base(InstanceGUID, ReadSettingsFromDB, Settings)
        {
            // Kind is set after the base constructor has run, so any base work during construction
            // sees the earlier value.
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.KNX);
        }

        public FalconGatewaySettings(XElement GatewaySettings)
            : base(GatewaySettings)
        {
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.KNX);
        }


        #region KNX_BUS_CONNECTION_SETTINGS

        public String BusConnectionParameter
        {
            get { return busConnectionParameter; }
            set { busConnectionParameter = value; }
        }
        /// <summary>
        /// Starts empty; named BusConnectionParameter in the database row, the file element and the
        /// XElement form.
        /// </summary>
        private string busConnectionParameter = "";

        public String BusConnectionEDIGUID
        {
            get { return busConnectionEDIGUID; }
            set { busConnectionEDIGUID = value; }
        }
        /// <summary>
        /// Named BusConnectionEDIGuid in the database row and file element, and
        /// BusConnectionEDIGUID in the XElement read by LoadAdvancedSettings and written by
        /// GetXMLAdvancedSettings.
        /// </summary>
        private string busConnectionEDIGUID = "";

        public Boolean BusConnectionConfirmed
        {
            get { return busConnectionConfirmed; }
            set { busConnectionConfirmed = value; }
        }
        /// <summary>
        /// Starts false. It is read back from text through Conversion.GetBoolFromObjectValue, and
        /// written to the database and file as bool.ToString() text, "True" or "False".
        /// </summary>
        private bool busConnectionConfirmed = false;

        public Boolean NotifyUndefinedGroups
        {
            get { return notifyUndefinedGroups; }
            set { notifyUndefinedGroups = value; }
        }
        /// <summary>
        /// Starts true, unlike BusConnectionConfirmed.
        /// </summary>
        private bool notifyUndefinedGroups = true;

        #endregion

        #region ORIGINAL

        /// <summary>
        /// The copies use the same initializers as the live fields, so a new instance reports no
        /// change in these four values until one of them is set.
        /// </summary>
        private string originalBusConnectionParameter = "";

        private string originalBusConnectionEDIGUID = "";

        private bool originalBusConnectionConfirmed = false;

        private bool originalNotifyUndefinedGroups = true;

        #endregion

        public const string SETTINGSFILENAME = "KNXFalconGateway_settings.xml";

        protected override string SettingsFileName
        {
            get
            {
                return SETTINGSFILENAME;
            }
        }

        /// <summary>
        /// The four fields are restored only after the base reset returns true; a false from the
        /// base leaves them untouched and returns false, and an exception anywhere also gives
        /// false.
        /// </summary>
        protected override bool ResetAdvancedSettings()
        {
            bool result = false;

            try
            {
                result = base.ResetAdvancedSettings();

                if (result)
                {
                    // Example: a read sets NotifyUndefinedGroups to true and the user then sets it
                    // to false; this step puts true back, and AdvancedSettingsModified stops
                    // reporting that field.
                    busConnectionParameter = originalBusConnectionParameter;
                    busConnectionEDIGUID = originalBusConnectionEDIGUID;
                    busConnectionConfirmed = originalBusConnectionConfirmed;
                    notifyUndefinedGroups = originalNotifyUndefinedGroups;

                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
            }

            return result;
        }


        /// <summary>
        /// Reads the four values only after the base read succeeds, setting each original right
        /// after its live value so the freshly read data does not count as modified.
        /// </summary>
        protected override bool ReadAdvancedSettingsFromDB()
        {
            bool result = false;

            try
            {
                result = base.ReadAdvancedSettingsFromDB();

                if (result)
                {
                    // The table is SETTINGS when the connection string's Initial Catalog equals
                    // BIGGateways, ignoring case, and GATEWAYS_SETTINGS for any other catalog; for
                    // example, Initial Catalog=biggateways selects SETTINGS.
                    string SettingsTableName = "SETTINGS";
                    if (BIG.Static.ConnectionString.GetConnectionStringParameter("Initial Catalog", DBConnectionString).ToLower() != "BIGGateways".ToLower())
                    {
                        SettingsTableName = "GATEWAYS_SETTINGS";
                    }

                    // Each lookup keys on ID_GATEWAY equal to this gateway's ID and NAME equal to
                    // the setting name, and takes the VALUE column; the argument after "VALUE"
                    // equals the field's initializer ("" here, false for BusConnectionConfirmed
                    // and true for NotifyUndefinedGroups).
                    busConnectionParameter = BIG.Static.DB.GetDatabaseParameter(DBConnectionString, SettingsTableName, new string[] { "ID_GATEWAY" }, new string[] { ID.ToString() }, "NAME", "BusConnectionParameter", "VALUE", "", true);
                    originalBusConnectionParameter = busConnectionParameter;

                    busConnectionEDIGUID = BIG.Static.DB.GetDatabaseParameter(DBConnectionString, SettingsTableName, new string[] { "ID_GATEWAY" }, new string[] { ID.ToString() }, "NAME", "BusConnectionEDIGuid", "VALUE", "", true);
                    originalBusConnectionEDIGUID = busConnectionEDIGUID;

                    busConnectionConfirmed = BIG.Static.DB.GetDatabaseParameterAsBool(DBConnectionString, SettingsTableName, new string[] { "ID_GATEWAY" }, new string[] { ID.ToString() }, "NAME", "BusConnectionConfirmed", "VALUE", false, true);
                    originalBusConnectionConfirmed = busConnectionConfirmed;

                    notifyUndefinedGroups = BIG.Static.DB.GetDatabaseParameterAsBool(DBConnectionString, SettingsTableName, new string[] { "ID_GATEWAY" }, new string[] { ID.ToString() }, "NAME", "NotifyUndefinedGroups", "VALUE", true, true);
                    originalNotifyUndefinedGroups = notifyUndefinedGroups;

                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// A field is overwritten only when its element is present, so a missing element keeps the
        /// current value. The original copies are not updated here, so values loaded this way count
        /// as changes unless the caller copies them, as ReadAdvancedSettingsFromXML does.
        /// </summary>
        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            base.LoadAdvancedSettings(GatewaySettings);

            if (GatewaySettings.Element("BusConnectionParameter") != null)
            {
                busConnectionParameter = GatewaySettings.Element("BusConnectionParameter").Value;
            }

            if (GatewaySettings.Element("BusConnectionEDIGUID") != null)
            {
                busConnectionEDIGUID = GatewaySettings.Element("BusConnectionEDIGUID").Value;
            }

            if (GatewaySettings.Element("BusConnectionConfirmed") != null)
            {
                // The element's text goes through the same converter the file read uses.
                busConnectionConfirmed = Conversion.GetBoolFromObjectValue(GatewaySettings.Element("BusConnectionConfirmed").Value);
            }

            if (GatewaySettings.Element("NotifyUndefinedGroups") != null)
            {
                notifyUndefinedGroups = Conversion.GetBoolFromObjectValue(GatewaySettings.Element("NotifyUndefinedGroups").Value);
            }
        }

        /// <summary>
        /// Parses the elements through LoadAdvancedSettings and then sets the originals, so a
        /// configuration that has just been read is not reported as modified.
        /// </summary>
        protected override bool ReadAdvancedSettingsFromXML(XElement GatewaySettings)
        {
            bool result = false;

            try
            {
                result = base.ReadAdvancedSettingsFromXML(GatewaySettings);

                if (result)
                {
                    LoadAdvancedSettings(GatewaySettings);

                    originalBusConnectionParameter = busConnectionParameter;
                    originalBusConnectionEDIGUID = busConnectionEDIGUID;
                    originalBusConnectionConfirmed = busConnectionConfirmed;
                    originalNotifyUndefinedGroups = notifyUndefinedGroups;

                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
            }

            return result;
        }

        protected override bool ReadAdvancedSettingsFromFile()
        {
            bool result = false;

            // This base call sits outside the try block, so an exception thrown by it reaches the
            // caller instead of becoming false.
            result = base.ReadAdvancedSettingsFromFile();
            if (result)
            {
                try
                {
                    XPathNodeIterator xPNode;

                    // The path selects Parameters under any Gateway element whose InstanceGUID
                    // attribute equals this instance's GUID; for InstanceGUID abc it becomes
                    // Settings//Gateway[@InstanceGUID='abc']/Parameters.
                    string XPATH = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters";

                    xPNode = XMLNavigator.Select(XPATH);
                    // Only the first match is used. When nothing matches, the fields and their
                    // originals stay as they were and the method still returns true.
                    if (xPNode.MoveNext())
                    {
                        // A successful MoveToChild leaves the navigator on the child, so
                        // MoveToParent must follow before the next lookup; a missing child leaves
                        // it on Parameters and the field unchanged.
                        if (xPNode.Current.MoveToChild("BusConnectionParameter", ""))
                        {
                            busConnectionParameter = xPNode.Current.Value;
                            xPNode.Current.MoveToParent();
                        }

                        if (xPNode.Current.MoveToChild("BusConnectionEDIGuid", ""))
                        {
                            busConnectionEDIGUID = xPNode.Current.Value;
                            xPNode.Current.MoveToParent();
                        }

                        if (xPNode.Current.MoveToChild("BusConnectionConfirmed", ""))
                        {
                            busConnectionConfirmed = Conversion.GetBoolFromObjectValue(xPNode.Current.Value);
                            xPNode.Current.MoveToParent();
                        }

                        if (xPNode.Current.MoveToChild("NotifyUndefinedGroups", ""))
                        {
                            notifyUndefinedGroups = Conversion.GetBoolFromObjectValue(xPNode.Current.Value);
                            xPNode.Current.MoveToParent();
                        }

                        // The originals are set only when the Parameters node was found, which is
                        // the only case where the fields may have changed.
                        originalBusConnectionParameter = busConnectionParameter;
                        originalBusConnectionEDIGUID = busConnectionEDIGUID;
                        originalBusConnectionConfirmed = busConnectionConfirmed;
                        originalNotifyUndefinedGroups = notifyUndefinedGroups;
                    }

                    result = true;
                }
                catch (Exception ex)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Writes all four values once the base save succeeds and then sets the originals, so
        /// AdvancedSettingsModified reports no change for these fields afterwards.
        /// </summary>
        protected override bool SaveAdvancedSettingsToDB()
        {
            bool result = false;

            try
            {
                result = base.SaveAdvancedSettingsToDB();
                if (result)
                {
                    // The table is chosen by the same catalog test the database read uses, so
                    // reads and writes hit the same table.
                    string SettingsTableName = "SETTINGS";
                    if (BIG.Static.ConnectionString.GetConnectionStringParameter("Initial Catalog", DBConnectionString).ToLower() != "BIGGateways".ToLower())
                    {
                        SettingsTableName = "GATEWAYS_SETTINGS";
                    }

                    BIG.Static.DB.SetDatabaseParameter(DBConnectionString, SettingsTableName, new string[] { "ID_GATEWAY" }, new string[] { ID.ToString() }, "NAME", "BusConnectionParameter", "VALUE", busConnectionParameter);
                    BIG.Static.DB.SetDatabaseParameter(DBConnectionString, SettingsTableName, new string[] { "ID_GATEWAY" }, new string[] { ID.ToString() }, "NAME", "BusConnectionEDIGuid", "VALUE", busConnectionEDIGUID);

                    // The flags are stored as "True" or "False".
                    BIG.Static.DB.SetDatabaseParameter(DBConnectionString, SettingsTableName, new string[] { "ID_GATEWAY" }, new string[] { ID.ToString() }, "NAME", "BusConnectionConfirmed", "VALUE", busConnectionConfirmed.ToString());
                    BIG.Static.DB.SetDatabaseParameter(DBConnectionString, SettingsTableName, new string[] { "ID_GATEWAY" }, new string[] { ID.ToString() }, "NAME", "NotifyUndefinedGroups", "VALUE", notifyUndefinedGroups.ToString());

                    originalBusConnectionConfirmed = busConnectionConfirmed;
                    originalBusConnectionEDIGUID = busConnectionEDIGUID;
                    originalBusConnectionParameter = busConnectionParameter;
                    originalNotifyUndefinedGroups = notifyUndefinedGroups;

                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
            }

            return result;
        }

        protected override bool SaveAdvancedSettingsToFile()
        {
            bool result = false;

            // As in the file read, the base save runs outside the try block, so its exceptions
            // propagate to the caller.
            result = base.SaveAdvancedSettingsToFile();
            if (result)
            {
                try
                {
                    XPathNodeIterator xPNode;

                    // The path targets the Gateway element itself, so a missing Parameters child
                    // can be created before the navigator moves into it.
                    string XPATH = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']";

                    xPNode = XMLNavigator.Select(XPATH);
                    if (xPNode.MoveNext())
                    {
                        XPathNodeIterator xPNode2 = xPNode.Current.SelectChildren("Parameters", "");
                        // Appending an empty Parameters element when there is none lets the
                        // following MoveToChild land on one.
                        if (xPNode2.Count == 0)
                        {
                            xPNode.Current.AppendChild("<Parameters></Parameters>");
                        }
                        xPNode.Current.MoveToChild("Parameters", "");

                        // Every setting follows the same steps: create the child if it is missing,
                        // move onto it, set its text, then move back to Parameters for the next
                        // lookup.
                        if (xPNode.Current.SelectChildren("BusConnectionParameter", "").Count == 0)
                        {
                            xPNode.Current.AppendChild("<BusConnectionParameter></BusConnectionParameter>");
                        }

                        xPNode.Current.MoveToChild("BusConnectionParameter", "");
                        xPNode.Current.SetValue(busConnectionParameter.ToString());
                        xPNode.Current.MoveToParent();

                        if (xPNode.Current.SelectChildren("BusConnectionEDIGuid", "").Count == 0)
                        {
                            xPNode.Current.AppendChild("<BusConnectionEDIGuid></BusConnectionEDIGuid>");
                        }

                        xPNode.Current.MoveToChild("BusConnectionEDIGuid", "");
                        xPNode.Current.SetValue(busConnectionEDIGUID);
                        xPNode.Current.MoveToParent();

                        if (xPNode.Current.SelectChildren("BusConnectionConfirmed", "").Count == 0)
                        {
                            xPNode.Current.AppendChild("<BusConnectionConfirmed></BusConnectionConfirmed>");
                        }

                        xPNode.Current.MoveToChild("BusConnectionConfirmed", "");
                        xPNode.Current.SetValue(busConnectionConfirmed.ToString());
                        xPNode.Current.MoveToParent();

                        if (xPNode.Current.SelectChildren("NotifyUndefinedGroups", "").Count == 0)
                        {
                            xPNode.Current.AppendChild("<NotifyUndefinedGroups></NotifyUndefinedGroups>");
                        }

                        xPNode.Current.MoveToChild("NotifyUndefinedGroups", "");
                        xPNode.Current.SetValue(notifyUndefinedGroups.ToString());

                        originalBusConnectionConfirmed = busConnectionConfirmed;
                        originalBusConnectionEDIGUID = busConnectionEDIGUID;
                        originalBusConnectionParameter = busConnectionParameter;
                        originalNotifyUndefinedGroups = notifyUndefinedGroups;
                    }

                    // True is also returned when no Gateway element matches; in that case no value
                    // is written and the originals are left alone.
                    result = true;
                }
                catch (Exception ex)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// True when the base reports a change or any of the four fields differs from its original;
        /// strings compare by value, so "" against "" counts as unchanged.
        /// </summary>
        protected override bool AdvancedSettingsModified()
        {
            return base.AdvancedSettingsModified() || busConnectionParameter != originalBusConnectionParameter || busConnectionEDIGUID != originalBusConnectionEDIGUID || busConnectionConfirmed != originalBusConnectionConfirmed || notifyUndefinedGroups != originalNotifyUndefinedGroups;
        }

        /// <summary>
        /// Appends the four elements after the base elements. XmlWriter.WriteValue writes the flags
        /// in lowercase, "true" or "false", unlike the "True" or "False" text stored in the
        /// database and file; LoadAdvancedSettings finds the elements by name, so their order does
        /// not matter to it.
        /// </summary>
        protected override void GetXMLAdvancedSettings(ref XmlTextWriter xmlWriter)
        {
            base.GetXMLAdvancedSettings(ref xmlWriter);

            xmlWriter.WriteStartElement("BusConnectionParameter");
            xmlWriter.WriteValue(busConnectionParameter);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("BusConnectionEDIGUID");
            xmlWriter.WriteValue(busConnectionEDIGUID);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("BusConnectionConfirmed");
            xmlWriter.WriteValue(busConnectionConfirmed);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("NotifyUndefinedGroups");
            xmlWriter.WriteValue(notifyUndefinedGroups);
            xmlWriter.WriteEndElement();
        }
    }
}
