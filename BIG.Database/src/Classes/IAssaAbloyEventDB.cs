/*
 * Extends the shared base record with an event code and name, activation and alarm flags, and a
 * device kind.
 */
namespace BIG.Database.Classes
{
    public interface IAssaAbloyEventDB : IBIGAbstractClassDB
    {
        int EventCode { get; set; }
        string EventName { get; set; }
        bool ActiveByDefault { get; set; }
        bool Active { get; set; }
        bool CreateAlarm { get; set; }
        int IDDeviceKind { get; set; }
    }
}
