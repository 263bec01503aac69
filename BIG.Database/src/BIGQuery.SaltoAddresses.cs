/*
 * Brings the stored addresses, tree nodes and alarm logics for a batch of Salto locks in line with
 * the current lock list, the known lock properties and the Salto event definitions.
 * UpdateSaltoAddresses loads everything once into in-memory lists keyed on the first lock's
 * instance GUID, then walks each lock: it ensures a root tree node, property addresses, event
 * addresses and five GPF addresses. Found or created records go into those lists so later locks
 * reuse them. Alarm changes are delegated to UpdateAlarmForSaltoEvent, whose true result collects
 * into one BIGLogic refresh sent after the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;
using BIG.Static.Gateways;
using BIG.Database.Classes;
using Priority = BIGServer3.Priority;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region Update Salto Addresses

        /// <summary>
        /// Update Salto addresses
        /// </summary>
        /// <param name="bigsrv3"></param>
        /// <param name="SaltoLocks"></param>
        /// <param name="LastChangedEvents"></param>
        /// <returns></returns>
        public bool UpdateSaltoAddresses(BIGServer3.BIGServer bigsrv3, System.Collections.Generic.List<Database.Classes.BIGDeviceDB> SaltoLocks, DateTime LastChangedEvents)
        {
            // Becomes true only when a tree node or an address is created; renames, deletions and
            // alarm changes leave it unchanged. HaveToCallRefresh separately tracks whether any
            // alarm logic was created or deleted.
            bool RetValue = false;
            bool HaveToCallRefresh = false;

            try
            {
                // A null or empty list skips all work and the method returns false; null?.Count >
                // 0 evaluates to false.
                if (SaltoLocks?.Count > 0)
                {
                    //
                    // Loads known properties for SALTO devices
                    //
                    List<BIGKnownDeviceProperty> kdpSalto;
                    // Properties, addresses and tree nodes are all loaded from the first lock's
                    // device ID and instance GUID, so the batch is treated as one Salto instance
                    // and one device model.
                    GetPropertyByIDKnownDevice(SaltoLocks[0].IDMelvetoDevice, out kdpSalto);

                    //
                    // Loads all SALTO addresses
                    //
                    List<BIGAddressDB> adrSalto;
                    GetAddressesByWhereClause($"ADDRESSES.INSTANCEGUID='{SaltoLocks[0].InstanceGUID}'", out adrSalto);

                    //
                    // Load all the SALTO events
                    //
                    string Where = null;
                    // With LastChangedEvents at DateTime.MinValue no timestamp filter is built and
                    // Where stays null; otherwise only events with a later TIMESTAMP are loaded.
                    if (LastChangedEvents > DateTime.MinValue)
                        Where = $"[TIMESTAMP]>{BIG.Static.Conversion.DateTimeToSQL(LastChangedEvents)}";
                    List<Database.Classes.SaltoEventDB> evtSalto;
                    SaltoEventDB.Load(_bigLogger, this, out evtSalto, Where);

                    //
                    // Loads SALTO Locks
                    //
                    string pho = string.Join(",", SaltoLocks.Where(item => !string.IsNullOrEmpty(item.PhysicalAddress)).Select(item => item.PhysicalAddress));
                    List<BIGTreeNodeDB> trnSalto;
                    // Only root nodes are fetched, those whose parent is NULL or -1, matching how
                    // CreateTreeNode is called below with parent -1.
                    GetTreeNodesByWhereClause($" TREENODES.INSTANCEGUID ='{SaltoLocks[0].InstanceGUID}'" +
                        $" AND [Handle] IN ({pho})" +
                        $" AND ISNULL(ID_PARENT_TREENODE,-1)=-1", out trnSalto);

                    //
                    // Load device definitions
                    //
                    List<BIGDeviceKindDB> dkSalto;
                    // Device kinds for the GPF addresses; only the first match is used, and with
                    // no match the GPF step is skipped for every lock.
                    GetDeviceKindByWhereClause($"[DEVICE_KINDS].[GATEWAY_KIND]={390} AND [HILEVELDATAFORMAT]='STRING'", out dkSalto);

                    foreach (BIGDeviceDB sl in SaltoLocks)
                    {
                        // Locks with an empty physical address get no node or addresses, because
                        // the handle below is parsed from it.
                        if (sl.PhysicalAddress == "")
                        {
                            _bigLogger?.LogWarning("Salto lock physical address is not set");
                            continue;
                        }

                        // A non-numeric physical address throws here; the outer catch then ends
                        // the whole run, so later locks are not processed and no refresh is sent.
                        int SaltoHandle = Convert.ToInt32(sl.PhysicalAddress);

                        //
                        // Updates Tree nodes
                        //
                        int TNindex = trnSalto.FindIndex(t => t.Handle == SaltoHandle);
                        BIGTreeNodeDB tn = null;
                        if (TNindex > -1)
                        {
                            tn = trnSalto[TNindex];

                            //
                            // Updates node name if it's changed
                            //
                            if (tn.NodeName != sl.GetCustomDescription(0))
                            {
                                tn.NodeName = sl.GetCustomDescription(0);
                                tn.SaveChanges("GenerateAddressesSalto");
                            }
                        }
                        else if (CreateTreeNode(null, -1, sl.Description, SaltoHandle, false, out tn, sl.InstanceGUID, "GenerateAddressesSalto"))
                        {
                            trnSalto.Add(tn);

                            RetValue = true;
                        }

                        //
                        // Salto lock alarms
                        //
                        string[] ArrayAlarms = BIG.Static.DB.GetSetting(_connectionString, "SaltoDefaultAlarms", "False|False|False|False|False|False").Split('|');

                        foreach (BIGKnownDeviceProperty kdp in kdpSalto)
                        {
                            // The address string combines the lock handle with the property ID, so
                            // each lock gets one address per known property.
                            string sAddress = Salto.DefaultAddressString(SaltoHandle.ToString(), (Salto.LockPropertyIdentification)kdp.PropertyID);

                            //
                            // Updates addresses of Salto device
                            //
                            int index2 = adrSalto.FindIndex(address => address.Address == sAddress);
                            BIGAddressDB ba = null;
                            if (index2 > -1)
                            {
                                //
                                // Address found
                                //
                                ba = adrSalto[index2];
                            }
                            else if (GenerateGenericAddress(sl.InstanceGUID, sAddress, sl.PhysicalAddress + " - " + kdp.PropertyDescription, kdp.IDDeviceKind, false, sl.ID, tn, 0, out ba, true, false, ""))
                            {
                                RetValue = true;
                                adrSalto.Add(ba);
                            }

                            //
                            // To create or modify BIGLogic database will be executed a refresh
                            //
                            if ((kdp.PropertyID <= 6) && UpdateAlarmForSaltoEvent(ba, Convert.ToBoolean(ArrayAlarms[kdp.PropertyID - 1])))
                                HaveToCallRefresh = true;
                        }

                        //
                        // Updates addresses of events
                        //
                        foreach (SaltoEventDB evt in evtSalto)
                        {
                            // One address per lock per event code; events loaded with a timestamp
                            // filter only touch changed event definitions.
                            string sAddress = Salto.EventAddressString(SaltoHandle.ToString(), evt.EventCode);

                            int index2 = adrSalto.FindIndex(a => a.Address == sAddress);
                            if (index2 > -1)
                            {
                                //
                                // Address found
                                //
                                if (!evt.Active)
                                {
                                    //
                                    // Deletes address
                                    //
                                    if (UpdateAlarmForSaltoEvent(adrSalto[index2], false))
                                        HaveToCallRefresh = true;

                                    {
                                        // Single quotes are doubled for the SQL literal, e.g.
                                        // O'Hara becomes O''Hara. The query removes state-box rows
                                        // that use the address as either command or state.
                                        string sqlAddress = adrSalto[index2].Address?.Replace("'", "''");
                                        ExecuteNonQueryRequest("DELETE [WCS_STATEBOX] FROM [WCS_STATEBOX] WHERE [ADDRESS_COMMAND]='" + sqlAddress + "' OR [ADDRESS_STATE]='" + sqlAddress + "'",30);
                                        _bigLogger?.LogInfo("Deleted address " + adrSalto[index2].Address, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                        adrSalto[index2].Delete("GenerateAddressesSalto");
                                        // The cached entry is removed after the database delete so
                                        // later lookups in this call do not find it. index2 is
                                        // still valid because nothing changed the list since
                                        // FindIndex.
                                        adrSalto.RemoveAt(index2);
                                    }
                                }
                                else
                                {
                                    // For an active event with an address, the alarm follows
                                    // CreateAlarm: created if requested and missing, removed if
                                    // not requested and present.
                                    if (UpdateAlarmForSaltoEvent(adrSalto[index2], evt.CreateAlarm))
                                        HaveToCallRefresh = true;
                                }
                            }
                            else if (evt.Active)
                            {
                                //
                                // Address not found
                                //
                                BIGAddressDB ba = null;
                                if (GenerateGenericAddress(sl.InstanceGUID, sAddress, sl.PhysicalAddress + " - " + evt.EventName, evt.IDDeviceKind, false, sl.ID, tn, 0, out ba, true, false, ""))
                                {
                                    RetValue = true;
                                    adrSalto.Add(ba);
                                    _bigLogger?.LogInfo("Created address " + ba.Address, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

                                    if (evt.CreateAlarm)
                                    {
                                        // The address just appended is the last element, so this
                                        // index points at ba.
                                        index2 = adrSalto.Count - 1;
                                        if (UpdateAlarmForSaltoEvent(adrSalto[index2], true))
                                            HaveToCallRefresh = true;
                                    }
                                }
                            }
                        }

                        //
                        // GPFs
                        //
                        if(dkSalto.Count > 0)
                        {
                            // Five GPF addresses, GPF1 to GPF5, are created per lock when missing;
                            // existing ones are left as they are and none get alarms.
                            for (int i = 1; i <= 5; i++)
                            { 
                                string sAddress = Salto.EventAddressString(SaltoHandle.ToString(), "GPF" + i.ToString());
                                int index2 = adrSalto.FindIndex(a => a.Address == sAddress);
                                if (index2 < 0)
                                {
                                    BIGAddressDB ba = null;
                                    if (GenerateGenericAddress(sl.InstanceGUID, sAddress, $"{sl.PhysicalAddress} - GUEST General\u2005Purpose\u2005Field {i}", dkSalto[0].ID, false, sl.ID, tn, 0, out ba, true, false, ""))
                                    {
                                        RetValue = true;
                                        adrSalto.Add(ba);
                                        _bigLogger?.LogInfo("Created address " + ba.Address, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                    }
                                }
                            }
                        }
                    }

                    //
                    // Clears list
                    //
                    kdpSalto?.Clear();
                    kdpSalto = null;

                    adrSalto?.Clear();
                    adrSalto = null;

                    evtSalto?.Clear();
                    evtSalto = null;

                    trnSalto?.Clear();
                    trnSalto = null;

                    // A single refresh is sent for the whole batch, at low priority, only when
                    // some alarm logic was created or deleted.
                    if (HaveToCallRefresh)
                    {
                        //
                        // Refresh
                        //
                        Int64 TransactionID;
                        bigsrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out TransactionID, Priority.prLow);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed. RetValue reflects only work done before the
                // failure, and the refresh is not sent.
                _bigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return RetValue;
        }

        /// <summary>
        /// Update alarm
        /// </summary>
        /// <param name="SaltoAddress"></param>
        /// <param name="Create"></param>
        /// <returns></returns>
        public bool UpdateAlarmForSaltoEvent(BIGAddressDB SaltoAddress, bool Create = true)
        {
            // Returns true only when a logic was created or marked deleted. It returns false when
            // the existing state already matches Create or an error is caught.
            bool RetValue = false;
            try
            {
                // Conditions store the address joined with its instance GUID, so this joined form
                // is what the search matches in Operand1.
                string BIGAddress = Static.BIG.AddressJoin(SaltoAddress.Address, SaltoAddress.InstanceGUID);

                //
                // Executes a search for alarm
                //
                string where = $@"
                    EXISTS (
                        SELECT *
                        FROM [BIGLOGIC_CONDITIONS]
                        WHERE 
                            [BIGLOGIC_CONDITIONS].[ID_BIGLogic] = [BIGLOGICS].[ID] AND
                            [BIGLOGIC_CONDITIONS].[Operand1] = '{BIGAddress?.Replace("'", "''")}' AND
                            [BIGLOGIC_CONDITIONS].[Operand2] IN ('{(int)BIG.Static.Enum.WCStateType.wcEVENT}', '{(int)BIG.Static.Enum.WCStateType.wcSTATE}')
                    ) AND
                    [BIGLOGICS].[Kind] = {(int)BIGLogicKind.blGENERIC_ELABORATION}";

                // When found and Create is true nothing changes. When Create is false only the
                // first matching logic is marked deleted, inactive and updated.
                if (GetBIGLogicsByWhereClause(where, out List<BIGLogicDB> BigLogics, out Exception ex))
                {
                    //
                    // Alarm found
                    //
                    if (!Create)
                    {
                        //
                        // Cancels alarm
                        //
                        _bigLogger?.LogInfo($"Deleting alarm for address {BIGAddress}");
                        BigLogics[0].Deleted = true;
                        BigLogics[0].Active = false;
                        BigLogics[0].Updated = true;
                        BigLogics[0].SaveChanges(System.Reflection.MethodBase.GetCurrentMethod().Name);
                        RetValue = true;
                    }
                }
                else
                {
                    //
                    // Alarm not found
                    //
                    if (Create)
                    {
                        //
                        // Creates alarm
                        //
                        _bigLogger?.LogInfo($"Creating alarm for address {BIGAddress}");
                        // Only reached when no matching logic exists and Create is true, so at
                        // most one alarm logic is created per call.
                        BIGLogicDB bl = new BIGLogicDB(ref _bigLogger, _connectionString, traceActive);
                        //
                        // Selects the first environment of node
                        //
                        if (Int32.TryParse(GetScalarRequestValue($"SELECT TOP 1 ID_ENVIRONMENT FROM ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS = {SaltoAddress.ID};"), out int IDEnvironment))
                            bl.IDEnvironment = IDEnvironment;
                        //
                        // Sets parameters
                        //
                        bl.Description = SaltoAddress.Name;
                        bl.Kind = BIGLogicKind.blGENERIC_ELABORATION;
                        bl.GroupID = 0;
                        bl.LogicFunction = "";
                        // The alarm type comes from the address's default alarm type.
                        bl.IDTypeAlarm = GetDefaultTypeAlarmForAddress(SaltoAddress, true);
                        bl.Log = true;
                        bl.NotificationKind = BIGLogicNotificationKind.bnANYTIME;
                        // The alarm resets by writing "0" to the same address and instance it
                        // watches.
                        bl.ResetAddress = SaltoAddress.Address;
                        bl.ResetInstanceGuid = SaltoAddress.InstanceGUID;
                        bl.ResetValue = "0";
                        bl.Active = true;
                        bl.Updated = true;
                        // The logic is saved first; its ID is then used to link the condition and
                        // the address.
                        bl.SaveChanges(System.Reflection.MethodBase.GetCurrentMethod().Name);
                        //
                        // Sets condition
                        //
                        BIGLogicConditionDB blc = new BIGLogicConditionDB(ref _bigLogger, _connectionString, traceActive)
                        {
                            IDBigLogic = bl.ID,
                            Kind = BIGLogicConditionKind.blcSIMPLE,
                            Negate = false,
                            Operand1Kind = BIGLogicOperandKind.boADDRESS,
                            Operand1 = Static.BIG.AddressJoin(SaltoAddress.Address, SaltoAddress.InstanceGUID),
                            Operand2Kind = BIGLogicOperandKind.boVALUE,
                            Operand2 = ((int)global::BIG.Static.Enum.WCStateType.wcEVENT).ToString(),
                            Operator = BIGLogicOperator.boEQ
                        };
                        blc.SaveChanges(System.Reflection.MethodBase.GetCurrentMethod().Name);
                        //
                        // Links address to alarm
                        //
                        SaltoAddress.IDAlarm = bl.ID;
                        SaltoAddress.SaveChanges(System.Reflection.MethodBase.GetCurrentMethod().Name, false);
                        //
                        // Refresh needed
                        //
                        RetValue = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the method returns false unless a change already set
                // RetValue.
                _bigLogger.LogException(ex, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return RetValue;
        }

        #endregion
    }
}
