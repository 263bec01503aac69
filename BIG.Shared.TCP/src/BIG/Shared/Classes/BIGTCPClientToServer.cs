/*
 * Keeps a TCP connection to a configured host and port on a background thread and turns the
 * incoming UTF-8 stream into discrete messages split by configurable separators. Connect starts
 * the Listening loop when host and port are set. That loop reconnects with a delay from
 * Static.BIG.WaitStrategy while the link is down, and otherwise reads up to 2048 bytes at a time,
 * queueing each complete message and raising DataReceived. Callers pull queued messages with
 * GetOldestMessage and send with Write, and both directions share the optional AES key. Disconnect
 * or Dispose aborts the thread and drops the client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Shared.Classes
{
    public class BIGTCPClientToServer
    {
        /// <summary>
        /// May stay null; every log call goes through ?. so logging is optional.
        /// </summary>
        private volatile Logger jalvirenLogger;
        /// <summary>
        /// Replaced by a new TcpClient for each reconnect and set to null whenever the socket is
        /// dropped, so other threads can find it null between attempts.
        /// </summary>
        private volatile TcpClient tcpClient;
        /// <summary>
        /// Non-generic queue of message strings: the listening thread enqueues and GetOldestMessage
        /// dequeues, both under a lock on this object.
        /// </summary>
        private volatile Queue receivedMessages;

        #region Delegates

        public delegate void ConnectionDelegate(BIGTCPClientToServer Sender);
        /// <summary>
        /// Attempt is the count of consecutive failed connects since the last success.
        /// </summary>
        public delegate void ConnectionFailedDelegate(BIGTCPClientToServer Sender, string Host, int Port, int Attempt);
        public delegate void DataReceivedDelegate(BIGTCPClientToServer Sender, string Data);
        public delegate void DisconnectionDelegate(BIGTCPClientToServer Sender);
        public delegate void ExceptionDelegate(BIGTCPClientToServer Sender);

        # endregion

        #region Events
        
        public event ConnectionFailedDelegate ConnectionFailed;
        public event ConnectionDelegate Connection;
        public event DisconnectionDelegate Disconnection;
        public event DataReceivedDelegate DataReceived;
        public event ExceptionDelegate Exception;
        # endregion

        #region Properties

        private string name = "";
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        private string host = "";
        public string Host
        {
            get
            {
                return host;
            }
            // Each set repeats a DNS lookup of the local machine, so setting Host can block or
            // throw.
            set
            {
                host = value;

                // Loopback literal or "localhost" in any letter case counts as local without a
                // lookup.
                isLocalHost = (host == "127.0.0.1" ||
                               host.ToUpper() == "LOCALHOST");

                if (!isLocalHost)
                {
                    IPHostEntry hostOfLocal = Dns.GetHostEntry(Dns.GetHostName());
                    IPAddress[] allIpAdd = hostOfLocal.AddressList;

                    // Otherwise the host is local when it equals the text form of any address of
                    // this machine, e.g. its own LAN address.
                    for (int i = 0; i < allIpAdd.Length; ++i)
                    {
                        if (host == allIpAdd[i].ToString())
                        {
                            isLocalHost = true;
                            break;
                        }
                    }
                }
            }
        }

        private int port;
        public int Port
        {
            get
            {
                return port;
            }
            set
            {
                port = value;
            }
        }
        
        public Logger JALVIRENLogger
        {
            get
            {
                return jalvirenLogger;
            }
            set
            {
                jalvirenLogger = value;
            }
        }

        private volatile bool useCryptography = false;
        public bool UseCryptography
        {
            get
            {
                return useCryptography;
            }
            set
            {
                useCryptography = value;
            }
        }

        private volatile string cryptoKey = "";
        public string CryptographyKey
        {
            get
            {
                return cryptoKey;
            }
            set
            {
                cryptoKey = value;
            }
        }

        /// <summary>
        /// Reads through tcpClient with no null check, so it only works while a client exists.
        /// </summary>
        public EndPoint LocalEndPoint
        {
            get
            {
                return tcpClient.Client.LocalEndPoint;
            }
        }

        public EndPoint RemoteEndPoint
        {
            get
            {
                return tcpClient.Client.RemoteEndPoint;
            }
        }

        /// <summary>
        /// Starts true, so the network-availability check is skipped until a non-local Host is set.
        /// </summary>
        private bool isLocalHost = true;
        public bool IsLocalHost
        {
            get
            {
                return isLocalHost;
            }
        }

        public bool ConnectionStatus
        {
            get
            {
                try
                {
                    // True only when a socket exists and reports Connected, and the host is local
                    // or some network interface is up, so loopback links count even with no
                    // network. Socket.Connected reflects the last I/O on the socket, so a silently
                    // dropped peer can read as connected until a read fails.
                    return ((isLocalHost || NetworkInterface.GetIsNetworkAvailable()) &&
                            tcpClient != null && tcpClient.Client != null && tcpClient.Client.Connected);
                }

                catch (Exception ex)
                {
                    jalvirenLogger?.Log(Logger.LOG_ERROR, GetType().Name, "ConnectionStatus", ex.Message);
                    return false;
                }
            }
        }

        # endregion

        #region Constructors
        public BIGTCPClientToServer()
        {
            try
            {
                Initialize();
            }
            catch { }
        }

        /// <summary>
        /// Exceptions from Initialize are swallowed, as in the parameterless constructor.
        /// </summary>
        public BIGTCPClientToServer(string Name)
        {
            try
            {
                name = Name;
                Initialize();
            }
            catch { }
        }

        /// <summary>
        /// Dispose(false) only marks the object disposed; Disconnect runs only on an explicit
        /// Dispose.
        /// </summary>
        ~BIGTCPClientToServer()
        {
            try
            {
                Dispose(false);
            }
            catch { }
        }

        private void Initialize()
        {
            receivedMessages = new Queue();
        }

        #endregion

        private bool IsDisposed = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// IsDisposed is set in finally even when Disconnect throws, so every later call does
        /// nothing.
        /// </summary>
        protected void Dispose(bool Disposing)
        {
            try
            {
                if (!IsDisposed)
                {
                    if (Disposing)
                    {
                        Disconnect();
                    }
                }
            }
            catch { }
            finally
            {
                IsDisposed = true;
            }
        }

        private volatile List<string> messageToWrite = new List<string>();

        /// <summary>
        /// Default framing is CRLF-terminated lines.
        /// </summary>
        private string[] listeningSplitSeparators = { "\r\n" };
        /// <summary>
        /// Nulls the array, which makes Listening deliver each read's text whole until a separator
        /// is added again.
        /// </summary>
        public void ClearListeningSplitSeparators()
        {
            try
            {
                Array.Clear(listeningSplitSeparators, 0, listeningSplitSeparators.Length);
                listeningSplitSeparators = null;
            }

            catch (Exception ex)
            {
                jalvirenLogger?.Log(Logger.LOG_ERROR, GetType().Name, "ClearListeningSplitSeparators", ex.Message);
            }
        }

        /// <summary>
        /// Grows the array by one and stores the new separator last, e.g. the default {"\r\n"} plus
        /// "\n" gives {"\r\n","\n"}; after a clear the first call builds a one-element array.
        /// </summary>
        public void AddListeningSplitSeparator(string NewSeparator)
        {
            try
            {
                if (listeningSplitSeparators == null)
                {
                    listeningSplitSeparators = new string[1];
                }

                else
                {
                    Array.Resize(ref listeningSplitSeparators, listeningSplitSeparators.Length + 1);
                }

                listeningSplitSeparators[listeningSplitSeparators.GetUpperBound(0)] = NewSeparator;
            }

            catch (Exception ex)
            {
                jalvirenLogger?.Log(Logger.LOG_ERROR, GetType().Name, "AddListeningSplitSeparator", ex.Message);
            }
        }

        /// <summary>
        /// Applied only when GetOldestMessage dequeues; DataReceived handlers get the untrimmed
        /// text.
        /// </summary>
        private bool trimReceivedMessage = true;
        public bool TrimReceivedMessage
        {
            get
            {
                return trimReceivedMessage;
            }
            set
            {
                trimReceivedMessage = value;
            }
        }
        /// <summary>
        /// Handlers run on the calling thread; Listening starts separate threads for
        /// ConnectionFailed, Connection and Disconnection so they do not stall the loop, while
        /// DataReceived runs inline.
        /// </summary>
        private void SendEventConnectionFailed(string Host, int Port, int Attempt)
        {
            if (ConnectionFailed != null)
                ConnectionFailed(this, Host, Port, Attempt);
        }

        private void SendEventConnection()
        {
            if (Connection != null)
                Connection(this);
        }

        private void SendEventDisconnection()
        {
            if (Disconnection != null)
                Disconnection(this);
        }

        private void SendEventDataReceived(string Data)
        {
            if (DataReceived != null)
                DataReceived(this, Data);
        }

        /// <summary>
        /// Comparing the current status with the previous pass detects the down-to-up edge, so
        /// Connection is raised once per reconnect.
        /// </summary>
        private bool actualConnectionStatus = false;
        private bool oldConnectionStatus = false;
        private Thread listeningThread = null;
        private void Listening()
        {
            // The decoder lives across reads, so a multi-byte UTF-8 character split between two
            // reads is completed on the next one; qChars is sized by GetMaxCharCount(2048) so one
            // read's output always fits.
            Byte[] qBytes = new byte[2048];
            int TwoKB = 0;
            Decoder qDecoder = Encoding.UTF8.GetDecoder();
            char[] qChars = new char[Encoding.UTF8.GetMaxCharCount(qBytes.Length)];

            // Holds decoded text not yet ended by a separator, carried across reads.
            string qData   = "";

            int connectionFailedCounter = 0;

            try
            {
                // Abort moves the state away from Running, which ends the loop at its next check.
                while (listeningThread.ThreadState == ThreadState.Running)
                {
                    if (tcpClient == null)
                    {
                        tcpClient = new TcpClient(AddressFamily.InterNetwork);
                    }

                    actualConnectionStatus = ConnectionStatus;

                    if (actualConnectionStatus == false)
                    {
                        // Tears down the stale socket before retrying; on a client that never
                        // connected Disconnect throws, the error is logged and the same client is
                        // reused for the Connect below.
                        try
                        {
                            tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                            tcpClient.Client.Disconnect(false);
                            tcpClient = null;
                        }

                        catch (Exception ex)
                        {
                            jalvirenLogger?.Log(Logger.LOG_ERROR, GetType().Name, "Listening 1", ex.Message);
                        }

                        // With no host or port, no attempt is made and the loop idles in 10 ms
                        // steps.
                        if (host != "" && port != 0)
                        {
                            try
                            {
                                if (tcpClient == null)
                                {
                                    tcpClient = new TcpClient();
                                }

                                // Blocks until the connect succeeds or throws; a success resets
                                // the failure count.
                                tcpClient.Connect(Host, Port);
                                
                                connectionFailedCounter = 0;
                            }

                            catch
                            {
                                // A server that stays down yields one Disconnection on the first
                                // failure, then a ConnectionFailed with a rising count on each
                                // attempt.
                                connectionFailedCounter += 1;

                                Thread connectionFailedThread = new Thread(() => SendEventConnectionFailed(host, port, connectionFailedCounter));
                                connectionFailedThread.Start();

                                if (connectionFailedCounter == 1)
                                {
                                    Thread disconnectionThread = new Thread(() => SendEventDisconnection());
                                    disconnectionThread.Start();
                                }

                                // The counter goes in by reference and the result is the sleep in
                                // milliseconds; the sleep is skipped if an abort arrived
                                // meanwhile.
                                int EstimatedTimeUntilReconnection = Static.BIG.WaitStrategy(ref connectionFailedCounter);
                                
                                if (listeningThread.ThreadState == ThreadState.Running)
                                    Thread.Sleep(EstimatedTimeUntilReconnection);
                            }
                        }
                    }

                    else
                    {
                        try
                        {
                            // oldConnectionStatus is updated at the bottom of every pass, so this
                            // fires only on the first pass after connecting.
                            if (oldConnectionStatus != actualConnectionStatus)
                            {
                                Thread connectionThread = new Thread(() => SendEventConnection());
                                connectionThread.Start();
                            }

                            // Blocks until data arrives; 0 means the peer closed the connection,
                            // handled in the branch below.
                            TwoKB = tcpClient.GetStream().Read(qBytes, 0, qBytes.Length);

                            qData += new string(qChars, 0, qDecoder.GetChars(qBytes, 0, TwoKB, qChars, 0));

                            if (listeningThread.ThreadState == ThreadState.Running && TwoKB > 0)
                            {
                                if (qData.Length > 0)
                                {
                                    // A null array after ClearListeningSplitSeparators falls to
                                    // the else branch.
                                    if (listeningSplitSeparators != null && listeningSplitSeparators.GetUpperBound(0) >= 0)
                                    {
                                        bool AnyOfListeningSplitSeparatorsFound = false;
                                        for (int i = 0; i <= listeningSplitSeparators.GetUpperBound(0); i++)
                                        {
                                            if (qData.ToString().Contains(listeningSplitSeparators[i]))
                                            {
                                                AnyOfListeningSplitSeparatorsFound = true;
                                                break;
                                            }
                                        }

                                        if (AnyOfListeningSplitSeparatorsFound)
                                        {
                                            // Empty entries are dropped. For "A\r\nB\r\n", A and B
                                            // are queued and the buffer is emptied; for "A\r\nB",
                                            // A is queued and B stays in the buffer.
                                            string[] qMessages = qData.ToString().Split(listeningSplitSeparators, StringSplitOptions.RemoveEmptyEntries);

                                            int qCompleteMessages = qMessages.Length;
                                            string qFragment = "";
                                            // qData.EndsWith serves as the predicate over the
                                            // separators; if the buffer does not end with one, the
                                            // last piece is held back. The length check guards the
                                            // index, since a buffer of only separators splits to
                                            // nothing.
                                            if (!Array.Exists(listeningSplitSeparators, qData.EndsWith) && qMessages.Length > 0)
                                            {
                                                qCompleteMessages--;
                                                qFragment = qMessages[qCompleteMessages];
                                            }

                                            // When the buffer held only separators, nothing is
                                            // queued and qData keeps them; RemoveEmptyEntries
                                            // drops them again at the next split.
                                            if (qMessages.Length > 0)
                                            {
                                                // DataReceived handlers run while this lock is held,
                                                // so a GetOldestMessage caller waits until they
                                                // return.
                                                lock (receivedMessages)
                                                {
                                                    for (int i = 0; i < qCompleteMessages; ++i)
                                                    {
                                                        if (qMessages[i] != "")
                                                        {
                                                            // Decryption is per message after splitting, which
                                                            // matches Write appending EOL after encrypting.
                                                            if (useCryptography)
                                                            {
                                                                qMessages[i] = Cryptography.DecryptMessage(CryptographyAlgorithm.AES, qMessages[i], cryptoKey);
                                                            }

                                                            receivedMessages.Enqueue(qMessages[i]);

                                                            SendEventDataReceived(qMessages[i]);
                                                        }
                                                    }

                                                    // The buffer keeps only the unterminated fragment.
                                                    qData = qFragment;
                                                }
                                            }
                                        }
                                    }

                                    else
                                    {
                                        // Without separators each read's text is one message, so a
                                        // message spread over two reads arrives as two, and two
                                        // messages in one read arrive as one.
                                        lock (receivedMessages)
                                        {
                                            string oneMessageWellFormatted = qData.ToString();

                                            if (useCryptography)
                                            {
                                                oneMessageWellFormatted = Cryptography.DecryptMessage(CryptographyAlgorithm.AES, oneMessageWellFormatted, cryptoKey);
                                            }

                                            receivedMessages.Enqueue(oneMessageWellFormatted);

                                            SendEventDataReceived(oneMessageWellFormatted);
                                        }

                                        qData = "";
                                    }
                                }
                            }

                            else if (listeningThread.ThreadState != ThreadState.Running || TwoKB == 0)
                            {
                                // An abort was requested after the read, or the peer closed the
                                // connection, so the socket is closed and dropped.
                                try
                                {
                                    tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                    tcpClient.Client.Disconnect(false);
                                }

                                catch (Exception ex)
                                {
                                    string Ignore = ex.Message;
                                }
                                
                                // A null client makes the next pass build a new one and see status
                                // false, so it reconnects. Disconnection is not raised here; it
                                // comes only if the first reconnect attempt fails.
                                tcpClient = null;
                            }
                        }

                        catch (Exception ex)
                        {
                            // A read error such as a reset drops the client. Since the thread is
                            // alive, the wait below runs 101 times at 100 ms, about 10.1 seconds,
                            // before the loop tries to reconnect.
                            string Ignore = ex.Message;
                            
                            if (listeningThread.ThreadState == ThreadState.Running)
                            {
                                try
                                {
                                    tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                    tcpClient.Client.Disconnect(false);
                                }

                                catch (Exception)
                                { }

                                tcpClient = null;

                                for (int i = 0, imax = 100; listeningThread.IsAlive && i <= imax; i++)
                                {
                                    Thread.Sleep(100);
                                }
                            }
                        }
                    }

                    // Saved for the edge check that raises Connection.
                    oldConnectionStatus = actualConnectionStatus;
                    
                    // Keeps the loop from spinning while there is nothing to read or no host to
                    // try.
                    Thread.Sleep(10);
                }
            }

            catch (Exception ex)
            {
                // Any exception leaving the loop, including the thread's abort, is logged here and
                // ends the thread.
                jalvirenLogger?.Log(Logger.LOG_ERROR, GetType().Name, "Listening 2", ex.Message);
            }
        }
        
        /// <summary>
        /// Starts listening from scratch: it aborts any running thread, shuts the old socket, then
        /// starts a new Listening thread only when host is non-empty and port is positive. Returns
        /// true in every case, even when no thread starts, so callers learn the state from
        /// ConnectionStatus or the Connection event.
        /// </summary>
        public bool Connect()
        {
            try
            {
                try
                {
                    try
                    {
                        if (listeningThread != null)
                        {
                            listeningThread.Abort();
                        }
                    }

                    catch { }
                    finally
                    {
                        listeningThread = null;

                        if (tcpClient != null)
                        {
                            tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                            tcpClient.Client.Disconnect(false);
                        }
                    }
                }

                catch { }
                finally
                {
                    listeningThread = null;
                    tcpClient = null;

                    if (host != "" && port > 0)
                    {
                        // The connect itself happens on this thread, so Connect returns before any
                        // socket exists.
                        listeningThread = new Thread(new ThreadStart(Listening));
                        listeningThread.Start();                    
                    }
                }
            }

            catch (Exception ex)
            {
                jalvirenLogger?.Log(Logger.LOG_ERROR, GetType().Name, "Connect", ex.Message);
            }

            return true;
        }

        /// <summary>
        /// The thread is aborted first so it cannot reconnect after the socket is shut.
        /// Disconnection is raised on the caller's thread, and only when the client reported
        /// Connected. tcpClient is nulled in finally whatever happens.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (listeningThread != null)
                {
                    try
                    {
                        listeningThread.Abort();
                    }

                    catch { }
                }

                if (tcpClient != null && tcpClient.Connected == true)
                {
                    try
                    {
                        tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                        tcpClient.Client.Disconnect(false);
                    }

                    catch { }
                    finally
                    {
                        SendEventDisconnection();
                    }
                }
            }

            catch (Exception ex)
            {
                jalvirenLogger?.Log(Logger.LOG_ERROR, GetType().Name, "Disconnect", ex.Message);
            }
            finally
            {
                tcpClient = null;
            }
        }

        /// <summary>
        /// Returns false with an empty string when the queue is empty or an error occurs; messages
        /// come out in arrival order.
        /// </summary>
        public bool GetOldestMessage(out string OldestMessage)
        {
            OldestMessage = "";

            try
            {
                if (receivedMessages.Count > 0)
                {
                    lock (receivedMessages)
                    {
                        if (trimReceivedMessage)
                        {
                            // Trim removes leading and trailing white space from the returned text
                            // only.
                            OldestMessage = receivedMessages.Dequeue().ToString().Trim();
                        }

                        else
                        {
                            OldestMessage = receivedMessages.Dequeue().ToString();
                        }

                        return true;
                    }
                }

                else
                {
                    return false;
                }
            }

            catch (Exception ex)
            {
                jalvirenLogger?.Log(Logger.LOG_ERROR, GetType().Name, "GetOldestMessage", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Encrypts first when enabled, then appends EOL in clear so the receiver can split on EOL
        /// before decrypting; EOL should match one of the peer's separators, e.g. "\r\n".
        /// </summary>
        public bool Write(string Message, string EOL)
        {
            try
            {
                Byte[] RequestBytes = new byte[4096];
                string Request = "";

                if (useCryptography)
                {
                    Request = Cryptography.EncryptMessage(CryptographyAlgorithm.AES, Message, cryptoKey) + EOL;
                }

                else
                {
                    Request = Message + EOL;
                }

                // The UTF-8 bytes of the whole request are written in one call.
                RequestBytes = Encoding.UTF8.GetBytes(Request);

                // Locking on the client keeps concurrent writes from interleaving; with no client
                // the lock throws and the catch returns false.
                lock (tcpClient)
                {
                    if (tcpClient.GetStream().CanWrite == true)
                    {
                        tcpClient.GetStream().Write(RequestBytes, 0, RequestBytes.Length);

                        return true;
                    }

                    else
                    {
                        return false;
                    }
                }
            }

            catch (Exception ex)
            {
                jalvirenLogger?.Log(Logger.LOG_ERROR, GetType().Name, "Disconnect", ex.Message);
                return false;
            }
        }
    }
}
