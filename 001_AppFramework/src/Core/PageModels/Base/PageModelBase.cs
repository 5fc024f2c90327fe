using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;

namespace AppFramework.Core.PageModels.Base;

/// <summary>
/// Base of every page model. The page that shows the model drives its life: it calls
/// InitializeAsyncCommand (which runs InitializeAsync and then marks the model initialized) when the
/// page appears, and StopAsync when the page goes away. Shell hands navigation parameters to
/// ApplyQueryAttributes before the page appears.
/// </summary>
public abstract class PageModelBase : ObservableObject, IQueryAttributable
{
    private bool _isBusy;
    private bool _isInitialized;

    protected PageModelBase()
    {
        Logger = Log.Logger.ForContext(GetType());
        InitializeAsyncCommand = new AsyncRelayCommand(InitializeAndMarkAsync);
    }

    /// <summary>
    /// Runs InitializeAsync and sets IsInitialized once it has finished, so a second run (a refresh
    /// or the page appearing again) can tell that the first load is done.
    /// </summary>
    public IAsyncRelayCommand InitializeAsyncCommand { get; }

    /// <summary>
    /// False until InitializeAsync has run once through InitializeAsyncCommand.
    /// </summary>
    public bool IsInitialized
    {
        get => _isInitialized;
        private set => SetProperty(ref _isInitialized, value);
    }

    /// <summary>
    /// True while an IsBusyFor action runs.
    /// </summary>
    public bool IsBusy
    {
        get => _isBusy;
        private set => SetProperty(ref _isBusy, value);
    }

    protected ILogger Logger { get; }

    public virtual Task InitializeAsync()
    {
        return Task.CompletedTask;
    }

    public virtual Task StopAsync()
    {
        return Task.CompletedTask;
    }

    public virtual void ApplyQueryAttributes(IDictionary<string, object> query)
    {
    }

    /// <summary>
    /// Sets IsBusy while the action runs; the action's exception reaches the caller.
    /// </summary>
    protected async Task IsBusyFor(Func<Task> action)
    {
        IsBusy = true;
        try
        {
            await action();
        }
        finally
        {
            IsBusy = false;
        }
    }

    protected void LogException(Exception ex, string? message = null)
    {
        Logger.Error(ex, message ?? ex.Message);
    }

    /// <summary>
    /// The same as SetProperty: stores the value and raises PropertyChanged when it changed.
    /// </summary>
    protected bool Set<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        return SetProperty(ref field, value, propertyName);
    }

    private async Task InitializeAndMarkAsync()
    {
        await InitializeAsync();
        IsInitialized = true;
    }
}
