using System.ServiceProcess;

namespace Melveto.WCS.Services
{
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
                new WCSService()
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
