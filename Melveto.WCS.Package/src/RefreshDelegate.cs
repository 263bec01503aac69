/*
 * Declares RefreshDelegate, a public delegate type taking no arguments and returning nothing.
 */
namespace Melveto.WCS.Package
{
	public delegate void RefreshDelegate();
}
