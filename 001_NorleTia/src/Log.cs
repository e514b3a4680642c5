namespace NorleTia
{
    using System;
    using UnityEngine;

    /// <summary>
    /// A call without arguments logs its text as it is, so braces in it need no escaping. The console
    /// prints no stack traces, so the *WitoutStack forms log the same text.
    /// </summary>
    public static class Log
    {
        public static void Write(string tag, string format, params object[] args)
        {
            Debug.Log("[" + tag + "] " + Format(format, args));
        }

        public static void Trace(string format, params object[] args)
        {
            Debug.Log(Format(format, args));
        }

        public static void Warning(string format, params object[] args)
        {
            Debug.LogWarning(Format(format, args));
        }

        public static void WarningWitoutStack(string format, params object[] args)
        {
            Debug.LogWarning(Format(format, args));
        }

        public static void Error(string format, params object[] args)
        {
            Debug.LogError(Format(format, args));
        }

        public static void ErrorWitoutStack(string format, params object[] args)
        {
            Debug.LogError(Format(format, args));
        }

        public static void WriteException(Exception e)
        {
            Debug.LogException(e);
        }

        private static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
