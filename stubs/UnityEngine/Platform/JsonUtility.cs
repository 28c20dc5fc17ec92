// Stand-in for Unity's JsonUtility (UnityEngine JSONSerializeModule): Newtonsoft with Unity's field rules (public or [SerializeField] fields, no properties).
// Asset references (fields of UnityEngine.Object types) are written as {"instanceID": id}; when read, a string is a
// Resources path (Resources.Load) and an object is an inline ScriptableObject filled from that object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// Reference loops are skipped here with no depth limit, while Unity's serializer stops
        /// nesting serialized classes at a depth of 10 levels.
        /// </summary>
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Culture = CultureInfo.InvariantCulture,
        });

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                Serializer.Serialize(w, obj);
            return sw.ToString();
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrWhiteSpace(json)) return;
            Populate(json, objectToOverwrite);
        }

        static void Populate(string json, object target)
        {
            try
            {
                using var r = new JsonTextReader(new StringReader(json));
                Serializer.Populate(r, target);
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        // A ScriptableObject asset built from JSON: fields filled before Awake/OnEnable run, as when Unity loads an asset.
        internal static ScriptableObject CreateAsset(Type type, JToken data, string name)
            => ScriptableObject.CreateInstance(type, so =>
            {
                so.name = name ?? type.Name;
                if (data != null) using (var r = data.CreateReader()) Serializer.Populate(r, so);
            });

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) && !f.IsDefined(typeof(SerializeReference))) return false;
            return IsSerializableType(f.FieldType, true);
        }

        internal static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (t.IsPointer || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t)) return false;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsAbstract || t.IsGenericTypeDefinition || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == typeof(Vector3).Assembly);
        }

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        sealed class UnityFieldResolver : DefaultContractResolver
        {
            static readonly HashSet<Type> EngineBases = new() { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var chain = new Stack<Type>();
                for (var t = type; t != null && t != typeof(object) && !EngineBases.Contains(t); t = t.BaseType) chain.Push(t);
                var byName = new Dictionary<string, MemberInfo>();
                var order = new List<string>();
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerializedField(f)) { if (!byName.ContainsKey(f.Name)) order.Add(f.Name); byName[f.Name] = f; }
                return order.ConvertAll(n => byName[n]);
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                c.MemberSerialization = MemberSerialization.Fields;
                return c;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                if (objectType.IsPrimitive || objectType.IsEnum || objectType == typeof(string) || ElementType(objectType) != null || objectType == typeof(object)
                    || typeof(IEnumerable).IsAssignableFrom(objectType) || objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    return base.CreateContract(objectType);
                return CreateObjectContract(objectType);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                var f = (FieldInfo)member;
                p.PropertyName = f.Name;
                p.Ignored = false; p.Readable = true; p.Writable = true;
                p.Converter = null; p.DefaultValueHandling = DefaultValueHandling.Include; p.NullValueHandling = NullValueHandling.Include;
                p.ValueProvider = new FieldProvider(f);
                var el = ElementType(f.FieldType);
                if (typeof(Object).IsAssignableFrom(f.FieldType)) p.Converter = AssetRefConverter.Instance;
                else if (el != null && typeof(Object).IsAssignableFrom(el)) p.ItemConverter = AssetRefConverter.Instance;
                p.ObjectCreationHandling = el != null ? ObjectCreationHandling.Replace : ObjectCreationHandling.Auto;
                return p;
            }
        }

        sealed class FieldProvider : IValueProvider
        {
            readonly FieldInfo f;
            public FieldProvider(FieldInfo f) { this.f = f; }
            public void SetValue(object target, object value) => f.SetValue(target, value);
            public object GetValue(object target)
            {
                object v = f.GetValue(target);
                if (v != null) return v;
                Type t = f.FieldType;
                if (t == typeof(string)) return "";
                if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
                if (ElementType(t) != null) return Activator.CreateInstance(t);
                // A null field of a serializable class type is written as null here, while Unity's
                // serializer keeps no null for such fields and writes a default instance instead.
                return null;
            }
        }

        sealed class AssetRefConverter : JsonConverter
        {
            public static readonly AssetRefConverter Instance = new AssetRefConverter();
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override void WriteJson(JsonWriter w, object value, JsonSerializer s)
            {
                var o = value as Object;
                w.WriteStartObject(); w.WritePropertyName("instanceID"); w.WriteValue(o != null ? o.GetInstanceID() : 0); w.WriteEndObject();
            }
            public override object ReadJson(JsonReader r, Type objectType, object existing, JsonSerializer s)
            {
                switch (r.TokenType)
                {
                    case JsonToken.Null: return null;
                    case JsonToken.String: return Resources.Load((string)r.Value, objectType);
                    case JsonToken.StartObject:
                        var jo = JObject.Load(r);
                        if (jo.Count == 0 || jo.Count == 1 && jo.ContainsKey("instanceID")) return existing;
                        if (!typeof(ScriptableObject).IsAssignableFrom(objectType) || objectType.IsAbstract) return existing;
                        if (existing is ScriptableObject so && so != null) { using (var jr = jo.CreateReader()) s.Populate(jr, so); return so; }
                        return CreateAsset(objectType, jo, (string)jo["name"] ?? objectType.Name);
                    default: r.Skip(); return existing;
                }
            }
        }
    }
}
