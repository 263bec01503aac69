/*
 * Seeds default device kinds and events for Assa Abloy and Salto, reusing the caller's open
 * connection after refreshing the known-device list.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using BIG.Shared.Classes;
using Microsoft.Win32;
using PhoneNumbers;
using Color = System.Drawing.Color;
using DataTable = System.Data.DataTable;
using Directory = System.IO.Directory;
using File = System.IO.File;
using FileMode = System.IO.FileMode;
using Path = System.IO.Path;

namespace BIG.Database
{
    public partial class UpdateDB
    {
        #region insert default new column
        void InsertDefaultValues(ref SqlConnection Connection)
        {
            try
            {
                // Forces a reload so any cached known-device list is refreshed before the vendor
                // steps below run.
                _bigQuery.LoadKnownDevice(ref Connection, ForceReload: true, DuringUpdateDB: false);
                // For each vendor, device kinds are generated before its events are inserted.
                GenerateAssaAbloyMelvetoDeviceDeviceKind(ref Connection);
                InsertDefaultAssaAbloyEvents(ref Connection);
                GenerateSaltoMelvetoDeviceDeviceKind(ref Connection);
                InsertDefaultSaltoEvents(ref Connection);
            }
            catch (Exception e)
            {
                // An exception skips the remaining steps and is only logged, never rethrown;
                // without a logger it is silently swallowed.
                if (_logger != null)
                    _logger.LogException(e, this.GetType().Name,
                        MethodBase.GetCurrentMethod()?.Name, null);
            }
        }
        #endregion
    }
}
