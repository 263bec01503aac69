using BIG.Static;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;

namespace BIG.Shared.Classes
{
	public delegate void ClientConnectedDelegate(BIGTCPClient Sender);
	public delegate void ClientDisconnectedDelegate(BIGTCPClient Sender);
	public delegate void ClientExceptionDelegate(BIGTCPClient Sender);
	public delegate void ConnectedDelegate(BIGTCPClient Sender);
	public delegate void LineReceivedDelegate(BIGTCPClient Sender, string Data);
	public delegate void ListenerStartedDelegate(BIGTCPServer Sender);
	//
	public class BIGTCPServer
	{
		//
		//ListenThread
		private Thread tcpListeningThread;
		//TCP Classes
		private volatile TcpListener tcpListener;
		private volatile List<BIGTCPClient> listClients;
		//Local class variables
		private IPAddress ipAddress;
		private int ipPort;
		private volatile Logger bigLogger;
		private volatile bool useCryptography = false;
		private volatile string cryptoKey = "";
		private int startServerFailedAttempts = 0;
		//Events
		public event ClientExceptionDelegate ClientException;
		public event ClientConnectedDelegate ClientConnected;
		public event ClientDisconnectedDelegate ClientDisconnected;
		public event LineReceivedDelegate LineReceived;
		public event ListenerStartedDelegate ListenerStarted;
		//
		#region "Overloading - Constructors"
		/// <summary>Initialize TCP server with specific IP address and port</summary>
		/// <param name="ListenIPAddress">Listen IP address</param>
		/// <param name="ListenPort">Listen TCP port</param>
		/// <param name="BIGLogger">BIG log</param>
		public BIGTCPServer(string ListenIPAddress, int ListenPort, ref Logger BIGLogger, bool KeepAliveHello = false, int KeepAliveHelloIntervalSeconds = 60)
		{
			try
			{
				//Save passed variables
				bigLogger = BIGLogger;
				ipAddress = IPAddress.Parse(ListenIPAddress);
				ipPort = ListenPort;
				//
				listClients = new List<BIGTCPClient>();
				//
				tcpListener = new TcpListener(ipAddress, ipPort);
				SetTcpKeepAlive(tcpListener.Server, KeepAliveIntervalSeconds * 1000, 1);
				tcpListener.Server.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.KeepAlive, 1);
				//
				StartKeepAliveTimer(KeepAliveHello, KeepAliveHelloIntervalSeconds);
				//ListenThread
				tcpListeningThread = new Thread(DoListen);
				tcpListeningThread.Start();
				//Raise event
				if (ListenerStarted != null)
				{
					ListenerStarted(this);
				}
			}
			catch (Exception ex)
			{
				if (bigLogger != null)
				{
					bigLogger.Log(99, this.GetType().Name, "BIGTCPServer", ex.Message);
				}
			}
		}
		/// <summary>Initialize TCP server with specific port, IP address is ignored (0.0.0.0 is used)</summary>
		/// <param name="ListenPort">Listen TCP port</param>
		/// <param name="BIGLogger">BIG log</param>
		public BIGTCPServer(int ListenPort, ref Logger BIGLogger, bool KeepAliveHello = false, int KeepAliveHelloIntervalSeconds = 60)
		{
			try
			{
				//Save passed variables
				bigLogger = BIGLogger;
				ipAddress = null;
				ipPort = ListenPort;
				//
				listClients = new List<BIGTCPClient>();
				//
				StartKeepAliveTimer(KeepAliveHello, KeepAliveHelloIntervalSeconds);
				//
				tcpListener = new TcpListener(IPAddress.Any, ipPort);
				//ListenThread
				tcpListeningThread = new Thread(DoListen);
				tcpListeningThread.Start();
				//Raise event
				if (ListenerStarted != null)
				{
					ListenerStarted(this);
				}
			}
			catch (Exception ex)
			{
				if (bigLogger != null)
				{
					bigLogger.Log(99, this.GetType().Name, "BIGTCPServer", ex.Message);
				}
			}
		}
		#endregion
		//
		#region KeepAlive 
		public uint KeepAliveIntervalSeconds { get; set; } = 600;
		public static void SetTcpKeepAlive(Socket socket, uint keepaliveTime, uint keepaliveInterval)
		{
			int size = Marshal.SizeOf(new uint());

			var inOptionValues = new byte[size * 3];
			BitConverter.GetBytes((uint)keepaliveTime).CopyTo(inOptionValues, 0);
			BitConverter.GetBytes((uint)keepaliveTime).CopyTo(inOptionValues, size);
			BitConverter.GetBytes((uint)keepaliveInterval).CopyTo(inOptionValues, size * 2);

			socket.IOControl(IOControlCode.KeepAliveValues, inOptionValues, null);
		}
		#endregion
		//
		#region "Private"
		private void StartKeepAliveTimer(bool KeepAliveHello = false, int KeepAliveHelloIntervalSeconds = 60)
		{
			try
			{
				bigLogger.Log(99, "StartKeepAliveTimer started");

				if (KeepAliveHello)
				{
					keepAliveHelloEnabled = true;
					keepAliveTimer = new System.Timers.Timer();
					keepAliveTimer.Elapsed += KeepAliveTimer_Elapsed;
					keepAliveTimer.Interval = KeepAliveHelloIntervalSeconds * 1000;
					bigLogger.Log(99, "StartKeepAliveTimer started with interval " + keepAliveTimer.Interval.ToString());
					keepAliveTimer.Start();
				}
			}
			catch (Exception ex)
			{
				if (bigLogger != null)
				{
					bigLogger.Log(99, this.GetType().Name, "StartKeepAliveTimer", ex.Message);
				}
			}
		}

		private void KeepAliveTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				bigLogger.Log(1, "StartKeepAliveTimer elapsed!");

				keepAliveTimer.Stop();

				lock (listClients)
				{
					if (listClients != null)
					{
						bool closed = false;
						int idx = 0;
						while (idx < listClients.Count)
						{
							closed = false;
							if (listClients[idx].RequestedKeepAlive && !listClients[idx].ReceivedKeepAliveResponse)
							{
								// Dient Peer niet meer te luisteren, dit conn sluiten
								bigLogger.Log(99, "KeepAliveTimer_Elapsed closed connection to " + listClients[idx].TCPClientPort.ToString());
								listClients[idx].Disconnected -= OnDisconnected;
								listClients[idx].LineReceived -= OnLineReceived;
								listClients[idx].ClientException -= OnClientException;
								listClients[idx].Close();
								listClients.RemoveAt(idx);
								closed = true;
							}
							if (!closed)
							{
								listClients[idx].RequestedKeepAlive = true;
								listClients[idx].ReceivedKeepAliveResponse = false;
								bigLogger.Log(99, "KeepAliveTimer_Elapsed sended next hello to " + listClients[idx].TCPClientPort.ToString());
								string keepAliveHello = MakeMessage.MakeInfoMessage(0, false, "", Static.Enum.InfoLevel.Info, 5004, "Hello!", "");
								SendData(keepAliveHello, listClients[idx]);
								idx++;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				if (bigLogger != null)
				{
					bigLogger.Log(99, this.GetType().Name, "KeepAliveTimer_Elapsed", ex.Message);
				}
			}
			finally
			{
				keepAliveTimer.Start();
			}
		}

		private void DoListen()
		{
			while (tcpListeningThread.ThreadState == System.Threading.ThreadState.Running)
			{
				try
				{
					if (tcpListeningThread.ThreadState == System.Threading.ThreadState.Running && !tcpListener.Server.IsBound)
					{
						try
						{
							tcpListener.Start();
							bigLogger.Log(99, "TCP server start listening on defined port " + ipPort.ToString() + ".");
							startServerFailedAttempts = 0;
						}
						catch (Exception ex)
						{
							if (bigLogger != null)
							{
								bigLogger.Log(99, "TCP server UNABLE to listening on defined port " + ipPort.ToString() + "! " + ex.Message);
							}
							Thread.Sleep(BIG.Static.BIG.WaitStrategy(ref startServerFailedAttempts));
						}
					}

					if (tcpListeningThread.ThreadState == System.Threading.ThreadState.Running && tcpListener.Server.IsBound)
					{
						if (tcpListener.Pending())
						{
							//New connection found
							BIGTCPClient newTcpClient = new BIGTCPClient(ref bigLogger, tcpListener.AcceptTcpClient());
							newTcpClient.UseCryptography = useCryptography;
							newTcpClient.CryptographyKey = cryptoKey;
							newTcpClient.UsedToReceiveDataFromSalto = _usedToReceiveDataFromSalto;
							//Catch DataReceived events from TCP client
							newTcpClient.Disconnected += OnDisconnected;
							newTcpClient.LineReceived += OnLineReceived;
							newTcpClient.ClientException += OnClientException;
							lock (listClients)
							{
								//Add to TCP clients list
								listClients.Add(newTcpClient);
							}
							//Trigger event 
							if (ClientConnected != null)
							{
								ClientConnected(newTcpClient);
							}
							//Start async read from client
							newTcpClient.BeginRead();
						}
					}
				}
				catch (Exception ex)
				{
					//On error write logging
					if (bigLogger != null)
					{
						bigLogger.Log(99, this.GetType().Name, "DoListen - Exception inside while thread running loop!", ex.Message);
					}
				}
				finally
				{
					Thread.Sleep(10);
				}
			}
		}
		#endregion
		//
		#region "Public"
		/// <summary>Change listening port</summary>
		/// <param name="TCPPort">Listen TCP port</param>
		public void ChangeListenigPort(int TCPPort)
		{
			try
			{
				//Log
				if (bigLogger != null)
				{
					bigLogger.Log(99, "Start changing TCP listening port...");
				}
				//
				StopListen();
				//Wait before restart
				System.Threading.Thread.Sleep(2000);
				//Log
				if (bigLogger != null)
				{
					bigLogger.Log(99, "Restarting TCP listening thread on port " + TCPPort.ToString() + "...");
				}
				ipPort = TCPPort;
				StartListen();
				//Log
				if (bigLogger != null)
				{
					bigLogger.Log(99, "Change TCP listening port completed!");
				}
			}
			catch (Exception ex)
			{
				if (bigLogger != null)
				{
					bigLogger.Log(99, this.GetType().Name, "ChangeListenigPort", ex.Message);
				}
			}
		}
		private bool keepAliveHelloEnabled = false;
		private System.Timers.Timer keepAliveTimer;
		//
		public bool UseCryptography
		{
			get
			{
				return useCryptography;
			}
			set
			{
				useCryptography = value;
				if (listClients != null && listClients.Count > 0)
				{
					for (int tmpClient = 0; tmpClient < listClients.Count; tmpClient++)
					{
						listClients[tmpClient].UseCryptography = value;
					}
				}
			}
		}
		public string CryptographyKey
		{
			get
			{
				return cryptoKey;
			}
			set
			{
				cryptoKey = value;
				if (listClients != null && listClients.Count > 0)
				{
					for (int tmpClient = 0; tmpClient < listClients.Count; tmpClient++)
					{
						listClients[tmpClient].CryptographyKey = value;
					}
				}
			}
		}
		public int GetServerTCPPort
		{
			get
			{
				return ipPort;
			}
		}
		private bool _usedToReceiveDataFromSalto = false;
		public bool UsedToReceiveDataFromSalto
		{
			get
			{
				return _usedToReceiveDataFromSalto;
			}
			set
			{
				_usedToReceiveDataFromSalto = value;
				if (listClients != null && listClients.Count > 0)
				{
					for (int tmpClient = 0; tmpClient < listClients.Count; tmpClient++)
					{
						listClients[tmpClient].UsedToReceiveDataFromSalto = value;
					}
				}
			}
		}
		#endregion
		//
		#region "Event Raise"
		private void OnClientException(BIGTCPClient Sender)
		{
			try
			{
				// Raise event
				if (ClientException != null)
				{
					ClientException(Sender);
				}
				// Check we have that client in our list
				lock (listClients)
				{
					//
					if (listClients != null && listClients.Count > 0)
					{
						listClients.Remove(Sender);
					}
					Sender.Close();
				}
			}
			catch (Exception ex)
			{
				//No raise client exception to avoid double TCP client management on exception
				if (bigLogger != null)
				{
					bigLogger.Log(99, this.GetType().Name, "OnClientException", ex.Message);
				}
			}
		}
		private void OnDisconnected(BIGTCPClient Sender)
		{
			try
			{
				// Raise event
				if (ClientDisconnected != null)
				{
					ClientDisconnected(Sender);
				}
				// Check we have that client in our list
				lock (listClients)
				{
					//
					if (listClients != null && listClients.Count > 0)
					{
						listClients.Remove(Sender);
					}
					// Stop reading and listening
					Sender.Close();
				}
			}
			catch (Exception ex)
			{
				//No raise client exception to avoid double TCP client management on exception
				if (bigLogger != null)
				{
					bigLogger.Log(99, this.GetType().Name, "OnDisconnected", ex.Message);
				}
			}
		}
		private void OnLineReceived(BIGTCPClient Sender, string Data)
		{
			try
			{
				// Keep alive response check
				if (keepAliveHelloEnabled)
				{
					if (Data.Contains("Hello!") || (Data.Contains("Kind=\"GetInfo\"") && Data.Contains("<Value>5004</Value>")))
					{
						lock (listClients)
						{
							//
							if (listClients.Contains(Sender))
							{
								Sender.ReceivedKeepAliveResponse = true;
							}
						}
					}
				}
				// Raise event
				if (LineReceived != null)
				{
					LineReceived(Sender, Data);
				}
			}
			catch (Exception ex)
			{
				if (bigLogger != null)
				{
					bigLogger.Log(99, this.GetType().Name, "OnLineReceived", ex.Message);
				}
			}
		}
		/// <summary>Send data (string) to active TCP connections</summary>
		/// <param name="Message">String</param>
		/// <returns>TRUE if ok</returns>
		public bool SendData(string Message, bool SendToWatchDog = false)
		{
			bool sendResult = true;
			try
			{
				lock (listClients)
				{
					//
					if (listClients != null && listClients.Count > 0)
					{
						// Send it to every Client
						for (int i = 0; i < listClients.Count; i++)
						{
							try
							{
								listClients[i].SendData(Message, 0);
							}
							catch
							{
								sendResult = false;
							}
						}
					}

				}
			}
			catch (Exception ex)
			{
				if (bigLogger != null)
				{
					bigLogger.Log(99, this.GetType().Name, "SendData", ex.Message);
				}
				sendResult = false;
			}
			return sendResult;
		}

		/// <summary>Send data (string) to active TCP connections</summary>
		/// <param name="Message">String</param>
		/// <returns>TRUE if ok</returns>
		public bool SendDataWithDelay(string Message, int Delay = 0)
		{
			bool sendResult = true;
			try
			{
				lock (listClients)
				{
					//
					if (listClients != null && listClients.Count > 0)
					{
						// Send it to every Client
						for (int i = 0; i < listClients.Count; i++)
						{
							try
							{
								listClients[i].SendData(Message, Delay);
							}
							catch
							{
								sendResult = false;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				if (bigLogger != null)
				{
					bigLogger.Log(99, this.GetType().Name, "SendData", ex.Message);
				}
				sendResult = false;
			}
			return sendResult;
		}
		/// <summary>Send data (string) to active TCP connections</summary>
		/// <param name="Message">String</param>
		/// <param name="TCPClient"></param>
		/// <returns>TRUE if ok</returns>
		public bool SendData(string Message, BIGTCPClient TCPClient)
		{
			bool sendResult = true;
			try
			{
				lock (listClients)
				{
					//Check the TCP client is in the list
					if (listClients.Contains(TCPClient))
					{
						TCPClient.SendData(Message, 0);
					}
				}
			}
			catch (Exception ex)
			{
				if (bigLogger != null)
				{
					bigLogger.Log(99, this.GetType().Name, "SendData", ex.Message);
				}
				sendResult = false;
			}
			return sendResult;
		}
		//Close connections - Stop listen
		public void StopListen()
		{
			try
			{
				//Close TCP connection and socket
				CloseConnections();
				//
				tcpListeningThread.Abort();
				//
				if (bigLogger != null)
				{
					bigLogger.LogAlways("TCP listener stopped! Waiting for TCP listening thread termination...", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
				}
				tcpListener.Stop();
			}
			catch (Exception ex)
			{
				bigLogger.LogException(ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
			}
		}
		public void StartListen()
		{
			try
			{
				//
				if (listClients == null)
				{
					listClients = new List<BIGTCPClient>();
				}
				//Terminate previous launched TCP listening thread 
				if (tcpListeningThread != null)
				{
					tcpListeningThread.Abort();
				}
				if (ipAddress == null)
				{
					// TCP listener on defined port 
					tcpListener = new TcpListener(IPAddress.Any, ipPort);
					//Start listening thread
					tcpListeningThread = new Thread(DoListen);
					tcpListeningThread.Start();
					if (bigLogger != null)
					{
						bigLogger.Log(99, "TCP server start listening on defined port (" + ipPort.ToString() + ")");
					}
				}
				else
				{
					// TCP listener on defined port 
					tcpListener = new TcpListener(ipAddress, ipPort);
					//Start listening thread
					tcpListeningThread = new Thread(DoListen);
					tcpListeningThread.Start();
					if (bigLogger != null)
					{
						bigLogger.Log(99, "TCP server start listening on defined IP and port");
					}
				}
			}
			catch (Exception ex)
			{
				if (bigLogger != null)
				{
					bigLogger.Log(99, this.GetType().Name, "StartListen", ex.Message);
				}
			}
		}
		//Close connections
		public void CloseConnections()
		{
			try
			{
				//Log
				if (bigLogger != null)
				{
					bigLogger.LogAlways("TCP server closing all active connections...", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
				}
				//Stop keep alive acquisition
				keepAliveTimer?.Stop();
				//----------------
				//Close all connections
				if (listClients != null && listClients.Count > 0)
				{
					for (int i = 0; i < listClients.Count; i++)
					{
						// Unsubscribe on TCP Client Events
						listClients[i].Disconnected -= OnDisconnected;
						listClients[i].LineReceived -= OnLineReceived;
						listClients[i].ClientException -= OnClientException;
						// Close TCP client
						listClients[i].Close();
					}
				}
				listClients.Clear();
				listClients = null;
			}
			catch (Exception ex)
			{
				if (bigLogger != null)
				{
					bigLogger.LogException(ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
				}
			}
		}
		#endregion
	}
}
