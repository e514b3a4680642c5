// Stand-in for the Unity engine (UnityEngine): Time, Screen, SystemInfo, Application, Debug and AndroidJNIHelper.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine;

// Advanced by Engine.RunFrame; there is no time scale, so scaled and unscaled time agree.
public static class Time
{
    internal static double _time;

    public static float time => (float)_time;
    public static float unscaledTime => (float)_time;
    public static float deltaTime { get; private set; }
    public static float unscaledDeltaTime => deltaTime;
    public static int frameCount { get; private set; }

    // Read live from the wall clock, or the sum of fixed steps when Engine.fixedStep is set.
    public static float realtimeSinceStartup => Engine.realtime;

    internal static void Advance(float dt)
    {
        frameCount++;
        deltaTime = dt;
        _time += dt;
    }

    internal static void Reset()
    {
        _time = deltaTime = frameCount = 0;
    }
}

// Settable so tests can pose as other devices; Engine.Reset restores 1280x720 at 96 dpi.
public static class Screen
{
    public static int width { get; set; }
    public static int height { get; set; }
    public static float dpi { get; set; }
    public static int sleepTimeout { get; set; }

    static Screen() => Reset();

    internal static void Reset()
    {
        (width, height, dpi, sleepTimeout) = (1280, 720, 96, -2);
    }
}

public static class SleepTimeout
{
    public const int NeverSleep = -1;
}

// Facts of the machine this runs on. There is no graphics device: the graphics facts describe the stand-in renderer,
// whose one render target is a black screen.
public static class SystemInfo
{
    public static string operatingSystem => RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : "");
    public static string deviceModel => Read("/sys/devices/virtual/dmi/id/product_name") ?? "n/a";
    public static string deviceName => Environment.MachineName;
    public static DeviceType deviceType => Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer
        ? DeviceType.Handheld : DeviceType.Desktop;
    public static string graphicsDeviceName => "Stand-in renderer (no GPU)";
    public static string graphicsDeviceVendor => "stand-in";
    public static string graphicsDeviceVersion => "none";
    public static int graphicsMemorySize => 0;
    public static int graphicsShaderLevel => 0;
    public static int maxTextureSize => 16384;
    public static NPOTSupport npotSupport => NPOTSupport.Full;
    public static int processorCount => Environment.ProcessorCount;
    public static string processorType => Read("/proc/cpuinfo")?.Split('\n').FirstOrDefault(l => l.StartsWith("model name"))?.Split(':')[1].Trim()
        ?? RuntimeInformation.ProcessArchitecture.ToString();
    public static int supportedRenderTargetCount => 1;
    public static bool supports3DTextures => false;
    public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);

    private static string Read(string path)
    {
        try
        {
            return File.ReadAllText(path).Trim();
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            return null;
        }
    }
}

// Settable so the host and tests can pose as other platforms; Engine.Reset restores all but persistentDataPath.
public static class Application
{
    public static RuntimePlatform platform { get; set; }
    public static bool isEditor { get; set; }
    // True by default: the game runs under the frame loop. A test may set false to take the no-coroutine paths.
    public static bool isPlaying { get; set; }
    public static NetworkReachability internetReachability { get; set; }
    public static string persistentDataPath { get; set; } = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", Assembly.GetEntryAssembly()?.GetName().Name ?? "Game");
    public static string unityVersion => "stand-in " + typeof(Application).Assembly.GetName().Version + " on .NET " + Environment.Version;

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    // Raised for each Debug.Log* message.
    public static event LogCallback logMessageReceived;

    internal static void Logged(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

    static Application() => Reset();

    internal static void Reset()
    {
        (platform, isEditor, isPlaying) = (RuntimePlatform.LinuxPlayer, false, true);
        internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Debug.isDebugBuild = true;
    }
}

public static class Debug
{
    // A development build; settable so a test can take the release branches (Engine.Reset sets it back).
    public static bool isDebugBuild { get; set; } = true;

    public static void Log(object message)
    {
        Console.WriteLine(message);
        Application.Logged(message?.ToString(), "", LogType.Log);
    }

    public static void LogWarning(object message)
    {
        Console.Error.WriteLine("Warning: " + message);
        Application.Logged(message?.ToString(), "", LogType.Warning);
    }

    public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));

    public static void LogError(object message)
    {
        Console.Error.WriteLine("Error: " + message);
        Application.Logged(message?.ToString(), Environment.StackTrace, LogType.Error);
    }

    public static void LogException(Exception exception)
    {
        Console.Error.WriteLine("Exception: " + exception);
        Application.Logged(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
    }
}

public static class AndroidJNIHelper
{
    public static bool debug { get; set; }
}
