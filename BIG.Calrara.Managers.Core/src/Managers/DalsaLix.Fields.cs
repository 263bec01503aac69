using System.Collections.Generic;
using BIG.Database;
using BIG.Calrara.Libraries.Classes;

namespace BIG.Calrara.Managers
{
    // Fields that no file of the part declares, typed as the constructors that set them and the
    // code that reads them use them: the database access of the core manager, of its gateway
    // helpers, of the controls and of the load control handler, and the loaded data processes.
    public partial class DalsaLix
    {
        private BIGQuery bigQuery;
        private volatile List<BIGDataProcess> listDataProcess = new List<BIGDataProcess>();

        private partial class GatewayUtility
        {
            private BIGQuery bigQuery;
        }
    }

    public partial class BIGControl
    {
        private BIGQuery bigQuery;
    }

    public partial class BIGLoadControlHandler
    {
        private BIGQuery _bigQuery;
    }
}

namespace BIG.Shared.Enum
{
    /// <summary>
    /// Log level DalsaLix passes to Logger.Log for the reader-holder alarms: 99, the level the
    /// other copy of this code (WCSCoreManager) logs the same lines with.
    /// </summary>
    internal static class BIGServiceMsgKind
    {
        public const int INT_SYS_ERROR = 99;
    }
}
