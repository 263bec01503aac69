using System.ServiceProcess;

namespace Melveto.TalteTia.Gateways
{
    static class Program
    {
        /// <summary>
        /// Il punto di ingresso principale per l'applicazione.
        /// </summary>
        static void Main()
        {
            // Only one service is hosted in this process, so the installer registers a single
            // ServiceInstaller.
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
            { 
                new SaltoGatewayService()
            };

            // Blocks until the service control manager stops every listed service; run outside the
            // service manager this does not start the service.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
