/*
 * Delegate type passing a status image and an integer message ID.
 */
using System.Drawing;

namespace Melveto.WCS.Package
{
    internal delegate void ChangeStatusWCPCardProgrammerGatewayDelegate(Image ImgStatus, int ShowMessageID);
}
