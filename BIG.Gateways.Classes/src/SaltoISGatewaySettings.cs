/*
 * Settings for the SaltoIS gateway: both constructors pass their input to BasicGatewaySettings and
 * then tag the instance with the SaltoIS gateway kind. The class supplies its own settings file
 * name, and every advanced-settings override hands the call straight to the base class with
 * nothing added.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using BIG.Static;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// SaltoIS gateway settings are apply and stored to xml file
    /// </summary>
    public class SaltoISGatewaySettings : BasicGatewaySettings
    {
        /// <summary>
        /// Exposed to the base class through the SettingsFileName override.
        /// </summary>
        public const string SETTINGSFILENAME = "BIGSaltoISGateway_settings.xml";
        public SaltoISGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings) : base(InstanceGUID, ReadSettingsFromDB, Settings)
        {
            // C# runs the base constructor first, so Kind holds the SaltoIS value only after it
            // returns.
            Kind = System.Convert.ToInt32(BIG.Static.Enum.GatewayKind.SaltoIS);
        }

        /// <summary>
        /// Builds the settings from an XML element instead of from an instance GUID, a database
        /// flag and a settings string.
        /// </summary>
        public SaltoISGatewaySettings(XElement GatewaySettings) : base(GatewaySettings)
        {
            Kind = System.Convert.ToInt32(BIG.Static.Enum.GatewayKind.SaltoIS);
        }



        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            base.LoadAdvancedSettings(GatewaySettings);
        }

        protected override string SettingsFileName
        {
            get { return SaltoISGatewaySettings.SETTINGSFILENAME; }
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
        /// The writer is passed by reference, so the base may replace it.
        /// </summary>
        protected override void GetXMLAdvancedSettings(ref XmlTextWriter xmlWriter)
        {
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }
    }
}
