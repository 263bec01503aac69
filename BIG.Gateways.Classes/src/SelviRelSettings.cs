/*
 * Holds the settings of one gateway instance whose Kind is MelvetoWCPCardPrg. Both constructors,
 * reads from XML, the database or a file, saves, the modified check and XML output all run in
 * BasicGatewaySettings. This class contributes only its settings file name and Kind.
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
    /// Melveto WCP card programmer gateway settings. Every override forwards to the base class.
    /// </summary>
    public class SelviRelSettings : BasicGatewaySettings
    {
        public SelviRelSettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings)
            : base(InstanceGUID, ReadSettingsFromDB, Settings)
        {
            // Kind is assigned after the base constructor returns, in the same way in both
            // constructors.
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.MelvetoWCPCardPrg);
        }

        /// <summary>
        /// Builds the settings from an XElement, and the base constructor handles its content.
        /// </summary>
        public SelviRelSettings(XElement GatewaySettings)
            : base(GatewaySettings)
        {
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.MelvetoWCPCardPrg);
        }

        /// <summary>
        /// Public so the file name is available without an instance, and SettingsFileName returns
        /// it at run time.
        /// </summary>
        public const string SETTINGSFILENAME = "SelviRel_settings.xml";

        protected override string SettingsFileName
        {
            get
            {
                // Returns the class constant, so the file name is set in one place.
                return SETTINGSFILENAME;
            }
        }

        /// <summary>
        /// Adds no elements of its own, so the base reads every value from the XElement.
        /// </summary>
        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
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

        /// <summary>
        /// Saves only what the base class stores, and returns its success flag unchanged.
        /// </summary>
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
        /// The output holds only base elements. A new setting needs matching element names here and
        /// in LoadAdvancedSettings, or its value is lost when the XML is loaded back.
        /// </summary>
        protected override void GetXMLAdvancedSettings(ref XmlTextWriter xmlWriter)
        {
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }
    }
}
