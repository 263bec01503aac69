/*
 * Prepares the plant list and starts the WCS main window. On a first run without WCSPlants.config,
 * settings from the Software\Melveto\WCS registry key are written into that file as one default
 * server with one card programmer, and the old registry values are removed. Every Server element
 * of the file then becomes a Plant in the shared PlantsFunctions.Plants list, and any connection
 * string or default-plant crypto corrections are written back through one save. The plant named by
 * LastPlantUID, or else the first one, supplies the database that decides whether the UI runs in
 * en-US before MainForm.WCSMainForm is run. Any exception ends startup with a message box.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Skins;
using DevExpress.UserSkins;
using BIG;
using MLRuntime;
using Static = BIG.Static;

namespace Melveto.WCS.Package
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                "000000000".Trim('0');
                // Both calls come before any window is created, because
                // SetCompatibleTextRenderingDefault throws InvalidOperationException once the
                // first window exists, which here would be the wait form further down.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                //Set multi-tenancy parameters
                if (!File.Exists("WCSPlants.config"))  //Multi-tenancy configuration does not exist
                {
                    // A fresh GUID is made on each first run. It becomes the plant UID in the file
                    // and, through LastPlantUID, the plant selected at startup.
                    string serverUID = Guid.NewGuid().ToString("D");
                    string serverName = "Default";
                    string connectionString = Static.Registry.GetKeyFromReg("Software\\Melveto\\WCS", "DBConnectionString");
                    string wcsHost = Static.Registry.GetKeyFromReg("Software\\Melveto\\WCS", "MasterGatewayHost", "127.0.0.1");
                    int wcsPort = Static.Registry.GetKeyFromRegAsInt("Software\\Melveto\\WCS", "MasterGatewayPort", 4321);
                    bool wcsUseCrypto = Static.Registry.GetKeyFromRegAsBool("Software\\Melveto\\WCS", "MasterGatewayUseCrypto", false);
                    string wcsCryptoKey = Static.Registry.GetKeyFromReg("Software\\Melveto\\WCS", "MasterGatewayCryptoKey");
                    string cardProgrammerUID = Guid.NewGuid().ToString("D");
                    string cardProgrammerName = "Default";
                    string cardProgrammerHost = Static.Registry.GetKeyFromReg("Software\\Melveto\\WCS", "CardProgrammerGatewayHost", "127.0.0.1");
                    int cardProgrammerPort = Static.Registry.GetKeyFromRegAsInt("Software\\Melveto\\WCS", "CardProgrammerGatewayPort", 8001);
                    // Unlike the other flags, this one is read as text and parsed with
                    // Convert.ToBoolean. A stored value other than true or false, in any letter
                    // case, throws FormatException and ends startup through the outer catch.
                    bool cardProgrammerUseCrypto = Convert.ToBoolean(Static.Registry.GetKeyFromReg("Software\\Melveto\\WCS", "CardProgrammerGatewayUseCryptography", "false"));
                    string cardProrammerCryptoKey = Static.Registry.GetKeyFromReg("Software\\Melveto\\WCS", "CardProgrammerGatewayCryptoKey");
                    
                    //<MultiServer>
                    //    <Server Default="True" UID="59043fac-bdfb-49dd-a11e-491125492b09">
                    //        <Name><![CDATA[Default]]></Name>
                    //        <ConnectionString>@DB_CONNECTION_STRING@</ConnectionString>
                    //        <WCSHost>127.0.0.1</WCSHost>
                    //        <WCSPort>4321</WCSPort>
                    //        <WCSUseCrypto>False</WCSUseCrypto>
                    //        <WCSCrytoKey>@KEY@</WCSCrytoKey>
                    //        <CardProgrammers>
                    //            <CardProgrammer UID="48b5f0c2-3543-4232-ad74-b2e3a14a55ba">
                    //                <Name><![CDATA[Default]]></Name>
                    //                <Host>127.0.0.1</Host>
                    //                <Port>8001</Port>
                    //                <UseCrypto>False</UseCrypto>
                    //                <CrytoKey>@KEY@</CrytoKey>
                    //            </CardProgrammer>
                    //        </CardProgrammers>
                    //    </Server>
                    //</MultiServer>
                    string parsableString = "<MultiServer>" +
                                    "<Server Default=\"True\" UID=\"" + serverUID + "\">" +
                                        "<Name><![CDATA[" + serverName + "]]></Name>" +
                                        "<ConnectionString>" + System.Security.SecurityElement.Escape(connectionString) + "</ConnectionString>" +
                                        "<WCSHost>" + System.Security.SecurityElement.Escape(wcsHost) + "</WCSHost>" +
                                        "<WCSPort>" + wcsPort.ToString() + "</WCSPort>" +
                                        "<WCSUseCrypto>" + wcsUseCrypto.ToString() + "</WCSUseCrypto>" +
                                        "<WCSCrytoKey>" + System.Security.SecurityElement.Escape(wcsCryptoKey) + "</WCSCrytoKey>" +
                                        "<CardProgrammers>" +
                                            "<CardProgrammer UID=\"" + cardProgrammerUID + "\">" +
                                                "<Name><![CDATA[" + cardProgrammerName + "]]></Name>" +
                                                "<Host>" + System.Security.SecurityElement.Escape(cardProgrammerHost) + "</Host>" +
                                                "<Port>" + cardProgrammerPort.ToString() + "</Port>" +
                                                "<UseCrypto>" + cardProgrammerUseCrypto.ToString() + "</UseCrypto>" +
                                                "<CrytoKey>" + System.Security.SecurityElement.Escape(cardProrammerCryptoKey) + "</CrytoKey>" +
                                            "</CardProgrammer>" +
                                        "</CardProgrammers>" +
                                    "</Server>" +
                                 "</MultiServer>";
                    // The text values are XML-escaped before concatenation, so a connection string
                    // or key that contains '<' or '&' still produces a file that XElement.Parse accepts.
                    File.WriteAllText("WCSPlants.config", parsableString);
                    // Storing the new UID lets the FindIndex below pick this server, so a first
                    // run starts on the plant just written.
                    Static.Registry.WriteKeyIntoReg("Software\\Melveto\\WCS", "LastPlantUID", serverUID, true);
                    // These two values are already in the new file, so removing them now keeps the
                    // compatibility step in the loop from reading them again on this or any later
                    // start.
                    Static.Registry.RemoveItemFromReg("Software\\Melveto\\WCS", "MasterGatewayUseCrypto");
                    Static.Registry.RemoveItemFromReg("Software\\Melveto\\WCS", "MasterGatewayCryptoKey");
                }
                // This runs on every start, whether or not the file was just created, so the old
                // registry values are removed once a config file exists. The gateway crypto keys
                // of an existing file are left for the compatibility step below.
                Static.Registry.RemoveItemFromReg("Software\\Melveto\\WCS", "DBConnectionString");
                Static.Registry.RemoveItemFromReg("Software\\Melveto\\WCS", "MasterGatewayHost");
                Static.Registry.RemoveItemFromReg("Software\\Melveto\\WCS", "MasterGatewayPort");
                Static.Registry.RemoveItemFromReg("Software\\Melveto\\WCS", "CardProgrammerGatewayHost");
                Static.Registry.RemoveItemFromReg("Software\\Melveto\\WCS", "CardProgrammerGatewayPort");
                Static.Registry.RemoveItemFromReg("Software\\Melveto\\WCS", "CardProgrammerGatewayUseCryptography");
                Static.Registry.RemoveItemFromReg("Software\\Melveto\\WCS", "CardProgrammerGatewayCryptoKey");

                // PlantsFunctions.Plants is shared static state; it is created or emptied here so
                // that the list holds only the Server elements read below.
                if (PlantsFunctions.Plants == null)
                {
                    PlantsFunctions.Plants = new System.Collections.Generic.List<Plant>();
                }
                else
                {
                    PlantsFunctions.Plants.Clear();
                }
                // One flag serves all plants: a change to any of them triggers a single save after
                // the loop rather than one save per plant.
                bool plant_saving = false;
                // Only direct Server children of the root are read; a missing or malformed file
                // throws here and is reported by the outer catch.
                foreach (XElement el in XElement.Parse(File.ReadAllText("WCSPlants.config")).Elements("Server"))
                {
                    Plant plant = new Plant(el);
                    // The returned string is compared with the one read from the file, and only a
                    // difference marks the plant as changed.
                    string correct_cpstring = Static.ConnectionString.CheckAndUpdateSAPassword(plant.ConnectionString);
                    if (correct_cpstring != plant.ConnectionString)
                    {
                        plant.ConnectionString = correct_cpstring;
                        plant_saving = true;
                    }

                    //For compatibility, we check if there is WCS saved on the Registry 
                    //   if there is, move KEYs from the registry into the file and delete them from the registry
                    if (plant.IsDefault && Static.Registry.IsItemPresentIntoReg("Software\\Melveto\\WCS", "MasterGatewayUseCrypto", "HKEY_LOCAL_MACHINE"))
                    {
                        // The keys are removed right after they are read, so only the first
                        // default plant in file order can take them over; later plants find them
                        // absent.
                        bool currentM5Gw_UseCryptography = Static.Registry.GetKeyFromRegAsBool("Software\\Melveto\\WCS", "MasterGatewayUseCrypto", false);//Master Gateway UseCryptography
                        string currentM5Gw_CryptoKey = Static.Registry.GetKeyFromReg("Software\\Melveto\\WCS", "MasterGatewayCryptoKey"); //Master Gateway Key

                        // Removal happens even when the values already match the file, so the next
                        // start skips this step.
                        Static.Registry.RemoveItemFromReg("Software\\Melveto\\WCS", "MasterGatewayUseCrypto");
                        Static.Registry.RemoveItemFromReg("Software\\Melveto\\WCS", "MasterGatewayCryptoKey");
                        if (currentM5Gw_UseCryptography != plant.UseCrypto || currentM5Gw_CryptoKey != plant.CryptoKey)
                        {
                            plant.UseCrypto = currentM5Gw_UseCryptography;
                            plant.CryptoKey = currentM5Gw_CryptoKey;
                            plant_saving = true;
                        }
                    }
                    // Called only after both possible corrections have been applied to the plant.
                    plant.UpdatePreviousValue();
                    PlantsFunctions.Plants.Add(plant);
                }
                if (plant_saving)
                {
                    // The save runs once, after every Server element has been turned into a plant
                    // and added to the list.
                    PlantsFunctions.SavePlantsConfig();
                }

                // The registry is read once per plant inside the predicate. FindIndex returns -1
                // when no UID matches or the list is empty. For example, with three plants and
                // LastPlantUID equal to the second one's UID the index is 1; with a UID that
                // matches none it is -1, which is reset to 0 below.
                PlantsFunctions.CurrentPlantIndex = PlantsFunctions.Plants.FindIndex(plant => plant.UID == Static.Registry.GetKeyFromReg("Software\\Melveto\\WCS", "LastPlantUID"));
                //If there are at least one plant configured
                if (PlantsFunctions.Plants.Count > 0)
                {
                    if (PlantsFunctions.CurrentPlantIndex < 0)
                    {
                        PlantsFunctions.CurrentPlantIndex = 0;
                    }

                    // Register the skin container assembly
                    Assembly assembly = typeof(DevExpress.UserSkins.SkinRALTEVO).Assembly;
                    // SkinRegistration's constructor makes the same call; doing it here makes the
                    // skins available before any form is built.
                    DevExpress.Skins.SkinManager.Default.RegisterAssembly(assembly);
                    // Register all available skins
                    DevExpress.UserSkins.BonusSkins.Register();

                    //Check if the selected language on user is English
                    bool anyUserWithEnglishLanguage = false;
                    // Any failure in this block, such as an unreachable server or a missing
                    // SETTINGS table, leaves anyUserWithEnglishLanguage false, and the program
                    // starts in the current culture.
                    SqlConnection conn = new SqlConnection();
                    try
                    {
                        conn.ConnectionString = Static.ConnectionString.GetConnectionStringForDotNet2(PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].ConnectionString);
                        SqlCommand comm = new SqlCommand
                        {
                            Connection = conn,
                            CommandType = CommandType.Text,
                        };
                        conn.Open();
                        // Counts per-user settings rows (a null ID_USER counts as 0 and is
                        // excluded) whose DefaultLanguage value contains en; one such user is
                        // enough to switch the whole program to English.
                        comm.CommandText = "SELECT COUNT(ID) FROM [SETTINGS] WHERE ISNULL(ID_USER,0)>0 AND Name='DefaultLanguage' AND Value LIKE '%en%'";
                        object result = comm.ExecuteScalar();
                        conn.Close();
                        // The DBNull check guards the conversion, and a count of 0 gives false.
                        anyUserWithEnglishLanguage = !DBNull.Value.Equals(result) && Convert.ToInt32(result) > 0;
                    }
                    catch
                    {
                        //do nothing
                    }
                    finally
                    {
                        // Closes the connection when Open succeeded but the query failed before
                        // the Close above ran.
                        if (conn != null && conn.State != ConnectionState.Closed)
                        {
                            conn.Close();
                        }
                    }
                    //Avvio la MainForm
                    InformationWaitingForm informationWaitingForm = new InformationWaitingForm();
                    if (anyUserWithEnglishLanguage)
                    {
                        // Both cultures are set on this UI thread before the wait form and the
                        // main form are shown, and BroadcastLanguageChanged is called only after
                        // both are set.
                        System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                        System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
                        System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
                        MLRuntime.MLRuntime.BroadcastLanguageChanged();
                    }
                    // DoEvents lets the wait form process its pending messages before it is
                    // disposed, just ahead of Application.Run, which then runs until the main form
                    // closes.
                    informationWaitingForm.DisplayFormShow(ConstantsTranslatable.MessageHeaderOpenProgram, ConstantsTranslatable.MessagePleaseWait);
                    Application.DoEvents();
                    informationWaitingForm.Dispose();
                    Application.Run(MainForm.WCSMainForm);
                }
                else
                {
                    // An existing file with no Server elements lands here; because the file
                    // exists, it is not regenerated on the next start.
                    MessageBox.Show("Main Program Error: no plant defined!");
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is shown, not the stack trace, and Main then returns,
                // so the program exits.
                MessageBox.Show("Main Program Error: " + ex.Message);
            }
        }
    }
}
