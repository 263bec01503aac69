/*
 * Installation kind numbered from 1, so default(InstallationType), which is 0, matches no member.
 */
namespace BIG.Static.Enum.License
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum InstallationType
    {
        Server = 1,
        Client = 2,
    }
}
