/*
 * Maps the login exchange. The request sends a username and password, and the response returns a
 * session id and an access key, both read as strings.
 */
using Newtonsoft.Json;

namespace Melveto.TalteTia.AssaAbloy.JSON
{
    /******
    * Sample REQUEST
	{
        "username" : "username",
        "password" : "password"
    }
    * Sample RESPONSE
	{
        "id" : "2",
        "accessKey" : "<access key>"
    }
    *****/
    public class Session
    {
        public class Request
        {
            [JsonProperty("username")]
            public string Username { get; set; }

            [JsonProperty("password")]
            public string Password { get; set; }
        }

        public class Response
        {
            [JsonProperty("id")]
            public string Id { get; set; }

            /// <summary>
            /// Opaque text returned with the session; this class neither encodes nor checks it.
            /// </summary>
            [JsonProperty("accessKey")]
            public string AccessKey { get; set; }
        }
    }
}
