/*
 * All = 0 is the default, so an unset kind means All; Desktop and Mobile take 1 and 2.
 */
namespace BIG.Static.Enum;

public enum CustomInterfaceDeviceVisualizationKind
{
    All,
    Desktop,
    Mobile
}
