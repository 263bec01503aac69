/*
 * Delegate type whose handlers receive one GatewayStatus value from BIG.Static.Enum.
 */
namespace Melveto.WCS.Package
{
	internal delegate void ChangeStatusAssaAbloyGatewayDelegate(BIG.Static.Enum.GatewayStatus Status);
}
