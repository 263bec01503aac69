/*
 * Keeps a TCP link to the FIAS host named in the SETTINGS table, runs the LS/LD/LR/LA handshake
 * over it and turns incoming key and guest records into database rows and replies. Four
 * long-running threads share two queues. Listening reads the socket into receivedMessages, and
 * HandleInput drains it, either advancing currentStatus or starting one worker thread per KR, KM,
 * KZ, KD, GI, GO or GC record. ElaborateWriteRequest frames and writes whatever SendMessage put
 * into sendMessages, and KeepAlive, started by Listening after a connect, sends LS until the link
 * is LA_ACTIVE. Construct first (this starts the writer), then call Connect or Reconnect, and
 * Dispose to stop.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.Globalization;
using BIGServer3;
using System.Net;
using System.Net.NetworkInformation;
using BIG.Static;
using System.Collections;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using System.Collections.Generic;
using BIG.Calrara.Managers.AcccessManager.PMS;

namespace BIG.Calrara.Managers.AcccessManager.Models.FIAS
{
    internal partial class FIASClient : IDisposable
    {
        /// <summary>
        /// Logger, query helper and server object are taken by ref in the constructor and shared by
        /// every worker thread; bigQuery also supplies the connection string for all settings reads
        /// and SQL.
        /// </summary>
        private Shared.Classes.Logger bigLogger;
        private BIGServer bigSrv3;
        private Database.BIGQuery bigQuery;

        /// <summary>
        /// Sent as the IF and V# fields of the LD record built in Send_LD_LR_LA.
        /// </summary>
        private const string INTERFACE_TYPE = "DL";
        private const string VERSION = "2.1";

        /// <summary>
        /// Raw inbound strings: Listening fills this queue and HandleInput drains it, and both lock
        /// the queue object around Enqueue and Dequeue.
        /// </summary>
        volatile private Queue receivedMessages;
        /// <summary>
        /// Outbound records waiting for ElaborateWriteRequest; SendMessage adds to it from the
        /// input thread and from the per-record worker threads.
        /// </summary>
        volatile private Queue sendMessages;
        /// <summary>
        /// Replaced by Listening on every reconnect and set to null by Connect, Disconnect and the
        /// error paths, so the other threads can meet null at any moment and rely on their catch
        /// blocks.
        /// </summary>
        volatile private TcpClient tcpClient;
        /// <summary>
        /// Listening sets this after a reconnect when a KeepAlive thread already exists, which cuts
        /// KeepAlive's current wait short so LS goes out within about 100 ms; KeepAlive clears it
        /// after every wait.
        /// </summary>
        volatile private bool exitKeepAliveWaitingLoop;

        /// <summary>
        /// Connect creates the listening and input threads, Listening creates the keepalive thread
        /// after a successful connect, and Initialize creates the writer; each loop runs while its
        /// own thread reports ThreadState.Running.
        /// </summary>
        private Thread keepAliveThread;
        private Thread listeningThread;
        private Thread handleInputThread;
        private Thread elaborateWriteThread;

        /// <summary>
        /// All in seconds. connectionInterval and laInterval become counts of 100 ms sleeps (10
        /// gives 101 sleeps, about 10.1 s), and waitingRelatedRequest becomes milliseconds in the
        /// correlation SQL (5 gives 5000). The constructor sets these defaults and overrides them
        /// from SETTINGS only when a port is configured.
        /// </summary>
        private int connectionInterval;
        private int readInterval;
        private int sendInterval;
        private int laInterval;
        private int waitingRelatedRequest;
        /// <summary>
        /// Appended to GA and GD dates and parsed with the pattern yyyyMMdd HH:mm, so each must
        /// look like HH:mm, for example 14:00; any other shape makes ParseExact throw inside the
        /// record handlers.
        /// </summary>
        private string defaultArrivalTime;
        private string defaultDepartureTime;

        /// <summary>
        /// HandleInput raises one of these after an LE record: OnReConnectRequest unless
        /// currentStatus is CLOSING, otherwise OnDisconnectRequest. Both run on the input thread,
        /// which ends right after.
        /// </summary>
        public event FidelioInterfaceDisconnectRequestEventHandler OnDisconnectRequest;
        public event FidelioInterfaceReConnectRequestEventHandler OnReConnectRequest;

        private bool isLocalHost;
        private string host;
        private int port;
        /// <summary>
        /// Link state shared by all threads without locking. Listening sets CONNECTED or NONE,
        /// KeepAlive sets LA_REQUEST and HandleInput moves it to LD_ACTIVE or LA_ACTIVE, while
        /// reading Connected resets it to NONE whenever the socket checks fail.
        /// </summary>
        private Static.Enum.FIASStatus currentStatus;

        /// <summary>
        /// Builds the client and reads its link settings. Initialize runs first, so the queues and
        /// writer thread exist even if a settings lookup throws. Every exception is caught, which
        /// can leave host empty or port zero, and Connect then starts no threads. Example:
        /// PMS_FIASHost set and PMS_FIASPort 0 logs port not specified and keeps every interval at
        /// its default.
        /// </summary>
        public FIASClient(string DefaultArrivalTime, string DefaultDepartureTime, ref Shared.Classes.Logger BIGLogger, ref Database.BIGQuery BIGQuery, ref BIGServer BIGServer3)
        {
            connectionInterval = 10;
            readInterval = 3;
            sendInterval = 5;
            laInterval = 120;
            waitingRelatedRequest = 5;
            host = "";
            isLocalHost = true;

            try
            {
                Initialize();
                bigLogger = BIGLogger;
                bigQuery = BIGQuery;
                bigSrv3 = BIGServer3;
                defaultArrivalTime = DefaultArrivalTime;
                defaultDepartureTime = DefaultDepartureTime;
                // PMS_FIASHost is read from the NAME/VALUE rows of SETTINGS with an empty default;
                // a blank value skips all the other settings.
                host = Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_FIASHost", "VALUE", "", true);
                if (host.Trim().Length > 0)
                {
                    // Besides the loopback names, the host is compared with every address in this
                    // machine's own DNS entry, so a configured LAN address of the local machine
                    // also counts as local.
                    isLocalHost = host == "127.0.0.1" || host.ToUpper() == "LOCALHOST";
                    if (!isLocalHost)
                    {
                        IPAddress[] hostAddresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
                        foreach (IPAddress hostAddress in hostAddresses)
                        {
                            if (host == hostAddress.ToString())
                            {
                                isLocalHost = true;
                                break;
                            }
                        }
                    }
                    // A port of zero or less leaves the intervals at their defaults, and Connect
                    // will then start nothing.
                    port = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_FIASPort", "VALUE", 0, true);
                    if (port > 0)
                    {
                        // Each timeout falls back to the value already in its field when the
                        // setting row is missing.
                        connectionInterval = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_FIASConnectionTimeout", "VALUE", connectionInterval, true);
                        readInterval = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_FIASReadLineTimeout", "VALUE", readInterval, true);
                        sendInterval = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_FIASSendTimeout", "VALUE", sendInterval, true);
                        laInterval = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_FIASLATimeout", "VALUE", laInterval, true);
                        waitingRelatedRequest = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_FIASWaitingRelatedRequest", "VALUE", waitingRelatedRequest, true);
                        // All three configuration outcomes are written under the EXCEPTION log
                        // category.
                        bigLogger.Log((int)Static.Enum.LogCategory.EXCEPTION, "FidelioInterface will be connected to host " + host + ":" + port.ToString());
                    }
                    else
                    {
                        bigLogger.Log((int)Static.Enum.LogCategory.EXCEPTION, "FidelioInterface: port not specified.");
                    }
                }
                else
                {
                    bigLogger.Log((int)Static.Enum.LogCategory.EXCEPTION, "FidelioInterface: host not specified.");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs Dispose(false), which only sets IsDisposed; threads and the socket are left as they
        /// are, and any exception is caught so it cannot leave the finalizer thread.
        /// </summary>
        ~FIASClient()
        {
            try
            {
                Dispose(false);
            }
            catch
            {
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Guards Dispose so that the disconnect and the writer abort run at most once per
        /// instance.
        /// </summary>
        private bool IsDisposed = false;

        /// <summary>
        /// Full shutdown: it disconnects, aborts the writer thread and suppresses the finalizer,
        /// whose Dispose(false) would have nothing left to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// True only when the network is up (or the host is local) and the socket exists, reports
        /// Connected and shows no pending error. A false result from these checks also sets
        /// currentStatus to NONE, so merely reading this property can reset the link state. An
        /// exception returns false without touching the status.
        /// </summary>
        private bool Connected
        {
            get
            {
                try
                {
                    // Socket.Connected reflects only the last operation, so a zero-timeout Poll
                    // with SelectError is added; it catches an error already pending on the socket
                    // without blocking.
                    bool isConnected = ((isLocalHost || NetworkInterface.GetIsNetworkAvailable()) && tcpClient != null && tcpClient.Client != null && tcpClient.Client.Connected && !tcpClient.Client.Poll(0, SelectMode.SelectError));
                    if (!isConnected)
                    {
                        currentStatus = Static.Enum.FIASStatus.NONE;
                    }
                    return isConnected;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Creates both queues and starts the writer thread. The constructor calls this before any
        /// setting is read, so ElaborateWriteRequest is already polling an empty queue while
        /// tcpClient is still null.
        /// </summary>
        private void Initialize()
        {
            receivedMessages = new Queue();
            sendMessages = new Queue();
            elaborateWriteThread = new Thread(new ThreadStart(ElaborateWriteRequest));
            // A freshly created thread is Unstarted, so this test passes and the writer starts
            // here, once per object.
            if (elaborateWriteThread.ThreadState != ThreadState.Running)
            {
                elaborateWriteThread.Start();
            }
        }

        /// <summary>
        /// Dispose interface.
        /// </summary>
        /// <param name="Disposing">False when dispose is called automatically.</param>
        protected void Dispose(bool Disposing)
        {
            if (!this.IsDisposed)
            {
                if (Disposing)
                {
                    Disconnect();
                    try
                    {
                        if (elaborateWriteThread != null)
                        {
                            // Only Dispose(true) stops the writer; after Disconnect alone, it
                            // keeps polling sendMessages.
                            elaborateWriteThread.Abort();
                        }
                    }
                    catch { }
                    finally
                    {
                        IsDisposed = true;
                    }
                }
            }
            IsDisposed = true;
        }
        #endregion

        /// <summary>
        /// Instances a new TcpLink and starts the keepAlives.
        /// </summary>
        public void Reconnect()
        {
            Disconnect();
            Connect();
        }

        /// <summary>
        /// Instances a new TcpLink and starts the keepAlives.
        /// </summary>
        public bool Connect()
        {
            bool retVal = true;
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
                    catch
                    {
                    }
                    finally
                    {
                        try
                        {
                            if (handleInputThread != null)
                            {
                                handleInputThread.Abort();
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            try
                            {
                                if (keepAliveThread != null)
                                {
                                    // A keepalive thread sleeping in its wait is interrupted, so
                                    // its Thread.Sleep throws ThreadInterruptedException and the
                                    // thread ends through its outer catch; a thread in any other
                                    // state is aborted.
                                    if (keepAliveThread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                                    {
                                        keepAliveThread.Interrupt();
                                    }
                                    else
                                    {
                                        keepAliveThread.Abort();
                                    }
                                }
                            }
                            catch
                            {
                            }
                            finally
                            {
                                // DontLinger set to false with Disconnect(false) closes the
                                // connection without allowing the socket to be reused. If Client
                                // is null, the exception lands in the outer catch and the finally
                                // below still runs.
                                if (tcpClient != null)
                                {
                                    tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                    tcpClient.Client.Disconnect(false);
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    // All references are cleared before the new threads start, so Listening always
                    // begins by creating a new TcpClient, and KeepAlive is created again only
                    // after a connect.
                    listeningThread = null;
                    handleInputThread = null;
                    keepAliveThread = null;
                    tcpClient = null;
                    // A host made only of blanks left port at zero in the constructor, so this
                    // test starts no threads for it either.
                    if (host != "" && port > 0)
                    {
                        listeningThread = new Thread(new ThreadStart(Listening));
                        listeningThread.Start();
                        handleInputThread = new Thread(new ThreadStart(HandleInput));
                        handleInputThread.Start();
                    }
                }
                retVal = true;
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Stops the same three threads as Connect but starts nothing. The socket is shut down and
        /// the status set to NONE only when tcpClient still reports Connected; otherwise tcpClient
        /// keeps its reference until the next Connect.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (listeningThread != null)
                {
                    listeningThread.Abort();
                }
            }
            catch
            {
            }
            finally
            {
                try
                {
                    if (handleInputThread != null)
                    {
                        handleInputThread.Abort();
                    }
                }
                catch
                {
                }
                finally
                {
                    try
                    {
                        if (keepAliveThread != null)
                        {
                            if (keepAliveThread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                            {
                                keepAliveThread.Interrupt();
                            }
                            else
                            {
                                keepAliveThread.Abort();
                            }
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (tcpClient != null && tcpClient.Connected)
                        {
                            try
                            {
                                tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                tcpClient.Client.Disconnect(false);
                            }
                            catch
                            {
                            }
                            finally
                            {
                                currentStatus = Static.Enum.FIASStatus.NONE;
                                tcpClient = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// It will be started in another thread, runs continously waiting for messages.
        /// </summary>
        private void Listening()
        {
            // Reads use 2048-byte chunks, and currentMessage collects the chunks of one burst
            // until it is queued.
            byte[] Buffer = new byte[2048];
            int Length = 0;
            string currentMessage = "";
            int numTent = 0;

            try
            {
                while (listeningThread.ThreadState == ThreadState.Running)
                {
                    if (tcpClient == null)
                    {
                        tcpClient = new TcpClient();
                    }
                    // The old socket is shut down first; when tcpClient is a new, never-connected
                    // client, Disconnect throws, and the catch simply moves on to the connect
                    // attempt.
                    if (!Connected)
                    {
                        try
                        {
                            tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                            tcpClient.Client.Disconnect(false);
                            tcpClient = null;
                        }
                        catch (Exception ex)
                        {
                            string E_Message = ex.Message;
                        }
                        if (host != "" && port != 0)
                        {
                            try
                            {
                                if (tcpClient == null)
                                {
                                    tcpClient = new TcpClient();
                                }
                                tcpClient.Connect(host, port);
                                // CONNECTED means the socket is open but no handshake has run yet;
                                // KeepAlive moves the status on to LA_REQUEST.
                                currentStatus = Static.Enum.FIASStatus.CONNECTED;
                                numTent = 0;
                                // A first connect starts KeepAlive. After a reconnect with an
                                // existing keepalive thread, the flag wakes it instead, so the
                                // handshake starts without waiting out laInterval.
                                if (keepAliveThread == null)
                                {
                                    keepAliveThread = new Thread(new ThreadStart(KeepAlive));
                                    keepAliveThread.Start();
                                }
                                else
                                {
                                    exitKeepAliveWaitingLoop = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                string E_Message = ex.Message;
                                currentStatus = Static.Enum.FIASStatus.NONE;
                                try
                                {
                                    // After a failed connect, a keepalive thread that is neither
                                    // running nor sleeping is aborted and its reference cleared,
                                    // so the next successful connect starts a new one; a sleeping
                                    // one is kept and woken later.
                                    if (keepAliveThread != null && keepAliveThread.ThreadState != ThreadState.Running && keepAliveThread.ThreadState != ThreadState.WaitSleepJoin)
                                    {
                                        keepAliveThread.Abort();
                                    }
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    if (keepAliveThread != null && keepAliveThread.ThreadState != ThreadState.Running && keepAliveThread.ThreadState != ThreadState.WaitSleepJoin)
                                    {
                                        keepAliveThread = null;
                                    }
                                }
                                numTent++;
                                // Wait before the next attempt: connectionInterval 10 gives
                                // newReconnectTime 100 and, with the inclusive bound, 101 sleeps
                                // of 100 ms, about 10.1 s. The wait stops early only if this
                                // thread is no longer alive.
                                int newReconnectTime = connectionInterval * 10;
                                for (int i = 0; listeningThread.IsAlive && i <= newReconnectTime; i++) { Thread.Sleep(100); };
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // With a zero timeout, SelectRead is true when data is waiting or the
                            // peer has closed, and the SelectError test excludes a failed socket;
                            // when neither holds, this pass only sleeps 10 ms.
                            if (tcpClient.Client.Poll(0, SelectMode.SelectRead) && !tcpClient.Client.Poll(0, SelectMode.SelectError))
                            {
                                // Reading continues while the stream still has bytes ready, so one
                                // queued message is whatever arrived in one burst. Two records
                                // arriving together become one string, and one record split across
                                // two bursts becomes two strings.
                                do
                                {
                                    Length = tcpClient.GetStream().Read(Buffer, 0, Buffer.Length);
                                    // Each chunk is decoded with code page 437 and trimmed, then
                                    // the whole accumulated text is passed through
                                    // StripControlChars again.
                                    currentMessage += System.Text.Encoding.GetEncoding(437).GetString(Buffer, 0, Length).Trim();
                                    currentMessage = Static.BIG.StripControlChars(currentMessage);
                                }
                                while (tcpClient.GetStream().DataAvailable);

                                // A last Read of zero bytes means the peer closed the connection,
                                // so the else branch drops the socket and sets NONE, and the next
                                // pass reconnects without the reconnect wait.
                                if (listeningThread.ThreadState == ThreadState.Running && Length > 0)
                                {
                                    if (currentMessage.Length > 0)
                                    {
                                        lock (receivedMessages)
                                        {
                                            // Uses the same lock object that HandleInput takes
                                            // while dequeuing.
                                            receivedMessages.Enqueue(currentMessage.ToString());
                                        }
                                        currentMessage = "";
                                    }
                                }
                                else if (listeningThread.ThreadState == ThreadState.Running)
                                {
                                    try
                                    {
                                        tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                        tcpClient.Client.Disconnect(false);
                                    }
                                    catch (Exception ex)
                                    {
                                        string E_Message = ex.Message;
                                    }
                                    currentStatus = Static.Enum.FIASStatus.NONE;
                                    tcpClient = null;
                                }
                            }
                            // Restarts KeepAlive when an earlier failure cleared it while this
                            // socket is connected.
                            if (keepAliveThread == null)
                            {
                                keepAliveThread = new Thread(new ThreadStart(KeepAlive));
                                keepAliveThread.Start();
                            }

                        }
                        catch (Exception ex)
                        {
                            string E_Message = ex.Message;
                            // On a read error, the socket is dropped, a dead keepalive thread is
                            // cleared, and the loop waits the full reconnect interval before
                            // trying again.
                            if (listeningThread.ThreadState == ThreadState.Running)
                            {
                                try
                                {
                                    tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                    tcpClient.Client.Disconnect(false);
                                }
                                catch (Exception)
                                {
                                }
                                currentStatus = Static.Enum.FIASStatus.NONE;
                                tcpClient = null;
                                try
                                {
                                    if (keepAliveThread != null && keepAliveThread.ThreadState != ThreadState.Running && keepAliveThread.ThreadState != ThreadState.WaitSleepJoin)
                                    {
                                        keepAliveThread.Abort();
                                    }
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    if (keepAliveThread != null && keepAliveThread.ThreadState != ThreadState.Running && keepAliveThread.ThreadState != ThreadState.WaitSleepJoin)
                                    {
                                        keepAliveThread = null;
                                    }
                                }
                                int newReconnectTime = connectionInterval * 10;
                                for (int i = 0; listeningThread.IsAlive && i <= newReconnectTime; i++) { Thread.Sleep(100); };
                            }
                        }
                    }

                    // The 10 ms pause keeps the loop from spinning when no data is ready.
                    Thread.Sleep(10);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Every laInterval seconds (120 gives 1201 sleeps of 100 ms, about 120 s), it sets
        /// LA_REQUEST and sends LS unless the link is already LA_ACTIVE. Because the status test
        /// comes first, Connected is not read while LA_ACTIVE. A dropped link therefore shows here
        /// only after Listening's own Connected check has reset the status to NONE.
        /// </summary>
        private void KeepAlive()
        {
            try
            {
                while (keepAliveThread.ThreadState == ThreadState.Running)
                {
                    try
                    {
                        if (currentStatus != Static.Enum.FIASStatus.LA_ACTIVE && Connected)
                        {
                            currentStatus = Static.Enum.FIASStatus.LA_REQUEST;
                            Send_LS();
                        }

                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        int newLATime = laInterval * 10;

                        // The wait ends early when exitKeepAliveWaitingLoop is set, and the flag
                        // is cleared afterwards so one wake-up shortens only one wait. An
                        // Interrupt during this sleep throws out of the finally, and the thread
                        // ends through the outer catch.
                        for (int i = 0; keepAliveThread.IsAlive && i <= newLATime && !exitKeepAliveWaitingLoop; i++) { Thread.Sleep(100); };

                        exitKeepAliveWaitingLoop = false;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pop the outcoming messages stuck and sends it in TcpLink stream.
        /// </summary>
        private void ElaborateWriteRequest()
        {
            string currentMessage = "";

            try
            {
                while (elaborateWriteThread.ThreadState == ThreadState.Running)
                {
                    try
                    {
                        // Count is read outside the lock, but only this thread dequeues, so a
                        // positive count still holds once the lock is taken.
                        if (sendMessages.Count > 0)
                        {
                            lock (sendMessages)
                            {
                                // Trim removes only the surrounding blanks; the framing characters
                                // are added below.
                                currentMessage = sendMessages.Dequeue().ToString().Trim();
                            }
                            if (currentMessage != "" && tcpClient.Connected)
                            {
                                try
                                {
                                    // Each record is framed as 0x02, the text, 0x03 and CRLF, and
                                    // written with StreamWriter's default UTF-8 encoding. The
                                    // writer is flushed but not disposed, because disposing it
                                    // would also close the shared network stream.
                                    StreamWriter sw = new StreamWriter(tcpClient.GetStream());
                                    sw.NewLine = "\r\n";
                                    sw.WriteLine(((char)0x02).ToString() + currentMessage + ((char)0x03).ToString());
                                    sw.Flush();
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        Thread.Sleep(10);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pops the stuck messages.
        /// Checks the type of messages received, decodes them and handles these.
        /// Decoded values are passed through the event.
        /// </summary>
        private void HandleInput()
        {
            string currentMessage = "";
            try
            {
                bool sendLE = false;
                // The loop also ends once an LE has been handled, so this thread exits, and only
                // Connect starts another.
                while ((handleInputThread.ThreadState == ThreadState.Running) && (!sendLE))
                {
                    try
                    {
                        if (receivedMessages.Count > 0)
                        {
                            lock (receivedMessages)
                            {
                                currentMessage = receivedMessages.Dequeue().ToString().Trim();
                            }
                            if (currentMessage != "")
                            {
                                string rawMessage = currentMessage;
                                // RemoveEmptyEntries drops the empty token after the trailing '|',
                                // so fiasData[0] is the record type. A message made only of
                                // separators gives an empty array; the resulting exception is
                                // caught and the message skipped.
                                string[] fiasData = currentMessage.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                                // Every message is traced in full before dispatch; types without a
                                // case below are traced and otherwise ignored.
                                bigLogger.Log((int)Static.Enum.LogCategory.TRACE, "PMS FIAS: Received message from FIAS Server " + currentMessage);
                                switch (fiasData[0].ToString())
                                {
                                    // LA is accepted only after this side has started the
                                    // handshake, and it is answered only in LA_REQUEST, when the
                                    // host replied to our LS with LA directly. Example: after
                                    // CONNECTED, KeepAlive sends LS and sets LA_REQUEST, the host
                                    // sends LS, and we send LD/LR/LA (LD_ACTIVE). The host's LA
                                    // then sets LA_ACTIVE without a reply, and KeepAlive stops
                                    // sending LS. An LA in CONNECTED or NONE is ignored.
                                    case "LA":
                                        {
                                            if (currentStatus == Static.Enum.FIASStatus.LA_REQUEST || currentStatus == Static.Enum.FIASStatus.LD_ACTIVE || currentStatus == Static.Enum.FIASStatus.LINK_START || currentStatus == Static.Enum.FIASStatus.LA_ACTIVE)
                                            {
                                                if (currentStatus == Static.Enum.FIASStatus.LA_REQUEST)
                                                {
                                                    Send_LA();
                                                }
                                                currentStatus = Static.Enum.FIASStatus.LA_ACTIVE;
                                            }
                                        }
                                        break;
                                    case "LE":
                                        {
                                            // Setting the flag ends the loop after this pass;
                                            // messages still queued stay unprocessed until a new
                                            // input thread runs.
                                            sendLE = true;
                                        }
                                        break;
                                    case "LS":
                                        {
                                            // An LS while CONNECTED or NONE is ignored until
                                            // KeepAlive moves to LA_REQUEST. Send_LD_LR_LA runs on
                                            // this thread and sleeps 4 s in total, so input
                                            // processing pauses meanwhile.
                                            if (currentStatus == Static.Enum.FIASStatus.LD_ACTIVE || currentStatus == Static.Enum.FIASStatus.LINK_START || currentStatus == Static.Enum.FIASStatus.LA_REQUEST)
                                            {
                                                currentStatus = Static.Enum.FIASStatus.LD_ACTIVE;
                                                Send_LD_LR_LA();
                                            }
                                        }
                                        break;


                                    case "KR":
                                        {
                                            // rawMessage and fiasData are declared inside the loop
                                            // body, so each lambda captures its own message and
                                            // later iterations cannot change it.
                                            Thread newThread = new Thread(() =>
                                            {
                                                KeyRequest(rawMessage, fiasData);
                                            });
                                            newThread.Start();
                                        }
                                        break;
                                    case "KM":
                                        {
                                            Thread newThread = new Thread(() =>
                                            {
                                                KeyDataChange(rawMessage, fiasData);
                                            });
                                            newThread.Start();
                                        }
                                        break;
                                    case "KZ":
                                        {
                                            Thread newThread = new Thread(() =>
                                            {
                                                KeyRead(rawMessage, fiasData);
                                            });
                                            newThread.Start();
                                        }
                                        break;
                                    case "KD":
                                        {
                                            Thread newThread = new Thread(() =>
                                            {
                                                KeyDelete(rawMessage, fiasData);
                                            });
                                            newThread.Start();
                                        }
                                        break;
                                    case "GI":
                                        {
                                            Thread newThread = new Thread(() =>
                                            {
                                                GuestIn(rawMessage, fiasData);
                                            });
                                            newThread.Start();
                                        }
                                        break;
                                    case "GO":
                                        {
                                            Thread newThread = new Thread(() =>
                                            {
                                                GuestOut(rawMessage, fiasData);
                                            });
                                            newThread.Start();
                                        }
                                        break;
                                    case "GC":
                                        {
                                            Thread newThread = new Thread(() =>
                                            {
                                                GuestChange(rawMessage, fiasData);
                                            });
                                            newThread.Start();
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        Thread.Sleep(10);
                    }
                }
                // The events are raised on this thread just before it ends; with no subscriber,
                // nothing drains receivedMessages until Connect starts a new input thread.
                if (sendLE)
                {
                    if (currentStatus != Static.Enum.FIASStatus.CLOSING)
                    {
                        if (OnReConnectRequest != null)
                        {
                            OnReConnectRequest();
                        }
                    }
                    else
                    {
                        if (OnDisconnectRequest != null)
                        {
                            OnDisconnectRequest();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pushes MessageToSend into sendMessages queue which will be sent.
        /// </summary>
        /// <param name="MessageToSend">The message to send.</param>
        private void SendMessage(string MessageToSend)
        {
            sendMessages.Enqueue(MessageToSend);
            bigLogger.Log((int)Static.Enum.LogCategory.TRACE, "PMS FIAS: SendMessage to FIAS Server " + MessageToSend);
        }

        /// <summary>
        /// Current local time as six-digit yyMMdd and HHmmss strings, the shape used for every DA
        /// and TI field this class sends; 14:30:05 gives TI 143005.
        /// </summary>
        private void GetFidelioFormatDateTime(out string Date, out string Time)
        {
            DateTime currentDateTime = DateTime.Now;
            Date = currentDateTime.ToString("yyMMdd");
            Time = currentDateTime.ToString("HHmmss");

        }

        /// <summary>
        /// Link start stamped with the current DA and TI; KeepAlive calls it after setting
        /// LA_REQUEST.
        /// </summary>
        private void Send_LS()
        {
            string Date = "";
            string Time = "";
            GetFidelioFormatDateTime(out Date, out Time);
            SendMessage("LS|DA" + Date + "|TI" + Time + "|");
        }
        /// <summary>
        /// Takes one timestamp so the LD and the closing LA carry the same date and time.
        /// </summary>
        private void Send_LD_LR_LA()
        {
            string Date = "";
            string Time = "";
            GetFidelioFormatDateTime(out Date, out Time);
            Send_LD_LR_LA(Date, Time);
        }

        /// <summary>
        /// Answers a host LS. It sends LD with version and interface type, then the LR records
        /// verbatim in this fixed order, then LA. The writer takes one record every 10 ms, so these
        /// 500 ms pauses set the spacing on the wire and add 4 s to the calling input thread.
        /// </summary>
        private void Send_LD_LR_LA(string Date, string Time)
        {
            SendMessage("LD|DA" + Date + "|TI" + Time + "|V#" + VERSION + "|IF" + INTERFACE_TYPE + "|");
            Thread.Sleep(500);
            SendMessage("LR|RIGI|FLG#RNGSDAGAGDGFGNGTTIWSGLA0A1A2A3A4A5A6A7A8A9|");
            Thread.Sleep(500);
            SendMessage("LR|RIGO|FLG#RNGSDASFTIWS|");
            Thread.Sleep(500);
            SendMessage("LR|RIGC|FLG#RNGSDAGAGDGFGNGTTIWSROGLA0A1A2A3A4A5A6A7A8A9|");
            Thread.Sleep(500);
            SendMessage("LR|RIKD|FLKCRNWSDAG#SITI|");
            Thread.Sleep(500);
            SendMessage("LR|RIKR|FLKCKTRNWSK#DADTG#GAGDGGGNKOSITIKOSI$1$2A0A1A2A3A4A5A6A7A8A9|");
            Thread.Sleep(500);
            SendMessage("LR|RIKA|FLASCTKCWSDATI$2|");
            Thread.Sleep(500);
            SendMessage("LR|RIKM|FLG#KCRNROWS$1$2A0A1A2A3A4A5A6A7A8A9DADTGAGDGNIDRTTI|");
            Thread.Sleep(500);
            SendMessage("LR|RIKZ|FLASCTKCRNWSDADTGNG#GDKOTI|");
            Thread.Sleep(500);
            // The closing LA reuses the LD's date and time rather than a fresh stamp.
            SendMessage("LA|DA" + Date + "|TI" + Time + "|");
        }

        /// <summary>
        /// Sent from HandleInput only when the host answers our LS with LA.
        /// </summary>
        private void Send_LA()
        {
            string Date = "";
            string Time = "";
            GetFidelioFormatDateTime(out Date, out Time);
            SendMessage("LA|DA" + Date + "|TI" + Time + "|");
        }

        private void Send_LE()
        {
            string Date = "";
            string Time = "";
            GetFidelioFormatDateTime(out Date, out Time);
            SendMessage("LE|DA" + Date + "|TI" + Time + "|");
        }

        /// <summary>
        /// Turns split record tokens into a tag-to-value table. The first two characters of a token
        /// are the tag, and the token with that tag removed is the value. Tokens shorter than two
        /// characters are skipped, and a repeated tag keeps its first value. Example: KR, RN101,
        /// WS7 give KR with an empty value, RN 101 and WS 7.
        /// </summary>
        private Hashtable RequestData(string[] Request)
        {
            Hashtable fields = new Hashtable(Request.GetUpperBound(0) + 1);
            for (int index = 0; index <= Request.GetUpperBound(0); index++)
            {
                if (Request[index].Length > 1)
                {
                    string fieldTag = Request[index].Substring(0, 2);
                    // Replace strips every occurrence of the tag, not only the leading one, so a
                    // token RN10RN2 yields 102.
                    string fieldValue = Request[index].Replace(fieldTag, "");
                    if (!fields.ContainsKey(fieldTag))
                    {
                        fields.Add(fieldTag, fieldValue);
                    }
                }
            }
            return fields;
        }

        /// <summary>
        /// Returns Value unchanged when it parses as a long under invariant rules, otherwise
        /// DefaultValue, so the result can be placed unquoted in SQL. Example: 42 stays 42 and 4A2
        /// becomes the default. A missing RT passed in as NULL fails to parse and comes back as the
        /// default NULL literal.
        /// </summary>
        private string ToSQLNumber(string Value, string DefaultValue)
        {
            long number;
            // NumberStyles.Integer accepts surrounding blanks and a leading sign, and the original
            // text is returned, so a value with blanks keeps them in the SQL.
            return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? Value : DefaultValue;
        }

        #region KEY

        /// <summary>
        /// Answers a KZ request by reading a card on the gateway whose Description matches the KC
        /// keycoder, then replying with a KZ record. On DONE, the reply carries room, reservation,
        /// expiry and surname taken from the card. Other read results reply KO with a short reason,
        /// and an unknown keycoder replies Keycoder not found. Exceptions are logged and send no
        /// reply.
        /// </summary>
        private void KeyRead(string RawRequest, string[] Request)
        {
            try
            {
                // Every handler stores the raw request before parsing any field; its ID is later
                // written into the record row.
                BIGPMSRawRequestDB pMSRawRequestDB = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                pMSRawRequestDB.PMSKind = Static.Enum.PMS.ORACLE_FIAS;
                pMSRawRequestDB.Request = RawRequest;
                pMSRawRequestDB.SaveChanges("");
                Hashtable fields = RequestData(Request);
                // A missing KC becomes 0, which matches only a gateway whose Description is 0.
                string keycoder = fields.ContainsKey("KC") ? fields["KC"].ToString() : "0";
                string wordSystem = Static.Conversion.StrToSQL(fields.ContainsKey("WS") ? fields["WS"].ToString() : "");
                List<BIGGatewayDB> cardProgrammerGateways;
                if (bigQuery.GetGateways(bigQuery.ConnectionString, out cardProgrammerGateways))
                {
                    // Matching ignores case and surrounding blanks on both sides.
                    int idx = cardProgrammerGateways.FindIndex(cardProgrammerGateway => cardProgrammerGateway.Description.Trim().ToUpper() == keycoder.Trim().ToUpper());
                    if (idx >= 0)
                    {
                        List<BIGGatewaySettingDB> gatewaySettings;
                        // Settings are filtered by gateway ID and the name CardProgrammer_Kind. An
                        // empty result makes gatewaySettings[0] throw, which is caught and logged,
                        // and a false return skips the reply entirely.
                        if (bigQuery.GetGatewaySettingsByWhere(" ID_GATEWAY = " + cardProgrammerGateways[idx].ID + " AND NAME='CardProgrammer_Kind'", out gatewaySettings))
                        {

                            Static.Enum.CardWriteResult result;
                            string roomCode = "";
                            string G_hash = "";
                            int IDCard = 0;

                            // The first matching setting value is converted to int and mapped to a
                            // card-programmer kind; a non-numeric value throws, is logged, and no
                            // reply goes out.
                            result = bigQuery.ReadCardWithGateway(ref bigSrv3, "it", cardProgrammerGateways[idx].InstanceGUID, Conversion.GetmanufacturerSystemCardProgrammerFromIDX(Convert.ToInt32(gatewaySettings[0].Value)), 0, out roomCode, out G_hash, out IDCard);

                            string date;
                            string time;
                            string homeRoomNumber = "";
                            GetFidelioFormatDateTime(out date, out time);
                            // Results other than the eight handled cases send no reply.
                            switch (result)
                            {
                                case Static.Enum.CardWriteResult.DONE:
                                    {
                                        string G_reservationCode = "";
                                        string G_expirationDate = "";
                                        string G_expirationTime = "";
                                        string G_customerSurname = "";
                                        // Without a card ID, the OK reply carries only the date
                                        // and time; room, reservation, expiry and surname stay
                                        // empty.
                                        if (IDCard > 0)
                                        {
                                            List<Database.Classes.Web.BIGEnvironment> environments;
                                            Exception E_exception;
                                            if (bigQuery.WWW_GetEnvironmentByWhereClause(" AND ENVIRONMENT.ID IN (SELECT ID_ENVIRONMENT FROM [CARD_ENVIRONMENT] WHERE ID_CARD=" + IDCard + " AND VALID=1) AND (ENVIRONMENT.TYPE_ENVIRONMENT=" + (int)Static.Enum.TypeEnvironment.ROOM + " OR ENVIRONMENT.TYPE_ENVIRONMENT=" + (int)Static.Enum.TypeEnvironment.PMS + ")", out environments, out E_exception))
                                            {
                                                // Each lookup uses the first row it returns. The
                                                // room comes from a valid card link to an
                                                // environment of type ROOM or PMS.
                                                homeRoomNumber = environments[0].NRoom;
                                            }
                                            List<SelraLio> reservations;
                                            if (bigQuery.GetReservationByCardID(IDCard, out reservations))
                                            {
                                                G_reservationCode = reservations[0].ReservationCode;
                                            }
                                            BIGCardDB card;
                                            if (bigQuery.GetCardByIDCard(IDCard, out card))
                                            {
                                                // Expiry is split into yyMMdd and HHmmss to match
                                                // the GD and DT fields of the reply.
                                                G_expirationDate = card.ExpirationDate.ToString("yyMMdd");
                                                G_expirationTime = card.ExpirationDate.ToString("HHmmss");
                                                BIGCustomerStaffDB customerStaff;
                                                if (bigQuery.GetCustomerStaffByID(card.IDCustomer, out customerStaff, true))
                                                {
                                                    G_customerSurname = customerStaff.Surname;
                                                }
                                            }


                                        }
                                        SendMessage("KZ|WS" + wordSystem + "|KC" + keycoder + "|AS" + "OK" + "|CT" + "Key Read OK" + "|RN" + homeRoomNumber + "|G#" + G_reservationCode + "|DA" + date + "|TI" + time + "|GD" + G_expirationDate + "|DT" + G_expirationTime + "|GN" + G_customerSurname);
                                        break;
                                    }
                                case Static.Enum.CardWriteResult.DEVICE_NOT_CONNECTED:
                                    {
                                        // Failure replies carry AS KO, a fixed CT text and the
                                        // room number, which stays empty on these paths because
                                        // only DONE fills it.
                                        SendMessage("KZ|WS" + wordSystem + "|KC" + keycoder + "|AS" + "KO" + "|CT" + "Device not connected" + "|RN" + homeRoomNumber);
                                        break;
                                    }
                                case Static.Enum.CardWriteResult.NO_CARD:
                                    {
                                        SendMessage("KZ|WS" + wordSystem + "|KC" + keycoder + "|AS" + "KO" + "|CT" + "No card" + "|RN" + homeRoomNumber);
                                        break;
                                    }
                                case Static.Enum.CardWriteResult.AUTH_FAILED:
                                    {
                                        SendMessage("KZ|WS" + wordSystem + "|KC" + keycoder + "|AS" + "KO" + "|CT" + "Auth failed" + "|RN" + homeRoomNumber);
                                        break;
                                    }
                                case Static.Enum.CardWriteResult.MORE_THAT_ONE_PLANT_CODE:
                                    {
                                        SendMessage("KZ|WS" + wordSystem + "|KC" + keycoder + "|AS" + "KO" + "|CT" + "More that one plant code" + "|RN" + homeRoomNumber);
                                        break;
                                    }
                                case Static.Enum.CardWriteResult.MANUFACTURER_WRONG:
                                    {
                                        SendMessage("KZ|WS" + wordSystem + "|KC" + keycoder + "|AS" + "KO" + "|CT" + "Manufacturer wrong" + "|RN" + homeRoomNumber);
                                        break;
                                    }
                                case Static.Enum.CardWriteResult.VIRGIN_CARD:
                                    {
                                        SendMessage("KZ|WS" + wordSystem + "|KC" + keycoder + "|AS" + "KO" + "|CT" + "Card is virgin" + "|RN" + homeRoomNumber);
                                        break;
                                    }
                                case Static.Enum.CardWriteResult.EXCEPTION:
                                    {
                                        SendMessage("KZ|WS" + wordSystem + "|KC" + keycoder + "|AS" + "KO" + "|CT" + "Exception" + "|RN" + homeRoomNumber);
                                        break;
                                    }
                            }
                        }
                    }
                    else
                    {
                        // Reached when the gateway list loads but no Description matches KC.
                        SendMessage("KZ|WS" + wordSystem + "|KC" + keycoder + "|AS" + "KO" + "|CT" + "Keycoder not found");
                    }
                }
                else
                {
                    // Reached when the gateway list itself cannot be loaded.
                    SendMessage("KZ|WS" + wordSystem + "|KC" + keycoder + "|AS" + "KO" + "|CT" + "Keycoder not found");
                }
            }
            catch (Exception exc)
            {
                this.bigLogger.Log((int)Static.Enum.LogCategory.EXCEPTION, base.GetType().Name, "KeyRead", exc.Message);
            }
        }

        /// <summary>
        /// Handles KM: it acknowledges with KA OK at once, then stores the record in PMS_FIAS_KM.
        /// If an earlier KM for the same room, and the same G# when one is given, is still NEW
        /// within the window, those rows and this one end as PROCESSED. Otherwise, this row stays
        /// NEW for waitingRelatedRequest seconds and is then swept to PROCESSED.
        /// </summary>
        private void KeyDataChange(string RawRequest, string[] Request)
        {
            BIGPMSRawRequestDB pMSRawRequestDB = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
            pMSRawRequestDB.PMSKind = Static.Enum.PMS.ORACLE_FIAS;
            pMSRawRequestDB.Request = RawRequest;
            pMSRawRequestDB.SaveChanges("");
            Hashtable fields = RequestData(Request);
            string roomNumber = Static.Conversion.StrToSQL(fields.ContainsKey("RN") ? fields["RN"].ToString() : "");
            string keycoder = Static.Conversion.StrToSQL(fields.ContainsKey("KC") ? fields["KC"].ToString() : "");
            string wordSystem = Static.Conversion.StrToSQL(fields.ContainsKey("WS") ? fields["WS"].ToString() : "");
            // The acknowledgement is queued before any database work, so it goes out even when a
            // later parse or SQL step fails.
            SendMessage("KA|WS" + wordSystem + "|KC" + keycoder + "|AS" + "OK" + "|");
            // A G# that is missing or not an integer becomes 0, and 0 turns the G# filter off in
            // the correlation update.
            string G_hash = ToSQLNumber(fields.ContainsKey("G#") ? fields["G#"].ToString() : "0", "0");
            string date_time = "CURRENT_TIMESTAMP";
            string date = (fields.ContainsKey("DA") ? fields["DA"].ToString() : "");
            string time = (fields.ContainsKey("TI") ? fields["TI"].ToString() : "");
            Static.Enum.FIASRecordStatus recordStatus = Static.Enum.FIASRecordStatus.NEW;
            // Only a six-character DA and TI are used. Otherwise, the row gets CURRENT_TIMESTAMP
            // and no correlation is tried. Example: TI 143000 is joined as 20 + DA + space +
            // 143000 and parsed with yyyyMMdd HHmmss.
            if (date.Length == 6 && time.Length == 6)
            {
                date_time = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + date + " " + time, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture));
                string whereG = "";
                if (G_hash != "0")
                {
                    // The filter ends with AND so it can sit in front of the DATEDIFF condition;
                    // when empty, any G# matches.
                    whereG = "[G#]=" + G_hash + " AND ";
                }
                // DATEDIFF(millisecond, this record's time, row DA_TI) below
                // waitingRelatedRequest*1000 matches rows stamped before this record or less than
                // that many milliseconds after it. With 5, a row 3 s earlier (-3000) or 4 s later
                // (4000) matches, but one 6 s later (6000) does not.
                if (bigQuery.RowsEffectedAfterQuery("UPDATE [PMS_FIAS_KM] SET [STATE]=" + ((int)Static.Enum.FIASRecordStatus.PROCESSED).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)Static.Enum.FIASRecordStatus.NEW).ToString() + " AND [RN]='" + roomNumber + "' AND " + whereG + "DATEDIFF(millisecond," + date_time + ",[DA_TI])<" + (waitingRelatedRequest * 1000).ToString(), 30) > 0)
                {
                    recordStatus = Static.Enum.FIASRecordStatus.PROCESSED;
                }
            }
            string GA = "NULL";
            if (fields.ContainsKey("GA") && (fields["GA"].ToString().Trim() != ""))
            {
                // GA is used only when non-blank, and its time always comes from
                // defaultArrivalTime, not from the record.
                GA = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + fields["GA"].ToString() + " " + defaultArrivalTime, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));
            }
            string GD = "NULL";
            string date2 = (fields.ContainsKey("GD") ? fields["GD"].ToString() : "");
            string time2 = (fields.ContainsKey("DT") ? fields["DT"].ToString() : "");
            // GD is combined with DT: a six-character DT is read as HHmmss, a five-character DT as
            // HH:mm and anything else as midnight. Without a six-character GD, the column stays
            // NULL.
            if (date2.Length == 6)
            {
                if (time2.Length == 6)
                {
                    GD = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + date2 + " " + time2, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture));
                }
                else if (time2.Length == 5)
                {
                    GD = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + date2 + " " + time2, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));
                }
                else
                {
                    GD = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + date2 + " 00:00", "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));
                }
            }
            // Text fields pass through StrToSQL and are quoted. G#, K# and RT pass through
            // ToSQLNumber and stay unquoted. date_time, GA and GD are already SQL literals or
            // NULL, and the user name column is fixed.
            bigQuery.ExecuteNonQueryRequest("INSERT INTO [dbo].[PMS_FIAS_KM] ([ID_PMS_RAW_REQUEST],[KC],[KT],[RN],[WS],[$1],[$2],[A0],[A1],[A2],[A3],[A4],[A5],[A6],[A7],[A8],[A9],[DA_TI],[G#],[GA],[GD_DT],[GG],[GN],[UID],[K#],[RT],[STATE],[INSERTED_TIMESTAMP],[USERNAME]) VALUES (" + pMSRawRequestDB.ID.ToString() + ",'" + keycoder + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("KT") ? fields["KT"].ToString() : "") + "','" + roomNumber + "','" + wordSystem + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("$1") ? fields["$1"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("$2") ? fields["$2"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A0") ? fields["A0"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A1") ? fields["A1"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A2") ? fields["A2"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A3") ? fields["A3"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A4") ? fields["A4"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A5") ? fields["A5"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A6") ? fields["A6"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A7") ? fields["A7"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A8") ? fields["A8"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A9") ? fields["A9"].ToString() : "") + "'," + date_time + "," + G_hash + "," + GA + "," + GD + ",'" + Static.Conversion.StrToSQL(fields.ContainsKey("GG") ? fields["GG"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("GN") ? fields["GN"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("ID") ? fields["ID"].ToString() : "") + "'," + ToSQLNumber(fields.ContainsKey("K#") ? fields["K#"].ToString() : "0", "0") + "," + ToSQLNumber(fields.ContainsKey("RT") ? fields["RT"].ToString() : "NULL", "NULL") + "," + ((int)(recordStatus)).ToString() + ",GETDATE(),'FidelioInterface')", 30);

            // Sweep after the window: this worker alone sleeps waitingRelatedRequest seconds (5
            // gives 5000 ms). It then marks PROCESSED every NEW row for the room whose DA_TI is
            // more than that many milliseconds before the database's current time. The test is
            // strict and uses the record's own DA_TI, so the sweep depends on the sender's clock
            // matching the database server's.
            if (recordStatus == Static.Enum.FIASRecordStatus.NEW)
            {
                Thread.Sleep(waitingRelatedRequest * 1000);
                bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KM] SET [STATE]=" + ((int)Static.Enum.FIASRecordStatus.PROCESSED).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)Static.Enum.FIASRecordStatus.NEW).ToString() + " AND [RN]='" + roomNumber + "' AND DATEDIFF(millisecond,[DA_TI],GETDATE())>" + (waitingRelatedRequest * 1000).ToString(), 30);
            }
        }

        /// <summary>
        /// Handles KR like KM, but it settles NEW rows in PMS_FIAS_GI, stores into PMS_FIAS_KR with
        /// the extra KO and SI fields, and sweeps PMS_FIAS_KR after the window.
        /// </summary>
        private void KeyRequest(string RawRequest, string[] Request)
        {

            BIGPMSRawRequestDB pMSRawRequestDB = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
            pMSRawRequestDB.PMSKind = Static.Enum.PMS.ORACLE_FIAS;
            pMSRawRequestDB.Request = RawRequest;
            pMSRawRequestDB.SaveChanges("");
            Hashtable fields = RequestData(Request);
            string roomNumber = Static.Conversion.StrToSQL(fields.ContainsKey("RN") ? fields["RN"].ToString() : "");
            string keycoder = Static.Conversion.StrToSQL(fields.ContainsKey("KC") ? fields["KC"].ToString() : "");
            string wordSystem = Static.Conversion.StrToSQL(fields.ContainsKey("WS") ? fields["WS"].ToString() : "");
            SendMessage("KA|WS" + wordSystem + "|KC" + keycoder + "|AS" + "OK" + "|");

            string G_hash = ToSQLNumber(fields.ContainsKey("G#") ? fields["G#"].ToString() : "0", "0");
            string date_time = "CURRENT_TIMESTAMP";
            string date = (fields.ContainsKey("DA") ? fields["DA"].ToString() : "");
            string time = (fields.ContainsKey("TI") ? fields["TI"].ToString() : "");
            Static.Enum.FIASRecordStatus recordStatus = Static.Enum.FIASRecordStatus.NEW;
            if (date.Length == 6 && time.Length == 6)
            {
                date_time = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + date + " " + time, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture));
                string whereG = "";
                if (G_hash != "0")
                {
                    whereG = "[G#]=" + G_hash + " AND ";
                }
                // A matching NEW guest-in row for the room within the window is marked PROCESSED,
                // and this key request is then stored as PROCESSED too.
                if (bigQuery.RowsEffectedAfterQuery("UPDATE [PMS_FIAS_GI] SET [STATE]=" + ((int)Static.Enum.FIASRecordStatus.PROCESSED).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)Static.Enum.FIASRecordStatus.NEW).ToString() + " AND [RN]='" + roomNumber + "' AND " + whereG + "DATEDIFF(millisecond," + date_time + ",[DA_TI])<" + (waitingRelatedRequest * 1000).ToString(), 30) > 0)
                {
                    recordStatus = Static.Enum.FIASRecordStatus.PROCESSED;
                }
            }

            string GA = "NULL";
            if (fields.ContainsKey("GA") && (fields["GA"].ToString().Trim() != ""))
            {
                GA = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + fields["GA"].ToString() + " " + defaultArrivalTime, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));
            }
            string GD = "NULL";
            string date2 = (fields.ContainsKey("GD") ? fields["GD"].ToString() : "");
            string time2 = (fields.ContainsKey("DT") ? fields["DT"].ToString() : "");
            if (date2.Length == 6)
            {
                if (time2.Length == 6)
                {
                    GD = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + date2 + " " + time2, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture));
                }
                else if (time2.Length == 5)
                {
                    GD = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + date2 + " " + time2, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));
                }
                else
                {
                    GD = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + date2 + " 00:00", "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));
                }
            }
            bigQuery.ExecuteNonQueryRequest("INSERT INTO [dbo].[PMS_FIAS_KR] ([ID_PMS_RAW_REQUEST],[KC],[KT],[RN],[WS],[$1],[$2],[A0],[A1],[A2],[A3],[A4],[A5],[A6],[A7],[A8],[A9],[DA_TI],[G#],[GA],[GD_DT],[GG],[GN],[UID],[K#],[KO],[RT],[SI],[STATE],[INSERTED_TIMESTAMP],[USERNAME]) VALUES (" + pMSRawRequestDB.ID.ToString() + ",'" + keycoder + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("KT") ? fields["KT"].ToString() : "") + "','" + roomNumber + "','" + wordSystem + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("$1") ? fields["$1"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("$2") ? fields["$2"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A0") ? fields["A0"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A1") ? fields["A1"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A2") ? fields["A2"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A3") ? fields["A3"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A4") ? fields["A4"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A5") ? fields["A5"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A6") ? fields["A6"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A7") ? fields["A7"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A8") ? fields["A8"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A9") ? fields["A9"].ToString() : "") + "'," + date_time + "," + G_hash + "," + GA + "," + GD + ",'" + Static.Conversion.StrToSQL(fields.ContainsKey("GG") ? fields["GG"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("GN") ? fields["GN"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("ID") ? fields["ID"].ToString() : "") + "'," + ToSQLNumber(fields.ContainsKey("K#") ? fields["K#"].ToString() : "0", "0") + ",'" + Static.Conversion.StrToSQL(fields.ContainsKey("KO") ? fields["KO"].ToString() : "") + "'," + ToSQLNumber(fields.ContainsKey("RT") ? fields["RT"].ToString() : "NULL", "NULL") + ",'" + Static.Conversion.StrToSQL(fields.ContainsKey("SI") ? fields["SI"].ToString() : "") + "'," + ((int)(recordStatus)).ToString() + ",GETDATE(),'FidelioInterface')", 30);

            if (recordStatus == Static.Enum.FIASRecordStatus.NEW)
            {
                Thread.Sleep(waitingRelatedRequest * 1000);
                // Only NEW key-request rows for this room older than the window are touched.
                bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KR] SET [STATE]=" + ((int)Static.Enum.FIASRecordStatus.PROCESSED).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)Static.Enum.FIASRecordStatus.NEW).ToString() + " AND [RN]='" + roomNumber + "' AND DATEDIFF(millisecond,[DA_TI],GETDATE())>" + (waitingRelatedRequest * 1000).ToString(), 30);
            }
        }

        /// <summary>
        /// Handles GI without an acknowledgement or correlation. recordStatus stays NEW here, so
        /// every guest-in row waits out the full window and is then swept, unless a KR for the same
        /// room settles it first through KeyRequest's update.
        /// </summary>
        private void GuestIn(string RawRequest, string[] Request)
        {

            BIGPMSRawRequestDB pMSRawRequestDB = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
            pMSRawRequestDB.PMSKind = Static.Enum.PMS.ORACLE_FIAS;
            pMSRawRequestDB.Request = RawRequest;
            pMSRawRequestDB.SaveChanges("");
            Hashtable fields = RequestData(Request);
            string G_hash = ToSQLNumber(fields.ContainsKey("G#") ? fields["G#"].ToString() : "0", "0");
            string roomNumber = Static.Conversion.StrToSQL(fields.ContainsKey("RN") ? fields["RN"].ToString() : "");
            string date_time = "CURRENT_TIMESTAMP";
            string date = (fields.ContainsKey("DA") ? fields["DA"].ToString() : "");
            string time = (fields.ContainsKey("TI") ? fields["TI"].ToString() : "");
            Static.Enum.FIASRecordStatus recordStatus = Static.Enum.FIASRecordStatus.NEW;
            if (date.Length == 6 && time.Length == 6)
            {
                // Here the timestamp only fills DA_TI, because guest-in rows are not correlated on
                // arrival.
                date_time = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + date + " " + time, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture));
            }
            string GA = "NULL";
            string GD = "NULL";
            // Unlike the key handlers, GA and GD are parsed whenever the tag exists, each with its
            // default time, so an empty GA or GD makes ParseExact throw; DT is not read here.
            if (fields.ContainsKey("GA"))
            {
                GA = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + fields["GA"].ToString() + " " + defaultArrivalTime, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));
            }
            if (fields.ContainsKey("GD"))
            {
                GD = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + fields["GD"].ToString() + " " + defaultDepartureTime, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));
            }
            // SF is a presence flag: any SF token stores 1, and no token stores NULL. GS and NP
            // below store 1 only for the value Y and 0 otherwise.
            string SF = "NULL";
            if (fields.ContainsKey("SF"))
            {
                SF = "1";
            }
            string molti = Static.Conversion.StrToSQL(fields.ContainsKey("GN") ? fields["GN"].ToString() : "");
            bigQuery.ExecuteNonQueryRequest("INSERT INTO [dbo].[PMS_FIAS_GI] ([ID_PMS_RAW_REQUEST],[G#],[RN],[GS],[A0],[A1],[A2],[A3],[A4],[A5],[A6],[A7],[A8],[A9],[DA_TI],[G+],[GA],[GD],[GF],[GG],[GL],[GN],[GT],[GV],[MR],[NP],[SF],[TV],[VR],[WS],[STATE],[INSERTED_TIMESTAMP],[USERNAME]) VALUES (" + pMSRawRequestDB.ID.ToString() + "," + G_hash + ", '" + roomNumber + "'," + (fields.ContainsKey("GS") ? (fields["GS"].ToString() == "Y" ? "1" : "0") : "0") + ",'" + Static.Conversion.StrToSQL(fields.ContainsKey("A0") ? fields["A0"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A1") ? fields["A1"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A2") ? fields["A2"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A3") ? fields["A3"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A4") ? fields["A4"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A5") ? fields["A5"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A6") ? fields["A6"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A7") ? fields["A7"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A8") ? fields["A8"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A9") ? fields["A9"].ToString() : "") + "'," + date_time + ",'" + Static.Conversion.StrToSQL(fields.ContainsKey("G+") ? fields["G+"].ToString() : "") + "'," + GA + "," + GD + ",'" + Static.Conversion.StrToSQL(fields.ContainsKey("GF") ? fields["GF"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("GG") ? fields["GG"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("GL") ? fields["GL"].ToString() : "") + "','" + molti + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("GT") ? fields["GT"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("GV") ? fields["GV"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("MR") ? fields["MR"].ToString() : "") + "'," + (fields.ContainsKey("NP") ? (fields["NP"].ToString() == "Y" ? "1" : "0") : "0") + "," + SF + ",'" + Static.Conversion.StrToSQL(fields.ContainsKey("TV") ? fields["TV"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("VR") ? fields["VR"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("WS") ? fields["WS"].ToString() : "") + "'," + ((int)(recordStatus)).ToString() + ",GETDATE(),'FidelioInterface')", 30);

            if (recordStatus == Static.Enum.FIASRecordStatus.NEW)
            {
                Thread.Sleep(waitingRelatedRequest * 1000);
                // Sweeps NEW guest-in rows for the room older than the window, including this one
                // once its DA_TI is old enough.
                bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_GI] SET [STATE]=" + ((int)Static.Enum.FIASRecordStatus.PROCESSED).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)Static.Enum.FIASRecordStatus.NEW).ToString() + " AND [RN]='" + roomNumber + "' AND DATEDIFF(millisecond,[DA_TI],GETDATE())>" + (waitingRelatedRequest * 1000).ToString(), 30);
            }
        }


        /// <summary>
        /// Handles KD: it acknowledges with KA OK, settles NEW rows in PMS_FIAS_GO, stores into
        /// PMS_FIAS_KD and sweeps that table after the window. Besides the time, only KC, RN, WS,
        /// G#, ID, RT and SI are kept.
        /// </summary>
        private void KeyDelete(string RawRequest, string[] Request)
        {
            BIGPMSRawRequestDB pMSRawRequestDB = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
            pMSRawRequestDB.PMSKind = Static.Enum.PMS.ORACLE_FIAS;
            pMSRawRequestDB.Request = RawRequest;
            pMSRawRequestDB.SaveChanges("");
            Hashtable fields = RequestData(Request);
            string roomNumber = Static.Conversion.StrToSQL(fields.ContainsKey("RN") ? fields["RN"].ToString() : "");
            string keycoder = Static.Conversion.StrToSQL(fields.ContainsKey("KC") ? fields["KC"].ToString() : "");
            string wordSystem = Static.Conversion.StrToSQL(fields.ContainsKey("WS") ? fields["WS"].ToString() : "");
            SendMessage("KA|WS" + wordSystem + "|KC" + keycoder + "|AS" + "OK" + "|");
            string G_hash = ToSQLNumber(fields.ContainsKey("G#") ? fields["G#"].ToString() : "0", "0");
            string date_time = "CURRENT_TIMESTAMP";
            string date = (fields.ContainsKey("DA") ? fields["DA"].ToString() : "");
            string time = (fields.ContainsKey("TI") ? fields["TI"].ToString() : "");
            Static.Enum.FIASRecordStatus recordStatus = Static.Enum.FIASRecordStatus.NEW;
            if (date.Length == 6 && time.Length == 6)
            {
                date_time = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + date + " " + time, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture));
                string whereG = "";
                if (G_hash != "0")
                {
                    whereG = "[G#]=" + G_hash + " AND ";
                }
                // A NEW guest-out row for the room within the window is settled, and this key
                // delete is then stored as PROCESSED.
                if (bigQuery.RowsEffectedAfterQuery("UPDATE [PMS_FIAS_GO] SET [STATE]=" + ((int)Static.Enum.FIASRecordStatus.PROCESSED).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)Static.Enum.FIASRecordStatus.NEW).ToString() + " AND [RN]='" + roomNumber + "' AND " + whereG + "DATEDIFF(millisecond," + date_time + ",[DA_TI])<" + (waitingRelatedRequest * 1000).ToString(), 30) > 0)
                {
                    recordStatus = Static.Enum.FIASRecordStatus.PROCESSED;
                }
            }
            // A missing or non-numeric G# is stored as 0 and RT as SQL NULL.
            bigQuery.ExecuteNonQueryRequest("INSERT INTO [dbo].[PMS_FIAS_KD] ([ID_PMS_RAW_REQUEST],[KC],[RN],[WS],[DA_TI],[G#],[UID],[RT],[SI],[STATE],[INSERTED_TIMESTAMP],[USERNAME]) VALUES (" + pMSRawRequestDB.ID.ToString() + ",'" + keycoder + "','" + roomNumber + "','" + wordSystem + "'," + date_time + "," + G_hash + ",'" + Static.Conversion.StrToSQL(fields.ContainsKey("ID") ? fields["ID"].ToString() : "") + "'," + ToSQLNumber(fields.ContainsKey("RT") ? fields["RT"].ToString() : "NULL", "NULL") + ",'" + Static.Conversion.StrToSQL(fields.ContainsKey("SI") ? fields["SI"].ToString() : "") + "'," + ((int)(recordStatus)).ToString() + ",GETDATE(),'FidelioInterface')", 30);

            if (recordStatus == Static.Enum.FIASRecordStatus.NEW)
            {
                Thread.Sleep(waitingRelatedRequest * 1000);
                bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KD] SET [STATE]=" + ((int)Static.Enum.FIASRecordStatus.PROCESSED).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)Static.Enum.FIASRecordStatus.NEW).ToString() + " AND [RN]='" + roomNumber + "' AND DATEDIFF(millisecond,[DA_TI],GETDATE())>" + (waitingRelatedRequest * 1000).ToString(), 30);
            }
        }

        /// <summary>
        /// Handles GO without an acknowledgement. It settles NEW rows in PMS_FIAS_KD, so a key
        /// delete and a guest out for the same room settle each other from whichever arrives
        /// second. It then stores into PMS_FIAS_GO and sweeps it.
        /// </summary>
        private void GuestOut(string RawRequest, string[] Request)
        {

            BIGPMSRawRequestDB pMSRawRequestDB = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
            pMSRawRequestDB.PMSKind = Static.Enum.PMS.ORACLE_FIAS;
            pMSRawRequestDB.Request = RawRequest;
            pMSRawRequestDB.SaveChanges("");
            Hashtable fields = RequestData(Request);
            string G_hash = ToSQLNumber(fields.ContainsKey("G#") ? fields["G#"].ToString() : "0", "0");
            string roomNumber = Static.Conversion.StrToSQL(fields.ContainsKey("RN") ? fields["RN"].ToString() : "");
            string date_time = "CURRENT_TIMESTAMP";
            string date = (fields.ContainsKey("DA") ? fields["DA"].ToString() : "");
            string time = (fields.ContainsKey("TI") ? fields["TI"].ToString() : "");
            Static.Enum.FIASRecordStatus recordStatus = Static.Enum.FIASRecordStatus.NEW;
            if (date.Length == 6 && time.Length == 6)
            {
                date_time = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + date + " " + time, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture));
                string whereG = "";
                if (G_hash != "0")
                {
                    whereG = "[G#]=" + G_hash + " AND ";
                }
                // Same window rule as the other handlers, with the G# filter placed before the
                // room filter.
                if (bigQuery.RowsEffectedAfterQuery("UPDATE [PMS_FIAS_KD] SET [STATE]=" + ((int)Static.Enum.FIASRecordStatus.PROCESSED).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)Static.Enum.FIASRecordStatus.NEW).ToString() + " AND " + whereG + "[RN]='" + roomNumber + "' AND DATEDIFF(millisecond," + date_time + ",[DA_TI])<" + (waitingRelatedRequest * 1000).ToString(), 30) > 0)
                {
                    recordStatus = Static.Enum.FIASRecordStatus.PROCESSED;
                }
            }
            string GA = "NULL";
            string GD = "NULL";
            if (fields.ContainsKey("GA"))
            {
                GA = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + fields["GA"].ToString() + " " + defaultArrivalTime, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));
            }
            if (fields.ContainsKey("GD"))
            {
                GD = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + fields["GD"].ToString() + " " + defaultDepartureTime, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));
            }


            string SF = "NULL";
            if (fields.ContainsKey("SF"))
            {
                SF = "1";
            }
            // A guest-out row keeps only G#, room, GS, time, SF and WS.
            bigQuery.ExecuteNonQueryRequest("INSERT INTO [dbo].[PMS_FIAS_GO] ([ID_PMS_RAW_REQUEST],[G#],[RN],[GS],[DA_TI],[SF],[WS],[STATE],[INSERTED_TIMESTAMP],[USERNAME]) VALUES (" + pMSRawRequestDB.ID.ToString() + "," + G_hash + ", '" + roomNumber + "'," + (fields.ContainsKey("GS") ? (fields["GS"].ToString() == "Y" ? "1" : "0") : "0") + "," + date_time + "," + SF + ",'" + Static.Conversion.StrToSQL(fields.ContainsKey("WS") ? fields["WS"].ToString() : "") + "'," + ((int)(recordStatus)).ToString() + ",GETDATE(),'FidelioInterface')", 30);

            if (recordStatus == Static.Enum.FIASRecordStatus.NEW)
            {
                Thread.Sleep(waitingRelatedRequest * 1000);
                bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_GO] SET [STATE]=" + ((int)Static.Enum.FIASRecordStatus.PROCESSED).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)Static.Enum.FIASRecordStatus.NEW).ToString() + " AND [RN]='" + roomNumber + "' AND DATEDIFF(millisecond,[DA_TI],GETDATE())>" + (waitingRelatedRequest * 1000).ToString(), 30);
            }
        }

        /// <summary>
        /// Handles GC by settling NEW rows in PMS_FIAS_KR first and only then in PMS_FIAS_KD. It
        /// stores the change, including RO, into PMS_FIAS_GC and, when still NEW, sweeps that table
        /// after the window.
        /// </summary>
        private void GuestChange(string RawRequest, string[] Request)
        {
            BIGPMSRawRequestDB pMSRawRequestDB = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
            pMSRawRequestDB.PMSKind = Static.Enum.PMS.ORACLE_FIAS;
            pMSRawRequestDB.Request = RawRequest;
            pMSRawRequestDB.SaveChanges("");
            Hashtable fields = RequestData(Request);
            string G_hash = ToSQLNumber(fields.ContainsKey("G#") ? fields["G#"].ToString() : "0", "0");
            string roomNumber = Static.Conversion.StrToSQL(fields.ContainsKey("RN") ? fields["RN"].ToString() : "");
            string date_time = "CURRENT_TIMESTAMP";
            string date = (fields.ContainsKey("DA") ? fields["DA"].ToString() : "");
            string time = (fields.ContainsKey("TI") ? fields["TI"].ToString() : "");
            Static.Enum.FIASRecordStatus recordStatus = Static.Enum.FIASRecordStatus.NEW;
            if (date.Length == 6 && time.Length == 6)
            {
                date_time = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + date + " " + time, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture));
                string whereG = "";
                if (G_hash != "0")
                {
                    whereG = "[G#]=" + G_hash + " AND ";
                }
                // || stops at the first update that changes rows, so KD rows are settled only when
                // no key-request row matched.
                if (bigQuery.RowsEffectedAfterQuery("UPDATE [PMS_FIAS_KR] SET [STATE]=" + ((int)Static.Enum.FIASRecordStatus.PROCESSED).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)Static.Enum.FIASRecordStatus.NEW).ToString() + " AND " + whereG + "[RN]='" + roomNumber + "' AND DATEDIFF(millisecond," + date_time + ",[DA_TI])<" + (waitingRelatedRequest * 1000).ToString(), 30) > 0
                    || bigQuery.RowsEffectedAfterQuery("UPDATE [PMS_FIAS_KD] SET [STATE]=" + ((int)Static.Enum.FIASRecordStatus.PROCESSED).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)Static.Enum.FIASRecordStatus.NEW).ToString() + " AND " + whereG + "[RN]='" + roomNumber + "' AND DATEDIFF(millisecond," + date_time + ",[DA_TI])<" + (waitingRelatedRequest * 1000).ToString(), 30) > 0
                    )
                {
                    recordStatus = Static.Enum.FIASRecordStatus.PROCESSED;
                }
            }

            string GA = "NULL";
            string GD = "NULL";
            if (fields.ContainsKey("GA"))
            {
                GA = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + fields["GA"].ToString() + " " + defaultArrivalTime, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));
            }
            if (fields.ContainsKey("GD"))
            {
                GD = Static.Conversion.DateTimeToSQL(DateTime.ParseExact("20" + fields["GD"].ToString() + " " + defaultDepartureTime, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));
            }
            // GA and GD are stored as the record's date plus the configured default times; DT is
            // ignored for guest changes.
            bigQuery.ExecuteNonQueryRequest("INSERT INTO [dbo].[PMS_FIAS_GC] ([ID_PMS_RAW_REQUEST],[G#],[RN],[GS],[A0],[A1],[A2],[A3],[A4],[A5],[A6],[A7],[A8],[A9],[DA_TI],[GA],[GD],[GF],[GG],[GL],[GN],[GT],[GV],[MR],[NP],[RO],[TV],[VR],[WS],[STATE],[INSERTED_TIMESTAMP],[USERNAME]) VALUES (" + pMSRawRequestDB.ID.ToString() + "," + G_hash + ", '" + roomNumber + "'," + (fields.ContainsKey("GS") ? (fields["GS"].ToString() == "Y" ? "1" : "0") : "0") + ",'" + Static.Conversion.StrToSQL(fields.ContainsKey("A0") ? fields["A0"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A1") ? fields["A1"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A2") ? fields["A2"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A3") ? fields["A3"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A4") ? fields["A4"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A5") ? fields["A5"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A6") ? fields["A6"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A7") ? fields["A7"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A8") ? fields["A8"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("A9") ? fields["A9"].ToString() : "") + "'," + date_time + "," + GA + "," + GD + ",'" + Static.Conversion.StrToSQL(fields.ContainsKey("GF") ? fields["GF"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("GG") ? fields["GG"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("GL") ? fields["GL"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("GN") ? fields["GN"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("GT") ? fields["GT"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("GV") ? fields["GV"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("MR") ? fields["MR"].ToString() : "") + "'," + (fields.ContainsKey("NP") ? (fields["NP"].ToString() == "Y" ? "1" : "0") : "0") + ",'" + Static.Conversion.StrToSQL(fields.ContainsKey("RO") ? fields["RO"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("TV") ? fields["TV"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("VR") ? fields["VR"].ToString() : "") + "','" + Static.Conversion.StrToSQL(fields.ContainsKey("WS") ? fields["WS"].ToString() : "") + "'," + ((int)(recordStatus)).ToString() + ",GETDATE(),'FidelioInterface')", 30);

            if (recordStatus == Static.Enum.FIASRecordStatus.NEW)
            {
                Thread.Sleep(waitingRelatedRequest * 1000);
                // Sweeps NEW guest-change rows for the room older than the window.
                bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_GC] SET [STATE]=" + ((int)Static.Enum.FIASRecordStatus.PROCESSED).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)Static.Enum.FIASRecordStatus.NEW).ToString() + " AND [RN]='" + roomNumber + "' AND DATEDIFF(millisecond,[DA_TI],GETDATE())>" + (waitingRelatedRequest * 1000).ToString(), 30);
            }
        }
        #endregion
    }
}
