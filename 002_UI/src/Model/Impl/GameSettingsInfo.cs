using System;
using NorleTia.AssetsManager;
using NorleTia.Components.Analytics;

namespace Model.Impl
{
    public class GameSettingsInfo
    {
        public Uri serverUri;
        public Uri baseUrl;
        public string version;
        public AssetBundleManagerSettings assetBundleManagerSettings;
        public OptionsMenuSettings optionsMenuSettings;
        public InitializationFunnelApiSettings initializationFunnelSettings;
        public AnalyticsManager analyticsManager;

        /// <summary>
        /// Points both addresses at another host, keeping scheme, port and path.
        /// </summary>
        public void ChangeHost(string host)
        {
            serverUri = new UriBuilder(serverUri) { Host = host }.Uri;
            baseUrl = new UriBuilder(baseUrl) { Host = host }.Uri;
        }
    }

    /// <summary>
    /// Settings of the in-game options menu, kept in the GameSettings asset.
    /// </summary>
    [Serializable]
    public class OptionsMenuSettings
    {
    }
}
