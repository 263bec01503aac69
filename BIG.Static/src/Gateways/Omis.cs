/*
 * Names the Omis gateway and its three weight addresses. Each ADDRESS_INDEX value from 1 to 3
 * pairs with the ADDRESS_NAME text for the same quantity, so the two lists must change together.
 */
namespace BIG.Static.Gateways
{
    public static class Omis
    {
        public const string NAME_SERVICE_OMISRFF = "srvOMISGateway";
        public const string GATEWAY_NAME = "OmisGateway";
        public const string ADDRESS_PREFIX = "Omis";
        public const int ADDRESS_INDEX_GROSS_WEIGHT = 1;
        public const int ADDRESS_INDEX_TARE = 2;
        public const int ADDRESS_INDEX_NET_WEIGHT = 3;
        public const string ADDRESS_NAME_GROSS_WEIGHT = "Peso lordo";
        public const string ADDRESS_NAME_TARE = "Tara";
        public const string ADDRESS_NAME_NET_WEIGHT = "Peso netto";
    }
}
