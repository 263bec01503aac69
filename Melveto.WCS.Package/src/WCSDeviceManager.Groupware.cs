// The groupware members of WCSDeviceManager that the areas-tree drop handler (Configuration.AreaTreeDrop)
// calls, written from those callers. No groupware device kind is registered in this version
// (Globals.IDMelvetoGroupwareDevice stays -1), so no device is groupware and the groupware branches
// of the callers are not taken.
using BIG.Database.Classes;
using DevExpress.XtraTreeList.Nodes;

namespace Melveto.WCS.Package
{
    public static partial class WCSDeviceManager
    {
        public static bool DeviceIsGroupware(int IDMelvetoDevice)
        {
            return Globals.IDMelvetoGroupwareDevice > 0 && IDMelvetoDevice == Globals.IDMelvetoGroupwareDevice;
        }

        /// <summary>
        /// When the node holds a groupware device, adds the device's custom description to the node's
        /// text in the areas column (the callers copy that text afterwards). Returns whether the node
        /// holds a groupware device.
        /// </summary>
        public static bool CheckIsGroupwareAndApplyCustomFields(TreeListNode Node, bool NodeJustLoaded = false)
        {
            BIGDeviceDB device = Node == null ? null : Node.Tag as BIGDeviceDB;
            if (device == null || !DeviceIsGroupware(device.IDMelvetoDevice))
                return false;
            string custom = device.GetCustomDescription(0, "");
            if (!string.IsNullOrEmpty(custom))
                Node.SetValue(ConstantsTranslatable.ColonnaTreeAree, Node.GetDisplayText(ConstantsTranslatable.ColonnaTreeAree) + " " + custom);
            return true;
        }
    }
}
