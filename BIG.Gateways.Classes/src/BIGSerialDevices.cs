/*
 * Declares a delegate type that takes two integers, a device ID and a device index.
 */
using BIG.Shared.Classes;

namespace BIG.Gateways.Classes
{
    public delegate void DeviceConnectedChangedDelegate(int IDDevice, int IdxDevice);
}
