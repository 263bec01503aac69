using System.Collections.Generic;
using BIG.Gateways.Classes;
using BIG.Shared.Classes;
using BIG.Static.Enum;

namespace BIG.Gateways
{
    /// <summary>
    /// The constructor and the fields of the master gateway, which MasterGateway.cs uses and no file
    /// held. The master is a BIGGatewayServer (TCP server, default port 4321) whose clients are the
    /// console and the services; it keeps one BIGGatewayClient per final gateway and routes the
    /// messages between them.
    /// </summary>
    public partial class MasterGateway : BIGGatewayServer
    {
        // Connections to the final gateways (GATEWAYS_RELATIONS of this master) and their status.
        private readonly List<BIGGatewayClient> _listFinalGatewayClients = new List<BIGGatewayClient>();
        private readonly List<FinalGatewayConnectionStatus> _listFinalGatewayConnectionStatus = new List<FinalGatewayConnectionStatus>();

        // Requests forwarded to a final gateway and waiting for its answer.
        private readonly List<MessageObject> _listMessagesObjects = new List<MessageObject>();
        private readonly object _lockListMessagesObjects = new object();

        // Clients logged in to the master (console, services).
        private readonly List<GatewayClientDetails> _listGatewayClientsDetails = new List<GatewayClientDetails>();
        private readonly object _lockListClientConnected = new object();

        // The master's own addresses (InstanceGUID 11111111-…).
        private List<BIGGatewayAddress> _listAddresses = new List<BIGGatewayAddress>();

        // Hellos of the WCS service missed in a row.
        private int _wcsServiceHelloAttempt;

        public MasterGateway(ref Logger BigLogger, string DBConnectionString, int TCPPort, int DBID, string InstanceGUID)
            : base(GatewayKind.Master, ref BigLogger, DBConnectionString, TCPPort, DBID, InstanceGUID)
        {
            Name = "Master Gateway";
        }
    }

    /// <summary>
    /// Fixed instance GUIDs of the master's own addresses.
    /// </summary>
    public static class Defines
    {
        public const string GUID_EMPTY = "00000000-0000-0000-0000-000000000000";
        public const string MASTERGATEWAY_INSTANCEGUID = "11111111-1111-1111-1111-111111111111";
        public const string WCSSERVICE_INSTANCEGUID = "22222222-2222-2222-2222-222222222222";
    }

    /// <summary>
    /// GetInfo codes the master answers (values of BIGServer3.InfoCodesRequest and of the final
    /// gateways' GetInfo).
    /// </summary>
    public enum InfoCode
    {
        ReadConnectionString = 5000,
        AreYouConnected = 5001,
        GetMachineName = 5002,
        Command_DBID = 5003,
        Command_Hello_BIG = 5004,
        ReadClients = 5005,
        ReadGatewayConfiguration = 5006,
        AreYouConnectedToFinalGateways = 5008
    }

    /// <summary>
    /// Info codes of the connection to a final gateway and its device (BIGServer3.InfoCodesResponse
    /// and InfoCodesMasterGateway).
    /// </summary>
    public enum GatewayError
    {
        DeviceConnectionOK = 3001,
        ConnectionLost = 20101,
        ServiceConnectionOK = 20102,
        ServiceConnectionKO = 20103
    }

    /// <summary>
    /// Error codes of the master's NACKs (BIGServer3.InfoCodesMasterGateway, and those of
    /// BIGGatewayServer for an unknown operation and a failed write setup).
    /// </summary>
    public enum InternalGatewayError
    {
        InternalErrorWriteSetupFailed = 4000,
        FinalGatewayNotFound = 20001,
        FinalGatewayDisconnected = 20002,
        OperationNotSupported = 20201
    }
}
