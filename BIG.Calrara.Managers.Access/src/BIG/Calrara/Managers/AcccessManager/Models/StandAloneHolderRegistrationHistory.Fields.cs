namespace BIG.Calrara.Managers.AcccessManager.Models
{
    // The field of StandAloneHolderRegistrationHistory that no file of the part declares (its constructor sets it).
    internal partial class StandAloneHolderRegistrationHistory
    {
        private BIG.Database.BIGQuery bigQuery;
    }
}
