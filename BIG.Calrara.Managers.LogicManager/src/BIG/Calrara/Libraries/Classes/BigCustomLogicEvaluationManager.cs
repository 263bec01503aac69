/*
 * Loads custom-logic plug-ins from DLLs, hosts them and routes device value changes to them.
 * Construction first scans a directory for assemblies that contain a type named PlugIn. It then
 * creates and sets up one instance for each active custom-logic record whose name matches that
 * assembly's file name. Plug-ins call back through this host to register addresses, write or
 * refresh values and log messages. A table keyed by address holds the registered plug-ins, and on
 * a device update each plug-in listed under the matching key gets DataChange, until Dispose tears
 * the instances down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

using BIG.Database;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;

using BIG.Static;
using BIG.Shared.Classes;

using BIG.Calrara.Libraries.CustomLogicsInterfaces;

namespace BIG.Calrara.Libraries.Classes
{
    public partial class BIGCustomLogicEvaluationManager: IHostFunctionPlugIn
    {
        /// <summary>
        /// Shared logger; level 99 is used for routine and load messages, level 10 for exceptions
        /// raised during address registration and update dispatch.
        /// </summary>
        Logger bigLogger;
        /// <summary>
        /// Server that Write and Refresh forward plug-in requests to.
        /// </summary>
        BIGServer3.BIGServer bigSrv3;
        /// <summary>
        /// Maps an address key to the plug-ins registered for it; OnEventDeviceUpdated reads each
        /// entry as an ArrayList of IPlugIn.
        /// </summary>
        BIG.Static.BIG.BIGHashTable addressHandlesArrayCustomLogics;
        /// <summary>
        /// Plug-in types found in the DLL directory; LoadCustomLogics matches records against them
        /// by assembly file name.
        /// </summary>
        List<Type> plugInLoaded;
        /// <summary>
        /// Live plug-in instances whose Setup succeeded; the update pass finds them by
        /// IDCustomLogic.
        /// </summary>
        List<IPlugIn> customLogicPlugInObj;
        Hashtable addressToAdd;
        /// <summary>
        /// Selects a full load of active records (true) or an update pass over changed records
        /// (false) in LoadCustomLogics.
        /// </summary>
        Boolean firstTime;
        //--------------------------------------------------------------
        public bool AddressInCustomLogics (string InstanceGUID, string Address)
        {
            // Builds the key with AddressJoin, the same helper OnEventDeviceUpdated uses, so a
            // true result means an update for this pair will be dispatched.
            string Key = BIG.Static.BIG.AddressJoin(Address, InstanceGUID);
            return ((Hashtable)this.addressHandlesArrayCustomLogics).ContainsKey(Key);
        }

        /// <summary>
        /// Returns the first type whose simple name is exactly "PlugIn", matched against that
        /// literal; ObjectType stays null and the result false when none exists.
        /// </summary>
        bool AssemblyContainClass(System.Reflection.Assembly CurrentAssembly, string ClassName, out Type ObjectType)
        {
            bool result = false;
            ObjectType = null;
            for (int t = 0; t <= CurrentAssembly.GetTypes().GetUpperBound(0); t++)
            {
                // The name match ignores namespace, so the first type named PlugIn in any
                // namespace is taken.
                if (CurrentAssembly.GetTypes()[t].Name == "PlugIn")
                {
                    ObjectType = CurrentAssembly.GetTypes()[t];
                    result = true;
                    break;
                }
            }
            return (result);
        }

        /// <summary>
        /// Fills plugInLoaded with one PlugIn type per loadable DLL; a blank directory string does
        /// nothing, and a missing directory is only logged.
        /// </summary>
        void LoadDLLCustomLogicsPlugIns (string PlugInDirectory)
        {
            try
            {
                if (PlugInDirectory.Trim().Length > 0)
                {
                    if (System.IO.Directory.Exists(PlugInDirectory))
                    {
                        String[] DLLFiles = System.IO.Directory.GetFiles(PlugInDirectory, "*.dll");
                        for (int i = 0; i < DLLFiles.Length; i++)
                        {
                            // Takes the text between the last backslash and ".dll" as the assembly
                            // name, e.g. "plugins\Foo.dll" gives "Foo"; Assembly.Load then
                            // resolves it by name, not by this path.
                            string DLLName = DLLFiles[i].Substring(DLLFiles[i].LastIndexOf(@"\") + 1, DLLFiles[i].IndexOf(".dll") - DLLFiles[i].LastIndexOf(@"\") - 1);
                            Type plugInType = null;
                            try
                            {
                                Assembly loadedAssembly = null;
                                // Load the DLL in a Assembly
                                loadedAssembly = System.Reflection.Assembly.Load(DLLName);
                                // DLLs without a PlugIn type are skipped silently.
                                if (AssemblyContainClass(loadedAssembly, "PlugIn", out plugInType))
                                {
                                    this.plugInLoaded.Add(plugInType);
                                    this.bigLogger.Log(99, "BIGCustomLogicEvaluationManager.LoadDLLCustomLogicsPlugIns -- AssemblyLoading: " + plugInType.FullName);
                                }
                            }
                            catch (Exception exc)
                            {
                                // A failure on one DLL is logged and the loop goes on with the
                                // next file.
                                this.bigLogger.Log(99, this.GetType().Name, "LoadDLLCustomLogicsPlugIns -- AssemblyLoading", exc.Message);
                            }
                        }
                    }
                    else
                    {
                        this.bigLogger.Log(99, this.GetType().Name, "LoadDLLCustomLogicsPlugIns", "PlugIn Directory " + PlugInDirectory + " NOT FOUND!!!");
                    }
                }
            }
            catch (Exception exc)
            {
                this.bigLogger.Log(99, this.GetType().Name, "LoadDLLCustomLogicsPlugIns", exc.Message);
            }
        }
        //--------------------------------------------------------------
        public BIGCustomLogicEvaluationManager(ref BIG.Shared.Classes.Logger BIGLogger, ref BIG.Database.BIGQuery BigQuery, 
            ref BIGServer3.BIGServer BIGServer3, string CustomLogicDLLPlugInDirectory)
        {
            // Order matters: plug-in types must be loaded before LoadCustomLogics, which only
            // creates instances for types already in plugInLoaded.
            try
            {
                this.firstTime = true;
                this.bigLogger = BIGLogger;
                this.bigQuery = BigQuery;
                this.bigSrv3 = BIGServer3;
                this.addressHandlesArrayCustomLogics = new BIG.Static.BIG.BIGHashTable();
                this.customLogicPlugInObj = new List<IPlugIn>();
                this.plugInLoaded = new List<Type>();
                this.addressToAdd = new Hashtable();
                LoadDLLCustomLogicsPlugIns(CustomLogicDLLPlugInDirectory);
                this.LoadCustomLogics();
            }
            catch (Exception exc)
            {
                this.bigLogger.Log(99, this.GetType().Name, "New", exc.Message);
            }
        }
        //--------------------------------------------------------------
        public void Dispose()
        {
            // Each live plug-in gets DeletePlugIn before the collections are cleared; the fields
            // are then null, so no other member may be called after Dispose.
            foreach (IPlugIn plugIn in this.customLogicPlugInObj)
            {
                plugIn.DeletePlugIn();
            }
            this.addressHandlesArrayCustomLogics.Clear();
            this.addressHandlesArrayCustomLogics = null;

            this.plugInLoaded.Clear();
            this.plugInLoaded = null;

            this.customLogicPlugInObj.Clear();
            this.customLogicPlugInObj = null;

            this.addressToAdd.Clear();
            this.addressToAdd = null;

        }
        //--------------------------------------------------------------
        void LoadCustomLogics()
        {
            try
            {
                // Filled by the query; with firstTime set only active records are read, otherwise
                // only updated ones.
                List<BIGCustomLogicDB> bigCustomLogics = new List<BIGCustomLogicDB>();
                if (this.firstTime)
                {
                    this.bigQuery.GetActiveBIGCustomLogics(ref bigCustomLogics);
                }
                else
                {
                    this.bigQuery.GetUpdatedBIGCustomLogics(ref bigCustomLogics);
                }
                for (int i = 0; i < bigCustomLogics.Count; i++)
                {
                    if (this.firstTime)
                    {
                        // Matches the record name to the assembly's file name case-insensitively,
                        // so a record named "Foo.DLL" matches a type loaded from foo.dll; the name
                        // must include the extension.
                        int plungInIndex = this.plugInLoaded.FindIndex(delegate (Type type) { return System.IO.Path.GetFileName(type.Assembly.Location).ToLower() == bigCustomLogics[i].Name.ToLower(); });
                        if (plungInIndex > -1)
                        {
                            IPlugIn plugIn = (IPlugIn)Activator.CreateInstance(this.plugInLoaded[plungInIndex]);
                            plugIn.XMLConfig = bigCustomLogics[i].Config;
                            plugIn.HostFunction = this;
                            plugIn.CustomLogicName = bigCustomLogics[i].Name;
                            plugIn.IDCustomLogic = bigCustomLogics[i].ID;
                            // Setup runs after all properties are assigned; a plug-in whose Setup
                            // fails is logged and never added, so it receives no callbacks.
                            if (!plugIn.Setup())
                            {
                                this.bigLogger.Log(99, this.GetType().Name, "LoadCustomLogics", "Error To Load CustomLogic: " + bigCustomLogics[i].Name);
                            }
                            else
                            {
                                this.customLogicPlugInObj.Add(plugIn);
                            }
                        }
                        else
                        {
                            this.bigLogger.Log(99, this.GetType().Name, "LoadCustomLogics", "CustomLogic '" + bigCustomLogics[i].Name + "' not found!");
                        }
                    }
                    else
                    {
                        // Inactive or deleted records shut down and drop the matching live
                        // instance by ID; a record with no live instance is ignored.
                        if (bigCustomLogics[i].Active == false || bigCustomLogics[i].Deleted == true)
                        {
                            int plugInIndex = this.customLogicPlugInObj.FindIndex(delegate (IPlugIn plugIn) { return plugIn.IDCustomLogic == bigCustomLogics[i].ID; });
                            if (plugInIndex > -1)
                            {
                                this.customLogicPlugInObj[plugInIndex].DeletePlugIn();
                                this.customLogicPlugInObj.RemoveAt(plugInIndex);
                            }
                        }
                        else
                        {
                            if (bigCustomLogics[i].Active == true)
                            {
                                int plungInIndex = this.customLogicPlugInObj.FindIndex(delegate (IPlugIn plugIn) { return plugIn.IDCustomLogic == bigCustomLogics[i].ID; });
                                if (plungInIndex > -1)
                                {
                                    // An active record that already has an instance is
                                    // reconfigured only when its config text differs; an unchanged
                                    // record is left alone.
                                    if (this.customLogicPlugInObj[plungInIndex].XMLConfig != bigCustomLogics[i].Config)
                                    {
                                        this.customLogicPlugInObj[plungInIndex].XMLConfig = bigCustomLogics[i].Config;
                                        // On a failed re-Setup the instance is logged but stays in
                                        // the live list with the new config.
                                        if (!this.customLogicPlugInObj[plungInIndex].Setup())
                                        {
                                            this.bigLogger.Log(99, this.GetType().Name, "LoadCustomLogics", "Error To ReLoad CustomLogic: " + bigCustomLogics[i].Name);
                                        }
                                    }
                                }
                                else
                                {
                                    // An active record with no live instance is created the same
                                    // way as in the full load.
                                    int pluginTypeIndex = this.plugInLoaded.FindIndex(delegate (Type type) { return System.IO.Path.GetFileName(type.Assembly.Location).ToLower() == bigCustomLogics[i].Name.ToLower(); });
                                    if (pluginTypeIndex > -1)
                                    {
                                        IPlugIn plugIn = (IPlugIn)Activator.CreateInstance(this.plugInLoaded[pluginTypeIndex]);
                                        plugIn.HostFunction = this;
                                        plugIn.XMLConfig = bigCustomLogics[i].Config;
                                        plugIn.CustomLogicName = bigCustomLogics[i].Name;
                                        plugIn.IDCustomLogic = bigCustomLogics[i].ID;
                                        if (!plugIn.Setup())
                                        {
                                            this.bigLogger.Log(99, this.GetType().Name, "LoadCustomLogics", "Error To Load CustomLogic: " + bigCustomLogics[i].Name);
                                        }
                                        else
                                        {
                                            this.customLogicPlugInObj.Add(plugIn);
                                        }
                                    }
                                    else
                                    {
                                        this.bigLogger.Log(99, this.GetType().Name, "LoadCustomLogics", "CUSTOM - KIND " + bigCustomLogics[i].Kind + " NOT FOUND!");
                                    }
                                }
                            }
                        }
                    }
                }
                //*** After load all CustomLogics SetUpdateFalse and REMOVE deleted BIG_CUSTOM_LOGIC
                this.bigQuery.SetBIGCustomLogicsUpdateFalse();
                // These run after both kinds of pass; an exception earlier in the method skips
                // them, so updated flags remain set for the next update pass.
                this.bigQuery.RemoveDeletedBIGCustomLogics();
            }
            catch (Exception exc)
            {
                this.bigLogger.Log(99, this.GetType().Name, "LoadCustomLogics", exc.Message);
            }
        }

        /// <summary>
        /// Registers a plug-in for an address and seeds it with the address's last known value, or
        /// 0 when no query object exists or the lookup finds nothing.
        /// </summary>
        public void NewAddressForDataChange(string InstanceGUID, string Address, IPlugIn PlugIn)
        {
            try
            {
                this.bigLogger.Log(99, "NewAddressForDataChange " + InstanceGUID + " -" + Address);
                if (this.bigQuery != null)
                {
                    // The value lookup only affects the value passed to Initialize; registration
                    // happens in all three branches.
                    BIGCustomInterfaceAddress custAddress = this.bigQuery.Address2Address(InstanceGUID, Address, "it");
                    if (custAddress != null)
                    {
                        ((Hashtable)(this.addressHandlesArrayCustomLogics)).Add(InstanceGUID + "_" + Address, PlugIn);
                        // The table insert precedes Initialize, so if the insert throws,
                        // Initialize is skipped and the exception is logged below.
                        PlugIn.Initialize(InstanceGUID, Address, custAddress.LastValue);
                    }
                    else
                    {
                        ((Hashtable)(this.addressHandlesArrayCustomLogics)).Add(InstanceGUID + "_" + Address, PlugIn);
                        PlugIn.Initialize(InstanceGUID, Address, 0);
                    }
                }
                else
                {
                    ((Hashtable)(this.addressHandlesArrayCustomLogics)).Add(InstanceGUID + "_" + Address, PlugIn);
                    PlugIn.Initialize(InstanceGUID, Address, 0);
                }

            }
            catch (Exception exc)
            {
                // Exceptions from the lookup, the insert or the plug-in's Initialize are logged at
                // level 10 and not rethrown to the plug-in.
                this.bigLogger.Log(10, "NewAddressForDataChange " + InstanceGUID + " -" + Address + ", Exception " + exc);
            }
        }

        public void DeleteAddressForDataChange(string InstanceGUID, string Address, IPlugIn PlugIn)
        {
            // Uses the InstanceGUID + "_" + Address key format that NewAddressForDataChange
            // registers with.
            this.addressHandlesArrayCustomLogics.RemoveItem(InstanceGUID + "_" + Address, PlugIn);
        }
        public void LogMessage(IPlugIn PlugIn, string FunctionName, string Message)
        {
            // The plug-in's CustomLogicName is used as the log source, so messages show which
            // custom logic wrote them.
            this.bigLogger.Log(99, PlugIn.CustomLogicName, FunctionName, Message);
        }

        /// <summary>
        /// Parameters arrive as Address, InstanceGUID but the server call takes InstanceGUID first;
        /// keep that order when editing.
        /// </summary>
        public void Write(string Address, string InstanceGUID, object Value, int Timing, bool Evaluate)
        {
            long writeIdentity = 0;
            // Writes at low priority as a plain write; the write identity returned by the server
            // is discarded.
            this.bigSrv3.Write(InstanceGUID, Address, Value, Timing, out writeIdentity, "", "", "", Evaluate,
            BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
        }

        public void Refresh(string Address, string InstanceGUID, object Value, int Timing, string GatewayDataFormat)
        {
            // Refreshes at low priority; the refresh identity is discarded.
            long refreshIdentity = 0;
            this.bigSrv3.Refresh(InstanceGUID, Address, Value, Timing, GatewayDataFormat, out refreshIdentity,
                    BIGServer3.Priority.prLow, "");
        }

        public void OnEventDeviceUpdated(string InstanceGUID, string Address, object Value)
        {
            try
            {
                // Same key helper as AddressInCustomLogics; addresses with no entry are ignored.
                string Key = BIG.Static.BIG.AddressJoin(Address, InstanceGUID);
                if (((Hashtable)(this.addressHandlesArrayCustomLogics)).ContainsKey(Key))
                {
                    //Address Found, Launch data change
                    int i = 0;

                    ArrayList customLogics = (ArrayList)this.addressHandlesArrayCustomLogics[Key];
                    // Plug-ins are called in list order; an exception from one stops the loop, so
                    // the remaining plug-ins miss this update and the error is logged at level 10.
                    for (i = 0; i < customLogics.Count; i++)
                    {
                        this.bigLogger.Log(99, "CustomLogicEvaluationManager.OnEventDeviceUpdated: call DataChange for CustomLogic " + ((IPlugIn)customLogics[i]).CustomLogicName); ;
                        ((IPlugIn)customLogics[i]).DataChange(InstanceGUID, Address, Value);
                    }
                }
            }
            catch (Exception exc)
            {
                this.bigLogger.Log(10, "CustomLogicEvaluationManager.OnEventDeviceUpdated: call DataChange, Exception " + exc);
            }
        }
    }
}
