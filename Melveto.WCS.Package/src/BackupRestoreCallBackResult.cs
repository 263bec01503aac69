// The result codes of the backup/restore callback that MainForm.InterfaceCallbacks switches on. The names are its
// callers'; each value is the code written next to the case (the code BIGQuery.Backup/Restore return
// as the first field of "code|message").
namespace Melveto.WCS.Package
{
    public enum BackupRestoreCallBackResult
    {
        BackupCommandCompletedCorrectly = 0,
        ServerConnectionError = 10,
        RestoreCommandCompletedCorrectly = 20,
        WrongBackupFile = 100,
        ErrorDBNameDoesNotExist = 110,
        ReadWriteDirectoryError = 500,
        DirectoryESIReadError = 510,
        BackupDatabaseError = 520,
        RestoreDatabaseError = 530,
        ErrorDuringTheCreationOfTheBackupDirectory = 550
    }
}
