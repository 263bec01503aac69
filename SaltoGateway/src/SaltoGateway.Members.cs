using System.Collections.Generic;
using System.Threading;
using BIG.Gateways.Classes;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using Melveto.TalteTia.Gateways.Models;

namespace Melveto.TalteTia.Gateways
{
    /// <summary>
    /// The constructor and the fields of the gateway, which its other file uses and no file held.
    /// </summary>
    public partial class SaltoGateway : BIGGatewayServer
    {
        private SaltoSettings _settings;
        private bool _loaded;
        private BIGTCPServer _tcpServer;
        private readonly List<string> _saltoTCPClientConnected = new List<string>();
        private volatile bool _pollingSaltoWSSuccess;
        private CancellationTokenSource _ctTaskCheckConnectionToSaltoWS;

        private readonly List<BIGGatewayAddress> _listGatewayAddresses = new List<BIGGatewayAddress>();
        private readonly object _lockListGatewayAddresses = new object();

        public SaltoGateway(ref Logger BigLogger, string DBConnectionString, int TCPPort, int DBID, string InstanceGUID)
            : base(GatewayKind.Salto, ref BigLogger, DBConnectionString, TCPPort, DBID, InstanceGUID)
        {
            Name = "Melveto WCP Salto Gateway";
        }
    }
}
