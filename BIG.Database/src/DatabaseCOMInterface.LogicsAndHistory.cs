using System;
using System.Runtime.InteropServices;
using BIG.Static;
using BIG.Database.Classes; 
using System.IO;
using System.Collections.Generic;
using BIG.Database.Classes.Web;


namespace BIG.Database
{

    /// <summary>
    /// Implementamento della classe per l'interrogazione del database
    /// </summary>
    public partial class DatabaseCOMInterface : IDatabaseCOMInterface
    {
              

        #region Classe per la gestione base dati
        #region Gestione fasce orarie
        /// <summary>
        /// Restituisce l'oggetto BIGTimeSlot
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGTimeSlotDB GetTimeSlot(int Index
            )
        {
            
                if (listTimeSlot != null && Index < listTimeSlot.Count)
                    return listTimeSlot[Index];
                return null;
               
            
        }

        /// <summary>
        /// Restituisce l'oggetto BIGTimeSlot cercandolo in base all'ID di assegnazione
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public BIGTimeSlotDB GetTimeSlotByID(int ID
            )
        {
           
            BIGTimeSlotDB TimeSlotFind = null;
            if (listTimeSlot != null)
            {
                int index = listTimeSlot.FindIndex(ts => ts.ID == ID);
                if (index > -1)
                    TimeSlotFind = listTimeSlot[index];
            }
            if (TimeSlotFind == null)
            {
                bigQuery.GetTimeSlotByID(ID, out TimeSlotFind);
            }

            return TimeSlotFind;
        }
        /// <summary>
        /// Cancella la lista delle fasce orarie caricate in ram
        /// </summary>
        public void ClearTimeSlotList()
        {
            
            if (listTimeSlot != null)
            {
                listTimeSlot.Clear();
                listTimeSlot = null;
            }
              
               
            
        }
        #endregion

        #region Gestione archivi
        #region Gestione array dei record da cancellare
        /// <summary>
        /// Cancella i record indicati attraverso un elenco di id
        /// </summary>
        /// <param name="Table">Indica la tabella</param>
        /// <param name="IDs">Indica gli id dei record da cancellare</param>
        /// <returns></returns>
        public bool DeleteRecordsByIDs(
            BIG.Static.Enum.DBTable Table,
            string IDs
            )
        {
            
                return bigQuery.DeleteRecordsByIDs(Table, IDs);

            

        }

        #endregion

        #region Gestione Log
        #region Gestione inserimento record dello storico
        /// <summary>
        /// Inserisce i valori del log all'interno del DB
        /// </summary>
        /// <param name="Table">Indica la tabella</param>
        /// <param name="InstanceGUID">Guid dell'istanza dello studio</param>
        /// <param name="Address">Indirizzo gruppo</param>
        /// <param name="DateTime">Indica il a data e ora</param>
        /// <param name="Value">Valore da inserire</param>
        /// <param name="UpdateCase">Tipologia del messaggio</param>
        /// <param name="PreviousValue">Valore precedentemente memorizzato</param>
        /// <param name="PreviousDateTime">Data e ora dell'invio precedente</param>
        /// <returns></returns>
        public bool InsertLogRecord(
                            BIG.Static.Enum.DBTable Table,
                            string InstanceGUID,
                            string Address,
                            string DateTime,
                            string Value,
                            BIG.Static.Enum.UpdateCase UpdateCase,
                            out string PreviousValue,
                            out string PreviousDateTime
                            )
        {
           
                return bigQuery.InsertLogRecord(Table, InstanceGUID, Address, DateTime, Value, UpdateCase, out PreviousValue, out PreviousDateTime);
            
            
        }
        #endregion

        #region Gestione Snap Log
        /// <summary>
        /// Inserisce i record dello snap log di BIG nella tabella registro
        /// </summary>
        /// <param name="Table">Indica la tabella</param>
        /// <param name="InstanceGUID">Guid dell'istanza dello studio</param>
        /// <param name="Address">Indirizzo gruppo</param>
        /// <param name="FromDateTime">Data e ora di inizio per il riempimento</param>
        /// <param name="ToDateTime">Data e ora di fine per il riempimento</param>
        /// <param name="FromValue">Valore del controllo di ingresso di partenza per il riempimento</param>
        /// <param name="ToValue">Valore del controllo di ingresso di fine per il riempimento</param>
        /// <param name="UpdateCase">Tipo di Telegramma da impostare per la funzione di riempimento</param>
        /// <param name="SplitBy">Tipologia di campionamento utilizzato per esempio minuti ore ecc.</param>
        /// <param name="SplitByNumber">Valore di campionamento utilizzato.</param>
        /// <param name="HiLeveldataFormat">Formato dei valori per i dettati.</param>
        /// <returns></returns>
        public bool FillLogRecords
        (
            BIG.Static.Enum.DBTable Table,
            string InstanceGUID,
            string Address,
            string FromDateTime,
            string ToDateTime,
            string FromValue,
            string ToValue,
            BIG.Static.Enum.UpdateCase UpdateCase,
            BIG.Static.Enum.Time_UM SplitBy,
            int SplitByNumber,
            string HiLeveldataFormat
        )
            {

            return bigQuery.FillLogRecords(Table, InstanceGUID, Address, FromDateTime, ToDateTime, FromValue, ToValue, UpdateCase, SplitBy, SplitByNumber, HiLeveldataFormat);
        }


        /// <summary>
        /// Esegue l'importazione in un'unica query dei record di log a partire da un file in formato CSV
        /// </summary>
        /// <param name="Table">Indica la tabella nella quale importare il LOG</param>
        /// <param name="FullPathFile">Indica il percorso del file nel quale si troverà il log</param>
        /// <returns></returns>
        public bool ImportLogFromCSV(BIG.Static.Enum.DBTable Table, string FullPathFile)
        {
            if (File.Exists(FullPathFile))
            {
                string[] Lines = File.ReadAllLines(FullPathFile);
                List<string> QueryList = new List<string>();
                for (int i = 1; i <= Lines.GetUpperBound(0); i++)
                {
                    switch (Table)
                    {
                        case Static.Enum.DBTable.LOG_NEW:
                            {
                                string[] LineSplitted = Lines[i].Split(new Char[] { ';' }, StringSplitOptions.None);
                                string UpdateCase = ((int)Static.Enum.UpdateCase.DIMMABLE).ToString();
                                if (LineSplitted[8] == Static.Enum.UpdateCase.EVENT.ToString())
                                {
                                    
                                    UpdateCase = ((int)Static.Enum.UpdateCase.EVENT).ToString();
                                }
                                else if(LineSplitted[8] == Static.Enum.UpdateCase.BLOCKED.ToString())
                                {
                                    
                                    UpdateCase = ((int)Static.Enum.UpdateCase.BLOCKED).ToString();
                                }
                                else if (LineSplitted[8] == Static.Enum.UpdateCase.ON_OFF.ToString())
                                {
                                    
                                    UpdateCase = ((int)Static.Enum.UpdateCase.ON_OFF).ToString();
                                }
                                else if (LineSplitted[8] == Static.Enum.UpdateCase.INPUT_VALUE.ToString())
                                {
                                    UpdateCase = ((int)Static.Enum.UpdateCase.INPUT_VALUE).ToString();
                                }
                                else if (LineSplitted[8] == Static.Enum.UpdateCase.SCENE.ToString())
                                {
                                    UpdateCase = ((int)Static.Enum.UpdateCase.SCENE).ToString();
                                }

                                DateTime ReLogDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(LineSplitted[0].Replace("/", "-") + " " + LineSplitted[1]);
                                if (LineSplitted.GetUpperBound(0) == 8)
                                {
                                    QueryList.Add("IF (SELECT COUNT(ID) FROM LOG_TELEGRAMS WHERE INSTANCEGUID='" + Conversion.StrToSQL(LineSplitted[3]) + "' AND ADDRESS='" + Conversion.StrToSQL(LineSplitted[4]) + "' AND DATEDIFF(second, LOG_DATETIME, " + Conversion.DateTimeToSQL(ReLogDate) + ") BETWEEN -1 AND 1) = 0 " +
                                        "IF (SELECT COUNT(ID) FROM ADDRESSES WHERE INSTANCEGUID='" + Conversion.StrToSQL(LineSplitted[3]) + "' AND ADDRESS='" + Conversion.StrToSQL(LineSplitted[4]) + "') = 0 " +
                                            "INSERT INTO LOG_TELEGRAMS (SOURCE_ADDRESS, DESCRIPTION_SOURCE_ADDRESS, ADDRESS, DESCRIPTION_ADDRESS, DESCRIPTION_ADDRESS_FULL, INSTANCEGUID, DESCRIPTION_GATEWAY, STATE, LOG_DATETIME, UPDATECASE, ID_DEVICE_KIND,MANUALINSERTED) " +
                                            "VALUES ('0.0.0', 'NOT FOUND', '" + Conversion.StrToSQL(LineSplitted[4]) + "','" + Conversion.StrToSQL(LineSplitted[5]) + "', '" + Conversion.StrToSQL(LineSplitted[6]) + "','" + Conversion.StrToSQL(LineSplitted[3]) + "','" + Conversion.StrToSQL(LineSplitted[2]) + "','" + Conversion.StrToSQL(LineSplitted[7].Replace(",", ".")) + "'," + Conversion.DateTimeToSQL(ReLogDate) + "," + UpdateCase + ", NULL, 1) " +
                                        "ELSE " +
                                        "INSERT INTO LOG_TELEGRAMS (SOURCE_ADDRESS, DESCRIPTION_SOURCE_ADDRESS, ADDRESS, DESCRIPTION_ADDRESS, DESCRIPTION_ADDRESS_FULL, INSTANCEGUID, DESCRIPTION_GATEWAY, STATE, LOG_DATETIME, UPDATECASE, ID_DEVICE_KIND,MANUALINSERTED) " +
                                            "SELECT ISNULL(DEVICES.PHYSICAL_ADDRESS, '0.0.0'), ISNULL(DEVICES.DESCRIPTION, 'NOT FOUND'), '" + Conversion.StrToSQL(LineSplitted[4]) + "','" + Conversion.StrToSQL(LineSplitted[5]) + "', '" + Conversion.StrToSQL(LineSplitted[6]) + "','" + Conversion.StrToSQL(LineSplitted[3]) + "','" + Conversion.StrToSQL(LineSplitted[2]) + "','" + Conversion.StrToSQL(LineSplitted[7].Replace(",", ".")) + "'," + Conversion.DateTimeToSQL(ReLogDate) + "," + UpdateCase + ", ISNULL(ADDRESSES.ID_DEVICE_KIND, 'NOT FOUND'), 1 FROM ADDRESSES LEFT OUTER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.[ID_ADDRESS]=ADDRESSES.ID LEFT OUTER JOIN DEVICES ON DEVICES.[ID]=ADDRESSES_DEVICES.[ID_DEVICE] WHERE ADDRESSES.INSTANCEGUID='" + Conversion.StrToSQL(LineSplitted[3]) + "' AND ADDRESSES.ADDRESS='" + Conversion.StrToSQL(LineSplitted[4]) + "';");
                                }
                                else
                                {
                                    QueryList.Add("IF (SELECT COUNT(ID) FROM LOG_TELEGRAMS WHERE INSTANCEGUID='" + Conversion.StrToSQL(LineSplitted[3]) + "' AND ADDRESS='" + Conversion.StrToSQL(LineSplitted[4]) + "' AND DATEDIFF(second, LOG_DATETIME, " + Conversion.DateTimeToSQL(ReLogDate) + ") BETWEEN -1 AND 1) = 0 " +
                                            "INSERT INTO LOG_TELEGRAMS (SOURCE_ADDRESS, DESCRIPTION_SOURCE_ADDRESS, ADDRESS, DESCRIPTION_ADDRESS, DESCRIPTION_ADDRESS_FULL, INSTANCEGUID, DESCRIPTION_GATEWAY, STATE, LOG_DATETIME, UPDATECASE, ID_DEVICE_KIND,MANUALINSERTED) " +
                                            "VALUES ('" + Conversion.StrToSQL(LineSplitted[9]) + "', '" + Conversion.StrToSQL(LineSplitted[10]) + "', '" + Conversion.StrToSQL(LineSplitted[4]) + "','" + Conversion.StrToSQL(LineSplitted[5]) + "', '" + Conversion.StrToSQL(LineSplitted[6]) + "','" + Conversion.StrToSQL(LineSplitted[3]) + "','" + Conversion.StrToSQL(LineSplitted[2]) + "','" + Conversion.StrToSQL(LineSplitted[7].Replace(",", ".")) + "'," + Conversion.DateTimeToSQL(ReLogDate) + "," + UpdateCase + ", '" + Conversion.StrToSQL(LineSplitted[11]) + "', 1);");

                                }
                            }
                            break;
                    }
                }
                if (QueryList.Count > 0)
                {
                    return bigQuery.ExecuteNonQueryRequest(QueryList, 30);
                }
            }
            return false;
        }
        #endregion
        #endregion

        #region Gestione cancellazione LOG
        /// <summary>
        /// Cancella tutti i record da rimuovere come previsto dalla tabella HistoryValues
        /// </summary>
        public void DeleteAllHistoryValuesRecord()
        {
            if (bigQuery != null)
            {
                bigQuery.DeleteOldValuesHistoryRecord();
            }
        }
        #endregion

        #region Sezione Logica Combinatoria (PARTE EVOLUTA)
        #region Classe BIGLogicGroupDB
        /// <summary>
        /// Carica l'intera lista dei gruppi di logica
        /// </summary>
        /// <returns></returns>
        public bool LoadBIGLogicGroups()
        {
            ClearBIGLogicGroupsList();

            if (bigQuery != null)
            {
                return bigQuery.GetBIGLogicGroupsByWhereClause("", out listBIGLogicGroups);
            }
            return false;
        }

        /// <summary>
        /// Restituisce la quantità di elementi all'interno della lista dei gruppi di logica
        /// </summary>
        /// <returns></returns>
        public int BIGLogicGroupsCount()
        {
            if (listBIGLogicGroups != null)
            {
                return listBIGLogicGroups.Count;
            }
            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto della classe BIGLogicGroup all'indice specificato
        /// </summary>
        /// <param name="Index"></param>
        public BIGLogicGroupDB GetBIGLogicGroup(int Index)
        {
            if (listBIGLogicGroups != null && Index < listBIGLogicGroups.Count)
                return listBIGLogicGroups[Index];
            return null;
        }

        /// <summary>
        /// Scarica la lista dei gruppi di logica
        /// </summary>
        public void ClearBIGLogicGroupsList()
        {
            if (listBIGLogicGroups != null)
            {
                listBIGLogicGroups.Clear();
                listBIGLogicGroups = null;
            }
        }

        public BIGLogicGroupDB GetNewBIGLogicGroup()
        {
            return new BIGLogicGroupDB(ref bigLogger,bigQuery.ConnectionString, bigQuery.TraceActive);
        }
        #endregion
        #region Classe BIGWeeklyPlanning
        /// <summary>
        /// Restituisce la quantità di elementi all'interno della lista delle pianificazioni settimanali
        /// </summary>
        /// <returns></returns>
        public int WeeklyPlanningCount()
        {
             
                if (listWeeklyPlanning == null)
                    return 0;
                return listWeeklyPlanning.Count;
             
        }

        /// <summary>
        /// Restituisce l'oggetto della classe BIGWeeklyPlanning all'indice specificato
        /// </summary>
        /// <param name="Index"></param>
        public BIGWeeklyPlanningDB GetWeeklyPlanning(int Index)
        {
             
            if (listWeeklyPlanning != null && Index < listWeeklyPlanning.Count)
                return listWeeklyPlanning[Index];
            return null;
               

        }

        /// <summary>
        /// Scarica la lista delle pianificazioni settimanali
        /// </summary>
        public void ClearWeeklyPlanning()
        {
            
                if (listWeeklyPlanning != null)
                {
                    listWeeklyPlanning.Clear();
                    listWeeklyPlanning = null;
                }


             
        }

        /// <summary>
        /// Carica la lista delle pianificazioni settimanali tramite filtro WHERE
        /// </summary>
        /// <returns></returns>
        public bool LoadWeeklyPlanningByWhere(string Where)
        {

            ClearWeeklyPlanning();
            Exception bigException = null;
            if (bigQuery != null)
            {
                string WhereClause = Conversion.DelphiValueToString(Where);
                return bigQuery.LoadWeeklyPlanningByWhere(WhereClause, out listWeeklyPlanning, out bigException, -1);
            }
            return false;
              
        }

        #endregion


        #region Classe BIGLogic
        /// <summary>
        /// Carica i record da due tabelle (BIGLOGICCONDITIONS & BIGLOGICRESULTS)  dove Kind rappersenta il tipo logica e DESCRIPTION cosa cercare, se DESCRIPTION è vuoto non filtra
        /// </summary>
        /// <param name="Kind">Indica il tipo di logica BIGLogicKind.Cond, BIGLogicKind.Resu</param>
        /// <param name="Description">Indica la descrizione da cercare</param>
        /// <returns></returns>
        public bool LoadBIGLogicsByDescription(BIG.Static.Enum.BIGLogicKind Kind, string Description)
        {
            
                ClearBIGLogicsList();
                Exception bigException = null;
                if (bigQuery != null)
                {
                    string DescriptionString = Conversion.DelphiValueToString(Description);
                    string WhereClause = "KIND = " + Convert.ToInt32(Kind) + " AND DELETED = 0";
                    if (DescriptionString.Trim().Length > 0)
                    {
                        WhereClause += " AND BIGLOGICS.DESCRIPTION like '%" + Conversion.StrToSQL(DescriptionString.Trim()) + "%'";
                    }
                    return bigQuery.GetBIGLogicsByWhereClause(WhereClause, out listBIGLogics, out bigException);

                }
                return false;
               
            
           
        }

        /// <summary>
        /// Carica l'intera lista di controlli di un determinato gruppo se il gruppo è -1 li carica tutti
        /// </summary>
        /// <param name="IDGroup"></param>
        /// <returns></returns>
        public bool LoadBIGLogicsByGroup(int IDGroup)
        {
            
                ClearBIGLogicsList();
                Exception bigException = null;
                if (bigQuery != null)
                {
                    string WhereClause = "";
                    if (IDGroup >= 0)
                    {
                        WhereClause += " BIGLOGICS.GroupID = " + IDGroup;
                    }
                    return bigQuery.GetBIGLogicsByWhereClause(WhereClause, out listBIGLogics, out bigException);

                }
                return false;
                
        }
        
        /// <summary>
        /// Restituisce la quantità di elementi all'interno della lista dei controlli logica
        /// </summary>
        /// <returns></returns>
        public int BIGLogicsCount()
        {
            
                if (listBIGLogics == null)
                    return 0;
                return listBIGLogics.Count;
               
            
        }

        /// <summary>
        /// Restituisce l'oggetto della classe BIGLogic all'indice specificato
        /// </summary>
        /// <param name="Index"></param>
        public BIGLogicDB GetBIGLogic(int Index)
        {
            
                if (listBIGLogics != null && Index < listBIGLogics.Count)
                    return listBIGLogics[Index];
                return null;
                
            
        }

        /// <summary>
        /// Scarica la lista dei controlli logica
        /// </summary>
        public void ClearBIGLogicsList()
        {
            if (listBIGLogics != null)
            {
                listBIGLogics.Clear();
                listBIGLogics = null;
            }
        }

        /// <summary>
        /// Restituisce l'oggetto BIGLogic di un ID specifico cercandolo nella lista evitando di intasare il DB
        /// oppure caricandolo dal db nell'eventualià non sia nella lista
        /// </summary>
        /// <param name="ID">ID in database</param>
        /// <returns></returns>
        public BIGLogicDB GetBIGLogicByID(int ID)
        {
            
                BIGLogicDB FindLogic = null;
                Exception bigException = null;
                if (listBIGLogics != null)
                {
                    int index = listBIGLogics.FindIndex(logic => logic.ID == ID);
                    if (index > -1)
                        FindLogic = listBIGLogics[index];
                }
                if (FindLogic == null)
                {
                    bigQuery.GetBIGLogicByID(ID, out FindLogic, out bigException);
                }
                return FindLogic;
               
            
        }

        /// <summary>
        /// Restituisce un nuovo oggetto BIGLogic
        /// </summary>
        /// <returns></returns>
        public BIGLogicDB GetNewBIGLogic()
        {
            return new BIGLogicDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }


        /// <summary>
        /// Restituisce un nuovo oggetto BIGLogic identico a quello di origine alla quale e stato selezionato l'ID
        /// </summary>
        /// <param name="SourceID">ID in database</param>
        /// <param name="Username">Nome utente creatore</param>
        /// <returns></returns>
        public BIGLogicDB CloneBIGLogic(int SourceID, string Username)
        {
            BIGLogicDB SourceLogic = null;
            Exception bigException = null;
            if (listBIGLogics != null && listBIGLogics.Count > 0)
            {
                int index = listBIGLogics.FindIndex(logic => logic.ID == SourceID);
                if (index > -1)
                    SourceLogic = listBIGLogics[index];
            }
            if (SourceLogic == null && bigQuery != null)
            {
                bigQuery.GetBIGLogicByID(SourceID, out SourceLogic, out bigException);
            }
            if (SourceLogic != null)
            {
                return CloneBIGLogic(SourceLogic, Conversion.DelphiValueToString(Username));
            }
            return null;
        }

        /// <summary>
        /// Restituisce un nuovo oggetto BIGLogic identico a quello di origine alla quale e stato selezionato l'ID con modifiche su descrizione indirizzi e gateway
        /// </summary>
        /// <param name="SourceID">ID in database</param>
        /// <param name="Username">Nome utente creatore</param>
        /// <param name="ChangeString">Elenco di elementi separati da & di >= delle cose da cambiare valori validi Address, InstanceGUID,Description ex. Address=15.15.15 & InstanceGUID=GUID_VALUE</param> 
        /// <returns></returns>
        public BIGLogicDB CloneBIGLogicWithChange(int SourceID, string Username, string ChangeString)
        {

            BIGLogicDB SourceLogic = null;
            Exception bigException = null;
            if (listBIGLogics != null && listBIGLogics.Count > 0)
            {
                int index = listBIGLogics.FindIndex(logic => logic.ID == SourceID);
                if (index > -1)
                    SourceLogic = listBIGLogics[index];
            }
            if (SourceLogic == null && bigQuery != null)
            {
                bigQuery.GetBIGLogicByID(SourceID, out SourceLogic, out bigException);
            }
            if (SourceLogic != null)
            {
                return CloneBIGLogic(SourceLogic, Conversion.DelphiValueToString(Username), ChangeString);
            }
            return null;
        }
        #endregion
        #endregion

        #region Sezione Storico
        #region Sezione Storico Accessi
        /// <summary>
        /// Restituisce un nuovo oggetto per lo storico accessi
        /// </summary>
        /// <returns></returns>
        public BIGAccessHistoryDB GetNewAccessHistory()
        {
            return new BIGAccessHistoryDB(ref bigLogger, bigQuery.ConnectionString, true);
        }

        /// <summary>
        /// Esegue il caricamento dello storico accessi tramite fitro WHERE
        /// </summary>
        /// <param name="WhereClause">Struttura di filtro separato da $ ad esempio
        /// "100$ID_HISTORY$INSTANCEGUID,INSTANCEGUID,NUMBER,OLD_VALUE&
        ///  100$SESSION_COUNT$NUMBER,NUMBER,NUMBER,BETWEEN&&LOG_DATETIME$ACCESSEDDATETIME$
        ///  DATETIME,DATETIME,DATETIME,DATETIMEAND"</param>
        /// <returns></returns>
        public bool LoadHistoryAccesses(
            string WhereClause
            )
        {

            ClearHistoryAccessesList();

            if (bigQuery != null)
            {
                string Where = Conversion.DelphiValueToString(WhereClause);
                return bigQuery.GetAccessesHistoryByWhereClause(Where, out listHistoryAccess);
            }
            return false;
               

        }

        /// <summary>
        /// Carica l'elenco di storico accessi utilizzando i parametri passati per il web
        /// </summary>
        /// <param name="CustomerName"></param>
        /// <param name="NRoom"></param>
        /// <param name="EnvironmentDescription"></param>
        /// <param name="FromDay"></param>
        /// <param name="ToDay"></param>
        /// <param name="ResultAcces"></param>
        /// <returns></returns>
        public bool LoadBIGHistoryAccesses(
             string CustomerName,
            string NRoom,
            string EnvironmentDescription,
            string FromDay,
            string ToDay,
            int ResultAcces
            )
        {
            ClearHistoryAccessesList();

            if (bigQuery != null)
            {
                string CompleteNameString = Conversion.DelphiValueToString(CustomerName);
                string NRoomString = Conversion.DelphiValueToString(NRoom);
                string EnvironmentDescriptionString = Conversion.DelphiValueToString(EnvironmentDescription);
                return bigQuery.WWW_GetHistoryAccesses(CompleteNameString, NRoomString, EnvironmentDescriptionString, FromDay, ToDay, ResultAcces, out listBIGHistoryAccess);
            }
            return false;
        }

        /// <summary>
        /// Restituisce la quantità di elementi all'interno della lista degli accessi
        /// </summary>
        /// <returns></returns>
        public int BIGHistoryAccessesCount()
        {
            if (listBIGHistoryAccess != null)
            {
                return listBIGHistoryAccess.Count;
            }
            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto della classe BIGHistoryAccess all'indice specificato
        /// </summary>
        /// <param name="Index"></param>
        public BIGHistoryAccess GetBIGHistoryAccess(int Index)
        {
            if (listBIGHistoryAccess != null && Index < listBIGHistoryAccess.Count)
                return listBIGHistoryAccess[Index];
            return null;
        }

        /// <summary>
        /// Restituisce la quantità di elementi all'interno della lista di storico accessi
        /// </summary>
        /// <returns></returns>
        public int HistoryAccessesCount()
        {
            if (listHistoryAccess != null)
            {
                return listHistoryAccess.Count;
            }
            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto della classe HistoryAccess all'indice specificato
        /// </summary>
        /// <param name="Index"></param>
        public HistoryAccess GetHistoryAccess(int Index)
        {
            if (listHistoryAccess != null && Index < listHistoryAccess.Count)
                return listHistoryAccess[Index];
            return null;
        }

        /// <summary>
        /// Scarica gli elenchi precedentemente caricati in ram
        /// </summary>
        public void ClearHistoryAccessesList()
        {
            if (listHistoryAccess != null)
            {
                listHistoryAccess.Clear();
                listHistoryAccess = null;
            }
            if (listBIGHistoryAccess != null)
            {
                listBIGHistoryAccess.Clear();
                listBIGHistoryAccess = null;
            }
        }

        /// <summary>
        /// Cancella tutti i record da rimuovere come previsto dalla tabella HistoryAccesses
        /// </summary>
        public void DeleteAllHistoryAccessesRecord()
        {
            if (bigQuery != null)
            {
                bigQuery.DeleteOldAccessesHistoryRecord();
            }
        }
        #endregion
        #region Sezione Storico Presenze
        /// <summary>
        /// Esegue il caricamento dello storico presenze tramite fitro WHERE
        /// </summary>
        /// <param name="WhereClause">Struttura di filtro separato da $ ad esempio
        /// "100$ID_HISTORY$INSTANCEGUID,INSTANCEGUID,NUMBER,OLD_VALUE&
        ///  100$SESSION_COUNT$NUMBER,NUMBER,NUMBER,BETWEEN&&LOG_DATETIME$ACCESSEDDATETIME$
        ///  DATETIME,DATETIME,DATETIME,DATETIMEAND"</param>
        /// <returns></returns>
        public bool LoadHistoryPresences(
            string WhereClause
            )
        {

            ClearHistoryPresencesList();

            if (bigQuery != null)
            {
                string Where = Conversion.DelphiValueToString(WhereClause);
                return bigQuery.GetPresencesHistoryByWhereClause(Where, DateTime.MinValue, out listHistoryPresence);
            }
            return false;
               

        }


        /// <summary>
        /// Carica l'elenco di storico presenze utilizzando i parametri passati per il web
        /// </summary>
        /// <param name="CustomerName"></param>
        /// <param name="NRoom"></param>
        /// <param name="EnvironmentDescription"></param>
        /// <param name="FromDay"></param>
        /// <param name="ToDay"></param>
        /// <param name="ResultAcces"></param>
        /// <param name="ProfessionalOrder"></param>
        /// <returns></returns>
        public bool LoadBIGHistoryPresencesCompleteRegistry(
            string CustomerName,
            string NRoom,
            string EnvironmentDescription,
            string FromDay,
            string ToDay,
            int ResultAcces,
            string ProfessionalOrder
            )
        {
            ClearHistoryPresencesList();

            if (bigQuery != null)
            {
                string CompleteNameString = Conversion.DelphiValueToString(CustomerName);
                string NRoomString = Conversion.DelphiValueToString(NRoom);
                string EnvironmentDescriptionString = Conversion.DelphiValueToString(EnvironmentDescription);
                string ProfessionalOrderString = Conversion.DelphiValueToString(ProfessionalOrder);
                return bigQuery.WWW_GetHistoryPresencesCompleteRegistry(CompleteNameString, NRoomString, EnvironmentDescriptionString, FromDay, ToDay, ResultAcces, ProfessionalOrderString, out listBIGHistoryPresenceCompleteRegistry);
            }
            return false;
        }


        /// <summary>
        /// Carica l'elenco di storico presenze utilizzando i parametri passati per il web
        /// </summary>
        /// <param name="CustomerName"></param>
        /// <param name="NRoom"></param>
        /// <param name="EnvironmentDescription"></param>
        /// <param name="FromDay"></param>
        /// <param name="ToDay"></param>
        /// <param name="ResultAcces"></param>
        /// <returns></returns>
        public bool LoadBIGHistoryPresences(
             string CustomerName,
            string NRoom,
            string EnvironmentDescription,
            string FromDay,
            string ToDay,
            int ResultAcces
            )
        {
            ClearHistoryPresencesList();

            if (bigQuery != null)
            {
                string CustomerNameString = Conversion.DelphiValueToString(CustomerName);
                string NRoomString = Conversion.DelphiValueToString(NRoom);
                string EnvironmentDescriptionString = Conversion.DelphiValueToString(EnvironmentDescription);
                return bigQuery.WWW_GetHistoryPresences(CustomerNameString, NRoomString, EnvironmentDescriptionString, FromDay, ToDay, ResultAcces, out listBIGHistoryPresence);
            }
            return false;
        }

        /// <summary>
        /// Restituisce la quantità di elementi all'interno della lista di storico presenze
        /// </summary>
        /// <returns></returns>
        public int HistoryPresencesCount()
        {
            if (listHistoryPresence != null)
            {
                return listHistoryPresence.Count;
            }
            return 0;
        }


        /// <summary>
        /// Restituisce la quantità di elementi all'interno della lista delle presenze
        /// </summary>
        /// <returns></returns>
        public int BIGHistoryPresencesCount()
        {
            if (listBIGHistoryPresence != null)
            {
                return listBIGHistoryPresence.Count;
            }
            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto della classe HistoryPresence all'indice specificato
        /// </summary>
        /// <param name="Index"></param>
        public HistoryPresence GetHistoryPresence(int Index)
        {
            if (listHistoryPresence != null && Index < listHistoryPresence.Count)
                return listHistoryPresence[Index];
            return null;
        }

        /// <summary>
        /// Restituisce l'oggetto della classe BIGHistoryPresence all'indice specificato
        /// </summary>
        /// <param name="Index"></param>
        public IBIGHistoryPresence GetBIGHistoryPresence(int Index)
        {
            if (listBIGHistoryPresence != null && Index < listBIGHistoryPresence.Count)
                return listBIGHistoryPresence[Index];
            return null;
        }

        /// <summary>
        /// Restituisce la quantità di elementi all'interno della lista completa delle presenze
        /// </summary>
        /// <returns></returns>
        public int BIGHistoryPresencesCompleteRegistryCount()
        {
            if (listBIGHistoryPresenceCompleteRegistry != null)
            {
                return listBIGHistoryPresenceCompleteRegistry.Count;
            }
            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto della classe BIGHistoryPresence nella lista dei record completi restituiti dalla stored procedure all'indice specificato
        /// </summary>
        /// <param name="Index"></param>
        public IBIGHistoryPresenceComplete GetBIGHistoryPresenceCompleteCompleteRegistry(int Index)
        {
            if (listBIGHistoryPresenceCompleteRegistry != null && Index < listBIGHistoryPresenceCompleteRegistry.Count)
                return listBIGHistoryPresenceCompleteRegistry[Index];
            return null;
        }

        /// <summary>
        /// Scarica gli elenchi presenze precedentemente caricati in ram
        /// </summary>
        public void ClearHistoryPresencesList()
        {
            if (listHistoryPresence != null)
            {
                listHistoryPresence.Clear();
                listHistoryPresence = null;
            }
            if (listBIGHistoryPresence != null)
            {
                listBIGHistoryPresence.Clear();
                listBIGHistoryPresence = null;
            }
            if (listBIGHistoryPresenceCompleteRegistry != null)
            {
                listBIGHistoryPresenceCompleteRegistry.Clear();
                listBIGHistoryPresenceCompleteRegistry = null;
            }
        }

        /// <summary>
        /// Cancella tutti i record da rimuovere come previsto dalla tabella HistoryPresences
        /// </summary>
        public void DeleteAllHistoryPresencesRecord()
        {
            if (bigQuery != null)
            {
                bigQuery.DeleteOldPresencesHistoryRecord();
            }
        }
        #endregion

        #region Sezione Storico Comandi
        /// <summary>
        /// Esegue il caricamento dello storico comandi tramite fitro WHERE
        /// </summary>
        /// <param name="WhereClause">Struttura di filtro separato da $ ad esempio
        /// "100$ID_HISTORY$INSTANCEGUID,INSTANCEGUID,NUMBER,OLD_VALUE&
        ///  100$SESSION_COUNT$NUMBER,NUMBER,NUMBER,BETWEEN&&LOG_DATETIME$ACCESSEDDATETIME$
        ///  DATETIME,DATETIME,DATETIME,DATETIMEAND"</param>
        /// <returns></returns>
        public bool LoadHistoryCommands(
            string WhereClause
            )
        {

            ClearHistoryCommandsList();

            if (bigQuery != null)
            {
                string Where = Conversion.DelphiValueToString(WhereClause);
                return bigQuery.GetCommandsHistoryByWhereClause(Where, out listHistoryCommand);
            }
            return false;


        }

        /// <summary>
        /// Restituisce la quantità di elementi all'interno della lista di storico comandi
        /// </summary>
        /// <returns></returns>
        public int HistoryCommandsCount()
        {
            if (listHistoryCommand != null)
            {
                return listHistoryCommand.Count;
            }
            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto della classe HistoryCommand all'indice specificato
        /// </summary>
        /// <param name="Index"></param>
        public HistoryCommand GetHistoryCommand(int Index)
        {
            if (listHistoryCommand != null && Index < listHistoryCommand.Count)
                return listHistoryCommand[Index];
            return null;
        }

        /// <summary>
        /// Scarica gli elenchi comandi precedentemente caricati in ram
        /// </summary>
        public void ClearHistoryCommandsList()
        {
            if (listHistoryCommand != null)
            {
                listHistoryCommand.Clear();
                listHistoryCommand = null;
            }
        }

        /// <summary>
        /// Cancella tutti i record da rimuovere come previsto dalla tabella HistoryCommands
        /// </summary>
        public void DeleteAllHistoryCommandsRecord()
        {
            if (bigQuery != null)
            {
                bigQuery.DeleteOldCommandsHistoryRecord();
            }
        }
        #endregion

        #region Sezione Storico Login
        /// <summary>
        /// Esegue il caricamento dello storico tramite fitro WHERE
        /// </summary>
        /// <param name="UserLanguage">Indica la lingua dell'utente in corso di caricamento</param>
        /// <param name="WhereClause">Struttura di filtro separato da $ ad esempio
        /// "100$ID_HISTORY$INSTANCEGUID,INSTANCEGUID,NUMBER,OLD_VALUE&
        ///  100$SESSION_COUNT$NUMBER,NUMBER,NUMBER,BETWEEN&&LOG_DATETIME$ACCESSEDDATETIME$
        ///  DATETIME,DATETIME,DATETIME,DATETIMEAND"</param>
        /// <returns></returns>
        public bool LoadHistoryLogins(
            string UserLanguage,
            string WhereClause
            )
        {

            ClearHistoryLoginsList();

            if (bigQuery != null)
            {
                string Where = Conversion.DelphiValueToString(WhereClause);
                return bigQuery.GetLoginsHistoryByWhereClause(UserLanguage, Where, out listHistoryLogin);
            }
            return false;


        }

        /// <summary>
        /// Restituisce la quantità di elementi all'interno della lista di storico
        /// </summary>
        /// <returns></returns>
        public int HistoryLoginsCount()
        {
            if (listHistoryLogin != null)
            {
                return listHistoryLogin.Count;
            }
            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto della classe HistoryLogin all'indice specificato
        /// </summary>
        /// <param name="Index"></param>
        public HistoryLogin GetHistoryLogin(int Index)
        {
            if (listHistoryLogin != null && Index < listHistoryLogin.Count)
                return listHistoryLogin[Index];
            return null;
        }

        /// <summary>
        /// Scarica gli elenchi precedentemente caricati in ram
        /// </summary>
        public void ClearHistoryLoginsList()
        {
            if (listHistoryLogin != null)
            {
                listHistoryLogin.Clear();
                listHistoryLogin = null;
            }
        }

        /// <summary>
        /// Cancella tutti i record da rimuovere come previsto dalla tabella HistoryLogin
        /// </summary>
        public void DeleteAllHistoryLoginsRecord()
        {
            if (bigQuery != null)
            {
                bigQuery.DeleteOldLoginsHistoryRecord();
            }
        }
        #endregion

        #region Sezione Storico Telegrammi
        /// <summary>
        /// Esegue il caricamento dello storico tramite fitro WHERE
        /// </summary>
        /// <param name="WhereClause">Struttura di filtro separato da $ ad esempio
        /// "100$ID_HISTORY$INSTANCEGUID,INSTANCEGUID,NUMBER,OLD_VALUE&
        ///  100$SESSION_COUNT$NUMBER,NUMBER,NUMBER,BETWEEN&&LOG_DATETIME$ACCESSEDDATETIME$
        ///  DATETIME,DATETIME,DATETIME,DATETIMEAND"</param>
        /// <returns></returns>
        public bool LoadHistoryTelegrams(
            string WhereClause
            )
        {

            ClearHistoryTelegramsList();

            if (bigQuery != null)
            {
                string Where = Conversion.DelphiValueToString(WhereClause);
                return bigQuery.GetTelegramsHistoryByWhereClause(Where, out listHistoryTelegram);
            }
            return false;


        }

        /// <summary>
        /// Restituisce la quantità di elementi all'interno della lista di storico
        /// </summary>
        /// <returns></returns>
        public int HistoryTelegramsCount()
        {
            if (listHistoryTelegram != null)
            {
                return listHistoryTelegram.Count;
            }
            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto della classe HistoryTelegram all'indice specificato
        /// </summary>
        /// <param name="Index"></param>
        public HistoryTelegram GetHistoryTelegram(int Index)
        {
            if (listHistoryTelegram != null && Index < listHistoryTelegram.Count)
                return listHistoryTelegram[Index];
            return null;
        }

        /// <summary>
        /// Scarica gli elenchi precedentemente caricati in ram
        /// </summary>
        public void ClearHistoryTelegramsList()
        {
            if (listHistoryTelegram != null)
            {
                listHistoryTelegram.Clear();
                listHistoryTelegram = null;
            }
        }

        /// <summary>
        /// Cancella tutti i record da rimuovere come previsto dalla tabella HistoryTelegram
        /// </summary>
        public void DeleteAllHistoryTelegramsRecord()
        {
            if (bigQuery != null)
            {
                bigQuery.DeleteOldAllTelegramsHistoryRecord();
            }
        }

        /// <summary>
        /// Restituisce funzione di conversione dello storico telegrammi in CSV ritorna un esito 
        /// </summary>
        /// <param name="UpdateCase"></param>
        /// <param name="InstanceGUID"></param>
        /// <param name="Address"></param>
        /// <param name="Name"></param>
        /// <param name="FromDay"></param>
        /// <param name="FromHour"></param>
        /// <param name="FromMinute"></param>
        /// <param name="ToDay"></param>
        /// <param name="ToHour"></param>
        /// <param name="ToMinute"></param>
        /// <param name="OutputFile"></param>
        /// <returns></returns>
        public bool HistoryTelegramsToCSV(int UpdateCase, string InstanceGUID, string Address, string Name,
            string FromDay, int FromHour, int FromMinute, string ToDay, int ToHour, int ToMinute, string OutputFile)
        {
            if (bigQuery != null)
            {
                bool Result = true;
                try
                {
                    List<BIGHistoryValue> listValues = null;
                    Result = bigQuery.WWW_GetHistoryValues(UpdateCase, Conversion.DelphiValueToString(InstanceGUID), Conversion.DelphiValueToString(Address), Conversion.DelphiValueToString(Name), Conversion.DelphiValueToString(FromDay), FromHour, FromMinute, Conversion.DelphiValueToString(ToDay), ToHour, ToMinute, out listValues);

                    if (Result && listValues.Count > 0)
                    {
                        string fOutputFile = Conversion.DelphiValueToString(OutputFile);
                        List<string> sCSVOutput = new List<string>();

                        sCSVOutput.Add(string.Join(';'.ToString(), "GIORNO", "ORA", "GATEWAY", "ISTANZA GATEWAY", "INDIRIZZO", "NOME INDIRIZZO", "NOME COMPLETO INDIRIZZO", "VALORE", "AZIONE", "INDIRIZZO DISPOSITIVO", "NOME DISPOSITIVO", "TIPOLOGIA"));
                        #region Costruzione stringa CSV per export
                        for (int i = 0; i < listValues.Count; i++)
                        {
                            // Dati
                            sCSVOutput.Add(string.Join(';'.ToString(),
                                string.Join(';'.ToString(),
                                listValues[i].Day,
                                listValues[i].Time,

                                listValues[i].GatewayDescription,
                                listValues[i].InstanceGUID,

                                listValues[i].Address,
                                listValues[i].AddressDescription,

                                listValues[i].AddressDescriptionFull,
                                listValues[i].Value,

                                ((BIG.Static.Enum.UpdateCase)listValues[i].UpdateCase).ToString(),
                                listValues[i].SourceAddress,

                                listValues[i].DeviceName,
                                listValues[i].IDDeviceKind.ToString())));
                            
                        }
                        #endregion
                        File.WriteAllLines(fOutputFile, sCSVOutput);
                    }
                    else
                    {
                        Result = false;
                    }
                }
                catch (Exception)
                {
                    Result = false;
                }
                return Result;
            }
            return false;
        }
        #endregion

        #region Sezione Storico Altri Dati
        /// <summary>
        /// Esegue il caricamento dello storico tramite fitro WHERE
        /// </summary>
        /// <param name="IDDataProcess">Indica l'id del dato elaborato</param>
        /// <param name="FromDay">Giorno di inizio filtro</param>
        /// <param name="FromHour">Ora di inizio filtro</param>
        /// <param name="FromMinute">Minuti di inizio filtro</param>
        /// <param name="ToDay">Giorno di fine filtro</param>
        /// <param name="ToHour">Ora di fine filtro</param>
        /// <param name="ToMinute">Minuti di fine filtro</param>
        /// <returns></returns>
        public bool LoadHistoryDataProcessed(
            int IDDataProcess,
             string FromDay,
             int FromHour,
             int FromMinute,
             string ToDay,
             int ToHour,
             int ToMinute
            )
        {

            ClearHistoryDataProcessedList();

            if (bigQuery != null)
            {
                
                return bigQuery.WWW_GetHistoryDataProcessed(IDDataProcess, FromDay, FromHour, FromMinute, ToDay, ToHour, ToMinute, out listWWWHistoryDataProcessed);
            }
            return false;


        }

        /// <summary>
        /// Esegue il caricamento dello storico tramite fitro WHERE
        /// </summary>
        /// <param name="IDDataProcess">Indica l'id del dato elaborato</param>
        /// <param name="FromDay">Giorno di inizio filtro</param>
        /// <param name="FromHour">Ora di inizio filtro</param>
        /// <param name="FromMinute">Minuti di inizio filtro</param>
        /// <param name="ToDay">Giorno di fine filtro</param>
        /// <param name="ToHour">Ora di fine filtro</param>
        /// <param name="ToMinute">Minuti di fine filtro</param>
        /// <param name="Where">Stringa di where su campi e/o espressioni</param>
        /// <returns></returns>
        public bool LoadHistoryDataProcessedByWhereClause(
            int IDDataProcess,
             string FromDay,
             int FromHour,
             int FromMinute,
             string ToDay,
             int ToHour,
             int ToMinute,
             string Where
            )
        {
            string WhereClause = Conversion.DelphiValueToString(Where);
            ClearHistoryDataProcessedList();

            if (bigQuery != null)
            {

                return bigQuery.WWW_GetHistoryDataProcessedByWhereClause(IDDataProcess, FromDay, FromHour, FromMinute, ToDay, ToHour, ToMinute,WhereClause, out listWWWHistoryDataProcessed);
            }
            return false;


        }

        /// <summary>
        /// Restituisce la quantità di elementi all'interno della lista di storico
        /// </summary>
        /// <returns></returns>
        public int HistoryDataProcessedCount()
        {
            if (listWWWHistoryDataProcessed != null)
            {
                return listWWWHistoryDataProcessed.Count;
            }
            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto della classe HistoryDataProcessed all'indice specificato
        /// </summary>
        /// <param name="Index"></param>
        public BIGHistoryDataProcess GetHistoryDataProcessed(int Index)
        {
            if (listWWWHistoryDataProcessed != null && Index < listWWWHistoryDataProcessed.Count)
                return listWWWHistoryDataProcessed[Index];
            return null;
        }

        /// <summary>
        /// Scarica gli elenchi precedentemente caricati in ram
        /// </summary>
        public void ClearHistoryDataProcessedList()
        {
            if (listWWWHistoryDataProcessed != null)
            {
                listWWWHistoryDataProcessed.Clear();
                listWWWHistoryDataProcessed = null;
            }
        }

        /// <summary>
        /// Cancella tutti i record da rimuovere come previsto dalla tabella HistoryDataProcessed
        /// </summary>
        public void DeleteAllHistoryDataProcessedRecord()
        {
            if (bigQuery != null)
            {
                bigQuery.DeleteOldDataProcessedHistoryRecord();
            }
        }
        #endregion
        #region Sezione Storico Allarmi
        /// <summary>
        /// Esegue il caricamento dello storico tramite fitro WHERE
        /// </summary>
        /// <param name="Name">Nome utente</param>
        /// <param name="Room">Sala utente</param>
        /// <param name="FromDay">Giorno di inizio filtro per data allarme</param>        
        /// <param name="ToDay">Giorno di fine filtro per data allarme</param>
        /// <param name="FromDaySolution">Giorno di inizio filtro per data soluzione</param>
        /// <param name="ToDaySolution">Giorno di fine filtro per data soluzione</param>
        /// <param name="Where">Stringa di where su campi e/o espressioni</param>
        /// <returns></returns>
        public bool LoadHistoryAlarms(
            string Name,
            string Room,
            string FromDay,
             string ToDay,
             string FromDaySolution,
             string ToDaySolution,
             string Where
            )
        {

            ClearHistoryAlarmsList();

            if (bigQuery != null)
            {

                return bigQuery.WWW_GetHistoryAlarms(Conversion.DelphiValueToString(Name), Conversion.DelphiValueToString(Room),
                    Conversion.DelphiValueToString(FromDay), Conversion.DelphiValueToString(ToDay),
                    Conversion.DelphiValueToString(FromDaySolution), Conversion.DelphiValueToString(ToDaySolution),
                    Conversion.DelphiValueToString(Where), out listWWWHistoryAlarms);
            }
            return false;


        }

        /// <summary>
        /// Restituisce la quantità di elementi all'interno della lista di storico
        /// </summary>
        /// <returns></returns>
        public int HistoryAlarmsCount()
        {
            if (listWWWHistoryAlarms != null)
            {
                return listWWWHistoryAlarms.Count;
            }
            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto della classe HistoryAlarm all'indice specificato
        /// </summary>
        /// <param name="Index"></param>
        public BIGHistoryAlarm GetHistoryAlarm(int Index)
        {
            if (listWWWHistoryAlarms != null && Index < listWWWHistoryAlarms.Count)
                return listWWWHistoryAlarms[Index];
            return null;
        }

        /// <summary>
        /// Scarica gli elenchi precedentemente caricati in ram
        /// </summary>
        public void ClearHistoryAlarmsList()
        {
            if (listWWWHistoryAlarms != null)
            {
                listWWWHistoryAlarms.Clear();
                listWWWHistoryAlarms = null;
            }
        }

        /// <summary>
        /// Cancella tutti i record da rimuovere come previsto dalla tabella HistoryAlarms
        /// </summary>
        public void DeleteAllHistoryAlarmsRecord()
        {
            if (bigQuery != null)
            {
                bigQuery.DeleteOldAlarmsHistoryRecord();
            }
        }

        #endregion
        #region Sezione Storico Logica Combinatoria
        /// <summary>
        /// Esegue il caricamento dello storico tramite fitro WHERE
        /// </summary>
        /// <param name="Name">Nome utente</param>
        /// <param name="Kind">Tipo di logica</param>
        /// <param name="FromDay">Giorno di inizio filtro</param>        
        /// <param name="ToDay">Giorno di fine filtro</param>
        /// <param name="Where">Stringa di where su campi e/o espressioni</param>
        /// <returns></returns>
        public bool LoadHistoryLogics(
            string Name,
            Static.Enum.BIGLogicKind Kind,
             string FromDay,
             string ToDay,
             string Where
            )
        {

            ClearHistoryLogicsList();

            if (bigQuery != null)
            {

                return bigQuery.WWW_GetHistoryLogics(Conversion.DelphiValueToString(Name), Kind,
                    Conversion.DelphiValueToString(FromDay), Conversion.DelphiValueToString(ToDay),
                    Conversion.DelphiValueToString(Where), out listWWWHistoryLogics);
            }
            return false;


        }

        /// <summary>
        /// Restituisce la quantità di elementi all'interno della lista di storico
        /// </summary>
        /// <returns></returns>
        public int HistoryLogicsCount()
        {
            if (listWWWHistoryLogics != null)
            {
                return listWWWHistoryLogics.Count;
            }
            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto della classe HistoryLogic all'indice specificato
        /// </summary>
        /// <param name="Index"></param>
        public BIGHistoryLogic GetHistoryLogic(int Index)
        {
            if (listWWWHistoryLogics != null && Index < listWWWHistoryLogics.Count)
                return listWWWHistoryLogics[Index];
            return null;
        }

        /// <summary>
        /// Scarica gli elenchi precedentemente caricati in ram
        /// </summary>
        public void ClearHistoryLogicsList()
        {
            if (listWWWHistoryLogics != null)
            {
                listWWWHistoryLogics.Clear();
                listWWWHistoryLogics = null;
            }
        }

        /// <summary>
        /// Cancella tutti i record da rimuovere come previsto dalla tabella HistoryLogic
        /// </summary>
        public void DeleteAllHistoryLogicsRecord()
        {
            if (bigQuery != null)
            {
                bigQuery.DeleteOldLogicsHistoryRecord();
            }
        }
        #endregion
        #endregion
        #endregion
        #endregion
    }
}
