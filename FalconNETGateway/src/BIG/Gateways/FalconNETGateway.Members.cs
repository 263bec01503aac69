using System.Collections.Generic;
using System.Xml;
using Knx.Bus.Common;
using Knx.Falcon.Sdk;
using BIG.Gateways.Classes;
using BIG.Shared.Classes;
using BIG.Static.Enum;

namespace BIG.Gateways
{
    /// <summary>
    /// The constructor and the fields of the KNX gateway, which FalconNETGateway.cs uses and no file
    /// held, and the BIGGatewayServer members it had no body for:
    /// FalconNETGateway.cs does its start, stop, read and ping work in its own overrides (Start,
    /// Stop, FinalGatewayOnAddressReadRequest, FinalGatewayOnDevicePingRequest) and its own message
    /// loop (ElaborateNewMessage).
    /// </summary>
    public partial class FalconNETGateway : BIGGatewayServer
    {
        // Connection kinds of the bus (GATEWAYS_SETTINGS BusConnectionEDIGuid), as the console
        // writes them; ".NET" selects the comma-separated connector string instead.
        private const string ediNet = "FalconEibnetEdi.EibnetEdi";
        private const string ediRouting = "FalconEibnetEdi.EibnetRoutingEdi";
        private const string ediUSB = "FalconEdi.UsbEdi.1";

        // Data of one group telegram: up to 14 bytes (DPT 16 strings).
        private const int MAX_TELEGRAM_BYTES = 14;
        // DPT 10.001 (and 19.001): the day of the week is in bits 5-7 of the hour byte.
        private const int DPT10_001_DAY_MULTIPLIER = 32;
        // DPT 5.003: 0..360 degrees on 0..255.
        private const double DPT5_003_ANGLE_SCALE = 255.0 / 360.0;
        // DPT 5.798 (older Vimar percentage): 0..100 % on 0..255.
        private const double DPT5_798_VIMAROLD_SCALE = 255.0 / 100.0;

        private Bus knxBus;
        private volatile bool loaded;
        private volatile bool creatingBusConnectionInProgress;
        private bool gatewayAlone = true;
        private System.Timers.Timer timerWaitingConnectionEventFired;

        // Bus connection settings (ReadBusConnectionSettings) and the other settings (ReadOtherSettings).
        private string busParameter = "";
        private string ediGUID = "";
        private bool confirmedGroupData;
        private string esfFile = "";
        private bool sendWriteNACK;
        private bool pingDeviceAfterWriteNack;
        private int resetAfterWriteRequestFailedCount;
        private int failedWriteOperationCount;

        private XmlDocument messageFromMaster = new XmlDocument();
        private XmlDocument xmlSettings;
        private List<BIGGatewayAddress> listAddresses = new List<BIGGatewayAddress>();
        private List<BIGEmergencyLamp> listEmergencyLamps = new List<BIGEmergencyLamp>();
        private string lastAddressReaded = "";
        private BIGAddressWriteTimer TimerBlumotixPeriodicWrite;

        public FalconNETGateway(ref Logger BIGLogger, string DBConnectionString, int TCPPort, int DBID, string InstanceGUID)
            : base(GatewayKind.KNX, ref BIGLogger, DBConnectionString, TCPPort, DBID, InstanceGUID)
        {
        }

        /// <summary>
        /// Start(bool) loads the settings and addresses and opens the bus after the base start.
        /// </summary>
        public override bool FinalGatewayStart(int DevicekindInt = 0, int DevicekindString = 0, int DevicekindBoolean = 0)
        {
            return true;
        }

        /// <summary>
        /// Stop() closes the bus connection before the base stop.
        /// </summary>
        protected override void FinalGatewayStop()
        {
        }

        protected override bool FinalGatewayDeviceConnected()
        {
            return knxBus != null && knxBus.State == BusConnectionStatus.Connected && knxBus.IsConnected;
        }
    }
}
