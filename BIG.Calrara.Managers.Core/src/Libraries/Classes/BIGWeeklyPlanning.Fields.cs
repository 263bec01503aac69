using BIG.Database;
using BIG.Shared.Classes;

namespace BIG.Calrara.Libraries.Classes
{
    // Fields that no file of the part declares: the database access set by the constructors of
    // the weekly planning classes.
    public partial class BIGWeeklyPlanning
    {
        private BIGQuery bigQuery;
    }

    public partial class BIGWeeklyPlanningHandler
    {
        private BIGQuery bigQuery;
    }

    /// <summary>
    /// Log levels the data process writes with, as Logger's levels: TEST for the SQL it runs
    /// (verbose), TEXT for progress, EXCEPTION for errors.
    /// </summary>
    internal static class LogTags
    {
        public const int TEST = Logger.LOG_VERBOSE;
        public const int TEXT = Logger.LOG_INFO;
        public const int EXCEPTION = Logger.LOG_ERROR;
    }
}
