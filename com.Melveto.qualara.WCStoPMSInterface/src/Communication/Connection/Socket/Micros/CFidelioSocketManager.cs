/*
 * Connects to the PMS over TCP and keeps reconnecting until the socket-alive flag is cleared. On
 * each attempt the new client goes to one communication stack that is kept for the whole Start
 * call, and the keep-alive heartbeat is started. The stream is then read in 256-byte chunks into a
 * framing buffer, and each complete non-empty message is passed to the stack. A zero-byte read or
 * any exception ends the attempt; the finally block closes the client, stops the keep-alive and
 * waits the configured delay before retrying.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Parameters;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.Micros.Stack;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using System;
using System.Net.Sockets;
using System.Threading;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.Micros
{
    internal class CFidelioSocketManager : CAbstractSocketManager
    {
        /// <summary>
        /// The stack is created in Start and used by Stop; before Start runs it is null and Stop
        /// does nothing.
        /// </summary>
        private CFidelioCommunicationStack communicationStack;

        /// <summary>
        /// Begins to run the socket manager. Does not return until the thread is closed.
        /// </summary>
        /// <param name="communicationParameters">the connection parameters (IP and port) for the socket manager.</param>
        internal override void Start(ICommunicationParameters communicationParameters)
        {
            // Parameters of any other type are logged as an error and Start returns without
            // connecting.
            CFidelioCommunicationParameters lCommunicationParameters = communicationParameters as CFidelioCommunicationParameters;
            if (lCommunicationParameters == null)
            {
                CEventLogger.Instance.Error("Expected CFidelioCommunicationParameters and found: " + communicationParameters.GetType().Name);
                return;
            }

            String sIP = lCommunicationParameters.IP;
            Int32 iPort = lCommunicationParameters.Port;

            // Keep a reference to both the client and the connection.
            zFactory = CreateFactory();
            TcpClient client = null;
            // One stack and one keep-alive are created per Start call and reused for every
            // reconnection; only the TcpClient is replaced on each attempt.
            communicationStack = new Stack.CFidelioCommunicationStack();
            NetworkStream stream = null;
            CFidelioKeepAlive KeepAlive =
                new CFidelioKeepAlive(communicationStack, CFidelioConfiguration.Instance.HeartBeatThreadTimeoutMilliSeconds,
                    CFidelioConfiguration.Instance.PingHeartbeatCount, CFidelioConfiguration.Instance.CheckIntegrityHeartbeatCount);

            while (zSocketAlive)
            {
                try
                {
                    // This constructor connects synchronously, so a refused or unreachable host
                    // throws here and the attempt goes straight to the catch blocks and the
                    // reconnect delay.
                    client = new TcpClient(sIP, iPort);

                    // Assign to communication
                    communicationStack.Client = client;

                    stream = client.GetStream();
                    // A new buffer per connection ensures that no partial message from a dropped
                    // connection leaks into the next one.
                    IDataBuffer localDataBuffer = zFactory.CreateDataBuffer(1024);

                    // A message may span several 256-byte reads; the data buffer joins the pieces
                    // and releases only whole messages.
                    byte[] data = new byte[256];

                    // Start a thread for keeping the connection alive.
                    KeepAlive.StartKeepingAlive();

                    zConnectionAlive = true;
                    while (zSocketAlive && zConnectionAlive)
                    {
                        CEventLogger.Instance.Trace("int readBytes = stream.Read(data, 0, data.Length);");
                        // Read blocks until data arrives, the peer closes or an error occurs. It
                        // returns 0 only when the remote side has closed.
                        int readBytes = stream.Read(data, 0, data.Length);
                        if (readBytes > 0)
                        {
                            CEventLogger.Instance.Trace("DataBuffer.Enqueue(data, readBytes);");
                            localDataBuffer.Enqueue(data, readBytes);
                            CEventLogger.Instance.Trace("while (DataBuffer.HasNext())");
                            // One read can complete several messages, so they are all drained
                            // before the next read.
                            while (localDataBuffer.HasNext())
                            {
                                CEventLogger.Instance.Trace("byte[] bMessage = DataBuffer.Dequeue();");
                                byte[] bMessage = localDataBuffer.Dequeue();
                                if (bMessage.Length != 0)
                                {
                                    CEventLogger.Instance.Trace("communicationStack.ReceiveMessage(bMessage);");
                                    communicationStack.ReceiveMessage(bMessage);
                                }
                            }
                        }
                        else
                        {
                            CEventLogger.Instance.Trace("The server is shut down");
                            // Clearing the flag ends the inner loop, and the finally block then
                            // cleans up and the outer loop reconnects while the socket-alive flag
                            // is still set.
                            zConnectionAlive = false;
                            communicationStack.AbortConnection();
                        }
                    }
                }
                catch (SocketException e)
                {
                    // A refused connection and other socket errors differ only in their wording;
                    // both are logged and the outer loop retries.
                    if (e.SocketErrorCode != SocketError.ConnectionRefused)
                    {
                        CEventLogger.Instance.Warning("Socket Exception - message: " + e.Message + " - code: " + e.ErrorCode.ToString());
                    }
                    else
                    {
                        CEventLogger.Instance.Warning("Socket Exception - Connection Refused - message: " + e.Message + " - code: " + e.ErrorCode.ToString());
                    }
                }
                catch (System.IO.IOException e)
                {
                    CEventLogger.Instance.Trace(e.Message + "\n" + e.StackTrace);
                }
                catch (ThreadAbortException)
                {
                    CEventLogger.Instance.Debug("Try to stop soket activity");
                    // In .NET Framework a ThreadAbortException is raised again at the end of this
                    // catch unless the abort is reset. The finally block still runs, but control
                    // then leaves Start.
                    Stop();
                }
                catch (Exception e)
                {
                    CEventLogger.Instance.Trace(e.Message + "\n" + e.StackTrace);
                }
                finally
                {
                    CEventLogger.Instance.Debug("Try to clean and stopping connection");
                    // The stream is flushed and the client closed only while the client still
                    // reports a connection.
                    if (client != null && client.Connected)
                    {
                        stream.Flush();
                        client.Close();
                    }

                    if (KeepAlive != null)
                    {
                        CEventLogger.Instance.Debug("Try to aborting Keep Alive thread");
                        // The keep-alive is stopped after every attempt and started again only
                        // when a new connection succeeds.
                        KeepAlive.StopKeepingAlive();
                    }
                    else
                    {
                        CEventLogger.Instance.Warning("Object Thread Keep Alive is Null");
                    }
                    // The delay runs after every attempt, including a failed connect, so a down
                    // host is retried at this configured interval.
                    Thread.Sleep(CFidelioConfiguration.Instance.WaitingForReconnectionMilliseconds);

                }
            }
        }

        /// <summary>
        /// Stops the socket communication manager.
        /// </summary>
        internal override void Stop()
        {
            if (communicationStack != null)
            {
                // This only tells the stack to stop. The read loop ends once the socket-alive or
                // connection-alive flag is cleared or the pending read returns.
                communicationStack.StopConnection();
            }
        }

        /// <summary>
        /// Creates a factory.
        /// </summary>
        /// <returns>Returns a factory.</returns>
        protected override CAbstractPMSFactory CreateFactory()
        {
            // The factory is created at the start of Start and supplies the data buffer for each
            // connection.
            return new CFidelioPMSFactory();
        }
    }
}
