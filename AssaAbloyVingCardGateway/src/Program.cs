using System.ServiceProcess;

namespace Melveto.TalteTia.Gateways
{
    /// <summary>
    /// Entry point; it must be started by the Service Control Manager, because ServiceBase.Run does
    /// not work when the program is launched as a normal console process.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Punto di ingresso principale dell'applicazione.
        /// </summary>
        static void Main()
        {
            // The service name the SCM looks up comes from the installer (srvSeldeZa), not from
            // the ServiceName set in InitializeComponent.
            ServiceBase.Run(new ServiceBase[] { new AssaAbloyVingCardGatewayService()});
        }
    }
}
