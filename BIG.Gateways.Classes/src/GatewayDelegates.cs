using System;
using System.Xml.XPath;

using BIG.Static.Enum;

namespace BIG.Gateways.Classes
{
    // Events of BIGGatewayClient (the client a program uses to talk to a gateway), raised through
    // the SendEventOnGatewayClient*Class helpers.
    public delegate void GatewayClientConnectionStatusChangeDelegate(BIGGatewayClient Sender, bool ConnectionStatus);
    public delegate void GatewayClientErrorDelegate(BIGGatewayClient Sender, int ErrorCode, string ErrorDescription);
    public delegate void GatewayClientDataMessageDelegate(BIGGatewayClient Sender, long MessageID, string InstanceGUID, string Address, string TechValue, string Value, string HiLevelDataFormat, Priority Priority, UpdateCase UpdateCase, DateTime TimeStamp, string SourceClientInstanceGUID);
    public delegate void GatewayClientUnformattedMessageDelegate(BIGGatewayClient Sender, string UnformattedMessage);
    public delegate void GatewayClientInfoMessageDelegate(BIGGatewayClient Sender, long MessageID, string InstanceGUID, int InfoCode, InfoLevel InfoLevel, string InfoDescription, string InfoParameters, bool SpontaneousEmission);
    public delegate void GatewayClientConfirmationMessageDelegate(BIGGatewayClient Sender, long MessageID, string InstanceGUID, string Result, int ErrorCode, string ErrorDescription, string Parameters);

    // Events of the gateway servers and their timers.
    public delegate void OnDevicePingRequestEventHandler(string Address);
    public delegate void OnAddressReadRequestEventHandler(string InstanceGUIDToRead, string AddressToRead, double MinDelayFromLastRead);
    public delegate void OnGatewaySettingsUpdatedEventHandler(string InstanceGUID, XPathNavigator NewXMLSettings);
    public delegate void OnExitServiceRequestDelegate(string InstanceGUID);
    public delegate void OnRestartServiceRequestEventHandler();
}
