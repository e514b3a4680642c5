namespace NorleTia.Data
{
    using System;

    public interface IInfoStorage
    {
        /// <summary>
        /// A value equal to default(T) is left out, and an earlier value under the key is dropped.
        /// </summary>
        void SetNotDefaultValue<T>(string key, T value);

        bool Contains(string key);

        int GetInt32(string key, int defaultValue);

        string GetString(string key);

        string GetString(string key, string defaultValue);

        DateTime GetDateTime(string key);

        bool GetBoolean(string key);

        TimeSpan GetTimeSpan(string key);
    }
}
