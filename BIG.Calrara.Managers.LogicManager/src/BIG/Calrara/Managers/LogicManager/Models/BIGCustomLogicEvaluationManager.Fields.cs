using BIG.Database;

namespace BIG.Calrara.Managers.LogicManager.Models
{
    // The database access of BIGCustomLogicEvaluationManager, set by its constructor; no file of the part declares it.
    public partial class BIGCustomLogicEvaluationManager
    {
        private BIGQuery bigQuery;
    }
}
