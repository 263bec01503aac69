/*
 * Describes the JSON body sent to subscribe to callbacks and the reply to it. A Request wraps one
 * Resources object, whose five properties each select a resource kind. Cards, Doors and Events
 * inherit a fields list naming which attributes to report, and Cards, Events and Users add lists
 * of ids or codes. The Response carries only an id string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Melveto.TalteTia.AssaAbloy.JSON
{
    /******
    * Sample REQUEST*:

    {
        "resources": {
          "cards": {
            "fields": [
              "cardHolder",
              "cardName",
              "cardNameID",
              "cardType",
              "cellnumber",
              "companyName",
              "doors",
              "wiegandCode"
            ],
            "doors": [
              "1337",
              "1338"
            ]
          },
          "doors": {
            "fields": [
              "allowOnOff",
              "autoLock",
              "doorCategory",
              "doorGroup",
              "doorGroupID",
              "doorID",
              "doorName",
              "doorType",
              "escapeReturnMode",
              "exitButton",
              "exitButtonOpenTime",
              "externalRelayMode",
              "localName",
              "online",
              "openTime",
              "roomIntervalStart",
              "roomIntervalStop"
            ]
          },
          "events": {
            "eventCode": [
              "1092",
              "1199"
            ],
            "fields": [
              "cardName",
              "cardNameID",
              "doorID",
              "eventCode",
              "eventTime",
              "repeatFlags"
            ]
          },
          "notifications": {
            "types": [
              "door",
              "doorGroup",
              "event",
              "passage",
              "position"
            ]
          },
          "users": {
            "fields": [
              "administrator",
              "API",
              "authLevel",
              "authMode",
              "localAdmin",
              "remoteUser",
              "userGroup",
              "usersgroup_name"
            ],
            "userGroup": [
              "6302",
              "6303"
            ]
          }
        }
    }
    */

    public class Callback
    {
        /// <summary>
        /// Top-level body; its sole key is resources, matching the sample above.
        /// </summary>
        public class Request
        {
            [JsonProperty("resources")]
            public Resources Resources { get; set; }
        }   
        
        /// <summary>
        /// Reply to the request; its id is read as a string.
        /// </summary>
        public class Response
        {
            [JsonProperty("id")]
            public string Id { get; set; }
        }
        /// <summary>
        /// Each property is optional. With Newtonsoft's default settings, a property left null is
        /// still written as a JSON null rather than dropped, so leaving a section out of the body
        /// takes serializer settings that ignore nulls.
        /// </summary>
        public class Resources
        {
            [JsonProperty("cards")]
            public Cards Cards { get; set; }
            [JsonProperty("doors")]
            public Doors Doors { get; set; }
            [JsonProperty("events")]
            public Events Events { get; set; }
            [JsonProperty("notifications")]
            public Notifications Notifications { get; set; }
            [JsonProperty("users")]
            public Users Users { get; set; }
        }

        /// <summary>
        /// Shared fields list naming the attributes to include per item. Notifications and Users do
        /// not derive from it, so neither writes a fields key.
        /// </summary>
        public class BaseResource
        {
            [JsonProperty("fields")]
            public List<string> Fields { get; set; }
        }
        /// <summary>
        /// Adds a doors list of ids held as strings, as the sample writes them.
        /// </summary>
        public class Cards : BaseResource
        {
            [JsonProperty("doors")]
            public List<string> Doors { get; set; }
        }

        /// <summary>
        /// Adds nothing to the base, so a doors section can only carry a fields list.
        /// </summary>
        public class Doors : BaseResource
        {

        }

        public class Events : BaseResource
        {
            /// <summary>
            /// Event codes are typed as integers, so serializing writes them as JSON numbers such
            /// as 1092, not as the quoted strings of the sample.
            /// </summary>
            [JsonProperty("eventCode")]
            public List<int> EventCode { get; set; }
        }

        /// <summary>
        /// Lists notification type names such as door or event; it carries no fields list.
        /// </summary>
        public class Notifications
        {
            [JsonProperty("types")]
            public List<string> Types { get; set; }
        }

        /// <summary>
        /// Holds only a userGroup list of ids kept as strings.
        /// </summary>
        public class Users
        {
            [JsonProperty("userGroup")]
            public List<string> UserGroup { get; set; }
        }
    }
}
