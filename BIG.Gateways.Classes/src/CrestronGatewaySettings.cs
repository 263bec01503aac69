/*
 * Holds the settings of one gateway using only the base class's fields. Both constructors run the
 * base constructor and then set Kind to the GatewayKind.BlueWave value, and SettingsFileName
 * returns the literal "BIGBlueWaveGateway_settings.xml", the same string BlueWaveGatewaySettings
 * uses. Every advanced-settings override forwards to its base version and returns that result.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Data.SqlClient;
using BIG.Static;

namespace BIG.Gateways.Classes
{
    public class CrestronGatewaySettings : BasicGatewaySettings
    {
        public CrestronGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings)
            : base(InstanceGUID, ReadSettingsFromDB, Settings)
        {
            // Set after the base constructor returns, so base construction runs before Kind has
            // this value.
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.BlueWave);
        }

        public CrestronGatewaySettings(XElement GatewaySettings)
            : base(GatewaySettings)
        {
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.BlueWave);
        }

        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            base.LoadAdvancedSettings(GatewaySettings);
        }

        public const string SETTINGSFILENAME = "BIGCrestronGateway_settings.xml";

        protected override String SettingsFileName
        {
            get
            {
                return "BIGBlueWaveGateway_settings.xml";
            }
        }

        /// <summary>
        /// No elements of this class are checked; success depends only on the base read.
        /// </summary>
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
        /// Reports a change only when the base class does, since this class keeps no values to
        /// compare.
        /// </summary>
        protected override bool AdvancedSettingsModified()
        {
            return base.AdvancedSettingsModified();
        }

        /// <summary>
        /// Writes the base elements only; this class appends none.
        /// </summary>
        protected override void GetXMLAdvancedSettings(ref XmlTextWriter xmlWriter)
        {
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }
    }
}
