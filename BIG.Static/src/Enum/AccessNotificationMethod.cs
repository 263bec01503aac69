using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// How an access device reports its events. Polling = 0 and SpontaneousEmission = 1 follow
    /// bit 4 of the MAC device status byte (AccessControl.BIGTransponderMAC). The access managers
    /// name the same two methods Pull / apiINTERNAL_TO_PMS and Push / MailBox /
    /// apiPMS_TO_INTERNAL; those are aliases with the same values.
    /// </summary>
    [ComVisible(true)]
    public enum AccessNotificationMethod
    {
        Polling = 0,
        SpontaneousEmission = 1,
        Proprietary = 2,
        Unknown = 99,

        Pull = Polling,
        Push = SpontaneousEmission,
        MailBox = SpontaneousEmission,
        apiINTERNAL_TO_PMS = Polling,
        apiPMS_TO_INTERNAL = SpontaneousEmission
    }
}
