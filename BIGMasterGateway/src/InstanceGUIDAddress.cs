/*
 * Collects the distinct address strings for one instance GUID and returns them as a single
 * pipe-joined string. The GUID is fixed at construction.
 */
using System;
using System.Collections.Generic;

namespace BIG.Gateways
{
    public class InstanceGUIDAddress
    {
        #region Local variables

        private String instanceGUID = "";
        private List<String> addresses = new List<string>();

        #endregion

        #region Constructor

        public InstanceGUIDAddress(String InstanceGUID)
        {
            instanceGUID = InstanceGUID;
        }

        #endregion

        #region Functions

        #region AddAddress

        /// <summary>
        /// Skips an address that is already present (an ordinal, case-sensitive match), so each
        /// value appears once, in the order it was first added.
        /// </summary>
        public void AddAddress( String Address)
        {
            if(!addresses.Contains( Address))
                addresses.Add(Address);
        }

        #endregion

        #endregion

        #region Properties

        #region Addresses

        /// <summary>
        /// Joins with "|", for example "A" then "B" gives "A|B"; with no addresses it returns "".
        /// </summary>
        public String Addresses
        {
            get
            {
                return String.Join("|", addresses);
            }
        }
        #endregion

        #region InstanceGUID

        public String InstanceGUID
        {
            get
            {
                return instanceGUID;
            }
        }
        #endregion
       

        #endregion

    }
}
