/*
 * Declares six parameterless void delegate types; none carries data, so a handler can act only on
 * the fact that the event was raised.
 */
namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    public delegate void FidelioInterfaceDisconnectRequestEventHandler();
    public delegate void FidelioInterfaceReConnectRequestEventHandler();
    public delegate void OracleInterfaceDisconnectRequestEventHandler();
    public delegate void OracleInterfaceReConnectRequestEventHandler();
    public delegate void OraclePMSInterfaceRestartRequestEventHandler();
    public delegate void PMSInterfaceRestartRequestEventHandler();
}
