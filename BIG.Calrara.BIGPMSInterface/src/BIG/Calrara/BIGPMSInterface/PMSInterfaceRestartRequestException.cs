/*
 * Defines a void delegate with no parameters, so handlers receive no accompanying data.
 */
namespace BIG.Calrara.BIGPMSInterface
{
    public delegate void PMSInterfaceRestartRequestEventHandler();
}
