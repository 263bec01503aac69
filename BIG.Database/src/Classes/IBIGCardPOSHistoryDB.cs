/*
 * Interface for one point-of-sale history row. It records the card's ID, number and
 * identification, the customer's ID and name, the device's ID and name, the OperationPOS
 * performed, its value, and the user's ID and name, with the common persistence members.
 */
using System;

using System.Data.SqlClient;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGCardPOSHistoryDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        String ConnectionString { get; set; }
        bool ToDelete { get; set; }
        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out String ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);

        int IDCard { get; set; }
        /// <summary>
        /// UInt64 is the same type as the ulong CardNumber in IBIGCardDB.
        /// </summary>
        UInt64 CardNumber { get; set; }

        int CardIdentification { get; set; }

        int IDCustomer { get; set; }

        string CustomerName { get; set; }

        int IDDevice { get; set; }

        string DeviceName { get; set; }

        OperationPOS Operation { get; set; }

        double Value { get; set; }

        int IDUser { get; set; }

        string UserName { get; set; }
    }
}
