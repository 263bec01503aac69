/*
 * Delegate type whose handlers receive one GatewayStatus value for Salto.
 */
namespace Melveto.WCS.Package
{
	internal delegate void ChangeStatusSaltoGatewayDelegate(BIG.Static.Enum.GatewayStatus Status);
}
