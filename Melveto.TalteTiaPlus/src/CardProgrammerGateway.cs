/*
 * Bridges a USB card programmer to the gateway server's TCP clients. Write and read requests,
 * named by command strings, are dispatched to one CardProgrammerDevice instance. Each request is
 * answered with an ACK or NACK, and read results are pushed to clients as typed messages. Two
 * background threads cooperate. LookingForDevices scans for the programmer and opens it, pausing
 * about 20 seconds between passes, and it starts CheckingForHardwareKeyPresence once a device is
 * found. That second thread polls the hardware key, keeps the 16-byte AES key shared with the
 * programmer in step, aborts the scanning thread when the key disappears, and is itself aborted by
 * the scanner when no device is found. The volatile flags requestWIP and readingRequest are set
 * while requests run: the first makes the key thread skip a cycle, and the second keeps
 * card-placed events from duplicating a client read.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using BIG.Shared.Classes;
using BIG.Static;

using Melveto.TalteTiaPlus;
using System.Xml;
using System.Threading;
using System.Xml.XPath;
using System.IO;

using System.Security.Cryptography;

using Melveto.Classes.SentinelHardwarekey;

namespace Melveto.TalteTiaPlus
{
    /// <summary>
    /// Gateway server whose behaviour is supplied through the FinalGateway* overrides that the base
    /// class invokes. All device traffic goes through the VWCCPD field, which is created in
    /// FinalGatewayStart. The cryptoKeyForCardProgrammerCommunicationPresent flag decides whether
    /// client requests and pushed card events are let through.
    /// </summary>
    public class CardProgrammerGateway : BIG.Gateways.Classes.BIGGatewayServer
    {

        /// <summary>
        /// Error codes returned as the code text of NACKs. 60001 is used for malformed input,
        /// unknown commands and caught exceptions in the request handlers. 60004 is used by
        /// FinalGatewayCheckElaborateNewMessageAllowed together with the description below.
        /// </summary>
        private const int INFOCODE_VWCCP_COMMAND_ERROR = 60001;
        private const int INFOCODE_VWCCP_CONNECTION_ERROR = 60002;
        private const int INFOCODE_VWCCP_TIMEOUT_ERROR = 60003;
        private const int INFOCODE_VWCCP_HARDWARE_KEY_NOT_FOUND = 60004;
        private const string INFOCODE_VWCCP_HARDWARE_KEY_NOT_FOUND_DESC = "Hardware key not found";

        /// <summary>
        /// Single device object shared by the request handlers, both threads and the event
        /// handlers. It stays null until FinalGatewayStart builds it, which is why
        /// ReadBlockAddressStart tests it before pushing addresses.
        /// </summary>
        private CardProgrammerDevice VWCCPD;

        /// <summary>
        /// Result of the latest scan in LookingForDevices. A value of 0 at the end of a pass makes
        /// that thread abort the hardware-key thread. A pass that takes the "already open" shortcut
        /// leaves the previous count untouched.
        /// </summary>
        private int devicesCount;

        /// <summary>
        /// One-shot switch so the programmer's version is logged once after an open, an attach
        /// event or a successful key change, instead of on every 60-second cycle.
        /// </summary>
        private bool logDeviceVersion = true;
        
        /// <summary>
        /// Counts failed version reads and is kept at 1 or 2. The hardware-key thread only takes
        /// its long 60-second wait when this is back at 1, so a failure shortens the retry interval
        /// to 1 second.
        /// </summary>
        private int readDeviceVersionAttempt = 1;
        /// <summary>
        /// Outcome of the most recent ReadDeviceVersion call.
        /// FinalGatewayGetInfo_DeviceConnectionStatus reports it as code 3001 or 3000.
        /// </summary>
        private bool lastReadDeviceVersionWork;

        /// <summary>
        /// Holds the array returned by the hardware key, and 16 bytes are expected. During key
        /// rotation its contents are overwritten in place with Array.Copy, so the same array object
        /// ends up holding the new key.
        /// </summary>
        private byte[] cryptoKeyForCardProgrammerCommunication;
        /// <summary>
        /// Master gate for client requests, card-data pushes and device info messages. It is set
        /// true at start so early requests are admitted. The hardware-key thread clears it when the
        /// key is missing, null, the wrong length, or when that thread throws.
        /// </summary>
        private bool cryptoKeyForCardProgrammerCommunicationPresent;
        /// <summary>
        /// Serial of the hardware key seen last, where 0 means none has been seen yet. A later
        /// difference is treated as a hardware change and triggers a new AES key.
        /// </summary>
        private long hardwareKeySerialNumber;

        /// <summary>
        /// Number of consecutive empty scans before LookingForDevices goes quiet. With a 20-second
        /// pause per pass, 30 empty scans amount to about ten minutes.
        /// </summary>
        private int maxCheckDeviceAttached = 30;
        /// <summary>
        /// When false, the scanner stops logging routine search messages and
        /// FinalGatewayLoadSettings skips reloading. It is set back to true as soon as a programmer
        /// is found again.
        /// </summary>
        private bool logActivities = true;

        /// <summary>
        /// Background loop threads. Each loop exits when its own thread's state is no longer
        /// Running. A null reference means the thread is not running, and each thread starts or
        /// aborts the other.
        /// </summary>
        private System.Threading.Thread checkingHardwareKeyPresence;
        private System.Threading.Thread lookingForDevicePresence;

        /// <summary>
        /// Set during client reads of card data. It is checked by VWCCPD_CardOnProgrammer so a card
        /// read on request is not also pushed as an unsolicited AC_CARDDATA message.
        /// </summary>
        private volatile bool readingRequest;

        /// <summary>
        /// Consecutive scans that found no programmer. It is reset to 0 on any find and compared
        /// with maxCheckDeviceAttached.
        /// </summary>
        private int checkDeviceAttached;

        /// <summary>
        /// Starts true so the first failed key check logs "Gateway disabled" once. Later failures
        /// stay silent until the key returns and the flag is set again.
        /// </summary>
        private volatile bool hwKeyPresent = true;

        /// <summary>
        /// True while a request handler is driving the device. The hardware-key thread then skips
        /// its checks and waits up to 10 seconds, so key rotation or resets do not interleave with
        /// card operations.
        /// </summary>
        private volatile bool requestWIP;

        /// <summary>
        /// Default base block addresses for the two card applications, which XML settings can
        /// override. The matching trailer address is derived as base + 3: 0x4 gives 0x7 and 0x8
        /// gives 0xB.
        /// </summary>
        private byte data1_BaseBlockAddress = 0x4;
        private byte data2_BaseBlockAddress = 0x8;

        /// <summary>
        /// Settings for the secondary encoder path. They are passed to the device constructor and
        /// can be changed later through ReadBlockAddressStart or the AC_CISA_ACTIVE command.
        /// </summary>
        private bool cisaActive = false;
        private byte data1_CISABaseBlockAddress = 0xc;

        #region "Costruttori"

        /// <summary>
        /// Constructor for database-backed settings. Both constructors pass the same gateway kind,
        /// set the same display name and set the base flag ignoreRefreshTimer. No device or thread
        /// is created until FinalGatewayStart runs.
        /// </summary>
        public CardProgrammerGateway(ref Logger BigLogger, string DBConnectionString, int TCPPort, int DBID, string InstanceGUID) :
            base((BIG.Static.Enum.GatewayKind)20
            , ref BigLogger, DBConnectionString, TCPPort, DBID, InstanceGUID, false, false
            , "")
        {
            Name = "Melveto TalteTia USB Card Programmer Gateway";
            this.ignoreRefreshTimer = true;            
        }

        /// <summary>
        /// Variant taking an XML settings document instead of a database connection string; its
        /// body is otherwise identical to the constructor above.
        /// </summary>
        public CardProgrammerGateway(ref Logger BigLogger, ref XmlDocument Settings, int TCPPort, string InstanceGUID) :
            base((BIG.Static.Enum.GatewayKind)20
            ,
            ref BigLogger, ref Settings, TCPPort, InstanceGUID, false, 60)
        {
            Name = "Melveto TalteTia USB Card Programmer Gateway";
            this.ignoreRefreshTimer = true;
        }
        #endregion

        #region "Distruttore"
        ~CardProgrammerGateway()
        {

        }
        #endregion

        #region "Reimposizioni virtual override"

        /// <summary>
        /// Start sequence: read addresses from settings, build the device with them, hook the
        /// encoder events, mark the device as not yet verified, then start only the scanning
        /// thread. Returns true unless one of these steps throws, in which case the exception
        /// message is logged and false is returned.
        /// </summary>
        public override bool FinalGatewayStart(int DevicekindInt = 0, int DevicekindString = 0
            , int DevicekindBoolean = 0)
        {
            Boolean retValue = false;

            try
            {

                // Runs before VWCCPD exists, so on first start it only updates the address fields,
                // which are then handed to the constructor below.
                ReadBlockAddressStart(this.readSettingsFromDB);

                VWCCPD = new CardProgrammerDevice(ref bigLogger, data1_BaseBlockAddress, data2_BaseBlockAddress
                    , data1_CISABaseBlockAddress, cisaActive);

                // These two events are subscribed once here. The device events (attach, remove,
                // command error, card) are subscribed in LookingForDevices after a successful
                // open.
                VWCCPD.CISADeamonRunning += VWCCPD_CISADeamonRunning;
                VWCCPD.CISAEncoderConnected += VWCCPD_CISAEncoderConnected;

                // With both flags false, LookingForDevices will not report "Device connection ok"
                // through its shortcut until the hardware-key thread completes a clean cycle and
                // sets them to true.
                VWCCPD.Erased = false;
                VWCCPD.Resetted = false;

                // Optimistic until the hardware-key thread gives its first verdict, so requests
                // arriving right after start pass the admission check.
                this.cryptoKeyForCardProgrammerCommunicationPresent = true;

                // The hardware-key thread is not started here; LookingForDevices starts it once at
                // least one programmer is found.
                this.lookingForDevicePresence = new System.Threading.Thread(new System.Threading.ThreadStart(LookingForDevices));
                this.lookingForDevicePresence.Start();

                retValue = true;
                
            }
            catch (Exception ex)
            {
                // Any exception in the sequence is logged at level 10 and the method reports
                // failure through retValue.
                bigLogger.Log(10, ex.Message);
            }

            return retValue;
        }

        /// <summary>
        /// Reads the block addresses and the encoder switch from the XML settings node matching
        /// this InstanceGUID. When settings come from the database the method does nothing. A
        /// missing node keeps the current value, so defaults or earlier values survive.
        /// </summary>
        private void ReadBlockAddressStart(bool ReadSettingsFromDB,  XmlDocument XMLSettings = null )
        {
            // The whole method is skipped when readSettingsFromDB is true, so database-configured
            // gateways keep the field defaults.
            if (!ReadSettingsFromDB)
            {
                
                XPathNavigator navigator;
                // When no document is passed, the base class settings field is used;
                // FinalGatewayLoadSettings passes it explicitly.
                if (XMLSettings == null)
                    navigator = settings.CreateNavigator();
                else
                    navigator = XMLSettings.CreateNavigator();
                XPathNodeIterator Xni;

                // Only the first matching node is used. The GUID is concatenated into the XPath,
                // so it must not contain a single quote or the expression will not parse.
                string xpath = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/Data1"; 
                Xni = navigator.Select(xpath);

                if (Xni.MoveNext())
                {
                    // Convert.ToByte parses decimal text: "12" gives 12. Text such as "0x0C"
                    // throws FormatException and "300" throws OverflowException, and the exception
                    // propagates to the caller's catch.
                    data1_BaseBlockAddress = System.Convert.ToByte(Xni.Current.Value);
                }
                bigLogger.Log(99, InstanceGUID + "_______________ data1_BaseBlockAddress = " + data1_BaseBlockAddress.ToString());

                xpath = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/Data2";
                Xni = navigator.Select(xpath);

                if (Xni.MoveNext())
                {
                    data2_BaseBlockAddress = System.Convert.ToByte(Xni.Current.Value);
                }
                bigLogger.Log(99, InstanceGUID + "_______________ data2_BaseBlockAddress = " + data2_BaseBlockAddress.ToString());


                xpath = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/CISAActive";
                Xni = navigator.Select(xpath);

                if (Xni.MoveNext())
                {
                    // Convert.ToBoolean accepts "true" or "false" in any letter case; any other
                    // text throws.
                    cisaActive = System.Convert.ToBoolean(Xni.Current.Value);
                }
                bigLogger.Log(99, InstanceGUID + "_______________ CISAActive = " + cisaActive.ToString());


                xpath = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/CISAData1";
                Xni = navigator.Select(xpath);

                if (Xni.MoveNext())
                {
                    data1_CISABaseBlockAddress = System.Convert.ToByte(Xni.Current.Value);
                }
                bigLogger.Log(99, InstanceGUID + "_______________ CISAdata1_BaseBlockAddress = " + data1_CISABaseBlockAddress.ToString());


                // Only non-null on a reload after start, where new values must be pushed into the
                // live device.
                if (VWCCPD != null)
                {
                    
                    VWCCPD.MELVETO_ACCESS_CONTROL_APPLICATION_DATA_ADDRESS_LSB = data1_BaseBlockAddress;
                    // Trailer address is base + 3; for example Data1 = 4 gives trailer 7. A base
                    // above 252 makes the sum exceed 255, and Convert.ToByte then throws
                    // OverflowException.
                    VWCCPD.MELVETO_ACCESS_CONTROL_APPLICATION_TRAILER_ADDRESS_LSB = System.Convert.ToByte(data1_BaseBlockAddress + 3);

                    VWCCPD.MELVETO_ELECTRONIC_PURSE_APPLICATION_DATA_ADDRESS_LSB = data2_BaseBlockAddress;
                    VWCCPD.MELVETO_ELECTRONIC_PURSE_APPLICATION_TRAILER_ADDRESS_LSB = System.Convert.ToByte(data2_BaseBlockAddress + 3);


                    // The encoder path is started or killed only when the switch actually changes,
                    // so a reload with the same value leaves a running encoder alone.
                    if (VWCCPD.CISA_ACTIVE != cisaActive)
                    {
                        VWCCPD.CISA_ACTIVE = cisaActive;
                        
                        if (VWCCPD.CISA_ACTIVE)
                        {
                            VWCCPD.StartCISA();
                        }
                        else
                        {
                            VWCCPD.KillCISA();
                        }
                    }

                    // Only the data address is set for the encoder application; no trailer address
                    // is derived for it here.
                    VWCCPD.CISA_ACCESS_CONTROL_APPLICATION_DATA_ADDRESS_LSB = data1_CISABaseBlockAddress;
                }

            }
        }

        /// <summary>
        /// Hardware-key watchdog loop. Each pass verifies the key, tracks its serial, rotates the
        /// programmer's AES key when needed, and proves the key works by reading the device
        /// version. The pause before the next pass is 60 seconds when everything is healthy and 1
        /// second otherwise.
        /// </summary>
        private void CheckingForHardwareKeyPresence()
        {
            string AssociatedDeviceName, AssociatedInternalVersion;
            // These flags are declared outside the loop, so they carry state from one pass to the
            // next and drive the retry and escalation logic.
            bool realKeySerialNumberChanged = false;
            bool generateNewCryptoKeyForCardProgrammerCommunication = false;
            // Buffer for a freshly generated key. It is refilled each time regeneration is
            // triggered and keeps its content while a write is pending across passes.
            byte[] newCryptoKeyForCardProgrammerCommunication = new byte[16];
            bool firstTryToReadDeviceVersionFails = false;
            bool generateNewCryptoKeyFailsAlsoWithDefault = false;
            bigLogger.Log(99, this.InstanceGUID + " Checking hardware key presence...");

            bool isClient = false;
            Licence_TypeVersion vLicenceTypeVersion = Licence_TypeVersion.Unknown;
            Licence_HotelVersion vLicenceHotelVersion = Licence_HotelVersion.Unknown;
            #region "WHILE Thread"

            // Stops once Abort or termination moves this thread out of the Running state; the
            // waits below check the same condition.
            while (this.checkingHardwareKeyPresence.ThreadState == ThreadState.Running)
            {
                // A new utilities object is created per pass and released in the finally block.
                HardwareKeyUtilities HWKeyUtilities = new HardwareKeyUtilities(ref this.bigLogger);
                #region "Try"
                try
                {

                    bool hwKeyStateFlag;
                    uint tokenType;
                    uint numberOfConcurrent;
                    string hwKeyFileListAvailabilityMessage;
                    uint realKeySerialNumber;
                    
                    byte[] cryptoFileKeyFromHardwareKeyCurrentKey;

                    // The executing assembly's version string is passed in. The call returns
                    // license details, the key serial and the AES key stored on the hardware key,
                    // and false means the key check failed.
                    if (HWKeyUtilities.VerifyHardwareKeysState(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()
                        , out vLicenceTypeVersion
                        , out vLicenceHotelVersion
                        , out isClient
                        , out hwKeyStateFlag, out tokenType, out numberOfConcurrent, out hwKeyFileListAvailabilityMessage
                        , out realKeySerialNumber
                        , out cryptoFileKeyFromHardwareKeyCurrentKey))
                    {
                       bigLogger.Log(99, this.InstanceGUID + " Hardware key found. Software type " +  vLicenceTypeVersion.ToString() + " Hotel Version " + vLicenceHotelVersion.ToString() + " IsClient " + isClient.ToString());

                        // While a client request is using the device, the whole check is skipped
                        // and the else branch waits before the next pass.
                        if (!this.requestWIP)
                        {

                            // The key was missing on the previous pass: mark it present again and
                            // restart the scanning thread that was aborted when the key
                            // disappeared.
                            if (!this.hwKeyPresent)
                            {
                                this.hwKeyPresent = true;

                                if (this.lookingForDevicePresence == null)
                                {
                                    this.lookingForDevicePresence = new System.Threading.Thread(new System.Threading.ThreadStart(LookingForDevices));
                                    this.lookingForDevicePresence.Start();
                                }
                                
                            }
                            
                            #region "Need init"
                            // Runs when a previous pass flagged a version-read failure for the
                            // second time, as long as no key regeneration is pending and the
                            // default-key fallback has not failed. The device is reset before this
                            // pass reads its version again.
                            if (firstTryToReadDeviceVersionFails && !realKeySerialNumberChanged && !generateNewCryptoKeyFailsAlsoWithDefault)
                            {
                                this.bigLogger.Log(99, this.InstanceGUID + " Need to reset device!");
                                if (this.VWCCPD.DeviceReset())
                                {
                                    this.bigLogger.Log(99, this.InstanceGUID + " Device reset ok!");
                                }
                                else
                                {
                                    this.bigLogger.Log(99, this.InstanceGUID + " Device reset failed!");
                                }
                            }
                            
                            #endregion

                            // On the first successful pass the serial is only recorded. Any later
                            // change raises a broken-connection alert and forces a new AES key.
                            if (this.hardwareKeySerialNumber == 0)
                            {
                                this.hardwareKeySerialNumber = realKeySerialNumber;
                            }
                            else
                            {
                                if (this.hardwareKeySerialNumber != realKeySerialNumber)
                                {
                                    realKeySerialNumberChanged = true;
                                    this.hardwareKeySerialNumber = realKeySerialNumber;
                                    this.SendInfoMessage(this.GetNewMessageID(), true, BIG.Static.Enum.InfoLevel.Alert, 3000, "Device connection broken");
                                }
                            }
                            
                            // The key currently stored on the hardware key becomes the working key
                            // for talking to the programmer.
                            this.cryptoKeyForCardProgrammerCommunication = cryptoFileKeyFromHardwareKeyCurrentKey;

                            // If the hardware key still holds the programmer's default key, it is
                            // treated the same as a serial change, so a new random key is
                            // generated and written.
                            if (BIG.Static.BIG.ByteArraysEqual(cryptoKeyForCardProgrammerCommunication, this.VWCCPD.AESDefaultKey))
                            {
                                realKeySerialNumberChanged = true;
                            }

                            //CASO PRIMO AVVIO CON HARDWARE NUOVO

                            if (realKeySerialNumberChanged)
                            {
                                // RNGCryptoServiceProvider fills all 16 bytes of the buffer. The
                                // trigger flag is cleared at once, while
                                // generateNewCryptoKeyForCardProgrammerCommunication stays set
                                // until the key is written successfully.
                                this.bigLogger.Log(99, this.InstanceGUID + " Generating new AES key for card programmer communication...");
                                using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                                {
                                    rng.GetBytes(newCryptoKeyForCardProgrammerCommunication);
                                }
                                realKeySerialNumberChanged = false;
                                generateNewCryptoKeyForCardProgrammerCommunication = true;
                                this.bigLogger.Log(99, this.InstanceGUID + " Generating new AES key ok!");
                            }

                            // A null key from the hardware key disables the gateway in the else
                            // branch below.
                            if (this.cryptoKeyForCardProgrammerCommunication != null)
                            {
                                //Vedo se va aggiornata la chiave AES in HW key e su device
                                if (generateNewCryptoKeyForCardProgrammerCommunication)
                                {
                                    //Verifico se il device è collegato
                                    if (this.VWCCPD.IsOpen())
                                    {
                                        
                                        // The hardware key is written first and the programmer
                                        // second. If the hardware-key write fails, the programmer
                                        // is left untouched and the pending flag makes the next
                                        // pass retry.
                                        this.bigLogger.Log(99, this.InstanceGUID + " Writing new AES key on hardware key...");
                                        //HW KEY
                                        if (HWKeyUtilities.SetAESFlashKey(newCryptoKeyForCardProgrammerCommunication
                                            , vLicenceTypeVersion, vLicenceHotelVersion, isClient))
                                        {
                                            this.bigLogger.Log(99, this.InstanceGUID + " Writing new AES key on hardware key ok! Writing new AES key on card programmer...");

                                            //DEVICE      
                                            this.VWCCPD.AESFlashKey = newCryptoKeyForCardProgrammerCommunication;
                                            // Cleared before each attempt so the erase branch
                                            // below only runs when both programmer writes fail in
                                            // this pass.
                                            generateNewCryptoKeyFailsAlsoWithDefault = false;
                                            // AESFlashKey now holds the new key while the key read
                                            // from the hardware key is passed as the argument. On
                                            // success the new key is copied into the working
                                            // array, so the next pass uses it.
                                            if (this.VWCCPD.ChangeAESFlashKey(this.cryptoKeyForCardProgrammerCommunication))
                                            {
                                                this.bigLogger.Log(99, this.InstanceGUID + " Writing new AES key on card programmer ok (using key readed from hardware key)!");
                                                generateNewCryptoKeyForCardProgrammerCommunication = false;
                                                this.logDeviceVersion = true;
                                                Array.Copy(newCryptoKeyForCardProgrammerCommunication, this.cryptoKeyForCardProgrammerCommunication, 16);
                                            }
                                            else
                                            {
                                                //Probabile device non inizializzato il cui precedente primo aggancio non è andato a buon fine
                                                //Provo con la chiave di default in uso

                                                this.bigLogger.Log(99, this.InstanceGUID + " Writing new AES key on card programmer failed! Trying write using default AES key...");

                                                // Fallback for a programmer still on its default
                                                // key: the default key is copied into the working
                                                // array and the change is retried with it.
                                                Array.Copy(this.VWCCPD.AESDefaultKey, this.cryptoKeyForCardProgrammerCommunication, 16);
                                                if (this.VWCCPD.ChangeAESFlashKey(this.cryptoKeyForCardProgrammerCommunication))
                                                {
                                                    this.bigLogger.Log(99, this.InstanceGUID + " Writing new AES key on card programmer ok (using default AES key)!");

                                                    generateNewCryptoKeyForCardProgrammerCommunication = false;
                                                    this.logDeviceVersion = true;
                                                    // Both success paths end the same way: the pending
                                                    // flag is cleared, version logging is re-armed, and
                                                    // the 16 new bytes replace the working key's
                                                    // contents.
                                                    Array.Copy(newCryptoKeyForCardProgrammerCommunication, this.cryptoKeyForCardProgrammerCommunication, 16);
                                                }
                                                else
                                                {
                                                    // Clearing Erased keeps LookingForDevices from
                                                    // reporting the device as fine until a later clean
                                                    // pass sets the flag again.
                                                    generateNewCryptoKeyFailsAlsoWithDefault = true;
                                                    this.VWCCPD.Erased = false;
                                                }
                                            }

                                            if (generateNewCryptoKeyFailsAlsoWithDefault)
                                            {
                                                //Fallisce anche con la chiave di default. Forzo device erase.
                                                //Il prossimo ripristino dovrebbe essere quello buono
                                                
                                                this.bigLogger.Log(99, this.InstanceGUID + " Writing new AES key on card programmer failed! Trying to erase device...");

                                                // Erase with true as its argument. The following
                                                // pass sees the flags and retries the key change at
                                                // 1-second pacing.
                                                if (this.VWCCPD.DeviceErase(true))
                                                {
                                                    this.bigLogger.Log(99, this.InstanceGUID + " Device erase ok!");
                                                }
                                                else
                                                {
                                                    this.bigLogger.Log(99, this.InstanceGUID + " Device erase failed!");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The pending flag stays set, so the finally block
                                            // uses the short 1-second pause and the write is
                                            // retried on the next pass.
                                            this.bigLogger.Log(99, this.InstanceGUID + " Writing new AES key on hardware key failed!");
                                        }
                                    }
                                    else
                                    {
                                        // Rotation needs an open programmer; the pending key is
                                        // kept and retried once the device is open.
                                        this.bigLogger.Log(99, this.InstanceGUID + " Generate new crypto key is required, but no attached device found!");
                                    }
                                }

                                // Reached when no rotation is pending, including right after one
                                // has completed in this pass.
                                if (!generateNewCryptoKeyForCardProgrammerCommunication)
                                {
                                    // Only a 16-byte key is accepted as the AES key for the
                                    // programmer; any other length disables the gateway.
                                    if (this.cryptoKeyForCardProgrammerCommunication.Length == 16)
                                    {
                                        this.VWCCPD.AESFlashKey = this.cryptoKeyForCardProgrammerCommunication;
                                        this.cryptoKeyForCardProgrammerCommunicationPresent = true;
                                        if (this.VWCCPD.IsOpen())
                                        {
                                            // A successful version read is the proof that the
                                            // programmer and this gateway share the same AES key.
                                            if (this.VWCCPD.ReadDeviceVersion(out AssociatedDeviceName, out AssociatedInternalVersion))
                                            {
                                                if (this.logDeviceVersion)
                                                {
                                                    this.bigLogger.Log(99, this.InstanceGUID + " Card programmer hardware version: " + AssociatedDeviceName + " software version: " + AssociatedInternalVersion);
                                                    // Version details are logged once per open or key
                                                    // change, and the failure counter is reset to 1.
                                                    this.logDeviceVersion = false;
                                                    this.readDeviceVersionAttempt = 1;
                                                }
                                                // A success clears the escalation state and sends
                                                // code 3001, the same code DeviceConnectionStatus
                                                // reports.
                                                this.lastReadDeviceVersionWork = true;
                                                firstTryToReadDeviceVersionFails = false;
                                                this.SendInfoMessage(this.GetNewMessageID(), true, BIG.Static.Enum.InfoLevel.Alert, 3001, "Device connection ok");
                                            }
                                            else
                                            {
                                                this.lastReadDeviceVersionWork = false;
                                                this.bigLogger.Log(99, this.InstanceGUID + " ReadDeviceVersion procedure fails attempt " + this.readDeviceVersionAttempt + "! Unable to read device version to check communication cryptography!");

                                                // Escalation on successive failures. The first
                                                // failure raises the attempt count to 2. The second
                                                // sets firstTryToReadDeviceVersionFails, so the next
                                                // pass resets the device. A third failure forces a
                                                // new key and returns the count to 1.
                                                if (this.readDeviceVersionAttempt < 2)
                                                {
                                                    this.readDeviceVersionAttempt ++;
                                                }
                                                else if (!firstTryToReadDeviceVersionFails)
                                                {
                                                    firstTryToReadDeviceVersionFails = true;
                                                    // Clearing Resetted stops LookingForDevices from
                                                    // reporting the device as fine while recovery is in
                                                    // progress.
                                                    VWCCPD.Resetted = false;
                                                    this.bigLogger.Log(99, this.InstanceGUID + " Try to Reset Device on next loop!");
                                                }
                                                else
                                                {
                                                    realKeySerialNumberChanged = true;
                                                    this.readDeviceVersionAttempt = 1;
                                                }
                                                this.logDeviceVersion = true;                                                
                                            }
                                        }
                                        else
                                        {
                                            // No open programmer: the check cannot be made, and
                                            // the broken-connection alert (code 3000) is sent each
                                            // pass.
                                            this.bigLogger.Log(99, this.InstanceGUID + " Card programmer not open (or not found)! Unable to read device version to check communication cryptography!");
                                            this.SendInfoMessage(this.GetNewMessageID(), true, BIG.Static.Enum.InfoLevel.Alert, 3000, "Device connection broken");
                                        }
                                    }
                                    else
                                    {
                                        // A key of the wrong length closes the request gate
                                        // through the flag and sends code 3000.
                                        this.cryptoKeyForCardProgrammerCommunicationPresent = false;
                                        this.bigLogger.Log(99, this.InstanceGUID + " Invalid AES key for card programmer communication found on hardware key (length != 16)! Gateway disabled!");
                                        this.SendInfoMessage(this.GetNewMessageID(), true, BIG.Static.Enum.InfoLevel.Alert, 3000, "Device connection broken");
                                    }
                                }
                            }
                            else
                            {
                                this.cryptoKeyForCardProgrammerCommunicationPresent = false;
                                this.bigLogger.Log(99, this.InstanceGUID + " Invalid AES key for card programmer communication found on hardware key (key = null)! Gateway disabled!");
                                this.SendInfoMessage(this.GetNewMessageID(), true, BIG.Static.Enum.InfoLevel.Alert, 3000, "Device connection broken");
                            }
                        }
                        else
                        {
                            // Waits up to 10 seconds in 1-second steps, breaking out early if the
                            // thread is being stopped, then continues into the finally pause.
                            this.bigLogger.Log(99, this.InstanceGUID + " Current request in action... no action executed, waiting next loop (10 seconds)");
                            for (int i = 0; i < 10; i++)
                            {
                                System.Threading.Thread.Sleep(1000);
                                if (this.checkingHardwareKeyPresence.ThreadState != ThreadState.Running)
                                {
                                    break;
                                }
                            }
                        }

                    }
                    else
                    {
                        // Key verification failed: requests are blocked, the first failure is
                        // logged once through hwKeyPresent, and the scanning thread is stopped.
                        this.cryptoKeyForCardProgrammerCommunicationPresent = false;
                        if (this.hwKeyPresent)
                        {
                            this.bigLogger.Log(99, this.InstanceGUID + " VerifyHardwareKeysState procedure fails! Gateway disabled!");
                        }
                        this.hwKeyPresent = false;
                        if (this.lookingForDevicePresence != null)
                        {
                            try
                            {
                                // Abort exceptions are swallowed. The reference is nulled in any
                                // case, so the recovery branch above creates a new scanning thread
                                // when the key returns.
                                this.lookingForDevicePresence.Abort();
                            }
                            catch
                            {
                            }

                            finally
                            {
                                this.lookingForDevicePresence = null;
                            }
                        }
                        this.SendInfoMessage(this.GetNewMessageID(), true, BIG.Static.Enum.InfoLevel.Alert, 3000, "Device connection broken");
                    }
                    
                }
                catch (Exception ex)
                {
                    // Any exception is treated like a key change, so the next successful pass
                    // generates and writes a fresh AES key. Requests stay blocked until then.
                    realKeySerialNumberChanged = true;
                    this.cryptoKeyForCardProgrammerCommunicationPresent = false;
                    this.bigLogger.Log(10, this.GetType().ToString(), "CheckingForHardwareKeyPresence", ex.Message);
                }
                #endregion
                #region "Finally"
                finally
                {
                    HWKeyUtilities = null;
                    // Healthy pass: no regeneration pending, no version-read escalation, and the
                    // attempt count back at 1. The device is then marked Erased and Resetted for
                    // the scanner and the thread waits 60 seconds; any other state retries after 1
                    // second.
                    if (!(realKeySerialNumberChanged | generateNewCryptoKeyForCardProgrammerCommunication | firstTryToReadDeviceVersionFails) && readDeviceVersionAttempt == 1)
                    {
                        VWCCPD.Erased = true;
                        VWCCPD.Resetted = true;
                        // The 60-second wait is split into 1-second sleeps so a stop request ends
                        // the thread within about a second.
                        for (int i = 0; i < 60; i++)
                        {
                            System.Threading.Thread.Sleep(1000);
                            if (this.checkingHardwareKeyPresence.ThreadState != ThreadState.Running)
                            {
                                break;
                            }
                        }
                    }
                    else
                        System.Threading.Thread.Sleep(1000);
                    
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Scanning loop that finds and opens the programmer, subscribes its events and raises
        /// connection alerts. It also starts the hardware-key thread when a device is found and
        /// aborts it when none is found. Each pass ends with a 20-second pause, again split into
        /// 1-second steps.
        /// </summary>
        private void LookingForDevices()
        {

            #region "WHILE Thread"
            
            while (this.lookingForDevicePresence.ThreadState == ThreadState.Running)
            {

                #region "Try"
                try
                {
                    
                    // Shortcut for an already open device that the hardware-key thread has
                    // confirmed through both flags: only the ok alert is sent and no new search is
                    // made.
                    if ((this.VWCCPD.IsOpen()) && (this.VWCCPD.Erased) && (this.VWCCPD.Resetted))
                    {
                        this.bigLogger.Log(99, this.InstanceGUID + " Previous found card programmer connected and opened!");

                        this.SendInfoMessage(this.GetNewMessageID(), true, BIG.Static.Enum.InfoLevel.Alert, 3001, "Device connection ok");
                    }
                    else
                    {
                        

                        if (this.logActivities)
                        {
                            this.bigLogger.Log(99, this.InstanceGUID + " Looking for connected card programmer using Vendor ID 0xC251...");
                        }
                        // First search uses the first vendor and product pair; the returned value
                        // is the number of matching devices.
                        this.devicesCount = this.VWCCPD.LookingFor(0xC251, 0x2202);
                        if (this.logActivities | this.devicesCount > 0)
                        {
                            this.bigLogger.Log(99, this.InstanceGUID + " " + this.devicesCount.ToString() + " connected card programmer(s) found using Vendor ID 0xC251...");
                        }

                        //VENDOR ID 0x24A0/0x2202: WR READER; 
                        if (this.devicesCount == 0)
                        {
                            if (this.logActivities)
                            {
                                this.bigLogger.Log(99, this.InstanceGUID + " Looking for connected card programmer using Vendor ID 0x24A0...");
                            }
                            // Fallback search with the second vendor value and the same product
                            // value, tried only when the first search finds nothing.
                            this.devicesCount = this.VWCCPD.LookingFor(0x24A0, 0x2202);
                            if (this.logActivities | this.devicesCount > 0)
                            {
                                this.bigLogger.Log(99, this.InstanceGUID + " " + this.devicesCount.ToString() + " connected card programmer(s) found using Vendor ID 0x24A0...");
                            }
                        }

                        if (this.devicesCount > 0)
                        {
                            // Logs a restart only when coming out of quiet mode, then turns full
                            // logging back on.
                            if (!this.logActivities)
                            {
                                this.bigLogger.Log(99, this.InstanceGUID + " Gateway restart...");
                            }
                            this.logActivities = true;
                            this.checkDeviceAttached = 0;

                            // The hardware-key thread is created lazily and only while at least
                            // one programmer is present.
                            if (this.checkingHardwareKeyPresence == null)
                            {
                                this.checkingHardwareKeyPresence = new System.Threading.Thread(new System.Threading.ThreadStart(CheckingForHardwareKeyPresence));
                                this.checkingHardwareKeyPresence.Start();
                            }

                            // Opens device index 0, the first match of the last search.
                            if (this.VWCCPD.Open(0))
                            {
                                this.bigLogger.Log(99, this.InstanceGUID + " Connected to first card programmer device...");

                                #region "Add Handler"
                                // Each handler is removed before it is added, so repeated opens do
                                // not subscribe it twice and events fire once.
                                this.VWCCPD.DeviceAttached -= VWCCPD_DeviceAttached;
                                this.VWCCPD.DeviceAttached += VWCCPD_DeviceAttached;

                                this.VWCCPD.DeviceRemoved -= VWCCPD_DeviceRemoved;
                                this.VWCCPD.DeviceRemoved += VWCCPD_DeviceRemoved;

                                this.VWCCPD.CommandError -= VWCCPD_CommandError;
                                this.VWCCPD.CommandError += VWCCPD_CommandError;

                                this.VWCCPD.CardOnProgrammer -= VWCCPD_CardOnProgrammer;
                                this.VWCCPD.CardOnProgrammer += VWCCPD_CardOnProgrammer;

                                this.logDeviceVersion = true;

                                

                                #endregion
                            }
                            else
                            {
                                // The device's own error text is logged before the generic message
                                // and the broken-connection alert.
                                this.bigLogger.Log(99, this.InstanceGUID + " Card programmer device open error: " + this.VWCCPD.LastErrorDescription);
                                this.bigLogger.Log(99, this.InstanceGUID + " Unable to connect to first card programmer device...");
                                this.SendInfoMessage(this.GetNewMessageID(), true, BIG.Static.Enum.InfoLevel.Alert, 3000, "Device connection broken");
                            }
                        }
                        else
                        {
                            // Counts consecutive empty scans. The broken alert is sent every pass,
                            // even after logging has gone quiet.
                            this.checkDeviceAttached += 1;
                            if (this.logActivities)
                            {
                                this.bigLogger.Log(99, this.InstanceGUID + " No card programmer(s) found (attempt " + this.checkDeviceAttached + "/" + this.maxCheckDeviceAttached + ")!");
                            }
                            this.SendInfoMessage(this.GetNewMessageID(), true, BIG.Static.Enum.InfoLevel.Alert, 3000, "Device connection broken");
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.bigLogger.Log(99, ex.Message);
                }
                #endregion
                #region "Finally"
                finally
                {
                    
                    
                    // Without a programmer the hardware-key thread has nothing to check, so it is
                    // aborted and nulled; the next successful scan starts it again.
                    if (this.devicesCount == 0)
                    {
                        if (this.checkingHardwareKeyPresence != null)
                        {
                            try
                            {
                                this.checkingHardwareKeyPresence.Abort();
                            }
                            catch
                            {
                            }
                            finally
                            {
                                this.checkingHardwareKeyPresence = null;
                            }
                        }
                    }

                    // From the 30th empty scan on, routine logging stops. The equality check makes
                    // "Gateway paused!" appear once, exactly at the threshold.
                    if (this.checkDeviceAttached >= this.maxCheckDeviceAttached)
                    {
                        if (this.checkDeviceAttached == this.maxCheckDeviceAttached)
                        {
                            this.bigLogger.Log(99, this.InstanceGUID + " Gateway paused!");
                        }
                        this.logActivities = false;
                    }

                    // Twenty 1-second sleeps make up the pause between scans, ending early when
                    // this thread leaves the Running state.
                    for (int i = 0; i < 20; i++)
                    {
                        System.Threading.Thread.Sleep(1000);
                        if (this.lookingForDevicePresence.ThreadState != ThreadState.Running)
                        {
                            break;
                        }
                    }
                }
                #endregion
            }
            #endregion

        }

        #endregion

        #region "Events Handler"
        /// <summary>
        /// Pushes the data of a card placed on the programmer to all clients as AC_CARDDATA.
        /// Nothing is pushed during a client-initiated read, and only a log line is written while
        /// the key gate is closed.
        /// </summary>
        private void VWCCPD_CardOnProgrammer(object sender, Melveto.TalteTiaPlus.CardEventArgs e)
        {
            //STRING|AC_CARDDATA
            //STRING|"1|10|0|21-08-2011" "CodSite|CardID|CardType|Giorno Mese Anno"

            string StrCommand = "AC_CARDDATA";

            // Skipped while FinalGatewayRead is reading a card, because that path already sends
            // the result to clients.
            if (!this.readingRequest)
            {
                #region "Send message"
                if (this.cryptoKeyForCardProgrammerCommunicationPresent)
                {
                    // Payload is plant ID, password, card type and expiration joined with '|'. The
                    // same string is sent as both value fields with type STRING.
                    string StrValue = e.CardPlantID.ToString() + "|" + e.CardPassword.ToString() + "|" + e.CardType.ToString() + "|" + BIG.Static.BIG.GetDateWelbeRiaFormat(e.CardExpiration);


                    this.SendMessage2Clients((long)this.GetNewMessageID(), StrCommand, StrValue, StrValue, "STRING"
                    , BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false),
                     BIG.Static.Enum.Priority.Normal, BIG.Static.Enum.UpdateCase.RealTime, "");
                }
                else
                {
                    this.bigLogger.Log(99, this.InstanceGUID + " Data message AC_CARDDATA, hardware key not found!");
                }
                #endregion
            }
        }

        private void VWCCPD_CommandError(object sender, Melveto.TalteTiaPlus.ErrorEventArgs e)
        {
            this.bigLogger.Log(99, this.InstanceGUID + " Command error... " + e.ErrorCode.ToString());
        }

        /// <summary>
        /// Alerts clients only while the key gate is open; otherwise it only logs the removal.
        /// </summary>
        private void VWCCPD_DeviceRemoved(object sender, System.EventArgs e)
        {
            this.bigLogger.Log(99, this.InstanceGUID + " Device removed...");
            if (this.cryptoKeyForCardProgrammerCommunicationPresent)
            {
                this.SendInfoMessage(this.GetNewMessageID(), true, BIG.Static.Enum.InfoLevel.Alert, 3000, "Device connection broken");
            }
            else
            {
                this.bigLogger.Log(99, this.InstanceGUID + " Info message for device removed not sent, hardware key not found!");
            }
        }

        /// <summary>
        /// Only re-arms version logging. Reopening is left to the scanning thread's next pass.
        /// </summary>
        private void VWCCPD_DeviceAttached(object sender, System.EventArgs e)
        {
            this.bigLogger.Log(99, this.InstanceGUID + " Device attached...");
            
            this.logDeviceVersion = true;
           
        }


        /// <summary>
        /// Running maps to code 3201 and stopped maps to code 3200. No info message is sent while
        /// the key gate is closed.
        /// </summary>
        private void VWCCPD_CISADeamonRunning(object sender, bool Running)
        {
            this.bigLogger.Log(99, this.InstanceGUID + " CISA Deamon running: " + Running.ToString().ToUpper());
            if (this.cryptoKeyForCardProgrammerCommunicationPresent)
            {
                if (Running)
                {
                    this.SendInfoMessage(this.GetNewMessageID(), true, BIG.Static.Enum.InfoLevel.Alert, 3201, "CISA Deamon connection ok");
                }
                else
                {
                    this.SendInfoMessage(this.GetNewMessageID(), true, BIG.Static.Enum.InfoLevel.Alert, 3200, "CISA Deamon connection broken");
                }
            }
            else
            {
                this.bigLogger.Log(99, this.InstanceGUID + " Info message for device attached not sent, hardware key not found!");
            }
        }

        /// <summary>
        /// A connected encoder sends code 3202 with the encoder timestamp as its text; a disconnect
        /// falls back to code 3201, the daemon-ok message.
        /// </summary>
        private void VWCCPD_CISAEncoderConnected(object sender,  bool Connected, string EncoderTimestamp)
        {
            this.bigLogger.Log(99, this.InstanceGUID + " CISA Encoder connected: " + Connected.ToString().ToUpper());
            if (this.cryptoKeyForCardProgrammerCommunicationPresent)
            {
                if (Connected)
                {
                    this.SendInfoMessage(this.GetNewMessageID(), true, BIG.Static.Enum.InfoLevel.Alert, 3202, EncoderTimestamp);
                }
                else
                {
                    this.SendInfoMessage(this.GetNewMessageID(), true, BIG.Static.Enum.InfoLevel.Alert, 3201, "CISA Deamon connection ok");
                }
            }
            else
            {
                this.bigLogger.Log(99, this.InstanceGUID + " Info message for device attached not sent, hardware key not found!");
            }
        }

        #endregion

        #region "Stop & Read & Write"

        /// <summary>
        /// Shutdown: close the device, kill the first process with the given name, then abort the
        /// hardware-key thread. The scanning thread is aborted in an inner finally, so it is
        /// attempted even if an earlier step throws.
        /// </summary>
        protected override void FinalGatewayStop()
        {
            #region "Try"
            try
            {
                try
                {

                    VWCCPD.Close();

                    // Only the first matching process is killed, even if several are found.
                    System.Diagnostics.Process[] foundedPs = System.Diagnostics.Process.GetProcessesByName("CISADeamon");
                    if (foundedPs.Length != 0)
                    {
                        foundedPs[0].Kill();
                        bigLogger.Log(0, "CISADeamon process found. Kill it.");
                    }

                    if ((this.checkingHardwareKeyPresence != null))
                    {
                        this.checkingHardwareKeyPresence.Abort();
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // This inner try keeps an abort failure from skipping the outer log path.
                    try
                    {
                        if ((this.lookingForDevicePresence != null))
                        {
                            this.lookingForDevicePresence.Abort();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            #endregion
            #region "Catch"
            catch (Exception e)
            {
                this.bigLogger.Log(10, e.Message);
            }
            #endregion
        }

        /// <param name="InstanceGUIDToRead">The InstanceGUIDToRead</param>
        /// <param name="AddressToRead">The AddressToRead</param>
        /// <param name="MinDelayFromLastRead">The MinDelayFromLastRead</param>
        protected override void FinalGatewayOnAddressReadRequest(string InstanceGUIDToRead
            , [ReadOnly(true)] string AddressToRead, double MinDelayFromLastRead)
        {

        }

        /// <param name="Address">The Address</param>
        protected override void FinalGatewayOnDevicePingRequest([ReadOnly(true)] string Address)
        {

        }

        /// <summary>
        /// Reports the device as connected in every case; the actual state is given by
        /// DeviceConnectionStatus through lastReadDeviceVersionWork.
        /// </summary>
        protected override bool FinalGatewayDeviceConnected()
        {
            return true;
        }

        /// <summary>
        /// Admission check for every incoming client message. When the AES key gate is closed, the
        /// request is refused with code 60004 and "Hardware key not found".
        /// </summary>
        protected override bool FinalGatewayCheckElaborateNewMessageAllowed(BIGTCPClient RequestTCPClient)
        {
            bool retValue = false;
            if (this.cryptoKeyForCardProgrammerCommunicationPresent)
            {
                retValue = true;
            }
            else
            {
                // The refusal is sent with the base class's mMessageID and the requesting client.
                this.SendNACK(this.mMessageID, INFOCODE_VWCCP_HARDWARE_KEY_NOT_FOUND.ToString(),
                INFOCODE_VWCCP_HARDWARE_KEY_NOT_FOUND_DESC, RequestTCPClient);
            }

            return retValue;
        }


        /// <param name="RequestTCPClient">The RequestTCPClient</param>
        /// <param name="MessageID">The MessageID</param>
        /// <param name="Address">The Address</param>
        /// <param name="Value">The Value</param>
        /// <param name="Priority">The Priority</param>
        /// <param name="WriteCase">The WriteCase</param>
        protected override void FinalGatewayWrite(BIGTCPClient RequestTCPClient, int MessageID
            , [ReadOnly(true)] string Address, [ReadOnly(true)] string Value
            , BIG.Static.Enum.Priority Priority, BIG.Static.Enum.WriteCase WriteCase)
        {
            #region "Write"

            // Values of any address containing "KEY" are masked in the log, so the key hex strings
            // written through these commands are not recorded.
            bigLogger.Log(1, "REQUESTED OPERATION " + Address + " | " + ((Address != null && Address.Contains("KEY")) ? "********" : Value));

            // Each case sets requestWIP around device operations, so the hardware-key thread
            // pauses. On success an ACK is sent; on device failure a NACK carries the device's
            // LastError code and description; exceptions send a NACK with code 60001.
            switch (Address)
            {
                // Two steps: card data first, then the sector trailer. The trailer is cleared only
                // if the data clear succeeds, and either failure sends a NACK.
                case "AC_CLEARDATA":
                    #region "AC_CLEARDATA"
                    try
                    {
                        this.requestWIP = true;
                        if (this.VWCCPD.ClearCardData())
                        {
                            if (this.VWCCPD.ClearCardDataSectorTrail())
                            {
                                this.SendACK(MessageID, RequestTCPClient);
                            }
                            else
                            {
                                this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                            }
                        }
                        else
                        {
                            this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write AC_CLEARDATA" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CLEARDATA Command error", RequestTCPClient);
                    }
                    finally
                    {
                        this.requestWIP = false;
                    }

                    break;
                #endregion // AC_CLEARDATA

                // Clears only the electronic-purse sector trailer, in one device call.
                case "EP_CLEARDATA":
                    #region "EP_CLEARDATA"
                    try
                    {
                        this.requestWIP = true;
                        if (this.VWCCPD.ClearCardElectronicPurseSectorTrail())
                        {
                            this.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write EP_CLEARDATA" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_CLEARDATA Command error", RequestTCPClient);
                    }
                    finally
                    {
                        this.requestWIP = false;
                    }
                    break;
                #endregion // EP_CLEARDATA

                case "DEVICE_ERASE":
                    #region "DEVICE_ERASE"
                    try
                    {
                        int recoverFromDefaultAESKey;
                        // Value must parse as an integer: "1" or any nonzero number erases with
                        // true, "0" erases with false, and text like "yes" gets a NACK without
                        // touching the device.
                        if (Int32.TryParse(Value, out recoverFromDefaultAESKey))
                        {
                            bool recoverFromDefaultAESKeyBool = false;

                            if (recoverFromDefaultAESKey != 0)
                            {
                                recoverFromDefaultAESKeyBool = true;
                            }

                            this.requestWIP = true;
                            if (this.VWCCPD.DeviceErase(recoverFromDefaultAESKeyBool))
                            {
                                this.SendACK(MessageID, RequestTCPClient);
                            }
                            else
                            {
                                this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                            }

                            this.requestWIP = false;
                        }
                        else
                        {
                            this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "DEVICE_ERASE Command error", RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write DEVICE_ERASE" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "DEVICE_ERASE Command error", RequestTCPClient);
                    }
                    finally
                    {
                        this.requestWIP = false;
                    }
                    break;
                #endregion // DEVICE_ERASE

                // Resets the device with no value argument.
                case "DEVICE_RESET":
                    #region "DEVICE_RESET"
                    try
                    {
                        this.requestWIP = true;
                        if (this.VWCCPD.DeviceReset())
                        {
                            this.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                        }                            
                        
                        this.requestWIP = false;

                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write DEVICE_RESET" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "DEVICE_RESET Command error", RequestTCPClient);
                    }
                    finally
                    {
                        this.requestWIP = false;
                    }
                    break;
                #endregion // DEVICE_RESET


                // Writes access-control data from "plant|password|type|day-month-year". On success
                // the ACK carries the current card UID as "CURRENT_CARD_UID:<uid>".
                case "AC_CARDDATA":
                    #region "CARDDATA"
                    try
                    {
                        //CodPlant| Password| CardType| Expiration
                        char[] splitter = { '|' };
                        // Empty fields are dropped, so "1||2|date" yields three parts and is
                        // rejected by the count check below.
                        string[] arrStr = Value.Split(splitter, StringSplitOptions.RemoveEmptyEntries);

                        if (arrStr.Length == 4)
                        {
                            int CodPlant = System.Convert.ToInt32(arrStr[0]);
                            int Password = System.Convert.ToInt32(arrStr[1]);
                            // Card type is parsed as an int and then narrowed to a byte. A value
                            // above 255 throws OverflowException and ends in the catch with code
                            // 60001.
                            byte CardType = System.Convert.ToByte(System.Convert.ToInt32(arrStr[2]));

                            string[] arrDateStr = arrStr[3].Split('-');
                            // The date parts are day, month and year in that order, and DateTime
                            // receives them reversed as (year, month, day). An impossible date
                            // throws and is answered by the catch.
                            System.DateTime Expiration = new DateTime(System.Convert.ToInt32(arrDateStr[2]), System.Convert.ToInt32(arrDateStr[1]), System.Convert.ToInt32(arrDateStr[0]));

                            // requestWIP is set only after parsing succeeds, so malformed input
                            // never pauses the hardware-key thread.
                            this.requestWIP = true;
                            this.bigLogger.Log(1, CodPlant.ToString() + "|" + Password.ToString() + "|" + CardType.ToString() + "|" + BIG.Static.BIG.GetDateWelbeRiaFormat(Expiration));

                            if (this.VWCCPD.WriteCard(CodPlant, Password, CardType, Expiration))
                            {
                                this.SendACK(MessageID, RequestTCPClient, "CURRENT_CARD_UID:" + this.VWCCPD.CurrentUIDCard);
                            }
                            else
                            {
                                this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                                this.bigLogger.Log(99, this.InstanceGUID + " AC_CARDDATA WriteCard function error: " + this.VWCCPD.LastErrorDescription);
                            }

                            this.requestWIP = false;
                        }
                        else
                        {
                            this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CARDDATA Command error", RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write AC_CARDDATA" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CARDDATA Command error", RequestTCPClient);
                    }
                    finally
                    {
                        this.requestWIP = false;
                    }
                    break;
                #endregion // AC_CARDDATA

                case "EP_CARDDATA":
                    #region "EP_CARDDATA"
                    try
                    {
                       
                        // The amount is parsed as a 32-bit int before widening to long, so values
                        // outside the int range throw and are answered with code 60001.
                        long numValue = System.Convert.ToInt32(Value);
                        this.requestWIP = true;

                        if (this.VWCCPD.WriteCard(numValue))
                        {
                            this.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                            this.bigLogger.Log(99, this.InstanceGUID + " EP_CARDDATA WriteCard function error: " + this.VWCCPD.LastErrorDescription);
                        }

                        this.requestWIP = false;
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write EP_CARDDATA" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_CARDDATA Command error", RequestTCPClient);
                    }
                    finally
                    {
                        this.requestWIP = false;
                    }
                    break;
                #endregion // EP_CARDDATA

                // Expects 24 hex characters, which give 12 bytes. For "AABBCCDDEEFF001122334455",
                // key A becomes AABBCCDDEEFF and key B becomes 001122334455.
                case "AC_CISA_KEYS_AB":
                    #region "KEY A & B"
                    try
                    {

                        byte[] keyAbuffer = BIG.Static.BIG.GetByteArrayFromHexString(Value, 12);
                        // The length check turns any decoded length other than 12 bytes into a
                        // NACK.
                        if (keyAbuffer.Length == 12)
                        {
                            
                            this.VWCCPD.AccessControlCISAKeyA =  keyAbuffer.Take(6).ToArray();
                            this.VWCCPD.AccessControlCISAKeyB = keyAbuffer.Skip(6).Take(6).ToArray();
                            this.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for access control Key A & B", RequestTCPClient);
                            this.bigLogger.Log(99, this.InstanceGUID + " AC_CISA_KEYS_AB KeyAB function error: " + this.VWCCPD.LastErrorDescription);
                        }

                        
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write AC_CISA_KEYS_AB" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CISA_KEYS_AB Command error", RequestTCPClient);
                    }
                    break;
                #endregion // AC_CISA_KEYSAB

                // The key-setting cases only assign device properties and do not set requestWIP.
                // Each expects 12 hex characters, decoded to 6 bytes.
                case "AC_KEYA":
                    #region "KEY A"
                    try
                    {
                         //6 bytes. EX:   ABCDEF001122
                        byte[] keyAbuffer = BIG.Static.BIG.GetByteArrayFromHexString(Value, 6);
                        if(keyAbuffer.Length == 6)
                        {
                            this.VWCCPD.AccessControlKeyA =  keyAbuffer;
                            this.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for access control Key A", RequestTCPClient);
                            this.bigLogger.Log(99, this.InstanceGUID + " AC_KEYA KeyA function error: " + this.VWCCPD.LastErrorDescription);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write AC_KEYA" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_KEYA Command error", RequestTCPClient);
                    }
                    break;
                #endregion // AC_KEYA

                case "AC_KEYB":
                    #region "KEY B"
                    try
                    {                        
                        //6 bytes. EX:   ABCDEF001122
                        byte[] keyBbuffer = BIG.Static.BIG.GetByteArrayFromHexString(Value, 6);
                        if (keyBbuffer.Length == 6)
                        {
                            this.VWCCPD.AccessControlKeyB = keyBbuffer;
                            this.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for access control Key B", RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write AC_KEYB" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_KEYB Command error", RequestTCPClient);
                    }
                    break;
                #endregion // AC_KEYB

                case "EP_KEYA":
                    #region "KEY A"
                    try
                    {                      
                        //6 bytes. EX:   ABCDEF001122
                        byte[] keyAbuffer = BIG.Static.BIG.GetByteArrayFromHexString(Value, 6);
                        if (keyAbuffer.Length == 6)
                        {
                            this.VWCCPD.ElectronicPurseKeyA = keyAbuffer;
                            this.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for electronic purse Key A", RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write EP_KEYA" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_KEYA Command error", RequestTCPClient);
                    }
                    break;
                #endregion // EP_KEYA

                case "EP_KEYB":
                    #region "KEY B"
                    try
                    {
                        //6 bytes. EX:   ABCDEF001122
                        byte[] keyBbuffer = BIG.Static.BIG.GetByteArrayFromHexString(Value, 6);
                        if (keyBbuffer.Length == 6)
                        {
                            this.VWCCPD.ElectronicPurseKeyB = keyBbuffer;
                            this.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for electronic purse Key B", RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write EP_KEYB" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_KEYB Command error", RequestTCPClient);
                    }
                    break;
                #endregion // EP_KEYB

                // Only replaces the AESFlashKey value held by VWCCPD. The hardware-key thread
                // assigns that property again on each passing check, while CHANGE_DEVICE_AES_KEY
                // is the case that calls ChangeAESFlashKey.
                case "AES_KEY":
                    #region "AES"
                    try
                    {                        
                        //16 bytes. EX:   00112233445566778899AABBCCDDEEFF
                        byte[] keyAesBuffer = BIG.Static.BIG.GetByteArrayFromHexString(Value, 16);
                        if (keyAesBuffer.Length == 16)
                        {
                            this.VWCCPD.AESFlashKey = keyAesBuffer;
                            this.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for AES Key", RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write AES_KEY" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AES_KEY Command error", RequestTCPClient);
                    }
                    break;
                #endregion // AES_KEY

                // Both command names run the same access-control initialization, with false as the
                // second argument.
                case "INITIALIZE":
                case "AC_INITIALIZE":
                    #region "AC_INITIALIZE"
                    try
                    {
                        this.requestWIP = true;
                        // requestWIP is cleared right after the device call, before the reply; the
                        // finally clears it again on the exception path.
                        bool InitializeCardOk = this.VWCCPD.InitializeCard(CardApplications.MelvetoAccessControl, false);
                        this.requestWIP = false;

                        if (InitializeCardOk)
                        {
                            this.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write AC_INITIALIZE" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_INITIALIZE Command error", RequestTCPClient);
                    }
                    finally
                    {
                        this.requestWIP = false;
                    }

                    break;
                #endregion // AC_INITIALIZE

                // Same as the initialize case above but with true as the second argument, and the
                // outcome is logged either way.
                case "REINITIALIZE":
                case "AC_REINITIALIZE":
                    #region "AC_REINITIALIZE"
                    try
                    {
                        this.requestWIP = true;
                        bool ReinitializeCardOk = this.VWCCPD.InitializeCard(CardApplications.MelvetoAccessControl, true);
                        this.requestWIP = false;

                        if (ReinitializeCardOk)
                        {
                            this.bigLogger.Log(1, this.InstanceGUID + " ElaborateNewMessage Write AC_REINITIALIZE OK");
                            this.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            this.bigLogger.Log(1, this.InstanceGUID + " ElaborateNewMessage Write AC_REINITIALIZE FAILED");
                            this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write AC_REINITIALIZE" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_REINITIALIZE Command error", RequestTCPClient);
                    }
                    finally
                    {
                        this.requestWIP = false;
                    }

                    break;
                #endregion // AC_REINITIALIZE

                case "EP_INITIALIZE":
                    #region "EP_INITIALIZE"
                    try
                    {
                        this.requestWIP = true;
                        bool InitializeCardOk = this.VWCCPD.InitializeCard(CardApplications.MelvetoElectronicPurse, false);
                        this.requestWIP = false;

                        if (InitializeCardOk)
                        {
                            this.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write EP_INITIALIZE" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_INITIALIZE Command error", RequestTCPClient);
                    }
                    finally
                    {
                        this.requestWIP = false;
                    }

                    break;
                #endregion // EP_INITIALIZE

                // If the call with true fails, it is retried with false. The NACK reflects the
                // device's LastError after the second call.
                case "EP_REINITIALIZE":
                    #region "EP_REINITIALIZE"
                    try
                    {
                        this.requestWIP = true;
                        bool ReinitializeCardOk = this.VWCCPD.InitializeCard(CardApplications.MelvetoElectronicPurse, true);
                        this.requestWIP = false;

                        if (!ReinitializeCardOk)
                        {
                            ReinitializeCardOk = this.VWCCPD.InitializeCard(CardApplications.MelvetoElectronicPurse, false);
                        }

                        if (ReinitializeCardOk)
                        {
                            this.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write EP_REINITIALIZE" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_REINITIALIZE Command error", RequestTCPClient);
                    }
                    finally
                    {
                        this.requestWIP = false;
                    }

                    break;
                #endregion // EP_REINITIALIZE

                // Hands the restart to the base class event; this case sends no ACK or NACK
                // itself.
                case "RESERVED_RESTART_SERVICE":
                    #region "RESTART SERVICE"
                    
                    RaiseEventOnRestartServiceRequest();
                    
                    break;
                #endregion // RESTART SERVICE

                case "AC_CISA_CLEARDATA":
                    #region "AC_CISA_CLEARDATA"
                    try
                    {
                        requestWIP = true;
                        // Only text equal to "TRUE" in any letter case selects the full erase. Any
                        // other text, including "1", selects false.
                        bool fullMemoryErase = (Value.ToUpper() == true.ToString().ToUpper() ? true : false); 

                        // Data first, then the sector trailer, with the same full-erase choice
                        // passed to both calls.
                        if (this.VWCCPD.ClearCISACardData(fullMemoryErase))
                        {
                            if (this.VWCCPD.ClearCISACardDataSectorTrail(fullMemoryErase) )
                            {
                                this.SendACK(MessageID, RequestTCPClient);
                            }
                            else
                            {
                                this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                            }
                        }
                        else
                        {
                            this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write AC_CISA_CLEARDATA" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CISA_CLEARDATA Command error", RequestTCPClient);
                    }
                    finally
                    {
                        this.requestWIP = false;
                    }

                    break;
                #endregion // AC_CISA_CLEARDATA

                case "AC_CISA_ACTIVE":
                    #region "AC_CISA_ACTIVE"

                     // Convert.ToBoolean accepts "true" or "false" in any case, and the ACK
                     // follows the device call.
                     this.VWCCPD.SetCISAActive(System.Convert.ToBoolean(Value));
                     this.SendACK(MessageID, RequestTCPClient);
                    
                     break;
                #endregion // AC_CISA_ACTIVE

                case "AC_CISA_CARDDATA":
                    #region "AC_CISA_CARDDATA"

                    // Writing encoder card data needs the encoder switch on and a card present.
                    if (this.VWCCPD.CISA_ACTIVE)
                    {
                        // A UID made only of zeros counts as no card: "00000000" trims to "" and
                        // is rejected.
                        if (this.VWCCPD.CurrentUIDCard != "" && this.VWCCPD.CurrentUIDCard.Trim(new char[] { '0' }) != "")
                        {
                            
                            try
                            {
                                this.requestWIP = true;
                                char[] splitter = { '|' };
                                // Empty fields are kept here, so "a||b" counts as three parts;
                                // exactly 11 parts are required.
                                string[] arrStr = Value.Split(splitter);

                                if (arrStr.Length == 11)
                                {
                                    // The raw Value string, not the split parts, is handed to the
                                    // device.
                                    if (this.VWCCPD.WriteCardCISA(Value))
                                    {
                                        this.SendACK(MessageID, RequestTCPClient, "CURRENT_CARD_UID:" + this.VWCCPD.CurrentUIDCard);
                                    }
                                    else
                                    {
                                        this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                                        this.bigLogger.Log(99, this.InstanceGUID + " AC_CISA_CARDDATA WriteCard function error: " + this.VWCCPD.LastErrorDescription);
                                    }

                                    this.requestWIP = false;
                                }
                                else
                                {
                                    this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CISA_CARDDATA Command error", RequestTCPClient);
                                }
                            }
                            catch (Exception ex)
                            {
                                this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write CARDPROGRAMMER_AC_CISA_CARDATA" + ex.Message);
                                this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "CARDPROGRAMMER_AC_CISA_CARDATA Command error", RequestTCPClient);
                            }
                            finally
                            {
                                this.requestWIP = false;
                            }
                        }
                        else
                        {
                            this.bigLogger.Log(99, this.InstanceGUID + " AC_CISA_CARDDATA WriteCard not possible: VWCCPD.CurrentUIDCard EMPTY!!!");
                            this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CISA_CARDDATA Command error: CardUID empty", RequestTCPClient);
                        }
                    }
                    else
                    {
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "CISA interface is not active!", RequestTCPClient);
                    }
                    break;
                #endregion // AC_CISA_CARDDATA

                // Changes the key inside the programmer with a 16-byte value given as 32 hex
                // characters, unlike AES_KEY, which only sets the property.
                case "CHANGE_DEVICE_AES_KEY":
                    #region "ChangeAESFlashKeyPanic"
                    try
                    {
                        byte[] AESKeyBuffer = BIG.Static.BIG.GetByteArrayFromHexString(Value,16);
                        if (AESKeyBuffer.Length == 16)
                        {
                            this.requestWIP = true;
                            if (this.VWCCPD.ChangeAESFlashKey(AESKeyBuffer))
                            {
                                this.SendACK(MessageID, RequestTCPClient);
                            }
                            else
                            {
                                this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                            }
                            this.requestWIP = false;
                        }
                        else
                        {
                            // A wrong length answers with the device's current LastError and
                            // description rather than code 60001.
                            this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Write CHANGE_DEVICE_AES_KEY" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "CHANGE_DEVICE_AES_KEY Command error", RequestTCPClient);
                    }
                    finally
                    {
                        this.requestWIP = false;
                    }
                    break;
                #endregion // ChangeAESFlashKeyPanic

                // Any other address is refused with code 60001 and "Unknown command".
                default:
                    #region "UNKNOWN"
                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Unknown command", RequestTCPClient);
                    break;
                #endregion // default
            }
            
            #endregion
        }

        /// <param name="RequestTCPClient">The RequestTCPClient</param>
        /// <param name="MessageID">The MessageID</param>
        /// <param name="Address">The Address</param>
        /// <param name="Value">The Value</param>
        /// <param name="Priority">The Priority</param>
        protected override void FinalGatewayRead(BIGTCPClient RequestTCPClient, int MessageID
            , [ReadOnly(true)] string Address, [ReadOnly(true)] string Value
            , BIG.Static.Enum.Priority Priority)
        {

            #region "Read"
            // Read cases ACK first and then push the value to all clients with
            // SendMessage2Clients, typed STRING, INTEGER, BYTE_ARRAY or BOOLEAN.
            switch (Address)
            {
                case "AC_CARDDATA":
                    #region "AC_CARDDATA"
                    try
                    {
                        int CodPlant = 0;
                        int Password = 0;
                        byte CardType = 0;
                        System.DateTime Expiration = new DateTime();
                        bool ignoreExpiration = true;

                        // readingRequest suppresses the card-placed push in
                        // VWCCPD_CardOnProgrammer for the duration of this read.
                        this.readingRequest = true;
                        this.requestWIP = true;
                        // The last argument is passed as true; ignoreExpiration is returned by the
                        // call but not used afterwards.
                        if (this.VWCCPD.ReadCard(out CodPlant, out Password, out CardType, out Expiration, out ignoreExpiration, true))
                        {
                            this.SendACK(MessageID, RequestTCPClient);
                            this.bigLogger.Log(1, CodPlant.ToString() + "|" + Password.ToString() + "|" + CardType.ToString() + "|" + BIG.Static.BIG.GetDateWelbeRiaFormat(Expiration));
                            CardType = System.Convert.ToByte(System.Convert.ToInt32(CardType));
                            // Pushed in the same "plant|password|type|date" format as the
                            // card-placed event, so clients parse both sources alike.
                            this.SendMessage2Clients((long)this.GetNewMessageID(), Address, CodPlant.ToString() + "|" + Password.ToString() + "|" + CardType.ToString() + "|" + BIG.Static.BIG.GetDateWelbeRiaFormat(Expiration)
                                , CodPlant.ToString() + "|" + Password.ToString() + "|" + CardType.ToString() + "|" + BIG.Static.BIG.GetDateWelbeRiaFormat(Expiration), "STRING"
                                , BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false),
                                 BIG.Static.Enum.Priority.Normal, BIG.Static.Enum.UpdateCase.RealTime, "");
                        }
                        else
                        {
                            this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                        }

                        this.requestWIP = false;
                        this.readingRequest = false;
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Read CARDDATA" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Command error", RequestTCPClient);
                    }
                    finally
                    {
                        this.requestWIP = false;
                        this.readingRequest = false;
                    }
                    break;
                #endregion // AC_CARDDATA

                case "EP_CARDDATA":
                    #region "EP_CARDDATA"
                    try
                    {
                        long EPvalue = 0;

                        this.requestWIP = true;
                        // The purse value is pushed as its decimal text with type INTEGER.
                        if (this.VWCCPD.ReadCard(out EPvalue))
                        {
                            this.SendACK(MessageID, RequestTCPClient);
                            this.SendMessage2Clients((long)this.GetNewMessageID(), Address, EPvalue.ToString(), EPvalue.ToString(), "INTEGER"
                                , BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false),
                                 BIG.Static.Enum.Priority.Normal, BIG.Static.Enum.UpdateCase.RealTime, "");
                        }
                        else
                        {
                            this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                        }

                        this.requestWIP = false;
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Read CARDDATA" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Command error", RequestTCPClient);
                    }
                    finally
                    {
                        this.requestWIP = false;
                    }
                    break;
                #endregion // EP_CARDDATA

                // Key reads return the values held by VWCCPD as hex text typed BYTE_ARRAY, using
                // the two flag arguments shown for the hex conversion.
                case "AC_KEYA":
                    #region "KEY A"
                    try
                    {

                        this.SendACK(MessageID, RequestTCPClient);
                        this.SendMessage2Clients((long)this.GetNewMessageID(), Address, BIG.Static.BIG.GetHexStringFromByteArray(this.VWCCPD.AccessControlKeyA, true, false)
                            , BIG.Static.BIG.GetHexStringFromByteArray(this.VWCCPD.AccessControlKeyA, true, false), "BYTE_ARRAY"
                            , BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false),
                             BIG.Static.Enum.Priority.Normal, BIG.Static.Enum.UpdateCase.RealTime, "");
                       
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Read AC_KEYA" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_KEYA Command error", RequestTCPClient);
                    }
                    break;
                #endregion // AC_KEYA

                case "AC_KEYB":
                    #region "KEY B"
                    try
                    {

                        this.SendACK(MessageID, RequestTCPClient);
                        this.SendMessage2Clients((long)this.GetNewMessageID(), Address, BIG.Static.BIG.GetHexStringFromByteArray(this.VWCCPD.AccessControlKeyB,true, false)
                           , BIG.Static.BIG.GetHexStringFromByteArray(this.VWCCPD.AccessControlKeyB, true, false), "BYTE_ARRAY"
                           , BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false),
                            BIG.Static.Enum.Priority.Normal, BIG.Static.Enum.UpdateCase.RealTime, "");
                       
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Read AC_KEYB" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_KEYB Command error", RequestTCPClient);
                    }
                    break;
                #endregion // AC_KEYB

                case "EP_KEYA":
                    #region "KEY A"
                    try
                    {
                       
                        this.SendACK(MessageID, RequestTCPClient);
                        this.SendMessage2Clients((long)this.GetNewMessageID(), Address, BIG.Static.BIG.GetHexStringFromByteArray(this.VWCCPD.ElectronicPurseKeyA, true, false)
                           , BIG.Static.BIG.GetHexStringFromByteArray(this.VWCCPD.ElectronicPurseKeyA, true, false), "BYTE_ARRAY"
                           , BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false),
                            BIG.Static.Enum.Priority.Normal, BIG.Static.Enum.UpdateCase.RealTime, "");
                       
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Read EP_KEYA" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_KEYA Command error", RequestTCPClient);
                    }
                    break;
                #endregion // EP_KEYA

                case "EP_KEYB":
                    #region "KEY B"
                    try
                    {
                        
                        this.SendACK(MessageID, RequestTCPClient);
                        this.SendMessage2Clients((long)this.GetNewMessageID(), Address, BIG.Static.BIG.GetHexStringFromByteArray(this.VWCCPD.ElectronicPurseKeyB, true, false)
                           , BIG.Static.BIG.GetHexStringFromByteArray(this.VWCCPD.ElectronicPurseKeyB, true, false), "BYTE_ARRAY"
                           , BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false),
                            BIG.Static.Enum.Priority.Normal, BIG.Static.Enum.UpdateCase.RealTime, "");
                        
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Read EP_KEYB" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_KEYB Command error", RequestTCPClient);
                    }
                    break;
                #endregion // EP_KEYB

                // Returns AESFlashKey, which the hardware-key thread keeps set to the key read
                // from the hardware key.
                case "AES_KEY":
                    #region "AES"
                    try
                    {
                      
                        this.SendACK(MessageID, RequestTCPClient);
                        this.SendMessage2Clients((long)this.GetNewMessageID(), Address, BIG.Static.BIG.GetHexStringFromByteArray(this.VWCCPD.AESFlashKey, true, false)
                           , BIG.Static.BIG.GetHexStringFromByteArray(this.VWCCPD.AESFlashKey, true, false), "BYTE_ARRAY"
                           , BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false),
                            BIG.Static.Enum.Priority.Normal, BIG.Static.Enum.UpdateCase.RealTime, "");
                       
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Read AES_KEY" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AES_KEY Command error", RequestTCPClient);
                    }
                    break;
                #endregion // AES_KEY
                               
                // One handler serves both applications and picks the application from the address.
                // The device's out flag reports a memory read error, which becomes a NACK.
                case "AC_CARD_VIRGIN":
                case "EP_CARD_VIRGIN":
                    #region "CARD_VIRGIN"
                    try
                    {
                        bool isVirgingRead=false;
                        bool errMemoryRead = false;

                        this.requestWIP = true;
                        if (Address == "AC_CARD_VIRGIN")
                            isVirgingRead = VWCCPD.IsCardVirgin(CardApplications.MelvetoAccessControl, out errMemoryRead);
                        else if (Address == "EP_CARD_VIRGIN")
                            isVirgingRead = VWCCPD.IsCardVirgin(CardApplications.MelvetoElectronicPurse, out errMemoryRead);
                        this.requestWIP = false;
                        
                        if(errMemoryRead)
                        {
                            this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                        else
                        {
                            this.SendACK(MessageID, RequestTCPClient);
                            // The answer is pushed as "1" for a virgin card and "0" otherwise.
                            if (isVirgingRead)
                            {
                                this.SendMessage2Clients((long)this.GetNewMessageID(), Address, "1"
                                    , "1", "BOOLEAN"
                                    , BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false),
                                     BIG.Static.Enum.Priority.Normal, BIG.Static.Enum.UpdateCase.RealTime, "");
                            }
                            else
                            {
                                this.SendMessage2Clients((long)this.GetNewMessageID(), Address, "0"
                                    , "0", "BOOLEAN"
                                    , BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false),
                                     BIG.Static.Enum.Priority.Normal, BIG.Static.Enum.UpdateCase.RealTime, "");
                            }
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Read CARD_VIRGIN" + ex.Message);
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "CARD_VIRGIN Command error", RequestTCPClient);
                    }
                    finally
                    {
                        this.requestWIP = false;
                    }
                    break;
                #endregion
                    
                case "CARD_UID":
                    #region "CARD_UID"
                    // An empty UID means no card is known, and the NACK carries the device's last
                    // error.
                    if (this.VWCCPD.CurrentUIDCard != "")
                    {
                        this.SendACK(MessageID, RequestTCPClient);
                        this.SendMessage2Clients((long)this.GetNewMessageID(), Address, this.VWCCPD.CurrentUIDCard
                            , this.VWCCPD.CurrentUIDCard, "STRING"
                            , BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false),
                             BIG.Static.Enum.Priority.Normal, BIG.Static.Enum.UpdateCase.RealTime, "");
                    }
                    else
                    {
                        this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                    }
                    
                    break;
                #endregion // CARD_UID

                // Read counterpart of the encoder write. It also sets readingRequest so no
                // card-placed push duplicates the result.
                case "AC_CISA_CARDDATA":
                    #region "AC_CISA_CARDDATA"

                    if (this.VWCCPD.CISA_ACTIVE)
                    {
                        try
                        {
                            string CardData = "";

                            this.readingRequest = true;
                            this.requestWIP = true;
                            if (this.VWCCPD.ReadCardCISA(out CardData))
                            {
                                this.SendACK(MessageID, RequestTCPClient);
                                this.SendMessage2Clients((long)this.GetNewMessageID(), Address, CardData, CardData
                                    , "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false)
                                    , BIG.Static.Enum.Priority.Normal, BIG.Static.Enum.UpdateCase.RealTime, "");
                            }
                            else
                            {
                                this.SendNACK(MessageID, ((int)this.VWCCPD.LastError).ToString(), this.VWCCPD.LastErrorDescription, RequestTCPClient);
                            }

                            this.requestWIP = false;
                            this.readingRequest = false;
                        }
                        catch (Exception ex)
                        {
                            this.bigLogger.Log(10, this.InstanceGUID + " ElaborateNewMessage Read CARDDATA" + ex.Message);
                            this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Command error", RequestTCPClient);
                        }
                        finally
                        {
                            this.requestWIP = false;
                            this.readingRequest = false;
                        }
                    }
                    else
                    {
                        this.SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "CISA interface is not active!", RequestTCPClient);
                    }
                        break;
                        #endregion // AC_CISA_CARDDATA


                    // Any other read address is refused with code 60001.
                    default:
                    #region "UNKNOWN"
                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Unknown command", RequestTCPClient);
                    break;
                #endregion // default
            }
            
            #endregion
        }

        /// <param name="RequestTCPClient">The RequestTCPClient</param>
        /// <param name="MessageID">The MessageID</param>
        protected override void FinalGatewayGetInfo_TCPConnectionStatus(BIGTCPClient RequestTCPClient
            , int MessageID)
        {
            // Nessun controllo qui
        }

        /// <param name="RequestTCPClient">The RequestTCPClient</param>
        /// <param name="MessageID">The MessageID</param>
        protected override void FinalGatewayGetInfo_DeviceConnectionStatus(BIGTCPClient RequestTCPClient
            , int MessageID)
        {

            #region "SendInfoMessage"

            // Reports the outcome of the hardware-key thread's last version read: 3001 if it
            // worked and 3000 otherwise.
            if (lastReadDeviceVersionWork)
            {
                this.SendInfoMessage(MessageID, false, BIG.Static.Enum.InfoLevel.Alert, 3001, "Device connection ok");
            }
            else
            {
                this.SendInfoMessage(MessageID, false, BIG.Static.Enum.InfoLevel.Alert, 3000, "Device connection broken");
            }

            #endregion

        }

        /// <summary>
        /// Ritorna le info di configurazione gateway in formato XML (nel caso di configurazioni semplici in formato stringa c-s-v)
        /// </summary>
        /// <returns>Returns a String</returns>
        protected override string FinalGatewayGetInfo_GetGatewayConfiguration()
        {
            // The gateway exposes no configuration text and returns an empty string.
            return "";
        }

        /// <summary>
        /// Virtual function processata quando la classe base carica le impostazioni dal db o dal file xml
        /// </summary>
        protected override void FinalGatewayLoadSettings()
        {
            // Skipped while the scanner is in quiet mode. Otherwise the base settings are reloaded
            // and the block addresses and encoder switch are reapplied to the live device.
            if (this.logActivities)
            {
                try
                {
                   
                    base.FinalGatewayLoadSettings();
                     // Passes the base settings document explicitly. VWCCPD exists at this point,
                     // so new addresses reach the device and the encoder switch can start or stop
                     // it.
                     ReadBlockAddressStart(this.readSettingsFromDB, this.settings);

                }
                catch (Exception ex)
                {
                    this.bigLogger.Log(10, this.GetType().Name, "Refresh", ex.Message);
                }
            }
        }

        #endregion
    }

}
