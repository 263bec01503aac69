/*
 * Decides, while something is dragged over the area tree trlAree, which drop effect to show: None,
 * Move or Copy. The source of the drag is picked by three shared flags, _dragEnvironment,
 * _dragAddress and _dragDevice, which are only read here. If none is set, the drag started inside
 * trlAree and is a move. Otherwise the item comes from trlAmbienti, trlIndirizziOggetti or
 * trlDispositivi and can only be copied. Each branch checks the dragged node's Tag type and the
 * Tag type of the node under the cursor, then refuses duplicates by ID, and some cases also ask
 * Globals.EnableCopyObjectToMasterFunction. Whatever starts a drag must set the matching flag
 * before DragOver fires, or the drag is judged as coming from the area tree.
 */
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraScheduler;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Net.Mail;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml.Schema;
using DevExpress.Utils;
using DevExpress.Skins;
using DevExpress.XtraScheduler.Drawing;

namespace Melveto.WCS.Package
{
    public partial class Configuration : RibbonForm
    {
        /// <summary>
        /// Runs on every mouse move during a drag over trlAree, so every path only reads the trees
        /// and sets e.Effect. It never changes a node.
        /// </summary>
        private void trlAree_DragOver(object sender, DragEventArgs e)
        {
            // Any exception thrown while reading tags or casting them ends the handler in the
            // catch below. The drag itself keeps going.
            try
            {
                // e.X and e.Y are screen coordinates. They must be turned into client coordinates
                // before CalcHitInfo can find the node under the cursor.
                Point pos = trlAree.PointToClient(new Point(e.X, e.Y));
                // hitInfo.Node is null when the cursor is over empty space, and most branches
                // below refuse the drop in that case.
                TreeListHitInfo hitInfo = trlAree.CalcHitInfo(pos);
                // With no flag set, the drag began inside trlAree. If more than one flag were set,
                // the else-if chain below gives environment priority over address, and address
                // over device.
                if (!_dragEnvironment && !_dragAddress && !_dragDevice)
                {
                    // Only a single selected node can be dragged, because everything below reads
                    // Selection[0] alone.
                    if (trlAree.Selection.Count > 1)
                        e.Effect = DragDropEffects.None;
                    else if (hitInfo.Node != null)
                    {
                        // A selected node with a parent is a nested node. Selected root nodes are
                        // handled by the last else-if of this block, where only an area dropped on
                        // another area may move.
                        if (trlAree.Selection[0].ParentNode != null)
                        {
                            // Nodes tagged with a string are fixed grouping nodes. They are never
                            // moved. A node is also never dropped onto itself or its own children.
                            if (trlAree.Selection[0].Tag.GetType() == typeof(string) || hitInfo.Node == trlAree.Selection[0] || hitInfo.Node.HasAsParent(trlAree.Selection[0]))
                                e.Effect = DragDropEffects.None;
                            else if (hitInfo.Node.ParentNode == trlAree.Selection[0].ParentNode || hitInfo.Node == trlAree.Selection[0].ParentNode)
                            {
                                // This branch runs when the target is a sibling of the dragged
                                // node or its own parent. Only a target that carries an area tag
                                // accepts the drop.
                                if (hitInfo.Node.Tag != null)
                                {
                                    // Example: environment E sits under area P, and sibling area S
                                    // already holds an environment with E's ID. Dropping E on S
                                    // gives None. If S holds no such environment, the result is
                                    // Move.
                                    if (hitInfo.Node.Tag.GetType() == typeof(BIGAreaDB))
                                    {
                                        // Only environments are checked for duplicates. Any other
                                        // node dragged onto an area in this branch moves with no
                                        // check.
                                        if (trlAree.Selection[0].Tag.GetType() == typeof(BIGEnvironmentDB))
                                        {
                                            // Set once the target already has a child environment
                                            // with the same ID as the dragged one. The loop
                                            // condition stops the scan at the first hit.
                                            bool _contains = false;
                                            // Only the target's direct children are scanned. An
                                            // equal ID deeper in the tree does not block the move.
                                            for (int i = 0; i < hitInfo.Node.Nodes.Count && !_contains; i++)
                                            {
                                                // IDs are compared instead of node references,
                                                // because two nodes can carry the same environment.
                                                // The type test comes first so that children of
                                                // other types are skipped before the cast.
                                                if (hitInfo.Node.Nodes[i].Tag.GetType() == typeof(BIGEnvironmentDB) && ((BIGEnvironmentDB)trlAree.Selection[0].Tag).ID == ((BIGEnvironmentDB)hitInfo.Node.Nodes[i].Tag).ID)
                                                    _contains = true;
                                            }
                                            // A duplicate refuses the move, so an area never lists
                                            // the same environment twice through a drag.
                                            if (_contains)
                                                e.Effect = DragDropEffects.None;
                                            else
                                                e.Effect = DragDropEffects.Move;
                                        }
                                        else
                                            e.Effect = DragDropEffects.Move;
                                    }
                                    else
                                        e.Effect = DragDropEffects.None;
                                }
                                else
                                    e.Effect = DragDropEffects.None;
                            }
                            else if (hitInfo.Node.Tag != null)
                            {
                                // This branch handles a target in another part of the tree that is
                                // neither a sibling nor the parent. An environment can never
                                // receive a drop.
                                if (hitInfo.Node.Tag.GetType() == typeof(BIGEnvironmentDB))
                                    e.Effect = DragDropEffects.None;
                                else if (hitInfo.Node.Tag.GetType() == typeof(BIGAreaDB))
                                {
                                    // Moving to a different area is allowed only for environments
                                    // and areas. Any other tagged node gets None.
                                    if (trlAree.Selection[0].Tag != null)
                                    {
                                        if (trlAree.Selection[0].Tag.GetType() == typeof(BIGEnvironmentDB) ||
                                            trlAree.Selection[0].Tag.GetType() == typeof(BIGAreaDB))
                                        {
                                            // The dragged node must currently hang under an area.
                                            // Items held by master zones or grouping nodes cannot
                                            // be moved into an area this way.
                                            if (trlAree.Selection[0].ParentNode.Tag.GetType() == typeof(BIGAreaDB))
                                            {
                                                // The same duplicate rule as in the sibling branch:
                                                // an environment already present by ID under the
                                                // target area blocks the move.
                                                if (trlAree.Selection[0].Tag.GetType() == typeof(BIGEnvironmentDB))
                                                {
                                                    bool _contains = false;
                                                    // The scan again covers only the direct children of
                                                    // the target area and stops at the first equal ID.
                                                    for (int i = 0; i < hitInfo.Node.Nodes.Count && !_contains; i++)
                                                    {
                                                        if (hitInfo.Node.Nodes[i].Tag.GetType() == typeof(BIGEnvironmentDB) && ((BIGEnvironmentDB)trlAree.Selection[0].Tag).ID == ((BIGEnvironmentDB)hitInfo.Node.Nodes[i].Tag).ID)
                                                            _contains = true;
                                                    }
                                                    // Areas skip this check and always move here, as
                                                    // long as their parent is an area.
                                                    if (_contains)
                                                        e.Effect = DragDropEffects.None;
                                                    else
                                                        e.Effect = DragDropEffects.Move;
                                                }
                                                else
                                                    e.Effect = DragDropEffects.Move;
                                            }
                                            else
                                                e.Effect = DragDropEffects.None;
                                        }
                                        else
                                            e.Effect = DragDropEffects.None;
                                    }
                                }
                                else if (hitInfo.Node.Tag.GetType() == typeof(BIGMasterZoneDB))
                                {
                                    // A master zone refuses every drop of a node from inside the
                                    // area tree.
                                    if (trlAree.Selection[0].Tag != null)
                                        e.Effect = DragDropEffects.None;
                                }
                                else if (hitInfo.Node.Tag.GetType() == typeof(string) && hitInfo.Node.Tag.ToString() == "RootMasterZone")
                                    e.Effect = DragDropEffects.None;
                                else if (hitInfo.Node.Tag.GetType() == typeof(BIGMasterFunctionDB))
                                {
                                    // A master function accepts only copies, and only from another
                                    // Priority master function. This route lets a device or
                                    // address be copied from one function to another.
                                    if (trlAree.Selection[0].Tag != null)
                                    {
                                        // Only functions of kind Priority take drops. Every other
                                        // kind gets None.
                                        if (((BIGMasterFunctionDB)hitInfo.Node.Tag).Kind == MasterFunctionKind.Priority)
                                        {
                                            // Devices are matched to the function by
                                            // IDMelvetoDevice. Addresses are matched in the next
                                            // branch by IDDeviceKind.
                                            if (trlAree.Selection[0].Tag.GetType() == typeof(BIGDeviceDB))
                                            {
                                                // The dragged device's parent tag is cast to
                                                // BIGMasterFunctionDB. So the device must come from
                                                // a master function, and that function must also be
                                                // of kind Priority.
                                                if (((BIGMasterFunctionDB)trlAree.Selection[0].ParentNode.Tag).Kind == MasterFunctionKind.Priority)
                                                {
                                                    // A function with IDMelvetoDevice of zero or less is
                                                    // not bound to a device type and accepts no device.
                                                    // Otherwise the types must match exactly.
                                                    if (((BIGMasterFunctionDB)hitInfo.Node.Tag).IDMelvetoDevice > 0)
                                                    {
                                                        // Example: a function with IDMelvetoDevice 7 accepts
                                                        // a device whose IDMelvetoDevice is 7. A device with
                                                        // 8 gets None before the Globals check is ever made.
                                                        if (((BIGMasterFunctionDB)hitInfo.Node.Tag).IDMelvetoDevice == ((BIGDeviceDB)trlAree.Selection[0].Tag).IDMelvetoDevice)
                                                        {
                                                            // The final answer comes from
                                                            // Globals.EnableCopyObjectToMasterFunction. Here it
                                                            // receives the device and -1 as the third argument,
                                                            // while the address branch passes null and the
                                                            // address ID instead.
                                                            if (Globals.EnableCopyObjectToMasterFunction((BIGMasterFunctionDB)hitInfo.Node.Tag, ((BIGDeviceDB)trlAree.Selection[0].Tag), -1))
                                                                e.Effect = DragDropEffects.Copy;
                                                            else
                                                                e.Effect = DragDropEffects.None;
                                                        }
                                                        else
                                                            e.Effect = DragDropEffects.None;
                                                    }
                                                    else
                                                        e.Effect = DragDropEffects.None;
                                                }
                                                else
                                                    e.Effect = DragDropEffects.None;
                                            }
                                            else if (trlAree.Selection[0].Tag.GetType() == typeof(BIGAddressDB))
                                            {
                                                // As with devices, the address must be dragged from
                                                // under a Priority master function.
                                                if (((BIGMasterFunctionDB)trlAree.Selection[0].ParentNode.Tag).Kind == MasterFunctionKind.Priority)
                                                {
                                                    // A function with IDDeviceKind of zero or less
                                                    // accepts no address. Otherwise the address's
                                                    // IDDeviceKind must equal the function's
                                                    // IDDeviceKind.
                                                    if (((BIGMasterFunctionDB)hitInfo.Node.Tag).IDDeviceKind > 0)
                                                    {
                                                        if (((BIGMasterFunctionDB)hitInfo.Node.Tag).IDDeviceKind == ((BIGAddressDB)trlAree.Selection[0].Tag).IDDeviceKind)
                                                        {
                                                            // The address branch passes null instead of a
                                                            // device, together with the address ID, so the same
                                                            // Globals check covers both kinds of object.
                                                            if (Globals.EnableCopyObjectToMasterFunction((BIGMasterFunctionDB)hitInfo.Node.Tag, null, ((BIGAddressDB)trlAree.Selection[0].Tag).ID))
                                                                e.Effect = DragDropEffects.Copy;
                                                            else
                                                                e.Effect = DragDropEffects.None;
                                                        }
                                                        else
                                                            e.Effect = DragDropEffects.None;
                                                    }
                                                    else
                                                        e.Effect = DragDropEffects.None;
                                                }
                                                else
                                                    e.Effect = DragDropEffects.None;
                                            }
                                            else
                                                e.Effect = DragDropEffects.None;
                                        }
                                        else
                                            e.Effect = DragDropEffects.None;
                                    }
                                    else
                                        e.Effect = DragDropEffects.None;
                                }
                                else
                                    e.Effect = DragDropEffects.None;
                            }
                            else
                                e.Effect = DragDropEffects.None;
                        }
                        else if (hitInfo.Node.Tag != null)
                        {
                            // Root-level drag: only an area dropped onto another area, outside its own
                            // branch, moves. Environments and all other targets refuse it.
                            if (hitInfo.Node.Tag.GetType() == typeof(BIGAreaDB))
                            {
                                // Example: root area R1 dropped on area A1, which lies inside R1's
                                // own branch, gives None. The same R1 dropped on an unrelated area
                                // A2 gives Move. A non-area root never moves.
                                if (trlAree.Selection[0].Tag.GetType() == typeof(BIGAreaDB) && hitInfo.Node != trlAree.Selection[0] && !hitInfo.Node.HasAsParent(trlAree.Selection[0]))
                                    e.Effect = DragDropEffects.Move;
                                else
                                    e.Effect = DragDropEffects.None;
                            }
                            else if (hitInfo.Node.Tag.GetType() == typeof(BIGEnvironmentDB))
                                e.Effect = DragDropEffects.None;
                            else
                                e.Effect = DragDropEffects.None;
                        }
                    }
                    else
                        e.Effect = DragDropEffects.None;
                }
                else
                if (_dragEnvironment)
                {
                    // An environment drag comes from trlAmbienti, so its selection is read instead
                    // of trlAree's. Every accepted drop here is a Copy, never a Move.
                    if (trlAmbienti.Selection.Count > 1)
                        e.Effect = DragDropEffects.None;
                    else if (trlAmbienti.Selection[0].Tag != null)
                    {
                        // An environment and a master function are the only two source types
                        // handled. Any other tag gets None.
                        if (trlAmbienti.Selection[0].Tag.GetType() == typeof(BIGEnvironmentDB))
                        {
                            if (hitInfo.Node != null)
                            {
                                // An environment target always refuses. An environment whose
                                // TypeEnvironment is ModeRoot is refused on every target.
                                if (hitInfo.Node.Tag.GetType() == typeof(BIGEnvironmentDB) || ((BIGEnvironmentDB)trlAmbienti.Selection[0].Tag).TypeEnvironment == EnvironmentType.ModeRoot)
                                    e.Effect = DragDropEffects.None;
                                else if (hitInfo.Node.Tag.GetType() == typeof(BIGAreaDB))
                                {
                                    // An environment can be copied into an area only once. An
                                    // existing child environment with the same ID gives None.
                                    bool _contains = false;
                                    for (int i = 0; i < hitInfo.Node.Nodes.Count && !_contains; i++)
                                    {
                                        if (hitInfo.Node.Nodes[i].Tag.GetType() == typeof(BIGEnvironmentDB) && ((BIGEnvironmentDB)trlAmbienti.Selection[0].Tag).ID == ((BIGEnvironmentDB)hitInfo.Node.Nodes[i].Tag).ID)
                                            _contains = true;
                                    }
                                    if (_contains)
                                        e.Effect = DragDropEffects.None;
                                    else
                                        e.Effect = DragDropEffects.Copy;
                                }
                                else if (hitInfo.Node.Tag.GetType() == typeof(BIGMasterZoneDB))
                                {
                                    // A ModeMaster environment cannot be added to a master zone.
                                    // Any other mode is allowed if it is not already present.
                                    if (((BIGEnvironmentDB)trlAmbienti.Selection[0].Tag).TypeEnvironment != EnvironmentType.ModeMaster)
                                    {
                                        bool _contains = false;
                                        // A master zone keeps its environments under its first
                                        // child node, Nodes[0], so the duplicate scan runs there
                                        // and not over the zone's direct children.
                                        for (int i = 0; i < hitInfo.Node.Nodes[0].Nodes.Count && !_contains; i++)
                                        {
                                            if (hitInfo.Node.Nodes[0].Nodes[i].Tag.GetType() == typeof(BIGEnvironmentDB) && ((BIGEnvironmentDB)trlAmbienti.Selection[0].Tag).ID == ((BIGEnvironmentDB)hitInfo.Node.Nodes[0].Nodes[i].Tag).ID)
                                                _contains = true;
                                        }
                                        if (_contains)
                                            e.Effect = DragDropEffects.None;
                                        else
                                            e.Effect = DragDropEffects.Copy;
                                    }
                                    else
                                        e.Effect = DragDropEffects.None;
                                }
                                else if (hitInfo.Node.Tag.GetType() == typeof(string) && hitInfo.Node.Tag.ToString() == "RootMasterEnvironment")
                                {
                                    // The grouping node tagged "RootMasterEnvironment" holds
                                    // environments directly, so here its direct children are
                                    // scanned for the same ID.
                                    if (((BIGEnvironmentDB)trlAmbienti.Selection[0].Tag).TypeEnvironment != EnvironmentType.ModeMaster)
                                    {
                                        bool _contains = false;
                                        for (int i = 0; i < hitInfo.Node.Nodes.Count && !_contains; i++)
                                        {
                                            if (hitInfo.Node.Nodes[i].Tag.GetType() == typeof(BIGEnvironmentDB) && ((BIGEnvironmentDB)trlAmbienti.Selection[0].Tag).ID == ((BIGEnvironmentDB)hitInfo.Node.Nodes[i].Tag).ID)
                                                _contains = true;
                                        }
                                        if (_contains)
                                            e.Effect = DragDropEffects.None;
                                        else
                                            e.Effect = DragDropEffects.Copy;
                                    }
                                    else
                                        e.Effect = DragDropEffects.None;
                                }
                                else
                                    e.Effect = DragDropEffects.None;
                            }
                            else
                                e.Effect = DragDropEffects.None;
                        }
                        else if (trlAmbienti.Selection[0].Tag.GetType() == typeof(BIGMasterFunctionDB))
                        {
                            // A master function dragged from trlAmbienti can only be copied into a
                            // master zone.
                            if (hitInfo.Node != null)
                            {
                                if (hitInfo.Node.Tag.GetType() == typeof(BIGMasterZoneDB))
                                {
                                    bool _contains = false;
                                    // A master zone keeps its functions under its second child
                                    // node, Nodes[1]. An equal function ID there refuses the copy.
                                    for (int i = 0; i < hitInfo.Node.Nodes[1].Nodes.Count && !_contains; i++)
                                    {
                                        if (hitInfo.Node.Nodes[1].Nodes[i].Tag.GetType() == typeof(BIGMasterFunctionDB) && ((BIGMasterFunctionDB)trlAmbienti.Selection[0].Tag).ID == ((BIGMasterFunctionDB)hitInfo.Node.Nodes[1].Nodes[i].Tag).ID)
                                            _contains = true;
                                    }
                                    if (_contains)
                                        e.Effect = DragDropEffects.None;
                                    else
                                        e.Effect = DragDropEffects.Copy;
                                }
                                else
                                    e.Effect = DragDropEffects.None;
                            }
                            else
                                e.Effect = DragDropEffects.None;
                        }
                        else
                            e.Effect = DragDropEffects.None;
                    }
                    else
                        e.Effect = DragDropEffects.None;
                }
                else
                if (_dragAddress)
                {
                    // Unlike the other branches, which test Count > 1, this test is != 1, so an
                    // empty selection is refused as well.
                    if (trlIndirizziOggetti.Selection.Count != 1)
                        e.Effect = DragDropEffects.None;
                    else if (trlIndirizziOggetti.Selection[0].Tag != null && trlIndirizziOggetti.Selection[0].Tag.GetType() == typeof(BIGAddressDB))
                    {
                        // An address dragged from trlIndirizziOggetti can only land on a Priority
                        // master function that is bound to the same IDDeviceKind.
                        if (hitInfo.Node != null)
                        {
                            if (hitInfo.Node.Tag.GetType() == typeof(BIGMasterFunctionDB))
                            {
                                // Functions of any other kind refuse addresses.
                                if (((BIGMasterFunctionDB)hitInfo.Node.Tag).Kind == MasterFunctionKind.Priority)
                                {
                                    // IDDeviceKind of zero or less means the function takes no
                                    // address at all.
                                    if (((BIGMasterFunctionDB)hitInfo.Node.Tag).IDDeviceKind > 0)
                                    {
                                        // Example: function IDDeviceKind 3 and address
                                        // IDDeviceKind 3 go on to the duplicate check, while an
                                        // address with IDDeviceKind 4 gets None.
                                        if (((BIGMasterFunctionDB)hitInfo.Node.Tag).IDDeviceKind == ((BIGAddressDB)trlIndirizziOggetti.Selection[0].Tag).IDDeviceKind)
                                        {
                                            bool _contains = false;
                                            // The function's direct children are scanned for an
                                            // address with the same ID, so an address is never
                                            // listed twice under one function.
                                            for (int i = 0; i < hitInfo.Node.Nodes.Count && !_contains; i++)
                                            {
                                                // Every child's tag is cast to BIGAddressDB and
                                                // compared by ID.
                                                if (((BIGAddressDB)trlIndirizziOggetti.Selection[0].Tag).ID == ((BIGAddressDB)hitInfo.Node.Nodes[i].Tag).ID)
                                                    _contains = true;
                                            }
                                            // Unlike the copy from another function, this route
                                            // does not ask
                                            // Globals.EnableCopyObjectToMasterFunction. The
                                            // duplicate check alone decides.
                                            if (!_contains)
                                                e.Effect = DragDropEffects.Copy;
                                            else
                                                e.Effect = DragDropEffects.None;
                                        }
                                        else
                                            e.Effect = DragDropEffects.None;
                                    }
                                    else
                                        e.Effect = DragDropEffects.None;
                                }
                                else
                                    e.Effect = DragDropEffects.None;
                            }
                            else
                                e.Effect = DragDropEffects.None;
                        }
                        else
                            e.Effect = DragDropEffects.None;
                    }
                    else
                        e.Effect = DragDropEffects.None;
                }
                else if (_dragDevice)
                {
                    // A device drag comes from trlDispositivi, and only a single selected device
                    // is judged.
                    if (trlDispositivi.Selection.Count > 1)
                        e.Effect = DragDropEffects.None;
                    else if (trlDispositivi.Selection[0].Tag != null)
                    {
                        // The device can only be copied onto a Priority master function in the
                        // area tree.
                        if (hitInfo.Node != null)
                        {
                            if (hitInfo.Node.Tag.GetType() == typeof(BIGMasterFunctionDB))
                            {
                                // Functions of other kinds refuse devices.
                                if (((BIGMasterFunctionDB)hitInfo.Node.Tag).Kind == MasterFunctionKind.Priority)
                                {
                                    // A function with IDDeviceKind above zero is the kind that
                                    // takes addresses in the branch above, and here it refuses
                                    // devices.
                                    if (((BIGMasterFunctionDB)hitInfo.Node.Tag).IDDeviceKind > 0)
                                        e.Effect = DragDropEffects.None;
                                    else
                                    {
                                        // The source tag is cast directly to BIGDeviceDB with no
                                        // type check. Any tag that is not a device throws and ends
                                        // in the catch.
                                        BIGDeviceDB device = (BIGDeviceDB)trlDispositivi.Selection[0].Tag;
                                        BIGMasterFunctionDB masterFunction = (BIGMasterFunctionDB)hitInfo.Node.Tag;
                                        // Unlike the device copy inside the area tree, there is no
                                        // test that IDMelvetoDevice is above zero. Equality alone,
                                        // or the thermostat case, is enough to reach the Globals
                                        // check.
                                        if (masterFunction.IDMelvetoDevice == device.IDMelvetoDevice ||
                                             ((masterFunction.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice) && (WCSDeviceManager.DeviceIsABThermostat(device.IDMelvetoDevice, false))))            //Se il device viene clonato all'interno dello stesso tipo di dispositivo oppure si tratta di copiare un termostato virtuale su un qualsiasi termostato
                                        {
                                            // Globals.EnableCopyObjectToMasterFunction has the
                                            // last word, with -1 as the third argument, just as
                                            // for a device copied between functions.
                                            if (Globals.EnableCopyObjectToMasterFunction((BIGMasterFunctionDB)hitInfo.Node.Tag, ((BIGDeviceDB)trlDispositivi.Selection[0].Tag), -1))
                                                e.Effect = DragDropEffects.Copy;
                                            else
                                                e.Effect = DragDropEffects.None;
                                        }
                                        else
                                            e.Effect = DragDropEffects.None;
                                    }
                                }
                                else
                                    e.Effect = DragDropEffects.None;
                            }
                            else
                                e.Effect = DragDropEffects.None;
                        }
                        else
                            e.Effect = DragDropEffects.None;
                    }
                    else
                        e.Effect = DragDropEffects.None;
                }
                else
                    e.Effect = DragDropEffects.None;
            }
            catch (Exception err)
            {
                // The exception is only logged and not rethrown, and nothing is logged when
                // BigLogger is null. e.Effect keeps whatever value it held when the exception was
                // thrown.
                Globals.BigLogger?.LogException(err);
            }
        }
    }
}
