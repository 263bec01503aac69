/*
 * Splits the host string into a server part and a path, puts the port between them, and appends
 * the local file's name to build the target address. The local file is then streamed into an FTP
 * upload request, and the server's response is read before the method reports success.
 */
using System;
using System.Net;
using System.IO;

namespace BIG.Static
{
    /// <summary>
    /// Uploads one local file to an FTP folder, with the port applied separately. Returns false on
    /// any exception, including a missing local file.
    /// </summary>
    public static class FTP
    {
        public static bool UploadFileToFTPServer(string Host, int Port, string Username, string Password, string Filename)
        {
            bool ret = false;

            try
            {
                string h = Host;
                string p = "";
                if (Host.IndexOf("/", Host.IndexOf("//", 0) + 2) > -1)
                {
                    h = Host.Substring(0, Host.IndexOf("/", Host.IndexOf("//", 0) + 2));
                    p = Host.Substring(Host.IndexOf("/", Host.IndexOf("//", 0) + 2));
                }

                // With no path, p becomes "/", so the file name always follows a slash.
                if (!p.EndsWith("/"))
                    p += "/";

                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(h + ":" + Port.ToString() + p + Path.GetFileName(Filename));
                request.Method = WebRequestMethods.Ftp.UploadFile;
                // -1 means the request never times out.
                request.Timeout = -1;
                request.Credentials = new NetworkCredential(Username, Password);

                // FileShare.ReadWrite lets the file open even while another process holds it for
                // writing.
                using (FileStream streamReader = File.Open(Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {                
                    Stream streamWrite = request.GetRequestStream();
                    streamReader.CopyTo(streamWrite);
                    streamWrite.Close();
                }                
                // The server's reply is only read after the request stream is closed. GetResponse
                // throws on an FTP error reply, which the catch turns into false.
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                response.Close();

                ret = true;
            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }
    }    
}
