namespace NorleTia
{
    /// <summary>
    /// A read-only view of a JSON object; ToString gives its JSON text.
    /// </summary>
    public interface IObject
    {
        int GetInt(string key);

        int GetInt(string key, int defaultValue);

        long GetInt64(string key);

        string GetString(string key);

        bool GetBoolean(string key);

        /// <summary>
        /// The member named by the value, ignoring case; default(T) for an unknown name.
        /// </summary>
        T GetEnum<T>(string key);

        IArray GetArray(string key);
    }

    public interface IArray
    {
        int Count { get; }

        IObject GetObject(int index);
    }
}
