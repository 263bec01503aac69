/*
 * Runs a text-command server on a named pipe that passes card-encoding requests to the native CISA
 * encoder functions and returns their results as text. The constructor reads a log folder from the
 * registry, creates the logger and starts ReadRequest on its own thread. ReadRequest handles one
 * request per loop pass, parses its '$' and '|' separated fields and calls one of the CISA*
 * wrappers. Each wrapper first checks that the encoder answers by reading its clock, then calls a
 * native function on pinned byte buffers. Replies are "code|payload" with binary data as hex; the
 * pipe and ss fields are shared by the loop and WriteErrorIfConnected.
 */
using System;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using BIG.Shared.Classes;

namespace CISADeamon
{
    /// <summary>
    /// The caller builds the pipe and the constructor starts serving at once, so there is no
    /// separate start call; STOP is reported back through StoppingRequest.
    /// </summary>
    class BIGCISADeamon
    {
        /// <summary>
        /// Stays null if the constructor fails before creating it, and Log then drops every
        /// message.
        /// </summary>
        Logger logger;

        /// <summary>
        /// Replaced for every request, over the same pipe; WriteErrorIfConnected also uses it to
        /// send exception text back to the client.
        /// </summary>
        StreamString ss;
        /// <summary>
        /// Owned by the caller, which closes it when STOP arrives; after a dropped client the loop
        /// disconnects it and waits on it for a new client.
        /// </summary>
        NamedPipeServerStream pipe;

        /// <summary>
        /// Raised on the listener thread when STOP arrives, before the loop ends, so handlers run
        /// while the pipe is still open.
        /// </summary>
        public event OnStoppingRequestReceived StoppingRequest;
        
        /// <summary>
        /// Every message is written at level 99 with a timestamp down to the millisecond in front
        /// of it.
        /// </summary>
        void Log(string Msg)
        {
            if (logger != null)
                logger.Log(99, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " - " + Msg);
        }

        /// <summary>
        /// Returns the value Item of Key under the local machine hive as a string, or Default when
        /// the key or value is missing. With CreateNotFound set, a missing key or value is created
        /// holding Default and the stored value is read back. Any exception, such as lacking write
        /// rights, also gives Default.
        /// </summary>
        string GetKeyFromReg(string Key, string Item, string Default, bool CreateNotFound, string RootKey)
        {
            string Result = Default;
            Microsoft.Win32.RegistryKey rKey = null;

            try
            {
                Microsoft.Win32.RegistryKey root;
                if (RootKey == "HKEY_LOCAL_MACHINE")
                    root = Microsoft.Win32.Registry.LocalMachine;
                else
                    root = Microsoft.Win32.Registry.LocalMachine;

                rKey = root;

                // Opened read-only first, so a lookup of a value that exists needs no write
                // access.
                rKey = rKey.OpenSubKey(Key, false);
                if (rKey != null)
                {
                    if (rKey.GetValue(Item) != null)
                    {
                        Result = rKey.GetValue(Item).ToString();
                    }
                    else
                    {
                        if (rKey.GetValue(Item) == null)
                        {
                            if (CreateNotFound)
                            {
                                // The read-only handle is closed and the key reopened writable to
                                // store the default; the returned text is read back from the
                                // registry, not taken from Default.
                                rKey.Close();
                                rKey = root.OpenSubKey(Key, true);
                                rKey.SetValue(Item, Default);
                                Result = rKey.GetValue(Item).ToString();
                            }
                        }
                        else
                            Result = Default;
                    }
                }
                else
                {
                    if (CreateNotFound)
                    {
                        // A missing key is created first and then reopened writable, because the
                        // value is set through the reopened handle.
                        root.CreateSubKey(Key);
                        rKey = root;
                        rKey = rKey.OpenSubKey(Key, true);
                        rKey.SetValue(Item, Default);
                        Result = rKey.GetValue(Item).ToString();
                    }
                    else
                        Result = Default;
                }
            }
            catch (Exception)
            {
                // Any failure, for example no right to create keys under the local machine hive,
                // leaves the caller with Default.
                Result = Default;
            }
            finally
            {
                // Closes whichever handle rKey ends up holding, on success and on failure alike.
                if (rKey !=  null)
                    rKey.Close();
            }

            return Result;
        }

        /// <summary>
        /// Reads the encoder clock and turns it into a DateTime. Every CISA* wrapper calls it first
        /// as a check that the encoder answers, and a false result there becomes
        /// EncoderDoNotResponse (-99). It returns false and leaves MinValue on a non-zero return
        /// code or on any exception.
        /// </summary>
        bool ReadDateTime(out DateTime EncoderTimestamp)
        {
            bool Result = false;
            EncoderTimestamp = DateTime.MinValue;
            try
            {
                CSDATE CISADate;
                CSTIME CISATime;
                byte CISASeconds;
                // A return code of 0 means success; any other value is logged together with
                // CSELoadErrNo.
                short rc = CISA.CSEReadDateTime(out CISADate, out CISATime, out CISASeconds);
                if (rc != 0)
                {
                    Log("ReadDateTime - CSEReadDateTime return: " + rc.ToString() + " | CISA.CSELoadErrNo(): " + CISA.CSELoadErrNo().ToString());
                }
                else
                {
                    // The encoder stores the year as an offset from 1988, so a year byte of 36
                    // gives 2024. A month or day of 0 makes the constructor throw, which the catch
                    // below turns into false.
                    EncoderTimestamp = new DateTime(1988 + CISADate.year, CISADate.month, CISADate.day, CISATime.hours, CISATime.minutes, CISASeconds);
                    Log("ReadDateTime - CSEReadDateTime OK: " + EncoderTimestamp.ToString("dd/MM/yyyy HH:mm:ss"));
                    Result = true;
                }
            }
            catch (Exception e)
            {
                Result = false;
                Log("ReadDateTime - Exception: " + e.Message);
            }

            return Result;
        }

        /// <summary>
        /// Any exception is only logged, so the object can exist without a running listener thread.
        /// </summary>
        public BIGCISADeamon(ref NamedPipeServerStream pipeServer)
        {
            try
            {
                // Makes relative paths resolve against the executable's folder, whatever folder
                // the process was started from.
                System.IO.Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                // Falls back to the temp folder, and on first use writes that fallback into the
                // registry so later runs read it back.
                string LogFolder = GetKeyFromReg(@"Software\Melveto\WCS", "LogFullPath", System.IO.Path.GetTempPath(), true, "HKEY_LOCAL_MACHINE");
                logger = new Logger(LogFolder, "CISADeamon", 0, 15);
                logger.WriteLogHeader("CISADeamon started!");
                pipe = pipeServer;
                
                // A new Thread is a foreground thread by default, so the process keeps running
                // after Main returns until ReadRequest ends.
                Thread ListenningThread = new Thread(ReadRequest);
                ListenningThread.Priority = ThreadPriority.Highest;
                ListenningThread.Start();
            }
            catch (Exception e)
            {
                Log("BIGCISADeamon - Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Serves one client at a time on the single pipe. Each pass reads one request, writes
        /// exactly one reply (STOP gets none) and sleeps. Requests are either plain words (STOP,
        /// HELLO, GETDATETIME) or "NAME$fields" with '|' between fields. The loop ends only on STOP
        /// or when an exception escapes the inner catch.
        /// </summary>
        void ReadRequest()
        {
            try
            {
                String request = "";
                bool TerminateApp = false;

                // Blocks until the first client connects; nothing is read before that.
                pipe.WaitForConnection();

                while (!TerminateApp)
                {
                    try
                    {
                        try
                        {
                            ss = new StreamString(pipe);
                            request = ss.ReadString();
                            // GETDATETIME is the one request that is not logged when it arrives;
                            // its result is still logged inside ReadDateTime.
                            if (request != "GETDATETIME")
                                Log("ReadRequest - received command " + request);

                            if (request == "STOP")
                            {
                                // Handlers run synchronously on this thread; the Program handler
                                // closes the pipe, and the loop then ends after the sleep in
                                // finally.
                                if (StoppingRequest != null)
                                    StoppingRequest?.Invoke();

                                TerminateApp = true;
                            }
                            else if (request == "HELLO")
                                ss.WriteString("HELLO");
                            else if (request == "GETDATETIME")
                            {
                                // Reply is "0|yyyy-MM-dd HH:mm:ss" when the encoder clock is read,
                                // otherwise just "-99" with no separator.
                                DateTime EncoderDateTime;
                                if (ReadDateTime(out EncoderDateTime) == false)
                                    ss.WriteString(((int)CISAError.EncoderDoNotResponse).ToString());
                                else
                                    ss.WriteString(((int)CISAError.NoError).ToString() + "|" + EncoderDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                            else
                            {
                                // A request without '$' yields a single element, so it falls to
                                // the unknown-command reply below, except for the four command
                                // names, where split[1] throws and the inner catch replies with
                                // the exception text. Command names are matched
                                // case-insensitively, unlike STOP, HELLO and GETDATETIME.
                                string[] split = request.Split('$');
                                if (split[0].ToUpper() == "CISAGETBUFFERTOWRITE")
                                {
                                    string[] pars = split[1].Split('|');
                                    // The 11 fields are card type, start and end as "dd-MM-yyyy
                                    // HH:mm", rooms or zone, category, customer name, privacy,
                                    // office and history flags, copy count and time slots.
                                    if (pars.Length == 11)
                                    {
                                        int TypeCard = Convert.ToInt32(pars[0]);
                                        string[] StartDate1 = pars[1].Split(' ');
                                        string[] StartDate2 = StartDate1[0].Split('-');
                                        string[] StartDate3 = StartDate1[1].Split(':');
                                        // Parts are used in reverse order: index 2 is the year and
                                        // index 0 the day, and seconds are always 0. A badly
                                        // formed date throws and the inner catch replies with the
                                        // exception text.
                                        DateTime StartValidityDate = new DateTime(Convert.ToInt32(StartDate2[2]), Convert.ToInt32(StartDate2[1]), Convert.ToInt32(StartDate2[0]), Convert.ToInt32(StartDate3[0]), Convert.ToInt32(StartDate3[1]), 0);
                                        string[] EndDate1 = pars[2].Split(' ');
                                        string[] EndDate2 = EndDate1[0].Split('-');
                                        string[] EndDate3 = EndDate1[1].Split(':');
                                        DateTime EndValidityDate = new DateTime(Convert.ToInt32(EndDate2[2]), Convert.ToInt32(EndDate2[1]), Convert.ToInt32(EndDate2[0]), Convert.ToInt32(EndDate3[0]), Convert.ToInt32(EndDate3[1]), 0);
                                        string RoomsOrZone = pars[3];
                                        string Category = pars[4];
                                        string CustomerName = pars[5];
                                        // Only the exact text "1" sets a flag; any other value,
                                        // including "true", clears it.
                                        bool PrivacyFlag = pars[6] == "1"? true : false;
                                        bool OfficeFlag = pars[7] == "1" ? true : false;
                                        bool HistoryFlag = pars[8] == "1" ? true : false;
                                        int Copy = Convert.ToInt32(pars[9]);
                                        string TimeSlots = pars[10];

                                        Log("ReadRequest - calling CISAGetBufferToWrite...");
                                        Log("ReadRequest - calling CISAGetBufferToWrite StartValidityDate = " + StartValidityDate.ToString());
                                        Log("ReadRequest - calling CISAGetBufferToWrite EndValidityDate = " + EndValidityDate.ToString());

                                        byte[] bcwData;
                                        int piErrorValue;
                                        // The bool result is ignored: piErrorValue alone reports
                                        // the outcome, and the buffer is always 221 bytes, so a
                                        // reply carries 442 hex characters even on failure.
                                        CISAGetBufferToWrite(TypeCard, StartValidityDate, EndValidityDate, RoomsOrZone, Category, CustomerName, PrivacyFlag, OfficeFlag, HistoryFlag, Copy, TimeSlots, out bcwData, out piErrorValue);
                                        string BufferToCSEWrite = ByteArrayToString(bcwData);

                                        Log("ReadRequest - CISAGetBufferToWrite response: " + BufferToCSEWrite);
                                        ss.WriteString(piErrorValue.ToString() + "|" + BufferToCSEWrite);
                                    }
                                    else
                                    {
                                        Log("ReadRequest - Wrong argument '" + split[1] + "'");
                                        // The reply to a wrong field count is just "19|", with no
                                        // payload after the separator.
                                        ss.WriteString(((int)CISAError.BadArgument).ToString() + "|");
                                    }
                                }
                                else if (split[0].ToUpper() == "CISABUFFER2CARD")
                                {
                                    // Hex text of a buffer made by CISAGETBUFFERTOWRITE; an odd
                                    // length makes StrToByteArray throw.
                                    string BWAValue = split[1];
                                    int TypeCard = 0;
                                    DateTime StartValidityDate = DateTime.MinValue;
                                    DateTime EndValidityDate = DateTime.MinValue;
                                    string RoomsOrZone = "";
                                    string Category = "";
                                    string CustomerName = "";
                                    bool FlagOffice = false;
                                    bool FlagPrivacy = false;
                                    bool FlagHistory = false;
                                    int Copy = 1;

                                    Log("ReadRequest - calling CISABuffer2Card...");

                                    int ErrorValue;
                                    // On failure the out values keep their defaults, so the reply
                                    // still has every field.
                                    CISABuffer2Card(StrToByteArray(BWAValue), out TypeCard, out StartValidityDate, out EndValidityDate, out RoomsOrZone, out Category, out CustomerName, 
                                        out FlagPrivacy, out FlagOffice, out FlagHistory, out Copy, out ErrorValue);

                                    // Fields are joined with '_' after "code|"; hour and minute
                                    // are not zero-padded, so 9:05 is sent as "9:5". On failure
                                    // the dates come from MinValue and read "01-01-0001 0:0". The
                                    // flags are sent as "True" or "False".
                                    string ToSend = ErrorValue.ToString() + "|" + TypeCard.ToString() + "_" + GetDateWelbeRiaFormat(StartValidityDate) + " " + StartValidityDate.Hour.ToString() + ":" + StartValidityDate.Minute.ToString() 
                                                            + "_" + GetDateWelbeRiaFormat(EndValidityDate) + " " + EndValidityDate.Hour.ToString() + ":" + EndValidityDate.Minute.ToString()
                                                            + "_" + RoomsOrZone + "_" + Category + "_" + CustomerName + "_" + FlagPrivacy.ToString() + "_" + FlagOffice.ToString() + "_" + FlagHistory.ToString() + "_" + Copy.ToString();

                                    Log("ReadRequest - CISABuffer2Card response: " + ToSend);

                                    ss.WriteString(ToSend);
                                    Log("__________________________ RESPONSE SENDED");
                                }
                                else if (split[0].ToUpper() == "CISAGETMIFAREBLOCKS")
                                {
                                    string[] pars = split[1].Split('|');
                                    // Expects the hex of a card buffer of at least 221 bytes and
                                    // the hex card UID of at least 4 bytes.
                                    if (pars.Length == 2)
                                    {
                                        byte[] BufferToWrite = StrToByteArray(pars[0]);
                                        byte[] fReadedUID = StrToByteArray(pars[1]);

                                        Log("ReadRequest - calling CISAGetMifareBlocks...");

                                        byte[] OutBufferToWrite;
                                        int piErrorValue;
                                        CISAGetMifareBlocks(ref BufferToWrite, fReadedUID, out OutBufferToWrite, out piErrorValue);
                                        // The encoded block layout is 240 bytes, so a reply holds
                                        // 480 hex characters after "code|".
                                        string ToSend = piErrorValue.ToString() + "|" + ByteArrayToString(OutBufferToWrite);

                                        Log("ReadRequest - CISAGetBufferToWrite response: " + ToSend);
                                        ss.WriteString(ToSend);
                                    }
                                    else
                                    {
                                        Log("ReadRequest - Wrong argument '" + split[1] + "'");
                                        ss.WriteString(((int)CISAError.BadArgument).ToString() + "|");
                                    }
                                }
                                else if (split[0].ToUpper() == "CISAGETBLOCKSFROMMIFARE")
                                {
                                    string[] pars = split[1].Split('|');
                                    // Expects the hex of the 240-byte block layout made by
                                    // CISAGETMIFAREBLOCKS and the hex card UID.
                                    if (pars.Length == 2)
                                    {
                                        byte[] BufferToRead = StrToByteArray(pars[0]);
                                        byte[] fReadedUID = StrToByteArray(pars[1]);

                                        Log("ReadRequest - calling CISAGetBlocksFromMifare...");
                                        byte[] OutBufferToRead;
                                        int piErrorValue;
                                        CISAGetBlocksFromMifare(ref BufferToRead, fReadedUID, out OutBufferToRead, out piErrorValue);
                                        string ToSend = piErrorValue.ToString() + "|" + ByteArrayToString(OutBufferToRead);

                                        Log("ReadRequest - CISAGetBlocksFromMifare response: " + ToSend);
                                        ss.WriteString(ToSend);
                                    }
                                    else
                                    {
                                        Log("ReadRequest - Wrong argument '" + split[1] + "'");
                                        ss.WriteString(((int)CISAError.BadArgument).ToString() + "|");
                                    }
                                }
                                else
                                {
                                    // Any other name gets "22|", the IllegalCallFromClientPC code.
                                    ss.WriteString(((int)CISAError.IllegalCallFromClientPC).ToString() + "|");
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Logs the exception and, if the client is still there, sends "22|"
                            // plus the exception text, so a bad request does not end the loop.
                            Log("ReadRequest inside WHILE - Exception: " + e.Message);
                            WriteErrorIfConnected(e);
                            // When the client has gone, the pipe is reset and the loop blocks for
                            // a new client; while it is still connected, the next pass reads from
                            // the same client.
                            if (!pipe.IsConnected)
                            {
                                pipe.Disconnect();
                                pipe.WaitForConnection();
                            }
                        }
                    }
                    finally
                    {
                        // Runs after every pass, including errors and STOP, so each request takes
                        // at least 500 ms and the loop handles at most two per second.
                        Thread.Sleep(500);
                    }
                }
            }
            catch (Exception e)
            {
                // Reached only when WaitForConnection or Disconnect throws; the listener thread
                // then ends and no further requests are served.
                Log("ReadRequest - Exception: " + e.Message);
                WriteErrorIfConnected(e);
            }
        }

        // Sends the exception text to the client if it is still connected. A failure to send is
        // ignored.
        void WriteErrorIfConnected(Exception e)
        {
            try
            {
                // ss stays null until the loop creates it for the first request, so a failure
                // while waiting for the first client sends nothing.
                if (ss != null && pipe.IsConnected)
                    ss.WriteString(((int)CISAError.IllegalCallFromClientPC).ToString() + "|" + e.Message);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns hex text into bytes two characters at a time: "0A1F" gives {0x0A, 0x1F}. Upper and
        /// lower case are both accepted; an odd length makes the final Substring throw and a
        /// non-hex pair makes Convert.ToByte throw.
        /// </summary>
        byte[] StrToByteArray(string hex)
        {
            int NumberChars = hex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);

            return bytes;
        }

        /// <summary>
        /// Upper-case hex with no separators: {0x0A, 0x1F} gives "0A1F"; an empty array gives an
        /// empty string.
        /// </summary>
        string ByteArrayToString(byte[] ba)
        {
            return BitConverter.ToString(ba).Replace("-", "");
        }

        /// <summary>
        /// Two-digit day and month and four-digit year joined by '-', the same day-first order that
        /// CISAGETBUFFERTOWRITE parses; on an exception it returns an empty string.
        /// </summary>
        string GetDateWelbeRiaFormat(DateTime Date)
        {
            string ToRet = "";
            try
            {
                string sepa = "-";
                ToRet = string.Format("{0:00}", Date.Day) + sepa + string.Format("{0:00}", Date.Month) + sepa + string.Format("{0:0000}", Date.Year);
            }
            catch (Exception e)
            {
                Log("GetDateWelbeRiaFormat - Exception: " + e.Message);
                ToRet = "";
            }
            return ToRet;
        }

        /// <summary>
        /// Builds the 221-byte buffer for a new card or a copy. With Copy equal to 1 it fills a
        /// CARD from the arguments and calls CSECard2Buffer; otherwise it passes only the first
        /// room to CSECopy2Buffer. ErrorValue is -99 when the encoder does not answer, 99 when the
        /// native call fails and 19 on any exception.
        /// </summary>
        bool CISAGetBufferToWrite(int TypeCard, DateTime StartValidityDate, DateTime EndValidityDate, string RoomsOrZone, string Category, string CustomerName,
           bool FlagPrivacy, bool FlagOffice, bool FlagHistory, int Copy, string TimeSlots, out byte[] BufferToWrite, out int ErrorValue)
        {
            // Allocated before the try, so the caller always gets a 221-byte buffer, even on
            // failure.
            BufferToWrite = new byte[221];
            ErrorValue = 0;
            try
            {
                DateTime CISAEncoderDateTime;
                if (ReadDateTime(out CISAEncoderDateTime) == false)
                {
                    ErrorValue = (int)CISAError.EncoderDoNotResponse;
                    return false;
                }

                // Byte 0 serves as a step counter until a native call writes the buffer, so when
                // an exception is thrown the returned hex shows in its first byte the last step
                // reached.
                BufferToWrite[0] = 1;

                byte[] fRooms = new byte[6];
                byte[] fRooms_2ndDoor = new byte[6];
                byte[] fRooms_3thDoor = new byte[6];
                byte[] fRooms_4thDoor = new byte[6];
                byte[] fCategory = new byte[6];
                short rc = 0;

                // Type 0 takes up to four door names separated by '_', each padded with spaces to
                // six characters: "12_13" fills the first two and leaves the others zero. Type 1
                // uses the whole text as one room; any other type leaves all four zeroed.
                if (TypeCard == 0)
                {
                    string[] tmpRooms = RoomsOrZone.Split('_');
                    if (tmpRooms.Length > 0)
                        fRooms = Encoding.ASCII.GetBytes(tmpRooms[0].PadRight(6));
                    if (tmpRooms.Length > 1)
                        fRooms_2ndDoor = Encoding.ASCII.GetBytes(tmpRooms[1].PadRight(6));
                    if (tmpRooms.Length > 2)
                        fRooms_3thDoor = Encoding.ASCII.GetBytes(tmpRooms[2].PadRight(6));
                    if (tmpRooms.Length > 3)
                        fRooms_4thDoor = Encoding.ASCII.GetBytes(tmpRooms[3].PadRight(6));

                }
                else if (TypeCard == 1)
                    fRooms = Encoding.ASCII.GetBytes(RoomsOrZone.PadRight(6));
                else
                {
                }

                BufferToWrite[0] = 2;
                // Only a copy count of exactly 1 builds a full card; every other value, including
                // 0, takes the copy path below.
                if (Copy == 1)
                {
                    // An empty category leaves six zero bytes rather than six spaces.
                    if (Category != "")
                        fCategory = Encoding.ASCII.GetBytes(Category.PadRight(6));

                    BufferToWrite[0] = 3;

                    CARD Card = new CARD();
                    // A card type outside 0-255 makes Convert.ToByte throw, which ends in
                    // BadArgument.
                    Card.cardtype = Convert.ToByte(TypeCard);

                    byte[] fCustomerName = Encoding.ASCII.GetBytes(CustomerName);
                    // accessid is marshaled as exactly 16 bytes, so the name is cut or zero-padded
                    // to that size: "Guest" becomes 5 letters and 11 zero bytes.
                    Array.Resize<byte>(ref fCustomerName, 16);
                    BufferToWrite[0] = 4;
                    Card.accessid = fCustomerName;

                    BufferToWrite[0] = 5;
                    CSDATE fStartDate = new CSDATE();
                    fStartDate.day = Convert.ToByte(StartValidityDate.Day);
                    fStartDate.month = Convert.ToByte(StartValidityDate.Month);
                    // Stored as an offset from 1988, so only years 1988 to 2243 fit in a byte;
                    // others throw and end in BadArgument.
                    fStartDate.year = Convert.ToByte(StartValidityDate.Year - 1988);

                    BufferToWrite[0] = 6;
                    CSTIME fStartTime = new CSTIME();
                    fStartTime.hours = Convert.ToByte(StartValidityDate.Hour);
                    fStartTime.minutes = Convert.ToByte(StartValidityDate.Minute);

                    BufferToWrite[0] = 7;
                    CSDATE fEndDate = new CSDATE();
                    fEndDate.day = Convert.ToByte(EndValidityDate.Day);
                    fEndDate.month = Convert.ToByte(EndValidityDate.Month);
                    fEndDate.year = Convert.ToByte(EndValidityDate.Year - 1988);

                    BufferToWrite[0] = 8;
                    CSTIME fEndTime = new CSTIME();
                    fEndTime.hours = Convert.ToByte(EndValidityDate.Hour);
                    fEndTime.minutes = Convert.ToByte(EndValidityDate.Minute);

                    BufferToWrite[0] = 9;
                    // The same start and end values go into both cardinfo and accesstime;
                    // CISABuffer2Card reads them back from accesstime.
                    Card.cardinfo = new CARDINFO();
                    Card.cardinfo.dateStartValid = fStartDate;
                    Card.cardinfo.dateEndValid = fEndDate;
                    Card.cardinfo.timeStartValid = fStartTime;
                    Card.cardinfo.timeEndValid = fEndTime;
                    BufferToWrite[0] = 10;
                    Card.accesstime = new ACCESSTIME();
                    Card.accesstime.dateStart = fStartDate;
                    Card.accesstime.dateEnd = fEndDate;
                    Card.accesstime.timeStart = fStartTime;
                    Card.accesstime.timeEnd = fEndTime;

                    BufferToWrite[0] = 11;
                    // Slots are separated by "**", and each has the form
                    // "days%HH:mm%HH:mm%HH:mm%HH:mm" (days, then the start and end of two
                    // periods).
                    string[] Slots = TimeSlots.Split(new string[] { "**" }, StringSplitOptions.None);
                    Card.accesstime.timeshift = new TIMESHIFT[4];
                    for (int x = 0; x < Slots.Length; x++)
                    {
                        // Empty slots and slots without '%' leave that TIMESHIFT all zero, and
                        // slots after the fourth are skipped because the array holds four.
                        if (Slots[x] != "" && Slots[x].Contains("%") && x < 4)
                        {
                            string[] slot = Slots[x].Split('%');
                            // The day field is read as a binary string: "1111100" gives 124, and
                            // anything over 255 makes Convert.ToByte throw.
                            Card.accesstime.timeshift[x].days = Convert.ToByte(Convert.ToInt32(slot[0], 2));
                            Log("CISAGetBufferToWrite - TimeShift Days value: " + Card.accesstime.timeshift[x].days.ToString());
                            // Times become counts of quarter hours, rounded down: "08:45" gives
                            // 8*4 + 45/15 = 35, and "08:50" also gives 35.
                            Card.accesstime.timeshift[x].start1 = Convert.ToByte(Convert.ToInt32(slot[1].Split(':')[0]) * 4 + Convert.ToInt32(slot[1].Split(':')[1]) / 15);
                            Card.accesstime.timeshift[x].end1 = Convert.ToByte(Convert.ToInt32(slot[2].Split(':')[0]) * 4 + Convert.ToInt32(slot[2].Split(':')[1]) / 15);
                            Card.accesstime.timeshift[x].start2 = Convert.ToByte(Convert.ToInt32(slot[3].Split(':')[0]) * 4 + Convert.ToInt32(slot[3].Split(':')[1]) / 15);
                            Card.accesstime.timeshift[x].end2 = Convert.ToByte(Convert.ToInt32(slot[4].Split(':')[0]) * 4 + Convert.ToInt32(slot[4].Split(':')[1]) / 15);
                        }
                    }

                    BufferToWrite[0] = 12;
                    if (FlagPrivacy)
                        Card.fOvrPrivacy = 0xFF;
                    else
                        Card.fOvrPrivacy = 0x00;

                    BufferToWrite[0] = 13;
                    // For card type 0 fOffice is never set and keeps its default of 0.
                    if (TypeCard != 0)
                    {
                        if (FlagOffice)
                            Card.fOffice = 0xFF;
                        else
                            Card.fOffice = 0x00;
                    }
                    BufferToWrite[0] = 14;
                    if (FlagHistory)
                        Card.fCardHistory = 0xFF;
                    else
                        Card.fCardHistory = 0x00;

                    BufferToWrite[0] = 15;
                    // ncopy and icopy both take the copy count, which is always 1 on this path.
                    Card.cardinfo.ncopy = Convert.ToByte(Copy);
                    Card.cardinfo.icopy = Convert.ToByte(Copy);
                    Card.credits = 0;
                    BufferToWrite[0] = 16;
                    Card.nhoursvalid = 0x00;

                    BufferToWrite[0] = 17;
                    Log("CISAGetBufferToWrite - calling CSECard2Buffer...");
                    unsafe
                    {
                        // Pins every array so the native function gets stable pointers; the pins
                        // last only inside this block.
                        fixed (byte* pRooms = fRooms, pRooms2 = fRooms_2ndDoor, pRooms3 = fRooms_3thDoor, pRooms4 = fRooms_4thDoor, pCategory = fCategory, pBuffer = BufferToWrite)
                        {
                            rc = CISA.CSECard2Buffer(ref Card, pRooms, pRooms2, pRooms3, pRooms4, pCategory, pBuffer);
                        }
                    }

                    if (rc != 0)
                    {
                        Log("CISAGetBufferToWrite - CSECard2Buffer return: " + rc.ToString() + " | CISA.CSELoadErrNo(): " + CISA.CSELoadErrNo().ToString());
                        // 99 is the GenericException value of CISAError; the native detail is only
                        // logged.
                        ErrorValue = 99;
                        return false;
                    }
                    else
                        Log("CISAGetBufferToWrite - CSECard2Buffer ended");
                }
                else
                {
                    Log("CISAGetBufferToWrite - calling CSECopy2Buffer...");
                    unsafe
                    {
                        // The copy path passes only the first room buffer; the other door and
                        // category buffers are not used.
                        fixed (byte* pRooms = fRooms, pBuffer = BufferToWrite)
                        {
                            rc = CISA.CSECopy2Buffer(pRooms, pBuffer);
                        }
                    }

                    if (rc != 0)
                    {
                        Log("CISAGetBufferToWrite - CSECopy2Buffer return: " + rc.ToString() + " | CISA.CSELoadErrNo(): " + CISA.CSELoadErrNo().ToString());
                        ErrorValue = 99;
                        return false;
                    }
                    else
                        Log("CISAGetBufferToWrite - CSECopy2Buffer ended");
                }

                if (rc != 0)
                {
                    BufferToWrite[0] = 19;
                    ErrorValue = CISA.CSELoadErrNo();
                    return false;
                }
                else
                    return true;
            }
            catch (Exception e)
            {
                Log("CISAGetBufferToWrite - Exception: " + e.Message);
                ErrorValue = (int)CISAError.BadArgument;
                return false;
            }
        }

        /// <summary>
        /// Shortens the array to end at its last non-zero byte: {1,2,0,0} gives {1,2}, and an
        /// all-zero array gives an empty array because the index found is -1.
        /// </summary>
        byte[] TrimEnd(byte[] array)
        {
            int lastIndex = Array.FindLastIndex(array, b => b != 0);

            Array.Resize(ref array, lastIndex + 1);

            return array;
        }

        /// <summary>
        /// Decodes a card buffer with CSEBuffer2Card and maps the filled CARD and room buffers to
        /// plain values. Every out value is given a default first, so on any failure the caller
        /// still gets MinValue dates, empty strings, false flags and a copy count of 1, with
        /// ErrorValue -99, the native error number or 19.
        /// </summary>
        bool CISABuffer2Card(byte[] BufferToWrite, out int TypeCard, out DateTime StartValidityDate, out DateTime EndValidityDate, out string RoomsOrZone, out string Category, out string CustomerName, out bool FlagPrivacy, 
            out bool FlagOffice, out bool FlagHistory, out int Copy, out int ErrorValue)
        {
            ErrorValue = 0;
            TypeCard = 0;
            StartValidityDate = DateTime.MinValue;
            EndValidityDate = DateTime.MinValue;
            RoomsOrZone = "";
            Category = "";
            CustomerName = "";
            FlagHistory = false;
            FlagPrivacy = false;
            FlagOffice = false;
            Copy = 1;

            try
            {
                DateTime CISAEncoderDateTime;
                if (ReadDateTime(out CISAEncoderDateTime) == false)
                {
                    ErrorValue = (int)CISAError.EncoderDoNotResponse;
                    return false;
                }

                // The native call reads from the buffer through a raw pointer, so anything shorter
                // than 221 bytes is rejected before it.
                if (BufferToWrite == null || BufferToWrite.Length < 221)
                {
                    Log("CISABuffer2Card - buffer length not valid");
                    ErrorValue = (int)CISAError.BadArgument;
                    return false;
                }

                // The nested structures are created before the call that fills tmpCard through
                // ref.
                CARD tmpCard = new CARD();
                tmpCard.accesstime.dateEnd = new CSDATE();
                tmpCard.accesstime.dateStart = new CSDATE();
                tmpCard.accesstime.timeEnd = new CSTIME();
                tmpCard.accesstime.timeStart = new CSTIME();
                tmpCard.cardinfo = new CARDINFO();

                // One-byte output slot for the last native argument.
                byte[] fOpFlag = new byte[1];

                short rc = 0;

                byte[] fRooms = new byte[6];
                byte[] fRooms_2ndDoor = new byte[6];
                byte[] fRooms_3thDoor = new byte[6];
                byte[] fRooms_4thDoor = new byte[6];
                byte[] fCategory = new byte[6];

                Log("CISABuffer2Card - calling CSEBuffer2Card...");
                unsafe
                {
                    fixed (byte* pRooms = fRooms, pRooms2 = fRooms_2ndDoor, pRooms3 = fRooms_3thDoor, pRooms4 = fRooms_4thDoor, pCategory = fCategory, pBuffer = BufferToWrite, pOpFlag = fOpFlag)
                    {
                        rc = CISA.CSEBuffer2Card(pBuffer, pRooms, pRooms2, pRooms3, pRooms4, pCategory, ref tmpCard, pOpFlag);
                    }
                }
                Log("CISABuffer2Card - CSEBuffer2Card ended");

                if (rc != 0)
                {
                    ErrorValue = CISA.CSELoadErrNo();
                    Log("CISABuffer2Card - CSEBuffer2Card return: " + rc.ToString() + " | CISA.CSELoadErrNo(): " + CISA.CSELoadErrNo().ToString());
                    return false;
                }
                TypeCard = tmpCard.cardtype;
                // Dates come from accesstime, not cardinfo, with the year offset 1988 added back;
                // an invalid month or day makes DateTime throw and ends in BadArgument.
                StartValidityDate = new DateTime(tmpCard.accesstime.dateStart.year + 1988, tmpCard.accesstime.dateStart.month, tmpCard.accesstime.dateStart.day, tmpCard.accesstime.timeStart.hours, tmpCard.accesstime.timeStart.minutes, 0);
                EndValidityDate = new DateTime(tmpCard.accesstime.dateEnd.year + 1988, tmpCard.accesstime.dateEnd.month, tmpCard.accesstime.dateEnd.day, tmpCard.accesstime.timeEnd.hours, tmpCard.accesstime.timeEnd.minutes, 0);
                // The four door buffers are decoded in full and joined with ',', not the '_' used
                // when building, and their unused bytes come back as NUL characters.
                RoomsOrZone = Encoding.ASCII.GetString(fRooms) + "," + Encoding.ASCII.GetString(fRooms_2ndDoor) + "," + Encoding.ASCII.GetString(fRooms_3thDoor) + "," + Encoding.ASCII.GetString(fRooms_4thDoor);
                Category = Encoding.ASCII.GetString(fCategory);
                CustomerName = Encoding.ASCII.GetString(tmpCard.accessid);
                FlagPrivacy = (tmpCard.fOvrPrivacy == 0xFF);
                FlagOffice = (tmpCard.fOffice == 0xFF);
                FlagHistory = (tmpCard.fCardHistory == 0xFF);
                // The copy number is taken from icopy, the position within the series.
                Copy = tmpCard.cardinfo.icopy;

                return true;
            }
            catch (Exception e)
            {
                Log("CISABuffer2Card - Exception: " + e.Message);
                ErrorValue = (int)CISAError.BadArgument;
                return false;
            }
        }

        /// <summary>
        /// Encodes a card buffer of at least 221 bytes into 228 bytes with CSEWaveModeEncode, using
        /// a serial made from the card UID. It then spreads those bytes into a 240-byte layout.
        /// Exceptions give ErrorValue 22, unlike the other wrappers, which give 19.
        /// </summary>
        bool CISAGetMifareBlocks(ref byte[] BufferToWrite, byte[] fReadedUID, out byte[] OutBufferToWrite, out int ErrorValue)
        {
            ErrorValue = 0;
            OutBufferToWrite = new byte[240];
            byte[] OutBlocksBuffer = new byte[228];
            try
            {
                DateTime CISAEncoderDateTime;
                if (ReadDateTime(out CISAEncoderDateTime) == false)
                {
                    ErrorValue = (int)CISAError.EncoderDoNotResponse;
                    return false;
                }

                if (BufferToWrite == null || BufferToWrite.Length < 221)
                {
                    Log("CISAGetMifareBlocks - buffer length not valid");
                    ErrorValue = (int)CISAError.BadArgument;
                    return false;
                }

                short rc = 0;
                // The 8-byte serial is the first four UID bytes followed by four fixed bytes; a
                // UID shorter than four bytes throws here.
                byte[] bcwUserCardSerialNumber = new byte[8] { fReadedUID[0], fReadedUID[1], fReadedUID[2], fReadedUID[3], 0xc1, 0x5a, 0x13, 0xff };
                byte LineNumber = 1;

                Log("CISAGetMifareBlocks - calling CSEWaveModeEncode...");
                unsafe
                {
                    fixed (byte* pBuffer = BufferToWrite, pSerial = bcwUserCardSerialNumber, pBlocks = OutBlocksBuffer)
                    {
                        rc = CISA.CSEWaveModeEncode(pBuffer, pSerial, LineNumber, pBlocks);
                    }
                }
                Log("CISAGetMifareBlocks - CSEWaveModeEncode ended");

                if (rc != 0)
                {
                    ErrorValue = CISA.CSELoadErrNo();
                    Log("CISAGetMifareBlocks - CSEWaveModeEncode return: " + rc.ToString() + " | CISA.CSELoadErrNo(): " + CISA.CSELoadErrNo().ToString());
                    return false;
                }

                // Layout mapping: source 0-27 to output 0-27, output 28-31 zeroed, source 28-35 to
                // output 32-39, and source 36-227 to output 48-239. Output 40-47 keeps its zeros
                // from allocation.
                for (int i = 0; i < 28; i++)
                    OutBufferToWrite[i] = OutBlocksBuffer[0x0000 + i];

                for (int i = 28; i < 32; i++)
                    OutBufferToWrite[i] = 0x00;

                for (int i = 28; i < 36; i++)
                    OutBufferToWrite[i + 4] = OutBlocksBuffer[i];

                for (int i = 36; i < OutBlocksBuffer.Length; i++)
                    OutBufferToWrite[i + 12] = OutBlocksBuffer[i];

                return true;
            }
            catch (Exception e)
            {
                Log("CISAGetMifareBlocks - Exception: " + e.Message);
                ErrorValue = (int)CISAError.IllegalCallFromClientPC;
                return false;
            }
        }

        /// <summary>
        /// Undoes the layout of CISAGetMifareBlocks and decodes the resulting 228 bytes with
        /// CSEWaveModeDecode, using the same UID-based serial. The input length is not checked
        /// first: input shorter than 40 bytes throws while copying and gives BadArgument.
        /// </summary>
        bool CISAGetBlocksFromMifare(ref byte[] BufferToWrite, byte[] fReadedUID, out byte[] OutBufferToWrite, out int ErrorValue)
        {
            ErrorValue = 0;
            OutBufferToWrite = new byte[228];
            byte[] BufferToRead = new byte[228];
            try
            {
                DateTime CISAEncoderDateTime;
                if (ReadDateTime(out CISAEncoderDateTime) == false)
                {
                    ErrorValue = (int)CISAError.EncoderDoNotResponse;
                    return false;
                }

                short rc = 0;

                // Reverses the spreading: input 0-27 to 0-27, input 32-39 to 28-35, and input 48
                // onward to 36 onward. A 240-byte input fills all 228 bytes, and input 28-31 and
                // 40-47 is dropped.
                for (int i = 0; i < 28; i++)
                    BufferToRead[i] = BufferToWrite[i];

                for (int i = 28; i < 36; i++)
                    BufferToRead[i] = BufferToWrite[i + 4];

                for (int i = 36; i < BufferToWrite.Length - 12; i++)
                    BufferToRead[i] = BufferToWrite[i + 12];

                // Built the same way as in CISAGetMifareBlocks: four UID bytes, then the same four
                // fixed bytes.
                byte[] bwcUserCardSerialNumber = new byte[8] { fReadedUID[0], fReadedUID[1], fReadedUID[2], fReadedUID[3], 0xc1, 0x5a, 0x13, 0xff };

                Log("CISAGetBlocksFromMifare - calling CSEWaveModeDecode...");
                unsafe
                {
                    fixed (byte* pRead = BufferToRead, pSerial = bwcUserCardSerialNumber, pOut = OutBufferToWrite)
                    {
                        rc = CISA.CSEWaveModeDecode(pRead, pSerial, pOut);
                    }
                }
                Log("CISAGetBlocksFromMifare - CSEWaveModeDecode ended");

                if (rc != 0)
                {
                    ErrorValue = CISA.CSELoadErrNo();
                    Log("CISAGetBlocksFromMifare - CSEWaveModeDecode return: " + rc.ToString() + " | CISA.CSELoadErrNo(): " + CISA.CSELoadErrNo().ToString());
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                Log("CISAGetBlocksFromMifare - Exception: " + e.Message);
                ErrorValue = (int)CISAError.BadArgument;
                return false;
            }
        }
    }
}
