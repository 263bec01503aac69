/*
 * Declares the parameterless void delegate onlylogoutmenu, internal to the assembly.
 */
namespace Melveto.WCS.Package
{
	internal delegate void onlylogoutmenu();
}
