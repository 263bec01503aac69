// Two members GenericConfiguration.DateTimeAndClosing (a piece from another version) uses and no piece holds,
// written from their uses. NeedToReloadTimeDateParameters is read after the date/time update
// frequency is saved and set nowhere, so it stays false. RestartLevel is only written (when the
// Falcon port changes).
namespace Melveto.WCS.Package
{
    public partial class GenericConfiguration
    {
        private bool NeedToReloadTimeDateParameters = false;

        private enum TRestartLevel
        {
            RESTART_AS_APPLICATION
        }

        private TRestartLevel RestartLevel;
    }
}
