/*
 * Registers the gateway as an automatically starting Windows service under LocalSystem when run by
 * the installer tools. Once installation commits, it also sets the service's failure recovery
 * actions.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.ServiceProcess;
using Microsoft.Win32;

namespace BIG.Gateways
{
    [RunInstallerAttribute(true)]
    public class ProjectInstaller : Installer
    {
        private System.ComponentModel.IContainer components;
        private ServiceProcessInstaller FalconNETGateway_ProjectInstaller;
        private ServiceInstaller FalconNETGateway_ServiceInstaller;

        public ProjectInstaller()
        {            
            InitializeComponent();
        }

        /// <summary>
        /// Runs "sc failure" through a hidden cmd.exe so the service restarts after a 0 ms delay on
        /// each of its first three failures, with a failure-count reset period of 0. The process is
        /// not waited on, and any exception is swallowed, so this step never fails the install. The
        /// service name in the arguments must match ServiceName set in InitializeComponent.
        /// </summary>
        private void FalconNETGateway_ServiceInstaller_Committed(object sender, InstallEventArgs e)
        {
            try
            {
                Process process1 = new Process();
                ProcessStartInfo proessStartInfo = new ProcessStartInfo();
                proessStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                proessStartInfo.FileName = "cmd.exe";
                proessStartInfo.Arguments = "/c sc failure srvKonnexFalcon.NETGateway reset= 0 actions= restart/0/restart/0/restart/0";
                process1.StartInfo = proessStartInfo;
                process1.Start();
            }
            catch (Exception)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The service installer is nested in the process installer, which holds the account
        /// settings. Null username and password go with the LocalSystem account.
        /// </summary>
        private void InitializeComponent()
        {
            this.FalconNETGateway_ProjectInstaller = new ServiceProcessInstaller();
            this.FalconNETGateway_ServiceInstaller = new ServiceInstaller();
            this.FalconNETGateway_ProjectInstaller.Account = ServiceAccount.LocalSystem;
            this.FalconNETGateway_ProjectInstaller.Installers.AddRange(new Installer[] { this.FalconNETGateway_ServiceInstaller });
            this.FalconNETGateway_ProjectInstaller.Password = null;
            this.FalconNETGateway_ProjectInstaller.Username = null;
            this.FalconNETGateway_ServiceInstaller.Description = "Konnex Falcon .NET Gateway";
            this.FalconNETGateway_ServiceInstaller.DisplayName = "Konnex Falcon .NET Gateway";
            this.FalconNETGateway_ServiceInstaller.ServiceName = "srvKonnexFalcon.NETGateway";
            this.FalconNETGateway_ServiceInstaller.StartType = ServiceStartMode.Automatic;
            this.FalconNETGateway_ServiceInstaller.Committed += new InstallEventHandler(this.FalconNETGateway_ServiceInstaller_Committed);
            this.Installers.AddRange(new Installer[] { this.FalconNETGateway_ProjectInstaller });
        }
    }
}
