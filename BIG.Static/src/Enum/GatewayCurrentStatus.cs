/*
 * Original, New and Updated take implicit values 0 to 2, so Original is the default.
 */
namespace BIG.Static.Enum;

public enum GatewayCurrentStatus { Original, New, Updated }
