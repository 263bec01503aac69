/*
 * Receives callbacks from the BIGServer3 COM server and re-raises each one as a .NET event that
 * ordinary code can subscribe to. Each interface method carries a DispId, so a COM caller that
 * dispatches by number reaches the right method. The method checks whether its matching event has
 * any subscribers and, if so, invokes them with the arguments unchanged. Apart from the subscriber
 * lists no state is kept, and nothing is converted, filtered or queued, so handlers run
 * synchronously inside the server's callback. A callback that arrives while its event has no
 * subscriber is simply dropped.
 */
using System.Runtime.InteropServices;
using BIGServer3;

namespace BIG.Shared.Classes
{
    /// <summary>
    /// Each delegate mirrors the parameter list of one interface method in the same order, so a
    /// handler receives exactly what the server passed in the callback.
    /// </summary>
    public delegate void EventAddressAddedDelegate(Address Address, int ErrCode, long MessageRequestID);
    public delegate void EventAddressReadDelegate(string InstanceGUID, string Address, string TimeStamp, Priority Priority);
    public delegate void EventAddressUpdated2Delegate(string InstanceGUID, string Address, string Value, string TechValue, string FormattedValue, string TimeStamp, Priority Priority, string HiLevelDataFormat, WriteCase UpdateCase, string SourceClientGUID, int NodeIndex);
    public delegate void EventAddressUpdatedDelegate();
    public delegate void EventWelbeRiaClientListUpdatedDelegate();
    public delegate void EventErrorDelegate(int ErrorCode, string ErrorDescription);
    public delegate void EventGatewayDeviceConnectedDelegate(string InstanceGUID, bool DeviceConnected);
    public delegate void EventGatewayInfoDelegate(long MessageID, bool SpontaneousEmission, string InstanceGUID, int InfoLevel, int InfoCode, string InfoDescription, string InfoParametersXML);
    public delegate void EventGatewayTCPConnectedDelegate(string InstanceGUID, bool TCPConnected);
    public delegate void EventMasterGatewayConnectionDelegate(bool SpontaneousEmission);
    public delegate void EventOperationResultDelegate(long MessageID, int Result, int Operation, string InstanceGUID, string Address, string Value, int ErrorCode, string ErrorDescription);
    public delegate void EventRequestedOperationsCountDelegate(string InstanceGUID, int Count);
    public delegate void EventReservedAddressUpdatedDelegate(string InstanceGUID, string Address, string Value, string ClientInstanceGUID);
    public delegate void EventScenarioRunningDelegate(int ScenarioDBID, string ScenarioRequestGUID, bool RunningState);
    public delegate void EventScenarioSynchronizedDelegate(int IDScenario, bool SynchronizedState);
    public delegate void EventTreePopulatedDelegate(TreeKind Kind);
    public delegate void EventTreePopulatingDelegate(TreeKind Kind, string CurrentNodeName);

    /// <summary>
    /// Implementing IBIGServer3Events is what lets an instance be registered as a listener for the
    /// server's events. No handler call is wrapped in a try block, so an exception thrown by a
    /// subscriber propagates back into the COM callback.
    /// </summary>
    public class BIGServer3EventSink : IBIGServer3Events
    {
        /// <summary>
        /// Each event stays null until a first handler is attached, and that null is what the
        /// methods below test before raising it.
        /// </summary>
        public event EventOperationResultDelegate OnEventOperationResult;
        public event EventAddressUpdatedDelegate OnEventAddressUpdated;
        public event EventAddressUpdated2Delegate OnEventAddressUpdated2;
        public event EventGatewayInfoDelegate OnEventGatewayInfo;
        public event EventTreePopulatedDelegate OnEventTreePopulated;
        public event EventMasterGatewayConnectionDelegate OnEventMasterGatewayConnection;
        public event EventTreePopulatingDelegate OnEventTreePopulating;
        public event EventScenarioRunningDelegate OnEventScenarioRunning;
        public event EventAddressAddedDelegate OnEventAddressAdded;
        public event EventAddressReadDelegate OnEventAddressRead;
        public event EventErrorDelegate OnEventError;
        public event EventWelbeRiaClientListUpdatedDelegate OnEventWelbeRiaClientListUpdated;
        public event EventReservedAddressUpdatedDelegate OnEventReservedAddressUpdated;
        public event EventGatewayTCPConnectedDelegate OnEventGatewayTCPConnected;
        public event EventGatewayDeviceConnectedDelegate OnEventGatewayDeviceConnected;
        public event EventRequestedOperationsCountDelegate OnEventRequestedOperationsCount;
        public event EventScenarioSynchronizedDelegate OnEventScenarioSynchronized;

        /// <summary>
        /// The dispatch number, not the method name or its place in the class, binds this method to
        /// the server's event. Changing the number breaks delivery, while renaming the method does
        /// not.
        /// </summary>
        [DispId(201)]
        public void EventAddressUpdated()
        {
            // Without this check, invoking an event that has no handlers would throw a
            // NullReferenceException back into the server.
            if (OnEventAddressUpdated != null)
            {
                OnEventAddressUpdated();
            }
        }

        /// <summary>
        /// All seven values are forwarded in their original order, including the XML parameter
        /// string, which is passed on without being parsed.
        /// </summary>
        [DispId(202)]
        public void EventGatewayInfo(long MessageID, bool SpontaneousEmission, string InstanceGUID, int InfoLevel, int InfoCode, 
                                     string InfoDescription, string InfoParametersXML)
        {
            if (OnEventGatewayInfo != null)
            {
                OnEventGatewayInfo(MessageID, SpontaneousEmission, InstanceGUID, InfoLevel, InfoCode, InfoDescription, InfoParametersXML);
            }
        }

        /// <summary>
        /// The TreeKind value comes straight from the server's type library and is passed on
        /// without any mapping.
        /// </summary>
        [DispId(203)]
        public void EventTreePopulated(TreeKind Kind)
        {
            if (OnEventTreePopulated != null)
            {
                OnEventTreePopulated(Kind);
            }
        }

        /// <summary>
        /// Eleven arguments are forwarded in the same order they arrive, so the delegate's
        /// parameter order must be kept in step with the interface's. Swapping two string
        /// parameters would still compile but would hand subscribers the wrong values.
        /// </summary>
        [DispId(204)]
        public void EventAddressUpdated2(string InstanceGUID, string Address, string Value, string TechValue, string FormattedValue, 
                                         string TimeStamp, Priority Priority, string HiLevelDataFormat, WriteCase UpdateCase, 
                                         string SourceClientGUID, int NodeIndex)
        {
            if (OnEventAddressUpdated2 != null)
            {
                OnEventAddressUpdated2(InstanceGUID, Address, Value, TechValue, FormattedValue, TimeStamp, 
                                       Priority, HiLevelDataFormat, UpdateCase, SourceClientGUID, NodeIndex);
            }
        }

        /// <summary>
        /// Subscribers receive only the SpontaneousEmission flag, with no other details.
        /// </summary>
        [DispId(205)]
        public void EventMasterGatewayConnection(bool SpontaneousEmission)
        {
            if (OnEventMasterGatewayConnection != null)
            {
                OnEventMasterGatewayConnection(SpontaneousEmission);
            }
        }

        /// <summary>
        /// CurrentNodeName is forwarded as given, so subscribers see it unchanged for each call the
        /// server makes.
        /// </summary>
        [DispId(206)]
        public void EventTreePopulating(TreeKind Kind, string CurrentNodeName)
        {
            if (OnEventTreePopulating != null)
            {
                OnEventTreePopulating(Kind, CurrentNodeName);
            }
        }

        /// <summary>
        /// The InstanceGUID string and the connection flag are passed on unchanged.
        /// </summary>
        [DispId(207)]
        public void EventGatewayTCPConnected(string InstanceGUID, bool TCPConnected)
        {
            if (OnEventGatewayTCPConnected != null)
            {
                OnEventGatewayTCPConnected(InstanceGUID, TCPConnected);
            }
        }

        /// <summary>
        /// The database id, the request string and the running flag are relayed together in a
        /// single call.
        /// </summary>
        [DispId(208)]
        public void EventScenarioRunning(int ScenarioDBID, string ScenarioRequestGUID, bool RunningState)
        {
            if (OnEventScenarioRunning != null)
            {
                OnEventScenarioRunning(ScenarioDBID, ScenarioRequestGUID, RunningState);
            }
        }

        /// <summary>
        /// Works like the TCP callback above, but it carries the device connection flag instead.
        /// </summary>
        [DispId(209)]
        public void EventGatewayDeviceConnected(string InstanceGUID, bool DeviceConnected)
        {
            if (OnEventGatewayDeviceConnected != null)
            {
                OnEventGatewayDeviceConnected(InstanceGUID, DeviceConnected);
            }
        }
        
        /// <summary>
        /// The Address object the server supplies is handed to subscribers as it is, along with the
        /// error code and the request id.
        /// </summary>
        [DispId(212)]
        public void EventAddressAdded(Address Address, int ErrCode, long MessageRequestID)
        {
            if (OnEventAddressAdded != null)
            {
                OnEventAddressAdded(Address, ErrCode, MessageRequestID);
            }
        }

        /// <summary>
        /// Forwards the four values of a read notification in their original order.
        /// </summary>
        [DispId(213)]
        public void EventAddressRead(string InstanceGUID, string Address, string TimeStamp, Priority Priority)
        {
            if (OnEventAddressRead != null)
            {
                OnEventAddressRead(InstanceGUID, Address, TimeStamp, Priority);
            }
        }
        
        /// <summary>
        /// Result, Operation and ErrorCode all arrive as plain integers and are passed through
        /// without being interpreted here.
        /// </summary>
        [DispId(214)]
        public void EventOperationResult(long MessageID, int Result, int Operation, string InstanceGUID, 
                                         string Address, string Value, int ErrorCode, string ErrorDescription)
        {
            if (OnEventOperationResult != null)
            {
                OnEventOperationResult(MessageID, Result, Operation, InstanceGUID, Address, Value, ErrorCode, ErrorDescription);
            }
        }

        /// <summary>
        /// The server's error code and description reach subscribers directly. This sink does not
        /// log them or act on them in any way.
        /// </summary>
        [DispId(215)]
        public void EventError(int ErrorCode, string ErrorDescription)
        {
            if (OnEventError != null)
            {
                OnEventError(ErrorCode, ErrorDescription);
            }
        }

        /// <summary>
        /// Like EventAddressUpdated, this callback carries no arguments, so it can only tell
        /// subscribers that something happened.
        /// </summary>
        [DispId(216)]
        public void EventWelbeRiaClientListUpdated()
        {
            if (OnEventWelbeRiaClientListUpdated != null)
            {
                OnEventWelbeRiaClientListUpdated();
            }
        }

        /// <summary>
        /// Both the instance string and the client instance string are forwarded exactly as
        /// received.
        /// </summary>
        [DispId(217)]
        public void EventReservedAddressUpdated(string InstanceGUID, string Address, string Value, string ClientInstanceGUID)
        {
            if (OnEventReservedAddressUpdated != null)
            {
                OnEventReservedAddressUpdated(InstanceGUID, Address, Value, ClientInstanceGUID);
            }
        }

        /// <summary>
        /// Count is forwarded as received. No range check is made on it here.
        /// </summary>
        [DispId(218)]
        public void EventRequestedOperationsCount(string InstanceGUID, int Count)
        {
            if (OnEventRequestedOperationsCount != null)
            {
                OnEventRequestedOperationsCount(InstanceGUID, Count);
            }
        }

        /// <summary>
        /// This DispId is lower than the ones above it, which is harmless because the binding
        /// follows the number alone and not the order of the methods.
        /// </summary>
        [DispId(210)]
        public void EventScenarioSynchronized(int IDScenario, bool SynchronizedState)
        {
            if (OnEventScenarioSynchronized != null)
            {
                OnEventScenarioSynchronized(IDScenario, SynchronizedState);
            }
        }
    }
}
