// The form of LoadNodeAddress3 that Configuration.AreaTreeDrop (a piece from another version) calls with
// a data row of the ADDRESSES table instead of an address object; kept beside the object form as an
// overload. The node gets the same text and icon as from the object form; its Tag is the address
// object read by the row's ID, as the other address nodes of the trees hold.
using System;
using System.Data;
using BIG.Database.Classes;
using DevExpress.XtraTreeList.Nodes;

namespace Melveto.WCS.Package
{
    public static partial class ConfigurationUtilities
    {
        public static void LoadNodeAddress3(TreeListNode Node, DataRow Address, string Column, string Value = null)
        {
            try
            {
                BIGAddressDB address;
                if (Globals.BigQuery.GetAddressByID(Convert.ToInt32(Address["ID"]), out address) && address != null)
                {
                    LoadNodeAddress3(Node, address, Column, Value);
                }
                else
                {
                    Node.SetValue(Column, Value ?? Convert.ToString(Address["ADDRESS"]) + " " + Convert.ToString(Address["NAME"]));
                    Node.Tag = null;
                    Node.StateImageIndex = 12;
                }
            }
            catch (Exception e)
            {
                Globals.BigLogger?.LogException(e);
            }
        }
    }
}
