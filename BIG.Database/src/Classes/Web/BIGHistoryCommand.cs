using System;
using System.Linq;
using System.Data.SqlClient;
using Microsoft.Win32;

using BIG.Database;
using BIG.Static;
using BIG.Database.Classes.Web.Interface;

namespace BIG.Database.Classes.Web
{
    /// <summary>
	/// Class that represents a
	/// commands history.
	/// </summary>
	public class BIGHistoryCommand
	{
		#region Properties

		private string userName = "";
		private DateTime timestamp = DateTime.MinValue;
		private string clientName = "";
		private string instanceGUID = "";
		private string gatewayDescription = "";
		private string address = "";
		private string addressDescription = "";
		private string addressDescriptionFull = "";
		private string commandValue = "";
		private int operationResult = 0;
		private string scenarioName = "";
		private int commandCase = 0;

		/// <summary>
		/// Read from the row but not exposed by any member of this class.
		/// </summary>
		private string methods = "";
		private string states = "";


		/// <summary>
		/// Username which executed the command.
		/// </summary>
		public string UserName
		{
			get { return userName; }
		}

		/// <summary>
		/// Date of the execution of the command.
		/// </summary>
		public string Day
		{
			get 
			{
				if (DateTime.MinValue.CompareTo(timestamp) == 0)
				{
					return "";
				}
				else
				{
					return timestamp.ToString("dd/MM/yyyy");
				}
			}
		}

		/// <summary>
		/// Time of the execution of the command.
		/// </summary>
		public string Time
		{
			get 
			{
				
				if (DateTime.MinValue.CompareTo(timestamp) == 0)
				{
					return "";
				}
				else
				{
					return timestamp.ToString("HH:mm:ss");
				}
			}
		}

		/// <summary>
		/// Name of the client computer from which the command has been executed.
		/// </summary>
		public string ClientName
		{
			get { return clientName; }
		}

		/// <summary>
		/// Full address of the device to which the command was executed.
		/// </summary>
		public string Address
		{
			get { return address; }
			set { address = value; }
		}

		/// <summary>
		/// Description of the device to which the command was executed.
		/// </summary>
		public string AddressDescription
		{
			get { return addressDescription; }
			set { addressDescription = value; }
		}

		/// <summary>
		/// Full description of the device to which the command was executed.
		/// </summary>
		public string AddressDescriptionFull
		{
			get { return addressDescriptionFull; }
		}

		/// <summary>
		/// GUID of the gateway of the device to which the command was executed.
		/// </summary>
		public string InstanceGUID
		{
			get { return instanceGUID; }
		}

		/// <summary>
		/// Description of the gateway of the device to which the command was executed.
		/// </summary>
		public string GatewayDescription
		{
			get { return gatewayDescription; }
		}

		/// <summary>
		/// Name of the scenario associated to the command (if appliable).
		/// </summary>
		public string ScenarioName
		{
			get { return scenarioName; }
		}

		/// <summary>
		/// Value of the command.
		/// </summary>
		public string CommandValue
		{
			// The command value is mapped through the states list when read, after the numeric
			// normalization done in the constructor.
			get { return Static.BIG.GetStateNameByValue(states, commandValue, true); }
		}

		/// <summary>
		/// Case of the command.
		/// </summary>
		public int CommandCase
		{
			get { return commandCase; }
		}

		/// <summary>
		/// Result of the execution of the command.
		/// </summary>
		public int OperationResult
		{
			get { return operationResult; }
		}

		#endregion

		/// <summary>
		/// Builder of the class "BIGHistoryCommand".
		/// </summary>
		public BIGHistoryCommand()
		{
		}

		/// <summary>
		/// Builder of the class "BIGHistoryCommand".
		/// </summary>
		/// <param name="Reader">SQL Data reader used to extract data</param>
		public BIGHistoryCommand(ref SqlDataReader Reader)
		{

			if (!System.DBNull.Value.Equals(Reader["LOG_DATETIME"]))
			{
				timestamp = Convert.ToDateTime(Reader["LOG_DATETIME"], Static.BIG.ITCultureInfo());
			}
			if (!System.DBNull.Value.Equals(Reader["USERNAME"]))
			{
				userName = Convert.ToString(Reader["USERNAME"]);
			}
			if (!System.DBNull.Value.Equals(Reader["PCNAME"]))
			{
				clientName = Convert.ToString(Reader["PCNAME"]);
			}
			if (!System.DBNull.Value.Equals(Reader["ADDRESS"]))
			{
				address = Convert.ToString(Reader["ADDRESS"]);
			}
			if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_ADDRESS"]))
			{
				addressDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ADDRESS"]));
			}
			if (!System.DBNull.Value.Equals(Reader["OPERATION_RESULT"]))
			{
				operationResult = Convert.ToInt32(Reader["OPERATION_RESULT"]);
			}
			if (!System.DBNull.Value.Equals(Reader["SCENARIO_NAME"]))
			{
				scenarioName = Conversion.SQLToStr(Convert.ToString(Reader["SCENARIO_NAME"]));
			}
			if (!System.DBNull.Value.Equals(Reader["VALUE"]))
			{
				commandValue = Convert.ToString(Reader["VALUE"]);
			}
			if (!System.DBNull.Value.Equals(Reader["INSTANCEGUID"]))
			{
				instanceGUID = Convert.ToString(Reader["INSTANCEGUID"]);
			}
			if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_GATEWAY"]))
			{
				gatewayDescription = Convert.ToString(Reader["DESCRIPTION_GATEWAY"]);
			}
			if (!System.DBNull.Value.Equals(Reader["COMMANDCASE"]))
			{
				commandCase = Convert.ToInt32(Reader["COMMANDCASE"]);
			}
			if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_ADDRESS_FULL"]))
			{
				addressDescriptionFull = Convert.ToString(Reader["DESCRIPTION_ADDRESS_FULL"]);
			}
			else
			{
				// Falls back to the short description, so DESCRIPTION_ADDRESS must be read first.
				addressDescriptionFull = addressDescription;
			}
			if (!System.DBNull.Value.Equals(Reader["METHODS"]))
			{
				methods = Conversion.SQLToStr(Convert.ToString(Reader["METHODS"]));
			}
			if (!System.DBNull.Value.Equals(Reader["STATES"]))
			{
				states = Conversion.SQLToStr(Convert.ToString(Reader["STATES"]));
			}
			double doubleValue;
			// Same normalization as for values: a dotted number such as "3.0" becomes 3 written in
			// the current culture, while non-numeric text stays as it is.
			if (double.TryParse(commandValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out doubleValue))
			{
				commandValue = doubleValue.ToString();
			}
		}
	}
}
