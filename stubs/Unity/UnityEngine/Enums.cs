// Stand-in for the Unity engine (UnityEngine): its enums, with Unity's values.
namespace UnityEngine;

public enum RuntimePlatform
{
    OSXPlayer = 1,
    WindowsPlayer = 2,
    IPhonePlayer = 8,
    Android = 11,
    LinuxPlayer = 13,
    WebGLPlayer = 17,
}

public enum NetworkReachability
{
    NotReachable,
    ReachableViaCarrierDataNetwork,
    ReachableViaLocalAreaNetwork,
}

public enum DeviceType
{
    Unknown,
    Handheld,
    Console,
    Desktop,
}

public enum NPOTSupport
{
    None,
    Restricted,
    Full,
}

public enum TextureFormat
{
    RGB24 = 3,
}

public enum LogType
{
    Error,
    Assert,
    Warning,
    Log,
    Exception,
}
