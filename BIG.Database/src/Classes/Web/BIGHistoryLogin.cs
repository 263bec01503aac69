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
	/// logins&#47;logouts history.
	/// </summary>
	public class BIGHistoryLogin
	{
		#region Properties

		private string userName = "";
		/// <summary>
		/// DateTime.MinValue stands for a missing login or logout, which the day and time getters
		/// show as an empty string.
		/// </summary>
		private DateTime login = DateTime.MinValue;
		private DateTime logout = DateTime.MinValue;
		private string clientName = "";
		private string clientOS = "";
		private string clientIP = "";
		private int clientPort = 0;

		/// <summary>
		/// Name of the connected user.
		/// </summary>
		public string UserName
		{
			get { return userName; }
		}

		/// <summary>
		/// Login date of the connected user.
		/// </summary>
		public string LoginDay
		{
			get 
			{
				// A session still open has a DBNull LOGOUT, so its logout day and time come back
				// empty while the login fields are filled.
				if (DateTime.MinValue.CompareTo(login) == 0)
				{
					return "";
				}
				else
				{
					return login.ToString("dd/MM/yyyy");
				}
			}
		}

		/// <summary>
		/// Login time of the connected user.
		/// </summary>
		public string LoginTime
		{
			get 
			{
				if (DateTime.MinValue.CompareTo(login) == 0)
				{
					return "";
				}
				else
				{
					return login.ToString("HH:mm:ss");
				}
			}
		}

		/// <summary>
		/// Logoug date of the connected user.
		/// </summary>
		public string LogoutDay
		{
			get 
			{
				if (DateTime.MinValue.CompareTo(logout) == 0)
				{
					return "";
				}
				else
				{
					return logout.ToString("dd/MM/yyyy");
				}
			}
		}

		/// <summary>
		/// Logout time of the connected user.
		/// </summary>
		public string LogoutTime
		{
			get 
			{
				if (DateTime.MinValue.CompareTo(logout) == 0)
				{
					return "";
				}
				else
				{
					return logout.ToString("HH:mm:ss");
				}
			}
		}

		/// <summary>
		/// Name of the communicating client.
		/// </summary>
		public string ClientName
		{
			get { return clientName; }
		}

		/// <summary>
		/// Operating system of the connected computer.
		/// </summary>
		public string ClientOS
		{
			get { return clientOS; }
		}

		/// <summary>
		/// IP address of the communicating client.
		/// </summary>
		public string ClientIP
		{
			get { return clientIP; }
		}

		/// <summary>
		/// IP port of the communicating client.
		/// </summary>
		public int ClientPort
		{
			get { return clientPort; }
		}


		#endregion

		/// <summary>
		/// Builder of the class "BIGHistoryLogin".
		/// </summary>
		public BIGHistoryLogin()
		{
		}

		/// <summary>
		/// Builder of the class "BIGHistoryLogin".
		/// </summary>
		/// <param name="Reader">SQL Data reader used to extract data</param>
		public BIGHistoryLogin(ref SqlDataReader Reader)
		{

			if (!System.DBNull.Value.Equals(Reader["LOGIN"]))
			{
				login = Convert.ToDateTime(Reader["LOGIN"], Static.BIG.ITCultureInfo());
			}
			if (!System.DBNull.Value.Equals(Reader["LOGOUT"]))
			{
				logout = Convert.ToDateTime(Reader["LOGOUT"], Static.BIG.ITCultureInfo());
			}
			if (!System.DBNull.Value.Equals(Reader["USERNAME"]))
			{
				userName = Convert.ToString(Reader["USERNAME"]);
			}
			if (!System.DBNull.Value.Equals(Reader["PC_NAME"]))
			{
				clientName = Convert.ToString(Reader["PC_NAME"]);
			}
			if (!System.DBNull.Value.Equals(Reader["OperatingSystem"]))
			{
				clientOS = Conversion.SQLToStr(Convert.ToString(Reader["OperatingSystem"]));
			}
			if (!System.DBNull.Value.Equals(Reader["BindIP"]))
			{
				clientIP = Conversion.SQLToStr(Convert.ToString(Reader["BindIP"]));
			}
			if (!System.DBNull.Value.Equals(Reader["BindPort"]))
			{
				// Convert.ToInt32 throws OverflowException if the stored port does not fit an int.
				clientPort = Convert.ToInt32(Reader["BindPort"]);
			}
		}
	}
}
