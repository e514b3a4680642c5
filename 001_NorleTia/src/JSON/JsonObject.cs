/*
 * Wraps System.Text.Json elements behind the IObject and IArray views. Parse builds the root
 * element from text, and each getter reads one property of the wrapped element by its exact key.
 * GetObject and GetArray wrap a nested element in a new view. Their public forms return JsonObject
 * and JsonArray, and the explicit interface members hand those back as IObject and IArray.
 */
namespace NorleTia.JSON
{
    using System;
    using System.Text.Json;

    /// <summary>
    /// A read-only view of a parsed JSON object; ToString gives its JSON text. A missing key with no default throws.
    /// </summary>
    public class JsonObject : IObject
    {
        private readonly JsonElement _element;

        public JsonObject(JsonElement element)
        {
            _element = element;
        }

        public static JsonObject Parse(string text)
        {
            // Invalid JSON throws here. A root that is not an object parses, but every later key
            // lookup on it throws.
            return new JsonObject(JsonSerializer.Deserialize<JsonElement>(text));
        }

        public string GetString(string key)
        {
            return _element.GetProperty(key).GetString();
        }

        public string GetString(string key, string defaultValue)
        {
            JsonElement value;
            // Falls back for a missing key and also for a present value that is not a string, e.g.
            // a number 5 or null yields defaultValue.
            return _element.TryGetProperty(key, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : defaultValue;
        }

        public float GetFloat(string key)
        {
            return _element.GetProperty(key).GetSingle();
        }

        public int GetInt(string key)
        {
            return _element.GetProperty(key).GetInt32();
        }

        public int GetInt(string key, int defaultValue)
        {
            JsonElement value;
            // Only a missing key falls back; a present value that is not a number fitting Int32
            // still throws from GetInt32.
            return _element.TryGetProperty(key, out value) ? value.GetInt32() : defaultValue;
        }

        public long GetInt64(string key)
        {
            return _element.GetProperty(key).GetInt64();
        }

        public bool GetBoolean(string key)
        {
            return _element.GetProperty(key).GetBoolean();
        }

        public T GetEnum<T>(string key)
        {
            object value;
            // A missing or non-string value becomes null, which TryParse rejects, so that also
            // yields default(T).
            return Enum.TryParse(typeof(T), GetString(key, null), true, out value) ? (T)value : default(T);
        }

        public JsonObject GetObject(string key)
        {
            return new JsonObject(_element.GetProperty(key));
        }

        public JsonArray GetArray(string key)
        {
            return new JsonArray(_element.GetProperty(key));
        }

        IArray IObject.GetArray(string key)
        {
            return GetArray(key);
        }

        public override string ToString()
        {
            return _element.GetRawText();
        }
    }

    public class JsonArray : IArray
    {
        private readonly JsonElement _element;

        public JsonArray(JsonElement element)
        {
            _element = element;
        }

        public int Count
        {
            get { return _element.GetArrayLength(); }
        }

        public JsonObject GetObject(int index)
        {
            return new JsonObject(_element[index]);
        }

        IObject IArray.GetObject(int index)
        {
            return GetObject(index);
        }
    }
}
