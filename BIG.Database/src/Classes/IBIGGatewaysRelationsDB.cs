/*
 * Declares the contract for a relation between two gateways, identified by IdMastergateway and
 * IdFinalgateway. It carries the Fg host, port and cryptography settings, a Username and a
 * Timestamp, plus a ToDelete flag and save and delete methods.
 */
using System;

namespace BIG.Database.Classes
{
    public interface IBIGGatewaysRelationsDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        int IdMastergateway { get; set; }

        int IdFinalgateway { get; set; }

        string FgHost { get; set; }

        /// <summary>
        /// FgPort is a plain int, and FgUsecryptography and FgCryptokey are set independently of
        /// each other.
        /// </summary>
        int FgPort { get; set; }

        bool FgUsecryptography { get; set; }

        string FgCryptokey { get; set; }

        string Username { get; set; }

        DateTime Timestamp { get; set; }
    }
}
