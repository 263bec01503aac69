using System;
using System.Data.SqlClient;
using BIG.Calrara.Libraries.CustomLogicsInterfaces;
using BIG.Static;
using Xunit;

namespace BIG.Tests
{
    public class SettingsTests
    {
        static readonly string[] None = new string[0];

        [Fact]
        public void ASettingWrittenThroughDBIsReadBack()
        {
            string cn = TestDatabase.ConnectionString;
            Assert.True(DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "TestsFlag", "VALUE", "True"));
            Assert.True(DB.GetDatabaseParameterAsBool(cn, "SETTINGS", None, None, "NAME", "TestsFlag", "VALUE", false));
            Assert.True(DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "TestsFlag", "VALUE", "False"));
            Assert.False(DB.GetDatabaseParameterAsBool(cn, "SETTINGS", None, None, "NAME", "TestsFlag", "VALUE", true));
            // A missing setting gives the default, and CreateNotFound writes it.
            Assert.Equal(7, DB.GetDatabaseParameterAsInt(cn, "SETTINGS", None, None, "NAME", "TestsCounter", "VALUE", 7, true));
            Assert.Equal("7", DB.GetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "TestsCounter", "VALUE", "none"));
        }

        [Fact]
        public void AStatementInErrorComesBackAsASqlException()
        {
            var logics = new BIGCustomLogics { ConnectonString = TestDatabase.ConnectionString };
            Exception error;
            Assert.False(logics.ExecuteNonQueryRequest("UPDATE NO_SUCH_TABLE SET VALUE = 1", out error));
            Assert.IsType<SqlException>(error);
        }
    }
}
