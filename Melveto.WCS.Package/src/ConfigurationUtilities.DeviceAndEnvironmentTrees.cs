/*
 * Fills two DevExpress TreeList controls from the database: one with known device types and their
 * installed devices, one with environments, customized environments and manual master functions.
 * Each node it creates is also recorded in a caller-supplied lookup table keyed by database ID, so
 * other code can reach a node directly. Both methods read shared state in Globals, such as the
 * query object, the current gateway instance GUIDs, the access-control interface flags and the
 * selected device. Nodes and table entries are appended without clearing anything first. After
 * each item both methods call Application.DoEvents, and any exception is logged through
 * Globals.BigLogger, with whatever was built so far left in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using BIG.Database.Classes;
using BIG.Static.Enum;
using BIG.Static.Models.BIG;

namespace Melveto.WCS.Package
{
    public static partial class ConfigurationUtilities
    {
        /// <summary>
        /// Builds a two-level device tree. Each accepted known device type gets a top-level node
        /// tagged with its BIGKnownDeviceDB. Under it, each installed device gets a node tagged
        /// with its BIGDeviceDB and stored in DeviceNodeByIDDevice under the device ID.
        /// DeviceFamily.All lists every family and also admits user-defined types; any other value
        /// keeps only types of that family. The tree and the table are only appended to, so the
        /// caller supplies empty ones.
        /// </summary>
        public static void LoadTreeDevices(TreeList TreeDispositivi, DeviceFamily DeviceFamily, ref Hashtable DeviceNodeByIDDevice, bool IgnoreByMeDevices = false)
        {
            try
            {
                // Only a holder for the out argument of the device query; each query call replaces
                // its contents.
                List<BIGDeviceDB> ListaDispositivi = new List<BIGDeviceDB>();
                TreeListNode ParentNode;
                // Image index given to every device node of the current type. It is set in the
                // branch chain below and is not reset between types.
                int DeviceImageIndex = -1;
                // Becomes true once the first user-defined ambient type has created the shared
                // generic-thermostat root, so later ambient types add no second root.
                bool firstAmbientDevice = false;
                // Known types are visited by index in the order the query object returns them.
                // That order matters, because some types below look up another type's root node,
                // which must already be in the tree.
                for (int i = 0; i < Globals.BigQuery.KnownDeviceCount(); i++)
                {
                    BIGKnownDeviceDB KnownDevice = Globals.BigQuery.GetKnownDevice(i);
                    // Logs the ID and description of every known type, whether or not it passes
                    // the filters below.
                    Globals.BigLogger?.LogInfo(string.Format("{0} -> {1}", KnownDevice.ID, KnownDevice.DeviceDescription), _className, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // A type is listed only if it is a Melveto type, belongs to a lock system
                    // whose interface is active, or is a ByMe type while IgnoreByMeDevices is
                    // false.
                    if (KnownDevice.ManufacturerSystem == ManufacturerSystem.Melveto ||
                        (Globals.CISA_AccessControlInterfaceActive && KnownDevice.ManufacturerSystem == ManufacturerSystem.CISA) ||
                        (Globals.AssaAbloy_AccessControlInterfaceActive && KnownDevice.ManufacturerSystem == ManufacturerSystem.AssaAbloy) ||
                        (Globals.Salto_AccessControlInterfaceActive && KnownDevice.ManufacturerSystem == ManufacturerSystem.Salto) ||
                        (!IgnoreByMeDevices && KnownDevice.ManufacturerSystem == ManufacturerSystem.Melveto_ByMe))
                    {
                        // Second filter: the family must match, or All must have been requested.
                        // The type must also be access control, thermostat, dimmer or BSA as
                        // WCSDeviceManager decides, or be user-defined while all families are
                        // listed.
                        if ((DeviceFamily == DeviceFamily.All || DeviceFamily == KnownDevice.DeviceFamily) &&
                            (WCSDeviceManager.DeviceIsAccessControl(KnownDevice.ID, true) ||
                            WCSDeviceManager.DeviceIsThermostat(KnownDevice.ID, true) ||
                            WCSDeviceManager.DeviceIsDimmer(KnownDevice.ID, true) ||
                            WCSDeviceManager.DeviceIsBSA(KnownDevice.ID, true) ||
                            (KnownDevice.UserDefined && DeviceFamily == DeviceFamily.All)
                            ))
                        {
                            // Set only for user-defined types outside the ambient family; such a
                            // type gets neither a root node nor devices.
                            bool skipDevice = false;
                            // Each branch in this chain creates the type's root node in the same
                            // way. It appends a top-level node with no parent (-1), which then
                            // becomes Nodes.LastNode. It tags that node with the known type and
                            // sets the translated caption and state image. It also keeps that
                            // image for the device nodes appended below.
                            if (KnownDevice.ID == Globals.IDMelvetoReaderDevice)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceNewCardReader);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoAccessReader;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoAccessReader;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoReaderTouchDevice)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceNewCardReaderTouch);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoAccessReaderTouch;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoAccessReaderTouch;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoHolderDevice)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceNewCardHolder);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoAccessHolder;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoAccessHolder;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoThermostatDevice)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceNewThermostat);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoDoubleThermostat;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoDoubleThermostat;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoDoubleThermostatDevice)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceDoubleThermostat);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoDoubleThermostat;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoDoubleThermostat;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoByMeThermostat)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceThermostatByMe);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoDoubleThermostat;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoDoubleThermostat;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoThermostatTouchDevice21814)
                            {
                                // This type gets no root of its own. Only its image is set here,
                                // and its devices are placed under the touch thermostat root found
                                // further down.
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoThermostatTouch;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoThermostatDevice02972)
                            {
                                // Likewise no root: devices of this type go under the double
                                // thermostat root, using the double thermostat image.
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoDoubleThermostat;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoThermostatTouchDevice)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceThermostatTouch);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoThermostatTouch;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoThermostatTouch;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoDALIGatewayDevice)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceDALIGateway8Channel);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoDALIGateway;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoDALIGateway;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoDimmer2Fold)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceDimmer2Fold);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoDimmer;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoDimmer;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoByMeDimmer)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceDimmerByMe);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoDimmer;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoDimmer;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoByMeBlindShutterActuator)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceBlindShutterActuatorByMe);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoBlindShutterActuator;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoBlindShutterActuator;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoBlindShutterActuatorDevice)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceBlindShutterActuator8Channel);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoBlindShutterActuator;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoBlindShutterActuator;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoBlindShutterActuator2Device)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceBlindShutterActuator2Channel);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoBlindShutterActuator;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoBlindShutterActuator;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoBlindShutterActuator4ButtonsDevice)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceBlindShutterActuator4Buttons);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoBlindShutterActuator;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoBlindShutterActuator;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoBlindShutterActuator6ButtonsDevice)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceBlindShutterActuator6Buttons);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoBlindShutterActuator;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoBlindShutterActuator;
                            }
                            else if (KnownDevice.ID == Globals.IDMelvetoHolderStandAloneDevice)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceStandAloneCardHolder);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoAccessHolderStandalone;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoAccessHolderStandalone;
                            }
                            else if (KnownDevice.ID == Globals.IDCISALock)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceLockCISA);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.CISALock;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.CISALock;
                            }
                            else if (KnownDevice.ID == Globals.IDAssaAbloyLock)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceLockAssaAbloy);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.AssaAbloyLock;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.AssaAbloyLock;
                            }
                            else if (KnownDevice.ID == Globals.IDSaltoLock)
                            {
                                TreeDispositivi.AppendNode("", -1);
                                TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceLockSalto);
                                TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.SaltoLock;
                                DeviceImageIndex = (int)ImagesManager.DeviceStateImage.SaltoLock;
                            }
                            else if (KnownDevice.UserDefined && DeviceFamily == DeviceFamily.All)
                            {
                                if (KnownDevice.DeviceFamily == BIG.Static.Enum.DeviceFamily.Ambiental)
                                {
                                    // Only the first user-defined ambient type creates the generic
                                    // thermostat root. Later ones append nothing, so their devices
                                    // go under whatever root is last at that moment. That is the
                                    // generic root unless another type's root was appended in
                                    // between.
                                    if (!firstAmbientDevice)
                                    {
                                        TreeDispositivi.AppendNode("", -1);
                                        TreeDispositivi.Nodes.LastNode.Tag = KnownDevice;
                                        TreeDispositivi.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ConstantsTranslatable.DeviceGenericThermostat);
                                        TreeDispositivi.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoGenericThermostat;
                                        DeviceImageIndex = (int)ImagesManager.DeviceStateImage.MelvetoGenericThermostat;
                                        firstAmbientDevice = true;
                                    }
                                }
                                else
                                    skipDevice = true;
                            }

                            // Chooses the parent node for this type's devices, then loads the
                            // devices under it.
                            if (!skipDevice)
                            {
                                if (KnownDevice.ID == Globals.IDMelvetoThermostatTouchDevice21814)
                                {
                                    // Searches the whole tree for the node tagged with the known
                                    // type whose ID is the touch thermostat ID. Comparing the
                                    // tag's type name excludes device nodes, whose tags are
                                    // BIGDeviceDB. If that parent type was filtered out or has not
                                    // been visited yet, ParentNode stays null and no devices of
                                    // this type are shown.
                                    ParentNode = TreeDispositivi.FindNode(delegate (TreeListNode node)
                                    {
                                        return (node.Tag.GetType().ToString() == "BIG.Database.Classes.BIGKnownDeviceDB") && (((BIGKnownDeviceDB)node.Tag).ID == Globals.IDMelvetoThermostatTouchDevice);
                                    });
                                }
                                else if (KnownDevice.ID == Globals.IDMelvetoThermostatDevice02972)
                                {
                                    // Devices of this thermostat type are placed under the root of
                                    // the double thermostat type, found the same way.
                                    ParentNode = TreeDispositivi.FindNode(delegate (TreeListNode node)
                                    {
                                        return (node.Tag.GetType().ToString() == "BIG.Database.Classes.BIGKnownDeviceDB") && (((BIGKnownDeviceDB)node.Tag).ID == Globals.IDMelvetoDoubleThermostatDevice);
                                    });
                                }
                                else if (KnownDevice.ID == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV2 || KnownDevice.ID == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV3)
                                {
                                    // The V2 and V3 four-button actuators have no root of their
                                    // own and share the root of the base four-button type. The
                                    // six-button versions below share the base six-button root in
                                    // the same way.
                                    ParentNode = TreeDispositivi.FindNode(delegate (TreeListNode node)
                                    {
                                        return ((node.Tag.GetType().ToString() == "BIG.Database.Classes.BIGKnownDeviceDB") && (((BIGKnownDeviceDB)node.Tag).ID == Globals.IDMelvetoBlindShutterActuator4ButtonsDevice));
                                    });
                                }
                                else if (KnownDevice.ID == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV2 || KnownDevice.ID == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV3)
                                {
                                    ParentNode = TreeDispositivi.FindNode(delegate (TreeListNode node)
                                    {
                                        return ((node.Tag.GetType().ToString() == "BIG.Database.Classes.BIGKnownDeviceDB") && (((BIGKnownDeviceDB)node.Tag).ID == Globals.IDMelvetoBlindShutterActuator6ButtonsDevice));
                                    });
                                }
                                else
                                {
                                    // For a type that appended its own root above, that root is
                                    // the last top-level node.
                                    ParentNode = TreeDispositivi.Nodes.LastNode;
                                }
                                //riempio con lista dispositivi
                                if (ParentNode != null && Globals.BigQuery.GetDevicesByWhereClause($"ID_MELVETO_DEVICE = {KnownDevice.ID} AND DEVICES.INSTANCEGUID IN ('{Globals.CurrentFalconGatewayInstanceGuid}', '{Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid}', '{Globals.CurrentSaltoGatewayInstanceGuid}')", out ListaDispositivi))
                                {

                                    // The device query keeps only devices of this type that belong
                                    // to one of the three current gateway instances. If the query
                                    // fails or the parent is null, this block is skipped. Sorting
                                    // uses the list's default comparison, which sets the order of
                                    // the child nodes.
                                    ListaDispositivi.Sort();
                                    for (int j = 0; j < ListaDispositivi.Count; j++)
                                    {
                                        // Appending under ParentNode makes the new node
                                        // ParentNode.LastNode, which the following lines fill in.
                                        TreeDispositivi.AppendNode("", ParentNode);
                                        // Devices for which DeviceIsTPAccessControl holds are
                                        // captioned with their custom description only. Every
                                        // other device is prefixed with its physical address and a
                                        // space, so address 12 with description Door gives "12
                                        // Door".
                                        if (WCSDeviceManager.DeviceIsTPAccessControl(KnownDevice.ID))
                                            ParentNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ListaDispositivi[j].GetCustomDescription(0));
                                        else
                                            ParentNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, ListaDispositivi[j].PhysicalAddress + " " + ListaDispositivi[j].GetCustomDescription(0));
                                        ParentNode.LastNode.Tag = ListaDispositivi[j];
                                        // Matching by ID, the node for the device held in
                                        // Globals.SelectedDevice comes up selected.
                                        if (Globals.SelectedDevice != null && ListaDispositivi[j].ID == Globals.SelectedDevice.ID)
                                            ParentNode.LastNode.Selected = true;
                                        // Hashtable.Add throws on a key that is already present. A
                                        // device ID seen twice, or left in the table from an
                                        // earlier call, therefore ends the whole load through the
                                        // catch below, with the tree only partly built.
                                        DeviceNodeByIDDevice.Add(ListaDispositivi[j].ID, ParentNode.LastNode);

                                        // An AssaAbloy or Salto lock with an empty physical
                                        // address gets its pending image instead of the type's
                                        // image.
                                        if (ListaDispositivi[j].IDMelvetoDevice == Globals.IDAssaAbloyLock && ListaDispositivi[j].PhysicalAddress == "")
                                            ParentNode.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.AssaAbloyLockPending;
                                        else if (ListaDispositivi[j].IDMelvetoDevice == Globals.IDSaltoLock && ListaDispositivi[j].PhysicalAddress == "")
                                            ParentNode.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.SaltoLockPending;
                                        else
                                            ParentNode.LastNode.StateImageIndex = DeviceImageIndex;
                                        // Processes pending window messages after each device
                                        // node, so the window keeps repainting during a long load.
                                        // User input and its event handlers can run while the tree
                                        // is still being filled.
                                        System.Windows.Forms.Application.DoEvents();
                                    }
                                }
                            }
                        }
                    }
                    // Also processes messages after each known type, including types that the
                    // filters rejected.
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed. Nodes and table entries already added
                // stay in place, and the caller gets no signal of the failure.
                Globals.BigLogger?.LogException(ex, _className, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Builds the environment tree in three top-level sections, in this order. First come the
        /// standard environments, with suite rooms nested under their suite. Next is a root tagged
        /// "RootCustomEnvironment" holding customized environments. Last is a root tagged
        /// "RootManualMasterFunction" holding manual master functions with their addresses or
        /// devices. The tree must start with no top-level nodes, because roots are reached by
        /// index.
        /// </summary>
        public static void LoadTreeEnvironment(TreeList TreeAmbienti, ref BIGHashTable EnvNodeByIDAddress, ref BIGHashTable EnvNodeByIDDevice, ref BIGHashTable EnvNodeByIDMasterFunction, ref BIGHashTable HashNodeEnvironment)
        {
            // Out targets for the per-object lookups in the master function section; they are
            // reused for every object.
            BIGAddressDB Address = null;
            BIGDeviceDB Device = null;
            try
            {
                // Index into ListaEnvironments. Because the tree starts empty and one root is
                // appended per environment, it is also the index of that environment's root node.
                int i = 0;
                List<BIGEnvironmentDB> ListaEnvironments = new List<BIGEnvironmentDB>();
                //primo gruppone generico ambienti
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                {
                    // With licence type Unknown, only environments whose type is at most Room are
                    // read. Only the current gateway instance GUID is matched here, whereas the
                    // device tree also reads the two lock gateways.
                    Globals.BigQuery.GetEnvironmentsByWhereClause("INSTANCEGUID='" + Globals.CurrentFalconGatewayInstanceGuid + "' AND TYPE_ENVIRONMENT<=" + ((int)BIG.Static.Enum.EnvironmentType.Room).ToString(), out ListaEnvironments);
                }
                else
                {
                    // Any other licence type also adds Suite environments to the first section.
                    Globals.BigQuery.GetEnvironmentsByWhereClause("INSTANCEGUID='" + Globals.CurrentFalconGatewayInstanceGuid + "' AND (TYPE_ENVIRONMENT<=" + ((int)BIG.Static.Enum.EnvironmentType.Room).ToString() + " OR TYPE_ENVIRONMENT= " + ((int)BIG.Static.Enum.EnvironmentType.Suite).ToString() + ")", out ListaEnvironments);
                }

                // Every environment in the first section becomes a top-level node, in the order
                // the query returned them.
                while (i < ListaEnvironments.Count)
                {
                    TreeAmbienti.AppendNode("", -1);
                    // LoadNodeEnvironment fills the new root from the environment record. Nodes[i]
                    // is that root only because exactly i top-level nodes existed before this
                    // append.
                    LoadNodeEnvironment(ConstantsTranslatable.ColonnaTreeAmbienti, TreeAmbienti.Nodes[i], ListaEnvironments[i], null);
                    // HashNodeEnvironment maps the environment ID to its node, for both top-level
                    // environments and suite rooms.
                    HashNodeEnvironment.Add(ListaEnvironments[i].ID, TreeAmbienti.Nodes[i]);
                    //Gestione nodo Ambiente
                    if (ListaEnvironments[i].TypeEnvironment == BIG.Static.Enum.EnvironmentType.Suite)
                    {
                        //Suite
                        List<BIGEnvironmentDB> ListaAmbientiSuite = new List<BIGEnvironmentDB>();
                        // Reads the rooms linked to this suite through ENVIRONMENT_SUITE, limited
                        // to the current gateway. Rooms whose N_ROOM is numeric come first. Each
                        // N_ROOM is then prefixed with 25 minus its length zeros, so digit strings
                        // compare by value. For example, "7" becomes 24 zeros then 7 and "12"
                        // becomes 23 zeros then 12, so "7" sorts first.
                        if (Globals.BigQuery.GetEnvironmentsByQuery("SELECT ENVIRONMENT.* FROM ENVIRONMENT INNER JOIN ENVIRONMENT_SUITE ON ENVIRONMENT_SUITE.ROOM_ID=ENVIRONMENT.ID AND ENVIRONMENT_SUITE.SUITE_ID=" + ListaEnvironments[i].ID.ToString() + " WHERE INSTANCEGUID='" + Globals.CurrentFalconGatewayInstanceGuid + "' AND TYPE_ENVIRONMENT=" + ((int)BIG.Static.Enum.EnvironmentType.Room).ToString() + " ORDER BY ISNUMERIC(N_ROOM) DESC, LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;", out ListaAmbientiSuite))
                        {
                            for (int k = 0; k < ListaAmbientiSuite.Count; k++)
                            {
                                // Addressing the room as Nodes[i].Nodes[k] relies on the suite
                                // node having exactly k children before this append.
                                TreeAmbienti.AppendNode("", TreeAmbienti.Nodes[i]);
                                TreeAmbienti.Nodes[i].Nodes[k].Tag = ListaAmbientiSuite[k];
                                TreeAmbienti.Nodes[i].Nodes[k].SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, ListaAmbientiSuite[k].EnvironmentDescription);
                                TreeAmbienti.Nodes[i].Nodes[k].StateImageIndex = (int)ImagesManager.DeviceStateImage.Room;
                                HashNodeEnvironment.Add(ListaAmbientiSuite[k].ID, TreeAmbienti.Nodes[i].Nodes[k]);
                                // Each room, not the suite itself, gets its addresses and devices
                                // loaded beneath it, so the suite node holds only room children.
                                LoadTreeEnvironmentChild(TreeAmbienti, TreeAmbienti.Nodes[i].Nodes[k], ref EnvNodeByIDAddress, ref EnvNodeByIDDevice);
                            }
                        }
                    }
                    else
                    {
                        // A non-suite environment has its addresses and devices loaded directly
                        // under its own root.
                        LoadTreeEnvironmentChild(TreeAmbienti, TreeAmbienti.Nodes[i], ref EnvNodeByIDAddress, ref EnvNodeByIDDevice);
                    }
                    i++;
                    // Processes pending window messages after each environment so the window stays
                    // responsive during the load.
                    System.Windows.Forms.Application.DoEvents();
                }

                //secondo gruppone ambienti personalizzati
                TreeAmbienti.AppendNode("", -1);
                // After the loop, i equals the number of first-section roots, so Nodes[i] is the
                // root just appended. Unlike the record tags on the other nodes, its tag is a
                // marker string.
                TreeAmbienti.Nodes[i].Tag = "RootCustomEnvironment";
                TreeAmbienti.Nodes[i].SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, ConstantsTranslatable.GruppoAmbientiPersonalizzati);
                TreeAmbienti.Nodes[i].StateImageIndex = (int)ImagesManager.DeviceStateImage.Custom;

                ListaEnvironments = new List<BIGEnvironmentDB>();
                // Customized environments of the current gateway go under this root; the query
                // result replaces the earlier list.
                Globals.BigQuery.GetEnvironmentsByWhereClause("INSTANCEGUID='" + Globals.CurrentFalconGatewayInstanceGuid + "' AND TYPE_ENVIRONMENT=" + ((int)BIG.Static.Enum.EnvironmentType.Customized).ToString(), out ListaEnvironments);

                // Kept in a variable because i is reused below as the child index under this root.
                TreeListNode RootNodeEnvironment = TreeAmbienti.Nodes[i];
                i = 0;
                while (i < ListaEnvironments.Count)
                {
                    TreeAmbienti.AppendNode("", RootNodeEnvironment);
                    // Unlike the first-section roots, these nodes are filled here rather than
                    // through LoadNodeEnvironment, and they use the Custom image.
                    RootNodeEnvironment.Nodes[i].Tag = ListaEnvironments[i];
                    RootNodeEnvironment.Nodes[i].SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, ListaEnvironments[i].EnvironmentDescription);
                    RootNodeEnvironment.Nodes[i].StateImageIndex = (int)ImagesManager.DeviceStateImage.Custom;
                    HashNodeEnvironment.Add(ListaEnvironments[i].ID, RootNodeEnvironment.Nodes[i]);
                    LoadTreeEnvironmentChild(TreeAmbienti, RootNodeEnvironment.Nodes[i], ref EnvNodeByIDAddress, ref EnvNodeByIDDevice);
                    i++;
                    System.Windows.Forms.Application.DoEvents();
                }
                //Master di funzioni
                TreeAmbienti.AppendNode("", -1);
                // This root is appended last, and nothing else is added at top level afterwards.
                // Nodes.LastNode therefore refers to it throughout the loop below.
                TreeAmbienti.Nodes.LastNode.Tag = "RootManualMasterFunction";
                TreeAmbienti.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, MultiLang.ml.ml_string(352, "Master di Funzioni"));
                TreeAmbienti.Nodes.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MasterFunctions;
                List<BIGMasterFunctionDB> ListaMasterFunctions = new List<BIGMasterFunctionDB>();
                // Only master functions of kind Manual are loaded; no gateway filter is applied to
                // them.
                Globals.BigQuery.GetMasterFunctionsByWhereClause("KIND=" + ((int)MasterFunctionKind.Manual).ToString(), out ListaMasterFunctions);
                for (i = 0; i < ListaMasterFunctions.Count; i++)
                {
                    // Each master function becomes the last child of that root, so
                    // Nodes.LastNode.LastNode is its node. One more LastNode reaches the object
                    // node appended under it.
                    TreeAmbienti.AppendNode("", TreeAmbienti.Nodes.LastNode);
                    TreeAmbienti.Nodes.LastNode.LastNode.Tag = ListaMasterFunctions[i];
                    TreeAmbienti.Nodes.LastNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, ListaMasterFunctions[i].Name);
                    TreeAmbienti.Nodes.LastNode.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MasterFunctions;
                    EnvNodeByIDMasterFunction.Add(ListaMasterFunctions[i].ID, TreeAmbienti.Nodes.LastNode.LastNode);

                    List<BIGMasterFunctionObjectDB> ListaObjectMasterFunctions = new List<BIGMasterFunctionObjectDB>();
                    int j = 0;
                    // The object list for this master function. j walks it in a while loop, so the
                    // skip paths can advance j themselves before continue.
                    Globals.BigQuery.GetMasterFunctionObjectsByIDMasterFunction(ListaMasterFunctions[i].ID, out ListaObjectMasterFunctions);
                    while (j < ListaObjectMasterFunctions.Count)
                    {
                        // A master function with an IDDeviceKind above zero holds addresses.
                        // Otherwise its objects refer to devices.
                        // An address or device that cannot be read gets no node and no table
                        // entry.
                        if (ListaMasterFunctions[i].IDDeviceKind > 0)
                        {
                            if (!Globals.BigQuery.GetAddressByID(ListaObjectMasterFunctions[j].IDAddress, out Address))
                            {
                                j++;
                                continue;
                            }
                            TreeAmbienti.AppendNode("", TreeAmbienti.Nodes.LastNode.LastNode);
                            // LoadNodeAddress3 fills the new address node. The address ID then
                            // maps to this node in EnvNodeByIDAddress, the same table
                            // LoadTreeEnvironmentChild received above.
                            LoadNodeAddress3(TreeAmbienti.Nodes.LastNode.LastNode.LastNode, Address, ConstantsTranslatable.ColonnaTreeAmbienti);
                            EnvNodeByIDAddress.Add(Address.ID, TreeAmbienti.Nodes.LastNode.LastNode.LastNode);
                        }
                        else
                        {
                            if (!Globals.BigQuery.GetDeviceByID(ListaObjectMasterFunctions[j].IDDevice, out Device))
                            {
                                j++;
                                continue;
                            }
                            TreeAmbienti.AppendNode("", TreeAmbienti.Nodes.LastNode.LastNode);
                            // The caption is the physical address, a space and the custom
                            // description, matching the device tree's format.
                            TreeAmbienti.Nodes.LastNode.LastNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, Device.PhysicalAddress + " " + Device.GetCustomDescription(0));
                            TreeAmbienti.Nodes.LastNode.LastNode.LastNode.Tag = Device;
                            // When this master function is not the device's default one, the state
                            // image is loaded with two extra false arguments; otherwise the
                            // shorter call is used.
                            if (Device.IDMasterFunctionDefault != ListaMasterFunctions[i].ID)
                                LoadNodeDeviceStateImage(TreeAmbienti.Nodes.LastNode.LastNode.LastNode, Device, true, false, false);
                            else
                                LoadNodeDeviceStateImage(TreeAmbienti.Nodes.LastNode.LastNode.LastNode, Device, true);
                            // EnvNodeByIDDevice was also passed to LoadTreeEnvironmentChild above,
                            // so it receives device nodes from the environment sections as well as
                            // from here.
                            EnvNodeByIDDevice.Add(Device.ID, TreeAmbienti.Nodes.LastNode.LastNode.LastNode);
                        }
                        j++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed. Sections and table entries built so far
                // stay, and later sections are not added.
                Globals.BigLogger?.LogException(ex, _className, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}
