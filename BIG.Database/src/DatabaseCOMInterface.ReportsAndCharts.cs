/*
 * Exposes database operations to a COM client as thin wrappers around the bigQuery object. Most
 * wrappers return false, 0, null or GenericError when bigQuery is null, and string arguments
 * usually pass through DelphiValueToString first. Date strings also go through
 * GetDateTimeWelbeRiaFormat. Lists follow one cursor pattern: a Load or Generate method fills a
 * private list field, Count and Get(Index) read it, and Clear empties the list and sets it to
 * null. GetXByID looks in the loaded list first and falls back to a database lookup. The class
 * therefore holds state between calls, so a caller must load a list before reading it.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIG.Database {
    #region DatabaseCOMInterface
    public partial class DatabaseCOMInterface : IDatabaseCOMInterface {

        #region Methods
        /// <summary>
        /// The &amp;&amp; short-circuit returns false without calling the query when bigQuery is
        /// null. CustomerStaff is passed by ref, so whatever the query sets on it reaches the
        /// caller.
        /// </summary>
        public bool AccessControl_LockCustomerStaff(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCustomerStaffDB CustomerStaff) {
            return bigQuery != null && bigQuery.AccessControl_LockCustomerStaff(ref BIGServer, Static.Conversion.DelphiValueToString(Username), Static.Conversion.DelphiValueToString(WorkStation), ref CustomerStaff);
        }
        /// <summary>
        /// This overload identifies the staff member only by CustomerStaffID, so no staff object
        /// comes back. The overload below passes the object by ref.
        /// </summary>
        public bool AccessControl_UnLockCustomerStaff(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int CustomerStaffID) {
            return bigQuery != null && bigQuery.AccessControl_UnLockCustomerStaff(ref BIGServer, Static.Conversion.DelphiValueToString(Username), Static.Conversion.DelphiValueToString(WorkStation), CustomerStaffID);
        }
        public bool AccessControl_UnLockCustomerStaff(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCustomerStaffDB CustomerStaff) {
            return bigQuery != null && bigQuery.AccessControl_UnLockCustomerStaff(ref BIGServer, Static.Conversion.DelphiValueToString(Username), Static.Conversion.DelphiValueToString(WorkStation), ref CustomerStaff);
        }
        /// <summary>
        /// Loads the card with GetCardByIDCard and hands it to the ref overload. The result is
        /// false when bigQuery is null or no card with IDCard is found.
        /// </summary>
        public bool AccessControl_SetTemplateToCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int IDTemplateCard, int IDCard) {
            if (bigQuery != null) {
                BIGCardDB Card = null;

                if (bigQuery.GetCardByIDCard(IDCard, out Card)){
                    return AccessControl_SetTemplateToCard(ref BIGServer, Static.Conversion.DelphiValueToString(Username), Static.Conversion.DelphiValueToString(WorkStation), IDTemplateCard, ref Card);
                }
            }
            return false;
        }
        /**
         * Update only Access, not others card parameters from DB because Access are not saved in General settings (instead of others parameters)
         */
        public bool AccessControl_SetTemplateToCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int IDTemplateCard, ref BIGCardDB Card) {
            // ACException and AccessControlList are filled by the query, but only the bool is
            // passed back, so callers never see them.
            if (bigQuery != null) {
                // Casting 0 gives the enum's zero value, which keeps the variable assigned before
                // the out call.
                Static.Enum.AccessControlException ACException = (Static.Enum.AccessControlException)0;
                List<string> AccessControlList = new List<string>();
                bool retVal = bigQuery.AccessControl_SetTemplateToCard(ref BIGServer, Static.Conversion.DelphiValueToString(Username), Static.Conversion.DelphiValueToString(WorkStation), IDTemplateCard, ref Card, out ACException, ref AccessControlList);
                // Keeps the cached card list in step with the card the query just updated. This
                // step runs whatever retVal is, and it is skipped only when listCard is null or
                // empty. Example: if listCard holds IDs 5, 9 and 12 and Card.ID is 9, index 1 is
                // replaced. If Card.ID is 7, FindIndex returns -1 and the list is unchanged.
                if (listCard != null && listCard.Count > 0) {


                    // The ID is copied into a local because C# does not allow a lambda to capture
                    // a ref parameter such as Card.
                    int IDCard = Card.ID;
                    int index = listCard.FindIndex(card => card.ID == IDCard);
                    if (index > -1) {
                        listCard[index] = Card;
                    }
                }
                return retVal;
            }
            return false;
        }

        /// <summary>
        /// IDTemplateCard is looked up as a card ID, so the template is itself a card row. The
        /// result is false if that card is not found.
        /// </summary>
        public bool AccessControl_ApplyTemplateToCards(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int IDTemplateCard) {
            if (bigQuery != null) {
                BIGCardDB Card = null;

                if (bigQuery.GetCardByIDCard(IDTemplateCard, out Card)) {
                    return AccessControl_ApplyTemplateToCards(ref BIGServer, Static.Conversion.DelphiValueToString(Username), Static.Conversion.DelphiValueToString(WorkStation), ref Card);
                }
            }
            return false;
        }
        public bool AccessControl_ApplyTemplateToCards(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCardDB TemplateCard) {
            if (bigQuery != null) {
                Static.Enum.AccessControlException ACException = (Static.Enum.AccessControlException)0;
                List<string> AccessControlList = new List<string>();
                // This overload forwards Username and WorkStation as received, without
                // DelphiValueToString. Called through the by-ID overload, they have already been
                // converted there. ACException and AccessControlList are discarded.
                return bigQuery.AccessControl_ApplyTemplateToCards(ref BIGServer, Username, WorkStation, ref TemplateCard, out ACException, ref AccessControlList); ;
            }
            return false;
        }

        /// <summary>
        /// CloneAccessBetweenCard receives a fresh list and a literal false as its last argument,
        /// and only its bool result is returned.
        /// </summary>
        public bool AccessControl_CloneAccessbetweenCard(BIGCardDB CardSource, BIGCardDB CardDestination, string CurrentUsernameEdit, ref BIGServer3.BIGServer bigsrv3) {
            if (bigQuery != null) {
                List<string> AccessControlList = new List<string>();
                return bigQuery.CloneAccessBetweenCard(CardSource, CardDestination, CurrentUsernameEdit, ref bigsrv3, ref AccessControlList, false);
            }
            return false;
        }
        /// <summary>
        /// Out parameters must be assigned on every path, so the null-bigQuery path sets
        /// ErrorMessage to empty before returning GenericError.
        /// </summary>
        public Static.Enum.CardWriteResult WriteCardWithGateway(ref BIGServer3.BIGServer bigSrv3, string InstanceGUIDGateway, Static.Enum.ManufacturerSystem ManufacturerSystemCardProgrammer, int CardID, int MACID, out string ErrorMessage) {
            if (bigQuery != null) {
                return bigQuery.WriteCardWithGateway(ref bigSrv3, InstanceGUIDGateway, ManufacturerSystemCardProgrammer, CardID, MACID, out ErrorMessage);
            }
            ErrorMessage = "";
            return Static.Enum.CardWriteResult.GenericError;
        }
        /// <summary>
        /// When bigQuery is null, every out value gets a neutral default (empty strings and IDCard
        /// 0) and the result is GenericError.
        /// </summary>
        public Static.Enum.CardWriteResult ReadCardWithGateway(ref BIGServer3.BIGServer bigSrv3, string Language, string InstanceGUIDGateway, Static.Enum.ManufacturerSystem ManufacturerSystemCardProgrammer, int MACID, out string ErrorMessage, out string InfoReaded, out int IDCard) {
            if (bigQuery != null) {
                return bigQuery.ReadCardWithGateway(ref bigSrv3, Language, InstanceGUIDGateway, ManufacturerSystemCardProgrammer, MACID, out ErrorMessage, out InfoReaded, out IDCard);
            }
            ErrorMessage = "";
            InfoReaded = "";
            IDCard = 0;
            return Static.Enum.CardWriteResult.GenericError;
        }

        public bool AccessControl_ApplyGroupToCards(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCustomerStaffDB Group, out int NCreatedCards, out int NUpdatedCards) {
            // The counters are zeroed first because the short-circuit below may skip the call, and
            // out parameters must still hold a value. A caller sees 0 and 0 when bigQuery is null.
            NCreatedCards = 0;
            NUpdatedCards = 0;
            return bigQuery != null && bigQuery.AccessControl_ApplyGroupToCards(ref BIGServer, Username, WorkStation, ref Group, out NCreatedCards, out NUpdatedCards);
        }

        public bool AccessControl_CreateNewCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, BIGCustomerStaffDB Owner, SelraLio Reservation, out BIGCardDB NewCard, out Static.Enum.AccessControlException ACException, Static.Enum.CardKind CardKind = 0) {
            // ACException is set before the null check so it is assigned on both paths. CardKind
            // defaults to the enum's zero value and is forwarded unchanged.
            ACException = (Static.Enum.AccessControlException)0;
            if (bigQuery != null) {
                return bigQuery.AccessControl_CreateNewCard(ref BIGServer, Static.Conversion.DelphiValueToString(Username), Static.Conversion.DelphiValueToString(WorkStation), Owner, Reservation, out NewCard, out ACException, CardKind);
            }
            NewCard = null;
            return false;
        }
        /// <summary>
        /// Takes plain owner and reservation IDs instead of objects. When bigQuery is null, NewCard
        /// is null and the result is false.
        /// </summary>
        public bool AccessControl_CreateNewCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int IDOwner, int IDReservation, out BIGCardDB NewCard) {
            if (bigQuery != null) {
                return bigQuery.AccessControl_CreateNewCard(ref BIGServer, Static.Conversion.DelphiValueToString(Username), Static.Conversion.DelphiValueToString(WorkStation), IDOwner, IDReservation, out NewCard);
            }
            NewCard = null;
            return false;
        }
        public bool AccessControl_CreateNewCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, BIGCustomerStaffDB Owner, SelraLio Reservation, out BIGCardDB NewCard) {
            if (bigQuery != null) {
                // Passes 0 as the card kind, so this call matches the first overload with its
                // default, minus the ACException output.
                return bigQuery.AccessControl_CreateNewCard(ref BIGServer, Static.Conversion.DelphiValueToString(Username), Static.Conversion.DelphiValueToString(WorkStation), Owner, Reservation, out NewCard, 0);
            }
            NewCard = null;
            return false;
        }

        #region BIGReportDB
        /// <summary>
        /// Clears first, so a skipped or failed load leaves listReport null rather than holding the
        /// previous reports.
        /// </summary>
        public bool LoadReports() {
            ClearReportList();
            return bigQuery != null && bigQuery.GetBIGReportsByWhereClause("", out listReport);
        }
        /// <summary>
        /// Returns 0 before any load and after ClearReportList, because the list is then null.
        /// </summary>
        public int ReportCount() {
            if (listReport != null) {
                return listReport.Count;
            }
            return 0;
        }
        public BIGReportDB GetReport(int Index) {
            // An Index at or past Count returns null instead of throwing.
            if (listReport != null && Index < listReport.Count) {
                return listReport[Index];
            }
            return null;
        }
        /// <summary>
        /// Searches the loaded list first. On a miss, or when nothing is loaded, it queries the
        /// database by ID. A fetched report is returned but not added to listReport.
        /// </summary>
        public BIGReportDB GetReportByID(int ID) {
            BIGReportDB retVal = null;
            if (listReport != null) {
                int index = listReport.FindIndex(report => report.ID == ID);
                if (index > -1) {
                    retVal = listReport[index];
                }
            }
            if (retVal == null) {
                bigQuery.GetBIGReportByID(ID, out retVal);
            }
            return retVal;
        }
        public void ClearReportList() {
            // The reference is set to null after clearing, so ReportCount returns 0 and GetReport
            // returns null until the next LoadReports.
            if (listReport != null) {
                listReport.Clear();
                listReport = null;
            }
        }

        public BIGReportDB GetNewReport() {
            // Builds an unsaved report bound to bigQuery's connection string and trace flag.
            // bigLogger is passed by ref, so the new object shares the logger.
            return new BIGReportDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        #endregion
        #region ReportBIGLogicsRelation
        public bool LoadBIGLogicsByReportID(int IDReport) {
            // Despite its name, WhereClause holds a full SELECT. It returns each logic's ID and
            // description as ID and NAME, linked to the report through system-defined
            // notifications with ObjectKind Logic. Example: IDReport 7 ends the query with
            // "[ID_Report]=7 AND [ObjectKind]=" followed by the integer value of Logic.
            string WhereClause = "SELECT [ObjectID] AS ID, [BIGLOGICS].[DESCRIPTION] AS NAME FROM [NOTIFICATION_RELATIONS] " +
                "INNER JOIN [NOTIFICATIONS] ON [NOTIFICATIONS].[ID]=[NOTIFICATION_RELATIONS].[ID_Notification] " +
                "INNER JOIN [BIGLOGICS] ON [BIGLOGICS].[ID]=[NOTIFICATION_RELATIONS].[ObjectID] " +
                "WHERE [NOTIFICATIONS].[SystemDefined]=1 AND [NOTIFICATIONS].[ID_Report]=" + IDReport.ToString() + " AND [ObjectKind]=" + ((int)Static.Enum.NotificationObjectKind.Logic).ToString() + ";";
            // The result replaces listGenericItems wholesale, so ReportLogicsCount and
            // GetReportLogic read what this query returned.
            listGenericItems = bigQuery.WWW_GetGenericItems(WhereClause);
            // Returns true whatever the query yields. Callers learn the outcome from
            // ReportLogicsCount.
            return true;
        }
        public int ReportLogicsCount() {
            if (listGenericItems != null) {
                return listGenericItems.Count;
            }
            return 0;
        }
        /// <summary>
        /// Reads the same listGenericItems that LoadBIGLogicsByReportID fills. An Index past the
        /// end gives null.
        /// </summary>
        public BIG.Database.Classes.Web.BIGGenericItem GetReportLogic(int Index) {
            if (listGenericItems != null && Index < listGenericItems.Count) {
                return listGenericItems[Index];
            }
            return null;
        }
        /// <summary>
        /// The logics live in the generic items list, so clearing goes through
        /// ClearGenericItemsList rather than a list of its own.
        /// </summary>
        public void ClearReportLogicList() {
            ClearGenericItemsList();
        }
        public bool IsBIGLogicRelatedWithReport(int IDLogic, int IDReport) {
            // Counts relation rows linking the logic to the report through a system-defined
            // notification. Any count above zero means related, so duplicate rows still give true.
            return (Convert.ToInt32(bigQuery.GetScalarRequestValue("SELECT COUNT([NOTIFICATION_RELATIONS].ID) FROM [NOTIFICATION_RELATIONS] " +
                "INNER JOIN [NOTIFICATIONS] ON [NOTIFICATIONS].[ID]=[NOTIFICATION_RELATIONS].[ID_Notification] " +
                "WHERE [NOTIFICATIONS].[SystemDefined]=1 AND [NOTIFICATIONS].[ID_Report]=" + IDReport.ToString() + " AND [ObjectKind]=" + ((int)Static.Enum.NotificationObjectKind.Logic).ToString() + " AND [ObjectID]=" + IDLogic + ";"))) > 0;
        }
        #endregion

        #region BIGReportColumnDB
        public bool LoadReportColumnsByIDReport(int IDReport) {
            ClearReportColumnList();
            // The filter is built as text. Example: IDReport 12 gives "ID_REPORT=12". The list is
            // cleared first, so a failed load leaves it null.
            return bigQuery != null && bigQuery.GetBIGReportColumnsByWhereClause("ID_REPORT=" + IDReport.ToString(), out listReportColumn);
        }
        public int ReportColumnCount() {
            if (listReportColumn != null) {
                return listReportColumn.Count;
            }
            return 0;
        }
        /// <summary>
        /// Valid only after LoadReportColumnsByIDReport. An Index past the end returns null.
        /// </summary>
        public BIGReportColumnDB GetReportColumn(int Index) {
            if (listReportColumn != null && Index < listReportColumn.Count) {
                return listReportColumn[Index];
            }
            return null;
        }
        /// <summary>
        /// Same cache-then-database lookup as GetReportByID: the loaded columns are searched first,
        /// and a miss queries by ID without caching the result.
        /// </summary>
        public BIGReportColumnDB GetReportColumnByID(int ID) {
            BIGReportColumnDB retVal = null;
            if (listReportColumn != null) {
                int index = listReportColumn.FindIndex(report => report.ID == ID);
                if (index > -1) {
                    retVal = listReportColumn[index];
                }
            }
            if (retVal == null) {
                bigQuery.GetBIGReportColumnByID(ID, out retVal);
            }
            return retVal;
        }
        /// <summary>
        /// Setting the field to null, not just emptying it, is what makes ReportColumnCount return
        /// 0.
        /// </summary>
        public void ClearReportColumnList() {
            if (listReportColumn != null) {
                listReportColumn.Clear();
                listReportColumn = null;
            }
        }

        public BIGReportColumnDB GetNewReportColumn() {
            // A new column shares the logger, connection string and trace flag of bigQuery.
            // Nothing is written to the database here.
            return new BIGReportColumnDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }
        #endregion

        /// <summary>
        /// Both dates arrive from the COM client as strings and go through DelphiValueToString,
        /// then GetDateTimeWelbeRiaFormat. The result replaces listReportRows, which is read with
        /// ReportRowsCount and GetReportRow.
        /// </summary>
        public bool GenerateReport(int ID, string FromDatetime, string ToDatetime) {
            // Unlike the Load methods, nothing clears listReportRows first, so when bigQuery is
            // null the previous rows stay readable.
            return bigQuery != null && bigQuery.GenerateReport(ID, Static.BIG.GetDateTimeWelbeRiaFormat(Static.Conversion.DelphiValueToString(FromDatetime)), Static.BIG.GetDateTimeWelbeRiaFormat(Static.Conversion.DelphiValueToString(ToDatetime)), out listReportRows);
        }
        public bool GenerateCustomXSLX(int ID, int Year, int Month, int FromDay, int ToDay, string DestintionFullFileName, out string ExceptionMessage) {
            // ExceptionMessage is preset to empty so it is assigned when bigQuery is null and the
            // call is skipped.
            ExceptionMessage = "";
            return bigQuery != null && bigQuery.GenerateCustomXSLX(ID, Year, Month, FromDay, ToDay, DestintionFullFileName, out ExceptionMessage);
        }
        /// <summary>
        /// Only this method and GenerateReport change listReportRows, so rows from one report stay
        /// until either runs.
        /// </summary>
        public void ClearReportRowsList() {
            if (listReportRows != null) {
                listReportRows.Clear();
                listReportRows = null;
            }
        }
        public int ReportRowsCount() {
            if (listReportRows != null) {
                return listReportRows.Count;
            }
            return 0;
        }
        /// <summary>
        /// Rows come back as plain strings. An Index past the end gives null.
        /// </summary>
        public string GetReportRow(int Index) {
            if (listReportRows != null && Index < listReportRows.Count) {
                return listReportRows[Index];
            }
            return null;
        }

        /// <summary>
        /// All logic IDs go to the query as one converted string together with the report ID.
        /// </summary>
        public void SaveReportLogicsRelation(string LogicIDs, int IDReport) {
            if (bigQuery != null) {
                bigQuery.SaveReportLogicsRelation(Static.Conversion.DelphiValueToString(LogicIDs), IDReport);
            }
        }
        /// <summary>
        /// Takes the same single-string form of logic IDs as SaveReportLogicsRelation.
        /// </summary>
        public void RemoveReportLogicsRelation(string LogicIDs, int IDReport) {
            if (bigQuery != null) {
                bigQuery.RemoveReportLogicsRelation(Static.Conversion.DelphiValueToString(LogicIDs), IDReport);
            }
        }

        public bool ExportPresenceForCustomerInPeriod(string CustomerName, string NRoom, string FromDatetime, string ToDatetime, string DestintionFullPath) {
            // Only the two dates are converted. CustomerName and NRoom are forwarded as received,
            // without DelphiValueToString.
            return bigQuery != null && bigQuery.ExportPresenceForCustomerInPeriod(CustomerName, NRoom, Static.BIG.GetDateTimeWelbeRiaFormat(Static.Conversion.DelphiValueToString(FromDatetime)), Static.BIG.GetDateTimeWelbeRiaFormat(Static.Conversion.DelphiValueToString(ToDatetime)), DestintionFullPath);
        }

        public bool ElaboratePeriodEnergy(string FilePath, string InstanceGUIDAddresses, string StartDate, string EndDate, Static.Enum.Time_UM Granularity, out string Error) {
            Error = "";
            if (bigQuery != null) {
                // Splits the addresses on '$'. Example: "a$b" gives ["a","b"], an input without
                // '$' gives one element, and an empty string gives one empty element. Error is
                // preset to empty so it is assigned on the null path.
                string[] InstanceGUIDList = InstanceGUIDAddresses.Split('$');
                return bigQuery.ElaboratePeriodEnergyOnFile(FilePath, InstanceGUIDList, Static.BIG.GetDateTimeWelbeRiaFormat(Static.Conversion.DelphiValueToString(StartDate)), Static.BIG.GetDateTimeWelbeRiaFormat(Static.Conversion.DelphiValueToString(EndDate)), Granularity, out Error);
            }
            return false;
        }
        #region BIGChartDB

        /// <summary>
        /// Mirrors LoadReports: it clears the chart list and fills it through the out argument.
        /// </summary>
        public bool LoadCharts() {
            ClearChartList();
            return bigQuery != null && bigQuery.GetBIGChartsByWhereClause("", out listChart);
        }

        /// <summary>
        /// Returns 0 both before loading and after ClearChartList.
        /// </summary>
        public int ChartCount() {
            if (listChart != null) {
                return listChart.Count;
            }
            return 0;
        }

        /// <summary>
        /// An Index at or past ChartCount returns null.
        /// </summary>
        public BIGChartDB GetChart(int Index) {
            if (listChart != null && Index < listChart.Count) {
                return listChart[Index];
            }
            return null;
        }

        /// <summary>
        /// Checks loaded charts first, then the database. A chart fetched by ID is not added to
        /// listChart.
        /// </summary>
        public BIGChartDB GetChartByID(int ID) {
            BIGChartDB retVal = null;
            if (listChart != null) {
                int index = listChart.FindIndex(graph => graph.ID == ID);
                if (index > -1) {
                    retVal = listChart[index];
                }
            }
            if (retVal == null) {
                bigQuery.GetBIGChartByID(ID, out retVal);
            }
            return retVal;
        }

        /// <summary>
        /// Nulling the field keeps ChartCount and GetChart consistent: 0 and null until the next
        /// LoadCharts.
        /// </summary>
        public void ClearChartList() {
            if (listChart != null) {
                listChart.Clear();
                listChart = null;
            }
        }

        public BIGChartDB GetNewChart() {
            // Creates an unsaved chart sharing bigQuery's connection settings and the logger held
            // by reference.
            return new BIGChartDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        #endregion

        #region BIGChartSerieDB

        public bool LoadChartSeriesByIDChart(int IDChart) {
            ClearChartSerieList();
            // The filter text is "ID_CHART=" followed by the ID, so IDChart 4 gives "ID_CHART=4".
            return bigQuery != null && bigQuery.GetBIGChartSeriesByWhereClause("ID_CHART=" + IDChart.ToString(), out listChartSerie);
        }

        /// <summary>
        /// Reads the list filled by LoadChartSeriesByIDChart and gives 0 when none is loaded.
        /// </summary>
        public int ChartSerieCount() {
            if (listChartSerie != null) {
                return listChartSerie.Count;
            }
            return 0;
        }

        /// <summary>
        /// An Index past the end gives null.
        /// </summary>
        public BIGChartSerieDB GetChartSerie(int Index) {
            if (listChartSerie != null && Index < listChartSerie.Count) {
                return listChartSerie[Index];
            }
            return null;
        }

        /// <summary>
        /// The loaded series are searched first, with a database lookup on a miss.
        /// </summary>
        public BIGChartSerieDB GetChartSerieByID(int ID) {
            BIGChartSerieDB retVal = null;
            if (listChartSerie != null) {
                int index = listChartSerie.FindIndex(graphSerie => graphSerie.ID == ID);
                if (index > -1) {
                    retVal = listChartSerie[index];
                }
            }
            if (retVal == null) {
                bigQuery.GetBIGChartSerieByID(ID, out retVal);
            }
            return retVal;
        }

        /// <summary>
        /// After this call ChartSerieCount is 0 until the next load.
        /// </summary>
        public void ClearChartSerieList() {
            if (listChartSerie != null) {
                listChartSerie.Clear();
                listChartSerie = null;
            }
        }

        public BIGChartSerieDB GetNewChartSerie() {
            // Creates an unsaved series on bigQuery's connection.
            return new BIGChartSerieDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }
        public bool GenerateChartForEnergyPeriods(Static.Enum.Time_UM Granularity, string Username) {
            // Forwards Granularity and Username unchanged and returns the query's bool. It is
            // false when bigQuery is null.
            return bigQuery != null && bigQuery.GenerateChartForEnergyPeriods(Granularity, Username);
        }
        public bool GenerateChartSerieValues(string Address, string InstanceGUID, string FromDatetime, string ToDatetime, string DateTimeExcluded, Static.Enum.ChartSerieKind ChartSerieKind) {
            // Clears previous values first, so a failed generation leaves none. DateTimeExcluded
            // goes only through DelphiValueToString, not the date formatting applied to the range
            // bounds.
            ClearChartSerieValuesList();
            return bigQuery != null && bigQuery.GenerateChartSerie(Address, InstanceGUID, Static.BIG.GetDateTimeWelbeRiaFormat(Static.Conversion.DelphiValueToString(FromDatetime)), Static.BIG.GetDateTimeWelbeRiaFormat(Static.Conversion.DelphiValueToString(ToDatetime)), Static.Conversion.DelphiValueToString(DateTimeExcluded), out listChartSerieValue, ChartSerieKind);
        }
        public bool GenerateChartSerieValues(int ID_DataProcess, string FromDatetime, string ToDatetime) {
            // Fills the same listChartSerieValue as the address-based overload, keyed instead by a
            // data process ID. The later call's values replace the earlier one's.
            ClearChartSerieValuesList();
            return bigQuery != null && bigQuery.GenerateChartSerie(ID_DataProcess, Static.BIG.GetDateTimeWelbeRiaFormat(Static.Conversion.DelphiValueToString(FromDatetime)), Static.BIG.GetDateTimeWelbeRiaFormat(Static.Conversion.DelphiValueToString(ToDatetime)), out listChartSerieValue);
        }
        /// <summary>
        /// Both GenerateChartSerieValues overloads call this first.
        /// </summary>
        public void ClearChartSerieValuesList() {
            if (listChartSerieValue != null) {
                listChartSerieValue.Clear();
                listChartSerieValue = null;
            }
        }
        /// <summary>
        /// Returns 0 when nothing was generated.
        /// </summary>
        public int ChartSerieValuesCount() {
            if (listChartSerieValue != null) {
                return listChartSerieValue.Count;
            }
            return 0;
        }
        /// <summary>
        /// An Index past the end returns null.
        /// </summary>
        public BIGChartSerieValue GetChartSerieValue(int Index) {
            if (listChartSerieValue != null && Index < listChartSerieValue.Count) {
                return listChartSerieValue[Index];
            }
            return null;
        }
        #endregion

        #region BIGChartFolderDB
        public bool LoadChartFolders() {
            ClearChartFolderList();
            // Uses GetChartFolder with no filter argument, unlike the where-clause loads above.
            return bigQuery != null && bigQuery.GetChartFolder(out listChartFolder);
        }

        /// <summary>
        /// Returns 0 before loading and after ClearChartFolderList.
        /// </summary>
        public int ChartFolderCount() {
            if (listChartFolder != null) {
                return listChartFolder.Count;
            }
            return 0;
        }

        /// <summary>
        /// An Index past the end returns null.
        /// </summary>
        public BIGChartFolderDB GetChartFolder(int Index) {
            if (listChartFolder != null && Index < listChartFolder.Count) {
                return listChartFolder[Index];
            }
            return null;
        }

        /// <summary>
        /// Looks in the loaded folders first, then in the database.
        /// </summary>
        public BIGChartFolderDB GetChartFolderByID(int ID) {
            BIGChartFolderDB retVal = null;
            if (listChartFolder != null) {
                int index = listChartFolder.FindIndex(folder => folder.ID == ID);
                if (index > -1) {
                    retVal = listChartFolder[index];
                }
            }
            if (retVal == null) {
                bigQuery.GetChartFolderByID(ID, out retVal);
            }
            return retVal;
        }

        /// <summary>
        /// Nulling the list resets ChartFolderCount to 0.
        /// </summary>
        public void ClearChartFolderList() {
            if (listChartFolder != null) {
                listChartFolder.Clear();
                listChartFolder = null;
            }
        }

        public BIGChartFolderDB GetNewChartFolder() {
            // Creates a new folder object on bigQuery's connection and logger.
            return new BIGChartFolderDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }
        #endregion

        #region TimeSlot
        public void CheckTimeSlotAll() {
            // A default of -1 stands for the missing TimeSlot1Always setting, and only then are
            // rows created. The method inserts a daily slot from 00:00:00 to 23:59:59 with all
            // seven day flags set, then a default TIME_SLOTS row named ALL pointing to it. Finally
            // it saves the new ID in the setting, so later calls find it and skip.
            if (Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "TimeSlot1Always", "VALUE", -1, false) == -1) {
                //insert in table
                bigQuery.ExecuteNonQueryRequest("INSERT INTO [1_TIME_SLOTS](START_TIME, END_TIME,  ACTIVE_DAY_0, ACTIVE_DAY_1, ACTIVE_DAY_2, ACTIVE_DAY_3, ACTIVE_DAY_4, ACTIVE_DAY_5, ACTIVE_DAY_6, POSITIVE, START_DAY, END_DAY, USERNAME, timestamp) VALUES(" + Static.Conversion.DateTimeToSQL(new DateTime(1900, 1, 1, 0, 0, 0)) + "," + Static.Conversion.DateTimeToSQL(new DateTime(1900, 1, 1, 23, 59, 59)) + ", 1,1,1,1,1,1,1,1,0,0,'SYSTEM',getdate() )", 30);
                // MAX(ID) read just after the insert is taken as the new slot's ID. The next
                // insert links to it, so the two inserts must run in this order.
                int IDTimeSlot1 = bigQuery.ExecuteScalarRequest("SELECT MAX(ID) FROM [1_TIME_SLOTS]", 30);
                // The earlier value list runs ACTIVE_DAY_0 to ACTIVE_DAY_6 as 1, POSITIVE as 1,
                // and START_DAY and END_DAY as 0.
                bigQuery.ExecuteNonQueryRequest("SET NOCOUNT ON; INSERT INTO TIME_SLOTS (NAME, KIND, IS_DEFAULT, ID_1TIMESLOT_1, username, timestamp) " +
                    " VALUES ('ALL', 0, 1,  " + IDTimeSlot1 + ",'system',getdate())", 30);
                int IDTimeSlot = bigQuery.ExecuteScalarRequest("SELECT MAX(ID) FROM TIME_SLOTS", 30);
                // Writing the setting last marks the work as done. Without it, every call would
                // insert another pair of rows.
                Static.DB.SetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "TimeSlot1Always", "VALUE", IDTimeSlot.ToString());
            }
        }

        #endregion
        #endregion

        #region Empty DB

        public bool LoadEmptyDBQueries() {
            ClearEmptyDBQueriesList();
            // Clears first, then fills listEmptyDBQueries with query texts from GetClearDBQueries.
            return bigQuery != null && bigQuery.GetClearDBQueries(out listEmptyDBQueries);
        }
        public int EmptyDBQueriesCount() {
            if (listEmptyDBQueries != null) {
                return listEmptyDBQueries.Count;
            }
            return 0;
        }
        /// <summary>
        /// Returns the stored query text, or null past the end.
        /// </summary>
        public string GetEmptyDBQuery(int Index) {
            if (listEmptyDBQueries != null && Index < listEmptyDBQueries.Count) {
                return listEmptyDBQueries[Index];
            }
            return null;
        }
        public bool ExecuteEmptyDBQuery(int Index) {
            // Runs one stored query with a 30-second timeout. It returns false when the list is
            // not loaded, the Index is out of range or bigQuery is null. A caller steps through
            // indexes 0 to EmptyDBQueriesCount()-1.
            return listEmptyDBQueries != null && Index < listEmptyDBQueries.Count && bigQuery != null && bigQuery.ExecuteNonQueryRequest(listEmptyDBQueries[Index], 30);
        }
        public void ClearEmptyDBQueriesList() {
            if (listEmptyDBQueries != null) {
                listEmptyDBQueries.Clear();
                listEmptyDBQueries = null;
            }
        }

        #endregion

        #region CustomInterface
        public bool ResetZIndexInCustomInterfaces() {
            // Returns the query's bool, or false when bigQuery is null.
            return bigQuery != null && bigQuery.ResetZIndexInCustomInterfaces();
        }

        public int ExistCustomInterfacesInDB() {
            int retVal = 0;

            if (bigQuery != null) {
                // Returns the component row count, or 0 when bigQuery is null.
                return Convert.ToInt32(bigQuery.GetScalarRequestValue("SELECT COUNT(*) FROM CUSTOM_INTERFACE_COMPONENTS"));
            }
            return retVal;
        }

        public bool UpdateDB() {
            bool retVal = false;
            if (bigQuery != null) {
                // Returns the query's result directly. retVal only serves the null-bigQuery path.
                return bigQuery.UpdateDB();
            }
            return retVal;
        }
        public bool UpdateDBCustomInterface() {
            // Runs the update-only migration, while UpdateDBCustomInterfaceComplete runs the full
            // one.
            return bigQuery != null && bigQuery.UpdateDB_CustomInterfaceMigrationOnlyUpdateDB();
        }

        public bool UpdateDBCustomInterfaceComplete(string IDSCustomInterface) {
            // Passes false and the IDs string straight to the full migration call.
            return bigQuery != null && bigQuery.UpdateDB_CustomInterfaceMigration(false, IDSCustomInterface);
        }

        public bool LoadCustomInterfacesSimple(int IDUser, bool AlsoVirtual) {
            ClearCustomInterfacesSimpleList();
            if (bigQuery != null) {
                // Returns true only when at least one interface came back. An empty result still
                // leaves a non-null empty list, so the count is 0.
                listCustomInterfacesSimple = bigQuery.GetCustomInterfaces(IDUser, AlsoVirtual);
                return listCustomInterfacesSimple.Count > 0;
            }
            return false;
        }
        public bool LoadAllCustomInterfacesSimple(int IDUser) {
            ClearCustomInterfacesSimpleList();
            if (bigQuery != null) {
                // Same as LoadCustomInterfacesSimple with AlsoVirtual fixed to true.
                listCustomInterfacesSimple = bigQuery.GetCustomInterfaces(IDUser, true);
                return listCustomInterfacesSimple.Count > 0;
            }
            return false;
        }
        public bool LoadCustomInterfacesSimpleByIDFolder(int IDUser, int IDFolder) {
            ClearCustomInterfacesSimpleList();
            if (bigQuery != null) {
                // Loads only the folder's interfaces for the user. The result is true only if the
                // list is non-empty.
                listCustomInterfacesSimple = bigQuery.GetCustomInterfacesByIDFolder(IDUser, IDFolder);
                return listCustomInterfacesSimple.Count > 0;
            }
            return false;
        }
        public int CustomInterfacesSimpleCount() {
            if (listCustomInterfacesSimple != null) {
                return listCustomInterfacesSimple.Count;
            }
            return 0;
        }
        /// <summary>
        /// An Index past the end returns null.
        /// </summary>
        public Classes.Web.BIGCustomInterfaceSimple GetCustomInterfaceSimple(int Index) {
            if (listCustomInterfacesSimple != null && Index < listCustomInterfacesSimple.Count) {
                return listCustomInterfacesSimple[Index];
            }
            return null;
        }
        public void ClearCustomInterfacesSimpleList() {
            if (listCustomInterfacesSimple != null) {
                listCustomInterfacesSimple.Clear();
                listCustomInterfacesSimple = null;
            }
        }
        public Classes.Web.BIGCustomInterface GetCustomInterfaceByID(int ID) {
            Exception eThrow = null;
            if (bigQuery != null) {
                // eThrow is filled by the query but never read, so errors surface only as the
                // returned value.
                return bigQuery.GetCustomInterfaceByID(ID, out eThrow);
            }
            return null;
        }

        public bool LoadComponentsByCustomInterfaceID(int IDCustomInterface, string UserLanguage, bool ShowGroups) {
            Exception eThrow = null;

            ClearComponentsList();
            if (bigQuery != null) {
                // The fourth argument is fixed to true. The result is true only if at least one
                // component was loaded, and eThrow is not inspected.
                listComponents = bigQuery.GetGUIComponentByIDCustomInterface(IDCustomInterface, UserLanguage, ShowGroups, true, out eThrow);
                return listComponents.Count > 0;
            }
            return false;
        }

        public void ClearComponentsList() {
            // After this call ComponentsCount returns 0.
            if (listComponents != null) {
                listComponents.Clear();
                listComponents = null;
            }
        }

        public int ComponentsCount() {
            if (listComponents != null) {
                return listComponents.Count;
            }
            return 0;
        }

        /// <summary>
        /// An Index past the end returns null.
        /// </summary>
        public Classes.Web.BIGComponentGUI GetComponent(int Index) {
            if (listComponents != null && Index < listComponents.Count) {
                return listComponents[Index];
            }
            return null;
        }

        public BIGCustomInterfaceDB GetCustomInterfaceDBByID(int ID, int IDUser, string UserLanguage, bool ShowGroups) {
            BIGCustomInterfaceDB retVal = null;
            Exception eThrow = null;
            if (bigQuery != null) {
                // Only this first call receives UserLanguage through DelphiValueToString. The
                // later calls get it as received.
                retVal = bigQuery.GetCustomInterfaceDBByID(ID, IDUser, Static.Conversion.DelphiValueToString(UserLanguage), ShowGroups);
                // The three per-user lists are stored on retVal before Components is built,
                // because the component query below reads them from retVal. Reordering these lines
                // would pass nulls. eThrow is overwritten on each call and never read.
                retVal.invisibleStateAddress = bigQuery.GetInvisibleStateAddressesByIDCustomInterface(ID, IDUser, out eThrow);
                retVal.readOnlyCommandAddress = bigQuery.GetReadonlyCommandAddressesByIDCustomInterface(ID, IDUser, out eThrow);
                retVal.invisibleScenario = bigQuery.GetInvisibleScenarioByIDCustomInterface(ID, IDUser, out eThrow);

                // State addresses are fetched separately and passed along with the three lists to
                // build the component list.
                List<Classes.Web.BIGCustomInterfaceAddress> ListAddresses_States = bigQuery.GetStateAddressesByIDCustomInterface(ID, UserLanguage, out eThrow);
                retVal.Components = bigQuery.GetGUIComponentDBByIDCustomInterface(retVal.ID, UserLanguage, ShowGroups, retVal.invisibleStateAddress, retVal.readOnlyCommandAddress, retVal.invisibleScenario, ListAddresses_States);
            }
            return retVal;
        }


        #endregion

    }
    #endregion
}
