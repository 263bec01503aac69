// Stand-in for the MultiLang runtime (MLRuntime.dll): the process-wide "language changed" broadcast.
// A form subscribes its ml_UpdateControls to LanguageChanged; the code that switches the UI culture
// calls BroadcastLanguageChanged so every open form re-reads its texts.
namespace MLRuntime
{
    public class MLRuntime
    {
        public delegate void LanguageChangedDelegate();

        public static event LanguageChangedDelegate LanguageChanged;

        public static void BroadcastLanguageChanged()
        {
            LanguageChanged?.Invoke();
        }
    }
}
