/*
 * Represents one node of a tree, built either from a data reader row (ID, name, handle, parent ID
 * and child counts) or from a gateway description and kind. HandleName joins the handle and name
 * for display, and GatewayKind exposes the gateway enum as an integer.
 */
using BIG.Static;
using System;
using System.Data.SqlClient;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes.Web
{
    public class BIGTreeNode
    {
        #region Dati

        private int id = 0;
        public int ID
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// Reader-built and parameterless nodes keep Enum.GatewayKind.UNKNOWN, so GatewayKind
        /// returns that member's integer value for them.
        /// </summary>
        private int gatewayKind { get { return (int)this._gatewayKind; } }
        public int GatewayKind
        {
            get { return this.gatewayKind; }
        }

        private string name = "";
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        private int handle = -1;
        /// <summary>
        /// Any handle of 0 or more is shown, so handle 7 and name "Pump" give "7 - Pump". The
        /// default -1, kept when HANDLE is DBNull, gives just the name.
        /// </summary>
        public string HandleName
        {
            get
            {
                if (this.handle > -1)
                    return this.handle + " - " + this.name;
                else
                    return this.name;
            }
        }

        private int idParent = 0;
        public int IDParent
        {
            get { return this.idParent; }
            set { this.idParent = value; }
        }

        private int addressCount = 0;
        public int AddressCount
        {
            get { return this.addressCount; }
            set { this.addressCount = value; }
        }

        private int nodeCount = 0;
        public int NodeCount
        {
            get { return this.nodeCount; }
            set { this.nodeCount = value; }
        }


        private Enum.GatewayKind _gatewayKind = Enum.GatewayKind.UNKNOWN;
        #endregion

        #region cTor

        public BIGTreeNode() { }

        /// <summary>
        /// Only the name and kind are set here; ID, parent and counts stay 0 and the handle stays
        /// -1, so HandleName is the description.
        /// </summary>
        public BIGTreeNode(string GatewayDescription, Enum.GatewayKind GatewayKind)
        {
            this.name = GatewayDescription;
            this._gatewayKind = GatewayKind;
        }

        public BIGTreeNode(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                this.id = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["NODE_NAME"]))
                this.name = Conversion.SQLToStr(Reader["NODE_NAME"].ToString());

            if (!DBNull.Value.Equals(Reader["NODE_NAME"]))
                this.name = Conversion.SQLToStr(Reader["NODE_NAME"].ToString());

            if (!DBNull.Value.Equals(Reader["HANDLE"]))
                this.handle = Convert.ToInt32(Reader["HANDLE"]);

            // A DBNull parent leaves 0, the same value used for nodes with no parent set.
            if (!DBNull.Value.Equals(Reader["ID_PARENT_TREENODE"]))
                this.idParent = Convert.ToInt32(Reader["ID_PARENT_TREENODE"]);

            if (!DBNull.Value.Equals(Reader["AddressesCount"]))
                this.addressCount = Convert.ToInt32(Reader["AddressesCount"]);

            if (!DBNull.Value.Equals(Reader["NodesCount"]))
                this.nodeCount = Convert.ToInt32(Reader["NodesCount"]);
        }
        #endregion
    }
}
