namespace BIG.Static
{
    /// <summary>
    /// Kinds of information written to a log. The values are the Logger levels of
    /// BIG.Shared.Classes (LOG_VERBOSE = 0, LOG_ERROR = 10), so a kind can be passed to
    /// Logger.Log as its level.
    /// </summary>
    public static class Information
    {
        public enum Kind
        {
            Debug = 0,
            Error = 10
        }
    }
}
