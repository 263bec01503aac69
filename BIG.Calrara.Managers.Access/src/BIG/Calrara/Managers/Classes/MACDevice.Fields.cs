namespace BIG.Calrara.Managers.Classes
{
    // The field of MACDevice that no file of the part declares (its constructor sets it).
    public partial class MACDevice
    {
        private volatile BIG.Database.BIGQuery bigQuery;
    }
}
