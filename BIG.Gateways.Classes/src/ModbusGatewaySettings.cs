/*
 * Configures a single gateway kind on top of the base settings class. Both constructors set Kind
 * to the GatewayKind.Modbus value after base construction, and SettingsFileName returns
 * SETTINGSFILENAME. Every advanced-settings override calls its base version and returns that
 * result unchanged, so this class adds no fields, elements or database rows of its own.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Linq;
using BIG.Static;

namespace BIG.Gateways.Classes
{
    public class ModbusGatewaySettings : BasicGatewaySettings
    {
        public ModbusGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings)
            : base(InstanceGUID, ReadSettingsFromDB, Settings)
        {
            // Runs only after the base constructor has finished, so base construction does not see
            // this Kind.
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.Modbus); 
        }

        public ModbusGatewaySettings(XElement GatewaySettings)
            : base(GatewaySettings)
        {
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.Modbus);
        }

        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            // No extra elements are read from the passed element.
            base.LoadAdvancedSettings(GatewaySettings);
        }

        /// <summary>
        /// The settings file used at run time; SettingsFileName returns it.
        /// </summary>
        public const string SETTINGSFILENAME = "BIGModbusGateway_settings.xml";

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
        /// Only base values can make this true, since this class keeps no copies of its own.
        /// </summary>
        protected override bool AdvancedSettingsModified()
        {
            return base.AdvancedSettingsModified();
        }

        protected override void GetXMLAdvancedSettings(ref XmlTextWriter xmlWriter)
        {
            // Nothing is written beyond the base elements.
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }

    }
}
