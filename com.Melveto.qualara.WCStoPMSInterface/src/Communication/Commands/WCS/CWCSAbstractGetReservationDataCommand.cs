/*
 * Base for reservation lookups. Subclasses fill the customer, date, state and tag fields through
 * out arguments of a receiver call, and this class exposes them through read-only properties.
 * Until a lookup runs, the strings are empty, the dates are DateTime.MinValue and the state is
 * Fine. TagCodes turns the untyped ArrayList from the receiver into a map from tag code to room
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Melveto.Classes;
using BIG.Static.Enum;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    internal abstract class CWCSAbstractGetReservationDataCommand : CWCSAbstractCommand
    {
        internal enum TagStatus
        {
            Unregistered = 0,
            Registered = 1,
            BlockedUnregistered = 2,
            BlockedRegistered = 3
        }
        protected String zCustomerTitle = String.Empty;
        internal String CustomerTitle
        {
            get { return zCustomerTitle; }
        }
        protected String zCustomerFirstName = String.Empty;
        internal String CustomerFirstName
        {
            get { return zCustomerFirstName; }
        }
        protected String zCustomerSurName = String.Empty;
        internal String CustomerSurName
        {
            get { return zCustomerSurName; }
        }
        protected String zCustomerCity = String.Empty;
        internal String CustomerCity
        {
            get { return zCustomerCity; }
        }
        protected String zCustomerCode = String.Empty;
        internal String CustomerCode
        {
            get { return zCustomerCode; }
        }
        protected DateTime zArrivalDate = DateTime.MinValue;
        internal DateTime ArrivalDate
        {
            get { return zArrivalDate; }
        }
        protected DateTime zDepartureDate = DateTime.MinValue;
        internal DateTime DepartureDate
        {
            get { return zDepartureDate; }
        }
        /// <summary>
        /// Defaults to Fine, so IsCheckedIn and IsReserved are both false before a lookup succeeds.
        /// </summary>
        protected ReservationState zReservationState = ReservationState.Fine;
        protected ReservationState ReservationStatus
        {
            get { return zReservationState; }
        }
        internal Boolean IsCheckedIn
        {
            get { return ReservationStatus.Equals(ReservationState.CheckedIn); }
        }
        internal Boolean IsReserved
        {
            get { return ReservationStatus.Equals(ReservationState.Reserved); }
        }
        /// <summary>
        /// Replaced through the out argument of the receiver call, so TagCodes reads the field
        /// afresh on every access.
        /// </summary>
        protected ArrayList zTagCodes = new ArrayList();
        public Dictionary<String, System.Collections.Generic.List<String>> TagCodes
        {
            get
            {
                // A new dictionary is built on every read, so callers can change the result
                // without touching zTagCodes.
                Dictionary<String, System.Collections.Generic.List<String>> tagcodesAccesses = new Dictionary<String, System.Collections.Generic.List<String>> ();
                foreach (object obj in zTagCodes)
                {
                    // Entries that are not TagAccesses are skipped with no error.
                    if (obj is TagAccesses)
                    {
                        TagAccesses tagAccess = ((TagAccesses)obj);
                        string tagCode = tagAccess.TagCode;
                        List<String> accesses = new List<string>();
                        // Room indices run from 0 to NumberOfRoomAccesses - 1, so a tag with zero
                        // accesses maps to an empty list. For example, tag T1 with rooms 101 and
                        // 102 yields T1 -> [101, 102].
                        for (int i = 0; i < tagAccess.NumberOfRoomAccesses; ++i)
                        {
                            accesses.Add(tagAccess.GetRoomNumber(i));
                        }
                        // Dictionary.Add throws ArgumentException if two entries share a tag code,
                        // and ArgumentNullException for a null tag code.
                        tagcodesAccesses.Add(tagCode, accesses);
                    }
                }
                return tagcodesAccesses;
            }
        }
    }
}
