/*
 * Creates the single-instance pipe "CISAPipe" and hands it to the server; Main then returns, and
 * the foreground listener thread keeps the process alive.
 */
using System.IO.Pipes;

namespace CISADeamon
{
    class Program
    {
        static bool Stopping = false;

        static NamedPipeServerStream pipeServer;

        static void Deamon_StoppingRequest()
        {
            Stopping = true;
            // Closing the pipe here is how STOP shuts down the server.
            pipeServer.Close();
        }

        static void Main(string[] args)
        {
            pipeServer = new NamedPipeServerStream("CISAPipe", PipeDirection.InOut, 1);
            try
            {
                BIGCISADeamon Deamon = new BIGCISADeamon(ref pipeServer);
                Deamon.StoppingRequest += Deamon_StoppingRequest;
            }
            catch (System.IO.IOException)
            { }
        }
    }
}
