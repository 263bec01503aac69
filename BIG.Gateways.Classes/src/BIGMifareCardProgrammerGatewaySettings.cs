/*
 * Settings object for the Mifare card programmer gateway, built on BasicGatewaySettings. Either
 * constructor lets the base class build the instance, from a GUID with a database-or-string source
 * or from an XElement, and then stamps Kind with the GatewayKind.MifareCardPrg value.
 * SettingsFileName returns this type's own file name constant. Every advanced-settings override
 * forwards to the base unchanged.
 */
using System;
using System.Xml;
using System.Xml.Linq;

using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Gateways.Classes
{
    public class BIGMifareCardProgrammerGatewaySettings : BasicGatewaySettings
    {
        /// <summary>
        /// A const is copied into each caller at compile time, so changing this file name means
        /// rebuilding every assembly that reads it.
        /// </summary>
        public const string SETTINGSFILENAME = "MifareCardProgrammerGateway_setting.xml";

        public BIGMifareCardProgrammerGatewaySettings(string InstanceGUID, bool ReadSettingsFromDB, string Settings)
            : base(InstanceGUID, ReadSettingsFromDB, Settings)
        {
            // Kind is assigned only after the base constructor has returned, so anything the base
            // constructor runs sees Kind before this value. Convert.ToInt32 yields the enum
            // member's underlying integer.
            Kind = Convert.ToInt32(GatewayKind.MifareCardPrg);
        }

        public BIGMifareCardProgrammerGatewaySettings(XElement GatewaySettings)
            : base(GatewaySettings)
        {
            // Repeats the tagging so both construction paths end with the same Kind.
            Kind = Convert.ToInt32(GatewayKind.MifareCardPrg);
        }

        protected override string SettingsFileName
        {
            get { return SETTINGSFILENAME; }
        }

        protected override void LoadAdvancedSettings(XElement GatewaySettings)
        {
            // This and each following override pass arguments and results straight to
            // BasicGatewaySettings, so this type adds nothing beyond Kind and the file name.
            base.LoadAdvancedSettings(GatewaySettings);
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
            // xmlWriter is forwarded by ref, so whatever the base writes lands in the caller's
            // writer.
            base.GetXMLAdvancedSettings(ref xmlWriter);
        }
    }
}
