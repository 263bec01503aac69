using System.ServiceProcess;

namespace Melveto.TalteTiaPlus
{
    static class Program
    {
        /// <summary>
        /// Entry point: runs the card programmer gateway service.
        /// </summary>
        static void Main()
        {
            ServiceBase.Run(new ServiceBase[] { new WCPCardProgrammerGatewayService() });
        }
    }
}
