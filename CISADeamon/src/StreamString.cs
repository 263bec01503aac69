// StreamString, written from its callers in BIGCISADeamon (no part holds it): reads and writes
// strings on the pipe, each as a two-byte big-endian length followed by the string in UTF-16.
using System;
using System.IO;
using System.Text;

namespace CISADeamon
{
    public class StreamString
    {
        private readonly Stream ioStream;
        private readonly UnicodeEncoding streamEncoding = new UnicodeEncoding();

        public StreamString(Stream ioStream)
        {
            this.ioStream = ioStream;
        }

        public string ReadString()
        {
            int high = ioStream.ReadByte();
            int low = ioStream.ReadByte();
            if (high < 0 || low < 0)
                throw new EndOfStreamException("Pipe closed by the client");
            int len = high * 256 + low;
            byte[] inBuffer = new byte[len];
            int read = 0;
            while (read < len)
            {
                int n = ioStream.Read(inBuffer, read, len - read);
                if (n <= 0)
                    throw new EndOfStreamException("Pipe closed by the client");
                read += n;
            }
            return streamEncoding.GetString(inBuffer);
        }

        public int WriteString(string outString)
        {
            byte[] outBuffer = streamEncoding.GetBytes(outString);
            int len = Math.Min(outBuffer.Length, ushort.MaxValue);
            ioStream.WriteByte((byte)(len / 256));
            ioStream.WriteByte((byte)(len & 255));
            ioStream.Write(outBuffer, 0, len);
            ioStream.Flush();
            return outBuffer.Length + 2;
        }
    }
}
