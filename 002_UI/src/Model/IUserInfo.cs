using System.Collections;

namespace Model
{
    /// <summary>
    /// The player's identity on the current server; isUserCreated once one is stored.
    /// </summary>
    public interface IUserInfo
    {
        long userId { get; }
        string token { get; }
        bool isUserCreated { get; }
    }

    /// <summary>
    /// The player's key/value settings kept on the server; a missing key reads as defaultValue.
    /// </summary>
    public interface IUserSettings
    {
        string GetValue(string key, string defaultValue);

        void SetValue(string key, string value);
    }

    /// <summary>
    /// Chooses and loads the interface language; currentLocaleId is the device's language until Init has run.
    /// </summary>
    public interface ILocalizationController
    {
        string currentLocaleId { get; }

        IEnumerator Init();
    }
}
