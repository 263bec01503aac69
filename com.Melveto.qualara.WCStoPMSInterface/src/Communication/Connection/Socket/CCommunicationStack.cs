/*
 * Base for a communication stack that forwards state queries and received PMS messages to a
 * low-level object of type LL, which is built by calling LL's static Create method with the stack
 * itself.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket
{
    public abstract class CCommunicationStack<LL, LM>
        where LL : class, IStateManager, IStreamManager
    {
        protected LL zLowLevel;

        protected Object zLocker = new Object();
        protected DateTime zdatLastDropDate = DateTime.UtcNow;

        public CCommunicationStack()
        {
            // Runs before any derived constructor body, so Create receives a stack whose subclass
            // constructors have not run yet.
            this.zLowLevel = Constructor(this);
        }

        public virtual Object GetCurrentState()
        {
            return zLowLevel.GetCurrentState();
        }

        internal virtual void ReceiveMessage(byte[] bMessage)
        {
            CEventLogger.Instance.Debug("Communication Stack: Received a message from PMS");
            zLowLevel.receiveMessage(bMessage);
        }

        private delegate LL Factory(CCommunicationStack<LL, LM> stack);

        private static Factory Constructor = GetFactoryFunctor;

        /// <summary>
        /// The first call binds a delegate to LL's static Create(stack) by reflection and stores it
        /// in Constructor, so later stacks of the same closed type skip the lookup. CreateDelegate
        /// throws if LL has no matching Create.
        /// </summary>
        private static LL GetFactoryFunctor(CCommunicationStack<LL, LM> stack)
        {
            // create
            CCommunicationStack<LL, LM>.Constructor = (Factory)Delegate.CreateDelegate(typeof(CCommunicationStack<LL, LM>.Factory), typeof(LL), "Create");
            //invoke
            return CCommunicationStack<LL, LM>.Constructor(stack);
        }

        internal abstract void Drop(LM Message);
    }
}
