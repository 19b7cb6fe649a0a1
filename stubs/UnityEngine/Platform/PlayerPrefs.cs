// Stand-in for UnityEngine.PlayerPrefs: a real key-value store, kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Read from the file on first use and written to it on Save (Application.Quit saves too).
    /// The file holds one entry a line: a type letter (i, f or s), the key and the value, tab-separated,
    /// with backslash, tab and line breaks escaped.
    /// </summary>
    public static class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.txt";

        static Dictionary<string, object> values;

        /// <summary>
        /// Unity keeps prefs in a per-platform store, such as the registry on Windows or a plist on
        /// macOS, not in a text file under persistentDataPath.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static string GetString(string key) { return GetString(key, ""); }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> entry in Values)
            {
                string type;
                string value;
                if (entry.Value is int)
                {
                    type = "i";
                    value = ((int)entry.Value).ToString(CultureInfo.InvariantCulture);
                }
                else if (entry.Value is float)
                {
                    type = "f";
                    value = ((float)entry.Value).ToString("R", CultureInfo.InvariantCulture);
                }
                else
                {
                    type = "s";
                    value = (string)entry.Value;
                }
                text.Append(type).Append('\t').Append(Escape(entry.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            string path = FilePath;
            string temp = path + ".tmp";
            File.WriteAllText(temp, text.ToString(), new UTF8Encoding(false));
            File.Move(temp, path, true);
        }

        /// <summary>Empties the store and deletes its file.</summary>
        internal static void Reset()
        {
            values = null;
            string path = FilePath;
            if (File.Exists(path)) File.Delete(path);
        }

        /// <summary>
        /// Unity lets PlayerPrefs be called only from the main thread and throws elsewhere, but
        /// this stub checks no thread and its dictionary has no locking.
        /// </summary>
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null) values = Load();
                return values;
            }
        }

        static Dictionary<string, object> Load()
        {
            Dictionary<string, object> loaded = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path)) return loaded;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                int i;
                float f;
                if (parts[0] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) loaded[key] = i;
                else if (parts[0] == "f" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) loaded[key] = f;
                else if (parts[0] == "s") loaded[key] = value;
            }
            return loaded;
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder result = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char next = s[++i];
                    result.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }
    }
}
