/*
 * Describes how the service is registered with the Windows installer tooling. InitializeComponent
 * builds a process installer that runs under LocalSystem and a service installer with the display
 * text and service name. Both are added to Installers, so install and uninstall handle them as one
 * unit.
 */
using System.ComponentModel;
using System.Configuration.Install;

namespace com.Melveto.qualara.WCStoPMSInterface
{
    /// <summary>
    /// This class is the installer of Service Interface
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private IContainer components = null;
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller1;
        private System.ServiceProcess.ServiceInstaller serviceInstaller1;

        /// <summary>
        /// Constructor of Project Installer
        /// </summary>
        public ProjectInstaller()
        {
            // Has to run in the constructor because the tooling reads Installers right after it
            // creates this object.
            InitializeComponent();
        }

        /// <summary>
        /// Routine that manage the events  after service's instal
        /// </summary>
        /// <param name="aSender"></param>
        /// <param name="aE"></param>
        private void serviceInstaller1_AfterInstall(object aSender, System.Configuration.Install.InstallEventArgs aE)
        {
        }

        /// <summary>
        /// Standard Garbage class
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Containers are released only on an explicit dispose, not when the finalizer runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Always called, so the base installer releases its own resources.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Routine that configure the installer
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstaller1
            // 
            this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            // 
            // serviceInstaller1
            // 
            this.serviceInstaller1.Description = "Provides communication facilities between Melveto TalteTia and Property Management Systems";
            this.serviceInstaller1.DisplayName = "WCS to PMS Interface Service";
            this.serviceInstaller1.ServiceName = "srvMelbeZa";
            this.serviceInstaller1.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.serviceInstaller1_AfterInstall);

            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller1,
            this.serviceInstaller1});

        }
    }
}
