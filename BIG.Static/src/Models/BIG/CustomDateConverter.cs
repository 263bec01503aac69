/*
 * Converts DateTime to and from date-only yyyy-MM-dd JSON strings, parsing with the it-IT culture
 * and writing with the invariant culture.
 */
using System;
using System.Globalization;

namespace BIG.Static.Models.BIG
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CustomDateConverter : Newtonsoft.Json.JsonConverter<DateTime>
    {
        public override DateTime ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, DateTime existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            string format = "yyyy-MM-dd";
            CultureInfo provider = new CultureInfo("it-IT");
            // Any time part or other layout makes ParseExact throw FormatException; a JSON null
            // leaves reader.Value null, so ToString fails.
            return DateTime.ParseExact(reader.Value.ToString(), format, provider);
        }

        /// <summary>
        /// The time of day is dropped on write, so a round trip returns midnight.
        /// </summary>
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, DateTime value, Newtonsoft.Json.JsonSerializer serializer)
        {
            // Writes the yyyy-MM-dd shape, matching what ReadJson accepts.
            writer.WriteValue(value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        }
    }
}
