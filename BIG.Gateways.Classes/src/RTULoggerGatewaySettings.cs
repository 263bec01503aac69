/*
 * Settings object for the RTU logger gateway, derived from BasicGatewaySettings. Construction
 * happens in the base class, from a GUID with a database-or-string source or from an XElement,
 * after which Kind is set to the GatewayKind.RTULogger value. SettingsFileName returns the
 * logger's file name constant. The advanced-settings overrides each call the base method and
 * return its result.
 */
using System;
using System.Xml;
using System.Xml.Linq;

using BIG.Static;
using BIG.Static.Enum;
using BIG.Gateways.Classes;

namespace BIG.Gateways.Classes
{
    public class RTULoggerGatewaySettings : BasicGatewaySettings   
    {
        /// <summary>
        /// Inlined into every caller as a compile-time constant, so a rename needs those callers
        /// rebuilt.
        /// </summary>
        public const string SETTINGSFILENAME = "BIGRTULoggerGateway_settings.xml";

        public RTULoggerGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings) :
            base(InstanceGUID, ReadSettingsFromDB, Settings)
        {
            // Set only after the base constructor returns, so code inside that constructor cannot
            // see the RTULogger value yet.
            Kind = Convert.ToInt32(GatewayKind.RTULogger);
        }

        public RTULoggerGatewaySettings(XElement GatewaySettings)
            : base(GatewaySettings)
        {
            // Same Kind assignment for the XElement path.
            Kind = Convert.ToInt32(GatewayKind.RTULogger);
        }

        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            // Forwards unchanged; this and the later overrides leave loading, reading, saving,
            // modification checks and XML output entirely to BasicGatewaySettings.
            base.LoadAdvancedSettings(GatewaySettings);
        }

        protected override string SettingsFileName
        {
            get { return SETTINGSFILENAME; }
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

        protected override void GetXMLAdvancedSettings(ref XmlTextWriter xmlWriter)
        {
            // By-ref writer handed straight to the base.
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }
    }
}
