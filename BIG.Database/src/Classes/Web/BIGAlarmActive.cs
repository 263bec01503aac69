using System;
using System.Runtime.InteropServices;
using System.Data.SqlClient;

using Microsoft.Win32;
using PhoneNumbers;

using BIG.Database;
using BIG.Static;
using BIG.Database.Classes.Web.Interface;

namespace BIG.Database.Classes.Web
{
	/// <summary>
	/// Class that represents an alarm active in streaming.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class BIGAlarmActive : IBIGAlarmActive
	{

		#region Properties

		/// <summary>
		/// Every field keeps its initial value when the matching column is DBNull, so a null column
		/// yields 0, 1 for priority, an empty string, a null image or DateTime.MinValue.
		/// </summary>
		private int id = 0;
		private int idLogic = 0;
		/// <summary>
		/// Priority starts at 1, not 0, so an alarm whose LEVEL column is DBNull still reports
		/// priority 1.
		/// </summary>
		private int priority = 1;
		private string backcolor = "";
		private string description = "";
		private string environmentDescription = "";
		private string message = "";
		private string solutionProposed = "";
		private byte[] imageByteArray = null;
		private DateTime firstTimeStamp = DateTime.MinValue;
		private int state = 0;
		private DateTime solveLaterTimeStamp = DateTime.MinValue;
		private string solveLaterUsername = "";
		private string solveLaterNotes = "";

		/// <summary>
		/// Unique alarm identifier.
		/// </summary>
		public int ID
		{
			get { return id; }
		}

		/// <summary>
		/// Identifier of the logic (alarm) that generated this alarm.
		/// </summary>
		public int IDLogic
		{
			get { return idLogic; }
		}

		/// <summary>
		/// Priority of the alarm.
		/// </summary>
		public int Priority
		{
			get { return priority; }
		}

		/// <summary>
		/// Timestamp of the alarm registration.
		/// </summary>
		public string FirstTimeStamp
		{
			get 
			{
				// Any year before 2000, including the DateTime.MinValue left by a DBNull
				// TIMESTAMP, is shown as an empty string instead of a formatted date.
				if (firstTimeStamp.Year < 2000)
				{
					return "";
				}
				else
				{
					return Static.BIG.GetTimeStampWelbeRiaFormat(firstTimeStamp, false);
				}
			}
		}

		/// <summary>
		/// Brief description of the alarm state.
		/// </summary>
		public string Description
		{
			get { return description; }
		}

		/// <summary>
		/// Description f the environment associated with this alarm.
		/// </summary>
		public string EnvironmentDescription
		{
			get { return environmentDescription; }
		}

		/// <summary>
		/// Base 64 image associated with the alarm.
		/// </summary>
		public string Base64Image
		{
			get 
			{
				// A DBNull IMAGE column leaves the array null, which this getter turns into an
				// empty string rather than an exception.
				if (imageByteArray != null)
				{
					return Convert.ToBase64String(imageByteArray);
				}
				else
				{
					return "";
				}
			}
		}

		/// <summary>
		/// Background color of the alarm.
		/// </summary>
		public string BackColor
		{
			get { return backcolor; }
		}

		/// <summary>
		/// Message of the alarm.
		/// </summary>
		public string Message
		{
			get { return message; }
		}
		

		/// <summary>
		/// Proposed solution to solve this alarm.
		/// </summary>
		public string SolutionProposed
		{
			get { return solutionProposed; }
		}
		
		/// <summary>
		/// Current state of the alarm.
		/// </summary>
		public int State
		{
			get { return state; }
		}

		/// <summary>
		/// Timestamp of the element to solve using the "solve later" command.
		/// </summary>
		public string SolveLaterTimeStamp
		{
			get 
			{
				// Same rule as FirstTimeStamp: an alarm never put on "solve later" keeps
				// DateTime.MinValue and shows an empty string.
				if (solveLaterTimeStamp.Year < 2000)
				{
					return "";
				}
				else
				{
					return Static.BIG.GetTimeStampWelbeRiaFormat(solveLaterTimeStamp, false);
				}
			}
		}

		/// <summary>
		/// Notes written to solve this alarm later.
		/// </summary>
		public string SolveLaterNotes
		{
			get { return solveLaterNotes; }
		}

		/// <summary>
		/// Username of the user that executed the "solve later" command.
		/// </summary>
		public string SolveLaterUsername
		{
			get { return solveLaterUsername; }
		}
		
		#endregion

		/// <summary>
		/// Builder of the class "BIGalarm".
		/// </summary>
		public BIGAlarmActive()
		{
		}

		/// <summary>
		/// Builder of the class "BIGalarm".
		/// </summary>
		/// <param name="Reader">SQL Data reader used to extract data.</param>
		public BIGAlarmActive(ref SqlDataReader Reader)
		{
			// Each column is read only when it is not DBNull; the reader must already be
			// positioned on a row and must expose every column named here, or the indexer throws.
			if (!System.DBNull.Value.Equals(Reader["ID"]))
			{
				id = Convert.ToInt32(Reader["ID"]);
			}
			if (!System.DBNull.Value.Equals(Reader["STATE"]))
			{
				state = Convert.ToInt32(Reader["STATE"]);
			}
			if (!System.DBNull.Value.Equals(Reader["LEVEL"]))
			{
				priority = Convert.ToInt32(Reader["LEVEL"]);
			}
			if (!System.DBNull.Value.Equals(Reader["ID_BIGLogic"]))
			{
				idLogic = Convert.ToInt32(Reader["ID_BIGLogic"]);
			}
			if (!System.DBNull.Value.Equals(Reader["IMAGE"]))
			{
				// The cast needs a binary column; any other non-null type throws
				// InvalidCastException.
				imageByteArray = (byte[])Reader["IMAGE"];
			}
			if (!System.DBNull.Value.Equals(Reader["BACKCOLOR"]))
			{
				backcolor = Conversion.SQLToStr(Reader["BACKCOLOR"].ToString());
			}
			if (!System.DBNull.Value.Equals(Reader["DESCRIPTION"]))
			{
				description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));
			}
			if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"]))
			{
				environmentDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]));
			}
			if (!System.DBNull.Value.Equals(Reader["MESSAGE"]))
			{
				message = Conversion.SQLToStr(Convert.ToString(Reader["MESSAGE"]));
			}
			if (!System.DBNull.Value.Equals(Reader["MESSAGE_SOLUTION"]))
			{
				solutionProposed = Conversion.SQLToStr(Convert.ToString(Reader["MESSAGE_SOLUTION"]));
			}
			if (!System.DBNull.Value.Equals(Reader["TIMESTAMP"]))
			{
				// The IT culture is passed so that textual dates are parsed in that format; native
				// datetime columns convert directly.
				firstTimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], Static.BIG.ITCultureInfo());
			}
			if (!System.DBNull.Value.Equals(Reader["SolveLater_Timestamp"]))
			{
				solveLaterTimeStamp = Convert.ToDateTime(Reader["SolveLater_Timestamp"], Static.BIG.ITCultureInfo());
			}
			if (!System.DBNull.Value.Equals(Reader["SolveLater_Username"]))
			{
				solveLaterUsername = Conversion.SQLToStr(Convert.ToString(Reader["SolveLater_Username"]));
			}
			if (!System.DBNull.Value.Equals(Reader["SolveLater_Notes"]))
			{
				solveLaterNotes = Conversion.SQLToStr(Convert.ToString(Reader["SolveLater_Notes"]));
			}
		}


	}

}
