namespace BIG.Calrara.BIGPMSInterface.Static
{
    /// <summary>
    /// Access result 40 (access granted at a reader or lock), as the access manager decodes it from the device.
    /// </summary>
    public enum AccessResult40
    {
        True = 40
    }

    /// <summary>
    /// Access result 60 (a valid card inserted in a holder), as the access manager decodes it from the device.
    /// </summary>
    public enum AccessResult60
    {
        True = 60
    }

    /// <summary>
    /// The event a device reports with an access: 1 a card/key presented, 2 a holder event (card inserted or removed).
    /// </summary>
    public enum Event
    {
        Key = 1,
        Insert = 2
    }

    /// <summary>
    /// Log levels passed to Logger.Log(int, ...): Messages and Info at LOG_INFO, Exceptions at LOG_ERROR.
    /// </summary>
    public enum LogDebugFlags
    {
        Messages = BIG.Shared.Classes.Logger.LOG_INFO,
        Info = BIG.Shared.Classes.Logger.LOG_INFO,
        Exceptions = BIG.Shared.Classes.Logger.LOG_ERROR
    }

    /// <summary>
    /// Time slot IDs: 1 is the time slot that is always valid (the default of every card-environment relation).
    /// </summary>
    public enum TimeSlots
    {
        AlwaysEnabled = 1
    }
}
