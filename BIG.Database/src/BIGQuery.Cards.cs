using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Static;
using Enum = BIG.Static.Enum;

namespace BIG.Database
{
    /// <summary>
    /// Card look-ups used by the access control code: every card read goes through
    /// GetCardsByQuery and CardData, and the cards come with the name of their owner
    /// (CARD_CUSTOMER_STAFF_NAME / _SURNAME) as GetCardsByWhereClause selects them.
    /// </summary>
    public partial class BIGQuery
    {
        private const string CARDS_SELECT = "SELECT CARDS.*, CUSTOMERS_STAFF.NAME AS CARD_CUSTOMER_STAFF_NAME, CUSTOMERS_STAFF.SURNAME AS CARD_CUSTOMER_STAFF_SURNAME FROM CARDS LEFT JOIN CUSTOMERS_STAFF ON CUSTOMERS_STAFF.ID = CARDS.ID_CUSTOMER ";

        /// <summary>
        /// Runs the query and maps every row with CardData; false when no row came back or on
        /// error. Parameters, when given, are added to the command.
        /// </summary>
        public bool GetCardsByQuery(string Query, out List<BIGCardDB> Cards, params SqlParameter[] Parameters)
        {
            Cards = new List<BIGCardDB>();
            SqlConnection cn = new SqlConnection();
            SqlDataReader rd = null;
            try
            {
                cn.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand(Query, cn);
                if (Parameters != null) cmd.Parameters.AddRange(Parameters);
                cn.Open();
                rd = cmd.ExecuteReader();
                while (rd.Read())
                    Cards.Add(CardData(ref rd));
                return Cards.Count > 0;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "GetCardsByQuery QUERY='" + Query + "', exception: ", ex.Message);
                return false;
            }
            finally
            {
                if (rd != null && !rd.IsClosed) rd.Close();
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
        }

        private bool GetFirstCard(string Where, out BIGCardDB Card, params SqlParameter[] Parameters)
        {
            List<BIGCardDB> cards;
            Card = null;
            if (!GetCardsByQuery(CARDS_SELECT + "WHERE " + Where, out cards, Parameters)) return false;
            Card = cards[0];
            return true;
        }

        public bool GetCardByIDCard(int CardID, out BIGCardDB Card)
        {
            return GetFirstCard("CARDS.ID=@ID", out Card, new SqlParameter("@ID", CardID));
        }

        public bool GetCardsByIDCustomerStaff(int IDCustomerStaff, out List<BIGCardDB> Cards)
        {
            return GetCardsByQuery(CARDS_SELECT + "WHERE CARDS.ID_CUSTOMER=@ID_CUSTOMER", out Cards, new SqlParameter("@ID_CUSTOMER", IDCustomerStaff));
        }

        /// <summary>
        /// Cards of the person; with OnlyValid only the valid ones.
        /// </summary>
        public bool GetCardsByIDCustomerStaff(int IDCustomerStaff, bool OnlyValid, out List<BIGCardDB> Cards)
        {
            return GetCardsByQuery(CARDS_SELECT + "WHERE CARDS.ID_CUSTOMER=@ID_CUSTOMER" + (OnlyValid ? " AND CARDS.VALID=1" : ""), out Cards, new SqlParameter("@ID_CUSTOMER", IDCustomerStaff));
        }

        /// <summary>
        /// Cards of a reservation (CARDS.ID_ENVIRONMENT_CUSTOMER).
        /// </summary>
        public bool GetCardsByIDReservation(int IDReservation, out List<BIGCardDB> Cards)
        {
            return GetCardsByQuery(CARDS_SELECT + "WHERE CARDS.ID_ENVIRONMENT_CUSTOMER=@ID_RESERVATION", out Cards, new SqlParameter("@ID_RESERVATION", IDReservation));
        }

        /// <summary>
        /// The valid card with this bus number, whatever its manufacturer system.
        /// </summary>
        public bool GetCardByCardNumber(UInt64 CardNumber, out BIGCardDB Card)
        {
            return GetFirstCard("CARDS.CARD_NUMBER=@CARD_NUMBER AND CARDS.VALID=1", out Card, new SqlParameter("@CARD_NUMBER", (decimal)CardNumber));
        }

        /// <summary>
        /// The valid card with this bus number in this manufacturer system.
        /// </summary>
        public bool GetCardByCardNumberAndManufacturerSystem(UInt64 CardNumber, Enum.ManufacturerSystem ManufacturerSystem, out BIGCardDB Card)
        {
            return GetFirstCard("CARDS.CARD_NUMBER=@CARD_NUMBER AND CARDS.MANUFACTURER_SYSTEM=@MANUFACTURER_SYSTEM AND CARDS.VALID=1", out Card,
                new SqlParameter("@CARD_NUMBER", (decimal)CardNumber), new SqlParameter("@MANUFACTURER_SYSTEM", (int)ManufacturerSystem));
        }

        /// <summary>
        /// The valid card with this code (keypad codes, plates, phone numbers).
        /// </summary>
        public bool GetCardByCardCode(string CardCode, out BIGCardDB Card)
        {
            return GetFirstCard("CARDS.CARD_CODE=@CARD_CODE AND CARDS.VALID=1", out Card, new SqlParameter("@CARD_CODE", CardCode ?? ""));
        }

        public bool GetCardByUID(string CardUID, out BIGCardDB Card)
        {
            return GetFirstCard("CARDS.CARDUID=@CARDUID", out Card, new SqlParameter("@CARDUID", CardUID ?? ""));
        }

        /// <summary>
        /// The card of an access (a CARD_ENVIRONMENT row).
        /// </summary>
        public bool GetCardByIDCardEnvironment(int IDCardEnvironment, out BIGCardDB Card)
        {
            return GetFirstCard("CARDS.ID=(SELECT ID_CARD FROM CARD_ENVIRONMENT WHERE ID=@ID_CARD_ENVIRONMENT)", out Card, new SqlParameter("@ID_CARD_ENVIRONMENT", IDCardEnvironment));
        }

        /// <summary>
        /// Next CARD_IDENTIFICATION for the cards of this kind of the customer (highest + 1).
        /// </summary>
        public int GetNewCardIDByIDCustomer(int IDCustomer, Enum.CardKind CardKind)
        {
            SqlConnection cn = new SqlConnection(_connectionString);
            try
            {
                SqlCommand cmd = new SqlCommand("SELECT ISNULL(MAX(CARD_IDENTIFICATION),0)+1 FROM CARDS WHERE ID_CUSTOMER=@ID_CUSTOMER AND CARD_KIND=@CARD_KIND", cn);
                cmd.Parameters.AddWithValue("@ID_CUSTOMER", IDCustomer);
                cmd.Parameters.AddWithValue("@CARD_KIND", (int)CardKind);
                cn.Open();
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "GetNewCardIDByIDCustomer", ex.Message);
                return 1;
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
        }

        /// <summary>
        /// Card details (card, owner, reservation, MAC plant code and group, template) of the cards
        /// that match the WHERE clause, mapped with CardDetailData.
        /// </summary>
        public bool GetCardsDetailsByWhereClause(string Where, out List<BIGCardDetail> CardDetails)
        {
            CardDetails = new List<BIGCardDetail>();
            SqlConnection cn = new SqlConnection();
            SqlDataReader rd = null;
            string query = "SELECT CARDS.ID AS IDCARD, CARDS.ID_CUSTOMER AS IDCUSTOMERSTAFF, CARDS.CARD_NUMBER, CARDS.CARD_IDENTIFICATION, CARDS.CARD_TYPE, CARDS.VALID, CARDS.EXPIRATION_DATE, CARDS.[STATE], " +
                "CARDS.LOST, CARDS.BUS_WRITTEN, CARDS.MANUFACTURER_SYSTEM, CARDS.POS_KIND, CARDS.PRICE_PROFILE_INDEX, CARDS.CREDIT, CARDS.VALIDITY_START_DATE, CARDS.ID_CREATOR_USER, CARDS.CREATION_DATE, " +
                "MAC_PLANT_CODES.[DESCRIPTION] AS MACPLANTCOODE_DESCRIPTION, MAC_GROUPS.NAME AS MACGROUP_NAME, " +
                "CUSTOMERS_STAFF.SURNAME, CUSTOMERS_STAFF.NAME AS CUSTOMER_NAME, CUSTOMERS_STAFF.CITY, " +
                "ENVIRONMENT_CUSTOMERS.DATE_ARRIVAL, ENVIRONMENT_CUSTOMERS.DATE_DEPARTURE, ENVIRONMENT_CUSTOMERS.[STATE] AS RESERVATION_STATE, " +
                "ENVIRONMENT.DESCRIPTION_ENVIRONMENT, ENVIRONMENT.CUSTOM_DESCRIPTION AS CUSTOM_ENVIRONMENT_DESCRIPTION, ENVIRONMENT.N_ROOM, TEMPLATES.[DESCRIPTION] AS TEMPLATE " +
                "FROM CARDS " +
                "LEFT OUTER JOIN CUSTOMERS_STAFF ON CARDS.ID_CUSTOMER = CUSTOMERS_STAFF.ID " +
                "LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.ID = CARDS.ID_ENVIRONMENT_CUSTOMER " +
                "LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.ID = ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT " +
                "LEFT OUTER JOIN MAC_PLANT_CODES ON CARDS.ID_MAC_PLANT_CODE = MAC_PLANT_CODES.ID " +
                "LEFT OUTER JOIN MAC_GROUPS ON CARDS.ID_MAC_GROUP = MAC_GROUPS.ID " +
                "LEFT OUTER JOIN CARDS AS TEMPLATES ON CARDS.ID_TEMPLATE = TEMPLATES.ID " +
                (string.IsNullOrEmpty(Where) ? "" : "WHERE " + Where);
            try
            {
                cn.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand(query, cn);
                cn.Open();
                rd = cmd.ExecuteReader();
                while (rd.Read())
                    CardDetails.Add(CardDetailData(ref rd));
                return CardDetails.Count > 0;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "GetCardsDetailsByWhereClause WHERE='" + Where + "', exception: ", ex.Message);
                return false;
            }
            finally
            {
                if (rd != null && !rd.IsClosed) rd.Close();
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
        }

        /// <summary>
        /// True when a reservation of the room overlaps the period; NameCustomer then holds the
        /// names of the customers of the overlapping reservations (comma separated).
        /// Archived reservations do not count.
        /// </summary>
        public bool GetRoomBusyInPeriod(int IDEnvironment, DateTime StartDate, DateTime EndDate, out string NameCustomer)
        {
            NameCustomer = "";
            List<Classes.SelraLio> reservations;
            if (!GetReservationByWhereClause("ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT=" + IDEnvironment.ToString() +
                " AND ENVIRONMENT_CUSTOMERS.DATE_ARRIVAL<" + Conversion.DateTimeToSQL(EndDate) +
                " AND ENVIRONMENT_CUSTOMERS.DATE_DEPARTURE>" + Conversion.DateTimeToSQL(StartDate) +
                " AND ENVIRONMENT_CUSTOMERS.[STATE]<>'" + EnumToString.ReservationStateAsString(Enum.ReservationState.Archived) + "'", out reservations) || reservations.Count == 0)
                return false;
            List<string> names = new List<string>();
            foreach (Classes.SelraLio reservation in reservations)
            {
                BIGCustomerStaffDB customer;
                if (GetCustomerStaffByID(reservation.IDCustomer, out customer) && customer != null && !names.Contains(customer.ToString()))
                    names.Add(customer.ToString());
            }
            NameCustomer = string.Join(", ", names);
            return true;
        }

        /// <summary>
        /// Plant code of the card (see GetPlantCodeByCardID) as text. False, with
        /// MoreThanOnePlants set, when the card's environments belong to more than one plant.
        /// </summary>
        public bool CheckPlantCode(int CardID, out string PlantCode, out bool MoreThanOnePlants)
        {
            PlantCode = "";
            MoreThanOnePlants = false;
            int plantCode;
            if (GetPlantCodeByCardID(CardID, out plantCode))
            {
                PlantCode = plantCode.ToString();
                return true;
            }
            MoreThanOnePlants = ExecuteScalarRequest("SELECT COUNT(DISTINCT INSTANCEGUID) FROM ENVIRONMENT INNER JOIN CARD_ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT=ENVIRONMENT.ID AND CARD_ENVIRONMENT.ID_CARD=" + CardID.ToString(), 30) > 1;
            return false;
        }

        /// <summary>
        /// Instance and address of the device's address with the given property (see
        /// GetAddressByPropertyAndDeviceID).
        /// </summary>
        public bool GetInstanceGUIDAndAddressFromDeviceIDAndPropertyID(int IDDevice, string Property, out string InstanceGUID, out string Address, bool OnlyFromDataBank = true)
        {
            InstanceGUID = "";
            Address = "";
            BIGAddressDB address;
            if (!GetAddressByPropertyAndDeviceID(Property, IDDevice, out address, OnlyFromDataBank) || address == null) return false;
            InstanceGUID = address.InstanceGUID;
            Address = address.Address;
            return true;
        }

        /// <summary>
        /// Objects of a master function (MASTERFUNCTION_OBJECTS rows).
        /// </summary>
        public bool GetMasterFunctionObjectsByIDMasterFunction(int IDMasterFunction, out List<BIGMasterFunctionObjectDB> MasterFunctionObjects)
        {
            MasterFunctionObjects = new List<BIGMasterFunctionObjectDB>();
            SqlConnection cn = new SqlConnection();
            SqlDataReader rd = null;
            try
            {
                cn.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand("SELECT * FROM MASTERFUNCTION_OBJECTS WHERE ID_MASTERFUNCTION=@ID", cn);
                cmd.Parameters.AddWithValue("@ID", IDMasterFunction);
                cn.Open();
                rd = cmd.ExecuteReader();
                while (rd.Read())
                    MasterFunctionObjects.Add(MasterFunctionObjectData(ref rd));
                return MasterFunctionObjects.Count > 0;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "GetMasterFunctionObjectsByIDMasterFunction", ex.Message);
                return false;
            }
            finally
            {
                if (rd != null && !rd.IsClosed) rd.Close();
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
        }

        /// <summary>
        /// Every node under the given node, at any depth (GetChildTreeNodesByIDTreeNode level by
        /// level); with IncludeStartNode the node itself comes first.
        /// </summary>
        public bool GetAllChildTreeNodesByIDTreeNode(int IDTreeNode, string InstanceGUID, bool OnlyFromETS, bool AlsoVariable, out List<BIGTreeNodeDB> TreeNodes, bool IncludeStartNode)
        {
            TreeNodes = new List<BIGTreeNodeDB>();
            if (IncludeStartNode)
            {
                BIGTreeNodeDB start;
                if (GetTreeNodeByID(IDTreeNode, out start) && start != null) TreeNodes.Add(start);
            }
            Queue<int> parents = new Queue<int>();
            parents.Enqueue(IDTreeNode);
            while (parents.Count > 0)
            {
                List<BIGTreeNodeDB> children;
                if (GetChildTreeNodesByIDTreeNode(parents.Dequeue(), InstanceGUID, OnlyFromETS, AlsoVariable, out children) && children != null)
                    foreach (BIGTreeNodeDB child in children)
                    {
                        TreeNodes.Add(child);
                        parents.Enqueue(child.ID);
                    }
            }
            return TreeNodes.Count > 0;
        }

        #region readers
        public BIGCustomsXLSXDB CustomsXlsxData(ref SqlDataReader Reader)
        {
            BIGCustomsXLSXDB item = new BIGCustomsXLSXDB(_connectionString, traceActive);
            item.ID = Convert.ToInt32(Reader["ID"]);
            if (!Convert.IsDBNull(Reader["NAME"])) item.Name = Convert.ToString(Reader["NAME"]);
            if (!Convert.IsDBNull(Reader["DESCRIPTION"])) item.Description = Convert.ToString(Reader["DESCRIPTION"]);
            if (!Convert.IsDBNull(Reader["FILENAME"])) item.Filename = Convert.ToString(Reader["FILENAME"]);
            if (!Convert.IsDBNull(Reader["FILESIZE"])) item.Filesize = Convert.ToInt32(Reader["FILESIZE"]);
            if (!Convert.IsDBNull(Reader["FILECONTENT"])) item.Filecontent = (byte[])Reader["FILECONTENT"];
            if (!Convert.IsDBNull(Reader["VALIDITY_FROM"])) item.ValidityFrom = Convert.ToDateTime(Reader["VALIDITY_FROM"]);
            if (!Convert.IsDBNull(Reader["VALIDITY_TO"])) item.ValidityTo = Convert.ToDateTime(Reader["VALIDITY_TO"]);
            item.UpdatePreviousValues();
            return item;
        }

        public BIGCustomXLSXCellDB CustomXLSXCellData(ref SqlDataReader Reader)
        {
            BIGCustomXLSXCellDB item = new BIGCustomXLSXCellDB(_connectionString, traceActive);
            item.ID = Convert.ToInt32(Reader["ID"]);
            if (!Convert.IsDBNull(Reader["ID_CustomsXLSX"])) item.IDCustomXLSX = Convert.ToInt32(Reader["ID_CustomsXLSX"]);
            if (!Convert.IsDBNull(Reader["ID_DataProcess"])) item.IDDataProcess = Convert.ToInt32(Reader["ID_DataProcess"]);
            if (!Convert.IsDBNull(Reader["ID_Address"])) item.IDAddress = Convert.ToInt32(Reader["ID_Address"]);
            if (!Convert.IsDBNull(Reader["Column"])) item.Column = Convert.ToString(Reader["Column"]);
            if (!Convert.IsDBNull(Reader["FirstDayRow"])) item.FirstDayRow = Convert.ToUInt32(Reader["FirstDayRow"]);
            if (!Convert.IsDBNull(Reader["PreviousPeriodRow"])) item.PreviousPeriodRow = Convert.ToUInt32(Reader["PreviousPeriodRow"]);
            if (!Convert.IsDBNull(Reader["CompileOnlyLastMonthDay"])) item.CompileOnlyLastMonthDay = Convert.ToBoolean(Reader["CompileOnlyLastMonthDay"]);
            if (!Convert.IsDBNull(Reader["CompilePreviousPeriodRowFrom1"])) item.CompilePreviousPeriodRowFrom1 = Convert.ToBoolean(Reader["CompilePreviousPeriodRowFrom1"]);
            if (!Convert.IsDBNull(Reader["FillMissingDaysTo31CellText"])) item.FillMissingDaysTo31CellText = Convert.ToString(Reader["FillMissingDaysTo31CellText"]);
            if (!Convert.IsDBNull(Reader["FillMissingDaysValueCellText"])) item.FillMissingDaysValueCellText = Convert.ToString(Reader["FillMissingDaysValueCellText"]);
            if (!Convert.IsDBNull(Reader["CompileAlwaysPreviousPeriodRow"])) item.CompileAlwaysPreviousPeriodRow = Convert.ToBoolean(Reader["CompileAlwaysPreviousPeriodRow"]);
            if (!Convert.IsDBNull(Reader["IgnoreHourForRow"])) item.IgnoreHourForRow = Convert.ToBoolean(Reader["IgnoreHourForRow"]);
            if (!Convert.IsDBNull(Reader["USERNAME"])) item.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            if (!Convert.IsDBNull(Reader["TIMESTAMP"])) item.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"]);
            item.UpdatePreviousValues();
            return item;
        }

        public BIGCustomInterfaceFolderDB CustomInterfaceFolderData(ref SqlDataReader Reader)
        {
            BIGCustomInterfaceFolderDB item = new BIGCustomInterfaceFolderDB(ref _bigLogger, _connectionString, traceActive);
            item.ID = Convert.ToInt32(Reader["ID"]);
            if (!Convert.IsDBNull(Reader["NAME"])) item.Name = Convert.ToString(Reader["NAME"]);
            item.ParentFolder = Convert.IsDBNull(Reader["ID_PARENT"]) ? -1 : Convert.ToInt32(Reader["ID_PARENT"]);
            if (!Convert.IsDBNull(Reader["USERNAME"])) item.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            if (!Convert.IsDBNull(Reader["TIMESTAMP"])) item.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], Static.BIG.ITCultureInfo());
            item.CustomInterfaceCount = ExecuteScalarRequest("SELECT COUNT(*) FROM CUSTOM_INTERFACE WHERE ID_FOLDER=" + item.ID.ToString(), 30);
            item.UpdatePreviousValues();
            return item;
        }
        #endregion
    }
}
