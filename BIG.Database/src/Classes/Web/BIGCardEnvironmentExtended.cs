/*
 * Adds display text to a card-environment link: timeslot and environment descriptions, room number
 * and gateway description. All four are read-only and filled only by the reader constructor, after
 * the base constructor has read the link columns.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGCardEnvironmentExtended : BIGCardEnvironment
    {
        private string environmentDescription = "";
        private string timeslotDescription = "";
        private string roomNumber = "";
        private string gatewayDescription = "";

        public string EnvironmentDescription
        {
            get { return this.environmentDescription; }
        }

        public string TimeslotDescription
        {
            get { return this.timeslotDescription; }
        }

        public string RoomNumber
        {
            get { return this.roomNumber; }
        }

        public string GatewayDescription
        {
            get { return this.gatewayDescription; }
        }

        public BIGCardEnvironmentExtended()
        {

        }

        /// <summary>
        /// The two description columns go through Static.Conversion.SQLToStr, while N_ROOM and
        /// GATEWAY_DESCRIPTION are kept as returned. All four columns must exist in the query.
        /// </summary>
        public BIGCardEnvironmentExtended(ref SqlDataReader Reader) : base(ref Reader)
        {
            if (DBNull.Value.Equals(Reader["DESCRIPTION_TIMESLOT"]) == false)
            {
                this.timeslotDescription = Static.Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_TIMESLOT"]));
            };

            if (DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"]) == false)
            {
                this.environmentDescription = Static.Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]));
            };


            if (DBNull.Value.Equals(Reader["N_ROOM"]) == false)
            {
                this.roomNumber = Convert.ToString(Reader["N_ROOM"]);
            };

            if (DBNull.Value.Equals(Reader["GATEWAY_DESCRIPTION"]) == false)
            {
                this.gatewayDescription = Convert.ToString(Reader["GATEWAY_DESCRIPTION"]);
            };

        }
    }
}
