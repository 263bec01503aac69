using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BIG.Gateways.Classes;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using Melveto.TalteTia.AssaAbloy;
using Melveto.TalteTia.Gateways.Models;

namespace Melveto.TalteTia.Gateways
{
    /// <summary>
    /// The constructor and the fields of the gateway, which its other file uses and no file held.
    /// </summary>
    public partial class AssaAbloyVingCardGateway : BIGGatewayServer
    {
        private AssaAbloyClient _client;
        private AssaAbloySettings _settings;
        private bool _loaded;
        private Task _connectionTask;
        private CancellationTokenSource _ctConnectionTask;
        private bool executingConnectionAfterSettingsChanged;
        private readonly ConcurrentDictionary<int, bool> _lastCardAcceptedIsGuest = new ConcurrentDictionary<int, bool>();

        private readonly List<BIGGatewayAddress> _listGatewayAddresses = new List<BIGGatewayAddress>();
        private readonly object _lockListGatewayAddresses = new object();

        public AssaAbloyVingCardGateway(ref Logger BigLogger, string DBConnectionString, int TCPPort, int DBID, string InstanceGUID)
            : base(GatewayKind.AssaAbloy, ref BigLogger, DBConnectionString, TCPPort, DBID, InstanceGUID)
        {
            Name = "Melveto WCP AssaAbloy VingCard Gateway";
        }
    }
}
