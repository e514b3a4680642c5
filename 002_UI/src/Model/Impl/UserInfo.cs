using System;
using jsonrpc.v2;

namespace Model.Impl
{
    /// <summary>
    /// The stored user id and token, kept per server host (Context), so each server has its own account.
    /// </summary>
    public static class UserInfo
    {
        public static string Context
        {
            set { throw new NotImplementedException("runtime"); }
        }

        public static IUserInfo Info
        {
            get { throw new NotImplementedException("runtime"); }
        }

        public static long userId
        {
            get { throw new NotImplementedException("runtime"); }
        }

        public static void Initialize(long userId, string token)
        {
            throw new NotImplementedException("runtime");
        }

        /// <summary>
        /// Stores the id and token from the params of client.user.create.
        /// </summary>
        public static void Initialize(ObjectOrArray data)
        {
            throw new NotImplementedException("runtime");
        }
    }
}
