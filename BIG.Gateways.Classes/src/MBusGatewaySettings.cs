/*
 * Declares two settings classes that each add nothing to the base gateway settings.
 * MBusGatewaySettings sets Kind to the GatewayKind.MBus value, and BlueWaveGatewaySettings sets it
 * to the GatewayKind.BlueWave value. Each constructor sets Kind after base construction, and each
 * class's SettingsFileName returns its own SETTINGSFILENAME constant. Every advanced-settings
 * override in both classes forwards to the base version and returns that result, so the two differ
 * only in kind and file name.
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
    /// Settings for the MBus gateway kind; it keeps no values beyond those of the base class.
    /// </summary>
    public class MBusGatewaySettings : BasicGatewaySettings
    {
        public MBusGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings)
            : base(InstanceGUID, ReadSettingsFromDB, Settings) 
        {
            // Set after the base constructor returns, so base construction runs before Kind holds
            // this value.
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.MBus);

        }

        public MBusGatewaySettings(XElement GatewaySettings)
            : base(GatewaySettings)
        {
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.MBus);
        }

        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            base.LoadAdvancedSettings(GatewaySettings);
        }

        /// <summary>
        /// Value returned by SettingsFileName.
        /// </summary>
        public const string SETTINGSFILENAME = "BIGMBusGateway_settings.xml";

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

        protected override bool AdvancedSettingsModified()
        {
            // Reports changes only in base values, since this class stores none.
            return base.AdvancedSettingsModified();
        }

        protected override void GetXMLAdvancedSettings(ref XmlTextWriter xmlWriter)
        {
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }
    }

    /// <summary>
    /// Has the same shape as MBusGatewaySettings, but sets a different Kind and uses a different
    /// file name.
    /// </summary>
    public class BlueWaveGatewaySettings : BasicGatewaySettings
    {
        public BlueWaveGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings)
            : base(InstanceGUID, ReadSettingsFromDB, Settings) 
        {
            // Set after base construction, like the MBus constructor.
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.BlueWave);

        }

        public BlueWaveGatewaySettings(XElement GatewaySettings)
            : base(GatewaySettings)
	    {
            this.Kind = Convert.ToInt32(BIG.Static.Enum.GatewayKind.BlueWave);
	    }

        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            base.LoadAdvancedSettings(GatewaySettings);
        }

        /// <summary>
        /// Same string that CrestronGatewaySettings returns from its SettingsFileName.
        /// </summary>
        public const string SETTINGSFILENAME = "BIGBlueWaveGateway_settings.xml";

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

        protected override bool AdvancedSettingsModified()
        {
            return base.AdvancedSettingsModified();
        }

        /// <summary>
        /// Writes only base elements.
        /// </summary>
        protected override void GetXMLAdvancedSettings(ref XmlTextWriter xmlWriter)
        {
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }
    }
}
