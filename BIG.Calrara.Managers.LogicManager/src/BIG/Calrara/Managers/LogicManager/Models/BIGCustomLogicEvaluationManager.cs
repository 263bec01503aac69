/*
 * Loads custom-logic plug-in assemblies from a directory and creates one plug-in object for each
 * custom-logic record read from the database. It then routes device value changes to the plug-ins
 * that registered for an address. The constructor first collects every type named PlugIn from the
 * directory's DLLs, then matches each database record to a loaded type by assembly file name,
 * configures it and keeps it only if Setup succeeds. Plug-ins call back through the host-function
 * methods here to register or drop addresses, log, and write or refresh values through the server.
 */
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Calrara.Libraries.CustomLogicsInterfaces;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Models.BIG;
using BIGServer3;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BIGDatabase = BIG.Database.BIGQuery;

namespace BIG.Calrara.Managers.LogicManager.Models
{
    public partial class BIGCustomLogicEvaluationManager : IHostFunctionPlugIn
    {
        private Logger bigLogger;
        private BIGServer bigSrv3;

        /// <summary>
        /// Maps an address key to the plug-ins registered for it; OnEventDeviceUpdated reads each
        /// entry as an ArrayList of IPlugIn objects, so every value stored under a key must be such
        /// a list.
        /// </summary>
        private BIGHashTable addressHandlesArrayCustomLogics;

        /// <summary>
        /// Candidate plug-in types found by LoadDLLCustomLogicsPlugIns; LoadCustomLogics
        /// instantiates from these, so they must be loaded before any record is matched.
        /// </summary>
        private List<Type> plugInLoaded;
        /// <summary>
        /// Live, configured plug-in instances whose Setup returned true; an instance is removed
        /// only after DeletePlugIn has been called on it.
        /// </summary>
        private List<IPlugIn> customLogicPlugInObj;

        private Hashtable addressToAdd;

        /// <summary>
        /// Selects the full load of active records in LoadCustomLogics; when false, only updated
        /// records are read and applied as changes to the live list.
        /// </summary>
        private bool firstTime;

        public bool AddressInCustomLogics(string InstanceGUID, string Address)
        {
            // The key here is built with AddressJoin, so it must match the form under which
            // plug-ins were stored for the lookup to succeed.
            string Key = BIG.Static.BIG.AddressJoin(Address, InstanceGUID);
            return addressHandlesArrayCustomLogics.ContainsKey(Key);
        }

        private bool AssemblyContainClass(Assembly CurrentAssembly, string ClassName, out Type ObjectType)
        {
            bool Ret = false;
            ObjectType = null;
            // Returns the first type whose simple name is exactly PlugIn; with none, ObjectType
            // stays null and the result is false.
            for (int i = 0; i <= CurrentAssembly.GetTypes().GetUpperBound(0); i++)
                if (CurrentAssembly.GetTypes()[i].Name == "PlugIn")
                {
                    ObjectType = CurrentAssembly.GetTypes()[i];
                    Ret = true;
                    break;
                }
            return Ret;
        }

        private void LoadDLLCustomLogicsPlugIns(string PlugInDirectory)

        {
            try
            {
                //Carico Plugin Dinamici
                if (PlugInDirectory.Trim().Length > 0)
                    if (Directory.Exists(PlugInDirectory))
                    {
                        string[] files;
                        files = Directory.GetFiles(PlugInDirectory, "*.dll");
                        for (int i = 0; i < files.Length; i++)
                        {
                            // Takes the text between the last backslash and the first ".dll", so
                            // "C:\plugins\Alpha.dll" yields "Alpha"; this is passed to
                            // Assembly.Load as an assembly name, not a path.
                            string lib = files[i].Substring((files[i].LastIndexOf(@"\") + 1),
                                               (files[i].IndexOf(@".dll") - files[i].LastIndexOf(@"\") - 1));
                            Type tipo = null;
                            // Each file has its own try, so one DLL that fails to load or has
                            // unloadable types is logged and the loop continues with the next
                            // file.
                            try
                            {

                                Assembly objAssembly = null;
                                objAssembly = Assembly.Load(lib);
                                if (AssemblyContainClass(objAssembly, "PlugIn", out tipo))
                                {
                                    plugInLoaded.Add(tipo);
                                    bigLogger.Log(99, "BIGCustomLogicEvaluationManager.LoadDLLCustomLogicsPlugIns -- AssemblyLoading: " + tipo.FullName);
                                }
                            }
                            catch (Exception ex)
                            {
                                bigLogger.Log(99, this.GetType().Name, "LoadDLLCustomLogicsPlugIns -- AssemblyLoading", ex.Message);
                            }
                        }
                    }
                    else
                        bigLogger.Log(99, this.GetType().Name, "LoadDLLCustomLogicsPlugIns", "PlugIn Directory " + PlugInDirectory + " NOT FOUND!!!");
            }
            catch (Exception Ex)
            {
                bigLogger.Log(99, this.GetType().Name, "LoadDLLCustomLogicsPlugIns", Ex.Message);
            }

        }

        public BIGCustomLogicEvaluationManager(ref Logger BIGLogger, ref BIGDatabase BigQuery,
                    ref  BIGServer BIGServer3, string CustomLogicDLLPlugInDirectory)
        {
            try
            {
                // Set before LoadCustomLogics runs so the first load reads all active records
                // rather than only updated ones.
                firstTime = true;
                bigLogger = BIGLogger;
                bigQuery = BigQuery;
                bigSrv3 = BIGServer3;
                addressHandlesArrayCustomLogics = new BIGHashTable();

                customLogicPlugInObj = new List<IPlugIn>();
                plugInLoaded = new List<Type>();
                addressToAdd = new Hashtable();

                // The plug-in types must be collected before LoadCustomLogics, which looks them up
                // by assembly file name.
                LoadDLLCustomLogicsPlugIns(CustomLogicDLLPlugInDirectory);
                LoadCustomLogics();
            }
            catch (Exception Ex)
            {
                bigLogger.Log(99, this.GetType().Name, "New", Ex.Message);
            }
        }

        /// <summary>
        /// Each plug-in gets DeletePlugIn before the lists are cleared. Afterwards every collection
        /// is null, so the instance cannot be used again and a second call would throw on the null
        /// list.
        /// </summary>
        public void Dispose()
        {
            foreach (IPlugIn plugIn in customLogicPlugInObj)
            {
                plugIn.DeletePlugIn();
            }
            addressHandlesArrayCustomLogics.Clear();
            addressHandlesArrayCustomLogics = null;

            plugInLoaded.Clear();
            plugInLoaded = null;

            customLogicPlugInObj.Clear();
            customLogicPlugInObj = null;

            addressToAdd.Clear();
            addressToAdd = null;
        }

        private void LoadCustomLogics()
        {
            try
            {
                List<BIGCustomLogicDB> bigCustomLogics = null;
                int i;
                // A null list or a query failure throws on Count below, which the outer catch only
                // logs; the update flags are then not reset.
                if (firstTime)
                    bigQuery.GetActiveBIGCustomLogics(out bigCustomLogics);
                else
                    bigQuery.GetUpdatedBIGCustomLogics(out bigCustomLogics);
                i = 0;
                while (i < bigCustomLogics.Count)
                {
                    if (firstTime)
                    {
                        int FoundIndex = plugInLoaded.FindIndex(
                            delegate (Type type)
                            {
                                // The record's Name is compared, ignoring case, against the
                                // assembly's file name including its extension, so a record named
                                // "alpha.dll" matches a type loaded from Alpha.dll.
                                return (Path.GetFileName(type.Assembly.Location).ToLower() == bigCustomLogics[i].Name.ToLower());
                            }
                            );
                        if (FoundIndex > -1)
                        {
                            IPlugIn plugIn = ((IPlugIn)Activator.CreateInstance(plugInLoaded[FoundIndex]));
                            plugIn.XMLConfig = bigCustomLogics[i].Config;
                            plugIn.HostFunction = (IHostFunctionPlugIn)this;
                            plugIn.CustomLogicName = bigCustomLogics[i].Name;
                            plugIn.IDCustomLogic = bigCustomLogics[i].ID;
                            // A plug-in whose Setup fails is logged and discarded, so it never
                            // receives DataChange calls.
                            if (!plugIn.Setup())
                                bigLogger.Log(99, this.GetType().Name, "LoadCustomLogics", "Error To Load CustomLogic: " + bigCustomLogics[i].Name);
                            else
                                customLogicPlugInObj.Add(plugIn);
                        }
                        else
                            bigLogger.Log(99, this.GetType().Name, "LoadCustomLogics", "CustomLogic '"+ bigCustomLogics[i].Name + "' not found!");
                    }
                    else
                    {
                        // Inactive or deleted records tear down the matching live plug-in by ID;
                        // if none is live, nothing happens.
                        if (bigCustomLogics[i].Active == false || bigCustomLogics[i].Deleted == true)
                        {
                            int pos = customLogicPlugInObj.FindIndex(
                                                                   delegate (IPlugIn plugIn)
                                                                   {
                                                                       return (plugIn.IDCustomLogic == bigCustomLogics[i].ID);
                                                                   }
                                                                   );
                            if (pos > -1)
                            {
                                customLogicPlugInObj[pos].DeletePlugIn();
                                customLogicPlugInObj.RemoveAt(pos);
                            }
                        }
                        else if (bigCustomLogics[i].Active == true)
                        {
                            int pos = customLogicPlugInObj.FindIndex(
                                                       delegate (IPlugIn plugIn)
                                                       {
                                                           return (plugIn.IDCustomLogic == bigCustomLogics[i].ID);
                                                       }
                                                       );
                            if (pos > -1)
                            {
                                // Setup is rerun only when the configuration text differs. If it
                                // fails, the plug-in stays in the list with the new configuration.
                                if (customLogicPlugInObj[pos].XMLConfig != bigCustomLogics[i].Config)
                                {
                                    customLogicPlugInObj[pos].XMLConfig = bigCustomLogics[i].Config;
                                    if (!(customLogicPlugInObj[pos].Setup()))
                                        bigLogger.Log(99, this.GetType().Name, "LoadCustomLogics", "Error To ReLoad CustomLogic: " + bigCustomLogics[i].Name);
                                }
                            }
                            else
                            {
                                // An active record with no live instance is created the same way
                                // as in the first load, for example a logic newly enabled in the
                                // database.
                                int FoundIndex = plugInLoaded.FindIndex(
                            delegate (Type type)
                            {
                                return (Path.GetFileName(type.Assembly.Location).ToLower() == bigCustomLogics[i].Name.ToLower());
                            }
                            );
                                if (FoundIndex > -1)
                                {
                                    IPlugIn plugIn = ((IPlugIn)Activator.CreateInstance(plugInLoaded[FoundIndex]));
                                    plugIn.HostFunction = (IHostFunctionPlugIn)this;
                                    plugIn.XMLConfig = bigCustomLogics[i].Config;
                                    plugIn.CustomLogicName = bigCustomLogics[i].Name;
                                    plugIn.IDCustomLogic = bigCustomLogics[i].ID;
                                    if (!plugIn.Setup())
                                        bigLogger.Log(99, this.GetType().Name, "LoadCustomLogics", "Error To Load CustomLogic: " + bigCustomLogics[i].Name);
                                    else
                                        customLogicPlugInObj.Add(plugIn);
                                }
                                else
                                    bigLogger.Log(99, this.GetType().Name, "LoadCustomLogics", "CUSTOM - KIND " + bigCustomLogics[i].Kind + " NOT FOUND!");
                            }
                        }
                    }
                    i++;
                }
                // Runs after the whole list is applied, so the same updated records are not
                // returned again on the next pass and deleted rows are purged only after their
                // plug-ins were torn down.
                bigQuery.SetBIGCustomLogicsUpdateFalse();
                bigQuery.RemoveDeletedBIGCustomLogics();
            }
            catch (Exception Ex)
            {
                bigLogger.Log(99, this.GetType().Name, "LoadCustomLogics", Ex.Message);
            }
        }

        public void NewAddressForDataChange(string InstanceGUID, string Address, IPlugIn PlugIn)
        {
            try
            {
                bigLogger.Log(99, "NewAddressForDataChange " + InstanceGUID + " -" + Address);
                if (bigQuery != null)
                {
                    // When the database knows the address, its last stored value becomes the
                    // plug-in's starting value; otherwise, or when there is no query object, the
                    // plug-in starts from 0.
                    BIGCustomInterfaceAddress Data = bigQuery.Address2Address(InstanceGUID, Address, "it");
                    if (Data != null)
                    {
                        // The plug-in is registered before Initialize, so it is already in the
                        // table when Initialize runs.
                        addressHandlesArrayCustomLogics.Add(InstanceGUID + "_" + Address, PlugIn);
                        PlugIn.Initialize(InstanceGUID, Address, Data.LastValue);
                    }
                    else
                    {
                        addressHandlesArrayCustomLogics.Add(InstanceGUID + "_" + Address, PlugIn);
                        PlugIn.Initialize(InstanceGUID, Address, 0);
                    }
                }
                else
                {
                    addressHandlesArrayCustomLogics.Add(InstanceGUID + "_" + Address, PlugIn);
                    PlugIn.Initialize(InstanceGUID, Address, 0);
                }
            }
            catch (Exception Ex)
            {
                // Any failure, including from the plug-in's Initialize, is logged at level 10 and
                // not passed back to the calling plug-in.
                bigLogger.Log(10, "NewAddressForDataChange " + InstanceGUID + " -" + Address + ", Exception " + Ex);
            }
        }

        public void DeleteAddressForDataChange(string InstanceGUID, string Address, IPlugIn PlugIn)
        {
            // Uses the same InstanceGUID + "_" + Address key as NewAddressForDataChange and passes
            // the plug-in so the table can drop that one entry under the key.
            addressHandlesArrayCustomLogics.RemoveItem(InstanceGUID + "_" + Address, PlugIn);
        }

        public void LogMessage(IPlugIn PlugIn, string FunctionName, string Message)
        {
            // Messages are tagged with the plug-in's CustomLogicName so log lines show which
            // custom logic wrote them.
            bigLogger.Log(99, PlugIn.CustomLogicName, FunctionName, Message);
        }

        public void Write(string Address, string InstanceGUID, object Value, int Timing, bool Evaluate)
        {
            long WriteToken;
            // Note the server takes InstanceGUID before Address, the reverse of this method's
            // parameters. The write goes at low priority with empty extra fields, and the returned
            // write token is discarded.
            bigSrv3.Write(InstanceGUID, Address, Value, Timing, out WriteToken, "", "", "", Evaluate, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
        }

        public void Refresh(string Address, string InstanceGUID, object Value, int Timing, string GatewayDataFormat)
        {
            long WriteToken;
            // Like Write, this swaps the argument order for the server, uses low priority and
            // discards the token.
            bigSrv3.Refresh(InstanceGUID, Address, Value, Timing, GatewayDataFormat, out WriteToken, BIGServer3.Priority.prLow, "");
        }

        public void OnEventDeviceUpdated(string InstanceGUID, string Address, object Value)
        {
            int count = 0;

            try
            {
                string Key = BIG.Static.BIG.AddressJoin(Address, InstanceGUID);
                if (addressHandlesArrayCustomLogics.ContainsKey(Key))
                {
                    count = 0;
                    ArrayList values = (ArrayList)addressHandlesArrayCustomLogics[Key];
                    // The catch is outside this loop, so an exception from one plug-in's
                    // DataChange stops the calls to the plug-ins after it in the list.
                    for (count = 0; count < values.Count; count++)
                    {
                        bigLogger.Log(99, "CustomLogicEvaluationManager.OnEventDeviceUpdated: call DataChange for CustomLogic " + ((IPlugIn)values[count]).CustomLogicName);
                        ((IPlugIn)values[count]).DataChange(InstanceGUID, Address, Value);
                    }
                }
            }
            catch (Exception Exc)
            {
                bigLogger.Log(10, "CustomLogicEvaluationManager.OnEventDeviceUpdated: call DataChange, Exception " + Exc);
            }
        }
    }

}
