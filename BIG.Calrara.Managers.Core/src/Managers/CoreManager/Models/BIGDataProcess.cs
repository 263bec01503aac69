/*
 * Runs one scheduled aggregation job over logged device telegrams, or over another process's
 * stored results, and writes one result per period into LOG_DATA_PROCESSED. A System.Timers.Timer
 * drives OnDataProcessTimerElapsed, which finds the period end with AddDateTime, computes the
 * value through CalculateBIGDataProcessInPeriod, stores it and advances LastProcessedTimeStamp.
 * HandleFinallyCalculationTimerElapsed then either publishes the value through bigSrv3.Refresh or
 * buffers it into LOG_TELEGRAMS when catching up, and re-arms the timer. Between ticks,
 * OnAddressChanged writes a provisional TEMP row for the still-open period. Both paths share the
 * connection and LastProcessedTimeStamp, and they lock on the timer object, so CreateTimer must
 * run before either of them.
 */
using System;
using BIG.Static;
using BIG.Logger;
using BIGServer3;
using System.Data.SqlClient;
using System.Timers;

namespace BIG.Calrara.Managers.CoreManager.Models
{
	public delegate void DataProcessInitialElaborationEndedEventHandler(int DataProcessID);
	public delegate void EndedCalculatingOldDataProcessEventHandler(int DataProcessID);

	/// <summary>
	/// Fields used here but not declared, such as connection, internalTimer, id,
	/// LastProcessedTimeStamp, Range and RangeUM, come from the BIGDataProcessDB base class.
	/// </summary>
	public class BIGDataProcess : Database.Classes.BIGDataProcessDB
	{
		public event DataProcessInitialElaborationEndedEventHandler DataProcessInitialElaborationEnded;
		/// <summary>
		/// Raised only by the CalculatingOldDataProcess setter, with this process's id, when a
		/// consumption-by-configuration process stops catching up.
		/// </summary>
		public event EndedCalculatingOldDataProcessEventHandler EndedCalculatingOldDataProcess;

		/// <summary>
		/// When true and the object is an address, queries also read rows from the table named in
		/// _archiveTableDB.
		/// </summary>
		private bool _useArchiveTable = false;
		/// <summary>
		/// The value is pasted verbatim into the SQL text as a table reference, so it must be a
		/// valid table name for the target database.
		/// </summary>
		private string _archiveTableDB = "";

		//Previsione dell'elaborazione successiva
		private DateTime _nextExecution = new DateTime();

		public bool UseArchiveTable
		{
			get
			{ return _useArchiveTable; }
			set
			{ _useArchiveTable = value; }
		}
		public string ArchiveTableDB
		{
			get
			{ return _archiveTableDB; }
			set
			{ _archiveTableDB = value; }
		}

		/// <summary>
		/// Holds the end of the next period to elaborate and is updated only by the timer path;
		/// until the first tick it is DateTime.MinValue.
		/// </summary>
		public DateTime NextExution
		{
			get { return _nextExecution; }
		}

		/// <summary>
		/// The event fires only on a true-to-false transition and only for
		/// ProcessConsumingDependingOnConfiguration processes. Setting false twice in a row fires
		/// once, and Start writes the backing field directly, so no event is raised there.
		/// </summary>
		public bool CalculatingOldDataProcess
		{
			set
			{
				bool OldValue = calculatingOldDataProcess;
				calculatingOldDataProcess = value;
				if (!calculatingOldDataProcess && Kind == Static.Enum.DataProcessKind.ProcessConsumingDependingOnConfiguration)
				{
					if (calculatingOldDataProcess != OldValue)
					{
						if (EndedCalculatingOldDataProcess != null)
							this.EndedCalculatingOldDataProcess(id);
					}
				}
			}
			get { return calculatingOldDataProcess; }
		}

		/// <summary>
		/// This call does nothing if a timer already exists. The new timer starts disabled, and it
		/// also becomes the lock object that serialises the timer handler and OnAddressChanged.
		/// Locking on a null object throws, so this must run before either of them.
		/// </summary>
		public void CreateTimer(int FirstTimerInterval)
		{
			if (internalTimer == null)
			{
				internalTimer = new System.Timers.Timer();
				internalTimer.Enabled = false;
				internalTimer.Interval = FirstTimerInterval;
				internalTimer.Elapsed += new ElapsedEventHandler(OnDataProcessTimerElapsed);

				lockCalculateDataProcess = internalTimer;
			}
		}

		/// <summary>
		/// Starts the timer with whatever interval it has. It marks the process as catching up when
		/// the period after LastProcessedTimeStamp has already ended. For example, with a last
		/// timestamp of 10:00, a 15-minute range and a current time of 10:40, the end of 10:15 is
		/// in the past, so the flag is true.
		/// </summary>
		public void Start()
		{
			stopping = false;
			if (internalTimer != null)
				internalTimer.Start();

			calculatingOldDataProcess = AddDateTime(LastProcessedTimeStamp) < DateTime.Now;
		}

		/// <summary>
		/// Setting stopping keeps the final step of HandleFinallyCalculationTimerElapsed from
		/// re-enabling the timer. A tick that is already running still completes its elaboration.
		/// </summary>
		public void Stop()
		{
			stopping = true;
			if (internalTimer != null)
			{
				internalTimer.Stop();
				bigLogger.Log(1, this.GetType().Name, "Stop", string.Format("Stopping data process elaboration {0} (ID={1})", Name, ID));                
			}
		}

		/// <summary>
		/// Returns the end of the period that begins at Start, chosen by the integer value of
		/// RangeUM. Any value not listed returns DateTime.MaxValue, so such a period never falls
		/// due.
		/// </summary>
		private DateTime AddDateTime(DateTime Start)
		{
			DateTime End = DateTime.MaxValue;

			switch ((int)RangeUM)
			{
				// The end is the configured time of day, with seconds dropped, on the same day if
				// that time is later than Start, otherwise on the next day. With Time at 06:30, a
				// start of 05:00 gives 06:30 today, and a start of 06:30 or 07:00 gives 06:30
				// tomorrow.
				case -1: //Values are taken at specific time every day
					End = Time.TimeOfDay.TotalMilliseconds > Start.TimeOfDay.TotalMilliseconds ?
						new DateTime(Start.Year, Start.Month, Start.Day, Time.Hour, Time.Minute, 0) :
						new DateTime(Start.AddDays(1).Year, Start.AddDays(1).Month, Start.AddDays(1).Day, Time.Hour, Time.Minute, 0);
					break;
				case 2: //Days
					End = Start.AddDays(Range);
					break;
				case 1: //Hours
					End = Start.AddHours(Range);
					break;
				case 0: //Minutes
					End = Start.AddMinutes(Range);
					break;
				case 4: //Months
					End = Start.AddMonths(Range);
					break;
				case 3: //Weeks
					// A Sunday start is first moved to Monday. With Range 1, a start of Sunday
					// 00:00 therefore ends eight days later, on the following Monday at 00:00.
					if (Start.DayOfWeek == DayOfWeek.Sunday)
						Start = Start.AddDays(1);
					End = Start.AddDays(Range * 7);
					break;
				case 5: //Years
					End = Start.AddYears(Range);
					break;
			}

			return End;
		}

		/// <summary>
		/// Builds one SQL statement that returns a single scalar for the period and runs it. A
		/// numeric result is rounded to 5 decimals and written with a dot, and the method returns
		/// an empty string when there is no value. Exceptions propagate to the caller.
		/// </summary>
		private string CalculateBIGDataProcessInPeriod(DateTime startDate, DateTime endDate)
		{
			string CalculatedValue = "";
			SqlCommand sqlComm = new SqlCommand();
			sqlComm.CommandTimeout = 1800;

			bigLogger.Log(1, this.GetType().Name, "CalculateBIGDataProcessInPeriod", $"dataprocess { Name} start calculating in [{startDate.ToString()}, {endDate.ToString()}]");
			try
			{
				// These defaults read an address's telegrams from LOG_TELEGRAMS, filtered by
				// instance GUID and address, with STATE converted to float.
				string SourceDrom = "LOG_TELEGRAMS";
				string DataSelect = "CONVERT(FLOAT,[STATE])";
				string NumericCheck = "[STATE]";
				string DateTimeField = "LOG_DATETIME";
				string EndDateTimeField = "LOG_DATETIME";
				string incidenza = $"INSTANCEGUID='{Conversion.StrToSQL(InstanceGUID)}' AND ADDRESS='{Conversion.StrToSQL(Address)}'";
				string orderByField = "LOG_DATETIME";
				string tnext_tprev = "MAX(CONVERT(FLOAT, TNEXT.[STATE])) - MAX(CONVERT(FLOAT, ISNULL(tPREV.[STATE],tFIRST.[STATE])))";

				// For this kind, the source is the stored results of the process with ID_Object.
				// Commas are replaced by dots before conversion, so a stored "1,5" is read as 1.5.
				if (ObjectKind == Static.Enum.DataProcessObjectKind.DataProcesses)
				{
					SourceDrom = "LOG_DATA_PROCESSED";
					DataSelect = "CONVERT(FLOAT,REPLACE([VALUE],',','.'))";
					NumericCheck = "REPLACE([VALUE],',','.')";
					DateTimeField = "StartProcess";
					EndDateTimeField = "EndProcess";
					incidenza = $"ID_DataProcess={ID_Object.ToString()}";
					orderByField = "ID";
					tnext_tprev = "MAX(CONVERT(FLOAT,REPLACE(tPrev.[VALUE],',','.'))) - MAX(CONVERT(FLOAT,REPLACE(tNext.[VALUE],',','.')))";
				}

				// MEWMAXMIN yields the spread of the values, so readings of 10, 12 and 17 give 7.
				// FIRST, LAST and DELTA select a single value instead of aggregating.
				string DataAggreggation = "";
				switch (ProcessFunction)
				{
					case Static.Enum.DataProcess_Function.AVG:
						DataAggreggation = "AVG(" + DataSelect + ")";
						break;
					case Static.Enum.DataProcess_Function.MAX:
						DataAggreggation = "MAX(" + DataSelect + ")";
						break;
					case Static.Enum.DataProcess_Function.MIN:
						DataAggreggation = "MIN(" + DataSelect + ")";
						break;
					case Static.Enum.DataProcess_Function.SUM:
						DataAggreggation = "SUM(" + DataSelect + ")";
						break;
					case Static.Enum.DataProcess_Function.MEWMAXMIN:
						DataAggreggation = "(MAX(" + DataSelect + ") - MIN(" + DataSelect + "))";
						break;
					case Static.Enum.DataProcess_Function.FIRST:
						// FIRST, LAST and DELTA pick a single row; FIRST adds an ascending
						// order and LAST a descending order.
						DataAggreggation = "TOP 1 " + DataSelect;
						break;
					case Static.Enum.DataProcess_Function.LAST:
						DataAggreggation = "TOP 1 " + DataSelect;
						break;
					case Static.Enum.DataProcess_Function.DELTA:
						DataAggreggation = "TOP 1 " + DataSelect;
						break;
				}

				sqlComm.Connection = connection;
				sqlComm.CommandTimeout = 60;
				sqlComm.CommandType = System.Data.CommandType.Text;
				if (connection.State != System.Data.ConnectionState.Open)
					connection.Open();

				string command = "-";

				if ((_useArchiveTable) && (ObjectKind == Static.Enum.DataProcessObjectKind.Address))
				{
					if (this.ProcessFunction != Static.Enum.DataProcess_Function.DELTA)
					{
						// UNION merges live and archived rows and drops duplicate (STATE, order
						// field) pairs, so a reading present in both tables counts once in the
						// aggregate.
						command = $@"SELECT " + DataAggreggation + $@" AS FloatState FROM " +
						$@" (SELECT STATE, " + orderByField + $@" FROM [{SourceDrom}] WHERE ISNUMERIC(" + NumericCheck + $@")=1 AND " + incidenza + $@" AND [" + DateTimeField + $@"]" +
						$@">=" + Conversion.DateTimeToSQL(startDate) + $@" AND [" + EndDateTimeField + $@"]<" + Conversion.DateTimeToSQL(endDate) + $@" UNION" +
						$@" SELECT STATE, " + orderByField + $@" FROM " + this._archiveTableDB + $@" WHERE ISNUMERIC(" + NumericCheck + $@")=1" +
						$@" AND " + incidenza + $@" AND [" + DateTimeField + $@"]" +
						$@">=" + Conversion.DateTimeToSQL(startDate) + $@" AND [" + EndDateTimeField + $@"]<" + Conversion.DateTimeToSQL(endDate) +
						$@") AS UNITEDLOGTELEGRAMS ";

						// The ORDER BY works together with the TOP 1 selection: LAST takes the
						// newest row and FIRST the oldest.
						if (ProcessFunction == Static.Enum.DataProcess_Function.LAST)
							command += " ORDER BY " + orderByField + " DESC";
						else if (ProcessFunction == Static.Enum.DataProcess_Function.FIRST)
							command += " ORDER BY " + orderByField + " ASC";
					}
					else
					{
						// The CTE holds the address's whole history from both tables. TNEXT is the
						// latest reading at or before endDate, TPREV is the latest at or before
						// startDate, and TFIRST is the earliest at or after startDate, used only
						// when TPREV is missing. For example, a counter at 100 before the start
						// and 130 at the end gives 30. If nothing precedes the start but the first
						// reading after it is 105, the result is 25.
						command =
						$@" WITH UnitedLogTelegrams (ADDRESS, STATE, " + DateTimeField + @")  
                                        AS                                          
                                        (  
                                            SELECT ADDRESS, STATE, " + DateTimeField + $@" FROM 
	                                         " + SourceDrom + $@" WHERE " + incidenza + $@" 	 
	                                         UNION
	                                         SELECT ADDRESS, " + DataSelect + $@", " + DateTimeField + $@" FROM 
	                                         " + _archiveTableDB + $@" WHERE " + incidenza + @"
                                        )  
                                  SELECT ABS(" + tnext_tprev + $@") 
                                  FROM (SELECT TOP 1 " + DataSelect + $@" AS STATE, MAX(" + DateTimeField + $@") AS LOG_DATETIME, [ADDRESS] FROM UnitedLogTelegrams WHERE 
                                  LOG_DATETIME <= " + Conversion.DateTimeToSQL(endDate) + $@" GROUP BY STATE, [ADDRESS]  order by " + DateTimeField + $@" desc) AS TNEXT 
                                  LEFT JOIN (SELECT TOP 1  " + DataSelect + $@" AS STATE, MAX(" + DateTimeField + $@") AS LOG_dATETIME, [ADDRESS] FROM UnitedLogTelegrams WHERE 
                                  LOG_DATETIME<=" + Conversion.DateTimeToSQL(startDate) + $@" GROUP BY STATE,[ADDRESS]  order by " + DateTimeField + $@" desc) AS TPREV ON TNEXT.ADDRESS = TPREV.ADDRESS 
                                  LEFT JOIN (SELECT TOP 1  " + DataSelect + $@" AS STATE, MAX(" + DateTimeField + $@") AS LOG_dATETIME, [ADDRESS] FROM UnitedLogTelegrams WHERE 
                                  LOG_DATETIME>=" + Conversion.DateTimeToSQL(startDate) + $@" GROUP BY STATE,[ADDRESS]  order by " + DateTimeField + $@" asc) AS TFIRST ON TNEXT.ADDRESS = TFIRST.ADDRESS ";                        
                    }
				}
				else
				{
					if (this.ProcessFunction != Static.Enum.DataProcess_Function.DELTA)
					{
						command = "SELECT " + DataAggreggation + " AS FloatState FROM "
							+ "[" + SourceDrom + "] WHERE ISNUMERIC(" + NumericCheck + ")=1 AND " + incidenza + " AND [" + DateTimeField + "]"
							+ ">=" + Conversion.DateTimeToSQL(startDate) + " AND [" + EndDateTimeField + "]<" + Conversion.DateTimeToSQL(endDate);

						if (ProcessFunction == Static.Enum.DataProcess_Function.LAST)
							command += " ORDER BY " + orderByField + " DESC";
						else if (ProcessFunction == Static.Enum.DataProcess_Function.FIRST)
							command += " ORDER BY " + orderByField + " ASC";
					}
					else
					{
						if (ObjectKind == Static.Enum.DataProcessObjectKind.Address)
						{
							// This uses the same TNEXT/TPREV/TFIRST delta as the archive variant,
							// but reads only LOG_TELEGRAMS.
							command = "SELECT ABS(" + tnext_tprev + ")  FROM " +
							"(SELECT TOP 1 STATE, MAX(LOG_DATETIME) AS LOG_DATETIME, [ADDRESS] FROM LOG_TELEGRAMS" +
							" WHERE" +
							"[INSTANCEGUID] = '" + Conversion.StrToSQL(InstanceGUID) + "' AND [ADDRESS] = '" + Conversion.StrToSQL(Address) + "'" +
							" " +
							" AND LOG_DATETIME <= " + Conversion.DateTimeToSQL(endDate) +
							" GROUP BY STATE, [ADDRESS]  order by LOG_DATETIME desc) AS TNEXT " +
							" LEFT JOIN (SELECT TOP 1 STATE, MAX(LOG_DATETIME) AS LOG_dATETIME, [ADDRESS] FROM LOG_TELEGRAMS WHERE " +
							"[INSTANCEGUID] = '" + Conversion.StrToSQL(InstanceGUID) + "' AND [ADDRESS] = '" + Conversion.StrToSQL(Address) + "'" +
							" " +
							" AND LOG_DATETIME<=" + Conversion.DateTimeToSQL(startDate) +
							" GROUP BY STATE,[ADDRESS]  order by LOG_DATETIME desc) AS TPREV ON TNEXT.ADDRESS = TPREV.ADDRESS " +
							" LEFT JOIN (SELECT TOP 1 STATE, MAX(LOG_DATETIME) AS LOG_dATETIME, [ADDRESS] FROM LOG_TELEGRAMS WHERE " +
							"[INSTANCEGUID] = '" + Conversion.StrToSQL(InstanceGUID) + "' AND [ADDRESS] = '" + Conversion.StrToSQL(Address) + "'" +
							" " +
							" AND LOG_DATETIME>=" + Conversion.DateTimeToSQL(startDate) +
							" GROUP BY STATE,[ADDRESS]  order by LOG_DATETIME asc) AS TFIRST ON TNEXT.ADDRESS = TFIRST.ADDRESS";
						}
						else if (ObjectKind == Static.Enum.DataProcessObjectKind.DataProcesses)
						{
							// Pairs rows of the source process that share this process's Range and
							// Range_UM: tPrev started at or before startDate, and tNext started
							// before endDate. It returns the absolute difference of their largest
							// values.
							command = "SELECT ABS(" + tnext_tprev + ") FROM [LOG_DATA_PROCESSED] tPrev LEFT OUTER JOIN [LOG_DATA_PROCESSED] tNext ON " +
							"tNext.[ID_DataProcess" +
							"]=tPrev.[ID_DataProcess" +
							"] AND tNext.[Range]=tPrev.[Range] AND tNext.[Range_UM]=tPrev.[Range_UM] AND " +
							"tNext.StartProcess<" + Conversion.DateTimeToSQL(endDate) +
							" WHERE tPrev.ID_DataProcess=" + ID_Object.ToString() +
							" AND tPrev.Range=" + Range.ToString() + " AND tPrev.Range_UM=" + ((int)RangeUM).ToString() +
							" AND tPrev.StartProcess<=" + Conversion.DateTimeToSQL(startDate) + ";";
						}
					}
				}
				// A SQL NULL comes back as DBNull, whose ToString is empty, so an aggregate over
				// no rows still yields an empty string. A numeric 12.3456789 becomes "12.34568".
				if (command != "")
				{
					bigLogger.Log(1, this.GetType().Name, "CalculateBIGDataProcessInPeriod",
						$"dataprocess (ID={id} from " + startDate.ToString() + " to " + endDate.ToString() + " with query -> " + command);
					sqlComm.CommandText = command;
					Double tempValue = 0;
					var temp = sqlComm.ExecuteScalar();
					if (temp != null)
					{
						if (Double.TryParse(temp.ToString(), out tempValue))
							CalculatedValue = Math.Round(tempValue, 5).ToString().Replace(",", ".");
						else
							CalculatedValue = temp.ToString().Replace(",", ".");
					}
					else
						CalculatedValue = "";
				}

				// When nothing was found and RepeatElaborationWithoutValue is false, the latest
				// non-empty result stored for this process is carried forward as this period's
				// value.
				if ((CalculatedValue == "") &&
					(!RepeatElaborationWithoutValue))
				{
					sqlComm.CommandText = "SELECT TOP 1 [Value] FROM [LOG_DATA_PROCESSED] WHERE [ID_DataProcess]=" + ID.ToString() + " AND ISNULL([Value],'')<>'' ORDER BY [StartProcess] DESC";
					var temp = sqlComm.ExecuteScalar();
					if (temp != null)
						CalculatedValue = temp.ToString();
				}

				bigLogger.Log(1, this.GetType().Name, "CalculateBIGDataProcessInPeriod",
					$"dataprocess (ID={id} from " + startDate.ToString() + " to " + endDate.ToString() + " value -> " + CalculatedValue);
			}
			catch (Exception)
			{
				//not manage it
				throw;
			}
			return CalculatedValue;
		}

		/// <summary>
		/// Throttles real-time updates. With a limit of 5 minutes and the last consideration at
		/// 10:00, a change at 10:04 is ignored and one at 10:05 is processed.
		/// </summary>
		private bool ConsiderRealTimeAddress()
		{
			return (DateTime.Now - lastAddressReceivedAndconsidered).TotalMinutes >= MinuteLimitRealTimeAddress;
		}

		/// <summary>
		/// Computes a provisional value for the open period, from LastProcessedTimeStamp to now,
		/// and stores it as a TEMP row. It is skipped while the process is catching up and runs
		/// under the shared lock, so it never overlaps a timer elaboration. Errors are logged at
		/// level 99 and swallowed.
		/// </summary>
		public void OnAddressChanged()
		{
			SqlCommand sqlComm = new SqlCommand();

			bigLogger.Log(1, this.GetType().Name, "OnAddressChanged", $"Dataprocess (ID={id}) OnAddressChanged started - Calculating  OLD data process {calculatingOldDataProcess} and consider real time value");
			try
			{
				if (connection.State != System.Data.ConnectionState.Open)
					connection.Open();

				if (calculatingOldDataProcess == false)
				{
					lock (lockCalculateDataProcess)
					{
						bool Consider = ConsiderRealTimeAddress();
						bigLogger.Log(1, this.GetType().Name, "OnAddressChanged", $"Dataprocess (ID={id}) OnAddressChanged consider real time value {Consider}");

						if (Consider)
						{
							string value = CalculateBIGDataProcessInPeriod(LastProcessedTimeStamp, DateTime.Now);
							// The throttle stamp is updated even when the value is empty, so the
							// wait restarts either way.
							lastAddressReceivedAndconsidered = DateTime.Now;

							if (value != "")
							{
								sqlComm.Connection = connection;
								sqlComm.CommandTimeout = 60;
								sqlComm.CommandType = System.Data.CommandType.Text;
								sqlComm.CommandText = "SELECT ISNULL(ID,0) FROM LOG_DATA_PROCESSED" +
								" WHERE TEMP = 1 AND ID_DataProcess = " + this.ID.ToString() +
								" AND StartProcess = " + Conversion.DateTimeToSQL(LastProcessedTimeStamp);
								// ExecuteScalar returns null when no TEMP row exists for this
								// period start, and Convert.ToInt32(null) gives 0, which selects
								// the insert branch.
								int id = System.Convert.ToInt32(sqlComm.ExecuteScalar());

								if (id > 0)
								{
									// Reusing the existing TEMP row keeps a single provisional row
									// per period start, with EndProcess extended to now.
									sqlComm.CommandText = "UPDATE LOG_DATA_PROCESSED SET [Value] = '" + Conversion.StrToSQL(value) + "'," +
									"    [StartProcess]=" + Conversion.DateTimeToSQL(LastProcessedTimeStamp) + ", [EndProcess]=" + Conversion.DateTimeToSQL(DateTime.Now) + ", TIMESTAMP=GETDATE()  " +
									" WHERE ID = " + id.ToString();
									sqlComm.ExecuteNonQuery();
								}
								else
								{
									// The row is flagged temp=1. For consumption-by-configuration
									// processes, the timer path deletes these rows before writing
									// the final result.
									sqlComm.CommandText = "INSERT INTO [LOG_DATA_PROCESSED] ([ID_DataProcess],[Name],[StartProcess],[EndProcess],[Value],[USERNAME],[TIMESTAMP],[Range],[Range_UM], [temp])" +
										" VALUES (" + ID.ToString() + ",'" + Conversion.StrToSQL(Name) + "'," +
										Conversion.DateTimeToSQL(LastProcessedTimeStamp) + "," + Conversion.DateTimeToSQL(DateTime.Now) + ",'" + Conversion.StrToSQL(value) + "'," +
										"'System', GETDATE()," + this.Range.ToString() + "," + ((int)RangeUM).ToString() + ", 1);";

									sqlComm.ExecuteNonQuery();
								}

								// The reserved variable receives "ID|timestamp|value", with the
								// timestamp being the start of the open period.
								long handle;
								//Refresh the reserved variable for the data processed
								bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DATA_PROCESSED", ID.ToString() + "|" + Static.BIG.GetTimeStampWelbeRiaFormat(LastProcessedTimeStamp, false) + "|" + value,
										  (int)0, "STRING", out handle, Priority.prLow);

								// Keeps only the first output-variable row logged after the period
								// start and deletes the later ones, so repeated provisional
								// refreshes do not pile up. If no such row exists, the subquery is
								// NULL and nothing is deleted.
								if (OutputVariable != "")
								{
									//Remove last log_telegrams for output variable
									sqlComm.CommandText = "DELETE FROM [LOG_TELEGRAMS] WHERE ID > (SELECT TOP 1 ID FROM LOG_TELEGRAMS WHERE INSTANCEGUID = '22222222-2222-2222-2222-222222222222' AND " +
									" ADDRESS = '" + Conversion.StrToSQL(OutputVariable) + "' AND LOG_DATETIME > " + Conversion.DateTimeToSQL(LastProcessedTimeStamp) + " ORDER BY ID) AND " +
									" INSTANCEGUID = '22222222-2222-2222-2222-222222222222' AND " +
									" ADDRESS = '" + Conversion.StrToSQL(this.OutputVariable) + "'";
									sqlComm.ExecuteNonQuery();

									bigLogger.Log(1, this.GetType().Name, "OnAddressChanged", $"dataprocess {Name} OnAddressChanged started: refresh {OutputVariable} with value+{value}| query={sqlComm.CommandText}");
									//Refresh output variable
									bigSrv3.Refresh("22222222-2222-2222-2222-222222222222", this.OutputVariable, value,
										  (int)0, "FLOAT", out handle, Priority.prLow);
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				bigLogger.Log(99, this.GetType().Name, "OnAddressChanged", e.Message);
			}
		}
		
		/// <summary>
		/// Disabling the timer first stops elapsed events from overlapping.
		/// HandleFinallyCalculationTimerElapsed re-enables it when done.
		/// </summary>
		private void OnDataProcessTimerElapsed(object sender, ElapsedEventArgs e)
		{
			//Mi assicuro di cercare di fare le cose in maniera sincrona
			internalTimer.Enabled = false;

			bigLogger.Log(1, this.GetType().Name, "OnDataProcessTimerElapsed", $"Starting evaluate data process with ID={ID} with last date time processed {LastProcessedTimeStamp} ");
			DateTime CandidateExecution = AddDateTime(LastProcessedTimeStamp);
			// The original start is kept so that HandleFinallyCalculationTimerElapsed can trim
			// output-variable rows for the period just closed, after LastProcessedTimeStamp has
			// advanced.
			DateTime StoreLastProcessedTimeStampOriginal = LastProcessedTimeStamp;

			_nextExecution = CandidateExecution;

			SqlCommand sqlComm = new SqlCommand();
			sqlComm.CommandTimeout = 1800;

			string value = "";
			//minuti di differenza per la valutazione di un dataprocess di tipo address rispetto a quello di tipo dataprocess
			//ad esempio un processo consumo5 min ha la minore granularità, quindi va valutato ogni 5 min, invece un processo di valenza inferiore,
			//va valutato immediatamente, la valenza 5 min per un dataprocess consumo va bene perchè l'eleborazione impiega meno di 5 min
			int GapInMinutesBetweenAddressAndDataProcessType = 2;
			// A period is elaborated only once now minus the gap has reached its end. For a
			// 15-minute address period ending at 10:15, that is 10:17 or later; for a daily
			// time-of-day period, it is immediate.
			if (ObjectKind == Static.Enum.DataProcessObjectKind.DataProcesses)
				GapInMinutesBetweenAddressAndDataProcessType = 15;
			if ((int)RangeUM == -1)
				GapInMinutesBetweenAddressAndDataProcessType = 0;
			bool exceptionOccurred = false;
			bool elaborated = false;
			// The try block sits inside the lock, so the publishing and re-arming in the finally
			// step also run while the lock is held.
			lock (lockCalculateDataProcess)
			{
			try
			{
				if (connection.State != System.Data.ConnectionState.Open)
					connection.Open();

				sqlComm.Connection = connection;
				sqlComm.CommandType = System.Data.CommandType.Text;

				DateTime DateTimeElaboration = DateTime.Now;
				DateTimeElaboration = DateTimeElaboration.AddMinutes(GapInMinutesBetweenAddressAndDataProcessType * -1);
				if (DateTimeElaboration.CompareTo(CandidateExecution) >= 0)
				{
					value = CalculateBIGDataProcessInPeriod(LastProcessedTimeStamp, CandidateExecution);

					if (value != "")
					{
						if (this.Kind == BIG.Static.Enum.DataProcessKind.ProcessConsumingDependingOnConfiguration)
						{
							// Provisional rows from OnAddressChanged are removed before the final
							// row for the period is inserted.
							sqlComm.CommandText = "DELETE FROM LOG_DATA_PROCESSED WHERE TEMP = 1 AND ID_DataProcess = " + this.ID.ToString();

							bigLogger.Log(1, sqlComm.CommandText);
							sqlComm.ExecuteNonQuery();
						}

						// The final row is flagged temp=0 and covers the period from
						// LastProcessedTimeStamp to CandidateExecution.
						sqlComm.CommandText = "INSERT INTO [LOG_DATA_PROCESSED] ([ID_DataProcess],[Name],[StartProcess],[EndProcess],[Value],[USERNAME],[TIMESTAMP],[Range],[Range_UM], [temp])" +
							" VALUES (" + ID.ToString() + ",'" + Conversion.StrToSQL(Name) + "'," +
							Conversion.DateTimeToSQL(LastProcessedTimeStamp) + "," + Conversion.DateTimeToSQL(CandidateExecution) + ",'" + Conversion.StrToSQL(value) + "'," +
							"'System', GETDATE()," + this.Range.ToString() + "," + ((int)RangeUM).ToString() + ", 0);";
						sqlComm.ExecuteNonQuery();

						// The timestamp advances only after the insert succeeds, so a failed
						// insert retries the same period on the next tick.
						this.LastProcessedTimeStamp = CandidateExecution;
						elaborated = true;
						_nextExecution = AddDateTime(CandidateExecution);
					}//If the calculation was empty we are just shifting to new elaboration time BIGDP1
					else if (value == "")
					{
						// Here an empty value means no earlier result could be carried forward
						// either. With RepeatElaborationWithoutValue false, the period is skipped;
						// with true, the timestamp stays put and the same period is retried on the
						// next tick.
						if (RepeatElaborationWithoutValue == false)
						{
							this.LastProcessedTimeStamp = CandidateExecution;
							_nextExecution = AddDateTime(CandidateExecution);
						}
					}

					// Resetting the throttle to the start of the new open period means real-time
					// updates resume once MinuteLimitRealTimeAddress minutes have passed after
					// that start.
					lastAddressReceivedAndconsidered = LastProcessedTimeStamp;
				}
				bigLogger.Log(1, this.GetType().Name, "OnDataProcessTimerElapsed", $"(ID={id}) Next data process evaluation time will be {_nextExecution})");
			}
			catch (Exception ex)
			{
				exceptionOccurred = true;
				// Errors are logged at level 10 together with the failing SQL text, and are not
				// rethrown.
				bigLogger.Log(10, this.GetType().Name, "OnDataProcessTimerElapsed", $"(ID ={id} (command.CommandText = \"" + sqlComm.CommandText + "\")" + ex.Message);
			}
			finally
			{
				HandleFinallyCalculationTimerElapsed(value, StoreLastProcessedTimeStampOriginal, exceptionOccurred, elaborated, GapInMinutesBetweenAddressAndDataProcessType);
			}
			}
		}

		/// <summary>
		/// Updates the catching-up flag, then publishes the result or buffers it, and finally
		/// re-arms the timer unless the process is stopping.
		/// </summary>
		private void HandleFinallyCalculationTimerElapsed(String value, DateTime LastProcessedTimeStampOriginal, bool exception, bool elaborated, int GapInMinutes)
		{
			SqlCommand sqlComm = new SqlCommand();
			try
			{

				if (connection.State != System.Data.ConnectionState.Open)
					connection.Open();

				sqlComm.Connection = connection;
				sqlComm.CommandType = System.Data.CommandType.Text;
				sqlComm.CommandTimeout = 1800;

				//If it took too long for an extra instant needs to notify to bigserver3 the elaborated value
				if (_nextExecution > DateTime.Now)
					CalculatingOldDataProcess = false;
				else
					CalculatingOldDataProcess = true;

				// Results are only published live when the processed time is under 5 minutes past
				// its elaboration gap; older catch-up results are written to the log table instead for
				// consumption-by-configuration processes.
				if ((DateTime.Now - LastProcessedTimeStamp).TotalMinutes < GapInMinutes + 5)
				{
					//Se non ci sono stati problemi di elaborazione e c'è un OutputVariable
					if ((!exception) && (elaborated))
					{
						// For example, with a gap of 2, the period processed up to 10:15 and a
						// current time of 10:21, 6 minutes is under 7, so the value is published.
						long handle;

						//Aggiorno la variabile riservata
						bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DATA_PROCESSED", ID.ToString() + "|" + Static.BIG.GetTimeStampWelbeRiaFormat(LastProcessedTimeStamp, false) + "|" + value,
										  (int)0, "STRING", out handle, Priority.prLow);

						if (OutputVariable != "")
						{
							// Continuous processes refresh the output variable under the reserved
							// instance directly. Other kinds first delete duplicate log rows and
							// then refresh under the other instance GUID.
							if (Kind == BIG.Static.Enum.DataProcessKind.ProcessConsumptionContinuous)
							{
								bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", OutputVariable, value,
										  (int)0, "FLOAT", out handle, Priority.prLow);
							}
							else
							{
								//Remove last log_telegrams for output variable
								sqlComm.CommandText = "DELETE FROM [LOG_TELEGRAMS] WHERE ID > (SELECT TOP 1 ID FROM LOG_TELEGRAMS WHERE INSTANCEGUID = '22222222-2222-2222-2222-222222222222' AND " +
								" ADDRESS = '" + Conversion.StrToSQL(OutputVariable) + "' AND LOG_DATETIME >= " + Conversion.DateTimeToSQL(LastProcessedTimeStampOriginal) + " ORDER BY ID) AND " +
								" INSTANCEGUID = '22222222-2222-2222-2222-222222222222' AND ADDRESS = '" + Conversion.StrToSQL(OutputVariable) + "'";
								bigLogger.Log(1, this.GetType().Name, "OnDataProcessTimerElapsed", $"dataprocess {Name} remove previous in log_telegrams" + sqlComm.CommandText);
								sqlComm.ExecuteNonQuery();
								bigLogger.Log(1, this.GetType().Name, "OnDataProcessTimerElapsed", $"dataprocess {Name} OnDataProcessTimerElapsed started: refresh {OutputVariable} with value+{value}");
								//Refresh output variable
								//Questa variabile quando imposta il valore di variabili consumptionless, la fa comparire
								//nelle varibili di dettaglio address, è voluto così..
								bigSrv3.Refresh("22222222-2222-2222-2222-222222222222", this.OutputVariable, value, 0, "FLOAT", out handle, Priority.prLow);
							}
						}
					}
				}
				else
				{
					//Il calcolo delle variabili di un dataprocess di tipo consumption è bufferizzato
					if (((OutputVariable != "") && (!exception)) && (elaborated) && (Kind == BIG.Static.Enum.DataProcessKind.ProcessConsumingDependingOnConfiguration))
					{
						// The value is stamped with the end of the closed period and inserted once
						// for each ADDRESSES, TREENODES and GATEWAYS join match on the output
						// variable name. If nothing matches, nothing is inserted.
						sqlComm.CommandText = "INSERT INTO [LOG_TELEGRAMS] ([ADDRESS]" +
						",[DESCRIPTION_ADDRESS]" +
						",[INSTANCEGUID]" +
						",[DESCRIPTION_GATEWAY]" +
						",[STATE]" +
						",[LOG_DATETIME]" +
						",[UPDATECASE]" +
						",[DESCRIPTION_ADDRESS_FULL]" +
						",[ID_DEVICE_KIND]" +
						",[USERNAME]" +
						",[TIMESTAMP]" +
						",[ManualInserted]" +
						",[IDUSER])  " +
						"SELECT ADDRESSES.ADDRESS, ADDRESSES.NAME, ADDRESSES.INSTANCEGUID, GATEWAYS.[DESCRIPTION]," +
						"'" + Conversion.StrToSQL(value) + "', " + Static.Conversion.DateTimeToSQL(LastProcessedTimeStamp) + ", 1, TREENODES.[FULL_NAME], ADDRESSES.ID_DEVICE_KIND, 'OMNIA', GETDATE(), 0, -1 FROM ADDRESSES" +
						" INNER JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID" +
						" INNER JOIN GATEWAYS ON GATEWAYS.INSTANCEGUID = ADDRESSES.INSTANCEGUID" +
						" WHERE ADDRESSES.ADDRESS = '" + Conversion.StrToSQL(this.OutputVariable) + "'";
						bigLogger.Log(1, this.GetType().Name, "OnDataProcessTimerElapsed", $"dataprocess  (ID={id}) OnDataProcessTimerElapsed: insert old calculated value:" + sqlComm.CommandText);
						sqlComm.ExecuteNonQuery();
					}
				}
			}
			catch (Exception e)
			{
				// This error is swallowed so that the finally step still re-arms the timer.
				bigLogger.Log(10, this.GetType().Name, "HandleFinallyCalculationTimerElapse", $"(ID ={id} (command.CommandText = \"" + sqlComm.CommandText + "\")" + e.Message);
			}
			finally
			{
				if (!stopping)
				{
					bigLogger.Log(1, this.GetType().Name, "OnDataProcessTimerElapsed", $"dataprocess (ID={id}) will fired in {internalTimer.Interval} milliseconds");
					// The timer is re-armed at the next whole minute; at second 42 that is 18000
					// ms. Each tick handles at most one period, so a backlog is worked off one
					// period per minute.
					internalTimer.Interval = (60 - DateTime.Now.Second) * 1000;
					internalTimer.Enabled = true;
				}
				else
					bigLogger.Log(1, this.GetType().Name, "OnDataProcessTimerElapsed", $"dataprocess (ID={id}) last execution time ");
			}
		}

		/// <summary>
		/// Schedules the next tick for the end of the current period, or after 1 s if that end has
		/// passed. For example, an end of 10:15 at 10:10 gives 300000 ms. The interval is capped at
		/// int.MaxValue milliseconds because Timer.Interval cannot exceed that. internalTimer must
		/// already exist.
		/// </summary>
		public void RefreshTimerInterval()
		{
			internalTimer.Enabled = false;

			DateTime dtNext = AddDateTime(LastProcessedTimeStamp);
			if (DateTime.Now.CompareTo(dtNext) < 0)
				internalTimer.Interval = Math.Min((dtNext - DateTime.Now).TotalMilliseconds, int.MaxValue);
			else
				internalTimer.Interval = 1000;

			if (!stopping)
			{
				bigLogger.Log(1, this.GetType().Name, "RefreshTimerInterval", $"dataprocess (ID={id}) will fired in {internalTimer.Interval} seconds");
				internalTimer.Enabled = true;
			}
			else
				bigLogger.Log(1, this.GetType().Name, "RefreshTimerInterval", $"dataprocess (ID={id}) not yet start. Wait external commands ");
		}
	}
}
