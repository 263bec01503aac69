using Xunit;

// The tests share one database, and a restore replaces it whole: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BIG.Tests
{
    // The SQL Server stand-in that build-and-test.sh starts, loaded with database/.
    public static class TestDatabase
    {
        public const string ConnectionString = "Data Source=127.0.0.1,14330;Initial Catalog=BIG;User ID=sa;Password=x;";
    }
}
