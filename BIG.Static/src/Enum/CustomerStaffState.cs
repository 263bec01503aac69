using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum;
/// <summary>
/// Values are implicit, Unknown = 0 through Booked = 10. Append new states at the end so existing
/// numbers stay put.
/// </summary>
[ComVisible(true)]
public enum CustomerStaffState
{
    Unknown,
    Archived,
    Active,
    Authorized,
    Blocked,
    CheckIn,
    Incoming,
    Outgoing,
    NotArrived,
    Overtime,
    Booked,
    // Names used by BIG.Database callers.
    valid = 11,
    Comfortable = 12,
    Locked = 13,
    Disabled = 14,
    NOTREADY = 15,
    OUTSIDEVALIDATED = 16,
    OUTSIDENOTVALIDATED = 17,
    HAVECARD = 18,
    NOSHOW = 19,
    ACCESSGRANTED = 20,
    NonPresent = 21,
    // Names used by the PMS interface (022).
    AlreadyInHotel = CheckIn,
    NotActive_EstateHost = 22,
    // Names used by the PMS interface (016): a new customer, a customer in hotel, a booked customer.
    created = Active,
    enabled = CheckIn,
    waitingcheckin = Booked,
    // Names used by the WCS console (037), new values after the last one.
    noWrittenbusmemory = 27,
    writtenbusmemory = 28
}
