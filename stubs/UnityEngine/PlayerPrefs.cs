// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file that is written on every change
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Each key keeps its type (int, float or string). The file is a JSON object of
    /// { "key": { "type": "int"|"float"|"string", "value": ... } }, loaded on first use after Engine.Reset.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Preferences are held in a dictionary that is loaded from the JSON file on first access
        /// and rewritten as a whole by each Set, each DeleteKey that removes a key, DeleteAll and
        /// Save. Any entry without a type or value, or with a value of the wrong JSON kind, makes
        /// Load discard the whole file with a printed warning, so the next write replaces it.
        /// </summary>
        private static string s_path;
        private static Dictionary<string, object> s_data;

        internal static string FilePath
        {
            get
            {
                if (s_path == null) s_path = DefaultPath();
                return s_path;
            }
        }

        private static string DefaultPath()
        {
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (string.IsNullOrEmpty(dir)) dir = Path.GetTempPath();
            // Unity keeps prefs in a per-platform store, such as the Windows registry keyed by
            // company and product name. Here every program shares one JSON file under the user's
            // application data folder, or the temp folder, unless UsePath sets another path.
            return Path.Combine(dir, "UnityGame", "PlayerPrefs.json");
        }

        internal static void UsePath(string path)
        {
            s_path = path ?? DefaultPath();
            s_data = null;
        }

        private static Dictionary<string, object> Data
        {
            get
            {
                if (s_data == null) s_data = Load(FilePath);
                return s_data;
            }
        }

        private static Dictionary<string, object> Load(string path)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                if (!File.Exists(path)) return data;
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        JsonElement e = p.Value;
                        string type = e.GetProperty("type").GetString();
                        JsonElement v = e.GetProperty("value");
                        switch (type)
                        {
                            case "int": data[p.Name] = v.GetInt32(); break;
                            case "float": data[p.Name] = v.GetSingle(); break;
                            default: data[p.Name] = v.GetString() ?? ""; break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Engine.Print("Warning: PlayerPrefs file " + path + " could not be read: " + e.Message);
                data.Clear();
            }
            return data;
        }

        private static void Write()
        {
            string path = FilePath;
            try
            {
                string dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
                    {
                        w.WriteStartObject();
                        foreach (KeyValuePair<string, object> kv in Data)
                        {
                            w.WriteStartObject(kv.Key);
                            if (kv.Value is int)
                            {
                                w.WriteString("type", "int");
                                w.WriteNumber("value", (int)kv.Value);
                            }
                            else if (kv.Value is float)
                            {
                                w.WriteString("type", "float");
                                w.WriteNumber("value", (float)kv.Value);
                            }
                            else
                            {
                                w.WriteString("type", "string");
                                w.WriteString("value", (string)kv.Value);
                            }
                            w.WriteEndObject();
                        }
                        w.WriteEndObject();
                    }
                    File.WriteAllBytes(path, ms.ToArray());
                }
            }
            catch (Exception e)
            {
                Engine.Print("Warning: PlayerPrefs file " + path + " could not be written: " + e.Message);
            }
        }

        public static void SetInt(string key, int value)
        {
            Data[key] = value;
            Write();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Data.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Data[key] = value;
            Write();
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Data.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Data[key] = value ?? "";
            Write();
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Data.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Data.Remove(key)) Write();
        }

        public static void DeleteAll()
        {
            Data.Clear();
            Write();
        }

        public static void Save() { Write(); }
    }
}
