/*
 * Stores typed values as strings in a dictionary and moves such dictionaries to and from JSON.
 * InfoStorage writes invariant text, round-trip form for DateTime and "c" form for TimeSpan, and
 * its getters parse the same forms back, giving a default when the key is absent. The extensions
 * nest a whole dictionary under one key, and turn a list of IInfo items into a JSON array of their
 * stored dictionaries and back again.
 */
namespace NorleTia.Data
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.Json;

    /// <summary>
    /// Reads and writes straight through to the given dictionary, in invariant and round-trip text forms.
    /// </summary>
    public class InfoStorage : IInfoStorage
    {
        private readonly Dictionary<string, string> _data;

        public InfoStorage(Dictionary<string, string> data)
        {
            _data = data;
        }

        public void SetNotDefaultValue<T>(string key, T value)
        {
            // Removing the key for a default value means a stored 0, false, null or
            // DateTime.MinValue reads back the same as a missing key.
            if (EqualityComparer<T>.Default.Equals(value, default(T)))
            {
                _data.Remove(key);
                return;
            }

            object boxed = value;
            string text;
            if (boxed is DateTime)
            {
                // The "o" form keeps the DateTime's Kind, which GetDateTime restores through
                // RoundtripKind.
                text = ((DateTime)boxed).ToString("o", CultureInfo.InvariantCulture);
            }
            else if (boxed is TimeSpan)
            {
                // The "c" form, such as 1.02:03:04 for one day, two hours, three minutes and four
                // seconds, is the one GetTimeSpan parses exactly.
                text = ((TimeSpan)boxed).ToString("c", CultureInfo.InvariantCulture);
            }
            else
            {
                // Booleans come out as "True" or "False", which bool.Parse reads back.
                text = Convert.ToString(boxed, CultureInfo.InvariantCulture);
            }

            _data[key] = text;
        }

        public bool Contains(string key)
        {
            return _data.ContainsKey(key);
        }

        public int GetInt32(string key, int defaultValue)
        {
            string text;
            // A present value that is not an integer makes int.Parse throw a FormatException.
            return _data.TryGetValue(key, out text) ? int.Parse(text, CultureInfo.InvariantCulture) : defaultValue;
        }

        public string GetString(string key)
        {
            return GetString(key, null);
        }

        public string GetString(string key, string defaultValue)
        {
            string text;
            return _data.TryGetValue(key, out text) ? text : defaultValue;
        }

        public DateTime GetDateTime(string key)
        {
            string text;
            return _data.TryGetValue(key, out text) ? DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : default(DateTime);
        }

        public bool GetBoolean(string key)
        {
            string text;
            // Short-circuits, so an absent key reads as false.
            return _data.TryGetValue(key, out text) && bool.Parse(text);
        }

        public TimeSpan GetTimeSpan(string key)
        {
            string text;
            return _data.TryGetValue(key, out text) ? TimeSpan.ParseExact(text, "c", CultureInfo.InvariantCulture) : default(TimeSpan);
        }
    }

    public static class InfoStorageExtensions
    {
        /// <summary>
        /// Saves the whole dictionary under one key of the storage.
        /// </summary>
        public static void Store(this Dictionary<string, string> d, string key, IInfoStorage storage)
        {
            // An empty dictionary still serializes to "{}", so it is stored rather than dropped.
            storage.SetNotDefaultValue(key, JsonSerializer.Serialize(d));
        }

        /// <summary>
        /// Clears the dictionary first, so it is left empty when the key is absent.
        /// </summary>
        public static void Restore(this Dictionary<string, string> d, string key, IInfoStorage storage)
        {
            d.Clear();
            string text = storage.GetString(key);
            if (text == null)
            {
                return;
            }

            // Pairs are copied into the caller's dictionary instead of replacing it, since the
            // caller keeps the instance it passed.
            foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(text))
            {
                d[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// The items as a JSON array of what each stores; FromJson reads it back.
        /// </summary>
        public static string ToJson<T>(this List<T> items) where T : IInfo
        {
            // Each item writes into its own fresh dictionary, so keys from one item never reach
            // another.
            return JsonSerializer.Serialize(items.ConvertAll(x =>
            {
                var data = new Dictionary<string, string>();
                x.Store(new InfoStorage(data));
                return data;
            }));
        }

        public static List<T> FromJson<T>(string json) where T : IInfo, new()
        {
            // T needs a parameterless constructor; each object is created empty, then filled by
            // Restore.
            return JsonSerializer.Deserialize<List<Dictionary<string, string>>>(json).ConvertAll(data =>
            {
                var x = new T();
                x.Restore(new InfoStorage(data));
                return x;
            });
        }
    }
}
