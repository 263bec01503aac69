/*
 * Declares a notification definition that can fire through ten channels: popup, balloon, audio,
 * page jump, mail, Telegram, SMS, report, push and SIP. Each channel has a With flag and a masking
 * time, and most have a custom title or text, many with a _False twin. Four blocks of string
 * properties then record the associated users, time slots, calendars and user groups, one property
 * for each channel. Every member is a settable property apart from the save and delete methods.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGNotificationDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		string Name { get; set; }
		string Description { get; set; }
		/// <summary>
		/// UseDefaultText sits beside the many Custom title and text properties, and the interface
		/// does not say which one applies when both are set.
		/// </summary>
		bool UseDefaultText { get; set; }
		bool WithPopup { get; set; }
		/// <summary>
		/// Each channel has its own int masking time, so each can be masked for a different span;
		/// most of these names state seconds.
		/// </summary>
		int PopupMaskingTimeSeconds { get; set; }
		bool AllowPopupClosure { get; set; }
		string PopupCustomTitle { get; set; }
		string PopupCustomText { get; set; }
		/// <summary>
		/// The _False properties give each channel a second title or text, separate from the plain
		/// ones; the report channel has no _False pair.
		/// </summary>
		string PopupCustomTitle_False { get; set; }
		string PopupCustomText_False { get; set; }
		bool WithBalloon { get; set; }
		int BalloonMaskingTimeSeconds { get; set; }
		int BalloonSecondsTimeout { get; set; }
		BalloonIcon BalloonIcon { get; set; }
		BalloonKind BalloonKind { get; set; }
		string BalloonCustomTitle { get; set; }
		string BalloonCustomText { get; set; }
		string BalloonCustomTitle_False { get; set; }
		string BalloonCustomText_False { get; set; }
		bool WithAudio { get; set; }
		int AudioMaskingTimeSeconds { get; set; }
		/// <summary>
		/// AudioRepeatUntilSolution, AudioRepeatTimes and AudioRepeatSecondsInterval are
		/// independent settings, and the interface does not say which applies when the until flag
		/// and a count are both set.
		/// </summary>
		int AudioID { get; set; }
		bool AudioRepeatUntilSolution { get; set; }
		int AudioRepeatTimes { get; set; }
		int AudioRepeatSecondsInterval { get; set; }
		bool WithPageJump { get; set; }
		/// <summary>
		/// A page jump needs two plain int IDs: the page and its environment.
		/// </summary>
		int PageJumpID { get; set; }
		int PageJumpEnvironmentID { get; set; }
		int PageJumpMaskingTimeSeconds { get; set; }
		bool WithMail { get; set; }
		int MailMaskingTimeSeconds { get; set; }
		string MailReceivers { get; set; }
		string MailCustomTitle { get; set; }
		string MailCustomText { get; set; }
		int MailReportHTMLID { get; set; }
		string MailCustomTitle_False { get; set; }
		string MailCustomText_False { get; set; }
		bool WithTelegram { get; set; }
		/// <summary>
		/// TelegramMaskingTime and PushMaskingTime have no Seconds suffix, and the interface does
		/// not state their unit.
		/// </summary>
		int TelegramMaskingTime { get; set; }
		string TelegramReceivers { get; set; }
		string TelegramCustomText { get; set; }
		string TelegramCustomText_False { get; set; }
		/// <summary>
		/// Telegram, SMS and SIP each identify their gateway with a GUID string rather than an int
		/// ID.
		/// </summary>
		string TelegramGUIDGateway { get; set; }
		bool WithSMS { get; set; }
		int SMSMaskingTimeSeconds { get; set; }
		string SMSReceivers { get; set; }
		string SMSCustomText { get; set; }
		string SMSCustomText_False { get; set; }
		string SMSGUIDGSMGateway { get; set; }
		/// <summary>
		/// GSMMakeCall is declared with the SMS settings, next to SMSGUIDGSMGateway.
		/// </summary>
		bool GSMMakeCall { get; set; }
		bool WithReport { get; set; }
		int ReportID { get; set; }
		int ReportMaskingTimeSeconds { get; set; }
		string ReportReceivers { get; set; }
		string ReportCustomTitle { get; set; }
		string ReportCustomText { get; set; }
		bool WithPush { get; set; }
		int PushMaskingTime { get; set; }
		string PushCustomTitle { get; set; }
		string PushCustomText { get; set; }
		string PushCustomTitle_False { get; set; }
		string PushCustomText_False { get; set; }
		/// <summary>
		/// SystemDefined, Tag and Language are plain settable properties, and nothing in the
		/// interface blocks edits or deletes based on SystemDefined.
		/// </summary>
		bool SystemDefined { get; set; }
		string Tag { get; set; }
		string Language { get; set; }

		/// <summary>
		/// Each block from here on holds one string per channel, ten to a block, covering popup,
		/// balloon, mail, audio, page jump, report, SIP, SMS, Telegram and push; the interface does
		/// not fix the format of these strings.
		/// </summary>
		string AssociatedUsers_popup { get; set; }
		string AssociatedUsers_balloon { get; set; }
		string AssociatedUsers_mail { get; set; }
		string AssociatedUsers_audio { get; set; }
		string AssociatedUsers_pagejump { get; set; }
		string AssociatedUsers_report { get; set; }
		string AssociatedUsers_SIP { get; set; }
		string AssociatedUsers_SMS { get; set; }
		string AssociatedUsers_Telegram { get; set; }
		string AssociatedUsers_Push { get; set; }

		string AssociatedTimeSlots_popup { get; set; }
		string AssociatedTimeSlots_balloon { get; set; }
		string AssociatedTimeSlots_mail { get; set; }
		string AssociatedTimeSlots_audio { get; set; }
		string AssociatedTimeSlots_pagejump { get; set; }
		string AssociatedTimeSlots_report { get; set; }
		string AssociatedTimeSlots_SIP { get; set; }
		string AssociatedTimeSlots_SMS { get; set; }
		string AssociatedTimeSlots_Telegram { get; set; }
		string AssociatedTimeSlots_Push { get; set; }

		/// <summary>
		/// This block lists Telegram second rather than ninth; member order in an interface has no
		/// effect, so the difference is only in reading order.
		/// </summary>
		string AssociatedCalendars_popup { get; set; }
		string AssociatedCalendars_Telegram { get; set; }
		string AssociatedCalendars_balloon { get; set; }
		string AssociatedCalendars_mail { get; set; }
		string AssociatedCalendars_audio { get; set; }
		string AssociatedCalendars_pagejump { get; set; }
		string AssociatedCalendars_report { get; set; }
		string AssociatedCalendars_SIP { get; set; }
		string AssociatedCalendars_SMS { get; set; }
		string AssociatedCalendars_Push { get; set; }

		string AssociatedUserGroups_popup { get; set; }
		string AssociatedUserGroups_balloon { get; set; }
		string AssociatedUserGroups_mail { get; set; }
		string AssociatedUserGroups_audio { get; set; }
		string AssociatedUserGroups_pagejump { get; set; }
		string AssociatedUserGroups_report { get; set; }
		string AssociatedUserGroups_SIP { get; set; }
		string AssociatedUserGroups_SMS { get; set; }
		string AssociatedUserGroups_Telegram { get; set; }
		string AssociatedUserGroups_Push { get; set; }
		//SIP
		bool WithSIP { get; set; }
		string SIPReceivers { get; set; }
		int SIPMaskingTimeSeconds { get; set; }
		int SIPSenderID { get; set; }
		string SIPGUIDGateway { get; set; }
	}
}
