/*
 * Plain data types passed between the social network code and its callbacks; several carry no
 * fields.
 */
using System.Reflection;

namespace NorleTia.Social {
    public class SNInviteFriend {
        public string inviteToken { get; set; }
    }

    public class SNUserData {
        public string id;
        public string name;

        /// <summary>
        /// Reflection finds every public and non-public instance field on the runtime type, so a
        /// subclass's fields count too. Null strings become empty: a null name becomes "", while an
        /// id of "42" stays.
        /// </summary>
        public void SetNullStringsToEmpty() {
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)) {
                if (field.FieldType == typeof(string) && field.GetValue(this) == null) {
                    field.SetValue(this, string.Empty);
                }
            }
        }
    }

    public class SNPostData {
    }

    public class SNFriendData {
    }

    public class RemainderData {
    }
}
