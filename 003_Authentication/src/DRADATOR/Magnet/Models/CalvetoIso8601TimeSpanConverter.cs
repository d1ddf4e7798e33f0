/*
 * Lets Json.NET read and write TimeSpan and nullable TimeSpan as JSON strings. WriteJson
 * serializes the string SingletonHolder008.btf returns for the value, and ReadJson passes the
 * deserialized string to SingletonHolder042.bvx.
 */
using System;
using Newtonsoft.Json;

namespace DRADATOR.Magnet.Models
{
    public class CalvetoIso8601TimeSpanConverter : JsonConverter
    {
        public CalvetoIso8601TimeSpanConverter()
        {
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var formattedTimeSpan = Authentication.SingletonHolder008.btf((TimeSpan)value);
            serializer.Serialize(writer, formattedTimeSpan);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return Authentication.SingletonHolder042.bvx(serializer.Deserialize<string>(reader));
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(TimeSpan) ||
                   objectType == typeof(TimeSpan?);
        }
    }
}
