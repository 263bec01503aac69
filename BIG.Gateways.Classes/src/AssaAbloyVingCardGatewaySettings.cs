/*
 * Ties the shared gateway settings code in the base class to one gateway kind and one settings
 * file. Both constructors run the base constructor and then set Kind. Every advanced-settings
 * override calls its base version and returns that result, so reading, saving, change checks and
 * XML output behave exactly as in the base class.
 */
using System;
using BIG.Static;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Data.SqlClient;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Adds no stored values of its own; all configuration state lives in the base class.
    /// </summary>
    public class AssaAbloyVingCardGatewaySettings : BasicGatewaySettings
    {
        public const string SETTINGSFILENAME = "MelvetoWCPAssaAbloyVingCardGateway_settings.xml";
        public const string GATEWAYNAME = "Melveto WCP AssaAbloy VingCard Gateway";
        public const int DEFAULTTCPPORT = 7001;

        public AssaAbloyVingCardGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings)
            : base(InstanceGUID, ReadSettingsFromDB, Settings) 
        {
            // Kind is assigned only after the base constructor has returned, so whatever the base
            // constructor does runs before Kind holds this value; the enum member is stored as its
            // integer value.
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.AssaAbloy); 
        }

        public AssaAbloyVingCardGatewaySettings(XElement GatewaySettings)
            : base(GatewaySettings)
        {
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.AssaAbloy);
        }

        /// <summary>
        /// Only the base implementation reads the passed element; no extra child elements are
        /// looked up here.
        /// </summary>
        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            base.LoadAdvancedSettings(GatewaySettings);
        }

        protected override String SettingsFileName
        {
            get
            {
                return SETTINGSFILENAME;
            }
        }

        protected override bool ReadAdvancedSettingsFromXML(XElement GatewaySettings)
        {
            // The result is the base result unchanged, so a false from the base read reaches the
            // caller as is.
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
            return base.SaveAdvancedSettingsToDB();
        }

        protected override bool SaveAdvancedSettingsToFile()
        {
            return base.SaveAdvancedSettingsToFile();
        }

        protected override bool AdvancedSettingsModified()
        {
            return base.AdvancedSettingsModified();
        }

        /// <summary>
        /// Only the base class's elements are written; nothing is appended after them.
        /// </summary>
        protected override void GetXMLAdvancedSettings(ref XmlTextWriter xmlWriter)
        {
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }
    }
}
