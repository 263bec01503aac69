/*
 * Turns the current row of a SqlDataReader into one newly created, populated object, with a
 * separate builder for each kind of row: scenario commands, master functions and their objects and
 * defaults, master zones, and several history records. Each builder creates a fresh object and
 * copies the columns it knows. Most columns are skipped when they hold DBNull, so the object's own
 * default stays in place. The scenario and master builders end by calling UpdatePreviousValues on
 * the filled object; the history builders do not. The caller must have moved the reader onto a row
 * with Read() first, because the indexer only reads the current row and throws when no row is
 * current or a named column is absent.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Data.SqlClient;
using static BIG.Static.Cryptography;

namespace BIG.Database
{
  public partial class BIGQuery
  {
    /// <summary>
    /// Every column here is optional, ID included: a DBNull leaves that property at whatever the
    /// BIGScenarioCommandDB constructor set. COMMAND_KIND is cast straight to OperationKind without
    /// a range check, so a stored number with no named member still comes through as that number.
    /// </summary>
    public BIGScenarioCommandDB ScenarioCommandData(ref SqlDataReader Reader)
    {
      // The object receives this query's logger by reference, plus its connection string and trace
      // flag. HistoryCommand, HistoryTelegram, HistoryAccess and HistoryPresence further down are
      // instead built with parameterless constructors.
      BIGScenarioCommandDB Data = new BIGScenarioCommandDB(ref _bigLogger, _connectionString, traceActive);

      if (!System.DBNull.Value.Equals(Reader["ID"]))
      {
        Data.ID = Convert.ToInt32(Reader["ID"]);
      }
      if (!System.DBNull.Value.Equals(Reader["ID_SCENARIO"]))
      {
        Data.IDScenario = Convert.ToInt32(Reader["ID_SCENARIO"]);
      }
      if (!System.DBNull.Value.Equals(Reader["ADDRESS_NAME"]))
      {
        Data.AddressName = Convert.ToString(Reader["ADDRESS_NAME"]);
      }
      if (!System.DBNull.Value.Equals(Reader["ADDRESS"]))
      {
        Data.Address = Convert.ToString(Reader["ADDRESS"]);
      }
      if (!System.DBNull.Value.Equals(Reader["COMMAND_VALUE"]))
      {
        Data.CommandValue = Convert.ToString(Reader["COMMAND_VALUE"]);
      }
      if (!System.DBNull.Value.Equals(Reader["COMMAND_KIND"]))
      {
        Data.CommandKind = (OperationKind)Convert.ToInt32(Reader["COMMAND_KIND"]);
      }
      if (!System.DBNull.Value.Equals(Reader["COMMAND_TIMING"]))
      {
        Data.CommandTiming = Convert.ToInt32(Reader["COMMAND_TIMING"]);
      }
      if (!System.DBNull.Value.Equals(Reader["COMMAND_ORDER"]))
      {
        Data.CommandOrder = Convert.ToInt32(Reader["COMMAND_ORDER"]);
      }
      if (!System.DBNull.Value.Equals(Reader["INSTANCEGUID"]))
      {
        Data.InstanceGUID = Convert.ToString(Reader["INSTANCEGUID"]);
      }
      if (!System.DBNull.Value.Equals(Reader["USERNAME"]))
      {
        Data.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
      }
      if (!System.DBNull.Value.Equals(Reader["TIMESTAMP"]))
      {
        // Convert.ToDateTime applies the culture only when the column arrives as text; a value
        // already typed as DateTime passes through unchanged. Every timestamp in this file is read
        // the same way.
        Data.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());
      }

      // Runs after every column has been copied, so it works on the fully populated object rather
      // than on constructor defaults; an assignment placed after this call would not be seen by
      // it.
      Data.UpdatePreviousValues();

      return Data;
    }

    /// <summary>
    /// ID is read without a DBNull check, so the query must return a non-null ID, or
    /// Convert.ToInt32 throws InvalidCastException. The same holds in the next three builders.
    /// </summary>
    public BIGMasterFunctionDB MasterFunctionData(ref SqlDataReader Reader)
    {
      BIGMasterFunctionDB Data = new BIGMasterFunctionDB(ref _bigLogger, _connectionString, traceActive);

      Data.ID = Convert.ToInt32(Reader["ID"]);

      if (!System.DBNull.Value.Equals(Reader["NAME"]))
      {
        Data.Name = Reader["NAME"].ToString();
      }

      if (!System.DBNull.Value.Equals(Reader["TIMING"]))
      {
        Data.Timing = Convert.ToInt32(Reader["TIMING"]);
      }

      if (!System.DBNull.Value.Equals(Reader["KIND"]))
      {
        Data.Kind = (MasterFunctionKind)Convert.ToInt32(Reader["KIND"]);
      }

      if (!System.DBNull.Value.Equals(Reader["IDVIMARDEVICE"]))
      {
        Data.IDMelvetoDevice = Convert.ToInt32(Reader["IDVIMARDEVICE"]);
      }

      if (!System.DBNull.Value.Equals(Reader["IDDEVICEKIND"]))
      {
        Data.IDDeviceKind = Convert.ToInt32(Reader["IDDEVICEKIND"]);
      }

      if (!System.DBNull.Value.Equals(Reader["NEUTRAL_AREA"]))
      {
        // NEUTRAL_AREA and RUNNING are passed as strings to Conversion.GetBoolFromObjectValue,
        // whereas MasterZoneData tests its Running column numerically.
        Data.NeutralArea = Conversion.GetBoolFromObjectValue(Reader["NEUTRAL_AREA"].ToString());
      }

      if (!System.DBNull.Value.Equals(Reader["USERNAME"]))
      {
        Data.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
      }
      if (!System.DBNull.Value.Equals(Reader["TIMESTAMP"]))
      {
        Data.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());
      }

      if (!System.DBNull.Value.Equals(Reader["RUNNING"]))
      {
        Data.Running = Conversion.GetBoolFromObjectValue(Reader["RUNNING"].ToString());
      }

      // Queries that list the columns themselves may leave these two out.
      if (HasColumn(Reader, "ID_MASTERFUNCTIONDEFAULT") && !System.DBNull.Value.Equals(Reader["ID_MASTERFUNCTIONDEFAULT"]))
      {
        // HasColumn is tested first and && short-circuits, so the indexer is never touched for a
        // column the result set lacks; IDMasterFunctionDefault and ShowOnToolBar then keep their
        // defaults instead of throwing.
        Data.IDMasterFunctionDefault = Convert.ToInt32(Reader["ID_MASTERFUNCTIONDEFAULT"]);
      }
      if (HasColumn(Reader, "SHOW_ON_TOOLBAR") && !System.DBNull.Value.Equals(Reader["SHOW_ON_TOOLBAR"]))
      {
        Data.ShowOnToolBar = Convert.ToInt32(Reader["SHOW_ON_TOOLBAR"]);
      }

      // Placed after the optional columns, so those values are part of the object it works on.
      Data.UpdatePreviousValues();

      return Data;
    }

    /// <summary>
    /// ID must be non-null here too, while the other integer columns keep the object's defaults
    /// when null. DOUBLE_THERMOSTAT, DALIGATEWAY_CHANNEL and BLINDSHUTTERACTUATOR_OUTPUT are copied
    /// as plain integers, with no interpretation in this method.
    /// </summary>
    public BIGMasterFunctionObjectDB MasterFunctionObjectData(ref SqlDataReader Reader)
    {
      BIGMasterFunctionObjectDB Data = new BIGMasterFunctionObjectDB(ref _bigLogger, _connectionString, traceActive);

      Data.ID = Convert.ToInt32(Reader["ID"]);
      if (!System.DBNull.Value.Equals(Reader["ID_MASTERFUNCTION"]))
      {
        Data.IDMasterFunction = Convert.ToInt32(Reader["ID_MASTERFUNCTION"]);
      }
      if (!System.DBNull.Value.Equals(Reader["ID_DEVICE"]))
      {
        Data.IDDevice = Convert.ToInt32(Reader["ID_DEVICE"]);
      }
      if (!System.DBNull.Value.Equals(Reader["ID_ADDRESS"]))
      {
        Data.IDAddress = Convert.ToInt32(Reader["ID_ADDRESS"]);
      }

      if (!System.DBNull.Value.Equals(Reader["DOUBLE_THERMOSTAT"]))
      {
        Data.DoubleThermostat = Convert.ToInt32(Reader["DOUBLE_THERMOSTAT"]);
      }

      if (!System.DBNull.Value.Equals(Reader["DALIGATEWAY_CHANNEL"]))
      {
        Data.DALIGatewayChannel = Convert.ToInt32(Reader["DALIGATEWAY_CHANNEL"]);
      }

      if (!System.DBNull.Value.Equals(Reader["BLINDSHUTTERACTUATOR_OUTPUT"]))
      {
        Data.BlindShutterActuatorOutput = Convert.ToInt32(Reader["BLINDSHUTTERACTUATOR_OUTPUT"]);
      }

      if (!System.DBNull.Value.Equals(Reader["USERNAME"]))
      {
        Data.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
      }
      if (!System.DBNull.Value.Equals(Reader["TIMESTAMP"]))
      {
        Data.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());
      }

      Data.UpdatePreviousValues();

      return Data;
    }

    /// <summary>
    /// NAME and DEFAULTVALUE are taken with ToString, without the Conversion.SQLToStr step that the
    /// history builders apply to their description text.
    /// </summary>
    public BIGMasterFunctionDefaultDB MasterFunctionDefaultData(ref SqlDataReader Reader)
    {
      BIGMasterFunctionDefaultDB Data = new BIGMasterFunctionDefaultDB(ref _bigLogger, _connectionString, traceActive);

      Data.ID = Convert.ToInt32(Reader["ID"]);

      if (!System.DBNull.Value.Equals(Reader["ID_MASTERFUNCTION"]))
      {
        Data.IDMasterFunction = Convert.ToInt32(Reader["ID_MASTERFUNCTION"]);
      }
      if (!System.DBNull.Value.Equals(Reader["NAME"]))
      {
        Data.Name = Reader["NAME"].ToString();
      }
      if (!System.DBNull.Value.Equals(Reader["DEFAULTVALUE"]))
      {
        Data.DefaultValue = Reader["DEFAULTVALUE"].ToString();
      }
      if (!System.DBNull.Value.Equals(Reader["USERNAME"]))
      {
        Data.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
      }
      if (!System.DBNull.Value.Equals(Reader["TIMESTAMP"]))
      {
        Data.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());
      }

      Data.UpdatePreviousValues();

      return Data;
    }

    public BIGMasterZoneDB MasterZoneData(ref SqlDataReader Reader)
    {
      BIGMasterZoneDB Data = new BIGMasterZoneDB(ref _bigLogger, _connectionString, traceActive);

      Data.ID = Convert.ToInt32(Reader["ID"]);

      if (!System.DBNull.Value.Equals(Reader["NAME"]))
      {
        Data.Name = Reader["NAME"].ToString();
      }

      if (!System.DBNull.Value.Equals(Reader["Running"]))
      {
        // Any positive value counts as running: 1 or 5 give true, while 0 or -1 give false.
        Data.Running = Convert.ToInt32(Reader["Running"]) > 0;
      }

      if (!System.DBNull.Value.Equals(Reader["USERNAME"]))
      {
        Data.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
      }
      if (!System.DBNull.Value.Equals(Reader["TIMESTAMP"]))
      {
        Data.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());
      }

      Data.UpdatePreviousValues();

      return Data;
    }

    /// <summary>
    /// Built on a parameterless HistoryCommand with no UpdatePreviousValues call at the end.
    /// DESCRIPTION_ADDRESS and SCENARIO_NAME pass through Conversion.SQLToStr. ADDRESS, VALUE,
    /// PCNAME and DESCRIPTION_GATEWAY are copied as stored.
    /// </summary>
    public HistoryCommand CommandHistoryData(ref SqlDataReader Reader)
    {
      HistoryCommand Data = new HistoryCommand();

      if (!System.DBNull.Value.Equals(Reader["ID"]))
      {
        Data.ID = Convert.ToInt32(Reader["ID"]);
      }
      if (!System.DBNull.Value.Equals(Reader["ADDRESS"]))
      {
        Data.Address = Convert.ToString(Reader["ADDRESS"]);
      }
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_ADDRESS"]))
      {
        Data.AddressDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ADDRESS"]));
      }
      if (!System.DBNull.Value.Equals(Reader["LOG_DATETIME"]))
      {
        Data.Instant = Convert.ToDateTime(Reader["LOG_DATETIME"], BIG.Static.BIG.ITCultureInfo());
      }
      if (!System.DBNull.Value.Equals(Reader["OPERATION_RESULT"]))
      {
        Data.OperationResult = Convert.ToInt32(Reader["OPERATION_RESULT"]);
      }
      if (!System.DBNull.Value.Equals(Reader["PCNAME"]))
      {
        Data.PCName = Convert.ToString(Reader["PCNAME"]);
      }
      if (!System.DBNull.Value.Equals(Reader["SCENARIO_NAME"]))
      {
        Data.ScenarioName = Conversion.SQLToStr(Convert.ToString(Reader["SCENARIO_NAME"]));
      }
      if (!System.DBNull.Value.Equals(Reader["USERNAME"]))
      {
        Data.UserName = Convert.ToString(Reader["USERNAME"]);
      }
      if (!System.DBNull.Value.Equals(Reader["VALUE"]))
      {
        Data.Value = Convert.ToString(Reader["VALUE"]);
      }
      if (!System.DBNull.Value.Equals(Reader["INSTANCEGUID"]))
      {
        Data.InstanceGUID = Convert.ToString(Reader["INSTANCEGUID"]);
      }
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_GATEWAY"]))
      {
        Data.DescriptionGateway = Convert.ToString(Reader["DESCRIPTION_GATEWAY"]);
      }
      if (!System.DBNull.Value.Equals(Reader["ERROR_CODE"]))
      {
        Data.ErrorCode = Convert.ToInt32(Reader["ERROR_CODE"]);
      }
      if (!System.DBNull.Value.Equals(Reader["COMMANDCASE"]))
      {
        Data.CommandCase = Convert.ToInt32(Reader["COMMANDCASE"]);
      }
      // DESCRIPTION_ADDRESS_FULL is copied without SQLToStr. When it is null, the full description
      // falls back to the short one read earlier, so a row whose full description is null ends
      // with both properties holding the same SQLToStr result. If both columns are null, the full
      // property takes whatever default AddressDescription had. The fallback depends on
      // DESCRIPTION_ADDRESS being read before this point.
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_ADDRESS_FULL"]))
      {
        Data.AddressDescriptionFull = Convert.ToString(Reader["DESCRIPTION_ADDRESS_FULL"]);
      } else
      {
        Data.AddressDescriptionFull = Data.AddressDescription;
      }

      return Data;
    }

    /// <summary>
    /// Follows the scheme of CommandHistoryData. Here the full-description fallback sits directly
    /// after the short description it copies. SOURCE_ADDRESS and its description also go through
    /// SQLToStr.
    /// </summary>
    public HistoryTelegram TelegramHistoryData(ref SqlDataReader Reader)
    {
      HistoryTelegram Data = new HistoryTelegram();

      if (!System.DBNull.Value.Equals(Reader["ID"]))
      {
        Data.ID = Convert.ToInt32(Reader["ID"]);
      }
      if (!System.DBNull.Value.Equals(Reader["ADDRESS"]))
      {
        Data.Address = Convert.ToString(Reader["ADDRESS"]);
      }
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_ADDRESS"]))
      {
        Data.AddressDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ADDRESS"]));
      }
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_ADDRESS_FULL"]))
      {
        Data.AddressDescriptionFull = Convert.ToString(Reader["DESCRIPTION_ADDRESS_FULL"]);
      } else
      {
        Data.AddressDescriptionFull = Data.AddressDescription;
      }
      if (!System.DBNull.Value.Equals(Reader["LOG_DATETIME"]))
      {
        Data.Instant = Convert.ToDateTime(Reader["LOG_DATETIME"], BIG.Static.BIG.ITCultureInfo());
      }
      if (!System.DBNull.Value.Equals(Reader["INSTANCEGUID"]))
      {
        Data.InstanceGUID = Convert.ToString(Reader["INSTANCEGUID"]);
      }
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_GATEWAY"]))
      {
        Data.DescriptionGateway = Convert.ToString(Reader["DESCRIPTION_GATEWAY"]);
      }
      if (!System.DBNull.Value.Equals(Reader["STATE"]))
      {
        Data.State = Convert.ToString(Reader["STATE"]);
      }
      if (!System.DBNull.Value.Equals(Reader["UPDATECASE"]))
      {
        Data.UpdateCase = Convert.ToInt32(Reader["UPDATECASE"]);
      }
      if (!System.DBNull.Value.Equals(Reader["SOURCE_ADDRESS"]))
      {
        Data.SourceAddress = Conversion.SQLToStr(Convert.ToString(Reader["SOURCE_ADDRESS"]));
      }
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_SOURCE_ADDRESS"]))
      {
        Data.DescriptionSourceAddress = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_SOURCE_ADDRESS"]));
      }
      // ManualInserted is converted from its string form through GetBoolFromObjectValue, like the
      // boolean columns in MasterFunctionData.
      if (!System.DBNull.Value.Equals(Reader["ManualInserted"]))
      {
        Data.ManualInserted = Conversion.GetBoolFromObjectValue(Reader["ManualInserted"].ToString());
      }
      return Data;
    }

    /// <summary>
    /// Userlanguage does not come from the row: it is stored on the object as passed, before any
    /// column is copied. The user level text arrives in five columns. The unsuffixed DESCRIPTION
    /// fills UserLevel_IT, and the 1033, 1034, 1036 and 1031 columns fill the EN, ES, FR and DE
    /// properties in that order, each through SQLToStr.
    /// </summary>
    public HistoryLogin LoginHistoryData(string Userlanguage, ref SqlDataReader Reader)
    {
      // Unlike the other history types, HistoryLogin is built with the logger, the connection
      // string and the trace flag.
      HistoryLogin Data = new HistoryLogin(ref _bigLogger, _connectionString, traceActive);

      Data.UserLanguage = Userlanguage;

      if (!System.DBNull.Value.Equals(Reader["ID"]))
      {
        Data.ID = Convert.ToInt32(Reader["ID"]);
      }
      if (!System.DBNull.Value.Equals(Reader["ID_USER"]))
      {
        Data.IDUser = Convert.ToInt32(Reader["ID_USER"]);
      }
      if (!System.DBNull.Value.Equals(Reader["LOGIN"]))
      {
        Data.InstantLogin = Convert.ToDateTime(Reader["LOGIN"], BIG.Static.BIG.ITCultureInfo());
      }
      if (!System.DBNull.Value.Equals(Reader["LOGOUT"]))
      {
        // A null LOGOUT leaves InstantLogout at the object's default; nothing here derives it from
        // LOGIN.
        Data.InstantLogout = Convert.ToDateTime(Reader["LOGOUT"], BIG.Static.BIG.ITCultureInfo());
      }
      if (!System.DBNull.Value.Equals(Reader["USERNAME"]))
      {
        Data.UserName = Convert.ToString(Reader["USERNAME"]);
      }
      if (!System.DBNull.Value.Equals(Reader["PC_NAME"]))
      {
        Data.PCName = Convert.ToString(Reader["PC_NAME"]);
      }
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION"]))
      {
        Data.UserLevel_IT = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));
      }
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_1033"]))
      {
        Data.UserLevel_EN = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_1033"]));
      }
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_1034"]))
      {
        Data.UserLevel_ES = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_1034"]));
      }
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_1036"]))
      {
        Data.UserLevel_FR = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_1036"]));
      }
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_1031"]))
      {
        Data.UserLevel_DE = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_1031"]));
      }
      if (!System.DBNull.Value.Equals(Reader["NAME"]))
      {
        Data.Name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));
      }
      if (!System.DBNull.Value.Equals(Reader["SURNAME"]))
      {
        Data.Surname = Conversion.SQLToStr(Convert.ToString(Reader["SURNAME"]));
      }
      if (!System.DBNull.Value.Equals(Reader["OperatingSystem"]))
      {
        Data.OperatingSystem = Conversion.SQLToStr(Convert.ToString(Reader["OperatingSystem"]));
      }
      if (!System.DBNull.Value.Equals(Reader["BindIP"]))
      {
        Data.BindIP = Conversion.SQLToStr(Convert.ToString(Reader["BindIP"]));
      }
      if (!System.DBNull.Value.Equals(Reader["BindPort"]))
      {
        Data.BindPort = Convert.ToInt32(Reader["BindPort"]);
      }
      if (!System.DBNull.Value.Equals(Reader["RESULT"]))
      {
        // RESULT is cast to LoginResult without validation, as with the other enum columns in this
        // file.
        Data.Result = (LoginResult)Convert.ToInt32(Reader["RESULT"]);
      }
      if (!System.DBNull.Value.Equals(Reader["NOTES"]))
      {
        Data.Notes = Conversion.SQLToStr(Convert.ToString(Reader["NOTES"]));
      }
      if (!System.DBNull.Value.Equals(Reader["SESSION_GUID"]))
      {
        // The session and refresh tokens are text and pass through SQLToStr, like the name,
        // surname and notes columns.
        Data.SessionToken = Conversion.SQLToStr(Convert.ToString(Reader["SESSION_GUID"]));
      }
      if (!System.DBNull.Value.Equals(Reader["REFRESH_TOKEN"]))
      {
        Data.RefreshToken = Conversion.SQLToStr(Convert.ToString(Reader["REFRESH_TOKEN"]));
      }
      if (!System.DBNull.Value.Equals(Reader["EXPIRATION_SESSION"]))
      {
        Data.ExpirationSessionToken = Convert.ToDateTime(Reader["EXPIRATION_SESSION"], BIG.Static.BIG.ITCultureInfo());
      }
      if (!System.DBNull.Value.Equals(Reader["EXPIRTATION_REFRESH_TOKEN"]))
      {
        Data.ExpirationRefreshToken = Convert.ToDateTime(Reader["EXPIRTATION_REFRESH_TOKEN"], BIG.Static.BIG.ITCultureInfo());
      }
      return Data;
    }

    /// <summary>
    /// With useCryptography false, the default, CUSTOMER_NAME is used as stored. When it is true,
    /// the text is first passed to DecryptMessage with the SHA256 algorithm value and a fixed key
    /// argument, and the result then goes through SQLToStr. Nothing here checks which form the
    /// column holds, so the caller's flag decides.
    /// </summary>
    public HistoryAccess AccessHistoryData(ref SqlDataReader Reader, bool useCryptography = false)
    {
      HistoryAccess Data = new HistoryAccess();


      if (!System.DBNull.Value.Equals(Reader["ID"]))
      {
        Data.ID = Convert.ToInt32(Reader["ID"]);
      }
      if (!System.DBNull.Value.Equals(Reader["CARD_NUMBER"]))
      {
        Data.CardNumber = Convert.ToString(Reader["CARD_NUMBER"]);
      }
      if (!System.DBNull.Value.Equals(Reader["CARDUID"]))
      {
        Data.CardUID = Convert.ToString(Reader["CARDUID"]);
      }
      if (!System.DBNull.Value.Equals(Reader["CARD_IDENTIFICATION"]))
      {
        Data.CardIdentification = Convert.ToInt32(Reader["CARD_IDENTIFICATION"]);
      }
      if (!System.DBNull.Value.Equals(Reader["CUSTOMER_NAME"]))
      {
        if (useCryptography)
        {
          Data.CardOwnerName = Conversion.SQLToStr(DecryptMessage(CryptographyAlgorithm.SHA256, Convert.ToString(Reader["CUSTOMER_NAME"]), "<CARD_OWNER_KEY>"));
        } else
        {
          Data.CardOwnerName = Conversion.SQLToStr(Convert.ToString(Reader["CUSTOMER_NAME"]));
        }
      }
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_DEVICE"]))
      {
        Data.DeviceDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_DEVICE"]));
      }
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"]))
      {
        Data.EnvironmentDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]));
      }
      if (!System.DBNull.Value.Equals(Reader["TIMESTAMP"]))
      {
        Data.Instant = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());
      }
      if (!System.DBNull.Value.Equals(Reader["RESULT_EVENT"]))
      {
        Data.OperationResult = Convert.ToInt32(Reader["RESULT_EVENT"]);
      }
      // The room number prefers N_ROOM only when it is neither null nor an empty string, and
      // otherwise takes ENV_N_ROOM. For example, N_ROOM "" with ENV_N_ROOM "12" gives "12", and
      // N_ROOM "5" gives "5" whatever ENV_N_ROOM holds. If both are null, RoomNumber stays unset.
      // A value made of spaces is not empty, so it wins.
      if (!System.DBNull.Value.Equals(Reader["N_ROOM"]) && Reader["N_ROOM"].ToString() != "")
      {
        Data.RoomNumber = Convert.ToString(Reader["N_ROOM"]);
      }
      else if (!System.DBNull.Value.Equals(Reader["ENV_N_ROOM"]))
      {
        Data.RoomNumber = Convert.ToString(Reader["ENV_N_ROOM"]);
      }
      return Data;
    }

    /// <summary>
    /// Uses the same card owner decryption switch as AccessHistoryData. Unlike that method, N_ROOM
    /// has no ENV_N_ROOM fallback, and an empty string is kept.
    /// </summary>
    public HistoryPresence PresenceHistoryData(ref SqlDataReader Reader, bool useCryptography = false)
    {
      HistoryPresence Data = new HistoryPresence();


      if (!System.DBNull.Value.Equals(Reader["ID"]))
      {
        // IDEnvironment is taken from ID first and is overwritten further down by ID_ENVIRONMENT
        // whenever that column is not null. The value from ID survives only in rows where
        // ID_ENVIRONMENT is null.
        Data.IDEnvironment = Convert.ToInt32(Reader["ID"]);
      }
      if (!System.DBNull.Value.Equals(Reader["CARD_NUMBER"]))
      {
        Data.CardNumber = Convert.ToString(Reader["CARD_NUMBER"]);
      }
      if (!System.DBNull.Value.Equals(Reader["CARD_IDENTIFICATION"]))
      {
        Data.CardIdentification = Convert.ToInt32(Reader["CARD_IDENTIFICATION"]);
      }
      if (!System.DBNull.Value.Equals(Reader["CUSTOMER_NAME"]))
      {
        if (useCryptography)
        {
          Data.CardOwnerName = Conversion.SQLToStr(DecryptMessage(CryptographyAlgorithm.SHA256, Convert.ToString(Reader["CUSTOMER_NAME"]), "<CARD_OWNER_KEY>"));
        } else
        {
          Data.CardOwnerName = Conversion.SQLToStr(Convert.ToString(Reader["CUSTOMER_NAME"]));
        }
      }
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_DEVICE"]))
      {
        Data.DeviceDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_DEVICE"]));
      }
      if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"]))
      {
        Data.EnvironmentDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]));
      }
      if (!System.DBNull.Value.Equals(Reader["TIMESTAMP"]))
      {
        // TIMESTAMP supplies the start of the interval; the end is set only after OperationResult
        // has been read.
        Data.InstantFrom = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());
      }
      if (!System.DBNull.Value.Equals(Reader["N_ROOM"]))
      {
        Data.RoomNumber = Convert.ToString(Reader["N_ROOM"]);
      }
      if (!System.DBNull.Value.Equals(Reader["ID_DEVICE"]))
      {
        Data.IDDevice = Convert.ToInt32(Reader["ID_DEVICE"]);
      }
      if (!System.DBNull.Value.Equals(Reader["ID_ENVIRONMENT"]))
      {
        Data.IDEnvironment = Convert.ToInt32(Reader["ID_ENVIRONMENT"]);
      }
      if (!System.DBNull.Value.Equals(Reader["RESULT_EVENT"]))
      {
        Data.OperationResult = Convert.ToInt32(Reader["RESULT_EVENT"]);
      }

      // Set explicitly, so a row that gets no end time always leaves this method with
      // DateTime.MinValue, whatever HistoryPresence's own default is.
      Data.InstantTo = DateTime.MinValue;
      // && short-circuits, so RemovedTag is accessed only when OperationResult is non-zero.
      // RESULT_EVENT 0 with a RemovedTag value still yields MinValue, while RESULT_EVENT 1 with a
      // RemovedTag value copies it. If RESULT_EVENT was null, the test uses whatever
      // OperationResult HistoryPresence starts with.
      if (Data.OperationResult != 0 && !System.DBNull.Value.Equals(Reader["RemovedTag"]))
      {
        Data.InstantTo = Convert.ToDateTime(Reader["RemovedTag"], BIG.Static.BIG.ITCultureInfo());
      }

      return Data;
    }
  }
}
