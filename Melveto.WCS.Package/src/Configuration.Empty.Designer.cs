namespace Melveto.WCS.Package
{
    partial class Configuration
    {
    }
}
