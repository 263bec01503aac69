using System.Collections.Generic;
using BIG.Database;
using BIG.Calrara.Managers.LogicManager.Models;

namespace BIG.Calrara.Managers
{
    // The fields of WCSLogicManager that no file of the part declares: the database access set by
    // the constructor and the two collections of loaded logics (the logics and the generated reset
    // logics) that the constructor creates.
    public partial class WCSLogicManager
    {
        private BIGQuery bigQuery;
        private volatile List<BIGLogic> listBIGLogics;
        private volatile List<BIGLogic> listBIGLogicsReset;

        /// <summary>
        /// Log levels the manager passes to Logger.Log, matching Logger's LOG_VERBOSE and LOG_ERROR.
        /// </summary>
        private enum BIGLoggingKind
        {
            Debug = 0,
            Error = 10
        }

        /// <summary>
        /// STATE values of BIGLOGICS_LOG written when an alarm is archived or put off: the open
        /// states (0 and 1, true and false) lie below the archived ones.
        /// </summary>
        private enum LogicState
        {
            lsArchivedTrue = 2,
            lsArchivedFalse = 3,
            lsResolvedLater = 4
        }
    }
}
