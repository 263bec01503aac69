/*
 * Imports a project, given as three XML tables (plant structure, device list and device
 * configuration) plus a tab-separated ESF address file, into the BIG database for the gateway
 * instance in FalconGatewayInstanceGuid. The caller sets the four file names, the query object
 * (through DBConnectionString or the constructor), UserName and the options, then calls Import,
 * which runs each step only if the step before it succeeded. SetXMLColumnIndex first maps
 * localized column headers to column numbers kept in shared index fields, and every later XML
 * reader depends on those numbers. LoadPlantStructure builds areas and environments,
 * LoadFromESFFile creates addresses and tree nodes, LoadDevices writes devices and their
 * environment links, and LoadDevicesConfiguration binds addresses to device properties. The
 * resetAddress list and backupAddressData table are filled while the ESF file is read and are
 * passed on to the SharedFunctions helpers that finish the import.
 */
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Gateways;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.XPath;

namespace BIG.ETS.Import
{
    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM clients of this
    /// ComVisible class reach its members only through the IFromETS3 interface it implements.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public class FromETS3 : IFromETS3
    {
        /// <summary>
        /// Each string is a '|'-separated list of accepted header texts for one column, in several
        /// languages, which IsColumnPresent compares against the colName values of an XML file;
        /// e.g. a header "Raum" matches xmlColumnRoom. Because the headers are lower-cased before
        /// the comparison, mixed-case aliases such as "Übergeordnet" still match.
        /// </summary>
        private string xmlColumnParent = "parent|principale|Übergeordnet|padre",
            xmlColumnNumber = "number|numero|nummer|n°|número",
            xmlColumnName = "name|nome|nom|nombre",
            xmlColumnDescription = "description|descrizione|beschreibung|description|descripción",
            xmlColumnGroupAddress = "group addresses|indirizzi di gruppo|gruppenadressen|adresses de groupe|direcciones de grupo",
            xmlColumnW = "w|s|e",
            xmlColumnAddress = "address|indirizzo|adresse|adresse|dirección",
            xmlColumnRoom = "room|locale|raum|pièce|habitación",
            xmlColumnFunction = "function|funzione|gewerk|función|fonction",
            xmlColumnAppProgram = "application program|programma applicativo|applikationsprogramm|programme d'application|programa de aplicación",
            xmlColumnManufacturer = "manufacturer|produttore|hersteller|fabricant|fabricante",
            xmlColumnOrderNumber = "order number|numero d'ordinazione|bestellnummer|n° de commande|número de pedido";
        /// <summary>
        /// Paths of the four input files and the target gateway instance; Import rejects an empty
        /// path and a path to a file that does not exist before any file is opened.
        /// </summary>
        private string structureFile, deviceFile, esfAddressesFile, deviceConfigFile, currentFalconGatewayInstanceGuid;
        private bool isHotelVersion, createLog;
        /// <summary>
        /// Column numbers read from the "nr" attribute of matching headers; -1 means no header
        /// matched, and CheckFileToImport refuses the import while any of them is still below zero.
        /// configDisp_ refers to the device configuration file, disp_ to the device file and
        /// struttura_ to the structure file.
        /// </summary>
        private int configDisp_ParentIndex = -1, configDisp_NumberIndex = -1, configDisp_GroupAddressIndex = -1, configDisp_WIndex = -1;
        /// <summary>
        /// disp_ParentIndex starts at 1 rather than -1, so when no parent header is found
        /// CheckFileToImport still passes and column 1 is used as the parent column in device
        /// descriptions.
        /// </summary>
        private int disp_ParentIndex = 1, disp_AddressIndex = -1, disp_RoomIndex = -1, disp_FunctionIndex = -1, disp_DescriptionIndex = -1, disp_AppProgramIndex = -1, disp_ManufacturerIndex = -1, disp_OrderNumberIndex = -1;
        private int struttura_ParentIndex = -1, struttura_NameIndex = -1;
        /// <summary>
        /// bigLogger can be null when no logger was passed in and CreateLog was never set to true;
        /// every Log call in this class is therefore guarded by createLog.
        /// </summary>
        private Shared.Classes.Logger bigLogger;
        private Database.BIGQuery bigQuery;
        private Database.Classes.BIGUserDB currentUserLogged;
        /// <summary>
        /// resetAddress collects addresses that are new or whose device kind was changed during
        /// this import, and backupAddressData maps an address to its previous
        /// "IDDeviceKind|RequireConfirmation" string; both are rebuilt by LoadFromESFFile and then
        /// used by the configuration and restore steps.
        /// </summary>
        private List<string> resetAddress;
        private Hashtable backupAddressData;

        #region CHECK FILE

        /// <summary>
        /// Passes only when every column that the loaders index into was found; a single missing
        /// header makes Import report "XML File invalid format." without touching the database.
        /// </summary>
        private bool CheckFileToImport()
        {
            return
                (this.struttura_NameIndex > -1 && this.struttura_ParentIndex > -1)
                && (this.configDisp_GroupAddressIndex > -1) && (this.configDisp_NumberIndex > -1) && (this.configDisp_ParentIndex > -1) && (this.configDisp_WIndex > -1)
                && (this.disp_AddressIndex > -1) && (this.disp_AppProgramIndex > -1) && (this.disp_DescriptionIndex > -1) && (this.disp_ManufacturerIndex > -1) && (this.disp_OrderNumberIndex > -1) && (this.disp_ParentIndex > -1) && (this.disp_RoomIndex > -1) && (this.disp_FunctionIndex > -1);
        }

        #endregion

        #region DATABASE OPERATION

        /// <summary>
        /// Returns true when SearchValue equals one of the '|'-separated aliases in ColumnValue. A
        /// list without '|' is compared exactly and case-sensitively, while a list with several
        /// aliases is compared in lower case; e.g. "w|s|e" with "s" gives true, and "w" alone with
        /// "W" gives false.
        /// </summary>
        private bool IsColumnPresent(string ColumnValue, string SearchValue)
        {
            bool returnBool = false;

            string[] sColVals = ColumnValue.Split('|');

            // GetUpperBound(0) is 0 when Split found no separator, i.e. the list holds a single
            // alias.
            if (sColVals.GetUpperBound(0) == 0)
                returnBool = (sColVals[0] == SearchValue);
            else
            {
                // Stops at the first matching alias; the duplicate "description" in
                // xmlColumnDescription or "adresse" in xmlColumnAddress does no harm.
                for (int numColVal = 0; numColVal <= sColVals.GetUpperBound(0); numColVal++)
                {
                    if (sColVals[numColVal].ToLower() == SearchValue.ToLower())
                    {
                        returnBool = true;
                        break;
                    }
                }
            }

            return returnBool;
        }
        /// <summary>
        /// Reads the header row (/root/columns/colName) of each of the three XML files and stores
        /// the "nr" attribute of each recognized header in the index fields. Any exception, such as
        /// an unreadable file or an "nr" that is not a number, is caught, logged and reported
        /// through ErrorMessage with a false result. It must run before CheckFileToImport and
        /// before any Load method, since they all index rows with these numbers.
        /// </summary>
        private bool SetXMLColumnIndex(out string ErrorMessage)
        {
            bool returnBool = true;
            ErrorMessage = "";

            try
            {
                #region STRUTTURA IMPIANTI
                // Counts every header of the structure file, recognized or not, for the column
                // limit checked after the loop.
                int colCounter = 0;

                XPathDocument docStruttura = new XPathDocument(this.structureFile);
                XPathNavigator navigatorStruttura = docStruttura.CreateNavigator();
                XPathExpression expStruttura = navigatorStruttura.Compile("/root/columns/colName");
                XPathNodeIterator nodesexpStruttura = navigatorStruttura.Select(expStruttura);
                // A header is tested against the parent aliases first and against the name aliases
                // only if that fails; when two headers match the same list, the later one wins.
                while (nodesexpStruttura.MoveNext())
                {
                    colCounter++;

                    if (IsColumnPresent(this.xmlColumnParent, nodesexpStruttura.Current.Value.ToString().ToLower()))
                        this.struttura_ParentIndex = Convert.ToInt32(nodesexpStruttura.Current.GetAttribute("nr", ""));
                    else if (IsColumnPresent(this.xmlColumnName, nodesexpStruttura.Current.Value.ToString().ToLower()))
                        this.struttura_NameIndex = Convert.ToInt32(nodesexpStruttura.Current.GetAttribute("nr", ""));
                }
                // A structure file with more than four columns has its parent index reset to -1,
                // which makes CheckFileToImport fail and stops the import.
                if (colCounter > 4)
                    this.struttura_ParentIndex = -1;
                #endregion
                #region LISTA DISPOSITIVI
                XPathDocument docDevice = new XPathDocument(this.deviceFile);
                XPathNavigator navigatorDevice = docDevice.CreateNavigator();
                // The expression is compiled on the structure navigator, but a compiled
                // XPathExpression does not depend on the document it was compiled from, so
                // selecting it on the device navigator reads the device file's headers.
                XPathExpression expDevice = navigatorStruttura.Compile("/root/columns/colName");
                XPathNodeIterator nodesexpDevice = navigatorDevice.Select(expDevice);
                while (nodesexpDevice.MoveNext())
                {
                    // The else-if order decides which column a header goes to when it matches more
                    // than one alias list: parent, address, room, function, description,
                    // application program, manufacturer and order number, in that order.
                    if (IsColumnPresent(this.xmlColumnParent, nodesexpDevice.Current.Value.ToString().ToLower()))
                        this.disp_ParentIndex = Convert.ToInt32(nodesexpDevice.Current.GetAttribute("nr", ""));
                    else if (IsColumnPresent(this.xmlColumnAddress, nodesexpDevice.Current.Value.ToString().ToLower()))
                        this.disp_AddressIndex = Convert.ToInt32(nodesexpDevice.Current.GetAttribute("nr", ""));
                    else if (IsColumnPresent(this.xmlColumnRoom, nodesexpDevice.Current.Value.ToString().ToLower()))
                        this.disp_RoomIndex = Convert.ToInt32(nodesexpDevice.Current.GetAttribute("nr", ""));
                    else if (IsColumnPresent(this.xmlColumnFunction, nodesexpDevice.Current.Value.ToString().ToLower()))
                        this.disp_FunctionIndex = Convert.ToInt32(nodesexpDevice.Current.GetAttribute("nr", ""));
                    else if (IsColumnPresent(this.xmlColumnDescription, nodesexpDevice.Current.Value.ToString().ToLower()))
                        this.disp_DescriptionIndex = Convert.ToInt32(nodesexpDevice.Current.GetAttribute("nr", ""));
                    else if (IsColumnPresent(this.xmlColumnAppProgram, nodesexpDevice.Current.Value.ToString().ToLower()))
                        this.disp_AppProgramIndex = Convert.ToInt32(nodesexpDevice.Current.GetAttribute("nr", ""));
                    else if (IsColumnPresent(this.xmlColumnManufacturer, nodesexpDevice.Current.Value.ToString().ToLower()))
                        this.disp_ManufacturerIndex = Convert.ToInt32(nodesexpDevice.Current.GetAttribute("nr", ""));
                    else if (IsColumnPresent(this.xmlColumnOrderNumber, nodesexpDevice.Current.Value.ToString().ToLower()))
                        this.disp_OrderNumberIndex = Convert.ToInt32(nodesexpDevice.Current.GetAttribute("nr", ""));
                }
                #endregion
                #region CONFIGURAZIONE DISPOSITIVI
                XPathDocument docDeviceConfig = new XPathDocument(this.deviceConfigFile);
                XPathNavigator navigatorDeviceConfig = docDeviceConfig.CreateNavigator();
                XPathExpression expDeviceConfig = navigatorStruttura.Compile("/root/columns/colName");
                XPathNodeIterator nodesexpDeviceConfig = navigatorDeviceConfig.Select(expDeviceConfig);
                while (nodesexpDeviceConfig.MoveNext())
                {
                    // The W aliases are tested first, so a single-letter header "w", "s" or "e" is
                    // never taken as a parent or number column.
                    if (IsColumnPresent(this.xmlColumnW, nodesexpDeviceConfig.Current.Value.ToString().ToLower()))
                        this.configDisp_WIndex = Convert.ToInt32(nodesexpDeviceConfig.Current.GetAttribute("nr", ""));
                    else if (IsColumnPresent(this.xmlColumnParent, nodesexpDeviceConfig.Current.Value.ToString().ToLower()))
                        this.configDisp_ParentIndex = Convert.ToInt32(nodesexpDeviceConfig.Current.GetAttribute("nr", ""));
                    else if (IsColumnPresent(this.xmlColumnNumber, nodesexpDeviceConfig.Current.Value.ToString().ToLower()))
                        this.configDisp_NumberIndex = Convert.ToInt32(nodesexpDeviceConfig.Current.GetAttribute("nr", ""));
                    else if (IsColumnPresent(this.xmlColumnGroupAddress, nodesexpDeviceConfig.Current.Value.ToString().ToLower()))
                        this.configDisp_GroupAddressIndex = Convert.ToInt32(nodesexpDeviceConfig.Current.GetAttribute("nr", ""));
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The ErrorMessage text is what Import returns to its caller for this step.
                ErrorMessage = "SetXMLColumnIndex exception: " + ex.Message;
                if (this.createLog)
                    this.bigLogger.Log(99, ErrorMessage);
                returnBool = false;
            }

            return returnBool;
        }
        /// <summary>
        /// Creates the area tree and the environments described by the structure file. Names that
        /// appear in the room or function column of the device file become environments, and every
        /// other name becomes an area placed under the current area. The device file is only
        /// scanned here for those names; devices themselves are written by LoadDevices, which then
        /// finds these environments by description. Opening either XML file happens before the try
        /// blocks, so a file that cannot be parsed throws out of this method rather than returning
        /// false.
        /// </summary>
        private bool LoadPlantStructure(out string ErrorMessage)
        {
            bool returnBool = true;
            ErrorMessage = "";

            #region LISTA NOMI DELLE STANZE

            // Used as a set: the keys are the distinct non-empty room and function values, and the
            // stored values are ignored.
            Hashtable hashRooms = new Hashtable();
            string[] sRecordDevice;
            List<BIGAreaDB> lAreasFind = new List<BIGAreaDB>();
            List<BIGEnvironmentAreaDB> lEnvAreas = new List<BIGEnvironmentAreaDB>();                     
            BIGAreaDB currentArea = null;

            XPathDocument docPlantStructure = new XPathDocument(this.structureFile);
            XPathNavigator navigatorPlantStructure = docPlantStructure.CreateNavigator();
            XPathExpression exPlantStructure = navigatorPlantStructure.Compile("/root/rows/row");
            XPathNodeIterator nodesPlantStructure = navigatorPlantStructure.Select(exPlantStructure);

            XPathDocument doc = new XPathDocument(this.deviceFile);
            XPathNavigator navigator = doc.CreateNavigator();
            // Selects the room and function cells of every device row at once; e.g. with
            // disp_RoomIndex 3 and disp_FunctionIndex 4 the expression is
            // /root/rows/row/colValue[@nr='3' or @nr='4'].
            XPathExpression ex = navigator.Compile("/root/rows/row/colValue[@nr='" + this.disp_RoomIndex + "' or @nr='" + this.disp_FunctionIndex + "']");
            XPathNodeIterator nodesex = navigator.Select(ex);

            try
            {
                while (nodesex.MoveNext())
                {
                    if (nodesex.Current.Value.ToString().Length > 0)
                    {
                        // The Contains check keeps Hashtable.Add from throwing when the same room
                        // appears on several device rows.
                        if (!hashRooms.Contains(nodesex.Current.Value.ToString()))
                            hashRooms.Add(nodesex.Current.Value.ToString(), "");
                    }
                }
            }
            catch (Exception ex1)
            {
                ErrorMessage = "LoadPlantStructure exception: " + ex1.Message;
                if (this.createLog)
                    this.bigLogger.Log(99, ErrorMessage);
                returnBool = false;
            }

            #endregion

            if (returnBool)
            {
                // Loads the existing environment-area links once, so that links already in the
                // database are not written again below.
                this.bigQuery.GetEnvironmentAreaRelations(this.currentFalconGatewayInstanceGuid, out lEnvAreas);

                #region CREAZIONE STRUTTRA IMPIANTO
                try
                {
                    Hashtable record = new Hashtable();

                    // Structure rows are first copied into record, keyed 0, 1, 2 … in file order,
                    // so that the second loop can process them in the same order by index.
                    bool bFirstRow = true;
                    int countColFile = 5;
                    int i = 0;
                    while (nodesPlantStructure.MoveNext())
                    {
                        if (bFirstRow)
                        {
                            // The array size is taken from the first row only: one more than its
                            // child count, so that an "nr" equal to that count still fits. A later
                            // row with a higher "nr" throws IndexOutOfRangeException, which the
                            // catch below turns into a false result.
                            countColFile = nodesPlantStructure.Current.SelectChildren(XPathNodeType.All).Count + 1;
                            bFirstRow = false;
                        }
                        sRecordDevice = new string[countColFile];
                        foreach (XPathNavigator curPath in nodesPlantStructure.Current.SelectChildren(XPathNodeType.All))
                            sRecordDevice[Convert.ToInt32(curPath.GetAttribute("nr", ""))] = curPath.Value;
                        record.Add(i, sRecordDevice);
                        i++;
                    }

                    // currentArea carries over from row to row; a row with a non-empty parent
                    // column moves it, and the row's name is then placed under it.
                    for (i = 0; i < record.Count; i++)
                    {
                        sRecordDevice = (string[])record[i];
                        // An empty parent cell leaves currentArea as set by an earlier row.
                        if (sRecordDevice[this.struttura_ParentIndex] != "")
                        {
                            // With a current area, the parent is searched for among its child
                            // areas, then among the children of its parent, and so on up to the
                            // root. E.g. with currentArea "Floor 1" under "Building A" and a
                            // parent "Floor 2", the children of "Floor 1" are searched first, then
                            // those of "Building A", where "Floor 2" is found.
                            if (currentArea != null)
                            {
                                bool bFind = false;
                                // The loop ends when a child with the parent's description is
                                // found, or when the walk passes a root area (ParentArea 0) and
                                // currentArea becomes null.
                                while (currentArea != null && !bFind)
                                {
                                    lAreasFind.Clear();
                                    this.bigQuery.GetChildAreasByIDArea(currentArea.ID, out lAreasFind, false);
                                    if (lAreasFind.Count > 0)
                                    {
                                        for (int areasIndex = 0; areasIndex < lAreasFind.Count && !bFind; areasIndex++)
                                        {
                                            if (lAreasFind[areasIndex].AreaDescription == sRecordDevice[this.struttura_ParentIndex])
                                            {
                                                currentArea = lAreasFind[areasIndex];
                                                bFind = true;
                                            }
                                        }
                                        if (!bFind)
                                        {
                                            // Moving to the parent area replaces currentArea with
                                            // the object read by GetAreaByID.
                                            if(currentArea.ParentArea!=0)
                                                this.bigQuery.GetAreaByID(currentArea.ParentArea, out currentArea, false);
                                            else                                            
                                                currentArea = null;                                            
                                        }
                                    }
                                    else
                                    {
                                        if(currentArea.ParentArea != 0)
                                            this.bigQuery.GetAreaByID(currentArea.ParentArea, out currentArea, false);
                                        else                                        
                                            currentArea = null;                                        
                                    }
                                }

                                // When the walk found nothing, an area with that description is
                                // looked up across the whole database and reused only if it
                                // belongs to this gateway instance; otherwise a new area is saved
                                // for this instance, with no ParentArea assigned here.
                                if(!bFind)
                                {
                                    BIGAreaDB foundArea = null;
                                    if (!this.bigQuery.GetAreaByDescription(sRecordDevice[this.struttura_ParentIndex], out foundArea) || foundArea.InstanceGuid != this.currentFalconGatewayInstanceGuid) {
                                        BIGAreaDB newArea = new BIGAreaDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                                        newArea.AreaDescription = sRecordDevice[this.struttura_ParentIndex];
                                        newArea.CustomAreaDescription = newArea.AreaDescription;
                                        newArea.InstanceGuid = this.currentFalconGatewayInstanceGuid;
                                        newArea.SaveChanges(this.currentUserLogged.Username);
                                        currentArea = newArea;
                                    }
                                    else
                                        currentArea = foundArea;
                                }                 
                            }
                            else
                            {    
                                // Same lookup-or-create as above, used for the first parent met
                                // while no current area exists yet.
                                BIGAreaDB foundArea = null;
                                if (!this.bigQuery.GetAreaByDescription(sRecordDevice[this.struttura_ParentIndex], out foundArea) || foundArea.InstanceGuid!=this.currentFalconGatewayInstanceGuid)
                                {
                                    BIGAreaDB newArea = new BIGAreaDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                                    newArea.AreaDescription = sRecordDevice[this.struttura_ParentIndex];
                                    newArea.CustomAreaDescription = newArea.AreaDescription;
                                    newArea.InstanceGuid = this.currentFalconGatewayInstanceGuid;
                                    newArea.SaveChanges(this.currentUserLogged.Username);
                                    currentArea = newArea;
                                }
                                else
                                    currentArea = foundArea;
                            }                                                        
                        }

                        // A name found among the device file's room or function values becomes an
                        // environment; any other name becomes an area.
                        if (hashRooms.ContainsKey(sRecordDevice[this.struttura_NameIndex]))
                        {
                            BIGEnvironmentDB foundEnvironment = null;
                            // Environments are looked up per gateway instance by description, so a
                            // name that already exists for this instance is updated rather than
                            // duplicated.
                            if (!this.bigQuery.GetEnvironmentByDescription(this.currentFalconGatewayInstanceGuid, sRecordDevice[this.struttura_NameIndex], out foundEnvironment))
                            {
                                BIGEnvironmentDB newBIGEnvironmentDB = new BIGEnvironmentDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                                newBIGEnvironmentDB.EnvironmentDescription = sRecordDevice[this.struttura_NameIndex];
                                // NRoom takes the last three characters of a longer description;
                                // e.g. "Suite 204" gives "204", while "12" stays "12".
                                if (newBIGEnvironmentDB.EnvironmentDescription.Length > 3)
                                    newBIGEnvironmentDB.NRoom = newBIGEnvironmentDB.EnvironmentDescription.Substring(newBIGEnvironmentDB.EnvironmentDescription.Length - 3);
                                else
                                    newBIGEnvironmentDB.NRoom = newBIGEnvironmentDB.EnvironmentDescription;
                                // IDTimeSlotDefault is set to 1, the flags IsClean and IsMinibarOK
                                // start true and the pre-conditioning minutes come from the value
                                // that Import read from the SETTINGS table.
                                newBIGEnvironmentDB.IDTimeSlotDefault = 1;                                
                                // The environment type depends only on the IsHotelVersion option:
                                // NoType for the hotel version, Flat otherwise.
                                if (this.isHotelVersion)
                                    newBIGEnvironmentDB.TypeEnvironment = Static.Enum.EnvironmentType.NoType;
                                else
                                    newBIGEnvironmentDB.TypeEnvironment = Static.Enum.EnvironmentType.Flat;
                                newBIGEnvironmentDB.IsClean = true;
                                newBIGEnvironmentDB.IsMinibarOK = true;
                                newBIGEnvironmentDB.PreConditioning_Minutes = SharedFunctions.PreconditioningMinutes;
                                newBIGEnvironmentDB.CustomDescription = newBIGEnvironmentDB.EnvironmentDescription;
                                newBIGEnvironmentDB.InstanceGUID = this.currentFalconGatewayInstanceGuid;
                                newBIGEnvironmentDB.SaveChanges(this.currentUserLogged.Username);

                                // The new environment ID is recorded in the shared
                                // NewEnvironmentIDs list, which Import clears before this method
                                // runs.
                                SharedFunctions.NewEnvironmentIDs.Add(newBIGEnvironmentDB.ID);

                                // A new environment is linked to the current area only when there
                                // is one and it has a positive ID.
                                if (currentArea != null && currentArea.ID > 0)
                                {
                                    BIGEnvironmentAreaDB newEnvironmentArea = new BIGEnvironmentAreaDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                                    newEnvironmentArea.IDArea = currentArea.ID;
                                    newEnvironmentArea.IDEnvironment = newBIGEnvironmentDB.ID;
                                    newEnvironmentArea.SaveChanges(this.currentUserLogged.Username);
                                }
                            }
                            else
                            {
                                // Outside the hotel version, an existing environment still of type
                                // NoType is changed to Flat and saved.
                                if(!this.isHotelVersion && foundEnvironment.TypeEnvironment==Static.Enum.EnvironmentType.NoType)
                                {
                                    foundEnvironment.TypeEnvironment = Static.Enum.EnvironmentType.Flat;
                                    foundEnvironment.SaveChanges(this.currentUserLogged.Username);
                                }

                                // An existing environment gets a link to the current area only if
                                // EnvironmentAreaRelationExist does not find that pair in
                                // lEnvAreas.
                                if (currentArea != null && currentArea.ID > 0 && !SharedFunctions.EnvironmentAreaRelationExist(ref lEnvAreas,currentArea.ID, foundEnvironment.ID))
                                {
                                    BIGEnvironmentAreaDB newEnvironmentArea = new BIGEnvironmentAreaDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                                    newEnvironmentArea.IDArea = currentArea.ID;
                                    newEnvironmentArea.IDEnvironment = foundEnvironment.ID;
                                    newEnvironmentArea.SaveChanges(this.currentUserLogged.Username);
                                }
                            }
                        }
                        else
                        {
                            // Areas from the name column hang under the current area, or under ID
                            // 0 when no parent has been met yet.
                            int parentAreaID = currentArea != null ? currentArea.ID : 0;
                            BIGAreaDB foundArea = null;
                            // As with parents, an area with the same description is reused only if
                            // it belongs to this gateway instance; otherwise a new one is saved.
                            if (!this.bigQuery.GetAreaByDescription(sRecordDevice[this.struttura_NameIndex], out foundArea) || foundArea.InstanceGuid != this.currentFalconGatewayInstanceGuid)
                            {
                                BIGAreaDB newArea = new BIGAreaDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                                newArea.AreaDescription = sRecordDevice[this.struttura_NameIndex];
                                newArea.CustomAreaDescription = newArea.AreaDescription;
                                newArea.InstanceGuid = this.currentFalconGatewayInstanceGuid;
                                newArea.ParentArea = parentAreaID;
                                newArea.SaveChanges(this.currentUserLogged.Username);
                            }
                            else
                            {
                                // When the found area has a different parent, the found area is
                                // left unchanged and another area with the same description is
                                // saved under parentAreaID.
                                if(foundArea.ParentArea!=parentAreaID)
                                {
                                    BIGAreaDB newArea = new BIGAreaDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                                    newArea.AreaDescription = sRecordDevice[this.struttura_NameIndex];
                                    newArea.CustomAreaDescription = newArea.AreaDescription;
                                    newArea.InstanceGuid = this.currentFalconGatewayInstanceGuid;
                                    newArea.ParentArea = parentAreaID;
                                    newArea.SaveChanges(this.currentUserLogged.Username);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex2)
                {
                    ErrorMessage = "LoadPlantStructure exception: " + ex2.Message;
                    if (this.createLog)
                        this.bigLogger.Log(99, ErrorMessage);
                    returnBool = false;
                }
                #endregion
            }

            return returnBool;
        }
        /// <summary>
        /// Reads the ESF file line by line and creates or updates a group address for each line,
        /// together with the level and group tree nodes above it and a tree node for the address
        /// itself. Columns are tab-separated: [0] the dotted path ending in the address, [1] the
        /// name, [2] the type used to choose a device kind, [3] the priority and, optionally, [4]
        /// space-separated related addresses. LevelNumber is the value from the last
        /// KNX.AddressToHandle call; it stays -1 when no new address tree node was created.
        /// resetAddress and backupAddressData are recreated here, so this method must run before
        /// the configuration and restore steps that read them.
        /// </summary>
        private bool LoadFromESFFile(out int LevelNumber, out string ErrorMessage)
        {
            bool returnBool = true;

            LevelNumber = -1;

            StreamReader swESF;
            string sESFRow;
            // Despite its name, isFirstLine is false only while the first line is being read; that
            // line is skipped and the flag is then set, so every later line is parsed.
            bool isFirstLine = false;
            BIGAddressDB addressDB = null, relatedaddressDB = null;
            int parentID = 0; string lastLevel = "";
            int groupAddressID = 0; string lastGroup = "";
            char[] splitCaratleTab = new char[1] { '\t' };
            char[] splitPoint = new char[1] { '.' };
            char[] splitSpace = new char[1] { ' ' };
            int iDeviceKindFromDevice;

            // Fresh collections on every call, so nothing from a previous import carries over.
            this.resetAddress = new List<string>();
            this.backupAddressData = new Hashtable();

            ErrorMessage = "";

            try
            {
                // The file is decoded with the system's default ANSI code page.
                swESF = new StreamReader(this.esfAddressesFile, System.Text.Encoding.Default);
                while (!swESF.EndOfStream && returnBool != false)
                {
                    sESFRow = swESF.ReadLine();

                    // E.g. a row "Lights.Floor1.1/2/3", tab, "Lamp", tab, type, tab, priority is
                    // split into path parts "Lights", "Floor1" and "1/2/3", and the address is
                    // further split into "1", "2" and "3".
                    if (isFirstLine)
                    {
                        string[] splitESFRow = sESFRow.Split(splitCaratleTab);
                        // RemoveEmptyEntries drops empty segments, so "Lights..1/2/3" yields two
                        // parts and is treated as a path without a group.
                        string[] splitESFRowLevelGroupAddress = splitESFRow[0].Split(splitPoint, StringSplitOptions.RemoveEmptyEntries);
                        string[] splitESFRowLevelGroupAddressSingle = splitESFRowLevelGroupAddress[splitESFRowLevelGroupAddress.Length - 1].Split('/');
                        int subaddressint = 0;

                        #region LEVEL e GRUPPI

                        // A level tree node is created each time the level text differs from the
                        // previous line's; its sub-address is the first number of the address,
                        // e.g. 1 for "1/2/3".
                        if (lastLevel != splitESFRowLevelGroupAddress[0])
                        {
                            subaddressint = Convert.ToInt32(splitESFRowLevelGroupAddressSingle[0]);
                            parentID = (SharedFunctions.CreateNewTreeNode(splitESFRowLevelGroupAddress[0], subaddressint, this.currentFalconGatewayInstanceGuid, -1, "", -1, true, ref this.bigLogger, ref this.bigQuery)).ID;

                            lastLevel = splitESFRowLevelGroupAddress[0];

                            // Only a three-part path creates a group node, with the address's
                            // second number as sub-address and the new level node as parent; for a
                            // two-part path lastGroup and groupAddressID keep the values from
                            // earlier lines.
                            if (splitESFRowLevelGroupAddress.GetUpperBound(0) == 2)
                            {
                                subaddressint = Convert.ToInt32(splitESFRowLevelGroupAddressSingle[1]);
                                groupAddressID = (SharedFunctions.CreateNewTreeNode(splitESFRowLevelGroupAddress[1], subaddressint, this.currentFalconGatewayInstanceGuid, parentID, lastLevel, -1, true, ref this.bigLogger, ref this.bigQuery)).ID;
                                lastGroup = splitESFRowLevelGroupAddress[1];
                            }
                        }
                        else
                        {
                            // Within the same level, a new group node is created only when the
                            // group text changes, so consecutive lines of one group share one
                            // node.
                            if (splitESFRowLevelGroupAddress.GetUpperBound(0) == 2 && lastGroup != splitESFRowLevelGroupAddress[1])
                            {
                                subaddressint = Convert.ToInt32(splitESFRowLevelGroupAddressSingle[1]);
                                groupAddressID = (SharedFunctions.CreateNewTreeNode(splitESFRowLevelGroupAddress[1], subaddressint, this.currentFalconGatewayInstanceGuid, parentID, lastLevel, -1, true, ref this.bigLogger, ref this.bigQuery)).ID;
                                lastGroup = splitESFRowLevelGroupAddress[1];
                            }
                        }

                        #endregion

                        iDeviceKindFromDevice = 0;
                        BIGDeviceKindDB dummyDevKind = null;
                        // The type in column 2 is converted to a data format and the default
                        // device kind for it is looked up; when none exists, the event is logged
                        // and the device kind named "Unknown" is used.
                        if (!this.bigQuery.GetDeviceKindDefaultByDPT(KNX.GetGatewayDataFormatDPTFromEISType(splitESFRow[2]), out dummyDevKind))
                        {
                            if(createLog)
                                this.bigLogger.Log(99, "LoadFromESFFile: Unable to find default device kind for EIS Type '" + splitESFRow[2] + "'. Assign 'Unknown' device kind.");
                            iDeviceKindFromDevice = this.bigQuery.GetIDDeviceKindByGatewayDataFormat("Unknown");
                        }
                        else
                        {
                            iDeviceKindFromDevice = dummyDevKind.ID;
                        }

                        // Addresses are matched per gateway instance by their full text, e.g.
                        // "1/2/3".
                        if(this.bigQuery.GetAddressByInstanceGUIDAndAddress(splitESFRowLevelGroupAddress[splitESFRowLevelGroupAddress.Length - 1], this.currentFalconGatewayInstanceGuid, out addressDB))
                        {
                            // A UserLocked address is left exactly as it is, apart from the tree
                            // node handling further down.
                            if (!addressDB.UserLocked)
                            {
                                // Only the first state seen is backed up, so an address listed
                                // twice keeps its values from before the import.
                                if (!this.backupAddressData.ContainsKey(addressDB.Address))
                                    this.backupAddressData.Add(addressDB.Address, addressDB.IDDeviceKind + "|" + addressDB.RequireConfirmation);

                                // A blank name becomes "Address " plus the address, e.g. "Address
                                // 1/2/3".
                                if (splitESFRow[1].Trim().Length > 0)
                                    addressDB.Name = splitESFRow[1];
                                else
                                    addressDB.Name = "Address " + addressDB.Address;
                                addressDB.Priority = splitESFRow[3];
                                // A changed device kind, or a RequireConfirmation above 0, puts
                                // the address in resetAddress before the kind is overwritten.
                                if (addressDB.IDDeviceKind != iDeviceKindFromDevice || addressDB.RequireConfirmation > 0)
                                {
                                    addressDB.IDDeviceKind = iDeviceKindFromDevice;
                                    if (!this.resetAddress.Contains(addressDB.Address))
                                        this.resetAddress.Add(addressDB.Address);
                                }
                                // RelatedAddresses is cleared so that the list below is rebuilt
                                // from this line only.
                                addressDB.RequireConfirmation = 2;
                                addressDB.RelatedAddresses = null;
                            }
                        }
                        else
                        {
                            // New addresses always go into resetAddress; InstanceGUID ties them to
                            // the current gateway.
                            addressDB = new BIGAddressDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                            addressDB.Address = splitESFRowLevelGroupAddress[splitESFRowLevelGroupAddress.Length - 1];
                            if (splitESFRow[1].Trim().Length > 0)
                                addressDB.Name = splitESFRow[1];
                            else
                                addressDB.Name = "Address " + addressDB.Address;
                            addressDB.IDDeviceKind = iDeviceKindFromDevice;
                            addressDB.Priority = splitESFRow[3];
                            addressDB.RequireConfirmation = 2;
                            if (!this.resetAddress.Contains(addressDB.Address))
                                this.resetAddress.Add(addressDB.Address);

                            addressDB.InstanceGUID = this.currentFalconGatewayInstanceGuid;
                        }

                        // Column 4 is optional; rows with four columns or a blank fifth column
                        // have no related addresses.
                        if (splitESFRow.Length>4 && splitESFRow[4].Trim().Length>0)
                        {
                            string[] sRelatedAddresses = splitESFRow[4].Split(splitSpace, StringSplitOptions.RemoveEmptyEntries);
                            for(int addRelIndex=0;addRelIndex< sRelatedAddresses.Length;addRelIndex++)
                            {
                                // A related address that already exists is only added to the list;
                                // a missing one is first saved with an empty name and the device
                                // kind and priority of the main address. E.g. "1/2/4 1/2/5" gives
                                // RelatedAddresses "1/2/4 1/2/5".
                                if(this.bigQuery.GetAddressByInstanceGUIDAndAddress(sRelatedAddresses[addRelIndex], this.currentFalconGatewayInstanceGuid, out relatedaddressDB))
                                {
                                    if (addressDB.RelatedAddresses == null)
                                        addressDB.RelatedAddresses = sRelatedAddresses[addRelIndex].ToString();
                                    else
                                        addressDB.RelatedAddresses += " " + sRelatedAddresses[addRelIndex];
                                }
                                else
                                {
                                    relatedaddressDB = new BIGAddressDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                                    relatedaddressDB.Name = "";
                                    relatedaddressDB.Address = sRelatedAddresses[addRelIndex];
                                    relatedaddressDB.IDDeviceKind = addressDB.IDDeviceKind;
                                    relatedaddressDB.Priority = addressDB.Priority;
                                    relatedaddressDB.RequireConfirmation = 2;
                                    relatedaddressDB.InstanceGUID = this.currentFalconGatewayInstanceGuid;
                                    relatedaddressDB.Updated = true;
                                    relatedaddressDB.SaveChanges(this.currentUserLogged.Username, false);

                                    if (addressDB.RelatedAddresses == null) 
                                        addressDB.RelatedAddresses = sRelatedAddresses[addRelIndex];
                                    else
                                        addressDB.RelatedAddresses += " " + sRelatedAddresses[addRelIndex];
                                }
                            }
                        }

                        // Every address that is not UserLocked is saved marked Updated, Active,
                        // ReadOnly and Displayed, with ReadInterval 0; RequireConfirmation is 2
                        // from above.
                        if (!addressDB.UserLocked)
                        {
                            addressDB.Updated = true;
                            addressDB.Active = true;
                            addressDB.ReadOnly = true;
                            addressDB.Displayed = true;
                            addressDB.ReadInterval = 0;
                            addressDB.SaveChanges(this.currentUserLogged.Username, false);
                        }
                        // The full name of the parent node, e.g. "Lights.Floor1", or just the
                        // level when no group has been seen.
                        string handleTreeNodeFullName = lastLevel;
                        if (lastGroup.Length > 0)
                            handleTreeNodeFullName += "." + lastGroup;

                        BIGTreeNodeDB treeNode = null;
                        // An address without a tree node gets one under the current group node;
                        // its handle comes from KNX.AddressToHandle, which also sets LevelNumber.
                        if (!this.bigQuery.GetTreeNodeByIDAddress(addressDB.ID, out treeNode))
                            treeNode = SharedFunctions.CreateNewTreeNode(addressDB.Name, KNX.AddressToHandle(addressDB.Address, out LevelNumber), this.currentFalconGatewayInstanceGuid, groupAddressID, handleTreeNodeFullName, addressDB.ID, true, ref this.bigLogger, ref this.bigQuery);
                        else
                        {
                            // An existing node is moved and renamed only when its parent or name
                            // differs, and its FullName is rebuilt from the parent path and the
                            // new name.
                            if(treeNode.IDParentTreeNode!= groupAddressID || treeNode.NodeName!=addressDB.Name)
                            {
                                treeNode.NodeName = addressDB.Name;
                                if(handleTreeNodeFullName.Length>0)
                                    treeNode.FullName = handleTreeNodeFullName + "." + treeNode.NodeName;
                                else
                                    treeNode.FullName = treeNode.NodeName;
                                treeNode.IDParentTreeNode = groupAddressID;
                                treeNode.SaveChanges(this.currentUserLogged.Username);
                            }
                        }                                                
                    }
                    else
                        isFirstLine = true;
                }

                swESF.Close();
            }
            catch (Exception ex)
            {
                ErrorMessage = "LoadFromESFFile: " + ex.Message;
                if (this.createLog)
                    this.bigLogger.Log(99, ErrorMessage);
                returnBool = false;
            }

            return returnBool;
        }
        /// <summary>
        /// Creates or updates one device per row of the device file, matched by physical address
        /// within the gateway instance, and links it to the room and function environments named on
        /// its row. Cell values are trimmed as they are read. Those environments must already
        /// exist, which is why LoadPlantStructure runs first; a name with no environment simply
        /// gets no link. Opening the XML file happens before the try block, so a parse error throws
        /// out of this method.
        /// </summary>
        private bool LoadDevices(out string ErrorMessage)
        {
            bool returnBool = true;

            ErrorMessage = "";

            XPathDocument doc = new XPathDocument(this.deviceFile);
            XPathNavigator navigator = doc.CreateNavigator();
            XPathExpression ex = navigator.Compile("/root/rows/row");
            XPathNodeIterator nodesex = navigator.Select(ex);

            BIGEnvironmentDB currentRoom, currentFunction;
            BIGDeviceDB bigDevice = null;

            try
            {
                Hashtable record = new Hashtable();
                string[] sRecordDevice;

                bool bFirstRow = true;
                // 11 is only an initial value; the size is taken from the first row, one more than
                // its child count, so "nr" values up to that count fit.
                int countColFile = 11;
                int i = 0;
                while (nodesex.MoveNext())
                {
                    if (bFirstRow)
                    {
                        countColFile = nodesex.Current.SelectChildren(XPathNodeType.All).Count + 1;
                        bFirstRow = false;
                    }
                    sRecordDevice = new string[countColFile];
                    foreach (XPathNavigator curPath in nodesex.Current.SelectChildren(XPathNodeType.All))
                        sRecordDevice[Convert.ToInt32(curPath.GetAttribute("nr", ""))] = curPath.Value.Trim();
                    record.Add(i, sRecordDevice);
                    i++;
                }

                for (i = 0; i < record.Count; i++)
                {
                    sRecordDevice = (string[])record[i];
                    currentRoom = currentFunction = null;
                    // The lookup results are not checked; a link below is written only when the
                    // out value is not null.
                    if (sRecordDevice[this.disp_RoomIndex].Length > 0)
                        this.bigQuery.GetEnvironmentByDescription(this.currentFalconGatewayInstanceGuid, sRecordDevice[this.disp_RoomIndex], out currentRoom);
                    if (sRecordDevice[this.disp_FunctionIndex].Length > 0)
                        this.bigQuery.GetEnvironmentByDescription(this.currentFalconGatewayInstanceGuid, sRecordDevice[this.disp_FunctionIndex], out currentFunction);
                    // A physical address not yet known for this gateway means a new device;
                    // otherwise the stored device is updated.
                    if (!this.bigQuery.GetDeviceByPhysicalAddress(this.currentFalconGatewayInstanceGuid, sRecordDevice[this.disp_AddressIndex], out bigDevice))
                    {
                        #region INSERT DEVICE
                        bigDevice = new BIGDeviceDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                        bigDevice.Description = sRecordDevice[this.disp_DescriptionIndex];
                        // With an order number the device ID comes from IDKnowDevice using
                        // manufacturer and order number; without one it is the shared
                        // IDUnknownDevice set by the constructor.
                        if(sRecordDevice[this.disp_OrderNumberIndex]!="")
                            bigDevice.IDMelvetoDevice = this.bigQuery.IDKnowDevice(sRecordDevice[this.disp_ManufacturerIndex], sRecordDevice[this.disp_OrderNumberIndex]);
                        else
                            bigDevice.IDMelvetoDevice = SharedFunctions.IDUnknownDevice;
                        bigDevice.InstanceGUID = this.currentFalconGatewayInstanceGuid;
                        bigDevice.PhysicalAddress = sRecordDevice[this.disp_AddressIndex];
                        bigDevice.MasterManaged = true;
                        bigDevice.Reimported = true;
                        if (bigDevice.Description == "")
                            bigDevice.Description = sRecordDevice[this.disp_AppProgramIndex] + ", " + sRecordDevice[this.disp_AddressIndex] + " - " + sRecordDevice[this.disp_ParentIndex];

                        bigDevice.SaveChanges(this.currentUserLogged.Username);
                        #endregion

                        #region INSERT ENVIRONMENT DEVICE
                        // Environment links are written only when the saved device has a non-zero
                        // ID.
                        if (bigDevice.ID != 0)
                        {
                            // ROOM
                            if (currentRoom != null)
                            {
                                BIGEnvironmentDeviceDB bigEnvDevice = new BIGEnvironmentDeviceDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                                bigEnvDevice.IDDevice = bigDevice.ID;
                                bigEnvDevice.IDEnvironment = currentRoom.ID;
                                bigEnvDevice.SaveChanges(this.currentUserLogged.Username);
                            }

                            // FUNCTION
                            if (currentFunction != null)
                            {
                                BIGEnvironmentDeviceDB bigEnvDevice = new BIGEnvironmentDeviceDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                                bigEnvDevice.IDDevice = bigDevice.ID;
                                bigEnvDevice.IDEnvironment = currentFunction.ID;
                                bigEnvDevice.SaveChanges(this.currentUserLogged.Username);
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        #region UPDATE DEVICE
                        // On update the description and known-device ID are overwritten from the
                        // file, but MasterManaged and PhysicalAddress are not assigned; Reimported
                        // is set to true as for a new device.
                        bigDevice.Description = sRecordDevice[this.disp_DescriptionIndex];
                        int prevIDMelvetoDevice = bigDevice.IDMelvetoDevice;
                        if (sRecordDevice[this.disp_OrderNumberIndex] != "")
                            bigDevice.IDMelvetoDevice = this.bigQuery.IDKnowDevice(sRecordDevice[this.disp_ManufacturerIndex], sRecordDevice[this.disp_OrderNumberIndex]);
                        else
                            bigDevice.IDMelvetoDevice = SharedFunctions.IDUnknownDevice;
                        if (bigDevice.Description == "")
                            bigDevice.Description = sRecordDevice[this.disp_AppProgramIndex] + ", " + sRecordDevice[this.disp_AddressIndex] + " - " + sRecordDevice[this.disp_ParentIndex];
                        bigDevice.InstanceGUID = this.currentFalconGatewayInstanceGuid;
                        bigDevice.Reimported = true;

                        // Room and function links are saved on every update as well as on insert.
                        bigDevice.SaveChanges(this.currentUserLogged.Username);

                        #region INSERT ENVIRONMENT DEVICE
                        // ROOM
                        if (currentRoom != null)
                        {
                            BIGEnvironmentDeviceDB bigEnvDevice = new BIGEnvironmentDeviceDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                            bigEnvDevice.IDDevice = bigDevice.ID;
                            bigEnvDevice.IDEnvironment = currentRoom.ID;
                            bigEnvDevice.SaveChanges(this.currentUserLogged.Username);
                        }

                        // FUNCTION
                        if (currentFunction != null)
                        {
                            BIGEnvironmentDeviceDB bigEnvDevice = new BIGEnvironmentDeviceDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                            bigEnvDevice.IDDevice = bigDevice.ID;
                            bigEnvDevice.IDEnvironment = currentFunction.ID;
                            bigEnvDevice.SaveChanges(this.currentUserLogged.Username);
                        }
                        #endregion

                        // RemoveFPRAddressesRelations is called only when the known-device ID
                        // changed from one of the three special IDs set in the constructor to an
                        // ID that is none of them; changing between two special IDs, or between
                        // two ordinary ones, keeps the relations.
                        if (prevIDMelvetoDevice != bigDevice.IDMelvetoDevice && 
                            (bigDevice.IDMelvetoDevice != SharedFunctions.IDMelvetoReaderDevice
                                && bigDevice.IDMelvetoDevice != SharedFunctions.IDMelvetoReaderTouchDevice
                                && bigDevice.IDMelvetoDevice != SharedFunctions.IDMelvetoHolderDevice
                            )
                            && (prevIDMelvetoDevice == SharedFunctions.IDMelvetoHolderDevice || prevIDMelvetoDevice == SharedFunctions.IDMelvetoReaderDevice || prevIDMelvetoDevice == SharedFunctions.IDMelvetoReaderTouchDevice))                                                        
                            this.bigQuery.RemoveFPRAddressesRelations(bigDevice.PhysicalAddress);                        

                        #endregion
                    }
                }
            }
            catch (Exception ex1)
            {
                ErrorMessage = "LoadDevices: " + ex1.Message;
                if (this.createLog)
                    this.bigLogger.Log(99, ErrorMessage);
                returnBool = false;
            }

            return returnBool;
        }
        /// <summary>
        /// Reads the device configuration file and assigns its group addresses to device
        /// properties. Rows are read in order, and a row with an empty parent cell belongs to the
        /// last device named above it, since parentDevice and iParentDevice keep their values. In
        /// each address cell the first comma-separated address is handled at once as the send
        /// address, and the rest are collected and handled after all rows as receive addresses. The
        /// addresses must already exist from LoadFromESFFile for the send step to run.
        /// </summary>
        private bool LoadDevicesConfiguration(out string ErrorMessage)
        {
            bool returnBool = true;

            ErrorMessage = "";

            XPathDocument doc = new XPathDocument(this.deviceConfigFile);
            XPathNavigator navigator = doc.CreateNavigator();
            XPathExpression ex = navigator.Compile("/root/rows/row");
            XPathNodeIterator nodesex = navigator.Select(ex);

            BIGDeviceDB parentDevice = null;
            // iParentDevice holds the ID of the first environment linked to the parent device, not
            // a device ID; it too carries over from earlier rows.
            int iParentDevice = 0, iDevKindFromDevice = 0;
            string sParent = "";
            int iConfigIndex;
            bool bIsTransmitterAddress = false;
            try
            {
                Hashtable record = new Hashtable();
                string[] sRecordDevice;

                bool bFirstRow = true;
                int countColFile = 15;
                int i = 0;
                while (nodesex.MoveNext())
                {
                    if (bFirstRow)
                    {
                        countColFile = nodesex.Current.SelectChildren(XPathNodeType.All).Count + 1;
                        bFirstRow = false;
                    }
                    sRecordDevice = new string[countColFile];
                    foreach (XPathNavigator curPath in nodesex.Current.SelectChildren(XPathNodeType.All))
                        sRecordDevice[Convert.ToInt32(curPath.GetAttribute("nr", ""))] = curPath.Value;
                    record.Add(i, sRecordDevice);
                    i++;
                }

                List<ReceiveAddress> lReveiceAddresses = new List<ReceiveAddress>();
                List<BIGEnvironmentDB> lEnvs = null;
                BIGAddressDB addressDB = null;
                for (i = 0; i < record.Count; i++)
                {
                    sRecordDevice = (string[])record[i];
                    // The parent cell is expected to start with the device's physical address
                    // followed by a space; everything before the first space is used. A cell with
                    // no space makes Substring throw, which ends the method through the catch with
                    // false.
                    if (sRecordDevice[this.configDisp_ParentIndex] != "")
                    {
                        sParent = sRecordDevice[this.configDisp_ParentIndex].Substring(0, sRecordDevice[this.configDisp_ParentIndex].IndexOf(" "));
                        if (this.bigQuery.GetDeviceByPhysicalAddress(this.currentFalconGatewayInstanceGuid, sParent, out parentDevice) && this.bigQuery.GetEnvironmentsByIDDevice(parentDevice.ID, out lEnvs))
                            iParentDevice = lEnvs[0].ID;
                    }

                    // The number column gives the property ID; a value that is not an integer
                    // throws and ends the method.
                    iConfigIndex = Convert.ToInt32(sRecordDevice[this.configDisp_NumberIndex]);

                    // The device kind is looked up for the parent device and this property ID;
                    // without a parent device the value from an earlier row stays.
                    if (parentDevice != null)
                        iDevKindFromDevice = this.bigQuery.GetIDDeviceKindByIDDeviceAndPropertyID(parentDevice.ID, iConfigIndex, true);

                    if (sRecordDevice[this.configDisp_GroupAddressIndex] != "")
                    {
                        // Any W-column value other than exactly "W" marks the address as a
                        // transmitter.
                        if (sRecordDevice[this.configDisp_WIndex] != "W")
                            bIsTransmitterAddress = true;
                        else
                            bIsTransmitterAddress = false;

                        // E.g. "1/2/3, 1/2/4, 1/2/5" gives the send address "1/2/3" and the
                        // receive addresses "1/2/4" and "1/2/5", which are trimmed when they are
                        // queued.
                        string[] sretGroupAddress = sRecordDevice[this.configDisp_GroupAddressIndex].Split(',');
                        if (sretGroupAddress.Length > 0)
                        {
                            // The send address is configured only when it exists for this gateway;
                            // SetDBPropertyToSendAddress may add to resetAddress and overwrites
                            // ErrorMessage.
                            if (this.bigQuery.GetAddressByInstanceGUIDAndAddress(sretGroupAddress[0], this.currentFalconGatewayInstanceGuid, out addressDB))
                                SharedFunctions.SetDBPropertyToSendAddress(iDevKindFromDevice, parentDevice, iConfigIndex, iParentDevice, bIsTransmitterAddress, ref addressDB, ref this.currentUserLogged, ref this.resetAddress, ref this.bigLogger, this.createLog, ref bigQuery, out ErrorMessage, false);

                            // Starting at 1 skips the send address. Each receive entry stores
                            // addressDB as found for this row's send address, the parent device ID
                            // (or -1 without one), the environment ID, the property ID and the
                            // device kind.
                            for (int j = 1; j < sretGroupAddress.Length; j++)
                            {
                                int IDEnvironmentAddress = -1;
                                if (parentDevice != null)
                                    IDEnvironmentAddress = Convert.ToInt32(parentDevice.ID);
                                lReveiceAddresses.Add(new ReceiveAddress(sretGroupAddress[j].Trim(), addressDB, IDEnvironmentAddress, iParentDevice, iConfigIndex, iDevKindFromDevice));
                            }
                        }
                    }
                }

                // Receive addresses are processed only after every row has been read, so every
                // send address is already configured. Neither helper's result changes returnBool:
                // only an exception makes this method return false, while ErrorMessage keeps the
                // text of the last helper call.
                if (lReveiceAddresses.Count > 0)
                {
                    for (int i2 = 0; i2 < lReveiceAddresses.Count; i2++)
                        SharedFunctions.SetDBPropertyToReceiveAddress(lReveiceAddresses[i2].Address, this.currentFalconGatewayInstanceGuid, lReveiceAddresses[i2].ParentAddress, lReveiceAddresses[i2].DeviceID, lReveiceAddresses[i2].EnvironmentID, lReveiceAddresses[i2].PropertyID, lReveiceAddresses[i2].IDDevKindFromDevice, ref this.currentUserLogged, ref this.resetAddress, ref this.bigLogger, this.createLog, ref bigQuery, out ErrorMessage);

                    lReveiceAddresses.Clear();
                }
            }
            catch (Exception ex1)
            {
                ErrorMessage = "LoadDevicesConfiguration: " + ex1.Message;
                if (this.createLog)
                    this.bigLogger.Log(99, ErrorMessage);
                returnBool = false;
            }
            return returnBool;
        }
        #endregion

        /// <summary>
        /// Plain setters with no checks; Import reports empty or missing paths.
        /// </summary>
        public string FileName_Structure { set { this.structureFile = value; } get { return this.structureFile; } }
        public string FileName_Device { set { this.deviceFile = value; } get { return this.deviceFile; } }
        public string FileName_DeviceConfiguration { set { this.deviceConfigFile = value; } get { return this.deviceConfigFile; } }
        public string FileName_ESF { set { this.esfAddressesFile = value; } get { return this.esfAddressesFile; } }
        /// <summary>
        /// Needs bigQuery first, so DBConnectionString or the two-argument constructor must come
        /// before UserName. The setter fills Username, while the getter returns Name.
        /// </summary>
        public string UserName { set { this.currentUserLogged = new Database.Classes.BIGUserDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive); this.currentUserLogged.Username = value; } get { return this.currentUserLogged.Name; } }
        public string DBConnectionString
        {
            // Converts the value with GetConnectionStringForDotNet2 and replaces the query object,
            // which receives the logger currently held in bigLogger.
            set
            {
                this.bigQuery = null;
                string connectionString = ConnectionString.GetConnectionStringForDotNet2(value);
                this.bigQuery = new Database.BIGQuery(ref this.bigLogger, connectionString);
            }
            get { return this.bigQuery.ConnectionString; }
        }
        public string FalconGatewayInstanceGuid { set { this.currentFalconGatewayInstanceGuid = value; } get { return this.currentFalconGatewayInstanceGuid; } }
        public bool IsHotelVersion { set { this.isHotelVersion = value; } get { return this.isHotelVersion; } }
        /// <summary>
        /// Setting true closes any current logger and opens a new "ImportETS3" log, with path,
        /// level and expiry days read from the SOFTWARE\BIG registry key (defaults ".", 99 and 15).
        /// Setting false closes the logger but keeps the reference.
        /// </summary>
        public bool CreateLog
        {
            set
            {
                this.createLog = value;
                if (this.createLog)
                {
                    #region LOG CONFIG
                    if (this.bigLogger != null)
                        this.bigLogger.Close();

                    // These registry reads happen on every assignment of true, so changes in the
                    // registry take effect the next time CreateLog is set.
                    string LogFullPath = Static.Registry.GetKeyFromReg(@"SOFTWARE\BIG", "LogFullPath", ".", true);
                    int iLogLevel = Static.Registry.GetKeyFromRegAsInt(@"SOFTWARE\BIG", "LogLevel", 99, true);
                    int iLogExpirationDays = Static.Registry.GetKeyFromRegAsInt(@"SOFTWARE\BIG", "LogFileExpirationDays", 15, true);
                    bool bAlsoOpenFileIfDisabled = false;

                    this.bigLogger = new Shared.Classes.Logger(LogFullPath, "ImportETS3", iLogLevel, iLogExpirationDays, bAlsoOpenFileIfDisabled);
                    this.bigLogger.WriteLogHeader("BIGETSImport Library - Import ETS3 project files");
                    #endregion
                }
                else
                {
                    if (this.bigLogger != null)
                        this.bigLogger.Close();
                }
            }
            get { return this.createLog; }
        }

        /// <summary>
        /// Runs the whole import and returns true only when every step succeeded. It first reads
        /// the pre-conditioning minutes used for new environments, then checks the four file names,
        /// and then calls the steps in a fixed order, each only when the one before returned true.
        /// ErrorMessage is overwritten by every step that reports through it, so on failure it
        /// holds the message of the step that stopped the chain.
        /// </summary>
        public bool Import(out string ErrorMessage)
        {
            if (this.bigQuery != null)
            {
                // Reads the VALUE of the SETTINGS row named PreConditioningAllTotalMinutes,
                // defaulting to 120; without a query object the shared value is left as it was.
                SharedFunctions.PreconditioningMinutes = Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PreConditioningAllTotalMinutes", "VALUE", 120);
            }

            Boolean returnBool = false;

            ErrorMessage = "";

            if (this.createLog)
                this.bigLogger.Log(99, "Start IMPORT project procedure...");

            // The checks collect every problem before returning. An empty name fails both its "not
            // specified" and its "does not exist" check, while a null name fails only the
            // existence check, since File.Exists returns false for it.
            if (this.deviceConfigFile == "")
            {
                ErrorMessage += "DeviceConfiguration file name not specified.\r\n";
                if (this.createLog)
                    this.bigLogger.Log(99, ErrorMessage);
            }
            if (this.structureFile == "")
            {
                ErrorMessage += "Structure file name not specified.\r\n";
                if (this.createLog)
                    this.bigLogger.Log(99, ErrorMessage);
            }
            if (this.deviceFile == "")
            {
                ErrorMessage += "Device file name not specified.\r\n";
                if (this.createLog)
                    this.bigLogger.Log(99, ErrorMessage);
            }
            if (this.esfAddressesFile == "")
            {
                ErrorMessage += "ESFAddresses file name not specified.\r\n";
                if (this.createLog)
                    this.bigLogger.Log(99, ErrorMessage);
            }
            if (!System.IO.File.Exists(this.deviceConfigFile))
            {
                ErrorMessage += "DeviceConfiguration file does not exist.\r\n";
                if (this.createLog)
                    this.bigLogger.Log(99, ErrorMessage);
            }
            if (!System.IO.File.Exists(this.structureFile))
            {
                ErrorMessage += "Structure file does not exist.\r\n";
                if (this.createLog)
                    this.bigLogger.Log(99, ErrorMessage);
            }
            if (!System.IO.File.Exists(this.deviceFile))
            {
                ErrorMessage += "Device file does not exist.\r\n";
                if (this.createLog)
                    this.bigLogger.Log(99, ErrorMessage);
            }
            if (!System.IO.File.Exists(this.esfAddressesFile))
            {
                ErrorMessage += "ESFAddresses file does not exist.\r\n";
                if (this.createLog)
                    this.bigLogger.Log(99, ErrorMessage);
            }

            // Any message at all from the file checks skips the whole import and returns false.
            if (ErrorMessage.Length == 0)
            {
                if (this.createLog)
                    this.bigLogger.Log(99, "Start SetXMLColumnIndex...");
                if (SetXMLColumnIndex(out ErrorMessage))
                {
                    if (this.createLog)
                        this.bigLogger.Log(99, "Start CheckFileToImport...");
                    // Runs after SetXMLColumnIndex because it only reads the index fields that
                    // method sets.
                    if (CheckFileToImport())
                    {
                        if (this.createLog)
                            this.bigLogger.Log(99, "Start UpdateTableDevices_Reimported...");
                        // Devices are marked as not reimported before loading; LoadDevices sets
                        // Reimported on every device found in the file.
                        if (SharedFunctions.UpdateDevicesSetReimportedFalse(this.createLog, ref this.bigQuery, ref this.bigLogger, out ErrorMessage))
                        {
                            if (this.createLog)
                                this.bigLogger.Log(99, "Start LoadPlantStructure...");
                            // The shared list of new environment IDs is emptied or created so that
                            // it lists only environments created by this import.
                            if (SharedFunctions.NewEnvironmentIDs != null)
                                SharedFunctions.NewEnvironmentIDs.Clear();
                            else
                                SharedFunctions.NewEnvironmentIDs = new List<int>();
                            if (LoadPlantStructure(out ErrorMessage))
                            {
                                if (this.createLog)
                                    this.bigLogger.Log(99, "Start LoadFromESFFile...");

                                int iLevelNumber = -1;
                                // The level number comes from the address file and is used both to
                                // save the gateway's level setting and later by
                                // FillTreeNodesHandle.
                                if (LoadFromESFFile(out iLevelNumber, out ErrorMessage))
                                {
                                    this.bigQuery.SaveLevelNumberForKNXInstanceGUID(this.currentFalconGatewayInstanceGuid, iLevelNumber);

                                    if (this.createLog)
                                        this.bigLogger.Log(99, "Start LoadDevices...");
                                    if (LoadDevices(out ErrorMessage))
                                    {
                                        if (this.createLog)
                                            this.bigLogger.Log(99, "Start LoadDevicesConfiguration...");
                                        if (LoadDevicesConfiguration(out ErrorMessage))
                                        {
                                            if (this.createLog)
                                                this.bigLogger.Log(99, "Start RestoreFromBackupAddressData...");
                                            // The backup of device kind and confirmation values
                                            // taken in LoadFromESFFile is handed to the restore
                                            // step after devices and configuration are written.
                                            if (SharedFunctions.RestoreFromBackupAddressData(this.currentFalconGatewayInstanceGuid, ref this.backupAddressData, ref this.currentUserLogged, ref this.bigQuery, ref this.bigLogger, this.createLog, out ErrorMessage))
                                            {
                                                if (this.createLog)
                                                    this.bigLogger.Log(99, "Start SetAddressesServiceRead...");
                                                if (SharedFunctions.UpdateAddressesSetServiceRead(this.createLog, ref bigQuery, ref bigLogger, out ErrorMessage, null))
                                                {
                                                    if (this.createLog)
                                                        this.bigLogger.Log(99, "Start FillTreeNodesHandle...");
                                                    if (SharedFunctions.FillTreeNodesHandle(this.currentFalconGatewayInstanceGuid, iLevelNumber, ref bigQuery, ref bigLogger, this.createLog, out ErrorMessage))
                                                    {
                                                        if (this.createLog)
                                                            this.bigLogger.Log(99, "Start SetEnvironmentKind...");
                                                        if (SharedFunctions.SetEnvironmentKind(this.currentFalconGatewayInstanceGuid, this.isHotelVersion, this.currentUserLogged.Username, ref bigQuery, ref bigLogger, this.createLog, out ErrorMessage))
                                                        {
                                                            if (this.createLog)
                                                                this.bigLogger.Log(99, "Start SaveManufacturerSystem...");
                                                            if (SharedFunctions.SaveManufacturerSystem(this.currentFalconGatewayInstanceGuid,ref bigQuery, ref bigLogger, this.createLog, out ErrorMessage))
                                                            {
                                                                if (this.createLog)
                                                                    this.bigLogger.Log(99, "Start UpdateRelatedAddressesForGuestDataAddresses...");
                                                                // The last step; it reports only a boolean, so when
                                                                // it fails ErrorMessage still holds the previous
                                                                // step's message, which may be empty.
                                                                if (this.bigQuery.UpdateRelatedAddressesForGuestDataAddresses())
                                                                    returnBool = true;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // This message replaces the empty text left by a successful
                        // SetXMLColumnIndex.
                        ErrorMessage = "XML File invalid format.";
                        if (this.createLog)
                            this.bigLogger.Log(99, ErrorMessage);
                    }
                }
            }

            // The success line is logged only when the result is true and no message was left; the
            // return value depends on returnBool alone.
            if (returnBool && ErrorMessage.Length == 0)
            {
                if (this.createLog)
                    this.bigLogger.Log(99, "IMPORT project procedure success!!!");
            }
            else
            {
                if (this.createLog)
                    this.bigLogger.Log(99, "IMPORT project procedure errors!!!");
            }
            return returnBool;
        }
        /// <summary>
        /// Logs the closing step only when logging is on, then closes the logger whenever one is
        /// held, including one passed in by the caller.
        /// </summary>
        public void Close()
        {
	        if (this.createLog)
                this.bigLogger.Log(99, "Start Close procedure...");
            if(this.bigLogger!=null)
                this.bigLogger.Close();
        }

        /// <summary>
        /// Leaves logger and query unset; DBConnectionString, and CreateLog if logging is wanted,
        /// must be set before Import.
        /// </summary>
        public FromETS3() { }
        /// <summary>
        /// Uses the caller's logger; its Close is called later by Close or by assigning CreateLog.
        /// </summary>
        public FromETS3(ref Shared.Classes.Logger BigLogger) { this.bigLogger = BigLogger; }
        /// <summary>
        /// Besides storing the query object, looks up three device IDs by a manufacturer string,
        /// family, system and numeric code, plus the unknown-device ID, and stores them in static
        /// SharedFunctions fields. LoadDevices compares against the three when deciding whether to
        /// call RemoveFPRAddressesRelations and uses IDUnknownDevice for rows with no order number;
        /// the other two constructors leave these static fields as they are.
        /// </summary>
        public FromETS3(ref Shared.Classes.Logger BigLogger, ref Database.BIGQuery BigQuery) : this(ref BigLogger) { this.bigQuery = BigQuery; SharedFunctions.IDMelvetoReaderDevice = this.bigQuery.IDKnowDevice("MELVETO", Static.Enum.DeviceFamily.Automation, Static.Enum.ManufacturerSystem.KNX, 14457); SharedFunctions.IDMelvetoReaderTouchDevice = this.bigQuery.IDKnowDevice("MELVETO", Static.Enum.DeviceFamily.Automation, Static.Enum.ManufacturerSystem.KNX, 21457); SharedFunctions.IDMelvetoHolderDevice = this.bigQuery.IDKnowDevice("MELVETO", Static.Enum.DeviceFamily.AccessControl, Static.Enum.ManufacturerSystem.KNX, 14453); SharedFunctions.IDUnknownDevice = this.bigQuery.IDUnknownDevice; }
    }
}
