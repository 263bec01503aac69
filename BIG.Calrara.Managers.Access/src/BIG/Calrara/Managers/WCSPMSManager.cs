/*
 * Chooses one PMS interface class from the PMS_SelectedPMS database setting when the object is
 * built, and subscribes to that interface's scenario events and restart events. Scenario requests
 * from the interface are passed on unchanged through this class's own ScenarioExecutionRequest
 * event. A restart request waits three seconds, then calls Stop and Start. Start and Stop return
 * false and log the error instead of throwing. Dispose stops the interface before disposing it.
 */
using System;
using System.IO.Ports;
using System.Data.SqlClient;
using BIG.Static;
using BIG.Shared.Classes;
using System.Threading;

namespace BIG.Calrara.Managers
{
    public partial class WCSPMSManager
    {
        /// <summary>
        /// This value is read once in the constructor. Changing the setting later has no effect
        /// until a new manager is created.
        /// </summary>
        BIG.Static.Enum.PMS currentPMS;

        /// <summary>
        /// Reference to the shared Logger class.
        /// </summary>
        private volatile Logger bigLogger;
        private volatile BIGServer3.BIGServer bigSrv3;

        /// <summary>
        /// Subscribers receive the scenario ID and the client instance GUID exactly as the PMS
        /// interface raised them.
        /// </summary>
        public event PMSManagerScenarioExecutionRequestEventHandler ScenarioExecutionRequest;

        /// <summary>
        /// Starts the PMS manager.
        /// </summary>
        public bool Start()
        {
            bool success = true;

            try
            {
                bigLogger.Log(99, "BIGPMSManager - Service Starting...");                
                // The handlers are removed before they are added again, so calling Start several
                // times, or calling it after the constructor, leaves only one subscription of
                // each. In C#, removing a delegate that is not subscribed does nothing.
                if (pmsInterface != null)
                {
                    pmsInterface.ScenarioExecutionRequest -= new BIGPMSInterface.PMSManagerScenarioExecutionRequestEventHandler(PmsInterface_ScenarioExecutionRequest);
                    pmsInterface.PMSInterfaceRestartRequest -= new BIGPMSInterface.PMSInterfaceRestartRequestEventHandler(PmsInterface_PMSInterfaceRestartRequest);
                    pmsInterface.ScenarioExecutionRequest += new BIGPMSInterface.PMSManagerScenarioExecutionRequestEventHandler(PmsInterface_ScenarioExecutionRequest);
                    pmsInterface.PMSInterfaceRestartRequest += new BIGPMSInterface.PMSInterfaceRestartRequestEventHandler(PmsInterface_PMSInterfaceRestartRequest);
                    pmsInterface.Start();
  
                }

                bigLogger.Log(99, "BIGPMSManager - Service Started.");
            }
            catch (Exception e)
            {
                // Any exception from the interface's Start, or from logging, gives false. The
                // interface may then be partly started.
                success = false;
                bigLogger.Log(99, GetType().Name, "BIGPMSManager.Start", e.Message);
            }

            return success;
        }

        /// <summary>
        /// Stops the PMS Integration.
        /// </summary>
        public bool Stop()
        {
            bool success = true;

            try
            {
                bigLogger.Log(99, "BIGPMSManager - Service Stopping...");

                // The null check protects only the Stop call. With no interface, the unsubscribe
                // lines below throw a NullReferenceException, the catch logs it, and Stop returns
                // false.
                if (pmsInterface != null)
                {
                    pmsInterface.Stop();
                }

                // Handlers are unsubscribed on every Stop; Start subscribes them again, so after
                // a restart request the interface's events still reach this manager.
                pmsInterface.ScenarioExecutionRequest -= new BIG.Calrara.BIGPMSInterface.PMSManagerScenarioExecutionRequestEventHandler(PmsInterface_ScenarioExecutionRequest);
                pmsInterface.PMSInterfaceRestartRequest -= new BIGPMSInterface.PMSInterfaceRestartRequestEventHandler(PmsInterface_PMSInterfaceRestartRequest);
                bigLogger.Log(99, "BIGPMSManager - Service Stopped.");
            }
            catch (Exception e)
            {
                success = false;
                bigLogger.Log(99, GetType().Name, "BIGPMSManager.Stop", e.Message);
            }

            return success;
        }

        /// <summary>
        /// Calls Stop first, so the interface is stopped and unsubscribed before it is disposed.
        /// Dispose ignores Stop's return value.
        /// </summary>
        public void Dispose()
        {
            Stop( );
   
            if (pmsInterface != null)
            {
                pmsInterface.Dispose();
            }

            bigLogger.Log(99, "BIGPMSManager - Service Disposed.");
        }

        /// <summary>
        /// Passes the call to the selected interface. It throws if no interface was created.
        /// </summary>
        public void LoadDefaultIDMAC()
        {
            pmsInterface.LoadDefaultIDMAC();
        }

        /// <summary>
        /// Initialises a new instance of the WCSPMSManager class.
        /// </summary>
        public WCSPMSManager(ref Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIG.Database.BIGQuery BIGQuery)
        {
            bigLogger = BIGLogger;
            bigSrv3 = BIGServer3;
            bigQuery = BIGQuery;

            bigLogger.Log(99, "BIGPMSManager - BIGPMSManager new instance");

            // The stored integer is cast directly to the enum, and the default is 0 when the
            // setting is missing.
            currentPMS = (BIG.Static.Enum.PMS)BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_SelectedPMS", "VALUE", 0);

            // A value that matches no case leaves pmsInterface as it was. If it is then null, the
            // subscriptions below throw out of the constructor.
            switch (currentPMS)
            {
                case BIG.Static.Enum.PMS.FIAS:
                    pmsInterface = new AcccessManager.PMS.FIASInterface(ref bigLogger, ref bigSrv3, ref bigQuery);
                    break;
                case BIG.Static.Enum.PMS.OXI:
                    pmsInterface = new AcccessManager.PMS.OracleInterface(ref bigLogger, ref bigSrv3, ref bigQuery);
                    break;
                case BIG.Static.Enum.PMS.SolutionG:
                    pmsInterface = new AcccessManager.PMS.SolutionGInterface(ref bigLogger, ref bigSrv3, ref bigQuery);
                    break;
                case BIG.Static.Enum.PMS.Velmetra:
                    pmsInterface = new AcccessManager.PMS.VelmetraInterface(ref bigLogger, ref bigSrv3, ref bigQuery);
                    break;
                case BIG.Static.Enum.PMS.Velmetra5:
                    pmsInterface = new AcccessManager.PMS.Velmetra5Interface(ref bigLogger, ref bigSrv3, ref bigQuery);
                    break;
                case BIG.Static.Enum.PMS.ISO:
                    pmsInterface = new AcccessManager.PMS.ISOInterface(ref bigLogger, ref bigSrv3, ref bigQuery);
                    break;
                case BIG.Static.Enum.PMS.SoftHotel:
                    pmsInterface = new AcccessManager.PMS.SoftHotelInterface(ref bigLogger, ref bigSrv3, ref bigQuery);
                    break;
                case BIG.Static.Enum.PMS.Slope:
                    pmsInterface = new AcccessManager.PMS.SlopeInterface(ref bigLogger, ref bigSrv3, ref bigQuery);
                    break;
                case BIG.Static.Enum.PMS.SysDat:
                    pmsInterface = new AcccessManager.PMS.SysDatInterface(ref bigLogger, ref bigSrv3, ref bigQuery);
                    break;
                case BIG.Static.Enum.PMS.CiaoManager:
                    pmsInterface = new AcccessManager.PMS.CiaoManagerInterface(ref bigLogger, ref bigSrv3, ref bigQuery);
                    break;
            }

            // These are the first subscriptions. Start removes and adds them again, and Stop
            // removes them.
            pmsInterface.ScenarioExecutionRequest += new BIGPMSInterface.PMSManagerScenarioExecutionRequestEventHandler(PmsInterface_ScenarioExecutionRequest);
            pmsInterface.PMSInterfaceRestartRequest += new BIGPMSInterface.PMSInterfaceRestartRequestEventHandler(PmsInterface_PMSInterfaceRestartRequest);
        }
       
       /// <summary>
       /// Runs on the thread that raised the restart event and blocks it for three seconds before
       /// Stop and Start run on that same thread.
       /// </summary>
       private void PmsInterface_PMSInterfaceRestartRequest()
        {
            Thread.Sleep(3000);
            Stop();
            Start();
        }

        /// <summary>
        /// With no subscribers the request is dropped without any message.
        /// </summary>
        private void PmsInterface_ScenarioExecutionRequest(int ScenarioID, string ClientInstanceGUID)
        {
            if (ScenarioExecutionRequest != null)
                ScenarioExecutionRequest(ScenarioID, ClientInstanceGUID);
        }
    }
}
