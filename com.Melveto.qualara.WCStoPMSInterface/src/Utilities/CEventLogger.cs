/*
 * A single process-wide logger that writes messages at levels from Fatal to Trace into a Windows
 * event log. The service constructor passes its EventLog and name to Initialize, which sets the
 * threshold from the LoggingLevel app setting. Every public level method then goes through
 * LogMessage, which drops messages less severe than the threshold and writes the rest with a
 * level-specific entry type and category. Write errors are swallowed. Before Initialize the log is
 * null, so the write throws inside the try and the message is lost silently.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Utilities
{
    class CEventLogger
    {
        /// <summary>
        /// Created eagerly when the type initializes, and reached only through Instance because the
        /// constructor is private.
        /// </summary>
        private static CEventLogger zInstance = new CEventLogger();
        private EventLog zPEventLog;
        private String zLogName;
        private const String appSettingsKeyName = "LoggingLevel";

        private const String appSettingsValueFatal = "Fatal";
        private const String appSettingsValueError = "Error";
        private const String appSettingsValueWarning = "Warning";
        private const String appSettingsValueInfo = "Info";
        private const String appSettingsValueDebug = "Debug";
        private const String appSettingsValueTrace = "Trace";

        /// <summary>
        /// livelli di logging
        /// </summary>
        private enum LogLevel
        {
            Fatal, Error, Warning, Info, Debug, Trace
        };

        /// <summary>
        /// Enum order Fatal=0 to Trace=5 makes a higher value mean more verbose. This Info default
        /// applies only until Initialize runs, or stays if reading the config throws.
        /// </summary>
        private LogLevel zLogLevel = LogLevel.Info;

        #region Override Variabili e Costruttori
        private CEventLogger()
        {
        }
        /// <summary>
        /// Override delle funzioni di logging
        /// </summary>
        public static CEventLogger Instance
        {
            get
            {
                return zInstance;
            }
        }
        #endregion

        #region Inizializzazione
        /// <summary>
        /// Has to be called before any message can reach the log; calling it again replaces the log
        /// and re-reads the level.
        /// </summary>
        internal void Initialize(EventLog PEventLog, String logName)
        {
            zPEventLog = PEventLog;
            zLogName = logName;
            try
            {
                String strVar = System.Configuration.ConfigurationManager.AppSettings[appSettingsKeyName];

                // String switch cases are ordinal and case-sensitive, so "debug" is not recognised
                // as Debug.
                switch (strVar)
                {
                    case appSettingsValueFatal:
                        zLogLevel = LogLevel.Fatal;
                        break;
                    case appSettingsValueError:
                        zLogLevel = LogLevel.Error;
                        break;
                    case appSettingsValueWarning:
                        zLogLevel = LogLevel.Warning;
                        break;
                    case appSettingsValueInfo:
                        zLogLevel = LogLevel.Info;
                        break;
                    case appSettingsValueDebug:
                        zLogLevel = LogLevel.Debug;
                        break;
                    case appSettingsValueTrace:
                    // A missing key (null) or any unrecognised value turns on full Trace logging.
                    default:
                        zLogLevel = LogLevel.Trace;
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Metodi per loggers di Log e Eccezioni
        private void LogMessage(String sMessage, LogLevel logLevel)
        {
            try
            {
                // A message is written when its level is at or below the threshold. Example: with
                // Warning (2) configured, Error (1) is written and Info (3) is dropped.
                if (zLogLevel >= logLevel)
                {
                    // If the current thread has no name, nothing follows the marker.
                    sMessage += ", Thread=" + Thread.CurrentThread.Name;

                    switch (logLevel)
                    {
                        case LogLevel.Fatal:
                            // Every entry uses event ID 10. The category runs from 10 for Fatal to
                            // 60 for Trace, so entries can be filtered by level.
                            zPEventLog.WriteEntry(sMessage, EventLogEntryType.Error, 10, 10);
                            break;
                        case LogLevel.Error:
                            zPEventLog.WriteEntry(sMessage, EventLogEntryType.Error, 10, 20);
                            break;
                        case LogLevel.Warning:
                            zPEventLog.WriteEntry(sMessage, EventLogEntryType.Warning, 10, 30);
                            break;
                        case LogLevel.Info:
                            zPEventLog.WriteEntry(sMessage, EventLogEntryType.Information, 10, 40);
                            break;
                        case LogLevel.Debug:
                            zPEventLog.WriteEntry(sMessage, EventLogEntryType.Information, 10, 50);
                            break;
                        case LogLevel.Trace:
                            zPEventLog.WriteEntry(sMessage, EventLogEntryType.Information, 10, 60);
                            break;
                    }
                }
            }
            catch (Exception) // non in grado di scrivere nell'eventLogger questo errore
            {
            }
        }

        /// <summary>
        /// Written at Error level with the type name, message and stack trace on separate lines.
        /// </summary>
        internal void Exception(Exception e)
        {
            Error(e.GetType().FullName + "\n" + e.Message + "\n" + e.StackTrace);
        }

        internal void Fatal(String sMessage)
        {
            LogMessage(sMessage, LogLevel.Fatal);
        }

        internal void Error(String sMessage)
        {
            LogMessage(sMessage, LogLevel.Error);
        }

        internal void Warning(String sMessage)
        {
            LogMessage(sMessage, LogLevel.Warning);
        }

        internal void Info(String sMessage)
        {
            LogMessage(sMessage, LogLevel.Info);
        }

        internal void Debug(String sMessage)
        {
            LogMessage(sMessage, LogLevel.Debug);
        }

        internal void Trace(String sMessage)
        {
            LogMessage(sMessage, LogLevel.Trace);
        }

        #endregion
    }
}
