/*
 * Moves device kinds and their images between the database and a folder, and adds lookups for
 * gateway data formats, measure units, phone numbers and the environments a user or caller may
 * open. Export writes the chosen device kinds to DeviceKinds.json and each referenced image to a
 * file named by its ID, hash and name. Import reads those files back in two steps: it first maps
 * each exported image ID to a local image found or saved by hash, then creates or updates device
 * kinds with the remapped IDs. Two routines reset default KNX images from the install folder or
 * assign icons listed in a semicolon file. The reader-based queries return true only when rows
 * come back, and the environment lookups filter card links by validity dates and the time-slot
 * calendar before selecting environments.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using Newtonsoft.Json;
using PhoneNumbers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; O'Neil
        /// becomes O''Neil. Convert.ToString turns a null into an empty string, so a null name
        /// yields the literal ''.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds a comma-separated ID list by parsing each trimmed piece as an invariant-culture
        /// integer and writing it back, so only digits and an optional sign reach the IN clause; "
        /// 3, 7,12" becomes "3,7,12". An empty string, an empty piece as in "3,,7", a non-numeric
        /// piece or an out-of-range number makes int.Parse throw. ExportDeviceKinds catches that
        /// and returns false.
        /// </summary>
        private static string ToIntegerList(string ids)
        {
            return string.Join(",", ids.Split(',').Select(s => int.Parse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
        }

        #region Import-Export DeviceKinds e Images

        /// <summary>
        /// Reports which device kinds in FolderPath\DeviceKinds.json already exist for the given
        /// gateway kind, matching by name. The out string collects each matching name followed by a
        /// comma, for example "Light,Blind,". It stays empty when the file is absent or nothing
        /// matches, and the method still returns true. On any exception the out string holds the
        /// exception message instead and the result is false, so callers must check the return
        /// value before treating the string as a name list.
        /// </summary>
        public bool CheckImportDeviceKinds(string FolderPath, string currentUserLanguage, out string listAlreadyPresentDeviceKind, Static.Enum.GatewayKind GatewayKind)
        {
            bool ret = true;
            listAlreadyPresentDeviceKind = "";
            try
            {
                if (File.Exists(FolderPath + "\\DeviceKinds.json"))
                {
                    List<BIGDeviceKindDB> deviceKindToImport;
                    deviceKindToImport = JsonConvert.DeserializeObject<List<BIGDeviceKindDB>>(File.ReadAllText(FolderPath + "\\DeviceKinds.json"));
                    for (int j = 0; j < deviceKindToImport.Count(); j++)
                    {
                        List<BIGDeviceKindDB> listDeviceKind;
                        // The name is matched together with the gateway kind only.
                        // ImportDeviceKinds also requires both data formats to match, so a name
                        // listed here can still be imported as a new device kind when its formats
                        // differ.
                        if (GetDeviceKindByWhereClause("NAME = '" + EscapeSqlLiteral(deviceKindToImport[j].Name) + "'  and GATEWAY_KIND = " + ((int)GatewayKind).ToString(), out listDeviceKind))
                        { //device kind already defined
                            listAlreadyPresentDeviceKind += deviceKindToImport[j].Name + ",";
                        }                       
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "CheckImportDeviceKinds", ex.Message);
                listAlreadyPresentDeviceKind = ex.Message;
                ret = false;
            }
            return ret;       
        }
        
        /// <summary>
        /// Imports a folder written by ExportDeviceKinds in two phases, images first and device
        /// kinds second. The device kinds refer to images by their exported IDs, so they need the
        /// old-to-new map built in the first phase. An existing device kind with the same name,
        /// gateway kind and both data formats is overwritten only when ImportAll is true and is
        /// skipped otherwise. Any exception stops the import, is logged and returns false; this
        /// method does not undo images or device kinds saved before it.
        /// </summary>
        public bool ImportDeviceKinds(string FolderPath, string currentUserLanguage, bool ImportAll, Static.Enum.GatewayKind GatewayKind)
        {
            bool ret = true;
            try
            {
                if (File.Exists(FolderPath + "\\DeviceKinds.json"))
                {
                    // Maps an image ID from the exporting database to the ID of the matching image
                    // in this database.
                    Dictionary<int, int> hashImages = new Dictionary<int, int>();                    
                    // The Images folder is optional; without it the map stays empty and no image
                    // IDs are remapped below.
                    String Directory = FolderPath + @"\Images\";
                    if (System.IO.Directory.Exists(Directory))
                    {
                        String[] images = System.IO.Directory.GetFiles(Directory);
                        for (int i = 0; i < images.Length; i++)
                        {
                            _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "ImportDeviceKinds: " + images[i]);
                            // Export names each file <ID>_<hash>_<name>, so piece 0 is the
                            // exported ID and piece 1 the hash. A file whose name has no
                            // underscore is skipped. For 12_H_lamp_on.png the pieces are 12, H,
                            // lamp and on.png.
                            string[] fileName = Path.GetFileName(images[i]).Split('_');
                            _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "ImportDeviceKinds: " + images[i] + " - HASH=" + (fileName.Length > 1 ? fileName[1] : ""));
                            BIGImageDB img=null;
                            if (fileName.Length>1)
                            {
                                //HASH ORIGINALE
                                if (this.GetImageByHash(fileName[1], out img))
                                {
                                    // An image with the same hash already exists, so it is reused
                                    // and the exported ID points at it. Convert.ToInt32 throws on
                                    // a non-numeric first piece, and that aborts the whole import.
                                    hashImages[Convert.ToInt32(fileName[0])]= img.ID;
                                }
                                else
                                {
                                    img = new BIGImageDB(ref _bigLogger, _connectionString, true);
                                    img.LoadFromFile(images[i]);
                                    // The name is everything after the hash, rejoined with
                                    // underscores, so 12_H_lamp_on.png gives lamp_on.png. The
                                    // format is the text after the last dot of the final piece,
                                    // here png.
                                    img.Name = string.Join("_", fileName.Skip(2));
                                    string[] ext = fileName[fileName.Length - 1].Split('.');
                                    img.Format = ext[ext.Length - 1];
                                    _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "ImportDeviceKinds: " + images[i] + " - NAME=" + img.Name+" - FORMAT="+img.Format);
                                    // Saving gives the new image its ID, which the next line
                                    // stores in the map.
                                    img.SaveChanges("Importer");
                                    hashImages[Convert.ToInt32(fileName[0])] = img.ID;
                                }
                            }
                          
                        }
                    }
                   
                    List<BIGDeviceKindDB> deviceKindToImport;
                    deviceKindToImport = JsonConvert.DeserializeObject<List<BIGDeviceKindDB>>(File.ReadAllText(FolderPath + "\\DeviceKinds.json"));
                    for (int j = 0; j < deviceKindToImport.Count(); j++)
                    {
                        List<BIGDeviceKindDB> listDeviceKind;
                        BIGDeviceKindDB deviceKind=null;
                        // When the lookup returns false, a new device kind is created. When it
                        // returns true, the first row is taken only if ImportAll is set; otherwise
                        // deviceKind stays null and the entry is skipped.
                        if (!GetDeviceKindByWhereClause("NAME = '" + EscapeSqlLiteral(deviceKindToImport[j].Name) + "' and GATEWAY_KIND = "+ ((int)GatewayKind).ToString() + " AND HILEVELDATAFORMAT='"+ EscapeSqlLiteral(deviceKindToImport[j].HiLevellDataFormat) + "' and  GATEWAYDATAFORMAT='" + EscapeSqlLiteral(deviceKindToImport[j].GatewayDataFormat) + "'", out listDeviceKind))
                        {
                            deviceKind = new BIGDeviceKindDB(ref _bigLogger, _connectionString, currentUserLanguage, true);
                        }
                        else
                        {
                            if (ImportAll)
                            {
                                deviceKind = listDeviceKind[0];
                            }                            
                        }

                        if (deviceKind!=null)
                        {
                            deviceKind.UserLanguage = currentUserLanguage;
                            // System-defined device kinds keep their names, texts, formats and
                            // defaults; for them only the image references below change.
                            if (!deviceKind.SystemDefined)
                            {
                                deviceKind.Displayed = deviceKindToImport[j].Displayed;
                                deviceKind.GatewayDataFormat = deviceKindToImport[j].GatewayDataFormat;
                                deviceKind.GatewayKind = GatewayKind;
                                deviceKind.HiLevellDataFormat = deviceKindToImport[j].HiLevellDataFormat;
                                deviceKind.Methods = deviceKindToImport[j].Methods;
                                deviceKind.Methods1031 = deviceKindToImport[j].Methods1031;
                                deviceKind.Methods1033 = deviceKindToImport[j].Methods1033;
                                deviceKind.Methods1034 = deviceKindToImport[j].Methods1034;
                                deviceKind.Methods1036 = deviceKindToImport[j].Methods1036;
                                deviceKind.States = deviceKindToImport[j].States;
                                deviceKind.States1031 = deviceKindToImport[j].States1031;
                                deviceKind.States1033 = deviceKindToImport[j].States1033;
                                deviceKind.States1034 = deviceKindToImport[j].States1034;
                                deviceKind.States1036 = deviceKindToImport[j].States1036;
                                deviceKind.Name = deviceKindToImport[j].Name;
                                deviceKind.Name1031 = deviceKindToImport[j].Name1031;
                                deviceKind.Name1033 = deviceKindToImport[j].Name1033;
                                deviceKind.Name1034 = deviceKindToImport[j].Name1034;
                                deviceKind.Name1036 = deviceKindToImport[j].Name1036;
                                deviceKind.Name1040 = deviceKindToImport[j].Name1040;
                                deviceKind.DefaultClickAction = deviceKindToImport[j].DefaultClickAction;
                                deviceKind.DefaultValue = deviceKindToImport[j].DefaultValue;
                            }

                            // IDImageOn is set to -1 on every imported kind. Export writes no file
                            // for that image, so no mapping for it exists.
                            deviceKind.IDImageOn = -1;
                            // An off or pressed image ID is replaced only when it is positive and
                            // was mapped from a file. Otherwise the device kind keeps its current
                            // value, which for an existing kind is its old image.
                            if (deviceKindToImport[j].IDImageOff > 0)
                            {
                                //ricondivido
                                if (hashImages.ContainsKey(deviceKindToImport[j].IDImageOff))
                                {
                                    deviceKind.IDImageOff = hashImages[deviceKindToImport[j].IDImageOff];
                                }
                                
                            }
                            if (deviceKindToImport[j].IDImagePressed > 0 )
                            {
                                if (hashImages.ContainsKey(deviceKindToImport[j].IDImagePressed))
                                {
                                    deviceKind.IDImagePressed = hashImages[deviceKindToImport[j].IDImagePressed];
                                }
                                
                            }                            
                            // The state image list holds pipe-separated old IDs, where -1 marks a
                            // state without an image. Each mapped ID is replaced, -1 is kept, and
                            // an unmapped ID is dropped, which shifts later entries left. With the
                            // map 12 to 5 and no entry for 40, "12|-1|40" becomes "5|-1|" and then
                            // "5|-1" once the trailing pipe is cut. If nothing survives, the
                            // current value is kept.
                            if (deviceKindToImport[j].IDImageStates != "")
                            {
                                _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "ImportDeviceKinds: " + deviceKindToImport[j].Name + " - IDImageStates=" + deviceKindToImport[j].IDImageStates);
                                string[] list = deviceKindToImport[j].IDImageStates.Split('|');
                                string newstring = "";
                                for (int k = 0; k < list.Length; k++)
                                {                                   
                                    if (list[k] == "-1")
                                    {
                                        newstring += "-1|";
                                    }
                                    else
                                    {                                       
                                        if (hashImages.ContainsKey(Convert.ToInt32(list[k])))
                                        {
                                            newstring += hashImages[Convert.ToInt32(list[k])].ToString() + "|";
                                        }                                        
                                    }
                                }
                                if (newstring.Length > 0)
                                {
                                    newstring = newstring.Substring(0, newstring.Length - 1);
                                    deviceKind.IDImageStates = newstring;
                                }
                                
                            }

                            // Each device kind is saved on its own, tagged IMPORT.
                            deviceKind.SaveChanges("IMPORT");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "ImportDeviceKinds", ex.Message);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Writes the device kinds whose IDs appear in the comma-separated IDsToExport into
        /// FilePath\FolderName\DeviceKinds.json. It also copies the off, pressed and state images
        /// they refer to into an Images subfolder. Returns true only when the ID lookup returns
        /// true; when the lookup is false the folder is still created but no JSON is written.
        /// Non-numeric IDs make ToIntegerList throw, which is logged and gives false.
        /// </summary>
        public bool ExportDeviceKinds(string IDsToExport, string FilePath, string FolderName)
        {
            bool ret = false;
            try
            {
                _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "ExportDeviceKinds " + IDsToExport);
                // FilePath is rebuilt with a trailing backslash so file names can be appended to
                // it directly.
                FilePath = FilePath + @"\" + FolderName + @"\";
                if (!System.IO.Directory.Exists(FilePath))
                {
                    System.IO.Directory.CreateDirectory(FilePath);
                }     
                   
                List<BIGDeviceKindDB> listDeviceKind;
                if (GetDeviceKindByWhereClause(" ID IN (" + ToIntegerList(IDsToExport) + ")", out listDeviceKind))
                {
                    for (int i = 0; i < listDeviceKind.Count; i++)
                    {
                        // The image objects are cleared before serializing so the JSON carries
                        // only image IDs; the picture data travels as separate files.
                        listDeviceKind[i].ImageOff = null;
                        listDeviceKind[i].ImageOn = null;
                        listDeviceKind[i].ImageRunning = null;
                    }
                    _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "ExportDeviceKinds preserialize ");
                    string json = JsonConvert.SerializeObject(listDeviceKind, Newtonsoft.Json.Formatting.None);

                    File.WriteAllText(FilePath + @"DeviceKinds.json", json);
                    for (int i = 0; i < listDeviceKind.Count; i++)
                    {
                        _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "ExportDeviceKinds device kind  " + listDeviceKind[i].ID.ToString());
                        BIGImageDB img;
                        if (listDeviceKind[i].IDImageOff > 0)
                        {
                            if (GetImageByID(listDeviceKind[i].IDImageOff, out img))
                            {
                                // The Images folder is created only when the first image is
                                // written, so an export without images has no such folder.
                                if (!Directory.Exists(FilePath + @"\Images\"))
                                {
                                    Directory.CreateDirectory(FilePath + @"\Images\");
                                }
                                // The <ID>_<hash>_<name> layout is what ImportDeviceKinds splits
                                // on underscores, so it takes the second piece as the hash. A file
                                // already written for a shared image is not rewritten, so each
                                // image appears once.
                                string fileName = FilePath + @"\Images\" + img.ID.ToString() + "_" + img.HashCode.ToString() + "_" + img.Name.ToString();
                                if (!File.Exists(fileName))
                                {
                                    File.WriteAllBytes(fileName, Static.Conversion.ConvertImageToByte(img.Image));
                                }
                            }
                        }
                        if (listDeviceKind[i].IDImagePressed > 0)
                        {
                            if (GetImageByID(listDeviceKind[i].IDImagePressed, out img))
                            {
                                if (!Directory.Exists(FilePath + @"\Images\"))
                                {
                                    Directory.CreateDirectory(FilePath + @"\Images\");
                                }
                                string fileName = FilePath + @"\Images\" + img.ID.ToString() + "_" + img.HashCode.ToString() + "_" + img.Name.ToString();
                                if (!File.Exists(fileName))
                                {
                                    File.WriteAllBytes(fileName, Static.Conversion.ConvertImageToByte(img.Image));
                                }
                            }
                        }
                        // State IDs are pipe-separated, and -1 entries have no image and fail the
                        // > -1 test. A non-numeric entry makes Convert.ToInt32 throw, which ends
                        // the export with false after DeviceKinds.json was already written.
                        if (listDeviceKind[i].IDImageStates !=  "")
                        {                           
                            string[] list = listDeviceKind[i].IDImageStates.Split('|');
                            for (int j = 0; j < list.Count(); j++)
                            {
                                if (Convert.ToInt32(list[j]) > -1)
                                {
                                    if (GetImageByID(Convert.ToInt32(list[j]), out img))
                                    {
                                        if (!Directory.Exists(FilePath + @"\Images\"))
                                        {
                                            Directory.CreateDirectory(FilePath + @"\Images\");
                                        }
                                        string fileName = FilePath + @"\Images\" + img.ID.ToString() + "_" + img.HashCode.ToString() + "_" + img.Name.ToString();
                                        if (!File.Exists(fileName))
                                        {
                                            File.WriteAllBytes(fileName, Static.Conversion.ConvertImageToByte(img.Image));
                                        }
                                    }
                                }
                            }
                            
                        }
                    }                    
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "ExportDeviceKinds", ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Runs its reset at most once per database, guarded by the SETTINGS flag
        /// ClearedDeviceKindImages. While the flag is not set, every device kind gets its on,
        /// running and off image IDs set to 0. The default KNX device kinds are then re-imported
        /// from Images\DefaultDeviceKindImagesKNX under the install path read from the registry,
        /// and the flag is written as true. Once the flag is set, the method only returns true.
        /// </summary>
        public bool ClearDefaultImageValueForBIGDeviceKind()
        {
            bool ret = false;
            try
            {
                bool cleared = BIG.Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "ClearedDeviceKindImages", "VALUE", false, true);
                if (!cleared)
                {
                    // The result reflects this UPDATE only; the outcome of the re-import below is
                    // not checked.
                    ret  = ExecuteNonQueryRequest("UPDATE [DEVICE_KINDS] SET ID_IMAGEON = 0,ID_IMAGERUNNING = 0, ID_IMAGEOFF = 0", 30);
                    string BIGFolder = Static.Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "InstallPath", "");
                    string folderDeviceKinds = BIGFolder + @"\Images\DefaultDeviceKindImagesKNX\";
                    if (System.IO.Directory.Exists(folderDeviceKinds))
                    {
                        // Imports with ImportAll set so existing default kinds are overwritten,
                        // using the language code it.
                        this.ImportDeviceKinds(folderDeviceKinds, "it", true, Static.Enum.GatewayKind.KNXIP);
                    }
                    // The flag is written last, so an exception earlier in this block leaves it
                    // unset and the reset runs again on the next call.
                    Static.DB.SetDatabaseParameter(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "ClearedDeviceKindImages", "VALUE", "true");
                }
                else
                {
                    ret = true;
                }                
            }
            catch (Exception ex)
            {
                _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "ClearDefaultImageValueForBIGDeviceKind", ex.Message);
            }
            return ret;
        }

        public bool SetDefaultImageValueForBIGDeviceKind(string IconsFolder, int Size, string ConfigurationFile)
        {
            bool ret = false;
            try
            {
                if (System.IO.Directory.Exists(IconsFolder + "\\" + Size.ToString() + "\\") && System.IO.File.Exists(ConfigurationFile))
                {
                    if (GetDeviceKindByWhereClause("GATEWAY_KIND = " + ((int)Static.Enum.GatewayKind.KNXIP).ToString(), out List<BIGDeviceKindDB> list))
                    {

                        Dictionary<string, List<string>> lines = new Dictionary<string, List<string>>();
                        using (StreamReader sr = new StreamReader(ConfigurationFile))
                        {
                            while (!sr.EndOfStream)
                            {
                                // The first field is the device kind name, and fields from 1 up to
                                // the second-to-last are file names. The last field is skipped, so
                                // lines are expected to end with a semicolon. "Light; a.png;
                                // b.png;" splits into four fields and yields Light with a.png and
                                // b.png.
                                string[] points = sr.ReadLine().Split(';');
                                List<string> val = new List<string>();
                                for (int i = 1; i < points.Count() - 1; i++)
                                {
                                    val.Add(points[i].Trim());
                                }
                                // Dictionary.Add throws on a repeated name, so a duplicate line
                                // makes the whole call return false before any update.
                                lines.Add(points[0].Trim(), val);
                            }
                        }

                        for (int i = 0; i < list.Count; i++)
                        {
                            // Names are matched exactly and case-sensitively against the first
                            // field; device kinds with no line are left as they are.
                            if (lines.ContainsKey(list[i].Name))
                            {
                                if (lines[list[i].Name].Count() > 0)
                                {
                                    // Value 0 is the off image, value 1 the pressed image and
                                    // value 2 the on image. With Size 48 and a.png, the file
                                    // looked for is IconsFolder\48\48_a.png. An absent file leaves
                                    // that image ID unchanged.
                                    if (File.Exists(IconsFolder + "\\" + Size.ToString() + "\\" + Size.ToString() + "_" + lines[list[i].Name][0]))
                                    {
                                        BIGImageDB img = new BIGImageDB(ref _bigLogger, _connectionString, true);
                                        img.LoadFromFile(IconsFolder + "\\" + Size.ToString() + "\\" + Size.ToString() + "_" + lines[list[i].Name][0]);
                                        // An image with the same hash is reused instead of saving
                                        // a second copy. Only a new image is saved, named 48_a.png
                                        // in the same example.
                                        if (this.GetImageByHash(img.HashCode, out BIGImageDB img1))
                                        {
                                            list[i].IDImageOff = img1.ID;
                                        }
                                        else
                                        {
                                            img.Name = Size.ToString() + "_" + lines[list[i].Name][0];
                                            img.SaveChanges("Importer");
                                            list[i].IDImageOff = img.ID;
                                        }
                                    }
                                }
                                if (lines[list[i].Name].Count() > 1)
                                {
                                    if (File.Exists(IconsFolder + "\\" + Size.ToString() + "\\" + Size.ToString() + "_" + lines[list[i].Name][1]))
                                    {
                                        BIGImageDB img = new BIGImageDB(ref _bigLogger, _connectionString, true);
                                        img.LoadFromFile(IconsFolder + "\\" + Size.ToString() + "\\" + Size.ToString() + "_" + lines[list[i].Name][1]);
                                        if (this.GetImageByHash(img.HashCode, out BIGImageDB img1))
                                        {
                                            list[i].IDImagePressed = img1.ID;
                                        }
                                        else
                                        {
                                            img.Name = Size.ToString() + "_" + lines[list[i].Name][1];
                                            img.SaveChanges("Importer");
                                            list[i].IDImagePressed = img.ID;
                                        }
                                    }
                                }
                                if (lines[list[i].Name].Count() > 2)
                                {
                                    if (File.Exists(IconsFolder + "\\" + Size.ToString() + "\\" + Size.ToString() + "_" + lines[list[i].Name][2]))
                                    {
                                        BIGImageDB img = new BIGImageDB(ref _bigLogger, _connectionString, true);
                                        img.LoadFromFile(IconsFolder + "\\" + Size.ToString() + "\\" + Size.ToString() + "_" + lines[list[i].Name][2]);
                                        if (this.GetImageByHash(img.HashCode, out BIGImageDB img1))
                                        {
                                            list[i].IDImageOn = img1.ID;
                                        }
                                        else
                                        {
                                            img.Name = Size.ToString() + "_" + lines[list[i].Name][2];
                                            img.SaveChanges("Importer");
                                            list[i].IDImageOn = img.ID;
                                        }
                                    }
                                }
                                // Saved even when no file was found, so every matched device kind
                                // is written back.
                                list[i].SaveChanges("Importer");
                            }
                        }
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SetDefaultImageValueForBIGDeviceKind", ex.Message);
            }
            return ret;
        }                                        
        #endregion

        /// <summary>
        /// Lists the distinct gateway data formats for one gateway kind, ordered by the number
        /// before the first dot rather than as text. For example, 9.001, 1.001 and 14.056 come back
        /// as 1.001, 9.001, 14.056, whereas text order would put 14.056 before 9.001. A prefix that
        /// is not a number makes the SQL cast fail, which is logged and gives false. Returns true
        /// only when at least one row is read.
        /// </summary>
        public bool GetGatewayDataFormatByGatewayKind(Static.Enum.GatewayKind GatewayKind, out List<string> GatewayDataFormats)
        {
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;
            GatewayDataFormats = new List<string>();
            try
            {
                conn.ConnectionString = _connectionString;
                SqlCommand oCmd = new SqlCommand();

                oCmd.Connection = conn;
                oCmd.CommandType = CommandType.Text;

                conn.Open();

                oCmd.CommandText = "SELECT DISTINCT GATEWAYDATAFORMAT, CAST(SUBSTRING(GATEWAYDATAFORMAT,0, CHARINDEX ('.',GATEWAYDATAFORMAT)) AS INT) AS START FROM DEVICE_KINDS WHERE GATEWAY_KIND=" + ((int)GatewayKind).ToString() + " ORDER BY START;";
                reader = oCmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        GatewayDataFormats.Add(Conversion.SQLToStr(reader["GATEWAYDATAFORMAT"].ToString()));
                    }
                    ret = true;
                }
                else
                {
                    ret = false;
                }

                reader.Close();
                conn.Close();
                return ret;
            }
            catch (Exception ex)
            {
                _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetGatewayDataFormatByGatewayKind GatewayKind='" + GatewayKind.ToString() + "', exception: ", ex.Message);
                ret = false;
                return ret;
            }
            finally
            {
                // The finally block closes the reader and the connection only if they are still
                // open, which covers the exception path; on success they were already closed
                // above.
                if ((reader != null) && (!reader.IsClosed))
                {
                    reader.Close();
                }
                if ((conn != null) && (conn.State != ConnectionState.Closed))
                {
                    conn.Close();
                }
            }
        }

        #region MEASURE_UNITS
        /// <summary>
        /// Runs Query as given and builds one measure unit per row through MeasureUnitData. Returns
        /// false both when the query yields no rows and when it fails, and logs the failing query
        /// text with the error.
        /// </summary>
        public bool GetMeasureUnitByQuery(string Query, out List<BIGMeasureUnitDB> MeasureUnits)
        {
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;
            MeasureUnits = new List<BIGMeasureUnitDB>();
            try
            {
                MeasureUnits.Clear();
                SqlCommand oCmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                oCmd.Connection = conn;
                oCmd.CommandType = CommandType.Text;
                conn.Open();

                oCmd.CommandText = Query;
                reader = oCmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        MeasureUnits.Add(MeasureUnitData(ref reader));
                    }
                    ret = true;
                }
                else
                {
                    ret = false;
                }
                reader.Close();
                conn.Close();
                return ret;
            }
            catch (Exception ex)
            {
                _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetMeasureUnitByQuery QUERY='" + Query + "', exception: ", ex.Message);
                ret = false;
                return ret;
            }
            finally
            {
                if ((reader != null) && (!reader.IsClosed))
                {
                    reader.Close();
                }
                if ((conn != null) && (conn.State != ConnectionState.Closed))
                {
                    conn.Close();
                }
            }
        }

        //Recupera come lista tutte gi MeasureUnit
        public bool GetMeasureUnitByWhereClause(string Where, out List<BIGMeasureUnitDB> MeasureUnits)
        {
            // A null or empty Where selects every measure unit.
            if ((Where != null) && (Where.Length > 0))
                return GetMeasureUnitByQuery("SELECT * FROM MEASURE_UNITS WHERE " + Where + ";", out MeasureUnits);
            else
                return GetMeasureUnitByQuery("SELECT * FROM MEASURE_UNITS;", out MeasureUnits);
        }

        //Recupera MeasureUnit per una certa condizione (ID equivale a ID MeasureUnit)
        public bool GetMeasureUnitByID(int IDMeasureUnit, out BIGMeasureUnitDB MeasureUnit)
        {
            List<BIGMeasureUnitDB> listMeasureUnit;
            // Takes the first row of the ID match. A true result means at least one row was read,
            // so index 0 exists; on false, MeasureUnit is null.
            bool ret = GetMeasureUnitByWhereClause("ID=" + IDMeasureUnit.ToString(), out listMeasureUnit);
            if (ret)
            {
                MeasureUnit = listMeasureUnit[0];
                return ret;
            }
            else
            {
                MeasureUnit = null;
                return ret;
            }
        }

        #endregion //MEASURE_UNITS

        //Metodo pubblico per la pulizia del numero di telefono da utilizzare per le altre chiamate al database
        public string GetPhoneNumberClear(string PhoneNumberOriginal)
        {
            // Parses the number with Italy as the default region and rebuilds it as +, the country
            // code and the national number left-padded with zeros to 10 digits. "+39 333 1234567"
            // gives +393331234567, and an 8-digit national number gets two leading zeros. A number
            // that cannot be parsed, or any other error, is logged and sNumber is returned as
            // first set.
            string sNumber = "";
            try
            {
                try
                {
                    //Inizializzo la classe per il parsing del numero di telefono
                    if (phoneUtil == null)
                    {
                        // The parser is created on first use and kept in phoneUtil for later
                        // calls.
                        phoneUtil = PhoneNumberUtil.GetInstance();
                    }
                    //Faccio il parse del numero di telefono in arrivo
                    PhoneNumber converted = phoneUtil.Parse(PhoneNumberOriginal, "IT");
                    //Recupero il numero del telefono
                    sNumber = Convert.ToString(converted.NationalNumber);
                    //Padding agli zero per avere la dimensione massima consentita dal database (quindi anche per la
                    //tabella CALL_HISOTRY)

                    //Aggiunge il prefisso internazionale
                    sNumber = "+" + converted.CountryCode.ToString() + sNumber.PadLeft(10, '0');
                    _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "GetPhoneNumberClear: original number = " + PhoneNumberOriginal + " | clear number = " + sNumber);
                }
                catch (NumberParseException npe)
                {
                    // Parse failures are logged here and leave sNumber as first set.
                    _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "NumberParseException, exception: ", npe.Message);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetPhoneNumberClear, exception: ", ex.Message);
            }
            return sNumber;
        }

        /// <summary>
        /// Returns the environment numbered after the first slash in AccessAddress ("X/17" means
        /// environment 17) if the user may open it now. When staff rows exist for IDUser, the
        /// environment comes back only through a card link that is valid and unlocked. Its card
        /// must be within its validity window, belong to one of those staff IDs and be enabled now
        /// in the time-slot calendar. When the staff lookup returns false, the else branch returns
        /// the environment by ID alone, without card checks.
        /// </summary>
        public bool GetEnvironmentsToOpenOnUserRequest(string IDUser, string InstanceGUIDAccessAddress, string AccessAddress, out List<BIGEnvironmentDB> ListEnvironments)
        {
            bool ret = false;
            ListEnvironments = new List<BIGEnvironmentDB>();
            try
            {
                int IDEnvironmentToOpen = Convert.ToInt32(AccessAddress.Split('/')[1]);
                // A non-numeric IDUser becomes ID_USER = NULL, which no SQL row satisfies.
                if (this.GetCustomerStaffByWhereClause(" CUSTOMERS_STAFF.[ID_USER] = " + (int.TryParse(IDUser, out int idUser) ? idUser.ToString() : "NULL"), out List<BIGCustomerStaffDB> customerStaffList, false))
                {
                    List<string> customerStaffs = new List<string>();
                    for (int k = 0; k < customerStaffList.Count(); k++)
                    {
                        customerStaffs.Add(customerStaffList[k].ID.ToString());
                    }
                    // The staff IDs are compared with CARDS.ID_CUSTOMER, and only cards inside
                    // their validity window at the current database time count.
                    if (this.GetCardEnvironmentByWhereClause(" CARD_ENVIRONMENT.ID_ENVIRONMENT = " + IDEnvironmentToOpen.ToString() +
                        " AND CARD_ENVIRONMENT.ID_CARD IN (SELECT ID FROM CARDS WHERE CARDS.VALID = 1" +
                        " AND CARDS.VALIDITY_START_DATE <= CURRENT_TIMESTAMP AND CARDS.EXPIRATION_DATE >= CURRENT_TIMESTAMP and ID_CUSTOMER in (" + string.Join(",", customerStaffs) + ")) and CARD_ENVIRONMENT.VALID = 1", out List<BIGCardEnvironmentDB> listCardEnvironmentDB))
                    {
                        // Builds an SQL list of the card links enabled right now; with links 4 and
                        // 9 enabled the text goes from (4,9, to (4,9). If none is enabled it ends
                        // as (), no query runs and the result stays false with an empty list.
                        string IDCardEnvironments = "(";
                        for (int i = 0; i < listCardEnvironmentDB.Count; i++)
                        {
                            if (CardEnvironmentIsEnabledNowInTimeSlotsCalendar(listCardEnvironmentDB[i], DateTime.Now))
                            {
                                IDCardEnvironments += listCardEnvironmentDB[i].ID.ToString() + ",";
                            }
                        }
                        if (IDCardEnvironments.Length > 1)
                        {
                            IDCardEnvironments = IDCardEnvironments.Substring(0, IDCardEnvironments.Length - 1) + ")";  //-- tolgo l'ultima virgola della stringa e chiudo la parentesi
                        }
                        else
                        {
                            IDCardEnvironments += ")";
                        }
                        if (IDCardEnvironments != "()")
                        {
                            // The final query checks VALID again, adds LOCKED = 0 and pins the
                            // environment ID, so a locked link returns no environment.
                            string Query = " SELECT ENVIRONMENT.* "
                                           + " FROM CARDS "
                                           + " INNER JOIN CARD_ENVIRONMENT ON CARD_ENVIRONMENT.ID_CARD = CARDS.ID "
                                           + " INNER JOIN ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT.ID "
                                           + " WHERE CARD_ENVIRONMENT.VALID = 1 AND CARD_ENVIRONMENT.LOCKED = 0 and CARD_ENVIRONMENT.ID IN " + IDCardEnvironments
                                           + " AND ENVIRONMENT.ID = " + IDEnvironmentToOpen.ToString();
                            ret = GetEnvironmentsByQuery(Query, out ListEnvironments);
                        }
                    }
                }
                else
                {
                    string Query = " SELECT ENVIRONMENT.* "
                                       + " FROM ENVIRONMENT "
                                       + " WHERE ID = " + IDEnvironmentToOpen.ToString();
                    ret = GetEnvironmentsByQuery(Query, out ListEnvironments);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetEnvironmentsToOpenOnIncomingCallByNumber, exception: ", ex.Message);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Finds the environments an incoming phone call or device event may open. It looks up
        /// valid cards of kind CardKInd with code CardCode and keeps the card links enabled now in
        /// the time-slot calendar. Only Phone and Device kinds are handled; any other kind returns
        /// false with an empty list. Calls through a GSM modem or GSM door phone address are
        /// narrowed to one room, and other phone calls to environment-kind links. Device events are
        /// narrowed to environments holding a device at AccessAddress on gateway instance
        /// InstanceGUIDAccessAddress.
        /// </summary>
        public bool GetEnvironmentsToOpenOnIncomingCallByCardCode(string CardCode, Static.Enum.CardKind CardKInd, string InstanceGUIDAccessAddress, string AccessAddress, out List<BIGEnvironmentDB> ListEnvironments)
        {
            bool ret = false;
            ListEnvironments = new List<BIGEnvironmentDB>();
            try
            {
                string roomNumber = "";
                //controllo se è una gateway GSM allora seleziono il numero prefisso da utilizzare
                if (CardKInd == Static.Enum.CardKind.Phone)
                {
                    if (AccessAddress.Contains("GSM/" + ((int)Static.Enum.GatewayKind.GSMModem).ToString()) || AccessAddress.Contains("TGM/" + ((int)Static.Enum.GatewayKind.GSMDoorTelefonico).ToString()))
                    {
                        // For GSM addresses the code carries number_room. "3331234567_2_B" gives
                        // card code 3331234567 and room number 2_B, since everything after the
                        // first underscore is rejoined.
                        string[] nums = CardCode.Split('_');
                        CardCode = nums[0];
                        roomNumber = string.Join("_", nums.Skip(1).ToArray());
                    }
                }
                
                if ((CardKInd == Static.Enum.CardKind.Phone) || (CardKInd == Static.Enum.CardKind.Device))
                {
                    if (this.GetCardEnvironmentByWhereClause(" CARD_ENVIRONMENT.ID_CARD IN (SELECT ID FROM CARDS WHERE CARDS.CARD_KIND = " + ((int)CardKInd).ToString()
                    + " AND CARDS.VALID = 1 " 
                    + " AND CARDS.VALIDITY_START_DATE <= CURRENT_TIMESTAMP AND CARDS.EXPIRATION_DATE >= CURRENT_TIMESTAMP and CARD_CODE = '" + EscapeSqlLiteral(CardCode) + "') and CARD_ENVIRONMENT.VALID = 1", out List<BIGCardEnvironmentDB> listCardEnvironmentDB))
                    {
                        // Builds the list the same way as the user-request lookup: enabled links 4
                        // and 9 give (4,9), and an empty () skips the query and leaves the result
                        // false.
                        string IDCardEnvironments = "(";
                        for (int i = 0; i < listCardEnvironmentDB.Count; i++)
                        {
                            if (CardEnvironmentIsEnabledNowInTimeSlotsCalendar(listCardEnvironmentDB[i], DateTime.Now))
                            {
                                IDCardEnvironments += listCardEnvironmentDB[i].ID.ToString() + ",";
                            }
                        }
                        if (IDCardEnvironments.Length > 1)
                        {
                            IDCardEnvironments = IDCardEnvironments.Substring(0, IDCardEnvironments.Length - 1) + ")";  //-- tolgo l'ultima virgola della stringa e chiudo la parentesi
                        }
                        else
                        {
                            IDCardEnvironments += ")";
                        }
                        if (IDCardEnvironments != "()")
                        {
                            string Query = " SELECT ENVIRONMENT.* "
                                           + " FROM CARDS "
                                           + " INNER JOIN CARD_ENVIRONMENT ON CARD_ENVIRONMENT.ID_CARD = CARDS.ID "
                                           + " INNER JOIN ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT.ID "
                                           + " WHERE CARD_ENVIRONMENT.VALID = 1 AND CARD_ENVIRONMENT.LOCKED = 0 and CARD_ENVIRONMENT.ID IN " + IDCardEnvironments;

                            switch (CardKInd)
                            {
                                case Static.Enum.CardKind.Phone:

                                    if (AccessAddress.Contains("GSM/" + ((int)Static.Enum.GatewayKind.GSMModem).ToString()) || AccessAddress.Contains("TGM/" + ((int)Static.Enum.GatewayKind.GSMDoorTelefonico).ToString()))
                                    {
                                        // The room number is trimmed before it is compared with
                                        // ENVIRONMENT.N_ROOM.
                                        Query += " AND ENVIRONMENT.N_ROOM = '" + EscapeSqlLiteral(roomNumber.Trim()) + "'";
                                    } else
                                    {
                                        Query += " AND CARD_ENVIRONMENT.KIND = " + ((int)global::BIG.Static.Enum.CardEnvironmentKind.Environment).ToString();
                                    }
                                    break;
                                case Static.Enum.CardKind.Device:
                                    // Keeps only environments holding a device bound to an address
                                    // whose instance GUID and address text equal the incoming
                                    // ones.
                                    Query += "and Environment.ID IN (SELECT ID_ENVIRONMENT " +
                                  " FROM ENVIRONMENT_DEVICES  INNER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.ID_DEVICE = ENVIRONMENT_DEVICES.ID_DEVICE" +
                                  " INNER JOIN ADDRESSES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS " +
                                  " WHERE ADDRESSES.INSTANCEGUID = '" + EscapeSqlLiteral(InstanceGUIDAccessAddress) + "' and ADDRESSES.ADDRESS = '" + EscapeSqlLiteral(AccessAddress) + "')"; 
                                    break;
                                case Static.Enum.CardKind.Card:
                                default:
                                    break;
                            }

                            ret = GetEnvironmentsByQuery(Query, out ListEnvironments);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetEnvironmentsToOpenOnIncomingCallByNumber, exception: ", ex.Message);
                ret = false;
            }
            return ret;
        }
    }
}
