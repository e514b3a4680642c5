using System;

/// <summary>
/// Raises a delegate only when something is subscribed, so events and optional callbacks need no null check.
/// </summary>
public static class ActionExtension
{
    public static void Fire(this Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public static void Fire<T>(this Action<T> action, T arg)
    {
        if (action != null)
        {
            action(arg);
        }
    }
}
