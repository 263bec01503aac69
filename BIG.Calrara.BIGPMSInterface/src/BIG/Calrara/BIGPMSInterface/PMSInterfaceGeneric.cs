/*
 * Adapts the PMSInterface base class to a generic property-management interface. The class adds no
 * behaviour of its own: Start and Stop only report success, and each reservation operation
 * forwards to a wider base or overload method, filling in default values for the arguments it
 * leaves out. Each method that has a ReserverdDBBIGLogicRequest out flag sets it to false and then
 * passes it as an out argument. The callee must assign it, so the caller always receives the
 * callee's value.
 */
using System;
using System.Collections.Generic;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Calrara.BIGPMSInterface
{
    public class PMSInterfaceGeneric:PMSInterface
    {
        /// <summary>
        /// Hands the logger and query objects to the base constructor by reference; this class
        /// keeps no state of its own.
        /// </summary>
        public PMSInterfaceGeneric(ref Logger BIGLogger, ref BIGQuery BIGQuery) : base(ref BIGLogger, ref BIGQuery)
        {

        }

        /// <summary>
        /// Returns true without doing any work, so callers always see a successful start.
        /// </summary>
        public override bool Start()
        {
            return true;
        }

        /// <summary>
        /// Like Start, this always returns true and does nothing.
        /// </summary>
        public override bool Stop()
        {
            return true;
        }

        /// <summary>
        /// Reads and writes the inherited workstation field. Inside the methods below, the string
        /// parameter named WorkStation hides this property.
        /// </summary>
        public BIGWorkstationDB WorkStation
        {
            get
            {
                return workstation;
            }

            set
            {
                workstation = value;
            }
        }

        public bool CreateReservation(int IDRawRequest, string WorkStation, string RoomNumber, string CustomerTitle, string CustomerSurname, string CustomerName, string CustomerCity, string CustomerMail,
            string CustomerCode, DateTime ArrivalDate, DateTime DepartureDate, string ReservationCode, ref List<string> ReserverdRequestExecLogic, out bool ReserverdDBBIGLogicRequest, 
            ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted, out AccessControlException Error)
        {
            // The overload takes Error as an out argument and must assign it, so the value the
            // caller receives comes from that call.
            Error = AccessControlException.OK;

            // Passes two empty strings as the trailing arguments that this shorter signature does
            // not expose.
            return CreateReservation(IDRawRequest, WorkStation, RoomNumber, CustomerTitle, CustomerSurname, CustomerName, CustomerCity, CustomerMail, CustomerCode, ArrivalDate, DepartureDate,
                ReservationCode, ref ReserverdRequestExecLogic, out ReserverdDBBIGLogicRequest, ref ReservedDBAccessControlDataUpdated, ref ReservedAccessControlFailedOperationInserted, out Error, "", "");
        }

        public bool AddCardToReservation(int IDRawRequest, string WorkStation, string ReservationCode, ref List<string> InstanceGUIDs, int IDTimeSlot = 1, int NumberOfCards = 1, string FIAS_SuiteInfo = "", string RoomNumber = "")
        {
            // Exists only to satisfy the overload's out parameter; the card it receives is
            // discarded.
            BIGCardDB cardToCheck = null;

            // Passes DateTime.MinValue and DateTime.MaxValue as the two date arguments, and 0 and
            // two empty strings as the trailing ones. For example, a call with only the ID,
            // workstation, code and list forwards IDTimeSlot 1, NumberOfCards 1, and empty
            // FIAS_SuiteInfo and RoomNumber.
            return AddCardToReservation(IDRawRequest, WorkStation, ReservationCode, ref InstanceGUIDs, out cardToCheck, DateTime.MinValue, DateTime.MaxValue, IDTimeSlot, NumberOfCards, FIAS_SuiteInfo, RoomNumber, 0, "", "");
        }

        public bool DeleteReservation(int IDRawRequest, string WorkStation, string ReservationCode, string RoomNumber,
            ref List<string> ReserverdRequestExecLogic, out bool ReserverdDBBIGLogicRequest, 
            ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted,
            bool ForceDeleteIgnoringReservationState = false
            )
        {
            ReserverdDBBIGLogicRequest = false;
            // ForceDeleteIgnoringReservationState defaults to false, so callers must opt in to
            // bypass the reservation-state check.
            return base.DeleteReservation(IDRawRequest, WorkStation, ReservationCode, RoomNumber, ref ReserverdRequestExecLogic, out ReserverdDBBIGLogicRequest, 
                ref ReservedDBAccessControlDataUpdated, ref ReservedAccessControlFailedOperationInserted, ForceDeleteIgnoringReservationState);
        }

        public bool CheckIn(int IDRawRequest, string WorkStation, string RoomNumber, string CustomerTitle,
            string CustomerName, string CustomerSurname, string CustomerCity, string CustomerCode, DateTime ArrivalDate, DateTime DepartureDate,
            ref List<string> ReserverdRequestExecLogic, out bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated,
            ref List<string> ReservedAccessControlFailedOperationInserted, 
            string ReservationCode = "", int IDTimeSlot = 1, string Mail = "", PMS PmsKind = PMS.None, string Assignment = "", int IDCompany = 0,
            int NumberOfSeat = 0, string CustomerMailPersonal = "")
        {
            ReserverdDBBIGLogicRequest = false;
            // The parameter order here is CustomerName then CustomerSurname, the reverse of
            // CreateReservation, so callers must match each signature separately.
            return base.CheckIn(IDRawRequest, WorkStation, RoomNumber, CustomerTitle, CustomerName, CustomerSurname, CustomerCity, CustomerCode, ArrivalDate, DepartureDate,
                ref ReserverdRequestExecLogic, out ReserverdDBBIGLogicRequest, ref ReservedDBAccessControlDataUpdated,
                ref ReservedAccessControlFailedOperationInserted, ReservationCode, IDTimeSlot, Mail, PmsKind, Assignment, IDCompany, NumberOfSeat, CustomerMailPersonal);
        }

        public bool CheckOut(int IDRawRequest, string WorkStation, string RoomNumber, string ReservationCode,
            ref List<string> ReserverdRequestExecLogic, out bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated,
            ref List<string> ReservedAccessControlFailedOperationInserted, out AccessControlException checkOutException, bool UpdateCards = true)
        {
            ReserverdDBBIGLogicRequest = false;
            // UpdateCards defaults to true and is forwarded unchanged together with the out
            // checkOutException.
            return base.CheckOut(IDRawRequest, WorkStation, RoomNumber, ReservationCode, ref ReserverdRequestExecLogic, out ReserverdDBBIGLogicRequest,
                ref ReservedDBAccessControlDataUpdated, ref ReservedAccessControlFailedOperationInserted, out checkOutException, UpdateCards);
        }

        public bool EditReservation(int IDRawRequest, string WorkStation, string RoomNumberFrom, string RoomNumberTo,
            DateTime ArrivalDate, DateTime DepartureDate, string ReservationCode, ref List<string> ReserverdRequestExecLogic, 
            out bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted,
            int IDTimeSlot = 1, PMS PMSKind = PMS.None, string CustomerStaffSurname = "", string CustomerStaffName = "", string CustomerStaffEmailPersonal = "", string CustomerStaffCity = "")
        {
            ReserverdDBBIGLogicRequest = false;
            // An edit is carried out as a room change from RoomNumberFrom to RoomNumberTo with the
            // new dates; the optional staff fields are forwarded as given.
            return ChangeRoom(IDRawRequest, WorkStation, RoomNumberFrom, RoomNumberTo, ArrivalDate, DepartureDate, ReservationCode,
                ref ReserverdRequestExecLogic, out ReserverdDBBIGLogicRequest, ref ReservedDBAccessControlDataUpdated, ref ReservedAccessControlFailedOperationInserted,
                IDTimeSlot, PMSKind, CustomerStaffSurname, CustomerStaffName, CustomerStaffEmailPersonal, CustomerStaffCity);
        }
    }
}
