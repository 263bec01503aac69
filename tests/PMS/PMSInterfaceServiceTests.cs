using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Parameters;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.WCS;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.GestioneAlbergo;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;
using Xunit;

namespace BIG.Tests
{
    // The PMS interface service (025) through its own connection managers, configured by its
    // App.config. No hardware key is present here, so every command to the WCS side is refused
    // by the licence check and the PMS gets the code's answer for that.
    public class PMSInterfaceServiceTests
    {
        static void Send(NetworkStream stream, string record)
        {
            byte[] frame = Encoding.ASCII.GetBytes("\x02" + record + "\x03");
            stream.Write(frame, 0, frame.Length);
        }

        // The next STX…ETX record from the service, without its framing bytes.
        static string Receive(NetworkStream stream)
        {
            StringBuilder record = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != 0x03)
            {
                Assert.NotEqual(-1, b);
                if (b != 0x02) record.Append((char)b);
            }
            return record.ToString();
        }

        // The test plays the Fidelio PMS on 127.0.0.1: link start, guest check-in, key requests.
        [Fact]
        public void FidelioPeerGetsTheLinkSetupAndAnAnswerToEachKeyRequest()
        {
            TcpListener pms = new TcpListener(IPAddress.Loopback, 0);
            pms.Start();
            int port = ((IPEndPoint)pms.LocalEndpoint).Port;
            // Start never returns: after a link drops it waits a minute and connects again. The
            // test interrupts that wait to end the thread (the service itself aborts it).
            Thread service = new Thread(() =>
            {
                try { new CFidelioSocketManager().Start(new CFidelioCommunicationParameters("127.0.0.1", port)); }
                catch (ThreadInterruptedException) { }
            });
            service.IsBackground = true;
            service.Start();
            try
            {
                var accept = pms.AcceptTcpClientAsync();
                Assert.True(accept.Wait(10000), "the service did not connect");
                using (TcpClient link = accept.Result)
                {
                    NetworkStream stream = link.GetStream();
                    stream.ReadTimeout = 20000;
                    string now = "DA" + DateTime.Now.ToString("yyMMdd") + "|TI" + DateTime.Now.ToString("HHmmss") + "|";

                    Send(stream, "LS|" + now);
                    Assert.StartsWith("LD|", Receive(stream));
                    List<string> linkRecords = new List<string>();
                    string record;
                    while (!(record = Receive(stream)).StartsWith("LA|"))
                        linkRecords.Add(record);
                    Assert.All(linkRecords, r => Assert.StartsWith("LR|RI", r));
                    Assert.Equal(new[] { "GI", "GO", "GC", "KA", "KM", "KD", "KR", "KZ" },
                                 linkRecords.Select(r => r.Substring(5, 2)).ToArray());

                    Send(stream, "LA|" + now);
                    Send(stream, "GI|G#1234|RN101|GNRossi|GFMario|GA" + DateTime.Today.ToString("yyMMdd") + "|GD" + DateTime.Today.AddDays(2).ToString("yyMMdd") + "|" + now);
                    Send(stream, "KR|G#1234|RN101|KTN|KC1|WS1|" + now);
                    Assert.StartsWith("KA|G#1234|ASBY|CTKey not present|", Receive(stream));

                    // A key type the code does not manage is refused (after the 5 s spacing of key requests).
                    Send(stream, "KR|G#1234|RN101|KTX|KC1|WS1|" + now);
                    Assert.StartsWith("KA|G#1234|ASUR|CTCommand Unexpected, Key Type not managed|", Receive(stream));
                }
            }
            finally
            {
                pms.Stop();
                // The first interrupt may land in the socket read, which the service catches and
                // goes on to its reconnect wait; a later one ends that wait.
                for (int i = 0; i < 25; i++)
                {
                    service.Interrupt();
                    if (service.Join(200)) break;
                }
            }
        }

        // The generic PMS drops KEYMANAGE.TXT in its folder and reads the answers in KEYRESPONSE.TXT.
        [Fact]
        public void GenericPMSKeyRequestsAreAnsweredInTheResponseFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "genericpms-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "KEYMANAGE.TXT"),
                "CREATEKEY||101|RES1|20300101|1200|T1|\r\n" +
                "CREATEKEY||101|RES2|20300101|1200||\r\n");
            CGenericPMSSocketManager manager = new CGenericPMSSocketManager();
            Thread service = new Thread(() => manager.Start(new CGenericPMSCommunicationParameters(dir)));
            service.IsBackground = true;
            service.Start();
            try
            {
                // The answers are read once the service has archived the request file, after its last answer. A
                // reader of KEYRESPONSE.TXT while the service appends made its next append fail under Mono, which
                // shares a file as its first open handle allows: the service's own, that lets others only read.
                for (int i = 0; i < 100 && Directory.GetFiles(dir, "*KEYMANAGE*").Length > 0; i++)
                    Thread.Sleep(100);
                string responseFile = Path.Combine(dir, "KEYRESPONSE.TXT");
                string[] answers = File.Exists(responseFile) ? File.ReadAllLines(responseFile) : new string[0];
                Assert.Equal(2, answers.Length);
                Assert.StartsWith("CREATEKEY|KO|Impossible To Find reservation|", answers[0]);
                Assert.StartsWith("CREATEKEY|KO|TerminalID is Empty|", answers[1]);
            }
            finally
            {
                manager.Stop();
                service.Join(5000);
                Directory.Delete(dir, true);
            }
        }

        // A request file left under its in-progress name is answered too when a new request file
        // comes in, instead of being dropped.
        [Fact]
        public void AnInProgressRequestFileLeftBehindIsAnsweredWhenANewOneComesIn()
        {
            string dir = Path.Combine(Path.GetTempPath(), "genericpms-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Action<string, string> drop = (name, record) =>
            {
                File.WriteAllText(Path.Combine(dir, "drop.tmp"), record + "\r\n");
                File.Move(Path.Combine(dir, "drop.tmp"), Path.Combine(dir, name));
            };
            Func<bool> waitArchived = () =>
            {
                for (int i = 0; i < 100 && Directory.GetFiles(dir, "*KEYMANAGE*").Length > 0; i++)
                    Thread.Sleep(100);
                return Directory.GetFiles(dir, "*KEYMANAGE*").Length == 0;
            };
            CGenericPMSSocketManager manager = new CGenericPMSSocketManager();
            Thread service = new Thread(() => manager.Start(new CGenericPMSCommunicationParameters(dir)));
            service.IsBackground = true;
            service.Start();
            try
            {
                // The first request, answered once the service runs; then one left behind in progress.
                drop("KEYMANAGE.TXT", "CREATEKEY||101|RES1|20300101|1200|T1|");
                Assert.True(waitArchived());
                drop("ELAB_KEYMANAGE.TXT", "CREATEKEY||102|RES2|20300101|1200|T1|");
                drop("KEYMANAGE.TXT", "CREATEKEY||103|RES3|20300101|1200|T1|");
                Assert.True(waitArchived());
                Assert.Equal(3, File.ReadAllLines(Path.Combine(dir, "KEYRESPONSE.TXT")).Length);
            }
            finally
            {
                manager.Stop();
                service.Join(5000);
                Directory.Delete(dir, true);
            }
        }

        // Leonardo check-in records are fixed-width: each field at its configured start index and length.
        [Fact]
        public void LeonardoCheckInRecordIsReadAndAShortRecordIsRefused()
        {
            char[] line = new string(' ', 495).ToCharArray();
            Action<int, string> put = (start, value) => value.CopyTo(0, line, start, value.Length);
            put(0, "H0001");
            put(5, "G000000042");
            put(20, "101");
            put(26, "CI");
            put(28, "Rossi");
            put(58, "Mario");
            put(88, "20240315");
            put(96, "20240318");
            put(442, "R1234");
            put(475, "0001");
            string record = new string(line);

            CLeonardoCheckInMessage checkIn = new CLeonardoCheckInMessage(record);
            Assert.Equal("101", checkIn.RoomNumber);
            Assert.Equal("Rossi", checkIn.LastName);
            Assert.Equal(new DateTime(2024, 3, 15), checkIn.ArrivalDate);
            Assert.Equal(new DateTime(2024, 3, 18), checkIn.DepartureDate);
            Assert.Equal(new[] { "0001" }, checkIn.CommonAccessesColl);

            Assert.Throws<IncorrectFieldPMSException>(() => new CLeonardoCheckInMessage(record.Substring(0, 100)));
        }
    }
}
