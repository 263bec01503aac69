namespace BIGTCPClasses.Static
{
    /// <summary>
    /// Info codes a gateway sends about its device link: the values the other gateways send as
    /// plain numbers for the same messages ("Device connection broken" 3000, "ok" 3001).
    /// </summary>
    public enum BIGInfoCodes
    {
        INFOCODE_DEVICE_CONNECTION_BROKEN = 3000,
        INFOCODE_DEVICE_CONNECTION_OK = 3001,
    }

    /// <summary>
    /// Error codes saved with a failed request in the command history; the other gateways save 1
    /// for the same failure.
    /// </summary>
    public enum BIGError
    {
        BIGGatewayServerWriteError = 1,
    }
}
