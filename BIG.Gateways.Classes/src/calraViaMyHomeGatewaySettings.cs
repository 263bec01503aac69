/*
 * Sets Kind to a GatewayKind member after base construction in both constructors, and reports
 * SETTINGSFILENAME as its settings file. Each override returns its base call's result unchanged,
 * so the class adds no settings of its own.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Data.SqlClient;
using BIG.Static;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// calraVia MyHome gateway settings. Every read, save and change check goes to the base class.
    /// </summary>
    public class CalraViaMyHomeGatewaySettings : BasicGatewaySettings
    {
        public CalraViaMyHomeGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings)
            : base(InstanceGUID, ReadSettingsFromDB, Settings)
        {
            // Kind is stored as the enum member's integer value, assigned once the base
            // constructor has finished.
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.CalraViaMyHome);
        }

        public CalraViaMyHomeGatewaySettings(XElement GatewaySettings)
            : base(GatewaySettings)
        {
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.CalraViaMyHome);
        }

        /// <summary>
        /// Returned as is by SettingsFileName.
        /// </summary>
        public const string SETTINGSFILENAME = "calraViaMyHomeGateway_Settings.xml";

        protected override string SettingsFileName
        {
            get
            {
                return SETTINGSFILENAME;
            }
        }

        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            // The passed element is parsed only by the base class.
            base.LoadAdvancedSettings(GatewaySettings);
        }

        protected override bool ReadAdvancedSettingsFromXML(XElement GatewaySettings)
        {
            return base.ReadAdvancedSettingsFromXML(GatewaySettings);
        }

        protected override bool ReadAdvancedSettingsFromDB()
        {
            return base.ReadAdvancedSettingsFromDB();
        }

        protected override bool ReadAdvancedSettingsFromFile()
        {
            return base.ReadAdvancedSettingsFromFile();
        }

        protected override bool SaveAdvancedSettingsToDB()
        {
            // A false from the base save is returned unchanged.
            return base.SaveAdvancedSettingsToDB();
        }

        protected override bool SaveAdvancedSettingsToFile()
        {
            return base.SaveAdvancedSettingsToFile();
        }

        protected override bool AdvancedSettingsModified()
        {
            // Only base values can make this true.
            return base.AdvancedSettingsModified();

        }

        protected override void GetXMLAdvancedSettings(ref XmlTextWriter xmlWriter)
        {
            // Adds no elements after the base output.
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }
    }
}
