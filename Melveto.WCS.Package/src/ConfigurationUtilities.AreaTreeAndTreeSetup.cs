/*
 * Builds and styles DevExpress TreeList views of the building configuration. These include areas
 * with their nested subareas and environments, master zones with their environments and master
 * functions, and the devices and addresses of one environment. Each object read through
 * Globals.BigQuery becomes a node whose Tag holds that object, and each new node is stored by ID
 * in a BIGHashTable supplied by the caller, so later code can find the node for an area,
 * environment, device, address or master function. The LoadSettings methods clear a tree and set
 * up its first column and appearance. LoadTreeAreas finds its root nodes by position, so it needs
 * a tree that starts empty, as it is after LoadSettingsTreeAreas. Every method logs caught
 * exceptions through Globals.BigLogger when it exists and keeps the nodes already added, and the
 * loops call Application.DoEvents so the window keeps painting during long loads.
 */
using BIG.Database;
using BIG.Database.Classes;
using BIG.Static.Enum;
using BIG.Static.Models.BIG;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraNavBar;
using DevExpress.XtraScheduler;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WCS.Globals;

namespace Melveto.WCS.Package
{
    public static partial class ConfigurationUtilities
    {
        #region LoadTreeEnvironmentChild

        /// <summary>
        /// Carica un tree di ambiente. Se presenti carica anche la categoria degli indirizzi assegnati all'ambiente
        /// </summary>
        /// <param name="TreeAmbienti">TreeList di ambienti</param>
        /// <param name="ParentNode">TreeListNode da popolare con la struttura degli ambienti</param>
        /// <param name="EnvNodeByIdAddress">BIGHashTable contenente i nodifoglia trovati nell'albero per ogni singolo IDAddress presente nella struttura ad albero</param>
        /// <param name="EnvNodeByIDDevice">BIGHashTable contenente i nodifoglia trovati nell'albero per ogni singolo BIGDevice presente nella struttura ad albero</param>
        public static void LoadTreeEnvironmentChild(
            DevExpress.XtraTreeList.TreeList TreeAmbienti,
            DevExpress.XtraTreeList.Nodes.TreeListNode ParentNode,
            ref BIGHashTable EnvNodeByIdAddress,
            ref BIGHashTable EnvNodeByIDDevice)
        {
            int i;
            BIGEnvironmentDB environmentFather;
            List<BIGAddressDB> addressesOfEnvironment;

            try
            {
                // i serves both loops below: first as the device index, then, after being reset,
                // as the address index.
                i = 0;
                // A node with no Tag gets no children. Otherwise the Tag must be a
                // BIGEnvironmentDB; any other object makes the cast throw, which the catch logs,
                // and nothing is added.
                if (ParentNode.Tag != null)
                {
                    environmentFather = (BIGEnvironmentDB)ParentNode.Tag;
                    var DevicesOfEnvironment = new List<BIGDeviceDB>();
                    Globals.BigQuery.GetDevicesByIDEnvironment(environmentFather.ID, out DevicesOfEnvironment);


                    // Every device of the environment is checked, but only the kinds recognized
                    // below get a node, so ParentNode can end up with fewer device children than
                    // DevicesOfEnvironment.Count.
                    while (i < DevicesOfEnvironment.Count)
                    {

                        // FindIndex returns -1 when no user-defined entry shares this
                        // IDMelvetoDevice, so the value is either the entry's position or -1. Any
                        // value above -1 admits a device that none of the built-in type checks
                        // recognize.
                        int deviceUserDefinedIndex = Globals.BigQuery.GetKnownDeviceUserDefined().FindIndex(b => b.IDMelvetoDevice == DevicesOfEnvironment[i].IDMelvetoDevice) > -1 ? Globals.BigQuery.GetKnownDeviceUserDefined().FindIndex(b => b.IDMelvetoDevice == DevicesOfEnvironment[i].IDMelvetoDevice) : -1;
                        //Se è un dispositivo di cui so qualcosa
                        if (WCSDeviceManager.DeviceIsBSA(DevicesOfEnvironment[i].IDMelvetoDevice) || WCSDeviceManager.DeviceIsDimmer(DevicesOfEnvironment[i].IDMelvetoDevice) || WCSDeviceManager.DeviceIsThermostat(DevicesOfEnvironment[i].IDMelvetoDevice) || WCSDeviceManager.DeviceIsAccessControl(DevicesOfEnvironment[i].IDMelvetoDevice) || deviceUserDefinedIndex > -1)
                        {
                            //Aggiungo il nodo dispositivo 
                            TreeAmbienti.AppendNode("", ParentNode, DevicesOfEnvironment[i]);
                            // Se parliamo di un accesso la descrizione non riporta l'indirizzo fisico
                            if (WCSDeviceManager.DeviceIsTPAccessControl(DevicesOfEnvironment[i].IDMelvetoDevice))
                            {
                                // A TP access-control device is labelled with its custom
                                // description only. With PhysicalAddress P and description D, the
                                // label is "D" here and "P D" in the other branch.
                                ParentNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti,
                                DevicesOfEnvironment[i].GetCustomDescription(0, ""));
                            }
                            else
                            {
                                ParentNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, DevicesOfEnvironment[i].PhysicalAddress + " " + DevicesOfEnvironment[i].GetCustomDescription(0, ""));
                            }
                            // The Tag is set again to the device already passed to AppendNode, so
                            // later code that reads the Tag finds the BIGDeviceDB.
                            ParentNode.LastNode.Tag = DevicesOfEnvironment[i];
                            // LastNode is the device node appended just above, because AppendNode
                            // adds the new node at the end of ParentNode's children.
                            LoadNodeDeviceStateImage(ParentNode.LastNode, DevicesOfEnvironment[i], true, true, false);
                            // The device node is stored by device ID so callers can find it again,
                            // for example to refresh its state image.
                            EnvNodeByIDDevice.Add(DevicesOfEnvironment[i].ID, ParentNode.LastNode);
                        }
                        // DoEvents lets the window handle pending messages between devices, so the
                        // UI stays responsive while the database calls run.
                        i++; Application.DoEvents();
                    }
                    //Anche se non sono devices li aggiungo al padre

                    // Load dell'indirizzo
                    TreeAmbienti.AppendNode("", ParentNode);
                    // The address group node is added even when the environment has no addresses,
                    // so every tagged environment node gets this group after its device nodes.
                    ParentNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, ConstantsTranslatable.GruppoIndirizziInAmbienti);
                    // From here on, ParentNode refers to the group node. The parameter is passed
                    // by value, so the caller's node reference does not change.
                    ParentNode = ParentNode.LastNode;
                    ParentNode.StateImageIndex = 6;
                    Globals.BigQuery.GetAddressesByIDEnvironment(environmentFather.ID, out addressesOfEnvironment);
                    i = 0;
                    while (i < addressesOfEnvironment.Count)
                    {
                        TreeAmbienti.AppendNode("", ParentNode, addressesOfEnvironment[i]);
                        // Nodes[i] is the address just appended: the group node was created empty
                        // above and gains one child per pass, so child i always holds address i.
                        LoadNodeAddress2(ParentNode.Nodes[i], addressesOfEnvironment[i]);
                        // Addresses are stored by ID. Neither map is cleared in this method, so
                        // repeated calls for several environments add to the same tables.
                        EnvNodeByIdAddress.Add(addressesOfEnvironment[i].ID, ParentNode.Nodes[i]);
                        i++; Application.DoEvents();
                    }

                }
            }
            catch (Exception ex) { if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex, _className, System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }

        #endregion

        #region LoadTreeAreas

        /// <summary>
        /// Carica un tree di aree
        /// </summary>
        /// <param name="TreeAree">TreeList di aree</param>
        /// <param name="HashTabEnvinArea">BIGHashTable di ambienti con relative aree di appartenenza</param>
        /// <param name="HashTabMFManinMZ">BIGHashTable di MF in MZ</param>
        /// <param name="OnlyRoom">Se ON visualizza SOLO le aree stanze </param>
        public static void LoadTreeAreas(DevExpress.XtraTreeList.TreeList TreeAree, ref BIGHashTable HashTabEnvinArea, ref BIGHashTable HashTabMFManinMZ, ref BIGHashTable HashNodeAddress, ref BIGHashTable HashNodeDevice, ref BIGHashTable HashNodeArea, bool LoadMasters = true, bool OnlyRoom = false)
        {
            //Aggiungo tutti gli ambienti all'albero
            int i = 0;
            List<BIGAreaDB> AreasTreeRootList;
            DevExpress.XtraTreeList.Nodes.TreeListNode Node = null;
            List<BIGEnvironmentDB> EnvironmentsWithoutArea = null;

            try
            {
                // Only the environment and area maps are reset here. HashTabMFManinMZ is reset
                // inside LoadMasterZone, HashNodeAddress and HashNodeDevice keep their earlier
                // entries, and the tree's nodes are not cleared.
                i = 0;
                HashTabEnvinArea.Clear();
                HashNodeArea.Clear();
                // Root areas are those with a NULL PARENT_AREA for the current gateway instance.
                // Concatenating with "" turns a null GUID into empty text, and single quotes are
                // doubled so the value stays inside the SQL string literal.
                Globals.BigQuery.GetAreasByWhereClause("PARENT_AREA IS NULL AND INSTANCEGUID='" + ("" + Globals.CurrentFalconGatewayInstanceGuid).Replace("'", "''") + "'", out AreasTreeRootList, false);
                Node = null;
                // Each root node is reached as TreeAree.Nodes[i]. That index is the node just
                // appended only if the tree had no root nodes when the method began.
                while (i < AreasTreeRootList.Count)
                {
                    //Aggiungo il nodo area 
                    TreeAree.AppendNode("", -1);
                    if (Node == null)
                    {
                        Node = TreeAree.Nodes[i];
                    }
                    // The area object is kept in the Tag, and LoadTreeAreasChild casts it back to
                    // read the area ID.
                    TreeAree.Nodes[i].Tag = AreasTreeRootList[i];
                    TreeAree.Nodes[i].SetValue(ConstantsTranslatable.ColonnaTreeAree, AreasTreeRootList[i].CustomAreaDescription);
                    TreeAree.Nodes[i].StateImageIndex = 1;
                    //Controllo prima quale sia il primo ordine per rispettare quello da database
                    if (AreasTreeRootList[i].OrderNumber == 9999)
                    {
                        // An OrderNumber of 9999 is replaced by the loop position and saved under
                        // the logged user's name. For example, the third root area read with 9999
                        // is stored with OrderNumber 2; any other value is kept as read.
                        AreasTreeRootList[i].OrderNumber = i;
                        AreasTreeRootList[i].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    //Aggiungo alla tabella
                    HashNodeArea.Add(AreasTreeRootList[i].ID, TreeAree.Nodes[i]);
                    //Carico i figli dell'area
                    LoadTreeAreasChild(TreeAree, TreeAree.Nodes[i], ref HashTabEnvinArea, ref HashNodeArea, OnlyRoom);

                    i += 1; Application.DoEvents();
                }

                //Poi carico i figli MasterZone-->MasterFunction-->Address
                if (LoadMasters)
                {
                    // This node is appended after the loop, so i equals the number of root areas
                    // and Nodes[i] is the new node. It is marked by the string Tag
                    // "RootMasterZone" instead of a database object.
                    TreeAree.AppendNode("", -1);
                    TreeAree.Nodes[i].Tag = "RootMasterZone";
                    TreeAree.Nodes[i].SetValue(ConstantsTranslatable.ColonnaTreeAree, MultiLang.ml.ml_string(353, "Master di Zone"));
                    TreeAree.Nodes[i].StateImageIndex = 8;
                    LoadMasterZone(TreeAree, TreeAree.Nodes[i], ref HashTabMFManinMZ, ref HashTabEnvinArea, ref HashNodeAddress, ref HashNodeDevice);
                }
                else
                {
                    // Environments without an area become top-level nodes placed after the root
                    // areas.
                    Globals.BigQuery.GetEnvironmentsWithoutArea(false, out EnvironmentsWithoutArea);
                    i = 0;
                    while (i < EnvironmentsWithoutArea.Count)
                    {
                        // Everything passes when OnlyRoom is false. When it is true, only Room and
                        // TechnicalArea environments pass, so a Garden environment, for example,
                        // is skipped.
                        if (!OnlyRoom || (OnlyRoom && EnvironmentsWithoutArea[i].TypeEnvironment == EnvironmentType.Room) || (OnlyRoom && EnvironmentsWithoutArea[i].TypeEnvironment == EnvironmentType.TechnicalArea))
                        {
                            //Aggiungo il nodo ambiente
                            TreeAree.AppendNode("", -1);
                            // Nodes.LastNode is used instead of Nodes[i] because skipped
                            // environments leave gaps between i and the node's position.
                            LoadNodeEnvironment(ConstantsTranslatable.ColonnaTreeAree, TreeAree.Nodes.LastNode, EnvironmentsWithoutArea[i]);
                            //Salvo il nodo dell'ambiente nella tabella
                            HashTabEnvinArea.Add(EnvironmentsWithoutArea[i].ID, TreeAree.Nodes.LastNode);
                        }
                        i += 1; Application.DoEvents();
                    }
                }
            }
            catch (Exception ex) { if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex, _className, System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }

        /// <summary>
        /// Carica tutte le MasterZone sotto il nodo radice dei master
        /// </summary>
        private static void LoadMasterZone(DevExpress.XtraTreeList.TreeList TreeAree, DevExpress.XtraTreeList.Nodes.TreeListNode ParentNode, ref BIGHashTable HashTabMFManinMZ, ref BIGHashTable HashTabEnvInAree, ref BIGHashTable HashNodeAddress, ref BIGHashTable HashNodeDevice)
        {
            try
            {
                List<BIGMasterZoneDB> MasterZones = new List<BIGMasterZoneDB>();
                // An empty where clause is passed. Unlike the root-area query, no instance GUID
                // condition is added here.
                Globals.BigQuery.GetMasterZonesByWhereClause("", out MasterZones);

                // Cleared here so the table holds only the master-function nodes of this load;
                // LoadMasterZoneChilds fills it.
                HashTabMFManinMZ.Clear();

                int i = 0;
                while (i < MasterZones.Count)
                {
                    //Aggiungo il nodo area 
                    TreeAree.AppendNode("", ParentNode);
                    // ParentNode is the master-zone root node appended by the caller with no
                    // children, so child i is the zone appended in pass i.
                    ParentNode.Nodes[i].SetValue(ConstantsTranslatable.ColonnaTreeAree, MasterZones[i].Name);
                    ParentNode.Nodes[i].Tag = MasterZones[i];
                    ParentNode.Nodes[i].StateImageIndex = 8;
                    // Each zone's environment group and master-function group are fully built
                    // before the next zone is appended.
                    LoadMasterZoneChilds(TreeAree, ParentNode.Nodes[i], MasterZones[i], ref HashTabMFManinMZ, ref HashTabEnvInAree, ref HashNodeAddress, ref HashNodeDevice);
                    i += 1; Application.DoEvents();
                }
            }
            catch (Exception ex) { if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex, _className, System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }
        /// <summary>
        /// Carica gli ambienti e i Master di Funzioni della MZ corrente, con gli Address o i Device contenuti in ciascun Master di Funzioni
        /// </summary>
        private static void LoadMasterZoneChilds(DevExpress.XtraTreeList.TreeList TreeAree, DevExpress.XtraTreeList.Nodes.TreeListNode ParentNode, BIGMasterZoneDB MasterZoneParent, ref BIGHashTable HashTabMFManinMZ, ref BIGHashTable HashTabEnvInAree, ref BIGHashTable HashNodeAddress, ref BIGHashTable HashNodeDevice)
        {
            try
            {
                //AMBIENTI appartenenti alla MZ
                List<BIGEnvironmentDB> EnvParents = new List<BIGEnvironmentDB>();
                // These are the environments linked to this master zone; they fill the first of
                // the two group nodes built below.
                Globals.BigQuery.GetEnvironmentsByIDMasterZone(MasterZoneParent.ID, out EnvParents);

                // This is the first of two group nodes under the zone. Environment nodes are
                // appended beneath it, not beside it, so it stays ParentNode.LastNode for the
                // whole environment loop.
                TreeAree.AppendNode("", ParentNode);
                ParentNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, MultiLang.ml.ml_string(666, "Ambienti"));
                ParentNode.LastNode.StateImageIndex = 2;
                ParentNode.LastNode.Tag = "RootMasterEnvironment";

                int i = 0;
                while (i < EnvParents.Count)
                {
                    //Aggiungo il nodo area 
                    TreeAree.AppendNode("", ParentNode.LastNode);
                    // Nodes[i] is environment i because the group starts empty and gains exactly
                    // one child per pass.
                    ParentNode.LastNode.Nodes[i].SetValue(ConstantsTranslatable.ColonnaTreeAree, EnvParents[i].EnvironmentDescription);
                    ParentNode.LastNode.Nodes[i].Tag = EnvParents[i];
                    // The state image follows the environment type; a type not listed in the
                    // switch keeps the node's default image.
                    switch (EnvParents[i].TypeEnvironment)
                    {
                        case EnvironmentType.Room:
                            ParentNode.LastNode.Nodes[i].StateImageIndex = 2;
                            break;
                        case EnvironmentType.MasterZone:
                            ParentNode.LastNode.Nodes[i].StateImageIndex = 19;
                            break;
                        case EnvironmentType.Garden:
                            ParentNode.LastNode.Nodes[i].StateImageIndex = 18;
                            break;
                        case EnvironmentType.TechnicalArea:
                            ParentNode.LastNode.Nodes[i].StateImageIndex = 20;
                            break;

                        case EnvironmentType.Other:
                            ParentNode.LastNode.Nodes[i].StateImageIndex = 7;
                            break;
                    }
                    // HashTabEnvInAree is the same table the caller passes as HashTabEnvinArea, so
                    // master-zone environment nodes share it with area environment nodes.
                    HashTabEnvInAree.Add(EnvParents[i].ID, ParentNode.LastNode.Nodes[i]);

                    i += 1; Application.DoEvents();
                }

                //MASTER DI FUNZIONI 
                TreeAree.AppendNode("", ParentNode);
                ParentNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, MultiLang.ml.ml_string(352, "Master di Funzioni"));
                ParentNode.LastNode.StateImageIndex = 9;
                ParentNode.LastNode.Tag = "RootMasterFunction";
                List<BIGMasterFunctionDB> ChildMasterFunctions;
                Globals.BigQuery.GetMasterFunctionsByIDMasterZone(MasterZoneParent.ID, out ChildMasterFunctions);
                i = 0;
                while (i < ChildMasterFunctions.Count)
                {
                    //Aggiungo il nodo area 
                    TreeAree.AppendNode("", ParentNode.LastNode);
                    ParentNode.LastNode.Nodes[i].SetValue(ConstantsTranslatable.ColonnaTreeAree, ChildMasterFunctions[i].Name);
                    // Kind only selects the state image; both branches store the node by
                    // master-function ID in HashTabMFManinMZ.
                    if (ChildMasterFunctions[i].Kind == MasterFunctionKind.Address)
                    {
                        ParentNode.LastNode.Nodes[i].StateImageIndex = 9;
                        HashTabMFManinMZ.Add(ChildMasterFunctions[i].ID, ParentNode.LastNode.Nodes[i]);
                    }
                    else
                    {
                        ParentNode.LastNode.Nodes[i].StateImageIndex = 10;
                        HashTabMFManinMZ.Add(ChildMasterFunctions[i].ID, ParentNode.LastNode.Nodes[i]);

                    }
                    ParentNode.LastNode.Nodes[i].Tag = ChildMasterFunctions[i];
                    int k = 0;
                    //Dentro MF ci possono essere Addrees o Devices
                    List<BIGMasterFunctionObjectDB> MFOBJs;
                    // The objects of a master function each point to either an address or a
                    // device, read through IDAddress or IDDevice below.
                    Globals.BigQuery.GetMasterFunctionObjectsByIDMasterFunction(ChildMasterFunctions[i].ID, out MFOBJs);
                    while (k < MFOBJs.Count)
                    {
                        //Address
                        if (ChildMasterFunctions[i].IDDeviceKind > 0)
                        {
                            BIGAddressDB singleaddress;

                            // An address node is appended only when GetAddressByID returns true;
                            // otherwise the object adds no node.
                            if (Globals.BigQuery.GetAddressByID(MFOBJs[k].IDAddress, out singleaddress))
                            {
                                //Aggiungo il nodo area 
                                TreeAree.AppendNode("", ParentNode.LastNode.Nodes[i]);
                                // LastNode is the node appended on the previous line under master
                                // function i.
                                LoadNodeAddress3(ParentNode.LastNode.Nodes[i].LastNode, singleaddress, ConstantsTranslatable.ColonnaTreeAree, null);
                                HashNodeAddress.Add(singleaddress.ID, ParentNode.LastNode.Nodes[i].LastNode);
                            }
                        }
                        //Device
                        else
                        {
                            BIGDeviceDB singledevice;
                            Globals.BigQuery.GetDeviceByID(MFOBJs[k].IDDevice, out singledevice);
                            // Devices that cannot be found are skipped. k is advanced before
                            // continue because otherwise the loop would read the same object again
                            // without end.
                            if (singledevice == null)
                            {
                                k += 1;
                                continue;
                            }

                            //Aggiungo il nodo area 
                            TreeAree.AppendNode("", ParentNode.LastNode.Nodes[i]);
                            // The label is the physical address followed by the custom
                            // description, as for non-access devices in LoadTreeEnvironmentChild.
                            ParentNode.LastNode.Nodes[i].LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, singledevice.PhysicalAddress + " " + singledevice.GetCustomDescription(0, ""));
                            ParentNode.LastNode.Nodes[i].LastNode.Tag = singledevice;
                            // The last argument to LoadNodeDeviceStateImage is true only when this
                            // master function is the device's IDMasterFunctionDefault.
                            if (singledevice.IDMasterFunctionDefault == ChildMasterFunctions[i].ID)
                            {
                                LoadNodeDeviceStateImage(ParentNode.LastNode.Nodes[i].LastNode, singledevice, true, false, true);
                            }
                            else
                            {
                                LoadNodeDeviceStateImage(ParentNode.LastNode.Nodes[i].LastNode, singledevice, true, false, false);

                            }
                            // Device nodes under master functions are stored by device ID in the
                            // caller's HashNodeDevice.
                            HashNodeDevice.Add(singledevice.ID, ParentNode.LastNode.Nodes[i].LastNode);
                        }
                        k += 1;
                    }

                    i += 1;
                    // DoEvents runs once per master function, not once per object inside it.
                    Application.DoEvents();
                }
            }
            catch (Exception ex) { if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex, _className, System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }

        /// <summary>
        /// Carica i sotto-aree eventualmente esistenti ricorsivamente a partire da un'area "root"
        /// </summary>
        /// <param name="OnlyRoom">Se ON permette di visualizzare SOLO le aree stanze</param>
        private static void LoadTreeAreasChild(DevExpress.XtraTreeList.TreeList TreeAree, DevExpress.XtraTreeList.Nodes.TreeListNode ParentNode, ref BIGHashTable HashTabEnvinArea, ref BIGHashTable HashNodeArea, bool OnlyRoom = false)
        {
            int i;
            List<BIGAreaDB> childAreas;
            List<BIGEnvironmentDB> EnvironmentsOfArea;

            try
            {
                i = 0;

                //Aggiungo tutte le aree figlie delRootNode area corrente al nodeTree
                Globals.BigQuery.GetChildAreasByInstanceGuid(((BIGAreaDB)ParentNode.Tag).ID, Globals.CurrentFalconGatewayInstanceGuid, out childAreas);
                while (i < childAreas.Count)
                {
                    //Aggiungo il nodo area 
                    TreeAree.AppendNode("", ParentNode, childAreas[i]);
                    // Nodes[i] is child area i because child areas are appended first, one per
                    // pass, before any environment node.
                    ParentNode.Nodes[i].SetValue(ConstantsTranslatable.ColonnaTreeAree, childAreas[i].CustomAreaDescription);
                    ParentNode.Nodes[i].Tag = childAreas[i];
                    ParentNode.Nodes[i].StateImageIndex = 1;
                    //Controllo prima quale sia il primo ordine per rispettare quello da database
                    if (childAreas[i].OrderNumber == 9999)
                    {
                        // The same 9999 rule applies among siblings. For example, the first child
                        // area read with 9999 is saved with OrderNumber 0.
                        childAreas[i].OrderNumber = i;
                        childAreas[i].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    //Aggiungo alla tabella
                    HashNodeArea.Add(childAreas[i].ID, ParentNode.Nodes[i]);
                    //Carico i figli anche qui 
                    LoadTreeAreasChild(TreeAree, ParentNode.Nodes[i], ref HashTabEnvinArea, ref HashNodeArea, OnlyRoom);

                    i += 1; Application.DoEvents();
                }

                //Poi carico i figli Ambienti
                Globals.BigQuery.GetEnvironmentsByIDArea(((BIGAreaDB)ParentNode.Tag).ID, out EnvironmentsOfArea);
                i = 0;
                while (i < EnvironmentsOfArea.Count)
                {
                    // Same filter as for environments without an area: when OnlyRoom is true, only
                    // Room and TechnicalArea types are shown.
                    if (!OnlyRoom || (OnlyRoom && EnvironmentsOfArea[i].TypeEnvironment == EnvironmentType.Room) || (OnlyRoom && EnvironmentsOfArea[i].TypeEnvironment == EnvironmentType.TechnicalArea))
                    {
                        //Aggiungo il nodo ambiente
                        TreeAree.AppendNode("", ParentNode, EnvironmentsOfArea[i]);
                        // ParentNode.LastNode is the environment node just appended, and
                        // LoadNodeEnvironment fills its label in the areas column.
                        LoadNodeEnvironment(ConstantsTranslatable.ColonnaTreeAree, ParentNode.LastNode, EnvironmentsOfArea[i]);
                        //Salvo il nodo dell'ambiente nella tabella
                        HashTabEnvinArea.Add(EnvironmentsOfArea[i].ID, ParentNode.LastNode);
                    }
                    i += 1; Application.DoEvents();
                }
            }
            catch (Exception ex) { if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex, _className, System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }

        #endregion

        #region LoadTreeAddressessObject

        /// <summary>
        /// Effettua l'inizializzazione di un tree di indirizzi oggetti
        /// </summary>
        /// <param name="TreeIndirizziOggetti">Il tree da inizializzare</param>
        public static void LoadSettingsTreeAddressessObject(DevExpress.XtraTreeList.TreeList TreeIndirizziOggetti)
        {
            try
            {
                //Dapprima cancello tutti i nodi contenuti occorre fare questo se evado più volte la funzione che carica l'albero
                TreeIndirizziOggetti.ClearNodes();
                // Dragging is limited to one node at a time, and the control accepts drops.
                TreeIndirizziOggetti.OptionsDragAndDrop.DragNodesMode = DevExpress.XtraTreeList.DragNodesMode.Single;
                TreeIndirizziOggetti.AllowDrop = true;
                TreeIndirizziOggetti.OptionsMenu.EnableColumnMenu = false;
                TreeIndirizziOggetti.OptionsMenu.EnableFooterMenu = false;
                TreeIndirizziOggetti.OptionsBehavior.EnableFiltering = false;

                // Columns.Add appends a column, and all the settings that follow apply to
                // Columns[0], the first column.
                TreeIndirizziOggetti.Columns.Add();
                TreeIndirizziOggetti.Columns[0].Caption = ConstantsTranslatable.ColonnaTreeIndirizziOggetti;
                TreeIndirizziOggetti.Columns[0].VisibleIndex = 0;
                // The first column cannot be moved, sent to the customization form, resized or
                // sorted, so the user cannot rearrange the tree's layout.
                TreeIndirizziOggetti.Columns[0].OptionsColumn.AllowMove = false;
                TreeIndirizziOggetti.Columns[0].OptionsColumn.AllowMoveToCustomizationForm = false;
                TreeIndirizziOggetti.Columns[0].OptionsColumn.AllowSize = false;
                TreeIndirizziOggetti.Columns[0].OptionsColumn.AllowSort = false;
                TreeIndirizziOggetti.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                TreeIndirizziOggetti.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;
                TreeIndirizziOggetti.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                TreeIndirizziOggetti.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
                TreeIndirizziOggetti.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                TreeIndirizziOggetti.Appearance.Row.Font = WCSStyle.GeneralFont;
                TreeIndirizziOggetti.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                TreeIndirizziOggetti.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;
                TreeIndirizziOggetti.Columns[0].OptionsColumn.AllowEdit = false;
                // The focused-cell colour tells the trees apart: pale green here, salmon for
                // devices, light sky blue for environments and yellow for areas.
                TreeIndirizziOggetti.Appearance.FocusedCell.BackColor = Color.PaleGreen;
                // DoEvents lets the control repaint with the new settings before the caller goes
                // on.
                Application.DoEvents();
            }
            catch (Exception ex) { if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex, _className, System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }

        #endregion

        #region LoadTreeDevices

        /// <summary>
        /// Imposta un tree di dispositivi con lo stile opportuno
        /// </summary>
        /// <param name="TreeDispositivi">TreeList da impostare</param>
        public static void LoadSettingsTreeDevices(DevExpress.XtraTreeList.TreeList TreeDispositivi)
        {
            try
            {
                TreeDispositivi.OptionsMenu.EnableColumnMenu = false;
                TreeDispositivi.OptionsMenu.EnableFooterMenu = false;
                TreeDispositivi.OptionsBehavior.EnableFiltering = false;
                // Existing nodes are removed before the column is added, so the tree starts empty
                // for the next load.
                TreeDispositivi.ClearNodes();
                TreeDispositivi.OptionsDragAndDrop.DragNodesMode = DevExpress.XtraTreeList.DragNodesMode.Single;
                TreeDispositivi.AllowDrop = true;
                TreeDispositivi.Columns.Add();
                TreeDispositivi.Columns[0].Caption = ConstantsTranslatable.ColonnaTreeDispositivi;
                TreeDispositivi.Columns[0].VisibleIndex = 0;
                TreeDispositivi.Columns[0].OptionsColumn.AllowMove = false;
                TreeDispositivi.Columns[0].OptionsColumn.AllowMoveToCustomizationForm = false;
                TreeDispositivi.Columns[0].OptionsColumn.AllowSize = false;
                TreeDispositivi.Columns[0].OptionsColumn.AllowSort = false;
                TreeDispositivi.Columns[0].OptionsColumn.AllowEdit = false;
                TreeDispositivi.Appearance.FocusedCell.BackColor = Color.Salmon;
                TreeDispositivi.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                TreeDispositivi.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;
                TreeDispositivi.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                TreeDispositivi.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
                TreeDispositivi.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                TreeDispositivi.Appearance.Row.Font = WCSStyle.GeneralFont;
                TreeDispositivi.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                TreeDispositivi.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;

                Application.DoEvents();
            }
            catch (Exception ex) { if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex, _className, System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }

        #endregion

        #region LoadTreeEnvironments

        /// <summary>
        /// Imposta un tree di ambienti
        /// </summary>
        /// <param name="TreeAmbienti">TreeList da impostare</param>
        public static void LoadSettingsTreeEnvironments(DevExpress.XtraTreeList.TreeList TreeAmbienti)
        {
            try
            {
                TreeAmbienti.OptionsMenu.EnableColumnMenu = false;
                TreeAmbienti.OptionsMenu.EnableFooterMenu = false;
                TreeAmbienti.OptionsBehavior.EnableFiltering = false;
                // Unlike the other three setup methods, this one does not set AllowDrop; only the
                // drag mode is set.
                TreeAmbienti.ClearNodes();
                TreeAmbienti.OptionsDragAndDrop.DragNodesMode = DevExpress.XtraTreeList.DragNodesMode.Single;
                TreeAmbienti.Columns.Add();
                TreeAmbienti.Columns[0].Caption = ConstantsTranslatable.ColonnaTreeAmbienti;
                TreeAmbienti.Columns[0].VisibleIndex = 0;
                TreeAmbienti.Columns[0].OptionsColumn.AllowMove = false;
                TreeAmbienti.Columns[0].OptionsColumn.AllowMoveToCustomizationForm = false;
                TreeAmbienti.Columns[0].OptionsColumn.AllowSize = false;
                TreeAmbienti.Columns[0].OptionsColumn.AllowSort = false;
                TreeAmbienti.Columns[0].OptionsColumn.AllowEdit = false;
                TreeAmbienti.Appearance.FocusedCell.BackColor = Color.LightSkyBlue;
                TreeAmbienti.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                TreeAmbienti.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;
                TreeAmbienti.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                TreeAmbienti.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
                TreeAmbienti.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                TreeAmbienti.Appearance.Row.Font = WCSStyle.GeneralFont;
                TreeAmbienti.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                TreeAmbienti.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;
                Application.DoEvents();
            }
            catch (Exception ex) { if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex, _className, System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }

        #endregion

        #region LoadTreeAreas

        /// <summary>
        /// Imposta un tree di Aree
        /// </summary>
        /// <param name="TreeAree">TreeList da impostare</param>
        public static void LoadSettingsTreeAreas(DevExpress.XtraTreeList.TreeList TreeAree)
        {
            try
            {
                // Clearing the nodes here gives LoadTreeAreas the empty tree that its
                // position-based root indexing depends on.
                TreeAree.ClearNodes();
                TreeAree.OptionsMenu.EnableColumnMenu = false;
                TreeAree.OptionsMenu.EnableFooterMenu = false;
                TreeAree.OptionsBehavior.EnableFiltering = false;
                TreeAree.OptionsDragAndDrop.DragNodesMode = DevExpress.XtraTreeList.DragNodesMode.Single;
                TreeAree.AllowDrop = true;
                TreeAree.Columns.Add();
                TreeAree.Columns[0].Caption = ConstantsTranslatable.ColonnaTreeAree;
                TreeAree.Columns[0].VisibleIndex = 0;
                TreeAree.Columns[0].OptionsColumn.AllowMove = false;
                TreeAree.Columns[0].OptionsColumn.AllowMoveToCustomizationForm = false;
                TreeAree.Columns[0].OptionsColumn.AllowSize = false;
                TreeAree.Columns[0].OptionsColumn.AllowSort = false;
                TreeAree.Columns[0].OptionsColumn.AllowEdit = false;
                // Edits are turned off for the first column, so node labels change only through
                // the loaders.
                TreeAree.Appearance.FocusedCell.BackColor = Color.Yellow;
                TreeAree.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                TreeAree.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;
                TreeAree.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                TreeAree.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
                TreeAree.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                TreeAree.Appearance.Row.Font = WCSStyle.GeneralFont;
                TreeAree.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                TreeAree.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;
                Application.DoEvents();
            }
            catch (Exception ex) { if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex, _className, System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }

        #endregion
    }
}
