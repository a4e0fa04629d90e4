// Stand-in for UnityEngine.JsonUtility: public and [SerializeField] fields of serializable types,
// through System.Text.Json. Objects are written as {"instanceID":n}; in read data an object field
// may name an asset registered with StandIn.UnityHost.Assets. Enums read from numbers or names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using StandIn;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null)
            {
                return "";
            }
            JsonNode node = Write(obj, obj.GetType());
            return node.ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            // This constructs any type through its parameterless constructor, types derived from
            // Object included; Unity's FromJson throws an ArgumentException for MonoBehaviour and
            // ScriptableObject types and leaves them to FromJsonOverwrite.
            object obj = Activator.CreateInstance(type, true);
            Fill(obj, JsonNode.Parse(json) as JsonObject ?? throw new ArgumentException("JSON parse error: not an object."));
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            Fill(objectToOverwrite, JsonNode.Parse(json) as JsonObject ?? throw new ArgumentException("JSON parse error: not an object."));
        }

        /// <summary>Public fields and [SerializeField] ones, base class first, as Unity serializes.</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        continue;
                    }
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }
                    if (IsSerializableType(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        public static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            // Arrays or lists whose elements are themselves arrays or lists pass this check here,
            // unlike Unity, which does not serialize such nested collections.
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition)
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        private static JsonNode Write(object value, Type type)
        {
            if (value == null)
            {
                if (type == typeof(string))
                {
                    return JsonValue.Create("");
                }
                if (typeof(Object).IsAssignableFrom(type))
                {
                    return new JsonObject { ["instanceID"] = 0 };
                }
                if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    return new JsonArray();
                }
                value = Activator.CreateInstance(type, true);
            }
            switch (value)
            {
                case string s:
                    return JsonValue.Create(s);
                case bool b:
                    return JsonValue.Create(b);
                case float f:
                    return JsonValue.Create(f);
                case double d:
                    return JsonValue.Create(d);
                case Enum e:
                    return JsonValue.Create(Convert.ToInt64(e, CultureInfo.InvariantCulture));
                case Object o:
                    return new JsonObject { ["instanceID"] = o == null ? 0 : o.GetInstanceID() };
            }
            if (type.IsPrimitive)
            {
                return JsonValue.Create(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
            }
            if (value is IList list)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var array = new JsonArray();
                foreach (object item in list)
                {
                    array.Add(Write(item, element));
                }
                return array;
            }
            (value as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            var obj = new JsonObject();
            foreach (FieldInfo f in SerializedFields(value.GetType()))
            {
                obj[f.Name] = Write(f.GetValue(value), f.FieldType);
            }
            return obj;
        }

        private static void Fill(object target, JsonObject json)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (json.TryGetPropertyValue(f.Name, out JsonNode node))
                {
                    f.SetValue(target, Read(node, f.FieldType, f.GetValue(target)));
                }
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private static object Read(JsonNode node, Type type, object current)
        {
            if (node == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
            }
            if (type.IsEnum)
            {
                return node.GetValueKind() == JsonValueKind.String
                    ? Enum.Parse(type, node.GetValue<string>())
                    : Enum.ToObject(type, node.GetValue<long>());
            }
            if (type == typeof(bool))
            {
                return node.GetValue<bool>();
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(node.GetValue<double>(), type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (node.GetValueKind() == JsonValueKind.String)
                {
                    UnityHost.Assets.TryGetValue(node.GetValue<string>(), out Object asset);
                    return asset;
                }
                int id = node["instanceID"]?.GetValue<int>() ?? 0;
                return id == 0 ? null : UnityHost.FindByInstanceId(id);
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (JsonNode item in node.AsArray())
                {
                    items.Add(Read(item, element, null));
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            object obj = Activator.CreateInstance(type, true);
            Fill(obj, node.AsObject());
            return obj;
        }
    }
}
