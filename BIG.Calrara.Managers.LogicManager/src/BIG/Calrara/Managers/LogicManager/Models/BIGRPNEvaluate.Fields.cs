using BIG.Database;

namespace BIG.Calrara.Managers.LogicManager.Models
{
    // The fields of BIGRPNEvaluate and of its stack that no file of the part declares: the logic
    // being evaluated (given to both constructors) and the database access of the evaluator.
    public partial class BIGRPNEvaluate
    {
        private partial class BIGStack
        {
            private BIGLogic parentLogic;
        }

        private BIGLogic parentLogic;
        private BIGQuery bigQuery;
    }
}
