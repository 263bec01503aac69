/*
 * Wraps a BIGTreeNodeDB together with permission and read-only flags and a list of child wrappers,
 * forming a tree. Setting Permission, PermissionDefined, ReadOnly or ReadOnlyDefined copies the
 * value to every descendant, so a change at one node overrides its whole subtree. PermissionColor
 * and GroupPermissionColor are recomputed on each read by walking the subtree, and GetTreeNodeByID
 * searches it depth first.
 */
using System;
using System.Collections.Generic;

using System.Linq;

namespace BIG.Database.Classes
{
    /// <summary>
    /// ClassInterfaceType.None means COM clients reach this class only through
    /// IBIGTreeNodeDBANDChildren.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None), System.Runtime.InteropServices.ComVisible(true)]
    public class BIGTreeNodeDBANDChildren : IBIGTreeNodeDBANDChildren
    {
        /// <summary>
        /// Callers set this public field; TreeNode only reads it, and GetTreeNodeByID needs it
        /// non-null on every node it visits.
        /// </summary>
        public BIG.Database.Classes.BIGTreeNodeDB treeNode;
        public bool permission;
        public bool readOnly;
        public bool groupReadOnly;

        private List<BIG.Database.Classes.BIGTreeNodeDBANDChildren> children;
        public List<BIGTreeNodeDBANDChildren> Children
        {
            get { return children; }
            set { children = value; }
        }

        /// <summary>
        /// Both start true while permission starts false, so a new node shows pcdPermissionDenied
        /// as its PermissionColor.
        /// </summary>
        public bool permissionDefined = true;
        public bool readOnlyDefined = true;

        /// <summary>
        /// Starts true, so a new leaf's GroupPermissionColor is pcdPermissionGranted.
        /// </summary>
        public bool groupPermission = true;

        public BIGTreeNodeDBANDChildren()
        {
            children = new List<BIGTreeNodeDBANDChildren>();
        }

        public int ChildrenCount()
        {
            return children.Count();
        }

        /// <summary>
        /// Returns null for an Index at or past the count.
        /// </summary>
        public BIGTreeNodeDBANDChildren GetChildren(int Index)
        {
            if (Index < children.Count)
                return children[Index];
            else
                return null;
        }

        public BIGTreeNodeDB TreeNode
        {
            get { return treeNode; }
        }

        public bool PermissionDefined
        {
            get { return permissionDefined; }
            set
            {
                // The child setters recurse, so every descendant gets the value.
                permissionDefined = value;
                foreach (BIGTreeNodeDBANDChildren child in children)
                {
                    child.PermissionDefined = value;
                }
            }
        }

        public bool Permission
        {
            get { return permission; }
            set
            {
                permission = value;
                foreach (BIGTreeNodeDBANDChildren child in children)
                {
                    child.Permission = value;
                }
            }
        }

        public bool GroupPermission
        {
            get { return groupPermission; }
            set
            {
            }
        }

        /// <summary>
        /// A granted node with one denied child is pcdPermissionHierarchy, and so is its granted
        /// parent, because hierarchy passes upward. An undefined node is pcdPermissionSubtree if
        /// any child has a color, and pcdPermissionNone otherwise.
        /// </summary>
        public BIG.Static.Enum.PermissionColor PermissionColor
        {
            get
            {
                BIG.Static.Enum.PermissionColor color = BIG.Static.Enum.PermissionColor.pcdNone;
                if (permissionDefined)
                {
                    if (!permission)
                        color = BIG.Static.Enum.PermissionColor.pcdPermissionDenied;
                    else
                    {
                        color = BIG.Static.Enum.PermissionColor.pcdPermissionGranted;
                        if (children.FindIndex(child => (child.PermissionColor == BIG.Static.Enum.PermissionColor.pcdPermissionDenied) ||
                                                        (child.PermissionColor == BIG.Static.Enum.PermissionColor.pcdPermissionHierarchy)) >= 0)
                        {
                            color = BIG.Static.Enum.PermissionColor.pcdPermissionHierarchy;
                        }
                    }
                }
                else
                {
                    if (children.FindIndex(child => (child.PermissionColor != BIG.Static.Enum.PermissionColor.pcdNone)) >= 0)
                        color = BIG.Static.Enum.PermissionColor.pcdPermissionSubtree;
                }
                return color;
            }
        }

        /// <summary>
        /// A node whose groupPermission is false is denied regardless of its children. Any
        /// non-granted descendant turns each granted ancestor into pcdPermissionHierarchy.
        /// </summary>
        public BIG.Static.Enum.PermissionColor GroupPermissionColor
        {
            get
            {
                BIG.Static.Enum.PermissionColor color = BIG.Static.Enum.PermissionColor.pcdPermissionGranted;
                if (!groupPermission)
                    color = BIG.Static.Enum.PermissionColor.pcdPermissionDenied;
                else
                {
                    if (children.FindIndex(child => (child.GroupPermissionColor != BIG.Static.Enum.PermissionColor.pcdPermissionGranted)) >= 0)
                    {
                        color = BIG.Static.Enum.PermissionColor.pcdPermissionHierarchy;
                    }
                }
                return color;
            }
        }

        public bool ReadOnlyDefined
        {
            get { return readOnlyDefined; }
            set
            {
                readOnlyDefined = value;
                foreach (BIGTreeNodeDBANDChildren child in children)
                {
                    child.ReadOnlyDefined = value;
                }
            }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                foreach (BIGTreeNodeDBANDChildren child in children)
                {
                    child.ReadOnly = value;
                }
            }
        }

        public bool GroupReadOnly
        {
            get { return groupReadOnly; }
            set
            {
            }
        }

        /// <summary>
        /// Pre-order search of this node and then each child subtree in list order; the first match
        /// wins, and null means not found.
        /// </summary>
        public BIGTreeNodeDBANDChildren GetTreeNodeByID(int IDTreenode)
        {

            if (TreeNode.ID == IDTreenode) return this;
            for (int i = 0; i < children.Count; i++)
            {
                BIGTreeNodeDBANDChildren child = children[i].GetTreeNodeByID(IDTreenode);
                if (child != null)
                    return child;
            }
            return null;
        }
    }
}
