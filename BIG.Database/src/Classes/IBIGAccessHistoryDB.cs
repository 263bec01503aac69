/*
 * Describes a saveable, deletable access history record: the event and its result code, the card
 * in several forms, and the customer, device and environment, each as an ID next to a name.
 */
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using BIG.Shared.Classes;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGAccessHistoryDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        string ConnectionString { get; set; }
        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);

        int Event { get; set; }
        int ResultEvent { get; set; }
        int IDCard { get; set; }
        /// <summary>
        /// The card number is an unsigned 64-bit value, wider than the int IDCard key, while the
        /// card code and UID are kept as strings.
        /// </summary>
        ulong CardNumber { get; set; }
        int CardIdentification { get; set; }
        int IDCustomer { get; set; }
        string CustomerName { get; set; }
        int IDDevice { get; set; }
        string DeviceName { get; set; }
        int IDEnvironment { get; set; }
        string EnvironmentName { get; set; }
        string NRoom { get; set; }
        string InstanceGUID { get; set; }
        string CardCode { get; set; }
        string CardUID { get; set; }
        CardKind CardKind { get; set; }
        int IDCreatorUser { get; set; }
        DeviceEntranceExit EntranceExit { get; set; }

    }
}
