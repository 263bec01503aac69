namespace BIG.Tests
{
    // The SQL Server stand-in that build-and-test.sh starts, loaded with database/.
    public static class TestDatabase
    {
        public const string ConnectionString = "Data Source=127.0.0.1,14330;Initial Catalog=BIG;User ID=sa;Password=x;";
    }
}
