/*
 * Installs the master gateway as an automatic LocalSystem service named "srvMasterGateway". After
 * the installation is committed, it runs sc.exe to make the service restart whenever it fails.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace BIG.Gateways
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }

        #region Events

        #region Install

        private void serviceInstaller1_AfterInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
        }

        /// <summary>
        /// Runs at commit time, once the service is registered, so sc can find it by name; the
        /// process is not awaited and any exception is swallowed, so installation never fails here.
        /// </summary>
        private void serviceInstaller1_Committed(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                System.Diagnostics.ProcessStartInfo ps = new System.Diagnostics.ProcessStartInfo();

                ps.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                ps.FileName = "cmd.exe";
                // reset= 0 sets the failure-count reset period to zero, and restart/0 three times
                // restarts the service with no delay after the first, second and later failures.
                ps.Arguments = "/c sc failure srvMasterGateway reset= 0 actions= restart/0/restart/0/restart/0";

                p.StartInfo = ps;
                p.Start();
            }
            catch (Exception exception)
            {

            }
        }

        #endregion

        #endregion
    }
}
