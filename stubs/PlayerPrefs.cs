// Stand-in for UnityEngine's PlayerPrefs: kept in a text file, one "type|key|value" a line with escaping.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps these keys in a per-platform store, such as the registry on Windows. Here
        /// they go only to this file: the one named by PLAYERPREFS_PATH, or else one under local
        /// application data.
        /// </summary>
        static string file = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") is string p && p != "" ? p :
            System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EightBall", "PlayerPrefs.txt");
        static Dictionary<string, (char type, string value)> prefs;

        public static string path { get => file; set { file = value; prefs = null; } }

        internal static void Forget() => prefs = null;

        static Dictionary<string, (char, string)> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, (char, string)>();
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] f = line.Split('|');
                        if (f.Length == 3 && f[0].Length == 1) prefs[Unescape(f[1])] = (f[0][0], Unescape(f[2]));
                    }
                return prefs;
            }
        }

        static string Get(string key, char type) => Prefs.TryGetValue(key, out var v) && v.Item1 == type ? v.Item2 : null;
        static CultureInfo C => CultureInfo.InvariantCulture;

        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s, C) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, 'f') is string s ? float.Parse(s, C) : defaultValue;
        public static void SetString(string key, string value) => Prefs[key] = ('s', value ?? "");
        public static void SetInt(string key, int value) => Prefs[key] = ('i', value.ToString(C));
        public static void SetFloat(string key, float value) => Prefs[key] = ('f', value.ToString("R", C));
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Prefs.Remove(key);
        public static void DeleteAll() => Prefs.Clear();

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var kv in Prefs)
                sb.Append(kv.Value.Item1).Append('|').Append(Escape(kv.Key)).Append('|').Append(Escape(kv.Value.Item2)).Append('\n');
            string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file));
            Directory.CreateDirectory(dir);
            File.WriteAllText(file, sb.ToString());
        }

        // Backslash, '|', CR and LF are escaped so a line never holds them raw.
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("|", "\\p").Replace("\r", "\\r").Replace("\n", "\\n");

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 'p' ? '|' : c == 'r' ? '\r' : c == 'n' ? '\n' : c);
            }
            return sb.ToString();
        }
    }
}
