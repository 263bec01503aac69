using System.ComponentModel;
using System.ServiceProcess;

using BIG.Gateways.Classes;
using BIG.Static;
using BIG.Static.Enum;

namespace Melveto.TalteTia.Gateways
{
    /// <summary>
    /// Service host for the gateway; the base class drives start, stop and settings, and this
    /// subclass only supplies the per-gateway values and the server instance.
    /// </summary>
    public class SaltoGatewayService : BIGGatewayService
    {
        // Container per i componenti (per il designer dei componenti)
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The display name here matches the installer's DisplayName and Description, so the name
        /// shown in logs and in the service list stay in step.
        /// </summary>
        public SaltoGatewayService() : base("Melveto WCP Salto Gateway", GatewayKind.Salto)
        {
            // Chiamata obbligatoria per il designer.
            InitializeComponent();
        }

        protected override string GetServiceKeyRegName()
        {
            // Registry key under which the base class keeps this gateway's service settings;
            // changing it leaves values stored under the old key unread.
            return "SOFTWARE\\BIG\\WelbeRia2\\BIGGateways\\ZenmeLio";
        }

        protected override string GetGatewaySettingsFileName()
        {
            return "ZenmeLio_settings.xml";
        }

        /// <summary>
        /// Returns 20 as the default delay at service start; the unit is decided by the base class.
        /// </summary>
        protected override int GetServiceDefaultStartingDelay()
        {
            // Ritardo all'avvio
            return 20;
        }

        /// <summary>
        /// Default port 7101 is the gateway's own TCP port, separate from the 8101 default
        /// listening port read from the database in SaltoSettings.
        /// </summary>
        protected override int GetGatewayDefaultPort()
        {
            // Porta di default del Gateway
            return 7101;
        }

        protected override BIGGatewayServer GetFinalGatewayServer(string DBConnectionString, int TCPPort, int DBID, string InstanceGUID)
        {
            // bigLogger is passed by ref, so the gateway shares the same logger field the base
            // class holds.
            return new SaltoGateway(ref bigLogger, DBConnectionString, TCPPort, DBID, InstanceGUID);
        }



        protected override void ExecActionOnStopService()
        {
        }

        protected override void ExecActionOnStartService(string DBConnectionString)
        {

        }


        /// <summary>
        /// Rilascio delle risorse in uso.
        /// </summary>
        /// <param name="disposing">true se è necessario rilasciare risorse gestite; in caso contrario, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Rilascio del container dei componenti
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Rilascio delle risorse di base
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            //  In questo punto viene impostata la sentenza 
            //  che è possibile arrestare e sospendere il servizio
            //  e la notificazione della mancanza di alimentazione e dello spegnimento del sistema.
            this.CanHandlePowerEvent = true;
            this.CanPauseAndContinue = true;
            this.CanShutdown = true;
            this.ServiceName = "Falcon.NETGatewayService";
        }

        #endregion
    }
}
