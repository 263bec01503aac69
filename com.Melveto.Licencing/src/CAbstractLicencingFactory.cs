/*
 * Empty abstract base whose protected constructor lets it be created only as a subclass.
 */
namespace com.Melveto.Licencing
{
    public abstract class CAbstractLicencingFactory
    {
        #region Protected Constructors
        protected CAbstractLicencingFactory()
        {

        }
        #endregion
    }
}
