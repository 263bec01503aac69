/*
 * Configures the UI gateway kind on the base settings class. Both constructors set Kind to the
 * GatewayKind.UI value after base construction, SettingsFileName returns SETTINGSFILENAME, and
 * every advanced-settings override returns its base call's result, so storage and change tracking
 * are entirely the base class's.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Data.SqlClient;
using BIG.Static;

namespace BIG.Gateways.Classes
{
    public class UIGatewaySettings : BasicGatewaySettings
    {
        public UIGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings)
            : base(InstanceGUID, ReadSettingsFromDB, Settings)
        {
            // Assigned after the base constructor has run; the enum value is stored as its integer
            // value.
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.UI); 
        }

        public UIGatewaySettings(XElement GatewaySettings)
            : base(GatewaySettings)
        {
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.UI);
        }

        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            base.LoadAdvancedSettings(GatewaySettings);
        }

        public const string SETTINGSFILENAME = "UIGateway_settings.xml";

        protected override String SettingsFileName
        {
            get
            {
                return SETTINGSFILENAME;
            }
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
            // Returns the base file read's result, with no extra parameters read.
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
            // Only base values are compared.
            return base.AdvancedSettingsModified();
        }

        protected override void GetXMLAdvancedSettings(ref XmlTextWriter xmlWriter)
        {
            // Only base elements are written.
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }
    }
}
