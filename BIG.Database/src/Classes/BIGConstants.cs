namespace BIG.Shared.Classes
{
    /// <summary>
    /// Codes the access manager and the command log write into the history tables, as
    /// BIG.Database reads them back (ACCESS_HISTORY, LOG_COMMANDS).
    /// </summary>
    public static class BIGConstants
    {
        /// <summary>
        /// ACCESS_HISTORY.RESULT_EVENT written by the access manager.
        /// </summary>
        public enum AccessManagerEvent
        {
            withCardOk = 0,
            withCodeOK = 1,
            withPresenceCodeOK = 2,
            virtualcardOK = 3,
            FingerOK = 4,
            PinUnlockOK = 5,
            Entered = 6,
            TopDoorOpen = 7,
            withCardErrorAntipassback = 8,
            AntipassbackNoExitDetected = 9,
            AntipassbackRemovingTimeElapsed = 10,
        }

        /// <summary>
        /// LOG_COMMANDS.OPERATION_RESULT.
        /// </summary>
        public enum CommandResult
        {
            CommandOK = 0,
            CommandFailed = 1,
        }

        /// <summary>
        /// Passage direction of an access.
        /// </summary>
        public enum Direction
        {
            Entry = 0,
            Exit = 1,
        }

        public enum HistoryLogive
        {
            Entered = 0,
            Exited = 1,
        }
    }
}
