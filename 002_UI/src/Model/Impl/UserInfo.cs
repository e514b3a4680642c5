using System.Globalization;
using jsonrpc.v2;
using UnityEngine;

namespace Model.Impl
{
    /// <summary>
    /// The stored user id and token, kept in PlayerPrefs per server host (Context), so each server has its own account.
    /// </summary>
    public static class UserInfo
    {
        private static readonly Stored _info = new Stored();

        public static string Context { private get; set; }

        public static IUserInfo Info
        {
            get { return _info; }
        }

        public static long userId
        {
            get { return _info.userId; }
        }

        public static void Initialize(long userId, string token)
        {
            PlayerPrefs.SetString(Key("token"), token);
            PlayerPrefs.SetString(Key("id"), userId.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Stores the id and token from the params of client.user.create: {"userId", "token"}.
        /// </summary>
        public static void Initialize(ObjectOrArray data)
        {
            var user = data.asObject;
            Initialize(user.GetInt64("userId"), user.GetString("token"));
        }

        private static string Key(string name)
        {
            return "user." + Context + "." + name;
        }

        private class Stored : IUserInfo
        {
            public long userId
            {
                get { return long.Parse(PlayerPrefs.GetString(Key("id"), "0"), CultureInfo.InvariantCulture); }
            }

            public string token
            {
                get { return PlayerPrefs.GetString(Key("token"), null); }
            }

            public bool isUserCreated
            {
                get { return PlayerPrefs.HasKey(Key("id")); }
            }
        }
    }
}
