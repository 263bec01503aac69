namespace BIG.Static.Enum
{
    /// <summary>
    /// Log levels under the names the access manager and its PMS interfaces (027) pass to Logger.Log: VERBOSE is
    /// 99 (LOG_ALWAYS), as the twin of the access manager (CyriDor) writes the same lines with 0x63.
    /// </summary>
    public enum LogType
    {
        VERBOSE = 99,
        AidebugWSInternalFunctions = VERBOSE
    }
}
