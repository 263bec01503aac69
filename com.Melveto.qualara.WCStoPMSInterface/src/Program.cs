using System;
using System.Linq;
using System.ServiceProcess;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // With no arguments the process runs under the service control manager; "-app" runs
            // the same service in-process for testing; any other argument does nothing.
            if (0 == args.Length) // se log arg is -app and we want to test the service from programmers point of view
            {
                ServiceBase[] ServicesToRun;
                ServicesToRun = new ServiceBase[]
                {
                    new ServicePMSInterface_NEW()
                };
                ServiceBase.Run(ServicesToRun);
            }
            else if (args[0].Equals("-app"))
            {
                ServicePMSInterface_NEW Service = new ServicePMSInterface_NEW();
                // Calls OnStart directly, so no service control manager is involved and the
                // process keeps running only while the worker thread is alive.
                Service.start(new String[] { "-app" });
            }
        }
    }
}
