namespace NorleTia.JSON
{
    using System;

    public class JsonObject
    {
        public string GetString(string key, string defaultValue)
        {
            throw new NotImplementedException("runtime");
        }

        public float GetFloat(string key)
        {
            throw new NotImplementedException("runtime");
        }

        public int GetInt(string key)
        {
            throw new NotImplementedException("runtime");
        }

        public long GetInt64(string key)
        {
            throw new NotImplementedException("runtime");
        }

        public JsonObject GetObject(string key)
        {
            throw new NotImplementedException("runtime");
        }

        public JsonArray GetArray(string key)
        {
            throw new NotImplementedException("runtime");
        }
    }

    public class JsonArray
    {
        public int Count
        {
            get { throw new NotImplementedException("runtime"); }
        }
    }
}
