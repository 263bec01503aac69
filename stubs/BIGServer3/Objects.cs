// Stands in for the BIGServer3 COM server's smaller objects: the gateways of the plant
// (GatewayClass, from GATEWAYS), the logged user's tree (NodeClass), the logged user
// (UserClass), a connected client (WelbeRiaClient), the classes nobody creates here
// (MediaClass, PermissionObjectClass, UserGroupClass) and ClientGatewayClass, the same server
// created through ClientGateway.
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class GatewayClass : IGateway, Gateway
    {
        internal GatewayClass(string GUID, int Kind, string Description, bool Active)
        {
            this.GUID = GUID ?? "";
            this.Kind = Kind;
            this.Description = Description ?? "";
            DeviceConnected = Active;
        }

        public string GUID { get; private set; }
        public int Kind { get; private set; }
        internal string Description { get; private set; }
        /// <summary>The (in-memory) master gateway reports every active gateway connected.</summary>
        public bool DeviceConnected { get; private set; }

        public bool Save() { throw new NotImplementedException(); }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class NodeClass : INode, Node
    {
        private readonly BIGServerClass _server;

        internal NodeClass(BIGServerClass Server) { _server = Server; }

        public bool Populated { get; internal set; }

        /// <summary>The tree's address object for InstanceGUID and Address; null when not in the tree.</summary>
        public Address Address2Address(string InstanceGUID, string Address) { return _server.FindTreeAddress(InstanceGUID, Address); }

        public Node Children(int Index) { throw new NotImplementedException(); }
        public bool Save() { throw new NotImplementedException(); }
        public void ReloadPermissionWithUserGroupSettings(int UserID) { throw new NotImplementedException(); }
        public void LoadAddChildren(bool Force) { throw new NotImplementedException(); }
        public void ReloadChild() { throw new NotImplementedException(); }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class UserClass : IUser, User
    {
        internal UserClass(int DBID, string UserName, string CultureCode)
        {
            this.DBID = DBID;
            this.UserName = UserName ?? "";
            UserCultureCode = string.IsNullOrEmpty(CultureCode) ? "1040" : CultureCode;
        }

        internal int DBID { get; private set; }
        public string UserName { get; private set; }
        /// <summary>The culture code (LCID) the user logged in with, e.g. "1040".</summary>
        public string UserCultureCode { get; private set; }

        /// <summary>The culture name of UserCultureCode, e.g. "it-IT" for 1040.</summary>
        public string UserCultureName
        {
            get
            {
                int lcid;
                try
                {
                    return int.TryParse(UserCultureCode, out lcid) ? new System.Globalization.CultureInfo(lcid).Name : new System.Globalization.CultureInfo(UserCultureCode).Name;
                }
                catch (ArgumentException)
                {
                    return UserCultureCode;
                }
            }
        }

        public bool PopulateMedia(MediaKind Kind) { throw new NotImplementedException(); }
        public int MediaCount(MediaKind Kind) { throw new NotImplementedException(); }
        public Media Media(MediaKind Kind, int Index) { throw new NotImplementedException(); }
        public bool PopulateScenarios() { throw new NotImplementedException(); }
        public Scenario Scenarios(int Index) { throw new NotImplementedException(); }
        public int ScenarioCount() { throw new NotImplementedException(); }
        public int UserGroupCount() { throw new NotImplementedException(); }
        public int UserGroupIDs(int Index) { throw new NotImplementedException(); }
        public Media GetMediaByDBID(int DBID, bool PopulateIfNotFound) { throw new NotImplementedException(); }
        public Scenario GetScenarioByDBID(int DBID, bool PopulateIfNotFound) { throw new NotImplementedException(); }
        public Media GetFavouriteMedia(MediaKind Kind) { throw new NotImplementedException(); }
        public bool PopulateTree(string InstanceGUID, bool UseUserGroupsSettings, bool ForceReload, bool LoadGatewayVariables) { throw new NotImplementedException(); }
    }

    /// <summary>A client connected to the master gateway.</summary>
    internal sealed class WelbeRiaClientInfo : WelbeRiaClient
    {
        public WelbeRiaClientInfo(string GUID, string UserName, string MachineName, string BindIP, string Tag, string LoginTimestamp)
        {
            this.GUID = GUID;
            this.UserName = UserName;
            this.MachineName = MachineName;
            this.BindIP = BindIP;
            this.Tag = Tag;
            this.LoginTimestamp = LoginTimestamp;
        }

        public string GUID { get; private set; }
        public string UserName { get; private set; }
        public string MachineName { get; private set; }
        public string BindIP { get; private set; }
        public string LoginTimestamp { get; private set; }
        internal string Tag { get; set; }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class MediaClass : IMedia, Media
    {
        public bool Save(out int ErrCode) { throw new NotImplementedException(); }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class PermissionObjectClass : IPermissionObject, PermissionObject
    {
        public string SelectResult(int Index) { throw new NotImplementedException(); }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class UserGroupClass : IUserGroup, UserGroup
    {
        public int UserCount() { throw new NotImplementedException(); }
        public int UsersID(int Index) { throw new NotImplementedException(); }
        public bool PopulateTree(string InstanceGUID, bool ForceReload, bool LoadGatewayVariables) { throw new NotImplementedException(); }
    }

    /// <summary>"new ClientGateway()" creates the same managed server.</summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ClientGatewayClass : BIGServerClass, ClientGateway
    {
    }
}
