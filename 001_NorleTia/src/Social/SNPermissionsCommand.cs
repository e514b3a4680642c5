/*
 * Makes sure a set of permissions is granted before later queued commands run. A subclass's
 * request records granted permissions through AddPermission and then calls OnRequestCompleted. If
 * every requested permission is granted, the command completes; otherwise it runs an internal
 * login that asks for them and completes when that login reports back. The command has no callback
 * of its own.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Social {
    public abstract class SNPermissionsCommand : SNBaseCommand {
        //Variables
        private HashSet<string> mAllowedPermissions;
        private string[] mPermissionsForChecking;

        private SNBaseCommand mLoginCommand;
        private ISNBaseFactory mFactory;

        //Constructors
        public SNPermissionsCommand(string[] perms, ISNBaseFactory factory) {
            mPermissionsForChecking = perms;
            mFactory = factory;
        }

        //Methods
        protected override void OnClear() {
            mFactory = null;
            mAllowedPermissions = null;
            mPermissionsForChecking = null;

            if (mLoginCommand != null) {
                mLoginCommand.Clear();
                mLoginCommand = null;
            }
        }

        protected override void OnComplete() {
            
        }

        protected void OnRequestCompleted() {
            // A request may finish after a reset has cleared the command; in that case nothing
            // more happens.
            if (isCleared) {
                return;
            }

            if (IsAllPermissionAllowed()) {
                CallComplete();
            } else {
                mLoginCommand = mFactory.GetLogin(OnLoginComplete, mPermissionsForChecking);
                // Marked internal so the login fires no CompleteEvent; only this command's own
                // completion frees the network's queue.
                mLoginCommand.MarkAsInternal();
                mLoginCommand.Run();
            }
        }

        protected void AddPermission(string perm) {
            if (mAllowedPermissions == null) {
                mAllowedPermissions = new HashSet<string>();
            }

            mAllowedPermissions.Add(perm);
        }

        private void OnLoginComplete(string token) {
            // Completes whatever the token is, without checking the permissions again.
            CallComplete();
        }

        private bool IsAllPermissionAllowed() {
            // If no permission was recorded, the set counts as not allowed, so a login is
            // requested.
            if (mAllowedPermissions == null) {
                return false;
            }

            foreach (string permission in mPermissionsForChecking) {
                if (!mAllowedPermissions.Contains(permission)) {
                    return false;
                }
            }

            return true;
        }
    }
}
