using System;
using System.Data.SqlClient;
using BIG.Static.Enum;
using System.Data.Common;
using System.Reflection;
using System.Data.SqlTypes;
using BIG.Database.Classes;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

using BIG.Database.Classes.Web;
using System.Linq;
using Dapper;

namespace BIG.Database
{
    /// <summary>
    /// Contract for all database access on one instance. Most areas share one shape: a Load...
    /// method fills a list kept on the instance, a ...Count method gives its size, Get...(Index)
    /// reads one entry and Clear... empties it. Because results live on the instance rather than in
    /// return values, a load made by one caller is visible to every later caller of the same
    /// instance. Read an index only against a count taken after the load it belongs to. Every out
    /// parameter is assigned whenever a method returns normally, including on a false result, so
    /// callers may read it after any normal return. Test the result before trusting it. Parameters
    /// passed by ref, such as the BIGServer3.BIGServer argument, may be reassigned by the callee.
    /// The argument must be an assignable variable, so a property or a readonly field cannot be
    /// passed.
    /// </summary>
    public interface IDatabaseCOMInterface
    {
        /// <summary>
        /// The two bounds are set independently and this contract does not tie them together. Code
        /// that reads the range must not assume MinValue is less than or equal to MaxValue without
        /// checking.
        /// </summary>
        int CardNumberRange_MinValue { get; set; }
        int CardNumberRange_MaxValue { get; set; }
        /// <summary>
        /// Permette di impostare una sola stringa di connessione per l'intera classe
        /// Per ottenere la stringa di connessione dalla chiave di registro, impostare ConnectString a l'encoding base 64 della stringa "loadregini". 
        /// Passando un'altra stringa la libreria la adotterà come stringa di connessione esplicita.
        /// </summary>
        String ConnectionString
        {
            // Write-only, with no getter. A caller that needs the active connection string later
            // has to keep its own copy.
            set;
        }
        /// <summary>
        /// Utente corrente (per scrivere i log), consigliabile associare all'utente loggato in quel momento.
        /// </summary>
        int CurrentUserID
        {
            get;
            set;
        }
        /// <summary>
        /// Permetto di attivare il trace sulla tabella C_SQL_BigBox. Di default non attivato.
        /// </summary>
        bool TraceActive
        {
            get;
            set;
        }

        /// <summary>
        /// Permetto di impostare se il database è già compatibile con le classi GCO3
        /// </summary>
        bool UseCryptographyOncustomerStaffData
        {
            get;
            set;
        }
        /// <summary>
        /// Resettaa l'interfaccia
        /// </summary>
        void ClearAll();
        /// <summary>
        /// Aggiornamento della temperatura delle camere in ETS
        /// </summary>
        /// <param name="sCurrentUsername"></param>
        /// <param name="CurrentEnvironment"></param>
        /// <returns></returns>
        bool UpdatePreConditioningLogics(string CurrentUsername, BIGEnvironmentDB CurrentEnvironment, int ReservationID = -1);
        /// <summary>
        /// Riporta la camera al funzionamento normale mediante gli dati salvati in tabella ETS2_ReservationExtraData
        /// </summary>
        /// <param name="CurrentUsername"></param>
        /// <param name="CurrentEnvironment"></param>
        /// <returns></returns>
        bool UpdatePreConditioningEndLogics(string CurrentUsername, BIGEnvironmentDB CurrentEnvironment,  int ReservationID = -1);
        /// <summary>
        /// Aggiornamento automatico delle temperature all'accensione del server (per settaggi precondizionamento temperatura)
        /// </summary>
        /// <param name="groupOfAreaID"></param>
        /// <returns></returns>
        bool UpdateAllPreConditioningLogics(string CurrentUsername, string InstanceGUID);
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Address">Identificativo dispositivo</param>
        /// <param name="InstanceGuid">Guid dell'istanza di BIG 2.0</param>
        /// <param name="Value"></param>
        /// <param name="Operation"></param>
        /// <param name="Username"></param>
        /// <param name="Kind"></param>
        /// <param name="Priority"></param>
        /// <returns></returns>
        bool AddFailedBusOperation(string Address, string InstanceGuid, string Value, OperationKind Operation, string Username, FailedBusOperation_Kind Kind, FailedBusOperation_Priority Priority);
        //********* TRACE
        bool SaveTrace(string Username, BIG.Static.Enum.BlackBox.Area Area, BIG.Static.Enum.BlackBox.Section Section,
            BIG.Static.Enum.BlackBox.Category Category, BIG.Static.Enum.BlackBox.SubCategory SubCategory, BIG.Static.Enum.BlackBox.Action Action,
            String TableName, String QueryExecuted, String Notes, String Keywords);
        //*****************************
        //********* COMPATIBILITY VERSION
        /// <summary>
        /// Permette di ottnere la versione di compatabilità necessaria per poter leggere il database.
        /// </summary>
        /// <returns></returns>
        int GetCompatibilityVersion();
        /// <summary>
        /// Permette di ottenere la versione software attuale nel formato stringa. nnn.mmm
        /// </summary>
        /// <returns></returns>
        string GetSoftwareVersion();
        /// <summary>
        /// Permette di ottenere la versione software attuale come numeri restituiti per riferimento.
        /// </summary>
        /// <param name="MajorVersion"></param>
        /// <param name="MinorVersion"></param>
        /// <returns></returns>
        bool GetSoftwareVersion(out int MajorVersion, out int MinorVersion);
        //*******************************
        //********** BACKUP E RIPRISTINO
        /// <summary>
        /// Crea un file di backup del database attuale
        /// </summary>
        /// <param name="BackupFile"></param>
        /// <returns></returns>
        short Backup(String BackupFile, out string ExceptionMessage);
        /// <summary>
        /// Ripristina un file di backup del database
        /// </summary>
        /// <param name="BackupFile"></param>
        /// <returns></returns>
        short Restore(String BackupFile, out string ExceptionMessage);
        /// <summary>
        /// Ripristina un file di backup del database
        /// </summary>
        /// <param name="BackupFile"></param>
        /// <returns></returns>
        short Restore(String BackupFile, out string ExceptionMessage, bool FullBackup);
        //********************** ALTRE FUNZIONI
        /// <summary>
        /// Azzera il database su cui è attiva la connessione (attenzione!!!!)
        /// </summary>
        /// <param name="DB"></param>
        /// <returns></returns>
        bool ClearDB();
        //**********************
        bool ResetBIGServerConfiguration();
        void UpdateSMTPParamFromDBtoReg();

        /// <summary>
        /// Returns void, so a failed change can reach the caller only as an exception; there is no
        /// result to test.
        /// </summary>
        void ChangeAdministratorPasswordForWS(string NewPassword);
        bool IsAdministratorPasswordDefault();
        bool InsertDefaultRecords();

        //Import & Export Device and structure
        /// <summary>
        /// Import a device and structure (groups and addresses)
        /// </summary>
        /// <param name="IDTreenodeFather">Select in which node import the device</param>
        /// <param name="PathJSONExport">Path where there is file "dump"</param>
        /// <returns></returns>
        bool ImportDeviceAndStructure(int IDTreenodeFather, string PathJSONExport, Static.Enum.GatewayKind GatewayKind, int IDDevice, string UsernameEdit);
        /// <summary>
        /// export a device and structure (groupd and addresses)
        /// </summary>
        /// <param name="IDTreenode"></param>
        /// <param name="PathJSONExport"></param>
        /// <returns></returns>
        bool ExportDeviceAndStructure(int IDTreenode, string PathJSONExport);

        /// <summary>
        /// Get-only: the licence object comes from the implementation and cannot be replaced
        /// through this interface.
        /// </summary>
        WelbeRia2FeatureActivation Licence { get; }

        #region BIGAddress
        BIGAddressDB GetNewAddress();
        BIGAddressDB GetAddressByInstanceGUIDAndAddress(string InstanceGUID, string Address);
        BIGAddressDB GetAddressByID(int ID);
        void UpdateAddressesAutomaticReadInterval();
        int AddressCountForLicence();
        /// <summary>
        /// Returns bool rather than the address, so the match is kept on the instance.
        /// GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice takes the same keys and hands the
        /// address back directly.
        /// </summary>
        bool LoadAddressByIDEnvironmentAndPropertyAndIDKnownDevice(int IDEnvironment, string Property, int IDKnownDevice);
        /// <summary>
        /// Same lookup as the line above, with a DeviceFamily instead of a known-device ID as the
        /// third key.
        /// </summary>
        bool LoadAddressByIDEnvironmentAndPropertyAndDeviceFamily(int IDEnvironment, string Property, DeviceFamily DeviceFamily);
        /// <summary>
        /// Take this count again after any load or ClearAddressList before indexing GetDBAddress.
        /// </summary>
        int DBAddressesCount();
        BIGAddressDB GetDBAddress(int Index);
        void ClearAddressList();

        BIGAddressDB GetAddressByPropertyAndDeviceID(string Property, int IDDevice);
        BIGAddressDB GetAddressByIDEnvironmentAndPropertyAndIDDevice(int IDEnvironment, string Property, int IDDevice);
        BIGAddressDB GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(int IDEnvironment, string Property, int IDKnownDevice);
        /// <summary>
        /// Two values come back packed in one string, so callers must split it the way the
        /// implementation joins it.
        /// </summary>
        string GetInstanceGUIDAndAddressFromDeviceIDAndPropertyID(int IDDevice, string Property);
        string CheckUpdatedObjectsAfterAddressDelete(string InstanceGUID, string Address);
        /// <summary>
        /// The timestamp travels as text, so it must be in the format the implementation parses;
        /// the type gives no check.
        /// </summary>
        void UpdateLastAddressValue(string InstanceGUID, string Address, string LastValue, string LastTechValue, string LastValueTimestamp, string UserLanguage);
        #endregion

        #region BIGAddressForCustomInterfaces & and BIGAddressDeviceDB
        BIGCustomInterfaceAddress Address2Address(string InstanceGUID, string Address, string UserLanguage);
        void ClearUserAddresses();
        BIGCustomInterfaceAddress GenerateNewAddressOnChangeMethod(BIGCustomInterfaceAddress OriginalAddress, string ChangeMethodString);
        void AddAddressByCustomInterface(int IDCustomInterface, string UserLanguage, int EnvironmentID);
        /// <summary>
        /// No custom interface ID is passed, so "current" means whatever custom interface state
        /// earlier calls left on this instance.
        /// </summary>
        BIGCustomInterfaceAddress GetAddressByFunctionOnCurrentCI(string Function);

        bool AddAddressesTouserAddressesFromRoomStatus(string UserLanguage);


        BIGAddressDeviceDB GetNewAddressDevice();
        BIGAddressDeviceDB GetAddressDeviceByID(int IDAddressDevice);
        /// <summary>
        /// Unlike GetAddressDeviceByID this returns only bool. The matching records stay on the
        /// instance and are read with AddressDeviceCount and GetAddressDevice.
        /// </summary>
        bool GetAddressDeviceByDeviceID(int IDDevice);
        int AddressDeviceCount();
        BIGAddressDeviceDB GetAddressDevice(int Index);
        void ClearAddressDeviceList();

        #endregion


        #region Customer, Staff and Group

        #region Retrive from Database        

        bool LoadCustomerStaffBySurname(string Surname, CustomerStaffTypeID Type);        
        int CustomerStaffCount();
        /// <summary>
        /// Takes a single card ID; the next method takes several IDs packed into one string.
        /// </summary>
        bool LoadCustomerStaffByCardID(int IDCard);
        /// <summary>
        /// The IDs share one string, and its separator is set by the implementation, not by the
        /// type.
        /// </summary>
        bool LoadCustomerStaffByCardsID(string ListIDCards);
        bool LoadCustomerStaffBySurnameAndName(string Surname, string Name, CustomerStaffTypeID Type);
        /// <summary>
        /// Carica ospiti/personale/gruppi
        /// </summary>
        /// <param name="Where"></param>
        /// <returns></returns>
        bool LoadCustomerStaffByWhereClause(string Where);
        /// <summary>
        /// Carica Ospiti per la visualizzazione nella pagina Customer/Staff/Group
        /// </summary>
        /// <param name="Where"></param>
        /// <returns></returns>
        bool LoadCustomerStaffWithLastAccessDateByWhereClause(String Where);


        #region Customer
        /// <summary>
        /// Fills the customer list used by SimpleCustomerCount, GetSimpleCustomer and the add and
        /// remove methods below. This list is separate from the one behind CustomerStaffCount.
        /// </summary>
        bool LoadSimpleCustomer();
        /// <summary>
        /// The filter arguments reach only this count, not GetSimpleCustomer. Keep them unchanged
        /// while looping over indexes so the bound stays consistent with what is read.
        /// </summary>
        int SimpleCustomerCount(string SurnameStartsWith, string MailContainsText);
        int SimpleCustomerNameSurnameCount(string Name, string Surname, string PlateNumber, string PhoneNumber);
        bool AddCustomerToSimpleList(BIGCustomerStaffDB Customer);
        /// <summary>
        /// Removal goes by customer ID, not by position, so entries after the removed one may
        /// change index; take the count again before reading on.
        /// </summary>
        bool RemoveCustomerFromSimpleList(int IDCustomer);
        BIGCustomerStaffDB GetSimpleCustomer(int Index);
        void ClearSimpleCustomerList();
        #endregion
        #region Staff
        bool LoadSimpleStaff();
        /// <summary>
        /// As with SimpleCustomerCount, the filter is given only to the count; keep it unchanged
        /// while reading GetSimpleStaff by index.
        /// </summary>
        int SimpleStaffCount(string SurnameStartsWith, string MailContainsText);
        int SimpleStaffNameSurnameCount(string Name, string Surname, string PlateNumber, string PhoneNumber);
        bool AddStaffToSimpleList(BIGCustomerStaffDB Staff);
        /// <summary>
        /// Removal goes by staff ID, so indexes read before the call may no longer point to the
        /// same entry.
        /// </summary>
        bool RemoveStaffFromSimpleList(int IDStaff);
        BIGCustomerStaffDB GetSimpleStaff(int Index);
        void ClearSimpleStaffList();
        #endregion
        #region Group
        bool LoadSimpleGroup();
        /// <summary>
        /// Groups are filtered by surname prefix only; there is no mail filter here, unlike
        /// customers and staff.
        /// </summary>
        int SimpleGroupCount(string SurnameStartsWith);
        int SimpleGroupNameSurnameCount(string Name, string Surname, string PlateNumber, string PhoneNumber);
        bool AddGroupToSimpleList(BIGCustomerStaffDB Group);
        /// <summary>
        /// Removal goes by group ID, so take GetSimpleGroup indexes again after the call.
        /// </summary>
        bool RemoveGroupFromSimpleList(int IDGroup);
        BIGCustomerStaffDB GetSimpleGroup(int Index);
        void ClearSimpleGroupList();
        #endregion
        /// <summary>
        /// Reads the list filled by the LoadCustomerStaff... methods, which is separate from the
        /// simple customer, staff and group lists above.
        /// </summary>
        BIGCustomerStaffDB GetCustomerStaff(int Index);
        BIGCustomerStaffDB GetCustomerStaffByID(int ID);
        void ClearCustomerStaffList();
        #endregion       

        /// <summary>
        /// Ottiene l'oggetto BIGCustomerStaffDB corretto (Customer/Staff/Group) ma NON scritto in database
        /// E' necessario richiamare la funzione InsertUpdate per salvarlo.
        /// NOTA: E' richiesta una connessione al database
        /// </summary>
        /// <returns>Un oggetto del tipo BIGCustomerStaffDB senza alcun dato impostato</returns>
        BIGCustomerStaffDB GetNewCustomerStaff(int IdUserCreator);

        /// <summary>
        /// Permette di ottenere lo stato attuale del cliente
        /// </summary>
        /// <param name="CustomerStaffID">Identificativo del cliente/staff</param>
        /// <param name="IsHotelVersion">TRUE lo SKCM è in versione hotel (attivati i check di alberghi), False ritorno <see cref=" BIG.Static.Enum.CustomerStaffState Then.CurrentlyOut"/></param>
        /// <param name="CurrentCustomerStaffState">Risultato</param>
        /// <returns></returns>
        bool GetCurrentCustomerStaffState(int CustomerStaffID, bool IsHotelVersion, out CustomerStaffState CurrentCustomerStaffState);        

        #endregion

        #region Importazione dati dei clienti/staff da XLS

        /// <summary>
        /// Importa da un file XLS i dati per creare clienti o staff
        /// </summary>
        /// <param name="TypeId">Tipologia (cliente/staff/gruppo)</param>
        /// <param name="FileName">Nome del file excel (N.B. il formato del file viene determinato tramite l'estensione)</param>
        /// <returns>TRUE tutti i dati sono stati importati con successo, FALSE importazione fallita, stringa Error contiene il motivo dell'errore</returns>
        bool ImportCustomersStaffsFromXLS(CustomerStaffTypeID TypeID, string FileName, out string Error);

        /// <summary>
        /// Importa da un file XLS i dati per creare clienti o staff
        /// </summary>
        /// <param name="TypeId">Tipologia (cliente/staff/gruppo)</param>
        /// <param name="FileName">Nome del file excel (N.B. il formato del file viene determinato tramite l'estensione)</param>
        /// <returns>TRUE tutti i dati sono stati importati con successo, FALSE importazione fallita, stringa Error contiene il motivo dell'errore</returns>
        bool ImportCustomersStaffsFromXLSWithFileConfiguration(ref BIGServer3.BIGServer BIGServer, CustomerStaffTypeID TypeID, string FileName, string ConfigFileName, int ImportID, out string Error);

        #endregion

        #region Customer/staff/group e cartes
        bool GetPlantCodeByCardID(int CardID, out int PlantCode);
        ManufacturerSystem GetAccessManufacturerSystemByCardID(int CardID);

        /// <summary>
        /// Restituisce Il codice tessera per il Cliente o Personale o Gruppo in base alla tipologia di scheda rilasciata
        /// </summary>
        /// <param name="IDCustomerStaff"></param>
        /// <param name="IDGroup"></param>
        /// <param name="CardKind"></param>
        /// <returns></returns>
        int GetNewCardIdentificationByIDCustomer(int IDCustomerStaff, CardKind CardKind);

        /// <summary>
        /// Permette di capire se c'è una stanza occupata
        /// </summary>
        /// <param name="IDEnvironment"></param>
        /// <param name="StartDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="NameCustomer"></param>
        /// <returns></returns>
        bool GetRoomBusyInPeriod(int IDEnvironment, DateTime StartDate, DateTime EndDate, out string NameCustomer);

        /// <summary>Restituisce il numero di tessera da utilizzare in base al produttore</summary>
        /// <returns>Master</returns>
        ulong GetNewCardNumber(ManufacturerSystem ManufacturerSystem, CardType CardType);

        /// <summary>
        /// OnlyValid defaults to true. C# copies an optional default into each calling assembly at
        /// compile time, so changing it here reaches existing callers only after they are rebuilt.
        /// </summary>
        bool LoadCardsByCustomerStaffID(int IDCustomerStaff, bool OnlyValid = true);
        bool LoadCardsByGroupID(int IDGroup, bool OnlyWritten);
        bool LoadCardsByDeviceID(int IDDevice, bool EnvCard_Valid);
        bool LoadCardsByManufacturerSystem(ManufacturerSystem ManufacturerSystem);
        bool LoadCards(string WhereClause);
        bool LoadCardsByCardsCodeAndCardKind(string CardsCode, CardKind CardKind);
        /// <summary>
        /// BusWritten, Expired and CardKind are plain ints here, while
        /// LoadCardsByCardsCodeAndCardKind takes the CardKind enum. Passing the enum needs an
        /// explicit cast, and the compiler will not reject a number that matches no enum member.
        /// </summary>
        bool LoadCardsActiveByEnvironment(int IDEnvironment, CardState CardState, int BusWritten, int Expired, int CardKind);
        /// <summary>
        /// Same int-typed BusWritten and Expired filters as LoadCardsActiveByEnvironment, without
        /// the card kind.
        /// </summary>
        bool LoadCustomerActiveByEnvironment(int IDEnvironment, CardState CardState, int BusWritten, int Expired);
        bool LoadCustomerActiveOnEnvironmentByAddress(string Address, CardState CardState, int BusWritten, int Expired);
        bool LoadAllCardsByCardsCodeAndCardKind(string CardsCode, CardKind CardKind);
        bool CheckCardInUserGroup(int CardNumber, string CardCode);
        /// <summary>
        /// Count of the list filled by the LoadCards... methods; GetCard indexes into that list.
        /// </summary>
        int CardCount();
        BIGCardDB GetCard(int Index);
        BIGCardDB GetCardByID(int ID);
        BIGCardDB GetCardByCardNumber(ulong CardNumber, ManufacturerSystem ManufacturerSystem);
        /// <summary>
        /// Returns a single card with no manufacturer key. If the same number exists under several
        /// ManufacturerSystem values, only one of them can come back; use GetCardByCardNumber when
        /// the system is known.
        /// </summary>
        BIGCardDB GetCardByCardNumberWithoutManufacturer(ulong CardNumber);
        void ClearCardList();
        BIGCardDB GetNewCard(int IdCreationUser);

        #endregion

        #region BlockCards
        bool LoadTemplateCards();
        int TemplateCardCount();
        BIGTemplateCard GetTemplateCard(int Index);
        void ClearTemplateCardList();
        #endregion
        #region ImportCards
        BIGImportCardsDB GetNewImportCard();
        bool LoadImportCardsByWhere(string Where, bool ActivatedExcluded);
        void ClearImportCardsList();
        int ImportCardsCount();
        BIGImportCardsDB GetImportCards(int Index);
        BIGImportCardsDB GetImportCardsByID(int ID);
        #endregion
        #region AddressFunction
        bool LoadAddressFunctionCategories();
        void ClearAddressFunctionCategoriesList();
        int AddressFunctionCategoriesCount();
        BIGAddressFunctionCategoryDB GetAddressFunctionCategory(int Index);
        BIGAddressFunctionCategoryDB GetNewAddressFunctionCategory();
        bool LoadAddressFunctions(int IDCategory);
        int GetNewAddressFunctionColumn(int IDCategory);
        void ClearAddressFunctionsList();
        int AddressFunctionsCount();
        BIGAddressFunctionDB GetAddressFunction(int Index);

        bool MoveAddressFunctionColumnForward(int ColumnToMove);

        bool DeleteAddressFunction(int ID, string Username);

        BIGAddressFunctionDB GetNewAddressFunction();

        bool DuplicateAddressRoomStatusFromFunction(int ColumnFrom, int ColumnTo, string ChangeMethodString, string EnvToChange);
        #endregion

        #region Card detais

        /// <summary>
        /// Clears the loaded rows only; filters are cleared separately by CardDetails_ClearFilter
        /// and survive this call.
        /// </summary>
        void CardDetails_ClearList();
        /// <summary>
        /// Filters stay set across loads until this is called, so clear before building a new
        /// filter set.
        /// </summary>
        void CardDetails_ClearFilter();
        /// <summary>
        /// Each call adds one condition on top of those already set.
        /// </summary>
        void CardDetails_AddFilter(CardDetailField Field, string Value, RelationalOperator Operator);
        /// <summary>
        /// Applies every filter added since the last CardDetails_ClearFilter.
        /// </summary>
        bool CardDetails_Load();
        bool CardImportedDetails_Load();
        int CardDetails_Count();
        BIGCardDetail GetCardDetailsByCardNumber(int CardNumber, ManufacturerSystem ManufacturerSystem);
        BIGCardDetail CardDetails_GetCardDetails(int Index);
        /// <summary>
        /// The surname prefix is given only to this count. CardDetails_GetFilteredCardDetails takes
        /// just an index, so compute this count first and keep the same prefix while reading.
        /// </summary>
        int CardDetails_FilteredCount(string CustomerSurnameStartsWith);
        /// <summary>
        /// Index is bounded by the last CardDetails_FilteredCount result, not by CardDetails_Count.
        /// </summary>
        BIGCardDetail CardDetails_GetFilteredCardDetails(int Index);
        #endregion

        #region Card moving
        bool UpdateCardMovingEnvironmentUnderGroupOfEnvironment(bool AddEnvironmentToGroup, int EnvironmentID,
                                                                 int GroupOfEnvID, string CurrentUserName, ref BIGServer3.BIGServer bigsrv3);
        #endregion


        #region Card->Area


        bool LoadCardAreaByCardID(int IDCard);
        BIGCardAreaDB GetCardAreaByCardIDAndAreaID(int IDCard, int IDArea);
        BIGCardAreaDB GetNewCardArea();
        bool AddCardArea(int IDCard, int IDArea, string Username);


        #endregion




        #region Card->Enviroment
        /// <summary>
        /// Rimuove tutti i collegamenti tra schede e attrezzature non più validi.
        /// N.B. BigServer deve rileggere le carte dopo questa istruzione.
        /// </summary>
        /// <returns></returns>
        bool ClearCardEnvironmentNotValid();
        bool LoadCardEnvironmentByCardID(int IDCard);
        bool LoadCardEnvironmentByQuery(string Query);
        int CardEnvironmentCount();
        BIGCardEnvironmentDB GetCardEnvironment(int Index);
        /// <summary>
        /// Returns one entry for an environment. When several cards share that environment,
        /// GetCardEnvironmentByCardIDAndEnvironmentID picks the intended one.
        /// </summary>
        BIGCardEnvironmentDB GetCardEnvironmentByEnvironmentID(int IDEnvironment);
        BIGCardEnvironmentDB GetCardEnvironmentByID(int ID);
        BIGCardEnvironmentDB GetCardEnvironmentByCardIDAndEnvironmentID(int IDCard, int IDEnvironment);
        void ClearCardEnvironmentList();
        BIGCardEnvironmentDB GetNewCardEnvironment();
        #endregion

        #region Custom XLSX

        BIGCustomsXLSXDB GetNewCustomXLSX();
        void CustomXLSX_ClearList();
        bool LoadCustomXLSXByWhere(string Where);
        int CustomXLSXCount();
        BIGCustomsXLSXDB GetCustomXLSX(int Index);
        BIGCustomsXLSXDB GetCustomXLSXByID(int ID);

        BIGCustomXLSXCellDB GetNewCustomXLSXCell();
        void CustomXLSXCell_ClearList();
        bool LoadCustomXLSXCellByCustomXLSID(int ID);
        int CustomXLSXCellCount();
        BIGCustomXLSXCellDB GetCustomXLSXCell(int Index);

        #endregion





        #region Reservation
        bool LoadReservationForPlanner(bool WithAssignedReservation);
        /// <summary>
        /// Dates are DateTime here, unlike the string arrival and departure dates taken by
        /// AccessControl_EditReservation.
        /// </summary>
        bool LoadReservationForPlanner(DateTime StartDate, DateTime EndDate);
        bool LoadReservationByCustomerID(int IDCustomer);
        bool LoadReservationByState(ReservationState State);
        bool LoadReservationByStateAndCustomerID(ReservationState State, int IDCustomer);
        bool LoadReservationByStateAndEnvironmentID(ReservationState State, int IDEnvironment);

        int ReservationCount();
        SelraLio GetReservation(int Index);
        SelraLio GetReservationByID(int ID);
        void ClearReservationList();
        SelraLio GetNewReservation();
        /// <summary>
        /// The date comes back as text in the implementation's format; parse it before comparing it
        /// as a date.
        /// </summary>
        string GetMaxDepartureDateByIDCustomerAsString(int IDCustomer);

        /// <summary>
        /// Permette di capire se la prenotazione può essere effettuata.
        /// </summary>
        /// <param name="Arrival">Try</param>
        /// <param name="Departure">Try</param>
        /// <param name="IDEnvironment">Try</param>
        /// <param name="IgnoreReservationID">Try</param>
        /// <returns></returns>
        bool ReservationCanBeBooked(DateTime Arrival, DateTime Departure, int IDEnvironment, int IgnoreReservationID);

        #region AccessControl

        /// <summary>
        /// Permette di capire se la tessera fa parte almeno di una prenotazione che si sovrappone
        /// </summary>
        /// <param name="CardID">Id Tessera</param>
        /// <param name="CustomerOverlapping">Nome del customer sovrappoto</param>
        /// <returns></returns>
        bool AccessControl_CardOverlappInEnvironment( int CardID, out String CustomerOverlapping);
        

        /// <summary>
        /// Crea una prenotazione nuova e la registra in database.
        /// E' necessario impostare correttamente <see cref="BIGServer3.BIGServer">BIGServer</see> che contiene i dati necessari
        /// per operare sui dispositivi e le impostazioni relative alla regolazione delle camere
        /// e la modalità di riconoscimento dei dispositivi di Lock.
        /// Il chiamante si deve occupare della chiusura delle prenotazioni relative all'attrezzatura.
        /// </summary>
        /// <param name="TimeSlotID">Fascia oraria della scheda se un valore impostare a 0 utilizza fascia oraria del cliente automaticamente</param>
        /// <param name="RoomRegulationMode">Modalità di regolazione delle camere</param>
        /// <param name="RoomID">Attrezzatura per la quale creare la prenotazione</param>
        /// <param name="FromYear">Valore anno dal giorno di arrivo</param>
        /// <param name="FromMonth">Valore mese dal giorno di arrivo</param>
        /// <param name="FromDay">Valore giorno dal giorno di arrivo</param>
        /// <param name="ToYear">Valore anno del giorno di uscita</param>
        /// <param name="ToMonth">Valore mese del giorno di uscita</param>
        /// <param name="ToDay">Valore giorno del giorno di uscita</param>
        /// <param name="BusDriver">true il Bus Driver è presente</param>
        /// <param name="Username">Utente che esegue la modifica, se vuoto la chiusura non segue alcuna modifica per i dsipositivi</param>
        /// <param name="Workstation"></param>
        /// <param name="NewReservation">Nuova prenotazione creata</param>
        /// <returns></returns>
        bool AccessControl_CreateReservation(ref BIGServer3.BIGServer BIGServer, int RoomID,
            int FromYear, int FromMonth, int FromDay, int ToYear, int ToMonth, int ToDay, 
            string Username, out SelraLio NewReservation);

        /// <summary>
        /// Permette di modificare una prenotazione che può non avere gia l'ID cliente impostato
        /// </summary>
        /// <param name="BIGServer"></param>
        /// <param name="EditReservation"></param>
        /// <param name="IDEnvironment"></param>
        /// <param name="ArrivalDate"></param>
        /// <param name="DepartureDate"></param>
        /// <param name="Username"></param>
        /// <param name="Workstation"></param>
        /// <returns></returns>
        bool AccessControl_EditReservation(ref BIGServer3.BIGServer BIGServer, ref SelraLio EditReservation, int IDEnvironment, string ArrivalDate, string DepartureDate, String Username, string Workstation);

        /// <summary>
        /// Elimina una prenotazione
        /// N.B. Le schede utente rimangano quindi occorre ripristinare impostazioni precedenti prima di richiamare questa funzione
        /// il chiamante si deve premurare anche di chiamare le 
        /// </summary>
        /// <param name="IDReservation">Prenotazione da eliminare</param>
        /// <param name="Username">Utente che esegue la modifica, se vuoto la chiusura non segue alcuna modifica per i dispostivi</param>
        void AccessControl_RemoveReservation(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, int IDReservation);
        /// <summary>
        /// Same removal as the ID overload above, given the loaded reservation by ref. Both the
        /// server and the reservation held by the caller may be replaced by the callee, so read
        /// fields from the variable after the call, not from a copy taken before it.
        /// </summary>
        void AccessControl_RemoveReservation(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, ref SelraLio Reservation);


        /// <summary>
        /// Assegna una prenotazione a un cliente
        /// </summary>
        /// <param name="ReservationID">ID della prenotazione</param>
        /// <param name="IDCustomer">ID del cliente</param>
        /// <param name="CustomerName">riempito al termine dell'operazione con i dati del cliente</param>
        /// <returns></returns>
        bool AccessControl_AssignReservation(ref BIGServer3.BIGServer BIGServer, string Username, int ReservationID, int IDCustomer, out string CustomerName);
        /// <summary>
        /// Reservation is by ref, so after the call the caller's variable may point to another
        /// instance. CustomerName is out and is set on any normal return, so test the bool before
        /// showing it.
        /// </summary>
        bool AccessControl_AssignReservation(ref BIGServer3.BIGServer BIGServer, string Username, ref SelraLio Reservation, int IDCustomer, out string CustomerName);

        /// <summary>
        /// E' il CheckIn del cliente, ovvero: il sistema crea una carta per utenti
        /// che hanno passaporto solo la data di arrivo e non hanno carta utente.
        /// Le schede vengono riabilitate nei giorni in cui ci si trova all'interno della struttura
        /// in modo da abilitare la carta anche gli spots non validi fino ad allora in quanto usciti dall'hotel.
        /// 
        /// 
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="ReservationID"></param>
        /// <returns>Deve essere richiamata la funzione di lettura delle prenotazioni indipendentemente da ogni condizione</returns>
        bool AccessControl_CheckIn(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, int ReservationID, bool CreateFirstCard, out int CreatedCardID, out ManufacturerSystem CreatedCadManufactureSystem);
        /// <summary>
        /// By-ref form of the check-in above. CreatedCardID and CreatedCadManufactureSystem are out
        /// values and hold something after any normal return, including a false one; check the
        /// result before using them.
        /// </summary>
        bool AccessControl_CheckIn(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, ref SelraLio Reservation, bool CreateFirstCard, out int CreatedCardID, out ManufacturerSystem CreatedCadManufactureSystem);

        /// <summary>
        /// Operazione opposta a <see cref="AccessControl_CheckIn">Checkin</see>.
        /// Il sistema cancella le schede utente nel caso non ci siano
        /// prenotazioni in corso per quella data, le abilita nel periodo abilitato
        /// </summary>
        /// <param name="BIGServer"></param>
        /// <param name="Username"></param>
        /// <param name="ReservationID"></param>
        /// <param name="CustomerStaffID"></param>
        /// <param name="EnableLock"></param>
        /// <returns></returns>
        bool AccessControl_CheckOut(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, int ReservationID);
        /// <summary>
        /// By-ref form of the check-out above. The reservation variable may be reassigned, so
        /// refresh any cached copy of it after the call.
        /// </summary>
        bool AccessControl_CheckOut(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, ref SelraLio Reservation);

        /// <summary>
        /// Permette di intervenire sul controllo di abilitazione dell'accesso alle aree o alle camere del cliente
        /// </summary>
        /// <param name="BIGServer"></param>
        /// <param name="Username"></param>
        /// <param name="ReservationID"></param>
        /// <param name="CardEnvironmentID"></param>
        /// <param name="IsAreaOrEnvironment">True = E' una camera, False = è un area</param>
        /// <param name="Active"></param>
        void AccessControl_SwitchCardEnvironmentActive(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, int CardEnvironmentID);
        /// <summary>
        /// Returns void, so a failed switch is visible only as an exception. The by-ref argument
        /// may be replaced by the callee.
        /// </summary>
        void AccessControl_SwitchCardEnvironmentActive(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, ref BIGCardEnvironmentDB CardEnvironment);



        /// <summary>
        /// Riscrive le schede se con un determinato time slot id
        /// </summary>
        /// <param name="IDTimeSlot"></param>
        /// <param name="BIGServer"></param>
        /// <param name="Username"></param>
        void AccessControl_ResendAllCardAfterChangeTimeSlot(int IDTimeSlot, ref BIGServer3.BIGServer BIGServer, string Username);

        /// <summary>
        /// Permette di bloccare una scheda
        /// </summary>
        /// <param name="BIGServer"></param>
        /// <param name="CardID"></param>
        /// <returns></returns>
        void AccessControl_LockCard(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, int CardID);
        /// <summary>
        /// By-ref form of the lock above; the caller's card variable may point to a different
        /// instance afterwards.
        /// </summary>
        void AccessControl_LockCard(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, ref BIGCardDB Card);
        /// <summary>
        /// Works from a template card ID rather than a single card, so one call can touch many
        /// cards.
        /// </summary>
        void AccessControl_LockCardsByIDTemplateCard(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, int TemplateCardID);


        /// <summary>
        /// Permette di sbloccare una scheda
        /// </summary>
        /// <param name="BIGServer"></param>
        /// <param name="Username"></param>
        /// <param name="CardID"></param>
        /// <returns></returns>
        void AccessControl_UnLockCard(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, int CardID);
        /// <summary>
        /// By-ref form of the unlock above; read the card's fields from the variable after the
        /// call.
        /// </summary>
        void AccessControl_UnLockCard(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, ref BIGCardDB Card);
        /// <summary>
        /// Template-based counterpart of AccessControl_UnLockCard; one call can affect every card
        /// tied to the template.
        /// </summary>
        void AccessControl_UnlockCardsByIDTemplateCard(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, int TemplateCardID);

        /// <summary>
        /// Permette di cancellare logicamente la scheda dai dispositivi e dal database
        /// </summary>
        /// <param name="BIGServer"></param>
        /// <param name="Username"></param>
        /// <param name="CardID"></param>
        void AccessControl_RemoveCard(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, int CardID);
        /// <summary>
        /// By-ref form of the removal above; the caller's card variable may be reassigned.
        /// </summary>
        void AccessControl_RemoveCard(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, ref BIGCardDB Card);
        void AccessControl_RemoveAccessesToCard(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, int CardID);
        /// <summary>
        /// By-ref form of AccessControl_RemoveAccessesToCard; the same reassignment rule applies to
        /// the card argument.
        /// </summary>
        void AccessControl_RemoveAccessesToCard(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, ref BIGCardDB Card);

        void AccessControl_RemoveAccessesToCardSync(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, int CardID, bool OnlyFromTransponders);

        /// <summary>
        /// Disattiva il cliente in bigserver e nella base dati impedendo quindi l'eventuale validazione delle tessere di questo utente
        /// </summary>
        /// <param name="BIGServer"></param>
        /// <param name="Username"></param>
        /// <param name="CustomerStaffID"></param>
        bool AccessControl_LockCustomerStaff(ref BIGServer3.BIGServer BIGServer,
                                                string Username, String WorkStation, int CustomerStaffID);
        /// <summary>
        /// Unlike the card lock methods this returns bool. The by-ref customer or staff argument
        /// may be replaced by the callee.
        /// </summary>
        bool AccessControl_LockCustomerStaff(ref BIGServer3.BIGServer BIGServer,
                                                string Username, String WorkStation, ref BIGCustomerStaffDB CustomerStaff);

        /// <summary>
        /// Attiva il cliente in bigserver e nella base dati permettendo quindi l'eventuale validazione delle sue tessere
        /// </summary>
        /// <param name="BIGServer"></param>
        /// <param name="Username"></param>
        /// <param name="CustomerStaffID"></param>
        bool AccessControl_UnLockCustomerStaff(ref BIGServer3.BIGServer BIGServer,
                                                string Username, String WorkStation, int CustomerStaffID);
        /// <summary>
        /// Mirror of AccessControl_LockCustomerStaff with the same by-ref rule for CustomerStaff.
        /// </summary>
        bool AccessControl_UnLockCustomerStaff(ref BIGServer3.BIGServer BIGServer,
                                                string Username, String WorkStation, ref BIGCustomerStaffDB CustomerStaff);

        /// <summary>
        /// Attach a template card to another card
        /// </summary>
        /// <param name="BIGServer"></param>
        /// <param name="Username"></param>
        /// <param name="IDTemplateCard"></param>
        /// <param name="IDCard"></param>
        /// <returns></returns>
        bool AccessControl_SetTemplateToCard(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, int IDTemplateCard, int IDCard);
        /// <summary>
        /// By-ref form of the template assignment above; the card variable may be reassigned.
        /// </summary>
        bool AccessControl_SetTemplateToCard(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, int IDTemplateCard, ref BIGCardDB Card);
        /// <summary>
        /// Apply template to all cards
        /// </summary>
        /// <param name="BIGServer"></param>
        /// <param name="Username"></param>
        /// <param name="IDTemplateCard"></param>
        /// <param name="IDCustomerStaff"></param>
        /// <param name="IDGroup"></param>
        /// <returns></returns>
        bool AccessControl_ApplyTemplateToCards(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, int IDTemplateCard);
        /// <summary>
        /// By-ref form keyed by the template card object instead of its ID.
        /// </summary>
        bool AccessControl_ApplyTemplateToCards(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, ref BIGCardDB TemplateCard);



        /// <summary>
        /// NCreatedCards and NUpdatedCards are separate totals and both are assigned on any normal
        /// return. A caller can log them even when false comes back.
        /// </summary>
        bool AccessControl_ApplyGroupToCards(ref BIGServer3.BIGServer BIGServer, string Username,
                                    String WorkStation, ref BIGCustomerStaffDB Group,
                                    out int NCreatedCards, out int NUpdatedCards);

        /// <summary>
        /// Metodo che consente di prelevare la metodologia di accesso ad un ambiente di un cliente senza conoscerne l'IDCard
        /// 
        /// </summary>
        /// <param name="CardSource"></param>
        /// <param name="CardDestination"></param>
        /// <param name="CurrentUsernameEdit"></param>
        /// <returns></returns>
        bool AccessControl_CloneAccessbetweenCard(BIGCardDB CardSource, BIGCardDB CardDestination, string CurrentUsernameEdit, ref BIGServer3.BIGServer bigsrv3);

        /// <summary>
        /// Crea una carta utente nuova scegliendo la prima disponibile (N.B. per nostro cliente, andrà cambiato il modo in cui vengono allocate le tessere)
        /// </summary>
        /// <param name="IDOwner"></param>
        /// <param name="IDReservation"></param>
        /// <param name="NewCard"></param>
        /// <returns></returns>
        bool AccessControl_CreateNewCard(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, int IDOwner, int IDReservation, out BIGCardDB NewCard);

        /// <summary>
        /// Crea una carta utente nuova scegliendo la prima disponibile (N.B. per nostro cliente, andrà cambiato il modo in cui vengono allocate le tessere)
        /// </summary>
        /// <param name="Owner"></param>
        /// <param name="Reservation"></param>
        /// <param name="ManufacturerSystem"></param>
        /// <param name="NewCardNumber"></param>
        /// <param name="ACException"></param>
        /// <param name="CardKindToSearch">La tipologia di tessere che si vuole visualizzare. Valore CardKind.Bus_Tag_Card ricerca solo carte di tipo Bustag. Valore CardKind.Bus_or_Magnetic_Card ricerca su carte Bus e magnetiche. Valore 0 ricerca tutti i tipi di schede.</param>
        /// <returns></returns>
        bool AccessControl_CreateNewCard(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, BIGCustomerStaffDB Owner, SelraLio Reservation, out BIGCardDB NewCard, out AccessControlException ACException, CardKind CardKind = CardKind.Nothing);

        /// <summary>
        /// Crea una carta utente nuova scegliendo la prima disponibile (N.B. per nostro cliente, andrà cambiato il modo in cui vengono allocate le tessere)
        /// </summary>
        /// <param name="BigServer"></param>
        /// <param name="Username"></param>
        /// <param name="Workstation"></param>
        /// <param name="Owner"></param>
        /// <param name="Reservation"></param>
        /// <param name="NewCard"></param>
        /// <returns></returns>
        bool AccessControl_CreateNewCard(ref BIGServer3.BIGServer BIGServer, string Username, String WorkStation, BIGCustomerStaffDB Owner, SelraLio Reservation, out BIGCardDB NewCard);


        #region NoGateway
        //Questi due metodi si usano sprovvisti di gateway
        CardWriteResult WriteCardWithGateway(ref BIGServer3.BIGServer bigSrv3, string InstanceGUIDGateway, ManufacturerSystem ManufacturerSystemCardProgrammer, int CardID, int MACID, out string ErrorMessage);
        /// <summary>
        /// ErrorMessage, InfoReaded and IDCard are all assigned on a normal return; check the
        /// CardWriteResult before trusting IDCard.
        /// </summary>
        CardWriteResult ReadCardWithGateway(ref BIGServer3.BIGServer bigSrv3, string Language, string InstanceGUIDGateway, ManufacturerSystem ManufacturerSystemCardProgrammer, int MACID, out string ErrorMessage, out string InfoReaded, out int IDCard);
        #endregion
        #endregion

        #region Devices

        ManufacturerSystem GetAccessManufacturerSystemByEnvironmentID(int EnvironmentID);
        AccessStrategy GetAccessStrategyByEnvironmentID(int EnvironmentID);
        EnvironmentDeviceLockedState GetEnvironmentDeviceLockedStateByEnvironmentID(int EnvironmentID);
        int EnvironmentCountForLicence();
        bool LoadEnvironmentByInstanceGUID(string InstanceGUID);
        /// <summary>
        /// Takes the EnvironmentType enum; the next two methods take the type as a raw Int64
        /// instead.
        /// </summary>
        bool LoadEnvironmentByTypeAndInstanceGUID(EnvironmentType Type, string InstanceGUID);
        /// <summary>
        /// Type is a raw Int64, so an EnvironmentType value must be cast explicitly. Nothing here
        /// rejects a number that matches no enum member.
        /// </summary>
        bool LoadEnvironmentByTypeAndInstanceGUIDAndNRoomAndCustomDescription(Int64 Type, String InstanceGUID, String NRoom, String CustomDescription);
        /// <summary>
        /// Both Type and ETSType are raw Int64 values with the same cast rule as the line above.
        /// </summary>
        bool LoadEnvironmentByTypeAndETSTypeAndInstanceGUIDAndNRoomAndCustomDescription(Int64 Type, Int64 ETSType, String InstanceGUID, String NRoom, String CustomDescription);
        /// <summary>
        /// Type is a long here too, while the filter is free text.
        /// </summary>
        bool LoadEnvironmentByTypeAndWhereWithRoomStatus(long Type, String Where);

        bool LoadEnvironmentWithoutAreaByInstanceGUID(string InstanceGUID);

        bool LoadEnvironmentByAreaID(int IDArea);
        bool LoadEnvironmentByDeviceID(int IDDevice);

        bool LoadEnvironmentByWhereWithNumPaymentsEntities(string InstanceGUID);

        int EnvironmentCount();
        BIGEnvironmentDB GetEnvironment(int Index);
        BIGEnvironmentDB GetEnvironmentByID(int ID);
        BIGEnvironmentDB GetNewEnvironment();
        void ClearEnvironmentList();

        /// <summary>
        /// Permette di copiare un environment e le relative relazioni con altri object
        /// </summary>
        /// <param name="SourceID"></param>
        /// <returns></returns>
        BIGEnvironmentDB CloneBIGEnvironment(int SourceID, string Username);
        /// <summary>
        /// Permette di copiare un environment e le relative relazioni con altri object
        /// </summary>
        /// <param name="SourceID"></param>
        /// <returns></returns>
        BIGEnvironmentDB CloneBIGEnvironment(BIGEnvironmentDB SourceEnvironment, string Username);

        void UpdateTranslationNRoomAndDescription();
        int GetEnvironmentCountByTypeAndInstanceGUID(EnvironmentType Type, String InstanceGUID);
        int GetEnvironmentCountByInstanceGUID( String InstanceGUID);
        bool LoadEnvironmentForAccessMaintenanceByTypeAndInstanceGUID(EnvironmentType Type, string InstanceGUID);
        bool LoadEnvironmentForAccessMaintenanceByInstanceGUID(string InstanceGUID);
        void ClearEnvironmentForAccessMaintenanceList();
        int EnvironmentForAccessMaintenanceCount();
        bool AllEnvironmentSameManufacturer();
        BIGEnvironmentForAccessMaintenance GetEnvironmentForAccessMaintenanceByID(int IDEnvironment);
        BIGEnvironmentForAccessMaintenance GetEnvironmentForAccessMaintenance(int Index);

        bool ResetAllEnvironmentDeviceToSameAccessStrategy(int IDDevice, AccessStrategy NewAccessStrategy);

        BIGEnvironmentAddressDB GetNewEnvironmentAddress();
        bool LoadEnvironmentAddressByIDEnvironmentIdAddress(int IDEnvironment, int IDAddress);
        int EnvironmentAddressCount();
        BIGEnvironmentAddressDB GetEnvironmentAddress(int Index);
        void ClearEnvironmentAddressList();

        void AddEnvironmentAddressWithProperty(int IdEnvironment, int PropertyIdentificationCol, string InstanceGUID, string Address, int GroupIndex, string CurrentUserNameEdit);

        /// <summary>
        /// Unlike AddEnvironmentAddressWithProperty this takes no InstanceGUID or Address. The
        /// entry is selected by environment, column and group index alone.
        /// </summary>
        void RemoveEnvironmentAddressWithProperty(int IdEnvironment, int PropertyIdentificationCol, int GroupIndex, string CurrentUserNameEdit);

        bool AutoFillRoomStatusAddresses();

        bool LoadPaymentsEntitiesByWhere(string Where);
        int PaymentsEntitiesCount();
        BIGPaymentsEntitiesDB GetPaymentsEntity(int Index);
        BIGPaymentsEntitiesDB GetPaymentsEntityByID(int ID);
        BIGPaymentsEntitiesDB GetNewPaymentsEntity();
        void ClearPaymentsEntityList();

        #region PaymentsEntitiesEnvironments
        bool LoadPaymentsEntitiesEnvironmentByWhere(string Where);
        int PaymentsEntitiesEnvironmentCount();
        BIGPaymentsEntitiesEnvironments GetPaymentsEntityEnvironment(int Index);
        BIGPaymentsEntitiesEnvironments GetPaymentsEntityEnvironmentByID(int ID);
        void ClearPaymentsEntityEnvironmentList();
        #endregion

        #region Payment notes
        /////ExportXLS -- Novembre 2014
        bool ExportXLSPaymentCityUP(String ListNoteID, String PathXLSFile);
        #endregion

        #region PaymentsNotes
        bool LoadPaymentsNotesByWhere(string Where);
        int PaymentsNotesCount();
        BIGPaymentsNotesDB GetPaymentsNotes(int Index);
        BIGPaymentsNotesDB GetNewPaymentsNotes();
        void ClearPaymentsNotesList();

        int CalculatePaymentsNoteFromEntity(int IdEnvironment, string StartDate, string EndTime, string CurrentUser);

        int CalculatePaymentsNoteFromEntityMultipleQuery(int IdEnvironment, string StartDate, string EndTime, string CurrentUser);

        double CountTotalPaymentEntitiesInperiod(String StartDate, string EndTime, int IDProfile);

        #endregion

        #region MeasureUnits
        bool LoadMeasureUnitByWhere(string Where);
        int MeasureUnitCount();
        BIGMeasureUnitDB GetMeasureUnit(int Index);
        BIGMeasureUnitDB GetNewMeasureUnit();
        void ClearMeasureUnitList();
        #endregion

        #region PaymentsNoteDetails
        bool LoadPaymentsNoteDetailsByWhere(string Where);
        int PaymentsNoteDetailsCount();
        BIGPaymentsNoteDetailsDB GetPaymentsNoteDetails(int Index);
        BIGPaymentsNoteDetailsDB GetNewPaymentsNoteDetails();
        void ClearPaymentsNoteDetailsList();
        #endregion

        #region Emergency lamps

        #region Emergency lamps

        bool LoadEmergencyLampsByWhere(string Where);
        bool LoadEmergencyLampsByQueryString(string Query);
        bool LoadEmergencyLampsByGroupID(int GroupId);
        bool LoadEmergencyLampsByIdParent( int IdParent);
        int EmergencyLampsCount();
        BIGEmergencyLampsDB GetEmergencyLamp(int Index);
        BIGEmergencyLampsDB GetEmergencyLampByID(int ID);
        BIGEmergencyLampsDB GetNewEmergencyLamp();
        void ClearEmergencyLampsList();


        #endregion

        #region Emergency lamps groups

        bool LoadEmergencyLampsGroupsByWhere(string Where);
        bool LoadEmergencyLampsGroupsByQueryString(string Query);
        bool LoadEmergencyLampsGroupsByLampID(int LampId);
        int EmergencyLampsGroupsCount();
        BIGEmergencyLampsGroupsDB GetEmergencyLampsGroup(int Index);
        BIGEmergencyLampsGroupsDB GetEmergencyLampsGroupByID(int ID);
        BIGEmergencyLampsGroupsDB GetNewEmergencyLampGroup();
        void ClearEmergencyLampsGroupsList();
        #endregion

        #region Emergency lamps / groups

        bool LoadEmergencyLampsEmergencyLampsGroupsByID(int IDLamp, int IDGroup);
        int EmergencyLampsEmergencyLampsGroupsCount();
        void ClearEmergencyLampsEmergencyLampsGroupsList();
        BIGEmergencyLampsEmergencyLampsGroupsDB GetEmergencyLampEmergencyLampGroups(int Index);
        bool RemoveEmergencyLampsEmergencyLampsGroupsRelation(int IDLamp, int IDGroup);
        BIGEmergencyLampsEmergencyLampsGroupsDB GetNewEmergencyLampEmergencyLampGroup();

        #endregion

        bool ResetEmergencyLampsAfterImport();

        /// <summary>
        /// Both IdGroup and IdEmergencyLamp are passed; ObjKind tells which object the request is
        /// about.
        /// </summary>
        string GetEmergencyLampAddress(EmergencyLamps_ObjectKind ObjKind, int IdGroup, int IdEmergencyLamp, EmergencyLamps_TestKind TestKind);

        bool CheckCustomIDDevicePresence(int CustomID, string InstanceGUID);

        #endregion

        #region Emergency lamps reports
        bool LoadEmergencyLampsReportsByWhere(string Where);
        int EmergencyLampsReportsCount();
        BIGEmergencyLampsReportsDB GetEmergencyLampReport(int Index);
        BIGEmergencyLampsReportsDB GetNewEmergencyLampReport();
        void ClearEmergencyLampsReportsList();
        #endregion

        #region Emergency lamps detail reports

        bool LoadEmergencyLampsReportsDetailsByWhere(string Where);
        int EmergencyLampsReportsDetailsCount();
        BIGEmergencyLampsReportsDetailsDB GetEmergencyLampDetailReport(int Index);
        BIGEmergencyLampsReportsDetailsDB GetNewEmergencyLampDetailReport();
        void ClearEmergencyLampsReportsDetailsList();

        #endregion


        #endregion

        #region GroupOfEnvironment-Environment

        bool GenerateGroupOfEnvironmentFromEtsArea();
        /// <summary>Torna la lista delle aree che hanno per parent tree node l'instanceGUID selezionato</summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="OnlyRoot">se vero torna solo le aree senza parent</param>
        /// <returns></returns>
        bool LoadAreaByInstanceGUID(String InstanceGUID, bool OnlyRoot);
        bool LoadGroupOfEnvByInstanceGUID(bool OnlyRoot);
        /// <summary>
        /// Torna le aree che hanno per parent area l'id specificato
        /// </summary>
        /// <param name="IDParentArea"></param>
        /// <returns></returns>
        bool LoadAreaByParentAreaID(int IDParentArea);
        bool LoadGroupOfEnvByParentAreaID(int IDParentArea);
        int AreaCount();
        BIGAreaDB GetArea(int Index);
        BIGAreaDB GetAreaByID(int ID);
        /// <summary>
        /// Torna gli id delle environment relative all'area specificata
        /// </summary>
        /// <param name="AreaID"></param>
        /// <returns></returns>
        string EnvironmentIDRelatedToArea(int AreaID);
        /// <summary>
        /// Groups of environments come back as BIGAreaDB, the same type used for areas.
        /// </summary>
        BIGAreaDB GetGroupOfEnvironmentByID(int ID);
        BIGAreaDB GetNewArea();
        void ClearAreaList();
        bool LoadAreaForAccessMaintenanceByInstanceGUID(string InstanceGUID);
        bool LoadGroupOfEnvForAccessMaintenance();
        int AreaForAccessMaintenanceCount();
        BIGAreaForAccessMaintenance GetAreaForAccessMaintenance(int Index);
        void ClearAreaForAccessMaintenanceList();
        BIGEnvironmentAreaDB GetNewEnvironmentArea();
        BIGEnvironmentAreaDB GetEnvironmentAreaByEnvironmentIDAndAreaID(int IDEnvironment, int IDArea);

        /// <summary>
        /// Child areas have their own list, read with ChildAreaCount and GetChildArea, separate
        /// from AreaCount and GetArea.
        /// </summary>
        bool LoadChildAreaByParentAreaID(int IDParentArea);
        int ChildAreaCount();
        BIGAreaDB GetChildArea(int Index);
        void ClearChildAreaList();


        #endregion

        #region UserGroup & User
        bool LoadUserGroup();
        bool LoadUserGroupByUserID(int IDUser);
        int UserGroupCount();
        BIGUserGroupDB GetUserGroup(int Index);
        BIGUserGroupDB GetUserGroupByID(int ID);
        BIGUserGroupDB GetUserGroupByName(string Name);
        void ClearUserGroupList();
        BIGUserGroupDB GetNewUserGroup();

        bool AddUserGroupObjectRelation(int IDUserGroup, int IDObject, PermissionObjectKind ObjectKind, bool Permission,
            bool ReadOnly, bool Favourite, String Username);
        bool RemoveUserGroupObjectRelation(int IDUserGroup, int IDObject, PermissionObjectKind ObjectKind);

        bool LoadPermissionObjectByIDUserGroup(int IDUserGroup, PermissionObjectKind ObjectKind);
        bool GetPermissionObjectByIDUserIDObject(int IDUserGroup, int ObjectID, PermissionObjectKind ObjectKind);


        int UserGroupPermissionCount();
        BIGPermissionObject GetUserGroupPermission(int Index);
        void ClearUserGroupPermissionList();

        #region User
        bool LoadUser(int LevelProtection);
        bool LoadUserByKindAndUsername(UserKind UserKind, string Username, int CurrentUserLogged_IDLevelProtection, bool Integration);
        bool LoadUserByWhere(string Where);
        bool LoadUserByGroupID(int IDGroup);
        int UserCount();
        BIGUserDB GetUser(int Index);
        BIGUserDB GetUserByID(int ID);
        BIGUserDB GetUserByUsername(string Username);

        /// <summary>
        /// Permette di ricercare un utente in base al telegram chat id, se il chat id non esiste torna null
        /// </summary>
        /// <param name="Username"></param>
        /// <returns></returns>
        BIGUserDB GetUserByTelegramChatID(string TelegramChatID);
        void ClearUserList();
        bool IsUserInUserGroup(int IDUser, int IDUserGroup);
        BIGUserDB GetNewUser();

        bool AddUserObjectRelation(int IDUser, int IDObject, PermissionObjectKind ObjectKind, bool Permission,
            bool ReadOnly, bool Favourite, String Username);
        bool RemoveUserObjectRelation(int IDUser, int IDObject, PermissionObjectKind ObjectKind);

        bool LoadPermissionObjectByIDUser(int IDUser, PermissionObjectKind ObjectKind);
        int UserPermissionCount();
        BIGPermissionObject GetUserPermission(int Index);
        void ClearUserPermissionList();

        /// <summary>
        /// Permette di importare il registro elettronico degli utenti. (Bigmanager..)
        /// </summary>
        /// <param name="BIGServer"></param>
        /// <param name="FileName">PAth del file da importare</param>
        /// <param name="IDLevelProtection">Livello di protezione a cui vengono associati di default questi utenti</param>
        /// <param name="Error">Errore da restituire all'utente</param>
        /// <returns></returns>
        bool ImportUserFromXLS(ref BIGServer3.BIGServer BIGServer, string FileName, int IDLevelProtection, out string Error);
        #endregion
        #region Telegram users

        bool LoadTelegramUsers();

        bool LoadTelegramUsersByStatusAndNameAndSurname(string InstanceGUID, int Status, string Name, string Surname);

        /// <summary>
        /// Ottiene un utente telegram in base al suo ID
        /// </summary>
        /// <param name="ChatId"></param>
        /// <returns></returns>
        BIGTelegramUsersDB GetTelegramUserByChatID(int ChatId);
        int TelegramUserCount();
        BIGTelegramUsersDB GetTelegramUser(int Index);
        void ClearTelegramUserList();
        #endregion
        #endregion

        #region BIGTreeNode
        bool AddUserTreeNodeRelation(int IDUser, int IDTreeNode, bool Permission, bool ReadOnly, String CurrentUsernameEdit);
        bool AddUserGroupTreeNodeRelation(int IDUserGroup, int IDTreeNode, bool Permission, bool ReadOnly, String CurrentUsernameEdit);
        bool RemoveUserTreeNodeRelation(int IDUser, int IDTreeNode, String CurrentUsernameEdit);
        bool RemoveUserGroupTreeNodeRelation(int IDUserGroup, int IDTreeNode, String CurrentUsernameEdit);

        /// <summary>
        /// Despite the Get prefix this returns bool. The tree nodes it finds are kept on the
        /// instance and read through the TreeNodes count and index methods.
        /// </summary>
        bool GetGatewayTreeNodes();
        bool GetVariablesTreeNodes(String CurrentUserLanguage);
        bool LoadChildTreeNodesByIDTreeNode(int IDTreeNode, String InstanceGUID, bool OnlyFromETS, bool AlsoVariable);
        /// <summary>
        /// Carica l'albero da utilizzare per il trasferimento
        /// </summary>
        /// <param name="IDTreeNode"></param>
        /// <returns></returns>
        bool LoadChildTreeNodesByIDTreeNodeWithPermission(int IDTreeNode, String InstanceGUID, bool OnlyFromETS, bool AlsoVariable);
        bool GetTreeNodesByWhereClause(string Where);
        int TreeNodesCount();
        BIGTreeNodeDB GetTreeNodeByIndex(int Index);
        BIGTreeNodeDB GetTreeNodeByHandleIdParentTreeNode(int Handle, String InstanceGUID, int IDParentTreeNode);
        BIGTreeNodeDB GetTreeNodeByIDAddress(int IDAddress);
        /// <summary>
        /// ParentTreeNode is an object, not an ID, so the parent node has to be loaded or created
        /// before this call.
        /// </summary>
        bool AddAddress(string InstanceGUID, string AddressAddress, string AddressName, int IDDeviceKind, bool IsVariable, int DeviceID, BIGTreeNodeDB ParentTreeNode, int AddressTreeNodeHandle, bool CreateTreeNodeForAddress);
        /// <summary>
        /// Returns the created node, so it can be passed straight on as ParentTreeNode to a
        /// following AddNode or AddAddress call.
        /// </summary>
        BIGTreeNodeDB AddNode(BIGTreeNodeDB ParentTreeNode, int IDAddress, string NodeName, int Handle, bool IsVariable, string InstanceGUID);

        bool LoadTreenodesAddressWithPermissionByUserGroup(int IDUserGroup);
        int TreenodesAddressWithPermissionCount();
        IBIGTreeNodeDBANDChildren GetTreenodesAddressWithPermission(int Index);

        /// <summary>
        /// The by-user list has its own count and getter below and does not share entries with the
        /// by-user-group list above.
        /// </summary>
        bool LoadTreenodesAddressWithPermissionByUser(int IDUser);
        int TreenodesAddressWithPermissionByUserCount();
        IBIGTreeNodeDBANDChildren GetTreenodesAddressWithPermissionByUser(int Index);

        #endregion

        #region Functions & LevelProtection
        bool LoadFunction();
        bool LoadFunction(String UserLanguage);
        bool LoadFunctionByCategory(FunctionsCategory Category);
        int FunctionCount();
        BIGFunctionDB GetFunction(int Index);
        bool LoadLevelProtection();
        bool LoadLevelProtection(String UserLanguage);
        int LevelProtectionCount();
        BIGLevelsProtectionDB GetLevelProtection(int Index);
        #endregion

        #region KnownDevice
        bool LoadKnownDevicesByManufacturerSystem(ManufacturerSystem ManufacturerSystem);
        bool LoadKnownDevicesByIDDevice(int ID);
        bool LoadKnownDevicesByManufacturerSystemAndDeviceFamily(ManufacturerSystem ManufacturerSystem, DeviceFamily DeviceFamily);
        bool LoadKnownDevicesByGatewayKind(GatewayKind GatewayKind);
        BIGKnownDeviceDB GetNewKnownDevice();
        int KnownDeviceCount();
        BIGKnownDeviceDB GetKnownDevice(int Index);
        void ClearKnownDeviceList();

        void ClearKnowDeviceForEkinex();

        #endregion
        #region Device

        bool ReplaceMBUSDevice(string InstanceGUID, string OldMBusId, string NewMBusId, string Username);
        bool LoadDeviceByEnvironmentID(int IDEnvironment);
        bool LoadDeviceByWhere(string Where);
        bool LoadAccessControlDeviceByEnvironmentID(int IDEnvironment);
        bool LoadDeviceByManufacturerSystem(ManufacturerSystem ManufacturerSystem);
        bool LoadDeviceByManufacturerSystemAndWhere(ManufacturerSystem ManufacturerSystem, String Where);
        bool LoadMAC2ByDescrAddressTypeDBTypeFirmware(string PhysicalAddress, string Description, MAC_Release TypeFirmware, DeviceFamily TypeDB);
        bool LoadBlumotixKeypadByDescrAddress(string PhysicalAddress, string Description, string IDs);
        int DeviceCount();
        BIGDeviceDB GetDevice(int Index);
        BIGDeviceDB GetDeviceByID(int ID);
        BIGDeviceDB GetDeviceByPhysicalAddress(string InstanceGUID, string PhysicalAddress);
        BIGDeviceDB GetNewDevice();
        void ClearDeviceList();
        bool DeleteAddressesByDeviceID(int IDDevice);
        bool CreateUpdateDeleteCameraAddresses(int ParentrTreeNodeId, int DeviceID, bool Create, bool Delete, GatewayKind gatewayKind);
        bool CreateUpdateDeleteWiegandDeviceAddresses(int ParentrTreeNodeId, int DeviceID, bool Create, bool Delete);
        bool CreateUpdateDeleteAccessControlComponentsAddresses(int ParentrTreeNodeId, int DeviceID, bool Create, bool Delete, GatewayKind gatewayKind);
        bool CreateUpdateDeleteDahuaDeviceAddresses(int ParentrTreeNodeId, int DeviceID, bool Create, bool Delete);
        #endregion

        #region DevicesActions
        bool LoadDevicesActionsByIDDevice(int IDDevice);
        bool LoadDevicesActionsByIDDeviceCardTypeCardDirectionAccessResult(int IDDevice, CardType CardType, MelvetoWCS_AccessControlResult CardDirection, MelvetoWCS_AccessControlResult AccessResult);
        int DevicesActionsCount();
        BIGDevicesActionsDB GetDeviceAction(int Index);
        BIGDevicesActionsDB GetDeviceActionByID(int ID);
        BIGDevicesActionsDB GetNewDeviceAction();
        void ClearDevicesActionsList();
        #endregion

        #region Commands
        bool LoadCommandsByIdDeviceAction(int IDDeviceAction, string UserLanguage);
        int CommandsCount();
        BIGCommand GetCommand(int Index);
        BIGCommand GetNewCommand();
        void ClearCommandsList();
        #endregion
        /// <summary>
        /// Permette di ottenere l'id dell'immagine relativa con nome e di data inferiore o uguale alla data passata
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Date"></param>
        /// <returns></returns>
        int GetImageByNameLastBeforeDate(string Name, string Date);


        bool ClearDuplicatedDeviceKinds();

        bool ResetZIndexInCustomInterfaces();
        bool SetDefaultImageValueForBIGDeviceKind(String IconsFolder, int Size, String ConfigurationFile);
        bool ClearDefaultImageValueForBIGDeviceKind();

        #region Device Kinds

        bool LoadDeviceKindsByWhere(String Where);
        int DeviceKindsCount();
        BIGDeviceKindDB GetDeviceKinds(int Index);
        void ClearDeviceKindsList();
        BIGDeviceKindDB GetNewDeviceKind(string CurrentUserLanguage);

        #endregion

        /// <summary>
        /// export deviceKinds 
        /// </summary>
        /// <param name="IDsToExport"></param>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        bool ExportDeviceKinds(string IDsToExport, string FilePath, string FolderName);

        /// <summary>
        /// improt device kinds from folder
        /// </summary>
        /// <param name="FolderPath"></param>
        /// <param name="GatewayKind"></param>
        /// <param name="ImportAll"></param>
        /// <param name="currentUserLanguage"></param>
        /// <returns></returns>
        bool CheckImportDeviceKinds(string FolderPath, string currentUserLanguage, out string listAlreadyPresentDeviceKind,int GatewayKind);
        /// <summary>
        /// GatewayKind is an int here, while ImportDeviceAndStructure takes the GatewayKind enum,
        /// so callers holding the enum must cast. When the list of device kinds already present is
        /// needed to choose ImportAll, run CheckImportDeviceKinds on the same FolderPath and kind
        /// first.
        /// </summary>
        bool ImportDeviceKinds(string FolderPath, string currentUserLanguage, bool ImportAll, int GatewayKind);
        /// <summary>
        /// Propaga le modifiche associate ad imamgini presenti nelle tabelle
        /// </summary>
        /// <param name="IDDeviceKinds"></param>
        /// <returns></returns>
        bool PropagateModifiedImages(string IDDeviceKinds);

        #region GatewayDataFormat        

        /// <summary>
        /// GatewayKind is an int here as well; pass the enum with an explicit cast.
        /// </summary>
        bool LoadGatewayDataFormatByGatewayKind(int GatewayKind);
        int GatewayDataFormatCount();
        string GetGatewayDataFormat(int Index);
        void ClearGatewayDataFormatList();
        #endregion  

        #region KnownDeviceProperty
        bool LoadPropertyByIDKnownDevice(int IDKnownDevice);
        bool LoadPropertyByIDKnownDevice(int IDKnownDevice, bool FromDatabank);
        int KnownDevicePropertyCount();
        BIGKnownDeviceProperty GetKnownDeviceProperty(int Index);        
        void ClearKnownDevicePropertyList();
        #endregion
        #region MelvetoDeviceDeviceKind
        bool LoadPropertyDBByIDKnownDevice(int IDKnownDevice);
        bool LoadPropertyDBByIDKnownDevice(int IDKnownDevice, bool FromDatabank);
        int KnownDevicePropertyDBCount();
        BIGMelvetoDeviceDeviceKindDB GetKnownDevicePropertyDB(int Index);  
        void ClearKnownDevicePropertyDBList();
        BIGMelvetoDeviceDeviceKindDB GetNewKnownDevicePropertyDB();
        #endregion
        #region LoraAddressDecoding
        bool LoadLoraAddressDecodingByIDMelvetoDeviceDeviceKind(int IDMelvetoDeviceDeviceKind);
        int KnownDeviceLoraAddressDecodingCount();
        BIGLoraAddressDecodingDB GetKnownDeviceLoraAddressDecoding(int Index);
        void ClearKnownDeviceLoraAddressDecodingList();
        BIGLoraAddressDecodingDB GetNewKnownDeviceLoraAddressDecoding();
        #endregion
        #endregion
        #region BACNETDevice
        bool ExistBACNETObjectWithCustomID(int CustomID);
        bool LoadBACNETDevices(string InstanceGUID);
        int BACNETDevicesCount();
        bool ChangeObjectType(BIGBACNETDevice BACNETDevice, BIGBACNETObjectDB BACNETObject, BacnetObjectTypes NewBACNETObjectType, string CurrentUserNameEdit);
        /// <summary>
        /// Metodo che permette di cancellare un indirizzo bachnet a partire dal suo customid loggando l'operazione fatta in history_addresses su root
        /// </summary>
        /// <param name="CustomID"></param>
        void DeleteBACNetAddress(int CustomID, string CurrentUserNameEdit);
        BIGBACNETDevice GetBACNETDevices(int Index);

        void ClearBACNETDevicesList();
        BIGBACNETObjectDB GetBacnetObjectByID(int ID);
        BIGBACNETDevice GetNewBACNETDevice(string InstanceGUID, int IDKnownDevice, string CurrentUsernameEdit);
        BIGBACNETObjectDB GetNewBACNETObject();
        /// <summary>
        /// Metodo che ritorna una nuova proprietà BACNET a seconda del property kind a cui corrisponde
        /// </summary>
        /// <returns></returns>
        IBIGBACNETProperties GetNewBACNETProperty();

        bool DeleteAddressUnderBACNETObject(BIGBACNETObjectDB BACNETObject, string CurrentUserNameEdit);
        #endregion

        #region MQTT/Api device

        /// <summary>
        /// import from file mqtt devices 
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="Error"></param>
        /// <returns></returns>
        bool ImportMQTTKnownDevice(string CurrentUsername, string filePath, out string Error);

        /// <summary>
        /// delete device mqtt from InstanceGUID with "physical address"
        /// </summary>
        /// <param name="PhysicalAddress"></param>
        /// <param name="InstanceGUID"></param>
        /// <param name="CurrentUsername"></param>
        /// <returns></returns>
        bool DeleteDeviceMQTT(int IDDevice, string InstanceGUID, string CurrentUsername);

        /// <summary>
        /// return static device to change
        /// </summary>
        /// <param name="IDDevice"></param>
        /// <param name="Name"></param>
        /// <param name="PhysicalAddress"></param>
        /// <param name="CurrentUsername"></param>
        /// <param name="InstanceGUID"></param>
        /// <returns></returns>
        BIGDeviceDB ChangeMQTTDevice(int IDDevice, int IDKnowDevice, String Name, String PhysicalAddress, String CurrentUsername, string InstanceGUID);

        /// <summary>
        /// insert a new device mqtt
        /// </summary>
        /// <param name="IDKnowDevice"></param>
        /// <param name="Name"></param>
        /// <param name="PhysicalAddress"></param>
        /// <param name="CurrentUsername"></param>
        /// <param name="InstanceGUID"></param>
        /// <returns></returns>
        BIGDeviceDB InsertNewDeviceMQTT(int IDKnowDevice, String Name, String PhysicalAddress, String CurrentUsername, string InstanceGUID, int CustomID);

        /// <summary>
        /// import from file api devices 
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="Error"></param>
        /// <returns></returns>
        bool ImportAPIKnownDevice(string CurrentUsername, string filePath, out string Error);

        /// <summary>
        /// delete device API from InstanceGUID with "physical address"
        /// </summary>
        /// <param name="PhysicalAddress"></param>
        /// <param name="InstanceGUID"></param>
        /// <param name="CurrentUsername"></param>
        /// <returns></returns>
        bool DeleteDeviceAPI(int IDDevice, string InstanceGUID, string CurrentUsername);

        /// <summary>
        /// return static device to change
        /// </summary>
        /// <param name="IDDevice"></param>
        /// <param name="Name"></param>
        /// <param name="PhysicalAddress"></param>
        /// <param name="CurrentUsername"></param>
        /// <param name="InstanceGUID"></param>
        /// <returns></returns>
        BIGDeviceDB ChangeAPIDevice(int IDDevice, int IDKnowDevice, String Name, String PhysicalAddress, String CurrentUsername, string InstanceGUID);

        /// <summary>
        /// insert a new device api
        /// </summary>
        /// <param name="IDKnowDevice"></param>
        /// <param name="Name"></param>
        /// <param name="PhysicalAddress"></param>
        /// <param name="CurrentUsername"></param>
        /// <param name="InstanceGUID"></param>
        /// <returns></returns>
        BIGDeviceDB InsertNewDeviceAPI(int IDKnowDevice, String Name, String PhysicalAddress, String CurrentUsername, string InstanceGUID, int CustomID);



        /// <summary>
        /// Permette di cancellare un device Networking dal database.
        /// </summary>
        /// <param name="IDDevice"></param>
        /// <param name="InstanceGUID"></param>
        /// <param name="CurrentUsername"></param>
        /// <returns></returns>
        bool DeleteDeviceNetwork(int IDDevice, string InstanceGUID, string CurrentUsername,int IDEnvironmentFather);

        /// <summary>
        /// Permette di rinominare e/o changeMethod su device Network/Networking.
        /// </summary>
        /// <param name="IDDevice"></param>
        /// <param name="IDKnowDevice"></param>
        /// <param name="Name"></param>
        /// <param name="PhysicalAddress"></param>
        /// <param name="CurrentUsername"></param>
        /// <param name="InstanceGUID"></param>
        /// <returns></returns>
        BIGDeviceDB ChangeNetworkDevice(int IDDevice, int IDKnowDevice, String Name, String PhysicalAddress, String CurrentUsername, string InstanceGUID, int IDEnvironmentFather);

        /// <summary>
        /// Permette di creare un nuovo dispositivo Network/Networking.
        /// </summary>
        /// <param name="IDKnowDevice"></param>
        /// <param name="Name"></param>
        /// <param name="PhysicalAddress"></param>
        /// <param name="CurrentUsername"></param>
        /// <param name="InstanceGUID"></param>
        /// <param name="CustomID"></param>
        /// <returns></returns>
        BIGDeviceDB InsertNewDeviceNetwork(int IDKnowDevice, String Name, String PhysicalAddress, String CurrentUsername, string InstanceGUID, int IDEnvironmentFather, int CustomID);
        #endregion
        #region EnvironmentDevice
        BIGEnvironmentDeviceDB GetNewEnvironmentDevice();

        /// <summary>
        /// The bool reports the lookup result; EnvironmentDevice is assigned either way, so test
        /// the bool before using the object.
        /// </summary>
        bool GetEnvironmentDeviceByEnvironmentIDAndDeviceID(int IDEnvironment, int IDDevice, out BIGEnvironmentDeviceDB EnvironmentDevice);


        /// <summary>
        /// EnvironmentDevice is out and is assigned on any normal return; check the bool before
        /// using it.
        /// </summary>
        bool AddEnvironmentDeviceRelation(int IDEnvironment, int IDDevice, string Username, out BIGEnvironmentDeviceDB EnvironmentDevice);
        bool RemoveEnvironmentDeviceRelation(int IDEnvironment, int IDDevice);
        #endregion
        #region TimeSlot
        /// <summary>
        /// Carica time slot tramite instanceguid e se buon utente o ospite bb
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="GoodUser"></param>
        /// <returns></returns>
        bool LoadTimeSlots(String InstanceGUID, TimeSlotKind Kind);
        bool LoadTimeSlotsByDeviceID(int IDDevice);
        bool LoadTimeSlotsByMACGroupID(int IDMACGroup);
        int TimeSlotCount();
        BIGTimeSlotDB GetTimeSlot(int Index);
        BIGTimeSlotDB GetTimeSlotByID(int ID);
        void ClearTimeSlotList();
        BIGTimeSlotDB GetNewTimeSlot();
        BIG1TimeSlotDB GetNew1TimeSlot();
        #endregion

        #region HistoryTables
        #region General
        /// <summary>
        /// delete records from in a Cs of ID
        /// REMEMBER if there are deleted addresses or history_telegram don't remove those records. A correct query is the recursive groups selection before CALL this function!
        /// </summary>
        /// <param name="Table"></param>
        /// <param name="IDs"></param>
        /// <returns></returns>
        bool DeleteRecordsByIDs(DBTable Table, string IDs);
        /// <summary>
        /// Insert LOG records
        /// </summary>
        /// <param name="Table"></param>
        /// <param name="InstanceGUID">InstanceGUID = String.Empty to search only by address</param>
        /// <param name="Address"></param>
        /// <returns>True if a new record is inserted, False if record already exists</returns>
        bool InsertLogRecord(DBTable Table, string InstanceGUID, string Address, string DateTime, string Value, UpdateCase UpdateCase, out string PreviousValue, out string PreviousDateTime);
        /// <summary>
        /// Insert records by a HiLevel configuration
        /// </summary>
        /// <param name="Table">Table</param>
        /// <param name="InstanceGUID">InstanceGUID = String.Empty to search only by address</param>
        /// <param name="Address"></param>
        /// <param name="FromDateTime"></param>
        /// <param name="ToDateTime"></param>
        /// <param name="FromValue"></param>
        /// <param name="ToValue"></param>
        /// <param name="Preserve">only history_values</param>
        /// <param name="UpdateCase">only history_values</param>
        /// <param name="SplitBy">FromDateTime + Increment splitted by this value overwrites previous readings</param>
        /// <param name="SplitByNumber">Increment. Remember history_values table has a 1 min resolution</param>
        /// <param name="HiLevelDataFormat">Get the correct value by data format hi level</param>
        /// <returns></returns>
        bool FillLogRecords(DBTable Table, string InstanceGUID, string Address, string FromDateTime, string ToDateTime, string FromValue, string ToValue, UpdateCase UpdateCase, Time_UM SplitBy, int SplitByNumber, string HiLeveldataFormat);
        /// <summary>
        /// Import a log from CSV file
        /// </summary>
        /// <param name="Table"></param>
        /// <param name="FullPathFile"></param>
        /// <returns></returns>
        bool ImportLogFromCSV(DBTable Table, string FullPathFile);
        #endregion
        #region AccessHistory

        /// <summary>
        /// Ottiene il recorset ancora non valorizzato e ancora non postato in database rispetto ai controlli alla cinghia
        /// Riempirlo con dati non è obbligatorio ma suggerito, e quindi postarlo utilizzadno la funzione InsertUpdate
        /// </summary>
        /// <returns></returns>
        BIGAccessHistoryDB GetNewAccessHistory();

        /// <summary>
        /// Populate objects with where condition
        /// </summary>
        /// <param name="WhereClause"></param>
        /// <returns></returns>
        bool LoadHistoryAccesses(String WhereClause);

        /// <summary>
        /// Count for the list read by GetHistoryAccess; the BIGHistoryAccess list filled by
        /// LoadBIGHistoryAccesses has its own count.
        /// </summary>
        int HistoryAccessesCount();

        /// <summary>
        /// Returns HistoryAccess, not BIGHistoryAccess. Pair this with HistoryAccessesCount, never
        /// with BIGHistoryAccessesCount.
        /// </summary>
        HistoryAccess GetHistoryAccess(int Index);

        void ClearHistoryAccessesList();

        /// <summary>
        /// Permette di generare la storia degli accessi per il BigWeb
        /// riempe quindi una collezione di BIGHistoryAccess
        /// </summary>
        /// <param name="WhereClause"></param>
        /// <returns></returns>
        bool LoadBIGHistoryAccesses(string CustomerName, string NRoom, string EnvironmentDescription, string FromDay, string ToDay, int ResultAcces);

        /// <summary>
        /// Restituisce quanti record sono presenti nella collezione
        /// </summary>
        /// <returns></returns>
        int BIGHistoryAccessesCount();

        /// <summary>
        /// Restituisce il record indicizzato nella collezione
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        BIGHistoryAccess GetBIGHistoryAccess(int Index);

        /// <summary>
        /// Cancella tutti i record dalla tabella C_SQL_History_Accesses
        /// </summary>
        void DeleteAllHistoryAccessesRecord();

        #endregion
        #region History presence
        /// <summary>
        /// Populate objects with where condition
        /// </summary>
        /// <param name="WhereClause"></param>
        /// <returns></returns>
        bool LoadHistoryPresences(String WhereClause);

        /// <summary>
        /// Count for the list read by GetHistoryPresence, separate from both BIGHistoryPresences
        /// counts below.
        /// </summary>
        int HistoryPresencesCount();

        /// <summary>
        /// Returns HistoryPresence; index only below HistoryPresencesCount.
        /// </summary>
        HistoryPresence GetHistoryPresence(int Index);

        void ClearHistoryPresencesList();

        /// <summary>
        /// Permette di generare la storia delle presenze per il BigWeb
        /// riempe quindi una collezione di BIGHistoryPresence
        /// </summary>
        /// <param name="WhereClause"></param>
        /// <returns></returns>
        bool LoadBIGHistoryPresencesCompleteRegistry(string CustomerName, string NRoom, string EnvironmentDescription, string FromDay, string ToDay, int ResultAcces, string ProfessionalOrder);

        /// <summary>
        /// Same filters as LoadBIGHistoryPresencesCompleteRegistry without ProfessionalOrder. It
        /// fills a separate list with its own count and getter.
        /// </summary>
        bool LoadBIGHistoryPresences(string CustomerName, string NRoom, string EnvironmentDescription, string FromDay, string ToDay, int ResultAcces);

        /// <summary>
        /// Restituisce quanti record sono presenti nella collezione
        /// </summary>
        /// <returns></returns>
        int BIGHistoryPresencesCompleteRegistryCount();
        /// <summary>
        /// Count for the list filled by LoadBIGHistoryPresences; the complete-registry list uses
        /// BIGHistoryPresencesCompleteRegistryCount.
        /// </summary>
        int BIGHistoryPresencesCount();

        /// <summary>
        /// Restituisce il record indicizzato nella collezione
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        IBIGHistoryPresenceComplete GetBIGHistoryPresenceCompleteCompleteRegistry(int Index);
        /// <summary>
        /// Returns IBIGHistoryPresence from the plain list.
        /// GetBIGHistoryPresenceCompleteCompleteRegistry reads the complete-registry list, and the
        /// two counts must not be mixed.
        /// </summary>
        IBIGHistoryPresence GetBIGHistoryPresence(int Index);

        /// <summary>
        /// Cancella tutti i record dalla tabella C_SQL_History_Presence_Complete_Registry
        /// </summary>
        void DeleteAllHistoryPresencesRecord();

        #endregion
        #region History commands
        /// <summary>
        /// Populate objects with where condition
        /// </summary>
        /// <param name="WhereClause"></param>
        /// <returns></returns>
        bool LoadHistoryCommands(String WhereClause);

        int HistoryCommandsCount();

        HistoryCommand GetHistoryCommand(int Index);

        void ClearHistoryCommandsList();

        /// <summary>
        /// Cancella tutti i record dalla tabella C_SQL_History_Commands
        /// </summary>
        void DeleteAllHistoryCommandsRecord();

        #endregion
        #region History logins
        /// <summary>
        /// Populate objects with where condition
        /// </summary>
        /// <param name="WhereClause"></param>
        /// <returns></returns>
        bool LoadHistoryLogins(string UserLanguage, String WhereClause);

        int HistoryLoginsCount();

        HistoryLogin GetHistoryLogin(int Index);

        void ClearHistoryLoginsList();

        /// <summary>
        /// Cancella tutti i record dalla tabella C_SQL_History_Logins
        /// </summary>
        void DeleteAllHistoryLoginsRecord();

        #endregion
        #region History telegrams
        /// <summary>
        /// Populate objects with where condition
        /// </summary>
        /// <param name="WhereClause"></param>
        /// <returns></returns>
        bool LoadHistoryTelegrams(String WhereClause);

        int HistoryTelegramsCount();

        HistoryTelegram GetHistoryTelegram(int Index);

        void ClearHistoryTelegramsList();

        /// <summary>
        /// The time bounds are split: the day is text while hour and minute are ints. For example,
        /// FromHour 8 with FromMinute 30 starts at 08:30 of FromDay. UpdateCase is an int here,
        /// while InsertLogRecord takes the UpdateCase enum, so callers holding the enum must cast.
        /// </summary>
        bool HistoryTelegramsToCSV(int UpdateCase, string InstanceGUID, string Address, string Name, string FromDay, int FromHour, int FromMinute, string ToDay, int ToHour, int ToMinute, string OutputFile);

        /// <summary>
        /// Cancella tutti i record dalla tabella C_SQL_History_Telegrams
        /// </summary>
        void DeleteAllHistoryTelegramsRecord();

        /// <summary>
        /// Cancella tutti i record dalla tabella C_SQL_History_Values
        /// </summary>
        void DeleteAllHistoryValuesRecord();

        /// <summary>
        /// Cancella tutti i record dalla tabella C_SQL_History_DataProcessed
        /// </summary>
        void DeleteAllHistoryDataProcessedRecord();
        #endregion
        #region History alarms

        /// <summary>
        /// where is a parameter to add a SQL instruction. Example: " AND H.Value=0"
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Room"></param>
        /// <param name="FromDay"></param>
        /// <param name="ToDay"></param>
        /// <param name="FromDaySolution"></param>
        /// <param name="ToDaySolution"></param>
        /// <param name="State"></param>
        /// <returns></returns>
        bool LoadHistoryAlarms(String Name, String Room, String FromDay, String ToDay, String FromDaySolution, String ToDaySolution, String Where);

        int HistoryAlarmsCount();

        BIGHistoryAlarm GetHistoryAlarm(int Index);

        void ClearHistoryAlarmsList();

        /// <summary>
        /// Cancella tutti i record dalla tabella Alarms
        /// </summary>
        void DeleteAllHistoryAlarmsRecord();

        #endregion
        #region History logics

        /// <summary>
        /// where is a parameter to add a SQL instruction. Example: " AND H.Value=0"
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Room"></param>
        /// <param name="FromDay"></param>
        /// <param name="ToDay"></param>
        /// <param name="FromDaySolution"></param>
        /// <param name="ToDaySolution"></param>
        /// <param name="State"></param>
        /// <returns></returns>
        bool LoadHistoryLogics(String Name, BIGLogicKind Kind, String FromDay, String ToDay, String Where);

        int HistoryLogicsCount();

        BIGHistoryLogic GetHistoryLogic(int Index);

        void ClearHistoryLogicsList();

        /// <summary>
        /// Takes no filter, so every history logic record is affected by one call.
        /// </summary>
        void DeleteAllHistoryLogicsRecord();

        #endregion
        #region History dataProcessed

        /// <summary>
        /// Get DataProcess for Graph
        /// </summary>
        /// <param name="IDDataProcess"></param>
        /// <param name="FromDay"></param>
        /// <param name="ToDay"></param>
        /// <returns></returns>
        bool LoadHistoryDataProcessed(int IDDataProcess, String FromDay, int FromHour, int FromMinute, String ToDay, int ToHour, int ToMinute);
        /// <summary>
        /// Get DataProcess for Graph with Where clause
        /// </summary>
        /// <param name="IDDataProcess"></param>
        /// <param name="FromDay"></param>
        /// <param name="FromHour"></param>
        /// <param name="FromMinute"></param>
        /// <param name="ToDay"></param>
        /// <param name="ToHour"></param>
        /// <param name="ToMinute"></param>
        /// <param name="Where"></param>
        /// <returns></returns>
        bool LoadHistoryDataProcessedByWhereClause(int IDDataProcess, String FromDay, int FromHour, int FromMinute, String ToDay, int ToHour, int ToMinute, String Where);
        int HistoryDataProcessedCount();

        BIGHistoryDataProcess GetHistoryDataProcessed(int Index);

        void ClearHistoryDataProcessedList();
        #endregion
        #endregion

        #region BIGSetting

        /// <summary>
        /// Permette di caricare le impostazioni per nome per un utente, non filtra se ne l'utente n le impostazioni esistono.
        /// </summary>
        /// <param name="Names"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        bool LoadSettingsByNames(String Names, int UserID);

        int SettingsCount();

        BIGSetting GetSetting(int Index);

        #endregion

        #region Gateway

        /// <summary>
        /// Permette di capire il produttore di sistemi di controllo accessi attuale. (Non può esserci più di un gateway per sistema di controllo accessi)
        /// </summary>
        /// <returns></returns>
        ManufacturerSystem GetAccessManufacturerSystemByInstanceGUID(String InstanceGUID);
        /// <summary>
        /// Permette di ottenere il produttore di un istanza, il dispositivo non deve essere nè gateway nè versioning
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <returns></returns>
        ManufacturerSystem GetManufacturerSystemByInstanceGUID(String InstanceGUID);
        /// <summary>
        /// Carica gateway per kind e instanceguid non vuoti
        /// </summary>
        /// <param name="Kind"></param>
        /// <returns></returns>
        bool LoadGatewaysByKind(GatewayKind Kind);
        bool LoadAllGateway();
        int GatewaysCount();
        BIGGatewayDB GetGateway(int Index);
        void ClearGatewaysList();
        BIGGatewayDB GetGatewayByID(int ID);
        BIGGatewayDB GetGatewayByInstanceGUID(string InstanceGUID);
        /// <summary>
        /// Permette di ottenere un nuovo BigGateway
        /// </summary>
        /// <returns></returns>
        BIGGatewayDB GetNewGateway(GatewayKind Kind);

        /// <summary>
        /// Support gateways have their own list. GetGatewaySupportByInstanceGUID reads it, not the
        /// one behind GatewaysCount and GetGateway.
        /// </summary>
        bool LoadAllGatewaysSupport();
        int GatewaysSupportCount();
        BIGGatewayDB GetGatewaySupportByInstanceGUID(string InstanceGUID);

        bool LoadGatewaySettingsByInstanceGUID(String InstanceGUID);
        bool LoadGatewaySettingsByIDGateway(int ID);
        int GatewaySettingsCount();
        BIGGatewaySettingDB GetGatewaySetting(int Index);
        /// <summary>
        /// Reads from the settings loaded by LoadGatewaySettingsByInstanceGUID or
        /// LoadGatewaySettingsByIDGateway, so load them for the gateway in question first.
        /// </summary>
        BIGGatewaySettingDB GetGatewaySetting(string Name, string DefaultValue);
        /// <summary>
        /// Returns just the value text. Use GetGatewaySetting when the whole setting object is
        /// needed.
        /// </summary>
        string GetGatewaySettingValue(string Name, string DefaultValue);

        void ClearGatewaySettingsList();
        #endregion
        #region GatewayHandler

        /// <summary>
        /// Populate BIGGatewaysHandler with ALL Gateway Handler kind
        /// Before call them load all gateway if you want to use the collection
        /// </summary>
        /// <returns></returns>
        bool LoadGatewayHandler();
        int GatewayHandlerCount();
        BIGGatewaysHandler GetGatewayHandler(int Index);
        BIGGatewaysHandler GetGatewayHandlerByGatewayKind(GatewayKind GatewayKind);
        void ClearGatewayHandlerList();
        #endregion


        /// <summary>
        /// ReceiverNumbers is one string for all recipients. ErrorMessage is out and set on any
        /// normal return, and the server argument is by ref.
        /// </summary>
        bool SendSMS(String InstanceGUIDGSMGateway, String ReceiverNumbers, String SMSText, String WorkStation,
            ref BIGServer3.BIGServer bigSrv3, out string ErrorMessage);

        #region ToDelete
        #region WeeklyPlanning

        #endregion
        /// <summary>
        /// Carica le logiche secondo il where 
        /// </summary>
        /// <param name="Where"></param>
        /// <returns></returns>
        bool LoadWeeklyPlanningByWhere(String Where);

        int WeeklyPlanningCount();

        BIGWeeklyPlanningDB GetWeeklyPlanning(int Index);

        void ClearWeeklyPlanning();
        #endregion

        #region BIGLogic
        /// <summary>
        /// Carica le logiche secondo il where 
        /// </summary>
        /// <param name="Where"></param>
        /// <returns></returns>
        bool LoadBIGLogicsByDescription(BIGLogicKind Kind, String Description);
        bool LoadBIGLogicsByGroup(int IDGroup);

        int BIGLogicsCount();

        BIGLogicDB GetBIGLogic(int Index);
        void ClearBIGLogicsList();
        BIGLogicDB GetBIGLogicByID(int ID);
        BIGLogicDB GetNewBIGLogic();

        /// <summary>
        /// Permette di clonare una logica nel corrente database (Crea l'oggetto in memoria e salva quindi su database)
        /// </summary>
        /// <param name="SourceID"></param>
        /// <param name="Username"></param>
        /// <returns></returns>
        BIGLogicDB CloneBIGLogic(int SourceID, String Username);

        /// <summary>
        /// Permette di clonare una logica nel corrente database (Crea l'oggetto in memoria e salva quindi su database)
        /// </summary>
        /// <param name="SourceID"></param>
        /// <param name="Username"></param>
        /// <returns></returns>
        BIGLogicDB CloneBIGLogicWithChange(int SourceID, String Username, String ChangeString);
        /// <summary>
        /// Permette di clonare una logica nel corrente database (Crea l'oggetto in memoria e salva quindi su database)
        /// </summary>
        /// <param name="SourceID"></param>
        /// <param name="Username"></param>
        /// <returns></returns>
        BIGLogicDB CloneBIGLogic(BIGLogicDB SourceLogic, String Username);
        /// <summary>
        /// Permette di clonare una logica nel corrente database (Crea l'oggetto in memoria e salva quindi su database)
        /// </summary>
        /// <param name="SourceID"></param>
        /// <param name="Username"></param>
        /// <returns></returns>
        BIGLogicDB CloneBIGLogic(BIGLogicDB SourceLogic, String Username, String ChangeString);
        /// <summary>
        /// Permette di creare la logica in modo che la coppa di regole descritta in <see cref="BIG.Static.Enum.AccessStrategy"/>
        /// </summary>
        /// <param name="BIGLogic"></param>
        /// <param name="LogicFunction"></param>
        /// <returns></returns>
        bool GenerateLogicRPN(BIGLogicDB BIGLogic, out string LogicFunction);


        #region BIGLogicConditions

        bool LoadBIGLogicConditionsByBIGLogicID(int IDBIGLogic);
        int BIGLogicConditionCount();
        BIGLogicConditionDB GetBIGLogicCondition(int Index);
        BIGLogicConditionDB GetNewBIGLogicCondition();
        void ClearBIGLogicConditionsList();
        #endregion
        #region BIGLogicSchedule  
        /// <summary>
        /// Returns a single schedule, so through this lookup a logic has at most one schedule.
        /// </summary>
        BIGLogicScheduleDB GetBIGLogicScheduleByBIGLogicID(int IDBIGLogic);
        BIGLogicScheduleDB GetBIGLogicScheduleByID(int ID);
        BIGLogicScheduleDB GetNewBIGLogicSchedule();
        #endregion 
        #region BIGLogicScenarioTrue
        bool LoadBIGLogicScenarioTrueByBIGLogicID(int IDBIGLogic);
        bool LoadBIGLogicScenarioTrueByScenarioID(int IDScenario);
        int BIGLogicScenarioTrueCount();
        BIGLogicScenarioTrueDB GetBIGLogicScenarioTrue(int Index);
        BIGLogicScenarioTrueDB GetNewBIGLogicScenarioTrue();
        void ClearBIGLogicScenarioTrueList();
        #endregion
        #region BIGLogicScenarioFalse
        bool LoadBIGLogicScenarioFalseByBIGLogicID(int IDBIGLogic);
        bool LoadBIGLogicScenarioFalseByScenarioID(int IDScenario);
        int BIGLogicScenarioFalseCount();
        BIGLogicScenarioFalseDB GetBIGLogicScenarioFalse(int Index);
        BIGLogicScenarioFalseDB GetNewBIGLogicScenarioFalse();
        void ClearBIGLogicScenarioFalseList();
        #endregion

        /// <summary>
        /// The Condition flag selects which side the scenarios are tied to, so one call serves both
        /// the true and the false scenario relations. ScenarioIDs carries several IDs as text.
        /// </summary>
        void SaveLogicScenariosRelation(bool Condition, String ScenarioIDs, int IDLogic);
        void SaveLogicCalendarsRelation(String CalendarIDs, int IDLogic);
        void RemoveLogicCalendarsRelation(String CalendarIDs, int IDLogic);
        /// <summary>
        /// Takes the same Condition flag as SaveLogicScenariosRelation; passing the wrong value
        /// targets the other side's relations.
        /// </summary>
        void RemoveLogicScenariosRelation(bool Condition, string ScenarioIDs, int IDLogic);

        #region BIGLogicGroups
        bool LoadBIGLogicGroups();
        int BIGLogicGroupsCount();
        BIGLogicGroupDB GetBIGLogicGroup(int Index);
        void ClearBIGLogicGroupsList();
        BIGLogicGroupDB GetNewBIGLogicGroup();
        #endregion



        #region BIGLogicLog
        /// <summary>
        /// Carica gli alarmi in base ai parametri specificati
        /// </summary>
        /// <param name="WhereClause">Condizione aggiuntiva da utilizzare per restringere il campo,il nome della tabella deve essere specificato per tutti i campi
        /// es. C_SQL_Alarms.ID=0</param>
        /// <returns></returns>
        bool LoadBIGLogicLogs(String WhereClause);

        int BIGLogicLogsCount();

        BIGLogicLogDB GetBIGLogicLog(int Index);

        BIGLogicLogDB GetBIGLogicLogByID(int ID);

        /// <summary>
        /// Cancella tutti i record dalla tabella BIGLogicLog
        /// </summary>
        void ClearBIGLogicLogsList();

        #endregion

        #endregion


        #region CardPOSHistory
        /// <summary>
        /// Carica lo storico delle carte POS senza nessuna condizione
        /// </summary>
        /// <returns></returns>
        bool LoadCardPOSHistory();

        /// <summary>
        /// Carica lo storico delle carte POS per ID della carta specifica
        /// </summary>
        /// <param name="IDCustomer">ID della carta</param>
        /// <returns></returns>
        bool LoadCardPOSHistoryByCardID(int IDCard);

        /// <summary>
        /// Carica lo storico della carta POS per specifica operazione definita in OperationPOS
        /// </summary>
        /// <param name="Operation">operazione dell-(Enum.OperationPOS.ResetPOS)-o-(Enum.OperationPOS.ResetPOS)</param>
        /// <returns></returns>
        bool LoadCardPOSHistoryByOperation(OperationPOS Operation);

        /// <summary>
        /// Carica lo storico delle carte POS per ID della carta e per specifica operazione
        /// </summary>
        /// <param name="IDCustomer">ID della carta</param>
        /// <param name="Operation">operazione dell'Enum.OperationPOS.ResetPOS o dell'Enum.OperationPOS.ResetPOS</param>
        /// <returns></returns>
        bool LoadCardPOSHistoryByCardIDAndOperation(int IDCard, OperationPOS Operation);

        /// <summary>
        /// Conta il numero di record caricati tramite le funzioni LoadCardPOSHistoryBy
        /// </summary>
        /// <returns></returns>
        int CardPOSHistoryCount();

        /// <summary>
        /// Riporta l'oggetto <see cref="BIGCardPOSHistoryDB"/> specificato per indice, contenuto in memoria. 
        /// </summary>
        /// <param name="Index">Indice dell'elemento da recuperare. Il range è 0 a 
        /// <see cref="CardPOSHistoryCount"/>.</param>
        /// <returns><see cref="BIGCardPOSHistoryDB"/>riempito con i dati contenuti in memoria che rappresenta la storia della carta POS</returns>
        BIGCardPOSHistoryDB GetCardPOSHistory(int Index);

        /// <summary>
        /// Rimuove tutti i record in memoria che fanno riferimento a <see cref="BIGCardPOSHistoryDB"/>
        /// </summary>
        void ClearCardPOSHistoryList();

        #endregion

        #region Macgroup and MACPlantcode
        /// <summary>
        /// Ottiene il recorset ancora non valorizzato e ancora non postato in database
        /// Riempirlo con dati non è obbligatorio ma suggerito, e quindi postarlo utilizzadno la funzione InsertUpdate
        /// </summary>
        /// <returns></returns>
        BIGMACPlantCodeDB GetNewMACPlantCode(String InstanceGUID);

        /// <summary>
        /// Ottiene il recorset ancora non valorizzato e ancora non postato in database
        /// Riempirlo con dati non è obbligatorio ma suggerito, e quindi postarlo utilizzadno la funzione InsertUpdate
        /// </summary>
        /// <returns></returns>
        BIGMACGroupDB GetNewMACGroup(String InstanceGUID);

        BIGMACPlantCodeDB GetMACPlantCodeByID(int ID);

        BIGMACPlantCodeDB GetMACPlantCodeByCode(int Code);
        /// <summary>
        /// Popola colleziorne MACPlantCodes
        /// </summary>
        /// <param name="WhereClause"></param>
        /// <returns></returns>
        bool LoadMACPlantCodesByInstanceGUID(String InstanceGUID);

        bool LoadMACPlantCodesByDeviceID(int IDDevice);

        int MACPlantCodesCount();
        BIGMACPlantCodeDB GetMACPlantCode(int Index);
        void ClearMACPlantCodesList();


        BIGMACGroupDB GetMACGroupByID(int ID);

        BIGMACGroupDB GetMACGroupByIndex(int Index);
        /// <summary>
        /// Popola colleziorne MACGroups
        /// </summary>
        /// <param name="WhereClause"></param>
        /// <returns></returns>
        bool LoadMACGroupsByInstanceGUID(String InstanceGUID);

        bool LoadMACGroupsByDeviceID(int IDDevice);

        int MACGroupsCount();
        BIGMACGroupDB GetMACGroup(int Index);
        void ClearMACGroupsList();


        #region Relations

        #region MACGroups/Devices
        /// <summary>
        /// Popola colleziorne MACGroupsDevices
        /// </summary>
        /// <param name="WhereClause"></param>
        /// <returns></returns>
        bool LoadMACGroupsDevicesByGroupIDAndDeviceID(int IDGroup, int IDDevice);

        int MACGroupssDevicesCount();
        void ClearMACGroupsDevicesList();
        /// <summary>
        /// Permette di ottenere un nuovo oggetto BIGMACGroupDeviceDB che però ancora non è in database
        /// </summary>
        /// <returns></returns>
        BIGMACGroupDeviceDB GetNewMACGroupDevice();
        bool RemoveMACGroupDeviceRelation(int IDGroup, int IDDevice);
        #endregion
        #region MACPlantCodes/Devices
        /// <summary>
        /// Popola colleziorne MACPlantCodesDevices
        /// </summary>
        /// <param name="WhereClause"></param>
        /// <returns></returns>
        bool LoadMACPlantCodesDevicesByPlantCodeIDAndDeviceID(int IDPlantCode, int IDDevice);

        int MACPlantCodesDevicesCount();
        void ClearMACPlantCodesDevicesList();

        /// <summary>
        /// Permette di ottenere un nuovo oggetto <see cref="BIGMACPlantCodeDeviceDB"/> che però in quel momento non esiste ancora su database.
        /// </summary>
        /// <returns></returns>
        BIGMACPlantCodeDeviceDB GetNewMACPlantCodeDevice();

        /// <summary>
        /// Cancella una relazione tra PlantCode e device
        /// </summary>
        /// <param name="IDPlantCode"></param>
        /// <param name="IDDevice"></param>
        /// <returns></returns>
        bool RemoveMACPlantCodeDeviceRelation(int IDPlantCode, int IDDevice);

        #endregion
        #region MACGroups/TimeSlot
        /// <summary>
        /// Popola colleziorne MACGroupsTimeSlots
        /// </summary>
        /// <param name="WhereClause"></param>
        /// <returns></returns>
        bool LoadMACGroupsTimeSlotsByGroupIDAndTimeSlotID(int IDGroup, int IDTimeSlot);

        int MACGroupsTimeSlotsCount();
        void ClearMACGroupsTimeSlotsList();
        BIGMACGroupTimeSlotDB GetMACGroupTimeSlot(int Index);
        /// <summary>
        /// Permette di ottenere un nuovo oggetto <see cref="BIGMACGroupTimeSlotDB"/>.
        /// </summary>
        /// <returns></returns>
        BIGMACGroupTimeSlotDB GetNewMACGroupTimeSlot();

        bool RemoveMACGroupTimeSlotRelation(int IDGroup, int IDTimeSlot);

        #endregion
        #region TimeSlot/Devices
        bool LoadMACTimeSlotsDevicesByTimeSlotIDAndDeviceID(int IDTimeSlot, int IDDevice);
        int MACTimeSlotsDevicesCount();
        BIGMACTimeSlotDeviceDB GetMACTimeSlotDevice(int Index);
        void ClearMACTimeSlotsDevicesList();

        #endregion

        #endregion
        #endregion

        #region Maintenance

        /// <summary>
        /// Permette di caricare le attività di manutenzione in base ad una where clause specificata
        /// </summary>
        /// <param name="Where"></param>
        /// <returns></returns>
        bool LoadMaintenanceByWhere(String Where);

        int MaintenanceCount();


        BIGMaintenanceDB GetNewMaintenance();

        BIGMaintenanceDB GetMaintenance(int Index);

        BIGMaintenanceDB GetMaintenanceByID(int ID);

        void ClearMaintenanceList();
        #endregion

        #region Log_Maintenance
        bool LoadLogMaintenanceByWhere(String Where);

        int LogMaintenanceCount();

        BIGLog_MaintenanceDB GetNewLogMaintenance();

        BIGLog_MaintenanceDB GetLogMaintenance(int Index);

        BIGLog_MaintenanceDB GetLogMaintenanceByID(int ID);

        void ClearLogMaintenanceList();
        #endregion

        #region Calendar
        /// <summary>
        /// Permette di restituire true se un calendario ha delle relazioni
        /// </summary>
        /// <param name="IDCalendar"></param>
        /// <returns></returns>
        bool CheckIfCalendarHasRelations(int IDCalendar);
        /// <summary>
        /// Carica calendario tramite where, se where vuoto carica tutto
        /// </summary>
        /// <param name="WhereClause"></param>
        /// <returns></returns>
        bool LoadCalendars(String WhereClause);
        /// <summary>
        /// Permette di caricare i calendari in base alla where clausola passata
        /// </summary>
        /// <param name="Query"></param>
        /// <returns></returns>
        bool LoadCalendarsByQuery(string Query);
        bool LoadCalendarsByBIGLogicID(int IDBigLogic);
        int CalendarsCount();
        BIGCalendarDB GetCalendar(int Index);
        BIGCalendarDB GetCalendarByID(int ID);
        void ClearCalendarList();

        BIGCalendarDB GetNewCalendar();
        BIGCalendarDB GetNewCalendarAsClone(int IDCalendarSource);

        /// <summary>
        /// Permette di ricaricare una specifica BIGCalendarDB
        /// </summary>
        /// <param name="Calendar"></param>
        /// <returns></returns>
        bool ReloadCalendar(BIGCalendarDB Calendar);

        /// <summary>
        /// Permette di cancellare i calendari eliminati dalla lista che rimarrebbero a consumare memoria inutihlmente.
        /// </summary>
        void ClearListFromDeletedCalendars();
        #endregion

        #region Media

        BIGMediaRelationsDB GetNewMediaRelations();
        /// <summary>
        /// Despite its Load prefix this returns the relation directly instead of filling a list.
        /// </summary>
        BIGMediaRelationsDB LoadMediaRelationsByIDMediaObjectKindObjectId(int IDMedia, MediaObjectKind ObjectKind, int ObjectID);
        bool LoadMediaByWhere(string WhereClause);
        bool LoadMediaByKind(MediaKind Kind);
        bool LoadMediaByKindAndRelationsObjectKindObjectId(MediaKind MediaKind, MediaObjectKind ObjectKind, int ObjectID);
        int MediaCount();
        BIGMediaDB GetMedia(int Index);
        BIGMediaDB GetMediaByID(int ID);
        void ClearMediaList();
        BIGMediaDB GetNewMedia();

        /// <summary>
        /// Import Sip musical Contacts from CSV file
        /// </summary>
        /// <param name="PathCsv"></param>
        /// <returns></returns>
        bool ImportMedia(MediaKind MediaKind, string PathCsv, string InstanceGUID);

        bool CreateUpdateDeleteSIPAddresses(int ParentrTreeNodeId, int MediaID, bool Create, bool Delete);

        string GetPhoneNumberClear(string PhoneNumber);
        #endregion

        #region UserGroupsMedia
        bool LoadUserGroupsMediaByWhere(string WhereClause);
        bool LoadUserGroupsMediaByKindAndUserGroupID(MediaKind Kind, int UserGroupID);
        int UserGroupsMediaCount();
        BIGUserGroupsMediaDB GetUserGroupsMedia(int Index);
        BIGUserGroupsMediaDB GetUserGroupsMediaByID(int ID);
        void ClearUserGroupsMediaList();
        BIGUserGroupsMediaDB GetNewUserGroupMedia();
        #endregion
        #region UsersMedia
        bool LoadUsersMediaByWhere(string WhereClause);
        bool LoadUsersMediaByKindAndUserID(MediaKind Kind, int UserGroupID);
        int UsersMediaCount();
        BIGUsersMediaDB GetUsersMedia(int Index);
        BIGUsersMediaDB GetUsersMediaByID(int ID);
        void ClearUsersMediaList();
        BIGUsersMediaDB GetNewUserMedia();

        string GetUsersContactsList(int IDUser);
        #endregion

        #region BIGModbusMemoryAddress
        bool LoadModbusMemoryAddresses(string WhereClause);
        bool LoadModbusMemoryAddressesByIDDevice(int IDDevice);
        int ModbusMemoryAddressesCount();
        BIGModbusMemoryAddressDB GetModbusMemoryAddress(int Index);
        BIGModbusMemoryAddressDB GetModbusMemoryAddressByID(int ID);
        void ClearModbusMemoryAddressList();
        BIGModbusMemoryAddressDB GetNewModbusMemoryAddress();

        BIGModbusMemoryAddressRangeDB GetModbusMemoryAddressRangeByID(int ID);
        string GetModbusAddressesForGatewayWriteSetup(string InstanceGUID);
        string GetModbusDevicesForGatewayWriteSetup(String InstanceGUID);

        /// <summary>
        /// IgnoreDeviceID leaves one device out of the comparison, so an edit can pass the device's
        /// own ID and not match itself. The field to compare is named as text.
        /// </summary>
        bool IsModbusDeviceAlreadyPresent(string InstanceGUID, string FieldName, string Value, int IgnoreDeviceID);
        bool GetModbusDeviceByCustomDescription(string InstanceGUID, string CustomDescription);
        /// <summary>
        /// ExceptionMessage is out and set on any normal return; check the bool before treating it
        /// as an error text.
        /// </summary>
        bool Modbus_ImportXSY(int DeviceID, int ParentTreeNodeID,
            string FullFileName, out string ExceptionMessage);


        #endregion
        #region BIGADSAdress
        BIGADSAdressesDB GetNewADSAddress();

        string GetNewADSAddressAddress(string ShortDescription);
        bool LoadADSAddressesByParentTreeNode(int IDParentTreeNode);
        void ClearADSAddresses();
        int ADSAddressesCount();
        BIGADSAdressesDB GetADSAddress(int Index);
        BIGADSAdressesDB GetADSAddressByID(int ID);

        #endregion
        #region Alarms

        bool CreateAlarmForAlarmAddresses(string CurrentUserName, string AlarmPrefix);

        bool LoadAlarms(bool Active, bool Solved);
        int AlarmsCount();
        BIGAlarm GetAlarm(int Index);
        void ClearAlarmsList();
        #endregion

        #region TypeAlarm
        bool LoadTypeAlarms(String UserLanguage);
        int TypeAlarmsCount();
        BIGTypeAlarmDB GetTypeAlarm(int Index);
        BIGTypeAlarmDB GetNewBIGTypeAlarm(String UserLanguage);
        void ClearTypeAlarmsList();
        #endregion

        #region BlackBox
        bool LoadBlackBoxByWhere(string Where);
        int BlackBoxCount();
        void ClearBlackBoxList();
        BIGBlackBoxDB GetBlackBox(int Index);
        #endregion

        #region Addresses
        /// <summary>
        /// Permette di caricare gli indirizzi secondo determinate condizioni
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="UserLanguage"></param>
        /// <param name="InstanceGUID"></param>
        /// <param name="Address"></param>
        /// <param name="Name"></param>
        /// <param name="FullName"></param>
        /// <param name="DataKind"></param>
        /// <param name="ServiceRead"></param>
        /// <param name="LogRequired"></param>
        /// <param name="PeriodicalRead"></param>
        /// <param name="Variable"></param>
        /// <returns></returns>        
        bool LoadAddresses(int UserID, String UserLanguage, String InstanceGUID, String Address, String Name, String FullName, String DataKind, int ServiceRead, int LogRequired, int PeriodicalRead, int Variable, int ModbusRangeID, string IDsIn);
        /// <summary>
        /// Reads the list filled by LoadAddresses, which holds Classes.Web.BIGAddress. The light
        /// variant below keeps BIGAddressDB objects in a list of its own with its own count.
        /// </summary>
        int AddressesCount();
        Classes.Web.BIGAddress GetAddress(int Index);
        void ClearAddressesList();
        /// <summary>
        /// double cannot hold null, so each limit travels with a ...Null flag, and that flag is how
        /// "no limit" is expressed. The ...Log limits follow the same pairing. The limits are
        /// positional doubles, so a swapped pair such as Min and Max compiles without error.
        /// </summary>
        bool UpdateAddressData(int IDAddress, bool ServiceRead, int ReadInterval, bool LogRequired, double LogOnValueMinChange, int LogOnSecondsElapsed, 
            double SendOnValueMinChange, int SendOnSecondsElapsed, String Username, bool MinAllowedValueNull, bool MaxAllowedValueNull, double MinAllowedValue, double MaxAllowedValue,
            bool MinAllowedValueNullLog, bool MaxAllowedValueNullLog, double MinAllowedValueLog, double MaxAllowedValueLog, 
            bool RestoreAfterReset,double LogOffset, int CounterKind, int IdMeasureUnit);

        /// <summary>
        /// Ottiene il nuovo read interval per l'indirizzo specificato se il gateway che riporta l'indirizzo specificato è modbus e relativo ad un range. (Torna read interval corrente se il gateway non è modbus oppure se la modalità non è relative a un range oppure se l'indirizzo non è modbus)
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="Address"></param>
        /// <returns></returns>
        int GetNewReadIntervalForModbusRangeIDByAddress(String InstanceGUID, String Address);

        /// <summary>
        /// Verifica se un valore appartiene alla lista dei possibili valori e ritorna L'enumerazione corrispondente
        /// </summary>
        /// <param name="InstanceGUI"></param>
        /// <param name="Address"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        BIG.Static.Enum.HiLevelDataFormat IsValidValueForAddress(String InstanceGUI, String Address, String Value);


        //Addresses light (as bigAddressDB)

        bool LoadAddressesLight(int UserID, String UserLanguage, String InstanceGUID, String Address, String Name, String FullName, String DataKind, int ServiceRead, int LogRequired, int PeriodicalRead, int Variable, int ModbusRangeID, string IDsIn);
        /// <summary>
        /// Count for the light list; it does not include entries loaded by LoadAddresses, and
        /// AddressesCount does not include these.
        /// </summary>
        int AddressesLightCount();
        BIGAddressDB GetAddressLight(int Index);
        BIGAddressDB GetAddressLightByID(int ID);
        void ClearAddressesLightList();

        #endregion

        #region AddressesQueries

        int GetAddressesCountByDeviceKind(int DeviceKind);

        #endregion

        #region AlarmActive

        /// <summary>
        /// Carica tutti gli allarmi attivi.
        /// </summary>
        /// <returns></returns>
        bool LoadActiveAlarms();

        /// <summary>
        /// Carica gli allarmi in base allo state desiderato
        /// </summary>
        /// <param name="State"></param>
        /// <returns></returns>
        bool LoadActiveAlarmsByState(BIGLogicLogState State);

        int ActiveAlarmCount();

        BIGAlarmActive GetActiveAlarm(int Index);

        /// <summary>
        /// Torna l'allarme attivo in base al logic ID passato come parametro e lo state.
        /// Se non ci sono allarmi attivi torna l'istanza dell'oggetto vuota.
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        BIGAlarmActive GetActiveAlarmByIDLogic(int IDLogic, BIGLogicLogState State);

        /// <summary>
        /// Ritorna il numero di allarmi attivi in base ad un determinato stato.
        /// </summary>
        /// <returns>In caso di errore torna -1</returns>
        int GetAlarmsCountByIDLogicAndState(int IDLogic, BIGLogicLogState State);

        void ClearActiveAlarmsList();

        #endregion

        #region AlarmsFiltered


        #endregion

        #region Traces
        bool LoadTraces(String UserLanguage, BIG.Static.Enum.BlackBox.Area Area, BIG.Static.Enum.BlackBox.Section Section, BIG.Static.Enum.BlackBox.Category Category, BIG.Static.Enum.BlackBox.SubCategory SubCategory, BIG.Static.Enum.BlackBox.Action Action);
        int TracesCount();
        Classes.Web.BIGTrace GetTrace(int Index);
        void ClearTraceList();
        /// <summary>
        /// Permette di resetare l'elenco delle parole da cercare nella tracciatura
        /// </summary>
        void ClearTraceKeywords();
        /// <summary>
        /// Permette di aggiungere una parola dall'elenco delle parole da cercare nella tracciatura
        /// </summary>
        void AddTraceKeyword(String Keyword);
        #endregion

        #region Report
        bool LoadReports();
        int ReportCount();
        BIGReportDB GetReport(int Index);
        BIGReportDB GetReportByID(int ID);
        void ClearReportList();
        BIGReportDB GetNewReport();

        //Recupero le logiche legate al report
        bool LoadBIGLogicsByReportID(int IDReport);
        int ReportLogicsCount();
        Classes.Web.BIGGenericItem GetReportLogic(int Index);
        void ClearReportLogicList();

        bool IsBIGLogicRelatedWithReport(int IDLogic, int IDReport);

        //Colonne di un report
        bool LoadReportColumnsByIDReport(int IDReport);
        int ReportColumnCount();
        BIGReportColumnDB GetReportColumn(int Index);
        BIGReportColumnDB GetReportColumnByID(int ID);
        void ClearReportColumnList();
        BIGReportColumnDB GetNewReportColumn();

        /// <summary>
        /// Permette di creare la lista delle righe generate dal report passato in parametro
        /// </summary>
        /// <param name="ID">ID del report desiderato</param>
        /// <param name="FromDatetime">Data da</param>
        /// <param name="ToDatetime">Data a</param>
        /// <returns></returns>
        bool GenerateReport(int ID, String FromDatetime, String ToDatetime);

        /// <summary>
        /// The signature holds one Year and one Month, so a period crossing a month end cannot be
        /// expressed in one call. For example, FromDay 1 and ToDay 15 covers the first fifteen days
        /// of the given month. ExceptionMessage is out and set on any normal return.
        /// </summary>
        bool GenerateCustomXSLX(int ID, int Year, int Month, int FromDay, int ToDay, String DestintionFullFileName, out string ExceptionMessage);


        void ClearReportRowsList();
        int ReportRowsCount();
        /// <summary>
        /// Each row comes back as a single string, so any splitting into columns is left to the
        /// caller.
        /// </summary>
        String GetReportRow(int Index);

        void SaveReportLogicsRelation(String LogicIDs, int IDReport);
        void RemoveReportLogicsRelation(String LogicIDs, int IDReport);

        bool ExportPresenceForCustomerInPeriod(String CustomerName, string NRoom, String FromDatetime, String ToDatetime, string DestintionFullPath);

        bool ElaboratePeriodEnergy(String FilePath, string InstanceGUIDAddresses, string StartDate, string EndDate,Time_UM Granularity, out string Error);
        #endregion

        #region Chart
        bool LoadCharts();
        int ChartCount();
        BIGChartDB GetChart(int Index);
        BIGChartDB GetChartByID(int ID);
        void ClearChartList();
        BIGChartDB GetNewChart();
        bool LoadChartSeriesByIDChart(int IDChart);
        int ChartSerieCount();
        BIGChartSerieDB GetChartSerie(int Index);
        BIGChartSerieDB GetChartSerieByID(int ID);
        void ClearChartSerieList();
        BIGChartSerieDB GetNewChartSerie();
        /// <summary>
        /// Permette di generare i grafici dei periodi totali (bilanci giornalieri mensili) 
        /// </summary>
        /// <returns></returns>
        bool GenerateChartForEnergyPeriods(BIG.Static.Enum.Time_UM Granularity, String Username);

        /// <summary>
        /// Permette di generare la lista interna (buffer) dei punti da visualizzare sul grafico esterno.
        /// l'elenco può essere richiamato utilizzando le funzioni ChartSerieValuesCount() e GetChartSerieValue(index)
        /// </summary>
        /// <param name="ID_DataProcess"></param>
        /// <param name="FromDatetime"></param>
        /// <param name="ToDatetime"></param>
        /// <returns></returns>
        bool GenerateChartSerieValues(int ID_DataProcess, String FromDatetime, String ToDatetime);
        /// <summary>
        /// Permette di generare la lista interna (buffer) dei punti di un dato indirizzo da visualizzare sul grafico esterno.
        /// l'elenco può essere richiamato utilizzando le funzioni ChartSerieValuesCount() e GetChartSerieValue(index)
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="InstanceGUID"></param>
        /// <param name="FromDatetime"></param>
        /// <param name="ToDatetime"></param>
        /// <returns></returns>
        bool GenerateChartSerieValues(string Address, string InstanceGUID, string FromDatetime, string ToDatetime, string DateTimeExcluded, BIG.Static.Enum.ChartSerieKind ChartSerieKind);
        void ClearChartSerieValuesList();
        int ChartSerieValuesCount();
        Classes.BIGChartSerieValue GetChartSerieValue(int Index);
        #endregion

        #region ChartFolder
        bool LoadChartFolders();
        int ChartFolderCount();
        BIGChartFolderDB GetChartFolder(int Index);
        BIGChartFolderDB GetChartFolderByID(int ID);
        void ClearChartFolderList();
        BIGChartFolderDB GetNewChartFolder();
        #endregion


        /// <summary>
        /// check all time slot if there is the first checkin (default days and times for customers) or checkout (default times for groups)
        /// </summary>
        void CheckTimeSlotAll();


        #region EmptyDBQueries
        bool LoadEmptyDBQueries();
        int EmptyDBQueriesCount();
        /// <summary>
        /// Returns the query text at an index of the list loaded by LoadEmptyDBQueries.
        /// </summary>
        String GetEmptyDBQuery(int Index);
        /// <summary>
        /// Runs the query by index, not by text. The index must come from the same load that
        /// GetEmptyDBQuery was read from, because a reload or ClearEmptyDBQueriesList in between
        /// changes what an index points to.
        /// </summary>
        bool ExecuteEmptyDBQuery(int Index);

        void ClearEmptyDBQueriesList();
        #endregion

        #region CustomInterfaces
        /// <summary>
        /// Check count of custominterfaces from file
        /// </summary>
        /// <returns></returns>
        int ExistCustomInterfacesInDB();

        /// <summary>
        /// Mandatory query to put customer staff and curren customer in dataaccess context for v3 filters
        /// </summary>
        /// <param name="IDCurrentCustomerStaff"></param>
        /// <returns></returns>
        bool UpdateDB();

        /// <summary>
        /// Update database to match custom interface structure
        /// </summary>
        /// <returns></returns>
        bool UpdateDBCustomInterface();

        /// <summary>
        /// Update database to match custom interface structure with all custominterfaces
        /// </summary>
        /// <returns></returns>
        bool UpdateDBCustomInterfaceComplete(string IDSCustomInterface);

        /// <summary>
        /// Permette di caricare i nomi delle interfacce custom com ele icone, non specifica cosa visualizzare e nascondere
        /// Don't use this function to load a complete interface
        /// </summary>
        /// <param name="AlsoVirtual"></param>
        /// <returns></returns>
        bool LoadCustomInterfacesSimple(int IDUser, bool AlsoVirtual);
        /// <summary>
        /// Loads all custom interface, ignore virtual field
        /// </summary>
        /// <param name="IDUser"></param>
        /// <returns></returns>
        bool LoadAllCustomInterfacesSimple(int IDUser);

        /// <summary>
        /// Permette di caricare le custom interfaces che si trovano sotto una determinata cartella.
        /// </summary>
        /// <param name="IDFolder"></param>
        /// <returns></returns>
        bool LoadCustomInterfacesSimpleByIDFolder(int IDUser, int IDFolder);
        int CustomInterfacesSimpleCount();
        Classes.Web.BIGCustomInterfaceSimple GetCustomInterfaceSimple(int Index);
        void ClearCustomInterfacesSimpleList();

        /// <summary>
        /// Ottiene una interfaccia completa alla quale manca ancora di caricare i componenti, e relativo interfaccia
        /// Chiamando questa funzione il componente si mette in attesa di caricare CustomInterfaceGUIDID che è l'ID della custominterface interna
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        Classes.Web.BIGCustomInterface GetCustomInterfaceByID(int ID);

        bool LoadComponentsByCustomInterfaceID(int IDCustomInterface, String UserLanguage, bool ShowGroups);
        int ComponentsCount();
        Classes.Web.BIGComponentGUI GetComponent(int Index);

        /// <summary>
        /// Ottiene l'oggetto BIGCustomInterfaceDB
        /// </summary>
        /// <param name="ID">id custominterface</param>
        /// <param name="IDUser">current user</param>
        /// <param name="UserLanguage">current user language</param>
        /// <param name="ShowGroups">GUI visual group.</param>
        /// <returns></returns>
        BIGCustomInterfaceDB GetCustomInterfaceDBByID(int ID, int IDUser, String UserLanguage, bool ShowGroups);
        /// <summary>
        /// Relative to custom interface DB, es GetComponent.
        /// </summary>
        /// <param name="IDCustomInterface"></param>
        /// <param name="IDUser"></param>
        /// <param name="UserLanguage"></param>
        /// <param name="ShowGroups"></param>
        /// <returns></returns>
        bool LoadComponentsByCustomInterfaceDBID(int IDCustomInterface, int IDUser, String UserLanguage, bool ShowGroups);
        /// <summary>
        /// Component list for the DB-based custom interface, filled by
        /// LoadComponentsByCustomInterfaceDBID. It is separate from ComponentsCount and
        /// GetComponent.
        /// </summary>
        int ComponentsDBCount();
        BIGComponentGUIDB GetComponentDB(int Index);




        // New clases to rebuild browser side enviroment
        BIGCustomInterfaceDB GetNewCustomInterfaceDB(string Name);
        /// <summary>
        /// New clase to componet
        /// This Gui component is itself componet
        /// </summary>
        /// <returns></returns>
        BIGComponentGUIDB GetNewComponentGUIDB();
        BIGComponentGUIDB GetNewGUIComponentDBByKind(String UserLanguage, bool ShowGroups, GUIComponent ComponentKind);
        BIGComponentGUIShapeLayoutDB GetNewComponentShapeLayout();
        BIGComponentGUIStateImageDB GetNewComponentStateImage();

        #region CustomInterfaceFolder
        bool LoadCustomInterfaceFolders();
        int CustomInterfaceFolderCount();
        BIGCustomInterfaceFolderDB GetCustomInterfaceFolder(int Index);
        BIGCustomInterfaceFolderDB GetCustomInterfaceFolderByID(int ID);
        void ClearCustomInterfaceFolderList();
        BIGCustomInterfaceFolderDB GetNewCustomInterfaceFolder();
        #endregion
        #region import|export Custom interface
        int ImportCustomInterfaceFromXML(string FileXmlPath, String CustomInterfaceName, string InstanceGUID, string ChangeMethod);
        #endregion
        #endregion

        #region Notifiche
        bool LoadNotifications();
        bool LoadNotificationsByName(String Name);
        int NotificationsCount();
        BIGNotificationDB GetNotification(int Index);
        BIGNotificationDB GetNotificationByID(int ID);
        BIGNotificationDB GetNewBIGNotification();
        void ClearNotificationsList();

        #region NotificationRelations

        #region Notification-Object BIGLOGIC, ADDRESS
        void SaveNotificationRelation(String NotificationIDs, NotificationObjectKind ObjectKind, int ObjectID);

        void RemoveNotificationRelation(String NotificationIDs, NotificationObjectKind ObjectKind, int ObjectID);

        bool LoadNotificationByObjectKindAndID(NotificationObjectKind ObjectKind, int IDObject);

        /// <summary>
        /// Send a general notification to defined targets for a type of notification (Eg. fire detection gsm message,email message, pager message, sms service message eg).
        /// </summary>
        /// <param name="bigSrv3"></param>
        /// <param name="IDNotification">Targets id</param>
        /// <param name="UseDefaultText">use default text stored in database or custom</param>
        /// <param name="CustomText">Utilizzato se la procedura UseDefaultText è false</param>
        /// <param name="CustomTitle">Utilizzato se la procedura UseDefaultText è false</param>
        /// <returns></returns>
        bool SendGenericNotification(ref BIGServer3.BIGServer bigSrv3, int IDNotification, bool UseDefaultText, String CustomText, String CustomTitle);
        #endregion

        #region Notification-User BIGNOTIFICATIONUSERS
        bool LoadNotificationUsersByNotificationIDUserIDNotificationKind(int NotificationID, int UserID, NotificationKind NotificationKind);

        /// <summary>
        /// Permission is an int here, not a bool as in the user and user-group object relations.
        /// </summary>
        void SaveNotificationUsers(int NotificationID, String UsersIDs, NotificationKind NotificationKind, int Permission);

        /// <summary>
        /// Takes no Permission, so the entries are selected by notification, users and kind only.
        /// </summary>
        void RemoveNotificationUsers(int NotificationID, String UsersIDs, NotificationKind NotificationKind);

        void ClearNotificationUsersList();

        int NotificationUsersCount();

        BIGNotificationUsers GetNotificationUser(int Index);
        #endregion
        #region Notification-Global user groups BIGNOTIFICATIONUSERGROUPS
        bool LoadNotificationUsergroupsByNotificationIDUsergroupsIDNotificationKind(int NotificationID, int UserGroupID, NotificationKind NotificationKind);
        void SaveNotificationUsergroups(int NotificationID, String UsergroupsIDs, NotificationKind NotificationKind);
        void RemoveNotificationUsergroups(int NotificationID, String UsergroupsIDs, NotificationKind NotificationKind);
        void ClearNotificationUserGroupsList();
        int NotificationUserGroupsCount();
        BIGNotificationUserGroups GetNotificationUserGroup(int Index);
        #endregion
        #region Notifcation-User schedule BIGNOTIFICATIONSCHEDULEUSERS
        bool LoadNotificationTimeSlotByNotificationIDTimeSlotIDNotificationKind(int NotificationID, int TimeSlotID, NotificationKind NotificationKind);

        void SaveNotificationTimeSlots(int NotificationID, String TimeSlotsIDs, NotificationKind NotificationKind);

        void RemoveNotificationTimeSlots(int NotificationID, String TimeSlotsIDs, NotificationKind NotificationKind);

        void ClearNotificationTimeSlotsList();

        int NotificationTimeSlotsCount();

        BIGNotificationTimeSlots GetNotificationTimeSlot(int Index);
        #endregion
        #region Notification-Calendar logic BIGNOTIFICATIONCALENDARS
        bool LoadNotificationCalendarByNotificationIDCalendarIDNotificationKind(int NotificationID, int CalendarsIDs, NotificationKind NotificationKind, string CountryCode);

        void SaveNotificationCalendars(int NotificationID, String CalendarsIDs, NotificationKind NotificationKind);

        void RemoveNotificationCalendars(int NotificationID, String CalendarsIDs, NotificationKind NotificationKind);

        void ClearNotificationCalendarsList();

        int NotificationCalendarsCount();

        BIGNotificationCalendars GetNotificationCalendars(int Index);
        #endregion


        BIGNotificationDB CloneBIGNotification(int SourceID, string Username);

        /// <summary>
        /// Permette di clonare una logica nel corrente database (Crea l'oggetto in memoria e salva quindi su database)
        /// </summary>
        /// <param name="SourceID"></param>
        /// <param name="Username"></param>
        /// <returns></returns>
        BIGNotificationDB CloneBIGNotification(BIGNotificationDB SourceNotification, string Username);


        /// <summary>
        /// Permette di inserire le notifiche associando al servizio sip il contatto telefonico preso da un file csv
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        bool GenerateSIPNotificationFromCSV(String FilePath, String instanceGUID);
        #endregion

        #region Customer notification
        /// <summary>
        /// Send a notification to a customer
        /// </summary>
        /// <param name="bigSrv3"></param>
        /// <param name="CurrentCustomer">Customer target</param>
        /// <param name="CurrentCard">Current card</param>
        /// <returns></returns>
        bool SendNotificationToCustomer(ref BIGServer3.BIGServer bigSrv3, BIGCustomerStaffDB CurrentCustomer, BIGCardDB CurrentCard);

        bool SendNotificationToCustomer(ref BIGServer3.BIGServer bigSrv3, BIGCustomerStaffDB CurrentCustomer, BIGCardDB CurrentCard, int IDNotification);

        #endregion

        #endregion

        #region Scenario
        bool LoadScenarios();
        bool LoadScenariosByName(String Name);
        int ScenarioCount();
        BIGScenarioDB GetScenario(int Index);
        BIGScenarioDB GetScenarioByID(int ID);
        BIGScenarioDB GetNewScenario();
        void ClearScenarioList();

        /// <summary>
        /// Permette di ridefinire gli stati dei parametri associati allo scenario a partire adagli stati osservabili all'interno di Bigsolution
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        bool SetCommandValuesAsActualStates(int ID);

        #region ScenarioCommand
        bool LoadScenarioCommandsByIDScenario(int IDScenario);

        int ScenarioCommandCount();

        BIGScenarioCommandDB GetScenarioCommand(int Index);

        BIGScenarioCommandDB GetNewScenarioCommand();

        void ClearScenarioCommandList();
        #endregion

        #endregion

        #region DataProcessFolder

        bool RemoveDataProcessFolderEnergyPeriodRelation(int IDDataProcessFolder, int IDAddress);
        bool AddDataProcessFolderEnergyPeriodRelation(int IDDataProcessFolder, int IDAddress, String Username);
        bool LoadDataProcessFolders();
        bool LoadEnergyPeriodFolders();
        int DataProcessFolderCount();
        BIGDataProcessFolderDB GetDataProcessFolder(int Index);
        BIGDataProcessFolderDB GetDataProcessFolderByID(int ID);
        void ClearDataProcessFolderList();

        BIGDataProcessFolderDB GetNewDataProcessFolder();
        #endregion

        #region DataProcess
        bool LoadDataProcess();
        bool LoadDataProcessByNameAndObjectKind(string Name, DataProcessObjectKind DataProcessObjectKind);
        bool LoadDataProcessByFolderID(int IDFolder);
        int DataProcessCount();
        BIGDataProcessDB GetDataProcess(int Index);
        BIGDataProcessDB GetDataProcessByID(int ID);
        void ClearDataProcessList();

        BIGDataProcessDB GetNewDataProcess();
        #endregion

        #region PaymentProfile
      

        bool LoadPaymentProfile(String where);

        int PaymentProfileCount();
        BIGPaymentProfileDB GetPaymentProfile(int Index);
        void ClearPaymentProfileList();
        BIGPaymentProfileDB GetNewPaymentProfile();
        #endregion
        #region Generic items
        /// <summary>
        /// Carica un generic item
        /// </summary>
        /// <param name="Query">Query da eseguire sul database (Bisogna selezonare i campi con gli alias ItemID e ItemName)</param>
        /// <returns></returns>
        bool LoadGenericItems( String Query);

        bool LoadGenericItems(String FieldID, String FieldName, String TableName,
            String WhereClause, String FieldOrderBy);

        int GenericItemsCount();

        Classes.Web.BIGGenericItem GetGenericItem(int Index);

        void ClearGenericItemsList();

        /// <summary>
        /// Parent-aware items have their own list, read with GenericItemsWithParentCount and
        /// GetGenericItemWithParent, separate from GenericItemsCount.
        /// </summary>
        bool LoadGenericItemsWithParent(String Query);

        bool LoadGenericItemsWithParent(String FieldID, String FieldName, String FieldParentID, String TableName,
            String WhereClause, String FieldOrderBy);

        int GenericItemsWithParentCount();

        Classes.Web.BIGGenericItemWithParent GetGenericItemWithParent(int Index);

        void ClearGenericItemsWithParentList();
        #endregion

        #region Communication
        /// <summary>
        /// Ottiene da lato webserver la collezione di BIGCommunicationsDB
        /// </summary>
        /// <returns></returns>
        bool LoadCommunication();
        /// <summary>
        /// Ottiene da lato webserver la collezione di BIGCommunicationsDB per una specifica WhereClause
        /// </summary>
        /// <returns></returns>
        bool LoadCommunicationByWhere(String Where);
        /// <summary>
        /// Ottiene da lato webserver la collezione di BIGCommunicationsDB per una specifica tipologia
        /// </summary>
        /// <param name="Kind">Tipologia di comunicazione</param>
        /// <returns></returns>
        bool LoadCommunicationByKind(Communications_Kind  Kind);
        /// <summary>
        /// Numero di comunicazioni caricate
        /// </summary>
        /// <returns></returns>
        int CommunicationCount();
        BIGCommunicationsDB GetCommunication(int Index);
        BIGCommunicationsDB GetCommunicationByID(int ID);
        void ClearCommunicationList();
        #endregion

       

        #region BIGTranslation
        /// <summary>
        /// Permette di ottenere un nuovo oggetto BIGTranslation che poi va inserito al di fuori di questo metodo 
        /// per essere utilizzato.
        /// </summary>
        /// <returns></returns>
        BIGTranslationDB GetNewTranslation();

        /// <summary>
        /// Permette di impostare ad Enabled = false, Missing = TRUE le traduzioni secondo il filtro scelto. 
        /// NOTE. Per azzerare tutte le traduzioni utilizzare l'identify nella forma: %%%. 
        /// Se non si aggiorna il campo Identify utilizzare il where nella forma: where Identify like '%%%'
        /// </summary>
        /// <see>Abilita istruzione wildcard su microsoft anche il % come questo:  SELECT * FROM "table" WHERE "field" like '%ab%c'</see>
        /// <returns></returns>
        bool LoadTranslationByWhere(String Where);

        /// <summary>
        /// Permette di ottenere le traduzioni per un dispositivo preciso o per una stringa contenenti il testo parametro.
        /// Il testo parametro specificato nella forma: ABC={Text} oppure Text.
        /// </summary>
        /// <str>AdressName</str>
        /// <param name="IDComponent">ID del componente se a -1 viene annullaot questo filtro</param>
        /// <returns></returns>
        bool LoadTranslationByString(String StringToSearch, bool OnlyMissing);

        int TranslationCount();

        BIGTranslationDB GetTranslation(int Index);

        BIGTranslationDB GetTranslationByID(int ID);

        void ClearTranslationList();

        /// <summary>
        /// Esporta il file XLSX da sistemare dai traduttori
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        bool ExportTranlations(String FilePath);
        /// <summary>
        /// Importa il file XLSX sistemato dai traduttori
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        bool ImportTranlations(String FilePath, String CurrentUsername);

        /// <summary>
        /// Permette di sostituire un identify aggiornando le stringhe di traduzione e le tracciature
        /// </summary>
        /// <param name="OldIdentify"></param>
        /// <param name="NewIdentify"></param>
        /// <returns></returns>
        bool ReplaceIdentifyTranslation(String OldIdentify, String NewIdentify);

        #endregion

        #region Licence

        /// <summary>
        /// Permette di importare le informazioni della licenza da un file esterno selezionato dall'utente.
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="MachineID"></param>
        /// <param name="Username"></param>
        /// <param name="KeyRegistration"></param>
        /// <param name="KeyVersion"></param>
        /// <param name="KeyModules"></param>
        /// <param name="Exception"></param>
        /// <returns>Ritorna true se la procedura viene eseguita in un ambiente lato client (SKCM 1.0). Viceversa false in caso di questo applicativo o dell'applicativo lato server. </returns>
        bool GetLicenceFromFile(string FilePath, out string MachineID, out string Username, out string KeyRegistration, out string KeyVersion, out string KeyModules, out string Exception);
        #endregion

        #region SaltoKSTags
        bool LoadSaltoKSTag(string WhereClause, bool OnlyNotAssociated);

        int SaltoKSTagCount();

        BIGSaltoKSTagDB GetSaltoKSTag(int Index);

        void ClearSaltoKSTagList();
        #endregion


        #region Workstations
        bool LoadWorkstations();
        int WorkstationCount();
        BIGWorkstationDB GetWorkstation(int Index);
        #endregion


        /// <summary>
        /// Permette di ottenere il nome della stanza passando come parametro address prenotation color 
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="Address"></param>
        /// <returns></returns>
        string GetRoomNameFromAddress(string InstanceGUID, string Address);
    }
}
