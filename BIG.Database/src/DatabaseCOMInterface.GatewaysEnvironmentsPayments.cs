/*
 * Serves gateways, gateway settings, gateway handlers, environments, environment addresses,
 * measure units, payment entities, their environment links and payment notes through a
 * load-then-read pattern. Each Load method first drops its cached list field, asks bigQuery to
 * fill it through an out parameter and returns a success flag. After that, the Count and
 * Get(Index) methods read only from that cached list. Some ID lookups search the cache first and
 * fall back to bigQuery on a miss. Several loaders build SQL where clauses from text input,
 * quoting values through EscapeSqlLiteral. The Clear methods set a list to null, so its Count
 * reports zero and its indexed getter returns null until the next load.
 */
using System;
using System.Runtime.InteropServices;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Dapper;
using GatewayKind = BIG.Static.Enum.GatewayKind;
using System.Xml.Serialization;

namespace BIG.Database
{
    public partial class DatabaseCOMInterface : IDatabaseCOMInterface
    {
        /// <summary>
        /// Doubles every single quote so the text can sit between quotes in a SQL literal: it's
        /// becomes it''s. A null input comes back as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        #region Gateways

        /// <summary>
        /// The list is cleared before the query. If bigQuery is null, the short-circuit &amp;&amp;
        /// leaves listGateways null and returns false without querying.
        /// </summary>
        public bool LoadAllGateway()
        {
            ClearGatewaysList();
            return bigQuery != null && bigQuery.GetGateways(bigQuery.ConnectionString, out listGateways);
        }

        /// <summary>
        /// Same flow as LoadAllGateway, but bigQuery filters by Kind. The previous list is always
        /// dropped first, even if this load fails.
        /// </summary>
        public bool LoadGatewaysByKind(GatewayKind Kind)
        {
            ClearGatewaysList();
            return bigQuery != null && bigQuery.GetGatewaysByKind(Kind, out listGateways);
        }

        public int GatewaysCount()
        {
            // A null list, whether never loaded or cleared, counts as zero.
            return listGateways?.Count ?? 0;
        }

        public BIGGatewayDB GetGateway(int Index)
        {
            // An index at or past Count, or an unloaded list, yields null instead of throwing.
            return listGateways != null && Index < listGateways.Count ? listGateways[Index] : null;
        }

        /// <summary>
        /// Emptying and then nulling the field is what GatewaysCount and GetGateway test to report
        /// the unloaded state.
        /// </summary>
        public void ClearGatewaysList()
        {
            if (listGateways != null)
            {
                listGateways.Clear();
                listGateways = null;
            }
        }
        #endregion
        #region GatewaysSupport

        /// <summary>
        /// Runs the same full gateway query as LoadAllGateway but stores the result in
        /// listGatewaysSupport. This leaves listGateways and its callers undisturbed.
        /// </summary>
        public bool LoadAllGatewaysSupport()
        {
            if (listGatewaysSupport != null)
            {
                listGatewaysSupport.Clear();
                listGatewaysSupport = null;
            }
            return bigQuery != null && bigQuery.GetGateways(bigQuery.ConnectionString, out listGatewaysSupport);
        }

        public int GatewaysSupportCount()
        {
            return listGatewaysSupport?.Count ?? 0;
        }

        /// <summary>
        /// This is an exact, case-sensitive string match against the support list only. There is no
        /// database fallback, so it returns null until LoadAllGatewaysSupport has run.
        /// </summary>
        public BIGGatewayDB GetGatewaySupportByInstanceGUID(string InstanceGUID)
        {
            if (listGatewaysSupport != null)
            {
                int index = listGatewaysSupport.FindIndex(gat => gat.InstanceGUID == InstanceGUID);
                return index > -1 ? listGatewaysSupport[index] : null;
            }
            else
                return null;
        }

        #endregion

        /// <summary>
        /// Searches the cached listGateways first and returns that cached instance on a hit. Only a
        /// miss or an unloaded list costs a query.
        /// </summary>
        public BIGGatewayDB GetGatewayByID(int ID)
        {
            BIGGatewayDB result = null;
            if (listGateways != null)
            {
                int index = listGateways.FindIndex(gat => gat.ID == ID);
                if (index > -1)
                    result = listGateways[index];
            }

            // On a miss, result is whatever bigQuery's out parameter supplies. A gateway found
            // this way is not added to listGateways.
            if (result == null)
                bigQuery.GetGatewayByID(ID, out result);

            return result;
        }

        public BIGGatewayDB GetGatewayByInstanceGUID(string InstanceGUID)
        {
            // Always queries bigQuery and ignores both cached gateway lists. A false return is
            // turned into null whatever the out parameter held.
            if (!bigQuery.GetGatewayByInstanceGUID(Conversion.DelphiValueToString(InstanceGUID), out var result))
                result = null;
            return result;
        }

        public BIGGatewayDB GetNewGateway(GatewayKind Kind)
        {
            return new BIGGatewayDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive) { InstanceGUID = Guid.NewGuid().ToString().ToUpper(), Kind = Kind, Description = Kind.ToString(), Active = true, IP = "127.0.0.1", Port = 0, PcName = "LOCALHOST" };
        }

        #region GatewaySettings

        /// <summary>
        /// Resolves the gateway's numeric ID before loading its settings. That ID becomes the
        /// IDGateway given to any setting that GetGatewaySetting or GetGatewaySettingValue later
        /// creates on demand.
        /// </summary>
        public bool LoadGatewaySettingsByInstanceGUID(string InstanceGUID)
        {
            ClearGatewaySettingsList();
            if (bigQuery != null)
            {
                // If the scalar text does not parse, TryParse writes 0. That is the same value
                // ClearGatewaySettingsList has just set, so settings created afterwards carry
                // IDGateway 0.
                int.TryParse(bigQuery.GetScalarRequestValue("SELECT ID FROM GATEWAYS WHERE INSTANCEGUID='" + EscapeSqlLiteral(Conversion.DelphiValueToString(InstanceGUID)) + "'"), out idGateway_settingsRequest);
                return bigQuery.GetGatewaySettingsByInstanceGUID(Conversion.DelphiValueToString(InstanceGUID), out listGatewaySettings);
            }
            return false;
        }

        public bool LoadGatewaySettingsByIDGateway(int ID)
        {
            ClearGatewaySettingsList();
            // Records ID as the owner for settings created on demand, without looking the gateway
            // up.
            idGateway_settingsRequest = ID;
            return bigQuery != null && bigQuery.GetGatewaySettingsByGatewayID(ID, out listGatewaySettings);
        }

        public int GatewaySettingsCount()
        {
            return listGatewaySettings?.Count ?? 0;
        }

        public BIGGatewaySettingDB GetGatewaySetting(int Index)
        {
            return listGatewaySettings != null && Index < listGatewaySettings.Count ? listGatewaySettings[Index] : null;
        }

        /// <summary>
        /// Returns the named setting from the loaded list. When the name is missing, it builds a
        /// setting holding DefaultValue under idGateway_settingsRequest, saves it and adds it to
        /// the list. A second call with the same Name then finds the cached entry instead of saving
        /// again. A settings list must already be loaded.
        /// </summary>
        public BIGGatewaySettingDB GetGatewaySetting(string Name, string DefaultValue)
        {
            // Names compare exactly and case-sensitively after conversion, so "Port" and "port"
            // are different settings.
            int index = listGatewaySettings.FindIndex(setting => setting.Name == Conversion.DelphiValueToString(Name));
            if (index > -1)
                return listGatewaySettings[index];
            else
            {
                BIGGatewaySettingDB newSetting = new BIGGatewaySettingDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive) { IDGateway = this.idGateway_settingsRequest, Name = Conversion.DelphiValueToString(Name), Value = Conversion.DelphiValueToString(DefaultValue) };
                newSetting.SaveChanges("");
                listGatewaySettings.Add(newSetting);
                return newSetting;
            }
        }

        /// <summary>
        /// Behaves differently from GetGatewaySetting. With a non-empty list, a missing name just
        /// returns DefaultValue and persists nothing. Only an empty or unloaded list makes it save
        /// a default row.
        /// </summary>
        public string GetGatewaySettingValue(string Name, string DefaultValue)
        {
            if (listGatewaySettings != null && listGatewaySettings.Count > 0)
            {
                int index = listGatewaySettings.FindIndex(setting => setting.Name == Conversion.DelphiValueToString(Name));
                return index > -1 ? listGatewaySettings[index].Value : Conversion.DelphiValueToString(DefaultValue);
            }
            else
            {
                // The row is saved under idGateway_settingsRequest, which is 0 when no load has
                // set it.
                BIGGatewaySettingDB newSetting = new BIGGatewaySettingDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive) { IDGateway = this.idGateway_settingsRequest, Name = Conversion.DelphiValueToString(Name), Value = Conversion.DelphiValueToString(DefaultValue) };
                newSetting.SaveChanges("");
                // When the list is null the add is skipped, so the list stays null and the next
                // call takes this branch and saves again.
                listGatewaySettings?.Add(newSetting);
                return Conversion.DelphiValueToString(DefaultValue);
            }
        }

        /// <summary>
        /// Also resets idGateway_settingsRequest to 0, which is why both settings loaders assign it
        /// again after calling this.
        /// </summary>
        public void ClearGatewaySettingsList()
        {
            idGateway_settingsRequest = 0;
            if (listGatewaySettings != null)
            {
                listGatewaySettings.Clear();
                listGatewaySettings = null;
            }
        }

        #endregion

        #region GatewayHandler

        /// <summary>
        /// Returns true whenever bigQuery exists, whatever GetGatewaysHandlers produced. An empty
        /// result shows up only as GatewayHandlerCount being 0.
        /// </summary>
        public bool LoadGatewayHandler()
        {
            ClearGatewayHandlerList();
            if (bigQuery != null)
            {
                listGatewayHandler = bigQuery.GetGatewaysHandlers();
                return true;
            }
            return false;
        }

        public int GatewayHandlerCount()
        {
            return listGatewayHandler?.Count ?? 0;
        }

        public BIGGatewaysHandler GetGatewayHandler(int Index)
        {
            return listGatewayHandler != null && Index < listGatewayHandler.Count ? listGatewayHandler[Index] : null;
        }

        public BIGGatewaysHandler GetGatewayHandlerByGatewayKind(GatewayKind GatewayKind)
        {
            if (listGatewayHandler != null)
            {
                // The first handler with a matching kind wins. Null comes back when nothing is
                // loaded or nothing matches.
                int index = listGatewayHandler.FindIndex(gh => gh.GatewayKind == GatewayKind);
                return index > -1 ? listGatewayHandler[index] : null;
            }

            return null;
        }

        public void ClearGatewayHandlerList()
        {
            if (listGatewayHandler != null)
            {
                listGatewayHandler.Clear();
                listGatewayHandler = null;
            }
        }

        #endregion
        
        public void UpdateTranslationNRoomAndDescription()
        {
            // Copies N_ROOM and CUSTOM_DESCRIPTION into the translated columns only for rows whose
            // TRANSLATED_N_ROOM is null or empty. Rows that already have a translated room keep
            // both translated columns untouched.
            bigQuery.ExecuteNonQueryRequest($"UPDATE ENVIRONMENT SET TRANSLATED_N_ROOM=N_ROOM, TRANSLATED_CUSTOM_DESCRIPTION=CUSTOM_DESCRIPTION WHERE ISNULL(TRANSLATED_N_ROOM, '') = ''", 30);
        }

        /// <summary>
        /// Counts environments of one type, narrowed to a GUID only when the trimmed GUID is
        /// non-blank. For example, type value 3 with a blank GUID runs SELECT COUNT(ID) FROM
        /// ENVIRONMENT WHERE TYPE_ENVIRONMENT=3. Returns 0 when bigQuery is null.
        /// </summary>
        public int GetEnvironmentCountByTypeAndInstanceGUID(EnvironmentType Type, string InstanceGUID)
        {
            if (bigQuery != null)
            {
                string stSQL = "SELECT COUNT(ID) FROM ENVIRONMENT WHERE ";
                stSQL += $"TYPE_ENVIRONMENT={Convert.ToInt32(Type)}";
                string _InstanceGUID = Conversion.DelphiValueToString(InstanceGUID);
                // A blank or whitespace-only GUID adds no GUID filter. A GUID that is kept is
                // trimmed before quoting.
                if (_InstanceGUID.Trim().Length > 0)
                {
                    stSQL += " AND INSTANCEGUID='" + EscapeSqlLiteral(_InstanceGUID.Trim()) + "'";
                }
                return Convert.ToInt32(bigQuery.GetScalarRequestValue(stSQL));
            }

            return 0;
        }

        /// <summary>
        /// Same as the typed count but without the type filter. A blank GUID leaves no WHERE at
        /// all, so every environment row is counted.
        /// </summary>
        public int GetEnvironmentCountByInstanceGUID(string InstanceGUID)
        {
            if (bigQuery != null)
            {
                string stSQL = "SELECT COUNT(ID) FROM ENVIRONMENT ";
                string _InstanceGUID = Conversion.DelphiValueToString(InstanceGUID);
                if (_InstanceGUID.Trim().Length > 0)
                {
                    stSQL += " WHERE INSTANCEGUID='" + EscapeSqlLiteral(_InstanceGUID.Trim()) + "'";
                }
                return Convert.ToInt32(bigQuery.GetScalarRequestValue(stSQL));
            }

            return 0;
        }

        /// <summary>
        /// This and the next two methods pass straight through to bigQuery and neither read nor
        /// change any cached list.
        /// </summary>
        public ManufacturerSystem GetAccessManufacturerSystemByEnvironmentID(int EnvironmentID)
        {
            return bigQuery.GetAccessManufacturerSystemByEnvironmentID(EnvironmentID);
        }

        public AccessStrategy GetAccessStrategyByEnvironmentID(int EnvironmentID)
        {
            return bigQuery.GetAccessStrategyByEnvironmentID(EnvironmentID);
        }

        public EnvironmentDeviceLockedState GetEnvironmentDeviceLockedStateByEnvironmentID(int EnvironmentID)
        {
            return bigQuery.GetEnvironmentDeviceLockedStateByEnvironmentID(EnvironmentID);
        }
        
        /// <summary>
        /// Loads environments not attached to an area. A non-blank trimmed GUID selects the
        /// GUID-filtered query and a blank one the unfiltered query; both receive false as their
        /// first argument.
        /// </summary>
        public bool LoadEnvironmentWithoutAreaByInstanceGUID(string InstanceGUID)
        {
            ClearEnvironmentList();
            if (bigQuery != null)
            {
                string _InstanceGUID = Conversion.DelphiValueToString(InstanceGUID);
                if (_InstanceGUID.Trim().Length > 0)
                {
                    return bigQuery.GetEnvironmentsWithoutAreaByInstanceGUID(false, _InstanceGUID.Trim(), out this.listEnvironment);
                }
                else
                {
                    return bigQuery.GetEnvironmentsWithoutArea(false, out this.listEnvironment);
                }
            }
            return false;
        }

        public bool LoadEnvironmentByAreaID(int IDArea)
        {
            ClearEnvironmentList();
            
            // Replaces listEnvironment. When bigQuery is null the list stays null and false is
            // returned.
            return bigQuery != null && bigQuery.GetEnvironmentsByIDArea(IDArea, out this.listEnvironment);
        }

        public bool LoadEnvironmentByDeviceID(int IDDevice)
        {
            ClearEnvironmentList();
            
            return bigQuery != null && bigQuery.GetEnvironmentsByIDDevice(IDDevice, out this.listEnvironment);
        }

        public bool LoadEnvironmentByTypeAndInstanceGUID(EnvironmentType Type, string InstanceGUID)
        {
            ClearEnvironmentList();
            if (bigQuery != null)
            {
                // The enum is written as its integer value, and the GUID column is left
                // unqualified in this clause.
                string _WhereClause = $"TYPE_ENVIRONMENT={Convert.ToInt32(Type)}";
                string _InstanceGUID = Conversion.DelphiValueToString(InstanceGUID);
                if (_InstanceGUID.Trim().Length > 0)
                {
                    _WhereClause += " AND INSTANCEGUID='" + EscapeSqlLiteral(_InstanceGUID.Trim()) + "'";
                }
                return bigQuery.GetEnvironmentsByWhereClause(_WhereClause, out this.listEnvironment);
            }
            return false;
        }

        /// <summary>
        /// Builds the where clause from whichever filters are active: Type and ETSType when not
        /// negative, and the GUID, room and description when non-blank after trimming. Active
        /// filters are joined with and. For example, Type 2, ETSType -1, a blank GUID and NRoom "
        /// 12 " give ENVIRONMENT.TYPE_ENVIRONMENT=2 and ENVIRONMENT.N_ROOM like '%12%'. With every
        /// filter off, an empty clause is passed on.
        /// </summary>
        public bool LoadEnvironmentByTypeAndETSTypeAndInstanceGUIDAndNRoomAndCustomDescription(long Type, long ETSType, string InstanceGUID, string NRoom, string CustomDescription)
        {
            ClearEnvironmentList();
            if (bigQuery != null)
            {
                string _WhereClause = "";
                if (Type >= 0) 
                {
                    // The long is narrowed to int and cast through the enum, so the SQL receives
                    // the plain integer value.
                    _WhereClause = $"ENVIRONMENT.TYPE_ENVIRONMENT={Convert.ToInt32((EnvironmentType)((int)Type))}";
                }
                if (ETSType >= 0) 
                {
                    _WhereClause += (_WhereClause.Length > 0 ? " and " : "") + $"ENVIRONMENT.ETS_TYPE_ENVIRONMENT={Convert.ToInt32((EtsTypeEnvironment)((int)ETSType))}";
                }
                string _InstanceGUID = Conversion.DelphiValueToString(InstanceGUID);
                if (_InstanceGUID.Trim().Length > 0)
                {
                    if (_WhereClause.Length > 0)
                    {
                        _WhereClause += " and ";
                    }
                    _WhereClause += " ENVIRONMENT.INSTANCEGUID='" + EscapeSqlLiteral(_InstanceGUID.Trim()) + "'";
                }
                string _NRoom = Conversion.DelphiValueToString(NRoom);
                if (_NRoom.Trim().Length > 0)
                {
                    if (_WhereClause.Length > 0)
                    {
                        _WhereClause += " and ";
                    }
                    // Matches the room as a substring. Only quotes are doubled, so a % or _ typed
                    // by the caller still acts as a LIKE wildcard.
                    _WhereClause += "  ENVIRONMENT.N_ROOM like '%" + EscapeSqlLiteral(_NRoom.Trim()) + "%'";
                }
                string _CustomDescription = Conversion.DelphiValueToString(CustomDescription);
                if (_CustomDescription.Trim().Length > 0)
                {
                    if (_WhereClause.Length > 0)
                    {
                        _WhereClause += " and ";
                    }
                    _WhereClause += " ENVIRONMENT.CUSTOM_DESCRIPTION like '%" + EscapeSqlLiteral(_CustomDescription.Trim()) + "%'";
                }
                // This query variant also carries room status, unlike GetEnvironmentsByWhereClause
                // used by the simpler loaders.
                return bigQuery.GetEnvironmentsByWhereClauseWithRoomStatus(_WhereClause, out this.listEnvironment);
            }
            return false;
        }

        public bool LoadEnvironmentByTypeAndInstanceGUIDAndNRoomAndCustomDescription(long Type, string InstanceGUID, string NRoom, string CustomDescription)
        {
            // Passing -1 for ETSType is what turns the ETS filter off in the builder.
            return LoadEnvironmentByTypeAndETSTypeAndInstanceGUIDAndNRoomAndCustomDescription(Type, -1, InstanceGUID, NRoom, CustomDescription);
        }

        /// <summary>
        /// Prefixes the type filter to the caller's raw Where, joined with and. For example, Type 1
        /// and Where "X=2" give ENVIRONMENT.TYPE_ENVIRONMENT=1 and X=2. A negative Type sends Where
        /// through exactly as given, without conversion or escaping.
        /// </summary>
        public bool LoadEnvironmentByTypeAndWhereWithRoomStatus(long Type, string Where)
        {
            ClearEnvironmentList();
            if (Type >= 0)
            {
                Where = $"ENVIRONMENT.TYPE_ENVIRONMENT={Convert.ToInt32((EnvironmentType)((int)Type))}" + (string.IsNullOrEmpty(Where) ? "" : " and " + Where);
            }
            return bigQuery != null && bigQuery.GetEnvironmentsByWhereClauseWithRoomStatus(Where, out this.listEnvironment);
        }

        public int EnvironmentCountForLicence()
        {
            // Counts rows of the SWITCHING, ELECTRONIC_LOCK and MANUAlLY_ACTIVATED_OUTLET types
            // together, and returns 0 when bigQuery is null.
            return bigQuery?.ExecuteScalarRequest($"SELECT COUNT(*) FROM ENVIRONMENT WHERE TYPE_ENVIRONMENT = {(int)EnvironmentType.SWITCHING} OR  TYPE_ENVIRONMENT = {(int)EnvironmentType.ELECTRONIC_LOCK} OR  TYPE_ENVIRONMENT = {(int)EnvironmentType.MANUAlLY_ACTIVATED_OUTLET}", 30) ?? 0;
        }

        public bool LoadEnvironmentByInstanceGUID(string InstanceGUID)
        {
            ClearEnvironmentList();
            if (bigQuery != null)
            {
                string _InstanceGUID = Conversion.DelphiValueToString(InstanceGUID);

                string _WhereClause = "";
                // A blank GUID leaves the where clause empty, and that empty string is what
                // reaches bigQuery.
                if (_InstanceGUID.Trim().Length > 0)
                {
                    _WhereClause += " INSTANCEGUID='" + EscapeSqlLiteral(_InstanceGUID.Trim()) + "'";
                }

                return bigQuery.GetEnvironmentsByWhereClause(_WhereClause, out this.listEnvironment);
            }
            return false;
        }

        /// <summary>
        /// The converted Where goes unchanged into a payments-aware environment query. Its result
        /// replaces listEnvironment, the same list every other environment loader fills.
        /// </summary>
        public bool LoadEnvironmentByWhereWithNumPaymentsEntities(string Where)
        {
            ClearEnvironmentList();
            if (bigQuery != null)
            {
                string _Where = Conversion.DelphiValueToString(Where);
                return bigQuery.GetEnvironmentsPaymentsByWhereClause(_Where, out this.listEnvironment);
            }
            return false;
        }

        public int EnvironmentCount()
        {
            return this.listEnvironment?.Count ?? 0;
        }

        public BIGEnvironmentDB GetEnvironment(int Index)
        {
            // An index at or past Count, or an unloaded list, yields null.
            return this.listEnvironment != null && Index < this.listEnvironment.Count ? this.listEnvironment[Index] : null;
        }

        /// <summary>
        /// Checks the cache first, then bigQuery by ID. A database hit is returned but not added to
        /// listEnvironment.
        /// </summary>
        public BIGEnvironmentDB GetEnvironmentByID(int ID)
        {
            BIGEnvironmentDB result = null;
            if (this.listEnvironment != null)
            {
                int index = this.listEnvironment.FindIndex(env => env.ID == ID);
                if (index > -1)
                {
                    result = this.listEnvironment[index];
                }
            }

            if (result == null)
                bigQuery.GetEnvironmentByID(ID, out result);

            return result;
        }

        public void ClearEnvironmentList()
        {
            if (this.listEnvironment != null)
            {
                this.listEnvironment.Clear();
                this.listEnvironment = null;
            }
        }

        public BIGEnvironmentDB GetNewEnvironment()
        {
            // Returns an unsaved environment bound to the current connection string and trace
            // flag.
            return new BIGEnvironmentDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }


        /// <summary>
        /// Fills listEnvironmentForAccess, which is separate from listEnvironment, so both lists
        /// can be held at once. This type-filtered variant uses the Smart query with a
        /// table-qualified GUID column. The GUID-only loader below uses the plain query with an
        /// unqualified column.
        /// </summary>
        public bool LoadEnvironmentForAccessMaintenanceByTypeAndInstanceGUID(EnvironmentType Type, string InstanceGUID)
        {
            ClearEnvironmentForAccessMaintenanceList();
            if (bigQuery != null)
            {
                string _WhereClause = $"TYPE_ENVIRONMENT={Convert.ToInt32(Type)}";
                string _InstanceGUID = Conversion.DelphiValueToString(InstanceGUID);
                if (_InstanceGUID.Trim().Length > 0)
                {
                    _WhereClause += " AND ENVIRONMENT.INSTANCEGUID='" + EscapeSqlLiteral(_InstanceGUID.Trim()) + "'";
                }
                return bigQuery.GetEnvironmentsForAccessMaintenanceByWhereClauseSmart(_WhereClause, out this.listEnvironmentForAccess);
            }
            return false;
        }

        public bool LoadEnvironmentForAccessMaintenanceByInstanceGUID(string InstanceGUID)
        {
            ClearEnvironmentForAccessMaintenanceList();
            if (bigQuery != null)
            {

                string _WhereClause = "";
                string _InstanceGUID = Conversion.DelphiValueToString(InstanceGUID);
                if (_InstanceGUID.Trim().Length > 0)
                {
                    // A blank GUID leaves the clause empty, so every environment is requested.
                    _WhereClause += "INSTANCEGUID='" + EscapeSqlLiteral(_InstanceGUID.Trim()) + "'";
                }

                return bigQuery.GetEnvironmentsForAccessMaintenanceByWhereClause(_WhereClause, out this.listEnvironmentForAccess);
            }
            return false;
        }

        public bool AllEnvironmentSameManufacturer()
        {
            return bigQuery != null && bigQuery.AllAccessEnvironmentSameManufacturer();
        }

        public int EnvironmentForAccessMaintenanceCount()
        {
            return this.listEnvironmentForAccess?.Count ?? 0;
        }

        /// <summary>
        /// Checks the access list first, then bigQuery by ID. A database hit is not cached.
        /// </summary>
        public BIGEnvironmentForAccessMaintenance GetEnvironmentForAccessMaintenanceByID(int IDEnvironment)
        {
            BIGEnvironmentForAccessMaintenance result = null;
            if (this.listEnvironmentForAccess != null)
            {
                int index = this.listEnvironmentForAccess.FindIndex(env => env.ID == IDEnvironment);
                if (index > -1)
                {
                    result = this.listEnvironmentForAccess[index];
                }
            }

            if (result == null)
                bigQuery.GetEnvironmentsForAccessMaintenanceByID(IDEnvironment, out result);

            return result;
        }

        public BIGEnvironmentForAccessMaintenance GetEnvironmentForAccessMaintenance(int Index)
        {
            return this.listEnvironmentForAccess != null && Index < this.listEnvironmentForAccess.Count ? this.listEnvironmentForAccess[Index] : null;
        }

        public void ClearEnvironmentForAccessMaintenanceList()
        {
            if (this.listEnvironmentForAccess != null)
            {
                this.listEnvironmentForAccess.Clear();
                this.listEnvironmentForAccess = null;
            }
        }

        /// <summary>
        /// Takes the source from listEnvironment when it is there, otherwise by ID through
        /// bigQuery, and then hands it to the object overload. Returns null when no source is found
        /// either way.
        /// </summary>
        public BIGEnvironmentDB CloneBIGEnvironment(int SourceID, string Username)
        {
            BIGEnvironmentDB Source = null;
            if (this.listEnvironment != null && this.listEnvironment.Count > 0)
            {
                int index = this.listEnvironment.FindIndex(env => env.ID == SourceID);
                if (index > -1)
                {
                    Source = this.listEnvironment[index];
                }
            }

            if (Source == null && bigQuery != null)
            {
                bigQuery.GetEnvironmentByID(SourceID, out Source);
            }

            return Source != null ? CloneBIGEnvironment(Source, Conversion.DelphiValueToString(Username)) : null;
        }

        /// <summary>
        /// bigQuery produces the clone. It is appended to listEnvironment only when a list is
        /// loaded, so EnvironmentCount grows by one in that case and is otherwise unchanged.
        /// </summary>
        public BIGEnvironmentDB CloneBIGEnvironment(BIGEnvironmentDB SourceEnvironment, string Username)
        {
            if (bigQuery != null)
            {
                BIGEnvironmentDB Res = bigQuery.CloneBIGEnvironment(SourceEnvironment, Conversion.DelphiValueToString(Username));
                if (this.listEnvironment != null)
                {
                    this.listEnvironment.Add(Res);
                }
                return Res;
            }
            return null;
        }

        public bool ResetAllEnvironmentDeviceToSameAccessStrategy(int IDDevice, AccessStrategy NewAccessStrategy)
        {
            return bigQuery != null && bigQuery.ResetAllEnvironmentDeviceToSameAccessStrategy(IDDevice, NewAccessStrategy);
        }

        public BIGEnvironmentAddressDB GetNewEnvironmentAddress()
        {
            return new BIGEnvironmentAddressDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        /// <summary>
        /// Each ID filter applies only when it is not negative. For example, (5, -1) gives
        /// [ID_ENVIRONMENT] = 5, (5, 7) adds and [ID_ADDRESS] = 7, and (-1, -1) passes an empty
        /// clause.
        /// </summary>
        public bool LoadEnvironmentAddressByIDEnvironmentIdAddress(int IDEnvironment, int IDAddress)
        {
            ClearEnvironmentAddressList();
            if (bigQuery != null)
            {
                string _WhereClause = "";
                if (IDEnvironment > -1)
                {
                    _WhereClause += " [ID_ENVIRONMENT] = " + IDEnvironment;
                }
                if (IDAddress > -1)
                {
                    if (_WhereClause.Length > 0)
                    {
                        _WhereClause += " and ";
                    }
                    _WhereClause += " [ID_ADDRESS] = " + IDAddress;
                }
                return bigQuery.GetEnvironmentAddressByWhere(_WhereClause, out this.listEnvironmentsAddresses);
            }
            return false;
        }

        public int EnvironmentAddressCount()
        {
            return this.listEnvironmentsAddresses?.Count ?? 0;
        }

        public BIGEnvironmentAddressDB GetEnvironmentAddress(int Index)
        {
            return this.listEnvironmentsAddresses != null && Index < this.listEnvironmentsAddresses.Count ? this.listEnvironmentsAddresses[Index] : null;
        }

        public void ClearEnvironmentAddressList()
        {
            if (this.listEnvironmentsAddresses != null)
            {
                this.listEnvironmentsAddresses.Clear();
                this.listEnvironmentsAddresses = null;
            }
        }

        /// <summary>
        /// Forwards every argument unchanged, without converting InstanceGUID or Address. Does
        /// nothing and reports nothing when bigQuery is null.
        /// </summary>
        public void AddEnvironmentAddressWithProperty(int IdEnvironment, int PropertyIdentificationCol, string InstanceGUID, string Address, int GroupIndex, string CurrentUserNameEdit)
        {
            if (bigQuery != null)
            {
                bigQuery.AddEnvironmentAddressWithProperty(IdEnvironment, PropertyIdentificationCol, InstanceGUID, Address, GroupIndex, CurrentUserNameEdit);
            }
        }

        /// <summary>
        /// Same pass-through as the add above: no result and no cached list is touched.
        /// </summary>
        public void RemoveEnvironmentAddressWithProperty(int IdEnvironment, int PropertyIdentificationCol, int GroupIndex, string CurrentUserNameEdit)
        {
            if (bigQuery != null)
            {
                bigQuery.RemoveEnvironmentAddressWithProperty(IdEnvironment, PropertyIdentificationCol, GroupIndex, CurrentUserNameEdit);
            }
        }

        /// <summary>
        /// Returns false without querying when bigQuery is null.
        /// </summary>
        public bool AutoFillRoomStatusAddresses()
        {
            return bigQuery != null && bigQuery.AutoFillRoomStatusAddresses();
        }

        /// <summary>
        /// Same load pattern as the payments loaders: clear, convert the caller's Where, query, and
        /// store the result in listMeasureUnits.
        /// </summary>
        public bool LoadMeasureUnitByWhere(string Where)
        {
            ClearMeasureUnitList();
            if (bigQuery != null)
            {
                string _Where = Conversion.DelphiValueToString(Where);
                return bigQuery.GetMeasureUnitByWhereClause(_Where, out this.listMeasureUnits);
            }
            return false;
        }

        public int MeasureUnitCount()
        {
            return this.listMeasureUnits?.Count ?? 0;
        }

        public BIGMeasureUnitDB GetMeasureUnit(int Index)
        {
            return this.listMeasureUnits != null && Index < this.listMeasureUnits.Count ? this.listMeasureUnits[Index] : null;
        }

        public BIGMeasureUnitDB GetNewMeasureUnit()
        {
            return new BIGMeasureUnitDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        public void ClearMeasureUnitList()
        {
            if (this.listMeasureUnits != null)
            {
                this.listMeasureUnits.Clear();
                this.listMeasureUnits = null;
            }
        }

        /// <summary>
        /// Replaces listPaymentsEntities with the rows matching the converted Where text. Returns
        /// false and leaves the list null when bigQuery is null.
        /// </summary>
        public bool LoadPaymentsEntitiesByWhere(string Where)
        {
            ClearPaymentsEntityList();
            if (bigQuery != null)
            {
                string _Where = Conversion.DelphiValueToString(Where);
                return bigQuery.GetPaymentsEntitiesByWhereClause(_Where, out this.listPaymentsEntities);
            }
            return false;
        }

        public int PaymentsEntitiesCount()
        {
            return this.listPaymentsEntities?.Count ?? 0;
        }

        public BIGPaymentsEntitiesDB GetPaymentsEntity(int Index)
        {
            return this.listPaymentsEntities != null && Index < this.listPaymentsEntities.Count ? this.listPaymentsEntities[Index] : null;
        }

        /// <summary>
        /// Searches only the loaded list, with no database fallback. It therefore returns null
        /// until LoadPaymentsEntitiesByWhere has loaded a row with that ID.
        /// </summary>
        public BIGPaymentsEntitiesDB GetPaymentsEntityByID(int ID)
        {
            BIGPaymentsEntitiesDB result = null;
            if (this.listPaymentsEntities != null)
            {
                int index = this.listPaymentsEntities.FindIndex(env => env.ID == ID);
                if (index > -1)
                {
                    result = this.listPaymentsEntities[index];
                }
            }
            return result;
        }

        /// <summary>
        /// Returns an unsaved entity bound to the current connection string and trace flag.
        /// </summary>
        public BIGPaymentsEntitiesDB GetNewPaymentsEntity()
        {
            return new BIGPaymentsEntitiesDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        public void ClearPaymentsEntityList()
        {
            if (this.listPaymentsEntities != null)
            {
                this.listPaymentsEntities.Clear();
                this.listPaymentsEntities = null;
            }
        }

        /// <summary>
        /// Fills listPaymentsEntitiesEnvironment, kept apart from listPaymentsEntities so both can
        /// be loaded together.
        /// </summary>
        public bool LoadPaymentsEntitiesEnvironmentByWhere(string Where)
        {
            ClearPaymentsEntityEnvironmentList();
            if (bigQuery != null)
            {
                string _Where = Conversion.DelphiValueToString(Where);
                return bigQuery.GetPaymentsEntitiesEnvironmentByWhereClause(_Where, out this.listPaymentsEntitiesEnvironment);
            }
            return false;
        }

        public int PaymentsEntitiesEnvironmentCount()
        {
            return this.listPaymentsEntitiesEnvironment?.Count ?? 0;
        }

        public BIGPaymentsEntitiesEnvironments GetPaymentsEntityEnvironment(int Index)
        {
            return this.listPaymentsEntitiesEnvironment != null && Index < this.listPaymentsEntitiesEnvironment.Count ? this.listPaymentsEntitiesEnvironment[Index] : null;
        }

        /// <summary>
        /// Searches the loaded link list only. A missing ID or an unloaded list gives null.
        /// </summary>
        public BIGPaymentsEntitiesEnvironments GetPaymentsEntityEnvironmentByID(int ID)
        {
            BIGPaymentsEntitiesEnvironments result = null;
            if (this.listPaymentsEntitiesEnvironment != null)
            {
                int index = this.listPaymentsEntitiesEnvironment.FindIndex(env => env.ID == ID);
                if (index > -1)
                {
                    result = this.listPaymentsEntitiesEnvironment[index];
                }
            }
            return result;
        }

        public void ClearPaymentsEntityEnvironmentList()
        {
            if (this.listPaymentsEntitiesEnvironment != null)
            {
                this.listPaymentsEntitiesEnvironment.Clear();
                this.listPaymentsEntitiesEnvironment = null;
            }
        }

        /// <summary>
        /// ListNoteID and PathXLSFile reach bigQuery unchanged, with no conversion. Returns false
        /// when bigQuery is null.
        /// </summary>
        public bool ExportXLSPaymentCityUP(string ListNoteID, string PathXLSFile)
        {
            return bigQuery != null && bigQuery.ExportXLSPaymentCityUP(ListNoteID, PathXLSFile);
        }

        /// <summary>
        /// Replaces listPaymentsNotes with notes matching the converted Where. Returns false when
        /// bigQuery is null.
        /// </summary>
        public bool LoadPaymentsNotesByWhere(string Where)
        {
            ClearPaymentsNotesList();
            if (bigQuery != null)
            {
                string _Where = Conversion.DelphiValueToString(Where);
                return bigQuery.GetPaymentsNotesByWhereClause(_Where, out this.listPaymentsNotes);
            }
            return false;
        }

        public int PaymentsNotesCount()
        {
            return this.listPaymentsNotes?.Count ?? 0;
        }

        public BIGPaymentsNotesDB GetPaymentsNotes(int Index)
        {
            // An index at or past Count, or an unloaded list, yields null.
            return this.listPaymentsNotes != null && Index < this.listPaymentsNotes.Count ? this.listPaymentsNotes[Index] : null;
        }

        public BIGPaymentsNotesDB GetNewPaymentsNotes()
        {
            return new BIGPaymentsNotesDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        /// <summary>
        /// After this call PaymentsNotesCount reports 0 and GetPaymentsNotes returns null until the
        /// next load.
        /// </summary>
        public void ClearPaymentsNotesList()
        {
            if (this.listPaymentsNotes != null)
            {
                this.listPaymentsNotes.Clear();
                this.listPaymentsNotes = null;
            }
        }


    }
}
