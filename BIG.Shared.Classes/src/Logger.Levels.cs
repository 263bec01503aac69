namespace BIG.Shared.Classes
{
    /// <summary>
    /// Names of the log levels under which the callers pass the level to Log(int, ...). Each name
    /// stands for one of Logger's levels (LOG_VERBOSE 0, LOG_INFO 1, LOG_WARNING 5, LOG_ERROR 10,
    /// LOG_ALWAYS 99), as an int constant, so it goes to Log as it is or with an (int) cast.
    /// </summary>
    public partial class Logger
    {
        public static class LogLevel
        {
            public const int Verbose = LOG_VERBOSE;
            public const int VerboseInternalState = LOG_VERBOSE;
            public const int Warning = LOG_WARNING;
            public const int ErrorSQL = LOG_ERROR;
            public const int ErrorExternal = LOG_ERROR;
            public const int LEVEL_ERROR = LOG_ERROR;
        }

        public static class TypeLog
        {
            public const int INFO = LOG_INFO;
            public const int ERR = LOG_ERROR;
        }

        public static class LogLevels
        {
            public const int l1_info = LOG_INFO;
            public const int l10_critical = LOG_ERROR;
            public const int l99_debug_analysys = LOG_ALWAYS;
        }

        public static class LogType
        {
            public const int Information = LOG_INFO;
            public const int Warning = LOG_WARNING;
            public const int Error = LOG_ERROR;
        }

        public static class BIGMessageClass
        {
            public const int Error = LOG_ERROR;
        }
    }

    /// <summary>
    /// Severity names passed to Logger.Log(int, ...); see Logger's levels.
    /// </summary>
    public static class ProductionLogSeverity
    {
        public const int Critical = Logger.LOG_ERROR;
    }

    /// <summary>
    /// Level names passed to Logger.Log(int, ...); see Logger's levels.
    /// </summary>
    public static class LogLevel
    {
        public const int BIG_LOG_ERROR = Logger.LOG_ERROR;
    }
}
