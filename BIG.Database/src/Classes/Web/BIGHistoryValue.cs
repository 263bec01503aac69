using System;
using System.Data.SqlClient;
using Microsoft.Win32;

using BIG.Database;
using BIG.Static;
using BIG.Database.Classes.Web.Interface;

namespace BIG.Database.Classes.Web
{
    /// <summary>
	/// Class that represents a
	/// values history.
	/// </summary>
	public class BIGHistoryValue
	{
		#region Properties

		private DateTime timestamp = DateTime.MinValue;
		private int updateCase = 0;
		private string instanceGUID = "";
		private string gatewayDescription = "";
		private string address = "";
		private string addressDescription = "";
		
		private string addressDescriptionFull = "";
		private string _value = "";
		private int idDeviceKind = 0;
		/// <summary>
		/// The default "0.0.0" remains when SOURCE_ADDRESS is DBNull.
		/// </summary>
		private string sourceAddress = "0.0.0";
		private string deviceName = "";

		/// <summary>
		/// Read from the row but not exposed by any member of this class.
		/// </summary>
		private string methods = "";
		private string states = "";

		/// <summary>
		/// Date of the described event.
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
		/// Time of the described event.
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
        /// Identifier of the device kind.
        /// </summary>
        public int IDDeviceKind
        {
            get { return idDeviceKind; }
        }

        /// <summary>
        /// Source address of the device.
        /// </summary>
        public string SourceAddress
        {
            get { return sourceAddress; }
        }

        /// <summary>
        /// Name of the device.
        /// </summary>
        public string DeviceName
        {
            get { return deviceName; }
        }
		
		/// <summary>
		/// Full address of the device to which it refers the value
		/// </summary>
		public string Address
		{
			get 
			{
				return address;
			}
		}

		/// <summary>
		/// Description of the device to which it refers the value
		/// </summary>
		public string AddressDescription
		{
			get { return addressDescription; }
		}

        /// <summary>
        /// Full description of the device to which it refers the value
        /// </summary>
        public string AddressDescriptionFull
        {
            get { return addressDescriptionFull; }
        }

		/// <summary>
		/// GUID of the gateway of the device to which it refers the value.
		/// </summary>
		public string InstanceGUID
		{
			get { return instanceGUID; }
		}

		/// <summary>
		/// Description of the gateway of the device to which it refers the value
		/// </summary>
		public string GatewayDescription
		{
			get { return gatewayDescription; }
		}

		/// <summary>
		/// Value of the variation.
		/// </summary>
		public string Value
		{
			// The raw value is mapped through the states list on every read, so the setter stores
			// the raw value and the getter returns the mapped name.
			get { return Static.BIG.GetStateNameByValue(states, _value, true); }
			set { _value = value;}
		}

		/// <summary>
		/// Case of the update associated to this value variation.
		/// </summary>
		public int UpdateCase
		{
			get { return updateCase; }
		}

		#endregion

		/// <summary>
		/// Builder of the class "BIGHistoryValue".
		/// </summary>
		public BIGHistoryValue()
		{
		}

		/// <summary>
		/// Builder of the class "BIGHistoryValue".
		/// </summary>
		/// <param name="Reader">SQL Data reader used to extract data</param>
		public BIGHistoryValue(ref SqlDataReader Reader)
		{

			if (!System.DBNull.Value.Equals(Reader["LOG_DATETIME"]))
			{
				timestamp = Convert.ToDateTime(Reader["LOG_DATETIME"], Static.BIG.ITCultureInfo());
			}
			if (!System.DBNull.Value.Equals(Reader["ADDRESS"]))
			{
				address = Convert.ToString(Reader["ADDRESS"]);
			}
			if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_ADDRESS"]))
			{
				addressDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ADDRESS"]));
			}
			if (!System.DBNull.Value.Equals(Reader["INSTANCEGUID"]))
			{
				instanceGUID = Convert.ToString(Reader["INSTANCEGUID"]);
			}
			if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_GATEWAY"]))
			{
				gatewayDescription = Convert.ToString(Reader["DESCRIPTION_GATEWAY"]);
			}
			if (!System.DBNull.Value.Equals(Reader["UPDATECASE"]))
			{
				updateCase = Convert.ToInt32(Reader["UPDATECASE"]);
			}
			if (!System.DBNull.Value.Equals(Reader["STATE"]))
			{
				_value = Convert.ToString(Reader["STATE"]);
			}
			if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_ADDRESS_FULL"]))
			{
				addressDescriptionFull = Convert.ToString(Reader["DESCRIPTION_ADDRESS_FULL"]);
			}
			else
			{
				// This fallback copies addressDescription, so the DESCRIPTION_ADDRESS read must
				// come before this step.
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
            if (!System.DBNull.Value.Equals(Reader["SOURCE_ADDRESS"]))
            {
                sourceAddress = Conversion.SQLToStr(Convert.ToString(Reader["SOURCE_ADDRESS"]));
            }
            if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_SOURCE_ADDRESS"]))
            {
                deviceName = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_SOURCE_ADDRESS"]));
            }
            if (!System.DBNull.Value.Equals(Reader["ID_DEVICE_KIND"]))
            {
                idDeviceKind = Convert.ToInt32(Reader["ID_DEVICE_KIND"]);
            }
			double doubleValue;
			// Points are replaced with the current culture's decimal separator before parsing, so
			// "21.5" parses as 21.5 even when the separator is a comma and is then written back in
			// the current culture, for example "21,5". Text that does not parse, such as "ON", is
			// left unchanged.
			if (double.TryParse(_value.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out doubleValue))
			{
				_value = doubleValue.ToString();
			}
		}
	}
}
