// Stand-in for WanzyeeStudio.Json's ColorConverter: a Json.NET converter for UnityEngine.Color as {r,g,b,a}.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace WanzyeeStudio.Json
{
    public class ColorConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(Color) || objectType == typeof(Color?);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var color = (Color)value;
            writer.WriteStartObject();
            writer.WritePropertyName("r");
            writer.WriteValue(color.r);
            writer.WritePropertyName("g");
            writer.WriteValue(color.g);
            writer.WritePropertyName("b");
            writer.WriteValue(color.b);
            writer.WritePropertyName("a");
            writer.WriteValue(color.a);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return objectType == typeof(Color?) ? null : (object)default(Color);
            JObject o = JObject.Load(reader);
            return new Color(o.Value<float?>("r") ?? 0f, o.Value<float?>("g") ?? 0f, o.Value<float?>("b") ?? 0f, o.Value<float?>("a") ?? 1f);
        }
    }
}
