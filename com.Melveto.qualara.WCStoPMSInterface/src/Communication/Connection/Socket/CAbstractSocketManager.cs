/*
 * Abstract base for a socket manager. Start runs the manager with its communication parameters,
 * Stop clears zSocketAlive so subclass loops can end, and CreateFactory supplies the factory that
 * builds data buffers.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Parameters;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket
{
    internal abstract class CAbstractSocketManager
	{
        protected bool zSocketAlive = true;
        protected bool zConnectionAlive = false;

        /// <summary>
        /// Static, so one factory is shared by every manager subclass, and the last Start to call
        /// CreateFactory sets it.
        /// </summary>
        protected static CAbstractPMSFactory zFactory;

		protected CAbstractSocketManager()
		{
		}

		protected abstract CAbstractPMSFactory CreateFactory();

		internal abstract void Start(ICommunicationParameters communicationParameters);

		internal virtual void Stop()
		{
			zSocketAlive = false;
		}

	}

	abstract class CAbstractPMSFactory
	{
        protected CAbstractPMSFactory()
		{
		}

		internal abstract IDataBuffer CreateDataBuffer(int iLength);
	}

}
