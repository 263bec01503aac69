/*
 * Two enums pick the shape and the style of a gauge; both start at 1, so the default 0 is neither.
 */
using System.Runtime.InteropServices;

namespace BIG.Static.Enum;

[ComVisible(true)]
public enum GaugeShape
{
    /// <summary>
    /// Shapes run implicitly from Circular = 1 to Linear = 8.
    /// </summary>
    Circular = 1,
    CircularHalf,
    CircularQuarterLeft,
    CircularQuarterRight,
    CircularThreeFourth,
    CircularWide,
    Digital,
    Linear
}

[ComVisible(true)]
public enum GaugeStyleName
{
    /// <summary>
    /// Styles run implicitly from AfricaSunset = 1 to YellowSubmarine = 22.
    /// </summary>
    AfricaSunset = 1,
    Classic,
    CleanWhite,
    Clever,
    Cosmic,
    DarkNight,
    DeepFire,
    Disco,
    Eco,
    Future,
    IceColdZone,
    IStyle,
    Mechanical,
    Military,
    Red,
    Retro,
    ShiningDark,
    SilverBlur,
    Smart,
    SportCar,
    White,
    YellowSubmarine
}
