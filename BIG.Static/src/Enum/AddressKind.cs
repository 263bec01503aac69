using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Kind of address given to Gateways.KNX.HandleToAddress (GroupAddress, or its other names
    /// Group / KNXGroupAddress, and PhysicalAddress). GSM_Rele, GSM_ServiceRequest and TGM_Rele
    /// are the service numbers the access managers put after "GSM/" and "TGM/" (16, 13 and 5, as
    /// the managers that write them as literals use).
    /// </summary>
    [ComVisible(true)]
    public enum AddressKind
    {
        GroupAddress = 0,
        PhysicalAddress = 1,
        TGM_Rele = 5,
        GSM_ServiceRequest = 13,
        GSM_Rele = 16,

        Group = GroupAddress,
        KNXGroupAddress = GroupAddress
    }
}
