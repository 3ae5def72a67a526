// Stand-in for Unity's UnityEngine.PlayerPrefs: one JSON file, $UNITY_PLAYERPREFS_DIR/PlayerPrefs.json, written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    // The folder is $UNITY_PLAYERPREFS_DIR, else ~/.config/unity3d/Cysatec; the file is read when first used after the
    // start or Application.Quit (which drops the in-memory copy).
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        // Values are int, float or string; null until loaded.
        private static Dictionary<string, object> s_Values;

        // Not Unity's: the folder of the file.
        internal static string Folder()
        {
            string dir = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_DIR");
            if (string.IsNullOrEmpty(dir))
            {
                string home = Environment.GetEnvironmentVariable("HOME");
                if (string.IsNullOrEmpty(home))
                    home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                dir = Path.Combine(home, ".config", "unity3d", "Cysatec");
            }
            return dir;
        }

        private static string FilePath()
        {
            return Path.Combine(Folder(), FileName);
        }

        private static Dictionary<string, object> Values()
        {
            if (s_Values == null)
                s_Values = Load();
            return s_Values;
        }

        private static Dictionary<string, object> Load()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            string path = FilePath();
            if (!File.Exists(path))
                return values;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    ReadSection(doc.RootElement, "int", values);
                    ReadSection(doc.RootElement, "float", values);
                    ReadSection(doc.RootElement, "string", values);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: can't read " + path + " (" + e.Message + "); starting empty");
                values.Clear();
            }
            return values;
        }

        private static void ReadSection(JsonElement root, string kind, Dictionary<string, object> values)
        {
            JsonElement section;
            if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty(kind, out section) || section.ValueKind != JsonValueKind.Object)
                return;
            foreach (JsonProperty p in section.EnumerateObject())
            {
                if (kind == "int" && p.Value.ValueKind == JsonValueKind.Number)
                {
                    int i;
                    if (p.Value.TryGetInt32(out i))
                        values[p.Name] = i;
                }
                else if (kind == "float" && p.Value.ValueKind == JsonValueKind.Number)
                {
                    values[p.Name] = (float)p.Value.GetDouble();
                }
                else if (kind == "string" && p.Value.ValueKind == JsonValueKind.String)
                {
                    values[p.Name] = p.Value.GetString();
                }
            }
        }

        private static void Write()
        {
            Dictionary<string, object> values = Values();
            string path = FilePath();
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                MemoryStream stream = new MemoryStream();
                using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    w.WriteStartObject();
                    WriteSection(w, "int", values, typeof(int));
                    WriteSection(w, "float", values, typeof(float));
                    WriteSection(w, "string", values, typeof(string));
                    w.WriteEndObject();
                }
                string tmp = path + ".tmp";
                File.WriteAllBytes(tmp, stream.ToArray());
                File.Move(tmp, path, true);
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: can't write " + path + " (" + e.Message + ")");
            }
        }

        private static void WriteSection(Utf8JsonWriter w, string kind, Dictionary<string, object> values, Type type)
        {
            w.WriteStartObject(kind);
            List<string> keys = new List<string>(values.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (string key in keys)
            {
                object v = values[key];
                if (v.GetType() != type)
                    continue;
                if (v is int)
                    w.WriteNumber(key, (int)v);
                else if (v is float)
                    w.WriteNumber(key, (double)(float)v);
                else
                    w.WriteString(key, (string)v);
            }
            w.WriteEndObject();
        }

        // Not Unity's: forgets the in-memory copy (Application.Quit); the file stays.
        internal static void DropCache()
        {
            s_Values = null;
        }

        public static bool HasKey(string key)
        {
            return key != null && Values().ContainsKey(key);
        }

        public static void Save()
        {
            Write();
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        private static void Set(string key, object value)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            Values()[key] = value;
            Write();
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return key != null && Values().TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }
    }
}
