// Stand-in for Chilkat.MailMan, Chilkat.Email and Chilkat.EmailBundle (the Chilkat .NET mail
// component), written from the calls in BIG.Static/src/Mail.cs. Sending goes through
// System.Net.Mail.SmtpClient (or, when SmtpHost names an existing local folder, drops the
// message there as a .eml file); receiving is a plain POP3 client (port 110) with a small MIME
// reader for subject, sender, date and attachments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace Chilkat
{
    public class MailMan
    {
        // SMTP
        public string SmtpHost { get; set; } = "";
        public int SmtpPort { get; set; } = 25;
        public string SmtpUsername { get; set; } = "";
        public string SmtpPassword { get; set; } = "";
        /// <summary>
        /// TLS on the SMTP connection. SmtpClient starts it with STARTTLS; a server that only
        /// speaks implicit TLS (port 465) is not reached.
        /// </summary>
        public bool SmtpSsl { get; set; }
        public bool StartTLS { get; set; }

        // POP3
        public string MailHost { get; set; } = "";
        public string PopUsername { get; set; } = "";
        public string PopPassword { get; set; } = "";

        public bool LastMethodSuccess { get; private set; }
        public string LastErrorText { get; private set; } = "";

        /// <summary>
        /// The stand-in needs no unlocking: always true.
        /// </summary>
        public bool UnlockComponent(string unlockCode)
        {
            return true;
        }

        #region SMTP

        public bool SendEmail(Email email)
        {
            try
            {
                using (MailMessage message = email.ToMailMessage())
                {
                    string host = Zip.Native(SmtpHost ?? "");
                    if (host.Length > 0 && Directory.Exists(host))
                    {
                        using (SmtpClient drop = new SmtpClient())
                        {
                            drop.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                            drop.PickupDirectoryLocation = Path.GetFullPath(host);
                            drop.Send(message);
                        }
                    }
                    else
                    {
                        using (SmtpClient client = new SmtpClient(SmtpHost, SmtpPort))
                        {
                            client.EnableSsl = SmtpSsl || StartTLS;
                            if (!string.IsNullOrEmpty(SmtpUsername))
                                client.Credentials = new NetworkCredential(SmtpUsername, SmtpPassword);
                            client.Send(message);
                        }
                    }
                }
                return Succeeded();
            }
            catch (Exception ex)
            {
                return Failed(ex);
            }
        }

        /// <summary>
        /// SmtpClient closes its connection after each message: nothing left to close.
        /// </summary>
        public bool CloseSmtpConnection()
        {
            return Succeeded();
        }

        #endregion

        #region POP3

        /// <summary>
        /// Every message of the mailbox, left on the server.
        /// </summary>
        public EmailBundle CopyMail()
        {
            try
            {
                EmailBundle bundle = new EmailBundle();
                using (Pop3 pop = Pop3.Connect(MailHost, PopUsername, PopPassword))
                {
                    foreach (KeyValuePair<int, string> message in pop.List())
                        bundle.AddEmail(Email.Parse(pop.Retrieve(message.Key, -1), message.Value));
                    pop.Quit();
                }
                Succeeded();
                return bundle;
            }
            catch (Exception ex)
            {
                Failed(ex);
                return null;
            }
        }

        /// <summary>
        /// Headers (and numBodyLines lines of body) of every message of the mailbox.
        /// </summary>
        public EmailBundle GetAllHeaders(int numBodyLines)
        {
            try
            {
                EmailBundle bundle = new EmailBundle();
                using (Pop3 pop = Pop3.Connect(MailHost, PopUsername, PopPassword))
                {
                    foreach (KeyValuePair<int, string> message in pop.List())
                        bundle.AddEmail(Email.Parse(pop.Retrieve(message.Key, Math.Max(numBodyLines, 0)), message.Value));
                    pop.Quit();
                }
                Succeeded();
                return bundle;
            }
            catch (Exception ex)
            {
                Failed(ex);
                return null;
            }
        }

        /// <summary>
        /// The whole message of an email read with GetAllHeaders (found by its UIDL).
        /// </summary>
        public Email GetFullEmail(Email email)
        {
            try
            {
                Email result = null;
                using (Pop3 pop = Pop3.Connect(MailHost, PopUsername, PopPassword))
                {
                    int number = pop.List().FirstOrDefault(m => m.Value == email.Uidl).Key;
                    if (number > 0)
                        result = Email.Parse(pop.Retrieve(number, -1), email.Uidl);
                    pop.Quit();
                }
                if (result == null)
                    throw new InvalidOperationException("Message no longer on the server");
                Succeeded();
                return result;
            }
            catch (Exception ex)
            {
                Failed(ex);
                return null;
            }
        }

        /// <summary>
        /// Deletes the message (found by its UIDL) from the server.
        /// </summary>
        public bool DeleteEmail(Email email)
        {
            try
            {
                using (Pop3 pop = Pop3.Connect(MailHost, PopUsername, PopPassword))
                {
                    int number = pop.List().FirstOrDefault(m => m.Value == email.Uidl).Key;
                    if (number <= 0)
                        throw new InvalidOperationException("Message no longer on the server");
                    pop.Command("DELE " + number.ToString(CultureInfo.InvariantCulture));
                    pop.Quit();
                }
                return Succeeded();
            }
            catch (Exception ex)
            {
                return Failed(ex);
            }
        }

        #endregion

        private bool Succeeded()
        {
            LastMethodSuccess = true;
            LastErrorText = "";
            return true;
        }

        private bool Failed(Exception ex)
        {
            LastMethodSuccess = false;
            LastErrorText = ex.Message + (ex.InnerException != null ? " " + ex.InnerException.Message : "");
            return false;
        }
    }

    public class EmailBundle
    {
        private readonly List<Email> emails = new List<Email>();

        public int MessageCount { get { return emails.Count; } }

        public Email GetEmail(int index)
        {
            return index >= 0 && index < emails.Count ? emails[index] : null;
        }

        public bool AddEmail(Email email)
        {
            if (email == null)
                return false;
            emails.Add(email);
            return true;
        }
    }

    public class Email
    {
        private class Part
        {
            public string Name;
            public byte[] Data;
            public string ContentType;
            public string ContentId;
        }

        private readonly List<KeyValuePair<string, string>> to = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> cc = new List<KeyValuePair<string, string>>();
        private readonly List<Part> attachments = new List<Part>();
        private readonly List<Part> related = new List<Part>();
        private string htmlBody;

        public string Subject { get; set; } = "";
        public string Body { get; set; } = "";
        public string From { get; set; } = "";
        public string FromName { get; set; } = "";
        public string FromAddress { get; set; } = "";
        public DateTime EmailDate { get; set; } = DateTime.Now;
        /// <summary>
        /// Whether SaveAllAttachments replaces files already in the folder.
        /// </summary>
        public bool OverwriteExisting { get; set; } = true;

        /// <summary>
        /// POP3 unique id of a received message.
        /// </summary>
        internal string Uidl { get; set; } = "";

        public int NumAttachments { get { return attachments.Count; } }

        public void SetHtmlBody(string html)
        {
            htmlBody = html ?? "";
            Body = htmlBody;
        }

        public bool AddTo(string friendlyName, string emailAddress)
        {
            if (string.IsNullOrWhiteSpace(emailAddress))
                return false;
            to.Add(new KeyValuePair<string, string>(friendlyName, emailAddress.Trim()));
            return true;
        }

        public bool AddCC(string friendlyName, string emailAddress)
        {
            if (string.IsNullOrWhiteSpace(emailAddress))
                return false;
            cc.Add(new KeyValuePair<string, string>(friendlyName, emailAddress.Trim()));
            return true;
        }

        /// <summary>
        /// Adds data the HTML body shows inline; returns the Content-ID to write as "cid:ID".
        /// </summary>
        public string AddRelatedData(string fileName, byte[] inData)
        {
            string cid = Guid.NewGuid().ToString("N") + "@" + (fileName ?? "related");
            related.Add(new Part { Name = fileName, Data = inData ?? new byte[0], ContentType = MimeTypeOf(fileName), ContentId = cid });
            return cid;
        }

        public bool AddDataAttachment2(string fileName, byte[] content, string contentType)
        {
            attachments.Add(new Part { Name = fileName, Data = content ?? new byte[0], ContentType = string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType });
            return true;
        }

        /// <summary>
        /// Writes every attachment into dirPath under its file name; an existing file is kept
        /// when OverwriteExisting is false.
        /// </summary>
        public bool SaveAllAttachments(string dirPath)
        {
            try
            {
                string directory = Zip.Native(dirPath);
                Directory.CreateDirectory(directory);
                foreach (Part attachment in attachments)
                {
                    string name = Path.GetFileName(Zip.Native(attachment.Name ?? ""));
                    if (name.Length == 0)
                        name = Guid.NewGuid().ToString("N") + ".dat";
                    string target = Path.Combine(directory, name);
                    if (File.Exists(target) && !OverwriteExisting)
                        continue;
                    File.WriteAllBytes(target, attachment.Data);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal MailMessage ToMailMessage()
        {
            MailMessage message = new MailMessage();
            string fromAddress = !string.IsNullOrEmpty(FromAddress) ? FromAddress : From;
            message.From = string.IsNullOrEmpty(FromName) ? new MailAddress(fromAddress) : new MailAddress(fromAddress, FromName);
            foreach (KeyValuePair<string, string> address in to)
                message.To.Add(new MailAddress(address.Value));
            foreach (KeyValuePair<string, string> address in cc)
                message.CC.Add(new MailAddress(address.Value));
            message.Subject = Subject ?? "";
            message.SubjectEncoding = Encoding.UTF8;
            message.BodyEncoding = Encoding.UTF8;
            if (htmlBody != null)
            {
                AlternateView view = AlternateView.CreateAlternateViewFromString(htmlBody, Encoding.UTF8, MediaTypeNames.Text.Html);
                foreach (Part part in related)
                {
                    LinkedResource resource = new LinkedResource(new MemoryStream(part.Data), part.ContentType);
                    resource.ContentId = part.ContentId;
                    view.LinkedResources.Add(resource);
                }
                message.AlternateViews.Add(view);
            }
            else
            {
                message.Body = Body ?? "";
            }
            foreach (Part part in attachments)
                message.Attachments.Add(new Attachment(new MemoryStream(part.Data), part.Name, part.ContentType));
            return message;
        }

        private static string MimeTypeOf(string fileName)
        {
            switch ((Path.GetExtension(fileName ?? "") ?? "").ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".png":
                    return "image/png";
                case ".gif":
                    return "image/gif";
                default:
                    return "application/octet-stream";
            }
        }

        #region MIME reading

        internal static Email Parse(string raw, string uidl)
        {
            Email email = new Email();
            email.Uidl = uidl ?? "";
            email.ParsePart(raw, true);
            return email;
        }

        private void ParsePart(string raw, bool top)
        {
            string headerText, body;
            int split = raw.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (split < 0)
            {
                headerText = raw;
                body = "";
            }
            else
            {
                headerText = raw.Substring(0, split);
                body = raw.Substring(split + 4);
            }
            Dictionary<string, string> headers = ParseHeaders(headerText);

            if (top)
            {
                Subject = DecodeWords(Header(headers, "subject"));
                From = DecodeWords(Header(headers, "from"));
                try
                {
                    MailAddress address = new MailAddress(From);
                    FromAddress = address.Address;
                    FromName = address.DisplayName;
                }
                catch (Exception)
                {
                    FromAddress = From.Trim();
                }
                DateTimeOffset date;
                string dateText = Regex.Replace(Header(headers, "date"), @"\s*\([^)]*\)\s*$", "");
                dateText = Regex.Replace(dateText, @"^\s*[A-Za-z]{3},\s*", "");
                if (DateTimeOffset.TryParseExact(dateText, new string[] { "d MMM yyyy HH:mm:ss zzz", "d MMM yyyy HH:mm zzz", "d MMM yyyy HH:mm:ss", "d MMM yyyy HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date)
                    || DateTimeOffset.TryParse(dateText, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date))
                    EmailDate = date.LocalDateTime;
            }

            string contentType = Header(headers, "content-type");
            string disposition = Header(headers, "content-disposition");
            string boundary = Parameter(contentType, "boundary");
            if (contentType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) && boundary.Length > 0)
            {
                string delimiter = "--" + boundary;
                string[] pieces = body.Split(new string[] { delimiter }, StringSplitOptions.None);
                for (int i = 1; i < pieces.Length; i++)
                {
                    string piece = pieces[i];
                    if (piece.StartsWith("--"))
                        break;
                    if (piece.StartsWith("\r\n"))
                        piece = piece.Substring(2);
                    ParsePart(piece, false);
                }
                return;
            }

            byte[] data = DecodeBody(body, Header(headers, "content-transfer-encoding"));
            string fileName = DecodeWords(Parameter(disposition, "filename"));
            if (fileName.Length == 0)
                fileName = DecodeWords(Parameter(contentType, "name"));
            bool isAttachment = disposition.StartsWith("attachment", StringComparison.OrdinalIgnoreCase) || fileName.Length > 0;
            if (isAttachment && !top)
            {
                attachments.Add(new Part { Name = fileName, Data = data, ContentType = contentType.Split(';')[0].Trim() });
            }
            else if (contentType.Length == 0 || contentType.StartsWith("text/", StringComparison.OrdinalIgnoreCase))
            {
                string charset = Parameter(contentType, "charset");
                Encoding encoding;
                try { encoding = charset.Length > 0 ? Encoding.GetEncoding(charset) : Encoding.UTF8; }
                catch (Exception) { encoding = Encoding.UTF8; }
                string text = encoding.GetString(data);
                if (contentType.StartsWith("text/html", StringComparison.OrdinalIgnoreCase))
                    htmlBody = text;
                if (Body.Length == 0 || !contentType.StartsWith("text/html", StringComparison.OrdinalIgnoreCase))
                    Body = text;
            }
        }

        private static Dictionary<string, string> ParseHeaders(string headerText)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string unfolded = Regex.Replace(headerText, @"\r\n[ \t]+", " ");
            foreach (string line in unfolded.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = line.IndexOf(':');
                if (colon <= 0)
                    continue;
                string name = line.Substring(0, colon).Trim();
                if (!headers.ContainsKey(name))
                    headers[name] = line.Substring(colon + 1).Trim();
            }
            return headers;
        }

        private static string Header(Dictionary<string, string> headers, string name)
        {
            string value;
            return headers.TryGetValue(name, out value) ? value : "";
        }

        private static string Parameter(string headerValue, string name)
        {
            Match match = Regex.Match(headerValue ?? "", @"(?:^|;)\s*" + Regex.Escape(name) + @"\*?\s*=\s*(?:""([^""]*)""|([^;\s]*))", RegexOptions.IgnoreCase);
            if (!match.Success)
                return "";
            return match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value;
        }

        private static byte[] DecodeBody(string body, string transferEncoding)
        {
            string encoding = (transferEncoding ?? "").Trim().ToLowerInvariant();
            if (encoding == "base64")
                return Convert.FromBase64String(Regex.Replace(body, @"[^A-Za-z0-9+/=]", ""));
            if (encoding == "quoted-printable")
                return DecodeQuotedPrintable(body, false);
            return Encoding.GetEncoding(28591).GetBytes(body);
        }

        private static byte[] DecodeQuotedPrintable(string text, bool underscoreIsSpace)
        {
            List<byte> result = new List<byte>();
            byte[] bytes = Encoding.GetEncoding(28591).GetBytes(text.Replace("=\r\n", ""));
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == '=' && i + 2 < bytes.Length && Uri.IsHexDigit((char)bytes[i + 1]) && Uri.IsHexDigit((char)bytes[i + 2]))
                {
                    result.Add(Convert.ToByte(((char)bytes[i + 1]).ToString() + (char)bytes[i + 2], 16));
                    i += 2;
                }
                else if (underscoreIsSpace && bytes[i] == '_')
                {
                    result.Add((byte)' ');
                }
                else
                {
                    result.Add(bytes[i]);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// RFC 2047 encoded words (=?charset?B|Q?text?=) decoded.
        /// </summary>
        private static string DecodeWords(string text)
        {
            return Regex.Replace(text ?? "", @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=(\s+(?==\?))?", m =>
            {
                try
                {
                    Encoding encoding = Encoding.GetEncoding(m.Groups[1].Value);
                    byte[] data = m.Groups[2].Value.ToUpperInvariant() == "B" ? Convert.FromBase64String(m.Groups[3].Value) : DecodeQuotedPrintable(m.Groups[3].Value, true);
                    return encoding.GetString(data);
                }
                catch (Exception)
                {
                    return m.Value;
                }
            });
        }

        #endregion
    }

    /// <summary>
    /// Plain POP3 session (RFC 1939) on port 110.
    /// </summary>
    internal class Pop3 : IDisposable
    {
        private const int POP3_PORT = 110;
        private TcpClient client;
        private StreamReader reader;
        private Stream stream;

        public static Pop3 Connect(string host, string user, string password)
        {
            Pop3 pop = new Pop3();
            pop.client = new TcpClient();
            pop.client.ReceiveTimeout = 30000;
            pop.client.SendTimeout = 30000;
            pop.client.Connect(host, POP3_PORT);
            pop.stream = pop.client.GetStream();
            pop.reader = new StreamReader(pop.stream, Encoding.GetEncoding(28591));
            pop.ReadStatus();
            pop.Command("USER " + user);
            pop.Command("PASS " + password);
            return pop;
        }

        public string Command(string command)
        {
            byte[] data = Encoding.GetEncoding(28591).GetBytes(command + "\r\n");
            stream.Write(data, 0, data.Length);
            return ReadStatus();
        }

        private string ReadStatus()
        {
            string line = reader.ReadLine();
            if (line == null)
                throw new IOException("POP3 connection closed");
            if (!line.StartsWith("+OK"))
                throw new InvalidOperationException("POP3: " + line);
            return line;
        }

        private string ReadMultiline()
        {
            StringBuilder builder = new StringBuilder();
            string line;
            while ((line = reader.ReadLine()) != null && line != ".")
                builder.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
            return builder.ToString();
        }

        /// <summary>
        /// Message numbers and their unique ids (UIDL).
        /// </summary>
        public List<KeyValuePair<int, string>> List()
        {
            Command("UIDL");
            List<KeyValuePair<int, string>> result = new List<KeyValuePair<int, string>>();
            foreach (string line in ReadMultiline().Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = line.Split(new char[] { ' ' }, 2);
                int number;
                if (parts.Length == 2 && int.TryParse(parts[0], out number))
                    result.Add(new KeyValuePair<int, string>(number, parts[1].Trim()));
            }
            return result;
        }

        /// <summary>
        /// The whole message (bodyLines &lt; 0, RETR) or its headers and bodyLines lines (TOP).
        /// </summary>
        public string Retrieve(int number, int bodyLines)
        {
            Command(bodyLines < 0 ? "RETR " + number.ToString(CultureInfo.InvariantCulture) : "TOP " + number.ToString(CultureInfo.InvariantCulture) + " " + bodyLines.ToString(CultureInfo.InvariantCulture));
            return ReadMultiline();
        }

        public void Quit()
        {
            Command("QUIT");
        }

        public void Dispose()
        {
            if (reader != null)
                reader.Dispose();
            if (client != null)
                client.Close();
        }
    }
}
