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

        // A .prefab file gives its GameObject (see Prefab); a file gives a TextAsset; a texture request gives
        // the art if any, else a blank placeholder; other kinds of asset (sounds...) are not shipped and give null.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + "|" + path.ToLowerInvariant();
            Object asset;
            if (s_Loaded.TryGetValue(key, out asset) && asset) return asset;
            string file = FindFile(path);
            string name = Path.GetFileName(path.TrimEnd('/'));
            if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)) && file != null && file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase))
                asset = Prefab.Read(file);
            else if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && file != null)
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

    // A prefab file: XML with one GameObject element holding its components, each named by type name (with
    // enabled="false" for a component saved disabled); each child element of a component is a public field
    // (value text, nested object, or one child element per array/list item). As Unity deserializes, fields not
    // written keep their initializers, and null arrays, lists and serializable objects are made empty/new. The
    // prefab lives under an inactive holder, so it does not run in the scene; Instantiate gives an active clone.
    static class Prefab
    {
        internal static GameObject Read(string file)
        {
            System.Xml.Linq.XElement root = System.Xml.Linq.XElement.Load(file);
            GameObject holder = new GameObject("Prefabs");
            holder.SetActive(false);
            GameObject go = new GameObject((string)root.Attribute("name") ?? Path.GetFileNameWithoutExtension(file));
            go.transform.parent = holder.transform;
            foreach (System.Xml.Linq.XElement e in root.Elements())
            {
                Type t = null;
                foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    if ((t = a.GetType(e.Name.LocalName)) != null) break;
                if (t == null) throw new InvalidDataException(file + ": no component type " + e.Name.LocalName);
                Component c = go.AddComponent(t);
                if ((string)e.Attribute("enabled") == "false") ((Behaviour)c).enabled = false;
                Fill(c, e, 0);
            }
            return go;
        }

        static void Fill(object target, System.Xml.Linq.XElement e, int depth)
        {
            foreach (System.Reflection.FieldInfo f in target.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                System.Xml.Linq.XElement v = e.Element(f.Name);
                if (v != null) f.SetValue(target, Value(f.FieldType, v, depth + 1));
                else if (f.GetValue(target) == null && depth < 7) f.SetValue(target, Empty(f.FieldType, depth + 1));
            }
        }

        static object Empty(Type t, int depth)
        {
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && t != typeof(string))
            {
                object o = Activator.CreateInstance(t, true);
                Fill(o, new System.Xml.Linq.XElement("_"), depth);
                return o;
            }
            return null;
        }

        static object Value(Type t, System.Xml.Linq.XElement v, int depth)
        {
            Type item = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (item != null)
            {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (System.Xml.Linq.XElement i in v.Elements()) list.Add(Value(item, i, depth));
                if (!t.IsArray) return list;
                Array a = Array.CreateInstance(item, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            if (t == typeof(string)) return v.Value;
            if (t.IsEnum) return Enum.Parse(t, v.Value.Trim());
            if (t.IsPrimitive) return Convert.ChangeType(v.Value.Trim(), t, System.Globalization.CultureInfo.InvariantCulture);
            object o = Activator.CreateInstance(t, true);
            Fill(o, v, depth);
            return o;
        }
    }
}
