/*
 * Registers the assembly holding SkinRALTEVO with the default DevExpress skin manager whenever
 * this component is constructed.
 */
using System.ComponentModel;
using DevExpress.Skins;
using DevExpress.UserSkins;

namespace Melveto.WCS.Package
{
    public class SkinRegistration : Component
    {
        public SkinRegistration()
        {
            SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.SkinRALTEVO).Assembly);
        }
    }
}
