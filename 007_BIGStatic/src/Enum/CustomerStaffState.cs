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
}
