// Stand-in for the PreviewLabs PlayerPrefs library: typed values kept in memory, loaded from and flushed to persistentDataPath/playerprefs.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace PreviewLabs
{
    public static class PlayerPrefs
    {
        // Each line: a type letter (b, i, l, f, s), a tab, the key, a tab, the value; \ tab and line ends escaped.
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedFrom;

        static PlayerPrefs()
        {
            Host.Resetting += () => loadedFrom = null;
        }

        static string FilePath
        {
            get { return Application.persistentDataPath + "/playerprefs.txt"; }
        }

        static void Load()
        {
            string path = FilePath;
            if (path == loadedFrom)
            {
                return;
            }
            loadedFrom = path;
            values.Clear();
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string text = Unescape(parts[2]);
                CultureInfo c = CultureInfo.InvariantCulture;
                switch (parts[0])
                {
                    case "b": values[key] = text == "1"; break;
                    case "i": values[key] = int.Parse(text, c); break;
                    case "l": values[key] = long.Parse(text, c); break;
                    case "f": values[key] = float.Parse(text, c); break;
                    default: values[key] = text; break;
                }
            }
        }

        public static void Flush()
        {
            Load();
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in values)
            {
                object v = pair.Value;
                string type = v is bool ? "b" : v is int ? "i" : v is long ? "l" : v is float ? "f" : "s";
                string text = v is bool ? ((bool)v ? "1" : "0") : v is float ? ((float)v).ToString("R", CultureInfo.InvariantCulture)
                    : Convert.ToString(v, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (ch == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    ch = n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n;
                }
                sb.Append(ch);
            }
            return sb.ToString();
        }

        // A key stored under another type is read by converting its value; one that does not convert gives the default.
        static T Get<T>(string key, T defaultValue)
        {
            Load();
            object v;
            if (!values.TryGetValue(key, out v))
            {
                return defaultValue;
            }
            if (v is T)
            {
                return (T)v;
            }
            try
            {
                return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        static void Set(string key, object value)
        {
            Load();
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            Load();
            return values.ContainsKey(key);
        }

        public static bool GetBool(string key, bool defaultValue = false) { return Get(key, defaultValue); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static long GetLong(string key, long defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

        public static void SetBool(string key, bool value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetLong(string key, long value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
    }
}
