using Newtonsoft.Json;

namespace Melveto.TalteTia.AssaAbloy.JSON
{
    /******
    * Sample ERROR:
    
        {
		  "code": 2010,
		  "message": "Patron not found"
		}
    */
    public class Error
    {
        /// <summary>
        /// Numeric error code from the server, paired with a readable message.
        /// </summary>
        [JsonProperty("code")]
        public int Code { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
