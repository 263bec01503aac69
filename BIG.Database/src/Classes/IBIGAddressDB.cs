/*
 * Extends the base record contract with the settings of one address. These cover identity and
 * state flags, log and send thresholds, read intervals, allowed value bounds, counter and scaling
 * values, last values, and descriptive text for display.
 */
using System;
using System.Data.SqlClient;

using BIG.Static.Enum;
using Newtonsoft.Json;
using BIG.Shared.Classes;
using Newtonsoft.Json.Linq;

namespace BIG.Database.Classes
{
    public interface IBIGAddressDB : IBIGAbstractClassDB
    {
        string Address { get; set; }
        string Name { get; set; }
        bool Active { get; set; }
        bool Displayed { get; set; }
        bool Updated { get; set; }
        bool Deleted { get; set; }
        int IDStateAddress { get; set; }
        int IDAlarm { get; set; }
        bool LogRequired { get; set; }
        int LogOnSecondsElapsed { get; set; }
        /// <summary>
        /// Logging and sending each take a seconds-elapsed setting and a minimum-value-change
        /// setting as separate properties, so each path has its own pair.
        /// </summary>
        double LogOnValueMinChange { get; set; }
        int SendOnSecondsElapsed { get; set; }
        double SendOnValueMinChange { get; set; }
        int ReadInterval { get; set; }
        int AutomaticReadInterval { get; set; }
        bool ServiceRead { get; set; }
        string Priority { get; set; }
        string InstanceGUID { get; set; }
        int IDDeviceKind { get; set; }
        bool ReadOnly { get; set; }
        int RequireConfirmation { get; set; }
        string RelatedAddresses { get; set; }
        bool UpdatedByRelatedAddresses { get; set; }
        bool SwResponse { get; set; }
        int RestoreCase { get; set; }
        string InstanceGUIDSWResponse { get; set; }
        string AddressSWResponse { get; set; }
        int SWResponseCase { get; set; }
        /// <summary>
        /// The last value is held as a string, with its time in LastValueTimeStamp. LastTechValue
        /// is a separate string.
        /// </summary>
        string LastValue { get; set; }
        DateTime LastValueTimeStamp { get; set; }
        int IDMeasureUnit { get; set; }
        bool UserLocked { get; set; }
        bool IsVariable { get; set; }
        /// <summary>
        /// Handle is read-only here; the contract gives callers no way to set it.
        /// </summary>
        int Handle { get; }
        /// <summary>
        /// Each double bound is paired with a bool property whose name ends in Null, because a
        /// double property alone cannot hold null. The log bounds follow the same pattern.
        /// </summary>
        bool MinAllowedValueNull { get; set; }
        double MinAllowedValue { get; set; }
        bool MaxAllowedValueNull { get; set; }
        double MaxAllowedValue { get; set; }
        double MinAllowedValueLog { get; set; }
        double MaxAllowedValueLog { get; set; }
        bool MinAllowedValueNullLog { get; set; }
        bool MaxAllowedValueNullLog { get; set; }
        string ReferenceUserValue { get; set; }
        string UserOffsetLower { get; set; }
        string UserOffsetGreater { get; set; }
        int MaxNotReceivedTime { get; set; }
        bool CheckReceivedSameValue { get; set; }
        string NotReceivedNotifications { get; set; }
        bool RestoreAfterReset { get; set; }
        double LogOffset { get; set; }
        BIG.Static.Enum.AddressesCounterKind CounterKind { get; set; }
        string CounterMaster { get; set; }
        double Factor { get; set; }
        double Offset { get; set; }
        int ModbusRangeID { get; set; }
        string FullName { get; set; }
        string GatewayDescription { get; set; }
        string HilevelDataFormat { get; set; }
        string GatewayDataFormat { get; set; }
        string LastTechValue { get; set; }
        string MeasureUnitDescription { get; set; }
        string DeviceKindDescription { get; set; }
        /// <summary>
        /// Typed as int here, whereas IBIGGatewaysHandler exposes GatewayKind as the GatewayKind
        /// enum, so a conversion is needed between them.
        /// </summary>
        int GatewayKind { get; set; }
        bool IsCounter { get; set; }
        int CounterGranularity { get; set; }
        int ReadIntervalForModBusRangeID { get; set; }
        int IDMQTTDeviceKind { get; set; }
        int IDAPIDeviceKind { get; set; }

        /// <summary>
        /// Callers that omit IgnoreTimeStampOnUpdate get false. Unlike the base SaveChanges
        /// overloads, this one takes that extra flag.
        /// </summary>
        bool SaveChangesLight(string CurrentUsernameEdit, out string ExceptionMessage, bool IgnoreTimeStampOnUpdate = false);
    }


}
