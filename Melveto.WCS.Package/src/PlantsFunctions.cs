/*
 * Serialises the shared static Plants list to WCSPlants.config as a MultiServer XML document whose
 * layout the Plant and CardProgrammer XML constructors read back.
 */
using System.Collections.Generic;
using System.Security;

namespace Melveto.WCS.Package
{
    class PlantsFunctions
    {
        public static void SavePlantsConfig()
        {
            // Built by string concatenation: names go inside CDATA, text fields pass through
            // SecurityElement.Escape, and bools are written as "True" or "False".
            string xmlText = "<MultiServer>";
            for (int i = 0; i < Plants.Count; i++)
            {
                xmlText +=
                    "<Server Default=\"" + Plants[i].IsDefault.ToString() + "\" UID=\"" + Plants[i].UID + "\"><Name><![CDATA[" + Plants[i].Name + "]]></Name><ConnectionString>" + SecurityElement.Escape(Plants[i].ConnectionString) +
                    "</ConnectionString><WCSHost>" + SecurityElement.Escape(Plants[i].Host) + "</WCSHost><WCSPort>" + Plants[i].Port.ToString() + "</WCSPort><WCSUseCrypto>" + Plants[i].UseCrypto.ToString() + "</WCSUseCrypto><WCSCrytoKey>" + SecurityElement.Escape(Plants[i].CryptoKey) + "</WCSCrytoKey><CardProgrammers>";
                
                for (int j = 0; j < Plants[i].CardProgrammers.Count; j++)
                {
                    xmlText +=
                        "<CardProgrammer UID=\"" + Plants[i].CardProgrammers[j].UID + "\"><Name><![CDATA[" + Plants[i].CardProgrammers[j].Name + "]]></Name><Host>" + SecurityElement.Escape(Plants[i].CardProgrammers[j].Host) + "</Host><Port>" + Plants[i].CardProgrammers[j].Port.ToString() + "</Port><UseCrypto>" + Plants[i].CardProgrammers[j].UseCrypto.ToString() + "</UseCrypto><CrytoKey>" + SecurityElement.Escape(Plants[i].CardProgrammers[j].CryptoKey) + "</CrytoKey></CardProgrammer>";
                }
                xmlText += "</CardProgrammers></Server>";

                // The snapshot is taken per plant before the file is written, so if WriteAllText
                // throws, every plant already reports no changes.
                Plants[i].UpdatePreviousValue();
            }

            xmlText += "</MultiServer>";

            // The path is relative, so it resolves against the process's current directory; an
            // existing file is overwritten.
            System.IO.File.WriteAllText(WCSPlantConfig, xmlText);
        }

        public static List<Plant> Plants = new List<Plant>();
        /// <summary>
        /// Starts at -1, which is outside the index range of Plants.
        /// </summary>
        public static int CurrentPlantIndex = -1;

        public const string WCSPlantConfig = "WCSPlants.config";
        public const string REGITEM_LASTPLANTUID = "LastPlantUID";
    }
}
