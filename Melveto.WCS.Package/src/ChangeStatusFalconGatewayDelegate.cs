/*
 * Delegate type passing a status image together with an integer message ID.
 */
using System.Drawing;

namespace Melveto.WCS.Package
{
	internal delegate void ChangeStatusFalconGatewayDelegate(Image ImgStatus, int ShowMessageID);
}
