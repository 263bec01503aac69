/*
 * Sets up the KNX Falcon gateway as a Windows service on top of the shared gateway service base
 * class. It only supplies per-gateway values: registry key, settings file name, default start
 * delay, default TCP port, and the factory for the concrete FalconNETGateway server. The base
 * class decides when these are called.
 */
using System;
using System.Configuration.Install;
using System.Data.SqlClient;
using System.ServiceProcess;
using System.ComponentModel;

using BIG.Gateways.Classes;
using BIG.Static;

using Knx.Bus.Common;

using Enum = BIG.Static.Enum;

namespace BIG.Gateways
{
    public class FalconNETGatewayService : BIGGatewayService
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Passes the display name and the KNX gateway kind to the base class. Designer setup then
        /// enables power, pause/continue and shutdown events.
        /// </summary>
        public FalconNETGatewayService() : base("Konnex Falcon.NET Gateway", Enum.GatewayKind.KNX)
        {
           InitializeComponent();
        }
    	            
        //override chiamati sull'oggetto della superclasse
        protected override string GetServiceKeyRegName()
        {
            return "SOFTWARE\\BIG\\WelbeRia2\\BIGGateways\\FalconGateway";
        }

        protected override string GetGatewaySettingsFileName()
        {
            return "KNXFalconGateway_settings.xml";
        }
        
        protected override int GetServiceDefaultStartingDelay()
        {
            // Returned as a plain number; the base class defines its unit.
            return 15;			            
        }

        protected override int GetGatewayDefaultPort()
        {
            return 6501;            
        }
        
        /// <summary>
        /// Passes the base class's logger by reference, so the server writes to the same logger as
        /// the service.
        /// </summary>
        protected override BIGGatewayServer GetFinalGatewayServer(string DBConnectionString, int TCPPort, int DBID, string InstanceGUID)
        {
           return new FalconNETGateway(ref bigLogger, DBConnectionString, TCPPort, DBID, InstanceGUID);
        }

		/// <summary>
		/// Stop and start hooks do nothing here, so the service relies entirely on base class
		/// behaviour.
		/// </summary>
		protected override void ExecActionOnStopService()
        {
        }

        protected override void ExecActionOnStartService(string DBConnectionString)
        {
        }

        /// <summary>
        /// Releases designer components first, then lets the base class dispose its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
