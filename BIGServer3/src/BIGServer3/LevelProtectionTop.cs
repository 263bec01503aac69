/*
 * Seven levels numbered 1 to 7. Casting between this enum and LevelProtectionBasic changes the
 * level: lpbSupervisor (3) becomes lptSupervisorPlus.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("2D737326-40E3-41A5-A2BF-D7003C2C9733")]
    public enum LevelProtectionTop
    {
        lptAdministrator = 1,
        lptMaintenance = 5,
        lptManager = 2,
        lptSupervisor = 4,
        lptSupervisorPlus = 3,
        lptUser = 7,
        lptUserPlus = 6
    }
}
