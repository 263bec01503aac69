using Newtonsoft.Json;

namespace Melveto.TalteTia.AssaAbloy.JSON
{
    /*******
    * Sample NODE RESPONSE:
        

       {
	  "id": 0,
	  "children": [
		3
	  ],
	  "depth": 0,
	  "role": "master",
	  "name": "<host name>",
	  "macAddress": "13-13-66-6F-6F-6F",
	  "ipAddress": "127.0.0.1",
	  "ieeeAddress": "00-00-00-00-00-00-00-00",
	  "panId": 56276,
	  "networkAddress": 0,
	  "channel": 0,
	  "firmwareVersion": "COORDINATORv1.0.2.0_71",
	  "numberOfBuffredCommands": 0,
	  "latestReceiveTime": null,
	  "latestLinkQuality": 0,
	  "latestLinkQualityTime": null,
	  "averageLinkQuality": 0,
	  "function": {
		"type": "lockControlCombined",
		"id": 32768,
		"subtype": null
	  }
	}
	*
	******
	* Sample DOOR RESPONSE:

	{
	  "id": "32768",
	  "online": true, //Tells if module is online. Modules will be marked as offline when no communication is possible.
	  "doorID": 32768, //Internal ID in Aperio Server. Corresponds to XX.
	  "localName": "tn_123456_abcd.12", //Unique door name for each door.
	  "doorName": "<door name>", //Lock "friendly" name.
	  "doorGroup": "        Skip_doors", //Set from Aperio server.
	  "doorGroupID": 0, //Internal group ID. Automatically configured.
	  "doorType": 1, // 0 = Standard lock, 1 = Lock with REX, 2 = Lock with escape button, 3 = Wiegand
	  "online": true, //Tells if module is online. Modules will be marked as offline when no communication is possible.
	  "openTime": 10000,
	  "autoLock": false,
	  "externalRelayMode": false,
	  "allowOnOff": false,
	  "exitButton": 1, //0 = Disabled (no REX), 1 = REX/Exit button
	  "escapeReturnMode": 0, //0 = Disabled, 1 = Auto return, 2 = Api control
	  "exitButtonOpenTime": 0, // Same as openTime, but applies when an exit button is pressed
	  "roomIntervalStart": "0", // WALC Lockdown: Indicates start time for room interval (in Aperio time). For example, "0" is midnight, "600" is 10.00 and so on.
	  "roomIntervalStop": "2400", // WALC Lockdown: Indicates end time for room interval (in Aperio time). For example, "0" is midnight, "600" is 10.00 and so on.
	  "doorCategory": "74" // WALC Lockdown: Comma separated combination of 1 and 2. 0 = Hotels, 1 Guestrooms, 2 Storerooms.
	}
	*
	******/
    public class Node
    {
        /// <summary>
        /// The sample sends id and children as numbers; Json.NET converts numeric tokens into these
        /// string members.
        /// </summary>
        [JsonProperty("id")]
        public string ID { get; set; }
        /// <summary>
        /// Ids of child nodes in the network tree; null when the key is absent.
        /// </summary>
        [JsonProperty("children")]
        public string[] Children { get; set; }
        /// <summary>
        /// Position in the tree, 0 for the master node in the sample.
        /// </summary>
        [JsonProperty("depth")]
        public int Depth { get; set; }
        [JsonProperty("role")]
        public string Role { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("macAddress")]
        public string MACAddress { get; set; }
        [JsonProperty("ipAddress")]
        public string IPAddress { get; set; }
        [JsonProperty("ieeeAddress")]
        public string IEEEAddress { get; set; }
        [JsonProperty("panId")]
        public int PANId { get; set; }
        [JsonProperty("networkAddress")]
        public int NetworkAddress { get; set; }
        [JsonProperty("channel")]
        public int Channel { get; set; }
        [JsonProperty("firmwareVersion")]
        public string FirmwareVersion { get; set; }
        /// <summary>
        /// Name keeps the server's spelling "Buffred"; changing the JSON key would stop this field
        /// from binding.
        /// </summary>
        [JsonProperty("numberOfBuffredCommands")]
        public int NumberOfBuffredCommands { get; set; }
        /// <summary>
        /// Kept as a string because the server may send null here, which a non-nullable DateTime
        /// could not hold.
        /// </summary>
        [JsonProperty("latestReceiveTime")]
        public string LatestReceiveTime { get; set; }
        [JsonProperty("latestLinkQuality")]
        public int LatestLinkQuality { get; set; }
        [JsonProperty("latestLinkQualityTime")]
        public string LatestLinkQualityTime { get; set; }
        [JsonProperty("averageLinkQuality")]
        public int AverageLinkQuality { get; set; }
        /// <summary>
        /// Describes what the node controls; see Function.
        /// </summary>
        [JsonProperty("function")]
        public Function Function { get; set; }
    }

    /// <summary>
    /// For responses or items that carry only an id.
    /// </summary>
    public class IDOnly
    {
        [JsonProperty("id")]
        public string ID { get; set; }
    }


    /// <summary>
    /// Door settings as returned by the server; the sample comments describe most values.
    /// </summary>
    public class Door
    {
        [JsonProperty("id")]
        public string ID{ get; set; }

        [JsonProperty("allowOnOff")]
        public bool AllowOnOff { get; set; }

        [JsonProperty("autoLock")]
        public bool AutoLock{ get; set; }

        [JsonProperty("doorCategory")]
        public string DoorCategory{ get; set; }

        [JsonProperty("doorGroup")]
        public string DoorGroup{ get; set; }

        [JsonProperty("doorGroupID")]
        public int DoorGroupID{ get; set; }

        [JsonProperty("doorID")]
        public int DoorID{ get; set; }

        [JsonProperty("doorName")]
        public string DoorName{ get; set; }

        /// <summary>
        /// 0 standard lock, 1 lock with REX, 2 lock with escape button, 3 Wiegand, per the sample.
        /// </summary>
        [JsonProperty("doorType")]
        public int DoorType{ get; set; }

        /// <summary>
        /// 0 disabled, 1 auto return, 2 API control, per the sample.
        /// </summary>
        [JsonProperty("escapeReturnMode")]
        public int EscapeReturnMode{ get; set; }

        [JsonProperty("exitButton")]
        public int ExitButton{ get; set; }

        [JsonProperty("exitButtonOpenTime")]
        public int ExitButtonOpenTime{ get; set; }

        [JsonProperty("externalRelayMode")]
        public bool ExternalRelayMode{ get; set; }

        [JsonProperty("localName")]
        public string LocalName{ get; set; }

        [JsonProperty("online")]
        public bool Online{ get; set; }

        /// <summary>
        /// The sample value is 10000; ExitButtonOpenTime uses the same unit but applies after an
        /// exit button press.
        /// </summary>
        [JsonProperty("openTime")]
        public int OpenTime{ get; set; }

        /// <summary>
        /// The server sends this as a string such as "600" for 10.00; Json.NET converts numeric
        /// strings to int, and a non-numeric value would fail deserialization.
        /// </summary>
        [JsonProperty("roomIntervalStart")]
        public int RoomIntervalStart{ get; set; }

        /// <summary>
        /// The sample gives "2400" as the end of the day.
        /// </summary>
        [JsonProperty("roomIntervalStop")]
        public int RoomIntervalStop{ get; set; }
    }
}
