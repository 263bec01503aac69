using com.Melveto.qualara.WCStoPMSInterface.Communication.Commands;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS {
    /// <summary>
    /// Interfaccia del comando che inserisce la tessera nello stato di "key" (tessera pronta).
    /// </summary>
    /// <remarks>
    /// L'interfaccia non implementa solo il metodo per il receiver ma anche la proprietà per accedere al codice della tessera nello stato di key.
    /// </remarks>
    internal interface IWCSCreateKeyCommand {
        /// <summary>
        /// Codice di tessere nello stato di key
        /// </summary>
        string TagCode { get; }
    }
}
