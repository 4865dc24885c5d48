// Stand-in for GameSparks' GSData and GSRequestData (the GameSparks SDK is not available here): JSON-like data as plain .NET values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
    public class GSData
    {
        public GSData() : this(new Dictionary<string, object>()) { }

        public GSData(IDictionary<string, object> data)
        {
            BaseData = data ?? new Dictionary<string, object>();
        }

        /// <summary>The values: string, long, double, bool, null, nested IDictionary&lt;string, object&gt; and IList&lt;object&gt;.</summary>
        public IDictionary<string, object> BaseData { get; }

        public string JSON => JsonConvert.SerializeObject(BaseData);

        public bool ContainsKey(string key) => BaseData.ContainsKey(key);

        public string GetString(string key) => Get(key) as string;

        public int? GetInt(string key) => IsNumber(Get(key)) ? Convert.ToInt32(Get(key), CultureInfo.InvariantCulture) : (int?)null;

        public long? GetLong(string key) => IsNumber(Get(key)) ? Convert.ToInt64(Get(key), CultureInfo.InvariantCulture) : (long?)null;

        public float? GetFloat(string key) => IsNumber(Get(key)) ? Convert.ToSingle(Get(key), CultureInfo.InvariantCulture) : (float?)null;

        public bool? GetBoolean(string key) => Get(key) is bool b ? b : (bool?)null;

        public GSData GetGSData(string key) => Get(key) is IDictionary<string, object> d ? new GSData(d) : null;

        public List<GSData> GetGSDataList(string key)
        {
            if (!(Get(key) is IList<object> list)) return null;
            return list.OfType<IDictionary<string, object>>().Select(d => new GSData(d)).ToList();
        }

        public override string ToString() => JSON;

        private object Get(string key) => key != null && BaseData.TryGetValue(key, out object value) ? value : null;

        private static bool IsNumber(object value) => value is long || value is int || value is double || value is float || value is decimal;

        /// <summary>Turns JSON text into plain values, as data that went over the wire.</summary>
        internal static object Parse(string json)
        {
            using (var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return Plain(JToken.ReadFrom(reader));
            }
        }

        internal static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JTokenType.Array:
                    return token.Select(Plain).ToList();
                case JTokenType.Integer:
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return token.ToString();
            }
        }

        /// <summary>A deep copy through JSON text, so that sender and receiver never share objects.</summary>
        internal static IDictionary<string, object> Copy(IDictionary<string, object> data)
        {
            return (IDictionary<string, object>)Parse(JsonConvert.SerializeObject(data));
        }
    }

    public class GSRequestData : GSData
    {
        public GSRequestData AddString(string key, string value)
        {
            BaseData[key] = value;
            return this;
        }

        public GSRequestData AddNumber(string key, long value)
        {
            BaseData[key] = value;
            return this;
        }

        public GSRequestData AddNumber(string key, double value)
        {
            BaseData[key] = value;
            return this;
        }

        public GSRequestData AddBoolean(string key, bool value)
        {
            BaseData[key] = value;
            return this;
        }
    }
}
