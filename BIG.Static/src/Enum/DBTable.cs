/*
 * Identifies database tables by number: the first eight names take implicit values 0 to 7, and
 * most upper-case names are aliases of them.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum DBTable
    {
        Unknown,
        LogTelegrams,
        LogAllTelegrams,
        LogCommands,
        LogDataProcessed,
        PaymentNotes,
        PaymentNotesDetail,
        LogMaintenance,
        // Names used by BIG.Database callers.
        Telegrams = 8,
        LOG_ALL_TELEGRAMS = LogAllTelegrams,
        LOG_COMMANDS = LogCommands,
        LOG_DATA_PROCESSED = LogDataProcessed,
        LOG_TELEGRAMS = LogTelegrams,
        PAYMENT_NOTES = PaymentNotes,
        /// <summary>
        /// PAYMENT_NOTE_DETAILS = 9 is a value of its own, not that of PaymentNotesDetail (6), so
        /// the two don't compare equal.
        /// </summary>
        PAYMENT_NOTE_DETAILS = 9,
        LOG_MAINTENANCE = LogMaintenance,
        TelegramLogChanges = 10,
        TelegramLogAll = 11,
        CommandLog = 12,
        DataProcessedLog = 13
    }
}
