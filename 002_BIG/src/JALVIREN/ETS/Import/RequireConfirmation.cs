namespace JALVIREN.ETS.Import
{
    public enum RequireConfirmation
    {
        YellowAmbigous = -1,
        /// <summary>
        /// Zero, so an unassigned RequireConfirmation value reads as GreenSure.
        /// </summary>
        GreenSure = 0,
        RedUnknown = 1,
        DefaultAssigned = -2,
        GreenReadFlag = 2,
        YellowAmbigousBetweenSure = -3
    }
}
