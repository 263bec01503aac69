/*
 * Interface for a forwarding rule between a source and a destination address, each given by an
 * address string, an instance GUID and a display name. The rule adds an active switch, a logic ID
 * with its description, a fixed value, a factor and offset, an allowed minimum and maximum, and a
 * BIGLogicNotificationKind held in SendValueOnChange. It also has the common persistence members.
 */
using System.Data.SqlClient;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGAddressesForwardDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        string ConnectionString { get; set; }
        bool ToDelete { get; set; }
        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
        bool Delete(string CurrentUsernameEdit); 
        string Description { get; set; }
        string SourceAddress { get; set; }
        string InstanceGUIDSourceAddress { get; set; }
        string NameSourceAddress { get; set; }
        string DestinationAddress { get; set; }
        string InstanceGUIDDestinationAddress { get; set; }
        string NameDestinationAddress { get; set; }

        bool Active { get; set; }
        int IdLogic { get; set; }
        string LogicDescription { get; set; }
        string FixedValue { get; set; }
        double Factor { get; set; }
        double Offset { get; set; }
        double MinAllowedValue { get; set; }
        double MaxAllowedValue { get; set; }
        BIGLogicNotificationKind SendValueOnChange { get; set; }

        /// <summary>
        /// Username is separate from UserNameEdit, which the save and delete calls use for the
        /// editing user; the interface itself does not link the two.
        /// </summary>
        string Username { get; set; }
    }
}
