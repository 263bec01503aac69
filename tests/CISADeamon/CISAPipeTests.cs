using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using Xunit;

namespace BIG.Tests
{
    // The CISA daemon as its README start command runs it: a named pipe "CISAPipe" that encodes and
    // decodes card buffers through the CISA encoder library (stubs/CISA), one client at a time.
    public class CISAPipeTests
    {
        static void Write(Stream pipe, string text)
        {
            byte[] data = Encoding.Unicode.GetBytes(text);
            pipe.WriteByte((byte)(data.Length / 256));
            pipe.WriteByte((byte)(data.Length & 255));
            pipe.Write(data, 0, data.Length);
            pipe.Flush();
        }

        static string Read(Stream pipe)
        {
            int len = pipe.ReadByte() * 256 + pipe.ReadByte();
            byte[] data = new byte[len];
            int read = 0;
            while (read < len) read += pipe.Read(data, read, len - read);
            return Encoding.Unicode.GetString(data);
        }

        static string Ask(Stream pipe, string request)
        {
            Write(pipe, request);
            return Read(pipe);
        }

        [Fact]
        public void EncodesACardDecodesItBackAndAnswersBadRequestsWithTheirCodes()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "CISADeamon.exe") + "\"") { UseShellExecute = false, WorkingDirectory = bin };
            using (Process daemon = Process.Start(psi))
            using (var pipe = new NamedPipeClientStream(".", "CISAPipe", PipeDirection.InOut))
            {
                try
                {
                    pipe.Connect(30000);
                    string encoded = Ask(pipe, "CISAGETBUFFERTOWRITE$0|01-06-2025 14:00|05-06-2025 11:30|101|STD|Mario Rossi|0|0|1|1|1111111%08:00%12:00%14:00%18:00");
                    Assert.StartsWith("0|", encoded);
                    string buffer = encoded.Substring(2);
                    Assert.Equal(442, buffer.Length);

                    string card = Ask(pipe, "CISABUFFER2CARD$" + buffer);
                    Assert.StartsWith("0|", card);
                    Assert.Contains("05-06-2025 11:30", card);
                    Assert.Contains("101", card);
                    Assert.Contains("Mario Rossi", card);

                    Assert.Equal("19|", Ask(pipe, "CISAGETBUFFERTOWRITE$1|2"));
                    Assert.Equal("22|", Ask(pipe, "FOO"));
                    Assert.StartsWith("19|", Ask(pipe, "CISABUFFER2CARD$00FF"));

                    Write(pipe, "STOP");
                    Assert.True(daemon.WaitForExit(30000));
                }
                finally
                {
                    if (!daemon.HasExited) daemon.Kill();
                }
            }
        }

        [Fact]
        public void ServesTheNextClientAfterOneDisconnects()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "CISADeamon.exe") + "\"") { UseShellExecute = false, WorkingDirectory = bin };
            using (Process daemon = Process.Start(psi))
            {
                try
                {
                    using (var first = new NamedPipeClientStream(".", "CISAPipe", PipeDirection.InOut))
                    {
                        first.Connect(30000);
                        Assert.Equal("HELLO", Ask(first, "HELLO"));
                    }
                    using (var second = new NamedPipeClientStream(".", "CISAPipe", PipeDirection.InOut))
                    {
                        second.Connect(30000);
                        Assert.Equal("HELLO", Ask(second, "HELLO"));
                        Write(second, "STOP");
                        Assert.True(daemon.WaitForExit(30000));
                    }
                }
                finally
                {
                    if (!daemon.HasExited) daemon.Kill();
                }
            }
        }
    }
}
