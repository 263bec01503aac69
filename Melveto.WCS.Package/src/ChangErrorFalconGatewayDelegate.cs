/*
 * Delegate type passing an integer error code and an exception message.
 */
namespace Melveto.WCS.Package
{
	internal delegate void ChangeErrorFalconGatewayDelegate(int ErrorCode, string ExceptionMessage);
}
