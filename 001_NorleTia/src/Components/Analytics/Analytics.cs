namespace NorleTia.Components.Analytics
{
    using System;
    using UnityEngine;

    public class AnalyticsManager : MonoBehaviour
    {
    }

    /// <summary>
    /// The funnel back-end's settings; they are the funnel's API settings themselves.
    /// </summary>
    [Serializable]
    public class InitializationFunnelApiSettings
    {
        public InitializationFunnelApiSettings GetFunnelApi()
        {
            return this;
        }
    }
}
