// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in one file under Application.persistentDataPath, read on first use, written by Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<char, string>> prefs;
        static string filePath;
        static bool dirty;

        static Dictionary<string, KeyValuePair<char, string>> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, KeyValuePair<char, string>>();
                filePath = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
                if (File.Exists(filePath))
                    foreach (string line in File.ReadAllLines(filePath, Encoding.UTF8))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length == 3 && parts[0].Length == 1) prefs[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
                    }
                return prefs;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        // Like the player at quit, writes what is unsaved, then forgets the cache.
        internal static void Reset()
        {
            if (prefs != null && dirty) Save();
            prefs = null;
            dirty = false;
        }

        static void Set(string key, char kind, string value)
        {
            Prefs[key] = new KeyValuePair<char, string>(kind, value);
            dirty = true;
        }

        static bool TryGet(string key, char kind, out string value)
        {
            KeyValuePair<char, string> entry;
            if (Prefs.TryGetValue(key, out entry) && entry.Key == kind)
            {
                value = entry.Value;
                return true;
            }
            value = null;
            return false;
        }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            string v;
            return TryGet(key, 'i', out v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            string v;
            return TryGet(key, 'f', out v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return TryGet(key, 's', out v) ? v : defaultValue;
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, KeyValuePair<char, string>> p in Prefs)
                sb.Append(p.Value.Key).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value.Value)).Append('\n');
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllText(filePath, sb.ToString(), Encoding.UTF8);
            dirty = false;
        }
    }
}
