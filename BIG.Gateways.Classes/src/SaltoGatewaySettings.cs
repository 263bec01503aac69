/*
 * Settings object for the Salto gateway on BasicGatewaySettings. Either constructor lets the base
 * class build from a GUID with a database-or-string source, or from an XElement, and then sets
 * Kind to the GatewayKind.Salto value. SettingsFileName returns the Salto file name constant. The
 * advanced-settings overrides all forward to the base unchanged, and the class also exposes name
 * and default TCP port constants.
 */
using System;

using BIG.Static;
using BIG.Static.Enum;
using BIG.Gateways.Classes;

using System.Xml;
using System.Xml.Linq;

namespace BIG.Gateways.Classes
{
    public class SaltoGatewaySettings : BasicGatewaySettings
    {
        /// <summary>
        /// Const values, this one and the two below, are inlined into callers at compile time, so
        /// editing any of them requires rebuilding the code that reads them.
        /// </summary>
        public const string SETTINGSFILENAME = "MelvetoWCPSaltoGateway_settings.xml";
        public const string GATEWAYNAME = "Melveto WCP Salto Gateway";
        public const int DEFAULTTCPPORT = 7101;

        public SaltoGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings)
            : base(InstanceGUID, ReadSettingsFromDB, Settings)
        {
            // Assigned only after the base constructor has finished, so Kind carries the Salto
            // value from then on.
            Kind = Convert.ToInt32(GatewayKind.Salto);
        }

        public SaltoGatewaySettings(XElement GatewaySettings)
            : base(GatewaySettings)
        {
            // Same Kind for the XElement construction path.
            Kind = Convert.ToInt32(GatewayKind.Salto);
        }

        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            // Passes straight through, as every override below does, so no Salto-specific settings
            // such as the TCP port are loaded or saved by these methods.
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
            // Writer forwarded by ref unchanged.
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }
    }
}
