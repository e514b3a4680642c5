using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Model.Profile;
using NorleTia;
using NorleTia.Components;
using UnityEngine;

namespace Model.Impl
{
    /// <summary>
    /// Each view is the scene of its name; a scene replaces the one before, so unloadOthers and additive change nothing.
    /// </summary>
    public class ViewController : IViewController
    {
        private GameViews _previous;

        public GameViews current { get; private set; }

        public event Action<GameViews, GameViews> OnCurrentViewChanged;

        public void SetView(GameViews view, bool unloadOthers, bool additive, Action onLoaded)
        {
            LoadScene.Load(view.ToString(), () =>
            {
                SetCurrent(view);
                onLoaded.Fire();
            });
        }

        public void SetSceneAndUnloadUnused(GameViews activeView, GameViews viewToUnload, Action onReady)
        {
            SetCurrent(activeView);
            onReady.Fire();
        }

        public void Back()
        {
            SetView(_previous, true, false, null);
        }

        private void SetCurrent(GameViews view)
        {
            if (view == current)
                return;
            _previous = current;
            current = view;
            OnCurrentViewChanged?.Invoke(_previous, view);
        }
    }

    /// <summary>
    /// The balance values, loaded from the server by config.get: {"battle": {"manaAdd"}, "chest":
    /// {"timeForOneHardMoney"}, "startEpicUnits": []}.
    /// </summary>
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
            return _model.communicator.Load<Values>("config.get", null, values =>
            {
                battle = values.battle;
                chest = values.chest;
                startEpicUnits = values.startEpicUnits;
            });
        }

        private class Values
        {
            public BattleConfig battle;
            public ChestConfig chest;
            public int[] startEpicUnits;
        }

        private class BattleConfig : IBattleConfig
        {
            public int manaAdd { get; set; }
        }

        private class ChestConfig : IChestConfig
        {
            public int timeForOneHardMoney { get; set; }
        }
    }

    /// <summary>
    /// Loaded by user.settings.get as one object of strings; SetValue sends user.settings.set {"key", "value"}.
    /// </summary>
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
            return _values.GetValueOrDefault(key, defaultValue);
        }

        /// <summary>
        /// Changes the local copy at once and sends it to the server.
        /// </summary>
        public void SetValue(string key, string value)
        {
            _values[key] = value;
            _communicator.Send("user.settings.set", new {key, value});
        }

        public IEnumerator UpdateUserSettings()
        {
            return _communicator.Load<Dictionary<string, string>>("user.settings.get", null, x =>
            {
                foreach (var pair in x)
                    _values[pair.Key] = pair.Value;
            });
        }
    }

    /// <summary>
    /// Loads the texts of the device's language with locale.get {"locale"}; the server answers {"locale", "texts"},
    /// with the locale it has when it has not that one.
    /// </summary>
    public class LocalizationController : ILocalizationController
    {
        private readonly ICommunicator _communicator;

        public LocalizationController(IUserProfileController profileController, ICommunicator communicator)
        {
            _communicator = communicator;
        }

        public string currentLocaleId
        {
            get { return Locale.currentLocale?.locale ?? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }
        }

        public IEnumerator Init()
        {
            return _communicator.Load<Texts>("locale.get", new {locale = currentLocaleId}, x => Locale.Switch(x.locale, x.texts));
        }

        private class Texts
        {
            public string locale;
            public Dictionary<string, string> texts;
        }
    }

    /// <summary>
    /// A stable identifier of this device: made once and kept in PlayerPrefs.
    /// </summary>
    public static class DeviceId
    {
        public static string id
        {
            get
            {
                if (!PlayerPrefs.HasKey("deviceId"))
                    PlayerPrefs.SetString("deviceId", Guid.NewGuid().ToString("N"));
                return PlayerPrefs.GetString("deviceId");
            }
        }
    }

    /// <summary>
    /// The Play Store install referrer on Android. It reaches the game through the store's plug-in, which no build here
    /// has, so none is known.
    /// </summary>
    public static class AndroidInstallReferrer
    {
        public static string referrer
        {
            get { return ""; }
        }
    }
}
