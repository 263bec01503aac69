/*
 * Deletes the nodes selected in an areas tree from both the database and the tree. The cleanup for
 * each node is chosen by the exact type of the object in its Tag: a room linked to an area, an
 * area, a room of a master zone, a master zone, a master function, or an address or device object
 * of a master function. DeleteNodeTreeAreas drives the work. It calls DeleteAreaNodes for nested
 * areas, and it calls device update helpers that refresh device nodes through the two hashtables
 * passed by ref. Rows are removed through Globals.BigQuery, and records go through their own
 * Delete with the logged-in user's name. Failures are logged and not rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System.Xml.Serialization;




using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Static.Models.BIG;

namespace Melveto.WCS.Package
{
    public static partial class ConfigurationUtilities
    {
        /// <summary>
        /// Handles the whole current selection of TreeAree in one call. The two hashtables are only
        /// handed on to UpdateDeviceinDeviceTree and UpdateAllDeviceinMasterFunction, and this
        /// method never reassigns them. Branches compare the Tag's exact type, so an object of a
        /// derived type matches no branch.
        /// </summary>
        public static void DeleteNodeTreeAreas(TreeList TreeAree, ref BIGHashTable HashNodeDeviceinMFByIDDevice, ref Hashtable DeviceNodeByIDDevice)
        {
            // One try wraps the whole loop. An exception on any node ends the loop and leaves the
            // rest of the selection untouched. Nothing here undoes rows already deleted for
            // earlier nodes.
            try
            {
                // Every branch works on Selection[0], not Selection[i], so each step relies on
                // DeleteNode taking the handled node out of the selection. The loop bound is taken
                // once, before the selection starts to shrink. A branch that deletes no node, such
                // as the non-manual message branches or a room under the master zone, leaves the
                // same node at index 0.
                for (int i = 0, n = TreeAree.Selection.Count; i < n && TreeAree.Selection.Count > 0; i++) // Aree/Ambiti
                {
                    // A room whose parent is an area. Only the link between the two is removed,
                    // and the room record and its other links are kept. ParentNode is read without
                    // a null check, so a room at the tree root throws and ends the loop through
                    // the catch.
                    if (TreeAree.Selection[0].Tag.GetType() == typeof(BIGEnvironmentDB) && TreeAree.Selection[0].ParentNode.Tag.GetType() == typeof(BIGAreaDB))
                    {
                        // For example, room 12 under area 3 gives the where clause
                        // ID_ENVIRONMENT=12 AND ID_AREA=3.
                        Globals.BigQuery.DeleteRequest("ENVIRONMENT_AREA", "ID_ENVIRONMENT=" + ((BIGEnvironmentDB)TreeAree.Selection[0].Tag).ID + " AND ID_AREA=" + ((BIGAreaDB)TreeAree.Selection[0].ParentNode.Tag).ID);
                        TreeAree.DeleteNode(TreeAree.Selection[0]);
                    }
                    else if (TreeAree.Selection[0].Tag.GetType() == typeof(BIGAreaDB))
                    {
                        // Runs before DeleteNode so the area's child nodes can still be walked to
                        // find nested areas.
                        DeleteAreaNodes(TreeAree.Selection[0]);
                        // Removes the area node and its whole subtree from the tree, including
                        // non-area children whose records DeleteAreaNodes leaves alone.
                        TreeAree.DeleteNode(TreeAree.Selection[0]);
                    }
                    else if (TreeAree.Selection[0].Tag.GetType() == typeof(BIGEnvironmentDB) && TreeAree.Selection[0].ParentNode.Tag.GetType() == typeof(string) && TreeAree.Selection[0].ParentNode.Tag.ToString() == "RootMasterEnvironment")
                    {
                        // A room under the string-tagged RootMasterEnvironment node of a master
                        // zone. The steps below remove that room's manual master function data for
                        // the zone, then the room's link to the zone.
                        int IDEnvironment = ((BIGEnvironmentDB)TreeAree.Selection[0].Tag).ID;
                        // Expects the chain room, then RootMasterEnvironment node, then master
                        // zone node. A grandparent with any other Tag type throws
                        // InvalidCastException, which the catch below logs.
                        int IDMasterZone = ((BIGMasterZoneDB)TreeAree.Selection[0].ParentNode.ParentNode.Tag).ID;

                        // Eliminazione MasterFunctionsDefaults per le manuali
                        Globals.BigQuery.ExecuteNonQueryRequest(
                            string.Format(@"
                            DELETE MASTERFUNCTION_DEFAULTS
                            WHERE ID_MASTERFUNCTION IN (
                                SELECT ID_MASTERFUNCTION 
                                FROM MASTERFUNCTION_OBJECTS 
                                WHERE 
                                    ID_MASTERFUNCTION IN (
                                        SELECT ID_MASTERFUNCTION 
                                        FROM MASTERZONE_FUNCTION 
                                        WHERE ID_MASTERZONE = {0}
                                    ) AND ID_MASTERFUNCTION IN (
                                        SELECT ID 
                                        FROM MASTER_FUNCTIONS 
                                        WHERE KIND = {1}
                                    ) AND (
                                        (
                                            ID_ADDRESS > 0 AND 
                                            ID_ADDRESS IN (
                                                SELECT ID_ADDRESS 
                                                FROM ENVIRONMENT_ADDRESSES 
                                                WHERE ID_ENVIRONMENT = {2}
                                            )
                                        ) OR (
                                            ID_DEVICE > 0 AND 
                                            ID_DEVICE IN (
                                                SELECT ID_DEVICE 
                                                FROM ENVIRONMENT_DEVICES 
                                                WHERE ID_ENVIRONMENT = {3}
                                            )
                                        )
                                    )
                            );",
                            (int)IDMasterZone,
                            (int)MasterFunctionKind.Manual,
                            (int)IDEnvironment,
                            (int)IDEnvironment), (int)30);

                        // Removes only the object rows of those manual functions that point at an
                        // address or device of the room, so objects elsewhere keep their function
                        // alive. A column holding 0 or less never matches through that column.
                        Globals.BigQuery.ExecuteNonQueryRequest("DELETE MASTERFUNCTION_OBJECTS WHERE ID_MASTERFUNCTION IN (SELECT ID_MASTERFUNCTION FROM MASTERZONE_FUNCTION WHERE ID_MASTERZONE=" + IDMasterZone + ") AND ID_MASTERFUNCTION IN (SELECT ID FROM MASTER_FUNCTIONS WHERE KIND=" + (int)MasterFunctionKind.Manual + ") AND ((ID_ADDRESS > 0 AND ID_ADDRESS IN (SELECT ID_ADDRESS FROM ENVIRONMENT_ADDRESSES WHERE ID_ENVIRONMENT=" + IDEnvironment + ")) OR (ID_DEVICE > 0 AND ID_DEVICE IN (SELECT ID_DEVICE FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=" + IDEnvironment + ")));", 30);
                        // Then removes the zone's manual functions left with no objects. The LEFT
                        // OUTER JOIN keeps functions that have no object row, and COUNT over the
                        // object ID counts only real matches. A function whose two objects were
                        // both in the room has a count of 0 after the step above and is deleted.
                        // One with a third object elsewhere has a count of 1 and stays.
                        Globals.BigQuery.ExecuteNonQueryRequest("DELETE MASTER_FUNCTIONS WHERE ID IN (SELECT MASTER_FUNCTIONS.ID FROM MASTER_FUNCTIONS LEFT OUTER JOIN MASTERFUNCTION_OBJECTS ON MASTERFUNCTION_OBJECTS.ID_MASTERFUNCTION=MASTER_FUNCTIONS.ID WHERE KIND=" + (int)MasterFunctionKind.Manual + " AND MASTER_FUNCTIONS.ID IN (SELECT ID_MASTERFUNCTION  FROM MASTERZONE_FUNCTION WHERE ID_MASTERZONE=" + IDMasterZone + ") GROUP BY MASTER_FUNCTIONS.ID HAVING COUNT(MASTERFUNCTION_OBJECTS.ID) = 0);", 30);
                        // Last, unlinks the room from the zone; the room record itself is kept.
                        Globals.BigQuery.DeleteRequest("MASTERZONE_ENVIRONMENT", "ID_ENVIRONMENT=" + IDEnvironment + " AND ID_MASTERZONE=" + IDMasterZone);

                        // Per cancellare le associaizoni WCS_SATEBOX_MASTER con le MF non piu' esistenti
                        string whereClause = "ID_MASTER_FUNCTION NOT IN (SELECT ID FROM [MASTER_FUNCTIONS]) AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE=" + IDMasterZone + ")";
                        // Runs after the MASTER_FUNCTIONS delete so the functions just removed
                        // count as missing. The same clause, limited to this zone's custom
                        // interfaces, is applied to each of the four statebox tables.
                        Globals.BigQuery.DeleteRequest("WCS_THERMOSTAT_STATEBOX_MASTER", whereClause);
                        Globals.BigQuery.DeleteRequest("WCS_DALIGATEWAY_STATEBOX_MASTER", whereClause);
                        Globals.BigQuery.DeleteRequest("WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER", whereClause);
                        Globals.BigQuery.DeleteRequest("WCS_STATEBOX_MASTER", whereClause);
                        // The node stays selected: the caller then rebuilds the whole areas tree.
                    }
                    else if (TreeAree.Selection[0].Tag.GetType() == typeof(BIGMasterZoneDB)) // MasterZona
                    {
                        // Master zone. Every master function linked to it is unlinked, and its
                        // statebox rows for this zone are removed. Manual functions are then
                        // deleted outright, while the others keep their record.
                        BIGMasterZoneDB theMasterZone = (BIGMasterZoneDB)TreeAree.Selection[0].Tag;

                        // Rimuovo tutte le MF dalla Zona Master
                        List<BIGMasterFunctionDB> BIGMasterFunctions = new List<BIGMasterFunctionDB>();
                        // If the lookup returns false, the function cleanup is skipped, but the
                        // node and the zone record are still deleted below.
                        if (Globals.BigQuery.GetMasterFunctionsByIDMasterZone(theMasterZone.ID, out BIGMasterFunctions))
                        {
                            for (int j = 0; j < BIGMasterFunctions.Count; j++)
                            {
                                Globals.BigQuery.DeleteRequest("MASTERZONE_FUNCTION", "ID_MASTERFUNCTION=" + ((BIGMasterFunctionDB)BIGMasterFunctions[j]).ID + " AND ID_MASTERZONE=" + ((BIGMasterZoneDB)theMasterZone).ID);

                                // The statebox table is picked by the function's device ID.
                                // Thermostat or Dimmer2Fold rows go to the thermostat table and
                                // the DALI gateway to its own table. Any of the eight blind or
                                // shutter actuator IDs go to the blind table, and every other ID
                                // goes to WCS_STATEBOX_MASTER.
                                if (BIGMasterFunctions[j].IDMelvetoDevice == Globals.IDMelvetoThermostatDevice || BIGMasterFunctions[j].IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
                                {
                                    // Only rows tied to custom interfaces of this zone are
                                    // removed; the same function's rows for other zones stay.
                                    Globals.BigQuery.DeleteRequest("WCS_THERMOSTAT_STATEBOX_MASTER", "ID_MASTER_FUNCTION=" + BIGMasterFunctions[j].ID + " AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE=" + theMasterZone.ID + ")");
                                }
                                else if (BIGMasterFunctions[j].IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice)
                                {
                                    Globals.BigQuery.DeleteRequest("WCS_DALIGATEWAY_STATEBOX_MASTER", "ID_MASTER_FUNCTION=" + BIGMasterFunctions[j].ID + " AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE=" + theMasterZone.ID + ")");
                                }
                                else if (BIGMasterFunctions[j].IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuatorDevice ||
                                    BIGMasterFunctions[j].IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator2Device ||
                                    BIGMasterFunctions[j].IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDevice ||
                                    BIGMasterFunctions[j].IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV2 ||
                                    BIGMasterFunctions[j].IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV3 ||
                                    BIGMasterFunctions[j].IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDevice ||
                                    BIGMasterFunctions[j].IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV2 ||
                                    BIGMasterFunctions[j].IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV3)
                                {
                                    Globals.BigQuery.DeleteRequest("WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER", "ID_MASTER_FUNCTION=" + BIGMasterFunctions[j].ID + " AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE=" + theMasterZone.ID + ")");
                                }
                                else
                                {
                                    Globals.BigQuery.DeleteRequest("WCS_STATEBOX_MASTER", "ID_MASTER_FUNCTION=" + BIGMasterFunctions[j].ID + " AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE=" + theMasterZone.ID + ")");
                                }

                                // Cancello la mastefunction solo se è commissionato con riferimento alle zone, quella visibile nel Catalogo e non anche quella nela Bacheca.
                                if (BIGMasterFunctions[j].Kind == MasterFunctionKind.Manual)
                                {
                                    // Devices that use this function as their default are reset to
                                    // 0, saved and refreshed in both device views first, so none
                                    // is left pointing at a deleted function.
                                    List<BIGDeviceDB> BIGDevices = new List<BIGDeviceDB>();
                                    if (Globals.BigQuery.GetDevicesByWhereClause("ID_MASTERFUNCTIONDEFAULT=" + BIGMasterFunctions[j].ID, out BIGDevices))
                                    {
                                        for (int i3 = 0; i3 < BIGDevices.Count; i3++)
                                        {
                                            BIGDevices[i3].IDMasterFunctionDefault = 0;
                                            BIGDevices[i3].SaveChanges(Globals.CurrentUserLogged.Username);

                                            UpdateDeviceinDeviceTree(BIGDevices[i3], ref DeviceNodeByIDDevice);
                                            UpdateAllDeviceinMasterFunction(BIGDevices[i3], ref HashNodeDeviceinMFByIDDevice);
                                        }
                                    }
                                    // Defaults and object rows are deleted before the function
                                    // record itself.
                                    Globals.BigQuery.DeleteRequest("MASTERFUNCTION_DEFAULTS", "ID_MASTERFUNCTION=" + BIGMasterFunctions[j].ID);
                                    Globals.BigQuery.DeleteRequest("MASTERFUNCTION_OBJECTS", "ID_MASTERFUNCTION=" + BIGMasterFunctions[j].ID);
                                    BIGMasterFunctions[j].Delete(Globals.CurrentUserLogged.Username);
                                }
                            }
                        }
                        // The tree node is removed first, then the zone record.
                        TreeAree.DeleteNode(TreeAree.Selection[0]);
                        theMasterZone.Delete(Globals.CurrentUserLogged.Username);
                    }
                    else if (TreeAree.Selection[0].Tag.GetType() == typeof(BIGMasterFunctionDB)) // MasterFunzioni
                    {
                        // Master function node. Its zone is read two levels up, so the function
                        // sits under an intermediate node of the zone node; any other Tag there
                        // throws and is logged below.
                        BIGMasterZoneDB theMasterZone = (BIGMasterZoneDB)TreeAree.Selection[0].ParentNode.ParentNode.Tag;
                        BIGMasterFunctionDB theMasterFunction = (BIGMasterFunctionDB)TreeAree.Selection[0].Tag;
                        Globals.BigQuery.DeleteRequest("MASTERZONE_FUNCTION", "ID_MASTERFUNCTION=" + theMasterFunction.ID + " AND ID_MASTERZONE=" + theMasterZone.ID);
                        // In this branch only the thermostat ID uses the thermostat table, and the
                        // DALI gateway and Dimmer2Fold IDs use the DALI gateway table.
                        if (theMasterFunction.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
                        {
                            Globals.BigQuery.DeleteRequest("WCS_THERMOSTAT_STATEBOX_MASTER", "ID_MASTER_FUNCTION=" + theMasterFunction.ID + " AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE=" + theMasterZone.ID + ")");
                        }
                        else if (theMasterFunction.IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice ||
                                theMasterFunction.IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
                        {
                            Globals.BigQuery.DeleteRequest("WCS_DALIGATEWAY_STATEBOX_MASTER", "ID_MASTER_FUNCTION=" + theMasterFunction.ID + " AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE=" + theMasterZone.ID + ")");
                        }
                        else if (theMasterFunction.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuatorDevice ||
                                theMasterFunction.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator2Device ||
                                theMasterFunction.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDevice ||
                                theMasterFunction.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV2 ||
                                theMasterFunction.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV3 ||
                                theMasterFunction.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDevice ||
                                theMasterFunction.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV2 ||
                                theMasterFunction.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV3)
                        {
                            Globals.BigQuery.DeleteRequest("WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER", "ID_MASTER_FUNCTION=" + theMasterFunction.ID + " AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE=" + theMasterZone.ID + ")");
                        }
                        else
                        {
                            Globals.BigQuery.DeleteRequest("WCS_STATEBOX_MASTER", "ID_MASTER_FUNCTION=" + theMasterFunction.ID + " AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE=" + theMasterZone.ID + ")");
                        }

                        // Cancello la mastefunction solo se è commissionato con riferimento alle zone, quella visibile nel Catalogo e non anche quella nela Bacheca.
                        if (theMasterFunction.Kind == MasterFunctionKind.Manual)
                        {
                            // Same manual-only cleanup as in the zone branch: reset the default
                            // devices, then delete the defaults, the objects and the function
                            // record.
                            List<BIGDeviceDB> BIGDevices = new List<BIGDeviceDB>();
                            if (Globals.BigQuery.GetDevicesByWhereClause("ID_MASTERFUNCTIONDEFAULT=" + theMasterFunction.ID, out BIGDevices))
                            {
                                for (int i3 = 0; i3 < BIGDevices.Count; i3++)
                                {
                                    BIGDevices[i3].IDMasterFunctionDefault = 0;
                                    BIGDevices[i3].SaveChanges(Globals.CurrentUserLogged.Username);

                                    UpdateDeviceinDeviceTree(BIGDevices[i3], ref DeviceNodeByIDDevice);
                                    UpdateAllDeviceinMasterFunction(BIGDevices[i3], ref HashNodeDeviceinMFByIDDevice);
                                }
                            }
                            Globals.BigQuery.DeleteRequest("MASTERFUNCTION_DEFAULTS", "ID_MASTERFUNCTION=" + theMasterFunction.ID);
                            Globals.BigQuery.DeleteRequest("MASTERFUNCTION_OBJECTS", "ID_MASTERFUNCTION=" + theMasterFunction.ID);
                            theMasterFunction.Delete(Globals.CurrentUserLogged.Username);
                        }
                        // The node is removed whether or not the function is manual; a non-manual
                        // function is only unlinked from this zone and keeps its record.
                        TreeAree.DeleteNode(TreeAree.Selection[0]);
                    }
                    else if (TreeAree.Selection[0].Tag.GetType() == typeof(BIGAddressDB)) // Indirizzo
                    {
                        // Address node under a master function. Only manual functions allow
                        // removing an object. Otherwise a message is shown, nothing is deleted and
                        // the same node stays at Selection[0].
                        BIGAddressDB theAddress = (BIGAddressDB)TreeAree.Selection[0].Tag;
                        BIGMasterFunctionDB theMasterFunction = (BIGMasterFunctionDB)TreeAree.Selection[0].ParentNode.Tag;
                        if (theMasterFunction.Kind == MasterFunctionKind.Manual)
                        {
                            // A count of 1 means this address is the function's only child node,
                            // so removing it leaves the function empty.
                            if (TreeAree.Selection[0].ParentNode.Nodes.Count == 1) // E' l'ultimo indirizzo del master di funzioni, lo posso eliminare. Mi chiede Tu vuoi eliminare l'intero Master di Funzioni visto che è l'ultimo rimasto?
                            {
                                Globals.BigQuery.DeleteRequest("MASTERFUNCTION_OBJECTS", "ID_MASTERFUNCTION=" + theMasterFunction.ID + " AND ID_ADDRESS=" + theAddress.ID);
                                // Saved before DeleteNode, because Selection[0] refers to a
                                // different node once this one is removed.
                                TreeListNode theMasterFunctionNode = TreeAree.Selection[0].ParentNode;
                                TreeAree.DeleteNode(TreeAree.Selection[0]);
                                // Answering No keeps the function record, its zone link and its
                                // defaults, now with no object row for this address.
                                if (MessageBox.Show(MultiLang.ml.ml_string(675, "E' stato eliminato l'ultimo oggetto del Master di Funzioni ") + theMasterFunction.Name + MultiLang.ml.ml_string(676, "\r\nEliminare l'intero Master di Funzioni?"), MultiLang.ml.ml_string(677, "Eliminazione Master di Funzioni"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                                {
                                    // Runs after DeleteNode, so the master function node saved
                                    // before that delete is used to reach the master zone.
                                    BIGMasterZoneDB theMasterZone = (BIGMasterZoneDB)theMasterFunctionNode.ParentNode.Tag;
                                    Globals.BigQuery.DeleteRequest("MASTERZONE_FUNCTION", "ID_MASTERFUNCTION=" + theMasterFunction.ID + " AND ID_MASTERZONE=" + theMasterZone.ID);
                                    Globals.BigQuery.DeleteRequest("MASTERFUNCTION_DEFAULTS", "ID_MASTERFUNCTION=" + theMasterFunction.ID);
                                    theMasterFunction.Delete(Globals.CurrentUserLogged.Username);
                                    // Deletes the master function node saved before the earlier
                                    // DeleteNode.
                                    TreeAree.DeleteNode(theMasterFunctionNode);
                                }
                            }
                            else
                            {
                                // Other child nodes remain, so only this address's object row and
                                // node are removed.
                                Globals.BigQuery.DeleteRequest("MASTERFUNCTION_OBJECTS", "ID_MASTERFUNCTION=" + theMasterFunction.ID + " AND ID_ADDRESS=" + theAddress.ID);
                                TreeAree.DeleteNode(TreeAree.Selection[0]);
                            }
                        }
                        else
                        {
                            MessageBox.Show(MultiLang.ml.ml_string(678, "Non è possibile eliminare oggetti da un Master di Funzioni Manuale"));
                        }
                    }
                    else if (TreeAree.Selection[0].Tag.GetType() == typeof(BIGDeviceDB)) // Dispositivo
                    {
                        // Device node under a master function. It follows the same rules as an
                        // address, and it also resets the device's default function when that
                        // default is this function.
                        BIGMasterFunctionDB theMasterFunction = (BIGMasterFunctionDB)TreeAree.Selection[0].ParentNode.Tag;
                        if (theMasterFunction.Kind == MasterFunctionKind.Manual)
                        {
                            BIGDeviceDB theDevice = (BIGDeviceDB)TreeAree.Selection[0].Tag;
                            Globals.BigQuery.DeleteRequest("MASTERFUNCTION_OBJECTS", "ID_MASTERFUNCTION=" + theMasterFunction.ID + " AND ID_DEVICE=" + theDevice.ID);
                            // Only a device whose default is this function is changed; a device
                            // that defaults to another function is left as it is.
                            if (theDevice.IDMasterFunctionDefault == theMasterFunction.ID)
                            {
                                theDevice.IDMasterFunctionDefault = 0;
                                theDevice.SaveChanges(Globals.CurrentUserLogged.Username);

                                UpdateDeviceinDeviceTree(theDevice, ref DeviceNodeByIDDevice);
                                UpdateAllDeviceinMasterFunction(theDevice, ref HashNodeDeviceinMFByIDDevice);
                            }
                            
                            // A count of 1 means the device was the function's last child node in
                            // the tree.
                            if (TreeAree.Selection[0].ParentNode.Nodes.Count == 1) // E' l'ultimo dispositivo del master di funzioni, lo posso eliminare. Mi chiede Tu vuoi eliminare l'intero Master di Funzioni visto che è l'ultimo rimasto?
                            {
                                TreeListNode theMasterFunctionNode = TreeAree.Selection[0].ParentNode;
                                TreeAree.DeleteNode(TreeAree.Selection[0]);
                                if (MessageBox.Show(MultiLang.ml.ml_string(675, "E' stato eliminato l'ultimo oggetto del Master di Funzioni ") + theMasterFunction.Name + MultiLang.ml.ml_string(676, "\r\nEliminare l'intero Master di Funzioni?"), MultiLang.ml.ml_string(677, "Eliminazione Master di Funzioni"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                                {
                                    // Like the address branch, this uses the master function node
                                    // saved before the device node was deleted.
                                    BIGMasterZoneDB theMasterZone = (BIGMasterZoneDB)theMasterFunctionNode.ParentNode.Tag;

                                    // Resets every device whose default is still this function.
                                    // Here only the master function views are refreshed for them.
                                    List<BIGDeviceDB> BIGDevices = new List<BIGDeviceDB>();
                                    if (Globals.BigQuery.GetDevicesByWhereClause("ID_MASTERFUNCTIONDEFAULT=" + theMasterFunction.ID, out BIGDevices))
                                    {
                                        for (int i3 = 0; i3 < BIGDevices.Count; i3++)
                                        {
                                            BIGDevices[i3].IDMasterFunctionDefault = 0;
                                            BIGDevices[i3].SaveChanges(Globals.CurrentUserLogged.Username);
                                            UpdateAllDeviceinMasterFunction(BIGDevices[i3], ref HashNodeDeviceinMFByIDDevice);
                                        }
                                    }

                                    Globals.BigQuery.DeleteRequest("MASTERZONE_FUNCTION", "ID_MASTERFUNCTION=" + theMasterFunction.ID + " AND ID_MASTERZONE=" + theMasterZone.ID);
                                    Globals.BigQuery.DeleteRequest("MASTERFUNCTION_DEFAULTS", "ID_MASTERFUNCTION=" + theMasterFunction.ID);
                                    TreeAree.DeleteNode(theMasterFunctionNode);

                                    theMasterFunction.Delete(Globals.CurrentUserLogged.Username);
                                }
                            }
                            else { TreeAree.DeleteNode(TreeAree.Selection[0]); }
                        }
                        else
                        {
                            // Reached for non-manual functions: the message is shown, nothing is
                            // deleted and the device stays at Selection[0].
                            MessageBox.Show(MultiLang.ml.ml_string(678, "Non è possibile eliminare oggetti da un Master di Funzioni Manuale"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The null-conditional call means that when there is no logger the failure is
                // dropped silently.
                Globals.BigLogger?.LogException(ex, _className, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Deletes the records of an area and of every area nested under it, depth first, so
        /// children go before their parent. For A containing B containing C, the order is C, B, A.
        /// It touches records only; the caller's DeleteNode removes the tree nodes.
        /// </summary>
        private static void DeleteAreaNodes(TreeListNode Node)
        {
            try
            {
                int i = 0;
                BIGAreaDB theArea = (BIGAreaDB)Node.Tag;
                if (Node.Nodes.Count > 0)
                {
                    for (; i < Node.Nodes.Count; i++)
                    {
                        // Only child nodes tagged as areas recurse. Other children, such as rooms,
                        // are skipped and their records kept.
                        if (Node.Nodes[i].Tag.GetType() == typeof(BIGAreaDB))
                        {
                            // Each recursive call has its own try, so a failure in one child area
                            // is logged there and the walk goes on with its siblings and then the
                            // parent.
                            DeleteAreaNodes(Node.Nodes[i]);
                        }
                    }
                }
                // Reached after all child areas have been handled, so the parent record is always
                // deleted last.
                theArea.Delete(Globals.CurrentUserLogged.Username);
            }
            catch (Exception ex)
            {
                // A failure here returns normally to the caller, which still goes on to remove the
                // area node from the tree.
                Globals.BigLogger?.LogException(ex, _className, MethodBase.GetCurrentMethod().Name);
            }
        }

    }
}
