namespace NorleTia
{
    using System;

    public static class EnumUtils
    {
        /// <summary>
        /// The member whose lower-case name is the value, else defaultValue.
        /// </summary>
        public static T GetValueByLowerCaseString<T>(string value, T defaultValue) where T : struct
        {
            foreach (T member in Enum.GetValues(typeof(T)))
            {
                if (member.ToString().ToLowerInvariant() == value)
                {
                    return member;
                }
            }

            return defaultValue;
        }
    }
}
