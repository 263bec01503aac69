/*
 * Creates new areas from a DevExpress tree of areas. Each method appends a node and labels it with
 * a localized default name plus a child count. It links a new BIGAreaDB record to a parent area ID
 * taken from the parent node's Tag, then saves it through SaveChanges. A node's Tag holds its
 * saved BIGAreaDB, which later calls read to find parent IDs. Both methods move focus to the new
 * node, so after a call the focused node is the created area.
 */
using BIG.Database.Classes;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Melveto.WCS.Package
{
    public static partial class ConfigurationUtilities
    {
        #region Creazione nuove aree
        public static void NewAreaSameLevel(TreeList TreeAree)
        {
            // Declared outside the try so the catch can remove a node that was appended before the
            // failure.
            TreeListNode newNode = null;
            try
            {
                var currentArea = new BIGAreaDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

                // A root-level focused node has no parent, so it takes the else branch and the new
                // area is also added at root level, the same as when nothing is focused.
                if (TreeAree.FocusedNode?.ParentNode != null)
                {
                    newNode = TreeAree.AppendNode("", TreeAree.FocusedNode.ParentNode);
                    // AppendNode adds at the end, so LastNode is the new node and the count
                    // already includes it: a parent with two existing children yields the name
                    // suffix 3.
                    TreeAree.FocusedNode.ParentNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, MultiLang.ml.ml_string(674, "Nuova area") + TreeAree.FocusedNode.ParentNode.Nodes.Count.ToString());
                    TreeAree.FocusedNode.ParentNode.LastNode.StateImageIndex = 1;
                    // Read before focus moves. If the parent was never saved, its Tag is null, the
                    // cast throws, and the catch deletes the new node.
                    currentArea.ParentArea = ((BIGAreaDB)TreeAree.FocusedNode.ParentNode.Tag).ID;
                    TreeAree.FocusedNode = TreeAree.FocusedNode.ParentNode.LastNode;

                    // FocusedNode is now the new node, whose parent is the same one, so the
                    // description matches the label set above.
                    currentArea.AreaDescription = MultiLang.ml.ml_string(674, "Nuova area") + TreeAree.FocusedNode.ParentNode.Nodes.Count.ToString();
                    currentArea.CustomAreaDescription = MultiLang.ml.ml_string(674, "Nuova area") + TreeAree.FocusedNode.ParentNode.Nodes.Count.ToString();
                }
                else
                {
                    newNode = TreeAree.AppendNode("", -1);
                    TreeAree.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, MultiLang.ml.ml_string(674, "Nuova area") + TreeAree.Nodes.Count.ToString()); ;
                    TreeAree.Nodes.LastNode.StateImageIndex = 1;
                    TreeAree.FocusedNode = TreeAree.Nodes.LastNode;
                    // Zero is the parent ID stored for root-level areas.
                    currentArea.ParentArea = 0;

                    currentArea.AreaDescription = MultiLang.ml.ml_string(674, "Nuova area") + TreeAree.Nodes.Count.ToString();
                    currentArea.CustomAreaDescription = MultiLang.ml.ml_string(674, "Nuova area") + TreeAree.Nodes.Count.ToString();
                }
                currentArea.InstanceGuid = Globals.CurrentFalconGatewayInstanceGuid;
                // The Tag is set only when SaveChanges succeeds; on failure the appended node is
                // removed from the tree.
                if (currentArea.SaveChanges(Globals.CurrentUserLogged.Username))
                    TreeAree.FocusedNode.Tag = currentArea;
                else
                    TreeAree.DeleteNode(newNode);
            }
            catch (Exception exce)
            {
                // Errors are logged and swallowed, so callers never see a failure; any node
                // already appended is removed.
                Globals.BigLogger?.LogException(exce, _className, MethodBase.GetCurrentMethod().Name);
                if (newNode != null && newNode.Tag == null)
                    TreeAree.DeleteNode(newNode);
            }
        }

        /// <summary>
        /// Adds a child under the focused node, or a root-level area when nothing is focused.
        /// </summary>
        public static void NewAreaSubLevel(TreeList TreeAree)
        {
            try
            {
                var currentArea = new BIGAreaDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

                if (TreeAree.FocusedNode != null)
                {
                    TreeAree.AppendNode("", TreeAree.FocusedNode);
                    // The label's count is taken after the append, so the first child of a node
                    // gets the suffix 1.
                    TreeAree.FocusedNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, MultiLang.ml.ml_string(674, "Nuova area") + TreeAree.FocusedNode.Nodes.Count.ToString());
                    TreeAree.FocusedNode.LastNode.StateImageIndex = 1;
                    // Must run before focus moves on the next line; afterwards FocusedNode would
                    // be the new, untagged node.
                    currentArea.ParentArea = Convert.ToInt32(((BIGAreaDB)TreeAree.FocusedNode.Tag).ID);
                    TreeAree.FocusedNode = TreeAree.FocusedNode.LastNode;

                    currentArea.AreaDescription = MultiLang.ml.ml_string(674, "Nuova area") + TreeAree.FocusedNode.ParentNode.Nodes.Count.ToString();
                    currentArea.CustomAreaDescription = MultiLang.ml.ml_string(674, "Nuova area") + TreeAree.FocusedNode.ParentNode.Nodes.Count.ToString();
                }
                else
                {
                    TreeAree.AppendNode("", -1);
                    TreeAree.Nodes.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, MultiLang.ml.ml_string(674, "Nuova area") + TreeAree.Nodes.Count.ToString()); ;
                    TreeAree.Nodes.LastNode.StateImageIndex = 1;
                    TreeAree.FocusedNode = TreeAree.Nodes.LastNode;
                    currentArea.ParentArea = 0;

                    currentArea.AreaDescription = MultiLang.ml.ml_string(674, "Nuova area") + TreeAree.Nodes.Count.ToString();
                    currentArea.CustomAreaDescription = MultiLang.ml.ml_string(674, "Nuova area") + TreeAree.Nodes.Count.ToString();
                }
                currentArea.InstanceGuid = Globals.CurrentFalconGatewayInstanceGuid;
                // Focus was moved to the appended node above, so on failure that node is the one
                // removed.
                if (currentArea.SaveChanges(Globals.CurrentUserLogged.Username))
                    TreeAree.FocusedNode.Tag = currentArea;
                else
                    TreeAree.DeleteNode(TreeAree.FocusedNode);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, _className, MethodBase.GetCurrentMethod().Name);
            }
        }
        #endregion
    }
}
