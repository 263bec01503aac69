using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using BIG.Static;
using BIG.Database.Classes;
using Newtonsoft.Json;
using BIG.Shared.Classes;
using Enum = BIG.Static.Enum;

namespace BIG.Database
{
  public partial class BIGQuery
  {
    #region Query CardEnvironments

    /// <summary>
    /// Called when an environment is added to or removed from a group of environments. For every
    /// valid card assigned to the group, the card/environment row is created or updated, then
    /// access is pushed or pulled on cards that are currently active. Returns false only on an
    /// exception.
    /// </summary>
    public Boolean UpdateCardMovingEnvironmentUnderGroupOfEnvironment(Boolean AddEnvironmentToGroup, int EnvironmentID, int GroupOfEnvID, String CurrentUserName, ref BIGServer3.BIGServer bigsrv3)
    {
      bool Successo = true;
      try
      {
        List<String> CardErrors = new List<String>();
        List<BIGCardAreaDB> cardsAreas;
        // Only card/area links flagged VALID = 1 for this group are processed.
        if (GetCardAreaByWhereClause("ID_AREA = " + GroupOfEnvID.ToString() + " AND VALID = " + 1.ToString(), out cardsAreas))
        {
          for (int i = 0; i < cardsAreas.Count; i++)
          {
            BIGCardDB card;

            if (GetCardByIDCard(cardsAreas[i].IDCard, out card))
            {
              BIGCardEnvironmentDB card_Environment;
              // A new row inherits time slot and calendar from the group assignment; an existing
              // row keeps its own time slot and calendar and only its validity follows the operation.
              if (!GetCardEnvironmentByCardIDAndEnvironmentID(cardsAreas[i].IDCard, EnvironmentID, out card_Environment))
              {
                card_Environment = new BIGCardEnvironmentDB(ref _bigLogger, this._connectionString, true);
                card_Environment.IDCard = card.ID;
                card_Environment.IDEnvironment = EnvironmentID;
                card_Environment.IDTimeSlot = cardsAreas[i].IDTimeSlot;
                card_Environment.IDCalendar = cardsAreas[i].IDCalendar;
              }
              // The row is set valid on an add and not valid on a removal, matching the card.
              card_Environment.IsValid = AddEnvironmentToGroup;
              card_Environment.SaveChanges(CurrentUserName);
              Boolean MovingCard = false;

              // A card counts as active only if valid, already written (BusWritten), and now lies
              // strictly between its start and expiration dates; cards outside that window get
              // only the database change.
              if (card.State == Enum.CardState.Valid && card.BusWritten && card.ValidFromDate < DateTime.Now && card.ExpirationDate > DateTime.Now)
                MovingCard = true;
              if (MovingCard)
              {
                if (AddEnvironmentToGroup)
                {
                  // Failures are collected in CardErrors instead of stopping the loop, so one bad
                  // card does not block the others.
                  AccessControl_AddAccess(CurrentUserName, "", false, card_Environment, ref CardErrors, false, true);
                }
                else
                {
                  AccessControl_RemoveAccess(CurrentUserName, "", false, card_Environment, card, ref CardErrors, false, false);
                }

              }
            }
          }
          long nRefresh;

          // Each collected error is sent as a separate low-priority refresh, spaced by j *
          // DEFAULT_REFRESH_DELAY; with a delay of 100 the third error is scheduled at 200.
          for (int j = 0; j < CardErrors.Count; j++)
          {
            bigsrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", CardErrors[j], j * DEFAULT_REFRESH_DELAY, "STRING", out nRefresh, BIGServer3.Priority.prLow, "");
          }


        }
      }
      catch (Exception ex)
      {
        if (_bigLogger != null)
        {
          _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "UpdateCardMovingEnvironmentUnderGroupOfEnvironment EnvironmentID='" +
      EnvironmentID.ToString() + "',GroupOfEnvID='" + GroupOfEnvID.ToString() + "' exception: ", ex.Message);
        }
        Successo = false;
      }
      return Successo;
    }

    /// <summary>
    /// Same as the three-argument overload with no environments excluded.
    /// </summary>
    public Boolean AddAllCommonAccesses(int IDCard, String CurrentUsernameEdit)
    {
      return AddAllCommonAccesses(IDCard, CurrentUsernameEdit,"");
    }
    /// <summary>
    /// Creates a card/environment row for every common door and for unrelated parking, skipping the
    /// environment IDs listed in InvisibleIDEnvs. Returns true even when no environment matches;
    /// false only if an exception was thrown.
    /// </summary>
    public Boolean AddAllCommonAccesses(int IDCard, String CurrentUsernameEdit,String InvisibleIDEnvs)
    {
      Boolean Successo = false;
      int i = 0;
      try
      {
        List<BIGEnvironmentDB> Envs;

        // Selects all doors plus parking areas that have no related environment; a NULL
        // ID_RELATED_ENVIRONMENT is folded to -1 so it counts as unrelated.
        String WhereClause = " (TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.doors).ToString() +
          " OR (TYPE_ENVIRONMENT = "+ ((int)Enum.EnvironmentType.parking).ToString() + " AND ISNULL(ID_RELATED_ENVIRONMENT, -1) = -1))";

        // Only comma-separated items that are whole signed integers after trimming survive, so "3,
        // x, 5,,7" becomes "3,5,7"; an empty or all-invalid list yields an empty string and the
        // exclusion is not added.
        String SafeIDEnvs = String.Join(",", InvisibleIDEnvs.Split(',').Select(s => s.Trim()).Where(s => Regex.IsMatch(s, "^-?[0-9]+$")));
        if (SafeIDEnvs.Length > 0)
        {
          // The exclusion is appended with AND after the parenthesised type filter, so it applies
          // to both doors and parking.
          WhereClause += " AND ID NOT IN (" + SafeIDEnvs + ")";
        }

        if (GetEnvironmentsByWhereClause(WhereClause, out Envs))
        {
          // i is declared outside the try, so its value after an exception tells how many
          // environments were already saved; saves done before a failure are not rolled back.
          for (; i < Envs.Count; i++)
          {
            BIGCardEnvironmentDB card_Environment = new BIGCardEnvironmentDB(ref _bigLogger, this._connectionString, this.traceActive);
            card_Environment.IDCard = IDCard;
            card_Environment.IDEnvironment = Envs[i].ID;
            List<BIGEnvironmentDB> Envss;
            // Parking is always saved as not valid, and a door that has any environment pointing
            // to it through ID_RELATED_ENVIRONMENT is also saved as not valid; only doors with no
            // related environments start out valid. The lookup result list is discarded, only its
            // true/false is used.
            if (Envs[i].TypeEnvironment == Enum.EnvironmentType.parking ||
              GetEnvironmentsByWhereClause("ID_RELATED_ENVIRONMENT = " + Envs[i].ID.ToString(), out Envss))
            {
              card_Environment.IsValid = false;
            }
            else
            {
              card_Environment.IsValid = true;
            }
            // Every row created here uses time slot 1.
            card_Environment.IDTimeSlot = 1;
            card_Environment.SaveChanges(CurrentUsernameEdit);
          }
        }
        Successo = true;
      }
      catch(Exception ex)
      {
        if (_bigLogger != null)
        {
          _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AddAllCommonAccesses, exception: ", ex.Message);
        }
        Successo = false;
      }
      return Successo;
    }


    /// <summary>
    /// Same as the three-argument overload with no environments excluded.
    /// </summary>
    public Boolean AddAllRoomAccesses(int IDCard, String CurrentUsernameEdit)
    {
      return AddAllRoomAccesses(IDCard, CurrentUsernameEdit, "");

    }

    /// <summary>
    /// Creates card/environment rows for the card on eligible rooms and on all gyms, minus the IDs
    /// in InvisibleIDEnvs. Returns true also when nothing matched.
    /// </summary>
    public Boolean AddAllRoomAccesses(int IDCard, String CurrentUsernameEdit, String InvisibleIDEnvs)
    {
      Boolean Successo = false;
      int i = 0;
      try
      {
        List<BIGEnvironmentDB> Envs;

        
        String WhereClause = " (TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.room).ToString();

        // A room qualifies only if at least one of its devices is a known Melveto actuator (start or
        // gateway family) or a Wolf device of the SmartCart family; rooms without such devices get
        // no access row here.
        WhereClause += " AND ID IN (SELECT ID_ENVIRONMENT FROM ENVIRONMENT_DEVICES INNER JOIN DEVICES ON DEVICES.ID = ENVIRONMENT_DEVICES.ID_DEVICE " +
          " INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID " +
          " WHERE (MANUFACTURER_SYSTEM = " + ((int)global::BIG.Static.Enum.ManufacturerSystem.Melveto).ToString() +
          " AND (DEVICE_FAMILY = "+((int)global::BIG.Static.Enum.DeviceFamily.ActuatorStart).ToString()+" OR DEVICE_FAMILY = " + ((int)global::BIG.Static.Enum.DeviceFamily.ActuatorGateway).ToString() + ")) OR " +
          " (MANUFACTURER_SYSTEM = " + ((int)global::BIG.Static.Enum.ManufacturerSystem.Wolf).ToString() + "  AND DEVICE_FAMILY = " + ((int)global::BIG.Static.Enum.DeviceFamily.SmartCart).ToString() + ") " +
          " ))";

        // This OR sits outside the room parenthesis, so every gym environment is selected
        // regardless of its devices.
        WhereClause += " OR TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.gym).ToString();

        // Same filter as in AddAllCommonAccesses: "12, 14a, -1" keeps "12,-1", and nothing else
        // from InvisibleIDEnvs reaches the query text.
        String SafeIDEnvs = String.Join(",", InvisibleIDEnvs.Split(',').Select(s => s.Trim()).Where(s => Regex.IsMatch(s, "^-?[0-9]+$")));
        if (SafeIDEnvs.Length > 0)
        {
          // The whole clause is wrapped in parentheses before the exclusion because it ends with
          // an OR on gym; without them the NOT IN would bind only to the gym branch and excluded
          // rooms would still be returned.
          WhereClause = "(" + WhereClause + ") AND ID NOT IN (" + SafeIDEnvs + ")";
        }

        if (GetEnvironmentsByWhereClause(WhereClause, out Envs))
        {
          for (; i < Envs.Count; i++)
          {
            BIGCardEnvironmentDB card_Environment = new BIGCardEnvironmentDB(ref _bigLogger, this._connectionString, this.traceActive);
            card_Environment.IDCard = IDCard;
            card_Environment.IDEnvironment = Envs[i].ID;
            // Rooms are granted as valid, while gyms get a row that starts out not valid.
            if (Envs[i].TypeEnvironment == Enum.EnvironmentType.room)
            {
              card_Environment.IsValid = true;
            }
            else
            {
              card_Environment.IsValid = false;
            }
            card_Environment.IDTimeSlot = 1;
            card_Environment.SaveChanges(CurrentUsernameEdit);
          }
        }
        Successo = true;
      }
      catch (Exception ex)
      {
        if (_bigLogger != null)
        {
          _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AddAllRoomAccesses, exception: ", ex.Message);
        }
        Successo = false;
      }
      return Successo;
    }

    /// <summary>
    /// Grants the new card access to every environment the customer or staff member has a
    /// reservation on, unless that reservation is denied. Each environment is saved at most once,
    /// even if several reservations point to it.
    /// </summary>
    public Boolean AddAutomaticRoomAccess(int CustomerStaffID, int IDCardNew, String CurrentUsernameEdit)
    {
      Boolean Successo = false;
      SqlConnection myConnection = new SqlConnection();
      SqlCommand myCommand;

      SqlDataReader myReader = null;
      myConnection.ConnectionString = this._connectionString;
      myCommand = new SqlCommand();
      myCommand.Connection = myConnection;
      myCommand.CommandType = CommandType.Text;

      int i = 0;

      try
      {
        List<int> EnvInserted = new List<int>();
        List<SelraLio> Reservations;
        // The boolean result is ignored; the loop relies on the out list being non-null, and an
        // exception from a null list ends up in the catch and returns false.
        GetReservationByIDCustomer(CustomerStaffID, out Reservations);

        for (; i < Reservations.Count; i++)
        {
          // Aggiungo l'accesso ?
          if (Reservations[i].State != Enum.ReservationState.Deny && !EnvInserted.Contains(Reservations[i].IDEnvironment))
          {
            BIGCardEnvironmentDB card_Environment = new BIGCardEnvironmentDB(ref _bigLogger, this._connectionString, this.traceActive);
            card_Environment.IDCard = IDCardNew;
            card_Environment.IDEnvironment = Reservations[i].IDEnvironment;
            card_Environment.IsValid = true;
            card_Environment.IDTimeSlot = 1;
            card_Environment.SaveChanges(CurrentUsernameEdit);
             // Recording the environment after saving stops a second reservation on the same
             // environment from creating a duplicate row.
             EnvInserted.Add(Reservations[i].IDEnvironment);
         }
        }
        Successo = true;
      }
      catch (Exception ex)
      {
        if (_bigLogger != null)
        {
          _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AddAutomaticRoomAccess, exception: ", ex.Message);
        }
        Successo = false;
      }
      finally
      {
        if (myReader != null)
          myReader.Close();
        if (myConnection != null && myConnection.State != ConnectionState.Closed)
          myConnection.Close();
      }
      return Successo;
    }

    /// <summary>
    /// Runs the given query and maps each row to an access maintenance record. Returns false both
    /// when no rows come back and when the query fails; the out list is then empty.
    /// </summary>
    public Boolean GetCardEnvironmentForAccessMaintenanceByQuery(string Query, out List<BIGCardEnvironmentForAccessMaintenance> CardEnvironments)
    {
      Boolean result = false;
      SqlConnection myConnection = new SqlConnection();
      SqlDataReader myReader = null;
      CardEnvironments = new List<BIGCardEnvironmentForAccessMaintenance>();
      try
      {
        CardEnvironments.Clear();
        SqlCommand myCommand = new SqlCommand();
        myConnection.ConnectionString = this._connectionString;
        myCommand.Connection = myConnection;
        myCommand.CommandType = CommandType.Text;
        myConnection.Open();
        myCommand.CommandText = Query;
        myReader = myCommand.ExecuteReader();
        // HasRows lets an empty result return false, so callers that get true can read the first
        // element.
        if (myReader.HasRows)
        {
          while (myReader.Read())
          {
            CardEnvironments.Add(
              CardEnvironmentForAccessMaintenanceData(ref myReader));
          }
          result = true;
        }
        else
        {
          result = false;
        }
        myReader.Close();
        myConnection.Close();
      }
      catch (Exception ex)
      {
        if (_bigLogger != null)
        {
          _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetCardEnvironmentForAccessMaintenanceByQuery QUERY='" + Query + "', exception: ", ex.Message);
        }
        result = false;
      }
      finally
      {
        if ((myReader != null) && (!myReader.IsClosed))
          myReader.Close();
        if ((myConnection != null) && (myConnection.State != ConnectionState.Closed))
          myConnection.Close();
      }
      return result;
    }

    /// <summary>
    /// Richiede informazioni al database per: Tessera,Ambiante,Utente
    /// </summary>
    /// <param name="Query">La query</param>
    /// <param name="CardEnvironments">La lista da ritornare</param>
    /// <returns>Booleano vero/falso se la query ha risultati</returns>
    public Boolean GetCardEnvironmentByQuery(string Query, out List<BIGCardEnvironmentDB> CardEnvironments, Boolean ShowCardEnvironmentData = false)
    {
      Boolean result = false;
      SqlConnection myConnection = new SqlConnection();
      SqlDataReader myReader = null;
      CardEnvironments = new List<BIGCardEnvironmentDB>();
      try
      {
        CardEnvironments.Clear();
        SqlCommand myCommand = new SqlCommand();
        myConnection.ConnectionString = this._connectionString;
        myCommand.Connection = myConnection;
        myCommand.CommandType = CommandType.Text;
        myConnection.Open();
        myCommand.CommandText = Query;
        myReader = myCommand.ExecuteReader();
        if (myReader.HasRows)
        {
          while (myReader.Read())
          {
            CardEnvironments.Add(
              CardEnvironmentData(ref myReader, ShowCardEnvironmentData));
          }
          result = true;
        }
        else
        {
          result = false;
        }
        myReader.Close();
        myConnection.Close();
      }
      catch (Exception ex)
      {
        if (_bigLogger != null)
        {
          _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetCardEnvironmentByQuery QUERY='" + Query + "', exception: ", ex.Message);
        }
        result = false;
      }
      finally
      {
        if ((myReader != null) && (!myReader.IsClosed))
          myReader.Close();
        if ((myConnection != null) && (myConnection.State != ConnectionState.Closed))
          myConnection.Close();
      }
      return result;
    }

    /// <summary>
    /// Richiede informazioni al database per: Tessera,Ambiante,Utente
    /// </summary>
    /// <param name="Where">La condizione "Where"</param>
    /// <param name="CardEnvs">La lista da ritornare</param>
    /// <returns>Booleano vero/falso se la query ha risultati</returns>
    public Boolean GetCardEnvironmentByWhereClause(string Where, out List<BIGCardEnvironmentDB> CardEnvs)
    {
      if ((Where != null) && (Where.Length > 0))
      {
        return GetCardEnvironmentByQuery("SELECT CARD_ENVIRONMENT.*,TIME_SLOTS.KIND AS TSKIND,TIME_SLOTS.IS_DEFAULT FROM CARD_ENVIRONMENT " +
          "INNER JOIN TIME_SLOTS ON CARD_ENVIRONMENT.ID_TIMESLOT=TIME_SLOTS.ID " +
          "WHERE " + Where + ";", out CardEnvs);
      }
      else
      {
        return GetCardEnvironmentByQuery("SELECT CARD_ENVIRONMENT.*,TIME_SLOTS.KIND AS TSKIND,TIME_SLOTS.IS_DEFAULT FROM CARD_ENVIRONMENT " +
          "INNER JOIN TIME_SLOTS ON CARD_ENVIRONMENT.ID_TIMESLOT=TIME_SLOTS.ID;", out CardEnvs);
      }
    }

    /// <summary>
    /// Restituisce l'informazione della permessa selezionata
    /// </summary>
    /// <param name="ID">L'ID della permessa</param>
    /// <param name="CardEnv">La permessa restituita</param>
    /// <returns>Booleano per vero/falso se la query ha avuto successo</returns>
    public Boolean GetCardEnvironmentByID(Int32 ID, out BIGCardEnvironmentDB CardEnv)
    {
      List<BIGCardEnvironmentDB> CardEnvs;
      // True from the query guarantees at least one row, so taking element 0 is valid; if several
      // rows match only the first is returned.
      bool result = GetCardEnvironmentByWhereClause("CARD_ENVIRONMENT.ID=" + ID.ToString(), out CardEnvs);
      if (result)
      {
        CardEnv = CardEnvs[0];
        return result;
      }
      else
      {
        CardEnv = null;
        return result;
      }
    }

    /// <summary>
    /// Restituisce l'informazione della permessa selezionata con lo stato della prenotazione
    /// </summary>
    /// <param name="ID">L'ID della permessa</param>
    /// <param name="CardEnv">La permessa restituita</param>
    /// <returns>Booleano per vero/falso se la query ha avuto successo</returns>
    public Boolean GetCardEnvironmentWithReservationStateByID(Int32 ID, out BIGCardEnvironmentDB CardEnv)
    {
      List<BIGCardEnvironmentDB> CardEnvs;
      // The LEFT joins keep the permission row even when the card or its reservation is missing,
      // in which case STATE is NULL; passing true tells the mapper to read that extra column.
      bool result = GetCardEnvironmentByQuery(" SELECT [CARD_ENVIRONMENT].*  " +
        " , ENVIRONMENT_CUSTOMERS.STATE  " +
        " ,TIME_SLOTS.KIND AS TSKIND,TIME_SLOTS.IS_DEFAULT  " +
        " FROM [CARD_ENVIRONMENT]  " +
        " INNER JOIN TIME_SLOTS ON CARD_ENVIRONMENT.ID_TIMESLOT=TIME_SLOTS.ID " +
        " LEFT join cards on[CARD_ENVIRONMENT].ID_CARD = cards.id " +
        " LEFT join ENVIRONMENT_CUSTOMERS on cards.ID_ENVIRONMENT_CUSTOMER = ENVIRONMENT_CUSTOMERS.id where CARD_ENVIRONMENT.ID = "
        + ID.ToString(), out CardEnvs,true);
      if (result)
      {
        CardEnv = CardEnvs[0];
        return result;
      }
      else
      {
        CardEnv = null;
        return result;
      }
    }

    /// <summary>
    /// Restituisce l'informazione della permessa selezionandola per tessera e ambiente
    /// </summary>
    /// <param name="IDCard">L'ID della tessera</param>
    /// <param name="IDEnvironment">L'ID dell'ambiente</param>
    /// <param name="CardEnv">La permessa restituita</param>
    /// <returns>Booleano per vero/falso se la query ha avuto successo</returns>
    public Boolean GetCardEnvironmentByCardIDAndEnvironmentID(Int32 IDCard, Int32 IDEnvironment, out BIGCardEnvironmentDB CardEnv)
    {
      List<BIGCardEnvironmentDB> CardEnvs;
      // Only the first matching row is returned if more than one exists for this card and
      // environment.
      Boolean result = GetCardEnvironmentByWhereClause("ID_CARD=" + IDCard.ToString() + " AND ID_ENVIRONMENT=" + IDEnvironment.ToString(), out CardEnvs);
      if (result)
      {
        CardEnv = CardEnvs[0];
        return result;
      }
      else
      {
        CardEnv = null;
        return result;
      }
    }

    /// <summary>
    /// Restituisce l'informazione della permessa selezionandola per numero di tessera ed ambiente
    /// </summary>
    /// <param name="CardNumber">Il numero della tessera</param>
    /// <param name="IDEnvironment">L'ID dell'ambiente</param>
    /// <param name="CardEnv">La permessa restituita</param>
    /// <returns>Booleano per vero/falso se la query ha avuto successo</returns>
    public Boolean GetCardEnvironmentByCardNumberAndEnvironmentID(UInt64 CardNumber, Int32 IDEnvironment, out BIGCardEnvironmentDB CardEnv)
    {
      List<BIGCardEnvironmentDB> CardEnvs;
      // The card is matched by its physical number through CARDS, not by its internal ID.
      Boolean result = GetCardEnvironmentByQuery("SELECT CARD_ENVIRONMENT.*,TIME_SLOTS.KIND AS TSKIND,TIME_SLOTS.IS_DEFAULT FROM CARD_ENVIRONMENT INNER JOIN TIME_SLOTS ON CARD_ENVIRONMENT.ID_TIMESLOT" +
        " = TIME_SLOTS.ID INNER JOIN CARDS ON CARD_ENVIRONMENT.ID_CARD = CARDS.ID WHERE CARD_ENVIRONMENT.ID_ENVIRONMENT=" +
        IDEnvironment.ToString() + " AND CARDS.CARD_NUMBER=" + CardNumber.ToString(), out CardEnvs);
      if (result)
      {
        CardEnv = CardEnvs[0];
        return result;
      }
      else
      {
        CardEnv = null;
        return result;
      }
    }

    /// <summary>
    /// Restituisce la lista delle permesse legate ad un determinato ID di tessera fisica
    /// </summary>
    /// <param name="CardID">L'ID della tessera</param>
    /// <param name="CardEnvironment">La lista delle permesse</param>
    /// <returns>Booleano per vero/falso se la query ha avuto successo</returns>
    public Boolean GetCardEnvironmentByIDCard(Int32 CardID, out List<BIGCardEnvironmentDB> CardEnvironment)
    {
      return GetCardEnvironmentByWhereClause("ID_CARD=" + CardID.ToString(), out CardEnvironment);
    }

    #endregion

    /// <summary>
    /// Reads surname and state of one person. When no row exists it returns false with an empty
    /// surname and state valid, so callers must check the return value before trusting the
    /// defaults.
    /// </summary>
    public Boolean GetCustomerStaffSurnameAndStateByID(int CustomerStaffID, out String Surname, out Enum.CustomerStaffState State)
    {
      bool result = false;
      SqlConnection myConnection = new SqlConnection();
      SqlDataReader myReader = null;

      Surname = "";
      State = Enum.CustomerStaffState.valid;

      try
      {
        myConnection.ConnectionString = this._connectionString;
        SqlCommand myCommand = new SqlCommand();
        myCommand.Connection = myConnection;
        myCommand.CommandType = CommandType.Text;
        myConnection.Open();
        myCommand.CommandText = "SELECT SURNAME,STATE_PERSON FROM CUSTOMERS_STAFF WHERE ID=" + CustomerStaffID.ToString();
        myReader = myCommand.ExecuteReader();
        if (myReader.HasRows)
        {
          myReader.Read();
          // The surname is stored encrypted and is decrypted here; a NULL keeps the empty default.
          if (!DBNull.Value.Equals(myReader["SURNAME"]))
            Surname = Conversion.SQLToStr(Cryptography.DecryptMessage(Enum.CryptographyAlgorithm.TRIPLEDESWITHHIDCARDKEY, Convert.ToString(myReader["SURNAME"]), "<HID_CARD_KEY>"));
          if (!DBNull.Value.Equals(myReader["STATE_PERSON"]))
            State = BIG.Static.StringToEnum.CustomerStaffStateFromString(Convert.ToString(myReader["STATE_PERSON"]));
          result = true;
        }
        else
        {
          result = false;
        }
        myReader.Close();
        myConnection.Close();
      }
      catch (Exception ex)
      {
        if (_bigLogger != null)
        {
          _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetCustomerStaffSurnameAndStateByID, exception: ", ex.Message);
        }
        result = false;
      }
      finally
      {
        if ((myReader != null) && (!myReader.IsClosed))
          myReader.Close();
        if ((myConnection != null) && (myConnection.State != ConnectionState.Closed))
          myConnection.Close();
      }
      return result;
    }
        
#region Query CustomerStaffs

/// <summary>
/// Like GetCustomerStaffByWhereClause but fills LAST_ACCESS_DATE with the latest access opened with
/// HID for each person; people with no such access get NULL.
/// </summary>
public Boolean GetCustomerStaffWithLastAccessByWhereClause(string Where, out List<BIGCustomerStaffDB> CustomersStaffs, Boolean SimpleRecord = false)
{      
  string query1 = "SELECT CUSTOMERS_STAFF.*,CSGROUP.SURNAME AS GROUPNAME, access.t AS LAST_ACCESS_DATE " +
    " FROM CUSTOMERS_STAFF LEFT JOIN  " +
    "(select ACCESS_HISTORY.ID_CUSTOMER, MAX(TIMESTAMP) as t" +
    " FROM ACCESS_HISTORY " +
    " WHERE EVENT = " + ((int)Enum.AccessHistoryType.Access).ToString() +
    " AND RESULT_EVENT = " + ((int)Enum.AccessResultType.OpenedWithHID).ToString() +
    " GROUP BY ACCESS_HISTORY.ID_CUSTOMER) as access on access.ID_CUSTOMER = CUSTOMERS_STAFF.ID " +
    " LEFT JOIN CUSTOMERS_STAFF AS CSGROUP ON CUSTOMERS_STAFF.ID_GROUP = CSGROUP.ID ";

  String Query = query1;
  if ((Where != null) && (Where.Length > 0))
  {
    // The caller's clause is inserted unchanged and unparenthesised, so a clause with a top-level
    // OR would combine with the group filter below by operator precedence.
    Query = Query + " WHERE " + Where;
  }
  // The visibility filter is added only when the ViewCustomerStaffDividedByUserGroup setting is on
  // and a current user is set (ID above -1).
  if (DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS", new string[0], new string[0],
    "NAME", "ViewCustomerStaffDividedByUserGroup", "VALUE", false, true)
    && currentUserID > -1)
  {
    if ((Where != null) && (Where.Length > 0))
    {
      Query += " AND ";
    }
    else
    {
      Query += " WHERE ";
    }
    // Keeps people created by any user sharing a user group with the current user. The second
    // branch uses CASE to return the current user ID only for members of Administrators; for them
    // the IN test is true and every user who belongs to any group qualifies as creator.
    Query += " (CUSTOMERS_STAFF.ID_CREATOR_USER IN " +
      " (SELECT DISTINCT[USERS_USERGROUPS].ID_USER " +
      " FROM [USERS_USERGROUPS] " +
      " INNER JOIN [USERS_USERGROUPS] as USERS_USERGROUPS2 " +
      " on[USERS_USERGROUPS].ID_USERGROUP = USERS_USERGROUPS2.ID_USERGROUP " +
      " WHERE [USERS_USERGROUPS2].ID_USER = " + currentUserID.ToString() + ")  " + //per tutti gli utenti appartenenti ad un gruppo a cui appartiene l'utente del browser
      " OR CUSTOMERS_STAFF.ID_CREATOR_USER in " +
      " (SELECT DISTINCT[USERS_USERGROUPS].ID_USER " +
      " FROM [USERS_USERGROUPS] " +
      " WHERE " + currentUserID.ToString() + " IN " +      
      " (SELECT " +
      " CASE WHEN (SELECT COUNT(*) " +
      " FROM [USERS_USERGROUPS] " + //oppure se l'utente appartiene al gruppo Administrators allora visualizza tutti gli Utenti_AS 
      " WHERE [USERS_USERGROUPS].ID_USER=" + currentUserID.ToString() + " AND " +
      " [USERS_USERGROUPS].ID_USERGROUP = " + ((int)Enum.AccessPrivileges_Groups.Administrators).ToString() +
      ")>=1" +
      " THEN " + currentUserID.ToString() +
      " END )" +
      ")) " //oppure per tutti gli utenti che appartengono ad un gruppo di cui fa parte l'utente e che l'utente appartiene ad un gruppo di utenti
      //oppure se l'utente appartiene al gruppo Administrators allora visualizza tutti gli Utenti_AS
      ;
  }
  return GetCustomerStaffByQuery(Query, out CustomersStaffs, SimpleRecord);
}


public Boolean GetCustomerStaffByWhereClause(String Where, out List<BIGCustomerStaffDB> CustomersStaffs, Boolean SimpleRecord = false)
{
  Exception exception;
  return GetCustomerStaffByWhereClause(Where, out CustomersStaffs, out exception, SimpleRecord);
}

public Boolean GetCustomerStaffByWhereClause(ref System.Data.SqlClient.SqlConnection Connection, String Where, out List<BIGCustomerStaffDB> CustomersStaffs, Boolean SimpleRecord = false)
{
  Exception exception;
  return GetCustomerStaffByWhereClause(ref Connection, Where, out CustomersStaffs, out exception, SimpleRecord);
}

/// <summary>
/// Uses the caller's open connection and leaves it open. Results are sorted by surname and the
/// method returns true only if at least one row is found. Exceptions are stored in exception and
/// rethrown, so the out value is meaningful only to callers that catch.
/// </summary>
public Boolean GetCustomerStaffByWhereClause(ref SqlConnection Connection, String Where, out List<BIGCustomerStaffDB> CustomersStaffs, out Exception exception, Boolean SimpleRecord = false)
{

  exception = null;
  try
  {
    // LAST_ACCESS_DATE is filled with the current time here, not a real last access, so the same
    // record class can be mapped without the history join.
    string query = "SELECT CUSTOMERS_STAFF.*,CSGROUP.SURNAME AS GROUPNAME, GETDATE() AS LAST_ACCESS_DATE " +
       "FROM CUSTOMERS_STAFF LEFT JOIN CUSTOMERS_STAFF AS CSGROUP ON CUSTOMERS_STAFF.ID_GROUP = CSGROUP.ID ";
    if ((Where != null) && (Where.Length > 0))
    {
      query = query + "  WHERE " + Where;
    }
    if (DB.GetDatabaseParameterAsBool(ref Connection, "SETTINGS", new string[0], new string[0],
      "NAME", "ViewCustomerStaffDividedByUserGroup", "VALUE", false, true)
      && currentUserID > -1)
    {
      if ((Where != null) && (Where.Length > 0))
      {
        query += " AND ";
      }
      else
      {
        query += " WHERE ";
      }
      query += " (CUSTOMERS_STAFF.ID_CREATOR_USER IN " +
      " (SELECT DISTINCT[USERS_USERGROUPS].ID_USER " +
      " FROM [USERS_USERGROUPS] " +
      " INNER JOIN [USERS_USERGROUPS] as USERS_USERGROUPS2 " +
      " on[USERS_USERGROUPS].ID_USERGROUP = USERS_USERGROUPS2.ID_USERGROUP " +
      " WHERE [USERS_USERGROUPS2].ID_USER = " + currentUserID.ToString() + ")  " + //per tutti gli utenti appartenenti ad un gruppo a cui appartiene l'utente del browser
      " OR CUSTOMERS_STAFF.ID_CREATOR_USER in " +
      " (SELECT DISTINCT[USERS_USERGROUPS].ID_USER " +
      " FROM [USERS_USERGROUPS] " +
      "WHERE " + currentUserID.ToString() + " IN " +
      " (SELECT " +
      " CASE WHEN (SELECT COUNT(*) " +
      " FROM [USERS_USERGROUPS] " + //oppure se l'utente appartiene al gruppo Administrators allora visualizza tutti gli Utenti_AS 
      " WHERE [USERS_USERGROUPS].ID_USER=" + currentUserID.ToString() + " AND " +
      " [USERS_USERGROUPS].ID_USERGROUP = " + ((int)Enum.AccessPrivileges_Groups.Administrators).ToString() +
      ")>=1" +
      " THEN " + currentUserID.ToString() +
      " END )" +
      ")) " //oppure per tutti gli utenti che appartengono ad un gruppo di cui fa parte l'utente e che l'utente appartiene ad un gruppo di utenti
      //oppure se l'utente appartiene al gruppo Administrators allora visualizza tutti gli Utenti_AS
      ;
    }
    // The parallel mapper is used only in this path; the other overloads go through
    // GetCustomerStaffByQuery.
    CustomersStaffs = GetCustomerStaffByQueryParallel(ref Connection, query, SimpleRecord);
    CustomersStaffs = CustomersStaffs.OrderBy(o => o.Surname).ToList();
    return (CustomersStaffs.Count > 0);
  }
  catch (Exception ex)
  {
    exception = ex;
    throw;
  }
}

/// <summary>
/// Restituisce la lista dei clienti in base alla richiesta utilizzando la query SELECT
/// </summary>
/// <param name="Where">La condizione "Where"</param>
/// <param name="CustomersStaffs">La lista dei clienti selezionati</param>
/// <returns>Booleano per vero/falso se la query ha avuto successo</returns>
/// <exception cref="Exception">Errore in caso di problemi con la query o con la lista dei dispositivi</exception>
public Boolean GetCustomerStaffByWhereClause(String Where, out List<BIGCustomerStaffDB> CustomersStaffs, out Exception exception, Boolean SimpleRecord = false)
{
  bool result = false;
  SqlConnection myConnection = new SqlConnection();
  CustomersStaffs = new List<BIGCustomerStaffDB>();

  exception = null;
  try
  {
    myConnection.ConnectionString = this._connectionString;
    myConnection.Open();
    result = GetCustomerStaffByWhereClause(ref myConnection, Where, out CustomersStaffs, out exception, SimpleRecord);
    myConnection.Close();
  }
  catch (Exception ex)
  {
    exception = ex;
    throw;
  }
  finally
  {
    if ((myConnection != null) && (myConnection.State != ConnectionState.Closed))
      myConnection.Close();
  }
  return result;
}


/// <summary>
/// Restituisce la lista dei clienti in base alla richiesta utilizzando la query SELECT
/// </summary>
/// <param name="Where">La condizione "Where"</param>
/// <param name="CustomersStaffs">La lista dei clienti selezionati</param>
/// <returns>Booleano per vero/falso se la query ha avuto successo</returns>
public Boolean GetCustomerStaffByWhereClauseWithoutGroup(ref System.Data.SqlClient.SqlConnection Connection, String Where, out List<BIGCustomerStaffDB> CustomersStaffs, Boolean SimpleRecord = false)
{

  string Query = "SELECT CUSTOMERS_STAFF.*,'' AS GROUPNAME,-1 as ID_GROUP,'false' as GROUP_CHANGED, GETDATE() AS LAST_ACCESS_DATE FROM CUSTOMERS_STAFF";
  if ((Where != null) && (Where.Length > 0))
  {
    Query = Query + "  WHERE " + Where;
  }
  // The setting is read through a new connection from the connection string even though a
  // connection is passed in.
  if (DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS",
    new string[0], new string[0], "NAME", "ViewCustomerStaffDividedByUserGroup", "VALUE", false, true)
    && currentUserID > -1)
  {
    if ((Where != null) && (Where.Length > 0))
    {
      Query += " AND ";
    }
    else
    {
      Query += " WHERE ";
    }
    Query += " (CUSTOMERS_STAFF.ID_CREATOR_USER IN " +
      " (SELECT DISTINCT[USERS_USERGROUPS].ID_USER " +
      " FROM [USERS_USERGROUPS] " +
      " INNER JOIN [USERS_USERGROUPS] as USERS_USERGROUPS2 " +
      " on[USERS_USERGROUPS].ID_USERGROUP = USERS_USERGROUPS2.ID_USERGROUP " +
      " WHERE [USERS_USERGROUPS2].ID_USER = " + currentUserID.ToString() + ")  " + //per tutti gli utenti appartenenti ad un gruppo a cui appartiene l'utente del browser
      " OR CUSTOMERS_STAFF.ID_CREATOR_USER in " +
      " (SELECT DISTINCT[USERS_USERGROUPS].ID_USER " +
      " FROM [USERS_USERGROUPS] " +
      "WHERE " + currentUserID.ToString() + " IN " +
      " (SELECT " +
      " CASE WHEN (SELECT COUNT(*) " +
      " FROM [USERS_USERGROUPS] " + //oppure se l'utente appartiene al gruppo Administrators allora visualizza tutti gli Utenti_AS 
      " WHERE [USERS_USERGROUPS].ID_USER=" + currentUserID.ToString() + " AND " +
      " [USERS_USERGROUPS].ID_USERGROUP = " + ((int)Enum.AccessPrivileges_Groups.Administrators).ToString() +
      ")>=1" +
      " THEN " + currentUserID.ToString() +
      " END )" +
      ")) " //oppure per tutti gli utenti che appartengono ad un gruppo di cui fa parte l'utente e che l'utente appartiene ad un gruppo di utenti
      //oppure se l'utente appartiene al gruppo Administrators allora visualizza tutti gli Utenti_AS
      ;
  }
  return GetCustomerStaffByQuery(ref Connection, Query, out CustomersStaffs, SimpleRecord);
}


/// <summary>
/// Restituisce la lista dei clienti in base alla richiesta utilizzando la query SELECT
/// </summary>
/// <param name="Where">La condizione "Where"</param>
/// <param name="CustomersStaffs">La lista dei clienti selezionati</param>
/// <returns>Booleano per vero/falso se la query ha avuto successo</returns>
public Boolean GetCustomerStaffByWhereClauseWithoutGroup(string Where, out List<BIGCustomerStaffDB> CustomersStaffs, Boolean SimpleRecord = false)
{
  string Query = "SELECT CUSTOMERS_STAFF.*,'' AS GROUPNAME,-1 as ID_GROUP,'false' as GROUP_CHANGED, GETDATE() AS LAST_ACCESS_DATE FROM CUSTOMERS_STAFF";
  if ((Where != null) && (Where.Length > 0))
  {
    Query = Query + "  WHERE " + Where;
  }
  if (DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS",
    new string[0], new string[0], "NAME", "ViewCustomerStaffDividedByUserGroup", "VALUE", false, true)
    && currentUserID > -1)
  {
    if ((Where != null) && (Where.Length > 0))
    {
      Query += " AND ";
    }
    else
    {
      Query += " WHERE ";
    }
    Query += " (CUSTOMERS_STAFF.ID_CREATOR_USER IN " +
      " (SELECT DISTINCT[USERS_USERGROUPS].ID_USER " +
      " FROM [USERS_USERGROUPS] " +
      " INNER JOIN [USERS_USERGROUPS] as USERS_USERGROUPS2 " +
      " on[USERS_USERGROUPS].ID_USERGROUP = USERS_USERGROUPS2.ID_USERGROUP " +
      " WHERE [USERS_USERGROUPS2].ID_USER = " + currentUserID.ToString() + ")  " + //per tutti gli utenti appartenenti ad un gruppo a cui appartiene l'utente del browser
      " OR CUSTOMERS_STAFF.ID_CREATOR_USER in " +
      " (SELECT DISTINCT[USERS_USERGROUPS].ID_USER " +
      " FROM [USERS_USERGROUPS] " +
      "WHERE " + currentUserID.ToString() + " IN " +
      " (SELECT " +
      " CASE WHEN (SELECT COUNT(*) " +
      " FROM [USERS_USERGROUPS] " + //oppure se l'utente appartiene al gruppo Administrators allora visualizza tutti gli Utenti_AS 
      " WHERE [USERS_USERGROUPS].ID_USER=" + currentUserID.ToString() + " AND " +
      " [USERS_USERGROUPS].ID_USERGROUP = " + ((int)Enum.AccessPrivileges_Groups.Administrators).ToString() +
      ")>=1" +
      " THEN " + currentUserID.ToString() +
      " END )" +
      ")) " //oppure per tutti gli utenti che appartengono ad un gruppo di cui fa parte l'utente e che l'utente appartiene ad un gruppo di utenti
      //oppure se l'utente appartiene al gruppo Administrators allora visualizza tutti gli Utenti_AS
      ;
  }

  return GetCustomerStaffByQuery(Query, out CustomersStaffs, SimpleRecord);
}


#endregion

    #region Varie (Rooms ecc)


    /// <summary>
    /// Reads every row of the query on the caller's already open connection, which stays open. On
    /// an error the exception is only logged and an empty table (or the rows loaded so far) is
    /// returned, so callers cannot tell a failure from an empty result.
    /// </summary>
    public DataTable LoadRowsOfQuery(ref System.Data.SqlClient.SqlConnection Connection, string Query)
    {
      System.Data.SqlClient.SqlDataReader myReader = null;
      DataTable rowsLoaded = new DataTable();

      try
      {
        System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand();
        myCommand.Connection = Connection;
        myCommand.CommandType = System.Data.CommandType.Text;
        myCommand.CommandText = Query;
        myReader = myCommand.ExecuteReader();
        if (myReader.HasRows)
        {
          rowsLoaded.Load(myReader);
        }
        myReader.Close();
      }
      catch (Exception ex)
      {
        if (_bigLogger != null)
        {
          _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "LoadRowsOfQuery QUERY='" + Query + "', exception: ", ex.Message);
        }
      }
      finally
      {
        if ((myReader != null) && (!myReader.IsClosed))
          myReader.Close();
      }

      return rowsLoaded;
    }

    /// <summary>
    /// Restituisce una tabella data per i determinati dati richiesti tramite query
    /// </summary>
    /// <param name="Query">La stringa di query richiesta</param>
    /// <returns>Una tabella di dati</returns>
    public DataTable LoadRowsOfQuery(string Query)
    {
      System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection();
      DataTable rowsLoaded = new DataTable();

      try
      {
        myConnection.ConnectionString = this._connectionString;
        myConnection.Open();
        // The inner overload catches its own errors, so this catch only sees failures opening or
        // closing the connection.
        rowsLoaded = LoadRowsOfQuery(ref myConnection, Query);
        myConnection.Close();
      }
      catch (Exception ex)
      {
        if (_bigLogger != null)
        {
          _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "LoadRowsOfQuery QUERY='" + Query + "', exception: ", ex.Message);
        }
      }
      finally
      {
        if ((myConnection != null) && (myConnection.State != ConnectionState.Closed))
          myConnection.Close();
      }

      return rowsLoaded;
    }
    #endregion
  }
}
