/*
 * Declares the contracts for workstation settings and for the gateway handler, plus a callback
 * type for address writes. The interfaces hold no state of their own. Callers reach gateways,
 * their relations and their workstations either by list position or by database ID.
 */
using BIG.Database.Classes;
using BIG.Static.Enum;
using System;

namespace BIG.Database
{
    /// <summary>
    /// Callback shape for a write to an address: it receives the instance GUID, the address and the
    /// value, all as strings, and returns nothing.
    /// </summary>
    public delegate void AddressWriteDelegate(string InstanceGUID, string Address, string Value);


    /// <summary>
    /// Interfaccia per le proprietà di configurazione del 
    /// workstation corrente
    /// </summary>
    public interface IBIGWorkstationSetting
    {
        string ServerIP { get; set; }
        string DBConnectionString { get; set; }
        int MasterPort { get; set; }
        int APIPort { get; set; }
        string WorkstationGUID { get; set; }
        string WorkstationName { get; set; }
        string LogPath { get; set; }
        int LogLevel { get; set; }
        int StartingDelayInSeconds { get; set; }
        bool SaveChanges(string FilePath);
    }

    /// <summary>
    /// Interfaccia per l'handler di gateway e stazioni di lavoro
    /// </summary>
    public interface IBIGGatewaysHandler
    {
        bool ReloadServiceAfterChange(out string Error);
        GatewayKind GatewayKind { get; set; }
        int GatewayCount { get; }
        BIGGatewayDB GetGateway(int Index);
        BIGGatewayDB GetGatewayByID(int IDGateway);
        BIGGatewaysRelationsDB GetGatewayRelationByID(int IDGateway);
        BIGGatewaysRelationsDB GetGatewayRelation(int Index);
        BIGWorkstationDB GetWorkstationByID(int IDGateway);
        BIGWorkstationDB GetWorkstation(int Index);
        bool SetWorkstationForGateway(int IDGateway, int IDWorkstation);
        /// <summary>
        /// Returns the concrete BIGGatewaysHandler type, not this interface.
        /// </summary>
        BIGGatewaysHandler AddNewGateway(string UserName);
        bool DeleteGateway(int IDFinalGateway, string UserName);
        bool NeedRestartService { set; }
        int AllowedByLicence { get; }

    }
}
