/*
 * Delegate type reporting the master gateway connection state as one Boolean.
 */
using System;

namespace Melveto.WCS.Package
{
	internal delegate void ChangeStatusMasterGatewayDelegate(Boolean Connected);
}
