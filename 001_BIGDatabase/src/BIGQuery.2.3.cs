using System;
using BIG.Shared.Classes;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        private Logger _bigLogger;
        private string _connectionString;
        private bool traceActive;
        /// <summary>
        /// Step added per queued GUID when refreshes are staggered. The nth refresh waits n times
        /// this value.
        /// </summary>
        protected const int DEFAULT_REFRESH_DELAY = 10;

        /// <summary>
        /// Connection String
        /// </summary>
        public string ConnectionString { get; set; }
    }
}
