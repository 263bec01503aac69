namespace Melveto.TalteTiaPlus
{
    public enum CardApplications
    {
        /// <summary>
        /// Zero is the default for an unset field, so an uninitialized value reads as Undefined.
        /// </summary>
        Undefined= 0,
        AccessControl = 1,
        ElectronicPurse =2
    }
}
