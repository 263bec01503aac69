/*
 * MACDevice ties one device record to the server connection, the query object and the access
 * manager. The constructor copies the record's addresses, flags and prices, then loads the related
 * environments and, when IsTacteo is set, four status addresses. Incoming hex telegrams arrive
 * through RD_ACC_DATA_Updated (10 bytes) and ACC14_Updated (14 bytes). These decode transits or
 * status, register access history, run post-access actions, record POS charges and, when
 * configured, answer with an ACK. StartPolling drives the other direction: it requests the device
 * status, decides whether enough transits are pending, and reads them in batches. The request
 * methods wait on IsWaitingResponse, which the handlers clear, and pollingCycle, pollingError and
 * transitCounterReceived report batch progress back to the waiting poller.
 */
#region CLASS USED
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using static BIG.Static.AccessControl;
using BIG.Static.Enum;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIGServer3;
using System.Threading;

#endregion CLASS USED

namespace BIG.Calrara.Managers.Classes
{
    public partial class MACDevice : BIGTransponderMAC
    {
        #region Private Variables
        /// <summary>
        /// Chooses the handler path. In RD_ACC_DATA_Updated, dfDPR selects the hstPROGRESS
        /// registration with codes 40/0 and any other family the hstCHECKOUT_OCT path. The
        /// handshake ACK is sent only for dfDPR, and RequestReadTransit follows a transit read with
        /// a PBI status request only for dfRM.
        /// </summary>
        private DeviceFamily deviceFamily;
        private string deviceDescription = "";
        /// <summary>
        /// Both notification values are filled by GetNotificationInstanceGUIDAddress in the
        /// constructor and then passed unchanged into every RegisterAccessHistory call made by the
        /// handlers.
        /// </summary>
        private string notificationInstanceGUID = "";
        private string notificationAddress = "";
        private int idDevice;
        /// <summary>
        /// Environments tied to idDevice, loaded once by the constructor; a SEND_PBI_STATUS frame
        /// overwrites the cleanliness, minibar, maintenance and availability flags of each entry
        /// and saves it.
        /// </summary>
        private List<BIGEnvironmentDB> environments;
        /// <summary>
        /// Prices for the four card price profiles; SavePOSHistory stores the price matching the
        /// card's PriceProfileIndex as a negative value.
        /// </summary>
        private double profile1Price;
        private double profile2Price;
        private double profile3Price;
        private double profile4Price;
        private bool posEnabled;
        /// <summary>
        /// When set, the transit handlers (RD_ACC_DATA, SEND_ACC_DATA/SEND_ROOM_DATA, AUTH_REQUEST)
        /// skip history registration, post-access actions and POS recording. They only set
        /// addHistoryForStaff to true, so the handshake ACK can still go out.
        /// </summary>
        private bool isProgrammer;
        private ManufacturerSystem manufacturerSystem = ManufacturerSystem.msGeneric;
        /// <summary>
        /// One of the five conditions for answering a spontaneous transit frame with SendACK; see
        /// the checks at the end of each transit handler.
        /// </summary>
        private bool handshakeEnabled;
        private WCSAccessManager accessManager;
        /// <summary>
        /// These four addresses are looked up only when IsTacteo is set and stay empty when a
        /// lookup fails; they are exposed through RoomClean, RoomUsable, MinibarFull and
        /// RoomInMaintenance.
        /// </summary>
        private string roomCleanAddressTacteo = "";
        private string roomUsableAddressTacteo = "";
        private string minibarFullAddressTacteo = "";
        private string roomInMaintenanceAddressTacteo = "";
        /// <summary>
        /// Logger and server connection are the instances handed in by reference to the
        /// constructor; all logging and all device reads and writes of this class go through them.
        /// </summary>
        private volatile Logger bigLogger;
        private volatile BIGServer3.BIGServer bigSrv3;
        /// <summary>
        /// Read in the constructor from the SETTINGS row named UseCryptographyOnCustomerStaffData
        /// and passed to each RegisterAccessHistory call.
        /// </summary>
        private bool cryptCustomerStaffData;
        /// <summary>
        /// True only while RequestReadTransit runs MakeRequestTransit. While it is set, the
        /// handlers track PackageCounter for duplicates, askHistory stays false and the handshake
        /// ACK is not sent, because MakeRequestTransit sends its own ACK after each batch.
        /// </summary>
        private bool pollingCycle;
        /// <summary>
        /// Set by a handler when a PackageCounter repeats within one batch; MakeRequestTransit then
        /// fails that batch. ResetPollingData clears it before each batch.
        /// </summary>
        private bool pollingError;
        /// <summary>
        /// Telegrams expected for the current batch, computed in MakeRequestTransit as half the
        /// requested transits rounded up.
        /// </summary>
        private int transitTelegramToReceive;
        /// <summary>
        /// Counts StartPolling rounds skipped because fewer than pollingMinTransitForRead transits
        /// were pending; it is reset to 0 only when a partial read (ReadAll false) starts.
        /// </summary>
        private int ignoredLoop;
        /// <summary>
        /// Package counters seen in the current batch. The handlers add to it, and
        /// MakeRequestTransit compares its Count with transitTelegramToReceive. ResetPollingData
        /// clears it before every batch, so duplicates are only detected within a batch.
        /// </summary>
        private List<int> transitCounterReceived = new List<int>();
        #endregion

        #region Get&Set
        
        
        public int IDDevice
        {
            get { return idDevice; }
            set { idDevice = value; }
        }

        public string DeviceDescription
        {
            get { return deviceDescription; }
            set { deviceDescription = value; }
        }
        
        public DeviceFamily DeviceFamily
        {
            get { return deviceFamily; }
            set { deviceFamily = value; }
        }
        
        
        public bool IsProgrammer
        {
            get { return isProgrammer; }
            set { isProgrammer = value; }
        }
        
        
        public ManufacturerSystem ManufacturerSystem
        {
            get { return manufacturerSystem; }
            set { manufacturerSystem = value; }
        }
        
        // delay for bigsrv_write
        private int sendAckDelay = 3;
        /// <summary>
        /// Delay handed to bigSrv3.Write by SendACK and SendREADACCDATA; the polling requests write
        /// with a delay of 0 instead.
        /// </summary>
        public int SendAckDelay
        {
            get { return sendAckDelay; }
            set { sendAckDelay = value; }
        }

        
        private int pollingMinTransitForRead = 10;
        /// <summary>
        /// Without ReadAll, StartPolling reads transits only when at least this many are pending
        /// (default 10) or after PollingMaxIgnoredLoop skipped rounds.
        /// </summary>
        public int PollingMinTransitForRead
        {
            get { return pollingMinTransitForRead; }
            set { pollingMinTransitForRead = value; }
        }
      
        
        private int pollingTransitToRead = 254;
        /// <summary>
        /// Upper limit on transits read by a partial poll: MakeRequestTransit takes the smaller of
        /// this (default 254) and DeviceTransitToRead. A full read ignores it.
        /// </summary>
        public int PollingTransitToRead
        {
            get { return pollingTransitToRead; }
            set { pollingTransitToRead = value; }
        }
        
        
        private int pollingMaxTransitToReadForRequest = 10;
        /// <summary>
        /// Batch size: MakeRequestTransit splits the transits into requests of at most this many
        /// (default 10). It is used as a divisor, so it has to stay above zero.
        /// </summary>
        public int PollingMaxTransitToReadForRequest
        {
            get { return pollingMaxTransitToReadForRequest; }
            set { pollingMaxTransitToReadForRequest = value; }
        }
      
        
        private int pollingWaitStatusResponse = 2;
        /// <summary>
        /// Seconds to wait for a status or PBI status reply; the wait loops multiply it by 1000 and
        /// count down in 100 ms steps.
        /// </summary>
        public int PollingWaitStatusResponse
        {
            get { return pollingWaitStatusResponse; }
            set { pollingWaitStatusResponse = value; }
        }

        
        private int pollingWaitTransitResponse = 1;
        /// <summary>
        /// Seconds to wait for IsWaitingResponse to clear after each transit request before the
        /// batch counts as timed out.
        /// </summary>
        public int PollingWaitTransitResponse
        {
            get { return pollingWaitTransitResponse; }
            set { pollingWaitTransitResponse = value; }
        }
        
        
        private int pollingWaitBetweenTransitRequest = 5;
        /// <summary>
        /// Seconds slept between two transit batches, after the ACK of the earlier one.
        /// </summary>
        public int PollingWaitBetweenTransitRequest
        {
            get { return pollingWaitBetweenTransitRequest; }
            set { pollingWaitBetweenTransitRequest = value; }
        }

        
        private int pollingMaxIgnoredLoop = 5;
        /// <summary>
        /// Number of skipped rounds after which StartPolling reads the pending transits even if
        /// fewer than PollingMinTransitForRead are waiting (default 5).
        /// </summary>
        public int PollingMaxIgnoredLoop
        {
            get { return pollingMaxIgnoredLoop; }
            set { pollingMaxIgnoredLoop = value; }
        }

        
        /// <summary>
        /// These four properties read and write the addresses the constructor looked up; setting
        /// one replaces the stored address.
        /// </summary>
        public string RoomClean
        {
            get { return  roomCleanAddressTacteo; }
            set { roomCleanAddressTacteo = value; }
        }

        
        public string RoomUsable
        {
            get { return roomUsableAddressTacteo; }
            set { roomUsableAddressTacteo = value; }
        }

        
        public string MinibarFull
        {
            get { return minibarFullAddressTacteo; }
            set { minibarFullAddressTacteo = value; }
        }

        
        public string RoomInMaintenance
        {
            get { return roomInMaintenanceAddressTacteo; }
            set { roomInMaintenanceAddressTacteo = value; }
        }

        #endregion

        /// <summary>
        /// Copies addresses, strategy, notification method and flags from DeviceDB into the
        /// inherited members and fields, and keeps the logger, server, query and access manager for
        /// later calls. It then reads the cryptography setting, loads the status addresses when
        /// IsTacteo is set and finally loads the related environments. The ref parameters only hand
        /// in the shared instances; the constructor does not reassign them.
        /// </summary>
        public MACDevice(BIGDeviceDB DeviceDB, 
                         ref Logger BIGLogger,
                         ref BIGServer3.BIGServer BIGServer3,
                         ref BIGQuery BIGQuery,
                         WCSAccessManager AccessManager)
        {
            // set basic parameters from BIGDeviceDB
            ACC1_Address = DeviceDB.AccessCode;
            // A reply clears IsWaitingResponse only when WaitingResponseAddress equals
            // ACC14_Address, so this value links the poll requests to the handlers.
            ACC14_Address = DeviceDB.GuestData;
            DeviceAccessStategy = DeviceDB.AccessStrategy;
            DeviceNotificationMethod = DeviceDB.AccessNotificationMethod;
            InstanceGUID = DeviceDB.InstanceGUID;
            // Both flags derive from the same ManufacturerSystem value, so at most one of them is
            // true. IsTacteo switches polling requests to reads; IsMillenium adds SendREADACCDATA
            // after acknowledgements.
            IsTacteo = (DeviceDB.ManufacturerSystem == ManufacturerSystem.msTacteo);
            IsMillenium = (DeviceDB.ManufacturerSystem == ManufacturerSystem.msMillenium);
            PhysicalAddress = DeviceDB.PhysicalAddress;
            // setting other variables
            bigLogger = BIGLogger;
            bigSrv3 = BIGServer3;
            bigQuery = BIGQuery;
            accessManager = AccessManager;

            deviceFamily = DeviceDB.DeviceFamily;
            deviceDescription = DeviceDB.Description;
            idDevice = DeviceDB.ID;
            manufacturerSystem = DeviceDB.ManufacturerSystem;
            // Fills notificationInstanceGUID and notificationAddress from the device record
            // through out parameters.
            BIGPMSInterface.Static.AccessControl.GetNotificationInstanceGUIDAddress(DeviceDB, out notificationInstanceGUID, out notificationAddress);
            handshakeEnabled = DeviceDB.HandshakeEnabled;
            posEnabled = DeviceDB.MAC2_UseAsPOS;
            isProgrammer = DeviceDB.MAC2_UseAsProgrammer;
            profile1Price = DeviceDB.MAC2_Price1;
            profile2Price = DeviceDB.MAC2_Price2;
            profile3Price = DeviceDB.MAC2_Price3;
            profile4Price = DeviceDB.MAC2_Price4;

            // set cryptCustomerStaffData variable
            cryptCustomerStaffData = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString,
                                                                           "SETTINGS",
                                                                           new string[] { },
                                                                           new string[] { },
                                                                           "NAME",
                                                                           "UseCryptographyOnCustomerStaffData",
                                                                           "VALUE",
                                                                           false,
                                                                           true);

            // get tacteo address only for tacteo equipment
            BIGAddressDB addrDB = null;
            // Each lookup is independent: a missing property leaves only its own address empty.
            // addrDB is reused as the out target for all four calls.
            if (IsTacteo)
            {
                if (bigQuery.GetAddressByPropertyAndDeviceID("HolderPID_RoomClean", DeviceDB.ID, out addrDB, true))
                {
                    roomCleanAddressTacteo = addrDB.Address;
                }
                if (bigQuery.GetAddressByPropertyAndDeviceID("HolderPID_RoomUsable", DeviceDB.ID, out addrDB, true))
                {
                    roomUsableAddressTacteo = addrDB.Address;
                }
                if (bigQuery.GetAddressByPropertyAndDeviceID("HolderPID_MinibarFull", DeviceDB.ID, out addrDB, true))
                {
                    minibarFullAddressTacteo = addrDB.Address;
                }
                if (bigQuery.GetAddressByPropertyAndDeviceID("HolderPID_RoomInMaintenance", DeviceDB.ID, out addrDB, true))
                {
                    roomInMaintenanceAddressTacteo = addrDB.Address;
                }
            }
            
            // Logs creation together with the cryptography setting at level 99, the level used for
            // every log message in this class.
            BIGLogger.Log(99, "MACDevice for '" + InstanceGUID + "_" + InstanceGUID + "_" + deviceDescription + "' created (crypthography = " + cryptCustomerStaffData.ToString() + ")");
            // set environments related to the device
            BIGQuery.GetEnvironmentsByIDDevice(idDevice, out environments);
            // The message reads environments.Count, so this relies on GetEnvironmentsByIDDevice
            // returning a list; the PBI handler still checks for null before using it.
            BIGLogger.Log(99, "MACDevice '" + InstanceGUID + "_" + deviceDescription + "' related with " + environments.Count.ToString() + " environmets.");

            
         }
        
        #region Response Methods

        /// <summary>
        /// Acknowledges a telegram by writing the value held in ACK to ACC1_Address at low priority
        /// after sendAckDelay. The returned DelayedHandle is discarded, so this method does not
        /// wait for the write.
        /// </summary>
        public void SendACK()
        {
            long DelayedHandle;
            object ACK = 206;
            bigSrv3.Write(InstanceGUID, ACC1_Address, ACK, sendAckDelay, out DelayedHandle, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
        }

        /// <summary>
        /// Asks the device for access data by writing the message built by GetStringForReadAccData
        /// to ACC1_Address, with the same delay and priority as SendACK. The handlers call it right
        /// after SendACK when IsMillenium is set.
        /// </summary>
        public void SendREADACCDATA()
        {
            string address = "";
            string Data = GetStringForReadAccData(ref address);
            long DelayedHandle;
            bigSrv3.Write(InstanceGUID, //id dispositivo
                                            ACC1_Address, //indirizzo dell'acc1
                                            Data, //messaggio
                                            sendAckDelay,
                                            out DelayedHandle,
                                            "",
                                            "",
                                            "",
                                            false,
                                            BIGServer3.Priority.prLow,
                                            BIGServer3.WriteCase.wcWrite);

        }

        /// <summary>
        /// Writes one POS history row for a transit. The row starts with zeros and empty names.
        /// When the card is known, its identification, ID and customer ID are filled in, and Value
        /// becomes the negated price of the card's profile.
        /// </summary>
        private void SavePOSHistory(ulong CardNumber,
                                    DateTime AccessTimeStamp,
                                    string CustomerSurnameName,
                                    ref BIGCardDB CurrentCard)
        {
            BIGCardPOSHistoryDB cardPOSHistory = new BIGCardPOSHistoryDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
            cardPOSHistory.CardNumber = CardNumber;
            cardPOSHistory.CardIdentification = 0;
            cardPOSHistory.IDCard = 0;
            cardPOSHistory.DeviceName = deviceDescription;
            cardPOSHistory.IDDevice = idDevice;
            cardPOSHistory.IDUser = 0;
            cardPOSHistory.TimeStamp = AccessTimeStamp;
            cardPOSHistory.Value = 0;
            cardPOSHistory.Operation = OperationPOS.opOther;
            cardPOSHistory.IDCustomer = 0;
            cardPOSHistory.CustomerName = CustomerSurnameName;
            cardPOSHistory.UserName = "";
            if (CurrentCard != null)
            {
                cardPOSHistory.CardIdentification = CurrentCard.CardIdentification;
                cardPOSHistory.IDCard = CurrentCard.ID;
                // Profiles 1 to 4 pick the matching price; for example, index 2 with profile2Price
                // 3.5 stores -3.5. Any other index leaves Value at 0.
                switch (CurrentCard.PriceProfileIndex)
                {
                    case 1:
                        cardPOSHistory.Value = profile1Price * -1;
                        break;
                    case 2:
                        cardPOSHistory.Value = profile2Price * -1;
                        break;
                    case 3:
                        cardPOSHistory.Value = profile3Price * -1;
                        break;
                    case 4:
                        cardPOSHistory.Value = profile4Price * -1;
                        break;
                }
                cardPOSHistory.IDCustomer = CurrentCard.IDCustomer;
            }
            // Saves with an empty user name. The handlers call this only when the transit result
            // is 0, posEnabled is set, and the card is either unknown or has a POSKind other than
            // posNotCheckOut.
            cardPOSHistory.SaveChanges("");
        }

        /// <summary>
        /// Handles a 10-byte access-data telegram carrying one transit. It decodes the transit,
        /// records it for a running poll, releases a pending controller-information wait, registers
        /// the access and, when the handshake rules allow, acknowledges it. Only the dfDPR path
        /// writes AccessResult and AccessTimeStamp back; CardNumber and EventOccured are left as
        /// passed in.
        /// </summary>
        public void RD_ACC_DATA_Updated(string Value, ref ulong CardNumber, ref int EventOccured, ref int AccessResult, ref DateTime AccessTimeStamp)
        {
            try
            {
                BIGCardDB currentCard = null;
                string customerNameSurname = "";
                BIGCustomerStaffDB currentCustomer1 = null;
                BIGCustomerStaffDB currentCustomer2 = null;
                BIGDeviceDB currentDevice = null;

                // The hex text becomes a byte array. Any length other than 10, and any first byte
                // other than 205, falls through without logging.
                byte[] serialData = BIG.Static.BIG.GetByteArrayFromHexString(Value.ToString(), 14);
                if (serialData.Length == 10)
                {
                    bool askHistory = false;
                    if (serialData[0] == 205) // RD_ACC_DATA
                    {
                        bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - RD_ACC_DATA_Updated: RD_ACC_DATA received");

                        // Transit1_*, PackageCounter and the other values read below are used
                        // after DecodeTransitData has processed this frame.
                        DecodeTransitData(serialData);
                        // During a poll each package counter may arrive only once per batch. A
                        // repeat sets pollingError, which makes MakeRequestTransit fail the batch;
                        // a new counter is added to the list whose size MakeRequestTransit waits
                        // on.
                        if (pollingCycle)
                        {
                            if (transitCounterReceived.Contains(PackageCounter))
                            {
                                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - RD_ACC_DATA_Updated: package number " + PackageCounter.ToString() + " already received!!!. Set pollingError=TRUE!!!");
                                pollingError = true;
                            }
                            else
                            {
                                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - RD_ACC_DATA_Updated: package number " + PackageCounter.ToString() + " received for first time!");
                                transitCounterReceived.Add(PackageCounter);
                            }
                        }

                        // Releases a wait started for controller information on ACC14_Address; a
                        // reply while any other request or address is pending leaves
                        // IsWaitingResponse set.
                        if ((WaitingResponse == MAC_Response.mrREADING_CONTROLLER_INFORMATION) && (WaitingResponseAddress == ACC14_Address))
                        {
                            IsWaitingResponse = false;
                        }
                        // if the card is related to the programmer read the card anyway
                        bool addHistoryForStaff = false;
                        // Programmer devices skip registration entirely and only mark the frame
                        // for the handshake check below.
                        if (isProgrammer)
                        {
                            addHistoryForStaff = true;
                        }
                        else
                        {
                            // History is asked for only on spontaneous frames (no poll running)
                            // from devices that notify apiINTERNAL_TO_PMS.
                            askHistory = (pollingCycle == false) && (DeviceNotificationMethod == AccessNotificationMethod.apiINTERNAL_TO_PMS);
                            if (DeviceFamily == DeviceFamily.dfDPR) // DPR=Door Lock
                            {
                                // Builds the transit time from the decoded fields. An invalid
                                // combination, such as month 0, makes the DateTime constructor
                                // throw, and the catch below then skips the rest of the frame.
                                DateTime tmpStamp = new DateTime(Transit1_Year, Transit1_Month, Transit1_Day, Transit1_Hour, Transit1_Minute, Transit1_Second);
                                int tmpAccessResult;
                                if (Transit1_Result == 0) // fail
                                {
                                    tmpAccessResult = 40; //OperationResultPMS.prPIMS_RefusedByDeviceProgrammingProblem
                                }
                                else
                                {
                                    tmpAccessResult = 0; //OperationResultPMS.prPMS_NoProblems;
                                }
                                AccessResult = tmpAccessResult;
                                AccessTimeStamp = tmpStamp;
                                bigQuery.GetDeviceByID(idDevice, out currentDevice);
                                // The bool returned by RegisterAccessHistory decides, together
                                // with the checks at the end, whether the handshake ACK is sent.
                                // currentDevice comes from the query just above and supplies
                                // EntranceExit.
                                addHistoryForStaff = BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery, ref bigLogger,
                                    idDevice, deviceDescription, manufacturerSystem, deviceFamily,
                                    Transit1_CardNumber, tmpAccessResult, (int)ApplicationHistorySourceType.hstPROGRESS,
                                    tmpStamp, notificationInstanceGUID, notificationAddress,
                                    out currentCard, out currentCustomer1,
                                    cryptCustomerStaffData, currentDevice.EntranceExit, askHistory);

                                if (currentCustomer1 != null)
                                {
                                    customerNameSurname = currentCustomer1.Surname + " " + currentCustomer1.Name;
                                }
                                // POS history is written for a result of 0 on POS devices, unless
                                // the known card has POSKind posNotCheckOut; an unknown card is
                                // still recorded with its raw number.
                                if ((Transit1_Result == 0) &&
                                    posEnabled &&
                                    (currentCard == null || currentCard.POSKind != POSKind.posNotCheckOut))
                                {
                                    SavePOSHistory(Transit1_CardNumber,
                                                   tmpStamp,
                                                   customerNameSurname,
                                                   ref currentCard);
                                }
                            }
                            else // PMS and PMSEN=Hotel Interface
                            {
                                // Non-DPR families use code 60 for result 0 and 40 otherwise, and
                                // register the transit as hstCHECKOUT_OCT instead of hstPROGRESS.
                                // This path writes nothing back through the ref parameters.
                                int tmpAccessResult;
                                if (Transit1_Result == 0) // fail
                                {
                                    tmpAccessResult = 60; //OperationResultPMS.prPMS_NotExistingKeyAbortCheckIn
                                }
                                else
                                {
                                    tmpAccessResult = 40; //OperationResultPMS.prPIMS_RefusedByDeviceProgrammingProblem;
                                }
                                DateTime tmpStamp = new DateTime(Transit1_Year, Transit1_Month, Transit1_Day, Transit1_Hour, Transit1_Minute, Transit1_Second);
                                bigQuery.GetDeviceByID(idDevice, out currentDevice);
                                addHistoryForStaff = BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery, ref bigLogger,
                                    idDevice, deviceDescription, manufacturerSystem, deviceFamily,
                                    Transit1_CardNumber, tmpAccessResult, (int)ApplicationHistorySourceType.hstCHECKOUT_OCT,
                                    tmpStamp, notificationInstanceGUID, notificationAddress,
                                    out currentCard, out currentCustomer2,
                                    cryptCustomerStaffData, currentDevice.EntranceExit, askHistory);
                                if (currentCustomer2 != null)
                                {
                                    customerNameSurname = currentCustomer2.Surname + " " + currentCustomer2.Name;
                                }
                                // execute command/macro after the access
                                if (currentCard != null)
                                {
                                    // Post-access actions receive the card's stored ID, number and
                                    // type when the card is known; otherwise they get ID 0, the
                                    // raw Transit1_CardNumber and ctUnknown.
                                    accessManager.ExecActionAfterAccessOnDevice(currentDevice, tmpAccessResult, (int)ApplicationHistorySourceType.hstCHECKOUT_OCT,
                                        currentCard.ID, currentCard.CardNumber, currentCard.CardType, currentCustomer2, 
                                        tmpStamp);
                                }
                                else
                                 {
                                    accessManager.ExecActionAfterAccessOnDevice(currentDevice, tmpAccessResult, (int)ApplicationHistorySourceType.hstCHECKOUT_OCT,
                                        0, Transit1_CardNumber, CardType.ctUnknown, currentCustomer2, 
                                        tmpStamp);
                                }
                            }

                        }

                        // The ACK is sent only when all five conditions hold: no poll running,
                        // history flagged for staff, apiINTERNAL_TO_PMS notification, dfDPR family
                        // and handshake enabled. Because of the family check, only dfDPR devices,
                        // programmer or not, can reach it.
                        if ((!pollingCycle) &&
                            addHistoryForStaff &&
                            (DeviceNotificationMethod == AccessNotificationMethod.apiINTERNAL_TO_PMS) &&
                            (DeviceFamily == DeviceFamily.dfDPR) &&
                            handshakeEnabled)
                        {
                            bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - RD_ACC_DATA_Updated: SendACK (SpontaneousEmission, HandshakeEnabled, CardReader)!");
                            SendACK();
                            // IsMillenium devices also get a request for the next access data,
                            // sent after the ACK.
                            if (IsMillenium)
                            {
                                SendREADACCDATA();
                            }
                        }
                    }
                }
                currentCard = null;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the DateTime constructor or a failed query,
                // ends processing of the frame. Only its message is logged, and ref results set
                // before the failure stay set.
                bigLogger.Log(99, this.GetType().Name, "ACC14_Updated", ex.Message);
            }
        }

        /// <summary>
        /// Dispatches 14-byte telegrams on their first byte. Transit frames 192, 214 and 202 are
        /// decoded and registered as in RD_ACC_DATA_Updated, and 192 and 214 may carry a second
        /// transit. Frames 193 and 210 deliver device and PBI status and release the matching poll
        /// wait. Other first bytes are ignored.
        /// </summary>
        public void ACC14_Updated(string Value, ref ulong CardNumber, ref int EventOccured, ref int AccessResult, ref DateTime AccessTimeStamp)
        {
            try
            {
                BIGCardDB currentCard = null;
                string customerNameSurname = "";
                BIGCustomerStaffDB currentCustomer1 = null;
                BIGCustomerStaffDB currentCustomer2 = null;
                BIGCustomerStaffDB currentCustomer3 = null;
                BIGCustomerStaffDB currentCustomer4 = null;
                BIGCustomerStaffDB currentCustomer5 = null;
                BIGCustomerStaffDB currentCustomer6 = null;
                BIGDeviceDB currentDevice = null;

                byte[] serialData = BIG.Static.BIG.GetByteArrayFromHexString(Value.ToString(), 14);
                // Frames of any other length are ignored.
                if (serialData.Length == 14)
                {
                    bool askHistory = false;
                    switch (serialData[0])
                    {
                        // Both codes share duplicate tracking and wait release; the branch below
                        // then separates 192, registered as hstPROGRESS, from 214, registered as
                        // hstCHECKOUT_OCT.
                        case 192: // SEND_ACC_DATA
                        case 214: // SEND_ROOM_DATA
                            bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - ACC14_Updated: SEND_ACC_DATA/SEND_ROOM_DATA received");
                            DecodeTransitData(serialData);
                            if (pollingCycle)
                            {
                                if (transitCounterReceived.Contains(PackageCounter))
                                {
                                    bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - ACC14_Updated: package number " + PackageCounter.ToString() + " already received!!!. Set pollingError=TRUE!!!");
                                    pollingError = true;
                                }
                                else
                                {
                                    bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - ACC14_Updated: package number " + PackageCounter.ToString() + " received for first time!");
                                    transitCounterReceived.Add(PackageCounter);
                                }
                            }

                            if ((WaitingResponse == MAC_Response.mrREADING_CONTROLLER_INFORMATION) && (WaitingResponseAddress == ACC14_Address))
                            {
                                IsWaitingResponse = false;
                            }
                            // if the device is related to the programmer program the card anyway
                            bool addHistoryForStaff = false;
                            if (isProgrammer)
                            {
                                addHistoryForStaff = true;
                            }
                            else
                            {
                                askHistory = (pollingCycle == false) && (DeviceNotificationMethod == AccessNotificationMethod.apiINTERNAL_TO_PMS);
                                // Codes 40 and 0 and hstPROGRESS apply here; the first transit
                                // also sets AccessResult and AccessTimeStamp for the caller.
                                if (serialData[0] == 192) // SEND_ACCESS_DATA
                                {
                                    DateTime tmpStamp = new DateTime(Transit1_Year, Transit1_Month, Transit1_Day, Transit1_Hour, Transit1_Minute, Transit1_Second);
                                    int tmpAccessResult;
                                    if (Transit1_Result == 0) // fail
                                    {
                                        tmpAccessResult = 40; //OperationResultPMS.prPIMS_RefusedByDeviceProgrammingProblem
                                    }
                                    else
                                    {
                                        tmpAccessResult = 0; //OperationResultPMS.prPMS_NoProblems;
                                    }
                                    AccessResult = tmpAccessResult;
                                    AccessTimeStamp = tmpStamp;
                                    bigQuery.GetDeviceByID(idDevice, out currentDevice);
                                    addHistoryForStaff = BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery, ref bigLogger,
                                                                            idDevice, deviceDescription, manufacturerSystem, deviceFamily,
                                                                            Transit1_CardNumber, tmpAccessResult, (int)ApplicationHistorySourceType.hstPROGRESS,
                                                                            tmpStamp, notificationInstanceGUID, notificationAddress,
                                                                            out currentCard, out currentCustomer1,
                                                                            cryptCustomerStaffData, currentDevice.EntranceExit, askHistory);

                                    if (currentCustomer1 != null)
                                    {
                                        customerNameSurname = currentCustomer1.Surname + " " + currentCustomer1.Name;
                                    }
                                    // execute command/macro after the access
                                    if (currentCard != null)
                                    {
                                        accessManager.ExecActionAfterAccessOnDevice(currentDevice, tmpAccessResult, (int)ApplicationHistorySourceType.hstPROGRESS,
                                            currentCard.ID, currentCard.CardNumber, currentCard.CardType, currentCustomer1, 
                                            tmpStamp);
                                        // CardNumber and EventOccured are returned only when the
                                        // first transit's card is known; the second transit never
                                        // changes them.
                                        CardNumber = currentCard.CardNumber;
                                        EventOccured = 1; // progress
                                    }
                                    else
                                    {
                                        accessManager.ExecActionAfterAccessOnDevice(currentDevice, tmpAccessResult, (int)ApplicationHistorySourceType.hstPROGRESS,
                                            0, Transit1_CardNumber, CardType.ctUnknown, currentCustomer1, 
                                            tmpStamp);
                                    }
                                    if ((Transit1_Result == 0) &&
                                        posEnabled &&
                                        (currentCard == null || currentCard.POSKind != POSKind.posNotCheckOut))
                                    {
                                        SavePOSHistory(Transit1_CardNumber,
                                                       tmpStamp,
                                                       customerNameSurname,
                                                       ref currentCard);
                                    }
                                    // A second transit is processed only when its card number is
                                    // above 0. It repeats the first transit's steps with its own
                                    // fields but does not update AccessResult or AccessTimeStamp.
                                    if (Transit2_CardNumber > 0)
                                    {
                                        tmpStamp = new DateTime(Transit2_Year, Transit2_Month, Transit2_Day, Transit2_Hour, Transit2_Minute, Transit2_Second);
                                        if (Transit2_Result == 0) // fail
                                        {
                                            tmpAccessResult = 40; //OperationResultPMS.prPIMS_RefusedByDeviceProgrammingProblem
                                        }
                                        else
                                        {
                                            tmpAccessResult = 0; //OperationResultPMS.prPMS_NoProblems;
                                        }

                                        bigQuery.GetDeviceByID(idDevice, out currentDevice);
                                        // This overwrites the first transit's result, so when a
                                        // second transit is present the handshake check below
                                        // depends on its registration.
                                        addHistoryForStaff = BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery, ref bigLogger,
                                                                idDevice, deviceDescription, manufacturerSystem, deviceFamily,
                                                                Transit2_CardNumber, tmpAccessResult, (int)ApplicationHistorySourceType.hstPROGRESS,
                                                                tmpStamp, notificationInstanceGUID, notificationAddress,
                                                                out currentCard, out currentCustomer2,
                                                                cryptCustomerStaffData, currentDevice.EntranceExit, askHistory);

                                        if (currentCustomer2 != null)
                                        {
                                            customerNameSurname = currentCustomer2.Surname + " " + currentCustomer2.Name;
                                        }
                                        // execute command/macro after the access
                                        if (currentCard != null)
                                        {
                                            accessManager.ExecActionAfterAccessOnDevice(currentDevice, tmpAccessResult, (int)ApplicationHistorySourceType.hstPROGRESS,
                                                currentCard.ID, currentCard.CardNumber, currentCard.CardType, currentCustomer2, 
                                                tmpStamp);
                                        }
                                        else
                                        {
                                            accessManager.ExecActionAfterAccessOnDevice(currentDevice, tmpAccessResult, (int)ApplicationHistorySourceType.hstPROGRESS,
                                                0, Transit2_CardNumber, CardType.ctUnknown, currentCustomer2, 
                                                tmpStamp);
                                        }
                                        if ((Transit2_Result == 0) &&
                                            posEnabled &&
                                            (currentCard == null || currentCard.POSKind != POSKind.posNotCheckOut))
                                        {
                                            SavePOSHistory(Transit2_CardNumber,
                                                           tmpStamp,
                                                           customerNameSurname,
                                                           ref currentCard);
                                        }
                                    }
                                }
                                else // ROOM_ACCESS
                                {
                                    // SEND_ROOM_DATA path: code 60 for result 0 and 40 otherwise,
                                    // registered as hstCHECKOUT_OCT. No POS history is written,
                                    // and the ref parameters stay unchanged.
                                    int tmpAccessResult;
                                    if (Transit1_Result == 0) // fail
                                    {
                                        tmpAccessResult = 60; //OperationResultPMS.prPMS_NotExistingKeyAbortCheckIn
                                    }
                                    else
                                    {
                                        tmpAccessResult = 40; //OperationResultPMS.prPIMS_RefusedByDeviceProgrammingProblem;
                                    }
                                    DateTime tmpStamp = new DateTime(Transit1_Year, Transit1_Month, Transit1_Day, Transit1_Hour, Transit1_Minute, Transit1_Second);
                                    bigQuery.GetDeviceByID(idDevice, out currentDevice);
                                    addHistoryForStaff = BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery, ref bigLogger,
                                                                            idDevice, deviceDescription, manufacturerSystem, deviceFamily,
                                                                            Transit1_CardNumber, tmpAccessResult, (int)ApplicationHistorySourceType.hstCHECKOUT_OCT,
                                                                            tmpStamp, notificationInstanceGUID, notificationAddress,
                                                                            out currentCard, out currentCustomer3,
                                                                            cryptCustomerStaffData, currentDevice.EntranceExit, askHistory);

                                    if (currentCustomer3 != null)
                                    {
                                        customerNameSurname = currentCustomer3.Surname + " " + currentCustomer3.Name;
                                    }
                                    // execute command/macro after the access
                                    if (currentCard != null)
                                    {
                                        accessManager.ExecActionAfterAccessOnDevice(currentDevice, tmpAccessResult, (int)ApplicationHistorySourceType.hstCHECKOUT_OCT,
                                            currentCard.ID, currentCard.CardNumber, currentCard.CardType, currentCustomer3, 
                                            tmpStamp);
                                    }
                                    else
                                    {
                                        accessManager.ExecActionAfterAccessOnDevice(currentDevice, tmpAccessResult, (int)ApplicationHistorySourceType.hstCHECKOUT_OCT,
                                            0, Transit1_CardNumber, CardType.ctUnknown, currentCustomer3, 
                                            tmpStamp);
                                    }

                                    // Second room transit, again only when its card number is
                                    // above 0.
                                    if (Transit2_CardNumber > 0)
                                    {
                                        if (Transit2_Result == 0)
                                        {
                                            tmpAccessResult = 60; //OperationResultPMS.prPMS_NotExistingKeyAbortCheckIn
                                        }
                                        else
                                        {
                                            tmpAccessResult = 40; //OperationResultPMS.prPIMS_RefusedByDeviceProgrammingProblem;
                                        }
                                        tmpStamp = new DateTime(Transit2_Year, Transit2_Month, Transit2_Day, Transit2_Hour, Transit2_Minute, Transit2_Second);
                                        // currentDevice is not queried again here; the record
                                        // loaded for the first transit supplies EntranceExit and
                                        // is passed to the actions.
                                        addHistoryForStaff = BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery, ref bigLogger,
                                                                                idDevice, deviceDescription, manufacturerSystem, deviceFamily,
                                                                                Transit2_CardNumber, tmpAccessResult, (int)ApplicationHistorySourceType.hstCHECKOUT_OCT,
                                                                                tmpStamp, notificationInstanceGUID, notificationAddress,
                                                                                out currentCard, out currentCustomer4,
                                                                                cryptCustomerStaffData, currentDevice.EntranceExit, askHistory);
                                        if (currentCustomer4 != null)
                                        {
                                            customerNameSurname = currentCustomer4.Surname + " " + currentCustomer4.Name;
                                        }
                                        // execute command/macro after the access
                                        bigLogger.Log(99, "ExecActionOnDevice:exec commands...");
                                        if (currentCard != null)
                                        {
                                            accessManager.ExecActionAfterAccessOnDevice(currentDevice, tmpAccessResult, (int)ApplicationHistorySourceType.hstCHECKOUT_OCT,
                                                currentCard.ID, currentCard.CardNumber, currentCard.CardType, currentCustomer4, 
                                                tmpStamp);
                                        }
                                        else
                                        {
                                            accessManager.ExecActionAfterAccessOnDevice(currentDevice, tmpAccessResult, (int)ApplicationHistorySourceType.hstCHECKOUT_OCT,
                                                0, Transit2_CardNumber, CardType.ctUnknown, currentCustomer4, 
                                                tmpStamp);
                                        }
                                    }
                                }
                            }
                            // Same five-condition handshake as in RD_ACC_DATA_Updated; for
                            // IsMillenium devices the ACK is followed by SendREADACCDATA.
                            if ((!pollingCycle) &&
                                    addHistoryForStaff &&
                                    (DeviceNotificationMethod == AccessNotificationMethod.apiINTERNAL_TO_PMS) &&
                                    (DeviceFamily == DeviceFamily.dfDPR) &&
                                    handshakeEnabled)
                            {
                                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - ACC14_Updated: SendACK (SpontaneousEmission, HandshakeEnabled, CardReader)!");
                                SendACK();
                                if (IsMillenium)
                                {
                                    SendREADACCDATA();
                                }
                            }
                            break;
                        // AUTH_REQUEST carries a single transit. It follows the 192 path for that
                        // transit, except that a device with the asWHOLE_CENTRALIZED strategy gets
                        // its result from a central query.
                        case 202: // AUTH_REQUEST
                            bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - ACC14_Updated: SEND_AUTH_REQUEST received");
                            DecodeTransitData(serialData);
                            if (pollingCycle)
                            {
                                if (transitCounterReceived.Contains(PackageCounter))
                                {
                                    bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - ACC14_Updated: package number " + PackageCounter.ToString() + " already received!!!. Set pollingError=TRUE!!!");
                                    pollingError = true;
                                }
                                else
                                {
                                    bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - ACC14_Updated: package number " + PackageCounter.ToString() + " received for first time!");
                                    transitCounterReceived.Add(PackageCounter);
                                }
                            }

                            if ((WaitingResponse == MAC_Response.mrREADING_CONTROLLER_INFORMATION) && (WaitingResponseAddress == ACC14_Address))
                            {
                                IsWaitingResponse = false;
                            }

                            int EmbeddedAccessResult;
                            // if the device is related to the programmer program the card anyway
                            bool addHistoryForSTAFF = false;
                            if (isProgrammer)
                            {
                                addHistoryForSTAFF = true;
                            }
                            else
                            {
                                askHistory = (pollingCycle == false) && (DeviceNotificationMethod == AccessNotificationMethod.apiINTERNAL_TO_PMS);
                                if (serialData[0] == 202)
                                {
                                    DateTime tmpStamp = new DateTime(Transit1_Year, Transit1_Month, Transit1_Day, Transit1_Hour, Transit1_Minute, Transit1_Second);
                                    if (Transit1_Result == 0) // fail
                                    {
                                        EmbeddedAccessResult = 40; //OperationResultPMS.prPIMS_RefusedByDeviceProgrammingProblem
                                    }
                                    else
                                    {
                                        EmbeddedAccessResult = 0; //OperationResultPMS.prPMS_NoProblems;
                                    }
                                    AccessResult = EmbeddedAccessResult;
                                    AccessTimeStamp = tmpStamp;
                                    bigQuery.GetDeviceByID(idDevice, out currentDevice);
                                    // For centrally decided devices,
                                    // GetAccessResultOnDeviceCentralized replaces the result
                                    // derived from Transit1_Result, and the new value is both
                                    // returned to the caller and registered.
                                    if (currentDevice.AccessStrategy == AccessStrategy.asWHOLE_CENTRALIZED)
                                    {
                                        bigQuery.GetAccessResultOnDeviceCentralized(currentDevice, -1, Transit1_CardNumber, "", out EmbeddedAccessResult);
                                        AccessResult = EmbeddedAccessResult;
                                    }

                                    addHistoryForSTAFF = BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery, ref bigLogger,
                                                                            idDevice, deviceDescription, manufacturerSystem, deviceFamily,
                                                                            Transit1_CardNumber, EmbeddedAccessResult, (int)ApplicationHistorySourceType.hstPROGRESS,
                                                                            tmpStamp, notificationInstanceGUID, notificationAddress,
                                                                            out currentCard, out currentCustomer5,
                                                                            cryptCustomerStaffData, currentDevice.EntranceExit, askHistory);

                                    if (currentCustomer5 != null)
                                    {
                                        customerNameSurname = currentCustomer5.Surname + " " + currentCustomer5.Name;
                                    }
                                    // execute command/macro after the access
                                    if (currentCard != null)
                                    {
                                        accessManager.ExecActionAfterAccessOnDevice(currentDevice, EmbeddedAccessResult, (int)ApplicationHistorySourceType.hstPROGRESS,
                                            currentCard.ID, currentCard.CardNumber, currentCard.CardType, currentCustomer5, 
                                            tmpStamp);
                                        CardNumber = currentCard.CardNumber;
                                        EventOccured = 1; // progress
                                    }
                                    else
                                    {
                                        accessManager.ExecActionAfterAccessOnDevice(currentDevice, EmbeddedAccessResult, (int)ApplicationHistorySourceType.hstPROGRESS,
                                            0, Transit1_CardNumber, CardType.ctUnknown, currentCustomer5, 
                                            tmpStamp);
                                    }
                                    // The POS check still uses the device's Transit1_Result, not
                                    // the centrally decided result.
                                    if ((Transit1_Result == 0) &&
                                        posEnabled &&
                                        (currentCard == null || currentCard.POSKind != POSKind.posNotCheckOut))
                                    {
                                        SavePOSHistory(Transit1_CardNumber,
                                                       tmpStamp,
                                                       customerNameSurname,
                                                       ref currentCard);
                                    }
                                }
                            }
                            // Same handshake conditions as for the other transits, but an
                            // AUTH_REQUEST gets only the ACK, with no SendREADACCDATA even for
                            // IsMillenium devices.
                            if ((!pollingCycle) &&
                                    addHistoryForSTAFF &&
                                    (DeviceNotificationMethod == AccessNotificationMethod.apiINTERNAL_TO_PMS) &&
                                    (DeviceFamily == DeviceFamily.dfDPR) &&
                                    handshakeEnabled)
                            {
                                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - ACC14_Updated: SendACK (SpontaneousEmission, HandshakeEnabled, CardReader)!");
                                SendACK();
                            }
                            break;
                        // Device status reply: decodes the status and releases a MakeRequestStatus
                        // wait for mrREADING_CONTROLLER_STATUS on ACC14_Address.
                        case 193: // SEND_DEVICE_STATUS
                            bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - ACC14_Updated: SEND_DEVICE_STATUS received");
                            DecodeDeviceStatusData(serialData);
                            if (WaitingResponse == MAC_Response.mrREADING_CONTROLLER_STATUS)
                            {
                                if (WaitingResponseAddress == ACC14_Address)
                                {
                                    IsWaitingResponse = false;
                                }
                            }
                            break;
                        // PBI status reply: releases a mrREADING_PBI_STATUS wait, registers the
                        // reported card as an hstCHECKOUT_OCT access, runs the post-access actions
                        // and copies the room flags into every related environment. Unlike the
                        // transit frames, it ignores isProgrammer and pollingCycle.
                        case 210: // SEND_PBI_STATUS
                            bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - ACC14_Updated: SEND_PBI_STATUS received");
                            DecodePBIStatusData(serialData);
                            if (WaitingResponse == MAC_Response.mrREADING_PBI_STATUS)
                            {
                                if (WaitingResponseAddress == ACC14_Address)
                                {
                                    IsWaitingResponse = false;
                                }
                            }
                            // Result 0 maps to code 40 and any other result to 60, the reverse of
                            // the room-data mapping.
                            int pbiAccessResult = (PBI_Result == 0 ? 40 : 60);
                            DateTime AccTimeStamp2 = new DateTime(PBI_Year, PBI_Month, PBI_Day, PBI_Hour, PBI_Minute, PBI_Second);
                            askHistory = (pollingCycle == false) && (DeviceNotificationMethod == AccessNotificationMethod.apiINTERNAL_TO_PMS);
                            bigQuery.GetDeviceByID(idDevice, out currentDevice);
                            // The bool result is ignored here, so a PBI frame never triggers the
                            // handshake ACK through this call.
                            BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery, ref bigLogger,
                                idDevice, deviceDescription, manufacturerSystem, deviceFamily,
                                PBI_CardNumber, pbiAccessResult, (int)ApplicationHistorySourceType.hstCHECKOUT_OCT,
                                AccTimeStamp2, notificationInstanceGUID, notificationAddress,
                                out currentCard, out currentCustomer6,
                                cryptCustomerStaffData, currentDevice.EntranceExit, askHistory);
                            if (currentCustomer6 != null)
                            {
                                customerNameSurname = currentCustomer6.Surname + " " + currentCustomer6.Name;
                            }
                            if (currentCard != null)
                            {
                                accessManager.ExecActionAfterAccessOnDevice(currentDevice, pbiAccessResult, (int)ApplicationHistorySourceType.hstCHECKOUT_OCT,
                                    currentCard.ID, currentCard.CardNumber, currentCard.CardType, currentCustomer6, 
                                    AccTimeStamp2);
                            }
                            else
                            {
                                accessManager.ExecActionAfterAccessOnDevice(currentDevice, pbiAccessResult, (int)ApplicationHistorySourceType.hstCHECKOUT_OCT,
                                    0, PBI_CardNumber, CardType.ctUnknown, currentCustomer6, 
                                    AccTimeStamp2);
                            }

                            // Every environment gets the same four flags from the PBI status,
                            // inverted where the decoded flag is phrased negatively (dirty,
                            // maintenance not required), and is saved as System.
                            if (environments != null)
                            {
                                if (environments.Count > 0)
                                {
                                    bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - ACC14_Updated: set related environments status (IsClean=" + (PBI_RoomDirty == false).ToString().ToUpper() + ", IsMinibarOK=" + PBI_MiniBarFull.ToString().ToUpper() + ")");
                                    for (int i = 0; i < environments.Count; i++)
                                    {
                                        environments[i].IsClean = !PBI_RoomDirty;
                                        environments[i].IsMinibarOK = PBI_MiniBarFull;
                                        environments[i].IsMaintenanceRequired = !PBI_MaintenanceNotRequired;
                                        environments[i].IsRoomAvailable = PBI_RoomAvailable;
                                        environments[i].SaveChanges("System");
                                    }
                                }
                            }

                            // IsMillenium devices acknowledge every PBI status frame and request
                            // access data, regardless of poll state or handshakeEnabled.
                            if (IsMillenium)
                            {
                                SendACK();
                                SendREADACCDATA();
                            }

                            break;
                    }
                }
                currentCard = null;
            }
            catch (Exception ex)
            {
                // Errors end processing of the frame and are logged with their message only.
                bigLogger.Log(99, this.GetType().Name, "ACC14_Updated", ex.Message);
            }
        }

       
        /// <summary>
        /// Telegrams on ACC1 are only logged.
        /// </summary>
        public void ACC1_Updated(string Value)
        {
            bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - ACC1_Updated: value '" + Value + "' (not implemented yet)");
        }

        #endregion Manage data updating

        #region Polling
        /// <summary>
        /// Sends a status request and waits up to pollingWaitStatusResponse seconds for
        /// IsWaitingResponse to clear; the return value says whether it cleared. If
        /// IsWaitingResponse is already false when the wait begins, success is reported without
        /// waiting.
        /// </summary>
        private bool MakeRequestStatus()
        {
            bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestStatus start...");
            long DelayedHandle;
            string address;
            object Data = GetStringForReadStatus(out address);
            // With msTacteo the request is a read of the address returned by
            // GetStringForReadStatus, and the built Data is not sent; every other system writes
            // Data to that address with no delay.
            if (manufacturerSystem == ManufacturerSystem.msTacteo)
                {
                    bigSrv3.Read(
                                     InstanceGUID,    //id dispositivo
                                     address,     //indirizzo dell'acc1
                                 0, //messaggio
                                 BIGServer3.ReadFrom.rfDevice,
                                 out DelayedHandle,
                                 BIGServer3.Priority.prLow);
              }
            else
            bigSrv3.Write(
                                                    InstanceGUID, //id dispositivo
                                                     address, //indirizzo dell'acc1
                                                     Data, //messaggio
                                                     0,  //delay rispetto alla ricezione
                                                     out DelayedHandle,  //codice di ritorno
                                                     "",
                                                     "",
                                                     "",
                                                     false,
                                                     BIGServer3.Priority.prLow,
                                                     BIGServer3.WriteCase.wcWrite);
            // Checks the flag every 100 ms. With the default of 2 s the counter runs 2000, 1900 …
            // 0, -100, so the loop gives up after 21 sleeps, about 2.1 s. Only another thread,
            // such as ACC14_Updated handling the reply, can clear IsWaitingResponse in the
            // meantime.
            bool TimeExpired = false;
            int TimeOutMilliseconds = pollingWaitStatusResponse * 1000;
            int IntervalMilliseconds = 100; // 10 times per second
            while (IsWaitingResponse && !TimeExpired)
            {
                Thread.Sleep(IntervalMilliseconds);
                TimeOutMilliseconds -= IntervalMilliseconds;
                if (TimeOutMilliseconds < 0)
                {
                    TimeExpired = true;
                }
             }
            if (IsWaitingResponse)
            {
                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestStatus timeout!!!");
            }
            else
            {
                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestStatus successfully");
            }
            return !IsWaitingResponse;
        }

        /// <summary>
        /// Same request-and-wait as MakeRequestStatus, but for the PBI status; it is always sent as
        /// a write and is also bounded by pollingWaitStatusResponse.
        /// </summary>
        private bool MakeRequestPBIStatus()
        {
            bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestPBIStatus start...");
            long DelayedHandle;
            string address;
            object Data = GetStringForReadPBIStatus(out address);
            bigSrv3.Write(
                                                    InstanceGUID, //id dispositivo
                                                     address, //indirizzo dell'acc1
                                                     Data, //messaggio
                                                     0,  //delay rispetto alla ricezione
                                                     out DelayedHandle,  //codice di ritorno
                                                     "",
                                                     "",
                                                     "",
                                                     false,
                                                     BIGServer3.Priority.prLow,
                                                     BIGServer3.WriteCase.wcWrite);

            bool TimeExpired = false;
            int TimeOutMilliseconds = pollingWaitStatusResponse * 1000;
            int IntervalMilliseconds = 100; // 10 times per second
            while (IsWaitingResponse && !TimeExpired)
            {
                Thread.Sleep(IntervalMilliseconds);
                TimeOutMilliseconds -= IntervalMilliseconds;
                if (TimeOutMilliseconds < 0)
                {
                    TimeExpired = true;
                }
            }
            if (IsWaitingResponse)
            {
                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestPBIStatus timeout!!!");
            }
            else
            {
                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestPBIStatus successfully");
            }
            return !IsWaitingResponse;
        }

        /// <summary>
        /// Prepares a batch: zeroes the expected telegram count, clears the received counters
        /// (creating the list if it is null) and clears pollingError.
        /// </summary>
        private void ResetPollingData()
        {
            transitTelegramToReceive = 0;
            if (transitCounterReceived == null)
            {
                transitCounterReceived = new List<int>();
            }
            transitCounterReceived.Clear();
            pollingError = false;
        }
        /// <summary>
        /// Reads pending transits in batches. For each batch it resets the counters, picks the
        /// request message and sends it. It then waits first for IsWaitingResponse and then for the
        /// remaining telegrams, and on success sends an ACK and pauses before the next batch. The
        /// first failed batch stops the loop and makes the method return false.
        /// </summary>
        private bool MakeRequestTransit(bool All)
        {
            bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestTransit start...");
            bool IsOK = true;
            long DelayedHandle;
            string Data = null;
            // All reads every pending transit; otherwise the count is capped, so 300 pending with
            // the default 254 gives 254.
            int transitToRequest = DeviceTransitToRead;
            if (All == false)
            {
                transitToRequest = Math.Min(pollingTransitToRead, DeviceTransitToRead);
            }
            bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestTransit: " + transitToRequest.ToString() + " transit to read.");

            bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestTransit: " + pollingMaxTransitToReadForRequest.ToString() + " transit to read for each request.");

            // Ceiling division: 25 transits with a batch size of 10 give 2 full batches plus one
            // of 5, so 3 requests. With 0 transits no request is sent and the method returns true.
            int numberOfRequests = transitToRequest / pollingMaxTransitToReadForRequest;
            if ((transitToRequest % pollingMaxTransitToReadForRequest) > 0)
            {
                numberOfRequests++;
            }
            bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestTransit: " + numberOfRequests.ToString() + " requests to do.");

            for (int i = 1; i <= numberOfRequests; i++)
            {
                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestTransit: start request " + i.ToString());
                // Resets before every batch, so duplicate package counters are detected only
                // within one batch.
                ResetPollingData();
                int transitToRequestForThisRequest = pollingMaxTransitToReadForRequest;
                if ((i == numberOfRequests) && ((transitToRequest % pollingMaxTransitToReadForRequest) > 0))
                {
                    transitToRequestForThisRequest = transitToRequest % pollingMaxTransitToReadForRequest;
                }
                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestTransit: " + transitToRequestForThisRequest.ToString() + " transit to read for this request.");
                // One telegram per two transits, rounded up: 10 transits expect 5 telegrams, and a
                // final batch of 5 expects 3.
                transitTelegramToReceive = transitToRequestForThisRequest / 2 + transitToRequestForThisRequest % 2;
                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestTransit: " + transitTelegramToReceive.ToString() + " telegrams transit to receive.");
                object writeMessage;
                // Batches of more than 2 transits use the RD_ACC_DATA14 message; 1 or 2 use
                // RD_ACC_DATA. Data is passed by ref to the builder and is then used as the target
                // address below.
                if (transitToRequestForThisRequest > 2)
                {
                    bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestTransit: send request RD_ACC_DATA14.");
                    writeMessage = GetStringForReadAccData14(transitToRequestForThisRequest, ref Data);
                }
                else
                {
                    bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestTransit: send request RD_ACC_DATA.");
                    writeMessage = GetStringForReadAccData(ref Data);
                }
                // make the request
                if (IsTacteo)
                {
                    // IsTacteo devices get a read of the Data address instead, and writeMessage is
                    // not sent.
                    bigSrv3.Read(
                                     InstanceGUID,    //id dispositivo
                                     Data,     //indirizzo dell'acc1
                                 0, //messaggio
                                 BIGServer3.ReadFrom.rfDevice,
                                 out DelayedHandle,
                                 BIGServer3.Priority.prLow);

                }
                else
                {
                    bigSrv3.Write(
                                                    InstanceGUID, //id dispositivo
                                                     Data, //indirizzo dell'acc1
                                                     writeMessage, //messaggio
                                                     0,  //delay rispetto alla ricezione
                                                     out DelayedHandle,  //codice di ritorno
                                                     "",
                                                     "",
                                                     "",
                                                     false,
                                                     BIGServer3.Priority.prLow,
                                                     BIGServer3.WriteCase.wcWrite);
                }
                // wait for response (IsWaitingResponse became false OR timeout OR pollingError)
                bool TimeExpired = false;
                // With the default of 1 s this loop ends after at most 11 sleeps, about 1.1 s.
                int TimeOutMilliseconds = pollingWaitTransitResponse * 1000;
                int IntervalMilliseconds = 100; // 10 times per second
                while (IsWaitingResponse && (!TimeExpired))
                {
                    Thread.Sleep(IntervalMilliseconds);
                    TimeOutMilliseconds -= IntervalMilliseconds;
                    if (TimeOutMilliseconds < 0)
                    {
                        TimeExpired = true;
                    }
                }
                // A batch fails when the reply flag never cleared or a handler saw a repeated
                // package counter.
                if (TimeExpired || pollingError)
                {
                    bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestTransit: timeout or polling error!!!");
                    IsOK = false;
                }
                else
                {
                    if (transitCounterReceived.Count < transitTelegramToReceive)
                    {
                        bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestTransit: wait for receiving at least first telegram (received " + transitCounterReceived.Count.ToString() + " of " + transitTelegramToReceive.ToString() + ")");
                        // Allows 500 ms per missing telegram: expecting 5 with 2 received waits up
                        // to 1500 ms, ending early on pollingError.
                        TimeOutMilliseconds = (transitTelegramToReceive - transitCounterReceived.Count) * 500;
                        TimeExpired = false;
                        while ((transitCounterReceived.Count < transitTelegramToReceive) && (!pollingError) && (!TimeExpired))
                        {
                            Thread.Sleep(IntervalMilliseconds);
                            TimeOutMilliseconds -= IntervalMilliseconds;
                            if (TimeOutMilliseconds < 0)
                            {
                                TimeExpired = true;
                            }
                        }
                        bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestTransit: telegram received " + transitCounterReceived.Count.ToString() + " of " + transitTelegramToReceive.ToString() + ", polling error " + pollingError.ToString().ToUpper());
                        // Success requires exactly the expected number of distinct counters and no
                        // repeat.
                        IsOK = (transitCounterReceived.Count == transitTelegramToReceive) && (!pollingError);
                    }
                    else
                    {
                        IsOK = true;
                    }
                }
                if (!IsOK)
                {
                    bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestTransit: exit from requests loop for error.");
                    // Stops at the first failed batch; no ACK is sent for it and later batches are
                    // not requested.
                    break;
                }
                // send ACK
                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestTransit: send ACK.");
                // Acknowledges the batch. The handlers do not send the handshake ACK while
                // pollingCycle is set, so this is the only ACK for polled transit data.
                SendACK();
                if (i < numberOfRequests)
                {
                    bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' - MakeRequestTransit: wait before next request...");
                    // There is no pause after the last batch.
                    Thread.Sleep(pollingWaitBetweenTransitRequest * 1000);
                }
            }

            // Reports the last batch's result, which is true only when every batch succeeded,
            // since the loop breaks on the first failure.
            return IsOK;
        }

        /// <summary>
        /// Repeats MakeRequestStatus until a reply arrives or MaxAttempts tries are used; with the
        /// default 3 and about 2.1 s each, that is up to about 6.3 s. A MaxAttempts of 0 or less
        /// returns false without sending anything.
        /// </summary>
        public bool RequestDeviceStatus(int MaxAttempts = 3)
        {
            int attempt = 0;
            Boolean ret = false;
            while ((attempt < MaxAttempts) && (!ret))
            {
                attempt++;
                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' read status (attempt " + attempt.ToString() + ")");
                ret = MakeRequestStatus();
            }
            if (!ret)
            {
                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' read status FAILED!");
            }
            return ret;
        }

        /// <summary>
        /// Same retry loop as RequestDeviceStatus, applied to the PBI status.
        /// </summary>
        public bool RequestPBIStatus(int MaxAttempts = 3)
        {
            int attempt = 0;
            Boolean ret = false;
            while ((attempt < MaxAttempts) && (!ret))
            {
                attempt++;
                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' read PBI status (attempt " + attempt.ToString() + ")");
                ret = MakeRequestPBIStatus();
            }
            if (!ret)
            {
                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' read PBI status FAILED!");
            }
            return ret;
        }

        /// <summary>
        /// Marks the poll for the handlers while the transits are read and clears the mark
        /// afterwards; a failed read is only logged. dfRM devices that notify apiPMS_TO_INTERNAL
        /// then request the PBI status, after pollingCycle is back to false.
        /// </summary>
        public void RequestReadTransit(bool ReadAll)
        {
            pollingCycle = true;
            if (!MakeRequestTransit(ReadAll))
            {
                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' RequestReadTransit return FALSE.");
            }
            pollingCycle = false;
            if ((deviceFamily == DeviceFamily.dfRM)
                && (DeviceNotificationMethod == AccessNotificationMethod.apiPMS_TO_INTERNAL))
            {
                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' make RequestPBIStatus.");
                RequestPBIStatus();
            }
        }

        /// <summary>
        /// Entry point of a poll round. It reads the device status with retries, and only if that
        /// succeeded and transits are pending does it read them: all of them, or a capped number
        /// according to the pending-count threshold.
        /// </summary>
        public void StartPolling(bool ReadAll)
        {
            bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' start RequestDeviceStatus, ReadAll = " + ReadAll.ToString() + ".");
            if (RequestDeviceStatus())
            {
                bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' DeviceTransitToRead = " + DeviceTransitToRead.ToString() + ".");
                if (DeviceTransitToRead > 0)
                {
                    if (ReadAll)
                    {
                        RequestReadTransit(true);
                    }
                    else
                    {
                        // Example with defaults: with 3 transits pending every round, rounds 1 to
                        // 4 only raise ignoredLoop to 4, and round 5 raises it to 5, reaches
                        // PollingMaxIgnoredLoop and reads. A round with 10 or more pending reads
                        // at once.
                        if (DeviceTransitToRead < pollingMinTransitForRead)
                        {
                            bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' DeviceTransitToRead lower then pollingMinTransitForRead (" + pollingMinTransitForRead.ToString() + ")!");
                            ignoredLoop++;
                        }
                        bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' ignoredLoop=" + ignoredLoop.ToString() + ", pollingMaxIgnoredLoop=" + pollingMaxIgnoredLoop.ToString());
                        if ((DeviceTransitToRead >= pollingMinTransitForRead) || (ignoredLoop >= pollingMaxIgnoredLoop))
                        {
                            bigLogger.Log(99, "CyriDor - MAC Device '" + InstanceGUID + "_" + deviceDescription + "' DeviceTransitToRead start reading transit...");
                            ignoredLoop = 0;
                            RequestReadTransit(false);
                        }
                    }
                }
            }
        }

        #endregion
    }

}
