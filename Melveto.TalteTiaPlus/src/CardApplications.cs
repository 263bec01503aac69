namespace Melveto.TalteTiaPlus
{
    public enum CardApplications
    {
        /// <summary>
        /// Zero is the default for an unset field, so an uninitialized value reads as Undefined.
        /// </summary>
        Undefined= 0,
        AccessControl = 1,
        ElectronicPurse =2,
        // The names CardProgrammerGateway (036) uses for the two applications.
        MelvetoAccessControl = AccessControl,
        MelvetoElectronicPurse = ElectronicPurse
    }
}
