// Members of Globals that its callers use and no piece of Globals holds, written from those callers.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Database;

namespace Melveto.WCS.Package
{
    public partial class Globals
    {
        /// <summary>The data layer of the current plant; created by the main form once the plant's
        /// connection string is known (new BIGQuery(ref BigLogger, connectionString, false)).</summary>
        public static BIGQuery BigQuery = null;

        /// <summary>The master-function timings edited in Configuration (loaded from SETTINGS there).</summary>
        public static MasterFunctionWC CurrentMasterFunctionWC = new MasterFunctionWC();

        /// <summary>Whether the console works on line with its server; set by nothing in this version,
        /// so it is always Online (GenericConfiguration asks the server to reload only when not Offline).</summary>
        public enum OperationMode { Online, Offline }
        public static OperationMode WCSOperationMode = OperationMode.Online;

        /// <summary>The generic query layer over the current plant's database (Configuration.AreaTreeDrop).</summary>
        public static WCSDataLayer WCSDataLayer { get { return new WCSDataLayer(BigQuery.ConnectionString); } }

        /// <summary>Device kinds no KNOWN_DEVICES row of this version names (the groupware devices and
        /// the energy widgets): -1, so no device is of these kinds.</summary>
        public static volatile int IDMelvetoGroupwareDevice = -1;
        public static volatile int IDMelvetoEnergyWidgetsDevice = -1;

        /// <summary>The kind of the master function of a thermostat's temperature A: the drop handler of
        /// Configuration.AreaTreeDrop gives new thermostat master functions IDMelvetoThermostatDevice. No separate
        /// kind marks the temperature-B function in this version (-1: none is found, a new one is made).</summary>
        public static int IDMelvetoFunctionThermoregulation { get { return IDMelvetoThermostatDevice; } }
        public static volatile int IDMelvetoFunctionThermostatTemp2 = -1;

        /// <summary>The device-kind cases of the drop handler of Configuration.AreaTreeDrop, which switches on the
        /// text IDMelvetoDeviceStr gives for a device's IDMelvetoDevice (the kind IDs are read from
        /// KNOWN_DEVICES at start, so they cannot be case constants themselves).</summary>
        public const string IDMelvetoDALIGatewayDeviceStr = "DALIGateway";
        public const string IDMelvetoDimmerDeviceStr = "Dimmer";
        public const string IDMelvetoBlindShutterActuatorDeviceStr = "BlindShutterActuator";
        public const string IDMelvetoGroupwareDeviceStr = "Groupware";

        public static string IDMelvetoDeviceStr(object IDMelvetoDevice)
        {
            int id;
            if (!int.TryParse(Convert.ToString(IDMelvetoDevice), out id)) return Convert.ToString(IDMelvetoDevice);
            if (WCSDeviceManager.DeviceIsDALI(id)) return IDMelvetoDALIGatewayDeviceStr;
            if (WCSDeviceManager.DeviceIsDimmer(id)) return IDMelvetoDimmerDeviceStr;
            if (WCSDeviceManager.DeviceIsBSA(id)) return IDMelvetoBlindShutterActuatorDeviceStr;
            if (WCSDeviceManager.DeviceIsGroupware(id)) return IDMelvetoGroupwareDeviceStr;
            return id.ToString();
        }
    

        /// <summary>Queues the add-tag record of a card, valid until ExpireDate, on the transponders
        /// (holders and readers) of an environment; written as RemoveCardDataFromTransponder, with the
        /// add-tag array in place of the remove-tag one.</summary>
        public static bool WriteCardDataToTransponder(int IDEnvironment, ulong CardNumber, DateTime ExpireDate, BIG.Static.Enum.FailedBusOperation_Priority Priority, bool SendRefresh = true)
        {
            bool retVal = true;
            try
            {
                Transponder.SetAllDays(true);
                Transponder.SetAllTimeStrips(true);
                string TransponderAuthorizations = BIG.Static.BIG.GetHexStringFromByteArray(Transponder.GetArrayForAddTag(CardNumber, ExpireDate), false, false);

                using (SqlConnection SQLconnection = new SqlConnection(BigQuery.ConnectionString))
                using (SqlCommand SQLquery = new SqlCommand())
                {
                    SQLconnection.Open();
                    SQLquery.Connection = SQLconnection;
                    SQLquery.CommandType = CommandType.Text;
                    SQLquery.CommandText = @"SELECT DEVICES.GUEST_DATA FROM DEVICES INNER JOIN ENVIRONMENT_DEVICES ON DEVICES.ID = ENVIRONMENT_DEVICES.ID_DEVICE WHERE DEVICES.ID_MELVETO_DEVICE IN (@Reader,@ReaderTouch,@Holder) AND ENVIRONMENT_DEVICES.ID_ENVIRONMENT=@IDEnvironment";
                    SQLquery.Parameters.AddWithValue("@Reader", IDMelvetoReaderDevice);
                    SQLquery.Parameters.AddWithValue("@ReaderTouch", IDMelvetoReaderTouchDevice);
                    SQLquery.Parameters.AddWithValue("@Holder", IDMelvetoHolderDevice);
                    SQLquery.Parameters.AddWithValue("@IDEnvironment", IDEnvironment);
                    List<string> AddressesToWrite = new List<string>();
                    using (SqlDataReader SQLreader = SQLquery.ExecuteReader())
                        while (SQLreader.Read())
                            if (!DBNull.Value.Equals(SQLreader["GUEST_DATA"]))
                                AddressesToWrite.Add(SQLreader["GUEST_DATA"].ToString());

                    SQLquery.CommandText = "INSERT INTO FAILED_BUS_OPERATION (Address,InstanceGuid,Value,Operation,[USERNAME],[TIMESTAMP],[KIND],[PRIORITY]) VALUES(@Address,@InstanceGuid,@Value,@Operation,@Username,GETDATE(),@Kind,@Priority)";
                    int UpdatedRows = 0;
                    foreach (string address in AddressesToWrite)
                    {
                        SQLquery.Parameters.Clear();
                        SQLquery.Parameters.AddWithValue("@Address", address);
                        SQLquery.Parameters.AddWithValue("@InstanceGuid", (object)CurrentFalconGatewayInstanceGuid ?? string.Empty);
                        SQLquery.Parameters.AddWithValue("@Value", TransponderAuthorizations);
                        SQLquery.Parameters.AddWithValue("@Operation", (int)BIGServer3.WriteCase.wcWrite);
                        SQLquery.Parameters.AddWithValue("@Username", (object)CurrentUserLogged?.Username ?? string.Empty);
                        SQLquery.Parameters.AddWithValue("@Kind", (int)BIG.Static.Enum.WCT_FailedBusOperation_Kind.LongAddressWrite);
                        SQLquery.Parameters.AddWithValue("@Priority", (int)Priority);
                        UpdatedRows += SQLquery.ExecuteNonQuery();
                    }
                    if (UpdatedRows > 0 && SendRefresh)
                    {
                        long OutputValue_refresh;
                        BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", CurrentFalconGatewayInstanceGuid, 0, "STRING", out OutputValue_refresh, BIGServer3.Priority.prLow, "srvWCSService");
                    }
                }
            }
            catch (Exception Ex)
            {
                BigLogger?.Log(BIG.Shared.Classes.ProductionLogSeverity.Critical, "Globals.WriteCardDataToTransponder, exception: " + Ex.Message);
                retVal = false;
            }
            return retVal;
        }
    }
}
