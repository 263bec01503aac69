using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BIG.Database.Classes;
using BIG.Static;
using BIGServer3;
using BIG.Static.Enum;
using static BIG.Static.AccessControl;
using Enum = BIG.Static.Enum;

namespace BIG.Database
{
    /// <summary>
    /// BIGQuery members that the rest of the part calls and that no piece held.
    /// </summary>
    public partial class BIGQuery
    {
        /// <summary>
        /// Gives the destination card the same accesses (CARD_ENVIRONMENT rows) as the source card;
        /// with WriteToTransponders the card is also written to the transponders of the rooms.
        /// </summary>
        public bool CloneAccessBetweenCard(BIGCardDB CardSource, BIGCardDB CardDestination, string Username, ref BIGServer BIGServer, ref List<string> InstanceGUIDs, bool WriteToTransponders)
        {
            return CloneAccessBetweenCard(CardSource, CardDestination, Username, "", ref BIGServer, ref InstanceGUIDs, WriteToTransponders);
        }

        /// <summary>
        /// Creates and saves a new valid card of the given kind for Owner, numbered in the access
        /// manufacturer system of the reservation's room (the default one without a reservation).
        /// With a reservation the card runs until the departure and gets access to the room
        /// (default time slot 1), as the check-in does for the first card.
        /// </summary>
        public bool AccessControl_CreateNewCard(ref BIGServer BIGServer, string Username, string WorkStation, BIGCustomerStaffDB Owner, SelraLio Reservation,
            out BIGCardDB NewCard, out AccessControlException ACException, Enum.CardKind CardKind)
        {
            NewCard = null;
            ACException = AccessControlException.NOERROR;
            if (Owner == null)
            {
                ACException = AccessControlException.INVALID_REQUEST;
                return false;
            }
            try
            {
                BIGCardDB card = new BIGCardDB(ref _bigLogger, _connectionString, traceActive);
                card.IDCustomer = Owner.ID;
                card.CardKind = CardKind;
                card.BusWritten = false;
                card.IsValid = true;
                card.ManufacturerSystem = GetAccessManufacturerSystemByEnvironmentID(Reservation != null ? Reservation.IDEnvironment : -1);
                card.CardNumber = GetNewCardNumber(card.ManufacturerSystem, card.CardType);
                card.CardIdentification = GetNewCardIDByIDCustomer(Owner.ID, CardKind);
                if (Reservation != null)
                {
                    card.IDReservation = Reservation.ID;
                    card.ValidFromDate = Reservation.ArrivalDate;
                    card.ExpirationDate = Reservation.DepartureDate;
                }
                if (!card.SaveChanges(Username))
                {
                    ACException = AccessControlException.INVALID_REQUEST;
                    return false;
                }
                if (Reservation != null && Reservation.IDEnvironment > 0)
                {
                    BIGCardEnvironmentDB access = new BIGCardEnvironmentDB(ref _bigLogger, _connectionString, traceActive);
                    access.IDCard = card.ID;
                    access.IDEnvironment = Reservation.IDEnvironment;
                    access.IDTimeSlot = 1;
                    access.Locked = false;
                    access.IsValid = true;
                    access.SaveChanges(Username);
                }
                NewCard = card;
                return true;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "AccessControl_CreateNewCard", ex.Message);
                ACException = AccessControlException.INVALID_REQUEST;
                return false;
            }
        }

        /// <summary>
        /// The address with no tree node handle of its own (the node takes the address ID).
        /// </summary>
        public bool GenerateGenericAddress(string InstanceGUID, string AddressAddress, string AddressName, int IDDeviceKind, bool IsVariable, int DeviceID, BIGTreeNodeDB ParentTreeNode)
        {
            return GenerateGenericAddress(InstanceGUID, AddressAddress, AddressName, IDDeviceKind, IsVariable, DeviceID, ParentTreeNode, 0);
        }

        /// <summary>
        /// Sends a command string built by the MAC transponder to the MAC's address on the
        /// gateway; with WaitResponse the write waits for the gateway's confirmation.
        /// </summary>
        public bool SendCommandToMac(ref BIGServer BigSrv3, ref BIGTransponderMAC MACTransponder, string InstanceGUIDGateway, string UGID_MAC, string Value, Enum.MAC_Response Response, string Address, bool WaitResponse)
        {
            try
            {
                if (_bigLogger != null) _bigLogger.Log(1, "SendCommandToMac " + UGID_MAC + " (" + Response.ToString() + ") address " + Address + " value " + Value);
                long tid;
                if (WaitResponse)
                {
                    object valueRead;
                    return BigSrv3.WriteWaiting(InstanceGUIDGateway, Address, Value, out tid, "", "", "", false, BIGServer3.Priority.prHigh, BIGServer3.WriteCase.wcWrite, DEFAULT_REFRESH_DELAY, out valueRead);
                }
                return BigSrv3.Write(InstanceGUIDGateway, Address, Value, 0, out tid, "", "", "", false, BIGServer3.Priority.prHigh, BIGServer3.WriteCase.wcWrite);
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "SendCommandToMac", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// True when the main database holds the gateway tables (GATEWAYS, GATEWAYS_SETTINGS,
        /// GATEWAYS_RELATIONS) that a restored gateway database is copied into.
        /// </summary>
        public bool UpdateDB_GatewaysTables(bool LogMissing)
        {
            int found = ExecuteScalarRequest("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME IN ('GATEWAYS','GATEWAYS_SETTINGS','GATEWAYS_RELATIONS')", 30);
            if (found < 3 && LogMissing && _bigLogger != null)
                _bigLogger.Log(99, GetType().Name, "UpdateDB_GatewaysTables", "gateway tables missing in the main database");
            return found >= 3;
        }

        /// <summary>
        /// Gives the BACnet object of the device another object type and saves it.
        /// </summary>
        public bool ChangeObjectType(BIGBACNETDevice BACNETDevice, BIGBACNETObjectDB BACNETObject, Enum.BacnetObjectTypes NewBACNETObjectType, string CurrentUserNameEdit)
        {
            if (BACNETObject == null) return false;
            BACNETObject.BacnetObjectType = NewBACNETObjectType;
            return BACNETObject.SaveChanges(CurrentUserNameEdit);
        }

        /// <summary>
        /// Makes sure the gateway kind has one default ("Generic") device kind for each basic data
        /// format (BOOLEAN as On - Off); returns the IDs of the INTEGER, STRING and BOOLEAN ones,
        /// found or created.
        /// </summary>
        public bool CreateBasicDeviceKinds(Enum.GatewayKind GatewayKind, out int DevicekindInt, out int DevicekindString, out int DevicekindBoolean, string Username)
        {
            DevicekindInt = -1;
            DevicekindString = -1;
            DevicekindBoolean = -1;
            try
            {
                List<BIGDeviceKindDB> kinds;
                if (!GetDeviceKindByWhereClause("[GATEWAY_KIND]=" + ((int)GatewayKind).ToString(), out kinds) || kinds == null)
                    kinds = new List<BIGDeviceKindDB>();
                string[][] formats = new string[][]
                {
                    new string[] { "BOOLEAN", "Boolean" }, new string[] { "INTEGER", "Integer" }, new string[] { "FLOAT", "Float" },
                    new string[] { "STRING", "String" }, new string[] { "DATE", "Date" }, new string[] { "TIME", "Time" },
                    new string[] { "DATE_TIME", "DateTime" }, new string[] { "CHAR", "Char" }, new string[] { "BYTE_ARRAY", "ByteArray" },
                };
                foreach (string[] format in formats)
                {
                    BIGDeviceKindDB kind = kinds.Find(k => k.HiLevellDataFormat == format[0]);
                    if (kind == null)
                    {
                        bool boolean = format[0] == "BOOLEAN";
                        kind = new BIGDeviceKindDB(ref _bigLogger, _connectionString, "EN", traceActive);
                        kind.GatewayKind = GatewayKind;
                        kind.Name1040 = boolean ? "On - Off" : "Generico";
                        kind.Methods1040 = boolean ? "On=1|Off=0|Switch=VALUE NOT" : "Imposta";
                        kind.States1040 = boolean ? "On=1|Off=0" : "Valore";
                        kind.Name1033 = boolean ? "On - Off" : "Generic";
                        kind.Methods1033 = boolean ? "On=1|Off=0|Switch=VALUE NOT" : "Set";
                        kind.States1033 = boolean ? "On=1|Off=0" : "Value";
                        kind.GatewayDataFormat = format[1];
                        kind.HiLevellDataFormat = format[0];
                        kind.IsDefault = true;
                        kind.Displayed = false;
                        kind.IDImageOff = 0;
                        kind.IDImageOn = 0;
                        kind.DefaultClickAction = "No Actions";
                        kind.DefaultValue = format[0] == "STRING" || format[0] == "CHAR" || format[0] == "BYTE_ARRAY" ? "" : "0";
                        kind.SaveChanges(Username);
                    }
                    if (format[0] == "INTEGER") DevicekindInt = kind.ID;
                    else if (format[0] == "STRING") DevicekindString = kind.ID;
                    else if (format[0] == "BOOLEAN") DevicekindBoolean = kind.ID;
                }
                return true;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "CreateBasicDeviceKinds", ex.Message);
                return false;
            }
        }
    }
}
