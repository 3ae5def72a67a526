// Stand-in for Unity's UnityEngine.Resources: assets read from Assets/Resources/<Name>.json (format in the README),
// one instance per resource until Application.Quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>();
        private static readonly HashSet<string> s_ResourceKeys = new HashSet<string> { "type", "fields" };

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        // The resource at that path (relative to Assets/Resources, without ".json") if it is of that type, else null.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            string key = path.Replace('\\', '/').Trim('/');
            string file = Path.Combine(Root(), key + ".json");
            if (!File.Exists(file))
                return null;
            Object asset = LoadFile(key, file);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++)
                result[i] = (T)all[i];
            return result;
        }

        // Every resource of that type in the folder and its subfolders ("" = all), in path order.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = (path ?? "").Replace('\\', '/').Trim('/');
            string directory = folder == "" ? Root() : Path.Combine(Root(), folder);
            List<Object> result = new List<Object>();
            if (!Directory.Exists(directory))
                return result.ToArray();
            List<string> files = new List<string>(Directory.GetFiles(directory, "*.json", SearchOption.AllDirectories));
            files.Sort(StringComparer.Ordinal);
            foreach (string file in files)
            {
                string relative = Path.GetRelativePath(Root(), file).Replace('\\', '/');
                Object asset = LoadFile(relative.Substring(0, relative.Length - ".json".Length), file);
                if (systemTypeInstance.IsInstanceOfType(asset))
                    result.Add(asset);
            }
            return result.ToArray();
        }

        // Not Unity's: Application.Quit drops the loaded resources and placeholders, so the next run reads them again.
        internal static void ClearCache()
        {
            s_Loaded.Clear();
            s_Placeholders.Clear();
        }

        // Not Unity's: a blank asset of that type and name (art that has no file here), one per type and name.
        internal static Object Placeholder(string name, Type type)
        {
            string key = type.FullName + "|" + name;
            Object asset;
            if (s_Placeholders.TryGetValue(key, out asset) && asset != null)
                return asset;
            asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            s_Placeholders[key] = asset;
            return asset;
        }

        private static string Root()
        {
            return Path.Combine(Application.dataPath, "Resources");
        }

        // Creates the asset named after the file and fills its fields (references to other resources load those). It
        // is cached before its fields are read, so resources may refer to each other. Awake/OnEnable come after the
        // fields, as for a loaded asset in Unity.
        private static Object LoadFile(string key, string file)
        {
            Object asset;
            if (s_Loaded.TryGetValue(key, out asset) && asset != null)
                return asset;
            using (JsonDocument document = FieldReader.Parse(file))
            {
                FieldReader reader = new FieldReader(file, null);
                JsonElement top = document.RootElement;
                JsonElement value;
                if (top.ValueKind != JsonValueKind.Object || !top.TryGetProperty("type", out value) || value.ValueKind != JsonValueKind.String)
                    throw new InvalidDataException(file + ": a resource file is {\"type\":\"Full.Type.Name\",\"fields\":{...}}");
                foreach (JsonProperty property in top.EnumerateObject())
                {
                    if (!s_ResourceKeys.Contains(property.Name))
                        throw reader.Error(key, "unknown key \"" + property.Name + "\"");
                }
                string typeName = value.GetString();
                Type type = FieldReader.FindType(typeName);
                if (type == null)
                    throw reader.Error(key, "unknown type " + typeName);
                if (!typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type.IsAbstract)
                    throw reader.Error(key, typeName + " can't be a resource here (a ScriptableObject or other asset is expected)");
                bool deferred = GameObject.deferAwake;
                GameObject.deferAwake = true;
                try
                {
                    asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
                }
                finally
                {
                    GameObject.deferAwake = deferred;
                }
                asset.name = Path.GetFileName(key);
                s_Loaded[key] = asset;
                try
                {
                    if (top.TryGetProperty("fields", out value))
                        reader.Fill(asset, value, key);
                }
                catch
                {
                    s_Loaded.Remove(key);
                    throw;
                }
            }
            ScriptableObject scriptable = asset as ScriptableObject;
            if (scriptable != null)
            {
                MessageTable table = Messages.Table(scriptable);
                Messages.Invoke(scriptable, table.Awake);
                Messages.Invoke(scriptable, table.OnEnable);
            }
            return asset;
        }
    }
}
