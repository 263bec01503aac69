/*
 * Receives event callbacks through the IBIGServer3Events interface and relays each one, with its
 * arguments unchanged, to a matching public delegate field when that field is set. Code in the
 * same assembly creates the helper, assigns the delegates it wants and leaves the rest null, so
 * those events are dropped silently. The cookie field is state kept beside the delegates, and
 * within this class it is only ever set to zero.
 */
using System.Runtime.InteropServices;

namespace BIGServer3
{
    /// <summary>
    /// FHidden marks the type as hidden in a type library. ClassInterfaceType.None stops a class
    /// interface from being generated, so COM sees the object only through the interfaces it
    /// implements, here IBIGServer3Events.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class IBIGServer3Events_SinkHelper : IBIGServer3Events
    {
        /// <summary>
        /// Each delegate field is public and mutable. Assigning a delegate replaces the handler,
        /// while combining delegates makes every attached handler run in order on one event.
        /// </summary>
        public IBIGServer3Events_EventOperationResultEventHandler m_EventOperationResultDelegate;

        public IBIGServer3Events_EventAddressUpdatedEventHandler m_EventAddressUpdatedDelegate;

        public IBIGServer3Events_EventGatewayInfoEventHandler m_EventGatewayInfoDelegate;

        public IBIGServer3Events_EventTreePopulatedEventHandler m_EventTreePopulatedDelegate;

        public IBIGServer3Events_EventMasterGatewayConnectionEventHandler m_EventMasterGatewayConnectionDelegate;

        public IBIGServer3Events_EventTreePopulatingEventHandler m_EventTreePopulatingDelegate;

        public IBIGServer3Events_EventScenarioRunningEventHandler m_EventScenarioRunningDelegate;

        public IBIGServer3Events_EventGatewayDeviceConnectedEventHandler m_EventGatewayDeviceConnectedDelegate;

        public IBIGServer3Events_EventAddressAddedEventHandler m_EventAddressAddedDelegate;

        public IBIGServer3Events_EventAddressReadEventHandler m_EventAddressReadDelegate;

        public IBIGServer3Events_EventErrorEventHandler m_EventErrorDelegate;

        public IBIGServer3Events_EventWelbeRiaClientListUpdatedEventHandler m_EventWelbeRiaClientListUpdatedDelegate;

        public IBIGServer3Events_EventReservedAddressUpdatedEventHandler m_EventReservedAddressUpdatedDelegate;

        public IBIGServer3Events_EventGatewayTCPConnectedEventHandler m_EventGatewayTCPConnectedDelegate;

        public IBIGServer3Events_EventRequestedOperationsCountEventHandler m_EventRequestedOperationsCountDelegate;

        public IBIGServer3Events_EventAddressUpdated2EventHandler m_EventAddressUpdated2Delegate;

        public IBIGServer3Events_EventScenarioSynchronizedEventHandler m_EventScenarioSynchronizedDelegate;

        /// <summary>
        /// Starts at zero from the constructor and is never read in this class, so any meaning it
        /// has comes from the code that holds the helper.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Every event method follows the same pattern: it checks the field, calls the delegate if
        /// it is non-null, and otherwise returns having done nothing. An exception thrown by a
        /// handler is not caught here, so it leaves this method toward whoever raised the event.
        /// </summary>
        public void EventOperationResult(long lMasterID, int iScenarioIndex, int lOperationID, string szAddressID, string szAddressRef, string szFullAddress, int iResult, string szInfo)
        {
            if (m_EventOperationResultDelegate != null)
            {
                m_EventOperationResultDelegate(lMasterID, iScenarioIndex, lOperationID, szAddressID, szAddressRef, szFullAddress, iResult, szInfo);
                // The return is the last statement on either path, so removing it would change
                // nothing.
                return;
            }
        }

        /// <summary>
        /// Carries no arguments, so the handler learns only that the event fired.
        /// </summary>
        public void EventAddressUpdated()
        {
            if (m_EventAddressUpdatedDelegate != null)
            {
                m_EventAddressUpdatedDelegate();
                return;
            }
        }

        public void EventGatewayInfo(long lMasterID, bool bComRunning, string szVersion, int lState, int lColorState, string szText, string szInfoText)
        {
            if (m_EventGatewayInfoDelegate != null)
            {
                m_EventGatewayInfoDelegate(lMasterID, bComRunning, szVersion, lState, lColorState, szText, szInfoText);
                return;
            }
        }

        /// <summary>
        /// The [In] marker on the enum argument only states the marshaling direction, and the value
        /// is passed straight through.
        /// </summary>
        public void EventTreePopulated([In] TreeKind eTree)
        {
            if (m_EventTreePopulatedDelegate != null)
            {
                m_EventTreePopulatedDelegate(eTree);
                return;
            }
        }

        public void EventMasterGatewayConnection(bool bInProgress)
        {
            if (m_EventMasterGatewayConnectionDelegate != null)
            {
                m_EventMasterGatewayConnectionDelegate(bInProgress);
                return;
            }
        }

        public void EventTreePopulating([In] TreeKind eTree, string szFileName)
        {
            if (m_EventTreePopulatingDelegate != null)
            {
                m_EventTreePopulatingDelegate(eTree, szFileName);
                return;
            }
        }

        /// <summary>
        /// The bool named iExecute is forwarded as is, so the handler receives the same true or
        /// false value.
        /// </summary>
        public void EventScenarioRunning(int lScenarioNumber, string szScenarioName, bool iExecute)
        {
            if (m_EventScenarioRunningDelegate != null)
            {
                m_EventScenarioRunningDelegate(lScenarioNumber, szScenarioName, iExecute);
                return;
            }
        }

        public void EventGatewayDeviceConnected(string szDevice, bool iExecute)
        {
            if (m_EventGatewayDeviceConnectedDelegate != null)
            {
                m_EventGatewayDeviceConnectedDelegate(szDevice, iExecute);
                return;
            }
        }

        /// <summary>
        /// The Address object is handed to the handler as received, and nothing here copies or
        /// checks it, including for null.
        /// </summary>
        public void EventAddressAdded([In] Address eAddress, int iResult, long lMasterID)
        {
            if (m_EventAddressAddedDelegate != null)
            {
                m_EventAddressAddedDelegate(eAddress, iResult, lMasterID);
                return;
            }
        }

        public void EventAddressRead(string szPLCName, string szAddressName, string szPLCValue, Priority iPriority)
        {
            if (m_EventAddressReadDelegate != null)
            {
                m_EventAddressReadDelegate(szPLCName, szAddressName, szPLCValue, iPriority);
                return;
            }
        }

        /// <summary>
        /// With no handler attached, an error code and message reported through this event are
        /// discarded without any trace.
        /// </summary>
        public void EventError(int lErrorCode, string szError)
        {
            if (m_EventErrorDelegate != null)
            {
                m_EventErrorDelegate(lErrorCode, szError);
                return;
            }
        }

        public void EventWelbeRiaClientListUpdated()
        {
            if (m_EventWelbeRiaClientListUpdatedDelegate != null)
            {
                m_EventWelbeRiaClientListUpdatedDelegate();
                return;
            }
        }

        public void EventReservedAddressUpdated(string szIndex, string szPLC, string szAddressName, string szComment)
        {
            if (m_EventReservedAddressUpdatedDelegate != null)
            {
                m_EventReservedAddressUpdatedDelegate(szIndex, szPLC, szAddressName, szComment);
                return;
            }
        }

        public void EventGatewayTCPConnected(string szDevice, bool iExecute)
        {
            if (m_EventGatewayTCPConnectedDelegate != null)
            {
                m_EventGatewayTCPConnectedDelegate(szDevice, iExecute);
                return;
            }
        }

        /// <summary>
        /// The count is passed on unchecked, so zero or negative values reach the handler as they
        /// arrive.
        /// </summary>
        public void EventRequestedOperationsCount(string szScenarioRef, int iCount)
        {
            if (m_EventRequestedOperationsCountDelegate != null)
            {
                m_EventRequestedOperationsCountDelegate(szScenarioRef, iCount);
                return;
            }
        }

        /// <summary>
        /// The widest event: eleven arguments are forwarded in the order they arrive, including
        /// bBulkMode as an int rather than a bool. The delegate type's parameter list must
        /// therefore match this signature exactly.
        /// </summary>
        public void EventAddressUpdated2(string szAddressID, string szFullAddress, string szGatewayRef, string szDeviceRef, string szDevice, string szValue, [In] Priority iPriority, string szDescription, [In] WriteCase lWriteCase, string szSetReference, int bBulkMode)
        {
            if (m_EventAddressUpdated2Delegate != null)
            {
                m_EventAddressUpdated2Delegate(szAddressID, szFullAddress, szGatewayRef, szDeviceRef, szDevice, szValue, iPriority, szDescription, lWriteCase, szSetReference, bBulkMode);
                return;
            }
        }

        /// <summary>
        /// Unlike EventOperationResult and EventGatewayInfo, this event receives the master ID as
        /// an int rather than a long, and it passes the value on as an int.
        /// </summary>
        public void EventScenarioSynchronized(int lMasterID, bool bDisconnect)
        {
            if (m_EventScenarioSynchronizedDelegate != null)
            {
                m_EventScenarioSynchronizedDelegate(lMasterID, bDisconnect);
                return;
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create the helper. The explicit assignments
        /// match the defaults the runtime already gives fields, so a new object starts with no
        /// handlers and a zero cookie.
        /// </summary>
        internal IBIGServer3Events_SinkHelper()
        {
            m_dwCookie = 0;
            m_EventOperationResultDelegate = null;
            m_EventAddressUpdatedDelegate = null;
            m_EventGatewayInfoDelegate = null;
            m_EventTreePopulatedDelegate = null;
            m_EventMasterGatewayConnectionDelegate = null;
            m_EventTreePopulatingDelegate = null;
            m_EventScenarioRunningDelegate = null;
            m_EventGatewayDeviceConnectedDelegate = null;
            m_EventAddressAddedDelegate = null;
            m_EventAddressReadDelegate = null;
            m_EventErrorDelegate = null;
            m_EventWelbeRiaClientListUpdatedDelegate = null;
            m_EventReservedAddressUpdatedDelegate = null;
            m_EventGatewayTCPConnectedDelegate = null;
            m_EventRequestedOperationsCountDelegate = null;
            m_EventAddressUpdated2Delegate = null;
            m_EventScenarioSynchronizedDelegate = null;
        }
    }
}
