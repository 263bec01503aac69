using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.FSM
{
    /// <summary>
    /// Context di un <see cref="AbstractFSM"/>
    /// </summary>
    internal interface IFSMContext
    {
        /// <summary>
        /// Stato corrente del contesto
        /// </summary>
        IFSMState CurrentState { get; }

        /// <summary>
        /// Imposta lo stato corrente
        /// </summary>
        /// <param name="StateType">Tipo dello stato</param>
        void SetCurrentState(Type StateType);
    }
}
