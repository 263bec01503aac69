/*
 * Wraps an accepted TcpClient as a line-based message connection. BeginRead starts a chain of
 * asynchronous reads, and BuildString turns the received bytes into messages that are raised
 * through LineReceived, AES256-decrypted first when cryptography is on. Outgoing text goes through
 * SendData, which strips control characters, may encrypt it, and puts it on _messageToWrite. A
 * background thread started by the constructor then writes that queue to the network stream as
 * CRLF-terminated lines. The queue is the state shared between callers and the writer thread, and
 * it is guarded by locking on the list itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.Net;
using BIG.Static.Enum;

namespace BIG.Shared.Classes
{
    public class BIGTCPClient
    {
        #region [=== PRIVATE MEMBER ===]

        /// <summary>
        /// Key passed to the AES256 encrypt and decrypt calls; it is read only when
        /// _useCryptography is true.
        /// </summary>
        private volatile string _cryptoKey = "";

        /// <summary>
        /// Receive buffer of 4096 bytes reused by every BeginRead; each completion copies out only
        /// the bytes actually read before the next read starts.
        /// </summary>
        private byte[] _dataArray;
        private StringBuilder _stringBuilder;

        private TcpClient _tcpClient;

        private volatile bool _useCryptography;
        /// <summary>
        /// Selects the framing in BuildString: false splits on CRLF, true takes the whole buffer as
        /// one message once its last byte is ']'.
        /// </summary>
        private bool _usedToReceiveDataFromSalto;
        private bool _isLocalHost = true; // Lascio volutamente TRUE in modo da essere interpretato come non valido nel caso il costruttore non dovesse funzionare

        private bool _receivedKeepAliveResponse;
        private bool _requestedKeepAlive;

        private volatile Logger _logger;

        /// <summary>
        /// Runs ElaborateWriteRequest for the life of the client; Close aborts it and sets the
        /// field to null.
        /// </summary>
        private Thread _elaborateWriteThread;

        /// <summary>
        /// Lines already stripped, and encrypted if enabled, that are waiting for the writer
        /// thread; every change to it locks on the list itself.
        /// </summary>
        private List<string> _messageToWrite = new List<string>();

        /// <summary>
        /// Received bytes not yet framed into a complete message; a partial message stays here
        /// until later reads complete it.
        /// </summary>
        private List<byte> _dataBuffer = new List<byte>();

        #endregion

        #region [=== PUBLIC EVENTS ===]

        public event ClientDisconnectedDelegate Disconnected;
        public event LineReceivedDelegate LineReceived;

        public event ClientExceptionDelegate ClientException;

        #endregion

        #region [=== PUBLIC PROPERTIES ===]

        public bool UsedToReceiveDataFromSalto { get => _usedToReceiveDataFromSalto; set => _usedToReceiveDataFromSalto = value; }
        public bool UseCryptography { get => _useCryptography; set => _useCryptography = value; }
        public string CryptographyKey { get => _cryptoKey; set => _cryptoKey = value; }

        public EndPoint LocalEndPoint { get => _tcpClient.Client.LocalEndPoint; }
        public EndPoint RemoteEndPoint { get => _tcpClient.Client.RemoteEndPoint; }

        /// <summary>
        /// Remote address as text, or an empty string when there is no client, socket or remote
        /// endpoint, or when reading it throws.
        /// </summary>
        public string TCPClientIP
        {
            get
            {
                string ret = "";

                try
                {
                    if (_tcpClient?.Client?.RemoteEndPoint != null)
                    {
                        ret = ((IPEndPoint)_tcpClient.Client.RemoteEndPoint).Address.ToString();
                    }
                }
                catch
                {

                }

                return ret;
            }
        }
        /// <summary>
        /// Remote port, or 0 under the same conditions that make TCPClientIP empty.
        /// </summary>
        public int TCPClientPort
        {
            get
            {
                int ret = 0;

                try
                {
                    if (_tcpClient?.Client?.RemoteEndPoint != null)
                    {
                        ret = ((IPEndPoint)_tcpClient.Client.RemoteEndPoint).Port;
                    }
                }
                catch
                {

                }

                return ret;
            }
        }

        public bool IsLocalHost
        {
            get => _isLocalHost;
        }

        /// <summary>
        /// True only when the socket reports Connected and a zero-timeout Poll in SelectError mode
        /// finds no error; a non-local peer also needs some network interface to be available, and
        /// any exception gives false.
        /// </summary>
        public bool TCPClientConnected
        {
            get
            {
                try
                {
                    if (_isLocalHost || System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                    {
                        if (_tcpClient?.Client != null && _tcpClient.Client.Connected)
                        {
                            return !(_tcpClient.Client.Poll(0, SelectMode.SelectError));
                        }
                    }

                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool ReceivedKeepAliveResponse { get => _receivedKeepAliveResponse; set => _receivedKeepAliveResponse = value; }
        public bool RequestedKeepAlive { get => _requestedKeepAlive; set => _requestedKeepAlive = value; }

        #endregion

        #region [=== PUBLIC METHOD ===]

        /// <summary>
        /// Stores the logger and client, classifies the peer as local or not, then starts the
        /// writer thread; an exception at any step is only logged.
        /// </summary>
        public BIGTCPClient(ref Logger BIGLogger, TcpClient Client)
        {
            try
            {
                _logger = BIGLogger;

                _dataArray = new byte[4096];
                _stringBuilder = new StringBuilder();

                _tcpClient = Client;

                #region [> verifica IP del client se Ã¨ localhost <]

                string ip = this.TCPClientIP;

                _isLocalHost = ip == "127.0.0.1" || ip.ToUpper() == "LOCALHOST";

                if (!_isLocalHost)
                {
                    IPAddress[] localIPs = Dns.GetHostEntry(Dns.GetHostName()).AddressList;

                    foreach (IPAddress address in localIPs)
                    {
                        if (ip == address.ToString())
                        {
                            _isLocalHost = true;

                            break;
                        }
                    }
                }

                #endregion

                if (_elaborateWriteThread != null)
                {
                    _elaborateWriteThread.Abort();
                }

                _elaborateWriteThread = null;
                // The writer starts at once and polls the queue, so SendData works even before
                // BeginRead is called.
                _elaborateWriteThread = new Thread(ElaborateWriteRequest);
                _elaborateWriteThread.Start();
            }
            catch (Exception exc)
            {
                if (_logger != null)
                {
                    _logger.Log(Logger.LOG_ERROR, GetType().Name, "Constructor (TcpClient)", exc.Message);
                }
            }
        }

        /// <summary>
        /// Must be called once to start receiving; each completed read in DoStreamReceive starts
        /// the next one, so only one read on _dataArray is ever pending.
        /// </summary>
        public void BeginRead()
        {
            _tcpClient.GetStream().BeginRead(_dataArray, 0, 4096, DoStreamReceive, null);
        }

        /// <summary>
        /// Riceve i dati dal client
        /// </summary>
        private void DoStreamReceive(IAsyncResult ASyncResult)
        {
            int BytesReceived;

            try
            {
                NetworkStream stream = _tcpClient?.GetStream();

                if (stream != null)
                {
                    BytesReceived = stream.EndRead(ASyncResult);

                    // Zero bytes means the peer closed its side; Disconnected is raised before
                    // Close, so handlers can still read the endpoint.
                    if (BytesReceived < 1)
                    {
                        if (Disconnected != null)
                        {
                            Disconnected(this);
                        }

                        this.Close();

                        return;
                    }

                    // Messages are framed and dispatched before the next read is started, so
                    // LineReceived handlers run on the read callback and a slow handler delays
                    // further reads.
                    this.BuildString(_dataArray.Take(BytesReceived).ToArray());

                    stream.BeginRead(_dataArray, 0, 4096, DoStreamReceive, null);
                }
                else
                {
                    _logger?.LogWarning($"TCP connection stopped with {this}", GetType().Name, nameof(DoStreamReceive));

                    if (Disconnected != null)
                    {
                        Disconnected(this);
                    }

                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as EndRead on a closed socket, is logged and treated as a
                // disconnect.
                _logger.LogException(ex, GetType().Name, nameof(DoStreamReceive), null);

                if (Disconnected != null)
                {
                    Disconnected(this);
                }

                this.Close();
            }
        }

        /// <summary>
        /// Costruisce la stringa di ritorno (se "arriva")
        /// </summary>
        private void BuildString(byte[] Bytes)
        {
            try
            {
                // New bytes go after any leftover partial message, so a message split across reads
                // is put back together.
                _dataBuffer.AddRange(Bytes);

                // One read can hold several messages; the loop dispatches each complete one and
                // stops at the first incomplete remainder.
                while (_dataBuffer.Count > 0)
                {
                    int endOfLine = -1;

                    // The scan ends at Count - 1 because each test looks at the byte after i, so a
                    // buffer with fewer than two bytes never yields a message.
                    for (int i = 0; i < _dataBuffer.Count - 1; i++)
                    {
                        // In CRLF mode the buffer 'AB\r\nC' matches at i = 2, which gives 'AB' and
                        // leaves 'C' buffered; in the other mode ']' must be the very last byte,
                        // so a ']' inside the data never ends a message.
                        if ((_usedToReceiveDataFromSalto == false && _dataBuffer[i] == '\r' && _dataBuffer[i + 1] == '\n') ||
                            (_usedToReceiveDataFromSalto == true && _dataBuffer[i + 1] == ']' && i + 1 == _dataBuffer.Count - 1))
                        {
                            endOfLine = i;

                            if (_usedToReceiveDataFromSalto == false)
                            {
                                break;
                            }
                            else
                            {
                                // Here i equals Count - 2, so adding 2 makes endOfLine equal to
                                // Count and the whole buffer, ']' included, becomes the message;
                                // for '[A]', Count is 3, i is 1 and endOfLine is 3.
                                endOfLine = endOfLine + 2;

                                break;
                            }
                        }
                    }

                    if (endOfLine < 0)
                    {
                        break;
                    }

                    byte[] lineBytes = _dataBuffer.Take(endOfLine).ToArray();

                    if (_usedToReceiveDataFromSalto == false)
                    {
                        // Removes the message plus its two terminator bytes, so the CR and LF are
                        // never part of the delivered text.
                        _dataBuffer.RemoveRange(0, endOfLine + 2);
                    }
                    else
                    {
                        _dataBuffer.RemoveRange(0, endOfLine);
                    }

                    // Decoding happens only on complete messages, so a multi-byte UTF-8 character
                    // split across two reads is still decoded whole.
                    string message = Encoding.UTF8.GetString(lineBytes);
                    if (_useCryptography)
                    {
                        // Each framed message is decrypted on its own, so the peer must encrypt
                        // every line separately.
                        message = Static.Cryptography.DecryptMessage(CryptographyAlgorithm.AES256, message, _cryptoKey);
                    }

                    LineReceived?.Invoke(this, message);
                }
            }
            catch (Exception exc)
            {
                // The failing message has already been removed from the buffer; any complete
                // messages still buffered wait until the next read calls this method.
                _logger?.Log(Logger.LOG_ERROR, GetType().Name, MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Deletes every character with code 0 to 31, including CR, LF and tab, so a message cannot
        /// carry the CRLF that ends lines on the wire; 'A\r\nB\t' becomes 'AB'.
        /// </summary>
        private string RemoveSpecialChars(string Message)
        {
            string ret = Message;

            try
            {
                for (int c = 0; c <= 31; c++)
                {
                    ret = ret.Replace(Convert.ToChar(c).ToString(), "");
                }
            }
            catch (Exception exc)
            {
                if (_logger != null)
                {
                    _logger.Log(Logger.LOG_ERROR, GetType().Name, MethodBase.GetCurrentMethod().Name, exc.Message);
                }
            }

            return ret;
        }

        /// <summary>
        /// Every millisecond the loop checks the queue and, if it holds messages, writes them all
        /// in order while holding the lock, so SendData callers wait during the write.
        /// </summary>
        private void ElaborateWriteRequest()
        {
            string methName = MethodBase.GetCurrentMethod().Name;

            while (_elaborateWriteThread.IsAlive)
            {
                try
                {
                    // The count is read without the lock only as a quick check; the writing and
                    // clearing happen under the lock.
                    if (_messageToWrite.Count > 0)
                    {
                        lock (_messageToWrite)
                        {
                            // A new StreamWriter wraps the network stream on each pass, encodes as
                            // UTF-8 and is flushed after every line.
                            StreamWriter sw = new StreamWriter(_tcpClient.GetStream());

                            // CRLF matches the terminator that BuildString looks for in its
                            // default mode.
                            sw.NewLine = "\r\n";

                            for (int i = 0; i < _messageToWrite.Count; i++)
                            {
                                sw.WriteLine(_messageToWrite[i]);
                                sw.Flush();
                            }

                            // The clear runs only after every write succeeds; if a write throws,
                            // the batch stays queued for the next pass.
                            _messageToWrite.Clear();
                        }
                    }
                }
                catch (Exception exc)
                {
                    // A write failure is logged and reported through ClientException, and the loop
                    // keeps running.
                    _logger.LogException(exc, GetType().Name, methName, "inside WHILE");
                    ClientException?.Invoke(this);
                }
                finally
                {
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>
        /// Does the same stripping, encryption and queuing as the immediate path of SendData, but
        /// returns no result.
        /// </summary>
        private void SendMessage(string Data)
        {
            try
            {
                string messageToSend = RemoveSpecialChars(Data);
                if (_useCryptography)
                {
                    messageToSend = Static.Cryptography.EncryptMessage(CryptographyAlgorithm.AES256, messageToSend, _cryptoKey);
                }

                lock (_messageToWrite)
                {
                    _messageToWrite.Add(messageToSend);
                }
            }
            catch (Exception exc)
            {
                if (_logger != null)
                {
                    _logger.Log(Logger.LOG_ERROR, GetType().Name, MethodBase.GetCurrentMethod().Name + " [void]", exc.Message);
                }
            }
        }

        /// <summary>
        /// Runs on its own thread. It splits the 'text_DELAY=ms' argument built by SendData,
        /// prepares the text, sleeps, then queues it; 'PING_DELAY=500' queues PING after 500 ms.
        /// </summary>
        private void SendDataWithDelay(object MessageObj)
        {
            try
            {
                string msg;
                string MessageToDisplay = MessageObj.ToString();
                string deley = "_DELAY=";

                // The text is cut at the first '_DELAY=', so the message is everything before it.
                msg = MessageToDisplay.Substring(0, MessageToDisplay.IndexOf(deley));
                msg = RemoveSpecialChars(msg);
                if (_useCryptography)
                {
                    msg = Static.Cryptography.EncryptMessage(CryptographyAlgorithm.AES256, msg, _cryptoKey);
                }

                // The delay is the text after the marker; stripping and encryption are done before
                // the sleep, so only the queuing is delayed.
                Thread.Sleep(Convert.ToInt32(MessageToDisplay.Substring(MessageToDisplay.IndexOf(deley) + deley.Length)));

                lock (_messageToWrite)
                {
                    _messageToWrite.Add(msg);
                }
            }
            catch (Exception exc)
            {
                if (_logger != null)
                {
                    _logger.Log(Logger.LOG_ERROR, GetType().Name, MethodBase.GetCurrentMethod().Name, exc.Message);
                }
            }
        }

        /// <summary>
        /// Returns false when the message was queued or its delay thread started, and true when an
        /// exception was caught; either way the actual write happens later on the writer thread.
        /// </summary>
        public bool SendData(string Data, int Delay = 0)
        {
            try
            {
                if (Delay == 0)
                {
                    string messageToSend = RemoveSpecialChars(Data);
                    if (_useCryptography)
                    {
                        messageToSend = Static.Cryptography.EncryptMessage(CryptographyAlgorithm.AES256, messageToSend, _cryptoKey);
                    }
                    lock (_messageToWrite)
                    {
                        _messageToWrite.Add(messageToSend);
                    }
                }
                else
                {
                    // Each delayed send gets its own thread so the caller does not block; messages
                    // with different delays can reach the queue in a different order than they
                    // were sent.
                    Thread SendToPOS = new Thread(SendDataWithDelay);
                    SendToPOS.Start(Data + "_DELAY=" + Delay.ToString());
                }
            }
            catch (Exception exc)
            {
                if (_logger != null)
                {
                    _logger.Log(Logger.LOG_ERROR, GetType().Name, MethodBase.GetCurrentMethod().Name + " [bool]", exc.Message);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Aborts the writer thread first, then closes the TcpClient; anything still queued is not
        /// sent. DoStreamReceive calls this after raising Disconnected.
        /// </summary>
        public void Close()
        {
            try
            {
                _elaborateWriteThread?.Abort();
                _elaborateWriteThread = null;

                _tcpClient.Close();
            }
            catch (Exception exc)
            {
                _logger?.LogException(exc, GetType().Name, nameof(Close), null);
            }
        }

        /// <summary>
        /// Formats the peer as ip:port, which gives ':0' when no remote endpoint is available.
        /// </summary>
        public override string ToString() => $"{TCPClientIP}:{TCPClientPort}";

        #endregion
    }
}
