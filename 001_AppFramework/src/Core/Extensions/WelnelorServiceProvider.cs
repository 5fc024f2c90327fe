namespace AppFramework.Core.Extensions;

/// <summary>
/// The app's service provider, for code that is not created by it (controls, converters, log
/// enrichers). Set once the app is built.
/// </summary>
public static class WelnelorServiceProvider
{
    public static IServiceProvider ServiceProvider { get; set; }
}
