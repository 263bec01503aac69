/*
 * Extends BIGNotificationSimple with settings for seven channels of one notification row: popup,
 * balloon, audio, page jump, mail, SMS and report. The reader constructor lets the base class read
 * its columns first, then reads this class's columns from the same current row. Each DBNull column
 * leaves its field at the initial value, and several fields start non-zero so that a null column
 * still yields a working setting. Each channel has its own masking time, and popup, balloon, mail
 * and SMS texts each carry a _False counterpart. Once constructed the object is read-only, and the
 * audio bytes leave it only as Base64.
 */
using BIG.Static;
using System;
using System.Data.SqlClient;
namespace BIG.Database.Classes.Web
{
	public class BIGNotification : BIGNotificationSimple
	{
		/// <summary>
		/// Zero when PopupMaskingTime is DBNull or when the parameterless constructor is used.
		/// </summary>
		private int popupMaskingTimeSeconds;
		public int PopupMaskingTimeSeconds
		{
			get
			{
				return this.popupMaskingTimeSeconds;
			}
		}
		/// <summary>
		/// Both start true, so a DBNull WithPopup or AllowPopupClosure column reads as enabled.
		/// </summary>
		private bool withPopup = true;
		private bool allowPopupClosure = true;
		/// <summary>
		/// Each custom title and text has a _False twin, read from the column of the same name with
		/// _False appended. This class only stores both.
		/// </summary>
		private string popupCustomTitle = "";
		private string popupCustomText = "";
		private string popupCustomTitle_False = "";
		private string popupCustomText_False = "";
		public bool AllowPopupClosure
		{
			get
			{
				return this.allowPopupClosure;
			}
		}
		public string PopupCustomTitle
		{
			get
			{
				return this.popupCustomTitle;
			}
		}
		public string PopupCustomText
		{
			get
			{
				return this.popupCustomText;
			}
		}
		public string PopupCustomTitle_False
		{
			get
			{
				return this.popupCustomTitle_False;
			}
		}
		public string PopupCustomText_False
		{
			get
			{
				return this.popupCustomText_False;
			}
		}
		private int balloonMaskingTimeSeconds;
		/// <summary>
		/// Defaults kept when the matching column is DBNull: a balloon timeout of 3 and icon 1.
		/// </summary>
		private int balloonSecondsTimeout = 3;
		private int balloonIcon = 1;
		private string balloonCustomTitle = "";
		private string balloonCustomText = "";
		private string balloonCustomTitle_False = "";
		private string balloonCustomText_False = "";
		public int BalloonMaskingTimeSeconds
		{
			get
			{
				return this.balloonMaskingTimeSeconds;
			}
		}
		public int BalloonSecondsTimeout
		{
			get
			{
				return this.balloonSecondsTimeout;
			}
		}
		public int BalloonIcon
		{
			get
			{
				return this.balloonIcon;
			}
		}
		public string BalloonCustomTitle
		{
			get
			{
				return this.balloonCustomTitle;
			}
		}
		public string BalloonCustomText
		{
			get
			{
				return this.balloonCustomText;
			}
		}
		public string BalloonCustomTitle_False
		{
			get
			{
				return this.balloonCustomTitle_False;
			}
		}
		public string BalloonCustomText_False
		{
			get
			{
				return this.balloonCustomText_False;
			}
		}
		private int audioMaskingTimeSeconds;
		private string audioFileName = "";
		/// <summary>
		/// Stays null when AudioFile is DBNull, which AudioBase64 turns into "".
		/// </summary>
		private byte[] audioByteArray;
		/// <summary>
		/// The repeat flag, repeat count and repeat interval (default 5) are stored separately;
		/// nothing here checks them against each other.
		/// </summary>
		private bool audioRepeatUntilSolution;
		private int audioRepeatTimes;
		private int audioRepeatSecondsInterval = 5;
		public int AudioMaskingTimeSeconds
		{
			get
			{
				return this.audioMaskingTimeSeconds;
			}
		}
		public string AudioFileName
		{
			get
			{
				return this.audioFileName;
			}
		}
		/// <summary>
		/// Returns "" for a null array; an empty array also encodes to "".
		/// </summary>
		public string AudioBase64
		{
			get
			{
				if (this.audioByteArray != null)
				{
					return Convert.ToBase64String(this.audioByteArray);
				}
				return "";
			}
		}
		public bool AudioRepeatUntilSolution
		{
			get
			{
				return this.audioRepeatUntilSolution;
			}
		}
		public int AudioRepeatTimes
		{
			get
			{
				return this.audioRepeatTimes;
			}
		}
		public int AudioRepeatSecondsInterval
		{
			get
			{
				return this.audioRepeatSecondsInterval;
			}
		}
		/// <summary>
		/// All page jump fields are zero or empty when their columns are DBNull. The environment ID
		/// comes from ID_Environment_PageJump.
		/// </summary>
		private int pageJumpMaskingTimeSeconds;
		private int pageJumpID;
		private int pageJumpEnvironmentID;
		private string pageJumpName = "";
		public int PageJumpID
		{
			get
			{
				return this.pageJumpID;
			}
		}
		public int PageJumpEnvironmentID
		{
			get
			{
				return this.pageJumpEnvironmentID;
			}
		}
		public int PageJumpMaskingTimeSeconds
		{
			get
			{
				return this.pageJumpMaskingTimeSeconds;
			}
		}
		public string PageJumpName
		{
			get
			{
				return this.pageJumpName;
			}
		}
		private int mailMaskingTimeSeconds;
		/// <summary>
		/// Receivers are kept as the single string read from MailReceivers, without splitting or
		/// validation here.
		/// </summary>
		private string mailReceivers = "";
		private string mailCustomTitle = "";
		private string mailCustomText = "";
		private string mailCustomTitle_False = "";
		private string mailCustomText_False = "";
		public int MailMaskingTimeSeconds
		{
			get
			{
				return this.mailMaskingTimeSeconds;
			}
		}
		public string MailReceivers
		{
			get
			{
				return this.mailReceivers;
			}
		}
		public string MailCustomTitle
		{
			get
			{
				return this.mailCustomTitle;
			}
		}
		public string MailCustomText
		{
			get
			{
				return this.mailCustomText;
			}
		}
		public string MailCustomTitle_False
		{
			get
			{
				return this.mailCustomTitle_False;
			}
		}
		public string MailCustomText_False
		{
			get
			{
				return this.mailCustomText_False;
			}
		}
		private int smsMaskingTimeSeconds;
		/// <summary>
		/// SMS carries a receiver list and texts but no title, unlike popup, balloon and mail.
		/// </summary>
		private string smsReceivers = "";
		private string smsCustomText = "";
		private string smsCustomText_False = "";
		public int SMSMaskingTimeSeconds
		{
			get
			{
				return this.smsMaskingTimeSeconds;
			}
		}
		public string SMSReceivers
		{
			get
			{
				return this.smsReceivers;
			}
		}
		public string SMSCustomText
		{
			get
			{
				return this.smsCustomText;
			}
		}
		public string SMSCustomText_False
		{
			get
			{
				return this.smsCustomText_False;
			}
		}
		/// <summary>
		/// The report channel has no _False texts, and reportID comes from the ID_Report column.
		/// </summary>
		private int reportID;
		private int reportMaskingTimeSeconds;
		private string reportReceivers = "";
		private string reportCustomTitle = "";
		private string reportCustomText = "";
		public int ReportMaskingTimeSeconds
		{
			get
			{
				return this.reportMaskingTimeSeconds;
			}
		}
		public int ReportID
		{
			get
			{
				return this.reportID;
			}
		}
		public string ReportReceivers
		{
			get
			{
				return this.reportReceivers;
			}
		}
		public string ReportCustomTitle
		{
			get
			{
				return this.reportCustomTitle;
			}
		}
		public string ReportCustomText
		{
			get
			{
				return this.reportCustomText;
			}
		}
		/// <summary>
		/// Runs BIGNotificationSimple's parameterless constructor and keeps every initializer. That
		/// gives popup on and closable, balloon timeout 3, icon 1 and audio interval 5, with other
		/// numbers zero, strings empty and audio null.
		/// </summary>
		public BIGNotification()
		{
		}
		/// <summary>
		/// base(ref Reader) runs before any line here, so the base columns are read from the row
		/// first. The reader must already be on a row, and every listed column must exist, or the
		/// indexer throws IndexOutOfRangeException.
		/// </summary>
		public BIGNotification(ref SqlDataReader Reader) : base(ref Reader)
		{
			if (!Reader["WithPopup"].Equals(DBNull.Value))
			{
				// Boolean columns are converted from their string form by
				// Conversion.GetBoolFromObjectValue.
				this.withPopup = Conversion.GetBoolFromObjectValue(Reader["WithPopup"].ToString());
			}
			if (!Reader["PopupMaskingTime"].Equals(DBNull.Value))
			{
				this.popupMaskingTimeSeconds = Convert.ToInt32(Reader["PopupMaskingTime"]);
			}
			if (!Reader["AllowPopupClosure"].Equals(DBNull.Value))
			{
				this.allowPopupClosure = Conversion.GetBoolFromObjectValue(Reader["AllowPopupClosure"].ToString());
			}
			if (!Reader["PopupCustomTitle"].Equals(DBNull.Value))
			{
				// Text columns go through Convert.ToString and then Conversion.SQLToStr before
				// being stored.
				this.popupCustomTitle = Conversion.SQLToStr(Convert.ToString(Reader["PopupCustomTitle"]));
			}
			if (!Reader["PopupCustomText"].Equals(DBNull.Value))
			{
				this.popupCustomText = Conversion.SQLToStr(Convert.ToString(Reader["PopupCustomText"]));
			}
			if (!Reader["PopupCustomTitle_False"].Equals(DBNull.Value))
			{
				this.popupCustomTitle_False = Conversion.SQLToStr(Convert.ToString(Reader["PopupCustomTitle_False"]));
			}
			if (!Reader["PopupCustomText_False"].Equals(DBNull.Value))
			{
				this.popupCustomText_False = Conversion.SQLToStr(Convert.ToString(Reader["PopupCustomText_False"]));
			}
			if (!Reader["BalloonMaskingTime"].Equals(DBNull.Value))
			{
				this.balloonMaskingTimeSeconds = Convert.ToInt32(Reader["BalloonMaskingTime"]);
			}
			if (!Reader["BalloonTimeout"].Equals(DBNull.Value))
			{
				// Replaces the default of 3 only when BalloonTimeout is not null. Convert.ToInt32
				// throws OverflowException for values outside the int range.
				this.balloonSecondsTimeout = Convert.ToInt32(Reader["BalloonTimeout"]);
			}
			if (!Reader["BalloonIcon"].Equals(DBNull.Value))
			{
				this.balloonIcon = Convert.ToInt32(Reader["BalloonIcon"]);
			}
			if (!Reader["BalloonCustomTitle"].Equals(DBNull.Value))
			{
				this.balloonCustomTitle = Conversion.SQLToStr(Convert.ToString(Reader["BalloonCustomTitle"]));
			}
			if (!Reader["BalloonCustomText"].Equals(DBNull.Value))
			{
				this.balloonCustomText = Conversion.SQLToStr(Convert.ToString(Reader["BalloonCustomText"]));
			}
			if (!Reader["BalloonCustomTitle_False"].Equals(DBNull.Value))
			{
				this.balloonCustomTitle_False = Conversion.SQLToStr(Convert.ToString(Reader["BalloonCustomTitle_False"]));
			}
			if (!Reader["BalloonCustomText_False"].Equals(DBNull.Value))
			{
				this.balloonCustomText_False = Conversion.SQLToStr(Convert.ToString(Reader["BalloonCustomText_False"]));
			}
			if (!Reader["AudioMaskingTime"].Equals(DBNull.Value))
			{
				this.audioMaskingTimeSeconds = Convert.ToInt32(Reader["AudioMaskingTime"]);
			}
			if (!Reader["AudioFileName"].Equals(DBNull.Value))
			{
				this.audioFileName = Conversion.SQLToStr(Reader["AudioFileName"].ToString());
			}
			if (!Reader["AudioFile"].Equals(DBNull.Value))
			{
				// A direct cast: AudioFile must hold binary data, or it throws
				// InvalidCastException.
				this.audioByteArray = (byte[])Reader["AudioFile"];
			}
			if (!Reader["AudioRepeatUntilSolution"].Equals(DBNull.Value))
			{
				this.audioRepeatUntilSolution = Conversion.GetBoolFromObjectValue(Reader["AudioRepeatUntilSolution"].ToString());
			}
			if (!Reader["AudioRepeatTimes"].Equals(DBNull.Value))
			{
				this.audioRepeatTimes = Convert.ToInt32(Reader["AudioRepeatTimes"]);
			}
			if (!Reader["AudioRepeatInterval"].Equals(DBNull.Value))
			{
				// The AudioRepeatInterval column overrides the default of 5 only when it is not
				// null.
				this.audioRepeatSecondsInterval = Convert.ToInt32(Reader["AudioRepeatInterval"]);
			}
			if (!Reader["PageJumpMaskingTime"].Equals(DBNull.Value))
			{
				this.pageJumpMaskingTimeSeconds = Convert.ToInt32(Reader["PageJumpMaskingTime"]);
			}
			if (!Reader["PageJumpName"].Equals(DBNull.Value))
			{
				this.pageJumpName = Conversion.SQLToStr(Reader["PageJumpName"].ToString());
			}
			if (!Reader["PageJumpID"].Equals(DBNull.Value))
			{
				this.pageJumpID = Convert.ToInt32(Reader["PageJumpID"]);
			}
			// The column name differs from the PageJump* pattern: the environment ID comes from
			// ID_Environment_PageJump.
			if (!Reader["ID_Environment_PageJump"].Equals(DBNull.Value))
			{
				this.pageJumpEnvironmentID = Convert.ToInt32(Reader["ID_Environment_PageJump"]);
			}
			if (!Reader["MailMaskingTime"].Equals(DBNull.Value))
			{
				this.mailMaskingTimeSeconds = Convert.ToInt32(Reader["MailMaskingTime"]);
			}
			if (!Reader["MailReceivers"].Equals(DBNull.Value))
			{
				this.mailReceivers = Conversion.SQLToStr(Convert.ToString(Reader["MailReceivers"]));
			}
			if (!Reader["MailCustomTitle"].Equals(DBNull.Value))
			{
				this.mailCustomTitle = Conversion.SQLToStr(Convert.ToString(Reader["MailCustomTitle"]));
			}
			if (!Reader["MailCustomText"].Equals(DBNull.Value))
			{
				this.mailCustomText = Conversion.SQLToStr(Convert.ToString(Reader["MailCustomText"]));
			}
			if (!Reader["MailCustomTitle_False"].Equals(DBNull.Value))
			{
				this.mailCustomTitle_False = Conversion.SQLToStr(Convert.ToString(Reader["MailCustomTitle_False"]));
			}
			if (!Reader["MailCustomText_False"].Equals(DBNull.Value))
			{
				this.mailCustomText_False = Conversion.SQLToStr(Convert.ToString(Reader["MailCustomText_False"]));
			}
			if (!Reader["SMSMaskingTime"].Equals(DBNull.Value))
			{
				this.smsMaskingTimeSeconds = Convert.ToInt32(Reader["SMSMaskingTime"]);
			}
			if (!Reader["SMSReceivers"].Equals(DBNull.Value))
			{
				this.smsReceivers = Conversion.SQLToStr(Convert.ToString(Reader["SMSReceivers"]));
			}
			if (!Reader["SMSCustomText"].Equals(DBNull.Value))
			{
				this.smsCustomText = Conversion.SQLToStr(Convert.ToString(Reader["SMSCustomText"]));
			}
			if (!Reader["SMSCustomText_False"].Equals(DBNull.Value))
			{
				this.smsCustomText_False = Conversion.SQLToStr(Convert.ToString(Reader["SMSCustomText_False"]));
			}
			// ID_Report follows the ID_ prefix pattern rather than Report*, unlike the other
			// report columns.
			if (!Reader["ID_Report"].Equals(DBNull.Value))
			{
				this.reportID = Convert.ToInt32(Reader["ID_Report"]);
			}
			if (!Reader["ReportMaskingTime"].Equals(DBNull.Value))
			{
				this.reportMaskingTimeSeconds = Convert.ToInt32(Reader["ReportMaskingTime"]);
			}
			if (!Reader["ReportReceivers"].Equals(DBNull.Value))
			{
				this.reportReceivers = Conversion.SQLToStr(Convert.ToString(Reader["ReportReceivers"]));
			}
			if (!Reader["ReportCustomTitle"].Equals(DBNull.Value))
			{
				this.reportCustomTitle = Conversion.SQLToStr(Convert.ToString(Reader["ReportCustomTitle"]));
			}
			if (!Reader["ReportCustomText"].Equals(DBNull.Value))
			{
				this.reportCustomText = Conversion.SQLToStr(Convert.ToString(Reader["ReportCustomText"]));
			}
		}
	}
}
