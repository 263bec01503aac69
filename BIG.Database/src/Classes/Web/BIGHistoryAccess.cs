using System;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using Microsoft.Win32;


using BIG.Database;
using BIG.Static;
using BIG.Database.Classes.Web.Interface;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// Class that represents a
    /// history access
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	 public class BIGHistoryAccess : IBIGHistoryAccess
	{
		#region Properties

		/// <summary>
		/// DateTime.MinValue marks a missing timestamp, and Day and Time test for exactly that
		/// value.
		/// </summary>
		private DateTime timestamp = DateTime.MinValue;
		private string environmentDescription = "";
		private string roomNumber = "";
		private string cardNumber = "";
		private string cardIdentification = "";
		private int cardType = 0;
		private string customerName = "";
		private int deviceID = 0;
		private string deviceDescription = "";
		private int result = 0;
		private string cardCode = "";
		private int cardKind = 0;
		/// <summary>
		/// Starts false, but the masking in the IsMyCard setter only happens when the setter is
		/// called; a row built from the reader shows the clear values until a caller assigns
		/// IsMyCard.
		/// </summary>
		private bool isMyCard = false;
		/// <summary>
		/// Stays -1 when ID_CREATOR_USER is DBNull.
		/// </summary>
		private int idCreatorUser = -1;
		private string cardUID = "";

			/// <summary>
			/// Date of the connected entities where the card was used.
			/// </summary>
			public string Day
		{
			get 
			{
				// Only the exact MinValue is treated as empty; any other date is formatted as
				// day/month/year.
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
		/// Hour of the connected entities where the card was used.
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
		/// Environtment description of the connected entities.
		/// </summary>
		public string EnvironmentDescription
		{
			get { return environmentDescription; }
		}

		/// <summary>
		/// Room number of the connected entities.
		/// </summary>
		public string RoomNumber
		{
			get { return roomNumber; }
		}

		/// <summary>
		/// Number of the card for which is requested the creation.
		/// </summary>
		public string CardNumber
		{
			get { return cardNumber; }
			set { cardNumber = value; }
		}

		/// <summary>
		/// Code of the card for which is requested the creation.
		/// </summary>
		public string CardCode
		{
			get { return cardCode; }
			set { cardCode = value; }
		}

		/// <summary>
		/// Identification of the card for which is requested the access.
		/// </summary>
		public string CardIdentification
		{
			get { return cardIdentification; }
			set { cardIdentification = value; }
		}

		/// <summary>
		/// Type of the card on which is to shown the history
		/// </summary>
		public int CardType
		{
			get { return cardType; }
		}

		/// <summary>
		/// Full name of the customer who owns the card.
		/// </summary>
		public string CustomerName
		{
			get { return customerName; }
			set { customerName = value; }
		}

		/// <summary>
		/// ID of the device where the card was used.
		/// </summary>
		public int DeviceID
		{
			get { return deviceID; }
		}

		/// <summary>
		/// Description of the device where the card was used.
		/// </summary>
		public string DeviceDescription
		{
			get { return deviceDescription; }
		}

		/// <summary>
		/// Result of the access of the device where the card was used.
		/// </summary>
		public int Result
		{
			get { return result; }
		}

		/// <summary>
		/// Kind of card.
		/// </summary>
		public int CardKind
		{
			get { return cardKind; }
		}

		/// <summary>
		/// Card UID if the card is written with special key.
		/// </summary>
		public string CardUID
		{
			get { return cardUID; }
		}

		/// <summary>
		/// States if the card is owned by the creator user of the presentation HTML
		/// </summary>
		public bool IsMyCard
		{
			get
			{
				return isMyCard;
			}
			set 
			{
				isMyCard=value;
				// Assigning false overwrites name, number, identification and code with a fixed
				// mask, so the clear values cannot be read back from this instance afterwards;
				// assigning true later does not restore them.
				if(isMyCard==false)
				{
					customerName = "xxxxxxx";
					cardNumber = "xxxxxxx";
					cardIdentification = "xxxxxxx";
					cardCode = "xxxxxxx";
				}
			}
		}

		/// <summary>
		/// ID of the user who has created the card
		/// </summary>
		public int IdCreatorUser
		{
			get
			{
				return idCreatorUser;
			}
			set 
			{
				idCreatorUser = value;
			}
		}
		/// <summary>
		/// Timestamp of the connected entities (BIG-Studio format).
		/// </summary>
		public string TimestampWelbeRiaFormat
		{
			// Unlike Day and Time, this getter does not check for DateTime.MinValue and passes the
			// value through as is.
			get { return Static.BIG.GetTimeStampWelbeRiaFormat(timestamp, false); }
		}

		#endregion

		/// <summary>
		/// Builder of the class "BIGHistoryAccess".
		/// </summary>
		public BIGHistoryAccess()
		{
		}

		/// <summary>
		/// Builder of the class "BIGHistoryAccess".
		/// </summary>
		/// <param name="Reader">SQL Data reader used to extract data</param>
		public BIGHistoryAccess(bool useCryptography, ref SqlDataReader Reader)
		{

			if (!System.DBNull.Value.Equals(Reader["TIMESTAMP"]))
			{
				timestamp = Convert.ToDateTime(Reader["TIMESTAMP"], Static.BIG.ITCultureInfo());
			}
			if (!System.DBNull.Value.Equals(Reader["ID_CREATOR_USER"]))
			{
				// Assigned through the property instead of the field; the setter only stores the
				// value.
				this.IdCreatorUser = Convert.ToInt32(Reader["ID_CREATOR_USER"]);
			}
			if (!System.DBNull.Value.Equals(Reader["RESULT_EVENT"]))
			{
				result = Convert.ToInt32(Reader["RESULT_EVENT"]);
			}
			if (!System.DBNull.Value.Equals(Reader["CARD_NUMBER"]))
			{
				cardNumber = Convert.ToString(Reader["CARD_NUMBER"]);
			}
			if (!System.DBNull.Value.Equals(Reader["CARD_CODE"]))
			{
				cardCode = Convert.ToString(Reader["CARD_CODE"]);
			}
			if (!System.DBNull.Value.Equals(Reader["CARD_IDENTIFICATION"]))
			{
				cardIdentification = Reader["CARD_IDENTIFICATION"].ToString();
			}
			if (!System.DBNull.Value.Equals(Reader["CARD_TYPE"]))
			{
				cardType = Convert.ToInt32(Reader["CARD_TYPE"]);
			}
			if (!System.DBNull.Value.Equals(Reader["CARD_KIND"]))
			{
				cardKind = Convert.ToInt32(Reader["CARD_KIND"]);
			}
			if (!System.DBNull.Value.Equals(Reader["ID_DEVICE"]))
			{
				deviceID = Convert.ToInt32(Reader["ID_DEVICE"]);
			}
			if (!System.DBNull.Value.Equals(Reader["CARDUID"]))
			{
				cardUID = Convert.ToString(Reader["CARDUID"]);
			}
			if (!System.DBNull.Value.Equals(Reader["CUSTOMER_NAME"]))
			{
				// When useCryptography is true the stored name is decrypted with a symmetric CBC
				// algorithm before SQLToStr is applied; otherwise the column is taken as plain
				// text.
				if (useCryptography)
				{
					customerName = Conversion.SQLToStr(Cryptography.DecryptMessage(Enum.CryptographyAlgorithm.SymmetricWithCBC, Convert.ToString(Reader["CUSTOMER_NAME"]), "<CARD_ENCRYPTION_KEY>"));
				}
				else
				{
					customerName = Conversion.SQLToStr(Convert.ToString(Reader["CUSTOMER_NAME"]));
				}
			}
			if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_DEVICE"]))
			{
				deviceDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_DEVICE"]));
			}
			if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"]))
			{
				environmentDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]));
			}
			// The room number of the row is preferred; an empty string counts as missing and the
			// environment room number is used instead.
			if (!System.DBNull.Value.Equals(Reader["N_ROOM"]) && !Reader["N_ROOM"].ToString().Equals(""))
			{
				roomNumber = Convert.ToString(Reader["N_ROOM"]);
			}
			else if (!System.DBNull.Value.Equals(Reader["ENV_N_ROOM"]))
			{
				roomNumber = Convert.ToString(Reader["ENV_N_ROOM"]);
			}

		}

	} 
}
