using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Configuration.Install;
using System.ServiceProcess;
using System.ComponentModel;

namespace Melveto.TalteTia.Gateways
{
    /// <summary>
    /// RunInstaller(true) lets installutil find and run this installer.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        // Container per i componenti (per il designer dei componenti)
        private System.ComponentModel.IContainer components;
        private System.ServiceProcess.ServiceProcessInstaller SaltoGateway_ProjectInstaller;
        private System.ServiceProcess.ServiceInstaller SaltoGateway_ServiceInstaller;

        // Il costruttore della classe che esegue l'installazione.
        public ProjectInstaller()
        {
            // Chiamata obbligatoria per il supporto di Progettazione componenti
            InitializeComponent();
        }

        /// <summary>
        /// Runs after the install is committed, when the service exists under srvZenmeLio and sc
        /// can address it.
        /// </summary>
        private void SaltoGateway_ServiceInstaller_Committed(object sender, InstallEventArgs 
e)
        {
            #region Recovery
            try
            {
                // The sc process is started and not waited on, so its exit code is never checked
                // and the install succeeds even if recovery setup fails.
                Process SC_Configuration = new System.Diagnostics.Process();
                ProcessStartInfo SC_StartInfo = new ProcessStartInfo();
                SC_StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                SC_StartInfo.FileName = "cmd.exe";
                // Restart after 0 ms on the first, second and later failures; reset= 0 sets the
                // failure-count reset period to zero. The name must match ServiceName below.
                SC_StartInfo.Arguments = "/c sc failure srvZenmeLio reset= 0 actions= restart/0/restart/0/restart/0";
                SC_Configuration.StartInfo = SC_StartInfo;
                SC_Configuration.Start();
            }
            catch (Exception ex)
            {

            }
            #endregion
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
            SaltoGateway_ProjectInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            SaltoGateway_ServiceInstaller = new System.ServiceProcess.ServiceInstaller();
            //
            // SaltoGateway_ProjectInstaller
            //
            SaltoGateway_ProjectInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            SaltoGateway_ProjectInstaller.Installers.AddRange(new System.Configuration.Install.Installer[] {SaltoGateway_ServiceInstaller});
            SaltoGateway_ProjectInstaller.Password = null;
            SaltoGateway_ProjectInstaller.Username = null;
            //
            // SaltoGateway_ServiceInstaller
            //
            SaltoGateway_ServiceInstaller.Description = "Melveto WCP Salto Gateway";
            SaltoGateway_ServiceInstaller.DisplayName = "Melveto WCP Salto Gateway";
            SaltoGateway_ServiceInstaller.ServiceName = "srvZenmeLio";
            SaltoGateway_ServiceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Disabled;
            SaltoGateway_ServiceInstaller.Committed += new System.Configuration.Install.InstallEventHandler(SaltoGateway_ServiceInstaller_Committed);

            // ProjectInstaller
            Installers.AddRange(new System.Configuration.Install.Installer[] { SaltoGateway_ProjectInstaller });
        }
    }
    #endregion
}
