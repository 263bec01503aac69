#pragma warning disable 1591

namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    // Handler types of the server events that Interop.BIGServer3.DelegatesAndInterfaces.cs does not declare; each
    // matches the IBIGServer3Events method of the same name.

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventOperationResultEventHandler([In] long MessageID, [In] int Result, [In] int Operation, [In][MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In][MarshalAs(UnmanagedType.BStr)] string Address, [In][MarshalAs(UnmanagedType.BStr)] string Value, [In] int ErrorCode, [In][MarshalAs(UnmanagedType.BStr)] string ErrorDescription);

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventGatewayInfoEventHandler([In] long MessageID, [In] bool SpontaneousEmission, [In][MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In] int InfoLevel, [In] int InfoCode, [In][MarshalAs(UnmanagedType.BStr)] string InfoDescription, [In][MarshalAs(UnmanagedType.BStr)] string InfoParametersXML);

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventTreePopulatingEventHandler([In] TreeKind Kind, [In][MarshalAs(UnmanagedType.BStr)] string CurrentNodeName);

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventScenarioRunningEventHandler([In] int ScenarioDBID, [In][MarshalAs(UnmanagedType.BStr)] string ScenarioRequestGUID, [In] bool RunningState);

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventGatewayDeviceConnectedEventHandler([In][MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In] bool DeviceConnected);

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventAddressReadEventHandler([In][MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In][MarshalAs(UnmanagedType.BStr)] string Address, [In][MarshalAs(UnmanagedType.BStr)] string TimeStamp, [In] Priority Priority);

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventErrorEventHandler([In] int ErrorCode, [In][MarshalAs(UnmanagedType.BStr)] string ErrorDescription);

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventReservedAddressUpdatedEventHandler([In][MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In][MarshalAs(UnmanagedType.BStr)] string Address, [In][MarshalAs(UnmanagedType.BStr)] string Value, [In][MarshalAs(UnmanagedType.BStr)] string ClientInstanceGUID);

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventGatewayTCPConnectedEventHandler([In][MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In] bool TCPConnected);

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventRequestedOperationsCountEventHandler([In][MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In] int Count);

    [ComVisible(false)]
    public delegate void IBIGServer3Events_EventAddressUpdated2EventHandler([In][MarshalAs(UnmanagedType.BStr)] string InstanceGUID, [In][MarshalAs(UnmanagedType.BStr)] string Address, [In][MarshalAs(UnmanagedType.BStr)] string Value, [In][MarshalAs(UnmanagedType.BStr)] string TechValue, [In][MarshalAs(UnmanagedType.BStr)] string FormattedValue, [In][MarshalAs(UnmanagedType.BStr)] string TimeStamp, [In] Priority Priority, [In][MarshalAs(UnmanagedType.BStr)] string HiLevelDataFormat, [In] WriteCase UpdateCase, [In][MarshalAs(UnmanagedType.BStr)] string SourceClientGUID, [In] int NodeIndex);
}

#pragma warning restore 1591
