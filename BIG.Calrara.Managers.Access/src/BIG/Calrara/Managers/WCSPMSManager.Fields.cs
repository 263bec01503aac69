namespace BIG.Calrara.Managers
{
    // The fields of WCSPMSManager that no file of the part declares.
    public partial class WCSPMSManager
    {
        /// <summary>
        /// The interface of the PMS selected in SETTINGS (PMS_SelectedPMS), built by the constructor.
        /// </summary>
        private BIG.Calrara.BIGPMSInterface.PMSInterface pmsInterface;
        private volatile BIG.Database.BIGQuery bigQuery;
    }
}
