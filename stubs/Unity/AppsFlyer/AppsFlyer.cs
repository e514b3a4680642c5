// Stand-in for the AppsFlyer SDK (AppsFlyer): no attribution service runs here.
public static class AppsFlyer
{
    // The SDK hands out an empty id until it has registered the device, which never happens off-device.
    public static string getAppsFlyerId() => "";
}
