/*
 * Base for a network communication stack. It holds a client of type C and forwards connection
 * control (start, abort, stop, ping, integrity check), state queries and received PMS messages to
 * a low-level object LL. LL is built by calling its static Create method with the stack.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket
{
   
    public abstract class CNetworkCommunicationStack<C, LL, LM>
        where LL : class, IStateManager, INetConnectionManager, IStreamManager
    {
        
		protected C zClient;
        protected LL zLowLevel;

        protected Object zLocker = new Object();
        protected DateTime zdatLastDropDate = DateTime.UtcNow;

        public CNetworkCommunicationStack(C client)
        {
            // The client is stored before Create runs, so the low-level object is built from a
            // stack that already holds it. The parameterless constructor passes default(C), and
            // the Client setter can supply the client later.
            this.zClient = client;
            this.zLowLevel = Constructor(this);
        }

        public CNetworkCommunicationStack() : this(default(C)) 
        {
        }

        public virtual Object GetCurrentState()
        {
            return zLowLevel.GetCurrentState();
        }

        public virtual void StartConnection()
        {
            zLowLevel.StartConnection();
        }

        public virtual void AbortConnection()
        {
            zLowLevel.AbortConnection();
        }

        public virtual void StopConnection()
        {
            zLowLevel.StopConnection();
        }

        public virtual void Ping()
        {
            zLowLevel.Ping();
        }

        public virtual void CheckIntegrity()
        {
            zLowLevel.CheckIntegrity();
        }

        internal virtual void ReceiveMessage(byte[] bMessage)
        {
			CEventLogger.Instance.Debug("Communication Stack: Received a message from PMS");
            zLowLevel.receiveMessage(bMessage);
        }

        internal C Client
        {
			set
            {
				zClient = value;
            }
        }
		
        private delegate LL Factory(CNetworkCommunicationStack<C, LL, LM> stack);

        private static Factory Constructor = GetFactoryFunctor;

        /// <summary>
        /// The first call looks up LL.Create by reflection once per closed generic type and
        /// replaces Constructor with the bound delegate; CreateDelegate throws if LL lacks a
        /// matching Create.
        /// </summary>
        private static LL GetFactoryFunctor(CNetworkCommunicationStack<C, LL, LM> stack)
        {
            // create
            CNetworkCommunicationStack<C, LL, LM>.Constructor = (Factory)Delegate.CreateDelegate(typeof(CNetworkCommunicationStack<C, LL, LM>.Factory), typeof(LL), "Create");
            //invoke
            return CNetworkCommunicationStack<C, LL, LM>.Constructor(stack);
        }

        internal abstract void Drop(LM Message);
    }
}
