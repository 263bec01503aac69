/*
 * Constants naming the Fidelio (FIAS) PMS interface workstation: a short name and a human-readable
 * description.
 */
namespace BIG.Static.Gateways.Omnia.PMS
{
    /// <summary>
    /// Costanti per Fidelio
    /// </summary>
    public static class FIAS
    {
        public const string FIAS_WORKSTATION_NAME = "FidelioInterface";
        public const string FIAS_WORKSTATION_DESCRIPTION = "Fidelio interface created by PMSManager";
    }
}
