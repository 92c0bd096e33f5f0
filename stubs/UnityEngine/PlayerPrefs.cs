// Stand-in for Unity's PlayerPrefs (UnityEngine): key/value prefs kept in a file in UnityHost.DataFolder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.txt";
        static Dictionary<string, object> s_Prefs;
        static string s_Folder;

        // Loaded from the data folder's file on first use and whenever the folder changes.
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (s_Prefs == null || s_Folder != UnityHost.DataFolder) Load();
                return s_Prefs;
            }
        }

        internal static void Load()
        {
            s_Folder = UnityHost.DataFolder;
            s_Prefs = new Dictionary<string, object>();
            string file = Path.Combine(s_Folder, FileName);
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Decode(p[1]);
                if (p[0] == "i") s_Prefs[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
                else if (p[0] == "f") s_Prefs[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
                else s_Prefs[key] = Decode(p[2]);
            }
        }

        static string Encode(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }
        static string Decode(string s) { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }

        // Every change is written through, so a later run (or UnityHost.Reset on the same folder) sees it.
        public static void Save()
        {
            Dictionary<string, object> prefs = Prefs;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in prefs)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = type == "s" ? Encode((string)kv.Value) : ((IFormattable)kv.Value).ToString(null, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Encode(kv.Key)).Append('\t').Append(value).Append('\n');
            }
            Directory.CreateDirectory(s_Folder);
            string file = Path.Combine(s_Folder, FileName), tmp = file + ".tmp";
            File.WriteAllText(tmp, sb.ToString());
            File.Move(tmp, file, true);
        }

        /// <summary>
        /// Unity keeps changes in memory until Save is called or the application quits, but here
        /// every SetFloat, SetString, DeleteKey and DeleteAll rewrites the file at once.
        /// </summary>
        static void Set(string key, object value) { Prefs[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
    }
}
