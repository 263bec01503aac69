/*
 * Maps a node's function object: a type name, an id read as text, and a subtype of any JSON shape.
 */
using Newtonsoft.Json;
using System;

namespace Melveto.TalteTia.AssaAbloy.JSON
{
    public class Function
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("id")]
        public string ID { get; set; }

        [JsonProperty("subtype")]
        public object Subtype { get; set; }
    }
}
