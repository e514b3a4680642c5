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
    ReachableViaLocalAreaNetwork = 2,
}

public enum DeviceType
{
    Handheld = 1,
    Desktop = 3,
}

public enum NPOTSupport
{
    None,
    Full = 2,
}

public enum TextureFormat
{
    RGB24 = 3,
}

public enum LogType
{
    Error,
    Warning = 2,
    Log,
    Exception,
}
