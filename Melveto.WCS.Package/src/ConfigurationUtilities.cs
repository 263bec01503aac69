/*
 * Builds a DevExpress TreeList of gateway tree nodes and their addresses, read through
 * Globals.BigQuery. LoadTreeAddressesObject decides which gateways to show: the Falcon gateway
 * always, plus Assa Abloy and Salto when their access control interfaces are active. On a root
 * call it first creates one header node per shown gateway. LoadTreeGatewayAddressObject reads the
 * child records of one parent and appends one tree node for each. It then either recurses into a
 * group node or leaves it to be expanded later, and fills address leaves from the shared
 * AllAddresses list, which works as a cache and grows as addresses are fetched.
 * Globals.SelectedAddress decides which branch is loaded at once and which leaf is marked
 * selected.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Color = System.Drawing.Color;

namespace Melveto.WCS.Package
{
    public static partial class ConfigurationUtilities
    {
        /// <summary>
        /// This is the function responsble for the creation of the gateways and node addresses tree structure.
        /// </summary>
        /// <param name="TreeAddressObject"></param>
        /// <param name="ParentNode"></param>
        /// <param name="IDParentNode"></param>
        /// <param name="AllAddresses"></param>
        /// <param name="Recursive"></param>
        public static void LoadTreeAddressesObject(TreeList TreeAddressObject, TreeListNode ParentNode, int IDParentNode, ref List<BIG.Database.Classes.BIGAddressDB> AllAddresses, bool Recursive)
        {
            try
            {
                // Without either access control interface there are no gateway header nodes, so
                // the Falcon children go straight under ParentNode, or at the tree's top level
                // when ParentNode is null.
                if (Globals.AssaAbloy_AccessControlInterfaceActive || Globals.Salto_AccessControlInterfaceActive)
                {
                    // IDParentNode of -1 marks a load from the root: a "KNX" header is always
                    // added, and one more header for each active interface, so the tree has
                    // between two and three top-level nodes here.
                    if (IDParentNode == -1)
                    {
                        TreeListNode MainGatewayNode = null;

                        MainGatewayNode = TreeAddressObject.AppendNode("", -1);
                        MainGatewayNode.StateImageIndex = 6;
                        MainGatewayNode.SetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti, "KNX");
                        MainGatewayNode.HasChildren = true;
                        // The Tag value "MainGatewayNode" is what LoadTreeGatewayAddressObject
                        // checks to treat this header's children as top-level entries, using the
                        // first address segment for the selection match.
                        MainGatewayNode.Tag = "MainGatewayNode";

                        bool RecursiveCopy = Recursive;
                        LoadTreeGatewayAddressObject(Globals.CurrentFalconGatewayInstanceGuid, TreeAddressObject, MainGatewayNode, -1, ref AllAddresses, RecursiveCopy);


                        // MainGatewayNode is reused, so each header is filled before the variable
                        // moves on to the next one.
                        if (Globals.AssaAbloy_AccessControlInterfaceActive)
                        {
                            MainGatewayNode = TreeAddressObject.AppendNode("", -1);
                            MainGatewayNode.StateImageIndex = 6;
                            MainGatewayNode.SetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti, "Assa Abloy");
                            MainGatewayNode.HasChildren = true;
                            MainGatewayNode.Tag = "MainGatewayNode";

                            RecursiveCopy = Recursive;
                            LoadTreeGatewayAddressObject(Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid, TreeAddressObject, MainGatewayNode, -1, ref AllAddresses, RecursiveCopy);
                        }

                        if (Globals.Salto_AccessControlInterfaceActive)
                        {
                            MainGatewayNode = TreeAddressObject.AppendNode("", -1);
                            MainGatewayNode.StateImageIndex = 6;
                            MainGatewayNode.SetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti, "Salto");
                            MainGatewayNode.HasChildren = true;
                            MainGatewayNode.Tag = "MainGatewayNode";

                            RecursiveCopy = Recursive;
                            LoadTreeGatewayAddressObject(Globals.CurrentSaltoGatewayInstanceGuid, TreeAddressObject, MainGatewayNode, -1, ref AllAddresses, RecursiveCopy);
                        }

                    }
                    else
                    {
                        // For a non-root parent, the same IDParentNode is queried in every active
                        // gateway, and all matching children are appended under the one
                        // ParentNode.
                        LoadTreeGatewayAddressObject(Globals.CurrentFalconGatewayInstanceGuid, TreeAddressObject, ParentNode, IDParentNode, ref AllAddresses, Recursive);

                        if (Globals.AssaAbloy_AccessControlInterfaceActive)
                        {
                            LoadTreeGatewayAddressObject(Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid, TreeAddressObject, ParentNode, IDParentNode, ref AllAddresses, Recursive);
                        }
                        if (Globals.Salto_AccessControlInterfaceActive)
                        {
                            LoadTreeGatewayAddressObject(Globals.CurrentSaltoGatewayInstanceGuid, TreeAddressObject, ParentNode, IDParentNode, ref AllAddresses, Recursive);
                        }
                    }
                }
                else
                {
                    LoadTreeGatewayAddressObject(Globals.CurrentFalconGatewayInstanceGuid, TreeAddressObject, ParentNode, IDParentNode, ref AllAddresses, Recursive);
                }
            }
            catch (Exception ex)
            {

                // Errors are only logged, never rethrown, so a failed load leaves the tree partly
                // filled; if BigLogger is null nothing is recorded.
                Globals.BigLogger?.LogException(ex, _className, MethodBase.GetCurrentMethod().Name, null);
            }
        }
        /// <summary>
        /// Appends the children of tree record IDParentNode from one gateway under ParentNode, or
        /// at the tree's top level when ParentNode is null. Group records (IDAddress below zero)
        /// become expandable nodes. Address records become leaves filled by LoadNodeAddress.
        /// AllAddresses is passed by ref and shared across the recursion, so an address fetched
        /// once is reused by later calls.
        /// </summary>
        public static void LoadTreeGatewayAddressObject(string GatewayInstanceGUID, TreeList TreeAddressObject, TreeListNode ParentNode, int IDParentNode, ref List<BIG.Database.Classes.BIGAddressDB> AllAddresses, bool Recursive)
        {
            try
            {
                List<BIG.Database.Classes.BIGTreeNodeDB> ChildNodes = new List<BIG.Database.Classes.BIGTreeNodeDB>();
                bool IsMainGatewayConf = true;

                // Only the Falcon gateway instance counts as the main gateway configuration; every
                // other GUID is queried with this flag set to false.
                if (GatewayInstanceGUID != Globals.CurrentFalconGatewayInstanceGuid)
                {
                    IsMainGatewayConf = false;
                }

                Globals.BigQuery.GetChildTreeNodesByIDTreeNode(IDParentNode, GatewayInstanceGUID, IsMainGatewayConf, false, out ChildNodes);

                for (int i = 0; i < ChildNodes.Count; i++)
                {
                    try
                    {
                        // Top-level children are nodes with no parent or nodes directly under a
                        // gateway header; every deeper child goes through the else branch.
                        if (ParentNode == null || (ParentNode.Tag != null && ParentNode.Tag.ToString() == "MainGatewayNode"))
                        {
                            TreeListNode CurrentNode = null;

                            if (ParentNode == null)
                            {
                                TreeAddressObject.AppendNode("", -1);
                                // The new node is taken as the last node of the collection it was
                                // appended to, which relies on AppendNode adding at the end.
                                CurrentNode = TreeAddressObject.Nodes.LastNode;
                            }
                            else
                            {
                                TreeAddressObject.AppendNode("", ParentNode);
                                CurrentNode = ParentNode.LastNode;
                            }

                            CurrentNode.StateImageIndex = 6;

                            if (ChildNodes[i].IDAddress < 0)
                            {
                                // A "Function Properties" group is appended like any other group
                                // and then removed at once, so it never shows at the top level.
                                if (ChildNodes[i].NodeName != "Function Properties")
                                {
                                    CurrentNode.SetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti, ChildNodes[i].Handle + " - " + ChildNodes[i].NodeName);
                                    CurrentNode.HasChildren = true;

                                    // Only the first segment of the selected address (for "1/2/3",
                                    // the 1) is compared with the node handle, so the branch
                                    // holding the current selection is loaded even when the rest
                                    // of the tree stays lazy. If that segment is not a number,
                                    // the branch stays lazy and keeps its ID in the Tag.
                                    int SelectedHandle = 0;
                                    if (Recursive || (Globals.SelectedAddress != null && int.TryParse(Globals.SelectedAddress.Address.Split('/')[0], out SelectedHandle) && ChildNodes[i].Handle == SelectedHandle))
                                    {
                                        LoadTreeGatewayAddressObject(GatewayInstanceGUID, TreeAddressObject, CurrentNode, ChildNodes[i].ID, ref AllAddresses, Recursive);
                                    }
                                    else
                                    {
                                        CurrentNode.Tag = ChildNodes[i].ID;
                                    }
                                }
                                else
                                {
                                    TreeAddressObject.DeleteNode(CurrentNode);
                                }
                            }
                            else
                            {
                                // Address leaves are looked up in AllAddresses first, and the
                                // database is queried only when the ID is not in the list.
                                BIG.Database.Classes.BIGAddressDB Address = null;

                                int IndexOfAddress = AllAddresses.FindIndex(x => x.ID == ChildNodes[i].IDAddress);

                                if (IndexOfAddress > -1)
                                {
                                    Address = AllAddresses[IndexOfAddress];
                                }
                                else
                                {
                                    Globals.BigQuery.GetAddressByID(ChildNodes[i].IDAddress, out Address);
                                }


                                // A null address, or one marked as variable, gets no
                                // LoadNodeAddress call and is not added to AllAddresses.
                                if (Address != null && Address.IsVariable == false)
                                {
                                    LoadNodeAddress(CurrentNode, Address);

                                    if (Globals.SelectedAddress != null && Address.ID == Globals.SelectedAddress.ID)
                                    {
                                        CurrentNode.Selected = true;
                                    }

                                    // Only addresses fetched from the database are added, so the
                                    // shared list holds no duplicate IDs from this method.
                                    if (IndexOfAddress < 0)
                                    {
                                        AllAddresses.Add(Address);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Below the top level, the new node is always reached through
                            // ParentNode.LastNode, so ParentNode must not be null here.
                            TreeAddressObject.AppendNode("", ParentNode);
                            ParentNode.LastNode.StateImageIndex = 6;

                            if (ChildNodes[i].IDAddress < 0)
                            {
                                ParentNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti, ChildNodes[i].Handle + " - " + ChildNodes[i].NodeName);
                                ParentNode.LastNode.HasChildren = true;

                                // For Assa Abloy and Salto groups the ID goes into the Tag before
                                // the eager or lazy choice, so it stays there even when the branch
                                // is loaded right away.
                                if (ChildNodes[i].InstanceGUID == Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid)
                                {
                                    ParentNode.LastNode.Tag = ChildNodes[i].ID;
                                }
                                else if (ChildNodes[i].InstanceGUID == Globals.CurrentSaltoGatewayInstanceGuid)
                                {
                                    ParentNode.LastNode.Tag = ChildNodes[i].ID;
                                }

                                // The value matched against the group handle depends on where the
                                // selection lives. For an Assa Abloy or Salto address it is the
                                // address ID. Otherwise it is the second segment of the address,
                                // so "1/2/3" gives 2, and if that segment is not a number the
                                // address ID is used.
                                int TempHandle = 0;

                                if (Globals.SelectedAddress != null)
                                {
                                    if (Globals.SelectedAddress.InstanceGUID == Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid)
                                    {
                                        TempHandle = Globals.SelectedAddress.ID;
                                    }
                                    else if (Globals.SelectedAddress.InstanceGUID == Globals.CurrentSaltoGatewayInstanceGuid)
                                    {
                                        TempHandle = Globals.SelectedAddress.ID;
                                    }
                                    else if (!int.TryParse(Globals.SelectedAddress.Address.Split('/')[1], out TempHandle))
                                    {
                                        TempHandle = Globals.SelectedAddress.ID;
                                    }
                                }

                                // With Recursive false, only the group whose handle equals
                                // TempHandle is expanded now; for example, with the selection
                                // "1/2/3", the group with handle 2 loads and its siblings keep
                                // only their ID in the Tag.
                                if (Recursive || (Globals.SelectedAddress != null && ChildNodes[i].Handle == TempHandle))
                                {
                                    LoadTreeGatewayAddressObject(GatewayInstanceGUID, TreeAddressObject, ParentNode.LastNode, ChildNodes[i].ID, ref AllAddresses, Recursive);
                                }
                                else
                                {
                                    ParentNode.LastNode.Tag = ChildNodes[i].ID;
                                }
                            }
                            else
                            {
                                BIG.Database.Classes.BIGAddressDB Address = null;

                                int IndexOfAddress = AllAddresses.FindIndex(x => x.ID == ChildNodes[i].IDAddress);

                                if (IndexOfAddress > -1)
                                {
                                    Address = AllAddresses[IndexOfAddress];
                                }
                                else
                                {
                                    Globals.BigQuery.GetAddressByID(ChildNodes[i].IDAddress, out Address);
                                }

                                if (Address != null && Address.IsVariable == false)
                                {
                                    // Leaf handling below the top level matches the top-level
                                    // case: cache lookup, database fallback, selection mark, then
                                    // caching of newly fetched addresses.
                                    LoadNodeAddress(ParentNode.LastNode, Address);

                                    if (Globals.SelectedAddress != null && Address.ID == Globals.SelectedAddress.ID)
                                    {
                                        ParentNode.LastNode.Selected = true;
                                    }

                                    if (IndexOfAddress < 0)
                                    {
                                        AllAddresses.Add(Address);
                                    }
                                }
                            }
                        }

                        // Message processing runs after every child, so the window keeps redrawing
                        // and answering input while a large branch is appended.
                        Application.DoEvents();
                    }
                    catch (Exception ex)
                    {
                        // A failure on one child is logged with the " inside loop" marker, and the
                        // loop goes on with the next child record.
                        Globals.BigLogger?.LogException(ex, _className + " inside loop", MethodBase.GetCurrentMethod().Name, null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the loop, such as a failed child query, end this call for this
                // parent only; the caller continues as if no children were found.
                Globals.BigLogger?.LogException(ex, _className, MethodBase.GetCurrentMethod().Name, null);
            }
        }
    }
}
