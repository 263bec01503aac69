/*
 * Delegate type whose handlers receive the PMS service status as text.
 */
namespace Melveto.WCS.Package
{
	internal delegate void ChangeStatusPMSServiceDelegate(string Status);
}
