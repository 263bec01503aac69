/*
 * Drives a serial device that answers commands with text result codes. Open maps the stored
 * settings onto a System.IO.Ports.SerialPort, copies the terminators, timeout and command kinds
 * into the base class, and attaches SP_DataReceived. Outgoing commands go through SendCommand,
 * which clears pending input and the stored reply before writing. TransactCommand, the Send
 * override and CommitSend then wait on TransactEvent. SP_DataReceived reads lines on the port's
 * event thread until a final result (OK, ERROR, READY, SIM PIN) or an unsolicited code (CLIP,
 * CMTI, SYSLOADING, SYSSTART) completes the text: a final result is stored in dataReceived and
 * wakes a waiting caller, while an unsolicited code goes to ReceivedData.
 */
using System;
using System.Linq;
using System.Text;

using BIG.Gateways.Classes;

using System.Text.RegularExpressions;

using System.IO.Ports;
using BIG.Shared.Classes;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Raised from SP_DataReceived on the serial port's event thread, with the raw text of an
    /// unsolicited event, while the lock guarding dataReceived is held.
    /// </summary>
    public delegate void ReceivedDataDelegate(BigSerialDevice sender, string data);
    
    /// <summary>
    /// Serial implementation of BigSerialDevice. Open creates one SerialPort, which two threads
    /// share: the caller's thread writes commands and the port's event thread reads replies. They
    /// meet through the inherited TransactEvent, IsTransactEventWait and dataReceived.
    /// </summary>
    public class BIGSerialPort : BigSerialDevice
    {
        /// <summary>
        /// Null until Open runs. SendCommand and CommitSend use it directly, so calling them first
        /// throws NullReferenceException, which their catch blocks turn into an error string or "".
        /// </summary>
        private SerialPort SP;
        /// <summary>
        /// Guards writes to dataReceived. SP_DataReceived holds it while storing a reply and while
        /// ReceivedData handlers run, so a clear in SendCommand waits for a running handler to
        /// finish.
        /// </summary>
        private readonly object dataReceivedLock = new object();
        public event ReceivedDataDelegate ReceivedData;

        /// <summary>
        /// Final-result patterns: each needs at least one whitespace character right before the
        /// keyword and one right after it, matched case-insensitively anywhere in the text. So "OK"
        /// at the very start, or "OK" inside a word with no space before it, does not match.
        /// </summary>
        private static readonly Regex rxOK = new Regex(@"\s*[\x00-\x7F]*\s+OK\s", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex rxERROR1 = new Regex(@"\s*[\x00-\x7F]*\s+ERROR\s", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex rxERROR2 = new Regex(@"\s*[\x00-\x7F]*\s+ERROR: \d+\s", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex rxREADY = new Regex(@"\s*[\x00-\x7F]*\s+READY\s", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex rxPIN = new Regex(@"\s*[\x00-\x7F]*\s+SIM PIN\s", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Unsolicited-code patterns: whitespace is optional on both sides and anything may follow.
        /// They match wherever the keyword appears, case-insensitively, and CLIP and CMTI need the
        /// trailing colon.
        /// </summary>
        private static readonly Regex rxCLIP = new Regex(@"\s*[\x00-\x7F]*\s*CLIP:\s*[\x00-\x7F]*", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex rxCMTI = new Regex(@"\s*[\x00-\x7F]*\s*CMTI:\s*[\x00-\x7F]*", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex rxCPMS = new Regex(@"\s*[\x00-\x7F]*\s*CPMS:\s*[\x00-\x7F]*", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex rxSYSLOADING = new Regex(@"\s*[\x00-\x7F]*\s*SYSLOADING\s*[\x00-\x7F]*", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex rxSYSSTART = new Regex(@"\s*[\x00-\x7F]*\s*SYSSTART\s*[\x00-\x7F]*", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        
        /// <summary>
        /// All real configuration comes later from Open. Until then the base constructor's defaults
        /// apply, such as a 500 ms TransactTimeout and terminators of 13.
        /// </summary>
        public BIGSerialPort(Logger log)
            :base(log)        
        {
        }

        /// <summary>
        /// Serial close function.
        /// </summary>
        public void Close()
        {
            if (SP != null)
                if (SP.IsOpen)
                    SP.Close();
        }

        /// <summary>
        /// Serial open function.
        /// </summary>
        /// <param name="portName">Serial port name.</param>
        /// <param name="SerialDevice">Serial device parameters.</param>
        /// <returns>true on success.</returns>
        public bool Open(string portName, BIG.Database.Classes.BIGSerialDevice SerialDevice)
        {
            // Any exception on the way, such as a non-numeric terminator string or a port that
            // cannot be opened, is logged and reported as false.
            try
            {
                this.log.Log(Logger.LogLevels.l1_info, "In connessione alla seriale...");

                // Unknown kinds are logged and leave the name empty. Once uppercased, an empty
                // name, WOLFTRANSACTCOMMAND or COMMANDANDRESPONSETRANSACT all fall to the default
                // branch of the base Read and Send, which calls SendCommand.
                string writeCommand = "";
                switch (SerialDevice.CommandWrite)
                {
                    case BIG.Static.Enum.RS232_CommandKind.SendCommand:
                        {writeCommand = "SendCommand"; break;}
                    case BIG.Static.Enum.RS232_CommandKind.TransactCommand:
                        {writeCommand = "TransactCommand"; break;}
                    case BIG.Static.Enum.RS232_CommandKind.WolfTransactCommand:
                        {writeCommand = "WolfTransactCommand"; break;}
                    case BIG.Static.Enum.RS232_CommandKind.CommandAndResponseTransact:
                        {writeCommand = "CommandAndResponseTransact"; break;}
                    default:
                        {log.Log(Logger.LogLevels.l10_critical, "Open: SerialDevice.CommandWrite value " + SerialDevice.CommandWrite + " NOT VALID!");
                            break;}
                }

                string readCommand = "";
                switch (SerialDevice.CommandRead)
                {
                    case BIG.Static.Enum.RS232_CommandKind.SendCommand:
                        { readCommand = "SendCommand"; break;}
                    case BIG.Static.Enum.RS232_CommandKind.TransactCommand:
                        { readCommand = "TransactCommand"; break;}
                    case BIG.Static.Enum.RS232_CommandKind.WolfTransactCommand:
                        { readCommand = "WolfTransactCommand"; break;}
                    case BIG.Static.Enum.RS232_CommandKind.CommandAndResponseTransact:
                        { readCommand = "CommandAndResponseTransact"; break;}
                    default:
                        {log.Log(Logger.LogLevels.l10_critical, "Open: SerialDevice.readCommand value " + SerialDevice.CommandRead + " NOT VALID!");
                            break;}
                }

                // Unknown maps silently to no handshake. Any other unlisted value is logged at
                // info level and also leaves Handshake.None.
                Handshake handshake = Handshake.None;
                switch (SerialDevice.Handshake)
                { 
                    case BIG.Static.Enum.RS232_Handshake.None:
                        { handshake = Handshake.None; break;}
                    case BIG.Static.Enum.RS232_Handshake.RtsCts:
                        { handshake = Handshake.RequestToSend; break;}
                    case BIG.Static.Enum.RS232_Handshake.RtsCtsXonXoff:
                        { handshake = Handshake.RequestToSendXOnXOff; break;}
                    case BIG.Static.Enum.RS232_Handshake.XonXoff:
                        { handshake = Handshake.XOnXOff; break;}
                    case BIG.Static.Enum.RS232_Handshake.Unknown:
                        { break;}
                    default:
                        { log.Log(Logger.LogLevels.l1_info, "Open: SerialDevice.Handshake value " + SerialDevice.Handshake + " NOT VALID!"); break;}
                }

                // An unlisted parity value is logged as critical and leaves Parity.None.
                Parity parity = Parity.None;
                switch (SerialDevice.Parity)
                { 
                    case BIG.Static.Enum.RS232_Parity.None:
                        { parity = Parity.None; break;}
                    case BIG.Static.Enum.RS232_Parity.Odd:
                        { parity = Parity.Odd; break;}
                    case BIG.Static.Enum.RS232_Parity.Even:
                        { parity = Parity.Even; break;}
                    case BIG.Static.Enum.RS232_Parity.Mark:
                        { parity = Parity.Mark; break;}
                    case BIG.Static.Enum.RS232_Parity.Space:
                        { parity = Parity.Space; break;}
                    default:
                        { log.Log(Logger.LogLevels.l10_critical, "Open: SerialDevice.Parity value " + SerialDevice.Parity + " NOT VALID!"); break; }
                }

                StopBits stopBits = StopBits.None;
                switch (SerialDevice.StopBits)
                {
                    case 0:
                        { stopBits = StopBits.None; break;}
                    case 1:
                        { stopBits = StopBits.One; break;}
                    case 2:
                        { stopBits = StopBits.Two; break;}
                    default:
                        { log.Log(Logger.LogLevels.l10_critical, "Open: SerialDevice.StopBits value " + SerialDevice.StopBits + " NOT VALID!"); break; }
                }

                stopBits = StopBits.One;

                int dataBits = SerialDevice.DataBits;
                dataBits = 8;

                // The port is only constructed here. ReadTimeout, Handshake, RTS and DTR below are
                // applied before SP.Open opens the line.
                SP = new SerialPort(portName, SerialDevice.BaudRate, parity, dataBits, stopBits);

                //attesa massima dei dati da ricevere in ms: se null bloccata al ReadLine
                SP.ReadTimeout = SerialDevice.TransactTimeout; 
                SP.Handshake = handshake;
                SP.RtsEnable = SerialDevice.TxFlowRTS;
                SP.DtrEnable = SerialDevice.TxFlowDTR;

                // These copies drive later behavior: TransactTimeout is the wait used by
                // TransactCommand, Send and CommitSend, and the uppercased kind names choose the
                // branch in the base Read and Send.
                TransactTimeout = SerialDevice.TransactTimeout;
                WriteCommandFunction = writeCommand.ToUpper();
                ReadCommandFunction = readCommand.ToUpper();
                // A terminator is stored as the decimal code of a character, so "13" becomes 13
                // and SendCommand later ends each command with a carriage return. An empty string
                // turns the terminator off, and non-numeric text makes Convert.ToInt32 throw, so
                // Open returns false.
                UseTxTerminator = SerialDevice.TxTerminator != "";
                if (UseTxTerminator)
                    TxTerminator = Convert.ToInt32(SerialDevice.TxTerminator);
                UseRxTerminator = SerialDevice.RxTerminator != "";
                if (UseRxTerminator)
                    RxTerminator = Convert.ToInt32(SerialDevice.RxTerminator);
                RxTerminatorRegEx = SerialDevice.TerminatorRegEx;
                SendOnReceive = SerialDevice.SendOnReceive;

                // Throws if the port does not exist or cannot be opened; the catch turns this into
                // false.
                SP.Open();

                // The handler is attached only after a successful open. NewLine "\r\n" makes
                // ReadLine in SP_DataReceived split replies at CRLF until SendCommand replaces it.
                if (SP.IsOpen)
                {
                    SP.DataReceived += new SerialDataReceivedEventHandler(SP_DataReceived);
                    SP.NewLine = "\r\n";
                }

                

                return SP.IsOpen;
            }
            catch (System.Exception ex)
            {
                log.Log(Logger.LogLevels.l1_info, "BigSerialPort - Open: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Event handler that triggers when data is received.
        /// </summary>
        private void SP_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            bool messaggio = false; //potrebbe arrivare un sms
            bool chiamata = false; //potrebbe arrivare una chiamata
            bool loading = false; //ho attivato il canale
            bool sysstart = false;  //ho disattivato il canale

            // Lines accumulate here, each with its stripped terminator replaced by "\n", until one
            // of them completes the reply.
            StringBuilder response = new StringBuilder();

            try
            {
                // Leaves only through a break on a recognized line or through an exception.
                // Usually that exception is the TimeoutException that ReadLine throws after
                // ReadTimeout (TransactTimeout) ms without a full line, and the partial text is
                // then discarded without touching dataReceived.
                while (true)
                {
                    response.Append(SP.ReadLine() + "\n");
                    
                    string currentResponse = response.ToString();
                    
                    log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " --- Nuova linea ricevuta dalla seriale = " + currentResponse);
                    
                    //se non è il caso delle chiamate CLIP l'OK chiude la ricezione dati
                    if ((currentResponse.IndexOf("OK") > 0) || (currentResponse.IndexOf("ERROR") > 0) || (currentResponse.IndexOf("READY") > 0) || (currentResponse.IndexOf("SIM PIN") > 0) ||
                        (currentResponse.IndexOf("CMTI") > 0) || (currentResponse.IndexOf("CLIP") > 0) || (currentResponse.IndexOf("SYSLOADING") > 0) || (currentResponse.IndexOf("SYSSTART") > 0))
                    {
                        
                        // The IndexOf tests need the keyword past index 0. With an echoed "AT"
                        // then "OK", the text "AT\nOK\n" has OK at index 3, and rxOK matches "AT",
                        // "\n", OK, "\n". A lone "OK\n" fails both tests, so the loop waits for
                        // another line. Final results are checked before unsolicited codes, so
                        // text containing both counts as a command reply.
                        if (rxOK.Match(currentResponse).Success ||
                            rxREADY.Match(currentResponse).Success ||
                            rxERROR1.Match(currentResponse).Success ||
                            rxERROR2.Match(currentResponse).Success ||
                            rxPIN.Match(currentResponse).Success)
                        {
                            // A final result ends the read without setting a flag, so the text is
                            // stored in dataReceived and may wake a waiting transaction.
                            break;
                        }

                        else if (rxCLIP.Match(currentResponse).Success)
                        {
                            chiamata = true;
                            break;
                        }

                        else if (rxCMTI.Match(currentResponse).Success)
                        {
                            messaggio = true;
                            break;
                        }
                        else if (rxSYSLOADING.Match(currentResponse).Success)
                        {
                            // SYSLOADING makes the base Read and Send overloads refuse to write
                            // until a later SYSSTART clears LockSendMessages. The Send override in
                            // this class does not check the flag.
                            loading = true;
                            this.LockSendMessages = true;
                            break;
                        }
                        else if (rxSYSSTART.Match(currentResponse).Success)
                        {
                            sysstart = true;
                            this.LockSendMessages = false;
                            break;
                        }
                    }
                }
                
                if (response.ToString().Length == 0)
                    return;

                // Held while the reply is stored and, for unsolicited codes, while ReceivedData
                // handlers run. This is the same lock SendCommand takes to clear dataReceived.
                lock (dataReceivedLock)
                {
                    dataReceived = response.ToString();

                    log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - Dati ricevuti dalla seriale = " + dataReceived.ToString());

                    // Unsolicited text is not left in dataReceived. It is cleared along with
                    // smsData and byteReceived, so a transaction in progress does not return it.
                    // The text reaches only ReceivedData listeners, and a waiting transaction is
                    // not woken.
                    if (messaggio || chiamata || loading || sysstart)
                    {
                        log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - Dati ricevuti dalla seriale: sms o incomingcall ");
                        string str = dataReceived;
                        log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() +" - str = " + str+ " lock su dataReceived");
                        dataReceived = "";
                        smsData = "";
                        log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - str = " + str + "  lock su byteReceived");
                        lock (byteReceived) 
                            byteReceived.Clear();

                        log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " Se oggetto agganciato a evento sollevo la ReceivedData");
                        if (ReceivedData != null)
                        {
                            log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " Sollevo evento ReceivedData");
                            // Listeners run synchronously inside the lock guarding dataReceived. A slow
                            // handler delays the handling of the next line.
                            ReceivedData(this, str);
                            log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - Finita gestione evento ReceivedData");
                        }
                        else
                            log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - Nessuno oggetto agganciato per la gestione evento ReceivedData");
                        
                    }

                    else if (IsTransactEventWait)
                    {
                        // A final result wakes a caller only if one is waiting at this moment;
                        // otherwise the reply stays in dataReceived until the next SendCommand
                        // clears it. TransactEvent is an AutoResetEvent, so the successful WaitOne
                        // consumes this signal.
                        TransactEvent.Set();
                    }
                }

            }
            //controllo necessario: quando la SP_DataReceived viene triggerata il comando SP.ReadLine() non ritorna un TimeOutException nel caso in cui
            //venga ricevuta la lunghezza di informazione passata nel SP.Write(). Il problema si presenta nel caso in cui vengano inviati dei caratteri
            //di controllo.
            catch (TimeoutException) { }
            catch (Exception ex)
            {
                // Any other exception is only logged. The accumulated text is dropped, and the
                // next DataReceived event starts a fresh reply.
                log.Log(Logger.LogLevels.l10_critical, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - BigSerialPort -  SP_DataReceived " + ex.ToString());
            }
        }

        private bool IncomingSMS(string str)
        {
            bool incomingSMS = false;
            try
            {
                if (str.IndexOf("+CMTI: ") > -1)
                {
                    log.Log(Logger.LogLevels.l10_critical, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - Ricevuto sms.");
                    lock (dataReceivedLock)
                        dataReceived = "";
                    smsData = "";
                    lock (byteReceived)
                        byteReceived.Clear();

                    if (ReceivedData != null)
                    {
                        ReceivedData(this, str);
                    }

                    incomingSMS = true;
                }
            }
            catch (Exception ex)
            {
                log.Log(Logger.LogLevels.l10_critical, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - BigSerialPort - IncomingSMS: " + ex.ToString());
                incomingSMS = false;
            }
            return incomingSMS;
        }

        private bool IncomingCall()
        {
            bool incomingCall = false;
            try
            {
                if (BIGSerialPort.rxCLIP.Match(dataReceived).Success)
                {
                    log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - Chiamata in arrivo...");

                    if (ReceivedData != null)
                        ReceivedData(this, dataReceived);

                    lock (dataReceivedLock)
                        dataReceived = "";
                    lock (byteReceived)
                        byteReceived.Clear();

                    incomingCall = true;
                }
                else
                {
                    incomingCall = false;
                }
            }
            catch (Exception ex)
            {
                log.Log(Logger.LogLevels.l10_critical, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - BigSerialPort - IncomingCall: " + ex.ToString());
                incomingCall = false;
            }
            return incomingCall;
        }

        /// <summary>
        /// Writes without waiting, but first prepares for a reply. It discards buffered input and
        /// clears dataReceived and byteReceived, so a later wait sees only the answer to this
        /// command. Returns "" after writing, or DeviceName + " error!" if anything throws, e.g.
        /// before Open.
        /// </summary>
        protected override string SendCommand(string command)
        {
            try
            {
                SP.ReadExisting(); //clear serial port
                
                lock(dataReceivedLock)
                    dataReceived = "";
                lock (byteReceived)
                    byteReceived.Clear();

                if (UseTxTerminator)
                {
                    // SerialPort uses NewLine for both WriteLine and ReadLine, so this also
                    // changes the delimiter SP_DataReceived reads with. With TxTerminator 13, both
                    // become "\r" instead of the "\r\n" set in Open.
                    SP.NewLine = Convert.ToChar(TxTerminator).ToString();
                    SP.WriteLine(command);
                }
                else
                {
                    // Without a terminator the command is written exactly as given.
                    SP.Write(command);
                }

                return "";
            }
            catch (Exception ex)
            {
                log.Log(Logger.LogLevels.l10_critical, ex.ToString());
                return this.DeviceName + " error!";
            }
            
        }

        /// <summary>
        /// Reset drops any stale signal before the command goes out. The result is dataReceived
        /// whatever WaitOne reports, so a timeout with no final result yields the empty string
        /// SendCommand left there. With TransactTimeout 500, the wait lasts at most 500 ms.
        /// </summary>
        protected override string TransactCommand(string command)
        {
            try
            {
                log.Log(Logger.LogLevels.l1_info, "BigSerialPort - TransactCommand: " + command);

                TransactEvent.Reset();
                this.SendCommand(command);
                IsTransactEventWait = true;
                TransactEvent.WaitOne(TransactTimeout, false);
                IsTransactEventWait = false;

                return dataReceived;
            }
            catch (Exception)
            {
                return this.DeviceName + " error!";
            }
        }

        // Da utilizzare per i comandi da parte dell'operatore.
        public override string Send(string command)
        {
            // Replaces the base Send: it ignores WriteCommandFunction and LockSendMessages, always
            // waits for a reply, and retries once. With TransactTimeout 500, it waits 500 ms,
            // resends, waits up to 1000 ms more, and returns "" if neither wait succeeds. It
            // shares lockSendCommands with the base overloads.
            lock (lockSendCommands)
            {
                log.Log(Logger.LogLevels.l1_info, "----------------------------------- Comando al modem: " + command);

                TransactEvent.Reset();
                this.SendCommand(command);
                IsTransactEventWait = true;
                if (TransactEvent.WaitOne(TransactTimeout, false))
                {
                    log.Log(Logger.LogLevels.l1_info, "Waitone true");
                    IsTransactEventWait = false;
                    return dataReceived;
                }
                else
                {
                    log.Log(Logger.LogLevels.l1_info, "Waitone false");
                    log.Log(Logger.LogLevels.l1_info, "Rimando comando: " + command + " incrementando di 500 ms il timeout della transact.");
                    // IsTransactEventWait stays true from the first wait through the retry, so a
                    // final result that arrives during the second wait wakes this caller.
                    this.SendCommand(command);
                    if (TransactEvent.WaitOne(TransactTimeout * 2, false))
                    {
                        IsTransactEventWait = false;
                        return dataReceived;
                    }
                    else
                    {
                        log.Log(Logger.LogLevels.l1_info, "Waitone false.");
                        IsTransactEventWait = false;
                        return "";
                    }
                }
            }
        }

        // Da utilizzare per gestire l'invio dei comandi doppi: SMSCO+SMSDO
        protected override string CommitSend(string[] commands)
        {
            // Sends a pair of commands as one exchange and needs at least two elements; a shorter
            // or null array throws into the catch and returns "". It is reached through
            // Send(string[], "COMMITSEND"), which holds lockSendCommands and checks
            // LockSendMessages.
            try
            {
                //invio il primo comando
                SendCommand(commands[0]);
                log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - Inviato primo comando della funzione CommitSend: " + commands[0]);

                // posto l'evento x sapere se gli arriva la risposta da parte del modem prima di inviare il secondo comando
                System.Threading.Thread.Sleep(100);
                log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - Lunghezza buffer seriale: " + SP.BytesToRead.ToString());
                // After a fixed 100 ms pause, this polls every 100 ms, up to 100 times (about 10 s
                // more), until any byte is waiting. The second command is then sent whether or not
                // anything arrived.
                int polls = 0;
                while (SP.BytesToRead <= 0 && polls < 100)
                {
                    System.Threading.Thread.Sleep(100);
                    polls++;
                }
                // Discards any signal left from earlier exchanges before the second command goes
                // out. That SendCommand also clears pending input and dataReceived, so only the
                // reply to the second command is awaited.
                TransactEvent.Reset();
                //se ricevo l'evento dalla datarecived invio il secondo comando
                SendCommand(commands[1]);
                IsTransactEventWait = true;
                log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - Inviato secondo comando della funzione CommitSend: " + commands[1] + " ");

                //gli passo timeout x entrambi i comandi.
                if (TransactEvent.WaitOne(TransactTimeout * 5, false))
                {
                    log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - Waitone true.");
                    IsTransactEventWait = false;
                    log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - DataReceived = " + dataReceived);
                    return dataReceived;
                }
                else
                {
                    log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - Waitone false.");
                    log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - Rimando comando: " + commands[0] + " raddoppio il timeout della transact ");
                    // On timeout, both commands are resent back to back, without the pause or
                    // polling used the first time. One wait of twice TransactTimeout (1000 ms at
                    // 500) covers them, and "" means both attempts failed.
                    this.SendCommand(commands[0]);
                    TransactEvent.Reset();
                    log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - Rimando comando: " + commands[1]);
                    this.SendCommand(commands[1]);
                    if (TransactEvent.WaitOne(TransactTimeout * 2, false))
                    {
                        IsTransactEventWait = false;
                        log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - DataReceived = " + dataReceived);
                        return dataReceived;
                    }
                    else
                    {
                        log.Log(Logger.LogLevels.l1_info, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - Waitone false");
                        IsTransactEventWait = false;
                        return "";
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.Log(Logger.LogLevels.l10_critical, "Thread:= " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " - BigSerialPort - CommitSend: " + ex.ToString());
                return "";
            }
        }
    }
}
