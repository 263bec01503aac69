/*
 * Loads the daily history export settings from the SETTINGS table and starts or stops the timer
 * that drives the export. The method first stops any running timer and removes old export files.
 * It then reads the category flags and the delivery options, email, FTP and disk, each falling
 * back to the default passed in the call. Daily history stays on only if at least one category and
 * at least one delivery option are enabled. When it stays on, a one-second timer is reused or
 * created and started; otherwise the timer is discarded.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Mail;
using System.Net.Mime;
using BIG.Static;

namespace BIG.Calrara.Managers
{
	public partial class DalsaLix
	{
		public void LoadExportDailyHistoryParameters()
		{
			// If any read throws, the exception is only logged, and the timer stopped below stays
			// stopped until a later call succeeds.
			try
			{
				// Daily history
				if (timerDailyHistory != null) { timerDailyHistory.Stop(); }

				// The retention period is read and used for cleanup even when daily history ends
				// up disabled. With no stored value it defaults to 120 days.
				dailyHistory_SaveOnDisk_RemoveFileDaysOlder = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_SaveOnDisk_RemoveFileDaysOlder", "VALUE", 120, true);
				DeleteOldExportFile();

				dailyHistory = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory", "VALUE", false, true);
				// When the master flag is off, the category, destination and path fields are not
				// reread and keep whatever values an earlier call loaded.
				if (dailyHistory)
				{
					dailyHistory_Login = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_Login", "VALUE", false, true);
					dailyHistory_Value = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_Value", "VALUE", false, true);
					dailyHistory_Reservation = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_Reservation", "VALUE", false, true);
					dailyHistory_Command = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_Command", "VALUE", false, true);
					dailyHistory_Alarm = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_Alarm", "VALUE", false, true);
					dailyHistory_Access = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_Access", "VALUE", false, true);
					dailyHistory_Presence = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_Presence", "VALUE", false, true);
					dailyHistory_BlackBox = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_BlackBox", "VALUE", false, true);

					// The format and destinations matter only if some category is exported. With
					// every category off, the else branch turns daily history off.
					if (dailyHistory_Login || dailyHistory_Value || dailyHistory_Alarm || dailyHistory_Reservation || dailyHistory_Command || dailyHistory_Access || dailyHistory_Presence || dailyHistory_BlackBox)
					{
						dailyHistory_ExportFormat = (BIG.Static.Enum.ExportFormat)BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_ExportFormat", "VALUE", 0, true);

						dailyHistory_EMail = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_EMail", "VALUE", false, true);
						if (dailyHistory_EMail)
						{
							// Receivers, FTP details and the folder are read only when their own
							// option is on. Otherwise the earlier values remain.
							dailyHistory_EMail_Receivers = BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_EMail_Receivers", "VALUE", "", true);
						}

						dailyHistory_FTP = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_FTP", "VALUE", false, true);
						if (dailyHistory_FTP)
						{
							dailyHistory_FTP_Host = BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_FTP_Host", "VALUE", "", true);
							// Port 21 is the standard FTP control port, used when no value is
							// stored.
							dailyHistory_FTP_Port = BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_FTP_Port", "VALUE", 21, true);
							dailyHistory_FTP_Username = BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_FTP_Username", "VALUE", "", true);
							dailyHistory_FTP_Password = BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_FTP_Password", "VALUE", "", true);
						}

						dailyHistory_SaveOnDisk = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_SaveOnDisk", "VALUE", false, true);
						if (dailyHistory_SaveOnDisk)
						{
							// With no stored folder, the default "." is a path relative to the
							// process working directory.
							dailyHistory_SaveOnDisk_Path = BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_SaveOnDisk_Folder", "VALUE", ".", true);
						}

						// A daily history with categories but nowhere to send them is treated as
						// disabled.
						if (!dailyHistory_EMail && !dailyHistory_FTP && !dailyHistory_SaveOnDisk)
						{
							dailyHistory = false;
						}
					}
					else
					{
						dailyHistory = false;
					}
				}

				if (dailyHistory)
				{
					// An existing timer is reused, so the Elapsed handler is attached only once
					// and a reload does not add duplicate handlers.
					if (timerDailyHistory == null)
					{
						timerDailyHistory = new System.Timers.Timer();
						// The interval is in milliseconds, so the handler runs about once per
						// second. The handler itself decides when an export is due.
						timerDailyHistory.Interval = 1000;
						timerDailyHistory.Elapsed += TimerDailyHistory_Elapsed;
					}
					timerDailyHistory.Start();
				}
				else
				{
					if (timerDailyHistory != null) { timerDailyHistory.Stop(); }
					// Setting the field to null means a later enabling call builds a fresh timer
					// and attaches the handler again.
					timerDailyHistory = null;
				}
			}
			catch (Exception ex)
			{
				// The number 99 and the method name are passed to the logger together with the
				// exception message, and the stack trace is not passed.
				bigLogger.Log(99, this.GetType().Name, "LoadExportDailyHistoryParameters", ex.Message);
			}
		}
	}
}
