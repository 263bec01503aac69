/*
 * Settings object for the GSM gateway, layered on BasicGatewaySettings. Both constructors hand
 * their input to the base class, either a GUID with a database-or-string source or an XElement,
 * and then set Kind to the GatewayKind.GSM value. SettingsFileName supplies the GSM file name
 * constant. Each read, save, change-check and XML override simply calls the base implementation.
 */
using System;
using System.Xml;
using System.Xml.Linq;

using BIG.Static;
using BIG.Static.Enum;


namespace BIG.Gateways.Classes
{
    public class GSMGatewaySettings : BasicGatewaySettings
    {
        /// <summary>
        /// As a const, this name is compiled into every caller, and those callers must be rebuilt
        /// if it changes.
        /// </summary>
        public const string SETTINGSFILENAME = "GSMGateway_settings.xml";

        public GSMGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings)
            : base(InstanceGUID, ReadSettingsFromDB, Settings)
        {
            // Runs after the base constructor, so Kind holds the GSM value only once base
            // construction has finished.
            Kind = Convert.ToInt32(GatewayKind.GSM);
        }

        public GSMGatewaySettings(XElement GatewaySettings)
            : base(GatewaySettings)
        {
            // Gives the XElement path the same Kind as the GUID path.
            Kind = Convert.ToInt32(GatewayKind.GSM);
        }

        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            // Forwards unchanged, as do all overrides below; GSM settings therefore behave exactly
            // like the base settings apart from Kind and file name.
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
            // The writer is passed by ref and handed on as is.
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }
    }
}
