using System.ComponentModel;

namespace AppFramework.Core.Contracts.AppServices;

public interface IBottomSheetService
{
    /// <summary>
    /// Shows the sheet registered for the view model type with a new view model, after
    /// onPresenting has prepared it.
    /// </summary>
    Task ShowBottomSheetAsync<TViewModel>(Func<TViewModel, Task> onPresenting) where TViewModel : INotifyPropertyChanged;

    /// <summary>
    /// Shows the sheet registered under the name with the given view model.
    /// </summary>
    Task ShowBottomSheetAsync<TViewModel>(string registeredName, TViewModel viewModel) where TViewModel : INotifyPropertyChanged;

    Task DismissAsync();

    void Resize();
}
