// Three kind lists the console names in its SQL filters and that neither BIG.Static nor the
// database seed holds. Members are the callers' names:
//  - MelvetoWhereGatewayKind (Configuration.StateBoxesAndCaptions: device kinds whose GATEWAY_KIND is a Zigbee or
//    Ethernet segment-coupler gateway) and BIGGateway_kind (NewMasterZoneFunction: the SIMONVIS
//    gateway's device kinds). No gateway of these kinds is in GatewayKind, so their values are taken
//    past GatewayKind's range (which ends in the 1000s) and select no device kind GatewayKind knows.
//  - OperatingSystemManufacturer (MainForm.CardDetails: KNOWN_DEVICES of a room's bus system): Domotica_KNX is
//    the KNX manufacturer system of ManufacturerSystem; Bus is a device family no DeviceFamily member
//    names, likewise taken past DeviceFamily's range.
using BIG.Static.Enum;

namespace Melveto.WCS.Package
{
    public enum MelvetoWhereGatewayKind
    {
        Zigbee = 5001,
        ETherSegmentCoupler = 5002,
        ETherSegmentCouplerALeftV2 = 5003
    }

    public enum BIGGateway_kind
    {
        SIMONVIS = 5101
    }

    public enum OperatingSystemManufacturer
    {
        Domotica_KNX = ManufacturerSystem.KNX,
        Bus = 5201
    }
}
