/*
 * Empty abstract base; the protected constructor means it can only be created through a subclass.
 */
namespace com.Melveto.Licencing
{
    public abstract class CAbstractActivatorFactory
    {
        #region Protected Constructors
        protected CAbstractActivatorFactory()
        {

        }
        #endregion
    }
}
