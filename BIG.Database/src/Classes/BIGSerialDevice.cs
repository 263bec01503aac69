using System.Linq;


using BIG.Static.Enum;

namespace BIG.Database.Classes
{
	/// <summary>
	/// Serial device
	/// Class which holds all necessary data about RS232 device read by barcode reader
	/// </summary>
	public class BIGSerialDevice
	{
		#region fields

		// Description of serial data
		private string description = "";

		// Device manufacturer
		private RS232_DeviceManufacturer deviceManufacturer = RS232_DeviceManufacturer.NotDefined;

		// Device model
		private RS232_DeviceModel deviceModel = RS232_DeviceModel.NotDefined;

		// Command used for writing/sending data to device.
		private RS232_CommandKind commandWrite = RS232_CommandKind.NotDefined;
		
		// Command usef for reading/receiving data from device
		private RS232_CommandKind commandRead = RS232_CommandKind.NotDefined;
		
		// RS232 baudrate
		private int baudRate = -1;

		// RS232 transaction timeout
		private int transactTimeout = -1;

		// RS232 handshake
		private RS232_Handshake handshake = RS232_Handshake.NotDefined;

		// RS232 parity
		private RS232_Parity parity = RS232_Parity.NotDefined;

		// RS232 data bits
		private int dataBits = -1;

		// RS232 stop bits
		private int stopBits = -1;

		// RS232 Request to send flow
		private bool txFlowRTS = false;
		
		// RS232 Data terminal ready
		private bool txFlowDTR = false;
		
		// RS232 transmit terminator (data send to device)
		private string txTerminator = "";
		
		// RS232 receive terminator (data received from device)
		private string rxTerminator = "";
		
		// RS232 terminator regular expresion
		private string terminatorRegEx = "";
		
		// RS232 send on receive flag
		private bool sendOnReceive = false;
		
		// RS232 max. timeout
		private int maxTimeout = -1;
		
		// RS232 timeout multiplier
		private int timeoutMultiplier = -1;
		#endregion


		#region properties

		/// <summary>
		/// Device description
		/// </summary>
		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		/// <summary>
		/// Device manufacturer
		/// </summary>
		public RS232_DeviceManufacturer DeviceManufacturer
		{
			get { return deviceManufacturer; }
			set { deviceManufacturer = value; }
		}

		/// <summary>
		/// Device model
		/// </summary>
		public RS232_DeviceModel DeviceModel
		{
			get { return deviceModel; }
			set { deviceModel = value; }
		}

		/// <summary>
		/// Command used for writing/sending data to device.
		/// Command kind is written on device and its content
		/// is refering to COM port settings written in this class,
		/// and defines what data to be send to device
		/// </summary>
		public RS232_CommandKind CommandWrite
		{
			get { return commandWrite; }
			set { commandWrite = value; }
		}

		/// <summary>
		/// Command used for reading/receiving data from device
		/// Command kind is written on device and its content
		/// is refering to COM port settings written in this class,
		/// and defines what data to read from RS232 device
		/// </summary>
		public RS232_CommandKind CommandRead
		{
			get { return commandRead; }
			set { commandRead = value; }
		}

		/// <summary>
		/// RS232 baudrate
		/// </summary>
		public int BaudRate
		{
			get { return baudRate; }
			set { baudRate = value; }
		}

		/// <summary>
		/// RS232 transaction timeout
		/// </summary>
		public int TransactTimeout
		{
			get { return transactTimeout; }
			set { transactTimeout = value; }
		}

		/// <summary>
		/// RS232 handshake
		/// </summary>
		public RS232_Handshake Handshake
		{
			get { return handshake; }
			set { handshake = value; }
		}

		/// <summary>
		/// RS232 parity
		/// </summary>
		public RS232_Parity Parity
		{
			get { return parity; }
			set { parity = value; }
		}

		/// <summary>
		/// RS232 data bits
		/// </summary>
		public int DataBits
		{
			get { return dataBits; }
			set { dataBits = value; }
		}

		/// <summary>
		/// RS232 stop bits
		/// </summary>
		public int StopBits
		{
			get { return stopBits; }
			set { stopBits = value; }
		}

		/// <summary>
		/// RS232 data Request to send flow
		/// </summary>
		public bool TxFlowRTS
		{
			get { return txFlowRTS; }
			set { txFlowRTS = value; }
		}

		/// <summary>
		/// RS232 data Data terminal ready
		/// </summary>
		public bool TxFlowDTR
		{
			get { return txFlowDTR; }
			set { txFlowDTR = value; }
		}

		/// <summary>
		/// RS232 transmit terminator (data send to device)
		/// </summary>
		public string TxTerminator
		{
			get { return txTerminator; }
			set { txTerminator = value; }
		}

		/// <summary>
		/// RS232 receive terminator (data received from device)
		/// </summary>
		public string RxTerminator
		{
			get { return rxTerminator; }
			set { rxTerminator = value; }
		}

		/// <summary>
		/// RS232 terminator regular expresion
		/// </summary>
		public string TerminatorRegEx
		{
			get { return terminatorRegEx; }
			set { terminatorRegEx = value; }
		}

		/// <summary>
		/// RS232 send on receive flag
		/// </summary>
		public bool SendOnReceive
		{
			get { return sendOnReceive; }
			set { sendOnReceive = value; }
		}

		/// <summary>
		/// RS232 max. timeout
		/// </summary>
		public int MaxTimeout
		{
			get { return maxTimeout; }
			set { maxTimeout = value; }
		}

		/// <summary>
		/// RS232 timeout multiplier
		/// </summary>
		public int TimeoutMultiplier
		{
			get { return timeoutMultiplier; }
			set { timeoutMultiplier = value; }
		}
		#endregion

		#region methods

		/// <summary>
		/// Default constructor
		/// </summary>
		public BIGSerialDevice()
		{
		}
		
		#endregion
	}
}
