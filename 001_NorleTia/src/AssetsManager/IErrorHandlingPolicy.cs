namespace NorleTia.AssetsManager
{
    using System;

    /// <summary>
    /// Told of each request and error; an error handler returning true asks for a retry after GetSecondsToWaitBeforeNextTry.
    /// </summary>
    public interface IErrorHandlingPolicy
    {
        void OnBeginRequest(string url);

        void OnEndRequest(string url, string errorOrNull);

        float GetSecondsToWaitBeforeNextTry();

        bool OnBundleDownloadError(string url, string error);

        bool OnManifestDownloadError(string url, string error);

        bool OnManifestFileEmpty(string url);

        bool OnManifestParseError(string url, string jsonText, Exception parseError);

        bool OnManifestDeserializationError(string url, string jsonText, Exception deserializeError);

        void OnInitSuccess();
    }
}
