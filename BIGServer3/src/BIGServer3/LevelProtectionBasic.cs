/*
 * Five levels numbered 1 to 5 without gaps. An unset field holds 0, which matches no member.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("5F211270-3A26-461A-9970-A8C032171BF9")]
    public enum LevelProtectionBasic
    {
        lpbAdministrator = 1,
        lpbMaintenance = 4,
        lpbManager = 2,
        lpbSupervisor = 3,
        lpbUser = 5
    }
}
