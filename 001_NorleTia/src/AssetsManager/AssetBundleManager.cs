/*
 * Fetches a manifest of bundles over HTTP, then downloads, caches and loads each bundle on demand,
 * with an error-handling policy deciding every retry. Init stores the policy and starts a
 * coroutine that loops on the manifest until it parses or the policy gives up; only success fills
 * allBundles with one Bundle per listed name and sets isInitialized. Each Bundle's LoadAndRetain
 * counts a reference and joins its callback to a single running Load coroutine, which downloads
 * into the cache file if it is missing and then loads it. Manager and bundles share the
 * HttpClient, coroutine host, settings and policy, so Init must run first.
 */
namespace NorleTia.AssetsManager
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Text.Json;
    using System.Threading.Tasks;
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

    /// <summary>
    /// A bundle as the manifest lists it; a new hash is a new version.
    /// </summary>
    [Serializable]
    public class AssetBundleInfo
    {
        public string name;
        public string hash;
    }

    [Serializable]
    public class AssetBundleManagerSettings
    {
        public string version;

        /// <summary>
        /// Where manifest.json and the bundles named in it are downloaded from.
        /// </summary>
        public string url;

        public string GetVersion()
        {
            return version;
        }
    }

    /// <summary>
    /// Downloads and caches the bundles a manifest lists, reporting errors to the policy. Bundles are cached under
    /// the persistent data path as bundles/name_hash.
    /// </summary>
    public class AssetBundleManager : IAssetBundleManager
    {
        /// <summary>
        /// One HttpClient serves every manager and every download.
        /// </summary>
        private static readonly HttpClient _http = new HttpClient();
        private readonly MonoBehaviour _coroutineHost;
        private readonly AssetBundleManagerSettings _settings;
        /// <summary>
        /// Null until Init; every fetch and every error report goes through it.
        /// </summary>
        private IErrorHandlingPolicy _policy;

        public AssetBundleManager(MonoBehaviour coroutineHost, AssetBundleManagerSettings settings)
        {
            _coroutineHost = coroutineHost;
            _settings = settings;
        }

        public bool isInitialized { get; private set; }

        public IDictionary<string, IAssetBundle> allBundles { get; private set; }

        public void Init(IErrorHandlingPolicy policy)
        {
            _policy = policy;
            _coroutineHost.StartCoroutine(LoadManifest());
        }

        private IEnumerator LoadManifest()
        {
            // The url is joined by plain concatenation, so it must end with a separator:
            // "cdn/bundles/" gives "cdn/bundles/manifest.json".
            var url = _settings.url + "manifest.json";
            while (true)
            {
                Task<byte[]> download = null;
                // Fetch runs as a nested coroutine and hands out the finished task through the
                // callback, so download is set when the next line runs.
                yield return Fetch(url, d => download = d);
                bool retry;
                var manifest = Read(url, download, out retry);
                if (manifest != null)
                {
                    // Bundle names must be unique, since ToDictionary throws on a duplicate key.
                    allBundles = manifest.bundles.ToDictionary(x => x.name, x => (IAssetBundle)new Bundle(this, x));
                    isInitialized = true;
                    // The policy hears of success only after allBundles and isInitialized are set,
                    // so it can already use them.
                    _policy.OnInitSuccess();
                    yield break;
                }

                if (!retry)
                {
                    // When the policy declines a retry, the manager stays uninitialized and
                    // allBundles stays null.
                    yield break;
                }

                // A real-time wait, so the game's time scale neither slows nor stops the retry.
                yield return new WaitForSecondsRealtime(_policy.GetSecondsToWaitBeforeNextTry());
            }
        }

        /// <summary>
        /// The manifest, or null once the policy is told what went wrong; retry is its answer.
        /// </summary>
        private Manifest Read(string url, Task<byte[]> download, out bool retry)
        {
            // Stays false on the success path; each failure below overwrites it with the policy's
            // answer.
            retry = false;
            if (!download.IsCompletedSuccessfully)
            {
                retry = _policy.OnManifestDownloadError(url, Error(download));
                return null;
            }

            // A body of zero bytes is reported on its own, before any parsing is tried.
            if (download.Result.Length == 0)
            {
                retry = _policy.OnManifestFileEmpty(url);
                return null;
            }

            var text = Encoding.UTF8.GetString(download.Result);
            JsonDocument json;
            // Parsing and deserializing are caught apart, so the policy learns whether the text is
            // not JSON at all or is JSON of the wrong shape.
            try
            {
                json = JsonDocument.Parse(text);
            }
            catch (JsonException e)
            {
                retry = _policy.OnManifestParseError(url, text, e);
                return null;
            }

            try
            {
                // IncludeFields is needed because Manifest and AssetBundleInfo hold public fields,
                // which System.Text.Json skips by default.
                var manifest = json.Deserialize<Manifest>(new JsonSerializerOptions { IncludeFields = true });
                if (manifest == null || manifest.bundles == null)
                {
                    // A manifest without a bundles array goes to the policy as a deserialization
                    // error, through the catch below.
                    throw new JsonException("No bundles listed.");
                }

                return manifest;
            }
            catch (JsonException e)
            {
                retry = _policy.OnManifestDeserializationError(url, text, e);
                return null;
            }
        }

        /// <summary>
        /// Waits for the download, telling the policy when it begins and ends.
        /// </summary>
        private IEnumerator Fetch(string url, Action<Task<byte[]>> onDone)
        {
            // OnBeginRequest and OnEndRequest pair up for every fetch, whether it succeeds or
            // fails.
            _policy.OnBeginRequest(url);
            var download = _http.GetByteArrayAsync(url);
            // Polled once per frame instead of awaited, so the coroutine never blocks the main
            // thread.
            while (!download.IsCompleted)
            {
                yield return null;
            }

            _policy.OnEndRequest(url, download.IsCompletedSuccessfully ? null : Error(download));
            onDone(download);
        }

        private static string Error(Task download)
        {
            // The task's exception wraps the real one; GetBaseException unwraps it to the
            // innermost message.
            return download.Exception.GetBaseException().Message;
        }

        private class Manifest
        {
            public AssetBundleInfo[] bundles;
        }

        private class Bundle : IAssetBundle
        {
            private readonly AssetBundleManager _manager;
            /// <summary>
            /// Count of LoadAndRetain calls not yet matched by an Unload.
            /// </summary>
            private int _references;
            /// <summary>
            /// Callbacks waiting on the running Load, combined so one download serves them all.
            /// </summary>
            private Action<IAssetBundle> _onLoaded;

            public Bundle(AssetBundleManager manager, AssetBundleInfo info)
            {
                _manager = manager;
                this.info = info;
            }

            public AssetBundleInfo info { get; private set; }

            public bool isBundleCached
            {
                get { return File.Exists(path); }
            }

            public bool inProgress { get; private set; }

            public AssetBundle assetBundle { get; private set; }

            private string path
            {
                // Example: name "ui" with hash "ab12" is cached as bundles/ui_ab12, so a new hash
                // means a new file and the old version's file is not reused.
                get { return Path.Combine(Application.persistentDataPath, "bundles", info.name + "_" + info.hash); }
            }

            public void LoadAndRetain(Action<IAssetBundle> onLoaded)
            {
                _references++;
                _onLoaded += onLoaded;
                // A call made while loading only adds its callback; otherwise a new Load starts,
                // which for a bundle already cached and loaded just calls back.
                if (!inProgress)
                {
                    _manager._coroutineHost.StartCoroutine(Load());
                }
            }

            /// <summary>
            /// The bundle stays loaded while it has references.
            /// </summary>
            public void Unload()
            {
                _references--;
                // Unity's bool test on the bundle is false when none is loaded; Unload(false)
                // leaves assets already taken from the bundle in place.
                if (_references == 0 && assetBundle)
                {
                    assetBundle.Unload(false);
                }
            }

            private IEnumerator Load()
            {
                inProgress = true;
                var url = _manager._settings.url + info.name;
                // Loops until the cache file exists: a successful download writes it and ends the
                // loop, and a failure the policy retries waits and tries again.
                while (!isBundleCached)
                {
                    Task<byte[]> download = null;
                    yield return _manager.Fetch(url, d => download = d);
                    if (download.IsCompletedSuccessfully)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        File.WriteAllBytes(path, download.Result);
                    }
                    else if (_manager._policy.OnBundleDownloadError(url, Error(download)))
                    {
                        yield return new WaitForSecondsRealtime(_manager._policy.GetSecondsToWaitBeforeNextTry());
                    }
                    else
                    {
                        // When the policy gives up, the waiting callbacks are dropped without
                        // being called.
                        inProgress = false;
                        _onLoaded = null;
                        yield break;
                    }
                }

                // After Unload the bundle object tests false, so the next load reads the file
                // again.
                if (!assetBundle)
                {
                    assetBundle = AssetBundle.LoadFromFile(path);
                }

                inProgress = false;
                // Callbacks are taken and cleared before firing, so one that calls LoadAndRetain
                // again starts a fresh list and its own Load.
                var onLoaded = _onLoaded;
                _onLoaded = null;
                onLoaded.Fire(this);
            }
        }
    }
}
