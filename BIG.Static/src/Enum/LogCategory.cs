namespace BIG.Static.Enum
{
    /// <summary>
    /// Log levels the FIAS client passes to Logger.Log(int, ...): TRACE at the verbose level, EXCEPTION at the error level.
    /// </summary>
    public enum LogCategory
    {
        TRACE = LogLevel.All,
        EXCEPTION = LogLevel.Error
    }
}
