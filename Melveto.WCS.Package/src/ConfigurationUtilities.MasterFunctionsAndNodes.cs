/*
 * Keeps the nodes of DevExpress tree lists in step with master functions, master zones, devices
 * and addresses, and chooses the icons and state images that forms and nodes show. The update and
 * remove methods find the nodes to touch through hashtables the caller passes in, keyed by record
 * ID and holding either an ArrayList of TreeListNode or a single node, so the caller has to keep
 * those tables current as nodes come and go. New child nodes get their caption, Tag and state
 * image from the LoadNode helpers. LoadNodeAddress3 is also reused for address children under a
 * master function. Every public method catches any exception and logs it with this class name and
 * the method name instead of rethrowing it, so a failure can leave a tree partly updated without
 * the caller knowing.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using BIG.Static.Enum;
using BIG.Database.Classes;
using BIG.Static.Models.BIG;

namespace Melveto.WCS.Package
{
    public static partial class ConfigurationUtilities
    {
        /// <summary>
        /// Class name handed to the logger in every catch block of this partial class.
        /// </summary>
        private static string _className = "ConfigurationUtilities";

        /// <summary>
        /// Updates the master function manual related.
        /// </summary>
        /// <param name="TreeAree">The tree aree.</param>
        /// <param name="BIGMasterFunctionDB">The master function.</param>
        /// <param name="ObjectToAdd">The object to add.</param>
        /// <param name="HashTabMFMinAree">The hash table of the master function nodes in the areas tree.</param>
        public static void UpdateMasterFunctionManualRelated(TreeList TreeAree, BIGMasterFunctionDB BIGMasterFunctionDB, Object ObjectToAdd, ref BIGHashTable HashTabMFMinAree)
        {
            // A failed cast of ObjectToAdd or of a stored node stops the loop at that node and is
            // only logged, so nodes that were already handled keep their changes.
            try
            {
                // With no entry for this master function ID there are no nodes to rename or
                // extend, and the method does nothing.
                if (HashTabMFMinAree[BIGMasterFunctionDB.ID] != null)
                {
                    ArrayList ListNodesMF = (ArrayList)HashTabMFMinAree[BIGMasterFunctionDB.ID];
                    // The same master function can sit at several places in the areas tree, so
                    // each node listed under its ID is renamed and, when an object is given, gets
                    // its own new child.
                    for (int mf = 0; mf < ListNodesMF.Count; mf++)
                    {
                        TreeListNode MasterFunctionNode = (TreeListNode)ListNodesMF[mf];
                        // The rename runs even when ObjectToAdd is null, which is how
                        // ReviewMasterFunction pushes a new name to every copy without adding
                        // children.
                        MasterFunctionNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, BIGMasterFunctionDB.Name);
                        if (ObjectToAdd != null)
                        {
                            // The child is appended under MasterFunctionNode, so it becomes that
                            // node's LastNode, which every following line uses to reach it.
                            TreeAree.AppendNode("", MasterFunctionNode);
                            // A positive IDDeviceKind means this function's children are
                            // addresses, and otherwise they are devices. ObjectToAdd must be of
                            // the matching type or the cast throws and is logged.
                            // RemoveObjectMasterFunctionManualRelated makes the same test.
                            if (BIGMasterFunctionDB.IDDeviceKind > 0)
                            {
                                BIGAddressDB address = (BIGAddressDB)ObjectToAdd;
                                // Passing address.Name as the value makes the caption the name
                                // alone, instead of the "address name" text LoadNodeAddress3
                                // builds when no value is given. That helper also sets the Tag and
                                // the image.
                                LoadNodeAddress3(MasterFunctionNode.LastNode, address, ConstantsTranslatable.ColonnaTreeAree, address.Name);
                            }
                            else
                            {
                                BIGDeviceDB currentDevice = (BIGDeviceDB)ObjectToAdd;
                                MasterFunctionNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, currentDevice.Description);
                                // The first test that matches sets the image. This chain resembles
                                // LoadNodeDeviceStateImage with IncludeByMe false and no
                                // master-function or access-control variants. Here the two-fold
                                // dimmer is matched by comparing the ID directly with the global.
                                if (WCSDeviceManager.DeviceIsStandardThermostat(currentDevice.IDMelvetoDevice, false))
                                {
                                    MasterFunctionNode.LastNode.StateImageIndex = 3;
                                }
                                else if (WCSDeviceManager.DeviceIsTouchThermostat(currentDevice.IDMelvetoDevice))
                                {
                                    MasterFunctionNode.LastNode.StateImageIndex = 14;
                                }
                                else if (currentDevice.IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice)
                                {
                                    MasterFunctionNode.LastNode.StateImageIndex = 15;
                                }
                                else if (currentDevice.IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
                                {
                                    MasterFunctionNode.LastNode.StateImageIndex = 23;
                                }
                                else if (WCSDeviceManager.DeviceIsBSA(currentDevice.IDMelvetoDevice, false))
                                {
                                    MasterFunctionNode.LastNode.StateImageIndex = 16;
                                }
                                else
                                {
                                    // Fallback for other devices: look the device up among the
                                    // user-defined known devices. Only a match whose family is
                                    // CUSTOM_DEVICE gets image 21, and any other device keeps the
                                    // new node's default state image.
                                    int kdIndex = Globals.BigQuery.GetKnownDeviceUserDefined().FindIndex(kd => kd.ID == currentDevice.IDMelvetoDevice);
                                    // FindIndex returns -1 when nothing matches, so the kdIndex >
                                    // -1 test guards the second call's indexer.
                                    if (kdIndex > -1 && Globals.BigQuery.GetKnownDeviceUserDefined()[kdIndex].DeviceFamily == DeviceFamily.CUSTOM_DEVICE)
                                    {
                                        MasterFunctionNode.LastNode.StateImageIndex = 21;
                                    }
                                }
                                // The device is stored as the Tag so that later removals can match
                                // this child by device ID. In the address branch, LoadNodeAddress3
                                // sets the Tag.
                                MasterFunctionNode.LastNode.Tag = ObjectToAdd;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Because of the null-conditional call, when no logger is set the exception is
                // swallowed with no trace. The same holds in every catch block below.
                Globals.BigLogger?.LogException(e, _className, MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Removes the object master function manual related.
        /// </summary>
        /// <param name="TreeAree">The tree aree.</param>
        /// <param name="BIGMasterFunctionDB">The master function.</param>
        /// <param name="ObjectToRemove">The object to remove.</param>
        /// <param name="HashTabMFMinAree">The hash table of the master function nodes in the areas tree.</param>
        public static void RemoveObjectMasterFunctionManualRelated(TreeList TreeAree, BIGMasterFunctionDB BIGMasterFunctionDB, Object ObjectToRemove, ref BIGHashTable HashTabMFMinAree)
        {
            try
            {
                // Uses the same lookup as the update method. A master function with no nodes in
                // the table leaves the tree untouched.
                if (HashTabMFMinAree[BIGMasterFunctionDB.ID] != null)
                {
                    ArrayList ListNodesMF = (ArrayList)HashTabMFMinAree[BIGMasterFunctionDB.ID];
                    for (int mf = 0; mf < ListNodesMF.Count; mf++)
                    {
                        TreeListNode MasterFunctionNode = (TreeListNode)ListNodesMF[mf];
                        // The function's device kind decides whether the children's Tags and
                        // ObjectToRemove are compared as addresses or as devices. A child whose
                        // Tag is of the other type makes the cast throw, which ends the method
                        // through the catch.
                        if (BIGMasterFunctionDB.IDDeviceKind > 0)
                        {
                            bool found = false;
                            // The found flag ends the scan at the first match, so at most one
                            // child is deleted per master function node. The loop also stops
                            // before i advances past a list that has just shifted.
                            for (int i = 0; i < MasterFunctionNode.Nodes.Count && !found; i++)
                            {
                                if (((BIGAddressDB)MasterFunctionNode.Nodes[i].Tag).ID == ((BIGAddressDB)ObjectToRemove).ID)
                                {
                                    // Only the child node is deleted. The table entry for the
                                    // master function node stays as it was.
                                    TreeAree.DeleteNode(MasterFunctionNode.Nodes[i]);
                                    found = true;
                                }
                            }
                        }
                        else
                        {
                            // Same scan as the address branch, but it matches device IDs.
                            bool found = false;
                            for (int i = 0; i < MasterFunctionNode.Nodes.Count && !found; i++)
                            {
                                if (((BIGDeviceDB)MasterFunctionNode.Nodes[i].Tag).ID == ((BIGDeviceDB)ObjectToRemove).ID)
                                {
                                    TreeAree.DeleteNode(MasterFunctionNode.Nodes[i]);
                                    found = true;
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                Globals.BigLogger?.LogException(e, _className, MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Reviews the master function.
        /// </summary>
        /// <param name="Tree">The tree.</param>
        /// <param name="Name">The name.</param>
        /// <param name="HashTabMFMinAree">The hash table of the master function nodes in the areas tree.</param>
        public static void ReviewMasterFunction(TreeList Tree, string Name, ref BIGHashTable HashTabMFMinAree)
        {
            try
            {
                // The focused node's Tag must be a BIGMasterFunctionDB. Otherwise the cast throws,
                // nothing is saved and the error is only logged.
                BIGMasterFunctionDB currentMasterFunction = (BIGMasterFunctionDB)Tree.FocusedNode.Tag;
                currentMasterFunction.Name = Name;
                // The new name is saved before the tree is touched, so the stored rename stands
                // even if updating the captions fails.
                currentMasterFunction.SaveChanges(Globals.CurrentUserLogged.Username);
                // Passing null as the object makes the update only rename every node listed for
                // this master function. Tree stands in as the areas tree here.
                UpdateMasterFunctionManualRelated(Tree, currentMasterFunction, null, ref HashTabMFMinAree);
            }
            catch (Exception e)
            {
                Globals.BigLogger?.LogException(e, _className, MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Reviews the master function.
        /// </summary>
        /// <param name="Tree">The tree.</param>
        /// <param name="Name">The name.</param>
        public static void ReviewMasterFunction(TreeList Tree, string Name)
        {
            try
            {
                // Same rename and save as the overload above, but it does not update captions. The
                // caller has to refresh any other nodes that show this master function.
                BIGMasterFunctionDB currentMasterFunction = (BIGMasterFunctionDB)Tree.FocusedNode.Tag;
                currentMasterFunction.Name = Name;
                currentMasterFunction.SaveChanges(Globals.CurrentUserLogged.Username);
            }
            catch (Exception e)
            {
                Globals.BigLogger?.LogException(e, _className, MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Renames the master zone.
        /// </summary>
        /// <param name="Tree">The tree.</param>
        /// <param name="Name">The name.</param>
        public static void RenameMasterZone(TreeList Tree, string Name)
        {
            try
            {
                BIGMasterZoneDB currentMasterZone;
                // A focused master function node is taken to sit two levels below its zone, so the
                // zone comes from the grandparent's Tag. Any other focused node must itself carry
                // the zone.
                if (Tree.FocusedNode.Tag.GetType() == typeof(BIGMasterFunctionDB)) //sono su MF
                {
                    // The Tag of the level in between is never read. A tree laid out differently
                    // makes this cast throw, and the error is only logged.
                    currentMasterZone = (BIGMasterZoneDB)Tree.FocusedNode.ParentNode.ParentNode.Tag;
                }
                else
                {
                    currentMasterZone = (BIGMasterZoneDB)Tree.FocusedNode.Tag;
                }
                currentMasterZone.Name = Name;
                // The new name is saved under the logged-in user's name. No node caption is
                // changed here.
                currentMasterZone.SaveChanges(Globals.CurrentUserLogged.Username);
            }
            catch (Exception e)
            {
                Globals.BigLogger?.LogException(e, _className, MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Updates all device in master function.
        /// </summary>
        /// <param name="DeviceUpdated">The device updated.</param>
        /// <param name="HashNodeDeviceinMFByIDDevice">The hash node device in master function by identifier device.</param>
        public static void UpdateAllDeviceinMasterFunction(BIGDeviceDB DeviceUpdated, ref BIGHashTable HashNodeDeviceinMFByIDDevice)
        {
            try
            {
                // The table maps a device ID to every node that shows that device under master
                // functions.
                if (HashNodeDeviceinMFByIDDevice[DeviceUpdated.ID] != null)
                {
                    ArrayList ListOfDevice = (ArrayList)HashNodeDeviceinMFByIDDevice[DeviceUpdated.ID];
                    for (int d = 0; d < ListOfDevice.Count; d++)
                    {
                        TreeListNode DeviceNode = (TreeListNode)ListOfDevice[d];
                        // Only the Tag is replaced, so later reads of these nodes see the updated
                        // record. Captions and state images stay as they were.
                        DeviceNode.Tag = DeviceUpdated;
                    }
                }

            }
            catch (Exception e)
            {
                Globals.BigLogger?.LogException(e, _className, MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Updates the device in device tree.
        /// </summary>
        /// <param name="DeviceUpdated">The device updated.</param>
        /// <param name="HashNodeDeviceinDeviceTree">The hash node device in device tree.</param>
        public static void UpdateDeviceinDeviceTree(BIGDeviceDB DeviceUpdated, ref Hashtable HashNodeDeviceinDeviceTree)
        {
            try
            {
                // A plain Hashtable indexer returns null for a missing key, so a device with no
                // node in the device tree is skipped.
                if (HashNodeDeviceinDeviceTree[DeviceUpdated.ID] != null)
                {
                    TreeListNode DeviceNode = (TreeListNode)HashNodeDeviceinDeviceTree[DeviceUpdated.ID];
                    // As in the master-function version, only the Tag changes and the caption
                    // stays as it was.
                    DeviceNode.Tag = DeviceUpdated;
                }
            }
            catch (Exception e)
            {
                Globals.BigLogger?.LogException(e, _className, MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Loads the window icons.
        /// </summary>
        /// <param name="RibbonForm">The ribbon form.</param>
        /// <param name="RibbonControl">The ribbon control.</param>
        /// <param name="SWVersion">The sw version.</param>
        /// <param name="HotelVersion">The hotel version.</param>
        /// <param name="IsClient">if set to <c>true</c> [is client].</param>
        public static void LoadWindowIcons(DevExpress.XtraBars.Ribbon.RibbonForm RibbonForm, DevExpress.XtraBars.Ribbon.RibbonControl RibbonControl, Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion SWVersion, Melveto.Classes.SentinelHardwarekey.Licence_HotelVersion HotelVersion, bool IsClient)
        {
            // Both start as null so that a licence type or edition with no matching case leaves
            // the form's current icons in place.
            Bitmap ApplicationIcon = null;
            Icon FormIcon = null;

            // A missing file makes the Bitmap or Icon constructor throw before either icon is
            // assigned, so a partial load never reaches the form.
            try
            {
                // The files are read from the application's startup folder and chosen by licence
                // type, hotel edition and whether this is a client install.
                switch (SWVersion)
                {
                    case Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel:
                        if (!IsClient)
                        {
                            switch (HotelVersion)
                            {
                                case Classes.SentinelHardwarekey.Licence_HotelVersion.Light:
                                    ApplicationIcon = new Bitmap(Path.Combine(Application.StartupPath, "WCS-Light.png"));
                                    FormIcon = new Icon(Path.Combine(Application.StartupPath, "WCS-Light.ico"));
                                    break;
                                case Classes.SentinelHardwarekey.Licence_HotelVersion.Basic:
                                    ApplicationIcon = new Bitmap(Path.Combine(Application.StartupPath, "WCS-Basic.png"));
                                    FormIcon = new Icon(Path.Combine(Application.StartupPath, "WCS-Basic.ico"));
                                    break;
                                case Classes.SentinelHardwarekey.Licence_HotelVersion.Top:
                                    ApplicationIcon = new Bitmap(Path.Combine(Application.StartupPath, "WCS-Top.png"));
                                    FormIcon = new Icon(Path.Combine(Application.StartupPath, "WCS-Top.ico"));
                                    break;
                                // An unknown hotel edition falls back to the Basic files.
                                case Classes.SentinelHardwarekey.Licence_HotelVersion.Unknown:
                                    ApplicationIcon = new Bitmap(Path.Combine(Application.StartupPath, "WCS-Basic.png"));
                                    FormIcon = new Icon(Path.Combine(Application.StartupPath, "WCS-Basic.ico"));
                                    break;
                            }
                        }
                        else
                        {
                            // Hotel clients get a single client icon whatever the edition.
                            ApplicationIcon = new Bitmap(Path.Combine(Application.StartupPath, "WCS-Client.png"));
                            FormIcon = new Icon(Path.Combine(Application.StartupPath, "WCS-Client.ico"));
                        }
                        break;
                    case Classes.SentinelHardwarekey.Licence_TypeVersion.Office:
                        if (!IsClient)
                        {
                            ApplicationIcon = new Bitmap(Path.Combine(Application.StartupPath, "WCS-Office.png"));
                            FormIcon = new Icon(Path.Combine(Application.StartupPath, "WCS-Office.ico"));
                        }
                        else
                        {
                            // Office clients have their own pair of files, separate from the hotel
                            // client pair.
                            ApplicationIcon = new Bitmap(Path.Combine(Application.StartupPath, "WCS-Office-Client.png"));
                            FormIcon = new Icon(Path.Combine(Application.StartupPath, "WCS-Office-Client.ico"));
                        }
                        break;
                }


                // Each icon is applied only when both its target and its image exist, so either
                // target may be passed as null.
                if (RibbonForm != null && FormIcon != null)
                    RibbonForm.Icon = FormIcon;
                if (RibbonControl != null && ApplicationIcon != null)
                    RibbonControl.ApplicationIcon = ApplicationIcon;
            }
            catch (Exception e)
            {
                Globals.BigLogger?.LogException(e, _className, MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Loads the node environment.
        /// </summary>
        /// <param name="Column">The column.</param>
        /// <param name="Node">The node.</param>
        /// <param name="Environment">The environment.</param>
        /// <param name="CustomValue">The custom value.</param>
        public static void LoadNodeEnvironment(string Column, TreeListNode Node, BIGEnvironmentDB Environment, object CustomValue = null)
        {
            try
            {
                // The Tag is set before the caption, so the environment stays attached even if
                // reading its description fails.
                Node.Tag = Environment;
                // A custom value replaces the environment description as the caption in the given
                // column.
                if (CustomValue != null)
                {
                    Node.SetValue(Column, CustomValue);
                }
                else
                {
                    Node.SetValue(Column, Environment.EnvironmentDescription);
                }
                // Room and Customized share index 2. An environment type not listed leaves the
                // node's state image unchanged.
                switch (Environment.TypeEnvironment)
                {
                    case EnvironmentType.Room:
                    case EnvironmentType.Customized:
                        Node.StateImageIndex = 2;
                        break;
                    case EnvironmentType.TechnicalArea:

                        Node.StateImageIndex = 18;
                        break;
                    case EnvironmentType.CommonArea:

                        Node.StateImageIndex = 19;
                        break;
                    case EnvironmentType.Suite:
                        Node.StateImageIndex = 20;
                        break;
                }
            }
            catch (Exception e)
            {
                Globals.BigLogger?.LogException(e, _className, MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Loads the node device state image.
        /// </summary>
        /// <param name="Node">The node.</param>
        /// <param name="Device">The device.</param>
        /// <param name="IncludeByMe">if set to <c>true</c> [include by me].</param>
        /// <param name="IncludeAccessControl">if set to <c>true</c> [include access control].</param>
        /// <param name="CurrentMasterFunction">if set to <c>true</c> [current master function].</param>
        public static void LoadNodeDeviceStateImage(TreeListNode Node, BIGDeviceDB Device, bool IncludeByMe = false, bool IncludeAccessControl = false, bool CurrentMasterFunction = false)
        {
            try
            {
                // The first test that matches sets the image. IncludeByMe is passed only to the
                // thermostat, dimmer and BSA tests. CurrentMasterFunction changes only the
                // standard thermostat (11 instead of 3), the touch thermostat (17 instead of 14)
                // and custom devices (11 instead of 21).
                if (WCSDeviceManager.DeviceIsStandardThermostat(Device.IDMelvetoDevice, IncludeByMe))
                {
                    if (CurrentMasterFunction)
                        Node.StateImageIndex = 11;
                    else
                        Node.StateImageIndex = 3;
                }
                else if (WCSDeviceManager.DeviceIsTouchThermostat(Device.IDMelvetoDevice))
                {
                    if (CurrentMasterFunction)
                        Node.StateImageIndex = 17;
                    else
                        Node.StateImageIndex = 14;
                }
                else if (Device.IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice)
                {
                    Node.StateImageIndex = 15;
                }
                else if (WCSDeviceManager.DeviceIsDimmer2Fold(Device.IDMelvetoDevice, IncludeByMe))
                {
                    Node.StateImageIndex = 23;
                }
                else if (WCSDeviceManager.DeviceIsBSA(Device.IDMelvetoDevice, IncludeByMe))
                {
                    Node.StateImageIndex = 16;
                }
                else if (IncludeAccessControl && Device.IDMelvetoDevice == Globals.IDMelvetoReaderTouchDevice)
                {
                    Node.StateImageIndex = 13;
                }
                else if (IncludeAccessControl && Device.IDMelvetoDevice == Globals.IDMelvetoReaderDevice)
                {
                    Node.StateImageIndex = 5;
                }
                else if (IncludeAccessControl && Device.IDMelvetoDevice == Globals.IDMelvetoHolderDevice)
                {
                    Node.StateImageIndex = 4;
                }
                else if (IncludeAccessControl && Device.IDMelvetoDevice == Globals.IDMelvetoHolderStandAloneDevice)
                {
                    Node.StateImageIndex = 22;
                }
                else if (IncludeAccessControl && Device.IDMelvetoDevice == Globals.IDCISALock)
                {
                    Node.StateImageIndex = 24;
                }
                else if (IncludeAccessControl && Device.IDMelvetoDevice == Globals.IDAssaAbloyLock)
                {
                    // An empty physical address picks 26, and any other value picks 25.
                    if (Device.PhysicalAddress == "")
                        Node.StateImageIndex = 26;
                    else
                        Node.StateImageIndex = 25;
                }
                else if (IncludeAccessControl && Device.IDMelvetoDevice == Globals.IDSaltoLock)
                {
                    // The same split as above, with 28 for an empty physical address and 27
                    // otherwise.
                    if (Device.PhysicalAddress == "")
                        Node.StateImageIndex = 28;
                    else
                        Node.StateImageIndex = 27;
                }
                else
                {
                    // Same custom-device fallback as UpdateMasterFunctionManualRelated, with the
                    // master-function variant added.
                    int kdIndex = Globals.BigQuery.GetKnownDeviceUserDefined().FindIndex(knownDevice => knownDevice.ID == Device.IDMelvetoDevice);
                    if (kdIndex > -1 && Globals.BigQuery.GetKnownDeviceUserDefined()[kdIndex].DeviceFamily == DeviceFamily.CUSTOM_DEVICE)
                    {
                        if (CurrentMasterFunction)
                            Node.StateImageIndex = 11;
                        else
                            Node.StateImageIndex = 21;
                    }
                }
            }
            catch (Exception e)
            {
                Globals.BigLogger?.LogException(e, _className, MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Loads the node address.
        /// </summary>
        /// <param name="Node">The node.</param>
        /// <param name="Address">The address.</param>
        public static void LoadNodeAddress(TreeListNode Node, BIGAddressDB Address)
        {
            try
            {
                // The caption joins the address and its name with one space, for example "1/2/3
                // Light" for address 1/2/3 named Light.
                Node.SetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti, Address.Address + " " + Address.Name);
                Node.Tag = Address;
                // The sign of RequireConfirmation picks the image. A positive value gives 0 and a
                // negative one gives 12, and either value is also pushed up to the parent and
                // grandparent. The node must therefore have two ancestors, or the caption and Tag
                // are set but the error is logged.
                if (Address.RequireConfirmation > 0)
                {
                    Node.StateImageIndex = 0;
                    Node.ParentNode.StateImageIndex = 0;
                    Node.ParentNode.ParentNode.StateImageIndex = 0;
                }
                else if (Address.RequireConfirmation < 0)
                {
                    Node.StateImageIndex = 12;
                    Node.ParentNode.StateImageIndex = 12;
                    Node.ParentNode.ParentNode.StateImageIndex = 12;
                }
                else
                {
                    // Zero marks only the node itself, so an ancestor that already shows 0 or 12
                    // keeps it.
                    Node.StateImageIndex = 6;
                }
            }
            catch (Exception e)
            {
                Globals.BigLogger?.LogException(e, _className, MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Loads the node address2.
        /// </summary>
        /// <param name="Node">The node.</param>
        /// <param name="Address">The address.</param>
        public static void LoadNodeAddress2(TreeListNode Node, BIGAddressDB Address)
        {
            try
            {
                // Does the same as LoadNodeAddress, but writes into the environments column and
                // works with one ancestor level instead of two.
                Node.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, Address.Address + " " + Address.Name);
                Node.Tag = Address;
                // A positive value marks both the node and its parent with 0, and 0 outranks every
                // other state.
                if (Address.RequireConfirmation > 0)
                {
                    Node.StateImageIndex = 0;
                    Node.ParentNode.StateImageIndex = 0;
                }
                else
                {
                    if (Address.RequireConfirmation == 0)
                    {
                        Node.StateImageIndex = 6;
                    }
                    else
                    {
                        Node.StateImageIndex = 12;
                    }
                    // A parent already at 0 is never lowered. Otherwise 12 outranks 6. Examples:
                    // parent 12 with child 6 stays 12, parent 6 with child 12 becomes 12, and a
                    // parent at any other index with child 6 becomes 6.
                    if (Node.ParentNode.StateImageIndex != 0)
                    {
                        if (Node.StateImageIndex == 6 && Node.ParentNode.StateImageIndex != 12)
                        {
                            Node.ParentNode.StateImageIndex = 6;
                        }
                        else if (Node.StateImageIndex == 12)
                        {
                            Node.ParentNode.StateImageIndex = 12;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Globals.BigLogger?.LogException(e, _className, MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Loads the node address3.
        /// </summary>
        /// <param name="Node">The node.</param>
        /// <param name="Address">The address.</param>
        /// <param name="Column">The column.</param>
        /// <param name="Value">The value.</param>
        public static void LoadNodeAddress3(TreeListNode Node, BIGAddressDB Address, string Column, string Value = null)
        {
            try
            {
                // The caller picks the column, and a non-null Value replaces the default "address
                // name" caption.
                if (Value != null)
                {
                    Node.SetValue(Column, Value);
                }
                else
                {
                    Node.SetValue(Column, Address.Address + " " + Address.Name);
                }
                Node.Tag = Address;
                // Same sign-to-image mapping as the other address loaders (0 gives 6, positive
                // gives 0, negative gives 12), but only this node changes and no parent is needed.
                if (Address.RequireConfirmation == 0)
                {
                    Node.StateImageIndex = 6;
                }
                else if (Address.RequireConfirmation > 0)
                {
                    Node.StateImageIndex = 0;
                }
                else
                {
                    Node.StateImageIndex = 12;
                }
            }
            catch (Exception e)
            {
                Globals.BigLogger?.LogException(e, _className, MethodBase.GetCurrentMethod().Name, null);
            }
        }
    }
}
