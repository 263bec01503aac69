using BIG.Gateways.Classes;
using BIG.Static.Enum;
using BIG.Static.Gateways;

namespace Melveto.TalteTiaPlus
{
    /// <summary>
    /// Service host of the card programmer gateway, as the other gateways host theirs: the base
    /// class drives start and stop, this class gives its names, defaults and the gateway server.
    /// </summary>
    public class WCPCardProgrammerGatewayService : BIGGatewayService
    {
        public WCPCardProgrammerGatewayService() : base("Melveto TalteTia USB Card Programmer Gateway", GatewayKind.MelvetoWCPCardPrg)
        {
            this.ServiceName = WCPCardProgrammer.NAME_SERVICE_WCPCARDPROGRAMMER;
        }

        protected override string GetServiceKeyRegName()
        {
            // The card programmer's registry key, where the hardware-key check also reads its
            // settings (SelviRel is the name its settings class and file carry).
            return @"SOFTWARE\BIG\WelbeRia2\BIGGateways\SelviRel";
        }

        protected override string GetGatewaySettingsFileName()
        {
            return SelviRelSettings.SETTINGSFILENAME;
        }

        protected override int GetServiceDefaultStartingDelay()
        {
            return 20;
        }

        protected override int GetGatewayDefaultPort()
        {
            // No file gives this gateway's default port: one apart from the other gateways'.
            return 7201;
        }

        protected override BIGGatewayServer GetFinalGatewayServer(string DBConnectionString, int TCPPort, int DBID, string InstanceGUID)
        {
            return new CardProgrammerGateway(ref bigLogger, DBConnectionString, TCPPort, DBID, InstanceGUID);
        }

        protected override void ExecActionOnStopService()
        {
        }

        protected override void ExecActionOnStartService(string DBConnectionString)
        {
        }
    }
}
