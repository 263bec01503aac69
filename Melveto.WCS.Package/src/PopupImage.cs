/*
 * Popup image choices, numbered implicitly from PopupOK as 0 to KNXDisconnected as 11.
 */
namespace Melveto.WCS.Package
{
	public enum PopupImage
	{
		PopupOK,
		PopupError,
		PopupRequest,
		PopupInfo,
		CardReaderConnected,
		CardReaderConnecting,
		CardReaderDisconnected,
		GatewayConnected,
		GatewayDisconnected,
		KNXConnected,
		KNXConnecting,
		KNXDisconnected
	}
}
