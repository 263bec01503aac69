/*
 * Name and description strings for the CiaoManager PMS workstation, whose description names
 * PMSManager as its creator.
 */
namespace BIG.Static.Gateways.Omnia.PMS
{
    /// <summary>
    /// Costanti per i gateway
    /// </summary>
    public static class CiaoManager
    {
        public const string CIAO_MANAGER_WORKSTATION_NAME = "CiaoManagerInterface";
        public const string CIAO_MANAGER_WORKSTATION_DESCRIPTION = "CiaoManager interface created by PMSManager";
    }
}
