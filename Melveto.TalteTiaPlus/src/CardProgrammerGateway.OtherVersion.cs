/*
 * Runs a card programmer device for gateway clients and keeps its encrypted link keyed from a
 * hardware key. FinalGatewayStart reads block addresses, builds the device object and starts
 * LookingForDevices, a discovery loop. When that loop finds a device it opens it, hooks the device
 * events and starts CheckingForHardwareKeyPresence, a watchdog. The watchdog reads the AES key
 * from the hardware key, replaces it when it is the device default or the key serial changes,
 * writes it to the device and tests the link by reading the device version. The flags requestWIP,
 * readingRequest and cryptoKeyForCardProgrammerCommunicationPresent, plus the device's Erased and
 * Resetted flags, pass state between these threads and the Write and Read handlers, which map
 * address strings to device calls and answer with ACK or NACK.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using BIG.Gateways.Classes;
using BIG.Static.Enum;
using BIG.Shared.Classes;
using System.Threading;
using BIG.Static;
using System.IO.Ports;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using Melveto.Classes.SentinelHardwarekey;
using System.Reflection;

namespace Melveto.TalteTiaPlus
{
    public partial class CardProgrammerGateway : BIGGatewayServer
    {
        ~CardProgrammerGateway()
        {
        }

        #region FinalGatewayStart : Inizializzazione del Gateway

        /// <summary>
        /// Starts the gateway in a fixed order: block addresses first, then the device object built
        /// from them, then the two CISA event subscriptions, then the discovery thread. It returns
        /// true only when every step finishes without an exception. Any exception is logged with
        /// its message only, and the method returns false, so no discovery thread may be running.
        /// </summary>
        public override bool FinalGatewayStart(int DevicekindInt = 0, int DevicekindString = 0, int DevicekindBoolean = 0)
        {
            bool res = false;
            try
            {

                // Must come before the device is constructed, because the constructor takes the
                // address fields this call fills. The property push inside ReadBlockAddressStart
                // runs only when VWCCPD is already non-null, so on a first start the values reach
                // the device through the constructor arguments.
                ReadBlockAddressStart(readSettingsFromDB);
                VWCCPD = new CardProgrammerDevice(ref bigLogger, data1_BaseBlockAddress, data2_BaseBlockAddress, data1_CISABaseBlockAddress, cisaActive);
                VWCCPD.CISADeamonRunning += new CardProgrammerDevice.CISADeamonRunningEventHandler(VWCCPD_CISADeamonRunning);
                VWCCPD.CISAEncoderConnected += new CardProgrammerDevice.CISAEncoderConnectedEventHandler(VWCCPD_CISAEncoderConnected);
                // With both flags false, LookingForDevices cannot take its "already connected"
                // shortcut. It keeps scanning until the watchdog finishes a pass with no pending
                // work, which sets both flags to true.
                VWCCPD.Erased = false;
                VWCCPD.Resetted = false;
                // Starts as true so that client requests pass
                // FinalGatewayCheckElaborateNewMessageAllowed before the first watchdog pass. The
                // watchdog sets it to false when the hardware key is missing, its key is null or
                // not 16 bytes long, or a pass throws.
                cryptoKeyForCardProgrammerCommunicationPresent = true;
                // The field is assigned before Start because LookingForDevices tests
                // lookingForDevicePresence.ThreadState as its loop condition. The watchdog thread
                // is not started here; the discovery loop starts it once a device is found.
                lookingForDevicePresence = new Thread(LookingForDevices);
                lookingForDevicePresence.Start();
                res = true;
            }
            catch (Exception ex)
            {
                bigLogger.Log(LogSeverities.Error, ex.Message);
            }
            return res;
        }

        /// <summary>
        /// Loads four gateway parameters from XML only when ReadSettingsFromDB is false; when it is
        /// true the method does nothing at all. The parameters are the two base block addresses,
        /// the CISA active flag and the CISA base block address. Each one is looked up under the
        /// Gateway node whose InstanceGUID attribute matches this instance. A missing node leaves
        /// the current field value as it is, and the value in effect is logged either way.
        /// </summary>
        private void ReadBlockAddressStart(bool ReadSettingsFromDB, XmlDocument XMLSettings = null)
        {
            if (!ReadSettingsFromDB)
            {
                XPathNavigator nav;
                // The XMLSettings argument takes priority over the inherited settings document.
                // FinalGatewayLoadSettings passes settings explicitly, while FinalGatewayStart
                // relies on the null default, so in the code shown both paths read the same
                // document.
                if (XMLSettings == null)
                    nav = settings.CreateNavigator();
                else
                    nav = XMLSettings.CreateNavigator();
                XPathNodeIterator iterator;
                string NodeToFind;
                // The query is built by string concatenation. For an InstanceGUID of abc it reads
                // Settings//Gateway[@InstanceGUID='abc']/Parameters/Data1. Only the first match is
                // used, because MoveNext is called once.
                NodeToFind = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/Data1";
                iterator = nav.Select(NodeToFind);
                if (iterator.MoveNext())
                {
                    // Convert.ToByte accepts only decimal text in the range 0 to 255; other text
                    // throws. The exception goes to the caller's catch, and any parameters already
                    // read before the failure keep their new values.
                    data1_BaseBlockAddress = Convert.ToByte(iterator.Current.Value);
                }
                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + "_______________ data1_BaseBlockAddress = " + data1_BaseBlockAddress);
                NodeToFind = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/Data2";
                iterator = nav.Select(NodeToFind);
                if (iterator.MoveNext())
                {
                    data2_BaseBlockAddress = Convert.ToByte(iterator.Current.Value);
                }
                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + "_______________ data2_BaseBlockAddress = " + data2_BaseBlockAddress);
                NodeToFind = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/CISAActive";
                iterator = nav.Select(NodeToFind);
                if (iterator.MoveNext())
                {
                    // Convert.ToBoolean on a string accepts True or False in any letter case. Text
                    // such as 1 or yes throws a FormatException, which leaves the CISA flag and
                    // the CISA address unread.
                    cisaActive = Convert.ToBoolean(iterator.Current.Value);
                }
                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + "_______________ CISAActive = " + cisaActive);
                NodeToFind = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/CISAData1";
                iterator = nav.Select(NodeToFind);
                if (iterator.MoveNext())
                {
                    data1_CISABaseBlockAddress = Convert.ToByte(iterator.Current.Value);
                }
                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + "_______________ CISAdata1_BaseBlockAddress = " + data1_CISABaseBlockAddress);
                // Pushes the freshly read values into an existing device object, which is how a
                // settings reload reaches the hardware layer without rebuilding VWCCPD.
                if (VWCCPD != null)
                {
                    VWCCPD.MELVETO_ACCESS_CONTROL_APPLICATION_DATA_ADDRESS_LSB = (byte)data1_BaseBlockAddress;
                    // Each trailer address is its data base address plus 3; for example, a base of
                    // 4 gives a trailer of 7. Convert.ToByte throws an OverflowException when the
                    // base is 253 or more, because 253 + 3 = 256. The same applies to the purse
                    // trailer two lines below.
                    VWCCPD.MELVETO_ACCESS_CONTROL_APPLICATION_TRAILER_ADDRESS_LSB = Convert.ToByte(data1_BaseBlockAddress + 3);
                    VWCCPD.MELVETO_ELECTRONIC_PURSE_APPLICATION_DATA_ADDRESS_LSB = (byte)data2_BaseBlockAddress;
                    VWCCPD.MELVETO_ELECTRONIC_PURSE_APPLICATION_TRAILER_ADDRESS_LSB = Convert.ToByte(data2_BaseBlockAddress + 3);
                    // The CISA side is started or killed only when the flag actually changes, so a
                    // reload with the same value leaves a running CISA process alone.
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
                    // The CISA data address is copied whether or not CISA is active, so it is
                    // already in place if SetCISAActive or a later reload turns CISA on.
                    VWCCPD.CISA_ACCESS_CONTROL_APPLICATION_DATA_ADDRESS_LSB = (byte)data1_CISABaseBlockAddress;
                }
            }
        }

        /// <summary>
        /// Watchdog loop, one pass about every minute when idle. It verifies the hardware key,
        /// keeps the device AES key in step with it and probes the link by reading the device
        /// version. The locals declared before the loop persist across passes and form a small
        /// state machine: a key change is requested, then written, then an erase or reset is done.
        /// Those locals are updateAESKey, writeAESKeyOnDevice, devicereset, deviceErase and the
        /// newly generated key buffer. The loop ends when the thread's own state is no longer
        /// Running, for example after Abort from the discovery loop or from FinalGatewayStop.
        /// </summary>
        private void CheckingForHardwareKeyPresence()
        {
            string hardwarekeyHardwareVersion;
            string hardwareKeyFirmwareVersion;
            bool updateAESKey = false;
            bool writeAESKeyOnDevice = false;
            // Holds a generated 16-byte key, the AES-128 key size, for as long as a write is still
            // pending. Because it lives outside the loop, a write that fails is retried on later
            // passes with the same bytes until it succeeds.
            byte[] newCryptoKeyForCardProgrammerCommunication = new byte[16];
            bool devicereset = false;
            bool deviceErase = false;
            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Checking hardware key presence...");
            bool IsClient;
            Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion softwareVersion;
            Melveto.Classes.SentinelHardwarekey.Licence_HotelVersion hotelVersion;
            uint hardwareKeyFirmware;
            uint hardwareKeyReleaseVersion;
            string hardwarekeySerialCAI;
            uint hardwareKeySerialNumber;
            bool canWriteAESKey;
            byte[] AESFlashKey;
            // ThreadState is Running while this thread executes its own code, so the check passes
            // on every normal pass. It is also rechecked after each one-second sleep so that an
            // abort request ends the waits early.
            while (checkingHardwareKeyPresence.ThreadState == ThreadState.Running)
            {
                // A new utilities object is created on every pass and dropped in the finally
                // block, so no hardware key session state carries over between passes.
                HardwareKeyUtilities HardwareKeyUtilities = new HardwareKeyUtilities(ref bigLogger);
                try
                {
                    // Passes the executing assembly version and gets back the licence data, the
                    // key serial number and the AES key stored on the hardware key through out
                    // parameters. A false return means no usable hardware key; that case is
                    // handled by the else branch at the end of this try.
                    if (HardwareKeyUtilities.VerifyHardwareKeysState(Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                                                                                        out softwareVersion,
                                                                                        out hotelVersion,
                                                                                        out IsClient,
                                                                                        out canWriteAESKey,
                                                                                        out hardwareKeyFirmware,
                                                                                        out hardwareKeyReleaseVersion,
                                                                                        out hardwarekeySerialCAI,
                                                                                        out hardwareKeySerialNumber,
                                                                                        out AESFlashKey))
                    {
                        bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Hardware key found. Software type " + softwareVersion.ToString() + " Hotel Version " + hotelVersion.ToString() + " IsClient " + IsClient.ToString());
                        // requestWIP is true while a Write or Read handler is using the device.
                        // The watchdog then skips all device traffic for this pass and waits
                        // instead, so its version reads, resets or key writes do not interleave
                        // with a client command.
                        if (!requestWIP)
                        {
                            // The key is present again after the else branch below reported it
                            // missing. That branch aborted the discovery thread and set it to
                            // null, so the thread is recreated here.
                            if (!hwKeyPresent)
                            {
                                hwKeyPresent = true;
                                if (lookingForDevicePresence == null)
                                {
                                    lookingForDevicePresence = new Thread(LookingForDevices);
                                    lookingForDevicePresence.Start();
                                }
                            }
                            // A reset scheduled on an earlier pass, after repeated version read
                            // failures, runs first, but only when no key change is pending and no
                            // erase is outstanding. deviceErase is cleared only when a later
                            // hardware key write succeeds, so after an erase this reset stays
                            // blocked until then.
                            if (devicereset && !updateAESKey && !deviceErase)
                            {
                                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Need to reset device!");
                                if (VWCCPD.DeviceReset())
                                {
                                    bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Device reset ok!");
                                }
                                else
                                {
                                    bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Device reset failed!");
                                }
                            }
                            // The first serial number seen is stored. A different serial on a
                            // later pass means another hardware key was plugged in: a key change
                            // is forced and clients are told the connection is broken. For
                            // example, a stored 1001 and a read of 1002 sets updateAESKey and
                            // stores 1002.
                            if (this.hardwareKeySerialNumber == 0)
                            {
                                this.hardwareKeySerialNumber = hardwareKeySerialNumber;
                            }
                            else
                            {
                                long hardwareKeySerialNumberTmp = hardwareKeySerialNumber;
                                if (this.hardwareKeySerialNumber != hardwareKeySerialNumberTmp)
                                {
                                    updateAESKey = true;
                                    this.hardwareKeySerialNumber = hardwareKeySerialNumberTmp;
                                    base.SendInfoMessage(GetNewMessageID(), true, InfoLevel.Communication, 3000, "Device connection broken");
                                }
                            }
                            // The key read from the hardware key becomes the current link key. If
                            // it is byte for byte equal to the device default key, a change to a
                            // random key is forced.
                            cryptoKeyForCardProgrammerCommunication = AESFlashKey;
                            if (BIG.Static.BIG.ByteArraysEqual(cryptoKeyForCardProgrammerCommunication, VWCCPD.AESDefaultKey))
                            {
                                updateAESKey = true;
                            }
                            // Generates the replacement key with RandomNumberGenerator. The state
                            // moves from updateAESKey to writeAESKeyOnDevice, so if the write
                            // below cannot complete, later passes retry it without generating a
                            // new key.
                            if (updateAESKey)
                            {
                                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Generating new AES key for card programmer communication...");
                                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                                {
                                    rng.GetBytes(newCryptoKeyForCardProgrammerCommunication);
                                }
                                updateAESKey = false;
                                writeAESKeyOnDevice = true;
                                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Generating new AES key ok!");
                            }
                            // A null key from the hardware key skips both the write and the
                            // version probe and disables requests through the else branch at the
                            // bottom.
                            if (cryptoKeyForCardProgrammerCommunication != null)
                            {
                                if (writeAESKeyOnDevice)
                                {
                                    // The new key is written only while the device is open.
                                    // Otherwise writeAESKeyOnDevice stays true, the finally block
                                    // waits only one second, and the write is tried again on the
                                    // next pass.
                                    if (VWCCPD.IsOpen())
                                    {
                                        bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Writing new AES key on hardware key...");
                                        // The hardware key is written first and the device second.
                                        // If the device step fails, the hardware key already holds
                                        // the new key. The next pass then reads that key, which is
                                        // not the default key, and retries the device write from
                                        // the same buffer.
                                        if (HardwareKeyUtilities.SetAESFlashKey(newCryptoKeyForCardProgrammerCommunication, softwareVersion, hotelVersion, IsClient))
                                        {
                                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Writing new AES key on hardware key ok! Writing new AES key on card programmer...");
                                            // The device object is given the new key before
                                            // ChangeAESFlashKey is called with the key read from
                                            // the hardware key at the start of this pass, as the
                                            // log message below describes.
                                            VWCCPD.AESFlashKey = newCryptoKeyForCardProgrammerCommunication;
                                            deviceErase = false;
                                            if (VWCCPD.ChangeAESFlashKey(cryptoKeyForCardProgrammerCommunication))
                                            {
                                                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Writing new AES key on card programmer ok (using key readed from hardware key)!");
                                                writeAESKeyOnDevice = false;
                                                logDeviceVersion = true;
                                                // Copies into the existing current-key array rather
                                                // than replacing it, so the block at the bottom
                                                // installs the new key on the device and probes with
                                                // it. Array.Copy of 16 bytes throws if that array is
                                                // shorter than 16. The catch then sets updateAESKey,
                                                // and a fresh key is generated on the next pass.
                                                Array.Copy(newCryptoKeyForCardProgrammerCommunication, cryptoKeyForCardProgrammerCommunication, 16);
                                            }
                                            else
                                            {
                                                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Writing new AES key on card programmer failed! Trying write using default AES key...");
                                                // Fallback for a device that still has its factory
                                                // key: the current-key array is overwritten with the
                                                // device default key, and the same change is tried
                                                // again.
                                                Array.Copy(VWCCPD.AESDefaultKey, cryptoKeyForCardProgrammerCommunication, 16);
                                                if (VWCCPD.ChangeAESFlashKey(cryptoKeyForCardProgrammerCommunication))
                                                {
                                                    bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Writing new AES key on card programmer ok (using default AES key)!");
                                                    writeAESKeyOnDevice = false;
                                                    logDeviceVersion = true;
                                                    Array.Copy(newCryptoKeyForCardProgrammerCommunication, cryptoKeyForCardProgrammerCommunication, 16);
                                                }
                                                else
                                                {
                                                    // Both change attempts failed. An erase is
                                                    // scheduled, and Erased is cleared so that
                                                    // LookingForDevices keeps rescanning instead of
                                                    // reporting the device as connected.
                                                    deviceErase = true;
                                                    VWCCPD.Erased = false;
                                                }
                                            }
                                            // The erase runs in the same pass. writeAESKeyOnDevice
                                            // stays true, so the next pass writes the same
                                            // generated key to the hardware key again and retries
                                            // the device change.
                                            if (deviceErase)
                                            {
                                                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Writing new AES key on card programmer failed! Trying to erase device...");
                                                if (VWCCPD.DeviceErase(true))
                                                {
                                                    bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Device erase ok!");
                                                }
                                                else
                                                {
                                                    bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Device erase failed!");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Writing new AES key on hardware key failed!");
                                        }
                                    }
                                    else
                                    {
                                        bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Generate new crypto key is required, but no attached device found!");
                                    }
                                }
                                // Runs once no key write is pending, including in the same pass as
                                // a successful write. The key must be exactly 16 bytes long. It is
                                // then installed as the device's link key, and the link is tested
                                // by reading the device version.
                                if (!writeAESKeyOnDevice)
                                {
                                    if (cryptoKeyForCardProgrammerCommunication.Length == 16)
                                    {
                                        VWCCPD.AESFlashKey = cryptoKeyForCardProgrammerCommunication;
                                        cryptoKeyForCardProgrammerCommunicationPresent = true;
                                        if (VWCCPD.IsOpen())
                                        {
                                            // A successful version read counts as proof that the
                                            // encrypted link works. It sets
                                            // lastReadDeviceVersionWork, which
                                            // FinalGatewayGetInfo_DeviceConnectionStatus reports.
                                            // It also clears any scheduled reset and broadcasts
                                            // info code 3001.
                                            if (VWCCPD.ReadDeviceVersion(out hardwarekeyHardwareVersion, out hardwareKeyFirmwareVersion))
                                            {
                                                if (logDeviceVersion)
                                                {
                                                    bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Card programmer hardware version: " + hardwarekeyHardwareVersion + " software version: " + hardwareKeyFirmwareVersion);
                                                    logDeviceVersion = false;
                                                    // The attempt counter goes back to 1 only inside the
                                                    // logging branch. Every failure sets
                                                    // logDeviceVersion to true, so the first success
                                                    // after any failure both logs the versions and
                                                    // resets the counter.
                                                    readDeviceVersionAttempt = 1;
                                                }
                                                lastReadDeviceVersionWork = true;
                                                devicereset = false;
                                                base.SendInfoMessage(GetNewMessageID(), true, InfoLevel.Communication, 3001, "Device connection ok");
                                            }
                                            else
                                            {
                                                lastReadDeviceVersionWork = false;
                                                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " ReadDeviceVersion procedure fails attempt " + readDeviceVersionAttempt + "! Unable to read device version to check communication cryptography!");
                                                // Failures escalate in steps. On the first failure
                                                // the attempt counter goes from 1 to 2. On the
                                                // second, a reset is scheduled for the next pass. If
                                                // the version read still fails after that reset, a
                                                // key change is forced and the counter restarts at
                                                // 1. Any count above 1 keeps the finally block
                                                // pausing only one second.
                                                if (readDeviceVersionAttempt < 2)
                                                {
                                                    readDeviceVersionAttempt++;
                                                }
                                                else
                                                {
                                                    if (!devicereset)
                                                    {
                                                        devicereset = true;
                                                        VWCCPD.Resetted = false;
                                                        bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Try to Reset Device on next loop!");
                                                    }
                                                    else
                                                    {
                                                        updateAESKey = true;
                                                        readDeviceVersionAttempt = 1;
                                                    }
                                                }
                                                logDeviceVersion = true;
                                            }
                                        }
                                        else
                                        {
                                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Card programmer not open (or not found)! Unable to read device version to check communication cryptography!");
                                            base.SendInfoMessage(GetNewMessageID(), true, InfoLevel.Communication, 3000, "Device connection broken");
                                        }
                                    }
                                    else
                                    {
                                        // A key of the wrong length turns the gateway off for
                                        // clients. FinalGatewayCheckElaborateNewMessageAllowed
                                        // NACKs every request until a later pass finds a valid
                                        // key.
                                        cryptoKeyForCardProgrammerCommunicationPresent = false;
                                        bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Invalid AES key for card programmer communication found on hardware key (length != 16)! Gateway disabled!");
                                        base.SendInfoMessage(GetNewMessageID(), true, InfoLevel.Communication, 3000, "Device connection broken");
                                    }
                                }
                            }
                            else
                            {
                                cryptoKeyForCardProgrammerCommunicationPresent = false;
                                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Invalid AES key for card programmer communication found on hardware key (key = null)! Gateway disabled!");
                                base.SendInfoMessage(GetNewMessageID(), true, InfoLevel.Communication, 3000, "Device connection broken");
                            }
                        }
                        else
                        {
                            // Waits up to 10 seconds in one-second steps and leaves early if the
                            // thread is being stopped. The finally block still adds its own wait:
                            // 1 second if work is pending, otherwise up to 60 seconds.
                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Current request in action... no action executed, waiting next loop (10 seconds)");
                            for (int i = 0; i < 10; i++)
                            {
                                Thread.Sleep(1000);
                                if (checkingHardwareKeyPresence.ThreadState != ThreadState.Running)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // No valid hardware key was found. Client requests are refused, and the
                        // "disabled" message is logged only on the change from present to absent.
                        // The discovery thread is aborted and set to null so that the found branch
                        // above restarts it later.
                        cryptoKeyForCardProgrammerCommunicationPresent = false;
                        if (hwKeyPresent)
                        {
                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " VerifyHardwareKeysState procedure fails! Gateway disabled!");
                        }
                        hwKeyPresent = false;
                        if (lookingForDevicePresence != null)
                        {
                            try
                            {
                                // The inner catch swallows any exception from Abort, and the
                                // finally clears the field even if Abort threw.
                                try
                                {
                                    lookingForDevicePresence.Abort();
                                }
                                catch { }
                            }
                            finally
                            {
                                lookingForDevicePresence = null;
                            }
                        }
                        base.SendInfoMessage(GetNewMessageID(), true, InfoLevel.Communication, 3000, "Device connection broken");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in a pass, from the hardware key utilities, the device calls
                    // or a short key array, makes the next pass generate and write a fresh key.
                    // Client requests are blocked in the meantime.
                    updateAESKey = true;
                    cryptoKeyForCardProgrammerCommunicationPresent = false;
                    bigLogger.Log(LogSeverities.Error, this.GetType().ToString(), "CheckingForHardwareKeyPresence", ex.Message);
                }
                finally
                {
                    HardwareKeyUtilities = null;
                    // Sets the pace of the loop. If a key change, key write, reset or version read
                    // retry is pending, it waits only one second. Otherwise the pass is treated as
                    // healthy: Erased and Resetted are set so LookingForDevices can skip its scan,
                    // and the loop waits up to 60 seconds.
                    if (updateAESKey || writeAESKeyOnDevice || devicereset || readDeviceVersionAttempt > 1)
                    {
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        VWCCPD.Erased = true;
                        VWCCPD.Resetted = true;
                        for (int i = 0; i < 60; i++)
                        {
                            Thread.Sleep(1000);
                            if (checkingHardwareKeyPresence.ThreadState != ThreadState.Running)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Discovery loop, one pass about every 20 seconds. If the device is open and the watchdog
        /// has marked it Erased and Resetted, the pass only reports that the connection is fine.
        /// Otherwise it scans for devices. When it finds one, it opens the first device, hooks the
        /// events and makes sure the watchdog runs. When it finds none, it stops the watchdog and
        /// counts misses toward the paused state.
        /// </summary>
        private void LookingForDevices()
        {
            while (lookingForDevicePresence.ThreadState == ThreadState.Running)
            {
                try
                {
                    // continue inside try still runs the finally block, so this healthy path also
                    // waits the full 20 seconds and reruns the device-count check there with the
                    // devicesCount left from the last scan.
                    if (VWCCPD.IsOpen() && VWCCPD.Erased && VWCCPD.Resetted)
                    {
                        bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Previous found card programmer connected and opened!");
                        base.SendInfoMessage(GetNewMessageID(), true, InfoLevel.Communication, 3001, "Device connection ok");
                        continue;
                    }
                    // logActivities switches between verbose and quiet logging. It becomes true
                    // whenever a device is found and false once the miss counter reaches
                    // maxCheckDeviceAttached. It also gates settings reloads in
                    // FinalGatewayLoadSettings.
                    if (logActivities)
                    {
                        bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Looking for connected card programmer using Vendor ID 0xC251...");
                    }
                    // Scans with the first identifier pair and falls back to a second first value
                    // with the same second value only when the first scan finds nothing. The count
                    // goes into the shared devicesCount field, which the finally block reads.
                    devicesCount = VWCCPD.LookingFor(49745, 8706);
                    if (logActivities || devicesCount > 0)
                    {
                        bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " " + devicesCount.ToString() + " connected card programmer(s) found using Vendor ID 0xC251...");
                    }
                    if (devicesCount == 0)
                    {
                        if (logActivities)
                        {
                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Looking for connected card programmer using Vendor ID 0x24A0...");
                        }
                        devicesCount = VWCCPD.LookingFor(9376, 8706);
                        if (logActivities || devicesCount > 0)
                        {
                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " " + devicesCount.ToString() + " connected card programmer(s) found using Vendor ID 0x24A0...");
                        }
                    }
                    // A device is present. "Gateway restart" is logged only when coming back from
                    // the quiet, paused state. The miss counter is reset, and the watchdog is
                    // created if the no-device branch or startup left it null.
                    if (devicesCount > 0)
                    {
                        if (!logActivities)
                        {
                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Gateway restart...");
                        }
                        logActivities = true;
                        checkDeviceAttached = 0;
                        if (checkingHardwareKeyPresence == null)
                        {
                            checkingHardwareKeyPresence = new Thread(CheckingForHardwareKeyPresence);
                            checkingHardwareKeyPresence.Start();
                        }
                        // Always opens index 0, the first device found. An open failure broadcasts
                        // 3000 and is retried on the next pass.
                        if (VWCCPD.Open(0))
                        {
                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Connected to first card programmer device...");
                            // Each handler is removed before it is added because this branch runs
                            // on every pass that finds a device. Without the removal, each pass
                            // would subscribe the handler again, and every event would fire it
                            // several times.
                            VWCCPD.DeviceAttached -= new EventHandler(VWCCPD_DeviceAttached);
                            VWCCPD.DeviceAttached += new EventHandler(VWCCPD_DeviceAttached);
                            VWCCPD.DeviceRemoved -= new EventHandler(VWCCPD_DeviceRemoved);
                            VWCCPD.DeviceRemoved += new EventHandler(VWCCPD_DeviceRemoved);
                            VWCCPD.CommandError -= new CardProgrammerDevice.ErrorEventHandler(VWCCPD_CommandError);
                            VWCCPD.CommandError += new CardProgrammerDevice.ErrorEventHandler(VWCCPD_CommandError);
                            VWCCPD.CardOnProgrammer -= new CardProgrammerDevice.CardOnProgrammerEventHandler(VWCCPD_CardOnProgrammer);
                            VWCCPD.CardOnProgrammer += new CardProgrammerDevice.CardOnProgrammerEventHandler(VWCCPD_CardOnProgrammer);
                            // Makes the watchdog log the device hardware and firmware versions on
                            // its next successful version read.
                            logDeviceVersion = true;
                        }
                        else
                        {
                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Card programmer device open error: " + VWCCPD.LastErrorDescription);
                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Unable to connect to first card programmer device...");
                            base.SendInfoMessage(GetNewMessageID(), true, InfoLevel.Communication, 3000, "Device connection broken");
                        }
                    }
                    else
                    {
                        // Every empty scan counts one miss and broadcasts 3000. The counter keeps
                        // growing past the maximum and is reset to 0 only when a device is found.
                        checkDeviceAttached++;
                        if (logActivities)
                        {
                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " No card programmer(s) found (attempt " + checkDeviceAttached.ToString() + "/" + maxCheckDeviceAttached.ToString() + ")!");
                        }
                        base.SendInfoMessage(GetNewMessageID(), true, InfoLevel.Communication, 3000, "Device connection broken");
                    }
                }
                catch (Exception ex)
                {
                    bigLogger.Log(LogSeverities.NewBulb, ex.Message);
                }
                finally
                {
                    // With no device, the watchdog thread is aborted and set to null. This stops
                    // key checks while nothing is attached, and the found branch starts a new
                    // watchdog when a device returns.
                    if (devicesCount == 0)
                    {
                        if (checkingHardwareKeyPresence != null)
                        {
                            try
                            {
                                checkingHardwareKeyPresence.Abort();
                            }
                            catch { }
                            finally
                            {
                                checkingHardwareKeyPresence = null;
                            }
                        }
                    }
                    // The paused message is logged exactly once, on the pass where the counter
                    // equals the maximum. For example, with a maximum of 3, misses 1 to 3 are
                    // logged and the third also logs "Gateway paused!". From the fourth miss on,
                    // scans run silently.
                    if (checkDeviceAttached >= maxCheckDeviceAttached)
                    {
                        if (checkDeviceAttached == maxCheckDeviceAttached)
                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Gateway paused!");
                        logActivities = false;
                    }
                    // Waits up to 20 seconds in one-second steps and stops waiting as soon as this
                    // thread is being aborted.
                    for (int i = 0; i < 20; i++)
                    {
                        Thread.Sleep(1000);
                        if (lookingForDevicePresence.ThreadState != ThreadState.Running)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Device event for a card placed on the programmer. It pushes the card's access-control
        /// data to clients under the ReadMsg_AC_CARD_DATA address. The push is skipped while
        /// readingRequest is set, during which the read handler sends its own result, and also
        /// while no valid hardware key is loaded.
        /// </summary>
        private void VWCCPD_CardOnProgrammer(object sender, CardEventArgs e)
        {
            string messageToSend;
            string dataToSend;
            messageToSend = ReadMsg_AC_CARD_DATA;
            if (!readingRequest)
            {
                if (cryptoKeyForCardProgrammerCommunicationPresent)
                {
                    // The fields are joined with pipes as plant ID, password, card type and
                    // expiration, the same layout the AC_CARDDATA write handler parses and
                    // FinalGatewayRead sends back.
                    dataToSend = e.CardPlantID + "|" + e.CardPassword + "|" + e.CardType + "|" + BIG.Static.BIG.GetDateWelbeRiaFormat(e.CardExpiration);
                    base.SendMessage2Clients(Convert.ToInt64(GetNewMessageID()), messageToSend, dataToSend, dataToSend, "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now), Priority.ExecuteImmediate, UpdateCase.OnChange, "");
                }
                else
                {
                    bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Data message AC_CARDDATA, hardware key not found!");
                }
            }
        }

        /// <summary>
        /// Device command errors are only logged, with their error code; clients receive no message
        /// for them.
        /// </summary>
        private void VWCCPD_CommandError(object sender, ErrorEventArgs e)
        {
            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Command error... " + e.ErrorCode.ToString());
        }

        /// <summary>
        /// Broadcasts 3000 on device removal only while a valid key is loaded. Otherwise it only
        /// logs that the message was withheld.
        /// </summary>
        private void VWCCPD_DeviceRemoved(object sender, EventArgs e)
        {
            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Device removed...");
            if (cryptoKeyForCardProgrammerCommunicationPresent)
            {
                base.SendInfoMessage(GetNewMessageID(), true, InfoLevel.Communication, 3000, "Device connection broken");
            }
            else
            {
                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Info message for device removed not sent, hardware key not found!");
            }
        }

        /// <summary>
        /// Makes the watchdog log the device versions again on its next successful version read
        /// after the device is plugged back in.
        /// </summary>
        private void VWCCPD_DeviceAttached(object sender, EventArgs e)
        {
            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Device attached...");
            logDeviceVersion = true;
        }

        /// <summary>
        /// Converts the CISA daemon state into info codes 3201 for running and 3200 for stopped.
        /// The codes are sent only while a valid hardware key is loaded.
        /// </summary>
        private void VWCCPD_CISADeamonRunning(object sender, bool Running)
        {
            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " CISA Deamon running: " + Running.ToString().ToUpper());
            if (cryptoKeyForCardProgrammerCommunicationPresent)
            {
                if (Running)
                {
                    base.SendInfoMessage(GetNewMessageID(), true, InfoLevel.Communication, 3201, "CISA Deamon connection ok");
                }
                else
                {
                    base.SendInfoMessage(GetNewMessageID(), true, InfoLevel.Communication, 3200, "CISA Deamon connection broken");
                }
            }
            else
            {
                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Info message for device attached not sent, hardware key not found!");
            }
        }

        /// <summary>
        /// A connected encoder is reported with code 3202, carrying the encoder timestamp as its
        /// text. A disconnected encoder falls back to 3201, the code for a running daemon, rather
        /// than to a code of its own.
        /// </summary>
        private void VWCCPD_CISAEncoderConnected(object sender, bool Connected, string EncoderTimestamp)
        {
            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " CISA Encoder connected: " + Connected.ToString().ToUpper());
            if (cryptoKeyForCardProgrammerCommunicationPresent)
            {
                if (Connected)
                {
                    base.SendInfoMessage(GetNewMessageID(), true, InfoLevel.Communication, 3202, EncoderTimestamp);
                }
                else
                {
                    base.SendInfoMessage(GetNewMessageID(), true, InfoLevel.Communication, 3201, "CISA Deamon connection ok");
                }
            }
            else
            {
                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " Info message for device attached not sent, hardware key not found!");
            }
        }
        #endregion

        #region FinalGatewayStop : Exit del Gateway 
        /// <summary>
        /// Shutdown runs in nested try blocks. The inner part closes the device, kills the first
        /// process named CISADeamon if one exists and aborts the watchdog. Its exceptions are
        /// swallowed, so a failure there skips its later steps. The finally block still aborts the
        /// discovery thread in every case.
        /// </summary>
        protected override void FinalGatewayStop()
        {
            try
            {
                try
                {
                    try
                    {
                        VWCCPD.Close();
                        System.Diagnostics.Process[] hijos = System.Diagnostics.Process.GetProcessesByName("CISADeamon");
                        if (hijos.Length != 0)
                        {
                            // Only index 0 is killed, so if several processes share that name the
                            // others keep running.
                            hijos[0].Kill();
                            bigLogger.Log(LogSeverities.Info, "CISADeamon process found. Kill it.");
                        }
                        if (checkingHardwareKeyPresence != null)
                        {
                            checkingHardwareKeyPresence.Abort();
                        }
                    }
                    catch (Exception) { }
                }
                finally
                {
                    try
                    {
                        if (lookingForDevicePresence != null)
                        {
                            lookingForDevicePresence.Abort();
                        }
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(LogSeverities.Error, ex.Message);
            }
        }
        #endregion

        #region FinalGatewayOnAddressReadRequest : Interrogazioni esplicite di indirizzi

        protected override void FinalGatewayOnAddressReadRequest(string InstanceGUIDToRead,
                                                                string AddressToRead,
                                                                double MinDelayFromLastRead)
        {
            //Tutti gli indirizzi vengono aggiornati non appena hanno un cambiamento
            //quindi non serve gestire (per ora) richieste specifiche di indirizzo
        }
        #endregion

        #region FinalGatewayOnDevicePingRequest : Verifica presenza device esterno
        protected override void FinalGatewayOnDevicePingRequest(string Address)
        {
            //Al device lettore non richiede un meccanismo specifico di "ping" (test di presenza)
        }


        #endregion

        #region FinalGatewayDeviceConnected : Stato di presenza del device esterno

        /// <summary>
        /// Always reports the device as connected. The actual link state reaches clients through
        /// FinalGatewayGetInfo_DeviceConnectionStatus, which uses the watchdog's last version read
        /// result.
        /// </summary>
        protected override bool FinalGatewayDeviceConnected()
        {
            return true;
        }
        #endregion

        #region FinalGatewayCheckElaborateNewMessageAllowed : Verifica presenza device esterno prima di elaborare le richieste

        /// <summary>
        /// Metodo da sovrascrivere per verificare le prerogative per poter eseguire o meno il comando del Gateway
        /// </summary>
        /// <param name="RequestTCPClient">Client che ha originato la richiesta</param>
        /// <returns></returns>
        protected override bool FinalGatewayCheckElaborateNewMessageAllowed(BIGTCPClient RequestTCPClient)
        {
            bool res = false;
            // Every client command passes through this gate. While the hardware key flag is false,
            // the request is refused with the hardware key not found code. The NACK uses the
            // mMessageID field rather than an ID taken from RequestTCPClient.
            if (cryptoKeyForCardProgrammerCommunicationPresent)
            {
                res = true;
            }
            else
            {
                SendNACK(mMessageID, INFOCODE_VWCCP_HARDWARE_KEY_NOT_FOUND.ToString(), INFOCODE_VWCCP_HARDWARE_KEY_NOT_FOUND_DESC, RequestTCPClient);
            }
            return res;
        }

        #endregion

        #region FinalGatewayWrite : Scrittura di un indirizzo

        /// <summary>
        /// Metodo che gestisce la scrittura di indirizzi di tipo generico, cioè non riconducibili ad indirizzi gestiti a livello di Gateway (tipo ReservedOpenPowerSuppliers, ecc.)
        /// </summary>
        /// <param name="RequestTCPClient">Client che ha richiesto l'operazione</param>
        /// <param name="MessageID">Identificativo del messaggio</param>
        /// <param name="Address">Indirizzo da scrivere</param>
        /// <param name="Value">Valore da scrivere</param>
        /// <param name="Priority">Priorità del messaggio</param>
        /// <param name="WriteCase">Tipologia di scrittura</param>
        protected override void FinalGatewayWrite(BIGTCPClient RequestTCPClient, int MessageID, string Address,
                            string Value, Priority Priority, WriteCase WriteCase)
        {
            // Dispatches by address string. Cases that talk to the device set requestWIP for the
            // duration of the call so the watchdog skips its pass, and a finally block clears it
            // again even on exceptions. Cases that only set in-memory keys do not touch
            // requestWIP.
            bigLogger.Log(LogSeverities.Debug, "REQUESTED OPERATION " + Address);
            switch (Address)
            {
                // Clears the access-control data and then its sector trailer. The client gets an
                // ACK only if both steps succeed. A failure NACKs with the device's numeric
                // LastError and its description, and the trailer is not cleared if the data step
                // failed.
                case SendMsg_AC_CLEARDATA:
                    try
                    {
                        requestWIP = true;
                        if (VWCCPD.ClearCardData())
                        {
                            if (VWCCPD.ClearCardDataSectorTrail())
                            {
                                base.SendACK(MessageID, RequestTCPClient);
                            }
                            else
                            {
                                SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                            }
                        }
                        else
                        {
                            SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_AC_CLEARDATA + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CLEARDATA Command error", RequestTCPClient);
                    }
                    finally
                    {
                        requestWIP = false;
                    }
                    break;
                // The purse clear resets only the sector trailer; unlike the access-control case,
                // no separate data clear comes before it.
                case SendMsg_EP_CLEARDATA:
                    try
                    {
                        requestWIP = true;
                        if (VWCCPD.ClearCardElectronicPurseSectorTrail())
                        {
                            base.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_EP_CLEARDATA + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_CLEARDATA Command error", RequestTCPClient);
                    }
                    finally
                    {
                        requestWIP = false;
                    }
                    break;
                // Value must parse as an integer. 0 means false and any other number means true;
                // for example, 5 erases with true. Text such as abc is NACKed before the device is
                // touched.
                case SendMsg_DEVICE_ERASE:
                    try
                    {
                        int eraseValue;
                        if (int.TryParse(Value, out eraseValue))
                        {
                            bool eraseValueBool;
                            if (eraseValue == 0)
                            {
                                eraseValueBool = false;
                            }
                            else
                            {
                                eraseValueBool = true;
                            }
                            requestWIP = true;
                            if (VWCCPD.DeviceErase(eraseValueBool))
                            {
                                base.SendACK(MessageID, RequestTCPClient);
                            }
                            else
                            {
                                SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                            }
                            requestWIP = false;
                        }
                        else
                        {
                            SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "DEVICE_ERASE Command error", RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_DEVICE_ERASE + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "DEVICE_ERASE Command error", RequestTCPClient);
                    }
                    finally
                    {
                        requestWIP = false;
                    }
                    break;
                case SendMsg_DEVICE_RESET:
                    try
                    {
                        requestWIP = true;
                        if (VWCCPD.DeviceReset())
                        {
                            base.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                        requestWIP = false;
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_DEVICE_RESET + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "DEVICE_RESET Command error", RequestTCPClient);
                    }
                    finally
                    {
                        requestWIP = false;
                    }
                    break;
                // Value must split into exactly four non-empty pipe-separated fields: plant ID,
                // password, card type and expiration. The expiration is read as day-month-year
                // split on hyphens, so parts d, m and y become new DateTime(y, m, d). A card type
                // above 255, a non-numeric field or an invalid date throws and is NACKed as a
                // command error.
                case SendMsg_AC_CARDDATA:
                    try
                    {
                        char[] delimiters = { '|' };
                        string[] cardData = Value.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                        if (cardData.Length == 4)
                        {
                            int plantID = Convert.ToInt32(cardData[0]);
                            int cardPassword = Convert.ToInt32(cardData[1]);
                            byte cardType = Convert.ToByte(Convert.ToInt32(cardData[2]));
                            string[] dateParts = cardData[3].Split('-');
                            DateTime cardExpiration = new DateTime(Convert.ToInt32(dateParts[2]), Convert.ToInt32(dateParts[1]), Convert.ToInt32(dateParts[0]));
                            requestWIP = true;
                            bigLogger.Log(LogSeverities.Debug, plantID.ToString() + "|" + cardType.ToString() + "|" + BIG.Static.BIG.GetDateWelbeRiaFormat(cardExpiration));
                            // A successful write ACKs with CURRENT_CARD_UID: followed by the UID
                            // of the card just written, so the client learns which card it
                            // programmed.
                            if (VWCCPD.WriteCard(plantID, cardPassword, cardType, cardExpiration))
                            {
                                base.SendACK(MessageID, RequestTCPClient, "CURRENT_CARD_UID:" + VWCCPD.CurrentUIDCard);
                            }
                            else
                            {
                                SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                                bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " AC_CARDDATA WriteCard function error: " + VWCCPD.LastErrorDescription);
                            }
                            requestWIP = false;
                        }
                        else
                        {
                            SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CARDDATA Command error", RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_AC_CARDDATA + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CARDDATA Command error", RequestTCPClient);
                    }
                    finally
                    {
                        requestWIP = false;
                    }
                    break;
                // The amount is converted with Convert.ToInt32, so only values inside the 32-bit
                // integer range get through. Anything larger throws and is NACKed, even though the
                // variable is 64-bit.
                case SendMsg_EP_CARDDATA:
                    try
                    {
                        Int64 amount = Convert.ToInt32(Value);
                        requestWIP = true;
                        if (VWCCPD.WriteCard(amount))
                        {
                            base.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " EP_CARDDATA WriteCard function error: " + VWCCPD.LastErrorDescription);
                        }
                        requestWIP = false;
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_EP_CARDDATA + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_CARDDATA Command error", RequestTCPClient);
                    }
                    finally
                    {
                        requestWIP = false;
                    }
                    break;
                // Value is hex for 12 bytes. The first 6 bytes become CISA key A and the next 6
                // key B. Only the in-memory device properties change, so requestWIP is not set,
                // and any other length is NACKed.
                case SendMsg_AC_CISA_KEYS_AB:
                    try
                    {
                        byte[] keyAB = BIG.Static.BIG.GetByteArrayFromHexString(Value, 12);
                        if (keyAB.Length == 12)
                        {
                            VWCCPD.AccessControlCISAKeyA = keyAB.Take(6).ToArray();
                            VWCCPD.AccessControlCISAKeyB = keyAB.Skip(6).Take(6).ToArray();
                            base.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for access control Key A & B", RequestTCPClient);
                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " AC_CISA_KEYS_AB KeyAB function error: " + VWCCPD.LastErrorDescription);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_AC_CISA_KEYS_AB + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CISA_KEYS_AB Command error", RequestTCPClient);
                    }
                    break;
                // Both reinitialize addresses run the same access-control initialization with the
                // second argument true, in contrast with the initialize case further down, which
                // passes false.
                case SendMsg_REINITIALIZE:
                case SendMsg_AC_REINITIALIZE:
                    try
                    {
                        requestWIP = true;
                        bool reinitializeSuccess = VWCCPD.InitializeCard(CardApplications.AccessControl, true);
                        requestWIP = false;
                        if (reinitializeSuccess)
                        {
                            bigLogger.Log(LogSeverities.Debug, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_AC_REINITIALIZE + " OK");
                            base.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            bigLogger.Log(LogSeverities.Debug, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_AC_REINITIALIZE + " FAILED");
                            SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_AC_REINITIALIZE + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_REINITIALIZE Command error", RequestTCPClient);
                    }
                    finally
                    {
                        requestWIP = false;
                    }
                    break;
                // The purse reinitialization first tries with true. If that fails, it tries once
                // more with false, and the client gets a NACK only if both attempts fail.
                case SendMsg_EP_REINITIALIZE:
                    try
                    {
                        requestWIP = true;
                        bool reinitializeSuccess = VWCCPD.InitializeCard(CardApplications.ElectronicPurse, true);
                        requestWIP = false;
                        if (!reinitializeSuccess)
                        {
                            reinitializeSuccess = VWCCPD.InitializeCard(CardApplications.ElectronicPurse, false);
                        }
                        if (reinitializeSuccess)
                        {
                            base.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_EP_REINITIALIZE + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_REINITIALIZE Command error", RequestTCPClient);
                    }
                    finally
                    {
                        requestWIP = false;
                    }
                    break;
                // Key A is 6 bytes of hex and is kept only in the device object's memory. The
                // AC_KEYB, EP_KEYA and EP_KEYB cases below follow the same pattern for their own
                // key.
                case SendMsg_AC_KEYA:
                    try
                    {
                        byte[] key = BIG.Static.BIG.GetByteArrayFromHexString(Value, 6);
                        if (key.Length == 6)
                        {
                            VWCCPD.AccessControlKeyA = key;
                            base.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for access control Key A", RequestTCPClient);
                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " AC_KEYA KeyA function error: " + VWCCPD.LastErrorDescription);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_AC_KEYA + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_KEYA Command error", RequestTCPClient);
                    }
                    break;
                case SendMsg_AC_KEYB:
                    try
                    {
                        byte[] key = BIG.Static.BIG.GetByteArrayFromHexString(Value, 6);
                        if (key.Length == 6)
                        {
                            VWCCPD.AccessControlKeyB = key;
                            base.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for access control Key B", RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_AC_KEYB + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_KEYB Command error", RequestTCPClient);
                    }
                    break;
                case SendMsg_EP_KEYA:
                    try
                    {
                        byte[] key = BIG.Static.BIG.GetByteArrayFromHexString(Value, 6);
                        if (key.Length == 6)
                        {
                            VWCCPD.ElectronicPurseKeyA = key;
                            base.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for electronic purse Key A", RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_EP_KEYA + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_KEYA Command error", RequestTCPClient);
                    }
                    break;
                case SendMsg_EP_KEYB:
                    try
                    {
                        byte[] key = BIG.Static.BIG.GetByteArrayFromHexString(Value, 6);
                        if (key.Length == 6)
                        {
                            VWCCPD.ElectronicPurseKeyB = key;
                            base.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for electronic purse Key B", RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_EP_KEYB + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_KEYB Command error", RequestTCPClient);
                    }
                    break;
                // Replaces only the in-memory link key and writes nothing to the device;
                // CHANGE_DEVICE_AES_KEY is the case that calls ChangeAESFlashKey. On each pass
                // that reaches its key install, the watchdog overwrites this property with the
                // hardware key's key.
                case SendMsg_AES_KEY:
                    try
                    {
                        byte[] key = BIG.Static.BIG.GetByteArrayFromHexString(Value, 16);
                        if (key.Length == 16)
                        {
                            VWCCPD.AESFlashKey = key;
                            base.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for AES Key", RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_AES_KEY + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AES_KEY Command error", RequestTCPClient);
                    }
                    break;
                // The bare INITIALIZE literal and SendMsg_AC_INITIALIZE share one access-control
                // initialization that passes false as the second argument.
                case "INITIALIZE":
                case SendMsg_AC_INITIALIZE:
                    try
                    {
                        requestWIP = true;
                        bool reinitializeSuccess = VWCCPD.InitializeCard(CardApplications.AccessControl, false);
                        requestWIP = false;
                        if (reinitializeSuccess)
                        {
                            base.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_AC_INITIALIZE + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_INITIALIZE Command error", RequestTCPClient);
                    }
                    finally
                    {
                        requestWIP = false;
                    }
                    break;
                case "EP_INITIALIZE":
                    try
                    {
                        requestWIP = true;
                        bool initializeSuccess = VWCCPD.InitializeCard(CardApplications.ElectronicPurse, false);
                        requestWIP = false;
                        if (initializeSuccess)
                        {
                            base.SendACK(MessageID, RequestTCPClient);
                        }
                        else
                        {
                            SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write EP_INITIALIZE" + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_INITIALIZE Command error", RequestTCPClient);
                    }
                    finally
                    {
                        requestWIP = false;
                    }
                    break;
                // Raises the restart event and sends neither an ACK nor a NACK.
                case SendMsg_RESERVED_RESTART_SERVICE:
                    RaiseEventOnRestartServiceRequest();
                    break;
                case SendMsg_AC_CISA_CLEARDATA:
                    try
                    {
                        requestWIP = true;
                        // format is true only when Value equals True in any letter case; for
                        // example, 1 or yes give false. The same flag controls both the data clear
                        // and the trailer clear.
                        bool format = Value.ToUpper() == Boolean.TrueString.ToUpper();
                        if (VWCCPD.ClearCISACardData(format))
                        {
                            if (VWCCPD.ClearCISACardDataSectorTrail(format))
                            {
                                base.SendACK(MessageID, RequestTCPClient);
                            }
                            else
                            {
                                SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                            }
                        }
                        else
                        {
                            SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_AC_CISA_CLEARDATA + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CISA_CLEARDATA Command error", RequestTCPClient);
                    }
                    finally
                    {
                        requestWIP = false;
                    }
                    break;
                case SendMsg_AC_CISA_ACTIVE:
                    // Sets the CISA flag and ACKs without a try block or a requestWIP window.
                    VWCCPD.SetCISAActive(Convert.ToBoolean(Value));
                    base.SendACK(MessageID, RequestTCPClient);
                    break;
                // Writing CISA card data needs three things: CISA active, a current card UID that
                // is neither empty nor made only of zeros, and exactly 11 pipe-separated fields. A
                // UID of 0000 trims to empty and is refused. Empty fields still count here because
                // RemoveEmptyEntries is not used, so a|b||... with 10 pipes passes the count.
                case SendMsg_AC_CISA_CARDDATA:
                    if (VWCCPD.CISA_ACTIVE)
                    {
                        if (VWCCPD.CurrentUIDCard != "" && VWCCPD.CurrentUIDCard.Trim('0') != "")
                        {
                            try
                            {

                                requestWIP = true;
                                char[] delimiters = { '|' };
                                if (Value.Split(delimiters).Length == 11)
                                {
                                    if (VWCCPD.WriteCardCISA(Value))
                                    {
                                        base.SendACK(MessageID, RequestTCPClient, "CURRENT_CARD_UID:" + VWCCPD.CurrentUIDCard);
                                    }
                                    else
                                    {
                                        SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                                        bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " AC_CISA_CARDDATA WriteCard function error: " + VWCCPD.LastErrorDescription);

                                    }
                                    requestWIP = false;
                                }
                                else
                                {
                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CISA_CARDDATA Command error", RequestTCPClient);
                                }
                            }
                            catch (Exception ex)
                            {
                                bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write CARDPROGRAMMER_AC_CISA_CARDATA" + ex.Message);
                                SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "CARDPROGRAMMER_AC_CISA_CARDATA Command error", RequestTCPClient);
                            }
                            finally
                            {
                                requestWIP = false;
                            }
                        }
                        else
                        {
                            bigLogger.Log(LogSeverities.NewBulb, InstanceGUID + " AC_CISA_CARDDATA WriteCard not possible: VWCCPD.CurrentUIDCard EMPTY!!!");
                            SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CISA_CARDDATA Command error: CardUID empty", RequestTCPClient);

                        }
                    }
                    else
                    {
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "CISA interface is not active!", RequestTCPClient);
                    }
                    break;
                // Writes a new 16-byte link key to the device itself through ChangeAESFlashKey.
                // The watchdog may later replace it with the hardware key's key. A wrong length
                // NACKs with whatever LastError the device currently holds.
                case SendMsg_CHANGE_DEVICE_AES_KEY:
                    try
                    {
                        byte[] key = BIG.Static.BIG.GetByteArrayFromHexString(Value, 16);
                        if (key.Length == 16)
                        {
                            requestWIP = true;
                            if (VWCCPD.ChangeAESFlashKey(key))
                            {
                                base.SendACK(MessageID, RequestTCPClient);
                            }
                            else
                            {
                                SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                            }
                            requestWIP = false;
                        }
                        else
                        {
                            SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Write " + SendMsg_CHANGE_DEVICE_AES_KEY + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "CHANGE_DEVICE_AES_KEY Command error", RequestTCPClient);
                    }
                    finally
                    {
                        requestWIP = false;
                    }
                    break;
                // Any address not listed above is answered with an "Unknown command" NACK.
                default:
                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Unknown command", RequestTCPClient);
                    break;

            }
        }
        #endregion

        #region FinalGatewayRead : Lettura di un indirizzo
        /// <summary>
        /// Dispatches read requests by address. Device reads first ACK the request, then broadcast
        /// the value to clients under the same address. Key reads return the device object's
        /// in-memory keys as hex without touching the hardware.
        /// </summary>
        protected override void FinalGatewayRead(BIGTCPClient RequestTCPClient, int MessageID, string Address, string Value, Priority Priority)
        {
            bool cardVirgin;
            switch (Address)
            {
                // readingRequest is set so that VWCCPD_CardOnProgrammer does not push card data
                // while this read sends its own message. The broadcast uses the same
                // plant|password|type|expiration layout the event handler sends and the
                // AC_CARDDATA write handler parses.
                case ReadMsg_AC_CARD_DATA:
                    try
                    {
                        int plantID = 0;
                        int commandPassword = 0;
                        byte cardType = 0;
                        DateTime cardEnding = new DateTime();
                        readingRequest = true;
                        requestWIP = true;
                        if (VWCCPD.ReadCard(out plantID, out commandPassword, out cardType, out cardEnding, out cardVirgin))
                        {
                            base.SendACK(MessageID, RequestTCPClient);
                            bigLogger.Log(LogSeverities.Debug, plantID.ToString() + "|" + cardType.ToString() + "|" + BIG.Static.BIG.GetDateWelbeRiaFormat(cardEnding));
                            cardType = Convert.ToByte(Convert.ToInt32(cardType));
                            base.SendMessage2Clients(Convert.ToInt64(GetNewMessageID()), Address, plantID.ToString() + "|" + commandPassword.ToString() + "|" + cardType.ToString() + "|" + BIG.Static.BIG.GetDateWelbeRiaFormat(cardEnding), plantID.ToString() + "|" + commandPassword.ToString() + "|" + cardType.ToString() + "|" + BIG.Static.BIG.GetDateWelbeRiaFormat(cardEnding), "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now), Priority.ExecuteImmediate, UpdateCase.OnChange, "");
                        }
                        else
                        {
                            SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                        requestWIP = false;
                        readingRequest = false;
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Read CARDDATA" + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Command error", RequestTCPClient);
                    }
                    finally
                    {
                        requestWIP = false;
                        readingRequest = false;
                    }
                    break;
                // The purse amount is broadcast as an INTEGER value. readingRequest is not set
                // here because the card event pushes only access-control data.
                case ReadMsg_EP_CARD_DATA:
                    try
                    {
                        Int64 amount = 0;
                        requestWIP = true;
                        if (VWCCPD.ReadCard(out amount))
                        {
                            base.SendACK(MessageID, RequestTCPClient);
                            base.SendMessage2Clients(Convert.ToInt64(GetNewMessageID()), Address, amount.ToString(), amount.ToString(), "INTEGER", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now), Priority.ExecuteImmediate, UpdateCase.OnChange, "");
                        }
                        else
                        {
                            SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                        requestWIP = false;
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Read CARDDATA" + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Command error", RequestTCPClient);
                    }
                    finally
                    {
                        requestWIP = false;
                    }
                    break;
                // Returns the key A currently held by the device object as hex. That is the last
                // value set through AC_KEYA or by the device object itself, not a value read from
                // the card.
                case ReadMsg_AC_KEYA:
                    try
                    {
                        base.SendACK(MessageID, RequestTCPClient);
                        base.SendMessage2Clients(Convert.ToInt64(GetNewMessageID()), Address, BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.AccessControlKeyA, true, false), BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.AccessControlKeyA, true, false), "BYTE_ARRAY", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now), Priority.ExecuteImmediate, UpdateCase.OnChange, "");
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Read " + ReadMsg_AC_KEYA + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), ReadMsg_AC_KEYA + " Command error", RequestTCPClient);
                    }
                    break;
                case ReadMsg_AC_KEYB:
                    try
                    {
                        base.SendACK(MessageID, RequestTCPClient);
                        base.SendMessage2Clients(Convert.ToInt64(GetNewMessageID()), Address, BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.AccessControlKeyB, true, false), BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.AccessControlKeyB, true, false), "BYTE_ARRAY", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now), Priority.ExecuteImmediate, UpdateCase.OnChange, "");
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Read " + ReadMsg_AC_KEYB + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), ReadMsg_AC_KEYB + " Command error", RequestTCPClient);
                    }
                    break;
                case ReadMsg_EP_KEYA:
                    try
                    {
                        base.SendACK(MessageID, RequestTCPClient);
                        base.SendMessage2Clients(Convert.ToInt64(GetNewMessageID()), Address, BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.ElectronicPurseKeyA, true, false), BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.ElectronicPurseKeyA, true, false), "BYTE_ARRAY", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now), Priority.ExecuteImmediate, UpdateCase.OnChange, "");
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Read " + ReadMsg_EP_KEYA + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), ReadMsg_EP_KEYA + " Command error", RequestTCPClient);
                    }
                    break;
                case ReadMsg_EP_KEYB:
                    try
                    {
                        base.SendACK(MessageID, RequestTCPClient);
                        base.SendMessage2Clients(Convert.ToInt64(GetNewMessageID()), Address, BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.ElectronicPurseKeyB, true, false), BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.ElectronicPurseKeyB, true, false), "BYTE_ARRAY", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now), Priority.ExecuteImmediate, UpdateCase.OnChange, "");
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Read " + ReadMsg_EP_KEYB + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), ReadMsg_EP_KEYB + " Command error", RequestTCPClient);
                    }
                    break;
                // Returns the link key currently installed on the device object, which the
                // watchdog normally sets from the hardware key on each pass that reaches its key
                // install.
                case ReadMsg_AES_KEY:
                    try
                    {
                        base.SendACK(MessageID, RequestTCPClient);
                        base.SendMessage2Clients(Convert.ToInt64(GetNewMessageID()), Address, BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.AESFlashKey, true, false), BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.AESFlashKey, true, false), "BYTE_ARRAY", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now), Priority.ExecuteImmediate, UpdateCase.OnChange, "");
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Read " + ReadMsg_AES_KEY + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), ReadMsg_AES_KEY + " Command error", RequestTCPClient);
                    }
                    break;
                // Both virgin addresses share one body and choose the card application by the
                // address. If the device reports the card as unread, the request is NACKed.
                // Otherwise it is ACKed and 1 or 0 is broadcast as a BOOLEAN.
                case ReadMsg_AC_CARD_VIRGIN:
                case ReadMsg_EP_CARD_VIRGIN:
                    try
                    {
                        bool virginResult = false;
                        bool unread = false;
                        requestWIP = true;
                        if (Address == ReadMsg_AC_CARD_VIRGIN)
                        {
                            virginResult = VWCCPD.IsCardVirgin(CardApplications.AccessControl, out unread);
                        }
                        else
                            if (Address == ReadMsg_EP_CARD_VIRGIN)
                            {
                                virginResult = VWCCPD.IsCardVirgin(CardApplications.ElectronicPurse, out unread);
                            }
                        requestWIP = false;
                        if (unread)
                        {
                            SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                        }
                        else
                        {
                            base.SendACK(MessageID, RequestTCPClient);
                            if (virginResult)
                            {
                                base.SendMessage2Clients(Convert.ToInt64(GetNewMessageID()), Address, "1", "1", "BOOLEAN", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now), Priority.ExecuteImmediate, UpdateCase.OnChange, "");
                            }
                            else
                            {
                                base.SendMessage2Clients(Convert.ToInt64(GetNewMessageID()), Address, "0", "0", "BOOLEAN", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now), Priority.ExecuteImmediate, UpdateCase.OnChange, "");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Read CARD_VIRGIN" + ex.Message);
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "CARD_VIRGIN Command error", RequestTCPClient);
                    }
                    finally
                    {
                        requestWIP = false;
                    }
                    break;
                // Only an empty UID is rejected here. Unlike the CISA write check, a UID made only
                // of zeros is still sent to clients.
                case ReadMsg_CARD_UID:
                    if (VWCCPD.CurrentUIDCard != "")
                    {
                        base.SendACK(MessageID, RequestTCPClient);
                        base.SendMessage2Clients(Convert.ToInt64(GetNewMessageID()), Address, VWCCPD.CurrentUIDCard, VWCCPD.CurrentUIDCard, "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now), Priority.ExecuteImmediate, UpdateCase.OnChange, "");
                    }
                    else
                    {
                        SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                    }
                    break;
                // Reads the CISA card data as a single string when CISA is active. readingRequest
                // is set during the read, which also blocks access-control card pushes from the
                // card event.
                case ReadMsg_AC_CISA_CARDDATA:
                    if (VWCCPD.CISA_ACTIVE)
                    {
                        try
                        {
                            string cardData = "";
                            readingRequest = true;
                            requestWIP = true;
                            if (VWCCPD.ReadCardCISA(out cardData))
                            {
                                base.SendACK(MessageID, RequestTCPClient);
                                base.SendMessage2Clients(Convert.ToInt64(GetNewMessageID()), Address, cardData, cardData, "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now), Priority.ExecuteImmediate, UpdateCase.OnChange, "");
                            }
                            else
                            {
                                SendNACK(MessageID, ((int)VWCCPD.LastError).ToString(), VWCCPD.LastErrorDescription, RequestTCPClient);
                            }
                            requestWIP = false;
                            readingRequest = false;
                        }
                        catch (Exception ex)
                        {
                            bigLogger.Log(LogSeverities.Error, InstanceGUID + " ElaborateNewMessage Read CARDDATA" + ex.Message);
                            SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Command error", RequestTCPClient);
                        }
                        finally
                        {
                            requestWIP = false;
                            readingRequest = false;
                        }
                    }
                    else
                    {
                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "CISA interface is not active!", RequestTCPClient);
                    }
                    break;
                default:
                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Unknown command", RequestTCPClient);
                    break;
            }
        }

        #endregion

        #region Gateway Info : Richiesta stato TCP, Device e Configurazione

        protected override void FinalGatewayGetInfo_TCPConnectionStatus(BIGTCPClient RequestTCPClient, int MessageID)
        {
        }

        /// <summary>
        /// Answers from memory with lastReadDeviceVersionWork: 3001 if the watchdog's last version
        /// read succeeded, otherwise 3000. The reply carries the request's MessageID and passes
        /// false where the watchdog broadcasts pass true.
        /// </summary>
        protected override void FinalGatewayGetInfo_DeviceConnectionStatus(BIGTCPClient RequestTCPClient, int MessageID)
        {
            //Al device lettore non è richiesta la verifica dello stato di connessione
            //devo ricordarmi l'ultimo stato in memoria
            if (lastReadDeviceVersionWork)
                base.SendInfoMessage(
                                        MessageID,
                                        false,
                                        InfoLevel.Communication,
                                        3001,
                                        "Device connection ok"
                                    );
            else
            {
                base.SendInfoMessage(
                                        MessageID,
                                        false,
                                        InfoLevel.Communication,
                                        3000,
                                        "Device connection broken"
                                    );
            }
        }

        /// <summary>
        /// Reports an empty configuration string.
        /// </summary>
        protected override string FinalGatewayGetInfo_GetGatewayConfiguration()
        {
            return "";

        }

        #endregion

        #region FinalGatewayLoadSettings : Caricamento impostazioni

        /// <summary>
        /// Reloads settings only while discovery is in its verbose state, so nothing is reloaded
        /// while the gateway is paused after too many empty scans. After the base reload, block
        /// addresses are re-read and pushed to the existing device, which may start or kill CISA.
        /// </summary>
        protected override void FinalGatewayLoadSettings()
        {
            if (logActivities)
            {
                try
                {
                    base.FinalGatewayLoadSettings();
                    ReadBlockAddressStart(readSettingsFromDB, settings);
                }
                catch (Exception ex)
                {
                    bigLogger.Log(LogSeverities.Error, this.GetType().Name, "Refresh", ex.Message);
                }
            }
        }

        #endregion
    }
}
