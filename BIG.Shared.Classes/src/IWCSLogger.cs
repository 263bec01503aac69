using System;

namespace BIG.Shared.Classes
{
    /// <summary>
    /// Logging calls shared by any logger; lower levels are filtered out by Level.
    /// </summary>
    public interface IWCSLogger
    {
        /// <summary>
        /// Minimum level a message needs to be written.
        /// </summary>
        int Level { get; set; }

        /// <summary>
        /// Writes one line of the character repeated LineLength times, whatever the level.
        /// </summary>
        void WriteLineSeparator(char SeparatorCharacter, int LineLength = 100);

        /// <summary>
        /// Log messages for debug
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="ClassName"></param>
        /// <param name="ProcedureName"></param>
        void LogVerbose(string Message, string ClassName = null, string ProcedureName = null);

        /// <summary>
        /// Log general informations. Ex. Start and End procedure for a tracing trafic purpouse
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="ClassName"></param>
        /// <param name="ProcedureName"></param>
        void LogInfo(string Message, string ClassName = null, string ProcedureName = null);

        /// <summary>
        /// Log a message containing potential unexpexcted behavier
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="ClassName"></param>
        /// <param name="ProcedureName"></param>
        void LogWarning(string Message, string ClassName = null, string ProcedureName = null);

        /// <summary>
        /// Log error for process monitoring
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="ClassName"></param>
        /// <param name="ProcedureName"></param>
        void LogError(string Message, string ClassName = null, string ProcedureName = null);

        /// <summary>
        /// Log always is not a log level
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="ClassName"></param>
        /// <param name="ProcedureName"></param>
        void LogAlways(string Message, string ClassName = null, string ProcedureName = null);

        /// <summary>
        /// Log exceptions
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="AdditionalInfo"></param>
        void LogException(Exception ex, string AdditionalInfo = null);

        /// <summary>
        /// Langs exceptions
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="ClassName"></param>
        /// <param name="ProcedureName"></param>
        /// <param name="AdditionalInfo"></param>
        void LogException(Exception ex, string ClassName, string ProcedureName, string AdditionalInfo = null);   
    }
}
