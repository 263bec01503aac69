/*
 * Read-only joined view of one card. It exposes the card's number, type, validity and expiry,
 * template name, group and plant-code descriptions, the customer's name and city, reservation
 * dates and state, and the environment description and room number. State is the only member with
 * a setter.
 */
using System;
using System.Data.SqlClient;

using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGCardDetail
    {
        int IDCard { get;  }
        ulong CardNumber { get; }
        int CardIdentification { get; }
        /// <summary>
        /// Enum types are written with their full namespace even though BIG.Static.Enum is
        /// imported; both forms name the same types.
        /// </summary>
        BIG.Static.Enum.CardType CardType { get; }
        bool IsValid { get;  }
        bool Lost { get;  }
        BIG.Static.Enum.CardExpirationState ExpirationState { get; }
        string ExpirationDateAsString { get; }
        string ValidFromDateAsString { get; }
        BIG.Static.Enum.CardState State { get; set; }
        bool BusWritten { get;  }

        /// <summary>
        /// Sistema gestionale dalla quale è pervenuta la tessera
        /// </summary>
        ManufacturerSystem ManufacturerSystem { get; }

        POSKind POSKind { get; }

        int PriceProfileIndex { get; }

        double Credit { get; }
        BIG.Static.Enum.CardImageColor Color { get;  }
        string Template { get;  }
        string MACPlantCodeDescription { get; }
        string MACGroupName { get; }
        int IDCustomerStaff { get; }
        string CustomerName { get; }
        string CustomerSurname { get; }
        string CustomerCity { get; }

        /// <summary>
        /// Reservation dates are exposed only as strings, so comparing or sorting them means
        /// parsing them first.
        /// </summary>
        string ReservationArrivalDateAsString { get; }
        string ReservationDepartureDateAsString { get; }
        BIG.Static.Enum.ReservationState ReservationState { get; }

        string EnvironmentDescription { get; }
        string EnvironmentCustomDescription { get; }
        string EnvironmentNRoom { get; }
    }
}
