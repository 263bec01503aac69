using BIG.Database;

namespace BIG.Calrara.Managers.LogicManager.Models
{
    // The database access of BIGMacroManager, set by its constructor; no file of the part declares it.
    public partial class BIGMacroManager
    {
        private BIGQuery bigQuery;
    }
}
