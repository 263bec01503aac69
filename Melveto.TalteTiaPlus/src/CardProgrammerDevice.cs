using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using BIG.Shared.Classes;
using com.Melveto.HidLibrary;
using HidLibrary;

namespace Melveto.TalteTiaPlus
{
    public delegate void CISADeamonRunningEventHandler(object sender, bool Running);
    public delegate void CISAEncoderConnectedEventHandler(object sender, bool Connected, string EncoderTimestamp);

    /// <summary>
    /// The USB card programmer that CardProgrammerGateway drives, written from the gateway's calls
    /// (no part held it). The programmer is a HID device (vendor/product ids given by the gateway);
    /// every command and answer is one 32-byte report, AES-encrypted with the flash key through
    /// com.Melveto.HidLibrary, laid out as that library lays it out: byte 0 the command (or the
    /// answer code, one of the Response* values of ErrorTypes), byte 1 the payload length, byte 2
    /// the card block, byte 3 the key used (0x60 key A, 0x61 key B) or, in an answer, the card
    /// error (the card codes of ErrorTypes), then the payload.
    /// On the card (Mifare) each application owns one sector: its data block at the *_DATA_ADDRESS
    /// and its trailer (key A, access bits, key B) at the *_TRAILER_ADDRESS. The CISA application
    /// is encoded through the CISA daemon (009) on its named pipe CISAPipe.
    /// </summary>
    public class CardProgrammerDevice
    {
        private const byte CMD_READ_VERSION = 0x01;
        private const byte CMD_RESET = 0x02;
        private const byte CMD_ERASE = 0x03;
        private const byte CMD_SET_AES_KEY = 0x04;
        private const byte CMD_GET_UID = 0x10;
        private const byte CMD_READ_BLOCK = 0x11;
        private const byte CMD_WRITE_BLOCK = 0x12;
        private const byte KEY_A = 0x60;
        private const byte KEY_B = 0x61;
        private const int REPORT_SIZE = 32;
        private const int MAX_PAYLOAD = REPORT_SIZE - 4;
        private const int COMMAND_TIMEOUT = 2000;
        private const int CISA_BLOCKS = 15;

        private static readonly byte[] DefaultMifareKey = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        private static readonly byte[] DefaultAccessBits = { 0xFF, 0x07, 0x80, 0x69 };

        private readonly Logger logger;
        private readonly object deviceLock = new object();
        private readonly List<string> devicePaths = new List<string>();
        private HidDevice device;
        private string devicePath;
        private Thread cardPollingThread;
        private volatile bool polling;

        private Process cisaProcess;
        private NamedPipeClientStream cisaPipe;

        public event EventHandler<CardEventArgs> CardOnProgrammer;
        public event EventHandler<ErrorEventArgs> CommandError;
        public event EventHandler DeviceAttached;
        public event EventHandler DeviceRemoved;
        public event CISADeamonRunningEventHandler CISADeamonRunning;
        public event CISAEncoderConnectedEventHandler CISAEncoderConnected;

        public CardProgrammerDevice(ref Logger BigLogger, byte Data1BaseBlockAddress, byte Data2BaseBlockAddress, byte CISAData1BaseBlockAddress, bool CISAActive)
        {
            logger = BigLogger;
            MELVETO_ACCESS_CONTROL_APPLICATION_DATA_ADDRESS_LSB = Data1BaseBlockAddress;
            MELVETO_ACCESS_CONTROL_APPLICATION_TRAILER_ADDRESS_LSB = (byte)(Data1BaseBlockAddress + 3);
            MELVETO_ELECTRONIC_PURSE_APPLICATION_DATA_ADDRESS_LSB = Data2BaseBlockAddress;
            MELVETO_ELECTRONIC_PURSE_APPLICATION_TRAILER_ADDRESS_LSB = (byte)(Data2BaseBlockAddress + 3);
            CISA_ACCESS_CONTROL_APPLICATION_DATA_ADDRESS_LSB = CISAData1BaseBlockAddress;
            CISA_ACTIVE = CISAActive;
            AESFlashKey = (byte[])AESDefaultKey.Clone();
        }

        #region Properties

        public byte MELVETO_ACCESS_CONTROL_APPLICATION_DATA_ADDRESS_LSB { get; set; }
        public byte MELVETO_ACCESS_CONTROL_APPLICATION_TRAILER_ADDRESS_LSB { get; set; }
        public byte MELVETO_ELECTRONIC_PURSE_APPLICATION_DATA_ADDRESS_LSB { get; set; }
        public byte MELVETO_ELECTRONIC_PURSE_APPLICATION_TRAILER_ADDRESS_LSB { get; set; }
        public byte CISA_ACCESS_CONTROL_APPLICATION_DATA_ADDRESS_LSB { get; set; }
        public bool CISA_ACTIVE { get; set; }

        /// <summary>The key a programmer communicates with until one is written to it.</summary>
        public byte[] AESDefaultKey { get; } = new byte[16];
        public byte[] AESFlashKey { get; set; }

        public byte[] AccessControlKeyA { get; set; } = (byte[])DefaultMifareKey.Clone();
        public byte[] AccessControlKeyB { get; set; } = (byte[])DefaultMifareKey.Clone();
        public byte[] ElectronicPurseKeyA { get; set; } = (byte[])DefaultMifareKey.Clone();
        public byte[] ElectronicPurseKeyB { get; set; } = (byte[])DefaultMifareKey.Clone();
        public byte[] AccessControlCISAKeyA { get; set; } = (byte[])DefaultMifareKey.Clone();
        public byte[] AccessControlCISAKeyB { get; set; } = (byte[])DefaultMifareKey.Clone();

        public bool Erased { get; set; }
        public bool Resetted { get; set; }

        /// <summary>UID of the card last found on the programmer, in hex; empty with no card.</summary>
        public string CurrentUIDCard { get; private set; } = "";

        public ErrorTypes LastError { get; private set; } = ErrorTypes.NoError;
        public string LastErrorDescription { get; private set; } = "";

        #endregion

        #region Device

        /// <summary>
        /// Finds the attached programmers with the given vendor and product id (the HID nodes the
        /// system lists under /sys/class/hidraw) and returns how many there are.
        /// </summary>
        public int LookingFor(int VendorID, int ProductID)
        {
            devicePaths.Clear();
            try
            {
                string hidId = string.Format("{0:X8}:{1:X8}", VendorID, ProductID);
                if (Directory.Exists("/sys/class/hidraw"))
                {
                    foreach (string node in Directory.GetDirectories("/sys/class/hidraw"))
                    {
                        string uevent = Path.Combine(node, "device", "uevent");
                        if (!File.Exists(uevent))
                            continue;
                        foreach (string line in File.ReadAllLines(uevent))
                        {
                            if (line.StartsWith("HID_ID=") && line.ToUpper().EndsWith(hidId))
                                devicePaths.Add("/dev/" + Path.GetFileName(node));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SetError(ErrorTypes.OpenHIDDeviceException, "Looking for devices: " + ex.Message);
            }
            return devicePaths.Count;
        }

        public bool Open(int Index)
        {
            try
            {
                if (Index < 0 || Index >= devicePaths.Count)
                    return SetError(ErrorTypes.OpenHIDDeviceInvalidIndex, "No card programmer at index " + Index);

                using (new FileStream(devicePaths[Index], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite)) { }

                lock (deviceLock)
                {
                    devicePath = devicePaths[Index];
                    device = new HidDevice(devicePath);
                }
                ClearError();
                DeviceAttached?.Invoke(this, EventArgs.Empty);
                StartCardPolling();
                return true;
            }
            catch (Exception ex)
            {
                return SetError(ErrorTypes.OpenHIDDeviceError, "Open card programmer: " + ex.Message);
            }
        }

        public bool IsOpen()
        {
            lock (deviceLock)
            {
                return device != null && File.Exists(devicePath);
            }
        }

        public void Close()
        {
            polling = false;
            try
            {
                lock (deviceLock)
                {
                    device = null;
                    devicePath = null;
                }
                CurrentUIDCard = "";
                KillCISA();
            }
            catch (Exception ex)
            {
                SetError(ErrorTypes.CloseHIDDeviceException, "Close card programmer: " + ex.Message);
            }
        }

        public bool ReadDeviceVersion(out string DeviceName, out string InternalVersion)
        {
            DeviceName = "";
            InternalVersion = "";
            byte[] answer = Transact(CMD_READ_VERSION, 0, 0, new byte[0]);
            if (answer == null)
                return false;
            string[] parts = Encoding.ASCII.GetString(answer).Split('\0');
            DeviceName = parts[0];
            InternalVersion = parts.Length > 1 ? parts[1] : "";
            return true;
        }

        public bool DeviceReset()
        {
            bool ok = Transact(CMD_RESET, 0, 0, new byte[0]) != null;
            Resetted = ok;
            return ok;
        }

        /// <summary>
        /// Erases the programmer's memory; with RecoverFromDefaultAESKey it goes back to the
        /// default flash key, and the communication follows it.
        /// </summary>
        public bool DeviceErase(bool RecoverFromDefaultAESKey)
        {
            bool ok = Transact(CMD_ERASE, 0, 0, new byte[] { (byte)(RecoverFromDefaultAESKey ? 1 : 0) }) != null;
            if (ok && RecoverFromDefaultAESKey)
                AESFlashKey = (byte[])AESDefaultKey.Clone();
            Erased = ok;
            return ok;
        }

        /// <summary>
        /// Writes AESFlashKey into the programmer, talking to it with CurrentKey (the key it holds
        /// now); from then on the communication uses AESFlashKey.
        /// </summary>
        public bool ChangeAESFlashKey(byte[] CurrentKey)
        {
            if (AESFlashKey == null || AESFlashKey.Length != 16 || CurrentKey == null || CurrentKey.Length != 16)
                return SetError(ErrorTypes.InvalidAESKey, "The AES key must be 16 bytes");
            return Transact(CMD_SET_AES_KEY, 0, 0, AESFlashKey, CurrentKey) != null;
        }

        #endregion

        #region Cards

        public bool InitializeCard(CardApplications Application, bool Reinitialize)
        {
            byte dataBlock, trailerBlock;
            byte[] keyA, keyB;
            if (!ApplicationLayout(Application, out dataBlock, out trailerBlock, out keyA, out keyB))
                return false;
            if (!ReadUID())
                return false;
            // A new card still opens with the default key A; one already initialized is written
            // with its application's key B.
            byte keyKind = Reinitialize ? KEY_B : KEY_A;
            byte[] writeKey = Reinitialize ? keyB : DefaultMifareKey;
            return WriteBlock(dataBlock, keyKind, writeKey, new byte[16])
                && WriteBlock(trailerBlock, keyKind, writeKey, Trailer(keyA, keyB));
        }

        /// <summary>
        /// True when the card still opens the application's sector with the default key.
        /// MemoryReadError is set when neither the default nor the application key opens it.
        /// </summary>
        public bool IsCardVirgin(CardApplications Application, out bool MemoryReadError)
        {
            MemoryReadError = false;
            byte dataBlock, trailerBlock;
            byte[] keyA, keyB;
            if (!ApplicationLayout(Application, out dataBlock, out trailerBlock, out keyA, out keyB) || !ReadUID())
            {
                MemoryReadError = true;
                return false;
            }
            if (ReadBlock(dataBlock, KEY_A, DefaultMifareKey) != null)
                return true;
            if (ReadBlock(dataBlock, KEY_A, keyA) != null)
            {
                ClearError();
                return false;
            }
            MemoryReadError = true;
            return false;
        }

        public bool ClearCardData()
        {
            return ReadUID() && WriteBlock(MELVETO_ACCESS_CONTROL_APPLICATION_DATA_ADDRESS_LSB, KEY_B, AccessControlKeyB, new byte[16]);
        }

        public bool ClearCardDataSectorTrail()
        {
            return ReadUID() && WriteBlock(MELVETO_ACCESS_CONTROL_APPLICATION_TRAILER_ADDRESS_LSB, KEY_B, AccessControlKeyB, Trailer(DefaultMifareKey, DefaultMifareKey));
        }

        public bool ClearCardElectronicPurseSectorTrail()
        {
            return ReadUID()
                && WriteBlock(MELVETO_ELECTRONIC_PURSE_APPLICATION_DATA_ADDRESS_LSB, KEY_B, ElectronicPurseKeyB, new byte[16])
                && WriteBlock(MELVETO_ELECTRONIC_PURSE_APPLICATION_TRAILER_ADDRESS_LSB, KEY_B, ElectronicPurseKeyB, Trailer(DefaultMifareKey, DefaultMifareKey));
        }

        /// <summary>Access-control data: plant, password, card type and expiry day.</summary>
        public bool WriteCard(int PlantID, int Password, byte CardType, DateTime Expiration)
        {
            byte[] block = new byte[16];
            BitConverter.GetBytes(PlantID).CopyTo(block, 0);
            BitConverter.GetBytes(Password).CopyTo(block, 4);
            block[8] = CardType;
            block[9] = (byte)Expiration.Day;
            block[10] = (byte)Expiration.Month;
            BitConverter.GetBytes((ushort)Expiration.Year).CopyTo(block, 11);
            block[13] = 1; // written by this application
            block[15] = Checksum(block);
            return ReadUID() && WriteBlock(MELVETO_ACCESS_CONTROL_APPLICATION_DATA_ADDRESS_LSB, KEY_B, AccessControlKeyB, block);
        }

        /// <summary>
        /// Reads the access-control data. NotInitialized is true when the data block was never
        /// written by this application; with CheckInitialization such a card is an error.
        /// </summary>
        public bool ReadCard(out int PlantID, out int Password, out byte CardType, out DateTime Expiration, out bool NotInitialized, bool CheckInitialization)
        {
            PlantID = 0;
            Password = 0;
            CardType = 0;
            Expiration = DateTime.MinValue;
            NotInitialized = false;
            if (!ReadUID())
                return false;
            byte[] block = ReadBlock(MELVETO_ACCESS_CONTROL_APPLICATION_DATA_ADDRESS_LSB, KEY_A, AccessControlKeyA);
            if (block == null)
                return false;
            if (block[13] != 1)
            {
                NotInitialized = true;
                return CheckInitialization ? SetError(ErrorTypes.CardNotCompliant, "The card holds no access-control data") : true;
            }
            if (block[15] != Checksum(block))
                return SetError(ErrorTypes.CCPDataReadedNotValid, "Access-control data not valid");
            PlantID = BitConverter.ToInt32(block, 0);
            Password = BitConverter.ToInt32(block, 4);
            CardType = block[8];
            try
            {
                Expiration = new DateTime(BitConverter.ToUInt16(block, 11), block[10], block[9]);
            }
            catch (ArgumentOutOfRangeException)
            {
                return SetError(ErrorTypes.CCPDataReadedNotValid, "Access-control expiry not valid");
            }
            return true;
        }

        /// <summary>Electronic purse: the value and its complement, as a value block keeps them.</summary>
        public bool WriteCard(long Value)
        {
            byte[] block = new byte[16];
            BitConverter.GetBytes(Value).CopyTo(block, 0);
            BitConverter.GetBytes(~Value).CopyTo(block, 8);
            return ReadUID() && WriteBlock(MELVETO_ELECTRONIC_PURSE_APPLICATION_DATA_ADDRESS_LSB, KEY_B, ElectronicPurseKeyB, block);
        }

        public bool ReadCard(out long Value)
        {
            Value = 0;
            if (!ReadUID())
                return false;
            byte[] block = ReadBlock(MELVETO_ELECTRONIC_PURSE_APPLICATION_DATA_ADDRESS_LSB, KEY_A, ElectronicPurseKeyA);
            if (block == null)
                return false;
            long value = BitConverter.ToInt64(block, 0);
            if (BitConverter.ToInt64(block, 8) != ~value)
                return SetError(ErrorTypes.CCPDataReadedNotValid, "Electronic purse value not valid");
            Value = value;
            return true;
        }

        #endregion

        #region CISA

        public void SetCISAActive(bool Active)
        {
            if (CISA_ACTIVE == Active)
                return;
            CISA_ACTIVE = Active;
            if (Active)
                StartCISA();
            else
                KillCISA();
        }

        /// <summary>
        /// Starts the CISA daemon beside this program (if it is not running) and connects to its
        /// pipe; reports whether the daemon answers and whether its encoder gives its clock.
        /// </summary>
        public void StartCISA()
        {
            try
            {
                if (Process.GetProcessesByName("CISADeamon").Length == 0)
                {
                    string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CISADeamon.exe");
                    if (File.Exists(exe))
                        cisaProcess = Process.Start(new ProcessStartInfo(exe) { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });
                }
                cisaPipe = new NamedPipeClientStream(".", "CISAPipe", PipeDirection.InOut);
                cisaPipe.Connect(5000);
                bool running = CISARequest("HELLO") == "HELLO";
                CISADeamonRunning?.Invoke(this, running);
                if (running)
                {
                    string answer = CISARequest("GETDATETIME");
                    string[] parts = (answer ?? "").Split('|');
                    bool connected = parts[0] == "0" && parts.Length > 1;
                    CISAEncoderConnected?.Invoke(this, connected, connected ? parts[1] : "");
                }
            }
            catch (Exception ex)
            {
                logger?.Log(99, "CardProgrammerDevice.StartCISA: " + ex.Message);
                cisaPipe = null;
                CISADeamonRunning?.Invoke(this, false);
            }
        }

        public void KillCISA()
        {
            try
            {
                if (cisaPipe != null && cisaPipe.IsConnected)
                    CISARequest("STOP", false);
            }
            catch (Exception ex)
            {
                logger?.Log(99, "CardProgrammerDevice.KillCISA: " + ex.Message);
            }
            finally
            {
                cisaPipe?.Dispose();
                cisaPipe = null;
                try
                {
                    if (cisaProcess != null && !cisaProcess.HasExited)
                        cisaProcess.Kill();
                }
                catch (InvalidOperationException) { }
                cisaProcess = null;
            }
        }

        /// <summary>
        /// CardData is the CISA card in the daemon's fields (TypeCard|StartDate|EndDate|Rooms|
        /// Category|Customer|Privacy|Office|History|Copy|TimeSlots): the daemon makes the card
        /// buffer, binds it to the card's UID as Mifare blocks, and they are written to the card.
        /// </summary>
        public bool WriteCardCISA(string CardData)
        {
            if (!ReadUID())
                return false;
            string buffer = CISAAnswer(CISARequest("CISAGETBUFFERTOWRITE$" + CardData));
            if (buffer == null)
                return false;
            string blocks = CISAAnswer(CISARequest("CISAGETMIFAREBLOCKS$" + buffer + "|" + CurrentUIDCard));
            if (blocks == null)
                return false;
            byte[] data = BIG.Static.BIG.GetByteArrayFromHexString(blocks, CISA_BLOCKS * 16);
            for (int i = 0; i < CISA_BLOCKS; i++)
            {
                byte[] block = new byte[16];
                Array.Copy(data, i * 16, block, 0, Math.Min(16, Math.Max(0, data.Length - i * 16)));
                if (!WriteBlock(CISADataBlock(i), KEY_B, AccessControlCISAKeyB, block))
                    return false;
            }
            return true;
        }

        public bool ReadCardCISA(out string CardData)
        {
            CardData = "";
            if (!ReadUID())
                return false;
            StringBuilder blocks = new StringBuilder();
            for (int i = 0; i < CISA_BLOCKS; i++)
            {
                byte[] block = ReadBlock(CISADataBlock(i), KEY_A, AccessControlCISAKeyA);
                if (block == null)
                    return false;
                blocks.Append(BitConverter.ToString(block).Replace("-", ""));
            }
            string buffer = CISAAnswer(CISARequest("CISAGETBLOCKSFROMMIFARE$" + blocks + "|" + CurrentUIDCard));
            if (buffer == null)
                return false;
            string card = CISAAnswer(CISARequest("CISABUFFER2CARD$" + buffer));
            if (card == null)
                return false;
            CardData = card;
            return true;
        }

        public bool ClearCISACardData(bool FullMemoryErase)
        {
            if (!ReadUID())
                return false;
            int count = FullMemoryErase ? CISA_BLOCKS : 3;
            for (int i = 0; i < count; i++)
            {
                if (!WriteBlock(CISADataBlock(i), KEY_B, AccessControlCISAKeyB, new byte[16]))
                    return false;
            }
            return true;
        }

        public bool ClearCISACardDataSectorTrail(bool FullMemoryErase)
        {
            if (!ReadUID())
                return false;
            int sectors = FullMemoryErase ? CISA_BLOCKS / 3 : 1;
            for (int s = 0; s < sectors; s++)
            {
                byte trailer = (byte)(CISADataBlock(s * 3) + 3);
                if (!WriteBlock(trailer, KEY_B, AccessControlCISAKeyB, Trailer(DefaultMifareKey, DefaultMifareKey)))
                    return false;
            }
            return true;
        }

        private byte CISADataBlock(int Index)
        {
            // Three data blocks in each sector, then its trailer.
            return (byte)(CISA_ACCESS_CONTROL_APPLICATION_DATA_ADDRESS_LSB + (Index / 3) * 4 + Index % 3);
        }

        private string CISARequest(string Request, bool WaitAnswer = true)
        {
            if (cisaPipe == null || !cisaPipe.IsConnected)
            {
                SetError(ErrorTypes.CommunicationError, "CISA daemon not connected");
                return null;
            }
            lock (cisaPipe)
            {
                byte[] outBuffer = Encoding.Unicode.GetBytes(Request);
                cisaPipe.WriteByte((byte)(outBuffer.Length / 256));
                cisaPipe.WriteByte((byte)(outBuffer.Length & 255));
                cisaPipe.Write(outBuffer, 0, outBuffer.Length);
                cisaPipe.Flush();
                if (!WaitAnswer)
                    return "";
                int high = cisaPipe.ReadByte();
                int low = cisaPipe.ReadByte();
                if (high < 0 || low < 0)
                {
                    SetError(ErrorTypes.CommunicationError, "CISA daemon closed the pipe");
                    return null;
                }
                byte[] inBuffer = new byte[high * 256 + low];
                int read = 0;
                while (read < inBuffer.Length)
                {
                    int n = cisaPipe.Read(inBuffer, read, inBuffer.Length - read);
                    if (n <= 0)
                        break;
                    read += n;
                }
                return Encoding.Unicode.GetString(inBuffer, 0, read);
            }
        }

        /// <summary>The daemon answers "error|value"; the value when the error is 0.</summary>
        private string CISAAnswer(string Answer)
        {
            if (Answer == null)
                return null;
            int bar = Answer.IndexOf('|');
            string code = bar < 0 ? Answer : Answer.Substring(0, bar);
            int error;
            if (!int.TryParse(code, out error))
            {
                SetError(ErrorTypes.ResponseErrorType, "CISA daemon answer not valid: " + Answer);
                return null;
            }
            if (error != 0)
            {
                SetError((ErrorTypes)error, "CISA error " + error + ": " + ((CISAError)error));
                return null;
            }
            return bar < 0 ? "" : Answer.Substring(bar + 1);
        }

        #endregion

        #region Card blocks and reports

        private bool ApplicationLayout(CardApplications Application, out byte DataBlock, out byte TrailerBlock, out byte[] KeyA, out byte[] KeyB)
        {
            switch (Application)
            {
                case CardApplications.AccessControl:
                    DataBlock = MELVETO_ACCESS_CONTROL_APPLICATION_DATA_ADDRESS_LSB;
                    TrailerBlock = MELVETO_ACCESS_CONTROL_APPLICATION_TRAILER_ADDRESS_LSB;
                    KeyA = AccessControlKeyA;
                    KeyB = AccessControlKeyB;
                    return true;
                case CardApplications.ElectronicPurse:
                    DataBlock = MELVETO_ELECTRONIC_PURSE_APPLICATION_DATA_ADDRESS_LSB;
                    TrailerBlock = MELVETO_ELECTRONIC_PURSE_APPLICATION_TRAILER_ADDRESS_LSB;
                    KeyA = ElectronicPurseKeyA;
                    KeyB = ElectronicPurseKeyB;
                    return true;
                default:
                    DataBlock = TrailerBlock = 0;
                    KeyA = KeyB = null;
                    return SetError(ErrorTypes.InvalidCardApplication, "Invalid card application " + Application);
            }
        }

        private static byte[] Trailer(byte[] KeyA, byte[] KeyB)
        {
            byte[] trailer = new byte[16];
            Array.Copy(KeyA, 0, trailer, 0, 6);
            Array.Copy(DefaultAccessBits, 0, trailer, 6, 4);
            Array.Copy(KeyB, 0, trailer, 10, 6);
            return trailer;
        }

        private static byte Checksum(byte[] Block)
        {
            byte sum = 0;
            for (int i = 0; i < 15; i++)
                sum ^= Block[i];
            return sum;
        }

        private bool ReadUID()
        {
            byte[] uid = Transact(CMD_GET_UID, 0, 0, new byte[0]);
            CurrentUIDCard = uid == null ? "" : BitConverter.ToString(uid).Replace("-", "");
            return uid != null;
        }

        private byte[] ReadBlock(byte Block, byte KeyKind, byte[] Key)
        {
            return Transact(CMD_READ_BLOCK, Block, KeyKind, Key);
        }

        private bool WriteBlock(byte Block, byte KeyKind, byte[] Key, byte[] Data)
        {
            byte[] payload = new byte[22];
            Array.Copy(Key, 0, payload, 0, 6);
            Array.Copy(Data, 0, payload, 6, 16);
            return Transact(CMD_WRITE_BLOCK, Block, KeyKind, payload) != null;
        }

        /// <summary>
        /// Sends one command report and reads its answer; the answer's payload, or null with
        /// LastError set.
        /// </summary>
        private byte[] Transact(byte Command, byte Block, byte KeyKind, byte[] Payload, byte[] Key = null, bool Quiet = false)
        {
            lock (deviceLock)
            {
                if (device == null)
                {
                    SetError(ErrorTypes.CardProgrammerNotAssigned, "Card programmer not open");
                    return null;
                }
                if (Payload.Length > MAX_PAYLOAD)
                {
                    SetError(ErrorTypes.ProcedureException, "Payload too long");
                    return null;
                }
                byte[] key = Key ?? AESFlashKey;
                try
                {
                    HidReport report = new HidReport(REPORT_SIZE);
                    report.Data[0] = Command;
                    report.Data[1] = (byte)Payload.Length;
                    report.Data[2] = Block;
                    report.Data[3] = KeyKind;
                    Array.Copy(Payload, 0, report.Data, 4, Payload.Length);
                    if (!device.WriteReport(report, COMMAND_TIMEOUT, key))
                    {
                        SetError(ErrorTypes.WriteReportFails, "Write to the card programmer failed");
                        return null;
                    }
                    HidReport answer = device.ReadReport(COMMAND_TIMEOUT, key);
                    byte code = answer.Data[0];
                    int length = Math.Min((int)answer.Data[1], MAX_PAYLOAD);
                    if (code != (byte)ErrorTypes.ResponseACK)
                    {
                        ErrorTypes error = answer.Data[3] != 0 ? (ErrorTypes)answer.Data[3] : (ErrorTypes)code;
                        if (Quiet)
                            LastError = error;
                        else
                            SetError(error, "Card programmer answered " + (ErrorTypes)code + " (" + error + ")");
                        return null;
                    }
                    byte[] result = new byte[length];
                    Array.Copy(answer.Data, 4, result, 0, length);
                    ClearError();
                    return result;
                }
                catch (TimeoutException)
                {
                    SetError(ErrorTypes.CommandTimeoutExpired, "The card programmer did not answer");
                    return null;
                }
                catch (Exception ex)
                {
                    SetError(ErrorTypes.ProcedureException, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// While the programmer is open, looks for a card every second and reports each new one
        /// with its access-control data; notices the programmer being unplugged.
        /// </summary>
        private void StartCardPolling()
        {
            if (polling)
                return;
            polling = true;
            cardPollingThread = new Thread(() =>
            {
                string lastUID = "";
                while (polling)
                {
                    Thread.Sleep(1000);
                    if (!IsOpen())
                    {
                        if (device != null)
                        {
                            lock (deviceLock)
                                device = null;
                            DeviceRemoved?.Invoke(this, EventArgs.Empty);
                        }
                        polling = false;
                        break;
                    }
                    if (!Monitor.TryEnter(deviceLock))
                        continue;
                    try
                    {
                        byte[] uid = Transact(CMD_GET_UID, 0, 0, new byte[0], null, true);
                        string current = uid == null ? "" : BitConverter.ToString(uid).Replace("-", "");
                        if (current != "" && current != lastUID)
                        {
                            CurrentUIDCard = current;
                            int plant, password;
                            byte type;
                            DateTime expiration;
                            bool notInitialized;
                            if (ReadCard(out plant, out password, out type, out expiration, out notInitialized, true))
                                CardOnProgrammer?.Invoke(this, new CardEventArgs { CardPlantID = plant, CardPassword = password, CardType = type, CardExpiration = expiration });
                        }
                        lastUID = current;
                    }
                    finally
                    {
                        Monitor.Exit(deviceLock);
                    }
                }
            });
            cardPollingThread.IsBackground = true;
            cardPollingThread.Start();
        }

        private void ClearError()
        {
            LastError = ErrorTypes.NoError;
            LastErrorDescription = "";
        }

        private bool SetError(ErrorTypes Error, string Description)
        {
            LastError = Error;
            LastErrorDescription = Description;
            logger?.Log(99, "CardProgrammerDevice: " + Description);
            CommandError?.Invoke(this, new ErrorEventArgs { ErrorCode = Error });
            return false;
        }

        #endregion
    }
}
