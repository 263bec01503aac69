/*
 * Interface for a card record: number, UID, type, owner and customer links, validity and expiry
 * data, state, and POS kind with price profile and credit. It also holds reservation, group and
 * plant-code links, check-in options and copy counters, plus the common persistence members.
 * Beyond plain fields it checks access per environment, fills in missing environment relations,
 * counts valid accesses, updates the UID and assigns a second time slot to the card's other
 * environment links. One SaveChanges overload also takes a BIGServer3.BIGServer instance.
 */
#region Using
using System;
using System.Data.SqlClient;


using BIG.Static.Enum;
using BIG.Shared.Classes;
using BIG.Database.Classes.Web;
#endregion

namespace BIG.Database.Classes
{
    public interface IBIGCardDB
    {
        #region "Members"

        #region Generali
        int ID { get; set; }
        string UserNameEdit { get; set; }
        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);
        #endregion

        /// <summary>
        /// CardNumber is an unsigned 64-bit value, the same type that IBIGCardPOSHistoryDB declares
        /// as UInt64.
        /// </summary>
        ulong CardNumber { get; set; }
        int IDCustomer { get; set; }
        string Owner { get; set; }
        int CardIdentification { get; set; }
        string CardUID { get; set; }
        CardType CardType { get; set; }
        string CreatedDateAsString { get; set; }
        bool IsValid { get; set; }

        bool Lost { get; set; }
        bool IsTemplate { get; set; }
        string Description { get; set; }
        int IDTemplate { get; set; }

        /// <summary>
        /// ExpirationState has only a getter while ExpirationDateAsString is settable, so callers
        /// can write the date string but can only read the state.
        /// </summary>
        CardExpirationState ExpirationState { get; }

        string ExpirationDateAsString { get; set; }

        string ValidFromDateAsString { get; set; }

        CardState State { get; set; }

        CardImageColor Color { get; }

        bool BusWritten { get; set; }

        string CardCode { get; set; }

        ManufacturerSystem ManufacturerSystem { get; set; }

        int IDReservation { get; set; }

        int IDMACGroup { get; set; }

        int IDMACPlantCode { get; set; }

        POSKind POSKind { get; set; }

        int PriceProfileIndex { get; set; }


        double Credit { get; set; }

        int IdCreationUser { get; set; }

        DateTime CreationDate { get; set; }


        CardKind CardKind { get; set; }

        bool ExpiredAndRemoved { get; set; }

        int Imported { get; set; }

        string Note { get; set; }

        string InfoName { get; set; }
        string InfoSurname { get; set; }

        bool KeepAtCheckOut { get; set; }


        bool CardAutoCheckIn { get; set; }
        string CISAOptions { get; set; }
        bool DelayedCheckIn { get; set; }
        bool PMSCheckIn { get; set; }      
        bool NeedToRewrite { get; set; }

        int OriginalCardID { get; set; }
        DateTime ExpirationDateWrittenCISA { get; set; }

        int CISANCopy { get; set; }

        int MaxConnection { get; set; }
        /// <summary>
        /// OwnerKind is passed as a plain int, not as an enum.
        /// </summary>
        DateTime GetMaxDepartureDate(int OwnerKind);

        /// <summary>
        /// The overloads all share ForceRoom and an optional InstanceGUIDs string that defaults to
        /// empty; the longer ones add ForceCustomized, OnlyBlackBox and an out message.
        /// </summary>
        bool AddMissingEnvironmentsRelation(bool ForceRoom, string InstanceGUIDs = "");
        bool AddMissingEnvironmentsRelation(bool ForceRoom, out string ExceptionMessage, string InstanceGUIDs = "");
        bool AddMissingEnvironmentsRelation(bool ForceRoom, bool ForceCustomized, out string ExceptionMessage, string InstanceGUIDs = "");
        bool AddmissingEnvironmentsRelation(bool ForceRoom, bool ForceCustomized, bool OnlyBlackBox, out string ExceptionMessage, string InstanceGUIDs = "");

        #endregion
        int GetValidAccessCount();
        int GetValidAccessCountByEnvironmentType(EnvironmentType EnvironmentType);
        bool AccessAllowedToEnvironment(int IDEnvironment);
        /// <summary>
        /// CheckOnlyRoom defaults to true, so a call that passes only the environment ID uses that
        /// setting.
        /// </summary>
        bool AccessAllowedOnlyToEnvironment(int IDEnvironment, bool CheckOnlyRoom = true);

        /// <summary>
        /// BIGServer3.BIGServer is written with its namespace because this file does not import
        /// BIGServer3; the out message comes before it.
        /// </summary>
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage, BIGServer3.BIGServer BIGServer3);

        bool UpdateCardUID(string CurrentUsernameEdit, string UID);
        /// <summary>
        /// Takes the editor's name and the ID of a second time slot, matching the IDTimeSlot2 field
        /// that IBIGCardEnvironmentDB carries next to IDTimeSlot.
        /// </summary>
        bool AssignTimeSlot2ToOtherCardEnvs(string CurrentUsernameEdit, int IDTimeslot2);
    }
}
