using System.ServiceProcess;

namespace BIG.Gateways
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // Only one service runs in this process, so its service name must match the installed
            // one.
            ServiceBase[] ServicesToRun =
            {
                new FalconNETGatewayService()
            };
            // Blocks until the service control manager stops every listed service.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
