/*
 * Holds one connected client's identity: instance GUID, user, machine, operating system and tag,
 * plus its TCP client object and login state. The constructor marks the client as logged in at the
 * current time. The IP and port properties read through the TCP client and fall back to defaults
 * when it is missing or throws.
 */
using System;

namespace BIG.Gateways
{
    public class GatewayClientDetails
    {
        #region Properties

        #region InstanceGUID

        private String instanceGUID = "";

        public String InstanceGUID
        {
            get
            {
                return instanceGUID;
            }
            set
            {
                instanceGUID = value;
            }
        }

        #endregion

        #region UserName

        private String userName = "";

        public String UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        #endregion

        #region MachineName

        private String machineName = "";

        public String MachineName
        {
            get
            {
                return machineName;
            }
            set
            {
                machineName = value;
            }
        }

        #endregion

        #region OperatingSystem

        private String os = "";

        public String OperatingSystem
        {
            get
            {
                return os;
            }
            set
            {
                os = value;
            }
        }

        #endregion

        #region ClientManager

        /// <summary>
        /// Can be null, either from the constructor argument or from the setter; the IP and port
        /// properties handle that case.
        /// </summary>
        private BIG.Shared.Classes.BIGTCPClient clientManager;

        public BIG.Shared.Classes.BIGTCPClient ClientManager
        {
            get
            {
                return clientManager;
            }
            set
            {
                clientManager = value;
            }
        }

        #endregion

        #region TCPClientIP

        /// <summary>
        /// Returns "" both when there is no TCP client and when reading its IP throws, so callers
        /// cannot tell those cases apart.
        /// </summary>
        public String TCPClientIP
        {
            get
            {
                try
                {
                    if (clientManager != null)
                        return this.clientManager.TCPClientIP;
                    else
                        return "";
                }
                catch (Exception exc)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Returns 0 when there is no TCP client or when reading the port throws, in the same way
        /// as TCPClientIP.
        /// </summary>
        public int TCPClientPort
        {
            get
            {
                try
                {
                    if (clientManager != null)
                        return this.clientManager.TCPClientPort;
                    else
                        return 0;
                }
                catch (Exception exc)
                {
                    return 0;
                }
            }
        }

        #endregion

        #region Tag

        String tag;

        public String Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        #endregion

        #region LoggedIn

        Boolean loggedIn;

        public Boolean LoggedIn
        {
            get
            {
                return loggedIn;
            }
            set
            {
                loggedIn = value;
            }
        }

        #endregion

        #region LoginTimestamp

        /// <summary>
        /// Stays DateTime.MinValue only until the constructor runs, because the constructor sets it
        /// to DateTime.Now.
        /// </summary>
        private DateTime loginTimestamp = DateTime.MinValue;

        public DateTime LoginTimestamp
        {
            get
            {
                return loginTimestamp;
            }
            set
            {
                loginTimestamp = value;
            }
        }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// The ClientName argument is stored as MachineName, and constructing the object marks the
        /// client as logged in at the current time.
        /// </summary>
        public GatewayClientDetails(String InstanceGUID, String UserName, String OS, String ClientName,
            String Tag, BIG.Shared.Classes.BIGTCPClient ClientManager)
        {
            instanceGUID = InstanceGUID;
            userName = UserName;
            os = OS;
            machineName = ClientName;
            clientManager = ClientManager;
            tag = Tag;
            loggedIn = true;
            loginTimestamp = DateTime.Now;
        }

        #endregion
    }
}
