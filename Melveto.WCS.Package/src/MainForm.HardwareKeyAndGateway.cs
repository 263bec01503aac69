/*
 * Handles card-programmer gateway events, periodic hardware-key licence checks, client seat
 * registration in CLIENT_CONNECTIONS, and a few view setups for the main form. Gateway callbacks
 * update the status icons and CISA state, push key settings read from the SETTINGS table when the
 * gateway connects, and pass card UIDs from the programmer to CardInserted. A System.Timers timer
 * drives CheckHardwareKey. That method verifies the key through HardwareKeysCicle, copies the
 * licence values into Globals, can compare the database software type with the key, and then
 * registers or refreshes this client's connection row. HardwareKeyNotPresent and ClientNotAccepted
 * use Invoke to move onto the UI thread, since the timer path can call them from another thread.
 */
using BIG;
using BIG.Database.Classes;
using BIG.Gateways.Classes;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraNavBar;
using DevExpress.XtraScheduler;
using MultiLang;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Melveto.Classes.SentinelHardwarekey;
using WCS.Properties;
using Melveto.WCSComponents;
using BIG.Static.Enum;


namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        /// <summary>
        /// Reuses the shared grid group and its buttons for the alarm archive: the write-card
        /// button becomes an export button and the back-to-detail button opens the alarm detail.
        /// The delete button's Tag records which archive its rows belong to.
        /// </summary>
        private void btnNotActiveAlarmMessageList_Click(object sender, EventArgs e)
        {
            try
            {
                // Icons are loaded from the Icons folder under the startup path, so a missing file
                // throws and the catch below only logs it. Any settings already applied before
                // that point stay applied.
                grpGrid.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Alarmhistory.png"));
                grpGrid.Text = MultiLang.ml.ml_string(582, "Archivio Allarmi");
                grpGrid.Visible = true;
                btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(583, "Esporta Lista");
                btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Export_List.png"));
                btnNewCustomerWriteCard.Enabled = true;
                btnBacktoStaffDetail.Visible = true;
                btnBacktoStaffDetail.Enabled = true;
                btnBacktoStaffDetail.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Details_alarm.png"));
                btnBacktoStaffDetail.Text = MultiLang.ml.ml_string(575, "Dettaglio Allarme");
                btnPrintList.Visible = false;
                // Grid settings are loaded before the data. The visibility checks at the end read
                // the row count of the table filled by LoadNotActiveAlarmMessageList, so both
                // loads must run first.
                this.LoadSettingsgrdNotActiveAlarmMessageList();
                this.LoadNotActiveAlarmMessageList();
                btnDeleteSelectedArchivedRows.Tag = ArchivedRowsToRemove.Alarm;
                btnDeleteSelectedArchivedRows.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Cancel_Alarm.png"));
                // The delete button starts disabled even when there are rows; only its visibility
                // depends on the row count.
                btnDeleteSelectedArchivedRows.Enabled = false;
                // Export and delete are shown only when the archive table has at least one row.
                // With zero rows both stay hidden.
                btnNewCustomerWriteCard.Visible = _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Rows.Count > 0;
                btnDeleteSelectedArchivedRows.Visible = _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Rows.Count > 0;
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }
        }

        /// <summary>
        /// Gateway client errors are received here and no action is taken on them.
        /// </summary>
        private void CPGateway_GatewayClientError(object Sender, int ErrorCode, string ErrorDescription)
        {
        }

        /// <summary>
        /// Receives data messages from the card-programmer gateway. Only the AC_CARDDATA address is
        /// handled; messages on any other address are ignored.
        /// </summary>
        private void CPGateway_GatewayClientDataMessage(object Sender, long MessageID, string InstanceGUID, string Address, string TechValue, string Value, string HiLevelDataFormat, BIG.Static.Enum.Priority Priority, BIG.Static.Enum.UpdateCase UpdateCase, DateTime TimeStamp, string SourceClientInstanceGUID)
        {
            try
            {
                if (Address == "AC_CARDDATA")
                {
                    // SplitCardDataWCP breaks the card value into command, UID, card type and read
                    // status. Only the UID is passed on below.
                    BIG.Static.AccessControl.SplitCardDataWCP(Value, out int Command, out ulong CardUID, out BIG.Static.Enum.CardType CardType, out DateTime ReadStatus);
                    // A card read is forwarded only when the customer/staff group is hidden.
                    if (!grpCustomerStaff.Visible)
                    {
                        // The read is also dropped when the grid group is visible and showing the
                        // customer check-in view. The read goes through when the grid is hidden,
                        // or when it is visible with any other view.
                        if (!grpGrid.Visible || (grpGrid.Visible && this.grdGeneralGridControl.MainView != this.grdCustomerCheckInGridView))
                        {
                            CardInserted(CardUID);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }
        }

        /// <summary>
        /// Runs when the card-programmer gateway connection goes up or down. On connect it reloads
        /// the CISA shared parameters and then makes three writes in order: AC_KEYA, AC_CISA_ACTIVE
        /// and AC_CISA_KEYS_AB. On disconnect it sets the disconnected icon and marks the CISA
        /// daemon as not running.
        /// </summary>
        private void CPGateway_OnGatewayClientConnectionStatusChange(BIGGatewayClient Sender, bool ConnectionStatus)
        {
            try
            {
                if (ConnectionStatus)
                {
                    // Card Programmer Gateway connection active!
                    this.LoadCISASharedParameters();
                    // The connecting icon is shown here. The connected icon is set only later,
                    // when info code 3001 arrives in CPGateway_OnGatewayClientInfoMessage.
                    this.SetWCPCardProgrammerGatewayStatus(Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\SB_Cardreader_connecting.png")), 22);
                    long MessageID;
                    string WriteValue = "";
                    // AC_KEYA is built from three SETTINGS integers, each formatted by
                    // IntToHexString with width 4 and joined in upper, mid, lower order.
                    // Reordering these lines changes the value written to the gateway.
                    WriteValue = BIG.Static.Conversion.IntToHexString(BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CardAccessControlUpperKeyA", "VALUE", 0x0000AAAA, true), 4);
                    WriteValue = WriteValue + BIG.Static.Conversion.IntToHexString(BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CardAccessControlMidKeyA", "VALUE", 0x0000AAAA, true), 4);
                    WriteValue = WriteValue + BIG.Static.Conversion.IntToHexString(BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CardAccessControlLowerKeyA", "VALUE", 0x0000AAAA, true), 4);
                    // WriteWaiting returns a task, and .Result blocks this handler until that
                    // write completes, so the three writes run one after another. A failed write
                    // is only logged, and the next write is still attempted.
                    if (!Globals.CardProgrammerGateway.WriteWaiting(out MessageID, "", "AC_KEYA", WriteValue, BIG.Static.Enum.Priority.PrioritySystem, BIG.Static.Enum.WriteCase.Write, "").Result)
                    {
                        Globals.BigLogger.LogWarning("Unable to write CARDPROGRAMMER_AC_KEYA!!!", null, null);
                    }
                    else
                    {
                        Globals.BigLogger.LogAlways("Write CARDPROGRAMMER_AC_KEYA success, card programmer TCP connected!", null, null);
                    }
                    // Sends the CISA interface flag as its ToString text, taken from the Globals
                    // value at the moment the connection comes up.
                    if (!Globals.CardProgrammerGateway.WriteWaiting(out MessageID, "", "AC_CISA_ACTIVE", Globals.CISA_AccessControlInterfaceActive.ToString(), BIG.Static.Enum.Priority.PrioritySystem, BIG.Static.Enum.WriteCase.Write, "").Result)
                    {
                        Globals.BigLogger.LogWarning("Unable to write CARDPROGRAMMER_AC_CISA_ACTIVE!!!", null, null);
                    }
                    else
                    {
                        Globals.BigLogger.LogAlways("Write CARDPROGRAMMER_AC_CISA_ACTIVE success, card programmer TCP connected!", null, null);
                    }
                    // WriteValue is reset so the CISA key string does not carry over the AC_KEYA
                    // text built above.
                    WriteValue = "";
                    // The CISA key value joins six settings in this order: upper, mid and lower
                    // for key A, then upper, middle and lower for key B. Each one goes through the
                    // same width-4 hex formatting as AC_KEYA.
                    WriteValue = BIG.Static.Conversion.IntToHexString(BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlUpperKeyA", "VALUE", 0x0000FFFF, true), 4);
                    WriteValue = WriteValue + BIG.Static.Conversion.IntToHexString(BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlMidKeyA", "VALUE", 0x0000FFFF, true), 4);
                    WriteValue = WriteValue + BIG.Static.Conversion.IntToHexString(BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlLowerKeyA", "VALUE", 0x0000FFFF, true), 4);
                    WriteValue = WriteValue + BIG.Static.Conversion.IntToHexString(BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlUpperKeyB", "VALUE", 0x0000FFFF, true), 4);
                    WriteValue = WriteValue + BIG.Static.Conversion.IntToHexString(BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlMiddleKeyB", "VALUE", 0x0000FFFF, true), 4);
                    WriteValue = WriteValue + BIG.Static.Conversion.IntToHexString(BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlLowerKeyB", "VALUE", 0x0000FFFF, true), 4);
                    if (!Globals.CardProgrammerGateway.WriteWaiting(out MessageID, "", "AC_CISA_KEYS_AB", WriteValue, BIG.Static.Enum.Priority.PrioritySystem, BIG.Static.Enum.WriteCase.Write, "").Result)
                    {
                        Globals.BigLogger.LogWarning("Unable to write CARDPROGRAMMER_AC_CISA_KEYS_AB!!!", null, null);
                    }
                    else
                    {
                        Globals.BigLogger.LogAlways("Write CARDPROGRAMMER_AC_CISA_KEYS_AB success, card programmer TCP connected!", null, null);
                    }
                }
                else
                {
                    Globals.BigLogger.LogAlways("Card Programmer Gateway Disconnected", null, null);
                    this.SetWCPCardProgrammerGatewayStatus(Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\SB_Cardreader_disconnected.png")), 23);
                    this.SetCISADeamonStatus(CISADeamonStatus.DeamonNotRunnig);
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }
        }

        /// <summary>
        /// Handles write confirmations. It acts only on parameter text containing CURRENT_CARD_UID
        /// and only while a card write is pending in CurrentCardToWrite.
        /// </summary>
        private void CPGateway_GatewayClientConfirmationMessage(object Sender, long MessageID, string InstanceGUID, string Result, int ErrorCode, string ErrorDescription, string Parameters)
        {
            if (Parameters.Contains("CURRENT_CARD_UID"))
            {
                if (CurrentCardToWrite != null)
                {
                    // Updating and saving the pending card happens under
                    // Globals.lockObjectWriteCard, so the save is serialised with other code that
                    // takes the same lock.
                    lock (Globals.lockObjectWriteCard)
                    {
                        // The ParametersRoot wrapper tags are removed and the rest is split on
                        // ':'. The UID is element 1, the text between the first and second colon.
                        // For example, "CURRENT_CARD_UID:04A1B2" gives "04A1B2".
                        Parameters = Parameters.Replace("<ParametersRoot>", "").Replace("</ParametersRoot>", "");
                        string[] Params = Parameters.Split(':');
                        CurrentCardToWrite.CardUID = Params[1];
                        CurrentCardToWrite.SaveChanges("cpEventManager");
                        Globals.BigLogger.Log(1, "CPGateway_OnGatewayClientConnectionStatusChange saved card");
                    }
                }
            }
        }

        /// <summary>
        /// Maps gateway info codes to status updates. Codes 3000 and 3001 set the programmer icon,
        /// and codes 3200–3202 set the CISA daemon or encoder state. Any other code is ignored.
        /// </summary>
        private void CPGateway_OnGatewayClientInfoMessage(object Sender, long MessageID, string InstanceGUID, int InfoCode, BIG.Static.Enum.InfoLevel InfoLevel, string InfoDescription, string InfoParameters, bool SpontaneousEmission)
        {
            switch (InfoCode)
            {
                case 3000:
                    this.SetWCPCardProgrammerGatewayStatus(Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\SB_Cardreader_connecting.png")), 22);
                    break;

                case 3001:
                    this.SetWCPCardProgrammerGatewayStatus(Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\SB_Cardreader_connected.png")), 21);
                    break;

                case 3200:
                    this.SetCISADeamonStatus(CISADeamonStatus.DeamonNotRunnig);
                    break;

                case 3201:
                    this.SetCISADeamonStatus(CISADeamonStatus.DeamonRunning);
                    break;

                case 3202:
                    try
                    {
                        // Any description other than an empty one or the plain connection-ok text
                        // is treated as an encoder timestamp in yyyy-MM-dd HH:mm:ss form, parsed
                        // with the invariant culture.
                        if (InfoDescription != "" && InfoDescription != "CISA Encoder connection ok")
                        {
                            // The stored delta is local time minus the encoder timestamp, in whole
                            // seconds, rounded. A timestamp 2.6 seconds behind the local clock
                            // gives 3, and one ahead of it gives a negative value. If parsing
                            // fails, the empty catch keeps the previous delta.
                            _cisaEncoderTimestampDeltaSeconds = Convert.ToInt32(Math.Round((DateTime.Now - DateTime.ParseExact(InfoDescription, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)).TotalSeconds, 0));
                        }
                    }
                    catch
                    {
                    }
                    // The encoder is marked connected whether or not the timestamp was parsed.
                    this.SetCISADeamonStatus(CISADeamonStatus.EncoderConnected);
                    break;
            }
        }

        /// <summary>
        /// Any unformatted message from the gateway is handled the same way as a disconnect: the
        /// disconnected icon is shown and the CISA daemon is marked not running.
        /// </summary>
        private void CPGateway_OnGatewayClientUnformattedMessage(BIGGatewayClient Sender, string UnformattedMessage)
        {
            this.SetWCPCardProgrammerGatewayStatus(Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\SB_Cardreader_disconnected.png")), 23);
            this.SetCISADeamonStatus(CISADeamonStatus.DeamonNotRunnig);
        }

        /// <summary>
        /// The timer is stopped before the check so that ticks cannot overlap while
        /// CheckHardwareKey runs, including while it shows dialogs. CheckHardwareKey restarts the
        /// timer. When Globals.CanElapsTimer is false, this tick does nothing and the timer keeps
        /// running.
        /// </summary>
        private void TimerControlHardwareKeys_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (Globals.CanElapsTimer)
                {
                    _timerControlHardwareKeys.Stop();
                    Globals.BigLogger.Log(99, "CheckHardwareKey start...");
                    this.CheckHardwareKey();
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }
        }

        #region Hardware key
        /// <summary>
        /// Runs one licence cycle. While a restore is in progress it does nothing, and because the
        /// tick handler has already stopped the timer, the timer is not restarted until a later
        /// call finds no restore running. After the key check, a client on a Hotel licence reloads
        /// the hotel version from SETTINGS, and then the connection seat is registered or
        /// refreshed.
        /// </summary>
        private void CheckHardwareKey()
        {
            try
            {
                if (!restoreInProgress)
                {
                    HardwareKeysCicle();
                    // The timer is restarted only after HardwareKeysCicle returns. Any dialog that
                    // cycle opens therefore blocks the next check.
                    _timerControlHardwareKeys.Start();
                    if (Globals.IsClient && Globals.KeyLicence_Type == Licence_TypeVersion.Hotel)
                    {
                        Globals.KeyLicence_Hotel = (Licence_HotelVersion)BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "HotelVersion", "VALUE", (int)Licence_HotelVersion.Unknown, true);
                    }
                    ClientAccepted();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the missing-key dialog and keeps checking the key until it verifies or the user
        /// declines. Declining logs the user out and closes the form; success copies the licence
        /// values into Globals. When called off the UI thread it re-invokes itself through Invoke
        /// and returns false from the outer call.
        /// </summary>
        private bool HardwareKeyNotPresent(bool IgnoreCheckClientServerCompatibility = false)
        {
            if (this != null)
            {
                if (this.InvokeRequired)
                {
                    HardwareKeyNotPresentDelegate del = new HardwareKeyNotPresentDelegate(HardwareKeyNotPresent);
                    this.Invoke(del, new object[] { IgnoreCheckClientServerCompatibility });
                }
                else
                {
                    bool retVal = false;

                    Globals.BigLogger.Log(99, "KO - " + Globals.KeyLicence_Type.ToString() + " " + Globals.KeyLicence_Hotel.ToString() + " " + Globals.IsClient.ToString());
                    bool ExitApp = false;
                    // The form is disabled while the dialog is up and re-enabled only on the
                    // success path below.
                    this.Enabled = false;
                    AbortSplashScreen();
                    CheckInOut hkForm = new CheckInOut(CheckInOutDefaultFormType.MissingHardwareKey, "")
                    {
                        RefreshCultureInfo = true
                    };
                    hkForm.ShowDialog();
                    if (!hkForm.ConfirmationResult)
                    {
                        ExitApp = true;
                    }
                    hkForm.Close();
                    hkForm.Dispose();

                    // These defaults are overwritten by VerifyHardwareKeysState through its out
                    // parameters before any of them is copied into Globals.
                    Licence_TypeVersion licenceType = Licence_TypeVersion.Office;
                    Licence_HotelVersion licenceHotel = Licence_HotelVersion.Unknown;
                    bool isClient = false;
                    uint maxGroupAddresses = 1;
                    uint maxRooms = 1;
                    string softwareCode = "";
                    uint keySerialNumber = 0;
                    bool majorFeatureVerified = false;
                    byte[] keyInfoValues = null;
                    // The first dialog is shown before any re-check. After that, each loop pass
                    // verifies the key again and shows the dialog only while verification fails.
                    // Declining at any point sets ExitApp and ends the loop.
                    while ((ExitApp == false) && !Globals.HardwareKeyUtils.VerifyHardwareKeysState(Application.ProductVersion, out licenceType, out licenceHotel, out isClient, out majorFeatureVerified, out maxGroupAddresses, out maxRooms, out softwareCode, out keySerialNumber, out keyInfoValues))
                    {
                        AbortSplashScreen();
                        CheckInOut hkForm1 = new CheckInOut(CheckInOutDefaultFormType.MissingHardwareKey, "")
                        {
                            RefreshCultureInfo = true
                        };
                        hkForm1.ShowDialog();
                        if (!hkForm1.ConfirmationResult)
                        {
                            ExitApp = true;
                        }
                        hkForm1.Close();
                        hkForm1.Dispose();
                    }
                    if (ExitApp)
                    {
                        // The server session is logged out before closing, and only if a user is
                        // logged in.
                        if (Globals.BIGSrv3.IsUserLogged)
                        {
                            Globals.BIGSrv3.Logout();
                        }
                        try
                        {
                            this.Close();
                        }
                        catch
                        {
                        }
                        retVal = false;
                    }
                    else
                    {
                        this.Enabled = true;

                        // On success the verified licence type, hotel version, client flag,
                        // limits, software code and serial number replace the previous Globals
                        // values.
                        Globals.KeyLicence_Type = licenceType;
                        Globals.KeyLicence_Hotel = licenceHotel;
                        Globals.IsClient = isClient;
                        Globals.KeyLicence_MajorFeatureVerified = majorFeatureVerified;
                        Globals.KeyLicence_MaxConnections = maxGroupAddresses;
                        Globals.KeyLicence_MaxRooms = maxRooms;
                        Globals.KeyLicence_SoftwareCode = softwareCode;
                        Globals.KeyLicence_SerialNumber = keySerialNumber;

                        Globals.BigLogger.Log(1, "CheckClientServerCompatibility PRE BY if (Globals.KeyLicence_MajorFeatureVerified)");
                        // The client/server software-type check runs only when the key reports the
                        // major feature as verified; otherwise success needs no further check.
                        // Passing true skips the check even when the feature is verified.
                        if (Globals.KeyLicence_MajorFeatureVerified)
                        {
                            //Controllo per allineare la relase dei singoli pacchetti i client alla stessa del Server
                            if (IgnoreCheckClientServerCompatibility || CheckClientServerCompatibility())
                            {
                                retVal = true;
                            }
                        }
                        else
                        {
                            retVal = true;
                        }
                    }
                    return retVal;
                }
            }
            return false;
        }

        /// <summary>
        /// Verifies the hardware key once. If verification fails it hands over to
        /// HardwareKeyNotPresent with the compatibility check skipped. If it passes, it copies the
        /// licence values into Globals and can run CheckClientServerCompatibility. Any exception is
        /// logged and yields false.
        /// </summary>
        private bool HardwareKeysCicle(bool IgnoreCheckClientServerCompatibility = false)
        {
            bool retVal = false;
            try
            {
                Licence_TypeVersion licenceType = Licence_TypeVersion.Office;
                Licence_HotelVersion licenceHotel = Licence_HotelVersion.Unknown;
                bool isClient = false;
                uint maxGroupAddresses = 1;
                uint maxRooms = 1;
                string softwareCode = "";
                uint keySerialNumber = 0;
                bool majorFeatureVerified = false;
                byte[] keyInfoValues = null;
                if (!Globals.HardwareKeyUtils.VerifyHardwareKeysState(Application.ProductVersion, out licenceType, out licenceHotel, out isClient, out majorFeatureVerified, out maxGroupAddresses, out maxRooms, out softwareCode, out keySerialNumber, out keyInfoValues))
                {
                    // The result comes from HardwareKeyNotPresent, which returns false when the
                    // user exits or when the call was marshalled to the UI thread.
                    retVal = this.HardwareKeyNotPresent(true);
                }
                else
                {
                    Globals.KeyLicence_Type = licenceType;
                    Globals.KeyLicence_Hotel = licenceHotel;
                    Globals.IsClient = isClient;
                    Globals.KeyLicence_MajorFeatureVerified = majorFeatureVerified;
                    Globals.KeyLicence_MaxConnections = maxGroupAddresses;
                    Globals.KeyLicence_MaxRooms = maxRooms;
                    Globals.KeyLicence_SoftwareCode = softwareCode;
                    Globals.KeyLicence_SerialNumber = keySerialNumber;

                    Globals.BigLogger.Log(99, "HardwareKeysCicle OK - Type version=" + Globals.KeyLicence_Type.ToString() + ", Hotel version=" + Globals.KeyLicence_Hotel.ToString() + ", IsClient=" + Globals.IsClient.ToString());
                    if (Globals.KeyLicence_MajorFeatureVerified)
                    {
                        //Controllo per allineare la relase dei singoli pacchetti i client alla stessa del Server
                        if (IgnoreCheckClientServerCompatibility || CheckClientServerCompatibility())
                        {
                            retVal = true;
                        }
                    }
                    else
                    {
                        retVal = true;
                    }
                }
                // The CISA settings button image is refreshed after both the failure path and the
                // success path, but not when an exception was thrown.
                SetButtonCISASettingsImage();
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// For clients, compares the SoftwareType stored in SETTINGS with the licence type from the
        /// key. Non-clients pass straight away. On a mismatch it keeps showing the wrong-key dialog
        /// until the setting matches or the user declines. Declining logs out, closes the form and
        /// returns false.
        /// </summary>
        private bool CheckClientServerCompatibility()
        {
            bool retVal;

            try
            {
                Globals.BigLogger.Log(1, "CheckClientServerCompatibility ..." + "" + "Globals.IsClient " + Globals.IsClient.ToString());
                Globals.BigLogger.Log(1, "CheckClientServerCompatibility ..." + "" + "Globals.bigquery is null " + (Globals.BigQuery == null).ToString());

                if (Globals.IsClient)
                {
                    // The setting is read as an int and cast to the licence enum. The value 0
                    // passed in this call is given as an argument here and is not checked against
                    // the enum's members.
                    Licence_TypeVersion sft = (Licence_TypeVersion)BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "SoftwareType", "VALUE", 0, true);
                    Globals.BigLogger.Log(1, "CheckClientServerCompatibility TypeVersion: " + sft.ToString());

                    if (sft == Licence_TypeVersion.Office)
                    {
                        string message = string.Empty;
                        // For the Office type, the database connection is tested first. If the
                        // test fails, the alarm, hardware-key and event-refresh timers are
                        // stopped, the status shows disconnected, and the error dialog displays
                        // the message returned by the test. Confirming that dialog closes the
                        // form.
                        if (!BIG.Static.ConnectionString.CheckDBConnection(Globals.BigQuery.ConnectionString, out message))
                        {
                            _timerControlAlarmActive.Stop();
                            _timerControlHardwareKeys.Stop();
                            _timerRefreshEventsList.Stop();
                            this.SetDatabaseConnectionStatus(false);

                            CheckInOut dbCheckForm = new CheckInOut(CheckInOutDefaultFormType.ErrorDBDisconnected, message);
                            dbCheckForm.ShowDialog();
                            if (dbCheckForm.ConfirmationResult)
                            {
                                this.Close();
                            }
                            dbCheckForm.Close();
                            dbCheckForm.Dispose();
                        }
                    }

                    Globals.BigLogger.Log(1, "CheckClientServerCompatibility Globals.KeyLicence_Type: " + Globals.KeyLicence_Type.ToString());
                    if (Globals.KeyLicence_Type == sft)
                    {
                        retVal = true;
                    }
                    else
                    {
                        bool ExitApp = false;
                        this.Enabled = false;
                        AbortSplashScreen();
                        CheckInOut hkForm = new CheckInOut(CheckInOutDefaultFormType.ErrorWrongHardwareKey, "");
                        hkForm.ShowDialog();
                        if (!hkForm.ConfirmationResult)
                        {
                            ExitApp = true;
                        }
                        hkForm.Close();
                        hkForm.Dispose();
                        // Each pass re-reads SoftwareType from the database and compares it with
                        // the key type as an int. The dialog repeats until the two match or the
                        // user declines.
                        while ((ExitApp == false) && (BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "SoftwareType", "VALUE", 0, true) != (int)Globals.KeyLicence_Type))
                        {
                            AbortSplashScreen();
                            CheckInOut hkForm1 = new CheckInOut(CheckInOutDefaultFormType.ErrorWrongHardwareKey, "");
                            hkForm1.ShowDialog();
                            if (!hkForm1.ConfirmationResult)
                            {
                                ExitApp = true;
                            }
                            hkForm1.Close();
                            hkForm1.Dispose();
                        }
                        if (ExitApp)
                        {
                            if (Globals.BIGSrv3.IsUserLogged)
                            {
                                Globals.BIGSrv3.Logout();
                            }
                            try
                            {
                                this.Close();
                            }
                            catch
                            {
                            }
                            retVal = false;
                        }
                        else
                        {
                            this.Enabled = true;
                            retVal = true;
                        }
                    }
                }
                else
                {
                    retVal = true;
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Deletes the CLIENT_CONNECTIONS row for the serial number cached in _hkSerialNumber,
        /// which ClientAccepted stores after registering or finding this client's row. Errors are
        /// logged, and the finally block closes the connection if it is still open.
        /// </summary>
        private void RemoveClientConnection()
        {
            SqlConnection cn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader dr = null;

            cn.ConnectionString = Globals.BigQuery.ConnectionString;
            cmd = new SqlCommand();
            cmd.Connection = cn;
            cmd.CommandType = System.Data.CommandType.Text;

            try
            {
                cn.Open();
                cmd.CommandText = "DELETE FROM CLIENT_CONNECTIONS WHERE KEYSERIALNUMBER=@KEYSERIALNUMBER";
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@KEYSERIALNUMBER", (long)_hkSerialNumber);
                cmd.ExecuteNonQuery();
                cn.Close();
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }

                if ((cn != null) && (cn.State != System.Data.ConnectionState.Closed))
                {
                    cn.Close();
                }
            }
        }

        /// <summary>
        /// Counts defined rooms in ENVIRONMENT, excluding common and technical areas, and compares
        /// the count with the licensed maximum. For example, 12 rooms against a maximum of 10
        /// returns false with DefinedRooms = 12, while exactly 10 is accepted.
        /// </summary>
        public bool MaxRoomAccepted(out int DefinedRooms)
        {
            // On a client, or when the current plant is not the default one, the room limit is
            // reloaded from the MaxRooms setting and stored in Globals. Otherwise the value from
            // the hardware key is kept.
            if (Globals.IsClient || !PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].IsDefault)
            {
                Globals.KeyLicence_MaxRooms = (uint)BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "MaxRooms", "VALUE", 0, true);
            }
            string cmdStr = "SELECT COUNT(*) FROM ENVIRONMENT WHERE [TYPE_ENVIRONMENT] NOT IN (" + ((int)EnvironmentType.CommonArea).ToString() + "," + ((int)EnvironmentType.TechnicalArea).ToString() + ")";
            DefinedRooms = Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue(cmdStr));
            return DefinedRooms <= Globals.KeyLicence_MaxRooms;
        }

        /// <summary>
        /// Tells the user the server refused the connection, logs out if a user is logged in, and
        /// closes the form. When called off the UI thread it re-invokes itself through Invoke.
        /// </summary>
        private void ClientNotAccepted()
        {
            if (this != null)
            {
                if (this.InvokeRequired)
                {
                    ClientNotAcceptedDelegate del = new ClientNotAcceptedDelegate(this.ClientNotAccepted);
                    this.Invoke(del, new object[] { });
                }
                else
                {
                    AbortSplashScreen();
                    CheckInOut ciForm = new CheckInOut(CheckInOutDefaultFormType.ErrorServerConnectionNotAllowed, "");
                    ciForm.ShowDialog();
                    ciForm.Close();
                    ciForm.Dispose();
                    if (Globals.BIGSrv3.IsUserLogged)
                    {
                        Globals.BIGSrv3.Logout();
                    }
                    try
                    {
                        this.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Registers this client's seat in CLIENT_CONNECTIONS, or refreshes it. The first
        /// successful call stores the key serial in _hkSerialNumber. Later calls only update that
        /// row's TIMESTAMP. Returns false when BigQuery is null, when the seat limit is reached
        /// (after showing ClientNotAccepted), or on any database error.
        /// </summary>
        private bool ClientAccepted()
        {
            try
            {
                if (Globals.BigQuery != null)
                {
                    SqlConnection cn = new SqlConnection();
                    SqlCommand cmd;
                    SqlDataReader dr = null;

                    cn.ConnectionString = Globals.BigQuery.ConnectionString;
                    cmd = new SqlCommand();
                    cmd.Connection = cn;
                    cmd.CommandType = System.Data.CommandType.Text;

                    try
                    {
                        // A zero _hkSerialNumber means this session has no seat yet, so the code
                        // first looks for an existing row with this key serial.
                        if (_hkSerialNumber == 0)
                        {
                            cn.Open();
                            cmd.CommandText = "SELECT * FROM CLIENT_CONNECTIONS WHERE KEYSERIALNUMBER=@KEYSERIALNUMBER";
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@KEYSERIALNUMBER", Globals.KeyLicence_SerialNumber.ToString());
                            var resultConnection = cmd.ExecuteScalar();
                            cn.Close();
                            // If a row for this serial already exists, the seat is reused: its
                            // timestamp is refreshed, the serial is cached, and no seat limit is
                            // checked.
                            if (resultConnection != null)
                            {
                                cn.Open();
                                cmd.CommandText = "UPDATE Client_Connections SET TIMESTAMP=" + BIG.Static.Conversion.DateTimeToSQL(DateTime.Now) + "WHERE KEYSERIALNUMBER=@KEYSERIALNUMBER;";
                                cmd.Parameters.Clear();
                                cmd.Parameters.AddWithValue("@KEYSERIALNUMBER", (long)Globals.KeyLicence_SerialNumber);
                                cmd.ExecuteNonQuery();
                                cn.Close();
                                _hkSerialNumber = Globals.KeyLicence_SerialNumber;
                                return true;
                            }
                            else
                            {
                                // The seat limit comes from the key, but a client reads
                                // MaxConnections from SETTINGS instead.
                                uint maxConnections = Globals.KeyLicence_MaxConnections;
                                if (Globals.IsClient)
                                {
                                    maxConnections = (uint)BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "MaxConnections", "VALUE", 0, true);
                                }

                                cn.Open();
                                cmd.CommandText = "SELECT COUNT(*) FROM CLIENT_CONNECTIONS";
                                cmd.Parameters.Clear();
                                var resultCountConnection = cmd.ExecuteScalar();
                                cn.Close();
                                bool LicenceOk = false;
                                if (resultCountConnection != null)
                                {
                                    // The new seat counts toward the limit. For example, a limit
                                    // of 3 with 2 existing rows gives 2 + 1 = 3, which is
                                    // accepted; with 3 rows, 4 exceeds 3 and the client is
                                    // refused.
                                    if (Convert.ToInt32(resultCountConnection) + 1 <= maxConnections)
                                    {
                                        LicenceOk = true;
                                    }
                                    else
                                    {
                                        LicenceOk = false;
                                    }
                                }
                                else
                                {
                                    // A null count falls back to accepting only if the limit is
                                    // above zero.
                                    if (maxConnections > 0)
                                    {
                                        LicenceOk = true;
                                    }
                                    else
                                    {
                                        LicenceOk = false;
                                    }
                                }
                                if (LicenceOk)
                                {
                                    cn.Open();
                                    // The serial number and the current time are inserted as a new
                                    // row. The serial is cached only after the insert runs, so an
                                    // insert that fails leaves _hkSerialNumber at zero and the
                                    // next cycle tries registration again.
                                    cmd.CommandText = "INSERT INTO Client_Connections(KEYSERIALNUMBER,TIMESTAMP)" + "VALUES(@KEYSERIALNUMBER," + BIG.Static.Conversion.DateTimeToSQL(DateTime.Now) + ")";
                                    cmd.Parameters.Clear();
                                    cmd.Parameters.AddWithValue("@KEYSERIALNUMBER", Globals.KeyLicence_SerialNumber.ToString());
                                    cmd.ExecuteNonQuery();
                                    _hkSerialNumber = Globals.KeyLicence_SerialNumber;
                                    cn.Close();
                                    return true;
                                }
                                else
                                {
                                    ClientNotAccepted();
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // After the seat has been claimed, each cycle only refreshes the
                            // timestamp for the cached serial.
                            cn.Open();
                            cmd.CommandText = "UPDATE Client_Connections SET TIMESTAMP=" + BIG.Static.Conversion.DateTimeToSQL(DateTime.Now) + "WHERE KEYSERIALNUMBER=@KEYSERIALNUMBER;";
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@KEYSERIALNUMBER", (long)_hkSerialNumber);
                            cmd.ExecuteNonQuery();
                            cn.Close();
                            return true;
                        }
                    }
                    catch (Exception exc)
                    {
                        Globals.BigLogger?.LogException(exc);
                        return false;
                    }
                    finally
                    {
                        if (dr != null)
                        {
                            dr.Close();
                        }

                        if ((cn != null) && (cn.State != System.Data.ConnectionState.Closed))
                        {
                            cn.Close();
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
                return false;
            }
        }
        #endregion Hardware key

        #region Office Version 
        /// <summary>
        /// Switches the UI to the Office licence layout. It hides booking, check-in, room and
        /// hotel-configuration controls, relabels customers and areas with the generic user and
        /// environment texts, and selects the environments tab.
        /// </summary>
        public void OfficeVersionSettings()
        {
            try
            {
                this.grpPrenotazioni.Visible = false;

                btnCheckIn.Visible = false;
                lblRoomBooked.Text = MultiLang.ml.ml_string(734, "Validità");

                panelRoomAccesses.Visible = false;
                grpCommonAccesses.Text = MultiLang.ml.ml_string(666, "Ambienti");
                btnTabAreeComuni.Text = MultiLang.ml.ml_string(666, "Ambienti");
                btnClienti.Text = MultiLang.ml.ml_string(378, "Utenti");
                btnDettaglioCliente.Text = MultiLang.ml.ml_string(907, "Dettaglio Utente");
                btnTabCamere.Visible = false;

                btnDeleteRowRoom.Visible = false;
                btnOpenSearchRoom.Visible = false;

                btnEnvironment.Visibility = BarItemVisibility.Never;
                btnRoomSettings.Visibility = BarItemVisibility.Never;
                btnCleaningFrigobarConfiguration.Visibility = BarItemVisibility.Never;
                btnPreConditioningConfiguration.Visibility = BarItemVisibility.Never;
                btnPMSConfiguration.Visibility = BarItemVisibility.Never;

                // CancelCheckTab is true only while Checked is being set on the environments tab,
                // and is cleared right after. Code that reads the flag sees it set only during
                // that assignment.
                CancelCheckTab = true;

                btnTabAreeComuni.Checked = true;

                CancelCheckTab = false;
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }
        }
        #endregion Office Version 

        #region Zones Management
        /// <summary>
        /// Prepares the form for loading a zones view. It shows the wait cursor and waiting
        /// message, disables navigation, planner and ribbon input, and hides the zones scroll
        /// container with its scroll position reset to the top. Nothing here re-enables these
        /// controls.
        /// </summary>
        private void ZonesManagementLoadingStart()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                ShowMelvetoPanel();
                Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(956, "Caricamento Visualizzazione Selezionata"), ConstantsTranslatable.MessagePleaseWait);
                pnButtonFilterSort.Enabled = false;
                scrlButtomTab.Enabled = false;
                grpbtnGestioneZone.Enabled = false;
                this.scrlcGestioneZone.Visible = false;
                // The scroll position is reset to 0 so the newly loaded view starts at the top
                // rather than at the previous view's offset.
                this.scrlcGestioneZone.VerticalScroll.Value = 0;

                navLeftMenu.Enabled = false;
                grpPlanner.Enabled = false;
                ribbon.Enabled = false;
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }
        }
        #endregion Zones Management
    }
}
