// Stand-in for Unity's serialization: Resources.Load of JSON assets and prefabs, and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Loads Resources/&lt;path&gt;.json from the output folder: a ScriptableObject is a JSON object of its
    /// fields, a prefab a tree of GameObjects with their components (format in README.md).
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Cache = new();
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Clear() { Cache.Clear(); Serializer.Placeholders.Clear(); }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            var file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) return null;
            var asScriptable = typeof(ScriptableObject).IsAssignableFrom(type);
            var key = (asScriptable ? "so:" : "prefab:") + path;
            if (!Cache.TryGetValue(key, out var asset))
            {
                var json = JObject.Parse(File.ReadAllText(file));
                if (asScriptable)
                {
                    var instance = ScriptableObject.CreateInstance(type);
                    instance.name = Path.GetFileName(path);
                    Cache[key] = asset = instance;
                    Serializer.Apply(instance, json, null);
                }
                else Cache[key] = asset = Serializer.BuildPrefab(json);
            }
            if (type.IsInstanceOfType(asset)) return asset;
            return asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }
    }

    internal static class Serializer
    {
        public static readonly Dictionary<(Type, string), Object> Placeholders = new();
        private static readonly Dictionary<string, Type> Types = new();
        private static readonly Type[] PlaceholderTypes = { typeof(Texture), typeof(Sprite), typeof(AudioClip), typeof(Font), typeof(Shader) };

        public static GameObject BuildPrefab(JObject json)
        {
            var pending = new List<(object, JObject)>();
            var root = BuildNode(json, pending);
            root.isAsset = true;
            foreach (var (target, fields) in pending) Apply(target, fields, root);
            return root;
        }

        private static GameObject BuildNode(JObject node, List<(object, JObject)> pending)
        {
            var go = new GameObject((string)node["name"] ?? "GameObject", node["rect"] != null) { m_IsActive = (bool?)node["active"] ?? true };
            if (node["rect"] is JObject rect) pending.Add((go.transform, rect));
            foreach (var entry in node["components"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                var type = FindType((string)entry["type"]);
                var component = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddRaw((Component)Activator.CreateInstance(type, true));
                pending.Add((component, entry));
            }
            foreach (var child in node["children"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
                BuildNode(child, pending).transform.SetParentRaw(go.transform);
            return go;
        }

        public static Type FindType(string name)
        {
            if (Types.TryGetValue(name ?? "", out var type)) return type;
            type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
                   ?? throw new TypeLoadException($"Resources: type {name} not found");
            return Types[name] = type;
        }

        /// <summary>Public fields and [SerializeField] private ones, base classes included, as Unity serializes them.</summary>
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsDefined(typeof(CompilerGeneratedAttribute)))
                        yield return f;
        }

        public static void Apply(object target, JObject values, GameObject root)
        {
            var type = target.GetType();
            foreach (var property in values.Properties())
            {
                if (property.Name == "type") continue;
                var field = Fields(type).FirstOrDefault(f => f.Name == property.Name);
                if (field != null) { field.SetValue(target, Convert(property.Value, field.FieldType, root)); continue; }
                var setter = type.GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public);
                if (setter is { CanWrite: true }) setter.SetValue(target, Convert(property.Value, setter.PropertyType, root));
                else throw new MissingFieldException(type.FullName, property.Name);
            }
        }

        private static object Convert(JToken token, Type type, GameObject root)
        {
            if (token == null || token.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) return Reference((string)token, type, root);
            if (type == typeof(Vector2)) return new Vector2((float)token[0], (float)token[1]);
            if (type == typeof(Vector3)) return new Vector3((float)token[0], (float)token[1], token.Count() > 2 ? (float)token[2] : 0);
            if (type == typeof(Color)) return new Color((float)token[0], (float)token[1], (float)token[2], token.Count() > 3 ? (float)token[3] : 1);
            if (type.IsArray)
            {
                var items = token.Children().ToList(); var array = Array.CreateInstance(type.GetElementType()!, items.Count);
                for (var i = 0; i < items.Count; i++) array.SetValue(Convert(items[i], type.GetElementType(), root), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in token.Children()) list.Add(Convert(item, type.GetGenericArguments()[0], root));
                return list;
            }
            if (type.IsEnum) return token.Type == JTokenType.String ? Enum.Parse(type, (string)token, true) : Enum.ToObject(type, (int)token);
            if (token is JObject json && !type.IsPrimitive && type != typeof(string))
            {
                var instance = Activator.CreateInstance(type, true);
                Apply(instance, json, root);
                return instance;
            }
            return token.ToObject(type);
        }

        private static Object Reference(string value, Type type, GameObject root)
        {
            if (string.IsNullOrEmpty(value)) return null;
            if (value.StartsWith("/"))
            {
                if (root == null) throw new ArgumentException($"Resources: path {value} outside a prefab");
                var target = root.transform;
                foreach (var part in value.Split('/', StringSplitOptions.RemoveEmptyEntries))
                    target = target.Children.FirstOrDefault(c => c.name == part) ?? throw new ArgumentException($"Resources: no {value} in {root.name}");
                return type == typeof(GameObject) || type == typeof(Object) ? target.gameObject : target.gameObject.GetComponent(type);
            }
            if (PlaceholderTypes.Any(p => p.IsAssignableFrom(type)))
            {
                if (!Placeholders.TryGetValue((type, value), out var placeholder))
                {
                    // A Texture, Sprite, AudioClip, Font or Shader reference becomes an empty
                    // object of that type (a Texture2D for a plain Texture) that carries only the
                    // given name, one per type and name until Resources.Clear; Unity loads the
                    // asset's real content instead.
                    placeholder = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
                    placeholder.name = value;
                    Placeholders[(type, value)] = placeholder;
                }
                return placeholder;
            }
            var asset = Resources.Load(value, type == typeof(Object) ? typeof(GameObject) : type);
            return asset ?? throw new ArgumentException($"Resources: asset {value} not found");
        }
    }

    /// <summary>Instantiate's copy: the whole hierarchy, each component's serialized fields, references inside re-pointed to the copy.</summary>
    internal static class Cloner
    {
        public static Dictionary<Object, Object> CloneHierarchy(GameObject source)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            Copy(source, null, map, pairs);
            foreach (var (from, to) in pairs)
                foreach (var field in Serializer.Fields(from.GetType()))
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
            return map;
        }

        private static GameObject Copy(GameObject source, GameObject parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform) { m_IsActive = source.activeSelf };
            map[source] = copy;
            foreach (var component in source.components.Where(c => !c.destroyed))
            {
                var clone = component is Transform ? copy.transform : copy.AddRaw((Component)Activator.CreateInstance(component.GetType(), true));
                map[component] = clone;
                pairs.Add((component, clone));
            }
            if (parent != null) copy.transform.SetParentRaw(parent.transform);
            foreach (var child in source.transform.Children.ToList()) Copy(child.gameObject, copy, map, pairs);
            return copy;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType()!, array.Length);
                for (var i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // A field whose value is an object of a class without [Serializable] comes out null in
            // the copy; Unity does not serialize such a field, so its copy keeps whatever the new
            // component's initializers set.
            if (!type.IsValueType && !type.IsDefined(typeof(SerializableAttribute), false)) return null;
            var result = type.IsValueType ? RuntimeHelpers.GetObjectValue(value) : Activator.CreateInstance(type, true);
            foreach (var field in Serializer.Fields(type)) field.SetValue(result, CopyValue(field.GetValue(value), map));
            return result;
        }
    }
}
