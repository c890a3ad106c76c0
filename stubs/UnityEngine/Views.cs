// Engine stand-in: builds objects from the JSON views and scenes (the format is in DESIGN.md), and
// clones hierarchies for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Views
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static Dictionary<string, Type> types;

        // A prefab file holds one object, a scene file a list of roots; scene roots are not added here.
        internal static List<GameObject> Load(string file, bool asset)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                var roots = new List<GameObject>();
                var fields = new List<KeyValuePair<object, JsonElement>>();
                JsonElement top = doc.RootElement;
                if (top.ValueKind == JsonValueKind.Array) foreach (JsonElement e in top.EnumerateArray()) roots.Add(Build(e, asset, null, fields));
                else roots.Add(Build(top, asset, null, fields));
                foreach (var f in fields) SetMembers(f.Key, f.Value, roots);
                return roots;
            }
        }

        static GameObject Build(JsonElement e, bool asset, Transform parent, List<KeyValuePair<object, JsonElement>> fields)
        {
            var go = new GameObject(e.GetProperty("name").GetString(), asset);
            if (parent != null) { go.transform.parentTransform = parent; parent.children.Add(go.transform); }
            if (e.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
            if (e.TryGetProperty("position", out JsonElement pos)) go.transform.local = (Vector3)Value(pos, typeof(Vector3), null);
            if (e.TryGetProperty("scale", out JsonElement scale)) go.transform.localScale = (Vector3)Value(scale, typeof(Vector3), null);
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    // The first "type" names the class; a later one sets a script's own "type" field.
                    Type type = TypeNamed(c.EnumerateObject().First(p => p.Name == "type").Value.GetString());
                    Component comp;
                    if (type == typeof(RectTransform)) comp = go.transform.ToRect();
                    else
                    {
                        foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                            if (req.type == typeof(RectTransform)) go.transform.ToRect();
                        comp = (Component)Activator.CreateInstance(type);
                        go.Attach(comp);
                    }
                    fields.Add(new KeyValuePair<object, JsonElement>(comp, c));
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement c in children.EnumerateArray()) Build(c, asset, go.transform, fields);
            return go;
        }

        static Type TypeNamed(string name)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                // The scripts' assembly may not be loaded yet: the engine loads those beside the program.
                foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                    try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); } catch (Exception) { }
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] list;
                    try { list = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { list = ex.Types; }
                    foreach (Type t in list) if (t != null && typeof(Component).IsAssignableFrom(t)) types[t.Name] = t;
                }
            }
            if (!types.TryGetValue(name, out Type found)) { types = null; throw new InvalidDataException("no component type " + name); }
            return found;
        }

        static void SetMembers(object target, JsonElement e, List<GameObject> roots)
        {
            bool classNamed = target is Component;
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (p.Name == "type" && classNamed) { classNamed = false; continue; }
                FieldInfo f = null;
                for (Type t = target.GetType(); t != null && f == null; t = t.BaseType) f = t.GetField(p.Name, All | BindingFlags.DeclaredOnly);
                if (f == null) throw new InvalidDataException("no field " + p.Name + " on " + target.GetType().Name);
                f.SetValue(target, Value(p.Value, f.FieldType, roots));
            }
        }

        static object Value(JsonElement v, Type type, List<GameObject> roots)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type == typeof(int)) return v.GetInt32();
            if (type == typeof(float)) return v.GetSingle();
            if (type.IsEnum) return Enum.Parse(type, v.GetString());
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
            {
                var n = new List<float>();
                foreach (JsonElement x in v.EnumerateArray()) n.Add(x.GetSingle());
                while (n.Count < 4) n.Add(type == typeof(Color) ? 1 : 0);
                if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n[3]);
                if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
                return new Vector3(n[0], n[1], n[2]);
            }
            if (typeof(Object).IsAssignableFrom(type)) return Reference(v.GetString(), type, roots);
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (UnityEventBase)Activator.CreateInstance(type);
                foreach (JsonElement c in v.EnumerateArray())
                {
                    var call = new PersistentCall { target = Reference(c.GetProperty("target").GetString(), typeof(GameObject), roots), method = c.GetProperty("method").GetString() };
                    if (c.TryGetProperty("arg", out JsonElement arg)) call.argObject = Find(arg.GetString(), roots);
                    ev.persistentCalls.Add(call);
                }
                return ev;
            }
            if (type.IsArray)
            {
                var items = new List<JsonElement>(v.EnumerateArray());
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(Value(items[i], type.GetElementType(), roots), i);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement x in v.EnumerateArray()) list.Add(Value(x, type.GetGenericArguments()[0], roots));
                return list;
            }
            object obj = Activator.CreateInstance(type);
            SetMembers(obj, v, roots);
            return obj;
        }

        // "@path" is an asset from Resources; any other string a path from a root of the same file.
        static Object Reference(string path, Type type, List<GameObject> roots)
        {
            if (path.StartsWith("@")) return Resources.Load(path.Substring(1), type);
            GameObject go = Find(path, roots);
            if (go == null) throw new InvalidDataException("no object " + path);
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            return go.GetComponent(type) ?? throw new InvalidDataException("no " + type.Name + " on " + path);
        }

        static GameObject Find(string path, List<GameObject> roots)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (GameObject root in roots)
            {
                if (root.name != parts[0]) continue;
                Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (t != null) return t.gameObject;
            }
            return null;
        }
    }

    // Instantiate's copy: serialized fields (public or [SerializeField]) are copied, references inside
    // the hierarchy point at the copy's own objects, persistent calls are kept, runtime listeners not.
    internal static class Cloner
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var pairs = new List<Component[]>();
            GameObject clone = Copy(source, map, pairs);
            foreach (Component[] pair in pairs) CopyFields(pair[0], pair[1], map);
            return clone;
        }

        static GameObject Copy(GameObject source, Dictionary<object, object> map, List<Component[]> pairs)
        {
            var go = new GameObject(source.name, false) { layer = source.layer };
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            if (source.transform is RectTransform) go.transform.ToRect();
            foreach (Component c in source.components)
            {
                Component copy = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType());
                if (!(c is Transform)) go.Attach(copy);
                map[c] = copy;
                pairs.Add(new[] { c, copy });
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = Copy(child.gameObject, map, pairs);
                cc.transform.parentTransform = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Public fields are copied even when marked [NonSerialized], unlike Unity's
            // Instantiate, which copies only what it serializes.
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                    if (!f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A struct is returned whole, so Object references inside it still point into the
            // source hierarchy, while Unity remaps those as well.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (v is UnityEventBase ev)
            {
                var copy = (UnityEventBase)Activator.CreateInstance(ev.GetType());
                foreach (PersistentCall c in ev.persistentCalls)
                    copy.persistentCalls.Add(new PersistentCall { target = (Object)CopyValue(c.target, map), method = c.method, argObject = (Object)CopyValue(c.argObject, map) });
                return copy;
            }
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // Any other class with a parameterless constructor is copied field by field here,
            // while Unity copies such a nested object only if its class is marked [Serializable].
            object obj = Activator.CreateInstance(v.GetType());
            CopyFields(v, obj, map);
            return obj;
        }
    }
}
