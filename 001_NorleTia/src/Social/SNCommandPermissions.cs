/*
 * Names the permissions each network operation needs. Every getter returns null, which the network
 * and the friends controller read as no permission step. Subclasses override the getters for
 * operations that need permissions.
 */
namespace NorleTia.Social {
    public class SNCommandPermissions {
        public SNCommandPermissions() {

        }

        public virtual string[] GetInitPermissions() {
            return null;
        }

        public virtual string[] GetLoginPermissions() {
            return null;
        }

        public virtual string[] GetUserInfoPermissions() {
            return null;
        }

        public virtual string[] GetFriendsPermissions() {
            return null;
        }

        public virtual string[] GetMakePostPermissions() {
            return null;
        }
    }
}
