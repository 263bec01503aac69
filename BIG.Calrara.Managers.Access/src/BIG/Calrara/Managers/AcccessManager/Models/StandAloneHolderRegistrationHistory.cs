using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using BIGServer3;
using System;
using System.Collections.Generic;
using System.Timers;

namespace BIG.Calrara.Managers.AcccessManager.Models
{
    internal partial class StandAloneHolderRegistrationHistory
    {
        private Logger bigLogger;
        private BIGServer bigSrv3;

        public string WaitingForAddress;
        public bool UseCryptoOnCustomerStaffData;
        public string Rele1Address;
        public string Rele2Address;
        public string Rele1Value;
        public string Rele2Value;
        public DateTime EventTimeStamp;
        public string InstanceGUID;

        public int DeviceID;
        public string DeviceName;
        public int EnvironmentID;
        public string EnvironmentNRoom;
        public string EnvironmentName;

        private Timer internalTimer;


        public void DisposeTimer()
        {
            if (this.internalTimer != null)
                this.internalTimer.Stop();
            this.internalTimer = null;
        }

        /// <summary>
        /// Writes one door-opening record from the relay values gathered so far, then clears them.
        /// Relay 1 at "0" gives result 40, relay 1 at "1" gives result 60, and any other value
        /// saves nothing.
        /// </summary>
        public void ReceivedWaitingAddress()
        {
            BIGAccessHistoryDB accessData;
            List<BIGCustomerStaffDB> StaffData = default;

            try
            {
                this.bigLogger.Log(1, "StandAloneHolderRegistrationHistory - ReceivedWaitingAddress Rele1: " + this.Rele1Address + " [" + this.Rele1Value + "],  Rele2: " + this.Rele2Address + " [" + this.Rele2Value + "]");
                // Stops the wait timer first, so a timer expiry cannot write the same event a
                // second time after the second relay has arrived.
                this.DisposeTimer();

                //registro evento di accesso: in questo caso, per essere elegibili, i rele' devono essere impostati
                //rele' 1 a 1 rele' 2 a 0, accesso staff autenticato ma non guest
                //quindi i permessi per la CardKind Guest sono irrilevanti e non vengono nemmeno considerati 
                accessData = new BIGAccessHistoryDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);

                // Card fields are zero because the opening comes from a holder with no identified
                // card; the later lookup of the previous opening depends on CARD_NUMBER being 0.
                accessData.Event = 2;
                accessData.IDCard = 0;
                accessData.CardNumber = 0;
                accessData.CardIdentification = 0;
                accessData.IDDevice = this.DeviceID;
                accessData.DeviceName = this.DeviceName;
                accessData.TimeStamp = this.EventTimeStamp;
                accessData.IDEnvironment = this.EnvironmentID;
                accessData.NRoom = this.EnvironmentNRoom;
                accessData.EnvironmentName = this.EnvironmentName;

                // The preconditioning logic runs only when the latest card-less opening of this
                // environment was saved as "STAFF|60", so the closing event of a guest tag does
                // not act on staff logic. The record itself is saved either way.
                if (this.Rele1Value == "0")
                {
                    accessData.ResultEvent = 40;
                    accessData.IDCustomer = 0;

                    //verifico che l'apertura precedente sia di staff, solo in questo caso salvo!
                    //altrimenti nel caso di due tag diversi (staff e ospiti) avrei una registrazione non voluta nella tabella di storicizzazione accessi dello staff
                    if (this.bigQuery.GetScalarRequestValue("SELECT TOP 1 [CUSTOMER_NAME]+'|'+LTRIM(STR([RESULT_EVENT])) FROM [ACCESS_HISTORY] WHERE [EVENT]=" + 2.ToString() + " AND [ID_ENVIRONMENT]=" + this.EnvironmentID.ToString() + " AND [CARD_NUMBER]=0 ORDER BY [TIMESTAMP] DESC") == (this.UseCryptoOnCustomerStaffData ? BIG.Static.Cryptography.EncryptMessage(CryptographyAlgorithm.AESManaged, "STAFF", "CARD_DATA_KEY_01") : "STAFF") + "|" + 60.ToString())
                    {
                        //attuo le preconditioning logics
                        BIG.Calrara.BIGPMSInterface.Static.AccessControl.CheckPreconditioningLogics(ref this.bigSrv3, ref this.bigQuery, CardType.Customer, DeviceFamily.Door, (int)accessData.ResultEvent, this.EnvironmentID.ToString());
                    }

                    accessData.SaveChanges("");
                }
                else if (this.Rele1Value == "1")
                {
                    accessData.ResultEvent = 60;

                    //se il rele' 2 e' a 1 e il tipo della carta staff e' ospite 
                    if (this.Rele2Value == "1")
                    {
                        // Looks up the customers whose reservation in this environment is on air;
                        // when there are several, the first row is taken.
                        string QGuest = "SELECT [CUSTOMERS_STAFF].*, '' as GROUPNAME, -1 as id_group FROM [CUSTOMERS_STAFF] INNER JOIN" +
                        "[ENVIRONMENT_CUSTOMERS] ON [ENVIRONMENT_CUSTOMERS].ID_CUSTOMER=[CUSTOMERS_STAFF].[ID] " +
                        "WHERE [ENVIRONMENT_CUSTOMERS].[ID_ENVIRONMENT]=" + this.EnvironmentID.ToString() + " AND [ENVIRONMENT_CUSTOMERS].[STATE]='" + BIG.Static.EnumToString.ReservationStateAsString(ReservationState.ReservationStateOnAir) + "'";

                        //se hai trovato un cliente della camera cui e' associata la carta
                        //registro l'evento come fatto per quel cliente accessData.Customer_name
                        if (this.bigQuery.GetCustomerStaffByQuery(QGuest, out StaffData, true))
                        {
                            accessData.IDCustomer = StaffData[0].ID;
                            if (this.UseCryptoOnCustomerStaffData)
                            {
                                // The name is encrypted with the same key as the fixed GUEST and
                                // STAFF names, so every stored name is read back in the same way.
                                accessData.CustomerName = BIG.Static.Cryptography.EncryptMessage(CryptographyAlgorithm.AESManaged, (StaffData[0].Surname + " " + StaffData[0].Name).Trim(), "CARD_DATA_KEY_01");
                            }
                            else
                            {
                                accessData.CustomerName = (StaffData[0].Surname + " " + StaffData[0].Name).Trim();
                            }
                        }
                        //se non hai trovato un cliente della camera cui e' associata la carta
                        //registro l'evento come fatto per il cliente generico GUEST
                        else
                        {
                            accessData.IDCustomer = 0;
                            if (this.UseCryptoOnCustomerStaffData)
                            {
                                accessData.CustomerName = BIG.Static.Cryptography.EncryptMessage(CryptographyAlgorithm.AESManaged, "GUEST", "CARD_DATA_KEY_01");
                            }
                            else
                            {
                                accessData.CustomerName = "GUEST";
                            }
                        }

                        //attuo le preconditioning logics
                        BIG.Calrara.BIGPMSInterface.Static.AccessControl.CheckPreconditioningLogics(ref this.bigSrv3, ref this.bigQuery, CardType.Staff, DeviceFamily.Door, (int)accessData.ResultEvent, this.EnvironmentID.ToString());

                        //libero il preconditioing in any case
                        this.bigQuery.ExecuteNonQueryRequest("UPDATE ENVIRONMENT SET PRECONDITIONING_IN_PROGRESS=0 WHERE ID=" + this.EnvironmentID.ToString() + ";", 30);
                    }
                    //se e' impostato a rele' 1 a 1 rele' 2 a 0, accesso staff autenticato e non guest
                    //quindi i permessi per la CardKind Guest sono irrilevanti e non vengono nemmeno considerati   
                    else
                    {
                        accessData.IDCustomer = 0;
                        //registro l'evento come fatto per il cliente generico STAFF
                        if (this.UseCryptoOnCustomerStaffData)
                        {
                            accessData.CustomerName = BIG.Static.Cryptography.EncryptMessage(CryptographyAlgorithm.AESManaged, "STAFF", "CARD_DATA_KEY_01");
                        }
                        else
                        {
                            accessData.CustomerName = "STAFF";
                        }
                    }

                    accessData.SaveChanges("");
                }

                //ripulisco dati residui: si riinizia!
                this.Rele1Value = "";
                this.Rele2Value = "";
                this.EventTimeStamp = DateTime.MinValue;
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a failed save is never retried.
                this.bigLogger.Log(99, this.GetType().Name, "ReceivedWaitingAddress", ex.Message);
            }
        }

        /// <summary>
        /// Does nothing while no address is awaited. Any earlier timer is stopped and replaced, so
        /// only the newest wait can fire. WaitSeconds is in seconds: 5 gives an interval of 5000
        /// ms.
        /// </summary>
        public void StartWaiting(int WaitSeconds)
        {
            if (this.WaitingForAddress != "")
            {
                if (this.internalTimer != null)
                    this.internalTimer.Stop();
                this.internalTimer = null;
                this.internalTimer = new Timer();
                this.internalTimer.Enabled = false;
                this.internalTimer.Interval = WaitSeconds * 1000;
                this.internalTimer.Elapsed += new ElapsedEventHandler(this.WaitingTimerElapsed);

                //fa partire il timer di attesa
                this.internalTimer.Start();
            }
        }

        /// <summary>
        /// When the time runs out, the event is recorded with whatever relay values have arrived,
        /// and the address is no longer awaited.
        /// </summary>
        private void WaitingTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (this.internalTimer != null)
                this.internalTimer.Stop();
            this.WaitingForAddress = "";

            //chiamo questa subroutine anche quando arriva il secondo rele' in the time!
            this.ReceivedWaitingAddress();
        }

        public StandAloneHolderRegistrationHistory(ref Logger BIGLogger, ref BIGQuery BIGQuery, ref BIGServer BigServer3)
        {
            this.WaitingForAddress = "";
            this.Rele1Address = "";
            this.Rele2Address = "";
            this.Rele1Value = "";
            this.Rele2Value = "";
            this.EventTimeStamp = DateTime.MinValue;
            this.InstanceGUID = "";
            this.DeviceName = "";
            this.EnvironmentNRoom = "";
            this.EnvironmentName = "";
            this.bigLogger = BIGLogger;
            this.bigQuery = BIGQuery;
            this.bigSrv3 = BigServer3;

            // The encryption setting is read once, here; later changes to it need a new instance.
            this.UseCryptoOnCustomerStaffData = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, false);
        }
    }
}
