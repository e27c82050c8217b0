// Stand-in for the AppsFlyer attribution Unity SDK: the install id that Platform/Tracker.cs adds to
// every event. The id is made once per run, as the SDK makes it once per install.
using System;

public static class AppsFlyer
{
    private static readonly string appsFlyerId = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + "-" + Random.Shared.NextInt64(1000000000000000000L, long.MaxValue);

    public static string getAppsFlyerId()
    {
        return appsFlyerId;
    }
}
