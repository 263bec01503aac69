/*
 * Maintains the tree-node and address records behind variables, emergency lamps, emergency lamp
 * groups and SIP calls, and holds a few standalone helpers for room lookup, mail settings and the
 * gateway event log. The public Generate methods walk a node hierarchy from the top down. Each
 * level is looked up by parent ID and handle and created through CreateTreeNode when missing. The
 * innermost node then goes to a private generator, which builds address strings and hands each one
 * to GenerateGenericAddress. Deletions remove a node's addresses before the node itself, and the
 * SQL helpers open their own SqlConnection on each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.IO;
using System.ServiceProcess;

using BIG.Database.Classes;
using System.Net.Sockets;
using Enum = BIG.Static.Enum;
using BIG.Static;
using BIG.Shared.Classes;

namespace BIG.Database
{
    public partial class BIGQuery
    {

        #region "Variables Folder Functions"

        /// <summary>
        /// Returns the ID of a folder node with this name under the given parent, and creates the
        /// node when no match exists; 0 means the new node could not be saved. The WHERE clause
        /// keeps to the fixed instance GUID literal and to nodes without an address. It adds a
        /// handle filter only when OldHandle is positive, so the default -1 matches any handle.
        /// </summary>
        public int GetVariablesFolderTreeNodeID(string NodeName, string NodeFullName, int IDPParentNode = 0, int NewHandle = -1, int OldHandle = -1)
        {
            int RetVal = 0;
            List<BIGTreeNodeDB> outList;

            // A parent of 0 or below selects nodes without a parent; IDPParentNode 15, for
            // example, turns this into ID_PARENT_TREENODE=15.
            string strIDPParentNode = "ID_PARENT_TREENODE IS NULL";

            if (IDPParentNode > 0)
            {
                strIDPParentNode = "ID_PARENT_TREENODE=" + IDPParentNode.ToString();
            }

            string strOldHandle = "";
            if (OldHandle > 0)
            {
                strOldHandle = " AND HANDLE = " + OldHandle.ToString();
            }

            // Single quotes in NodeName are doubled so the SQL literal stays intact, so O'Hara
            // becomes O''Hara. A null NodeName concatenates as an empty name.
            if (GetTreeNodesByWhereClause(
                "TREENODES.INSTANCEGUID='" + Conversion.StrToSQL("22222222-2222-2222-2222-222222222222") + "' " +
                "AND ID_ADDRESS IS NULL " +
                "AND " + strIDPParentNode + " " +
                "AND NODE_NAME='" + NodeName?.Replace("'", "''") + "' " +
                strOldHandle, out outList))
            {
                // Only the first match is used. It is saved again with the flag set, and then its
                // ID is returned.
                outList[0].IsVariable = true; //obbligatorio, nelle query da parte di Omnia, non restituisce i valori in base alla data layer
                outList[0].SaveChanges("JALVIRENOmnia");

                RetVal = outList[0].ID;
            }
            else
            {

                // No match was found, so a new node is built with no address, the same parent and
                // the same fixed instance GUID.
                BIGTreeNodeDB newBIGTreeNodeDB = new BIGTreeNodeDB(ref _bigLogger, ConnectionString, traceActive);
                newBIGTreeNodeDB.FromETS = false;
                newBIGTreeNodeDB.NodeName = NodeName;
                newBIGTreeNodeDB.FullName = NodeFullName;
                newBIGTreeNodeDB.IDParentTreeNode = IDPParentNode;
                newBIGTreeNodeDB.IDAddress = 0;

                newBIGTreeNodeDB.InstanceGUID = "22222222-2222-2222-2222-222222222222";
                // The five reserved folder names get their constant handles whatever NewHandle
                // says. Any other name takes NewHandle, which defaults to -1.
                switch (NodeName)
                {
                    case "Scenario":
                        newBIGTreeNodeDB.Handle = (int)Enum.CostantHandle.HandleScenario;
                        break;
                    case "Schedulation":
                        newBIGTreeNodeDB.Handle = (int)Enum.CostantHandle.HandleSchedulation;
                        break;
                    case "API":
                        newBIGTreeNodeDB.Handle = (int)Enum.CostantHandle.HandleAPI;
                        break;
                    case "PeriodEnergies":
                        newBIGTreeNodeDB.Handle = (int)Enum.CostantHandle.HandlePeriodEnergies;
                        break;
                    case "PeriodEnergyGroup":
                        newBIGTreeNodeDB.Handle = (int)Enum.CostantHandle.HandlePeriodEnergyGroup;
                        break;
                    default:
                        newBIGTreeNodeDB.Handle = NewHandle;
                        break;
                }

                //obbligatorio, nelle query da parte di Omnia, non restituisce i valori in base alla data layer
                newBIGTreeNodeDB.IsVariable = true;

                // RetVal stays 0 when the save fails, so callers have to treat 0 as no node.
                if (newBIGTreeNodeDB.SaveChanges("JALVIRENOmnia"))
                {
                    RetVal = newBIGTreeNodeDB.ID;
                }
            }

            return RetVal;
        }

        /// <summary>
        /// Saves one variable address and, when WithNode is set, a tree node that points to it.
        /// InstanceGUID applies only to the address. The node always uses the same fixed GUID
        /// literal as GetVariablesFolderTreeNodeID.
        /// </summary>
        public void CreateVariableAddress(
            string Main,
            string Middle,
            string Lower,
            string Name,
            int IDDeviceKind,
            string InstanceGUID = "11111111-1111-1111-1111-111111111111",
            bool WithNode = false,
            int IDParentTreeNode = 0,
            string ParentTreeNodeName = "",
            bool ReadOnly = true
            )
        {

            BIGAddressDB newBIGAddressDB = new BIGAddressDB(ref _bigLogger, ConnectionString, traceActive);
            newBIGAddressDB.InstanceGUID = InstanceGUID;

            // Lower chooses between a three-part and a two-part address: Main 1, Middle 2 and
            // Lower 3 give 1/2/3, and an empty Lower gives 1/2. A null Lower is not equal to the
            // empty string and String.Join renders it empty, giving 1/2/.
            if (Lower != "")
            {
                newBIGAddressDB.Address = String.Join("/", new string[] { Main, Middle, Lower });
            }
            else
            {
                newBIGAddressDB.Address = String.Join("/", new string[] { Main, Middle });
            }

            newBIGAddressDB.Priority = "Low";
            newBIGAddressDB.Name = Name;
            newBIGAddressDB.IDDeviceKind = IDDeviceKind;
            newBIGAddressDB.ReadOnly = ReadOnly;
            newBIGAddressDB.Active = true;

            //obbligatorio, nelle query da parte di Omnia, non restituisce i valori in base alla data layer
            newBIGAddressDB.IsVariable = true;

            // The node below reads newBIGAddressDB.ID, so the address is saved before the node is
            // built.
            newBIGAddressDB.SaveChanges("", false);

            if (WithNode)
            {
                BIGTreeNodeDB newBIGTreeNodeDB = new BIGTreeNodeDB(ref _bigLogger, ConnectionString, traceActive);
                newBIGTreeNodeDB.FromETS = false;
                newBIGTreeNodeDB.NodeName = Name;
                newBIGTreeNodeDB.IDParentTreeNode = IDParentTreeNode;
                newBIGTreeNodeDB.IDAddress = newBIGAddressDB.ID;
                newBIGTreeNodeDB.InstanceGUID = "22222222-2222-2222-2222-222222222222";
                newBIGTreeNodeDB.Handle = -1;

                //obbligatorio, nelle query da parte di Omnia, non restituisce i valori in base alla data layer
                newBIGTreeNodeDB.IsVariable = true;

                // FullName is the dotted path of parent name and node name: parent Variables and
                // Name Temp give Variables.Temp, and an empty ParentTreeNodeName gives .Temp.
                newBIGTreeNodeDB.FullName = ParentTreeNodeName + "." + Name;

                newBIGTreeNodeDB.SaveChanges("JALVIRENOmnia");

            }
        }

        #endregion

        #region "Functions to create emergency lamps addresses"

        /// <summary>
        /// Creates the four command addresses of one emergency lamp group under ParentTreeNode.
        /// They go on the KNX gateway's instance and share one device kind, looked up by gateway
        /// data format, gateway kind and name. Nothing is created when that device kind is not
        /// found.
        /// </summary>
        private bool GenerateAddressesEmergencyLampGroup (BIGTreeNodeDB ParentTreeNode,  int GroupHandle)
        {
            bool RetVal = false;

            // Whenever a logger is set, ParentTreeNode is dereferenced here, outside the try
            // block, so it must be non-null.
            if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLampGroup: parameters: " +
                "ParentTreeNode id = " + ParentTreeNode.ID.ToString() + ", " +
                "groupHandle = " + GroupHandle.ToString());

            try
            {

                string strFullAddress;
                string strName;
                int letIDDeviceKind;
                List<BIGDeviceKindDB> outDeviceKindList = null;
                BIGGatewayDB outGatewayDB = null;

                // get id gateway 
                GetGatewayByKind(Enum.GatewayKind.KNX, out outGatewayDB);
                // The first matching device kind is used for all four addresses.
                if (GetDeviceKindByWhereClause(" GATEWAYDATAFORMAT = '1.* 1-bit' and GATEWAY_KIND = 10 and name = 'Esegui'", out outDeviceKindList))
                {
                    letIDDeviceKind = outDeviceKindList[0].ID;

                    // Group addresses pad the handle to four digits and differ only in the last
                    // part, 2001 to 2004. GroupHandle 7, for example, gives EMGROUP_0007/0/2001
                    // for the functional test.
                    strFullAddress = "EMGROUP_" + GroupHandle.ToString("0000") + "/" + "0" + "/" + "2001";
                    strName = "Execute_FunctionalTest";

                    // -1 goes where GenerateAddressesEmergencyLamps passes Device.ID, and
                    // GroupHandle goes where it passes a property ID.
                    GenerateGenericAddress (outGatewayDB.InstanceGUID, strFullAddress, strName, letIDDeviceKind, true, -1, ParentTreeNode, GroupHandle, true, false, ""); 

                    strFullAddress = "EMGROUP_" + GroupHandle.ToString("0000") + "/" + "0" + "/" + "2002";
                    strName = "Execute_DurationTest";

                    GenerateGenericAddress (outGatewayDB.InstanceGUID, strFullAddress, strName, letIDDeviceKind, true, -1, ParentTreeNode, GroupHandle, true, false, "");

                    strFullAddress = "EMGROUP_" + GroupHandle.ToString("0000") + "/" + "0" + "/" + "2003"; ;
                    strName = "Execute_PartialDurationTest";

                    GenerateGenericAddress (outGatewayDB.InstanceGUID, strFullAddress, strName, letIDDeviceKind, true, -1, ParentTreeNode, GroupHandle, true, false, "");

                    strFullAddress = "EMGROUP_" + GroupHandle.ToString("0000") + "/" + "0" + "/" + "2004"; ;
                    strName = "Execute_Stop";

                    GenerateGenericAddress(outGatewayDB.InstanceGUID, strFullAddress, strName, letIDDeviceKind, true, -1, ParentTreeNode, GroupHandle, true, false, "");
                }
            }

            catch (Exception ex)
            {
                // A failure in the lookups or the generation is only logged. Addresses created
                // before the failure remain.
                if (_bigLogger != null) _bigLogger.Log(99, this.GetType().Name,
                    "GenerateAddressesEmergencyLampGroup, exception: ", ex.Message);

                RetVal = false;
            }

            return RetVal;
        }

        /// <summary>
        /// Creates one address for each known property of the device's model, under ParentTreeNode
        /// and on the device's own instance GUID. Param1 only affects LightingControl addresses.
        /// </summary>
        private bool GenerateAddressesEmergencyLamps (Enum.DeviceFamily DeviceFamily, BIGTreeNodeDB ParentTreeNode, BIGDeviceDB Device, int Param1)
        {
            bool RetVal = false;
            // Device must be non-null when a logger is set. ParentTreeNode is concatenated through
            // its ToString.
            if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLamps: parameters: " +
                "DeviceFamily = " + DeviceFamily.ToString() + ", " +
                "ParentTreeNode = " + ParentTreeNode + ", " +
                "CustomID = " + Device.CustomID.ToString());

            try
            {

                string strFullAddress;
                string strName;
                List<BIGKnownDeviceProperty> KnownDevicePropertiesList;

                // Properties are looked up by Device.IDMelvetoDevice, and each entry of the
                // resulting list yields one address in the loop below.
                GetPropertyByIDKnownDeviceAndFromDatabank(Device.IDMelvetoDevice, false, out KnownDevicePropertiesList);

                for (int i = 0; i < KnownDevicePropertiesList.Count; i = i + 1)
                {
                    // The address name drops the first underscore-separated segment of the
                    // property description, so DGNS_Lamp_Failure becomes Lamp_Failure. A
                    // description without an underscore gives an empty name, because Skip(1)
                    // leaves nothing to join.
                    strName = string.Join("_", KnownDevicePropertiesList[i].PropertyDescription.Split('_').Skip(1));

                    // LightingControl addresses carry Param1 as the middle part: CustomID 4,
                    // Param1 2 and PropertyID 12 give DGNS_0004/2/12. Any other family gives
                    // GWEM_0004/0/12.
                    if (DeviceFamily == Enum.DeviceFamily.LightingControl)
                    {
                        //DGNS_4/0/0
                        strFullAddress = "DGNS_" + Device.CustomID.ToString("0000") + "/" + Param1.ToString() + "/" + KnownDevicePropertiesList[i].PropertyID.ToString();
                    }
                    else
                    {
                        strFullAddress = "GWEM_" + Device.CustomID.ToString("0000") + "/" + "0" + "/" + KnownDevicePropertiesList[i].PropertyID.ToString(); ;
                    }

                    // Each address gets that property's own device kind, the device's ID and the
                    // property ID.
                    GenerateGenericAddress(Device.InstanceGUID, strFullAddress, strName, KnownDevicePropertiesList[i].IDDeviceKind, true, Device.ID, ParentTreeNode, KnownDevicePropertiesList[i].PropertyID, true, false, ""); 
                }
            }

            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, this.GetType().Name,
                    "GenerateAddressesEmergencyLamps, exception: ", ex.Message);

                RetVal = false;
            }

            return RetVal;
        }

        /// <summary>
        /// Resolves a chain of nodes and creates any level that is missing. The chain runs from the
        /// Variables node to the emergency lamps folder, then the device node and, for
        /// LightingControl, the lamp node. It then applies the requested rename, address rebuild,
        /// delete and create steps. Error holds the message of a failing step while RetVal turns
        /// false; exceptions are only logged.
        /// </summary>
        public bool GenerateNodesAndAddressesEmergencyLamps (Enum.DeviceFamily DeviceFamily,  int DeviceID, int EmergencyLampParam1, string EmergencyLampName, bool Create, bool UpdateName,
            bool UpdateAddresses, bool Delete, int EmergencyLampParam1ToDelete, out string Error)
        {
            bool RetVal = true;
            Error = "";

            try
            {
                BIGDeviceDB outDevice = null;
                BIGTreeNodeDB outTreeNode = null, dgnsLampsTreeNode = null, dgnsTreeNode = null, emergencyLampTreeNode = null, outEmergencyLampToDeleteTreeNode = null;

                if (GetDeviceByID(DeviceID, out outDevice))
                {
                    // The Variables node is searched by its constant handle within the device's
                    // instance GUID, with -1 as parent ID. Without it nothing is created, and the
                    // error names that GUID.
                    if (GetTreeNodeByHandleInstanceGUIParentTreeNodeID((int)Enum.CostantHandle.HandleVariables, outDevice.InstanceGUID, -1, out outTreeNode))
                    {
                        if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLamps : Variables node found (with ID "
                            + outTreeNode.ID.ToString() + ")");

                        // The folder is created on first use with a fixed Italian caption and the
                        // EmergencyLamps handle. Later calls find it by handle, not by caption.
                        if (!GetTreeNodeByIDParentHandle(outTreeNode.ID, (int)Enum.CostantHandle.HandleEmergencyLamps, out dgnsLampsTreeNode))
                        {
                            if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLamps : creation of treenode EmergencyLamps under Variables node...");
                            CreateTreeNode(outTreeNode, -1, "Lampade di emergenza",(int)Enum.CostantHandle.HandleEmergencyLamps, true, out dgnsLampsTreeNode,"", "");
                        }

                        if (dgnsLampsTreeNode != null)
                        {
                            if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLamps : EmergencyLamps node found (with ID "
                                + dgnsLampsTreeNode.ID.ToString() + ")");

                            // Device nodes use the device ID as their handle, so the device node
                            // is found by ID even after its caption changes.
                            if (!GetTreeNodeByIDParentHandle(dgnsLampsTreeNode.ID, DeviceID, out dgnsTreeNode))
                            {
                                if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLamps : creation of treenode Device under EmergencyLamps node...");
                                CreateTreeNode(dgnsLampsTreeNode, -1, outDevice.Description, DeviceID, true, out dgnsTreeNode, "", "");
                            }

                            if (dgnsTreeNode != null)
                            {

                                if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLamps : Device node found (with ID "
                                    + dgnsTreeNode.ID.ToString() + ")");

                                // UpdateName with EmergencyLampParam1 -1 only renames the device
                                // node to the current device description and skips every other
                                // flag.
                                if (UpdateName && EmergencyLampParam1 == -1)
                                {
                                    if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLamps : Updating name of device...");
                                    if (!UpdateTreeNodeName(dgnsTreeNode, outDevice.Description))
                                    {
                                        RetVal = false;
                                        Error = "Error updating treenodename on device node ";
                                    }
                                }
                                else if (DeviceFamily == Enum.DeviceFamily.LightingControl)
                                {
                                    // Lamp nodes use EmergencyLampParam1 as their handle under the
                                    // device node. For LightingControl, any negative value outside
                                    // the rename case above ends in the error branch.
                                    if (EmergencyLampParam1 >= 0)
                                    {
                                        if (!GetTreeNodeByIDParentHandle(dgnsTreeNode.ID, EmergencyLampParam1, out emergencyLampTreeNode))
                                        {
                                            if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLamps : creation of treenode EmergencyLamp under DALI Device node...");
                                            CreateTreeNode(dgnsTreeNode, -1, EmergencyLampName, EmergencyLampParam1, true, out emergencyLampTreeNode,"","");
                                        }


                                        if (emergencyLampTreeNode != null)
                                        {
                                            if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLamps : Emergency lamp node found (with ID "
                                                + emergencyLampTreeNode.ID.ToString() + ")");

                                            // Rebuilding deletes the existing addresses and forces
                                            // Create, so the same call regenerates them from the
                                            // current properties.
                                            if (UpdateAddresses)
                                            {
                                                if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLamps : Updating addresses for emergency lamp under dgnsnode...");
                                                DeleteAddressesUnderTreeNode(emergencyLampTreeNode.ID);
                                                Create = true;
                                            }

                                            // Delete targets a different lamp, found by
                                            // EmergencyLampParam1ToDelete under the same device
                                            // node; its addresses go first, then its node. If that
                                            // lamp node is not found, nothing happens and no error
                                            // is set.
                                            if (Delete)
                                            {
                                                if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLamps : Deleting emergency lamp under dgnsnode with ID " + EmergencyLampParam1ToDelete.ToString());
                                                if (GetTreeNodeByIDParentHandle(dgnsTreeNode.ID, EmergencyLampParam1ToDelete, out outEmergencyLampToDeleteTreeNode))
                                                {
                                                    DeleteAddressesUnderTreeNode(outEmergencyLampToDeleteTreeNode.ID);
                                                    if (!outEmergencyLampToDeleteTreeNode.Delete (currentUserID.ToString()))
                                                    {
                                                        RetVal = false;
                                                        Error = "Error on delete EmergencyLamp under DGNS node ";
                                                    }
                                                }
                                            }

                                            // Create runs after any deletion, so a call with
                                            // UpdateAddresses ends with a fresh set of addresses
                                            // for the current lamp.
                                            if (Create)
                                            {
                                                if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLamps : Creating addresses for emergency lamp under dgnsnode...");
                                                GenerateAddressesEmergencyLamps(DeviceFamily, emergencyLampTreeNode, outDevice, EmergencyLampParam1);
                                            }

                                            // On this path UpdateName renames the lamp node, since
                                            // EmergencyLampParam1 is 0 or above here.
                                            if (UpdateName)
                                            {
                                                if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLamps : Updating name of emergency lamp under dgnsnode...");
                                                if (!UpdateTreeNodeName(emergencyLampTreeNode, EmergencyLampName))
                                                {
                                                    RetVal = false;
                                                    Error = "Error updating treenodename on DGNSEmergencyLamp name ";
                                                }
                                            }

                                        }
                                    }
                                    else
                                    {
                                        RetVal = false;
                                        Error = "Creation, update or delete of the lamp under the dali node is impossible because the specified EmergencyLampParam1 is null";
                                    }
                                }
                                else
                                {

                                    // Other families keep their addresses directly on the device
                                    // node, with no lamp nodes.
                                    if (UpdateAddresses)
                                    {
                                        if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLamps : Updating addresses for emergency lamp under dgnsnode...");
                                        DeleteAddressesUnderTreeNode(dgnsTreeNode.ID);
                                    }

                                    // For these families, addresses are generated on every call
                                    // whatever Create says. With UpdateAddresses the old ones are
                                    // removed just before.
                                    GenerateAddressesEmergencyLamps(DeviceFamily, dgnsTreeNode, outDevice, -1);
                                }
                            }
                        }
                    }
                    else
                    {
                        RetVal = false;
                        Error = "Unable to find variables node with instanceGUID " + outDevice.InstanceGUID;
                    }
                }
                else
                {
                    RetVal = false;
                    Error = "Unable to find device with id " + DeviceID.ToString();
                }
            }

            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, this.GetType().Name,
                    "GenerateAddressesEmergencyLamps, exception: ", ex.Message);

                RetVal = false;
            }

            return RetVal;
        }

        /// <summary>
        /// Makes sure the groups folder and a node for this group exist, the group node named
        /// GroupName with GroupHandle as its handle. It then applies the rename, delete and create
        /// flags in that order. Exceptions are only logged and turn the result false.
        /// </summary>
        public bool GenerateNodesAndAddressesEmergencyLampGroups(string GroupName, int GroupHandle, bool Create, bool UpdateName,
            bool Delete, out string Error)
        {
            bool RetVal = true;
            Error = "";
            BIGTreeNodeDB outTreeNode = null, outDGNSTreeNode = null, TreeNodeEmergencyLampGroup = null;
            BIGGatewayDB letKNXGatewayDB = null;

            try {
                GetGatewayByKind(Enum.GatewayKind.KNX, out letKNXGatewayDB);
                // The groups folder is searched by its constant handle within the KNX gateway's
                // instance GUID.
                if (!GetTreeNodeByHandleInstanceGUIParentTreeNodeID((int)Enum.CostantHandle.HandleEmergencyLampGroups, letKNXGatewayDB.InstanceGUID, -1, out TreeNodeEmergencyLampGroup))
                {
                    if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLampGroups : creation of treenode TreeNodeEmergencyLampGroups under Variables node...");
                    // The Variables node of the gateway instance is looked up first, so the groups
                    // root is created under it.
                    GetTreeNodeByHandleInstanceGUIParentTreeNodeID((int)Enum.CostantHandle.HandleVariables, letKNXGatewayDB.InstanceGUID, -1, out outTreeNode);
                    CreateTreeNode(outTreeNode, -1, "Gruppi lampade di emergenza", (int)Enum.CostantHandle.HandleEmergencyLampGroups, true, out TreeNodeEmergencyLampGroup, "", "");
                }

                if (TreeNodeEmergencyLampGroup != null)
                {
                    // The group node is created even when only UpdateName or Delete is asked for,
                    // since this lookup-or-create step runs first.
                    if (!GetTreeNodeByIDParentHandle(TreeNodeEmergencyLampGroup.ID, GroupHandle, out outDGNSTreeNode))
                    {
                        if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLampGroups : creation of treenode TreeNodeGroup under TreeNodeEmergencyLampGroups...");
                        CreateTreeNode(TreeNodeEmergencyLampGroup, -1, GroupName, GroupHandle, true, out outDGNSTreeNode,"","");
                    }

                    if (outDGNSTreeNode != null)
                    {
                        if (UpdateName)
                        {
                            if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLampGroups : Updating name of group...");
                            if (!UpdateTreeNodeName(outDGNSTreeNode, GroupName))
                            {
                                RetVal = false;
                                Error = "Error updating treenodename on group ";
                            }
                        }

                        // The group's addresses are removed before its node.
                        if (Delete)
                        {
                            if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLampGroups : Deleting nod of emergency lamp group with ID " + GroupHandle.ToString());
                            DeleteAddressesUnderTreeNode(outDGNSTreeNode.ID);
                            if (!outDGNSTreeNode.Delete(currentUserID.ToString()))
                            {
                                RetVal = false;
                                Error = "Error on  delete node of emergency lamp group ";
                            }
                        }

                        // Create makes the four command addresses through
                        // GenerateAddressesEmergencyLampGroup.
                        if (Create)
                        {
                            if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesEmergencyLampGroups : Creating addresses for emergency lamp under dgnsnode...");
                            GenerateAddressesEmergencyLampGroup(outDGNSTreeNode, GroupHandle);
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, this.GetType().Name,
                    "GenerateAddressesEmergencyLampGroups, exception: ", ex.Message);

                RetVal = false;
            }

            finally
            {
                outTreeNode= null;
                outDGNSTreeNode = null;
                TreeNodeEmergencyLampGroup = null;
                letKNXGatewayDB = null;
            }

            return RetVal;

        }


        #endregion

        #region "Functions to create SIP addresses"

        /// <summary>
        /// Creates the Call address for one SIP media entry under ParentTreeNode. Property_5 holds
        /// the gateway instance GUID and Property_1 the SIP number.
        /// </summary>
        public bool GenerateAddressesSIP(BIGTreeNodeDB ParentTreeNode, BIGMediaDB Media)
        {
            bool RetVal = false;

            if (_bigLogger != null) _bigLogger.Log(1, "GenerateAddressesSIP: parameters: " +
                "ParentTreeNode id = " + ParentTreeNode.ID.ToString() + ", " +
                "media ID = " + Media.ID.ToString()); ;

            try
            {

                string strFullAddress;
                string strName;
                int letIDDeviceKind;
                BIGGatewayDB outGwDB = null;
                GetGatewayByInstanceGUID(Media.Property_5, out outGwDB);

                List<BIGDeviceKindDB> outDeviceKindList = null;
                // The device kind is the SIP generic integer kind, and only the first match is
                // used.
                if (GetDeviceKindByWhereClause(" GATEWAY_KIND = " + ((int)Enum.GatewayKind.SIP).ToString() + " and name = 'Generico' and GATEWAYDATAFORMAT = 'Integer'", out outDeviceKindList))
                {
                    letIDDeviceKind = outDeviceKindList[0].ID;

                    //indirizzo SIP call
                    int sipNumber = -1;
                    // A Property_1 that does not parse as an integer, such as empty text, leaves
                    // the media without an address.
                    if (int.TryParse(Media.Property_1, out sipNumber))
                    {

                        // The address text comes from the shared helper, given the SIP number and
                        // the Calling state converted to its integer text.
                        strFullAddress = BIG.Static.BIG.GetSIPAddressFromSIPNumberName(sipNumber, Convert.ToString((int)Enum.VideoSwitchState.Calling));
                        strName = "Call";

                        // The media ID goes where the other generators pass a property ID or a
                        // group handle.
                        GenerateGenericAddress(outGwDB.InstanceGUID, strFullAddress, strName, letIDDeviceKind, false, -1, ParentTreeNode, Media.ID, true, false, "");
                    }
                }
            }

            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, this.GetType().Name,
                    "GenerateAddressesEmergencyLampGroup, exception: ", ex.Message);

                RetVal = false;
            }

            return RetVal;
        }

        #endregion


        /// <summary>
        /// Returns the custom description of a room linked to the address given by instance GUID
        /// and address text. It returns an empty string when no room is linked or the query fails.
        /// </summary>
        public string GetRoomNameFromAddress(string InstanceGUID, string Address)
        {
            string strRet = "";

            SqlConnection sqlConn = new SqlConnection();
            SqlCommand sqlComm;
            SqlDataReader sqlReader = null;

            try
            {
                sqlComm = new SqlCommand();
                sqlConn.ConnectionString = _connectionString;

                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = CommandType.Text;

                sqlConn.Open();

                // TOP(1) without ORDER BY returns an unspecified one of the rooms when an address
                // is linked to several, so the loop below reads at most one row.
                sqlComm.CommandText = "SELECT TOP(1) ENVIRONMENT.CUSTOM_DESCRIPTION FROM ENVIRONMENT " +
                                        "INNER JOIN ENVIRONMENT_ADDRESSES " +
                                            "ON ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                                        "INNER JOIN ADDRESSES " +
                                            "ON ENVIRONMENT_ADDRESSES.ID_ADDRESS = ADDRESSES.ID " +
                                    " WHERE ADDRESSES.INSTANCEGUID = @InstanceGUID AND ADDRESSES.ADDRESS = @Address";
                // Null arguments are sent as empty strings, which match only empty stored values.
                sqlComm.Parameters.AddWithValue("@InstanceGUID", InstanceGUID ?? "");
                sqlComm.Parameters.AddWithValue("@Address", Address ?? "");

                // A timeout of 0 lets the command wait without limit.
                sqlComm.CommandTimeout = 0;

                sqlReader = sqlComm.ExecuteReader();
                if (sqlReader.HasRows == true)
                {

                    while (sqlReader.Read())
                    {
                        // A NULL description comes back as DBNull, whose ToString is empty, so the
                        // result is an empty string.
                        strRet = Convert.ToString(sqlReader["CUSTOM_DESCRIPTION"].ToString());
                    }
                    sqlReader.Close();
                }

                sqlReader.Close();
                sqlConn.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, this.GetType().Name,
                    "GetRoomNameFromAddress (InstanceGUID='" + InstanceGUID + "', Address='" + Address + "'), exception: ", ex.Message);

                strRet = "";
            }

            finally
            {
                // The finally block closes the reader and connection only if they are still open,
                // which covers the exception path; on success both are already closed.
                if (sqlReader != null)
                {
                    if (!sqlReader.IsClosed)
                    {
                        sqlReader.Close();
                    }

                }

                if (sqlConn != null)
                {
                    if (sqlConn.State != ConnectionState.Closed)
                    {
                        sqlConn.Close();
                    }

                }
            }
            return strRet;
        }

        /// <summary>
        /// Copies the mail server settings from the SETTINGS table into one registry value, each
        /// read by NAME and taken from VALUE. Missing settings default to empty text, port 0 and
        /// false flags.
        /// </summary>
        public void UpdateSMTPParamFromDBtoReg ()
        {
            string strServerName = BIG.Static.DB.GetDatabaseParameter(ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_Server", "VALUE", "", true);
            int intPort = BIG.Static.DB.GetDatabaseParameterAsInt (ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_ServerPort", "VALUE", 0, true);
            string strUserAuth = BIG.Static.DB.GetDatabaseParameter(ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_SMTPUser", "VALUE", "", true);
            string strPsw = BIG.Static.DB.GetDatabaseParameter(ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_SMTPPassword", "VALUE", "", true);
            string strSenderEmail = BIG.Static.DB.GetDatabaseParameter(ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_SenderMail", "VALUE", "", true);
            string strSenderName = BIG.Static.DB.GetDatabaseParameter(ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_SenderName", "VALUE", "", true);
            bool boolEnableSSL = BIG.Static.DB.GetDatabaseParameterAsBool(ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_EnableSSL", "VALUE", false, true);
            bool boolEnableTSL = BIG.Static.DB.GetDatabaseParameterAsBool(ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_EnableTSL", "VALUE", false, true);
            // Fields are joined with | in a fixed order: server, port, user, password, sender
            // mail, sender name, SSL, TSL. Booleans print as True or False, as in
            // host|25|user|pw|from|name|True|False.
            BIG.Static.Registry.WriteKeyIntoReg("SOFTWARE\\BIG\\WelbeRia2", "MailServerParameters",
                strServerName + "|" + intPort.ToString() + "|" + strUserAuth + "|" + strPsw + "|" + strSenderEmail + "|" + strSenderName + "|" +
                boolEnableSSL.ToString() + "|" + boolEnableTSL.ToString(), true, null);
        }

        /// <summary>
        /// Writes the gateway event log from lastDate onwards to a semicolon-separated CSV in a new
        /// temporary folder and returns the file path.
        /// </summary>
        public string ExportLogGateways(DateTime lastDate, string PlantName)
        {
            string fileName = "";
            try
            {
                // Each call gets its own GUID-named folder, so two exports cannot collide on the
                // same file name.
                string tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));
                try
                {
                    Directory.CreateDirectory(tempPath);

                    // The file name carries PlantName and the current local time parts without
                    // padding, so 9:05:07 contributes _9_5_7.
                    fileName = Path.Combine(tempPath, "ReportServicesStatus_" + PlantName + "_" +
                        DateTime.Now.Year.ToString() + "_" + DateTime.Now.Month.ToString() + "_" + DateTime.Now.Day.ToString() + "_" +
                        DateTime.Now.Hour.ToString() + "_" + DateTime.Now.Minute.ToString() + "_" + DateTime.Now.Second.ToString() + ".csv");

                    List<string> rows = new List<string>();
                    // The six header columns match the six values joined for each record below.
                    rows.Add(String.Join((';').ToString(), new string[] { "DATA/ORA", "GUID", "GATEWAY", "EVENTO", "STATO ATTUALE (INT)", "STATO ATTUALE" }));

                    SqlConnection sqlConn = new SqlConnection();
                    SqlDataReader sqlReader = null;

                    try {
                        sqlConn.ConnectionString = _connectionString;

                        SqlCommand sqlComm = new SqlCommand()
                        {
                            Connection = sqlConn,
                            CommandType = CommandType.Text
                        };

                        sqlConn.Open();
                        // Rows are ordered by gateway GUID and then by time, so each gateway's
                        // events appear together in chronological order.
                        sqlComm.CommandText = "SELECT * FROM LOG_GATEWAYS WHERE TIMESTAMP >= " + Conversion.DateTimeToSQL(lastDate) + " " +
                           "ORDER BY INSTANCEGUID, TIMESTAMP ASC;";
                        sqlReader = sqlComm.ExecuteReader();

                        if (sqlReader.HasRows == true)
                        {

                            while (sqlReader.Read())
                            {
                                // The inner join already builds the whole semicolon line, and the
                                // outer join over one element returns it unchanged. EVENTKIND and
                                // STATUS appear as enum names, and STATUS also as its raw integer.
                                // An integer with no matching enum member prints as the number.
                                rows.Add(String.Join((';').ToString(), new string[] {
                                String.Join((';').ToString(), new string[] {
                                    sqlReader["TIMESTAMP"].ToString(),
                                    sqlReader["INSTANCEGUID"].ToString(), sqlReader["GATEWAYNAME"].ToString(),
                                    ((Enum.LogGatewayEventKind)Convert.ToInt32(sqlReader["EVENTKIND"].ToString())).ToString(),
                                    Convert.ToInt32(sqlReader["STATUS"].ToString()).ToString(),
                                    ((Enum.GatewayStatus)Convert.ToInt32(sqlReader["STATUS"].ToString())).ToString() }) }));
                            }
                        }

                        sqlReader.Close();
                        sqlConn.Close();
                    }
                    catch (Exception ex)
                    {
                        // A query failure is only logged. The file is still written with the
                        // header and any rows read so far.
                        if (_bigLogger != null)
                        {
                            _bigLogger.Log(99, this.GetType().Name,
                                "ExportLogGateways from date ='" + lastDate.ToString() + "', exception: ", ex.Message);
                        }
                    }

                    finally
                    {
                        if (sqlReader != null)
                        {
                            if (!sqlReader.IsClosed)
                            {
                                sqlReader.Close();
                            }

                        }

                        if (sqlConn != null)
                        {
                            if (sqlConn.State != ConnectionState.Closed)
                            {
                                sqlConn.Close();
                            }

                        }
                    }
                    // The CSV is written after the reader and connection have been closed.
                    File.WriteAllLines(fileName, rows);
                }
                catch (Exception ex)
                {
                }
            }
            catch (Exception ex)
            {

            }
            return fileName;
        }

        /// <summary>
        /// Opens an existing workbook from a fixed path into memory and appends one blank worksheet
        /// per gateway. The returned name is that fixed path.
        /// </summary>
        public  string ExportLogGatewaysWithChart(DateTime lastDate, string PlantName)
        {
            string fileName = "";
            try
            {
                string tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));

                Directory.CreateDirectory(tempPath);

                fileName = "C:\\Users\\jdoe\\Desktop\\Test1.xlsx";

                SqlConnection sqlConn = new SqlConnection();

                //Creating a new document in memory based on the existing one
                byte[] byteArray = File.ReadAllBytes(fileName);
                MemoryStream stream = new MemoryStream();
                stream.Write(byteArray, 0, byteArray.Length);



                try
                {

                    using (DocumentFormat.OpenXml.Packaging.SpreadsheetDocument myWorkbook = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(stream, true))
                    {

                        List<BIGGatewayDB> outList;
                        // One sheet is added for each gateway returned, and none of the sheets
                        // receives data.
                        GetGateways(this._connectionString, out outList);


                        for (int i = 0; i < outList.Count; i = i + 1)
                        {

                            //Add a blank WorksheetPart.
                            DocumentFormat.OpenXml.Packaging.WorksheetPart newWorksheetPart = myWorkbook.WorkbookPart.AddNewPart<DocumentFormat.OpenXml.Packaging.WorksheetPart>();
                            newWorksheetPart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet(new DocumentFormat.OpenXml.Spreadsheet.SheetData());

                            DocumentFormat.OpenXml.Spreadsheet.Sheets sheets = myWorkbook.WorkbookPart.Workbook.GetFirstChild<DocumentFormat.OpenXml.Spreadsheet.Sheets>();
                            string relationshipId = myWorkbook.WorkbookPart.GetIdOfPart(newWorksheetPart);

                            // Get a unique ID for the new sheet.
                            uint sheetId = 1;
                            // Sheet IDs continue from the highest existing one: sheets 1 and 3
                            // make the next ID 4 and its name Sheet4. An empty Sheets list starts
                            // at 1.
                            if (sheets.Elements<DocumentFormat.OpenXml.Spreadsheet.Sheet>().Count() > 0)
                            {
                                sheetId =
                                    sheets.Elements<DocumentFormat.OpenXml.Spreadsheet.Sheet>().Select(s => s.SheetId.Value).Max() + 1;
                            }

                            // Give the new sheet a name.
                            string sheetName = "Sheet" + sheetId;

                            // Append the new worksheet and associate it with the workbook.
                            DocumentFormat.OpenXml.Spreadsheet.Sheet sheet = new DocumentFormat.OpenXml.Spreadsheet.Sheet()
                            {
                                Id = relationshipId,
                                SheetId = sheetId,
                                Name = sheetName
                            };
                            sheets.Append(sheet);
                            // Each new worksheet part is saved on its own, and the workbook's
                            // sheet list is saved once after the loop.
                            newWorksheetPart.Worksheet.Save();
                        }

                        myWorkbook.WorkbookPart.Workbook.Save();

                        myWorkbook.Close();
                    }
                }
                catch (Exception ex)
                {
                }

            }
            catch (Exception ex)
            {

            }
            return fileName;
        }


        /// <summary>
        /// Inserts one event into the gateway log with the server's current time and an empty user
        /// name. It returns false, with the exception message, when opening or executing fails.
        /// </summary>
        public bool InsertIntoLogGateways(string InstanceGUID, string GatewayName, Enum.LogGatewaySuccessFailed SuccessFailed, Enum.LogGatewayEventKind EventKind, Enum.GatewayStatus Status, out string exMessage)
        {
            bool RetVal = true;
            exMessage = "";

            SqlConnection sqlConn = new SqlConnection();
            try
            {
                sqlConn.ConnectionString = _connectionString;
                SqlCommand sqlComm = new SqlCommand();
                sqlComm.CommandTimeout = 0;

                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = CommandType.Text;
                try
                {

                    sqlConn.Open();

                    // Only InstanceGUID and GatewayName are parameters. The enum values are
                    // written inline as integers, and SUCCESSFAILED as quoted True or False text
                    // from the converted success value.
                    sqlComm.CommandText = "INSERT INTO LOG_GATEWAYS(" +
                        "[INSTANCEGUID]," +
                        "[GATEWAYNAME]," +
                        "[SUCCESSFAILED]," +
                        "[EVENTKIND]," +
                        "[TIMESTAMP]," +
                        "[USERNAME], " +
                        "[STATUS])  " +
                    "VALUES(" +
                        "@InstanceGUID, " +
                        "@GatewayName, " +
                        "'" + Conversion.GetBoolFromObjectValue((int)SuccessFailed).ToString() + "', " +
                         (int)EventKind + ", " +
                        "GETDATE()" + ", " +
                        "''" + ", " +
                         (int)Status +
                    ")";
                    // Null texts are stored as empty strings.
                    sqlComm.Parameters.AddWithValue("@InstanceGUID", InstanceGUID ?? "");
                    sqlComm.Parameters.AddWithValue("@GatewayName", GatewayName ?? "");
                    sqlComm.ExecuteNonQuery();

                }
                catch (Exception ex)
                {
                    exMessage = ex.Message;
                    RetVal = false;
                }
            }
            catch (Exception ex)
            {
                exMessage = ex.Message;
                RetVal = false;
            }
            finally
            {
                // Close also runs when Open failed; on a SqlConnection that is already closed it
                // has no effect.
                sqlConn.Close();
            }
            return RetVal;
        }
    }
}
