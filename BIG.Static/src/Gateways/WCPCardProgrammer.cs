/*
 * Holds the WCP card programmer gateway's service name as a single constant.
 */
namespace BIG.Static.Gateways
{
    public static class WCPCardProgrammer
    {
        public const string NAME_SERVICE_WCPCARDPROGRAMMER = "srvBIGWCPCardProgrammerGateway";
    }
}
