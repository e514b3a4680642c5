/*
 * Editor asset holding debug and release server URLs, asset bundle, options, funnel and analytics
 * settings, turned into a GameSettingsInfo at startup; the build type picks the URL and funnel
 * settings.
 */
using UnityEngine;
using System;
using NorleTia.AssetsManager;
using NorleTia.Components.Analytics;

namespace Model.Impl
{
    [CreateAssetMenu(fileName = "GameSettings", menuName = "M3/GameSettings")]
    public class GameSettings : ScriptableObject
    {
        public string ServerUrlDebug;
        public string ServerUrlRelease;
        public AssetBundleManagerSettings AbmSettings;
        public OptionsMenuSettings optionsMenuSettings;
        public InitializationFunnelApiSettings DebugFunnelApiSettings;
        public InitializationFunnelApiSettings ReleaseFunnelApiSettings;
        public AnalyticsManager AnalyticsManager;
        


        public Uri GetServerUri()
        {
            // The release URL is used only in non-debug builds; a malformed URL throws
            // UriFormatException here.
            return Debug.isDebugBuild ? new Uri(ServerUrlDebug) : new Uri(ServerUrlRelease);
        }

        
        public InitializationFunnelApiSettings GetFunnelApiSettings()
        {
            return Debug.isDebugBuild ? DebugFunnelApiSettings : ReleaseFunnelApiSettings;
        }

        public string GetVersion()
        {
            return AbmSettings.GetVersion();
        }

        private static GameSettings _loadedGameSettings = null;

        /// <summary>
        /// The asset is loaded from Resources once and cached in a static field, and Unity's bool
        /// conversion reloads it if the cached object was destroyed. Each call returns a new
        /// GameSettingsInfo whose serverUri and baseUrl come from the same URL.
        /// </summary>
        public static GameSettingsInfo GetGameSettings()
        {
            _loadedGameSettings = _loadedGameSettings
                ? _loadedGameSettings
                : Resources.Load<GameSettings>("GameSettings");
            return new GameSettingsInfo()
            {
                serverUri = _loadedGameSettings.GetServerUri(),
                baseUrl = _loadedGameSettings.GetServerUri(),
                version = _loadedGameSettings.GetVersion(),
                assetBundleManagerSettings = _loadedGameSettings.AbmSettings,
                optionsMenuSettings = _loadedGameSettings.optionsMenuSettings,
                initializationFunnelSettings = _loadedGameSettings.GetFunnelApiSettings().GetFunnelApi(),
                analyticsManager = _loadedGameSettings.AnalyticsManager
            };
        }
    }
}
