/*
 * A payload is a single value (0, the default) or a JSON value (1).
 */
namespace BIG.Static.Enum
{
    public enum MQTTPayloadKind
    {
        singleValue,
        jsonValue
    }
}
