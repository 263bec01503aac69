/*
 * Settings object for the 5577 RFID card programmer gateway, built on BasicGatewaySettings. The
 * base class does the construction, from a GUID with a database-or-string source or from an
 * XElement, and the constructor body then tags Kind with the GatewayKind.CardPrg5577 value.
 * SettingsFileName returns this programmer's file name constant. Every advanced-settings override
 * returns whatever the base method returns.
 */
using System;

using BIG.Static;
using BIG.Static.Enum;
using BIG.Gateways.Classes;

using System.Xml;
using System.Xml.Linq;

namespace BIG.Gateways.Classes
{
    public class Rfid5577CardProgrammerGatewaySettings : BasicGatewaySettings
    {
        /// <summary>
        /// Being const, this string is copied into callers at compile time, so changing it means
        /// rebuilding them.
        /// </summary>
        public const string SETTINGSFILENAME = "BIG5577CardProgrammerGateway_settings.xml";

        public Rfid5577CardProgrammerGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings)
            : base(InstanceGUID, ReadSettingsFromDB, Settings)
        {
            // Runs after the base constructor; Convert.ToInt32 gives the CardPrg5577 member's
            // underlying integer.
            Kind = Convert.ToInt32(GatewayKind.CardPrg5577);
        }

        public Rfid5577CardProgrammerGatewaySettings(XElement GatewaySettings)
            : base(GatewaySettings)
        {
            // Ensures the XElement path ends with the same Kind as the GUID path.
            Kind = Convert.ToInt32(GatewayKind.CardPrg5577);
        }

        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            // Pure pass-through, like each override that follows, so this type stores no settings
            // of its own beyond Kind and the file name.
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
            // Forwards the caller's writer by ref so the base output goes into it.
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }
    }
}
