/*
 * Holds one request against a logic, identified by its database ID, with the request kind and,
 * where given, a reservation and environment ID.
 */
using BIG.Database.Classes;
using BIG.Static.Enum;

namespace BIG.Calrara.Managers.LogicManager.Models
{
    class LogicRequest
    {
        int idLogic;
        int idReservation;
        int idEnvironment;
        LogicRequestKind request;

        #region Properties

        public int IDBIGLogicDB
        {
            get { return idLogic; }
            set { idLogic = value; }
        }

        public int IDReservation
        {
            get { return idReservation; }
            set { idReservation = value; }
        }

        public int IDEnvironment
        {
            get { return idEnvironment; }
            set { idEnvironment = value; }
        }

        public LogicRequestKind Request
        {
            get { return request; }
            set { request = value; }
        }

        #endregion

        /// <summary>
        /// Reservation is set to 0 and environment keeps its default of 0, so both read as 0.
        /// </summary>
        public LogicRequest(int IDLogic, LogicRequestKind RequestKind)
        {
            idLogic = IDLogic;
            idReservation = 0;
            request = RequestKind;
        }

        public LogicRequest(int IDLogic, LogicRequestKind RequestKind, int IDReservation, int IDEnvironment)
        {
            idLogic = IDLogic;
            idReservation = IDReservation;
            idEnvironment = IDEnvironment;
            request = RequestKind;
        }
    }
}
