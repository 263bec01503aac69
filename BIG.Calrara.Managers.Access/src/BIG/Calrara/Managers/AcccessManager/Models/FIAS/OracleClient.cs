/*
 * Keeps a TCP link to a remote interface server that exchanges pipe-delimited text records, and
 * turns its key requests into card reads, database rows and replies. The constructor loads
 * settings from the SETTINGS table and starts the writer thread; Connect then starts HandleInput
 * and Listening. Listening owns the socket and pushes each received block into receivedMessages.
 * HandleInput pops those blocks, drives the link handshake through currentStatus and hands key
 * records to worker threads. Every outgoing record goes through SendMessage into sendMessages,
 * which ElaborateWriteRequest frames and writes. A timer re-runs the handshake when no record has
 * arrived for sanityCheckInterval seconds.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.IO;
using System.Threading;
using System.Text;
using System.Net.NetworkInformation;
using System.Web;
using System.Collections;

namespace BIG.Calrara.Managers.AcccessManager.Models.FIAS
{
    using BIG.Database;
    using BIG.Database.Classes;
    using BIG.Database.Classes.Web;
    using BIG.Calrara.Managers.AcccessManager.PMS;
    using BIG.Shared.Classes;
    using Static;
    using Static.Enum;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading.Tasks;
    using System.Timers;


    internal partial class OracleClient : IDisposable
    {
        #region Oracle Constants
        /// <summary>
        /// Sent in the IF field of the LD record built by Send_LD_LR_LA.
        /// </summary>
        private const string INTERFACE_TYPE = "DL";
        /// <summary>
        /// Sent in the V# field of the same LD record.
        /// </summary>
        private const string VERSION = "2.1";
        #endregion

        #region Variables
        /// <summary>
        /// Shared logger; the constructor stores the reference it is given.
        /// </summary>
        private Logger bigLogger;
        /// <summary>
        /// Passed by ref to ReadCardWithGateway when a KZ request asks to read a card.
        /// </summary>
        private BIGServer3.BIGServer bigSrv3;
        /// <summary>
        /// Writer thread, created and started once in Initialize. It lives until Dispose aborts it
        /// and is not restarted by Connect or Reconnect.
        /// </summary>
        private Thread elaborateWriteThread;

        /// <summary>
        /// Inbound blocks, produced by Listening and consumed by HandleInput. Enqueue and Dequeue
        /// both run inside lock on this queue.
        /// </summary>
        private volatile Queue receivedMessages;
        /// <summary>
        /// Outbound records without framing, produced by SendMessage from any thread and drained by
        /// ElaborateWriteRequest.
        /// </summary>
        private volatile Queue sendMessages;
        /// <summary>
        /// Replaced with a new instance by Listening after every drop. Other threads read it
        /// without a lock, so it can become null between their check and their use.
        /// </summary>
        private volatile TcpClient tcpClient;
        /// <summary>
        /// Idle watchdog. It is null while no connection has been made, and it is recreated by
        /// Listening when needed.
        /// </summary>
        private System.Timers.Timer sanityCheckTimer;

        /// <summary>
        /// Both listener and dispatcher threads are created fresh on every Connect. Their loops run
        /// only while their own ThreadState equals Running.
        /// </summary>
        private Thread listeningThread;
        private Thread handleInputThread;
        private Thread teThread;

        /// <summary>
        /// Seconds to wait before the next connect attempt. Listening waits roughly this many
        /// tenths of 100 ms times ten; the default 10 gives about 10 s.
        /// </summary>
        private int connectionInterval = 10;
        private int readInterval = 3;
        private int sendInterval = 5;
        /// <summary>
        /// Seconds of silence before the sanity timer fires. The timer interval is this value times
        /// 1000, so the default 240 gives 240000 ms.
        /// </summary>
        private int sanityCheckInterval = 240;
        /// <summary>
        /// Seconds that the key handlers use as their pairing window and their delay. The default 5
        /// gives 5000 ms in both DATEDIFF conditions and in the sleep.
        /// </summary>
        private int waitingRelatedRequest = 5;

        private bool IsDisposed = false;

        private string defaultArrivalTime;
        private string defaultDepartureTime;
        /// <summary>
        /// When true, Connected skips the NetworkInterface.GetIsNetworkAvailable check. This lets a
        /// loopback link count as up even with no network adapter active.
        /// </summary>
        private bool isLocalHost = true;
        /// <summary>
        /// An empty host together with a zero port keeps Connect from starting the listener and
        /// dispatcher threads.
        /// </summary>
        private string host = "";
        private int port = 0; 
        #endregion

        /// <summary>
        /// Shared link state. Listening, HandleInput, the timer, the delayed tasks and the
        /// Connected getter all read or write it without a lock. Each handshake branch checks it
        /// before acting.
        /// </summary>
        private FIASStatus currentStatus;

        #region Events
        /// <summary>
        /// Raised by HandleInput after an LE record arrives, but only when currentStatus is
        /// LinkEnding at that moment.
        /// </summary>
        public event OracleInterfaceDisconnectRequestEventHandler OnDisconnectRequest;
        /// <summary>
        /// Raised by HandleInput after an LE record arrives in any other state.
        /// </summary>
        public event OracleInterfaceReConnectRequestEventHandler OnReConnectRequest;
        #endregion

        #region Constructors
        /// <summary>
        /// Reads the host, port and timeout settings; it does not connect, which is left to
        /// Connect. Any exception is swallowed, so a failed settings read leaves the defaults in
        /// place. If host or port is missing, they stay empty or zero and Connect starts nothing.
        /// The writer thread is running even in that case.
        /// </summary>
        public OracleClient(string DefaultArrivalTime, string DefaultDepartureTime, ref Logger BIGLogger, ref BIGQuery BIGQuery, ref BIGServer3.BIGServer BIGServer3)
        {
            try
            {
                // Runs first, so the queues exist and the writer thread is already polling
                // sendMessages before any setting is read.
                Initialize();

                bigLogger = BIGLogger;

                bigQuery = BIGQuery;

                bigSrv3 = BIGServer3;

                defaultArrivalTime = DefaultArrivalTime;
                defaultDepartureTime = DefaultDepartureTime;

                // Reads the VALUE column of the SETTINGS row whose NAME is PMS_FIASHost, with an
                // empty string as the default. The port and timeout reads below use the same
                // pattern.
                host = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASHost", "VALUE", "", true);
                if (host.Trim().Length > 0)
                {
                    isLocalHost = host == "127.0.0.1" || host.ToUpper() == "LOCALHOST";
                    if (!isLocalHost)
                    {
                        // Resolves this machine's own addresses and marks the host as local if its
                        // text equals one of them. For example, a host set to this machine's LAN
                        // address also skips the network-availability check.
                        IPHostEntry localhostEntry = Dns.GetHostEntry(Dns.GetHostName());
                        foreach (IPAddress ip in localhostEntry.AddressList)
                        {
                            if (host == ip.ToString())
                            {
                                isLocalHost = true;
                                break;
                            }
                        }
                    }

                    port = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASPort", "VALUE", 0, true);
                    // The timeout settings are read only when the port is positive, so a zero port
                    // keeps every interval at its field default.
                    if (port > 0)
                    {
                        // Each read passes the current field value as its default, so a missing
                        // row keeps the value set in the field initializer.
                        connectionInterval = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASConnectionTimeout", "VALUE", connectionInterval, true);
                        readInterval = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASReadLineTimeout", "VALUE", readInterval, true);
                        sendInterval = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASSendTimeout", "VALUE", sendInterval, true);
                        sanityCheckInterval = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASLATimeout", "VALUE", sanityCheckInterval, true);
                        waitingRelatedRequest = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASWaitingRelatedRequest", "VALUE", waitingRelatedRequest, true);

                        bigLogger.Log((int)LogSeverityLevel.SEV_99, "OracleInterface will be connected to host " + host + ":" + port.ToString());
                    }
                    else
                    {
                        bigLogger.Log((int)LogSeverityLevel.SEV_99, "OracleInterface: port not specified.");
                    }
                }
                else
                {
                    bigLogger.Log((int)LogSeverityLevel.SEV_99, "OracleInterface: host not specified.");
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The finalizer calls Dispose(false), which only sets IsDisposed. It never touches threads
        /// or the socket.
        /// </summary>
        ~OracleClient()
        {
            try
            {
                Dispose(false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Explicit disposal: disconnects, aborts the writer thread and suppresses the finalizer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Properties
        /// <summary>
        /// True only if the network is available (or the host is local), a socket exists, the
        /// socket reports connected, and it has no pending error. Poll with a zero timeout returns
        /// at once, so the check does not block. Reading it has a side effect: any false result
        /// sets currentStatus to Closed. Listening relies on this to reset the handshake on every
        /// drop.
        /// </summary>
        private bool Connected
        {
            get
            {
                try
                {
                    bool connected = (isLocalHost || NetworkInterface.GetIsNetworkAvailable()) && tcpClient != null && tcpClient.Client != null && tcpClient.Client.Connected && !tcpClient.Client.Poll(0, SelectMode.SelectError);
                    if (!connected)
                        currentStatus = FIASStatus.Closed;
                    return connected;
                }
                catch
                {
                    return false;
                }
            }
        }
        #endregion

        #region Methods
        #region Initialization
        /// <summary>
        /// Creates both queues and starts the single writer thread. It is called only from the
        /// constructor.
        /// </summary>
        private void Initialize()
        {
            receivedMessages = new Queue();
            sendMessages = new Queue();

            elaborateWriteThread = new Thread(new ThreadStart(ElaborateWriteRequest));

            // A freshly created thread is always Unstarted, so this branch always starts it.
            if (elaborateWriteThread.ThreadState == System.Threading.ThreadState.Unstarted)
            {
                elaborateWriteThread.Start();
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// With Disposing true, it sends LE through Disconnect and aborts the writer thread. A
        /// second call does nothing, because IsDisposed is already set.
        /// </summary>
        protected void Dispose(Boolean Disposing)
        {
            if (!IsDisposed)
                if (Disposing)
                {
                    Disconnect();

                    try
                    {
                        if (elaborateWriteThread != null)
                            elaborateWriteThread.Abort();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        IsDisposed = true;
                    }
                }

            // Also reached from the finalizer path, which marks the object disposed without
            // releasing anything.
            IsDisposed = true;
        }
        #endregion

        #region Connection methods
        /// <summary>
        /// Used by the sanity-check task when the handshake stalls. Disconnect queues an LE record
        /// and stops the threads; Connect then starts them again.
        /// </summary>
        public void Reconnect()
        {
            Disconnect();

            Connect();
        }

        /// <summary>
        /// Tears down any previous listener, dispatcher, timer and socket, then starts new threads
        /// if host and port are set. The nested try/finally blocks run each teardown step even if
        /// an earlier one throws. Every failure there is swallowed, so the result is false only if
        /// the final finally block itself throws, for example when a thread fails to start.
        /// </summary>
        public bool Connect()
        {
            bool result = true;

            try
            {
                try
                {
                    try
                    {
                        if (listeningThread != null)
                            listeningThread.Abort();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        try
                        {
                            if (handleInputThread != null)
                                handleInputThread.Abort();
                        }
                        catch
                        {
                        }
                        finally
                        {
                            try
                            {
                                DisposeSanityCheckTimer();
                            }
                            catch
                            {
                            }
                            finally
                            {
                                // A socket that is not connected may throw here. The outer catch
                                // absorbs that, and the finally block still clears the fields and
                                // starts the new threads.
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
                    // The old thread and socket references are dropped before new ones are
                    // created. Listening will build its own TcpClient on its first pass.
                    listeningThread = null;
                    handleInputThread = null;

                    tcpClient = null;

                    // Connection settings missing from the constructor mean no threads are
                    // started, and Connect still returns true.
                    if (host != "" && port > 0)
                    {
                        if (handleInputThread != null && handleInputThread.IsAlive)
                            handleInputThread.Abort();
                        if (listeningThread != null && listeningThread.IsAlive)
                            listeningThread.Abort();
                        // The dispatcher is started before the listener, so it is already polling
                        // receivedMessages when the first block arrives.
                        handleInputThread = new Thread(new ThreadStart(HandleInput));
                        handleInputThread.Start();

                        listeningThread = new Thread(new ThreadStart(Listening));
                        listeningThread.Start();
                    }
                }

                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Queues an LE record first, then aborts the listener and dispatcher, stops the timer and
        /// closes the socket. Each step sits in its own finally block, so a failure in one does not
        /// skip the rest. The writer thread is left running, so the queued LE is sent only if the
        /// socket is still open when the writer dequeues it.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                // The record is only enqueued here. The socket close below can happen before the
                // writer thread has sent it.
                Send_LE();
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
                        handleInputThread.Abort();
                }
                catch
                {
                }
                finally
                {
                    try
                    {
                        if (sanityCheckTimer != null)
                        {
                            sanityCheckTimer.Stop();
                            sanityCheckTimer.Elapsed -= OnSanityCheckTimerElapsed;
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Status is set to Closed and the socket reference is dropped only when
                        // the client still reports connected. Otherwise both are left for
                        // Listening or the Connected getter to reset.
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
                                currentStatus = FIASStatus.Closed;
                                tcpClient = null;
                            }
                        }
                    }
                }
            }

        }
        #endregion

        #region Thread Methods
        /// <summary>
        /// Owns the socket. Each pass either reconnects, with a pause after a failure, or reads
        /// whatever data is available into one string and queues it for HandleInput. The buffer,
        /// the accumulated text and the counter persist across passes. Reading Connected each pass
        /// also resets currentStatus to Closed whenever the link is down.
        /// </summary>
        private void Listening()
        {
            byte[] buffer = new byte[2048];
            int bytesRead = 0;
            string readedMessage = "";
            int connectionCounter = 0;

            try
            {
                // Inside this thread its state reads Running while it executes. Once Abort is
                // requested the state changes and the loop ends.
                while(listeningThread.ThreadState == System.Threading.ThreadState.Running)
                {
                    if (tcpClient == null)
                        tcpClient = new TcpClient();


                    // A drop is detected here. The old socket is shut down and discarded before a
                    // new one is created and connected.
                    if (!Connected)
                    {
                        try
                        {
                            // If shutting down the old socket throws, the catch leaves tcpClient
                            // as it was. The null check below then reuses that instance.
                            tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                            tcpClient.Client.Disconnect(false);
                            tcpClient = null;
                        }
                        catch(Exception ex)
                        {
                            ex.Message.ToString();
                        }

                        if (host != "" && port != 0)
                        {
                            try
                            {
                                if (tcpClient == null)
                                    tcpClient = new TcpClient();

                                // A blocking connect. If it throws, control passes to the catch,
                                // which clears the timer and waits before the next pass.
                                tcpClient.Connect(host, port);

                                // Marks a fresh TCP connection that has not yet been handshaken.
                                // The task below and OnSanityCheckTimerElapsed both key on this
                                // state.
                                currentStatus = FIASStatus.LinkConnecting;

                                connectionCounter = 0;

                                if (sanityCheckTimer == null) InitializeSanityCheckTimer();
                                // Waits 1.5 s and sends our own LS only if the peer has not
                                // already moved the state. For example, an LS arriving first sets
                                // InitializingLink, and then this task sends nothing.
                                Task task = new Task(() =>
                                {
                                    Thread.Sleep(1500);
                                    if (currentStatus == FIASStatus.LinkConnecting)
                                    {
                                        Send_LS();
                                    }
                                });
                                task.Start();

                            }
                            catch(Exception ex)
                            {
                                ex.Message.ToString();
                                currentStatus = FIASStatus.Closed;
                                try
                                {
                                    if (sanityCheckTimer != null)
                                    {
                                        sanityCheckTimer.Stop();
                                        sanityCheckTimer.Elapsed -= OnSanityCheckTimerElapsed;
                                    }
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    if (sanityCheckTimer != null)
                                        sanityCheckTimer = null;
                                }

                                connectionCounter++;

                                // The wait after a failed connect. With connectionInterval 10, the
                                // index is 100 and the counter runs from 0 to 100 inclusive, which
                                // gives 101 sleeps of 100 ms, about 10.1 s.
                                for (int index = (connectionInterval * 10), secondCounter = 0; listeningThread.IsAlive && secondCounter <= index; secondCounter++)
                                    Thread.Sleep(100);
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // A non-blocking readiness check. A socket that is readable with no
                            // error means there is data waiting or the peer has closed.
                            if (tcpClient.Client.Poll(0, SelectMode.SelectRead) && !tcpClient.Client.Poll(0, SelectMode.SelectError))
                            {
                                do
                                {
                                    // Reads repeatedly until the stream reports no more data,
                                    // joining the chunks. Several records that arrive together
                                    // therefore end up in one queued string.
                                    bytesRead = tcpClient.GetStream().Read(buffer, 0, buffer.Length);

                                    // Decodes with code page 437, trims each chunk and then strips
                                    // every control character. This removes the STX and ETX
                                    // framing as well as any line breaks.
                                    readedMessage += Encoding.GetEncoding(437).GetString(buffer, 0, bytesRead).Trim();
                                    readedMessage = StripControlChars(readedMessage);

                                } while (tcpClient.GetStream().DataAvailable);

                                // The read reported readable, but the last Read returned 0 bytes,
                                // which on a TCP socket means the peer closed its side. The else
                                // branch then closes ours and clears the reference, so the next
                                // pass reconnects.
                                if (listeningThread.ThreadState == System.Threading.ThreadState.Running && bytesRead > 0)
                                {
                                    if (readedMessage.Length > 0)
                                    {
                                        lock (receivedMessages)
                                        {
                                            receivedMessages.Enqueue(readedMessage.ToString());
                                        }
                                        readedMessage = "";
                                    }
                                }
                                else if (listeningThread.ThreadState == System.Threading.ThreadState.Running)
                                {
                                    // Closing is best-effort. Status and reference are reset even
                                    // if the socket calls throw.
                                    try
                                    {
                                        tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                        tcpClient.Client.Disconnect(false);
                                    }
                                    catch (Exception ex)
                                    {
                                        ex.Message.ToString();
                                    }
                                    currentStatus = FIASStatus.Closed;
                                    tcpClient = null;
                                }
                            }

                            // Recreates the watchdog if a previous failed connect attempt disposed
                            // it while the link is now up.
                            if (sanityCheckTimer == null) InitializeSanityCheckTimer();
                        }
                        catch (Exception ex)
                        {
                            ex.Message.ToString();
                            // After Abort the state is no longer exactly Running, so teardown and
                            // the reconnect wait are skipped when the thread is being stopped on
                            // purpose.
                            if (listeningThread.ThreadState == System.Threading.ThreadState.Running)
                            {
                                try
                                {
                                    tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                    tcpClient.Client.Disconnect(false);
                                }
                                catch(Exception)
                                {
                                }
                                currentStatus = FIASStatus.Closed;
                                tcpClient = null;
                                DisposeSanityCheckTimer();

                                // The same wait as after a failed connect: about
                                // connectionInterval seconds in 100 ms steps, so a faulty link is
                                // not retried in a tight loop.
                                for (int index = connectionInterval * 10, secondCounter = 0; listeningThread.IsAlive && secondCounter <= index; secondCounter++)
                                    Thread.Sleep(100);
                            }
                        }
                    }
                    // A short pause between passes so that polling an idle socket does not spin
                    // the CPU.
                    Thread.Sleep(10);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The interval is in milliseconds, so the setting in seconds is multiplied by 1000. The
        /// timer repeats, because AutoReset is left at its default.
        /// </summary>
        private void InitializeSanityCheckTimer()
        {
            sanityCheckTimer = new System.Timers.Timer();
            sanityCheckTimer.Elapsed += OnSanityCheckTimerElapsed;
            sanityCheckTimer.Interval = sanityCheckInterval * 1000;
            sanityCheckTimer.Start();
        }

        /// <summary>
        /// Stops the timer and unhooks the handler before the field is cleared. After this,
        /// Listening creates a new timer with a fresh interval on its next connected pass.
        /// </summary>
        private void DisposeSanityCheckTimer()
        {
            try
            {
                if (sanityCheckTimer != null)
                {
                    sanityCheckTimer.Stop();
                    sanityCheckTimer.Elapsed -= OnSanityCheckTimerElapsed;
                }
            }
            catch
            {
            }
            finally
            {
                if (sanityCheckTimer != null)
                    sanityCheckTimer = null;
            }
        }

        /// <summary>
        /// Stop followed by Start restarts the countdown, so the next tick comes one full interval
        /// after this call. The caller's thread is blocked for 500 ms. The method assumes the timer
        /// exists; if it does not, HandleInput's catch absorbs the exception.
        /// </summary>
        private void RestartSanityCheckTimer()
        {
            sanityCheckTimer.Stop();
            Thread.Sleep(500);
            sanityCheckTimer.Start();
        }

        /// <summary>
        /// Fires after sanityCheckInterval seconds with no received record, because HandleInput
        /// restarts the timer on each one.
        /// </summary>
        private void OnSanityCheckTimerElapsed(object source, ElapsedEventArgs e)
        {
            // Acts only when the link is connected but idle, or not yet handshaken. Other states
            // are left alone.
            if (currentStatus == FIASStatus.LinkConnecting || currentStatus == FIASStatus.LinkContinue)
            {
                currentStatus = FIASStatus.InitializingLink;
                Send_LS();
                // Gives the peer 3 s to answer our LS. An LA in InitializingLink moves the state
                // to LinkContinue and prevents the reconnect; otherwise the link is rebuilt.
                Task task = new Task(() =>
                {
                    Thread.Sleep(3000);

                    if (currentStatus == FIASStatus.InitializingLink)
                    {
                        Reconnect();
                    }
                });
                task.Start();
                // Starts a new full interval so that the watchdog does not fire again while this
                // handshake is still pending.
                RestartSanityCheckTimer();
            }
        }

        /// <summary>
        /// The single sender. It takes one record at a time from sendMessages, drops empty ones and
        /// writes the rest to the current socket. Each send is wrapped in its own catch, so a write
        /// error does not stop the loop.
        /// </summary>
        private void ElaborateWriteRequest()
        {
            string currentMessage = "";

            try
            {
                while (elaborateWriteThread.ThreadState == System.Threading.ThreadState.Running)
                {
                    try
                    {
                        if (sendMessages.Count > 0)
                        {
                            // The Count check is made outside the lock, but only this thread
                            // dequeues, so a non-zero count still has an item when the lock is
                            // taken.
                            lock (sendMessages) { currentMessage = sendMessages.Dequeue().ToString().Trim(); };

                            if (currentMessage != "" && tcpClient.Connected)
                            {
                                try
                                {
                                    StreamWriter sw = new StreamWriter(tcpClient.GetStream());
                                    sw.NewLine = "\r\n";

                                    sw.Write("\u0002" + currentMessage + "\u0003");
                                    sw.Flush();
                                }
                                catch(Exception)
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
        /// The dispatcher. It splits each queued block on '|' and acts on the first field.
        /// Handshake records update currentStatus in this thread, while key records are processed
        /// on their own new threads so that slow database or card work does not hold up the loop.
        /// An LE record ends the loop and raises one of the two events.
        /// </summary>
        private void HandleInput()
        {
            string currentMessage = "";

            try
            {
                bool bShutdown = false;

                // Ends on Abort or after an LE record. The event is raised only in the LE case.
                while (handleInputThread.ThreadState == System.Threading.ThreadState.Running && !bShutdown)
                {
                    try
                    {
                        if (receivedMessages.Count > 0)
                        {
                            lock (receivedMessages) { currentMessage = receivedMessages.Dequeue().ToString().Trim(); };

                            if (currentMessage != "")
                            {
                                // Empty fields are removed, so the trailing pipe adds nothing:
                                // "KR|RN101|KC2|" becomes ["KR","RN101","KC2"], with the record
                                // type at index 0.
                                string[] fiasData = currentMessage.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                                bigLogger.Log((int)LogSeverityLevel.SEV_1, "PMS FIAS: Received message from FIAS Server " + currentMessage);

                                // Record types not listed here fall through. They still restart
                                // the sanity timer below.
                                switch (fiasData[0].ToString())
                                {
                                    case "LA":
                                        // The peer's LA confirms the link from any handshake state
                                        // and moves it to LinkContinue. We answer with our own LA
                                        // only if we were the side that started with LS.
                                        if ((currentStatus == FIASStatus.LinkContinue || currentStatus == FIASStatus.LinkAccepting || currentStatus == FIASStatus.LinkRequesting || currentStatus == FIASStatus.InitializingLink))
                                        {
                                            if (currentStatus == FIASStatus.InitializingLink)
                                                Send_LA();

                                            currentStatus = FIASStatus.LinkContinue;
                                        }
                                        break;
                                    case "LS":
                                        // An LS from the peer moves the link to InitializingLink.
                                        // It is answered with the whole LD, LR and LA sequence,
                                        // which blocks this thread for about 3 s.
                                        if ((currentStatus == FIASStatus.InitializingLink || currentStatus == FIASStatus.LinkConnecting || currentStatus == FIASStatus.InitializingLink))
                                        {
                                            currentStatus = FIASStatus.InitializingLink;
                                            Send_LD_LR_LA();
                                        }
                                        break;
                                    case "KR":
                                        // Each key record runs on its own thread. These threads
                                        // may run at the same time and rely on the STATE column in
                                        // the database to pair related requests.
                                        Thread tKR = new Thread(() => KeyRequest(currentMessage, fiasData));
                                        tKR.Start();
                                        break;
                                    case "KM":
                                        Thread tKM = new Thread(() => KeyDataChange(currentMessage, fiasData));
                                        tKM.Start();
                                        break;
                                    case "KZ":
                                        Thread tKZ = new Thread(() => KeyRead(currentMessage, fiasData));
                                        tKZ.Start();
                                        break;
                                    case "KD":
                                        Thread tKD = new Thread(() => KeyDelete(currentMessage, fiasData));
                                        tKD.Start();
                                        break;
                                    case "LE":
                                        // Stops reading any further queued blocks. The choice of
                                        // event is made after the loop.
                                        bShutdown = true;
                                        break;
                                }

                                // Any non-empty record counts as activity. Restarting the timer
                                // here means the watchdog fires only after a full interval of
                                // silence.
                                RestartSanityCheckTimer();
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

                if (bShutdown)
                {
                    // LinkEnding selects a plain disconnect, and any other state asks the owner to
                    // reconnect.
                    if (currentStatus != FIASStatus.LinkEnding)
                    {
                        if (OnReConnectRequest != null) OnReConnectRequest();
                    }
                    else
                    {
                        if (OnDisconnectRequest != null) OnDisconnectRequest();
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log((int)LogSeverityLevel.SEV_1, "PMS Oracle: HandleInput Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Enqueues without taking the lock that the writer uses for Dequeue, and logs the record
        /// at the same time. The record is sent later by ElaborateWriteRequest.
        /// </summary>
        private void SendMessage(string MessageToSend)
        {
            sendMessages.Enqueue(MessageToSend);

            bigLogger.Log((int)LogSeverityLevel.SEV_1, "PMS Oracle: SendMessage to Oracle Server " + MessageToSend);
        }

        /// <summary>
        /// Uses the local clock in the two-digit-year format that the records use. For example,
        /// 14:30:05 gives the time "143005". The key handlers parse incoming values the other way,
        /// by adding the prefix "20".
        /// </summary>
        private void GetFidelioFormatDateTime(out string Date, out string Time)
        {

            DateTime date = DateTime.Now;

            Date = date.ToString("yyMMdd");
            Time = date.ToString("HHmmss");
        }

        /// <summary>
        /// Our link start, carrying the current date and time. It is sent after a new connection
        /// and by the watchdog.
        /// </summary>
        private void Send_LS()
        {
            string date, time;

            GetFidelioFormatDateTime(out date, out time);

            SendMessage("LS|DA" + date + "|TI" + time + "|");
        }

        /// <summary>
        /// The answer to the peer's LS. The no-argument form stamps the current time, and the same
        /// stamp is used in both LD and the closing LA.
        /// </summary>
        private void Send_LD_LR_LA()
        {
            string date, time;

            GetFidelioFormatDateTime(out date, out time);

            Send_LD_LR_LA(date, time);
        }

        /// <summary>
        /// Sends LD with version and interface type, then five LR records, then LA. The fixed field
        /// lists are sent exactly as written.
        /// </summary>
        private void Send_LD_LR_LA(string Date, string Time)
        {
            SendMessage("LD|DA" + Date + "|TI" + Time + "|V#" + VERSION + "|IF" + INTERFACE_TYPE + "|");
            // The 500 ms gap is repeated after each of the first six records, so the sequence
            // takes about 3000 ms on the calling thread.
            Thread.Sleep(500);

            SendMessage("LR|RIKR|FLKCKTRNWSDADTG#GAGDGGGNKOSITIA0A1A2A3A4A5A6A7A8A9|");
            Thread.Sleep(500);
            SendMessage("LR|RIKD|FLKCRNWSDAG#SITI|");
            Thread.Sleep(500);
            SendMessage("LR|RIKA|FLASCTKCWSG#DATI|");
            Thread.Sleep(500);
            SendMessage("LR|RIKM|FLG#KCRNROWSA0A1A2A3A4A5A6A7A8A9DADTGAGDGNTISIUO|");
            Thread.Sleep(500);
            SendMessage("LR|RIKZ|FLASCTKCRNWSDADTGNG#GDKOSITI|");
            Thread.Sleep(500);

            SendMessage("LA|DA" + Date + "|TI" + Time + "|");

        }

        /// <summary>
        /// Our LA answer when the peer confirms a link that we started.
        /// </summary>
        private void Send_LA()
        {
            string date, time;

            GetFidelioFormatDateTime(out date, out time);

            SendMessage("LA|DA" + date + "|TI" + time + "|");
        }

        /// <summary>
        /// Our link end, queued by Disconnect.
        /// </summary>
        private void Send_LE()
        {
            string date, time;

            GetFidelioFormatDateTime(out date, out time);

            SendMessage("LE|DA" + date + "|TI" + time + "|");
        }
        /// <summary>
        /// Turns record fields into a table keyed by their first two characters, for example
        /// "RN101" gives RN = "101". Fields shorter than two characters are skipped. If a key
        /// appears twice, the first value is kept. The record type at index 0 goes through the same
        /// rule, so a two-letter type such as "KR" becomes a key with an empty value.
        /// </summary>
        private Hashtable RequestData(string[] Request)
        {
            Hashtable ht = new Hashtable(Request.GetUpperBound(0) + 1);

            for (int index = 0; index <= Request.GetUpperBound(0); index++)
            {
                if (Request[index].Length > 1)
                {
                    string key = Request[index].Substring(0, 2);
                    string value = Request[index].Replace(key, "");
                    if (!ht.ContainsKey(key))
                        ht.Add(key, value);
                }
            }
            return ht;
        }

        /// <summary>
        /// Returns the text unchanged if it parses as a whole number in the invariant culture, and
        /// the default otherwise. For example, "42" gives "42", "4a" with default "0" gives "0",
        /// and "NULL" with default "NULL" gives "NULL", which ends up as SQL NULL.
        /// </summary>
        private string SqlNumber(string value, string defaultValue)
        {
            long number;
            return long.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number) ? value : defaultValue;
        }

        /// <summary>
        /// Handles a KZ request. It stores the raw text, finds the gateway whose description
        /// matches KC, reads the card in that programmer, and replies with a KZ record. The record
        /// has AS OK plus card details, or AS UR with a CT reason. Exceptions are logged and no
        /// reply is sent.
        /// </summary>
        private void KeyRead(string RawRequest, string[] Request)
        {
            try
            {
                // Write request
                BIGPMSRawRequestDB pmsRawRequest = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                pmsRawRequest.PMSKind = PMS.OlyGlob;
                pmsRawRequest.Request = RawRequest;
                pmsRawRequest.SaveChanges("");

                Hashtable htRequest = RequestData(Request);

                // KC defaults to "0", which can only match a gateway whose trimmed description is
                // "0". It is echoed in every reply.
                string keycoder = htRequest.ContainsKey("KC") ? htRequest["KC"].ToString() : "0";
                string wSNumber = Conversion.StrToSQL(htRequest.ContainsKey("WS") ? htRequest["WS"].ToString() : "");

                // search gateway id
                List<BIGGatewayDB> bigGateways;
                // If the gateway list cannot be read, the reply is the same as when KC matches no
                // gateway: AS UR with RN0.
                if (bigQuery.GetGateways(bigQuery.ConnectionString, out bigGateways))
                {
                    // The match ignores surrounding spaces and letter case. For example, KC " kc1
                    // " matches the description "KC1".
                    int index = bigGateways.FindIndex(cardProgrammerGateway => cardProgrammerGateway.Description.Trim().ToUpper() == keycoder.Trim().ToUpper());

                    if (index >= 0)
                    {
                        List<BIGGatewaySettingDB> bigGatewaySettings;
                        // Reads this gateway's CardProgrammer_Kind setting. Its first row's Value
                        // is converted to an int and mapped to the programmer type used for the
                        // read.
                        if (bigQuery.GetGatewaySettingsByWhere($" ID_GATEWAY = {bigGateways[index].ID}" + " AND NAME='CardProgrammer_Kind'", out bigGatewaySettings))
                        {
                            string guestName = "";
                            string roomNumber = "";

                            // The read returns the outcome and the card ID. On success, idCard
                            // drives the lookups that fill the reply.
                            CardWriteResult eWriteResult = bigQuery.ReadCardWithGateway(ref bigSrv3, "it", bigGateways[index].InstanceGUID,
                                                                                                       Conversion.GetmanufacturerSystemCardProgrammerFromIDX(Convert.ToInt32(bigGatewaySettings[0].Value.ToString())),
                                                                                                       0, out guestName, out roomNumber, out int idCard);
                            string date, time;
                            string room = "";

                            GetFidelioFormatDateTime(out date, out time);

                            bigLogger.Log((int)LogSeverityLevel.SEV_99, "KeyRead RESULT:" + eWriteResult);
                            // Each outcome maps to one fixed reply. An outcome not listed here
                            // sends no reply at all.
                            switch (eWriteResult)
                            {
                                case CardWriteResult.Success:
                                    string confNumber = "";
                                    string expiringDate = "";
                                    string expiringTime = "";
                                    string guestFirstName = "";

                                    // With no card ID, the OK reply is still sent, but room,
                                    // confirmation number, expiry and name are empty.
                                    if (idCard > 0)
                                    {
                                        if (bigQuery.WWW_GetEnvironmentByWhereClause(" AND ENVIRONMENT.ID IN (SELECT ID_ENVIRONMENT FROM [CARD_ENVIRONMENT] WHERE ID_CARD=" + idCard.ToString() + " AND VALID=1)" +
                                                                                 " AND (ENVIRONMENT.TYPE_ENVIRONMENT=" + ((int)Static.Enum.EnvironmentType.Room).ToString() + " OR ENVIRONMENT.TYPE_ENVIRONMENT=" + ((int)Static.Enum.EnvironmentType.Suite).ToString() + ")",
                                                                                 out List<BIGEnvironment> bigEnvironments,
                                                                                 out Exception ex))
                                        {
                                            // Only Room and Suite environments that are valid for
                                            // this card are searched, and the first match supplies
                                            // RN.
                                            room = bigEnvironments[0].NRoom;
                                        }

                                        if (bigQuery.GetReservationByCardID(idCard, out List<SelraLio> bigReservations))
                                        {
                                            confNumber = bigReservations[0].ReservationCode;
                                        }

                                        if (bigQuery.GetCardByIDCard(idCard, out BIGCardDB bigCard))
                                        {
                                            // Formatted the same way as the incoming GD and DT
                                            // fields. For example, an expiry at 12:00 gives DT
                                            // "120000".
                                            expiringDate = bigCard.ExpirationDate.ToString("yyMMdd");
                                            expiringTime = bigCard.ExpirationDate.ToString("HHmmss");

                                            if (bigQuery.GetCustomerStaffByID(bigCard.IDCustomer, out BIGCustomerStaffDB bigCustomer, true))
                                            {
                                                guestFirstName = bigCustomer.Surname;
                                            }
                                        }
                                    }

                                    // The OK reply echoes WS and KC and adds RN, G#, DA and TI for
                                    // now, GD and DT for the expiry, and the customer's Surname in
                                    // GN.
                                    SendMessage("KZ|WS" + wSNumber + "|KC" + keycoder + "|ASOK|CTKey Read OK|RN" + room +
                                                "|G#" + confNumber + "|DA" + date + "|TI" + time + "|GD" + expiringDate + "|DT" + expiringTime + "|GN" + guestFirstName + "|");
                                    break;

                                case CardWriteResult.DeviceNotConnected:
                                    SendMessage("KZ|WS" + wSNumber + "|KC" + keycoder + "|ASUR|CTDevice not connected|RN" + room + "|");
                                    break;

                                case CardWriteResult.NoCard:
                                    SendMessage("KZ|WS" + wSNumber + "|KC" + keycoder + "|ASUR|CTNo card|RN" + room + "|");
                                    break;

                                case CardWriteResult.AuthFailed:
                                    SendMessage("KZ|WS" + wSNumber + "|KC" + keycoder + "|ASUR|CTAuth failed|RN" + room + "|");
                                    break;

                                case CardWriteResult.MoreThanOnePlantCode:
                                    SendMessage("KZ|WS" + wSNumber + "|KC" + keycoder + "|ASUR|CTMore that one plant code|RN" + room + "|");
                                    break;

                                case CardWriteResult.WrongManufacturer:
                                    SendMessage("KZ|WS" + wSNumber + "|KC" + keycoder + "|ASUR|CTManufacturer wrong|RN" + room + "|");
                                    break;

                                case CardWriteResult.CardIsVirgin:
                                    SendMessage("KZ|WS" + wSNumber + "|KC" + keycoder + "|ASUR|CTCard is virgin|RN" + room + "|");
                                    break;

                                case CardWriteResult.TimeOut:
                                    SendMessage("KZ|WS" + wSNumber + "|KC" + keycoder + "|ASUR|CTTimeout|RN" + room + "|");
                                    break;

                                case CardWriteResult.Exception:
                                    SendMessage("KZ|WS" + wSNumber + "|KC" + keycoder + "|ASUR|CTException|RN" + room + "|");
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // The gateway list was read, but no description matches KC, so the reply
                        // is AS UR with RN0.
                        SendMessage("KZ|WS" + wSNumber + "|KC" + keycoder + "|ASUR|CTKeycoder not found|RN0|");
                    }
                }
                else
                {
                    SendMessage("KZ|WS" + wSNumber + "|KC" + keycoder + "|ASUR|CTKeycoder not found|RN0|");
                }
            }
            catch (Exception ex)
            {
                // Logs class name, method name and message. The raw request has already been
                // stored by then.
                bigLogger.Log((int)LogSeverityLevel.SEV_99, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Handles a KM request. It stores the raw text, tries to pair it with recent Pending rows
        /// in PMS_FIAS_KM for the same room, replies with KA, and inserts its own row. If nothing
        /// was paired, it waits and then marks old Pending rows for the room as Claimed. The method
        /// has no catch, so a malformed date field stops it with an exception after the raw request
        /// is saved.
        /// </summary>
        private void KeyDataChange(string RawRequest, string[] Request)
        {
            // Write request
            BIGPMSRawRequestDB pmsRawRequest = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
            pmsRawRequest.PMSKind = PMS.OlyGlob;
            pmsRawRequest.Request = RawRequest;
            pmsRawRequest.SaveChanges("");


            Hashtable htRequest = RequestData(Request);

            // Text fields go through Conversion.StrToSQL before they are placed inside quotes in
            // the SQL strings below.
            string roomNumber = Conversion.StrToSQL(htRequest.ContainsKey("RN") ? htRequest["RN"].ToString() : "");
            string oldRoomNumber = Conversion.StrToSQL(htRequest.ContainsKey("RO") ? htRequest["RO"].ToString() : "");
            string keycoder = Conversion.StrToSQL(htRequest.ContainsKey("KC") ? htRequest["KC"].ToString() : "");
            string wSNumber = Conversion.StrToSQL(htRequest.ContainsKey("WS") ? htRequest["WS"].ToString() : "");
            // G# defaults to "0". A value of "0" drops the G# condition from the pairing query, so
            // the room alone decides what is paired.
            string cardSequenceNumber = htRequest.ContainsKey("G#") ? htRequest["G#"].ToString() : "0";
            // The SQL keyword is used when DA or TI is missing or not exactly six characters. In
            // that case, the server's clock becomes this row's DA_TI and the pairing step is
            // skipped.
            string sqlDateTIme = "CURRENT_TIMESTAMP";
            string date = htRequest.ContainsKey("DA") ? htRequest["DA"].ToString() : "";
            string time = htRequest.ContainsKey("TI") ? htRequest["TI"].ToString() : ""; ;

            string sWhere;

            FIASRecordStatus eStatus = FIASRecordStatus.Pending;

            if (date.Length == 6 && time.Length == 6)
            {
                // Adds "20" to form a four-digit year. For example, TI "143000" is read as
                // 14:30:00. A six-character value that does not parse throws here.
                sqlDateTIme = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + date + " " + time, "yyyyMMdd HHmmss", System.Globalization.CultureInfo.InvariantCulture));
                sWhere = "";
                if (cardSequenceNumber != "0") sWhere = $"[G#]={SqlNumber(cardSequenceNumber, "0")} AND ";
                // Claims Pending rows for the same room, and the same G# when one is given, whose
                // DA_TI is less than waitingRelatedRequest seconds after this request's time. With
                // the default of 5 and a request at 14:30:00, rows stamped 14:30:03 (3000 ms) or
                // earlier match, but not rows stamped 14:30:06. If at least one row changes, this
                // row is stored as Claimed instead of Pending.
                if (bigQuery.RowsEffectedAfterQuery("UPDATE [PMS_FIAS_KM] SET " +
                                          "[STATE]=" + ((int)FIASRecordStatus.Claimed).ToString() + "," +
                                          "[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Pending).ToString() + $" AND [RN]='{roomNumber}'"
                                               + $" AND {sWhere}DATEDIFF(millisecond,{sqlDateTIme},[DA_TI])<" + (waitingRelatedRequest * 1000).ToString(), 30) > 0)
                    eStatus = FIASRecordStatus.Claimed;
            }

            // GA carries only a date. The time comes from defaultArrivalTime, which must be in
            // "HH:mm" form, such as "14:00", for the parse to succeed.
            string sqlArrivalDateTIme = "NULL";
            if (htRequest.ContainsKey("GA") && htRequest["GA"].ToString().Trim() != "")
            {
                // For example, GA for a date with defaultArrivalTime "14:00" becomes that date at
                // 14:00, formatted by Conversion.DateTimeToSQL.
                sqlArrivalDateTIme = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + htRequest["GA"].ToString() + " " + defaultArrivalTime, "yyyyMMdd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            }

            string sqlExpiringDateTIme = "NULL";
            string rqExpiringDate = htRequest.ContainsKey("GD") ? htRequest["GD"].ToString() : ""; ;
            string rqExpiringTime = htRequest.ContainsKey("DT") ? htRequest["DT"].ToString() : ""; ;
            // The expiry uses GD for the date and DT for the time. DT may be six characters
            // ("120000"), five characters ("12:00"), or anything else, which falls back to
            // midnight. Without a six-character GD the column is NULL.
            if (rqExpiringDate.Length == 6)
            {
                if (rqExpiringTime.Length == 6)
                {
                    sqlExpiringDateTIme = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + rqExpiringDate + " " + rqExpiringTime, "yyyyMMdd HHmmss", System.Globalization.CultureInfo.InvariantCulture));
                }
                else if (rqExpiringTime.Length == 5)
                {
                    sqlExpiringDateTIme = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + rqExpiringDate + " " + rqExpiringTime, "yyyyMMdd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    sqlExpiringDateTIme = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + rqExpiringDate + " 00:00", "yyyyMMdd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
                }
            }

            // The KA reply echoes WS, KC, G#, DA and TI from the request. When the lookup fails,
            // the row is stored with state Error, so no later pairing query can claim it.
            if (bigQuery.GetEnvironmentByRoomNumber(roomNumber, out BIGEnvironmentDB bigRoom) &&
                bigQuery.GetEnvironmentByRoomNumber(roomNumber, out BIGEnvironmentDB newBigRoom)) // check accepted to new room
            {
                SendMessage("KA|CTKEY CHANGED|WS" + wSNumber + "|KC" + keycoder + "|ASOK|G#" + cardSequenceNumber + "|DA" + date + "|TI" + time + "|");
            }
            else
            {
                eStatus = FIASRecordStatus.Error;
                SendMessage("KA|CTNEWROOMS NOT FOUND|WS" + wSNumber + "|KC" + keycoder + "|ASUR|G#" + cardSequenceNumber + "|DA" + date + "|TI" + time + "|");
            }

            // Stores every recognised field with a link to the saved raw request. Quoted text goes
            // through StrToSQL, G# and RT through SqlNumber, so a missing or non-numeric RT
            // becomes NULL. STATE holds the outcome of the pairing and the room check.
            bigQuery.ExecuteNonQueryRequest("INSERT INTO [dbo].[PMS_FIAS_KM] ([ID_PMS_RAW_REQUEST],[RO],[KC],[KT],[RN],[WS],[$1],[$2],[A0],[A1],[A2],[A3],[A4],[A5],[A6],[A7],[A8],[A9],[DA_TI],[G#],[GA],[GD_DT],[GG],[GN],[UID],[RT],[STATE],[INSERTED_TIMESTAMP],[USERNAME]) " +
         $"VALUES ({pmsRawRequest.ID.ToString()},'{oldRoomNumber}','{keycoder}','{Conversion.StrToSQL(htRequest.ContainsKey("KT") ? htRequest["KT"].ToString() : "")}','{roomNumber}','{wSNumber}','{Conversion.StrToSQL(htRequest.ContainsKey("$1") ? htRequest["$1"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("$2") ? htRequest["$2"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A0") ? htRequest["A0"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A1") ? htRequest["A1"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A2") ? htRequest["A2"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A3") ? htRequest["A3"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A4") ? htRequest["A4"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A5") ? htRequest["A5"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A6") ? htRequest["A6"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A7") ? htRequest["A7"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A8") ? htRequest["A8"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A9") ? htRequest["A9"].ToString() : "")}',{sqlDateTIme},{SqlNumber(cardSequenceNumber, "0")},{sqlArrivalDateTIme},{sqlExpiringDateTIme},'{Conversion.StrToSQL(htRequest.ContainsKey("GG") ? htRequest["GG"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("GN") ? htRequest["GN"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("ID") ? htRequest["ID"].ToString() : "")}',{SqlNumber(htRequest.ContainsKey("RT") ? htRequest["RT"].ToString() : "NULL", "NULL")},{(int)eStatus},GETDATE(),'OracleInterface')", 30);

            if (eStatus == FIASRecordStatus.Pending)
            {
                // Blocks this worker thread for the full window. It then claims Pending rows for
                // the room whose DA_TI is more than that window before now. With 5, that is rows
                // older than 5000 ms, and it can include the row just inserted.
                Thread.Sleep(waitingRelatedRequest * 1000);
                bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KM] SET " +
                                  "[STATE]=" + ((int)FIASRecordStatus.Claimed).ToString() + "," +
                                  "[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Pending).ToString() + $" AND [RN]='{roomNumber}'" +
                                  " AND DATEDIFF(millisecond,[DA_TI],GETDATE())>" + (waitingRelatedRequest * 1000).ToString(), 30);
            }
        }

        /// <summary>
        /// Handles a KR request with the same steps as KeyDataChange. It pairs against Pending rows
        /// in PMS_FIAS_GI, replies with KA "KEY CREATED" or "ROOM NOT FOUND", and stores its row in
        /// PMS_FIAS_KR, which also has K#, KO and SI.
        /// </summary>
        private void KeyRequest(string RawRequest, string[] Request)
        {
            // Write request
            BIGPMSRawRequestDB pmsRawRequest = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
            pmsRawRequest.PMSKind = PMS.OlyGlob;
            pmsRawRequest.Request = RawRequest;
            pmsRawRequest.SaveChanges("");


            Hashtable htRequest = RequestData(Request);

            string roomNumber = Conversion.StrToSQL(htRequest.ContainsKey("RN") ? htRequest["RN"].ToString() : "");
            string keycoder = Conversion.StrToSQL(htRequest.ContainsKey("KC") ? htRequest["KC"].ToString() : "");
            string wSNumber = Conversion.StrToSQL(htRequest.ContainsKey("WS") ? htRequest["WS"].ToString() : "");
            string cardSequenceNumber = htRequest.ContainsKey("G#") ? htRequest["G#"].ToString() : "0";
            string sqlDateTIme = "CURRENT_TIMESTAMP";
            string date = htRequest.ContainsKey("DA") ? htRequest["DA"].ToString() : "";
            string time = htRequest.ContainsKey("TI") ? htRequest["TI"].ToString() : ""; ;

            string sWhere;

            FIASRecordStatus eStatus = FIASRecordStatus.Pending;

            if (date.Length == 6 && time.Length == 6)
            {
                sqlDateTIme = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + date + " " + time, "yyyyMMdd HHmmss", System.Globalization.CultureInfo.InvariantCulture));
                sWhere = "";
                if (cardSequenceNumber != "0") sWhere = $"[G#]={SqlNumber(cardSequenceNumber, "0")} AND ";
                // The same time-window pairing as in KeyDataChange, but run against PMS_FIAS_GI. A
                // match stores this KR row as Claimed.
                if (bigQuery.RowsEffectedAfterQuery("UPDATE [PMS_FIAS_GI] SET " +
                                          "[STATE]=" + ((int)FIASRecordStatus.Claimed).ToString() + "," +
                                          "[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Pending).ToString() + $" AND [RN]='{roomNumber}'"
                                               + $" AND {sWhere}DATEDIFF(millisecond,{sqlDateTIme},[DA_TI])<" + (waitingRelatedRequest * 1000).ToString(), 30) > 0)
                    eStatus = FIASRecordStatus.Claimed;
            }

            string sqlArrivalDateTIme = "NULL";
            if (htRequest.ContainsKey("GA") && htRequest["GA"].ToString().Trim() != "")
            {
                sqlArrivalDateTIme = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + htRequest["GA"].ToString() + " " + defaultArrivalTime, "yyyyMMdd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            }
            string sqlExpiringDateTIme = "NULL";
            string rqExpiringDate = htRequest.ContainsKey("GD") ? htRequest["GD"].ToString() : "";
            string rqExpiringTime = htRequest.ContainsKey("DT") ? htRequest["DT"].ToString() : "";
            if (rqExpiringDate.Length == 6)
            {
                if (rqExpiringTime.Length == 6)
                {
                    sqlExpiringDateTIme = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + rqExpiringDate + " " + rqExpiringTime, "yyyyMMdd HHmmss", System.Globalization.CultureInfo.InvariantCulture));
                }
                else if (rqExpiringTime.Length == 5)
                {
                    sqlExpiringDateTIme = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + rqExpiringDate + " " + rqExpiringTime, "yyyyMMdd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    sqlExpiringDateTIme = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + rqExpiringDate + " 00:00", "yyyyMMdd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
                }
            }

            // Only the existence of the room decides between AS OK and AS UR. A failure also
            // stores the row as Error.
            if (bigQuery.GetEnvironmentByRoomNumber(roomNumber, out BIGEnvironmentDB bigRoom)) // check accepted room
            {
                SendMessage("KA|CTKEY CREATED|WS" + wSNumber + "|KC" + keycoder + "|ASOK|G#" + cardSequenceNumber + "|DA" + date + "|TI" + time + "|");
            }
            else
            {
                eStatus = FIASRecordStatus.Error;
                SendMessage("KA|CTROOM NOT FOUND|WS" + wSNumber + "|KC" + keycoder + "|ASUR|G#" + cardSequenceNumber + "|DA" + date + "|TI" + time + "|");
            }

            // K# goes through SqlNumber with default "0", and RT with default "NULL". The other
            // fields are handled as in the KM insert.
            bigQuery.ExecuteNonQueryRequest("INSERT INTO [dbo].[PMS_FIAS_KR] ([ID_PMS_RAW_REQUEST],[KC],[KT],[RN],[WS],[$1],[$2],[A0],[A1],[A2],[A3],[A4],[A5],[A6],[A7],[A8],[A9],[DA_TI],[G#],[GA],[GD_DT],[GG],[GN],[UID],[K#],[KO],[RT],[SI],[STATE],[INSERTED_TIMESTAMP],[USERNAME]) " +
            $"VALUES ({pmsRawRequest.ID.ToString()},'{keycoder}','{Conversion.StrToSQL(htRequest.ContainsKey("KT") ? htRequest["KT"].ToString() : "")}','{roomNumber}','{wSNumber}','{Conversion.StrToSQL(htRequest.ContainsKey("$1") ? htRequest["$1"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("$2") ? htRequest["$2"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A0") ? htRequest["A0"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A1") ? htRequest["A1"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A2") ? htRequest["A2"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A3") ? htRequest["A3"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A4") ? htRequest["A4"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A5") ? htRequest["A5"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A6") ? htRequest["A6"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A7") ? htRequest["A7"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A8") ? htRequest["A8"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("A9") ? htRequest["A9"].ToString() : "")}',{sqlDateTIme},{SqlNumber(cardSequenceNumber, "0")},{sqlArrivalDateTIme},{sqlExpiringDateTIme},'{Conversion.StrToSQL(htRequest.ContainsKey("GG") ? htRequest["GG"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("GN") ? htRequest["GN"].ToString() : "")}','{Conversion.StrToSQL(htRequest.ContainsKey("ID") ? htRequest["ID"].ToString() : "")}',{SqlNumber(htRequest.ContainsKey("K#") ? htRequest["K#"].ToString() : "0", "0")},'{Conversion.StrToSQL(htRequest.ContainsKey("KO") ? htRequest["KO"].ToString() : "")}',{SqlNumber(htRequest.ContainsKey("RT") ? htRequest["RT"].ToString() : "NULL", "NULL")},'{Conversion.StrToSQL(htRequest.ContainsKey("SI") ? htRequest["SI"].ToString() : "")}',{(int)eStatus},GETDATE(),'OracleInterface')", 30);

            // The same delayed pass as in KeyDataChange, but over PMS_FIAS_KR. Any Pending KR row
            // for the room older than the window is marked Claimed.
            if (eStatus == FIASRecordStatus.Pending)
            {
                Thread.Sleep(waitingRelatedRequest * 1000);
                bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KR] SET " +
                                  "[STATE]=" + ((int)FIASRecordStatus.Claimed).ToString() + "," +
                                  "[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Pending).ToString() + $" AND [RN]='{roomNumber}'" +
                                  " AND DATEDIFF(millisecond,[DA_TI],GETDATE())>" + (waitingRelatedRequest * 1000).ToString(), 30);
            }
        }

        /// <summary>
        /// Handles a KD request. It pairs against Pending rows in PMS_FIAS_GO, replies with KA "KEY
        /// DELETED" or "ROOM NOT FOUND", and stores a shorter row in PMS_FIAS_KD with no arrival,
        /// expiry or guest fields.
        /// </summary>
        private void KeyDelete(string RawRequest, string[] Request)
        {
            // Write request
            BIGPMSRawRequestDB pmsRawRequest = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
            pmsRawRequest.PMSKind = PMS.OlyGlob;
            pmsRawRequest.Request = RawRequest;
            pmsRawRequest.SaveChanges("");

            Hashtable htRequest = RequestData(Request);

            string roomNumber = Conversion.StrToSQL(htRequest.ContainsKey("RN") ? htRequest["RN"].ToString() : "");
            string keycoder = Conversion.StrToSQL(htRequest.ContainsKey("KC") ? htRequest["KC"].ToString() : "");
            string wSNumber = Conversion.StrToSQL(htRequest.ContainsKey("WS") ? htRequest["WS"].ToString() : "");
            string cardSequenceNumber = htRequest.ContainsKey("G#") ? htRequest["G#"].ToString() : "0";
            string sqlDateTIme = "CURRENT_TIMESTAMP";
            string date = htRequest.ContainsKey("DA") ? htRequest["DA"].ToString() : "";
            string time = htRequest.ContainsKey("TI") ? htRequest["TI"].ToString() : ""; ;

            string sWhere;

            FIASRecordStatus eStatus = FIASRecordStatus.Pending;

            if (date.Length == 6 && time.Length == 6)
            {
                sqlDateTIme = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + date + " " + time, "yyyyMMdd HHmmss", System.Globalization.CultureInfo.InvariantCulture));
                sWhere = "";
                if (cardSequenceNumber != "0") sWhere = $"[G#]={SqlNumber(cardSequenceNumber, "0")} AND ";
                // The same time-window pairing as the other key handlers. A match with a recent GO
                // row stores this KD row as Claimed.
                if (bigQuery.RowsEffectedAfterQuery("UPDATE [PMS_FIAS_GO] SET " +
                                          "[STATE]=" + ((int)FIASRecordStatus.Claimed).ToString() + "," +
                                          "[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Pending).ToString() + $" AND [RN]='{roomNumber}'"
                                               + $" AND {sWhere}DATEDIFF(millisecond,{sqlDateTIme},[DA_TI])<" + (waitingRelatedRequest * 1000).ToString(), 30) > 0)
                    eStatus = FIASRecordStatus.Claimed;
            }


            // The reply and the Error state follow the same room check as KeyRequest.
            if (bigQuery.GetEnvironmentByRoomNumber(roomNumber, out BIGEnvironmentDB bigRoom)) // check accepted room
            {
                SendMessage("KA|CTKEY DELETED|WS" + wSNumber + "|KC" + keycoder + "|ASOK|G#" + cardSequenceNumber + "|DA" + date + "|TI" + time + "|");
            }
            else
            {
                eStatus = FIASRecordStatus.Error;
                SendMessage("KA|CTROOM NOT FOUND|WS" + wSNumber + "|KC" + keycoder + "|ASUR|G#" + cardSequenceNumber + "|DA" + date + "|TI" + time + "|");
            }

            // Only the key, room, workstation, time and identifier fields are stored. G# and RT
            // pass through SqlNumber as in the other inserts.
            bigQuery.ExecuteNonQueryRequest("INSERT INTO [dbo].[PMS_FIAS_KD] ([ID_PMS_RAW_REQUEST],[KC],[RN],[WS],[DA_TI],[G#],[UID],[RT],[SI],[STATE],[INSERTED_TIMESTAMP],[USERNAME]) " +
                                            $"VALUES ({pmsRawRequest.ID.ToString()},'{keycoder}','{roomNumber}','{wSNumber}',{sqlDateTIme},{SqlNumber(cardSequenceNumber, "0")},'{Conversion.StrToSQL(htRequest.ContainsKey("ID") ? htRequest["ID"].ToString() : "")}',{SqlNumber(htRequest.ContainsKey("RT") ? htRequest["RT"].ToString() : "NULL", "NULL")},'{Conversion.StrToSQL(htRequest.ContainsKey("SI") ? htRequest["SI"].ToString() : "")}',{(int)eStatus},GETDATE(),'OracleInterface')", 30);

            if (eStatus == FIASRecordStatus.Pending)
            {
                // Waits the window, then marks as Claimed any Pending KD rows for the room that
                // are older than it.
                Thread.Sleep(waitingRelatedRequest * 1000);
                bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KD] SET " +
                                  "[STATE]=" + ((int)FIASRecordStatus.Claimed).ToString() + "," +
                                  "[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Pending).ToString() + $" AND [RN]='{roomNumber}'" +
                                  " AND DATEDIFF(millisecond,[DA_TI],GETDATE())>" + (waitingRelatedRequest * 1000).ToString(), 30);
            }
        }
        #endregion

        private string StripControlChars(string arg)
        {
            char[] theCharArray = arg.ToCharArray();
            StringBuilder sb = new StringBuilder(arg.Length);
            foreach (char c in theCharArray)
            {
                if (!char.IsControl(c))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
        #endregion
    }
}
