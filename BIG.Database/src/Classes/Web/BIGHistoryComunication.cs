/*
 * Maps one row of a communications-history result set into an object whose values can only be
 * read. The reader constructor copies each column into a private field, and the getters return
 * those fields with no further conversion. When a column holds DBNull it is skipped, so its field
 * keeps its initializer: an empty string for text, 0 for numbers and NOT_EXECUTED for the result.
 * Timestamps are kept as text, not parsed. No property has a setter, so nothing can change after
 * construction.
 */
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGHistoryComunication
    {
        /// <summary>
        /// Stays 0 when the ID column is DBNull, so a null ID looks the same as a stored 0.
        /// </summary>
        private int                                     id;
        private Communications_Kind                     kind;
        private Communications_InOut                    inout;
        private string                                  instanceguid                = "";
        private string                                  workstation                 = "";
        private int                                     idUser;
        private string                                  numberSender                = "";
        private string                                  numberReceiver              = "";
        private string                                  mailSender                  = "";
        private string                                  mailReceiver                = "";
        private string                                  timeStartOperation          = "";
        private string                                  timeEndOperation            = "";
        private string                                  text1                       = "";
        private string                                  text                        = "";
        /// <summary>
        /// This default survives for rows whose RESULT is DBNull and for instances built with the
        /// parameterless constructor.
        /// </summary>
        private Communications_Result                   result                      = Communications_Result.NOT_EXECUTED;
        private string                                  username                    = "";
        private string                                  timestamp                   = "";

        public int                  ID                      { get { return id; } }
        public Communications_Kind  Kind                    { get { return kind; } }
        public Communications_InOut InOut                   { get { return inout; } }
        public string               InstanceGUID            { get { return instanceguid; } }
        public string               Workstation             { get { return workstation; } }
        private int                 IdUser                  { get { return idUser; } }
        public string               NumberSender            { get { return numberSender; } }
        public string               NumberReceiver          { get { return numberReceiver; } }
        public string               MailSender              { get { return mailSender; } }
        public string               MailReceiver            { get { return mailReceiver; } }
        public string               TimeStartOperation      { get { return timeStartOperation; } }
        public string               TimeEndOperation        { get { return timeEndOperation; } }
        public string               Text1                   { get { return text1; } }
        public string               Text                    { get { return text; } }
        public string               Username                { get { return username; } }
        public string               TimeStamp               { get { return timestamp; } }
        public Communications_Result Result                 { get { return result; } }

        /// <summary>
        /// Leaves every field at its initializer, giving an empty record with Result NOT_EXECUTED
        /// and all numbers at 0.
        /// </summary>
        public BIGHistoryComunication()
        {
        }

        /// <summary>
        /// Reads only the row the reader is positioned on, so the caller must already have called
        /// Read and got true; the reader is neither advanced nor closed here. Every column named
        /// below must be in the result set even when its value is null, because the indexer throws
        /// IndexOutOfRangeException for an unknown name.
        /// </summary>
        public BIGHistoryComunication(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = System.Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["COMMUNICATION_KIND"]))
                kind = (Communications_Kind)Convert.ToInt32(Reader["COMMUNICATION_KIND"]);

            if (!DBNull.Value.Equals(Reader["IN_OUT"]))
                inout = (Communications_InOut)Convert.ToInt32(Reader["IN_OUT"]);

            if (!DBNull.Value.Equals(Reader["GUID_FINAL_GATEWAY"]))
                instanceguid                            = Reader["GUID_FINAL_GATEWAY"].ToString();

            if (!DBNull.Value.Equals(Reader["CLIENT_WORKSTATION"]))
                workstation                             = Reader["CLIENT_WORKSTATION"].ToString();

            // Convert.ToInt32 throws if the stored value can't be converted, for example a number
            // above Int32.MaxValue, and that aborts the whole row.
            if (!DBNull.Value.Equals(Reader["ID_USER"]))
                idUser                                  = Convert.ToInt32(Reader["ID_USER"]);

            if (!DBNull.Value.Equals(Reader["NUMBER_SENDER"]))
                numberSender                            = Reader["NUMBER_SENDER"].ToString();

            if (!DBNull.Value.Equals(Reader["NUMBER_RECEIVER"]))
                numberReceiver                          = Reader["NUMBER_RECEIVER"].ToString();

            if (!DBNull.Value.Equals(Reader["MAIL_SENDER"]))
                mailSender                              = Reader["MAIL_SENDER"].ToString();

            if (!DBNull.Value.Equals(Reader["MAIL_RECEIVER"]))
                mailReceiver                            = Reader["MAIL_RECEIVER"].ToString();

            // Both operation timestamps go through ToString. If the column is a datetime, the text
            // therefore follows the current culture's date format, and the same value reads
            // differently under two cultures.
            if (!DBNull.Value.Equals(Reader["TIMESTAMP_START_OPERATION"]))
                timeStartOperation                      = Reader["TIMESTAMP_START_OPERATION"].ToString();

            if (!DBNull.Value.Equals(Reader["TIMESTAMP_END_OPERATION"]))
                timeEndOperation                        = Reader["TIMESTAMP_END_OPERATION"].ToString();

            if (!DBNull.Value.Equals(Reader["TEXT1"]))
                text                                    = Reader["TEXT1"].ToString();

            if (!DBNull.Value.Equals(Reader["TEXT2"]))
                text1                                   = Reader["TEXT2"].ToString();

            // Uses the same unchecked enum cast as the kind column; a null RESULT leaves
            // NOT_EXECUTED in place.
            if (!DBNull.Value.Equals(Reader["RESULT"]))
                result                                  = (Communications_Result)Convert.ToInt32(Reader["RESULT"]);

            if (!DBNull.Value.Equals(Reader["USERNAME"]))
                username                                = Reader["USERNAME"].ToString();

            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                timestamp                               = Reader["TIMESTAMP"].ToString();
        }
    }
}
