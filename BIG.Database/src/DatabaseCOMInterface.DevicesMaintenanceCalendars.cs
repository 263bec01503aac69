/*
 * Exposes device, device-kind, BACnet, MQTT, API and network device, LoRa decoding, maintenance,
 * calendar and customer-staff operations on the shared interface class, mostly by forwarding to
 * the bigQuery object and returning false or null when it is absent. Most areas follow one
 * cached-list pattern. A Load method clears a list field and lets bigQuery fill it through an out
 * argument, Count and index getters read that list, and Clear empties it and sets it to null, so
 * Count returns 0 until the next Load. Callers must therefore Load before reading by index, and
 * each Load replaces the earlier results. New record objects are built with the shared logger
 * passed by reference and bigQuery's connection string, and some of them are also added to the
 * matching cached list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Shared.Classes;
using BIG.Database.Classes.Web;
namespace BIG.Database
{
    public partial class DatabaseCOMInterface : IDatabaseCOMInterface
    {
        /// <summary>
        /// Stays null when no query object is set; otherwise returns the address bigQuery derives
        /// from the original address and the change method text.
        /// </summary>
        public BIGCustomInterfaceAddress GenerateNewAddressOnChangeMethod(BIGCustomInterfaceAddress OriginalAddress, string ChangeMethodString)
        {
            BIGCustomInterfaceAddress modifiedAddress = null;
            if (this.bigQuery != null)
            {
                modifiedAddress = this.bigQuery.GenerateNewAddressOnChangeMethod(OriginalAddress, ChangeMethodString);
            }
            return modifiedAddress;
        }

        public void AddAddressByCustomInterface(int IDCustomInterface, string UserLanguage, int EnvironmentID)
        {
            if(bigQuery != null)
            {
                // The out argument overwrites the FunctionAddresses field, which
                // GetAddressByFunctionOnCurrentCI reads later; when bigQuery is null the call is
                // skipped and the previous map is kept.
                bigQuery.AddAddressByCustomInterface(IDCustomInterface, UserLanguage, EnvironmentID, out FunctionAddresses);
            }
        }

        public BIGCustomInterfaceAddress GetAddressByFunctionOnCurrentCI(string Function)
        {
            // Returns null both before any map has been loaded and for a function key that is not
            // in it, so a caller cannot tell these two cases apart from the result.
            if(FunctionAddresses != null && FunctionAddresses.ContainsKey(Function))
            {
                return FunctionAddresses[Function];
            }
            return null;
        }

        public bool AddAddressesTouserAddressesFromRoomStatus(string UserLanguage)
        {
            // The && short-circuits, so with no query object the call is skipped and false is
            // returned.
            return bigQuery != null && bigQuery.AddAddressesTouserAddressesFromRoomStatus(UserLanguage);
        }

        public BIGAddressDeviceDB GetNewAddressDevice()
        {
            // This dereferences bigQuery without a null check, so bigQuery must be set; the new
            // object carries bigQuery's trace flag and is not added to listAddressDevice.
            return new BIGAddressDeviceDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        public BIGAddressDeviceDB GetAddressDeviceByID(int IDAddressDevice)
        {
            BIGAddressDeviceDB addressDevice = null;
            // The out value is discarded whenever the lookup reports failure, so callers get
            // either a found device or null.
            bool res = bigQuery.GetAddressDeviceByID(IDAddressDevice, out addressDevice);
            if (!res)
            {
                addressDevice = null;
            }
            return addressDevice;
        }

        public bool GetAddressDeviceByDeviceID(int IDDevice)
        {
            // The previous result list is dropped before the query, so after this call
            // listAddressDevice holds only what bigQuery assigned to the out argument.
            this.ClearAddressDeviceList();

            bool res = true;
            // The boolean from bigQuery is what is returned; the devices themselves are read
            // afterwards through AddressDeviceCount and GetAddressDevice.
            res = bigQuery.GetAddressDeviceByDeviceID(IDDevice, out listAddressDevice);
            if (!res)
            {
                res = false;
            }
            return res;
        }

        public Int32 AddressDeviceCount()
        {
            if (listAddressDevice != null)
            {
                return listAddressDevice.Count;
            }
            return 0;
        }

        public BIGAddressDeviceDB GetAddressDevice(Int32 Index)
        {
            // An unloaded list or an index at or past Count yields null; for example, with 3
            // devices loaded, index 2 returns the last one and index 3 returns null.
            if (listAddressDevice != null && Index < listAddressDevice.Count)
            {
                return listAddressDevice[Index];
            }
            return null;
        }

        public void ClearAddressDeviceList()
        {
            if (this.listAddressDevice != null)
            {
                // Clearing before nulling empties the list object itself, so any other holder of
                // the same reference also sees it empty.
                listAddressDevice.Clear();
                listAddressDevice = null;
            }
        }




        /// <summary>
        /// Remove duplicated Device Kinds with same [VendorCode, DeviceKindCode]
        /// </summary>
        public bool ClearDuplicatedDeviceKinds()
        {
            // Returns false without calling the query when bigQuery is null; otherwise the query's
            // own success flag.
            return (bigQuery != null && bigQuery.ClearDuplicatedDeviceKinds());
        }

        /// <summary>
        /// Replace binary image with the file path name inside the configuration
        /// </summary>
        public bool ClearDefaultImageValueForBIGDeviceKind()
        {
            return (bigQuery != null && bigQuery.ClearDefaultImageValueForBIGDeviceKind());
        }

        /// <summary>
        /// Set default image value for all BIGDeviceKind
        /// </summary>
        public bool SetDefaultImageValueForBIGDeviceKind(string IconsFolder, Int32 Size, string ConfigurationFile)
        {
            return (bigQuery != null && bigQuery.SetDefaultImageValueForBIGDeviceKind(IconsFolder, Size, ConfigurationFile));
        }

		public bool LoadDeviceKindsByWhere(string Where)
		{
			// Old device kinds are discarded first; if bigQuery is null the list stays null, false
			// is returned and DeviceKindsCount reports 0.
			ClearDeviceKindsList();
			return (bigQuery != null && bigQuery.GetDeviceKindByWhereClause(Where, out listDeviceKinds));
		}

		public Int32 DeviceKindsCount()
		{
			if (listDeviceKinds != null)
			{
				return listDeviceKinds.Count;
			}
			return 0;
		}

		public BIGDeviceKindDB GetDeviceKinds(Int32 Index)
		{
			// Same bounds rule as the other index getters: an unloaded list or an index at or
			// beyond the count gives null.
			if (this.listDeviceKinds != null && Index < listDeviceKinds.Count)
			{
				return listDeviceKinds[Index];
			}
			return null;
		}

		public BIGDeviceKindDB GetNewDeviceKind(string CurrentUserLanguage)
		{
			// The new device kind takes the caller's language and is not added to listDeviceKinds,
			// so it shows up there only after a later load.
			return new BIGDeviceKindDB(ref bigLogger, this.bigQuery.ConnectionString, CurrentUserLanguage, true);
		}



        public bool ExportDeviceKinds(string IDsToExport, string FilePath, string FolderName)
        {
            return (this.bigQuery != null && this.bigQuery.ExportDeviceKinds(IDsToExport, FilePath, FolderName));
        }

        public bool ImportDeviceKinds(string FolderPath, string currentUserLanguage, bool ImportAll, int GatewayKind)
        {
            // The integer is cast straight to the GatewayKind enum; a C# enum cast does not check
            // the value, so numbers outside the enum reach the import unchanged.
            return (this.bigQuery != null && this.bigQuery.ImportDeviceKinds(FolderPath, currentUserLanguage, ImportAll, (BIG.Static.Enum.GatewayKind)GatewayKind));
        }

        public bool CheckImportDeviceKinds(string FolderPath, string currentUserLanguage, out string listAlreadyPresentDeviceKind, int GatewayKind)
        {
            // Assigned first so the out parameter has a value even when bigQuery is null and the
            // check call is skipped.
            listAlreadyPresentDeviceKind = "";
            return (this.bigQuery != null && this.bigQuery.CheckImportDeviceKinds(FolderPath, currentUserLanguage, out listAlreadyPresentDeviceKind, (BIG.Static.Enum.GatewayKind)GatewayKind));
        }

        public bool PropagateModifiedImages(string IDDeviceKinds)
        {
            return (this.bigQuery != null && this.bigQuery.PropagateModifiedImages(IDDeviceKinds));
        }

		public void ClearDeviceKindsList()
		{
			if (this.listDeviceKinds != null)
			{
				listDeviceKinds.Clear();
				listDeviceKinds = null;
			}
		}


		//GatewayDataFormat

		public bool LoadGatewayDataFormatByGatewayKind(Int32 GatewayKind)
		{
			ClearGatewayDataFormatList();
			// The gateway kind is cast to the enum as in the import methods; the list is cleared
			// before the query so stale formats never mix with new ones.
			return (bigQuery != null && bigQuery.GetGatewayDataFormatByGatewayKind((BIG.Static.Enum.GatewayKind)GatewayKind, out listGatewayDataFormat));
		}

		public Int32 GatewayDataFormatCount()
		{
			if (listGatewayDataFormat != null)
			{
				return listGatewayDataFormat.Count;
			}
			return 0;
		}

		public String GetGatewayDataFormat(Int32 Index)
		{
			if (this.listGatewayDataFormat != null && Index < listGatewayDataFormat.Count)
			{
				// Entries are plain strings; an unloaded list or an out-of-range index yields
				// null.
				return listGatewayDataFormat[Index];
			}
			return null;
		}

		public void ClearGatewayDataFormatList()
		{
			if (this.listGatewayDataFormat != null)
			{
				listGatewayDataFormat.Clear();
				listGatewayDataFormat = null;
			}
		}


		//KnownDeviceProperties

		public bool LoadPropertyByIDKnownDevice(Int32 IDKnownDevice)
		{
			// This overload always passes FromDatabank as true.
			return LoadPropertyByIDKnownDevice(IDKnownDevice, true);
		}

		public bool LoadPropertyByIDKnownDevice(Int32 IDKnownDevice, bool FromDatabank)
		{
            // The cached properties are cleared before the query, so a false result leaves either
            // a null list or whatever bigQuery wrote to the out argument.
            ClearKnownDevicePropertyList();
			return (bigQuery != null && bigQuery.GetPropertyByIDKnownDeviceAndFromDatabank(IDKnownDevice, FromDatabank, out listKnownDeviceProperty));
		}

		public Int32 KnownDevicePropertyCount()
		{
			if (listKnownDeviceProperty != null)
			{
				return listKnownDeviceProperty.Count;
			}
			return 0;
		}

		public BIGKnownDeviceProperty GetKnownDeviceProperty(Int32 Index)
		{
			if (this.listKnownDeviceProperty != null && Index < listKnownDeviceProperty.Count)
			{
				return listKnownDeviceProperty[Index];
			}
			return null;
		}

		public void ClearKnownDevicePropertyList()
		{
			if (this.listKnownDeviceProperty != null)
			{
				listKnownDeviceProperty.Clear();
				listKnownDeviceProperty = null;
			}
		}


		//KnownDevicePropertiesFromDB

		public bool LoadPropertyDBByIDKnownDevice(Int32 IDKnownDevice)
		{
			// This overload always passes FromDatabank as true, matching
			// LoadPropertyByIDKnownDevice.
			return LoadPropertyDBByIDKnownDevice(IDKnownDevice, true);
		}

		public bool LoadPropertyDBByIDKnownDevice(Int32 IDKnownDevice, bool FromDatabank)
		{
			ClearKnownDevicePropertyDBList();
			// Fills listKnownDevicePropertyDB, a separate list from listKnownDeviceProperty, so
			// the two property loads do not overwrite each other.
			return (bigQuery != null && bigQuery.GetPropertyDBByIDKnownDeviceAndFromDatabank(IDKnownDevice, FromDatabank, out listKnownDevicePropertyDB));
		}

		public Int32 KnownDevicePropertyDBCount()
		{
			if (listKnownDevicePropertyDB != null)
			{
				return listKnownDevicePropertyDB.Count;
			}
			return 0;
		}

		public BIGMelvetoDeviceDeviceKindDB GetKnownDevicePropertyDB(Int32 Index)
		{
			if (this.listKnownDevicePropertyDB != null && Index < listKnownDevicePropertyDB.Count)
			{
				return listKnownDevicePropertyDB[Index];
			}
			return null;
		}

		public void ClearKnownDevicePropertyDBList()
		{
			if (this.listKnownDevicePropertyDB != null)
			{
				listKnownDevicePropertyDB.Clear();
				listKnownDevicePropertyDB = null;
			}
		}


		public BIGMelvetoDeviceDeviceKindDB GetNewKnownDevicePropertyDB()
		{
			// The new object is not added to listKnownDevicePropertyDB.
			return new BIGMelvetoDeviceDeviceKindDB(ref bigLogger, this.bigQuery.ConnectionString, true);
		}


        public BIGBACNETDevice GetNewBACNETDevice(string InstanceGUID, int IDKnownDevice, string CurrentUsernameEdit)
        {
            // The device gets fixed defaults: a fixed loopback address and port, a BACNETID from
            // rnd.Next(419432) (so a value from 0 to 419431), a fixed description and the given
            // instance and known device.
            var device = GetNewDevice();
            device.PhysicalAddress = "127.0.0.1:47808";
            device.BACNETID = rnd.Next(419432);
            device.Description = "NEW DEVICE";
            device.InstanceGUID = InstanceGUID;
            device.IDMelvetoDevice = IDKnownDevice;

            // The device is saved before the tree node is built, and the node then copies
            // device.ID into Handle, so this order links the node to the saved device.
            device.SaveChanges(CurrentUsernameEdit);

            var treeNode = new BIGTreeNodeDB(ref bigLogger, bigQuery.ConnectionString, true);

            treeNode.InstanceGUID = InstanceGUID;
            // The tree node is named after the device description, so it starts out as the same
            // fixed text.
            treeNode.NodeName = device.Description;
            treeNode.Handle = device.ID;

            treeNode.SaveChanges(CurrentUsernameEdit);

            // The returned wrapper holds the saved device and the tree node's ID, letting callers
            // reach both records.
            return  new BIGBACNETDevice(ref bigLogger, bigQuery.ConnectionString, device) { treeNodeID = treeNode.ID};
        }

        public BIGBACNETObjectDB GetBacnetObjectByID(int ID)
        {
            BIGBACNETObjectDB BACNetObject = null;
            if(bigQuery != null)
            {
                // The lookup's boolean result is ignored; the method returns whatever the out
                // argument holds, or null when there is no query object.
                bigQuery.GetBACNETObjectByID(ID, out BACNetObject);
            }
            return BACNetObject;
        }

        public BIGBACNETObjectDB GetNewBACNETObject()
        {
            return new BIGBACNETObjectDB(ref bigLogger, bigQuery.ConnectionString, true);
        }

        public IBIGBACNETProperties GetNewBACNETProperty()
        {
            return new BIGBACNETProperties(ref bigLogger, bigQuery.ConnectionString, true);
        }

        public bool DeleteAddressUnderBACNETObject(BIGBACNETObjectDB BACNETObject, string CurrentUserNameEdit)
        {
            // No null check on bigQuery here or in the following BACnet, MQTT, API and network
            // forwarders, so they all need bigQuery to be set.
            return this.bigQuery.DeleteAddressUnderBACNETObject(BACNETObject, CurrentUserNameEdit);
        }

        public bool LoadBACNETDevices(string InstanceGUID)
        {
            // Unlike most Load methods, the old device list is not cleared first; the out argument
            // simply replaces listBACNETDevices.
            return this.bigQuery.GetBACNETDevices(InstanceGUID, out listBACNETDevices);
        }

        public bool ExistBACNETObjectWithCustomID(int CustomID)
        {
            return this.bigQuery.ExistBACNETObjectWithCustomID(CustomID);
        }

        public bool ChangeObjectType(BIGBACNETDevice BACNETDevice, BIGBACNETObjectDB BACNETObject, BIG.Static.Enum.BacnetObjectTypes NewBACNETObjectType, string CurrentUserNameEdit)
        {
            return this.bigQuery.ChangeObjectType(BACNETDevice, BACNETObject, NewBACNETObjectType, CurrentUserNameEdit);
        }

        public void DeleteBACNetAddress(int CustomID, string CurrentUserNameEdit)
        {
            this.bigQuery.DeleteBACNetAddress(CustomID, CurrentUserNameEdit);
        }

        public Int32 BACNETDevicesCount()
        {
            if (listBACNETDevices != null)
            {
                return listBACNETDevices.Count;
            }
            return 0;
        }

        public BIGBACNETDevice GetBACNETDevices(Int32 Index)
        {
            // An unloaded list or an index at or beyond the count gives null.
            if (listBACNETDevices != null && Index < listBACNETDevices.Count)
            {
                return listBACNETDevices[Index];
            }
            return null;
        }

        public void ClearBACNETDevicesList()
        {
            if (listBACNETDevices != null)
            {
                listBACNETDevices.Clear();
                listBACNETDevices = null;
            }
        }

        public bool ImportMQTTKnownDevice(string CurrentUsername, string filePath, out string Error)
        {
            // Failure details come back through Error alongside the boolean result.
            return this.bigQuery.ImportMQTTKnownDevice(CurrentUsername, filePath, out Error);
        }

        public bool DeleteDeviceMQTT(int IDDevice, string InstanceGUID, string CurrentUsername)
        {
            return this.bigQuery.DeleteDeviceMQTT(IDDevice, InstanceGUID, CurrentUsername);
        }

        public BIGDeviceDB ChangeMQTTDevice(Int32 IDDevice, Int32 IDKnowDevice, String Name, String PhysicalAddress, String CurrentUsername, String InstanceGUID)
        {
            // Returns the changed device record produced by bigQuery.
            return this.bigQuery.ChangeMQTTDevice(IDDevice, IDKnowDevice, Name, PhysicalAddress, CurrentUsername, InstanceGUID);
        }

        public BIGDeviceDB InsertNewDeviceMQTT(Int32 IDKnowDevice, String Name, String PhysicalAddress, String CurrentUsername, String InstanceGUID, int CustomID)
        {
            return this.bigQuery.InsertNewDeviceMQTT(IDKnowDevice, Name, PhysicalAddress, CurrentUsername, InstanceGUID, CustomID);
        }

        public bool ImportAPIKnownDevice(string CurrentUsername, string filePath, out string Error)
        {
            return this.bigQuery.ImportAPIKnownDevice(CurrentUsername, filePath, out Error);
        }

        public bool DeleteDeviceAPI(int IDDevice, string InstanceGUID, string CurrentUsername)
        {
            return this.bigQuery.DeleteDeviceAPI(IDDevice, InstanceGUID, CurrentUsername);
        }

        public BIGDeviceDB ChangeAPIDevice(Int32 IDDevice, Int32 IDKnowDevice, String Name, String PhysicalAddress, String CurrentUsername, String InstanceGUID)
        {
            return this.bigQuery.ChangeAPIDevice(IDDevice, IDKnowDevice, Name, PhysicalAddress, CurrentUsername, InstanceGUID);
        }

        public BIGDeviceDB InsertNewDeviceAPI(Int32 IDKnowDevice, String Name, String PhysicalAddress, String CurrentUsername, String InstanceGUID, int CustomID)
        {
            return this.bigQuery.InsertNewDeviceAPI(IDKnowDevice, Name, PhysicalAddress, CurrentUsername, InstanceGUID, CustomID);
        }

        public bool DeleteDeviceNetwork(int IDDevice, string InstanceGUID, string CurrentUsername, int IDEnvironmentFather)
        {
            return this.bigQuery.DeleteDeviceNetwork(IDDevice, InstanceGUID, CurrentUsername, IDEnvironmentFather);
        }

        public BIGDeviceDB ChangeNetworkDevice(Int32 IDDevice, Int32 IDKnowDevice, String Name, String PhysicalAddress, String CurrentUsername, String InstanceGUID, int IDEnvironmentFather)
        {
            return this.bigQuery.ChangeNetworkDevice(IDDevice, IDKnowDevice, Name, PhysicalAddress, CurrentUsername, InstanceGUID, IDEnvironmentFather);
        }

        public BIGDeviceDB InsertNewDeviceNetwork(Int32 IDKnowDevice, String Name, String PhysicalAddress, String CurrentUsername, String InstanceGUID, int CustomID, int IDEnvironmentFather)
        {
            // The call passes IDEnvironmentFather ahead of CustomID, the reverse of this method's
            // own parameter order, so the two must be kept in this order when editing either side.
            return this.bigQuery.InsertNewDeviceNetwork(IDKnowDevice, Name, PhysicalAddress, CurrentUsername, InstanceGUID, IDEnvironmentFather, CustomID);
        }



		public bool LoadLoraAddressDecodingByIDMelvetoDeviceDeviceKind(Int32 IDMelvetoDeviceDeviceKind)
		{
			// The old decoding list is not cleared before the query, and bigQuery is dereferenced
			// directly, so it must be set.
			return bigQuery.GetLoraAddressDecodingByMelvetoDeviceDeviceKind(IDMelvetoDeviceDeviceKind, out listLoraAddressDecodingDB);
		}

		public Int32 KnownDeviceLoraAddressDecodingCount()
		{
			if (listLoraAddressDecodingDB != null)
			{
				return listLoraAddressDecodingDB.Count;
			}
			return 0;
		}

		public BIGLoraAddressDecodingDB GetKnownDeviceLoraAddressDecoding(Int32 Index)
		{
			// An unloaded list or an index at or beyond the count gives null.
			if (this.listLoraAddressDecodingDB != null && Index < listLoraAddressDecodingDB.Count)
			{
				return listLoraAddressDecodingDB[Index];
			}
			return null;
		}

		public void ClearKnownDeviceLoraAddressDecodingList()
		{
			if (this.listLoraAddressDecodingDB != null)
			{
				listLoraAddressDecodingDB.Clear();
				listLoraAddressDecodingDB = null;
			}
		}

		public BIGLoraAddressDecodingDB GetNewKnownDeviceLoraAddressDecoding()
		{
			// The new decoding object is not added to listLoraAddressDecodingDB.
			return new BIGLoraAddressDecodingDB(ref bigLogger, this.bigQuery.ConnectionString, true);
		}


        //BIGMaintenance

        public BIGMaintenanceDB GetNewMaintenance()
        {
            // Built from bigQuery's connection string, so bigQuery must be set.
            BIGMaintenanceDB newMaintenance = new BIGMaintenanceDB(ref this.bigLogger, this.bigQuery.ConnectionString, true);
            // The new object is cached only when a list already exists; after ClearMaintenanceList
            // it is returned but not cached, so GetMaintenanceByID will not find it in the cache.
            if (this.listMaintenance != null)
            {
                listMaintenance.Add(newMaintenance);
            }
            return newMaintenance;
        }

        public bool LoadMaintenanceByWhere(string Where)
        {
            this.ClearMaintenanceList();
            if (this.bigQuery != null)
            {
                // The where text goes through Conversion.DelphiValueToString before it reaches the
                // query.
                string voWhere = Conversion.DelphiValueToString(Where);

                // The out argument replaces listMaintenance, which MaintenanceCount,
                // GetMaintenance and GetMaintenanceByID then read.
                return this.bigQuery.GetBIGMaintenanceByWhereClause(voWhere, out listMaintenance);
            }
            return false;
        }

        public Int32 MaintenanceCount()
        {
            if (listMaintenance != null)
            {
                return listMaintenance.Count;
            }
            return 0;
        }

        public BIGMaintenanceDB GetMaintenance(Int32 Index)
        {
            if (this.listMaintenance != null && Index < listMaintenance.Count)
            {
                return listMaintenance[Index];
            }
            return null;
        }

        public BIGMaintenanceDB GetMaintenanceByID(Int32 ID)
        {
            BIGMaintenanceDB maintenance = null;
            if (this.listMaintenance != null)
            {
                // The cache is searched first; FindIndex returns -1 when no element has the
                // requested ID.
                int index = listMaintenance.FindIndex(delegate (BIGMaintenanceDB _maintenance) { return _maintenance.ID == ID; });

                if (index > -1)
                {
                    maintenance = this.listMaintenance[index];
                }
            }
            //Try to find the item in the database if not in te cache
            if (maintenance == null)
            {
                List<BIGMaintenanceDB> tempList = new List<BIGMaintenanceDB>();
                // On a cache miss the database is queried with the clause "ID = " plus the number
                // (e.g. "ID = 42") and the first row is used; the fetched object is not added to
                // the cache, so repeated calls query again.
                if (this.bigQuery.GetBIGMaintenanceByWhereClause("ID = " + ID, out tempList))
                {
                    maintenance = tempList[0];
                }
            }
            return maintenance;
        }

        public void ClearMaintenanceList()
        {
            if (listMaintenance != null)
            {
                listMaintenance.Clear();
                listMaintenance = null;
            }
        }

        //BIGLogMaintenance

        public BIGLog_MaintenanceDB GetNewLogMaintenance()
        {
            // Built from bigQuery's connection string, and cached only when listLogMaintenance
            // already exists, just like GetNewMaintenance.
            BIGLog_MaintenanceDB newLogMaintenance = new BIGLog_MaintenanceDB(ref this.bigLogger, this.bigQuery.ConnectionString, true);
            if (this.listLogMaintenance != null)
            {
                listLogMaintenance.Add(newLogMaintenance);
            }
            return newLogMaintenance;
        }

        public bool LoadLogMaintenanceByWhere(string Where)
        {
            this.ClearLogMaintenanceList();
            if (this.bigQuery != null)
            {
                // The where text goes through Conversion.DelphiValueToString before it reaches the
                // query, as for maintenance.
                string voWhere = Conversion.DelphiValueToString(Where);

                return this.bigQuery.GetBIGLogMaintenanceByWhereClause(voWhere, out listLogMaintenance);
            }
            return false;
        }

        public Int32 LogMaintenanceCount()
        {
            if (listLogMaintenance != null)
            {
                return listLogMaintenance.Count;
            }
            return 0;
        }

        public BIGLog_MaintenanceDB GetLogMaintenance(Int32 Index)
        {
            if (this.listLogMaintenance != null && Index < listLogMaintenance.Count)
            {
                return listLogMaintenance[Index];
            }
            return null;
        }

        public BIGLog_MaintenanceDB GetLogMaintenanceByID(Int32 ID)
        {
            BIGLog_MaintenanceDB logmaintenance = null;
            if (this.listLogMaintenance != null)
            {
                // Cache first, then the database with an "ID = n" clause; a row found there is
                // returned but not cached.
                int index = listLogMaintenance.FindIndex(delegate (BIGLog_MaintenanceDB _maintenance) { return _maintenance.ID == ID; });

                if (index > -1)
                {
                    logmaintenance = this.listLogMaintenance[index];
                }
            }
            //Try to find the item in the database if not in te cache
            if (logmaintenance == null)
            {
                List<BIGLog_MaintenanceDB> tempList = new List<BIGLog_MaintenanceDB>();
                if (this.bigQuery.GetBIGLogMaintenanceByWhereClause("ID = " + ID, out tempList))
                {
                    logmaintenance = tempList[0];
                }
            }
            return logmaintenance;
        }

        public void ClearLogMaintenanceList()
        {
            if (listLogMaintenance != null)
            {
                listLogMaintenance.Clear();
                listLogMaintenance = null;
            }
        }




        public bool CheckIfCalendarHasRelations(Int32 IDCalendar)
        {
            // Returns false without calling the query when bigQuery is null.
            return (bigQuery != null && bigQuery.CheckIfCalendarHasRelations(IDCalendar));
        }

        public bool LoadCalendars(string WhereClause)
        {
            // The calendar cache is dropped even when bigQuery is null, so a failed load always
            // leaves an empty count.
            ClearCalendarList();
            if (this.bigQuery != null)
            {
                String voWhere = Conversion.DelphiValueToString(WhereClause);
                // The inner null check repeats the outer one, so the result here is just the
                // query's success flag.
                return (bigQuery != null && bigQuery.GetCalendarsByWhereClause(voWhere, out listCalendars));
            }
            return false;
        }

        public bool LoadCalendarsByQuery(string Query)
        {
            ClearCalendarList();
            if (this.bigQuery != null)
            {
                string voQuery = Conversion.DelphiValueToString(Query);
                // The query text is converted the same way as the where text in LoadCalendars
                // before it is run.
                return (bigQuery != null && bigQuery.GetCalendarsByQuery(voQuery, out listCalendars));
            }
            return false;
        }
        public bool LoadCalendarsByBIGLogicID(Int32 IDBigLogic)
        {
            ClearCalendarList();
            if (this.bigQuery != null)
            {
                // Selects calendars linked to the given logic through BIGLOGICS_CALENDARS; for
                // example, IDBigLogic 12 ends the text with "WHERE ID_BIGLOGIC=12)".
                string voQuery = "SELECT * FROM CALENDARS WHERE ID IN (SELECT ID_CALENDAR FROM BIGLOGICS_CALENDARS WHERE ID_BIGLOGIC=" + IDBigLogic.ToString() + ")";
                return (bigQuery != null && bigQuery.GetCalendarsByQuery(voQuery, out listCalendars));
            }
            return false;
        }

        /// <summary>
        /// Return the Calendar's count 
        /// </summary>
        public Int32 CalendarsCount()
        {
            if (listCalendars != null)
            {
                return listCalendars.Count;
            }
            return 0;
        }

        /// <summary>
        /// Return the selected Calendar;
        /// </summary>
        public BIGCalendarDB GetCalendar(Int32 Index)
        {
            // An unloaded list or an index at or beyond the count gives null.
            if (this.listCalendars != null && Index < listCalendars.Count)
            {
                return listCalendars[Index];
            }
            return null;
        }

        /// <summary>
        /// Return the calendar with the specified ID
        /// </summary>
        public BIGCalendarDB GetCalendarByID(Int32 ID)
        {
            BIGCalendarDB calendar = null;
            if (this.listCalendars != null)
            {
                // The cache is searched first; FindIndex returns -1 when no cached calendar has
                // the ID.
                int index = listCalendars.FindIndex(delegate (BIGCalendarDB _calendar) { return _calendar.ID == ID; });

                if (index > -1)
                {
                    calendar = this.listCalendars[index];
                }
            }
            if (calendar == null)
            {
                // On a cache miss the calendar is read from the database into the same variable
                // and returned without being cached; this needs bigQuery to be set.
                this.bigQuery.GetCalendarByID(ID, out calendar);
            }
            return calendar;
        }

        // Clear List
        public void ClearCalendarList()
        {
            if (this.listCalendars != null)
            {
                listCalendars.Clear();
                listCalendars = null;
            }
        }

        /// <summary>
        /// Create a BIGCalendar instance, not existing on database yet
        /// </summary>
        public BIGCalendarDB GetNewCalendar()
        {
            BIGCalendarDB newCalendar = new BIGCalendarDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
            // Unlike GetNewMaintenance, the list is created when missing, so a new calendar is
            // always added to the cache.
            if (this.listCalendars == null)
            {
                this.listCalendars = new List<BIGCalendarDB>();
            }
            this.listCalendars.Add(newCalendar);
            return newCalendar;
        }

        /// <summary>
        /// Create a BIGCalendar instance, not existing on database yet, as clone of the input one
        /// </summary>
        public BIGCalendarDB GetNewCalendarAsClone(Int32 IDCalendarSource)
        {
            if (this.bigQuery != null)
            {
                // The clone comes from bigQuery and is cached like a new calendar; without a query
                // object nothing is created and null is returned.
                BIGCalendarDB newDevice = this.bigQuery.CloneCalendar(IDCalendarSource);
                if (this.listCalendars == null)
                {
                    this.listCalendars = new List<BIGCalendarDB>();
                }
                this.listCalendars.Add(newDevice);
                return newDevice;
            }
            return null;
        }

        public bool ReloadCalendar(BIGCalendarDB Calendar)
        {
            if (this.bigQuery != null)
            {
                List<BIGCalendarSerieDB> tempSeriesList;
                // Slave calendars are refreshed only when Kind is not Master.
                if (Calendar.Kind != BIG.Static.Enum.CalendarKind.Master)
                {
                    List<BIGCalendarDB> tempSlaveList;
                    if (this.bigQuery.GetSlaveCalendarsByIDMaster(Calendar.ID, out tempSlaveList))
                    {
                        // The old list is emptied before the reference is replaced, so anyone
                        // still holding it sees it empty; on a failed query the old slaves stay as
                        // they were.
                        Calendar.SlaveCalendars.Clear();
                        Calendar.SlaveCalendars = tempSlaveList;
                    }
                }
                if (this.bigQuery.GetCalendarSeriesByIDCalendar(Calendar.ID, out tempSeriesList))
                {
                    // Series are replaced only when the query succeeds; otherwise the calendar
                    // keeps its previous series.
                    Calendar.CalendarSeries.Clear();
                    Calendar.CalendarSeries = tempSeriesList;
                }
                // Returns true whenever bigQuery exists, even if neither refresh succeeded.
                return true;
            }
            return false;
        }

        public void ClearListFromDeletedCalendars()
        {
            if (this.listCalendars != null && this.listCalendars.Count > 0)
            {
                // Removes every cached calendar with a negative ID, scanning again from the start
                // after each removal; for example, IDs [5, -1, 7, -2] end as [5, 7].
                int index = listCalendars.FindIndex(delegate (BIGCalendarDB _calendar) { return _calendar.ID < 0; });
                while (index > -1)
                {
                    listCalendars.RemoveAt(index);
                    index = listCalendars.FindIndex(delegate (BIGCalendarDB _calendar) { return _calendar.ID < 0; });
                }
            }
        }




        public bool LoadCustomerStaffByCardID(Int32 IDCard)
        {
            ClearCustomerStaffList();
            // A single card ID is sent as its string form to the same lookup used for a list of
            // card IDs.
            return (bigQuery != null && bigQuery.GetCustomerStaffByCardsID(IDCard.ToString(), out listCustomerStaff));
        }

        public bool LoadCustomerStaffByCardsID(string ListIDCards)
        {
            ClearCustomerStaffList();
            return (bigQuery != null && bigQuery.GetCustomerStaffByCardsID(ListIDCards, out listCustomerStaff));
        }

        public bool LoadCustomerStaffBySurnameAndName(string Surname, string Name, BIG.Static.Enum.CustomerStaffTypeID Type)
        {
            Exception exception = null;
            if (bigLogger != null)
            {
                // Each staff load writes its name to the logger at level 99 when a logger exists.
                bigLogger.Log(99, "LoadCustomerStaffBySurnameAndName");
            }
            ClearCustomerStaffList();
            // Surname and name are converted and then encrypted with TripleDES under a fixed key,
            // so the LIKE clause compares the stored columns with encrypted text.
            String vsSurname = Cryptography.EncryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TripleDES, Conversion.DelphiValueToString(Surname), "KEYPLACEHOLDER16");
            String vsName = Cryptography.EncryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TripleDES, Conversion.DelphiValueToString(Name), "KEYPLACEHOLDER16");

            string whereClause = " (CUSTOMERS_STAFF.NAME LIKE '%" + vsName + "%' and CUSTOMERS_STAFF.surname like '%" + vsSurname + "%') or ";
            return (bigQuery != null && bigQuery.GetCustomerStaffByWhereClause(whereClause, out listCustomerStaff, out exception, false));
        }

        public bool LoadCustomerStaffByWhereClause(string Where)
        {
            Exception exception = null;
            if (bigLogger != null)
            {
                bigLogger.Log(99, "LoadCustomerStaffByWhereClause");
            }
            ClearCustomerStaffList();
            String vsWhere = Conversion.DelphiValueToString(Where);
            return (bigQuery != null && bigQuery.GetCustomerStaffByWhereClause(Where, out listCustomerStaff, out exception, false));
        }

        public bool LoadCustomerStaffWithLastAccessDateByWhereClause(string Where)
        {
            ClearCustomerStaffList();
            String vsWhere = Conversion.DelphiValueToString(Where);
            return (bigQuery != null && bigQuery.GetCustomerStaffWithLastAccessByWhereClause(Where, out listCustomerStaff, false));
        }

        public bool LoadSimpleCustomer()
        {
            // success starts true and turns false only when there is no query object; otherwise it
            // takes the query's result.
            bool success = true;
            if (bigLogger != null)
            {
                // Start and end times are logged so the duration of the load can be read from the
                // log.
                bigLogger.Log(99, "LoadSimpleCustomer: start " + DateTime.Now);
            }
            ClearSimpleCustomerList();
            if (bigQuery != null)
            {
                // Fills listSimpleCustomer, the source that SimpleCustomerCount filters;
                // SimpleCustomerCount reads this list without a null check, so this load must have
                // run first.
                success = bigQuery.GetCustomerStaffByType(BIG.Static.Enum.CustomerStaffTypeID.SimpleCustomer, out listSimpleCustomer, true);
            }
            else
            {
                success = false;
            }
            if (bigLogger != null)
            {
                bigLogger.Log(99, "LoadSimpleCustomer: end " + DateTime.Now);
            }
            return success;
        }

        public Int32 SimpleCustomerCount(string SurnameStartsWith, string MailContainsText)
        {
            // The previous filtered list is emptied and dropped before a new filter is built.
            if (filteredListSimpleCustomer != null)
            {
                filteredListSimpleCustomer.Clear();
                filteredListSimpleCustomer = null;
            }
            filteredListSimpleCustomer = new List<BIGCustomerStaffDB>();
            //lista con nome iniziale
            string voSurnameStartWith = Conversion.DelphiValueToString(SurnameStartsWith);
            // The surname prefix match ignores case because both sides are upper-cased; for
            // example, prefix "ro" keeps "Rossi" and "ROMANO" but not "Ferro".
            if (voSurnameStartWith.Length > 0)
            {
                filteredListSimpleCustomer = this.listSimpleCustomer.FindAll(delegate (BIGCustomerStaffDB cust) { return cust.Surname.ToUpper().StartsWith(voSurnameStartWith.ToUpper()); });
            }
            else
            {
                // With no prefix, a copy of all customers is taken, so the filtering below never
                // changes listSimpleCustomer.
                filteredListSimpleCustomer = this.listSimpleCustomer.ToList();
            }

            //lista con contenuto da verificare
            string voMailContainsText = Conversion.DelphiValueToString(MailContainsText);
            if (voMailContainsText != "")
            {
                // This second filter narrows the first one: a customer stays if Email,
                // EmailPersonal or EmailWork contains the text, ignoring case, so both conditions
                // must hold.
                filteredListSimpleCustomer = filteredListSimpleCustomer.FindAll(delegate (BIGCustomerStaffDB cust) { return cust.Email.ToUpper().Contains(voMailContainsText.ToUpper()) ||
                                                                                                                    cust.EmailPersonal.ToUpper().Contains(voMailContainsText.ToUpper()) ||
                                                                                                                    cust.EmailWork.ToUpper().Contains(voMailContainsText.ToUpper()); });
            }
            // Only the count is returned; the filtered customers stay in
            // filteredListSimpleCustomer until the next call rebuilds it.
            return filteredListSimpleCustomer.Count;
        }
    }
}
