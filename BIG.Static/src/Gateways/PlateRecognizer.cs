/*
 * Names the plate recognizer gateway and its service, and sets "LPR/" as its address prefix.
 */
namespace BIG.Static.Gateways
{
    public static class PlateRecognizer
    {
        public const string NAME_SERVICE_PLATERECOGNIZER = "srvBIGPlateRecognizerGateway";

        public const string ADDRESS_PREFIX = "LPR/";
        public const string GATEWAY_NAME = "PlateRecognizerGateway";
    }
}
