// Stand-in for Unity's Resources and TextAsset (UnityEngine): assets from the "Resources" folder beside the game assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public byte[] bytes { get { return m_Bytes; } }
        public string text
        {
            get
            {
                int bom = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, bom, m_Bytes.Length - bom);
            }
        }
    }

    public static class Resources
    {
        static Dictionary<string, string> s_Files;                     // "dir/name" (lower case, no extension) -> file
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        static string FindFile(string path)
        {
            if (s_Files == null)
            {
                s_Files = new Dictionary<string, string>();
                string root = Path.Combine(AppContext.BaseDirectory, "Resources");
                if (Directory.Exists(root))
                    foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                    {
                        string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                        string key = (Path.GetDirectoryName(rel).Replace('\\', '/') + "/" + Path.GetFileNameWithoutExtension(rel)).TrimStart('/').ToLowerInvariant();
                        if (!s_Files.ContainsKey(key)) s_Files[key] = f;
                    }
            }
            string file;
            return s_Files.TryGetValue(path.Replace('\\', '/').Trim('/').ToLowerInvariant(), out file) ? file : null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        // A file gives a TextAsset; a texture request gives the art if any, else a blank placeholder; other
        // kinds of asset (prefabs, sounds...) are not shipped and give null.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + "|" + path.ToLowerInvariant();
            Object asset;
            if (s_Loaded.TryGetValue(key, out asset) && asset) return asset;
            string file = FindFile(path);
            string name = Path.GetFileName(path.TrimEnd('/'));
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && file != null)
                asset = new TextAsset(File.ReadAllBytes(file));
            else if (typeof(Texture).IsAssignableFrom(systemTypeInstance) && systemTypeInstance.IsAssignableFrom(typeof(Texture2D)))
                asset = new Texture2D(2, 2);
            else return null;
            asset.name = name;
            s_Loaded[key] = asset;
            return asset;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(s_Loaded))
                if (ReferenceEquals(kv.Value, assetToUnload)) s_Loaded.Remove(kv.Key);
        }
        public static void UnloadUnusedAssets() { s_Loaded.Clear(); }

        internal static void Reset() { s_Files = null; s_Loaded.Clear(); }
    }
}
