/*
 * Runs a gateway that links a USB card programmer to TCP clients. Start brings up the base server,
 * reads the card block addresses, builds the CardProgrammerDevice wrapper and launches a thread
 * that polls for the programmer. When a programmer is found, that thread opens it, subscribes to
 * its events and starts a second thread. The second thread checks the hardware key, takes from it
 * the AES key used to talk to the programmer, and rotates that key on both devices when needed.
 * Each thread can abort the other. ElaborateNewMessage dispatches queued XML requests to device
 * calls, answering with ACK or NACK and separate data messages.
 */
using System;
using System.Text;
using BIG.Gateways.Classes;
using System.Xml;
using Melveto.Classes.SentinelHardwarekey;
using BIG.Static;
using BIG.Static.Enum;
using System.Threading;
using BIG.Static.Protocols.TalteTiaPlus;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace Melveto.TalteTiaPlus
{
    /// <summary>
    /// Gateway for card programmer reader
    /// </summary>
    public partial class CardProgrammerGateway : BIGGatewayServer
    {
        /// <summary>
        /// Raised with no arguments when a Write request addresses RESERVED_RESTART_SERVICE.
        /// ElaborateNewMessage invokes it only when a handler is subscribed, and sends no ACK or
        /// NACK for that request.
        /// </summary>
        public event OnRestartServiceRequestEventHandler OnRestartServiceRequest;

        /// <summary>
        /// Brings the gateway up in a fixed order. The base server must start first; if base.Start
        /// returns false, the method returns at once and no device or thread is created. Next the
        /// block addresses are read, because the CardProgrammerDevice constructor takes them. Only
        /// then is the polling thread started, since LookingForDevices uses VWCCPD on its first
        /// pass. Exceptions are logged at emergency level and not rethrown.
        /// </summary>
        public override bool Start(bool ReadSettingsFromDB)
        {
            Boolean RetResult = false;

            try
            {
                // Logger e TcpServer vengono inizializzati nella classe base.
                Thread.Sleep(1000);

                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Starting...");
                // The base start also sets up the TCP server that Refresh later re-targets. A
                // false result stops the rest of the setup here.
                RetResult = base.Start(ReadSettingsFromDB);
                if (RetResult == false)
                {
                    return RetResult;
                }
                // Called before VWCCPD is created. On this first call the reader only stores the
                // three addresses in fields, which the next line passes to the constructor.
                ReadBlockAddressStart(ReadSettingsFromDB);
                // The wrapper receives the logger by reference and the three base block addresses.
                // Refresh later pushes changed addresses into this same instance through
                // ReadBlockAddressStart; it does not build a new one.
                VWCCPD = new CardProgrammerDevice(ref bigLogger, data1_BaseBlockAddress, data2_BaseBlockAddress, data1_CISABaseBlockAddress);

                // Inizializzazione da leggere da altra fonte
                cryptoKeyForCardProgrammerCommunicationPresent = true;

                // Only the polling thread starts here. The hardware-key thread is created later by
                // LookingForDevices once a programmer is found. Until that thread runs,
                // cryptoKeyForCardProgrammerCommunicationPresent keeps the true value set just
                // above, and ElaborateNewMessage accepts requests.
                lookingForDevicePresence = new Thread(LookingForDevices);
                lookingForDevicePresence.Start();

                RetResult = true;
            }
            catch (Exception Ex)
            {
                // Only the exception message is logged, without the stack trace or the type name.
                bigLogger.Log(InfoLevel.Emergenza, Ex.Message);
            }

            return RetResult;
        }

        /// <summary>
        /// Lettura indirizzi del data block AC_CARDDATA dal file xml oppure dal database ed inserimento nella classe CardProgrammerDevice
        /// </summary>
        /// <param name="ReadSettingsFromDB"></param>
        private void ReadBlockAddressStart(bool ReadSettingsFromDB, XmlDocument XMLSettings = null)
        {
            // Reads settings only from XML; when ReadSettingsFromDB is true the method does
            // nothing, and the address fields and the device keep their current values. Each XPath
            // query selects the Gateway element whose InstanceGUID attribute matches this
            // instance, so a settings file holding several Gateway elements gives each instance
            // its own Parameters node.
            if (ReadSettingsFromDB == false)
            {
                System.Xml.XPath.XPathNavigator nav;

                // A document passed in by the caller, as Refresh does, takes precedence. Start
                // passes none, so it falls back to the settings already held in this.settings.
                if (XMLSettings == null)
                {
                    nav = this.settings.CreateNavigator();
                }
                else
                {
                    nav = XMLSettings.CreateNavigator();
                }

                // databloack AC_CARDDATA
                string strXpath = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/Data1";
                System.Xml.XPath.XPathNodeIterator iterator;
                // Select returns an iterator positioned before the first match, and MoveNext both
                // tests for a match and moves onto it. When the Data1 node is missing, the field
                // keeps its previous value; it is not reset to zero.
                iterator = nav.Select(strXpath);
                if (iterator.MoveNext())
                {
                    // Convert.ToByte accepts only decimal text from 0 to 255. "16" gives 16, while
                    // "300" or "abc" throws. The exception reaches the catch in Start or Refresh,
                    // and the addresses after this one are not read.
                    data1_BaseBlockAddress = System.Convert.ToByte(iterator.Current.Value);
                }
                // The value is logged whether it came from the file or was left from before, so
                // the log shows the address actually in effect.
                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + "_______________ data1_BaseBlockAddress = " + data1_BaseBlockAddress);

                // databloack EP_CARDDATA
                strXpath = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/Data2";
                // Same lookup for Data2, reusing the navigator and iterator; a missing node again
                // leaves data2_BaseBlockAddress unchanged.
                iterator = nav.Select(strXpath);
                if (iterator.MoveNext())
                {
                    data2_BaseBlockAddress = System.Convert.ToByte(iterator.Current.Value);
                }
                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + "_______________ data2_BaseBlockAddress = " + data2_BaseBlockAddress);

                // databloack CISA_CARDDATA
                strXpath = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/CISAData1";
                // Third lookup, for CISAData1, with the same rule that a missing node keeps the
                // old value.
                iterator = nav.Select(strXpath);
                if (iterator.MoveNext())
                {
                    data1_CISABaseBlockAddress = System.Convert.ToByte(iterator.Current.Value);
                }
                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + "_______________ CISAdata1_BaseBlockAddress = " + data1_CISABaseBlockAddress);

                // On the call from Start the device does not exist yet, so this block is skipped
                // and the addresses reach the device through its constructor. On a Refresh the
                // existing instance is updated in place.
                if (VWCCPD != null)
                {
                    VWCCPD.MELVETO_ACCESS_CONTROL_APPLICATION_DATA_ADDRESS_LSB = data1_BaseBlockAddress;
                    // Each trailer address is the data block address plus 3. With Data1 = 4, for
                    // example, the data address is 4 and the trailer is 7. A base of 253 or more
                    // pushes the sum past 255, and Convert.ToByte then throws an
                    // OverflowException.
                    VWCCPD.MELVETO_ACCESS_CONTROL_APPLICATION_TRAILER_ADDRESS_LSB = System.Convert.ToByte(data1_BaseBlockAddress + 3);
                    VWCCPD.MELVETO_ELECTRONIC_PURSE_APPLICATION_DATA_ADDRESS_LSB = data2_BaseBlockAddress;
                    VWCCPD.MELVETO_ELECTRONIC_PURSE_APPLICATION_TRAILER_ADDRESS_LSB = System.Convert.ToByte(data2_BaseBlockAddress + 3);
                    // The CISA application gets only a data address; this method derives no
                    // trailer address for it.
                    VWCCPD.CISA_ACCESS_CONTROL_APPLICATION_DATA_ADDRESS_LSB = data1_CISABaseBlockAddress;
                }
            }
        }

        /// <summary>
        /// Background loop on checkingHardwareKeyPresence that validates the hardware key and keeps
        /// the programmer's AES key in step with it. Each pass verifies the key and tracks its
        /// serial number. It then decides whether a fresh AES key is needed and writes such a key
        /// to the hardware key first, then to the programmer. Finally it probes the programmer by
        /// reading its version. The locals declared before the loop carry state between passes, so
        /// a failure in one pass triggers a reset or a key rotation in a later one.
        /// </summary>
        private void CheckingForHardwareKeyPresence()
        {
            // Filled by ReadDeviceVersion on each probe and logged only when logDeviceVersion asks
            // for it.
            string HwHardwareVersionValue = null;
            string HwSoftwareVersionValue = null;
            // beError, GenerateNewKeyNeeded, GenerateNewKeyNeededError and NeedToResetDevice
            // survive from pass to pass. beError set in one pass makes the next pass generate a
            // new key. NeedToResetDevice makes a later pass reset the programmer first, as long as
            // no error or failed key write is pending.
            bool beError = false;
            bool GenerateNewKeyNeededError = false;
            bool GenerateNewKeyNeeded = false;
            // Holds a newly generated 16-byte key. It is filled only when beError is consumed, and
            // reused unchanged on later passes while the write is still pending.
            byte[] AESFlashKeyForVerify = new byte[16];
            bool NeedToResetDevice = false;

            bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Checking hardware key presence...");

            bool IsClient = false;
            Licence_TypeVersion SoftType = Licence_TypeVersion.Standard;
            Licence_HotelVersion SoftVersion = Licence_HotelVersion.Standard;
            // Filled with licence data by VerifyHardwareKeysState. SoftType, SoftVersion and
            // IsClient are sent back when a new AES key is written to the hardware key.
            uint SoftMaxHotel = 0, SoftMaxAccessPointPerHotel = 0;
            string SoftCustomization = null;
            uint SerialNumberSlot = 0;
            bool FlashOverEthernet = false;
            byte[] HardwareKeyAESFlashKey = null;

            // The loop tests its own thread's state, so it ends when LookingForDevices or Stop
            // aborts the thread. The waits in the finally block check the same state once a
            // second.
            while (checkingHardwareKeyPresence.ThreadState == System.Threading.ThreadState.Running)
            {
                // A new HardwareKeyUtilities is created on every pass and its reference dropped in
                // the finally block, so no utility object carries over between passes.
                HardwareKeyUtilities KeyUtilities = new HardwareKeyUtilities(ref bigLogger);

                try
                {
                    // The running assembly's version is passed with the ref outputs, which the
                    // call fills with the licence data, the key's serial number and the AES key
                    // stored on the key.
                    string AssemblyVers = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

                    if (KeyUtilities.VerifyHardwareKeysState(AssemblyVers, ref SoftType, ref SoftVersion, ref IsClient, ref FlashOverEthernet, ref SoftMaxHotel, ref SoftMaxAccessPointPerHotel, ref SoftCustomization, ref SerialNumberSlot, ref HardwareKeyAESFlashKey))
                    {
                        // The licence type, hotel version and client flag are logged on every pass
                        // that finds the key.
                        bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Hardware key found. Software type " + SoftType + " Hotel Version " + SoftVersion + " IsClient " + IsClient);

                        // ElaborateNewMessage sets requestWIP around most device commands. While
                        // it is true, this pass leaves the key and the programmer alone and only
                        // waits. Rotation, resets and version probes therefore do not interleave
                        // with a client's card operation.
                        if (requestWIP == false)
                        {
                            // Handles the change from "no key" to "key found". The polling thread
                            // may have been aborted and cleared when the key disappeared, so it is
                            // recreated only if the field is null.
                            if (hwKeyPresent == false)
                            {
                                hwKeyPresent = true;
                                if (lookingForDevicePresence == null)
                                {
                                    lookingForDevicePresence = new Thread(LookingForDevices);
                                    lookingForDevicePresence.Start();
                                }
                            }

                            // A reset runs only when an earlier pass asked for one and no key
                            // error or failed key write is pending. Its result is only logged.
                            // NeedToResetDevice stays set until a successful version read clears
                            // it, so a failed reset is retried on the next pass.
                            if (NeedToResetDevice == true && beError == false && GenerateNewKeyNeededError == false)
                            {
                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Need to reset device!");
                                if (VWCCPD.DeviceReset())
                                {
                                    bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Device reset ok!");
                                }
                                else
                                {
                                    bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Device reset failed!");
                                }
                            }

                            // Gestione numero di serie dell'HW Key
                            if (hardwareKeySerialNumber == 0)
                            {
                                // Zero means no serial has been recorded yet, so the first key
                                // seen is simply remembered.
                                hardwareKeySerialNumber = SerialNumberSlot;
                            }
                            else
                            {
                                long hardwareKeySerialNumberTemp = SerialNumberSlot;
                                // A different serial means another hardware key is now attached.
                                // The new serial is adopted, beError forces a fresh AES key a few
                                // steps below in this same pass, and clients get a
                                // connection-broken notice.
                                if (hardwareKeySerialNumber != hardwareKeySerialNumberTemp)
                                {
                                    beError = true;
                                    hardwareKeySerialNumber = hardwareKeySerialNumberTemp;
                                    SendInfoMessage(GetNewMessageID(), true, InfoLevel.Comunicazione, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN_DESC);
                                }
                            }

                            // This copies the array reference, not the contents. The Array.Copy
                            // calls below therefore overwrite the array obtained from the hardware
                            // key in this pass.
                            cryptoKeyForCardProgrammerCommunication = HardwareKeyAESFlashKey;

                            // A key equal to the programmer's default key is treated like an
                            // error, which makes the next block replace it with a random one.
                            if (BIG.Static.BIG.ByteArraysEqual(cryptoKeyForCardProgrammerCommunication, VWCCPD.AESDefaultKey))
                            {
                                beError = true;
                            }

                            // beError is consumed here and GenerateNewKeyNeeded takes over. The
                            // key is therefore generated once, even if writing it takes several
                            // passes.
                            if (beError == true)
                            {
                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Generating new AES key for card programmer communication...");

                                using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
                                {
                                    // RNGCryptoServiceProvider fills all 16 bytes, matching the
                                    // length the probe below requires of the communication key.
                                    rng.GetBytes(AESFlashKeyForVerify);
                                }

                                beError = false;
                                GenerateNewKeyNeeded = true;

                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Generating new AES key ok!");
                            }

                            // A null key from the hardware key skips both rotation and probing;
                            // the else branch disables the gateway.
                            if (cryptoKeyForCardProgrammerCommunication != null)
                            {
                                if (GenerateNewKeyNeeded == true)
                                {
                                    // The rotation needs an open programmer. If none is open, only
                                    // a log entry is written and GenerateNewKeyNeeded stays true,
                                    // so the next pass, after a one-second wait, retries with the
                                    // same generated key.
                                    if (VWCCPD.IsOpen())
                                    {
                                        bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Writing new AES key on hardware key...");
                                        // The hardware key is written first, with the licence data
                                        // from this pass. The programmer is changed only after
                                        // that write succeeds; otherwise the failure is logged and
                                        // retried on a later pass.
                                        if (KeyUtilities.SetAESFlashKey(AESFlashKeyForVerify, SoftType, SoftVersion, IsClient))
                                        {
                                            bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Writing new AES key on hardware key ok! Writing new AES key on card programmer...");

                                            // The wrapper switches to the new key before
                                            // ChangeAESFlashKey runs, and ChangeAESFlashKey
                                            // receives the key read from the hardware key at the
                                            // start of this pass.
                                            VWCCPD.AESFlashKey = AESFlashKeyForVerify;
                                            GenerateNewKeyNeededError = false;
                                            // Success ends the rotation. The new key is copied
                                            // over the communication key so the probe later in
                                            // this pass uses it, and logDeviceVersion asks for the
                                            // version to be logged.
                                            if (VWCCPD.ChangeAESFlashKey(cryptoKeyForCardProgrammerCommunication))
                                            {
                                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Writing new AES key on card programmer ok (using key readed from hardware key)!");
                                                GenerateNewKeyNeeded = false;
                                                logDeviceVersion = true;
                                                Array.Copy(AESFlashKeyForVerify, cryptoKeyForCardProgrammerCommunication, 16);
                                            }
                                            else
                                            {
                                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Writing new AES key on card programmer failed! Trying write using default AES key...");
                                                // Second attempt: the communication key array is
                                                // overwritten with the programmer's default key, and
                                                // the change is retried with it.
                                                Array.Copy(VWCCPD.AESDefaultKey, cryptoKeyForCardProgrammerCommunication, 16);
                                                if (VWCCPD.ChangeAESFlashKey(cryptoKeyForCardProgrammerCommunication))
                                                {
                                                    bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Writing new AES key on card programmer ok (using default AES key)!");
                                                    GenerateNewKeyNeeded = false;
                                                    logDeviceVersion = true;
                                                    Array.Copy(AESFlashKeyForVerify, cryptoKeyForCardProgrammerCommunication, 16);
                                                }
                                                else
                                                {
                                                    // Both attempts failed. This flag triggers the erase
                                                    // just below and blocks device resets at the top of
                                                    // later passes.
                                                    GenerateNewKeyNeededError = true;
                                                }
                                            }

                                            // GenerateNewKeyNeeded stays true after the erase,
                                            // whether or not the erase succeeds. The next pass
                                            // repeats the hardware-key write and the programmer
                                            // change with the same generated buffer.
                                            if (GenerateNewKeyNeededError == true)
                                            {
                                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Writing new AES key on card programmer failed! Trying to erase device...");
                                                // The erase passes true, the same value a client
                                                // DEVICE_ERASE with a non-zero Value produces.
                                                if (VWCCPD.DeviceErase(true))
                                                {
                                                    bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Device erase ok!");
                                                }
                                                else
                                                {
                                                    bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Device erase failed!");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The programmer is left untouched and
                                            // GenerateNewKeyNeeded stays true, so the next pass
                                            // retries after a one-second wait.
                                            bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Writing new AES key on hardware key failed!");
                                        }
                                    }
                                    else
                                    {
                                        bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Generate new crypto key is required, but no attached device found!");
                                    }
                                }

                                // The probe runs only when no rotation is pending, which includes
                                // a pass that has just finished a rotation successfully.
                                if (GenerateNewKeyNeeded == false)
                                {
                                    // Only a 16-byte key is accepted. Any other length disables
                                    // the gateway until a later pass reads a valid key.
                                    if (cryptoKeyForCardProgrammerCommunication.Length == 16)
                                    {
                                        // The key is handed to the wrapper on every probing pass.
                                        // A value set earlier by a client Write AES_KEY is
                                        // therefore replaced here.
                                        VWCCPD.AESFlashKey = cryptoKeyForCardProgrammerCommunication;
                                        cryptoKeyForCardProgrammerCommunicationPresent = true;
                                        if (VWCCPD.IsOpen())
                                        {
                                            // Reading the device version is the check that the
                                            // programmer accepts the current key. Success marks
                                            // the link as working, clears any pending reset
                                            // request and sends a connection-OK notice.
                                            if (VWCCPD.ReadDeviceVersion(ref HwHardwareVersionValue, ref HwSoftwareVersionValue))
                                            {
                                                // The version is logged once after an attach, a
                                                // rotation or a failed read, not on every pass. The
                                                // failure counter restarts at 1 at the same moment.
                                                if (logDeviceVersion)
                                                {
                                                    bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Card programmer hardware version: " + HwHardwareVersionValue + " software version: " + HwSoftwareVersionValue);
                                                    logDeviceVersion = false;
                                                    readDeviceVersionAttempt = 1;
                                                }
                                                // This flag is what a GetInfo request for info code
                                                // 5001 reports to clients.
                                                lastReadDeviceVersionWork = true;
                                                NeedToResetDevice = false;
                                                // A connection-OK notice goes out on every
                                                // successful probe, that is at most once a minute
                                                // while all is well.
                                                SendInfoMessage(GetNewMessageID(), true, InfoLevel.Comunicazione, INFOCODE_VWCCP_DEVICE_CONNECTION_OK, INFOCODE_VWCCP_DEVICE_CONNECTION_OK_DESC);
                                            }
                                            else
                                            {
                                                lastReadDeviceVersionWork = false;
                                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " ReadDeviceVersion procedure fails attempt " + readDeviceVersionAttempt + "! Unable to read device version to check communication cryptography!");

                                                // Escalation over consecutive failures. With the
                                                // counter at 1, the first failure raises it to 2.
                                                // The next failure requests a reset for the
                                                // following pass. If the read still fails with the
                                                // reset already requested, beError is set and the
                                                // counter returns to 1, so the pass after that
                                                // generates a new AES key. Each of these states
                                                // shortens the wait to one second.
                                                if (readDeviceVersionAttempt < 2)
                                                {
                                                    readDeviceVersionAttempt += 1;
                                                }
                                                else
                                                {
                                                    if (NeedToResetDevice == false)
                                                    {
                                                        NeedToResetDevice = true;
                                                        bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Try to Reset Device on next loop!");
                                                    }
                                                    else
                                                    {
                                                        // The counter starts over so the newly generated key
                                                        // gets the full two-failure allowance before another
                                                        // reset.
                                                        beError = true;
                                                        readDeviceVersionAttempt = 1;
                                                    }
                                                }
                                                // Set so that the version is logged again, and the
                                                // counter restarted, once a read succeeds.
                                                logDeviceVersion = true;
                                            }
                                        }
                                        else
                                        {
                                            // The key is valid but no programmer is open. Clients
                                            // get a connection-broken notice, and
                                            // lastReadDeviceVersionWork keeps its previous value.
                                            bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Card programmer not open (or not found)! Unable to read device version to check communication cryptography!");
                                            SendInfoMessage(GetNewMessageID(), true, InfoLevel.Comunicazione, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN_DESC);
                                        }
                                    }
                                    else
                                    {
                                        // Clearing this flag makes ElaborateNewMessage refuse
                                        // every request with a hardware-key-not-found NACK. It
                                        // also stops CardOnProgrammer from forwarding card data
                                        // and DeviceRemoved from notifying clients.
                                        cryptoKeyForCardProgrammerCommunicationPresent = false;
                                        bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Invalid AES key for card programmer communication found on hardware key (length != 16)! Gateway disabled!");
                                        SendInfoMessage(GetNewMessageID(), true, InfoLevel.Comunicazione, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN_DESC);
                                    }
                                }
                            }
                            else
                            {
                                // Same disabling as for a wrong length, here for a null key.
                                cryptoKeyForCardProgrammerCommunicationPresent = false;
                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Invalid AES key for card programmer communication found on hardware key (key = null)! Gateway disabled!");
                                SendInfoMessage(GetNewMessageID(), true, InfoLevel.Comunicazione, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN_DESC);
                            }
                        }
                        else
                        {
                            // A client request is running. The wait is split into one-second steps
                            // so a stop is noticed quickly, and the finally block then adds its
                            // own wait on top.
                            bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Current request in action... no action executed, waiting next loop (10 seconds)");

                            for (int i = 0; i < 10; i++)
                            {
                                System.Threading.Thread.Sleep(1000);
                                if (checkingHardwareKeyPresence.ThreadState != System.Threading.ThreadState.Running)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // VerifyHardwareKeysState returned false, so requests are refused from now
                        // on. The failure is logged only on the change from present to absent, so
                        // repeated failing passes do not fill the log.
                        cryptoKeyForCardProgrammerCommunicationPresent = false;

                        if (hwKeyPresent == true)
                        {
                            bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " VerifyHardwareKeysState procedure fails! Gateway disabled!");
                        }

                        hwKeyPresent = false;

                        // The polling thread is aborted and the field cleared even if Abort
                        // throws. The key-found branch above recreates the thread when the key
                        // comes back.
                        if (lookingForDevicePresence != null)
                        {
                            try
                            {
                                lookingForDevicePresence.Abort();
                            }
                            catch
                            {
                            }
                            finally
                            {
                                lookingForDevicePresence = null;
                            }
                        }

                        // The connection-broken notice is sent on every pass that fails
                        // verification, not only on the first.
                        SendInfoMessage(GetNewMessageID(), true, InfoLevel.Comunicazione, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN_DESC);
                    }
                }
                catch (Exception Ex)
                {
                    // Any exception sets beError, so the next pass that finds the key generates
                    // and writes a new AES key. Requests stay refused until a later pass validates
                    // the key again.
                    beError = true;
                    cryptoKeyForCardProgrammerCommunicationPresent = false;

                    bigLogger.Log(((AppLevel)InfoLevel.Emergenza), GetType().ToString(), "CheckingForHardwareKeyPresence", Ex.Message);
                }
                finally
                {
                    // Only the reference is cleared; a new utility object is created at the top of
                    // the next pass.
                    KeyUtilities = null;

                    // Wait
                    if ((beError == true) || (GenerateNewKeyNeeded == true) || (NeedToResetDevice == true) || (readDeviceVersionAttempt > 1))
                    {
                        // A pending problem gives a one-second retry: an error, an unfinished
                        // rotation, a requested reset, or a read-failure count above 1. Otherwise
                        // the loop waits up to 60 seconds in one-second steps and leaves early if
                        // the thread stops.
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        for (int i = 0; i < 60; i++)
                        {
                            System.Threading.Thread.Sleep(1000);
                            if (checkingHardwareKeyPresence.ThreadState != System.Threading.ThreadState.Running)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Device-polling loop on lookingForDevicePresence. Roughly every 20 seconds it confirms an
        /// open programmer or searches for one by USB vendor ID. On a find it opens the first
        /// match, wires its events and starts the hardware-key thread. On a miss it counts the
        /// miss, reports a broken connection and aborts the hardware-key thread. After
        /// maxCheckDeviceAttached misses in a row it turns logActivities off. That silences the
        /// search logs and makes Refresh ignore configuration changes until a programmer is found
        /// again.
        /// </summary>
        private void LookingForDevices()
        {
            while (lookingForDevicePresence.ThreadState == System.Threading.ThreadState.Running)
            {
                try
                {
                    // An already open programmer is only reported as connected. This path does no
                    // search, resets no counter and starts no thread.
                    if (VWCCPD.IsOpen())
                    {
                        bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Previous found card programmer connected and opened!");
                        SendInfoMessage(GetNewMessageID(), true, InfoLevel.Comunicazione, INFOCODE_VWCCP_DEVICE_CONNECTION_OK, INFOCODE_VWCCP_DEVICE_CONNECTION_OK_DESC); // Se la card programmer è collegata sempre ok
                    }
                    else
                    {
                        if (logActivities)
                        {
                            bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Looking for connected card programmer using Vendor ID 0xC251...");
                        }
                        // The first vendor ID is tried, and the second only when the first finds
                        // nothing; the other argument is the same in both calls. The count goes
                        // into the devicesCount field because the finally block reads it.
                        devicesCount = VWCCPD.LookingFor(0xC251, 0x2202);
                        // Results are logged while logActivities is on. A non-zero count is logged
                        // even in quiet mode, so a programmer reappearing always leaves a trace.
                        if (logActivities || devicesCount > 0)
                        {
                            bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " " + devicesCount + " connected card programmer(s) found using Vendor ID 0xC251...");
                        }

                        if (devicesCount == 0)
                        {
                            if (logActivities)
                            {
                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Looking for connected card programmer using Vendor ID 0x24A0...");
                            }
                            devicesCount = VWCCPD.LookingFor(0x24A0, 0x2202);
                            if (logActivities || devicesCount > 0)
                            {
                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " " + devicesCount + " connected card programmer(s) found using Vendor ID 0x24A0...");
                            }
                        }

                        // A programmer was found, so verbose logging resumes and the miss counter
                        // goes back to zero.
                        if (devicesCount > 0)
                        {
                            // "Gateway restart..." is logged only when leaving quiet mode.
                            if (logActivities == false)
                            {
                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Gateway restart...");
                            }

                            logActivities = true;
                            checkDeviceAttached = 0;

                            // The hardware-key thread is started only if none exists. A null field
                            // means it was never started or was aborted after a failed search.
                            if (checkingHardwareKeyPresence == null)
                            {
                                checkingHardwareKeyPresence = new Thread(CheckingForHardwareKeyPresence);
                                checkingHardwareKeyPresence.Start();
                            }

                            // Only device index 0 is opened, even when the search found several
                            // programmers.
                            if (VWCCPD.Open(0))
                            {
                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Connected to first card programmer device...");
                                // Each handler is removed before it is added. A device opened
                                // again after a removal therefore still has this class's handler
                                // once per event, and each event is handled once.
                                VWCCPD.DeviceAttached -= VWCCPD_DeviceAttached;
                                VWCCPD.DeviceAttached += VWCCPD_DeviceAttached;
                                VWCCPD.DeviceRemoved -= VWCCPD_DeviceRemoved;
                                VWCCPD.DeviceRemoved += VWCCPD_DeviceRemoved;
                                VWCCPD.CommandError -= VWCCPD_CommandError;
                                VWCCPD.CommandError += VWCCPD_CommandError;
                                VWCCPD.CardOnProgrammer -= VWCCPD_CardOnProgrammer;
                                VWCCPD.CardOnProgrammer += VWCCPD_CardOnProgrammer;
                                SendInfoMessage(GetNewMessageID(), true, InfoLevel.Comunicazione, INFOCODE_VWCCP_DEVICE_CONNECTION_OK, INFOCODE_VWCCP_DEVICE_CONNECTION_OK_DESC);
                                // Set so the hardware-key thread logs the programmer's version on
                                // its next successful probe.
                                logDeviceVersion = true;
                            }
                            else
                            {
                                // The wrapper's last error text is logged before the generic
                                // message, and clients get a connection-broken notice.
                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Card programmer device open error: " + VWCCPD.LastErrorDescription);
                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Unable to connect to first card programmer device...");
                                SendInfoMessage(GetNewMessageID(), true, InfoLevel.Comunicazione, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN_DESC);
                            }
                        }
                        else
                        {
                            // Every failed search adds one miss and sends a connection-broken
                            // notice. The attempt number is logged only outside quiet mode.
                            checkDeviceAttached += 1;
                            if (logActivities)
                            {
                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " No card programmer(s) found (attempt " + checkDeviceAttached + "/" + maxCheckDeviceAttached + ")!");
                            }
                            SendInfoMessage(GetNewMessageID(), true, InfoLevel.Comunicazione, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN_DESC);
                        }
                    }
                }
                catch (Exception Ex)
                {
                    // Exceptions are logged at method-call level, and the loop continues after its
                    // usual wait.
                    bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, Ex.Message);
                }
                finally
                {
                    // After a search that found nothing, the hardware-key thread is aborted and
                    // the field cleared, even if Abort throws; a later successful search recreates
                    // it. When the programmer was already open, devicesCount keeps its value from
                    // the last search.
                    if ((devicesCount == 0) && (checkingHardwareKeyPresence != null))
                    {
                        try
                        {
                            checkingHardwareKeyPresence.Abort();
                        }
                        catch
                        {
                        }
                        finally
                        {
                            checkingHardwareKeyPresence = null;
                        }
                    }

                    // With a limit of 3, for example, the first three misses are logged and the
                    // third also logs "Gateway paused!". Later misses log nothing, because
                    // logActivities is now false and the counter has passed the limit.
                    if (checkDeviceAttached >= maxCheckDeviceAttached)
                    {
                        if (checkDeviceAttached == maxCheckDeviceAttached)
                        {
                            bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Gateway paused!");
                        }
                        logActivities = false;
                    }

                    // Waits up to 20 seconds in one-second steps and leaves early when the thread
                    // is no longer running.
                    for (int i = 0; i < 20; i++)
                    {
                        System.Threading.Thread.Sleep(1000);
                        if (lookingForDevicePresence.ThreadState != System.Threading.ThreadState.Running)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the programmer's CardOnProgrammer event, subscribed in LookingForDevices. It
        /// sends the card's plant ID, password, type and expiration date to clients as an
        /// AC_CARDDATA STRING message, separated by '|' in that order. It stays silent while
        /// readingRequest is set, because an explicit Read AC_CARDDATA is then running and sends
        /// its own data message. While the AES key state is invalid it only logs.
        /// </summary>
        private void VWCCPD_CardOnProgrammer(object sender, CardEventArgs e)
        {
            string strOperation = "AC_CARDDATA";

            if (!readingRequest)
            {
                if (cryptoKeyForCardProgrammerCommunicationPresent)
                {
                    string strDataText = e.CardPlantID.ToString() + "|" + e.CardPassword.ToString() + "|" + e.CardType.ToString() + "|" + BIG.Static.BIG.GetDateWelbeRiaFormat(e.CardExpiration);
                    // The same text is passed as both value arguments, with the current time as
                    // timestamp, the same pattern every data message in this class uses.
                    SendMessage2Clients(GetNewMessageID(), strOperation, strDataText, strDataText, "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false));
                }
                else
                {
                    bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Data message AC_CARDDATA, hardware key not found!");
                }
            }
        }

        /// <summary>
        /// Only the error code from the event arguments is logged; nothing is sent to clients.
        /// </summary>
        private void VWCCPD_CommandError(object sender, ErrorEventArgs e)
        {
            bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Command error... " + e.ErrorCode.ToString());
        }

        /// <summary>
        /// A removal is reported to clients as a broken connection only while the AES key state is
        /// valid; otherwise it is just logged.
        /// </summary>
        private void VWCCPD_DeviceRemoved(object sender, EventArgs e)
        {
            bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Device removed...");

            if (cryptoKeyForCardProgrammerCommunicationPresent)
            {
                SendInfoMessage(GetNewMessageID(), true, InfoLevel.Comunicazione, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN_DESC);
            }
            else
            {
                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Info message for device removed not sent, hardware key not found!");
            }
        }

        private void VWCCPD_DeviceAttached(object sender, EventArgs e)
        {
            bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " Device attached...");
            // Makes the hardware-key thread log the version after its next successful probe of the
            // reattached device.
            logDeviceVersion = true;
        }

        /// <summary>
        /// Read HardwareKeyPresent variable for main to refresh log
        /// </summary>
        public bool LogRefresh
        {
            get
            {
                // True only while a hardware key is present and the gateway is not in the quiet
                // mode entered after repeated failed searches.
                return hwKeyPresent && logActivities;
            }
        }

        /// <summary>
        /// Refresh TCP port and settings from database on config change
        /// </summary>
        /// <param name="TCPPort"></param>
        /// <param name="ReadSettingsFromDatabase"></param>
        public void Refresh(int TCPPort, bool ReadSettingsFromDatabase, XmlDocument XMLSettings)
        {
            // The whole refresh is skipped while logActivities is false, that is while
            // LookingForDevices has paused the gateway. Changes sent during that time are not
            // applied later by this method.
            if (logActivities == true)
            {
                try
                {
                    // The listening port is changed only when it differs from the one in use, so
                    // an unchanged port leaves the TCP server alone.
                    if (this.tcpServer.GetServerTCPPort != TCPPort)
                    {
                        this.tcpServer.ChangeListenigPort(TCPPort);
                    }

                    // Cryptography settings come from the database or from the given XML document.
                    // ReadBlockAddressStart then re-reads the block addresses, which it does only
                    // in the XML case, and pushes them into the existing device.
                    if (ReadSettingsFromDatabase)
                    {
                        ReadCryptographySettingsFromDatabase();
                    }
                    else
                    {
                        ReadCryptographySettingsFromFile(XMLSettings);
                    }

                    ReadBlockAddressStart(ReadSettingsFromDatabase, XMLSettings);
                }
                catch (Exception Ex)
                {
                    // A failure in any step is logged, and the steps after it are skipped for this
                    // refresh.
                    bigLogger.Log(((AppLevel)InfoLevel.Emergenza), GetType().Name, "Refresh", Ex.Message);
                }
            }
        }

        /// <summary>
        /// Closing and releasing resources prior to closing the application
        /// </summary>
        public override void Stop()
        {
            // Shuts down in a fixed order. The first process named CISADeamon is killed if one is
            // running. Then the hardware-key thread and the polling thread are aborted, and
            // base.Stop runs last. The nested finally blocks let the polling-thread abort and
            // base.Stop run even when an earlier step throws. Those earlier exceptions are
            // discarded; only a failure in base.Stop is logged.
            try
            {
                try
                {
                    Process[] localByName = Process.GetProcessesByName("CISADeamon");
                    if (localByName.Length != 0)
                    {
                        // Only the first matching process is killed; others with the same name
                        // keep running.
                        localByName[0].Kill();
                    }

                    if (checkingHardwareKeyPresence != null)
                    {
                        checkingHardwareKeyPresence.Abort();
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    try
                    {
                        if (lookingForDevicePresence != null)
                        {
                            // The polling thread is aborted after the hardware-key thread, so it
                            // cannot start a new hardware-key thread once that one is gone.
                            lookingForDevicePresence.Abort();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Runs in a finally block, so the base server is stopped whatever happened
                        // to the thread aborts.
                        base.Stop();
                    }
                }
            }
            catch (Exception Ex)
            {
                bigLogger.Log(InfoLevel.Emergenza, Ex.Message);
            }
        }

        /// <summary>
        /// Message loop on elaborateThread. It takes the oldest queued client message and refuses
        /// it with a NACK while the AES key state is invalid. Otherwise it parses the message as
        /// XML and dispatches on the Operation attribute. Write changes card, device or key state;
        /// Read answers with an ACK and then a separate data message; GetInfo answers with an info
        /// message. Most branches that drive the programmer set requestWIP so the hardware-key
        /// thread pauses, and clear it again in a finally block.
        /// </summary>
        protected override void ElaborateNewMessage()
        {
            // Declared outside the loop and passed by reference to ReadCard; nothing else in this
            // method reads it.
            bool bNotInitialized = false;

            while (elaborateThread.IsAlive)
            {
                try
                {
                    string TMPData, TMPOperation, TMPValue;

                    // Ricavo il primo messaggio dalla lista dei messaggi dei master
                    TClientMessage mex = null;

                    // A null result skips all processing, and the loop goes straight to its 1 ms
                    // sleep.
                    mex = GetOldestMessage();

                    if (mex != null)
                    {
                        if (cryptoKeyForCardProgrammerCommunicationPresent == false)
                        {
                            // The message is not parsed on this path, so the NACK carries
                            // mMessageID rather than the ID inside the message.
                            SendNACK(mMessageID, INFOCODE_VWCCP_HARDWARE_KEY_NOT_FOUND.ToString(), INFOCODE_VWCCP_HARDWARE_KEY_NOT_FOUND_DESC, mex.TCPClient);
                        }
                        else
                        {
                            // Local to this message; a parse failure sets it and the message is
                            // then dropped.
                            bool beError = false;

                            try
                            {
                                // messageFromMaster is one document reused for every message, and
                                // Load replaces its previous content. A parse failure logs the raw
                                // text and drops the message without any reply to the client.
                                messageFromMaster.Load(new StringReader(mex.MessageText));
                            }
                            catch (Exception Ex)
                            {
                                bigLogger.Log(AppLevel.ChiamataMetodo, GetType().Name, "ElaborateNewMessage [wrong XML or cryptography error]", Ex.Message);
                                bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, "Message received: " + mex.MessageText);
                                beError = true;
                            }

                            if (!beError)
                            {
                                // A missing or non-numeric ID attribute throws here. The outer
                                // handler logs it, and the client gets no reply. The operation
                                // name is read from the first attribute of the first Operation
                                // element, whatever that attribute is called.
                                int MessageID = int.Parse(messageFromMaster.DocumentElement.GetAttribute("ID"));
                                TMPOperation = messageFromMaster.GetElementsByTagName("Operation")[0].Attributes[0].Value;
                                // For Write, Address names the target and Value carries the
                                // payload. If either element is missing, the outer handler catches
                                // the exception and no reply is sent.
                                if (TMPOperation == "Write")
                                {
                                    TMPData = messageFromMaster.GetElementsByTagName("Address")[0].InnerXml;
                                    TMPValue = messageFromMaster.GetElementsByTagName("Value")[0].InnerXml;

                                    // The raw address and value are logged at data level before
                                    // dispatch, so key material sent by clients also reaches the
                                    // log.
                                    bigLogger.Log((InfoLevel)AppLevel.PassaggioDati, "REQUESTED OPERATION " + TMPData + " | " + TMPValue);

                                    switch (TMPData)
                                    {
                                        case "RESERVED_RESTART_SERVICE":
                                            {
                                                // The handler is invoked only when one is
                                                // subscribed; no ACK or NACK is sent for this
                                                // request.
                                                if (OnRestartServiceRequest != null)
                                                {
                                                    OnRestartServiceRequest();
                                                }
                                            }
                                            break;

                                        case "AC_CISA_CLEARDATA":
                                            {
                                                try
                                                {
                                                    // The data blocks are cleared before the sector
                                                    // trailer. If the first step fails, the trailer is
                                                    // not touched. In both failure cases the NACK
                                                    // carries the device's last error code and
                                                    // description.
                                                    if (VWCCPD.ClearCISACardData())
                                                    {
                                                        if (VWCCPD.ClearCISACardDataSectorTrail())
                                                        {
                                                            SendACK(MessageID, mex.TCPClient);
                                                        }
                                                        else
                                                        {
                                                            SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write AC_CLEARDATA" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CLEARDATA Command error", mex.TCPClient);
                                                }
                                            }
                                            break;

                                        case "AC_CLEARDATA":
                                            {
                                                try
                                                {
                                                    // Same two-step clear for the access-control
                                                    // application: data first, then trailer.
                                                    if (VWCCPD.ClearCardData())
                                                    {
                                                        if (VWCCPD.ClearCardDataSectorTrail())
                                                        {
                                                            SendACK(MessageID, mex.TCPClient);
                                                        }
                                                        else
                                                        {
                                                            SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write AC_CLEARDATA" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CLEARDATA Command error", mex.TCPClient);
                                                }
                                            }
                                            break;

                                        case "EP_CLEARDATA":
                                            {
                                                try
                                                {
                                                    // For the electronic purse only the sector trailer
                                                    // is cleared.
                                                    if (VWCCPD.ClearCardElectronicPurseSectorTrail())
                                                    {
                                                        SendACK(MessageID, mex.TCPClient);
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write AC_CLEARDATA" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CLEARDATA Command error", mex.TCPClient);
                                                }
                                            }
                                            break;

                                        case "AC_CARDDATA":
                                            {
                                                try
                                                {
                                                    // Value must hold plant ID, password, card type and
                                                    // expiration, separated by '|'. Empty entries are
                                                    // dropped before counting, so
                                                    // "12||3456|2|31-12-2030" still gives four values.
                                                    string[] Values = TMPValue.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                                                    if (Values.Length == 4)
                                                    {
                                                        int PlantID = System.Convert.ToInt32(Values[0]);
                                                        int CardPassword = System.Convert.ToInt32(Values[1]);
                                                        byte CardType = System.Convert.ToByte(System.Convert.ToInt32(Values[2]));
                                                        string[] ExpDate = Values[3].Split(new char[] { '-' });
                                                        // The expiration is day-month-year: "31-12-2030"
                                                        // gives day 31, month 12, year 2030. A date that
                                                        // does not exist, a missing part or a card type
                                                        // above 255 throws. Each of these gets the generic
                                                        // AC_CARDDATA command-error NACK.
                                                        DateTime Expiration = new DateTime(System.Convert.ToInt32(ExpDate[2]), System.Convert.ToInt32(ExpDate[1]), System.Convert.ToInt32(ExpDate[0]));

                                                        // requestWIP is raised only after parsing, just
                                                        // around the write, so a malformed request never
                                                        // pauses the hardware-key thread.
                                                        requestWIP = true;

                                                        bigLogger.Log((InfoLevel)AppLevel.PassaggioDati, PlantID + "|" + CardPassword + "|" + CardType + "|" + BIG.Static.BIG.GetDateWelbeRiaFormat(Expiration));

                                                        if (VWCCPD.WriteCard(PlantID, CardPassword, CardType, Expiration))
                                                        {
                                                            // The ACK carries the UID of the card just written,
                                                            // as CURRENT_CARD_UID: followed by
                                                            // VWCCPD.CurrentUIDCard.
                                                            SendACK(MessageID, mex.TCPClient, "CURRENT_CARD_UID:" + VWCCPD.CurrentUIDCard);
                                                        }
                                                        else
                                                        {
                                                            SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                            bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " AC_CARDDATA WriteCard function error: " + VWCCPD.LastErrorDescription);
                                                        }

                                                        // Cleared at once after the write and again in the
                                                        // finally block, so the flag is reset on the
                                                        // exception path too.
                                                        requestWIP = false;
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CARDDATA Command error", mex.TCPClient);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write AC_CARDDATA" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CARDDATA Command error", mex.TCPClient);
                                                }
                                                finally
                                                {
                                                    requestWIP = false;
                                                }
                                            }
                                            break;

                                        case "EP_CARDDATA":
                                            {
                                                try
                                                {
                                                    // Value must be decimal text that Convert.ToInt32
                                                    // accepts; anything else gets the EP_CARDDATA
                                                    // command-error NACK.
                                                    long cardId = System.Convert.ToInt32(TMPValue);

                                                    requestWIP = true;

                                                    if (VWCCPD.WriteCard(cardId))
                                                    {
                                                        SendACK(MessageID, mex.TCPClient);
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                        bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " EP_CARDDATA WriteCard function error: " + VWCCPD.LastErrorDescription);
                                                    }

                                                    requestWIP = false;
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write EP_CARDDATA" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_CARDDATA Command error", mex.TCPClient);
                                                }
                                                finally
                                                {
                                                    requestWIP = false;
                                                }
                                            }
                                            break;

                                        case "AC_CISA_CARDDATA":
                                            {
                                                try
                                                {
                                                    // Empty entries are kept here, so Value must contain
                                                    // exactly ten '|' separators, giving eleven fields
                                                    // with empty ones counted. The whole string, not the
                                                    // split parts, goes to WriteCardCISA.
                                                    string[] Values = TMPValue.Split(new char[] { '|' });
                                                    if (Values.Length == 11)
                                                    {
                                                        requestWIP = true;

                                                        // The ACK carries the written card's UID in the same
                                                        // CURRENT_CARD_UID form as AC_CARDDATA.
                                                        if (VWCCPD.WriteCardCISA(TMPValue))
                                                        {
                                                            SendACK(MessageID, mex.TCPClient, "CURRENT_CARD_UID:" + VWCCPD.CurrentUIDCard);
                                                        }
                                                        else
                                                        {
                                                            SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                            bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " AC_CISA_CARDDATA WriteCard function error: " + VWCCPD.LastErrorDescription);
                                                        }

                                                        requestWIP = false;
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CISA_CARDDATA Command error", mex.TCPClient);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write AC_CISA_CARDDATA" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_CISA_CARDDATA Command error", mex.TCPClient);
                                                }
                                                finally
                                                {
                                                    requestWIP = false;
                                                }
                                            }
                                            break;

                                        case "AC_KEYA":
                                            {
                                                try
                                                {
                                                    // The hex text is converted with an expected length
                                                    // of 6. Only a 6-byte result becomes the
                                                    // access-control key A; anything else gets a NACK.
                                                    byte[] keyA = BIG.Static.BIG.GetByteArrayFromHexString(TMPValue, 6);
                                                    if (keyA.Length == 6)
                                                    {
                                                        VWCCPD.AccessControlKeyA = keyA;
                                                        SendACK(MessageID, mex.TCPClient);
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for access control Key A", mex.TCPClient);
                                                        bigLogger.Log((InfoLevel)AppLevel.ChiamataMetodo, InstanceGUID + " AC_KEYA KeyA function error: " + VWCCPD.LastErrorDescription);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write AC_KEYA" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_KEYA Command error", mex.TCPClient);
                                                }
                                            }
                                            break;

                                        case "AC_KEYB":
                                            {
                                                try
                                                {
                                                    // Same 6-byte rule for the access-control key B.
                                                    byte[] keyB = BIG.Static.BIG.GetByteArrayFromHexString(TMPValue, 6);
                                                    if (keyB.Length == 6)
                                                    {
                                                        VWCCPD.AccessControlKeyB = keyB;
                                                        SendACK(MessageID, mex.TCPClient);
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for access control Key B", mex.TCPClient);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write AC_KEYB" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_KEYB Command error", mex.TCPClient);
                                                }
                                            }
                                            break;

                                        case "EP_KEYA":
                                            {
                                                try
                                                {
                                                    // Same 6-byte rule for the electronic-purse key A.
                                                    byte[] keyA = BIG.Static.BIG.GetByteArrayFromHexString(TMPValue, 6);
                                                    if (keyA.Length == 6)
                                                    {
                                                        VWCCPD.ElectronicPurseKeyA = keyA;
                                                        SendACK(MessageID, mex.TCPClient);
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for electronic purse Key A", mex.TCPClient);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write EP_KEYA" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_KEYA Command error", mex.TCPClient);
                                                }
                                            }
                                            break;

                                        case "EP_KEYB":
                                            {
                                                try
                                                {
                                                    // Same 6-byte rule for the electronic-purse key B.
                                                    byte[] keyB = BIG.Static.BIG.GetByteArrayFromHexString(TMPValue, 6);
                                                    if (keyB.Length == 6)
                                                    {
                                                        VWCCPD.ElectronicPurseKeyB = keyB;
                                                        SendACK(MessageID, mex.TCPClient);
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for electronic purse Key B", mex.TCPClient);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write EP_KEYB" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_KEYB Command error", mex.TCPClient);
                                                }
                                            }
                                            break;

                                        case "AES_KEY":
                                            {
                                                try
                                                {
                                                    // Only the key held by the wrapper is replaced;
                                                    // ChangeAESFlashKey is not called, unlike
                                                    // CHANGE_DEVICE_AES_KEY. The hardware-key thread
                                                    // assigns its own key to VWCCPD.AESFlashKey on its
                                                    // next probing pass, so this value lasts only until
                                                    // then.
                                                    byte[] aesKey = BIG.Static.BIG.GetByteArrayFromHexString(TMPValue, 16);
                                                    if (aesKey.Length == 16)
                                                    {
                                                        VWCCPD.AESFlashKey = aesKey;
                                                        SendACK(MessageID, mex.TCPClient);
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Invalid value for AES Key", mex.TCPClient);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write AES_KEY" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AES_KEY Command error", mex.TCPClient);
                                                }
                                            }
                                            break;

                                        case "CHANGE_DEVICE_AES_KEY":
                                            {
                                                try
                                                {
                                                    // Asks the programmer to switch to the given 16-byte
                                                    // key. A value of the wrong length is answered with
                                                    // the device's last error fields, not a
                                                    // command-error code.
                                                    byte[] aesKey = BIG.Static.BIG.GetByteArrayFromHexString(TMPValue, 16);
                                                    if (aesKey.Length == 16)
                                                    {
                                                        requestWIP = true;

                                                        if (VWCCPD.ChangeAESFlashKey(aesKey))
                                                        {
                                                            SendACK(MessageID, mex.TCPClient);
                                                        }
                                                        else
                                                        {
                                                            SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                        }

                                                        requestWIP = false;
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write CHANGE_DEVICE_AES_KEY" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "CHANGE_DEVICE_AES_KEY Command error", mex.TCPClient);
                                                }
                                                finally
                                                {
                                                    requestWIP = false;
                                                }
                                            }
                                            break;

                                        case "AC_INITIALIZE":
                                        // INITIALIZE is an alias of AC_INITIALIZE. Both prepare
                                        // the card for the access-control application with the
                                        // second argument false; the REINITIALIZE variants pass
                                        // true.
                                        case "INITIALIZE":
                                            {
                                                try
                                                {
                                                    requestWIP = true;

                                                    // requestWIP is cleared right after the call, before
                                                    // the reply is sent, and again in the finally block.
                                                    bool RetVal = VWCCPD.InitializeCard(CardApplications.MelvetoAccessControl, false);

                                                    requestWIP = false;

                                                    if (RetVal)
                                                    {
                                                        SendACK(MessageID, mex.TCPClient);
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write AC_INITIALIZE" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_INITIALIZE Command error", mex.TCPClient);
                                                }
                                                finally
                                                {
                                                    requestWIP = false;
                                                }
                                            }
                                            break;

                                        case "AC_REINITIALIZE":
                                        case "REINITIALIZE":
                                            {
                                                try
                                                {
                                                    requestWIP = true;
                                                    // The same call as AC_INITIALIZE but with true. The
                                                    // outcome is also logged at data level before the
                                                    // reply.
                                                    bool RetVal = VWCCPD.InitializeCard(CardApplications.MelvetoAccessControl, true);
                                                    requestWIP = false;
                                                    if (RetVal)
                                                    {
                                                        bigLogger.Log((InfoLevel)AppLevel.PassaggioDati, InstanceGUID + " ElaborateNewMessage Write AC_REINITIALIZE OK");
                                                        SendACK(MessageID, mex.TCPClient);
                                                    }
                                                    else
                                                    {
                                                        bigLogger.Log((InfoLevel)AppLevel.PassaggioDati, InstanceGUID + " ElaborateNewMessage Write AC_REINITIALIZE FAILED");
                                                        SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write AC_REINITIALIZE" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_REINITIALIZE Command error", mex.TCPClient);
                                                }
                                                finally
                                                {
                                                    requestWIP = false;
                                                }
                                            }
                                            break;

                                        case "EP_INITIALIZE":
                                            {
                                                try
                                                {
                                                    requestWIP = true;

                                                    // The purse application is initialised with false,
                                                    // as in AC_INITIALIZE.
                                                    bool RetVal = VWCCPD.InitializeCard(CardApplications.MelvetoElectronicPurse, false);

                                                    requestWIP = false;

                                                    if (RetVal)
                                                    {
                                                        SendACK(MessageID, mex.TCPClient);
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write EP_INITIALIZE" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_INITIALIZE Command error", mex.TCPClient);
                                                }
                                                finally
                                                {
                                                    requestWIP = false;
                                                }
                                            }
                                            break;

                                        case "EP_REINITIALIZE":
                                            {
                                                try
                                                {
                                                    requestWIP = true;

                                                    bool RetVal = VWCCPD.InitializeCard(CardApplications.MelvetoElectronicPurse, true);

                                                    requestWIP = false;

                                                    // When reinitialising the purse fails, a plain
                                                    // initialisation is tried as a fallback. It runs
                                                    // after requestWIP has been cleared.
                                                    if (!RetVal)
                                                    {
                                                        RetVal = VWCCPD.InitializeCard(CardApplications.MelvetoElectronicPurse, false);
                                                    }

                                                    if (RetVal)
                                                    {
                                                        SendACK(MessageID, mex.TCPClient);
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write EP_REINITIALIZE" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_REINITIALIZE Command error", mex.TCPClient);
                                                }
                                                finally
                                                {
                                                    requestWIP = false;
                                                }
                                            }
                                            break;

                                        case "DEVICE_ERASE":
                                            {
                                                try
                                                {
                                                    int value;

                                                    // Value must be an integer. 0 passes erasePageZero =
                                                    // false to DeviceErase, and any other integer, such
                                                    // as 1 or -5, passes true. Non-numeric text gets a
                                                    // NACK without touching the device.
                                                    if (int.TryParse(TMPValue, out value))
                                                    {
                                                        bool erasePageZero;

                                                        if (value == 0)
                                                        {
                                                            erasePageZero = false;
                                                        }
                                                        else
                                                        {
                                                            erasePageZero = true;
                                                        }

                                                        requestWIP = true;

                                                        if (VWCCPD.DeviceErase(erasePageZero))
                                                        {
                                                            SendACK(MessageID, mex.TCPClient);
                                                        }
                                                        else
                                                        {
                                                            SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                        }

                                                        requestWIP = false;
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "DEVICE_ERASE Command error", mex.TCPClient);
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write DEVICE_ERASE" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "DEVICE_ERASE Command error", mex.TCPClient);
                                                }
                                                finally
                                                {
                                                    requestWIP = false;
                                                }
                                            }
                                            break;

                                        case "DEVICE_RESET":
                                            {
                                                try
                                                {
                                                    requestWIP = true;

                                                    // Resets the programmer on request, with requestWIP
                                                    // keeping the hardware-key thread idle in the
                                                    // meantime.
                                                    if (VWCCPD.DeviceReset())
                                                    {
                                                        SendACK(MessageID, mex.TCPClient);
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                    }

                                                    requestWIP = false;
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Write DEVICE_RESET" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "DEVICE_RESET Command error", mex.TCPClient);
                                                }
                                                finally
                                                {
                                                    requestWIP = false;
                                                }
                                            }
                                            break;

                                        default:
                                            {
                                                // Comando non riconosciuto, invio NACK
                                                SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Unknown command", mex.TCPClient);
                                            }
                                            break;
                                    }
                                }
                                else if (TMPOperation == "Read")
                                {
                                    // Recupero indirizzo e valore richiesto
                                    TMPData = messageFromMaster.GetElementsByTagName("Address")[0].InnerXml;
                                    // Value is optional for Read: TMPValue starts empty and a
                                    // missing Value element is ignored. None of the Read branches
                                    // below use it.
                                    TMPValue = "";

                                    try
                                    {
                                        TMPValue = messageFromMaster.GetElementsByTagName("Value")[0].InnerXml;
                                    }
                                    catch
                                    {
                                    }

                                    switch (TMPData)
                                    {
                                        case "CARD_UID":
                                            {
                                                // An empty UID is answered with the device's last
                                                // error fields.
                                                if (VWCCPD.CurrentUIDCard != "")
                                                {
                                                    // Read replies come in two parts: an ACK to the
                                                    // requesting client, then the value as a separate
                                                    // data message through SendMessage2Clients with a
                                                    // type tag, here STRING.
                                                    SendACK(MessageID, mex.TCPClient);

                                                    SendMessage2Clients(GetNewMessageID(), TMPData, VWCCPD.CurrentUIDCard, VWCCPD.CurrentUIDCard, "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false));
                                                }
                                                else
                                                {
                                                    SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                }
                                            }
                                            break;

                                        case "AC_CARDDATA":
                                            {
                                                try
                                                {
                                                    int cardPlantID = 0;
                                                    int cardPassword = 0;
                                                    byte cardType = 0;
                                                    DateTime cardExpirationDate = new DateTime();

                                                    // readingRequest stops CardOnProgrammer from sending
                                                    // its own AC_CARDDATA message during this read. The
                                                    // finally block clears both flags on every path.
                                                    readingRequest = true;
                                                    requestWIP = true;

                                                    // ReadCard fills the four card fields by reference.
                                                    // On success they are logged and sent in the same
                                                    // plant|password|type|date layout that
                                                    // CardOnProgrammer uses.
                                                    if (VWCCPD.ReadCard(ref cardPlantID, ref cardPassword, ref cardType, ref cardExpirationDate, ref bNotInitialized, true))
                                                    {
                                                        SendACK(MessageID, mex.TCPClient);

                                                        bigLogger.Log((InfoLevel)AppLevel.PassaggioDati, cardPlantID + "|" + cardPassword + "|" + cardType + "|" + BIG.Static.BIG.GetDateWelbeRiaFormat(cardExpirationDate));

                                                        cardType = (System.Convert.ToByte(System.Convert.ToInt32(cardType)));

                                                        SendMessage2Clients(GetNewMessageID(), TMPData, cardPlantID + "|" + cardPassword + "|" + cardType + "|" + BIG.Static.BIG.GetDateWelbeRiaFormat(cardExpirationDate), cardPlantID + "|" + cardPassword + "|" + cardType + "|" + BIG.Static.BIG.GetDateWelbeRiaFormat(cardExpirationDate), "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false));
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                    }

                                                    requestWIP = false;
                                                    readingRequest = false;
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Read CARDDATA" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Command error", mex.TCPClient);
                                                }
                                                finally
                                                {
                                                    requestWIP = false;
                                                    readingRequest = false;
                                                }
                                            }
                                            break;

                                        case "EP_CARDDATA":
                                            {
                                                try
                                                {
                                                    long cardId = 0;

                                                    requestWIP = true;

                                                    // On success the purse card ID is sent as an INTEGER
                                                    // data message in decimal text.
                                                    if (VWCCPD.ReadCard(ref cardId))
                                                    {
                                                        SendACK(MessageID, mex.TCPClient);

                                                        SendMessage2Clients(GetNewMessageID(), TMPData, cardId.ToString(), cardId.ToString(), "INTEGER", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false));
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                    }

                                                    requestWIP = false;
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Read CARDDATA" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Command error", mex.TCPClient);
                                                }
                                                finally
                                                {
                                                    requestWIP = false;
                                                }
                                            }
                                            break;

                                        case "AC_CISA_CARDDATA":
                                            {
                                                try
                                                {
                                                    string cardData = "";

                                                    readingRequest = true;
                                                    requestWIP = true;

                                                    // The CISA data is passed on exactly as ReadCardCISA
                                                    // returns it, as a STRING. readingRequest is set
                                                    // here as well.
                                                    if (VWCCPD.ReadCardCISA(ref cardData))
                                                    {
                                                        SendACK(MessageID, mex.TCPClient);

                                                        SendMessage2Clients(GetNewMessageID(), TMPData, cardData, cardData, "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false));
                                                    }
                                                    else
                                                    {
                                                        SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                    }

                                                    requestWIP = false;
                                                    readingRequest = false;
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Read CARDDATA" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Command error", mex.TCPClient);
                                                }
                                                finally
                                                {
                                                    requestWIP = false;
                                                    readingRequest = false;
                                                }
                                            }
                                            break;

                                        case "AC_KEYA":
                                            {
                                                try
                                                {
                                                    // The key reads answer from the values held in the
                                                    // wrapper, converted to BYTE_ARRAY hex text. The ACK
                                                    // is sent before the value is converted.
                                                    SendACK(MessageID, mex.TCPClient);
                                                    SendMessage2Clients(GetNewMessageID(), TMPData, BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.AccessControlKeyA, true, false), BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.AccessControlKeyA, true, false), "BYTE_ARRAY", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false));
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Read AC_KEYA" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_KEYA Command error", mex.TCPClient);
                                                }
                                            }
                                            break;

                                        case "AC_KEYB":
                                            {
                                                try
                                                {
                                                    SendACK(MessageID, mex.TCPClient);
                                                    // Same two-part reply for access-control key B.
                                                    SendMessage2Clients(GetNewMessageID(), TMPData, BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.AccessControlKeyB, true, false), BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.AccessControlKeyB, true, false), "BYTE_ARRAY", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false));
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Read AC_KEYB" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AC_KEYB Command error", mex.TCPClient);
                                                }
                                            }
                                            break;

                                        case "EP_KEYA":
                                            {
                                                try
                                                {
                                                    SendACK(MessageID, mex.TCPClient);
                                                    // Same two-part reply for electronic-purse key A.
                                                    SendMessage2Clients(GetNewMessageID(), TMPData, BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.ElectronicPurseKeyA, true, false), BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.ElectronicPurseKeyA, true, false), "BYTE_ARRAY", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false));
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Read EP_KEYA" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_KEYA Command error", mex.TCPClient);
                                                }
                                            }
                                            break;

                                        case "EP_KEYB":
                                            {
                                                try
                                                {
                                                    SendACK(MessageID, mex.TCPClient);
                                                    // Same two-part reply for electronic-purse key B.
                                                    SendMessage2Clients(GetNewMessageID(), TMPData, BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.ElectronicPurseKeyB, true, false), BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.ElectronicPurseKeyB, true, false), "BYTE_ARRAY", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false));
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Read EP_KEYB" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "EP_KEYB Command error", mex.TCPClient);
                                                }
                                            }
                                            break;

                                        case "AES_KEY":
                                            {
                                                try
                                                {
                                                    SendACK(MessageID, mex.TCPClient);
                                                    // Returns the key currently held by the wrapper.
                                                    // This is the hardware-key thread's key unless a
                                                    // Write AES_KEY has replaced it since that thread's
                                                    // last probing pass.
                                                    SendMessage2Clients(GetNewMessageID(), TMPData, BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.AESFlashKey, true, false), BIG.Static.BIG.GetHexStringFromByteArray(VWCCPD.AESFlashKey, true, false), "BYTE_ARRAY", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false));
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Read AES_KEY" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "AES_KEY Command error", mex.TCPClient);
                                                }
                                            }
                                            break;

                                        case "AC_CARD_VIRGIN":
                                        case "EP_CARD_VIRGIN":
                                            {
                                                try
                                                {
                                                    bool RetVal = false;
                                                    bool error = false;

                                                    requestWIP = true;

                                                    // The address selects the application to test. The
                                                    // error flag, not the return value, decides between
                                                    // NACK and ACK.
                                                    if (TMPData == "AC_CARD_VIRGIN")
                                                    {
                                                        RetVal = VWCCPD.IsCardVirgin(CardApplications.MelvetoAccessControl, ref error);
                                                    }
                                                    else if (TMPData == "EP_CARD_VIRGIN")
                                                    {
                                                        RetVal = VWCCPD.IsCardVirgin(CardApplications.MelvetoElectronicPurse, ref error);
                                                    }

                                                    requestWIP = false;

                                                    if (error)
                                                    {
                                                        SendNACK(MessageID, VWCCPD.LastError.ToString(), VWCCPD.LastErrorDescription, mex.TCPClient);
                                                    }
                                                    else
                                                    {
                                                        SendACK(MessageID, mex.TCPClient);

                                                        // The virgin state is sent as a BOOLEAN data
                                                        // message, "1" for true and "0" for false.
                                                        if (RetVal == true)
                                                        {
                                                            SendMessage2Clients(GetNewMessageID(), TMPData, "1", "1", "BOOLEAN", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false));
                                                        }
                                                        else
                                                        {
                                                            SendMessage2Clients(GetNewMessageID(), TMPData, "0", "0", "BOOLEAN", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(System.DateTime.Now, false));
                                                        }
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " ElaborateNewMessage Read CARD_VIRGIN" + Ex.Message);
                                                    SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "CARD_VIRGIN Command error", mex.TCPClient);
                                                }
                                                finally
                                                {
                                                    requestWIP = false;
                                                }
                                            }
                                            break;

                                        default:
                                            {
                                                // Comando non riconosciuto, invio NACK
                                                SendNACK(MessageID, INFOCODE_VWCCP_COMMAND_ERROR.ToString(), "Unknown command", mex.TCPClient);
                                            }
                                            break;
                                    }
                                }
                                else if (TMPOperation == "ConfigAdd")
                                {
                                }
                                else if (TMPOperation == "GetInfo")
                                {
                                    // GetInfo needs a numeric Value. If it is missing or not a
                                    // number, the exception goes to the outer handler and no reply
                                    // is sent.
                                    TMPValue = messageFromMaster.GetElementsByTagName("Value")[0].InnerXml;

                                    int requestedInfoCode = System.Convert.ToInt32(TMPValue);

                                    // Info code 5001 is answered with the outcome of the
                                    // hardware-key thread's last version probe. The reply uses the
                                    // request's MessageID and false as the second argument, where
                                    // the unsolicited notices elsewhere pass true.
                                    if (requestedInfoCode == 5001)
                                    {
                                        if (lastReadDeviceVersionWork == true)
                                        {
                                            SendInfoMessage(MessageID, false, InfoLevel.Comunicazione, INFOCODE_VWCCP_DEVICE_CONNECTION_OK, INFOCODE_VWCCP_DEVICE_CONNECTION_OK_DESC);
                                        }
                                        else
                                        {
                                            SendInfoMessage(MessageID, false, InfoLevel.Comunicazione, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN, INFOCODE_VWCCP_DEVICE_CONNECTION_BROKEN_DESC);
                                        }
                                    }
                                    else
                                    {
                                        // Il comando GetInfo richiede di una qualche info. Per ora non ci sono casi da gestire
                                        bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " Required operation GetInfo InfoCode " + TMPValue + " not supported...");
                                        // Any other code gets a warning-level info message with
                                        // code 1001.
                                        SendInfoMessage(MessageID, false, InfoLevel.Avviso, 1001, "Required InfoCode not supported!");
                                    }
                                }
                                else
                                {
                                    // Il comando richiesto dal messaggio non riconosciuto.
                                    bigLogger.Log(InfoLevel.Emergenza, InstanceGUID + " Required operation " + TMPOperation + " not supported...");
                                    // Unknown operations get the same 1001 warning reply as
                                    // unsupported GetInfo codes.
                                    SendInfoMessage(MessageID, false, InfoLevel.Avviso, 1001, "Required InfoCode not supported!");
                                }
                            }
                        }
                    }
                }
                catch (Exception Ex)
                {
                    // Any exception not handled inside a branch, such as a missing element or ID,
                    // is logged and the message is dropped; the loop goes on to the next one.
                    bigLogger.Log(AppLevel.ChiamataMetodo, GetType().Name, "ElaborateNewMessage", Ex.Message);
                }
                finally
                {
                    // Dormo e lascio lavorare la UI.
                    Thread.Sleep(1);
                }
            }
        }
    }
}
