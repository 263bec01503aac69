namespace BIG.Calrara.Managers
{
    // The field of WCSAccessManager that no file of the part declares (its constructor sets it).
    public partial class WCSAccessManager
    {
        private volatile BIG.Database.BIGQuery bigQuery;
    }
}
