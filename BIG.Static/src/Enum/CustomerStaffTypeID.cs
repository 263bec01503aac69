using System;
using Newtonsoft.Json;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum;
[ComVisible(true)]
/// <summary>
/// Defines the <see cref="CustomerStaffTypeID" />.
/// </summary>
public enum CustomerStaffTypeID
{
    /// <summary>
    /// Unknown = 0, so a default value reads as Unknown rather than Customer.
    /// </summary>
    Unknown,
    Customer,
    Staff,
    Group,
    // Names used by BIG.Database callers.
    BigUser = 4,
    // Names used by the PMS interface (022).
    Estate = Customer,
    // Names used by the access manager and its PMS interfaces (027).
    Guest = Customer
}
