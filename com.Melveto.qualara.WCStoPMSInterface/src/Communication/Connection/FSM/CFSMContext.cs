using System;
using System.Collections.Generic;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.FSM
{
    /// <summary>
    /// Abstract class for defining the FSM context.
    /// </summary>
    /// <typeparam name="S">The State class of the FSM.</typeparam>
    /// <typeparam name="M">The Message class of the FSM.</typeparam>
    internal abstract class CFSMContext<S, M> : IFSMContext
        where S : class, IFSMState
        where M : class, IFSMMessage
    {
        /// <summary>
        /// Keyed by the exact runtime type, so there is at most one instance of each state class.
        /// </summary>
        private Dictionary<Type, S> zStates;
        private S zPCurrentState;

        /// <summary>
        /// Abstract method that can be overridden by the FMS designer so to send the message
        /// to the underling medium.
        /// </summary>
        /// <param name="message">The message received.</param>
        internal abstract void ReceiveMessage(M message);

        internal CFSMContext()
        {
            zStates = new Dictionary<Type, S>();
        }

        protected void DefineState(S State)
        {
            // Defining a second state of the same type throws ArgumentException.
            zStates.Add(State.GetType(), State);
        }

        internal S CurrentState
        {
            get { return zPCurrentState; }
        }

        internal void SetCurrentState(Type value)
        {
            // The transition is logged before the switch, so a type that is not registered throws
            // at this point and the current state stays unchanged.
            CFSMLogger.Instance.LogStateTransition(zPCurrentState, zStates[value]);
            zPCurrentState = zStates[value];
            
            
        }

        /// <summary>
        /// Unlike the overload that takes a type, an unknown state is silently ignored. The
        /// registered instance is used rather than the argument, and no transition is logged.
        /// </summary>
        internal void SetCurrentState(S NewState)
        {
            Type lNewStateType = NewState.GetType();

            if (zStates.ContainsKey(lNewStateType))
            {
                zPCurrentState = zStates[lNewStateType];
            }
        }

        IFSMState IFSMContext.CurrentState
        {
            get { return CurrentState; }
        }

        void IFSMContext.SetCurrentState(Type StateType)
        {
            SetCurrentState(StateType);
        }

    }
}
