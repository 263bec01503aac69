/*
 * Declares the server's outgoing event interface and the enums its events carry, so that a .NET
 * class can implement the interface as a sink and be advised to the server's connection point. The
 * server then raises each event by calling the matching method on that sink, either early-bound
 * through the vtable or late-bound through dispatch, since the interface is dual. The enums are
 * marked as embedded types, so their identities and numeric values must match the server's
 * definitions.
 */
using System.Runtime.InteropServices;
namespace BIGServer3 {
    /// <summary>
    /// Imported definition of the server's outgoing event interface. The Guid must equal the
    /// server's interface ID, or the connection point will not accept this sink.
    /// </summary>
    [Guid("06D6FEF4-DDF8-48ae-A2BF-E44B59E9E57C")]
    [ComVisible(false)]
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
    public interface IBIGServer3Events
    {
        /// <summary>
        /// Method order defines the vtable layout for early-bound calls, so it must stay as the
        /// server declares it. Do not reorder or insert methods here.
        /// </summary>
        void EventAddressUpdated();

        /// <summary>
        /// Parameters are matched by position and type, not by name, so each signature must match
        /// the server's declaration exactly for calls to marshal correctly.
        /// </summary>
        void EventGatewayInfo(long MessageID, bool SpontaneousEmission, string InstanceGUID, int InfoLevel, int InfoCode, string InfoDescription, string InfoParametersXML);

        void EventTreePopulated(TreeKind Kind);

        /// <summary>
        /// Each parameter is passed by position, so the Priority and WriteCase values arrive as
        /// their raw numbers and map onto the enums below.
        /// </summary>
        void EventAddressUpdated2(string InstanceGUID, string Address, string Value, string TechValue, string FormattedValue, 
                                  string TimeStamp, Priority Priority, string HiLevelDataFormat, WriteCase UpdateCase, 
                                  string SourceClientGUID, int NodeIndex);

        void EventMasterGatewayConnection(bool SpontaneousEmission);

        void EventTreePopulating(TreeKind Kind, string CurrentNodeName);

        void EventGatewayTCPConnected(string InstanceGUID, bool TCPConnected);
        
        void EventScenarioRunning(int ScenarioDBID, string ScenarioRequestGUID, bool RunningState);

        void EventGatewayDeviceConnected(string InstanceGUID, bool DeviceConnected);

        void EventAddressAdded(Address Address, int ErrCode, long MessageRequestID);
        
        void EventAddressRead(string InstanceGUID, string Address, string TimeStamp, Priority Priority);
        
        void EventOperationResult(long MessageID, int Result, int Operation, string InstanceGUID, 
                                  string Address, string Value, int ErrorCode, string ErrorDescription);

        void EventError(int ErrorCode, string ErrorDescription);

        void EventWelbeRiaClientListUpdated();

        void EventReservedAddressUpdated(string InstanceGUID, string Address, string Value, string ClientInstanceGUID);

        void EventRequestedOperationsCount(string InstanceGUID, int Count);
        
        void EventScenarioSynchronized(int IDScenario, bool SynchronizedState);
    }
    
    /// <summary>
    /// The TypeIdentifier scope and name let the runtime treat this enum as equivalent to other
    /// embedded copies carrying the same pair, so neither string may change.
    /// </summary>
    [Guid("C143F433-2D24-45D9-809C-790C8B3A4A98")]
    [TypeIdentifier("45af010d-e1ac-4744-8152-7b6435880a98", "BIGServer3.TreeKind")]
    public enum TreeKind
    {
        /// <summary>
        /// Only these numeric values cross the interop boundary, so they must equal the server's
        /// constants.
        /// </summary>
        tkUserLoggedTree = 0,
        tkSupportTree = 1,
        tkSupportTree2 = 2,
    }

    [Guid("0E297EC6-4AEA-4300-858D-8C7C4763E620")]
    [TypeIdentifier("45af010d-e1ac-4744-8152-7b6435880a98", "BIGServer3.WriteCase")]
    public enum WriteCase
    {
        /// <summary>
        /// A value outside these members still arrives unchanged, as an undeclared WriteCase
        /// number.
        /// </summary>
        wcWrite = 0,
        wcReadResponse = 1,
    }
    
    [Guid("3BF8037D-0834-4657-BC86-FDA830B52486")]
    [TypeIdentifier("45af010d-e1ac-4744-8152-7b6435880a98", "BIGServer3.Priority")]
    public enum Priority
    {
        prSystem = 0,
        prHigh = 1,
        prAlarm = 2,
        prLow = 3,
        /// <summary>
        /// Unlike interface methods, enum members bind by value, so 255 listed before 254 changes
        /// nothing.
        /// </summary>
        prDefault = 255,
        prAsDefined = 254,
    }
}
