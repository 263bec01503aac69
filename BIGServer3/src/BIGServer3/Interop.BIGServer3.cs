/*
 * Lets .NET code attach handlers to events raised by a COM server through its connection point.
 * IBIGServer3Events lists the dispatch calls the server makes on a sink, and
 * IBIGServer3Events_Event exposes the same calls as .NET events. ComEventInterface binds that
 * event interface to IBIGServer3Events_EventProvider, which the runtime builds around the server
 * object. On each add, the provider finds the connection point if it has none, advises a new sink
 * helper holding only that delegate, and lists it. On each remove, it unadvises the first helper
 * holding an equal delegate, and after the last helper goes it releases the connection point so
 * the next add starts over; all accessors lock the provider and share one list and one connection
 * point.
 */
namespace BIGServer3
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// This is the outgoing dispatch interface the server fires on; ComEventInterface below names
    /// it as the source of the events. Its members are the calls the server makes on each advised
    /// sink (IBIGServer3Events_SinkHelper, or a sink of the caller's own).
    /// </summary>
    [
        GuidAttribute("CF58DFAC-957F-4883-8C7F-56CCE2583D6D"),
        InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch),
        TypeLibTypeAttribute(TypeLibTypeFlags.FHidden)
    ]
    public interface IBIGServer3Events
    {
        /// <summary>
        /// The dispatch ID, not the member's place in the list, is what the server passes to
        /// IDispatch.Invoke on a sink. Each number here must therefore stay equal to the one the
        /// server uses for that call. This member, 201, carries no arguments.
        /// </summary>
        [DispId(201)]
        void EventAddressUpdated();
        /// <summary>
        /// Member 202 delivers seven values in this order. A dispatch call passes arguments by
        /// position under one ID, so reordering or retyping these parameters would misplace what
        /// the server sends.
        /// </summary>
        [DispId(202)]
        void EventGatewayInfo(long MessageID, bool SpontaneousEmission, string InstanceGUID, int InfoLevel, int InfoCode, string InfoDescription, string InfoParametersXML);
        /// <summary>
        /// Member 203 passes a TreeKind as its only argument. Member 206 below carries the same
        /// kind plus a node name string.
        /// </summary>
        [DispId(203)]
        void EventTreePopulated(TreeKind Kind);
        /// <summary>
        /// Member 204 is separate from the argument-less 201 above, and a sink receives the two as
        /// distinct calls. This one carries the address, three forms of its value, a time stamp, a
        /// priority, a write case, a source client GUID and a node index.
        /// </summary>
        [DispId(204)]
        void EventAddressUpdated2(string InstanceGUID, string Address, string Value, string TechValue, string FormattedValue, 
                                  string TimeStamp, Priority Priority, string HiLevelDataFormat, WriteCase UpdateCase, 
                                  string SourceClientGUID, int NodeIndex);
        /// <summary>
        /// Members 205, 207 and 209 each report a single bool. Members 207 and 209 also carry an
        /// instance GUID string.
        /// </summary>
        [DispId(205)]
        void EventMasterGatewayConnection(bool SpontaneousEmission);
        [DispId(206)]
        void EventTreePopulating(TreeKind Kind, string CurrentNodeName);
        [DispId(207)]
        void EventGatewayTCPConnected(string InstanceGUID, bool TCPConnected);
        /// <summary>
        /// Members 208 and 210 each identify a scenario by an int with a bool state. Member 208
        /// also carries a request GUID string.
        /// </summary>
        [DispId(208)]
        void EventScenarioRunning(int ScenarioDBID, string ScenarioRequestGUID, bool RunningState);
        [DispId(209)]
        void EventGatewayDeviceConnected(string InstanceGUID, bool DeviceConnected);
        /// <summary>
        /// Member 212 passes an object of the Address type rather than strings, together with an
        /// int error code and a 64-bit request ID.
        /// </summary>
        [DispId(212)]
        void EventAddressAdded(Address Address, int ErrCode, long MessageRequestID);
        [DispId(213)]
        void EventAddressRead(string InstanceGUID, string Address, string TimeStamp, Priority Priority);
        /// <summary>
        /// Member 214 carries a 64-bit message ID, result and operation codes, an instance GUID, an
        /// address and value, and an error code with its text. The signature spans three lines but
        /// is one member.
        /// </summary>
        [DispId(214)]
        void EventOperationResult(long MessageID, int Result, int Operation, string InstanceGUID, 
                                  string Address, string Value, int ErrorCode, string ErrorDescription);
        /// <summary>
        /// Member 215 carries only an error code and its text, with no instance or message ID,
        /// unlike 214.
        /// </summary>
        [DispId(215)]
        void EventError(int ErrorCode, string ErrorDescription);
        [DispId(216)]
        void EventWelbeRiaClientListUpdated();
        [DispId(217)]
        void EventReservedAddressUpdated(string InstanceGUID, string Address, string Value, string ClientInstanceGUID);
        [DispId(218)]
        void EventRequestedOperationsCount(string InstanceGUID, int Count);
        /// <summary>
        /// This member is declared last but numbered 210. Dispatch IDs need not follow declaration
        /// order, so moving this member changes nothing a sink receives.
        /// </summary>
        [DispId(210)]
        void EventScenarioSynchronized(int IDScenario, bool SynchronizedState);
    }

    /// <summary>
    /// Because this interface carries CoClass, C# code can write new ClientGateway() and receive a
    /// ClientGatewayClass instance. It also inherits IBIGServer3Events_Event, so callers can attach
    /// handlers to the server's events directly with += on the same reference.
    /// </summary>
    [TypeLibTypeAttribute(TypeLibTypeFlags.FHidden)]
    [CoClass(typeof(ClientGatewayClass))]
    [Guid("4A2B60D3-8B99-41D6-888A-B8F7223C2ADD")]
    public interface ClientGateway : IBIGServer3, IBIGServer3Events_Event
    {
    }

    /// <summary>
    /// ComEventInterface names the source dispatch interface and the provider class. When a handler
    /// is first attached through this interface, the runtime creates
    /// IBIGServer3Events_EventProvider around the server object and forwards each add and remove to
    /// it.
    /// </summary>
    [
        ComEventInterface(typeof(IBIGServer3Events), typeof(IBIGServer3Events_EventProvider))
    ]
    public interface IBIGServer3Events_Event
    {
        /// <summary>
        /// Each of these seventeen events has the same name as one member of IBIGServer3Events. The
        /// provider below implements every one of them.
        /// </summary>
        event IBIGServer3Events_EventOperationResultEventHandler EventOperationResult;
        event IBIGServer3Events_EventAddressUpdatedEventHandler EventAddressUpdated;
        event IBIGServer3Events_EventGatewayInfoEventHandler EventGatewayInfo;
        event IBIGServer3Events_EventTreePopulatedEventHandler EventTreePopulated;
        event IBIGServer3Events_EventMasterGatewayConnectionEventHandler EventMasterGatewayConnection;
        event IBIGServer3Events_EventTreePopulatingEventHandler EventTreePopulating;
        event IBIGServer3Events_EventScenarioRunningEventHandler EventScenarioRunning;
        event IBIGServer3Events_EventGatewayDeviceConnectedEventHandler EventGatewayDeviceConnected;
        event IBIGServer3Events_EventAddressAddedEventHandler EventAddressAdded;
        event IBIGServer3Events_EventAddressReadEventHandler EventAddressRead;
        event IBIGServer3Events_EventErrorEventHandler EventError;
        event IBIGServer3Events_EventWelbeRiaClientListUpdatedEventHandler EventWelbeRiaClientListUpdated;
        event IBIGServer3Events_EventReservedAddressUpdatedEventHandler EventReservedAddressUpdated;
        event IBIGServer3Events_EventGatewayTCPConnectedEventHandler EventGatewayTCPConnected;
        event IBIGServer3Events_EventRequestedOperationsCountEventHandler EventRequestedOperationsCount;
        event IBIGServer3Events_EventAddressUpdated2EventHandler EventAddressUpdated2;
        event IBIGServer3Events_EventScenarioSynchronizedEventHandler EventScenarioSynchronized;
    }

    internal sealed partial class IBIGServer3Events_EventProvider : IBIGServer3Events_Event, System.IDisposable
    {
        /// <summary>
        /// Holds the server object given to the constructor. It is kept for the provider's whole
        /// life, so Init can ask it for the connection point again after a release.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one IBIGServer3Events_SinkHelper per successful add, for all events together. It
        /// is null before the first add and after the last helper is removed, and it is set and
        /// cleared together with m_ConnectionPoint.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Holds the connection point that helpers are advised on. It is null until the first add
        /// and again after the last remove; each add checks whether it is null to decide whether
        /// Init must run.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Looks up the connection point and starts an empty helper list. It is called only from
        /// add accessors, under the lock and only while m_ConnectionPoint is null, so it never
        /// replaces a list that still holds advised helpers.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pcc = null;
            // These 16 bytes form the interface ID passed to FindConnectionPoint. The container
            // uses it to choose which connection point it returns.
            System.Guid g = new System.Guid(new byte[] {
                172,
                223,
                88,
                207,
                127,
                149,
                131,
                72,
                140,
                127,
                86,
                204,
                226,
                88,
                61,
                109});
            // The ID is passed by ref and the matching connection point comes back through pcc. A
            // failure HRESULT from the container surfaces as an exception here, before either
            // field changes. The caller's finally then frees the lock and the provider stays as it
            // was.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out pcc);
            // This field is set only after the lookup has succeeded.
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pcc));
            // A new list is made each time Init runs, so helpers advised on a released connection
            // point are never mixed with the new one.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Every event in this class follows the add and remove steps shown here, differing only in
        /// which delegate field of the helper is set and compared. Each add makes a separate
        /// advised sink for that one handler, so the server holds one connection per subscribed
        /// handler.
        /// </summary>
        public event IBIGServer3Events_EventOperationResultEventHandler EventOperationResult
        {
            add
            {
                try
                {
                    // All accessors lock the same provider object, so adds and removes for
                    // different events are serialized over the shared list and connection point.
                    // The finally below frees the lock even when Init or Advise throws.
                    System.Threading.Monitor.Enter(this);
                    // The point is null before the first add and after the last helper was
                    // removed. In either case Init finds it again and starts an empty list.
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    // A new helper is made for every add, even for a handler that was already
                    // added. Adding the same handler twice gives two listed helpers with two
                    // cookies.
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    // Advise gives the helper to the server as a sink and returns a cookie naming
                    // that connection. If it throws, the helper is never listed.
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    // The cookie is kept on the helper because remove needs it for Unadvise.
                    eventSinkHelper.m_dwCookie = dwCookie;
                    // Only this event's delegate field is set. Remove later compares this field to
                    // pick the helper.
                    eventSinkHelper.m_EventOperationResultDelegate = value;
                    // A helper is listed only after Advise has succeeded, so every listed helper
                    // holds a cookie for a live connection.
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    // With no list, either nothing was ever added or the last helper was already
                    // removed, and the call does nothing.
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        // count covers helpers of all events, not only this one, and it is read
                        // once. Every removal below is followed by a break, so the loop never uses
                        // this count against the shortened list.
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // Only a helper whose delegate for this event equals value can
                                // match, so helpers set for other events, and any null value,
                                // never match. Only the first match is removed; a handler added
                                // twice needs two removes.
                                if ((((helper.m_EventOperationResultDelegate != null) 
                                            && helper.m_EventOperationResultDelegate.Equals(value)) 
                                            == true))
                                {
                                    // The helper leaves the list first. Unadvise then uses the
                                    // cookie still held on the local helper.
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    // Unadvise with the helper's cookie ends that one connection,
                                    // so the server stops calling that sink.
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    // If other helpers remain, they still use the connection
                                    // point. Example: with list [A for EventOperationResult, B for
                                    // EventError], removing A's handler reads count 2, so A is
                                    // unadvised and B keeps receiving calls.
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    // This is reached only when count was 1, so the list is now
                                    // empty. The runtime reference to the connection point is
                                    // released and both fields are nulled, and the next add of any
                                    // event runs Init again.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                // This is reached only on a miss. Example: count is 2 and neither
                                // helper matches, so index goes 0, 1, 2 and the loop ends with
                                // nothing changed.
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Binds handlers to server member 201, which carries no data, by the same steps as
        /// EventOperationResult, keyed on m_EventAddressUpdatedDelegate.
        /// </summary>
        public event IBIGServer3Events_EventAddressUpdatedEventHandler EventAddressUpdated
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    // Example: one handler added and then removed leaves both fields null. Adding
                    // a handler here then runs Init, and the list restarts with this single
                    // helper.
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    // Each helper holds one delegate. Subscribing to both this event and
                    // EventAddressUpdated2 therefore gives two helpers and two server connections.
                    eventSinkHelper.m_EventAddressUpdatedDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                // The cast holds because only the add accessors of this class put
                                // items in the list, and each one is an
                                // IBIGServer3Events_SinkHelper.
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if ((((helper.m_EventAddressUpdatedDelegate != null) 
                                            && helper.m_EventAddressUpdatedDelegate.Equals(value)) 
                                            == true))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    // Example: with three helpers where index 1 matches,
                                    // RemoveAt(1) runs and its cookie is unadvised. Since count 3
                                    // > 1 the loop ends, leaving the other two helpers advised.
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Binds handlers to server member 202 by the same steps as EventOperationResult, keyed on
        /// m_EventGatewayInfoDelegate.
        /// </summary>
        public event IBIGServer3Events_EventGatewayInfoEventHandler EventGatewayInfo
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    // The connection point receives the helper itself as the sink object. The
                    // server's calls on that connection therefore go to this helper.
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    eventSinkHelper.m_EventGatewayInfoDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // Delegate.Equals compares target and method. Unsubscribing with a
                                // new delegate made from the same method on the same object still
                                // finds the helper.
                                if ((((helper.m_EventGatewayInfoDelegate != null) 
                                            && helper.m_EventGatewayInfoDelegate.Equals(value)) 
                                            == true))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    // ReleaseComObject drops only the runtime's reference to the
                                    // connection point. m_ConnectionPointContainer stays set, so a
                                    // later Init can ask it again.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Binds handlers to server member 203 by the EventOperationResult steps, keyed on
        /// m_EventTreePopulatedDelegate.
        /// </summary>
        public event IBIGServer3Events_EventTreePopulatedEventHandler EventTreePopulated
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    // The null check and Init both run inside the lock. Two threads adding first
                    // handlers together cannot both see null and build two lists.
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    eventSinkHelper.m_EventTreePopulatedDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        // Example: the list holds only one helper, set for this event. count is 1
                        // and index 0 matches, so after Unadvise the point is released and both
                        // fields are nulled.
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if ((((helper.m_EventTreePopulatedDelegate != null) 
                                            && helper.m_EventTreePopulatedDelegate.Equals(value)) 
                                            == true))
                                {
                                    // RemoveAt shifts every later helper down one place. The break
                                    // that follows keeps index from stepping past or beyond them.
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Binds handlers to server member 205, which carries one bool, using the add and remove
        /// steps of EventOperationResult, keyed on m_EventMasterGatewayConnectionDelegate.
        /// </summary>
        public event IBIGServer3Events_EventMasterGatewayConnectionEventHandler EventMasterGatewayConnection
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    // The 0 given to dwCookie is overwritten by Advise through the out parameter.
                    // The stored cookie is whatever the connection point returned.
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    eventSinkHelper.m_EventMasterGatewayConnectionDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // A helper listed by another event's add has this field unset. It
                                // is passed over here even if its own delegate wraps the same
                                // method.
                                if ((((helper.m_EventMasterGatewayConnectionDelegate != null) 
                                            && helper.m_EventMasterGatewayConnectionDelegate.Equals(value)) 
                                            == true))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    // After this release the list field is nulled too. A remove
                                    // for any event then returns at the null-list check until
                                    // another add runs.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Binds handlers to server member 206, fired with a tree kind and a node name, by the
        /// EventOperationResult steps, keyed on m_EventTreePopulatingDelegate.
        /// </summary>
        public event IBIGServer3Events_EventTreePopulatingEventHandler EventTreePopulating
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_ConnectionPoint == null))
                    {
                        // Init reads m_ConnectionPointContainer, which only the constructor sets.
                        // The provider must therefore be built with the server object before any
                        // add.
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    eventSinkHelper.m_EventTreePopulatingDelegate = value;
                    // Example: with two helpers already listed for other events, this add makes
                    // three. A later remove then reads count 3 and keeps the point after removing
                    // one.
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // The comparison uses only m_EventTreePopulatingDelegate. A
                                // handler added to EventTreePopulated is never removed by this
                                // accessor, even if it is the same delegate.
                                if ((((helper.m_EventTreePopulatingDelegate != null) 
                                            && helper.m_EventTreePopulatingDelegate.Equals(value)) 
                                            == true))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                // This is reached only on a miss. A match always leaves the loop
                                // through one of the two breaks.
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Binds handlers to server member 208 by the steps of EventOperationResult, keyed on
        /// m_EventScenarioRunningDelegate.
        /// </summary>
        public event IBIGServer3Events_EventScenarioRunningEventHandler EventScenarioRunning
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    // If Advise throws, the finally frees the lock and the helper made above is
                    // dropped unlisted. A point that Init found just before stays set, with an
                    // empty list, for the next add.
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    eventSinkHelper.m_EventScenarioRunningDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // The search runs from index 0 upward. The earliest added helper
                                // with an equal delegate is the one removed.
                                if ((((helper.m_EventScenarioRunningDelegate != null) 
                                            && helper.m_EventScenarioRunningDelegate.Equals(value)) 
                                            == true))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    // This break ends the loop after the release. Without it, the
                                    // loop would go on reading the list field that was just
                                    // nulled.
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Binds handlers to server member 209 by the EventOperationResult steps, keyed on
        /// m_EventGatewayDeviceConnectedDelegate.
        /// </summary>
        public event IBIGServer3Events_EventGatewayDeviceConnectedEventHandler EventGatewayDeviceConnected
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    // The delegate is stored after the cookie. Both are set before the helper is
                    // listed, so no remove can see a helper without its cookie.
                    eventSinkHelper.m_EventGatewayDeviceConnectedDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // Example: helpers [A for EventError, B for this event with
                                // handler h]. Removing h misses at index 0 and matches at index 1;
                                // count 2 keeps the point for A.
                                if ((((helper.m_EventGatewayDeviceConnectedDelegate != null) 
                                            && helper.m_EventGatewayDeviceConnectedDelegate.Equals(value)) 
                                            == true))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    // Example: one helper left, for this event. Removing it
                                    // unadvises its cookie and finds count 1, then releases the
                                    // point, so m_ConnectionPoint is null for the next add of any
                                    // event.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Binds handlers to server member 212, whose first argument is an Address object, by the
        /// EventOperationResult steps, keyed on m_EventAddressAddedDelegate.
        /// </summary>
        public event IBIGServer3Events_EventAddressAddedEventHandler EventAddressAdded
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    // Only this field is set on the new helper. Its delegate fields for the other
                    // sixteen events keep the values the helper was built with.
                    eventSinkHelper.m_EventAddressAddedDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // Removing a handler that was never added to this event finds no
                                // match, and the list and connection point are left untouched.
                                if ((((helper.m_EventAddressAddedDelegate != null) 
                                            && helper.m_EventAddressAddedDelegate.Equals(value)) 
                                            == true))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    // The release is skipped whenever any other helper, for any
                                    // event, was listed when the remove began.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Binds handlers to server member 213 by the EventOperationResult steps, keyed on
        /// m_EventAddressReadDelegate.
        /// </summary>
        public event IBIGServer3Events_EventAddressReadEventHandler EventAddressRead
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    // Example: adding handlers h1 and h2 here lists two helpers with separate
                    // cookies. Removing h1 then unadvises only the first of them.
                    eventSinkHelper.m_EventAddressReadDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // An equal delegate is required, not merely the same delegate
                                // type. A handler for a different method on the same object does
                                // not match.
                                if ((((helper.m_EventAddressReadDelegate != null) 
                                            && helper.m_EventAddressReadDelegate.Equals(value)) 
                                            == true))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    // Release happens only after the final Unadvise, so no listed
                                    // helper is ever left on a released connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Binds handlers to server member 215 by the EventOperationResult steps, keyed on
        /// m_EventErrorDelegate.
        /// </summary>
        public event IBIGServer3Events_EventErrorEventHandler EventError
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    // After a full unsubscribe, the first error handler added here brings the
                    // connection point back through Init.
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    eventSinkHelper.m_EventErrorDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // Removing a handler from this event never touches helpers added
                                // through EventOperationResult, even though both events report
                                // errors.
                                if ((((helper.m_EventErrorDelegate != null) 
                                            && helper.m_EventErrorDelegate.Equals(value)) 
                                            == true))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    // Released here only when this removal emptied the list. With
                                    // two or more helpers the loop already left through the
                                    // earlier break.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// These steps match EventOperationResult, keyed on
        /// m_EventWelbeRiaClientListUpdatedDelegate.
        /// </summary>
        public event IBIGServer3Events_EventWelbeRiaClientListUpdatedEventHandler EventWelbeRiaClientListUpdated
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    // Taking the lock before the null check makes finding the point, advising and
                    // listing one step that no other add or remove can interleave with.
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    // The server member numbered 216 carries no arguments, so this helper's only
                    // state is the cookie and this delegate.
                    eventSinkHelper.m_EventWelbeRiaClientListUpdatedDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // Example: with one helper listed for this event holding h,
                                // removing a different handler g misses at index 0. The loop then
                                // ends and h stays advised.
                                if ((((helper.m_EventWelbeRiaClientListUpdatedDelegate != null) 
                                            && helper.m_EventWelbeRiaClientListUpdatedDelegate.Equals(value)) 
                                            == true))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    // The list is dropped with the point. The next Init creates a
                                    // new one rather than reusing this object.
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Binds handlers to server member 217 by the EventOperationResult steps, keyed on
        /// m_EventReservedAddressUpdatedDelegate.
        /// </summary>
        public event IBIGServer3Events_EventReservedAddressUpdatedEventHandler EventReservedAddressUpdated
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    // Each Advise call adds one more connection on the same point. The cookie
                    // returned here is what tells this connection apart from the others.
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    eventSinkHelper.m_EventReservedAddressUpdatedDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // A helper for this event whose stored delegate differs from value
                                // is passed over, and the search moves to the next index.
                                if ((((helper.m_EventReservedAddressUpdatedDelegate != null) 
                                            && helper.m_EventReservedAddressUpdatedDelegate.Equals(value)) 
                                            == true))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    // Here count was 1, so the just-removed helper was the only
                                    // one listed, for any event.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Binds handlers to server member 207 by the EventOperationResult steps, keyed on
        /// m_EventGatewayTCPConnectedDelegate.
        /// </summary>
        public event IBIGServer3Events_EventGatewayTCPConnectedEventHandler EventGatewayTCPConnected
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    eventSinkHelper.m_EventGatewayTCPConnectedDelegate = value;
                    // The helper joins the same list as those of every other event. A later remove
                    // anywhere counts it when deciding whether to release the point.
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // Example: h was added twice to this event, giving helpers at
                                // index 0 and 2. One remove takes out index 0, and the helper at
                                // index 2 stays advised until a second remove.
                                if ((((helper.m_EventGatewayTCPConnectedDelegate != null) 
                                            && helper.m_EventGatewayTCPConnectedDelegate.Equals(value)) 
                                            == true))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    // The point is released only once the list is empty. Helpers
                                    // still listed therefore never hold cookies for a released
                                    // point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Binds handlers to server member 218 by the EventOperationResult steps, keyed on
        /// m_EventRequestedOperationsCountDelegate.
        /// </summary>
        public event IBIGServer3Events_EventRequestedOperationsCountEventHandler EventRequestedOperationsCount
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    // Advise runs while the lock is held, so no remove can unadvise or release the
                    // point between the null check above and this call.
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    eventSinkHelper.m_EventRequestedOperationsCountDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // Only the first helper holding an equal delegate for this event
                                // is removed. Other helpers with equal delegates stay listed.
                                if ((((helper.m_EventRequestedOperationsCountDelegate != null) 
                                            && helper.m_EventRequestedOperationsCountDelegate.Equals(value)) 
                                            == true))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    // When this helper was the last one, the point is released and
                                    // both fields are nulled. Init will find the point again on
                                    // the next add.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Binds handlers to server member 204, which carries the full update data, by the
        /// EventOperationResult steps, keyed on m_EventAddressUpdated2Delegate.
        /// </summary>
        public event IBIGServer3Events_EventAddressUpdated2EventHandler EventAddressUpdated2
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    // This field is separate from m_EventAddressUpdatedDelegate. A handler on
                    // either event is advised and removed without affecting the other.
                    eventSinkHelper.m_EventAddressUpdated2Delegate = value;
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // Example: helpers [A for EventAddressUpdated, B for this event].
                                // Removing B's handler misses A, because A's field for this event
                                // is unset, and matches B; count 2 keeps the point for A.
                                if ((((helper.m_EventAddressUpdated2Delegate != null) 
                                            && helper.m_EventAddressUpdated2Delegate.Equals(value)) 
                                            == true))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    // With both fields nulled, the null-list check turns every
                                    // later remove into a no-op until an add calls Init.
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Binds handlers to server member 210 by the EventOperationResult steps, keyed on
        /// m_EventScenarioSynchronizedDelegate.
        /// </summary>
        public event IBIGServer3Events_EventScenarioSynchronizedEventHandler EventScenarioSynchronized
        {
            add
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_ConnectionPoint == null))
                    {
                        this.Init();
                    }
                    IBIGServer3Events_SinkHelper eventSinkHelper = new IBIGServer3Events_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(eventSinkHelper, out dwCookie);
                    eventSinkHelper.m_dwCookie = dwCookie;
                    // Member 210 is declared last in the dispatch interface but is bound the same
                    // way as every other event. Only the ID decides which calls this helper
                    // receives.
                    eventSinkHelper.m_EventScenarioSynchronizedDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                try
                {
                    System.Threading.Monitor.Enter(this);
                    if ((this.m_aEventSinkHelpers != null))
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < count))
                        {
                            do
                            {
                                IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // A remove for this event that finds no equal delegate leaves all
                                // helpers, including those of other events, advised.
                                if ((((helper.m_EventScenarioSynchronizedDelegate != null) 
                                            && helper.m_EventScenarioSynchronizedDelegate.Equals(value)) 
                                            == true))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1))
                                    {
                                        break;
                                    }
                                    // The release here frees the point for every event, because
                                    // all events share this one point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Receives the server object whose events are being hooked and only stores it. The
        /// connection point is looked up later, on the first add.
        /// </summary>
        public IBIGServer3Events_EventProvider(object container)
        {
            // Casting a COM object to IConnectionPointContainer queries it for that interface. An
            // object without it makes the cast throw InvalidCastException.
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }

        /// <summary>
        /// Disposing runs the provider's finalizer logic right away instead of waiting for garbage
        /// collection.
        /// </summary>
        public void Dispose()
        {
            this.Finalize();
            // Suppressing finalization after Finalize has run keeps the garbage collector from
            // running the same cleanup a second time.
            System.GC.SuppressFinalize(this);
        }
    }
}
