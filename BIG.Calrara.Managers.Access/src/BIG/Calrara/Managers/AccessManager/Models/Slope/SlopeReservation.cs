/*
 * Models customers, reservations, paging and stay periods as mutable data objects: SlopeData holds
 * an array of reservations plus a SlopePagination whose HasNextPage flag tells whether another
 * page follows, and each SlopeReservation links a stay period, an order and a Lodging of type
 * SlopeRoom. BirthDate and CheckInDate are exposed as nullable DateTime but stored as plain
 * DateTime, turning null into a fixed value on write.
 */
namespace BIG.Calrara.Managers.AccessManager.Models.Slope
{
    using System;

    public class SlopeCustomer
    {
        #region Private Members
        private string id = "";
        private string type = "";
        private string firstName = "";
        private string lastName = "";
        private DateTime birthDate = DateTime.MinValue;
        private string language = "";
        private bool isPrivacyPolicyAcknowledged = false;
        /// <summary>
        /// Left null by default, unlike the string fields, so a customer without an email has a
        /// null PrimaryEmail that must be checked before Address is read.
        /// </summary>
        private SlopeCustomerMail primaryEmail;
        private SlopeCustomerPhoneNumber primaryPhoneNumber;
        #endregion
        #region Properties
        public string Id { get => id; set => id = value; }
        public string Type { get => type; set => type = value; }
        public string FirstName { get => firstName; set => firstName = value; }
        public string LastName { get => lastName; set => lastName = value; }
        /// <summary>
        /// Assigning null stores DateTime.MinValue, so the getter never returns null: a null birth
        /// date reads back as MinValue, the same as one never set, and callers must test for
        /// MinValue rather than null.
        /// </summary>
        public DateTime? BirthDate {
            get => birthDate;
            set
            {
                if (value == null)
                    birthDate = DateTime.MinValue;
                else
                    birthDate = (DateTime)value;
            }
        }
        public string Language { get => language; set => language = value; }
        public bool IsPrivacyPolicyAcknowledged { get => isPrivacyPolicyAcknowledged; set => isPrivacyPolicyAcknowledged = value; }
        public SlopeCustomerMail PrimaryEmail { get => primaryEmail; set => primaryEmail = value; }
        public SlopeCustomerPhoneNumber PrimaryPhoneNumber { get => primaryPhoneNumber; set => primaryPhoneNumber = value; }
        #endregion
    }

    public class SlopeCustomerMail
    {
        #region Private Members
        private string id = "";
        private bool isMarketingAuthorizationGiven = false;
        private string address = "";
        #endregion
        #region Properties
        public string Id { get => id; set => id = value; }
        public bool IsMarketingAuthorizationGiven { get => isMarketingAuthorizationGiven; set => isMarketingAuthorizationGiven = value; }
        public string Address { get => address; set => address = value; }
        #endregion
    }

    public class SlopeData
    {
        #region Private Members
        /// <summary>
        /// Both start null, so Data and Pagination must be null-checked before use.
        /// </summary>
        SlopePagination pagination = null;
        SlopeReservation[] data = null;
        #endregion
        #region Properties
        public SlopeReservation[] Data { get => data; set => data = value; }
        public SlopePagination Pagination { get => pagination; set => pagination = value; }
        #endregion
    }

    public class SlopePagination
    {
        #region Private Members
        /// <summary>
        /// False by default, so an unset value reads as no further page.
        /// </summary>
        private bool hasNextPage = false;
        #endregion
        #region Properties
        public bool HasNextPage { get => hasNextPage; set => hasNextPage = value; }
        #endregion
    }

    public class SlopeReservation
    {
        #region Private Members
        private string id = "";
        private DateTime creationDate = DateTime.MinValue;
        private DateTime lastUpdateDate = DateTime.MinValue;
        private SlopeStayPeriod stayPeriod=null;
        private DateTime checkInDate = DateTime.MinValue;
        private bool isCanceled = false;
        private SlopeOrder order = null;
        private SlopeRoom lodging = null;
        #endregion
        #region Properties
        public string Id {get=>id;set=>id=value;}
        public DateTime CreationDate { get => creationDate; set => creationDate = value; }
        public DateTime LastUpdateDate { get => lastUpdateDate; set => lastUpdateDate = value; }
        public SlopeStayPeriod StayPeriod { get => stayPeriod; set => stayPeriod = value; }
        /// <summary>
        /// Null is stored as DateTime.MaxValue here, not MinValue as for BirthDate, while the
        /// field's own default is MinValue. For example, after CheckInDate = null the getter
        /// returns MaxValue, but on a reservation whose setter was never called it returns
        /// MinValue.
        /// </summary>
        public DateTime? CheckInDate {
            get => checkInDate;

            set
            {
                if (value == null)
                    checkInDate = DateTime.MaxValue;
                else
                    checkInDate = (DateTime)value;
            }
        }
        public bool IsCanceled { get => isCanceled; set => isCanceled = value; }
        public SlopeOrder Order { get => order; set => order = value; }
        public SlopeRoom Lodging { get => lodging; set => lodging = value; }
        #endregion
    }

    public class SlopeStayPeriod
    {
        #region Private Members;
        /// <summary>
        /// Both default to MinValue, and nothing here keeps Departure after Arrival.
        /// </summary>
        private DateTime arrival = DateTime.MinValue;
        private DateTime departure = DateTime.MinValue;
        #endregion
        #region Properties
        public DateTime Arrival { get => arrival; set => arrival = value; }
        public DateTime Departure { get => departure; set => departure = value; }
        #endregion
    }
}
