/*
 * Maps a reply whose resources object holds an events array. Each element is one event record with
 * its door id, card id, event code, registration numbers, repeat flags and time.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Melveto.TalteTia.AssaAbloy.JSON
{
    /******
        * Sample RESPONSE*:
        
	{

	  "resources": {
		"events": [
		  {
			"doorID": 9030,
			"eventTime": "2017-07-05T12:32:20Z",
			"registrationNumber": 3067,
			"uniqueRegistrationNumber": 7749,
			"eventCode": 1092,
			"cardNameID": 6567,
			"repeatFlags": 0
		  },
		  {
			"doorID": 9,
			"eventTime": "2017-07-05T12:01:03Z",
			"registrationNumber": 3,
			"uniqueRegistrationNumber": 7698,
			"eventCode": 1199,
			"cardNameID": 0,
			"repeatFlags": 0
		  }
		]
	  }
    }
    */
    public class GetCallback
    {
        public class Response
        {
            [JsonProperty("resources")]
            public Resources Resources { get; set; }
        }
        public class Resources
        {
            [JsonProperty("events")]
            public List<Event> Events { get; set; }
        }

        /// <summary>
        /// Integer fields missing from an item stay 0, so a 0 cannot be told apart from an absent
        /// key.
        /// </summary>
        public class Event
        {
            [JsonProperty("doorID")]
            public int DoorID { get; set; }
            [JsonProperty("registrationNumber")]
            public int RegistrationNumber { get; set; }
            [JsonProperty("uniqueRegistrationNumber")]
            public int UniqueRegistrationNumber { get; set; }
            /// <summary>
            /// Kept as the received ISO 8601 text with its trailing Z. Any conversion to the
            /// DateTime taken by EventReceived has to be done by the code that uses this value.
            /// </summary>
            [JsonProperty("eventTime")]
            public string EventTime { get; set; }
            [JsonProperty("eventCode")]
            public int EventCode { get; set; }
            [JsonProperty("cardNameID")]
            public int CardNameID { get; set; }
            [JsonProperty("repeatFlags")]
            public int RepeatFlags { get; set; }

        }
    }
}
