using System.Configuration.Install;
using System.ServiceProcess;

namespace Melveto.TalteTia.Gateways
{
    using System.ComponentModel;
    using BIG.Gateways.Classes;
    using BIG.Static.Enum;

    /// <summary>
    /// Windows service host for this gateway; the base class drives start and stop and calls the
    /// overrides below to get the registry key, settings file, defaults and server object.
    /// </summary>
    public class AssaAbloyVingCardGatewayService : BIGGatewayService
    {

        #region designer

        // Required designer variable.
        private IContainer components = null;

        /// <summary>
        /// Inizializza una nuova istanza del servizio
        /// </summary>
        public AssaAbloyVingCardGatewayService() : base("Melveto WCP AssaAbloy VingCard Gateway", GatewayKind.AssaAbloy)
        {
            // Initialize Component Designer
            InitializeComponent();
        }


        #endregion

        #region base overriden methods

        /// <summary>
        /// Metodo per ottenere la chiave di registro del servizio
        /// </summary>
        /// <returns>Ritorna stringa contenente la chiave di registro</returns>
        protected override string GetServiceKeyRegName()
        {
            // Registry key under which the service settings are kept; it must agree with the
            // settings file name below, which uses the same SeldeZa name.
            return @"SOFTWARE\BIG\WelbeRia2\BIGGateways\SeldeZa";
        }

        /// <summary>
        /// Metodo per ottenere il nome del file di configurazione
        /// </summary>
        /// <returns>Ritorna stringa contenente il nome del file di settings</returns>
        protected override string GetGatewaySettingsFileName()
        {
            // Name of the XML settings file for this gateway; it shares the SeldeZa name with the
            // registry key above.
            return "SeldeZa_settings.xml";
        }


        /// <summary>
        /// Metodo per ottenere il tempo di attesa di avvio di default (delay) in base al Gateway
        /// </summary>
        /// <returns>Ritorna intero contenente il delay di avvio del servizio</returns>
        protected override int GetServiceDefaultStartingDelay()
        {
            // Default start delay handed to the base class, used when no other value is
            // configured.
            return 20;
        }

        /// <summary>
        /// Metodo per ottenere la porta di default in base al Gateway
        /// </summary>
        /// <returns>Ritorna intero contenente la porta del servizio</returns>
        protected override int GetGatewayDefaultPort()
        {
            // Default TCP listening port, used when no other port is configured; another gateway
            // on the same machine must not use the same port.
            return 7001;
        }

        /// <summary>
        /// Metodo per ottenere il GatewayServer del Gateway. Deve essere sovrascritto nelle specializzazioni per far ottenere al metodo base (StartService) un oggetto BIGGatewayServer della specializzazione
        /// </summary>
        /// <param name="DBConnectionString">Stringa di connessione al DBMS BIG</param>
        /// <param name="TCPPort">Porta di ascolto del Gateway</param>
        /// <param name="DBID">ID del Database BIG</param>
        /// <param name="InstanceGUID">GUID dell'istanza</param>
        /// <returns>Ritorna l'oggetto GatewayServer creato</returns>
        protected override BIGGatewayServer GetFinalGatewayServer(string DBConnectionString, int TCPPort, int DBID, string InstanceGUID)
        {
            // The logger is passed by reference, so the gateway server gets the base class logger
            // field itself rather than a value taken at this point.
            return new AssaAbloyVingCardGateway(ref bigLogger, DBConnectionString, TCPPort, DBID, InstanceGUID);
        }

        /// <summary>
        /// Metodo eseguito all'arresto del servizio
        /// </summary>
        protected override void ExecActionOnStopService()
        {

        }


        /// <summary>
        /// Metodo eseguito all'avvio del servizio
        /// </summary>
        /// <param name="DBConnectionString">Stringa di connessione al DBMS BIG</param>
        protected override void ExecActionOnStartService(string DBConnectionString)
        {

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer containers are released only on an explicit Dispose, never from the
            // finalizer path; the base class is released afterwards in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanHandlePowerEvent = true;
            this.CanPauseAndContinue = true;
            this.CanShutdown = true;
            this.ServiceName = "Falcon.NETGatewayService";
        }

        #endregion
    }
}
