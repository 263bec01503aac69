/*
 * Interface for a logged communication: a kind and direction, the final gateway GUID, the client
 * workstation and user, sender and receiver numbers and mail addresses, start and end timestamps,
 * two text fields and a result enum, with the common persistence members.
 */
using System;
using System.Data.SqlClient;



using BIG.Static.Enum;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    public interface IBIGCommunicationsDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        string ConnectionString { get; set; }
        bool ToDelete { get; set; }
        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);

        Communications_Kind Kind { get; set; }
        Communications_InOut InOut { get; set; }
        string GuidFinalGateway { get; set; }
        string ClientWorkstation { get; set; }
        int IdUser { get; set; }
        string UserNameUser { get; set; }
        string NumberSender { get; set; }


        string NumberReceiver { get; set; }


        string MailSender { get; set; }

        string MailReceiver { get; set; }


        DateTime TimestampStartOperation { get; set; }

        /// <summary>
        /// Both timestamps are plain DateTime, so an operation that has not ended cannot carry a
        /// null end time.
        /// </summary>
        DateTime TimestampEndOperation { get; set; }

        string Text1 { get; set; }

        string Text2 { get; set; }

        Communications_Result Result { get; set; }


    }
}
