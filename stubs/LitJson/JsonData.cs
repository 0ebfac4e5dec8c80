// Stands in for the LitJson plug-in and hands the parsing on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Numerics;
using Newtonsoft.Json;

namespace LitJson
{
    // A parsed JSON value. The value keeps the kind it was parsed as: string, int, long, double, bool,
    // OrderedDictionary of JsonData (object, keys in document order) or List<JsonData> (array).
    // JSON null is a null JsonData reference.
    public class JsonData : IDictionary
    {
        private readonly object value;

        private JsonData(object value)
        {
            this.value = value;
        }

        public static implicit operator JsonData(bool v) => new JsonData(v);
        public static implicit operator JsonData(int v) => new JsonData(v);
        public static implicit operator JsonData(long v) => new JsonData(v);
        public static implicit operator JsonData(double v) => new JsonData(v);
        public static implicit operator JsonData(string v) => new JsonData(v);

        /// <summary>
        /// On a null JsonData (a JSON null), this cast and the int, long and double casts throw
        /// InvalidCastException. LitJson instead throws NullReferenceException there, because it
        /// reads the type of the null reference.
        /// </summary>
        public static explicit operator bool(JsonData d) => d?.value is bool b ? b : throw Bad(d, "bool");
        public static explicit operator int(JsonData d) => d?.value is int i ? i : throw Bad(d, "int");

        public static explicit operator long(JsonData d) => d?.value switch
        {
            int i => i,
            long l => l,
            _ => throw Bad(d, "long")
        };

        /// <summary>
        /// Here an int or long value is widened to double. LitJson's cast to double throws
        /// InvalidCastException unless the value was parsed as a double. So a whole number such as
        /// 5 fails in LitJson but gives 5.0 here.
        /// </summary>
        public static explicit operator double(JsonData d) => d?.value switch
        {
            int i => i,
            long l => l,
            double x => x,
            _ => throw Bad(d, "double")
        };

        public static explicit operator float(JsonData d) => (float)(double)d;

        /// <summary>
        /// A null JsonData gives a null string here, whereas LitJson throws NullReferenceException.
        /// </summary>
        public static explicit operator string(JsonData d) => d == null ? null : d.value as string ?? throw Bad(d, "string");

        private static InvalidCastException Bad(JsonData d, string target)
        {
            string kind = d == null ? "null" : d.value.GetType().Name;
            return new InvalidCastException("Instance of JsonData (" + kind + ") can't be cast to " + target);
        }

        public bool IsObject => value is OrderedDictionary;
        public bool IsDouble => value is double;

        public int Count => value switch
        {
            OrderedDictionary m => m.Count,
            List<JsonData> l => l.Count,
            _ => throw new InvalidOperationException("Instance of JsonData is not a collection")
        };

        public JsonData this[string key]
        {
            get
            {
                OrderedDictionary m = Obj();
                if (!m.Contains(key))
                    throw new KeyNotFoundException("The given key '" + key + "' was not present in the JSON object.");
                return (JsonData)m[key];
            }
        }

        // On an object, the index-th member's value (in document order), as the plug-in does.
        public JsonData this[int index] => value is OrderedDictionary m ? (JsonData)m[index] : Arr()[index];

        // A string gives itself; any other value gives its JSON text.
        public override string ToString() => value as string ?? JsonMapper.ToJson(this);

        private OrderedDictionary Obj() =>
            value as OrderedDictionary ?? throw new InvalidOperationException("Instance of JsonData is not a dictionary");

        private List<JsonData> Arr() =>
            value as List<JsonData> ?? throw new InvalidOperationException("Instance of JsonData is not a list");

        bool IDictionary.Contains(object key) => Obj().Contains(key);
        object IDictionary.this[object key] { get => Obj()[key]; set => Obj()[key] = (JsonData)value; }
        ICollection IDictionary.Keys => Obj().Keys;
        ICollection IDictionary.Values => Obj().Values;
        bool IDictionary.IsFixedSize => false;
        bool IDictionary.IsReadOnly => false;
        void IDictionary.Add(object key, object v) => Obj().Add(key, (JsonData)v);
        void IDictionary.Clear() => Obj().Clear();
        void IDictionary.Remove(object key) => Obj().Remove(key);
        IDictionaryEnumerator IDictionary.GetEnumerator() => Obj().GetEnumerator();
        void ICollection.CopyTo(Array array, int index) => Obj().CopyTo(array, index);
        object ICollection.SyncRoot => this;
        bool ICollection.IsSynchronized => false;
        IEnumerator IEnumerable.GetEnumerator() => value is List<JsonData> l ? l.GetEnumerator() : Obj().Values.GetEnumerator();

        // Builds a JsonData from the token the reader stands on, leaving the reader on its last token.
        internal static JsonData Read(JsonReader r)
        {
            if (r.TokenType == JsonToken.Comment)
                Next(r);
            switch (r.TokenType)
            {
                case JsonToken.StartObject:
                    OrderedDictionary m = new OrderedDictionary();
                    while (Next(r) != JsonToken.EndObject)
                    {
                        string key = (string)r.Value;
                        Next(r);
                        m[key] = Read(r);
                    }
                    return new JsonData(m);
                case JsonToken.StartArray:
                    List<JsonData> l = new List<JsonData>();
                    while (Next(r) != JsonToken.EndArray)
                        l.Add(Read(r));
                    return new JsonData(l);
                case JsonToken.Integer:
                    if (r.Value is long n)
                        return n >= int.MinValue && n <= int.MaxValue ? new JsonData((int)n) : new JsonData(n);
                    return new JsonData((double)(BigInteger)r.Value);
                case JsonToken.Float:
                    return new JsonData(Convert.ToDouble(r.Value, System.Globalization.CultureInfo.InvariantCulture));
                case JsonToken.String:
                case JsonToken.Boolean:
                    return new JsonData(r.Value);
                case JsonToken.Null:
                case JsonToken.Undefined:
                    return null;
                default:
                    throw new JsonReaderException("Unexpected JSON token " + r.TokenType);
            }
        }

        private static JsonToken Next(JsonReader r)
        {
            do
            {
                if (!r.Read())
                    throw new JsonReaderException("Unexpected end of JSON text");
            } while (r.TokenType == JsonToken.Comment);
            return r.TokenType;
        }

        internal static void Write(JsonWriter w, JsonData d)
        {
            switch (d?.value)
            {
                case null:
                    w.WriteNull();
                    break;
                case OrderedDictionary m:
                    w.WriteStartObject();
                    foreach (DictionaryEntry e in m)
                    {
                        w.WritePropertyName((string)e.Key);
                        Write(w, (JsonData)e.Value);
                    }
                    w.WriteEndObject();
                    break;
                case List<JsonData> l:
                    w.WriteStartArray();
                    foreach (JsonData x in l)
                        Write(w, x);
                    w.WriteEndArray();
                    break;
                default:
                    w.WriteValue(d.value);
                    break;
            }
        }
    }
}
