// Stand-in for Unity's serializer (Unity engine, not in the repo): the field copy Instantiate makes, and
// the reading of the .json prefabs and ScriptableObjects of src/Resources (format in DESIGN.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
                if (t != null) break;
            }
            types[name] = t;
            return t;
        }

        static bool IsCoreBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        /// The fields Unity would serialize; for the stand-ins' own classes, every instance field.
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && !IsCoreBase(t); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!standIn && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    yield return f;
                }
            }
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                if (Copy(f.GetValue(src), f.FieldType, map, depth, out object v)) f.SetValue(dst, v);
            }
        }

        static bool Copy(object value, Type type, Dictionary<object, object> map, int depth, out object result)
        {
            result = value;
            // A null field of a [Serializable] class stays null in the copy here. Unity serializes
            // such a field as a default-constructed instance, so it is never null after
            // Instantiate.
            if (value == null || type.IsPrimitive || type.IsEnum || value is string) return true;
            if (value is Object o) { if (map.TryGetValue(o, out object m)) result = m; return true; }
            // A struct is copied whole here, so an array or Object reference inside it stays
            // shared with the original and is not remapped. Unity copies a serializable struct's
            // fields one by one.
            if (type.IsValueType) return true;
            if (depth > 7) return false;
            if (value is Array arr)
            {
                Type et = type.GetElementType() ?? typeof(object);
                Array na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) { Copy(arr.GetValue(i), et, map, depth + 1, out object e); na.SetValue(e, i); }
                result = na;
                return true;
            }
            Type vt = value.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = vt.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value) { Copy(item, et, map, depth + 1, out object e); nl.Add(e); }
                result = nl;
                return true;
            }
            if (vt.IsSerializable && !(value is IDictionary))
            {
                // The copy takes the value's runtime type, so a subclass held in a base-typed or
                // interface-typed field survives. Unity, without SerializeReference, serializes by
                // the declared type and skips interface-typed fields.
                object copy = Activator.CreateInstance(vt, true);
                CopyFields(value, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }

        // ---------------------------------------------------------------- JSON
        internal static Object LoadJson(string json, string name, Action<Object> created = null)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                JsonElement root = doc.RootElement;
                if (root.TryGetProperty("$type", out JsonElement typeName)) return LoadScriptable(root, typeName.GetString(), name, created);
                Engine.creatingAsset++;
                var outer = pending;
                pending = new List<KeyValuePair<Action<object>, KeyValuePair<Type, string>>>();
                try
                {
                    GameObject go = BuildGameObject(root);
                    // "#Child/Path" (or "#" for the prefab itself) is a reference inside the prefab.
                    foreach (var ref_ in pending)
                    {
                        Transform t = ref_.Value.Value.Length == 0 ? go.transform : go.transform.Find(ref_.Value.Value);
                        if (t == null) { Debug.LogError("Resources: no object #" + ref_.Value.Value + " in " + go.name); continue; }
                        ref_.Key(ref_.Value.Key == typeof(GameObject) ? (object)t.gameObject : t.GetComponent(ref_.Value.Key));
                    }
                    return go;
                }
                finally { Engine.creatingAsset--; pending = outer; }
            }
        }

        static Object LoadScriptable(JsonElement e, string typeName, string name, Action<Object> created = null)
        {
            Type t = FindType(typeName);
            if (t == null) { Debug.LogError("Resources: unknown type " + typeName); return null; }
            var so = (Object)Activator.CreateInstance(t, true);
            so.name = name;
            created?.Invoke(so);   // known before its fields are read, so a field may refer back to it, as Unity assets do
            Populate(so, e);
            if (so is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
            if (so is ScriptableObject s) Engine.RegisterScriptable(s);
            return so;
        }

        static GameObject BuildGameObject(JsonElement e)
        {
            var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject");
            if (e.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("active", out JsonElement active) && active.ValueKind == JsonValueKind.False) go.SetActive(false);
            if (e.TryGetProperty("components", out JsonElement comps))
            {
                foreach (JsonElement ce in comps.EnumerateArray())
                {
                    Type t = FindType(ce.GetProperty("$type").GetString());
                    if (t == null) { Debug.LogError("Resources: unknown component " + ce.GetProperty("$type").GetString()); continue; }
                    Component c = t == typeof(Transform) ? go.transform : go.AddComponent(t);
                    Populate(c, ce);
                    if (c is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
                }
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement ch in children.EnumerateArray()) BuildGameObject(ch).transform.SetParent(go.transform, false);
            }
            return go;
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Fields);
                if (f != null) return f;
            }
            return null;
        }

        static List<KeyValuePair<Action<object>, KeyValuePair<Type, string>>> pending;

        static void Populate(object target, JsonElement e)
        {
            Type type = target.GetType();
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (p.Name == "$type") continue;
                FieldInfo f = FindField(type, p.Name);
                if (f != null && pending != null && p.Value.ValueKind == JsonValueKind.String && p.Value.GetString().StartsWith("#") && typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    pending.Add(new KeyValuePair<Action<object>, KeyValuePair<Type, string>>(v => f.SetValue(target, v), new KeyValuePair<Type, string>(f.FieldType, p.Value.GetString().Substring(1))));
                    continue;
                }
                if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType)); continue; }
                PropertyInfo prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (prop != null && prop.CanWrite) prop.SetValue(target, Convert(p.Value, prop.PropertyType));
                else Debug.LogError("Resources: " + type.Name + " has no field " + p.Name);
            }
        }

        static object Convert(JsonElement v, Type t)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (v.ValueKind == JsonValueKind.String)
            {
                string s = v.GetString();
                if (t == typeof(string) || t == typeof(object)) return s;
                if (t.IsEnum) return Enum.Parse(t, s);
                if (s.StartsWith("@") && typeof(Object).IsAssignableFrom(t)) return Resources.Load(s.Substring(1), t);
                return System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) return v.GetBoolean();
            if (v.ValueKind == JsonValueKind.Number)
            {
                if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
                return System.Convert.ChangeType(v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (v.ValueKind == JsonValueKind.Array)
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (JsonElement item in v.EnumerateArray()) items.Add(Convert(item, et));
                if (t.IsArray)
                {
                    Array arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (v.TryGetProperty("$type", out JsonElement typeName)) return LoadScriptable(v, typeName.GetString(), "");
            object obj = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
            Populate(obj, v);
            return obj;
        }
    }
}
