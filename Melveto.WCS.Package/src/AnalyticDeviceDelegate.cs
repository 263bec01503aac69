/*
 * Delegate type whose handlers receive one GenericAnalyticDevice_Details object.
 */
using Melveto.WCS.Package.AnalyticDevice;

namespace Melveto.WCS.Package
{
	internal delegate void AnalyticDeviceDelegate(GenericAnalyticDevice_Details AnalyticDevice);
}
