// Stand-in for Unity's asset bundles and Resources (not Unity's code). A bundle is found by file name
// among those the host registered; loading builds its assets anew, and Unity's loaded-bundle list is
// kept: a bundle already loaded cannot be loaded again until it is unloaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always done here, unlike Unity, where an asynchronous operation finishes on a later
        /// frame; the Async loads below do all their work at once.
        /// </summary>
        public bool isDone => true;
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundleManifest : Object
    {
        internal Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();

        /// <summary>Direct and indirect dependencies, each once.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            var found = new List<string>();
            var todo = new Queue<string>(Direct(assetBundleName));
            while (todo.Count > 0)
            {
                string next = todo.Dequeue();
                if (found.Contains(next)) continue;
                found.Add(next);
                foreach (var d in Direct(next)) todo.Enqueue(d);
            }
            return found.ToArray();
        }

        IEnumerable<string> Direct(string name) => dependencies.TryGetValue(name, out var d) ? d : new string[0];
    }

    public class AssetBundle : Object
    {
        internal static readonly Dictionary<string, Func<IEnumerable<Object>>> registered = new Dictionary<string, Func<IEnumerable<Object>>>();
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        List<Object> assets = new List<Object>();

        public static AssetBundle LoadFromFile(string path)
        {
            string file = Path.GetFileName(path);
            if (!registered.TryGetValue(file, out var build)) return null;
            if (loaded.Any(b => b.name == file))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            Engine.assetDepth++;
            try
            {
                var bundle = new AssetBundle { name = file, assets = build().ToList() };
                loaded.Add(bundle);
                return bundle;
            }
            finally { Engine.assetDepth--; }
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) =>
            new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => loaded.ToList();

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (var b in loaded.ToList()) b.Unload(unloadAllObjects);
        }

        /// <summary>
        /// Unity returns the lowercased asset paths inside the bundle; here only each asset's name
        /// is lowercased.
        /// </summary>
        public string[] GetAllAssetNames() => assets.Select(a => a.name.ToLowerInvariant()).ToArray();

        public Object[] LoadAllAssets() => assets.ToArray();

        public T LoadAsset<T>(string name) where T : Object =>
            assets.OfType<T>().FirstOrDefault(a => string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase));

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            var asset = LoadAsset<T>(name);
            return new AssetBundleRequest { asset = asset };
        }

        /// <summary>With true, the objects loaded from the bundle are destroyed as well.</summary>
        public void Unload(bool unloadAllObjects)
        {
            loaded.Remove(this);
            if (unloadAllObjects)
                foreach (var a in assets) Engine.DestroyNow(a);
            destroyed = true;
        }

        internal static void Reset()
        {
            registered.Clear();
            loaded.Clear();
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Unlike Unity, nothing is freed; the returned operation is already done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
}
