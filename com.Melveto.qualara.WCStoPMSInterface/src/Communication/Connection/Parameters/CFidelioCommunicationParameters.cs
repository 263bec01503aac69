/*
 * Holds the IP and port of a network PMS link, with sentinel defaults that IsNull treats as unset.
 */
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Parameters
{
    internal class CFidelioCommunicationParameters: INetCommunicationParameters
    {
        internal const String UNDEFINED_IP_STR = "UNDEFINED";
        /// <summary>
        /// An int sentinel. -1 is below every valid port number, so it marks the port as unset.
        /// </summary>
        internal const int UNDEFINED_PORT_STR = -1;
        private String ip = UNDEFINED_IP_STR;
        private int port = UNDEFINED_PORT_STR;

        public String IP
        {
            get { return ip; }
            set { ip = value; }
        }
        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        internal CFidelioCommunicationParameters():base()
        {
        }
        /// <summary>
        /// Chains to the parameterless constructor, then overwrites both sentinels with the given
        /// values.
        /// </summary>
        internal CFidelioCommunicationParameters(String ip, int port):this()
        {
            this.ip = ip;
            this.port = port;
        }
        public Boolean IsNull()
        {
            return ip.Equals(UNDEFINED_IP_STR) || ip.Equals(string.Empty) || port == UNDEFINED_PORT_STR;
        }
    }
}
