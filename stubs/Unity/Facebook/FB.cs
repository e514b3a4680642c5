// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a plain stand-in with no network; Init reports the SDK ready on
// the next frame, then calls back, as the SDK calls back on the main thread once loaded.
using UnityEngine;

namespace Facebook.Unity;

public delegate void InitDelegate();

public static class FB
{
    public static bool IsInitialized { get; internal set; }

    public static void Init(InitDelegate onInitComplete = null, System.Action<bool> onHideUnity = null)
    {
        Engine.Post(() =>
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        });
    }
}
