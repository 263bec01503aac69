/*
 * Abstract factory for the concrete request, response and encoder objects that a communicator
 * builds, reads and encodes messages with; the encoder is created for a given key.
 */
namespace com.Melveto.Licencing
{
    public abstract class CAbstractCommunicationFactory
    {
        #region Protected Constructors
        protected CAbstractCommunicationFactory()
        {

        }
        #endregion

        #region Public Abstract Methods
        public abstract CRequest CreateRequest();

        public abstract CResponse CreateResponse();

        public abstract CEncoder CreateEncoder(byte[] Key);
        #endregion
    }
}
