/*
 * Names the master gateway service and its executable. It also holds two fixed identifier strings
 * in GUID text form and the setting keys that mark AssaAbloy Vingcard and Salto as active.
 */
namespace BIG.Static.Gateways
{
    public static class MasterGateway
    {
        public const string NAME_SERVICE_MASTER = "srvMasterGateway";

        public const string NAME_EXE = "Master_Gateway";

        public const string MASTER_GATEWAY_GUID = "00000000-0000-0000-0000-000000000000";
        public const string VIRTUAL_VARIABLES_GUID = "11111111-1111-1111-1111-111111111111";

        public const string MASTERGATEAY_ASSAABLOY_VINGCARD_ACTIVE = "ASSAABLOY_VINGCARD_ACTIVE";
        public const string MASTERGATEAY_SALTO_ACTIVE = "SALTO_ACTIVE";
    }
}
