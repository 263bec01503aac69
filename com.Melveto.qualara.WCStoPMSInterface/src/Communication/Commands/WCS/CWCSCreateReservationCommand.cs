/*
 * Builds a reservation request for a room and guest over an arrival and departure window. After
 * execution it exposes the customer id, reservation id and suite flag that the receiver returned.
 * The constructor normalises the departure before storing it: a midnight departure gets the
 * default departure time from WCSConnectionManager added, and a departure not later than arrival
 * is moved to one minute after arrival. DoProcessExecute logs the window, calls CreateReservation
 * and logs the outcome.
 */
using System;
using System.Linq;
using Melveto.Classes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Create Reservation Command
    /// </summary>
    internal class CWCSCreateReservationCommand : CWCSAbstractCommand
    {
        /// <summary>
        /// These three fields are set only by the out parameters of CreateReservation; before
        /// execution they keep their defaults of 0, 0 and false.
        /// </summary>
        int zIdCustomer;
        int zIdReservation;
        bool zIsSuite;
        internal int IDCustomer { get { return zIdCustomer; } }
        internal int IDReservation { get { return zIdReservation; } }
        internal bool ISSuite { get { return zIsSuite; } }

        string zRoomNumber = string.Empty;
        string zTitle = string.Empty;
        string zFirstName = string.Empty;
        string zLastName = string.Empty;
        string zCity = string.Empty;
        string zCustomerCode = string.Empty;
        DateTime zArrivalDate = DateTime.MinValue;
        DateTime zDepartureDate = DateTime.MinValue;
        string zReservationCode = string.Empty;
        string zSuiteInfo = string.Empty;

        //-------------------------------------------------------------------------
        internal CWCSCreateReservationCommand(string roomNumber,  string title, string firstName, string lastName, string city, string customerCode,
                                                DateTime arrivalDate, DateTime departureDate, string reservationCode, string suiteInfo) 
                                                : base()
        {
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.CreateReservation.ToString()];
            zRoomNumber = roomNumber;
            zTitle = title;
            zFirstName = firstName;
            zLastName = lastName;
            zCity = city;
            zCustomerCode = customerCode;
            zArrivalDate = arrivalDate;
            // Only an exact 00:00:00 time of day counts as having no time. A departure at 00:00
            // gets the configured default departure time added, while 00:01 is left as is.
            if (departureDate.TimeOfDay.CompareTo(new TimeSpan(0, 0, 0)) == 0)
            {
                departureDate = departureDate.Add(WCSConnectionManager.Instance.GetDefaultDepartureTime());
            }
            // Runs after the midnight adjustment, so it checks the final value. For example,
            // arrival at 14:00 and departure at 00:00 on the same day, with a default of 11:00,
            // gives 11:00; that is earlier than 14:00, so departure becomes 14:01. Equal times
            // also trigger this step.
            if (arrivalDate.CompareTo(departureDate) >= 0)
            {
                departureDate = arrivalDate.AddMinutes(1);
            }
            zDepartureDate = departureDate;
            zReservationCode = reservationCode;
            zSuiteInfo = suiteInfo;
        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            bool result = false;
            CEventLogger.Instance.Debug(
                "Create Reservation from date: " + zArrivalDate.ToString() + 
                " to date: " + zDepartureDate.ToString());
            // The three out parameters write directly into the fields behind IDCustomer,
            // IDReservation and ISSuite.
            result = receiver.CreateReservation(zRoomNumber, zTitle, zFirstName, zLastName, zCity, zCustomerCode, 
                                                zArrivalDate, zDepartureDate, zReservationCode, zSuiteInfo, 
                                                out zIdCustomer, out zIdReservation, out zIsSuite);
            if (result)
            {
                CEventLogger.Instance.Info(
                    "Create Reservation Command done without errors; " +
                    "ReservationCode" + zReservationCode + " Room Number: " + zRoomNumber + " LastName: " + zLastName);
            }
            else
            {
                CEventLogger.Instance.Error(
                "An Error Occours in Create Reservation Command; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            }
                return result;
        }
    }
}
