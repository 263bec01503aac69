using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum BIGLogicNotificationKind
    {
        Allways_Written = 0,
        blnkEveryTimeLogicExecuted = 1,
        bnANYTIME = 2,
        Confirm = 3,
        CYCLIC = 4,
        dynamic = 5,
        EveryEvaluation = 6,
        nkFirstEvaluation = 7,
        OnEvery = 8,
        BIGLOGIC_NOTIFICATION_KIND_ON_EVERY_CALL = 9,
        BIGLOGIC_NOTIFICATION_KIND_ON_EVERY_REQUIRED = 10,
        OnlyChanges = 11,
        OnlyNotification = 12,
        OnlyWhenTristateChanges = 13,
        OnValueChanged = 14
    }
}
