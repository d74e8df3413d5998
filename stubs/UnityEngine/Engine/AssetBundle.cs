// Stand-in for Unity's AssetBundle and AssetBundleRequest, reading the stand-in's own plain bundle format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Bundle file format (UTF-8 text): one asset name per line, e.g.
    /// <c>assets/models/resources/dog.prefab</c>. Empty lines and lines starting with '#' are
    /// skipped; names are kept lower-case, as Unity lists them. A GameObject asset may list legacy
    /// animation clips after a '|': <c>assets/models/dog.prefab | Idled=2, Run=1.5</c> (clip name =
    /// length in seconds); its placeholder then carries an Animation with those clips.
    ///
    /// Loading an asset gives a blank placeholder of the asked type, named after the asset's file
    /// name without extension, made once per bundle and type: a GameObject prefab (kept under an
    /// inactive container, with a child carrying MeshFilter + MeshRenderer + BoxCollider of a unit
    /// cube), a 64×64 Texture2D, a 1 s AudioClip, an empty TextAsset, and so on.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        private static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();

        private readonly AssetBundleContent m_Content;
        [NonSerialized]
        private readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>(StringComparer.Ordinal);
        [NonSerialized]
        private GameObject m_Container;

        static AssetBundle()
        {
            EngineLoop.Resetting += () =>
            {
                foreach (AssetBundle bundle in s_Loaded)
                    bundle.m_destroyed = true;
                s_Loaded.Clear();
            };
        }

        private AssetBundle(AssetBundleContent content, string name)
        {
            m_Content = content;
            this.name = name ?? "";
            s_Loaded.Add(this);
        }

        /// <summary>Makes the bundle object of content parsed elsewhere (on the main thread).</summary>
        internal static AssetBundle FromContent(AssetBundleContent content, string name)
        {
            return content == null ? null : new AssetBundle(content, name);
        }

        /// <summary>Bundles loaded and not unloaded (host read-back).</summary>
        internal static AssetBundle[] loadedBundles
        {
            get { return s_Loaded.ToArray(); }
        }

        public string[] GetAllAssetNames()
        {
            return (string[])m_Content.names.Clone();
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        /// <summary>
        /// The placeholder for that asset (full name or file name, any case), or null for an
        /// unknown name or a type the asset cannot be.
        /// </summary>
        public Object LoadAsset(string name, Type type)
        {
            if (name == null)
                throw new NullReferenceException("The input asset name cannot be null.");
            if (type == null)
                throw new NullReferenceException("The input type cannot be null.");
            if (m_destroyed)
                return null;
            string fullName = m_Content.Resolve(name);
            if (fullName == null)
                return null;
            Type natural = AssetBundleContent.NaturalType(fullName);
            Type made;
            if (natural != null && type.IsAssignableFrom(natural))
                made = natural;
            else if (natural == typeof(GameObject) && typeof(Component).IsAssignableFrom(type))
                made = typeof(GameObject);
            else if (natural == null && typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Object))
                made = type;
            else
                return null;
            string key = fullName + "\n" + made.FullName;
            if (!m_Assets.TryGetValue(key, out Object asset) || !asset)
            {
                asset = MakePlaceholder(fullName, made);
                if (!asset)
                    return null;
                m_Assets[key] = asset;
            }
            if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(type))
                return prefab.GetComponent(type);
            return asset;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        /// <summary>Already done when returned.</summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            return new AssetBundleRequest(LoadAsset(name, type));
        }

        /// <summary>
        /// Unloads the bundle (it then compares equal to null); with true the assets loaded from
        /// it are destroyed too.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (m_destroyed)
                return;
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in m_Assets.Values)
                {
                    if (asset)
                        DestroyImmediate(asset);
                }
                if (m_Container)
                    DestroyImmediate(m_Container);
            }
            m_Assets.Clear();
            m_Container = null;
            s_Loaded.Remove(this);
            DestroyImmediate(this);
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle bundle in s_Loaded.ToArray())
                bundle.Unload(unloadAllObjects);
        }

        private Object MakePlaceholder(string fullName, Type type)
        {
            string shortName = Path.GetFileNameWithoutExtension(fullName);
            if (type == typeof(GameObject))
                return MakePrefab(shortName, m_Content.ClipsOf(fullName));
            if (type == typeof(Texture2D))
                return new Texture2D(64, 64) { name = shortName };
            if (type == typeof(AudioClip))
                return AudioClip.Create(shortName, 44100, 1, 44100);
            if (type == typeof(TextAsset))
                return new TextAsset(shortName);
            if (type == typeof(Material))
                return new Material(shortName, "_Color", "_MainTex");
            if (type == typeof(Mesh))
                return Mesh.CreateCube(Vector3.one, shortName);
            if (type == typeof(AnimationClip))
                return new AnimationClip(shortName, 1f);
            if (typeof(Component).IsAssignableFrom(type))
                return null;
            try
            {
                Object made = (Object)Activator.CreateInstance(type, true);
                made.name = shortName;
                return made;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private GameObject MakePrefab(string shortName, KeyValuePair<string, float>[] clips)
        {
            if (!m_Container)
            {
                m_Container = new GameObject("AssetBundle " + name);
                m_Container.SetActive(false);
            }
            GameObject root = new GameObject(shortName);
            root.transform.SetParent(m_Container.transform, false);
            GameObject body = new GameObject(shortName + " Mesh");
            body.transform.SetParent(root.transform, false);
            body.AddComponent<MeshFilter>().sharedMesh = Mesh.CreateCube(Vector3.one, shortName);
            body.AddComponent<MeshRenderer>().sharedMaterial = new Material(shortName, "_Color", "_MainTex");
            body.AddComponent<BoxCollider>();
            if (clips.Length > 0)
            {
                Animation animation = root.AddComponent<Animation>();
                foreach (KeyValuePair<string, float> clip in clips)
                    animation.AddClip(new AnimationClip(clip.Key, clip.Value), clip.Key);
            }
            return root;
        }
    }

    /// <summary>Done when made: the asset is there at once (null when the bundle had none).</summary>
    public class AssetBundleRequest : AsyncOperation
    {
        private readonly Object m_Asset;

        internal AssetBundleRequest(Object asset)
        {
            m_Asset = asset;
            Complete();
        }

        public Object asset
        {
            get { return m_Asset; }
        }
    }

    /// <summary>
    /// The parsed text of a bundle file. Parsing touches no engine object, so it may run on a
    /// download thread.
    /// </summary>
    internal sealed class AssetBundleContent
    {
        private readonly List<string> m_Names = new List<string>();
        private readonly Dictionary<string, KeyValuePair<string, float>[]> m_Clips = new Dictionary<string, KeyValuePair<string, float>[]>(StringComparer.Ordinal);
        private string[] m_NameArray;

        internal string[] names
        {
            get { return m_NameArray; }
        }

        /// <summary>Null (with the reason) when the bytes are not a bundle file of this format.</summary>
        internal static AssetBundleContent Parse(byte[] bytes, out string error)
        {
            error = null;
            if (bytes == null || bytes.Length == 0)
            {
                error = "empty data";
                return null;
            }
            string text;
            try
            {
                text = new UTF8Encoding(false, true).GetString(bytes);
            }
            catch (DecoderFallbackException)
            {
                error = "not UTF-8 text";
                return null;
            }
            if (text.Length > 0 && text[0] == '\uFEFF')
                text = text.Substring(1);
            AssetBundleContent content = new AssetBundleContent();
            foreach (string rawLine in text.Split('\n'))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line[0] == '#')
                    continue;
                foreach (char c in line)
                {
                    if (char.IsControl(c) && c != '\t')
                    {
                        error = "binary data";
                        return null;
                    }
                }
                string clipsPart = null;
                int bar = line.IndexOf('|');
                if (bar >= 0)
                {
                    clipsPart = line.Substring(bar + 1);
                    line = line.Substring(0, bar).Trim();
                }
                if (line.Length == 0)
                {
                    error = "an entry without a name";
                    return null;
                }
                string assetName = line.ToLowerInvariant();
                if (!content.m_Names.Contains(assetName))
                    content.m_Names.Add(assetName);
                if (clipsPart != null)
                {
                    KeyValuePair<string, float>[] clips = ParseClips(clipsPart);
                    if (clips == null)
                    {
                        error = $"bad animation list for {assetName}";
                        return null;
                    }
                    content.m_Clips[assetName] = clips;
                }
            }
            if (content.m_Names.Count == 0)
            {
                error = "no asset names";
                return null;
            }
            content.m_NameArray = content.m_Names.ToArray();
            return content;
        }

        private static KeyValuePair<string, float>[] ParseClips(string text)
        {
            List<KeyValuePair<string, float>> clips = new List<KeyValuePair<string, float>>();
            foreach (string part in text.Split(','))
            {
                string entry = part.Trim();
                if (entry.Length == 0)
                    continue;
                int equals = entry.IndexOf('=');
                if (equals <= 0)
                    return null;
                string clipName = entry.Substring(0, equals).Trim();
                if (clipName.Length == 0 || !float.TryParse(entry.Substring(equals + 1).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float length) || length < 0f)
                    return null;
                clips.Add(new KeyValuePair<string, float>(clipName, length));
            }
            return clips.ToArray();
        }

        /// <summary>The listed full name for a full name or a file name (with or without extension), any case.</summary>
        internal string Resolve(string name)
        {
            string wanted = name.Trim().ToLowerInvariant();
            foreach (string full in m_Names)
            {
                if (full == wanted)
                    return full;
            }
            foreach (string full in m_Names)
            {
                if (Path.GetFileName(full) == wanted || Path.GetFileNameWithoutExtension(full) == wanted)
                    return full;
            }
            return null;
        }

        internal KeyValuePair<string, float>[] ClipsOf(string fullName)
        {
            return m_Clips.TryGetValue(fullName, out KeyValuePair<string, float>[] clips) ? clips : new KeyValuePair<string, float>[0];
        }

        /// <summary>The asset type its extension implies, or null when the extension says nothing.</summary>
        internal static Type NaturalType(string fullName)
        {
            switch (Path.GetExtension(fullName))
            {
                case ".prefab":
                case ".fbx":
                case ".obj":
                case ".blend":
                    return typeof(GameObject);
                case ".png":
                case ".jpg":
                case ".jpeg":
                case ".tga":
                case ".tif":
                case ".tiff":
                case ".bmp":
                case ".psd":
                case ".gif":
                case ".exr":
                case ".hdr":
                    return typeof(Texture2D);
                case ".wav":
                case ".mp3":
                case ".ogg":
                case ".aif":
                case ".aiff":
                    return typeof(AudioClip);
                case ".txt":
                case ".json":
                case ".bytes":
                case ".xml":
                case ".csv":
                case ".html":
                case ".htm":
                case ".yaml":
                    return typeof(TextAsset);
                case ".mat":
                    return typeof(Material);
                case ".anim":
                    return typeof(AnimationClip);
                default:
                    return null;
            }
        }
    }
}
