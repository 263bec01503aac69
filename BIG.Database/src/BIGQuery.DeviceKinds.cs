/*
 * Looks up device kinds in the DEVICE_KINDS table and keeps data that points at them in step, as
 * part of the partial BIGQuery class. Most lookups go through GetDeviceKindByWhereClause, which
 * reads rows into BIGDeviceKindDB objects ordered by NAME. The single-result wrappers take the
 * first of those rows, and the "default" lookups add IS_DEFAULT=1 and match a gateway data format
 * by the text before its first space. Methods either open their own connection from
 * _connectionString or take an already open one by ref and leave it open. Maintenance methods
 * rewrite stored address strings when a device's physical address changes, merge duplicate device
 * kinds into the lowest ID, and copy a kind's images onto command buttons, turning caught errors
 * into false, 0 or "Unknown".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using BIG.Database.Classes;
using BIG.Static;
using Enum = BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        public bool GetBlindShutterActuatorChannelMoveSlatsAddress(int ID_Device, Enum.MelvetoWCS_BlindShutterActuatorOutput Output, out BIGAddressDB Address)
        {
            // Starts as the OutputA name, so an Output value not listed in the switch below still
            // looks up OutputA's slat address.
            var propertyName = "BlindShutterPID_OutputA_MoveSlats";
            switch (Output)
            {
                case Enum.MelvetoWCS_BlindShutterActuatorOutput.OutputA:
                    propertyName = "BlindShutterPID_OutputA_MoveSlats";
                    break;
                case Enum.MelvetoWCS_BlindShutterActuatorOutput.OutputB:
                    propertyName = "BlindShutterPID_OutputB_MoveSlats";
                    break;
                case Enum.MelvetoWCS_BlindShutterActuatorOutput.OutputC:
                    propertyName = "BlindShutterPID_OutputC_MoveSlats";
                    break;
                case Enum.MelvetoWCS_BlindShutterActuatorOutput.OutputD:
                    propertyName = "BlindShutterPID_OutputD_MoveSlats";
                    break;
                case Enum.MelvetoWCS_BlindShutterActuatorOutput.OutputE:
                    propertyName = "BlindShutterPID_OutputE_MoveSlats";
                    break;
                case Enum.MelvetoWCS_BlindShutterActuatorOutput.OutputF:
                    propertyName = "BlindShutterPID_OutputF_MoveSlats";
                    break;
                case Enum.MelvetoWCS_BlindShutterActuatorOutput.OutputG:
                    propertyName = "BlindShutterPID_OutputG_MoveSlats";
                    break;
                case Enum.MelvetoWCS_BlindShutterActuatorOutput.OutputH:
                    propertyName = "BlindShutterPID_OutputH_MoveSlats";
                    break;
            }
            // The result comes from the property lookup for this device; the switch only decides
            // which per-output property name is asked for.
            return GetAddressByPropertyAndDeviceID(propertyName, ID_Device, out Address, true);
        }



        /// <summary>
        /// Takes the device by ref and overwrites its custom descriptions from the database. If the
        /// lookup returns false, the device keeps the descriptions it already had.
        /// </summary>
        public void ReloadDeviceCustomDescriptions(ref BIGDeviceDB CurrentDevice)
        {
            List<BIGDeviceCustomDescription> CustomDescriptions;
            //reload custom descriptions in case of modification
            if (GetDeviceCustomDescriptionsByIDDevice(CurrentDevice.ID, out CustomDescriptions))
            {
                for (int i = 0; i < CustomDescriptions.Count; i++)
                {
                    // Applies each stored entry by its Key, so every key found in the database
                    // replaces the in-memory text for that key.
                    CurrentDevice.SetCustomDescription(CustomDescriptions[i].Key, CustomDescriptions[i].CustomDescription);
                }
            }
        }

        /// <summary>
        /// Replaces a device's physical address and rewrites every stored address string that
        /// contains the old id. Returns true when no device has OldMBusId, having changed nothing,
        /// and false only when an exception is caught.
        /// </summary>
        public bool ReplaceMBUSDevice(string InstanceGUID, string OldMBusId, string NewMBusId, string Username)
        {
            var toReturn = true;
            try
            {
                BIGDeviceDB currentDevice;
                if (GetDeviceByPhysicalAddress(InstanceGUID, OldMBusId, out currentDevice))
                {
                    currentDevice.PhysicalAddress = NewMBusId;
                    // The device row is saved first, under Username, and only then are the address
                    // strings in other tables rewritten.
                    currentDevice.SaveChanges(Username);
                    var oldId = Conversion.StrToSQL(OldMBusId);
                    var newId = Conversion.StrToSQL(NewMBusId);
                    var instance = Conversion.StrToSQL(InstanceGUID);
                    // The leading '/' is prepended so the old id only matches as a whole segment,
                    // and STUFF drops it again. Example with old 1234 and new 5678: "1234/2/7"
                    // becomes "/1234/2/7", then "/5678/2/7", then "5678/2/7", while "41234/2/7"
                    // has no "/1234/" and stays. A segment matches only if a '/' follows it.
                    ExecuteNonQueryRequest("UPDATE ADDRESSES SET ADDRESS = STUFF(REPLACE('/' + ADDRESS, '/" + oldId + "/', '/" + newId + "/'), 1, 1, '') WHERE INSTANCEGUID = '" + instance + "'", 30);
                    ExecuteNonQueryRequest("UPDATE LOG_TELEGRAMS SET ADDRESS = STUFF(REPLACE('/' + ADDRESS, '/" + oldId + "/', '/" + newId + "/'), 1, 1, '') WHERE INSTANCEGUID = '" + instance + "'", 30);
                    ExecuteNonQueryRequest("UPDATE LOG_ALL_TELEGRAMS SET ADDRESS = STUFF(REPLACE('/' + ADDRESS, '/" + oldId + "/', '/" + newId + "/'), 1, 1, '') WHERE INSTANCEGUID = '" + instance + "'", 30);
                    ExecuteNonQueryRequest("UPDATE COMMANDS SET ADDRESS = STUFF(REPLACE('/' + ADDRESS, '/" + oldId + "/', '/" + newId + "/'), 1, 1, '') WHERE INSTANCEGUID = '" + instance + "'", 30);
                    // Unlike the other updates, this one is not filtered by INSTANCEGUID. It
                    // touches every component property whose GUI property code starts with
                    // "Address".
                    ExecuteNonQueryRequest("UPDATE [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES] SET VALUE = STUFF(REPLACE('/' + VALUE, '/" + oldId + "/', '/" + newId + "/'), 1, 1, '') WHERE ID_COMPONENT_PROPERTY IN (SELECT ID FROM GUI_COMPONENTS_PROPERTIES WHERE ID_PROPERTY IN (SELECT ID FROM GUI_PROPERTIES WHERE CODE LIKE 'Address%')) ", 30);
                    ExecuteNonQueryRequest("UPDATE [CHARTS_SERIES] SET ADDRESS = STUFF(REPLACE('/' + ADDRESS, '/" + oldId + "/', '/" + newId + "/'), 1, 1, '') WHERE INSTANCEGUID = '" + instance + "'", 30);
                    ExecuteNonQueryRequest("UPDATE [DATA_PROCESS] SET ADDRESS = STUFF(REPLACE('/' + ADDRESS, '/" + oldId + "/', '/" + newId + "/'), 1, 1, '') WHERE INSTANCEGUID = '" + instance + "'", 30);
                    // These two updates use a plain REPLACE of "old/" with no leading slash and no
                    // instance filter, so any occurrence of the old id followed by '/' is replaced
                    // in every row.
                    ExecuteNonQueryRequest("UPDATE [PAYMENT_ENTITIES] SET NUMERATORPERCENTAGE = REPLACE(NUMERATORPERCENTAGE, '" + oldId + "/', '" + newId + "/')", 30);
                    ExecuteNonQueryRequest("UPDATE [PAYMENT_ENTITIES] SET DENOMINATORPERCENTAGE = REPLACE(DENOMINATORPERCENTAGE, '" + oldId + "/', '" + newId + "/')", 30);
                }
            }
            catch (Exception)
            {
                // Any exception from the lookup, the save or any of the updates ends here, so
                // false does not tell which step failed.
                toReturn = false;
            }
            return toReturn;
        }

        /// <summary>
        /// Merges DEVICE_KINDS rows that share NAME, GATEWAYDATAFORMAT and GATEWAY_KIND into the
        /// one with the lowest ID. Addresses are re-pointed to that row, then the other row is
        /// deleted.
        /// </summary>
        public bool ClearDuplicatedDeviceKinds()
        {
            bool toReturn = true;
            var Connection = new SqlConnection();
            var Command = new SqlCommand();
            // A second connection is needed because the first stays busy with an open
            // SqlDataReader while updates and deletes run.
            var Connection1 = new SqlConnection();
            var Command1 = new SqlCommand();
            SqlDataReader Reader = null;
            List<BIGDeviceKindDB> BIGDeviceKinds = new List<BIGDeviceKindDB>();
            try
            {
                Connection.ConnectionString = this._connectionString;
                Connection1.ConnectionString = this._connectionString;
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                Command1.Connection = Connection1;
                Command1.CommandType = CommandType.Text;
                Connection.Open();
                Connection1.Open();
                // Rows are loaded highest ID first. Example with duplicates 5, 9 and 12: 12 finds
                // 5 and is deleted, 9 then finds 5 (12 is already gone) and is deleted, and 5
                // finds no other row, so it survives.
                Command.CommandText = "SELECT * FROM DEVICE_KINDS ORDER BY ID DESC";
                Reader = Command.ExecuteReader();
                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        BIGDeviceKinds.Add(DeviceKindData(ref Reader));
                    }
                }
                else
                {
                    // An empty table makes the method return false even though nothing failed. The
                    // loop below then simply runs zero times.
                    toReturn = false;
                }

                // The full list is read and the reader closed before the loop, because the loop
                // reuses Command for its own readers.
                Reader.Close();

                BIGDeviceKindDB SearchDK = null;
                for (int i = 0; i < BIGDeviceKinds.Count; i++)
                {
                    // TOP 1 with ORDER BY ID picks the lowest-ID duplicate other than the current
                    // row. Because of the LIMIT, the inner loop body runs at most once per kind.
                    Command.CommandText = "SELECT TOP 1 * FROM DEVICE_KINDS WHERE NAME='" + Conversion.StrToSQL(BIGDeviceKinds[i].Name) + "' AND GATEWAYDATAFORMAT='" +
                                          Conversion.StrToSQL(BIGDeviceKinds[i].GatewayDataFormat) + "' AND GATEWAY_KIND=" + ((int)BIGDeviceKinds[i].GatewayKind) + " AND ID != " + BIGDeviceKinds[i].ID + " ORDER BY ID ";

                    Reader = Command.ExecuteReader();
                    if (Reader.HasRows)
                    {
                        while (Reader.Read())
                        {
                            SearchDK = DeviceKindData(ref Reader);
                            // ADDRESSES is re-pointed before the delete, so no address keeps the
                            // ID of a removed kind.
                            Command1.CommandText = "UPDATE ADDRESSES SET ID_DEVICE_KIND = " + SearchDK.ID +
                                                  " WHERE ID_DEVICE_KIND = " + BIGDeviceKinds[i].ID;
                            Convert.ToInt32(Command1.ExecuteScalar());
                            Command1.CommandText = "DELETE FROM DEVICE_KINDS WHERE ID = " + BIGDeviceKinds[i].ID;
                            Command1.ExecuteScalar();
                        }
                    }
                    Reader.Close();
                }
                // Only Connection is closed here; Connection1 is closed in the finally block on
                // both success and failure.
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "ClearDuplicatedDeviceKinds", ex.Message);
                }
                toReturn = false;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
                if (Connection1 != null && Connection1.State != ConnectionState.Closed)
                    Connection1.Close();
            }
            return toReturn;
        }



        /// <summary>
        /// Returns the device kind ID mapped to a property of the device's MELVETO device. It
        /// returns 0 when there is no match or an error occurs, because Convert.ToInt32 turns a
        /// null scalar into 0.
        /// </summary>
        public int GetIDDeviceKindByIDDeviceAndPropertyID(int IDDevice, int PropertyID, bool OnlyFromDataBank = true)
        {
            var toReturn = 0;
            var Connection = new SqlConnection();
            var Command = new SqlCommand();
            try
            {
                Connection.ConnectionString = this._connectionString;
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                Connection.Open();
                // The subquery maps the DEVICES row to its ID_MELVETO_DEVICE. If several mapping
                // rows match, ExecuteScalar returns the first column of the first row.
                Command.CommandText = "SELECT ID_DEVICE_KIND FROM MELVETO_DEVICE_DEVICE_KIND WHERE PROPERTY_IDENTIFICATION=" +
                                      PropertyID +
                                      " AND ID_MELVETO_DEVICE IN (SELECT ID_MELVETO_DEVICE FROM DEVICES WHERE DEVICES.ID = " +
                                      IDDevice + ")";

                if (OnlyFromDataBank)
                {
                    // Appended after the IN clause so it becomes one more AND condition, limiting
                    // results to rows flagged FROMDATABANK=1.
                    Command.CommandText += " AND [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1";
                }

                toReturn = Convert.ToInt32(Command.ExecuteScalar());
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetIDDeviceKindByIDDeviceAndPropertyID", ex.Message);
                }
                toReturn = 0;
            }
            finally
            {
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// Core reader for DEVICE_KINDS. The caller owns the connection, which must already be
        /// open; it is used but never opened or closed here. Where is inserted as raw SQL, and a
        /// null or empty Where selects every row.
        /// </summary>
        public bool GetDeviceKindByWhereClause(ref SqlConnection Connection, string Where,
                                               out List<BIGDeviceKindDB> BIGDeviceKinds)
        {
            bool toReturn = false;
            SqlCommand Command;
            SqlDataReader Reader = null;
            // The list is created before the try, so callers always get a non-null list, even on
            // failure.
            BIGDeviceKinds = new List<BIGDeviceKindDB>();

            try
            {
                Command = new SqlCommand();
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                if (Where != null && Where.Length > 0)
                {
                    Command.CommandText = "SELECT * FROM DEVICE_KINDS WHERE " + Where + " ORDER BY NAME;";
                }
                else
                {
                    Command.CommandText = "SELECT * FROM DEVICE_KINDS ORDER BY NAME;";
                }
                Reader = Command.ExecuteReader();
                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        BIGDeviceKinds.Add(DeviceKindData(ref Reader));
                    }
                    // True means at least one row. When the result is false, the list is empty, or
                    // holds whatever rows were read before an exception.
                    toReturn = true;
                }
                else
                {
                    toReturn = false;
                }
                Reader.Close();
            }
            catch (Exception ex)
            {
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetDeviceKindByWhereClause WHERE='" + Where + "', exception: ", ex.Message);
                }
                toReturn = false;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// Opens its own connection from _connectionString for a single call to the ref overload
        /// and closes it afterwards, including when that call throws.
        /// </summary>
        public bool GetDeviceKindByWhereClause(string Where, out List<BIGDeviceKindDB> BIGDeviceKinds)
        {
            var toReturn = false;
            var Connection = new SqlConnection();
            BIGDeviceKinds = new List<BIGDeviceKindDB>();
            try
            {
                Connection.ConnectionString = this._connectionString;
                Connection.Open();
                toReturn = GetDeviceKindByWhereClause(ref Connection, Where, out BIGDeviceKinds);
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetDeviceKindByWhereClause WHERE='" + Where + "', exception: ", ex.Message);
                }
                toReturn = false;
            }
            finally
            {
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// Callers can rely on ResultList[0] here, because a true result from the where-clause
        /// lookup means at least one row.
        /// </summary>
        public bool GetDeviceKindByID(int ID, out BIGDeviceKindDB BIGDeviceKind)
        {
            List<BIGDeviceKindDB> ResultList;
            bool ret = GetDeviceKindByWhereClause("ID=" + ID, out ResultList);
            if (ret)
            {
                BIGDeviceKind = ResultList[0];
                return ret;
            }
            BIGDeviceKind = null;
            return ret;
        }

        /// <summary>
        /// Finds the default kind for a gateway data format. Only the text before the first space
        /// is kept, so "9.001 temperature" becomes LIKE '9.001%'. A null argument throws at Split,
        /// before any query runs.
        /// </summary>
        public bool GetDeviceKindDefaultByDPT(string DPT_GatewayDataFormat, out BIGDeviceKindDB BIGDeviceKind)
        {
            List<BIGDeviceKindDB> ResultList;
            bool ret = GetDeviceKindByWhereClause("GATEWAYDATAFORMAT LIKE '" + Conversion.StrToSQL(DPT_GatewayDataFormat.Split(' ')[0]) + "%' AND IS_DEFAULT=1", out ResultList);
            if (ret)
            {
                // When several defaults match the prefix, the one whose NAME sorts first is
                // returned, because the rows are ordered by NAME.
                BIGDeviceKind = ResultList[0];
                return ret;
            }
            BIGDeviceKind = null;
            return ret;
        }

        /// <summary>
        /// Runs on the caller's open connection. It matches NAME_1033 by prefix within one gateway
        /// kind and returns the first match by NAME.
        /// </summary>
        public bool GetDeviceKindByName1033AndGatewayKind(ref SqlConnection Connection, string Name1033, Enum.GatewayKind GatewayKind,
                                    out BIGDeviceKindDB BIGDeviceKind)
        {
            List<BIGDeviceKindDB> ResultList;
            var ret = GetDeviceKindByWhereClause(ref Connection, " GATEWAY_KIND = " + ((int)GatewayKind) +
                                                         " AND [NAME_1033] LIKE '" +
                                                         Conversion.StrToSQL(Name1033) + "%'",
                out ResultList);
            if (ret)
            {
                BIGDeviceKind = ResultList[0];
                return ret;
            }
            BIGDeviceKind = null;
            return ret;
        }

        /// <summary>
        /// Same default-by-format rule as GetDeviceKindDefaultByDPT, but limited to one
        /// GATEWAY_KIND and run on the caller's open connection.
        /// </summary>
        public bool GetDeviceKindDefaultByDPTAndGatewayKind(ref SqlConnection Connection, string DPT_GatewayDataFormat, Enum.GatewayKind GatewayKind,
                                                            out BIGDeviceKindDB BIGDeviceKind)
        {
            List<BIGDeviceKindDB> ResultList;
            var ret = GetDeviceKindByWhereClause(ref Connection, " GATEWAY_KIND = " + ((int)GatewayKind) +
                                                         " AND GATEWAYDATAFORMAT LIKE '" +
                                                         Conversion.StrToSQL(DPT_GatewayDataFormat.Split(' ')[0]) + "%' AND IS_DEFAULT=1", out ResultList);
            if (ret)
            {
                BIGDeviceKind = ResultList[0];
                return ret;
            }
            BIGDeviceKind = null;
            return ret;
        }

        /// <summary>
        /// Opens its own connection for the same gateway-kind-limited default lookup as the ref
        /// overload above.
        /// </summary>
        public bool GetDeviceKindDefaultByDPTAndGatewayKind(string DPT_GatewayDataFormat, Enum.GatewayKind GatewayKind, out BIGDeviceKindDB BIGDeviceKind)
        {
            List<BIGDeviceKindDB> ResultList;
            bool ret = GetDeviceKindByWhereClause(" GATEWAY_KIND = " + ((int)GatewayKind) + " AND GATEWAYDATAFORMAT LIKE '" + Conversion.StrToSQL(DPT_GatewayDataFormat.Split(' ')[0]) + "%' AND IS_DEFAULT=1", out ResultList);
            if (ret)
            {
                BIGDeviceKind = ResultList[0];
                return ret;
            }
            BIGDeviceKind = null;
            return ret;
        }

        /// <summary>
        /// Returns the default kind that shares the exact GATEWAYDATAFORMAT of kind IDDeviceKind.
        /// The subquery uses IN with equality, not a prefix LIKE. The result can be that same kind
        /// if it is itself the default.
        /// </summary>
        public bool GetDeviceKindDefaultByIDDeviceKind(int IDDeviceKind, out BIGDeviceKindDB BIGDeviceKind)
        {
            List<BIGDeviceKindDB> ResultList;
            bool ret = GetDeviceKindByWhereClause(" GATEWAYDATAFORMAT IN (SELECT GATEWAYDATAFORMAT FROM DEVICE_KINDS WHERE ID=" + IDDeviceKind + ") AND IS_DEFAULT=1", out ResultList);
            if (ret)
            {
                BIGDeviceKind = ResultList[0];
                return ret;
            }
            BIGDeviceKind = null;
            return ret;
        }

        /// <summary>
        /// Adds a GATEWAY_KIND filter to the lookup above, so the default is searched only among
        /// kinds of that gateway kind.
        /// </summary>
        public bool GetDeviceKindDefaultByIDDeviceKindAndGatewayKind(int IDDeviceKind, Enum.GatewayKind GatewayKind, out BIGDeviceKindDB BIGDeviceKind)
        {
            List<BIGDeviceKindDB> ResultList;
            var ret = GetDeviceKindByWhereClause(" GATEWAY_KIND = " + ((int)GatewayKind) +
                                                         " AND GATEWAYDATAFORMAT IN (SELECT GATEWAYDATAFORMAT FROM DEVICE_KINDS WHERE ID=" + IDDeviceKind + ") AND IS_DEFAULT=1", out ResultList);

            if (ret)
            {
                BIGDeviceKind = ResultList[0];
                return ret;
            }
            BIGDeviceKind = null;
            return ret;
        }
        /// <summary>
        /// Returns the ID of the default kind whose format starts with the first space-separated
        /// token, or 0 when no value comes back, the value is not an integer, or an error is
        /// caught.
        /// </summary>
        public int GetIDDeviceKindByGatewayDataFormat(string DPT_GatewayDataFormat)
        {
            var toReturn = 0;
            try
            {
                // The scalar result comes back as a string and is parsed. A value that does not
                // parse fails TryParse and is reported as 0.
                if (!Int32.TryParse(GetScalarRequestValue("SELECT ID FROM DEVICE_KINDS WHERE GATEWAYDATAFORMAT LIKE '" +
                                                         Conversion.StrToSQL(DPT_GatewayDataFormat.Split(' ')[0]) +
                                                         "%' AND IS_DEFAULT=1;"), out toReturn))
                {
                    toReturn = 0;
                }
            }
            catch (Exception ex)
            {
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name,
                                 "GetIDDeviceKindByGatewayDataFormat", ex.Message);
                }
                toReturn = 0;
            }
            return toReturn;
        }

        /// <summary>
        /// Matches HILEVELDATAFORMAT exactly, not by prefix, among default kinds of one gateway
        /// kind. It returns 0 when nothing parses or an error is caught.
        /// </summary>
        public int GetDefaultIDDeviceKindByHiLevelDataFormat(Enum.GatewayKind GatewayKind, string HiLevelDataFormat)
        {
            var toReturn = 0;
            try
            {
                if (!Int32.TryParse(GetScalarRequestValue("SELECT ID FROM DEVICE_KINDS WHERE  GATEWAY_KIND=" + ((int)GatewayKind) + " AND HILEVELDATAFORMAT='" +
                                                         Conversion.StrToSQL(HiLevelDataFormat) +
                                                         "' AND IS_DEFAULT=1;"), out toReturn))
                {
                    toReturn = 0;
                }
            }
            catch (Exception ex)
            {
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name,
                                 "GetIDDeviceKindByGatewayDataFormat", ex.Message);
                }
                toReturn = 0;
            }
            return toReturn;
        }

        /// <summary>
        /// Tries to find a kind that matches the format prefix plus exact METHODS and STATES, and
        /// falls back to the default kind for the format. The fallback is also used when Methods or
        /// States is an empty string.
        /// </summary>
        public int GetIDDeviceKindByGatewayDataFormatMethodsAndStates(string DPT_GatewayDataFormat, string Methods, string States)
        {
            var toReturn = 1;
            var Connection = new SqlConnection();
            SqlCommand Command;
            SqlDataReader Reader = null;
            try
            {
                if (Methods != "" && States != "")
                {
                    Command = new SqlCommand();
                    Connection.ConnectionString = this._connectionString;
                    Command.Connection = Connection;
                    Command.CommandType = CommandType.Text;
                    Connection.Open();
                    // This condition is not limited to IS_DEFAULT, so when several rows match,
                    // whichever row the reader returns first is taken.
                    Command.CommandText = "SELECT ID FROM DEVICE_KINDS WHERE GATEWAYDATAFORMAT LIKE '" +
                                          Conversion.StrToSQL(DPT_GatewayDataFormat.Split(' ')[0]) + "%' ";
                    if (Methods != "")
                    {
                        Command.CommandText = Command.CommandText + "AND METHODS='" + Conversion.StrToSQL(Methods) + "' ";
                    }
                    if (States != "")
                    {
                        Command.CommandText = Command.CommandText + "AND STATES='" + Conversion.StrToSQL(States) + "'";
                    }
                    Reader = Command.ExecuteReader();
                    if (Reader.HasRows)
                    {
                        Reader.Read();
                        toReturn = Convert.ToInt32(Reader["ID"]);
                    }
                    else
                    {
                        // No exact methods/states match, so the default-by-format lookup decides,
                        // which can itself yield 0.
                        toReturn = GetIDDeviceKindByGatewayDataFormat(DPT_GatewayDataFormat);
                    }
                    Reader.Close();
                    Connection.Close();
                }
                else
                {
                    toReturn = GetIDDeviceKindByGatewayDataFormat(DPT_GatewayDataFormat);
                }
            }
            catch (Exception ex)
            {
                this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetIDDeviceKindByGatewayDataFormatMethodsAndStates", ex.Message);
                toReturn = 0;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }

            return toReturn;

        }

        /// <summary>
        /// Returns the GATEWAYDATAFORMAT text of one kind. A missing row makes ExecuteScalar return
        /// null, so ToString throws and the catch returns "Unknown". A NULL column value instead
        /// gives an empty string through DBNull.ToString.
        /// </summary>
        public string GetDeviceKindGatewayDataFormatByID(int IDDeviceKind)
        {
            var toReturn = "";
            var Connection = new SqlConnection();
            var Command = new SqlCommand();
            try
            {
                Connection.ConnectionString = this._connectionString;
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;

                Connection.Open();
                Command.CommandText = "SELECT GATEWAYDATAFORMAT FROM DEVICE_KINDS WHERE ID=" + IDDeviceKind + ";";

                toReturn = Command.ExecuteScalar().ToString();
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name,
                                 "GetIDDeviceKindByGatewayDataFormat", ex.Message);
                }
                toReturn = "Unknown";
            }
            finally
            {
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// Checks a comma-separated ID list and rebuilds it from parsed integers. Example: " 3, +7
        /// ,12" becomes "3,7,12". Null, an empty string, an empty item such as "3,,7", or any
        /// non-integer part makes it fail with Normalized left null. Duplicates are kept.
        /// </summary>
        private static bool TryNormalizeIDList(string IDList, out string Normalized)
        {
            Normalized = null;
            if (IDList == null)
                return false;
            var ids = new List<string>();
            foreach (var part in IDList.Split(','))
            {
                int id;
                if (!Int32.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                    return false;
                // Each value is written back from the parsed int with the invariant culture, so
                // the rebuilt list holds only digits, minus signs and commas.
                ids.Add(id.ToString(CultureInfo.InvariantCulture));
            }
            Normalized = string.Join(",", ids);
            return true;
        }

        /// <summary>
        /// For command buttons that use default images and whose state address belongs to one of
        /// the given kinds, copies the kind's normal, pressed and per-state image IDs into the
        /// button's properties.
        /// </summary>
        public bool PropagateModifiedImages(string IDDeviceKinds)
        {
            bool toReturn = true;
            string idList;
            // The normalized list is what gets placed into the IN clauses below, and the method
            // stops with false if any part fails to parse.
            if (!TryNormalizeIDList(IDDeviceKinds, out idList))
            {
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "PropagateModifiedImages", "Invalid device kind ID list");
                }
                return false;
            }
            List<BIGDeviceKindDB> ResultList;
            // The boolean result is not checked. If no kinds load, ResultList is empty, Find
            // returns null for every component, and nothing is updated.
            GetDeviceKindByWhereClause("ID IN (" + idList + ")", out ResultList);

            SqlConnection Connection = new SqlConnection();
            // A second connection is required because Reader keeps the first one busy while each
            // component's state images are read.
            SqlConnection Connection1 = new SqlConnection();
            SqlCommand Command = new SqlCommand();
            SqlCommand Command1 = new SqlCommand();
            SqlDataReader Reader = null;
            SqlDataReader Reader1 = null;
            try
            {
                // Joins each CommandButton with its AddressState, InstanceGUIDState and
                // DefaultImagesUsed property rows, then with the ADDRESSES row that has that
                // instance and address. Only buttons whose address has one of the listed kinds and
                // whose DefaultImagesUsed is '1' or 'TRUE' are kept.
                string query = "select distinct CUSTOM_INTERFACE_COMPONENTS.ID,CUSTOM_INTERFACE_COMPONENTS.NAME,  cicp_instanceguidCommand.value as instanceguid, cicp_addressCommand.VALUE as Address, cicp_usedefaultImages.Value as useDefaultImage, addresses.ID_DEVICE_KIND from  CUSTOM_INTERFACE_COMPONENTS inner join CUSTOM_INTERFACE_COMPONENTS_PROPERTIES as cicp_addressCommand on CUSTOM_INTERFACE_COMPONENTS.ID = cicp_addressCommand.ID_CUSTOMINTERFACE_COMPONENT inner join CUSTOM_INTERFACE_COMPONENTS_PROPERTIES as cicp_instanceguidCommand on CUSTOM_INTERFACE_COMPONENTS.ID = cicp_instanceguidCommand.ID_CUSTOMINTERFACE_COMPONENT inner join CUSTOM_INTERFACE_COMPONENTS_PROPERTIES as cicp_usedefaultImages on CUSTOM_INTERFACE_COMPONENTS.ID = cicp_usedefaultImages.ID_CUSTOMINTERFACE_COMPONENT inner join addresses on addresses.instanceguid = cicp_instanceguidCommand.value and addresses.ADDRESS = cicp_addressCommand.VALUE where ID_COMPONENT = (select id from GUI_COMPONENTS where code = 'CommandButton') and cicp_addressCommand.ID_COMPONENT_PROPERTY = (select id from[GUI_COMPONENTS_PROPERTIES] where ID_PROPERTY = (select id from GUI_PROPERTIES where code = 'AddressState') and id_component = (select id from GUI_COMPONENTS where code = 'CommandButton') ) AND cicp_instanceguidCommand.ID_COMPONENT_PROPERTY = (select id from[GUI_COMPONENTS_PROPERTIES] where ID_PROPERTY = (select id from GUI_PROPERTIES where code = 'InstanceGUIDState') and id_component = (select id from GUI_COMPONENTS where code = 'CommandButton') ) and cicp_usedefaultImages.ID_COMPONENT_PROPERTY = (select id from[GUI_COMPONENTS_PROPERTIES] where ID_PROPERTY = (select id from GUI_PROPERTIES where code = 'DefaultImagesUsed') and id_component = (select id from GUI_COMPONENTS where code = 'CommandButton') ) and addresses.ID_DEVICE_KIND in (" + idList + ") and (cicp_usedefaultImages.Value = '1' or cicp_usedefaultImages.Value = 'TRUE')";
                Connection.ConnectionString = this._connectionString;
                Connection1.ConnectionString = this._connectionString;
                Command.Connection = Connection;
                Command1.Connection = Connection1;
                Command.CommandType = CommandType.Text;
                Command1.CommandType = CommandType.Text;
                Connection.Open();
                Command.CommandText = query;
                Reader = Command.ExecuteReader();
                Connection1.Open();

                if (Reader.HasRows)
                {
                    int deviceKindID = 0;
                    while (Reader.Read())
                    {
                        deviceKindID = Convert.ToInt32(Reader["ID_DEVICE_KIND"].ToString());
                        this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "PropagateModifiedImages: component  " + Convert.ToInt32(Reader["ID"].ToString()) + " with device kind " + deviceKindID);
                        // The kind comes from the list loaded before the loop. A row whose kind is
                        // missing from that list is skipped.
                        BIGDeviceKindDB temp = ResultList.Find(dk => dk.ID == deviceKindID);
                        if (temp != null)
                        {
                            temp.UserLanguage = "it";
                            string states = temp.States;
                            this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "PropagateModifiedImages: updated normal with id " + temp.IDImageOff);
                            // Writes the kind's IDImageOff into the button's NormalImage property.
                            // The next statement does the same for PressedImage with
                            // IDImagePressed.
                            this.ExecuteNonQueryRequest("update CUSTOM_INTERFACE_COMPONENTS_PROPERTIES set CUSTOM_INTERFACE_COMPONENTS_PROPERTIES.value = '" + Convert.ToString(temp.IDImageOff) + "' from CUSTOM_INTERFACE_COMPONENTS_PROPERTIES  where CUSTOM_INTERFACE_COMPONENTS_PROPERTIES.ID_COMPONENT_PROPERTY = (select id from[GUI_COMPONENTS_PROPERTIES] where ID_PROPERTY = (select id from GUI_PROPERTIES where code = 'NormalImage') and id_component = (select id from GUI_COMPONENTS where code = 'CommandButton') )  and CUSTOM_INTERFACE_COMPONENTS_PROPERTIES.ID_CUSTOMINTERFACE_COMPONENT = " + Convert.ToInt32(Reader["ID"].ToString()), 30);
                            this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "PropagateModifiedImages: updated pressed with id " + temp.IDImagePressed);
                            this.ExecuteNonQueryRequest("update CUSTOM_INTERFACE_COMPONENTS_PROPERTIES set CUSTOM_INTERFACE_COMPONENTS_PROPERTIES.value = '" + Convert.ToString(temp.IDImagePressed) + "' from CUSTOM_INTERFACE_COMPONENTS_PROPERTIES  where CUSTOM_INTERFACE_COMPONENTS_PROPERTIES.ID_COMPONENT_PROPERTY = (select id from[GUI_COMPONENTS_PROPERTIES] where ID_PROPERTY = (select id from GUI_PROPERTIES where code = 'PressedImage') and id_component = (select id from GUI_COMPONENTS where code = 'CommandButton') )  and CUSTOM_INTERFACE_COMPONENTS_PROPERTIES.ID_CUSTOMINTERFACE_COMPONENT = " + Convert.ToInt32(Reader["ID"].ToString()), 30);

                            //Check state combinations...
                            this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "PropagateModifiedImages: updated states images...");
                            // Reads the state-image rows of components whose
                            // ID_CUSTOMINTERFACE_COMPONENT is this button's ID, together with the
                            // image name and format.
                            Command1.CommandText = "SELECT[CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES].*,[NAME],[IMAGES].FORMAT FROM [CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES] LEFT OUTER JOIN [IMAGES] ON [IMAGES].ID=[CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES].[ID_IMAGE] WHERE ID_CUSTOMINTERFACE_COMPONENT IN (SELECT ID FROM CUSTOM_INTERFACE_COMPONENTS WHERE [ID_CUSTOMINTERFACE_COMPONENT]=" + Convert.ToInt32(Reader["ID"].ToString()) + "); ";
                            Reader1 = Command1.ExecuteReader();
                            if (Reader1.HasRows)
                            {
                                while (Reader1.Read())
                                {
                                    BIGComponentGUIStateImageDB CompData = new BIGComponentGUIStateImageDB(ref Reader1, ref this._bigLogger, this._connectionString, true);
                                    // A state image gets the kind's image for each state whose
                                    // StateValue equals its Value. State images with no matching
                                    // value keep their current image.
                                    for (int i = 0; i < temp.StatesCount; i++)
                                    {
                                        if (temp.State(i).StateValue == CompData.Value)
                                        {
                                            this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "PropagateModifiedImages: updated states images " + CompData.ID + " with value " + CompData.Value + " with id " + temp.State(i).IdStateImage);
                                            CompData.IdCustominterfaceComponent = Convert.ToInt32(Reader["ID"].ToString());
                                            CompData.IdImage = Convert.ToInt32(temp.State(i).IdStateImage);
                                            // Each matched state image is saved with "import" as
                                            // the user name after its component and image IDs are
                                            // set.
                                            CompData.SaveChanges("import");
                                        }
                                    }
                                }
                            }
                            // Reader1 is closed before the next component row, because Command1
                            // reuses Connection1 for the next reader.
                            Reader1.Close();
                        }
                    }
                    // Stays true even if no component's kind was found in ResultList. Finding no
                    // components at all also returns true, since the initial value is kept.
                    toReturn = true;
                }
                else
                {
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "PropagateModifiedImages: no component with device kinds " + idList);
                }

                Reader.Close();
                Connection.Close();
                Connection1.Close();

            }
            catch (Exception ex)
            {
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "PropagateModifiedImages", ex.Message);
                }
                // Any exception makes the result false. Images already saved for earlier
                // components keep their new values, because each update has already run.
                toReturn = false;
            }
            finally
            {
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
                if (Connection1 != null && Connection1.State != ConnectionState.Closed)
                    Connection1.Close();
            }
            return toReturn;
        }
    }
}
