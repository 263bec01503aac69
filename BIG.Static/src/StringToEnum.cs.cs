/*
 * Converts text labels to enum members and one gateway kind to a service name, each through its
 * own static switch with no shared state and no call order between methods. Every string parser
 * falls back to a fixed member when nothing matches, so unknown text never throws but is quietly
 * mapped to a default. Only the priority parser ignores letter case; the rest compare exactly, and
 * several accept both an English and an Italian label for the same member.
 */
using System;

using BIG.Static.Enum;

namespace BIG.Static
{
  public static class StringToEnum
  {
    #region Priority
    /// <summary>
    /// Converte una stringa in un member dell'enum <see cref="BIG.Static.Enum.Priority">Priority</see>
    /// </summary>
    /// <param name="Priority">Priorità del messaggio</param>
    /// <returns>Member dell'enum corrispondente</returns>
    public static Priority PriorityFromString(string Priority)
    {
      // ToUpper applies the current culture's casing, so "low", "Low" and "LOW" all reach the
      // first case. A null argument throws NullReferenceException here, unlike the other parsers,
      // where null simply falls to their default.
      switch (Priority.ToUpper())
      {
        case "LOW":
          return Enum.Priority.PriorityLow;
        case "HIGH":
          return Enum.Priority.PriorityHigh;
        case "ALARM":
          return Enum.Priority.PriorityAlarm;
        case "SYSTEM":
          return Enum.Priority.PrioritySystem;
        // The "DEFAULT" label is stacked on default, so both the literal "DEFAULT" and any
        // unmatched text such as "MEDIUM" return PriorityDefault.
        case "DEFAULT":
        default:
          return Enum.Priority.PriorityDefault;
      }
    }
    #endregion

    #region GatewayKind
    /// <summary>
    /// Restituisce il nome del servizio relativo alla <see cref="GatewayKind"/>
    /// </summary>
    /// <param name="Kind">GatewayKind di cui restituire il nome del servizio</param>
    /// <returns>Il nome del servizio</returns>
    public static string ServiceNameFromGatewayKind(GatewayKind Kind)
    {
      // Starts empty so that every kind without a service name returns "" rather than null.
      // Callers can test for an empty string to tell that no service applies.
      string ServiceName = "";

      switch (Kind)
      {
        // Unknown and VirtualVariable leave the name empty. The same happens for CISA, for the
        // default branch, and for any numeric value cast to GatewayKind that has no case.
        case GatewayKind.Unknown:
          break;

        case GatewayKind.VirtualVariable:
          break;

        case GatewayKind.Master:
          ServiceName = "srvMasterGateway";
          break;

        case GatewayKind.Omnia:
          ServiceName = "srvBIGOmnia";
          break;

        case GatewayKind.KNX:
          ServiceName = "srvKonnexFalcon.NETGateway";
          break;

        case GatewayKind.GSM:
          ServiceName = "srvBIGGSMGateway";
          break;

        case GatewayKind.Modbus:
          ServiceName = "srvBIGModbusGateway";
          break;

        case GatewayKind.Clinos:
          ServiceName = "srvBIGClinosGateway";
          break;

        case GatewayKind.MBus:
          ServiceName = "srvBIGMBusGateway";
          break;

        case GatewayKind.SaltoIS:
          ServiceName = "srvBIGSaltoISGateway";
          break;

        case GatewayKind.Wiegand:
          ServiceName = "srvBIGWiegandGateway";
          break;

        case GatewayKind.Saxos:
          ServiceName = "srvBIGPBXGateway";
          break;

        case GatewayKind.CardPrg5577:
          ServiceName = "srvBIG5577CardProgrammerGateway";
          break;

        case GatewayKind.MifareCardPrg:
          ServiceName = "srvBIGMifareCardProgrammerGateway";
          break;

        case GatewayKind.Crestron:
          ServiceName = "srvBIGCrestronGateway";
          break;

        case GatewayKind.Telegram:
          ServiceName = "srvBIGTELEGRAMGateway";
          break;

        case GatewayKind.DAHUA:
          ServiceName = "srvBIGDahuaGateway";
          break;

        // CISA is listed but assigned the empty string, so it returns "" just like the kinds that
        // have no name.
        case GatewayKind.CISA:
          ServiceName = "";
          break;

        case GatewayKind.Security:
          ServiceName = "srvBIGSecurityGateway";
          break;

        case GatewayKind.LoRa:
          ServiceName = "srvBIGLoRaGateway";
          break;

        case GatewayKind.ADS:
          ServiceName = "srvBIGADSGateway";
          break;
        case GatewayKind.AuroraInverter:
          ServiceName = "srvBIGAuroraGateway";
          break;
        case GatewayKind.BACNET:
          ServiceName = "srvBIGBACNETGateway";
          break;
        case GatewayKind.OmisRFF:
          ServiceName = "srvOMISGateway";
          break;
        case GatewayKind.PlateRecognizer:
          ServiceName = "srvBIGPlateRecognizerGateway";
          break;
        case GatewayKind.Network:
          ServiceName = "srvBIGNetworkGateway";
          break;
        case GatewayKind.Lutron:
          ServiceName = "srvBIGLutronGateway";
          break;
        case GatewayKind.Sinapsi:
          ServiceName = "srvBIGSinapsiGateway";
          break;
        // A member added to GatewayKind without a case here lands in this branch and returns ""
        // with no error. New kinds must be added explicitly to get a service name.
        default:
          break;
      }
      return ServiceName;
    }
    #endregion

    #region DocumentType
    /// <summary>
    /// Converte una stringa in un member dell'enum <see cref="BIG.Static.Enum.DocumentType">DocumentType</see>
    /// </summary>
    /// <param name="Type">Tipo del documento</param>
    /// <returns>Member dell'enum corrispondente</returns>
    public static DocumentType DocumentTypeFromString(string Type)
    {
      DocumentType T;

      // Matching is exact and case-sensitive, so "identitycard" or "Patente " with a trailing
      // space does not match and falls to default.
      switch (Type)
      {
        // Each member accepts an English label and its Italian equivalent. For example,
        // "IdentityCard" and "Carta_Identità" both return IdentityCard.
        case "IdentityCard": T = DocumentType.IdentityCard; break;
        case "Carta_Identità": T = DocumentType.IdentityCard; break;

        case "DrivingLicence": T = DocumentType.DrivingLicence; break;
        case "Patente": T = DocumentType.DrivingLicence; break;

        case "Passport": T = DocumentType.Passport; break;
        case "Passaporto": T = DocumentType.Passport; break;

        case "Other": T = DocumentType.Other; break;
        case "Altro": T = DocumentType.Other; break;

        // Unmatched text and null both map to IdentityCard, not to Other. A caller cannot tell a
        // genuine identity card from an unrecognized label.
        default: T = DocumentType.IdentityCard; break;
      }

      return T;
    }
    #endregion

    #region CustomerStaffState
    /// <summary>
    /// Converte una stringa in un member dell'enum <see cref="BIG.Static.Enum.CustomerStaffState">CustomerStaffState</see>
    /// </summary>
    /// <param name="State">Stato</param>
    /// <returns>Member dell'enum corrispondente</returns>
    public static CustomerStaffState CustomerStaffStateFromString(string State)
    {
      CustomerStaffState S;

      // Only Italian labels are accepted here, spaces and hyphen included. "Check-In" must keep
      // its hyphen and capital I, and "In Arrivo" its single space.
      switch (State)
      {
        case "Archivio": S = CustomerStaffState.Archived; break;
        case "Attivo": S = CustomerStaffState.Active; break;
        case "Autorizzato": S = CustomerStaffState.Authorized; break;
        case "Bloccato": S = CustomerStaffState.Blocked; break;
        case "Check-In": S = CustomerStaffState.CheckIn; break;
        case "In Arrivo": S = CustomerStaffState.Incoming; break;
        case "In Partenza": S = CustomerStaffState.Outgoing; break;
        case "Non Arrivato": S = CustomerStaffState.NotArrived; break;
        case "Overtime": S = CustomerStaffState.Overtime; break;
        case "Prenotato": S = CustomerStaffState.Booked; break;
        // The fallback equals the "Archivio" result. Unmatched text, null and a real archived
        // state therefore all return Archived.
        default: S = CustomerStaffState.Archived; break;
      }

      return S;
    }
    #endregion

    #region ReservationState
    /// <summary>
    /// Converte una stringa in un member dell'enum <see cref="BIG.Static.Enum.ReservationState">ReservationState</see>
    /// </summary>
    /// <param name="State">Stato</param>
    /// <returns>Member dell'enum corrispondente</returns>
    public static ReservationState ReservationStateFromString(string State)
    {
      ReservationState S;

      // These labels use feminine forms ("Prenotata", "Assegnata"). Passing "Prenotato" from the
      // staff states therefore falls to default and returns Archived.
      switch (State)
      {
        case "Archivio": S = ReservationState.Archived; break;
        case "Assegnata": S = ReservationState.Assigned; break;
        case "Check-In": S = ReservationState.CheckIn; break;
        case "Manutenzione": S = ReservationState.Maintenance; break;
        case "Prenotata": S = ReservationState.Booked; break;
        case "Temporanea": S = ReservationState.Temporary; break;
        // Unmatched text and null map to Archived, the same member as "Archivio".
        default: S = ReservationState.Archived; break;
      }

      return S;
    }
    #endregion

    #region UserFunction
    /// <summary>
    /// Converte una stringa in un member dell'enum <see cref="BIG.Static.Enum.UserFunction">UserFunction</see>
    /// </summary>
    /// <param name="State">Stato</param>
    /// <returns>Member dell'enum corrispondente</returns>
    public static UserFunction UserFunctionFromString(string State)
    {
      UserFunction U;

      // Each label is spelled exactly like its member name, so only that exact casing matches.
      // "usersManager", for example, falls through to the default.
      switch (State)
      {

        case "AdministrationSection": U = UserFunction.AdministrationSection; break;
        case "AlarmLists": U = UserFunction.AlarmLists; break;
        case "AlarmsResolution": U = UserFunction.AlarmsResolution; break;
        case "BackupRestore": U = UserFunction.BackupRestore; break;
        case "BusConnectionParameters": U = UserFunction.BusConnectionParameters; break;
        case "ChangePassword": U = UserFunction.ChangePassword; break;
        case "ControlDevices": U = UserFunction.ControlDevices; break;
        case "ControlMaster": U = UserFunction.ControlMaster; break;
        case "ETSConfiguration": U = UserFunction.ETSConfiguration; break;
        case "EventsLists": U = UserFunction.EventsLists; break;
        case "GeneralSettings": U = UserFunction.GeneralSettings; break;
        case "GeneralSettingsCustomization": U = UserFunction.GeneralSettingsCustomization; break;
        case "ReceptionSection": U = UserFunction.ReceptionSection; break;
        case "RoomSettings": U = UserFunction.RoomSettings; break;
        case "ScenarioConfiguration": U = UserFunction.ScenarioConfiguration; break;
        case "ScenariosActivation": U = UserFunction.ScenariosActivation; break;
        case "SchedulingConfiguration": U = UserFunction.SchedulingConfiguration; break;
        case "UsersManager": U = UserFunction.UsersManager; break;
        case "ViewConfiguration": U = UserFunction.ViewConfiguration; break;
        case "ViewCustomization": U = UserFunction.ViewCustomization; break;
        // Unknown text and null yield ViewConfiguration, the same member the "ViewConfiguration"
        // label returns.
        default: U = UserFunction.ViewConfiguration; break;
      }

      return U;
    }
    #endregion

    #region Dati ad alto livello
    /// <summary>
    /// Funzione di parsing di una stringa in member dell'enum <see cref="BIG.Static.Enum.HiLevelDataFormat">HiLevelDataFormat</see>
    /// </summary>
    /// <param name="HiLevelDataFormat">Stringa da convertire</param>
    /// <returns>Il member corrispondente della enum</returns>
    public static HiLevelDataFormat HiLevelDataFormatFromString(string HiLevelDataFormat)
    {
      Enum.HiLevelDataFormat T;

      // Labels are upper case with underscores. "BYTE_ARRAY" maps to ByteArray and "DATE_TIME" to
      // DateTime; mixed-case input such as "Boolean" matches nothing.
      switch (HiLevelDataFormat)
      {
        case "BOOLEAN": T = Enum.HiLevelDataFormat.Boolean; break;
        case "BYTE_ARRAY": T = Enum.HiLevelDataFormat.ByteArray; break;
        case "CHAR": T = Enum.HiLevelDataFormat.Char; break;
        case "DATE": T = Enum.HiLevelDataFormat.Date; break;
        case "DATE_TIME": T = Enum.HiLevelDataFormat.DateTime; break;
        case "FLOAT": T = Enum.HiLevelDataFormat.Float; break;
        case "INTEGER": T = Enum.HiLevelDataFormat.Integer; break;
        case "STRING": T = Enum.HiLevelDataFormat.String; break;
        case "TIME": T = Enum.HiLevelDataFormat.Time; break;
        // The explicit "UNKNOWN" label returns Unknown, while unmatched text does not. For
        // example, "Boolean" reaches the default below and returns String.
        case "UNKNOWN": T = Enum.HiLevelDataFormat.Unknown; break;
        case "XML": T = Enum.HiLevelDataFormat.XML; break;
        // String is the fallback for unmatched text and null. Any unrecognized format is therefore
        // treated as text rather than as Unknown.
        default: T = Enum.HiLevelDataFormat.String; break;
      }
      return T;
    }
    #endregion
  }
}
