// Stands in for the LitJson plug-in and hands the parsing on to Newtonsoft.Json.
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LitJson
{
    // Maps plain classes and structs over their public fields and properties; enums are written as
    // numbers and read from numbers or names; non-ASCII text is written as \u escapes.
    public static class JsonMapper
    {
        private static readonly JsonSerializerSettings writeSettings = Settings(NullValueHandling.Include);

        // Reading skips JSON nulls, so members keep their defaults and setters never see null.
        private static readonly JsonSerializerSettings readSettings = Settings(NullValueHandling.Ignore);


        public static T ToObject<T>(string json) => JsonConvert.DeserializeObject<T>(json, readSettings);

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, writeSettings);

        private static JsonSerializerSettings Settings(NullValueHandling nulls)
        {
            JsonSerializerSettings s = new JsonSerializerSettings
            {
                ContractResolver = new Resolver(),
                DateParseHandling = DateParseHandling.None,
                FloatParseHandling = FloatParseHandling.Double,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                NullValueHandling = nulls,
                StringEscapeHandling = StringEscapeHandling.EscapeNonAscii,
                Culture = System.Globalization.CultureInfo.InvariantCulture
            };
            s.Converters.Add(new JsonDataConverter());
            return s;
        }

        private class JsonDataConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => t == typeof(JsonData);

            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s) => JsonData.Read(r);

            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => JsonData.Write(w, (JsonData)v);
        }

        // A class with no parameterless constructor is made without running any constructor
        // (its members are then set from the JSON), rather than through a constructor with arguments.
        private class Resolver : DefaultContractResolver
        {
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                JsonObjectContract c = base.CreateObjectContract(t);
                if (c.DefaultCreator == null && !t.IsAbstract && !t.IsInterface)
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(t);
                return c;
            }
        }
    }
}
