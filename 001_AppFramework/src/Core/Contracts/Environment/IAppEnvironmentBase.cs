namespace AppFramework.Core.Contracts.Environment;

/// <summary>
/// The app's environment; the app's own interface declares what it holds.
/// </summary>
public interface IAppEnvironmentBase
{
}
