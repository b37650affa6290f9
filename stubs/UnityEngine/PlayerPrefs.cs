// Stand-in for UnityEngine.PlayerPrefs: int and string values in memory, also kept in one JSON file
// at PlayerPrefs.FilePath (null = memory only), written on every Set/Delete and on Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the preferences in one shared dictionary: each Set or DeleteKey saves all of it as a
    /// JSON object that maps each key to {"i": number} or {"s": text}. Setting FilePath to an
    /// existing file replaces the dictionary with that file's contents; a missing file leaves the
    /// dictionary as it is.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string filePath;

        // Setting the path loads the values the file holds.
        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                if (filePath == null || !File.Exists(filePath)) return;
                values.Clear();
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(filePath)))
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        JsonProperty v = default;
                        foreach (JsonProperty typed in p.Value.EnumerateObject()) v = typed;
                        if (v.Name == "i") values[p.Name] = v.Value.GetInt32();
                        else values[p.Name] = v.Value.GetString();
                    }
            }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        // A value missing or stored as another type reads as the default ("" for a string), as in Unity.
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }

        public static void DeleteKey(string key) { values.Remove(key); Save(); }

        public static void Save()
        {
            if (filePath == null) return;
            using (var stream = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    w.WriteStartObject();
                    foreach (KeyValuePair<string, object> pair in values)
                    {
                        w.WriteStartObject(pair.Key);
                        if (pair.Value is int i) w.WriteNumber("i", i);
                        else w.WriteString("s", (string)pair.Value);
                        w.WriteEndObject();
                    }
                    w.WriteEndObject();
                }
                string dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
                Directory.CreateDirectory(dir);
                File.WriteAllBytes(filePath, stream.ToArray());
            }
        }

        static void Set(string key, object value)
        {
            values[key] = value;
            Save();
        }

        internal static void Clear() { values.Clear(); }
    }
}
