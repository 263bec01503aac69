/*
 * Pairs an environment type with a count; both public fields are set by the only constructor, so
 * their declared defaults are always overwritten.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGValidAccessForEnvType
    {

        public int count = 0;

        public Static.Enum.EnvironmentType environmentType = Static.Enum.EnvironmentType.Room;


        public BIGValidAccessForEnvType(Static.Enum.EnvironmentType environmentType, int count)
        {
            this.environmentType = environmentType;
            this.count = count;
        }
    }
}
