using System;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.FSM;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.GestioneAlbergo
{
    /// <summary>
    /// Classe astratta per i messaggi di TCP/IP
    /// </summary>
    public abstract class CLeonardoBaseMessage : IFSMMessage
    {
        /// <summary>
        /// Permette la creazione del messaggio da inviare sul canale
        /// </summary>
        /// <param name="sb">StringBuilder di appoggio al quale si aggiunge il contenuto del messaggio da inviare</param>
        protected abstract void DoGetMessageString(StringBuilder sb);

        /// <summary>
        /// Restituisce il messaggio da inviare sul canale
        /// </summary>
        /// <returns>Messaggio da inviare come stringa</returns>
        public String getMessageString()
        {
            // Subclasses only append their content, and the base class owns the StringBuilder. An
            // empty message yields an empty string.
            StringBuilder sb = new StringBuilder();
            this.DoGetMessageString(sb);
            return sb.ToString();
           
        }


    }
}
