/*
 * The four members take implicit values 0 to 3, starting with Gateway = 0.
 */
namespace BIG.Static.Enum;

public enum EquoboxAPI
{
    Gateway,
    Meters,
    Measurements,
    Datapoints
}
