namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The events of BIGServerClass. The runtime routes each add and remove to
    /// IBIGServer3Events_EventProvider, named by ComEventInterface on IBIGServer3Events_Event.
    /// </summary>
    public partial class BIGServerClass
    {
        public virtual extern event IBIGServer3Events_EventOperationResultEventHandler EventOperationResult;
        public virtual extern event IBIGServer3Events_EventAddressUpdatedEventHandler EventAddressUpdated;
        public virtual extern event IBIGServer3Events_EventGatewayInfoEventHandler EventGatewayInfo;
        public virtual extern event IBIGServer3Events_EventTreePopulatedEventHandler EventTreePopulated;
        public virtual extern event IBIGServer3Events_EventMasterGatewayConnectionEventHandler EventMasterGatewayConnection;
        public virtual extern event IBIGServer3Events_EventTreePopulatingEventHandler EventTreePopulating;
        public virtual extern event IBIGServer3Events_EventScenarioRunningEventHandler EventScenarioRunning;
        public virtual extern event IBIGServer3Events_EventGatewayDeviceConnectedEventHandler EventGatewayDeviceConnected;
        public virtual extern event IBIGServer3Events_EventAddressAddedEventHandler EventAddressAdded;
        public virtual extern event IBIGServer3Events_EventAddressReadEventHandler EventAddressRead;
        public virtual extern event IBIGServer3Events_EventErrorEventHandler EventError;
        public virtual extern event IBIGServer3Events_EventWelbeRiaClientListUpdatedEventHandler EventWelbeRiaClientListUpdated;
        public virtual extern event IBIGServer3Events_EventReservedAddressUpdatedEventHandler EventReservedAddressUpdated;
        public virtual extern event IBIGServer3Events_EventGatewayTCPConnectedEventHandler EventGatewayTCPConnected;
        public virtual extern event IBIGServer3Events_EventRequestedOperationsCountEventHandler EventRequestedOperationsCount;
        public virtual extern event IBIGServer3Events_EventAddressUpdated2EventHandler EventAddressUpdated2;
        public virtual extern event IBIGServer3Events_EventScenarioSynchronizedEventHandler EventScenarioSynchronized;
    }
}
