namespace NorleTia.AssetsManager
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public interface IAssetBundleManager
    {
        bool isInitialized { get; }

        /// <summary>
        /// Null until the manifest is loaded.
        /// </summary>
        IDictionary<string, IAssetBundle> allBundles { get; }
    }

    public interface IAssetBundle
    {
        AssetBundleInfo info { get; }

        bool isBundleCached { get; }

        bool inProgress { get; }

        AssetBundle assetBundle { get; }

        /// <summary>
        /// Loads from the cache or the web, adds a reference, then calls back; Unload releases the reference.
        /// </summary>
        void LoadAndRetain(Action<IAssetBundle> onLoaded);

        void Unload();
    }

    [Serializable]
    public class AssetBundleInfo
    {
        public string name;
    }

    [Serializable]
    public class AssetBundleManagerSettings
    {
        public string version;

        public string GetVersion()
        {
            return version;
        }
    }

    /// <summary>
    /// Downloads and caches the bundles a manifest lists, reporting errors to the policy.
    /// </summary>
    public class AssetBundleManager : IAssetBundleManager
    {
        private readonly MonoBehaviour _coroutineHost;
        private readonly AssetBundleManagerSettings _settings;

        public AssetBundleManager(MonoBehaviour coroutineHost, AssetBundleManagerSettings settings)
        {
            _coroutineHost = coroutineHost;
            _settings = settings;
        }

        public bool isInitialized { get; private set; }

        public IDictionary<string, IAssetBundle> allBundles { get; private set; }

        public void Init(IErrorHandlingPolicy policy)
        {
            throw new NotImplementedException("start-up");
        }
    }
}
