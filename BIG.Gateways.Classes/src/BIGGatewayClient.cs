/*
 * Keeps a TCP connection to a gateway and exchanges line-framed XML messages with it over three
 * worker threads. Listening connects and reconnects, reads bytes, splits them on the configured
 * separators, optionally decrypts each record and pushes it onto _receivedMessages. HandleInput
 * drains that queue, parses each message as XML and raises the data, confirmation, info, status
 * and unformatted events. Most public request methods only build a message, stamp it with the next
 * message ID and a send time, and insert it into _requiredOperationsToSend, where
 * ElaborateWriteRequest sends it once it is due. WriteWaiting and ReadWaiting instead write
 * straight to the socket and block on _transactEvent until HandleInput matches a reply or
 * TransactTimeout expires; set Host and Port, then call Connect to start the reader threads, and
 * call Dispose to stop them and the sender thread started by the constructor.
 */
using System;
using System.Net.Sockets;
using System.Xml;
using System.Threading;
using System.Collections;
using System.Net;
using System.Net.NetworkInformation;
using System.Collections.Generic;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Client dedicato alla comunicazione con gateway (unico oggetto visibile: in realtà è un thread server che ascolta e parla da solo)
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
	public class BIGGatewayClient: IBIGGatewayClient
	{
		#region VB6 Utilis (READWRITE_WAITING_ERROR_CODE, operator =)
		//READWRITE_WAITING - Codici di errore
		/// <summary>
		/// Errore sconosciuto
		/// </summary>
		public const int READWRITE_WAITING_ERROR_CODE_UNKNOWN = -1;
		public const string READWRITE_WAITING_ERROR_CODE_UNKNOWN_DESC = "Unknown error";
		/// <summary>
		/// Nessun errore
		/// </summary>
		public const int READWRITE_WAITING_ERROR_CODE_NOERROR = 0;
		/// <summary>
		/// The NOERROR code and this text are the starting GatewayErrorCode and
		/// GatewayErrorDescription of every WriteWaiting and ReadWaiting result, and they remain
		/// there unless a NACK, a timeout, a closed connection or an exception replaces them.
		/// </summary>
		public const string READWRITE_WAITING_ERROR_CODE_NOERROR_DESC = "No error";
		/// <summary>
		/// Timeout della transazione superato
		/// </summary>
		public const int READWRITE_WAITING_ERROR_CODE_TIMEOUT = 1;
		/// <summary>
		/// Set as the description when _transactEvent is not signalled within TransactTimeout; the
		/// returned result then has InternalError true and Result still false.
		/// </summary>
		public const string READWRITE_WAITING_ERROR_CODE_TIMEOUT_DESC = "Operation timeout!";
		/// <summary>
		/// Errore connessione al server
		/// </summary>
		public const int READWRITE_WAITING_ERROR_CODE_CONNECTION_CLOSED = 2;
		/// <summary>
		/// Used by the waiting methods when there is no connected TcpClient, and by
		/// ElaborateWriteRequest, which raises a NACK confirmation with code 2 when a due operation
		/// finds no connected client.
		/// </summary>
		public const string READWRITE_WAITING_ERROR_CODE_CONNECTION_CLOSED_DESC = "TCP connection closed!";
		/// <summary>
		/// Eccezione del programma
		/// </summary>
        public const int READWRITE_WAITING_ERROR_CODE_EXCEPTION = 10;
		/// <summary>
		/// Code 10 marks an exception raised while sending; the waiting methods report it with
		/// their own text made of this phrase plus the exception message rather than this constant
		/// alone.
		/// </summary>
		public const string READWRITE_WAITING_ERROR_CODE_EXCEPTION_DESC = "Procedure exception!";
        #endregion

        #region Private Variables
        //Transaction Waiting
        private System.Threading.AutoResetEvent _transactEvent = new AutoResetEvent(false);
        /// <summary>
        /// _transactEvent and the fields that follow form one shared slot for the waiting
        /// transaction in progress: WriteWaiting or ReadWaiting fill them and block, and
        /// HandleInput reads them on its own thread to decide whether an incoming reply completes
        /// the wait. This one holds the name of the active waiting call and is compared with the
        /// two constants below.
        /// </summary>
        private string _functionWaitEvent = "";
        /// <summary>
        /// Only equality with _functionWaitEvent matters for these two tags; their text is never
        /// sent to the gateway.
        /// </summary>
        private const string _WRITE_WAITING = "WriteWaiting";
        private const string _READ_WAITING = "ReadWaiting";
        /// <summary>
        /// True only between sending a waiting request and the end of its wait; while it is false
        /// HandleInput still raises events but leaves _globalResultEvent and _transactEvent alone.
        /// </summary>
        private bool _waitEvent = false;
        /// <summary>
        /// Result object of the current waiting call. Each WriteWaiting or ReadWaiting replaces it
        /// with a new instance and returns that instance, and HandleInput writes reply fields into
        /// whichever instance is current when the reply arrives, so only one waiting call at a time
        /// can receive a coherent result.
        /// </summary>
        private DataReceivedMessage _globalResultEvent;
        /// <summary>
        /// Message ID that an ACK must carry to complete WriteWaiting; ReadWaiting does not set it
        /// and matches by address and instance GUID instead.
        /// </summary>
        private long _waitingMessageID = 0;
        /// <summary>
        /// Address and instance GUID that a Data reply must carry to complete ReadWaiting; an empty
        /// _waitingInstanceGUID accepts a reply with any instance GUID.
        /// </summary>
        private string _waitingAddress = "";
        private string _waitingInstanceGUID = "";
        /// <summary>
        /// Raw message strings handed from Listening to HandleInput. Both threads lock on this
        /// queue object around Enqueue and Dequeue; Connect and Disconnect do not clear it, so
        /// messages still queued survive a reconnect and are processed by the new HandleInput
        /// thread.
        /// </summary>
        private volatile System.Collections.Queue _receivedMessages;
        /// <summary>
        /// Current connection. Listening creates, replaces and nulls it while reconnecting,
        /// Disconnect nulls it, and the writers read it without a shared lock, so each use either
        /// checks for null or relies on a surrounding catch.
        /// </summary>
        private volatile TcpClient _tcpClient = null;
        /// <summary>
        /// Listening and HandleInput keep looping only while their own field here reports
        /// ThreadState.Running, so each field must be assigned before its thread is started, as
        /// Connect does.
        /// </summary>
        private System.Threading.Thread _listeningThread = null;
        private System.Threading.Thread _handleInputThread = null;
        /// <summary>
        /// Counter behind every MessageID handed out by the request and waiting methods; each
        /// increment and copy happens under _globalMessageIDLock, so concurrent callers receive
        /// distinct IDs.
        /// </summary>
        private int _globalMessageID = 0;

        /// <summary>
        /// Optional logger; every use goes through the null-conditional operator, so a null logger,
        /// as passed by the obsolete constructors, simply disables logging.
        /// </summary>
        private BIG.Shared.Classes.Logger _logger = null;
        #endregion
        #region Public Properties

        //Message ID
        private object _globalMessageIDLock = new Object();

        /// <summary>
        /// Sender thread created and started in Initialize, so it runs from construction on,
        /// independently of Connect; only Dispose(true) aborts it.
        /// </summary>
        private System.Threading.Thread _elaborateWriteThread = null;
        /// <summary>
        /// Pending outgoing operations. The request methods add to it and ElaborateWriteRequest
        /// removes from index 0, both inside a lock on this list; the list is sorted after every
        /// Add, so that ordering decides which entry is examined next.
        /// </summary>
        private volatile List<RequiredOperation> _requiredOperationsToSend = null;
        #endregion
        #region Public Events Members
        /// <summary>
        /// Events raised through the SendEventOn wrappers below, on whichever worker thread
        /// detected the condition: HandleInput for gateway messages, Listening for connection
        /// failures, ElaborateWriteRequest for local NACKs. Dispose detaches the handlers of five
        /// of these six events before stopping the threads.
        /// </summary>
        public event GatewayClientConnectionStatusChangeDelegate OnGatewayClientConnectionStatusChange;
        public event GatewayClientErrorDelegate OnGatewayClientError;
        public event GatewayClientDataMessageDelegate OnGatewayClientDataMessage;
        public event GatewayClientUnformattedMessageDelegate OnGatewayClientUnformattedMessage;
        public event GatewayClientInfoMessageDelegate OnGatewayClientInfoMessage;
        public event GatewayClientConfirmationMessageDelegate OnGatewayClientConfirmationMessage;
        #endregion
        #region Public Properties

        public bool ToDelete { get; set; } = false;
        /// <summary>
        /// Computed by the Host setter; when true, ConnectionStatus skips the check for an
        /// available network interface.
        /// </summary>
        private bool _isLocalHost = true;

        /// <summary>
        /// Record separators for incoming data, CR LF by default, the same pair that CryptMessage
        /// appends to every outgoing message. A null or empty array makes Listening treat each
        /// accumulated read as one whole message.
        /// </summary>
        private string[] _listeningSplitSeparators = new string[] { "\r\n" };
        /// <summary>
        /// Name and InstanceGUID are only stored here and shown by ToString; the request methods
        /// take their InstanceGUID as a parameter instead of reading this property.
        /// </summary>
        private string _name = "";
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _instanceGUID = "";
        public string InstanceGUID
        {
            get { return _instanceGUID; }
            set { _instanceGUID = value; }
        }

        private string _host="";
        /// <summary>
        /// IP del gateway al quale connettersi
        /// </summary>
        public string Host
        {
            get { return _host; }
            set { 
                _host = value;
                _isLocalHost= (_host == "127.0.0.1" || _host.ToUpper()== "LOCALHOST");
                if (!_isLocalHost)
                {
                    // The DNS lookup runs each time Host is set to a value not caught by the test
                    // above; an exception from it is not caught here and leaves _host already
                    // holding the new value and _isLocalHost false.
                    IPHostEntry HosyEntry = Dns.GetHostEntry((Dns.GetHostName()));
                    if (HosyEntry.AddressList.Length > 0)
                    {
                        foreach (IPAddress ip in HosyEntry.AddressList)
                        {
                            if (_host == ip.ToString())
                            {
                                _isLocalHost = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Port 0 means unset: Listening does not try to connect, and Connect needs a positive port
        /// before it starts any reader thread.
        /// </summary>
        private int _port = 0;
        /// <summary>
        /// Porta del gateway a cui connettersi
        /// </summary>
        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }
        /// <summary>
        /// Milliseconds that WriteWaiting and ReadWaiting block on _transactEvent; with 2000 a
        /// waiting call gives up about two seconds after its write completes.
        /// </summary>
        private int _transactTimeout = 2000;
        /// <summary>
        /// Timeout per la Transazione dei metodi Waiting
        /// </summary>
        public int TransactTimeout
        {
            get { return _transactTimeout; }
            set { _transactTimeout = value; }
        }

        /// <summary>
        /// When true, CryptMessage encrypts every outgoing message and Listening decrypts every
        /// incoming record with Rijndael and CryptoKey before queueing it.
        /// </summary>
        private bool _useCryptography = false;
        /// <summary>
        /// Indica se la comunicazione tra client e gateway è criptata o meno
        /// </summary>
        public bool UseCryptography
        {
            get { return _useCryptography; }
            set { _useCryptography = value; }
        }

        /// <summary>
        /// Read only when UseCryptography is true, both for encryption in CryptMessage and for
        /// decryption in Listening.
        /// </summary>
        private string _cryptoKey = "";
        /// <summary>
        /// Chiave di criptaggio del gateway
        /// </summary>
        public string CryptoKey
        {
            get { return _cryptoKey; }
            set { _cryptoKey = value; }
        }

        /// <summary>
        /// Trimming is applied in HandleInput when a message is dequeued; in Listening the same
        /// flag switches the split to drop empty records.
        /// </summary>
        private bool _trimReceivedMessage = false;
        /// <summary>
        /// Indica se rimuovere gli spazi bianchi all'inizio e alla fine dei messaggi ricevuti dal gateway
        /// </summary>
        public bool TrimReceivedMessage
        {
            get { return _trimReceivedMessage; }
            set { _trimReceivedMessage = value; }
        }


        /// <summary>
        /// Indica se il socket è connesso o meno al gateway
        /// </summary>
        public bool ConnectionStatus
        {
            get
            {
                try
                {
                    bool HaveInternet = true;
                    if (!_isLocalHost) {
                        HaveInternet = NetworkInterface.GetIsNetworkAvailable(); 
                    }
                    // Reports connected only if the network check passes (skipped for local
                    // hosts), a TcpClient with a socket exists, the socket says Connected, and a
                    // zero-wait Poll finds no error condition. Socket.Connected reflects the last
                    // socket operation, so a peer that closed quietly can still read as connected
                    // until a Read returns zero bytes. Any exception, for example from a disposed
                    // socket, yields false.
                    return HaveInternet && (_tcpClient != null && _tcpClient.Client != null && _tcpClient.Client.Connected) && !_tcpClient.Client.Poll(0, SelectMode.SelectError);
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Removes every separator and leaves the field null, so Listening enqueues each
        /// accumulated read as a single message until AddListeningSplitSeparator is called again.
        /// </summary>
        public void ClearListeningSplitSeparators()
        {
            if (_listeningSplitSeparators != null)
            {
                Array.Clear(_listeningSplitSeparators, 0, _listeningSplitSeparators.Length);
            }
            _listeningSplitSeparators = null;
        }
        /// <summary>
        /// Appends one separator, growing the array by one slot; after
        /// ClearListeningSplitSeparators the first call creates a one-element array. Example: the
        /// default CR LF plus ";" gives two separators, and incoming data is then split on either
        /// of them.
        /// </summary>
        public void AddListeningSplitSeparator(string NewSeparator)
        {
            if (_listeningSplitSeparators == null)
            {
                _listeningSplitSeparators = new string[1];
            }
            else {
                Array.Resize(ref _listeningSplitSeparators, _listeningSplitSeparators.Length + 1);
            }
            _listeningSplitSeparators[_listeningSplitSeparators.GetUpperBound(0)] = NewSeparator;

        }
        #endregion




        
        #region Constructors and Destructors
        /// <summary>
        /// Costruttore per BIGGatewayClient, Obsoleto
        /// </summary>
        [System.Obsolete("This constructor is obsolete, suggested use of (Logger) or (Logger, Name)")]        
        public BIGGatewayClient() : this("")
        {
        }
        /// <summary>
        /// Costruttore per BIGGatewayClient, Obsoleto
        /// </summary>
        /// <param name="Name"></param>
        [System.Obsolete("This constructor is obsolete, suggested use of (Logger) or (Logger, Name)")]
        public BIGGatewayClient(string Name) : this(null, Name)
        {
        }


        /// <summary>
        /// Preferred constructors: both end in the two-argument one, which stores the name and
        /// logger and calls Initialize, so the sender thread is already running when construction
        /// returns.
        /// </summary>
        public BIGGatewayClient(Shared.Classes.Logger Logger) : this(Logger, "")
        {
        }

        public BIGGatewayClient(Shared.Classes.Logger Logger, string Name)
        {
            _name = Name;
            _logger = Logger;
            Initialize();
        }

        /// <summary>
        /// The finalizer calls Dispose(false), which only marks the instance as disposed; it
        /// neither stops threads nor closes the socket.
        /// </summary>
        ~BIGGatewayClient()
        {
            try
            {
                Dispose(false);
            }
            catch
            {
            }
        }
        #endregion
        #region IDisposable implementation methods

        /// <summary>
        /// Releases client resources
        /// </summary>
        public void Dispose()
        {
            // Handlers are detached before Dispose(true) runs Disconnect, so the connection-status
            // event that Disconnect may raise is built with a null delegate.
            OnGatewayClientConfirmationMessage = null;
            OnGatewayClientConnectionStatusChange=null;
            OnGatewayClientDataMessage=null;
            OnGatewayClientError = null;
            
            OnGatewayClientInfoMessage=null;

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed = false;

        /// <summary>
        /// Releases the resources used by the <see cref="BIGGatewayClient"/>
        /// </summary>
        /// <param name="Disposing">True disposing also managed resources, False disposing unmanaged resources only</param>
        protected void Dispose(bool Disposing)
        {
            try
            {
                // Runs its body at most once: _disposed is set in finally even when Disconnect or
                // Abort throws, so a second call does nothing.
                if (!_disposed)
                {
                    if (Disposing)
                    {
                        // Free other state (managed objects).
                        Disconnect();
                        // Abort raises ThreadAbortException inside ElaborateWriteRequest, which
                        // ends the sender loop and its thread.
                        _elaborateWriteThread?.Abort();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged under this class and method name when a logger exists and
                // are otherwise discarded.
                _logger?.LogException(ex, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                _disposed = true;
            }
        }

        #endregion
        #region Event Invoke Methods

        /// <summary>
        /// Si verifica quando arriva una risposta al comando di Write Waiting/Write di un valore
        /// </summary>
        private void SendEventOnGatewayClientConfirmationMessage(long MessageID, string InstanceGUID, string Result, int ErrorCode, string ErrorDescription,string Parameters)
        {
            // Each wrapper receives the event's delegate as it is at this moment, together with
            // this client and the event arguments; handlers added or removed afterwards do not
            // change this dispatch, because delegate instances are immutable.
            var sendEventOnGatewayClientConfirmationMessageClass = new SendEventOnGatewayClientConfirmationMessageClass(this, MessageID, InstanceGUID, Result, ErrorCode, ErrorDescription, Parameters, OnGatewayClientConfirmationMessage);
            sendEventOnGatewayClientConfirmationMessageClass.SendEvent();
        }
        /// <summary>
        /// Si verifica quando arriva un messaggio di tipo info
        /// </summary>
        private void SendEventOnGatewayClientInfoMessage(long MessageID, string InstanceGUID, int InfoCode, BIG.Static.Enum.InfoLevel InfoLevel, string InfoDescription, string InfoParameters, bool SpontaneousEmission)
        {
            // Called only from HandleInput for Info messages, so these handlers run on the
            // HandleInput thread.
            var sendEventOnGatewayClientInfoMessageClass = new SendEventOnGatewayClientInfoMessageClass(this,MessageID, InstanceGUID, InfoCode, InfoLevel, InfoDescription, InfoParameters, SpontaneousEmission, OnGatewayClientInfoMessage);
            sendEventOnGatewayClientInfoMessageClass.SendEvent();
        }
        /// <summary>
        /// Si verifica quando arriva un messaggio di tipo data
        /// </summary>
        private void SendEventOnGatewayClientDataMessage(long MessageID, string InstanceGUID, string Address, string TechValue, string Value, string HiLevelDataFormat, BIG.Static.Enum.Priority Priority, BIG.Static.Enum.UpdateCase UpdateCase, DateTime TimeStamp, string SourceClientInstanceGUID)
        {
            // Called from HandleInput for every parsed Data message before any pending ReadWaiting
            // is completed, so subscribers see a reply even when it also ends a wait.
            var sendEventOnGatewayClientDataMessageClass = new SendEventOnGatewayClientDataMessageClass(this, MessageID, InstanceGUID, Address, TechValue, Value, HiLevelDataFormat, Priority, UpdateCase, TimeStamp, SourceClientInstanceGUID, OnGatewayClientDataMessage);
            sendEventOnGatewayClientDataMessageClass.SendEvent();
        }
        /// <summary>
        /// Si verifica quando arriva un messaggio formattato in modo errato (non in formato XML)
        /// </summary>
        private void SendEventOnGatewayClientUnformattedMessage(string UnformattedMessage)
        {
            // Receives the raw text of messages that were empty or that failed XML loading or
            // field extraction in HandleInput.
            var sendEventOnGatewayClientUnformattedMessageClass = new SendEventOnGatewayClientUnformattedMessageClass(this, UnformattedMessage, OnGatewayClientUnformattedMessage);
            sendEventOnGatewayClientUnformattedMessageClass.SendEvent();
        }
        /// <summary>
        /// Si verifica quando lo stato dalla connessione tra client e gateway cambia
        /// </summary>
        public void SendEventOnGatewayClientConnectionStatusChange()
        {
            // Public, so callers can raise it too; it reads ConnectionStatus at call time, so the
            // event carries the state measured now rather than a stored flag.
            var sendEventOnGatewayClientConnectionStatusChangeClass = new SendEventOnGatewayClientConnectionStatusChangeClass(this, ConnectionStatus, OnGatewayClientConnectionStatusChange);
            sendEventOnGatewayClientConnectionStatusChangeClass.SendEvent();
        }
        /// <summary>
        /// Si verifica quando sul client avviene un errore non ricollegabile a un operazione inviata al gateway, ad esempio l'impossibilità di connettersi al gateway stesso
        /// </summary>
        private void SendEventOnGatewayClientError(int ErrorCode, string ErrorDescription)
        {
            // Raised by Listening with code 20103 on every failed connect attempt, whereas the
            // status-change event fires only on the first failure of a streak.
            var sendEventOnGatewayClientErrorClass = new SendEventOnGatewayClientErrorClass(this, ErrorCode, ErrorDescription, OnGatewayClientError);
            sendEventOnGatewayClientErrorClass.SendEvent();
        }
        #endregion

        /// <summary>
        /// Creates both shared collections before starting the sender thread, because
        /// ElaborateWriteRequest reads _requiredOperationsToSend as soon as it runs. Any exception
        /// is logged and swallowed, so construction succeeds even if the sender thread failed to
        /// start.
        /// </summary>
        private void Initialize() {
            try
            {
                // A non-generic Queue holding objects; HandleInput calls ToString on each item it
                // dequeues.
                _receivedMessages = new System.Collections.Queue();
                _requiredOperationsToSend = new List<RequiredOperation>();

                //Elaborate Thread (perchè nel metodo scrittura semplice elaborate non è mai chiamato)
                _elaborateWriteThread = new Thread(ElaborateWriteRequest);

                // A newly created Thread is in the Unstarted state, so this test passes here and
                // Start is reached.
                if (_elaborateWriteThread.ThreadState != ThreadState.Running)
                {
                    _elaborateWriteThread.Start();
                }
                return;
            }
            catch (Exception ex)
            {
                this._logger?.LogException(ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return;
            }
        }

        #region Private Methods
        /// <summary>
        /// Runs on _listeningThread. Each pass either reconnects or reads: when ConnectionStatus is
        /// false it discards the old client and, if Host and Port are set, tries to connect with a
        /// back-off pause; when true it drains available bytes into dataIn and turns complete
        /// records into queued messages. dataIn, the decoder and the retry counter exist only for
        /// this thread, so a restart through Connect drops any partial record.
        /// </summary>
        public void Listening()
        {
            // Reads use a 2048-byte buffer; chars is sized with GetMaxCharCount so one decoded
            // chunk always fits.
            byte[] buffer = new byte[2048];
            // The decoder keeps a character split between two reads for the next one.
            System.Text.Decoder decoder = System.Text.Encoding.UTF8.GetDecoder();
            char[] chars = new char[System.Text.Encoding.UTF8.GetMaxCharCount(buffer.Length)];
            int count = 0;
            String dataIn = "";
            // Number of consecutive failed connect attempts, reset to 0 on success and passed by
            // reference to WaitStrategy.
            int tentativi = 0;
            try
            {
                
                // Read from this thread, its own state is Running while it executes, so Abort from
                // Connect or Disconnect is what ends the loop; the outer catch absorbs the
                // resulting exception.
                while (_listeningThread.ThreadState == ThreadState.Running)
                {
                    if (_tcpClient == null)
                    {
                        _tcpClient = new TcpClient();
                    }
                    // Reconnect path: shut down the old socket and discard the client. For a
                    // client that was never connected, Disconnect throws, the catch swallows it
                    // and _tcpClient stays non-null, so that same client is reused for the Connect
                    // attempt below.
                    if (!ConnectionStatus)
                    {
                        try
                        {
                            _tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                            _tcpClient.Client.Disconnect(false);
                            _tcpClient = null;
                        }
                        catch (Exception exdc)
                        {
                            var msg = exdc.Message;
                        }
                        // With an empty Host or a zero Port nothing is attempted and the loop just
                        // idles in 10 ms steps.
                        if (_host != "" && _port != 0)
                        {
                            try
                            {
                                if (_tcpClient == null)
                                {
                                    _tcpClient = new TcpClient();
                                }
                                // Connect blocks this thread until the TCP handshake succeeds or
                                // fails; success resets tentativi, and the next pass, finding
                                // ConnectionStatus true, starts reading.
                                _tcpClient.Connect(this.Host, this.Port);
                                tentativi = 0;
                            }
                            catch (Exception ex)
                            {
                                // The exception text is dropped; the failure is reported only
                                // through the error event carrying code 20103 and the host and
                                // port.
                                var msg = ex.Message;
                                tentativi++;
                                SendEventOnGatewayClientError(20103, "Unable to connect to Final Gateway at " + this.Host + ":" + this.Port.ToString());
                                // The status change is raised only when tentativi has just gone
                                // from 0 to 1, so subscribers get one notice per streak of
                                // failures carrying ConnectionStatus false, while the error event
                                // above fires on every attempt.
                                if (tentativi == 1)
                                {
                                    SendEventOnGatewayClientConnectionStatusChange();
                                }
                                // WaitStrategy receives tentativi by reference, so it may adjust
                                // the counter as well as return the pause that Thread.Sleep takes
                                // in milliseconds.
                                int waitTime = Static.BIG.WaitStrategy(ref tentativi);
                                // The pause is skipped once the thread is no longer running.
                                if (_listeningThread.ThreadState == ThreadState.Running)
                                {
                                    Thread.Sleep(waitTime);
                                }
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // Poll with SelectRead is true when data is waiting and also when the
                            // peer has closed; the following Read tells the two apart by returning
                            // 0 bytes on close.
                            if (_tcpClient.Client.Poll(0, SelectMode.SelectRead))
                            {
                                if (!_tcpClient.Client.Poll(0, SelectMode.SelectError)) //Try to read only when Connection is OK
                                {
                                    // Reads until DataAvailable reports nothing buffered, so one
                                    // pass can gather several chunks; count keeps only the size of
                                    // the last Read.
                                    do
                                    {
                                        count = _tcpClient.GetStream().Read(buffer, 0, buffer.Length);
                                        // Each chunk is appended as is, also with trimming on,
                                        // so separators at a chunk edge are kept. With trimming
                                        // on, each message is trimmed when it is dequeued.
                                        dataIn = dataIn + new string(chars, 0, decoder.GetChars(buffer, 0, count, chars, 0));
                                    }
                                    while ((_tcpClient.GetStream().DataAvailable));
                                    // A last Read of 0 bytes means the peer closed the connection,
                                    // handled by the else branch below, which drops the client so
                                    // the next pass reconnects.
                                    if (_listeningThread.ThreadState == ThreadState.Running && count > 0)
                                    {
                                        if (dataIn.Length > 0)
                                        {
                                            #region Process Data
                                            // Separator mode: records are cut out of dataIn only
                                            // once at least one separator appears in it; otherwise
                                            // dataIn keeps growing across reads until one arrives.
                                            if (_listeningSplitSeparators != null && _listeningSplitSeparators.GetUpperBound(0) >= 0)
                                            {
                                                //If (is Base Gateway) &&  data contains separator
                                                bool ContainsSeparator = false;
                                                for (int i=0;i<= _listeningSplitSeparators.GetUpperBound(0);i++)
                                                {
                                                    if (dataIn.ToString().Contains(_listeningSplitSeparators[i]))
                                                    {
                                                        ContainsSeparator = true;
                                                        break;
                                                    }
                                                }
                                                if (ContainsSeparator)
                                                {
                                                    string[] cmdRecord;
                                                    // With trimming on, empty records are removed by the
                                                    // split itself; with it off they are kept and then
                                                    // skipped in the enqueue loop. Example with CR LF:
                                                    // "A\r\n\r\nB\r\n" splits into {A, B} with trimming
                                                    // and into {A, "", B, ""} without.
                                                    if (_trimReceivedMessage)
                                                    {
                                                        cmdRecord = dataIn.ToString().Split(_listeningSplitSeparators, StringSplitOptions.RemoveEmptyEntries);
                                                    }
                                                    else {
                                                        cmdRecord = dataIn.ToString().Split(_listeningSplitSeparators, StringSplitOptions.None);
                                                    }
                                                    // With RemoveEmptyEntries, a dataIn made only of
                                                    // separators splits into nothing and this block is
                                                    // skipped, leaving dataIn unchanged.
                                                    if (cmdRecord.Length > 0)
                                                    {
                                                        // When dataIn does not end with a separator, the last
                                                        // record is an unterminated tail and is kept for the
                                                        // next read instead of being queued.
                                                        int queuedRecords = cmdRecord.Length;
                                                        string tail = "";
                                                        // Example with CR LF: "A\r\nB\r\nC" splits into {A,
                                                        // B, C}; it does not end with a separator, so
                                                        // queuedRecords drops to 2, A and B are queued and
                                                        // "C" stays in dataIn for the next read to complete.
                                                        // "A\r\nB\r\n" does end with one, so every record is
                                                        // processed and the tail, and therefore dataIn,
                                                        // becomes empty.
                                                        if (!Array.Exists(_listeningSplitSeparators, sep => dataIn.EndsWith(sep)))
                                                        {
                                                            queuedRecords--;
                                                            tail = cmdRecord[queuedRecords];
                                                        }
                                                        // This lock pairs with the one HandleInput takes to
                                                        // dequeue, so the queue is never changed by both
                                                        // threads at once.
                                                        lock (_receivedMessages)
                                                        {
                                                            for (int msg = 0; msg < queuedRecords; msg++)
                                                            {
                                                                // After the loop dataIn is set to the tail.
                                                                if (cmdRecord[msg] != "")
                                                                {
                                                                    // Each record is decrypted on its own before it is
                                                                    // queued, so HandleInput receives the decrypted
                                                                    // text.
                                                                    if (_useCryptography)
                                                                    {
                                                                        cmdRecord[msg] = Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.Rijndael, cmdRecord[msg], CryptoKey);
                                                                    }
                                                                    _receivedMessages.Enqueue(cmdRecord[msg]);
                                                                }
                                                            }

                                                            dataIn = tail;
                                                        }
                                                    }
                                                }
                                            }
                                            //If (is NOT Base Gateway)
                                            else
                                            {
                                                // Without separators the whole accumulated text,
                                                // however many messages it holds, becomes one queued
                                                // message and dataIn is reset; a message that spans
                                                // two reads reaches HandleInput as two pieces.
                                                lock (_receivedMessages)
                                                {
                                                    string Message = dataIn.ToString();
                                                    if (_useCryptography)
                                                    {
                                                        Message = Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.Rijndael, Message, CryptoKey);
                                                    }
                                                    _receivedMessages.Enqueue(Message);
                                                }
                                                dataIn = "";
                                            }
                                            #endregion
                                        }
                                    }
                                    else if (_listeningThread.ThreadState == ThreadState.Running)
                                    {
                                        try
                                        {
                                            // Peer closed: shut down and discard the client, so
                                            // ConnectionStatus reads false and the next pass
                                            // reconnects.
                                            _tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                            _tcpClient.Client.Disconnect(false);
                                        }
                                        catch (Exception exdc)
                                        {
                                            var msg = exdc.Message;
                                        }
                                        _tcpClient = null;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception in the read path drops the connection and pauses this
                            // thread before the loop reconnects; dataIn is not cleared, so its
                            // partial text is kept in front of the next data read.
                            var c = ex.Message;
                            if (_listeningThread != null)
                            {
                                if (_listeningThread.ThreadState == ThreadState.Running)
                                {
                                    try
                                    {
                                        _tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                        _tcpClient.Client.Disconnect(false);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    _tcpClient = null;
                                    // _listeningThread is normally this thread, which is alive
                                    // while this runs, so the loop sleeps its full 101 rounds of
                                    // 100 ms, about 10.1 s, unless the thread is aborted first.
                                    for (int i = 0, loopTo = 100; _listeningThread.IsAlive && i <= loopTo; i++)
                                        Thread.Sleep(100);
                                }
                            }
                        }
                    }
                    // Short pause between passes, so an idle or unconfigured client does not spin
                    // the CPU.
                    Thread.Sleep(10);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Restarts the reader side: aborts the old Listening and HandleInput threads, shuts down
        /// any socket, then starts fresh threads only when Host is non-empty and Port is positive.
        /// It does not wait for the TCP connection, which Listening makes asynchronously; the
        /// status-change event and ConnectionStatus show the outcome.
        /// </summary>
        public bool Connect()
        {
            bool resultValue = true;

            try
            {
                try
                {
                    try
                    {
                        if (_listeningThread != null)
                        {
                            _listeningThread.Abort();
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Fields are nulled in finally blocks so that a failed Abort still lets
                        // the new threads be created further down.
                        _listeningThread = null;
                        try
                        {
                            if (_handleInputThread != null)
                            {
                                _handleInputThread.Abort();
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            _handleInputThread = null;
                            // The old socket is shut down before the field is cleared; if this
                            // throws, the outer catch still reaches the finally that starts new
                            // threads.
                            if (_tcpClient != null)
                            {
                                _tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                _tcpClient.Client.Disconnect(false);    // May not work with some .Net providers   
                            }
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    _listeningThread = null;
                    _handleInputThread = null;
                    //Always close the connection
                    _tcpClient = null;
                    // The new thread objects are stored in their fields before Start, because each
                    // loop tests its own field's ThreadState. With an empty Host or Port 0 the
                    // client is left with no reader threads at all, and only ElaborateWriteRequest
                    // keeps running.
                    if (_host != "" && _port > 0)
                    {
                        _listeningThread = new System.Threading.Thread(Listening);
                        _listeningThread.Start();
                        _handleInputThread = new System.Threading.Thread(HandleInput);
                        _handleInputThread.Start();
                    }
                }
                resultValue = true;
            }
            catch
            {
                // resultValue is true on this path as well, so the return value never signals a
                // failure.
                resultValue = true;
            }
            return resultValue;
        }

        /// <summary>
        /// Stops both reader threads and closes the socket, raising the status-change event only if
        /// the socket was connected. The thread fields keep pointing at the aborted threads and the
        /// sender thread keeps running, so operations that fall due afterwards are NACKed with
        /// CONNECTION_CLOSED until Connect is called again.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                //Close tcp socket
                try
                {
                    if (_listeningThread != null)
                    {
                        _listeningThread.Abort();
                    }
                }
                catch
                {
                }
                finally
                {
                    try
                    {
                        if (_handleInputThread != null)
                        {
                            _handleInputThread.Abort();
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (_tcpClient != null)
                        {
                            // Only a connected client is shut down and reported; a client that is
                            // still connecting or already closed is simply dropped in the finally
                            // below.
                            if (_tcpClient.Connected)
                            {
                                try
                                {
                                    _tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                    _tcpClient.Client.Disconnect(false);    // May not work with some .Net providers
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    // Raised after the shutdown while _tcpClient still refers to
                                    // the closed client, so the event carries ConnectionStatus
                                    // false.
                                    SendEventOnGatewayClientConnectionStatusChange();
                                }
                            }
                        }
                    }
                }
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                // Cleared in finally so every exit leaves no client; Listening has already been
                // aborted and so does not recreate one.
                _tcpClient = null;
            }
        }

        /// <summary>
        /// Runs on _handleInputThread. It polls _receivedMessages, takes one message per pass,
        /// parses it as XML and dispatches on the first attribute of the first GatewayData element.
        /// Besides raising events, it completes a pending WriteWaiting or ReadWaiting by filling
        /// _globalResultEvent and setting _transactEvent.
        /// </summary>
        private void HandleInput()
        {
            //Declaration
            string message;
            //Move to communication layer
            XmlDocument xmlDoc;
            // These locals live across loop passes, so a value that a message does not supply
            // keeps what an earlier message set; ReceivedInstanceGUID, for example, is overwritten
            // only when an InstanceGUID element exists.
            long ReceivedID = -1;
            string ReceivedInstanceGUID = "";
            string ReceivedSourceClientInstanceGUID = "";

            string ReceivedAddress = "";
            string ReceivedTechValue = "";
            string ReceivedValue = "";
            string ReceivedHiLevelDataFormat = "";

            string ReceivedOperationResult = "";
            string ReceivedGatewayErrorDescription = "";
            string ReceivedParameters = "";

            BIG.Static.Enum.InfoLevel ReceivedInfoLevel=BIG.Static.Enum.InfoLevel.Info;
            BIG.Static.Enum.Priority ReceivedPriority= BIG.Static.Enum.Priority.Low;
            BIG.Static.Enum.UpdateCase ReceivedUpdateCase=BIG.Static.Enum.UpdateCase.UpdateCase_Read;

            int ReceivedGatewayErrorCode = 0;
            DateTime ReceivedDateTime = new DateTime();

            message = "";
            try
            {

                while (_handleInputThread.ThreadState == ThreadState.Running)
                {
                    try
                    {
                        // Each pass starts with this short sleep and then handles at most one
                        // message.
                        System.Threading.Thread.Sleep(1);

                        //Verify if messages are present in receivedMessage Collection
                        if (_receivedMessages.Count != 0)
                        {
                            //Get First Message
                            lock (_receivedMessages)
                            {
                                // Count is read outside the lock; within this class only
                                // HandleInput dequeues, so the queue cannot empty between that
                                // check and Dequeue.
                                if (TrimReceivedMessage)
                                {
                                    message = _receivedMessages.Dequeue().ToString().Trim();
                                }
                                else
                                {
                                    message = _receivedMessages.Dequeue().ToString();
                                }
                            }

                            // An empty message, such as a blank record emptied by trimming, is
                            // reported as unformatted rather than parsed.
                            if (message != "")
                            {
                                //Elaborate message
                                try
                                {
                                    xmlDoc = new XmlDocument();
                                    // A null XmlResolver keeps XmlDocument from fetching external
                                    // DTDs or entities while loading gateway text.
                                    xmlDoc.XmlResolver = null;
                                    // Load throws on text that is not well-formed XML, which the
                                    // catch below turns into an unformatted-message event. The
                                    // type is then taken from the first attribute of the first
                                    // GatewayData element whatever that attribute is called; a
                                    // missing element or attribute also throws and ends up in that
                                    // same event.
                                    xmlDoc.Load(new System.IO.StringReader(message));


                                    //Get Information
                                    string BIGGatewayDataType = xmlDoc.GetElementsByTagName("GatewayData")[0].Attributes[0].Value;

                                    var xmlInstanceGUID = xmlDoc.GetElementsByTagName("InstanceGUID");
                                    if (xmlInstanceGUID.Count > 0)
                                    {
                                        ReceivedInstanceGUID = xmlInstanceGUID[0].InnerText;
                                    }

                                    // Required elements are read with [0] and no check, so a
                                    // message lacking any of them throws before its event is
                                    // raised and is reported as unformatted instead; numeric
                                    // fields go through Convert.ToInt32, so an ID outside the int
                                    // range fails the same way.
                                    switch (BIGGatewayDataType)
                                    {
                                        case "Data": //Received Value
                                            // The ID comes from the root element's ID attribute;
                                            // an absent or non-numeric ID makes Convert.ToInt32
                                            // throw.
                                            ReceivedID = Convert.ToInt32(xmlDoc.DocumentElement.GetAttribute("ID"));
                                            ReceivedAddress = xmlDoc.GetElementsByTagName("Address")[0].InnerXml;
                                            ReceivedTechValue = xmlDoc.GetElementsByTagName("TechValue")[0].InnerText;
                                            ReceivedValue = xmlDoc.GetElementsByTagName("Value")[0].InnerText;

                                            // Priority and UpdateCase are numbers cast straight to
                                            // their enums, so an unknown number produces an
                                            // unnamed enum value rather than an error.
                                            ReceivedDateTime = Static.BIG.GetDateTimeWelbeRiaFormat(xmlDoc.GetElementsByTagName("TimeStamp")[0].InnerXml);
                                            ReceivedPriority = (Static.Enum.Priority)Convert.ToInt32((xmlDoc.GetElementsByTagName("Priority")[0].InnerXml));
                                            ReceivedHiLevelDataFormat = (xmlDoc.GetElementsByTagName("HiLevelDataFormat")[0].InnerXml);
                                            ReceivedUpdateCase = (Static.Enum.UpdateCase)Convert.ToInt32((xmlDoc.GetElementsByTagName("UpdateCase")[0].InnerXml));
                                           
                                            // SourceClientGUID is optional; when it is missing the
                                            // value is reset, so unlike the other locals it never
                                            // carries over from an earlier message.
                                            var xmlSourceClientGUID = xmlDoc.GetElementsByTagName("SourceClientGUID");
                                            if (xmlSourceClientGUID.Count > 0)
                                            {
                                                ReceivedSourceClientInstanceGUID = xmlSourceClientGUID[0].InnerXml;
                                            }
                                            else
                                            {
                                                ReceivedSourceClientInstanceGUID = "";
                                            }                                            
                                            SendEventOnGatewayClientDataMessage(ReceivedID, ReceivedInstanceGUID, ReceivedAddress, ReceivedTechValue, ReceivedValue, ReceivedHiLevelDataFormat, ReceivedPriority, ReceivedUpdateCase, ReceivedDateTime, ReceivedSourceClientInstanceGUID);

                                            // ReadWaiting completion requires the same Address,
                                            // UpdateCase_Response, ReadWaiting as the active call,
                                            // and an instance GUID test. If the waiting GUID is
                                            // empty both sides of that test are empty and any
                                            // received GUID passes; otherwise the received GUID
                                            // must be equal to it. Example: waiting "G1" accepts
                                            // "G1" and rejects "G2", while an empty waiting GUID
                                            // accepts both.
                                            if (_waitEvent)
                                            {
                                                string tempWaitingInstanceGUID = "";
                                                
                                                if (_waitingInstanceGUID == "")
                                                {
                                                    tempWaitingInstanceGUID = "";
                                                }
                                                else {
                                                    tempWaitingInstanceGUID = ReceivedInstanceGUID;
                                                }
                                                if (_waitingAddress == ReceivedAddress && _waitingInstanceGUID == tempWaitingInstanceGUID && ReceivedUpdateCase == BIG.Static.Enum.UpdateCase.UpdateCase_Response && _functionWaitEvent == _READ_WAITING)
                                                {
                                                    // Reply fields are copied into the current result
                                                    // object before Set, so the blocked caller reads
                                                    // them only once they are complete.
                                                    _globalResultEvent.Result = true;
                                                    _globalResultEvent.Address = ReceivedAddress;
                                                    _globalResultEvent.HiLevelDataFormat = ReceivedHiLevelDataFormat;
                                                    _globalResultEvent.InstanceGUID = ReceivedInstanceGUID;
                                                    _globalResultEvent.MessageID = ReceivedID;
                                                    _globalResultEvent.Priority = ReceivedPriority;
                                                    _globalResultEvent.TimeStamp = ReceivedDateTime;
                                                    _globalResultEvent.UpdateCase = ReceivedUpdateCase;
                                                    _globalResultEvent.Value = ReceivedValue;
                                                    _transactEvent.Set();
                                                }
                                            }

                                            break;
                                        case "OperationResult": //Ack/Nack
                                            // Result and Parameters are required for both ACK and
                                            // NACK; ErrorCode and ErrorDescription only for NACK.
                                            // Result strings other than these two raise no event.
                                            ReceivedID = Convert.ToInt32(xmlDoc.DocumentElement.GetAttribute("ID"));
                                            ReceivedOperationResult = (xmlDoc.GetElementsByTagName("Result")[0].InnerXml);
                                            ReceivedParameters = xmlDoc.GetElementsByTagName("Parameters")[0].InnerText;
                                            switch (ReceivedOperationResult)
                                            {
                                                // Any NACK received while a wait is active ends it
                                                // with Result false, whatever its message ID and
                                                // whether the active call is WriteWaiting or
                                                // ReadWaiting.
                                                case "NACK":
                                                    ReceivedGatewayErrorCode = Convert.ToInt32(xmlDoc.GetElementsByTagName("ErrorCode")[0].InnerXml);
                                                    ReceivedGatewayErrorDescription = xmlDoc.GetElementsByTagName("ErrorDescription")[0].InnerText;
                                                    SendEventOnGatewayClientConfirmationMessage(ReceivedID, ReceivedInstanceGUID, ReceivedOperationResult, ReceivedGatewayErrorCode, ReceivedGatewayErrorDescription, ReceivedParameters);
                                                    if (_waitEvent)
                                                    {
                                                        _globalResultEvent.Result = false;
                                                        _globalResultEvent.GatewayErrorCode = ReceivedGatewayErrorCode;
                                                        _globalResultEvent.GatewayErrorDescription = ReceivedGatewayErrorDescription;
                                                        _transactEvent.Set();
                                                    }
                                                    break;
                                                // An ACK completes only a WriteWaiting whose message
                                                // ID equals the reply's; ACKs for queued operations
                                                // just raise the confirmation event.
                                                case "ACK":
                                                    SendEventOnGatewayClientConfirmationMessage(ReceivedID, ReceivedInstanceGUID, ReceivedOperationResult, 0, "", ReceivedParameters);
                                                    if (_waitEvent)
                                                    {
                                                        if (ReceivedID == _waitingMessageID && _functionWaitEvent == _WRITE_WAITING)
                                                        {
                                                            _globalResultEvent.Result = true;
                                                            _transactEvent.Set();
                                                        }

                                                    }
                                                    break;
                                            }
                                            break;
                                        // Info messages only raise the info event and never
                                        // complete a wait; all six of their elements are required.
                                        case "Info": //Non-Required notify
                                            ReceivedID = Convert.ToInt32(xmlDoc.DocumentElement.GetAttribute("ID"));
                                            bool ReceivedSpontaneousEmission = Static.Conversion.GetBoolFromObjectValue(xmlDoc.GetElementsByTagName("SpontaneousEmission")[0].InnerText);
                                            ReceivedInfoLevel = (Static.Enum.InfoLevel)Convert.ToInt32(xmlDoc.GetElementsByTagName("InfoLevel")[0].InnerText);
                                            int ReceivedInfoCode = Convert.ToInt32(xmlDoc.GetElementsByTagName("InfoCode")[0].InnerText);
                                            string ReceivedInfoDescription = xmlDoc.GetElementsByTagName("InfoDescription")[0].InnerText;
                                            string ReceivedInfoParameters = xmlDoc.GetElementsByTagName("InfoParameters")[0].InnerText;

                                            SendEventOnGatewayClientInfoMessage(ReceivedID, ReceivedInstanceGUID, ReceivedInfoCode, ReceivedInfoLevel, ReceivedInfoDescription, ReceivedInfoParameters, ReceivedSpontaneousEmission);

                                            break;

                                        // SetupInfo is not parsed further; it only raises the
                                        // connection-status event with the current
                                        // ConnectionStatus.
                                        case "SetupInfo":
                                            //Messaggio ricevuto prima della firma del gateway, non spostare su gateway finale
                                            SendEventOnGatewayClientConnectionStatusChange();
                                            break;

                                        // Unknown types are ignored without raising any event.
                                        default:
                                            break;
                                    }
                                }
                                catch (Exception)
                                {
                                    // Reached for malformed XML, missing elements and failed
                                    // number conversions, and also for any exception that escapes
                                    // one of the event-raising calls above.
                                    SendEventOnGatewayClientUnformattedMessage(message);
                                }
                            }
                            else
                            {
                                SendEventOnGatewayClientUnformattedMessage(message);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Frames one outgoing message: optional Rijndael encryption with CryptoKey, then CR LF
        /// appended, matching the default separator in _listeningSplitSeparators. Example:
        /// "&lt;X/&gt;" without cryptography becomes "&lt;X/&gt;\r\n".
        /// </summary>
        private string CryptMessage(string Message)
        {
            string message = "";

            try
            {
                if (_useCryptography)
                {
                    // Characters 13 and 10 are CR and LF; they are added after encryption so the
                    // separator stays in plain text.
                    message = Static.Cryptography.EncryptMessage(Static.Enum.CryptographyAlgorithm.Rijndael, Message, CryptoKey) + Convert.ToChar(13).ToString() + Convert.ToChar(10).ToString();
                }
                else
                {
                    message = Message + Convert.ToChar(13).ToString() + Convert.ToChar(10).ToString();
                }

            }
            catch
            {
            }
            // Returns an empty string if anything threw; the callers queue or send the result
            // without checking it.
            return message;
        }

        /// <summary>
        /// Aggiunge a Logging l'indirizzo specificato assegnando il valore Log in TechValue
        /// </summary>
        public bool AddressLog(out long MessageID, string InstanceGUID, string Address, string Value, int TimeDelay)
        {
            // The request methods below share one pattern: take the next ID under
            // _globalMessageIDLock, build and frame the message, wrap it in a RequiredOperation
            // and insert it into the send list. On a false return MessageID is either 0, if the ID
            // had not been taken yet, or an ID that was consumed but never queued.
            MessageID = 0;
            try
            {
                //Create Message
                string message;

                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }

                // Returning true only means the operation was queued; the outcome arrives later as
                // a confirmation event, either a NACK raised by ElaborateWriteRequest when it
                // cannot send or an ACK or NACK from the gateway handled in HandleInput.
                message = CryptMessage(Static.MakeMessage.MakeAddressLogMessage(MessageID, InstanceGUID, Address, Value));

                //Send Message
                RequiredOperation RO= new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_AddressLog;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = Address;
                RO.Value = Value;
                                
                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    // TimeDelay counts tenths of a second: TimeDelay 5 gives a send time 500 ms
                    // from now, and 0 makes the entry due on the next sender pass. A negative
                    // value gives a time already past, which is due at once.
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(TimeDelay * 100);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    // The time is pushed forward 1 ms at a time until no queued entry shares it.
                    // Example: with entries already at T and T+1 ms, a new entry computed for T
                    // ends up at T+2 ms.
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }


                    // The Enqueued state set earlier is replaced before the entry becomes visible
                    // to the sender, so entries in the list carry WaitingResponse until
                    // ElaborateWriteRequest changes them.
                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    // Sort uses RequiredOperation's own ordering; ElaborateWriteRequest only looks
                    // at index 0, so that ordering decides which due entry goes out first.
                    _requiredOperationsToSend.Sort();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Rimuove dal Logging l'indirizzo specificato
        /// </summary>
        public bool ResetAddressLog(out long MessageID, string InstanceGUID, string Address, int TimeDelay)
        {
            MessageID = 0;
            try
            {
                //Create Message
                string message;

                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }

                // Same queueing steps as AddressLog without a value; the entry's Value keeps the
                // RequiredOperation default.
                message = CryptMessage(Static.MakeMessage.MakeResetAddressLogMessage(MessageID, InstanceGUID, Address));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_ResetAddressLog;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = Address;

                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    // Same tenths-of-a-second delay: TimeDelay 10 schedules the send one second
                    // from now.
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(TimeDelay * 100);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }


                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }

                return true;

            }
            catch
            {
                return false;
            }
        }

        public bool SetAddressReadInterval(out long MessageID, string InstanceGUID, string Address, string Value, int TimeDelay)
        {
            MessageID = 0;
            try
            {
                //Create Message
                string message;

                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }

                // Value is passed to the message builder unchanged; this class neither parses nor
                // checks it.
                message = CryptMessage(Static.MakeMessage.MakeSetAddressReadIntervalMessage(MessageID, InstanceGUID, Address, Value));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_SetAddressReadInterval;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = Address;
                RO.Value = Value;

                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(TimeDelay * 100);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }


                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }


        public bool ResetAddressReadInterval(out long MessageID, string InstanceGUID, string Address, int TimeDelay)
        {
            MessageID = 0;
            try
            {
                //Create Message
                string message;

                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }
                // Same steps as ResetAddressLog with its own message builder and operation kind.
                message = CryptMessage(Static.MakeMessage.MakeResetAddressReadIntervalMessage(MessageID, InstanceGUID, Address));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_ResetAddressReadInterval;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = Address;

                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(TimeDelay * 100);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }


                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }

                return true;

            }
            catch
            {
                return false;
            }
        }

        public bool Write(out long MessageID, string InstanceGUID, string Address, string Value, BIG.Static.Enum.Priority Priority, BIG.Static.Enum.WriteCase WriteCase, int TimeDelay, string SourceInstanceGUID = "")
        {
            MessageID = 0;
            try
            {
                //Create Message
                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }

                // SourceInstanceGUID is both embedded in the message and kept on the entry. Unlike
                // WriteWaiting, this write goes through the send list, so it honours TimeDelay and
                // reports its result only through confirmation events.
                string message = CryptMessage(Static.MakeMessage.MakeWriteMessage(MessageID, InstanceGUID, Address, Value, Priority, WriteCase, SourceInstanceGUID));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.Write;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = Address;
                RO.Value = Value;
                RO.SourceInstanceGUID = SourceInstanceGUID;



                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    // Writes share the list with every other request, so a Write with TimeDelay 0
                    // may still leave after entries that were already due.
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(TimeDelay * 100);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }


                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }
                
                return true;
            }
            catch (Exception)
            {
                return false;

            }
        }


        /// <summary>
        /// Sends raw text at once, bypassing the send list and CryptMessage: no encryption and no
        /// CR LF are added, so the caller must supply the framing. Returns false when the stream
        /// cannot be written or any exception occurs.
        /// </summary>
        public bool WriteToNetworkStream(string Message)
        {
            bool Writed = false;

            try
            {
                //Write directly to tcp socket
                byte[] myWriteBuffer = new byte[2048];
                // The 2048-byte array is replaced by the GetBytes result, so the whole encoded
                // message is written whatever its length.
                myWriteBuffer = System.Text.Encoding.UTF8.GetBytes(Message);
                // Locking a null _tcpClient throws ArgumentNullException, which the catch turns
                // into false. ElaborateWriteRequest and the waiting methods write to the same
                // stream without taking this lock.
                lock (_tcpClient)
                {
                    if (_tcpClient.GetStream().CanWrite)
                    {
                        _tcpClient.GetStream().Write(myWriteBuffer, 0, myWriteBuffer.Length);
                        Writed = true;
                    }
                }

                return Writed;
            }
            catch (Exception)
            {
                return Writed;
            }
        }


        /// <summary>
        /// Same as the string overload, for bytes the caller has already encoded and framed.
        /// </summary>
        public bool WriteToNetworkStream(byte[] myWriteBuffer)
        {
            bool Writed = false;

            try
            {
                //Write directly to tcp socket
                lock (_tcpClient)
                {
                    if (_tcpClient.GetStream().CanWrite)
                    {
                        _tcpClient.GetStream().Write(myWriteBuffer, 0, myWriteBuffer.Length);
                        Writed = true;
                    }
                }

                return Writed;
            }
            catch (Exception)
            {
                return Writed;
            }
        }
        /// <summary>
        /// Addresses is one string passed unchanged to the message builder; the entry itself
        /// records no address. It is queued with no delay under the read operation kind.
        /// </summary>
        public bool EndPeriodicalRead(out long MessageID, string InstanceGUID, string Addresses, string SourceClientGUID, string SourceWebClientGUID)
        {
            MessageID = 0;
            try
            {
                //Create Message
                string message;

                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }

                message = CryptMessage(Static.MakeMessage.MakeEndPeriodicalReadMessage(MessageID, InstanceGUID, Addresses, SourceClientGUID, SourceWebClientGUID));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_Read;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = "";
                RO.Value = "";

                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    // AddMilliseconds(0) makes the entry due at once; the uniqueness loop may
                    // still move it a few milliseconds later.
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(0);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }


                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// ReadInterval goes only into the message and is not validated here.
        /// </summary>
        public bool StartPeriodicalRead(out long MessageID, string InstanceGUID, string Addresses, int ReadInterval, string SourceClientGUID, string SourceWebClientGUID)
        {
            MessageID = 0;
            try
            {
                //Create Message
                string message;


                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }

                message = CryptMessage(Static.MakeMessage.MakeStartPeriodicalReadMessage(MessageID, InstanceGUID, Addresses, ReadInterval, SourceClientGUID, SourceWebClientGUID));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_Read;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = "";
                RO.Value = "";

                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(0);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }


                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Non-blocking read: the value arrives later as a Data event raised by HandleInput, never
        /// as a return value; ReadWaiting is the blocking variant.
        /// </summary>
        public bool Read(out long MessageID, string InstanceGUID, string Address, int ReadFrom, BIG.Static.Enum.Priority Priority, int TimeDelay)
        {
            MessageID = 0;
            try
            {
                //Create Message
                string message;

                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }
                // ReadFrom and Priority are used only by the message builder; the queued entry
                // keeps neither.
                message = CryptMessage(Static.MakeMessage.MakeReadMessage(MessageID, InstanceGUID, Address, ReadFrom, Priority));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_Read;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = Address;
                RO.Value = "";

                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(TimeDelay * 100);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }


                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }

                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Username and Password are placed in the message by MakeLoginMessage and then framed by
        /// CryptMessage, so they are encrypted only when UseCryptography is on. The last builder
        /// argument is the literal false in this method.
        /// </summary>
        public bool Login(out long MessageID, string InstanceGUID, string Username, string Password, string MachineName, string OperatingSystem, string DisplaySize, string Resolution, string Tag, bool WaitForSynchronize)
        {
            MessageID = 0;
            try
            {
                //Create Message
                string message = "";

                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }

                message = CryptMessage(Static.MakeMessage.MakeLoginMessage(MessageID, InstanceGUID, Username, Password, MachineName, OperatingSystem, DisplaySize, Resolution, Tag, WaitForSynchronize, false));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_Login;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = "";
                RO.Value = "";
                                
                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(0);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }


                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }

                return true;
            }
            catch
            {
                return false;
            }

        }


        /// <summary>
        /// Queued with no delay like Login; its order against other zero-delay requests follows the
        /// 1 ms bumping and the list's sort.
        /// </summary>
        public bool Logout(out long MessageID, string InstanceGUID)
        {
            MessageID = 0;
            try
            {
                //Create Message
                string message ;

                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }

                message = CryptMessage(Static.MakeMessage.MakeLogoutMessage(MessageID, InstanceGUID));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_Logout;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = "";
                RO.Value = "";

                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(0);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend= RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }

                    
                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }

                return true;

            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Richiesta al gateway di informazioni particolari
        /// </summary>
        /// <param name="InfoCode">Tipo di informazione richiesta, riferimento o Static.Enum.GetInfoCode (GatewayMessageInfoCode)</param>
        public bool GetInfo(out long MessageID, string InstanceGUID, int InfoCode)
        {
            // Unlike its siblings, this method logs the exception before returning false and
            // returns through resultValue rather than from inside the try.
            bool resultValue = false;
            MessageID = 0;

            try
            {
                //Create Message

                string Message;
                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }
                // InfoCode is passed to the builder unchecked.
                Message = CryptMessage(Static.MakeMessage.MakeGetInfoMessage(MessageID, InstanceGUID, InfoCode));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = Message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_GetGatewayInfo;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = "";
                RO.Value = "";

                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(0);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }


                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }
                resultValue = true;
            }
            catch (Exception ex)
            {
                this._logger?.LogException(ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return resultValue;
        }

        /// <summary>
        /// Impostazioni di configurazione Client -> Gateway
        /// </summary>
        /// <param name="Configuration">XML con le impostazioni gateway / client</param>
        /// <param name="Force">Forza la riproesione degli indirizzi nel gateway finale</param>
        public bool WriteSetup(out long MessageID, string InstanceGUID, string Configuration, bool Force, bool Save)
        {
            // Configuration, Force and Save are passed to MakeWriteSetupMessage as given; the
            // queued entry keeps none of them.
            MessageID = 0;
            try
            {
                //Create Message
                string message;

                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }

                message = CryptMessage(Static.MakeMessage.MakeWriteSetupMessage(MessageID, InstanceGUID, Configuration, Force, Save));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_WriteSetup;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = "";
                RO.Value = "";

                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(0);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }


                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }

                return true;

            }
            catch
            {
                return false;
            }

        }


        /// <summary>
        /// Ricarica le impostazioni gateway
        /// </summary>
        public bool ReloadSettings(out long MessageID, string InstanceGUID)
        {
            MessageID = 0;
            try
            {
                //Create Message
                string message;

                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }

                // Queued with no delay and no address or value; only the operation kind tells this
                // entry apart from ReloadConfig's.
                message = CryptMessage(Static.MakeMessage.MakeReloadSettingsMessage(MessageID, InstanceGUID));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_ReloadSettings;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = "";
                RO.Value = "";

                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(0);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }

                    
                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }

                return true;

            }
            catch
            {
                return false;
            }

        }


        /// <summary>
        /// Ricarica la configurazione gateway
        /// </summary>
        public bool ReloadConfig(out long MessageID, string InstanceGUID)
        {
            MessageID = 0;
            try
            {
                //Create Message
                string message;

                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }
                // Same zero-delay queueing as ReloadSettings, with its own builder and operation
                // kind.
                message = CryptMessage(Static.MakeMessage.MakeReloadConfigMessage(MessageID, InstanceGUID));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_ReloadConfig;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = "";
                RO.Value = "";

                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(0);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }

                    
                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }

                return true;

            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Verifica l'esistenza dei device specificati
        /// </summary>
        /// <param name="DevicesToPing">Stringa contenente i device da verificare (DeviceA-Separator-DeviceB-Separator...)</param>
        public bool PingDevices(out long MessageID, string InstanceGUID, string DevicesToPing)
        {
            MessageID = 0;
            try
            {
                //Create Message
                string message;

                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }

                // DevicesToPing is also stored as the entry's Value, so the pending operation
                // keeps the text that was sent.
                message = CryptMessage(Static.MakeMessage.MakePingDeviceMessage(MessageID, InstanceGUID, DevicesToPing));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_PingDevices;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = "";
                RO.Value = DevicesToPing;

                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(0);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }
                    
                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }

                return true;


            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Effettua il riordino dei log presentati
        /// </summary>
        public bool RefreshAddressesReadLog(out long MessageID, string InstanceGUID)
        {
            MessageID = 0;
            try
            {
                //Create Message
                string message;

                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }

                // Same zero-delay queueing pattern with its own builder and operation kind.
                message = CryptMessage(Static.MakeMessage.MakeRefreshAddressesReadLogMessage(MessageID, InstanceGUID));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_RefreshAddressesReadLog;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = "";
                RO.Value = "";

                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(0);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }


                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }

                return true;


            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Effettua il riordino del log di lettura
        /// </summary>
        public bool RefreshReadLogSettings(out long MessageID, string InstanceGUID)
        {
            MessageID = 0;
            try
            {
                //Create Message
                string message;

                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }

                // Same zero-delay queueing pattern with its own builder and operation kind.
                message = CryptMessage(Static.MakeMessage.MakeRefreshReadLogSettingsMessage(MessageID, InstanceGUID));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_RefreshReadLogSettings;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = "";
                RO.Value = "";

                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(0);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }


                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }

                return true;

            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Cancella tutti gli indirizzi presentati
        /// </summary>
        public bool DeleteAllAddresses(out long MessageID, string InstanceGUID)
        {
            MessageID = 0;
            try
            {
                //Create Message
                string message;

                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }

                // Same zero-delay queueing pattern; the message carries only the ID and instance
                // GUID.
                message = CryptMessage(Static.MakeMessage.MakeDeleteAllAddressesMessage(MessageID, InstanceGUID));

                //Send Message
                RequiredOperation RO = new RequiredOperation();
                RO.Message = message;
                RO.MessageID = MessageID;
                RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_Enqueued;
                RO.OperationKind = Static.Enum.OperationKind.OperationKind_DeleteAllAddresses;
                RO.InstanceGUID = InstanceGUID;
                RO.Address = "";
                RO.Value = "";

                //Send to collector
                lock (_requiredOperationsToSend)
                {
                    RO.TimeToSend = DateTime.Now.AddMilliseconds(0);

                    //Evita due dateTime uguali x funzionalità di ordinamento
                    int tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    while (tmpInd > -1)
                    {
                        RO.TimeToSend = RO.TimeToSend.AddMilliseconds(1);
                        tmpInd = _requiredOperationsToSend.FindIndex(tmpRO => tmpRO.TimeToSend == RO.TimeToSend);
                    }


                    RO.OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                    _requiredOperationsToSend.Add(RO);
                    _requiredOperationsToSend.Sort();
                }

                return true;
            }
            catch
            {
                return false;
            }

        }

        #region Internal Communication Methods

        /// <summary>
        /// Sender loop on _elaborateWriteThread. Each pass inspects only the head of
        /// _requiredOperationsToSend; once the head's TimeToSend is in the past it writes the
        /// framed bytes if a connected client exists, otherwise it raises a NACK, and it removes
        /// the head either way. Each operation is attempted exactly once, with no retry and no wait
        /// for the gateway's reply before the next one.
        /// </summary>
        private void ElaborateWriteRequest()
        {
            try
            {
                while (_elaborateWriteThread.ThreadState == ThreadState.Running)
                {
                    try
                    {
                        // Count is checked without the lock so an empty list costs no locking; the
                        // head is then read under the lock.
                        if (_requiredOperationsToSend.Count > 0)
                        {
                            lock (_requiredOperationsToSend)
                            {
                                if (_requiredOperationsToSend[0] != null)
                                {
                                    // A head that is not yet due holds back every entry behind it,
                                    // so the list order decides what can leave.
                                    if (_requiredOperationsToSend[0].TimeToSend.CompareTo(DateTime.Now) < 0)
                                    {
                                        try
                                        {
                                            try
                                            {
                                                // Connected can still be true for a peer that has
                                                // closed; a failing Write then lands in the catch
                                                // below and becomes a NACK with code 10 and the
                                                // exception text.
                                                if (_tcpClient != null && _tcpClient.Connected)
                                                {
                                                    try
                                                    {
                                                        byte[] myWriteBuffer = new byte[2048];
                                                        myWriteBuffer = System.Text.Encoding.UTF8.GetBytes(_requiredOperationsToSend[0].Message);
                                                        _tcpClient.GetStream().Write(myWriteBuffer, 0, myWriteBuffer.Length);
                                                        _requiredOperationsToSend[0].OperationResult = BIG.Static.Enum.OperationResult.OperationResult_WaitingResponse;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // These NACK events are raised on the sender thread
                                                        // while the list lock is held.
                                                        SendEventOnGatewayClientConfirmationMessage(_requiredOperationsToSend[0].MessageID,
                                                                                                    _requiredOperationsToSend[0].InstanceGUID,
                                                                                                    "NACK",
                                                                                                    READWRITE_WAITING_ERROR_CODE_EXCEPTION,
                                                                                                    ex.Message,"" );
                                                        _requiredOperationsToSend[0].OperationResult = BIG.Static.Enum.OperationResult.OperationResult_NACK;
                                                    }
                                                }
                                                else
                                                {
                                                    SendEventOnGatewayClientConfirmationMessage(_requiredOperationsToSend[0].MessageID, _requiredOperationsToSend[0].InstanceGUID, "NACK", READWRITE_WAITING_ERROR_CODE_CONNECTION_CLOSED, READWRITE_WAITING_ERROR_CODE_CONNECTION_CLOSED_DESC,"");
                                                    _requiredOperationsToSend[0].OperationResult = BIG.Static.Enum.OperationResult.OperationResult_NACK;
                                                }

                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        finally
                                        {
                                            // Removal in finally makes a due operation leave the
                                            // list whether it was sent, NACKed, or an exception
                                            // escaped.
                                            _requiredOperationsToSend.RemoveAt(0);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Sleeps for READWRITE_WAITING_ERROR_CODE_EXCEPTION milliseconds, that is
                        // 10 ms, after every pass including failed ones, so changing that code
                        // also changes the polling interval.
                        Thread.Sleep(READWRITE_WAITING_ERROR_CODE_EXCEPTION);
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Synchronous write: sends the framed message directly on the socket, bypassing the send
        /// list and any delay, then blocks the caller until HandleInput sees a matching ACK or any
        /// NACK, or until TransactTimeout expires. The returned object is the shared
        /// _globalResultEvent, so only one waiting call may be in flight; a second call replaces
        /// the slot the first one is waiting on.
        /// </summary>
        public DataReceivedMessage WriteWaiting(out long MessageID, string InstanceGUID, string Address, string Value, BIG.Static.Enum.Priority Priority, BIG.Static.Enum.WriteCase WriteCase, string SourceClientGUID = "")
        {
            MessageID = 0;
            _globalResultEvent = new DataReceivedMessage();
            _globalResultEvent.Result = false; //'Setta il valore di default a false

            _globalResultEvent.GatewayErrorCode = READWRITE_WAITING_ERROR_CODE_NOERROR;
            _globalResultEvent.GatewayErrorDescription = READWRITE_WAITING_ERROR_CODE_NOERROR_DESC;
            _globalResultEvent.InternalError = false;

            try
            {
                //Create Message
                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }
                // Request fields are copied into the result first, so a timeout or failure still
                // returns them together with the error code.
                _globalResultEvent.MessageID = MessageID;
                _globalResultEvent.Address = Address;
                _globalResultEvent.InstanceGUID = InstanceGUID;
                _globalResultEvent.Priority = Priority;
                _globalResultEvent.Value = Value;
                string message = CryptMessage(Static.MakeMessage.MakeWriteMessage(MessageID, InstanceGUID, Address, Value, Priority, WriteCase, SourceClientGUID));


                //Send to collector
                if (_tcpClient != null)
                {

                    if (_tcpClient.Connected)
                    {
                        //Transazione
                        _transactEvent.Reset();
                        _waitingMessageID = MessageID;
                        _functionWaitEvent = _WRITE_WAITING;
                        _waitEvent = true;
                        byte[] myWriteBuffer = new byte[2048];
                        myWriteBuffer = System.Text.Encoding.UTF8.GetBytes(message);
                        _tcpClient.GetStream().Write(myWriteBuffer, 0, myWriteBuffer.Length);

                        // WaitOne returns false on timeout; Result then stays false and
                        // InternalError marks a local failure. On success Result is true for a
                        // matching ACK, or false with the gateway's code and text for a NACK.
                        if (!_transactEvent.WaitOne(_transactTimeout, false))
                        {
                            _globalResultEvent.InternalError = true;
                            _globalResultEvent.GatewayErrorCode = READWRITE_WAITING_ERROR_CODE_TIMEOUT;
                            _globalResultEvent.GatewayErrorDescription = READWRITE_WAITING_ERROR_CODE_TIMEOUT_DESC;
                        }
                        // Cleared on the normal return path so later replies stop writing into
                        // this result.
                        _waitEvent = false;
                        return _globalResultEvent;
                    }
                    else
                    {
                        _globalResultEvent.InternalError = true;
                        _globalResultEvent.GatewayErrorCode = READWRITE_WAITING_ERROR_CODE_CONNECTION_CLOSED;
                        _globalResultEvent.GatewayErrorDescription = READWRITE_WAITING_ERROR_CODE_CONNECTION_CLOSED_DESC;
                        return _globalResultEvent;
                    }
                }

                _globalResultEvent.InternalError = true;
                _globalResultEvent.GatewayErrorCode = READWRITE_WAITING_ERROR_CODE_CONNECTION_CLOSED;
                _globalResultEvent.GatewayErrorDescription = READWRITE_WAITING_ERROR_CODE_CONNECTION_CLOSED_DESC;
                return _globalResultEvent;
            }
            catch (Exception ex)
            {
                _globalResultEvent.InternalError = true;
                _globalResultEvent.GatewayErrorCode = READWRITE_WAITING_ERROR_CODE_EXCEPTION;
                _globalResultEvent.GatewayErrorDescription = "Procedure exception! " + ex.Message;
                return _globalResultEvent;
            }

        }

        /// <summary>
        /// Blocking counterpart of Read. It matches the reply by address and instance GUID, not by
        /// message ID, so any Data message for the same address with UpdateCase_Response completes
        /// it, even one answering another request. InternalError is not assigned here on success,
        /// so it keeps whatever a new DataReceivedMessage holds.
        /// </summary>
        public DataReceivedMessage ReadWaiting(out long MessageID, string InstanceGUID, string Address, int ReadFrom, BIG.Static.Enum.Priority Priority)
        {
            MessageID = 0;
            _globalResultEvent = new DataReceivedMessage();
            _globalResultEvent.Result = false; //'Setta il valore di default a false
            _globalResultEvent.GatewayErrorCode = READWRITE_WAITING_ERROR_CODE_NOERROR;
            _globalResultEvent.GatewayErrorDescription = READWRITE_WAITING_ERROR_CODE_NOERROR_DESC;

            try
            {
                //Create Message
                lock (_globalMessageIDLock)
                {
                    _globalMessageID++;
                    MessageID = _globalMessageID;
                }
                _globalResultEvent.MessageID = MessageID;
                _globalResultEvent.Address = Address;
                _globalResultEvent.InstanceGUID = InstanceGUID;
                _globalResultEvent.Priority = Priority;
                string message = CryptMessage(Static.MakeMessage.MakeReadMessage(MessageID, InstanceGUID, Address, ReadFrom, Priority));


                //Send to collector

                if (_tcpClient != null)
                {
                    if (_tcpClient.Connected)
                    {
                        //Transazione
                        _transactEvent.Reset();
                        _waitingAddress = Address;
                        if (InstanceGUID == "")
                        {
                            _waitingInstanceGUID = "";
                        }
                        else
                        {
                            // Appending a space and trimming yields InstanceGUID without leading
                            // or trailing white space, which is the value HandleInput compares.
                            // Example: " G1 " is stored as "G1"; a GUID made only of spaces
                            // becomes empty and then accepts replies with any GUID.
                            _waitingInstanceGUID = InstanceGUID + " ";
                            _waitingInstanceGUID = _waitingInstanceGUID.Trim();
                        }
                        _functionWaitEvent = _READ_WAITING;
                        _waitEvent = true;
                        byte[] myWriteBuffer = new byte[2048];
                        myWriteBuffer = System.Text.Encoding.UTF8.GetBytes(message);
                        _tcpClient.GetStream().Write(myWriteBuffer, 0, myWriteBuffer.Length);

                        // On timeout Result stays false and InternalError is set; a matching Data
                        // reply fills Value, TimeStamp and the other fields before it releases
                        // this wait.
                        if (!_transactEvent.WaitOne(_transactTimeout, false))
                        {
                            _globalResultEvent.InternalError = true;
                            _globalResultEvent.GatewayErrorCode = READWRITE_WAITING_ERROR_CODE_TIMEOUT;
                            _globalResultEvent.GatewayErrorDescription = READWRITE_WAITING_ERROR_CODE_TIMEOUT_DESC;
                        }
                        _waitEvent = false;
                        return _globalResultEvent;
                    }
                    else
                    {
                        _globalResultEvent.InternalError = true;
                        _globalResultEvent.GatewayErrorCode = READWRITE_WAITING_ERROR_CODE_CONNECTION_CLOSED;
                        _globalResultEvent.GatewayErrorDescription = READWRITE_WAITING_ERROR_CODE_CONNECTION_CLOSED_DESC;
                        return _globalResultEvent;
                    }
                }

                _globalResultEvent.InternalError = true;
                _globalResultEvent.GatewayErrorCode = READWRITE_WAITING_ERROR_CODE_CONNECTION_CLOSED;
                _globalResultEvent.GatewayErrorDescription = READWRITE_WAITING_ERROR_CODE_CONNECTION_CLOSED_DESC;
                return _globalResultEvent;
            }
            catch (Exception ex)
            {
                _globalResultEvent.InternalError = true;
                _globalResultEvent.GatewayErrorCode = READWRITE_WAITING_ERROR_CODE_EXCEPTION;
                _globalResultEvent.GatewayErrorDescription = "Procedure exception! " + ex.Message;
                return _globalResultEvent;
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// Example: InstanceGUID "G1", Name "gw", Host "localhost" and Port 5000 give "[G1] - gw
        /// (localhost:5000)".
        /// </summary>
        public override string ToString()
        {
            return string.Format("[{0}] - {1} ({2}:{3})",_instanceGUID,_name,_host,_port);
        }
    }
}
