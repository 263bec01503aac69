using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;

using System;

using Enum = BIG.Static.Enum;

namespace BIG.Database
{
    public partial class DatabaseCOMInterface : IDatabaseCOMInterface
    {

        #region Query Manager

        public double CountTotalPaymentEntitiesInperiod(string StartDate, string EndDate, int IDProfile)
        {
            if (bigQuery != null)
            {
                DateTime start = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(StartDate));
                DateTime end = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(EndDate));
                return bigQuery.CountTotalPaymentEntitiesInperiod(start, end, IDProfile);
            }
            return 0;
        }

        public int CalculatePaymentsNoteFromEntityMultipleQuery(int IdEnvironment, string StartDate, string EndTime, string CurrentUser)
        {
            return bigQuery.CalculatePaymentsNoteFromEntityMultipleQuery(IdEnvironment, StartDate, EndTime, CurrentUser);
        }

        public int CalculatePaymentsNoteFromEntity(int IdEnvironment, string StartDate, string EndTime, string CurrentUser)
        {
            DateTime start = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(StartDate));
            DateTime end = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(EndTime));
            string string_query = @"SELECT PAYMENT_ENTITIES.ID as ID_PAYMENT_ENTITY, ID_ENVIRONMENT, ID_ADDRESS,
LTSTART.ID, LTSTART.ADDRESS, ";

            string string_query_2 = @" as START_VALUE_DATETIME, 
  LTSTART.STATE as START_VALUE, LTEND.ID, LTEND.ADDRESS, LTEND.LOG_DATETIME as END_VALUE_DATETIME, LTEND.STATE AS END_VALUE, 
 ";
            string string_query_3 = @", SUM(CAST(LTSUM.STATE as float)) AS VALUE,";
            string string_query_4 = @" * (PAYMENT_ENTITIES.THOUSANDTHS/1000) * (PAYMENT_ENTITIES.PERCENTAGE/100) * PAYMENT_PROFILES.UNIT_PRICE";
            string string_query_5 = @" * (PAYMENT_ENTITIES.THOUSANDTHS/1000) * (PAYMENT_ENTITIES.PERCENTAGE/100) * PAYMENT_PROFILES.UNIT_PRICE";

            string_query += $@"CASE WHEN ADDRESSES.COUNTER_KIND = 1 THEN LTSTART.LOG_DATETIME 
 WHEN ADDRESSES.COUNTER_KIND = 2 THEN {Conversion.DateTimeToSQL(start)} end ";

            string_query_2 += $@"CASE WHEN ADDRESSES.COUNTER_KIND = 1 THEN 0
 WHEN ADDRESSES.COUNTER_KIND = 2 THEN SUM(CAST(LTSUM.STATE AS float))
else 0 end as VALUE";
                
            string_query_3 += $@"CASE WHEN ADDRESSES.COUNTER_KIND = 1 
  THEN ((cast(LTEND.STATE as float)-cast(LTSTART.STATE as float))";
            string_query_3 += string_query_4;
            string_query_3 += $@") * ((100 - PAYMENT_PROFILES.DISCOUNT_1) / 100) * ((100 - PAYMENT_PROFILES.DISCOUNT_2)/100) * ((100 - PAYMENT_PROFILES.DISCOUNT_3)/100) * ((100 - PAYMENT_PROFILES.DISCOUNT_4)/100)
  WHEN ADDRESSES.COUNTER_KIND = 2
  THEN (SUM(CAST(LTSUM.STATE AS float))";
            string_query_3 += string_query_5;
            string_query_3 += $@") * ((100 - PAYMENT_PROFILES.DISCOUNT_1) / 100) * ((100 - PAYMENT_PROFILES.DISCOUNT_2)/100) * ((100 - PAYMENT_PROFILES.DISCOUNT_3)/100) * ((100 - PAYMENT_PROFILES.DISCOUNT_4)/100)
ELSE 0 
 END as AMOUNT,
 ";
            string query_String = string_query + string_query_2 + string_query_3 + 
@"PAYMENT_ENTITIES.THOUSANDTHS, PAYMENT_ENTITIES.PERCENTAGE, PAYMENT_PROFILES.UNIT_PRICE,
PAYMENT_PROFILES.DISCOUNT_1, PAYMENT_PROFILES.DISCOUNT_2, PAYMENT_PROFILES.DISCOUNT_3, PAYMENT_PROFILES.DISCOUNT_4
FROM PAYMENT_ENTITIES 
 INNER JOIN PAYMENT_PROFILES ON PAYMENT_ENTITIES.ID_PAYMENT_PROFILE = PAYMENT_PROFILES.ID 
 INNER JOIN ADDRESSES ON PAYMENT_ENTITIES.ID_ADDRESS = ADDRESSES.ID  
 INNER JOIN LOG_TELEGRAMS AS LTSTART ON ADDRESSES.ADDRESS = LTSTART.ADDRESS 
INNER JOIN LOG_TELEGRAMS AS LTEND ON ADDRESSES.ADDRESS = LTEND.ADDRESS 
INNER JOIN LOG_TELEGRAMS AS LTSUM ON ADDRESSES.ADDRESS = LTSUM.ADDRESS 
 where ID_ENVIRONMENT = " + IdEnvironment + @" and 
 LTSTART.ID in (select max(LOG_TELEGRAM_FIRST.ID) 
FROM LOG_TELEGRAMS AS LOG_TELEGRAM_FIRST 
WHERE LOG_TELEGRAM_FIRST.LOG_DATETIME < " + Conversion.DateTimeToSQL(start) + @" AND LOG_TELEGRAM_FIRST.ADDRESS = LTSTART.ADDRESS) and 
 LTEND.ID in (select max(LOG_TELEGRAM_FIRST.ID) 
FROM LOG_TELEGRAMS AS LOG_TELEGRAM_FIRST 
WHERE LOG_TELEGRAM_FIRST.LOG_DATETIME < " + Conversion.DateTimeToSQL(end) + @" AND LOG_TELEGRAM_FIRST.ADDRESS = LTEND.ADDRESS) and
 LTSUM.ID in ( 
select LOG_TELEGRAM_SUM.ID 
FROM LOG_TELEGRAMS AS LOG_TELEGRAM_SUM 
WHERE LOG_TELEGRAM_SUM.LOG_DATETIME < " + Conversion.DateTimeToSQL(end) + @" AND LOG_TELEGRAM_SUM.LOG_DATETIME >= " + Conversion.DateTimeToSQL(start) + @" AND LOG_TELEGRAM_SUM.ADDRESS = LTEND.ADDRESS) 
GROUP BY PAYMENT_ENTITIES.ID, ID_ENVIRONMENT, ID_ADDRESS,
LTSTART.ID, LTSTART.ADDRESS,
LTSTART.LOG_DATETIME , LTSTART.STATE, 
LTEND.ID, LTEND.ADDRESS, LTEND.LOG_DATETIME , LTEND.STATE, 
ADDRESSES.COUNTER_KIND, PAYMENT_ENTITIES.THOUSANDTHS, PAYMENT_ENTITIES.PERCENTAGE, PAYMENT_PROFILES.UNIT_PRICE,
PAYMENT_PROFILES.DISCOUNT_1, PAYMENT_PROFILES.DISCOUNT_2, PAYMENT_PROFILES.DISCOUNT_3, PAYMENT_PROFILES.DISCOUNT_4 ";
            return bigQuery.GeneratePaymentsNotesFromQuery(query_String, IdEnvironment, start, end, Conversion.DelphiValueToString(CurrentUser));
        }

        /// <summary>
        /// Esegue la query che restituisce l'elenco degli importi dettagliati
        /// </summary>
        /// <param name="Where"></param>
        /// <returns></returns>
        public bool LoadPaymentsNoteDetailsByWhere(string Where)
        {
            ClearPaymentsNoteDetailsList();

            if (bigQuery != null)
            {
                string strSQL = Conversion.DelphiValueToString(Where);
                return bigQuery.GetPaymentsNoteDetailsByWhereClause(strSQL, out listPaymentsNoteDetails);
            }

            return false;
        }

        /// <summary>
        /// Restituisce il numero di elementi caricati nella lista locale
        /// </summary>
        /// <returns></returns>
        public int PaymentsNoteDetailsCount()
        {
            if (listPaymentsNoteDetails != null)
            {
                return listPaymentsNoteDetails.Count;
            }

            return 0;
        }

        /// <summary>
        /// Restituisce il dettaglio importi della lista all'indice dato
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGPaymentsNoteDetailsDB GetPaymentsNoteDetails(int Index)
        {
            if (listPaymentsNoteDetails != null)
            {
                if (Index < listPaymentsNoteDetails.Count)
                {
                    return listPaymentsNoteDetails[Index];
                }
            }

            return null;
        }

        /// <summary>
        /// Restituisce l'oggetto per creare recordset e utilizzare le proprietà
        /// </summary>
        /// <returns></returns>
        public BIGPaymentsNoteDetailsDB GetNewPaymentsNoteDetails()
        {
            return new BIGPaymentsNoteDetailsDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        /// <summary>
        /// Elimina la lista PaymentsNoteDetails
        /// </summary>
        public void ClearPaymentsNoteDetailsList()
        {
            if (listPaymentsNoteDetails != null)
            {
                listPaymentsNoteDetails.Clear();
                listPaymentsNoteDetails = null;
            }
        }

        #endregion

        #region Emergency Lamps

        #region Emergency Lamps Table

        /// <summary>
        /// Genera l'elenco di dispositivi ognuno con uno o più nodi
        /// </summary>
        /// <param name="DeviceFamily"></param>
        /// <param name="EmergencyLampParam1"></param>
        /// <param name="EmergencyLampName"></param>
        /// <param name="Error"></param>
        /// <returns></returns>
        public bool GenerateNodesAndAddressesEmergencyLamps(Enum.DeviceFamily DeviceFamily, int DeviceID, int EmergencyLampParam1, string EmergencyLampName,
                                               bool Create, bool UpdateName, bool UpdateAddresses, bool Delete, int EmergencyLampParam1ToDelete, out string Error)
        {
            Error = "";

            if (bigQuery != null)
            {
                return bigQuery.GenerateNodesAndAddressesEmergencyLamps(DeviceFamily, DeviceID, EmergencyLampParam1, EmergencyLampName,
                                                               Create, UpdateName, UpdateAddresses, Delete, EmergencyLampParam1ToDelete, out Error);
            }
            return false;
        }

        /// <summary>
        /// Esegue la query che restituisce l'elenco degli emergency_lamps
        /// </summary>
        /// <param name="Where"></param>
        /// <returns></returns>
        public bool LoadEmergencyLampsByWhere(string Where)
        {
            ClearEmergencyLampsList();

            if (bigQuery != null)
            {
                string strSQL = Conversion.DelphiValueToString(Where);
                return bigQuery.GetEmergencyLampsByWhereClause(strSQL, out listEmergencyLamps);
            }

            return false;
        }

        /// <summary>
        /// Esegue la query che restituisce l'elenco degli emergency_lamps
        /// </summary>
        /// <param name="Query"></param>
        /// <returns></returns>
        public bool LoadEmergencyLampsByQueryString(string Query)
        {
            ClearEmergencyLampsList();

            if (bigQuery != null)
            {
                string strSQL = Conversion.DelphiValueToString(Query);
                return bigQuery.GetEmergencyLampsByQuery(strSQL, out listEmergencyLamps);
            }

            return false;
        }

        /// <summary>
        /// Esegue la query che restituisce l'elenco degli emergency_lamps 
        /// appartenenti al gruppo passato come parametro
        /// </summary>
        /// <param name="GroupId"></param>
        /// <returns></returns>
        public bool LoadEmergencyLampsByGroupID(int GroupId)
        {
            ClearEmergencyLampsList();

            if (bigQuery != null)
            {
                string strSQL = "SELECT * FROM EMERGENCY_LAMPS " +
                                " INNER JOIN EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS ON" +
                                " EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS.ID_EMERGENCY_LAMP = EMERGENCY_LAMPS.ID " +
                                " WHERE ID_EMERGENCY_LAMPS_GROUP = " + GroupId;
                return bigQuery.GetEmergencyLampsByQuery(strSQL, out listEmergencyLamps);
            }

            return false;
        }

        /// <summary>
        /// Esegue la query che restituisce l'elenco degli emergency_lamps
        /// </summary>
        /// <param name="IdParent"></param>
        /// <returns></returns>
        public bool LoadEmergencyLampsByIdParent(int IdParent)
        {
            ClearEmergencyLampsList();

            if (bigQuery != null)
            {
                var strSQL = " ID_DEVICE = " + IdParent;
                return bigQuery.GetEmergencyLampsByWhereClause(strSQL, out listEmergencyLamps);
            }

            return false;
        }

        /// <summary>
        /// Restituisce il numero di elementi caricati nella lista locale
        /// </summary>
        /// <returns></returns>
        public int EmergencyLampsCount()
        {
            if (listEmergencyLamps != null)
            {
                return listEmergencyLamps.Count;
            }

            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto emergency_lamps della lista all'indice dato
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGEmergencyLampsDB GetEmergencyLamp(int Index)
        {
            if (listEmergencyLamps != null)
            {
                if (Index < listEmergencyLamps.Count)
                {
                    return listEmergencyLamps[Index];
                }
            }

            return null;
        }

        /// <summary>
        /// Restituisce l'oggetto emergency_lamps dato l'ID desiderato
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public BIGEmergencyLampsDB GetEmergencyLampByID(int ID)
        {
            BIGEmergencyLampsDB lamp = null;

            if (listEmergencyLamps != null)
            {
                int index = listEmergencyLamps.FindIndex(delegate (BIGEmergencyLampsDB listEmergencyLamps)
                {
                    return listEmergencyLamps.ID == ID;
                });

                if (index > -1)
                {
                    lamp = listEmergencyLamps[index];
                }
            }

            if (lamp == null)
            {
                bigQuery.GetEmergencyLampByID(ID, out lamp);
            }

            return lamp;
        }

        /// <summary>
        /// Restituisce l'oggetto per creare recordset e utilizzare le proprietà
        /// </summary>
        /// <returns></returns>
        public BIGEmergencyLampsDB GetNewEmergencyLamp()
        {
            return new BIGEmergencyLampsDB(bigQuery, ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        /// <summary>
        /// Elimina la lista EmergencyLamps
        /// </summary>
        public void ClearEmergencyLampsList()
        {
            if (listEmergencyLamps != null)
            {
                listEmergencyLamps.Clear();
                listEmergencyLamps = null;
            }
        }

        #endregion

        #region EmergencyLampsGroups Table

        /// <summary>
        /// Esegue la query che restituisce l'elenco degli Gruppi diemergency_lamps
        /// </summary>
        /// <param name="Query"></param>
        /// <returns></returns>
        public bool LoadEmergencyLampsGroupsByQueryString(string Query)
        {
            ClearEmergencyLampsGroupsList();

            if (bigQuery != null)
            {
                string strSQL = Conversion.DelphiValueToString(Query);
                return bigQuery.GetEmergencyLampsGroupsByQuery(strSQL, out listEmergencyLampsGroups);
            }

            return false;
        }
        /// <summary>
        /// Esegue la query che restituisce l'elenco degli Gruppi diemergency_lamps
        /// </summary>
        /// <param name="Where"></param>
        /// <returns></returns>
        public bool LoadEmergencyLampsGroupsByWhere(string Where)
        {
            ClearEmergencyLampsGroupsList();

            if (bigQuery != null)
            {
                string strSQL = Conversion.DelphiValueToString(Where);
                return bigQuery.GetEmergencyLampsGroupsByWhereClause(strSQL, out listEmergencyLampsGroups);
            }

            return false;
        }

        /// <summary>
        /// Esegue la query che restituisce l'elenco degli Gruppi di emergency_lamps a cui è associato l'ID passato come parametro
        /// </summary>
        /// <param name="LampId"></param>
        /// <returns></returns>
        public bool LoadEmergencyLampsGroupsByLampID(int LampId)
        {
            ClearEmergencyLampsGroupsList();

            if (bigQuery != null)
            {
                string strSQL = "SELECT EMERGENCY_LAMPS_GROUPS.*, LANGUAGE, MailReceivers FROM EMERGENCY_LAMPS_GROUPS " +
                                " INNER JOIN EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS ON" +
                                " EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS.ID_EMERGENCY_LAMPS_GROUP = EMERGENCY_LAMPS_GROUPS.ID " +
                                 "left join NOTIFICATION_RELATIONS ON " +
                                " NOTIFICATION_RELATIONS.ObjectID = EMERGENCY_LAMPS_GROUPS.ID AND ObjectKind = " + (int)global::BIG.Static.Enum.NotificationObjectKind.EMERGENCY_LAMPS_GROUP +
                                " LEFT JOIN NOTIFICATIONS ON NOTIFICATIONS.ID = NOTIFICATION_RELATIONS.ID_Notification " +
                                " WHERE ID_EMERGENCY_LAMP = " + LampId;
                return bigQuery.GetEmergencyLampsGroupsByQuery(strSQL, out listEmergencyLampsGroups);
            }

            return false;
        }

        /// <summary>
        /// Restituisce il numero di elementi caricati nella lista locale
        /// </summary>
        /// <returns></returns>
        public int EmergencyLampsGroupsCount()
        {
            if (listEmergencyLampsGroups != null)
            {
                return listEmergencyLampsGroups.Count;
            }

            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto Gruppi di emergency_lamps della lista all'indice dato
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGEmergencyLampsGroupsDB GetEmergencyLampsGroup(int Index)
        {
            if (listEmergencyLampsGroups != null)
            {
                if (Index < listEmergencyLampsGroups.Count)
                {
                    return listEmergencyLampsGroups[Index];
                }
            }

            return null;
        }

        /// <summary>
        /// Restituisce l'oggetto Gruppi di emergency_lamps dato l'ID
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public BIGEmergencyLampsGroupsDB GetEmergencyLampsGroupByID(int ID)
        {
            BIGEmergencyLampsGroupsDB datab = null;

            if (listEmergencyLampsGroups != null)
            {
                int index = listEmergencyLampsGroups.FindIndex(delegate (BIGEmergencyLampsGroupsDB listEmergencyLampsGroups)
                {
                    return listEmergencyLampsGroups.ID == ID;
                });

                if (index > -1)
                {
                    datab = listEmergencyLampsGroups[index];
                }
            }

            if (datab == null)
            {
                bigQuery.GetEmergencyLampsGroupByID(ID, out datab);
            }

            return datab;
        }

        /// <summary>
        /// Restituisce l'oggetto per creare recordset e utilizzare le proprietà
        /// </summary>
        /// <returns></returns>
        public BIGEmergencyLampsGroupsDB GetNewEmergencyLampGroup()
        {
            return new BIGEmergencyLampsGroupsDB(bigQuery, ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        /// <summary>
        /// Elimina la lista EmergencyLampsGroups
        /// </summary>
        public void ClearEmergencyLampsGroupsList()
        {
            if (listEmergencyLampsGroups != null)
            {
                listEmergencyLampsGroups.Clear();
                listEmergencyLampsGroups = null;
            }
        }

        #endregion

        /// <summary>
        /// Aggiorna i parametri AreaPath e EmergencyLampsParam1 dopo l'importazione del progetto
        /// </summary>
        /// <returns></returns>
        public bool ResetEmergencyLampsAfterImport()
        {
            if (bigQuery != null)
            {
                return bigQuery.ResetEmergencyLampsAfterImport();
            }
            return false;
        }

        /// <summary>
        /// Ritorna l'indirizzo da scrivere in proj.
        /// </summary>
        public string GetEmergencyLampAddress(Enum.EmergencyLamps_ObjectKind ObjKind, int IdGroup, int IdEmergencyLamp, Enum.EmergencyLamps_TestKind TestKind)
        {
            if (bigQuery != null)
            {
                return bigQuery.GetEmergencyLampAddress(ObjKind, IdGroup, IdEmergencyLamp, TestKind);
            }
            return "";
        }

        /// <summary>
        /// Controlla la presenza di un determinato Custom ID 
        /// </summary>
        public bool CheckCustomIDDevicePresence(int CustomID, string InstanceGUID)
        {
            if (bigQuery != null)
            {
                return bigQuery.CheckCustomIDDevicePresences(CustomID, InstanceGUID);
            }

            return false;
        }

        /// <summary>
        /// Carica la lista degli Id Lamp/Group
        /// </summary>
        public bool LoadEmergencyLampsEmergencyLampsGroupsByID(int IDLamp, int IDGroup)
        {
            if (bigQuery != null)
            {
                string strSQL = "SELECT * FROM EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS";

                if (IDLamp > -1)
                {
                    strSQL += " WHERE ID_EMERGENCY_LAMP = " + IDLamp;
                }

                if (IDGroup > -1)
                {
                    if (IDLamp > -1)
                    {
                        strSQL += " and ID_EMERGENCY_LAMPS_GROUP = " + IDGroup;
                    }
                    else
                    {
                        strSQL += " WHERE ID_EMERGENCY_LAMPS_GROUP = " + IDGroup;
                    }
                }

                return bigQuery.GetEmergencyLampsEmergencyLampsGroupsByQuery(strSQL, out listEmergencyLampsEmergencyLampsGroups);
            }

            return false;
        }

        /// <summary>
        /// Restituisce il numero di elementi caricati nella lista locale
        /// </summary>
        /// <returns></returns>
        public int EmergencyLampsEmergencyLampsGroupsCount()
        {
            if (listEmergencyLampsEmergencyLampsGroups != null)
            {
                return listEmergencyLampsEmergencyLampsGroups.Count;
            }

            return 0;
        }

        /// <summary>
        /// Elimina la lista EmergencyLampsEmergencyLampsGroups
        /// </summary>
        public void ClearEmergencyLampsEmergencyLampsGroupsList()
        {
            if (listEmergencyLampsEmergencyLampsGroups != null)
            {
                listEmergencyLampsEmergencyLampsGroups.Clear();
                listEmergencyLampsEmergencyLampsGroups = null;
            }
        }

        /// <summary>
        /// Restituisce l'oggetto Gruppi di Lamp della lista all'indice dato
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGEmergencyLampsEmergencyLampsGroupsDB GetEmergencyLampEmergencyLampGroups(int Index)
        {
            if (listEmergencyLampsEmergencyLampsGroups != null)
            {
                if (Index < listEmergencyLampsEmergencyLampsGroups.Count)
                {
                    return listEmergencyLampsEmergencyLampsGroups[Index];
                }
            }

            return null;
        }

        /// <summary>
        /// Rimuove la relazione
        /// </summary>
        public bool RemoveEmergencyLampsEmergencyLampsGroupsRelation(int IDLamp, int IDGroup)
        {
            if (bigQuery != null)
            {
                return bigQuery.RemoveEmergencyLampEmergencyLampRelation(IDLamp, IDGroup);
            }
            return false;
        }

        /// <summary>
        /// Restituisce l'oggetto per creare recordset e utilizzare le proprietà
        /// </summary>
        /// <returns></returns>
        public BIGEmergencyLampsEmergencyLampsGroupsDB GetNewEmergencyLampEmergencyLampGroup()
        {
            return new BIGEmergencyLampsEmergencyLampsGroupsDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        #region EmergencyLampsReports Table

        /// <summary>
        /// Esegue la query che restituisce l'elenco dei Reports
        /// </summary>
        /// <param name="Where"></param>
        /// <returns></returns>
        public bool LoadEmergencyLampsReportsByWhere(string Where)
        {
            ClearEmergencyLampsReportsList();

            if (bigQuery != null)
            {
                string strSQL = Conversion.DelphiValueToString(Where);
                return bigQuery.GetEmergencyLampsReportsByWhereClause(strSQL, out listEmergencyLampsReports);
            }

            return false;
        }

        /// <summary>
        /// Restituisce il numero di elementi caricati nella lista locale
        /// </summary>
        /// <returns></returns>
        public int EmergencyLampsReportsCount()
        {
            if (listEmergencyLampsReports != null)
            {
                return listEmergencyLampsReports.Count;
            }

            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto Reports della lista all'indice dato
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGEmergencyLampsReportsDB GetEmergencyLampReport(int Index)
        {
            if (listEmergencyLampsReports != null)
            {
                if (Index < listEmergencyLampsReports.Count)
                {
                    return listEmergencyLampsReports[Index];
                }
            }

            return null;
        }

        /// <summary>
        /// Restituisce l'oggetto per creare recordset e utilizzare le proprietà
        /// </summary>
        /// <returns></returns>
        public BIGEmergencyLampsReportsDB GetNewEmergencyLampReport()
        {
            return new BIGEmergencyLampsReportsDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        /// <summary>
        /// Elimina la lista EmergencyLampsReports
        /// </summary>
        public void ClearEmergencyLampsReportsList()
        {
            if (listEmergencyLampsReports != null)
            {
                listEmergencyLampsReports.Clear();
                listEmergencyLampsReports = null;
            }
        }

        #endregion

        #region EmergencyLampsReportsDetails Table

        /// <summary>
        /// Esegue la query che restituisce l'elenco dettagliato dei Reports
        /// </summary>
        /// <param name="Where"></param>
        /// <returns></returns>
        public bool LoadEmergencyLampsReportsDetailsByWhere(string Where)
        {
            ClearEmergencyLampsReportsDetailsList();

            if (bigQuery != null)
            {
                string strSQL = Conversion.DelphiValueToString(Where);
                return bigQuery.GetEmergencyLampsReportsDetailsByWhereClause(strSQL, out listEmergencyLampsReportsDetails);
            }

            return false;
        }

        /// <summary>
        /// Restituisce il numero di elementi caricati nella lista locale
        /// </summary>
        /// <returns></returns>
        public int EmergencyLampsReportsDetailsCount()
        {
            if (listEmergencyLampsReportsDetails != null)
            {
                return listEmergencyLampsReportsDetails.Count;
            }

            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto Reports Details della lista all'indice dato
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGEmergencyLampsReportsDetailsDB GetEmergencyLampDetailReport(int Index)
        {
            if (listEmergencyLampsReportsDetails != null)
            {
                if (Index < listEmergencyLampsReportsDetails.Count)
                {
                    return listEmergencyLampsReportsDetails[Index];
                }
            }

            return null;
        }

        /// <summary>
        /// Restituisce l'oggetto per creare recordset e utilizzare le proprietà
        /// </summary>
        /// <returns></returns>
        public BIGEmergencyLampsReportsDetailsDB GetNewEmergencyLampDetailReport()
        {
            return new BIGEmergencyLampsReportsDetailsDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        /// <summary>
        /// Elimina la lista EmergencyLampsReportsDetails
        /// </summary>
        public void ClearEmergencyLampsReportsDetailsList()
        {
            if (listEmergencyLampsReportsDetails != null)
            {
                listEmergencyLampsReportsDetails.Clear();
                listEmergencyLampsReportsDetails = null;
            }
        }
        #endregion

        #endregion


        #region Area Properties

        /// <summary>
        /// Estra il gruppi di ambiente dalla tabella ETSAREAS e li inserisce nella tabella area
        /// </summary>
		public bool GenerateGroupOfEnvironmentFromEtsArea()
        {
            if (bigQuery != null)
            {
                return bigQuery.GenerateGroupOfEnvironmentFromEtsArea();
            }

            return false;
        }

        /// <summary>
        /// Esegue la query che restituisce l'elenco delle aree
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="OnlyRoot"></param>
        /// <returns></returns>
		public bool LoadAreaByInstanceGUID(string InstanceGUID, bool OnlyRoot)
        {
            ClearAreaList();

            if (bigQuery != null)
            {
                string filter = "";
                string instance = BIG.Static.Conversion.DelphiValueToString(InstanceGUID);

                if (instance.Trim().Length > 0)
                {
                    filter = "INSTANCEGUID='" + instance.Replace("'", "''") + "'";
                }
                if (OnlyRoot)
                {
                    if (filter == "")
                    {
                        filter = "PARENT_AREA IS NULL";
                    }
                    else
                    {
                        filter += " AND PARENT_AREA IS NULL";
                    }
                }

                return bigQuery.GetAreasByWhereClause(filter, out listArea, false);
            }

            return false;
        }

        /// <summary>
        /// Esegue la query che restituisce l'elenco dei gruppi di ambiente
        /// </summary>
        /// <param name="OnlyRoot"></param>
        /// <returns></returns>
		public bool LoadGroupOfEnvByInstanceGUID(bool OnlyRoot)
        {
            ClearAreaList();

            if (bigQuery != null)
            {
                string filter = "";
                if (OnlyRoot)
                {
                    filter = " PARENT_AREA IS NULL";
                }
                return bigQuery.GetAreasByWhereClause(filter, out listArea, true);
            }

            return false;
        }

        /// <summary>
        /// Esegue la query che restituisce l'elenco aree dato un parent area ID
        /// </summary>
        /// <param name="IDParentArea"></param>
        /// <returns></returns>
        public bool LoadAreaByParentAreaID(int IDParentArea)
        {
            ClearAreaList();

            if (bigQuery != null)
            {
                if (IDParentArea > 0)
                {
                    return bigQuery.GetAreasByWhereClause("PARENT_AREA=" + IDParentArea, out listArea, false);
                }
                else
                {
                    return bigQuery.GetAreasByWhereClause("PARENT_AREA IS NULL", out listArea, false);
                }
            }

            return false;
        }

        /// <summary>
        /// Esegue la query che restituisce l'elenco dei gruppi di ambiente dato un parent area ID
        /// </summary>
        /// <param name="IDParentArea"></param>
        /// <returns></returns>
        public bool LoadGroupOfEnvByParentAreaID(int IDParentArea)
        {
            ClearAreaList();

            if (bigQuery != null)
            {
                if (IDParentArea > 0)
                {
                    return bigQuery.GetAreasByWhereClause("PARENT_AREA=" + IDParentArea, out listArea, true);
                }
                else
                {
                    return bigQuery.GetAreasByWhereClause("PARENT_AREA IS NULL", out listArea, true);
                }
            }

            return false;
        }

        /// <summary>
        /// Restituisce il numero di elementi caricati nella lista locale
        /// </summary>
        /// <returns></returns>
        public int AreaCount()
        {
            if (listArea != null)
            {
                return listArea.Count;
            }

            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto Area della lista all'indice dato
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGAreaDB GetArea(int Index)
        {
            if (listArea != null)
            {
                if (Index < listArea.Count)
                {
                    return listArea[Index];
                }
            }

            return null;
        }

        /// <summary>
        /// Restituisce l'Area area dato l'ID
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public BIGAreaDB GetAreaByID(int ID)
        {
            BIGAreaDB foundArea = null;

            if (listArea != null)
            {
                int index = listArea.FindIndex(delegate (BIGAreaDB area)
                {
                    return area.ID == ID;
                });

                if (index > -1)
                {
                    foundArea = listArea[index];
                }
            }

            if (foundArea == null)
            {
                bigQuery.GetAreaByID(ID, out foundArea, false);
            }

            return foundArea;
        }

        /// <summary>
        /// Restituisce il gruppo di ambiente dato l'ID
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public BIGAreaDB GetGroupOfEnvironmentByID(int ID)
        {
            BIGAreaDB foundArea = null;

            if (listArea != null)
            {
                int index = listArea.FindIndex(delegate (BIGAreaDB area)
                {
                    return area.ID == ID;
                });

                if (index > -1)
                {
                    foundArea = listArea[index];
                }
            }

            if (foundArea == null)
            {
                bigQuery.GetAreaByID(ID, out foundArea, true);
            }

            return foundArea;
        }

        /// <summary>
        /// Elimina la lista Area
        /// </summary>
        public void ClearAreaList()
        {
            if (listArea != null)
            {
                listArea.Clear();
                listArea = null;
            }
        }

        /// <summary>
        /// Restituisce l'oggetto per creare recordset e utilizzare le proprietà
        /// </summary>
        /// <returns></returns>
        public BIGAreaDB GetNewArea()
        {
            return new BIGAreaDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }



        /// <summary>
        /// Esegue la query che restituisce l'elenco delle aree per la manutenzione accessi
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <returns></returns>
        public bool LoadAreaForAccessMaintenanceByInstanceGUID(string InstanceGUID)
        {
            ClearAreaList();

            if (bigQuery != null)
            {
                string instance = BIG.Static.Conversion.DelphiValueToString(InstanceGUID);

                return bigQuery.GetAreaForAccessMaintenanceByInstanceGUID(instance, out listAreaForAccess, false);
            }

            return false;
        }
        /// <summary>
        /// Esegue la query che restituisce l'elenco dei gruppi di ambiente per la manutenzione accessi
        /// </summary>
        /// <returns></returns>
        public bool LoadGroupOfEnvForAccessMaintenance()
        {
            ClearAreaForAccessMaintenanceList();

            if (bigQuery != null)
            {
                return bigQuery.GetAreaForAccessMaintenanceByInstanceGUID("", out listAreaForAccess, true);
            }

            return false;
        }

        /// <summary>
        /// Restituisce il numero di elementi della lista locale
        /// </summary>
        /// <returns></returns>
        public int AreaForAccessMaintenanceCount()
        {
            if (listAreaForAccess != null)
            {
                return listAreaForAccess.Count;
            }

            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto Area della lista all'indice dato
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGAreaForAccessMaintenance GetAreaForAccessMaintenance(int Index)
        {
            if (listAreaForAccess != null)
            {
                if (Index < listAreaForAccess.Count)
                {
                    return listAreaForAccess[Index];
                }
            }

            return null;
        }


        /// <summary>
        /// Elimina la lista Area per la manutenzione accessi
        /// </summary>
        public void ClearAreaForAccessMaintenanceList()
        {
            if (listAreaForAccess != null)
            {
                listAreaForAccess.Clear();
                listAreaForAccess = null;
            }
        }

        /// <summary>
        /// Restituisce l'ID dell'ambiente relativo all'area ID
        /// </summary>
        /// <param name="AreaID"></param>
        /// <returns></returns>
        public string EnvironmentIDRelatedToArea(int AreaID)
        {
            if (bigQuery != null)
            {
                return bigQuery.EnvironmentIDRelatedToArea(AreaID);
            }
            return "";
        }

        /// <summary>
        /// Esegue la query che restituisce l'elenco delle aree child
        /// </summary>
        /// <param name="IDParentArea"></param>
        /// <returns></returns>
        public bool LoadChildAreaByParentAreaID(int IDParentArea)
        {
            ClearChildAreaList();

            if (bigQuery != null)
            {
                if (IDParentArea > 0)
                {
                    return bigQuery.GetAreasByWhereClause("PARENT_AREA=" + IDParentArea, out listChildArea, false);
                }
                else
                {
                    return bigQuery.GetAreasByWhereClause("PARENT_AREA IS NULL", out listChildArea, false);
                }
            }

            return false;
        }

        /// <summary>
        /// Restituisce il numero di elementi caricati nella lista locale
        /// </summary>
        /// <returns></returns>
        public int ChildAreaCount()
        {
            if (listChildArea != null)
            {
                return listChildArea.Count;
            }

            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto Area della lista all'indice dato
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGAreaDB GetChildArea(int Index)
        {
            if (listChildArea != null)
            {
                if (Index < listChildArea.Count)
                {
                    return listChildArea[Index];
                }
            }

            return null;
        }

        /// <summary>
        /// Elimina la lista Area child
        /// </summary>
        public void ClearChildAreaList()
        {
            if (listChildArea != null)
            {
                listChildArea.Clear();
                listChildArea = null;
            }
        }

        /// <summary>
        /// Restituisce l'oggetto per creare recordset e utilizzare le proprietà
        /// </summary>
        /// <returns></returns>
        public BIGEnvironmentAreaDB GetNewEnvironmentArea()
        {
            return new BIGEnvironmentAreaDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        /// <summary>
        /// Verifica la presenza di un record EnvironmentArea nel database utilizzando le chiavi ID_ENVIRONMENT e ID_AREA
        /// </summary>
        /// <param name="IDEnvironment"></param>
        /// <param name="IDArea"></param>
        /// <returns></returns>
        public BIGEnvironmentAreaDB GetEnvironmentAreaByEnvironmentIDAndAreaID(int IDEnvironment, int IDArea)
        {
            BIGEnvironmentAreaDB envArea = null;

            if (!bigQuery.GetEnvironmentAreaByEnvironmentIDAndAreaID(IDEnvironment, IDArea, out envArea))
            {
                envArea = null;
            }

            return envArea;
        }

        #endregion


        #region User Group

        /// <summary>
        /// Esegue la query che restituisce l'elenco dei gruppi utente
        /// </summary>
        /// <returns></returns>
        public bool LoadUserGroup()
        {
            ClearUserGroupList();

            if (bigQuery != null)
            {
                return bigQuery.GetUserGroupsByWhereClause("", out listUserGroup);
            }

            return false;
        }

        /// <summary>
        /// Carica i gruppi appartenenti all'utente passato come parametro
        /// </summary>
        /// <param name="IDUser"></param>
        /// <returns></returns>
        public bool LoadUserGroupByUserID(int IDUser)
        {
            ClearUserGroupList();

            if (bigQuery != null)
            {
                return bigQuery.GetUserGroupsByUserID(IDUser, out listUserGroup);
            }

            return false;
        }

        /// <summary>
        /// Restituisce il numero di elementi caricati nella lista locale
        /// </summary>
        /// <returns></returns>
        public int UserGroupCount()
        {
            if (listUserGroup != null)
            {
                return listUserGroup.Count;
            }

            return 0;
        }

        /// <summary>
        /// Restituisce l'oggetto user group della lista all'indice dato
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGUserGroupDB GetUserGroup(int Index)
        {
            if (listUserGroup != null)
            {
                if (Index < listUserGroup.Count)
                {
                    return listUserGroup[Index];
                }
            }

            return null;
        }

        /// <summary>
        /// Restituisce l'oggetto user group della lista dato l'ID
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public BIGUserGroupDB GetUserGroupByID(int ID)
        {
            BIGUserGroupDB userGroup = null;

            if (listUserGroup != null)
            {
                int index = listUserGroup.FindIndex(delegate (BIGUserGroupDB ug)
                {
                    return ug.ID == ID;
                });

                if (index > -1)
                {
                    userGroup = listUserGroup[index];
                }
            }

            if (userGroup == null)
            {
                bigQuery.GetUserGroupByID(ID, out userGroup);
            }

            return userGroup;
        }

        /// <summary>
        /// Restituisce l'oggetto user group dato il nome del gruppo
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public BIGUserGroupDB GetUserGroupByName(string Name)
        {
            BIGUserGroupDB ug = null;

            if (bigQuery.GetUserGroupByGroupName(Conversion.DelphiValueToString(Name), out ug))
            {
                return ug;
            }

            return null;
        }

        /// <summary>
        /// Elimina la lista User Group
        /// </summary>
        public void ClearUserGroupList()
        {
            if (listUserGroup != null)
            {
                listUserGroup.Clear();
                listUserGroup = null;
            }
        }

        /// <summary>
        /// Restituisce l'oggetto per creare recordset e utilizzare le proprietà
        /// </summary>
        /// <returns></returns>
        public BIGUserGroupDB GetNewUserGroup()
        {
            return new BIGUserGroupDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        /// <summary>
        /// Aggiunge una relazione tra il gruppo e l'oggetto passato come parametro
        /// </summary>
        public bool AddUserGroupObjectRelation(int IDUserGroup, int IDObject, Enum.PermissionObjectKind ObjectKind, bool Permission, bool ReadOnly, bool Favourite, string Username)
        {
            return bigQuery.AddUserGroupObjectRelation(IDUserGroup, IDObject, ObjectKind, Permission, ReadOnly, Favourite, Conversion.DelphiValueToString(Username));
        }

        /// <summary>
        /// Rimuove una relazione tra il gruppo e l'oggetto passato come parametro
        /// </summary>
        public bool RemoveUserGroupObjectRelation(int IDUserGroup, int IDObject, Enum.PermissionObjectKind ObjectKind)
        {
            return bigQuery.RemoveUserGroupObjectRelation(IDUserGroup, IDObject, ObjectKind);
        }

        /// <summary>
        /// Carica l'elenco degli oggetti permessi per il gruppo di utenti passato come parametro e il tipo di oggetto specificato
        /// </summary>
        public bool LoadPermissionObjectByIDUserGroup(int IDUserGroup, Enum.PermissionObjectKind ObjectKind)
        {
            ClearUserGroupPermissionList();

            if (bigQuery != null)
            {
                return bigQuery.GetPermissionObjectByIDUserGroup(IDUserGroup, ObjectKind, out listUserGroupPermission);
            }

            return false;
        }

        #endregion

    }

}
