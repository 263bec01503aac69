using System;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.FSM
{
    /// <summary>
    /// Abstract class for defining the FSM states.
    /// </summary>
    /// <typeparam name="C">The Context class of the FSM.</typeparam>
    /// <typeparam name="M">The Message class of the FSM.</typeparam>
    internal abstract class CFSMState<C, M> : IFSMState
        where C : class, IFSMContext
        where M : class, IFSMMessage
    {
        private C zPContext;

        /// <summary>
        /// Virtual method that can be overridden by the FSM designer to
        /// implement the state logic. This method is called every time a message
        /// is transmitted from the context to this state (i.e. every time a new message arrived).
        /// </summary>
        /// <param name="message">The message arrived.</param>
        internal virtual void NewMessageArrived(M message)
        {
            // By default every message causes a transition to the state chosen by
            // GetNextStateType.
            DoTransit(message);
        }

        protected abstract Type GetNextStateType(M message);

        internal CFSMState(C PContext)
        {
            zPContext = PContext;
        }

        protected C Context
        {
            get { return zPContext; }
        }

        protected void DoTransit(M message)
        {
            Type lNextStateType = GetNextStateType(message);
            DoTransit(lNextStateType, message);
        }

        protected void DoTransit(Type NextStateType)
        {
            DoTransit(NextStateType, null);
        }

        /// <summary>
        /// The order is fixed: the plain exit hook, then the exit hook with the message, then the
        /// state switch, then the entry hook with the message, then the plain entry hook. A null
        /// message skips both message hooks. The entry hooks run on the state instance that is
        /// current after the switch.
        /// </summary>
        protected void DoTransit(Type NextStateType, M message)
        {
            CEventLogger.Instance.Debug("State transition " +
                this.GetType().FullName + " -> " + NextStateType.FullName);

            ProcessExitFromState();
            if (message != null)
            {
                ProcessExitFromState(message);
            }
            // The target type must already be registered with DefineState, or the dictionary
            // lookup throws KeyNotFoundException.
            Context.SetCurrentState(NextStateType);

            if (message != null)
            {
                Context.CurrentState.ProcessEnterState(message);
            }
            Context.CurrentState.ProcessEnterState();

            

        }

        /// <summary>
        /// Method that can be overridden by the FSM designer to safetly exit from the actual state.
        /// This method is called at exiting of every state.
        /// </summary>
        protected virtual void ProcessExitFromState()
        {
        }

        /// <summary>
        /// Method that can be overridden by the FSM designer to safetly exit from the actual state.
        /// This method is called at exiting of every state when a message is given.
        /// </summary>
        protected virtual void ProcessExitFromState(M message)
        {
        }

        /// <summary>
        /// Method that can be overridden by the FSM designer to perform operation at entering of
        /// this state. This method is called at entering of every state.
        /// </summary>
        protected virtual void ProcessEnterState()
        {
        }

        protected virtual void ProcessEnterState(M message)
        {
        }

        void IFSMState.ProcessEnterState()
        {
            ProcessEnterState();
        }

        void IFSMState.ProcessEnterState(IFSMMessage Message)
        {
            // The cast throws InvalidCastException if the message is not of type M.
            ProcessEnterState((M)Message);
        }

    }
}
