/*
 * Names the Dahua gateway service and its addresses. The numeric codes 0x01, 0x02, 0x05 and 0x06
 * skip 3 and 4, and only SearchDevices and its result have both forms. The face add and remove
 * addresses have string names only, and the "DAHUA" prefix carries no separator.
 */
namespace BIG.Static.Gateways
{
    public static class Dahua
    {
        public const string NAME_SERVICE_DAHUA = "srvBIGDahuaGateway";

        public const string ADDRESS_PREFIX = "DAHUA";

        public const int ADDRESS_SEARCHDEVICES = 0x01;
        public const int ADDRESS_SEARCHDEVICES_RESULT = 0x02;
        public const int ADDRESS_READKEY_RESULT = 0x05;
        public const int ADDRESS_TRANSIT = 0x06;

        public const string ADDRESSNAME_SEARCHDEVICES = "SearchDevices";
        public const string ADDRESSNAME_SEARCHDEVICES_RESULT = "SearchDevicesResult";
        public const string ADDRESSNAME_ADDFACE = "AddFace";
        public const string ADDRESSNAME_ADDFACE_FEEDBACK = "AddFaceFeedback";
        public const string ADDRESSNAME_REMOVEFACE = "RemoveFace";
        public const string ADDRESSNAME_REMOVEFACE_FEEDBACK = "RemoveFaceFeedback";
    }
}
