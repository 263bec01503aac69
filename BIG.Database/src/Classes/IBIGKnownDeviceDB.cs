/*
 * Declares a known device type with a description, type and program version, five order-number
 * slots, and manufacturer, vendor, system, gateway-kind and family fields. It extends IComparable,
 * so implementations supply CompareTo(object).
 */
using System;

namespace BIG.Database.Classes
{
    public interface IBIGKnownDeviceDB : IBIGAbstractClassDB, IComparable
    {
        string DeviceDescription { get; set; }

        int DeviceType { get; set; }

        int ProgramVersion { get; set; }

        string OrderNumber1 { get; set; }

        string OrderNumber2 { get; set; }

        string OrderNumber3 { get; set; }

        string OrderNumber4 { get; set; }

        string OrderNumber5 { get; set; }

        string Manufacturer { get; set; }

        string Vendor { get; set; }

        BIG.Static.Enum.ManufacturerSystem ManufacturerSystem { get; set; }

        BIG.Static.Enum.GatewayKind GatewayKind { get; set; }

        BIG.Static.Enum.DeviceFamily DeviceFamily { get; set; }

        /// <summary>
        /// Takes a single order number and returns a bool. The five OrderNumber properties above
        /// are the only order-number fields this interface exposes.
        /// </summary>
        bool ContainsOrderNumber(string OrderNumber);
    }
}
