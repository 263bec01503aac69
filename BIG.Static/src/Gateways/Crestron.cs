/*
 * Holds the Crestron gateway's service name as a single string constant.
 */
namespace BIG.Static.Gateways
{
    public static class Crestron
    {
        public const string NAME_SERVICE_CRESTRON = "srvBIGCrestronGateway";
    }
}
