// Not Unity's: builds the objects of a scene file (Assets/Scenes/<Name>.json, format in the README) for SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    internal static class SceneFile
    {
        private sealed class Node
        {
            public GameObject gameObject;
            public JsonElement json;
            public string path;
            public readonly List<Node> children = new List<Node>();
        }

        private sealed class ComponentEntry
        {
            public Component component;
            public JsonElement fields;
            public string where;
        }

        private static readonly HashSet<string> s_ObjectKeys = new HashSet<string> { "name", "active", "position", "rotation", "scale", "tag", "layer", "components", "children" };
        private static readonly HashSet<string> s_ComponentKeys = new HashSet<string> { "type", "enabled", "fields" };

        // Reads the file and builds all of its objects with Awake held back (GameObject.deferAwake): objects, then
        // components, then fields (so references may point anywhere in the file). Returns the root objects; the caller
        // sends Awake. Any mistake in the file throws, naming the file and the object path.
        public static List<GameObject> Build(string file)
        {
            using (JsonDocument document = FieldReader.Parse(file))
            {
                JsonElement top = document.RootElement;
                JsonElement objects;
                if (top.ValueKind != JsonValueKind.Object || !top.TryGetProperty("objects", out objects) || objects.ValueKind != JsonValueKind.Array)
                    throw new InvalidDataException(file + ": a scene file is {\"objects\":[...]}");
                FieldReader reader = null;
                List<Node> roots = new List<Node>();
                bool deferred = GameObject.deferAwake;
                GameObject.deferAwake = true;
                try
                {
                    reader = new FieldReader(file, path => Find(roots, path));
                    foreach (JsonElement json in objects.EnumerateArray())
                        roots.Add(BuildObject(reader, json, null, ""));
                    List<ComponentEntry> entries = new List<ComponentEntry>();
                    foreach (Node root in roots)
                        AddComponents(reader, root, entries);
                    foreach (ComponentEntry entry in entries)
                        reader.Fill(entry.component, entry.fields, entry.where);
                }
                catch
                {
                    foreach (Node root in roots)
                        Object.DestroyImmediate(root.gameObject);
                    throw;
                }
                finally
                {
                    GameObject.deferAwake = deferred;
                }
                List<GameObject> result = new List<GameObject>();
                foreach (Node root in roots)
                    result.Add(root.gameObject);
                return result;
            }
        }

        private static Node BuildObject(FieldReader reader, JsonElement json, Node parent, string parentPath)
        {
            if (json.ValueKind != JsonValueKind.Object)
                throw reader.Error(parentPath == "" ? "objects" : parentPath, "an object must be a JSON object");
            JsonElement value;
            if (!json.TryGetProperty("name", out value) || value.ValueKind != JsonValueKind.String)
                throw reader.Error(parentPath == "" ? "objects" : parentPath, "an object without a \"name\"");
            string name = value.GetString();
            string path = parentPath == "" ? name : parentPath + "/" + name;
            foreach (JsonProperty property in json.EnumerateObject())
            {
                if (!s_ObjectKeys.Contains(property.Name))
                    throw reader.Error(path, "unknown key \"" + property.Name + "\"");
            }

            GameObject go = new GameObject(name);
            Node node = new Node { gameObject = go, json = json, path = path };
            if (ListsRectTransform(json))
                go.AddComponent<RectTransform>();
            if (parent != null)
            {
                go.transform.SetParent(parent.gameObject.transform, false);
                parent.children.Add(node);
            }
            Transform t = go.transform;
            if (json.TryGetProperty("position", out value))
                t.localPosition = (Vector3)reader.Read(typeof(Vector3), value, null, path + ".position");
            if (json.TryGetProperty("rotation", out value))
                t.localEulerAngles = (Vector3)reader.Read(typeof(Vector3), value, null, path + ".rotation");
            if (json.TryGetProperty("scale", out value))
                t.localScale = (Vector3)reader.Read(typeof(Vector3), value, null, path + ".scale");
            if (json.TryGetProperty("tag", out value))
                go.tag = (string)reader.Read(typeof(string), value, null, path + ".tag");
            if (json.TryGetProperty("layer", out value))
                go.layer = (int)reader.Read(typeof(int), value, null, path + ".layer");
            if (json.TryGetProperty("active", out value) && !(bool)reader.Read(typeof(bool), value, null, path + ".active"))
                go.SetActive(false);
            if (json.TryGetProperty("children", out value))
            {
                if (value.ValueKind != JsonValueKind.Array)
                    throw reader.Error(path + ".children", "an array is expected");
                foreach (JsonElement child in value.EnumerateArray())
                    BuildObject(reader, child, node, path);
            }
            return node;
        }

        private static bool ListsRectTransform(JsonElement json)
        {
            JsonElement components;
            if (!json.TryGetProperty("components", out components) || components.ValueKind != JsonValueKind.Array)
                return false;
            foreach (JsonElement component in components.EnumerateArray())
            {
                JsonElement type;
                if (component.ValueKind == JsonValueKind.Object && component.TryGetProperty("type", out type)
                    && type.ValueKind == JsonValueKind.String && type.GetString() == typeof(RectTransform).FullName)
                    return true;
            }
            return false;
        }

        private static void AddComponents(FieldReader reader, Node node, List<ComponentEntry> entries)
        {
            GameObject go = node.gameObject;
            JsonElement components;
            if (node.json.TryGetProperty("components", out components))
            {
                if (components.ValueKind != JsonValueKind.Array)
                    throw reader.Error(node.path + ".components", "an array is expected");
                List<Component> added = new List<Component>();
                int index = 0;
                foreach (JsonElement json in components.EnumerateArray())
                {
                    string where = node.path + ".components[" + index++ + "]";
                    if (json.ValueKind != JsonValueKind.Object)
                        throw reader.Error(where, "a component must be a JSON object");
                    foreach (JsonProperty property in json.EnumerateObject())
                    {
                        if (!s_ComponentKeys.Contains(property.Name))
                            throw reader.Error(where, "unknown key \"" + property.Name + "\"");
                    }
                    JsonElement value;
                    if (!json.TryGetProperty("type", out value) || value.ValueKind != JsonValueKind.String)
                        throw reader.Error(where, "a component without a \"type\"");
                    string typeName = value.GetString();
                    where = node.path + "(" + typeName + ")";
                    Type type = FieldReader.FindType(typeName);
                    if (type == null)
                        throw reader.Error(where, "unknown type " + typeName);
                    if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                        throw reader.Error(where, typeName + " is not a component that can be added");
                    Component component = AddOrReuse(reader, where, go, type, added);
                    if (json.TryGetProperty("enabled", out value))
                        SetEnabled(reader, component, (bool)reader.Read(typeof(bool), value, null, where + ".enabled"), where);
                    if (json.TryGetProperty("fields", out value))
                        entries.Add(new ComponentEntry { component = component, fields = value, where = where });
                }
            }
            foreach (Node child in node.children)
                AddComponents(reader, child, entries);
        }

        // The Transform (or the RectTransform that replaced it) is the existing one; a component that AddComponent
        // already brought along ([RequireComponent]) is used rather than added twice.
        private static Component AddOrReuse(FieldReader reader, string where, GameObject go, Type type, List<Component> added)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(go.transform))
                    throw reader.Error(where, type.FullName + " can't be this object's " + go.transform.GetType().FullName);
                return go.transform;
            }
            foreach (Component existing in go.GetComponents(type))
            {
                if (existing.GetType() == type && !added.Contains(existing))
                {
                    added.Add(existing);
                    return existing;
                }
            }
            Component component = go.AddComponent(type);
            added.Add(component);
            return component;
        }

        private static void SetEnabled(FieldReader reader, Component component, bool enabled, string where)
        {
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null)
            {
                behaviour.enabled = enabled;
                return;
            }
            System.Reflection.PropertyInfo property = component.GetType().GetProperty("enabled");
            if (property == null || !property.CanWrite)
                throw reader.Error(where + ".enabled", component.GetType().FullName + " can't be enabled or disabled");
            property.SetValue(component, enabled);
        }

        // "Root/Child/Leaf" from the file's root objects (first match at each level).
        private static GameObject Find(List<Node> roots, string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            string[] names = path.Trim('/').Split('/');
            List<Node> level = roots;
            Node found = null;
            foreach (string name in names)
            {
                found = null;
                foreach (Node node in level)
                {
                    if (node.gameObject.name == name)
                    {
                        found = node;
                        break;
                    }
                }
                if (found == null)
                    return null;
                level = found.children;
            }
            return found.gameObject;
        }
    }
}
