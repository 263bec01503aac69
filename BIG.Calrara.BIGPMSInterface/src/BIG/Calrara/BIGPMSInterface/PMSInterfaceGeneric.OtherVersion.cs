/*
 * A thin PMS adapter whose public methods pass reservation, card and stay requests straight to the
 * PMSInterface base class and return its bool result. Start and Stop do no work and report
 * success, so an instance is usable as soon as it is constructed. The out flags, the out error
 * values and the shared ref lists that callers supply all receive whatever the base calls write
 * into them. Where the base methods take more arguments than these wrappers expose, the wrappers
 * fill the gaps with fixed values.
 */
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Collections.Generic;

namespace BIG.Calrara.BIGPMSInterface
{
    public class PMSInterfaceGeneric : PMSInterface
    {
        #region Initializer
        /// <summary>
        /// The logger and query objects are handed to the base constructor by reference; this class
        /// keeps no copies of its own.
        /// </summary>
        public PMSInterfaceGeneric(ref Logger BIGLogger, ref BIGQuery BIGQuery) : base(ref BIGLogger, ref BIGQuery) { }
        #endregion

        #region Public Methods
        /// <summary>
        /// Does no setup and returns true, so callers that check the result always see success.
        /// </summary>
        public override bool Start()
        {
            return true;
        }

        /// <summary>
        /// Like Start, this releases nothing and always reports success.
        /// </summary>
        public override bool Stop()
        {
            return true;
        }

        /// <summary>
        /// Reads and writes the inherited workstation field directly, so a value set here is the
        /// one the base class sees.
        /// </summary>
        public BIGWorkstationDB WorkStation
        {
            set { workstation = value; }
            get { return workstation; }
        }

        public bool CreateReservation(int IDRawRequest, string WorkStation, string RoomNumber, string CustomerTitle, string CustomerSurname, string CustomerName, string CustomerCity, string CustomerMail, string CustomerCode, DateTime ArrivalDate, DateTime DepartureDate, string ReservationCode, ref List<string> ReserverdRequestExecLogic, out bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted, out AccessControlException Error)
        {
            // The base call takes Error as an out argument and so must assign it again, which
            // means callers receive the base's value whenever the call returns normally.
            Error = AccessControlException.NoError;

            // Every caller argument goes through unchanged and in the same order, with an empty
            // string added as the final argument the base requires.
            return base.CreateReservation(IDRawRequest, WorkStation, RoomNumber, CustomerTitle, CustomerSurname, CustomerName, CustomerCity, CustomerMail, CustomerCode, ArrivalDate, DepartureDate, ReservationCode, ref ReserverdRequestExecLogic, out ReserverdDBBIGLogicRequest, ref ReservedDBAccessControlDataUpdated, ref ReservedAccessControlFailedOperationInserted, out Error, "");
        }

        public bool AddCardToReservation(int IDRawRequest, string WorkStation, string ReservationCode, bool AddDefaultCommonAccess, ref List<string> InstanceGUIDs, int IDTimeSlot = 1, int NumberOfCards = 1, string FIAS_SuiteInfo = "", string RoomNumber = "")
        {
            // Receives the card record that the base returns through its out parameter; it is then
            // dropped, so callers get only the bool and the filled InstanceGUIDs list.
            BIG.Database.Classes.BIGCardDB BCW = null;

            // The trailing 0, true and empty string are fixed arguments to the base that callers
            // of this overload cannot change.
            return base.AddCardToReservation(IDRawRequest, WorkStation, ReservationCode, AddDefaultCommonAccess, ref InstanceGUIDs, out BCW, IDTimeSlot, NumberOfCards, FIAS_SuiteInfo, RoomNumber, 0, true, "");
        }

        public bool DeleteReservation(int IDRawRequest, string WorkStation, string ReservationCode, string RoomNumber, ref List<string> ReserverdRequestExecLogic, out bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted, bool ForceDeleteIgnoringReservationState = false)
        {
            // As in the other wrappers, this default is replaced when the base assigns the out
            // flag.
            ReserverdDBBIGLogicRequest = false;

            return base.DeleteReservation(IDRawRequest, WorkStation, ReservationCode, RoomNumber, ref ReserverdRequestExecLogic, out ReserverdDBBIGLogicRequest, ref ReservedDBAccessControlDataUpdated, ref ReservedAccessControlFailedOperationInserted, ForceDeleteIgnoringReservationState);
        }

        /// <summary>
        /// Every parameter is forwarded in order, so defaults such as IDTimeSlot 1, CreateFirstCard
        /// true and PMS.AtMLink apply whenever a caller leaves them out.
        /// </summary>
        public bool CheckIn(int IDRawRequest, string WorkStation, string RoomNumber, string CustomerTitle, string CustomerName, string CustomerSurname, string CustomerCity, string CustomerCode, DateTime ArrivalDate, DateTime DepartureDate, bool AddDefaultCommonAccess, ref List<string> ReserverdRequestExecLogic, out bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted, string ReservationCode = "", bool IgnoreTime = false, int IDTimeSlot = 1, bool CreateFirstCard = true, string Mail = "", PMS PmsKind = PMS.AtMLink, string Assignment = "", int IDCompany = 0, int NumberOfSeat = 0, bool AutoCheckInOnNewCard = false, string CustomerMailPersonal = "", bool sendNotifyToCustomer = false)
        {
            ReserverdDBBIGLogicRequest = false;

            return base.CheckIn(IDRawRequest, WorkStation, RoomNumber, CustomerTitle, CustomerName, CustomerSurname, CustomerCity, CustomerCode, ArrivalDate, DepartureDate, AddDefaultCommonAccess, ref ReserverdRequestExecLogic, out ReserverdDBBIGLogicRequest, ref ReservedDBAccessControlDataUpdated, ref ReservedAccessControlFailedOperationInserted, ReservationCode, IgnoreTime, IDTimeSlot, CreateFirstCard, Mail, PmsKind, Assignment, IDCompany, NumberOfSeat, AutoCheckInOnNewCard, CustomerMailPersonal, sendNotifyToCustomer);
        }

        /// <summary>
        /// The out checkOutException comes only from the base call, and UpdateCards defaults to
        /// true.
        /// </summary>
        public bool CheckOut(int IDRawRequest, string WorkStation, string RoomNumber, string ReservationCode, ref List<string> ReserverdRequestExecLogic, out bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted, out AccessControlException checkOutException, bool UpdateCards = true)
        {
            ReserverdDBBIGLogicRequest = false;

            return base.CheckOut(IDRawRequest, WorkStation, RoomNumber, ReservationCode, ref ReserverdRequestExecLogic, out ReserverdDBBIGLogicRequest, ref ReservedDBAccessControlDataUpdated, ref ReservedAccessControlFailedOperationInserted, out checkOutException, UpdateCards);
        }

        /// <summary>
        /// Edits a reservation by calling the base ChangeRoom, moving it from RoomNumberFrom to
        /// RoomNumberTo with the new dates; no other base operation is invoked.
        /// </summary>
        public bool EditReservation(int IDRawRequest, string WorkStation, string RoomNumberFrom, string RoomNumberTo, DateTime ArrivalDate, DateTime DepartureDate, string ReservationCode, ref List<string> ReserverdRequestExecLogic, out bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted, bool IgnoreTime = false, int IDTimeSlot = 1, PMS PMSKind = PMS.AtMLink, string CustomerStaffSurname = "", string CustomerStaffName = "", string CustomerStaffEmailPersonal = "", string CustomerStaffCity = "")
        {
            ReserverdDBBIGLogicRequest = false;

            return base.ChangeRoom(IDRawRequest, WorkStation, RoomNumberFrom, RoomNumberTo, ArrivalDate, DepartureDate, ReservationCode, ref ReserverdRequestExecLogic, out ReserverdDBBIGLogicRequest, ref ReservedDBAccessControlDataUpdated, ref ReservedAccessControlFailedOperationInserted, IgnoreTime, IDTimeSlot, PMSKind, CustomerStaffSurname, CustomerStaffName, CustomerStaffEmailPersonal, CustomerStaffCity);
        }
        #endregion
    }
}
