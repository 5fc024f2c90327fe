using System.Reflection;
using AppFramework.Core.Extensions;
using AppFramework.Extensions;

namespace ParentApp.Tests.Framework;

/// <summary>
/// The phone's part for the framework tests on plain net10.0, set up once: a dispatcher that runs
/// work at once, Essentials preferences kept in memory (set through the internal SetDefault), the
/// framework's services as UseWelnelorAppFramework registers them, and the framework's App (its
/// styles) with a Shell in a window.
/// </summary>
internal static class FrameworkTestApp
{
    /// <summary>The tests that share the app's global state run one at a time.</summary>
    public const string Collection = "Framework app";

    private static readonly Lazy<Shell> LazyShell = new(Start);

    public static Shell Shell => LazyShell.Value;

    public static IServiceProvider Services => WelnelorServiceProvider.ServiceProvider;

    private static Shell Start()
    {
        DispatcherProvider.SetCurrent(new InlineDispatcher());
        typeof(Preferences).GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic)!
            .Invoke(null, new object[] { new MemoryPreferences() });

        WelnelorServiceProvider.ServiceProvider = MauiApp.CreateBuilder().UseWelnelorAppFramework().Build().Services;

        var shell = new Shell { Items = { new ShellContent { Content = new ContentPage { Content = new Label() } } } };
        var app = new AppFramework.App { MainPage = shell };
        ((IApplication)app).CreateWindow(null);

        return shell;
    }

    private sealed class InlineDispatcher : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => false;

        public bool Dispatch(Action action)
        {
            action();
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action) => Dispatch(action);

        public IDispatcherTimer CreateTimer() => throw new NotSupportedException();

        public IDispatcher GetForCurrentThread() => this;
    }

    private sealed class MemoryPreferences : IPreferences
    {
        private readonly Dictionary<string, object> _values = new();

        public bool ContainsKey(string key, string sharedName = null) => _values.ContainsKey(sharedName + "/" + key);

        public void Remove(string key, string sharedName = null) => _values.Remove(sharedName + "/" + key);

        public void Clear(string sharedName = null) => _values.Clear();

        public void Set<T>(string key, T value, string sharedName = null) => _values[sharedName + "/" + key] = value;

        public T Get<T>(string key, T defaultValue, string sharedName = null) =>
            _values.TryGetValue(sharedName + "/" + key, out var value) ? (T)value : defaultValue;
    }
}

[CollectionDefinition(FrameworkTestApp.Collection)]
public class FrameworkTestAppCollection
{
}
