/*
 * Settings object for the master gateway on top of BasicGatewaySettings. Each constructor lets the
 * base class build from a GUID with a database-or-string source, or from an XElement, and
 * afterwards records Kind as the GatewayKind.Master value. SettingsFileName returns the master
 * file name constant. All advanced-settings overrides delegate directly to the base.
 */
using System;
using System.Xml;
using System.Xml.Linq;

using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Gateways.Classes
{
    public class MasterGatewaySettings : BasicGatewaySettings
    {
        /// <summary>
        /// Const value, inlined into callers at compile time, so a change requires recompiling
        /// them.
        /// </summary>
        public const string SETTINGSFILENAME = "MasterGateway_settings.xml";

        public MasterGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings) :
            base(InstanceGUID, ReadSettingsFromDB, Settings)
        {
            // Assigned after base construction completes; Convert.ToInt32 turns the Master enum
            // member into its integer value.
            Kind = Convert.ToInt32(GatewayKind.Master);
        }

        public MasterGatewaySettings(XElement GatewaySettings)
            : base(GatewaySettings)
        {
            // Keeps Kind identical whichever constructor is used.
            Kind = Convert.ToInt32(GatewayKind.Master);
        }

        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            // Like every override in this class, this passes straight through, so no
            // master-specific settings are loaded, read, saved or written here.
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
            // The caller's writer reference is forwarded by ref without change.
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }
    }
}
