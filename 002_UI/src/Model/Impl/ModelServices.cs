using System;
using System.Collections;
using System.Collections.Generic;
using Model.Profile;

namespace Model.Impl
{
    public class ViewController : IViewController
    {
        public GameViews current { get; private set; }

        public event Action<GameViews, GameViews> OnCurrentViewChanged;

        public void SetView(GameViews view, bool unloadOthers, bool additive, Action onLoaded)
        {
            throw new NotImplementedException("start-up");
        }

        public void SetSceneAndUnloadUnused(GameViews activeView, GameViews viewToUnload, Action onReady)
        {
            throw new NotImplementedException("start-up");
        }

        public void Back()
        {
            throw new NotImplementedException("start-up");
        }
    }

    public class Configuration : IConfig
    {
        private readonly IGameModel _model;

        public Configuration(IGameModel model)
        {
            _model = model;
        }

        public IBattleConfig battle { get; private set; }
        public IChestConfig chest { get; private set; }
        public int[] startEpicUnits { get; private set; }

        public IEnumerator UpdateConfig()
        {
            throw new NotImplementedException("start-up");
        }
    }

    public class UserSettings : IUserSettings
    {
        private readonly ICommunicator _communicator;
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public UserSettings(ICommunicator communicator)
        {
            _communicator = communicator;
        }

        public string GetValue(string key, string defaultValue)
        {
            string value;
            return _values.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Changes the local copy at once and sends it to the server.
        /// </summary>
        public void SetValue(string key, string value)
        {
            throw new NotImplementedException("start-up");
        }

        public IEnumerator UpdateUserSettings()
        {
            throw new NotImplementedException("start-up");
        }
    }

    public class LocalizationController : ILocalizationController
    {
        private readonly IUserProfileController _profileController;
        private readonly ICommunicator _communicator;

        public LocalizationController(IUserProfileController profileController, ICommunicator communicator)
        {
            _profileController = profileController;
            _communicator = communicator;
        }

        public string currentLocaleId
        {
            get { throw new NotImplementedException("start-up"); }
        }

        public IEnumerator Init()
        {
            throw new NotImplementedException("start-up");
        }
    }

    /// <summary>
    /// A stable identifier of this device.
    /// </summary>
    public static class DeviceId
    {
        public static string id
        {
            get { throw new NotImplementedException("start-up"); }
        }
    }

    /// <summary>
    /// The Play Store install referrer on Android.
    /// </summary>
    public static class AndroidInstallReferrer
    {
        public static string referrer
        {
            get { throw new NotImplementedException("start-up"); }
        }
    }
}
