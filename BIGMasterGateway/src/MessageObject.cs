/*
 * Records which instance and TCP client a message came from, together with its final-gateway
 * message ID and its master message ID. All values are set in the constructor and exposed
 * read-only.
 */
using System;

namespace BIG.Gateways
{
    public class MessageObject
    {
        #region Properties

        #region InstanceGUID

        private String instanceGUID;

        public String InstanceGUID
        {
            get
            {
                return instanceGUID;
            }
        }

        #endregion

        #region IDMessageFinalgateway

        private Int64 idMessageFinalgateway;

        public Int64 IDMessageFinalgateway
        {
            get
            {
                return idMessageFinalgateway;
            }
        }

        #endregion

        #region IDMessageMaster

        private Int64 idMessageMaster;

        public Int64 IDMessageMaster
        {
            get
            {
                return idMessageMaster;
            }
        }

        #endregion

        #region Client

        private BIG.Shared.Classes.BIGTCPClient client = null;

        public BIG.Shared.Classes.BIGTCPClient Client
        {
            get
            {
                return client;
            }
        }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// IDMessageMaster arrives as Int32 and is widened to the Int64 field, so the master ID can
        /// only hold Int32 values.
        /// </summary>
        public MessageObject(String InstanceGUID, Int64 IDMessageFinalgateway, Int32 IDMessageMaster, BIG.Shared.Classes.BIGTCPClient Client)
        {
            instanceGUID = InstanceGUID;
            idMessageFinalgateway = IDMessageFinalgateway;
            idMessageMaster = IDMessageMaster;
            client = Client;
        }

        #endregion
    }
}
