/*
 * Binds the base gateway settings to a single gateway kind and settings file name. Both
 * constructors set Kind after base construction, and each advanced-settings override returns the
 * base result unchanged, so loading, saving and change tracking are all the base class's.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using BIG.Static;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Declares no fields, so the base class holds all of its state.
    /// </summary>
    public class KabaSaflok6000GatewaySettings : BasicGatewaySettings
    {
        public KabaSaflok6000GatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings) : base(InstanceGUID, ReadSettingsFromDB, Settings)
        {
            // Assigned after the base constructor has returned; the enum member is stored as its
            // integer value.
            Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.DormaKabaSaflokSystem6000);
        }

        public KabaSaflok6000GatewaySettings(XElement GatewaySettings) : base(GatewaySettings)
        {
            Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.DormaKabaSaflokSystem6000);
        }

        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            base.LoadAdvancedSettings(GatewaySettings);
        }

        public const string SETTINGSFILENAME = "BIGDormaKabaSaflok6000Gateway_settings.xml";

        /// <summary>
        /// SETTINGSFILENAME is the value returned here.
        /// </summary>
        protected override string SettingsFileName { get { return SETTINGSFILENAME; } }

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
            return base.SaveAdvancedSettingsToDB();
        }

        protected override bool SaveAdvancedSettingsToFile()
        {
            return base.SaveAdvancedSettingsToFile();
        }

        /// <summary>
        /// With no extra fields, only the base class can report a change.
        /// </summary>
        protected override bool AdvancedSettingsModified()
        {
            return base.AdvancedSettingsModified();
        }

        /// <summary>
        /// The output holds only the elements the base class writes.
        /// </summary>
        protected override void GetXMLAdvancedSettings(ref XmlTextWriter xmlWriter)
        {
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }
    }
}
