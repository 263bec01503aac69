using BIG.Shared.Classes;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// One line received from a TCP client, queued for the gateway's message thread together with
    /// the client that sent it (the answer goes back to that client).
    /// </summary>
    public class TClientMessage
    {
        public BIGTCPClient TCPClient { get; }
        public string MessageText { get; }

        public TClientMessage(BIGTCPClient TCPClient, string MessageText)
        {
            this.TCPClient = TCPClient;
            this.MessageText = MessageText;
        }
    }
}
