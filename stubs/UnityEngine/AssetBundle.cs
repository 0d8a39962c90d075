// Stand-in for the game engine (asset bundles): a bundle is a file holding a scriptable object as JSON, a manifest as
// JSON, or nothing (a blank placeholder for missing art).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public struct Hash128 : IEquatable<Hash128>
    {
        readonly ulong m_hi, m_lo;
        Hash128(ulong hi, ulong lo) { m_hi = hi; m_lo = lo; }

        /// <summary>32 hex digits (shorter input is padded with zeros on the right); bad input gives the zero hash.</summary>
        public static Hash128 Parse(string hashString)
        {
            string h = (hashString ?? "").Trim().PadRight(32, '0');
            if (h.Length > 32) h = h.Substring(0, 32);
            return ulong.TryParse(h.Substring(0, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ulong hi)
                && ulong.TryParse(h.Substring(16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ulong lo)
                ? new Hash128(hi, lo) : default;
        }
        public override string ToString() => m_hi.ToString("x16") + m_lo.ToString("x16");
        public bool Equals(Hash128 o) => m_hi == o.m_hi && m_lo == o.m_lo;
        public override bool Equals(object o) => o is Hash128 h && Equals(h);
        public override int GetHashCode() => HashCode.Combine(m_hi, m_lo);
    }

    /// <summary>The bundle list of a project, read from {"type":"AssetBundleManifest","bundles":[{"name":..,"hash":..}]}.</summary>
    public sealed class AssetBundleManifest : Object
    {
        internal readonly List<string> m_names = new List<string>();
        internal readonly Dictionary<string, Hash128> m_hashes = new Dictionary<string, Hash128>();

        public string[] GetAllAssetBundles() => m_names.ToArray();
        public Hash128 GetAssetBundleHash(string assetBundleName) =>
            assetBundleName != null && m_hashes.TryGetValue(assetBundleName, out Hash128 h) ? h : default;
    }

    public sealed class AssetBundle : Object
    {
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        Object m_asset;                 // the scriptable object or manifest the file holds
        bool m_blank;                   // an empty file: blank assets of any type asked for
        string m_assetName;             // file name up to its first '.'
        readonly Dictionary<Type, Object> m_blanks = new Dictionary<Type, Object>();
        GameObject m_blankPrefab;

        AssetBundle() { }

        /// <summary>The bundle in that file, or null (with an error logged) when there is none.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return FromBytes(File.ReadAllBytes(path), Path.GetFileName(path));
        }

        internal static AssetBundle FromBytes(byte[] bytes, string fileName)
        {
            int dot = fileName.IndexOf('.');
            var b = new AssetBundle { name = fileName, m_assetName = dot < 0 ? fileName : fileName.Substring(0, dot) };
            string text = Encoding.UTF8.GetString(bytes ?? new byte[0]).Trim().TrimStart('\uFEFF');
            if (!text.StartsWith("{")) { b.m_blank = true; return b; }
            try
            {
                using JsonDocument doc = JsonDocument.Parse(text);
                JsonElement root = doc.RootElement;
                string type = root.TryGetProperty("type", out JsonElement t) ? t.GetString() : null;
                string assetName = root.TryGetProperty("name", out JsonElement n) ? n.GetString() : b.m_assetName;
                if (type == "AssetBundleManifest")
                {
                    var m = new AssetBundleManifest { name = assetName };
                    if (root.TryGetProperty("bundles", out JsonElement list))
                        foreach (JsonElement e in list.EnumerateArray())
                        {
                            string bn = e.GetProperty("name").GetString();
                            m.m_names.Add(bn);
                            m.m_hashes[bn] = Hash128.Parse(e.TryGetProperty("hash", out JsonElement h) ? h.GetString() : "");
                        }
                    b.m_asset = m;
                }
                else
                {
                    Type soType = FindType(type);
                    if (soType == null) Debug.LogError("AssetBundle " + fileName + ": no type named '" + type + "'");
                    ScriptableObject so = soType == null ? null : ScriptableObject.CreateBare(soType);
                    if (so != null)
                    {
                        JsonUtility.FromJsonOverwrite(text, so);
                        so.name = assetName;
                        so.Wake();
                    }
                    b.m_asset = so;
                }
            }
            catch (Exception e) { Debug.LogError("AssetBundle " + fileName + ": can't read: " + e.Message); }
            return b;
        }

        static Type FindType(string typeName)
        {
            if (typeName == null) return null;
            if (s_types.TryGetValue(typeName, out Type found)) return found;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = a.GetType(typeName);
                if (found != null) break;
            }
            return s_types[typeName] = found;
        }

        /// <summary>The object the file holds when it is of that type; from an empty file, a blank asset of that type.</summary>
        public T LoadAsset<T>(string name) where T : Object => m_blank ? (T)Blank(typeof(T)) : m_asset as T;
        public T[] LoadAllAssets<T>() where T : Object
        {
            T o = LoadAsset<T>(m_assetName);
            return o != null ? new[] { o } : new T[0];
        }

        /// <summary>Blank asset named after the file. Objects and components come from one placeholder prefab
        /// (its transform a RectTransform) that grows children and components when asked.</summary>
        Object Blank(Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (!m_blankPrefab)
                {
                    m_blankPrefab = new GameObject(m_assetName) { m_placeholder = true, m_isAsset = true };
                    m_blankPrefab.ReplaceTransform(new RectTransform());
                }
                return type == typeof(Object) || type == typeof(GameObject) ? m_blankPrefab : m_blankPrefab.GetComponent(type);
            }
            if (m_blanks.TryGetValue(type, out Object made) && made) return made;
            if (type.IsAbstract) return null;
            made = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
            if (made != null) made.name = m_assetName;
            return m_blanks[type] = made;
        }

        /// <summary>Drops the bundle; with true, also destroys the assets loaded from it.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                if (m_asset) DestroyImmediate(m_asset);
                if (m_blankPrefab) DestroyImmediate(m_blankPrefab);
                foreach (Object o in m_blanks.Values) if (o) DestroyImmediate(o);
            }
            m_destroyed = true;
        }
    }
}
