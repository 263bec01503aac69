using System.Windows.Forms;
using System.ServiceProcess;

namespace BIG.Gateways
{
    /// <summary>
    /// This is the service entry point. ServiceBase.Run blocks until the service control manager
    /// stops the service.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;

            ServicesToRun = new ServiceBase[]
            {
                new BIGMasterGatewayService()
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
