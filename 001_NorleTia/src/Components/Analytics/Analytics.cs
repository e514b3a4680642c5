namespace NorleTia.Components.Analytics
{
    using System;
    using UnityEngine;

    public class AnalyticsManager : MonoBehaviour
    {
    }

    /// <summary>
    /// The funnel back-end's settings, from which the funnel's API settings are built.
    /// </summary>
    [Serializable]
    public class InitializationFunnelApiSettings
    {
        public InitializationFunnelApiSettings GetFunnelApi()
        {
            throw new NotImplementedException("start-up");
        }
    }
}
