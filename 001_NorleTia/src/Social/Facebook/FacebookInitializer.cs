/*
 * Wraps Facebook SDK start-up so that FB.Init is called once, and callbacks passed during or after
 * start-up still run. Init moves the state from NotInitialized to InitializationInProgress when it
 * calls FB.Init. The state becomes Initialized only lazily, when the state getter sees
 * FB.IsInitialized. WaitForInitialization polls that getter once per frame.
 */
using System;
using System.Collections;
using Facebook.Unity;
using UnityEngine;

namespace NorleTia.Social.Facebook {
    public static class FacebookInitializer {
        public enum InitializationState {
            NotInitialized,
            InitializationInProgress,
            Initialized,
        }
        
        
        private static InitializationState _currentInitializationState;
        /// <summary>
        /// Holds the callbacks gathered for the pending FB.Init. The lambda passed to FB.Init reads
        /// this field when it fires, so callbacks added afterwards still run.
        /// </summary>
        private static InitDelegate _onInit;

        public static void Init(InitDelegate onInit = null) {
            InitializationState state = FacebookInitializer.state;
            if (state == InitializationState.Initialized) {
                if (onInit != null) {
                    onInit.Invoke();
                }
                return;
            }

            // A second call during start-up has its callback run with the first one, once start-up
            // has finished.
            if (state == InitializationState.InitializationInProgress) {
                Log.Warning("Facebook initialization in progress, prevent call to FB.Init again.");
                _onInit += onInit;
                return;
            }

            // The SDK may already be running through another FB.Init call. In that case the
            // callback runs at once, and the stored state stays NotInitialized.
            if (FB.IsInitialized) {
                Log.Error("Facebook initialized from concurrent system. Replace all FB.Init calls to use FacebookInitializer.Init");

                if (onInit != null) {
                    onInit.Invoke();
                }
                return;
            }

            _onInit = onInit;
            FB.Init(() => _onInit?.Invoke(), null);
            // The state is set only after FB.Init returns. The getter still moves it to
            // Initialized on its next read once FB.IsInitialized holds.
            _currentInitializationState = InitializationState.InitializationInProgress;

            SuppressJNILogs();
        }

        private static void SuppressJNILogs() {
            AndroidJNIHelper.debug = false;
        }

        public static InitializationState state {
            get {
                if (_currentInitializationState == InitializationState.NotInitialized ||
                    _currentInitializationState == InitializationState.Initialized) {
                    return _currentInitializationState;
                }

                if (_currentInitializationState == InitializationState.InitializationInProgress) {
                    if (FB.IsInitialized) {
                        _currentInitializationState = InitializationState.Initialized;
                    }

                    SuppressJNILogs();
                    return _currentInitializationState;
                }

                throw new ArgumentOutOfRangeException();
            }
        }

        public static IEnumerator WaitForInitialization() {
            if (state == InitializationState.NotInitialized) {
                // Without an earlier Init the state never leaves NotInitialized, so the loop below
                // would never end.
                throw new InvalidOperationException("Call FacebookInitializer.Init first");
            }

            while (state != InitializationState.Initialized) {
                yield return null;
            }
        }
    }
}
