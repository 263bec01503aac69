/*
 * Declares the parameterless void delegate mastergatewayerror, internal to the assembly.
 */
namespace Melveto.WCS.Package
{
    internal delegate void mastergatewayerror();
}
