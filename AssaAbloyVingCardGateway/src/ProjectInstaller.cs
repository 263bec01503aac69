/*
 * Registers the gateway as a Windows service named srvSeldeZa that runs under LocalSystem and is
 * installed with start type Disabled. When installation commits, a hidden cmd runs sc failure so
 * the service manager restarts the service with no delay on its first three failures.
 */
using System;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Melveto.TalteTia.Gateways
{
    using System.ComponentModel;

    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private IContainer components = null;
        private ServiceProcessInstaller AssaAbloyVingCardGateway_ProjectInstaller;
        private ServiceInstaller AssaAbloyVingCardGateway_ServiceInstaller;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        private void FalconNETGateway_ServiceInstaller_Committed(object sender, InstallEventArgs e)
        {
            try
            {
                var process = new System.Diagnostics.Process();
                var startInfo = new System.Diagnostics.ProcessStartInfo
                {
                    WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden,
                    FileName = "cmd.exe",
                    Arguments = "/c sc failure " + AssaAbloyVingCardGateway_ServiceInstaller.ServiceName + " reset= 0 actions= restart/0/restart/0/restart/0"
                };
                process.StartInfo = startInfo;
                // The command is not awaited and its exit code is not checked; any exception is
                // swallowed, so installation succeeds even if the command fails.
                process.Start();
            }
            catch (Exception)
            {
                //ignored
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

        private void InitializeComponent()
        {
            this.AssaAbloyVingCardGateway_ProjectInstaller = new ServiceProcessInstaller();
            this.AssaAbloyVingCardGateway_ServiceInstaller = new ServiceInstaller();
            this.AssaAbloyVingCardGateway_ProjectInstaller.Account = ServiceAccount.LocalSystem;
            this.AssaAbloyVingCardGateway_ProjectInstaller.Installers.AddRange(new Installer[] { this.AssaAbloyVingCardGateway_ServiceInstaller });
            this.AssaAbloyVingCardGateway_ProjectInstaller.Password = null;
            this.AssaAbloyVingCardGateway_ProjectInstaller.Username = null;
            this.AssaAbloyVingCardGateway_ServiceInstaller.Description = "Melveto WCP AssaAbloy VingCard Gateway";
            this.AssaAbloyVingCardGateway_ServiceInstaller.DisplayName = "Melveto WCP AssaAbloy VingCard Gateway";
            this.AssaAbloyVingCardGateway_ServiceInstaller.ServiceName = "srvSeldeZa";
            this.AssaAbloyVingCardGateway_ServiceInstaller.StartType = ServiceStartMode.Disabled;
            this.AssaAbloyVingCardGateway_ServiceInstaller.Committed += new InstallEventHandler(this.FalconNETGateway_ServiceInstaller_Committed);
            this.Installers.AddRange(new Installer[] { this.AssaAbloyVingCardGateway_ProjectInstaller });
        }
    }
}
