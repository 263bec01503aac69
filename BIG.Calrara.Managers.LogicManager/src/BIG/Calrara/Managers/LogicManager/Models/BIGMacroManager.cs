/*
 * Discovers macro types in plug-in DLLs, registers each in the database, and builds one configured
 * instance for every custom macro ID tied to it. All loading happens in the constructor: it first
 * fills the list of macro types, then walks each type's custom macro IDs, recording every input
 * bound to a valid GUID address in inputForRefresh and hooking output change events. Device
 * updates then come in through OnEventDeviceUpdated, which pushes values into the matching macro
 * inputs. Output changes go out through OnMacroOutputValueChanged to the server. Dispose empties
 * both lists, so no other member should be called after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Calrara.Libraries.Macro;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;

using System.Reflection;

namespace BIG.Calrara.Managers.LogicManager.Models
{
    public partial class BIGMacroManager : IMacroController
    {
        private Logger bigLogger;
        private BIGServer bigSrv3;
        /// <summary>
        /// Macro types found in the plug-in directory, at most one per DLL, filled before any
        /// instance is built.
        /// </summary>
        private List<Type> macroLoaded;
        /// <summary>
        /// One entry per macro input bound to a valid GUID address; two inputs on the same address
        /// give two entries, and both get updated.
        /// </summary>
        private List<InputForRefresh> inputForRefresh;

        public List<InputForRefresh> InputForRefresh
        {
            get { return inputForRefresh; }
        }

        /// <summary>
        /// When no server was passed in, Value stays empty and the result is false; otherwise both
        /// come from the server lookup.
        /// </summary>
        public bool GetDeviceValue(string InstanceGUID, string Address, out string Value)
        {
            Value = "";
            return bigSrv3 != null ? bigSrv3.GetAddressValue(InstanceGUID, Address, out Value) : false;
        }

        /// <summary>
        /// Scans the assembly's types in order and returns the first whose direct base type has the
        /// same simple Name as MasterMacro, with ObjectType null and false when none does. A type
        /// deriving through an intermediate class is not matched, while a base of that name in any
        /// namespace is.
        /// </summary>
        private bool AssemblyDerivedFromMacroInterface(System.Reflection.Assembly CurrentAssembly, out Type ObjectType)
        {
            bool retval = false;
            ObjectType = null;

            for (int i = 0; i <= CurrentAssembly.GetTypes().GetUpperBound(0); i++)
            {
                if (CurrentAssembly.GetTypes()[i].BaseType != null)
                {
                    if (CurrentAssembly.GetTypes()[i].BaseType.Name == typeof(MasterMacro).Name)
                    {
                        ObjectType = CurrentAssembly.GetTypes()[i];
                        retval = true;
                        break;
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Collects macro types from the *.dll files directly inside the directory. A blank or
        /// whitespace name does nothing, a missing directory is logged, and each failing DLL is
        /// logged and skipped so the rest still load.
        /// </summary>
        private void LoadDLLMacro(string MacroDirectory)
        {
            try
            {
                if (MacroDirectory.Trim().Length > 0)
                {
                    if (Directory.Exists(MacroDirectory))
                    {
                        string[] mList = Directory.GetFiles(MacroDirectory, "*.dll");
                        for (int i = 0; i < mList.Length; i++)
                        {
                            // Takes the text between the last backslash and the first ".dll" as
                            // the assembly name, e.g. C:\Macros\Lights.dll gives Lights;
                            // Assembly.Load then resolves that name, not the file path.
                            string s = mList[i].Substring(mList[i].LastIndexOf("\\") + 1, mList[i].IndexOf(".dll") - mList[i].LastIndexOf("\\") - 1);
                            Type t = null;
                            try
                            {
                                System.Reflection.Assembly asm = null;
                                asm = System.Reflection.Assembly.Load(s);
                                if (AssemblyDerivedFromMacroInterface(asm, out t))
                                {
                                    macroLoaded.Add(t);
                                }
                            }
                            catch (Exception ex) { bigLogger.Log(99, GetType().Name, "LoadDLLMacro -- AssemblyLoading", ex.Message); }
                        }
                    }
                    else { bigLogger.Log(99, GetType().Name, "LoadDLLMacro", "PlugIn Directory " + MacroDirectory + " NOT FOUND!!!"); }
                }
            }
            catch (Exception ex) { bigLogger.Log(99, GetType().Name, "LoadDLLMacro", ex.Message); }
        }

        /// <summary>
        /// An exception anywhere is logged and ends the loop, so macros after the failing one are
        /// not set up, while those before it stay registered.
        /// </summary>
        public BIGMacroManager(ref Logger BIGLogger, ref BIGQuery BigQuery, ref BIGServer BIGServer3, string CustomLogicDLLPlugInDirectory)
        {
            int i, j, k;
            List<int> customMacroIDs = null;

            try
            {
                bigLogger = BIGLogger;
                bigQuery = BigQuery;
                bigSrv3 = BIGServer3;
                inputForRefresh = new List<InputForRefresh>();

                macroLoaded = new List<Type>();
                LoadDLLMacro(CustomLogicDLLPlugInDirectory);

                for (i = 0; i < macroLoaded.Count; i++)
                {
                    // This first instance only registers the macro definition: it gets the
                    // connection string and its DLL file name and is saved, and its ID, read after
                    // the save, keys the custom macro lookup.
                    MasterMacro macroInstance = (MasterMacro)Activator.CreateInstance(macroLoaded[i]);
                    macroInstance.Macro.ConnectionString = BigQuery.ConnectionString;
                    macroInstance.Macro.DLLFileName = Path.GetFileName(macroLoaded[i].Assembly.Location);
                    macroInstance.Macro.SaveChanges("MacroManager");

                    j = macroInstance.Macro.ID;

                    if (bigQuery.GetCustomMacroIDsByIDMacro(j, out customMacroIDs))
                    {
                        for (k = 0; k < customMacroIDs.Count; k++)
                        {
                            // Each custom macro ID gets its own instance, so each keeps its own
                            // values. It reuses the registered ID, takes this manager as
                            // controller, and loads its details before the loops below read its
                            // signals.
                            MasterMacro macroLogicInstance = (MasterMacro)Activator.CreateInstance(macroLoaded[i]);
                            macroLogicInstance.Macro.ConnectionString = BigQuery.ConnectionString;
                            macroLogicInstance.Macro.ID = j;
                            macroLogicInstance.MacroController = this;
                            macroLogicInstance.IDCustomMacro = customMacroIDs[k];
                            macroLogicInstance.LoadDetailsValue();

                            for (int l = 0; l < macroLogicInstance.Macro.InputSignalsCount; l++)
                            {
                                // Only inputs whose address is a valid GUID address are recorded,
                                // as fixed entries with ValueIndex -1; other inputs are never
                                // refreshed from devices.
                                if (BIG.Static.BIG.IsValidGuidAddress(macroLogicInstance.Macro.InputSignals[l].InstanceGUID_Address))
                                {
                                    inputForRefresh.Add(new InputForRefresh(macroLogicInstance, macroLogicInstance.Macro.InputSignals[l].InstanceGUID_Address, true, l));
                                }
                            }

                            for (int l = 0; l < macroLogicInstance.Macro.OptionalInputsCount; l++)
                            {
                                for (int m = 0; m < macroLogicInstance.Macro.OptionalInputs[l].OptionalValuesCount; m++)
                                {
                                    if (BIG.Static.BIG.IsValidGuidAddress(macroLogicInstance.Macro.OptionalInputs[l].OptionalValues[m].InstanceGUID_Address))
                                    {
                                        // Optional input values record both indexes, e.g. the
                                        // third value of optional input 1 is stored as SignalIndex
                                        // 1, ValueIndex 2.
                                        inputForRefresh.Add(new InputForRefresh(macroLogicInstance, macroLogicInstance.Macro.OptionalInputs[l].OptionalValues[m].InstanceGUID_Address, false, l, m));
                                    }
                                }
                            }

                            for (int l = 0; l < macroLogicInstance.Macro.OutputSignalsCount; l++)
                            {
                                // Every output's changes go to the same handler, which forwards
                                // them to the server.
                                macroLogicInstance.Macro.OutputSignals[l].OnMacroOutputValueChanged += OnMacroOutputValueChanged;
                            }

                            for (int l = 0; l < macroLogicInstance.Macro.OptionalOutputsCount; l++)
                            {
                                // One subscription per optional output that holds at least one
                                // value, however many values it holds.
                                if (macroLogicInstance.Macro.OptionalOutputs[l].OptionalValuesCount > 0)
                                {
                                    macroLogicInstance.Macro.OptionalOutputs[l].OnMacroOutputValueChanged += OnMacroOutputValueChanged;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { bigLogger.Log(99, GetType().Name, "New", ex.Message); }
        }

        /// <summary>
        /// Splits the joined address back into address and instance GUID. If the logged-in user's
        /// server tree resolves it, the value is written with that address's own priority;
        /// otherwise it is pushed through Refresh at low priority, with the format passed as a
        /// string.
        /// </summary>
        private void OnMacroOutputValueChanged(string InstanceGUID_Address, string Value, HiLevelDataFormat HiLevelDataFormat)
        {
            BIG.Static.BIG.AddressSplit(InstanceGUID_Address, out string address, out string instanceGUID);
            BIGServer3.Address srvAddress = bigSrv3.UserLoggedTree.Address2Address(instanceGUID, address);
            if (srvAddress != null)
            {
                srvAddress.Write(Value, 0, out long Cookie, false, "", "", "", false, srvAddress.Priority, BIGServer3.WriteCase.wcWrite);
            }
            else { bigSrv3.Refresh(instanceGUID, address, Value, 0, EnumToString.HiLevelDataFormatAsString(HiLevelDataFormat), out long Cookie, BIGServer3.Priority.prLow, ""); }
        }

        /// <summary>
        /// Afterwards OnEventDeviceUpdated and the InputForRefresh property see null lists.
        /// </summary>
        public void Dispose()
        {
            macroLoaded.Clear();
            macroLoaded = null;

            inputForRefresh.Clear();
            inputForRefresh = null;
        }

        public void OnEventDeviceUpdated(string InstanceGUID, string Address, string Value)
        {
            // Builds the joined key for an exact, case-sensitive string comparison with each
            // recorded address; an address nobody registered matches nothing and changes nothing.
            string instanceGuid_Address = BIG.Static.BIG.AddressJoin(Address, InstanceGUID);

            List<InputForRefresh> inputValues = inputForRefresh.FindAll(input => input.InstanceGUID_Address == instanceGuid_Address);
            for (int i = 0; i < inputValues.Count; i++)
            {
                // Fixed entries set the input signal's value. Optional entries set one value of
                // the optional input, and an optional entry with ValueIndex -1 is skipped.
                if (inputValues[i].Fixed)
                {
                    inputValues[i].Instance.Macro.InputSignals[inputValues[i].SignalIndex].Value = Value;
                }
                else { if (inputValues[i].ValueIndex > -1) inputValues[i].Instance.Macro.OptionalInputs[inputValues[i].SignalIndex].SetOptionalValue(inputValues[i].ValueIndex, Value); }
            }
        }
    }

    /// <summary>
    /// Binds one device address to one input slot of one macro instance. Fixed marks a plain input
    /// signal; otherwise SignalIndex picks the optional input and ValueIndex its value.
    /// </summary>
    public class InputForRefresh
    {
        private MasterMacro instance;
        private string instanceGUID_Address;
        private bool _fixed;
        private int signalIndex;
        private int valueIndex;

        public MasterMacro Instance { get { return instance; } }
        public bool Fixed { get { return _fixed; } }
        public string InstanceGUID_Address { get { return instanceGUID_Address; } }
        public int SignalIndex { get { return signalIndex; } }
        public int ValueIndex { get { return valueIndex; } }

        /// <summary>
        /// Used for fixed inputs; ValueIndex -1 means no optional value.
        /// </summary>
        public InputForRefresh(MasterMacro Instance, string InstanceGUID_Address, bool Fixed, int SignalIndex)
        {
            this.instance = Instance;
            this.signalIndex = SignalIndex;
            this.instanceGUID_Address = InstanceGUID_Address;
            this._fixed = Fixed;
            this.valueIndex = -1;
        }
        public InputForRefresh(MasterMacro Instance, string InstanceGUID_Address, bool Fixed, int SignalIndex, int ValueIndex)
        {
            this.instance = Instance;
            this.signalIndex = SignalIndex;
            this.instanceGUID_Address = InstanceGUID_Address;
            this._fixed = Fixed;
            this.valueIndex = ValueIndex;
        }
    }
}
