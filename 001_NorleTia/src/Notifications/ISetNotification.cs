/*
 * Declares one call setting a named notification for a time, with optional expiry and context.
 */
namespace NorleTia.Notifications
{
    using System;
    using System.Collections.Generic;

    public interface ISetNotification
    {
        void SetNotification(string name, DateTime time, DateTime? expiresOn, Dictionary<string, object> context);
    }
}
