/*
 * Delegate type passing an integer CaseForm and an ExtraInfo string to handlers.
 */
namespace Melveto.WCS.Package
{
	internal delegate void aprierrorebuscallback(int CaseForm, string ExtraInfo);
}
