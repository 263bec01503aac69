/*
 * Writes timestamped, leveled text lines to a log file in a folder, opening the file in append
 * mode, writing and closing it on every call under a lock. The job constructor names files by
 * creation time, can reuse the newest existing file and uses a daily timer that rolls to a new
 * file after a set number of days. The service constructor names files by calendar date and
 * reschedules its timer to fire near the end of each day. Every message goes through Log, which
 * filters by Level and recreates the file with a header when it is missing. Errors raised while
 * logging are logged once through a guard flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Timers;

namespace BIG.Shared.Classes
{
    public partial class Logger : IWCSLogger
    {
        /// <summary>
        /// Levels compare numerically and a message is written when its level is at least Level.
        /// For example, Level 5 keeps warnings (5), errors (10) and always (99) and drops verbose
        /// and info. LOG_NONE equals LOG_ALWAYS, so LogAlways lines still pass at that level.
        /// </summary>
        public const int LOG_VERBOSE = 0;
        public const int LOG_INFO = 1;
        public const int LOG_WARNING = 5;
        public const int LOG_ERROR = 10;
        public const int LOG_ALWAYS = 99;
        public const int LOG_ALL = 0;
        public const int LOG_NONE = 99;
        #region "Private fields"
        private int _logLevel;
        private string _header;
        private string _folderPath;
        private string _filePrefix;
        private string _completePath;
        private int _logFileExpirationDays = 1;
        /// <summary>
        /// Replaced by a new file writer on each Log or RawLog call and closed right after the
        /// write.
        /// </summary>
        private TextWriter _stream = Console.Error;
        private string _logLineHeader = "[DATE] [TIME]";
        private bool _enableCircular;
        private Timer _logExpirationTimer;
        /// <summary>
        /// Counts daily timer ticks in job mode; it is reset at each rollover and whenever
        /// LogFileExpirationDays is set.
        /// </summary>
        private int _elapsedDays;
        /// <summary>
        /// Guard used by LogErrorOnce so that a failure while logging a failure does not recurse.
        /// </summary>
        private bool _loggingError;

        #endregion
        #region "Public properties"

        public int Level
        {
            get { return _logLevel;}
            set { _logLevel = value;}
        }

        public int LogFileExpirationDays
        {
            get { return _logFileExpirationDays; }
            // Setting 0 stops and discards the timer, so the file never rolls over. Any other
            // value reuses or creates the timer, clears the day count and restarts a one-day
            // interval, so the countdown starts again from the moment of setting.
            set
            {
                _logFileExpirationDays = value;

                if (_logFileExpirationDays == 0)
                {
                    if (_logExpirationTimer != null)
                    {
                        _logExpirationTimer.Stop();
                        // Unsubscribing keeps the discarded timer from calling back into this
                        // logger.
                        _logExpirationTimer.Elapsed -= LogExpirationTimer_Elapsed;
                        _logExpirationTimer = null;
                    }

                    return;
                }

                if (_logExpirationTimer == null)
                {
                    _logExpirationTimer = new Timer();
                    _logExpirationTimer.Elapsed += LogExpirationTimer_Elapsed;
                }

                //one day in milliseconds; the handler counts the days
                _elapsedDays = 0;
                _logExpirationTimer.Interval =
                    Convert.ToDouble(24*60*60*1000);
                _logExpirationTimer.Start();
            }

        }
        public string LogLineHeader
        {
            get { return _logLineHeader;}
            set { _logLineHeader = value;}
        }

        public string Header
        {
            get { return _header; }
            set { _header = value; }
        }

        public string FilePath
        {
            get { return _folderPath; }
            set
            {
                // Setting the same folder again does nothing. Otherwise the writer is closed, a
                // time-stamped name is built with the job-mode pattern and the saved header is
                // written into the new file.
                if (_folderPath == value) return;
                Close();
                _folderPath = value;
                var now = DateTime.Now;
                _completePath = Path.Combine(_folderPath, _filePrefix + "_" + now.ToString("yyyy'_'MM'_'dd'_'hh'_'mm'_'ss") + ".txt");
                WriteLogHeader(_header);
            }
        }

        public string CompleteFileName
        {
            get { return _completePath; }
            set { _completePath = value; }
        }
        #endregion

        #region "Constructors"
        //Initialize the logger
        //For Job procedure
        public Logger(string LogFolderPath, string FilePrefix, int LogLevel, int LogFileExpirationDays, bool GetLastLogFile = false)
        {
            //set logger level
            _logLevel = LogLevel;
            _logFileExpirationDays = LogFileExpirationDays;

            //get complete folder path
            _folderPath = LogFolderPath;
            _filePrefix = FilePrefix;

            //set complete file output name
            if (!GetLastLogFile)
                CalculateCompletePath(DateTime.Now);
            else
            {
                // Files whose names contain the prefix are sorted by creation time and the loop
                // keeps the last one, so the newest match wins. With no match, _completePath stays
                // null; File.Exists(null) is false, so the first Log call builds a fresh path.
                var Log = new DirectoryInfo(_folderPath);

                foreach (var p in Log.GetFiles("*" + _filePrefix + "*").OrderBy(p => p.CreationTime).ToArray())
                {
                    _completePath = p.FullName;
                }
            }

            // Without a positive day count no timer is made and the file never rolls over. The
            // field is assigned directly, so the property setter's timer logic is not used here.
            if (_logFileExpirationDays > 0)
                StartLogExpirationTimer(24 * 60 * 60 * 1000);//one day in milliseconds; the handler counts the days
        }
        //For Services
        public Logger(string LogFolderPath, string FilePrefix, int LogLevel)
        {
            // In circular mode the expiration day count is ignored by the timer handler.
            _enableCircular = true;
            //set logger level
            _logLevel = LogLevel;

            //get complete folder path
            _folderPath = LogFolderPath;
            _filePrefix = FilePrefix;

            // No header is written here; the first Log call writes one through ControlFileExist
            // because the dated file does not exist yet.
            CalculateCompletePath(DateTime.Now);

            StartLogExpirationTimerForMidnight();
        }
        #endregion

        #region "Private methods"

        private void StartLogExpirationTimer(int interval)
        {
            _logExpirationTimer = new Timer(interval);
            _logExpirationTimer.Elapsed += LogExpirationTimer_Elapsed;
            _logExpirationTimer.Start();
        }
        //Start expiration log at midnight for next day
        private void StartLogExpirationTimerForMidnight()
        {
            var activeDateTime = DateTime.Now;
            var expireMills = 0;
            // Milliseconds left until 23:59:59.998 today. For example, at 22:30:15.500 this gives
            // 3600000 + 1740000 + 44000 + 498 = 5384498.
            expireMills += (23 - activeDateTime.Hour) * 60 * 60 * 1000; //calculate epoch for rest of hour
            expireMills += (59 - activeDateTime.Minute) * 60 * 1000; //calculate epoch for rest of minutes
            expireMills += (59 - activeDateTime.Second) * 1000;  //calculate epoch for rest of seconds
            expireMills += (998 - activeDateTime.Millisecond); 

            StartLogExpirationTimer(expireMills);
        }

        private void LogExpirationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // In job mode each tick adds a day and rollover waits until the count reaches the
            // limit: with 3 days, ticks 1 and 2 return and tick 3 rolls over. In circular mode the
            // check is skipped and every tick rolls over.
            if (!_enableCircular && ++_elapsedDays < _logFileExpirationDays)
                return;
            _elapsedDays = 0;
            _logExpirationTimer.Stop();
            Close();
            CalculateCompletePath(DateTime.Now);
            // The stored header is repeated at the top of each new file.
            WriteLogHeader(Header);
            
            if (_enableCircular)
            {
                StartLogExpirationTimerForMidnight();
            }
            else
                _logExpirationTimer.Start();

        }

        private void CalculateCompletePath(DateTime LogCreationDate)
        {
            if (_enableCircular)
            {
                // One file per date, named prefix_yyyy-MM-dd.txt, so a restart on the same day
                // appends to the same file.
                _completePath = Path.Combine(_folderPath, _filePrefix + "_" + LogCreationDate.ToString("yyyy'-'MM'-'dd") + ".txt");
            }
            else
            {
                // The hh specifier is the 12-hour hour, so an hour of 21 is written as 09 in the
                // name.
                _completePath = Path.Combine(_folderPath, _filePrefix + "_" + LogCreationDate.ToString("yyyy'_'MM'_'dd'_'hh'_'mm'_'ss") + ".txt");
            }
        }

        public void ControlFileExist()
        {
            try
            {
                if (!File.Exists(_completePath))
                {
                    // A missing file gets a new name from the current time, which in job mode
                    // differs from the old name.
                    CalculateCompletePath(DateTime.Now);
                    WriteLogHeader(Header);
                }
            }
            catch (Exception ex)
            {
                LogErrorOnce(ex);
            }
        }

        public void WriteLogHeader(string LogHeader)
        {
            // Saved so that rollovers and FilePath changes can write the same header again.
            _header = LogHeader;
            // The separator goes through RawLog, which creates the file before LogAlways runs.
            // Because Log calls ControlFileExist, which calls back here when the file is missing,
            // this order stops that loop.
            WriteLineSeparator('=', 100);
            LogAlways(LogHeader);
            WriteLineSeparator('=', 100);
            LogAlways("Log level: " + _logLevel.ToString());
        }

        public void Log(int LogLevel, string ClassName, string ProcedureName, string Message)
        {
            string prefix = "";
            // Builds a "[Class.Procedure]: " prefix with "?" for a missing part. For example,
            // ClassName "Job" with no procedure gives "[Job.?]: ". With both empty there is no
            // prefix.
            if ((!string.IsNullOrEmpty(ClassName)) || (!string.IsNullOrEmpty(ProcedureName)))
            {
                prefix = "[";
                if (!string.IsNullOrEmpty(ClassName))
                {
                    prefix += ClassName;
                }
                else
                {
                    prefix += "?";
                }

                prefix += ".";
                if (!string.IsNullOrEmpty(ProcedureName))
                {
                    prefix += ProcedureName;
                }
                else
                {
                    prefix += "?";
                }

                prefix += "]: ";
            }

            Log(LogLevel, prefix + Message);
        }

        public void Log(int LogLevel, string Message)
        {
            // Serializes writes from callers and the timer thread. The lock is reentrant, so the
            // nested Log calls made by ControlFileExist and WriteLogHeader on the same thread do
            // not deadlock.
            lock (this)
            {
                try
                {
                    if (LogLevel >= _logLevel)
                    {
                        ControlFileExist();
                        _stream = File.AppendText(_completePath);
                        _stream.Write(RowHeader());
                        // LOG_ALWAYS and level numbers other than these four get no tag, only the
                        // row header.
                        switch (LogLevel)
                        {
                            case LOG_VERBOSE:
                                _stream.Write(">> VERBOSE: ");
                                break;
                            case LOG_INFO:
                                _stream.Write(">> INFO: ");
                                break;
                            case LOG_WARNING:
                                _stream.Write(">> WARNING: ");
                                break;
                            case LOG_ERROR:
                                _stream.Write(">> ERROR: ");
                                break;
                        }

                        _stream.WriteLine(Message);
                        _stream.Flush();
                        _stream.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Reporting goes back through Log; LogErrorOnce stops a second failure from
                    // repeating this.
                    LogErrorOnce(ex);
                }
            }
        }

        // An error raised while an earlier error is being logged is not logged again.
        private void LogErrorOnce(Exception ex)
        {
            if (_loggingError) return;
            // The flag is set before LogException, so a failure inside it reaches this method
            // again and returns at once.
            _loggingError = true;
            try
            {
                LogException(ex);
            }
            finally
            {
                _loggingError = false;
            }
        }
        public void LogVerbose(string Message, string ClassName = null, string ProcedureName = null)
        {
            Log(LOG_VERBOSE, ClassName, ProcedureName, Message);
        }

        public void LogInfo(string Message, string ClassName = null, string ProcedureName = null)
        {
            Log(LOG_INFO, ClassName, ProcedureName, Message);
        }
        public void LogWarning(string Message, string ClassName = null, string ProcedureName = null)
        {
            Log(LOG_WARNING, ClassName, ProcedureName, Message);
        }

        public void LogError(string Message, string ClassName = null, string ProcedureName = null)
        {
            Log(LOG_ERROR, ClassName, ProcedureName, Message);
        }
        public void LogException(Exception ex, string AdditionalInfo = null)
        {
            LogException(ex, null, null, AdditionalInfo);
        }

        public void LogException(Exception ex, string ClassName, string ProcedureName, string AdditionalInfo = null)
        {
            // The message is built from the exception text, the optional extra info, the inner
            // exception's full string and the stack trace. It is logged at LOG_ERROR, so a Level
            // above 10 hides it.
            var message = ex.Message;

            if (AdditionalInfo != null)
            {
                message = message + Environment.NewLine + "Additional informations: " + AdditionalInfo;
            }

            if (ex.InnerException != null)
            {
                message += string.Format("{0}Inner Exception: {1}", Environment.NewLine, ex.InnerException);
            }

            message = message + Environment.NewLine + "Stack Trace: " + ex.StackTrace;
            
            Log(LOG_ERROR, ClassName, ProcedureName, message);
        }

        public void LogAlways(string Message, string ClassName = null, string ProcedureName = null)
        {
            Log(LOG_ALWAYS, ClassName, ProcedureName, Message);
        }

        public string RowHeader()
        {
            var ToLog = _logLineHeader;
            var d = DateTime.Now;
            var ts = d.TimeOfDay;

            // Tokens in LogLineHeader are replaced. TimeOfDay gives a 24-hour time such as
            // 09:05:07.042, and the date is day/month/year with a four-digit year. The result is
            // wrapped in brackets with a trailing space.
            ToLog = ToLog.Replace("[TIME]", ts.Hours.ToString().PadLeft(2, '0') + ":" + ts.Minutes.ToString().PadLeft(2, '0') + ":" + ts.Seconds.ToString().PadLeft(2, '0') + "." + ts.Milliseconds.ToString().PadLeft(3, '0'));

            ToLog = ToLog.Replace("[DATE]", d.Day.ToString().PadLeft(2, '0') + "/" + d.Month.ToString().PadLeft(2, '0') + "/" + d.Year.ToString());

            ToLog = "[" + ToLog + "] ";

            return ToLog;
        }
        /// <summary>
        /// Writes the message exactly as given, with no level filter, row header or lock.
        /// </summary>
        public void RawLog(string Message)
        {
            _stream = File.AppendText(_completePath);
            _stream.WriteLine(Message);
            _stream.Close();
        }

        /// <summary>
        /// Called before the file is switched, from the FilePath setter and the timer handler.
        /// </summary>
        public void Close()
        {
            try
            {
                _stream?.Close();
                _stream = null;
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Goes through RawLog, so separators appear at every Level.
        /// </summary>
        public void WriteLineSeparator(char SeparatorCharacter, int LineLength = 100)
        {
            RawLog(new string(SeparatorCharacter, LineLength));
        }
        #endregion
    }
}
