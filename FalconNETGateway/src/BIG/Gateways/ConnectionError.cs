using System.Data.SqlClient;

namespace BIG.Gateways
{
    /// <summary>
    /// Connection failure reasons reported by the gateway; members before GenericError are numbered
    /// 0 to 12 in order, so inserting one renumbers those after it.
    /// </summary>
    public enum ConnectionError
    {
        // @ The device isn't configured for this KNX function 
        NotConnected,
        // @ Connection lost 
        AutoDisconnected,
        // @ Source device with identical physical address already exists on bus 
        ConnectionToDeviceDeviceAlreadyExists,
        // @ Connection refused by server. 
        // Reasons could be: tunnel of other server already established, or bus-monitor server actived. 
        ConnectionRefused,
        // @ ConnectionType is not supported by this KNX Gateway implementation 
        ConnectionTypeIsNotSuppported,
        // @ Connection option is not supported by this KNX Gateway implementation 
        // Usally caused if a connectiontype is used that doesn't require explicit ConntionOptions
        ConnectionOptionIsNotSupported,
        // @ Connection not possible because limit of concurrent requests is reached 
        // Note: The min. supported limit related to this KNXAdapter is 1 (sequential access only)
        NoMoreConnections,
        // @ The given connectiontype is already connected
        AlreadyConnected,
        // @ Service not supported by KNXAdapter unexpectedly
        ServiceNotSupportedUnexpectedly,
        // @ secure key ring was not created with the given password
        WrongKeyRingPassword,
        // @ the given IndividualAddress does not match the sending physical address of the secure KNX device
        WrongPhysicalAddress,
        // @ the current secure key ring is not compatible with the apps requirements (e.g. the group address probably is missing)
        KeyRingNotCompatible,
        // @ the KNXKeyRing.xml file is not valid, or is not compliant with the (expected) KNX schema
        KeyringXMLValidationFailed,
        // @ related to Knx.Falcon.Sdk.dll versions older than v1.2.29.0
        GenericError = 999,
    }
}
