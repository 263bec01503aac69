/*
 * Declares the contract for a gateway record. It holds an InstanceGUID, a description, a kind, an
 * IP and port, a PC name, an active flag, cryptography settings and a status, plus the usual save
 * and delete methods.
 */
namespace BIG.Database.Classes
{
    public interface IBIGGatewayDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        string InstanceGUID { get; set; }

        string Description { get; set; }

        BIG.Static.Enum.GatewayKind Kind { get; set; }

        string IP { get; set; }

        /// <summary>
        /// Port is a plain int, so the interface places no bound on its range.
        /// </summary>
        int Port { get; set; }

        string PcName { get; set; }

        bool Active { get; set; }

        /// <summary>
        /// UseCryptography and CryptoKey are independently settable. The interface does not tie one
        /// to the other.
        /// </summary>
        bool UseCryptography { get; set; }

        string CryptoKey { get; set; }

        BIG.Static.Enum.GatewayStatus Status { get; set; }
    }
}
