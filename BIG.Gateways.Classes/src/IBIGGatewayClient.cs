using System.Runtime.InteropServices;

namespace BIG.Gateways.Classes
{
    // COM-visible interfaces of BIGGatewayClient and DataReceivedMessage (both are declared with
    // ClassInterfaceType.None); no caller in the suite goes through them.
    [ComVisible(true)]
    public interface IBIGGatewayClient
    {
    }

    [ComVisible(true)]
    public interface IDataReceivedMessage
    {
    }
}
