 /*
  * Node of a tree of mixed database objects, referencing a device, tree node, address or ADS
  * address plus child nodes; every field, Children included, starts null.
  */
 namespace BIG.Database.Classes
{
    using System.Collections.Generic;

    /// <summary>
    /// La classe BIGTreeGeneric
    /// </summary>
    public class BIGTreeGeneric
    {
        public BIGDeviceDB Device;
        public BIGTreeNodeDB Treenode;
        public BIGAddressDB Address;
        public BIGADSAdressesDB ADSAddress;
        public List<BIGTreeGeneric> Children;

        public BIGTreeGeneric()
        {
        }
    }
}
