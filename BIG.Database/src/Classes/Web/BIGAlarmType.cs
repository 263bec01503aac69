/*
 * Holds one alarm type row read from a SqlDataReader: texts in five languages, plus priority,
 * colour, on and off images, and alarm and notification counts. The language suffixes are locale
 * identifiers, matched in the getters as 1031 de, 1033 en, 1034 es, 1036 fr and 1040 it. Only the
 * reader constructor fills the fields, and it stores the caller's language string. Description,
 * Message and SolutionProposed then pick a text by substring match on that string. Reading
 * UserLanguage overwrites the stored string, so texts read afterwards can switch language. Images
 * leave the class only as Base64 strings.
 */
using BIG.Static;
using System;
using System.Data.SqlClient;
namespace BIG.Database.Classes.Web
{
	public class BIGAlarmType
	{
		private int id;
		/// <summary>
		/// One description, message and proposed solution per locale identifier. Each stays empty
		/// rather than null when its column is DBNull.
		/// </summary>
		private string description1031 = "";
		private string message1031 = "";
		private string solutionProposed1031 = "";
		private string description1033 = "";
		private string message1033 = "";
		private string solutionProposed1033 = "";
		private string description1034 = "";
		private string message1034 = "";
		private string solutionProposed1034 = "";
		private string description1036 = "";
		private string message1036 = "";
		private string solutionProposed1036 = "";
		private string description1040 = "";
		private string message1040 = "";
		private string solutionProposed1040 = "";
		/// <summary>
		/// Filled from the LEVEL column; zero when that column is DBNull.
		/// </summary>
		private int priority;
		private string backcolor = "";
		private bool isDefaultType;
		private string imageOnFileName = "";
		/// <summary>
		/// Raw bytes from IMAGEON_FILE. This stays null when the column is DBNull, and
		/// Base64ImageOn turns null into an empty string.
		/// </summary>
		private byte[] imageOnByteArray;
		private string imageOffFileName = "";
		private byte[] imageOffByteArray;
		/// <summary>
		/// Filled from the AlarmsCount, AlarmNotificationsCount and NoAlarmNotificationsCount
		/// columns; zero when null.
		/// </summary>
		private int alarmsCount;
		private int alarmNotificationCount;
		private int noAlarmNotificationCount;
		/// <summary>
		/// Nothing in this class reads or parses these two strings. They and their setters are the
		/// only state a caller can change after construction.
		/// </summary>
		private string alarmNotificationIDs = "";
		private string noAlarmNotificationIDs = "";
		public int ID
		{
			get
			{
				return this.id;
			}
		}
		/// <summary>
		/// Tests the lowercased userLanguage for the substrings it, en, es, fr and de, in that
		/// order, and the first hit wins. So "en-US" gives description1033, while any value
		/// containing "it" gives Italian. If the picked text is empty, or nothing matched, it tries
		/// 1040, 1033, 1034, 1036 and 1031 and returns the first non-empty text. If all are empty
		/// it returns "".
		/// </summary>
		public string Description
		{
			get
			{
				string result = "";
				// userLanguage must not be null here: the constructor stores its argument
				// unchanged, and ToLower on null throws NullReferenceException.
				if (this.userLanguage.ToLower().Contains("it"))
				{
					result = this.description1040;
				}
				else
				{
					if (this.userLanguage.ToLower().Contains("en"))
					{
						result = this.description1033;
					}
					else
					{
						if (this.userLanguage.ToLower().Contains("es"))
						{
							result = this.description1034;
						}
						else
						{
							if (this.userLanguage.ToLower().Contains("fr"))
							{
								result = this.description1036;
							}
							else
							{
								if (this.userLanguage.ToLower().Contains("de"))
								{
									result = this.description1031;
								}
							}
						}
					}
				}
				if (result == "")
				{
					result = this.description1040;
				}
				if (result == "")
				{
					result = this.description1033;
				}
				if (result == "")
				{
					result = this.description1034;
				}
				if (result == "")
				{
					result = this.description1036;
				}
				if (result == "")
				{
					result = this.description1031;
				}
				return result;
			}
		}
		/// <summary>
		/// Uses the same language match as Description but has no fallback, so a language whose
		/// message column was empty yields "".
		/// </summary>
		public string Message
		{
			get
			{
				string result = "";
				if (this.userLanguage.ToLower().Contains("it"))
				{
					result = this.message1040;
				}
				else
				{
					if (this.userLanguage.ToLower().Contains("en"))
					{
						result = this.message1033;
					}
					else
					{
						if (this.userLanguage.ToLower().Contains("es"))
						{
							result = this.message1034;
						}
						else
						{
							if (this.userLanguage.ToLower().Contains("fr"))
							{
								result = this.message1036;
							}
							else
							{
								if (this.userLanguage.ToLower().Contains("de"))
								{
									result = this.message1031;
								}
							}
						}
					}
				}
				return result;
			}
		}
		/// <summary>
		/// Starts from Message and, while the text is still empty, tries 1040, 1033, 1034, 1036 and
		/// 1031. Example: with userLanguage "fr", message1036 "", message1040 "" and message1033
		/// "Alarm", the result is "Alarm".
		/// </summary>
		public string MessageNotEmpty
		{
			get
			{
				string text = this.Message;
				if (text == "")
				{
					text = this.message1040;
				}
				if (text == "")
				{
					text = this.message1033;
				}
				if (text == "")
				{
					text = this.message1034;
				}
				if (text == "")
				{
					text = this.message1036;
				}
				if (text == "")
				{
					text = this.message1031;
				}
				return text;
			}
		}
		/// <summary>
		/// Mirrors Message for the MESSAGE_SOLUTION columns, also without a fallback.
		/// </summary>
		public string SolutionProposed
		{
			get
			{
				string result = "";
				if (this.userLanguage.ToLower().Contains("it"))
				{
					result = this.solutionProposed1040;
				}
				else
				{
					if (this.userLanguage.ToLower().Contains("en"))
					{
						result = this.solutionProposed1033;
					}
					else
					{
						if (this.userLanguage.ToLower().Contains("es"))
						{
							result = this.solutionProposed1034;
						}
						else
						{
							if (this.userLanguage.ToLower().Contains("fr"))
							{
								result = this.solutionProposed1036;
							}
							else
							{
								if (this.userLanguage.ToLower().Contains("de"))
								{
									result = this.solutionProposed1031;
								}
							}
						}
					}
				}
				return result;
			}
		}
		/// <summary>
		/// Applies the same fallback order as MessageNotEmpty to the solution texts.
		/// </summary>
		public string SolutionProposedNotEmpty
		{
			get
			{
				string text = this.SolutionProposed;
				if (text == "")
				{
					text = this.solutionProposed1040;
				}
				if (text == "")
				{
					text = this.solutionProposed1033;
				}
				if (text == "")
				{
					text = this.solutionProposed1034;
				}
				if (text == "")
				{
					text = this.solutionProposed1036;
				}
				if (text == "")
				{
					text = this.solutionProposed1031;
				}
				return text;
			}
		}
		public int Priority
		{
			get
			{
				return this.priority;
			}
		}
		public string BackColor
		{
			get
			{
				return this.backcolor;
			}
		}
		public bool IsDefaultType
		{
			get
			{
				return this.isDefaultType;
			}
		}
		public string ImageOnFileName
		{
			get
			{
				return this.imageOnFileName;
			}
		}
		/// <summary>
		/// Returns "" for a null array; an empty array also encodes to "".
		/// </summary>
		public string Base64ImageOn
		{
			get
			{
				if (this.imageOnByteArray != null)
				{
					return Convert.ToBase64String(this.imageOnByteArray);
				}
				return "";
			}
		}
		public string ImageOffFileName
		{
			get
			{
				return this.imageOffFileName;
			}
		}
		public string Base64ImageOff
		{
			get
			{
				if (this.imageOffByteArray != null)
				{
					return Convert.ToBase64String(this.imageOffByteArray);
				}
				return "";
			}
		}
		public int AlarmsCount
		{
			get
			{
				return this.alarmsCount;
			}
		}
		public int AlarmNotificationCount
		{
			get
			{
				return this.alarmNotificationCount;
			}
		}
		public int NoAlarmNotificationCount
		{
			get
			{
				return this.noAlarmNotificationCount;
			}
		}
		public string AlarmNotificationIDs
		{
			get
			{
				return this.alarmNotificationIDs;
			}
			set
			{
				this.alarmNotificationIDs = value;
			}
		}
		public string NoAlarmNotificationIDs
		{
			get
			{
				return this.noAlarmNotificationIDs;
			}
			set
			{
				this.noAlarmNotificationIDs = value;
			}
		}
		/// <summary>
		/// Holds the caller's language string from the constructor until UserLanguage replaces it
		/// with a two-letter code.
		/// </summary>
		private string userLanguage = "";
		/// <summary>
		/// Works out which language MessageNotEmpty came from by comparing it with message1040,
		/// 1033, 1034, 1036 and 1031 in that order. It then stores that code in userLanguage, so
		/// later text getters follow it. Example: userLanguage "de", message1031 "" and message1040
		/// "Allarme" make MessageNotEmpty "Allarme", which matches message1040, so both the result
		/// and userLanguage become "it". If two languages hold the same text, the earlier one wins,
		/// and all-empty messages give "it".
		/// </summary>
		public string UserLanguage
		{
			get
			{
				string text = "it";
				// MessageNotEmpty still reads the old userLanguage, because the assignment comes
				// only after all the comparisons.
				if (this.MessageNotEmpty == this.message1040)
				{
					text = "it";
				}
				else
				{
					if (this.MessageNotEmpty == this.message1033)
					{
						text = "en";
					}
					else
					{
						if (this.MessageNotEmpty == this.message1034)
						{
							text = "es";
						}
						else
						{
							if (this.MessageNotEmpty == this.message1036)
							{
								text = "fr";
							}
							else
							{
								if (this.MessageNotEmpty == this.message1031)
								{
									text = "de";
								}
							}
						}
					}
				}
				this.userLanguage = text;
				return text;
			}
		}
		/// <summary>
		/// Leaves strings empty, numbers zero, images null and userLanguage empty. Description then
		/// falls straight to its fallback, and Message returns "".
		/// </summary>
		public BIGAlarmType()
		{
		}
		/// <summary>
		/// Reads the reader's current row without advancing it, so the caller must already have
		/// called Read. Every listed column must exist in the result set, or the indexer throws
		/// IndexOutOfRangeException. A DBNull column keeps the field's default.
		/// </summary>
		public BIGAlarmType(string UserLanguage, ref SqlDataReader Reader)
		{
			this.userLanguage = UserLanguage;
			if (!Reader["ID"].Equals(DBNull.Value))
			{
				this.id = Convert.ToInt32(Reader["ID"]);
			}
			if (!Reader["DESCRIPTION"].Equals(DBNull.Value))
			{
				// The unsuffixed DESCRIPTION, MESSAGE and MESSAGE_SOLUTION columns fill the 1040
				// fields, which are also the first fallback.
				this.description1040 = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());
			}
			if (!Reader["DESCRIPTION_1031"].Equals(DBNull.Value))
			{
				this.description1031 = Conversion.SQLToStr(Reader["DESCRIPTION_1031"].ToString());
			}
			if (!Reader["DESCRIPTION_1033"].Equals(DBNull.Value))
			{
				this.description1033 = Conversion.SQLToStr(Reader["DESCRIPTION_1033"].ToString());
			}
			if (!Reader["DESCRIPTION_1034"].Equals(DBNull.Value))
			{
				this.description1034 = Conversion.SQLToStr(Reader["DESCRIPTION_1034"].ToString());
			}
			if (!Reader["DESCRIPTION_1036"].Equals(DBNull.Value))
			{
				this.description1036 = Conversion.SQLToStr(Reader["DESCRIPTION_1036"].ToString());
			}
			// MESSAGE_SOLUTION columns feed the solutionProposed fields, not the message fields.
			if (!Reader["MESSAGE_SOLUTION"].Equals(DBNull.Value))
			{
				this.solutionProposed1040 = Conversion.SQLToStr(Reader["MESSAGE_SOLUTION"].ToString());
			}
			if (!Reader["MESSAGE_SOLUTION_1031"].Equals(DBNull.Value))
			{
				this.solutionProposed1031 = Conversion.SQLToStr(Reader["MESSAGE_SOLUTION_1031"].ToString());
			}
			if (!Reader["MESSAGE_SOLUTION_1033"].Equals(DBNull.Value))
			{
				this.solutionProposed1033 = Conversion.SQLToStr(Reader["MESSAGE_SOLUTION_1033"].ToString());
			}
			if (!Reader["MESSAGE_SOLUTION_1034"].Equals(DBNull.Value))
			{
				this.solutionProposed1034 = Conversion.SQLToStr(Reader["MESSAGE_SOLUTION_1034"].ToString());
			}
			if (!Reader["MESSAGE_SOLUTION_1036"].Equals(DBNull.Value))
			{
				this.solutionProposed1036 = Conversion.SQLToStr(Reader["MESSAGE_SOLUTION_1036"].ToString());
			}
			if (!Reader["MESSAGE"].Equals(DBNull.Value))
			{
				this.message1040 = Conversion.SQLToStr(Reader["MESSAGE"].ToString());
			}
			if (!Reader["MESSAGE_1031"].Equals(DBNull.Value))
			{
				this.message1031 = Conversion.SQLToStr(Reader["MESSAGE_1031"].ToString());
			}
			if (!Reader["MESSAGE_1033"].Equals(DBNull.Value))
			{
				this.message1033 = Conversion.SQLToStr(Reader["MESSAGE_1033"].ToString());
			}
			if (!Reader["MESSAGE_1034"].Equals(DBNull.Value))
			{
				this.message1034 = Conversion.SQLToStr(Reader["MESSAGE_1034"].ToString());
			}
			if (!Reader["MESSAGE_1036"].Equals(DBNull.Value))
			{
				this.message1036 = Conversion.SQLToStr(Reader["MESSAGE_1036"].ToString());
			}
			if (!Reader["LEVEL"].Equals(DBNull.Value))
			{
				// LEVEL is turned into text before conversion, so a non-numeric value throws
				// FormatException.
				this.priority = Convert.ToInt32(Reader["LEVEL"].ToString());
			}
			if (!Reader["BACKCOLOR"].Equals(DBNull.Value))
			{
				this.backcolor = Conversion.SQLToStr(Reader["BACKCOLOR"].ToString());
			}
			if (!Reader["IS_DEFAULTTYPE"].Equals(DBNull.Value))
			{
				this.isDefaultType = Conversion.GetBoolFromObjectValue(Reader["IS_DEFAULTTYPE"].ToString());
			}
			if (!Reader["IMAGEON_NAME"].Equals(DBNull.Value))
			{
				this.imageOnFileName = Conversion.SQLToStr(Reader["IMAGEON_NAME"].ToString());
			}
			if (!Reader["IMAGEON_FILE"].Equals(DBNull.Value))
			{
				// A direct cast: the column must hold binary data, or it throws
				// InvalidCastException.
				this.imageOnByteArray = (byte[])Reader["IMAGEON_FILE"];
			}
			if (!Reader["IMAGEOFF_NAME"].Equals(DBNull.Value))
			{
				this.imageOffFileName = Conversion.SQLToStr(Reader["IMAGEOFF_NAME"].ToString());
			}
			if (!Reader["IMAGEOFF_FILE"].Equals(DBNull.Value))
			{
				this.imageOffByteArray = (byte[])Reader["IMAGEOFF_FILE"];
			}
			if (!Reader["AlarmsCount"].Equals(DBNull.Value))
			{
				this.alarmsCount = Convert.ToInt32(Reader["AlarmsCount"]);
			}
			if (!Reader["NoAlarmNotificationsCount"].Equals(DBNull.Value))
			{
				this.noAlarmNotificationCount = Convert.ToInt32(Reader["NoAlarmNotificationsCount"]);
			}
			if (!Reader["AlarmNotificationsCount"].Equals(DBNull.Value))
			{
				this.alarmNotificationCount = Convert.ToInt32(Reader["AlarmNotificationsCount"]);
			}
		}
	}
}
