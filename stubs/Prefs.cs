// Stand-in for the engine's PlayerPrefs: values in memory, saved to and loaded from a plain text
// file chosen by the host (Engine.PrefsPath). One entry per line: type letter, key, value, tab-separated.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string path;

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;

        public static void Save()
        {
            // With no path set, Save writes nothing and the values live only in memory; the
            // engine's Save writes them to the platform's storage.
            if (path == null) return;
            var sb = new StringBuilder();
            var keys = new List<string>(values.Keys);
            keys.Sort(string.CompareOrdinal);
            foreach (string k in keys)
            {
                object v = values[k];
                string type = v is int ? "i" : "f";
                string text = v is int i ? i.ToString(CultureInfo.InvariantCulture) : ((float)v).ToString("R", CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(k)).Append('\t').Append(text).Append('\n');
            }
            File.WriteAllText(path, sb.ToString());
        }

        internal static void ResetAll() { values.Clear(); path = null; }

        internal static void SetPath(string p)
        {
            path = p;
            if (p == null || !File.Exists(p)) return;
            values.Clear();
            foreach (string line in File.ReadAllLines(p))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]);
                switch (parts[0])
                {
                    case "i": if (int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i; break;
                    case "f": if (float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f; break;
                }
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
