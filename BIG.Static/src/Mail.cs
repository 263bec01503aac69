/*
 * Sends mail over SMTP and downloads POP3 attachments through the Chilkat MailMan component. It
 * also writes one row per send attempt into the LOG_COMMUNICATIONS table. Every send overload ends
 * in the full SendMailWithAttachments, which builds the message, sends it, closes the SMTP
 * connection and then calls InsertCommunicationRow with the outcome. Sends in one process are
 * serialized on a shared lock. Overloads without an out message drop the error text and return
 * only the success flag.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Collections.Generic;

namespace BIG.Static
{
    public static class Mail
    {
        /// <summary>
        /// Passed to UnlockComponent on each new MailMan before it is used.
        /// </summary>
        private const string CHILKAT_UNLOCK_KEY = "CHILKAT_UNLOCK_CODE_PLACEHOLDER";
        /// <summary>
        /// Shared by every SendMailWithAttachments call; DownloadAttachmentFromMailInFolder does
        /// not take it.
        /// </summary>
        static object mailLockObject = new object();

        /// <summary>
        /// Saves the attachments of POP3 mails into DirPath. With an empty SenderEmailAddress it
        /// copies every mail in the mailbox. Otherwise it downloads only messages whose From
        /// address matches, and mails without attachments are skipped. On false, ExceptionMessage
        /// holds the POP3 or save error, or the message of any exception thrown.
        /// </summary>
        public static bool DownloadAttachmentFromMailInFolder(string MailServer, string PopUser, string PopPassword, string DirPath, out string ExceptionMessage, string SenderEmailAddress = "", bool DeleteMailReaded = false)
        {
            bool ret = true;
            ExceptionMessage = "";

            try
            {
                Chilkat.MailMan mailman = new Chilkat.MailMan();
                bool success = mailman.UnlockComponent(CHILKAT_UNLOCK_KEY);
                if (!success)
                    return ret;

                mailman.MailHost = MailServer;
                mailman.PopUsername = PopUser;
                mailman.PopPassword = PopPassword;

                Chilkat.EmailBundle bundle;
                if (SenderEmailAddress == "")
                {
                    // Retrieves all emails from the default Inbox mailbox
                    // Note: Retrieval does *not* remove the emails from the
                    // POP3 server.
                    bundle = mailman.CopyMail();
                    if (mailman.LastMethodSuccess != true)
                    {
                        ExceptionMessage = "Error copying mail from POP3 server: " + mailman.LastErrorText;
                        return false;
                    }
                }
                else
                {
                    // Copy locally only mails sender from SenderEmailAddress
                    bundle = new Chilkat.EmailBundle();

                    // Only headers are fetched first, so that just the matching messages need a
                    // full download below.
                    Chilkat.EmailBundle headerBundle = mailman.GetAllHeaders(0);
                    if (mailman.LastMethodSuccess != true)
                    {
                        ExceptionMessage = "Error reading mail header from POP3 server: " + mailman.LastErrorText;
                        return false;
                    }
                    Chilkat.Email emailTMP = null;
                    for(int i = 0; i< headerBundle.MessageCount;i++)
                    {
                        emailTMP = headerBundle.GetEmail(i);
                        if (emailTMP.FromAddress.Trim().ToUpper() == SenderEmailAddress.Trim().ToUpper())
                        {
                            // The header-only copy is swapped for the full message, because its
                            // attachments are needed by the save loop.
                            emailTMP = mailman.GetFullEmail(emailTMP);
                            bundle.AddEmail(emailTMP);
                        }
                    }
                }

                int i2;
                int n;
                n = bundle.MessageCount;
                Chilkat.Email email = null;

                for (i2 = 0; i2 < n; i2++)
                {
                    email = bundle.GetEmail(i2);

                    if (email.NumAttachments > 0)
                    {
                        // Stops a file already in DirPath from being replaced by an attachment
                        // with the same name.
                        email.OverwriteExisting = false;
                        if (!email.SaveAllAttachments(DirPath))
                        {
                            ExceptionMessage = "Error saving attachment to folder " + DirPath + ": " + mailman.LastErrorText;
                            return false;
                        }

                        // Deletion is tried only when requested, and only for mails that had
                        // attachments; mails without any stay on the server. A save or delete
                        // failure stops the loop, so later mails are left unprocessed.
                        if (DeleteMailReaded && !mailman.DeleteEmail(email))
                        {
                            ExceptionMessage = "Error deleting email sended from " + email.FromAddress + " on date " + email.EmailDate.ToString() + ": " + mailman.LastErrorText;
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a bad DirPath or a connection failure, ends up here and
                // makes the method return false.
                ExceptionMessage = ex.Message;
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Write a row inside Comunication log table
        /// </summary>
        private static bool InsertCommunicationRow(string SenderMail, string ReceiverMail, string MessageObject, string MessageBody, bool Sended, out string ExceptionMessage)
        {


            // Returns true when the log row was inserted. On false, ExceptionMessage holds the
            // database error.
            bool ret = true;
            ExceptionMessage = "";
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection();
            try
            {
                // The stored connection string is read through Registry.GetKeyFromReg from the
                // WelbeRia2 key, then converted by ConnectionString.GetConnectionStringForDotNet2
                // before the connection opens.
                conn.ConnectionString = ConnectionString.GetConnectionStringForDotNet2(Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "DBConnectionString", "", false, null));
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = System.Data.CommandType.Text;
                conn.Open();

                
                // The send outcome becomes a result code, Sended or SendFailed, and its integer
                // value is written to the RESULT column.
                Enum.Communications_Result result = Enum.Communications_Result.Sended;
                if (Sended == false)
                    result = Enum.Communications_Result.SendFailed;

                // Kind, direction, workstation and user id are fixed values in the SQL text. Start
                // and end timestamps both come from the client clock at this moment, while
                // TIMESTAMP uses the server's GETDATE. Only the addresses, subject and body go in
                // as parameters.
                cmd.CommandText =
                    "INSERT INTO [LOG_COMMUNICATIONS] " +
                    "(COMMUNICATION_KIND, IN_OUT, [GUID_FINAL_GATEWAY], [CLIENT_WORKSTATION], [ID_USER], " + //5
                    " [NUMBER_SENDER],[NUMBER_RECEIVER],[MAIL_SENDER],[MAIL_RECEIVER],"+
                     "TIMESTAMP_START_OPERATION,TIMESTAMP_END_OPERATION,[TEXT1],[TEXT2],"+
                     "RESULT,USERNAME,TIMESTAMP)" +
                    "values " +
                    "(" + (int)Enum.Communications_Kind.Mail + "," + ((int)Enum.Communications_InOut.Out).ToString() + ",'','OMNIA', -1," +
                    "'','',@MailSender,@MailReceiver," +
                    Conversion.DateTimeToSQL(System.DateTime.Now) + "," + Conversion.DateTimeToSQL(System.DateTime.Now) + "," + 
                    "@Text1,@Text2," +
                    "'" + Convert.ToString((int)result) + "','Omnia',GETDATE());";
                // A null value would leave the parameter unsent and make SqlCommand fail. Each
                // null is therefore replaced by an empty string.
                cmd.Parameters.AddWithValue("@MailSender", (object)SenderMail ?? "");
                cmd.Parameters.AddWithValue("@MailReceiver", (object)ReceiverMail ?? "");
                cmd.Parameters.AddWithValue("@Text1", (object)MessageObject ?? "");
                cmd.Parameters.AddWithValue("@Text2", (object)MessageBody ?? "");

                cmd.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception ex)
            {
                ExceptionMessage = ex.Message;
                ret = false;
            }
            finally
            {
                // Closes the connection when an error occurs after Open, so it is never left open.
                if (conn != null)
                    if (conn.State != System.Data.ConnectionState.Closed)
                        conn.Close();
            }
            return ret;
        }

        /// <summary>
        /// Reads input from its current position to the end, in 16 KB chunks, into one byte array.
        /// For a 40 KB stream the reads return 16, 16 and 8 KB, then 0, which ends the loop. The
        /// input's position is not reset and the stream is not closed.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Core send that all other send overloads reach. It returns true only if both the send and
        /// the closing of the SMTP connection succeed. A log row is written whatever the outcome.
        /// If that write fails, its error replaces ExceptionMessage, but the return value is
        /// unchanged.
        /// </summary>
        public static bool SendMailWithAttachments(string MailServer, int Port, string SMTPUser, string SMTPPassword, string SenderName, string SenderMail, string ReceiverMail, string MessageObject, string MessageBody, MailPriority Priority, ref List<Attachment> Attachments, out string ExceptionMessage, bool EnableSSL = false, bool EnableTLS = false, string MailReceiversCC = "")
        {
            ExceptionMessage = "";
            bool ret = true;
           
            try
            {
                //Il lock serve per evitare exception di concorrenza con la classe singleton
                //in chilKat che causano exception .
                lock (mailLockObject)
                {
                    Chilkat.MailMan mailman = new Chilkat.MailMan();

                    bool success = mailman.UnlockComponent(CHILKAT_UNLOCK_KEY);

                    mailman.SmtpHost = MailServer;
                    mailman.SmtpPort = Port;
                    
                    // With an empty user, no SMTP credentials are set and the server is contacted
                    // without login.
                    if(SMTPUser != "")
                    {
                        mailman.SmtpUsername = SMTPUser;
                        mailman.SmtpPassword = SMTPPassword;
                    }

                    // SSL is always set from its flag, while StartTLS is switched on only when
                    // asked for.
                    mailman.SmtpSsl = EnableSSL;

                    if (EnableTLS)
                        mailman.StartTLS = true;

                    Chilkat.Email email = new Chilkat.Email();
                    email.Subject = MessageObject;

                    // Any body containing "html" in any letter case has every CR and LF removed
                    // before the HTML check.
                    if (MessageBody.ToUpper().Contains("HTML"))
                    {
                        MessageBody = MessageBody.Replace("\r", "");
                        MessageBody = MessageBody.Replace("\n", "");
                    }

                    // In an HTML body, each inline base64 image becomes a related MIME part
                    // referenced by cid. Otherwise the body is sent as plain text.
                    if (MessageBody.IsValidHTML())
                    {
                        // Matching ignores case but needs exactly one space and a double quote. A
                        // tag written as <img  src= or with single quotes stays as it is.
                        int index = MessageBody.IndexOf("<IMG src=\"data:image", 0, StringComparison.CurrentCultureIgnoreCase);
                        int j = 1;
                        List<LinkedResource> LRl = new List<LinkedResource>();
                        // The search restarts from 0 each time, because a rewritten tag no longer
                        // contains "data:image" and so cannot be found again.
                        for (; index >= 0; index = MessageBody.IndexOf("<IMG src=\"data:image", 0, StringComparison.CurrentCultureIgnoreCase))
                        {
                            int start = MessageBody.IndexOf(",", index, StringComparison.CurrentCultureIgnoreCase);
                            int end = MessageBody.IndexOf("\"", start, StringComparison.CurrentCultureIgnoreCase);
                            // The text between the first comma after the tag start and the next
                            // double quote is decoded. Invalid base64 throws, which makes the
                            // whole send fail in the catch below.
                            var str = Convert.FromBase64String(MessageBody.Substring(start + 1, end - start - 1));

                            // Each image is named EmbeddedContent_1.jpg, EmbeddedContent_2.jpg and
                            // so on, whatever its real type.
                            string cidName = email.AddRelatedData("EmbeddedContent_" + j.ToString() + ".jpg", str);

                            // The first 10 characters kept are exactly <IMG src=", so <img
                            // src="data:image/png;base64,AAAA"> becomes <img src="cid:NAME">, with
                            // the closing quote kept from end.
                            MessageBody = MessageBody.Substring(0, index + 10) +
                                          "cid:" + cidName +
                                          MessageBody.Substring(end);

                            j++;
                        }
                        email.SetHtmlBody(MessageBody);
                    }
                    else
                    {
                        email.Body = MessageBody;
                    }

                    if (Attachments != null && Attachments.Count > 0)
                    {
                        for (int ia = 0; ia < Attachments.Count; ia++)
                        {
                            // Each stream is read from its current position, and the result is
                            // attached under the attachment's Name and MediaType.
                            email.AddDataAttachment2(Attachments[ia].Name, Mail.ReadFully(Attachments[ia].ContentStream), Attachments[ia].ContentType.MediaType);
                        }
                    }
                    email.From = SenderMail;
                    email.FromName = SenderName;
                    email.FromAddress = SenderMail;

                    // A semicolon-separated list adds each non-blank piece as it stands. A single
                    // address is trimmed first, and a blank one adds no recipient.
                    if (ReceiverMail.Contains(";"))
                    {
                        foreach (string receiver in ReceiverMail.Split(';'))
                            if (receiver.Trim().Length > 0)
                                email.AddTo(receiver, receiver);
                    }
                    else if(ReceiverMail.Trim().Length > 0)
                        email.AddTo(ReceiverMail.Trim(), ReceiverMail.Trim());
                    email.AddCC(MailReceiversCC, MailReceiversCC);
                    bool tmpret = mailman.SendEmail(email);

                    if (tmpret != true)
                    {
                        ret = false;
                        ExceptionMessage = mailman.LastErrorText;
                    }

                    // Closing runs even after a failed send. A close error then overwrites the
                    // send error text.
                    bool tmpret2 = mailman.CloseSmtpConnection();
                    if (tmpret2 != true)
                    {
                        ret = false;
                        ExceptionMessage = mailman.LastErrorText;
                    }
                }
                   
            }
            catch (Exception ex)
            {
                ExceptionMessage = ex.Message;

                // The inner message is appended directly after the outer one, with no separator.
                if (ex.InnerException != null)
                    ExceptionMessage += ex.InnerException.Message;

                ret = false;
            }

            bool errorwriting = false;
            string msgerror = "";
            // The logged body is the rewritten MessageBody, after line-break removal and cid
            // substitution, not the text the caller passed. The variable holds the insert's
            // success flag.
            errorwriting = InsertCommunicationRow(SenderMail, ReceiverMail, MessageObject, MessageBody, ret,out msgerror);
            if (errorwriting != true)
                ExceptionMessage = msgerror;
            return ret;
        } //SendMailWithAttachment
       
        /// <summary>
        /// Without credentials, the core overload gets an empty user and so sends without SMTP
        /// login and with no CC.
        /// </summary>
        public static bool SendMailWithAttachments(string MailServer, int Port, string SenderName, string SenderMail, string ReceiverMail, string MessageObject, string MessageBody, MailPriority Priority, ref List<Attachment> Attachments, out string ExceptionMessage, bool EnableSSL = false, bool EnableTLS = false)
        {
            return SendMailWithAttachments(MailServer, Port,"","", SenderName, SenderMail, ReceiverMail, MessageObject, MessageBody,Priority, ref Attachments, out ExceptionMessage, EnableSSL, EnableTLS,"");
        }

        /// <summary>
        /// Wraps a single attachment in a list; a null attachment sends the mail with none.
        /// </summary>
        public static bool SendMailWithAttachment(string MailServer, int Port, string SenderName, string SenderMail, string ReceiverMail, string MessageObject, string MessageBody, MailPriority Priority, ref Attachment Attachment, out string ExceptionMessage, bool EnableSSL = false, bool EnableTLS = false)
        {
            List<Attachment> Attachments = null;
            if (Attachment != null)
            {
                Attachments = new List<Attachment>();
                Attachments.Add(Attachment);
            }
                
            return SendMailWithAttachments(MailServer, Port, SenderName, SenderMail, ReceiverMail, MessageObject, MessageBody, Priority,ref Attachments,out ExceptionMessage, EnableSSL, EnableTLS);
        }

        /// <summary>
        /// Same as above, but passes SMTP credentials through to the core send.
        /// </summary>
        public static bool SendMailWithAttachment(string MailServer, int Port,string SMTPUser, string SMTPPassword, string SenderName, string SenderMail, string ReceiverMail, string MessageObject, string MessageBody, MailPriority Priority, ref Attachment Attachment, out string ExceptionMessage, bool EnableSSL = false, bool EnableTLS = false)
        {
            List<Attachment> Attachments = null;
            if (Attachment != null)
            {
                Attachments = new List<Attachment>();
                Attachments.Add(Attachment);
            }
            return SendMailWithAttachments(MailServer, Port, SMTPUser, SMTPPassword, SenderName, SenderMail, ReceiverMail, MessageObject, MessageBody, Priority, ref Attachments, out ExceptionMessage, EnableSSL, EnableTLS, "");
        }

        /// <summary>
        /// Sends without attachments by passing a null list, which the core overload skips.
        /// </summary>
        public static bool SendMail(string MailServer, int Port, string SenderName, string SenderMail, string ReceiverMail, string MessageObject, string MessageBody, MailPriority Priority, out string ExceptionMessage, bool EnableSSL = false, bool EnableTLS = false)
        {
            List<Attachment> Attachments = null;
            return SendMailWithAttachments(MailServer, Port, SenderName, SenderMail, ReceiverMail, MessageObject, MessageBody, Priority, ref Attachments, out ExceptionMessage, EnableSSL, EnableTLS);
        }

        /// <summary>
        /// Plain send with SMTP credentials and no attachments or CC.
        /// </summary>
        public static bool SendMail(string MailServer, int Port, string SMTPUser, string SMTPPassword, string SenderName, string SenderMail, string ReceiverMail, string MessageObject, string MessageBody, MailPriority Priority, out string ExceptionMessage, bool EnableSSL = false, bool EnableTLS = false)
        {
            List<Attachment> Attachments = null;
            return SendMailWithAttachments(MailServer, Port, SMTPUser, SMTPPassword, SenderName, SenderMail, ReceiverMail, MessageObject, MessageBody, Priority, ref Attachments, out ExceptionMessage, EnableSSL, EnableTLS, "");
        }

        /// <summary>
        /// This overload and the rest below take no out parameter; they discard the error text and
        /// return only whether the send succeeded.
        /// </summary>
        public static bool SendMailWithAttachments(string MailServer, int Port, string SMTPUser, string SMTPPassword, string SenderName, string SenderMail, string ReceiverMail, string MessageObject, string MessageBody, MailPriority Priority, ref List<Attachment> Attachments, bool EnableSSL = false, bool EnableTLS = false)
        {
            string e;
            return SendMailWithAttachments(MailServer, Port, SMTPUser, SMTPPassword, SenderName, SenderMail, ReceiverMail, MessageObject, MessageBody, Priority, ref Attachments, out e, EnableSSL, EnableTLS, "");
        }

        /// <summary>
        /// Error-discarding variant of the send without credentials.
        /// </summary>
        public static bool SendMailWithAttachments(string MailServer, int Port, string SenderName, string SenderMail, string ReceiverMail, string MessageObject, string MessageBody, MailPriority Priority, ref List<Attachment> Attachments, bool EnableSSL = false, bool EnableTLS = false)
        {
            string e;
            return SendMailWithAttachments(MailServer, Port, "","", SenderName, SenderMail, ReceiverMail, MessageObject, MessageBody, Priority, ref Attachments, out e, EnableSSL, EnableTLS,"");
        }

        /// <summary>
        /// Error-discarding variant for a single attachment without credentials.
        /// </summary>
        public static bool SendMailWithAttachment(string MailServer, int Port, string SenderName, string SenderMail, string ReceiverMail, string MessageObject, string MessageBody, MailPriority Priority, ref Attachment Attachment, bool EnableSSL = false, bool EnableTLS = false)
        {
            string e;
            return SendMailWithAttachment(MailServer, Port, SenderName, SenderMail, ReceiverMail, MessageObject, MessageBody, Priority, ref Attachment, out e, EnableSSL, EnableTLS);
        }

        /// <summary>
        /// Error-discarding variant for a single attachment with SMTP credentials.
        /// </summary>
        public static bool SendMailWithAttachment(string MailServer, int Port, string SMTPUser, string SMTPPassword, string SenderName, string SenderMail, string ReceiverMail, string MessageObject, string MessageBody, MailPriority Priority, ref Attachment Attachment, bool EnableSSL = false, bool EnableTLS = false)
        {
            string e;
            return SendMailWithAttachment(MailServer, Port, SMTPUser, SMTPPassword, SenderName, SenderMail, ReceiverMail, MessageObject, MessageBody, Priority, ref Attachment, out e, EnableSSL, EnableTLS);
        }

        /// <summary>
        /// Error-discarding SendMail without credentials.
        /// </summary>
        public static bool SendMail(string MailServer, int Port, string SenderName, string SenderMail, string ReceiverMail, string MessageObject, string MessageBody, MailPriority Priority, bool EnableSSL = false, bool EnableTLS = false)
        {
            string ex;
            return SendMail(MailServer, Port, SenderName, SenderMail, ReceiverMail, MessageObject, MessageBody, Priority, out ex, EnableSSL, EnableTLS);
        }

        /// <summary>
        /// Error-discarding SendMail with SMTP credentials.
        /// </summary>
        public static bool SendMail(string MailServer, int Port, string SMTPUser, string SMTPPassword, string SenderName, string SenderMail, string ReceiverMail, string MessageObject, string MessageBody, MailPriority Priority, bool EnableSSL = false, bool EnableTLS = false)
        {
            string ex;
            return SendMail(MailServer, Port, SMTPUser, SMTPPassword, SenderName, SenderMail, ReceiverMail, MessageObject, MessageBody, Priority, out ex,  EnableSSL, EnableTLS);
        }
    }
}
