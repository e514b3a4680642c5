/*
 * Asset bundle error policy with fixed answers: progress and success callbacks do nothing, retries
 * wait 10 seconds, and each download, manifest, parse or deserialization error is logged and
 * answered with true. What true means is decided by the bundle manager that calls these methods.
 */
using NorleTia;
using NorleTia.AssetsManager;
using System;

namespace ErrorHandling
{
    public class ErrorHandlingPolicy : IErrorHandlingPolicy
    {
        public ErrorHandlingPolicy(ErrorHandler errorHandler)
        {
        }

        public void OnBeginRequest(string url)
        { /* nop */ }

        public void OnEndRequest(string url, string errorOrNull)
        { /* nop */ }

        public void OnRequestProgress(string url, float progress)
        { /* nop */ }

        /// <summary>
        /// Constant delay: every retry waits the same 10 seconds, however many attempts have
        /// failed.
        /// </summary>
        public float GetSecondsToWaitBeforeNextTry()
        {
            return 10.0f;
        }

        public bool OnBundleDownloadError(string url, string error)
        {
            Log.Error("[ABM] OnBundleDownloadError {0} error:{1}", url, error);
            return true;
        }

        public bool OnManifestDownloadError(string url, string error)
        {
            Log.Error("[ABM] OnManifestDownloadError {0} error:{1}", url, error);
            return true;
        }

        public bool OnManifestFileEmpty(string url)
        {
            Log.Error("[ABM] OnManifestFileEmpty {0} ", url);
            return true;
        }

        /// <summary>
        /// Only the URL is logged; the JSON text and the exception are not written.
        /// </summary>
        public bool OnManifestParseError(string url, string jsonText, Exception parseError)
        {
            Log.Error("[ABM] OnManifestParseError {0} ", url);
            return true;
        }

        public bool OnManifestDeserializationError(string url, string jsonText, Exception deserializeError)
        {
            Log.Error("[ABM] OnManifestDeserializationError {0} ", url);
            return true;
        }

        public void OnInitSuccess()
        { /* nop */ }
    }
}
