// Stand-in for Android's Android.OS.Build (Mono.Android, part of the Android workload, which is not
// installed here). No Android runs here, so the SDK level is the first one unless the phone host
// sets the level of the phone it stands for.
namespace Android.OS;

public static class Build
{
    public static class VERSION
    {
        public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Base;
    }
}

public enum BuildVersionCodes
{
    Base = 1
}
