// Stand-in for UnityEngine.Resources: files in the Resources folder as TextAssets, host prefabs, blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Load(path) looks, in this order, for a prefab the host registered under the path
    /// (EngineHost.RegisterPrefab), then for a file of that name with any extension in the folder
    /// "Resources" beside the running program (AppContext.BaseDirectory). A file is an image or a
    /// sound by its extension and becomes a blank Texture2D or AudioClip; any other file is a
    /// TextAsset. A type that is an engine asset (Texture, AudioClip, Material, Sprite, ...) asked
    /// for by type is a blank placeholder named after the path even without a file. Anything else is null.
    /// The same path gives the same object again.
    /// </summary>
    public static class Resources
    {
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".tif", ".tiff", ".exr", ".hdr" };
        static readonly string[] soundExtensions = { ".wav", ".ogg", ".mp3", ".aif", ".aiff", ".mod", ".it", ".s3m", ".xm" };
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');

            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = EngineHost.LoadPrefab(path);
                if (prefab != null)
                {
                    if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
                    return prefab;
                }
            }

            string file = FindFile(path);
            if (file != null)
            {
                Object asset = Cached("file|" + file, () => FromFile(path, file));
                if (asset != null && type.IsInstanceOfType(asset)) return asset;
            }
            if (IsPlaceholderType(type)) return Cached(type.FullName + "|" + path, () => Placeholder(type, path));
            return null;
        }

        /// <summary>Nothing is held that could be freed: done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }

        internal static void Reset()
        {
            loaded.Clear();
        }

        static Object Cached(string key, Func<Object> make)
        {
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset) return asset;
            asset = make();
            if (asset != null) loaded[key] = asset;
            return asset;
        }

        /// <summary>An image or a sound (by extension) is a blank Texture2D or AudioClip, any other file a TextAsset.</summary>
        static Object FromFile(string path, string file)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            Type kind = typeof(TextAsset);
            if (imageExtensions.Contains(extension)) kind = EngineType("Texture2D");
            else if (soundExtensions.Contains(extension)) kind = EngineType("AudioClip");
            if (kind == null) return null;
            string name = Path.GetFileNameWithoutExtension(file);
            if (kind == typeof(TextAsset)) return new TextAsset(name, File.ReadAllBytes(file));
            return Placeholder(kind, name);
        }

        /// <summary>Engine asset types other than objects, components, text and data assets.</summary>
        static bool IsPlaceholderType(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly && !type.IsAbstract
                && type != typeof(Object) && type != typeof(GameObject) && type != typeof(TextAsset)
                && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type);
        }

        static Object Placeholder(Type type, string path)
        {
            Object asset;
            try
            {
                asset = (Object)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                Debug.LogWarning("Resources.Load: no blank " + type.Name + " can be made for '" + path + "'.");
                return null;
            }
            asset.name = AssetName(path);
            return asset;
        }

        static Type EngineType(string name) { return typeof(Object).Assembly.GetType("UnityEngine." + name); }

        static string AssetName(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        /// <summary>The file for a path without extension; exact case first, then any case.</summary>
        static string FindFile(string path)
        {
            string dir = Folder;
            if (!Directory.Exists(dir) || path.Length == 0) return null;
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = Pick(Directory.GetDirectories(dir), parts[i], Path.GetFileName);
                if (dir == null) return null;
            }
            string[] files = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)).ToArray();
            return Pick(files, parts[parts.Length - 1], Path.GetFileNameWithoutExtension);
        }

        static string Pick(string[] candidates, string name, Func<string, string> nameOf)
        {
            Array.Sort(candidates, StringComparer.Ordinal);
            return candidates.FirstOrDefault(c => nameOf(c) == name)
                ?? candidates.FirstOrDefault(c => string.Equals(nameOf(c), name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
