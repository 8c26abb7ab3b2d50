// Stands in for the AssetBundleManager package (namespace AssetBundles) as the game's
// AssetBundleResources and GuildSign call it. Bundles are folders of the engine's Resources folder:
// bundle "x/y" is Resources/AssetBundles/x/y/, and its asset A is the resource
// AssetBundles/x/y/A (a view A.json, a text A.txt, or any file named A for art, which loads as the
// engine's placeholder). The manifest lists every such folder that holds files. "Downloading" a
// bundle takes a frame and leaves a marker in the data folder's disk cache
// (Application.persistentDataPath/AssetBundles/<platform>/), so a later run finds it on disk.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AssetBundles
{
    public static class Utility
    {
        public const string AssetBundlesOutputPath = "AssetBundles";

        /// <summary>The platform folder bundles are built and downloaded for.</summary>
        public static string GetPlatformName() => GetPlatformForAssetBundles(Application.platform);

        static string GetPlatformForAssetBundles(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android: return "Android";
                case RuntimePlatform.IPhonePlayer: return "iOS";
                case RuntimePlatform.WindowsEditor: return "Windows";
                case RuntimePlatform.OSXEditor: return "OSX";
                default: return "Linux";
            }
        }
    }

    /// <summary>A load the caller yields on; it runs when first stepped and is done at once.</summary>
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        bool ran;
        public object Current => null;
        public bool MoveNext()
        {
            if (!ran) { ran = true; Run(); }
            return !IsDone();
        }
        public void Reset() { }
        protected abstract void Run();
        public virtual bool IsDone() => ran;
        /// <summary>Runs the load now if nobody has stepped it yet.</summary>
        protected void EnsureRun() { if (!ran) { ran = true; Run(); } }
    }

    /// <summary>Loads one asset, or all of a bundle's assets, of a type; the error is empty on success.</summary>
    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        readonly string bundleName, assetName;
        readonly Type type;
        readonly List<Object> assets = new List<Object>();
        string error = string.Empty;

        /// <summary>assetName null loads every asset of the bundle.</summary>
        internal AssetBundleLoadAssetOperation(string bundleName, string assetName, Type type)
        {
            this.bundleName = bundleName;
            this.assetName = assetName;
            this.type = type;
        }

        protected override void Run()
        {
            LoadedAssetBundle bundle = AssetBundleManager.LoadFromDisk(bundleName, out error);
            if (bundle == null) return;
            if (assetName == null)
            {
                foreach (string asset in bundle.AssetNames)
                {
                    Object o = bundle.Load(asset, type);
                    if (o != null) assets.Add(o);
                }
                return;
            }
            Object one = bundle.Load(assetName, type);
            if (one == null) error = "There is no asset with name \"" + assetName + "\" of type " + type.Name + " in " + bundleName;
            else assets.Add(one);
        }

        public T GetAsset<T>() where T : Object
        {
            EnsureRun();
            return assets.OfType<T>().FirstOrDefault();
        }

        public T[] GetAllAssets<T>() where T : Object
        {
            EnsureRun();
            return assets.OfType<T>().ToArray();
        }

        public string getErrorMessage()
        {
            EnsureRun();
            return error;
        }
    }

    /// <summary>Reads the manifest: the bundles found under Resources/AssetBundles.</summary>
    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperation
    {
        internal AssetBundleLoadManifestOperation() : base(Utility.GetPlatformName(), "AssetBundleManifest", typeof(AssetBundleManifest)) { }
        protected override void Run() => AssetBundleManager.AssetBundleManifestObject = new AssetBundleManifest(AssetBundleManager.FindBundles().Keys.OrderBy(n => n, StringComparer.Ordinal).ToArray());
    }

    /// <summary>A bundle held in memory: its folder and the assets in it by name.</summary>
    public class LoadedAssetBundle
    {
        public string Name { get; private set; }
        readonly string resourcePath;
        readonly Dictionary<string, string> assets = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal LoadedAssetBundle(string name, string folder)
        {
            Name = name;
            resourcePath = Path.GetRelativePath(Resources.Folder, folder).Replace('\\', '/');
            foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
            {
                string asset = Path.GetFileNameWithoutExtension(file);
                if (asset.Length > 0 && !assets.ContainsKey(asset)) assets.Add(asset, asset);
            }
        }

        public IEnumerable<string> AssetNames => assets.Values;
        public bool Contains(string assetName) => assets.ContainsKey(assetName);

        public Object Load(string assetName, Type type)
        {
            if (!assets.TryGetValue(assetName, out string fileName)) return null;
            return Resources.Load(resourcePath + "/" + fileName, type);
        }
    }

    public static class AssetBundleManager
    {
        static readonly Dictionary<string, LoadedAssetBundle> loaded = new Dictionary<string, LoadedAssetBundle>();
        static int loadingGeneration;

        /// <summary>Where bundles would be downloaded from; recorded in the disk cache's markers.</summary>
        public static string BaseDownloadingURL { get; set; } = string.Empty;
        public static AssetBundleManifest AssetBundleManifestObject { get; internal set; }

        public static AssetBundleLoadAssetOperation Initialize() => new AssetBundleLoadManifestOperation();

        /// <summary>Bundle name to folder, for every folder under Resources/AssetBundles that holds files.</summary>
        internal static Dictionary<string, string> FindBundles()
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string root = Path.Combine(Resources.Folder, Utility.AssetBundlesOutputPath);
            if (!Directory.Exists(root)) return result;
            foreach (string dir in Directory.GetDirectories(root, "*", SearchOption.AllDirectories))
                if (Directory.EnumerateFiles(dir).Any())
                    result[Path.GetRelativePath(root, dir).Replace('\\', '/').ToLowerInvariant()] = dir;
            return result;
        }

        static string CacheFolder => Path.Combine(Application.persistentDataPath, Utility.AssetBundlesOutputPath, Utility.GetPlatformName());
        static string CacheMarker(string bundleName) => Path.Combine(CacheFolder, bundleName.ToLowerInvariant() + ".bundle");

        public static bool IsAssetBundleAtDisk(string assetBundleName) => File.Exists(CacheMarker(assetBundleName));

        public static bool IsAssetBundleLoaded(string assetBundleName) => loaded.ContainsKey(assetBundleName.ToLowerInvariant());

        /// <summary>Downloads the bundle into the disk cache (a frame) and loads it into memory; the error callback gets an empty string on success.</summary>
        public static IEnumerator LoadAssetBundleToDiskAndMemory(string assetBundleName, Action<float> progress, Action<string> error)
        {
            string key = assetBundleName.ToLowerInvariant();
            int generation = loadingGeneration;
            if (!FindBundles().TryGetValue(key, out string folder))
            {
                error?.Invoke("Asset bundle " + assetBundleName + " not found at " + BaseDownloadingURL + assetBundleName);
                yield break;
            }
            progress?.Invoke(0f);
            if (!IsAssetBundleAtDisk(key))
            {
                yield return null;
                if (generation != loadingGeneration)
                {
                    error?.Invoke("Loading of " + assetBundleName + " was stopped");
                    yield break;
                }
                WriteCacheMarker(key);
            }
            if (!loaded.ContainsKey(key)) loaded[key] = new LoadedAssetBundle(key, folder);
            progress?.Invoke(1f);
            error?.Invoke(string.Empty);
        }

        static void WriteCacheMarker(string key)
        {
            string marker = CacheMarker(key);
            Directory.CreateDirectory(Path.GetDirectoryName(marker));
            File.WriteAllText(marker, BaseDownloadingURL + key);
        }

        /// <summary>The bundle in memory, loading it (and caching it on disk) first if needed; null with an error when there is no such bundle.</summary>
        internal static LoadedAssetBundle LoadFromDisk(string assetBundleName, out string error)
        {
            error = string.Empty;
            string key = assetBundleName.ToLowerInvariant();
            if (loaded.TryGetValue(key, out LoadedAssetBundle b)) return b;
            if (!FindBundles().TryGetValue(key, out string folder))
            {
                error = "Asset bundle " + assetBundleName + " not found at " + BaseDownloadingURL + assetBundleName;
                return null;
            }
            if (!IsAssetBundleAtDisk(key)) WriteCacheMarker(key);
            return loaded[key] = new LoadedAssetBundle(key, folder);
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type) =>
            new AssetBundleLoadAssetOperation(assetBundleName, assetName ?? throw new ArgumentNullException("assetName"), type);

        public static AssetBundleLoadAssetOperation LoadAllAssetsAsync(string assetBundleName, Type type) =>
            new AssetBundleLoadAssetOperation(assetBundleName, null, type);

        /// <summary>An asset of a bundle already in memory; null when the bundle is not loaded or lacks it.</summary>
        public static T GetLoadedAsset<T>(string assetBundleName, string assetName) where T : Object
        {
            if (!loaded.TryGetValue(assetBundleName.ToLowerInvariant(), out LoadedAssetBundle b)) return null;
            return b.Load(assetName, typeof(T)) as T;
        }

        public static void UnloadAssetBundle(string assetBundleName) => loaded.Remove(assetBundleName.ToLowerInvariant());

        public static void UnloadAllAssetBundles() => loaded.Clear();

        /// <summary>Downloads still under way end with an error instead of finishing.</summary>
        public static void StopAllLoadingAssetBundle() => loadingGeneration++;
    }
}
