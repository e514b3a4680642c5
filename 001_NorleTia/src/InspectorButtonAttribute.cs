namespace NorleTia
{
    using System;

    /// <summary>
    /// Marks a method the editor shows as a button; nothing reads it at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class InspectorButtonAttribute : Attribute
    {
    }
}
